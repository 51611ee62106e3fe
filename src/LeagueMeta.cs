/*
 * Serializable record carrying only a league name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

[Serializable]
public class LeagueMeta
{
    public string Name;
}
