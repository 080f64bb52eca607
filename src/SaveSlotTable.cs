/*
 * Holds the player's save data, which the base class writes as JSON. The fields keep numbers as
 * strings, and typed JsonIgnore properties parse and format them, so only the string fields are
 * written. Credit changes go through DecreaseCredits and IncreaseCredits, which guard against
 * overflow and clamp to SlotDefine.MAX_CREDITS. SaveTable writes the data and blocks nested saves,
 * and the class also keeps the next daily-bonus time.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

public class SaveSlotTable : JsonTable_SavePath<SaveSlotTable>
{
    /// <summary>
    /// Each property parses its field on every read, so a field holding non-numeric text makes that
    /// getter throw FormatException.
    /// </summary>
    public string m_curLevel = "1";
    public string m_exp = "0";
    public string m_curCredits = SlotDefine.INIT_CREDITS;
    public string m_maxCrdits = "0";
    public string m_totalSpinCount = "0";
    public string m_betIndex = "0";
    public bool m_IsFirstDoubleUp = true;
    public DateTime m_dailyBonusTime = DateTime.MinValue;
    private bool isSaving = false;

    [JsonIgnore]
    public int CurLevel
    {
        get { return int.Parse(m_curLevel); }
        set { m_curLevel = value.ToString(); }
    }

    [JsonIgnore]
    public ulong CurExp
    {
        get { return ulong.Parse(m_exp); }
        set { m_exp = value.ToString(); }
    }

    [JsonIgnore]
    public ulong CurCredits
    {
        get { return ulong.Parse(m_curCredits); }
        set { m_curCredits = value.ToString(); }
    }

    [JsonIgnore]
    public int BetIndex
    {
        get { return int.Parse(m_betIndex); }
        set { m_betIndex = value.ToString(); }
    }

    [JsonIgnore]
    public ulong TotalSpinCount
    {
        get { return ulong.Parse(m_totalSpinCount); }
        set { m_totalSpinCount = value.ToString(); }
    }

    public void ClearTable()
    {
        Debug.LogWarning("세이브데이터를 초기화합니다");

        m_curCredits = SlotDefine.INIT_CREDITS;
        CurLevel = 1;
        CurExp = 0;
    }

    public bool DecreaseCredits(ulong credits)
    {
        // The value is unsigned, so this check only rejects zero.
        if (credits <= 0)
            return false;

        ulong result = 0;
        try
        {
            // checked makes a result below zero throw instead of wrapping. For example, 100 - 250
            // throws, is logged and returns false, and the credits stay unchanged.
            result = checked(CurCredits - credits);
        }
        catch (OverflowException e)
        {
            Debug.LogWarningFormat("OverflowException DecreaseCredits - {0}", e);
            return false;
        }

        CurCredits = result;
        return true;
    }

    /// <summary>
    /// 크레딧증가
    /// </summary>
    public ulong IncreaseCredits(ulong win)
    {
        if (win <= 0)
            return 0;

        ulong result = 0;
        try
        {
            result = checked(CurCredits + win);
        }
        catch (OverflowException e)
        {
            Debug.LogWarningFormat("OverflowException IncreaseCredits - {0}", e);
            // A sum past ulong.MaxValue is pinned there, then cut down to MAX_CREDITS below.
            result = ulong.MaxValue;
        }
        // For example, with credits at MAX_CREDITS minus 10 and a win of 100, the stored total
        // becomes MAX_CREDITS.
        if (result >= SlotDefine.MAX_CREDITS)
        {
            Debug.LogError("크레딧 최대치 초과:" + result);
            result = SlotDefine.MAX_CREDITS;
        }

        CurCredits = result;

        // 디버그모드에는 저장하지 않는다
        if (!SlotDefine.DebugFastMode)
            SaveTable();

        // Returns the requested win, not the amount actually added after the clamp.
        return win;
    }

    public void IncreaseSpinCount()
    {
        ulong result = 0;
        try
        {
            // Counts in memory only; unlike IncreaseCredits, this method does not save.
            result = checked(TotalSpinCount + 1);
        }
        catch (OverflowException e)
        {
            Debug.LogWarningFormat("OverflowException IncreaseSpinCount - {0}", e);
            result = ulong.MaxValue;
        }

        TotalSpinCount = result;
    }

    public void ResetTime_DailyBonusGame()
    {
        // Sets the next bonus two hours after the current local time. It saves through Save
        // directly, not through SaveTable's guard.
        m_dailyBonusTime = DateTime.Now + TimeSpan.FromHours(2);
        Save();
    }

    /// <summary>
    /// 보너스 시간에 도달했는지 확인한다
    /// </summary>
    public bool DailyBonusGame()
    {
        // MinValue marks a save that has never had a bonus: the first check starts the two-hour
        // timer and grants the bonus at once.
        if (m_dailyBonusTime == DateTime.MinValue)
        {
            ResetTime_DailyBonusGame();
            return true;
        }

        DateTime destTime = m_dailyBonusTime;
        DateTime nowTime = DateTime.Now;
        if (nowTime > destTime)
            return true;

        return false;
    }

    public string RemainTime_DailyBonusGame()
    {
        DateTime destTime = m_dailyBonusTime;
        DateTime nowTime = DateTime.Now;
        TimeSpan remainTime = TimeSpan.FromTicks(0);
        // Once the time has passed, the span stays zero and the text reads 0h:0m:0s.
        if (destTime > nowTime)
            remainTime = (destTime - nowTime);

        // Parts are not zero-padded; 1 hour 5 minutes 3 seconds gives 1h:5m:3s.
        return string.Format("{0}h:{1}m:{2}s", remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
    }

    /// <summary>
    /// Applicaiton.Quit()에서 Save()가 호출이 되는지 바로 실행해서 저장을 하면 안된다
    /// </summary>
    public void SaveTable()
    {
        // The flag makes a call that arrives while Save is still running return without saving
        // again.
        if (isSaving == true)
            return;

        isSaving = true;
        Save();
        isSaving = false;
    }
}
