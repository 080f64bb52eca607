/*
 * One buyable item in the shop. Popup_Shop sets its amount and price from ShopTable. Pressing buy
 * either goes through the in-app purchase call or, with no EasyADS instance, grants the credits
 * directly. A granted purchase adds m_value credits, saves, swaps the shop for the result popup
 * and hands that popup the amount through a static field.
 */
using Gokit;
using UnityEngine;

public class Popup_Shop_Content : MonoBehaviour
{
    public string m_id;
    public UILabel m_label_value;
    public UILabel m_label_price;
    public ulong m_value;
    public string m_price = string.Empty;

    public void SetPrice(string price)
    {
        m_price = price;
        m_label_price.text = m_price;
    }

    public void SetValue(ulong value)
    {
        m_value = value;
        m_label_value.text = m_value.ToString("#,##0");
    }

    public void OnButtonBuy()
    {
        if (EasyADS.Instance != null)
        {
            // 인앱 구매
            if (string.IsNullOrEmpty(m_price) == false)
            {
                // This call is reached only with a non-empty price; with EasyADS present, an empty
                // price makes the press do nothing. The sample entry in ShopTable has an empty
                // price.
                EasyADS.Instance.DoPurchase(m_id, (result) => {
                    if (result)
                        ComplutePurchase();
                    else
                        FailedPurchase();
                });
            }
        }
        else
        {
            ComplutePurchase();
        }
    }

    void FailedPurchase()
    {
    }

    void ComplutePurchase()
    {
        // 크레딧 증가
        JsonTable_SavePath<SaveSlotTable>.Instance.IncreaseCredits(m_value);
        if (JsonTable_SavePath<SaveSlotTable>.Instance != null)
            JsonTable_SavePath<SaveSlotTable>.Instance.SaveTable();

        Singleton<UI_Popup>.Instance.ClosePopup();

        // 결과출력
        Popup_Shop_Result.m_result = m_value;
        // Popup_Shop_Result reads m_result in OnEnable, so the value must be set before this call
        // opens it.
        Singleton<UI_Popup>.Instance.OpenPopup(UI_Popup.PopupState.Shop_Result);
    }
}
