/*
 * Places a spherical area attack at a fixed point. After attackDelay it enables the trigger at the
 * ground point and hits anything already overlapping, then grows the radius each frame for
 * attackDuration. After that it stops the particles and destroys itself. Each character is hit
 * only once, because the collision with it is ignored after the hit.
 */
using UnityEngine;

public class AttackOnTheSpot : AttackEntity
{
    public float attackDelay = 0.5f;                  // 攻撃発生までの時間
    public float attackDuration = 1.0f;              // 攻撃時間
    public GameObject markEffect;                 // 設置予測エフェクト
    public bool grounded;                         // 地面に接しているか？
    /// <summary>
    /// Radius growth per second, from hundredths in the table; 50 becomes 0.5, so a one-second
    /// attack widens the sphere by 0.5.
    /// </summary>
    public float hitRadiusExpand;              // 攻撃判定の秒間の拡大率

    private float createTime;                     // 弾生成時間(待機時間算出用)
    private float attackTime;                    // 攻撃開始時間
    private float destroyTime;                    // 破壊開始時間
    /// <summary>
    /// Always zero, so destruction follows on the first frame after destroyTime is set.
    /// </summary>
    private float destroyDelay = 0.0f;            // 破壊までの猶予時間
    private Vector3 groundPosition;               // 判定地点座標
    private GameObject markEffectInstance;            // 予測エフェクトのインスタンス

    protected override void SetData(AttackEntityData data)
    {
        base.SetData(data);
        AttachCollider(data);

        attackDelay = data.attackDelay * 0.01f;
        attackDuration = data.attackDuration * 0.01f;
        markEffect = (GameObject)CommonResources.Load("Prefabs/Effects/" + data.markEffect);
        grounded = (data.grounded != 0);
        hitRadiusExpand = data.hitRadiusExpand * 0.01f;
    }

    protected override void Start()
    {
        // Replaces the base Start and finds the child collider that AttachCollider made. It stays
        // disabled until the delay has passed.
        bulletCollider = GetComponentInChildren<Collider>();
        if (!(bulletCollider is SphereCollider))
        {
            Debug.LogError("[AttackOnTheSpot] requires SphereCollider");
        }
        bulletCollider.enabled = false;
        createTime = Time.time;

        // 地面にラインを下す
        if (grounded)
        {
            RaycastHit hit;
            // Casts down at most height plus 10 against a fixed layer mask and lifts the result by
            // 0.05; for example, an entity at y 3 over ground at 0 gets y 0.05. A miss uses the
            // entity's own position.
            if (Physics.Raycast(transform.position, Vector3.down, out hit, transform.position.y + 10.0f, 1024))
            {
                groundPosition = new Vector3(transform.position.x, hit.point.y + 0.05f, transform.position.z);
            }
            else
            {
                groundPosition = transform.position;
            }
        }
        else
        {
            groundPosition = transform.position;
        }

        if (markEffect)
        {
            markEffectInstance = CommonUtil.InstantiatePrefub(markEffect, "AttackOnTheSpot_Mark", transform, groundPosition, transform.rotation);
        }
    }

    protected override void Update()
    {
        base.Update();
        // An attackTime of zero means the attack has not started yet.
        if (attackTime > 0.0f)
        {
            // Once the duration has passed, PrepareDestroy runs every frame; until then the sphere
            // keeps growing.
            if (Time.time > attackTime + attackDuration)
            {
                PrepareDestroy();
            }
            else
            {
                ((SphereCollider)bulletCollider).radius += hitRadiusExpand * Time.deltaTime;
            }
        }
        else
        {
            if (Time.time > createTime + attackDelay)
            {
                if (attackEffect)
                {
                    if (transform.parent)
                    {
                        attackEffectInstance = CommonUtil.InstantiatePrefub(attackEffect, "AttackOnTheSpot_Attack", transform.parent, groundPosition, transform.rotation);
                    }
                    else
                    {
                        attackEffectInstance = CommonUtil.InstantiatePrefub(attackEffect, "AttackOnTheSpot_Attack", groundPosition, transform.rotation);
                    }
                }
                bulletCollider.enabled = true;
                attackTime = Time.time;

                // 当たり判定ラインと重なっている相手はすぐにヒットさせる
                Collider[] cs = Physics.OverlapSphere(groundPosition, ((SphereCollider)bulletCollider).radius, 1 << owner.targetEnemy.gameObject.layer);
                foreach (Collider c in cs)
                {
                    OnTriggerEnter(c);
                }
            }
        }
        // Runs only after PrepareDestroy has recorded destroyTime.
        if (destroyTime > 0.0f && Time.time > destroyTime + destroyDelay)
        {
            DestroyProjectile();
        }
    }

    /// <summary>
    /// Not calling base keeps the area in place when a character evades.
    /// </summary>
    public override void AttackEntityJustEvade(BattleCharacterCore battleCharacter)
    {
        // 設置系は回避したとき消えない
    }

    protected override void InboundNotify()
    {
    }

    private void PrepareDestroy()
    {
        // With a particle system, the guard on destroyTime means the collider is disabled,
        // emission stopped and the time recorded only once, although this runs every frame.
        // Without one, the object is destroyed at once.
        if (particleSystem)
        {
            if (destroyTime <= 0.0f)
            {
                bulletCollider.enabled = false;
                particleSystem.Stop();
                destroyTime = Time.time;
            }
        }
        else
        {
            DestroyProjectile();
        }
    }

    private void DestroyProjectile()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Unlike the base, this keeps the collider enabled and ignores only the struck collider, so
    /// other characters can still be hit.
    /// </summary>
    protected override void OnTriggerEnter(Collider collider)
    {
        BattleCharacterCore battleCharacter = collider.gameObject.GetComponent<BattleCharacterCore>();
        if (battleCharacter)
        {
            AttackHitCore(battleCharacter);
            Physics.IgnoreCollision(bulletCollider, collider);
        }
    }
}
