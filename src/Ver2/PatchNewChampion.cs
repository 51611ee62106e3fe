/*
 * Adds one PatchNewChampionSlot under Container for each new champion name, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ver2
{
    public class PatchNewChampion : MonoBehaviour
    {
        public Transform Container;
        public GameObject SlotPrefab;

        public void Init(List<string> champs)
        {
            foreach (var champ in champs)
            {
                var slot = Instantiate(SlotPrefab);
                slot.GetComponent<PatchNewChampionSlot>().Init(champ);
                slot.transform.SetParent(Container, false);
            }
        }
    }
}
