/*
 * Simplified attack agent. Once per attackInterval it rolls attackRate, which is zero while the
 * target is damaged, down, getting up or dead. On success it fires any picked skill, but answers a
 * normal-attack pick with a backward step.
 */
using UnityEngine;

public class AttackAgentTutorial : BaseCharacterControllerAgent
{
	private float lastAttackTime;
	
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
		if( !myAnimator ) return false;
		
		if( Time.time - lastAttackTime > parameter.attackInterval )
		{
			float attackRate = parameter.attackRate;
			switch( myAnimator.currentMotionTag )
			{
			case CharacterMotionTag.DAMAGE:
			case CharacterMotionTag.DOWN:
			case CharacterMotionTag.GET_UP:
			case CharacterMotionTag.DEAD:
				attackRate = 0;
				break;
			}
			
			if( Random.value < attackRate )
			{
				WeaponSlot nextWeapon = SelectWeapon( true, true, true );
				// An UNKNOWN pick also reaches FireWeapon, which sends nothing for it.
				if( nextWeapon != WeaponSlot.NORMAL_ATTACK )
					FireWeapon( nextWeapon );
				else
					owner.SendMessage( "InputStep", Vector3.back );
			}
			lastAttackTime = Time.time;
		}
		
		return false;
	}
}
