/*
 * Downloads one URL at a time through a coroutine, tracks progress in a shared static state and
 * hands text and bytes to a callback. Concurrent callers wait until the state leaves Downloading,
 * and each request then gets a cache-busting query and a ten-second limit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.Collections;

public static class WWWDownloader {
    public delegate void CompleteDownload(string text, byte[] bytes);
	public static DownloadState m_downloadState = WWWDownloader.DownloadState.Ready;

    public enum DownloadState {
        Ready = 0,
        Retry,
        Downloading,
        Failed,
        Completed
    }

	// delay 시간
	private static readonly float WaitRequest_Time 		= 10.0f;
    public static bool IsDownloading { 
		// Also true in the Retry and Failed states.
		get { return WWWDownloader.DownloadState.Ready != WWWDownloader.m_downloadState && WWWDownloader.DownloadState.Completed != WWWDownloader.m_downloadState; }
    }

	/* 
	 *  services-를 사용하기위해서 캐쉬랜덤 url필요
	*/
	public static string URLAntiCacheRandomizer(string url) { 
		string num = string.Empty;
		{ // create the two big numbers
        	// Each range yields a seven-digit number, so the query value has 14 digits.
        	num += UnityEngine.Random.Range(1000000, 8000000).ToString();
        	num += UnityEngine.Random.Range(1000000, 8000000).ToString();
    	}

        // Put url together
        return url + "?p=" + num;
    }
	public static IEnumerator DownloadFile(string url, CompleteDownload callback) { // 파일 다운
        while (m_downloadState == DownloadState.Downloading) {
            yield return null;
        }

		url = string.Copy( URLAntiCacheRandomizer(url) );
		m_downloadState = WWWDownloader.DownloadState.Downloading;
		var www = new WWW(url);
		var time = Time.time;
		while (!www.isDone) {
			// On timeout the request is disposed and set to null, which the check below reports as
			// a timeout failure, passing null arguments to the callback.
			if( Time.time > time + WaitRequest_Time) {
				www.Dispose();
				www = null;
				break;
			}
			yield return null;
		}

		if(null==www || !String.IsNullOrEmpty(www.error)){
			m_downloadState = WWWDownloader.DownloadState.Failed;
			Debug.LogErrorFormat("[ERROR] Failed DownloadFile {0} {1}", null != www ? www.error : "timeout", url);
			callback(null, null);
		}
		else{
			m_downloadState = WWWDownloader.DownloadState.Completed;
			callback(www.text, www.bytes);
		}

		if(null!=www){
			www.Dispose();
		}
    }
}
