/*
 * Carries an athlete and the store ID it is stored under.
 */
using System;

[Serializable]
public class AddAthletePacket : TFMPacket
{
    public int ID;
    public Athlete Athlete;
}
