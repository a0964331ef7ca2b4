/*
 * Downloads a picture through DownloadRequest's file cache and shows it as an Image's override
 * sprite. The work runs as a coroutine on UIManagerScript's instance, so UIManagerScript must be
 * awake. The callback runs whether or not the picture loaded.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class LoadApiDataManager : CSharpSingleton<LoadApiDataManager>
{
	/// <summary>
	/// Downloads the picture and shows it over the image's own sprite.
	/// </summary>
	public void DownloadImage(string url, Image image, Action onComplete = null)
	{
		UIManagerScript.Instance.StartCoroutine(DownloadImageCoroutine(url, image, onComplete));
	}//

	IEnumerator DownloadImageCoroutine(string url, Image image, Action onComplete)
	{
		DownloadRequest request = new DownloadRequest(url);
		yield return request.Send();

		// A failed download gives an empty path, which File.Exists rejects, so the image keeps its
		// own sprite.
		string path = request.Response == null ? string.Empty : request.Response.cacheInfo.GetLocalFilePath();
		Texture2D texture = new Texture2D(2, 2);
		if (File.Exists(path) && texture.LoadImage(File.ReadAllBytes(path)))
		{
			texture.name = Path.GetFileName(path);
			image.overrideSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
		if (onComplete != null)
		{
			onComplete();
		}
	}//
}//
