/*
 * Supplies the friend list scroll with its rows. Awake reads the friend array from
 * PainSys.r_battleData, appends "_icon" to each icon id that lacks it, then sets the row count and
 * registers createFriendList. createFriendList fills row no with that friend through
 * PainFriendLiCreate.
 */
using UnityEngine;

public class PainParentsListForFriends : MonoBehaviour
{

	private PainListScroll	friendScroll;

	// **********************************
	// ***** フレンドリストとの照合 *****
	// **********************************
	private PainFriendInfo[] friendInfo;
	private painIconData[] friendIcon;

	// Use this for initialization
	private void Awake() {
		friendInfo = PainSys.r_battleData.friendInfo;
		// With no friend array, the scroll is left without a row count or fill callback.
		if(friendInfo != null)
		{
			int num = friendInfo.Length;

			// ここで末尾に"_icon"文字列を加える
			for (int i = 0; i < num; ++i) {
				if (friendInfo[i] != null && friendInfo[i].friendIconInfo !=null && !friendInfo[i].friendIconInfo.iconID.Contains("_icon")) {
					// The Contains check keeps the suffix from repeating: "abc" becomes "abc_icon"
					// once and stays so on a later Awake. The shared r_battleData objects are
					// changed in place.
					friendInfo[i].friendIconInfo.iconID += "_icon";
				}
			}			

			friendScroll = this.gameObject.GetComponent<PainListScroll>();
			if (friendInfo != null) {
				friendScroll.dataMaxNum = num;
				friendScroll.ResetFunc(this.createFriendList);
			}
		}
	}
	
	public bool createFriendList(int no, GameObject obj)
	{
		// Indexes out of range and null entries are skipped but still return true.
		if (friendInfo != null && friendInfo.Length > no && friendInfo[no] != null) {
// ********** プレセレクションのサムネイル表示 **********
			// Frameのラベルを見つける
			PainFriendLiCreate friScript = obj.GetComponent<PainFriendLiCreate>();
			// The list serves the helper pick and PvP's opponent pick: the row's choice goes to the scene's system.
			var osys = CommonSys.GetSystem() as PainFormationAndOpponentSelect;
			// The opponent-select system is used when present; otherwise the system is taken as
			// friend select.
			System.Func<int, bool> select = osys != null ? osys.selectFriendNo : (CommonSys.GetSystem() as PainFormationAndFriendSelect).selectFriendNo;

			if (friScript != null) {
				friScript.SetFriendData(no, friendInfo[no], friendInfo[no].friendIconInfo, select);
			}
		}
		return true;
	}
}
