/*
 * Integer stat with a base value, a current value kept at or above a lower bound, and a rule for
 * when current returns to base. Callers change current through Add, Subtract or SetValue, while
 * OnMyPlayerTurn and OnBattleOver restore it according to the reset condition. Serialize and
 * Deserialize carry all six fields as one separator-joined string.
 */
using UnityEngine;

public class Attribute
{
    public Attribute(RCLocalization.RCLocalizationInput theName, int baseVal, ResetCondition resetcond = ResetCondition.None, int lowerBoundValue = 0)
    {
        attName = theName;
        baseValue = baseVal;
        condition = resetcond;
        this.lowerBoundValue = lowerBoundValue;
        Reset();
    }

    public Attribute(RCLocalization.RCLocalizationInput theName, int baseVal, int currentValue, int resetTurnDelay, ResetCondition resetcond = ResetCondition.None, int lowerBoundValue = 0)
    {
        attName = theName;
        baseValue = baseVal;
        condition = resetcond;
        this.lowerBoundValue = lowerBoundValue;
        Reset();

        // Reset sets defaults first, then the given current value and delay overwrite them; this
        // value is not clamped to the lower bound.
        this.currentValue = currentValue;
        this.resetTurnDelay = resetTurnDelay;
    }

    public void Reset()
    {
        currentValue = baseValue;
        resetTurnDelay = 0;
    }

    public void OnMyPlayerTurn()
    {
        if (condition == ResetCondition.Turn)
        {
            // With a delay of 2, the next two turns only count down and the third restores the
            // base.
            if (resetTurnDelay > 0)
            {
                resetTurnDelay--;
            }
            else
            {
                Reset();
            }
        }
    }

    public void OnBattleOver()
    {
        if (condition == ResetCondition.Battle)
        {
            Reset();
        }
    }

    public void Add(int i)
    {
        SetValue(currentValue + i);
    }

    public void Subtract(int i)
    {
        Add(i * -1);
    }

    public void SetValue(int i)
    {
        currentValue = i;
        currentValue = Mathf.Max(currentValue, lowerBoundValue);
    }
    /// <summary>
    /// The current value shifts by the same amount, e.g. base 5 and current 3, plus 2, become 7 and
    /// 5.
    /// </summary>
    public void AddBaseValue(int i)
    {
        baseValue += i;
        baseValue = Mathf.Max(baseValue, lowerBoundValue);
        Add(i);
    }

    public int GetValue()
    {
        return currentValue;
    }
    public int GetBaseValue()
    {
        // A current value above base is reported instead, e.g. base 5 with current 8 returns 8.
        return Mathf.Max(baseValue,currentValue);
    }

    public bool ValueIsModified()
    {
        return currentValue != baseValue;
    }

    public RCLocalization.RCLocalizationInput GetName()
    {
        return attName;
    }

    public enum ResetCondition
    {
        None, Turn, Battle
    }

    protected RCLocalization.RCLocalizationInput attName;
    protected int lowerBoundValue;
    protected int currentValue;
    protected int baseValue;
    protected int resetTurnDelay;
    protected ResetCondition condition;

    /// <summary>
    /// Field order must match the indices Deserialize reads, and a trailing separator is appended.
    /// </summary>
    public string Serialize(string separator)
    {
        string combined = attName.ToString() + separator;
        combined += baseValue + separator;
        combined += currentValue + separator;
        combined += resetTurnDelay + separator;
        combined += condition.ToString() + separator;
        combined += lowerBoundValue + separator;

        return combined;
    }

    public static Attribute Deserialize(string input, string separator)
    {
        // Dropping empty entries keeps the trailing separator from adding a seventh element.
        string[] s = input.Split(new string[] { separator }, System.StringSplitOptions.RemoveEmptyEntries);
        RCLocalization.RCLocalizationInput theName = (RCLocalization.RCLocalizationInput)System.Enum.Parse(typeof(RCLocalization.RCLocalizationInput), s[0]);
        ResetCondition resetcond = (ResetCondition)System.Enum.Parse(typeof(ResetCondition), s[4]);
        return new Attribute(theName, System.Convert.ToInt32(s[1]), System.Convert.ToInt32(s[2]), System.Convert.ToInt32(s[3]), resetcond, System.Convert.ToInt32(s[5]));
    }
}
