// Stand-in for Unity's web requests (UnityEngine.Networking) over real HTTP, and for Unity Analytics
// (UnityEngine.Analytics), whose events go to the player's log.
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data;

        public string text
        {
            get { return data == null ? null : Encoding.UTF8.GetString(data); }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;

        public override bool isDone
        {
            get { return task.IsCompleted; }
        }
    }

    public class UnityWebRequest
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        static readonly HttpClient client = new HttpClient();
        HttpRequestMessage message;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public Result result;
        public string error;
        public long responseCode;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { message = new HttpRequestMessage(HttpMethod.Get, uri) };
        }

        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, uri);
            message.Content = new StringContent(postData, Encoding.UTF8, contentType);
            return new UnityWebRequest { message = message };
        }

        public void Dispose()
        {
            message.Dispose();
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            return new UnityWebRequestAsyncOperation { task = Send() };
        }

        async Task Send()
        {
            try
            {
                HttpResponseMessage response = await client.SendAsync(message);
                responseCode = (long)response.StatusCode;
                downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                error = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
            }
            catch (HttpRequestException e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        /// <summary>
        /// Always gives Ok; Unity's CustomEvent can return other AnalyticsResult values, for
        /// example when analytics is disabled, and this enum has no other member.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            Debug.Log("Analytics: " + customEventName + (eventData == null ? "" : " " + JsonUtility.ToJson(eventData)));
            return AnalyticsResult.Ok;
        }
    }
}
