/*
 * Drives a character's basic attack choice on each Action call. Once the attack interval has
 * passed, it rolls against an attack rate that depends on the target enemy's current motion, picks
 * a weapon slot through SelectWeapon, and fires it. Choosing the normal attack switches the agent
 * into a chain mode and sets the exclusive flag. In that mode, later calls keep firing the current
 * normal attack or its chain successor until none is left. Prevent returns the agent to the
 * non-chain mode.
 */
using UnityEngine;

/// <summary>
/// 汎用で攻撃するためのBattleCharacterControllerAgent
/// </summary>
public class AttackAgentGeneric : BaseCharacterControllerAgent {
    /// <summary>
    /// Initialize sets this to the current time, so the first roll waits a full attackInterval.
    /// </summary>
    private float lastAttackTime;

    private AttackMode attackMode = AttackMode.NONE;
    private enum AttackMode {
        NONE,
        NORMAL_ATTACK_CHAIN,
    }
    
    private Weapon useNormalAttack;

    
    public override void Initialize(AgentParameter agentParam, BaseBattleCharacterController agentOwner) {
        base.Initialize(agentParam, agentOwner);
        
        lastAttackTime = Time.time;
    }
    
    public override bool Action() {
        BattleCharacterCore enemy = battleCharacter.targetEnemy;
        if(!enemy) return false;
        CharacterAnimator enemyAnimator = enemy.characterAnimator;
        if(enemyAnimator) {
            switch(attackMode) {
            case AttackMode.NONE:
                // With attackInterval 1.5 and lastAttackTime 10, a roll can happen only once
                // Time.time exceeds 11.5.
                if(Time.time - lastAttackTime > parameter.attackInterval) {
                    float attackRate = parameter.attackRate;

                    // A recovering or staggered enemy switches the rate to precisionAttackRate. A
                    // downed, rising or dead enemy gets 0, which Random.value can never be below.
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
                        WeaponSlot slot = SelectWeapon(true, true, true);
                        switch(slot) {
                        case WeaponSlot.UNKNOWN:
                            owner.SendMessage("InputStep", Vector3.forward);
                            break;
                        case WeaponSlot.NORMAL_ATTACK:
                            useNormalAttack = battleCharacter.GetNormalAttackFromRange(false, battleCharacter.sqrEnemyDistance);
                            attackMode = AttackMode.NORMAL_ATTACK_CHAIN;
                            _exclusiveAction = true;
                            break;
                        case WeaponSlot.FOURTH_SKILL:
                            // Returning here skips both FireWeapon and the lastAttackTime update,
                            // so the roll is tried again on the next call.
                            return false;
                        }
                        
                        FireWeapon(slot);
                    }

                    // This is refreshed after every passed interval, hit or miss, so a failed roll
                    // still waits a whole new interval.
                    lastAttackTime = Time.time;
                }
                break;
            case AttackMode.NORMAL_ATTACK_CHAIN:
                // When the current chain step can't fire, the weapon GetNormalAttackFromChainId
                // returns for its chainId replaces it. A null result ends the chain and clears the
                // exclusive flag.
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
                break;
            }
        }
        
        // Action returns false on every path in this agent.
        return false;
    }
    
    public override void Prevent() {
        base.Prevent();
        attackMode = AttackMode.NONE;
    }
}
