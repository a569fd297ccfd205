/*
 * Holds the unit list, rebuilt from arrays. SetData copies an array in order. SetDataOverwrite
 * replaces entries that have a matching pictureBookID, ignores unmatched ones, and falls back to
 * SetData when no list exists yet.
 */
using System.Collections.Generic;

public class PictureBookData
{
	private List<painPictureBookData>		mUnits;
	
	public List<painPictureBookData> GetUnitList()
	{
		return mUnits;
	}
	
	public void SetData(painPictureBookData[] iUnits)
	{
		if (mUnits == null)
			mUnits = new List<painPictureBookData>();
		mUnits.Clear();

		foreach (painPictureBookData data in iUnits)
		{
			mUnits.Add(data);
		}
	}

	public void SetDataOverwrite(painPictureBookData[] iUnits)
	{
		if (mUnits == null)
		{
			SetData(iUnits);
			return;
		}
		
		foreach (painPictureBookData data in iUnits)
		{
			for (int i = 0; i < mUnits.Count; ++i)
			{
				if(data.pictureBookID == mUnits[i].pictureBookID)
				{
					mUnits[i] = data;
					break;
				}
			}
		}
	}
}
