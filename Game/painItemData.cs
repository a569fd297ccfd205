/*
 * Serializable item record used by the mail, login stamp, serial and item list responses; dataType
 * holds a DATA_TYPE value as an int. CopyData copies every field from another instance one by one,
 * and IsFavorite reads favoriteEnable as a flag.
 */
using System;

[Serializable]
public class painItemData
{
    public enum DATA_TYPE
    {
        UNIT = 1,
        ITEM = 2,
        GAMEMONEY = 3,
        MANASTONE = 4,
        EXP = 5,
        FRIENDPOINT = 6,
    };

	public int itemID;
    public int ID;
    public string productID;
    public string text;
    public int price;
    public int num;
    public int useAPI;
    public bool use;
    public string name;
    public string modelID;
    public int dataType;
    public int category;
    public int level;
    public int rarity;
    public int rank;
    public int attribute;
    public int attribute2;
    public int favoriteEnable;
    public int lockEnable;

    /// <summary>
    /// itemID and dataType are not set here and stay zero; the strings start empty rather than
    /// null.
    /// </summary>
    public painItemData()
    {
        ID = 0;
        productID = string.Empty;
        name = string.Empty;
        text = string.Empty;
        price = 0;
        num = 0;
        useAPI = 0;
        use = false;
        modelID = string.Empty;
        category = 0;
        level = 0;
        rarity = 0;
        rank = 0;
        attribute = 0;
        attribute2 = 0;
        favoriteEnable = 0;
        lockEnable = 0;
    }

    /// <summary>
    /// refer must not be null; string fields end up shared with refer.
    /// </summary>
    public void CopyData(painItemData refer)
    {
        itemID = refer.itemID;
        ID = refer.ID;
        productID = refer.productID;
        text = refer.text;
        price = refer.price;
        num = refer.num;
        useAPI = refer.useAPI;
        use = refer.use;
        name = refer.name;
        modelID = refer.modelID;
        dataType = refer.dataType;
        category = refer.category;
        level = refer.level;
        rarity = refer.rarity;
        rank = refer.rank;
        attribute = refer.attribute;
cmnDebug.Log("refer.attribute2 : " + refer.attribute2);
        attribute2 = refer.attribute2;
        favoriteEnable = refer.favoriteEnable;
        lockEnable = refer.lockEnable;
    }

    /**
         * @brief お気に入りか?
         * @return ture:お気に入り
        */
    public bool IsFavorite
    {
        get
        {
            // Only exactly 1 counts as favourite; 2 or -1 read as false.
            return favoriteEnable == 1;
        }
    }
}
