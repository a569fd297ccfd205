/*
 * Each LateUpdate, in the editor as well, rescales the transform so content sized for a reference
 * screen fits the real screen. The reference is 640 by 960 by default, or CommonSys's sizes when
 * available. Every branch yields a scale of at most 1.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class Common3DScale : MonoBehaviour
{
	public SCREEN_TYPE m_ScreenType = SCREEN_TYPE.FIT_XY;
	private float m_ScreenRate;

	public enum SCREEN_TYPE
	{
		FIT_XY,
		FIT_X,
		FIT_Y,
		FIXED,
	}

	//--------------------------------------------
	// MonoBehaviour
	//--------------------------------------------
	public void Awake()
	{
	}

	public void LateUpdate()
	{
		var height = 640f;
		var width = 960f;

		if (CommonSys.GetSystem() != null)
		{
			// The X size goes into height and the Y size goes into width, and the branches below
			// use them that way.
			height = CommonSys.GetSystem().m_ScreenSizeX;
			width = CommonSys.GetSystem().m_ScreenSizeY;
		}
		
		switch (m_ScreenType)
		{
		case SCREEN_TYPE.FIXED:
			break;

		case SCREEN_TYPE.FIT_X:
			// Example: with Screen.width 320 the rate is 2 and the scale is 0.5; screens at least
			// 640 wide keep scale 1.
			m_ScreenRate = height / Screen.width;
			if (m_ScreenRate > 1)
			{
				transform.localScale = new Vector3(1 / m_ScreenRate, 1 / m_ScreenRate, 1);
			}
			else
			{
				transform.localScale = new Vector3(1, 1, 1);
			}
			break;

		case SCREEN_TYPE.FIT_Y:
			m_ScreenRate = width / Screen.height;
			if (m_ScreenRate < 1)
			{
				transform.localScale = new Vector3(m_ScreenRate, m_ScreenRate, 1);
			}
			else
			{
				transform.localScale = new Vector3(1, 1, 1);
			}
			break;

		case SCREEN_TYPE.FIT_XY:
		default:
			m_ScreenRate = height / Screen.width;
			var now = width / Screen.height;

			// Example: a 320 by 960 screen gives a rate of 2 and now of 1, so h is 1920, scale is
			// 2 and the transform shrinks to 0.5.
			if (now > m_ScreenRate)
			{
				transform.localScale = new Vector3(1, 1, 1);
			}
			else
			{
				var h = m_ScreenRate * Screen.height;
				var scale = h / width;
				transform.localScale = new Vector3(1 * (1 / scale), 1 * (1 / scale), 1);
			}
			break;
		}
	}

	/// <summary>
	/// Returns the last rate computed; FIXED never sets it, so it stays at 0 until another mode has
	/// run.
	/// </summary>
	public float GetScreenRate()
	{
		return m_ScreenRate;
	}
}
