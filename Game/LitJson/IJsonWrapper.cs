/*
 * JsonType lists the kinds a JSON value can hold, with Float kept apart from Double. IJsonWrapper
 * describes one node that works both as a list and as an ordered dictionary. For each kind it
 * offers Is, Get and Set members, plus SetJsonType to change the kind. ToJson either returns the
 * text or writes into a given JsonWriter.
 */
using System.Collections;
using System.Collections.Specialized;


namespace LitJson
{
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean,
        Float,
    }

    public interface IJsonWrapper : IList, IOrderedDictionary
    {
        bool IsArray   { get; }
        bool IsBoolean { get; }
        bool IsDouble  { get; }
        bool IsInt     { get; }
        bool IsLong    { get; }
        bool IsObject  { get; }
        bool IsString  { get; }
        bool IsFloat   { get; }

        bool     GetBoolean ();
        double   GetDouble ();
        float    GetFloat ();
        int      GetInt ();
        JsonType GetJsonType ();
        long     GetLong ();
        string   GetString ();

        void SetBoolean  (bool val);
        void SetDouble   (double val);
        void SetFloat    (float val);
        void SetInt      (int val);
        void SetJsonType (JsonType type);
        void SetLong     (long val);
        void SetString   (string val);

        string ToJson ();
        void   ToJson (JsonWriter writer);
    }
}
