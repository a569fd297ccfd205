using UnityEngine;

/// <summary>
/// Weaves sideways. After each base move it sets the effect's and collider's local x to a sine of
/// the time since Start, scaled by curveWidth. The mirror setting picks the side of the first
/// swing.
/// </summary>
public class ProjectileSnakeShot : Projectile {
    public float curveSpeed = 1.0f;
    public float curveWidth = 1.0f;
    public bool mirror = false;

    private float createTime;

    protected override void SetData(AttackEntityData data) {
        base.SetData(data);

        curveSpeed = (float)data.curveSpeed * 0.01f;
        curveWidth = (float)data.curveWidth * 0.01f;
        mirror = data.mirror != 0;
    }

    protected override void Start() {
        base.Start();
        createTime = Time.time;
    }


    protected override void Advance() {
        base.Advance();

        attackEffectInstance.transform.localPosition = new Vector3(Mathf.Sin((Time.time - createTime) * curveSpeed) * curveWidth * (mirror ? 1 : -1), 0.0f, 0.0f);
        colliderInstance.transform.localPosition = attackEffectInstance.transform.localPosition;
    }
}
