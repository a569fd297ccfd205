// Stand-in for UnityEngine.Quaternion. SKELETON: the maths helper grows this file.
namespace UnityEngine
{
	public partial struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}
}
