/*
 * Experience bar. It fills between the exp thresholds of the current level and the next one,
 * leaves the bar text blank, and writes the level number into levelTitle. Both bounds treat
 * Model.levels as ordered by exp, since First and Last pick by list order. Before Storage is
 * Ready, the scale is a fixed 0 to 1000.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;

[AddComponentMenu("UI/Extension/BarExp")]
public class ProgressBarItemExp : ProgressBarItem
{
    public override void Start()
    {
        this.itemUID = Model.EXP_UID;
        base.Start();
    }

    public override void SetProgress(Int32 exp)
    {
        base.SetProgress(exp);
        Int32 levelByExp = Model.GetLevelByExp(exp);
        // renderedLevel starts at -1, so the title is written on the first call and later only
        // when the level changes.
        if (levelByExp != this.renderedLevel)
        {
            this.levelTitle.text = levelByExp.ToString("F0");
            this.renderedLevel = levelByExp;
        }
    }

    public override Int32 MaxValue
    {
        get
        {
            if (Storage.Ready)
            {
                // Picks the first threshold above the current exp. When none is above it, the last
                // threshold is used.
                if (Enumerable.Count<ExpLevel>(from s in Model.levels
                                               where s.exp > this.Count
                                               select s) > 0)
                {
                    return (from s in Model.levels
                            where s.exp > this.Count
                            select s).First<ExpLevel>().exp;
                }
                return Model.levels.Last<ExpLevel>().exp;
            }
            else
            {
                return 1000;
            }
        }
    }

    public override Int32 MinValue
    {
        get
        {
            if (Storage.Ready)
            {
                Int32 reachedCount = Enumerable.Count<ExpLevel>(from s in Model.levels
                                                                where s.exp <= this.Count
                                                                select s);
                if (reachedCount > 0)
                {
                    // Once every threshold is reached, the previous threshold becomes the minimum.
                    // With thresholds 0, 100, 250 and exp 250, the bar runs from 100 to 250 and
                    // fills to 1.
                    if (reachedCount == Model.levels.Count)
                    {
                        return (from s in Model.levels
                                where s.exp < this.Count
                                select s).Last<ExpLevel>().exp;
                    }
                    // Otherwise it is the last threshold reached. With exp 120, the bar runs from
                    // 100 to 250 and fills to 0.1 + 0.9 × 20 / 150 = 0.22.
                    return (from s in Model.levels
                            where s.exp <= this.Count
                            select s).Last<ExpLevel>().exp;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }
    }

    public override String TextValue(Int32 value)
    {
        return String.Empty;
    }

    public TextMeshProUGUI levelTitle;

    private Int32 renderedLevel = -1;
}
