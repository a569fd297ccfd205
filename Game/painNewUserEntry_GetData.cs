/*
 * Registration response with the new user ID and friend code.
 */
using System;

[Serializable]
public class painNewUserEntry_GetData : painGetCoreData
{
    public string user_id;
    public string friendCode;
}
