/*
 * Aggressive attack agent with no wait on its own motion. Once per attackInterval it rolls a
 * chance tied to the target's motion. On success it fires the picked weapon, or steps forward when
 * nothing is usable. A normal-attack pick starts a chain that claims exclusive action and follows
 * chainId links until none remain.
 */
using UnityEngine;

public class AttackAgentRage : BaseCharacterControllerAgent
{
	enum AttackMode
	{
		NONE,
		NORMAL_ATTACK_CHAIN
	}

	private float lastAttackTime;
	
	private AttackMode attackMode;
	private Weapon useNormalAttack;
	
	public override void Initialize( AgentParameter agentParam, BaseBattleCharacterController agentOwner )
	{
		base.Initialize( agentParam, agentOwner );
		
		lastAttackTime = Time.time;
	}
	
	public override bool Action()
	{
		BattleCharacterCore target = battleCharacter.targetEnemy;
		if( !target ) return false;
		
		CharacterAnimator myAnimator = target.characterAnimator;
		if( myAnimator )
		{
			switch( attackMode )
			{
			case AttackMode.NONE:
				if( Time.time - lastAttackTime > parameter.attackInterval )
				{
					// The rate is precisionAttackRate while the target recovers or is hit, zero
					// while it is down, getting up or dead, and attackRate otherwise.
					float attackRate = parameter.attackRate;
					switch( myAnimator.currentMotionTag )
					{
					case CharacterMotionTag.ATTACK_FOLLOW_THROUGH:
					case CharacterMotionTag.SKILL_FOLLOW_THROUGH:
					case CharacterMotionTag.DAMAGE:
					case CharacterMotionTag.STEP_FOLLOW_THROUGH:
						attackRate = parameter.precisionAttackRate;
						break;
					case CharacterMotionTag.DOWN:
					case CharacterMotionTag.GET_UP:
					case CharacterMotionTag.DEAD:
						attackRate = 0;
						break;
					}
					
					if( Random.value < attackRate )
					{
						WeaponSlot nextWeapon = SelectWeapon( true, true, true );
						// UNKNOWN leads to a forward step, and FireWeapon below then returns at
						// once. A normal-attack pick fires its first hit in this same call.
						switch( nextWeapon )
						{
						case WeaponSlot.UNKNOWN:
							owner.SendMessage( "InputStep", Vector3.forward );
							break;
						case WeaponSlot.NORMAL_ATTACK:
							useNormalAttack = battleCharacter.GetNormalAttackFromRange( false, battleCharacter.sqrEnemyDistance );
							attackMode = AttackMode.NORMAL_ATTACK_CHAIN;
							_exclusiveAction = true;
							break;
						}
						FireWeapon( nextWeapon );
					}
					// This is set after every interval pass whether or not the roll succeeds, so
					// rolls come exactly once per attackInterval.
					lastAttackTime = Time.time;
				}
				break;
			// The link is refired while it can fire. Otherwise the next link is found by chainId,
			// and having none ends the chain and its exclusive claim.
			case AttackMode.NORMAL_ATTACK_CHAIN:
				if( ! useNormalAttack.CanFire( false ) )
				{
					useNormalAttack = battleCharacter.GetNormalAttackFromChainId( false, useNormalAttack.chainId );
					if( ! useNormalAttack )
					{
						attackMode = AttackMode.NONE;
						_exclusiveAction = false;
					}
					else
						FireWeapon( WeaponSlot.NORMAL_ATTACK );
				}
				else
					FireWeapon( WeaponSlot.NORMAL_ATTACK );
				
				break;
			}
		}
		
		return false;
	}
	
	public override void Prevent()
	{
		base.Prevent();
		attackMode = AttackMode.NONE;
		
	}
}
