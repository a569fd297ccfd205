/*
 * Response holding an array of item records.
 */
using System;

[Serializable]
public class painItemList_GetData : painGetCoreData
{
	public painItemData[] itemData;
}
