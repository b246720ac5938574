// Small stand-in for the missing JSONArray.cs of the Boomlagoon JSON library, parsing through System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace Boomlagoon.JSON
{
  public class JSONArray
  {
    private readonly List<JSONValue> values = new List<JSONValue>();

    internal JSONArray(JsonElement e)
    {
      foreach (JsonElement item in e.EnumerateArray()) {
        values.Add(new JSONValue(item));
      }
    }

    public int Length { get { return values.Count; } }

    public JSONValue this[int index] { get { return values[index]; } }
  }
}
