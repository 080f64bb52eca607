/*
 * Runs the daily bonus wheel. On start it disables NGUI message box events and slides the wheel
 * in. EndGame credits the reward, plays its effect, resets the daily bonus timer and cuts the
 * wheel scene.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

/// <summary>
/// 선물: 바퀴게임.
/// </summary>
public class UI_WheelGame : Gokit.Singleton<UI_WheelGame>
{
	public GameObject root;

	// 게임시간을 줄이기 위함.
	public bool UsingTween = true;
	public int TryCount = 1;

    // Use this for initialization
    void Start()
    {
        StartGame();
	}
	
    public void StartGame()
    {
        Gokit.GoMessageBox.ActiveEvent_NGUI(false);
		if (this.UsingTween) 
		{
			// From() makes the root start at y -600 and move to its placed position over two
			// seconds.
			this.root.transform.DOMoveY (-600.0f, 2.0f).From ();
		}
    }

	public void EndGame(int reward)
    {
        Gokit.GoMessageBox.ActiveEvent_NGUI(false);
		StartCoroutine (_EndGame (reward));
	}

	IEnumerator _EndGame (int reward)
	{
        Debug.LogWarning("Daily Bonus:" + reward);

        if (Gokit.Singleton<iAudio>.Instance != null)
        {
            AudioController.Play("daily_bonus");
        }
        // Credits are added before the one-second wait, so they do not depend on the rest of the
        // coroutine running.
        JsonTable_SavePath<SaveSlotTable>.Instance.IncreaseCredits((ulong)reward);
        yield return new WaitForSeconds(1.0f);
        if(null != FXManagerUI.Instance)
        {
            FXManagerUI.Instance.CreateFx((int)FXManagerUI.eType.FX_MegaWin, Vector3.zero, 4.0f);
            if (Gokit.Singleton<iAudio>.Instance != null)
            {
                AudioController.Play("coin_burst");
            }
        }
        yield return new WaitForSeconds(0.2f);
        // The daily bonus countdown is reset before message box events return and the wheel scene
        // is removed.
        JsonTable_SavePath<SaveSlotTable>.Instance.ResetTime_DailyBonusGame();

        Gokit.GoMessageBox.ActiveEvent_NGUI(true);
		if (null != Gokit.Singleton<Gokit.GoScene>.Instance) 
		{
			Gokit.Singleton<Gokit.GoScene>.Instance.CutScene(SceneList.wheel);
		}
    }
}
