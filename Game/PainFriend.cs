/*
 * Drives a screen showing the user's link code together with the current link count and its limit.
 * On Start it runs the PainSys setup in BeforeStart, plays background music, shows the menu and
 * then runs Create as a coroutine. Create blanks the three labels, wires and hides the back
 * button, finds the top window panel, and only then yields to AfterStart. The count and limit live
 * in fields whose property setters also refresh their labels. The count label is clamped against
 * the stored limit, so FriendMax has to be set before FriendCount for the count to show correctly.
 */
using UnityEngine;
using System.Collections;

public class PainFriend : PainSys
{
	/// <summary>あなたへのリンクコードオブジェクト</summary>
	public GameObject myFriendCodeObject;
	/// <summary>あなたへのリンクコード</summary>
	public UILabel myFriendCode;
	/// <summary>今所持しているリンク人数</summary>
	public UILabel myCountLabel;
	/// <summary>リンクの上限人数</summary>
	public UILabel myMaxLabel;
	
	/// <summary>操作トップウィンドウ</summary>
	private PainFriendPanelTopWindow m_TopWindow;
	/// <summary>
	/// Found in Create and left null when the search fails; HideButton checks for that.
	/// </summary>
	private GameObject m_BackButton;

	/// <summary>今所持しているリンク人数</summary>
	private int m_FriendCount;
	/// <summary>上限の数</summary>
	private int m_FriendMax;
	
	/// <summary>今所持しているリンク</summary>
	public int FriendCount
	{
		get
		{
			return m_FriendCount;
		}
		set
		{
			m_FriendCount = value;
			// The label shows a clamped value while the field keeps the raw one: with FriendMax
			// 50, setting 57 stores 57 but displays 50.
			FriendCountLabel(m_FriendCount);
		}
	}
	/// <summary>上限の数</summary>
	public int FriendMax
	{
		get
		{
			return m_FriendMax;
		}
		set
		{
			m_FriendMax = value;
			// Changing the limit does not re-clamp the count label, so a count shown against an
			// older, smaller limit keeps its text until FriendCount is set again.
			FriendMaxLabel(m_FriendMax);
		}
	}

	// Use this for initialization
	public virtual void Start () {
		// Base setup has to run before the music, the menu and the Create coroutine.
		BeforeStart();

		CommonSys.PlayBGM(CommonResources.Load("Sounds/BGM/bgm02", typeof(AudioClip)) as AudioClip,
			1f,
			0f,
			true);

		SetActiveMenu(true, true);
		
		StartCoroutine(Create());
	}

	/// <summary>クラスの作成</summary>
	public IEnumerator Create()
	{
		// The labels stay empty until a code, count and limit are supplied.
		FriendCode(string.Empty);
		myCountLabel.text = string.Empty;
		myMaxLabel.text = string.Empty;

		// 確認用スクリプト割り振り
		UIButtonMessage mes;
		mes = CommonUtil.SearchLinkButton("Button_Back", "linkButton_back", this.transform, gameObject, "OnClickBack");
		if (mes != null) {
			m_BackButton = mes.gameObject;
			// The back button starts hidden; HideButton(false) shows it again.
			HideButton(true);
		}

		GameObject gmo = CommonUtil.SearchLinkObject("Panel_friend_top", "linkPanel_friend", transform);
		if (gmo != null) {
			m_TopWindow = gmo.GetComponent<PainFriendPanelTopWindow>();
		}

		// AfterStart runs only after both lookups, so by then m_BackButton and m_TopWindow are
		// either resolved or null.
		yield return StartCoroutine(AfterStart());
	}

	/// <summary>戻るボタン</summary>
	public void HideButton(bool isHidden)
	{
		if (m_BackButton != null) {
			m_BackButton.SetActive(!isHidden);
		}
	}
	
	/// <summary>戻るボタン</summary>
	public void OnClickBack()
	{
		if (m_TopWindow != null) {
			m_TopWindow.OnClickBack();
		}
	}

	/// <summary>あなたのリンクコード</summary>
	public void FriendCode(string code)
	{
		if (myFriendCode != null) {
			myFriendCode.text = code;
		}
	}
	/// <summary>今所持しているリンク人数</summary>
	public void FriendCountLabel(int value)
	{
		if (value < 0) value = 0;
		// Clamps to the range 0..m_FriendMax. While the limit is still its initial 0, any count
		// shows 0, and a count of -3 also shows 0.
		if (value > m_FriendMax) value = m_FriendMax;
		
		if (myCountLabel != null) {
			myCountLabel.text = value.ToString();
		}
	}
	/// <summary>上限の所持人数</summary>
	public void FriendMaxLabel(int value)
	{
		if (myMaxLabel != null) {
			myMaxLabel.text = value.ToString();
		}
	}
}
