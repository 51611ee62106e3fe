/*
 * A popup with one athlete's details: contract, kills and assists, equipment effects, growth per
 * stat and a graph of stat totals by season. Open fills every field from the athlete and pushes
 * the window onto the focus stack. Only the athlete's ID is kept, and later actions look the
 * athlete up again in Store.Global. Fire checks roster limits, confirms with a modal, then removes
 * the athlete. In an online game it goes through a server packet, otherwise directly. Afterwards
 * it asks MemberList to drop the row.
 */
using Syvovan.UI;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2 {
    public class MemberDetail : PopupWindow {
        public GameConfig GameConfig;
        public UILayoutConfig LayoutConfig;
        public MemberList MemberList;
        public UILineGraph StatHistory;
        public GameObject FireButton;
        public I18nLabel SeasonValue;
        public Text Contract;
        public Text Kill;
        public Text Assist;
        public Text TotalKill;
        public Text TotalAssist;
        public Text EquipEffect;
        public Text GrowthDesc;
        public Text GrowthValue;
        public MemberNameChange NameChanger;
        public InputHandler Input;
        private int ID;

        private void Start() {
            var today = Store.Global.Get<TodayData>(0);
            // Firing is unavailable only on days 1 and 2 of the first season.
            FireButton.SetActive(
                today.Time.Season != TodayData.FirstSeason ||
                today.Time.Day >= 3
            );
            Input.BindButton(ButtonType.X, 0, NameChange);
        }

        private string BuildValue(int training, int equip) {
            // Training and equipment bonuses are shown side by side as two color-tagged signed
            // numbers separated by a slash.
            return $"<color=#fa2e2e>{training:+#;-#;+0;}</color>/<color=#ffbe1b>{equip:+#;-#;+0;}</color>";
        }

        public void NameChange() {
            // Ignores the button while the rename panel is already open.
            if (NameChanger.gameObject.activeSelf) {
                return;
            }
            NameChanger.Init(Store.Global.Get<Athlete>(ID));
        }

        public void Open(Athlete athlete) {
            ID = athlete.ID;
            GetComponent<AthleteBrief>().Init(athlete);
            SeasonValue.SetBuildParam(
                new() {
                    { "value", $"{athlete.PlayingSeason + 1}" }
                }
            );
            Contract.text = $"{athlete.NextSalary}";
            // Season kills and assists come from the team's current competition, and are 0 when
            // there is none or no record for this athlete.
            var kill = athlete.Team.Participating?.GetPlayerResult(athlete)?.Kill ?? 0;
            var assist = athlete.Team.Participating?.GetPlayerResult(athlete)?.Assist ?? 0;
            Kill.text = $"{kill}";
            Assist.text = $"{assist}";
            TotalKill.text = $"{athlete.Result.Kill}";
            TotalAssist.text = $"{athlete.Result.Assist}";

            var attackSpeed = athlete.AttackSpeed;
            var skillSpeed = athlete.SkillSpeed;
            var vamp = athlete.Vamp;
            var effectText = new StringBuilder();
            // Only positive equipment effects get a "- " line, and with none the localized
            // placeholder is shown instead.
            if (attackSpeed > 0) {
                effectText.Append("- ");
                effectText.AppendLine(new I18nString("item.desc.attack_speed", I18n.Info.Table, false).Build(new() { { "value", $"{attackSpeed}" } }));
            }
            if (skillSpeed > 0) {
                effectText.Append("- ");
                effectText.AppendLine(new I18nString("item.desc.skill", I18n.Info.Table, false).Build(new() { { "value", $"{skillSpeed}" } }));
            }
            if (vamp > 0) {
                effectText.Append("- ");
                effectText.AppendLine(new I18nString("item.desc.vamp", I18n.Info.Table, false).Build(new() { { "value", $"{vamp}" } }));
            }
            var effect = effectText.ToString();
            if (effect.Length == 0) {
                effect = I18n.Info.Table.Get("equip.effect.empty");
            }
            EquipEffect.text = effect;

            // Labels and values go in two texts built line by line, so each label lines up with
            // its value. The order is attack, defence, then each champion.
            StringBuilder desc = new StringBuilder(), value = new StringBuilder();
            desc.AppendLine($"{I18n.Info.Table.Get("athlete.stat.attack")} : ");
            value.AppendLine(
                BuildValue(
                    athlete.GetTraining("Attack"),
                    Store.Global.Get<TodayData>(0).Buffs.GetAttackBuff()
                )
            );
            desc.AppendLine($"{I18n.Info.Table.Get("athlete.stat.defence")} : ");
            value.AppendLine(
                BuildValue(
                    athlete.GetTraining("Defence"),
                    Store.Global.Get<TodayData>(0).Buffs.GetDefenceBuff()
                )
            );
            foreach (var exp in athlete.GetExps()) {
                desc.AppendLine($"{I18n.Info.Table.Get($"champion.{exp.Name.ToEnLower()}")} : ");
                value.AppendLine(BuildValue(athlete.GetTraining(exp.Name), athlete.GetBuff(exp.Name)));
            }

            GrowthDesc.text = desc.ToString();
            GrowthValue.text = value.ToString();
            InitStatHistory(athlete);
            FocusStack.Push(GetComponent<CanvasGroup>(), true);
        }

        private void InitStatHistory(Athlete athlete) {
            StatHistory.Clear();
            // An athlete with no history leaves the graph empty.
            if (athlete.StatHistory.Count == 0) {
                return;
            }
            var rt = StatHistory.GetComponent<RectTransform>().rect;
            StatHistory.CoordRect = new Rect(0, 0, rt.width, rt.height);

            var count = athlete.StatHistory.Count;
            // The x axis spans at least 5 seasons. The y axis runs from 5 below the lowest total,
            // but not under 1, to 5 above the highest, but at least 80.
            var xMax = Mathf.Max(5, athlete.PlayingSeason + 1);
            var yMin = Mathf.Max(1, ListExt.Min(athlete.StatHistory, (StatPoint s) => s.Stat.Sum) - 5);
            var yMax = Mathf.Max(80, ListExt.Max(athlete.StatHistory, (StatPoint s) => s.Stat.Sum) + 5);
            StatHistory.ValueRect = new Rect(
                0, yMin,
                xMax, yMax - yMin + 5
            );
            for (int i = 1; i <= xMax; i++) {
                StatHistory.SetXLabel(i, $"{i}");
            }
            // The label step is (yMax - yMin + 4) / 5 in integer division. For example, totals 40
            // to 60 give yMin 35, yMax 80 and step 9, so the labels are 35, 44, 53, 62, 71 and 80.
            for (int i = yMin; i <= yMax + 4; i += (yMax - yMin + 4) / 5) {
                StatHistory.SetYLabel(i, $"{i}");
            }

            // The first recorded total is also drawn at x 0 as the start of the line.
            StatHistory.AddPoint(0, athlete.StatHistory[0].Stat.Sum);
            var baseSeason = athlete.StatHistory[0].Season;
            var stats = new System.Collections.Generic.List<float>();
            for (int i = 0; i <= athlete.PlayingSeason; i++) {
                stats.Add(0);
            }
            for (int i = 0; i < count; i++) {
                // Entries are placed by season offset from the first one. Every offset must fall
                // within 0 to PlayingSeason. Seasons with no entry stay 0: with PlayingSeason 2
                // and entries for seasons 5 and 7, stats holds the totals for 5, 0 and 7.
                stats[athlete.StatHistory[i].Season - baseSeason] = athlete.StatHistory[i].Stat.Sum;
            }
            for (int i = 0; i <= athlete.PlayingSeason; i++) {
                StatHistory.AddPoint(i + 1, stats[i]);
            }
        }

        public void Fire() {
            var today = Store.Global.Get<TodayData>(NetworkHandler.PlayerIndex);
            var team = Store.Global.Get<TeamInfo>(NetworkHandler.PlayerIndex);
            var limit = today.PlayerCount;
            var firsts = team.Athletes.Count(a => a.Belong == AthleteBelong.FirstTeam);
            var all = team.Athletes.Count;
            var athlete = Store.Global.Get<Athlete>(ID);
            // The roster limit check runs only when bit 0x100 of TodayType is clear.
            if ((today.TodayType & 0x100) == 0) {
                // Refused when the total roster equals PlayerCount, or when the first team equals
                // it and this athlete is on the first team.
                if (all == limit || (firsts == limit && athlete.Belong == AthleteBelong.FirstTeam)) {
                    Modal.Init(
                        "modal.member.fire_limit_num",
                        null,
                        "common.close",
                        null
                    );
                    return;
                }
            }
            Modal.Init(
                delegate {
                    var id = athlete.ID;
                    // In an online game the server applies the removal. Offline, the athlete is
                    // removed from team 0 directly.
                    if (NetworkHandler.Instance.State.IsInGame()) {
                        NetworkHandler.Instance.SendToServer(new AthleteFirePacket() { ID = id });
                    } else {
                        Store.Global.Get<TeamInfo>(0).RemoveAthlete(athlete);
                    }
                    FocusStack.Pop(true);
                    Close();
                    // The list drops the row by ID after this window has closed.
                    MemberList.Rerender(id);
                },
                "modal.member.fire",
                new() { { "name", athlete.Name } },
                "common.yes",
                null,
                "common.cancel",
                null
            );
        }
    }
}
