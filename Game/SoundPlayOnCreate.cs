/*
 * On start, plays this object's AudioSource clip once through a new unparented object at the same
 * position and distance setting, at the option sound-effect volume. That object is destroyed when
 * the clip's length has passed.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundPlayOnCreate : MonoBehaviour {
	public SoundPlayOnCreate() {
	}
	
	// Use this for initialization
	void Start () {	
		if(audio && audio.clip){
			GameObject newObj = new GameObject("SoundObj");
			newObj.transform.position = gameObject.transform.position;
			
			AudioSource   cloneAudioComp = newObj.AddComponent<AudioSource>();
			cloneAudioComp.clip = audio.clip;
			cloneAudioComp.minDistance = audio.minDistance;
			
			cloneAudioComp.PlayOneShot(cloneAudioComp.clip, PainSys.GetOption().seVolume);
			
			Destroy (newObj, cloneAudioComp.clip.length);
		}
	}
}
