using System.Collections.Generic;
using UnityEngine;

public class ResourcesEx : AssetBundleManager
{
    #region Utils
    static string bundlePath = System.IO.Path.Combine(Application.persistentDataPath, "AssetBundles");
    static Dictionary<string, UnityEngine.Object> resourceCache = new Dictionary<string, UnityEngine.Object>();


    /// <summary>
    /// The first result for each path and type is cached, even null, so a missing asset is not
    /// looked up again.
    /// </summary>
    public static T Load<T>(string path) where T : UnityEngine.Object
    {
        string key = typeof(T).FullName + ":" + path;
        if (!resourceCache.ContainsKey(key))
        {
            resourceCache.Add(key, Resources.Load<T>(path));
        }
        return (T)resourceCache[key];
    }

    #endregion
}
