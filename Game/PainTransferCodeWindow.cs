/*
 * Shows a transfer code under a fixed text-table message. Closing asks the optional callback first
 * and closes only if it returns true, or always closes when no callback was given.
 */
using UnityEngine;
using System;

/// <summary>
/// 引き継ぎコードウインドウ
/// </summary>
public class PainTransferCodeWindow : WindowBaseUI
{
	private UILabel		m_uiMessage;
	private UILabel		m_uiCode;

	private Func<bool>	m_CloseFunc;

	public override void Awake()
	{
		base.Awake();
		Create();
	}

	public void Create()
	{
		// メッセージ
		GameObject obj = CommonUtil.SearchGroupChild("objLabel_message", transform, 0);
		m_uiMessage = obj.GetComponent<UILabel>();
		
		// コード
		obj = CommonUtil.SearchGroupChild("objLabel_data", transform, 0);
		m_uiCode = obj.GetComponent<UILabel>();

		/// 閉じるボタン
		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, gameObject, "OnClickClose");
	}
	
	/// <summary>
	/// Create must already have run, since both labels are written here.
	/// </summary>
	public void SetData( string codeText, Func<bool> func = null ) 
	{
		m_CloseFunc = func;

		m_uiMessage.text = PainSys.GetText("TransferCode", 260110 );
		
		m_uiCode.text = codeText;
	}
	
	public void OnClickClose()
	{
		bool close = true;
		if( m_CloseFunc != null )
		{
			close = (bool)m_CloseFunc();
		}
		if( close )
		{
			this.Close();
		}
	}
}
