/*
 * Runs the friend-search flow and a set of gacha windows. PainFriendSerchWindow checks a typed
 * friend code and posts a search. On success it builds or reuses a PainFriendResultWindow, hands
 * it the response and its own Reset callback, then closes itself. The result window posts a friend
 * request and always ends through OnClickCancel, which calls Reset(false) to bring the search
 * window back. The gacha classes set up purchase dialogs that pass button clicks to a caller's
 * callback, and result windows that show one unit or up to ten. The ten-unit window reveals its
 * panels one at a time and turns its SKIP button into OK.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows one searched user and sends a friend request for them. PainFriendSerchWindow drives it
/// through SetData, and it reports back through m_ResetFunc.
/// </summary>
public class PainFriendResultWindow : WindowBaseUI
{
	[SerializeField]
	public resultLabel resultLabels;

	public UILabel resultMessage;

	private PainFriend m_Base;
	private PainMsgpackSerializer m_Requester;

	private PainFriendSearch_GetData m_FriendData;
	private painThumbiconWindow m_ThumbIcon;

	private UIButton leftButton;
	private UIButton rightButton;

	/// <summary>
	/// Callback from the search window. Every exit path (cancel, or the end of a request) calls it
	/// with false.
	/// </summary>
	private System.Func<bool, bool> m_ResetFunc;

	/// <summary>
	/// Blocks a second friend request while one is still running. OnClickDecide sets it and
	/// RequestFriend clears it.
	/// </summary>
	private bool isAction;

	private CommonWindow m_CommonWindow;

	[System.Serializable]
	public class resultLabel
	{
		public UILabel LabelFriendMax;
		public UILabel LabelFriendPresent;
		public UILabel LabelLevel;
		public UILabel LabelName;
	};

	public override void Awake()
	{
		base.Awake();
		Create();
	}

	/// <summary>
	/// Builds the yes/no buttons from a linked prefab and points their UIButtonMessage at
	/// OnClickDecide and OnClickCancel. The messages are sent by method name, so these strings must
	/// match the method names exactly. Each found object is null-checked, but the components on it
	/// are not.
	/// </summary>
	public void Create()
	{
		GameObject result = null;
		UIButtonMessage button = null;
		UILabel labels = null;

		// The `as` cast gives null when the current system is not a PainFriend. RequestFriend
		// calls m_Base directly, so it needs this to be non-null.
		m_Base = CommonSys.GetSystem() as PainFriend;

		if (m_Requester == null)
		{
			m_Requester = new PainMsgpackSerializer();
		}


		GameObject buttons = CommonPrefabObject.CreateLink("linkButton_type2", transform);
		if (buttons != null)
		{
			result = CommonUtil.SearchGroupChild("objButton_yes", buttons.transform);
			if (result != null)
			{
				leftButton = result.GetComponent<UIButton>();
				button = result.GetComponent<UIButtonMessage>();
				button.target = base.gameObject;
				button.functionName = "OnClickDecide";
				labels = result.GetComponentInChildren<UILabel>();
				labels.text = "申請";
			}

			result = CommonUtil.SearchGroupChild("objButton_no", buttons.transform);
			if (result != null)
			{
				rightButton = result.GetComponent<UIButton>();
				button = result.GetComponent<UIButtonMessage>();
				button.target = base.gameObject;
				button.functionName = "OnClickCancel";
				labels = result.GetComponentInChildren<UILabel>();
				labels.text = "キャンセル";
			}
		}

		result = CommonUtil.SearchLinkObject("Thumbicon", "linkThumbicon", base.transform);
		if (result != null)
		{
			m_ThumbIcon = result.GetComponent<painThumbiconWindow>();
		}


		GameObject parentObj = CommonUtil.SearchGroupChild("objLabel_message", transform);
		if (parentObj != null)
		{
			parentObj.GetComponent<UILabel>().text = PainSys.GetText("Friend", 150280);
		}
	}

	/// <summary>
	/// Null data returns at once, so the window is not opened. Otherwise it fills the four labels
	/// from friendDetailInfo. The thumbnail is set only when both the icon component and the icon
	/// data exist. Then it stores the callback and opens.
	/// </summary>
	public void SetData(PainFriendSearch_GetData data, System.Func<bool, bool> func)
	{
		if (data == null)
		{
			return;
		}

		m_FriendData = data;
		PainFriendDetailInfo friendInfo = data.friendDetailInfo;

		resultLabels.LabelName.text = friendInfo.userName;
		resultLabels.LabelLevel.text = friendInfo.userLevel.ToString();
		resultLabels.LabelFriendPresent.text = friendInfo.friendNum.ToString();
		resultLabels.LabelFriendMax.text = friendInfo.friendMax.ToString();

		if (m_ThumbIcon != null && data.friendIconData != null)
		{
			m_ThumbIcon.SetData(data.friendIconData);
		}

		m_ResetFunc = func;
		Open();
	}
	/// <summary>
	/// Relies on SetData having stored m_FriendData first. The isAction flag makes repeated taps
	/// start only one request.
	/// </summary>
	public void OnClickDecide()
	{
		PainFriendDetailInfo friendInfo = m_FriendData.friendDetailInfo;
		if (!isAction)
		{
			isAction = true;
			StartCoroutine(RequestFriend(friendInfo.userId.ToString()));
		}
	}
	public void OnClickCancel()
	{
		Close();

		if (m_ResetFunc != null)
		{
			m_ResetFunc(false);
		}
	}
	/// <summary>
	/// Locks the base buttons and shows the connecting indicator around the POST. It releases both
	/// before reading the response, so the UI is usable again even when the request fails.
	/// </summary>
	public IEnumerator RequestFriend(string userId)
	{
		m_Base.LockButton();
		m_Base.OpenConnecting();

		m_Requester.SetServerName(PainSys.GetRequestURL());
		painFrined_SendData sendData = new painFrined_SendData();
		sendData.friendId = userId;

		yield return StartCoroutine(m_Requester.PostRequest("friend/SendFriendRequest", sendData));

		m_Base.CloseConnecting();
		m_Base.UnlockButton();

		PainFriendApplication_GetData rcvData = m_Requester.GetData<PainFriendApplication_GetData>();
		// Only a response with rslt 1 counts as sent and raises FriendCount by one. A friendWating
		// value of 1 also shows a one-button notice.
		if ((rcvData != null) && (rcvData.rslt == 1))
		{
			m_Base.FriendCount += 1;

			if (rcvData.friendWating == 1)
			{
				m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Friend", 150290), CommonWindow.BTN_TYPE.ONE);
			}
		}
		isAction = false;

		// Runs whatever the result was. It closes this window, and m_ResetFunc(false) reopens the
		// search window.
		OnClickCancel();

		yield return null;
	}
}

/// <summary>
/// Takes a friend code from the input field and searches for it on the server. On success it hands
/// the result to PainFriendResultWindow and hides itself until that window calls Reset.
/// </summary>
public class PainFriendSerchWindow : WindowBaseUI
{
	public UIInput uiInput;
	public UIButtonMessage button;

	private PainFriend m_Base;
	private PainMsgpackSerializer m_Requester;

	private PainFriendInfo[] m_FriendInfo;
	/// <summary>
	/// Set by SetData. InputCheck compares against it so a user cannot search for their own code.
	/// </summary>
	private string m_MyFriendCode = string.Empty;
	private string m_InputFriendId = string.Empty;
	private CommonWindow m_CommonWindow;

	private PainFriendResultWindow m_ResultWindow;

	public override void Awake()
	{
		base.Awake();
		Create();
	}

	public void Create()
	{
		m_Base = CommonSys.GetSystem() as PainFriend;

		if (m_Requester == null)
		{
			m_Requester = new PainMsgpackSerializer();
		}

		if (uiInput != null)
		{
			// The decide button only checks the value captured here on submit. Text typed without
			// a submit is not seen, and the previous value stays in m_InputFriendId.
			uiInput.onSubmit = OnSubmit;
			uiInput.label.text = PainSys.GetText("Friend", 150210);
		}

		if (button != null)
		{
			button.target = base.gameObject;
			button.functionName = "OnClickDecide";
		}
	}
	public void SetData(PainFriendInfo[] data, string code)
	{
		m_FriendInfo = data;
		m_MyFriendCode = code;
	}
	public void OnSubmit(string inputString)
	{
		m_InputFriendId = inputString;
	}
	public void OnClickDecide()
	{
		InputCheck(m_InputFriendId);
	}
	/// <summary>
	/// Checks in order: an empty code, then the user's own code, then the search. Each rejection
	/// shows a one-button dialog that OnDialogClickCheck closes, and no request is sent.
	/// </summary>
	public void InputCheck(string inputWord)
	{
		if (string.IsNullOrEmpty(inputWord))
		{
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Friend", 150220), CommonWindow.BTN_TYPE.ONE, OnDialogClickCheck);
			return;
		}
		else if (inputWord == m_MyFriendCode)
		{
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Friend", 150230), CommonWindow.BTN_TYPE.ONE, OnDialogClickCheck);
			return;
		}

		StartCoroutine(SerchUser());
	}
	/// <summary>
	/// Success needs rslt 1 and a non-null friendDetailInfo. Anything else, including a null
	/// response, shows the not-found dialog.
	/// </summary>
	private IEnumerator SerchUser()
	{
		m_Base.LockButton();
		m_Base.OpenConnecting();

		m_Requester.SetServerName(PainSys.GetRequestURL());

		PainFriendSearch_SendData sendData = new PainFriendSearch_SendData();
		sendData.friendCode = m_InputFriendId;

		yield return StartCoroutine(m_Requester.PostRequest("friend/Search", sendData));
		PainFriendSearch_GetData rcvData = m_Requester.GetData<PainFriendSearch_GetData>();

		if (rcvData != null && rcvData.rslt == 1 && rcvData.friendDetailInfo != null)
		{
			// The result window is created once under the same parent and reused by later
			// searches.
			if (m_ResultWindow == null)
			{
				GameObject gmo = CommonUtil.InstantiatePrefub("Prefabs/Friend/Panel_friend_result", "Panel_friend_result", transform.parent);

				if (gmo != null)
				{
					m_ResultWindow = gmo.GetComponent<PainFriendResultWindow>();
				}
			}

			if (m_ResultWindow != null)
			{
				m_ResultWindow.SetData(rcvData, Reset);
			}

			// Closes this window and hides the base buttons. Reset undoes both when the result
			// window finishes.
			Close();

			m_Base.HideButton(true);
		}
		else
		{
			m_CommonWindow = CommonUtil.CreateCommonWindow(m_CommonWindow, transform.parent, PainSys.GetText("Friend", 150250), CommonWindow.BTN_TYPE.ONE, OnDialogClickCheck);
		}

		m_Requester.Clear();

		m_Base.CloseConnecting();
		m_Base.UnlockButton();

		yield return null;
	}

	/// <summary>
	/// Fetches the friend list with a GET. It replaces m_FriendInfo only when a response parses, so
	/// a failed call keeps the old array.
	/// </summary>
	private IEnumerator getFriendData()
	{
		m_Base.LockButton();
		m_Base.OpenConnecting();

		m_Requester.SetServerName(PainSys.GetRequestURL());

		yield return StartCoroutine(m_Requester.GetRequest("friend/FriendInit"));
		PainFriendData rcvData = m_Requester.GetData<PainFriendData>();

		if (rcvData != null)
		{
			m_FriendInfo = rcvData.friendInfo;
		}

		m_Requester.Clear();
		m_Base.CloseConnecting();
		m_Base.UnlockButton();

		yield return null;
	}

	/// <summary>
	/// Closes the one shared dialog that m_CommonWindow points to. It returns true.
	/// </summary>
	public bool OnDialogClickCheck(GameObject obj, int no)
	{
		m_CommonWindow.Close();
		return true;
	}

	/// <summary>
	/// Passed to the result window as its callback. It reopens this window and shows the base
	/// buttons again. The argument is ignored.
	/// </summary>
	public bool Reset(bool isReset)
	{
		Open();
		m_Base.HideButton(false);
		return true;
	}
}

/// <summary>
/// One gacha banner. It shows the banner texture, steps an icon-pattern index on a timer, and
/// passes clicks to the caller's callback with its slot number.
/// </summary>
public class PainGachaBoxWindow : WindowBaseUI
{
	/// <summary>
	/// Seconds between steps of the icon pattern.
	/// </summary>
	public const float TIME_CHANGE_ICON = 
		2f;
	public const int ICON_PATTERN_NUM = 2;

	public GameObject m_uiBG;
	public GameObject[] m_uiIcons;
	public bool[] m_EnableIcons;

	private painGachaData m_GachaData;
	private int m_No;

	private int m_TargetIconNo;

	private float m_Timer;

	private System.Func<int, GameObject, bool> m_ClickFunc;

	public override void Awake()
	{
		base.Awake();
		Create();
	}

	public void Create()
	{
		m_uiBG = CommonUtil.SearchGroupChild("Texture_gacha_base", transform);

		// One flag per pattern. A new bool array starts with every entry false.
		m_EnableIcons = new bool[ICON_PATTERN_NUM];
	}

	/// <summary>
	/// Loads "Textures/Gacha/" plus texID when data is given. It always restarts the pattern at
	/// index 0 with the first step due two seconds from now.
	/// </summary>
	public void SetData(painGachaData gachaData, int no, System.Func<int, GameObject, bool> func)
	{
		m_GachaData = gachaData;
		m_No = no;
		m_ClickFunc = func;

		if (m_GachaData != null)
		{
			CommonSys.GetSystem().ChangeTexture(m_uiBG, "Textures/Gacha/" + m_GachaData.texID);
		}

		m_Timer = Time.time + TIME_CHANGE_ICON;
		m_TargetIconNo = 0;
		SetAnimPattern(m_TargetIconNo, true);
	}

	/// <summary>
	/// Each time the deadline passes, the index moves forward and wraps. With ICON_PATTERN_NUM 2 it
	/// goes 0, 1, 0, 1. The next deadline counts from the current time, not the old deadline, so a
	/// late frame does not shorten the next interval.
	/// </summary>
	public void Update()
	{
		if (Time.time > m_Timer)
		{
			m_TargetIconNo++;
			if (m_TargetIconNo >= ICON_PATTERN_NUM)
			{
				m_TargetIconNo = 0;
			}

			SetAnimPattern(m_TargetIconNo, false);
			m_Timer = Time.time + TIME_CHANGE_ICON;
		}
	}

	public void SetAnimPattern(int no, bool firstEnable)
	{
		for (int i = 0; i < ICON_PATTERN_NUM; i++)
		{
			// in target mode and no changing needed
			if (m_EnableIcons[i] && i == no)
			{
				continue;
			}
		}
	}

	/// <summary>
	/// Passes the slot number from SetData and this GameObject to the callback. The log is written
	/// only when a callback exists.
	/// </summary>
	public void OnClickGacha()
	{
		if (m_ClickFunc != null)
		{
			m_ClickFunc(m_No, gameObject);
			Debug.Log("GachaNo:" + m_No);
		}
	}
}

/// <summary>
/// Creates "Prefabs/Gacha/&lt;name&gt;" as a child of this transform. The same name is used for the
/// path and the new object.
/// </summary>
public class PainGachaCallPrefab : MonoBehaviour
{
	public void SetPrefab(string name)
	{
		CommonUtil.InstantiatePrefub("Prefabs/Gacha/" + name, name, transform);
	}
}

/// <summary>
/// A one-button purchase dialog. Its button label comes from paymentSingle, and the decision goes
/// to the caller's callback.
/// </summary>
public class PainGachaFreeWindow : CommonWindow
{
	private System.Func<GameObject, int, bool> m_Func;

	public override void Create()
	{
		base.Create();
		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, gameObject, "OnClickClose");
	}

	/// <summary>
	/// gachaData is not null-checked, so it and its paymentSingle must be non-null.
	/// </summary>
	public void SetData(painGachaData gachaData, System.Func<GameObject, int, bool> func)
	{
		ChangeButtonLabel(gachaData.paymentSingle.text, string.Empty);

		m_Func = func;

		base.SetData(gachaData.text, CommonWindow.BTN_TYPE.ONE, OnClickDecide);
	}

	public void OnClickClose()
	{
		Close();
	}

	/// <summary>
	/// Gets the clicked object and button number from CommonWindow and passes them on. The window
	/// closes and returns true whether or not a callback was set.
	/// </summary>
	public bool OnClickDecide(GameObject obj, int no)
	{
		if (m_Func != null)
		{
			m_Func(obj, no);
		}

		Close();
		return true;
	}
}


/// <summary>
/// A gacha confirmation dialog. It shows a title sprite, the resource icon and the player's current
/// amount. It offers one or two payment buttons and passes the choice to the caller's callback.
/// </summary>
public class PainGachaNormalWindow : CommonWindow
{
	public UILabel m_uiPoint;
	public UISprite m_uiTitle;
	public GameObject m_objIcon;

	private System.Func<GameObject, int, bool> m_Func;

	private static Dictionary<string, int> lw;

	/// <summary>
	/// Finds the amount label, the icon and the title sprite, and wires the close button. It uses
	/// objButton_play as the one-button slot, sends it to OnClickButton and hides it. The center
	/// label is filled only if the base class left it null.
	/// </summary>
	public override void Create()
	{
		base.Create();

		GameObject work = CommonUtil.SearchGroupChild("objLabel_point", transform);
		// Not null-checked, so the prefab must contain objLabel_point and objSprite_gacha_name.
		m_uiPoint = work.GetComponent<UILabel>();
		m_objIcon = CommonUtil.SearchGroupChild("Texture_icon", transform);

		work = CommonUtil.SearchGroupChild("objSprite_gacha_name", transform);
		m_uiTitle = work.GetComponent<UISprite>();

		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, gameObject, "OnClickClose");

		m_uiButtonOne = CommonUtil.SearchGroupChild("objButton_play", transform);
		if (m_uiButtonOne != null)
		{
			UIButtonMessage uIButtonMessage = m_uiButtonOne.GetComponent<UIButtonMessage>();
			if (uIButtonMessage != null)
			{
				uIButtonMessage.target = base.gameObject;
				uIButtonMessage.functionName = "OnClickButton";
			}

			if (m_CenterButtonLabel == null)
			{
				m_CenterButtonLabel = m_uiButtonOne.GetComponentInChildren<UILabel>();
			}

			m_uiButtonOne.SetActive(false);
		}
	}

	/// <summary>
	/// Null data returns without opening. When paymentPlural is present the dialog gets two
	/// buttons, and the amount and icon come from the plural payment. Otherwise they come from
	/// paymentSingle.
	/// </summary>
	public void SetData(painGachaData gachaData, System.Func<GameObject, int, bool> func)
	{
		if (gachaData == null)
		{
			return;
		}

		string iname = string.Empty;
		string pointString = string.Empty;
		CommonWindow.BTN_TYPE buttonMax = BTN_TYPE.ONE;

		if (gachaData.paymentPlural != null)
		{
			buttonMax = CommonWindow.BTN_TYPE.TWO;
			ChangeButtonLabel(gachaData.paymentSingle.text, gachaData.paymentPlural.text);
			Debug.Log("left:" + gachaData.paymentSingle.text);
			Debug.Log("right:" + gachaData.paymentPlural.text);

			pointString = gachaData.paymentPlural.numBefore.ToString();
			iname = gachaData.paymentPlural.resource;
		}
		else
		{
			ChangeButtonLabel(gachaData.paymentSingle.text, string.Empty);
			pointString = gachaData.paymentSingle.numBefore.ToString();
			iname = gachaData.paymentSingle.resource;
		}
		// Adds "_icon" unless the name already contains it anywhere. For example, "abc" becomes
		// "abc_icon", while "abc_icon" and "abc_icon_big" stay as they are. An empty name stays
		// empty.
		if (!string.IsNullOrEmpty(iname) && !iname.Contains("_icon"))
		{
			iname = iname + "_icon";
		}

		Debug.Log("title:" + gachaData.title);

		// Picks the title sprite and the unit text added to the amount. "friend" and "friend_10"
		// get "pt". Every other title, unknown ones included, gets "個", and unknown titles fall
		// back to the royal sprite. For example, numBefore 300 with "friend_10" shows "300pt".
		switch (gachaData.title)
		{
			case "kenbu":
				m_uiTitle.spriteName = "ui_gch_txt_royalgacha";
				pointString += "個";
				break;
			case "kenbu_10":
				m_uiTitle.spriteName = "ui_gch_txt_10gacha";
				pointString += "個";
				break;
			case "accessory":
				m_uiTitle.spriteName = "ui_gch_txt_accessorygacha";
				pointString += "個";
				break;
			case "accessory_10":
				m_uiTitle.spriteName = "ui_gch_txt_accessory10gacha";
				pointString += "個";
				break;
			case "friend":
				m_uiTitle.spriteName = "ui_gch_txt_friendgacha";
				pointString += "pt";
				break;
			case "friend_10":
				m_uiTitle.spriteName = "ui_gch_txt_friend10gacha";
				pointString += "pt";
				break;
			case "event":
				m_uiTitle.spriteName = "ui_gch_txt_eventgacha";
				pointString += "個";
				break;
			case "event_10":
				m_uiTitle.spriteName = "ui_gch_txt_event10gacha";
				pointString += "個";
				break;
			case "premium":
				m_uiTitle.spriteName = "ui_gch_txt_premiumgacha";
				pointString += "個";
				break;
			case "premium_10":
				m_uiTitle.spriteName = "ui_gch_txt_premium10gacha";
				pointString += "個";
				break;
			default:
				m_uiTitle.spriteName = "ui_gch_txt_royalgacha";
				pointString += "個";
				break;
		}

		m_uiPoint.text = pointString;
		Debug.Log("icon:" + iname);
		// The icon name from above selects a texture under the common item-icon folder.
		CommonSys.GetSystem().ChangeTexture(m_objIcon, "Textures/common/cmn_item_icon/" + iname);
		m_Func = func;

		base.SetData(gachaData.text, buttonMax, OnClickDecide);
	}

	public void OnClickClose()
	{
		Close();
	}

	public bool OnClickDecide(GameObject obj, int no)
	{
		if (m_Func != null)
		{
			m_Func(obj, no);
		}

		Close();
		return true;
	}
}

/// <summary>
/// Shows one drawn unit. Its rarity picks the sound played on Open and the fireworks effect that
/// appears straight away.
/// </summary>
public class PainGachaResultOnceWindow : WindowBaseUI
{
	public painThumbiconWindow m_Icon;
	public System.Func<GameObject, bool> m_ClickFunc;

	private GameObject m_uiButtonOne;
	private int m_PlaySENo;

	public override void Awake()
	{
		base.Awake();
		Create();
	}

	/// <summary>
	/// The icon lookup is not null-checked. The button is found, or created from the link prefab,
	/// and wired to OnClickButton.
	/// </summary>
	public void Create()
	{
		GameObject result;
		result = CommonUtil.SearchLinkObject("Thumbicon_no_level", "linkThumbicon_no_level", transform);
		m_Icon = result.GetComponent<painThumbiconWindow>();

		m_uiButtonOne = CommonUtil.SearchGroupChild("Button_type1", transform);
		if (m_uiButtonOne == null)
		{
			m_uiButtonOne = CommonPrefabObject.CreateLink("linkButton_type1", transform);
		}

		if (m_uiButtonOne != null)
		{
			result = CommonUtil.SearchGroupChild("objButton", m_uiButtonOne.transform);
			UIButtonMessage uIButtonMessage = result.GetComponent<UIButtonMessage>();
			uIButtonMessage.target = base.gameObject;
			uIButtonMessage.functionName = "OnClickButton";
		}
	}

	/// <summary>
	/// The callback is stored before the null check, so OK still calls it when unitData is null.
	/// Rarity 2 or lower gets no effect, 3 to 4 gets fireworks_01, and 5 or higher gets
	/// fireworks_02. The effect is created here under the parent, not on Open.
	/// </summary>
	public void SetData(painUnitData unitData, System.Func<GameObject, bool> func)
	{
		m_ClickFunc = func;

		if (unitData == null)
		{
			return;
		}

		if (m_Icon != null)
		{
			m_Icon.SetData(new painIconData(unitData));
		}

		if (unitData.rarity <= 2)
		{
			m_PlaySENo = 36;
		}
		else if (unitData.rarity <= 4)
		{
			m_PlaySENo = 37;
			CreateEffect("ef_gacha_fireworks_01");
		}
		else
		{
			m_PlaySENo = 38;
			CreateEffect("ef_gacha_fireworks_02");
		}
	}

	public void CreateEffect(string name)
	{
		CommonUtil.InstantiatePrefub("Prefabs/Gacha/" + name, name, transform.parent);
	}

	public void OnClickButton()
	{
		if (m_ClickFunc != null)
		{
			m_ClickFunc(base.gameObject);
		}

		Close();
	}

	/// <summary>
	/// Plays the sound that SetData chose. If SetData has not run, m_PlaySENo still holds 0 or its
	/// last value.
	/// </summary>
	public override void Open()
	{
		base.Open();
		CommonSys.PlaySE(m_PlaySENo);
	}
}

/// <summary>
/// Shows up to ten drawn units. Panels are revealed one after another, and each new unit pauses the
/// reveal to open a detail window. The button reads SKIP while panels are still opening and OK when
/// they are done.
/// </summary>
public class PainGachaResultPluralWindow : WindowBaseUI
{
	private const int MAX_ICON = 10;

	public System.Func<GameObject, bool> m_ClickFunc;

	private painThumbiconWindow[] m_Icons;
	private GameObject[] m_News;
	private GameObject[] m_Emptys;
	private GameObject m_uiButtonOne;
	private GameObject m_changeButton;
	private GameObject m_ButtonLabel;
	private int m_PlaySENo;
	/// <summary>
	/// Highest rarity among the shown units, never below 1. Open uses it to choose the effect.
	/// </summary>
	private int rarity;

	private painUnitData[] m_UnitDatas;
	private PainCharacterDetailWindow mResultOnceWindow;
	/// <summary>
	/// True while the skip button is held down. OnClickSkipButton sets it and OnRelease clears it.
	/// </summary>
	private bool onClickButton;

	public override void Awake()
	{
		base.Awake();
		Create();
	}

	/// <summary>
	/// Starts a new IconOpen pass on every frame where no detail window exists or it is hidden.
	/// While a detail window is showing, no new passes start, so the reveal pauses.
	/// </summary>
	private void Update()
	{
		if (mResultOnceWindow == null)
		{
			StartCoroutine(IconOpen());
		}
		else if (!mResultOnceWindow.gameObject.activeSelf)
		{
			StartCoroutine(IconOpen());
		}
	}

	/// <summary>
	/// A panel opens only when the slot before it has its action flag cleared and no animation
	/// playing. A panel that starts opening is still playing during the same pass, so each pass
	/// reveals at most one more panel. A new unit waits for its detail window before its "new"
	/// badge appears.
	/// </summary>
	private IEnumerator IconOpen()
	{
		int max = MAX_ICON;

		if (m_Icons[0].action)
		{
			m_Icons[0].animation.Play("GachaPanelOpen");
			m_Icons[0].action = false;
			Debug.Log("isNew[0]" + m_Icons[0].isNew);

			if (m_UnitDatas[0].isNew)
			{
				yield return StartCoroutine(CreateResultOnceWindow(m_UnitDatas[0]));

				m_News[0].SetActive(true);
			}
			else
			{
				m_News[0].SetActive(false);
			}
		}

		// Stops at the first empty slot, where the previous slot is the last filled one. For
		// example, with 3 units, i = 3 checks slot 2, and once slot 2 has finished the button
		// turns to OK.
		for (int i = 1; i < max; i++)
		{
			if (m_Emptys[i].activeSelf)
			{
				// When skip is not held, ButtonChangeOk shows the button and rewires it. While
				// skip is held, only the label text changes, so the release handler stays wired.
				if (onClickButton == false)
				{
					if ((m_Icons[i-1].action == false) && (m_Icons[i-1].animation.isPlaying == false))
					{
						ButtonChangeOk();
					}
				}
				else
				{
					if ((m_Icons[i-1].action == false) && (m_Icons[i-1].animation.isPlaying == false))
					{
						UILabel buttonOk = m_ButtonLabel.GetComponent<UILabel>();
						buttonOk.text = "OK";
					}
				}
				break;
			}

			if (m_Icons[i].action)
			{
				if ((m_Icons[i-1].action == false) && (m_Icons[i-1].animation.isPlaying == false))
				{
					m_Icons[i].animation.Play("GachaPanelOpen");
					m_Icons[i].action = false;
					Debug.Log("isNew[" + i + "]" + m_Icons[i].isNew);

					if (m_UnitDatas[i].isNew)
					{
						yield return StartCoroutine(CreateResultOnceWindow(m_UnitDatas[i],i));

						m_News[i].SetActive(true);
					}
					else
					{
						m_News[i].SetActive(false);
					}
				}
			}
		}

		
		// Runs after the loop whether or not it broke early. It checks the last slot, index
		// MAX_ICON − 1, which covers a full ten-unit result.
		if (onClickButton == false)
		{
			if ((m_Icons[m_Icons.Length - 1].action == false) && (m_Icons[m_Icons.Length - 1].animation.isPlaying == false))
			{
				ButtonChangeOk();
			}
		}
		else
		{
			if ((m_Icons[m_Icons.Length - 1].action == false) && (m_Icons[m_Icons.Length - 1].animation.isPlaying == false))
			{
				UILabel buttonOk = m_ButtonLabel.GetComponent<UILabel>();
				buttonOk.text = "OK";
			}
		}
	}


	/// <summary>
	/// Slot names are 1-based with two digits. For example, i = 0 gives "Thumbnail_box_01" and
	/// "linkThumbnail_box_01", and i = 9 gives "_10". Each icon starts rotated 180° around Y.
	/// </summary>
	public void Create()
	{
		GameObject result;

		int iconMax = MAX_ICON;
		m_Icons = new painThumbiconWindow[iconMax];
		m_Emptys = new GameObject[iconMax];
		m_News = new GameObject[iconMax];

		for (int i = 0; i < iconMax; i++)
		{
			int no = i + 1;
			string link = string.Format("linkThumbnail_box_{0:D2}", no);
			string name = string.Format("Thumbnail_box_{0:D2}", no);
			result = CommonUtil.SearchLinkObject(name, link, transform);

			if (result != null)
			{
				GameObject icon = CommonUtil.SearchLinkObject("Thumbicon_no_level", "linkThumbicon_no_level", result.transform);
				if (icon != null)
				{
					m_Icons[i] = icon.GetComponent<painThumbiconWindow>();
				}
				m_Emptys[i] = CommonUtil.SearchGroupChild("objSprite_Empty", result.transform);

				m_Icons[i].gameObject.transform.eulerAngles = new Vector3(0f, 180f, 0f);
			}
		}

		m_uiButtonOne = CommonUtil.SearchGroupChild("Button_type1", transform);
		if (m_uiButtonOne == null)
		{
			m_uiButtonOne = CommonPrefabObject.CreateLink("linkButton_type1", transform);
		}

		if (m_uiButtonOne != null)
		{
			// The button starts hidden. Its message fires OnClickSkipButton on press, and its
			// label is hidden with the text "SKIP".
			m_uiButtonOne.SetActive(false);

			m_changeButton = CommonUtil.SearchGroupChild("objButton", m_uiButtonOne.transform);
			UIButtonMessage uIButtonMessage = m_changeButton.GetComponent<UIButtonMessage>();
			uIButtonMessage.trigger = UIButtonMessage.Trigger.OnPress;
			uIButtonMessage.target = base.gameObject;
			uIButtonMessage.functionName = "OnClickSkipButton";


			m_ButtonLabel = CommonUtil.SearchGroupChild("objLabel", m_uiButtonOne.transform);
			m_ButtonLabel.SetActive(false);

			UILabel buttonOk = m_ButtonLabel.GetComponent<UILabel>();
			buttonOk.text = "SKIP";
		}
	}

	/// <summary>
	/// Null input returns. Each of the ten slots shows its icon and hides its empty marker when it
	/// has a unit, and the reverse when it does not. Units past the tenth are not shown and do not
	/// count toward the rarity. For example, rarities [3, 5, 2] give rarity 5, so Open uses
	/// fireworks_02.
	/// </summary>
	public void SetData(painUnitData[] unitDatas, System.Func<GameObject, bool> func)
	{
		if (unitDatas == null)
		{
			return;
		}

		m_UnitDatas = unitDatas;

		m_ClickFunc = func;

		rarity = 1;

		if (m_Icons != null)
		{
			int num = unitDatas.Length;

			int num2;
			for (num2 = 0; num2 < MAX_ICON; num2++)
			{
				if (num2 < num)
				{
					if (m_Icons[num2] != null)
					{
						m_Icons[num2].gameObject.SetActive(true);
						m_Icons[num2].SetData(new painIconData(unitDatas[num2]));
					}
					if (m_Emptys[num2] != null)
					{
						m_Emptys[num2].SetActive(false);
					}
				}
				else
				{
					if (m_Icons[num2] != null)
					{
						m_Icons[num2].gameObject.SetActive(false);
					}
					if (m_Emptys[num2] != null)
					{
						m_Emptys[num2].SetActive(true);
					}
				}

				if (num2 < unitDatas.Length && rarity < unitDatas[num2].rarity)
				{
					rarity = unitDatas[num2].rarity;
				}

				int no = num2 + 1;
                GameObject work = CommonUtil.SearchGroupChild(string.Format("Thumbnail_box_{0:D2}",no), transform);
                // The "new" badges are found and hidden here, not in Create. So SetData must run
                // before IconOpen, which uses m_News and m_UnitDatas.
                m_News[num2] = CommonUtil.SearchLinkObject("icon_new", "linkicon_new", work.transform);
                m_News[num2].SetActive(false);
			}
		}
	}

	public void CreateEffect(string name)
	{
		CommonUtil.InstantiatePrefub("Prefabs/Gacha/" + name, name, transform.parent);
	}

	public void OnClickButton()
	{
		if (m_ClickFunc != null)
		{
			m_ClickFunc(base.gameObject);
		}

		Close();
	}

	/// <summary>
	/// While the last panel still has its action flag set, doubles the open-animation speed on all
	/// ten slots. It then rewires the same button to call OnRelease on release. Together with
	/// OnRelease, this speeds up the reveal only while the button is held.
	/// </summary>
	public void OnClickSkipButton()
	{
		onClickButton = true;
		if (m_Icons[m_Icons.Length - 1].action)
		{
			int i;
			for (i = 0; i < MAX_ICON; i++)
			{
				m_Icons[i].animation["GachaPanelOpen"].speed = 2f;
			}
		}

		UIButtonMessage uIButtonMessage = m_changeButton.GetComponent<UIButtonMessage>();
		uIButtonMessage.trigger = UIButtonMessage.Trigger.OnRelease;
		uIButtonMessage.target = base.gameObject;
		uIButtonMessage.functionName = "OnRelease";
		
	}

	/// <summary>
	/// Sets the animation speed back to 1 and rewires the button to fire OnClickSkipButton on the
	/// next press.
	/// </summary>
	public void OnRelease()
	{
		onClickButton = false;
		if (m_Icons[m_Icons.Length - 1].action)
		{
			int i;
			for (i = 0; i < MAX_ICON; i++)
			{
				m_Icons[i].animation["GachaPanelOpen"].speed = 1f;
			}
		}

		UIButtonMessage uIButtonMessage = m_changeButton.GetComponent<UIButtonMessage>();
		uIButtonMessage.trigger = UIButtonMessage.Trigger.OnPress;
		uIButtonMessage.target = base.gameObject;
		uIButtonMessage.functionName = "OnClickSkipButton";
	}

    /// <summary>
    /// The sound number is the same in every branch. Only the effect depends on rarity, with the
    /// same thresholds as the single-result window.
    /// </summary>
    public override void Open()
    {
        base.Open();
        if (rarity <= 2)
        {
            m_PlaySENo = 59;
        }
        else if (rarity <= 4)
        {
            m_PlaySENo = 59;
            CreateEffect("ef_gacha_fireworks_01");
        }
        else
        {
            m_PlaySENo = 59;
            CreateEffect("ef_gacha_fireworks_02");
        }
        CommonSys.PlaySE(m_PlaySENo);
    }

	/// <summary>
	/// Makes the button visible and switches it to fire OnClickButton on click with the label "OK".
	/// OnClickButton then calls the caller's callback and closes.
	/// </summary>
	private void ButtonChangeOk()
	{
		if (m_uiButtonOne != null)
		{
			m_uiButtonOne.SetActive(true);

			UIButtonMessage uIButtonMessage = m_changeButton.GetComponent<UIButtonMessage>();
			uIButtonMessage.trigger = UIButtonMessage.Trigger.OnClick;
			uIButtonMessage.target = base.gameObject;
			uIButtonMessage.functionName = "OnClickButton";

			m_ButtonLabel.SetActive(true);

			UILabel buttonOk = m_ButtonLabel.GetComponent<UILabel>();
			buttonOk.text = "OK";
		}
	}

	/// <summary>
	/// Waits 0.25 seconds. It then creates the detail window under the parent the first time and
	/// reactivates the existing one after that. While it is active, Update starts no new reveal
	/// passes.
	/// </summary>
	public IEnumerator CreateResultOnceWindow(painUnitData unitData, int PanelNo = 0)
	{
		float time = 0.25f;

		yield return new WaitForSeconds(time);

		if (null == mResultOnceWindow)
		{
			GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_detail_GachaResult","Panel_detail_GachaResult",transform.parent);
			mResultOnceWindow   = obj.GetComponent<PainCharacterDetailWindow>();
		}
		else
		{
			mResultOnceWindow.gameObject.SetActive(true);
		}

		mResultOnceWindow.SetData(unitData,OnClickResultClose);
		CommonSys.PlaySE(59);
		mResultOnceWindow.Open();
	}

	public bool OnClickResultClose(painUnitData unit)
	{
		if (null != mResultOnceWindow)
		{
		}

		return true;
	}

	/// <summary>
	/// Closes the detail window and drops the reference. Update then resumes revealing, and the
	/// next new unit creates a fresh detail window.
	/// </summary>
	public bool OnClickResultClose(GameObject iGameObj)
	{
		if (null != mResultOnceWindow)
		{
			mResultOnceWindow.Close();
			mResultOnceWindow = null;
		}

		return true;
	}
}
