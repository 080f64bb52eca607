using UnityEngine;
using DG.Tweening;

/// <summary>
/// 더블업 화면씬에서 사용될 검정색배경 이펙트
/// 게임화면에서 흰색배경이 깜빡이는 효과이다.
/// <- 서브게임 HUD ->
/// </summary>
public class UI_SlotFrame_WinBlack : Gokit.Singleton<UI_SlotFrame_WinBlack>
{
    public GameObject m_goRoot;

	void Awake()
	{
	}

	// Use this for initialization
	void Start ()
    {
        TurnOff();
	}

    public void TurnOn()
    {
		m_goRoot.SetActive(true);
		SpriteRenderer renderer = m_goRoot.GetComponent<SpriteRenderer> ();
		if (null != renderer) 
		{
			// With From, the sprite starts as transparent white and fades to its own colour over
			// 0.2 seconds.
			renderer.DOColor (new Color32 (255, 255, 255, 0), 0.2f).From();
		}
	}

    public void TurnOff()
    {
        m_goRoot.SetActive(false);
    }
}
