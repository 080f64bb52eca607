/*
 * Controls a waiting-animation panel. BeginLoading shows its root through the singleton instance,
 * and EndLoading or Escape destroys the object and clears the instance.
 */
using UnityEngine;
using Gokit;

//プレハブ実装ver
namespace GoKit
{
	/// <summary>
	/// nguiを使用した待機中のアニメーションパネルの実装
	/// </summary>
	public class GoWaitingNGUI : SingletonLauncher<GoWaitingNGUI> 
	{
		public GameObject root;

		void Awake()
		{
			//最初は非表示
			root.SetActive(false);
            // Kept across scene loads until EndLoading destroys it.
            DontDestroyOnLoad( gameObject );
		}
			
		public static void BeginLoading()
		{
			//表示
			GoWaitingNGUI.Instance.root.SetActive(true);
		}
		public static void EndLoading()
		{
			//終了
			if (_instance != null)
			{
				Destroy( _instance.gameObject );
				// Cleared so _instance does not keep referring to the destroyed object.
				_instance = null;
			}
		}

		void Update()
		{
			//エスケープキーで強制終了
			if (Input.GetKeyDown ("escape"))
			{
				EndLoading ();
			}
		}

	}
}
