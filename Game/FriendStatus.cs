using UnityEngine;

/// <summary>
/// フレンドステータス 
/// </summary>
public enum FriendStatus
{
	/// <summary>
	/// Zero means no relationship, which is also the default for an unset field.
	/// </summary>
	None = 0,
	Friend,        // フレンド
	Request,       // 申請中
	Pending,       // 要承認
}
