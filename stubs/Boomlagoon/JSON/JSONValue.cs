// Small stand-in for the missing JSONValue.cs of the Boomlagoon JSON library, parsing through System.Text.Json.
using System.Text.Json;

namespace Boomlagoon.JSON
{
  public class JSONValue
  {
    public JSONValueType Type { get; private set; }
    public string Str { get; private set; }
    public double Number { get; private set; }
    public JSONObject Obj { get; private set; }
    public JSONArray Array { get; private set; }
    public bool Boolean { get; private set; }

    /// <summary>
    /// Here a value can only be made from a parsed element, while Boomlagoon's JSONValue also has
    /// public constructors for each value type.
    /// </summary>
    internal JSONValue(JsonElement e)
    {
      switch (e.ValueKind) {
        case JsonValueKind.String: Type = JSONValueType.String; Str = e.GetString(); break;
        case JsonValueKind.Number: Type = JSONValueType.Number; Number = e.GetDouble(); break;
        case JsonValueKind.Object: Type = JSONValueType.Object; Obj = new JSONObject(e); break;
        case JsonValueKind.Array: Type = JSONValueType.Array; Array = new JSONArray(e); break;
        case JsonValueKind.True:
        case JsonValueKind.False: Type = JSONValueType.Boolean; Boolean = e.GetBoolean(); break;
        default: Type = JSONValueType.Null; break;
      }
    }
  }
}
