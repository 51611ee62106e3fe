/*
 * Editor asset listing team logo sprites: one list of symbols and one of backgrounds.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TeamLogoConfig", menuName = "Config/TeamLogoConfig")]
public class TeamLogoConfig : ScriptableObject
{                    
    [SerializeField] public List<Sprite> Symbol;
    [SerializeField] public List<Sprite> Background; 
}
