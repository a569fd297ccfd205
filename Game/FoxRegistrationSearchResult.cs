// Values of PainSys.GetFoxSDK() (foxEnable from the server; 1 is on).
public static class FoxRegistrationSearchResult
{
	public const int BARRAGE_OFF = 0;
}
