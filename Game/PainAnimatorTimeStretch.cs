/*
 * Extends painAnimator so that the game runs at a scaled speed while this object's legacy
 * animations keep their normal pace. Awake sets the global timeScale and gives every collected
 * state the inverse speed. Update repeats the base auto-delete checks but restores timeScale to 1
 * before each destroy.
 */
using UnityEngine;

//
//	継承用クラス
//
public class PainAnimatorTimeStretch : painAnimator 
{

	//	時間伸縮を行う時の時間の伸縮値
	public  float		timeStretchValue = 1.0f;
	
    //	オーバーロード関数
    //	自分の動作
	public override void Awake()
	{
		//	親クラスのAwake処理
		base.Awake();

		//	時間を伸縮させる
		Time.timeScale = timeStretchValue;

		//	アニメーションの取得
		foreach( Animation anim in m_Animations ){
			foreach( AnimationState state in anim ){
				//	スピード変更
				state.speed	= 1.0f / timeStretchValue;
			}
		}
	}

	//	オーバーロード関数
	//	自分の動作
	public override void Update()
	{
		//	削除チェック
		if( m_AutoDeleteEnable == true ){
			//	基本は最初に取得したanimationのみ
			if( animation		!= null && 
				animation.isPlaying		== false ){
				//	最後に時間を戻す
				Time.timeScale = 1.0f;
				Destroy(gameObject);
			}

			//	AllAnimation指定時は子オブジェクト全て対応する。
			if( m_Animations != null ){
				//	チェックフラグ
				bool isCheck = true;

				//	アニメーションの取得
				foreach( Animation anim in m_Animations ){
					if( anim				!= null && 
						anim.isPlaying		== true ){
						isCheck = false;
						break;
					}
				}

				//	すべてのｱﾆﾒｰｼｮﾝが停止していた場合オブジェクト削除
				if( isCheck == true ){
					Time.timeScale = 1.0f;
					Destroy(gameObject);
				}
			}
		}
	}
}
