/*
 * A per-slot asset that holds the game mode, timings, text tables, prefabs, colours, reel
 * directions and symbol packs a slot reads. FindSymbolPack searches the m_Pack list of
 * Slot.resources and returns the first pack whose symbol name matches, or null when none does.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SymbolPack
{
	public SymbolInfo m_info;
	public GameObject m_prefab;
}

public class SlotResource : ScriptableObject
{
	public SlotDefine.GameMode m_GameMode;
	
	public float DelaySpinTime = 0;
	
	public bool UsingTutorialMode = false;
	
	public string m_bgm = string.Empty;
	public uint Spin_Speed = 14;

	public TextAsset m_LevelTable;
	public TextAsset	m_PayLinesTable;

	public GameObject	m_prefabReelBox;

	public TextAsset m_SuppliedTable;
	public TextAsset PayOutTable_First;
	public TextAsset PayOutTable_Second;

	public Color 		m_frameBGColor;
	public GameObject	m_prefabSlotBG_Thema;
	public GameObject	m_prefabSlotBG_FreeSpin;
	
	public GameObject	m_prefabWinBox;
    
    public ReelBox.eMOVE_DIR[] m_Dirs;
    public List<SymbolPack> m_Pack;
    
    public SymbolPack FindSymbolPack(SymbolInfo.SymbolName symbolName)
    {
    	return Slot.resources.m_Pack.Find(x=>x.m_info.m_symbol_name == symbolName);
    }

    

}
