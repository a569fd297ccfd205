/*
 * Plays audio through a queue of CommonAudioClipCommand entries: public calls append commands,
 * m_PlayMode holds the current step of the head command, and Update drives RunCommand until it
 * returns false. Play and stop requests fade the volume over the command's time. A finished
 * command is removed, and PlayCommand then takes the next one's mode. PlayFadeSelectLoop plays an
 * intro once, after which RunCommand queues the main clip as a loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class CommonAudioClip : MonoBehaviour
{
	public bool m_DontDestroyEnable = false;
	public bool m_SameEnable        = false;

	// Sound Components
	protected AudioClip       m_AudioClip;
	/// <summary>
	/// Step of the head command; PlayCommand casts the command's enum into it, which works because
	/// both enums share values such as PLAY 1, STOP 11 and WAIT 31.
	/// </summary>
	protected CommonAudioClip.CMD m_PlayMode;
	protected bool m_PlayEnable;
	/// <summary>
	/// Start time of the current fade or wait, and the volume that the fade moves toward or away
	/// from.
	/// </summary>
	protected float m_FadeStartTime;
	protected float m_FadeVolume;
	public float m_Volume = 1.0f;
	public float m_Volume2 = 1.0f;
	protected bool m_Mute;

	// next play
	protected bool m_SelectLoopFlg;
	protected AudioClip m_IntroClip;
	protected AudioClip m_MainClip;
	/// <summary>
	/// Raised on each RunCommand call that finds the intro stopped while it is still the current
	/// clip.
	/// </summary>
	public int m_LoopCount;

	private ArrayList m_CommandList = new ArrayList();

	public enum CMD
	{
		NON         = 0,
		PLAY        = 1,
		PLAY_ONE    = 2,
		PLAY_FADEIN = 3,
		ADD_PLAY    = 4,
		PLAY_SELECT = 5,
		STOP        = 11,
		STOP_FADEOUT = 12,
		PAUSE        = 21,
		WAIT         = 31,
		WAIT2        = 32,
		DELETE       = 99,       // 再生終了で削除
	}

	//--------------------------------------------
	// MonoBehaviour
	//--------------------------------------------
	public virtual void Start()
	{
		if (m_DontDestroyEnable)
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	public virtual void Update()
	{
		// Steps that only switch m_PlayMode return true so the next step runs in the same frame;
		// for example, PLAY starts the clip and PLAY_FADEIN then sets its volume.
		while (RunCommand())
		;
	}

	public bool RunCommand()
	{
		// The main clip is queued only when nothing else is waiting, so a queued stop or play
		// takes precedence over the loop.
		if (m_SelectLoopFlg && !audio.isPlaying && m_AudioClip == m_IntroClip)
		{
			m_LoopCount++;
			if (m_CommandList.Count == 0)
			{
				m_AudioClip = m_MainClip;
				SetCommandPlay(m_AudioClip, 0.0f);
			}
		}


		if (m_CommandList.Count <= 0)
		{
			if (!audio.isPlaying && m_PlayMode == CMD.DELETE)
			{
				OnDestroy();
			}
			return false;
		}

		var fade = 1.0f;
		var command = m_CommandList[0] as CommonAudioClipCommand;

		switch (m_PlayMode)
		{
		case CommonAudioClip.CMD.PLAY:
			PlayStart(command.m_AudioClip, true);
			// PlayStart set full volume, but the fade-in step that runs next in this frame drops
			// it to 0 and raises it over the fade time.
			m_FadeVolume = m_Volume * m_Volume2;
			m_FadeStartTime = Time.time;
			m_PlayMode = CommonAudioClip.CMD.PLAY_FADEIN;
			return true;

		case CommonAudioClip.CMD.PLAY_ONE:
			PlayStart(command.m_AudioClip, false);
			m_FadeVolume = m_Volume * m_Volume2;
			m_FadeStartTime = Time.time;
			m_PlayMode = CommonAudioClip.CMD.PLAY_FADEIN;
			return true;

		case CommonAudioClip.CMD.PLAY_FADEIN:
			fade = 1.0f;

			// Example: with a fade time of 2, one second in the volume is half the target; a fade
			// time of 0 ends the fade at once.
			if (command.m_FadeTime > 0.0f)
			{
				fade = (Time.time - m_FadeStartTime) / command.m_FadeTime;
			}
			if (fade < 1.0f)
			{
				audio.volume = m_FadeVolume * fade;
			}
			else
			{
				audio.volume = m_FadeVolume;
				RemoveCommandTop();
			}
			break;

		case CMD.STOP:
			m_FadeVolume = audio.volume;
			m_FadeStartTime = Time.time;
			m_PlayMode = CommonAudioClip.CMD.STOP_FADEOUT;
			return true;

		case CommonAudioClip.CMD.STOP_FADEOUT:
			fade = 0.0f;

			if (command.m_FadeTime > 0.0f)
			{
				// Example: with a fade time of 1, half a second in the volume is half the starting
				// value; at 0 or less the clip stops and the next command begins.
				fade = 1.0f - ((Time.time - m_FadeStartTime) / command.m_FadeTime);
			}
			if (fade > 0.0f)
			{
				audio.volume = m_FadeVolume * fade;
			}
			else
			{
				audio.volume = 0.0f;
				audio.Stop();
				RemoveCommandTop();
			}
			break;

		case CommonAudioClip.CMD.PAUSE:
			audio.Pause();
			RemoveCommandTop();
			break;

		case CommonAudioClip.CMD.WAIT:
			m_FadeStartTime = Time.time;
			m_PlayMode = CommonAudioClip.CMD.WAIT2;
			return true;
		
		case CommonAudioClip.CMD.WAIT2:
			// WAIT uses the command's fade time as the wait length; it is queued only through
			// AddCommand.
			if ((Time.time - m_FadeStartTime) > command.m_FadeTime)
			{
				RemoveCommandTop();
			}
			break;
		case CMD.DELETE:
			if (!audio.isPlaying) {
				OnDestroy();
			}
			break;

		}

		// Other steps return false, which ends this frame's loop in Update.
		return false;
	}

	/// <summary>
	/// Destroys the whole game object, not only this component.
	/// </summary>
	public virtual void OnDestroy()
	{
		GameObject.Destroy(gameObject);
	}

	//--------------------------------------------
	// General
	//--------------------------------------------
	public virtual void Play()
	{
		PlayCommand();
	}

	/// <summary>
	/// If something is playing, a stop with outTime is queued before the new clip; with
	/// m_SameEnable set and the same clip, nothing is queued.
	/// </summary>
	public void PlayFade(AudioClip aclip, float outTime, float inTime, bool loopEnable = true)
	{
		m_SelectLoopFlg = false;

		m_PlayEnable = true;
		if (audio.isPlaying)
		{
			if (m_SameEnable)
			{
				if (m_AudioClip == aclip)
				{
					return;	// 再生中と一緒
				}
			}
			SetCommandStop(outTime);
		}
		m_AudioClip = aclip;

		if (loopEnable)
		{
			SetCommandPlay(m_AudioClip, inTime);
		}
		else
		{
			SetCommandPlayOne(m_AudioClip, inTime);
		}
	}

	public void PlayFadeSelectLoop(AudioClip aclipIntro, AudioClip aclipMain)
	{
		// The flag makes RunCommand swap to the main clip once the intro ends.
		m_SelectLoopFlg = true;
		
		m_LoopCount = 0;
		
		m_PlayEnable = true;
		if (audio.isPlaying)
		{
			if (m_SameEnable)
			{
				if (m_AudioClip == aclipMain)
				{
					return;	// 再生中と一緒
				}
			}
			// The fade-out time here is fixed at 1 second.
			SetCommandStop(1.0f);
		}
		m_IntroClip = aclipIntro;
		m_MainClip = aclipMain;

		if (m_LoopCount == 0)
		{
			m_AudioClip = m_IntroClip;
			// The intro is queued as play-once with no fade-in.
			SetCommandPlayOne(m_AudioClip, 0.0f);
		}
	}

	protected void PlayStart(AudioClip aclip, bool loopEnable = false)
	{
		// While muted or with a null clip nothing plays, yet the command still advances through
		// its fade.
		if (!m_Mute && aclip != null)
		{
			audio.clip = aclip;
			audio.volume = m_Volume * m_Volume2;
			audio.Play();
			audio.mute = m_Mute;
			audio.loop = loopEnable;
		}
	}

	/// <summary>
	/// Coroutine form of intro-then-main playback: it waits for the intro's length, then loops the
	/// main clip.
	/// </summary>
	protected IEnumerator PlaySelectStart(AudioClip aclipIntro, AudioClip aclipMain)
	{
		if (!m_Mute && aclipIntro != null && aclipMain != null)
		{
			if (m_LoopCount == 0)
			{
				audio.clip = aclipIntro;
				audio.volume = m_Volume * m_Volume2;
				audio.mute = m_Mute;
				audio.loop = false;
				audio.Play();
				yield return new WaitForSeconds(audio.clip.length);
				m_LoopCount++;
			}
			audio.clip = aclipMain;
			audio.volume = m_Volume * m_Volume2;
			audio.mute = m_Mute;
			audio.loop = true;
			audio.Play();
			m_AudioClip = aclipMain;
			yield return new WaitForSeconds(audio.clip.length);
		}
	}

	/// <summary>
	/// Clearing m_AudioClip means a later PlayFade with the same clip is not treated as already
	/// playing.
	/// </summary>
	public void Stop(float outTime)
	{
		m_AudioClip = null;
		m_PlayEnable = false;
		SetCommandStop(outTime);
	}

	public void Pause()
	{
		audio.Pause();
	}

	public void SetMute(bool enable)
	{
		m_Mute = enable;
		audio.mute = enable;

		if (m_Mute)
		{
			// Muting drops every queued command and stops playback.
			Reset();
		}
	}

	public bool IsPlay()
	{
		return m_PlayEnable;
	}

	public void Reset()
	{
		m_LoopCount = 0;

		m_AudioClip = null;
		m_PlayMode = CommonAudioClip.CMD.NON;
		m_PlayEnable = false;
		m_CommandList.Clear();
		audio.Stop();
	}

	public void DirectVolumeChange (float value)
	{
		// Bypasses m_Volume; the queued fades still use m_Volume times m_Volume2.
		audio.volume = value * m_Volume2;
	}

	public void SetCommandPlay(AudioClip aclip, float fadeTime)
	{
		// An empty queue means nothing is running, so the mode is set now; otherwise PlayCommand
		// sets it when this entry reaches the head.
		if (m_CommandList.Count <= 0)
		{
			m_PlayMode = CommonAudioClip.CMD.PLAY;
		}
		m_CommandList.Add(new CommonAudioClipCommand(CommonAudioClipCommand.CMD.PLAY, aclip, fadeTime, true));
	}

	public void SetCommandPlayOne(AudioClip aclip, float fadeTime)
	{
		if (m_CommandList.Count <= 0)
		{
			m_PlayMode = CommonAudioClip.CMD.PLAY_ONE;
		}
		m_CommandList.Add(new CommonAudioClipCommand(CommonAudioClipCommand.CMD.PLAY_ONE, aclip, fadeTime, true));
	}

	public void SetCommandStop(float fadeTime)
	{
		if (m_CommandList.Count <= 0)
		{
			m_PlayMode = CommonAudioClip.CMD.STOP;
		}
		m_CommandList.Add(new CommonAudioClipCommand(CommonAudioClipCommand.CMD.STOP, null, fadeTime, true));
	}

	protected void PlayCommand()
	{
		if (m_CommandList.Count <= 0)
		{
			m_PlayMode = CommonAudioClip.CMD.NON;
		}
		else
		{
			var command = m_CommandList[0] as CommonAudioClipCommand;
			m_PlayMode = (CommonAudioClip.CMD)command.m_Command;
		}
	}

	public void RemoveCommandTop()
	{
		// Throws on an empty list; RunCommand calls it only while a head command exists.
		m_CommandList.RemoveAt(0);
		PlayCommand();
	}

	protected void AddCommand(CommonAudioClip.CMD cmd, AudioClip aclip, float fadeTime, bool fadeEnable)
	{
		m_CommandList.Add(new CommonAudioClipCommand((CommonAudioClipCommand.CMD)cmd, aclip, fadeTime, fadeEnable));
	}

	protected void AddCommand(CommonAudioClipCommand cmd)
	{
		m_CommandList.Add(cmd);
	}
}
