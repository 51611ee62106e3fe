using System.Collections.Generic;
using Syvovan.UI;
using UnityEngine;

namespace Ver2
{
    /// <summary>
    /// The scrimmage pick screen: blue and red take turns picking champions of the current patch
    /// until each side has as many as the result screen shows; then a simulation is used up and
    /// the scrimmage runs in ScrimResultUI. B takes back the last pick.
    /// </summary>
    public class ScrimUI : PopupWindow
    {
        public Config Config;
        public InputHandler Input;
        public ScrimResultUI ResultUI;
        public UIList View;
        public GameObject SlotPrefab;
        public I18nLabel InfoName;
        public I18nLabel InfoDesc;

        readonly List<ChampionInfo> Blue = new();
        readonly List<ChampionInfo> Red = new();
        // Picks in order, to take them back last first.
        readonly List<ChampionInfo> Picks = new();

        int PickCount => ResultUI.BlueSlots.Count;

        public bool IsBlueTurn => Blue.Count <= Red.Count;

        void Start()
        {
            Input.BindButton(ButtonType.B, h => FocusStack.Top == GetComponent<CanvasGroup>(), CancelPick);
        }

        protected override void OpenInternal()
        {
            gameObject.SetActive(true);
            Blue.Clear();
            Red.Clear();
            Picks.Clear();
            var patch = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).Patch;
            View.Init(SlotPrefab, (GameObject obj, ChampionInfo data) =>
            {
                obj.GetComponent<ScrimSlot>().Init(this, data);
            }, Config.Game.GetChampionsByPatch(patch));
            View.FitHeight();
        }

        public void HoverChampion(ChampionInfo info)
        {
            InfoName.text = info.NameKey;
            InfoDesc.text = info.DescKey;
        }

        public void SelectChampion(ChampionInfo info)
        {
            var slot = Slot(info);
            if (IsBlueTurn)
            {
                slot.BluePickSlot(Blue.Count);
                Blue.Add(info);
            }
            else
            {
                slot.RedPickSlot(Red.Count);
                Red.Add(info);
            }
            Picks.Add(info);
            if (Red.Count == PickCount)
                Run();
        }

        void CancelPick()
        {
            if (Picks.Count == 0)
            {
                Close();
                return;
            }
            var last = Picks[Picks.Count - 1];
            Picks.RemoveAt(Picks.Count - 1);
            if (!Blue.Remove(last))
                Red.Remove(last);
            Slot(last).CancelPickSlot();
        }

        ScrimSlot Slot(ChampionInfo info)
        {
            return View.Find(obj => obj.GetComponent<ScrimSlot>().GetInfo() == info).GetComponent<ScrimSlot>();
        }

        /// <summary>
        /// One simulation is spent here; a client also tells the server.
        /// </summary>
        void Run()
        {
            Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex).RemainSimulation--;
            if (NetworkHandler.Instance.State == NetworkConnectState.Client)
                NetworkHandler.Instance.SendToServer(new RunScrimPacket());
            Close();
            ResultUI.Open(new List<ChampionInfo>(Blue), new List<ChampionInfo>(Red));
        }
    }
}
