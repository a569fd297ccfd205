/*
 * Evade agent with two triggers and separate timers, both limited by evadeInterval and evadeRate.
 * Action, polled by the controller, steps back when the target starts a step-in or projectile
 * attack within evadeRadius. ProjectileInbound may take a random step when a projectile is within
 * 4 units, and otherwise sidesteps projectiles inside projectileEvadeRadius.
 */
using UnityEngine;

public class EvadeAgentGeneric : BaseCharacterControllerAgent
{
	private enum EvadeDirection
	{
		LEFT,
		RIGHT,
		BACK,
		FORWARD
	}
	
	private float sqrEvadeRadius;
	private float sqrProjectileEvadeRadius;
	private float lastEvadeTime;
	private float lastProjectileEvadeTime;
	
	public override void Initialize( AgentParameter agentParam, BaseBattleCharacterController agentOwner )
	{
		base.Initialize( agentParam, agentOwner );
		
		// These are squared once here, for example evadeRadius 5 gives 25, so later parameter
		// changes do not reach them.
		sqrEvadeRadius = parameter.evadeRadius * parameter.evadeRadius;
		sqrProjectileEvadeRadius = parameter.projectileEvadeRadius * parameter.projectileEvadeRadius;
	}
	
	public override bool Action()
	{
		BattleCharacterCore target = battleCharacter.targetEnemy;
		if( !target ) return false;
		
		CharacterAnimator myAnimator = target.characterAnimator;
		if( !myAnimator ) return false;
		
		if( Time.time - lastEvadeTime > parameter.evadeInterval && Random.value < parameter.evadeRate )
		{
			// The timer is set before the motion check, so any won roll uses up the interval.
			lastEvadeTime = Time.time;
			switch( myAnimator.currentMotionTag )
			{
			case CharacterMotionTag.ATTACK_STEPIN:
			case CharacterMotionTag.ATTACK_CREATE_PROJECTILE:
				Vector3 diffEnemyDistance = target.transform.position - this.battleCharacter.transform.position;
				if( diffEnemyDistance.sqrMagnitude < sqrEvadeRadius )
				{
					owner.SendMessage( "InputStep", Vector3.back );
				}
				// This returns true for these motions even out of range, which skips the attack
				// and move agents this frame.
				return true;
			}
		}
		
		return false;
	}
	
	public override void Prevent()
	{
		base.Prevent();
	}
	
	public override void ProjectileInbound(AttackEntity sender)
	{
		Vector3 diffProjectileDistance = sender.transform.position - battleCharacter.hitTransform.position;
		// 16 is 4 units squared. The sender is then marked ignored, so later calls for the same
		// entity skip this roll.
		if( !sender.ignored && diffProjectileDistance.sqrMagnitude < 16 )
		{
			// Each of the four directions has chance 0.25.
			if( Random.value < parameter.justEvadeRate )
				owner.SendMessage( "InputStep", (Random.value < 0.5) ? (( Random.value < 0.5) ? Vector3.forward : Vector3.back) : ((Random.value < 0.5) ? Vector3.right : Vector3.left ) );
			sender.ignored = true;
		}
		
		if( Time.time - lastProjectileEvadeTime > parameter.evadeInterval && Random.value < parameter.evadeRate )
		{
			if( diffProjectileDistance.sqrMagnitude < sqrProjectileEvadeRadius )
			{
				// With an absolute dot under 0.8509035 the projectile lies well to the side, so
				// the step is forward or back. When it is nearly ahead or behind, the step goes
				// sideways.
				float projectileDirection = Vector3.Dot( battleCharacter.transform.forward, diffProjectileDistance.normalized );
				if( projectileDirection < 0.8509035f && projectileDirection > -0.8509035f )
					owner.SendMessage( "InputStep", (Random.value < 0.5) ? Vector3.forward : Vector3.back );
				else
					owner.SendMessage( "InputStep", (Random.value < 0.5) ? Vector3.right : Vector3.left );
			}
			// This advances after every won roll, even when the projectile is out of range.
			lastProjectileEvadeTime = Time.time;
		}
	}
}
