/*
 * Holds one event-match mode and turns it into localized title and description text. Type picks a
 * fixed key from I18n.Info.Table. The category-ban mode instead builds a template whose "category"
 * placeholder is filled from Category. GetDesc also checks the current patch's champion list for
 * the fast-move text. A type with no case in a switch throws InvalidOperationException, so a new
 * mode needs a case in both methods.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class EventMatchData
{
    public EventMatchType Type;
    /// <summary>
    /// Read only when Type is CategoryBan; other modes leave it at its default.
    /// </summary>
    public ChampionCategory Category;

    public string GetTitle()
    {
        switch (Type)
        {
            case EventMatchType.FastMove:
                return I18n.Info.Table.Get("match.event.mode.fast_move.title");
            case EventMatchType.FastCast:
                return I18n.Info.Table.Get("match.event.mode.fast_cast.title");
            case EventMatchType.FastAttack:
                return I18n.Info.Table.Get("match.event.mode.fast_attack.title");
            case EventMatchType.SlowAttack:
                return I18n.Info.Table.Get("match.event.mode.slow_attack.title");
            case EventMatchType.Defence:
                return I18n.Info.Table.Get("match.event.mode.defence.title");
            case EventMatchType.CategoryBan:
                // Category.ToKey() supplies the value for the "category" placeholder in the
                // template.
                return new I18nString("match.event.mode.category_ban.title", I18n.Info.Table).Build(new Dictionary<string, string>() { { "category", Category.ToKey() } });
            case EventMatchType.Lose:
                return I18n.Info.Table.Get("match.event.mode.lose.title");
            case EventMatchType.Weak:
                return I18n.Info.Table.Get("match.event.mode.weak.title");
            case EventMatchType.SpeedGame:
                return I18n.Info.Table.Get("match.event.mode.speed_game.title");
            case EventMatchType.Damage:
                return I18n.Info.Table.Get("match.event.mode.damage.title");
            default:
                throw new InvalidOperationException();
        }
    }
    
    /// <summary>
    /// Gets the patch from the TodayData stored under id 0 and reports whether that patch's
    /// champion list has an entry named "Ogre".
    /// </summary>
    bool IsOgrePatched()
    {
        var patch = Store.Global.Get<TodayData>(0).Patch;
        return Store.Global.Config.Game.GetChampionsByPatch(patch).Find(v => v.Name == "Ogre") != null;
    }
    public string GetDesc()
    {
        switch (Type)
        {
            case EventMatchType.FastMove:
                var desc = I18n.Info.Table.Get("match.event.mode.fast_move.desc");
                // When that champion exists, a second localized line is appended to the base
                // fast-move text.
                if (IsOgrePatched())
                {
                    return desc + I18n.Info.Table.Get("match.event.mode.fast_move.desc_ogre");
                }
                else
                {
                    return desc;
                }
            case EventMatchType.FastCast:
                return I18n.Info.Table.Get("match.event.mode.fast_cast.desc");
            case EventMatchType.FastAttack:
                return I18n.Info.Table.Get("match.event.mode.fast_attack.desc");
            case EventMatchType.SlowAttack:
                return I18n.Info.Table.Get("match.event.mode.slow_attack.desc");
            case EventMatchType.Defence:
                return I18n.Info.Table.Get("match.event.mode.defence.desc");
            case EventMatchType.CategoryBan:
                return new I18nString("match.event.mode.category_ban.desc", I18n.Info.Table).Build(new Dictionary<string, string>() { { "category", Category.ToKey() } });
            case EventMatchType.Lose:
                return I18n.Info.Table.Get("match.event.mode.lose.desc");
            case EventMatchType.Weak:
                return I18n.Info.Table.Get("match.event.mode.weak.desc");
            case EventMatchType.SpeedGame:
                return I18n.Info.Table.Get("match.event.mode.speed_game.desc");
            case EventMatchType.Damage:
                return I18n.Info.Table.Get("match.event.mode.damage.desc");
            default:
                throw new InvalidOperationException();
        }
    }
}
