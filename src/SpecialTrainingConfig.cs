/*
 * Editor data holding integer costs and amounts for special training, plus a float SuperProb and
 * an integer SuperGet.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpecialTrainingConfig", menuName = "DataConfig/SpecialTrainingConfig")]
public class SpecialTrainingConfig : ScriptableObject
{
    public int StatCost;
    public int ExpCost;
    public int ExpChangeRandomCost;
    public int ExpChangeCategoryCost;
    public int Get;
    public float SuperProb;
    public int SuperGet;
}
