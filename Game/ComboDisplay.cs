/*
 * Shows a combo counter for one watched character. AttackHit counts consecutive hits on the same
 * victim and JustEvade shows an evade message. Update clears everything once displayTime has
 * passed since the last hit, and until then slides the label toward endPosition.
 */
using UnityEngine;

public class ComboDisplay : MonoBehaviour
{
    public UILabel label;       //!< 文章を表示するラベル
    public float displayTime = 2.0f;    //!< 表示する時間

    public float startWidth;    //!< 表示開始時の文字の幅
    public float endWidth;      //!< 表示終了時の文字の幅
    public float startHeight;   //!< 表示開始時の文字の高さ
    public float endHeight;     //!< 表示終了時の文字の高さ

    public Vector3 startPosition;   //!< 表示開始時の座標
    public Vector3 endPosition;     //!< 表示終了時の座標
    
    private BattleCharacterCore _target;        //!< 監視するキャラクター
    private bool isDisplaying;      //!< 表示中かどうか

	/// <summary>
	/// Stays set until the display times out, so hits on a different victim are ignored until then.
	/// </summary>
	private BattleCharacterCore lastVictim;     //!< 最後に攻撃を当てた敵
	private int comboCount;         //!< コンボ数
    private float lastHitTime;      //!< 最後にヒットした時間
    
    //!< アクセサ
    public BattleCharacterCore target
    {
        get { return _target; }
        set { _target = value; }
    }
    
    private void Start()
    {
        label = this.GetComponent<UILabel>();
    }

    private void Update()
    {
        if (isDisplaying)
        {
            if (Time.time > lastHitTime + displayTime)
            {
                isDisplaying = false;
                comboCount = 0;
                lastVictim = null;
                label.text = string.Empty;
            }
            else
            {
                // The blend factor reaches 1 half a second after the hit, e.g. 0.25 s after it is
                // 0.5. It is applied to the current position each frame, so the movement eases
                // out.
                transform.localPosition = Vector3.Lerp(
                    transform.localPosition, endPosition, Mathf.Clamp01((Time.time - lastHitTime) * 2.0f));
            }
        }
    }

    //!< 攻撃を当てたとき
    public void AttackHit(BattleCharacterCore aggressor, BattleCharacterCore victim)
    {
        if (target == aggressor)
        {
			if (lastVictim == null || victim == lastVictim)
			{
			    // Example: the first hit sets the count to 1 with blank text, and a second hit on
			    // a knocked-back victim shows "2 Hit". A hit while the victim is not knocked back
			    // restarts the count at 1.
			    if (comboCount <= 0 || victim.isKnockback)
				{
				    transform.localPosition = startPosition;
				    comboCount++;
				    label.text = (comboCount > 1) ? (comboCount.ToString() + " Hit") : string.Empty;
				} 
				else 
				{
					comboCount = 1;
					label.text = string.Empty;
				}
				
				isDisplaying = true;
                lastHitTime = Time.time;
	            lastVictim = victim;
			}
        }
    }

	/// <summary>
	/// よけたとき
	/// </summary>
	public void JustEvade()
	{
	    // Leaves comboCount and lastVictim unchanged, so a following hit continues the existing
	    // combo.
	    transform.localPosition = startPosition;
	    label.text = "Justevade!";
		lastHitTime = Time.time;
		isDisplaying = true;
	}
    
    /// <summary>
    /// コンボ数を受け取る
    /// </summary>
    public int GetComboCount() 
    {
        return comboCount;
    }
}
