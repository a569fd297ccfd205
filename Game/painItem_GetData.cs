/*
 * Single-item response, plus an add-item response with ID, count, level and present value.
 */
using System;

[Serializable]
public class painItem_GetData : painGetCoreData
{
	public painItemData itemData;
}

[Serializable]
public class painItem_AddItem : painGetCoreData
{
    public int itemID;
    public int num;
    public int level;
    public int present;
}
