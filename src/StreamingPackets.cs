/*
 * Serializable streaming messages: the client asks for a session with an athlete and a
 * probability, and the server replies with the timed donations, success flag, reward and fan gain.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StreamingStartPacket : TFMPacket
{
	public int Athlete;
	public int Prob;
}

[System.Serializable]
public class StreamingResultPacket : TFMPacket
{
	public StreamingResult Result;
}

[System.Serializable]
public class Donation
{
	public float Timing;
	public int Gold;
}

[System.Serializable]
public class StreamingResult
{
	public List<Donation> Donations;
	public List<Donation> AfterDonations;
	public bool Success;
	public int Reward;
	public int Fan;
}
