/*
 * Keeps symbols frozen across spins. BeginEvent passes every result symbol to DoFreezing. For each
 * freezing-skill symbol, DoFreezing records a skill-state copy by its pay-line position. On later
 * calls, any symbol landing on a recorded position is turned into a skill symbol. EndEvent
 * destroys the copies and empties the map, so a fresh set can be frozen at the same positions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventFreezingSymbol : MonoBehaviour {

	Dictionary<PayLineIndex, Symbol> m_freezing_symbols = new Dictionary<PayLineIndex, Symbol>();

	private void DoFreezing(Symbol symbol)
	{
		PayLineIndex index = symbol.GetSymbolIndex();

		foreach(PayLineIndex key in m_freezing_symbols.Keys)
		{
			if ( index.Equals(key))
			{
				Slot.ChangeSymbol(symbol, SymbolInfo.SymbolName.symbol_skill, false);
				return;
			}
		}

		if ( symbol.GetSymbolSkill == SymbolInfo.SKILL.freezing  && !m_freezing_symbols.ContainsKey(index) )
		{
			Symbol new_symbol = Slot.genericSymbol.CreateSymbol(symbol.transform.parent, symbol.GetSymbolName, symbol.transform.localPosition);
			new_symbol.SetSymbolState(SymbolState.eState.skill);
			m_freezing_symbols.Add(index, new_symbol);

			if ( null != Gokit.Singleton<iAudio>.Instance )
			{
				AudioController.Play("skill_icebreak");
			}
		}
	}

	public void EndEvent()
	{
		if ( null != m_freezing_symbols && m_freezing_symbols.Count > 0)
		{
			foreach( KeyValuePair<PayLineIndex, Symbol> p in m_freezing_symbols)
			{
				Slot.genericSymbol.DestroySymbol(p.Value);
			}
			m_freezing_symbols.Clear();
		}
	}

	
	public IEnumerator BeginEvent()
	{
		foreach(Symbol symbol in Slot.ResultSymbolListAll())
		{
			DoFreezing(symbol);
		}
		yield break;
	}
}
