/*
 * Holds the settings shared by the bundle code: the simulation flag, the server URL that
 * Initialize sets, and the local folder. It also parses keys, splitting a slash-separated key into
 * a bundle name and an asset name.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// AssetBundle関連の設定
/// </summary>
public static class AssetBundlePath
{
	//シミュレート実行モードか？
	public static bool simulation {
		get;
		set;
	}
	//AssetBundleのダウンロード場所
	public static string url {
		get;
		set;
	}


	//AssetBundleのローカル格納場所
	public static string localPath
	{
		get
		{
			// Lives under persistentDataPath, so written bundles stay across runs.
			return Application.persistentDataPath + "/" + "AssetBundles";
		}
	}

	public static string toBundleName (string name)
	{
		// Only the first segment is the bundle name. It is lowercased unless it equals the
		// platform folder name: on Android "Android/AssetBundleManifest" keeps "Android", while
		// "Tut/Cube" becomes "tut".
		string[] words = name.Split (new char[]{ '/' });
		string assetBundleName = words [0];

		//プラットフォーム名は大文字、バンドル名は小文字
		if (assetBundleName.Equals (GetPlatformForAssetBundles ()))
			return assetBundleName;
		return assetBundleName.ToLower ();
	}
	public static string toAssetName (string name)
	{
		string[] words = name.Split (new char[]{ '/' });
		// A single segment names both the bundle and the asset. Otherwise the last segment is the
		// asset, so "a/b/c" gives "c".
		if (2 > words.Length)
			return words [0];
		return words [words.Length - 1];
	}



	//platformを取得
	public static string GetPlatformForAssetBundles ()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			return "Android";
		case RuntimePlatform.IPhonePlayer:
			return "iOS";
		case RuntimePlatform.WebGLPlayer:
			return "WebGL";
		case RuntimePlatform.WindowsPlayer:
			return "Windows";
		case RuntimePlatform.OSXPlayer:
			return "OSX";
		default:
			// Other platforms, the editor included, get null, which matches no bundle name in
			// toBundleName.
			return null;
		}
	}
}
