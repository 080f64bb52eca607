/*
 * Turns the pay-out calculation into the on-screen win presentation. BeginWin computes the win,
 * shows the winning lines and reports through its callback whether anything was won. EndWin adds
 * the win to m_total_win, plays effects and tiered popups, and waits for the popup to close.
 * StartDisplayWins cycles through the winning lines until StopDisplayWins ends it. Line groups are
 * looked up by the keys of line_symbols, which are the pay-line indices SlotLines uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gokit;
using UnityEngine;

public class SlotWin : MonoBehaviour
{
	public GameObject goBlack;
	/// <summary>
	/// BeginWin and EndWin each call GetTotalWin on this instance, and the display methods read its
	/// line_symbols, line_payouts and win_symbols.
	/// </summary>
	CalculatePayOut m_calculate = new CalculatePayOut();

	SlotLines slotLines;
	GameObject m_prefabWinBox;
	/// <summary>
	/// Accumulates across spins and is cleared only by Reset.
	/// </summary>
	public ulong m_total_win = 0;
	List<GameObject> FXWins = new List<GameObject>();

	Coroutine m_coDisplayWins = null;
	Coroutine m_coDisplayAllLinesStep = null;
    
    void Awake()
    {    	
    	slotLines = GetComponent<SlotLines>();
    	
    	if(null == slotLines)
    	{
    		Debug.LogError("Not Find SlotLines");
    		Debug.Break();
    	}
    }
	
	public void Init(GameObject prefabWinBox)
    {    	
    	m_prefabWinBox = prefabWinBox;
    	// SlotLines must be initialised here before any line can be shown.
    	slotLines.Init();
    }

	public void Reset()
    {
    	m_total_win = 0;
    }

	public IEnumerator BeginWin(bool bAutoSpin, bool bFreeSpinMode, Action<bool> callback)
	{
        bool b5ofAKind = false;
		ulong win = m_calculate.GetTotalWin(ref b5ofAKind);

		if(win > 0)
		{
			if(SlotDefine.DebugFastMode)
			{
				DisplayAllLines();
			}
			else
			{
				// Stops an earlier stepping coroutine so two reveals don't interleave.
				if(null != m_coDisplayAllLinesStep)
				{
					StopCoroutine(m_coDisplayAllLinesStep);
					m_coDisplayAllLinesStep = null;
				}
				
				m_coDisplayAllLinesStep = StartCoroutine(DisplayAllLinesStep());			
				yield return m_coDisplayAllLinesStep;
			}
			// The callback runs after the lines are revealed, or at once in fast debug mode.
			callback(true);
		}
		else
		{
			callback(false);
		}
		yield break;
    }

	/// <summary>
	/// Adds this spin's win to the running total, plays the win effects and reports a win of 8
	/// times the total bet or more through onPowerWin.
	/// </summary>
	public IEnumerator EndWin(bool bFreeSpinMode, Action<bool> onPowerWin)
    {
		bool b5ofAKind = false;		 
		ulong cur_win = m_calculate.GetTotalWin(ref b5ofAKind);

		// In ExpendWild mode the five-of-a-kind effect never plays.
		if(SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.ExpendWild)
		{
			b5ofAKind = false;
		}

		m_total_win += cur_win;
		
		// Fast debug mode updates the label and skips every effect, popup and onPowerWin.
		if(SlotDefine.DebugFastMode)
		{
			if(null != UI_DoubleUpMode.Instance)
			{
				UI_DoubleUpMode.Instance.SetLabelTotalWin(m_total_win);
			}
			yield break;
		}


		if(cur_win > 0)
		{
			if(b5ofAKind && false == bFreeSpinMode)
			{
				if(null != iAudio.Instance)
				{
                    AudioController.Play("five_of_kind"); 
				}
				FXManagerUI.Instance.CreateFx((int)FXManagerUI.eType.FX_5ofKind, Vector3.zero, 3);				// five of kind
				yield return new WaitForSeconds(2);
			}
			
			yield return EventNormalWin(cur_win, m_total_win);
			
			slotLines.HideAllLines();

            // Free spins get only the normal win effect and never the tiered popups or onPowerWin.
            if (bFreeSpinMode)
            {
                yield break;
            }
			
			// Integer ratio of the win to the total bet; a win of 1000 on a bet of 50 gives 20,
			// which falls in the 16 to 31 band and opens the mega popup. Below 8, no popup opens.
			int power = (int)(cur_win / Singleton<LevelManager>.Instance.totalBet);
			if(power >= 32)
			{
				if(null != FXManagerUI.Instance)
				{
					FXManagerUI.Instance.CreateFx((int)FXManagerUI.eType.FX_MegaWin, Vector3.zero, 4);			// 자동으로 없어짐
				}
				
				if(null != iAudio.Instance)
				{
                    AudioController.Play("coin_burst"); 
				}

				yield return new WaitForSeconds(1.2f);

				if(null != iAudio.Instance)
				{
                    AudioController.Play("ultra_win"); 
				}
				if(null != UI_Popup.Instance)
				{
					// Set before the popup opens so that it shows this spin's win.
					Popup_Win.s_total_win = cur_win;
					UI_Popup.Instance.OpenPopup( UI_Popup.PopupState.ultraWin);	// 자체 Update에서 ClosePopup()
				}
			}
			else if(power >= 16)
			{
				if(null != FXManagerUI.Instance)
				{
					FXManagerUI.Instance.CreateFx((int)FXManagerUI.eType.FX_MegaWin, Vector3.zero, 4);			// 자동으로 없어짐
				}
				if(null != iAudio.Instance)
				{
                    AudioController.Play("coin_burst"); 					
				}
				yield return new WaitForSeconds(1.2f);
				if(null != iAudio.Instance)
				{
                    AudioController.Play("mega_win"); 
				}

			    if(null != UI_Popup.Instance)
			    {
					Popup_Win.s_total_win = cur_win;
				    UI_Popup.Instance.OpenPopup(UI_Popup.PopupState.megaWin);
			    }
			    

			}
			else if(power >= 8)
			{
				if(null != FXManagerUI.Instance)
				{
					FXManagerUI.Instance.CreateFx((int)FXManagerUI.eType.FX_MegaWin, Vector3.zero, 4);			// 자동으로 없어짐
				}
				if(null != iAudio.Instance)
				{
                    AudioController.Play("coin_burst"); 					
				}

				yield return new WaitForSeconds(1.2f);

				if(null != iAudio.Instance)
				{
                    AudioController.Play("big_win"); 
				}
				if(null != UI_Popup.Instance)
				{
					Popup_Win.s_total_win = cur_win;
					UI_Popup.Instance.OpenPopup(UI_Popup.PopupState.bigWin);	// 자체 Update에서 ClosePopup()
				}
			}            

			if(null != UI_Popup.Instance)
			{
				// Polls every frame until the popup closes. With DebugNoneStop it closes the popup
				// itself after one second.
				while(true)
				{
					if(false == UI_Popup.Instance.IsOpenPopup)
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
			
			// onPowerWin is called only with true; callers get no call for smaller wins.
			if(power >= 8)
			{
                onPowerWin(true);
			}
		}


	}
	
	IEnumerator EventNormalWin(ulong cur_win, ulong total_win)
	{
		if(null != iAudio.Instance)
		{
            AudioController.Play("win_normal"); 
		}

		// Nothing plays unless the HUD exists; the label update waits 0.6 seconds after the win
		// text effect.
		if(null != UI_HUD.Instance)
		{
			FXManagerUI.Instance.CreateFx((int)FXManagerUI.eType.FX_WinText, Vector3.zero, 1);
			
			yield return new WaitForSeconds(0.6f);
			
			//		에니메이션 동안 0에서 부터 시작되면 이상하게 보일 수 있어 잠시 동안 동일하게 maintain 한다.
			if(null != UI_DoubleUpMode.Instance)
			{
				UI_DoubleUpMode.Instance.SetLabelTotalWin(cur_win);

				yield return new WaitForSeconds(1);

				UI_DoubleUpMode.Instance.SetLabelTotalWin(total_win);
			}

		}
	}
	
	void DisplayAllLines()
	{
		if( null == m_calculate.line_symbols || m_calculate.line_symbols.Count <= 0)
		{
			return;
		}

		// The keys are copied into a list before iterating.
		List<int> keyList = new List<int>(m_calculate.line_symbols.Keys);
		foreach (int key in keyList)
		{
			slotLines.ShowLine(key);
		}		
	}

	IEnumerator DisplayAllLinesStep()
	{
		if(null == m_calculate.line_symbols || m_calculate.line_symbols.Count <= 0)
		{
			yield break;
		}
		
		List<int> keyList = new List<int>(m_calculate.line_symbols.Keys);
		foreach (int key in keyList)
		{
			slotLines.ShowLine(key);
			// Lines appear 0.04 seconds apart, so 10 winning lines take 0.4 seconds.
			yield return new WaitForSeconds(0.04f);
		}
	}

	
	public void StopDisplayWins()
	{
		if(null != m_coDisplayWins)
		{
			StopCoroutine(m_coDisplayWins);
			m_coDisplayWins = null;
		}
		
		if(null != UI_LabelInfo.Instance)
		{
			UI_LabelInfo.Instance.SetLabelInfo(string.Empty);
		}
		
		DestroyFXWins();
		slotLines.HideAllLines();

        if (null != UI_SlotFrame_WinBlack.Instance)
        {
            UI_SlotFrame_WinBlack.Instance.TurnOff();
        }
	}

	/// <summary>
	/// Returns null rather than an empty list when there are no winning symbols.
	/// </summary>
	public List<PayLineIndex> WinSymbolListAll()
	{
		if(null == m_calculate.win_symbols || m_calculate.win_symbols.Count <= 0)
		{
			return null;
		}
		return m_calculate.win_symbols;
	}

	public void StartDisplayWins()
	{
		// Stopping first means only one DisplayWins runs and the earlier boxes and lines are
		// cleared.
		StopDisplayWins();
		m_coDisplayWins = StartCoroutine(DisplayWins(1f));
	}

	IEnumerator DisplayWins(float duration)
	{
		if(null == m_calculate.line_symbols || m_calculate.line_symbols.Count <= 0)
		{
			yield break;
		}

        if (null != UI_SlotFrame_WinBlack.Instance)
        {
            UI_SlotFrame_WinBlack.Instance.TurnOn();
        }

        // Repeats forever over the winning lines, one line per duration, and ends only through
        // StopDisplayWins.
        while(true)
		{
			List<int> keyList = new List<int>(m_calculate.line_symbols.Keys);

			foreach (int key in keyList)
			{
				// create win event box
				DestroyFXWins();
				List<PayLineIndex> indexs = m_calculate.line_symbols[key];
				Color color =slotLines.ShowLine(key);

				if(null != UI_LabelInfo.Instance && m_calculate.line_payouts.ContainsKey(key))
				{
					// key+1 gives a one-based line number, and "#,##" groups digits, so 12500
					// shows as 12,500.
					string winInfo = string.Format("Line {0} - Pay {1}", key+1, m_calculate.line_payouts[key].ToString("#,##"));
					UI_LabelInfo.Instance.SetLabelInfo(winInfo);
				}
				
				for(int i=0; i < indexs.Count; ++i)
				{
					// Positions with no symbol found are skipped.
					Symbol symbol = Slot.FindPaySymbol(indexs[i]);
					
					if( null == symbol)
						continue;

					symbol.WinEventBegin(color);
					
					if(null != m_prefabWinBox)
       			 	{
						// Each win box takes the line colour and sits on the symbol.
						CreateFXWins(symbol.transform.position, color);
					}
				}
					
				yield return new WaitForSeconds(duration);
				
				// destroy win event box
				slotLines.HideAllLines();
				
				for(int i=0; i < indexs.Count; ++i)
				{
					Symbol symbol = Slot.FindPaySymbol(indexs[i]);
					if( null != symbol)
					{
					symbol.WinEventEnd();
				}
			}
		}
	}
	}
	
	public void CreateFXWins(Vector3 pos, Color color)
    {
        if (null != m_prefabWinBox)
        {        	
        	GameObject go = GameObject.Instantiate(m_prefabWinBox);
        	
        	SpriteRenderer[] renders = go.GetComponentsInChildren<SpriteRenderer>();
        	
        	foreach (var item in renders)
			{
				item.color = color;
			}
			
		    // The box is parented first and then placed at the world position passed in.
		    go.transform.parent = this.transform;
		    go.transform.position = pos;
		    go.transform.eulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;

		    FXWins.Add(go);
        }
    }
	
   	void DestroyFXWins()
	{
		for (int i = 0; i < FXWins.Count; ++i)
        {
        	GameObject.Destroy(FXWins[i].gameObject);
        }
        
        // After the boxes are destroyed the list is emptied, so the next call starts from nothing.
        FXWins.Clear();
	}
	   
}
