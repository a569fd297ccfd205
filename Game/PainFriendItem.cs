/*
 * Drives one row of a scrolling friend list. SetData fills the labels and thumbnail from a friend
 * record, chooses which buttons show and which handler the right button calls, and stores the
 * record, icon, row index and two callbacks. Tapping the row passes the stored record and icon to
 * the click callback. Tapping an action button looks up a confirmation message and passes the row
 * index, that message and an action name to the action callback. Create must run first, because it
 * finds the thumbnail and button components that SetData writes to.
 */
using UnityEngine;
using System;

public class PainFriendItem : WindowBaseUI
{
    #region Field
	public UILabel	accessTimeLabel;	//アクセス時間
	public UILabel	levelLabel;			//ユーザーレベル
	public UILabel	nameLabel;			//ユーザー名
	public UILabel	skillLabel;			//スキル名
	public UIButtonMessage 	button;			//ボタンイベント

	public GameObject leftButton;		//左ボタン
	public GameObject rightButton;		//右ボタン

	public UILabel	leftButtonLabel;
	public UILabel	rigthButtonLabel;

	public GameObject backFriend;		//友達背景
	public GameObject backFriendRequest;//リクエスト背景
    #endregion Field
	

    #region Private Field
	/// <summary>
	/// Position of this row in the owner's list, returned through the action callback so the owner
	/// knows which entry was acted on.
	/// </summary>
	private int m_Index = 0;

	private painThumbiconWindow				m_ThumbIcon;        //サムネ

	/// <summary>
	/// Receives the stored record and icon when the row is tapped; the bool it returns is not read
	/// here.
	/// </summary>
	private Func<PainFriendInfo, painIconData, bool>    m_ClickFunc;       //ボタン押下時のコールバック

	private Func<int, string, string, bool>				m_ActionFunc;		//受諾、除名コールバック


	private PainFriendInfo	m_FriendInfo;	        //フレンド情報

	private painIconData		m_IconData;		        //アイコン

	private UIButtonMessage		m_LeftButton;
	private UIButtonMessage		m_RightButton;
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
		GameObject l_Target = CommonUtil.SearchLinkObject("Thumbicon", "friend_thumbicon", this.transform);
		if(l_Target != null)
		{
			this.m_ThumbIcon = l_Target.GetComponent<painThumbiconWindow>();
		}

		if(this.button != null){
			// The whole-row button sends its message to OnClick on this object.
			this.button.target = this.gameObject;
			this.button.functionName = "OnClick";
		}

		if(this.leftButton != null)
		{
			this.m_LeftButton = leftButton.GetComponent<UIButtonMessage>();
			this.m_LeftButton.target = this.gameObject;
			// The left button's handler is fixed to approval; SetData shows the button only for a
			// nonzero list type.
			this.m_LeftButton.functionName = "OnClickApproval";
		}

		if(this.rightButton != null)
		{
			this.m_RightButton = rightButton.GetComponent<UIButtonMessage>();
			// The right button's handler is left unset here and chosen in SetData from the list
			// type and friend status.
			this.m_RightButton.target = this.gameObject;
		}
	}


	/// <summary>
	/// データセット
	/// </summary>
	public void SetData(int no, int type, PainFriendInfo info, painIconData icon, Func<PainFriendInfo, painIconData, bool> func, Func<int, string, string, bool> action)
	{
		// The index is stored even when info or icon is null. A null info leaves the labels and
		// the stored record holding the previous row's values.
		this.m_Index = no;

		if(info != null){
			
			//アクセス時間セット
			if(this.accessTimeLabel != null)
			{
				this.accessTimeLabel.text = info.accessTime;
			}
			
			//ユーザーレベルセット
			if(this.levelLabel != null)
			{
				// The D format prints the level as a plain integer, so 25 becomes "Lv.25".
				this.levelLabel.text = string.Format("Lv.{0:D}", info.userLevel);
			}
			
			//ユーザー名セット
			if(this.nameLabel != null)
			{
				this.nameLabel.text = info.userName;
			}
			
			//スキル名セット
			if(this.skillLabel != null)
			{
				string skillName = info.passiveSkillName;
				if(string.IsNullOrEmpty(skillName)){
					// A null or empty passive skill name falls back to text 150110 from the Friend
					// table.
					skillName = PainSys.GetText("Friend", 150110);
				}
				this.skillLabel.text = skillName;
			}
			
			
			this.m_FriendInfo = info;
        }
		
		if(icon != null)
		{
			if(this.m_ThumbIcon != null){
				this.m_ThumbIcon.SetData(icon);
			}
			
			this.m_IconData = icon;
		}

		this.m_ClickFunc = func;

		// For type 0 the left button is hidden and the right button depends on status. Status 1
		// gives text 150120 and OnClickDelete, and status 2 gives 150130 and OnClickCancel. Any
		// other status leaves the right button's text and handler as they were.
		if(type == 0){
			if(this.leftButton != null)
			{
				this.leftButton.SetActive(false);
			}

			

			//友達
			if(info != null && info.status == 1)
			{
				if(this.rigthButtonLabel != null)
				{
					this.rigthButtonLabel.text = PainSys.GetText("Friend", 150120);
				}

				if(this.m_RightButton != null){
					this.m_RightButton.functionName = "OnClickDelete";
				}
			}else if(info != null && info.status == 2)
			{
				if(this.rigthButtonLabel != null)
				{
					this.rigthButtonLabel.text = PainSys.GetText("Friend", 150130);
				}

				if(this.m_RightButton != null){
					this.m_RightButton.functionName = "OnClickCancel";
				}
			}


		}else{
			// Any nonzero type shows both buttons, with the right one routed to OnClickReject
			// whatever the status is.
			if(this.leftButton != null)
			{
				this.leftButton.SetActive(true);
			}

			if(this.leftButtonLabel != null)
			{
				this.leftButtonLabel.text = PainSys.GetText("Friend", 150140);
			}
			
			if(this.rigthButtonLabel != null)
			{
				this.rigthButtonLabel.text = PainSys.GetText("Friend", 150150);
			}

			if(this.m_RightButton != null){
				this.m_RightButton.functionName = "OnClickReject";
			}

		}

		// Pooled rows are reused, so the background must be set on every call with friend info to
		// replace the previous row's state.
		if(info != null){
			this.SwitchDisplay(info.status);
		}

		// Replaced on every call, so passing null makes all four action handlers do nothing.
		this.m_ActionFunc = action;
	}

	/// <summary>
	/// ボタン押下時コールバック
	/// </summary>
	public void OnClick()
	{
		// The callback's bool result is ignored.
		if(this.m_ClickFunc != null){
			this.m_ClickFunc(this.m_FriendInfo, this.m_IconData);
		}
	}

	public void OnClickApproval()
	{
		string message = PainSys.GetText("Friend", 150160);
		if(m_ActionFunc != null){
			// The action name is later started as a coroutine by name in the owner, so it must
			// match that method's name exactly.
			m_ActionFunc(m_Index, message, "FrinedApproval");	
		}
	}

	public void OnClickReject()
	{
		string message = PainSys.GetText("Friend", 150170);
		if(m_ActionFunc != null){
			m_ActionFunc(m_Index, message, "FrinedReject");	
		}
	}

	public void OnClickDelete()
	{
		string message = PainSys.GetText("Friend", 150180);
		if(m_ActionFunc != null){
			m_ActionFunc(m_Index, message, "FrinedDelete");	
		}
	}


	public void OnClickCancel()
	{
		string message = PainSys.GetText("Friend", 150190);
		if(m_ActionFunc != null){
			m_ActionFunc(m_Index, message, "FrinedCancel");	
		}
	}

	#endregion Public Method




    #region private method
	/// <summary>
	/// Status 2 or 3 shows the request background. Any other value, including 0 and 1, shows the
	/// friend background.
	/// </summary>
	private void SwitchDisplay(int status)
	{
		if(status == 2 
			|| status == 3){
			if(this.backFriend != null){
				this.backFriend.SetActive(false);
			}

			if(this.backFriendRequest != null){
				this.backFriendRequest.SetActive(true);
			}

		}else{
			if(this.backFriend != null){
				this.backFriend.SetActive(true);
			}

			if(this.backFriendRequest != null){
				this.backFriendRequest.SetActive(false);
			}
		}

	}
    #endregion private method

}
