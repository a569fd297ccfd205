/// <summary>
/// shop/ExtendFriendNum のリクエストを格納する構造体と 
/// /ExtendLockerNum のリクエストを格納する構造体は同じ構造
/// </summary>
public class shopCommonRequest
{
    public string shopKey; //ロック用ショップキー 文字列32文字
    public int manastones; // 世帯の所持数
    public int productId; // 購入したい商品のID
}

/// <summary>
/// shop/ExtendFriendNum のレスポンスを格納する構造体
/// </summary>
public class shopExtendFriendNumResponse : painGetCoreData
{
    public string shopKey; //ロック用ショップキー 文字列32文字
    public int manastonesBefore; //マナ・ストーンの購入前数
    public int manastonesAfter; //マナ・ストーンの購入後数
    public int friendNumLimitBefore; //友だち数上限の購入前数
    public int friendNumLimitAfter; //友だち数上限の購入後数
}

/// <summary>
/// shop/ExtendLockerNum のレスポンスを格納する構造体
/// </summary>
public class shopExtendLockerNumResponse : painGetCoreData
{
    public string shopKey; //ロック用ショップキー 文字列32文字
    public int manastonesBefore; //マナ・ストーンの購入前数
    public int manastonesAfter; //マナ・ストーンの購入後数
    public int lockerNumLimitBefore; //アイテム所持上限の購入前数
    public int lockerNumLimitAfter; //アイテム所持上限の購入後数
}
