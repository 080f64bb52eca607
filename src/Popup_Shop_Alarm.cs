/*
 * Button handler that opens the shop popup, and does nothing when UI_Popup is absent.
 */
using Gokit;
using UnityEngine;

public class Popup_Shop_Alarm : MonoBehaviour
{ 
    public void OnButtonShop()
    {
        if (UI_Popup.Instance != null)
        {
            UI_Popup.Instance.OpenPopup(UI_Popup.PopupState.Shop);
        }
    }
}
