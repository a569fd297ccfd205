/*
 * Short user summary: ID, name, two money counts, battle points with timers, friend points and
 * friend code.
 */
using System;

[Serializable]
public class painUserShortData
{
    public string userId;
    public string userName;
    public int gameMoney;
    public int magicMoney;
    public int battlePoint;
    public int maxBattlePoint;
    public int battlePointTime; //バトルポイント全快までの時間 
    public int recoverInterval; //バトルポイント回復までの時間
    public int frendPoint;
    public string friendCode;

    public painUserShortData()
    {
        userId = string.Empty;
        userName = string.Empty;
        gameMoney = 0;
        magicMoney = 0;
        // Battle points start full at 10 of 10; recoverInterval is not set and stays zero.
        battlePoint = 10;
        maxBattlePoint = 10;
        battlePointTime = 0;
        frendPoint = 0;
        friendCode = string.Empty;
    }
}
