/*
 * Sample patch client that runs the PatchManager patch flow when it starts. After a successful
 * patch it maps keys to unload, download, load and instantiate one bundle by hand, and to a batch
 * download of three named bundles.
 */
using UnityEngine;

public class AssetBundleExample : PatchManager
{
	private bool IsPatched = false;

	//イベント登録
	void OnEnable ()
	{
		// Subscribed in OnEnable and removed in OnDisable, so a disabled object's handlers are not
		// called by later patch results.
		OnEndPatch += EndPatch;
		OnEndPrepareDownloads += EndPrepareDownloads;
	}

	//イベント登録解除
	void OnDisable ()
	{
		OnEndPatch -= EndPatch;
		OnEndPrepareDownloads -= EndPrepareDownloads;
	}

	void Start ()
	{
		BeginPatch("http://assets.example/AssetBundles");
	}

	private void EndPatch (bool succeed)
	{
		if (succeed)
		{
			// Only a successful patch unlocks the keys handled in Update.
			IsPatched = true;
			Debug.Log ("Complted Patched");
		}
		else
		{
			Debug.LogWarning ("CancelPatch");
		}
	}

	private void EndPrepareDownloads (bool succeed)
	{
		if (succeed)
		{
			Debug.Log ("Complted Prepare Downloads");
		}
		else
		{
			Debug.LogWarning ("CancelPatch");
		}
	}

	void Update ()
	{
		if (IsPatched == false)
			return;

		if (Input.GetKeyUp (KeyCode.Space))
		{
			AssetBundleManager.UnloadBundle ("tut-bundle-cube/BundleCube");
		}

		if (Input.GetKeyUp (KeyCode.F1))
		{
			// A null callback is allowed because DownloadToDisk checks it before each call.
			StartCoroutine (AssetBundleManager.DownloadToDisk ("tut-bundle-cube/BundleCube", null));
		}

		if (Input.GetKeyUp (KeyCode.F2))
		{
			StartCoroutine (AssetBundleManager.LoadBundle ("tut-bundle-cube/BundleCube"));
		}

		if (Input.GetKeyUp (KeyCode.F3))
		{
			// Goes through Resources.Load, not the bundle memory cache. The first result for this
			// path is cached, even when it is null.
			GameObject g = ResourcesEx.Load<GameObject> ("tut-bundle-cube/BundleCube");
			if (g != null)
				Instantiate (g);
		}

		if (Input.GetKeyUp (KeyCode.F4))
		{
			string[] assetBundleNames = {
				"file_Sys_block1.ansi",
				"file_Sys_block12.ansi",
				"file_Sys_block43.ansi",
			};
			BeginPrepareDownloads (assetBundleNames);
		}
	}

}
