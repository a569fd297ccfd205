/*
 * Shows HTML in a native web view over a GUI window, loading either a URL or raw HTML through
 * cmnWebMediator. SetUrl or SetData stores the content and its type and loads it. A coroutine then
 * waits for the window's opening animation before sizing and showing the view. While the view is
 * visible, Update drains queued messages, and a "/scene" message with a name hides the view and
 * changes scene.
 */
using UnityEngine;
using System.Collections;

//-----------------------------------------------
// PainAndroid用 WEBVIEW連携
//-----------------------------------------------
public class PainHtmlWindow : WindowBaseUI
{



	cmnWebMediator.TYPE m_Type;
	public Rect m_HtmlRect = new Rect(0, 0, 0, 0);
	public bool m_MarginEnable = true;							// 表示する矩形を GUI / WebView で合わせるフラグ

	/// <summary>
	/// Set by ActivateWebView and cleared by DeactivateWebView, so closing during the opening
	/// animation stops the pending coroutine from showing the view.
	/// </summary>
	private bool m_ActivateEnable = false;

	private string m_Url = "index.html";
	private string m_Data = "<H1>PainHTMLWindow</H1>";

	// Awake
	public override void Awake()
	{
		base.Awake();
		Create();
	}

	public static PainHtmlWindow Instantiate()
	{
		PainHtmlWindow win; 

		GameObject go = new GameObject();
		win = go.AddComponent<PainHtmlWindow>();
		go.name = "PainHtmlWindow";
		return win;
	}

	// 生成
	public void Create()
	{
		cmnWebMediator.Install();
		
		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, gameObject, "OnClickClose");
	}

	// 表示データ セット
	public void SetData(string data){
		m_Data = data;
		m_Type = cmnWebMediator.TYPE.DATA;
		ActivateWebView();
	}

	// 表示ファイル セット
	public void SetUrl(string url){
		m_Url = url;
		if(m_Url.IndexOf("?") < 0){
			// Appends the current Unix time as a query, so each call with page.html gives a
			// distinct URL; URLs that already have a query are left unchanged.
			m_Url += "?" + CommonUtil.getNowUnixTime().ToString();
		}
		m_Type = cmnWebMediator.TYPE.URL;
		ActivateWebView();
	}
	
	// Update
	public void Update() {
		if(cmnWebMediator.IsVisible()){
			ProcessMessages();
		}
	}

	// 出現
	private void ActivateWebView(){
		if(m_Type == cmnWebMediator.TYPE.URL){
			cmnWebMediator.LoadUrl(m_Url);
		}else if(m_Type == cmnWebMediator.TYPE.DATA){
			cmnWebMediator.LoadData(m_Data);
		}else{
			return;
		}
		m_ActivateEnable = true;
		CommonSys.GetSystem().StartCoroutine(yieldActivateWebView());
	}

	// 出現Coroutine
	private IEnumerator yieldActivateWebView(){
		// Waits until the window's start animation finishes before the web view is shown.
		while(CheckStartAnimation()){
			yield return (0);
		}
		if(!m_ActivateEnable){
			yield break;
		}
		
		
		// 実画面サイズを取得して表示用の矩形を割り出す。
		
		if(m_MarginEnable){
			Vector3 size = GetScale();
			// Half the gap between the scaled GUI size and the reference screen size is the offset
			// on each side. Margins are then converted from GUI units to pixels through
			// Screen.width / size.x.
			float sizeX = (size.x - CommonSys.GetSystem().m_ScreenSizeX) * 0.5f;
			float sizeY = (size.y - CommonSys.GetSystem().m_ScreenSizeY) * 0.5f;
			
			cmnWebMediator.SetMargin(	(int)((m_HtmlRect.xMin + sizeX) * ((float)Screen.width	/ size.x)),
									(int)((m_HtmlRect.yMin + sizeY) * ((float)Screen.height	/ size.y)),
									(int)((m_HtmlRect.width + sizeX) * ((float)Screen.width / size.x)),
									(int)((m_HtmlRect.height + sizeY) * ((float)Screen.height / size.y)));
		}else{
			cmnWebMediator.SetSize(CalcRect());
		}

		cmnWebMediator.Show();

	}
	
	// 消去
	private void DeactivateWebView(){
		m_ActivateEnable = false;
		cmnWebMediator.CloseUrl();
	}



	// 受信
	private void ProcessMessages(){
		// Reads every queued message in one frame, stopping when PollMessage returns null.
		while(true){
			cmnWebMediator.Message message = cmnWebMediator.PollMessage();
			if (message == null)
				break;
			
			if(message.path == "/scene"){
				if(message.args.ContainsKey("name")){
					DeactivateWebView();
					string sceneName = message.args["name"] as string;
					StartCoroutine(JumpScene(sceneName));

					Debug.Log("sceneName : " + sceneName);
				}
			}else if(message.path == "/close"){
			}
		}
	}



	// 矩形を算出
	private Rect CalcRect(){
		// An all-zero rect means full screen. The screen size is written back into m_HtmlRect, so
		// later calls reuse it.
		if(m_HtmlRect.x == 0f && m_HtmlRect.y == 0f && m_HtmlRect.width == 0f && m_HtmlRect.height == 0f){
			m_HtmlRect.width = Screen.width;
			m_HtmlRect.height = Screen.height;
		}
		return m_HtmlRect;
	}
	
	// シーンを移動
	private IEnumerator JumpScene(string name, int param = 0)
	{
		// Waits one frame before changing scene.
		yield return (1);

		CommonSys.GetSystem().ChangeScene(name, param);
	}

	// 閉じる
	private int OnClickClose(GameObject obj) { 
		Close(false); 
		DeactivateWebView();
		return 0; 
	}

	// GUIのグリット比率を取得
	public Vector3 GetScale(){
		Vector3 scale = Vector3.one;
		
		// 実際の画面サイズ
		float sizeX = 640.0f;
		float sizeY = 960.0f;
		if(CommonSys.GetSystem() != null){
			sizeX = CommonSys.GetSystem().m_ScreenSizeX;
			sizeY = CommonSys.GetSystem().m_ScreenSizeY;
		}
		
		// スケールを取得 画面は640x960縮尺を基準とする
		float rateX = sizeX / Screen.width;
		float rateY = sizeY / Screen.height;
		
		// 大きい方に合わせる = ハミ出る
		if(rateY > rateX){
			scale  = new Vector3(sizeX * (sizeY / Screen.height) * ((float)Screen.width / sizeX), sizeY,  1.0f);
		}else{
			float rate = rateX * Screen.height;
			float rate2	 = rate / sizeY;
			
			scale = new Vector3(sizeX * (sizeY / Screen.height) * ((float)Screen.width / sizeX) * rate2, sizeY * rate2,  1.0f);
		}

		return scale;
	}
}
