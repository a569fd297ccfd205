/*
 * Shows one mail's subject and body in a dialog and lets the user protect, unprotect or delete it.
 * SetData sets the mail type, the visible buttons and a refresh callback. The two button handlers
 * start SendProtect or SendDelete. Each posts to the server, passes the returned list to the
 * callback and closes the dialog. isAction stops a second request from starting while one is
 * running. Create must run before SetData, because it records the delete button's original
 * position and gets the base scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PainPresentboxMessage : WindowBaseUI {
	public GameObject	right			= null;											// 削除ボタンオブジェクト.
	public GameObject	left			= null;											// 保護ボタンオブジェクト.
	public UILabel		leftLabel			= null;											// 保護ボタンのラベル.
	public UILabel		rightLabel		= null;											// 削除ボタンのラベル.
	public UIButtonMessage	rightButton		= null;											// rightボタン用コンポーネント.
	public UIButtonMessage	leftButton	= null;											// leftボタン用コンポーネント.
	public UILabel			subject			= null;
	public UILabel			message			= null;

	private PainPresentbox			m_Base			= null;
	private PainMsgpackSerializer	m_Requester		= null;

	/// <summary>
	/// Holds the delete button's original position, restored for types that also show the protect
	/// button.
	/// </summary>
	private Vector3					rightPosition	= new Vector3(0f, 0f, 0f);
	private CommonWindow			dialogue		= null;									// ダイアログ.
	private bool					isAction		= false;
	private MailData				mailData		= null;
	/// <summary>
	/// Receives listMax, max and the new mail array after a request; the list panel passes its
	/// Refresh here.
	/// </summary>
	private Func<int, int, MailData[], bool>		refresh = null;
	private MailType				m_MailType		= MailType.Present;

	public override void Awake()
	{
		base.Awake();
		
		Create();
	}

	public void Create()
	{
		// ボタンイベントを登録.
		if (rightButton != null)
		{
			rightButton.target    = this.gameObject;
			rightButton.functionName = "OnClickDelete";
		}

		if (leftButton != null)
		{
			leftButton.target    = this.gameObject;
			leftButton.functionName = "OnClickDecide";
		}

		if(right != null)
		{
			rightPosition = right.transform.localPosition;
		}

		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, gameObject, "OnClickClose");
		
		if(m_Requester == null)
		{
			m_Requester = new PainMsgpackSerializer();
		}
		m_Base = CommonSys.GetSystem() as PainPresentbox;
	}

	public void SetData(int type, MailData data, Func<int, int, MailData[], bool> func)
	{
		// Null data changes nothing, including the stored callback.
		if(data == null)
			return;

		bool left_flag = false;
		bool right_flag = false;

		right_flag = true;

		m_MailType = (MailType)type;
		switch(m_MailType)
		{
		// Notices show only the delete button, moved to local zero.
		case MailType.Notice:										// お知らせ.
			left_flag = false;
			right.transform.localPosition = Vector3.zero;
			break;
		default:
			left_flag = true;
			right.transform.localPosition = rightPosition;
			string leftText = "保護";
			// The label names the opposite of the current state, matching the inverted flag that
			// SendProtect sends.
			if(data.isProtect == true)
			{
				leftText = "保護解除";
			}
			leftLabel.text = leftText;
			break;
		}

		// データ保持.
		mailData = data;

		// 削除.
		right.SetActive(right_flag);
		// 保護.
		left.SetActive(left_flag);

		// テキスト格納.
		if(data != null)
		{
			if(subject != null)
			{
				subject.text = data.subject;
			}
			if(message != null)
			{
				message.text = data.message;
			}
		}

		// 更新処理を保持.
		refresh = func;
	}
	
	public void OnClickDecide() 
	{
		if(isAction == true)
			return;
		if(mailData != null)
		{
			if(isAction == false)
			{
				isAction = true;
				StartCoroutine(SendProtect());
			}
		}
	}

	public void OnClickDelete()
	{
		if(isAction == true)
			return;

		string	message = PainSys.GetText("Message", 200110);
		// Delete asks for confirmation first, and the answer comes to OnClickDialogueDeleteButton.
		dialogue = CommonUtil.CreateCommonWindow(dialogue, transform.parent, message, CommonWindow.BTN_TYPE.TWO, OnClickDialogueDeleteButton);
	}
	

	public void OnClickClose()
	{
		Close(false);
	}

	public bool OnClickDialogueDeleteButton(GameObject obj, int no)
	{
		// Button 1 confirms the delete; any other button only closes the confirmation.
		if(no == 1)
		{
			if(isAction == false)
			{
				isAction = true;
				StartCoroutine(SendDelete());
			}
		}
		else
		{
			// 何もしない.
		}

		dialogue.Close(false);

		return true;
	}

	public IEnumerator SendProtect()
	{
		// 通信予約.
		painMail_SendData sendData = new painMail_SendData();
		sendData.no = mailData.no;
		sendData.type = (int)m_MailType;
		// 逆の処理を送信する.
		sendData.flag = !mailData.isProtect;
		
		// 通信中.
		m_Base.LockButton();
		m_Base.OpenConnecting();
		
		// 通信.
		m_Requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("presentBox/ProtectMail", sendData, false));
		
		// データ受け取り.
		painMail_GetData getData = m_Requester.GetData<painMail_GetData>();
		// The callback runs whenever a reply parses, whatever its rslt value is.
		if(getData != null)
		{
			if(refresh != null)
			{
				refresh(getData.listMax, getData.max, getData.data);
			}
		}
		
		// 通信後処理.
		m_Requester.Clear();
		m_Base.CloseConnecting();
		m_Base.UnlockButton();

		Close(false);

		isAction = false;
		
		yield return null;
	}

	public IEnumerator SendDelete()
	{
		// 通信予約.
		painMail_SendData sendData = new painMail_SendData();
		sendData.no = mailData.no;
		sendData.type = (int)m_MailType;
		// Deletes always send flag as true.
		sendData.flag = true;
		
		// 通信中.
		m_Base.LockButton();
		m_Base.OpenConnecting();
		
		// 通信.
		m_Requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("presentBox/DeleteMail", sendData, false));
		
		// データ受け取り.
		painMail_GetData getData = m_Requester.GetData<painMail_GetData>();
		if(getData != null)
		{
			if(refresh != null)
			{
				refresh(getData.listMax, getData.max, getData.data);
			}
		}
		
		// 通信後処理.
		m_Requester.Clear();
		m_Base.CloseConnecting();
		m_Base.UnlockButton();

		isAction = false;

		Close(false);
		
		yield return null;
	}
}
