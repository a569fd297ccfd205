/*
 * Battle point panel that shows the current and maximum points and a mm:ss countdown to the next
 * point. It also regenerates points locally between server updates. SetData takes the server
 * values and restarts the clock. The stage select screen calls RecoverBattlePoint every frame; it
 * counts whole seconds of real time and adds one point when the countdown reaches zero, stopping
 * at the maximum.
 */
using UnityEngine;

public class PainStageSelectBp : WindowBaseUI {
    UILabel m_uiBpNow;
    UILabel m_uiBpMax;
    UILabel m_uiBPRecoverTime;

    int    recoverTime;     //回復残り時間
    int    recoverInterval; //回復にかかる時間
    int    nowBp;
	int    maxBp;           //現在のＢＰ/最大値

    float m_BPTime; //更新する間隔になるとSetDataしているからその間隔そのものを状態維持して計算をする必要がある
    float elapsedTime;
    float resetTime;
    int nowSecond;

    public override void Awake() {
		base.Awake();

        Create();
    }

    public override void Start()
    {
    }

    public void Create() {
        GameObject obj = CommonUtil.SearchGroupChild("objLabel_bp_now", transform);
        m_uiBpNow = obj.GetComponent<UILabel>();

        obj = CommonUtil.SearchGroupChild("objLabel_bp_max", transform);
        m_uiBpMax = obj.GetComponent<UILabel>();

        obj = CommonUtil.SearchGroupChild("objLabel_time", transform);
        m_uiBPRecoverTime = obj.GetComponent<UILabel>();

    }

    public void SetData(painUserShortData userData) {
        m_uiBpNow.text = userData.battlePoint.ToString();
        m_uiBpMax.text = userData.maxBattlePoint.ToString();

        nowBp = userData.battlePoint;
        maxBp = userData.maxBattlePoint;
		
        recoverInterval = userData.recoverInterval;
        recoverTime     = userData.battlePointTime;
        elapsedTime = 0;
        resetTime = 0;
        nowSecond = 0;

        // realtimeSinceStartup keeps counting regardless of Time.timeScale.
        m_BPTime = Time.realtimeSinceStartup;
        UpdateRecoverTime(recoverTime);
    }

	public int GetBattlePoint() {
		return nowBp;
	}

    public void RecoverBattlePoint()
    {
        // Does nothing once points are full or when the countdown is negative.
        if (recoverTime >= 0 && (nowBp < maxBp))
        {
            elapsedTime = Time.realtimeSinceStartup - m_BPTime;
            int oldSecond = nowSecond;
            // Changes once per whole second of real time: an elapsed time of 0.2 gives ceil(-0.2)
            // = 0 (no change), and 1.2 gives -1, so the countdown drops by one.
            nowSecond = Mathf.CeilToInt(resetTime - elapsedTime);
            if (oldSecond != nowSecond)
            {
                recoverTime--;

                if (recoverTime <= 0)
                {
                    // One point is added, clamped at the maximum, and the countdown restarts at
                    // the full interval.
                    nowBp++;

                    if (nowBp >= maxBp)
                    {
                        nowBp = maxBp;
                    }

                    recoverTime = recoverInterval;
                    nowSecond = 0;
                    resetTime = 0;
                    elapsedTime = 0;                    
                    m_uiBpNow.text = nowBp.ToString();
                }


                // Shows 00:00 on the tick that adds a point; the check below switches the label to
                // the full interval on a later frame.
                if (recoverTime == recoverInterval)
                {
                    UpdateRecoverTime(0);
                }
                else
                {
                    UpdateRecoverTime(recoverTime);
                }
            }

            //ターン切り替わりの時だけ時間をセットする
            if (recoverTime == recoverInterval && elapsedTime > 0.5f)
            {
                UpdateRecoverTime(recoverTime);
            }
        }
    }
			
	void UpdateRecoverTime( int sec )
	{
		if( m_uiBPRecoverTime == null )
			return;
		
	    if ( sec < 0 )
	        sec = 0;

		// For example, 125 seconds becomes 2 and 5, shown as 02:05; D2 pads each part to two
		// digits.
		int min = sec / 60;
		sec = sec % 60;
			
		m_uiBPRecoverTime.text = string.Format("{0:D2}:{1:D2}", min, sec );		
	}
}
