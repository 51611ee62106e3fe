/*
 * Shows a champion's stats as base values plus a patch's deltas, coloring each field by whether
 * the patch raised, kept or lowered it. Attack, defence and HP fields and their input twins are
 * each optional. Attack speed and skill cooldown are converted from frames to seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

public class ViewChampStat : MonoBehaviour
{
    public Config Config;

    public UILayoutConfig Layout;

    public Text Attack;

    public Text AttackSpeed;

    public Text Defence;

    public Text Hp;

    public Text SkillCool;

    public InputField AttackInput;

    public InputField DefenceInput;

    public InputField HpInput;

    private Color GetColor(int pre, int now)
    {
        // Colors are looked up by layout key: RankWin for an increase, White for no change and
        // WarnRed for a decrease.
        var up = Layout.GetColor("RankWin");
        var mid = Layout.GetColor("White");
        var down = Layout.GetColor("WarnRed");

        if (pre < now)
        {
            return up;
        }
        if (pre == now)
        {
            return mid;
        }
        return down;
    }

    public void Init(ChampionInfo info, PatchData patch)
    {
        var battle_delay = info.GetAction("BaseAttack");
        // If no plain BaseAttack action is found, the first action inside a BaseAttack
        // ActionSwitch is used instead.
        if (!battle_delay)
        {
            battle_delay = info.GetAction<ActionSwitch>("BaseAttack").Actions[0];
        }
        
        // Attacks per second equal frames per second divided by the attack cycle length in frames.
        // For example, at 60 fps with EndFrame 40, Delay 20 and a patch of 0, the cycle is 60
        // frames, which shows 1.00.
        var attack_speed = (float)(battle_delay.EndFrame + battle_delay.Delay + patch.AttackSpeed) / Config.Game.Setting.FramePerSecond;
        attack_speed = 1f / attack_speed;

        var skill_cool = (float)(info.GetAction("Skill") ? info.GetAction("Skill").Delay : 0) / Config.Game.Setting.FramePerSecond;
        skill_cool += (float)patch.SkillCool / Config.Game.Setting.FramePerSecond;

        // Shows the higher of the physical and magic totals, and compares it against the higher of
        // the two base values.
        var ad = Mathf.Max(info.Attack + patch.Attack, info.Magic + patch.Magic);
        var defence = info.Defence + patch.Defence;
        var hp = info.MaxHp + patch.MaxHp;

        if (Attack)
        {
            Attack.text = string.Format("{0}", ad / 10);
            Attack.color = GetColor(Mathf.Max(info.Attack, info.Magic), ad);
        }

        if (AttackInput)
        {
            AttackInput.text = string.Format("{0}", ad / 10);
            AttackInput.textComponent.color = GetColor(Mathf.Max(info.Attack, info.Magic), ad);
        }

        AttackSpeed.text = attack_speed.ToString("0.00");
        // Patch.AttackSpeed adds frames to each cycle, so a negative patch counts as an increase
        // in the coloring.
        AttackSpeed.color = GetColor(0, -patch.AttackSpeed);

        if (Defence)
        {
            Defence.text = string.Format("{0}", defence);
            Defence.color = GetColor(info.Defence, defence);
        }

        if (DefenceInput)
        {
            DefenceInput.text = string.Format("{0}", defence);
            DefenceInput.textComponent.color = GetColor(info.Defence, defence);
        }

        if (Hp)
        {
            Hp.text = string.Format("{0}", hp / 10);
            Hp.color = GetColor(info.MaxHp, hp);
        }

        if (HpInput)
        {
            HpInput.text = string.Format("{0}", hp / 10);
            HpInput.textComponent.color = GetColor(info.MaxHp, hp);
        }
        // A longer cooldown is worse, so the patch value is negated before comparing.
        SkillCool.color = GetColor(0, -patch.SkillCool);
        SkillCool.text = skill_cool.ToString("0.00");
    }
}
