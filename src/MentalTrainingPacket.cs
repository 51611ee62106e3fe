/*
 * Property training packets: the start request names an athlete and slot index, and the result
 * carries the new property list.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Syvovan;
using Syvovan.UI;

[System.Serializable]
public class PropertyTrainingStartPacket : TFMPacket
{
    public int ID;
    public int Index;
}

[System.Serializable]
public class PropertyTrainingResultPacket : TFMPacket
{
    public List<AthleteProperty> Properties;
}
