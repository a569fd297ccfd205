/*
 * Fills one row of the curriculum list from a painCurriculumData entry and handles its claim
 * button. Awake finds the row's labels and sprites by child name and keeps the PainMainCurriculum
 * system as m_Base, so SetData only works after Awake. A claim runs a coroutine on m_Base that
 * locks the buttons, posts the reward request, shows the result and refreshes every page through
 * UpdateData.
 */
using UnityEngine;
using System.Collections;


public class PainCurriculumDataWindow : WindowBaseUI
{
	private GameObject m_objClearButton;

	private UILabel m_Text;
	private UILabel m_LimitText;
	private UILabel m_RewardText;
	private UILabel m_ResText;
	private UISprite m_Mark;	
	private UISprite m_BG;	

	private PainMainCurriculum	m_Base = null;
	private PainListScroll m_List = null;
	private painCurriculumData	m_CurriculumData;
	
	public override void  Awake()
	{
		base.Awake();

		m_Base = CommonSys.GetSystem() as PainMainCurriculum;
		Create();
	}
	
	public void Create()
	{
		GameObject objTemp;

		objTemp = CommonUtil.SearchGroupChild("Label_quest_info", transform, 0);
		m_Text = objTemp.GetComponent<UILabel>();

		objTemp = CommonUtil.SearchGroupChild("Label_limitday", transform, 0);
		m_LimitText = objTemp.GetComponent<UILabel>();

		objTemp = CommonUtil.SearchGroupChild("Labe_prize_name", transform, 0);
		m_RewardText = objTemp.GetComponent<UILabel>();

		objTemp = CommonUtil.SearchGroupChild("Labe_res", transform, 0);
		m_ResText = objTemp.GetComponent<UILabel>();

		objTemp = CommonUtil.SearchGroupChild("sprite_icn_clear", transform, 0);
		m_Mark = objTemp.GetComponent<UISprite>();

		objTemp = CommonUtil.SearchGroupChild("Background", transform, 0);
		m_BG = objTemp.GetComponent<UISprite>();
		
		m_objClearButton = CommonUtil.SearchGroupChild("Button_quest_finish", transform, 0);
	}
	
	public void SetData( painCurriculumData curriculumData )
	{
		m_CurriculumData = curriculumData;
		
		m_Text.text = m_CurriculumData.text;

		m_LimitText.text = m_CurriculumData.toDate;
		// Only the first reward is shown; with no rewards the label is hidden.
		if ( ( m_CurriculumData.rewards.Length > 0 ) )
		{
			m_RewardText.text = CommonUtil.StrFormat(PainSys.GetText("Curriculum", 280110), new string[]{m_CurriculumData.rewards[0].name, m_CurriculumData.rewards[0].num.ToString()});
			m_RewardText.gameObject.SetActive(true);
		}
		else
		{
			m_RewardText.gameObject.SetActive(false);
		}

		// clearType 2 means the reward was already taken: the remaining-count label is hidden, and
		// the clear button and the clear background are shown.
		if ( ( m_CurriculumData.clearType == 2 ) )
		{
			//報酬受け取っている
			if ( m_ResText != null )
			{
				m_ResText.gameObject.SetActive(false);
			}
			if ( m_Mark != null )
			{
			}
			if ( m_objClearButton != null )
			{
				m_objClearButton.SetActive( true );
			}
			m_BG.spriteName = "ui_curriculum_listbox_bg_clear";
		}
		else
		{
			//未受領なので、達成しているか確認
			if ( m_ResText != null )
			{
				// The remaining count is conditionNum minus clearCount, so 10 and 3 show 7; the
				// label appears only when conditionEnable is set.
				m_ResText.text = CommonUtil.StrFormat(PainSys.GetText("Curriculum", 280120), new string[]{(m_CurriculumData.conditionNum - m_CurriculumData.clearCount).ToString()});

				if ( ( curriculumData.conditionEnable == true ) )
				{
					m_ResText.gameObject.SetActive(true);
				}
				else
				{
					m_ResText.gameObject.SetActive(false);
				}
			}
			if ( m_Mark != null )
			{
				m_Mark.gameObject.SetActive(false);
			}
			if ( m_objClearButton != null )
			{
				m_objClearButton.SetActive( false );
			}
			m_BG.spriteName = "ui_curriculum_listbox_bg";
		}
	}

	public	void OnClickClear()
	{
		// Unity stops a coroutine when its object is deactivated, so starting it on m_Base keeps
		// the request independent of this row's active state.
		m_Base.StartCoroutine( yieldOnClickClear() );
	}

	public IEnumerator yieldOnClickClear()
	{
		//リクエスト中フラグを立てる
		m_Base.LockButton();
		
		//通信中アニメ表示
		m_Base.OpenConnecting();
		
		//クリア済みの受取リクエスト
		yield return m_Base.StartCoroutine( m_Base.ReadServerData_GetReward( m_CurriculumData.ID ) );
		
		//通信中アニメ終了
		m_Base.CloseConnecting();
		
		//リクエスト中フラグを解除
		m_Base.UnlockButton();
		
		// ReadServerData_GetReward never returns when the response is missing or its rslt is not
		// 1, so this point is reached only on success. The message uses the first reward of the
		// entry this row holds.
		if( m_Base.GetCurriculumData() != null )
		{
			switch( m_Base.GetCurriculumData().rslt )
			{
			case 1:
				string message = CommonUtil.StrFormat(PainSys.GetText("Curriculum", 280130), new string[]{m_CurriculumData.rewards[0].name, m_CurriculumData.rewards[0].num.ToString()});
				m_Base.m_CommonWindow = CommonUtil.CreateCommonWindow( m_Base.m_CommonWindow, 
				                                                      CommonSys.GetSystem().GetUIActorTransform(),
				                                                      message, 
				                                                      CommonWindow.BTN_TYPE.ONE);
				break;
			}
		}

		//表示更新
		m_Base.UpdateData();
	}
}
