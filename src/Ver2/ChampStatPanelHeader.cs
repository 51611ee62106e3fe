/*
 * A clickable sort header: Init stores the panel and shows the arrow only on the header of the
 * active category, pointing down when descending, and Click asks the panel to sort by this
 * header's category.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class ChampStatPanelHeader : MonoBehaviour
    {
        public ChampStatPanel.SortCategory Category;
        public Sprite UpCategory;
        public Sprite DownCategory;
        public Image UpDown;
        private IStatSortPanel Panel;

        public void Init(IStatSortPanel panel, ChampStatPanel.SortCategory category, bool isDesc)
        {
            Panel = panel;
            UpDown.gameObject.SetActive(category == Category);
            UpDown.sprite = isDesc ? DownCategory : UpCategory;
        }

        public void Click()
        {
            Panel.SetCategory(Category);
        }
    }
}
