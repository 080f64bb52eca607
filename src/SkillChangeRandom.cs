/*
 * Runs the random-change skill as a coroutine. Every result symbol with the change_random skill
 * becomes a master, every other basic symbol a target, and the targets are shuffled once. Each
 * master in turn takes up to three targets from the shuffled list and turns them into small wilds
 * through DoCopySymbol, then turns into a small wild itself. Target conversions start as parallel
 * coroutines, while each master's own conversion is awaited before the next master starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class SkillChangeRandom : MonoBehaviour {

	List<Symbol> m_masters = new List<Symbol>();
	List<Symbol> m_targets = new List<Symbol>();

	/// <summary>
	/// Converts target to symbolName. In fast mode this happens at once; otherwise it first shakes
	/// the camera, spawns a lightning effect from master to target, and waits duration seconds. If
	/// the effect or its LightingBoltCtrl is missing, the target stays unchanged, but the sound is
	/// still stopped.
	/// </summary>
	IEnumerator DoCopySymbol(Symbol master, Symbol target, float duration, SymbolInfo.SymbolName symbolName)
	{
		if ( SymbolInfo.SymbolName.none == symbolName )
		{
			Debug.LogError("UnDefine symbolName");
			yield break;
		}

		if ( SlotDefine.DebugFastMode )
		{
			Slot.ChangeSymbol(target, symbolName, true);
		}
		else
		{
			Gokit.Singleton<PlayCameraCtrl>.Instance.DoShakeCamera(duration, 0.1f, 0.0f);
			if ( null != Gokit.Singleton<iAudio>.Instance )
			{
				AudioController.Play("skill_electric");
			}
			
			GameObject goFX = null;
			yield return FXManagerWorld.Instance.WaitCreateFx(2, master._transform.position, -1,0.0f, (r) =>
			                                                  {
				goFX = r;
			});
			
			if ( null != goFX )
			{
				LightingBoltCtrl ctrl = goFX.GetComponent<LightingBoltCtrl>();
				
				if ( null != ctrl )
				{
					target.SetSymbolState(SymbolState.eState.normal);
					
					ctrl.SetStart(master.transform);
					ctrl.SetEnd(target.transform);
					
					yield return new WaitForSeconds(duration);
					
					Slot.ChangeSymbol(target, symbolName, true);
				}
			}
			
			if ( null != Gokit.Singleton<iAudio>.Instance )
			{
				AudioController.Stop("skill_electric");
			}

			Destroy(goFX);
		}
	}

	public IEnumerator DoSkill(List<Symbol> resultSymbols)
	{
		int takeCount = 3;

		m_masters.Clear();
		m_targets.Clear();

		foreach(Symbol symbol in resultSymbols)
		{
			if ( SymbolInfo.SKILL.change_random == symbol.GetSymbolSkill )
			{
				m_masters.Add(symbol);
			}
			else if( symbol.IsBasicSymbol )
			{
				m_targets.Add(symbol);
			}
		}

		if ( 0 == m_masters.Count || 0 == takeCount ) yield break;

		if ( m_targets.Count > 0 )
		{
			//rough shuffle
			System.Random rand = new System.Random();
			m_targets = m_targets.OrderBy(c=>rand.Next()).ToList();
		}
		
		// targetIndex carries over between masters. With 2 masters and 4 targets, the first master
		// takes targets 0 to 2, the second takes only target 3, and any further masters take none.
		int targetIndex = 0;
		float duration = 1.5f;
		
		for ( int i = 0; i < m_masters.Count; i++ )
		{
			Symbol master = m_masters[i];
			
			master.SetSymbolState(SymbolState.eState.skill);
			
			if ( false == SlotDefine.DebugFastMode ) 
			{
				yield return new WaitForSeconds(1.0f);
			}
			
			for ( int j = 0; j < takeCount; j++ )
			{
				if ( targetIndex >= m_targets.Count )
				{
					break;
				}

				Symbol symbol = m_targets[targetIndex];
				
				if ( SlotDefine.DebugFastMode )
				{
					StartCoroutine(DoCopySymbol(master, symbol, 0.0f, SymbolInfo.SymbolName.symbol_wild_small));
				}
				else
				{
					symbol.transform
						.DOScale(1.5f, duration);
					
					StartCoroutine(DoCopySymbol(master, symbol, duration, SymbolInfo.SymbolName.symbol_wild_small));
				}
				
				targetIndex++;
			}
			
			if ( SlotDefine.DebugFastMode )
			{
				yield return DoCopySymbol(master, master, 0.0f, SymbolInfo.SymbolName.symbol_wild_small);
			}
			else
			{
				yield return DoCopySymbol(master, master, duration, SymbolInfo.SymbolName.symbol_wild_small);
			}
		}
		
		if ( false == SlotDefine.DebugFastMode )
		{
			yield return new WaitForSeconds(0.5f);
		}
	}
}
