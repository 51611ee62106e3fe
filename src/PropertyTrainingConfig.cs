/*
 * Editor data pairing a PropertyConfig with two integer costs, SingleChangeCost and AllChangeCost.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PropertyTrainingConfig", menuName = "DataConfig/PropertyTrainingConfig")]
public class PropertyTrainingConfig : ScriptableObject
{
    public PropertyConfig Property;
    public int SingleChangeCost;
    public int AllChangeCost;
}
