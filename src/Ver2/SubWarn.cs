/*
 * Each frame, the warning object is shown while any listed sub object is active and hidden
 * otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ver2
{
    public class SubWarn : MonoBehaviour
    {
        public GameObject Warn;
        public List<GameObject> Subs;

        private void Update()
        {
            Warn.SetActive(Subs.Find(obj => obj.activeSelf));
        }
    }
}
