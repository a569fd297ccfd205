/*
 * Runs the top menu bar: a news ticker label, a badge for pending friend requests, buttons that
 * switch scenes, and a menu window opened on demand. Awake calls Create to find the child objects.
 * SetText loads the ticker, and Update holds it still for m_ScrollWaitStartTime seconds, then
 * slides it left and wraps it round. The friend request check starts only from Update, so it waits
 * until text is set and the first hold has passed.
 */
using UnityEngine;
using System.Collections;

public class PainMenu : WindowBaseUI
{
	public enum MODE : int
	{
		TOP = 0,
		/// <summary>
		/// WAIT is another name for TOP, with the same value.
		/// </summary>
		WAIT = TOP,
		SCROLL
	}
	MODE m_Mode = MODE.TOP;
	
	private UILabel m_uiScrollInfo = null;
	private float m_ScrollFirstPos = 0.0f;
	private float m_ScrollWaitTime = 0.0f;

	private GameObject m_ObjMenu		= null;
	private PainMenuWindow m_MenuWindow = null;
	
	private PainMsgpackSerializer m_Requester = null;
	
	private PainNumberWindow m_Badge; //フレンド設定のお知らせ用
	
	private bool isAction = false;
	
	/// <summary>
	/// Passed to Translate every frame, so it is a distance per frame, not per second; a negative
	/// value moves the label left.
	/// </summary>
	public float m_TextScrollSpeed = -1.0f;
	
	private string	m_Text = string.Empty;
	
	private float m_ScrollWaitStartTime =  2.0f; //スクロールで表示される時間

	public override void Awake(){
		base.Awake();
		
		Create();
	}
	
	// anim event
	public void Create()
	{
		m_ObjMenu = CommonUtil.SearchGroupChild("objMenu", transform, 0);
		
		GameObject objScrollInfo = CommonUtil.SearchGroupChild("objLabel_scrollinfo", transform, 0);
		// Requires a child named objLabel_scrollinfo that has a UILabel.
		m_uiScrollInfo = objScrollInfo.GetComponent<UILabel>();
		
		m_Text = string.Empty;

		m_uiScrollInfo.text = m_Text;
		
		// The label's starting world x, used by SetText and by the wrap test.
		m_ScrollFirstPos = m_uiScrollInfo.transform.position.x;
		
		m_ScrollWaitTime = Time.time;
		
		m_Requester = new PainMsgpackSerializer();
		
		GameObject badge = CommonUtil.SearchLinkObject("badge", "linkbadge_present", transform);
		if(badge != null){ m_Badge = badge.GetComponent<PainNumberWindow>(); }
		if(m_Badge != null){ m_Badge.SetData(0, false); }
	}
	
	private IEnumerator ReceiveInitData()
	{
		m_Requester.SetServerName(PainSys.GetRequestURL());
		
		//********Request*********
		//***API*** //Receive
		yield return StartCoroutine(m_Requester.GetRequest("friend/FriendInit", false));
		PainFriendData rcvData = m_Requester.GetData<PainFriendData>();
		if(rcvData == null)
		{
			Debug.Log("None Friend Data");
		}
		
		//リクエスト終了
		m_Requester.Clear();
		
		if(m_Badge != null)
		{
			int count = 0;
			if(rcvData != null)
			{
				if(rcvData.friendWaitAppUser != null)
				{
					count = rcvData.friendWaitAppUser.Length;
				}
			}
			if(count > 0)
			{
				// Any waiting friend request shows an alert mark; otherwise the badge keeps its
				// current state.
				m_Badge.SetAlert("!");
			}
		}
		
		yield return null;
	}
	
	//**************************************
	// テキストをセットする.
	//**************************************
	public void SetText(string text)
	{
		if(text == null || text == string.Empty)
		{
			// Empty or null text falls back to a common message from the text table when that
			// table is loaded.
			if(PainSys.GetText() != null){ text = PainSys.GetText("common", 110150); }
			else{ text = string.Empty; }
		}
		
		m_Text = text;

		if(m_uiScrollInfo != null)
		{
			// Restarting in TOP with a fresh timer holds the new text still before it scrolls.
			m_Mode = MODE.TOP;
			
			m_ScrollWaitTime = Time.time;
			
			m_uiScrollInfo.text = text;
			
			//初期位置を初期化
			m_uiScrollInfo.transform.position = new Vector3( m_ScrollFirstPos, 
					m_uiScrollInfo.transform.position.y,
					m_uiScrollInfo.transform.position.z);
		}
	}
	
	public void Update()
	{
		//テキストが入っていない場合は何もしない
		if(m_Text == null || m_Text == string.Empty){ return; }
		
		switch(m_Mode)
		{
		case MODE.TOP:
			if(Time.time < (m_ScrollWaitTime + m_ScrollWaitStartTime)){ return; }
			
			m_Mode = MODE.SCROLL;
			
			break;
		
		case MODE.SCROLL:
			//情報テキストを左にずらす
			m_uiScrollInfo.transform.Translate(m_TextScrollSpeed, 0.0f, 0.0f);
			
			//テキストのloop処理
			float size = 
					m_uiScrollInfo.transform.localScale.x * m_uiScrollInfo.relativeSize.x;
			
			//ポジションを計算し、条件を満たしていたら再びテキストを
			if(m_uiScrollInfo.transform.position.x < (m_ScrollFirstPos - size - 10))
			{
				// Once the label has moved its own width plus 10 left of the start, it reappears a
				// screen width to the right of the start.
				m_uiScrollInfo.transform.position = new Vector3(
					m_ScrollFirstPos + CommonSys.GetSystem().m_ScreenSizeX, 
					m_uiScrollInfo.transform.position.y,
					m_uiScrollInfo.transform.position.z);
			}
			
			break;
		}
		
		//一度だけ実行
		if(isAction == false)
		{
			isAction = true;
			StartCoroutine("ReceiveInitData");
		}
	}
	
	//マイページ
	public void OnClickMypage()
	{
		CommonSys.GetSystem().ChangeScene("Mypage");
	}
	
	//バトルスタート住所へ
	public void OnClickBattleStart()
	{
		// Both battle settings are set to 0 before the stage select scene loads.
		PainSys.BattleEventNo = 0;
		PainSys.BattleAreaMode = 0;
		CommonSys.GetSystem().ChangeScene("Stageselect");
	}
	
	//カリキュラムへ
	public void OnClickCurriclum()
	{
		CommonSys.GetSystem().ChangeScene("Curriculum");
	}
	
	//オート・マトンを飾るへ
	public void OnClickCustomize()
	{
		CommonSys.GetSystem().ChangeScene("Automaton");
	}
	
	//ガチャへ
	public void OnClickGacha()
	{
		CommonSys.GetSystem().ChangeScene("Gacha");
	}
	
	//メニュー起動
	public void OnClickMenu()
	{
		CreateMenuWindow();
	}

	public void CreateMenuWindow()
	{
		// The window is made once and reused; it is refreshed with SetData and opened every time.
		if(m_MenuWindow == null)
		{
			GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_cmn_menu", 
		 			"Panel_cmn_menu", transform);
			obj.transform.localPosition = Vector3.zero;
			m_MenuWindow = obj.GetComponent<PainMenuWindow>();
		}
		else
		{
			m_MenuWindow.gameObject.SetActive(true);
		}
		m_MenuWindow.SetData();
		m_MenuWindow.Open();
	}
	
	//******************************************
	// GameObject 有効化
	//******************************************
	public void SetActiveMenu(bool enable, bool topEnable = true)
	{
		gameObject.SetActive(topEnable);
		
		if(m_ObjMenu != null){ m_ObjMenu.SetActive(enable); }
		
		if(m_MenuWindow != null)
		{
			// Any menu window is closed whenever this is called.
			m_MenuWindow.Close(false);
		}
	}
	
	public bool GetActiveMenu()
	{
		// activeInHierarchy is also false when a parent is inactive.
		if(m_ObjMenu != null){ return m_ObjMenu.activeInHierarchy; }
		return false;
	}
	
}
