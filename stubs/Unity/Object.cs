// Stand-in for UnityEngine's object model (Unity is a host and is not rebuilt).
// SKELETON: the core helper grows this file.
namespace UnityEngine
{
	public partial class Object
	{
		public string name { get; set; }
	}

	public partial class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }
	}

	public partial class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public partial class MonoBehaviour : Behaviour
	{
	}

	public sealed partial class GameObject : Object
	{
		public Transform transform { get; internal set; }
	}

	public partial class Transform : Component
	{
	}
}
