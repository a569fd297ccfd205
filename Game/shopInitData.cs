using System;

/// <summary>
/// shop/Init のレスポンスを格納する構造体
/// </summary>
[Serializable]
public class shopInitData : painGetCoreData
{
    /// <summary>
    /// This key is sent back in the friend and locker extension requests.
    /// </summary>
    public string shopKey; // ロック用ショップキー 文字列32文字
    public int manastones; // 所持マナ・ストーン数
    public int chargeAmountOfMonth; // 課金合計額(月間)
    public int friendNumLimit; //友達上限
    public int friendNumLimitMax; //友達上限の上限
    public int lockerNumLimit; //アイテム所持上限
    public int lockerNumLimitMax; //アイテム所持上限の上限
    public shopTopPanelData stonePanel; //「ショップ画面　マナ・ストーン商品一覧タイトル文追加」の文字列
    public shopTopPanelData itemPanel; //「ショップ画面　アイテム商品一覧タイトル、説明文追加」の文字列
    public shopTopPanelData friendPanel; //「ショップ画面　友達数拡張タイトル、説明文追加」の文字列
    public shopTopPanelData lockerPanel; //「ショップ画面　アイテム所持数タイトル、説明文追加」の文字列
    public painUserShortData userData;
}

/// <summary>
/// shopInitData に含まれる構造体
/// </summary>
public class shopTopPanelData
{
    public string title;
    public string text;
}
