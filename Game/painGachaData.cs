/*
 * One gacha entry from the server: group, texture, kind, texts, item count, enable and inventory
 * flags, and separate single and plural payment details. The string constants come in plain and
 * _10 pairs, and TYPE names values for the int type field.
 */
using System;

[Serializable]
public class painGachaData
{
	public const string KENBU_GACHA = "kenbu";
	public const string KENBU_10_GACHA = "kenbu_10";
	public const string FRIEND_GACHA = "friend";
	public const string FRIEND_10_GACHA = "friend_10";
	public const string ACCESSORY_GACHA = "accessory";
	public const string ACCESSORY_10_GACHA = "accessory_10";
	public const string EVENT_GACHA = "event";
	public const string EVENT_10_GACHA = "event_10";
	public const string PREMIUM_GACHA = "premium";
	public const string PREMIUM_10_GACHA = "premium_10";

    public uint gachaGroupID;
    public int gachaID;
    public string texID;
    public int type;
    public string title;
    public string text;
    public int itemNum;
    public bool enabled;
    public bool inventoryFull;
    public bool pluralEnable;
    public painGachaPaymentData paymentSingle;
    public painGachaPaymentData paymentPlural;

    public enum TYPE
    {
        NON     = 0,
		PAY		= 1,
		FREE	= 2,
		EVENT	= 3,
        FRIEND  = 4,
        /// <summary>
        /// No member has the value 5.
        /// </summary>
        ETC     = 6,
    };

    public painGachaData()
    {
        gachaID = 0;
        texID = string.Empty;
        // A new instance defaults to FRIEND, not NON, and has plural play enabled.
        type = (int)TYPE.FRIEND;
        title = string.Empty;
        text = string.Empty;
        itemNum = 0;
        pluralEnable = true;
    }
}
