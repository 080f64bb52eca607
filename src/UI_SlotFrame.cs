/*
 * Builds the slot frame from prefabs and gives static access to its reel boxes through the
 * ReelBoxManager created in Init. The static helpers read the singleton instance, so they need
 * Init to have run with a reel box prefab. A free-spin background, when given, is shown or hidden
 * by SetFreeSpinMode and SetNormalMode.
 */
using UnityEngine;
using Gokit;

/// <summary>
/// 슬롯머신화면의 슬롯 프레임(3x5).(배경이미지 중 일부)
/// </summary>
public class UI_SlotFrame : Singleton<UI_SlotFrame>
{
    [HideInInspector]
    public ReelBoxManager m_BoxManager;

	public static ReelBox BOX(int x)
	{
		return Singleton<UI_SlotFrame>.Instance.m_BoxManager.GetBox (x);
	}

	public static int COUNT_BOX()
	{
		return Singleton<UI_SlotFrame>.Instance.m_BoxManager.Count;
	}

	public static ReelBox LAST_BOX()
	{
		return Singleton<UI_SlotFrame>.Instance.m_BoxManager.GetLastBox();
	}

	/// <summary>
	/// Gives the x distance between the first two boxes, so boxes at 1.5 and 3.0 give 1.5; with
	/// fewer than two boxes it is 0.
	/// </summary>
	public static float REEL_SPACING()
	{
		if (Singleton<UI_SlotFrame>.Instance.m_BoxManager.Count >= 2)
		{
			float x1 = BOX (0).ReelBoxPositon.x;
			float x2 = BOX (1).ReelBoxPositon.x;
			return Mathf.Abs (x1 - x2);
		}
		return 0f;
	}

	public void Init(GameObject prefabReelBox, GameObject prefabSlotBG_Thema, GameObject prefabSlotBG_FreeSpin)
	{
        // reelbox init
        if (prefabReelBox != null)
        {
            m_BoxManager = GameObject.Instantiate(prefabReelBox, transform, false).GetComponent<ReelBoxManager>();
        }

        // slotframe bg init
        if (prefabSlotBG_Thema != null)
        {
            GameObject.Instantiate(prefabSlotBG_Thema, transform, false);
        }

        // slotframe+reelbox bg init
        if (prefabSlotBG_FreeSpin != null)
        {
            freespin_mode = GameObject.Instantiate(prefabSlotBG_FreeSpin, transform, false);
        }

        // Init ends in normal mode, so the free-spin background is created hidden.
        SetNormalMode();
    }

    private GameObject freespin_mode;

    public void SetNormalMode()
    {
        if (freespin_mode)
        {
            freespin_mode.SetActive(false);
        }
    }

    public void SetFreeSpinMode()
    {
        if (freespin_mode)
        {
            freespin_mode.SetActive(true);
        }
    }
}
