// PainSys.BattleAreaMode: 0 none, 1 back to the area in stage select (PainStageSelect), EVENT an event stage.
public class BattlePoint
{
	public enum TYPE
	{
		EVENT = 2,
	}
}
