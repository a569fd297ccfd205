/*
 * Detects a long press on its object. OnTap records the real time and position, and enables the
 * UICheckbox and CommonSE found on the same object in Awake. Update sends OnClickDetail to the
 * parent once the hold passes longTapDuration, and a vertical drift of more than 5 units cancels
 * it. OnRelease ends the press.
 */
using UnityEngine;

// アタッチしているオブジェクトが長押しされて、指定時間経過した場合 親オブジェクトに通知する
public class UnitLongTap : MonoBehaviour
{
    private float lastTap = 0;		// 最終タップ時間
    private bool tapFlg = false;	// タップフラグ

    private Vector3 tapPosition;	// タップしたポジション タップしてて上下に位置がずれたら無効

    private UICheckbox m_Check;     //取得する。
    private CommonSE   m_Se;        //取得する。

    /// <summary>
    /// Seconds of real time. With the default 2.0 and a tap at 10.0, the message is sent on the
    /// first Update after 12.0.
    /// </summary>
    public float longTapDuration = 2.0f;    //タップ設定時間

    void Awake()
    {
        //自身のオブジェクトに付随したコンポーネントを取得
        this.m_Check = this.gameObject.GetComponent<UICheckbox>();
        // Both components must be on this object, since OnTap and OnRelease use them without null
        // checks.
        this.m_Se    = this.gameObject.GetComponent<CommonSE>();
    }

    // タップしたとき
    public void OnTap()
    {
        this.tapFlg = true;

        //コンポーネントを有効にする
        this.m_Check.enabled = true;
        this.m_Se.enabled    = true;
        
        // realtimeSinceStartup ignores Time.timeScale, so the hold is timed even while the game is
        // slowed or paused.
        this.lastTap = Time.realtimeSinceStartup;
        this.tapPosition = this.gameObject.transform.position;
    }

    // タップ終了時
    public void OnRelease()
    {
        // タップを話したが、フラグが立ってないのは　時間前に離したとき
        if(!this.tapFlg){
            //コンポーネントを無効にする
            this.m_Check.enabled = false;
            // Reached only when tapFlg is already false, meaning Update has fired or cancelled the
            // press. A release before the duration leaves both components enabled.
            this.m_Se.enabled    = false;
        }
        this.tapFlg = false;
    }

    /// <summary>
    /// Each frame: return at once for tutorial numbers 300 and 700, cancel the press on vertical
    /// drift, then fire once the duration has passed.
    /// </summary>
    void Update()
    {
        // チュートリアル中は無効
        if (PainSys.GetTutorialNo() == 300 || PainSys.GetTutorialNo() == 700) { return; }

        //ポジションが上下にズレたらタップ無効にする
        if (Mathf.Abs(this.gameObject.transform.position.y - tapPosition.y) > 5) {
            this.tapFlg = false;
        }

        // タップフラグが有効で、指定時間経過している場合
        if (this.tapFlg
        && Time.realtimeSinceStartup
                - this.lastTap > this.longTapDuration
                )
        {
            // 呼び出し元のオブジェクトに命令を送る
            this.gameObject.transform.parent.gameObject.SendMessage("OnClickDetail");

            // Cleared so the message is sent once per press; a new OnTap is needed to fire again.
            tapFlg = false;
        }
    }
}
