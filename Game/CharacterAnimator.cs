/*
 * Drives a character's Animator from battle input and reads the animator's state back every frame.
 * Input* calls record a command and try the matching Apply* at once. An Apply* that succeeds sets
 * animator parameters, a requested motion tag and a pending flag; one that fails leaves the
 * command buffered, and Update retries it for a short window. Update then maps the layer-0 state
 * tag to a CharacterMotionTag and, for each tag, clears trigger bools, consumes the pending flags
 * once, fires the chosen weapon and calls the battle scene's staging hooks. TakeHit feeds hit
 * reactions into the same per-tag reset cycle.
 */
using UnityEngine;

//--------------------------------------------------------------------------------
//	キャラクター用アニメータクラス
//--------------------------------------------------------------------------------
public class CharacterAnimator : MonoBehaviour 
{
	//--------------------------------------------------------------------------------
	//	アニメーションパラメータ
	//--------------------------------------------------------------------------------
	public Animator animator;					//!< アニメータ
	
	/// <summary>
	/// Seconds a buffered command stays retryable: a command sent at Time.time 10.0 is still
	/// retried at 10.2 and is dropped on the first frame after that.
	/// </summary>
	private const float PRE_INPUT_DURATION = 0.2f;						//!< コマンド先行入力受付時間
	
	private BattleCharacterCore battleCharacter;						//!< 控えキャラクターのモーション制御へ登録するか利用する
	
	private Weapon useWeapon;											//!< 現モーションにて使用中の武器
	private Weapon _shootWeapon;										//!< 攻撃武器
	public Weapon shootWeapon{get{return _shootWeapon;}}				//	攻撃武器

	public Weapon skillShockWave;										//!< スキルの衝撃波
	public bool skillVoiceEnable;										//!< スキル口上の再生許可
	
	/// <summary>
	/// UpdateCurrentState sets this to the animator's state each frame, and a successful Apply*
	/// overwrites it with the requested state, so inputs arriving before the next refresh are
	/// judged against the request.
	/// </summary>
	private CharacterMotionTag _nextMotionTag;							//!< 次へ遷移できるモーション
	private CharacterMotionTag _currentMotionTag;						//!< 現モーションステート
	public CharacterMotionTag currentMotionTag{							//	現モーションステート
		get{return _currentMotionTag;}
	}
	private CharacterMotionTag _previousMotionTag;						//!< 前フレームまでの遷移モーションステート
	public CharacterMotionTag previousMotionTag{						//	前モーションステート
		get{return _previousMotionTag;}
	}
	/// <summary>
	/// Set by ApplyStep and consumed once by the STEP case in Update; InputStep and the command
	/// buffer treat it as the sign that a step was accepted.
	/// </summary>
	private bool _stepEnable;											//!< ステップ入力許可
	public bool stepEnable{												//	ステップ入力許可
		get{return _stepEnable;}
	}
	private float _stepTime;
	public float stepTime{												//	ステップ入力時刻
		get{return _stepTime;}
	}
	/// <summary>
	/// Raised by ApplyFireNormalAttack together with _attackEnable and used as the acceptance sign
	/// for normal-attack commands; the ATTACK_STEPIN and ATTACK_BEGIN cases clear it.
	/// </summary>
	private bool _stepInEnable;											//!< ステップイン入力許可
	public bool stepInEnable{											//	ステップイン入力許可
		get{return _stepInEnable;}
	}
	/// <summary>
	/// Consumed once by the ATTACK_BEGIN case, which then fixes _shootWeapon.
	/// </summary>
	private bool _attackEnable;											//!< 攻撃入力許可
	public bool attackEnable{											//	攻撃入力許可
		get{return _attackEnable;}
	}
	
	/// <summary>
	/// Set by InvokeSkill and consumed once by the SKILL_BEGIN case; while it is true, a super
	/// skill request is refused.
	/// </summary>
	private bool _skillEnable;											//!< スキル入力許可
	
	/// <summary>
	/// Set by ApplyInvokeSuperSkill and cleared by the SUPERSKILL_STAGING case or by any DAMAGE,
	/// DOWN or GET_UP frame; while it is true, normal attacks and skills are refused and
	/// isSuperSkillInvoking reports true.
	/// </summary>
	private bool _superSkillEnable;										//!< スーパースキル入力許可
	/// <summary>
	/// Raised with _superSkillEnable and consumed in SUPERSKILL_BEGIN, where it ends the scene's
	/// super-skill staging once; damage states clear it without making that call.
	/// </summary>
	private bool _superSkillCutinEnd;									//!< カットイン終了時に送信
	public bool superSkillCutinEnd{get{return _superSkillCutinEnd;}}	//	カットイン終了フラグ
	
	
	private Vector2 _stepVector;										//!< モーション中のステップ方向
	public Vector2 stepVector{											//	ステップ移動用方向
		get{return _stepVector;}
	}
	private float _turnSpeed;											//!< モーション中の旋回速度
	public float turnSpeed{												//	旋回速度
		get{return _turnSpeed;}
	}

	private CharacterCommand currentCommand;							//!< 先行入力用コマンドデータ
	/// <summary>
	/// Length in seconds of the state read by the last UpdateCurrentState, taken from the
	/// destination state during a transition; the PIVOT case divides by it.
	/// </summary>
	private float stateLength;											//!< 現在ステートの再生範囲
	
	
	//--------------------------------------------------------------------------------
	//	旋回の仕組み
	//		2度・反転などの大きな回転の場合
	//			pivotEnableフラグをtrueにして、
	//				移動速度を実行してフレーム間で回転と移動を行う
	//			微妙な回転の場合、回転方向のみ指定せずスキップ
	//--------------------------------------------------------------------------------
	private bool pivotEnable;											//!< 旋回モーション中入力許可
	
	private Vector3 weaponTarget;										//!< 武器照準目標
	private bool weaponTargetEnable;									//!< 照準目標設定イネーブル
	
	/// <summary>
	/// Allows one FireWeapon per entry into a projectile-creation state; cases such as IDLE, PIVOT,
	/// the follow-throughs, the damage states and default reset it so the next entry fires again.
	/// </summary>
	private bool projectileCreated;										//!< 攻撃投射物生成済みフラグ
	private bool meleeEnable;											//!< 近接攻撃入力許可
	/// <summary>
	/// Set by TakeHit. While this is set and the animator is not yet in a transition, the DAMAGE
	/// case holds back its reset of the reaction bools.
	/// </summary>
	private bool damaged;												//!< ダメージリアクション中
	/// <summary>
	/// Set by every knockback in TakeHit, so the next DAMAGE, DOWN, GET_UP or DEAD frame can end
	/// staging once.
	/// </summary>
	private bool staggered;												//!< 行動不能による遷移
	
	private StepDirection _stepDirection;								//!< ステップ方向
	public StepDirection stepDirection{get{return _stepDirection;}}		//	ステップ方向

	private bool _weaponIgnoreRange;									//!< 武器射程を無視
	public bool weaponIgnoreRange{												//	武器射程を無視
		get{return _weaponIgnoreRange;}
		set{_weaponIgnoreRange = value;}
	}
	
	public SUPERSKILL_STAGING_STATE _superSkillStagingState;
	public SUPERSKILL_STAGING_STATE superSkillStagingState{
		get{return _superSkillStagingState;}
		// OTHER stops this animator's playback with speed 0, and any other value restores speed 1;
		// the animator check lets the state be set before an animator is assigned.
		set{
			_superSkillStagingState = value;
			if(animator){
				animator.speed = (value == SUPERSKILL_STAGING_STATE.OTHER) ? 0f : 1f;
			}
		}
	}
	
	
	/// <summary>
	/// The opponent reads this property: ApplyInvokeSuperSkill on the other side refuses to start
	/// its own super skill while it is true.
	/// </summary>
	public bool isSuperSkillInvoking{
		get{
			return (_superSkillEnable ||
				_currentMotionTag == CharacterMotionTag.SUPERSKILL_STAGING ||
				_nextMotionTag == CharacterMotionTag.SUPERSKILL_STAGING);
		}
	}
	
	
	//--------------------------------------------------------------------------------
	//	開始
	//--------------------------------------------------------------------------------
	void Start()
	{
		// Update depends on this component being on the same object, because it dereferences
		// battleCharacter directly.
		battleCharacter = GetComponent<BattleCharacterCore>();
		// スキル衝撃波に持ち主を設定
		if(skillShockWave){
			skillShockWave.owner = battleCharacter;
		}
	}
	
	
	//--------------------------------------------------------------------------------
	//	毎フレーム遷移ステート判定
	//		・ステートが変化したときに次へ進めるか判定
	//		・同一ステートのとき終了フレームで次へ進めるか判定
	//--------------------------------------------------------------------------------
	void Update()
	{
		// While any of these early returns applies, nothing below runs: buffered commands are
		// neither retried nor expired, and both motion tags keep their last values.
		if(animator == null){
			return;
		}
		//	戦闘に参加していない
		if(!battleCharacter.IsEnabled()){
			return;
		}
		
		//	敵情報に未対応によるエラー対策
		if(battleCharacter.targetEnemy == null){
			return;
		}
		
		//--------------------------------------------------------------------------------
		//	可能アクションなら先行入力を処理する
		//--------------------------------------------------------------------------------
		if(currentCommand != null){
			if(currentCommand.sendTime + PRE_INPUT_DURATION < Time.time){
				currentCommand = null;
			}else{
				// Each case retries its Apply call and drops the command only when that call
				// raises its own pending flag; otherwise the command waits for the next frame
				// until it expires.
				switch(currentCommand.command){
				case CharacterCommand.CommandType.STEP:{
					ApplyStep(currentCommand.dataVector[0]);
					if(_stepEnable){
						currentCommand = null;
					}
					break;}
				case CharacterCommand.CommandType.NORMAL_ATTACK:{
					// A normal attack counts as accepted through _stepInEnable, which
					// ApplyFireNormalAttack raises together with _attackEnable.
					ApplyFireNormalAttack(currentCommand.dataVector);
					if(_stepInEnable){
						currentCommand = null;
					}
					break;}
				case CharacterCommand.CommandType.FIRST_SKILL:{
					ApplyInvokeFirstSkill(currentCommand.dataVector);
					if(_skillEnable){
						currentCommand = null;
					}
					break;}
				case CharacterCommand.CommandType.SECOND_SKILL:{
					ApplyInvokeSecondSkill(currentCommand.dataVector);
					if(_skillEnable){
						currentCommand = null;
					}
					break;}
				case CharacterCommand.CommandType.THIRD_SKILL:{
					ApplyInvokeThirdSkill(currentCommand.dataVector);
					if(_skillEnable){
						currentCommand = null;
					}
					break;}
				case CharacterCommand.CommandType.FOURTH_SKILL:{
					ApplyInvokeFourthSkill(currentCommand.dataVector);
					if(_skillEnable){
						currentCommand = null;
					}
					break;}
				case CharacterCommand.CommandType.SUPER_SKILL:{
					ApplyInvokeSuperSkill(currentCommand.dataVector);
					if(_superSkillEnable){
						currentCommand = null;
					}
					break;}
				}
			}
		}
		
		//--------------------------------------------------------------------------------
		//	現在ステートからモーション状態を判定
		//--------------------------------------------------------------------------------
		_previousMotionTag = _currentMotionTag;
		// The previous tag is saved first, so previousMotionTag lags one frame behind; this
		// refresh also overwrites any tag that the retried command above just requested.
		UpdateCurrentState();
		
		//--------------------------------------------------------------------------------
		//	ステート状態別処理
		//--------------------------------------------------------------------------------
		switch(_currentMotionTag){
		case CharacterMotionTag.IDLE:{
			animator.SetBool("OpeningSkip", false);
			projectileCreated = false;
			animator.SetBool("AnyStateLock", false);
			
			//	旋回モーションの確認
			Vector3 direction = battleCharacter.enemyDirection.normalized;
			
			//	ドットの値が1に近い場合はスキップ
			float dot = Vector3.Dot(transform.forward, direction);
			// A turn is requested only when the enemy lies outside a cone in front of the
			// character. The sign of dot picks a front pivot (1, 2) or a rear pivot (3, 4), and
			// dotRight picks right (1, 3) or left (2, 4). Example: an enemy straight behind and
			// slightly to the right gives dot near -1 and dotRight > 0, so Pivot becomes 3.
			if(dot < 0.8509035f){
				float dotRight = Vector3.Dot(transform.right, direction);
				if(dot > 0f){
					animator.SetInteger("Pivot", (dotRight > 0f ? 1 : 2));
				}else{
					animator.SetInteger("Pivot", (dotRight > 0f ? 3 : 4));
				}
				// Remembered so that the PIVOT case computes the turn speed once, when the turn
				// motion starts.
				pivotEnable = true;
			}else{
				animator.SetInteger("Pivot", 0);
			}
			break;}
		case CharacterMotionTag.BATTLE_START:
			animator.SetBool("BattleStart", false);
			break;
		case CharacterMotionTag.PIVOT:
			projectileCreated = false;
			animator.SetBool("AnyStateLock", false);
			//	旋回モーションへ入る前に角度を与える
			if(pivotEnable){
				// The angle to the enemy in radians divided by the state length gives radians per
				// second: facing directly away (dot -1) over a 1.5 s state gives π / 1.5 ≈ 2.09.
				// Pivot is then cleared so the turn does not trigger again.
				_turnSpeed = Mathf.Acos(Vector3.Dot(transform.forward, battleCharacter.enemyDirection.normalized)) / stateLength;
				pivotEnable = false;
				animator.SetInteger("Pivot", 0);
			}
			break;
		case CharacterMotionTag.STEP:
			// ステップ中をロックするレイヤーで全て無効化していまう
			// AnyState以外から他遷移を許可する必要あり
			animator.SetBool("AnyStateLock", false);
			//	ステップ実行中につきステップ・ステップインなど忠実には入力させない
			if(_stepEnable){
				// The Step request is consumed once per step, so BattleEvaluation's step count
				// grows by exactly one for each step entered.
				animator.SetBool("Step", false);
				_stepEnable = false;
				projectileCreated = false;
				
				BattleEvaluation.AddStepCount(battleCharacter.isPlayerCharacter, _stepDirection);
				
			}
			break;
		case CharacterMotionTag.ATTACK_STEPIN:
			//	近接攻撃判定
			if(useWeapon is WeaponMelee){
				WeaponMelee meleeWeapon = (WeaponMelee)useWeapon;
				// Melee stays true while the enemy is still beyond attackRange, which keeps the
				// step-in going; it turns false once the squared distance drops to the squared
				// range.
				animator.SetBool("Melee", (battleCharacter.sqrEnemyDistance > (meleeWeapon.attackRange * meleeWeapon.attackRange)));
			}
			if(_stepInEnable){
				_stepInEnable = false;
			}
			break;
		case CharacterMotionTag.ATTACK_BEGIN:
			// 攻撃中をロックしたレイヤーで全て無効化していまう
			// AnyState以外から他遷移を許可する必要あり
			animator.SetBool("AnyStateLock", false);
			//	攻撃実行中につき攻撃・スキルなどは受け付けない
			if(_attackEnable){
				animator.SetBool("Melee", false);		//	近接攻撃判定
				animator.SetBool("Attack", false);
				projectileCreated = false;
				_stepInEnable = false;
				_attackEnable = false;
				// The weapon chosen at input time is fixed here. The projectile cases fire it, and
				// SelectNormalAttack reads its chainId to pick the next combo hit.
				_shootWeapon = useWeapon;
			}
			break;
		case CharacterMotionTag.ATTACK_CREATE_PROJECTILE:
		case CharacterMotionTag.SKILL_CREATE_PROJECTILE:
		case CharacterMotionTag.SUPERSKILL_CREATE_PROJECTILE:
			// 攻撃中のレイヤーで無効化していまう
			// OverrideのAnyから他遷移を許可する必要あり
			animator.SetBool("AnyStateLock", false);
			//	射線上に攻撃ヒット可能なキャラクターが存在せずとも攻撃扱いをする
			if(!projectileCreated){
				// When the input array carried a position, the shot aims at it; otherwise the
				// parameterless FireWeapon overload is used.
				if(weaponTargetEnable){
					shootWeapon.FireWeapon(weaponTarget);
				}else{
					shootWeapon.FireWeapon();
				}
				
				BattleEvaluation.AddAttackInvokeCount(battleCharacter.isPlayerCharacter, shootWeapon.weaponSlot);
				
				//	攻撃後のフォロースルー判定に兵器からアニメーション遷移を行うようframeを渡し条件を発生させる
				animator.SetFloat("AttackFollowThrough", animator.GetFloat("MotionSeed"));
				projectileCreated = true;
			}
			break;
		case CharacterMotionTag.SKILL_BEGIN:
			// スキル中のレイヤーで無効化していまう
			// AnyState以外から他遷移を許可する必要あり
			animator.SetBool("AnyStateLock", false);
			//	スキル実行中につき攻撃・スキルなどは受け付けない
			if(_skillEnable){
				// Skill staging runs only for weapons with a characterIconPath; the shockwave,
				// when one is assigned, fires on each consumed skill start.
				PainSys battleScene = (PainSys)battleCharacter.battleScene;
				if(useWeapon.characterIconPath != null){
					battleScene.SkillStaging(battleCharacter, useWeapon);
				}
				if(skillShockWave){
					skillShockWave.FireWeapon();
				}
				animator.SetBool("Skill", false);
				projectileCreated = false;
				_skillEnable = false;
				_shootWeapon = useWeapon;
			}
			break;
		case CharacterMotionTag.SUPERSKILL_STAGING:
			// SS演出中のレイヤーで無効化していまう
			// AnyState以外から他遷移を許可する必要あり
			animator.SetBool("AnyStateLock", false);
			//	スキル実行中につき攻撃・スキルなどは受け付けない
			if(_superSkillEnable){
				// Camera staging needs the WeaponConsumeEnergy clip; a super skill of any other
				// weapon type only clears its request here.
				WeaponConsumeEnergy useWeaponCunsumeEnargyWeapon = useWeapon as WeaponConsumeEnergy;
				if(useWeaponCunsumeEnargyWeapon){
					PainSys battleScene = (PainSys)battleCharacter.battleScene;
					battleScene.SuperSkillStaging(useWeaponCunsumeEnargyWeapon.cameraAnimationClip, battleCharacter);
				}
				animator.SetBool("SuperSkill", false);
				projectileCreated = false;
				_superSkillEnable = false;
				_shootWeapon = useWeapon;
			}
			break;
		case CharacterMotionTag.SUPERSKILL_BEGIN:
			// CS演出中のレイヤーで無効化していまう
			// AnyState以外から他遷移を許可する必要あり
			animator.SetBool("AnyStateLock", false);
			// Consumes the flag raised with the super-skill request, so SuperSkillStagingEnd is
			// called once for each super skill that reaches this state.
			if(_superSkillCutinEnd){
				PainSys battleScene = (PainSys)battleCharacter.battleScene;
				battleScene.SuperSkillStagingEnd();
				_superSkillCutinEnd = false;
			}
			break;
		case CharacterMotionTag.ATTACK_FOLLOW_THROUGH:
		case CharacterMotionTag.SKILL_FOLLOW_THROUGH:
			// 攻撃後隙中のレイヤーで無効化していまう
			// AnyState以外から他遷移を許可する必要あり
			animator.SetBool("AnyStateLock", false);
			projectileCreated = false;
			break;
		case CharacterMotionTag.DAMAGE:
			// スキル・CS演出中断
			_superSkillEnable = false;
			// Clearing the cut-in flag stops SUPERSKILL_BEGIN from ending staging later; the
			// staging end for this hit is handled just below, and only when this character is the
			// INVOKER.
			_superSkillCutinEnd = false;

			projectileCreated = false;
			
			//	 演出中断
			if(staggered){
				if(superSkillStagingState == SUPERSKILL_STAGING_STATE.INVOKER){
					PainSys battleScene = (PainSys)battleCharacter.battleScene;
					battleScene.SuperSkillStagingEnd();
				}
				staggered = false;
			}

			// The reset is held back while damaged is set and the animator is still settled in
			// DAMAGE, so a new hit's Damage bool survives until its transition starts. Once
			// IsInTransition reports true, or no new hit is pending, the bools are cleared and
			// AnyState transitions are locked again.
			if(!damaged || animator.IsInTransition(0)){
				damaged = false;
				animator.SetBool("AnyStateLock", true);
				animator.SetBool("Damage", false);
				animator.SetBool("Step", false);
				animator.SetBool("Attack", false);
				animator.SetBool("Melee", false);
				animator.SetBool("SuperSkill", false);
			}
			break;
		case CharacterMotionTag.DOWN:
		case CharacterMotionTag.GET_UP:
			// スキル・CS演出中断
			_superSkillEnable = false;
			_superSkillCutinEnd = false;
			
			projectileCreated = false;
			
			//	 演出中断
			if(staggered){
				if(superSkillStagingState == SUPERSKILL_STAGING_STATE.INVOKER){
					PainSys battleScene = (PainSys)battleCharacter.battleScene;
					battleScene.SuperSkillStagingEnd();
				}
				staggered = false;
			}
			// Unlike DAMAGE, down and get-up clear all reaction and action bools on every frame,
			// including Skill, without waiting for a transition.
			animator.SetBool("AnyStateLock", true);
			animator.SetBool("Down", false);
			animator.SetBool("Step", false);
			animator.SetBool("Attack", false);
			animator.SetBool("Melee", false);
			animator.SetBool("Skill", false);
			animator.SetBool("SuperSkill", false);
			break;
		case CharacterMotionTag.DEAD:
			projectileCreated = false;
			//	 演出中断
			if(staggered){
				// Death ends both super-skill staging and rage-mode staging whenever the character
				// was staggered, without the INVOKER check used for damage and down.
				PainSys battleScene = (PainSys)battleCharacter.battleScene;
				battleScene.SuperSkillStagingEnd();
				battleScene.RageModeStagingEnd();
				staggered = false;
			}
			//	本来行動不可だが動かないと生存中に味方が動いているように見える
			animator.SetBool("AnyStateLock", true);
			break;
		default:
			// Any unlisted tag, UNKNOWN included, unlocks AnyState transitions and cancels a
			// pending pivot request.
			projectileCreated = false;
			//	 遷移許可
			animator.SetBool("AnyStateLock", false);
			//	 旋回モーション終了
			animator.SetInteger("Pivot", 0);
			break;
		}
	}
	
	//--------------------------------------------------------------------------------
	//	アニメーションステート取得
	//--------------------------------------------------------------------------------
	void UpdateCurrentState()
	{
		// UNKNOWN remains when there is no animator or when no entry of stateHashes matches the
		// state's tag hash.
		CharacterMotionTag nextTag = CharacterMotionTag.UNKNOWN;
		if(animator){
			AnimatorStateInfo stateInfo;
			// During a transition the destination state is read, so the tag and stateLength switch
			// at the start of a blend rather than at its end.
			if(animator.IsInTransition(0)){
				stateInfo = animator.GetNextAnimatorStateInfo(0);
			}else{
				stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			}
			stateLength = stateInfo.length;
			
			int[] stateHashes = CharacterStateTable.stateHashes;
			int count = stateHashes.Length;
			for(int i=0; i<count; ++i){
				if(stateInfo.tagHash == stateHashes[i]){
					// The array index is cast straight to CharacterMotionTag, so stateHashes must
					// list its hashes in the enum's order.
					nextTag = (CharacterMotionTag)i;
					break;
				}
			}
		}
		_currentMotionTag = nextTag;
		// Setting both tags drops any tag that an Apply call requested since the last refresh.
		_nextMotionTag = nextTag;
	}
	

	//--------------------------------------------------------------------------------
	//	ステップ入力
	//--------------------------------------------------------------------------------
	public void InputStep(Vector3 inputVector)
	{
		// The command is built before applying, so its sendTime is this input's Time.time; it is
		// kept only when ApplyStep refused the step.
		CharacterCommand nextCommand = new CharacterCommand(CharacterCommand.CommandType.STEP, Time.time, new Vector3[]{inputVector});
		ApplyStep(inputVector);
		currentCommand = _stepEnable ? null : nextCommand;
	}
	
	//--------------------------------------------------------------------------------
	//	ステップ適用
	//--------------------------------------------------------------------------------
	public void ApplyStep(Vector3 inputVector)
	{
		if(CanStep()){
			_nextMotionTag = CharacterMotionTag.STEP;
			
			//	ステップ方向決定
			float forward = Vector3.Dot(inputVector, new Vector3(1f, 0f, 1f));
			float right = Vector3.Dot(inputVector, new Vector3(-1f, 0f, 1f));

			if(forward > 0f){
				if(right > 0f){
					_stepVector = Vector2.up;
					_stepDirection = StepDirection.FORWARD;
				}else{
					_stepVector = Vector2.right;
					_stepDirection = StepDirection.RIGHT;
				}
			}else{
				if(right > 0f){
					_stepVector = -Vector2.right;
					_stepDirection = StepDirection.LEFT;
				}else{
					_stepVector = -Vector2.up;
					_stepDirection = StepDirection.BACKWARD;
				}
			}
			animator.SetFloat("StepX", _stepVector.x);
			animator.SetFloat("StepY", _stepVector.y);
			
			animator.SetBool("Step", true);
			_stepEnable = true;
			_stepTime = Time.time;
		}
	}
	
	//--------------------------------------------------------------------------------
	//	ステップ入力可能判定
	//--------------------------------------------------------------------------------
	bool CanStep()
	{
		// Steps are accepted only from idle, turning, moving or the super skill's follow-through.
		// A step already requested sets _nextMotionTag to STEP, so a second request is refused.
		switch(_nextMotionTag){
		case CharacterMotionTag.IDLE:
		case CharacterMotionTag.PIVOT:
		case CharacterMotionTag.MOVE:
		case CharacterMotionTag.SUPERSKILL_FOLLOW_THROUGH:
			return true;
		default:
			return false;
		}
	}
	
	//--------------------------------------------------------------------------------
	//	通常攻撃入力
	//--------------------------------------------------------------------------------
	public void InputFireNormalAttack(Vector3[] targetPosition)
	{
		CharacterCommand nextCommand = new CharacterCommand(CharacterCommand.CommandType.NORMAL_ATTACK, Time.time, targetPosition);
		ApplyFireNormalAttack(targetPosition);
		currentCommand = _stepInEnable ? null : nextCommand;
	}
	
	//--------------------------------------------------------------------------------
	//	通常攻撃適用
	//--------------------------------------------------------------------------------
	public void ApplyFireNormalAttack(Vector3[] targetPosition)
	{
		Weapon nextUseWeapon = SelectNormalAttack();
		if(nextUseWeapon != null){
			
			SetWeaponTarget(targetPosition);
			WeaponMelee weaponMelee = nextUseWeapon as WeaponMelee;
			
			useWeapon = nextUseWeapon;
			// A melee weapon that is out of reach requests the step-in state. For example,
			// attackRange 2 against an enemy 3 units away compares 9 > 4 and steps in. Ranged
			// weapons, and melee weapons within reach, go straight to ATTACK_BEGIN.
			if(weaponMelee != null && battleCharacter.sqrEnemyDistance > (weaponMelee.attackRange * weaponMelee.attackRange)){
				_nextMotionTag = CharacterMotionTag.ATTACK_STEPIN;
				animator.SetBool("Melee", true);
			}else{
				_nextMotionTag = CharacterMotionTag.ATTACK_BEGIN;
				animator.SetBool("Melee", false);
			}
			animator.SetBool("Attack", true);
			animator.SetFloat("MotionSeed", useWeapon.motionSeed);
			
			// The combo voice follows chainId: 0 or 1 plays the first attack line, 2 the second,
			// and any other value the third.
			if(useWeapon.chainId == 0 || useWeapon.chainId == 1){
				battleCharacter.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_ATK1,-1);
			}else if(useWeapon.chainId==2){
				battleCharacter.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_ATK2,-1);
			}else{
				battleCharacter.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_ATK3,-1);
			}
			
			_stepInEnable = true;
			_attackEnable = true;
		}
	}
	
	//--------------------------------------------------------------------------------
	//	武器照準用ターゲット
	//--------------------------------------------------------------------------------
	void SetWeaponTarget(Vector3[] targetPosition)
	{
		// Only the first position is used. An empty array turns aiming off, so the projectile
		// cases call FireWeapon without a target. The array must not be null, because its Length
		// is read.
		if(targetPosition.Length > 0){
			weaponTarget = targetPosition[0];
			weaponTargetEnable = true;
		}else{
			weaponTargetEnable = false;
		}
	}
	
	//--------------------------------------------------------------------------------
	//	現ステートにより通常攻撃選択
	//--------------------------------------------------------------------------------
	Weapon SelectNormalAttack()
	{
		//	SS演出中につき攻撃選択しない
		if(_superSkillEnable){
			return null;
		}
		
		// From neutral and step states the weapon is chosen by range. From ATTACK_FOLLOW_THROUGH
		// the combo continues from the last fired weapon's chainId. Any other state, or a
		// follow-through with no weapon fired yet, yields null and so no attack.
		switch(_nextMotionTag){
		case CharacterMotionTag.IDLE:
		case CharacterMotionTag.PIVOT:
		case CharacterMotionTag.MOVE:
		case CharacterMotionTag.STEP:
		case CharacterMotionTag.STEP_FOLLOW_THROUGH:
			return battleCharacter.GetNormalAttackFromRange(_weaponIgnoreRange, battleCharacter.sqrEnemyDistance);
		case CharacterMotionTag.ATTACK_FOLLOW_THROUGH:
			return (shootWeapon != null) ? battleCharacter.GetNormalAttackFromChainId(_weaponIgnoreRange, shootWeapon.chainId) : null;
		default:
			return null;
		}
	}
	
	//--------------------------------------------------------------------------------
	//	スキル入力
	//--------------------------------------------------------------------------------
	public void InputInvokeFirstSkill(Vector3[] targetPosition)
	{
		CharacterCommand nextCommand = new CharacterCommand(CharacterCommand.CommandType.FIRST_SKILL, Time.time, targetPosition);
		ApplyInvokeFirstSkill(targetPosition);
		currentCommand = _skillEnable ? null : nextCommand;
	}
	
	//--------------------------------------------------------------------------------
	//	スキル適用
	//--------------------------------------------------------------------------------
	public void ApplyInvokeFirstSkill(Vector3[] targetPosition)
	{
		//	通常スキル1
		InvokeSkill(battleCharacter.firstSkill, targetPosition);
	}
	//--------------------------------------------------------------------------------
	//	スキル入力
	//--------------------------------------------------------------------------------
	public void InputInvokeSecondSkill(Vector3[] targetPosition)
	{
		CharacterCommand nextCommand = new CharacterCommand(CharacterCommand.CommandType.SECOND_SKILL, Time.time, targetPosition);
		ApplyInvokeSecondSkill(targetPosition);
		currentCommand = _skillEnable ? null : nextCommand;
	}
	
	//--------------------------------------------------------------------------------
	//	スキル適用
	//--------------------------------------------------------------------------------
	public void ApplyInvokeSecondSkill(Vector3[] targetPosition)
	{
		//	通常スキル2
		InvokeSkill(battleCharacter.secondSkill, targetPosition);
	}
	//--------------------------------------------------------------------------------
	//	スキル入力
	//--------------------------------------------------------------------------------
	public void InputInvokeThirdSkill(Vector3[] targetPosition)
	{
		CharacterCommand nextCommand = new CharacterCommand(CharacterCommand.CommandType.THIRD_SKILL, Time.time, targetPosition);
		ApplyInvokeThirdSkill(targetPosition);
		currentCommand = _skillEnable ? null : nextCommand;
	}
	
	//--------------------------------------------------------------------------------
	//	スキル適用
	//--------------------------------------------------------------------------------
	public void ApplyInvokeThirdSkill(Vector3[] targetPosition)
	{
		//	通常スキル3
		InvokeSkill(battleCharacter.thirdSkill, targetPosition);
	}
	//--------------------------------------------------------------------------------
	//	スキル入力
	//--------------------------------------------------------------------------------
	public void InputInvokeFourthSkill(Vector3[] targetPosition)
	{
		CharacterCommand nextCommand = new CharacterCommand(CharacterCommand.CommandType.FOURTH_SKILL, Time.time, targetPosition);
		ApplyInvokeFourthSkill(targetPosition);
		currentCommand = _skillEnable ? null : nextCommand;
	}
	
	//--------------------------------------------------------------------------------
	//	スキル適用
	//--------------------------------------------------------------------------------
	public void ApplyInvokeFourthSkill(Vector3[] targetPosition)
	{
		//	通常スキル4
		InvokeSkill(battleCharacter.fourthSkill, targetPosition);
	}
	
	//--------------------------------------------------------------------------------
	//	スーパースキル入力
	//--------------------------------------------------------------------------------
	public void InputInvokeSuperSkill(Vector3[] targetPosition)
	{
		CharacterCommand nextCommand = new CharacterCommand(CharacterCommand.CommandType.SUPER_SKILL, Time.time, targetPosition);
		ApplyInvokeSuperSkill(targetPosition);
		currentCommand = _superSkillEnable ? null : nextCommand;
	}
	
	//--------------------------------------------------------------------------------
	//	スーパースキル適用
	//--------------------------------------------------------------------------------
	public void ApplyInvokeSuperSkill(Vector3[] targetPosition)
	{
		// The target is stored even when the request is refused below.
		SetWeaponTarget(targetPosition);
		
		// Only these tags can start a super skill; MOVE, skill states and damage states cannot.
		switch(_nextMotionTag){
		case CharacterMotionTag.IDLE:
		case CharacterMotionTag.PIVOT:
		case CharacterMotionTag.STEP:
		case CharacterMotionTag.ATTACK_BEGIN:
		case CharacterMotionTag.ATTACK_CREATE_PROJECTILE:
		case CharacterMotionTag.ATTACK_FOLLOW_THROUGH:
			//	スキル発動できず
			if(_skillEnable){
				break;
			}
			//	対戦相手がスーパースキルを発動中
			if(battleCharacter.targetEnemy.characterAnimator.isSuperSkillInvoking){
				break;
			}
			//	スーパースキル発動可能
			if(battleCharacter.superSkill.CanFire(_weaponIgnoreRange)){
				useWeapon = battleCharacter.superSkill;
				_nextMotionTag = CharacterMotionTag.SUPERSKILL_STAGING;
				
				animator.SetBool("SuperSkill", true);
				animator.SetFloat("MotionSeed", useWeapon.motionSeed);
				_superSkillEnable = true;
				// Both flags rise together: SUPERSKILL_STAGING consumes the first one and
				// SUPERSKILL_BEGIN the second.
				_superSkillCutinEnd = true;
			}
			break;
		}
	}
	
	//--------------------------------------------------------------------------------
	//	スキル発動
	//--------------------------------------------------------------------------------
	void InvokeSkill(Weapon useSkill, Vector3[] useTargetPosition)
	{
		if(CanInvokeSkill(useSkill)){
			
			SetWeaponTarget(useTargetPosition);
			
			useWeapon = useSkill;
			_nextMotionTag = CharacterMotionTag.SKILL_BEGIN;
			animator.SetBool("Skill", true);
			//	流れてくるスキルのモーションIDにより遷移アニメーションを変える
			animator.SetFloat("MotionSeed", useWeapon.motionSeed);
			_skillEnable = true;
			
			//	スキル口上を喋る
			if(skillVoiceEnable){
				// The voice follows voiceType: 1 plays the attack-skill line, 2 the buff line, and
				// any other value the debuff line.
				if(useSkill.voiceType == 1){
					battleCharacter.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_ATKSKILL, -1);
				}else if(useSkill.voiceType == 2){
					battleCharacter.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_BUFFSKILL, -1);
				}else{
					battleCharacter.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_DEBUFFSKILL, -1);
				}
			}
		}
	}
	
	//--------------------------------------------------------------------------------
	//	スキル発動可能判定
	//--------------------------------------------------------------------------------
	bool CanInvokeSkill(Weapon useSkill)
	{
		// Skills may interrupt step and attack states and even DAMAGE, but never while a super
		// skill is pending; the weapon's own CanFire then decides, using weaponIgnoreRange.
		switch(_nextMotionTag){
		case CharacterMotionTag.IDLE:
		case CharacterMotionTag.PIVOT:
		case CharacterMotionTag.MOVE:
		case CharacterMotionTag.STEP:
		case CharacterMotionTag.STEP_FOLLOW_THROUGH:
		case CharacterMotionTag.ATTACK_BEGIN:
		case CharacterMotionTag.ATTACK_CREATE_PROJECTILE:
		case CharacterMotionTag.ATTACK_FOLLOW_THROUGH:
		case CharacterMotionTag.DAMAGE:
			return !_superSkillEnable && useSkill.CanFire(_weaponIgnoreRange);
		default:
			return false;
		}
	}
	
	//--------------------------------------------------------------------------------
	//	被ダメージ送信と被弾判定通知受信
	//--------------------------------------------------------------------------------
	public void TakeHit(BattleAttackResult attackResult)
	{
		// A hitResult of 5 leaves the animator untouched. Any other result unlocks AnyState
		// transitions and sets damaged, even when knockbackResult matches none of the cases.
		if(attackResult.hitResult != 5){
			animator.SetBool("AnyStateLock", false);
			switch(attackResult.knockbackResult){
			case 1:{
				animator.SetBool("Damage", true);
				
				// The crisis voice plays when this hit takes life below a quarter of maxLife. With
				// maxLife 1000 the threshold is 250: currentLife 200 after 80 damage gives 280 >=
				// 250, so BATTLE_CRISIS plays. A later hit from 200 to 150 gives 200 < 250, so
				// BATTLE_DMG plays instead.
				float CrisisValue = battleCharacter.maxLife * 0.25f;
				if(battleCharacter.currentLife > 0f && battleCharacter.currentLife < CrisisValue &&
					(battleCharacter.currentLife + attackResult.damage >= CrisisValue)){
					battleCharacter.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_CRISIS,-1);
				}else{
					battleCharacter.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_DMG,-1);
				}

				staggered = true;
				break;}
			case 2:{
				// Knockback 2 raises Down and applies the same crisis check, falling back to the
				// down voice.
				animator.SetBool("Down", true);
				float CrisisValue = battleCharacter.maxLife * 0.25f;
				if(battleCharacter.currentLife > 0f && battleCharacter.currentLife < CrisisValue &&
					(battleCharacter.currentLife + attackResult.damage >= CrisisValue)){
					battleCharacter.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_CRISIS,-1);
				}
				else{
					battleCharacter.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_DOWN, -1);
				}
				staggered = true;
				break;}
			case 3:{
				// Knockback 3 raises Dead; ActionContinue and ActionBattleStart clear it again.
				animator.SetBool("Dead", true);
				battleCharacter.VoicePlay(PainVoiceList.VOICE_TYPE.BATTLE_LOSE,-1);
				staggered = true;
				break;}
			}
			damaged = true;
		}
	}
	
	//--------------------------------------------------------------------------------
	//	バトル開始演出送信
	//--------------------------------------------------------------------------------
	public void ActionBattleStart()
	{
		animator.SetBool("Dead", false);
		// The BATTLE_START case clears this bool once that state is entered.
		animator.SetBool("BattleStart", true);
	}
	
	//--------------------------------------------------------------------------------
	//	バトル開始演出スキップ送信
	//--------------------------------------------------------------------------------
	public void OpeningSkip()
	{
		// The IDLE case clears this bool again once the character reaches idle.
		animator.SetBool("OpeningSkip", true);
	}
	
	//--------------------------------------------------------------------------------
	//	勝利演出送信
	//--------------------------------------------------------------------------------
	public void ActionWin()
	{
		animator.SetBool("Win", true);
	}
	
	//--------------------------------------------------------------------------------
	//	死亡演出キャンセル
	//--------------------------------------------------------------------------------
	public void ActionContinue()
	{
		animator.SetBool("Dead", false);
	}
	
}
