/*
 * Holds one loaded T per wrapper object, filled by a Load overload from a TextAsset, a string or a
 * Resources folder and file, and read through Instance, which logs an error while nothing is
 * loaded.
 */
using Newtonsoft.Json;

using UnityEngine;

/// <summary>
/// v2.2
/// </summary>
public class JsonTable_DataPaths<T> where T : new()
{
    static string targetDir = "Tables";
    /// <summary>
    /// JsonIgnore keeps the loaded data out of any JSON made from this wrapper.
    /// </summary>
    [JsonIgnore]
    T instance = default(T);

    [JsonIgnore]
    public T Instance
    {
        get
        {
            if (instance == null) {
                Debug.LogError("Failed Instance " + typeof(T));
            }
            return instance;
        }
    } // Instance
    
    public bool Load(TextAsset textAsset)
    {
        instance = JsonTable<T>.LoadDataText(textAsset.text);
        if (instance != null) {
            return true;
        }
        return false;
    }

    public T Load(string text)
    {
        instance = JsonTable<T>.LoadDataText(text);
        return instance;
    }

    /// <summary>
    /// targetDir is static, so a non-empty folder given here is reused by later calls on any
    /// wrapper of the same T that pass an empty one.
    /// </summary>
    public T Load(string _targetDir, string filename)
    {
        if(string.IsNullOrEmpty(filename)) {
            Debug.LogError("Not Define filename");
            return default(T);
        }

        if(!string.IsNullOrEmpty(_targetDir)) {
            targetDir = _targetDir;
        }
        instance = JsonTable<T>.LoadDataPath(targetDir, filename);
        return instance;
    }

    private static T Load()
    {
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
