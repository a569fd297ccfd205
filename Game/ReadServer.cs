using System.Collections;
using UnityEngine;

/// <summary>
/// Test-only provider of fixed battle parameters for the leader character and one enemy boss. Every
/// set is built on first request and cached in the fields below, so repeated calls return the same
/// object instances rather than fresh copies.
/// </summary>
public class ReadServer : ScriptableObject
{
	Hashtable param = new Hashtable();
	/// <summary>
	/// Stays null until readServer is first called. After that it holds the one shared player
	/// parameter object for the life of this asset.
	/// </summary>
	BattleCharacterParameter playerData;
	/// <summary>
	/// Stays null until readServerEnemy is first called. After that it holds the one shared enemy
	/// parameter object.
	/// </summary>
	BattleEnemyParameter enemyData;

	/// <summary>
	/// Filled from saved preferences inside GetParameter. Nothing else in this class reads it back.
	/// </summary>
	string leaderName;
	int leaderId;

	/// <summary>
	/// Cache for the player's combo chain. GetNormalAttacks fills it once and then returns the same
	/// array on every later call.
	/// </summary>
	WeaponData[] normalAttackData;
	/// <summary>
	/// Cache for the enemy's normal attacks. GetNormalAttacksEnemy fills it once and then returns
	/// the same array on every later call.
	/// </summary>
	WeaponData[] normalAttackDataEnemy;
	WeaponData[] skillAttackDataEnemy;

	/// <summary>
	/// プレイヤー側のパラメーターを返す
	/// </summary>
	public BattleCharacterParameter readServer()
	{
		// The null check is the only guard, so the preferences are read just once. If the saved
		// leader values change after the first call, the cached object does not pick them up until
		// this asset is recreated.
		if (playerData == null)
		{
			//プレイヤーのデータ
			GetParameter();
		}

		// Callers share this one instance. A change a caller makes to it is seen by every later
		// caller.
		return playerData;
	}

	/// <summary>
	/// 敵キャラのパラメーターを返す
	/// </summary>
	public BattleEnemyParameter readServerEnemy()
	{
		// Builds the enemy set lazily, on the same pattern as readServer.
		if (enemyData == null)
		{
			//敵キャラのデータ
			GetParameterEnemy();
		}

		// The same instance is returned on every call, so changes made by a caller persist here
		// too.
		return enemyData;
	}

	/// <summary>
	/// リーダーキャラのパラメーターを作る1
	/// </summary>
	void GetParameter()
    {
		//戦闘用のデータを設定する
		//リーダーのキャラのID
		leaderName = PlayerPrefs.GetString("TheParameterForBattles.LeaderName");
		// PlayerPrefs.GetString returns an empty string and GetInt returns 0 when the key is
		// missing, so these fields never end up null.
		leaderId = PlayerPrefs.GetInt("TheParameterForBattles.LeaderId");

		// The player's stats, attacks and skills are all fixed values. Only the model path below
		// depends on saved preferences.
		playerData = new BattleCharacterParameter();
		playerData.useChassisPath = "ch_girl_a01";
		// Falls back to the given default model when no leader prefab path has been saved, so a
		// fresh install still gets a usable model.
		playerData.useModelPath = PlayerPrefs.GetString("TheParameterForBattles.LeaderPrefabPath", "ch_clea_x01");
		// The player gets a null object path list, while the enemy gets an empty array. Code
		// reading either must handle both cases.
		playerData.useObjectPath = null;
		playerData.useVoicePath = string.Empty;
		playerData.element = 2/*地*/;
		playerData.element2 = 1/*火*/;
		playerData.gravity = 100;
		playerData.moveSpeed = 800;
		playerData.turnRadian = 30;
		playerData.maxEnergy = 100;

		// Fixed test stats for the leader. They are not scaled by leaderId or by anything else
		// stored in preferences.
		playerData.maxLife = 1890;
		playerData.attack = 1029;
		playerData.defense = 1018;
		playerData.magicAttack = 1073;
		playerData.magicDefense = 1010;
		playerData.hit = 610;
		playerData.evade = 606;
		playerData.damageAddition = 82;
		playerData.damageReduction = 23;
		playerData.criticalRate = 5;
		playerData.knockbackTolerance = 500;
		playerData.justEvadeDuration = 10;
		// Assigned only for the player. The enemy set leaves this field at whatever its type
		// defaults to.
		playerData.charm = 9999;

		//通常攻撃
		playerData.normalAttacks = GetNormalAttacks();

		//スキル
		GetSkill(playerData);

		//開始直後の永続パッシブ効果
		playerData.startPassiveEffects = new PassiveEffectData[0];
	}

	/// <summary>
	/// 敵キャラのパラメーターを作る
	/// </summary>
	void GetParameterEnemy()
	{
		// A new object is created on each build. Because of the null check in readServerEnemy,
		// this runs at most once per asset instance.
		enemyData = new BattleEnemyParameter();
		// リーダー誰かのデータを使用する
		enemyData.useChassisPath = "ch_girl_a01";
		// The enemy model is fixed and ignores the preference-driven leader model used for the
		// player.
		enemyData.useModelPath = "en_boss_b06";
		enemyData.useVoicePath = "ch_angel_b01_02";
		// An empty array, not null, unlike the player's useObjectPath.
		enemyData.useObjectPath = new string[] { };
		enemyData.element = 4/*闇*/;
		enemyData.element2 = 2/*地*/;
		enemyData.moveSpeed = 1200;
		enemyData.turnRadian = 750;
		enemyData.gravity = 100;
		enemyData.maxEnergy = 100;

		enemyData.maxLife = 2156;
		enemyData.attack = 1168;
		enemyData.defense = 1225;
		enemyData.magicAttack = 1256;
		enemyData.magicDefense = 971;
		enemyData.evade = 610;
		enemyData.hit = 606;
		enemyData.damageAddition = 82;
		enemyData.damageReduction = 23;
		enemyData.justEvadeDuration = 15;
		// Set only for the enemy. The player set never assigns this field.
		enemyData.justEvadeAddEnergy = 800;
		enemyData.knockbackTolerance = 580;
		// Only the enemy set chooses the battle music.
		enemyData.battleMusicName = "bgm05";

		//通常攻撃
		enemyData.normalAttacks = GetNormalAttacksEnemy();

		//スキル
		GetSkillEnemy(enemyData);

		//思考アルゴリズム調整用データ
		enemyData.enemyAgent = new AgentParameterData();
		// Only these three distances are set: a near distance of 0, a good distance of 1400 and a
		// far distance of 1600. The good distance sits inside the far limit.
		enemyData.enemyAgent.nearDistance = 0;
		enemyData.enemyAgent.farDistance = 1600;
		enemyData.enemyAgent.goodDistance = 1400;
		// The move and attack intervals are both 9999, so any interval-based trigger for them
		// fires rarely. How often the enemy acts is set mainly by the rate fields next to them.
		enemyData.enemyAgent.moveInterval = 9999;
		enemyData.enemyAgent.moveRate = 50;
		enemyData.enemyAgent.attackInterval = 9999;
		enemyData.enemyAgent.attackRate = 35;
		// 35 plus 65 is 100, so attackRate and precisionAttackRate together cover the whole range.
		enemyData.enemyAgent.precisionAttackRate = 65;
		// Evasion uses a much shorter interval, 24 against 9999, than moving or attacking.
		enemyData.enemyAgent.evadeInterval = 24;
		enemyData.enemyAgent.evadeRate = 50;
		enemyData.enemyAgent.evadeRadius = 500;
		enemyData.enemyAgent.projectileEvadeRadius = 800;
		enemyData.enemyAgent.justEvadeRate = 50;
	}

	/// <summary>
	/// 通常攻撃1
	/// 通常攻撃のパラメーターを作る
	/// </summary>
	public WeaponData[] GetNormalAttacks()
    {
		// Builds the array once. Later calls return the cached array, so editing an entry changes
		// it for every later user.
		if (normalAttackData == null)
		{
			// The size must match the number of blocks below, which each advance idx by one. Three
			// blocks fill slots 0 to 2. An extra block would throw IndexOutOfRangeException, and a
			// missing one would leave a null slot.
			normalAttackData = new WeaponData[3];
			WeaponData param;
			AttackEntityData param2;
			int idx = 0;

			{
				//見切りなし＿攻撃
				param = new WeaponData();
				param.weaponType = 3;
				param.element = 1;
				// Chain links run from parent to child: 0 is the start, then 1, then 2, then 3.
				// Each hit's chainParentId must equal the chainId of the hit before it, or the
				// combo breaks at that step.
				param.chainId = 1;
				param.chainParentId = 0;
				param.reloadTime = 100;
				param.minRange = 0;
				// The opening hit accepts targets up to 600 away. The two follow-ups below narrow
				// this to 300.
				param.maxRange = 600;
				param.shotType = 1;
				param.actionType = 2;
				param.motionSeed = 1;
				param.iconPath = string.Empty;
				param.attackRange = 220;
				param.fireProjectiles =	new AttackEntityData[1];
				{
					param2 = new AttackEntityData();
					param2.entityType = 5;
					param2.rotateX = 0;
					param2.rotateY = 0;
					param2.rotateZ = 0;
					param2.rawDamage = 3000;
					param2.accuracy = 80;
					param2.attackAttribute = 1;
					param2.element = 1;
					// The energy given to the attacker rises along the chain: 700, then 867, then
					// 1033.
					param2.energyAddAggressor = 700;
					param2.energyAddVictim = 600;
					param2.knockbackStrength = 100;
					param2.comboDamageRevise = 100;
          // The three hits share collider, range and timing values. They differ in chain link,
          // motion, energy, hit effect and, for the last hit, damage.
          param2.colliderType = 3;// EntityCapcule
          param2.colliderCenterX = 0;
          param2.colliderCenterY = 0;
          param2.colliderCenterZ = 0;
          param2.colliderRadius = 100;
          param2.attackEffect = null;
					param2.hitEffect = "ef_c_hit_01a";
					param2.attackDelay = 0;
					param2.attackDuration = 20;
					param.fireProjectiles[0] = param2;
				}
				normalAttackData[idx++] = param;
			}

			{
				//連続攻撃
				//見切りなしA_2_攻撃
				//見切りなし＿攻撃
				param = new WeaponData();
				param.weaponType = 3;
				param.element = 1;
				param.chainId = 2;
				// Links to the chainId 1 hit above.
				param.chainParentId = 1;
				param.reloadTime = 100;
				param.minRange = 0;
				param.maxRange = 300;
				param.shotType = 1;
				param.actionType = 2;
				param.motionSeed = 2;
				param.iconPath = string.Empty;
				param.attackRange = 220;
				param.fireProjectiles =	new AttackEntityData[1];
				{
					param2 = new AttackEntityData();
					param2.entityType = 5;
					param2.rotateX = 0;
					param2.rotateY = 0;
					param2.rotateZ = 0;
					param2.rawDamage = 3000;
					param2.accuracy = 80;
					param2.attackAttribute = 1;
					param2.element = 1;
					param2.energyAddAggressor = 867;
					param2.energyAddVictim = 600;
					param2.knockbackStrength = 100;
					param2.comboDamageRevise = 100;
          param2.colliderType = 3;// EntityCapcule
          param2.colliderCenterX = 0;
          param2.colliderCenterY = 0;
          param2.colliderCenterZ = 0;
          param2.colliderRadius = 100;
          param2.attackEffect = null;
					param2.hitEffect = "ef_c_hit_02a";
					param2.attackDelay = 0;
					param2.attackDuration = 20;
					param.fireProjectiles[0] = param2;
				}
				normalAttackData[idx++] = param;
			}
			{
				//連続攻撃
				//見切りなしA_アタック1_攻撃
				param = new WeaponData();
				param.weaponType = 3;
				param.element = 1;
				param.chainId = 3;
				// Links to the chainId 2 hit, so this is the third and last step of the player's
				// combo.
				param.chainParentId = 2;
				param.reloadTime = 100;
				param.minRange = 0;
				param.maxRange = 300;
				param.shotType = 1;
				param.actionType = 2;
				param.motionSeed = 4;
				param.iconPath = string.Empty;
				param.attackRange = 220/*攻撃範囲拡縮度*/;
				param.fireProjectiles = new AttackEntityData[1];
				{
					param2 = new AttackEntityData();
					param2.entityType = 5/*EntityMeleeAttack近接攻撃*/;
					param2.rotateX = 0;
					param2.rotateY = 0;
					param2.rotateZ = 0;
					// The finishing hit does double the damage of the first two: 6000 against
					// 3000.
					param2.rawDamage = 6000 /*ダメージ値*/;
					param2.accuracy = 80/*命中補正*/;
					param2.attackAttribute = 1;
					param2.element = 1;
					param2.energyAddAggressor = 1033/*付与エネルギー_攻撃者*/;
					param2.energyAddVictim = 600/*付与エネルギー_被攻撃者*/;
					param2.knockbackStrength = 100/*ノックバック強度*/;
					param2.comboDamageRevise = 100/*連続攻撃時補正(100%)*/;
					param2.forceStagger = 0/*スタン状態にする*/;
          param2.colliderType = 3;// EntityCapcule
          param2.colliderCenterX = 0/*発射位置 X*/;
          param2.colliderCenterY = 0/*発射位置 Y*/;
          param2.colliderCenterZ = 0/*発射位置 Z*/;
          param2.colliderRadius = 100/*衝突判定球の大きさ*/;
          param2.attackEffect = null/*攻撃時エフェクト*/;
					param2.hitEffect = "ef_c_hit_03a"/*ヒット時のエフェクト*/;
					param2.attackDelay = 0;
					param2.attackDuration = 20;
					param.fireProjectiles[0] = param2;
				}
				normalAttackData[idx++] = param;
			}
		}
		return normalAttackData;
	}
	/// <summary>
	/// 通常攻撃2
	/// 通常攻撃のパラメーターを作る
	/// </summary>
	public WeaponData[] GetNormalAttacksEnemy()
	{
		// Built once and cached, on the same pattern as the player's normal attacks.
		if (normalAttackDataEnemy == null)
		{
			// Six blocks follow, each advancing idx by one. The size and the block count must stay
			// equal.
			normalAttackDataEnemy = new WeaponData[6];
			WeaponData param;
			AttackEntityData param2;
			int idx = 0;


			//追加通常以外
			{
				param = new WeaponData();
				param.weaponType		= 3/*近接武器*/;
				param.element			= 1/*無属性*/;
				// Array order does not follow chain order. This standalone hit, with chainId 6 and
				// a parent of 0, sits in slot 0, before the 1 to 4 chain.
				param.chainId			= 6/*連鎖番号*/;
				// A parent of 0 marks a chain start, so this hit can open on its own instead of
				// following the combo.
				param.chainParentId		= 0/*連続攻撃の起点*/;
				param.reloadTime		= 300/*次攻撃までの間隔*/;
				param.minRange			= 0/*狙い撃ち距離_最小*/;
				param.maxRange			= 350/*狙い撃ち距離_最大*/;
				param.shotType			= 1/*モーション開始時に攻撃判定発生*/;
				param.actionType		= 2/*攻撃*/;
				param.motionSeed		= 3/*モーション番号*/;
				param.iconPath			= string.Empty;
				param.attackRange		= 400/*攻撃範囲拡縮度*/;
				param.fireProjectiles	= new AttackEntityData[1];
				{
					param2 = new AttackEntityData();
					param2.entityType		= 5/*近接攻撃*/;
					param2.rotateX			= 0/*発射角度 X*/;
					param2.rotateY			= 0/*発射角度 Y*/;
					param2.rotateZ			= 0/*発射角度 Z*/;
					param2.rawDamage		= 6000/*ダメージ値*/;
					param2.accuracy			= 90/*命中補正*/;
					param2.attackAttribute	= 1/*攻撃属性_物理*/;
					param2.element			= 1/*無属性*/;
					param2.energyAddAggressor	= 300/*付与エネルギー_攻撃者*/;
					param2.energyAddVictim	= 450/*付与エネルギー_被攻撃者*/;
					param2.knockbackStrength= 1000/*ノックバック強度*/;
					param2.comboDamageRevise= 100/*連続攻撃時補正(100%)*/;
					param2.colliderType		= 3/*カプセル型*/;
					param2.colliderCenterX	= 0/*発射位置 X*/;
					param2.colliderCenterY	= 0/*発射位置 Y*/;
					param2.colliderCenterZ	= 0/*発射位置 Z*/;
					param2.colliderRadius	= 60/*衝突判定球の大きさ*/;
					param2.attackEffect		= null/*攻撃時エフェクト*/;
					param2.hitEffect		= "ef_c_hit_03a"/*ヒット時のエフェクト*/;
					param2.attackDelay		= 0;
					param2.attackDuration	= 30;
					param.fireProjectiles[0] = param2;
				}
				normalAttackDataEnemy[idx++] = param;
			}
			{
				//追加通常
				//通常_攻撃
				param = new WeaponData();
				param.weaponType			= 3/*近接武器*/;
				param.element				= 1/*無属性*/;
				// This is the start of the enemy's four-step melee chain: 1, then 2, then 3, then
				// 4.
				param.chainId				= 1/*連鎖番号*/;
				param.chainParentId			= 0/*連続攻撃の起点*/;
				// The chain hits use a reloadTime of 0. Only the two standalone attacks, with
				// chainIds 6 and 5, carry a 300 reload.
				param.reloadTime			= 0/*次攻撃までの間隔*/;
				param.minRange				= 0/*狙い撃ち距離_最小*/;
				param.maxRange				= 700/*狙い撃ち距離_最大*/;
				param.shotType				= 1/*モーション開始時に攻撃判定発生*/;
				param.actionType			= 2/*攻撃*/;
				param.motionSeed			= 1/*モーション番号*/;
				param.iconPath				= string.Empty;
				param.attackRange			= 450/*攻撃範囲拡縮度*/;
				param.fireProjectiles		= new AttackEntityData[1];
				{
					param2 = new AttackEntityData();
					param2.entityType			= 5/*近接攻撃*/;
					param2.rotateX				= 0/*発射角度 X*/;
					param2.rotateY				= 0/*発射角度 Y*/;
					param2.rotateZ				= 0/*発射角度 Z*/;
					param2.rawDamage			= 4000/*ダメージ値*/;
					param2.accuracy				= 90/*命中補正*/;
					param2.attackAttribute		= 1/*攻撃属性_物理*/;
					param2.element				= 1/*無属性*/;
					param2.energyAddAggressor	= 300/*付与エネルギー_攻撃者*/;
					param2.energyAddVictim		= 450/*付与エネルギー_被攻撃者*/;
					param2.knockbackStrength	= 100/*ノックバック強度*/;
					param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
					param2.colliderType			= 3/*カプセル型*/;
					param2.colliderCenterX		= 0/*発射位置 X*/;
					param2.colliderCenterY		= 0/*発射位置 Y*/;
					param2.colliderCenterZ		= 0/*発射位置 Z*/;
					param2.colliderRadius		= 50/*衝突判定球の大きさ*/;
					param2.attackEffect			= null/*攻撃時エフェクト*/;
					param2.hitEffect			= "ef_c_hit_sword_01"/*ヒット時のエフェクト*/;
					param2.attackDelay			= 0;
					param2.attackDuration		= 15;
					param.fireProjectiles[0] = param2;
				}
				normalAttackDataEnemy[idx++] = param;
			}
			{
				//追加通常
				//通常_2_攻撃
				param = new WeaponData();
				param.weaponType			= 3/*近接武器*/;
				param.element				= 1/*無属性*/;
				param.chainId				= 2/*連鎖番号*/;
				// Links to the chainId 1 hit.
				param.chainParentId			= 1/*連続攻撃の起点*/;
				param.reloadTime			= 0/*次攻撃までの間隔*/;
				param.minRange				= 0/*狙い撃ち距離_最小*/;
				param.maxRange				= 800/*狙い撃ち距離_最大*/;
				param.shotType				= 1/*モーション開始時に攻撃判定発生*/;
				param.actionType			= 2/*攻撃*/;
				param.motionSeed			= 2/*モーション番号*/;
				param.iconPath				= string.Empty;
				param.attackRange			= 850/*攻撃範囲拡縮度*/;
				param.fireProjectiles		= new AttackEntityData[1];
				{
					param2 = new AttackEntityData();
					param2.entityType			= 5/*近接攻撃*/;
					param2.rotateX				= 0/*発射角度 X*/;
					param2.rotateY				= 0/*発射角度 Y*/;
					param2.rotateZ				= 0/*発射角度 Z*/;
					param2.rawDamage			= 4000/*ダメージ値*/;
					param2.accuracy				= 90/*命中補正*/;
					param2.attackAttribute		= 1/*攻撃属性_物理*/;
					param2.element				= 1/*無属性*/;
					param2.energyAddAggressor	= 300/*付与エネルギー_攻撃者*/;
					param2.energyAddVictim		= 450/*付与エネルギー_被攻撃者*/;
					param2.knockbackStrength	= 100/*ノックバック強度*/;
					param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
					param2.colliderType			= 3/*カプセル型*/;
					param2.colliderCenterX		= 0/*発射位置 X*/;
					param2.colliderCenterY		= 0/*発射位置 Y*/;
					param2.colliderCenterZ		= 0/*発射位置 Z*/;
					param2.colliderRadius		= 50/*衝突判定球の大きさ*/;
					param2.attackEffect			= null/*攻撃時エフェクト*/;
					param2.hitEffect			= "ef_c_hit_sword_02"/*ヒット時のエフェクト*/;
					param2.attackDelay			= 0;
					param2.attackDuration		= 15;
					param.fireProjectiles[0] = param2;
				}
				normalAttackDataEnemy[idx++] = param;
			}
			{
				//追加通常
				//通常_3_攻撃
				param = new WeaponData();
				param.weaponType			= 3/*近接武器*/;
				param.element				= 1/*無属性*/;
				param.chainId				= 3/*連鎖番号*/;
				// Links to the chainId 2 hit.
				param.chainParentId			= 2/*連続攻撃の起点*/;
				param.reloadTime			= 0/*次攻撃までの間隔*/;
				param.minRange				= 0/*狙い撃ち距離_最小*/;
				param.maxRange				= 350/*狙い撃ち距離_最大*/;
				param.shotType				= 1/*モーション開始時に攻撃判定発生*/;
				param.actionType			= 2/*攻撃*/;
				param.motionSeed			= 5/*モーション番号*/;
				param.iconPath				= string.Empty;
				param.attackRange			= 350/*攻撃範囲拡縮度*/;
				param.fireProjectiles		= new AttackEntityData[1];
				{
					param2 = new AttackEntityData();
					param2.entityType			= 5/*近接攻撃*/;
					param2.rotateX				= 0/*発射角度 X*/;
					param2.rotateY				= 0/*発射角度 Y*/;
					param2.rotateZ				= 0/*発射角度 Z*/;
					param2.rawDamage			= 5000/*ダメージ値*/;
					param2.accuracy				= 90/*命中補正*/;
					param2.attackAttribute		= 1/*攻撃属性_物理*/;
					param2.element				= 1/*無属性*/;
					param2.energyAddAggressor	= 300/*付与エネルギー_攻撃者*/;
					param2.energyAddVictim		= 450/*付与エネルギー_被攻撃者*/;
					param2.knockbackStrength	= 100/*ノックバック強度*/;
					// The correction drops from 100 to 96 for the later chain hits.
					param2.comboDamageRevise	= 96/*連続攻撃時補正(100%)*/;
					param2.colliderType			= 3/*カプセル型*/;
					param2.colliderCenterX		= 0/*発射位置 X*/;
					param2.colliderCenterY		= 0/*発射位置 Y*/;
					param2.colliderCenterZ		= 0/*発射位置 Z*/;
					param2.colliderRadius		= 50/*衝突判定球の大きさ*/;
					param2.attackEffect			= null/*攻撃時エフェクト*/;
					param2.hitEffect			= "ef_c_hit_sword_03"/*ヒット時のエフェクト*/;
					param2.attackDelay			= 0;
					param2.attackDuration		= 20;
					param.fireProjectiles[0] = param2;
				}
				normalAttackDataEnemy[idx++] = param;
			}
			{
				//追加通常
				//通常_4_攻撃
				param = new WeaponData();
				param.weaponType			= 3/*近接武器*/;
				param.element				= 1/*無属性*/;
				param.chainId				= 4/*連鎖番号*/;
				// Links to the chainId 3 hit. This is the last step of the chain.
				param.chainParentId			= 3/*連続攻撃の起点*/;
				param.reloadTime			= 0/*次攻撃までの間隔*/;
				param.minRange				= 0/*狙い撃ち距離_最小*/;
				param.maxRange				= 350/*狙い撃ち距離_最大*/;
				param.shotType				= 1/*モーション開始時に攻撃判定発生*/;
				param.actionType			= 2/*攻撃*/;
				param.motionSeed			= 3/*モーション番号*/;
				param.iconPath				= string.Empty;
				param.attackRange			= 400/*攻撃範囲拡縮度*/;
				param.fireProjectiles		= new AttackEntityData[1];
				{
					param2 = new AttackEntityData();
					param2.entityType			= 5/*近接攻撃*/;
					param2.rotateX				= 0/*発射角度 X*/;
					param2.rotateY				= 0/*発射角度 Y*/;
					param2.rotateZ				= 0/*発射角度 Z*/;
					param2.rawDamage			= 6000/*ダメージ値*/;
					param2.accuracy				= 90/*命中補正*/;
					param2.attackAttribute		= 1/*攻撃属性_物理*/;
					param2.element				= 1/*無属性*/;
					param2.energyAddAggressor	= 300/*付与エネルギー_攻撃者*/;
					param2.energyAddVictim		= 450/*付与エネルギー_被攻撃者*/;
					// The chain ends with the same knockback of 1000 as the standalone chainId 6
					// hit. The earlier steps use 100.
					param2.knockbackStrength	= 1000/*ノックバック強度*/;
					param2.comboDamageRevise	= 96/*連続攻撃時補正(100%)*/;
					param2.colliderType			= 3/*カプセル型*/;
					param2.colliderCenterX		= 0/*発射位置 X*/;
					param2.colliderCenterY		= 0/*発射位置 Y*/;
					param2.colliderCenterZ		= 0/*発射位置 Z*/;
					param2.colliderRadius		= 50/*衝突判定球の大きさ*/;
					param2.attackEffect			= null/*攻撃時エフェクト*/;
					param2.hitEffect			= "ef_c_hit_03a"/*ヒット時のエフェクト*/;
					param2.attackDelay			= 0;
					param2.attackDuration		= 30;
					param.fireProjectiles[0] = param2;
				}
				normalAttackDataEnemy[idx++] = param;
			}
			{
				//追加通常
				//通常_4_魔法弾
				param = new WeaponData();
				param.weaponType			= 1/*飛び道具*/;
				param.element				= 1/*無属性*/;
				// This is a second standalone chain start, with chainId 5 and a parent of 0.
				param.chainId				= 5/*連鎖番号*/;
				param.chainParentId			= 0/*連続攻撃の起点*/;
				param.reloadTime			= 300/*次攻撃までの間隔*/;
				// A ranged option that is only aimed at targets between 800 and 1600 away, which
				// is beyond the reach of the melee hits.
				param.minRange				= 800/*狙い撃ち距離_最小*/;
				param.maxRange				= 1600/*狙い撃ち距離_最大*/;
				param.shotType				= 1/*モーション開始時に攻撃判定発生*/;
				param.actionType			= 2/*攻撃*/;
				param.motionSeed			= 4/*モーション番号*/;
				param.iconPath				= string.Empty;
				param.attackRange			= 2000/*攻撃範囲拡縮度*/;
				// The size of 3 must match the loop bound and the lengths of offsetYaw and delay,
				// because each index i reads all three.
				param.fireProjectiles		= new AttackEntityData[3];
				// Paired by index with delay. Shot 0 uses yaw 1500 and delay 0, shot 1 uses 0 and
				// 12, and shot 2 uses -1500 and 20. The two side shots mirror each other around
				// the straight one.
				int[] offsetYaw				= { 1500, 0, -1500 };
				int[] delay					= { 0, 12, 20 };
				for (int i = 0; i < 3; ++i)
				{
					param2 = new AttackEntityData();
					param2.entityType			= 3/*飛び道具*/;
					param2.rotateX				= 0/*発射角度 X*/;
					// Each projectile gets its own new object inside the loop. Reusing a single
					// object would leave all three slots sharing one set of values.
					param2.rotateY				= offsetYaw[i]/*発射角度 Y*/;
					param2.rotateZ				= 0/*発射角度 Z*/;
					param2.rawDamage			= 4500/*ダメージ値*/;
					param2.accuracy				= 90/*命中補正*/;
					param2.attackAttribute		= 2/*攻撃属性_光*/;
					param2.element				= 1/*無属性*/;
					param2.energyAddAggressor	= 300/*付与エネルギー_攻撃者*/;
					param2.energyAddVictim		= 450/*付与エネルギー_被攻撃者*/;
					param2.knockbackStrength	= 100/*ノックバック強度*/;
					param2.comboDamageRevise	= 80/*連続攻撃時補正(100%)*/;
					param2.colliderType			= 3/*カプセル型*/;
					param2.colliderCenterX		= 0/*発射位置 X*/;
					param2.colliderCenterY		= 0/*発射位置 Y*/;
					param2.colliderCenterZ		= 0/*発射位置 Z*/;
					param2.colliderRadius		= 50/*衝突判定球の大きさ*/;
					param2.attackEffect			= "ef_skill_ang_a03"/*攻撃時エフェクト*/;
					param2.hitEffect			= "ef_c_hit_fire_02"/*ヒット時のエフェクト*/;
					// Fires the shots in a staggered order instead of all at once.
					param2.attackDelay			= delay[i];
					param2.range				= 5000/*射程距離*/;
					param2.speed				= 2400/*弾の速さ*/;
					param2.mobility				= 10/*弾の機動力*/;
					param2.expandSpeed			= 0/*広がる速度*/;
					param2.penetration			= 0/*同じ相手に当たる数*/;
					param.fireProjectiles[i] = param2;
				}
				normalAttackDataEnemy[idx++] = param;
			}
		}
		return normalAttackDataEnemy;
	}
	/// <summary>
	/// PlayerDataにスキルを詰め込む
	/// PlayerData.firstSkill		第１スキル可能
	/// PlayerData.secondSkill		第２スキル可能
	/// PlayerData.thirdSkill		第３スキル可能
	/// PlayerData.fourthSkill		第４スキル可能
	/// PlayerData.superSkill		超スキル可能?
	/// </summary>
	/// <param name="dest"> BattleCharacterParameter</param>
	public void GetSkill(BattleCharacterParameter dest)
	{
		// The working variables are reused for every skill. Each block creates new objects before
		// assigning, so no two skills share an instance.
		WeaponData param;
		AttackEntityData param2;
		//第１スキル
		{
			//遠距離/飛翔体発射
			//スキル_レリースA1
			param = new WeaponData();
			param.weaponType 			= 1/*遠距離武器*/;
			param.element 				= 1/*無属性*/;
			// Skills use 0 for both chain fields, so none of them joins a combo chain.
			param.chainId 				= 0/*連鎖番号*/;
			param.chainParentId 		= 0/*連続攻撃の起点*/;
			param.reloadTime 			= 550;/*リロードタイム*/
			param.minRange 				= 300;/*狙い撃ち距離_最小*/
			param.maxRange 				= 2500;/*狙い撃ち距離_最大*/
			// Skill 1 and skill 2 share everything except the hit effects, speed and mobility.
			// Skill 1 flies at 1900 with mobility 0, and skill 2 at 1200 with mobility 100.
			param.shotType 				= 2/*狙った相手のみに発射*/;
			param.actionType 			= 2/*攻撃*/;
			param.motionSeed			= 1;/*モーション番号*/;
			param.characterIconPath 	= "ch_airi_x01";
			param.iconPath 				= "sk_release_01";
			param.attackRange 			= 150;
			param.fireProjectiles 		= new AttackEntityData[1];
			param2 = new AttackEntityData();
			param2.entityType 			= 3/*飛び道具*/;
			param2.rotateX 				= 0/*発射角度 X*/;
			param2.rotateY 				= 0/*発射角度 Y*/;
			param2.rotateZ 				= 0/*発射角度 Z*/;
			param2.rawDamage 			= 5000/*ダメージ*/;
			param2.accuracy 			= 80/*命中補正*/;
			param2.attackAttribute 		= 2/*聖属性*/;
			param2.element 				= 1/*属性 無属性*/;
			param2.energyAddAggressor 	= 1000/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim 		= 600/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength 	= 420/*ノックバック強度*/;
			param2.comboDamageRevise 	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType 		= 3/*カプセル型*/;
			param2.colliderCenterX 		= 0/*発射位置 X*/;
			param2.colliderCenterY 		= 0/*発射位置 Y*/;
			param2.colliderCenterZ 		= 0/*発射位置 Z*/;
			param2.colliderRadius 		= 42/*判定の大きさ*/;
			param2.attackEffect 		= "ef_c_atk_earth_03"/*攻撃エフェクト*/;
			param2.hitEffect 			= "ef_c_hit_earth_01"/*ヒットエフェクト*/;
			param2.attackDelay 			= 0/*開始から攻撃が当たるまでの時間*/;
			param2.range 				= 5000/*射程距離*/;
			param2.speed 				= 1900/*弾の移動速度*/;
			param2.mobility 			= 0/*弾の機動力*/;
			param2.expandSpeed 			= 0/*広がる速度*/;
			param2.penetration 			= 0/*同じ相手に当たる数*/;
			param.fireProjectiles[0] = param2;
			// The order in which skills are written does not matter, because each one goes to its
			// own field on dest.
			dest.firstSkill = param;
		}

		{
			//追跡追加
			//遠距離/飛翔体発射
			//スキル_追跡A1
			param = new WeaponData();
			param.weaponType			= 1/*遠距離武器*/;
			param.element				= 1/*無属性*/;
			param.chainId				= 0/*連鎖番号*/;
			param.chainParentId			= 0/*連続攻撃の起点*/;
			param.reloadTime			= 550;/*リロードタイム*/
			param.minRange				= 300;/*狙い撃ち距離_最小*/
			param.maxRange				= 2500;/*狙い撃ち距離_最大*/
			param.shotType 				= 2;/*狙った相手のみに発射*/;
			param.actionType			= 2/*攻撃*/;
			param.motionSeed			= 1;/*モーション番号*/;
			param.characterIconPath		= "ch_airi_x01";
			param.iconPath				= "sk_tracking_01";
			param.attackRange			= 150;
			param.fireProjectiles		= new AttackEntityData[1];
			param2 = new AttackEntityData();
			param2.entityType			= 3/*飛び道具*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 5000/*ダメージ*/;
			param2.accuracy				= 80/*命中補正*/;
			param2.attackAttribute		= 2/*聖属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 1000/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 600/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 420/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 42/*ヒットの大きさ*/;
			param2.attackEffect			= "ef_c_atk_water_01"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_water_01"/*ヒットエフェクト*/;
			param2.attackDelay			= 0/*開始から攻撃が当たるまでの時間*/;
			param2.range				= 5000/*射程距離*/;
			param2.speed				= 1200/*弾の移動速度*/;
			param2.mobility				= 100/*弾の機動力*/;
			param2.expandSpeed			= 0/*広がる速度*/;
			param2.penetration			= 0/*同じ相手に当たる数*/;
			param.fireProjectiles[0] = param2;
			dest.secondSkill = param;
		}

		{
			//地雷
			//スキル_地雷設置
			param = new WeaponData();
			param.weaponType			= 1/*遠距離武器*/;
			param.element				= 1/*無属性*/;
			param.chainId				= 0/*連鎖番号*/;
			param.chainParentId			= 0/*連続攻撃の起点*/;
			param.reloadTime			= 750;/*リロードタイム*/
			param.minRange				= 300;/*狙い撃ち距離_最小*/
			param.maxRange				= 2500;/*狙い撃ち距離_最大*/
			// Fields used only by the ground-placed entity are set in this block:
			// passiveEffectInvokeRate, forceStagger, attackDuration, markEffect, grounded and
			// hitRadiusExpand. The projectile fields such as range and speed are not set here.
			param.shotType 				= 8;/*地雷設置*/;
			param.actionType			= 2/*攻撃*/;
			param.motionSeed			= 1;/*モーション番号*/;
			param.characterIconPath		= "ch_airi_x01";
			param.iconPath				= "sk_release_01";
			param.attackRange			= 0;
			param.fireProjectiles = new AttackEntityData[1];
			param2 = new AttackEntityData();
			param2.entityType			= 2/*地雷*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 6000/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*聖属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor 	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim 		= 300/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 420/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.passiveEffectInvokeRate = 0/*パッシブスキル発動率*/;
			param2.forceStagger 		= 0/*スタン状態にする*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 600/*ヒットの大きさ*/;
			param2.attackEffect			= "ef_c_atk_earth_02"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_earth_01"/*ヒットエフェクト*/;
			// The hit window opens at 80 and runs for 100, so it covers 80 to 180 after the skill
			// starts.
			param2.attackDelay			= 80/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 100/*攻撃判定持続時間*/;
			param2.markEffect			= "ef_skill_trace"/*弾エフェクト*/;
			param2.grounded				= 1/*地上追従の地雷かどうか*/;
			param2.hitRadiusExpand		= 0/*着弾判定を広げるかどうか*/;
			param.fireProjectiles[0] = param2;
			dest.thirdSkill = param;
		}

		{
			//近距離/自分を中心に爆発
			//スキル_近距離拡散A1
			param = new WeaponData();
			param.weaponType			= 1/*遠距離武器*/;
			param.element				= 1/*無属性*/;
			param.chainId				= 0/*連鎖番号*/;
			param.chainParentId			= 0/*連続攻撃の起点*/;
			param.reloadTime			= 550;/*リロードタイム*/
			param.minRange				= 0;/*狙い撃ち距離_最小*/
			// A close-range skill with a maximum range of 250 that launches a projectile at
			// rotateX -4500, unlike the other skills, which fire level.
			param.maxRange				= 250;/*狙い撃ち距離_最大*/
			param.shotType				= 2/*狙った相手のみに発射*/;
			param.actionType			= 2/*攻撃*/;
			param.motionSeed			= 1;/*モーション番号*/;
			param.characterIconPath		= "ch_airi_x01";
			param.iconPath				= "sk_diffusion_01";
			param.attackRange			= 0;
			param.fireProjectiles		= new AttackEntityData[1];
			param2 = new AttackEntityData();
			param2.entityType			= 3/*飛び道具*/;
			param2.rotateX				= -4500;
			param2.rotateY				= 0;
			param2.rotateZ				= 0;
			param2.rawDamage			= 5000/*ダメージ*/;
			param2.accuracy				= 80/*命中補正*/;
			param2.attackAttribute		= 2/*聖属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 1000/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 600/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 200/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 50/*ヒットの大きさ*/;
			param2.attackEffect			= "ef_c_atk_wind_01"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_wind_01"/*ヒットエフェクト*/;
			param2.attackDelay			= 0/*開始から攻撃が当たるまでの時間*/;
			param2.range				= 5000/*射程距離*/;
			param2.speed				= 2000/*弾の移動速度*/;
			param2.mobility				= 400/*弾の機動力*/;
			param2.expandSpeed			= 0/*広がる速度*/;
			param2.penetration			= 0/*同じ相手に当たる数*/;
			param.fireProjectiles[0] = param2;
			dest.fourthSkill = param;
		}

		{ 
			//近距離/自分を中心に爆発
			//スキル_スーパースキル
			param = new WeaponData();
			// Only the super skill sets useEnergy and cameraAnimationPath.
			param.weaponType			= 2/*SUPER*/;
			param.element				= 1/*無属性*/;
			param.chainId				= 0/*連鎖番号*/;
			param.chainParentId			= 0/*連続攻撃の起点*/;
			param.reloadTime			= 100;/*リロードタイム*/
			param.minRange				= 50;/*狙い撃ち距離_最小*/
			param.maxRange				= 2000;/*狙い撃ち距離_最大*/
			param.shotType				= 1/*モーション開始時に攻撃判定発生*/;
			param.actionType			= 2/*攻撃*/;
			param.motionSeed			= 14;/*魔法モーション番号*/;
			param.characterIconPath		= "ch_airi_x01";
			param.iconPath				= "sk_release_01";
			// A useEnergy of 100 equals maxEnergy in GetParameter.
			param.useEnergy				= 100;
			param.cameraAnimationPath	= "cameraSuperSkill";
			param.attackRange			= 150;
			// The size 9 must equal the number of idx++ assignments below. Changing one without
			// the other throws, or leaves null slots.
			param.fireProjectiles = new AttackEntityData[9];
			int idx = 0;

			// Nine melee hits in sequence. The delays run 0, 10, 20, 30, 40, 50, 60, 70 and then
			// 100. The first eight do 100 damage each, and the final hit does 18000 with knockback
			// 700.
			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 100/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*聖属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			// Only the first and last hits give the victim energy, 5000 each. The middle hits give
			// none.
			param2.energyAddVictim		= 5000/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 100/*ノックバック強度*/;
			param2.comboDamageRevise	= 90/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 100/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_girl_a01"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_skill_girl_a04"/*ヒットエフェクト*/;
			param2.attackDelay			= 0/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 10/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 100/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*聖属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 0/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 20/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			// The collider radius grows over the sequence: 100, 120, 130, 130, 140, 140, 140, 150,
			// 150.
			param2.colliderRadius		= 120/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_girl_a01"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_01a"/*ヒットエフェクト*/;
			param2.attackDelay			= 10/*開始から攻撃が当たるまでの時間*/;
			// With a duration of 30 and a step of 10 between delays, the middle hits overlap. For
			// example, the hit that starts at 10 is still active at 20 and at 30.
			param2.attackDuration		= 30/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 100/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*聖属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 0/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 20/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 130/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_girl_a01"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_02a"/*ヒットエフェクト*/;
			param2.attackDelay			= 20/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 30/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 100/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*聖属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 0/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 20/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 130/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_girl_a01"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_01a"/*ヒットエフェクト*/;
			param2.attackDelay			= 30/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 30/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 100/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*聖属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 0/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 20/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 140/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_girl_a01"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_02a"/*ヒットエフェクト*/;
			param2.attackDelay			= 40/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 30/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 100/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*聖属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 0/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 20/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 140/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_girl_a01"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_01a"/*ヒットエフェクト*/;
			param2.attackDelay			= 50/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 30/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 100/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*聖属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 0/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 20/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 140/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_girl_a01"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_02a"/*ヒットエフェクト*/;
			param2.attackDelay			= 60/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 30/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 100/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*聖属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 0/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 20/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 150/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_girl_a01"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_02a"/*ヒットエフェクト*/;
			param2.attackDelay			= 70/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 30/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 18000/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*聖属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 5000/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 700/*ノックバック強度*/;
			param2.comboDamageRevise	= 90/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 150/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_girl_a01"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_skill_girl_a02"/*ヒットエフェクト*/;
			// After the 70-delay hit, the pause is 30 instead of 10. The finisher's window runs
			// from 100 to 130.
			param2.attackDelay			= 100/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 30/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			dest.superSkill = param;
		}
	}

	/// <summary>
	/// The enemy's skills are built here. enemyData is passed to this BattleCharacterParameter
	/// parameter, so the enemy parameter type converts to it. As in GetSkill, dest's skill fields
	/// are replaced and new objects are built on each call.
	/// </summary>
	public void GetSkillEnemy(BattleCharacterParameter dest)
	{
		WeaponData param;
		AttackEntityData param2;
		//第１スキル
		{
			param = new WeaponData();
			param.weaponType			= 1/*遠距離武器*/;
			param.element				= 1/*無属性*/;
			param.chainId				= 0/*連鎖番号*/;
			param.chainParentId			= 0/*連続攻撃の起点*/;
			param.reloadTime			= 500/*パラメーター_次攻撃までの間隔*/;
			param.minRange				= 400/*狙い撃ち距離_最小*/;
			param.maxRange				= 2500/*狙い撃ち距離_最大*/;
			// Unlike the player's first skill, the enemy's first skill places a ground-following
			// mine. The hit window covers 50 to 70 after the skill starts.
			param.shotType				= 7/*自分を中心に発射*/;
			param.actionType			= 2/*攻撃*/;
			param.motionSeed			= 1/*武器用モーション番号*/;
			param.iconPath				= string.Empty;
			param.attackRange			= 0/*攻撃範囲拡縮度*/;
			param.fireProjectiles		= new AttackEntityData[1];
			param2 = new AttackEntityData();
			param2.entityType			= 2/*地雷*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 5500/*ダメージ値*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*闇属性*/;
			param2.element				= 1/*無属性*/;
			param2.energyAddAggressor	= 1000/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 600/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 150/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.passiveEffectInvokeRate = 0/*パッシブスキル発動率*/;
			param2.colliderType			= 3;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 150/*衝突判定球の大きさ*/;
			param2.attackEffect			= "ef_c_hit_fire_03"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_fire_01"/*ヒット時のエフェクト*/;
			param2.attackDelay			= 50/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 20;
			param2.markEffect			= "ef_skill_trace";
			param2.grounded				= 1/*地上追従の地雷かどうか*/;
			param2.hitRadiusExpand		= 0/*着弾判定を広げるかどうか*/;
			param.fireProjectiles[0] = param2;
			dest.firstSkill = param;
		}

		{
			//追尾追加
			param = new WeaponData();
			param.weaponType			= 1/*飛び道具*/;
			param.element				= 1/*無属性*/;
			param.chainId				= 0/*連鎖番号*/;
			param.chainParentId			= 0/*連続攻撃の起点*/;
			param.reloadTime			= 600/*次攻撃までの間隔*/;
			param.minRange				= 800/*狙い撃ち距離_最小*/;
			param.maxRange				= 2500/*狙い撃ち距離_最大*/;
			// The fireProjectiles array holds 2 entries, even though the comment on shotType says
			// three directions.
			param.shotType				= 5/*3方向へ発射*/;
			param.actionType			= 2/*攻撃*/;
			param.motionSeed			= 1/*モーション番号*/;
			param.iconPath				= string.Empty;
			param.attackRange			= 0/*攻撃範囲拡縮度*/;
			// The size of 2 must match the loop bound below.
			param.fireProjectiles		= new AttackEntityData[2];
			for (int i = 0; i < 2; ++i)
			{
				param2 = new AttackEntityData();
				param2.entityType			= 3/*飛び道具*/;
				param2.rotateX				= -2500/*発射角度 X*/;
				// Gives yaw -3000 for i = 0 and 3000 for i = 1, a symmetric pair around the facing
				// direction.
				param2.rotateY				= -3000 + i * 6000 /*発射角度 Y*/;
				param2.rotateZ				= 0/*発射角度 Z*/;
				param2.rawDamage			= 5000/*ダメージ値*/;
				param2.accuracy				= 90/*命中補正*/;
				param2.attackAttribute		= 2/*闇属性*/;
				param2.element				= 1/*無属性*/;
				param2.energyAddAggressor	= 300/*付与エネルギー_攻撃者*/;
				param2.energyAddVictim		= 450/*付与エネルギー_被攻撃者*/;
				param2.knockbackStrength	= 100/*ノックバック強度*/;
				param2.comboDamageRevise	= 80/*連続攻撃時補正(100%)*/;
				param2.colliderType			= 3/*カプセル型*/;
				param2.colliderCenterX		= 0/*発射位置 X*/;
				param2.colliderCenterY		= 0/*発射位置 Y*/;
				param2.colliderCenterZ		= 0/*発射位置 Z*/;
				param2.colliderRadius		= 50/*判定の大きさ*/;
				param2.attackEffect			= "ef_skill_ang_a03"/*攻撃エフェクト*/;
				param2.hitEffect			= "ef_c_hit_fire_02"/*ヒット時のエフェクト*/;
				param2.attackDelay			= 0/*開始から攻撃が当たるまでの時間*/;
				param2.range				= 5000/*射程距離*/;
				param2.speed				= 2200/*弾の移動速度*/;
				param2.mobility				= 280/*弾の機動力*/;
				param2.expandSpeed			= 0/*広がる速度*/;
				param2.penetration			= 0/*同じ相手に当たる数*/;
				param.fireProjectiles[i] = param2;
			}
			dest.secondSkill = param;
		}
	
		//第３スキル
		{
			param = new WeaponData();
			param.weaponType			= 1/*遠距離武器*/;
			param.element				= 1/*無属性*/;
			param.chainId				= 0/*連鎖番号*/;
			param.chainParentId			= 0/*連続攻撃の起点*/;
			param.reloadTime			= 800/*パラメーター_次攻撃までの間隔*/;
			param.minRange				= 0/*狙い撃ち距離_最小*/;
			param.maxRange				= 250/*狙い撃ち距離_最大*/;
			param.shotType				= 6/*標的の有無を問わず発射*/;
			param.actionType			= 2/*攻撃*/;
			param.motionSeed			= 1/*魔法用モーション番号*/;
			param.iconPath				= string.Empty;
			param.attackRange			= 0/*攻撃範囲拡縮度*/;
			param.fireProjectiles		= new AttackEntityData[1];
			param2 = new AttackEntityData();
			param2.entityType			= 2/*地雷*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			// This entity does no damage. Its effect comes from forceStagger being 1, the large
			// 700 radius and the 200 knockback, inside a 250 maximum range.
			param2.rawDamage			= 0/*ダメージ値*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*闇属性*/;
			param2.element				= 1/*無属性*/;
			param2.energyAddAggressor 	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim 		= 300/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 200/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.passiveEffectInvokeRate = 0/*パッシブスキル発動率*/;
			param2.forceStagger 		= 1/*スタン状態にする*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 700/*判定の大きさ*/;
			param2.attackEffect			= "ef_c_hit_fire_03"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_fire_01"/*ヒットエフェクト*/;
			param2.attackDelay			= 0/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 20/*攻撃判定持続時間*/;
			param2.markEffect			= string.Empty/*弾エフェクト*/;
			// With grounded at 0 and an empty markEffect, this entity differs from the
			// ground-following mine in skill 1.
			param2.grounded				= 0/*地上追従の地雷かどうか*/;
			param2.hitRadiusExpand		= 0/*着弾判定を広げるかどうか*/;
			param.fireProjectiles[0] = param2;
			dest.thirdSkill = param;
		}
		{
			//特殊
			param = new WeaponData();
			param.weaponType			= 1/*遠距離武器*/;
			param.element				= 1/*無属性*/;
			param.chainId				= 0/*連鎖番号*/;
			param.chainParentId			= 0/*連続攻撃の起点*/;
			// The longest reload in the set, 2200, is used for the buff-only skill.
			param.reloadTime			= 2200/*パラメーター_次攻撃までの間隔*/;
			param.minRange				= 0/*狙い撃ち距離_最小*/;
			param.maxRange				= 250/*狙い撃ち距離_最大*/;
			param.shotType				= 6/*標的の有無を問わず発射*/;
			param.actionType			= 2/*攻撃*/;
			param.motionSeed			= 1/*魔法用モーション番号*/;
			param.iconPath				= string.Empty;
			param.attackRange			= 0/*攻撃範囲拡縮度*/;
			// Set to 100 on the weapon itself, so the passive effect below is always applied, as
			// far as the rate is read as a percentage.
			param.passiveEffectInvokeRate	= 100;
			// An empty array, not null, so code that loops over the entities runs zero times. This
			// skill only applies the passive effect.
			param.fireProjectiles		= new AttackEntityData[0];
			PassiveEffectData param3 = new PassiveEffectData();
			// int.MaxValue is used as the group id as it stands. Other effects must not reuse it
			// unless they are meant to share this group.
			param3.effectGroupId		= int.MaxValue/*パッシブ強化（??）*/;
			// The buff lasts 200. It raises attack, defense, magic attack and magic defense by 100
			// each, and knockback tolerance by 30.
			param3.duration				= 200/*期間*/;
			param3.visualEffect			= "ef_c_skl_bafu_01_loop"/*有効時エフェクト*/;
			param3.attack				= 100/*攻撃力進化変動値*/;
			param3.defense				= 100/*防御力*/;
			param3.magicAttack			= 100/*魔法攻撃力*/;
			param3.magicDefense			= 100/*魔法防御力*/;
			param3.hit					= 0/*命中率*/;
			param3.evade				= 0/*回避率*/;
			param3.knockbackTolerance	= 30/*ノックバック耐性*/;
			param3.criticalRate			= 0/*会心率*/;
			param3.badStatusResistance	= 0/*状態異常成功率*/ ;
			param.passiveEffect = param3;
			dest.fourthSkill = param;
		}

		{
			//近距離/自分を中心に爆発
			//スキル_スーパースキル
			param = new WeaponData();
			param.weaponType			= 2/*SUPER*/;
			param.element				= 1/*無属性*/;
			param.chainId				= 0/*連鎖番号*/;
			param.chainParentId			= 0/*連続攻撃の起点*/;
			param.reloadTime			= 300;/*リロードタイム*/
			param.minRange				= 50;/*狙い撃ち距離_最小*/
			param.maxRange				= 2000;/*狙い撃ち距離_最大*/
			param.shotType				= 1/*モーション開始時に攻撃判定発生*/;
			param.actionType			= 2/*攻撃*/;
			param.motionSeed			= 14;/*魔法モーション番号*/;
			// The enemy's super skill uses its own character icon but shares the camera animation
			// and energy cost with the player's super skill.
			param.characterIconPath		= "ch_woman_b02";
			param.iconPath				= "sk_release_01";
			param.useEnergy				= 100;
			param.cameraAnimationPath	= "cameraSuperSkill";
			param.attackRange			= 150;
			// The size 7 must equal the seven idx++ assignments below.
			param.fireProjectiles = new AttackEntityData[7];
			int idx = 0;

			// Seven hits of 3000 damage each, 21000 in total. The delays run 0, 20, 40, 60, 80,
			// 100 and 120. Each lasts 40, so every hit overlaps the next by 20.
			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 3000/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*闇属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			// Every hit in this sequence gives the victim 1500 energy, unlike the player's super
			// skill, which gives energy only on the first and last hits.
			param2.energyAddVictim		= 1500/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 120/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 150/*判定の大きさ*/;
			// Only the first hit uses attack effect a01b and collider radius 150. The rest use
			// a01a and 200.
			param2.attackEffect			= "ef_skill_ang_a01b"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_fire_03"/*ヒットエフェクト*/;
			param2.attackDelay			= 0/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 40/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 3000/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*闇属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 1500/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 20/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 200/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_ang_a01a"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_fire_03"/*ヒットエフェクト*/;
			param2.attackDelay			= 20/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 40/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 3000/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*闇属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 1500/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 20/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 200/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_ang_a01a"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_fire_03"/*ヒットエフェクト*/;
			param2.attackDelay			= 40/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 40/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 3000/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*闇属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 1500/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 20/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 200/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_ang_a01a"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_fire_03"/*ヒットエフェクト*/;
			param2.attackDelay			= 60/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 40/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 3000/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*闇属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 1500/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 20/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 200/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_ang_a01a"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_fire_03"/*ヒットエフェクト*/;
			param2.attackDelay			= 80/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 40/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 3000/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*闇属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 1500/*付与エネルギー_被攻撃者*/;
			param2.knockbackStrength	= 20/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 200/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_ang_a01a"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_fire_03"/*ヒットエフェクト*/;
			param2.attackDelay			= 100/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 40/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			param2 = new AttackEntityData();
			param2.entityType			= 5/*近接攻撃*/;
			param2.rotateX				= 0/*発射角度 X*/;
			param2.rotateY				= 0/*発射角度 Y*/;
			param2.rotateZ				= 0/*発射角度 Z*/;
			param2.rawDamage			= 3000/*ダメージ*/;
			param2.accuracy				= 0/*命中補正*/;
			param2.attackAttribute		= 2/*闇属性*/;
			param2.element				= 1/*属性 無属性*/;
			param2.energyAddAggressor	= 0/*付与エネルギー_攻撃者*/;
			param2.energyAddVictim		= 1500/*付与エネルギー_被攻撃者*/;
			// The last hit raises knockback from 20 to 700 to finish the sequence. Its window runs
			// from 120 to 160.
			param2.knockbackStrength	= 700/*ノックバック強度*/;
			param2.comboDamageRevise	= 100/*連続攻撃時補正(100%)*/;
			param2.colliderType			= 3/*カプセル型*/;
			param2.colliderCenterX		= 0/*発射位置 X*/;
			param2.colliderCenterY		= 0/*発射位置 Y*/;
			param2.colliderCenterZ		= 0/*発射位置 Z*/;
			param2.colliderRadius		= 200/*判定の大きさ*/;
			param2.attackEffect			= "ef_skill_ang_a01a"/*攻撃エフェクト*/;
			param2.hitEffect			= "ef_c_hit_fire_03"/*ヒットエフェクト*/;
			param2.attackDelay			= 120/*開始から攻撃が当たるまでの時間*/;
			param2.attackDuration		= 40/*攻撃判定持続時間*/;
			param.fireProjectiles[idx++] = param2;

			dest.superSkill = param;
		}
	}
}
