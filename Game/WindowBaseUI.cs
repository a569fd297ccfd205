/*
 * Base for windows that open and close with legacy Animation clips and, when m_PopupEnable is set,
 * stack as popups by shifting along z. A static counter shared by all popups gives each opened
 * popup a depth n. Its z is lowered by n times POPUP_Z_POS, and the offset is undone when it
 * closes. Close hides or destroys the object, first waiting for the close clip when there is one,
 * and m_PopupCloseEnable blocks Open and Close until that finishes.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animation))]
public abstract class WindowBaseUI : MonoBehaviour
{

	public const float POPUP_Z_POS = 100.0f;

	public AnimationClip m_SceneStartAnimation;
	public AnimationClip m_SceneEndAnimation;

	public AnimationClip m_OpenAnimation;
	public AnimationClip m_CloseAnimation;
	public bool m_PopupEnable = false;

	private int m_PopupZPos = 0;

	protected bool m_PopupViewEnable = false;	// 表示しているポップアップ
	protected bool m_PopupCloseEnable = false;	// 非表示処理中
	
	private bool m_AddZEnable = false;

	public static int g_PopupZCount = 0;
	
	/// <summary>
	/// Sets the shared depth counter back to zero without moving any popup that is open.
	/// </summary>
	public static void Reset()
	{
		g_PopupZCount = 0;
	}
	
	public virtual void Awake()
	{
		ConnectAllClip();
	}

	public virtual void Start()
	{
		m_PopupCloseEnable = false;
		
		// A window whose animation plays on its own gets its popup depth here, unless Open has
		// already given it one.
		if( animation.playAutomatically && m_PopupViewEnable == false ){
			//ポップアップ処理
			CheckPopup();
		}
	}

	public virtual void Open()
	{
		// An already shown popup returns here, so a second Open does not raise the counter again.
		if ( m_PopupViewEnable ){ return; }	// 表示済み
		if ( m_PopupCloseEnable ){ return; }	// 非表示処理中

		if( m_OpenAnimation != null ){
			animation.Play(m_OpenAnimation.name);
		}

		//ポップアップ処理
		CheckPopup();

		gameObject.SetActive(true);
	}

	private void CheckPopup()
	{

		// CheckRestoreZ runs first so that a window still carrying an old offset is not shifted
		// twice.
		if( m_PopupEnable == true ){
			// 前のポップアップを手前に戻す
			CheckRestoreZ();
			
			// Example: with two popups open the counter goes to 3, and this window's z drops by 3
			// × 100 = 300.
			g_PopupZCount++;
			m_PopupZPos = g_PopupZCount;

			m_PopupViewEnable = true;

			if(!m_AddZEnable){
                transform.position = new Vector3( 
                             transform.position.x,
                             transform.position.y,
                             transform.position.z - (float)(m_PopupZPos) * POPUP_Z_POS );
				m_AddZEnable = true;
			}
		}
	}

	private void CheckRestoreZ()
	{
		if( m_AddZEnable ){
            transform.position = new Vector3( 
                         transform.position.x,
                         transform.position.y,
                         transform.position.z + (float)(m_PopupZPos) * POPUP_Z_POS );
			m_AddZEnable = false;
		}
	}

	public virtual void Close( bool deleteEnable = false )
	{
		if ( m_PopupCloseEnable ){ return; }	// 非表示処理中

		if( m_PopupEnable == true ){
			m_PopupCloseEnable = true;
			
			// Only popups lower the counter; if it falls below zero it is clamped to zero and
			// logged.
			g_PopupZCount--;
			m_PopupViewEnable = false;

			if( g_PopupZCount < 0 ){
				
				g_PopupZCount = 0;
				
				Debug.Log( "エラー：ポップアップカウントが0未満になりました！" );
			}
		}

		if( m_CloseAnimation != null){
			animation.Play( m_CloseAnimation.name );
			// The coroutine waits until no clip is playing before restoring z and hiding or
			// destroying the object; until then m_PopupCloseEnable stays true.
			StartCoroutine( yieldClose(deleteEnable) );
		}else{
			CheckRestoreZ();

			m_PopupCloseEnable = false;

			if( deleteEnable == true ){
				Destroy(gameObject);
			}else{
				gameObject.SetActive(false);
			}
		}
	}

	IEnumerator yieldClose( bool deleteEnable )
	{
		// Checks once per frame, via yield return 0, until the Animation component plays no clip.
		while (animation.isPlaying) { yield return 0; }
		
		CheckRestoreZ();
		
		m_PopupCloseEnable = false;
		if( deleteEnable == true ){
			Destroy(gameObject);
		}else{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// すべてのアニメーションクリップをanimationコンポに登録する.
	/// </summary>
	public void ConnectAllClip()
	{
		if( animation != null ){
			if( m_OpenAnimation != null ){
				bool addEnable = true;

				// A clip is added only if no state already has its name, so repeated calls
				// register no duplicates.
				foreach (AnimationState state in animation) {
					if( state.name == m_OpenAnimation.name ){
						addEnable = false;
					}
				}
				if( addEnable ){
					animation.AddClip(m_OpenAnimation, m_OpenAnimation.name);
				}
			}
			if( m_CloseAnimation != null ){
				bool addEnable = true;
				
				foreach (AnimationState state in animation) {
					if( state.name == m_CloseAnimation.name ){
						addEnable = false;
					}
				}
				if( addEnable ){
					animation.AddClip(m_CloseAnimation, m_CloseAnimation.name);
				}
			}
		}
	}

	public bool CheckStartAnimation()
	{
		// True only while the open clip is playing.
		bool ret = false;
		if( m_OpenAnimation != null ){
			ret = animation.IsPlaying(m_OpenAnimation.name);
		}
		return ret;
	}

	public bool CheckCloseAnimation()
	{
		// False once the object is inactive, which is how Close ends; true while it is still
		// active, including while the close clip plays.
		if( gameObject != null && gameObject.activeSelf == false ){
			return false;
		}
		return true;
	}
}
