/*
 * Mail request bodies for one mail number or an array of numbers, with type and flag.
 */
using System;

[Serializable]
public class painMail_SendData : painSendCoreData
{
	public int no;
	public int type;
    public bool flag;
}

[Serializable]
public class painMail_SendDataArray : painSendCoreData
{
	public int[] no;
	public int type;
    public bool flag;
}
