/*
 * Carries an athlete ID and the Salary value written onto it.
 */
using System;

[Serializable]
public class SyncAthleteSalaryPacket : TFMPacket
{
    public int ID;
    public int Salary;
}
