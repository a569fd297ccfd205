/*
 * Runs the pop-up main menu: buttons that switch scenes, open the option, transfer code and web
 * panels, and two badges for friend requests and cleared curriculum tasks. Create, called from
 * Awake, wires the close button, finds the panel and starts ReceiveInitData. ReceiveInitData reads
 * the friend list and then posts the device token to mypage/Init; if that fails, the game returns
 * to the Install scene. Sub-panels are made from prefabs once and reactivated afterwards.
 */
using UnityEngine;
using System.Collections;

public class PainMenuWindow : WindowBaseUI
{
	private PainMsgpackSerializer m_Requester	= null;

	private PainTransferCodeWindow m_TransferCodeWindow	= null;
	private PainOption m_OptionWindow = null;
	
	private PainNumberWindow m_Badge = null; //フレンド設定のお知らせ用
	private PainNumberWindow m_uiCurriculumBadgeWindow = null;
	
	private bool isAction = false;
	
	/// <summary>
	/// Static, so one web panel is shared by every menu window.
	/// </summary>
	public static PainHtmlWindow g_HtmlWindow			= null;

	private GameObject m_MenuPanel = null;
	
	public override void Awake(){
		base.Awake();
		
		Create();
	}
	
	//Menu
	public void Create()
	{
		m_Requester = new PainMsgpackSerializer();
		
		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, this.gameObject, "OnClickClose");

		m_MenuPanel = CommonUtil.SearchGroupChild("obj_menupanel", transform, 0);
		
		GameObject badge = CommonUtil.SearchLinkObject("badge", "linkbadge_friend", transform);
		if(badge != null){ m_Badge = badge.GetComponent<PainNumberWindow>(); }
		if(m_Badge != null){ m_Badge.SetData(0, false); }
		
		badge = CommonUtil.SearchLinkObject("badge_curriculum", "linkbadge_curriculum", transform);
		if(badge != null){ m_uiCurriculumBadgeWindow = badge.GetComponent<PainNumberWindow>(); }
		if(m_uiCurriculumBadgeWindow != null){ m_uiCurriculumBadgeWindow.SetData(0, false); }
		
		// isAction keeps only one request running; ReceiveInitData clears it at the end.
		if(isAction == false)
		{
			isAction = true;
			StartCoroutine("ReceiveInitData");
		}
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
		
		painMyPage_SendData sendData = new painMyPage_SendData();
		// The push registration id is sent with the my-page request.
		sendData.deviceToken = NoticeManager.RegisterId;

		//リクエスト終了
		m_Requester.Clear();
		
		//***API*** //Receive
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
			// The friend badge shows the number of waiting requests, or zero when none were
			// received.
			m_Badge.SetData(count, false);
		}
		
		yield return StartCoroutine(m_Requester.PostRequest("mypage/Init", sendData, false));
			
		painMyPage_GetData myPageData = m_Requester.GetData<painMyPage_GetData>();
		
		//動作に必要な初期データなのですべてのデータを受けっとているかをチェックする
		if(myPageData == null || myPageData.rslt != 1)
		{
			bool loop = true;
			
			// Waits one frame, changes scene, then yields forever so nothing below runs with
			// missing data.
			yield return 1;
			
			//情報の取得が失敗したら、準備画面に戻す
			CommonSys.GetSystem().ChangeScene("Install", null, false);
			
			while(loop)
			{
				yield return 0;
			}
		}

		//リクエスト終了
		m_Requester.Clear();
		
		//カリキュラム
		if(m_uiCurriculumBadgeWindow != null)
		{
			int count = 0;
			if(myPageData != null)
			{
				// The curriculum badge shows the count of cleared tasks.
				count = myPageData.clearTaskNum;
				Debug.Log( "count:" + count );
			}
			m_uiCurriculumBadgeWindow.SetData(count, false);
		}
		
		isAction = false;

		yield return null;
	}
	
	//メニューWindowを初期化
	public void SetData()
	{

	}
	
	//閉じる
	public void OnClickClose()
	{
		// Close runs only after the close animation's length has passed, so the animation plays
		// out first.
		StartCoroutine(yieldOnClickClose());
		
		m_MenuPanel.animation.Play("menu_popclose");
	}
	IEnumerator yieldOnClickClose()
	{
		yield return new WaitForSeconds(m_MenuPanel.animation["menu_popclose"].length);
		Close(false);
	}
	
	//ショップシーンに行く
	public void OnClickShop()
	{
		CommonSys.GetSystem().ChangeScene("Shop");
	}
	
	//所持アイテム一覧シーンに行く
	public void OnClickItemList()
	{
		CommonSys.GetSystem().ChangeScene("Itemlist");
	}
	
	//フレンドシーンに行く
	public void OnClickFriend()
	{
		CommonSys.GetSystem().ChangeScene("Friend");
	}
	
	//カリキュラムシーンに行く
	public void OnClickCurriculum()
	{
		CommonSys.GetSystem().ChangeScene("Curriculum");
	}
	
	//ニュース表示
	public void OnClickNews()
	{
		ShowHtml(PainSys.GetInfoURL());
	}
	
	//プレゼントボックスに行く
	public void OnClickMail()
	{
		CommonSys.GetSystem().ChangeScene("Presentbox");
	}

	
	//オプション
	public void OnClickOption()
	{
		//ノーマルのオプションスクリプトを追加
		if(m_OptionWindow == null)
		{
			GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_option", 
		 			"Panel_option", transform.parent);
		 	
		 	// The option panel is made as a sibling of this menu and gets a PainOption added if
		 	// the prefab lacks one.
		 	m_OptionWindow = obj.GetComponent<PainOption>();
			if(m_OptionWindow == null){ m_OptionWindow = obj.AddComponent<PainOption>(); }
			
		}
		else
		{
			m_OptionWindow.gameObject.SetActive(true);
		}
		m_OptionWindow.Open();
		
		// Plays the pop-up animation unless an animation is already playing.
		if(!m_MenuPanel.animation.isPlaying)
		{
			m_MenuPanel.animation.Play("menu_popup");
		}
	}

	
	//データべでく
	public void OnClickPictureBook()
	{
		CommonSys.GetSystem().ChangeScene("PictureBook");
	}
	
	//データ引っ越し
	public void OnClickShift()
	{
		StartCoroutine(yieldOnClickShift());
	}
	
	//データ引っ越し
	private IEnumerator yieldOnClickShift()
	{
		
		m_Requester.SetServerName(PainSys.GetRequestURL());

		//********Request*********
		//***API*** //Receive
		yield return StartCoroutine(m_Requester.GetRequest("login/TransferCode", false));
		painTransferPublish_GetData getData = m_Requester.GetData<painTransferPublish_GetData>();
		// The transfer code window is shown only when the result is 1; the request is cleared
		// either way.
		if(getData != null && getData.rslt == 1)
		{
			if(m_TransferCodeWindow == null)
			{
				GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_transfer_code", 
			 			"Panel_transfer_code", transform.parent);
				m_TransferCodeWindow = obj.GetComponent<PainTransferCodeWindow>();
				if(m_TransferCodeWindow == null){ m_TransferCodeWindow = obj.AddComponent<PainTransferCodeWindow>(); }
			}
			else
			{
				m_TransferCodeWindow.gameObject.SetActive(true);
			}
			m_TransferCodeWindow.m_PopupEnable = true;
			m_TransferCodeWindow.SetData(getData.code);
			m_TransferCodeWindow.Open();
		}
		
		m_Requester.Clear();
	}
	
	
	//サポート
	public void OnClickSupport()
	{
		//サポート情報
		//機種名OSボージョン

		string url = "?UserID=" + WWW.EscapeURL(PainSys.GetFriendCode());

		//	ユーザー名
		url += "&Name=" + WWW.EscapeURL(PainSys.GetUserName());
		//	OSバージョン
		url += "&OS=" + WWW.EscapeURL(SystemInfo.operatingSystem);
		//	デバイス機種名
		url += "&DeviceModel=" + WWW.EscapeURL(SystemInfo.deviceModel.ToString());

		// Each value is URL-escaped before it is appended as a query parameter to the support URL,
		// which Application.OpenURL hands to the device.
		Application.OpenURL(PainSys.GetSupportURL() + url);
	}
	
	//法律
	public void OnClickLaw()
	{
		ShowHtml(PainSys.GetLawURL());
	}
	
	//外部リンク起動
	public void ShowHtml(string urlData)
	{
		// Unity's == reports a destroyed object as null, so a lost panel is looked up again; a
		// panel already in the scene is reused before a new one is made from the prefab.
		if(g_HtmlWindow == null)
		{
			string path = "Panel_cmn_dialogue_web";

			GameObject prefub = CommonUtil.SearchGroupChild(path, CommonSys.GetSystem().GetSceneTransform(), 0);
			
			if(prefub == null)
			{
				prefub = CommonUtil.InstantiatePrefub("Prefabs/common/" + path, 
		 			path, CommonSys.GetSystem().GetSceneTransform());
			}
			
			g_HtmlWindow = prefub.GetComponent<PainHtmlWindow>();
		}
		else
		{
			g_HtmlWindow.gameObject.SetActive(true);
		}

		g_HtmlWindow.SetUrl(urlData);
		g_HtmlWindow.Open();
	}
}
