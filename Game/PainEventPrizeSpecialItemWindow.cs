/*
 * Shows a special prize unit's name, descriptive text and thumbnail icon. Awake runs the base
 * setup, then Create caches the two labels by child name and finds the icon component through a
 * link object. SetData stores the unit and fills these widgets.
 */
using UnityEngine;


//+++++++++++++++++++++++++++++++++++++++++++++++++++
//
//  ☆ 特別賞ウィンドウ（アイテム）画面
//
//+++++++++++++++++++++++++++++++++++++++++++++++++++
public class PainEventPrizeSpecialItemWindow : WindowBaseUI {
	private UILabel			m_uiName;
	private UILabel			m_uiText;
	
	private painThumbiconWindow		m_Icon;
	//----------------------------------------------
	//	☆ データ部分
	//----------------------------------------------
	private painUnitData			m_UnitData;
	
	//----------------------------------------------
	//	☆ コンストラクタ
	//----------------------------------------------
	public PainEventPrizeSpecialItemWindow(){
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
		baseObj = CommonUtil.SearchGroupChild("objLabel_prize_item_name", this.transform, 0);
		if (baseObj != null) {
			m_uiName = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	説明
		//-------------
		baseObj = CommonUtil.SearchGroupChild("objLabel_total_atk", this.transform, 0);
		// The description label is looked up under the child name objLabel_total_atk, the same
		// name the unit-stats window uses for its attack label.
		if (baseObj != null) {
			m_uiText = baseObj.GetComponent<UILabel>();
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
		m_UnitData = unitData;

		// A null unit leaves every widget as it was. Both labels are written without a null check,
		// so Create must have found them; only the icon is optional.
		if (unitData != null) {
			m_uiName.text = unitData.name;
			m_uiText.text = unitData.text;
			
			if (m_Icon != null) {
				m_Icon.SetData(new painIconData(unitData));
			}
		}
		else {
		}
	}
}
