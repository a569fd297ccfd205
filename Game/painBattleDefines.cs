/// <summary>
/// Plain battle enums. Most give explicit values starting at 1, so an int cast to one of them must
/// match those numbers, and 0 has a name only where a member declares it. Casting an int that no
/// member has gives an unnamed value rather than an error.
/// </summary>
public enum BattleType
{
    NORMAL = 1,
    RARE = 2,
    BOSS = 3,
}

public enum WeaponType
{
    WEAPON = 1,
    WEAPON_CONSUME_ENERGY = 2,
    WEAPON_MELEE = 3,
}

public enum EAgeType
{
    eNone = 0,
    eUnder16 = 1,
    e16To19 = 2,
    eOver20 = 3,
}

public enum StepDirection
{
    /// <summary>
    /// Values run 0 to 3 in declared order.
    /// </summary>
    FORWARD = 0,
    BACKWARD,
    LEFT,
    RIGHT,
}

public enum WeaponShotType
{
    SELF_WEAPON = 1,
    SUPPORT_LEFTONLY = 2,
    SUPPORT_RIGHTONLY = 3,
    SUPPORT_BOTH = 4,
    SUPPORT_RANDOM = 5,
    SELF = 6,
    TARGET = 7,
    SELECTED_POINT = 8,
}

public enum WeaponActionType
{
    SELECT = 1,
    IMMEDIATE_FIRE = 2,
}

public enum AttackAttribute
{
    PHYSICAL = 1,
    MAGIC = 2,
}

public enum AttackEntityColliderType
{
    BOX = 1,
    CAPSULE = 2,
    SPHERE = 3,
}

public enum AttackEntityType
{
    ATTACK_ENTITY = 1,
    ATTACK_ON_THE_SPOT = 2,
    PROJECTILE = 3,
    PROJECTILE_SNAKESHOT = 4,
    MELEE_ATTACK = 5,
    BEAM = 6,
}

public enum SUPERSKILL_STAGING_STATE
{
    /// <summary>
    /// Values run 0, 1, 2 in declared order.
    /// </summary>
    NONE = 0,
    INVOKER,
    OTHER,
}

public enum CharacterMotionTag
{
    /// <summary>
    /// UNKNOWN is -1, so IDLE is 0 and each later member counts up by one. Inserting a member
    /// shifts every value after it.
    /// </summary>
    UNKNOWN = -1,
    IDLE = 0,
    BATTLE_START,
    PIVOT,
    MOVE,
    STEP,
    STEP_FOLLOW_THROUGH,
    ATTACK_STEPIN,
    ATTACK_BEGIN,
    ATTACK_CREATE_PROJECTILE,
    ATTACK_FOLLOW_THROUGH,
    SKILL_BEGIN,
    SKILL_CREATE_PROJECTILE,
    SKILL_FOLLOW_THROUGH,
    SUPERSKILL_STAGING,
    SUPERSKILL_BEGIN,
    SUPERSKILL_CREATE_PROJECTILE,
    SUPERSKILL_FOLLOW_THROUGH,
    DAMAGE,
    DOWN,
    GET_UP,
    DEAD,
    ANY_STATE,
}

public enum WeaponSlot
{
    /// <summary>
    /// UNKNOWN is 0; the real slots run 1 to 6.
    /// </summary>
    UNKNOWN = 0,
    NORMAL_ATTACK = 1,
    FIRST_SKILL = 2,
    SECOND_SKILL = 3,
    THIRD_SKILL = 4,
    FOURTH_SKILL = 5,
    SUPER_SKILL = 6,
}

public enum BadStatusType
{
    NONE = 0,
    POISON = 1,
    PARALYSIS = 2,
    NOTSKILL = 3,
}

public enum SkillTransformDirection
{
    LEFT = 0,
    RIGHT = 1,
}

public enum JustEvadeAlertLevel
{
    /// <summary>
    /// Values count up 0, 1, 2, so a later member has the higher number.
    /// </summary>
    NO_ALERT = 0,
    FAR_ALERT,
    NEAR_ALERT,
}

public enum WeaponVoiceType
{
    ATTACK = 1,
    BUFF = 2,
    DEBUFF = 3,
}
