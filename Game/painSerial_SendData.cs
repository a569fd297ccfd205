/*
 * Request body carrying a single serial code string.
 */
using System;

[Serializable]
public class painSerial_SendData : painSendCoreData
{
    public string code;
}
