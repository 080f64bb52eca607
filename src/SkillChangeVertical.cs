/*
 * Plays vertical-change skills one master at a time: DoSkill awaits DoVerticalChange for each
 * given symbol in order, then pauses. Each call collects targets from the master's column. It then
 * either merges them into one big wild or turns them into small wilds. Outside fast mode it adds
 * effects, camera punches and waits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillChangeVertical : MonoBehaviour {

	IEnumerator DoVerticalChange(Symbol master, float duration)
	{
		List<Symbol> targets = new List<Symbol>();

		SymbolInfo.SKILL skill = master.GetSymbolSkill;
		int x = master.LINE_X;
		// The big variant takes every symbol in the column; the other skills take the master plus
		// the basic non-wild symbols.
		foreach(Symbol _data in Slot.ResultSymbolList(x))
		{
			if( SymbolInfo.SKILL.change_vertical_big == skill )
			{
				targets.Add(_data);
			}
			else if ( _data == master || ( SymbolInfo.TYPE.basic == _data.GetSymbolType && false == _data.IsWildSymbol ) )
			{
				targets.Add(_data);
			}
		}
		
		if( 0 == targets.Count ) yield break;

		if ( SlotDefine.DebugFastMode )
		{
			if( SymbolInfo.SKILL.change_vertical_big == skill )
			{
				// The last target becomes the big wild and the others link to it, so a column of
				// four yields one new symbol and three links.
				Symbol first = Slot.ChangeSymbol(targets[targets.Count - 1], SymbolInfo.SymbolName.symbol_wild_big, true );
				if ( null == first )
				{
					Debug.LogError("Faild DoVerticalChange:ChangeSymbol");
					yield break;
				}
				
				for(int i = 0; i < targets.Count - 1 ; ++i)
				{
					targets[i].SetLinkSymbol(first);
				}
			}
			else
			{
				for(int i = 0; i < targets.Count; ++i)
				{
					Slot.ChangeSymbol(targets[i], SymbolInfo.SymbolName.symbol_wild_small, true );
				}
			}
		}
		else
		{
			master.SetSymbolState(SymbolState.eState.skill);
			
			// change_bomb only adds its effect and wait here; afterwards it follows the same
			// small-wild path as change_vertical.
			if( SymbolInfo.SKILL.change_bomb == skill )
			{
				FXManagerWorld.Instance.CreateFx(0, master._transform.position, 3);
				yield return new WaitForSeconds(2);
			}
			
			if( SymbolInfo.SKILL.change_vertical_big == skill )
			{
				FXManagerWorld.Instance.CreateFx(0, master._transform.position, 2);
				yield return new WaitForSeconds(2);
			}
			
			if( SymbolInfo.SKILL.change_vertical == skill )
			{
				Gokit.Singleton<PlayCameraCtrl>.Instance.DoPunchCamera(1.0f, 0.3f, 0.3f);
				yield return new WaitForSeconds(0.9f);
			}
			
			if( SymbolInfo.SKILL.change_vertical_big == skill )
			{
				Symbol first = Slot.ChangeSymbol(targets[targets.Count - 1], SymbolInfo.SymbolName.symbol_wild_big, true);
				if ( null == first )
				{
					Debug.LogError("Faild DoVerticalChange:ChangeSymbol");
					yield break;
				}
				
				first.SetSymbolState(SymbolState.eState.skill);
				for(int i = 0; i < targets.Count - 1 ; ++i)
				{
					targets[i].SetLinkSymbol(first);
				}
				
				Gokit.Singleton<PlayCameraCtrl>.Instance.DoPunchCamera(0.1f, 0.1f, 0.0f);
				yield return new WaitForSeconds(0.5f);
			}
			else
			{
				for(int i = 0; i < targets.Count; ++i)
				{
					// A failed change stops the loop, leaving later targets unchanged and skipping
					// the closing camera punch.
					Symbol newSymbol = Slot.ChangeSymbol(targets[i], SymbolInfo.SymbolName.symbol_wild_small, true );
					if ( null == newSymbol )
					{
						Debug.LogError("Faild DoVerticalChange:ChangeSymbol");
						yield break;
					}
					newSymbol.SetSymbolState(SymbolState.eState.skill);
				}
				
				Gokit.Singleton<PlayCameraCtrl>.Instance.DoPunchCamera(0.4f, 0.3f, 0.0f);
				yield return new WaitForSeconds(0.4f);
			}
		}
	}

	public IEnumerator DoSkill(List<Symbol> skills)
	{
		float duration = 1.0f;
		for(int i = 0; i < skills.Count; ++i)
		{
			yield return DoVerticalChange(skills[i], duration);
			
		}
		
		if ( false == SlotDefine.DebugFastMode )
		{
			yield return new WaitForSeconds(0.5f);
		}
	}
}
