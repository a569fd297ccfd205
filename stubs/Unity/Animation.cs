// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip and WrapMode (Unity is a host and is not rebuilt):
// keeps state only. A played state runs on Time.time at its speed and, unless it loops, stops once its clip's length has passed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		// Set by whoever makes the clip (the host or a loader): there is no curve data to measure.
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		readonly Animation owner;
		bool on;
		float t, sp = 1f, stamp;
		WrapMode wrap;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			this.clip = clip;
			this.name = name;
			wrap = clip == null ? WrapMode.Default : clip.wrapMode;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public float weight { get; set; }
		public float length { get { return clip == null ? 0f : clip.length; } }
		public WrapMode wrapMode { get { return wrap; } set { Advance(); wrap = value; } }
		public bool enabled { get { Advance(); return on; } set { Advance(); on = value; } }
		public float speed { get { return sp; } set { Advance(); sp = value; } }
		public float time { get { Advance(); return t; } set { Advance(); t = value; } }
		public float normalizedTime { get { float l = length; return l > 0f ? time / l : 0f; } set { time = value * length; } }

		// Brings time up to Time.time; a state that does not loop stops and rewinds at the end of its clip.
		void Advance()
		{
			float now = Time.time;
			if (on)
			{
				t += (now - stamp) * sp;
				WrapMode w = wrap == WrapMode.Default ? owner.wrapMode : wrap;
				if ((w == WrapMode.Default || w == WrapMode.Once) && (sp >= 0f ? t >= length : t <= 0f))
				{
					on = false;
					t = 0f;
				}
			}
			stamp = now;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		readonly List<string> queued = new List<string>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		// On a blank object (a placeholder prefab) a clip that the run does not have is a blank one, of length 0.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state = states.Find(s => s.name == name);
				if (state == null && gameObject != null && gameObject.blank)
				{
					state = new AnimationState(this, new AnimationClip { name = name }, name);
					states.Add(state);
				}
				return state;
			}
		}
		public bool isPlaying { get { Pump(); return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(this, clip, newName));
		}

		public bool Play() { return clip != null && Play(clip.name); }

		// Stops the other states; a state that was not playing starts from its beginning.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in states)
				if (s != state && s.enabled) { s.enabled = false; s.time = 0f; }
			if (!state.enabled) state.time = 0f;
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		// Plays the state once all the others have stopped.
		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = this[animation];
			if (state != null) { queued.Add(animation); Pump(); }
			return state;
		}
		void Pump()
		{
			while (queued.Count > 0 && !states.Exists(s => s.enabled)) { string n = queued[0]; queued.RemoveAt(0); Play(n); }
		}

		public void Stop() { queued.Clear(); foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
		// Applies the current pose; nothing is drawn here.
		public void Sample() { }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
	}
}
