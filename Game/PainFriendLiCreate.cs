/*
 * Fills one row of a friend list. SetFriendData stores the row index and a selection callback,
 * builds the thumbnail, wires the row button to OnClickFriend, and writes the access time, level,
 * name, skill text and point label. Pressing the row button makes OnClickFriend pass the stored
 * row index to the callback. Rows whose status equals FRIEND_STATES_FRIEND show the friend label
 * and point text; any other status shows the stranger pair. LoginTimeConvert turns the access time
 * string into a relative "ago" text.
 */
using System;
using UnityEngine;


// **********************************************************************
// フレンドリストの表示
// **********************************************************************
public class PainFriendLiCreate : MonoBehaviour
{
	/// <summary>
	/// Only this status value counts as a friend in SetBg; every other value is treated as a
	/// stranger.
	/// </summary>
	private const int FRIEND_STATES_FRIEND = 1;		// なかま状態

	public UIButton m_Button;						// プレセレクションリストの一つのボタン
	public painThumbiconWindow m_friendThumbicon;	// プレセレクションリストで表示するパネルフレーム
	public GameObject m_friend;						// Friendのラベル
	public GameObject m_stranger;					// Strangerのラベル
	public GameObject m_FriendPt;					// FriendのPtのラベル
	public GameObject m_StrangePt;					// StrangerのPtのラベル
	public GameObject m_skillLvIcon;
	public UILabel labelAccessTime;					// フレンドリストで操作
	public UILabel labelFriendLevel;				// フレンドリストで操作
	public UILabel labelFriendName;					// フレンドリストで操作
	public UILabel labelSkillName;					// フレンドリストで操作
	public UILabel labelSkillLevel;					// フレンドリストで操作

	private Func<int, bool> m_Func;
	private int m_No;


	// 初期化処理

	/// <summary>awake</summary>
	private void Awake() {
		// 確認用スクリプト割り振り
		if (m_Button.GetComponent<UIButtonMessage>() == null) {
			// Makes sure m_Button carries a UIButtonMessage, adding one only if none is present.
			m_Button.gameObject.AddComponent<UIButtonMessage>();
		}
	}

	public void CreateThumbicon(painIconData friendIconInfo) {
		{
			GameObject thumbicon_root = CommonUtil.SearchLinkObject("Thumbicon", "friend_thumbicon", transform);
			if (thumbicon_root != null) {
				m_friendThumbicon = thumbicon_root.GetComponent<painThumbiconWindow>();
				m_friendThumbicon.SetData(friendIconInfo);
			}
		}
	}

	/// <summary>フレンドデータのセット</summary>
	public void SetFriendData(int no, PainFriendInfo friendInfo, painIconData friendIconInfo, Func<int, bool> func) {

		// The index and callback are stored before either null check below.
		m_No = no;
		m_Func = func;

		if (friendIconInfo != null) {
			CreateThumbicon(friendIconInfo);
		}

		// Without friend data, the labels and the button wiring are left as they were; only the
		// thumbnail may have been refreshed.
		if (friendInfo == null)
			return;

		// ボタンが押された時のメソッド登録
		UIButtonMessage btn = CommonUtil.SearchGroupChild("Button", transform).GetComponent<UIButtonMessage>();
		if (btn != null) {
			btn.target = gameObject;
			btn.functionName = "OnClickFriend";
		}

		labelAccessTime.text = LoginTimeConvert(friendInfo.accessTime);
		labelFriendLevel.text = friendInfo.userLevel.ToString();
		labelFriendName.text = friendInfo.userName;
		// A non-empty skill name puts the skill explanation text, not the name, into the label.
		if (friendInfo.passiveSkillName != string.Empty) {
			labelSkillName.text = friendInfo.passiveSkillExplain;
			m_skillLvIcon.SetActive(false);
		}
		else {
			labelSkillName.text = PainSys.GetText("FriendList", 160110);		// スキル情報なし
			m_skillLvIcon.SetActive(false);
		}

		// Example: status 1 with getFriendPt 20 shows the friend label pair and a point text built
		// from "20".
		SetBg(friendInfo.status == FRIEND_STATES_FRIEND, friendInfo.getFriendPt);
	}

	/// <summary>フレンドか否かのセット</summary>
	private void SetBg(bool isFriend, int friendPt) {

		m_FriendPt.SetActive(isFriend);
		m_friend.SetActive(isFriend);
		m_StrangePt.SetActive(!isFriend);
		m_stranger.SetActive(!isFriend);

		// The point text goes into whichever of the two point labels is visible.
		SetFriendPtToString(isFriend ? m_FriendPt : m_StrangePt, friendPt);
	}

	private void SetFriendPtToString(GameObject obj, int friendPt) {
		// The template from text entry 160140 receives the point value as its only argument.
		obj.GetComponent<UILabel>().text = CommonUtil.StrFormat(PainSys.GetText("FriendList", 160140), new string[] { friendPt.ToString() });		// フレンドポイント　　{0}
	}

	/// <summary>フレンドの選択ボタン</summary>
	private void OnClickFriend() {
		if (m_Func != null) m_Func(m_No);
	}

	private string LoginTimeConvert(string i_signTime) {
		try {
			var m_signTime = DateTime.ParseExact(i_signTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			// The current time is formatted and parsed back in the same pattern, which drops
			// fractions of a second so both times have whole-second precision.
			var m_nowTime = DateTime.ParseExact(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			var diff = m_nowTime - m_signTime;

			// Math.Round rounds halves to even. A 30-second gap gives 0 and so "1分前", and a time
			// in the future gives a negative value that also ends up here.
			double roundMin = Math.Round(diff.TotalMinutes);
			if (roundMin < 1)
				return "1分前";
			else if (roundMin < 60)
				return roundMin.ToString() + "分前";

			// Example: a 90-minute gap fails the minute test, TotalHours 1.5 rounds to 2, and the
			// result is "2時間前". A 23.6-hour gap rounds to 24 and falls through to days.
			double roundHour = Math.Round(diff.TotalHours);
			if (roundHour < 24)
				return roundHour.ToString() + "時間前";

			// Continuing the example, 23.6 hours is about 0.98 days, which rounds to 1 and gives
			// "1日前".
			double roundDays = double.Parse(Math.Round(diff.TotalDays).ToString());
			return roundDays.ToString() + "日前";
		}
		catch (Exception) {
			// Any parse failure, such as a null time or one in another format, returns this fixed
			// text.
			return "三日前";
		}
	}
}
