using UnityEngine;

public class ParticleDestroy : MonoBehaviour {
	public bool destroyOnParticleEnd; //if false one's using duration

	ParticleSystem[] particles;
	public float duration = 1.0f;
	float createTime;

	// Use this for initialization
	void Start() {
		particles = this.GetComponentsInChildren<ParticleSystem> ();
		createTime = Time.time;
	}

	// Update is called once per frame
	void Update () {
		// With no child particle systems, this mode never destroys the object.
		if (destroyOnParticleEnd) {
			if (particles != null && particles.Length > 0) {
				bool isFinish = true;//all particle is end
				foreach(ParticleSystem p in particles){
					if(p.isPlaying) {
						isFinish = false;
						break;
					}
				}
				if(isFinish){
					Destroy (gameObject);
				}
			}
		} 
		else
		{
			// Time.time follows the time scale, so a paused or slowed game delays removal.
			if (Time.time > createTime + duration) {
				Destroy (gameObject);
			}
		}
	}
}
