/*
 * Shows this season's tournament bracket and animates its line through the "_Progress" and
 * "_Winner" shader floats. Each match fills two slots, and the playing matches set a progress
 * count and a bit mask where a set bit means red won. The rounds take bit offsets 0, 8, 12 and 14.
 * Two pairs are built: one from matches dated before today, applied at once, and one from every
 * playing match, applied after 1.8 seconds, so today's results appear as a second step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class MatchResultWorlds : MonoBehaviour
    {
        public System.Collections.Generic.List<WorldsSlot> R16;
        public System.Collections.Generic.List<WorldsSlot> R8;
        public System.Collections.Generic.List<WorldsSlot> R4;
        public System.Collections.Generic.List<WorldsSlot> Final;
        public Image Line;
        public MatchResultReward Earn;
        public TeamLogoConfig LogoConfig;

        public void Init()
        {
            var data = Store.Global.Get<TodayData>(0);
            var nowSeason = data.Time.Season;
            // The tournament whose season equals today's season is taken as the current one.
            var comp = Store.Global.QuerySingle<Competition>(t => t is Tournament && t.Season == nowSeason) as Tournament;
            int lineProgress = 0;
            int progress = 0;
            int lineWinner = 0;
            int progressWinner = 0;

            // Blue fills slot 2i and red fills slot 2i+1 for match i of the round.
            for (int i = 0; i < comp.Matches[0].Count; ++i)
            {
                var match = comp.Matches[0][i];
                R16[i * 2].Init(match, TeamType.Blue, true);
                R16[i * 2 + 1].Init(match, TeamType.Red, true);
                if (match.IsPlaying)
                {
                    // Only matches on an earlier day count toward the first, immediate line.
                    if (match.Date.Day < data.Time.Day)
                    {
                        // Example: match i = 2 finished yesterday with red winning 2–1, so
                        // lineProgress becomes 3 and bit 2 (value 4) is set.
                        lineProgress = i + 1;
                        if (match.RedScore > match.BlueScore)
                        {
                            lineWinner |= 1 << i;
                        }
                    }

                    // Overwritten by each later playing match, so it ends at the last playing
                    // match's bracket index plus one.
                    progress = i + 1;
                    if (match.RedScore > match.BlueScore)
                    {
                        progressWinner |= 1 << i;
                    }
                }
            }

            for (int i = 0; i < comp.Matches[1].Count; ++i)
            {
                var match = comp.Matches[1][i];
                R8[i * 2].Init(match, TeamType.Blue, true);
                R8[i * 2 + 1].Init(match, TeamType.Red, true);
                if (match.IsPlaying)
                {
                    if (match.Date.Day < data.Time.Day)
                    {
                        // Quarterfinal match i sits at bracket index 8 + i, so progress is i + 9
                        // and its winner bit is i + 8.
                        lineProgress = i + 9;
                        if (match.RedScore > match.BlueScore)
                        {
                            lineWinner |= 1 << (i + 8);
                        }
                    }

                    progress = i + 9;
                    if (match.RedScore > match.BlueScore)
                    {
                        progressWinner |= 1 << (i + 8);
                    }
                }
            }

            for (int i = 0; i < comp.Matches[2].Count; ++i)
            {
                var match = comp.Matches[2][i];
                R4[i * 2].Init(match, TeamType.Blue, true);
                R4[i * 2 + 1].Init(match, TeamType.Red, true);
                if (match.IsPlaying)
                {
                    if (match.Date.Day < data.Time.Day)
                    {
                        // Semifinal match i sits at bracket index 12 + i.
                        lineProgress = i + 13;
                        if (match.RedScore > match.BlueScore)
                        {
                            lineWinner |= 1 << (i + 12);
                        }
                    }

                    progress = i + 13;
                    if (match.RedScore > match.BlueScore)
                    {
                        progressWinner |= 1 << (i + 12);
                    }
                }
            }

            Final[0].Init(comp.Matches[3][0], TeamType.Blue, true);
            Final[1].Init(comp.Matches[3][0], TeamType.Red, true);
            if (comp.Matches[3][0].IsPlaying)
            {
                if (comp.Matches[3][0].Date.Day < data.Time.Day)
                {
                    // The final is bracket index 14, so finishing it sets progress to 15, the full
                    // bracket.
                    lineProgress = 15;
                    if (comp.Matches[3][0].RedScore > comp.Matches[3][0].BlueScore)
                    {
                        lineWinner |= (1 << 14);
                    }
                }

                progress = 15;
                if (comp.Matches[3][0].RedScore > comp.Matches[3][0].BlueScore)
                {
                    progressWinner |= (1 << 14);
                }
            }

            InitLine(lineProgress, lineWinner);
            // Draws the line up to past results first, then moves on to include today's matches.
            StartCoroutine(AfterLine(progress, progressWinner));

            GetComponent<Syvovan.UI.UIElement>().TriggerFocus();
            Earn.Run();
        }

        private IEnumerator AfterLine(int progress, int winner)
        {
            yield return new WaitForSeconds(1.8f);
            InitLine(progress, winner);
        }

        private void InitLine(int progress, int winner)
        {
            // Working on a copy keeps these float changes off the shared material that other
            // images may use.
            var mat = Object.Instantiate(Line.material);
            mat.SetFloat("_Progress", progress);
            mat.SetFloat("_Winner", winner);
            Line.material = mat;
        }

    }
}
