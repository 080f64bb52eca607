/*
 * Runs the double-up card game offered after a slot win. BeginGame receives each win, PlayGame
 * resolves one guess, and cash-out moves the held prize into saved credits. Outside free spins,
 * m_total_win is set from the win, doubled on each correct guess, zeroed on a loss and cleared
 * after cash-out. During free spins, each win is credited at once and m_total_win only accumulates
 * the total for the result popup. Outcomes come from tryChance's streak counter, not from the
 * chosen card, and IsPlaying and IsCashOut stop guesses or cash-outs from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI 더블업 게임.
/// </summary>
public class UI_DoubleUpMode : Gokit.Singleton<UI_DoubleUpMode>
{
    public UILabel              labelWin;
    public GameObject           m_goBackCard;
    public GameObject           m_goAniCard;

    ulong                       m_total_win;    // 현재 더블업 상금.(IsPlayingDoubleUpMode가 true일때 유효)
    int                         m_win_count;
    bool                        m_bIsFreeSpinMode;

    /// <summary>
    /// Holds the wins left in the current streak; the starting -1 makes the first tryChance call
    /// draw a streak.
    /// </summary>
    int                         m_win_chance = -1;    // 승리 확률.(0은 패배, 1~6은 승리)
    /// <summary>
    /// Factor applied to m_total_win on each won guess, so a 500 prize becomes 1000.
    /// </summary>
    int                         multiply = 2;

    /// <summary>
    /// Drives the label count-up during cash-out; it is fetched from the same GameObject in Awake,
    /// so DoCashOut needs that component there.
    /// </summary>
    UtilTimer utilTimer;
    System.Action<ulong> callback;

    public ulong TotalWin
    {
        get
        {
            return m_total_win;
        }
    }

    public bool IsPlaying
    {
        get;
        set;
    }

    private bool IsCashOut
    {
        get;
        set;
    }

    void Awake()
    {
        utilTimer = GetComponent<UtilTimer>();
    }

    // Use this for initialization
    void Start()
    {
        CloseCard();
        // Draws the first streak so the first guess already has one to spend; the false returned
        // by this draw is discarded.
        tryChance();
        SetLabelTotalWin(0);
    }

    public void CloseCard()
    {
        m_goAniCard.SetActive(false);
        m_goBackCard.SetActive(true);
    }

    public void OpenCard(int cardNum)
    {
        m_goBackCard.SetActive(false);
        m_goAniCard.SetActive(true);

        Animator anim = m_goAniCard.GetComponent<Animator>();

        // Only 0 to 3 play a clip; PlayGame picks the value from the chosen card and the outcome,
        // and any other value leaves the animated card shown with no clip started.
        if (cardNum == 0)
        { anim.Play("Card Animation1"); }
        else if (cardNum == 1)
        { anim.Play("Card Animation2"); }
        else if (cardNum == 2)
        { anim.Play("Card Animation3"); }
        else if (cardNum == 3)
        { anim.Play("Card Animation4"); }
    }

    public void SetLabelTotalWin(ulong result)
    {
        // Formats with thousands separators, so 1234567 shows as 1,234,567.
        labelWin.text = result.ToString("#,##0");
    }

    /// <summary>
    /// 더블업 최종상금을 베이스코인으로 옮긴다.
    /// </summary>
    IEnumerator MoveCoinFX(int max)
    {
        int count = 0;
        // Spawns one credit effect every 0.05 seconds, so the 12 requested by DoCashOut span about
        // 0.6 seconds.
        while (count < max)
        {
            count++;
            FXManagerUI.Instance.CreateFx((int)FXManagerUI.eType.FX_Credits, Vector3.zero, 2.0f);
            yield return new WaitForSeconds(0.05f);
        }
    }

    public void DoCashOutNow()
    {
        StartCoroutine(DoCashOut(0));
    }

    IEnumerator DoCashOut(float delayTimer)
    {
        // Stops a second cash-out from running while one is in progress, such as a button press
        // during EndGame's delay.
        if(IsCashOut)
        {
            Debug.LogError("Already DoCashOut");
            yield break;
        }
        IsCashOut = true;

        // 더블업 상금이 존재할경우에만 코인이동을 실행한다.
        if (m_total_win > 0)
        {
            // The coin effects play only when a delay was requested; DoCashOutNow passes 0 and
            // gets none.
            if (delayTimer > 0)
            {
                yield return new WaitForSeconds(delayTimer);
                StartCoroutine(MoveCoinFX(12));
            }

            if (Gokit.Singleton<iAudio>.Instance != null)
            {
                AudioController.Play("coin_counter");
            }

            // Credits are added before the label animation, so leaving the scene mid-animation
            // cannot lose the prize. During free spins each win was credited as it came.
            if (false == m_bIsFreeSpinMode)
                JsonTable_SavePath<SaveSlotTable>.Instance.IncreaseCredits(m_total_win);

            // If an earlier count-up is still running, the label is snapped to the prize and that
            // count-up is stopped before the new one starts.
            if (utilTimer.IsCountUp == true)
            {
                SetLabelTotalWin(m_total_win);
                utilTimer.StopCountUp();
            }

            // UtilTimer reports each counted value back through SetLabelTotalWin, so the label
            // animates instead of jumping.
            callback = SetLabelTotalWin;
            object[] parms = new object[]
            {
                m_total_win,
                0UL, 0.6f, 0f, callback
            };

            utilTimer.StartCountUp(parms);

            // The cash-out effect plays only after at least one won guess, not when a plain spin
            // win is collected.
            if (m_win_count > 0)
            {
                FXManagerUI.Instance.CreateFx((int)FXManagerUI.eType.FX_DoubleUp_CashOut, Vector3.zero, 2.0f);
            }
        }
        else
        {
            SetLabelTotalWin(0);
        }

        // Clearing the prize here ensures a later cash-out has nothing left to credit. During free
        // spins it stays as the running total that the result popup shows.
        if (false == m_bIsFreeSpinMode)
            m_total_win = 0;
        m_win_count = 0;

        IsCashOut = false;
    }

    public IEnumerator EndGame(float delayTimer)
    {
        // The card and buttons are hidden first so no further guess can start while the prize is
        // paid out.
        CloseCard();

        UI_DoubleUpButtonGroup.Instance.SetActiveButtonGrp(false);

        // During free spins the wins were already credited as they came, so no cash-out happens
        // here.
        if (false == m_bIsFreeSpinMode)
        {
            // Yielding the nested coroutine makes EndGame finish only after DoCashOut, including
            // its delay.
            yield return DoCashOut(delayTimer);
        }
    }

    void BeginFreeSpinMode(ulong win)
    {
        // Set before DoCashOut starts, so that cash-out neither credits the win a second time nor
        // clears m_total_win.
        m_bIsFreeSpinMode = true;

        // The first free-spin win is credited at once instead of being offered for double-up; the
        // cash-out after 0.2 seconds only plays its effect.
        JsonTable_SavePath<SaveSlotTable>.Instance.IncreaseCredits(win);
        StartCoroutine(DoCashOut(0.2f));

        SetLabelTotalWin(m_total_win);
    }

    void PlayFreeSpinMode(ulong win)
    {
        // Each later free-spin win is credited at once; BeginGame has already added it to
        // m_total_win for the popup.
        JsonTable_SavePath<SaveSlotTable>.Instance.IncreaseCredits(win);
        SetLabelTotalWin(m_total_win);
    }

    IEnumerator EndFreeSpinMode(ulong win)
    {
        // Cleared first, so later calls to BeginGame take the normal double-up path.
        m_bIsFreeSpinMode = false;
        SetLabelTotalWin(m_total_win);

        if (null != UI_Popup.Instance && m_total_win > 0)
        {
            // The popup reads its total from this static field, so it is set before OpenPopup.
            Popup_Win_FreeSpin.s_total_win = m_total_win;
            UI_Popup.Instance.OpenPopup(UI_Popup.PopupState.freespinWin);
            if (Gokit.Singleton<iAudio>.Instance != null)
            {
                AudioController.Play("freespin_result");
            }
            // Polls each frame until the popup is closed, so BeginGame resumes only after the
            // player dismisses it; with SlotDefine.DebugNoneStop the popup is closed after one
            // second instead.
            while (true)
            {
                if (UI_Popup.Instance.IsOpenPopup == false)
                    break;

                if(SlotDefine.DebugNoneStop)
                {
                    yield return new WaitForSeconds(1f);
                    UI_Popup.Instance.ClosePopup();
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// 상금이 나올때 마다 호출됨.
    /// </summary>
    public IEnumerator BeginGame(bool bAutoSpin, bool bFreeSpinMode, bool bMaxBet, ulong win)
    {
        CloseCard();

        // 프리스핀 상금은 DoubleUp 을 하지 않고 바로 크레딧에 쌋는다.
        if (bFreeSpinMode)
        {
            // The first free-spin win starts the run and replaces the prize, and later ones add to
            // it; wins of 100 then 50 leave m_total_win at 150, both already credited.
            if (m_bIsFreeSpinMode == false)
            {
                m_total_win = win;
                BeginFreeSpinMode(win);
            }
            else
            {
                m_total_win += win;
                PlayFreeSpinMode(win);
            }
        }
        else
        {
            if (m_bIsFreeSpinMode == false)
            {
                m_total_win = win;
            }
            else
            {
                m_total_win += win;
                yield return EndFreeSpinMode(win);
                // The free-spin wins are credited already; only this win is offered for double-up.
                m_total_win = win;
            }

            // During auto-spin the double-up buttons stay hidden and m_win_count keeps its value.
            if (!bAutoSpin)
            {
                m_win_count = 0;
                if (m_total_win > 0 && false == bAutoSpin)
                {
                    UI_DoubleUpButtonGroup.Instance.SetActiveButtonGrp(true);
                }
            }
        }

        SetLabelTotalWin(m_total_win);
    }

    /// <summary>
    /// UI버튼에 이용하는 함수.
    /// </summary>
    public void OnButtonCashOut()
    {
        StartCoroutine(EndGame(0.2f));
    }

    /// <summary>
    /// Returns whether the next guess wins by spending one unit of the streak; a spent streak makes
    /// this guess lose and draws a new one. With a drawn value of 3, the next calls return true
    /// with 2, 1 and 0 left, and the fourth call finds 0, returns false and draws again.
    /// </summary>
    bool tryChance()
    {
        if (m_win_chance <= 0)
        {
            uint percent = RNGManager.getRandomRange(pRNGs.RngMersenneTwister, 0, 100);
            // In 90 of 100 draws the new streak holds wins; otherwise it is 0, so the following
            // call also loses and draws again.
            if (percent < 90)
            {
                m_win_chance = (int)RNGManager.getRandomRange(pRNGs.RngMersenneTwister, 1, 7);
            }
            else
            {
                m_win_chance = 0;
                // While the FirstDoubleUp preference is absent, a zero streak is replaced by 5 and
                // the key is stored, so this happens only once while the preference exists.
                if (!PlayerPrefs.HasKey("FirstDoubleUp"))
                {
                    PlayerPrefs.SetString("FirstDoubleUp", "true");
                    m_win_chance = 5;
                }
            }
            Debug.LogWarningFormat("double win chance start - {0}", m_win_chance);
            return false;
        }

        --m_win_chance;
        Debug.LogFormat("double win chance - {0}", m_win_chance);
        return true;
    }

    public IEnumerator PlayGame(int selectCard)
    {
        // Ignores a guess while another one is being resolved.
        if (IsPlaying == true)
            yield break;
        IsPlaying = true;

        UI_DoubleUpButtonGroup.Instance.SetActiveButtonGrp(false);
        CloseCard();

        // The outcome is drawn before any card is shown; selectCard does not affect winning.
        bool win = tryChance();

        // The saved first-double-up flag forces one win and is cleared here, leaving the streak
        // counter as it was.
        if (JsonTable_SavePath<SaveSlotTable>.Instance.m_IsFirstDoubleUp == true)
        {
            JsonTable_SavePath<SaveSlotTable>.Instance.m_IsFirstDoubleUp = false;
            win = true;
            Debug.Log("[LOG] 더블업 최초시도 WIN");
        }

        EasyADS.AnalyticsMsg("DOUBLEUP_TRY");

        if (win == true)
        {
            // check card,  for animation
            if (selectCard == 1)
            {
                OpenCard(Random.Range(0, 2));
            }
            else
            {
                OpenCard(Random.Range(2, 4));
            }
        }
        else
        {
            if (selectCard == 1)
            {
                OpenCard(Random.Range(2, 4));
            }
            else
            {
                OpenCard(Random.Range(0, 2));
            }
        }

        if (win)
        {
            yield return new WaitForSeconds(0.6f);
            if (Gokit.Singleton<iAudio>.Instance != null)
            {
                AudioController.Play("doubleup_win");
            }
            yield return new WaitForSeconds(0.4f);
            m_win_count++;

            // 2배 이펙트를 띄워준다.
            GameObject goFX = null;
            // The effect is created with a negative lifetime and removed here after two seconds,
            // through the object handed back by the callback.
            yield return FXManagerUI.Instance.WaitCreateFx((int)FXManagerUI.eType.FX_DoubleUpWin, Vector3.zero, -1.0f, 0.0f, r => goFX = r);
            yield return new WaitForSeconds(2f);
            if (goFX != null)
            {
                Destroy(goFX);
            }
            
            m_total_win *= (ulong)multiply;

            UI_DoubleUpButtonGroup.Instance.SetActiveButtonGrp(true);
        }
        else
        {
            if (Gokit.Singleton<iAudio>.Instance != null)
            {
                AudioController.Play("doubleup_lose");
            }
            yield return new WaitForSeconds(1.5f);

            m_win_count = 0;
            // A loss forfeits the prize; EndGame then cashes out zero, which only resets the
            // label.
            m_total_win = 0;

            Gokit.Singleton<UI_DoubleUpButtonGroup>.Instance.SetActiveButtonGrp(false);
           
            // Started rather than yielded, so this coroutine goes on to clear IsPlaying while
            // EndGame runs.
            StartCoroutine(EndGame(0));
        }

        // To home title
        CloseCard();

        IsPlaying = false;

        SetLabelTotalWin(m_total_win);
    }
}
