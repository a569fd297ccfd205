/*
 * Fills one row of an event prize list: a rank or point threshold, a line sprite, an item name and
 * an item count. Awake caches the labels and sprite by child name through Create. SetData then
 * stores the reward and item index and writes the row. Only the row for item 0 shows the threshold
 * and line, so several rows for one reward read as one group headed by its first item.
 */
using UnityEngine;


//+++++++++++++++++++++++++++++++++++++++++++++++++++
//
//  ☆ イベント景品ウィンドウ（アイテム）画面
//
//+++++++++++++++++++++++++++++++++++++++++++++++++++
public class PainEventPrizeItemWindow : WindowBaseUI {
	private PainListScroll 	m_List;
	
	private UILabel			m_uiRanking;
	private UILabel			m_uiPrizeName;
	private UILabel			m_uiPrizeNum;
	
	private UISprite		m_uiLine;
	
	//----------------------------------------------
	//	☆ データ部分
	//----------------------------------------------
	private painRewardData			m_RewardData;
	private int						m_ItemNo;
	
	//----------------------------------------------
	//	☆ コンストラクタ
	//----------------------------------------------
	public PainEventPrizeItemWindow(){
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
		//	ランキング
		//-------------
		baseObj = CommonUtil.SearchGroupChild("objLabel_list_rank", this.transform, 0);
		if (baseObj != null) {
			m_uiRanking = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	アイテム名
		//-------------
		baseObj = CommonUtil.SearchGroupChild("objLabel_list_prizename", this.transform, 0);
		if (baseObj != null) {
			m_uiPrizeName = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	アイテム個数
		//-------------
		baseObj = CommonUtil.SearchGroupChild("objLabel_list_prizenum", this.transform, 0);
		if (baseObj != null) {
			m_uiPrizeNum = baseObj.GetComponent<UILabel>();
		}
		//-------------
		//	ライン
		//-------------
		baseObj = CommonUtil.SearchGroupChild("obj_line", this.transform, 0);
		if (baseObj != null) {
			m_uiLine = baseObj.GetComponent<UISprite>();
		}
	}
	//----------------------------------------------
	//	☆ データ上書き
	//----------------------------------------------
	public void SetData(painRewardData rewardData, int itemNo, PainEventPrizeWindow.TYPE type, int rankNo){
		m_RewardData = rewardData;
		m_ItemNo = itemNo;
		
		// 2つめ以降は空欄にしておく
		if (itemNo == 0) {
			if (m_uiRanking != null) {
				if (type == PainEventPrizeWindow.TYPE.POINT) {
					m_uiRanking.text = rewardData.point.ToString();
					m_uiRanking.text += PainSys.GetText("Event", 270110);
				}
				else {
					// For ranking prizes the range starts at rankNo + 1. Example: rankNo 3 and
					// point 10 differ by 7, so the text is built from 4 and 10. With rankNo 9 and
					// point 10 the difference is 1, so only 10 is shown, followed by the
					// single-rank suffix text.
					if ((rewardData.point - rankNo)> 1) {
						m_uiRanking.text = CommonUtil.StrFormat(PainSys.GetText("Event", 270130), (rankNo + 1).ToString(), rewardData.point.ToString());
					}
					else {
						m_uiRanking.text = rewardData.point.ToString();
						m_uiRanking.text += PainSys.GetText("Event", 270120);
					}
				}
			}
			if (m_uiRanking != null) {
				m_uiRanking.gameObject.SetActive(true);
			}
			if (m_uiLine != null) {
				m_uiLine.gameObject.SetActive(true);
			}
		}
		else {
			if (m_uiRanking != null) {
				m_uiRanking.gameObject.SetActive(false);
			}
			if (m_uiLine != null) {
				m_uiLine.gameObject.SetActive(false);
			}
		}
		if (m_uiPrizeName != null) {
			// itemNo indexes rewardData.itemDatas directly, so it must lie within that array.
			m_uiPrizeName.text = rewardData.itemDatas[itemNo].name;
		}
		if (m_uiPrizeNum != null) {
			m_uiPrizeNum.text = CommonUtil.StrFormat(PainSys.GetText("Event", 270140), rewardData.itemDatas[itemNo].num.ToString());
		}
	}
}
