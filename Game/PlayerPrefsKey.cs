/*
 * Constant key strings for PlayerPrefs lookups, shared through the class.
 */
using UnityEngine;

public class PlayerPrefsKey
{
    // プッシュ通知用　ID
    public const string NOTICE_REGISTER_ID = "NoticeRegisterId";
}
