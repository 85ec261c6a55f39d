// Stand-in for the JSONObject plug-in: a JSON value tree parsed with System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class JSONObject
{
	public List<string> keys;
	public List<JSONObject> list = new List<JSONObject>();
	public string str;
	public long i;
	double _number;
	string _json;

	public float n => (float)_number;
	public float f => (float)_number;

	public JSONObject(string text)
	{
		try
		{
			using var document = JsonDocument.Parse(text);
			Load(document.RootElement);
		}
		catch (JsonException) { }
	}

	JSONObject(JsonElement element) => Load(element);

	void Load(JsonElement e)
	{
		_json = e.GetRawText();
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				keys = new List<string>();
				foreach (var p in e.EnumerateObject())
				{
					keys.Add(p.Name);
					list.Add(new JSONObject(p.Value));
				}
				break;
			case JsonValueKind.Array:
				list.AddRange(e.EnumerateArray().Select(x => new JSONObject(x)));
				break;
			case JsonValueKind.String:
				str = e.GetString();
				break;
			case JsonValueKind.Number:
				_number = e.GetDouble();
				i = e.TryGetInt64(out var l) ? l : (long)_number;
				break;
		}
	}

	/// <summary>
	/// Returns the source text exactly as written, whitespace included, unlike the plug-in, which
	/// rebuilds the text from its parsed tree.
	/// </summary>
	public override string ToString() => _json;

	public JSONObject this[string key] => GetField(key);

	public JSONObject GetField(string key)
	{
		int x = keys?.IndexOf(key) ?? -1;
		return x < 0 ? null : list[x];
	}
}
