/*
 * Token kinds a JSON reader reports: bounds, property names, typed numbers, strings, booleans and
 * null.
 */
namespace LitJson
{
    public enum JsonToken
    {
        None,

        ObjectStart,
        PropertyName,
        ObjectEnd,

        ArrayStart,
        ArrayEnd,

        Int,
        Long,
        Double,
        Float,

        String,

        Boolean,
        Null,
    }
}
