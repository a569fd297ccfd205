/*
 * Lists either friends or pending applications in a scroll list and runs the server action chosen
 * on a row. SetData copies info and icon pairs from PainFriendData into m_ItemList, and the scroll
 * list fills each visible row through SetDataFunc, which binds the row to OnItemClick and
 * OnAction. OnItemClick opens a detail popup. OnAction records the row index and action name and
 * shows a two-button confirmation. Confirming starts the coroutine named by the action; it posts
 * to the server, removes the row through ResetData and redraws the list, with m_SelectIndex,
 * m_Action and isAction carrying state between these steps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PainFriendListWindow : WindowBaseUI
{
	/// <summary>
	/// Pairs a record with its icon so the two stay aligned when an entry is removed; either field
	/// may be null.
	/// </summary>
	private class LocalList{
		public PainFriendInfo info;
		public painIconData icon;

		public LocalList(PainFriendInfo _info, painIconData _icon){
			this.info = _info;
			this.icon = _icon;
		}
	}

    #region Field
    public PainListScroll scroll_list;			//スクロールリスト

	public GameObject allButton;					//一括
	
	public UILabel	allButtonLabel;
	#endregion Field
	

    #region Private Field
	/// <summary>
	/// Shared system object cast to PainFriend; it is used for button locking, the connecting
	/// indicator and the friend count.
	/// </summary>
	PainFriend	m_Base;

	PainMsgpackSerializer m_Requester;		        //サーバー通信用

	GameObject m_EmptyObject;						//リストなし表示
	UILabel m_EmptyLabel;

	GameObject m_Button;							//ボタン

	PainFriendData	m_FriendData;			        //フレンド情報

	PainFriendInfo[]		m_FriendInfo;			//フレンド表示対象データ

	painIconData[]			m_IconData;				//アイコン情報

	PainFriendDetailWindow	m_DetailWindow;			//詳細表示

	/// <summary>
	/// Rows currently shown; the scroll list's row numbers index into it.
	/// </summary>
	List<LocalList>			m_ItemList = new List<LocalList>();

	int				m_Type = 0;						//0: フレンド一覧	1: 申請/認証一覧

	string 			m_Action = string.Empty;		//クリック時アクション

	/// <summary>
	/// Set when a confirmed action coroutine starts and cleared when it ends, so a second
	/// confirmation made before the request returns starts nothing.
	/// </summary>
	bool isAction = false;							//連続起動不可

    /// <summary>
    /// Row index from the last OnAction call; the action coroutines and ResetData read it.
    /// </summary>
    int m_SelectIndex = -1;

	CommonWindow m_CommonWindow;					//確認ポップアップ
    #endregion Private Field


    #region call from unity
	/// <summary>
	/// Unity標準関数　Awake
	/// </summary>
    public override void Awake()
    {
        base.Awake();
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

        if (this.m_EmptyLabel == null)
        {
            // The empty-list placeholder is instantiated once and starts hidden; SetData shows it
            // when there are no rows.
            GameObject emptyObj = CommonUtil.InstantiatePrefub("Prefabs/common/ListEmpty", "ListEmpty", this.transform);
            if(emptyObj != null){
				this.m_EmptyLabel = emptyObj.GetComponentInChildren<UILabel>();
                this.m_EmptyObject = emptyObj;
                if (this.m_EmptyObject != null) {
					this.m_EmptyObject.SetActive(false);
				}
			}
        }

        // Wires the accept button to OnClickRetButton on this object.
        this.m_Button = CommonUtil.SearchGroupChild("objButton_accept", this.transform, 0);
        if (this.m_Button != null) {
            UIButtonMessage btn = this.m_Button.GetComponent<UIButtonMessage>();
            btn.target = this.gameObject;
            btn.functionName = "OnClickRetButton";
        }
	}

	public void SetData(int type, PainFriendData data)
	{
		int length = 0;

		this.m_Type = type;

		// Cleared before data is checked, so a null data leaves an empty list with the placeholder
		// shown, while m_FriendData keeps its last value.
		m_ItemList.Clear();

		if(data != null)
		{
			m_FriendData = data;

			// Only the info array sets the length. A shorter icon array yields null icons and a
			// longer one is cut off; for example, 3 friends with 2 icons give three entries, the
			// last with a null icon.
			if(m_Type == 0){
				if(m_FriendData.friendInfo != null){
					length = m_FriendData.friendInfo.Length;
				}
			}else{
				if(m_FriendData.friendWaitAppUser != null){
					length = m_FriendData.friendWaitAppUser.Length;
				}
			}

            PainFriendInfo info = null;
            painIconData icon = null;
			for(int i = 0 ; i < length ; i++)
			{
				//list set
				if(m_Type == 0){
					info = m_FriendData.friendInfo != null &&  i >= 0 && i < m_FriendData.friendInfo.Length ? m_FriendData.friendInfo[i] : null;
					icon = m_FriendData.friendIconData != null &&  i >= 0 && i < m_FriendData.friendIconData.Length ? m_FriendData.friendIconData[i] : null;
				}else{
					info = m_FriendData.friendWaitAppUser != null &&  i >= 0 && i < m_FriendData.friendWaitAppUser.Length ? m_FriendData.friendWaitAppUser[i] : null;
					icon = m_FriendData.friendWaitAppUserIconData != null &&  i >= 0 && i < m_FriendData.friendWaitAppUserIconData.Length ? m_FriendData.friendWaitAppUserIconData[i] : null;
				}

				LocalList list = new LocalList(info, icon);
				this.m_ItemList.Add(list);
			}

			// The bulk button is hidden for both list types.
			if(this.allButton != null)
			{
				this.allButton.SetActive(false);
			}

			if(scroll_list != null)
			{
				scroll_list.dataMaxNum = this.m_ItemList.Count;
				// The row count is set first, and then SetDataFunc is given to the scroll list to
				// fill each row. This call passes true, while ResetData passes false.
				scroll_list.SetData(new Func<int, GameObject, bool>(SetDataFunc), true);
			}
		}
		
		Debug.Log("SetData: " + m_ItemList.Count);


		if(this.m_EmptyObject != null)
		{
			if(this.m_ItemList.Count > 0)
			{
				this.m_EmptyObject.SetActive(false);
			}
			else
			{
				this.m_EmptyObject.SetActive(true);

                // Type 0 uses text 150260 and type 1 uses 150270; any other type leaves the label
                // text unchanged.
                switch (type) {
                    case 0:
                        this.m_EmptyLabel.text = PainSys.GetText("Friend", 150260);
                        break;

                    case 1:
                        this.m_EmptyLabel.text = PainSys.GetText("Friend", 150270);
                        break;
                }
			}
		}


	}
	#endregion Public Method



    #region delegate method
	/// <summary>
	/// Called by the scroll list for each row number. A number beyond m_ItemList returns false and
	/// also resets the empty-label text for the current type. A valid row passes its pair and both
	/// callbacks to the item's SetData and returns true, even if the object has no PainFriendItem.
	/// </summary>
	private bool SetDataFunc(int no, GameObject obj)
	{
		PainFriendInfo info = null;
		painIconData icon = null;

		int length = m_ItemList.Count;

		if(length <= 0 || no >= length){
			Debug.Log("No Data: " + no);
			if(this.m_EmptyLabel != null)
			{
				switch(this.m_Type)
				{
				case 0:
					this.m_EmptyLabel.text = PainSys.GetText("Friend", 150260);
					break;

				case 1:
					this.m_EmptyLabel.text = PainSys.GetText("Friend", 150270);
					break;
				}
			}

			return false;
		}
		
		PainFriendItem item = obj.GetComponent<PainFriendItem>();
		if(item != null)
		{
			info = m_ItemList[no].info;
			icon = m_ItemList[no].icon;

			item.SetData(no, this.m_Type, info, icon, new Func<PainFriendInfo, painIconData, bool>(OnItemClick), new Func<int, string, string, bool>(OnAction));

		}
		
		return true;
	}
	#endregion



    #region private method
	/// <summary>
	/// The detail popup is created beside this window on first use and reused after that; its
	/// SetData fills it and opens it.
	/// </summary>
	private bool OnItemClick(PainFriendInfo info, painIconData icon)
	{
		if(this.m_DetailWindow == null){
			GameObject detailWindowObject = CommonUtil.InstantiatePrefub("Prefabs/Friend/Panel_detail_friend", "Panel_detail_friend", this.transform.parent);
			if(detailWindowObject != null)
			{
				this.m_DetailWindow = detailWindowObject.GetComponent<PainFriendDetailWindow>();
			}
		}

		if(this.m_DetailWindow != null){
			this.m_DetailWindow.SetData(info, icon);
		}

		return true;
	}


	/// <summary>
	/// Only stores the choice and asks for confirmation; the server call happens in
	/// OnClickDialogueButton. The popup is created once with OnClickDialogueButton as its handler,
	/// and later calls change its text and reopen it.
	/// </summary>
	private bool OnAction(int index, string message, string action)
	{

		this.m_SelectIndex = index;
		this.m_Action = action;

		if(this.m_CommonWindow == null){
			this.m_CommonWindow = CommonUtil.CreateCommonWindow(this.m_CommonWindow, this.transform.parent, message, CommonWindow.BTN_TYPE.TWO, new Func<GameObject, int, bool>(OnClickDialogueButton));
		}else{
			this.m_CommonWindow.ChangeText(message);
			this.m_CommonWindow.Open();
		}

		return true;
        
	}
    
    //-------------------------------------------
	// 確認ポップアップのボタン押下処理
	private bool OnClickDialogueButton(GameObject gmo, int no)
	{
		// Button 1 starts the coroutine whose name is in m_Action, so "FrinedDelete" runs
		// FrinedDelete. Any other button closes the popup without acting. On confirm the popup
		// stays open until the coroutine closes it at the end.
		if (no == 1)
		{
			if(!string.IsNullOrEmpty(this.m_Action) && !isAction)
			{
				isAction = true;
				StartCoroutine(this.m_Action);
			}
		}
		else
		{
			this.m_CommonWindow.Close(false);
		}
		
		return true;
	}

    private System.Collections.IEnumerator FrinedApproval()
    {
        // Reads the row chosen in OnAction, so m_SelectIndex must still point into m_ItemList.
        LocalList data = this.m_ItemList[m_SelectIndex];

		painFrined_SendData sendData = new painFrined_SendData();
		sendData.friendId = data.info.userId.ToString();
		
		// Buttons stay locked and the connecting indicator stays shown for the whole request, and
		// both are released after ResetData.
		this.m_Base.LockButton();
		this.m_Base.OpenConnecting();
		
		this.m_Requester.SetServerName(PainSys.GetRequestURL());
		// Waits for the POST to finish before the list is changed. The reply is not read here, and
		// the row is removed once the request completes.
		yield return StartCoroutine(m_Requester.PostRequest("friend/AssentFriendRequest", sendData, false));
		
		this.m_Requester.Clear();
		
		// Removes the acted-on row and redraws the list.
		this.ResetData();
		
		this.m_Base.CloseConnecting();
		this.m_Base.UnlockButton();

        isAction = false;

		this.m_CommonWindow.Close(false);
		yield return null;
    }

    private System.Collections.IEnumerator FrinedReject()
    {
        LocalList data = this.m_ItemList[m_SelectIndex];
            
        painFrined_SendData sendData = new painFrined_SendData();
		sendData.friendId = data.info.userId.ToString();
		
		this.m_Base.LockButton();
		this.m_Base.OpenConnecting();
		
		this.m_Requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("friend/RefuseFriendRequest", sendData, false));
		// On a reply that is not an error, the shared friend count drops by one; a null or error
		// reply leaves it unchanged.
		painFrined_GetData getData = m_Requester.GetData<painFrined_GetData>();
       	if(getData != null) {
        	if(!getData.IsError)
          	{
              this.m_Base.FriendCount = this.m_Base.FriendCount - 1;
          	}
       	}

		// Clear runs after GetData so the reply is read before the requester is reset.
		this.m_Requester.Clear();
		
		this.ResetData();

		this.m_Base.CloseConnecting();       
		this.m_Base.UnlockButton();

        isAction = false;

		this.m_CommonWindow.Close(false);
		
        isAction = false;
        
		yield return null;
    }

    private System.Collections.IEnumerator FrinedDelete()
    {
		LocalList data = this.m_ItemList[m_SelectIndex];
		
		painFrined_SendData sendData = new painFrined_SendData();
		sendData.friendId = data.info.userId.ToString();

		this.m_Base.LockButton();
		this.m_Base.OpenConnecting();
		
		this.m_Requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("friend/DeleteFriend", sendData, false));
		painFrined_GetData getData = m_Requester.GetData<painFrined_GetData>();
        if(getData != null) {
        	if(!getData.IsError)
          	{
               this.m_Base.FriendCount = this.m_Base.FriendCount - 1;
          	}
       	}
       
		this.m_Requester.Clear();
		
		this.ResetData();

		this.m_Base.CloseConnecting();
		this.m_Base.UnlockButton();

        isAction = false;

		this.m_CommonWindow.Close(false);
		
        isAction = false;
        
		yield return null;
    }

    private System.Collections.IEnumerator FrinedCancel()
    {
		LocalList data = this.m_ItemList[m_SelectIndex];
		
		painFrined_SendData sendData = new painFrined_SendData();
		sendData.friendId = data.info.userId.ToString();

		this.m_Base.LockButton();
		this.m_Base.OpenConnecting();
		
		this.m_Requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("friend/CancelFriendRequest", sendData, false));
       painFrined_GetData getData = m_Requester.GetData<painFrined_GetData>();
        if(getData != null) {
        	if(!getData.IsError)
          	{
               this.m_Base.FriendCount = this.m_Base.FriendCount - 1;
          	}
       	}
       
		this.m_Requester.Clear();
		
		this.ResetData();

		this.m_Base.CloseConnecting();
		this.m_Base.UnlockButton();

        isAction = false;

		this.m_CommonWindow.Close(false);
		
        isAction = false;
        
		yield return null;
    }

    private void ResetData()
    {
        // Removes this pair by reference, and later rows shift down by one: removing row 1 of 3
        // turns the old row 2 into row 1.
        LocalList data = this.m_ItemList[m_SelectIndex];

        this.m_ItemList.Remove(data);
        
        if (scroll_list != null) {
            scroll_list.dataMaxNum = this.m_ItemList.Count;
            // The count is updated before the redraw so the scroll list asks only for rows that
            // exist.
            scroll_list.SetData(new Func<int, GameObject, bool>(SetDataFunc), false);
        }

        // Unlike SetData, this leaves the empty-label text as it was.
        if (this.m_EmptyObject != null) {
            if(this.m_ItemList.Count > 0)
            {   
                this.m_EmptyObject.SetActive(false);
            }
            else
            {
                this.m_EmptyObject.SetActive(true);
            }
        }
    }

    #endregion private method
}
