/*
 * Records a bundle file's CRC32 and builds name-to-CRC tables by hashing every file in a folder.
 * The same table format serves as the local client table and as the exported version file.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class AssetBundleVersion : JsonTable_SavePath<Dictionary<string, AssetBundleVersion>>
{
    public uint crc32;

    public AssetBundleVersion (uint crc)
	{
        this.crc32 = crc;
	}


    public static void ExportVersionFile (string path)
    {
        if (Directory.Exists (path) == false)
            Directory.CreateDirectory (path);

        Dictionary<string, AssetBundleVersion> table = AssetBundleVersion.CreateVersionTable (path);
        // The table is saved with the folder path it was built from.
        JsonTable<Dictionary<string, AssetBundleVersion>>.SaveStreamPath (table, path);

        Debug.LogFormat ("AssetBundleVersion.txt - {0} AssetBundleVersion.txt", path);
    }


    //バージョンテーブル生成
    public static Dictionary<string, AssetBundleVersion> CreateVersionTable (string path)
    {
        Dictionary<string, AssetBundleVersion> table = new Dictionary<string, AssetBundleVersion> ();

        // A missing folder yields null, not an empty table. IsMatchVersion treats that as no entry
        // for every bundle.
        if (Directory.Exists (path) == false)
            return null;
        // Only files at the top of the folder are hashed; subfolders are skipped.
        string[] files = Directory.GetFiles (path);

        foreach ( var filePath in files)
        {
            string extensionName = System.IO.Path.GetExtension (filePath);
            // Files whose extension contains ".manifest" are skipped. The key is the bare file
            // name, which matches the bundle names used elsewhere.
            if (extensionName.Contains (".manifest"))
                continue;

            var crc32 = new Crc32 ();
            var crc = crc32.GetCRC32 (filePath);
            table.Add (System.IO.Path.GetFileName(filePath), new AssetBundleVersion (crc));
        }

        return table;
    }
}
