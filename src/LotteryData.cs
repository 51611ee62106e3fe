/*
 * Saved selection list, where the list constructor copies its argument; the week type holds no
 * fields.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LotteryData : Savable
{
    public List<int> Selected;
    
    public LotteryData() { }
    public LotteryData(List<int> selected) => Selected = new List<int>(selected);
}

[Serializable]
public class LotteryWeekData : Savable
{
}
