/*
 * A creatable asset holding an ordered list of upgrade configs in UpradeOrder.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "AIPlayConfig", menuName = "DataConfig/AIPlayConfig")]
public class AIPlayConfig : ScriptableObject
{
    public List<UpgradeConfig> UpradeOrder;
}
