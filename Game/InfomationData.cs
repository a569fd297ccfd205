/// <summary>
/// Plain data holders for a gacha exchange: a starting state with points, a stone count and a list
/// of gacha entries, a request naming a gacha and a play count, and a reply with a payment item and
/// a list of results. Each class that has getDumpString builds multi-line text of "[field]:value"
/// lines and appends each child's dump under an indexed header.
/// </summary>
public class testInitData
{
	public int gachaPts;
	public int stone;
	public testGachaMaster[] gachaMasterList;

	public string getDumpString ()
	{
		string retStr = string.Empty;

		retStr += "[gachaPts]:" + gachaPts.ToString () + "\n";
		retStr += "[stone]:" + stone.ToString () + "\n";
		// gachaMasterList is read here without a null check, so it must be assigned before
		// dumping.
		for(int i = 0; i < gachaMasterList.Length; i++)
		{
			retStr += "gachaMasterList[" + i + "]\n" + gachaMasterList[i].getDumpString ();
		}

		return retStr;
	}
}
	
public class testGachaMaster
{
	public int gachaId;
	public int type;
	public string name;
	public int paymentItemId;
	public int paymentItemNum;
	public int playNumMax;

	public string getDumpString ()
	{
		string retStr = string.Empty;

		retStr += "[gachaId]:" + gachaId.ToString () + "\n";
		retStr += "[type]:" + type.ToString() + "\n";
		retStr += "[name]:" + name + "\n";
		retStr += "[paymentItemId]:" + paymentItemId.ToString () + "\n";
		retStr += "[paymentItemNum]:" + paymentItemNum.ToString () + "\n";
		retStr += "[playNumMax]:" + playNumMax.ToString () + "\n";
		return retStr;
	}		
}

public class testClickSendData
{
	public int gachaId;
	public int playNum;
}

public class testClickReceiveData
{
	public int paymentItemId;
	public int paymentItemNum;
	public testGachaResult[] gachaResultList;

	public string getDumpString ()
	{
		string retStr = string.Empty;

		retStr += "[paymentItemId]:" + paymentItemId.ToString () + "\n";
		retStr += "[paymentItemNum]:" + paymentItemNum.ToString () + "\n";
		// A null result list is skipped, so the dump then ends after the two payment lines.
		if (gachaResultList != null)
		{
			for(int i = 0; i < gachaResultList.Length; i++)
			{
				retStr += "gachaResultList[" + i + "]\n" + gachaResultList[i].getDumpString ();
			}
		}

		return retStr;
	}
}

public class testGachaResult
{
	public int itemId;
	public int num;
	public string name;

	public string getDumpString ()
	{
		string retStr = string.Empty;

		retStr += "[itemId]:" + itemId.ToString () + "\n";
		retStr += "[num]:" + num.ToString () + "\n";
		retStr += "[name]:" + name + "\n";

		return retStr;
	}
}
