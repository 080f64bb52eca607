/*
 * Holds the symbols of one reel column in spawn order and decides what spawns next. FirstAddSymbol
 * refills the whole column. AddSymbol appends one symbol at the spawn position, taken from a
 * supplied result, a queued copy run or the generic generator. CutSymbol drops the front symbol
 * when it reaches the dead line. Every append goes through _AddSymbol, which places the symbol,
 * runs the only-one cooldown and links tall-symbol cells to their head.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SymbolList : MonoBehaviour
{
    /// <summary>
    /// Column used to look up this reel's ReelBox; GetLineToSymbol and AddCopySymbol need it set.
    /// </summary>
    public int m_ReelIndex = -1;

    List<Symbol> m_Symbols = new List<Symbol>();
    /// <summary>
    /// CopySymbol mode only: the next spawns repeat one name until this queue empties.
    /// </summary>
    Queue<SymbolInfo.SymbolName> copySymbols = new Queue<SymbolInfo.SymbolName>();

    private bool IsOnlyOneCount
    {
        // While positive, new generated symbols use the basic_type generator instead of the mode
        // generator.
        get
        {
            return m_nOnlyOneCount > 0;
        }
    }

    public void ResetSymbolList()
    {
        // Restarts at 0 the running index passed to GetSuppliedSymbol.
        m_SuppliedCount = 0;
    }

    /// <summary>
    /// Increments for each result-line symbol drawn from a supplied result.
    /// </summary>
    private int m_SuppliedCount = 0;
    /// <summary>
    /// Spawns left before the mode generator is used again after an only-one symbol.
    /// </summary>
    private int m_nOnlyOneCount = 0;

    public int SymbolCount
    {
        get { return m_Symbols.Count; }
    }

    public Symbol FirstSymbol
    {
        get
        {
            if (m_Symbols == null || m_Symbols.Count == 0)
                return null;
            return m_Symbols[0];
        }
    }
    public Symbol LastSymbol
    {
        get
        {
            if (m_Symbols == null || m_Symbols.Count == 0)
                return null;

            return m_Symbols[m_Symbols.Count - 1];
        }
    }

    public Symbol GetSymbol(int idx)
    {
        if (idx < 0 || idx >= m_Symbols.Count)
        {
            Debug.LogErrorFormat("Failed GetSymbol {0}", idx);
            return null;
        }
        return m_Symbols[idx];
    }

    public Symbol GetLineToSymbol(int line)
    {
        if (line < 0 || line >= m_Symbols.Count)
        {
            Debug.LogErrorFormat("Failed GetSymbol {0}", line);
            return null;
        }

        // Downward reels count rows from the end, e.g. with 6 symbols row 1 is index 4.
        if(UI_SlotFrame.BOX(this.m_ReelIndex).m_moveDir == ReelBox.eMOVE_DIR.down)
                return m_Symbols[m_Symbols.Count - 1 - line];
        
        else
                return m_Symbols[line];
    }

    public Symbol FindPaySymbol(int y)
    {
        // First symbol whose visible row is y; null when there is none.
        return m_Symbols.Find((Symbol s) => { return s.pay_y == y; });
    }

    public Symbol FindPayLinkSymbol(int y)
    {
        // A linked cell resolves to its head, so a tall symbol is returned as one object.
        Symbol s = m_Symbols.Find((Symbol ss) => { return ss.pay_y == y; });
        if (s != null && s.m_LinkSymbol != null)
            return s.m_LinkSymbol;
        return s;
    }

    public Symbol ChangeSymbol(Symbol target, SymbolInfo.SymbolName symbolName, bool bEffect)
    {
        // Returns null before changing anything when target is null, the pack is missing, target
        // is not in this list or creation fails. The replacement bypasses _AddSymbol, so it gets
        // no link or cooldown bookkeeping.
        if (target == null)
        {
            Debug.LogError("Faild ChangeSymbol:target is null");
            return null;
        }

        SymbolPack pack = Slot.resources.FindSymbolPack(symbolName);
        if (pack == null)
        {
            Debug.LogErrorFormat("Faild ChangeSymbol:FindSymbolPack - {0}", symbolName);
            return null;
        }

        int findIndex = m_Symbols.IndexOf(target);
        if (findIndex == -1)
        {
            Debug.LogError("Faild ChangeSymbol:IndexOf is -1");
            return null;
        }

        Symbol newSymbol = Slot.genericSymbol.CreateSymbol(target._transform.parent, -1, target._position, pack);
        if (newSymbol == null)
        {
            Debug.LogError("Faild ChangeSymbol:NewSymbol is null");
            return null;
        }

        // CopyLine keeps the already flipped row instead of flipping it again through StopLine.
        newSymbol.CopyLine(m_Symbols[findIndex].LINE_X, m_Symbols[findIndex].LINE_Y);
        m_Symbols[findIndex] = newSymbol;
        Slot.DestroySymbol(target, bEffect);

        return newSymbol;
    }

    public void ResetSymbolStateAll()
    {
        for (int i = 0; i < m_Symbols.Count; i++)
        {    
            // Walking by row still visits every index once in either direction.
            GetLineToSymbol(i).SetSymbolState(SymbolState.eState.normal);
        }
    }    

    public bool DestroySymbol(Symbol s)
    {
        if (s == null)
            return false;
                   
        Slot.genericSymbol.DestroySymbol(s);
        m_Symbols.Remove(s);
        return true;
    }

    public void DestroySymbolAll()
    {
        foreach (var s in m_Symbols)
        {
            Slot.genericSymbol.DestroySymbol(s);
        }
        m_Symbols.Clear();
    }

    public bool CutSymbol(float deadLine)
    {
        // Removes only the front symbol and only at an exact deadLine match. It returns whether
        // one was removed, so call it again to remove more.
        if (m_Symbols.Count == 0)
            return false;

        Symbol fs = GetSymbol(0);
        if(fs != null)
        {            
            if (fs._position.y == deadLine)
            {
                DestroySymbol(fs);
                return true;
            }                
            
        }      
           
        return false;
    }

    public void FirstAddSymbol(int x, bool bFreeSpinMode = false)
    {
        // Creates TOTAL_LINE_COUNT symbols, one per row position, preferring queued copies, then
        // basic symbols while the cooldown runs, then free-spin or normal generation.
        DestroySymbolAll();

        for (int i = 0; i < UI_SlotFrame.BOX(x).TOTAL_LINE_COUNT; i++)
        {     
            Vector3 position = UI_SlotFrame.BOX(x).GetSymbolToPosition(i);

            Symbol symbol = GetCopySymbol(position);
            if (symbol != null)
            {
                _AddSymbol(false, symbol, x, i);
            }
            else {
                if (IsOnlyOneCount == true)
                    symbol = Slot.genericSymbol.GenericSymbol(transform, GenericSymbols.GenericType.basic_type, position, x);
                else if (bFreeSpinMode == true)
                    symbol = Slot.genericSymbol.GenericSymbol(transform, GenericSymbols.GenericType.freespin_mode, position, x);
                else
                    symbol = Slot.genericSymbol.GenericSymbol(transform, GenericSymbols.GenericType.normal_mode, position, x);

                _AddSymbol(false, symbol, x, i);
                // Only freshly generated symbols can start a copy run; a copy taken from the queue
                // never refills it.
                AddCopySymbol(symbol);
            }            
        }
        
    }

    private void _AddSymbol(bool bResultLine, Symbol symbol, int x, int y = -1)
    {
        if (symbol == null)
        {
            Debug.LogError("is null object to symbol");
            return;
        }

        // Spawned symbols get the default y of -1, so pay_y stays -1 until DoMove assigns their
        // row.
        symbol.StopLine(x, y);
        // An only-one symbol starts a cooldown of VIEW_LINE_COUNT - 1 spawns, e.g. 2 for a 3-row
        // view. Each other spawn lowers it, never below 0.
        if (symbol.IsOnlyOne == true)
        {
            m_nOnlyOneCount = UI_SlotFrame.BOX(x).VIEW_LINE_COUNT - 1;
        }
        else
        {
            m_nOnlyOneCount--;
            if (m_nOnlyOneCount < 0)
                m_nOnlyOneCount = 0;
        }

        // Linking must precede the add, because it inspects LastSymbol, the symbol spawned just
        // before this one.
        SetLinkSymbol(symbol);
        m_Symbols.Add(symbol);
    }

    private Symbol GetCopySymbol(Vector3 position)
    {
        if (SlotDefine.Instance.m_gameMode != SlotDefine.GameMode.CopySymbol)
            return null;

        Symbol copy = null;
        if (copySymbols != null && copySymbols.Count > 0)
        {
            SymbolInfo.SymbolName name = copySymbols.Dequeue();
            copy = Slot.genericSymbol.CreateSymbol(transform, name, position);
        }

        return copy;
    }
    private void AddCopySymbol(Symbol symbol)
    {
        if (SlotDefine.Instance.m_gameMode != SlotDefine.GameMode.CopySymbol)
            return;

        if (copySymbols != null && copySymbols.Count == 0)
        {
            if (symbol.IsOnlyOne == false)
            {
                // Random.Range with ints excludes the top, so count is VIEW_LINE_COUNT to 2 *
                // VIEW_LINE_COUNT - 1. Enqueuing count - 1 gives 2 to 4 repeats for a 3-row view.
                int count = Random.Range(UI_SlotFrame.BOX(m_ReelIndex).VIEW_LINE_COUNT, UI_SlotFrame.BOX(m_ReelIndex).VIEW_LINE_COUNT * 2);
                for (int i = 0; i < count - 1; i++)
                {
                    copySymbols.Enqueue(symbol.GetSymbolName);
                }
            }
        }
    }

    /// <summary>
    /// Always returns true. With a supplied result, result-line spawns take the next supplied entry
    /// and the others are basic; without one, generation follows the same order as FirstAddSymbol.
    /// </summary>
    public bool AddSymbol(int reel_count, int reel_index, bool bResultLine, bool bFreeSpinMode, List<int> suppliedResult)
    {
        ReelBox box = UI_SlotFrame.BOX(reel_index);

        Symbol symbol = GetCopySymbol(box.SpawnPosition);
        if (symbol != null)
        {
            _AddSymbol(bResultLine, symbol, reel_index);
            return true;
        }

        if (suppliedResult != null)
        {
            if (bResultLine == true)
                symbol = Slot.genericSymbol.GetSuppliedSymbol(transform, box.SpawnPosition, reel_count, box.VIEW_LINE_COUNT, reel_index, m_SuppliedCount++, suppliedResult);
            else
                symbol = Slot.genericSymbol.GenericSymbol(transform, GenericSymbols.GenericType.basic_type, box.SpawnPosition, reel_index);
        }
        else
        {
            if (IsOnlyOneCount == true)
                symbol = Slot.genericSymbol.GenericSymbol(transform, GenericSymbols.GenericType.basic_type, box.SpawnPosition, reel_index);
            else if (bFreeSpinMode == true)
                symbol = Slot.genericSymbol.GenericSymbol(transform, GenericSymbols.GenericType.freespin_mode, box.SpawnPosition, reel_index);
            else
                symbol = Slot.genericSymbol.GenericSymbol(transform, GenericSymbols.GenericType.normal_mode, box.SpawnPosition, reel_index);
        }

        _AddSymbol(bResultLine, symbol, reel_index);
        AddCopySymbol(symbol);

        return true;
    }

    /// <summary>
    /// After an unlinked head of height h, the new cell gets (int)h - 1 links left. After a linked
    /// cell with links left, it gets one less and the same head; otherwise it is shown on its own.
    /// E.g. an h3 head is followed by two hidden cells counting 1 then 0, and the next cell shows.
    /// </summary>
    private void SetLinkSymbol(Symbol cur)
    {
        if (m_Symbols.Count == 0)
            return;

        if (LastSymbol.GetHeight > SymbolInfo.Height.h1 && LastSymbol.IsLinkSymbol == false)
        {
            cur.m_CountLink = (int)LastSymbol.GetHeight - 1;
            cur.SetLinkSymbol(LastSymbol);
        }
        else if (LastSymbol.m_CountLink > 0 && LastSymbol.IsLinkSymbol == true)
        {
            cur.m_CountLink = LastSymbol.m_CountLink - 1;
            cur.SetLinkSymbol(LastSymbol.m_LinkSymbol);
        }
        else
        {
            cur.gameObject.SetActive(true);
        }
    }
}
