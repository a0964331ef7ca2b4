// Stand-in for the JSONObject plug-in, which cannot be had here: a JSON value read with System.Text.Json.
using System.Text.Json.Nodes;

public class JSONObject
{
    JsonNode node;

    public JSONObject(string json)
    {
        node = JsonNode.Parse(json);
    }

    JSONObject(JsonNode node)
    {
        this.node = node;
    }

    public JSONObject GetField(string name)
    {
        JsonObject obj = node as JsonObject;
        return obj != null && obj.ContainsKey(name) ? new JSONObject(obj[name]) : null;
    }

    public override string ToString()
    {
        return node == null ? "null" : node.ToJsonString();
    }
}
