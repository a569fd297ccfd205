/*
 * Lets the player pick one of three age brackets and reports the choice through a callback. Create
 * routes the three buttons, by method name, to OnUnder16, On16To19 and OnOver20. Each of these
 * records the bracket, highlights its background and opens a two-button confirm dialog. Confirming
 * with button 1 closes this window and passes the bracket as an int to the function given to
 * SetData; any other answer only closes the dialog.
 */
using UnityEngine;
using System;
using System.Collections;

public class PainAgeCheckWindow : WindowBaseUI
{
	public UIButtonMessage buttonUnder16;
	public UIButtonMessage button16To19;
	public UIButtonMessage buttonOver20;
	
	public GameObject m_SpriteBack_Under16;
	public GameObject m_SpriteBack_16To19;
	public GameObject m_SpriteBack_Over20;
	
	private CommonWindow m_CommonWindow;
	
	private EAgeType m_AgeType;
	private Func<int,bool> m_FinishFunc;

	private bool isAction;
	
	public override void Awake ()
	{
		base.Awake ();
		
		Create();
	}
	
	public void Create()
	{
		// Starts with the under-16 bracket highlighted before any choice is made.
		m_AgeType = EAgeType.eUnder16;
		FlagSetActive();
		
		if(buttonUnder16!=null)
		{
			buttonUnder16.target = this.gameObject;
			buttonUnder16.functionName = "OnUnder16";
		}
		if(button16To19!=null)
		{
			button16To19.target = this.gameObject;
			button16To19.functionName = "On16To19";
		}
		if(buttonOver20!=null)
		{
			buttonOver20.target = this.gameObject;
			buttonOver20.functionName = "OnOver20";
		}
		
		GameObject tmpmessage = CommonUtil.SearchGroupChild("objLabel_message",this.transform,0);
		if(tmpmessage)
		{
			UILabel lb = tmpmessage.GetComponent<UILabel>();
			lb.text = PainSys.GetText("common",110170);
		}
	}
	
	public void SetData(Func<int,bool> func)
	{
		m_FinishFunc = func;
		Open();
	}
	
	/// <summary>
	/// Exactly one background is active: the one matching m_AgeType.
	/// </summary>
	private void FlagSetActive()
	{
		m_SpriteBack_Under16.SetActive( m_AgeType == EAgeType.eUnder16 );
		m_SpriteBack_16To19.SetActive( m_AgeType == EAgeType.e16To19 );
		m_SpriteBack_Over20.SetActive( m_AgeType == EAgeType.eOver20 );
	}
	
	/// <summary>
	/// isAction keeps a repeated confirm from starting a second SendData while one is running;
	/// SendData clears it as its first step.
	/// </summary>
	public bool OnWindow(GameObject aGameObject, int no)
	{
		m_CommonWindow.Close(false);
		if (no == 1)
		{
			if ( !isAction )
			{
				isAction = true;
				StartCoroutine(SendData());
			}
		}
		else if (no ==2)
		{
		}
		return true;
	}
	
	public void OnUnder16()
	{
		m_AgeType = EAgeType.eUnder16;
		
		FlagSetActive();
		m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, this.transform.parent, PainSys.GetText("common",110110), CommonWindow.BTN_TYPE.TWO, OnWindow );
	}
	
	public void On16To19()
	{
		m_AgeType = EAgeType.e16To19;
		FlagSetActive();
		m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, this.transform.parent, PainSys.GetText("common",110120), CommonWindow.BTN_TYPE.TWO, OnWindow );
	}
	
	public void OnOver20()
	{
		m_AgeType = EAgeType.eOver20;
		FlagSetActive();
		m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, this.transform.parent, PainSys.GetText("common",110130), CommonWindow.BTN_TYPE.TWO, OnWindow );
	}
	
	/// <summary>
	/// The callback's return value is ignored, and the int passed is the enum's underlying value.
	/// </summary>
	public IEnumerator SendData()
	{
		isAction = false;
		Close(false);
		
		//コールバック 何を返してもらうか不明なので返り値はそのまま
		if(m_FinishFunc!=null)
		{
			m_FinishFunc( (int)m_AgeType );
		}
		
		
		yield return null;
	}
}
