/*
 * Pairs a view transform with the speech bubble shown there.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LockerRoomPosition
{
    public Transform ViewPos;
    public LockerRoomBubble Chat;
}
