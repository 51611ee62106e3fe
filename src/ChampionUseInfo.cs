using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// MCS 대회의 기록을 저장하기 위한 자료형
/// </summary>
[Serializable]
public class ChampionUseInfo
{
    /// <summary>
    /// 사용하기로 결정한 챔프
    /// </summary>
    public List<string> Uses;

    /// <summary>
    /// 우승에 성공했는가?
    /// </summary>
    public bool IsWin;

    /// <summary>
    /// This throws if Uses is null.
    /// </summary>
    public bool Contains(string champ)
    {
        return Uses.Contains(champ);
    }
}
