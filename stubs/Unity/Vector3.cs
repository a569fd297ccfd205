// Stand-in for UnityEngine.Vector3. SKELETON: the maths helper grows this file.
namespace UnityEngine
{
	public partial struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}
}
