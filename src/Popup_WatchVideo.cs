/*
 * Offers free credits for watching a video ad. The label shows the amount, the button closes the
 * popup and starts the ad, and the callback grants the credits for any result except Failed.
 */
using Gokit;
using GoKit;
using UnityEngine.Advertisements;
using UnityEngine;

public class Popup_WatchVideo : MonoBehaviour
{
    public UILabel label;

    void OnEnable()
    {
        if (SlotDefine.Instance != null)
        {
            // The "#,##" format has no 0 placeholder, so an amount of zero shows as an empty
            // label.
            label.text = SlotDefine.Instance.FREE_CREDITS.ToString("#,##");
        }
    }

    public void OnWatchVideo()
    {
        if (EasyADS.Instance == null)
            return;

        Singleton<UI_Popup>.Instance.ClosePopup();

        EasyADS.Instance.ShowVideoADS(ResultCallback);
    }

    void ResultCallback(ShowResult showresult)
    {
        switch (showresult)
        {
            case ShowResult.Failed:
                GoMessageBox.Show(GoMessageBox.ButtonType.OK, "Video ads are not showing up!");
                break;

            default:
                // Finished and Skipped both land here. Credits go straight through the CurCredits
                // setter, not IncreaseCredits, so no MAX_CREDITS clamp or save happens at this
                // point.
                JsonTable_SavePath<SaveSlotTable>.Instance.CurCredits += (ulong)SlotDefine.Instance.FREE_CREDITS;
                break;
        }
    }
}
