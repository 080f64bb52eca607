/*
 * Tracks whether the like button was ever pressed by the mere presence of a PlayerPrefs key; the
 * stored value is never read.
 */
using UnityEngine;

public class Popup_LikeUs : MonoBehaviour
{
    static string hashKey = "LikeUs";

    public static bool IsCompleteLikeUs()
    {
        return PlayerPrefs.HasKey(hashKey);
    }

    public void OnButtonLikeUs()
    {
        if (EasyADS.Instance != null)
            EasyADS.Instance.OpenUrl();

        // Written even when EasyADS is missing, so any press marks the popup as done.
        PlayerPrefs.SetString(hashKey, "true");
        Gokit.Singleton<UI_Popup>.Instance.ClosePopup();
    }
}
