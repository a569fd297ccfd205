/*
 * Shows one unit's stats, skills, attribute and type icons in a detail window, and lets the player
 * toggle the unit's favorite flag. Awake calls Create, which binds the labels and buttons by child
 * name. SetData then fills them and remembers the unit and a close callback. Favorite clicks only
 * flip a local copy of the flag. OnClickClose compares that copy with the unit's stored flag and,
 * if they differ, posts it to the server in a coroutine before closing. Close hands the unit to
 * the callback when one was given.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PainCharacterDetailWindow : WindowBaseUI
{
	public UILabel m_uiName;		// なまえ
	public UILabel m_uiCost;		// 使用
	public UILabel m_uiAttack;		// 攻撃力
	public UILabel m_uiDefense;		// 防御力
	public UILabel m_uiHp;			// ＨＰ
	public UILabel m_uiMagAttack;	// 魔法
	public UILabel m_uiMagDefense;	// 防御力
	public UILabel m_uiHit;			// ヒット率
	public UILabel m_uiAvoid;		// 回避率

	public UILabel m_uiSpecialSkillName;	// 必殺名
	public UILabel m_uiSpecialSkillText;	// 必殺説明
	public UILabel m_uiSubSkillName;		// スキル名
	public UILabel m_uiSubSkillText;		// スキル説明
	public UILabel m_uiSubSkillLevel;		// スキルレベル
	public UILabel m_uiPassiveSkillName;	// パッシブスキル名
	public UILabel m_uiPassiveSkillText;	// パッシブスキル説明

	public GameObject m_uiSubSkillLvSymbol;

	public GameObject m_uiAttributeType;	// 属性
	public GameObject m_uiAutomatonType;	// オートマトンタイプ

	public painThumbiconWindow m_Icon;	// アイコン

	public UIButtonMessage m_uiButtonFavorite;			// お気に入り登録ボタン
	public UIButtonMessage m_uiButtonFavoriteRemove;	// お気に入り削除ボタン

	private painUnitData m_UnitData;		// ユニットのデータ
	/// <summary>
	/// Working copy of the favorite flag (1 means favorite). It is compared with
	/// unitData.favoriteEnable on close to decide whether a server update is sent.
	/// </summary>
	private int m_favoriteEnable;			// お気に入りフラグ変化前

	/// <summary>
	/// Created by OnClickView3D on the first click and reused afterwards.
	/// </summary>
	Model3DView m_View3D;
	/// <summary>
	/// Callback given to SetData and run with the unit from Close; it may be null.
	/// </summary>
	Func<painUnitData, bool> m_FuncOK;

	public override void Awake()
	{
		base.Awake ();
		// Create runs here so the labels are bound before SetData is called.
		Create();
	}
	/// <summary>
	/// Each result is dereferenced straight away, so every named child is expected to exist under
	/// this transform.
	/// </summary>
	public void Create()
	{
		GameObject obj;

		obj = CommonUtil.SearchGroupChild( "objLabel_name", this.transform );
		m_uiName = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_cost", this.transform );
		m_uiCost = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_hp", this.transform );
		m_uiHp = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_atk", this.transform );
		m_uiAttack = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_def", this.transform );
		m_uiDefense = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_matk", this.transform );
		m_uiMagAttack = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_mdef", this.transform );
		m_uiMagDefense = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_hit", this.transform );
		m_uiHit = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_avd", this.transform );
		m_uiAvoid = obj.GetComponent<UILabel>();

		m_uiAttributeType = CommonUtil.SearchGroupChild( "objTexture_attribution_type", this.transform );
		m_uiAutomatonType = CommonUtil.SearchGroupChild( "objTexture_automaton_type", this.transform );

		obj = CommonUtil.SearchGroupChild( "objLabel_superskillname", this.transform );
		m_uiSpecialSkillName = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_superskilldis", this.transform );
		m_uiSpecialSkillText = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild( "objLabel_subskillname", this.transform );
		m_uiSubSkillName = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_subskilldis", this.transform );
		m_uiSubSkillText = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_lv", this.transform );
		m_uiSubSkillLevel = obj.GetComponent<UILabel>();
		m_uiSubSkillLvSymbol = CommonUtil.SearchGroupChild( "objtxt_lv", this.transform );

		obj = CommonUtil.SearchGroupChild( "objLabel_passiveskillname", this.transform );
		m_uiPassiveSkillName = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_passiveskilldis", this.transform );
		m_uiPassiveSkillText = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchLinkObject( "Thumbicon", "linkThumbicon", this.transform );
		m_Icon = obj.GetComponent<painThumbiconWindow>();


		// Both favorite buttons route to the same OnClickFavorite handler; SetFavorite decides
		// which one is visible.
		m_uiButtonFavorite = CommonUtil.SearchLinkButton( "Button_favorite", "linkButton_favorite", this.transform, this.gameObject, "OnClickFavorite" );
		m_uiButtonFavoriteRemove = CommonUtil.SearchLinkButton( "Button_favorite_remove", "linkButton_favorite_remove", this.transform, this.gameObject, "OnClickFavorite" );
		CommonUtil.SearchLinkButton( "Button_close", "linkButton_close", this.transform, this.gameObject, "OnClickClose" );
	}

	/// <summary>
	/// Must run after Create. It stores the unit and callback so the close path can compare the
	/// favorite flag and report back.
	/// </summary>
	public void SetData( painUnitData unitData, Func<painUnitData, bool> funcOK )
	{
		m_UnitData = unitData;
		m_FuncOK = funcOK;
		
		m_uiName.text = unitData.name;
		m_uiCost.text = unitData.cost.ToString();

		m_uiHp.text = unitData.hp.ToString ();
		m_uiAttack.text = unitData.attack.ToString();
		m_uiDefense.text = unitData.defense.ToString();
		m_uiMagAttack.text = unitData.magAttack.ToString();
		m_uiMagDefense.text = unitData.magDefense.ToString();
		m_uiHit.text = unitData.hit.ToString();
		m_uiAvoid.text = unitData.avoid.ToString();
		
		int nAttribute = unitData.attribute;

		// An attribute of 0 uses icon 01. The number is zero-padded to two digits, so attribute 3
		// loads ..._03.
		if( nAttribute == 0 ) nAttribute = 1;
		
		int nAttribute2 = unitData.attribute2;
		if( nAttribute2 == 0 ) nAttribute2 = 1;
		
		
		CommonSys.GetSystem().ChangeTexture( m_uiAttributeType, "Textures/common/cmn_icon_attribution/ui_automaton_icon_attribution_"+ nAttribute.ToString("00") );

		
		// Same mapping for the type icon: 0 becomes 1, and type 12 loads ui_automaton_type_12.
		int type = unitData.type;
		if( type == 0 ) type = 1;
		CommonSys.GetSystem().ChangeTexture( m_uiAutomatonType, "Textures/common/cmn_automaton_type_text/ui_automaton_type_"+ type.ToString("00") );

		// 必殺
		if( unitData.specialName == null || unitData.specialName == string.Empty )
		{
			// A null or empty name falls back to PainSys.GetText( "Automaton", 130001 ); the
			// description text is copied as is.
			m_uiSpecialSkillName.text = PainSys.GetText( "Automaton", 130001 );
		}
		else
		{
			m_uiSpecialSkillName.text = unitData.specialName;
		}
		m_uiSpecialSkillText.text = unitData.specialText;

		// スキル
		if( unitData.subName == null || unitData.subName == string.Empty )
		{
			// Same fallback for the sub skill name.
			m_uiSubSkillName.text = PainSys.GetText( "Automaton", 130001 );
		}
		else
		{
			m_uiSubSkillName.text = unitData.subName;
		}
		m_uiSubSkillText.text = unitData.subText;

		// When the level label exists, a level above 0 shows the Lv symbol and the number. A level
		// of 0 or below hides the symbol and blanks the text.
		if( m_uiSubSkillLevel != null )
		{
			if( (int)unitData.subLevel > 0 )
			{
				m_uiSubSkillLvSymbol.SetActive(true);
				m_uiSubSkillLevel.text = unitData.subLevel.ToString();
			}
			else
			{
				m_uiSubSkillLvSymbol.SetActive(false);
				m_uiSubSkillLevel.text = string.Empty;
			}
		}

		// パッシブスキル
		if( unitData.passiveName == null || unitData.passiveName == string.Empty )
		{
			// Same fallback for the passive skill name.
			m_uiPassiveSkillName.text = PainSys.GetText( "Automaton", 130001 );
		}
		else
		{
			m_uiPassiveSkillName.text = unitData.passiveName;
		}
		m_uiPassiveSkillText.text = unitData.passiveText;

		// アイコン作成
		if( m_Icon != null )
		{
			// Builds new icon data from the unit; the icon's favorite mark is set afterwards by
			// SetFavorite.
			m_Icon.SetData( new painIconData( unitData ) );
		}

		// お気に入り変更フラグ
		m_favoriteEnable = unitData.favoriteEnable;
		// Resets the working flag from the unit, so a window reused for another unit starts from
		// that unit's stored state.
		SetFavorite( m_favoriteEnable == 1 );
	}

	// お気に入りの追加・削除の切り替え表示
	private void SetFavorite( bool enable )
	{
		// true shows the remove button and hides the add button; false does the reverse. Each
		// button is null-checked, so either one may be absent.
		if( enable == true )
		{
			if( m_uiButtonFavorite != null )
			{
				m_uiButtonFavorite.gameObject.SetActive( false );
			}

			if( m_uiButtonFavoriteRemove != null )
			{
				m_uiButtonFavoriteRemove.gameObject.SetActive( true );
			}
		}
		else
		{
			if( m_uiButtonFavorite != null )
			{
				m_uiButtonFavorite.gameObject.SetActive( true );
			}
			
			if( m_uiButtonFavoriteRemove != null )
			{
				m_uiButtonFavoriteRemove.gameObject.SetActive( false );
			}
		}

		// アイコンのお気に入りの表示も切り替える
		if( m_Icon != null )
		{
			// Reads the field rather than the parameter. Both callers pass m_favoriteEnable == 1,
			// so the two agree.
			m_Icon.SwitchFavorite( m_favoriteEnable == 1 );
		}
	}

	// ３Ｄビューボタンを反応させたらウィンドウを開いてモデルを表示
	void OnClickView3D()
	{
		// The view prefab is instantiated once under PainSys.GetChangeObject(). The cast result is
		// dereferenced, so the current system must be a PainSys.
		if( m_View3D == null )
		{
			PainSys sys;
			sys = CommonSys.GetSystem() as PainSys;
			GameObject go;
			go = CommonUtil.InstantiatePrefub( "Prefabs/common/Model3DView", "Model3DView", sys.GetChangeObject().transform );
			m_View3D = go.GetComponent<Model3DView>();
		}

		if( m_View3D != null )
		{
			// Every click refreshes the view with the current unit and shows it again.
			m_View3D.SetData( m_UnitData );
			m_View3D.gameObject.SetActive( true );
		}
	}

	// お気に入り登録・削除のボタン
	void OnClickFavorite()
	{
		// Flips only the local flag: 1 becomes 0 and any other value becomes 1. Nothing is sent
		// until the window closes.
		m_favoriteEnable = ( m_favoriteEnable == 1 ) ? 0 : 1;
		SetFavorite( m_favoriteEnable == 1 );
	}

	// 閉じるボタン
	public void OnClickClose()
	{
		// 変化が無い場合
		if( m_favoriteEnable == m_UnitData.favoriteEnable )
		{
			// ウィンドウを閉じるだけ
			Close();
		}
		else
		{
			// サーバから読み込んで通信が終わったらウィンドウを閉じる
			CommonSys.GetSystem().StartCoroutine( yieldOnClickClose( m_favoriteEnable ) );
		}
	}

	/// <summary>
	/// Started on the system object by OnClickClose. Buttons stay locked and the connecting
	/// indicator stays shown for the whole request. Afterwards the unit's stored flag is updated,
	/// PainMainAutomaton is updated when it is the current system, and the window closes.
	/// </summary>
	public IEnumerator yieldOnClickClose( int favoriteEnable )
	{
		PainSys sys;
		sys = CommonSys.GetSystem() as PainSys;
		sys.LockButton();
		sys.OpenConnecting();
		
		// Waits for the whole request coroutine, so unlocking and closing only happen after it
		// finishes.
		yield return sys.StartCoroutine( ReadServerData_SetFavorite( m_UnitData.ID, favoriteEnable ) );
		
		sys.CloseConnecting();
		sys.UnlockButton();

		// Updating the stored flag makes a later open of this unit compare against the new state.
		m_UnitData.favoriteEnable = m_favoriteEnable;

		// 現在表示しているのがPainMainAutomatonならその内容を変更します
		PainMainAutomaton painMA = CommonSys.GetSystem() as PainMainAutomaton;
		// The as-cast gives null when the current system is some other type, and then no list
		// update is made.
		if( painMA != null )
		{
			painMA.SetFavorite( m_UnitData.ID, favoriteEnable );
		}

		// 登録通信が終わったらウィンドウ閉じる
		Close();
	}

	/// <summary>
	/// Sends a one-element change list holding the unit ID and the flag to automaton/Favorite
	/// through PainMsgpackSerializer. The reply is read as painGetCoreData, then the requester is
	/// cleared.
	/// </summary>
	public IEnumerator ReadServerData_SetFavorite( int unitID, int favoriteEnable )
	{
		PainMsgpackSerializer requester;
		requester = new PainMsgpackSerializer();
		
		// 送信するデータを入れ込む
		painFavoriteSetting_sendData sendData = new painFavoriteSetting_sendData();

		sendData.favoriteChangeList = new painFlagSettingData[1];
		sendData.favoriteChangeList[ 0 ] = new painFlagSettingData();

		sendData.favoriteChangeList[ 0 ].ID = unitID;
		sendData.favoriteChangeList[ 0 ].flag = favoriteEnable;

		requester.SetServerName( PainSys.GetRequestURL() );
		
		yield return StartCoroutine( requester.PostRequest(
			"automaton/Favorite"
			, sendData ) );
		
		// 受け取りのみ
		painGetCoreData coreData;
		
		coreData = requester.GetData<painGetCoreData>();
		
		requester.Clear ();
	}
	
	/// <summary>
	/// deleteEnable is not forwarded; base.Close() runs with its default first, then the callback
	/// receives the unit. Both the plain close path and the post-request close path end here.
	/// </summary>
	public override void Close( bool deleteEnable = false )
	{
		base.Close ();

		// ここで閉じたタイミングの処理を入れ込む
		if( m_FuncOK != null )
		{
			m_FuncOK( m_UnitData );
		}
	}
}
