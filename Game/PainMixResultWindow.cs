/*
 * Shows the outcome of a unit mix: before and after stats, an experience bar that runs through
 * every level gained, skill level changes, and any popups still pending before the window closes.
 * SetData fills the labels from the before data, works out stat deltas and how far the bar must
 * travel, and sets the state to UNIT_LEVEL_UP. Update then moves the bar each frame; on each wrap
 * it plays a pooled level-up effect and steps the after labels, and at the end calls OpenResult to
 * write exact values and start any skill-up effect or support skill popup. The close and continue
 * buttons each do the first pending step per click: skip the bar, show the parts-cost popup, show
 * the task popup, then invoke the callback or Close. The three popups share one lazily created
 * panel and rewire its OK button each time.
 */
using System;
using System.Collections;

public class PainMixResultWindow : WindowBaseUI
{
	//===========================================================================
	// 定数
	//===========================================================================
	private const int PLAY_SE_NO_LEVEL_UP = 42;		//バランサーレベルアップ生成時の音
	/// <summary>
	/// SetData divides the bar distance by this, so the bar covers its whole run in roughly this
	/// many Update frames. For example, an end of 2.25 gives a step of 0.0225 per frame.
	/// </summary>
	private const int CONST_TIME = 100;		//カウント時間
	//===========================================================================
	// 変数

	public UILabel m_uiName            = null;

	/// <summary>
	/// The Bef/Aft labels live under objStatus_levelup and are shown only when the unit level
	/// changed. Create looks them up by child name and overwrites anything assigned in the
	/// inspector.
	/// </summary>
	public UILabel m_uiLevelUpBef      = null;
	public UILabel m_uiAttackBef       = null;
	public UILabel m_uiDefenseBef      = null;
	public UILabel m_uiHpBef           = null;
	public UILabel m_uiMagAttackBef    = null;
	public UILabel m_uiMagDefenseBef   = null;
	public UILabel m_uiHitBef          = null;
	public UILabel m_uiAvoidBef        = null;

	public UILabel m_uiLevelUpAft      = null;
	public UILabel m_uiAttackAft       = null;
	public UILabel m_uiDefenseAft      = null;
	public UILabel m_uiHpAft           = null;
	public UILabel m_uiMagAttackAft    = null;
	public UILabel m_uiMagDefenseAft   = null;
	public UILabel m_uiHitAft          = null;
	public UILabel m_uiAvoidAft        = null;

	public UILabel m_uiSpecialSkillName     = null;
	public UILabel m_uiSpecialSkillLevelBef = null;
	public UILabel m_uiSpecialSkillLevelAft = null;

	public UILabel m_uiSubSkillName     = null;
	public UILabel m_uiSubSkillLvSymbol = null;
	public UILabel m_uiSubSkillLevelBef = null;
	/// <summary>
	/// Create hides the arrow and after labels of the sub skill level row.
	/// SkillLevelUpAnimationPlay shows them again once the sub skill effect starts.
	/// </summary>
	public UILabel m_uiSubSkillLevelArrow = null;
	public UILabel m_uiSubSkillLevelAft = null;

	public UILabel m_uiPassiveSkillName     = null;
	public UILabel m_uiPassiveSkillLevelBef = null;
	public UILabel m_uiPassiveSkillLevelAft = null;

	/// <summary>
	/// The Not labels live under objStatus_nothing and show a single value per stat when the level
	/// is unchanged. SetData writes the before values into them, and OpenResult replaces those with
	/// the after values.
	/// </summary>
	public UILabel m_uiLevelUpNot           = null;
	public UILabel m_uiAttackNot            = null;
	public UILabel m_uiDefenseNot           = null;
	public UILabel m_uiHpNot                = null;
	public UILabel m_uiMagAttackNot         = null;
	public UILabel m_uiMagDefenseNot        = null;
	public UILabel m_uiHitNot               = null;
	public UILabel m_uiAvoidNot             = null;
	public UILabel m_uiSpecialSkillLevelNot = null;
	
	public UILabel m_uiSubSkillLevelNotBef   = null;
	public UILabel m_uiSubSkillLevelNotArrow = null;

	public UILabel m_uiSubSkillLevelNotAft   = null;
	public UILabel m_uiPassiveSkillLevelNot  = null;

	/// <summary>
	/// SetData fills the icon from the after data, not the before data.
	/// </summary>
	public painThumbiconWindow	m_Icon = null;

	/// <summary>
	/// Pool of level-up effect animations. LevelUpAnimationPlay fills empty slots lazily with new
	/// Panel_levelup instances and replays idle ones. CheckLevelUpAnimationPlay scans the pool to
	/// hold back the skill-up effect while any of them plays.
	/// </summary>
	public UnityEngine.Animation[] m_objPopupLevelUpAnim = new UnityEngine.Animation[7];

	/// <summary>
	/// SetData activates exactly one of these two groups, depending on whether the unit level
	/// changed.
	/// </summary>
	public UnityEngine.GameObject m_objLevelUp      = null;
	public UnityEngine.GameObject m_objNothing      = null;
	/// <summary>
	/// Replaced with a fresh Panel_skillup instance every time SkillLevelUpAnimationPlay gets past
	/// its check.
	/// </summary>
	public UnityEngine.GameObject m_objSkillLevelUp = null;

	/// <summary>
	/// sliderValue is the fraction of the current level, from 0 to 1. Update resets it to 0 each
	/// time it reaches 1.
	/// </summary>
	public UISlider	m_objLevelUpBar                 = null;

	public UnityEngine.Animation m_objSkillLevelUpAnim = null;
	/// <summary>
	/// One popup panel shared by UnlockPartsCostAnimationPlay, CompleteTaskPanel and
	/// GetSupportSkill; whichever is called last decides where its OK button goes.
	/// </summary>
	public UnityEngine.GameObject m_objUnlockPartsCost = null;

	/// <summary>
	/// Receives true from the continue path and false from the close path. When it is null,
	/// Close(false) is used instead.
	/// </summary>
	private System.Func<bool,bool>	m_CloseFunc = null;

	/// <summary>
	/// Set by SetData and read later by Update, SubCount, the button handlers and the popups, so
	/// SetData must run before any of them.
	/// </summary>
	private painUnitData m_SetDataAfter  = null;
	private painUnitData m_SetDataBefore = null;

	/// <summary>
	/// Update acts on UNIT_LEVEL_UP and SKILL_LEVEL_UP. The button handlers check UNIT_LEVEL_UP to
	/// skip the bar animation.
	/// </summary>
	private enum LevelUpState
	{
		NONE = 0,
		UNIT_LEVEL_UP,
		SKILL_LEVEL_UP,
		PARTS_COST_OPEN,
	}
	
	private LevelUpState m_LevelUpState = LevelUpState.NONE;

	/// <summary>
	/// Set by OpenResult when partsCostNum differs. UnlockPartsCostAnimationPlay clears it, so the
	/// popup is shown once.
	/// </summary>
	private bool  m_UnlockPartsCost;
	/// <summary>
	/// Taken from SetData and cleared by CompleteTaskPanel; while set, a click shows the task popup
	/// instead of closing.
	/// </summary>
	private bool  m_CompleteTask;
	private float m_ExpRatio;
	/// <summary>
	/// Target bar progress in level units: levels gained plus the fraction of the final level. For
	/// example, going from level 5 to 7 with 20 of 80 experience gives 2.25.
	/// </summary>
	private float m_ExpBarEnd;
	/// <summary>
	/// Amount added to the slider per frame, equal to m_ExpBarEnd / CONST_TIME.
	/// </summary>
	private float m_ExpBarVelocity;
	/// <summary>
	/// Number of times the bar has wrapped from 1 back to 0. m_ExpBarCount plus sliderValue is the
	/// progress shown so far, measured against m_ExpBarEnd.
	/// </summary>
	private float m_ExpBarCount;
	/// <summary>
	/// Argument handed to the close callback when a popup's OK button is pressed.
	/// </summary>
	private bool  m_CloseFlag = false;

	/// <summary>
	/// After value minus before value for each stat. These are set only when the level changed, and
	/// SubCount spreads them over the levels gained.
	/// </summary>
	private int m_Hpsub     =  0;
	private int m_Atksub    =  0;
	private int m_Defsub    =  0;
	private int m_MAtksub   =  0;
	private int m_MDefsub   =  0;
	private int m_Avdsub    =  0;
	private int m_Hitsub    =  0;
	/// <summary>
	/// Number of levels already shown on the after labels during the bar animation.
	/// </summary>
	private int m_LvCount   =  0;

	//===========================================================================
	// method

	/// <summary>
	/// パネル初期化前処理
	/// </summary>
	public override void Awake()
	{
		// The base setup runs first; Create then finds every widget so the label fields exist
		// before SetData is called.
		base.Awake();

		// 制御UI設定
		Create();
	}

	/// <summary>
	/// 制御UI設定
	/// </summary>
	public void Create()
	{
		// Widgets are found by child name under this transform. The skill detail and skill level
		// groups are optional and leave their fields null when absent. The objStatus_levelup and
		// objStatus_nothing groups and their stat labels are expected to exist.
		UnityEngine.GameObject obj		= null;
		UnityEngine.GameObject objGroup	= null;
		
		//名前
		obj = CommonUtil.SearchGroupChild( "objLabel_name", this.transform, 0 );
		m_uiName = obj.GetComponent<UILabel>();

		//スペシャルスキル
		objGroup = CommonUtil.SearchGroupChild( "objSkil_detail_box_1", this.transform, 0 );
		// The special, sub and passive skill boxes are looked up independently, so each may be
		// missing on its own.
		if( null != objGroup )
		{
			obj = CommonUtil.SearchGroupChild( "objLabel_superskillname", objGroup.transform, 0 );
			m_uiSpecialSkillName = obj.GetComponent<UILabel>();
		}

		//サブスキル
		objGroup = CommonUtil.SearchGroupChild( "objSkil_detail_box_2", this.transform, 0 );
		if( null != objGroup )
		{
			obj = CommonUtil.SearchGroupChild( "objLabel_subskillname", objGroup.transform, 0 );
			m_uiSubSkillName = obj.GetComponent<UILabel>();
			
			obj = CommonUtil.SearchGroupChild( "objtxt_skilllv", objGroup.transform, 0 );
			m_uiSubSkillLvSymbol = obj.GetComponent<UILabel>();
		}

		//パッシブスキル
		objGroup = CommonUtil.SearchGroupChild( "objSkil_detail_box_3", this.transform, 0 );
		if( null != objGroup )
		{
			obj = CommonUtil.SearchGroupChild( "objLabel_passiveskillname", objGroup.transform, 0 );
			m_uiPassiveSkillName = obj.GetComponent<UILabel>();
		}

		// 成長リザルト
		m_objLevelUp = CommonUtil.SearchGroupChild( "objStatus_levelup", this.transform, 0 );
		
		// レベルアップ前
		obj = CommonUtil.SearchGroupChild( "objLabel_level_before", m_objLevelUp.transform, 0 );
		m_uiLevelUpBef = obj.GetComponent<UILabel>();

		// レベルアップ後
		obj = CommonUtil.SearchGroupChild( "objLabel_level_after", m_objLevelUp.transform, 0 );
		m_uiLevelUpAft = obj.GetComponent<UILabel>();

		//HP
		obj = CommonUtil.SearchGroupChild( "objLabel_hp_before", m_objLevelUp.transform, 0 );
		m_uiHpBef = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_hp_after", m_objLevelUp.transform, 0 );
		m_uiHpAft = obj.GetComponent<UILabel>();
		//攻撃
		obj = CommonUtil.SearchGroupChild( "objLabel_atk_before", m_objLevelUp.transform, 0 );
		m_uiAttackBef = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_atk_after", m_objLevelUp.transform, 0 );
		m_uiAttackAft = obj.GetComponent<UILabel>();
		//防御
		obj = CommonUtil.SearchGroupChild( "objLabel_def_before", m_objLevelUp.transform, 0 );
		m_uiDefenseBef = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_def_after", m_objLevelUp.transform, 0 );
		m_uiDefenseAft = obj.GetComponent<UILabel>();
		//魔法攻撃
		obj = CommonUtil.SearchGroupChild( "objLabel_matk_before", m_objLevelUp.transform, 0 );
		m_uiMagAttackBef = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_matk_after", m_objLevelUp.transform, 0 );
		m_uiMagAttackAft = obj.GetComponent<UILabel>();
		//魔法防御
		obj = CommonUtil.SearchGroupChild( "objLabel_mdef_before", m_objLevelUp.transform, 0 );
		m_uiMagDefenseBef = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_mdef_after", m_objLevelUp.transform, 0 );
		m_uiMagDefenseAft = obj.GetComponent<UILabel>();
		//命中
		obj = CommonUtil.SearchGroupChild( "objLabel_hit_before", m_objLevelUp.transform, 0 );
		m_uiHitBef = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_hit_after", m_objLevelUp.transform, 0 );
		m_uiHitAft = obj.GetComponent<UILabel>();
		//回避
		obj = CommonUtil.SearchGroupChild( "objLabel_avd_before", m_objLevelUp.transform, 0 );
		m_uiAvoidBef = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_avd_after", m_objLevelUp.transform, 0 );
		m_uiAvoidAft = obj.GetComponent<UILabel>();

		//スペシャルスキルレベル
		objGroup = CommonUtil.SearchGroupChild( "objskilllv_1", m_objLevelUp.transform, 0 );
		if( null != objGroup )
		{
			obj = CommonUtil.SearchGroupChild( "objLabel_skilllv_before", objGroup.transform, 0 );
			m_uiSpecialSkillLevelBef = obj.GetComponent<UILabel>();

			obj = CommonUtil.SearchGroupChild( "objLabel_skilllv_after", objGroup.transform, 0 );
			m_uiSpecialSkillLevelAft = obj.GetComponent<UILabel>();
		}

		//サブスキルレベル
		objGroup = CommonUtil.SearchGroupChild( "objskilllv_2", m_objLevelUp.transform, 0 );
		if( null != objGroup )
		{
			obj = CommonUtil.SearchGroupChild( "objLabel_skilllv_before", objGroup.transform, 0 );
			m_uiSubSkillLevelBef = obj.GetComponent<UILabel>();

			obj = CommonUtil.SearchGroupChild( "objtxt_arrow", objGroup.transform, 0 );
			m_uiSubSkillLevelArrow = obj.GetComponent<UILabel>();
			// Hidden until a sub skill level-up is shown, so the level-up group first shows only
			// the old sub level.
			m_uiSubSkillLevelArrow.gameObject.SetActive(false);

			obj = CommonUtil.SearchGroupChild( "objLabel_skilllv_after", objGroup.transform, 0 );
			m_uiSubSkillLevelAft = obj.GetComponent<UILabel>();
			m_uiSubSkillLevelAft.gameObject.SetActive(false);
		}

		//パッシブスキルレベル
		objGroup = CommonUtil.SearchGroupChild( "objskilllv_3", m_objLevelUp.transform, 0 );
		if( null != objGroup )
		{
			obj = CommonUtil.SearchGroupChild( "objLabel_skilllv_before", objGroup.transform, 0 );
			m_uiPassiveSkillLevelBef = obj.GetComponent<UILabel>();

			obj = CommonUtil.SearchGroupChild( "objLabel_skilllv_after", objGroup.transform, 0 );
			m_uiPassiveSkillLevelAft = obj.GetComponent<UILabel>();
		}

		// 変わらないResult
		m_objNothing = CommonUtil.SearchGroupChild( "objStatus_nothing", this.transform, 0 );
		
		// レベル
		obj = CommonUtil.SearchGroupChild( "objLabel_level_before", m_objNothing.transform, 0 );
		m_uiLevelUpNot = obj.GetComponent<UILabel>();

		//HP
		obj = CommonUtil.SearchGroupChild( "objLabel_hp_before", m_objNothing.transform, 0 );
		m_uiHpNot = obj.GetComponent<UILabel>();
		//攻撃
		obj = CommonUtil.SearchGroupChild( "objLabel_atk_before", m_objNothing.transform, 0 );
		m_uiAttackNot = obj.GetComponent<UILabel>();
		//防御
		obj = CommonUtil.SearchGroupChild( "objLabel_def_before", m_objNothing.transform, 0 );
		m_uiDefenseNot = obj.GetComponent<UILabel>();
		//魔法攻撃
		obj = CommonUtil.SearchGroupChild( "objLabel_matk_before", m_objNothing.transform, 0 );
		m_uiMagAttackNot = obj.GetComponent<UILabel>();
		//魔法防御
		obj = CommonUtil.SearchGroupChild( "objLabel_mdef_before", m_objNothing.transform, 0 );
		m_uiMagDefenseNot = obj.GetComponent<UILabel>();
		//命中
		obj = CommonUtil.SearchGroupChild( "objLabel_hit_before", m_objNothing.transform, 0 );
		m_uiHitNot = obj.GetComponent<UILabel>();
		//回避
		obj = CommonUtil.SearchGroupChild( "objLabel_avd_before", m_objNothing.transform, 0 );
		m_uiAvoidNot = obj.GetComponent<UILabel>();

		//スペシャルスキルレベル
		objGroup = CommonUtil.SearchGroupChild( "objskilllv_1", m_objNothing.transform, 0 );
		if( null != objGroup )
		{
			obj = CommonUtil.SearchGroupChild( "objLabel_skilllv_before", objGroup.transform, 0 );
			m_uiSpecialSkillLevelNot = obj.GetComponent<UILabel>();
		}

		//サブスキルレベル
		objGroup = CommonUtil.SearchGroupChild( "objskilllv_2", m_objNothing.transform, 0 );
		if( null != objGroup )
		{
			obj = CommonUtil.SearchGroupChild( "objLabel_skilllv_before", objGroup.transform, 0 );
			m_uiSubSkillLevelNotBef = obj.GetComponent<UILabel>();
			
			obj = CommonUtil.SearchGroupChild( "objtxt_arrow", objGroup.transform, 0 );
			// In the nothing group the arrow and after labels are optional and stay null when
			// absent.
			if( null != obj )
			{
				m_uiSubSkillLevelNotArrow = obj.GetComponent<UILabel>();
				m_uiSubSkillLevelNotArrow.gameObject.SetActive(false);
			}
			
			obj = CommonUtil.SearchGroupChild( "objLabel_skilllv_after", objGroup.transform, 0 );
			if( null != obj )
			{
				m_uiSubSkillLevelNotAft = obj.GetComponent<UILabel>();
				m_uiSubSkillLevelNotAft.gameObject.SetActive(false);
			}
		}

		//パッシブスキルレベル
		objGroup = CommonUtil.SearchGroupChild( "objskilllv_3", m_objNothing.transform, 0 );
		if( null != objGroup )
		{
			obj = CommonUtil.SearchGroupChild( "objLabel_skilllv_before", objGroup.transform, 0 );
			m_uiPassiveSkillLevelNot = obj.GetComponent<UILabel>();
		}

		//パーツアイコン
		obj = CommonUtil.SearchLinkObject("Thumbicon", "linkThumbicon", this.transform );
		// The parts icon is reached through a link object rather than a plain child search.
		m_Icon = obj.GetComponent<painThumbiconWindow>();
	
		//レベルアップバー
		obj = CommonUtil.SearchGroupChild( "objProgress_Bar", this.transform, 0 );
		if( null != obj )
		{
			m_objLevelUpBar = obj.GetComponent<UISlider>();
		}

		//戻るボタン
		CommonUtil.SearchLinkButton( "Button_close", "linkButton_close", this.transform, this.gameObject, "OnClickClose" );
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// レベルアップ状態
		if( LevelUpState.UNIT_LEVEL_UP == m_LevelUpState ) {
			// アニメーション終了し、レベルアップ存在する場合
			if( m_objLevelUpBar.sliderValue < 1.0f ) {
				// The bar only moves when there is a positive distance to cover. Each frame adds
				// m_ExpBarVelocity until the slider reaches 1.
				if( m_ExpBarEnd > 0 ) {
					// バー増加
					m_objLevelUpBar.sliderValue += m_ExpBarVelocity;
				}
			// アニメーション終了し、レベルアップ存在しない場合
			} else {
				// Reaching 1 counts one whole level. The wrapping frame resets the slider without
				// adding to it, so count plus slider stays equal to the progress covered.
				m_ExpBarCount++;
				// バー初期化
				m_objLevelUpBar.sliderValue = 0;
				
				// レベルアップアニメーション再生
				LevelUpAnimationPlay();

				//レベルが変わった場合のみ
				if( null != m_SetDataAfter && 
				    m_SetDataBefore.level != m_SetDataAfter.level )
				{
					// Chained assignment that turns every after label green, marking values that
					// have started to change.
					m_uiLevelUpAft.color = (m_uiAvoidAft.color = (m_uiHitAft.color = (m_uiMagDefenseAft.color = (m_uiMagAttackAft.color = (m_uiDefenseAft.color = (m_uiAttackAft.color = (m_uiHpAft.color = UnityEngine.Color.green)))))));
					// The level text is the before level plus the levels shown so far. For
					// example, 5 becomes 6 on the first wrap and 7 on the second.
					m_LvCount++;

					//UIを更新
					m_uiLevelUpAft    .text = (m_SetDataBefore.level        + m_LvCount).ToString();
					// Each stat shows its interpolated value for the current m_LvCount; the last
					// level shows the exact after value.
					m_uiHpAft         .text = SubCount( m_Hpsub,     m_SetDataBefore.hp, m_SetDataAfter.hp     ).ToString();
					m_uiAttackAft     .text = SubCount( m_Atksub,    m_SetDataBefore.attack,    m_SetDataAfter.attack  ).ToString();
					m_uiDefenseAft    .text = SubCount( m_Defsub,    m_SetDataBefore.defense,    m_SetDataAfter.defense    ).ToString();
					m_uiMagAttackAft  .text = SubCount(m_MAtksub, m_SetDataBefore.magAttack, m_SetDataAfter.magAttack).ToString();
					m_uiMagDefenseAft .text = SubCount( m_MDefsub,   m_SetDataBefore.magDefense,   m_SetDataAfter.magDefense  ).ToString();
					m_uiHitAft        .text = SubCount( m_Hitsub,    m_SetDataBefore.hit,        m_SetDataAfter.hit        ).ToString();
					m_uiAvoidAft      .text = SubCount( m_Avdsub,    m_SetDataBefore.avoid,      m_SetDataAfter.avoid      ).ToString();

					// Plays the status-up clip on this window's own Animation component, separate
					// from the pooled popup effects.
					this.animation.Play( "UnitStatusUp" );		// ステータスアップアニメーション
				}
			}
			// レベルアップ終了判定
			if( m_ExpBarEnd < m_ExpBarCount + m_objLevelUpBar.sliderValue ) {
				m_LevelUpState		= LevelUpState.NONE;
				// OpenResult overwrites the interpolated labels with the exact after values and
				// handles skill and parts changes.
				OpenResult( m_SetDataBefore, m_SetDataAfter );
			}
		}

		// スキルレベル状態
		if( LevelUpState.SKILL_LEVEL_UP == m_LevelUpState ) {
			// スキルレベルアップアニメーション再生
			SkillLevelUpAnimationPlay();
		}
	}

	/// <summary>
	/// Interpolates one stat for the current m_LvCount. It returns the exact after value on the
	/// last level, so integer truncation never leaves the final value short.
	/// </summary>
	private int SubCount( int status, int initStatus, int afterStatus )
	{
		if( m_LvCount == m_SetDataAfter.level - m_SetDataBefore.level )
		{
			return afterStatus;
		}

		// Per-level step is the delta divided by the level count, truncated. For example, HP 100
		// to 131 over 2 levels shows 115 at level one (31/2 = 15) and 131 at level two.
		return ((int)(status / (m_SetDataAfter.level - m_SetDataBefore.level))) * m_LvCount + initStatus;
	}


	/// <summary>
	/// 表示設定
	/// </summary>
	/// <param name="unitDataBef">変化前データ</param>
	/// <param name="unitDataAft">変化後データ</param>
	public void SetData( painUnitData unitDataBef, painUnitData unitDataAft, bool isCompleteTask, System.Func<bool,bool> closeFunc )
	{
		// Stored for the final step of OnClickClose, OnClickContinue and the popup OK handlers.
		m_CloseFunc = closeFunc;

		// レベルアップを考慮した表示朝廷更新
		m_uiName.text			= unitDataBef.name;

		// Kept for the per-frame animation in Update and for the later button and popup handlers.
		m_SetDataBefore			= unitDataBef;
		m_SetDataAfter			= unitDataAft;

		m_CompleteTask			= isCompleteTask;
		
		// スペシャルスキル
		if( null != m_uiSpecialSkillName ) {
			m_uiSpecialSkillName.text			= unitDataBef.specialName;
		}

		// サポートスキル
		if( null != m_uiSubSkillName ) {
			// When the unit has no support skill name, a text-table entry is shown instead.
			m_uiSubSkillName.text				= ( ! string.IsNullOrEmpty( unitDataBef.subName ) ) ? unitDataBef.subName : PainSys.GetText( "Automaton", 130001 );
		}

		// パッシブスキル
		if( null != m_uiPassiveSkillName ) {
			m_uiPassiveSkillName.text			= unitDataBef.passiveName;
		}
		// パーツ(Icon)
		if( null != m_Icon ) {
			// The icon is built from the after data.
			m_Icon.SetData( new painIconData( unitDataAft) );
		}

		// レベルアップ(基本ステータス)
		if( null != unitDataAft &&
		    unitDataBef.level != unitDataAft.level) {
			m_objNothing.SetActive( false );
			// The before and after labels both start at the before values; Update raises the after
			// labels level by level.
			m_objLevelUp.SetActive( true );

			// レベル
			m_uiLevelUpAft.text = m_uiLevelUpBef.text								= unitDataBef.level.ToString();
			// HP
			m_uiHpAft.text = m_uiHpBef.text											= unitDataBef.hp.ToString();
			// 攻撃
			m_uiAttackAft.text = m_uiAttackBef.text									= unitDataBef.attack.ToString();
			// 防御
			m_uiDefenseAft.text = m_uiDefenseBef.text								= unitDataBef.defense.ToString();
			// 魔法攻撃
			m_uiMagAttackAft.text = m_uiMagAttackBef.text							= unitDataBef.magAttack.ToString();
			// 魔法防御
			m_uiMagDefenseAft.text = m_uiMagDefenseBef.text							= unitDataBef.magDefense.ToString();
			// 命中
			m_uiHitAft.text = m_uiHitBef.text										= unitDataBef.hit.ToString();
			// 回避
			m_uiAvoidAft.text = m_uiAvoidBef.text									= unitDataBef.avoid.ToString();
			
			
			// HP
			m_Hpsub     = unitDataAft.hp      - unitDataBef.hp;		
			// 攻撃
			m_Atksub    = unitDataAft.attack     - unitDataBef.attack;	
			// 防御
			m_Defsub    = unitDataAft.defense     - unitDataBef.defense;	
			// 魔法攻撃
			m_MAtksub   = unitDataAft.magAttack - unitDataBef.magAttack;
			// 魔法防御
			m_MDefsub   = unitDataAft.magDefense   - unitDataBef.magDefense;
			// 命中
			m_Hitsub    = unitDataAft.hit      - unitDataBef.hit;		
			// 回避
			m_Avdsub    = unitDataAft.avoid    - unitDataBef.avoid;		
			
			// サポートスキルのレベル
			if( null != m_uiSubSkillLevelBef ) {
				// A sub level of 0 shows an empty label instead of 0.
				m_uiSubSkillLevelBef.text									= ( 0 == unitDataBef.subLevel ) ? string.Empty : unitDataBef.subLevel.ToString();
			}

		}
		// (基本ステータス)
		else {
			// With the level unchanged, only the single-value group is shown, filled with the
			// before values until OpenResult updates them.
			m_objNothing.SetActive( true );
			m_objLevelUp.SetActive( false );

			// レベル
			m_uiLevelUpNot.text		= unitDataBef.level.ToString();
			// HP
			m_uiHpNot.text			= unitDataBef.hp.ToString();
			// 攻撃
			m_uiAttackNot.text		= unitDataBef.attack.ToString();
			// 防御
			m_uiDefenseNot.text		= unitDataBef.defense.ToString();
			// 魔法攻撃
			m_uiMagAttackNot.text	= unitDataBef.magAttack.ToString();
			// 魔法防御
			m_uiMagDefenseNot.text	= unitDataBef.magDefense.ToString();
			// 命中
			m_uiHitNot.text			= unitDataBef.hit.ToString();
			// 回避
			m_uiAvoidNot.text		= unitDataBef.avoid.ToString();

			// サポートスキルのレベル
			if( null != m_uiSubSkillLevelNotBef ) {
				// Same empty-for-zero rule as in the level-up group.
				m_uiSubSkillLevelNotBef.text = ( 0 < unitDataBef.subLevel ) ? unitDataBef.subLevel.ToString() : string.Empty;
			}
		}

		// サポートスキルのレベル
		if( 0 == unitDataBef.subLevel ) {
			// The Lv symbol hides when there is no sub level. OnClickCloseGetSkillPanel shows it
			// again once a support skill is gained.
			m_uiSubSkillLvSymbol.gameObject.SetActive( false );
		}

		// 経験値処理
		if( ((1 == unitDataAft.nextExp && 1 == unitDataBef.nextExp ) ||
		     (0 == unitDataAft.nextExp && 0 == unitDataBef.nextExp )) &&
		    unitDataAft.level == unitDataBef.level ) {
			// When both nextExp values are 1, or both are 0, and the level is unchanged, the bar
			// is pinned at 0.99 with an end of 0.99. The first Update moves it to 0.9999, which
			// already passes the end, so the result opens after one frame with no wrap or effect.
			m_objLevelUpBar.sliderValue = 0.99f;
			m_ExpBarEnd = 0.99f;
		}
		else {
			// The bar starts at the before fraction of its level. For example, 30 of 60 experience
			// gives 0.5.
			m_objLevelUpBar.sliderValue = (float)unitDataBef.presentExp / (float)unitDataBef.nextExp;
			// When the after nextExp is 0, the before fraction is used for the final level instead
			// of the after one.
			if( 0 == unitDataAft.nextExp ) {
				m_ExpBarEnd = ((float)unitDataAft.level - unitDataBef.level) + ((float)unitDataBef.presentExp / (float)unitDataBef.nextExp);
			}
			else {
				// Levels gained plus the after fraction. Going from 5 to 7 and ending at 20 of 80
				// gives 2 + 0.25 = 2.25.
				m_ExpBarEnd = ((float)unitDataAft.level - unitDataBef.level) + ((float)unitDataAft.presentExp / (float)unitDataAft.nextExp);
			}
			
			// A 0/0 experience ratio yields NaN, which is replaced by one full bar length.
			if( float.IsNaN( m_ExpBarEnd ) ) {
				m_ExpBarEnd = 1.0f;
			}
			
			// レベルがカンストしている場合 
			if( (m_SetDataBefore.level + m_ExpBarEnd - 1) > m_SetDataAfter.level )
			{
				// 安定化するまで繰り返し
				while( (m_SetDataBefore.level + m_ExpBarEnd - 1) > m_SetDataAfter.level )
				{
					// Caps the end below one level past the after level. With a before level of 5,
					// an after level of 7 and an end of 3.5, the check gives 7.5 > 7, so the end
					// becomes 3 - 0.01 = 2.99, and 6.99 stops the loop.
					int wkRatio = (int)(System.Math.Floor( m_ExpBarEnd ));
					m_ExpBarEnd = wkRatio - 0.01f;
				}
			}
		}

		// The step is sized so the run takes about CONST_TIME frames. Setting the state hands
		// control to Update.
		m_ExpBarVelocity	= m_ExpBarEnd / CONST_TIME;
		m_LevelUpState		= LevelUpState.UNIT_LEVEL_UP;
	}

	/// <summary>
	/// 表示設定
	/// </summary>
	/// <param name="unitDataBef">変化前データ</param>
	/// <param name="unitDataAft">変化後データ</param>
	public void OpenResult( painUnitData unitDataBef, painUnitData unitDataAft )
	{
		// レベルアップ(基本ステータス)
		if( null != unitDataAft &&
		    unitDataBef.level != unitDataAft.level ) {
			// レベル
			m_uiLevelUpAft.text		= unitDataAft.level.ToString();
			// HP
			m_uiHpAft.text			= unitDataAft.hp.ToString();
			// 攻撃
			m_uiAttackAft.text		= unitDataAft.attack.ToString();
			// 防御
			m_uiDefenseAft.text		= unitDataAft.defense.ToString();
			// 魔法攻撃
			m_uiMagAttackAft.text	= unitDataAft.magAttack.ToString();
			// 魔法防御
			m_uiMagDefenseAft.text	= unitDataAft.magDefense.ToString();
			// 命中
			m_uiHitAft.text			= unitDataAft.hit.ToString();
			// 回避
			m_uiAvoidAft.text		= unitDataAft.avoid.ToString();
		}
		// (基本ステータス)
		else {
			// With the level unchanged, the after values replace the before values SetData wrote
			// into the single-value labels.
			m_uiLevelUpNot.text		= unitDataAft.level.ToString();
			m_uiHpNot.text			= unitDataAft.hp.ToString();
			m_uiAttackNot.text		= unitDataAft.attack.ToString();
			m_uiDefenseNot.text		= unitDataAft.defense.ToString();
			m_uiMagAttackNot.text	= unitDataAft.magAttack.ToString();
			m_uiMagDefenseNot.text	= unitDataAft.magDefense.ToString();
			m_uiHitNot.text			= unitDataAft.hit.ToString();
			m_uiAvoidNot.text		= unitDataAft.avoid.ToString();
		}

		//見た目のレベルが変わっていた場合(スキルのみ!!)
		if( unitDataBef.passiveLevel != unitDataAft.passiveLevel || 
		    unitDataBef.specialLevel != unitDataAft.specialLevel ||
		    unitDataBef.subLevel     != unitDataAft.subLevel )
		{
			// Taken when any of the three skill levels differs. The special and passive after
			// labels are updated even if only another skill changed.
			if( null != m_uiSpecialSkillLevelAft )
			{
				m_uiSpecialSkillLevelAft.text = unitDataAft.specialLevel.ToString();
			}
			if( null != m_uiSubSkillName &&
				unitDataAft.subName != unitDataBef.subName )
			{
				// A changed support skill name opens the shared popup announcing the new skill.
				GetSupportSkill();
			}
			// The sub skill effect plays only when the sub level changed from a non-zero level. A
			// skill that had level 0 before is covered by the GetSupportSkill popup instead.
			if( null != m_uiSubSkillLevelAft && 
			    unitDataBef.subLevel != unitDataAft.subLevel &&
				0 < unitDataBef.subLevel )
			{
				// If the unit level-up effects are still playing, the call just after this one
				// does nothing. This state makes Update retry every frame until they finish.
				m_LevelUpState = LevelUpState.SKILL_LEVEL_UP;
				SkillLevelUpAnimationPlay();
			}
			if( null != m_uiPassiveSkillLevelAft )
			{
				m_uiPassiveSkillLevelAft.text = unitDataAft.passiveLevel.ToString();
			}
		}
		//見た目のレベルが変わっていなかった場合
		else
		{
			// With no skill level change, the single-value skill labels get the after levels.
			if( null != m_uiSpecialSkillLevelNot )
			{
				m_uiSpecialSkillLevelNot.text = unitDataAft.specialLevel.ToString();
			}
			if( null != m_uiSubSkillLevelNotBef )
			{
				// A sub level of 0 shows as empty, as in SetData.
				m_uiSubSkillLevelNotBef.text = ( 0 < unitDataAft.subLevel ) ? unitDataAft.subLevel.ToString() : string.Empty;
			}
			if( null != m_uiPassiveSkillLevelNot )
			{
				m_uiPassiveSkillLevelNot.text = unitDataAft.passiveLevel.ToString();
			}
		}

		if( unitDataBef.partsCostNum != unitDataAft.partsCostNum ){
			// Makes the next close or continue click show the parts-cost popup instead of closing.
			m_UnlockPartsCost = true;
		}
	}
	
	/// <summary>
	/// レベルアップアニメーション再生
	/// </summary>
	private void LevelUpAnimationPlay()
	{
		//レベルアップ処理.	
		if( m_objPopupLevelUpAnim == null ) return;
		// Starts at most one effect per call, walking the slots in order. The first empty slot
		// gets a new Panel_levelup at z -100, or the first idle existing effect is replayed. If
		// every slot holds a playing effect, nothing starts, which lets several effects overlap
		// during quick wraps.
		int nums = m_objPopupLevelUpAnim.Length;
		
		for( int i = 0; i < nums; ++i ) {		
			// オブジェクトの参照が存在しない場合
			if( m_objPopupLevelUpAnim[i] == null ) {
				// The effect is created under the window's parent, as a sibling of this window.
				var wkObj = CommonUtil.InstantiatePrefub( "Prefabs/Automaton/Panel_levelup",
				                                                 "Panel_levelup",
				                                                 this.transform.parent );
				float posZ = -100.0f;
				wkObj.transform.position = new UnityEngine.Vector3( wkObj.transform.position.x,
				                                             wkObj.transform.position.y,
				                                             posZ );
				if( wkObj != null ) {
					// オブジェクトの参照を取得
					m_objPopupLevelUpAnim[i] = CommonUtil.SearchGroupChild( "objSpriteAnimation",
					                                                        wkObj.transform,
					                                                        0 ).GetComponent<UnityEngine.Animation>();
					// Breaking after the first start keeps each call to a single effect and sound.
					StartCoroutine( LevelUpSEPlay( m_objPopupLevelUpAnim[i] ) );
					break;
				}
			}
			// 発光体オブジェクトが存在し、再生中でない場合
			if( m_objPopupLevelUpAnim[i] != null &&
			   m_objPopupLevelUpAnim[i].isPlaying == false ) {
				StartCoroutine( LevelUpSEPlay( m_objPopupLevelUpAnim[i] ) );
				break;
			}
		}
	}

	/// <summary>
	/// レベルアップアニメーション確認
	/// </summary>
	/// <returns>基本ステータスセット用のフラグ</returns>
	private bool CheckLevelUpAnimationPlay()
	{
		// Returns true when the pool is null or none of its effects is playing; any playing slot
		// makes it false.
		bool wkFlag = true;
		
		if( m_objPopupLevelUpAnim == null ) return wkFlag;
		
		int nums = m_objPopupLevelUpAnim.Length;
		for( int i = 0; i < nums; ++i ) {		
			// 発光体オブジェクトが存在し、再生中の場合
			if( m_objPopupLevelUpAnim[i] != null &&
			    m_objPopupLevelUpAnim[i].isPlaying == true ) {
				wkFlag = false;
			}
		}
		return wkFlag;
	}

	/// <summary>
	/// スキルレベルアップアニメーション再生
	/// </summary>
	private void SkillLevelUpAnimationPlay()	
	{
		// Proceeds only when no level-up effect is playing; otherwise it returns and the state
		// stays SKILL_LEVEL_UP.
		if( CheckLevelUpAnimationPlay() == true ) {
			// A new Panel_skillup is created on every successful run and placed at z -100 under
			// the window's parent.
			m_objSkillLevelUp								= CommonUtil.InstantiatePrefub( "Prefabs/Automaton/Panel_skillup",
		                                            						"Panel_skillup",
		                                        						    this.transform.parent );
			float posZ										= -100.0f;
			m_objSkillLevelUp.transform.position			= new UnityEngine.Vector3( m_objSkillLevelUp.transform.position.x,
		                                              						   m_objSkillLevelUp.transform.position.y,
		                                              						   posZ );
			m_objSkillLevelUpAnim							= CommonUtil.SearchGroupChild( "objSpriteAnimation",
			                                            											m_objSkillLevelUp.transform,
			                                            											0 ).GetComponent<UnityEngine.Animation>();
			StartCoroutine( LevelUpSEPlay( m_objSkillLevelUpAnim ) );

			// サポートスキルの場合
			if( m_SetDataBefore != null &&
			    m_SetDataAfter != null ) {
				// レベルが変わっている場合
				if( m_SetDataBefore.level != m_SetDataAfter.level ) {
					// Which arrow and after label are revealed follows the unit level change,
					// matching the group SetData activated.
					m_uiSubSkillLevelArrow.gameObject.SetActive( true );
					m_uiSubSkillLevelAft.gameObject.SetActive( true );
					m_uiSubSkillLevelAft.text					= m_SetDataAfter.subLevel.ToString();
	
				// レベルが変わっていない場合
				} else {
					m_uiSubSkillLevelNotArrow.gameObject.SetActive( true );
					m_uiSubSkillLevelNotAft.gameObject.SetActive( true );
					m_uiSubSkillLevelNotAft.text				= m_SetDataAfter.subLevel.ToString();
				}
			
			}

			// ステータスを変化状態に設定
			m_LevelUpState										= LevelUpState.NONE;
		}
	}

	private IEnumerator LevelUpSEPlay( UnityEngine.Animation anim )
	{
		// A null animation produces neither sound nor playback.
		if( anim != null ) 
		{
			//levelup時に光るエフェクト.
			CommonSys.PlaySE(PLAY_SE_NO_LEVEL_UP, 1f, 1f);

			anim.Play();
			// The coroutine waits frame by frame until the animation stops.
			while( anim.isPlaying == true ) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// パーツ効果解除確認ダイアログを開く
	/// </summary>
	private void UnlockPartsCostAnimationPlay( bool status )
	{
		// The shared popup is created on first use at z -150 under the window's parent and
		// reactivated on later calls.
		if( m_objUnlockPartsCost == null ) {
			m_objUnlockPartsCost									= CommonUtil.InstantiatePrefub( "Prefabs/Automaton/Panel_unlock",
			                                            						"Panel_unlock",
			                                        						    this.transform.parent );
			float posZ												= -150.0f;
			m_objUnlockPartsCost.transform.position					= new UnityEngine.Vector3( m_objUnlockPartsCost.transform.position.x,
		                                              						   m_objUnlockPartsCost.transform.position.y,
		                                              						   posZ );
		}
		else {
			m_objUnlockPartsCost.SetActive( true );
		}
		// The OK button is rewired each time, so it calls OnClickCloseUnlockPartsCostPanel on this
		// window.
		UIButtonMessage unlockOk = CommonUtil.SearchGroupChild( "objButton", CommonUtil.SearchLinkObject( "Button_type1",
		                                                                                                  "linkButton_type1",
		                                                                                                  m_objUnlockPartsCost.transform ).transform,
		                                                        0 ).GetComponent<UIButtonMessage>();
		if( unlockOk != null ) {
			unlockOk.target										= this.gameObject;
			unlockOk.functionName								= "OnClickCloseUnlockPartsCostPanel";
		}
		UILabel unlockMessage									= CommonUtil.SearchGroupChild( "objLabel_message",
			                                           						m_objUnlockPartsCost.transform,
																		    0 ).GetComponent<UILabel>();
		if( unlockMessage != null ) {
			// The message is a text-table format filled with the unit's after name.
			unlockMessage.text									= CommonUtil.StrFormat( PainSys.GetText( "Automaton", 130610 ),
			                                                      					new string[]	{
				                                                      					m_SetDataAfter.name
				                                                      				} );
		}
		
		// Clearing the flag means the following click moves on to the next pending step.
		m_UnlockPartsCost										= false;

		m_LevelUpState											= LevelUpState.NONE;

		// False from the close button and true from continue; OnClickCloseUnlockPartsCostPanel
		// passes it to the callback.
		m_CloseFlag												= status;
	}
	
	/// <summary>
	/// Shows the shared popup with a task message and routes its OK to
	/// OnClickCloseCompleteTaskPanel. Both buttons call this with true, so that handler hands true
	/// to the callback.
	/// </summary>
	private void CompleteTaskPanel( bool status )
	{
		if( m_objUnlockPartsCost == null ) {
			m_objUnlockPartsCost									= CommonUtil.InstantiatePrefub( "Prefabs/Automaton/Panel_unlock",
			                                            						"Panel_unlock",
			                                        						    this.transform.parent );
			float posZ												= -150.0f;
			m_objUnlockPartsCost.transform.position					= new UnityEngine.Vector3( m_objUnlockPartsCost.transform.position.x,
		                                              						   m_objUnlockPartsCost.transform.position.y,
		                                              						   posZ );
		}
		else {
			m_objUnlockPartsCost.SetActive( true );
		}
		UIButtonMessage unlockOk = CommonUtil.SearchGroupChild( "objButton", CommonUtil.SearchLinkObject( "Button_type1",
		                                                                                                  "linkButton_type1",
		                                                                                                  m_objUnlockPartsCost.transform ).transform,
		                                                        0 ).GetComponent<UIButtonMessage>();
		if( unlockOk != null ) {
			unlockOk.target										= this.gameObject;
			unlockOk.functionName								= "OnClickCloseCompleteTaskPanel";
		}
		UILabel unlockMessage									= CommonUtil.SearchGroupChild( "objLabel_message",
			                                           						m_objUnlockPartsCost.transform,
																		    0 ).GetComponent<UILabel>();
		if( unlockMessage != null ) {
			unlockMessage.text										= CommonUtil.StrFormat( PainSys.GetText( "Curriculum", 280140 ), new string[] { } );
		}
		
		// Cleared so the popup is shown only once.
		m_CompleteTask											= false;

		m_LevelUpState											= LevelUpState.NONE;

		m_CloseFlag												= status;
	}

	/// <summary>
	/// Shows the shared popup naming the unit and its new support skill. It changes no flags or
	/// state, so the click sequence is unaffected; its OK leads to OnClickCloseGetSkillPanel.
	/// </summary>
	public void GetSupportSkill() 
	{
		if( m_objUnlockPartsCost == null ) {
			m_objUnlockPartsCost									= CommonUtil.InstantiatePrefub( "Prefabs/Automaton/Panel_unlock",
			                                            						"Panel_unlock",
			                                        						    this.transform.parent );
			float posZ												= -150.0f;
			m_objUnlockPartsCost.transform.position					= new UnityEngine.Vector3( m_objUnlockPartsCost.transform.position.x,
		                                              						   m_objUnlockPartsCost.transform.position.y,
		                                              						   posZ );
		}
		else {
			m_objUnlockPartsCost.SetActive( true );
		}
		UIButtonMessage unlockOk = CommonUtil.SearchGroupChild( "objButton", CommonUtil.SearchLinkObject( "Button_type1",
		                                                                                                  "linkButton_type1",
		                                                                                                  m_objUnlockPartsCost.transform ).transform,
		                                                        0 ).GetComponent<UIButtonMessage>();
		if( unlockOk != null ) {
			unlockOk.target										= this.gameObject;
			unlockOk.functionName								= "OnClickCloseGetSkillPanel";
		}
		UILabel unlockMessage									= CommonUtil.SearchGroupChild( "objLabel_message",
			                                           						m_objUnlockPartsCost.transform,
																		    0 ).GetComponent<UILabel>();
		if( unlockMessage != null ) {
			unlockMessage.text									= CommonUtil.StrFormat( PainSys.GetText( "Automaton", 130680 ),
			                                                      					new string[]	{
				                                                      					m_SetDataAfter.name,
				                                                      					m_SetDataAfter.subName
				                                                      				} );
		}
	}

	/// <summary>
	/// 終了ボタン押下
	/// </summary>
	public void OnClickClose( )
	{
		// こ調和Levelアップアニメーション
		if( LevelUpState.UNIT_LEVEL_UP == m_LevelUpState )
		{
			// Each click performs the first pending step in this order. During the bar run,
			// clearing the state stops Update, the bar jumps to the after fraction, and OpenResult
			// writes the final values.
			m_LevelUpState				= LevelUpState.NONE;
			
			m_objLevelUpBar.sliderValue	= (float)m_SetDataAfter.presentExp / (float)m_SetDataAfter.nextExp;

			// レベルアップ結果画面
			OpenResult( m_SetDataBefore, m_SetDataAfter );
		}
		else if( m_UnlockPartsCost ) {
			// Passing false makes the popup's OK later close with a false result.
			UnlockPartsCostAnimationPlay( false );
		}
		else if( m_CompleteTask ) {
			// The task popup receives true even on the close path.
			CompleteTaskPanel( true );
		}
		// 外部指定コールバック実施
		else if( null != m_CloseFunc )
		{
			// With nothing pending, the callback gets false to mark a close rather than a
			// continue.
			m_CloseFunc( false );
		}
		else
		{
			// Without a callback, the window closes itself.
			Close( false );
		}
	}

	/// <summary>
	/// 続けるボタン押下
	/// </summary>
	public void OnClickContinue( )
	{
		// During tutorial steps 700 and 600, continue clicks are ignored entirely.
		if( PainSys.GetTutorialNo() == 700 ||
			PainSys.GetTutorialNo() == 600 ) {
			return;
		}

		// こ調和Levelアップアニメーション
		if( LevelUpState.UNIT_LEVEL_UP == m_LevelUpState )
		{
			// Same skip as OnClickClose: the bar jumps to the after fraction and final values are
			// written.
			m_LevelUpState				= LevelUpState.NONE;
			
			m_objLevelUpBar.sliderValue	= (float)m_SetDataAfter.presentExp / (float)m_SetDataAfter.nextExp;

			// レベルアップ結果画面
			OpenResult( m_SetDataBefore, m_SetDataAfter );
		}
		else if( m_UnlockPartsCost ) {
			// Passing true makes the popup's OK later report continue to the callback.
			UnlockPartsCostAnimationPlay( true );
		}
		else if( m_CompleteTask ) {
			CompleteTaskPanel( true );
		}
		// 外部指定コールバック実施
		else if( null != m_CloseFunc )
		{
			// With nothing pending, the callback gets true to mark continue.
			m_CloseFunc( true );
		}
		else
		{
			Close( false );
		}
	}
	
	/// <summary>
	/// Hides the shared popup, then hands the stored m_CloseFlag to the callback. The flag is false
	/// when reached from close and true from continue.
	/// </summary>
	public void OnClickCloseUnlockPartsCostPanel() 
	{
		m_objUnlockPartsCost.SetActive( false );
		if( null != m_CloseFunc )
		{
			if( false != m_CloseFlag )
				m_CloseFunc( m_CloseFlag );
			else
				m_CloseFunc( false );
		}
		else
		{
			// Without a callback, the window closes itself.
			Close( false );
		}
	}
	
	/// <summary>
	/// Hides the shared popup and reports m_CloseFlag, which CompleteTaskPanel always sets to true.
	/// </summary>
	public void OnClickCloseCompleteTaskPanel() 
	{
		m_objUnlockPartsCost.SetActive( false );
		if( null != m_CloseFunc )
		{
			if( false != m_CloseFlag )
				m_CloseFunc( m_CloseFlag );
			else
				m_CloseFunc( false );
		}
		else 
		{
			Close( false );
		}
	}

	/// <summary>
	/// Switches the support skill name and level labels to the new skill. It re-shows the Lv symbol
	/// SetData hid, then hides the popup; the window stays open for further clicks.
	/// </summary>
	public void OnClickCloseGetSkillPanel() 
	{

		m_uiSubSkillLvSymbol.gameObject.SetActive( true );
		m_uiSubSkillName.text											= m_SetDataAfter.subName;
		if( null != m_uiSubSkillLevelBef )
		{
			m_uiSubSkillLevelBef.text									= m_SetDataAfter.subLevel.ToString();
		}

		if( null != m_uiSubSkillLevelNotBef )
		{
			m_uiSubSkillLevelNotBef.text								= m_SetDataAfter.subLevel.ToString();
		}

		m_objUnlockPartsCost.SetActive( false );
	}
	private int CreateRandomNumber( int RandParamValue ) {
		if( RandParamValue < 0 ) return 0;
		int data = 0;
		int RandParamDigit = (int)System.Math.Log10( RandParamValue );
		data = (int)UnityEngine.Random.Range( (int)System.Math.Pow( (double)10, (double)RandParamDigit ), (int)System.Math.Pow( (double)10, (double)( RandParamDigit + 1 ) ) );
		return data;
	}
}
