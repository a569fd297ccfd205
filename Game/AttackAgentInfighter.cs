/*
 * Reacts to this character's own state. During its own attack follow-through it may fire a
 * follow-up skill, and while taking damage it may fire the fourth skill. When
 * IsCounterAttackInvokable reports an opening and the enemy is within a range derived from move
 * speed, it starts a counter normal-attack chain. Each reaction is armed on one call and fires on
 * a later call after a random delay; a flag and a time field track it, and the time holds
 * float.MaxValue when nothing is pending. Otherwise it rolls for attacks on the attack interval.
 * Inside a normal-attack chain it may cut into the super skill while the enemy is in the damage
 * motion.
 */
using UnityEngine;

/// <summary>
/// 格闘重視（カウンター重視）攻撃モーション作成クラス
/// </summary>
public class AttackAgentInfighter : BaseCharacterControllerAgent {
    /// <summary>
    /// Multiplies moveSpeed to give the counter range before the range is squared.
    /// </summary>
    private const float COUNTER_RANGE_REVISE = 1.5f;
    private const float SUPER_SKILL_INVOKE_MIN_DELAY = 0.18f;
    private const float SUPER_SKILL_INVOKE_MAX_DELAY = 0.35f;
    private const float SKILL_COVER_INVOKE_MIN_DELAY = 0.05f;
    private const float SKILL_COVER_INVOKE_MAX_DELAY = 0.1f;
    private const float SKILL_DEFENSE_INVOKE_MIN_DELAY = 0.25f;
    private const float SKILL_DEFENSE_INVOKE_MAX_DELAY = 0.85f;
    private const float COUNTER_INVOKE_MIN_DELAY = 0.15f;
    private const float COUNTER_INVOKE_MAX_DELAY = 0.25f;

    /// <summary>
    /// Kept squared so it can be compared with sqrEnemyDistance directly. For example, moveSpeed 4
    /// gives 4 * 1.5 = 6, stored as 36.
    /// </summary>
    private float sqrCounterRange;

    private float lastAttackTime;

    private bool counterInvoke = false;
    private bool skillCoverInvoke = false;
    private bool skillDefenseInvoke = false;

    /// <summary>
    /// float.MaxValue means nothing is scheduled, because Time.time never passes it.
    /// </summary>
    private float counterInvokeTime = float.MaxValue;
    private float skillCoverInvokeTime = float.MaxValue;
    private float skillDefenseInvokeTime = float.MaxValue;
    private float superSkillInvokeTime = float.MaxValue;

    private AttackMode attackMode = AttackMode.NONE;

    private enum AttackMode {
        NONE,
        NORMAL_ATTACK_CHAIN,
    }
    
    private Weapon useNormalAttack;

    
    public override void Initialize(AgentParameter agentParam, BaseBattleCharacterController agentOwner) {
        base.Initialize(agentParam, agentOwner);

        sqrCounterRange = battleCharacter.moveSpeed * COUNTER_RANGE_REVISE;
        sqrCounterRange *= sqrCounterRange;

        lastAttackTime = Time.time;
    }
    
    public override bool Action() {
        BattleCharacterCore enemy = battleCharacter.targetEnemy;
        if(!enemy) return false;
        CharacterAnimator enemyAnimator = enemy.characterAnimator;
        if(enemyAnimator) {
            switch(attackMode) {
            case AttackMode.NONE:
                // These reactions check this character's own motion, not the enemy's.
                CharacterMotionTag currentMotion = battleCharacter.characterAnimator.currentMotionTag;

                switch(currentMotion) {
                case CharacterMotionTag.ATTACK_FOLLOW_THROUGH:
                    // The first call in the follow-through only schedules the skill 0.05 to 0.1 s
                    // ahead. A later call past that time tries it once. Setting the time to
                    // MaxValue stops it from retrying until a different motion resets the flag.
                    if(!skillCoverInvoke) {
                        skillCoverInvoke = true;
                        skillCoverInvokeTime = Time.time + Random.Range(SKILL_COVER_INVOKE_MIN_DELAY, SKILL_COVER_INVOKE_MAX_DELAY);
                    } else if(Time.time > skillCoverInvokeTime) {
                        skillCoverInvokeTime = float.MaxValue;
                        WeaponSlot slot = SelectWeapon(false, true, false);
                        if(slot != WeaponSlot.FOURTH_SKILL) {
                            battleCharacter.characterAnimator.weaponIgnoreRange = false;
                            FireWeapon(slot);
                            // Returning true ends this call before the counter and interval checks
                            // run.
                            return true;
                        }
                        return false;       // 第四行動が選択されたとき
                    }
                    break;
                case CharacterMotionTag.DAMAGE:
                    // The damage reaction is scheduled 0.25 to 0.85 s ahead. It fires the fourth
                    // skill only if one exists and CanFire passes at that moment; otherwise the
                    // chance is spent until the motion changes.
                    if(!skillDefenseInvoke) {
                        skillDefenseInvoke = true;
                        skillDefenseInvokeTime = Time.time + Random.Range(SKILL_DEFENSE_INVOKE_MIN_DELAY, SKILL_DEFENSE_INVOKE_MAX_DELAY);
                    } else if(Time.time > skillDefenseInvokeTime) {
                        skillDefenseInvokeTime = float.MaxValue;
                        if(battleCharacter != null && 
                           battleCharacter.fourthSkill != null && 
                           battleCharacter.fourthSkill.CanFire(false)) {
                            battleCharacter.characterAnimator.weaponIgnoreRange = false;
                            FireWeapon(WeaponSlot.FOURTH_SKILL);
                            return true;
                        }
                        return false;       // 第四行動の条件を満たしてなかったとき
                    }
                    break;
                default:
                    // Any other motion clears both reactions, so the next follow-through or damage
                    // motion schedules afresh.
                    skillCoverInvoke = false;
                    skillCoverInvokeTime = float.MaxValue;
                    skillDefenseInvoke = false;
                    skillDefenseInvokeTime = float.MaxValue;
                    break;
                }
                
                // Counter
                if(battleCharacter.IsCounterAttackInvokable()) {
                    // On the first call with an opening, a delay is scheduled only if a roll
                    // against precisionAttackRate succeeds. A failed roll leaves the time at
                    // MaxValue, so no counter happens until the opening ends and counterInvoke is
                    // cleared.
                    if(!counterInvoke) {
                        counterInvoke = true;
                        if(Random.value < parameter.precisionAttackRate) {
                            counterInvokeTime = Time.time + Random.Range(COUNTER_INVOKE_MIN_DELAY, COUNTER_INVOKE_MAX_DELAY);
                        }
                    } else if(Time.time > counterInvokeTime && battleCharacter.sqrEnemyDistance < sqrCounterRange) {
                        counterInvokeTime = float.MaxValue;
                        // The counter chain starts from the normal attack chosen by range with
                        // true as the first argument, and weaponIgnoreRange is set for it.
                        useNormalAttack = battleCharacter.GetNormalAttackFromRange(true, battleCharacter.sqrEnemyDistance);
                        attackMode = AttackMode.NORMAL_ATTACK_CHAIN;
                        _exclusiveAction = true;
                        battleCharacter.characterAnimator.weaponIgnoreRange = true;
                        FireWeapon(WeaponSlot.NORMAL_ATTACK);
                        return true;
                    }
                } else {
                    counterInvoke = false;
                    counterInvokeTime = float.MaxValue;
                }

                // Reset here so a super skill can only be scheduled from inside a normal-attack
                // chain.
                superSkillInvokeTime = float.MaxValue;
                
                // This interval roll matches the generic agent, with two differences: SelectWeapon
                // gets other flags, and every chosen slot is fired, the fourth skill included.
                if(Time.time - lastAttackTime > parameter.attackInterval) {
                    float attackRate = parameter.attackRate;

                    switch(enemyAnimator.currentMotionTag) {
                    case CharacterMotionTag.ATTACK_FOLLOW_THROUGH:
                    case CharacterMotionTag.SKILL_FOLLOW_THROUGH:
                    case CharacterMotionTag.DAMAGE:
                    case CharacterMotionTag.STEP_FOLLOW_THROUGH:
                        attackRate = parameter.precisionAttackRate;
                        break;
                    case CharacterMotionTag.DOWN:
                    case CharacterMotionTag.GET_UP:
                    case CharacterMotionTag.DEAD:
                        attackRate = 0.0f;
                        break;
                    }
                    
                    if(Random.value < attackRate) {
                        WeaponSlot slot = SelectWeapon(true, false, false);
            
                        switch(slot) {
                        case WeaponSlot.UNKNOWN:
                            owner.SendMessage("InputStep", Vector3.forward);
                            break;
                        case WeaponSlot.NORMAL_ATTACK:
                            useNormalAttack = battleCharacter.GetNormalAttackFromRange(false, battleCharacter.sqrEnemyDistance);
                            attackMode = AttackMode.NORMAL_ATTACK_CHAIN;
                            _exclusiveAction = true;
                            break;
                        }
                        battleCharacter.characterAnimator.weaponIgnoreRange = false;
                        FireWeapon(slot);
                    }

                    // This is updated after any passed interval, so a failed roll still waits
                    // another full interval.
                    lastAttackTime = Time.time;
                }
                break;
            case AttackMode.NORMAL_ATTACK_CHAIN:
                // A super skill is scheduled 0.18 to 0.35 s ahead only when all four hold: none is
                // pending, the super skill exists, it can fire, and the enemy is in the damage
                // motion.
                if(superSkillInvokeTime >= float.MaxValue && battleCharacter.superSkill != null && battleCharacter.superSkill.CanFire(false) && enemyAnimator.currentMotionTag == CharacterMotionTag.DAMAGE) {
                    superSkillInvokeTime = Time.time + Random.Range(SUPER_SKILL_INVOKE_MIN_DELAY, SUPER_SKILL_INVOKE_MAX_DELAY);
                }
                
                // When the time arrives, the enemy must still be in damage for the super skill to
                // fire and end the chain. Otherwise only the schedule is cleared, and the chain
                // goes on from the next call.
                if(Time.time > superSkillInvokeTime) {
                    superSkillInvokeTime = float.MaxValue;
                    if(enemyAnimator.currentMotionTag == CharacterMotionTag.DAMAGE) {
                        FireWeapon(WeaponSlot.SUPER_SKILL);
                        attackMode = AttackMode.NONE;
                        _exclusiveAction = false;
                    }
                } else if(useNormalAttack) {
                    if(!useNormalAttack.CanFire(false)) {
                        useNormalAttack = battleCharacter.GetNormalAttackFromChainId(false, useNormalAttack.chainId);
                        if(!useNormalAttack) {
                            attackMode = AttackMode.NONE;
                            _exclusiveAction = false;
                        } else {
                            FireWeapon(WeaponSlot.NORMAL_ATTACK);
                        }
                    } else {
                        FireWeapon(WeaponSlot.NORMAL_ATTACK);
                    }
                } else {
                    // A null current weapon ends the chain at once.
                    attackMode = AttackMode.NONE;
                    _exclusiveAction = false;
                }
                break;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Clearing these schedules means the next qualifying motion arms a new reaction rather than
    /// firing one armed before the interruption.
    /// </summary>
    public override void Prevent() {
        base.Prevent();
        attackMode = AttackMode.NONE;
        counterInvoke = false;
        counterInvokeTime = float.MaxValue;
        skillCoverInvoke = false;
        skillCoverInvokeTime = float.MaxValue;
        
        superSkillInvokeTime = float.MaxValue;
    }
}
