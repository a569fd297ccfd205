/*
 * Builds and runs one battle fighter: a coroutine loads the chassis, model, accessories and voice,
 * then wires up its animator, stats and weapons. Each frame, Update waits until the character is
 * enabled and has a target, makes one init pass, and then calls BattleRun. BattleRun reads the
 * animator's current motion tag to reset per-motion latches, turn toward the target, open counter
 * windows, grant invulnerability and emit step effects. Every velocity source for the frame is
 * summed through SetVelocity, sent to the CharacterController in one Move, and then cleared.
 * ApplyDamage and ApplyJustEvade are the entry points for incoming attacks; they share the
 * knockback, combo, just-evade and shine state that BattleRun reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleCharacterCore : MonoBehaviour
{
    #region Define
    private const string CHARACTER_PREFAB_PATH = "Prefabs/Battle/CharacterBase/";
    private const string MODEL_PREFAB_PATH = "Prefabs/Character/";
    private const string WEAPON_PREFAB_PATH = "Prefabs/Weapons/";

    /// <summary>
    /// Multiplier on the animator's turnSpeed while pivoting, so a PIVOT turns twice as fast per
    /// second as the raw turn speed.
    /// </summary>
    private const float PIVOT_SPEED = 2f;
    /// <summary>
    /// Minimum seconds between two step-effect emissions, which caps emission at about 12.5 per
    /// second however many frames request one.
    /// </summary>
    private const float STEP_EFFECT_CREATE_INTERVAL = 0.08f;

    private const float JUSTEVADE_SHINE_DURATION = 1f;
    private const float JUSTEVADE_ADD_TIME = 5f;
    /// <summary>
    /// Damage multiplier indexed by the consecutive just-evade count: a count of 3 gives 1.15, and
    /// any count of 10 or more stays at the last entry, 3.
    /// </summary>
    private static readonly float[] JUST_EVADE_REVISE = new float[] { 1.0f, 1.05f, 1.1f, 1.15f, 1.2f, 1.3f, 1.5f, 1.7f, 2f, 2.4f, 3f };
    /// <summary>
    /// Radius of the sphere, around the hit transform, that is searched for attack colliders when a
    /// step begins.
    /// </summary>
    public const float JUSTEVADE_AREA_RADIUS = 4f;
    /// <summary>
    /// Seconds of invulnerability granted when a counter attack starts from a fresh state. If
    /// invulnerability is already running, one second is added instead.
    /// </summary>
    public const float COUNTER_INVULNERABLE_TIME = 1f;

    /// 0無 1火 2水 3風 4土
    private static readonly float[,] ELEMENT_MATRIX = new float[5, 5] {
                { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f },
                { 1.0f, 1.0f, 1.5f, 1.0f, 0.7f },
                { 1.0f, 0.7f, 1.0f, 1.5f, 1.0f },
                { 1.0f, 1.0f, 0.7f, 1.0f, 1.5f },
                { 1.0f, 1.5f, 1.0f, 0.7f, 1.0f } };

    public const float LIFE_DENGER_RATE = 0.25f;

    // 命中率：いかなるときでも上限、下限を持つ。
    private const float MAX_HIT_RATE = 0.95f;
    private const float MIN_HIT_RATE = 0.5f;

    // ダメージ率：命中、不命中、会心で上限、下限が異なる。
    private const float MAX_DAMAGE_RATE_NORMAL = 10f;
    private const float MAX_DAMAGE_RATE_CRITICAL = 20f;
    private const float MAX_DAMAGE_RATE_MISS = 1f;
    private const float MIN_DAMAGE_RATE_NORMAL = 0.1f;
    private const float MIN_DAMAGE_RATE_CRITICAL = 1f;
    private const float MIN_DAMAGE_RATE_MISS = 0.05f;

    // 最小ダメージ：必ずダメージが発生する。
    private const float MIN_DAMAGE = 1f;

    /// <summary>
    /// On a critical, the defender's defense is scaled by this before the attack/defense ratio is
    /// taken, so criticals meet 80% of the real defense.
    /// </summary>
    private const float DEFENSE_RATE_ON_CRITICAL = 0.8f;

    /// <summary>
    /// On a miss, the attacker's attack stat is halved before the ratio with defense is formed.
    /// </summary>
    private const float ATTACK_RATE_ON_MISS = 0.5f;

    private const int KNOCKBACK_STAGGER_COUNT = 4; // よろけが終わるまでのノックバックよろけ回数

    /// <summary>
    /// Each stagger lowers the stagger threshold by this amount, so with four steps the threshold
    /// runs 400, 300, 200, 100.
    /// </summary>
    private const int KNOCKBACK_STAGGER_VALUE = 100;

    /// <summary>
    /// Seconds without taking a hit after which knockback tolerance, stagger threshold and combo
    /// revise are restored in BattleRun.
    /// </summary>
    private const float KNOCKBACK_RESET_TIME = 2f;

    /// <summary>
    /// Initial backward push speed on a forced stagger.
    /// </summary>
    private const float FORCE_STAGGER_PUSH_STRENGTH = 17f;
    /// <summary>
    /// Units per second by which the forced-stagger push decays, so a push of 17 lasts about 17 /
    /// 40 = 0.425 s.
    /// </summary>
    private const float FORCE_STAGGER_PUSH_REDUCTION = 40f;

    /// <summary>
    /// Invulnerability window refreshed every frame while in DOWN or GET_UP, so it also outlasts
    /// those motions by this many seconds.
    /// </summary>
    private const float GETUP_INVULNERABLE_TIME = 1f;

    private const float HIT_EFFECT_CRASH_RATE = 1.2f;
    private const float CRITICAL_EFFECT_CRASH_RATE = 1.5f;

    private const int JUST_HIT_COUNT_SNEAK = 5;

    /// <summary>
    /// Latches the counter decision for one attack: UNDEFINED means not yet decided. Most motions
    /// other than ATTACK_BEGIN and ATTACK_STEPIN reset it to UNDEFINED.
    /// </summary>
    private enum COUNTER_ATTACK_STATE
    {
        UNDEFINED,
        NOT_COUNTER,
        COUNTER
    }

    /// <summary>
    /// Update runs INIT once to cache components, then stays in RUN.
    /// </summary>
    public enum MODE
    {
        INIT = 1,
        RUN,
    }

    /// <summary>
    /// Picks which tint BattleRun applies while Time.time is before shineTime.
    /// </summary>
    private enum SHINE_TYPE
    {
        INVULNERABLE,
        JUSTEVADE,
    }

    #endregion

    #region Static Members

    /// <summary>
    /// Shared by every character and created on the first CreateBattleCharacter call. Its group id
    /// of int.MaxValue makes a repeat application refresh the same effect instead of stacking.
    /// </summary>
    private static PassiveEffectData justEvadeBuff = null;

    /// <summary>
    /// Shared by all characters and overwritten by each CreateBattleCharacter call, so
    /// GetGameObject returns the chassis of the most recent creation.
    /// </summary>
    private static GameObject m_Chassis;

    #endregion

    #region External Members

    //==============================
    // Editor Parameter
    //==============================

    /// <summary>キャラクター属性</summary>
    public int element = 1;
    public int element2 = 1;

    /// <summary>移動の速さ(前後)</summary>
    public float moveSpeed = 15f;

    /// <summary>1フレームで回転できる角度(度数法)</summary>
    public float turnRadian = 0.3f;

    /// <summary>重力の強さ</summary>
    public float gravity = 0.08f;

    /// <summary>最大HP</summary>
    public float maxLife = 100f;

    /// <summary>最大MP</summary>
    public float maxEnergy = 100f;

    /// <summary>物理攻撃力</summary>
    public float attack = 100f;

    /// <summary>物理防御力</summary>
    public float defense = 100f;

    /// <summary>魔法攻撃力</summary>
    public float magicAttack = 100f;

    /// <summary>魔法防御力</summary>
    public float magicDefense = 100f;

    /// <summary>ダメージ加算</summary>
    public float damageAddition = 20;

    /// <summary>ダメージ軽減</summary>
    public float damageReduction = 5;

    /// <summary>怯み耐性</summary>
    public int knockbackTolerance = 400;

    /// <summary>攻撃の当たりやすさ</summary>
    public int hit = 100;

    /// <summary>攻撃の避けやすさ</summary>
    public int evade = 100;

    /// <summary>会心率</summary>
    public int criticalRate = 5;

    /// <summary>状態異常耐性</summary>
    public int badStatusResistance = 10;

    /// <summary>魅力</summary>
    public int charm = 100;

    /// <summary>
    /// Seconds after a step starts during which incoming hits count as just evades. SetParameter
    /// divides the configured value by 100.
    /// </summary>
    public float justEvadeDuration = 0.3f;

    /// <summary>
    /// Energy granted on each just evade. SetParameter also scales it by 0.01.
    /// </summary>
    public float justEvadeAddEnergy = 15f;

    public int attackLayer;

    public int defenseLayer;

    public bool immortal;

    /// <summary>
    /// When true, changes to currentEnergy are ignored, and hits neither reset the just-evade count
    /// nor shake the scene.
    /// </summary>
    public bool ignoreTakeHitPenalty;

    /// <summary>
    /// While true, BattleRun stops after moving the body, so no motion-tag handling, gravity or
    /// velocity is applied. TransitionToTargetBack sets it on the target during the dash.
    /// </summary>
    public bool isTargetLost;

    //- effect fields ----

    public GameObject justEvadeEffect;

    public GameObject counterAssaultEffect;

    public GameObject spectrumEffect;

    public GameObject stepEffect;

    public float buffEffectScale;

    //==============================
    // Effect Data
    //==============================

    /// <summary>バフ・デバフ状態一覧</summary>
    public BasePassiveEffect[] passiveEffects = new BasePassiveEffect[0];

    //==============================
    // External Reference
    //==============================

    /// <summary>スキル追加エフェクトのパーティクル保有オブジェクト一覧</summary>
    private Transform[] _skillTransforms;

    public Transform[] playerSkillTransforms;

    #endregion

    #region Internal Members

    protected CharacterController controller;

    private string _resourceName;
    private Transform[] _weaponTransforms;
    private Transform _hitTransform;
    private GameObject body;

    private float fallSpeed;
    /// <summary>
    /// Remaining knockback budget. Hits subtract knockbackStrength, a DOWN occurs when it reaches
    /// zero, and positive passive-effect tolerance is added on top.
    /// </summary>
    private float currentKnockbackTolerance;
    /// <summary>
    /// Stagger threshold: a hit staggers when the remaining tolerance is at or below this value. It
    /// starts at 400 and drops by 100 per stagger.
    /// </summary>
    private float staggerKnockback;
    /// <summary>
    /// Time of the last ApplyDamage call, used to restore knockback state after
    /// KNOCKBACK_RESET_TIME.
    /// </summary>
    private float takeHitTime;
    /// <summary>
    /// Damage is rejected as INVULNERABLE while Time.time is below this value.
    /// </summary>
    private float invulnerableTime;
    /// <summary>
    /// End time of the current tint. IsCounterAttackInvokable also reads it, so a just-evade shine
    /// doubles as the counter window.
    /// </summary>
    private float shineTime;
    /// <summary>
    /// Time of the last step-effect emission. During OTHER staging it is advanced by deltaTime,
    /// which pushes the next emission back.
    /// </summary>
    private float stepEffectCreateTime;
    private SHINE_TYPE shineType;
    private COUNTER_ATTACK_STATE counterAttackState;

    /// <summary>
    /// Per-motion latches. They make one-time actions (first turn, weapon prevention, step setup)
    /// run once on entering a motion and are cleared by the other motions.
    /// </summary>
    private bool attackBegin;
    private bool damageBegin;
    private bool weaponPrevent;
    private bool enemyStep;
    private bool stepInit;

    private bool _isPlayerCharacter;
    private CharacterAnimator _characterAnimator;
    private PainSys _battleScene;
    public SUPERSKILL_STAGING_STATE _superSkillStagingState;

    private float _currentLife;
    private float _currentEnergy;
    private Vector3 velocity;
    private BattleCharacterCore _targetEnemy;

    private PropertyResistanceData[] propertyResistanceList;

    private Weapon[] normalAttacks;
    private Weapon _firstSkill;
    private Weapon _secondSkill;
    private Weapon _thirdSkill;
    private Weapon _fourthSkill;
    private Weapon _superSkill;

    /// <summary>
    /// When false, justEvadeRevise returns 1 whatever the count.
    /// </summary>
    private bool _justEvadeReviseEnable;
    private int _justEvadeCount;

    private LifeGaugeBillboard _lifeGauge;

    private Renderer modelRenderer;
    /// <summary>
    /// Frame counter for the nine-frame invulnerability blink cycle.
    /// </summary>
    private int m_MaterialColorCount;

    private GameObject spectrumEffectRoot;
    private ParticleSystem spectrumEffectInstance;
    /// <summary>
    /// Pool of step particle systems, keyed by creation order. It exists only when stepEffect is
    /// set.
    /// </summary>
    private Dictionary<int, ParticleSystem> stepEffectInstances;

    private BattleCharacterParameter initParameter;
    private PainVoiceList _VoiceList;

    private float forceStaggerPushVelocity;
    private Vector3 forceStaggerPushDirection = Vector3.forward;
    /// <summary>
    /// Damage multiplier built up over a combo. Each hit multiplies it by the attack's
    /// comboDamageRevise, and it resets to 1 after two seconds without hits.
    /// </summary>
    private float comboRevise = 1f;

    /// <summary>
    /// Set only at the end of CreateBattleCharacter, so Update does nothing while assets are still
    /// loading.
    /// </summary>
    private bool m_Enabled;
    private MODE m_Mode = MODE.INIT;

    #endregion

    #region Public Members

    #region Property

    public Transform[] skillTransforms
    {
        get { return _skillTransforms; }
    }

    public string resourceName
    {
        get { return _resourceName; }
    }

    public Transform[] weaponTransforms
    {
        get { return _weaponTransforms; }
    }

    public Transform hitTransform
    {
        get { return _hitTransform; }
    }

    public bool isPlayerCharacter
    {
        get { return _isPlayerCharacter; }
    }

    public CharacterAnimator characterAnimator
    {
        get { return _characterAnimator; }
    }

    public PainSys battleScene
    {
        get { return _battleScene; }
        set { _battleScene = value; }
    }

    public SUPERSKILL_STAGING_STATE superSkillStagingState
    {
        get { return _superSkillStagingState; }
        // Assignments are dropped until BattleInit has cached the animator. After that, the value
        // is mirrored into the animator.
        set
        {
            if (_characterAnimator)
            {
                _superSkillStagingState = value;
                _characterAnimator.superSkillStagingState = value;
            }
        }
    }

    public float currentLife
    {
        get { return _currentLife; }
        // Clamps to [0, maxLife]; for example, with maxLife 100, setting 130 stores 100 and
        // setting -5 stores 0.
        set { _currentLife = (value > 0) ? (value < maxLife) ? value : maxLife : 0; }
    }

    public float currentEnergy
    {
        get { return _currentEnergy; }
        set
        {
            // Writes are ignored entirely while ignoreTakeHitPenalty is set, including the reset
            // to 0 in SetParameter. Otherwise the value is clamped to [0, maxEnergy].
            if (!ignoreTakeHitPenalty)
            {
                _currentEnergy = (value > 0) ? (value < maxEnergy) ? value : maxEnergy : 0;
            }
        }
    }

    public BattleCharacterCore targetEnemy
    {
        get { return _targetEnemy; }
        set { _targetEnemy = value; }
    }

    public Weapon shootWeapon
    {
        get { return _characterAnimator.shootWeapon; }
    }

    public bool justEvadeEnable
    {
        get
        {
            CharacterMotionTag aTag = _characterAnimator.currentMotionTag;
            // A just evade is possible only in STEP or SKILL_FOLLOW_THROUGH, and only until
            // justEvadeDuration seconds after the animator's stepTime.
            switch (aTag)
            {
                case CharacterMotionTag.STEP:
                case CharacterMotionTag.SKILL_FOLLOW_THROUGH:
                    return Time.time < (_characterAnimator.stepTime + justEvadeDuration);

                default:
                    return false;
            }
        }
    }

    public Weapon firstSkill
    {
        get { return _firstSkill; }
    }

    public Weapon secondSkill
    {
        get { return _secondSkill; }
    }

    public Weapon thirdSkill
    {
        get { return _thirdSkill; }
    }

    public Weapon fourthSkill
    {
        get { return _fourthSkill; }
    }

    public Weapon superSkill
    {
        get { return _superSkill; }
    }

    public bool justEvadeReviseEnable
    {
        set { _justEvadeReviseEnable = value; }
    }

    public int justEvadeCount
    {
        get { return _justEvadeCount; }
        set { _justEvadeCount = value; }
    }

    public float justEvadeRevise
    {
        get
        {
            // Count 0 gives 1.0 and count 4 gives 1.2; counts past the table end use the final
            // 3.0.
            if (!_justEvadeReviseEnable)
            {
                return 1;
            }
            int aCount = JUST_EVADE_REVISE.Length;
            return _justEvadeCount < aCount ? JUST_EVADE_REVISE[_justEvadeCount] : JUST_EVADE_REVISE[aCount - 1];
        }
    }

    public float sqrEnemyDistance
    {
        // NaN when there is no target, so any distance comparison against it is false.
        get { return targetEnemy ? (targetEnemy.transform.position - transform.position).sqrMagnitude : float.NaN; }
    }

    public Vector3 enemyDirection
    {
        get { return targetEnemy ? _targetEnemy.gameObject.transform.position - gameObject.transform.position : Vector3.zero; }
    }

    /// <summary>ノックバック中かどうか</summary>
    public bool isKnockback
    {
        get { return (_characterAnimator.currentMotionTag == CharacterMotionTag.DAMAGE); }
    }

    public LifeGaugeBillboard lifeGauge
    {
        get { return _lifeGauge; }
        // Reparents the gauge under the character, 2 units above its origin, and points the gauge
        // controller at this character. Null is stored without side effects.
        set
        {
            _lifeGauge = value;
            if (_lifeGauge)
            {
                _lifeGauge.transform.parent = gameObject.transform;
                _lifeGauge.transform.localPosition = new Vector3(0, 2, 0);
                _lifeGauge.gaugeController.target = this;
            }
        }
    }

    public PainVoiceList VoiceList
    {
        set
        {
            _VoiceList = value;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Coroutine that assembles a character step by step; every asset load is yielded before its
    /// object is instantiated. The chassis must carry BattleCharacterCore and CharacterAnimator,
    /// and the model must carry CharacterTransform and an Animator. The character is enabled only
    /// after every load has finished.
    /// </summary>
    public static System.Collections.IEnumerator CreateBattleCharacter(string name, System.Type useController,
                                         BattleCharacterParameter parameter, bool isPlayer,
                                         Transform trans, int characterLayer, int attackLayer, int defenseLayer,
                                         string[] visualName, string voiceName)
    {

        if (justEvadeBuff == null)
        {
            // カウンター時の緊急バフを作っておく。
            justEvadeBuff = new PassiveEffectData();
            justEvadeBuff.effectGroupId = int.MaxValue;
            justEvadeBuff.duration = 5 * 60;
            justEvadeBuff.visualEffect = "ef_c_just_evade_01_loop";
            justEvadeBuff.attack = 100;
            justEvadeBuff.defense = 100;
            justEvadeBuff.magicAttack = 100;
            justEvadeBuff.magicDefense = 100;
            justEvadeBuff.hit = 0;
            justEvadeBuff.evade = 0;
            justEvadeBuff.knockbackTolerance = 105;
            justEvadeBuff.criticalRate = 0;
            justEvadeBuff.badStatusResistance = 0;
        }

        // 本体の作成
        yield return CommonSys.GetSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetSystem(), CHARACTER_PREFAB_PATH + parameter.useChassisPath, null));
        // Instantiated under trans and remembered in the static m_Chassis; the model and voice
        // objects are parented to it.
        m_Chassis = CommonUtil.InstantiatePrefub( ( UnityEngine.Object )( CommonResources.GetObject() as GameObject ), name, trans);

        // モデルの作成
        yield return CommonSys.GetSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetSystem(), MODEL_PREFAB_PATH + parameter.useModelPath, null));
        GameObject model = CommonUtil.InstantiatePrefub( ( UnityEngine.Object )( CommonResources.GetObject() as GameObject ), "Model", ( m_Chassis != null ) ? m_Chassis.transform : null);
        // A missing model is replaced by a fixed fallback model path so that the rest of the setup
        // has something to bind to.
        if( model == null )
        {
            //モデルがなかった場合は仮のものを置いておく。
            yield return CommonSys.GetSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetSystem(), MODEL_PREFAB_PATH + "ch_erice_x01", null));
            model = CommonUtil.InstantiatePrefub( ( UnityEngine.Object )( CommonResources.GetObject() as GameObject ), "Model", m_Chassis.transform);
        }
        
        m_Chassis.layer = characterLayer;
        model.layer = characterLayer;

        BattleCharacterCore battleCharacter = m_Chassis.GetComponent<BattleCharacterCore>();
        CharacterAnimator characterAnimator = m_Chassis.GetComponent<CharacterAnimator>();
        CharacterTransform characterTransform = model.GetComponent<CharacterTransform>();

        characterAnimator.animator = model.GetComponent<Animator>();
        battleCharacter.modelRenderer = model.GetComponentInChildren<Renderer>();
        battleCharacter.attackLayer = attackLayer;
        battleCharacter.defenseLayer = defenseLayer;
        // Weapon and hit transforms must be set before SetSkillTransforms, which copies
        // hitTransform for non-players, and _isPlayerCharacter before SetParameter, whose
        // LoadSkill passes it to each created weapon.
        battleCharacter._weaponTransforms = characterTransform.weaponTransforms;
        battleCharacter._hitTransform = characterTransform.hitTransform;
        battleCharacter.body = model;
        battleCharacter._isPlayerCharacter = isPlayer;
        battleCharacter.SetSkillTransforms(isPlayer);
        battleCharacter.SetParameter(parameter);

        SetMaterialColor(model, Color.white);

        // The controller type is supplied by the caller and added at runtime. If it derives from
        // BaseBattleCharacterController it starts frozen.
        m_Chassis.AddComponent(useController);

        BaseBattleCharacterController ctrl = m_Chassis.GetComponent<BaseBattleCharacterController>();
        if (ctrl != null)
        {
            ctrl.freeze = true;
        }

        // アニメーションコントローラーの読み込み ( 構造体側に記載がある場合 )
        if (!string.IsNullOrEmpty(characterTransform.animControllerName))
        {
            // Cleared before the yielded load so that the model's built-in controller does not run
            // while the replacement is loading.
            characterAnimator.animator.runtimeAnimatorController = null;
            yield return CommonSys.GetSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetSystem(), "Animations/Controllers/" + characterTransform.animControllerName, null));
            characterAnimator.animator.runtimeAnimatorController = CommonResources.GetObject() as RuntimeAnimatorController;
        }
  
        //アクセサリの追加
        if (visualName != null)
        {
            for (int j = 0; j < visualName.Length; j++)
            {
                if (visualName[j] != null && visualName[j] != string.Empty)
                {
                    string[] locator = new string[2];
                    //モデル所属のアイテムはそのまま追加。
                    //pc系所属のアイテムはmodelに追加するようにする。
                    switch(j)
                    {
                        case 0: locator[0] = "AC_head"; break;
                        case 1: locator[0] = "AC_face"; break;
                        case 2: locator[0] = "AC_neck"; break;
                        case 3: locator[0] = "AC_back"; break;
                        case 4: locator[0] = "AC_hip"; break;
                        default: continue;
                    }

                    // Only locator[0] is ever filled, so this loop loads and attaches one copy per
                    // accessory.
                    for (int i = 0; i < locator.Length; i++)
                    {
                        if (locator[i] == null) { continue; }
                        GameObject objCenter = CommonUtil.SearchGroupChild(locator[i], model.transform, 0);

                        yield return CommonSys.GetSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetSystem(), "Prefabs/accessories/" + visualName[j], null));
                        GameObject visualModel = CommonUtil.InstantiatePrefub( ( UnityEngine.Object )( CommonResources.GetObject() as GameObject ), "Model", model.transform);

                        if (visualModel != null)
                        {
                            PainFollowTransform visualFollow = visualModel.GetComponent<PainFollowTransform>();
                            // When the bone exists and the accessory has a follow component, it is
                            // told to follow the bone at the model's scale; either way it is reset
                            // to the bone's or model's origin.
                            if (objCenter != null && visualFollow != null)
                            {
                                visualFollow.SetData(objCenter.transform, model.transform.localScale, 1.0f);
                            }
                            visualModel.transform.parent = (objCenter != null) ? objCenter.transform : model.transform;
                            visualModel.transform.localPosition = Vector3.zero;
                            visualModel.transform.localRotation = Quaternion.identity;
                            visualModel.transform.localScale = Vector3.one;
                        }
                    }
                }
            }
        }

        Debug.Log("ボイスファイル = " + voiceName);

        //ボイスの有効化
        if (voiceName != null)
        {
            //ボイスの取得
            yield return CommonSys.GetSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetSystem(), "Sounds/voice/" + voiceName + "/voiceList", null));
            GameObject voiceObj = CommonUtil.InstantiatePrefub( ( UnityEngine.Object )( CommonResources.GetObject() as GameObject ), voiceName, m_Chassis.transform);
            // A null result triggers exactly one reload attempt. If that also fails, the character
            // simply has no voice list.
            if (voiceObj == null)
            {
                //取得失敗したらもう一度読み込む。
                yield return CommonSys.GetSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetSystem(), "Sounds/voice/" + voiceName + "/voiceList", null));
                voiceObj = CommonUtil.InstantiatePrefub( ( UnityEngine.Object )( CommonResources.GetObject() as GameObject ), voiceName, m_Chassis.transform);
            }
            if (voiceObj != null)
            {
                battleCharacter.VoiceList = voiceObj.GetComponent<PainVoiceList>();
            }
        }

        debugLocatorCheck.AddComponrnt(model.transform);

        // Enabling last means Update still waits for targetEnemy before BattleInit runs.
        battleCharacter.m_Enabled = true;
        battleCharacter.isTargetLost = false;
    }
    /// <summary>
    /// Returns the most recently created chassis, shared across all instances.
    /// </summary>
    public static GameObject GetGameObject()
    {
        return m_Chassis;
    }

    /// <summary>
    /// Tints only the first renderer found under obj, setting every one of its materials to the
    /// given color.
    /// </summary>
    private static void SetMaterialColor( GameObject obj, Color color )
    {
        Renderer aRender = obj.GetComponentInChildren<Renderer>();
        if (aRender != null && aRender.materials != null)
        {
            foreach (Material aMat in aRender.materials)
            {
                aMat.color = color;
            }
        }
    }

    /// <summary>
    /// A no-op when no voice list was loaded. Volume comes from the global voice option at each
    /// call.
    /// </summary>
    public void VoicePlay(PainVoiceList.VOICE_TYPE type, int no = -1)
    {
        if (_VoiceList != null)
        {
            //設定のボイス音量を取得
            _VoiceList.Play( type, no, PainSys.GetOption().voiceVolume );
        }
    }

    public bool IsEnabled() { return m_Enabled; }
    public void SetDisable() { }

    #endregion

    #region MonoBehaviour

    void Start()
    {
    }

    void Update()
    {
        if (!m_Enabled)
        {
            return;
        }

        if(_targetEnemy == null)
        {
            // ターゲットが設定されたら起動する。
            return;
        }

        // INIT runs once on the first frame that has both the enabled flag and a target. Until
        // then, components such as the animator are not cached.
        switch (m_Mode)
        {
            case MODE.INIT:
                BattleInit();
                m_Mode = MODE.RUN;
                break;

            case MODE.RUN:
                BattleRun();
                break;
        }
    }
    
    /// <summary>
    /// Caches the controller and animator, which most other members use. It also creates the
    /// spectrum effect at the hit transform and the empty step-effect pool when those prefabs are
    /// assigned.
    /// </summary>
    private void BattleInit()
    {

        controller = GetComponent<CharacterController>();
        _characterAnimator = GetComponent<CharacterAnimator>();

        if (spectrumEffect)
        {
            spectrumEffectRoot = CommonUtil.InstantiatePrefub( ( UnityEngine.Object )( spectrumEffect ), "Spectrum", transform, hitTransform.position, Quaternion.identity);
            spectrumEffectInstance = spectrumEffectRoot.GetComponentInChildren<ParticleSystem>();
        }
        if (stepEffect)
        {
            stepEffectInstances = new Dictionary<int, ParticleSystem>();
        }

    }

    private void BattleRun()
    {
        // While a shine is active, the tint is recomputed every frame. Otherwise every material is
        // forced back to white each frame.
        if (Time.time < shineTime)
        {
            switch (shineType)
            {
                case SHINE_TYPE.INVULNERABLE:
                    SetInvulnerableColor();
                    break;
                case SHINE_TYPE.JUSTEVADE:
                    SetJustEvadeColor();
                    break;
                default:
                    break;
            }
        }
        else if(modelRenderer.materials != null)
        {
            foreach (Material aMat in modelRenderer.materials)
            {
                aMat.color = Color.white;
            }
        }

        if (body && controller)
        {
            // The animation's local body displacement is applied to the root in world space
            // through the controller, so it collides. The body is then zeroed so the offset is
            // applied once.
            controller.Move(transform.TransformDirection(body.transform.localPosition));
            body.transform.localPosition = Vector3.zero;
        }

        // スーパースキル選択出力中のみ、ステップエフェクトの流し込みを行えるようにする。
        if (_superSkillStagingState == SUPERSKILL_STAGING_STATE.OTHER)
        {
            stepEffectCreateTime += Time.deltaTime;
            return;
        }

        if (isTargetLost)
        {
            return;
        }

        switch (_characterAnimator.currentMotionTag)
        {
            #region IDLE/DEAD

            case CharacterMotionTag.IDLE:
            case CharacterMotionTag.DEAD:
                // Idle and dead clear every latch so that the next attack, step or skill starts
                // fresh.
                counterAttackState = COUNTER_ATTACK_STATE.UNDEFINED;
                attackBegin = false;
                damageBegin = false;
                weaponPrevent = false;
                stepInit = false;

                if (spectrumEffectInstance && spectrumEffectInstance.isPlaying)
                {
                    spectrumEffectInstance.Stop(true);
                }
                break;

            #endregion

            #region ATTACK_CREATE_PROJECTILE / ATTACK_FOLLOW_THROUGH

            case CharacterMotionTag.ATTACK_CREATE_PROJECTILE:
            case CharacterMotionTag.ATTACK_FOLLOW_THROUGH:
                attackBegin = false;
                damageBegin = false;
                weaponPrevent = false;
                stepInit = false;

                if (spectrumEffectInstance && spectrumEffectInstance.isPlaying)
                {
                    spectrumEffectInstance.Stop(true);
                }
                break;

            #endregion

            #region SKILL_BEGIN / SUPERSKILL_STAGING

            case CharacterMotionTag.SKILL_BEGIN:
            case CharacterMotionTag.SUPERSKILL_STAGING:
                // On entering a skill, normal attacks are cancelled once. The latch stops the call
                // from repeating every frame.
                if (!weaponPrevent)
                {
                    weaponPrevent = true;
                    PreventNormalAttacks();
                }

                counterAttackState = COUNTER_ATTACK_STATE.UNDEFINED;
                attackBegin = false;
                damageBegin = false;
                stepInit = false;

                if (spectrumEffectInstance && spectrumEffectInstance.isPlaying)
                {
                    spectrumEffectInstance.Stop(true);
                }

                RotateToEnemy();
                break;

            #endregion

            #region ATTACK_BEGIN

            case CharacterMotionTag.ATTACK_BEGIN:
                // The counter decision is made once per attack, on its first ATTACK_BEGIN frame,
                // and then stays latched as COUNTER or NOT_COUNTER.
                switch (counterAttackState)
                {
                    case COUNTER_ATTACK_STATE.UNDEFINED:
                        if (IsCounterAttackInvokable())
                        {
                            counterAttackState = COUNTER_ATTACK_STATE.COUNTER;

                            // 孤立した無敵時間の呼び出しを可能な限り回避。
                            if (Time.time < invulnerableTime)
                            {
                                invulnerableTime += 1;
                            }
                            else
                            {
                                invulnerableTime = Time.time + COUNTER_INVULNERABLE_TIME;
                            }

                            if (counterAssaultEffect)
                            {
                                GameObject aAssaultEffect = CommonUtil.InstantiatePrefub( ( UnityEngine.Object )( counterAssaultEffect ), "CounterEffect", transform, transform.position, transform.rotation);
                                // The effect is raised by the hit transform's world height and
                                // billboarded toward the scene camera.
                                aAssaultEffect.transform.position = new Vector3(aAssaultEffect.transform.position.x,
                                                                                aAssaultEffect.transform.position.y + hitTransform.position.y,
                                                                                aAssaultEffect.transform.position.z);
                                SimpleBillboard aBillboard = aAssaultEffect.AddComponent<SimpleBillboard>();
                                aBillboard.watchCamera = _battleScene.GetCameraTransform();
                            }

                            // 回避したら反撃してくれないとさみしいので。
                            BattleEvaluation.AddCounterInvokeCount(_isPlayerCharacter);
                        }
                        else
                        {
                            counterAttackState = COUNTER_ATTACK_STATE.NOT_COUNTER;
                        }
                        break;
                }

                // Turns toward the target on the first attack frame; afterwards, it keeps tracking
                // only while the target is not stepping.
                if (!attackBegin)
                {
                    attackBegin = true;
                    enemyStep = false;
                    RotateToEnemy();
                }
                else if (!enemyStep && _targetEnemy.characterAnimator.currentMotionTag != CharacterMotionTag.STEP)
                {
                    RotateToEnemy();
                }

                damageBegin = false;
                weaponPrevent = false;
                stepInit = false;

                if (spectrumEffectInstance && spectrumEffectInstance.isPlaying)
                {
                    spectrumEffectInstance.Stop(true);
                }
                break;

            #endregion

            #region DAMAGE

            case CharacterMotionTag.DAMAGE:
                // Entering damage cancels all weapons once per DAMAGE stretch.
                if (!damageBegin)
                {
                    damageBegin = true;
                    PreventAllWeapons();
                }

                counterAttackState = COUNTER_ATTACK_STATE.UNDEFINED;
                attackBegin = false;
                weaponPrevent = false;
                stepInit = false;

                if (spectrumEffectInstance && spectrumEffectInstance.isPlaying)
                {
                    spectrumEffectInstance.Stop(true);
                }

                // During a forced-stagger push, step effects trail the character.
                if (forceStaggerPushVelocity > 0.0f)
                {
                    CreateStepEffect();
                }
                break;

            #endregion

            #region PIVOT

            case CharacterMotionTag.PIVOT:

                counterAttackState = COUNTER_ATTACK_STATE.UNDEFINED;
                attackBegin = false;
                damageBegin = false;
                weaponPrevent = false;
                stepInit = false;

                if (spectrumEffectInstance && spectrumEffectInstance.isPlaying)
                {
                    spectrumEffectInstance.Stop(true);
                }

                Vector3 aPivotDirection = targetEnemy.transform.position - transform.position;
                aPivotDirection.y = 0;
                // The turn step is the animator's turnSpeed × 2 × deltaTime, in radians, ignoring
                // height.
                float aPivotSpeed = _characterAnimator.turnSpeed * PIVOT_SPEED * Time.deltaTime;

                Vector3 aPivotLegDirection = Vector3.RotateTowards(transform.forward, aPivotDirection, aPivotSpeed, 0);
                transform.rotation = Quaternion.LookRotation(aPivotLegDirection);

                // The body is turned the same step away from the target, starting from the already
                // updated forward, so the upper body roughly keeps last frame's facing while the
                // root turns.
                aPivotLegDirection = Vector3.RotateTowards(transform.forward, aPivotDirection, -aPivotSpeed, 0);
                body.transform.rotation = Quaternion.LookRotation(aPivotLegDirection);
                break;

            #endregion

            #region STEP

            case CharacterMotionTag.STEP:

                counterAttackState = COUNTER_ATTACK_STATE.UNDEFINED;
                attackBegin = false;
                damageBegin = false;
                weaponPrevent = false;

                // The 2D stepVector maps to local x/z. It is normalized, so a diagonal step moves
                // at the same moveSpeed as a straight one.
                Vector3 aStepVelocity = transform.TransformDirection(new Vector3(_characterAnimator.stepVector.x, 0f, _characterAnimator.stepVector.y)).normalized * moveSpeed;
                SetVelocity(new Vector3(aStepVelocity.x, 0, aStepVelocity.z));

                // Step setup runs once per step: spectrum orientation, the just-evade sweep and
                // camera side.
                if (!stepInit)
                {
                    stepInit = true;

                    if (spectrumEffectInstance && spectrumEffectInstance.isStopped)
                    {
                        // A positive x (right) step turns the spectrum 270°, a negative one 90°,
                        // and a pure forward or back step stops it.
                        if (_characterAnimator.stepVector.x > 0)
                        {
                            spectrumEffectRoot.transform.localRotation = Quaternion.AngleAxis(270,Vector3.up);
                            spectrumEffectInstance.Play(true);
                        }
                        else if (_characterAnimator.stepVector.x < 0)
                        {
                            spectrumEffectRoot.transform.localRotation = Quaternion.AngleAxis(90, Vector3.up);
                            spectrumEffectInstance.Play(true);
                        }
                        else
                        {
                            spectrumEffectInstance.Stop(true);
                        }
                    }

                    if (justEvadeDuration > 0)
                    {
                        // Colliders on the defense layer within 4 units of the hit transform are
                        // each sent AttackEntityJustEvade with this character, without requiring a
                        // receiver.
                        Collider[] aAttackColliders = Physics.OverlapSphere(_hitTransform.position, JUSTEVADE_AREA_RADIUS, 1 << defenseLayer);
                        foreach (Collider aCollider in aAttackColliders)
                        {
                            aCollider.SendMessageUpwards("AttackEntityJustEvade", this, SendMessageOptions.DontRequireReceiver);
                        }
                    }

                    if (_isPlayerCharacter)
                    {
                        _battleScene.SetStep(_characterAnimator.stepDirection);
                        // A player character's scene is assumed to be a BattleScene so that its
                        // camera can follow the step side.
                        BattleScene aScene = _battleScene as BattleScene;
                        aScene.playerCamera.SetSide(_characterAnimator.stepDirection);
                    }
                }

                CreateStepEffect();
                RotateToEnemy();
                break;

            #endregion

            #region STEP_FOLLOW_THROUGH

            case CharacterMotionTag.STEP_FOLLOW_THROUGH:

                counterAttackState = COUNTER_ATTACK_STATE.UNDEFINED;
                attackBegin = false;
                damageBegin = false;
                weaponPrevent = false;
                stepInit = false;

                RotateToEnemy();
                break;

            #endregion

            #region DOWN

            case CharacterMotionTag.DOWN:
                if (!damageBegin)
                {
                    damageBegin = true;
                    PreventAllWeapons();
                }

                counterAttackState = COUNTER_ATTACK_STATE.UNDEFINED;
                attackBegin = false;
                weaponPrevent = false;
                stepInit = false;

                if (spectrumEffectInstance && spectrumEffectInstance.isPlaying)
                {
                    spectrumEffectInstance.Stop(true);
                }

                // Refreshed every frame in DOWN, so invulnerability ends one second after leaving
                // the motion.
                invulnerableTime = Time.time + GETUP_INVULNERABLE_TIME;
                break;

            #endregion

            #region GET_UP

            case CharacterMotionTag.GET_UP:

                counterAttackState = COUNTER_ATTACK_STATE.UNDEFINED;
                attackBegin = false;
                damageBegin = false;
                weaponPrevent = false;
                stepInit = false;

                if (spectrumEffectInstance && spectrumEffectInstance.isPlaying)
                {
                    spectrumEffectInstance.Stop(true);
                }

                invulnerableTime = Time.time + GETUP_INVULNERABLE_TIME;
                // Getting up also starts the invulnerable blink for the same window.
                shineTime = invulnerableTime;
                shineType = SHINE_TYPE.INVULNERABLE;
                break;

            #endregion

            #region ATTACK_STEPIN

            case CharacterMotionTag.ATTACK_STEPIN:

                switch (counterAttackState)
                {
                    case COUNTER_ATTACK_STATE.UNDEFINED:
                        // Same test as IsCounterAttackInvokable: a just-evade shine still running.
                        if (Time.time < shineTime && shineType == SHINE_TYPE.JUSTEVADE)
                        {
                            counterAttackState = COUNTER_ATTACK_STATE.COUNTER;

                            // 孤立した無敵時間の呼び出しを可能な限り回避。
                            if (Time.time < invulnerableTime)
                            {
                                invulnerableTime += 1;
                            }
                            else
                            {
                                invulnerableTime = Time.time + COUNTER_INVULNERABLE_TIME;
                            }

                            if (counterAssaultEffect)
                            {
                                GameObject aAssaultEffect = CommonUtil.InstantiatePrefub( ( UnityEngine.Object )( counterAssaultEffect ), "CounterEffect", transform, transform.position, transform.rotation);
                                aAssaultEffect.transform.position = new Vector3(aAssaultEffect.transform.position.x,
                                                                                aAssaultEffect.transform.position.y + hitTransform.position.y,
                                                                                aAssaultEffect.transform.position.z);
                                SimpleBillboard aBillboard = aAssaultEffect.AddComponent<SimpleBillboard>();
                                aBillboard.watchCamera = _battleScene.GetCameraTransform();
                            }

                            // A counter step-in dashes forward at 2.5 × moveSpeed, repeated every
                            // frame while COUNTER is latched.
                            SetVelocity(transform.forward * moveSpeed * 2.5f);

                            // 回避したら反撃してくれないとさみしいので。
                            BattleEvaluation.AddCounterInvokeCount(_isPlayerCharacter);
                        }
                        else
                        {
                            counterAttackState = COUNTER_ATTACK_STATE.NOT_COUNTER;
                        }
                        break;

                    case COUNTER_ATTACK_STATE.COUNTER:
                        SetVelocity(transform.forward * moveSpeed * 2.5f);
                        break;
                }

                attackBegin = false;
                damageBegin = false;
                weaponPrevent = false;
                stepInit = false;

                if (spectrumEffectInstance && spectrumEffectInstance.isPlaying)
                {
                    spectrumEffectInstance.Stop(true);
                }

                CreateStepEffect();
                RotateToEnemy();
                break;

            #endregion

            #region Default

            default:
                counterAttackState = COUNTER_ATTACK_STATE.UNDEFINED;
                attackBegin = false;
                damageBegin = false;
                weaponPrevent = false;
                stepInit = false;

                if (spectrumEffectInstance && spectrumEffectInstance.isPlaying)
                {
                    spectrumEffectInstance.Stop(true);
                }

                RotateToEnemy();
                break;

            #endregion
        }

        // fallSpeed grows by gravity on each airborne frame and resets on landing; for example,
        // with gravity 0.08, ten airborne frames give a downward velocity of 0.8.
        if (controller.isGrounded)
        {
            fallSpeed = 0;
        }
        else
        {
            fallSpeed -= gravity;
            SetVelocity(new Vector3(0, fallSpeed, 0));
        }

        // 一定時間攻撃を受けていないとき、ノックバックが発生しにくく戻る。
        if (currentKnockbackTolerance > 0 && Time.time > takeHitTime + KNOCKBACK_RESET_TIME)
        {
            currentKnockbackTolerance = GetRevisedParameter().knockbackTolerance;
            staggerKnockback = KNOCKBACK_STAGGER_COUNT * KNOCKBACK_STAGGER_VALUE;
            comboRevise = 1.0f;
        }

        // The decaying stagger push is added last, so all of the frame's velocity contributions
        // are summed before the single Move.
        SetVelocity(forceStaggerPushDirection * forceStaggerPushVelocity);

        controller.Move(velocity * Time.deltaTime);

        // The character is never allowed below y = 0 after moving.
        if (controller.transform.position.y < 0f)
        {
            Transform aThisTransform = controller.transform;
            controller.transform.position = new Vector3(aThisTransform.position.x, 0f, aThisTransform.position.z);
        }

        // Cleared after each Move; SetVelocity calls in the next frame start from zero.
        velocity = Vector3.zero;

        forceStaggerPushVelocity -= FORCE_STAGGER_PUSH_REDUCTION * Time.deltaTime;
        if (forceStaggerPushVelocity < 0)
        {
            forceStaggerPushVelocity = 0;
        }
    }
    #endregion

    public bool IsCounterAttackInvokable()
    {
        // True only inside a just-evade shine, which ApplyJustEvade opens for one second.
        return Time.time < shineTime && shineType == SHINE_TYPE.JUSTEVADE;
    }

    #endregion

    #region Private Methods

    private void RotateToEnemy()
    {
        // Turns by at most turnRadian radians per call, ignoring height, and resets the body's
        // local rotation to undo any pivot twist.
        Vector3 aEnemyDirection = targetEnemy.transform.position - transform.position;
        aEnemyDirection.y = 0;
        aEnemyDirection = Vector3.RotateTowards(transform.forward, aEnemyDirection, turnRadian, 0);
        transform.rotation = Quaternion.LookRotation(aEnemyDirection);
        body.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Does nothing before SetParameter has created the normal-attack array.
    /// </summary>
    private void PreventNormalAttacks()
    {
        if (normalAttacks != null)
        {
            foreach (Weapon aWeapon in normalAttacks)
            {
                aWeapon.Prevent();
            }
        }
    }

    /// <summary>
    /// Cancels normal attacks and every loaded skill; empty skill slots are skipped.
    /// </summary>
    private void PreventAllWeapons()
    {
        PreventNormalAttacks();
        if (_firstSkill)
        {
            _firstSkill.Prevent();
        }
        if (_secondSkill)
        {
            _secondSkill.Prevent();
        }
        if (_thirdSkill)
        {
            _thirdSkill.Prevent();
        }
        if (_fourthSkill)
        {
            _fourthSkill.Prevent();
        }
        if (_superSkill)
        {
            _superSkill.Prevent();
        }
    }

    /// <summary>
    /// Throttled by STEP_EFFECT_CREATE_INTERVAL. The first stopped pooled effect is replayed at the
    /// character's pose; a new one is created under the system root and pooled only when every
    /// effect is still playing.
    /// </summary>
    private void CreateStepEffect()
    {
        float aTime = Time.time;
        if (stepEffect && aTime > (stepEffectCreateTime + STEP_EFFECT_CREATE_INTERVAL))
        {
            bool aCreated = false;
            foreach (ParticleSystem aStepEffect in stepEffectInstances.Values)
            {
                if (aStepEffect.isStopped)
                {
                    aStepEffect.gameObject.transform.position = transform.position;
                    aStepEffect.gameObject.transform.rotation = transform.rotation;
                    aStepEffect.Play(true);
                    aCreated = true;
                    break;
                }
            }

            if (!aCreated)
            {
                GameObject aStepEffectObj = CommonUtil.InstantiatePrefub( ( UnityEngine.Object )( stepEffect ), "StepEffect", CommonSys.GetSystem().transform, transform.position, transform.rotation);
                ParticleSystem aStepEffectInstance = aStepEffectObj.GetComponentInChildren<ParticleSystem>();
                // The key is the pool size at insertion, so keys run 0, 1, 2 in creation order.
                stepEffectInstances.Add(stepEffectInstances.Count, aStepEffectInstance);
            }

            stepEffectCreateTime = aTime;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// 魔力を加減算する
    /// </summary>
    /// <param name="useAmount">加減算する魔力の量</param>
    public void UseMagic(float useAmount)
    {
        // A negative amount adds energy. The setter clamps the result and ignores it under
        // ignoreTakeHitPenalty.
        currentEnergy -= useAmount;
    }

    /// <summary>
    /// バフ・デバフ状態を付与する
    /// </summary>
    /// <param name="addEffect">付与するバフ・デバフのデータ</param>
    public void AddPassiveEffect(PassiveEffectData addEffect)
    {
        // An effect with the same group id is refreshed in place rather than stacked. Its positive
        // knockback tolerance is still added to the current budget each time.
        foreach (BasePassiveEffect aEffect in passiveEffects)
        {
            if (aEffect.effectGroupId == addEffect.effectGroupId)
            {
                aEffect.SetData(this, addEffect);
                if (0 < aEffect.knockbackTolerance)
                {
                    currentKnockbackTolerance += aEffect.knockbackTolerance;
                }
                return;
            }
        }

        // A new group grows the array by one and adds a fresh BasePassiveEffect component for it.
        BasePassiveEffect[] aNextPassiveEffects = new BasePassiveEffect[passiveEffects.Length + 1];
        int aPassiveEffectIndex = 0;
        foreach (BasePassiveEffect aEffect in passiveEffects)
        {
            aNextPassiveEffects[aPassiveEffectIndex] = aEffect;
            aPassiveEffectIndex++;
        }
        aNextPassiveEffects[passiveEffects.Length] = gameObject.AddComponent<BasePassiveEffect>();
        aNextPassiveEffects[passiveEffects.Length].SetData(this, addEffect);
        if (0 < aNextPassiveEffects[passiveEffects.Length].knockbackTolerance)
        {
            // This can push the budget above the revised maximum; ApplyDamage clamps it back down
            // on the next hit.
            currentKnockbackTolerance += aNextPassiveEffects[passiveEffects.Length].knockbackTolerance;
        }
        passiveEffects = aNextPassiveEffects;
    }

    /// <summary>
    /// バフ・デバフ状態を適用済みのバトルキャラクタ・パラメータ管理クラスを取得する
    /// </summary>
    /// <returns>バフ・デバフ状態を適用済みのバトルキャラクタ・パラメータ管理クラス</returns>
    public BattleCharacterParameterRevise GetRevisedParameter()
    {
        // Starts from the character's own stats and folds in each active effect in array order,
        // each one receiving the previous result.
        BattleCharacterParameterRevise aParameter = new BattleCharacterParameterRevise();
        aParameter.SetParameter(this);
        foreach (BasePassiveEffect aEffect in passiveEffects)
        {
            if (aEffect.isActive)
            {
                aParameter = aEffect.ApplyParameterRevise(aParameter);
            }
        }
        return aParameter;
    }

    /// <summary>
    /// 自身以外から、自身に攻撃を試みる。
    /// </summary>
    /// <param name="hitObj">攻撃エンティティ</param>
    /// <returns>攻撃結果</returns>
    public BattleAttackResult ApplyDamage(AttackEntity hitObj)
    {
        // Checks run in order: dead, invulnerable, just evade, then hit and damage, knockback,
        // passive effects and bookkeeping. The first three return early without calling TakeHit.
        BattleAttackResult aResult = new BattleAttackResult();

        // 判定時にHPゼロであることを考慮。
        if (currentLife <= 0)
        {
            return aResult;
        }

        bool aInvulenrableCheck = false;

        // 特定条件時に無敵を軽く作る。
        switch (_characterAnimator.currentMotionTag)
        {
            // Super-skill staging and firing, and getting up, make the character invulnerable
            // regardless of invulnerableTime.
            case CharacterMotionTag.SUPERSKILL_STAGING:
            case CharacterMotionTag.SUPERSKILL_BEGIN:
            case CharacterMotionTag.SUPERSKILL_CREATE_PROJECTILE:
            case CharacterMotionTag.GET_UP:
            {
                aInvulenrableCheck = true;
                break;
            }

            default:
            {
                aInvulenrableCheck = (Time.time < invulnerableTime);
                break;
            }
        }

        if (aInvulenrableCheck)
        {
            aResult.hitResult = BattleAttackResult.INVULNERABLE;
            return aResult;
        }

        if (justEvadeEnable)
        {
            aResult.hitResult = BattleAttackResult.JUSTEVADE;
            return aResult;
        }

        BattleCharacterParameterRevise aRevisedParameter = GetRevisedParameter();

        // ダメージが発生しうる攻撃
        if (hitObj.rawDamage > 0)
        {
            // criticalRate is a percentage, so 5 gives a 5% chance.
            bool aCritical = (0.01f * hitObj.criticalRate > Random.value);

            // 判定：命中 / 必中 / ダウン被ダメージ / 会心は強制で当たる / それ以外は命中判定
            bool aIsHit = aCritical || hitObj.accuracy == 0 ||
                          Random.value < Mathf.Clamp(hitObj.accuracy + (hitObj.hit - aRevisedParameter.evade) * 0.5f, MIN_HIT_RATE, MAX_HIT_RATE) ||
                          (_characterAnimator.currentMotionTag == CharacterMotionTag.DOWN);

            // ダメージ計算中に使う変数
            float aDamageRate = 1f;

            if (aIsHit)
            {
                if (aCritical)
                {
                    aResult.hitResult = BattleAttackResult.CRITICAL;
                    // Criticals skip damageReduction and use defense × 0.8. For example, attack
                    // 100 against defense 100 gives a ratio of 1.25, squared to 1.5625, within the
                    // [1, 20] range.
                    aResult.damage = hitObj.damage;
                    if (aResult.damage > MIN_DAMAGE)
                    {
                        if (hitObj.attackAttribute == AttackAttribute.PHYSICAL)
                        {
                            aDamageRate = hitObj.attack / (aRevisedParameter.defense * DEFENSE_RATE_ON_CRITICAL);
                        }
                        else
                        {
                            aDamageRate = hitObj.magicAttack / (aRevisedParameter.magicDefense * DEFENSE_RATE_ON_CRITICAL);
                        }
                        aDamageRate = Mathf.Clamp(aDamageRate * aDamageRate, MIN_DAMAGE_RATE_CRITICAL, MAX_DAMAGE_RATE_CRITICAL);
                        aResult.damage *= aDamageRate;
                    }
                }
                else
                {
                    aResult.hitResult = BattleAttackResult.HIT;
                    // A normal hit subtracts damageReduction, then scales by the squared
                    // attack/defense ratio. For example, 50 − 5 = 45, and attack 120 against
                    // defense 100 gives 1.44, so the damage is 64.8.
                    aResult.damage = hitObj.damage - damageReduction;
                    if (aResult.damage > MIN_DAMAGE)
                    {
                        if (hitObj.attackAttribute == AttackAttribute.PHYSICAL)
                        {
                            aDamageRate = hitObj.attack / (aRevisedParameter.defense);
                        }
                        else
                        {
                            aDamageRate = hitObj.magicAttack / (aRevisedParameter.magicDefense);
                        }
                        aDamageRate = Mathf.Clamp(aDamageRate * aDamageRate, MIN_DAMAGE_RATE_NORMAL, MAX_DAMAGE_RATE_NORMAL);
                        aResult.damage *= aDamageRate;
                    }
                }
            }
            else
            {
                aResult.hitResult = BattleAttackResult.MISS;
                // A miss halves the attack before the ratio, and its multiplier is capped at 1, so
                // a miss never deals more than damage minus reduction.
                aResult.damage = hitObj.damage - damageReduction;
                if (aResult.damage > MIN_DAMAGE)
                {
                    if (hitObj.attackAttribute == AttackAttribute.PHYSICAL)
                    {
                        aDamageRate = hitObj.attack * ATTACK_RATE_ON_MISS / (aRevisedParameter.defense);
                    }
                    else
                    {
                        aDamageRate = hitObj.magicAttack * ATTACK_RATE_ON_MISS / (aRevisedParameter.magicDefense);
                    }
                    aDamageRate = Mathf.Clamp(aDamageRate * aDamageRate, MIN_DAMAGE_RATE_MISS, MAX_DAMAGE_RATE_MISS);
                    aResult.damage *= aDamageRate;
                }
            }

            // 命中判定後のダメージ軽減
            if (aResult.damage < MIN_DAMAGE)
            {
                aResult.damage = MIN_DAMAGE;
            }
            else
            {
                float aAddDamage = 0f;
                float aRate = 1f;
                GetElementBonus(hitObj.element, hitObj.element2, aResult.damage, out aAddDamage, out aRate);
                // The spread is ±10%, multiplied by the defender's combo revise and the attacker's
                // just-evade revise.
                float aRandom = comboRevise * hitObj.owner.justEvadeRevise * (0.9f + Random.value * 0.2f);
                aResult.damage *= aRate * aRandom;
                aResult.damage += (aAddDamage * aRandom);
                {
                    //耐性
                    if (initParameter.propertyResistanceList != null && 0 < (initParameter.propertyResistanceList.Length))
                    {
                        for (int i = 0; i < initParameter.propertyResistanceList.Length; i++)
                        {
                            PropertyResistanceData aData = initParameter.propertyResistanceList[i];
                            if (hitObj.element == aData.element)
                            {
                                // Each resistance entry matching the attack element scales damage
                                // by rate percent, so a rate of 50 halves it; several matching
                                // entries compound.
                                aResult.damage *= (aData.rate * 0.01f);
                            }
                        }
                    }
                }
            }

            if (!immortal) {
                // 必ずHP1以上になる
                if (aResult.hitResult == BattleAttackResult.MISS && aResult.damage > currentLife - MIN_DAMAGE)
                {
                    aResult.damage = currentLife - MIN_DAMAGE;
                }

                currentLife -= aResult.damage;

                BattleEvaluation.AddAttackDealDamage(hitObj.owner.isPlayerCharacter, hitObj.ownerWeapon.weaponSlot, aResult.damage);
            }

            if (!ignoreTakeHitPenalty)
            {
                // ジャストガードコンボのリセット
                _justEvadeCount = 0;
            }
        }

        // 生存時、ノックバックの有無
        if (currentLife > 0)
        {
            // Misses and hits on a downed defender cause no knockback. For example, tolerance 400
            // with threshold 400 and strength 50 staggers at 350 (the threshold drops to 300),
            // staggers at 300 (threshold 200), then does not stagger at 250.
            if (aResult.hitResult != BattleAttackResult.MISS && _characterAnimator.currentMotionTag != CharacterMotionTag.DOWN)
            {
                // 最大値はノックバックするごとに減らすので、最大値が変わる可能性のある今回の処理開始時に、念のためベースの値でクランプしておく。
                // ちなみに、バフ・デバフの状態異常の付与によって最大値が変わる可能性をゼロにしてはいけない。
                BattleCharacterParameterRevise aRevise = GetRevisedParameter();
                if (currentKnockbackTolerance > aRevise.knockbackTolerance)
                {
                    currentKnockbackTolerance = aRevise.knockbackTolerance;
                }

                currentKnockbackTolerance -= hitObj.knockbackStrength;
                if (currentKnockbackTolerance <= 0)
                {
                    aResult.knockbackResult = BattleAttackResult.DOWN;
                    // A DOWN restores the full tolerance and threshold, so the next knockback
                    // cycle starts fresh.
                    currentKnockbackTolerance = aRevise.knockbackTolerance;
                    staggerKnockback = KNOCKBACK_STAGGER_COUNT * KNOCKBACK_STAGGER_VALUE;
                }
                else if (hitObj.forceStagger)
                {
                    aResult.knockbackResult = BattleAttackResult.STAGGER;
                    forceStaggerPushVelocity = FORCE_STAGGER_PUSH_STRENGTH;
                    // The push is directed behind the defender's current facing and decays in
                    // BattleRun.
                    forceStaggerPushDirection = -transform.forward;
                }
                else if (currentKnockbackTolerance <= staggerKnockback)
                {
                    aResult.knockbackResult = BattleAttackResult.STAGGER;
                    staggerKnockback -= KNOCKBACK_STAGGER_VALUE;
                }
            }

            // The chance is (invoke rate − base badStatusResistance)%, so 30 against 10 gives 20%.
            // A result of zero or less never applies the effect.
            if (hitObj.passiveEffectInvokeRate > 0 && (hitObj.passiveEffectInvokeRate - badStatusResistance) * 0.01f > Random.value)
            {
                AddPassiveEffect(hitObj.passiveEffect);
            }

            if (!ignoreTakeHitPenalty)
            {
                _battleScene.Shake(this);
            }
        }
        else
        {
            aResult.knockbackResult = BattleAttackResult.DEAD;
            BattleEvaluation.SetFinishWeapon(hitObj.owner.isPlayerCharacter, hitObj.ownerWeapon.weaponSlot);
        }

        // 部分的なデータ更新
        takeHitTime = Time.time;
        // Recorded even for misses and lethal hits, so every connecting hit restarts the
        // two-second reset timer and builds up the combo multiplier.
        comboRevise *= hitObj.comboDamageRevise;
        currentEnergy += hitObj.energyAddVictim;
        // The attacker gains energy only on HIT or CRITICAL, while the victim's gain applies on
        // every call that passes the early checks.
        switch (aResult.hitResult)
        {
            case BattleAttackResult.HIT:
            case BattleAttackResult.CRITICAL:
                hitObj.owner.currentEnergy += hitObj.energyAddAggressor;
                break;
        }

        _characterAnimator.TakeHit(aResult);
        BattleEvaluation.AddAttackHitCount(hitObj.owner.isPlayerCharacter, hitObj.ownerWeapon.weaponSlot);
        return aResult;
    }
    private void GetElementBonus(int iElement, int iElement2, float iDamage, out float oAddDamage, out float oRate)
    {
        Debug.Log("iElement : "+ iElement);
        Debug.Log("iElement2 : "+ iElement2);
        oAddDamage = 0;
        oRate = 1;

        // A secondary element of 0 or 1 adds nothing. Any other value adds half the damage times
        // the matrix entry; for example, damage 40 with an entry of 1.5 adds 30.
        if (iElement2 != 0 && iElement2 != 1)
        {
            float aType = iDamage / 2;
            float aTemp = PainSys.g_ElementMatrix[iElement2 - 1, element - 1];
            oAddDamage = aType * aTemp;
        }
        // Element ids are used 1-based as matrix indices. The row is the attack's element and the
        // column is this character's element.
        oRate *= PainSys.g_ElementMatrix[iElement - 1, element - 1];
    }
    /// <summary>
    /// ジャストイベーションを被攻撃側に影響させるための設定を行う
    /// </summary>
    /// <param name="evadeObj">攻撃エンティティ</param>
    public void ApplyJustEvade(AttackEntity evadeObj)
    {
        // ジャス回の加算
        currentEnergy += justEvadeAddEnergy;

        // The incremented count feeds justEvadeRevise for this character's later attacks, and the
        // shine opens the counter window for one second.
        _justEvadeCount++;
        shineTime = Time.time + JUSTEVADE_SHINE_DURATION;
        shineType = SHINE_TYPE.JUSTEVADE;

        BattleEvaluation.AddJustEvadeCount(_isPlayerCharacter);

        if (justEvadeEffect)
        {

            // The effect spawns midway between the defender's hit transform and the attack entity,
            // using the attack's rotation.
            Vector3 aInvokePosition = Vector3.Lerp(hitTransform.position, evadeObj.gameObject.transform.position, 0.5f);
            CommonUtil.InstantiatePrefub( ( UnityEngine.Object )( justEvadeEffect ), "JustevadeEffect", CommonSys.GetSystem().transform, aInvokePosition, evadeObj.gameObject.transform.rotation);
        }

        // Only player characters get the shared just-evade buff. Because its group id is fixed,
        // repeated evades refresh it rather than stacking.
        if (_isPlayerCharacter)
        {
            // ステップ回避時にバフが無いとき、緊急処置を行う
            AddPassiveEffect(justEvadeBuff);
        }

        // An IRONMAN passive effect starts the back-attack transition on any just evade.
        foreach (BasePassiveEffect aEPassiveEffect in passiveEffects)
        {
            if (aEPassiveEffect.effetType == (int)EffectType.IRONMAN)
            {
                StartCoroutine(TransitionToTargetBack());
                break;
            }
        }

        if (CheckJustEvadeTakeBack())
        {
            StartCoroutine(TransitionToTargetBack());
        }
    }

    public bool CheckJustEvadeTakeBack()
    {
        // True whenever the count is a multiple of five, including zero. After ApplyJustEvade's
        // increment, that means the 5th, 10th and later evades.
        return _justEvadeCount % JUST_HIT_COUNT_SNEAK == 0;
    }

    #endregion

    #region Motion-related Methods

    private void SetSkillTransforms(bool isPlayer)
    {
        // Non-players use the hit transform for both skill slots, so it must be set before this
        // call.
        _skillTransforms = isPlayer ? playerSkillTransforms : new Transform[] { hitTransform, hitTransform };
    }

    protected void SetParameter(BattleCharacterParameter parameter)
    {
        element = parameter.element;
        Debug.Log("parameter.element2 : " + parameter.element2);
        element2 = parameter.element2;
        // Configured speeds, turn, gravity, just-evade duration and energy are scaled by 0.01; for
        // example, a moveSpeed of 1500 becomes 15 and a turnRadian of 30 becomes 0.3 rad per
        // frame.
        moveSpeed = parameter.moveSpeed * 0.01f;
        turnRadian = parameter.turnRadian * 0.01f;
        gravity = parameter.gravity * 0.01f;
        maxLife = parameter.maxLife;
        maxEnergy = parameter.maxEnergy;
        attack = parameter.attack;
        defense = parameter.defense;
        hit = parameter.hit;
        evade = parameter.evade;
        magicAttack = parameter.magicAttack;
        magicDefense = parameter.magicDefense;
        knockbackTolerance = parameter.knockbackTolerance;
        criticalRate = parameter.criticalRate;
        badStatusResistance = parameter.badStatusResistance;
        charm = parameter.charm;
        _resourceName = parameter.useModelPath;
        damageAddition = parameter.damageAddition;
        damageReduction = parameter.damageReduction;
        justEvadeDuration = parameter.justEvadeDuration * 0.01f;
        justEvadeAddEnergy = parameter.justEvadeAddEnergy * 0.01f;
        // Assigned after maxLife so that the clamp in the setter uses the new maximum.
        currentLife = parameter.maxLife;
        currentEnergy = 0;
        currentKnockbackTolerance = parameter.knockbackTolerance;
        staggerKnockback = KNOCKBACK_STAGGER_COUNT * KNOCKBACK_STAGGER_VALUE;

        // Normal attacks must be a non-null array in the parameter. Skill slots with null data
        // stay empty.
        int aAttackCount = parameter.normalAttacks.Length;
        normalAttacks = new Weapon[aAttackCount];
        for (int j = 0; j < aAttackCount; j++)
        {
            LoadSkill(parameter.normalAttacks[j], out normalAttacks[j], WeaponSlot.NORMAL_ATTACK);
        }
        LoadSkill(parameter.firstSkill, out _firstSkill, WeaponSlot.FIRST_SKILL);
        LoadSkill(parameter.secondSkill, out _secondSkill, WeaponSlot.SECOND_SKILL);
        LoadSkill(parameter.thirdSkill, out _thirdSkill, WeaponSlot.THIRD_SKILL);
        LoadSkill(parameter.fourthSkill, out _fourthSkill, WeaponSlot.FOURTH_SKILL);
        LoadSkill(parameter.superSkill, out _superSkill, WeaponSlot.SUPER_SKILL);

        // Kept for the resistance list in ApplyDamage and the starting effects in ResetState.
        initParameter = parameter;
    }


    /// <summary>
    /// 指定された距離で使用可能な通常攻撃を取得する
    /// </summary>
    /// <param name="ignoreRange">チェインの攻撃可能距離を無視するか</param>
    /// <param name="sqrRange">指定された距離の二乗</param>
    /// <returns>使用可能な通常攻撃(使用可能なものが見つからなかった場合はnull)</returns>
    public Weapon GetNormalAttackFromRange(bool ignoreRange, float sqrRange)
    {
        // The first weapon in array order that is a chain root (parent id 0) and can fire at the
        // given squared range wins, so array order is priority order.
        int aNormalAttackCount = normalAttacks.Length;
        for (int j = 0; j < aNormalAttackCount; j++)
        {
            Weapon aAttack = normalAttacks[j];
            if (aAttack.chainParentId == 0 && aAttack.CanFire(ignoreRange, sqrRange))
            {
                return aAttack;
            }
        }
        return null;
    }

    /// <summary>
    /// 指定されたチェイン親IDを持つ通常攻撃を取得する
    /// </summary>
    /// <param name="ignoreRange">チェインの攻撃可能距離を無視するか</param>
    /// <param name="useWeaponId">指定されたチェイン親ID</param>
    /// <returns>使用可能な通常攻撃(使用可能なものが見つからなかった場合はnull)</returns>
    public Weapon GetNormalAttackFromChainId(bool ignoreRange, int useWeaponId)
    {
        // Finds a follow-up whose chain parent matches the given id, again first in array order
        // wins.
        int aNormalAttackCount = normalAttacks.Length;
        for (int j = 0; j < aNormalAttackCount; j++)
        {
            Weapon aAttack = normalAttacks[j];
            if (aAttack.chainParentId == useWeaponId && aAttack.CanFire(ignoreRange))
            {
                return aAttack;
            }
        }
        return null;
    }

    /// <summary>
    /// Additive: several calls in one frame sum, and BattleRun applies the total once and then
    /// clears it.
    /// </summary>
    public void SetVelocity(Vector3 velocity)
    {
        this.velocity += velocity;
    }

    #endregion

    #region Private Methods

    private void LoadSkill(WeaponData weaponData, out Weapon destination, WeaponSlot slot)
    {
        if (weaponData != null)
        {
            // The weapon is created with this character's player flag, owned by this character and
            // parented at its origin.
            GameObject aGameObject = Weapon.CreateWeapon("Weapon", weaponData, slot, _isPlayerCharacter);
            Weapon aWeapon = aGameObject.GetComponent<Weapon>();
            aWeapon.owner = this;
            aGameObject.transform.parent = transform;
            aGameObject.transform.localPosition = Vector3.zero;
            destination = aWeapon;
        }
        else
        {
            destination = null;
        }
    }

    public void SetInvulnerableColor()
    {
        // A nine-call cycle: phases 0–6 tint from bright to faint and phases 7–8 show white. Phase
        // 0 gives level 7 and red 3.5; phase 6 gives level 1 and red about 1.36.
        m_MaterialColorCount++;
        int aInvulnerableFrame = m_MaterialColorCount % 9;
        if (aInvulnerableFrame < 7)
        {
            int aEffectLevel = 7 - aInvulnerableFrame;
            float aValueR = 1.0f + (aEffectLevel / 7.0f) * 2.5f; // 1.0 - 3.5
            float aValueG = 1.0f + (aEffectLevel / 7.0f) * 1.25f; // 1.0 - 2.25
            float aValueB = 1.0f + (aEffectLevel / 7.0f) * HIT_EFFECT_CRASH_RATE; // 1.0 - 2.2

            if (modelRenderer.materials != null)
            {
                foreach (Material aMat in modelRenderer.materials)
                {
                    aMat.color = new Color(aValueR, aValueG, aValueB);
                }
            }
        }
        else if (modelRenderer.materials != null)
        {
            foreach (Material aMat in modelRenderer.materials)
            {
                aMat.color = Color.white;
            }
        }
    }

    private void SetJustEvadeColor()
    {
        // The rate falls from 1 to 0 over the shine; with 0.5 s left, the color is (4.5, 4.1,
        // 2.75).
        float aNowRate = (shineTime - Time.time) / JUSTEVADE_SHINE_DURATION;
        float aValueR = 1.0f + aNowRate * 7.0f; // 1.0 - 8.0
        float aValueG = 1.0f + aNowRate * 6.2f; // 1.0 - 7.2
        float aValueB = 1.0f + aNowRate * 3.5f; // 1.0 - 4.5

        if (modelRenderer.materials != null)
        {
            foreach (Material aMat in modelRenderer.materials)
            {
                aMat.color = new Color(aValueR, aValueG, aValueB);
            }
        }
    }

    public void ResetState()
    {
        // Cancels every weapon and resets its cooldown, deactivates all passive effects while
        // keeping their components, then re-adds the starting effects, which reuse those
        // components by group id.
        if (normalAttacks != null)
        {
            foreach (Weapon aWeapon in normalAttacks)
            {
                aWeapon.Prevent();
                aWeapon.ResetCooltime();
            }
        }
        if (_firstSkill)
        {
            _firstSkill.Prevent();
            _firstSkill.ResetCooltime();
        }
        if (_secondSkill)
        {
            _secondSkill.Prevent();
            _secondSkill.ResetCooltime();
        }
        if (_thirdSkill)
        {
            _thirdSkill.Prevent();
            _thirdSkill.ResetCooltime();
        }
        if (_fourthSkill)
        {
            _fourthSkill.Prevent();
            _fourthSkill.ResetCooltime();
        }
        if (_superSkill)
        {
            _superSkill.Prevent();
            _superSkill.ResetCooltime();
        }

        foreach (BasePassiveEffect aPassiveEffect in passiveEffects)
        {
            aPassiveEffect.Deactivate();
        }
        if (initParameter.startPassiveEffects != null)
        {
            int aLength = initParameter.startPassiveEffects.Length;
            for (int i = 0; i < aLength; i++)
            {
                AddPassiveEffect(initParameter.startPassiveEffects[i]);
            }
        }
    }

    //バックアタック
    private IEnumerator TransitionToTargetBack()
    {
        // Source and target positions are captured once at the start, so the dash aims at where
        // the target stood then.
        Vector3 aSource = transform.position;
        Vector3 aTarget = _targetEnemy.transform.position;
        BattleScene aScene = _battleScene as BattleScene;
        aScene.playerCamera.SetMotionBlur(true);

        // The target stops acting while the dash runs, because BattleRun returns early when
        // isTargetLost is set.
        _targetEnemy.isTargetLost = true;

        invulnerableTime = Time.time + MAX_DAMAGE_RATE_NORMAL;
        
        float aRate = 0f;
        // The rate rises by 0.075 per frame up to 1.2, about 16 frames. Below 1, the position is
        // interpolated from the start point toward the captured target position.
        while (aRate < HIT_EFFECT_CRASH_RATE)
        {
            aRate += 0.075f;
            if (aRate < 1f)
            {
                transform.position = Vector3.Lerp(aSource, aTarget, aRate);
            }
            else
            {
                Vector3 aVal = Vector3.Lerp(aSource, aTarget, 0.2f).normalized;
                aVal *= (1 - aRate);
                transform.position = aVal + aTarget;
            }

            // The character faces the target's live position on every frame of the dash.
            transform.LookAt(_targetEnemy.transform.position);

            yield return null;
        }

        // 補正項目
        float aDistance = Vector3.Distance(transform.position, _targetEnemy.transform.position);
        // If the dash ends within 2 units, the character is set exactly 2 units short of the
        // captured target along the dash line.
        if (aDistance < 2f) // Approximation Value of Weapon tag
        {
            Vector3 aVal = (aTarget - aSource).normalized;
            aVal *= 2f;
            transform.position = aTarget - aVal;
        }

        aScene.playerCamera.SetMotionBlur(false);
        yield return new WaitForSeconds(0.5f);
        invulnerableTime = Time.time + CRITICAL_EFFECT_CRASH_RATE;
        // Releases the target only after motion blur is off and the half-second wait has passed.
        _targetEnemy.isTargetLost = false;
    }
    #endregion
}
