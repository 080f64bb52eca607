/*
 * Counts the win label up to the static total each time the popup is enabled, using UtilTimer. The
 * total is set elsewhere before the popup opens, and any count still running is stopped before a
 * new one starts.
 */
using UnityEngine;

public class Popup_Win : UtilTimer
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

        callback = new System.Action<ulong>(SetLabelCredits);
        object[] args = new object[]{0ul, s_total_win, 3f, 0f, callback};
        StopCountUp();
        StartCountUp(args);
    }
}
