// Stand-in for the Unity 4 shortcut properties of GameObject and Component (Unity is a host and is not rebuilt):
// each is GetComponent of its type.
namespace UnityEngine
{
	public sealed partial class GameObject
	{
		public GameObject gameObject { get { return this; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
	}

	public partial class Component
	{
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}
