// Small stand-in for the missing JSONObject.cs of the Boomlagoon JSON library, parsing through System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace Boomlagoon.JSON
{
  /// <summary>
  /// In this stub a JSONObject can only be parsed and read, unlike Boomlagoon's, which can also be
  /// built and changed through Add and a settable indexer.
  /// </summary>
  public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
  {
    private readonly List<KeyValuePair<string, JSONValue>> pairs = new List<KeyValuePair<string, JSONValue>>();

    internal JSONObject(JsonElement e)
    {
      foreach (JsonProperty p in e.EnumerateObject()) {
        pairs.Add(new KeyValuePair<string, JSONValue>(p.Name, new JSONValue(p.Value)));
      }
    }

    /// <summary>Null when the text is not a JSON object.</summary>
    public static JSONObject Parse(string text)
    {
      try {
        using (JsonDocument doc = JsonDocument.Parse(text)) {
          return doc.RootElement.ValueKind == JsonValueKind.Object ? new JSONObject(doc.RootElement) : null;
        }
      } catch (JsonException) {
        return null;
      }
    }

    /// <summary>The key's value (the last if repeated), null when missing.</summary>
    private JSONValue Get(string key)
    {
      for (int i = pairs.Count - 1; i >= 0; i--) {
        if (pairs[i].Key == key) return pairs[i].Value;
      }
      return null;
    }

    public JSONObject GetObject(string key) { JSONValue v = Get(key); return v == null ? null : v.Obj; }
    public JSONArray GetArray(string key) { JSONValue v = Get(key); return v == null ? null : v.Array; }
    public string GetString(string key) { JSONValue v = Get(key); return v == null ? null : v.Str; }
    public double GetNumber(string key) { JSONValue v = Get(key); return v == null ? 0 : v.Number; }
    public bool GetBoolean(string key) { JSONValue v = Get(key); return v != null && v.Boolean; }

    public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { return pairs.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }
}
