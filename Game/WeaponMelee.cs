/*
 * Adds a melee attackRange, read from data in hundredths, so 250 gives 2.5.
 */
using UnityEngine;

public class WeaponMelee : Weapon {
    public float attackRange = 2.0f;

    protected override void SetData(WeaponData data, WeaponSlot slot, bool dualEnable) {
        base.SetData(data, slot, dualEnable);

        attackRange = ((float)data.attackRange) * 0.01f;
    }
}
