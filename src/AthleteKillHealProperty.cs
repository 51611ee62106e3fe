/// <summary>
/// Overrides only its ID and the in-game flag, leaving every other behaviour to the base property.
/// </summary>
[System.Serializable]
public class AthleteKillHealProperty : AthleteProperty
{
	public override int ID => 26;
	public override bool InGameProperty => true;
}
