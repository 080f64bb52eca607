/*
 * Tracks how many free spins remain and switches the slot between normal and free-spin
 * presentation. Each BeginEvent call spends one free spin unless it is a retry. When the last spin
 * is spent without a new trigger, it returns to normal mode. It then adds 5, 8 or 10 spins for 3,
 * 4 or 5+ scatters and plays the entry sequence. ChangeNormalMode and ChangeFreeSpinMode only
 * drive music, reel freezing and the frame UI, while the two count fields carry the state that
 * IsStartFreeSpinMode compares.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Gokit;

public class EventFreeSpinMode : MonoBehaviour
{
    /// <summary>
    /// Count as it stood before the latest BeginEvent, kept so the spin on which free-spin mode
    /// began can be detected.
    /// </summary>
    private int m_OldCountFreeSpin = 0;
    private int m_CountFreeSpin = 0;

    public bool IsFreeSpinMode
    {
        get { return m_CountFreeSpin > 0; }
    }
    public bool IsStartFreeSpinMode
    {
        // True only after a BeginEvent that raised the count from zero, e.g. old 0 and current 5.
        get { return m_OldCountFreeSpin == 0 && m_CountFreeSpin > 0; }
    }

    public int GetFreeSpinCount
    {
        get { return m_CountFreeSpin;  }
    }

    /// <summary>
    /// Plays the normal BGM only when SlotDefine names one, unfreezes every reel and resets the
    /// frame. Each audio call is skipped when no iAudio singleton exists.
    /// </summary>
    public void ChangeNormalMode()
    {
        if (Gokit.Singleton<iAudio>.Instance != null)
            AudioController.StopMusic();

        if (string.IsNullOrEmpty(SlotDefine.Instance.m_bgm) == false
        && Gokit.Singleton<iAudio>.Instance != null)
        {
            AudioController.PlayMusic(SlotDefine.Instance.m_bgm);
        }

        //릴 고정되어있던거 해제
        Slot.Reel.EndFreezingAll();

        if (Gokit.Singleton<UI_SlotFrame>.Instance != null)
        {
            Gokit.Singleton<UI_SlotFrame>.Instance.SetNormalMode();
        }
    }
    
    /// <summary>
    /// Entry sequence: marks the result scatters as winning, waits 1 s, plays the voice and
    /// free-spin effect, and waits 2 s. It then switches to the free-spin music and frame. The
    /// free-spin music plays only if a normal BGM is configured.
    /// </summary>
    IEnumerator ChangeFreeSpinMode()
    {
        Gokit.Singleton<UI_Button_Spin>.Instance.SetButtonState(UI_Button_Spin.Button_State.free);
         //scatter symbol에 Win shine 켜지는 것은 있어야겠군요.
        List<Symbol> scatters = Slot.ResultSymbolTypeList(SymbolInfo.TYPE.scatter);
        foreach (var s in scatters)
        {
            s.SetSymbolState(SymbolState.eState.win);
        }
        yield return new WaitForSeconds(1.0f);

        if (Gokit.Singleton<iAudio>.Instance != null)
            AudioController.Play("freespin_voice");

         FXManagerUI.Instance.CreateFx((int)FXManagerUI.eType.FX_FreeSpin, Vector3.zero, 2);
         yield return new WaitForSeconds(2.0f);

         if (Gokit.Singleton<iAudio>.Instance != null)
             AudioController.StopMusic();

        //"free spins"와 함께 FreeSpin 모드에서 사용하는 BGM으로 변경 필요.
         if (string.IsNullOrEmpty(SlotDefine.Instance.m_bgm) == false
                     && Gokit.Singleton<iAudio>.Instance != null)
                 AudioController.PlayMusic("freespinmode");

        //고정 배경 변경 필요
        if (Gokit.Singleton<UI_SlotFrame>.Instance != null)
        {
            Gokit.Singleton<UI_SlotFrame>.Instance.SetFreeSpinMode();            
        }
    }

    /// <summary>
    /// bRetry true skips the decrement, so the call re-reads scatters without spending a spin.
    /// </summary>
    public IEnumerator BeginEvent(bool bRetry, int nScatter, System.Action<bool> setAutoSpin)
    {        
        m_OldCountFreeSpin = m_CountFreeSpin;
        if (m_CountFreeSpin > 0 && bRetry == false)
        {
            m_CountFreeSpin--;

            // Last spin spent: both counters reset to zero, so a retrigger on this same spin makes
            // IsStartFreeSpinMode true again. Only with fewer than 3 scatters does the mode end,
            // with a win burst first when TotalWin is positive.
            if (m_CountFreeSpin < 1)
            {
                m_OldCountFreeSpin = 0;
                m_CountFreeSpin = 0;

                if (nScatter < 3)
                {
                    if (SlotDefine.DebugFastMode == false)
                    {
                        //자동 스핀을 끊어준다.
                        if (SlotDefine.DebugNoneStop == false)
                        {
                            setAutoSpin(false);
                        }

                        ulong nTotalWin = Gokit.Singleton<UI_DoubleUpMode>.Instance.TotalWin;
                        if (nTotalWin > 0)
                        {
                            FXManagerUI.Instance.CreateFx((int)FXManagerUI.eType.FX_MegaWin, Vector3.zero, 4);
                            if (null != Gokit.Singleton<iAudio>.Instance)
                            {
                                AudioController.Play("coin_burst");
                            }
                            yield return new WaitForSeconds(1.0f);
                        }

                        ChangeNormalMode();
                        
                    }
                }
            }
        }
        
        // Shows the spins left after the current one, e.g. count 4 displays 3; a count of zero
        // shows 0.
        if (m_CountFreeSpin > 0)
            Singleton<UI_Button_Spin>.Instance.SetFreeSpinCount((m_CountFreeSpin - 1).ToString());
        else
            Singleton<UI_Button_Spin>.Instance.SetFreeSpinCount("0");

        // Awards stack on any spins still remaining: 3 scatters add 5, 4 add 8, and any higher
        // count adds 10.
        if (nScatter < 3)
            yield break;
               
        if (nScatter == 3)
        {
            m_CountFreeSpin += 5;
            Debug.LogWarning("프리스핀 모드 3");
        }
        else if (nScatter == 4)
        {
            m_CountFreeSpin += 8;
            Debug.LogWarning("프리스핀 모드 4");
        }
        else
        {
            m_CountFreeSpin += 10;
            Debug.LogWarning("프리스핀 모드 5");
        }
                
		// Auto spin is switched on for every award, including in debug fast mode.
		setAutoSpin(true);

        // The full new total is shown while the entry sequence plays, then the count minus one
        // afterwards, matching the display rule used above.
        Singleton<UI_Button_Spin>.Instance.SetFreeSpinCount(m_CountFreeSpin.ToString());
        if (SlotDefine.DebugFastMode == false)
        {
            yield return ChangeFreeSpinMode();
        }
        Singleton<UI_Button_Spin>.Instance.SetFreeSpinCount((m_CountFreeSpin - 1).ToString());        
    }
}
