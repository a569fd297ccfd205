// Element numbers (BattleCharacterCore.element, element2): 0 none, 1 neutral (ReadServer: 1 /*無属性*/).
public static class eELEMENT
{
	public const int eELEMENT_NULL = 0;
	public const int eELEMENT_NEUTRAL = 1;
}
