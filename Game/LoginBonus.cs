/*
 * Fills in and plays a login bonus window. SetData checks the stamp data, picks the title text by
 * bonus type, builds the today and next-bonus label text, and loads an icon texture for each bonus
 * item. It then starts ProductionProcess, which reveals those icons one at a time. The decide
 * button closes the window at most once through mIsFinish, and Close runs the end callback that
 * SetData stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

/// <summary>
/// ログインボーナス
/// </summary>
public class LoginBonus : WindowBaseUI
{
	public enum BonusType
	{
		Total,
		Continuous
	}
	
	private const int PLAY_SE_NO_OPEN = 4;	//「ガチャ開始」SE番号

	/// <summary>
	/// タイトルUI
	/// </summary>
	public UILabel TitleLabel;
	/// <summary>
	/// 今日のログインボーナスUI
	/// </summary>
	public UILabel TodayLabel;
	/// <summary>
	/// 次回ログインボーナスUI
	/// </summary>
	public UILabel TomorrowLabel;
	/// <summary>
	/// アイコンのアンカー基準トランスフォーム
	/// </summary>
	public Transform IconAnchor;
	/// <summary>
	/// 表示アイコンUI
	/// </summary>
	public GameObject[] ItemIcons;

	/// <summary>
	/// ボーナス演出終了後の処理
	/// </summary>
	private Func<bool> m_BonusEndFunc = null;

	/// <summary>
	/// ボーナスタイプ
	/// </summary>
	BonusType mBonusType;

	/// <summary>
	/// ボーナス演出終了
	/// </summary>
	bool mIsFinish;

	/// <summary>
	/// ボーナス演出個数
	/// </summary>
	int mItemCount;
	
	/// <summary>
	/// 起動時処理
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		this.Create();

		mIsFinish = false;
		mItemCount = 0;
	}

	/// <summary>
	/// 生成処理
	/// </summary>
	public void Create()
	{
	}

	/// <summary>
	/// 表示
	/// </summary>
	public bool SetData(BonusType iBonusType, painLoginStampData loginData, Func<bool> bonusEndFunc)
	{
		// Either null check makes SetData return false before any label, icon or callback is
		// changed.
		if (loginData == null)
		{
			Debug.LogWarning("LoginBonus null 0");
			return false;
		}
		if (loginData.cellList == null)
		{
			Debug.LogWarning("LoginBonus null 1");
			return false;
		}
		mBonusType = iBonusType;

		m_BonusEndFunc = bonusEndFunc;

		string TitleText=string.Empty;

		switch(mBonusType)
		{
		case BonusType.Total:			TitleText = PainSys.GetText("Mypage", 120111);	break;
		case BonusType.Continuous:		TitleText = PainSys.GetText("Mypage", 120112);	break;
		}

		// Hides every icon's parent first, and ProductionProcess later shows only the first
		// mItemCount of them.
		for(var i = 0; i < ItemIcons.GetLength(0); ++i)
		{ ItemIcons[i].transform.parent.gameObject.SetActive(false); }
		
		TitleLabel.text = TitleText;
		// Today's text starts with the title, followed by the stamp count formatted into a text
		// template.
		string todayStr = TitleText + CommonUtil.StrFormat(PainSys.GetText("Mypage", 120113), loginData.stampNum.ToString());
		if(loginData.loginBonus != null && loginData.loginBonus.GetLength(0) > 0)
		{
			todayStr += PainSys.GetText("Mypage", 120114);
			for(int i = 0; i < loginData.loginBonus.GetLength(0); ++i)
			{
				todayStr += loginData.loginBonus[i].name + " x" + loginData.loginBonus[i].num + "\n";
				
				// Bonus item i uses icon slot i, so ItemIcons needs at least as many entries as
				// loginBonus.
				CommonSys.GetSystem().ChangeTexture(ItemIcons[i], "Textures/common/cmn_item_icon/" + loginData.loginBonus[i].modelID + "_icon");
			}
			// When there are no bonus items, mItemCount is not written here and keeps its value,
			// which is 0 after Awake.
			mItemCount = loginData.loginBonus.GetLength(0);
		}
		TodayLabel.text = todayStr;

		// If there is no next bonus, TomorrowLabel keeps whatever text it already had.
		if(loginData.nextLoginBonus != null)
		{
			string nextStr = CommonUtil.StrFormat(PainSys.GetText("Mypage", 120115), loginData.nextStampNum.ToString());
			for(int i = 0; i < loginData.nextLoginBonus.GetLength(0); ++i)
			{
				nextStr += loginData.nextLoginBonus[i].name + " x" + loginData.nextLoginBonus[i].num + "\n";
			}

			TomorrowLabel.text = nextStr;
		}

		mIsFinish = false;

		StartCoroutine(ProductionProcess());

		return true;
	}

	/// <summary>
	/// 演出再生
	/// </summary>
	/// <returns></returns>
	private IEnumerator ProductionProcess()
	{
		// With two items, the coroutine waits 1 s and then 0.3 s plus 0.2 s per item, so the
		// second item's sound plays at 1.8 s and the loop ends at 2.0 s.
		yield return new WaitForSeconds(1.0f);

		int aIndex = 0;
		while(aIndex < mItemCount)
		{
			ItemIcons[aIndex].transform.parent.gameObject.SetActive(true);

			//	アイテム出現アニメーション再生
			ItemIcons[aIndex].transform.parent.gameObject.animation.Play();

			yield return new WaitForSeconds(0.3f);
			
			//	SE再生
			CommonSys.PlaySE(48, 1f, 1f);

			yield return new WaitForSeconds(0.2f);

			++aIndex;
		}

		yield return null;
	}

	/// <summary>
	/// 決定ボタン処理
	/// </summary>
	private void OnClickDecide()
	{
		//1度だけ
		if(!mIsFinish)
		{
			// Set before Close so that repeated clicks cannot close the window and run the
			// callback again.
			mIsFinish = true;
			Close(true);
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	/// <param name="deleteEnable">破棄許可</param>
	public override void Close(bool deleteEnable = false)
	{
		// The end callback runs after the base close on every Close call, including calls not made
		// through the decide button, and its bool result is ignored.
		base.Close(deleteEnable);
		
		//	終了処理があったら叩く
		if( this.m_BonusEndFunc != null ) this.m_BonusEndFunc();
	}
}
