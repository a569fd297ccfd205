/*
 * Runs the history scene. Start plays the background music and launches Create, which waits for
 * ReceiveInitData to fetch the ADV history from the server. It then hands the entries to the
 * PainADVList on the ScrollList child and finishes with AfterStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ionic.Zlib;

public class PainMainHistory : PainSys
{
	private PainADVList m_advlist;

	private PainHistoryElement[] receivedData = null;		// Obtained data by the server

	public void Start()
	{

		BeforeStart();

		CommonSys.PlayBGM ( CommonResources.Load("Sounds/BGM/bgm01", 
			typeof(AudioClip)) as AudioClip, 1f, 0f, true );

		SetActiveMenu(true, true);
		StartCoroutine(Create());
	}

	public IEnumerator	Create()
	{
		// Obtain the data from the server here.
		yield return StartCoroutine (ReceiveInitData ());

		//-- Popup Event list
    GameObject go = (CommonUtil.SearchGroupChild ("ScrollList", base.transform, 0) as GameObject);
		m_advlist = go.GetComponent<PainADVList> ();

		// Send it to edit the data here.
		m_advlist.SetData ( receivedData );

		yield return StartCoroutine (AfterStart());
	}

	public IEnumerator ReceiveInitData( )
	{
		PainMsgpackSerializer requester = new PainMsgpackSerializer();
		requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(requester.GetRequest("history/ADVHistory", false));

		var rcvData	= requester.GetData<PainHistoryData>();

		// On a missing or non-OK reply, the change to the my page scene is requested after one
		// frame. The coroutine then yields forever, so Create never reaches the list setup.
		if (rcvData == null || rcvData.rslt != (int)PAIN_ERR.RESULT.OK)
		{
			bool  loop = true;
			yield return 1;
			CommonSys.GetSystem().ChangeScene ( SCENE_MYPAGE, null, false, false );
			while (loop)
				yield return 0;
		}

		if (rcvData != null)
		{
			receivedData = rcvData.histories;
		}

		requester.Clear();
	}
}
