/*
 * Describes one level row of a JSON level table whose bet list is read through derived properties.
 * The bet property also clamps the saved bet index into that list and writes the clamped value
 * back to the save slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;


public class LevelTables : JsonTable_DataPaths<List<LevelTables>>
{
	public string pay;		//지급자
	public int level;		//몇 레벨이니?
	public ulong exp;		//레벨업에 필요한 경험치
	public int reward;		//보상
	
	public List<ulong> bets;	//베팅 배열
    
    [JsonIgnoreAttribute]
    public ulong max_bet
    {
        get { return bets[max]; }
    }

    [JsonIgnoreAttribute]
    public int max
    {
        get
        {
            if (bets.Count == 0) return 0;

            return bets.Count-1;          
        }
    }

    [JsonIgnoreAttribute]   
    public ulong bet
    {
        get
		{
			// With three bets, a saved index of 5 becomes 2, and that value is stored so later
			// reads agree.
			int index = JsonTable_SavePath<SaveSlotTable>.Instance.BetIndex;
			if ( index < 0 )
				index = 0;
			else if ( index >= bets.Count )
				index = bets.Count-1;

			JsonTable_SavePath<SaveSlotTable>.Instance.BetIndex = index;

			return bets[index];
		}
    }

	public override void CreateJsonFile(string path)
	{
        LevelTables Table1= new LevelTables();
		Table1.pay = "A";
        Table1.level = 1;
		Table1.exp = 500;
		Table1.reward = 100000;
		Table1.bets = new List<ulong>();
		
		Table1.bets.Add(1000);
		Table1.bets.Add(2000);
		
		JsonTable<List<LevelTables>>.SaveStreamPath( new List<LevelTables>(){Table1}, path );
	}
}
