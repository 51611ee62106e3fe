using UnityEngine;

/// <summary>
/// One line of the Gunner's ult effect, stretched every frame from the caster (From) to a target;
/// it destroys itself once the target is gone or inactive, and the effect makes a new one if the
/// target comes back.
/// </summary>
public class GunnerUltLine : MonoBehaviour
{
    public GameObject From;
    public GameObject Target;

    void LateUpdate()
    {
        if (!From || !Target || !Target.activeSelf)
        {
            Destroy(gameObject);
            return;
        }
        var from = From.transform.position;
        var diff = Target.transform.position - from;
        transform.position = from;
        transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg);
        transform.localScale = new Vector3(new Vector2(diff.x, diff.y).magnitude, transform.localScale.y, transform.localScale.z);
    }
}
