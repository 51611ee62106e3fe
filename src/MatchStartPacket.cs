/*
 * Has no fields; receiving this packet type is the whole message.
 */
using System;

[Serializable]
public class MatchStartPacket : TFMPacket { }
