using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class ReelBox : MonoBehaviour {
	public GameObject m_goPositionBox;
	public GameObject m_goLightFrame;
	public GameObject m_goFreezFrame;
	public GameObject m_goWaitFrame;

	public float SYMBOL_SPACING = 140.0f;
	public int EXTRA_TOP_COUNT = 1;
	public int VIEW_LINE_COUNT = 3;
	public int EXTRA_BOTTOM_COUNT = 1;

	/// <summary>
	/// Reel uses these values as the sign applied to SpacingY when it places symbols.
	/// </summary>
	public enum eMOVE_DIR {
		up = -1,
		down = 1,
	}
	public eMOVE_DIR m_moveDir = eMOVE_DIR.down;

	private List<Box> m_BoxCache;

	public bool ShowBox = true;

	/// <summary>
	/// With the defaults, begin is 1, end is 3 and total is 5.
	/// </summary>
	public int RESULT_BEGIN_LINE { get { return EXTRA_TOP_COUNT; } }
	public int RESULT_END_LINE { get { return EXTRA_TOP_COUNT + VIEW_LINE_COUNT - 1; } }	
	public int TOTAL_LINE_COUNT { get { return EXTRA_BOTTOM_COUNT + VIEW_LINE_COUNT + EXTRA_TOP_COUNT; } }
	public int SPIN_COUNT { get { return REMAIN_COUNT_MIN + SlotDefine.Instance.START_COUNT_ADD; } }
	public int NEXT_COUNT { get { return REMAIN_COUNT_MIN + SlotDefine.Instance.NEXT_COUNT_ADD; } }
	public int WAIT_COUNT { get { return REMAIN_COUNT_MIN + SlotDefine.Instance.WAIT_COUNT_ADD; } }

	/// <summary>
	/// Downward reels use view plus top lines, which is 4 by default. Upward reels use total plus
	/// bottom lines, which is 6.
	/// </summary>
	int REMAIN_COUNT_MIN {
		get {
			if (m_moveDir == eMOVE_DIR.down)
				return VIEW_LINE_COUNT + EXTRA_TOP_COUNT;
			return TOTAL_LINE_COUNT + EXTRA_BOTTOM_COUNT;
		}
	}

	bool IsInvalid {
		get {
			if (m_BoxCache == null || m_BoxCache.Count == 0 || m_BoxCache.Count != TOTAL_LINE_COUNT)
				return true;
			return false;
		}
	}

	public int Count {
		get {
			return m_BoxCache.Count;
		}
	}

	public float SpacingY { get; protected set; }

	/// <summary>
	/// Returns the distance between the y of the first two boxes, or 0 when the cache does not
	/// match the line count.
	/// </summary>
	float CalculatorSpacingY() {
		if (IsInvalid || m_BoxCache.Count < 2)
			return 0.0f;

		float valueA = GetBoxToPosition( 0 ).y;
		float valueB = GetBoxToPosition( 1 ).y;
		return Mathf.Abs (valueA - valueB);
	}

	// ScreenPostion
	public Vector3 ReelBoxPositon {
		get {
			return Box.ToScreenPos( this.transform.position );
		}
	}

	/// <summary>
	/// Downward reels count symbols from the last box: with 5 boxes, idx 0 maps to box 4 and idx 4
	/// to box 0.
	/// </summary>
	public Vector3 GetSymbolToPosition(int idx) {
		if (idx < 0 || idx >= Count) {
			Debug.LogError( "Out of Bound:" + idx );
			return Vector3.zero;
		}

		if (m_moveDir == eMOVE_DIR.down) {
			return m_BoxCache [m_BoxCache.Count - 1 - idx].toPosition;
		} 
		return m_BoxCache[idx].toPosition;
	}

	public Vector3 GetBoxToPosition(int idx) {
		if (idx < 0 || idx >= Count) {
			Debug.LogError( "Out of Bound:" + idx );
			return Vector3.zero;
		}

		return m_BoxCache[idx].toPosition;
	}

	// ScreenPosition
	public Vector3 GetDrawLinePosition(int idx) {
		if (idx < 0 || idx >= Count) {
			Debug.LogError( "Out of Bound:" + idx );
			return Vector3.zero;
		}

		return Box.ToScreenPos(m_BoxCache[idx].transform.position);
	}

	public float DeadLine() {
		return GetSymbolToPosition (0).y;
	}

	/// <summary>
	/// This is the opposite end of the column from DeadLine, box 0 for downward reels, so new
	/// symbols enter where old ones do not leave.
	/// </summary>
	public Vector3 SpawnPosition {
		get {
			if (m_moveDir == eMOVE_DIR.down) {
				return GetBoxToPosition(0);
			}
			return GetBoxToPosition(TOTAL_LINE_COUNT - 1);
		}
	}

	void Awake() {
		if (VIEW_LINE_COUNT != RESULT_END_LINE - RESULT_BEGIN_LINE + 1)
		{
			Debug.LogError ("Out of Line Count");
			Debug.Break ();
		}
	}

	public void SetLightFX( bool active ) {
		if (null != m_goLightFrame )
			m_goLightFrame.SetActive( active );
	}

	public void SetFreezFX( bool active ) {
		// The activeSelf check skips a SetActive call that would change nothing. SetLightFX has no
		// such check.
		if (null != m_goFreezFrame && m_goFreezFrame.activeSelf != active )
			m_goFreezFrame.SetActive( active );
	}

	public void SetWaitFX( bool active ) {
		if (null != m_goWaitFrame && m_goWaitFrame.activeSelf != active )
			m_goWaitFrame.SetActive( active );
	}

	/// <summary>
	/// The cache is built only once, from child Boxes including inactive ones. After that it is
	/// trimmed from the end or extended until it matches TOTAL_LINE_COUNT.
	/// </summary>
	void CreateBoxs() {
		if( m_BoxCache == null ) {
			m_BoxCache = new List<Box>();
			foreach (Box child in transform.GetComponentsInChildren<Box>(true)) {
				if( child.transform == transform )
					continue;
				m_BoxCache.Add( child );
			}
		}

		if ( m_BoxCache.Count > TOTAL_LINE_COUNT ) {
			int iCount = m_BoxCache.Count - TOTAL_LINE_COUNT;
			for (int i = 0; i < iCount; i++) {
				CutBox();
			}
		} else if( m_BoxCache.Count < TOTAL_LINE_COUNT ) {
			int iCount = TOTAL_LINE_COUNT - m_BoxCache.Count;
			for (int i = 0; i < iCount; i++) {
				AddBox();
			}
		}
	}

	public void InitBoxs() {
		CreateBoxs();

		if (m_BoxCache == null || m_BoxCache.Count == 0 ) {
			Debug.LogError("null m_BoxCache");
			return;
		}

		for (int i = 0; i < m_BoxCache.Count; i++) {
			// Recomputed on every pass, so the stored value comes from the boxes as they stand in
			// the last pass.
			SpacingY = CalculatorSpacingY();
			Box item = m_BoxCache[i];
			item.gameObject.name  = string.Format("Box {0:00}", i);
			// Box i sits i*SYMBOL_SPACING below the reel's origin. With the defaults, box 2 is at
			// y=-280.
			item.transform.localPosition = new Vector3(0.0f, -(i * SYMBOL_SPACING), 0.0f);
			item.ConvertPosition( item.transform.position );
			item.gameObject.SetActive(ShowBox);

			if (i >= RESULT_BEGIN_LINE && i <= RESULT_END_LINE)
				item.GetComponent<SpriteRenderer> ().color = Color.red;
			else
				item.GetComponent<SpriteRenderer> ().color = Color.white;
		}
	}
		
	void CutBox() {
		if( m_BoxCache.Count == 0 )
			return;

		// Always removes the last box, so the boxes with lower indices keep their place.
		int idx = m_BoxCache.Count - 1;
		GameObject go = m_BoxCache[ idx ].gameObject;
		if ( go != null ) {
			Destroy( go );
		}
		m_BoxCache.RemoveAt (idx);
	}

	void AddBox() {
		GameObject go = Instantiate(m_goPositionBox);
		go.transform.parent = this.transform;
		// The new box is scaled by 100, and its layout is set later by InitBoxs.
		go.transform.localScale = new Vector3( 100, 100, 100 );
		m_BoxCache.Add( go.GetComponent<Box>() );
	}

	void UpdateBox() {
		// Re-runs the layout only outside play mode.
		if (Application.isPlaying)
			return;
		InitBoxs ();
	}

	public virtual void Update() {
	}
}
