/*
 * Single-match multiplayer setting: whether a draft is used, off by default.
 */
using System;
[Serializable]
public class SingleMatchConfig
{

    public bool IsDraft = false;
    
}
