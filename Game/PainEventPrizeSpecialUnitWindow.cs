/*
 * Shows a special prize unit's name, seven stats and thumbnail icon. Awake runs the base setup and
 * then Create, which caches one label per stat by child name and finds the icon through the
 * linkThumbicon link object. SetData stores the unit and writes each stat as its number's text. A
 * lookup that fails leaves its field null.
 */
using UnityEngine;


//+++++++++++++++++++++++++++++++++++++++++++++++++++
//
//  ☆ 特別賞ウィンドウ（モンスター）画面
//
//+++++++++++++++++++++++++++++++++++++++++++++++++++
public class PainEventPrizeSpecialUnitWindow : WindowBaseUI {
	private UILabel			m_uiName;
	
	/// <summary>
	/// One label per stat, matched in SetData to hp, attack, defense, magAttack, magDefense, avoid
	/// and hit in turn.
	/// </summary>
	private UILabel			m_uiHp;
	private UILabel			m_uiAtk;
	private UILabel			m_uiDef;
	private UILabel			m_uiMatk;
	private UILabel			m_uiMdef;
	private UILabel			m_uiAvd;
	private UILabel			m_uiHit;
	
	private painThumbiconWindow		m_Icon;
	//----------------------------------------------
	//	☆ データ部分
	//----------------------------------------------
	private painUnitData			m_UnitData;
	
	//----------------------------------------------
	//	☆ コンストラクタ
	//----------------------------------------------
	public PainEventPrizeSpecialUnitWindow(){
	}
	//----------------------------------------------
	//	☆ 初期化
	//----------------------------------------------
	public override void Awake () {
		base.Awake();

		Create();
	}
	//----------------------------------------------
	//	☆ テキスト作成
	//----------------------------------------------
	public void Create(){
		GameObject	baseObj;
		
		//-------------
		//	名前
		//-------------
		baseObj = CommonUtil.SearchGroupChild("objLabel_prize_unit_name", this.transform, 0);
		if (baseObj != null) {
			m_uiName = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	総HP
		//-------------
		baseObj = CommonUtil.SearchGroupChild("objLabel_total_hp", this.transform, 0);
		if (baseObj != null) {
			m_uiHp = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	総攻撃力
		//-------------
		baseObj = CommonUtil.SearchGroupChild("objLabel_total_atk", this.transform, 0);
		if (baseObj != null) {
			m_uiAtk = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	総防御力
		//-------------
		baseObj = CommonUtil.SearchGroupChild("objLabel_total_def", this.transform, 0);
		if (baseObj != null) {
			m_uiDef = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	総魔法攻撃力
		//-------------
		baseObj = CommonUtil.SearchGroupChild("objLabel_total_matk", this.transform, 0);
		if (baseObj != null) {
			m_uiMatk = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	総魔法防御力
		//-------------
		baseObj = CommonUtil.SearchGroupChild("objLabel_total_mdef", this.transform, 0);
		if (baseObj != null) {
			m_uiMdef = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	総回避力
		//-------------
		baseObj = CommonUtil.SearchGroupChild("objLabel_total_avd", this.transform, 0);
		if (baseObj != null) {
			m_uiAvd = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	総命中力
		//-------------
		baseObj = CommonUtil.SearchGroupChild("objLabel_total_hit", this.transform, 0);
		if (baseObj != null) {
			m_uiHit = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	アイコン
		//-------------
		baseObj = CommonUtil.SearchLinkObject("Thumbicon_no_level", "linkThumbicon", this.transform);
		if (baseObj != null) {
			m_Icon = baseObj.GetComponent<painThumbiconWindow>();
		}
	}
	//----------------------------------------------
	//	☆ データ上書き
	//----------------------------------------------
	public void SetData(painUnitData unitData){
		// Stored before the null check, so it always holds the unit from the last call, null
		// included.
		m_UnitData = unitData;

		// A null unit writes nothing and keeps the previous display. With a unit, all eight labels
		// are written without null checks, so Create must have found every one; only the icon is
		// checked.
		if (unitData != null) {
			m_uiName.text = unitData.name;
			m_uiHp.text = unitData.hp.ToString();
			m_uiAtk.text = unitData.attack.ToString();
			m_uiDef.text = unitData.defense.ToString();
			m_uiMatk.text = unitData.magAttack.ToString();
			m_uiMdef.text = unitData.magDefense.ToString();
			m_uiAvd.text = unitData.avoid.ToString();
			m_uiHit.text = unitData.hit.ToString();
			
			if (m_Icon != null) {
				m_Icon.SetData(new painIconData(unitData));
			}
		}
		else {
		}
	}
}
