using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    /// <summary>
    /// One row of the training plan: what it trains ("Attack", "Defence", a champion or "New"),
    /// the points on it, and its plus and minus.
    /// </summary>
    public class TrainingPointSlot : MonoBehaviour
    {
        public I18nLabel Name;
        public Text Point;

        TrainingPopup Popup;
        string Data;

        public void Init(TrainingPopup popup, string data, string nameKey)
        {
            Popup = popup;
            Data = data;
            Name.text = nameKey;
        }

        public void Render()
        {
            Point.text = $"{Popup.Info.TrainingPoint(Data)}";
        }

        public void Plus()
        {
            Popup.Info.PlusPoint(Data);
            Popup.Render();
        }

        public void Minus()
        {
            Popup.Info.MinusPoint(Data);
            Popup.Render();
        }
    }
}
