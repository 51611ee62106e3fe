/*
 * Result window for scrims, opened in two ways. With a stored ScrimStat it shows that record's
 * score and champion stats at once; with two champion lists it runs a fresh simulated game and
 * plays it back live. For a live run, Open builds a Game with randomly statted athletes,
 * GameRunner.RunGame returns a queue of frames, and ViewRoutine drains it at a paced rate, passing
 * events to the slots and counting kills into the score. When the last frame arrives the result is
 * stored, sent to the server for a client and saved to file offline, and the close button returns.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

namespace Ver2
{
    public class ScrimResultUI : PopupWindow
    {
        public Config Config;
        public UILayoutConfig LayoutConfig;
        public Text Score;
        public GameObject CloseButton;
        public List<ScrimResultSlot> BlueSlots;
        public List<ScrimResultSlot> RedSlots;

        public GameObject ProgressDesc;
        public GameObject Gauge;
        public RectTransform Bar;

        public ScrimListUI ListUI;
        /// <summary>
        /// Running score: set from the record or reset to 0, then raised by each KillEvent during a
        /// live run.
        /// </summary>
        int BlueScore, RedScore;

        public void Open(ScrimStat stat)
        {
            BlueScore = stat.BlueScore;
            RedScore = stat.RedScore;
            UpdateUI();

            Gauge.SetActive(false);
            ProgressDesc.SetActive(false);

            CloseButton.SetActive(true);

            FocusStack.Push(GetComponent<CanvasGroup>(), true);

            for (int i = 0; i < BlueSlots.Count; ++i)
            {
                // Only as many slots as the record has entries are shown; the rest stay hidden.
                BlueSlots[i].gameObject.SetActive(i < stat.BlueStat.Count);
                if (BlueSlots[i].gameObject.activeSelf)
                    BlueSlots[i].Init(stat.BlueStat[i]);
            }
            for (int i = 0; i < RedSlots.Count; ++i)
            {
                RedSlots[i].gameObject.SetActive(i < stat.RedStat.Count);
                if (RedSlots[i].gameObject.activeSelf)
                    RedSlots[i].Init(stat.RedStat[i]);
            }
        }

        public void Open(List<ChampionInfo> blue, List<ChampionInfo> red)
        {
            BlueScore = 0;
            RedScore = 0;

            Gauge.SetActive(true);
            ProgressDesc.SetActive(true);

            Bar.localScale = new Vector3(0, 1, 1);


            UpdateUI();

            // prev
            FocusStack.Lock();
            FocusStack.Push(GetComponent<CanvasGroup>(), true);
            // Hidden until ViewRoutine finishes, so the window cannot be closed mid-simulation;
            // the focus lock taken above is also released there.
            CloseButton.SetActive(false);

            int seed = Random.Range(0, 1000000000);
            Game game = new Game(blue.Count, 1, 2, Config.Game, null, null, new RandomWrapper(seed), true, new GameRule(), default(Strategy), default(Strategy));
            for (int i = 0; i < blue.Count; ++i)
            {
                AthleteStat stat = CreateStat();
                Athlete atlt = new Athlete(false, stat);
                var id = game.AddChampion(blue[i].Name, TeamType.Blue, atlt, false);
                BlueSlots[i].Init(blue[i], id);
            }
            for (int i = 0; i < red.Count; ++i)
            {
                AthleteStat stat = CreateStat();
                Athlete atlt = new Athlete(false, stat);
                var id = game.AddChampion(red[i].Name, TeamType.Red, atlt, false);
                RedSlots[i].Init(red[i], id);
            }
            // Slots beyond the list sizes are hidden; BlueSlots and RedSlots must hold at least
            // blue.Count and red.Count entries for the Init calls above.
            for (int i = 0; i < BlueSlots.Count; ++i)
                BlueSlots[i].gameObject.SetActive(i < blue.Count);
            for (int i = 0; i < RedSlots.Count; ++i)
                RedSlots[i].gameObject.SetActive(i < red.Count);

            // run
            ConcurrentQueue<GameFrameData> frames = GameRunner.RunGame(game);

            StartCoroutine(ViewRoutine(game, frames));
        }

        /// <summary>
        /// Rolls attack and defence within the range found across the teams of TeamInfo 0's
        /// competition. Unity's integer Random.Range excludes its maximum, so attacks spanning 40
        /// to 60 give 40 to 59, and equal bounds give that bound. An empty Teams list makes Min
        /// throw.
        /// </summary>
        private AthleteStat CreateStat()
        {
            Competition comp = Store.Global.Get<TeamInfo>(0).Participating;
            int atkMin = comp.Teams.Min(t => t.Attack);
            int atkMax = comp.Teams.Max(t => t.Attack);
            int defMin = comp.Teams.Min(t => t.Defence);
            int defMax = comp.Teams.Max(t => t.Defence);

            AthleteStat stat = new AthleteStat
            {
                Attack = ExpValue.ByStatValue(Random.Range(atkMin, atkMax)),
                Defence = ExpValue.ByStatValue(Random.Range(defMin, defMax)),
                Exp = new List<ChampionExp>()
            };

            return stat;
        }

        protected override void CloseAfter()
        {
            ListUI.Rerender();
        }

        private IEnumerator ViewRoutine(Game game, ConcurrentQueue<GameFrameData> frames)
        {
            // Real seconds per game frame: with FramePerSecond 10 this is 0.02, so playback shows
            // 50 game frames per second of real time.
            float frameSec = 0.2f / Config.Game.Setting.FramePerSecond;
            float playedTime = 0;

            yield return new WaitForSeconds(0.5f);
            int frame = 0;
            // A placeholder with IsLast false, so the loops are entered before any frame is read.
            GameFrameData now = new GameFrameData { IsLast = false };
            while (!now.IsLast)
            {
                // Catch-up loop: after a long render frame, several game frames are consumed at
                // once until frame * frameSec passes playedTime.
                while (!now.IsLast && frame * frameSec < playedTime)
                {
                    float q = Mathf.Min(1, (float)frame / Config.Game.Setting.GameLength);
                    Bar.localScale = new Vector3(q, 1, 1);
                    // Waits one render frame at a time until the next game frame is available.
                    while (!frames.TryDequeue(out now))
                        yield return null;

                    foreach (var e in now.EntityEvents)
                        HandleEvent(e);
                    frame++;
                }
                yield return null;
                playedTime += Time.deltaTime;
            }

            Bar.localScale = new Vector3(1, 1, 1);
            FocusStack.Unlock();
            AddStat(new ScrimStat
            {
                TeamID = NetworkHandler.PlayerIndex,
                BlueScore = BlueScore,
                RedScore = RedScore,
                BlueStat = game.FindChampions(c => c.Team == TeamType.Blue).Select(c => c.Stat.Stat).ToList(),
                RedStat = game.FindChampions(c => c.Team == TeamType.Red).Select(c => c.Stat.Stat).ToList()
            });
            CloseButton.SetActive(true);
            // Saved to file only when there is no network connection state.
            if (NetworkHandler.Instance.State == NetworkConnectState.None)
                Store.Global.SaveFile();
            GetComponent<UIElement>().TriggerFocus();
        }

        private static void AddStat(ScrimStat stat)
        {
            Store.Global.Add(stat);
            // A client also sends the record to the server after storing it locally.
            if (NetworkHandler.Instance.State == NetworkConnectState.Client)
                NetworkHandler.Instance.SendToServer(new AddScrimStatPacket { Stat = stat });
        }

        void HandleEvent(EntityEvent e)
        {
            foreach (var o in BlueSlots)
                o.HandleEvent(e);
            foreach (var o in RedSlots)
                o.HandleEvent(e);

            // Only kills change the score: a kill with Team Blue adds to BlueScore, and any other
            // team adds to RedScore.
            if (e is KillEvent kill)
            {
                if (kill.Team == TeamType.Blue) BlueScore++;
                else RedScore++;
                UpdateUI();
            }
        }

        private void UpdateUI()
        {
            string colorHex = ColorUtility.ToHtmlStringRGB(LayoutConfig.GetColor("RankWin"));
            if (BlueScore > RedScore)
                Score.text = string.Format($"<color=#{colorHex}>{BlueScore}</color> : {RedScore}");
            else if (BlueScore < RedScore)
                Score.text = string.Format($"{BlueScore} : <color=#{colorHex}>{RedScore}</color>");
            else
                Score.text = string.Format($"{BlueScore} : {RedScore}");
        }
    }
}
