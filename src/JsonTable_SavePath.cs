/*
 * Keeps one T per closed type, restored from PlayerPrefs on first access or else created new and
 * passed to T's own CreateJsonFile by reflection; Save writes it back to PlayerPrefs under the
 * type-name key.
 */
using System.IO;
using System;
using Newtonsoft.Json;
using System.Reflection;

using UnityEngine;

/// <summary>
/// v2.2
/// </summary>
public class JsonTable_SavePath<T> where T : new()
{
    static T instance = default(T);
    static string targetDir
    {
        get
        {
            string _path = Application.persistentDataPath;          // /data/data/packagename/files or Application.dataPath;

            return Path.Combine(_path, "Tables");
        }
    }

    public static T Instance
    {
        get
        {
            // Once set, the cached object is returned without reading PlayerPrefs again.
            if (instance == null) {
                instance = JsonTable<T>.LoadPlayerPrefab();
                if (instance == null) {
                    T data = new T();
                    instance = data;
                    if (data == null) {
                        Debug.LogError("Failed New Class: JsonTable_SavePath:" + targetDir);
                        return default(T);
                    }
                    else {

                        CreateMethod(typeof(T), instance);
                    }
                }
            }
            return instance;
        }
    } // Instance
    
    /// <summary>
    /// Passing no data saves the cached instance.
    /// </summary>
    protected static void Save(T data = default(T), string path = null)
    {
        if(data == null) {
            data = instance;
        }

        if (string.IsNullOrEmpty(path)) {
            path = targetDir;
        }
        JsonTable<T>.SavePlayerPrefab(data);
    }

    public virtual void CreateJsonFile(T data)
    {
    }

    static public void CreateMethod(Type type, T data)
    {
        if(type == null || data == null) {
            Debug.LogError("Faild Pointer");
            return;
        }

        // GetMethod looks the method up by name, so T needs a public CreateJsonFile taking one
        // parameter that accepts data; it runs on a second T made with the parameterless
        // constructor, not on data.
        MethodInfo method = type.GetMethod("CreateJsonFile");
        if(method != null) {
            ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
            object o = ctor.Invoke(new object[] { });
            if (o != null) {
                method.Invoke(o, new object[] { data });
            }
        }
    }
}
