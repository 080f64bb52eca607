/*
 * Tracks the player's level and experience for the slot game, and derives bet and reward values
 * from a per-level table that LoadTable fills. AccumulateExp turns each spin's total bet into
 * experience, animates the HUD level slider through a UtilTimer count-up, and reports whether the
 * current level's threshold was reached. BeginEvent is the level-up step: it carries over surplus
 * experience, may show the level-up popup, grants the reward, advances the level and restarts the
 * slider. Level, experience and bet index all live in the saved slot table, which every member
 * reads and writes directly.
 */
using UnityEngine;
using System.Collections;
using Gokit;

public class LevelManager : Singleton<LevelManager> {
	/// <summary>
	/// Stays null until LoadTable runs, and cur_level_table returns null while it is null. Its
	/// Instance list is indexed by level minus one.
	/// </summary>
	private LevelTables m_level_table = null;

	/// <summary>
	/// Passed to UtilTimer as the last element of the count-up parameter array, so each counted
	/// value reaches SetProgressExp.
	/// </summary>
	private System.Action<ulong> callback; //UI_HUD 레벨 슬라이더 연출
	private UtilTimer utilTimer;

	private void Awake() {
		// UpdateExp depends on this reference, so a UtilTimer must sit on the same GameObject.
		utilTimer = GetComponent<UtilTimer> ();
	}
		
	/// <summary>
	/// Returns false when the table fails to load, and the unloaded table is still kept. On success
	/// the slider jumps to the saved experience with no animation, which needs a UI_HUD instance to
	/// exist.
	/// </summary>
	public bool LoadTable(SlotResource resources)	{
		m_level_table = new LevelTables ();
		if (!m_level_table.Load(resources.m_LevelTable)) {
			return false;
		}

		Singleton<UI_HUD>.Instance.sliderLevel.value = ProgressExp ( JsonTable_SavePath<SaveSlotTable>.Instance.CurExp );
		return true;
	}

	/// <summary>
	/// The count-up runs from `from` to `from + amount` and reports each value to SetProgressExp.
	/// </summary>
	void UpdateExp(ulong from, ulong amount) {
		if (Singleton<UI_HUD>.Instance == null)
			return;
		
		callback = SetProgressExp;

		// A running count-up is cut short, and the slider is snapped to `from`, so the new
		// animation starts at the real value and not partway through the old one.
		if (utilTimer.IsCountUp) {
			Singleton<UI_HUD>.Instance.sliderLevel.value = ProgressExp (from);
			utilTimer.StopCountUp ();
		}

		// StartCountUp reads this positional array, so the order of its elements must match what
		// StartCountUp expects.
		object[] param = new object[]{ from, from + amount, .6f, 0.2f, callback };

		utilTimer.StartCountUp (param);
	}

	/// <summary>
	/// Returns a fraction of the current level's threshold, clamped to 1. With a threshold of 1000,
	/// exp 250 gives 0.25 and exp 1200 gives 1.0. It returns 0 whenever the saved CurExp is zero,
	/// whatever the argument.
	/// </summary>
	public float ProgressExp(ulong exp) {
		if (JsonTable_SavePath<SaveSlotTable>.Instance.CurExp == 0)
			return .0f;

		if (exp >= cur_level_table.exp)
			return 1.0f;
		
		return (float)exp / (float)cur_level_table.exp;
	}

	/// <summary>
	/// This does not clamp, unlike ProgressExp, so counted values above the threshold produce
	/// progress above 1.
	/// </summary>
	void SetProgressExp(ulong result) {
		float progress = (float)result / (float)cur_level_table.exp;
		Singleton<UI_HUD>.Instance.sliderLevel.value = progress;
	}

	/// <summary>
	/// Uses CurLevel itself as the index, which is one entry past cur_level_table. At or beyond the
	/// last entry it returns the last entry. A level of 0 or below logs an error and returns null.
	/// It does not check m_level_table for null.
	/// </summary>
	static public LevelTables next_level_table {
		get {
			int idx = JsonTable_SavePath<SaveSlotTable>.Instance.CurLevel;
			if (idx <= 0) {
				Debug.LogError ("Out of Bound:" + JsonTable_SavePath<SaveSlotTable>.Instance.CurLevel);
				return null;
			}
			
			if (idx >= Singleton<LevelManager>.Instance.m_level_table.Instance.Count) {
				return Singleton<LevelManager>.Instance.m_level_table.Instance [Singleton<LevelManager>.Instance.m_level_table.Instance.Count - 1];
			}
			
			return Singleton<LevelManager>.Instance.m_level_table.Instance [idx];
		}
	}

	/// <summary>
	/// Level n maps to entry n-1, so level 1 reads entry 0. Levels past the end of the table reuse
	/// the last entry, and level 0 or below logs an error and returns null.
	/// </summary>
	static public LevelTables cur_level_table {
		get {
			if (Singleton<LevelManager>.Instance.m_level_table == null) {
				return null;
			}

			int idx = JsonTable_SavePath<SaveSlotTable>.Instance.CurLevel - 1;
			if (idx < 0) {
				Debug.LogError ("Out of Bound:" + JsonTable_SavePath<SaveSlotTable>.Instance.CurLevel);
				return null;
			}

			if (idx >= Singleton<LevelManager>.Instance.m_level_table.Instance.Count) {
				return Singleton<LevelManager>.Instance.m_level_table.Instance [Singleton<LevelManager>.Instance.m_level_table.Instance.Count - 1];
			}

			return Singleton<LevelManager>.Instance.m_level_table.Instance [idx];
		}
	}

	public int Reward {
		get {
			return cur_level_table.reward;
		}
	}

	public ulong Bet {
		get {
			return cur_level_table.bet;
		}
	}

	/// <summary>
	/// Multiplies the payline count by the next level's max_bet. For example, 25 lines × 400 gives
	/// 10000.
	/// </summary>
	public ulong NextLevel_MaxBet {
		get {
			return (ulong)Slot.payline_table.Count * next_level_table.max_bet;
		}
	}

	/// <summary>
	/// This is the per-line bet of the current level multiplied by the payline count, and it is the
	/// value AccumulateExp converts into experience.
	/// </summary>
	public ulong totalBet {
		get {
			return (ulong)Slot.payline_table.Count * Bet;
		}
	}

	public bool IsMinBet {
		get {
			if (JsonTable_SavePath<SaveSlotTable>.Instance.BetIndex == 0)
				return true;
			return false;
		}
	}

	public bool IsMaxBet {
		get {
			// BetIndex may go up to max inclusive, which matches the clamp in OnButton_NextBet.
			if (JsonTable_SavePath<SaveSlotTable>.Instance.BetIndex >= cur_level_table.max)
				return true;
			return false;
		}
	}

	public void OnButton_PrevBet() {
		// The index is decremented first and clamped afterwards, so pressing the button at 0
		// leaves it at 0.
		JsonTable_SavePath<SaveSlotTable>.Instance.BetIndex--;
		if (JsonTable_SavePath<SaveSlotTable>.Instance.BetIndex < 0)
			JsonTable_SavePath<SaveSlotTable>.Instance.BetIndex = 0;
	}

	public  void OnButton_NextBet() {
		JsonTable_SavePath<SaveSlotTable>.Instance.BetIndex++;
		if (JsonTable_SavePath<SaveSlotTable>.Instance.BetIndex > cur_level_table.max)
			JsonTable_SavePath<SaveSlotTable>.Instance.BetIndex = cur_level_table.max;
	}

	public void OnButton_MaxBet() {
		JsonTable_SavePath<SaveSlotTable>.Instance.BetIndex = cur_level_table.max;
	}

	/// <summary>
	/// Stops at once if the like-us step is already complete. From level 50 on it opens the popup
	/// and yields each frame until the popup closes.
	/// </summary>
	public IEnumerator DoLikeUs() {

		if( Popup_LikeUs.IsCompleteLikeUs() )
			yield break;
		
		int lv = JsonTable_SavePath<SaveSlotTable>.Instance.CurLevel;

		if (lv >= 50) {
			Singleton<UI_Popup>.Instance.OpenPopup (UI_Popup.PopupState.LikeUs);
			while (Singleton<UI_Popup>.Instance.IsOpenPopup)  {
				yield return new WaitForEndOfFrame ();
			}
		}
	}

	/// <summary>
	/// Grants one experience point per full 1000 of total bet, using integer division: a totalBet
	/// of 2500 gives 2. Below 1000 nothing is granted and it returns false. CurExp is stored
	/// without a cap, and BeginEvent later removes the surplus.
	/// </summary>
	public bool AccumulateExp() {
		if (totalBet < 1000) {
			Debug.LogError( "Failed UpdateExp totalBet < 1000");
			return false;
		}

		ulong exp = totalBet / 1000;

		bool bLevelUp = false;
		ulong calcExp = JsonTable_SavePath<SaveSlotTable>.Instance.CurExp + exp;

		if (calcExp >= cur_level_table.exp) {
			bLevelUp = true;
		}
		// The animation has to start from the old CurExp, so this call must come before the new
		// total is saved.
		UpdateExp( JsonTable_SavePath<SaveSlotTable>.Instance.CurExp, exp );
		JsonTable_SavePath<SaveSlotTable>.Instance.CurExp = calcExp;
		return bLevelUp;
	}

	/// <summary>
	/// Subtracts the threshold of the level being left. CurExp 1200 with a threshold of 1000 leaves
	/// 200, and exactly 1000 leaves 0. This must run before CurLevel++, because cur_level_table
	/// still refers to the old level here.
	/// </summary>
	public IEnumerator BeginEvent() {
		if (JsonTable_SavePath<SaveSlotTable>.Instance.CurExp > cur_level_table.exp)
			JsonTable_SavePath<SaveSlotTable>.Instance.CurExp = JsonTable_SavePath<SaveSlotTable>.Instance.CurExp - cur_level_table.exp;
		else
			JsonTable_SavePath<SaveSlotTable>.Instance.CurExp = 0;
		
		if( null != Singleton<UI_Popup>.Instance ) {

			// The popup is shown in normal play. In fast debug mode it is shown only at levels
			// divisible by 9, and with DebugNoneStop alone it is skipped.
			if( (!SlotDefine.DebugFastMode && !SlotDefine.DebugNoneStop) || // 패스트모드가 아닌 경우
				(SlotDefine.DebugFastMode && JsonTable_SavePath<SaveSlotTable>.Instance.CurLevel % 9 == 0 )) // 또는 패스트의 경우 레벨 9로 고정시
           	{		// 레벨업 사운드
				if (Singleton<iAudio>.Instance != null)
					AudioController.Play("levelup");

				Singleton<UI_Popup>.Instance.OpenPopup( UI_Popup.PopupState.levelup );

				// A popup that is still open after about two seconds of frame time is closed by
				// force.
				float duration = 2.0f;
				while (Singleton<UI_Popup>.Instance.IsOpenPopup) {

					duration -= Time.deltaTime;
					if( duration <= 0.0f ) {
						Singleton<UI_Popup>.Instance.ClosePopup();
						break;
					}

					yield return new WaitForEndOfFrame ();
				}
			}
		}


		// Reward is read while CurLevel is still the old level, so the player receives the reward
		// of the level just completed.
		JsonTable_SavePath<SaveSlotTable>.Instance.IncreaseCredits( (ulong)Reward );
		JsonTable_SavePath<SaveSlotTable>.Instance.CurLevel++;
		// The slider counts from 0 up to the carried-over surplus, now measured against the new
		// level's threshold.
		UpdateExp ( 0, JsonTable_SavePath<SaveSlotTable>.Instance.CurExp );

		if (!SlotDefine.DebugFastMode)
			yield return new WaitForSeconds (1);
	}
}
