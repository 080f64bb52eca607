/*
 * Fetches a text file through the downloader and saves it under a local folder, and reads files
 * back from the persistent data path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;
using System.Collections;


public static class WWWText {

	/* read text from file */
	static string ReadFromLocalFile (string fileName) {
		string filePath = Application.persistentDataPath + "/" + fileName;
		if (!File.Exists(filePath)) {
			// A missing file yields an empty string rather than an exception.
			return string.Empty;
		}
		return File.ReadAllText(filePath, System.Text.Encoding.UTF8);
	}
    private static void WriteToLocalFile(string path, string fileName, string text) {
		if (!Directory.Exists(path)) {
			Directory.CreateDirectory(path);
		}

		string filePath = System.IO.Path.Combine(path, fileName);
		System.IO.File.WriteAllText(filePath, text);
    }

    public static IEnumerator DownloadToDisk(string inputPath, string outPath, string fileName, System.Action<string> callback) {
		string url = inputPath + "/" + fileName;
		yield return WWWDownloader.DownloadFile( url, delegate (string text, byte[] bytes) {
			// Only non-empty text is written, but the callback runs either way and receives null
			// when the download failed.
			if (!String.IsNullOrEmpty(text)) {
                WriteToLocalFile(outPath, fileName, text);
            }
			if (callback != null) {
                callback(text);
            }	
		});
	}
}
