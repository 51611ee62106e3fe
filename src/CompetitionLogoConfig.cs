/*
 * Holds the competition logo sprites as one list, reachable from Config as CompetitionLogo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;


[CreateAssetMenu(fileName = "CompetitionLogoConfig", menuName = "DataConfig/CompetitionLogoConfig")]
public class CompetitionLogoConfig : ScriptableObject
{
    public List<Sprite> Symbol;
}
