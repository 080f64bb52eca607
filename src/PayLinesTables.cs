/*
 * Stores one pay line as a list of row indices, one per column, keyed by an integer id in a JSON
 * dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class PayLinesTables : JsonTable_DataPaths<Dictionary<int, PayLinesTables>>
{
	public List<int> columns = new List<int>();

	/// <summary>
	/// Returns the row for column x, or logs an error and returns -1 when x falls outside the list.
	/// </summary>
	public int y ( int x )
	{
		if ( x < 0 || x >= columns.Count )
		{
			Debug.LogErrorFormat("Out of Bound - {0}", x);
			return -1;
		}
		return columns[x];
	}
	
	public int count { get { return columns.Count; } }
	
	public override void CreateJsonFile(string path)
	{
		Dictionary<int, PayLinesTables> datas = new Dictionary<int, PayLinesTables>();
		
		PayLinesTables data = new PayLinesTables();
		data.columns.Add(1);
		data.columns.Add(1);
		data.columns.Add(1);
		
		datas.Add(0, data);
		
		JsonTable<Dictionary<int, PayLinesTables>>.SaveStreamPath( datas, path );
	}
}
