/*
 * Drives one GET and one POST through a single msgpackSerializer. Start creates the requester and
 * runs the init coroutine, and each OnClickTest call runs the click coroutine. Each coroutine sets
 * the server name, waits for its request coroutine to finish, reads the reply as a typed object,
 * logs its dump or an empty notice, and calls Clear on the shared requester.
 */
using UnityEngine;
using System.Collections;

public class HttpRequestTest : MonoBehaviour {
	// 嵸丠巕帠妶尃
	private msgpackSerializer m_Requester;

	public bool started;
	public int clickCount = 0;

	/*
	 * 弶婜壔
	 */
	public void Start () {
		Debug.Log("Start() start");
		// Set before the init request returns, so OnClickTest passes its guard from the first
		// frame; ReadServerData_init sets it again at its end.
		started = true;

		// 嵸丠巕帠妶尃惗惉
		m_Requester = new msgpackSerializer();

		// 弶婜屻僱僌恓楌偵憻棃偡傞僨乕僞
		StartCoroutine(ReadServerData_init());
		Debug.Log("Start() end");
	}

	/*
	 * 乽愖巘丒乿儃僞儞偐傜浹埆偝傟傞
	 */
	public void OnClickTest() {
		Debug.Log("onClickTest() start");
		if (started == false) {
			return;
		}
		Debug.Log("onClickTest() Coroutine start");
		StartCoroutine(ReadServerData_click());
		Debug.Log("onClickTest() Coroutine end");
	}

	public void Update () {
		if (started == false) {
			return;
		}
	}

	/// <summary>
	/// 弶婜壔丗坲嫀傪宨偄嬺擖偡傞
	/// </summary>
	public IEnumerator ReadServerData_init () {
		m_Requester.SetServerName(PainSys.GetBaseURL() + "/pain");
		m_Requester.AddRequestParam("gacha_pts", 1000);
		
		Debug.Log("ReadServerData_init Coroutine start");
		// Yielding the started coroutine suspends this one until the GET completes, so GetData
		// below reads this reply.
		yield return StartCoroutine(m_Requester.GetRequest("debug/HttpTestInit", false));
		Debug.Log("ReadServerData_init Coroutine end");
		
		// DictionaryType宆偵崌傢偣偰撉傒崬傒
		testInitData rcvData = m_Requester.GetData<testInitData>();
		if (rcvData != null) {
			Debug.Log("testInitData:\n"+rcvData.getDumpString());
		} else {
			Debug.Log("ReadServerData_init receive_data is empty.");
		}
		m_Requester.Clear();
		started = true;
	}

	/// <summary>
	/// 儅僢僩儎僒儅塰傪XX屄攏饉偡傞
	/// </summary>
	public IEnumerator ReadServerData_click() {
		m_Requester.SetServerName(PainSys.GetBaseURL() + "/pain");

		// 憲怣僨乕僞
		testClickSendData sendData = new testClickSendData();
		sendData.gachaId = 1;
		sendData.playNum = 2;

		Debug.Log("ReadServerData_click Coroutine start");
		yield return StartCoroutine(m_Requester.PostRequest("debug/HttpTestClick", sendData, false));
		Debug.Log("ReadServerData_click Coroutine end");

		// DictionaryType宆偵崌傢偣偰撉傒崬傒
		testClickReceiveData rcvData = m_Requester.GetData<testClickReceiveData>();

		if (rcvData != null) {
			string dumpStr = rcvData.getDumpString ();
			Debug.Log("testClickReceiveData:\n"+dumpStr);
		} else {
			Debug.Log("ReadServerData_click receive_data is empty.");
		}
		m_Requester.Clear();
	}
}
