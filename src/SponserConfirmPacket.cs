/*
 * Carries a news ID and the list of selected integer entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SponserConfirmPacket : TFMPacket
{
    public int NewsID;
    public List<int> Selected;
}
