/*
 * Keeps at most one Bubble instance as a child of this object, raised by YOff; RunBubble does
 * nothing while one exists, and StopBubble destroys it.
 */
using UnityEngine;

public class BubbleEffect : MonoBehaviour
{
    public GameObject Bubble;
    public float YOff;

    GameObject nowBubble;
    public void RunBubble()
    {
        if (nowBubble) return;

        nowBubble = Instantiate(Bubble);
        nowBubble.transform.SetParent(transform);
        nowBubble.transform.localPosition = new Vector3(0, YOff, 0);
    }

    public void StopBubble()
    {
        if (!nowBubble) return;

        Destroy(nowBubble);
    }
}
