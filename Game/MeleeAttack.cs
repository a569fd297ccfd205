/*
 * A hitbox parented to the weapon. It becomes live after attackDelay, stays live for
 * attackDuration and is then destroyed, and it hits at most once through the base OnTriggerEnter.
 */
using UnityEngine;

public class MeleeAttack : AttackEntity
{
    public float attackDelay;                  // 攻撃発生までの時間
    public float attackDuration = 0.5f;              // 攻撃時間
    private float createTime;                     // 弾生成時間(待機時間算出用)
    private float attackTime;                    // 攻撃開始時間
    private bool activated;                       // 有効状態

    protected override void SetData(AttackEntityData data)
    {
        base.SetData(data);
        AttachCollider(data);

        attackDelay = data.attackDelay * 0.01f;
        attackDuration = data.attackDuration * 0.01f;
    }

    protected override void Start()
    {
        // Needs the collider that AttachCollider made in SetData.
        colliderInstance = bulletCollider.gameObject;
        createTime = Time.time;
        // A delay of zero or less activates the attack in Start; otherwise the collider waits
        // disabled until Update.
        if (attackDelay <= 0.0f)
        {
            if (attackEffect)
            {
                if (transform.parent)
                {
                    attackEffectInstance = CommonUtil.InstantiatePrefub(attackEffect, "attackEffect", transform.parent, transform.position, transform.rotation);
                }
                else
                {
                    attackEffectInstance = CommonUtil.InstantiatePrefub(attackEffect, "attackEffect", transform.position, transform.rotation);
                }
            }
            attackTime = Time.time;
            activated = true;
        }
        else
        {
            bulletCollider.enabled = false;
            activated = false;
        }
    }

    protected override void Update()
    {
        // During the delay the method returns early, so base.Update and InboundNotify are skipped.
        if (!activated)
        {
            if (Time.time >= createTime + attackDelay)
            {
                if (attackEffect)
                {
                    if (transform.parent)
                    {
                        attackEffectInstance = CommonUtil.InstantiatePrefub(attackEffect, "attackEffect", transform.parent, transform.position, transform.rotation);
                    }
                    else
                    {
                        attackEffectInstance = CommonUtil.InstantiatePrefub(attackEffect, "attackEffect", transform.position, transform.rotation);
                    }
                }
                bulletCollider.enabled = true;
                attackTime = Time.time;
                activated = true;
            }
            else
            {
                return;
            }
        }
        else if (Time.time > attackTime + attackDuration)
        {
            // Unity defers Destroy to the end of the frame, so base.Update still runs this frame.
            Destroy(gameObject);
        }
        base.Update();
    }

    /// <summary>
    /// Reports false until the delay has passed.
    /// </summary>
    public override bool AttackEntityActive()
    {
        return activated;
    }

    /// <summary>
    /// Unlike Beam, this always parents to the weapon and resets the local rotation.
    /// </summary>
    public override void SetOwner(BattleCharacterCore ownerCharacter, Weapon weapon, Transform weaponTransform)
    {
        base.SetOwner(ownerCharacter, weapon, weaponTransform);
        transform.parent = weaponTransform;
        transform.localRotation = Quaternion.identity;
    }
}
