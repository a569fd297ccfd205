using System;

/// <summary>
/// /ManastoneDetail のレスポンスを格納する構造体
/// </summary>
[Serializable]
public class manastoneDetailData : painGetCoreData
{
    public int obtained;
    public int bought;
}
