/*
 * Base component that can destroy its object once legacy Animation playback ends. Awake collects
 * either every Animation in the children or only the first one found, depending on the flags. When
 * auto-delete is on, Update destroys the object if its own animation has stopped or if none of the
 * collected ones is playing.
 */
using UnityEngine;

//
//	継承用クラス
//
public class painAnimator : MonoBehaviour 
{
	//	アニメーションの探索を行うかのチェック
	public bool m_SearchAnimationEnable   = false;
	//	子オブジェクトのアニメーションを全て取得するか
	public bool m_AllAnimationEnable	  = false;
	//	オブジェクトの削除を判定を付けるかのチェック
	public bool m_AutoDeleteEnable		  = false;

	//	関連するanimation
	//	0:子オブジェクト全てのデータ
	//	1:最初に取得したもののみ
	public Animation[]	m_Animations;

	//	オーバーロード関数
	//	自分の動作
	public virtual void Awake()
	{
		//	全てチェックが選択されていた場合は子オブジェクトから全て取得する
		if( m_AllAnimationEnable ){
			// The all-children flag takes priority over the single search; with neither flag set,
			// the array assigned in the inspector is kept.
			m_Animations = gameObject.GetComponentsInChildren<Animation>();
		}
		//	親のみのチェック時は
		else if( m_SearchAnimationEnable ){
			m_Animations    = new Animation[1];
			m_Animations[0] = gameObject.GetComponentInChildren<Animation>();
		}
	}

	//	オーバーロード関数
	//	自分の動作
	public virtual void Update()
	{
		//	削除チェック
		if( m_AutoDeleteEnable == true ){
			//	基本は最初に取得したanimationのみ
			if( animation		!= null && 
				animation.isPlaying		== false ){
				Destroy(gameObject);
			}

			//	AllAnimation指定時は子オブジェクト全て対応する。
			if( m_Animations != null ){
				//	チェックフラグ
				bool isCheck = true;

				//	アニメーションの取得
				foreach( Animation anim in m_Animations ){
					// Null entries count as stopped, so an array holding only nulls also triggers
					// deletion.
					if( anim				!= null && 
						anim.isPlaying		== true ){
						isCheck = false;
						break;
					}
				}

				//	すべてのｱﾆﾒｰｼｮﾝが停止していた場合オブジェクト削除
				if( isCheck == true ){
					Destroy(gameObject);
				}
			}
		}
	}
}
