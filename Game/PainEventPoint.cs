/*
 * Shows a user's daily and cumulative event points and rankings in four NGUI labels. Awake runs
 * the base setup and then Create, which finds each label by child name and caches it. SetData,
 * called afterwards, writes the four numbers from the event data as text. A label whose child is
 * not found stays null and SetData skips it, so a layout can leave some labels out.
 */
using UnityEngine;


//+++++++++++++++++++++++++++++++++++++++++++++++++++
//
//  ☆ イベントID表示ウィンドウ
//
//+++++++++++++++++++++++++++++++++++++++++++++++++++
public class PainEventPoint : WindowBaseUI {
	private UILabel		m_uiPointDay;
	private UILabel		m_uiPointTotal;
	
	private UILabel		m_uiRankingDay;
	private UILabel		m_uiRankingTotal;
	
	//----------------------------------------------
	//	☆ コンストラクタ
	//----------------------------------------------
	public PainEventPoint(){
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
		//	日替りポイント
		//-------------
		baseObj = CommonUtil.SearchGroupChild("obj_Event_daily_point", this.transform, 0);
		// Leaves the field null when the child is absent; every later write checks for that.
		if (baseObj != null) {
			m_uiPointDay = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	累計ポイント
		//-------------
		baseObj = CommonUtil.SearchGroupChild("obj_Event_total_point", this.transform, 0);
		if (baseObj != null) {
			m_uiPointTotal = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	日替りランキング
		//-------------
		baseObj = CommonUtil.SearchGroupChild("obj_Event_daily_ranking", this.transform, 0);
		if (baseObj != null) {
			m_uiRankingDay = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	累計ランキング
		//-------------
		baseObj = CommonUtil.SearchGroupChild("obj_Event_total_ranking", this.transform, 0);
		if (baseObj != null) {
			m_uiRankingTotal = baseObj.GetComponent<UILabel>();
		}
	}
	//----------------------------------------------
	//	☆ データ上書き
	//----------------------------------------------
	public void SetData(painUserEventData eventUserData){
		// Only the label references are null-checked, so eventUserData itself must be non-null.
		if (m_uiPointDay != null) {
			m_uiPointDay.text = eventUserData.pointDay.ToString();
		}
		if (m_uiPointTotal != null) {
			m_uiPointTotal.text = eventUserData.pointTotal.ToString();
		}
		if (m_uiRankingDay != null) {
			m_uiRankingDay.text = eventUserData.rankDay.ToString();
		}
		if (m_uiRankingTotal != null) {
			m_uiRankingTotal.text = eventUserData.rankTotal.ToString();
		}
	}
}
