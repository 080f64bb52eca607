/*
 * Creates the row of reels under this transform and drives them as a group: building them from the
 * active frame boxes, shifting the row by one, starting spins, snapping, freezing and waiting for
 * stops. Each reel is made from the prefab, takes its list position as its index and is placed
 * relative to a frame box. After the list changes, every reel is re-initialised with its new
 * position and moved. DoSpinAll first clears the snap flag and scatter count, which DoSnap and
 * IsWaitingScatter read. The coroutines poll reel state once per frame until the reels report
 * stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Description :: 릴매니저
/// </summary>
public class ReelManager : MonoBehaviour
{
    public GameObject prefabReel;
    public int m_Count_Scatter = 0; // 스캐터 심볼의 개수
    private List<Reel> m_Reels = new List<Reel>();
    public List<Reel> Reels { get { return m_Reels; } }
    /// <summary>
    /// Returns null for an out-of-range index instead of throwing.
    /// </summary>
    public Reel GetReel(int x)
    {
        if (x < 0 || x >= m_Reels.Count)
        {
            return null;
        }
        return m_Reels[x];
    }
    public int TotalCountReel { get { return m_Reels.Count; } } // 릴 개수
    /// <summary>
    /// Always false in CutReel and Tetris modes. Otherwise true from two scatters up, so a count of
    /// 1 gives false and 2 gives true.
    /// </summary>
    public bool IsWaitingScatter    // 스캐터 대기 여부
    {
        get
        {
            if (SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.CutReel || SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.TetrisMode )
            {
                return false;
            }
            return m_Count_Scatter >= 2;
        }
    }

    /// <summary>
    /// The new index equals the current count, so the reel is always appended at the end. With
    /// bFirst, index 2 is placed at box 2's x plus three spacings. Otherwise it goes one spacing
    /// right of the last box.
    /// </summary>
    public void AddReel(bool bFirst)
    {
        GameObject go = GameObject.Instantiate(prefabReel);
        go.transform.parent = this.transform;
        Reel newReel = go.GetComponent<Reel>();
        int newIdx = m_Reels.Count;
        newReel.m_ReelIndex = newIdx;

        if (bFirst)
        {
            Vector3 oldPos = UI_SlotFrame.BOX(newIdx).ReelBoxPositon;
            newReel.transform.position = new Vector3(oldPos.x + UI_SlotFrame.REEL_SPACING() * (newIdx + 1), 0, 0);
        }
        else
        {
            Vector3 oldPos = UI_SlotFrame.LAST_BOX().ReelBoxPositon;
            newReel.transform.position = new Vector3(oldPos.x + UI_SlotFrame.REEL_SPACING(), 0, 0);
        }

        newReel.FirstAddSymbol(newIdx, false);
        m_Reels.Add(newReel);
    }
    /// <summary>
    /// True when there are no reels (null or empty), so callers bail out on true.
    /// </summary>
    private bool isEmptyReel { get { return (m_Reels == null || m_Reels.Count == 0); } }
    /// <summary>
    /// Drops the leftmost reel and appends a new one. The loop then renumbers every reel by list
    /// position, so with five reels the old index 1 becomes 0. If the first entry is null or has no
    /// object, nothing is removed but a reel is still added.
    /// </summary>
    public void ShiftReel()
    {
        if (isEmptyReel == true)
            return;
        Reel firstReel = m_Reels[0];
        if (firstReel != null && firstReel.gameObject != null)
        {
            GameObject.Destroy(firstReel.gameObject);
            m_Reels.Remove(firstReel);
        }
        AddReel(false);
        for (int i = 0; i < m_Reels.Count; i++)
        {
            m_Reels[i].Init(this.transform, i);
            m_Reels[i].DoMoveReel();
        }
    }

    /// <summary>
    /// Runs only while the list is empty, so repeated calls do not duplicate reels. Inactive boxes
    /// get no reel.
    /// </summary>
    public void Init()
    {
        {
            if (m_Reels.Count > 0)
                return;
            for (int i = 0; i < UI_SlotFrame.COUNT_BOX(); i++)
            {
                if (UI_SlotFrame.BOX(i).gameObject.activeSelf)
                    AddReel(true);
            }
            for (int i = 0; i < m_Reels.Count; i++)
            {
                m_Reels[i].Init(this.transform, i);
                m_Reels[i].DoMoveReel();
            }
        }
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.R))
        {
            ShiftReel();
        }
    }

    bool bSnap = false;
    private void ResetReelManager()
    {
        bSnap = false;
        m_Count_Scatter = 0;
        for (int i = 0; i < TotalCountReel; i++)
        {
            m_Reels[i].ResetReel();
        }
    }

    public Reel NextReel(int idx)
    {
        if (idx >= m_Reels.Count - 1) return null;
        return m_Reels[idx + 1];
    }

    /// <summary>
    /// -1 means no freezing count has been recorded since the last time freezing ended.
    /// </summary>
    private int m_OldFreezingCount = -1;
    /// <summary>
    /// Ends freezing on every reel when the freezing count is unchanged since the previous call, or
    /// when all reels are freezing. For example, two freezing reels on two calls in a row end it.
    /// The coroutine never yields, so it finishes in one step.
    /// </summary>
    public IEnumerator FreezingMode()
    {
        int freezingCount = 0;
        for (int i = 0; i < TotalCountReel; i++)
        {
            if (m_Reels[i].CurState == Reel.ReelState.Freezing)
            {
                freezingCount++;
            }
        }
        if (m_OldFreezingCount == freezingCount || freezingCount >= m_Reels.Count)
        {
            for (int i = 0; i < TotalCountReel; i++)
            {
                m_Reels[i].EndFreezing();
            }
			m_OldFreezingCount = -1;
            yield break;
        }
        
        m_OldFreezingCount = freezingCount;
    }

    /// <summary>
    /// bSnap makes a second call return while a snap is pending. Needs at least one reel, because
    /// it reads m_Reels[0].
    /// </summary>
    public IEnumerator DoSnap()
    {
        if (bSnap == true)
            yield break;
        bSnap = true;

        Reel first = m_Reels[0];
        while (first.TrySnap == false)
        {
            yield return null;
        }
        for (int i = 0; i < TotalCountReel; i++)
        {
            m_Reels[i].Snap();
        }

        bSnap = false;
    }
    /// <summary>
    /// An empty list returns true.
    /// </summary>
    public bool IsStopAll()
    {
        bool bStopAll = true;
        for (int i = 0; i < TotalCountReel; i++)
        {
            Reel reel = m_Reels[i];
            if (!reel.IsStoped)
            {
                bStopAll = false;
            }
        }
        return bStopAll;
    }
    public Reel LastReel
    {
        get
        {
            if (m_Reels == null || m_Reels.Count == 0)
                return null;
            return m_Reels[m_Reels.Count - 1];
        }
    }

    /// <summary>
    /// Moves symbols at half SPIN_SPEED every frame until each reel reports all symbols stopped.
    /// </summary>
    public IEnumerator WaitingStopSymbol()
    {
        for (int i = 0; i < m_Reels.Count; i++)
        {
            m_Reels[i].BeginFillSymbols();
        }
        while (true)
        {
            bool bStopAll = true;
            for (int i = 0; i < m_Reels.Count; i++)
            {
                m_Reels[i].DoMoveSymbols((float)SlotDefine.Instance.SPIN_SPEED * 0.5f, 1f, false);
                if (!m_Reels[i].IsStopAll())
                {
                    bStopAll = false;
                }
            }
            if (bStopAll == true)
                break;

            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// Spins only reel x and keeps its box light on until that reel's state returns to Stop. In
    /// debug fast mode, the reel is refilled at once without spinning.
    /// </summary>
    public IEnumerator DoExtendModeSpin(int x, bool bFreeSpinMode, int remainSpinCount)
    {
        if (m_Reels == null || x < 0 || x >= m_Reels.Count)
        {
            UnityEngine.Debug.LogError("Faild DoExtendModeSpin null is m_Reel");
            yield break;
        }
        Reel reel = m_Reels[x];
        if (SlotDefine.DebugFastMode == true)
        {
            reel.FirstAddSymbol(x, false);
            yield break;
        }

        reel.CurRemainSpinCount = remainSpinCount;
        //스핀 시작
        if (reel.DoStartSpin(bFreeSpinMode, null) == false)
        {
            UnityEngine.Debug.LogError("Faild DoExtendModeSpin:DoStartSpin reel state is not stop");
            yield break;
        }
        UI_SlotFrame.BOX(x).SetLightFX(true);
        while (true)
        {
            if (reel.CurState == Reel.ReelState.Stop)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        UI_SlotFrame.BOX(x).SetLightFX(false);
    }

    /// <summary>
    /// Each wait is DelaySpinTime times i, so the delays add up. With a delay d, reels start at 0,
    /// d, 3d and 6d.
    /// </summary>
    public IEnumerator DoSpinAll(bool bFreeSpinMode, List<int> suppliedResult)
    {
        ResetReelManager();
        Reel first_spin = null;
        for (int i = 0; i < TotalCountReel; i++)
        {
            if (SlotDefine.Instance.DelaySpinTime > 0f)
                yield return new WaitForSeconds(SlotDefine.Instance.DelaySpinTime * (float)i);
            Reel reel = m_Reels[i];
            if(reel != null && reel.gameObject.activeSelf)
            {
                if( reel.DoStartSpin(bFreeSpinMode, suppliedResult) )
                        if (first_spin == null) first_spin = reel;
            }
        }

        if( first_spin == null)
        {
            yield break;
        }

        // Only the first reel that actually started takes the spin count from its own box. If no
        // reel started, the coroutine ends before this.
        first_spin.CurRemainSpinCount = UI_SlotFrame.BOX(first_spin.m_ReelIndex).SPIN_COUNT;
    }

    public void EndFreezingAll()
    {
        for (int i = 0; i < TotalCountReel; i++) {
            m_Reels[i].EndFreezing();
        }
    }
    /// <summary>
    /// Runs one freezing check, then stops the reel_more_spin and spin sounds if an iAudio
    /// singleton exists.
    /// </summary>
    public IEnumerator DoFreezingMode(bool bFreeSpinMode)
    {
        yield return FreezingMode();

        if (null != Gokit.Singleton<iAudio>.Instance)
        {
            if (AudioController.IsPlaying("reel_more_spin"))
                AudioController.Stop("reel_more_spin");
            if (AudioController.IsPlaying("spin"))
                AudioController.Stop("spin");
        }
    }
}
