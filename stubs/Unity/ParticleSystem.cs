// Stand-in for UnityEngine.ParticleSystem (Unity is a host and is not rebuilt): nothing is emitted; it keeps its settings
// and plays on Time.time: a system that does not loop stops after its duration, and is stopped once the last particle's lifetime has passed.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool playing;
		float started, end;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public float startLifetime { get; set; } = 5f;

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && Time.time >= started + duration) { playing = false; end = started + duration + startLifetime; }
				return playing;
			}
		}
		public bool isStopped { get { return !isPlaying && Time.time >= end; } }

		ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
				if (!p.isPlaying) { p.playing = true; p.started = Time.time; }
		}
		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
				if (p.isPlaying) { p.playing = false; p.end = Time.time + p.startLifetime; }
		}
	}
}
