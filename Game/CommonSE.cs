/*
 * Plays sound effect m_seNo through CommonSys.PlaySE, with this component's volume and pitch, when
 * the UI event chosen by trigger occurs. OnHover, OnPress and OnClick each check enabled and the
 * trigger before playing.
 */
using UnityEngine;

/// <summary>
/// 共通SE
/// <summary>
public class CommonSE : MonoBehaviour 
{
	public int				m_seNo;		// SE番号
	public float			volume = 1.0f;
	public float			pitch = 1f;
	public Trigger			trigger = Trigger.OnClick;
	
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}
	
	void OnHover (bool isOver) 
	{ 
		if (enabled)
		{
			// The && operators bind tighter than ||, so hover start pairs with OnMouseOver and
			// hover end with OnMouseOut.
			if (isOver && trigger == Trigger.OnMouseOver ||
				!isOver && trigger == Trigger.OnMouseOut)
			{
				CommonSys.PlaySE( m_seNo, volume, pitch );
			}
		}
	}
	
	void OnPress (bool isPressed) 
	{ 
		if (enabled)
		{
			// Press down pairs with OnPress and release with OnRelease.
			if (isPressed && trigger == Trigger.OnPress ||
				!isPressed && trigger == Trigger.OnRelease)
			{
				CommonSys.PlaySE( m_seNo, volume, pitch );
			}
		}
	}
	
	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			CommonSys.PlaySE( m_seNo, volume, pitch );
		}
	}
}
