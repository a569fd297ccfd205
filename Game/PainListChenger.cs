/*
 * Switches the selection screen between a formation list panel and a friend list panel, and
 * updates the shared title label and title sprite to match the panel shown. Each panel is
 * instantiated from its prefab the first time it is needed and only reactivated after that, while
 * the other panel is deactivated. Every switch rewires the shown panel's back button. From the
 * formation list, back leads to the stage select scene; from the friend list, it switches back to
 * the formation list.
 */
using UnityEngine;

// **********************************************************************
// フォーメーションリストとフレンドリストをたまに入れ替える
// **********************************************************************
public class PainListChenger : MonoBehaviour {
    // ******************************************************************************
    // ***** 変数定義 *****
    // ******************************************************************************

    public UILabel TlLabel;
	/// <summary>
	/// Title sprite whose name and scale change with the visible list.
	/// </summary>
	public UISprite SPriteTlLabel;
	
	public GameObject friendList;
	public GameObject formationList;

    // ******************************************************************************
    // ***** ボタンのイベント処理 *****
    // ******************************************************************************

    public void CreateFormationList(painFormationData[] formationData = null)
    {
		if( formationList == null )
		{
			// The first call instantiates the prefab under this object; the kept reference is
			// reused on later calls.
			formationList = CommonUtil.InstantiatePrefub("Prefabs/FriendList/Panel_unit_list", "Panel_unit_list", gameObject.transform);
		}
		else
		{
			formationList.SetActive(true);
		}
		
		if( friendList != null )
		{
			// Only one of the two lists stays active at a time.
			friendList.SetActive(false);
		}
		
		TlLabel.text = PainSys.GetText("FriendList", 160120);
		this.ChangeTitle( "ui_unitselect_tlbar_txt" );
		// Width is 121 here and 145 for the friend title; the height stays 22 in both.
		SPriteTlLabel.transform.localScale = new Vector3(121f, 22f, 1f);
		
		// The back button is rewired on every switch and points at this object's handler.
		CommonUtil.SearchLinkButton("BackButton", "linkButton_back", formationList.transform, gameObject, "OnClickBackFromFormation");
    }

    public void CreateFriendList(PainFriendInfo[] friendInfo = null, painIconData[] friendIconData = null)
    {
		if( friendList == null )
		{
			friendList = CommonUtil.InstantiatePrefub("Prefabs/FriendList/Panel_friend_list", "Panel_friend_list", gameObject.transform);
		}
		else
		{
			friendList.SetActive(true);
		}
		
		if( formationList != null )
		{
			formationList.SetActive(false);
		}
		
		TlLabel.text = PainSys.GetText("FriendList", 160130);
		this.ChangeTitle( "ui_partnerselect_tlbar_txt" );
		SPriteTlLabel.transform.localScale = new Vector3(145f, 22f, 1f);

		// Pressing back here runs OnClickBackFromFriend, which calls CreateFormationList again.
		CommonUtil.SearchLinkButton("BackButton", "linkButton_back", friendList.transform, gameObject, "OnClickBackFromFriend");
	}

	/// <summary>フォーメーションリストボタンが押された時、ステージ選択に戻る</summary>
	public void OnClickBackFromFormation()
	{
		CommonSys.GetSystem().ChangeScene("Stageselect");
	}

	/// <summary>フォーメーションリストに切り替える</summary>
	public void OnClickBackFromFriend()
	{
        // 戻るボタンが押された時の処理
        CreateFormationList();
	}

    private void ChangeTitle(string spriteName)
    {
        // UIを変更時
        if (SPriteTlLabel != null)
        {
            SPriteTlLabel.spriteName = spriteName;
        }
    }
}
