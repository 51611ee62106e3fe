using UnityEngine;

/// <summary>
/// A result that arrives later (from a worker thread or a coroutine). A coroutine can yield it to
/// wait until it is resolved.
/// </summary>
public class Task<T> : CustomYieldInstruction
{
    private volatile bool Complete;
    private T Value;

    public bool IsComplete => Complete;
    public T Result => Value;
    public override bool keepWaiting => !Complete;

    public void Resolve(T value)
    {
        Value = value;
        Complete = true;
    }
}
