using UnityEngine;
using GoKit;

/// <summary>
/// 화면 바탕에 하나 통으로 적용.
/// 슬롯머신 화면들.(가운데 나오는 슬롯머신씬들)
/// </summary>
public class UI_Menu_Content : MonoBehaviour 
{
    public SlotManager.SelectSlotID m_SlotID;
    public GameObject m_goLock;
    public UILabel m_labelTitle;
    public UILabel m_labelLevel;
    /// <summary>
    /// Stages start locked until UnLockWorld runs; LockWorld locks them again.
    /// </summary>
    public bool m_bLock = true;

	public void LockWorld (int level) 
    {
        m_bLock = true;
        m_labelLevel.text = "Level " + level;
        m_goLock.SetActive (true);
	}

    public void UnLockWorld()
    {
        m_bLock = false;
        m_goLock.SetActive(false);
        m_labelLevel.text = "OPEN";
    }

    public void SetTitle(string title)
    {
        if( null != m_labelTitle)
        {
            m_labelTitle.text = title;
        }

    }

	/// <summary>
	/// 슬롯머신 각 이미지 버튼.
	/// </summary>
	public void OnClick()
	{
        // A locked stage logs the attempt and shows a message without changing scene.
        if (m_bLock)
        {
            EasyADS.AnalyticsMsg("[Warning] Lock World - " + m_SlotID);
            GoMessageBoxNGUI.Instance.Open(GoMessageBoxNGUI.ButtonType.OK, "Lock World",null);
            return;
        }

        SlotManager.SelectSlot(m_SlotID);
        if(null != Gokit.Singleton<Gokit.GoScene>.Instance)
        {
            Gokit.Singleton<Gokit.GoScene>.Instance.gotoScene(SceneList.play);
        }
    }
}
