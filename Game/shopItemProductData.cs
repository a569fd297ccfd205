/// <summary>
/// /ShopItemProduct のレスポンスを格納する構造体
/// </summary>
public class shopItemProductList : painGetCoreData
{
    public shopItemProduct[] productList; //アイテム商品の一覧
}

/// <summary>
/// shopItemProductList に入っている商品情報の構造体
/// </summary>
public class shopItemProduct
{
    public int productId; //商品ID
    public int revision; //リビジョン
    public int price; //値段 マナ・ストーン
    /// <summary>
    /// buyNumMax is not applied by the quantity buttons, which cap at 99 on their own.
    /// </summary>
    public int buyNumMax; //最大購入可能数
    public string name;//商品名20文字まで
    public string text; //商品説明 400文字まで
    public string resource; // 画像 リソースの名前
}
