/*
 * Shows the credits from the last purchase, read from a static field that the buying item sets
 * before it opens this popup.
 */
using UnityEngine;

public class Popup_Shop_Result : MonoBehaviour
{
    public static ulong m_result = 0;

    public UILabel labelResult;

    void OnEnable()
    {
        labelResult.text = m_result.ToString("#,##0");
    }
}
