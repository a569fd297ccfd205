/*
 * Integer form of the agent tuning values, each a hundred times its runtime value. It also holds
 * the type names the computer controller uses to build its move, attack and evade agents.
 */
using UnityEngine;

public class AgentParameterData
{
	public int nearDistance;
	public int farDistance = 2500;
	public int goodDistance = 1200;
	public int moveInterval = 30;
	public int moveRate = 15;
	public int attackInterval = 20;
	public int attackRate = 10;
	public int precisionAttackRate = 20;
	public int evadeInterval = 20;
	public int evadeRate = 20;
	public int evadeRadius = 500;
	public int projectileEvadeRadius = 1200;
	public int justEvadeRate = 10;
	/// <summary>
	/// Each name is resolved with Type.GetType, and the created instance is cast to
	/// BaseCharacterControllerAgent, so it must name a subclass of it.
	/// </summary>
	public string useMoveAgent = "MoveAgentGeneric";
	public string useAttackAgent = "AttackAgentGeneric";
	public string useEvadeAgent = "EvadeAgentGeneric";
}
