/*
 * Shows a slider and a label that track step-based progress. Show resets the step count to a total
 * and makes the children visible. Each DoProgressStep advances one step and sets the slider to
 * steps done over the total. Hide fills the bar and hides the children at the end of the frame.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Gokit;
//プレハブ実装ver

//Text と Sliderを必要とします。
//Text     ：説明
//Slider　 ：０〜１
namespace GoKit
{
    public class GoProgressBarNGUI : SingletonLauncher<GoProgressBarNGUI>
	{
		public UISlider loading_slider;
		public UILabel loading_text;

		uint cur_count = 0;
		uint total_count = 1;

		void Awake()
		{
			// Debug.Break pauses the editor, so a missing slider or label reference gets noticed.
			if (!loading_slider) 
			{
				Debug.LogError ("not find component Slider");
				Debug.Break();
			}
			if (!loading_text) 
			{
				Debug.LogError ("not find component Text");
				Debug.Break();
			}
		}

		void Reset(uint total)
		{
			cur_count = 0;
			total_count = total;
			if (loading_text != null)
				loading_text.text = string.Empty; 
			if (loading_slider != null)
				loading_slider.value = 0; 
		}


		public void DoProgress(string label, float progress)
		{
			if (loading_text != null && string.IsNullOrEmpty(label) == false)
				loading_text.text = label; 
			if (loading_slider != null)
				loading_slider.value = progress; 
		}

		public void DoProgressStep(string label)
		{	
			if (total_count == 0)
				total_count = 1;

			// Example: with a total of 4, the third call sets 0.75. A total of 0 is treated as 1,
			// so the first step already fills the bar. Steps past the total push the value above
			// 1.
			float progress = ((float)(++cur_count)/(float)total_count);

			DoProgress (label , progress); 
		}

		public GoProgressBarNGUI Show( uint total = 0)
		{
			//表示
			foreach ( Transform child in transform )
			{
				child.gameObject.SetActive( true );
			}


			var ret  = GoProgressBarNGUI.Instance;
			// Reset runs on the object that Instance returns, which is the one that receives later
			// steps.
			ret.Reset (total);

			return ret;
		}


		public IEnumerator Hide()
		{
			// Unity's == reports a destroyed object as null, so Hide on a destroyed bar does
			// nothing.
			if (this == null)
				yield break;

			// Setting 1 and waiting to the end of the frame lets the full bar draw before the
			// children are hidden.
			DoProgress (string.Empty, 1f);

			//プログレスバーを満期に表示して、しばらくして消す
			//待機
			yield return new WaitForEndOfFrame();

			//非表示
			foreach (Transform child in transform)
			{
				child.gameObject.SetActive (false);
			}
		}
	}
}
