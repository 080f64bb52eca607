/*
 * Holds the bundle manifest and two version tables that map bundle file names to CRC32 values. One
 * table is built from the files on disk and the other is downloaded from the server. Initialize
 * fills them in order: the URL, the client table, the server table, then the manifest bundle. It
 * reports false if the server table or the manifest is still null. Each value is loaded only while
 * it is null, so a retry after a failure repeats just the missing steps. AssetBundleDownloader and
 * AssetBundleManager read these tables to decide what to download and load.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System;
using System.Collections.Generic;

public static class AssetBundleSetting
{
    //マニフェスト
    public static AssetBundleManifest m_AssetBundleManifest = null;

    //サーバーバージョン
    static Dictionary<string, AssetBundleVersion> m_serverVersion = null;

    //クライアントバージョン
    static Dictionary<string, AssetBundleVersion> m_clientVersion = null;

    /// <summary>
    /// assetBundleNameに対するサーバーとクライアントのCRC32を比較する
    /// 一致した場合は true が戻り値  不一致または未取得の場合（更新）は false が戻り値
    /// </summary>
    public static bool IsMatchVersion (string assetBundleName)
    {
        //サーバーバージョン
        AssetBundleVersion serverVersion = null;
        // A missing table or entry counts as a mismatch, so with no local folder every bundle is
        // treated as needing a download.
        if (m_serverVersion != null)
            m_serverVersion.TryGetValue (assetBundleName, out serverVersion);


        //クライアントバージョン
        AssetBundleVersion clientVersion = null;
        if (m_clientVersion != null)
            m_clientVersion.TryGetValue (assetBundleName, out clientVersion);

        if (serverVersion == null || clientVersion == null)
        {
            return false;
        }

        // Equal CRCs mean the file on disk matches the server's copy.
        if (serverVersion.crc32 == clientVersion.crc32)
        {
            return true;
        }
        return false;
    }

    public static IEnumerator Initialize (string url, Action<bool> succeed)
    {
        //ダウンロードURLのプレフィックスを記録
        AssetBundlePath.url = url + "/" + AssetBundlePath.GetPlatformForAssetBundles ();

        // The URL now includes the platform folder, so on Android bundles are fetched from
        // url/Android/name. The client table is built from disk once and kept for the session.
        if (m_clientVersion == null)
        {
            //キャッシュからロード
            m_clientVersion = AssetBundleVersion.CreateVersionTable (AssetBundlePath.localPath);
        }

        //サーバーからバージョン取得
        if (m_serverVersion == null)
        {
            // The callback receives the version file as JSON text. Empty text leaves
            // m_serverVersion null, and Initialize fails below.
            yield return WWWText.DownloadToDisk (AssetBundlePath.url, AssetBundlePath.localPath, 
                "AssetBundleVersion.txt", json =>
                {
                    if (string.IsNullOrEmpty (json))
                    {
                        Debug.LogError ("Failed Download AssetBundleVersion.txt");
                    }
                    else
                    {
                        var jObject = Newtonsoft.Json.Linq.JObject.Parse (json);
                        // Each key is a bundle file name and each value an object with a crc32
                        // field, deserialized into AssetBundleVersion.
                        m_serverVersion = jObject.ToObject<Dictionary<string, AssetBundleVersion>> ();
                    }
                });
        }

        //バージョン取得失敗
        if (m_serverVersion == null)
        {
            succeed (false);
            yield break;
        }

        //マスター取得
        if (m_AssetBundleManifest == null)
        {
            //プレッフィックスなしで、AssetBundleManifestファイルを取得する
            string path = AssetBundlePath.GetPlatformForAssetBundles () + "/AssetBundleManifest";
            // The manifest lives in a bundle named after the platform. m_AssetBundleManifest is
            // still null here, so LoadBundle loads no dependencies. The bundle's name must be in
            // the server table, or LoadBundle reports success without loading it.
            yield return AssetBundleManager.LoadBundle (path, result =>
                {
                    if (result)
                    {
                        //ロード
                        m_AssetBundleManifest = AssetBundleManager.LoadAsset<AssetBundleManifest> (path);
                    }
                });
        }

        if (m_AssetBundleManifest == null)
        {
            succeed (false);
            yield break;
        }

        succeed (true);
        yield break;
    }


    public static bool IsBundleFile (string path)
    {
        // Before the server table arrives, no path counts as a bundle.
        if (m_serverVersion == null)
            return false;

        string key = AssetBundlePath.toBundleName (path);

        return m_serverVersion.ContainsKey (key);
    }


    public static List<string> GetAllFileNames ()
    {
        List<string> list = new List<string> ();
        // Reads both the manifest and the server table, so this must run after a successful
        // Initialize.
        var keys = m_AssetBundleManifest.GetAllAssetBundles ();
        foreach ( var key in keys )
        {
            // Bundles the manifest knows but the server table lacks are logged and left out. They
            // are then neither downloaded in bulk nor counted as pending.
            if(m_serverVersion.ContainsKey(key) == false)
            {
                Debug.LogErrorFormat ("Not Find m_serverVersion {0}", key);
                continue;
            }
            list.Add (key);
        }

        return list;
    }

}
