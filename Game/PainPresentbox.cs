/*
 * Starts the present box scene: it runs the shared setup, plays looping BGM, enables the menu,
 * then waits on AfterStart in a coroutine.
 */
using UnityEngine;
using System.Collections;

public class PainPresentbox : PainSys {

	// Use this for initialization
	public void Start()
	{
		// 前処理.
		BeforeStart();
		
		// サウンドBGM再生.
		CommonSys.PlayBGM(CommonResources.Load("Sounds/BGM/bgm01", typeof(AudioClip)) as AudioClip, 1.0f, 0.0f, true);
		
		// 操作可能状態にする.
		SetActiveMenu(true, true);
		
		StartCoroutine(Create());
	}

	public IEnumerator Create()
	{
		yield return StartCoroutine(AfterStart());
	}
}
