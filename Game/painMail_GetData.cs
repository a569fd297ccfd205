/*
 * Mail list response: entries, counts and badge numbers; data starts null.
 */
using System;

[Serializable]
public class painMail_GetData : painGetCoreData
{
	public MailData[] data;
	public int max;
	public int listMax;
	public int[] badgeNumbers;

	public painMail_GetData()
	{
		data = null; 
		max = 0;
		badgeNumbers = null;
	}
}
