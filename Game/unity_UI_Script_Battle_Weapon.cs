/*
 * WeaponData holds a weapon's raw integer settings, and Weapon turns them into a live component.
 * CreateWeapon adds the subclass chosen by weaponType and calls SetData, which scales times and
 * ranges by 0.01 and builds one child template per fireProjectiles entry. FireWeapon picks shot
 * points from shotType, creates every template at every shot point, may add a passive effect to
 * the owner, records the shots in shotEntities and restarts the cooldown. CanFire combines that
 * cooldown with a squared-distance range window. Prevent destroys recorded shots that have not yet
 * activated.
 */
using UnityEngine;

public class WeaponData {
    public int weaponType;						// 武器種別
    public int chainId;							// 武器連携ＩＤ
    public int chainParentId;					// 連携先ｎ段目近接武器ＩＤ
    public int element;							// チャージ属性
    public int element2;						// ショット属性
    public int reloadTime;						// 攻撃インターバル: ms
    public int minRange;						// 攻撃最短範囲：cm
    public int maxRange;						// 攻撃最長範囲：cm
    public int shotType;						// 発射タイプ
    public int actionType;						// モーションタイプ
    public int motionSeed;						// モーションタイプのID
    public string characterIconPath;			// 武器キャラアイコン
    public string iconPath;						// 武器アイコン
    public int voiceType;						// ボイスID
    public AttackEntityData[] fireProjectiles;	// 擬似放射魔法配列
    public int passiveEffectInvokeRate;			// 追加効果発動率
    public PassiveEffectData passiveEffect;		// 追加効果
    public int useEnergy;						// 消費気力量
    public string cameraAnimationPath;			// 必殺技カメラアニメーション
    public int attackRange;						// 近接兵器の遠近タイプ
}

public class Weapon : MonoBehaviour {
    public int chainId;
    public int chainParentId;
    public int element;
    public int element2;

    /// <summary>
    /// リロード時間
    /// </summary>
	public float reloadTime;

	public float minRange;
	public float maxRange;
	public WeaponShotType shotType;

    private BattleCharacterCore _owner;
    public BattleCharacterCore owner { get { return _owner; } set { _owner = value; } }
    
    private WeaponSlot _weaponSlot;
    public WeaponSlot weaponSlot { get { return _weaponSlot; } }
    
    public WeaponActionType actionType;
    public float motionSeed;

    public string characterIconPath;
    public string iconPath;
    public int voiceType;
    public GameObject[] fireProjectiles;

    // 状態異常付与率
    public int passiveEffectInvokeRate = 0;
    // 付与状態異常
    private PassiveEffectData passiveEffect;

    /// <summary>
    /// Start sets this to -reloadTime, so a new weapon is ready as soon as Time.time is above 0.
    /// </summary>
    private float lastShotTime;

    /// <summary>
    /// スキル発動位置コンテナ 0-左胸，1-右胸
    /// </summary>
    private static readonly Vector3 skillTransformLeft = new Vector3(-1f, 1f, -5f);
    private static readonly Vector3 skillTransformRight = new Vector3(1f, 1f, -5f);

    public AttackEntity[] shotEntities;

    /// <summary>
    /// Fraction of the cooldown that has passed, clamped to 0..1. With reloadTime 2 and 0.5 s since
    /// the last shot, it reads 0.25.
    /// </summary>
    public float coolTimeRatio { get { return Mathf.Clamp01((Time.time - lastShotTime) / reloadTime); } }


	public static GameObject CreateWeapon(string weaponName, WeaponData weaponData, WeaponSlot slot, bool dualEnable) {
		GameObject go = new GameObject(weaponName);
		Weapon weapon = null;
        // An unknown type still returns the bare GameObject and only logs an error.
        switch((WeaponType)weaponData.weaponType) {
        case WeaponType.WEAPON:
            weapon = go.AddComponent<Weapon>();
            break;
        case WeaponType.WEAPON_CONSUME_ENERGY:
            weapon = go.AddComponent<WeaponConsumeEnergy>();
            break;
        case WeaponType.WEAPON_MELEE:
            weapon = go.AddComponent<WeaponMelee>();
            break;
        }
        if(weapon != null)
            weapon.SetData(weaponData, slot, dualEnable);
        else {
            Debug.LogError("[Weapon.CreateWeapon()] Unknown weapon type(" + weaponData.weaponType + ").");
        }

		return go;
	}

    protected virtual void SetData(WeaponData data, WeaponSlot slot, bool dualEnable) {
        chainId = data.chainId;
        chainParentId = data.chainParentId;
        element = data.element;
        Debug.Log("data.element2 : " + data.element2);
		element2 = data.element2;

			// 再発動までの硬直時間
		reloadTime = (float)data.reloadTime * 0.01f;
			// 攻撃可能距離  < 重要 >
		minRange = (float)data.minRange * 0.01f;
		// These bounds are stored unsquared; CanFire squares them. For example, minRange 1 and
		// maxRange 3 accept sqrRange 1 through 9.
		maxRange = (float)data.maxRange * 0.01f;
			// 発動タイプで仕様が異なる
		shotType = (WeaponShotType)data.shotType;

        // 支援は左右同時発動ができない（したら強過ぎるし、処理が被っちゃう）
        if(!dualEnable && shotType == WeaponShotType.SUPPORT_BOTH)
            shotType = WeaponShotType.SUPPORT_RANDOM;
			// モーションタイプ
		actionType = (WeaponActionType)data.actionType;
		// Stored one lower than the data value. SELF_WEAPON floors it to index
		// owner.weaponTransforms, so data 1 selects index 0.
		motionSeed = ((float)data.motionSeed) - 1;
			// UIアイコン
		characterIconPath = data.characterIconPath;
		iconPath = data.iconPath;
			// 発動時のボイス
		voiceType = data.voiceType;

		// 擬似的な放射魔法
		if(data.fireProjectiles != null) {
			// Each entry becomes a child of this weapon at local zero, and FireWeapon uses it as a
			// template.
			int fireProjectileCount = data.fireProjectiles.Length;
			fireProjectiles = new GameObject[fireProjectileCount];

			for(int i = 0; i < fireProjectileCount; i++) {
				fireProjectiles[i] = AttackEntity.CreateAttackEntity("fireProjectile" + i, data.fireProjectiles[i]);
				fireProjectiles[i].transform.parent = transform;
				fireProjectiles[i].transform.localPosition = Vector3.zero;
			}
		} else {
			// An empty array lets FireWeapon run without spawning anything.
			fireProjectiles = new GameObject[0];
		}

        // ステータス異常付与タイプ
        passiveEffectInvokeRate = data.passiveEffectInvokeRate;
        // The effect is kept only when the rate is positive; FireWeapon also requires a positive
        // rate before using it.
        if(data.passiveEffectInvokeRate > 0)
            passiveEffect = data.passiveEffect;


        _weaponSlot = slot;
    }

    protected virtual void Start() {
		ResetCooltime();
	}
	
	public virtual AttackEntity[] FireWeapon(Vector3 weaponTarget) {
        Transform[] shotPoints;
        GameObject weaponTargetObject = null;
        bool useCharacterRotation = false;

        // SUPPORT_BOTH is the only case that gives two shot points. Unlisted types give none, so
        // nothing is spawned.
        switch(shotType) {
        case WeaponShotType.SELF_WEAPON:
            shotPoints = new Transform[1] { owner.weaponTransforms[Mathf.FloorToInt(motionSeed)] };
            break;
        case WeaponShotType.SUPPORT_LEFTONLY:
            shotPoints = new Transform[1] { owner.skillTransforms[0] };
            break;
        case WeaponShotType.SUPPORT_RIGHTONLY:
            shotPoints = new Transform[1] { owner.skillTransforms[1] };
            break;
        case WeaponShotType.SUPPORT_BOTH:
            shotPoints = new Transform[2] { owner.skillTransforms[0], owner.skillTransforms[1] };
            break;
        case WeaponShotType.SUPPORT_RANDOM:
            shotPoints = new Transform[1] { owner.skillTransforms[Random.value < 0.5f ? 0 : 1] };
            break;
        case WeaponShotType.SELF:
            shotPoints = new Transform[1] { owner.hitTransform };
            useCharacterRotation = true;
            break;
        case WeaponShotType.TARGET:
            shotPoints = new Transform[1] { owner.targetEnemy.hitTransform };
            useCharacterRotation = true;
            break;
        case WeaponShotType.SELECTED_POINT:
            weaponTargetObject = new GameObject("weaponTarget");
			weaponTargetObject.transform.parent = CommonSys.GetSystem().transform;
			weaponTargetObject.transform.position = weaponTarget;
            shotPoints = new Transform[1] { weaponTargetObject.transform };
            useCharacterRotation = true;
            break;
        default:
            shotPoints = new Transform[0];
            break;
        }

        // Sized for every template at every shot point; 2 templates with SUPPORT_BOTH give 4
        // entities.
        AttackEntity[] attackEntities = new AttackEntity[fireProjectiles.Length * shotPoints.Length];
		int shotCount = 0;

		BattleScene battleScene = CommonSys.GetSystem() as BattleScene;
		// Falls back to the system object's transform when the system is not a BattleScene.
		Transform container = battleScene ? battleScene.attackEntityContainer : CommonSys.GetSystem().gameObject.transform;
		foreach(GameObject attack in fireProjectiles) {
			foreach(Transform shotPoint in shotPoints) {
                Quaternion shotRotation;
                if(useCharacterRotation) {
                    shotRotation = owner.transform.rotation;
                } else {
                    // For these shot types, each entity is aimed from its shot point toward
                    // weaponTarget.
                    shotRotation = Quaternion.LookRotation(weaponTarget - shotPoint.position);
                }

				// The template's local position and rotation are applied as offsets from the shot
				// point.
				GameObject mobj = CommonUtil.InstantiatePrefub(attack, "Projectile_Body", container, shotPoint.position + attack.transform.localPosition, shotRotation * attack.transform.localRotation);
				AttackEntity attackEntity = mobj.GetComponent<AttackEntity>();
				AttackEntity attackEntityPrefab = attack.GetComponent<AttackEntity>();
                attackEntity.passiveEffect = attackEntityPrefab.passiveEffect;

				mobj.gameObject.SetActive(true);
				attackEntity.SetOwner(owner, this, shotPoint);
				attackEntity.shootPoint = shotPoint;
                attackEntity.shootRotation = attack.transform.localRotation;
				attackEntity.targetCharacter = owner.targetEnemy;

                // Normal attacks are turned toward the target enemy's hit transform, replacing the
                // rotation chosen above.
                if(_weaponSlot == WeaponSlot.NORMAL_ATTACK)
                    attackEntity.transform.LookAt(owner.targetEnemy.hitTransform);

				attackEntities[shotCount] = attackEntity;
				shotCount ++;
			}
		}

        // The rate is a percentage: 30 gives a 30% chance against Random.value.
        if(passiveEffectInvokeRate > 0 && Random.value < passiveEffectInvokeRate * 0.01f) {
            // 状態異常
            _owner.AddPassiveEffect(passiveEffect);
        }

        // 発生魔法列挙
        int shotEntityCount = 0;
		// Earlier entries that have been destroyed test false and are dropped. shotEntities then
		// holds the surviving earlier shots followed by this fire's new ones.
		if(shotEntities !=null) {
			foreach(AttackEntity shootEntity in shotEntities) {
				if(shootEntity) shotEntityCount ++;
			}
		}

        AttackEntity[] shotMagicList = new AttackEntity[shotEntityCount + shotCount];
		int maxlistnum = 0;
		if(shotEntityCount > 0) {
			foreach(AttackEntity shootEntity in shotEntities) {
				if(shootEntity) {
					shotMagicList[maxlistnum] = shootEntity;
					maxlistnum ++;
				}
			}
		}
		foreach(AttackEntity shootEntity_ in attackEntities) {
			shotMagicList[maxlistnum] = shootEntity_;
			maxlistnum ++;
		}
		// 魔法リスト
		shotEntities = shotMagicList;


        // The temporary SELECTED_POINT target object is destroyed once spawning is done.
        if(weaponTargetObject)
            Destroy(weaponTargetObject);
        
        lastShotTime = Time.time;

		return attackEntities;
	}

    public virtual AttackEntity[] FireWeapon() {
        // Aims at the current target enemy's hit transform.
        return FireWeapon(_owner.targetEnemy.hitTransform.position);
    }

    /// <summary>
    /// 発動前の魔法を破棄する
    /// </summary>
    public void Prevent() {
        if(shotEntities != null) {
            foreach(AttackEntity shootEntity in shotEntities) {
                // Only entities that are not yet active are destroyed; entities already active
                // keep going.
                if(shootEntity && !shootEntity.AttackEntityActive()) {
                    Destroy(shootEntity.gameObject);
                }
            }
        }
    }

	/// <summary>
	/// 再チャージタイムをリセットする
	/// </summary>
	public void ResetCooltime() {
		lastShotTime = -reloadTime;
	}

	/// <summary>
	/// 武器を使用可能かどうか
	/// </summary>
	public virtual bool CanFire(bool ignoreRange) {
        // With ignoreRange true, a passed cooldown is enough. Otherwise, or if that test fails,
        // the other overload checks the cooldown and the current squared enemy distance.
        return (ignoreRange && lastShotTime + reloadTime < Time.time) || CanFire(ignoreRange, owner.sqrEnemyDistance);
	}

    public virtual bool CanFire(bool ignoreRange, float sqrRange) {
        // In this overload a NaN distance always fails, even when ignoreRange is true. The
        // cooldown test is strict, so a weapon fired at 10 with reloadTime 2 can fire only after
        // 12.
        return !float.IsNaN(sqrRange) && lastShotTime + reloadTime < Time.time && (ignoreRange || (sqrRange <= maxRange * maxRange && sqrRange >= minRange * minRange)) ? true : false;
    }
}
