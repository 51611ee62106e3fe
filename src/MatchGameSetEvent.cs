/*
 * Event data listing the game stat IDs of a played set.
 */
using System.Collections.Generic;

public struct MatchGameSetEvent
{
    public List<int> GameStatIDs;
}
