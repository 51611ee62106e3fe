/*
 * Editor asset holding, per news type, a GameObject list and a Sprite icon list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewsConfig", menuName = "Config/NewsConfig")]
public class NewsConfig : ScriptableObject
{
    [SerializeField] public List<GameObject> NewsByType;
    [SerializeField] public List<Sprite> IconByType;
}
