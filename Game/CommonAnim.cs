/*
 * Plays a legacy Animation on this object or a child and polls each Update until it stops. It then
 * calls the end callback once and can destroy the object.
 */
using System;
using UnityEngine;

public class CommonAnim : MonoBehaviour
{
	public bool m_AutoDestroyEnable = false;

	private Func<CommonAnim, bool> m_EndAnimFunc;
	private bool m_Enable = false;

	private Animation m_Anim;


	//--------------------------------------------
	// General
	//--------------------------------------------
	public void Play(string name, Func<CommonAnim, bool> func)
	{
		m_EndAnimFunc = func;
		GetAnimation();
		m_Anim.Play(name);
		m_Enable = true;
	}

	public void SetEndFunc(Func<CommonAnim, bool> func)
	{
		m_EndAnimFunc = func;
		m_Enable = true;
		GetAnimation();
	}

	private void GetAnimation()
	{
		// Prefers the Animation on this object and falls back to the first one found in its
		// children.
		if (animation == null)
		{
			m_Anim = GetComponentInChildren<Animation>();
		}
		else
		{
			m_Anim = animation;
		}
	}

	//--------------------------------------------
	// MonoBehaviour
	//--------------------------------------------
	public void Update()
	{
		if (!m_Enable)
		{
			return;
		}

		// The callback's return value is ignored; without a callback the component stays enabled
		// and keeps polling.
		if (!m_Anim.isPlaying && m_EndAnimFunc != null)
		{
			m_EndAnimFunc(this);
			m_Enable = false;
			if (m_AutoDestroyEnable)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}
}
