/*
 * Maps text ids to messages loaded from a JSON dictionary. Text returns the message for an id, or
 * an empty string when the id is absent, and CreateJsonFile writes a one-entry sample file.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class LocalizationTable : JsonTable_DataPath<Dictionary<string, LocalizationTable>>
{
	public string msg = string.Empty;
	
	public static string Text( string id )
	{
		if ( false == JsonTable_DataPath<Dictionary<string,LocalizationTable>>.Instance.ContainsKey(id))
		{
			return string.Empty;
		}

        return JsonTable_DataPath<Dictionary<string,LocalizationTable>>.Instance[id].msg;
	}

	public override void CreateJsonFile(string path)
	{
		Dictionary<string, LocalizationTable> tables = new Dictionary<string, LocalizationTable>();
	
		LocalizationTable table = new LocalizationTable();
		table.msg = "Playing50 lines - Good Luck!";
		tables.Add("INFO_001", table);

		JsonTable<Dictionary<string, LocalizationTable>>.SaveStreamPath( tables, path );
	}
}
