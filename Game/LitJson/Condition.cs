/*
 * Internal enum naming whether the current position is in an array, in an object, at a property or
 * at a value.
 */
namespace LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value,
    }
}
