/*
 * Sets the top info label, prefixed in developer mode with the current paytable name in brackets.
 */
using UnityEngine;

/// <summary>
/// UI 상단의 Label에 관한 관리 기능.
/// </summary>
public class UI_LabelInfo : Gokit.Singleton<UI_LabelInfo>
{
    public UILabel labelInfo;
    TypewriterEffect labelInfoFX;

    void Awake()
    {
        labelInfoFX = labelInfo.gameObject.GetComponent<TypewriterEffect>();
    }

    public void SetLabelInfo(string text, bool bEffect = false)
    {
        string show_text = string.Empty;

        if (main.UsingDevMode) 
        {
            show_text = "[";
            show_text += Gokit.Singleton<Slot>.Instance.CurPayTableName();
            show_text += "] ";
        }
        show_text += text;
        
        // Finishing the running effect, swapping the text and resetting it restarts the typing
        // from the first character of the new text.
        if (bEffect)
        {
            labelInfoFX.Finish();
            labelInfo.text = show_text;
            labelInfoFX.ResetToBeginning();
        }
        else
        {
            labelInfo.text = show_text;
        }
    }
}
