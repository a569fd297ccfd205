/*
 * Shared base for skill button checkers: it holds the watched weapon and character, which
 * subclasses fill in through the overridable target setter, plus the cooldown gauge and state
 * label they drive.
 */
using UnityEngine;

public class BaseSkillStateChecker : MonoBehaviour
{
    protected Weapon                _watchWeapon;   //!< 監視対象の武器
    protected BattleCharacterCore   _target;        //!< 監視対象のキャラクター

    public UISprite coolTimeGauge;      //!< クールタイムを表示するゲージ
    public GameObject skillStateLabel;  //!< スキルの使用状態変化時に命令をしたラベル

    //!< アクセサ（監視対象の武器）
    public Weapon watchWweapon
    {
        get { return _watchWeapon; }
    }
    
    //!< アクセサ（監視対象のキャラクター）
    public virtual BattleCharacterCore target
    {
        set { _target = value; }
    }
}
