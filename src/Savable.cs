using System;

/// <summary>
/// An entry of the Store. ID is its place in the list of the type it was stored under.
/// </summary>
[Serializable]
public class Savable
{
    public int ID;

    /// <summary>
    /// Called when the entry is added to the store and after a load; Config is not saved.
    /// </summary>
    public virtual void Init(Config config)
    {
    }
}
