using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Downloads a file once and keeps it in Application.persistentDataPath under the URL's file name;
/// Response stays null when the download fails.
/// </summary>
public class DownloadRequest
{
	string url;
	public ResponseData Response;

	public DownloadRequest(string url)
	{
		this.url = url;
	}

	public IEnumerator Send()
	{
		// The cache key is only the file name of the URL's path, with the query string dropped.
		// For example, ".../a/p.xml?v=2" and ".../b/p.xml" both map to p.xml.
		string path = Path.Combine(Application.persistentDataPath, Path.GetFileName(new Uri(url).AbsolutePath));
		// A file already on disk is used without any request, so it is never fetched again.
		if (!File.Exists(path))
		{
			UnityWebRequest request = UnityWebRequest.Get(url);
			yield return request.SendWebRequest();
			if (request.result == UnityWebRequest.Result.Success)
			{
				// Only a successful body is written, so a failure leaves no file and the next Send
				// tries again.
				File.WriteAllBytes(path, request.downloadHandler.data);
				request.Dispose();
			}
			else
			{
				ConsoleLog.LogError("Download of " + url + " failed: " + request.error);
				request.Dispose();
				yield break;
			}
		}
		Response = new ResponseData { cacheInfo = new CacheInfo { path = path } };
	}//

	public class ResponseData
	{
		public CacheInfo cacheInfo;
	}

	public class CacheInfo
	{
		public string path;

		public string GetLocalFilePath()
		{
			return path;
		}
	}
}//
