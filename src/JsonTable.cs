/*
 * Turns a T into Newtonsoft JSON and stores or loads it through PlayerPrefs, a file in a folder, a
 * Resources text asset or a given string. All of these use the name ClassToFileName derives from T
 * as the key, file name or resource name, so a save and a load for the same T meet at one place.
 * Loaders return default(T) when the key, file or text is missing or empty; only LoadDataText also
 * catches deserialization errors.
 */
using System.IO;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

using UnityEngine;

/// <summary>
/// v2.2
/// </summary>
public class JsonTable<T> where T : new()
{
    /// <summary>
    /// For List&lt;X&gt; the name is X's and for Dictionary&lt;K,V&gt; it is V's:
    /// JsonTable&lt;List&lt;ItemData&gt;&gt; gives ItemData, so the file is ItemData.txt. Other
    /// generic types log an error, pause the editor and fall back to the generic type's own name.
    /// </summary>
    static string ClassToFileName
    {
        get
        {
            Type _typeClass = typeof(T);
            if (_typeClass.IsGenericType) {
                if (_typeClass.GetGenericTypeDefinition() == typeof(List<>)) {
                    _typeClass = _typeClass.GetGenericArguments()[0];
                }
                else if (_typeClass.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
                    _typeClass = _typeClass.GetGenericArguments()[1];
                }
                else {
                    Debug.LogError("Not Support Generic Type");
                    Debug.Break();
                }
            }
            return _typeClass.Name;
        }
    }

    const string SUFFIX = ".txt";
    static string SerializeJsonToString(T data)
    {
        return JsonConvert.SerializeObject(data);
    } // SerializeJsonToString

    static T DeSerializeJsonToObject(string json)
    {
        return JsonConvert.DeserializeObject<T>(json);
    } // DeSerializeJsonToObject

    /// <summary>
    /// Stores the JSON under the type-name key; null data or empty JSON logs an error and stores
    /// nothing.
    /// </summary>
    public static void SavePlayerPrefab(T data)
    {
        string fileName = ClassToFileName;
        if (data == null) {
            Debug.LogError("Failed data:" + fileName);
            return;
        }

        string jsonStr = SerializeJsonToString(data);
        if (string.IsNullOrEmpty(jsonStr)) {
            Debug.LogError("null jsonStr");
            return;
        }

        PlayerPrefs.SetString(fileName, jsonStr);                
        
        Debug.LogWarning("Save Json PlayerPrefab: " + fileName);
    }

    /// <summary>
    /// path is a folder: File.Exists is false for a folder, so CreateDirectory runs and leaves an
    /// existing one as it is. FileMode.Create then replaces any earlier file of that name with
    /// pretty-printed JSON.
    /// </summary>
    public static void SaveStreamPath(T data, string path)
    {
        if (data == null) {
            Debug.LogError("Failed data:" + ClassToFileName);
            return;
        }

        if (!File.Exists(path)) {
            Directory.CreateDirectory(path);
        }

        FileStream fs = null;
        try {
            path = Path.Combine(path, ClassToFileName + SUFFIX);
            fs = new FileStream(path, FileMode.Create, FileAccess.Write);
        }
        catch (IOException e)
        {
            Debug.LogErrorFormat("Failed FileStream Create - {0}", e.Message);
            return;
        }

        string jsonStr = JsonFormatter.PrettyPrint(SerializeJsonToString(data));
        if (string.IsNullOrEmpty(jsonStr)) {
            Debug.LogError("null jsonStr");
            return;
        }

        StreamWriter sw = null;
        try {
            sw = new StreamWriter(fs);
        }
        catch (IOException e) {
            Debug.LogErrorFormat("Failed StreamWriter {0}", e.Message);
            return;
        }

        sw.Write(jsonStr);
        sw.Close();
        fs.Close();

        Debug.LogWarning("Save Json File: " + path);
    }

    /// <summary>
    /// A missing key returns default(T) without a log; an empty stored string logs an error and
    /// returns default(T) too.
    /// </summary>
    public static T LoadPlayerPrefab()
    {
        string fileName = ClassToFileName;
        string jsonStr = string.Empty;
        if (!PlayerPrefs.HasKey(fileName)) {
            return default(T);
        }

        jsonStr = PlayerPrefs.GetString(fileName);
        if (string.IsNullOrEmpty(jsonStr)) {
            Debug.LogError("string is null");
            return default(T);
        }

        var data = DeSerializeJsonToObject(jsonStr);
        Debug.Log("Table Load Json(save) PlayerPrefab: " + fileName);

        return data;
    } // LoadPlayerPrefab

    /// <summary>
    /// Reads the file SaveStreamPath writes into the same folder; passing true lets StreamReader
    /// take the encoding from a byte order mark, and the finally block closes both streams whether
    /// ReadToEnd succeeds or throws.
    /// </summary>
    public static T LoadStreamPath(string path)
    {
        path = Path.Combine(path, ClassToFileName + SUFFIX);
        if (!File.Exists(path)) {
            return default(T);
        }

        FileStream fs = null;
        try {
            fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        }
        catch (IOException e) {
            Debug.LogErrorFormat("Failed FileStream Open - {0}", e.Message);
            return default(T);
        }

        StreamReader sr = null;
        try {
            sr = new StreamReader(fs, true);
        }
        catch (IOException e) {
            Debug.LogErrorFormat("Failed StreamReader - {0}", e.Message);
            return default(T);
        }

        string jsonStr = string.Empty;
        try {
            jsonStr = sr.ReadToEnd();
        }
        catch (IOException e) {
            Debug.LogErrorFormat("Failed ReadToEnd {0}", e.Message);
            return default(T);
        }
        finally {
            sr.Close();
            fs.Close();
        }
        
        if (string.IsNullOrEmpty(jsonStr)) {
            Debug.LogError("string is null");
            return default(T);
        }
	
        var ret = DeSerializeJsonToObject(jsonStr);

        Debug.Log("Table Load Json(save) File: " + path);

        return ret;
    } // LoadStreamPath

    /// <summary>
    /// Any deserialization exception is logged and becomes default(T), which
    /// JsonTable_DataPaths.Load then reports as a failed load.
    /// </summary>
    public static T LoadDataText(string text)
    {
        if (string.IsNullOrEmpty(text)) {
            Debug.LogError("is null text");
            return default(T);
        }

        T ret = default(T);

        try {
            ret = DeSerializeJsonToObject(text);
        }
        catch (Exception e) {            
            Debug.LogErrorFormat("Failed LoadDatText {0}", e.Message);
            return default(T);
        }
        return ret;
    }

    /// <summary>
    /// Resources paths carry no extension, so LoadDataPath("Tables", null) with T = ItemData loads
    /// Resources/Tables/ItemData.
    /// </summary>
    public static T LoadDataPath(string path, string filename)
    {
        if(filename != null) {
            path = Path.Combine(path, filename);
        }
        else {
            path = Path.Combine(path, ClassToFileName);
        }

        var textAsset = Resources.Load<TextAsset>(path);
        if (textAsset == null) {
            Debug.LogError("Not Find Json File - Resources/" + path);
            return default(T);
        }        

        var data = DeSerializeJsonToObject(textAsset.text);
        Debug.LogWarning("Complete Load Json(data) File: " + path);

        return data;
    } // LoadDataPath
}
