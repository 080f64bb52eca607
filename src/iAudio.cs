/*
 * Wraps AudioController in a singleton. It reports whether music and sound effects are on, and it
 * switches global or per-category sound by setting the volume to either 0 or 1.
 */
using UnityEngine;
using Gokit;

public class iAudio : Singleton<iAudio>
{
    public bool IsActiveBGM
    {
        get
        {
            return AudioController.IsMusicEnabled();
        }
    }

    public bool IsActiveFX
    {
        get
        {
            return !AudioController.IsSoundMuted();
        }
    }

    //預設是整體聲音，開啟關閉音效檔常使用此函式
    //大於0是開啟
    /// <summary>
    /// 是否有聲音，沒有category,檢查是否有全局音量，有category 檢查某一分類
    /// </summary>
    public bool IsActiveSound(string category=null)
    {
        // Any non-zero volume counts as on, even a partial one such as 0.3.
        if (category != null)
        {
            return AudioController.GetCategoryVolume(category) != 0.0f;
        }
        return AudioController.GetGlobalVolume() != 0.0f;
    }

    /// <summary>
    /// 設定是否要聲音
    /// </summary>
    public void SetActiveSound(bool active,string category=null)
    {
        if (category != null)
        {
            if(active==false)
            {
                AudioController.SetCategoryVolume(category, 0.0f);
            }
            else{
                AudioController.SetCategoryVolume(category,1.0f);
            }
            return ;
        }

        if (active == false)
        {
            AudioController.SetGlobalVolume(0.0f);
        }
        else{
            AudioController.SetGlobalVolume(1.0f);
        }
    }

    public void ToggleSound(string category=null)
    {
        // Toggling from any non-zero volume sets it to 0, and toggling from 0 sets it to 1, so an
        // earlier partial level such as 0.5 is not restored.
        SetActiveSound(!IsActiveSound(category),category);
    }
}
