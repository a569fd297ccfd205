/*
 * Defines the integer error codes 601 through 610 for friend operations as constants, one for each
 * failure case noted beside it; the class holds no state or logic.
 */
using UnityEngine;

[System.Serializable]
public class PainFriendError {
	public const int ERR_BE_NOT_ENABLE_TO_FRIEND	= 601;	//フレンド登録できない状態
	public const int ERR_FRIEND_FULL_MINE			= 602;	//自分のフレンドが上限超え
	public const int ERR_FRIEND_FULL_OTHER			= 603;	//相手のフレンドが上限超え
	public const int ERR_ALREADY_FRIEND				= 604;	//フレンド登録済み
	public const int ERR_SOMETHING					= 605;	//不明処理
	public const int ERR_NOT_MY_FRIEND				= 606;	//自分のフレンドではない
	public const int ERR_NONE_FRIEND				= 607;	//フレンドリクエストが存在しない
	public const int ERR_NOT_POSTED_USER_ID		= 608;	//フレンドコード無効
	public const int ERR_ALREADY_SEND_APPRICATION	= 609;	//フレンド申請済み
	public const int ERR_ALREADY_RECEIVED_APPLICATION = 610;	//フレンド申請を受けている
}
