/*
 * Registration request carrying only the chosen user name.
 */
using System;

[Serializable]
public class painNewUserEntry_SendData : painSendCoreData
{
    public string userName;
}
