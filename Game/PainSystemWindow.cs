/*
 * Shows a system error dialog and records which button closed it. SetData picks the text, either
 * the caller's message or one looked up from the error code, and chooses a button layout. It
 * creates the shared dialog prefab under the system object on first use, or reactivates it after
 * that, then sets the labels and opens the dialog with OnClickButton as its click callback.
 * OnClickButton stores the clicked number and maps it to a RETRY value, which callers read
 * afterwards through GetRetryType and GetClickButtonNo.
 */
using UnityEngine;

public class PainSystemWindow
{

    /// <summary>
    /// Outcome of a click; this class's own code only ever sets NON, RETRY or TOP.
    /// </summary>
    public enum RETRY
    {
        NON = 0,
        RETRY,
        TOP,
        SCENE,
        NEXT,
    };

    protected const string m_ErrorCodeMess = "ErrorCode[0x";

    /// <summary>
    /// Created on the first SetData and reused by every later call, so Close and the label setter
    /// need SetData to have run.
    /// </summary>
    private CommonWindow m_CommonWindow = null;
    private int m_ClickButtonNo = 0;
    private RETRY m_RetryType = RETRY.NON;

    public PainSystemWindow()
    {

    }
    public virtual void CreateWindow()
    {
    }

    public virtual void SetData(int error_code, string message = null)
    {
        // Cleared so a click from an earlier showing is not read as an answer to this one.
        m_ClickButtonNo = 0;
        string message_text = string.Empty;
        message_text = GetMessage(error_code);

        string window_message = string.Empty;
        // A caller's message replaces the looked-up text entirely; GetMessage still runs either
        // way.
        if (message != null)
        {
            window_message += message;
        }
        else
        {
            window_message += message_text;
        }

        CommonWindow.BTN_TYPE btn_type = GetButtonType(error_code);
        if (m_CommonWindow == null)
        {
            GameObject windowObj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_cmn_system", "Panel_cmn_system", CommonSys.GetSystem().transform);

            CommonWindow window = windowObj.GetComponent<CommonWindow>();
            m_CommonWindow = window;

        }
        else
        {
            m_CommonWindow.gameObject.SetActive(true);
        }
        // Must come after the window exists, since it writes labels straight into m_CommonWindow.
        SetButtonLabel(btn_type, error_code);
        m_CommonWindow.SetData(window_message, btn_type, OnClickButton);
        m_CommonWindow.Open();
    }

    /// <summary>
    /// Always returns true. With two buttons, number 1 gives RETRY and any other number gives TOP;
    /// with one button the result stays NON.
    /// </summary>
    public bool OnClickButton(GameObject obj, int no)
    {
        m_RetryType = RETRY.NON;
        m_ClickButtonNo = no;

        switch (m_CommonWindow.GetButtonType())
        {
            case CommonWindow.BTN_TYPE.ONE:
                break;
            case CommonWindow.BTN_TYPE.TWO:
                if (no == 1)
                {
                    m_RetryType = RETRY.RETRY;
                }
                else
                {
                    m_RetryType = RETRY.TOP;
                }
                break;
        }

        return true;
    }

    public string GetMessage(int error_code)
    {
        switch (error_code)
        {
            // Code 2 gets text 110180; code 1 and every unknown code fall through to 110190.
            case 2:
                return PainSys.GetText("common", 110180);
            case 1:
            default:
                return PainSys.GetText("common", 110190);
        }
    }

    /// <summary>
    /// The base class always asks for two buttons; subclasses can choose by error code.
    /// </summary>
    public virtual CommonWindow.BTN_TYPE GetButtonType(int error_code)
    {
        return CommonWindow.BTN_TYPE.TWO;
    }

    public void SetButtonLabel(CommonWindow.BTN_TYPE btnType, int error_code)
    {
        // With two buttons both labels are set; any other type gets one label and an empty second.
        if (btnType == CommonWindow.BTN_TYPE.TWO)
        {
            m_CommonWindow.ChangeButtonLabel(PainSys.GetText("common", 110200), PainSys.GetText("common", 110210));
        }
        else
        {
            m_CommonWindow.ChangeButtonLabel(PainSys.GetText("common", 110220), string.Empty);
        }
    }

    public RETRY GetRetryType()
    {
        return m_RetryType;
    }

    public int GetClickButtonNo()
    {
        return m_ClickButtonNo;
    }

    public void Close(bool deleteEnable)
    {
        m_CommonWindow.Close(deleteEnable);
    }
}
