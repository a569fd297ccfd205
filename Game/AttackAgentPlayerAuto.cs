/*
 * Automatic attack agent that waits while its own character steps or follows through, then rolls
 * an attack chance tied to the target's motion. On success it picks a usable weapon. A skill is
 * fired at once. A normal attack instead starts a chain that holds exclusive action and keeps
 * firing each call until no further chain link exists. Prevent drops any chain.
 */
using UnityEngine;

public class AttackAgentPlayerAuto : BaseCharacterControllerAgent
{
	enum AttackMode
	{
		NONE,
		NORMAL_ATTACK_CHAIN
	}

	/// <summary>
	/// Seconds to wait after the own character leaves a step or follow-through motion, and also the
	/// minimum gap between attack rolls.
	/// </summary>
	const float SLEEP_TIME = 0.3f;

	private CharacterAnimator myAnimator;
	private float lastAttackTime;
	private float sleepTime;
	
	private AttackMode attackMode;
	private Weapon useNormalAttack;
	
	public override void Initialize( AgentParameter agentParam, BaseBattleCharacterController agentOwner )
	{
		base.Initialize( agentParam, agentOwner );
		
		lastAttackTime = Time.time;
		sleepTime = Time.time;
	}
	
	public override bool Action()
	{
		BattleCharacterCore target = battleCharacter.targetEnemy;
		if( !target ) return false;
		if( !battleCharacter.characterAnimator ) return false;
		
		// Any listed motion of the own character pushes sleepTime forward, so acting resumes only
		// SLEEP_TIME after the motion ends.
		switch( battleCharacter.characterAnimator.currentMotionTag )
		{
		case CharacterMotionTag.STEP:
		case CharacterMotionTag.STEP_FOLLOW_THROUGH:
		case CharacterMotionTag.ATTACK_FOLLOW_THROUGH:
		case CharacterMotionTag.SKILL_FOLLOW_THROUGH:
		case CharacterMotionTag.SUPERSKILL_FOLLOW_THROUGH:
			sleepTime = Time.time;
			break;
		default:
			if( Time.time < sleepTime + SLEEP_TIME ) break;
			
			// This local reads the target's animator and hides the field of the same name.
			CharacterAnimator myAnimator = target.characterAnimator;
			if( myAnimator )
			{
				switch( attackMode )
				{
				case AttackMode.NONE:
					if( Time.time - lastAttackTime > parameter.attackInterval )
					{
						// The rate is precisionAttackRate while the target recovers or takes
						// damage, and zero while it is down, getting up or dead. Otherwise it is
						// attackRate, so with default data a roll succeeds with chance 0.2 or 0.1.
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
							// A normal-attack pick claims exclusive action, so the controller
							// calls only this agent until the chain ends. lastAttackTime is not
							// updated on this path.
							WeaponSlot nextWeapon = SelectWeapon( true, true, true );
							if( nextWeapon == WeaponSlot.NORMAL_ATTACK )
							{
								useNormalAttack = battleCharacter.GetNormalAttackFromRange( false, battleCharacter.sqrEnemyDistance );
								attackMode = AttackMode.NORMAL_ATTACK_CHAIN;
								_exclusiveAction = true;
							}
							else if( nextWeapon != WeaponSlot.UNKNOWN )
							{
								FireWeapon( nextWeapon );
								lastAttackTime = Time.time;
							}
						}
					}
					// This is reset on every NONE pass, so rolls come at most once per SLEEP_TIME
					// even when attackInterval is shorter.
					sleepTime = Time.time;
					break;
				// The current link is fired while it can fire. Once it cannot, the next link is
				// looked up by chainId, and a missing link ends the chain and releases exclusive
				// action.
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
			break;
		}
		
		return false;
	}
	
	/// <summary>
	/// The controller calls this while its character is damaged, down, getting up or dead.
	/// Returning to NONE abandons any running chain.
	/// </summary>
	public override void Prevent()
	{
		base.Prevent();
		attackMode = AttackMode.NONE;
		
	}
}
