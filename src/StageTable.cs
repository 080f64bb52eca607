/*
 * Stage data loaded as a dictionary from id to entry, with lookup by id and a check of whether a
 * level opens a stage. CreateJsonFile writes one sample entry.
 */
using UnityEngine;
using GoKit;
using System.Collections.Generic;

public class StageTable : JsonTable_DataPath<Dictionary<string, StageTable>>
{
    public bool open;
    public int level;
    public string stageName;

    public static StageTable GetTable(string id)
    {
        if (Instance.ContainsKey(id) == false)
        {
            Debug.LogError("Not Contain Key Table : " + id);
            return null;
        }

        return Instance[id];
    }

    public static bool IsOpenNewGame(int level)
    {
        // Scans every entry because several stages may share a level, and returns true if any
        // entry at that level is open. The sample entry has level 10 with open left false, so
        // IsOpenNewGame(10) returns false for it. A level with no entry also returns false.
        foreach (var item in Instance)
        {
            if (Instance[item.Key].level == level)
            {
                if (Instance[item.Key].open == true)
                    return true;
            }
        }
        return false;
    }

    public override void CreateJsonFile(string path)
    {
        Dictionary<string, StageTable> table = new Dictionary<string, StageTable>();
        StageTable item = new StageTable();
        item.level = 10;
        item.stageName = "stage";

        table.Add("ITEM_001", item);

        JsonTable<Dictionary<string, StageTable>>.SaveStreamPath(table, path);
    }
}
