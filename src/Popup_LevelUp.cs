/*
 * Fills the level-up popup each time it is enabled with the next level, the next level's maximum
 * bet and the reward. It does nothing while LevelManager is absent.
 */
using Gokit;
using UnityEngine;

public class Popup_LevelUp : MonoBehaviour
{
    public UILabel labelLevel;
    public UILabel labelMaxBet;
    public UILabel labelReward;

    public void OnEnable()
    {
        if (null == LevelManager.Instance) 
            return;

        // 레벨
        labelLevel.text = (JsonTable_SavePath<SaveSlotTable>.Instance.CurLevel + 1).ToString();
        // 최대벳
        ulong maxBet = LevelManager.Instance.NextLevel_MaxBet;
        // Thousands separators with a 0 placeholder: 1500000 shows as 1,500,000 and zero shows as
        // 0.
        labelMaxBet.text = maxBet.ToString("#,##0");
        // 보상금
        int reward = LevelManager.Instance.Reward;
        labelReward.text = reward.ToString("#,##0");
    }
}
