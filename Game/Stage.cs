// stageDetailInfo.displayType: stages above FIXED get the special frame (PainEventTopWindow).
public class Stage
{
	public enum DISPLAY_TYPE
	{
		FIXED = 0,
	}
}
