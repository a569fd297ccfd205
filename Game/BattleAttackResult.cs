/*
 * Carries an attack's outcome in plain fields. The two constant groups reuse the values 0 to 3, so
 * compare each field only against its own group.
 */
using UnityEngine;

public class BattleAttackResult {
	
	public const int	 IGNORED	= 0;
	public const int	 MISS		= 1;
	public const int	 HIT		= 2;
	public const int	 CRITICAL	= 3;
	public const int	 JUSTEVADE	= 4;
	public const int	 INVULNERABLE = 5;
	  	
	public const int     NO_CHANGE	= 0;
	public const int     STAGGER 	= 1;
	public const int     DOWN		= 2;
	public const int	 DEAD		= 3;
	
	public int	hitResult;
	public int	knockbackResult;
	public float	damage;
}
