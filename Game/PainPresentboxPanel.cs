/*
 * Runs the present box screen. It fetches the present, notice or mail list, pages it ten entries
 * at a time, and runs the receive, bulk-receive and read requests. Create wires the buttons and
 * restores the last mode from PainSys.SelectPresentboxMode, and Start then loads that mode. Each
 * request runs as a coroutine that locks the base scene's buttons and talks to the server through
 * one shared serializer. On success it hands the reply to Refresh or SettingList, which rebuild
 * the scroll list. The isAction flag lets only one of these coroutines start at a time, and each
 * one clears the flag when it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PainPresentboxPanel : WindowBaseUI {
	/// <summary>
	/// Sound number played after any successful receive.
	/// </summary>
	private const int			PLAY_SE_NO_RECEIVE_SUCCESS	= 4;				// 受け取り成功時のSE番号.

	public UIButtonMessage		present				= null;						// プレゼント用ボタン.
	public UIButtonMessage		notice				= null;						// お知らせ一覧.
	public UIButtonMessage		mail				= null;						// メール.
	public UIButtonMessage		all					= null;						// 一括受け取り.
	public UIButtonMessage		right				= null;
	public UIButtonMessage		left				= null;
	public UILabel				now_amount			= null;						// 現在の残り件数.
	public UILabel				max_amount			= null;						// 最大数.
	public UILabel				now_pageAmount		= null;						// ページ数.
	public UILabel				max_pageAmount		= null;						// ページ数.
	public UILabel				all_label			= null;
	public PainListScroll		scroll_list			= null;
	public GameObject			prefab_present		= null;
	public GameObject			prefab_mail			= null;
	public GameObject			pageWarn			= null;							// ページの表記がおかしくなった時の表示.

	private PainPresentbox			m_Base			= null;
	private PainMsgpackSerializer	m_Requester		= null;
	
	private bool					isAction		= false;						// 現在通信中かどうかを返します.
	private GameObject				m_EmptyObject	= null;							// 空テキスト.
	private UILabel					m_EmptyLabel	= null;
	
	private PainPresentboxMessage	dialogue		= null;
	private CommonWindow			commonWindow	= null;
	private MailData[]				mailList		= null;							// 空の時でもキャッシュしておく.
	private	int						m_Max			= 0;							// 最大数.

	private MailType				m_MailType		= MailType.Present;
	
	public override void Awake()
	{
		base.Awake();
		
		Create();
	}
	
	public override void Start()
	{
		Debug.Log("PainPresentboxPanel.Start");
		
		base.Start();
		
		ChangeMode(m_MailType, true);
	}
	
	public void Create()
	{
		Debug.Log("PainPresentboxPanel.Create");

		if(present != null)
		{
			present.target = gameObject;
			present.functionName = "OnClickPresent";
		}

		if(notice != null)
		{
			notice.target = gameObject;
			notice.functionName = "OnClickNotice";
		}

		if(mail != null)
		{
			mail.target = gameObject;
			mail.functionName = "OnClickMail";
		}

		if(all != null)
		{
			all.target = gameObject;
			all.functionName = "OnClickPageAll";								// ページ一括へ変更
		}

		if(right != null)
		{
			right.target = gameObject;
			right.functionName = "OnClickPageRight";
		}

		if(left != null)
		{
			left.target = gameObject;
			left.functionName = "OnClickPageLeft";
		}

		// 空アイコン.
		if(m_EmptyLabel == null)
		{
			// The empty-list notice is created once as a child and stays hidden until a list has
			// no entries.
			GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/common/ListEmpty", "ListEmpty", transform);
			if(obj != null)
			{
				m_EmptyLabel = obj.GetComponentInChildren<UILabel>();
				m_EmptyObject = obj;
				if(m_EmptyObject!=null)
				{
					m_EmptyObject.SetActive(false);
				}
			}
		}

		if(pageWarn != null)
		{
			pageWarn.SetActive(false);
		}

		if(now_amount != null)
		{
			now_amount.text = string.Empty;
		}
		if(max_amount != null)
		{
			max_amount.text = string.Empty;
		}
		if(now_pageAmount != null)
		{
			now_pageAmount.text = string.Empty;
		}
		if(max_pageAmount != null)
		{
			max_pageAmount.text = string.Empty;
		}

		if(m_Requester == null)
		{
			m_Requester = new PainMsgpackSerializer();
		}
		m_MailType = (MailType)PainSys.SelectPresentboxMode;
		// A stored value of 0 means no mode was saved, so Create falls back to Present.
		if((int)m_MailType == 0)												// 未設定の場合はプレゼントにする.
		{
			m_MailType = MailType.Present;
		}
		isAction = false;
		m_Base = CommonSys.GetSystem() as PainPresentbox;
	}

	/// <summary>
	/// While a request is running, this returns false and keeps the current mode. Otherwise it
	/// saves the new mode for later visits and fetches its list again, even when the mode is
	/// unchanged.
	/// </summary>
	private bool ChangeMode(MailType next, bool isUpdate=false)
	{
		if(isAction == true)
		{
			return false;
		}

		Debug.Log(string.Format("Change Mode: {0:S} → {1:S}", m_MailType.ToString(), next.ToString()));
		m_MailType = next;
		PainSys.SelectPresentboxMode = (int)m_MailType;
		if(isAction == false)
		{
			isAction = true;
			StartCoroutine(ReceiveData(m_MailType));
		}

		return true;
	}

	/// <summary>
	/// The scroll list calls this to fill each row. The index maps straight into mailList, and an
	/// out-of-range index passes null, so that row keeps its old content.
	/// </summary>
	private bool SetDataFunc(int no, GameObject obj)
	{
		PainPresentboxItem uiItem = obj.GetComponent<PainPresentboxItem>();
		if(uiItem!=null)
		{
			MailData data = null;
			if(mailList!=null && no >= 0 && no < mailList.Length)
			{
				data = mailList[no];
			}
			uiItem.SetData((int)m_MailType, no, data, OnClickItem);
		}
		
		return true;
	}

	public void OnClickPresent()
	{
		ChangeMode(MailType.Present);
	}

	public void OnClickNotice()
	{
		ChangeMode(MailType.Notice);
	}

	public void OnClickMail()
	{
		ChangeMode(MailType.Mail);
	}
	
	/// <summary>
	/// Only Present mode sends the receive-all request. Notice and Mail do nothing and still return
	/// true.
	/// </summary>
	public bool OnClickAll()
	{
		if(mailList == null)
		{
			return true;
		}

		int type = (int)m_MailType;
		Debug.Log("OnClickAll");
		switch(m_MailType)
		{
		case MailType.Present:
			if(isAction == false)
			{
				isAction = true;
				StartCoroutine(ReceivePresentAll(type));
			}
			break;
		case MailType.Notice:
		case MailType.Mail:
			break;
		}
		return true;
	}

	public void OnClickPageAll()
	{
		if(mailList == null)
		{
			return;
		}
		int type = (int)m_MailType;
		Debug.Log("OnClickPageAll");
		MailData data = null;
		switch(m_MailType)
		{
		case MailType.Present:
			if(isAction == false)
			{
				isAction = true;
				// Collects the server numbers of the entries on the current page, in slot order.
				// Example: page 1 with 13 entries fills slots 0 to 2 from mailList[10..12], stops
				// at index 13, and leaves the other seven slots at 0.
				int[] nos = new int[10];
				string no_tmp = string.Empty;
				for(int i=1; i<=10; ++i)
				{
					if(i < 10)
					{
						no_tmp = "0" + i;
					}
					else
					{
						no_tmp = i.ToString();
					}
					// Rows are named List_box_Present_01 to List_box_Present_10, and a missing row
					// also ends the loop.
					GameObject no_list = CommonUtil.SearchGroupChild("List_box_Present_"+no_tmp, transform, 0);
					if(no_list==null || i-1 + scroll_list.page*10 >= mailList.Length)
					{
						break;
					}
					if(mailList != null)
					{
						data = mailList[i-1 + scroll_list.page*10];
					}
					nos[i-1] = data.no;
				}
				StartCoroutine(ReceivePresentPageAll(nos, type));
			}
			break;
		case MailType.Notice:
		case MailType.Mail:
			break;
		}
	}

	public bool OnClickItem(int type, int no)
	{
		// データから取得.
		MailData data = null;
		// no is the list index the row received from SetDataFunc, not the server mail number.
		if(mailList != null)
		{
			data = mailList[no];
		}

		if(data == null)
		{
			return false;
		}

		Debug.Log("ItemNo:"+data.no);

		// プレゼントの場合.
		if(type == (int)MailType.Present)
		{
			if(isAction == false)
			{
				isAction = true;
				StartCoroutine(ReceivePresent(data.no, type));
			}
		}
		else
		{
			if(dialogue == null)
			{
				// The dialog is created once under the system object, then reused and reactivated
				// on later clicks.
				GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/Presentbox/Panel_Message", "Panel_Message", CommonSys.GetSystem().transform);
				if(obj != null)
				{
					dialogue = obj.GetComponent<PainPresentboxMessage>();
				}
			}
			else
			{
				dialogue.gameObject.SetActive(true);
			}
			// Passing Refresh lets the dialog's protect and delete replies rebuild this list.
			dialogue.SetData(type, data, Refresh);
			dialogue.Open();

			// Unread mail is marked read on the server. If another request is running, this step
			// is skipped and the mail stays unread until it is opened again.
			if(data.isRead == false)
			{
				if(isAction == false)
				{
					isAction = true;
					StartCoroutine(ReadMail(data.no, type, true));
				}
			}
		}
		
		return true;
	}
	
	// ページ送ります.
	public void OnClickPageRight() 
	{
		// Pages hold ten entries, and a step past the last entry is undone. Example: with
		// dataMaxNum 25, page 2 starts at 20 and is allowed, but page 3 starts at 30, which is
		// past 24, so it reverts.
		scroll_list.page ++;
		if(scroll_list.page * 10 > scroll_list.dataMaxNum -1)
		{
			scroll_list.page--;
			return;
		}

		if(isAction == false)
		{
			isAction = true;
			// The whole list is fetched again, and scroll_list.page decides which ten rows show.
			StartCoroutine(ReceiveData(m_MailType));
		}
	}
	
	// ページ戻ります.
	public void OnClickPageLeft() 
	{
		// Stepping below page 0 clamps the page and returns without a fetch.
		scroll_list.page --;
		if(scroll_list.page < 0)
		{
			scroll_list.page = 0;
			return;
		}
		
		if(isAction == false)
		{
			isAction = true;
			StartCoroutine(ReceiveData(m_MailType));
		}
	}
	
	// UI構築.
	public bool Refresh(int num, int max, MailData[] data)
	{
		mailList = data;
		
		SettingList(num, max);
		
		return true;
	}

	// データ受信.
	private IEnumerator ReceiveData(MailType mail_type)
	{
		Debug.Log ("PainPresentboxPanel.ReceiveData");
		int count = 0;
		int max = 0;

		// 通信中.
		m_Base.LockButton();
		m_Base.OpenConnecting();
		
		// 通信.
		m_Requester.SetServerName(PainSys.GetRequestURL());
		string api = string.Empty;
		// Each mode has its own list API. The request carries no page, so the full list comes
		// back.
		switch(mail_type)
		{
		case MailType.Present:
			api = "presentBox/PresentList";
			break;
		case MailType.Notice:
			api = "presentBox/InfomationList";
			break;
		case MailType.Mail:
			api = "presentBox/MailList";
			break;
		}
		yield return StartCoroutine(m_Requester.GetRequest(api, false));
		
		// データ受け取り.
		painMail_GetData getData = m_Requester.GetData<painMail_GetData>();
		// Only an rslt of 1 updates the list; otherwise the old list and counts stay on screen.
		if(getData != null && getData.rslt == 1)
		{
			max = getData.max;
			count = getData.listMax;
			m_Max = max;
			mailList = getData.data;
			SettingList(count, max);
		}
		
		// 通信後処理.
		m_Requester.Clear();
		m_Base.CloseConnecting();
		m_Base.UnlockButton();

		isAction = false;
		
		yield return null;
	}

	// リストの構築とフリック処理適用.
	private void SettingList(int count, int max)
	{
		scroll_list.isPage = true;
		Debug.Log(string.Format("SettingList: {0:D}/{1:D}", count, max));
		if (now_amount != null)
		{
			now_amount.text = count.ToString(); // 現在のコレクション数.
			// A count above max turns the count red and shows the warning text Presentbox 210140.
			if(count > max)
			{
				now_amount.color = Color.red;
				GameObject warn_label = CommonUtil.SearchGroupChild("objLabel_warn", pageWarn.transform, 0);
				UILabel comp_label = warn_label.GetComponent<UILabel>();
				comp_label.text = PainSys.GetText("Presentbox", 210140);
				pageWarn.SetActive(true);
			}
			else
			{
				now_amount.color = Color.white;
				pageWarn.SetActive(false);
			}
		}
		if (max_amount != null)
		{
			max_amount.text = max.ToString();	// コレクション数の最大値.
		}

		if (scroll_list != null)
		{
			// Rows are limited to the smaller of count and max. Example: count 120 with max 100
			// gives 100 rows.
			scroll_list.dataMaxNum = count>max?max:count;
			Debug.Log("max:"+max);
			Debug.Log("count"+count);
			// If the list shrank so that the current page now starts past the last row, this goes
			// back one page per call. Example: dataMaxNum 20 on page 2 starts at 20, which is past
			// 19, so it becomes page 1.
			if(scroll_list.page * 10 > scroll_list.dataMaxNum -1 && scroll_list.dataMaxNum != 0)
			{
				scroll_list.page--;
			}
			scroll_list.SetData(SetDataFunc, false);
			
			string all_txt_str = string.Empty;
			switch(m_MailType)
			{
			case MailType.Present:
				scroll_list.Change(prefab_present, 10);
				all_txt_str = PainSys.GetText("Message", 200120);
				break;
			case MailType.Notice:
			case MailType.Mail:
				scroll_list.Change(prefab_mail, 10);
				all_txt_str = PainSys.GetText("Message", 200130);
				break;
			}
			// プレゼントボックスの一括受け取りはページ単位に変更
			if(all_label != null)
			{
				all_label.text = all_txt_str;
			}
			if(all_label != null)
			{
				// This overwrites the mode-based text set just above, so the label always shows
				// the per-page bulk receive wording.
				all_label.text = "ページ\n一括受け取り";
			}
		}

		if(now_pageAmount != null)
		{
			now_pageAmount.text = (scroll_list.page+1).ToString();
		}
		if(max_pageAmount != null)
		{
			// Total pages from count, rounded up. Example: count 25 gives (24/10)+1 = 3, and count
			// 0 gives (-1/10)+1 = 1, because integer division truncates toward zero.
			max_pageAmount.text = (((count-1)/10)+1).ToString();
		}
		if(m_EmptyLabel != null)
		{
			// An empty list shows the notice, with a text chosen by mode.
			if(count <= 0)
			{
				m_EmptyObject.SetActive(true);
				switch(m_MailType)
				{
				case MailType.Present:
					m_EmptyLabel.text = PainSys.GetText("Presentbox", 210120);
					break;
				
				case MailType.Notice:
				case MailType.Mail:
					m_EmptyLabel.text = PainSys.GetText("Message", 200140);
					break;
				}
			}
			else
			{
				m_EmptyObject.SetActive(false);
			}
		}
	}
	
	// プレゼント受け取り.
	public IEnumerator ReceivePresent(int no, int type)
	{
		string message = string.Empty;
		
		// 通信予約.
		painMail_SendData sendData = new painMail_SendData();
		sendData.no = no;
		sendData.type = type;
		sendData.flag = false;
		
		// 通信中.
		m_Base.LockButton();
		m_Base.OpenConnecting();
		
		// 通信.
		m_Requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("presentBox/Receive", sendData, false));
		
		// データ受け取り.
		painMail_GetData getData = m_Requester.GetData<painMail_GetData>();
		if(getData != null && getData.rslt == 1)
		{
			// The sound, list rebuild and result dialog happen only when rslt is 1.
			CommonSys.PlaySE(PLAY_SE_NO_RECEIVE_SUCCESS, 1.0f, 1.0f);
			Refresh(getData.listMax, getData.max, getData.data);
			message = PainSys.GetText("Presentbox", 210110);
			Debug.Log(PainSys.GetText("Presentbox", 210110));
			commonWindow = CommonUtil.CreateCommonWindow(commonWindow, transform.parent, message, CommonWindow.BTN_TYPE.ONE, OnClickDialogueButton);
		}
		
		// 通信後処理.
		m_Requester.Clear();
		m_Base.CloseConnecting();
		m_Base.UnlockButton();

		isAction = false;
		
		yield return null;
	}

	// プレゼント一括受け取り.
	public IEnumerator ReceivePresentPageAll(int[] no, int type)
	{
		string message = string.Empty;
		
		// 通信予約.
		painMail_SendDataArray sendData = new painMail_SendDataArray();
		// Unfilled slots in the array are still 0 and are sent as they are.
		sendData.no = no;
		sendData.type = type;
		sendData.flag = false;
		
		// 通信中.
		m_Base.LockButton();
		m_Base.OpenConnecting();
		
		// 通信.
		m_Requester.SetServerName(PainSys.GetRequestURL());
		// Page bulk receive posts to the same endpoint as a single receive, but with an array of
		// numbers.
		yield return StartCoroutine(m_Requester.PostRequest("presentBox/Receive", sendData, false));
		
		// データ受け取り.
		painMail_GetData getData = m_Requester.GetData<painMail_GetData>();
		if(getData != null && getData.rslt == 1)
		{
			CommonSys.PlaySE(PLAY_SE_NO_RECEIVE_SUCCESS, 1.0f, 1.0f);
			Refresh(getData.listMax, getData.max, getData.data);
			message = PainSys.GetText("Presentbox", 210110);
			commonWindow = CommonUtil.CreateCommonWindow(commonWindow, transform.parent, message, CommonWindow.BTN_TYPE.ONE, OnClickDialogueButton);
		}
		
		// 通信後処理.
		m_Requester.Clear();
		m_Base.CloseConnecting();
		m_Base.UnlockButton();

		isAction = false;
		
		yield return null;
	}
	
	// プレゼント一括受け取り.
	public IEnumerator ReceivePresentAll(int type)
	{
		string message = string.Empty;

		// 通信予約.
		painMail_SendData sendData = new painMail_SendData();
		// ReceiveAll targets no single mail, so no stays 0.
		sendData.no = 0;
		sendData.type = type;
		sendData.flag = false;

		// 通信中.
		m_Base.LockButton();
		m_Base.OpenConnecting();

		// 通信.
		m_Requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("presentBox/ReceiveAll", sendData, false));

		// データ受け取り.
		painMail_GetData getData = m_Requester.GetData<painMail_GetData>();
		if(getData != null && getData.rslt == 1)
		{
			CommonSys.PlaySE(PLAY_SE_NO_RECEIVE_SUCCESS, 1.0f, 1.0f);
			Refresh(getData.listMax, getData.max, getData.data);
			message = PainSys.GetText("Presentbox", 210110);
			commonWindow = CommonUtil.CreateCommonWindow(commonWindow, transform.parent, message, CommonWindow.BTN_TYPE.ONE, OnClickDialogueButton);
		}

		// 通信後処理.
		m_Requester.Clear();
		m_Base.CloseConnecting();
		m_Base.UnlockButton();

		isAction = false;

		yield return null;
	}

	// メール既読処理.
	public IEnumerator ReadMail(int no, int type, bool flag)
	{
		// 通信予約.
		painMail_SendData sendData = new painMail_SendData();
		sendData.no = no;
		sendData.type = type;
		// flag is the read state to set, and OnClickItem passes true.
		sendData.flag = flag;
		
		// 通信中.
		m_Base.LockButton();
		m_Base.OpenConnecting();
		
		// 通信.
		m_Requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(m_Requester.PostRequest("presentBox/ConfirmMail", sendData, false));
		
		// データ受け取り.
		painMail_GetData getData = m_Requester.GetData<painMail_GetData>();
		if(getData != null && getData.rslt == 1)
		{
			// A successful read rebuilds the list so the row shows the server's read state.
			Refresh(getData.listMax, getData.max, getData.data);
		}
		
		// 通信後処理.
		m_Requester.Clear();
		m_Base.CloseConnecting();
		m_Base.UnlockButton();

		isAction = false;
		
		yield return null;
	}

	private bool OnClickDialogueButton(GameObject obj, int no)
	{
		// Any button closes the result dialog.
		commonWindow.Close(false);
		return true;
	}

}
