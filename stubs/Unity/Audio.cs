// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener (Unity is a host and is not rebuilt): nothing sounds;
// a source keeps its settings and plays on Time.realtimeSinceStartup (sound ignores the time scale) until its clip's length has passed.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Set by whoever makes the clip (the host or a loader): there are no samples to measure.
		public float length { get; set; }
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float from, at, shotsEnd;

		static float Now { get { return Time.realtimeSinceStartup; } }

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float minDistance { get; set; } = 1f;

		// Position in the clip, in seconds.
		public float time
		{
			get
			{
				float l = clip == null ? 0f : clip.length, t = paused || !playing ? at : at + (Now - from) * pitch;
				return loop && l > 0f ? t % l : Mathf.Min(t, l);
			}
			set { at = value; from = Now; }
		}

		public bool isPlaying
		{
			get
			{
				if (playing && !paused && !loop && clip != null && at + (Now - from) * pitch >= clip.length) { playing = false; at = 0f; }
				return playing && !paused || Now < shotsEnd;
			}
		}

		// After Pause, Play goes on from where it stopped.
		public void Play()
		{
			if (clip == null) return;
			if (!paused) at = 0f;
			playing = true;
			paused = false;
			from = Now;
		}

		public void Pause() { if (playing && !paused) { at = time; paused = true; } }
		public void Stop() { playing = paused = false; at = 0f; shotsEnd = 0f; }

		// A one-shot plays beside the clip and ends after its own length.
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null) shotsEnd = Mathf.Max(shotsEnd, Now + clip.length / (pitch > 0f ? pitch : 1f));
		}
	}
}
