/*
 * Plays a gacha opening presentation in one of two forms, a box or a gate, depending on which of
 * the child objects `Create` finds. `SetData` stores the draw result and an end callback, then
 * plays sound effect 11 on the box, or on the gate if there is no box. `Update` is a small state
 * machine driven by `m_PushMode`. The box idles on its "start" animation until `OnClickOK`, then
 * the opening animations play. When they finish, the end callback runs once. `m_camera` is not
 * looked up in `Create`, so it has to be assigned on the object itself.
 */
using UnityEngine;

public class PainGachaScene : WindowBaseUI
{
	public const int MAX_CAPSULE_NUM = 5;

	public GameObject m_camera;
	public GameObject m_objBox;
	public GameObject m_gate;
	public GameObject m_fade;

	private painGachaResult_GetData m_ResultData;
	private System.Func<bool>		m_EndScene;
	/// <summary>
	/// Stage counter read by Update: 0 idle, 1 tapped, 2 waiting for the opening animations, 3
	/// done. It only ever increases by one.
	/// </summary>
	private int m_PushMode;

	public override void Awake()
	{
		base.Awake();

		Create();
	}

	public void Create()
	{
		m_objBox = CommonUtil.SearchGroupChild("obj_gachabox", base.transform);
		m_gate = CommonUtil.SearchGroupChild("obj_gate", base.transform);
		m_fade = CommonUtil.SearchGroupChild("obj_fade", base.transform);
	}

	public void SetData(painGachaResult_GetData resultData, System.Func<bool> func)
	{
		if (m_objBox != null)
		{
			// With Once the clip stops after a single pass, and Update replays it whenever it is
			// not playing, which keeps it looping during stage 0.
			m_objBox.animation["start"].wrapMode = WrapMode.Once;
		}


		m_ResultData	= resultData;
		m_EndScene		= func;

		if (m_objBox != null)
		{
			CommonSEList.SEData seData = CommonSys.GetSEData(11);
			if (seData != null)
			{
				// Volume is the sound entry's own level scaled by the player's option, for example
				// 0.8 * 0.5 = 0.4.
				m_objBox.audio.volume = seData.m_Volume * PainSys.GetOption().seVolume;
				m_objBox.audio.clip = seData.m_Clip;
				m_objBox.audio.Play();
			}
		}
		else if (m_gate != null)
		{
			CommonSEList.SEData seData = CommonSys.GetSEData(11);
			if (seData != null)
			{
				m_gate.audio.volume = seData.m_Volume * PainSys.GetOption().seVolume;
				m_gate.audio.clip = seData.m_Clip;
				m_gate.audio.Play();
			}
		}
	}

	public void OnClickOK()
	{
		// Only the first tap counts. Later taps leave the stage where Update has moved it.
		if (m_PushMode == 0)
		{
			m_PushMode++;
		}
	}

	public void Update()
	{
		if (m_PushMode == 0)
		{
			if (m_objBox != null && !m_objBox.animation.isPlaying)
			{
				m_objBox.animation.Play("start");
			}
		}
		else if (m_PushMode == 1)
		{
			{
				// The box opens only after the camera and the current "start" pass have both
				// stopped, so a tap takes effect at the end of that pass.
				if (m_objBox != null && !m_camera.animation.isPlaying)
				{
					if (!m_objBox.animation.isPlaying)
					{
						m_objBox.audio.Stop();
						m_objBox.animation.Play("open");
						m_PushMode++;
					}
				}
				else if (m_gate != null && !m_gate.animation.isPlaying)
				{
					m_camera.animation.Play("mv_gacha_camera_gatein");
					m_gate.animation.Play("gacha_gate_open");
					m_fade.animation.Play("mv_gacha_gate_fade");
					m_PushMode++;
				}
			}
		}
		else if (m_PushMode == 2)
		{
			bool animated = true;
			if (m_objBox != null)
			{
				if (m_objBox.animation.isPlaying)
				{
					animated = false;
				}
			}
			else if (m_gate != null)
			{
				if (m_camera.animation.isPlaying)
				{
					animated = false;
				}
			}
			// Incrementing to 3 right after the call makes sure the end callback fires only once.
			if (animated)
			{
				if (m_EndScene != null)
				{
					m_EndScene();
				}
				m_PushMode++;
			}
		}

	}

}
