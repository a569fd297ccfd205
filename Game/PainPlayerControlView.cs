/*
 * Turns touch and mouse input into spin and zoom of a displayed character model, and plays a touch
 * voice with a tap motion when the character is tapped in its my-page idle state. SetData must run
 * first to bind the character, the hit box and the zoom limits, and to take the UI camera's screen
 * rate. FixedUpdate then runs every physics step. It hit-tests the first touch against the box,
 * turns a drag into rotation power and a two-finger spread into a scale change. After release,
 * rotation and zoom keep their momentum and shrink by a fixed rate each step until they fall under
 * a small threshold.
 */
using System;
using UnityEngine;

public class PainPlayerControlView
{
	private const float ROTX_LIMIT_LOW = 10.0f;
	private const float ROTX_LIMIT_HIGH = -10.0f;

	// 回転スピード
	private const float CONTROL_STOP_RATE = 0.75f;

	// タッチ禁止タイマー
	private const float PUSH_TIMER = 0.3f;

	// ドラックで話しかける場合
	private const double DIST2 = 40 * 40;

	/// <summary>
	/// Character bound by SetData; FixedUpdate does nothing while it is null or not a character.
	/// </summary>
	private PainCharacterCore	m_Character = null;
	/// <summary>
	/// Hit box whose center and size are compared with screen-centered, screen-rate-scaled touch
	/// coordinates, so they are read as UI units rather than world units.
	/// </summary>
	private BoxCollider			m_BoxCollider = null;
	/// <summary>
	/// Uniform scale is clamped to the range m_ScaleMin to m_ScaleMax every step; equal values, as
	/// in the defaults, lock the zoom.
	/// </summary>
	private float				m_ScaleMin = 1.0f;
	private float				m_ScaleMax = 1.0f;

	/// <summary>
	/// Horizontal drag power; each unit turns the model 5 degrees about Y per physics step.
	/// </summary>
	private float	m_powerX = 0.0f;
	private float	m_powerY = 0.0f;
	private float	m_RotX = 0.0f;

	private Vector2	m_deltaPos = Vector2.zero;

	// 拡大縮小
	private float	m_dist = 0.0f;
	private float	m_oldDist = 0.0f;
	private bool	m_Touch2Enable = false;

	//
	private float	m_ScreenRate = 1;

	/// <summary>
	/// Deadline, Time.time plus PUSH_TIMER, before which a release still counts as a tap.
	/// </summary>
	private float	m_DragTimer = 0.0f;
	/// <summary>
	/// Set only when a touch begins inside the hit box; while it is false and a touch is down,
	/// FixedUpdate returns early.
	/// </summary>
	private bool	m_DragEnable = false;
	/// <summary>
	/// Screen-pixel position where the accepted touch began, used for the raycast and the tap
	/// distance check.
	/// </summary>
	private Vector2 m_ClickPos = Vector2.zero;
	private Camera	m_DisplayCamera = null;

	private bool	m_VoiceEnable = false;

	public void Create()
	{

	}

	public void SetData(PainCharacterCore chara, BoxCollider box, float scaleMin, float scaleMax, bool voiceEnable = false)
	{
		// Reset clears momentum and sets the screen rate back to 1, which the lookup below
		// overwrites only when a PainSys with a UI camera exists.
		Reset();

		m_Character = chara;
		m_BoxCollider = box;
		m_ScaleMin = scaleMin;
		m_ScaleMax = scaleMax;
		m_VoiceEnable = voiceEnable;

		// スクリーンレート
		PainSys system = CommonSys.GetSystem() as PainSys;
		if( system != null )
		{
			CommonUICamera	ui_camera = system.GetUICamera();
			if( ui_camera != null )
			{
				m_ScreenRate = ui_camera.GetScreenRate();
				// The display camera is kept from the first successful call; later calls do not
				// replace it.
				if( m_DisplayCamera == null )
				{
					m_DisplayCamera = ui_camera.camera;
				}
			}
		}
	}

	public void Reset()
	{
		m_powerX = 0.0f;
		m_powerY = 0.0f;
		m_RotX = 0.0f;

		m_deltaPos = Vector2.zero;

		// ピンチ
		m_dist = 0.0f;
		m_oldDist = 0.0f;
		m_Touch2Enable = false;

		m_ScreenRate = 1.0f;
	}

	// 見せたくない武器を選択したときにモデルを消す
	public void SetWeaponHide()
	{
		if( m_Character == null ) { return; }
		// SearchChild checks only direct children of the character, so the CharacterTransform must
		// sit one level down.
		CharacterTransform trans = SearchChild<CharacterTransform>( m_Character.transform );
		if( trans == null ) { return; }
		// Without a hide list, every descendant named RightHand or LeftHand is switched off; with
		// one, exactly the listed transforms are.
		if( trans.MypageHideTransform == null || trans.MypageHideTransform.GetLength( 0 ) <= 0 )
		{
			foreach( Transform child in trans.transform )
			{
				SetWeaponHideRecursive( child.gameObject );
			}
		}
		else
		{
			for( int i = 0; i < trans.MypageHideTransform.GetLength( 0 ); i++ )
			{
				trans.MypageHideTransform[i].gameObject.SetActive( false );
			}
		}
	}

	private void SetWeaponHideRecursive( GameObject iGameObject )
	{
		String RightHandName = "RightHand";
		String LeftHandName = "LeftHand";

		// A matched hand is deactivated whole, and its children are not visited.
		if( iGameObject.name == RightHandName || iGameObject.name == LeftHandName )
		{
			iGameObject.SetActive( false );
			return;
		}

		Transform    tf    = iGameObject.transform;
		for( int i = 0; i < tf.childCount; i++ )
		{
			GameObject cobj = tf.GetChild( i ).gameObject;
			SetWeaponHideRecursive( cobj );
		}
	}

	/// <summary>
	/// Returns the first direct child of iTrans that carries T_TYPE, or null; neither iTrans itself
	/// nor deeper descendants are searched.
	/// </summary>
	private T_TYPE SearchChild<T_TYPE>( Transform iTrans ) where T_TYPE : Component
	{
		foreach( Transform child in iTrans )
		{
			Transform		obj = child.transform;
			T_TYPE			component = obj.GetComponent<T_TYPE>();
			if( component != null ) return component;
		}
		return null;
	}

	/// <summary>
	/// フレーム更新前の物理計算処理
	/// </summary>
	public void FixedUpdate()
	{
		if( m_Character == null || !m_Character.IsCharacter() ) { return; }
		if( m_BoxCollider == null ) { return; }

		// マイページ以外　ドラックで話しかける処理無効
		bool	mypage = false;

		Animator	animator = m_Character.GetAnimator();
		if( animator )
		{
			// Outside the my-page idle state, tap-to-talk is off and MypageTap is cleared each
			// step.
			if( animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "Idle.IdleMypage" ) )
			{
				mypage = true;
			}
			else
			{
				animator.SetBool( "MypageTap", false );
			}
		}

		bool	drag = false;
		bool	pinch = false;

		if( Input.touchCount > 0 )
		{
			// クリック判定
			if( Input.GetTouch( 0 ).phase == TouchPhase.Began )
			{
				// The touch is moved to a screen-centered origin and scaled. With width 1080, x
				// 700 and rate 1, posx is 160, which lies inside a box centered at 0 with width
				// 400 (-200 to 200).
				float		posx = (Input.GetTouch( 0 ).position.x - Screen.width / 2.0f) * m_ScreenRate;
				float		posy = (Input.GetTouch( 0 ).position.y - Screen.height / 2.0f) * m_ScreenRate;

				if( m_BoxCollider.center.x + m_BoxCollider.size.x / 2 > posx )
				{
					if( m_BoxCollider.center.x - m_BoxCollider.size.x / 2 < posx )
					{
						if( m_BoxCollider.center.y + m_BoxCollider.size.y / 2 > posy )
						{
							if( m_BoxCollider.center.y - m_BoxCollider.size.y / 2 < posy )
							{
								m_ClickPos = Input.GetTouch( 0 ).position;
								m_DragEnable = true;
								// The release must come within PUSH_TIMER (0.3 s) of this moment
								// to count as a tap.
								m_DragTimer = Time.time + PUSH_TIMER;
							}
						}
					}
				}
			}

			if( m_DragEnable && m_DisplayCamera != null )
			{
				Ray ray = m_DisplayCamera.ScreenPointToRay( new Vector3( m_ClickPos.x, m_ClickPos.y, 0) );
				// Any hit on layer 8 within 1200 units along the ray from the touch start cancels
				// the gesture.
				if( Physics.Raycast( ray, 1200, 1 << 8 ) )
				{
					m_DragEnable = false;
				}
			}
			// Returning here skips the decay and the transform update below, so leftover spin or
			// zoom pauses until all touches end.
			if( m_DragEnable == false )	return;

			if( Input.touchCount == 1 )
			{
				if( Input.GetTouch( 0 ).phase == TouchPhase.Moved )
				{
					drag = true;
				}

				// ドラッグせずに押されてリリースされ ボイス再生可まで待つ間に指が大きく離れていないときは話しかける
				if( Input.GetTouch( 0 ).phase == TouchPhase.Ended )
				{
					if( mypage && m_VoiceEnable && m_DragTimer >= Time.time )
					{
						// Squared distance from the touch start to Input.mousePosition. Moving 30
						// and 20 pixels gives 1300, which is under DIST2 (40 squared, 1600), so
						// the voice plays.
						double	dist = Math.Pow( Input.mousePosition.x - m_ClickPos.x, 2 ) + Math.Pow( Input.mousePosition.y - m_ClickPos.y, 2 );
						if( dist < DIST2 )
						{
							int		voiceNo = m_Character.VoicePlay( PainVoiceList.VOICE_TYPE.TOUCH );
							animator.SetBool( "MypageTap", true );
							
							// MotionSeed picks the motion paired with the voice index just
							// returned.
							animator.SetFloat( "MotionSeed", m_Character.GetTouchMotionNo( PainVoiceList.VOICE_TYPE.TOUCH, voiceNo ) );
							Debug.Log( "voiceNo = " + voiceNo + " : motionNo = " + m_Character.GetTouchMotionNo( PainVoiceList.VOICE_TYPE.TOUCH, voiceNo ) );
						}
					}
				}
			}

			if( Input.touchCount == 2 )
			{
				// pal is minus a quarter of the finger separation in x plus y, so spreading the
				// fingers makes it more negative.
				float	pal = -Math.Abs( Input.GetTouch( 0 ).position.x - Input.GetTouch( 1 ).position.x );
				pal += -Math.Abs( Input.GetTouch( 0 ).position.y - Input.GetTouch( 1 ).position.y );
				pal *= 0.25f;
				if( m_Touch2Enable )
				{
					// The first two-finger step only records the baseline. After that, a
					// separation going from 400 to 404 moves pal from -100 to -101 and gives
					// m_dist -1, which raises the scale by 1 below.
					m_dist = pal - m_oldDist;
				}
				cmnDebugDisp.SetText( "dist : " + m_dist, 5 );
				m_oldDist = pal;

				pinch = true;
				m_Touch2Enable = true;
			}
		}
		else // タッチ解除
		{
			m_DragEnable = false;
		}

		if( drag )
		{
			// ドラッグ量を取得する
			m_powerX = GetInputDeltaPosition( POS.X );
			m_powerY = GetInputDeltaPosition( POS.Y );
		}
		else
		{
			// 回転
			if( Math.Abs( m_powerX ) > 0.1f )
			{
				// With no drag, power shrinks by CONTROL_STOP_RATE each step. From 1.0 it takes
				// nine steps to fall under 0.1, and the next step zeroes it.
				m_powerX *= CONTROL_STOP_RATE;
			}
			else
			{
				m_powerX = 0;
			}

			if( Math.Abs( m_powerY ) > 0.1f )
			{
				m_powerY *= CONTROL_STOP_RATE;
			}
			else
			{
				m_powerY = 0;
			}
		}

		if( pinch == false )
		{
			// ピンチ解除
			m_Touch2Enable = false;
			// 拡大
			if( Math.Abs( m_dist ) > 1.0f )
			{
				// Zoom momentum decays the same way but is zeroed once it is within 1.0.
				m_dist *= CONTROL_STOP_RATE;
			}
			else
			{
				m_dist = 0;
			}
		}

		// 回転
		m_Character.transform.Rotate( new Vector3( 0.0f, -m_powerX * 5.0f, 0.0f ) );

		// 拡大縮小
		float scale = m_Character.transform.localScale.x - m_dist;

		// m_dist is subtracted from the current x scale, so a negative m_dist enlarges the model.
		// The result is clamped and applied to all three axes.
		if( scale > m_ScaleMax )
		{
			scale = m_ScaleMax;
		}
		else if( scale < m_ScaleMin )
		{
			scale = m_ScaleMin;
		}

		m_Character.transform.localScale = new Vector3( scale, scale, scale );
	}

	public enum POS
	{
		X,
		Y,
	};


	/// <summary>
	/// Inputクラスのタッチ情報を取得する
	/// </summary>
	/// <returns>X:Position.x, Y:Position.y</returns>
	public static float GetInputDeltaPosition( POS posType )
	{
		// Touch movement is divided by deltaTime×60, which expresses it per 60 Hz frame, and then
		// scaled by 0.1. For example, 20 pixels over 1/30 s gives 20 / 2 × 0.1 = 1.0. A zero
		// deltaTime leaves 0.
		float delta = 0;
		if( Input.touchCount > 0 ) // タッチが1つでもあるとき
		{
			if( posType == POS.X )
			{
				if( Input.GetTouch( 0 ).deltaTime != 0 )
				{
					delta = Input.GetTouch( 0 ).deltaPosition.x / (Input.GetTouch( 0 ).deltaTime * 60) * 0.1f;
				}
			}
			else
			{
				if( Input.GetTouch( 0 ).deltaTime != 0 )
				{
					delta = Input.GetTouch( 0 ).deltaPosition.y / (Input.GetTouch( 0 ).deltaTime * 60) * 0.1f;
				}
			}
		}
		else // タッチが1つも無いとき（マウスの情報を取得する）
		{
			// Without touches, the mouse axis, doubled, stands in for the drag.
			if( posType == POS.X )
			{
				delta = Input.GetAxis( "Mouse X" ) * 2f;
			}
			else
			{
				delta = Input.GetAxis( "Mouse Y" ) * 2f;
			}
		}

		return (delta);
	}

};
