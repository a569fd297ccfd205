/*
 * Drives the super skill button. The button is enabled while the super skill can fire, and the
 * gauge eases toward the character's energy ratio. When energy is full, the ready label and circle
 * appear with a sound and an animation.
 */
using UnityEngine;

public class SuperSkillStateChecker : BaseSkillStateChecker
{
    public UISprite skillEnable;      //!< スキルの使用可不可状態ゲージ
    public float speed = 1.0f;      //!< ゲージ増減の速さ
    private bool labelEnabled;      //!< ラベルを表示しているかどうか
    
    private UIImageButton button;   //!< ボタン本体
    
    //!< アクセサ（監視対象のキャラクター）
    public override BattleCharacterCore target
    {
        set
        {
            if (value)
            {
                _target = value;
                // Always watches the super skill, whatever slot the button is in.
                _watchWeapon = _target.superSkill;
                UIButtonMessage message = GetComponent<UIButtonMessage>();
                message.target = _target.gameObject;
            }
        }
    }
    
    private void Start()
    {
        button = GetComponent<UIImageButton>();
        // The ready circle starts hidden until energy first reaches full.
        SetActiveCircle(false);
    }

    private void Update()
    {
        if (_watchWeapon)
        {
            // 可不可制御
            if (button) 
            {
                button.isEnabled = _watchWeapon && _watchWeapon.CanFire(true);
            }
            
            //!< ゲージ制御
            if (coolTimeGauge)
            {
                float currentFillAmount = coolTimeGauge.fillAmount;
                float targetFillAmount = _target.currentEnergy / _target.maxEnergy;
                if (currentFillAmount != targetFillAmount) {
                    // The gauge moves at most speed per second and snaps to the target once within
                    // one frame's step. Example at speed 1: going from 0.2 to 0.5 takes about 0.3
                    // s.
                    float delta = speed * Time.deltaTime;
                    if (currentFillAmount < targetFillAmount) {
                        float division = targetFillAmount - currentFillAmount;
                        coolTimeGauge.fillAmount = (division < delta) ? targetFillAmount : (currentFillAmount + delta);
                    }
                    else {
                        float division = currentFillAmount - targetFillAmount;
                        coolTimeGauge.fillAmount = (division < delta) ? targetFillAmount : (currentFillAmount - delta);
                    }
                }

                if (skillStateLabel)
                {
                    // Uses the real energy ratio rather than the displayed fill, so the label
                    // appears as soon as energy is full even while the gauge is still filling.
                    bool labelEnable = targetFillAmount >= 1.0f;
                    if (labelEnabled != labelEnable)
                    {
                        skillStateLabel.SetActive(labelEnable);
                        SetActiveCircle(labelEnable);
                        if (labelEnable) {
                            if (skillStateLabel.audio) {
                                // Played at the option sound-effect volume.
                                skillStateLabel.audio.PlayOneShot(skillStateLabel.audio.clip, PainSys.GetOption().seVolume);
                            }
                            Animation skillStateAnim = skillStateLabel.animation;
                            if (skillStateAnim) {
                                skillStateAnim.PlayQueued("btn_light_idle");
                            }
                        }
                        labelEnabled = labelEnable;
                    }
                }
            }
        }
        else
        {
            // エラーのとき
            button.isEnabled = false;
            // Reached when no super skill is watched. Both button and coolTimeGauge must be
            // assigned on this path.
            coolTimeGauge.fillAmount = 0.0f;
        }
    }

    //!< スキルゲージ有効状態
    private void SetActiveCircle(bool iActive) {
        if (skillEnable.gameObject.activeInHierarchy != iActive) {
            skillEnable.gameObject.SetActive(iActive);
        }
    }
}
