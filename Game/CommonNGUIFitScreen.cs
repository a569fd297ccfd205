/*
 * Scales this object's transform so the UI fits the screen. Awake first sets the scale to the raw
 * pixel size. Each Update, once the system reached through CommonSys is a PainSys with a UI
 * camera, GetScale replaces it with a scale derived from the reference layout size and the actual
 * screen size.
 */
using UnityEngine;

/// <summary>
/// 共通、NGUI画面サイズ合わせ処理
/// <summary>
[ExecuteInEditMode]
public class CommonNGUIFitScreen : MonoBehaviour
{
	/// <summary>
	/// Awake
	/// </summary>
	public void Awake()
	{
		transform.localScale = new Vector3 ((float)Screen.width, (float)Screen.height, 1);
	}
	
	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{
		PainSys sys = CommonSys.GetSystem() as PainSys;
		if( sys != null )
		{
			CommonUICamera cam = sys.GetUICamera();
			if( cam != null )
			{
				transform.localScale = GetScale();
			}
		}
	}
	
	public Vector3 GetScale()
	{
		Vector3 ret = Vector3.one;
		
		// Same fallback reference size as CommonSys and CommonUICamera, used before any system
		// exists.
		float screenSizeX = 640.0f;
		float screenSizeY = 960.0f;
		if( CommonSys.GetSystem() != null )
		{
			screenSizeX = CommonSys.GetSystem().m_ScreenSizeX;
			screenSizeY = CommonSys.GetSystem().m_ScreenSizeY;
		}
		
		float xRate = screenSizeX / Screen.width;
		float yRate = screenSizeY / Screen.height;
		
		if( yRate > xRate )
		{
			// Taller-than-reference screens keep the reference height and widen: 960*W/H by 960.
			// For 768x1024 this gives 720x960.
			ret = new Vector3 (screenSizeX * (screenSizeY / Screen.height) * (Screen.width / screenSizeX), screenSizeY, 1);
		}
		else
		{
			float replaceHeight = xRate * Screen.height;
			float justScaleSize = replaceHeight / screenSizeY;
			// This simplifies to the reference width by screenSizeX*H/W. For 1080x1920 this gives
			// 640 by about 1137.8.
			ret = new Vector3 (screenSizeX * (screenSizeY / Screen.height) * (Screen.width / screenSizeX) * justScaleSize , screenSizeY * justScaleSize , 1);
		}
		return ret;
	}
}
