using UnityEngine;

[System.Serializable]
public class FlashEvent : EntityEvent
{
    /// <summary>
    /// The entity's sprite flashes in Color for Duration seconds, eased or not, at Amount strength.
    /// </summary>
    public FlashEvent(int entity, int frame, Color color, float duration, bool ease, float amount = 1f, int order = 0) : base(entity, frame)
    {
        Color = color;
        Duration = duration;
        Ease = ease;
        Amount = amount;
        Order = order;
    }

    public Color Color;
    public float Duration;
    public bool Ease;
    public float Amount;
    public int Order;
}
