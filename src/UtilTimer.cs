/*
 * Animates a displayed number from one value to another over time and reports each step through a
 * callback. IsCountUp is true while an animation runs, and StopCountUp ends it early without a
 * final callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.Collections;

public class UtilTimer: MonoBehaviour
{
	[HideInInspector]
	public bool IsCountUp	= false;
	private Coroutine m_coCountUp = null;
	// 카운트를 중지한다.
	public void StopCountUp()
	{
		IsCountUp = false;
		if(null != m_coCountUp)
		{
			StopCoroutine(m_coCountUp);
			m_coCountUp = null;
		}
	}
	// 카운트 업
	public void StartCountUp(object[] parms)
	{
		m_coCountUp = StartCoroutine(CountUp(parms));
	}
	// 카운트 업
	private IEnumerator CountUp(object[] parms)
	{
		// parms must hold, in order, ulong from, ulong to, float duration, float delay and an
		// Action<ulong>; the casts unbox, so other types throw.
		ulong point_from		= (ulong)parms[0];
		ulong point_to			= (ulong)parms[1];
		if(point_from == point_to)
			yield break;
		
		IsCountUp = true;

		float pointAnimDurationSec = (float)parms[2];   //코인 (텍스트) 에니메이션 되는 시간
		float delayTime = (float)parms[3];				// 에니메이션 딜레이 시간
		Action<ulong> callback = (Action<ulong>)parms[4];
		float pointAnimTimer    = 0.0f;
    	ulong displayedScore = 0;
		
		yield return new WaitForSeconds(delayTime);
		float endTime = Time.time + pointAnimDurationSec;
		
		while(true)
		{	
			// 딜레이 후 카운터를 보여준다.
            if (Time.time < endTime)
            {
                pointAnimTimer += Time.unscaledDeltaTime;
				float t = pointAnimTimer / pointAnimDurationSec;
				// Lerp clamps t to 0..1; from 100 to 200 over 2 seconds, 1 second in gives 150.
				displayedScore = (ulong)Mathf.Lerp(point_from, point_to, t);
            }
            else
            {
                displayedScore = point_to;
            }

			if(callback!=null){
				callback(displayedScore);
			}
			if(point_to == displayedScore){
				IsCountUp = false;
				yield break;
			}
			yield return new WaitForEndOfFrame();             
		}
	}
}
