/*
 * Holds the data records for battle characters, enemies, attacks and passive effects, plus a
 * component that turns one passive-effect record into live stat modifiers.
 * BasePassiveEffect.SetData converts the integer PassiveEffectData into scaled fields, creates or
 * swaps a visual effect under the owner, and starts a timer that Update checks against Time.time.
 * To resolve stats, a BattleCharacterParameterRevise is filled from a character with SetParameter
 * and then passed through ApplyParameterRevise of each effect, which multiplies or adds into it in
 * place.
 */
using UnityEngine;

[System.Serializable]
public class PropertyResistanceData
{
    public int element;
    public int rate;
}

/// <summary>
/// Every numeric stat has a nonzero default, so a record left partly filled still yields usable
/// values, while strings, arrays and WeaponData references start null and must be checked by
/// whoever reads them.
/// </summary>
public class BattleCharacterParameter
{
    public string    useChassisPath;
    public string    useModelPath;
    public string[]  useObjectPath;
    public string    useVoicePath;
    public WeaponData[] normalAttacks;
    public WeaponData   firstSkill;
    public WeaponData   secondSkill;
    public WeaponData   thirdSkill;
    public WeaponData   fourthSkill;
    public WeaponData   superSkill;
    public PassiveEffectData[] startPassiveEffects;
    public PropertyResistanceData[] propertyResistanceList;
    public int element = 1;
    public int element2 = 1; // 属性（2つ目、敵のみ）
    public int moveSpeed = 1200;
    public int turnRadian = 30;
    public int gravity = 100;
    public int maxLife = 100;
    public int maxEnergy = 100;
    public int attack = 100;
    public int defense = 100;
    public int magicAttack = 100;
    public int magicDefense = 100;
    public int damageAddition = 20;
    public int damageReduction = 5;
    public int knockbackTolerance = 50;
    public int hit = 100;
    public int evade = 100;
    public int criticalRate = 5;
    public int badStatusResistance = 10;
    public int charm = 100;
    public int justEvadeDuration = 20;
    public int justEvadeAddEnergy = 150;
}

/// <summary>
/// Adds per-battle settings and two parallel groups of rage time, rage life rate and agent data on
/// top of the shared character stats.
/// </summary>
public class BattleEnemyParameter : BattleCharacterParameter
{
    public int battleNum;
    public int battleType;
    public string battleMapName;
    public string battleMusicName;
    public AgentParameterData enemyAgent;
    public int rageTime1;
    public int rageLifeRate1;
    public AgentParameterData rageAgent1;
    public int rageTime2;
    public int rageLifeRate2;
    public AgentParameterData rageAgent2;
}

/// <summary>
/// Values are stored as integers; BasePassiveEffect.SetData scales duration, attack, defense,
/// magicAttack and magicDefense by 0.01, so an attack of 150 becomes a 1.5 multiplier and a
/// duration of 500 becomes 5 seconds, while hit, evade, knockbackTolerance and criticalRate are
/// copied unchanged and later added.
/// </summary>
public class PassiveEffectData
{
	public int effectGroupId;
    public string effectName;
    public int duration;
    public string visualEffect;
    public int effetType;
    public int attack;
    public int defense;
    public int magicAttack;
    public int magicDefense;
    public int hit;
    public int evade;
    public int knockbackTolerance;
    public int criticalRate;
    public int badStatusResistance;
    public int badStatusType;
}

public class BattleCharacterParameterRevise
{
    /// <summary>
    /// The multiplied stats are floats so that fractional results from ApplyParameterRevise are
    /// kept rather than truncated.
    /// </summary>
    public float attack;
    public float defense;
    public float magicAttack;
    public float magicDefense;
    public int hit;
    public int evade;
    public float knockbackTolerance;
    public int criticalRate;
    public int badStatusResistance;

    /// <summary>
    /// Overwrites every field from the character, so call it before each round of
    /// ApplyParameterRevise; without the reset, the multipliers and additions would stack on the
    /// previous round's result.
    /// </summary>
    public void SetParameter(BattleCharacterCore character)
    {
        attack = character.attack;
        defense = character.defense;
        magicAttack = character.magicAttack;
        magicDefense = character.magicDefense;
        hit = character.hit;
        evade = character.evade;
        knockbackTolerance = character.knockbackTolerance;
        criticalRate = character.criticalRate;
        badStatusResistance = character.badStatusResistance;
    }
}

public class BasePassiveEffect : MonoBehaviour
{
    /// <summary>
    /// Resources prefix joined with the record's visualEffect name to form the prefab path.
    /// </summary>
    private const string VISUAL_EFFECT_PATH = "Prefabs/Effects/";

	public int effectGroupId;
    public string effectName;
    public float duration;
    public int effetType;
    public float attack;
    public float defense;
    public float magicAttack;
    public float magicDefense;
    public int hit;
    public int evade;
    public int knockbackTolerance;
    public int criticalRate;
    public string visualEffectPath;
    public int badStatusType;

    private BattleCharacterCore owner;
    /// <summary>
    /// Time.time at which the effect expires; only Update reads it, and only while duration is
    /// positive.
    /// </summary>
    private float endTime;
    private GameObject visualEffect;
    private bool _isActive;

    public bool isActive { get { return _isActive; } }

    /// <summary>
    /// Copies and scales the record, reconciles the visual effect object, then calls Activate, so
    /// calling it again on the same component both replaces the values and restarts the timer.
    /// </summary>
    public void SetData(BattleCharacterCore effectOwner, PassiveEffectData data)
    {
        effectGroupId = data.effectGroupId;
        effectName = data.effectName != null ? data.effectName : string.Empty;
        duration = data.duration * 0.01f;
        attack = data.attack * 0.01f;
        defense = data.defense * 0.01f;
        magicAttack = data.magicAttack * 0.01f;
        magicDefense = data.magicDefense * 0.01f;
        hit = data.hit;
        evade = data.evade;
        knockbackTolerance = data.knockbackTolerance;
        criticalRate = data.criticalRate;
        effetType = data.effetType;
        // Assigned before the visual effect is created because owner.transform is used as its
        // parent and spawn position, so effectOwner must not be null when data.visualEffect is
        // set.
        owner = effectOwner;
        badStatusType = data.badStatusType;
        if (!string.IsNullOrEmpty(data.visualEffect))
        {
            // The existing effect object is reused when the name matches the one already loaded;
            // only a different name destroys it and creates a new one.
            if (visualEffectPath != data.visualEffect)
            {
                if (visualEffect)
                {
                    Destroy(visualEffect);
                }
                visualEffect = CommonUtil.InstantiatePrefub(
                    VISUAL_EFFECT_PATH + data.visualEffect,
                    "VisualEffect",
                    owner.transform,
                    owner.transform.position,
                    Quaternion.identity);
                visualEffectPath = data.visualEffect;
            }
        }
        else if (visualEffect)
        {
            // An empty or null effect name destroys the current effect object while the stat
            // modifiers stay active.
            Destroy(visualEffect);
        }
        Activate();
    }

    private void Update()
    {
        if (!_isActive)
        {
            return;
        }
        // A duration of zero or less never expires here; such an effect stays active until
        // Deactivate is called.
        if (duration > 0f && Time.time > endTime)
        {
            _isActive = false;
            if (visualEffect)
            {
                visualEffect.SetActive(false);
            }
        }
    }

    public void Activate()
    {
        // For example, a record duration of 300 gives duration 3.0, so calling this at Time.time
        // 10 makes Update end the effect after 13.
        endTime = Time.time + duration;
        _isActive = true;
        if (visualEffect)
        {
            visualEffect.SetActive(true);
        }
    }

    public void Deactivate()
    {
        endTime = Time.time;
        _isActive = false;
        if (visualEffect)
        {
            visualEffect.SetActive(false);
        }
    }

    public BattleCharacterParameterRevise ApplyParameterRevise(BattleCharacterParameterRevise baseParameter)
    {
        // Mutates and returns the same object, so effects chain: base attack 100 with effects of
        // 1.2 and then 1.5 gives 180, and hit 100 with a hit of +10 gives 110. A record attack of
        // 0 yields a multiplier of 0 and zeroes the stat.
        baseParameter.attack *= attack;
        baseParameter.defense *= defense;
        baseParameter.magicAttack *= magicAttack;
        baseParameter.magicDefense *= magicDefense;
        baseParameter.hit += hit;
        baseParameter.evade += evade;
        baseParameter.knockbackTolerance += knockbackTolerance;
        baseParameter.criticalRate += criticalRate;
        return baseParameter;
    }
}

public class AttackEntityData
{
    public int entityType;
    public int rotateX;
    public int rotateY;
    public int rotateZ;
    public int rawDamage;
    public int accuracy;
    public int attackAttribute;
    public int element;
    public int element2;
    public int energyAddAggressor;
    public int energyAddVictim;
    public int knockbackStrength;
    public int comboDamageRevise;
    public int forceStagger;
    public int colliderType;
    public int colliderCenterX;
    public int colliderCenterY;
    public int colliderCenterZ;
    public int colliderSizeX;
    public int colliderSizeY;
    public int colliderSizeZ;
    public int colliderDirection;
    public int colliderHeight;
    public int colliderRadius;
    public string attackEffect;
    public string hitEffect;
    public int passiveEffectInvokeRate;
    /// <summary>
    /// Same record type that BasePassiveEffect.SetData consumes, paired with
    /// passiveEffectInvokeRate.
    /// </summary>
    public PassiveEffectData passiveEffect;
    public int attackDelay;
    public int attackDuration;
    public string markEffect;
    public int grounded;
    public int hitRadiusExpand;
    public int range;
    public int speed;
    public int mobility;
    public int expandSpeed;
    public int penetration;
    public int curveSpeed;
    public int curveWidth;
    public int mirror;
    public string attackEffectHead;
    public string attackEffectSource;
    public int duration;
}
