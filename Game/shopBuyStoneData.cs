/// <summary>
/// shop/BuyStone のリクエストを格納する構造体
/// </summary>
public class shopBuyStoneRequest
{
    public string productId; //購入したい商品のID
    public string orderId; //GooglePlayのオーダーID
    public string receipt; //GooglePlayの決済完了レシート
    public string signature; //GooglePlayの署名

    public shopBuyStoneRequest()
    {
        productId = string.Empty;
        orderId = string.Empty;
        receipt = string.Empty;
        signature = string.Empty;
    }
}

/// <summary>
/// shop/BuyStone のレスポンスを格納する構造体
/// </summary>
public class shopBuyStoneResponse : painGetCoreData
{
    public int manastonesBefore; //マナ・ストーンの購入前数
    public int manastonesAfter; //マナ・ストーンの購入後数
    public shopStoneProduct buyProduct; //購入した商品
}
