/*
 * Does the same count-up as the normal win popup, but for free-spin totals and with its own static
 * total. In debug fast mode it writes the final total at once instead of counting.
 */
using UnityEngine;

public class Popup_Win_FreeSpin : UtilTimer
{
    public UILabel labelWin;
    public static ulong s_total_win = 0;

    private System.Action<ulong> callback;

    void SetLabelCredits(ulong result)
    {
        labelWin.text = result.ToString("#,##0");
    }

    public void OnEnable()
    {
        if (JsonTable_SavePath<SaveSlotTable>.Instance == null)
            return;

        if (SlotDefine.DebugFastMode == true)
        {
            SetLabelCredits(s_total_win);
        }
        else
        {
            callback = new System.Action<ulong>(SetLabelCredits);
            // Holds start 0, target s_total_win, two floats and the label setter. UI_Credits puts
            // its m_CountUpTimer in the third slot.
            object[] args = new object[] { 0ul, s_total_win, 3f, 0f, callback };
            StopCountUp();
            StartCountUp(args);
        }
    }
}
