/*
 * Keeps asset bundles in two caches: a disk copy under AssetBundlePath.localPath and a
 * reference-counted copy in memory. DownloadToDisk fetches a bundle from AssetBundlePath.url only
 * when the version tables do not match and the bundle was not written this session. LoadBundle
 * brings each dependency and then the bundle itself into memory through DownloadToMemory, which
 * first makes sure the disk copy exists. Each successful load adds one reference to each of those
 * bundles, and UnloadBundle removes one from the same set. A bundle is unloaded when its count
 * reaches zero. LoadAsset reads assets only from bundles whose load has completed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//ロードしたAssetBundleの状態
public class LoadedAssetBundle
{
	/// <summary>
	/// ready is the state of a fresh entry, and loading lasts while LoadFromFileAsync runs.
	/// completed means m_AssetBundle can be used. failed is set just before the entry is dropped
	/// from the cache.
	/// </summary>
	public enum eState
	{
		ready = 0,
		loading,
		completed,
		failed,
	};
	public eState state = eState.ready;
	public AssetBundle m_AssetBundle;
	/// <summary>
	/// Number of loads not yet matched by an unload. It starts at 1 for the load that created the
	/// entry.
	/// </summary>
	public int m_ReferencedCount = 1;

	internal void OnUnload ()
	{
		// Unload(false) releases the bundle but keeps alive any assets already taken from it.
		if (m_AssetBundle != null)
			m_AssetBundle.Unload (false);
	}

	public void BeginLoading ()
	{
		state = eState.loading;
		m_AssetBundle = null;
		m_ReferencedCount = 1;
	}

	public void EndLoading (AssetBundle assetBundle)
	{
		this.state = eState.completed;
		this.m_AssetBundle = assetBundle;
		this.m_ReferencedCount = 1;
	}
}

///----------------------------------------------------
///  bundle管理（メモリーキャッシュとディスクキャッシュ）  
///----------------------------------------------------

public class AssetBundleManager
{
	//WWWのリクエストの最大待ち時間
	static float WaitRequest_Time = 10.0f;

	//AssetBundleのメモリキャッシュ
	static Dictionary<string, LoadedAssetBundle>  m_MemoryCache = new Dictionary<string, LoadedAssetBundle>();

	//AssetBundleのディスクキャッシュ
	static List<string> m_DownloadCache = new List<string>();


	///-----------------------
	/// ディスクに保存する
	///-----------------------
	public static IEnumerator DownloadToDisk (string key, System.Action<bool> succeed)
	{
		//アセットバンドル名
		string assetBundleName = AssetBundlePath.toBundleName (key);

		//チェック済みならリターン
		if (m_DownloadCache.Contains (assetBundleName))
		{
			// m_DownloadCache holds the bundle names written during this run. The client version
			// table is built once at startup and is not updated after a write, so this list is
			// what stops a second download of the same bundle.
			if (succeed != null)
				succeed (true);
			yield break;
		}

		//バージョンチェック
		if (AssetBundleSetting.IsMatchVersion (assetBundleName))
		{
			// A matching CRC means the disk copy is current.
			if (succeed != null)
				succeed (true);
			yield break;
		}


		//アセットバンドル
		string path = AssetBundlePath.url + "/" + assetBundleName;

		//ダウンロード
		yield return WWWDownloader.DownloadFile (path, (string text, byte[] bytes) => {

			// On failure m_DownloadCache is left unchanged, so a retry downloads the file again.
			if (bytes != null)
			{

				// On success the name is recorded before the bytes are written to disk.
				Debug.LogFormat ("[Bundle] DownloadToDisk - {0}", path);

				//キャッシュ済みに登録
				m_DownloadCache.Add (assetBundleName);

				//ディスクに保存
				WriteToDisk (bytes, assetBundleName);

				//成功
				if (succeed != null)
					succeed (true);
			}
			else
			{
				//失敗
				if (succeed != null)
					succeed (false);
			}
		});
	}


	//ディスクに書き込み
	static void WriteToDisk (byte[] bytes, string assetBundleName)
	{
		// Creates the bundle folder on first use. The file is named after the bundle, the same
		// path that DownloadToMemory reads from.
		string dir = AssetBundlePath.localPath;
		if (System.IO.Directory.Exists (dir) == false)
			System.IO.Directory.CreateDirectory (dir);

		string localFilePath = dir + "/" + assetBundleName;
		// FileMode.Create replaces an older copy of the bundle.
		using (System.IO.FileStream fileStream = new System.IO.FileStream (localFilePath, System.IO.FileMode.Create))
		{
			fileStream.Write (bytes, 0, bytes.Length);
			fileStream.Close ();
		}
	}

	///-----------------------
	/// メモリーをアンロードする
	///-----------------------
	public static void UnloadBundle (string key)
	{
		//アセットバンドル名を取得
		string assetBundleName = AssetBundlePath.toBundleName (key);

		// Drops one reference from the bundle and one from each of its dependencies, mirroring
		// what LoadBundle added.
		UnloadFromMemory (assetBundleName);

		//参照しているバンドルもアンロードする
		if (AssetBundleSetting.m_AssetBundleManifest != null)
		{
			// This is the same dependency list LoadBundle walked, so each reference it took is
			// returned. Without a manifest, only the named bundle is released.
			var subbundles = AssetBundleSetting.m_AssetBundleManifest.GetAllDependencies (assetBundleName);

			foreach (var sub in subbundles)
			{
				UnloadFromMemory (sub);
			}
		}
	}

	//メモリロード解除
	static void UnloadFromMemory (string key)
	{
		// Names pass through toBundleName again, which leaves a single-segment lowercase name
		// unchanged.
		string assetBundleName = AssetBundlePath.toBundleName (key);

		LoadedAssetBundle loadedBundle = null;
		m_MemoryCache.TryGetValue (assetBundleName, out loadedBundle);
		if (loadedBundle != null)
		{

			// Example: two LoadBundle calls give a count of 2. The first unload logs a count of 1
			// and keeps the bundle. The second reaches 0, unloads the bundle and removes the
			// entry. A name that is not in the cache is ignored.
			if (--loadedBundle.m_ReferencedCount == 0)
			{
				loadedBundle.OnUnload ();
				m_MemoryCache.Remove (assetBundleName);
				Debug.LogWarningFormat ("[Bundle] UnloadFromMemory - {0}:Remove", key);
			}
			else
			{
				Debug.LogFormat ("[Bundle] UnloadFromMemory - {0}:ref + {1}", key, loadedBundle.m_ReferencedCount);
			}
		}
	}



	///-----------------------
	/// メモリにロードする
	///-----------------------
	static IEnumerator DownloadToMemory (string key, System.Action<bool> succeed)
	{
		//アセットバンドル名
		string assetBundleName = AssetBundlePath.toBundleName (key);

		//ディスクにダウンロード
		bool result = false;
		// LoadFromFileAsync reads the disk copy, so a failed download fails the load.
		yield return DownloadToDisk (assetBundleName, r => result = r);
		if (result == false)
		{
			//ディスクエラー
			Debug.LogErrorFormat ("[ERROR] DownloadToDisk {0}", assetBundleName);
			succeed (false);
			yield break;
		}


		// An entry already in the cache may still be loading for another caller. This caller then
		// waits on that entry's state instead of starting a second load.
		LoadedAssetBundle loadedBundle = null;
		//ロードしたアセットバンドルがキャッシュにあるか
		m_MemoryCache.TryGetValue (assetBundleName, out loadedBundle);

		//メモリにキャッシュ済み
		if (loadedBundle != null)
		{
			//ロード完了まで待機
			yield return new WaitWhile (() => loadedBundle.state == LoadedAssetBundle.eState.loading);

			//ロード完了
			if (loadedBundle.state == LoadedAssetBundle.eState.completed)
				loadedBundle.m_ReferencedCount++;

			// Only a completed load counts as a new reference. An entry that failed leaves the
			// count alone and reports false.
			Debug.LogFormat ("[Bundle] DownloadToMemory - {0} : ref + {1}", assetBundleName, loadedBundle.m_ReferencedCount);
			succeed (loadedBundle.state == LoadedAssetBundle.eState.completed);
		}
		//メモリに新規ロード
		else
		{
			//ロードしたアセットバンドルの状態
			loadedBundle = new LoadedAssetBundle ();
			//キャッシュに登録
			m_MemoryCache.Add (assetBundleName, loadedBundle);

			if (loadedBundle.state == LoadedAssetBundle.eState.ready)
			{
				// The entry is already in m_MemoryCache, so callers that arrive during the
				// asynchronous load take the waiting branch above.
				loadedBundle.BeginLoading ();

				//アセットバンドルをストリームからメモリにロードする
				string path = AssetBundlePath.localPath + "/" + assetBundleName;
				//非同期ロード
				AssetBundleCreateRequest resultAssetBundle = AssetBundle.LoadFromFileAsync (path);

				//awaitの代わり
				yield return new WaitWhile (() => resultAssetBundle.isDone == false);

				//エラー
				if (resultAssetBundle == null || resultAssetBundle.assetBundle == null)
				{
					// The entry is marked failed before it is removed, so callers already waiting
					// on it report false, while the next call starts a fresh load.
					Debug.LogErrorFormat ("[ERROR] AssetBundle.LoadFromFileAsync {0}", assetBundleName);
					//ロード失敗
					loadedBundle.state = LoadedAssetBundle.eState.failed;
					m_MemoryCache.Remove (assetBundleName);
					succeed (false);
					yield break;
				}
				else
				{
					//ロード完了
					loadedBundle.EndLoading (resultAssetBundle.assetBundle);
				}
			}

			// The new entry starts with a count of 1, set by EndLoading.
			Debug.LogWarningFormat ("[Bundle] DownloadToMemory - {0} : Create", assetBundleName);
			succeed (true);
		}
	}


	///-----------------------
	/// メモリにロードする
	///-----------------------
	public static IEnumerator LoadBundle (string assetBundleName, System.Action<bool> succeed = null)
	{
		// Names with no entry in the server version table report success with nothing loaded.
		// While that table is not loaded, this covers every name. LoadAsset will then find no
		// bundle for them.
		if (AssetBundleSetting.IsBundleFile (assetBundleName) == false)
		{
			if (succeed != null)
				succeed (true);
			yield break;
		}

		bool result = false;

		//依存しているアセットバンドル読み込み
		if (AssetBundleSetting.m_AssetBundleManifest != null)
		{
			// Dependencies load first, each taking its own reference. While the manifest is still
			// null, as when Initialize loads the manifest bundle itself, only the named bundle is
			// loaded.
			string[] subbundles = AssetBundleSetting.m_AssetBundleManifest.GetAllDependencies (AssetBundlePath.toBundleName (assetBundleName));

			foreach (var dependencyName in subbundles)
			{
				yield return DownloadToMemory (dependencyName, r => result = r);

				// A failed dependency stops the load. References already taken by earlier
				// dependencies are kept.
				if (result == false)
				{
					if (succeed != null)
						succeed (false);
					yield break;
				}

			}
		}

		// Reset so the last true from the dependency loop cannot stand in for the main bundle's
		// result.
		result = false;
		yield return DownloadToMemory (assetBundleName, r => result = r);

		if (result == false)
		{
			if (succeed != null)
				succeed (false);
			yield break;
		}

		if (succeed != null)
			succeed (true);
	}

	///-----------------------
	/// アセット取得
	///-----------------------
	public static T LoadAsset<T> (string key) where T : UnityEngine.Object
	{
		// A key has the form bundle/asset. For "tut-bundle-cube/BundleCube" the bundle is
		// "tut-bundle-cube" and the asset is "BundleCube".
		string assetBundleName = AssetBundlePath.toBundleName (key);
		string assetName = AssetBundlePath.toAssetName (key);

		LoadedAssetBundle loadedBundle = null;

		//アセットバンドルをキャッシュから取得
		m_MemoryCache.TryGetValue (assetBundleName, out loadedBundle);
		// Only a completed entry has a bundle. This call takes no reference and never loads
		// anything, so LoadBundle must have finished first.
		if (loadedBundle == null || loadedBundle.state != LoadedAssetBundle.eState.completed)
		{
			Debug.LogErrorFormat ("[ERROR] Not Find m_MemoryCache {0}", assetBundleName);
			return null;
		}

		AssetBundle bundle = loadedBundle.m_AssetBundle;

		//リソース生成
		T instance = bundle.LoadAsset<T> (assetName);

		//アセットがない場合はエラー
		if (instance == null)
		{
			// A missing asset is logged, and null is returned to the caller.
			Debug.LogErrorFormat ("[ERROR] LoadAssetAsync - {0}", assetName);
		}

		return instance;
	}
}
