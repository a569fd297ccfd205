// -----------------------------------------------------------------------
// キャラクターの状態ハッシュテーブル値設定
// -----------------------------------------------------------------------
using UnityEngine;

/// <summary>
/// キャラクターの状態ハッシュテーブル値設定
/// </summary>
public class CharacterStateTable
{
    /// <summary>
    /// Null until first use, and both stateHashes and GetStateName test this field rather than
    /// _stateHashes to decide whether CreateHashArray must run.
    /// </summary>
    private static string[] _tagNames = null;
    
    private static int[]    _stateHashes;
    /// <summary>
    /// The hashes follow the order of the names array, so stateHashes[i] belongs to the name that
    /// index i gives in GetStateName.
    /// </summary>
    public static int[] stateHashes
    {
        get
        {
            if (_tagNames == null)
            {
                CreateHashArray();
            }
            return _stateHashes;
        }
    }

    public static string GetStateName(CharacterMotionTag tag)
    {
        if (_tagNames == null)
        {
            CreateHashArray();
        }
        
        // The enum value is used directly as an index into the 22 names (0 to 21), so the tag
        // order must match the list below; anything past 21 throws IndexOutOfRangeException.
        return _tagNames[(int)tag];
    }

    private static void CreateHashArray()
    {
        // アニメーション名をここで追加
        _tagNames = new string[] {
            "Idle",
            "BattleStart",
            "Pivot",
            "Move",
            "Step",
            "StepFollowThrough",
            "AttackStepIn",
            "AttackBegin",
            "AttackCreateProjectile",
            "AttackFollowThrough",
            "SkillBegin",
            "SkillCreateProjectile",
            "SkillFollowThrough",
            "SuperSkillStaging",
            "SuperSkillBegin",
            "SuperSkillCreateProjectile",
            "SuperSkillFollowThrough",
            "Damage",
            "Down",
            "Getup",
            "Dead",
            "AnyState" };

        // Both arrays are built together so that they always have the same length.
        int tagCount                = _tagNames.Length;
            _stateHashes            = new int[tagCount];

        for (int i = 0; i < tagCount; i++)
        {
            // Each name is hashed once here with Animator.StringToHash and then reused on every
            // later lookup.
            _stateHashes[i] = Animator.StringToHash(_tagNames[i]);
        }
    }
}
