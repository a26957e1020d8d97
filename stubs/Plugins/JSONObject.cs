// Replaces the JSONObject plug-in: a parsed JSON value with the members ixroRex/Utils.cs reads
// (GetField, IsNumber, IsString, IsBool, IsArray, n, str, b, list), built from JSON text.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class JSONObject
{
	public enum Type
	{
		NULL,
		STRING,
		NUMBER,
		OBJECT,
		ARRAY,
		BOOL
	}

	public Type type = Type.NULL;
	public float n;
	public string str;
	public bool b;
	public List<JSONObject> list = new List<JSONObject> ();
	public List<string> keys = new List<string> ();

	public JSONObject (string json) : this (JsonDocument.Parse (json).RootElement)
	{
	}

	JSONObject (JsonElement e)
	{
		switch (e.ValueKind) {
		case JsonValueKind.String:
			type = Type.STRING;
			str = e.GetString ();
			break;
		case JsonValueKind.Number:
			type = Type.NUMBER;
			n = (float)e.GetDouble ();
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			type = Type.BOOL;
			b = e.GetBoolean ();
			break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			list = e.EnumerateArray ().Select (x => new JSONObject (x)).ToList ();
			break;
		case JsonValueKind.Object:
			type = Type.OBJECT;
			foreach (JsonProperty p in e.EnumerateObject ()) {
				keys.Add (p.Name);
				list.Add (new JSONObject (p.Value));
			}
			break;
		}
	}

	public bool IsNumber { get { return type == Type.NUMBER; } }
	public bool IsString { get { return type == Type.STRING; } }
	public bool IsBool { get { return type == Type.BOOL; } }
	public bool IsArray { get { return type == Type.ARRAY; } }

	/// <summary>The value under the key of an object, or null when there is none.</summary>
	public JSONObject GetField (string name)
	{
		int i = keys.IndexOf (name);
		return i < 0 ? null : list [i];
	}
}
