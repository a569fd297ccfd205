/*
 * My-page response: user summary, title, level and experience, counts, login stamp data,
 * curriculum, featured unit, visual parts, message and task counts, and event banners.
 */
using System;

[Serializable]
public class painMyPage_GetData : painGetCoreData
{
	public painUserShortData userData;

    public string titleName;
    public int level;
    public int exp;
    public int nextExp;
    public int orgaCost;
    public int inventNum;
    public int frendNum;
    public painLoginStampData loginData;
    public painLoginStampData continuousLoginData;
    public string informationText;
    public string CurriculumName;
    public int CurriculumTime;
    public painUnitData unit;
    public string visualPartID;
    public string[] visualPartIDs;
    public int messageNum;
    public int curriculumNum;
    public int clearTaskNum;
    public painEventBannerData[] eventBanner;
	public string[] splitModelIDs;	// パーツ分割しているユニットのID
	public string[] splitVoices;		// パーツ分割しているユニットで、マイルーム挨拶ボイスを再生する時のボイス

    public painMyPage_GetData()
    {
        titleName = string.Empty;
        level = 0;
        exp = 0;
        orgaCost = 0;
        inventNum = 0;
        frendNum = 0;
        CurriculumName = string.Empty;
        // Unlike the other numbers, CurriculumTime starts at 200 rather than zero; nextExp and the
        // message, curriculum and task counts keep the default zero.
        CurriculumTime = 200;
        visualPartID = string.Empty;
    }
}
