/*
 * Serializable packet carrying the integers listed in its Selected field.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AthleteSelectPacket : TFMPacket
{
    public List<int> Selected;
}
