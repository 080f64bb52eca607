/*
 * Drives bulk downloads of asset bundles to disk as coroutines, all built on
 * AssetBundleManager.DownloadToDisk. The bundle lists come from AssetBundleSetting, so
 * AssetBundleSetting.Initialize must have loaded the manifest and the server version table first.
 * Each routine runs its downloads one after another and reads the result flag that the callback
 * sets. It reports through succeed exactly once: false at the first failure, true after all.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;
using System.Collections;

public static class AssetBundleDownloader 
{
    public static int DownloadCount
    {
        get
        {
            // Counts the bundles whose server and client CRCs differ or are missing on either
            // side. The whole list is walked again on every read.
            int count = 0;
            var keys = AssetBundleSetting.GetAllFileNames ();
            foreach ( var key in keys)
            {
                bool bMatch = AssetBundleSetting.IsMatchVersion(key);
                if(bMatch == false)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Stops at the first failed bundle and reports false once. downloading_at fires before each
    /// download, so every progress step marks a bundle that has started.
    /// </summary>
    public static IEnumerator DownloadBundleAll(System.Action<string> downloading_at, System.Action<bool> succeed)
    {
        var bundleNames = AssetBundleSetting.GetAllFileNames ();
        foreach ( var assetBundleName in bundleNames)
        {
            downloading_at (assetBundleName);
            // Starts false, so the check below treats a callback that never ran as a failure.
            bool result = false;
            // Bundles whose versions already match, or that were written this session, report true
            // without a download, so walking the full list costs little for them.
            yield return AssetBundleManager.DownloadToDisk (assetBundleName, r => result = r);
            if(result == false)
            {
                succeed (false);
                yield break;
            }
        }
        succeed (true);
    }    

    public static IEnumerator DownloadBundles(string[] keys, System.Action<bool> succeed)
    {
        foreach ( var key in keys)
        {
            bool result = false;
            yield return  DownloadBundle( key , r => result = r );
            if(result == false){
                succeed(false);
                yield break;
                }
        }
        succeed (true);
    }

    public static IEnumerator DownloadBundle(string key, System.Action<bool> succeed)
    {
        // Simulation mode reports success without touching the disk or the network.
        if( AssetBundlePath.simulation )
        {
            succeed(true);
            yield break;
        }

        // Only the first path segment is kept, so "tut-bundle-cube/BundleCube" gives
        // "tut-bundle-cube".
        string parent = AssetBundlePath.toBundleName( key );
        List<string> keys = new List<string> ();
        keys.Add (parent);
        // GetAllDependencies lists every bundle the parent needs, directly or indirectly. The
        // parent is downloaded first and these follow in the listed order. This reads the
        // manifest, which must already be loaded.
        var subbundles = AssetBundleSetting.m_AssetBundleManifest.GetAllDependencies(parent);
        foreach(var sub in subbundles)
        {
             keys.Add(sub);   
        }

        foreach ( var assetBundleName in keys)
        {
            bool result = false;
            yield return AssetBundleManager.DownloadToDisk(assetBundleName, r => result = r);
            if(result == false){
                succeed(false);
                yield break; 
            }
        }
        succeed (true);
    }
}
