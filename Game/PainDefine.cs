// Unit categories beside PainSys.CATEGORY (1 unit, 2 accessory, 3 visual).
public class PainDefine
{
	public static class paiCategoryID
	{
		public const int CORE = 4;	// no favourite button (PainItemDetailWindow)
	}
}
