/*
 * Request body carrying only a device token string.
 */
using System;

[Serializable]
public class painMyPage_SendData
{
    public string deviceToken;
}
