/*
 * Carries an athlete ID and its new name, applied through the I18n table.
 */
using System;

[Serializable]
public class SyncNamePacket : TFMPacket
{
    public int ID;
    public string Name;
}
