// Stand-in for UnityEngine.Animator, AnimatorStateInfo and RuntimeAnimatorController (Unity is a host and is not rebuilt).
// An animator keeps its parameters; with a controller it runs the controller's state machine in game time (at its
// speed), else it stays in no state. A controller is a text file `<path>.controller` under the resources folder:
//   state <name> <tag> <seconds>           the first one is the default state
//   <from|Any> > <to> [param] [!param]...  taken when the bool parameters are so (no condition: when the state's time is over)
// Transitions are immediate (never in a transition); Any does not lead to the state already playing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		internal readonly List<string[]> states = new List<string[]>(), transitions = new List<string[]>();

		internal RuntimeAnimatorController(string[] lines)
		{
			foreach (string raw in lines)
			{
				string[] w = raw.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
				if (w.Length == 0 || w[0].StartsWith("#")) continue;
				if (w[0] == "state") states.Add(w); else transitions.Add(w);
			}
		}
	}

	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(string name, string tag, float length, float time)
		{
			nameHash = Animator.StringToHash(name);
			tagHash = Animator.StringToHash(tag);
			this.length = length;
			normalizedTime = length > 0f ? time / length : 0f;
		}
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
		RuntimeAnimatorController controller;
		string[] state;
		float stateTime, lastTime;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set { controller = value; state = value == null || value.states.Count == 0 ? null : value.states[0]; stateTime = 0f; lastTime = Time.time; }
		}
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
		public bool GetBool(string name) { object v; return values.TryGetValue(StringToHash(name), out v) && v is bool && (bool)v; }
		public void SetFloat(string name, float value) { values[StringToHash(name)] = value; }
		public float GetFloat(string name) { object v; return values.TryGetValue(StringToHash(name), out v) && v is float ? (float)v : 0f; }
		public void SetInteger(string name, int value) { values[StringToHash(name)] = value; }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

		public bool IsInTransition(int layerIndex) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Advance();
			return state == null ? default(AnimatorStateInfo) : new AnimatorStateInfo(state[1], state[2], Length(state), stateTime);
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }

		static float Length(string[] s) { return float.Parse(s[3], System.Globalization.CultureInfo.InvariantCulture); }

		// The state machine brought up to the present: time passes in the state, then one transition may be taken.
		void Advance()
		{
			if (state == null) return;
			stateTime += (Time.time - lastTime) * speed;
			lastTime = Time.time;
			if (!enabled) return;
			foreach (string[] t in controller.transitions)
			{
				bool any = t[0] == "Any";
				if (!(any ? t[2] != state[1] : t[0] == state[1])) continue;
				bool ok = t.Length > 3 || stateTime >= Length(state);
				for (int i = 3; i < t.Length; i++) ok &= t[i][0] == '!' ? !GetBool(t[i].Substring(1)) : GetBool(t[i]);
				if (!ok) continue;
				state = controller.states.Find(s => s[1] == t[2]);
				stateTime = 0f;
				return;
			}
		}
	}
}
