/*
 * One entry in CommonAudioClip's queue: what to do, which clip, and how long the fade or wait
 * lasts, plus fields for priority, start time and a wait flag.
 */
using System;
using UnityEngine;

[Serializable]
public class CommonAudioClipCommand
{
	public CMD        m_Command;
	public AudioClip  m_AudioClip;
	/// <summary>
	/// Fade length in seconds for play and stop; for WAIT it is the wait length.
	/// </summary>
	public float      m_FadeTime;
	public int        m_Priority;
	public bool		  m_NextFadeWaitEnable;
	// 内部変数
	public float      m_StartTime;

	/// <summary>
	/// Values match CommonAudioClip.CMD, so a command can be cast straight into a play mode.
	/// </summary>
	public enum CMD
	{
		NON      = 0,
		PLAY     = 1,
		PLAY_ONE = 2,
		PLAY_SELECT = 5,
		ADD_PLAY = 4,
		STOP     = 11,
		PAUSE    = 21,
		WAIT     = 31
	}

	public CommonAudioClipCommand()
	{
		Clear();
	}

	public CommonAudioClipCommand(CMD cmd, AudioClip aclip, float fadeTime, bool fadeEnable)
	{
		m_Command = cmd;
		m_AudioClip = aclip;
		m_FadeTime = fadeTime;
		m_Priority = 0;
		m_StartTime = 0;
		m_NextFadeWaitEnable = fadeEnable;
	}

	/// <summary>
	/// Copies each field; the clip is the same object, not a copy.
	/// </summary>
	public CommonAudioClipCommand(CommonAudioClipCommand data)
	{
		m_Command = data.m_Command;
		m_AudioClip = data.m_AudioClip;
		m_FadeTime = data.m_FadeTime;
		m_Priority = data.m_Priority;
		m_StartTime = data.m_StartTime;
		m_NextFadeWaitEnable = data.m_NextFadeWaitEnable;
	}
                            

	//--------------------------------------------
	// General
	//--------------------------------------------
	public void Clear()
	{
		m_Command = CommonAudioClipCommand.CMD.NON;
		m_AudioClip = null;
        m_FadeTime = 0.0f;
        m_Priority = 0;
        m_StartTime = 0.0f;
		m_NextFadeWaitEnable = false;
	}
}
