/*
 * Carries an athlete ID and the dictionary that replaces its Training.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SyncAthleteTrainingPacket : TFMPacket
{
    public int ID;
    public Dictionary<string, int> Training;
}
