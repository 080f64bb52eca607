/*
 * Each time the shop opens, reports a screen view and fills every content slot's amount and price
 * from ShopTable by the slot's id. An id missing from the table is logged by GetTable, and that
 * slot keeps its previous values.
 */
using UnityEngine;

public class Popup_Shop : MonoBehaviour
{
    public Popup_Shop_Content[] m_contents;

    void OnEnable()
    {
        Init();
    }

    void Init()
    {
        EasyADS.AnalyticsScreen("Popup_Shop");

        foreach (Popup_Shop_Content content in m_contents)
        {
            var item = ShopTable.GetTable(content.m_id);
            if (item != null)
            {
                content.SetValue(item.value);
                content.SetPrice(item.price);
            }
        }
    }
}
