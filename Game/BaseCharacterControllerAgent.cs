/*
 * Shared base for the move, attack and evade agents driven by the computer controller. Initialize
 * binds the shared AgentParameter, the controller and its BattleCharacterCore, and must come
 * before Action. Agents choose weapons with SelectWeapon and act by sending input messages to the
 * controller. exclusiveAction lets an agent claim the controller's turn until the agent or Prevent
 * clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class BaseCharacterControllerAgent
{
	protected AgentParameter parameter;
	protected BaseBattleCharacterController owner;
	protected BattleCharacterCore battleCharacter;

	protected bool _exclusiveAction = false;
	public bool exclusiveAction { get { return _exclusiveAction; } }
	/// <summary>
	/// Returning true stops the lower-priority agents from running in the same frame.
	/// </summary>
	public abstract bool Action();
	
	public virtual void Initialize( AgentParameter agentParam, BaseBattleCharacterController agentOwner )
	{
		parameter = agentParam;
		owner = agentOwner;
		battleCharacter = agentOwner.GetComponent<BattleCharacterCore>();
	}
	
	public virtual void Prevent()
	{
		_exclusiveAction = false;
	}
	
	public virtual void ProjectileInbound( AttackEntity sender )
	{
		// no action.
	}
	
	/// <summary>
	/// This collects each enabled slot usable at the current squared enemy distance, keyed 0 to n-1
	/// in the order normal, four skills, super, and picks one uniformly. For example, with normal
	/// attack and second skill available, Random.value 0.7 gives floor(1.4)=1, the second skill. It
	/// returns UNKNOWN when none qualify.
	/// </summary>
	protected WeaponSlot SelectWeapon( bool selectNormalAttack = true, bool selectSkill = true, bool selectSuperSkill = true )
	{
		Dictionary<int, WeaponSlot> options = new Dictionary<int, WeaponSlot>();

		float enemyDistance = battleCharacter.sqrEnemyDistance;
		
		if( selectNormalAttack )
		{
			Weapon normalAttack = battleCharacter.GetNormalAttackFromRange( false, enemyDistance );
			if( normalAttack ) options.Add( options.Count, WeaponSlot.NORMAL_ATTACK );
		}
		
		if( selectSkill )
		{
			bool canFire;
			
			canFire = (bool)battleCharacter.firstSkill && battleCharacter.firstSkill.CanFire( false, enemyDistance );
			if( canFire ) options.Add( options.Count, WeaponSlot.FIRST_SKILL );

			canFire = (bool)battleCharacter.secondSkill && battleCharacter.secondSkill.CanFire( false, enemyDistance );
			if( canFire ) options.Add( options.Count, WeaponSlot.SECOND_SKILL );

			canFire = (bool)battleCharacter.thirdSkill && battleCharacter.thirdSkill.CanFire( false, enemyDistance );
			if( canFire ) options.Add( options.Count, WeaponSlot.THIRD_SKILL );

			canFire = (bool)battleCharacter.fourthSkill && battleCharacter.fourthSkill.CanFire( false, enemyDistance );
			if( canFire ) options.Add( options.Count, WeaponSlot.FOURTH_SKILL );
		}
		
		if( selectSuperSkill )
		{
			bool canFire = (bool)battleCharacter.superSkill && battleCharacter.superSkill.CanFire( false, enemyDistance );
			if( canFire ) options.Add( options.Count, WeaponSlot.SUPER_SKILL );
		}
		
		int num = options.Count;
		
		if( num > 0 )
		{
			int selectedWeaponIndex = Mathf.FloorToInt( UnityEngine.Random.value * num );
			// Random.value can be exactly 1, giving index num, so that case falls back to entry 0.
			return options[ (selectedWeaponIndex < num) ? selectedWeaponIndex : 0 ];
		}
		
		return WeaponSlot.UNKNOWN;
	}

	protected void FireWeapon( WeaponSlot useSlot )
	{
		// The message is chosen by the slot's integer value, so the array entries line up with
		// WeaponSlot's numbering. Slots at or below UNKNOWN send nothing.
		if( useSlot <= WeaponSlot.UNKNOWN ) return;
		string[] message = {
			"",
			"InputFireNormalAttack",
			"InputInvokeFirstSkill",
			"InputInvokeSecondSkill",
			"InputInvokeThirdSkill",
			"InputInvokeFourthSkill",
			"InputInvokeSuperSkill"};
		owner.SendMessage( message[(int)useSlot], new Vector3[0] );
	}
}
