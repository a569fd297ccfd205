/*
 * Drives one skill button. The target setter picks the character's weapon for this button's slot
 * and loads its icons. Update moves the shared selection marker, shows the cover while the weapon
 * cannot fire, and fills the cooldown gauge. Selection state is static, so every button reads the
 * same selected slot and a single marker frame moves between them.
 */
using UnityEngine;

public class SkillStateChecker : BaseSkillStateChecker
{
    private const string ATTRIBUTE_TEXTURE_NAME = "tx_btl_btn_skill_attribution_0";

    public GameObject deactiveCover;        //!< 使用不可能時にアイコンにかぶせるオブジェクト
    public UITexture aimingIcon;            //!< どこに撃つかを示すアイコン
    public UITexture attributeIcon;         //!< 属性アイコン
    public UITexture characterIcon;         //!< キャラアイコン
    public UITexture skillTypeIcon;         //!< スキル種別アイコン
    public UISprite[] coolTimeGaugeElements;//!< クールタイムゲージのサイズ違い
	public WeaponSlot weaponType;			//!< 武器名
    private bool labelEnabled;              //!< ラベルを表示しているかどうか
    
    /// <summary>
    /// Shared by all instances. NORMAL_ATTACK means no skill is selected.
    /// </summary>
    private static WeaponSlot _selectedWeapon = WeaponSlot.NORMAL_ATTACK;	//!< 選択中の武器
    /// <summary>
    /// Assigning the currently selected slot again toggles back to normal attack. The marker is
    /// shown for any other slot. skillSelectMarker must be set before any assignment here.
    /// </summary>
    public static WeaponSlot selectedWeapon {
        get { return _selectedWeapon; }
		//!< 直前と同じスロット番号がセットされたら通常攻撃になる
        set { _selectedWeapon = (value == _selectedWeapon) ? WeaponSlot.NORMAL_ATTACK : value;	skillSelectMarker.SetActive((_selectedWeapon == WeaponSlot.NORMAL_ATTACK) ? false : true);}
    }

    private bool selected;
    private static GameObject _skillSelectMarker; //!< スキル選択中のフレーム
    public static GameObject skillSelectMarker
    {
        get { return _skillSelectMarker; }
        set { _skillSelectMarker = value; }
    }

    //!< アクセサ（監視対象のキャラクター）
    public override BattleCharacterCore target
    {
        set
        {
            // A null character is ignored, and the previous weapon stays watched.
            if (value)
            {
                _target = value;
                // Slots without a case here, such as NORMAL_ATTACK, keep the previous weapon. On
                // the first assignment that weapon is null, so the button hides.
                switch (weaponType)
                {
                    case WeaponSlot.FIRST_SKILL:
                        _watchWeapon = _target.firstSkill;
                        break;
                    case WeaponSlot.SECOND_SKILL:
                        _watchWeapon = _target.secondSkill;
                        break;
                    case WeaponSlot.THIRD_SKILL:
                        _watchWeapon = _target.thirdSkill;
                        break;
                    case WeaponSlot.FOURTH_SKILL:
                        _watchWeapon = _target.fourthSkill;
                        break;
                    case WeaponSlot.SUPER_SKILL:
                        _watchWeapon = _target.superSkill;
                        break;
                }

                if (_watchWeapon)
                {
                    gameObject.SetActive(true);
                    UIButtonMessage message = GetComponent<UIButtonMessage>();
                    // Button presses are sent to the character's object.
                    message.target = _target.gameObject;

                    if (string.IsNullOrEmpty(_watchWeapon.characterIconPath) == false) {
                        characterIcon.mainTexture = CommonResources.Load("Textures/common/cmn_thumbicon_character/" + _watchWeapon.characterIconPath + "_icon", typeof(Texture)) as Texture;
                        Debug.Log("Icon:" + "Textures/common/cmn_thumbicon_character/" + _watchWeapon.characterIconPath + "_icon");
                    }

                    if (string.IsNullOrEmpty(_watchWeapon.iconPath) == false) {
                        skillTypeIcon.mainTexture = CommonResources.Load("Textures/Battle/btl_btn_skill_icon/" + _watchWeapon.iconPath, typeof(Texture)) as Texture;
                    }

                    //!< 属性
                    if (_watchWeapon.element > 0)
                    {
                        Debug.Log("this._watchWeapon.element : " + _watchWeapon.element);
                        // The element number becomes a two-digit sprite suffix, e.g. element 3
                        // gives "ui_btl_btn_circle_gauge_03". That sprite then replaces the
                        // assigned cooldown gauge.
                        ChangeSprite(coolTimeGaugeElements[0], "ui_btl_btn_circle_gauge_" + string.Format("{0:00}", _watchWeapon.element));
                        coolTimeGauge = coolTimeGaugeElements[0];
                    }
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
    
    private void ChangeSprite(UISprite spriteObject, string spriteName, float size = 1) {
        if (spriteObject != null) {
            spriteObject.spriteName = spriteName;
        }
    }

    private void Update()
    {
        //!< 今の武器が選択中の武器であったとき
        bool isSelected = (weaponType == selectedWeapon);
        // Reparents the marker only on the frame this slot becomes selected, centring it on the
        // button.
        if (isSelected && selected != isSelected) {

            skillSelectMarker.transform.parent = gameObject.transform;
            skillSelectMarker.transform.localPosition = Vector3.zero;
        }
        selected = isSelected;

        if (_watchWeapon)
        {
            // カバー
            if (deactiveCover && weaponType != WeaponSlot.NORMAL_ATTACK)
            {
                // The normal attack button never shows the cover.
                deactiveCover.gameObject.SetActive(!_watchWeapon.CanFire(true));
            }

            // クールタイム
            if (coolTimeGauge) 
            {
                float fillAmount = _watchWeapon.coolTimeRatio;
                if (skillStateLabel) {
                    bool labelEnable = fillAmount >= 1.0f;
                    // Acting only on a change keeps the animation from being queued again every
                    // frame while the gauge is full.
                    if (labelEnabled != labelEnable) {
                        skillStateLabel.SetActive(labelEnable);
                        if (labelEnable) {
                            Animation skillStateAnim = skillStateLabel.animation;
                            if (skillStateAnim) {
                                skillStateAnim.PlayQueued("btn_light_idle");
                            }
                        }
                        labelEnabled = labelEnable;
                    }
                }

                coolTimeGauge.fillAmount = fillAmount;
            }
        }
    }
}
