/// <summary>
/// Login stamp card: cells, current and next rewards, and stamp counts, all zero or null when new.
/// </summary>
public class painLoginStampData
{
	public painLoginStampCellData[] cellList;
	public painItemData[] loginBonus;
    public painItemData[] nextLoginBonus;
    public int stampNum;
    public int nextStampNum;
    public int stampNumMax;

	public painLoginStampData()
	{
        loginBonus = null;
		stampNum = 0;
		stampNumMax = 0;
	}
}

/// <summary>
/// One stamp cell: number and resource name, zero and null by default.
/// </summary>
public class painLoginStampCellData
{
	public int stampNo;
	public string resource;
	
	public painLoginStampCellData()
	{
		stampNo = 0;
		resource = null;
	}
}
