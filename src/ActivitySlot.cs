/*
 * Unity component whose only content is a public string, DescKey.
 */
using UnityEngine;

public class ActivitySlot : MonoBehaviour
{
    public string DescKey;
}
