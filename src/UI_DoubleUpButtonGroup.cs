using Gokit;
using UnityEngine;

// 버튼들을 관리합니다.
public class UI_DoubleUpButtonGroup : Singleton<UI_DoubleUpButtonGroup>
{
    public GameObject m_root;

    /// <summary>
    /// The group starts hidden until double-up is offered.
    /// </summary>
    void Start()
    {
        SetActiveButtonGrp(false);
    }

    // 액티브 조절
    public void SetActiveButtonGrp(bool bActive)
    {
        m_root.SetActive(bActive);
    }

    // 플레이 버튼을 호출을 할떄 선택코드를
    // Red 또는 Black을 선택하여 전달합니다.
    public void OnButtonBlack()
    {
        // The choice codes are 1 for black and 2 for red; the coroutine runs on this object, so
        // deactivating m_root's owner stops it.
        StartCoroutine(UI_DoubleUpMode.Instance.PlayGame(1));
    }

    public void OnButtonRed()
    {
        StartCoroutine(UI_DoubleUpMode.Instance.PlayGame(2));
    }
}
