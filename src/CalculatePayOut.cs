using UnityEngine;
using System.Collections.Generic;

/*
 정리 : CalculatePayOut 은 모든 Payline에 대해서 Payout를 계산한다.
 Payline 은 Slot.payline_table에 구성되어 있고,
 당첨되는 Payline의 당첨금을 합해서 totalWin를 계산한후 line_payouts, line_symbols에 담는다.
 RecursivePayOut : 일치의 조건이 3가지 ( 같은 심볼, anygroup, wild )
*/
public class CalculatePayOut {
	/// <summary>
	/// Both dictionaries are keyed by payline index and hold entries only for lines that won.
	/// </summary>
	public Dictionary<int, ulong> line_payouts = new Dictionary<int, ulong>(); // key:line index, value: winning pay out
	public Dictionary<int, List<PayLineIndex>> line_symbols = new Dictionary<int, List<PayLineIndex>>(); // key:line index, value: indices of winnning symbols

	/// <summary>
	/// Each reel cell is listed once even when it wins on several lines.
	/// </summary>
	public List<PayLineIndex> win_symbols = new List<PayLineIndex>(); // 당첨된 이미지

	// 모든 payline
	public ulong GetTotalWin ( ref bool b5ofAKind ) {
		line_payouts.Clear ();
		line_symbols.Clear ();
		win_symbols.Clear();

		ulong totalWin = 0;
		for ( int i = 0; i < Slot.payline_table.Count; i++ ) {

			PayLinesTables listRows = Slot.payline_table[i];
			List<PayLineIndex> listIndex = new List<PayLineIndex> (); // 맞는 페이라인의 인덱스
			// The line multiplier from the symbols is scaled by the current bet.
			ulong line_win = RecursivePayOut(listRows, listIndex, 0) * Gokit.Singleton<LevelManager>.Instance.Bet;

			if ( line_win > 0 ) {	//has wined at least a line
				totalWin += line_win; // 토탈
				line_payouts.Add ( i, line_win ); // 라인 , 위너(Payout)
				line_symbols.Add ( i, listIndex ); // 라인 , 승리인덱스

				// 당첨된 그림
				foreach(PayLineIndex id in listIndex) {
					var payLineIndex = win_symbols.Find( (PayLineIndex r) => {
						return (r.x==id.x && r.y==id.y);
					});
					if(payLineIndex==null){
						win_symbols.Add(id);
					}
				}

				if ( listIndex.Count >= 5 ) {
					// Set only to true here; the caller must reset it before each call.
					b5ofAKind = true; // 5개 이상 심볼이 맞은 라인이 있다
				}
			}

		}
		return totalWin;
	}

	// 두 심볼의 anygroup 이름을 비교
	private bool IsAnygroupSymbol( Symbol s1, Symbol s2) {
		// anygroup
		if (!string.IsNullOrEmpty(s1.GetAnyGroup) && !string.IsNullOrEmpty(s2.GetAnyGroup)) { // has anygroup name
			// Symbols match by group only when both have a non-empty group name.
			return s1.GetAnyGroup.Equals(s2.GetAnyGroup);
		}

		return false; // 문자열이 없다. 비교 불가
	}

	private bool IsMatchSymbol( Symbol s1, Symbol s2 ) {
		return s1.GetName.Equals(s2.GetName);
	}

	// 심볼을 찾아라 ( 재귀 호출 )
	private ulong RecursivePayOut ( PayLinesTables rows, List<PayLineIndex> ids, int sx/* scan.x */) {

		int ReelCount = Slot.Reel.TotalCountReel;
		if( sx >= ReelCount ) {
			return 0;
		}

		ids.Clear ();
		Symbol parent = Slot.FindPayLinkSymbol ( sx, rows.y(sx) );

		if ( null == parent ) {

			Debug.LogErrorFormat("Faild RecursivePayOut:FindPayLinkSymbol Parent {0},{1}", sx, rows.y(sx));
			return 0ul;
		}

		for (int x = 0; x < ReelCount; x++) {
			int y = rows.y(x);
			Symbol child = Slot.FindPayLinkSymbol (x, y);

			if ( null==child ) {
				Debug.LogErrorFormat("Faild RecursivePayOut:FindPayLinkSymbol Child {0},{1}", x, y);
				continue;
			}

			// A wild child counts when the leading symbol is wild or accepts wilds.
			if ( parent.IsWildSymbol || parent.IsAllowWild ) { // wild check
				if ( child.IsWildSymbol ) {
					ids.Add ( new PayLineIndex(x, y) );// add wild index
					continue;
				}
			}

			if ( IsMatchSymbol ( parent, child ) ) {
				ids.Add ( new PayLineIndex ( x, y ) );
			}
			else if ( IsAnygroupSymbol ( parent, child ) ) {
				ids.Add ( new PayLineIndex ( x, y ) );
			}
			else {

				// 와일드 옆에 온 다른 그림 ( 승리하지 못함 )
				if ( parent.IsWildSymbol && child.IsAllowWild ) {
					// A wild lead followed by a wild-accepting symbol that does not match drops
					// the whole run.
					ids.Clear ();
				}

				// ※-Wild check
				if(SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.ExpendWild && GetPayOut(parent, ids) > 0 ) {
					// In ExpendWild mode, expanding wilds to the right of the break still join a
					// winning run.
					for(int xx = x; xx < ReelCount; xx++) {
						int yy = rows.y(xx);
						child = Slot.FindPayLinkSymbol(xx, yy);
						if(child.IsExpendWild) {
							ids.Add(new PayLineIndex(xx, yy));
						}
					}
				}

				// Matching stops at the first mismatch, so only consecutive cells from reel 0
				// count.
				break; // will move to super payout
			}

		}

		int payout = GetPayOut(parent, ids);

		// 승리 했다.
		if ( payout > 0 ) {
			// 와일드 갯수 만큼 승리점수(배팅금) 곱하기
			int win = 1;
			// Wild points of all matched cells are multiplied, e.g. two cells of 2 give 4 times
			// the payout.
			for(int i=0; i<ids.Count; i++) {
				PayLineIndex pxy = ids[i];
				Symbol child = Slot.FindPayLinkSymbol( pxy.x, pxy.y );
				if(null!=child) {
					win = (child.GetWildPoint*win);
				}
			}
			return (ulong)(payout*win);
		}

		// try next symbol ~ 다음 심볼을 찾는다.
		return RecursivePayOut ( rows, ids, sx + 1 );
	}

	/* 심볼이름+ids배열갯수를 줘서 승리점수를 찾는다. */
	private int GetPayOut(Symbol parent, List<PayLineIndex> ids) {
		if(null==ids || ids.Count==0) {
			return 0;
		}

		int payOut = 0;
		int child_num = 0;
		// Expanding wilds are not counted toward the run length.
		for(int i=0; i<ids.Count; i++){
			Symbol child = Slot.FindPayLinkSymbol( ids[i].x, ids[i].y );
			if(child.IsExpendWild){
				continue;
			}
			child_num++;
		}
		if(child_num==0){
			return 0;
		}

		if ( 0 == payOut && !string.IsNullOrEmpty(parent.GetAnyGroup) ) { // anyGroup ( symbol start name used )
			// The pay lookup index is count minus one, e.g. three symbols use index 2; the group
			// pay is tried before the symbol's own.
			payOut = Slot.GetPayOut ( parent.GetAnyGroup, child_num - 1 );
		}
		if(0==payOut) {
			payOut = Slot.GetPayOut ( parent.GetName, child_num - 1 );
		}
		return payOut;
	}

}
