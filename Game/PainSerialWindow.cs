/*
 * Gift-code entry window. The typed code is sent to the server and, on success, the returned
 * message is shown in a one-button dialog whose button closes this window and reopens the parent
 * menu. The decide button stays disabled until OnSubmit receives non-empty text. isAction keeps a
 * second request from starting while one is in flight, and it is cleared on failure or when the
 * result dialog opens.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// ギフトコード
/// </summary>
public class PainSerialWindow : WindowBaseUI
{
	private WindowBaseUI parentMenu;

	private PainMsgpackSerializer m_Requester;

	/// <summary>
	/// True from the moment a request starts until it fails or its result dialog is created.
	/// </summary>
	private bool isAction;
	private UIInput uiInput;
	private UIButton decide;

	/// <summary>
	/// Mirrors the decide button's enabled state; OnClickDecide ignores clicks while it is false.
	/// </summary>
	private bool isDecide;

	private CommonWindow dialogue;
	/// <summary>
	/// Only value 0 is handled, and it closes this window after the dialog.
	/// </summary>
	private int ret_code;

	public override void Awake()
	{
		base.Awake();
		Create();
	}

	public void Create()
	{
		GameObject	obj = null;

		if( m_Requester == null ) m_Requester = new PainMsgpackSerializer();

		// 使用ボタン
		CommonUtil.SearchLinkButton("Button_type1", "linkButton_type1", transform, gameObject, "OnClickDecide");
		// 戻るボタン
		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, gameObject, "OnClickClose");

		// 入力フィールド
		obj = CommonUtil.SearchGroupChild( "objInput_serial", transform);
		if( obj != null )
		{
			uiInput = obj.GetComponent<UIInput>();
			uiInput.onSubmit = this.OnSubmit;
		}
		// init label
		if( uiInput != null )
		{
			uiInput.label.text = PainSys.GetText("common", 110140 );
		}

		// 入力ボタン
		obj = CommonUtil.SearchGroupChild("Button_type1", transform);
		if( obj != null )
		{
			decide = obj.GetComponentInChildren<UIButton>();
		}

		// The decide button starts disabled; only OnSubmit re-enables it.
		SwitchButton( false );

		// message
		GameObject	objMessage = CommonUtil.SearchGroupChild( "objLabel_message", transform );
		if( objMessage != null )
		{
			UILabel label = objMessage.GetComponent<UILabel>();
			label.text = PainSys.GetText("common", 110160 );
		}
	}

	public void SetParentMenu( WindowBaseUI _parentMenu )
	{
		parentMenu = _parentMenu;
	}

	#region OnClickCallback
	public void OnClickDecide()
	{
		string	inputString = uiInput.text;

		Debug.Log( "input:" + inputString );
		
		if( isDecide == false ) return;

		if( m_Requester != null && isAction == false )
		{
			isAction = true;
			StartCoroutine( this.SendSerialCode( inputString ) );
		}
	}

	public void OnClickClose()
	{
		this.Close();
		if( this.parentMenu != null )
		{
			parentMenu.Open();
		}
	}

	public void OnSubmit( string inputString )
	{
		if( string.IsNullOrEmpty( inputString ) )
		{
			SwitchButton( false );
		}
		else
		{
			SwitchButton( true );
		}
	}
	#endregion

	#region system

	#region serialCode Connect

	public IEnumerator SendSerialCode( string serialCode )
	{
		m_Requester.SetServerName( PainSys.GetRequestURL() );

		painSerial_SendData send_data = new painSerial_SendData();
		send_data.code = serialCode;
		// The response is read and the requester cleared only after the post coroutine finishes.
		yield return StartCoroutine( m_Requester.PostRequest( "serialCode/Input", send_data) );

		painSerial_GetData get_data;
		get_data = m_Requester.GetData<painSerial_GetData>();
		m_Requester.Clear();

		// Only rslt 1 counts as success. A missing response or any other code just allows a retry
		// and shows nothing.
		if( get_data != null && get_data.rslt == 1 )
		{
			this.Result( get_data.message );
		}
		else
		{
			isAction = false;
		}

		yield return null;
	}
	#endregion

	/// <summary>
	/// 成功
	/// </summary>
	public void Result( string message )
	{
		this.isAction = false;
		
		// The dialog is parented to this window's parent, not to this window.
		this.dialogue = CommonUtil.CreateCommonWindow(this.dialogue, this.transform.parent, message , CommonWindow.BTN_TYPE.ONE, this.OnClickDialogueButton);
	}

	public bool OnClickDialogueButton( GameObject obj, int no )
	{
		(dialogue as WindowBaseUI).Close();
		
		// With ret_code 0, the dialog button also closes this window and reopens the parent menu.
		switch( ret_code )
		{				
		case 0:
			OnClickClose();
			break;
		}

		return true;
	}

	#endregion

	#region Common
	/// <summary>
	/// ボタンの有効状態切り替え
	/// </summary>
	private void SwitchButton( bool isEnable )
	{
		if( this.decide != null )
		{
			this.decide.isEnabled = isEnable;
		}
		this.isDecide = isEnable;
	}
	#endregion
}
