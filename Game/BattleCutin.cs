/*
 * Slides a cut-in panel from startPosition to endPosition, holds it there, then hides it and hands
 * control back to the battle scene. CutinStart sets the portrait texture, enables useCamera and
 * enters SCROLL_IN. Update then moves through SCROLL_IN, WAIT and FINISH, timing with
 * Time.realtimeSinceStartup so a paused or slowed Time.timeScale does not stall it. battleScene
 * must be assigned before the hold ends, since WAIT calls its FinishCutin.
 */
using UnityEngine;


public class BattleCutin : MonoBehaviour
{
	
	
	public enum CUTIN_STATE
	{
		INIT,
		SCROLL_IN,
		WAIT,
		FINISH,
	}
	
	
	//	各カットイン位置
	public Vector3 startPosition;
	public Vector3 endPosition;

	// 全体の移動時間（秒）
	public float transitionTime = 0.0f;	
	// 静止する時間(予定)
	public float displayTime = 0.0f;

	
	//	フォーカスを当てるカメラ
	public Camera	useCamera;
	//	キャラ部分のテクスチャを表示するウィジット
	public UITexture characterPortrait;
	
	CUTIN_STATE cutinState = CUTIN_STATE.INIT;
	float startTime;	//	動き始めた時点の時刻(ワールド基点)
	float currentTime;	//	現在時刻			(ワールド基点)
	float realDeltaTime = 0f;
	float stateChangeTime = 0f;

	private PainSys _battleScene;
	public PainSys battleScene
	{
		get
		{
			return _battleScene;
		}
		set
		{
			_battleScene = value;
		}
	}

	// Use this for initialization
	void Start () {
		startTime = Time.realtimeSinceStartup;
		currentTime = Time.realtimeSinceStartup;

		this.transform.localPosition = startPosition;
	}
	
	// Update is called once per frame
	void Update () {
		realDeltaTime = Time.realtimeSinceStartup - currentTime;
		currentTime = Time.realtimeSinceStartup;


		switch( cutinState )
		{
		case CUTIN_STATE.SCROLL_IN:
			// Elapsed time maps to 0–90 degrees and the sine eases the motion out: with
			// transitionTime 0.5 and 0.25 s elapsed, ratio is 45 and the panel sits about 71% of
			// the way along.
			float ratio = ((currentTime - stateChangeTime) / transitionTime)*90;
			if( ratio > 90 )
			{
				//	出終わったら待機状態に遷移
				this.transform.localPosition = endPosition;
				stateChangeTime = currentTime;
				cutinState = CUTIN_STATE.WAIT;
			}else
			{
				this.transform.localPosition = Vector3.Lerp( startPosition, endPosition, Mathf.Sin( ratio*Mathf.Deg2Rad ) );
			}
			break;
		
		case CUTIN_STATE.WAIT:
			if( currentTime - stateChangeTime > displayTime )
			{
				//	カットインを終了して、バトルシーンに制御を返す
				useCamera.enabled = false;
				
				this.transform.localPosition = startPosition;
				cutinState = CUTIN_STATE.FINISH;
				battleScene.FinishCutin();
			}
			break;
		}

	}
	
	///	カットインを開始する。
	//@param	Texture	ウィジットに割り当てられるらしいテクスチャ
	public void CutinStart( Texture useTexture )
	{
		characterPortrait.mainTexture = useTexture;
		stateChangeTime = currentTime;

		useCamera.enabled = true;
		cutinState = CUTIN_STATE.SCROLL_IN;
	}

}
