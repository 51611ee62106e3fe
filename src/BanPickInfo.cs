/*
 * Fills a champion detail panel on the ban-pick screen from the champion's view data and a patch
 * of stat changes. Init looks up the champion definition in Config and derives attack speed,
 * range, move speed and skill cooldown from its actions. It adds the patch values to the base
 * stats and colours each number through GetColor by comparing it with the unpatched value. A
 * repeat call with the same view returns early, so the panel only redraws when the champion
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BanPickInfo : MonoBehaviour
{
    public Config Config;
    public Syvovan.UI.UILayoutConfig Layout;
    public Image Face;
    public I18nLabel Name;
    public Text Attack;
    public Text Defence;
    public Text AttackSpeed;
    public Text Hp;
    public Text Range;
    public Text MoveSpeed;
    public I18nLabel SkillDesc;
    public I18nLabel SkillCooltime;
    public I18nLabel UltDesc;
    public I18nLabel UltCool;
    public I18nLabel Category;
    public Image SkillIcon;
    public Image UltIcon;

    private EntityViewInfo Info;

    /// <summary>
    /// Picks a layout colour from the direction of change. A rise from pre to now gives RankWin, no
    /// change gives White and a drop gives WarnRed, so pre 50 and now 55 gives RankWin.
    /// </summary>
    private Color GetColor(int pre, int now)
    {
        Color high = Layout.GetColor("RankWin");
        Color normal = Layout.GetColor("White");
        Color low = Layout.GetColor("WarnRed");

        if (pre < now)
            return high;
        if (pre == now)
            return normal;
        return low;
    }

    public void Init(EntityViewInfo view, PatchData patch)
    {
        // A repeat call with the same view skips everything, even if the patch passed in is
        // different.
        if (Info == view)
            return;

        Info = view;
        // Name receives a localisation key built from the champion name through ToEnLower.
        Name.text = "champion." + view.Name.ToEnLower();
        Face.sprite = view.ViewPrefab.GetComponent<SpriteRenderer>().sprite;

        // Ogre and Werewolf get their own face offsets, and every other champion is shifted down
        // by 6.
        if (Info.Name == "Ogre")
            Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(2, 4);
        else if (Info.Name == "Werewolf")
            Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(4, 0);
        else
            Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -6);

        var entity = Config.Game.GetEntity<ChampionInfo>(view.Name);

        // 공격속도
        Action baseAttack = entity.GetAction("BaseAttack");
        // Without a plain BaseAttack action, the first action inside the BaseAttack switch is used
        // instead.
        if (!baseAttack)
            baseAttack = entity.GetAction<ActionSwitch>("BaseAttack").Actions[0];
        // One attack lasts EndFrame plus Delay plus the patch's AttackSpeed frames, converted to
        // seconds. For example, 40 + 20 + 0 frames at 60 fps is 1 second, which gives 1.00 attacks
        // per second.
        float attackPeriod = (float)(baseAttack.EndFrame + baseAttack.Delay + patch.AttackSpeed) / Config.Game.Setting.FramePerSecond;
        float attackSpeed = 1F / attackPeriod;

        // 기본공격 사거리
        var effectRange = baseAttack.Effects.Find((e) => e is IRange) as IRange;
        // Range comes from the first base-attack effect that implements IRange.
        int range = effectRange.GetEffectRange();

        // 이동속도
        var move = entity.GetAction("Move").Effects.Find((e) => e is MoveEffect) as MoveEffect;

        // 스킬 쿨타임
        float skillCooltime = (float)(entity.GetAction("Skill") ? entity.GetAction("Skill").Delay : 0) / Config.Game.Setting.FramePerSecond;
        // Cooldown is the Skill action's Delay in seconds, or 0 without a Skill action, plus the
        // patch's SkillCool frames converted the same way.
        skillCooltime += (float)patch.SkillCool / Config.Game.Setting.FramePerSecond;

        // Attack shows the larger of the patched physical and magic values. For example, Attack
        // 120 + 10 against Magic 90 + 0 gives 130, which is shown as 13 by integer division.
        int attack = Mathf.Max(entity.Attack + patch.Attack, entity.Magic + patch.Magic);
        int defence = entity.Defence + patch.Defence;
        int hp = entity.MaxHp + patch.MaxHp;

        //Attack
        Attack.text = string.Format("{0}", attack / 10);
        // The comparison base is the larger unpatched value, so the colour reflects only the
        // patch.
        Attack.color = GetColor(Mathf.Max(entity.Attack, entity.Magic), attack);
        AttackSpeed.text = attackSpeed.ToString("0.00");
        // A positive patch AttackSpeed adds frames and slows attacks, so the sign is flipped:
        // slower shows WarnRed and faster shows RankWin.
        AttackSpeed.color = GetColor(0, -patch.AttackSpeed);
        Range.text = range.ToString();

        //Defence
        Defence.text = string.Format("{0}", defence);
        Defence.color = GetColor(entity.Defence, defence);

        //Life
        Hp.text = string.Format("{0}", hp / 10);
        Hp.color = GetColor(entity.MaxHp, hp);

        //etc
        MoveSpeed.text = move.Speed.ToString();
        // Champions without a Skill action get the passive text key instead of a cooldown key.
        if (entity.GetAction("Skill"))
            SkillCooltime.text = "champion_info.detail.skill_cool";
        else
            SkillCooltime.text = "match.ult_passive";

        // The label receives a hex colour and the time with one decimal. As with attack speed, the
        // sign is flipped so that a longer cooldown shows red.
        SkillCooltime.SetBuildParam(new Dictionary<string, string>()
        {
            { "color", "#" + ColorUtility.ToHtmlStringRGB(GetColor(0, -patch.SkillCool)) },
            { "time", skillCooltime.ToString("0.0") }
        });

        SkillIcon.sprite = entity.Attribute.SkillIcon;
        UltIcon.sprite = entity.Attribute.UltIcon;
        SkillDesc.text = entity.SkillDescKey;
        UltDesc.text = entity.UltDescKey;

        if (entity.Attribute.IsPassiveUlt)
            UltCool.text = "match.ult_passive";
        else
            UltCool.text = "match.ult_cool";

        // A category without a case here leaves Category with the text it had before.
        switch (entity.Category)
        {
            case ChampionCategory.Melee:
                Category.text = "champion.category.melee";
                break;
            case ChampionCategory.Ranger:
                Category.text = "champion.category.ranger";
                break;
            case ChampionCategory.Magic:
                Category.text = "champion.category.magician";
                break;
            case ChampionCategory.Priest:
                Category.text = "champion.category.priest";
                break;
            case ChampionCategory.Assassin:
                Category.text = "champion.category.assassin";
                break;
        }
    }
}
