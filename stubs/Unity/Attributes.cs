// Stand-ins for UnityEngine's script attributes and SendMessageOptions (Unity is a host and is not rebuilt).
// RequireComponent is obeyed by AddComponent; SerializeField marks a field that Instantiate copies.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
