/*
 * Inspector records that Config looks up: ButtonInfo by type in GetButton, AxisInfo by type in
 * GetAxis, EntityViewInfo by name in GetEntityViewInfo, and EffectInfo by name in GetEffect for
 * its prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;



[Serializable]
public class ButtonInfo
{
    public ButtonType Type;
    public Sprite Image;
    public Sprite Outline;
    public Sprite Keyboard;
    public Sprite Switch;
}
[Serializable]
public class AxisInfo
{
    public AxisType Type;
    public Sprite Image;
    public Sprite Outline;
    public Sprite Switch;
}

[Serializable]
public class EntityViewInfo
{
    public string Name;
    public GameObject ViewPrefab;
    public Sprite Face;
    public Sprite Hit;
    public List<Sprite> BaseAttack;
    public List<Sprite> Idle;
}

[Serializable]
public class EffectInfo
{
    public string Name;
    public GameObject EffectPrefab;
}
