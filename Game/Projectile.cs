/*
 * Moves a spawned attack entity forward each frame. It may first wait out a start delay, staying
 * pinned to its shoot point with its collider disabled. Once active it steers toward targetPoint
 * by mobility, grows by expandSpeed and tracks the distance travelled. It ends on any of three
 * events: it travels past range; a raycast between the previous and current collider positions
 * hits something, unless it penetrates; or a trigger contact gives a hit result other than
 * just-evade or invulnerable. Ending goes through PrepareDestroy, which hides the body and waits
 * for the particle start lifetime when a particle system exists.
 */
using UnityEngine;

/// <summary>
/// 射撃魔法クラス
/// </summary>
public class Projectile : AttackEntity {
    /// <summary>
    /// 発射までの遅延時間
    /// </summary>
	public float attackDelay;

	/// <summary>
	/// SetData replaces these defaults with data values scaled by 0.01, so 6000 in data gives a
	/// range of 60.
	/// </summary>
	public float range = 60f;
	public float speed = 30f;

    /// <summary>
    /// Turn rate in radians per second passed to RotateTowards; 0 turns homing off.
    /// </summary>
    public float mobility = 0f;
    public float expandSpeed = 0f;

    public bool penetration = false;

    // 生成からの経過時間計測用
    private float createTime;

    /// <summary>
    /// 1フレーム移動前のposition
    /// </summary>
    private Vector3 prevPosition;

    /// <summary>
    /// 総移動量
    /// </summary>
    private float moveDistance;

    /// <summary>
    /// 魔法を破棄するまでの時間計測用
    /// </summary>
    private float destroyTime;
    /// <summary>
    /// A destroyTime of zero or below means no destroy is pending. Once it is set, Update destroys
    /// the object after destroyDelay more seconds.
    /// </summary>
    private float destroyDelay;

    /// <summary>
    /// 砲撃が有効かどうか
    /// </summary>
    private bool activated;

    protected override void SetData(AttackEntityData data) {
        base.SetData(data);

        AttachCollider(data);

        attackDelay = (float)data.attackDelay * 0.01f;
        range = (float)data.range * 0.01f;
        speed = (float)data.speed * 0.01f;
        mobility = ((float)data.mobility) * 0.01f;
        expandSpeed = ((float)data.expandSpeed) * 0.01f;
    }

    protected override void Start() {
        colliderInstance = bulletCollider.gameObject;

        createTime = Time.time;
        // With no delay, the effect is spawned here and the projectile is live from its first
        // Update.
        if(attackDelay <= 0) {
			if(attackEffect) {
				attackEffectInstance = CommonUtil.InstantiatePrefub(attackEffect, "attackEffect", transform, transform.position, transform.rotation);
			}

            activated = true;
        } else {
            bulletCollider.enabled = false;
            activated = false;
        }
        
        // Seeds the start point of the first raycast sweep in Update.
        prevPosition = bulletCollider.transform.position;
    }

    // Update is called once per frame
    protected override void Update() {
        if(!activated) {
            // Until createTime + attackDelay, the projectile follows the shoot point and returns
            // early. For example, attackDelay 0.5 with creation at 2.0 activates on the first
            // frame at or after 2.5.
            if(Time.time >= createTime + attackDelay) {
				if(attackEffect) {
					attackEffectInstance = CommonUtil.InstantiatePrefub(attackEffect, "attackEffect", transform, transform.position, transform.rotation);
				}
                
                if(_shootPoint && targetPoint) {
                    transform.position = _shootPoint.position;
                    transform.LookAt(targetPoint.position);
                    // The stored shoot rotation is composed onto the aim so the template's
                    // rotation offset is kept.
                    transform.rotation *= _shootRotation;
                }

                bulletCollider.enabled = true;
                activated = true;
            } else {
                if(_shootPoint) {
                    transform.position = _shootPoint.position;
                }
                return;
            }
        }

        base.Update();
        
        // The range check runs before this frame's move, so the projectile can pass range by up to
        // one frame's movement.
        if(moveDistance > range && destroyTime <= 0.0f) {
            CreateHitEffect(transform.position);
            PrepareDestroy();
        }
        if(destroyTime > 0.0f && Time.time > destroyTime + destroyDelay) {
            DestroyProjectile();
        }
        Advance();
        if(!penetration && destroyTime <= 0.0f) {
            // エフェクトコライダーを使って衝突チェック
            Vector3 moveVector = bulletCollider.transform.position - prevPosition;
            RaycastHit hit = new RaycastHit();
            // The ray covers exactly the segment moved this frame, tested against layer mask 1024,
            // so contacts along it are found even if the collider crosses an object within one
            // frame.
            if(Physics.Raycast(prevPosition, moveVector, out hit, Vector3.Distance(bulletCollider.transform.position, prevPosition), 1024)) {
                CreateHitEffect(hit.point);
                PrepareDestroy();
            }
        }
        // Updated on every active frame, so the next sweep starts where this one ended.
        prevPosition = bulletCollider.transform.position;
    }

    public override bool AttackEntityActive() {
        return activated;
    }

    /// <summary>
    /// Update毎の前進メソッド
    /// </summary>
    protected virtual void Advance() {
        // 誘導性能に基づきターゲットへ弾道が収束
        if(mobility > 0.0f && targetPoint) {
            Vector3 dir = Vector3.RotateTowards(transform.forward, targetPoint.position - transform.position, mobility * Time.deltaTime, 0.0f);
            transform.rotation = Quaternion.LookRotation(dir);
        }

        // サイズ拡大
        if(expandSpeed > 0.0f) {
            float expandScale = expandSpeed * Time.deltaTime;
            Vector3 expand = new Vector3(expandScale, expandScale, expandScale);
            // The effect and the collider grow by the same amount, so the hit volume follows the
            // visual. This needs attackEffectInstance to exist whenever expandSpeed is above zero.
            attackEffectInstance.transform.localScale += expand;
            colliderInstance.transform.localScale += expand;
        }

        // 前進
		float moveDelta = Time.deltaTime * speed;
		transform.Translate(0f, 0f, moveDelta);
        // Only forward translation is counted, so steering does not change when range is reached.
        moveDistance += moveDelta;
	}

    public override void AttackEntityJustEvade(BattleCharacterCore battleCharacter) {
        if(targetPoint) {
            Vector3 heading = (targetPoint.position - transform.position).normalized;
            // The just-evade counts only when the dot product of forward and the unit heading to
            // the target reaches the threshold.
            float dot = Vector3.Dot(transform.forward, heading);

            // 狙いがヤバイ
            if(dot >= 0.8509035f) {
                AttackEntityJustEvadeOnHit(battleCharacter);
            }
        }
    }

    protected override void InboundNotify() {
        // The target controller is warned only when the projectile is not ignored and is heading
        // within the same threshold.
        if(!ignored && targetController && targetPoint) {
            Vector3 heading = (targetPoint.position - transform.position).normalized;
            float dot = Vector3.Dot(transform.forward, heading);

            if(dot >= 0.8509035f) {
                targetController.ProjectileInbound(this);
            }
        }
    }

    /// <summary>
    /// 一定時間後にオブジェクトを破壊するための予約関数
    /// </summary>
    private void PrepareDestroy() {
        if(particleSystem) {
            // A second call while a destroy is pending does nothing, because destroyTime is
            // already set.
            if(destroyTime <= 0.0f) {
                renderer.enabled = false;
                collider.enabled = false;
                particleSystem.Stop();
                destroyTime = Time.time;
                // Waiting startLifetime lets particles already emitted finish. Without a particle
                // system, the object is destroyed at once.
                destroyDelay = particleSystem.startLifetime;
            }
        } else {
            DestroyProjectile();
        }
    }

    /// <summary>
    /// 魔法破壊時に呼ばれる
    /// </summary> 
    private void DestroyProjectile() {
        Destroy(gameObject);
    }

	// 当たり判定用コライダに触れたら呼ばれる
	// 他のオブジェクトと衝突したり・・
	protected override void OnTriggerEnter(Collider enteredCollider) {
        // A collider with the shared collider name whose parent has a MeleeAttack stops the
        // projectile before any hit is applied.
        if(enteredCollider.gameObject.name == COLLIDER_GAMEOBJECT_NAME) {
            MeleeAttack meleeAttack = enteredCollider.gameObject.transform.parent.gameObject.GetComponent<MeleeAttack>();
            if(meleeAttack) {
                if(_targetCharacter) {
                    PrepareDestroy();
                } else {
                    PrepareDestroy();       // 近接攻撃に弾かれる
                }
                return;
            }
        }

        // Only a just-evaded or invulnerable target lets the projectile carry on; every other result
        // ends it.
        BattleAttackResult result = AttackHit(enteredCollider);
        switch(result.hitResult) {
        case BattleAttackResult.JUSTEVADE:
        case BattleAttackResult.INVULNERABLE:
            break;
        default:
            PrepareDestroy();
            break;
        }
	}
}
