/*
 * Sorts and shows the friend list for the formation and friend selection scene. On Awake, Create
 * finds the scroll list, reads the friend arrays from PainSys.r_battleData, sets the sort-type
 * texture and initialises the checkbox from PainSys.mRecFlag. OnClickSort opens a sort window
 * preset with the current direction and key. The window's OK callback stores both and calls
 * SetData, which applies them on PainFriendInfo, sorts the array in place, writes it back to
 * r_battleData and reloads the scroll list through SetFriendSortData. OnClickRec and OnClickOK
 * write PainSys.mRecFlag and save it.
 */
using System;
using UnityEngine;

// **********************************************************************
// フレンドリストのデータソート
// **********************************************************************
public class PainFriendListSort : WindowBaseUI
{

	/// <summary>
	/// The default key is access time, which matches the texture SortLabelChange picks at startup.
	/// </summary>
	private PainSys.SORT_4	m_Sort4		= PainSys.SORT_4.FRIEND_ACCESS_TIME;	// ソートの種類初期値

	private PainListScroll		m_List;

	private PainFriendSortWindow	m_SortWindow;				// ソート
	private GameObject friendSortTexture = null;

	/// <summary>
	/// Captured once in Create; every later re-sort works on this same array reference.
	/// </summary>
	private PainFriendInfo[] m_friendInfo;
	private painIconData[] m_friendIconInfo;

	/// <summary>
	/// The default direction is DOWN.
	/// </summary>
	private PainSys.SORT_2	m_Sort2		= PainSys.SORT_2.DOWN;					// ソートの種類初期値

	/// <summary>check</summary>
	public UICheckbox	m_Check;				// 助太刀受け入れか否か

	private CommonWindow m_CommonWindow;		// ウィンドウシステム


    /// <summary>awake</summary>
    public override void Awake()
    {
        base.Awake();
        this.Create();
    }

	/// <summary>クラスの作成</summary>
	public void Create()
	{
		// スクロールリストのクラスを取得
		GameObject obj = CommonUtil.SearchGroupChild("linkScrollList_friend", this.transform.parent);
		// The scroll list is searched under the parent, so this component must share a parent with
		// it.
		m_List = obj.GetComponent<PainListScroll>();

		m_friendInfo	= PainSys.r_battleData.friendInfo;
		m_friendIconInfo = PainSys.r_battleData.friendIconInfo;

		// ソート文字テクスチャ
		obj = CommonUtil.SearchGroupChild("objTexture_sort_type_text", CommonUtil.SearchGroupChild("objButton_sort", this.transform.parent).transform);
		if (obj != null) {
			friendSortTexture = obj;
		}
		this.SortLabelChange();

		if (m_Check != null) {
			// An mRecFlag of 1 checks the box; any other value leaves it clear.
			m_Check.isChecked = ((PainSys.mRecFlag == 1) ? true : false);
			m_Check.eventReceiver = gameObject;
			m_Check.functionName = "OnClickCheck";
		}
	}

	/// <summary>フレンドのセット</summary>
	public void SetData(PainFriendInfo[] friendInfo)
	{
		// フレンドソート
		PainFriendInfo.SetSortTypeForFriendSelect(m_Sort2, m_Sort4);
		Array.Sort(friendInfo);
		// The sorted array is written back so that SetFriendSortData, which reads r_battleData by
		// index, sees the new order.
		PainSys.r_battleData.friendInfo = friendInfo;

		m_List.SetData(SetFriendSortData);

		// ソートテクスチャ変更
		this.SortLabelChange();
	}

	/// <summary>ソート後のフレンドデータ割り当て</summary>
	public bool SetFriendSortData(int no, GameObject obj)
	{
		var fsys = CommonSys.GetSystem() as PainFormationAndFriendSelect;

		// A row with a null entry is left unfilled but still reports success.
		if (PainSys.r_battleData.friendInfo[no] != null)
			obj.GetComponent<PainFriendLiCreate>().SetFriendData(no, PainSys.r_battleData.friendInfo[no], PainSys.r_battleData.friendInfo[no].friendIconInfo, fsys.selectFriendNo);

		return true; 
	}
	
	/// <summary>フレンドリストソートパネルの表示</summary>
	public void OnClickSort()
	{
		// The sort window is set up only once, either found as a child or instantiated from the
		// prefab; later clicks just reactivate it.
		if (m_SortWindow == null) {
			GameObject obj = CommonUtil.SearchGroupChild("Panel_sort_type_friend", this.transform);
			if (obj == null) {
				obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_sort_type_friend", "Panel_sort_type_friend", this.transform);
			}
			m_SortWindow = obj.GetComponent<PainFriendSortWindow>();
		}
		else
			m_SortWindow.gameObject.SetActive(true);

		// The current direction and key are passed so the window opens showing them;
		// OnClickFriendSortOK is called back on OK.
		m_SortWindow.SetData(m_Sort2, m_Sort4, OnClickFriendSortOK);
		m_SortWindow.Open();
	}

	/// <summary>フレンドソートウィンドウOKボタンが押された時、フレンドソートとフレンドデータリストの更新処理</summary>
	public bool OnClickFriendSortOK(PainSys.SORT_2 sort2, PainSys.SORT_4 sort4)
	{
		m_Sort2 = sort2;
		m_Sort4 = sort4;
		// Re-sorts the array captured in Create.
		SetData(m_friendInfo);

		return true;
	}

	/// <summary>フレンドリストに表示する文字テクスチャの変更</summary>
	public void SortLabelChange()
	{
		// Only the access-time and level keys change the texture; any other key leaves the texture
		// as it was.
		switch( m_Sort4 )
		{
		case PainSys.SORT_4.FRIEND_ACCESS_TIME:
			CommonSys.GetSystem().ChangeTexture(friendSortTexture, "Textures/common/sort_type_text/tx_sort_type_play");
			break;
		case PainSys.SORT_4.FRIEND_LEVEL:
			CommonSys.GetSystem().ChangeTexture(friendSortTexture, "Textures/common/sort_type_text/tx_sort_type_level");
			break;
		}
	}


	// ******************************************************************************
	// ***** ウィンドウのボタンイベント処理 *****
	// ******************************************************************************

	/// <summary>助太刀受け入れ可のチェックボタンが押された時</summary>
	public void OnClickCheck(bool selectEnable)
	{
	}

	/// <summary>助太刀受け入れボタンが押された時</summary>
	public bool OnClickRec(GameObject aGameObject, int no)
	{
		// Button number 1 enables acceptance (flag 1), any other number disables it, and the value
		// is saved at once.
		PainSys.mRecFlag = (no == 1) ? 1 : 0;
		PainSys.Save();
		if (m_CommonWindow != null) {
			m_CommonWindow.Close();
		}

		return true;
	}

	/// <summary>助太刀受け入れボタンが押され、解除の時</summary>
	public bool OnClickOK(GameObject aGameObject, int no)
	{
		// Unlike OnClickRec, this clears the flag whichever button was pressed.
		PainSys.mRecFlag = 0;
		PainSys.Save();
		if (m_CommonWindow != null) {
			m_CommonWindow.Close();
		}

		return true;
	}
}
