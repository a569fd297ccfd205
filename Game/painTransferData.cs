/*
 * Transfer shapes: the send body holds a code, the reply returns a user ID and friend code, and
 * the publish reply returns a code. Their strings default to empty.
 */
using System;

[Serializable]
public class painTransfer_SendData : painSendCoreData
{
    public string code;
}

[Serializable]
public class painTransfer_GetData : painGetCoreData
{
    public string user_id;
    public string friendCode;

    public painTransfer_GetData()
    {
        user_id = string.Empty;
        friendCode = string.Empty;
    }
}

[Serializable]
public class painTransferPublish_GetData : painGetCoreData
{
    public string code;

    public painTransferPublish_GetData()
    {
        code = string.Empty;
    }
}
