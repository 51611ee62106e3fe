/*
 * Removes its object either a number of seconds after Set(float), or once the GameView's NowFrame
 * reaches the frame given to Set(GameView, int). In both modes an attached Animator receives a
 * Destroy trigger instead of the object being destroyed directly.
 */
using System.Collections;
using UnityEngine;

public class DestroyAfter : MonoBehaviour
{
    private GameView View;
    private int Die;
    private bool UseView;

    /// <summary>
    /// Turns on frame mode, so each Update then compares NowFrame against this frame.
    /// </summary>
    public void Set(GameView view, int frame)
    {
        this.View = view;
        this.Die = frame;
        this.UseView = true;
    }

    /// <summary>
    /// Seconds mode runs as a coroutine, independent of the frame check.
    /// </summary>
    public void Set(float after)
    {
        StartCoroutine(this.DestroyRoutine(after));
    }

    private IEnumerator DestroyRoutine(float after)
    {
        yield return new WaitForSeconds(after);

        if (GetComponent<Animator>())
        {
            GetComponent<Animator>().SetTrigger("Destroy");
            yield break;
        }

        Destroy(this.gameObject);
    }

    void Update()
    {
        if (!this.UseView)
        {
            return;
        }

        if (this.View.NowFrame >= this.Die)
        {
            if (GetComponent<Animator>())
            {
                GetComponent<Animator>().SetTrigger("Destroy");
                return;
            }

            Destroy(this.gameObject);
        }
    }
}
