/*
 * Carries a news ID with the ID sets marked Ok and Cancel.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ContractConfirmPacket : TFMPacket
{
    public int NewsID;
    public HashSet<int> Ok;
    public HashSet<int> Cancel;
}
