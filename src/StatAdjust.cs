/// <summary>
/// 선수 생성 시에 적용시킬 기본 데이터
/// </summary>
[System.Serializable]
public class StatAdjust
{
    public int Attack;
    public int Defence;
    /// <summary>
    /// Exps are the base experience values.
    /// </summary>
    public int[] Exps;
}
