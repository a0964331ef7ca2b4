// Stand-in for the Facebook SDK (Facebook.Unity), which cannot be had here. Sign-in is a plain stand-in:
// the signed-in user is this machine's user, and a Graph query on "me" answers the fields it asks for.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST
    }

    public interface IResult
    {
        string RawResult { get; }
    }

    public class GraphResult : IResult
    {
        public string RawResult { get; set; }
    }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public static class FB
    {
        public static void API(string query, HttpMethod method, FacebookDelegate<IResult> callback, Dictionary<string, string> formData)
        {
            JsonObject json = new JsonObject();
            string[] parts = query.Split('?');
            if (parts[0] == "me")
            {
                Dictionary<string, string> me = new Dictionary<string, string> { { "id", SPFacebook.instance.UserId }, { "name", Environment.UserName } };
                string fields = parts.Length > 1 && parts[1].StartsWith("fields=") ? parts[1].Substring(7) : "id,name";
                foreach (string field in fields.Split(','))
                {
                    if (me.ContainsKey(field))
                    {
                        json[field] = me[field];
                    }
                }
            }
            else
            {
                json["error"] = "Unsupported query: " + query;
            }
            callback(new GraphResult { RawResult = json.ToJsonString() });
        }
    }
}
