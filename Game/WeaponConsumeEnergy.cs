/*
 * Costs its owner energy. Both CanFire forms also require currentEnergy of at least useEnergy,
 * FireWeapon subtracts the cost before the base fire, and SetData loads an optional camera clip
 * when a path is given.
 */
using UnityEngine;

public class WeaponConsumeEnergy : Weapon {
    public float useEnergy;

    public string cameraAnimationPath;
    private AnimationClip _cameraAnimationClip;
    public AnimationClip cameraAnimationClip { get { return _cameraAnimationClip; } }

    protected override void SetData(WeaponData data, WeaponSlot slot, bool dualEnable) {
        base.SetData(data, slot, dualEnable);

        // 消費気力量
        useEnergy = data.useEnergy;
        // 必殺技カメラアニメーション
        cameraAnimationPath = data.cameraAnimationPath;
        if(!string.IsNullOrEmpty(cameraAnimationPath)) {
            _cameraAnimationClip = (AnimationClip)CommonResources.Load("Animations/cameraSuperSkill/" + cameraAnimationPath, typeof(AnimationClip));
        }
    }

    public override AttackEntity[] FireWeapon(Vector3 weaponTarget) {
        // The cost is taken before the base fire runs, whatever it spawns.
        owner.currentEnergy -= useEnergy;   // 気力消費
        return base.FireWeapon(weaponTarget);
    }

    public override bool CanFire(bool ignoreRange) {
        return base.CanFire(ignoreRange) && owner.currentEnergy >= useEnergy;
    }

    public override bool CanFire(bool ignoreRange, float range) {
        return base.CanFire(ignoreRange, range) && owner.currentEnergy >= useEnergy;
    }
}
