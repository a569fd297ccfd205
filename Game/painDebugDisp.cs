/*
 * Extends the debug overlay with a version line and the user ID, and offers a full-screen window
 * for entering a user ID. Start creates the window's background texture and reads the current ID.
 * SetServerUserWindow draws the window and, on OK, saves the ID and may change scene. Two
 * coroutines post requests through PainMsgpackSerializer, one to recover BP and one to add items.
 * SetChangeEnable and CheckDebugWindowMode expose the flags that gate the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/*-----------------------------------------------

painDebugDispクラス
デバッグ情報を表示するクラス

-----------------------------------------------*/
public class painDebugDisp : cmnDebugDisp {
	private Texture2D m_UserIDtexture;
	
	private bool m_ChangeEnable = false;		//UserID変更ウインドウを有効にするか
	private bool m_DebugWindowModeEnable = false;	//デバッグウィンドウ使用フラグ
	private int m_ServerMode = 0;				//サーバーURLの場所
	
	//----クリア関係----
	private bool mClearOKEnable = false;
	private bool mFinishTutorialEnable = false;

    private GUIStyle m_UserIDstyle = new GUIStyle();
	string m_UserID = "0";

	/*-----------------------------------------------
	初期化処理
	-----------------------------------------------*/
	override public void Start() {
		base.Start();
		
		m_UserIDtexture = new Texture2D(128, 128);
		m_UserID = PainSys.GetUserID();
	}
	/*-----------------------------------------------
	各データセット
	-----------------------------------------------*/
	override public string SetData() {
		string dispText = string.Empty;
		dispText += (":Version=1.11 Rev.0000\n");
		dispText += (base.SetData());
		dispText += (":UserID=" + PainSys.GetUserID());		//ユーザーID
		
		return dispText;
	}
	
	/*-----------------------------------------------
	メイン
	-----------------------------------------------*/
	override public void OnGUI() {
        // Style settings are refreshed every frame before the base overlay draws; the base OnGUI
        // then sets GUI.matrix to its own scale.
        m_UserIDstyle.font = GUI.skin.font;
        m_UserIDstyle.fontSize = 24;
        m_UserIDstyle.normal.textColor = new Color(1, 1, 1, 1);
		
		base.OnGUI();
	}
	/*-----------------------------------------------
	BPを復活させる
	-----------------------------------------------*/
	IEnumerator RecoverBP(){
		PainMsgpackSerializer requester = new PainMsgpackSerializer();		
		painItem_SendData sendData = new painItem_SendData();
		
		sendData.itemID = 10000001;
		
		requester.SetServerName(PainSys.GetRequestURL());
		// The serializer is cleared only after the posted request's coroutine has finished.
		yield return StartCoroutine(requester.PostRequest("item/RecoverBP", sendData));
		
		requester.Clear();
		yield break;
	}
	/*-----------------------------------------------
	アイテム追加
	-----------------------------------------------*/
	IEnumerator AddItem(int itemID, int num){
		PainMsgpackSerializer requester = new PainMsgpackSerializer();		
		painItem_AddItem sendData = new painItem_AddItem();
		
		sendData.itemID = itemID;
		sendData.num = num;
		// Level and present are always sent as 0; only the item ID and count vary.
		sendData.level = 0;
		sendData.present = 0;
		
		
		requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(requester.PostRequest("debug/AddItem", sendData));
		
		requester.Clear();
		yield break;
	}
	
	/*-----------------------------------------------
	クリア処理
	-----------------------------------------------*/
	override public void Clear() {
		mClearOKEnable = false;
		mFinishTutorialEnable = false;
	}
	
	//----------------------------------------------
	//	☆ UserID変更ウインドウを有効にする
	//----------------------------------------------
	public void SetChangeEnable(bool enb){
		// Enabling also turns on debug window mode; disabling leaves that mode as it was.
		m_ChangeEnable = enb;
		if(enb){
			m_DebugWindowModeEnable = true;
		}
	}
	
	//----------------------------------------------
	//	☆ UserID変更ウインドウを有効にしているか
	//----------------------------------------------
	public bool CheckDebugWindowMode() {
		return m_DebugWindowModeEnable;
	}
	

	/*-----------------------------------------------
	ID変更ウィンドウ
	-----------------------------------------------*/
	public void SetServerUserWindow() {
		// Fills the 128 by 128 texture with dark blue on every call, then uploads it with Apply so
		// it serves as the window's solid background.
		for (int y = 0; y < m_UserIDtexture.height; y++){
			for (int x = 0; x < m_UserIDtexture.width; x++){
				Color setColor = new Color(0.1f, 0.1f, 0.4f, 1.0f);
				
				m_UserIDtexture.SetPixel(x, y, setColor);
			}
		}
		m_UserIDtexture.Apply();
		m_UserIDstyle.normal.background = m_UserIDtexture;
		
		float scale = 1.5f;
		
		Vector3 sc = new Vector3(scale, scale, 1);
		// GUI is drawn at 1.5 scale, so screen sizes are divided by 1.5 to cover the whole screen.
		// The layout area spans 10% to 90% of the width and 10% to 95% of the height.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero,Quaternion.identity,sc);
        m_UserIDstyle.font = GUI.skin.font;
        m_UserIDstyle.fontSize = 24;
        m_UserIDstyle.normal.textColor = new Color(1, 1, 1, 1);
		GUI.skin.label.fontSize = 16;
		GUI.skin.textField.fontSize = 16;
		GUI.skin.button.fontSize = 16;
		
		// A very low depth draws this window above other OnGUI output.
		GUI.depth = -1000000;
		
		GUI.Box(new Rect(0, 0, Screen.width * (1/sc.x), Screen.height * (1/sc.y)), new GUIContent(string.Empty), m_UserIDstyle);
		GUILayout.BeginArea(new Rect(Screen.width * 0.10f * (1/sc.x), Screen.height * 0.10f * (1/sc.y), Screen.width * 0.8f * (1/sc.x), Screen.height * 0.85f * (1/sc.y)));
		GUILayout.Label("User ID : ", m_UserIDstyle);
		m_UserID = GUILayout.TextField(m_UserID, 32);

		GUILayout.FlexibleSpace();
		if(GUILayout.Button("O K")) {
			PainSys.SetUserID(m_UserID);
			PainSys.Save();

			// The scene changes to the active scene only when debug window mode is off, which
			// SetChangeEnable(true) turns on. Either way both flags are cleared.
			if(!m_DebugWindowModeEnable){
				CommonSys.GetSystem().ChangeScene(PainSys.GetActiveSceneName());
			}
			
			m_ChangeEnable = false;
			m_DebugWindowModeEnable = false;
		}
		GUILayout.EndArea();
	}

}
