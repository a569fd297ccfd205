/*
 * Draw result: a movie number plus item and unit arrays.
 */
using System;

[Serializable]
public class painGachaResult_GetData : painGetCoreData
{
    public int movieNo;
    public painUnitData[] itemData;
    public painUnitData[] unitData;
}
