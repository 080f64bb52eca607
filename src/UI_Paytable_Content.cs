/*
 * Fills one paytable entry for its symbol when enabled, loading the symbol's sprite and writing
 * either the payout description or the payout for each match count. The entry destroys its own
 * GameObject when the symbol has no pack, is hidden from the paytable, has no payout table or has
 * no sprite.
 */
using UnityEngine;

/// <summary>
/// 화면 중앙 부분.
/// Paytable 배경에 적용.
/// </summary>
public class UI_Paytable_Content : MonoBehaviour 
{
    public SymbolInfo.SymbolName m_symbol_name;
    SpriteRenderer m_render;
    UILabel m_label;

    void OnEnable()
    {
        // Nothing is changed until Slot has its generic symbol set, so the entry stays as
        // authored.
        if (null == Slot.genericSymbol) return;

        SymbolPack info = Slot.resources.FindSymbolPack(m_symbol_name);
        if (info == null)
        {
            Destroy(gameObject);
            return;
        }

        if( !info.m_info.m_ShowPayTable)
        {
            Destroy(gameObject);
            return;
        }

        string symbol_name = m_symbol_name.ToString();
        //// 특정 심볼: ?, Scater, Blank 는 paytable 을 표시하지 않음.
        if ( !Slot.payout_table.ContainsKey(symbol_name)) 
        {
            Destroy(gameObject);
            return;
        }

        // The sprite is loaded on the first enable only; later enables reuse the renderer.
        if (null == m_render)
        {
            m_render = GetComponentInChildren<SpriteRenderer>();
            m_render.sprite = Slot.genericSymbol.LoadSprite(m_symbol_name);
            
            if (null == m_render.sprite)
            {
                Destroy(gameObject);
                return;
            }
        }

        m_label = GetComponentInChildren<UILabel>();
        PayOutTables table = Slot.payout_table[symbol_name];
        string label_text = string.Empty;
        if (null != table)
        {
            if (!string.IsNullOrEmpty(table.descript))
            {
                label_text = table.descript;

            }
            else
            {
                var pays = table.pays;
                // Lists counts from highest down and skips zero payouts; pays of [0, 0, 5, 20,
                // 100] give 5x: 100, 4x: 20 and 3x: 5, each followed by a line break.
                for (int i = pays.Count - 1; i > 0; i--)
                {
                    if (pays[i] > 0)
                    {
                        label_text += (i + 1) + "x: " + pays[i];
                        if (i > 0)
                        {
                            label_text += "\n";
                        }
                    }
                }
            }
        }

        if (!string.IsNullOrEmpty(label_text))
            m_label.text = label_text;
    }
}
