/*
 * Drives the slot selection menu. On start it plays the menu music and sets each stage card's
 * title and lock state from StageTable and the saved level. Each frame it checks a five-second
 * press that toggles developer mode, shows the daily bonus countdown while no wheel game exists,
 * and adds the wheel scene once the daily bonus is due.
 */
using UnityEngine;
using Gokit;

/// <summary>
/// 슬롯머신 게임종류를 선택하는 시작화면.
/// </summary>
public class UI_Menu : MonoBehaviour 
{
    public UILabel m_remainTime;
    public UILabel m_labelLevel;
    UI_Menu_Content[] m_contents;
    float m_DevModeTimer = 0f;

	// Use this for initialization
	void Start () 
    {
        if (Gokit.Singleton<iAudio>.Instance != null)
        {
            AudioController.PlayMusic("BGM_MENU", 1f, 0f, 0f);
        }
        m_contents = GetComponentsInChildren<UI_Menu_Content>();
        ResetContentAll();
        m_labelLevel.text = JsonTable_SavePath<SaveSlotTable>.Instance.m_curLevel;
    }

    /// <summary>
    /// Lock상태를 풀었을 경우에 이용하는 함수.
    /// </summary>
    void ResetContentAll()
    {
        foreach(UI_Menu_Content content in m_contents)
        {
            // Cards left at the enum's default id are skipped, as are ids with no StageTable
            // entry.
            if (content.m_SlotID == default(SlotManager.SelectSlotID)) continue;
            
            StageTable table = StageTable.GetTable(content.m_SlotID.ToString());
            if (null == table) continue;

            content.SetTitle(table.stageName);

            // Developer mode unlocks every listed stage. Otherwise a stage opens when its table
            // marks it open and its level is at most the player's, as with a stage at level 5 and
            // a saved level of 7.
            if(main.UsingDevMode)
            {
                content.UnLockWorld();
            }
            else if (table.open && table.level <= JsonTable_SavePath<SaveSlotTable>.Instance.CurLevel)
            {
                content.UnLockWorld();
            }
            else
            {
                content.LockWorld(table.level);
            }
        }

    }

    public void PlayBonusGame()
    {
        // LateUpdate calls this every frame while the bonus is due; the UI_WheelGame check stops
        // the wheel scene from being added again once its instance exists.
        if (null != Singleton<GoScene>.Instance && null == Singleton<UI_WheelGame>.Instance)
        {
            StartCoroutine(Singleton<GoScene>.Instance.AddScene(SceneList.wheel));
        }
    }

    public void OnButtonFacebook ()
    {
        if (null != EasyADS.Instance)
        {
            EasyADS.Instance.PostScreenshot (EasyADS.SNS.facebook);
        }
    }

    public void OnButtonInstagram ()
    {
        if (null != EasyADS.Instance)
        {
            EasyADS.Instance.PostScreenshot (EasyADS.SNS.instagram);
        }
    }

    public void OnButtonTwitter ()
    {
        if (null != EasyADS.Instance)
        {
            EasyADS.Instance.PostScreenshot (EasyADS.SNS.twitter);
        }
    }

    public void OnButtonShare ()
    {
        if (null != EasyADS.Instance)
        {
            EasyADS.Instance.PostText ();
        }
    }

    // for dev
    public void OnDeveloperMode_Press()
    {
        // Only the first press of a hold sets the deadline five seconds ahead; a release resets it
        // to 0.
        if (0f == m_DevModeTimer)
        {
            m_DevModeTimer = Time.time + 5f;
        }
    }

    public void OnDeveloperMode_Release()
    {
        m_DevModeTimer = 0f;
    }

    void LateUpdate()
    {
        // When a hold outlasts the deadline, developer mode toggles once and the cards are locked
        // or unlocked again to match.
        if (m_DevModeTimer > 0f && Time.time > m_DevModeTimer)
        {
            main.ToggleDevMode();
            m_DevModeTimer = 0f;
            ResetContentAll();
        }

        if (null != m_remainTime)
        {
            if (null == Singleton<UI_WheelGame>.Instance)
            {
                m_remainTime.gameObject.SetActive(true);
                m_remainTime.text = JsonTable_SavePath<SaveSlotTable>.Instance.RemainTime_DailyBonusGame();
            }
            else
            {
                m_remainTime.gameObject.SetActive(false);
            }
        }

        if(JsonTable_SavePath<SaveSlotTable>.Instance.DailyBonusGame())
        {
            PlayBonusGame();
        }
    }
}
