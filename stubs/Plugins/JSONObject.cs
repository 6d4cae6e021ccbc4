// Stand-in for the JSONObject JSON parser plug-in: parses with System.Text.Json. An object's
// property names are in keys, GetField gives a property's value, str a string value.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	public List<string> keys = new List<string>();
	public string str;
	readonly Dictionary<string, JSONObject> fields = new Dictionary<string, JSONObject>();

	// The depth and the two flags of the original signature are accepted and not used.
	public JSONObject(string text, int maxDepth, bool storeExcessLevels, bool strict)
	{
		using (JsonDocument doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
		{
			Read(doc.RootElement);
		}
	}

	JSONObject(JsonElement e)
	{
		Read(e);
	}

	void Read(JsonElement e)
	{
		if (e.ValueKind == JsonValueKind.Object)
		{
			foreach (JsonProperty p in e.EnumerateObject())
			{
				if (!fields.ContainsKey(p.Name))
				{
					keys.Add(p.Name);
				}
				fields[p.Name] = new JSONObject(p.Value);
			}
		}
		else if (e.ValueKind == JsonValueKind.String)
		{
			str = e.GetString();
		}
	}

	// The value of property name, or null when the object has none.
	public JSONObject GetField(string name)
	{
		JSONObject value;
		return fields.TryGetValue(name, out value) ? value : null;
	}
}
