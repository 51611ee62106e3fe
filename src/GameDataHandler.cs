/*
 * On Awake, creates the global Store once from Config and the saved RecentPlaying preference, then
 * ensures ScheduleRunner.
 */
using UnityEngine;

public class GameDataHandler : MonoBehaviour
{
    public Config Config;

    void Awake()
    {
        if (Store.Global == null) Store.Global = new(
            Config,
            FileHandler.GetPrefsString("RecentPlaying"),
            true
        );
        ScheduleRunner.Ensure();
    }
}
