/*
 * Types a message into a UILabel one character at a time, then blinks the closing marker and waits
 * for the reader to advance. SetText and FrameWait start the Message and FrameWait states. Update
 * runs a per-frame state machine, using m_Timer as a frame countdown and the static skip, auto and
 * back-log flags on ADV. OnClick either completes the typing at once or, from Wait or FrameWait,
 * tells the ADV object to move on.
 */
using UnityEngine;

public class LabelLayer : MonoBehaviour
{
    public enum State { 
        None,
        Message,
        Skip,
        Wait,
        FrameWait
    };
    
    const int AUTOMODE_COUNTER=120;     //オートモードの待機時間(1/60s)

    public State m_State;

    string      m_String;
    /// <summary>
    /// Frame countdown shared by Message and Wait; Update lowers it by one at the end of every
    /// frame.
    /// </summary>
    int         m_Timer;
    /// <summary>
    /// Count of characters of m_String currently shown.
    /// </summary>
    int         m_Readed;

    bool        m_Appear;

    int         m_AutomodeCounter;      //オートモードの待機用カウンタ

    int         m_FrameWaitCounter;

    UILabel     myLabel;

    public GameObject nextLabelObject;
    UILabel nextLabel;
    
    // Use this for initialization
    void Start ()
    {
        myLabel =  GetComponent<UILabel>();
        
        if(nextLabelObject != null){
            nextLabel =  nextLabelObject.GetComponent<UILabel>();
        }
    }
    
    void SetText(object message)
    {
    
        string cre_str = ((string)message);
        cre_str = ADV.CheckWrongString( cre_str );

        // Drops the incoming string's last character and appends a red colour tag and ▼, so "abc!"
        // becomes "abc[ff0000]▼".
        m_String = (cre_str).Substring( 0, cre_str.Length-1 )+"[ff0000]▼";

        if(nextLabel != null){
            // The second label receives the full text at once, with no typing effect.
            nextLabel.text = m_String;
        }

        m_State = State.Message;
        m_Readed = 0;
        m_Appear = false;
        m_AutomodeCounter = 0;
    }

    void FrameWait(object message)
    {
        // Expects an int array whose first element is the number of frames to wait.
        int[] mess = ((int[])message);
        m_FrameWaitCounter = mess[0];
        m_State = State.FrameWait;
    }
    
    // Update is called once per frame
    void Update ()
    {
        switch(m_State){
        case State.None:
            break;
        case State.Message:
            if(m_Timer <= 0){
                if (ADV.m_IsSkipMode)
                {
                    OnClick();
                }
                else{
                    // With the decrement at the end of Update, a new character appears every 2
                    // frames.
                    m_Timer = 2;
                    int slen = 0;
                    if (string.IsNullOrEmpty(m_String))
                    {
                        ++m_Readed;
                    }
                    else
                    {
                        ++m_Readed;
                        myLabel.text = m_String.Substring(0, m_Readed);
                        //短縮コードなら飛ばす
                        if (m_String.Substring(m_Readed - 1, 1).Equals("[") 
                            && m_Readed + 6 <= m_String.Length 
                            && m_String.Substring(m_Readed + 6,1).Equals("]")
                            ){
                            // A '[' with ']' six characters later is an 8-character colour tag, so
                            // the cursor jumps ahead and never shows a half tag; the jump also
                            // reveals the character that follows the tag.
                            m_Readed += 8;
                            myLabel.text = m_String.Substring(0, m_Readed);
                        }
                        
                        slen = m_Readed;
                        if (slen >= m_String.Length)
                        {
                            m_Appear = true;
                            // Every character is now shown, so the state moves on to blinking the
                            // marker.
                            m_State = State.Wait;
                        }
                    }
                }
                
            }
            break;
        case State.Skip:
            break;
        case State.FrameWait:
            if(ADV.m_IsSkipMode){
                OnClick();
            }else{
                --m_FrameWaitCounter;
                if(m_FrameWaitCounter <= 0){
                    OnClick();
                }
                break;
            }
            break;
        case State.Wait:
            if(m_Timer <= 0){
                // Every 10 frames the last character, the ▼, is hidden and shown in turn.
                m_Timer = 10;
                if(m_Appear){
                    m_Appear = false;
                    if( myLabel.text.Length > 0 ){
                        myLabel.text = m_String.Substring( 0, m_Readed-1 );
                    }
                }else{
                    m_Appear = true;
                    myLabel.text = m_String.Substring( 0, m_Readed );
                }
            }
            if(ADV.m_IsAutoMode){
                ++m_AutomodeCounter;
                // The counter must exceed 120, so auto mode advances on the 121st frame in Wait.
                if(m_AutomodeCounter > AUTOMODE_COUNTER){
                    OnClick();
                }
            }
            if(ADV.m_IsSkipMode){
                OnClick();
            }else{
                break;
            }
            break;
        }

        --m_Timer;
    }

    public void OnClick()
    {
        // While back-log mode is on, every click is ignored.
        if (!ADV.m_IsBackLogMode)
        {
            switch (m_State){
            case State.Message:
                m_Appear = true;
                // A click during typing shows the whole message at once and goes straight to Wait.
                m_Readed = m_String.Length;
                m_State = State.Wait;
                myLabel.text = m_String;
                break;
            case State.None:
                break;
            case State.Skip:
                break;
            case State.Wait:
            case State.FrameWait:
                m_Appear = false;
                // Advancing is handed to the scene object named "ADV" through SendMessage, so that
                // object must exist; this method itself leaves m_State unchanged.
                GameObject.Find("ADV").SendMessage("SkipUpdate");
                break;
            }
        }
    }
}
