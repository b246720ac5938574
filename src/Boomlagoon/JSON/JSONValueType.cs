/*
 * Lists the six kinds of value a JSON text can hold.
 */
namespace Boomlagoon.JSON
{
  public enum JSONValueType
  {
    String,
    Number,
    Object,
    Array,
    Boolean,
    Null,
  }
}
