/*
 * Shows one popup at a time by activating the m_goPopups element whose index equals the PopupState
 * value and hiding the rest. ClosePopup hides them all and, after the free-spin or big win popups,
 * calls main.ShowAdsPage. IsOpenPopup lets coroutines wait for the player to dismiss a popup.
 */
using UnityEngine;

/// <summary>
/// 팝업 호출 처리 스크립트.
/// </summary>
public class UI_Popup : Gokit.Singleton<UI_Popup>
{
	// UI prefab들이 들어가는 배열.(대부분 0~4번째 빅윈/메가윈/얼트라윈/freespin/레벨획득 순이며,
	// 이 이후에는 각각 우리가 구현한 ui들이 들어간다.
    public enum PopupState : int
    {
        none = -1,
        bigWin = 0,
        megaWin,
        ultraWin,
        freespinWin,
        levelup,
        payTable,
        Shop_Alarm,
        Shop,
        Shop_Result,
        LikeUs,
        WatchVideo,
        Debug,
    };

    /// <summary>
    /// Must follow PopupState's order, because a state's numeric value is used as the array index.
    /// </summary>
    public GameObject[] m_goPopups;
    PopupState m_oldstate	= PopupState.none;
	PopupState m_curstate 	= PopupState.none;

    void Awake()
    {
        // Opening none hides every popup without a sound, because -1 matches no index.
        OpenPopup(PopupState.none);
    }

    /// <summary>
    /// Get: 켜진상태 true, 꺼진상태 false.
    /// </summary>
    public bool IsOpenPopup
    {
        get
        {
            return m_curstate != PopupState.none;
        }
    }

    /// <summary>
    /// 팝업 프리팹을 모두 숨김. 
    /// </summary>
    public void ClosePopup()
    {
        if (m_curstate == PopupState.none)
            return;
        
        if( m_curstate == PopupState.freespinWin )
        {
            main.ShowAdsPage(true);
        }
        else if (m_curstate == PopupState.bigWin || m_curstate == PopupState.megaWin || m_curstate == PopupState.ultraWin)
        {
            // After a big, mega or ultra win popup, the ads page is requested only outside free
            // spins.
            if (Slot.Instance.eventFreeSpinMode.IsFreeSpinMode == false)
            {
                main.ShowAdsPage(false);
            }
        }

        for (int i = 0; i < m_goPopups.Length; i++)
		{
			m_goPopups[i].SetActive(false);
		}

        m_oldstate	= PopupState.none;
		m_curstate 	= PopupState.none;
    }

	/// <summary>
	/// 팝업 프리팹 출력   : "PopupState.프리팹순번" ex) state: "PopupState.payTable"
	/// </summary>
	public void OpenPopup(PopupState state)
    {
        // Opening the same state twice in a row makes the old and current states match. From then
        // on every open is ignored until ClosePopup resets both to none.
        if (m_oldstate != PopupState.none && m_oldstate == m_curstate)
            return;

        if (Gokit.Singleton<iAudio>.Instance != null && state != PopupState.none)
        {
            if (state == PopupState.Shop_Alarm)
                AudioController.Play("popup_no_coins");
            else
                AudioController.Play("popup_up_open");
        }

        m_oldstate = m_curstate;
		m_curstate = state;

		for (int i = 0; i < m_goPopups.Length; i++) 
		{
			if (i == (int)state) 
			{
                m_goPopups[i].SetActive (true);
			} 
			else 
			{
                m_goPopups[i].SetActive (false);
			}
		}
	}
}
