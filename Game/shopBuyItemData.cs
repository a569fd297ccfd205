/// <summary>
/// shop/BuyItem のリクエストを格納する構造体
/// </summary>
public class shopBuyItemRequest
{
    public int manastones; //世帯の所持数
    public int productId; //購入したい商品のID
    public int buyNum; //購入個数
}

/// <summary>
/// shop/BuyItem のレスポンスを格納する構造体
/// </summary>
public class shopBuyItemResponse : painGetCoreData
{
    public int manastonesBefore; //マナ・ストーンの購入前数
    public int manastonesAfter; //マナ・ストーンの購入後数
    public shopItemProduct buyProduct; //購入した商品
    public int buyNum; //購入個数
}
