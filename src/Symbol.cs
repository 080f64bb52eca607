/*
 * Drives one reel cell. It wraps a SymbolInfo and a SymbolState, steps itself toward a target Y
 * through repeated DoMove calls, and on arrival plays a stop bounce tween and counts visible
 * scatters on the reel. Tall symbols span several Symbol objects: the extra cells are hidden and
 * point to the head through m_LinkSymbol, and state changes go to the head's SymbolState. LINE_X
 * and LINE_Y hold the column and row, and pay_y holds the row relative to the visible result area.
 * InitSymbol must run before the getters that read _info.
 */
using UnityEngine;
using DG.Tweening;


[System.Serializable]
public class Symbol : MonoBehaviour {

    private SymbolInfo _info;
    private SymbolState _state;

    // --------------------------------------------------------------------

    public string Debug_SymbolName = string.Empty;  // debug view

    /// <summary>
    /// Reads _info without a check, so this getter and most below are usable only between
    /// InitSymbol and OnDestroySymbol.
    /// </summary>
    public string GetName
    {
        get { return _info.m_symbol_name.ToString(); }
    }

    public string GetAnyGroup
    {
        get { return _info.m_anygroup; }
    }

    public SymbolInfo.SymbolName GetSymbolName
    {
        get { return _info.m_symbol_name; }
    }

    public SymbolInfo.TYPE GetSymbolType
    {
        get { return _info.m_type; }
    }

    /// <summary>
    /// Unlike the other getters, this one logs an error and returns none when _info is null.
    /// </summary>
    public SymbolInfo.SKILL GetSymbolSkill
    {
        get
        {
            if (_info == null)
            {
                Debug.LogError("null _info");
                return SymbolInfo.SKILL.none;
            }
            return _info.m_skill;
        }
    }

    public SymbolInfo.Height GetHeight
    {
        get { return _info.m_height; }
    }

    public bool IsWildSymbol
    {
        get { return _info.m_wildPoint != SymbolInfo.WILD_POINT.none; }
    }

    public bool IsSkillSymbol
    {
        get { return _info.m_skill != SymbolInfo.SKILL.none; }
    }

    public int GetWildPoint
    {
        get { 
            // A symbol without a wild point counts as multiplier 1; otherwise it returns the enum
            // value, e.g. x10 gives 10.
            if (_info.m_wildPoint == SymbolInfo.WILD_POINT.none)
                return 1;
            return (int)_info.m_wildPoint;
        }
    }

    public bool IsExpendWild
    {
        get { return _info.m_WildExpend; }
    }

    public bool IsFreezingReel
    {
        get { return _info.m_FreezingReel; }
    }

    public bool IsOnlyOne
    {
        get { return _info.m_OnlyOne; }
    }

    public bool IsAllowWild
    {
        get { return _info.m_AllowWild; }
    }
    
    // Base Symbol
    public bool IsBasicSymbol
    {
        // Wild and skill symbols can still carry type basic, so they are excluded explicitly.
        get { return GetSymbolType == SymbolInfo.TYPE.basic && !IsWildSymbol && !IsSkillSymbol; }
    }

    public Transform _transform { get; set; }
    public Vector3 _position { get; protected set; }
    public float m_accelerator { get; set; }
    private bool IsTweenEvent { get; set; }

    // --------------------------------------------------------------------

    private int StopViewLine
    {
        get
        {
            // Unplaced cells give -1; otherwise the row is measured from the box's first result
            // row, e.g. LINE_Y 5 with RESULT_BEGIN_LINE 3 gives 2.
            if (LINE_Y == -1)
                return -1;
            else
                return LINE_Y - UI_SlotFrame.BOX(LINE_X).RESULT_BEGIN_LINE;
        }
    }

    /// <summary>
    /// Symbol이 멈췃는가
    /// </summary>
    public bool IsPreStopedSymbol
    {
        // Equal Y before and after the latest DoMove step means that step did not move the symbol.
        get { return oldPositionY == _position.y; }
    }

    /// <summary>
    /// Symbol이 멈추고 Tween처리까지 완료됬는가
    /// </summary> 
    public bool IsStopedSymbol
    {
        // Also requires the bounce tween started by SpinEventEnd to have completed.
        get { return oldPositionY == _position.y && IsTweenEvent == false; }
    }   

    /// <summary>
    /// Y before the latest move step; set by InitSymbol and DoMove.
    /// </summary>
    private float oldPositionY = 0f;
    public Symbol m_LinkSymbol = null;
    public int m_CountLink { get; set; }
    public bool IsLinkSymbol
    {
        // A link counts only while its head is initialized; OnDestroySymbol on the head clears
        // m_instance and ends the redirect.
        get { return m_LinkSymbol != null && m_LinkSymbol.m_instance != null; }
    }
    private Symbol m_instance = null;
    
    // Debug - 확인용
    public int LINE_X = -1;
    public int LINE_Y = -1;
    /// <summary>
    /// -99 marks a cell never placed by StopLine or CopyLine.
    /// </summary>
    public int pay_y = -99;

    // --------------------------------------------------------------------
    void Awake()
    {
        // Cached here because InitSymbol reads the start position from _transform, so Awake must
        // run first.
        _transform = transform;
    }

    /// <summary>
    /// Reverses InitSymbol; the _info getters must not be used again until InitSymbol runs.
    /// </summary>
    public void OnDestroySymbol()
    {
        m_instance      = null;
        _info           = null;
        _state          = null;
    }

    /// <summary>
    /// Resets placement, movement, tween and link data, so the object starts unplaced and unlinked
    /// in the normal state.
    /// </summary>
    public void InitSymbol(SymbolState state, SymbolInfo info)
    {
        m_instance      = this;
        _info           = info;
        _state          = state;

        Debug_SymbolName = info.m_symbol_name.ToString();

        _position = _transform.localPosition;
        oldPositionY = _position.y;
   
        m_accelerator = 0.0f;
        IsTweenEvent = false;        
        LINE_X          = -1;
        LINE_Y          = -1;
        pay_y           = -99;
        m_LinkSymbol    = null;
        m_CountLink     = 0;

        _state.SetSprite( _info.m_sprite );
        SetSymbolState(SymbolState.eState.normal);
    }

    public void StopLine(int x, int y)
    {
        // Rows on a downward reel are flipped, e.g. with 6 total lines row 0 becomes 5. A negative
        // x or y is stored as given.
        if(x >= 0 && y >= 0)
        {
            int nCount = UI_SlotFrame.BOX(x).TOTAL_LINE_COUNT;
            if(UI_SlotFrame.BOX(x).m_moveDir == ReelBox.eMOVE_DIR.down)
                y = (nCount-1) - y;
        }

        LINE_X          = x;
        LINE_Y          = y;
        pay_y           = StopViewLine;
    }

    /// <summary>
    /// Takes coordinates without the direction flip, for reusing a cell that StopLine already
    /// flipped.
    /// </summary>
    public void CopyLine(int x, int y)
    {
        LINE_X          = x;
        LINE_Y          = y;
        pay_y           = StopViewLine;
    }

    public PayLineIndex GetSymbolIndex()
    {
        // PayLineIndex takes the row first, then the column.
        return new PayLineIndex(LINE_Y, LINE_X);
    }

    public bool IsResultSymbol
    {
        get
        {
            // A result cell has pay_y from 0 to VIEW_LINE_COUNT - 1 on its box; a missing box
            // gives false.
            ReelBox box = UI_SlotFrame.BOX(LINE_X);
            if(box == null)
                return  false;

            if ( pay_y >= 0 && pay_y < box.VIEW_LINE_COUNT)
                return true;
            return false; 
        }
    }

    // State
    private void SetState(SymbolState.eState state, Color color)
    {
        // Linked cells forward to the head, so a tall symbol shows a single state. The this !=
        // null test uses Unity's null check, which is false once the object is destroyed.
        if (IsLinkSymbol)
        {
            m_LinkSymbol._state.ToggleObject(state, color);
        } else if(this != null){            
            _state.ToggleObject(state, color);        
        }
    }

    public void SetSymbolState(SymbolState.eState state)
    {       
        SetState(state, Color.white);
    }

    public void WinEventBegin(Color color)
    {
        SetState(SymbolState.eState.win, color);
    }

    public void WinEventEnd()
    {
        SetSymbolState(SymbolState.eState.normal);
    }

    public void SetLinkSymbol(Symbol link)
    {
        m_LinkSymbol = link;
        // Hides this cell so only the head of the tall symbol is drawn.
        this.gameObject.SetActive(false);
    }

    void OnCompleteSpinEvent()
    {
        IsTweenEvent = false;
    }

    public void SpinEventEnd()
    {
        // Set before tweening so DoMove and IsStopedSymbol wait until OnCompleteSpinEvent clears
        // it.
        IsTweenEvent = true;       

        // 테트리스 모드  
        if (SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.TetrisMode)
        {
            // Tetris mode punches 0.1 units along the move direction over 0.5 s.
            float offsetDown = 0.1f;
            float speed = 0.5f;
            if (UI_SlotFrame.BOX(LINE_X).m_moveDir == ReelBox.eMOVE_DIR.down)
            {
                _transform.DOPunchPosition(new Vector3(0f, -offsetDown, 0f), speed, 10, 1f, false).OnComplete(OnCompleteSpinEvent);
            }
            else
            {
                _transform.DOPunchPosition(new Vector3(0f, offsetDown , 0f), speed, 10, 1f, false).OnComplete(OnCompleteSpinEvent);
            }
        }
        // 일반 슬롯
        else
        {
            // Overshoots by 20% of the row spacing, then returns to rest, each half taking half of
            // StopTweenTimer. E.g. SpacingY 100 and timer 0.4 move 20 past rest in 0.2 s, then
            // back in 0.2 s after a 0.2 s delay.
            float pixel = UI_SlotFrame.BOX(LINE_X).SpacingY * 0.2f;
            float speed = SlotDefine.Instance.StopTweenTimer * 0.5f;
            if (UI_SlotFrame.BOX(LINE_X).m_moveDir == ReelBox.eMOVE_DIR.down)
            {
                _transform.DOLocalMoveY(_position.y - pixel, speed, false).SetEase(SlotDefine.Instance.StopTweenBegin);
                _transform.DOLocalMoveY(_position.y, speed, false).SetEase(SlotDefine.Instance.StopTweenEnd).SetDelay(speed).OnComplete(OnCompleteSpinEvent);
            }
            else
            {
                _transform.DOLocalMoveY(_position.y + pixel, speed, false).SetEase(SlotDefine.Instance.StopTweenBegin);
                _transform.DOLocalMoveY(_position.y, speed, false).SetEase(SlotDefine.Instance.StopTweenEnd).SetDelay(speed).OnComplete(OnCompleteSpinEvent);
            }
        }
    }

    /// <summary>
    /// Per-frame step toward targetY. It returns while the bounce runs or when already resting at
    /// targetY, and otherwise re-stamps the cell through StopLine.
    /// </summary>
    public void DoMove(float targetY, int x, int y, float speed, float accelTimer)
    {
        if (IsTweenEvent == true)
            return;

        if (oldPositionY == targetY && IsPreStopedSymbol == true)
            return;       

        // new Stop line
        StopLine(x,y);

        if (SlotDefine.DebugFastMode == true)
        {
            _position = new Vector3(_position.x, targetY, _position.z);
            oldPositionY = _position.y;
            _transform.localPosition = _position;
            return;
        }

        float newPos = _position.y;
        float acceler = 0.0f;

        // Ramps the step up from zero: m_accelerator grows by deltaTime / accelTimer and Lerp
        // clamps it at full speed after accelTimer seconds. E.g. accelTimer 0.5 at 60 fps adds
        // about 0.033 per frame.
        if (accelTimer > 0.0f)
        {
            float factor = 1.0f / accelTimer;
            m_accelerator += Time.deltaTime * factor; 
            acceler = Mathf.Lerp(0f, Time.deltaTime * speed, m_accelerator);                        
        }
        else
        {
            acceler = Time.deltaTime * speed;
        }

        // Clamping lands the symbol exactly on targetY, which lets the equality check below detect
        // the stop.
        if (UI_SlotFrame.BOX(x).m_moveDir == ReelBox.eMOVE_DIR.down)
        {
            newPos -= acceler;
            if (newPos < targetY)
                newPos = targetY;
        }
        else
        {
            newPos += acceler;
            if (newPos > targetY)
                newPos = targetY;
        }

        oldPositionY = _position.y;
        _position = new Vector3(_position.x, newPos, _position.z); 
        _transform.localPosition = _position;
        
        // No movement on this step means the previous step arrived, so DoStop fires one call after
        // arrival.
        if (oldPositionY == _position.y)
        {
            DoStop();
            return;
        } 
    }

    void DoStop()
    {
        // Only visible result cells switch to the stop state.
        if (IsResultSymbol == true)
            SetSymbolState(SymbolState.eState.stop);

        // Resetting the ramp makes the next spin start from zero speed.
        m_accelerator = 0.0f;

        SpinEventEnd();

        
        // Linked cells are skipped, so a tall scatter adds one to the reel's scatter count and
        // shakes the camera once.
        if (IsResultSymbol == true && GetSymbolType == SymbolInfo.TYPE.scatter
        && IsLinkSymbol == false )
        {
            Slot.Reel.m_Count_Scatter++;
            Gokit.Singleton<PlayCameraCtrl>.Instance.DoPunchCamera(0.2f, 0.1f, 0.0f);
            if (Gokit.Singleton<iAudio>.Instance != null )
            {
                AudioController.Play("reel_stop_scatter");
            }
        }        
    }
}
