/*
 * Shop item data loaded as a dictionary from item id to entry. GetTable looks an id up and returns
 * null with an error log when the id is missing. CreateJsonFile writes a one-item sample:
 * ITEM_001, worth 1,000,000 credits.
 */
using UnityEngine;
using GoKit;
using System.Collections.Generic;

public class ShopTable : JsonTable_DataPath<Dictionary<string, ShopTable>>
{
    public string title;
    public ulong value;
    public string price;

    public static ShopTable GetTable(string id)
    {
        if (Instance.ContainsKey(id) == false)
        {
            Debug.LogError("Not Contain Key Table : " + id);
            return null;
        }

        return Instance[id];
    }

    public override void CreateJsonFile(string path)
    {
        Dictionary<string, ShopTable> table = new Dictionary<string, ShopTable>();
        ShopTable item = new ShopTable();
        item.value = 1000000;
        // While EasyADS exists, an empty price makes Popup_Shop_Content's buy button do nothing.
        item.price = string.Empty;

        table.Add("ITEM_001", item);

        JsonTable<Dictionary<string, ShopTable>>.SaveStreamPath(table, path);
    }
}
