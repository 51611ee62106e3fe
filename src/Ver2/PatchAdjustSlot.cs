/*
 * Fills one row of a patch adjustment: champion face and name, the stat's icon and label, and its
 * values before and after. The before value is the base value plus the offset from GetPatchBefore,
 * and the after value also adds this patch's change. Init returns whether the row is worth
 * showing, and PatchAdjust destroys the rows that return false.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class PatchAdjustSlot : MonoBehaviour
    {
        public Config Config;
        public Sprite Attack;
        public Sprite Defence;
        public Sprite MaxHp;
        public Sprite AttackSpeed;
        public Sprite SkillCool;

        public Image Face;
        public Image Icon;
        public I18nLabel Name;
        public I18nLabel StatName;
        public Text Pre;
        public Text After;

        public bool Init(PatchData data)
        {
            var entity = Config.GetEntityInfo<ChampionInfo>(data.Name);
            var entityView = Config.GetEntityViewInfo(data.Name);
            var current = Store.Global.Get<ChampionPatch>(0).GetPatchBefore(data.Name);
            Face.sprite = entityView.ViewPrefab.GetComponent<SpriteRenderer>().sprite;
            Name.text = entity.NameKey;

            // Only the first nonzero stat is shown, in the order attack, magic, skill cooldown,
            // max HP, defence, attack speed.
            if (data.Attack != 0)
            {
                Icon.sprite = Attack;
                StatName.text = "champion_info.detail.attack";
                // Attack values are shown divided by 10.
                Pre.text = string.Format("{0}", (entity.Attack + current.Attack) / 10);
                After.text = string.Format("{0}", (entity.Attack + current.Attack + data.Attack) / 10);

                // When the shown value is the same before and after, the row is hidden.
                if ((entity.Attack + current.Attack) / 10 == (entity.Attack + current.Attack + data.Attack) / 10)
                    return false;

                return true;
            }
            else if (data.Magic != 0)
            {
                // Magic changes use the attack icon and the attack label.
                Icon.sprite = Attack;
                StatName.text = "champion_info.detail.attack";
                Pre.text = string.Format("{0}", (entity.Magic + current.Magic) / 10);
                After.text = string.Format("{0}", (entity.Magic + current.Magic + data.Magic) / 10);

                if ((entity.Magic + current.Magic) / 10 == (entity.Magic + current.Magic + data.Magic) / 10)
                    return false;

                return true;
            }
            else if (data.SkillCool != 0)
            {
                Icon.sprite = SkillCool;
                StatName.text = "champion.desc.skill_cool";
                int delay = entity.GetAction("Skill").Delay;
                // Cooldown frames become seconds: a delay of 120 frames, no earlier offset and a
                // -30 change at 60 frames per second show 2.0, then 1.5.
                float pre = (float)(delay + current.SkillCool) / (float)Config.Game.Setting.FramePerSecond;
                float after = (float)(delay + current.SkillCool + data.SkillCool) / (float)Config.Game.Setting.FramePerSecond;
                Pre.text = pre.ToString("0.0");
                After.text = after.ToString("0.0");

                return true;
            }
            else if (data.MaxHp != 0)
            {
                Icon.sprite = MaxHp;
                StatName.text = "champion_info.detail.hp";
                // Max HP is also shown divided by 10, and the row is hidden when the shown value
                // does not change.
                Pre.text = string.Format("{0}", (entity.MaxHp + current.MaxHp) / 10);
                After.text = string.Format("{0}", (entity.MaxHp + current.MaxHp + data.MaxHp) / 10);

                if ((entity.MaxHp + current.MaxHp) / 10 == (entity.MaxHp + current.MaxHp + data.MaxHp) / 10)
                    return false;

                return true;
            }
            else if (data.Defence != 0)
            {
                Icon.sprite = Defence;
                StatName.text = "champion_info.detail.defence";
                // Defence is shown unscaled and its row is always kept.
                Pre.text = (entity.Defence + current.Defence).ToString();
                After.text = (entity.Defence + current.Defence + data.Defence).ToString();

                return true;
            } 
            else if (data.AttackSpeed != 0)
            {
                var baseAttack = entity.GetAction("BaseAttack");
                // Champions without a plain BaseAttack action use the first action of their
                // BaseAttack switch.
                if (!baseAttack)
                {
                    baseAttack = entity.GetAction<ActionSwitch>("BaseAttack").Actions[0];
                }
                // Attack speed is attacks per second, the inverse of the attack cycle in seconds:
                // EndFrame 20 plus Delay 10 at 60 frames per second is 0.5 s, shown as 2.00;
                // adding 6 frames gives 0.6 s, shown as 1.67.
                float attackSpeed = (float)(baseAttack.EndFrame + baseAttack.Delay + current.AttackSpeed) / (float)Config.Game.Setting.FramePerSecond;
                attackSpeed = 1 / attackSpeed;
                float after = (float)(baseAttack.EndFrame + baseAttack.Delay + current.AttackSpeed + data.AttackSpeed) / (float)Config.Game.Setting.FramePerSecond;
                after = 1 / after;

                Icon.sprite = AttackSpeed;
                StatName.text = "champion_info.detail.attack_speed";
                Pre.text = attackSpeed.ToString("0.00");
                After.text = after.ToString("0.00");
                return true;  
            }

            // No stat changed, so there is nothing to show.
            return false;
        }
    }
}
