/*
 * Shows a confirmation window for sending a friend request to one player after a battle. Awake
 * finds the thumbnail and wires the yes and no buttons to OnClickDecide and OnClickCancel, and the
 * caller then fills the window through SetData. Yes posts the request once through a coroutine,
 * shows a one-button result dialog and closes the window; the dialog's OK button runs OkNext,
 * which closes everything and calls the stored callback. No calls the callback and closes at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PainBattleFriendAsk : WindowBaseUI
{
	// object
	public int m_mailId = 0;

	/// <summary>
	/// Created in Create if still null and reused for the request; FriendRequest clears its reply
	/// data after reading the result.
	/// </summary>
	private PainMsgpackSerializer m_Requester = null;

	/// <summary>
	/// Set by the first click on yes so that repeated clicks cannot post a second request; this
	/// class never clears it.
	/// </summary>
	public bool started = false;

	// 表示系 /////////////////////////////////////////////////////////
	public UILabel m_FriendNameLabel;

	public UILabel m_FriendLevelLabel;

	//==============================================
	// 初期化用のデータ
	public int m_FriendId = 0;

	public string m_FriendName = null;
	public painIconData m_PainIconData = null;

	//==============================================
	// ボタンクリック時に実行する関数
	private Func<bool> m_ClickFunc = null;

	// 親となるオーディナリーウィンドの取得
	public GameObject m_OrdinaryWindow;

	private painThumbiconWindow m_ThumbIcon = null;
	private CommonWindow m_CommonWindow = null;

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
		_obj = CommonUtil.SearchLinkObject("Thumbicon", "linkThumbicon", transform);
		if (_obj != null)
		{
			m_ThumbIcon = _obj.GetComponent<painThumbiconWindow>();
		}
		if (m_Requester == null)
		{
			m_Requester = new PainMsgpackSerializer();
		}
		Transform _parent = transform;
		UIButtonMessage _btn;
		GameObject _btnObject;
		// Uses an existing Button_type2 group under this window if there is one, otherwise
		// instantiates it from the linkButton_type2 prefab link.
		_btnObject = CommonUtil.SearchGroupChild("Button_type2", _parent, 0);
		if (_btnObject == null)
		{
			_btnObject = CommonPrefabObject.CreateLink("linkButton_type2", _parent);
		}
		if (_btnObject != null)
		{
			_obj = CommonUtil.SearchGroupChild("objButton_yes", _btnObject.transform, 0);
			if (_obj != null)
			{
				_btn = _obj.GetComponent<UIButtonMessage>();
				_btn.target = this.gameObject;
				_btn.functionName = "OnClickDecide";
			}
			_obj = CommonUtil.SearchGroupChild("objButton_no", _btnObject.transform, 0);
			if (_obj != null)
			{
				_btn = _obj.GetComponent<UIButtonMessage>();
				_btn.target = this.gameObject;
				_btn.functionName = "OnClickCancel";
			}
		}
	}

	public void SetData(Func<bool> clickFunc,
		painIconData data,
		int friendId,
		string friendName,
		int friendLevel)
	{
		m_ClickFunc = clickFunc;
		// With no icon data only the callback is kept, and the friend id, name and labels keep
		// their earlier values, so a later yes sends whatever id was stored before (0 by default).
		if (data == null)
		{
			return;
		}
		m_FriendId = friendId;
		m_FriendName = friendName;
		// 表示用のデータの登録
		if (m_ThumbIcon != null)
		{
			m_ThumbIcon.SetData(data);
		}
		if (data != null)
		{
			if (m_FriendLevelLabel != null)
			{
				m_FriendLevelLabel.text = string.Format("Lv.{0:D}", friendLevel);
			}
		}
		if (m_FriendNameLabel != null)
		{
			m_FriendNameLabel.text = m_FriendName;
		}
	}

	public void OnClickDecide()
	{
		if (started == false)
		{
			started = true;
			StartCoroutine(FriendRequest(m_FriendId.ToString()));
		}
	}

	public IEnumerator FriendRequest(string friendId)
	{
		painFrined_SendData sendData = new painFrined_SendData();
		sendData.friendId = friendId;
		m_Requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(
		m_Requester.PostRequest("friend/SendFriendRequest", sendData, false)
		);

		painGetCoreData getData = m_Requester.GetData<painGetCoreData>();
		// 成功メッセージ
		if (getData != null && getData.rslt == 1)
		{
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow,
		this.transform.parent,
			PainSys.GetText("Battle", 140210),
			CommonWindow.BTN_TYPE.ONE,
			OkNext
			);
			// 最前面に来てしまうのでzを奥に持って行く
			m_CommonWindow.transform.localPosition = new Vector3(m_CommonWindow.transform.localPosition.x,
			m_CommonWindow.transform.localPosition.y, -140000);
		}
		else
		{
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow,
			this.transform.parent,
				 PainSys.GetText("System", 106003),
				CommonWindow.BTN_TYPE.ONE,
				OkNext
			   );
			// 最前面に来てしまうのでzを奥に持って行く
			m_CommonWindow.transform.localPosition = new Vector3(m_CommonWindow.transform.localPosition.x,
			m_CommonWindow.transform.localPosition.y, -140000);
		}
		// Reply data is cleared before the window closes; the dialog was created under this
		// window's parent, not under the window, and is closed in OkNext.
		m_Requester.Clear();
		yield return null;
		// 画面は終了
		this.Close(false);
	}

	/// <summary>
	/// Runs from the result dialog's button: it closes that dialog and this window and then calls
	/// the callback, the reverse order from OnClickCancel.
	/// </summary>
	public bool OkNext(GameObject aGameObject, int num)
	{
		// 画面は終了
		m_CommonWindow.Close();
		this.Close(false);
		if (m_ClickFunc != null)
		{
			m_ClickFunc();
		}
		return true;
	}
	public void OnClickCancel()
	{
		if (m_ClickFunc != null)
		{
			m_ClickFunc();
		}
		this.Close(false);
	}
}
