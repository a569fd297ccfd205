/*
 * Item list scene start: runs base setup, calls SetActiveMenu(true, true), then waits for
 * AfterStart.
 */
using System.Collections;
using UnityEngine;

public class PainItemList : PainSys
{
	//	初期化処理
	public void Start()
	{
		base.BeforeStart();

		//	ボタン禁止
		this.SetActiveMenu(true, true);

		StartCoroutine(this.Create());
	}

	public IEnumerator Create()
	{
		yield return StartCoroutine(this.AfterStart());
	}
}
