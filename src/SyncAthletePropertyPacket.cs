/*
 * Carries an athlete ID and the list that replaces its Properties.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SyncAthletePropertyPacket : TFMPacket
{
    public int ID;
    public List<AthleteProperty> Properties;
}
