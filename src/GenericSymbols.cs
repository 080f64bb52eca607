using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

using PathologicalGames;

// 릴에서 사용하게 되는 심볼들을 생성한다.
public class GenericSymbols : MonoBehaviour {

	// 심볼 생성 방식
	public enum GenericType {
		basic_type,
		normal_mode,
		freespin_mode
	}

	// 지급된 결과에서 (x, y) 위치의 심볼 인덱스를 찾는다.
	public int GetSuppliedResult ( List<int> suppliedResult, int w, int h, int x, int y ) {
		if ( suppliedResult == null || suppliedResult.Count == 0 ) { // 데이터 유무 체크
			return -1;
		}
		
		// Returns -1 for missing or wrongly sized data so the caller falls back to a random
		// symbol.
		if ( (suppliedResult.Count != (w*h) ) ) { // 크기가 맞지 않으면 오류
			Debug.LogError ( "Out of Bound:" + suppliedResult.Count + "!=" + w*h);
			return -1;
		}

		int idx = 0;
		if ( UI_SlotFrame.BOX(x).m_moveDir == ReelBox.eMOVE_DIR.down ) {
			idx = (h-1-y) * w + x;
		}else {
			idx = y * w + x;
		}

		if ( idx < 0 || idx >= suppliedResult.Count ) {
			return -1;
		}

		return suppliedResult[idx];
	}

	public bool UsingPoolManager = false; // 풀링 사용

	private SpawnPool SymbolPool = null; // 풀 매니저

	private string path_sprite = String.Empty;
	public string PathSprite {
		get { return path_sprite;}
	}

	public void Init ( string poolName ) {

		path_sprite = poolName + "/Sprites/";

		// 풀 생성
		if(UsingPoolManager){
			SymbolPool = PoolManager.Pools.Create(poolName); // 0.01ms
			if (null!=SymbolPool) {

				Debug.LogWarning("[LOG] Using PoolManager");
				SymbolPool.matchPoolLayer = true; // 풀링의 모든 game object의 레이어를 모체 오브젝트의 레이어로 설정한다.
				SymbolPool.group.gameObject.layer = this.gameObject.layer;
				SymbolPool.group.parent = this.transform; // 풀 그룹을 자식으로 둔다.
				// The pool group is scaled to zero so idle pooled symbols stay invisible.
				SymbolPool.group.localScale = Vector3.zero;
				SymbolPool.group.localPosition = Vector3.zero;
				SymbolPool.group.localRotation = Quaternion.identity;
			}

		}
		prefabSymbols = new GameObject[Slot.resources.m_Pack.Count];

		Dictionary<Transform, PrefabPool> preloadPrefabs = new Dictionary<Transform, PrefabPool>();

		// 심볼셋팅 - [ 릴에 들어갈 사용할 심볼 ]
		for (int i = 0; i < prefabSymbols.Length; i++) { 

			// 심볼정보 확인
			SymbolInfo.SymbolName symbol_name = Slot.resources.m_Pack[i].m_info.m_symbol_name;
			if ( symbol_name == SymbolInfo.SymbolName.none ) {
				continue; // 당첨 심볼만 사용
			}

			// 심볼정보 등록
			prefabSymbols[i] = Slot.resources.m_Pack[i].m_prefab;

			// 프리팹 확인
			if ( null == prefabSymbols[i] ) {
				Debug.LogError( "Failed Resources.Load:" +  symbol_name);
				continue;
			}

			SymbolInfo si = Slot.resources.m_Pack[i].m_info;
			if ( null==si ) {
				Debug.LogError( prefabSymbols[i].name + "is Not Found Component Symbol" );
				continue;
			}

			// 풀에 저장된 카운트 변경 (symbols Pool)
			if ( null != SymbolPool ) {

				Transform t = prefabSymbols[i].transform;
				if ( !preloadPrefabs.ContainsKey( t ) ) {  // symbols 프리팹 로드
					PrefabPool prefabPool = new PrefabPool	( t ); // symbols 프리팹
					// Twenty instances per symbol, added again for each pack that shares the same
					// prefab.
					prefabPool.preloadAmount = 16+4;
					preloadPrefabs.Add( t, prefabPool );
				} else {
					preloadPrefabs[t].preloadAmount += 16 + 4;
				}
			}
			
		}

		if(null!=preloadPrefabs && preloadPrefabs.Count>0){
			foreach(KeyValuePair<Transform, PrefabPool> pool in preloadPrefabs){
				Debug.Log(string.Format("SymbolPool Preload {0}:{1}개", pool.Key.name, pool.Value.preloadAmount));
				SymbolPool.CreatePrefabPool(pool.Value);
			}
		}
	}
	
	// 무작위로 심볼을 선택할때 빈도에 따라서 라인업된 중에서 값을 선택할수 있도록 Hashtable 을 갱신하도록 한다.
	// transition to cumulative frequency ( 누적 진행 }
	private Dictionary<int, int> CumulativeFrequency ( Dictionary<string, PayOutTables> payoutTable, int x/* for expend wild */, bool bFilterBasic, bool bFreeSpin )
	{
		if ( null==payoutTable ) {
			return null;
		}

		Dictionary<int, int> result = new Dictionary<int, int>();
		int cumul = 0;
		for ( int i = 0; i < Slot.resources.m_Pack.Count; i++ ) {
			
			SymbolInfo si = Slot.resources.m_Pack[i].m_info;
			if ( null == si ) {
				Debug.LogError( prefabSymbols[i].name + "is Not Found Component Symbol" );
				continue;
			}

			if ( si.m_symbol_name == SymbolInfo.SymbolName.none ) {
				continue;
			}

			if ( !payoutTable.ContainsKey ( si.m_symbol_name.ToString() ) ) {
				Debug.LogError( "Not Define Symbol:" + si.m_symbol_name );
				continue;
			}
			PayOutTables pt = payoutTable[si.m_symbol_name.ToString()];
			if ( null == pt ) {
				Debug.LogError( "Not Define PayOutTable Key:" + si.m_symbol_name.ToString() );
				continue;
			}

			int freq = 0; // Frequency (parts per 100,000,000)
			if ( bFreeSpin ) {
				freq = pt.GetFrequncy_FreeSpin(x);
			} else {
				freq = pt.GetFrequncy_Normal(x);
			}

			if ( freq > 0 ) {
				// With the filter on, only plain basic symbols (basic type, no skill, one row tall) are kept.
				if ( bFilterBasic &&
					(SymbolInfo.TYPE.basic != si.m_type || 
					 SymbolInfo.SKILL.none != si.m_skill || 
					 SymbolInfo.Height.h1 != si.m_height )
					) {
					continue;
				}
				
				cumul += freq;
				// Totals only grow in pack order, which the search in GetRandomSymbol relies on.
				result.Add ( i, cumul );
			}
		}

		return result;
	}

	/// <summary>
	/// Only stores the table; totals are rebuilt on every random draw.
	/// </summary>
	public void ReloadFrequency ( Dictionary<string, PayOutTables> payoutTable ) {
		m_payoutTable = payoutTable;
	}

	public Sprite LoadSprite ( SymbolInfo.SymbolName symbolName ) {
		SymbolPack sp = Slot.resources.FindSymbolPack( symbolName );
		if ( sp != null ) {
			return sp.m_info.m_sprite;
		}
		return null;
	}

	// 주어진 심볼 name 으로 심볼을 생성 | 0.01ms
	public Symbol CreateSymbol ( Transform parent, SymbolInfo.SymbolName symbolName, Vector3 pos ) { // enter pos is row relpos

		SymbolPack sym_pack = Slot.resources.FindSymbolPack(symbolName);
		if(null==sym_pack){
			Debug.LogErrorFormat("null pack - {0}", symbolName);
			return null;
		}
		return CreateSymbol(parent, -1, pos, sym_pack);
	}

	public Symbol CreateSymbol ( Transform parent, int index, Vector3 pos, SymbolPack pack = null ) {

		// 유효성 체크
		if ( null == pack) {

			if ( index < 0 || index >= Slot.resources.m_Pack.Count ) {
				Debug.LogError ( "Out of Bound:" + index );
				return null;
			}
			pack = Slot.resources.m_Pack [index];
		}

		// 풀에서 심볼을 꺼낸다 ( enable symbol )
		Transform t = null;
		if ( null != SymbolPool ) {
			if (null==pack || null == pack.m_prefab) {
				Debug.LogErrorFormat("null pack {0}", index);
				return null;
			}
			t = SymbolPool.Spawn ( pack.m_prefab ); // 0.3ms => 0.1ms
			
		} else {
			
			// Without pooling each symbol is a fresh instance and is destroyed in DestroySymbol.
			GameObject obj = UnityEngine.Object.Instantiate<GameObject>( pack.m_prefab, Vector3.zero, Quaternion.identity ); // 60번 , 3.343 ms
			t = obj.transform;
		}

		// Parent is set before the local position so pos is relative to the row.
		t.parent = parent;
		t.localScale = Vector3.one;
		t.localPosition = pos;

		SymbolState ss = t.GetComponent<SymbolState>();
		Symbol symbol = t.GetComponent<Symbol>();
		symbol.InitSymbol ( ss, pack.m_info );
		return symbol;
	}

	// 주어진 확률로 심볼을 하나 추출하여 인스턴스를 생성해 놓는다.
	public Symbol GetRandomSymbolNormal_Basic ( Transform parent, Vector3 pos, int x ) {

		if(Gokit.Singleton<Slot>.Instance.eventFreeSpinMode.IsFreeSpinMode){
			return GetRandomSymbol ( parent, pos, x, true, true );
		}
		return GetRandomSymbol ( parent, pos, x, true, false );
	}

	// 주어진 확률로 심볼을 하나 추출하여 인스턴스를 생성해 놓는다.
	// normal no filter
	public Symbol GetRandomSymbolNormal ( Transform parent, Vector3 pos, int x ) {
		return GetRandomSymbol ( parent, pos, x, false, false );
	}

	// 주어진 확률로 심볼을 하나 추출하여 인스턴스를 생성해 놓는다. FreeSpin
	public Symbol GetRandomSymbolFreeSpin (Transform parent, Vector3 pos, int x ) {
		return GetRandomSymbol ( parent, pos, x, false, true );
	}

	// real
	Symbol GetRandomSymbol ( Transform parent, Vector3 pos, int x, bool bBasicSymbol, bool bFreeSpin ) {

		if(null==m_payoutTable){
			return null;
		}

		Dictionary<int, int> cumulFreq = CumulativeFrequency ( m_payoutTable, x, bBasicSymbol, bFreeSpin ); // load data, x
		int total = 0;
		// The largest running total is the sum of all frequencies.
		foreach ( KeyValuePair<int, int> pair in cumulFreq) {
			if ( total < pair.Value ) {
				total = pair.Value;
			}
		}

		if(total<=0){
			Debug.LogError( "Total Frequency is Zero" );
			return null;
		}

		// A draw is compared to the running totals in pack order, and the first total not below it
		// chooses the symbol.
		uint number = RNGManager.getRandomRange(pRNGs.RngMersenneTwister, 0, total); // 0~total 사이의 무작위 추출

		// Select symbol
		for ( int i = 0; i < prefabSymbols.Length; i++ ) {
			if ( !cumulFreq.ContainsKey(i) ) {
				continue;
			}
			if (  number <= cumulFreq[i] ) {
				return CreateSymbol(parent, i, pos);
			}
		}

		Debug.LogError( "Failed GetRandomSymbol " );

		return null;
	}

	public Symbol GetSuppliedSymbol ( Transform parent, Vector3 pos, int w, int h, int x, int y, List<int> suppliedResult ) {

		if ( null == prefabSymbols ) {
			Debug.LogError ( "null prefabSymbols" );
			return null;
		}

		int suppliedNum = GetSuppliedResult(suppliedResult, w, h, x, y);
		if ( suppliedNum < 0 ) {
			// 지급되지 않은 심볼
			return GetRandomSymbolNormal_Basic ( parent, pos, x );
		}

		return CreateSymbol(parent, suppliedNum, pos);
	}

	// pool => 사용 종료된 symbol의 재생산
	public void DestroySymbol ( Symbol symbol ) { // 0.1 ms

		if ( null == symbol ) {
			return ;
		}

		if ( null != SymbolPool ) {
			// Reparented to the pool before the callback so the symbol has left the reel when
			// OnDestroySymbol runs.
			symbol._transform.parent = SymbolPool.transform; // return 시 set parent
			symbol.OnDestroySymbol (); // callback
			SymbolPool.Despawn ( symbol._transform );
		} else {
			symbol.OnDestroySymbol ();
			Destroy ( symbol.gameObject); // 60회 2.968 ms
		}
	}


	// 타입에 따라 심볼을 하나 생성한다.
	public Symbol GenericSymbol ( Transform parent, GenericType type, Vector3 pos, int x ) { // 0.01 ms
		if ( type == GenericType.basic_type ) {
			return GetRandomSymbolNormal_Basic ( parent, pos, x );
		} else if ( type == GenericType.normal_mode ) {
			return GetRandomSymbolNormal ( parent, pos, x );
		} else if ( type == GenericType.freespin_mode ) {
			return GetRandomSymbolFreeSpin ( parent, pos, x );
		} else {

			Debug.LogError("Failed AddSymbol GetSuppliedSymbol or GetRandomSymbolTotal");
			return null;
		}
	}

	Dictionary<string, PayOutTables> m_payoutTable = null;

	GameObject[] prefabSymbols = null;
} // end
