/*
 * Each LateUpdate, including in the editor, sets the orthographic size of this object's camera
 * from the reference size and the screen size according to m_ScreenType. It also stores the ratio
 * that GetScreenRate returns.
 */
using UnityEngine;

/// <summary>
/// 共通、UIカメラ処理
/// <summary>
[ExecuteInEditMode]
public class CommonUICamera : MonoBehaviour
{
	/// <summary>
	/// 表示の仕方を指定
	/// </summary>
	public enum SCREEN_TYPE
	{
		FIT_XY,	// 画面に最大サイズに合わせて表示
		FIT_X,	// X軸に画面に最大サイズに合わせて表示
		FIT_Y,	// Y軸に画面に最大サイズに合わせて表示
		FIXED,	// 画面のサイズのでそのまま表示
	}

	private Camera						m_Camera;			// カメラ
	
	public CommonUICamera.SCREEN_TYPE	m_ScreenType;		// 表示タイプ
	
	private float						m_ScreenRate;		// スクリーン比率

	/// <summary>
	/// Awake
	/// </summary>
	public void Awake()
	{
		m_Camera = GetComponent< Camera >();
	}
	
	/// <summary>
	/// LateUpdate
	/// </summary>
	public void LateUpdate()
	{
		float screenSizeX = 640.0f;
		float screenSizeY = 960.0f;
		if( CommonSys.GetSystem() != null )
		{
			screenSizeX = CommonSys.GetSystem().m_ScreenSizeX;
			screenSizeY = CommonSys.GetSystem().m_ScreenSizeY;
		}
		
		int fixedSizeX;
		switch( m_ScreenType )
		{
		case SCREEN_TYPE.FIXED:
			m_ScreenRate	 = 1.0f;
			fixedSizeX		 = Screen.height;
			// The integer division rounds odd heights down, so a height of 1335 gives a size of
			// 667.
			m_Camera.orthographicSize = (float)( fixedSizeX / 2 );
			break;
		
		case SCREEN_TYPE.FIT_X:
			m_ScreenRate	 = screenSizeX / Screen.width;
			// For a reference width of 640 on a 1080x1920 screen, the rate is about 0.5926,
			// fixedSizeX is 1137, and the size is 568.
			fixedSizeX		 = (int)( Screen.height * m_ScreenRate );
			m_Camera.orthographicSize = (float)( fixedSizeX / 2 );
			break;
		
		case SCREEN_TYPE.FIT_Y:
			m_ScreenRate	 = screenSizeY / Screen.height;
			m_Camera.orthographicSize = screenSizeY / 2f;
			break;
		
		case SCREEN_TYPE.FIT_XY:
		default:
			m_ScreenRate	 = screenSizeX / Screen.width;
			float yRate			 = screenSizeY / Screen.height;
			// The larger rate is kept so both axes fit. On a 768x1024 screen, yRate 0.9375 beats
			// 0.833, giving a size of 480.
			if( yRate > m_ScreenRate )
			{
				m_ScreenRate	 = yRate;
				fixedSizeX		 = (int)screenSizeY;
			}
			else
			{
				fixedSizeX		 = (int)( Screen.height * m_ScreenRate );
			}
			m_Camera.orthographicSize = (float)( fixedSizeX / 2 );
			break;
		}
	}
	
	/// <summary>
	/// スクリーン比率取得
	/// </summary>
	public float GetScreenRate()
	{
		return m_ScreenRate;
	}
}
