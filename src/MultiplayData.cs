/*
 * Saved multiplayer setup: a mode type plus single-match and league settings.
 */
using System;
[Serializable]
public class MultiplayData : Savable
{
	public MultiplayData()
	{
	}
	public MultiplayType Type;
	public SingleMatchConfig SingleMatch;
	public MultiLeagueConfig League;
}
