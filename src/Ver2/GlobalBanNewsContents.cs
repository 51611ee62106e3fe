/*
 * Shows a global ban news item: the banned champion's face sprite from its view prefab and its
 * name through the key champion.<name in lower case>.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class GlobalBanNewsContents : NewsContents
    {
        public Config Config;
        public Image Face;
        public I18nLabel Name;

        protected override void InitInternal(News news)
        {
            var data = news as GlobalBanNews;
            var entity = Config.GetEntityViewInfo(data.Ban);

            Face.sprite = entity.ViewPrefab.GetComponent<SpriteRenderer>().sprite;
            Name.text = "champion." + data.Ban.ToEnLower();
        }
    }
}
