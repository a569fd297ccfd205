/*
 * Lets the player write a message with a subject and a body to a friend and posts it to the
 * server. Awake wires the close button, the thumbnail and both input fields, and SetData then
 * stores the callback and friend id and fills the labels. OnClickDecide reads both inputs and
 * starts the post once; a one-button result dialog follows, and its OK handler OkNext closes the
 * dialog and this window before calling the callback. Closing without sending also calls the
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PainBattleFriendMessage : WindowBaseUI
{
	// object
	public UIInput m_UIInputSubject;

	public UIInput m_UIInputText;

	//==============================================
	// 表示指定用
	public UILabel m_LevelLabel;

	public UILabel m_NameLabel;

	private PainMsgpackSerializer m_Requester = null;
	//==============================================
	// 初期化用のデータ
	private int m_FriendId;

	//==============================================
	// ボタンクリック時に実行する関数
	private Func<bool> m_ClickFunc;

	// 必要表示要素
	private painThumbiconWindow m_ThumbIcon = null;

	/// <summary>
	/// Set on the first send so that a second click cannot post again; this class never clears it.
	/// </summary>
	private bool started;
	private CommonWindow m_CommonWindow;

	//========================================================================
	// メインコンポーネント

	public override void Awake()
	{
		base.Awake();
		Create();
	}

	private void Create()
	{
		GameObject _obj = null;
		//----------------------------------------------------------
		// Object などはセットにしておく。
		if (m_Requester == null)
		{
			m_Requester = new PainMsgpackSerializer();
		}
		// 閉まるボタン
		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, this.gameObject, "OnClickClose");
		_obj = CommonUtil.SearchLinkObject("Thumbicon", "friend_thumbicon", transform);
		if (_obj != null)
		{
			m_ThumbIcon = _obj.GetComponent<painThumbiconWindow>();
		}
		// Both inputs get submit handlers that do nothing, so submitting a field sends nothing;
		// sending happens only through OnClickDecide.
		_obj = CommonUtil.SearchGroupChild("objInput_subject", transform, 0);
		if (_obj != null)
		{
			m_UIInputSubject = _obj.GetComponent<UIInput>();
			m_UIInputSubject.onSubmit = OnSubmitSubject;
		}
		_obj = CommonUtil.SearchGroupChild("objInput_text", transform, 0);
		if (_obj != null)
		{
			m_UIInputText = _obj.GetComponent<UIInput>();
			m_UIInputText.onSubmit = OnSubmitMessage;
		}
	}

	public void SetData(Func<bool> clickFunc, painIconData data,
		int friendId, string friendName)
	{
		m_ClickFunc = clickFunc;
		m_FriendId = friendId;
		if (data != null)
		{
			// 表示用のデータの登録
			if (m_ThumbIcon != null)
			{
				m_ThumbIcon.SetData(data);
			}
			if (m_LevelLabel != null)
			{
				// The level comes from the icon data, unlike the name, which is a parameter and is
				// set even when data is null.
				m_LevelLabel.text = string.Format("Lv.{0:D}", data.level);
			}
		}
		if (m_NameLabel != null)
		{
			m_NameLabel.text = friendName;
		}
	}

	public void OnClickDecide()
	{
		// Missing input fields send empty strings rather than failing.
		String subject = String.Empty;
		String message = String.Empty;
		if (m_UIInputSubject != null)
		{
			subject = m_UIInputSubject.text;
		}
		if (m_UIInputText != null)
		{
			message = m_UIInputText.text;
		}
		if (started == false)
		{
			started = true;
			StartCoroutine(ReadServerData_init(subject, message, m_FriendId.ToString()));
		}
	}

	public IEnumerator ReadServerData_init(string subject, string message, string friendId)
	{
		painBattleFriendMessage_SendData sendData = new painBattleFriendMessage_SendData();
		// The friend id goes into the userId field as a string.
		sendData.userId = friendId;
		sendData.subject = subject;
		sendData.body = message;
		m_Requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(
		m_Requester.PostRequest("message/Apply", sendData, false)
		);
		// Anything other than a result of 1, including no parsed data, shows the generic system
		// message instead of the completion text.
		painGetCoreData getData = m_Requester.GetData<painGetCoreData>();
		m_Requester.Clear();
		// The dialog is created under this window itself, and this coroutine does not close the
		// window; it stays open until OkNext runs.
		m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow,
			this.transform,
				 (getData != null && getData.rslt == 1) ? PainSys.GetText("Battle", 140310) : PainSys.GetText("System", 106003),
				CommonWindow.BTN_TYPE.ONE,
				OkNext
				);
		yield return null;
	}

	public void OnSubmitSubject(string inputString)
	{
	}

	public void OnSubmitMessage(string inputString)
	{
	}

	public bool OkNext(GameObject aGameObject, int num)
	{
		// 画面は終了
		m_CommonWindow.Close();
		this.Close();

		if (m_ClickFunc != null)
		{
			m_ClickFunc();
		}
		return true;
	}
	//----------------------------------------
	// ボタンを押したときのメッセージ(Closeにていくように)
	public void OnClickClose()
	{
		// Closes before calling the callback, the same order as OkNext.
		this.Close();
		if (m_ClickFunc != null)
		{
			m_ClickFunc();
		}
	}
}
