/*
 * Asset naming an event and storing how many athletes and how much energy it needs.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;


[CreateAssetMenu(fileName = "EventConfig", menuName = "Config/EventConfig")]
public class EventConfig : ScriptableObject
{
    public string Name;
    public int NeedAthlete;
    public int NeedEnergy;

    public void Apply()
    {
    }
}
