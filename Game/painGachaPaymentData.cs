/*
 * Payment details for one gacha play option: paid item, amount, counts before and after, and a
 * confirm flag. Defaults to one play that needs confirmation.
 */
using System;

[Serializable]
public class painGachaPaymentData
{
    public int paymentID;
    public int playNum;
    public bool needConfirm;
    public int itemID;
    public string name;
    public string resource;
    public int payNum;
    public int numBefore;
    public int numAfter;
    public string text;

    public painGachaPaymentData()
    {
        paymentID = 0;
        playNum = 1;
        needConfirm = true;
        itemID = 0;
        name = string.Empty;
        resource = string.Empty;
        payNum = 0;
        numBefore = 0;
        numAfter = 0;
        text = string.Empty;
    }
}
