/*
 * Runs the curriculum screen. Start launches Create, which first waits for the task/Init response,
 * then binds the three category pages, the page marks and the horizontal scroll panel, fills the
 * pages and ends with AfterStart. m_CurriculumData holds the latest server response and is
 * replaced by each reward claim, after which UpdateData refills all pages. The current category
 * m_Type follows drag snapping and the next and previous buttons, and it drives the page marks.
 */
using UnityEngine;
using System.Collections;

public class PainMainCurriculum : PainSys
{
	/// <summary>
	/// Width of one category page on the horizontal scroll; page n sits at fit position -n * 640.
	/// </summary>
	private const int FIT_POS = 640;

	private PainMsgpackSerializer	m_Requester;
	
	private UIDraggablePanel m_ScrollH;
	private painCurriculumData.CATEGORY m_Type = painCurriculumData.CATEGORY.DAILY;

	private	painCurriculum_GetData	m_CurriculumData = null;

	private PainCurriculumListWindow[]	m_CurriculumList;
	private UISprite[] m_PageMark;

    private CommonWindow	                _CommonWindow			= null;
    public	CommonWindow	                m_CommonWindow			{ get { return this._CommonWindow; } set { this._CommonWindow = value; } }

	public virtual void  Start()
	{
		BeforeStart();
		
		m_Requester = new PainMsgpackSerializer();

		//BGM設定
		CommonSys.PlayBGM( CommonResources.Load("Sounds/BGM/bgm01", typeof(AudioClip)) as AudioClip );

		SetActiveMenu(true, true);
		StartCoroutine(Create());
	}

	public IEnumerator Create()
	{
		//送受信データ取得
		yield	return	StartCoroutine(ReadServerData_init());

		// The pages are bound only after the request, so SetData and UpdateData must not run
		// before this point.
		m_CurriculumList = new PainCurriculumListWindow[3];
		{
			GameObject objTemp;
			objTemp = CommonUtil.SearchLinkObject("Panel_category00", "linkPanel_category00", transform);
			m_CurriculumList[0] = objTemp.GetComponent<PainCurriculumListWindow>();

			objTemp = CommonUtil.SearchLinkObject("Panel_category01", "linkPanel_category01", transform);
			m_CurriculumList[1] = objTemp.GetComponent<PainCurriculumListWindow>();

			objTemp = CommonUtil.SearchLinkObject("Panel_category02", "linkPanel_category02", transform);
			m_CurriculumList[2] = objTemp.GetComponent<PainCurriculumListWindow>();
			
			m_PageMark = new UISprite[3];
			objTemp = CommonUtil.SearchGroupChild("objSprite_ui_cmn_pgr_1", transform, 0);
			m_PageMark[0] = objTemp.GetComponent<UISprite>();
			objTemp = CommonUtil.SearchGroupChild("objSprite_ui_cmn_pgr_2", transform, 0);
			m_PageMark[1] = objTemp.GetComponent<UISprite>();
			objTemp = CommonUtil.SearchGroupChild("objSprite_ui_cmn_pgr_3", transform, 0);
			m_PageMark[2] = objTemp.GetComponent<UISprite>();
			
			objTemp = CommonUtil.SearchGroupChild("objScrollH", transform, 0);
			m_ScrollH = objTemp.GetComponent<UIDraggablePanel>();
			m_ScrollH.onDragFinished = OnDragUp;
		}
	
		SetData( painCurriculumData.CATEGORY.DAILY );
		
		yield	return	StartCoroutine(AfterStart());
	}

	public void	SetData( painCurriculumData.CATEGORY type )
	{
		m_Type = type;

		// Each page's badges show its neighbours' entry counts: with 5 entries in curriculumDatas,
		// 3 in curriculumDays and 2 in curriculumSpecials, the pages get 0/3, 5/2 and 3/0. A
		// missing response or info clears all three pages.
		int leftNum = 0;
		if (m_CurriculumData != null)
			if (m_CurriculumData.curriculumInfo != null)
				if (m_CurriculumData.curriculumInfo.curriculumDatas != null)
					leftNum = m_CurriculumData.curriculumInfo.curriculumDatas.Length;

		int rightNum = 0;
		if (m_CurriculumData != null)
			if (m_CurriculumData.curriculumInfo != null)
				if (m_CurriculumData.curriculumInfo.curriculumDays != null)
					rightNum = m_CurriculumData.curriculumInfo.curriculumDays.Length;

		int rightNum2 = 0;
		if (m_CurriculumData != null)
			if (m_CurriculumData.curriculumInfo != null)
				if (m_CurriculumData.curriculumInfo.curriculumSpecials != null)
					rightNum2 = m_CurriculumData.curriculumInfo.curriculumSpecials.Length;

		if (m_CurriculumData != null && m_CurriculumData.curriculumInfo != null)
		{
			m_CurriculumList[0].SetData( m_CurriculumData.curriculumInfo.curriculumDatas, 0, rightNum);
			m_CurriculumList[1].SetData( m_CurriculumData.curriculumInfo.curriculumDays, leftNum, rightNum2);
			m_CurriculumList[2].SetData( m_CurriculumData.curriculumInfo.curriculumSpecials, rightNum, 0);
		}
		else
		{
			m_CurriculumList[0].SetData( null, 0, 0);
			m_CurriculumList[1].SetData( null, 0, 0);
			m_CurriculumList[2].SetData( null, 0, 0);
		}

		// The page-mark index is the category's integer value minus one, the inverse of the
		// mapping in OnDragUp.
		SetPageMark( (int)m_Type - 1 );
	}

	public void	UpdateData()
	{
		m_CurriculumList[0].ReView();
		m_CurriculumList[1].ReView();
		m_CurriculumList[2].ReView();

		SetData( m_Type );
	}

	public void	SetPageMark( int no )
	{
		for ( int i = 0; i < m_PageMark.Length; i++ )
		{
			if ( i == no )
			{
				m_PageMark[i].spriteName = "ui_cmn_pgr_atv";
			}
			else
			{
				m_PageMark[i].spriteName = "ui_cmn_pgr_datv";
			}
		}
	}

	private void	OnDragUp()
	{
		m_Type = (painCurriculumData.CATEGORY)(GetGachaListNo() + 1);
		
		SetPageMark( (int)m_Type - 1 );
	}

	public	int	GetGachaListNo()
	{
		// The page index is the whole number of pages scrolled, plus one when the remainder passes
		// half a page, clamped to 0 through CATEGORY.MAX minus 2. For example, -960 gives 1 with
		// remainder 320 and stays 1, while -1000 gives 1 with remainder 360 and becomes 2.
		int		no = (int)(-(m_ScrollH.m_FitPos.x / FIT_POS));
		float	dis = -(m_ScrollH.m_FitPos.x % FIT_POS);

		if( no < 0 )
			return	0;
		else if( no >= ( (int)painCurriculumData.CATEGORY.MAX - 1 ) )
			return	((int)painCurriculumData.CATEGORY.MAX - 2);
		else if( dis > FIT_POS / 2 )
			return	no + 1;
		else
			return	no;
	}

	public	void	OnClickNext()
	{
		// The momentum is nudged before the fit position is set. DAILY moves to SPECIAL at -1280
		// and NORMAL to DAILY at -640, so the page order is NORMAL, DAILY, SPECIAL; on SPECIAL
		// only the nudge happens.
		m_ScrollH.currentMomentum = new Vector3( m_ScrollH.currentMomentum.x - 10 , m_ScrollH.currentMomentum.y , m_ScrollH.currentMomentum.z );

		if ( m_Type == painCurriculumData.CATEGORY.DAILY )
		{
			m_Type = painCurriculumData.CATEGORY.SPECIAL;
			m_ScrollH.m_FitPos.x = -(FIT_POS * 2);
		}
		else if ( m_Type == painCurriculumData.CATEGORY.NORMAL )
		{
			m_Type = painCurriculumData.CATEGORY.DAILY;
			m_ScrollH.m_FitPos.x = -(FIT_POS * 1);
		}
		else
		{
		}

		SetPageMark( (int)m_Type - 1 );
	}

	public	void	OnClickBefore()
	{
		// This mirrors OnClickNext: DAILY goes to NORMAL at 0 and SPECIAL to DAILY at -640, and on
		// NORMAL only the nudge happens.
		m_ScrollH.currentMomentum = new Vector3( m_ScrollH.currentMomentum.x + 10 , m_ScrollH.currentMomentum.y , m_ScrollH.currentMomentum.z );

		if ( m_Type == painCurriculumData.CATEGORY.DAILY )
		{
			m_Type = painCurriculumData.CATEGORY.NORMAL;
			m_ScrollH.m_FitPos.x = -(FIT_POS * 0);
		}
		else if ( m_Type == painCurriculumData.CATEGORY.SPECIAL )
		{
			m_Type = painCurriculumData.CATEGORY.DAILY;
			m_ScrollH.m_FitPos.x = -(FIT_POS * 1);
		}
		else
		{
		}

		SetPageMark( (int)m_Type - 1 );
	}
	
	public IEnumerator	ReadServerData_init()
	{
		m_Requester.SetServerName(PainSys.GetRequestURL());
		
		yield return StartCoroutine(m_Requester.GetRequest("task/Init", false));
		
		m_CurriculumData = m_Requester.GetData<painCurriculum_GetData>();
		
		// On a missing response or an rslt other than 1, the scene changes to my page after one
		// frame and the coroutine then yields forever, so a waiting caller such as Create never
		// resumes.
		if ( m_CurriculumData == null || m_CurriculumData.rslt != 1 )
		{
			bool loop = true;
			yield return 1;
			//エラーコードにより、マイページへ
			CommonSys.GetSystem().ChangeScene(SCENE_MYPAGE, null, false, false);
		
			while (loop)
				yield return 0;
		}

		m_Requester.Clear();
	}

	public IEnumerator	ReadServerData_GetReward( int ID )
	{
		m_Requester.SetServerName(PainSys.GetRequestURL());
		painCurriculumGetReward_SendData sendData = new painCurriculumGetReward_SendData();

		sendData.ID = ID;

		yield return StartCoroutine(m_Requester.PostRequest("task/ReceiveReward", sendData, false));
		
		// The reply replaces m_CurriculumData, so GetCurriculumData and the following UpdateData
		// see the state after the claim; failure is handled as in ReadServerData_init.
		m_CurriculumData = m_Requester.GetData<painCurriculum_GetData>();
		
		if ( m_CurriculumData == null || m_CurriculumData.rslt != 1 )
		{
			bool loop = true;
			yield return 1;
			//エラーコードにより、マイページへ
			CommonSys.GetSystem().ChangeScene(SCENE_MYPAGE, null, false, false);
			
			while (loop)
				yield return 0;
		}

		m_Requester.Clear();
	}

	public	painCurriculum_GetData	GetCurriculumData()
	{
		return	m_CurriculumData;
	}
}
