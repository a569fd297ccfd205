/*
 * Runs the top menu of the automaton screen. Each menu click sets the title sprite and its scale,
 * then opens the matching sub-window. A sub-window's prefab is instantiated under this window's
 * parent on first use and reactivated after that. Each one gets its data from m_Base, and then the
 * character position and control view are set. Locker, mix and sell first run a coroutine on
 * m_Base that waits for the server unit list before building the window. Awake must set m_Base
 * before Create, because Create searches under m_Base's UI actor transform.
 */
using UnityEngine;
using System.Collections;

public class PainAutomatonTopWindow : WindowBaseUI 
{
	
	/// <summary>
	/// When the search in Create succeeds, this is replaced by the title sprite found under the
	/// main system's UI actor.
	/// </summary>
	public UISprite m_uiTitle;
	private PainMainAutomaton m_Base;
	/// <summary>
	/// Each sub-window field stays null until its button is first clicked, and later clicks
	/// reactivate the same instance instead of instantiating the prefab again.
	/// </summary>
	public PainFormationWindow m_FormationWindow;
	public PainCustomWindow m_CustomWindow;
	public PainLockerWindow m_LockerWindow;
	public PainSellWindow m_SellWindow;
	public PainMixWindow m_MixWindow;
	
	public override void Awake()
	{
		base.Awake();
		
		m_Base = CommonSys.GetSystem() as PainMainAutomaton;
		
		Create();
	}
	
	public void Create()
	{
		GameObject groupObj = CommonUtil.SearchGroupChild("objSprite_pt_ui_frm_tlbar_txt", m_Base.GetUIActorTransform(), 0);
		if( groupObj != null )
		{
			m_uiTitle = groupObj.GetComponent<UISprite>();
		}
	}
	
	public void SetData()
	{
		ChangeTitle("ui_automaton_tlbar_txt");
		// Scale 76 is used for this title and the locker title, and the other sub-window titles
		// use 43.
		m_uiTitle.transform.localScale = new Vector3(76, 20, 1);
	}
	
	public void OnClickFormation()
	{
		Close(false);
		ChangeTitle("ui_frm_tlbar_txt");
		m_uiTitle.transform.localScale = new Vector3(43, 20, 1);

		if( m_FormationWindow == null )
		{
			GameObject formationWndObj = CommonUtil.InstantiatePrefub("Prefabs/Automaton/Panel_frm", "Panel_frm", transform.parent);
			m_FormationWindow = formationWndObj.GetComponent<PainFormationWindow>();
		}
		else
		{
			m_FormationWindow.gameObject.SetActive(true);
		}
		
		m_FormationWindow.SetData(m_Base.GetAutomatonData(), true);
		m_FormationWindow.Open();

		if (m_Base == null)
		{
			m_Base = (CommonSys.GetSystem()) as PainMainAutomaton;
		}
		
		m_Base.SetCharacterMove(PainMainAutomaton.EDIT_POS_CHARA_VIEW, 1.0f);
		m_Base.SetPlayerControlView(0);

		//チュートリアル
		if(PainSys.GetTutorialNo() == 300)
		{
			// Opening the formation window advances the tutorial through m_Base only at tutorial
			// step 300.
			m_Base.OnClickTutorial2();
		}
	}

	public void OnClickCustom()
	{
		Close(false);
		ChangeTitle("ui_cstm_tlbar_txt");
		m_uiTitle.transform.localScale = new Vector3(43, 20, 1);
		if( m_CustomWindow == null )
		{
			GameObject customWndObj = CommonUtil.InstantiatePrefub("Prefabs/Automaton/Panel_cstm", "Panel_cstm", transform.parent);
			m_CustomWindow = customWndObj.GetComponent<PainCustomWindow>();
		}
		else
		{
			m_CustomWindow.gameObject.SetActive(true);
		}
		
		// The custom window edits the units of the formation selected in formationInfo. The index
		// is used unchecked, so it must lie within formationDatas.
		int no = m_Base.GetAutomatonData().formationInfo.selectFormationIndex;
		m_CustomWindow.SetData( m_Base.GetAutomatonData().formationDatas[no].units , 0, null ); 
		m_CustomWindow.Open();
		
		m_Base.SetCharacterMove(PainMainAutomaton.EDIT_POS_CHARA_VIEW, 1.0f);
		m_Base.SetPlayerControlView(2);
	}
	
	public void OnClickLocker()
	{
		Close(false);
		// The coroutine is started on m_Base rather than on this window, after Close(false).
		m_Base.StartCoroutine(yieldOnClickLocker());
	}
	
	public IEnumerator yieldOnClickLocker()	{
		// Buttons stay locked and the connecting indicator stays shown until
		// ReadServerData_UnitList finishes. Only then does CreateLocker run, so the locker is
		// filled from the unit list just read, and after that the indicator and buttons are
		// released.
		m_Base.LockButton();
		m_Base.OpenConnecting();
		yield return m_Base.StartCoroutine(m_Base.ReadServerData_UnitList());
		CreateLocker();
		m_Base.CloseConnecting();
		m_Base.UnlockButton();
	}
	
	public void CreateLocker()
	{
		ChangeTitle("ui_locker_tlbar_txt");
		m_uiTitle.transform.localScale = new Vector3(76, 20, 1);
		if( m_LockerWindow == null )
		{
			GameObject LockerObj = CommonUtil.InstantiatePrefub("Prefabs/Automaton/Panel_locker", "Panel_locker", transform.parent);
			m_LockerWindow = LockerObj.GetComponent<PainLockerWindow>();
		}
		else
		{
			m_LockerWindow.gameObject.SetActive(true);
		}
		m_LockerWindow.SetData(m_Base.GetAllUnitData(false, 0), m_Base.GetAutomatonData().maxUnitNum);
		m_LockerWindow.Open();
		
		m_Base.SetCharacterMove(PainMainAutomaton.DEFAULT_POS_CHARA_OUT, 1.0f);
		m_Base.SetPlayerControlView(0);
	}
	
	public void OnClickMix()
	{
		Close(false);
		m_Base.StartCoroutine(yieldOnClickMix());
	}
	
	/// <summary>
	/// This is the same lock, read, build and release sequence as yieldOnClickLocker, ending in
	/// CreateMix.
	/// </summary>
	public IEnumerator yieldOnClickMix()	{
		m_Base.LockButton();
		m_Base.OpenConnecting();
		yield return m_Base.StartCoroutine(m_Base.ReadServerData_UnitList());
		CreateMix();
		m_Base.CloseConnecting();
		m_Base.UnlockButton();
	}
	
	public void CreateMix()
	{
		ChangeTitle("ui_composition_tlbar_txt");
		m_uiTitle.transform.localScale = new Vector3(43, 20, 1);
		if( m_MixWindow == null )
		{
			GameObject MixObj = CommonUtil.InstantiatePrefub("Prefabs/Automaton/Panel_composition", "Panel_composition", transform.parent);
			m_MixWindow = MixObj.GetComponent<PainMixWindow>();
		}
		else
		{
			m_MixWindow.gameObject.SetActive(true);
		}
		m_MixWindow.SetData(m_Base.GetAutomatonData().mixInfo, m_Base.GetAutomatonData().units, m_Base.GetAutomatonData().maxUnitNum, null);
		m_MixWindow.Open();
		
		m_Base.SetCharacterMove(PainMainAutomaton.DEFAULT_POS_CHARA_OUT, 1.0f);
		m_Base.SetPlayerControlView(0);
		
		//チュートリアル
		if(PainSys.GetTutorialNo() == 700)
		{
			// Tutorial step 700 is advanced only here, after the mix window has been opened.
			m_Base.OnClickTutorialForEnhance2();
		}
	}

	public void OnClickSell()
	{
		Close(false);
		m_Base.StartCoroutine(yieldOnClickSell());
	}
	
	/// <summary>
	/// This is the same lock, read, build and release sequence as yieldOnClickLocker, ending in
	/// CreateSell.
	/// </summary>
	public IEnumerator yieldOnClickSell()	{
		m_Base.LockButton();
		m_Base.OpenConnecting();
		yield return m_Base.StartCoroutine(m_Base.ReadServerData_UnitList());
		CreateSell();
		m_Base.CloseConnecting();
		m_Base.UnlockButton();
	}
	
	public void CreateSell()
	{
		ChangeTitle("ui_sell_tlbar_txt");
		m_uiTitle.transform.localScale = new Vector3(43, 20, 1);
		if( m_SellWindow == null )
		{
			GameObject SellObj = CommonUtil.InstantiatePrefub("Prefabs/Automaton/Panel_sell", "Panel_sell", transform.parent);
			m_SellWindow = SellObj.GetComponent<PainSellWindow>();
		}
		else
		{
			m_SellWindow.gameObject.SetActive(true);
		}
		
		m_SellWindow.SetData(m_Base.GetAllUnitData(true, 0),m_Base.GetAutomatonData().maxUnitNum);
		m_SellWindow.Open();
		
		m_Base.SetCharacterMove(PainMainAutomaton.DEFAULT_POS_CHARA_OUT, 1.0f);
		m_Base.SetPlayerControlView(0);
	}

	/// <summary>
	/// Passes new units and an index to the custom window. m_CustomWindow must already exist from
	/// OnClickCustom, or this throws.
	/// </summary>
	public void SetDataCustom(painUnitData[] units, int no)
	{
		m_CustomWindow.SetData( units , no, null ); 
	}

	private void ChangeTitle( string spriteName )
	{
		// When Create found no title sprite, the sprite name is left unchanged.
		if( m_uiTitle != null ) m_uiTitle.spriteName = spriteName;
	}

}
