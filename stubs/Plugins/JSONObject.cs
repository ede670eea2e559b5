// Stand-in for the JSONObject plugin (JSON reader), for this project's callers; parses with System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    // Elements of an array, or the values of an object (in order); null for other types.
    public List<JSONObject> list;
    public string str;
    public float n;
    public bool b;

    private List<string> mKeys;

    // Text that is not valid JSON gives a NULL object: no list, and this[key] is null.
    public JSONObject(string text)
    {
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(text ?? string.Empty))
            {
                Load(doc.RootElement);
            }
        }
        catch (JsonException)
        {
            type = Type.NULL;
        }
    }

    private JSONObject(JsonElement e)
    {
        Load(e);
    }

    private void Load(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                list = new List<JSONObject>();
                mKeys = new List<string>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    mKeys.Add(p.Name);
                    list.Add(new JSONObject(p.Value));
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                list = new List<JSONObject>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(new JSONObject(item));
                }
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = e.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                n = (float)e.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = e.GetBoolean();
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    // Value of the first field with that key; null when missing or when this is not an object.
    public JSONObject this[string key]
    {
        get
        {
            if (mKeys == null)
            {
                return null;
            }
            int i = mKeys.IndexOf(key);
            return i < 0 ? null : list[i];
        }
    }

    public JSONObject this[int index]
    {
        get { return list[index]; }
    }

    public static implicit operator bool(JSONObject o)
    {
        return (object)o != null;
    }
}
