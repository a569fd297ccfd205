// Stand-in for MsgPack.ObjectPacker (outside library): MessagePack (NuGet) does the work.
// An object packs as a map of its public instance fields keyed by field name (properties are left out);
// null packs as nil, arrays/lists/dictionaries as MessagePack arrays/maps, enums as their numbers.
// Unpacking fills a new object (its constructor's values stay for keys the data lacks; unknown keys are skipped).
using System;
using System.Collections.Generic;
using System.Reflection;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

namespace MsgPack
{
	public class ObjectPacker
	{
		static readonly MessagePackSerializerOptions Options = MessagePackSerializerOptions.Standard.WithResolver(
			CompositeResolver.Create(BuiltinResolver.Instance, DynamicEnumResolver.Instance, DynamicGenericResolver.Instance,
				PrimitiveObjectResolver.Instance, FieldResolver.Instance));

		public byte[] Pack(object o)
		{
			return MessagePackSerializer.Serialize(o == null ? typeof(object) : o.GetType(), o, Options);
		}

		public T Unpack<T>(byte[] buf)
		{
			return MessagePackSerializer.Deserialize<T>(buf, Options);
		}

		class FieldResolver : IFormatterResolver
		{
			public static readonly FieldResolver Instance = new FieldResolver();

			public IMessagePackFormatter<T> GetFormatter<T>()
			{
				return typeof(T).IsPrimitive || typeof(T).IsAbstract || typeof(T).IsInterface ? null : FieldFormatter<T>.Instance;
			}
		}

		class FieldFormatter<T> : IMessagePackFormatter<T>
		{
			public static readonly FieldFormatter<T> Instance = new FieldFormatter<T>();
			static readonly FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
			static readonly Dictionary<string, FieldInfo> byName = new Dictionary<string, FieldInfo>();

			static FieldFormatter()
			{
				foreach (FieldInfo f in fields) byName[f.Name] = f;
			}

			public void Serialize(ref MessagePackWriter writer, T value, MessagePackSerializerOptions options)
			{
				if (value == null) { writer.WriteNil(); return; }
				writer.WriteMapHeader(fields.Length);
				foreach (FieldInfo f in fields) {
					writer.Write(f.Name);
					MessagePackSerializer.Serialize(f.FieldType, ref writer, f.GetValue(value), options);
				}
			}

			public T Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
			{
				if (reader.TryReadNil()) return default(T);
				object o = Activator.CreateInstance(typeof(T), true);
				int n = reader.ReadMapHeader();
				for (int i = 0; i < n; i++) {
					FieldInfo f = null;
					if (reader.NextMessagePackType == MessagePackType.String) byName.TryGetValue(reader.ReadString(), out f);
					else reader.Skip();
					if (f == null) reader.Skip();
					else if (!(f.FieldType.IsValueType && reader.TryReadNil())) f.SetValue(o, MessagePackSerializer.Deserialize(f.FieldType, ref reader, options));
				}
				return (T)o;
			}
		}
	}
}
