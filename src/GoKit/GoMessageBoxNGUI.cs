/*
 * Shows a modal message from a prefab, with either an OK button or OK and Cancel buttons. Each
 * button is wired so that a click passes its ClickResult to the caller's callback and then
 * destroys the box. Open fills in the text, plays a scale-in tween and shows only the button group
 * for the chosen type. Escape closes the box without calling back.
 */
using UnityEngine;
using System.Diagnostics.CodeAnalysis;
using System;
using Gokit;
using DG.Tweening;

//プレハブ実装ver
namespace GoKit{
	public class GoMessageBoxNGUI : SingletonLauncher<GoMessageBoxNGUI>
	{
		public enum ButtonType
		{
			OK = 0,
			OKCancel =1,
		}
		public enum ClickResult
		{
			OK = 0,
			Cancel =1,
		}

		public UILabel	m_label_Des;			//Text - 説明文
		public GameObject root;					//GameObject - ルート

		public GameObject[] m_ButtonGroup;	//配列要素は、ButtonType順につけてください

		private bool IsOpen = false;

		/// <summary>
		/// True while a singleton instance exists. Close destroys the object rather than hiding it.
		/// </summary>
		public static bool IsOpenMessageBox()
		{
			return _instance != null;
		}


		void CreateButton(ButtonType type, ClickResult clickResult, Action callback)
		{
			// m_ButtonGroup is indexed by the ButtonType value, so element 0 must be the OK group
			// and element 1 the OK/Cancel group.
			GameObject go = m_ButtonGroup [(int)type];
			if ( null == go )
			{
				Debug.LogError ("Invalid GameObject to m_ButtonGroup :"+type);
				return;
			}

			// The button child is found by its ClickResult name, "OK" or "Cancel".
			var child = go.transform.Find(clickResult.ToString());
			if (null == child)
			{
				Debug.LogError ("Not Find Child Object:" + type.ToString());
				return;
			}

			var button = child.GetComponent<UIButton>();
			if (null == button)
			{
				Debug.LogError( "Not Find Component UIButton" );
				return;
			}

			// Set replaces the button's click handlers, so only this callback runs.
			EventDelegate.Set (button.onClick, () => {
				callback();
			});
		}

		void Close()
		{
			IsOpen = false;
			Destroy( gameObject );
		}
		public void Open(ButtonType option, string des, Action<ClickResult> callback =null)
		{
			// A second Open on a box that is already open is ignored, and the first text and
			// callbacks stay.
			if (IsOpen == true)
				return;
			IsOpen = true;

			// From animates the root from scale 0 up to its current scale over 0.2 seconds.
			root.transform.DOScale (0f, 0.2f).From ();

			m_label_Des.text = des;


			//BUTTON表示
			for ( int i=0;i<m_ButtonGroup.Length;i++)	
			{
				// All groups are hidden first, so only the chosen type's buttons remain visible.
				m_ButtonGroup[i].SetActive (false);
			}

			switch( option )
			{
			case ButtonType.OK:
				m_ButtonGroup [(int)ButtonType.OK].SetActive (true);
				CreateButton (ButtonType.OK,ClickResult.OK,()=>{
					if( callback != null)
						callback( ClickResult.OK );
					Close();
				});
				break;
			case ButtonType.OKCancel:
				m_ButtonGroup [(int)ButtonType.OKCancel].SetActive (true);
				CreateButton (ButtonType.OKCancel,ClickResult.OK,()=>{
					if( callback != null)
						callback( ClickResult.OK );
					Close();
				});
				CreateButton (ButtonType.OKCancel,ClickResult.Cancel,()=>{
					if( callback != null)
						callback( ClickResult.Cancel );
					Close();
				});
				break;
			default:
				Debug.LogError( "Not Define Option:" + option );
				break;
			}

		}
			
		// Update is called once per frame
		void Update () {
			//エスケープキーで閉じる
			if (Input.GetKeyDown ("escape"))
			{
				// Escape destroys the box without calling the callback.
				Close ();
			}
		}
	}
}
