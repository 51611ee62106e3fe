/*
 * Serializable state of one recruit slot: empty, in progress with a wait, or holding a resulting
 * athlete.
 */
using System;

[Serializable]
public class RecruitInfo
{
    public enum State
    {
        Empty,
        Progress,
        Result
    }

    public State NowState;
    public int Wait;
    public string Type;
    public Athlete Result;
    public int Tab;
    public bool NeedCheck = false;
}
