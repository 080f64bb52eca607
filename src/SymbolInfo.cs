/*
 * Serializable description of one symbol kind: identity, payout type, skill, height in cells, wild
 * multiplier, placement flags and sprite. Symbol reads it through its getters, and the copy
 * constructor duplicates every field.
 */
using UnityEngine;

[System.Serializable]
public class SymbolInfo
{
    public enum TYPE
    {
        basic = 0,
        scatter,
        bonus,
    }

    public enum SPIN_EVENT
    {
        none = 0,
        moreSpin,
    }

    public enum SymbolName
    {
        /// <summary>
        /// none (-1) is the default, for info not yet assigned a symbol.
        /// </summary>
        none        = -1,
        symbol_00   = 0,
        symbol_01   = 1,
        symbol_02   = 2,
        symbol_03   = 3,
        symbol_04   = 4,
        symbol_05   = 5,
        symbol_06   = 6,
        symbol_07   = 7,
        symbol_08   = 8,
        symbol_09   = 9, 
        symbol_scatter = 10,
        symbol_wild_small = 11,
        symbol_wild_big = 12,
        symbol_skill = 13,
        symbol_bonus = 14


    }

    /// <summary>
    /// Each value equals its multiplier; none is read as 1 by Symbol.GetWildPoint.
    /// </summary>
    public enum WILD_POINT
    {
        none    = 0,
        x1      = 1,
        x2      = 2,
        x3      = 3,
        x4      = 4,
        x5      = 5,
        x6      = 6,
        x7      = 7,
        x8      = 8,
        x10     = 10
    }

    
    public enum SKILL
    {
        none = 0,
        change_vertical,
        change_random,
        freezing,
        change_bomb,
        change_vertical_big,
    }

    /// <summary>
    /// The value equals the number of extra linked cells SymbolList hides below the head, e.g. h3
    /// (2) gives two.
    /// </summary>
    public enum Height
    {
        h1 = 0,
        h2,
        h3,
        h4,

    }

    public SymbolName m_symbol_name = SymbolName.none;
    public TYPE m_type = TYPE.basic;
    public SKILL m_skill = SKILL.none;
    public Height m_height = Height.h1;
    public string m_anygroup = string.Empty;
    public WILD_POINT m_wildPoint = WILD_POINT.none;
    public bool m_WildExpend = false;
    public bool m_FreezingReel = false;
    public bool m_OnlyOne = false;
    /// <summary>
    /// Defaults to true, unlike the other flags.
    /// </summary>
    public bool m_AllowWild = true;
    public bool m_ShowPayTable = true;

    public Sprite m_sprite = null;

    public SymbolInfo() { }

    /// <summary>
    /// Field-by-field copy; the Sprite is a reference, so both objects share it.
    /// </summary>
    public SymbolInfo(SymbolInfo toCopy)
    {
        this.m_symbol_name = toCopy.m_symbol_name;
        this.m_anygroup = toCopy.m_anygroup;
        this.m_type = toCopy.m_type;
        this.m_skill = toCopy.m_skill;
        this.m_height = toCopy.m_height;
        this.m_wildPoint = toCopy.m_wildPoint;
        this.m_WildExpend = toCopy.m_WildExpend;
        this.m_FreezingReel = toCopy.m_FreezingReel;
        this.m_OnlyOne = toCopy.m_OnlyOne;
        this.m_AllowWild = toCopy.m_AllowWild;
        this.m_ShowPayTable = toCopy.m_ShowPayTable;
        this.m_sprite = toCopy.m_sprite;
    }
}
