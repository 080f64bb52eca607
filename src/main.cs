/*
 * Acts as the app's root scene controller. Awake applies one-time display settings. Start restores
 * the dev-mode flag, sets the sound state, and opens the play scene when no spins are recorded
 * yet, or the menu otherwise. Scene-load callbacks drive ads, the banner, analytics and saving,
 * while Update maps the back keys to closing a popup, quitting or returning to the lobby. Dev
 * mode, kept in PlayerPrefs as a bool string, suppresses ads and the banner and shows a version
 * label.
 */
using UnityEngine;
using Gokit;


public class main : Gokit.GoScene
{
    public static bool UsingDevMode = false;

    /// <summary>
    /// Stores the flag as the text of bool.ToString, which LoadDevMode compares against
    /// bool.TrueString.
    /// </summary>
    public static void ToggleDevMode()
    {
        UsingDevMode = !UsingDevMode;
        PlayerPrefs.SetString("UsingDevMode", UsingDevMode.ToString());
    }

    /// <summary>
    /// A missing key or any value other than the true string leaves dev mode off.
    /// </summary>
    public static void LoadDevMode()
    {
        UsingDevMode = false;
        if ( PlayerPrefs.HasKey("UsingDevMode") && PlayerPrefs.GetString("UsingDevMode").Equals(bool.TrueString) )
        {
            UsingDevMode = true;
        }
    }

    public override void OnChangeLevelStart( string sceneName )
    {
        if (null != Gokit.Singleton<iAudio>.Instance)
        {
            AudioController.StopAll();
        }
    }

    /// <summary>
    /// Nothing is shown without an ads instance, in dev mode, or while the current level is 3 or
    /// lower; video chooses a video ad over an interstitial.
    /// </summary>
    public static void ShowAdsPage( bool video )
    {
        if ( null == EasyADS.Instance )
        {
            return;
        }

        if ( UsingDevMode )
        {
            return;
        }

        if (JsonTable_SavePath<SaveSlotTable>.Instance.CurLevel <= 3)
        {
            return;
        }

        Debug.LogWarning("ShowAdsPage");
        if ( video )    EasyADS.Instance.ShowVideoADS(null);
        else            EasyADS.Instance.ShowInterstitial();
    }

    public override void OnAddLevelWasLoaded( string sceneName )
    {
        // Leaving play for the menu shows a video ad, subject to the same limits as ShowAdsPage.
        if ( oldScene == SceneList.play && sceneName == SceneList.menu.Value )
        {
            ShowAdsPage(true);
        }

        if (!UsingDevMode)
        {
            if ( sceneName == SceneList.play.Value )
            {
                if ( null != EasyADS.Instance )    EasyADS.Instance.ShowBanner();
            }
            else if ( sceneName == SceneList.menu.Value )
            {
                if ( null != EasyADS.Instance )    EasyADS.Instance.HideBanner();
            }
        }

        // Saving is skipped on the first load, when there is no previous scene.
        if( oldScene != SceneList.None && null != JsonTable_SavePath<SaveSlotTable>.Instance )
        {
            JsonTable_SavePath<SaveSlotTable>.Instance.SaveTable();
        }

        if ( sceneName == SceneList.play.Value && null != EasyADS.Instance )
        {
            EasyADS.AnalyticsScreen(SlotManager.s_select_slotID.ToString());
        }
    }

	/// <summary>
	/// Guards SetEnvironment so the resolution and frame-rate settings are applied once, even if
	/// Awake runs again.
	/// </summary>
	static bool is_set_environment = false;

	public static void SetEnvironment()
	{
		if(is_set_environment)	return;
		is_set_environment = true;

		Debug.unityLogger.logEnabled = true;

		Screen.SetResolution(720, 1280, true);

		// V-synch -------------------------------------
		// 60fps cap
		QualitySettings.vSyncCount = 0; // VSyncCount = 0 if you want to use targetFramerate
		Application.targetFrameRate = 60;
	}

    public override void Awake()
    {
		SetEnvironment();

        base.Awake();
    }

    void Start()
    {
        LoadDevMode();

        InitStyles();

        if(null != Gokit.Singleton<iAudio>.Instance)
        {
            Gokit.Singleton<iAudio>.Instance.SetActiveSound(Popup_Option.s_bSoundON);
        }

        if(JsonTable_SavePath<SaveSlotTable>.Instance.TotalSpinCount == 0)
        {
            this.gotoScene(SceneList.play);
        }
        else
        {
            this.gotoScene(SceneList.menu);
        }
    }

    public static void RestartScene(bool bSkipMenu)
    {
        if ( null != Gokit.Singleton<GoScene>.Instance )
        {
            Gokit.Singleton<GoScene>.Instance.restartScene();
        }
    }

    public static void ExitGame()
    {
        Gokit.SingletonLauncher< GoKit.GoMessageBoxNGUI >.Instance.Open( GoKit.GoMessageBoxNGUI.ButtonType.OKCancel, "Quit?", (clickresult) =>
        {
            if (clickresult == GoKit.GoMessageBoxNGUI.ClickResult.OK)
            {
                Application.Quit();
            }
        });
    }

    /// <summary>
    /// Confirming with OK goes to the menu scene; Cancel leaves the player where they are.
    /// </summary>
    public static void openLevel()
    {
        Gokit.SingletonLauncher<GoKit.GoMessageBoxNGUI>.Instance.Open(GoKit.GoMessageBoxNGUI.ButtonType.OKCancel, "A New Game Unlocked! Play Now?", (r) =>
        {
            if( r == GoKit.GoMessageBoxNGUI.ClickResult.OK )
            {
                Gokit.Singleton<GoScene>.Instance.gotoScene( SceneList.menu );
            }
        });
    }
    
    public static void gotoLobby()
    {
        Gokit.SingletonLauncher< GoKit.GoMessageBoxNGUI >.Instance.Open( GoKit.GoMessageBoxNGUI.ButtonType.OKCancel, "go to the lobby?", (clickresult) =>
        {
            if( clickresult == GoKit.GoMessageBoxNGUI.ClickResult.OK )
            {
                Gokit.Singleton<GoScene>.Instance.gotoScene( SceneList.menu );
            }
        });
    }

    /// <summary>
    /// Back keys are ignored while the wheel game exists. Otherwise an open popup is closed first;
    /// failing that, the menu asks to quit and any other scene asks to return to the lobby.
    /// </summary>
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            if ( null != Gokit.Singleton<UI_WheelGame>.Instance )  return;

            if ( null != Gokit.Singleton<UI_Popup>.Instance && Gokit.Singleton<UI_Popup>.Instance.IsOpenPopup )
            {
                Gokit.Singleton<UI_Popup>.Instance.ClosePopup();
                return;
            }
            
            if( CurScene == SceneList.menu )
            {
                ExitGame();
            }
            else
            {
                gotoLobby();
            }
        }
    }
    
    GUIStyle style;
    
    void InitStyles()
    {
        style = new GUIStyle();
        style.normal.textColor = Color.white;
        style.fontSize = 16;
        style.fontStyle = FontStyle.BoldAndItalic;
        style.alignment = TextAnchor.UpperLeft;
        style.wordWrap = true;
    }
    
    /// <summary>
    /// While dev mode is on, the label is drawn at the top-left on each GUI pass, using the style
    /// built in Start.
    /// </summary>
    void OnGUI()
    {
        if(UsingDevMode)
        {
            float x = 0.0f;
            float y = 0.0f;
            GUI.Label(new Rect(x, y, Screen.width, 40.0f), "Developer Mode : " + Application.version, style);
        }
    }

    /// <summary>
    /// Saves the slot when this object is destroyed, in addition to the saves on scene loads.
    /// </summary>
    void OnDestroy()
    {
        if( null != JsonTable_SavePath<SaveSlotTable>.Instance )
        {
            JsonTable_SavePath<SaveSlotTable>.Instance.SaveTable();
        }
    }
}
