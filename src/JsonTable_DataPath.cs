/*
 * Lazily loads one shared T per closed type from the Resources asset Tables/<type name> through
 * JsonTable and caches it statically; a failed load leaves it null, so the next access tries
 * again.
 */
using Newtonsoft.Json;

using UnityEngine;

/// <summary>
/// v2.2
/// </summary>
public class JsonTable_DataPath<T> where T : new()
{
    static string targetDir = "Tables";
    static T instance = default(T);
    public static T Instance
    {
        get
        {
            if (instance == null) {
                instance = Load();
            }
            return instance;
        }
    } // Instance
    
    static T Load()
    {
        if(string.IsNullOrEmpty(targetDir)) {
            Debug.LogError("null target");
        }
        return JsonTable<T>.LoadDataPath(targetDir, null);
    }

    protected void CreateJsonFile(T data, string path)
    {
        Debug.LogError("Support Only Editor");
    }

    public virtual void CreateJsonFile(string path)
    {
        Debug.LogError("Support Only Editor");
    }

}
