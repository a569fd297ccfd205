/*
 * Turns pointer input into player battle commands. Each frame Update may first drive the
 * auto-attack agent, then reads the mouse or the first touch: a fast drag sends one "InputStep"
 * when movement is allowed, and a short tap fires when a raycast finds nothing on layer 8. Skills
 * either fire at once or mark a slot in SkillStateChecker.selectedWeapon, and the next tap sends
 * that slot through FireWeapon with a point from GetTargetPosition. ProjectileInbound separately
 * raises the just-evade alert level from the distance of incoming projectiles.
 */
using UnityEngine;

public class BattleCharacterControllerPlayer : BaseBattleCharacterController
{
	private const float FLICK_SENSITIVITY_RANGE = 320.0f;
	private const float FLICK_SENSITIVITY_MIN_VALUE = 16.0f;

	private const float JUSTEVADE_WARNING_RADIUS_SQRT = 12.0f * 12.0f;

	public float tapSensitivity = 0.2f;
	private Vector3[] previousTouchPositions = {Vector3.zero, Vector3.zero};

	/// <summary>
	/// Pixel threshold: a drag longer than this is a flick, and a release closer than this to the
	/// press point can still count as a tap.
	/// </summary>
	public float _flickSensitivity = 32.0f;

	public float mouseRotateAngle = 0.0f;
	// 自動射撃の有無
	public bool automatedFire = false;

	// 入力操作
	public int keyBindMove = 0;
	private bool useMouseOperation;
	private Vector3 stepVector;
	private bool stepped;
	private float tapTime;

	private bool tapEnable;
	private Vector3 firstTouchPosition;

	public float flickSensitivity
	{
		set
		{
			// Inverse mapping of a 0..1 setting: 0 gives 336, 0.5 gives 176 and 1 gives 16, so a
			// higher setting makes flicks easier.
			_flickSensitivity = (1.0f - value) * FLICK_SENSITIVITY_RANGE + FLICK_SENSITIVITY_MIN_VALUE;
		}
	}

	private JustEvadeAlertLevel _alertLevel;
	public JustEvadeAlertLevel alertLevel{ get{ return _alertLevel; } set{ _alertLevel = value; } }


	private AttackAgentPlayerAuto autoMatedAttackAgent = null;


	private	bool	isInputLock	= false;
	public bool IsInputLock {
		get { return isInputLock; }
		set{
			isInputLock = value;
			// Clearing these means a press already in progress when the lock changes cannot finish
			// as a tap.
			this.tapTime = 0.0f;
			this.tapEnable = false;
		}
	}

	#region BaseBattleCharacterController
	public override void Start ()
	{
		base.Start();

		if(SystemInfo.operatingSystem.Contains("Android") ||
		   SystemInfo.operatingSystem.Contains("iPhone"))
		{
			useMouseOperation = false;
		}
		else
		{
			useMouseOperation = true;
		}

		// 自動射撃設定
		autoMatedAttackAgent = new AttackAgentPlayerAuto();
		autoMatedAttackAgent.Initialize(CreateAutomatedAttackAgent(), this);

		// ジャストイベード補正ON
		battleCharacter.justEvadeReviseEnable = true;

		// 各種特殊表現ON
		var animator = battleCharacter.GetComponent<CharacterAnimator>();
		animator.skillVoiceEnable = true;
		animator.weaponIgnoreRange = true;
	}

	private void Update ()
	{
		// 自動射撃処理（通常攻撃のみ）
		if ( automatedFire && canAttack && ( battleCharacter.characterAnimator != null ) )
		{
			// During damage, down, get-up or dead motions the agent is told to Prevent, yet Action
			// is still called right after.
			switch ( battleCharacter.characterAnimator.currentMotionTag )
			{
			case CharacterMotionTag.DAMAGE:
			case CharacterMotionTag.DOWN:
			case CharacterMotionTag.GET_UP:
			case CharacterMotionTag.DEAD:
				autoMatedAttackAgent.Prevent();
				break;
			}

			autoMatedAttackAgent.Action();
		}

		// The auto-attack above runs even while input is locked or a super skill is being staged.
		if( isInputLock || this.superSkillStagingState != SUPERSKILL_STAGING_STATE.NONE ) return;

		if(useMouseOperation)
		{
			if(Input.GetMouseButton(keyBindMove))
			{
				tapEnable = true;

				if(Input.GetMouseButtonDown(keyBindMove))
				{
					tapTime = Time.time;
					firstTouchPosition = Input.mousePosition;
					int maxLength = previousTouchPositions.Length;
					for(int i = 0; i < maxLength; ++i)
					{
						previousTouchPositions[i] = firstTouchPosition;
					}
					
				}

				// The distance to the newest stored position is tested first; below the threshold,
				// the gap between the next stored pair is added. With the two-entry history the
				// loop runs once, so only that first distance is tested.
				float slideDistance = Vector3.Distance(Input.mousePosition, previousTouchPositions[0]);

				int	checkCount = previousTouchPositions.Length - 1;
				for(int i = 0; i < checkCount; ++i)
				{
					if(slideDistance > _flickSensitivity)
					{
						// The screen delta is rotated about the view axis by mouseRotateAngle,
						// then sent as (x, z, y) so screen up becomes world forward; mouse z is 0,
						// so the step's y is 0. stepped limits each press to one step.
						stepVector = Quaternion.AngleAxis(mouseRotateAngle, Vector3.forward) * (Input.mousePosition - previousTouchPositions[0]);
						if(canMove && !stepped)
						{
							SendMessage("InputStep", new Vector3(stepVector.x, stepVector.z, stepVector.y));
							stepped = true;
						}
						break;
					}
					slideDistance += Vector3.Distance(previousTouchPositions[i], previousTouchPositions[i + 1]);
				}

				if(!Input.GetMouseButtonDown(keyBindMove)) {
					// 座標のスライド処理
					for(int i = previousTouchPositions.Length - 1; i > 0; --i)
					{
						previousTouchPositions[i] = previousTouchPositions[i-1];
					}
					previousTouchPositions[0] = Input.mousePosition;
				}
			}
			else
			{
				if(tapEnable)
				{
					// クリック判定
					if(Time.time < tapTime + tapSensitivity &&
					   Vector3.Distance(Input.mousePosition, firstTouchPosition) < _flickSensitivity)
					{
						// A tap is a release within tapSensitivity seconds (0.2 by default) and
						// under _flickSensitivity pixels from the press point. OpeningSkip is
						// called either way; firing also needs canAttack and a PainSys camera ray
						// of 1200 units that hits nothing on layer 8 (mask 256).
						PainSys sys = CommonSys.GetSystem() as PainSys;

						if(canAttack)
						{
							Ray ray = sys.GetCamera().ScreenPointToRay(new Vector3(Input.mousePosition.x , Input.mousePosition.y , 0));
							var hit = Physics.Raycast(ray, 1200f, 256);
							
							// 当たり判定が無い場合に射撃
							if(!hit)
							{
								FireWeapon();
							}
						}

						sys.OpeningSkip();
					}

					tapEnable = false;
					stepped  = false;
				}
			}
		}
		else
		{
			if(Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				if(touch.phase != TouchPhase.Ended)
				{
					if(!tapEnable)
					{						
						tapTime = Time.time;
						tapEnable = true;
					}

					// Squared pixels per second are compared with the squared threshold: at 32 the
					// limit is 1024, so 8 pixels in 0.05 s (64 / 0.05 = 1280) is a flick.
					float touchSpeed = touch.deltaPosition.sqrMagnitude / touch.deltaTime;
					if(touchSpeed > _flickSensitivity * _flickSensitivity)
					{
						Vector3 deltaPosition = new Vector3(touch.deltaPosition.x, touch.deltaPosition.y, 0.0f);
						stepVector = Quaternion.AngleAxis(mouseRotateAngle, Vector3.forward) * deltaPosition;
						if(canMove && !stepped)
						{
							// As on the mouse path, the rotated delta is sent, so
							// mouseRotateAngle applies to touch steps too.
							SendMessage("InputStep", new Vector3(stepVector.x, stepVector.z, stepVector.y));
							stepped = true;
						}
					}
				}
				else
				{
					// tapTime was taken on the first frame this touch was seen, and a touch that
					// already stepped never counts as a tap.
					if(!stepped && Time.time < tapTime + tapSensitivity)
					{
						PainSys sys = CommonSys.GetSystem() as PainSys;
						
						if(canAttack)
						{
							Ray ray = sys.GetCamera().ScreenPointToRay(new Vector3(Input.mousePosition.x , Input.mousePosition.y , 0));
							var hit = Physics.Raycast(ray, 1200f, 256);
							
							// 当たり判定が無い場合に射撃
							if(!hit)
							{
								FireWeapon();
							}
						}
						
						sys.OpeningSkip();
					}
					
					tapEnable = false;
					stepped  = false;
				}
			}
		}
	}

	public override void ProjectileInbound( AttackEntity sender )
	{
		// プレイヤーへ命中する飛翔物を感知する．(ジャストイベードの飛来警告)
		
		float sqrMagnitudeF = ( transform.position - sender.transform.position ).sqrMagnitude;
		
		// The alert level only rises here: a squared distance up to 16 (4 units) gives NEAR_ALERT,
		// and up to 144 (12 units) gives FAR_ALERT when the current level's integer value is below
		// FAR_ALERT's.
		if( sqrMagnitudeF <= FLICK_SENSITIVITY_MIN_VALUE )
		{
			_alertLevel = JustEvadeAlertLevel.NEAR_ALERT;
		}
		else if( ( int )_alertLevel < ( int )JustEvadeAlertLevel.FAR_ALERT
		        && sqrMagnitudeF <= JUSTEVADE_WARNING_RADIUS_SQRT )
		{
			_alertLevel = JustEvadeAlertLevel.FAR_ALERT;
		}
	}
	#endregion

	private void	FireWeapon()
	{
		// 射撃する
		if(canAttack)
		{
			// Indexed by the WeaponSlot integer value, so the order must match that enum; the
			// empty entry at 0 is never sent because of the > 0 check. Resetting to NORMAL_ATTACK
			// afterwards makes a selected skill fire on one tap only.
			string[] messages = new string[] {
				string.Empty,
				"InputFireNormalAttack",
				"InputInvokeFirstSkill",
				"InputInvokeSecondSkill",
				"InputInvokeThirdSkill",
				"InputInvokeFourthSkill",
				"InputInvokeSuperSkill"
			};

			if(SkillStateChecker.selectedWeapon > 0)
			{
				SendMessage(messages[(int)SkillStateChecker.selectedWeapon], GetTargetPosition());
				SkillStateChecker.selectedWeapon = WeaponSlot.NORMAL_ATTACK;
			}
		}
	}

	public void InvokeFirstSkill()
	{
		// SELECT skills wait for the next tap to fire at GetTargetPosition; IMMEDIATE_FIRE skills
		// send at once with an empty target array; other action types do nothing. The next four
		// Invoke methods repeat this for their own skill.
		switch (battleCharacter.firstSkill.actionType)
		{
		case WeaponActionType.SELECT:
			SkillStateChecker.selectedWeapon = WeaponSlot.FIRST_SKILL;
			break;

		case WeaponActionType.IMMEDIATE_FIRE:
			if(canAttack)
			{
				SendMessage("InputInvokeFirstSkill", new Vector3[] {});
			}
			break;
		}
	}

	public void InvokeSecondSkill()
	{
		switch (battleCharacter.secondSkill.actionType)
		{
		case WeaponActionType.SELECT:
			SkillStateChecker.selectedWeapon = WeaponSlot.SECOND_SKILL;
			break;

		case WeaponActionType.IMMEDIATE_FIRE:
			if(canAttack)
			{
				SendMessage("InputInvokeSecondSkill", new Vector3[] {});
			}
			break;
		}
	}

	public void InvokeThirdSkill()
	{
		switch (battleCharacter.thirdSkill.actionType)
		{
		case WeaponActionType.SELECT:
			SkillStateChecker.selectedWeapon = WeaponSlot.THIRD_SKILL;
			break;

		case WeaponActionType.IMMEDIATE_FIRE:
			if(canAttack)
			{
				SendMessage("InputInvokeThirdSkill", new Vector3[] {});
			}
			break;
		}
	}

	public void InvokeFourthSkill()
	{
		switch (battleCharacter.fourthSkill.actionType)
		{
		case WeaponActionType.SELECT:
			SkillStateChecker.selectedWeapon = WeaponSlot.FOURTH_SKILL;
			break;

		case WeaponActionType.IMMEDIATE_FIRE:
			if(canAttack)
			{
				SendMessage("InputInvokeFourthSkill", new Vector3[] {});
			}
			break;
		}
	}

	public void InvokeSuperSkill()
	{
		switch (battleCharacter.superSkill.actionType)
		{
		case WeaponActionType.SELECT:
			SkillStateChecker.selectedWeapon = WeaponSlot.SUPER_SKILL;
			break;

		case WeaponActionType.IMMEDIATE_FIRE:
			if(canAttack)
			{
				SendMessage("InputInvokeSuperSkill", new Vector3[] {});
			}
			break;
		}
	}

	#region Private Methods
	// 選択したターゲットの３次元空間座標に変換する
	private Vector3[] GetTargetPosition()
	{
		// Uses Camera.main rather than the PainSys camera of the tap check, and hits only layer 10
		// within 100 units; without a hit, the point 100 units along the ray is the target.
		Vector3 position;
		
		// カメラからクリックした方向へ飛ばしたレイ
		var ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x , Input.mousePosition.y , 0));
		RaycastHit[] hitObject = new RaycastHit[1] ;
		
		// レイを飛ばして当たった座標を取得
		if (Physics.Raycast(ray, out hitObject[0], 100f, 1 << 10))
		{
			position = hitObject[0].point;
		}
		// 何にも当たらなかったらレイの先へ攻撃
		else
		{
			position = ray.GetPoint(100.0f);
		}
		
		return new Vector3[] {position};
	}

	private AgentParameter CreateAutomatedAttackAgent()
	{
		AgentParameterData agentParam = new AgentParameterData();
		agentParam.attackInterval 		= 50;
		agentParam.attackRate 			= 50;
		agentParam.precisionAttackRate 	= 70;
		
		AgentParameter outAgentParameter = new AgentParameter();
		outAgentParameter.SetParameter(agentParam);

		return outAgentParameter;
	}
	#endregion
}
