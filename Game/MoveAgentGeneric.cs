/*
 * Three-state movement agent. From IDLE, once per moveInterval, it starts advancing beyond
 * farDistance, starts retreating inside nearDistance, or else may sidestep with chance moveRate.
 * ADVANCE and RETREAT step on every call until goodDistance is crossed. It never claims exclusive
 * action.
 */
using UnityEngine;

public class MoveAgentGeneric : BaseCharacterControllerAgent
{
	private enum MOVE_STATE
	{
		IDLE,
		ADVANCE,
		RETREAT,
	}

	private MOVE_STATE moveState;
	private float lastMoveTime;
	
	public override void Initialize( AgentParameter agentParam, BaseBattleCharacterController agentOwner )
	{
		base.Initialize( agentParam, agentOwner );
	}
	
	public override bool Action()
	{
		bool exclusive = false;
		switch( moveState )
		{
		case MOVE_STATE.IDLE:
			if( Time.time - lastMoveTime > parameter.moveInterval )
			{
				// Distances are compared squared; the default farDistance of 25 gives 625. With
				// nearDistance 0 no retreat starts, since a squared distance is never below 0.
				if( battleCharacter.sqrEnemyDistance > parameter.farDistance * parameter.farDistance )
					moveState = MOVE_STATE.ADVANCE;
				else if( battleCharacter.sqrEnemyDistance < parameter.nearDistance * parameter.nearDistance )
					moveState = MOVE_STATE.RETREAT;
				else if( Random.value < parameter.moveRate )
					owner.SendMessage( "InputStep", (Random.value < 0.5) ? Vector3.right : Vector3.left );
				
				lastMoveTime = Time.time;
			}
			break;
		case MOVE_STATE.ADVANCE:
			if( battleCharacter.sqrEnemyDistance < parameter.goodDistance * parameter.goodDistance )
				moveState = MOVE_STATE.IDLE;
			else
				owner.SendMessage( "InputStep", Vector3.forward );
			break;
		case MOVE_STATE.RETREAT:
			if( battleCharacter.sqrEnemyDistance > parameter.goodDistance * parameter.goodDistance )
				moveState = MOVE_STATE.IDLE;
			else
				owner.SendMessage( "InputStep", Vector3.back );
			break;
		}
		
		return exclusive;
	}
	
	public override void Prevent()
	{
		base.Prevent();
		
		// Returning to IDLE drops any advance or retreat when the controller calls Prevent.
		moveState = MOVE_STATE.IDLE;
	}
}
