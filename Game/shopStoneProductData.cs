/// <summary>
/// /ShopStoneProduct のリクエストを格納する構造体
/// </summary>
public class shopStoneProductRequest
{
    /// <summary>
    /// 0 means age is not taken into account.
    /// </summary>
    public int ageGroup; //年齢層 1～4（～19, 20～29, 30～39, 40～/いずれかの年齢/加味しない場合は0）
}

/// <summary>
/// /ShopStoneProduct のレスポンスを格納する構造体
/// </summary>
public class shopStoneProductList : painGetCoreData
{
    public int chargeLimit; //課金限度額(年間) 円
    public shopStoneProduct[] productList; //マナ・ストーン商品の一覧
}

/// <summary>
/// shopStoneProductList に入っている商品情報の構造体
/// </summary>
public class shopStoneProduct
{
    public string productId; //商品ID
    public int price; //値段
    public int manastones; //商品のマナ・ストーン数
    public string name;//商品名20文字まで
}
