/*
 * Builds and runs attack hitboxes from table data. CreateAttackEntity makes an inactive
 * GameObject, adds the component chosen by entityType and calls SetData, which scales the stored
 * integer values by 0.01 and loads the effect prefabs. The caller must call SetOwner before any
 * hit, because damage and the stat getters read the owner and its revised parameters. On contact,
 * AttackHit passes the struck character to AttackHitCore, which asks the victim's ApplyDamage for
 * a result and then picks the effects and tells PainSys. The subclasses override Start, Update and
 * OnTriggerEnter to control when the hitbox is live and how long it lasts.
 */
using System;
using UnityEngine;

public class AttackEntity : MonoBehaviour
{
    /// <summary>
    /// Name of the child GameObject that AttachCollider creates to carry the hit collider.
    /// </summary>
    protected const string COLLIDER_GAMEOBJECT_NAME = "AttackEntityCollider";
    /// <summary>
    /// This prefab name and the next are appended to "Prefabs/Effects/" and loaded for every
    /// entity, whatever the data says.
    /// </summary>
    private const string CRITICAL_EFFECT_PATH = "ef_c_hit_sp";
    private const string MISS_EFFECT_PATH = "ef_c_miss_01";    // miss
    /// <summary>
    /// SetData stores this in hundredths, so a table value of 150 becomes 1.5.
    /// </summary>
    public float rawDamage = 1.0f;                // 攻撃力(攻撃側の攻撃力を乗算)
    public bool forceStagger;					// 強制ひるみアニメ
    public int accuracy = 90;                      // 命中基礎値
    public AttackAttribute attackAttribute = AttackAttribute.PHYSICAL;			// 攻撃属性(物理or魔法)
    public int element = 1;               // 属性(風土火水)
    public int element2 = 1;              // 属性(光闇)
    /// <summary>
    /// SetData scales both energy values by 0.01 from the table.
    /// </summary>
    public float energyAddAggressor = 10f;      // 攻撃側ゲージ増加量(SP)
    public float energyAddVictim = 15f;         // 被攻撃側ゲージ増加量(SP)
    public int knockbackStrength = 100;              // ノックバック強度
    public float comboDamageRevise = 0.8f;        // コンボ時のダメージ補正
    public Collider bulletCollider;               // 弾に付けるCollider情報
    public GameObject attackEffect;               // 攻撃時エフェクト
    public GameObject hitEffect;                  // ヒット時エフェクト
    public GameObject criticalEffect;             // クリティカルヒット時エフェクト
    public GameObject missEffect;                 // 回避時エフェクト
    /// <summary>
    /// SetData always copies the rate but only takes the effect when the rate is above zero.
    /// </summary>
    public int passiveEffectInvokeRate;           // パッシブスキル発動率
    protected PassiveEffectData _passiveEffect;            // パッシブスキル
    public PassiveEffectData passiveEffect
    {
        get { return _passiveEffect; }
        set { _passiveEffect = value; }
    }

    /// <summary>
    /// Assigned only in SetOwner, so damage, attack and the other stat getters fail until SetOwner
    /// has run.
    /// </summary>
    protected BattleCharacterCore _owner;               // 攻撃主
    private Weapon _ownerWeapon;
    /// <summary>
    /// Taken from the owner's GetRevisedParameter in SetOwner; the attack, magicAttack, hit and
    /// criticalRate getters all read it.
    /// </summary>
    protected BattleCharacterParameterRevise useParameter;			// 攻撃時のパラメータ
    public float damage										// ダメージ(素のダメージに武器勲章の攻撃力を加算する)
    {
        get
        {
            // Adds the owner's bonus on every read, so rawDamage 1.5 with damageAddition 0.2 gives
            // 1.7.
            return rawDamage + _owner.damageAddition;
        }
    }
    public float attack										// 攻撃力(コンバート済み)
    {
        get
        {
            return useParameter.attack;
        }
    }
    public float magicAttack								// 魔法力(コンバート済み)
    {
        get
        {
            return useParameter.magicAttack;
        }
    }
    public int hit											// 命中
    {
        get
        {
            return useParameter.hit;
        }
    }
    public int criticalRate									// クリティカル命中率
    {
        get
        {
            return useParameter.criticalRate;
        }
    }
    public BattleCharacterCore owner											// 攻撃者
    {
        get
        {
            return _owner;
        }
    }
    public Weapon ownerWeapon											// 攻撃者の武器
    {
        get
        {
            return _ownerWeapon;
        }
    }
    protected Transform _shootPoint;					// 攻撃起動地点
    protected Quaternion _shootRotation;					// 攻撃起動回転
    public Transform shootPoint
    {
        set { _shootPoint = value; }
    }
    public Quaternion shootRotation
    {
        set { _shootRotation = value; }
    }
    protected BattleCharacterCore _targetCharacter;                    // 攻撃目標キャラクタ
    protected BaseBattleCharacterController targetController;                // 攻撃目標キャラクタ
    public BattleCharacterCore targetCharacter
    {
        // Keeps targetController and targetPoint in step with the target, and clears both when the
        // target is set to null.
        set
        {
            _targetCharacter = value;
            if (_targetCharacter)
            {
                targetController = _targetCharacter.GetComponent<BaseBattleCharacterController>();
                targetPoint = _targetCharacter.hitTransform;
            }
            else
            {
                targetController = null;
                targetPoint = null;
            }
        }
    }
    protected Transform targetPoint;									// 攻撃目標地点
    protected GameObject attackEffectInstance;						// 攻撃時エフェクトのインスタンス
    protected GameObject colliderInstance;							// コライダーのインスタンス
    private bool _ignored;										// 攻撃無効
    public bool ignored
    {
        get
        {
            return _ignored;
        }
        set
        {
            // OR-assignment makes the flag one-way: once true, assigning false leaves it true.
            _ignored |= value;
        }
    }


    /// <summary>
    /// Returns the object inactive, so Start does not run until the caller has set the owner and
    /// target and activated it.
    /// </summary>
    public static GameObject CreateAttackEntity(string objectName, AttackEntityData data)
    {
        // GameObject生成
        GameObject attackEntityObject = new GameObject(objectName);
        AttackEntity attackEntity = null;

        // AttackEntity付加
        switch ((AttackEntityType)data.entityType)
        {
            case AttackEntityType.ATTACK_ENTITY:
                attackEntity = attackEntityObject.AddComponent<AttackEntity>();
                break;
            case AttackEntityType.ATTACK_ON_THE_SPOT:
                attackEntity = attackEntityObject.AddComponent<AttackOnTheSpot>();
                break;
            case AttackEntityType.PROJECTILE:
                attackEntity = attackEntityObject.AddComponent<Projectile>();
                break;
            case AttackEntityType.PROJECTILE_SNAKESHOT:
                attackEntity = attackEntityObject.AddComponent<ProjectileSnakeShot>();
                break;
            case AttackEntityType.MELEE_ATTACK:
                attackEntity = attackEntityObject.AddComponent<MeleeAttack>();
                break;
            case AttackEntityType.BEAM:
                attackEntity = attackEntityObject.AddComponent<Beam>();
                break;
        }
        if (attackEntity != null)
        {
            attackEntity.SetData(data);
        }
        else
        {
            Debug.LogError("[AttackEntity.CreateAttackEntity()] Unknown attackEntity type(" + data.entityType + ").");
        }
        attackEntityObject.SetActive(false);
        return attackEntityObject;
    }

    /// <summary>
    /// Table values are integer hundredths; for example rotateY 9000 becomes a 90 degree rotation.
    /// The base version attaches no collider, so subclasses that need a hit volume call
    /// AttachCollider afterwards.
    /// </summary>
    protected virtual void SetData(AttackEntityData data)
    {
        // 角度
        transform.localRotation = Quaternion.Euler(new Vector3(data.rotateX * 0.01f, data.rotateY * 0.01f, data.rotateZ * 0.01f));

        rawDamage = data.rawDamage * 0.01f;
        accuracy = data.accuracy;
        attackAttribute = (AttackAttribute)data.attackAttribute;
        element = data.element;
        Debug.Log("data.element2 : " + data.element2);
        element2 = data.element2;
        energyAddAggressor = data.energyAddAggressor * 0.01f;
        energyAddVictim = data.energyAddVictim * 0.01f;
        knockbackStrength = data.knockbackStrength;
        comboDamageRevise = data.comboDamageRevise * 0.01f;
        forceStagger = (data.forceStagger != 0);

        // An empty name keeps whatever prefab reference the field already had.
        if (!string.IsNullOrEmpty(data.attackEffect))
        {
            attackEffect = (GameObject)CommonResources.Load("Prefabs/Effects/" + data.attackEffect);
        }
        if (!string.IsNullOrEmpty(data.hitEffect))
        {
            hitEffect = (GameObject)CommonResources.Load("Prefabs/Effects/" + data.hitEffect);
        }
        criticalEffect = (GameObject)CommonResources.Load("Prefabs/Effects/" + CRITICAL_EFFECT_PATH);
        missEffect = (GameObject)CommonResources.Load("Prefabs/Effects/" + MISS_EFFECT_PATH);
        passiveEffectInvokeRate = data.passiveEffectInvokeRate;
        if (data.passiveEffectInvokeRate > 0)
        {
            _passiveEffect = data.passiveEffect; ;
        }
    }

    /// <summary>
    /// Builds the hit volume on a child object whose shape depends on colliderType. For an unknown
    /// type it logs and returns before adding the Rigidbody or parenting, and bulletCollider keeps
    /// its previous value.
    /// </summary>
    protected void AttachCollider(AttackEntityData data)
    {
        GameObject colliderObject = new GameObject(COLLIDER_GAMEOBJECT_NAME);
        switch ((AttackEntityColliderType)data.colliderType)
        {
            case AttackEntityColliderType.BOX:
                bulletCollider = SetBoxCollider(colliderObject, data);
                break;
            case AttackEntityColliderType.CAPSULE:
                bulletCollider = SetCapsuleCollider(colliderObject, data);
                break;
            case AttackEntityColliderType.SPHERE:
                bulletCollider = SetSphereCollider(colliderObject, data);
                break;
            default:
                Debug.LogError("[AttackEntity.SetData()] Unknown collider type(" + data.colliderType + ").");
                return;
        }
        // As a trigger, the collider reports overlaps through OnTriggerEnter instead of pushing
        // bodies.
        bulletCollider.isTrigger = true;

        // Unity sends trigger events only when one side has a Rigidbody; making it kinematic and
        // gravity-free stops physics from moving it.
        Rigidbody bulletRigidbody = colliderObject.AddComponent<Rigidbody>();
        bulletRigidbody.useGravity = false;
        bulletRigidbody.isKinematic = true;

        TriggerColliderMessageUpward triggerColliderMessageUpward = colliderObject.AddComponent<TriggerColliderMessageUpward>();

        // Parented at local zero, so the collider moves and rotates with the entity.
        colliderObject.transform.parent = transform;
        colliderObject.transform.localPosition = Vector3.zero; ;
    }

    private Collider SetBoxCollider(GameObject destObject, AttackEntityData data)
    {
        BoxCollider boxCollider = destObject.AddComponent<BoxCollider>();
        // Collider sizes are also stored in hundredths; for example colliderSizeX 50 gives a width
        // of 0.5.
        boxCollider.center = new Vector3(data.colliderCenterX / 100f, data.colliderCenterY / 100f, data.colliderCenterZ / 100f);
        boxCollider.size = new Vector3(data.colliderSizeX / 100f, data.colliderSizeY / 100f, data.colliderSizeZ / 100f);
        return boxCollider;
    }

    private Collider SetCapsuleCollider(GameObject destObject, AttackEntityData data)
    {
        CapsuleCollider capsuleCollider = destObject.AddComponent<CapsuleCollider>();
        capsuleCollider.center = new Vector3(data.colliderCenterX / 100f, data.colliderCenterY / 100f, data.colliderCenterZ / 100f);
        // Passed unchanged: Unity reads 0, 1 and 2 as the X, Y and Z axis.
        capsuleCollider.direction = data.colliderDirection;
        capsuleCollider.height = data.colliderHeight / 100f;
        capsuleCollider.radius = data.colliderRadius / 100f;
        return capsuleCollider;
    }

    private Collider SetSphereCollider(GameObject destObject, AttackEntityData data)
    {
        SphereCollider sphereCollider = destObject.AddComponent<SphereCollider>();
        sphereCollider.center = new Vector3(data.colliderCenterX / 100f, data.colliderCenterY / 100f, data.colliderCenterZ / 100f);
        sphereCollider.radius = data.colliderRadius / 100f;
        return sphereCollider;
    }

    /// <summary>
    /// Caches the collider's object and spawns the attack effect as a child at the entity's pose.
    /// The subclasses replace this method without calling base.
    /// </summary>
    protected virtual void Start()
    {
        if (bulletCollider)
        {
            colliderInstance = bulletCollider.gameObject;
        }
        if (attackEffect)
        {
            attackEffectInstance = CommonUtil.InstantiatePrefub(attackEffect, "attackEffect", transform, transform.position, transform.rotation);
        }
    }

    /// <summary>
    /// Only calls the InboundNotify hook; subclasses call base.Update to keep it running.
    /// </summary>
    protected virtual void Update()
    {
        InboundNotify();
    }

    // 攻撃者情報を付加
    public virtual void SetOwner(BattleCharacterCore ownerCharacter, Weapon weapon, Transform weaponTransform)
    {
        _owner = ownerCharacter;
        _ownerWeapon = weapon;
        useParameter = _owner.GetRevisedParameter();
        // Both the entity and its collider take the owner's attack layer, so the layer collision
        // settings decide what it can touch.
        gameObject.layer = _owner.attackLayer;
        if (bulletCollider)
        {
            bulletCollider.gameObject.layer = _owner.attackLayer;
        }
    }

    /// <summary>
    /// By default the entity always counts as active; MeleeAttack reports false during its delay.
    /// </summary>
    public virtual bool AttackEntityActive()
    {
        return true;
    }

    /// <summary>
    /// By default this takes the same path as an evade detected on hit; AttackOnTheSpot overrides
    /// it to do nothing.
    /// </summary>
    public virtual void AttackEntityJustEvade(BattleCharacterCore battleCharacter)
    {
        AttackEntityJustEvadeOnHit(battleCharacter);
    }

    // 発射後すぐにジャスト回避されたとき
    public virtual void AttackEntityJustEvadeOnHit(BattleCharacterCore battleCharacter)
    {
        // Acts only when the evader is the current target. Clearing the target below makes any
        // repeated call for the same character do nothing.
        if (_targetCharacter == battleCharacter)
        {
            _targetCharacter.ApplyJustEvade(this);
            targetCharacter = null;
            PainSys system = CommonSys.GetSystem() as PainSys;
            if (system)
            {
                system.JustEvade(battleCharacter);
            }

            if (bulletCollider)
            {
                // Stops this collider from registering that character again.
                Physics.IgnoreCollision(bulletCollider, battleCharacter.collider);
            }
        }
    }

    // ヒットエフェクトを生成
    protected void CreateHitEffect(Vector3 usePosition)
    {
        if (hitEffect)
        {
            // Parented to the system object rather than this entity, so the effect outlives the
            // entity's destruction.
            CommonUtil.InstantiatePrefub(hitEffect, "AttackEntity_Hit", CommonSys.GetSystem().gameObject.transform, usePosition, transform.rotation);
        }
    }

    // クリティカルエフェクトを生成
    protected void CreateCriticalEffect(Vector3 usePosition)
    {
        if (criticalEffect)
        {
            // Offset at random within 0.1 units, so repeated criticals do not sit exactly on top
            // of each other.
            CommonUtil.InstantiatePrefub(criticalEffect, "AttackEntity_Critical", CommonSys.GetSystem().gameObject.transform, usePosition + UnityEngine.Random.insideUnitSphere * 0.1f, transform.rotation);
        }
    }

    // ミスエフェクトを生成
    protected void CreateMissEffect(Vector3 usePosition)
    {
        if (missEffect)
        {
            CommonUtil.InstantiatePrefub(missEffect, "AttackEntity_Miss", CommonSys.GetSystem().gameObject.transform, usePosition, transform.rotation);
        }
    }

    // 毎フレームすべての攻撃エンティティに呼ばれる処理(通知を受けたい必要のない専用エンティティにのみ呼ばれる)
    protected virtual void InboundNotify()
    {
    }

    // ヒットエフェクト生成の座標
    protected virtual Vector3 GetHitEffectCreatePoint(BattleCharacterCore hitCharacter)
    {
        return transform.position;
    }

    /// <summary>
    /// The collider is disabled after the first contact, so the base entity hits at most once.
    /// </summary>
    protected virtual void OnTriggerEnter(Collider collider)
    {
        AttackHit(collider);
        if (bulletCollider)
        {
            bulletCollider.enabled = false;
        }
    }

    protected BattleAttackResult AttackHit(Collider collider)
    {
        // GetComponent looks only on the collider's own object; if it finds nothing, AttackHitCore
        // takes its no-character branch.
        BattleCharacterCore battleCharacter = collider.gameObject.GetComponent<BattleCharacterCore>();
        return AttackHitCore(battleCharacter);
    }

    protected BattleAttackResult AttackHitCore(BattleCharacterCore battleCharacter)
    {
        BattleAttackResult attackResult;
        // ヒット処理
        if (battleCharacter)
        {
            // The victim decides the outcome. INVULNERABLE shows nothing, JUSTEVADE runs the evade
            // handler, and CRITICAL, MISS and every other result spawn their effects and report to
            // PainSys.
            attackResult = battleCharacter.ApplyDamage(this);
            switch (attackResult.hitResult)
            {
                case BattleAttackResult.INVULNERABLE:

                    break;
                case BattleAttackResult.JUSTEVADE:

                    AttackEntityJustEvadeOnHit(battleCharacter);
                    break;
                case BattleAttackResult.CRITICAL:
                    // 生成座標
                    Vector3 createPoint = GetHitEffectCreatePoint(battleCharacter);

                    // ヒットエフェクト
                    CreateHitEffect(createPoint);

                    // クリティカルエフェクト
                    CreateCriticalEffect(createPoint);

                    PainSys system = CommonSys.GetSystem() as PainSys;
                    if (system)
                    {
                        system.AttackHit(owner, battleCharacter);
                    }
                    break;
                case BattleAttackResult.MISS:
                    // 生成座標
                    Vector3 createPoint2 = GetHitEffectCreatePoint(battleCharacter);

                    // ミスエフェクト
                    CreateMissEffect(createPoint2);

                    PainSys system2 = CommonSys.GetSystem() as PainSys;
                    if (system2)
                    {
                        system2.AttackHit(owner, battleCharacter);
                    }
                    break;
                default:
                    // 生成座標
                    Vector3 createPoint3 = GetHitEffectCreatePoint(battleCharacter);

                    // ヒットエフェクト
                    CreateHitEffect(createPoint3);

                    PainSys system3 = CommonSys.GetSystem() as PainSys;
                    if (system3)
                    {
                        system3.AttackHit(owner, battleCharacter);
                    }
                    break;
            }
        }
        else
        {
            // With no character found, only a hit effect is shown at the entity's position and a
            // default-constructed result is returned.
            CreateHitEffect(transform.position);
            attackResult = new BattleAttackResult();
        }
        return attackResult;
    }
}
