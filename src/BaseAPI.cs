using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A call to the game server: GET without a body, else POST of the body as JSON.
/// </summary>
public class BaseAPI
{
	public bool Success;
	public string Error;
	string responseText;

	public IEnumerator Send(string path, object body = null)
	{
		string url = GameConfig.server_url + path;
		UnityWebRequest request = body == null ? UnityWebRequest.Get(url) : UnityWebRequest.Post(url, JsonUtility.ToJson(body), "application/json");
		yield return request.SendWebRequest();

		// The text is kept before the request is disposed below, so Read<T> works after Send has
		// ended.
		responseText = request.downloadHandler.text;
		Success = request.result == UnityWebRequest.Result.Success;
		if (!Success)
		{
			ErrorAnswer answer = null;
			try
			{
				// Only a protocol error (the server answered with an error status) is read as
				// {"error": ...}; any other failure keeps request.error.
				answer = request.result == UnityWebRequest.Result.ProtocolError ? Read<ErrorAnswer>() : null;
			}
			catch (System.Exception)
			{
				// the body is no JSON answer (a proxy's error page): the request's own error stands
			}
			Error = answer != null && !string.IsNullOrEmpty(answer.error) ? answer.error : request.error;
		}
		request.Dispose();
	}//

	public T Read<T>()
	{
		return JsonUtility.FromJson<T>(responseText);
	}//

	[System.Serializable]
	class ErrorAnswer
	{
		public string error;
	}
}//
