/*
 * Drives a two-layer life bar for one character. The top gauge tracks the current life ratio.
 * After damage the bottom gauge keeps the old width, then once delay seconds pass it shrinks
 * toward the new width at speed gauge widths per second. Start must run before target is assigned,
 * because every width is scaled by the width read there.
 */
using UnityEngine;

public class GaugeController : MonoBehaviour
{
    public GameObject topGauge;         //!< 上側のゲージ
    public GameObject bottomGauge;      //!< 下側のゲージ
    
    //!< アクセサ
    public BattleCharacterCore target
    {
        set
        {
            // Sets both gauges straight to the current ratio, so no catch-up animation plays on
            // assignment. Before Start has run, initialScale is NaN and both widths become NaN.
            _target = value;
            prevRealRatio = _target.currentLife / _target.maxLife;
            float width = initialScale * prevRealRatio;
            Vector3 scale = topGauge.transform.localScale;
            topGauge.transform.localScale = new Vector3(width, scale.y, scale.z);
            scale = bottomGauge.transform.localScale;
            bottomGauge.transform.localScale = new Vector3(width, scale.y, scale.z);
        }
    }
    private BattleCharacterCore _target;    //!< 対象のキャラクター
    
    private float prevRealRatio;            //!< 直前の対象のダメージ状態
    private float ratioChangeTime;          //!< 直前の比率の更新時間

    public float speed = 1.0f;              //!< ゲージの増減速度
    public float delay = 0.5f;              //!< 下のゲージが減るまでの時間
    
    private float initialScale = float.NaN; //!< ゲージの横幅
    
    private void Start()
    {
        initialScale = topGauge.transform.localScale.x;
    }
    
    private void Update()
    {
        if (_target)
        {
            float realRatio = _target.currentLife / _target.maxLife;
            float width = initialScale * realRatio;
            if (realRatio != prevRealRatio) 
            {
                Vector3 scale;
                // Damage: the top drops at once while the bottom stays at the previous width,
                // leaving a visible trail. Example with initialScale 1 and life going from 100 to
                // 60: the top becomes 0.6 and the bottom stays at 1.0.
                if (realRatio < prevRealRatio)
                {
                    scale = topGauge.transform.localScale;
                    topGauge.transform.localScale = new Vector3(width, scale.y, scale.z);
                    scale = bottomGauge.transform.localScale;
                    bottomGauge.transform.localScale = new Vector3(initialScale * prevRealRatio, scale.y, scale.z);
                }
                else
                {
                    // Healing: the bottom is set to the top's present width, and the top then
                    // grows by delta per frame. Once the delay passes, the bottom snaps to the
                    // target width because its difference from it is negative.
                    scale = bottomGauge.transform.localScale;
                    bottomGauge.transform.localScale = new Vector3(topGauge.transform.localScale.x, scale.y, scale.z);
                }
                
                ratioChangeTime = Time.time;
                prevRealRatio = realRatio;
            }

            float delta = speed * initialScale * Time.deltaTime;
            // The delay restarts on every ratio change. In the damage example with speed 1, the
            // bottom starts shrinking 0.5 s after the hit and reaches 0.6 about 0.4 s later.
            if (Time.time > ratioChangeTime + delay)
            {
                Vector3 scale = bottomGauge.transform.localScale;
                if (bottomGauge.transform.localScale.x - width < delta)
                {
                    bottomGauge.transform.localScale = new Vector3(width, scale.y, scale.z);
                }
                else
                {
                    bottomGauge.transform.localScale = new Vector3(scale.x - delta, scale.y, scale.z);
                }
            }
            
            float dif = width - topGauge.transform.localScale.x;
            dif = (dif > 0) ? dif : -dif;
            Vector3 top = topGauge.transform.localScale;
            // A gap is only possible here while life is rising, because a drop has already set the
            // top to width.
            if (((dif > 0) ? dif : -dif) < delta)
            {
                topGauge.transform.localScale = new Vector3(width, top.y, top.z);
            }
            else
            {
                topGauge.transform.localScale = new Vector3(top.x + delta, top.y, top.z);
            }
        }
    }
}
