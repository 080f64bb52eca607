/*
 * Holds one payout row from a JSON dictionary keyed by a string id: pay amounts plus separate
 * frequency lists for normal spins and free spins.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

public class PayOutTables : JsonTable_DataPaths<Dictionary<string, PayOutTables>>
{
	[HideInInspector]
	public string table_id = string.Empty;

	public List<int> 		pays				= new List<int>();
	public List<int> 		frequncy_normal		= new List<int>();
	public List<int>        frequncy_freespin   = new List<int>();
	public string			descript			= string.Empty;

	public int GetPays ( int i )
	{
		return pays[i];
	}

	/// <summary>
	/// Reads past the end of the list return 0 instead of throwing, so the frequency lists may be
	/// shorter than pays; there is no lower-bound check.
	/// </summary>
	public int GetFrequncy_Normal ( int x )
	{
		if ( x >= frequncy_normal.Count ) return 0;
		return frequncy_normal[x];
	}

	public int GetFrequncy_FreeSpin ( int x )
	{
		if ( x >= frequncy_freespin.Count ) return 0;
		return frequncy_freespin[x];
	}
	
	public override void CreateJsonFile(string path)
	{
		Dictionary<string, PayOutTables> datas = new Dictionary<string, PayOutTables>();
		
		PayOutTables data = new PayOutTables();
		data.pays.Add(1);
		data.pays.Add(1);
		data.pays.Add(1);
		
		data.frequncy_normal.Add(100);
		data.frequncy_freespin.Add(200);

		datas.Add( "Q", data );
		
		JsonTable<Dictionary<string, PayOutTables>>.SaveStreamPath( datas, path );
	}
}
