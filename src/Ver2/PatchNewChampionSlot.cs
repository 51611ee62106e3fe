/*
 * Shows a newly added champion: the face sprite from its view prefab's SpriteRenderer, and the
 * name key from its champion info.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class PatchNewChampionSlot : MonoBehaviour
    {
        public Config Config;
        public Image Face;
        public I18nLabel Name;

        public void Init(string name)
        {
            var entity = Config.GetEntityInfo<ChampionInfo>(name);
            var entityView = Config.GetEntityViewInfo(name);

            Face.sprite = entityView.ViewPrefab.GetComponent<SpriteRenderer>().sprite;
            Name.text = entity.NameKey;
        }
    }
}
