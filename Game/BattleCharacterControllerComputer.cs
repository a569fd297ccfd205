/*
 * Computer-driven controller that runs a move, an attack and an evade agent each frame, building
 * them by reflection from type names in AgentParameterData. Update does nothing until
 * InitializeAgent has run. The agents or their shared parameters can be swapped and reverted at
 * runtime. Optional rage entries, set by SetRageAgent and checked against a life rate or a time,
 * reinitialize all agents from other data, each entry at most once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleCharacterControllerComputer : BaseBattleCharacterController
{
	CharacterAnimator characterAnimator;

	/// <summary>
	/// One object is shared by the three agents built together, so ChangeAgentParameter reaches all
	/// of them.
	/// </summary>
	AgentParameter parameter;
	BaseCharacterControllerAgent moveAgent;
	BaseCharacterControllerAgent attackAgent;
	BaseCharacterControllerAgent evadeAgent;

	// デフォルトのエージェント
	AgentParameterData defaultParameter = null;
	BaseCharacterControllerAgent defaultMoveAgent = null;
	BaseCharacterControllerAgent defaultAttackAgent = null;
	BaseCharacterControllerAgent defaultEvadeAgent = null;
	
	// 怒りモード設定
	class RageAgent {
		public bool   Changed;
		public float  RageTime;
		public float  RageLifeRate;
		public AgentParameterData RageAgentParameter;
		public RageAgent (float iTime, float iLifeRate, AgentParameterData iAgent)
		{
			Changed           = false;
			RageTime          = iTime;
			RageLifeRate      = iLifeRate;
			RageAgentParameter= iAgent;
		}
		/// <summary>
		/// True only while the entry has data and has not fired, which limits each entry to one
		/// trigger.
		/// </summary>
		public bool IsChange ()
		{
			if (RageAgentParameter == null || Changed == true) {
			return false;
			}
			return true;
		}
	}
	/// <summary>
	/// SetRageAgent must have succeeded before either RageCheck method is called, since both loop
	/// over this array.
	/// </summary>
	RageAgent []mRageAgent = null;

	public override void Start()
	{
		base.Start();
		characterAnimator = battleCharacter.GetComponent<CharacterAnimator>();
		characterAnimator.skillVoiceEnable = false;  // オンライン対戦の時、CPUキャラはスキル音声を鳴らさないようにする。
		characterAnimator.weaponIgnoreRange = false;  // ボス戦の時、CPUキャラはスキル空振りしなくさせる。
	}

	public void InitializeAgent( AgentParameterData agentParam )
	{
		parameter = new AgentParameter();
		parameter.SetParameter( agentParam );
		
		// Type.GetType with a bare name searches the calling assembly and the core library.
		moveAgent = (BaseCharacterControllerAgent)Activator.CreateInstance( Type.GetType( agentParam.useMoveAgent ) );
		attackAgent = (BaseCharacterControllerAgent)Activator.CreateInstance( Type.GetType( agentParam.useAttackAgent ) );
		evadeAgent = (BaseCharacterControllerAgent)Activator.CreateInstance( Type.GetType( agentParam.useEvadeAgent ) );
		
		moveAgent.Initialize( parameter, this );
		attackAgent.Initialize( parameter, this );
		evadeAgent.Initialize( parameter, this );
		
		//===================================
		// デフォルト用のデータを退避する。
	    defaultParameter = agentParam;
		// Every call, including rage switches, overwrites these defaults, so the Revert methods
		// return to the most recent InitializeAgent's agents and data.
		defaultMoveAgent = moveAgent;
		defaultAttackAgent = attackAgent;
		defaultEvadeAgent = evadeAgent;
	}
	/// <summary>
	/// The arrays are matched by index and must have equal lengths. Null or mismatched input leaves
	/// any earlier rage setup in place.
	/// </summary>
	public void SetRageAgent (float []iTime, float []iLifeRate, AgentParameterData []iAgent)
	{
		//=============================
		// 引数チェック
		if (iTime == null || iLifeRate == null || iAgent == null) {
			return;
		}
		if (iTime.GetLength(0) != iLifeRate.GetLength(0) || 
			iLifeRate.GetLength(0) != iAgent.GetLength(0)) {
			return;
		}
		
		//=============================
		// 怒りモードの設定
		List<RageAgent> LocalRage = new List<RageAgent>();
		for (int i = 0; i < iTime.GetLength(0); i++) {
			RageAgent Work = new RageAgent(iTime[i], iLifeRate[i], iAgent[i]);
			LocalRage.Add(Work);
		}
		mRageAgent = LocalRage.ToArray();
		LocalRage.Clear();
	}
	/// <summary>
	/// Triggers each unfired entry whose nonzero RageLifeRate is at or above iRate. For example,
	/// with entries 0.5 and 0.3, a rate of 0.4 fires only the first and a later 0.2 fires the
	/// second. If several fire at once, the last one's agents remain.
	/// </summary>
	public bool RageCheckLifeRate (float iRate)
	{
		bool Result= false;
		for (int i = 0; i < mRageAgent.GetLength(0); i++) {
			if (mRageAgent[i].IsChange() == false) {
				continue;
			}
			if (mRageAgent[i].RageLifeRate != 0 && iRate != 0) {
				if (mRageAgent[i].RageLifeRate >= iRate) {
					InitializeAgent(mRageAgent[i].RageAgentParameter);
					mRageAgent[i].Changed = true;

					Debug.Log("Charactor Rage!");
					Result = true;
				}
			}
		}
		return Result;
	}
	/// <summary>
	/// Works like the life-rate check, but fires entries whose nonzero RageTime is at or below
	/// iTime.
	/// </summary>
	public bool RageCheckTime (float iTime)
	{
		bool Result= false;
		for (int i = 0; i < mRageAgent.GetLength(0); i++) {
			if (mRageAgent[i].IsChange() == false) {
				continue;
			}
			if (mRageAgent[i].RageTime != 0) {
				if (mRageAgent[i].RageTime <= iTime) {
					InitializeAgent(mRageAgent[i].RageAgentParameter);
					mRageAgent[i].Changed = true;
					
					Debug.Log("Charactor Rage!");
					Result = true;
				}
			}
		}
		return Result;
	}

	private void Update()
	{
		if( evadeAgent == null ) return;
		if( superSkillStagingState != SUPERSKILL_STAGING_STATE.NONE )
			return;
		
		// ダメージの状態では暗黙的に戦闘行為を停止する
		switch( characterAnimator.currentMotionTag )
		{
		case CharacterMotionTag.DAMAGE:
		case CharacterMotionTag.DOWN:
		case CharacterMotionTag.GET_UP:
		case CharacterMotionTag.DEAD:
			// Prevent only clears claims and agent state; the agents still get their usual calls
			// below in this frame.
			evadeAgent.Prevent();
			attackAgent.Prevent();
			moveAgent.Prevent();
			break;
		}
		
		// 排他処理をエージェントに渡す
		
		if( evadeAgent.exclusiveAction )
		{
			// A claiming agent runs only while its ability is allowed, and the other agents are
			// skipped meanwhile.
			if( canMove ) evadeAgent.Action();
		}
		else if( attackAgent.exclusiveAction )
		{
			if( canAttack ) attackAgent.Action();
		}
		else if( moveAgent.exclusiveAction )
		{
			if( canMove ) moveAgent.Action();
		}
		else
		{
			// Without a claim the order is evade, attack, move, and the first agent to return true
			// skips the rest.
			bool exclusive = false;
			if( canMove ) exclusive = evadeAgent.Action();
			if( canAttack && !exclusive ) exclusive = attackAgent.Action();
			if( canMove && !exclusive ) exclusive = moveAgent.Action();
		}
	}
	
	public override void AttackHit( AttackEntity hitObj )
	{
	}
	
	public override void ProjectileInbound( AttackEntity sender )
	{
		// Incoming projectile notices reach the evade agent only while movement is allowed.
		if( canMove ) evadeAgent.ProjectileInbound( sender );
	}
	
	public void ChangeAgentParameter( AgentParameterData param )
	{
		// Values are rewritten in place. EvadeAgentGeneric squared its radii at Initialize and
		// keeps the old squares.
		parameter.SetParameter( param );
	}
	
	public void RevertAgentParameter()
	{
		parameter.SetParameter( defaultParameter );
	}
	
	public void ChangeMoveAgent( string agentName )
	{
		// The new agent gets the current shared parameters, and RevertMoveAgent restores the one
		// saved by InitializeAgent.
		moveAgent = (BaseCharacterControllerAgent)Activator.CreateInstance( Type.GetType( agentName ) );
		moveAgent.Initialize( parameter, this );
	}
	
	public void RevertMoveAgent()
	{
		moveAgent = defaultMoveAgent;
	}
	
	public void ChangeAttackAgent( string agentName )
	{
		attackAgent = (BaseCharacterControllerAgent)Activator.CreateInstance( Type.GetType( agentName ) );
		attackAgent.Initialize( parameter, this );
	}
	
	public void RevertAttackAgent()
	{
		attackAgent = defaultAttackAgent;
	}
	
	public void ChangeEvadeAgent( string agentName )
	{
		evadeAgent = (BaseCharacterControllerAgent)Activator.CreateInstance( Type.GetType( agentName ) );
		evadeAgent.Initialize( parameter, this );
	}
	
	public void RevertEvadeAgent()
	{
		evadeAgent = defaultEvadeAgent;
	}
}
