using UnityEngine;
#if UNITY_ADS
using UnityEngine.Advertisements;
#endif

/// <summary>
/// 플레이씬의 HUD
/// </summary>
public class UI_HUD : Gokit.Singleton<UI_HUD>
{
    public UILabel  labelLevel;
    public UISlider sliderLevel;

    public UILabel  labelBet;
    public UILabel  labelTotalCount;

    public GameObject goButton_WatchADS;

    #region Button: bottom left
    public void OnButtonSpinPress()
    {
        SlotManager.Instance.PressSpinButton();
    }

    public void OnButtonSpinRelease()
    {
        SlotManager.Instance.ReleaseSpinButton();
    }

    public void OnButtonPrevBet()
    {
        if (Gokit.Singleton<iAudio>.Instance != null )
        {
            AudioController.Play("bet_decrease");
        }
        LevelManager.Instance.OnButton_PrevBet();
    }

    public void OnButtonNextBet()
    {
        if (Gokit.Singleton<iAudio>.Instance != null)
        {
            AudioController.Play("bet_increase");
        }
        LevelManager.Instance.OnButton_NextBet();
    }

    public void OnButtonMaxBet()
    {
        if (Gokit.Singleton<iAudio>.Instance != null)
        {
            AudioController.Play("bet_increase");
        }
        LevelManager.Instance.OnButton_MaxBet();
    }

    public void OnButtonFreecoin()
    {
        UI_Popup.Instance.OpenPopup(UI_Popup.PopupState.WatchVideo);
    }
    #endregion

    #region Button: bottom right
    public void OnButtonSound()
    {
        Debug.Log("Sound");
    }

    public void OnButtonPayTable() 
    {
        UI_Popup.Instance.OpenPopup(UI_Popup.PopupState.payTable);
    }

    /// <summary>
    /// 랭킹버튼 -> 인증 실패시 false,
    /// </summary>
    /// <param name="bRet"></param>
    private void CallbackButtonRank(bool bRet)
    {
        GoKit.GoWaitingNGUI.EndLoading();
        if (!bRet)
        {
            Gokit.GoMessageBox.Show(Gokit.GoMessageBox.ButtonType.OK, "No connection!", null);
        }
    }

    public void OnButtonHome()
    {
        if (null != Gokit.Singleton<Gokit.GoScene>.Instance)
        {
            Gokit.Singleton<Gokit.GoScene>.Instance.gotoScene(SceneList.menu);
        }
    }

    // for dev
    public void OnDeveloperMode_Press()
    {
        if (main.UsingDevMode)
        {
            UI_Popup.Instance.OpenPopup(UI_Popup.PopupState.Debug);
        }
    }

    public void OnButtonOption()
    {
        if (main.UsingDevMode)
        {
            UI_Popup.Instance.OpenPopup(UI_Popup.PopupState.Debug);
        }
    }
    public void OnButtonRank()
    {
        GoKit.GoWaitingNGUI.BeginLoading();
        Debug.LogError("랭킹버튼누름");
        if (null != EasyADS.Instance)
        {
            EasyADS.Instance.UpdateRanking("Ranking", (long)JsonTable_SavePath<SaveSlotTable>.Instance.CurCredits, CallbackButtonRank);
        }
        else
        {
            GoKit.GoWaitingNGUI.EndLoading();
        }
    }

    public void OnButtonFacebook()
    {
        if (null != EasyADS.Instance)
        {
            EasyADS.Instance.PostScreenshot(EasyADS.SNS.facebook);
        }
    }

    public void OnButtonInstagram()
    {
        if (null != EasyADS.Instance)
        {
            EasyADS.Instance.PostScreenshot(EasyADS.SNS.instagram);
        }
    }

    public void OnButtonTwitter()
    {
        if (null != EasyADS.Instance)
        {
            EasyADS.Instance.PostScreenshot(EasyADS.SNS.twitter);
        }
    }

    public void OnButtonShare()
    {
        if (null != EasyADS.Instance)
        {
            EasyADS.Instance.PostText();
        }
    }
    #endregion

	// Update is called once per frame
	void LateUpdate()
    {
        if (null == Gokit.Singleton<Slot>.Instance || false == Gokit.Singleton<Slot>.Instance.IsReadyToSlotMachine)
        {
            return;
        }

        if (null != labelLevel)
        {
            labelLevel.text = JsonTable_SavePath<SaveSlotTable>.Instance.m_curLevel;
        }

        if (null != labelBet)
        {
            labelBet.text = LevelManager.Instance.totalBet.ToString("#,##0");
        }

        if (null != labelTotalCount)
        {
            labelTotalCount.text = JsonTable_SavePath<SaveSlotTable>.Instance.m_totalSpinCount;
        }
    }
}
