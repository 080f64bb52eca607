/*
 * Shows the player's credits and animates rises. LateUpdate polls the save table every frame and
 * compares the value with the previous frame's. A rise starts a count-up from the old value to the
 * new one, and a drop is written at once. In debug fast mode the value is written directly, and at
 * or above MAX_CREDITS the text gets a max suffix.
 */
using Gokit;
using UnityEngine;

public class UI_Credits : UtilTimer
{
    public UILabel labelCredits;
    public float m_CountUpTimer = 1;

    ulong cur_credits;
    ulong old_credits;
    private System.Action<ulong> callback;

    void Start()
    {
        old_credits = cur_credits = JsonTable_SavePath<SaveSlotTable>.Instance.CurCredits;
        labelCredits.text = JsonTable_SavePath<SaveSlotTable>.Instance.CurCredits.ToString("#,##0");
    }

    public void OnButtonShop()
    {
        if (Gokit.Singleton<UI_Popup>.Instance != null)
        {
            Gokit.Singleton<UI_Popup>.Instance.OpenPopup(UI_Popup.PopupState.Shop);
        }
    }

    void SetLabelCredits(ulong result)
    {
        labelCredits.text = result.ToString("#,##0");
    }

    void UpdateCredits(ulong credits, ulong win)
    {
        if(win <= 0)
        {
            // 배팅시 감소된 크레딧이 이번 윈보다 많은 경우 크레딧 갱신하지 않는다.
            return;
        }

        // If a count is still running, the label jumps to the new start value before the new count
        // replaces the old one, so two counts never run together.
        if (IsCountUp == true)
        {
            labelCredits.text = credits.ToString("#,##0");
            StopCountUp();
        }
        
        callback = new System.Action<ulong>(SetLabelCredits);
        // Counts from the previous credits to previous plus win; 1,000 with a win of 250 counts
        // from 1,000 to 1,250.
        object[] args = new object[] { credits, credits + win, m_CountUpTimer, 0.0f, callback };
        StartCountUp(args);
    }

    void LateUpdate()
    {
        if (SlotDefine.DebugFastMode == true)
        {
            labelCredits.text = JsonTable_SavePath<SaveSlotTable>.Instance.CurCredits.ToString("#,##0");
        }
        else
        {
            old_credits = cur_credits;
            cur_credits = JsonTable_SavePath<SaveSlotTable>.Instance.CurCredits;

            // 현재 상황과 다르다면
            if (old_credits != cur_credits)
            {
                // 오버플로우 방지
                long subValue = (long)(cur_credits - old_credits);

                // The difference comes from unsigned subtraction cast to long, so a drop wraps to
                // a negative number: old 500 and new 300 give -200 and take the else branch.
                if (subValue > 0)
                {
                    UpdateCredits(old_credits, (ulong)subValue);
                }
                else
                {
                    labelCredits.text = JsonTable_SavePath<SaveSlotTable>.Instance.CurCredits.ToString("#,##0");
                }
            }
        }

        // 최대어치 초과시
        if (JsonTable_SavePath<SaveSlotTable>.Instance.CurCredits >= SlotDefine.MAX_CREDITS)
        {
            // Written last in the frame, so at the cap the suffix replaces the plain text set
            // above.
            labelCredits.text = JsonTable_SavePath<SaveSlotTable>.Instance.CurCredits.ToString("#,##0") + " max";
        }
    }
}
