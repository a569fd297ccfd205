/*
 * Request and response shapes for gacha: painGachaLot_SendData carries the gacha ID, payment ID,
 * play count and retry value for a draw, and painGacha_GetData returns groups, gachas, a user
 * summary and two keys. Constructors start the numbers at zero and the group strings empty.
 */
using System;

[Serializable]
public class painGachaLot_SendData : painSendCoreData
{
    public int gachaID;
    public int paymentID;
    public int playNum;
    public int retry;

    public painGachaLot_SendData()
    {
        gachaID = 0;
        paymentID = 0;
        playNum = 0;
        retry = 0;
    }
}

[Serializable]
public class painGacha_GetData : painGetCoreData
{
    public painGachaGroup[] gachaGroup;
    public painGachaData[] gacha;

    public painUserShortData userData;

    public int loyalKey;
    public int eventKey;

    public painGacha_GetData()
    {
        loyalKey = 0;
        eventKey = 0;
    }
}

[Serializable]
public class painGachaGroup
{
    public uint gachaGroupID;
    public int type;
    public string bannerID;
    public string text;

    public painGachaGroup()
    {
        gachaGroupID = 0;
        type = 0;
        bannerID = string.Empty;
        text = string.Empty;
    }
}
