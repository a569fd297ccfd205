/*
 * Helper types for mapping between JSON and objects. PropertyMetadata records a member, whether it
 * is a field, and its type. Delegates cover import, export and making JsonData wrappers.
 */
using System;
using System.Reflection;


namespace LitJson
{
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }

    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);
    
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    internal delegate void ExporterFunc(object obj, JsonWriter writer);

    internal delegate object ImporterFunc(object input);

    public delegate JsonData WrapperFactory();
}
