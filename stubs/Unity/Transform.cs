// Stand-in for UnityEngine.Transform (Unity is a host and is not rebuilt): the hierarchy and the local pose;
// world values are worked out through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// Setting the parent keeps the world pose, as in Unity.
		public Transform parent
		{
			get { return parentT; }
			set
			{
				if (value == parentT) return;
				for (Transform p = value; p != null; p = p.parentT)
					if (p == this) { Debug.LogError("Cannot make " + name + " a child of itself"); return; }
				Vector3 pos = position, s = WorldScale;
				Quaternion rot = rotation;
				bool was = gameObject.activeInHierarchy;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.WorldScale;
				localScale = new Vector3(ps.x == 0f ? s.x : s.x / ps.x, ps.y == 0f ? s.y : s.y / ps.y, ps.z == 0f ? s.z : s.z / ps.z);
				if (was != gameObject.activeInHierarchy) gameObject.ActiveChanged(!was);
			}
		}

		internal Vector3 WorldScale
		{
			get
			{
				Vector3 s = localScale, p = parentT == null ? Vector3.one : parentT.WorldScale;
				return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
			}
		}

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the List's ArgumentOutOfRangeException in this stub,
		/// whereas Unity throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		// A child by name, or by a path of names "a/b/c" below this one (inactive children too).
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children)
					if (!c.destroyed && c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = localScale;
			Vector3 v = localPosition + localRotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
			return parentT == null ? v : parentT.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(localRotation) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPosition), s = localScale;
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
		public void Translate(float x, float y, float z) { position = position + TransformDirection(new Vector3(x, y, z)); }

		// Walks the children by index, as Unity does, so that a child removed meanwhile does not break the loop.
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++) yield return children[i];
		}
	}
}
