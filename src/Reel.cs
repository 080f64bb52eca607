/*
 * Drives one slot reel as a coroutine state machine. DoStartSpin changes Stop to Spin and starts
 * DoSpining, which on each frame cuts symbols that pass the dead line, adds new ones while
 * counting CurRemainSpinCount down, and moves the column. When the count is zero and every line is
 * pre-stopped, DoStopSpin sets Break, starts the countdown of the next non-frozen reel, waits for
 * every symbol to stop, and then either freezes the reel or returns it to Stop. All geometry comes
 * from the matching ReelBox, obtained through UI_SlotFrame.BOX(m_ReelIndex).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Gokit;

public class Reel : SymbolList {
	/// <summary>
	/// Freezing counts as stopped for IsStoped and survives ResetReel, but DoStartSpin refuses to
	/// start a frozen reel.
	/// </summary>
	public ReelState m_reelState = ReelState.Stop;

	public enum ReelState {
		Stop = 0,
		Spin,
		Break,
		Freezing,
	}

    public Vector3 m_SaveLightFramePos = Vector3.zero;
    public Vector3 m_SaveFreezFramePos = Vector3.zero;

    public ReelState CurState {
		get { return m_reelState; }
	}

	bool IsLastReel {
		get { return m_ReelIndex == Slot.Reel.TotalCountReel - 1; }	
	}

	/// <summary>
	/// Counts the symbols added since the last reset. TrySnap reports true once this reaches the
	/// line count.
	/// </summary>
	int m_add_symbol_count = 0;
	/// <summary>
	/// A value of -1 means no stop countdown yet, and the reel spins until Snap or DoNextStopSpin
	/// sets a count. Each added symbol decrements a positive count, and 0 ends the spin.
	/// </summary>
	public int CurRemainSpinCount { get; set; }

	bool m_bFreeSpinMode = false;
	List<int> m_suppliedResult;

	public bool IsStoped {
		get {
			return m_reelState == ReelState.Stop || m_reelState == ReelState.Freezing ? true : false;
		}
	}

	public void ResetReel() {
		ResetSymbolStateAll();
		ResetSymbolList();

		CurRemainSpinCount = -1;
		m_add_symbol_count = 0;

		if (m_reelState != ReelState.Freezing)
			m_reelState = ReelState.Stop;
	}

	/// <summary>
	/// The parent argument is not used here.
	/// </summary>
	public void Init( Transform parent, int reel_index ) {
		m_ReelIndex = reel_index;

		ResetReel();
		gameObject.name = string.Format("Reel {0:D2}", reel_index);
	}

	/// <summary>
	/// Slides the reel horizontally to its box's screen x. This is instant in fast debug mode and
	/// otherwise a one-second tween.
	/// </summary>
	public void DoMoveReel() {
		Vector3 toValue = new Vector3( UI_SlotFrame.BOX(m_ReelIndex).ReelBoxPositon.x, .0f, .0f );

		if( SlotDefine.DebugFastMode )
			transform.position = toValue;
		else
			transform.DOMoveX(toValue.x, 1.0f).SetEase(SlotDefine.Instance.MoveReelTween);
	}

	void PlaySound_SpinStop() {

		if (Singleton<iAudio>.Instance == null)
			return;

		// Only reel indices 0 to 4 have a stop sound, so higher indices stay silent.
		if (m_ReelIndex == 0) {
			AudioController.Play("reel_stop1");
		} else if (m_ReelIndex == 1) {
			AudioController.Play("reel_stop2");
		} else if (m_ReelIndex == 2) {
			AudioController.Play("reel_stop3");
		} else if (m_ReelIndex == 3) {
			AudioController.Play("reel_stop4");
		} else if (m_ReelIndex == 4) {
			AudioController.Play("reel_stop5");
		}
	}

	public bool TrySnap {
		get {
			if (IsStoped)
				return true;
			
			if (m_add_symbol_count >= UI_SlotFrame.BOX(m_ReelIndex).TOTAL_LINE_COUNT)
				return true;
			
			return false;
		}
	}

	/// <summary>
	/// Zeroing the count makes DoSpining stop once all lines are pre-stopped. Tetris mode ignores
	/// this because DoSpining zeroes the count itself after refilling.
	/// </summary>
	public void Snap() {
		if (SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.TetrisMode)
			return;
		CurRemainSpinCount = 0;
	}

	public bool DoStartSpin( bool bFreeSpinMode, List<int> suppliedResult = null )
	{
		// Returns false for Spin, Break and Freezing, so a reel can only be started from Stop.
		if (m_reelState != ReelState.Stop)
			return false;

		m_reelState = ReelState.Spin;

		StartCoroutine ( DoSpining (bFreeSpinMode, suppliedResult) );
		return true;
	}

	bool IsResultRemainCount {
		get {
			int nCurRemainSpinCount = CurRemainSpinCount;
			if (UI_SlotFrame.BOX (m_ReelIndex).m_moveDir == ReelBox.eMOVE_DIR.up)
				nCurRemainSpinCount = UI_SlotFrame.BOX (m_ReelIndex).TOTAL_LINE_COUNT - 1 - CurRemainSpinCount;
			
			return (nCurRemainSpinCount >= UI_SlotFrame.BOX(m_ReelIndex).RESULT_BEGIN_LINE && nCurRemainSpinCount <= UI_SlotFrame.BOX(m_ReelIndex).RESULT_END_LINE);
		}
	}

	/// <summary>
	/// A line with no symbol counts as not pre-stopped, so a partly filled reel never passes this
	/// check.
	/// </summary>
	public bool IsPreStopAll() {
		int nStopedCount = 0;
		for (int i = 0; i < UI_SlotFrame.BOX(m_ReelIndex).TOTAL_LINE_COUNT; i++) {
			Symbol symbol = GetLineToSymbol (i);
			if (symbol != null)
                if (symbol.IsPreStopedSymbol)
                    nStopedCount++;
		}
		return nStopedCount == UI_SlotFrame.BOX(m_ReelIndex).TOTAL_LINE_COUNT;
	}

	public bool IsStopAll() {
		int nStopedCount = 0;
		for (int i = 0; i < UI_SlotFrame.BOX(m_ReelIndex).TOTAL_LINE_COUNT; i++) {
			Symbol symbol = GetLineToSymbol (i);
			if (symbol != null)
                if (symbol.IsStopedSymbol)
                    nStopedCount++;
		}
		return nStopedCount == UI_SlotFrame.BOX(m_ReelIndex).TOTAL_LINE_COUNT;
	}
	
	public IEnumerator DoSpining(bool bFreeSpinMode, List<int> suppliedResult) {

		m_bFreeSpinMode = bFreeSpinMode;
		m_suppliedResult = suppliedResult;

		while(true) {

			// A zero count ends the spin only after every line is pre-stopped. Until then the
			// symbols keep moving.
			if (CurRemainSpinCount == 0) {
				if (IsPreStopAll()) {
					StartCoroutine( DoStopSpin() );
					yield break;
				}
			} else {
				float deadLine = UI_SlotFrame.BOX(m_ReelIndex).DeadLine();

				// Tetris mode waits until every symbol has been cut, then adds a full column at
				// once and ends the countdown.
				if (SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.TetrisMode) {
					CutSymbol( deadLine );
					if( SymbolCount == 0 ) {
						for (int i = 0; i < UI_SlotFrame.BOX(m_ReelIndex).TOTAL_LINE_COUNT; i++) {
							if( AddSymbol(Slot.Reel.TotalCountReel, m_ReelIndex, IsResultRemainCount, m_bFreeSpinMode, m_suppliedResult ) )
								m_add_symbol_count++;
							else Debug.LogError( "Failed AddSymbol" );
						}
						CurRemainSpinCount = 0;
					}
				} else {
					CutSymbol( deadLine );
					// Normal mode adds at most one symbol per frame, and only when a line is free
					// after cutting.
					if (SymbolCount < UI_SlotFrame.BOX(m_ReelIndex).TOTAL_LINE_COUNT) {
						if (CurRemainSpinCount > 0)
							CurRemainSpinCount--;

						if ( AddSymbol(Slot.Reel.TotalCountReel, m_ReelIndex, IsResultRemainCount, m_bFreeSpinMode, m_suppliedResult ) )
							m_add_symbol_count++;
						else Debug.LogError( "Failed AddSymbol" );
					}
				}
			}

			float speed = (float)SlotDefine.Instance.SPIN_SPEED;
			// While waiting for a scatter, the reel spins 1.5 times faster.
			if (Slot.Reel.IsWaitingScatter) speed *= 1.5f;
			
			if (SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.TetrisMode)
				DoMoveSymbols(speed, 1.0f, false);
			else
				DoMoveSymbols(speed, 0.4f, true);

			yield return new WaitForEndOfFrame ();
		}
	}

	/// <summary>
	/// Finds the first later reel that is not frozen. While a scatter is awaited, it lights that
	/// reel and plays sounds, except on the last reel in ExpendWild mode, and then sets WAIT_COUNT;
	/// otherwise it sets NEXT_COUNT. The counts are read from this reel's box, not the target's. A
	/// target whose count is already 0 is left unchanged. Each stopping reel starts the countdown
	/// of the next one in this way.
	/// </summary>
	public void DoNextStopSpin() {
		Reel reel = null;
		for(int i = m_ReelIndex + 1; i < Slot.Reel.TotalCountReel; i++) {
			reel = Slot.Reel.GetReel( i );
			if( reel != null && reel.m_reelState != ReelState.Freezing )
				break;
			reel = null;
		}

		if( reel == null ) return;

		if( Slot.Reel.IsWaitingScatter ) {
			if( reel.CurState != ReelState.Freezing )
				UI_SlotFrame.BOX( reel.m_ReelIndex ).SetLightFX( true );
			
			if (SlotDefine.Instance.m_gameMode != SlotDefine.GameMode.ExpendWild || 
				(SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.ExpendWild && !reel.IsLastReel)) {
				if (Singleton<iAudio>.Instance != null) {
					AudioController.Play("reel_light");
					if (!AudioController.IsPlaying("reel_more_spin"))
						AudioController.Play("reel_more_spin");
				}
			}

			if (reel.CurRemainSpinCount != 0)
				reel.CurRemainSpinCount = UI_SlotFrame.BOX(m_ReelIndex).WAIT_COUNT;
		} else {
			if (reel.CurRemainSpinCount != 0)
				reel.CurRemainSpinCount = UI_SlotFrame.BOX(m_ReelIndex).NEXT_COUNT;
		}
	}

	public void Lock() {
		m_reelState = ReelState.Freezing;
	}

	public void UnLock() {
		m_reelState = ReelState.Stop;
	}

	public IEnumerator BeginFreezing() {
		UI_SlotFrame.BOX( m_ReelIndex ).SetFreezFX( true );

		if( !SlotDefine.DebugFastMode )
			yield return new WaitForSeconds (1.0f);

		m_reelState = ReelState.Freezing;
	}
	
	public void EndFreezing() {
		UI_SlotFrame.BOX( m_ReelIndex ).SetFreezFX( false );
		m_reelState = ReelState.Stop;
	}

	/// <summary>
	/// Break guards against a second entry. The free-spin flag and supplied result are cleared so
	/// later refills use neither.
	/// </summary>
	IEnumerator DoStopSpin() {
		if (m_reelState == ReelState.Break) {
			Debug.LogError ("Is Already DoStop");
			yield break;
		}
		m_reelState = ReelState.Break;
		m_bFreeSpinMode = false;
		m_suppliedResult = null;

		UI_SlotFrame.BOX(m_ReelIndex).SetLightFX( false );
		
		PlaySound_SpinStop();
		
		DoNextStopSpin();
		
		while(true) {
			if (IsStopAll()) {
				break;
			}
			yield return new WaitForEndOfFrame ();
		}

		// A non-link result symbol on a freezing reel starts freezing when pay_y meets its height:
		// any for h1, ≥1 for h2, ≥2 for h3, and exactly 3 for h4.
		for (int i = 0; i < SymbolCount; ++i) {
			Symbol symbol = GetLineToSymbol(i);
			if( symbol.IsResultSymbol && symbol.IsFreezingReel && !symbol.IsLinkSymbol )
			{
				if (symbol.GetHeight == SymbolInfo.Height.h1) {
					yield return BeginFreezing ();
				} else if (symbol.GetHeight == SymbolInfo.Height.h2 && symbol.pay_y >= 1) {
					yield return BeginFreezing ();
				} else if (symbol.GetHeight == SymbolInfo.Height.h3 && symbol.pay_y >= 2) {
					yield return BeginFreezing ();
				} else if (symbol.GetHeight == SymbolInfo.Height.h4 && symbol.pay_y == 3) {
					yield return BeginFreezing ();
				}
			}
		}

		// The Freezing state set by BeginFreezing is kept, and every other state becomes Stop.
		if (m_reelState != ReelState.Freezing) { 
			m_reelState = ReelState.Stop; // For Freezing Game
		}
	}

	/// <summary>
	/// The first symbol moves to the dead line, and each following one targets the previous
	/// symbol's y plus SpacingY times the direction sign. For example, prev y 100, spacing 140 and
	/// down (+1) give 240. With joint set, followers copy the first symbol's accelerator so the
	/// column moves as one.
	/// </summary>
	public void DoMoveSymbols( float speed, float accelTimer=0.0f, bool joint=true ) {
		for (int i = 0; i < SymbolCount; i++) {
			float toValue = 0.0f;
			
			Symbol symbol = GetSymbol (i);
			if (symbol == null)
				continue;
			if (symbol == FirstSymbol) {
				toValue = UI_SlotFrame.BOX(m_ReelIndex).DeadLine();
				symbol.DoMove( toValue, m_ReelIndex, i, speed, accelTimer);
			} else {
				Symbol prev = GetSymbol (i - 1);
				if (prev == null)
					continue;
				float val = (int)UI_SlotFrame.BOX(m_ReelIndex).m_moveDir;
				toValue = prev._position.y + UI_SlotFrame.BOX(m_ReelIndex).SpacingY * val;
				if( joint )	symbol.m_accelerator = FirstSymbol.m_accelerator;
				symbol.DoMove( toValue, m_ReelIndex, i, speed, accelTimer);
			}
		}
	}

	/// <summary>
	/// Only a stopped or frozen reel is refilled. It is topped up to TOTAL_LINE_COUNT with symbols
	/// added with the result flag off.
	/// </summary>
	public void BeginFillSymbols() {
		if (!IsStoped)
			return;

		int iFillCount = UI_SlotFrame.BOX(m_ReelIndex).TOTAL_LINE_COUNT - SymbolCount;
		for (int i = 0; i < iFillCount; i++) {
			AddSymbol(Slot.Reel.TotalCountReel, m_ReelIndex, false, false, null);
		}
	}
}
