/*
 * Inspector data for one champion stat bar: fill rect, width and stat type.
 */
using UnityEngine;

public class ChampionDescStat : MonoBehaviour
{
    public RectTransform Fill;
    public float Width;
    public DescType Type;
}
