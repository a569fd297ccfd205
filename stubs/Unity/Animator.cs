// Stand-in for UnityEngine.Animator, AnimatorStateInfo and RuntimeAnimatorController (Unity is a host and is not rebuilt):
// keeps its parameters only; there is no state machine, so it stays in no state and is never in a transition.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		public int nameHash { get; }
		public int tagHash { get; }
		public float length { get; }
		public float normalizedTime { get; }
		public bool IsName(string name) { return nameHash == Animator.StringToHash(name); }
	}

	public class Animator : Behaviour
	{
		// Parameters by name hash.
		readonly Dictionary<int, object> values = new Dictionary<int, object>();
		readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;

		// The CRC-32 of the name, as Unity hashes state and parameter names.
		public static int StringToHash(string name)
		{
			uint c = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
			{
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? c >> 1 ^ 0xEDB88320 : c >> 1;
			}
			return (int)~c;
		}

		public void SetBool(string name, bool value) { values[StringToHash(name)] = value; }
		public void SetFloat(string name, float value) { values[StringToHash(name)] = value; }
		public float GetFloat(string name) { object v; return values.TryGetValue(StringToHash(name), out v) && v is float ? (float)v : 0f; }
		public void SetInteger(string name, int value) { values[StringToHash(name)] = value; }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

		public bool IsInTransition(int layerIndex) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
	}
}
