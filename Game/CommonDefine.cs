// Common constants of the automaton screens.
public class CommonDefine
{
	// PainMainAutomaton.SetPlayerControlView: which collider turns the model (0: none).
	public enum PLAYER_CONTROL_VIEW_TYPE
	{
		MAIN_WINDOW = 1,	// the automaton top screen
		SUB_WINDOW = 2,		// the custom window
	}
}
