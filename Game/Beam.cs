/*
 * A beam that, after attackDelay, grows forward from its origin at speed until it reaches range,
 * stretching its effect and capsule to match. Once attackDuration has passed, its rear end
 * advances and the body shrinks until nothing is left, and then the object is destroyed. Hits come
 * from periodic sphere casts along the current length, not from trigger events. With the trace
 * flag, it follows the weapon transform.
 */
using UnityEngine;

public class Beam : AttackEntity
{
    /// <summary>
    /// Minimum gap between hit sweeps, giving at most about ten sweeps per second.
    /// </summary>
    private const float ATTACK_INTERVAL = 0.1f;
    private const float JUSTEVADE_ADD_ATTACK_TIME = 0.5f;
    public float attackDelay = 0.5f;                  // 攻撃発生までの時間
    public float attackDuration = 1.0f;              // 攻撃時間
    public GameObject attackEffectHead;               // 攻撃エフェクト(先端)
    public GameObject attackEffectSource;               // 攻撃エフェクト(発射口)
    public float speed;                           // 速度
    public float range;                           // 射程
    public float beamRadius;                      // 光線の太さ
    public GameObject markEffect;                 // 設置予測エフェクト
    public bool penetration;                      // 貫通するか？
    /// <summary>
    /// Filled from the data's grounded field in SetData.
    /// </summary>
    public bool traceWeaponTransform;                    // 発射源トランスフォーム(武器)に追従するか
    private float createTime;                     // 弾生成時間(待機時間算出用)
    private float attackTime;                    // 攻撃開始時間
    private bool activated;                       // 有効状態
    private float attackHitTime;                  // 攻撃ヒット判定間隔
    private float totalLength;                    // 現在の射程
    private Vector3 hitPosition;             // ヒット位置
    private GameObject markEffectInstance;            // 予測エフェクトのインスタンス
    private GameObject attackEffectHeadInstance;              // 攻撃エフェクト(先端)のインスタンス
    private GameObject attackEffectSourceInstance;			// 攻撃エフェクト(発射口)のインスタンス
    private CapsuleCollider bulletCapsuleCollider;	// カプセルコライダー

    protected override void SetData(AttackEntityData data)
    {
        base.SetData(data);
        AttachCollider(data);

        if (!string.IsNullOrEmpty(data.attackEffectHead))
        {
            attackEffectHead = (GameObject)CommonResources.Load("Prefabs/Effects/" + data.attackEffectHead);
        }
		
        if (!string.IsNullOrEmpty(data.attackEffectSource))
        {
            attackEffectSource = (GameObject)CommonResources.Load("Prefabs/Effects/" + data.attackEffectSource);
        }
		
        if (!string.IsNullOrEmpty(data.markEffect))
        {
            markEffect = (GameObject)CommonResources.Load("Prefabs/Effects/" + data.markEffect);
        }
		
        // The collider radius in hundredths also sets the sphere-cast radius.
        beamRadius = data.colliderRadius * 0.01f;
        speed = data.speed * 0.01f;
        range = data.range * 0.01f;
        attackDelay = data.attackDelay * 0.01f;
        attackDuration = data.attackDuration * 0.01f;
        penetration = (data.penetration != 0);
        traceWeaponTransform = (data.grounded != 0);
    }

    /// <summary>
    /// Unlike the base, no attack effect is spawned here. The cast requires AttachCollider to have
    /// built a CAPSULE collider.
    /// </summary>
    protected override void Start()
    {
        if (bulletCollider)
        {
            colliderInstance = bulletCollider.gameObject;
            bulletCapsuleCollider = (CapsuleCollider)bulletCollider;
        }
        createTime = Time.time;

        if (markEffect)
        {
            markEffectInstance = CommonUtil.InstantiatePrefub(markEffect, "Beam_Mark", transform, transform.position, transform.rotation);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (activated)
        {
            if (totalLength < range)
            {
                // ビームを進ませる
                float moveLength = speed * Time.deltaTime;
                float newTotalLength = totalLength + moveLength;
                if (newTotalLength > range)
                {
                    moveLength = range - totalLength;
                    newTotalLength = range;
                    totalLength = range;
                }
                else
                {
                    totalLength = newTotalLength;
                }
                // The body and collider stretch only during the duration, but the head keeps
                // moving to the new length.
                if (Time.time <= attackTime + attackDuration)
                {
                    attackEffectInstance.transform.localScale = new Vector3(1.0f, 1.0f, newTotalLength);
                    bulletCapsuleCollider.height = newTotalLength;
                    bulletCapsuleCollider.center = new Vector3(0.0f, 0.0f, newTotalLength * 0.5f);
                }
                attackEffectHeadInstance.transform.localPosition = new Vector3(0.0f, 0.0f, newTotalLength);
            }
            // After the duration the body slides forward by speed times deltaTime. Once it is at
            // full range the body also shrinks by the same amount, so the far end stays put. For
            // example, scale 10 at position 1 becomes scale 9 with its center at 5.5; at zero
            // scale the whole beam is destroyed.
            if (Time.time > attackTime + attackDuration)
            {
                // 発射元は消す
                if (attackEffectSourceInstance)
                {
                    Destroy(attackEffectSourceInstance);
                }

                float moveSpeed = speed * Time.deltaTime;
                attackEffectInstance.transform.localPosition += new Vector3(0.0f, 0.0f, moveSpeed);

                if (totalLength >= range)
                {
                    float newScaleZ = attackEffectInstance.transform.localScale.z - moveSpeed;
                    if (newScaleZ > 0.0f)
                    {
                        attackEffectInstance.transform.localScale = new Vector3(1.0f, 1.0f, newScaleZ);
                        bulletCapsuleCollider.height = newScaleZ;
                        bulletCapsuleCollider.center = new Vector3(0.0f, 0.0f, newScaleZ * 0.5f + attackEffectInstance.transform.localPosition.z);
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
                else
                {
                    bulletCapsuleCollider.center = new Vector3(0.0f, 0.0f, attackEffectInstance.transform.localScale.z * 0.5f + attackEffectInstance.transform.localPosition.z);
                }
            }
            // Sweeps from the body's start along forward for its current length, on the target
            // enemy's layer only. attackHitTime advances only when something is hit, so empty
            // sweeps repeat every frame.
            if (Time.time > attackHitTime + ATTACK_INTERVAL)
            {
                RaycastHit[] hitResult = Physics.SphereCastAll(attackEffectInstance.transform.position, beamRadius, transform.forward,
                    attackEffectInstance.transform.localScale.z, 1 << owner.targetEnemy.gameObject.layer);

                foreach (RaycastHit hit in hitResult)
                {
                    // Set before AttackHit so that GetHitEffectCreatePoint places effects at the
                    // struck point.
                    hitPosition = hit.point;
                    AttackHit(hit.collider);
                    attackHitTime = Time.time;
                }
            }
        }
        else
        {
            if (Time.time > createTime + attackDelay)
            {
                if (attackEffect)
                {
                    attackEffectInstance = CommonUtil.InstantiatePrefub(attackEffect, "Beam_Attack", transform, transform.position, transform.rotation);
                }
                // If there is no prefab, an empty object stands in, because the code above scales
                // and moves these instances without checking them.
                if (!attackEffectInstance)
                {
                    attackEffectInstance = new GameObject("Beam_Attack");
                    attackEffectInstance.transform.parent = transform;
                    attackEffectInstance.transform.position = transform.position;
                    attackEffectInstance.transform.rotation = transform.rotation;
                }

                if (attackEffectHead)
                {
                    attackEffectHeadInstance = CommonUtil.InstantiatePrefub(attackEffectHead, "Beam_Head", transform, transform.position, transform.rotation);
                }
                if (!attackEffectHeadInstance)
                {
                    attackEffectHeadInstance = new GameObject("Beam_Head");
                    attackEffectHeadInstance.transform.parent = transform;
                    attackEffectHeadInstance.transform.position = transform.position;
                    attackEffectHeadInstance.transform.rotation = transform.rotation;
                }
				
                if (attackEffectSource)
                {
                    attackEffectSourceInstance = CommonUtil.InstantiatePrefub(attackEffectSource, "Beam_Source", transform, transform.position, transform.rotation);
                }
				
                attackTime = Time.time;
                activated = true;
            }
        }
    }

    public override void AttackEntityJustEvadeOnHit(BattleCharacterCore battleCharacter)
    {
        base.AttackEntityJustEvadeOnHit(battleCharacter);
        if (_targetCharacter == battleCharacter)
        {
            attackHitTime = Time.time + JUSTEVADE_ADD_ATTACK_TIME;
        }
    }

    /// <summary>
    /// Returns the point from the latest sweep instead of the beam's origin.
    /// </summary>
    protected override Vector3 GetHitEffectCreatePoint(BattleCharacterCore hitCharacter)
    {
        return hitPosition;
    }

    /// <summary>
    /// Left empty, so the capsule trigger never causes hits; damage comes only from the sweeps.
    /// </summary>
    protected override void OnTriggerEnter(Collider collider)
    {
    }

    public override void SetOwner(BattleCharacterCore ownerCharacter, Weapon weapon, Transform weaponTransform)
    {
        base.SetOwner(ownerCharacter, weapon, weaponTransform);
        // Parenting to the weapon with identity local rotation makes the beam follow the weapon's
        // aim.
        if (traceWeaponTransform)
        {
            transform.parent = weaponTransform;
            transform.localRotation = Quaternion.identity;
        }
    }
}
