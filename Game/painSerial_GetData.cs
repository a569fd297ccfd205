/*
 * Serial code response: result code, message and prize item list.
 */
using System;

[Serializable]
public class painSerial_GetData : painGetCoreData
{
    public int code;
    public string message;
    public painItemData[] prizeList;
}
