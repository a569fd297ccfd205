// Text ids of the "Automaton" table.
public static class TextDatabase
{
	public const int AUTOMATON_ID_130210 = 130210;
	public const int AUTOMATON_ID_130220 = 130220;
	public const int AUTOMATON_ID_130230 = 130230;
}
