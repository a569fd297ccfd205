/*
 * Serves as the friend menu's top screen: it wires three buttons, fetches friend data from the
 * server, and opens the list, application or ID-search window on request. Start runs Create, which
 * sets up the buttons and badge and starts ReceiveInitData. That coroutine stores the reply in
 * m_FriendData, sets the badge to the pending-application count and passes the code, maximum and
 * count to the shared PainFriend object. Each menu button closes this window, hides the shared
 * buttons, creates or reopens its child window and records mode, which OnClickBack reads to close
 * the right child before reopening this window and fetching again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 最上位Window.
/// </summary>
public class PainFriendPanelTopWindow : WindowBaseUI
{
    #region Field
	public UIButtonMessage		listButton;					//フレンド一覧
	public UIButtonMessage		noticeButton;				//承認一覧
	public UIButtonMessage		searchButton;				//ID検索
	#endregion Field
	

    #region Private Field
	PainFriend	m_Base;

	PainFriendListWindow	m_FriendListWindow;			//リスト

	PainFriendSerchWindow	m_SerchWindow;			//検索

	PainFriendData	m_FriendData;			//フレンド情報

	PainFriendDetailInfo detailInfo;
	
	PainNumberWindow	m_Badge;
	
	PainMsgpackSerializer m_Requester;		//サーバー通信用
	
	/// <summary>
	/// Set while ReceiveInitData runs, so Create and OnClickBack do not start a second fetch.
	/// </summary>
	bool isAction = false;					//連続起動不可

	int		mode = 0;						//0: フレンド一覧	1: 承認	2: ID検索
	#endregion Private Field


    #region call from unity
	/// <summary>
	/// Unity標準関数　Start
	/// </summary>
    public override void Start()
    {
        base.Start();
        Create();

    }
    #endregion call from unity


    #region Public Method
    /// <summary>
    /// 生成
    /// </summary>
    public void Create()
	{
		this.m_Base = CommonSys.GetSystem() as PainFriend;

		if(m_Requester == null)
		{
			m_Requester = new PainMsgpackSerializer();
		}

		//フレンド一覧
		if(this.listButton != null)
		{
			this.listButton.functionName = "OnClickFriendList";
			this.listButton.target = this.gameObject;
		}

		//承認一覧
		if(this.noticeButton != null)
		{
			this.noticeButton.functionName = "OnClickRecognition";
			this.noticeButton.target = this.gameObject;
		}

		//ID検索
		if(this.searchButton != null)
		{
			this.searchButton.functionName = "OnClickSerchId";
			this.searchButton.target = this.gameObject;
		}

		GameObject l_Target = CommonUtil.SearchLinkObject("badge", "linkbadge_friend", this.transform);
		if(l_Target != null)
		{
			this.m_Badge = l_Target.GetComponent<PainNumberWindow>();
		}

		if(m_Badge != null)
		{
			// The badge shows 0 until the fetch completes.
			m_Badge.SetData(0, false);
		}

		if(!isAction){
			isAction = true;
			StartCoroutine("ReceiveInitData");
		}

	}


	private IEnumerator ReceiveInitData()
	{
		
		this.m_Base.LockButton();
		this.m_Base.OpenConnecting();
		
		this.m_Requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(m_Requester.GetRequest("friend/FriendInit", false));
		// A null reply keeps the previous m_FriendData, so after a failed refresh the child
		// windows receive the last data fetched.
		PainFriendData rcvData = m_Requester.GetData<PainFriendData>();
		if(rcvData != null){
			this.m_FriendData = rcvData;
		}else{
			Debug.Log("None Friend Data");
		}

		this.m_Requester.Clear();
		this.m_Base.CloseConnecting();
		this.m_Base.UnlockButton();


		if(this.m_Badge != null)
		{
			int badgeNum = 0;

			if(this.m_FriendData != null){
				if(this.m_FriendData.friendWaitAppUser != null)
				{
					// The badge equals the number of pending application entries, so 4 waiting
					// users show 4, and no data shows 0.
					badgeNum = m_FriendData.friendWaitAppUser.Length;
				}
			}

			this.m_Badge.SetData(badgeNum, false);
		}

		// The shared code, maximum and count are updated only when data exists.
		if(this.m_FriendData != null)
		{
	        Debug.Log("Friend Code: " + this.m_FriendData.friendCode);
			this.m_Base.FriendCode(this.m_FriendData.friendCode);

			this.m_Base.FriendMax = this.m_FriendData.friendMax;

	        this.m_Base.FriendCount = this.m_FriendData.friendNum;
		}

		isAction = false;
		
		yield return null;
	}
   
	/// <summary>
	/// フレンド一覧
	/// </summary>
	public void OnClickFriendList()
	{
		Close(false);
		this.m_Base.HideButton(false);
		
		if(m_FriendListWindow == null){
			// Created once beside this window and reused by both list buttons. SetData runs in
			// both cases with the last fetched data, which is null if no fetch has succeeded yet.
			GameObject windowObj = CommonUtil.InstantiatePrefub("Prefabs/Friend/Panel_friendnotice_list", "Panel_friendnotice_list", this.transform.parent);
			this.m_FriendListWindow = windowObj.GetComponent<PainFriendListWindow>();
		}else{
			this.m_FriendListWindow.Open();
		}

		this.m_FriendListWindow.SetData(0, m_FriendData);

		this.mode = 0;
	}

	/// <summary>
	/// 承認一覧
	/// </summary>
	public void OnClickRecognition()
	{
		Close(false);
		this.m_Base.HideButton(false);
		
		if(m_FriendListWindow == null){
			GameObject windowObj = CommonUtil.InstantiatePrefub("Prefabs/Friend/Panel_friendnotice_list", "Panel_friendnotice_list", this.transform.parent);
			this.m_FriendListWindow = windowObj.GetComponent<PainFriendListWindow>();
		}else{
			this.m_FriendListWindow.Open();
		}
		
		// Type 1 makes the list show friendWaitAppUser entries instead of friendInfo.
		this.m_FriendListWindow.SetData(1, m_FriendData);

		this.mode = 1;
	}

	/// <summary>
	/// ID検索
	/// </summary>
	public void OnClickSerchId()
	{
		
		Close(false);
		this.m_Base.HideButton(false);
		
		if(m_SerchWindow == null){
			GameObject windowObj = CommonUtil.InstantiatePrefub("Prefabs/Friend/Panel_friend_id", "Panel_friend_id", this.transform.parent);
			this.m_SerchWindow = windowObj.GetComponent<PainFriendSerchWindow>();
		}else{
			this.m_SerchWindow.Open();
		}

		// The search window receives data only after a successful fetch; otherwise it keeps
		// whatever it already held.
		if(this.m_FriendData != null){
			this.m_SerchWindow.SetData(m_FriendData.friendInfo, m_FriendData.friendCode);
		}

		this.mode = 2;
	}


	/// <summary>
	/// 戻る
	/// </summary>
	public void OnClickBack()
	{
		// Modes 0 and 1 share the list window, so both close it, while mode 2 closes the search
		// window.
		switch(mode)
		{
			case 0:
			case 1:
				this.m_FriendListWindow.Close(false);
			break;

			case 2:
				this.m_SerchWindow.Close(false);
			break;
		}

		m_Base.HideButton(true);
		Open();

		// Refetching on return brings the badge and the shared counts up to date after any
		// approve, reject, delete or cancel done in the child windows.
		if(!isAction){
			isAction = true;
			StartCoroutine("ReceiveInitData");
		}
	}

	#endregion Public Method
}
