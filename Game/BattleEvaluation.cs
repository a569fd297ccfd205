/*
 * Records battle statistics for the player and the enemy, one record per stage, and turns them
 * into a log dump or a summary for sending. BattleEvaluation keeps the records in static state:
 * Initialize creates an empty stage list, and each AddEvaluationData appends a new stage and makes
 * it current. The Set and Add methods write only to that current stage. Initialize must run before
 * AddEvaluationData, and AddEvaluationData before any Set or Add call, because both static fields
 * start out null. CreateEvaluationSendData and Dump then read across every stage recorded.
 */
using UnityEngine;

public class BattleEvaluationData
{
	public int							battleResult;
	public float						remainTime;
	public BattleCharacterEvaluationData	player;
	public BattleCharacterEvaluationData	enemy;
	
	/// <summary>
	/// Both sides are created up front so the recorders and Dump can reach player and enemy without
	/// null checks.
	/// </summary>
	public BattleEvaluationData()
	{
		player	= new BattleCharacterEvaluationData();
		enemy	= new BattleCharacterEvaluationData();
	}
	
	public string Dump()
	{
		string	work = "battleResult : " + battleResult + "\n";
		work	+= "remainTime : " + remainTime + "\n";
		
		work	+= "======== PLAYER ========\n";
		work	+= player.Dump();
		
		work	+= "======== ENEMY ========\n";
		work	+= enemy.Dump();
		
		return work;
	}
};

public class BattleCharacterEvaluationData
{
	public int[]		stepCount;
	public int[]		attackInvokeCount;
	public int[]		attackHitCount;
	public float[]		attackDealDamage;
	public int			justEvadeCount;
	public int			counterInvokeCount;
	public int			finishWeaponSlot;
	
	public BattleCharacterEvaluationData()
	{
		int		n;
		// Four step slots and six attack slots. Dump indexes its name arrays by the same
		// positions, so it would throw if an array grew past its names.
		n				= 4;
		stepCount		= new int[n];
		n				= 6;
		attackInvokeCount	= new int[n];
		attackHitCount	= new int[n];
		attackDealDamage	= new float[n];
	}
	
	/// <summary>
	/// Each total sums every element of its array, so a freshly constructed record returns 0.
	/// </summary>
	public int totalStepCount
	{
		get
		{
			int		total	= 0;
			int		n		= stepCount.Length;
			for ( int i = 0; i < n; i ++ )
			{
				total	+= stepCount[i];
			}
			return total;
		}
	}
	
	public int totalAttackInvokeCount
	{
		get
		{
			int		total	= 0;
			int		n		= attackInvokeCount.Length;
			for ( int i = 0; i < n; i ++ )
			{
				total	+= attackInvokeCount[i];
			}
			return total;
		}
	}
	
	public int totalAttackHitCount
	{
		get
		{
			int		total	= 0;
			int		n		= attackHitCount.Length;
			for ( int i = 0; i < n; i ++ )
			{
				total	+= attackHitCount[i];
			}
			return total;
		}
	}
	
	public float totalAttackDealDamage
	{
		get
		{
			float		total	= 0.0f;
			float		n		= attackDealDamage.Length;
			for ( int i = 0; i < n; i ++ )
			{
				total	+= attackDealDamage[i];
			}
			return total;
		}
	}
	
	public string Dump()
	{
		string	work			= string.Empty;
		int		n				= stepCount.Length;
		// Position i names stepCount[i], so this order must follow the StepDirection values that
		// AddStepCount uses directly as indices.
		string[]	stepDirNames	= { "FORWARD", "BACKWARD", "LEFT", "RIGHT" };
		for ( int i = 0; i < n; i ++ )
		{
			work	+= "stepCount-" + stepDirNames[i] + " : " + stepCount[i] + "\n";
		}
		
		n				= attackInvokeCount.Length;
		// One name list serves the invoke, hit and damage arrays, whose element k holds the slot
		// whose integer value is k+1.
		string[]	weaponSlotNames	= { "NORMAL_ATTACK", "FIRST_SKILL", "SECOND_SKILL", "THIRD_SKILL", "FOURTH_SKILL", "SUPER_SKILL" };
		for ( int i = 0; i < n; i ++ )
		{
			work	+= "attackInvokeCount-" + weaponSlotNames[i] + " : " + attackInvokeCount[i] + "\n";
		}
		
		n	= attackHitCount.Length;
		for ( int i = 0; i < n; i ++ )
		{
			work	+= "attackHitCount-" + weaponSlotNames[i] + " : " + attackHitCount[i] + "\n";
		}
		
		n	= attackDealDamage.Length;
		for ( int i = 0; i < n; i ++ )
		{
			work	+= "attackDealDamage-" + weaponSlotNames[i] + " : " + attackDealDamage[i] + "\n";
		}
		
		work	+= "justEvadeCount : " + justEvadeCount + "\n";
		work	+= "counterInvokeCount : " + counterInvokeCount + "\n";
		work	+= "finishWeaponSlot : " + finishWeaponSlot + "\n";
		
		return work;
	}
};


public class BattleEvaluation
{
	/// <summary>
	/// Grows by one element per stage, and index 0 is the first stage.
	/// </summary>
	static private BattleEvaluationData[]	evalData;
	/// <summary>
	/// Target of every Set and Add call. AddEvaluationData replaces it each time, so earlier stages
	/// stop receiving data.
	/// </summary>
	static BattleEvaluationData			currentData;
	
	public static void Initialize()
	{
		evalData	= new BattleEvaluationData[0];
	}
	
	public static void AddEvaluationData()
	{
		int		n		= evalData.Length;
		// Copies into an array one longer and puts the new stage at the end; with three stages
		// stored, n is 3 and the new stage lands at index 3.
		BattleEvaluationData[]	work	= new BattleEvaluationData[n + 1];
		for ( int i = 0; i < n; i ++ )
		{
			work[i]		= evalData[i];
		}
		currentData		= new BattleEvaluationData();
		work[n]			= currentData;
		evalData		= work;
	}
	
	public static painBattleEvaluationSendData CreateEvaluationSendData()
	{
		painBattleEvaluationSendData		sendData	= new painBattleEvaluationSendData();
		int		n				= evalData.Length;
		for ( int i = 0; i < n; i ++ )
		{
			// Sums over all stages, player side only, and element 5 is the last attack slot,
			// labelled SUPER_SKILL in Dump. For example, 2 evades in stage one and 1 in stage two
			// give a justEvadeCount of 3.
			sendData.justEvadeCount	+= evalData[i].player.justEvadeCount;
			sendData.specialSkillInvokeCount	+= evalData[i].player.attackInvokeCount[5];
		}
		return sendData;
	}
	
	public static BattleCharacterEvaluationData GetBattleCharacterEvaluationData(bool isPlayer)
	{
		// Throws if no stage has been added yet, since currentData is still null.
		return isPlayer ? currentData.player : currentData.enemy;
	}
	
	public static void Dump()
	{
		string	work		= "######## BATTLE EVALUATION ########\n";
		int		n			= evalData.Length;
		for ( int i = 0; i < n; i ++ )
		{
			// Stage numbers are printed starting at 1, although they are stored from index 0.
			work	+= "******** STAGE " + (i+1) + " ********\n";
			work	+= evalData[i].Dump();
		}
		Debug.Log(work);
	}
	
	public static void SetResult(int result)
	{
		currentData.battleResult	= result;
	}
	
	public static void SetRemainTime(float value)
	{
		currentData.remainTime	= value;
	}
	
	public static void AddStepCount(bool isPlayer, StepDirection dir)
	{
		// Directions out of range are ignored, and an in-range direction indexes stepCount by its
		// integer value directly.
		if ( dir < StepDirection.FORWARD || dir > StepDirection.RIGHT )
		{
			return;
		}
		BattleCharacterEvaluationData	data	= GetBattleCharacterEvaluationData(isPlayer);
		data.stepCount[(int)dir] ++;
	}
	
	public static void AddAttackInvokeCount(bool isPlayer, WeaponSlot slot)
	{
		// Slots outside NORMAL_ATTACK to SUPER_SKILL are dropped without any error.
		if ( slot < WeaponSlot.NORMAL_ATTACK || slot > WeaponSlot.SUPER_SKILL )
		{
			return;
		}
		BattleCharacterEvaluationData	data	= GetBattleCharacterEvaluationData(isPlayer);
		// Subtracting one maps a slot value to an array position, so a slot with value 6
		// increments element 5.
		data.attackInvokeCount[(int)slot-1] ++;
	}
	
	public static void AddAttackHitCount(bool isPlayer, WeaponSlot slot)
	{
		if ( slot < WeaponSlot.NORMAL_ATTACK || slot > WeaponSlot.SUPER_SKILL )
		{
			return;
		}
		BattleCharacterEvaluationData	data	= GetBattleCharacterEvaluationData(isPlayer);
		data.attackHitCount[(int)slot-1] ++;
	}
	
	public static void AddAttackDealDamage(bool isPlayer, WeaponSlot slot, float amount)
	{
		if ( slot < WeaponSlot.NORMAL_ATTACK || slot > WeaponSlot.SUPER_SKILL )
		{
			return;
		}
		BattleCharacterEvaluationData	data	= GetBattleCharacterEvaluationData(isPlayer);
		// Damage adds up per slot over the stage instead of being overwritten.
		data.attackDealDamage[(int)slot-1] += amount;
	}
	
	public static void AddJustEvadeCount(bool isPlayer)
	{
		BattleCharacterEvaluationData	data	= GetBattleCharacterEvaluationData(isPlayer);
		data.justEvadeCount ++;
	}
	
	public static void AddCounterInvokeCount(bool isPlayer)
	{
		BattleCharacterEvaluationData	data	= GetBattleCharacterEvaluationData(isPlayer);
		data.counterInvokeCount ++;
	}
	
	public static void SetFinishWeapon(bool isPlayer, WeaponSlot slot)
	{
		if ( slot < WeaponSlot.NORMAL_ATTACK || slot > WeaponSlot.SUPER_SKILL )
		{
			return;
		}
		BattleCharacterEvaluationData	data	= GetBattleCharacterEvaluationData(isPlayer);
		// Stores the slot's own integer value, not the minus-one array position the counters use.
		// A later call overwrites an earlier one.
		data.finishWeaponSlot = (int)slot;
	}
	
}
