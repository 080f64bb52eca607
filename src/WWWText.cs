using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;
using System.Collections;


public static class WWWText {

	/* read text from file */
	static string ReadToLocalFile (string fileName) {
		// Returns an empty string when the file is missing, so an empty file and a missing one
		// look the same.
		string str = Application.persistentDataPath + "/" + fileName;
		if (!File.Exists(str)) {
			return string.Empty;
		}
		return File.ReadAllText(str, System.Text.Encoding.UTF8);
	}
    private static void WriteToLocalFile(string path, string fileName, string text) {
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}

		string path2 = System.IO.Path.Combine(path, fileName);
		System.IO.File.WriteAllText(path2, text);
    }

    /// <summary>
    /// Nothing is written when the download fails or returns empty text, leaving any earlier copy
    /// on disk; the callback still runs either way.
    /// </summary>
    public static IEnumerator DownloadToDisk(string inputPath, string outPath, string fileName, System.Action<string> callback) {
		string url = inputPath + "/" + fileName;
		yield return WWWDownloader.DownloadFile( url, delegate (string text, byte[] bytes) {
			if (!String.IsNullOrEmpty(text)) {
                WriteToLocalFile(outPath, fileName, text);
            }
			if (callback != null) {
                callback(text);
            }	
		});
	}
}
