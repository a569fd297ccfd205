/*
 * Option screen that binds its toggle buttons and sliders to the option data held by PainSys,
 * writes each change back at once and persists it when the window is closed. Create, run from
 * Awake, finds the controls by child name and points each button's message at a handler by method
 * name. It then applies the stored choices by calling those same handlers, which also write the
 * option back. Slider callbacks update the held option and apply volumes live, and OnCancel saves
 * and closes. Other handlers switch to the history scene, or open sub-windows for a transfer code
 * fetched from the server, for serial entry and for a help web page.
 */
using UnityEngine;

public class PainOption : WindowBaseUI
{
    /// <summary>
    /// Working copy of the options. The guide, vibration, play-style and slider handlers write it
    /// back through PainSys.SetOptionData as soon as they change it, and only OnCancel also calls
    /// PainSys.Save.
    /// </summary>
    private PainSys.OPTION m_Option;
    private UISlider m_BGMSlider;
    private UISlider m_SESlider;
    private UISlider m_VoiceSlider;
    private UISlider m_FlickSlider;
    private UILabel  m_FlickLabel;
    /// <summary>
    /// Minimum gap in seconds between preview sounds while the SE slider is being dragged.
    /// </summary>
    private float    SE_TIME_INTERVAL = 0.05f;
    
    private GameObject m_GuideObject;
    private UIImageButton m_GuideOn;
    private UIImageButton m_GuideOff;
    private GameObject m_VibrateObject;
    private UIImageButton m_VibrateOn;
    private UIImageButton m_VibrateOff;
    private GameObject m_PlayStyleObject;
    private UIImageButton m_PlayStyleAuto;
    private UIImageButton m_PlayStyleManual;
    private GameObject m_CameraTypeObject;
    private UIImageButton m_CameraTypeBend;
    private UIImageButton m_CameraTypeStraight;
    
    /// <summary>
    /// Earliest Time.time at which SEVolumeChange may play the next preview sound. It starts at the
    /// creation time, so a preview can play once time has moved past that point.
    /// </summary>
    private float m_SETimer;
    /// <summary>
    /// Shared by every transfer-code request and cleared after each one.
    /// </summary>
    private PainMsgpackSerializer m_Requester = null;

    /// <summary>
    /// Both sub-windows are created from prefabs on first use and only reactivated on later clicks.
    /// </summary>
    private PainTransferCodeWindow m_TransferCodeWindow;
    private PainSerialWindow m_SerialWindow;

    public override void Awake()
    {
        base.Awake();

        Create();
    }

    public void Create()
    {
        m_Requester = new PainMsgpackSerializer();
        
        GameObject foundObject;
        UIButtonMessage buttonMessage = null;

        Transform obj = transform;

        // The option is read before any handler below runs, because those handlers write fields of
        // it.
        m_Option = PainSys.GetOption();

        m_SETimer = Time.time;
        
        m_GuideObject = CommonUtil.SearchLinkObject( "Button_switch_3", "linkButton_switch_3", obj);
        if (m_GuideObject != null)
        {
            foundObject = CommonUtil.SearchGroupChild( "objImage Button_on", m_GuideObject.transform);
            if (foundObject != null)
            {
                buttonMessage = foundObject.GetComponent<UIButtonMessage>();
                // UIButtonMessage calls the named method on target by its name, so renaming
                // OnGuideOn or any other handler bound this way breaks the link without a compile
                // error.
                buttonMessage.target = gameObject;
                buttonMessage.functionName = "OnGuideOn";
                m_GuideOn = foundObject.GetComponent<UIImageButton>();
            }
            
            foundObject = CommonUtil.SearchGroupChild( "objImage Button_off", m_GuideObject.transform);
            if (foundObject != null)
            {
                buttonMessage = foundObject.GetComponent<UIButtonMessage>();
                buttonMessage.target = gameObject;
                buttonMessage.functionName = "OnGuideOff";
                m_GuideOff = foundObject.GetComponent<UIImageButton>();
            }

            // Any nonzero guide value counts as on. Calling the handler instead of setting the
            // buttons directly also writes the option back with guide normalised to 1 or 0.
            if (m_Option.guide != 0)
            {
                OnGuideOn();
            }
            else
            {
                OnGuideOff();
            }
        }

        m_VibrateObject = CommonUtil.SearchLinkObject( "Button_switch_1", "linkButton_switch_1", obj);
        if (m_VibrateObject != null)
        {
            // The vibration switch is hidden, and its buttons are not bound here.
            m_VibrateObject.SetActive(false);
        } 

        m_PlayStyleObject = CommonUtil.SearchGroupChild("objPlaymode", obj);
        if (m_PlayStyleObject != null)
        {
            foundObject = CommonUtil.SearchGroupChild( "objImage Button_auto", m_PlayStyleObject.transform);
            if (foundObject != null)
            {
                buttonMessage = foundObject.GetComponent<UIButtonMessage>();
                buttonMessage.target = gameObject;
                buttonMessage.functionName = "OnAuto";
                m_PlayStyleAuto = foundObject.GetComponent<UIImageButton>();
            }
            
            foundObject = CommonUtil.SearchGroupChild( "objImage Button_manual", m_PlayStyleObject.transform);
            if (foundObject != null)
            {
                buttonMessage = foundObject.GetComponent<UIButtonMessage>();
                buttonMessage.target = gameObject;
                buttonMessage.functionName = "OnManual";
                m_PlayStyleManual = foundObject.GetComponent<UIImageButton>();
            }
            
            // Play style is applied before the camera type below. A stored Straight camera then
            // runs OnStraight, which switches play style to manual even if auto was stored.
            if (m_Option.IsManual())
            {
                OnManual();
            }
            else
            {
                OnAuto();
            }
        }

        m_CameraTypeObject = CommonUtil.SearchGroupChild("objCameramode", obj);
        if (m_CameraTypeObject != null)
        {
            foundObject = CommonUtil.SearchGroupChild( "objImage Button_bend", m_CameraTypeObject.transform);
            if (foundObject != null)
            {
                buttonMessage = foundObject.GetComponent<UIButtonMessage>();
                buttonMessage.target = gameObject;
                buttonMessage.functionName = "OnBend";
                m_CameraTypeBend = foundObject.GetComponent<UIImageButton>();
            }
            
            foundObject = CommonUtil.SearchGroupChild( "objImage Button_straight", m_CameraTypeObject.transform);
            if (foundObject != null)
            {
                buttonMessage = foundObject.GetComponent<UIButtonMessage>();
                buttonMessage.target = gameObject;
                buttonMessage.functionName = "OnStraight";
                m_CameraTypeStraight = foundObject.GetComponent<UIImageButton>();
            }
            
            // Camera type comes from PainSys rather than from the option. Any type other than Bend
            // is shown as Straight.
            if (PainSys.GetCameraType() == PainSys.CAMERA_TYPE.Bend)
            {
                OnBend();
            }
            else
            {
                OnStraight();
            }
        }

        foundObject = CommonUtil.SearchGroupChild( "objSlider_BGM", obj );
        if (foundObject != null) 
        {
            m_BGMSlider = foundObject.GetComponent<UISlider>();
            // The stored value is applied before the change handler is attached, so this initial
            // assignment does not reach BGMVolumeChange. The other sliders follow the same order.
            m_BGMSlider.sliderValue = m_Option.bgmVolume;
            m_BGMSlider.onValueChange = new UISlider.OnValueChange(this.BGMVolumeChange);
        }

        foundObject = CommonUtil.SearchGroupChild( "objSlider_SE", obj );
        if (foundObject != null) 
        {
            m_SESlider = foundObject.GetComponent<UISlider>();
            m_SESlider.sliderValue = m_Option.seVolume;
            m_SESlider.onValueChange = new UISlider.OnValueChange(this.SEVolumeChange);
        }

        foundObject = CommonUtil.SearchGroupChild( "objSlider_VOICE", obj );
        if (foundObject != null) 
        {
            m_VoiceSlider = foundObject.GetComponent<UISlider>();
            m_VoiceSlider.sliderValue = m_Option.voiceVolume;
            m_VoiceSlider.onValueChange = new UISlider.OnValueChange(this.VoiceVolumeChange);
        }

        // フリック感度
        foundObject = CommonUtil.SearchGroupChild( "objSlider_FLICK_SENSITIVITY", obj );
        if (foundObject != null) 
        {
            m_FlickSlider = foundObject.GetComponent<UISlider>();
            // The stored sensitivity is cast to float for the slider; FlickSensitivityChange shows
            // it as a percentage in the label.
            m_FlickSlider.sliderValue = (float)m_Option.flickSensitivity;
            m_FlickSlider.onValueChange = new UISlider.OnValueChange(this.FlickSensitivityChange);

            // 閾値の表示
            foundObject = CommonUtil.SearchGroupChild( "objtxt_flick_sensitivity_value", obj );
            // The value label is searched from the window root, not under the slider, and only
            // when the slider exists.
            if( foundObject ) {
                m_FlickLabel = foundObject.GetComponent<UILabel>();
            }
        }


        foundObject = CommonUtil.SearchLinkObject( "Button_close", "linkButton_close", obj );
        if (foundObject != null)
        {
            buttonMessage = foundObject.GetComponent<UIButtonMessage>();
            buttonMessage.target = gameObject;
            buttonMessage.functionName = "OnCancel";
        }
    }

    /// <summary>
    /// The button for the current choice is disabled and the other one is enabled, so the disabled
    /// button marks the selection. Every toggle pair below uses the same pattern.
    /// </summary>
    public void OnGuideOn()
    {   
        if (m_GuideOn != null)
        {
            m_GuideOn.isEnabled = false;
        }

        if (m_GuideOff != null)
        {
            m_GuideOff.isEnabled = true;
        }       

        m_Option.guide = 1;

        PainSys.SetOptionData(m_Option);
    }

    public void OnGuideOff()
    {
        if (m_GuideOn != null)
        {
            m_GuideOn.isEnabled = true;
        }

        if (m_GuideOff != null)
        {
            m_GuideOff.isEnabled = false;
        }       

        m_Option.guide = 0;

        PainSys.SetOptionData(m_Option);
    }

    public void OnVibraOn()
    {   
        if (m_VibrateOn != null)
        {
            m_VibrateOn.isEnabled = false;
        }

        if (m_VibrateOff != null)
        {
            m_VibrateOff.isEnabled = true;
        }       

        m_Option.vibration = 1;

        PainSys.SetOptionData(m_Option);
    }
    
    public void OnVibraOff()
    {
        if (m_VibrateOn != null)
        {
            m_VibrateOn.isEnabled = true;
        }

        if (m_VibrateOff != null)
        {
            m_VibrateOff.isEnabled = false;
        }       

        m_Option.vibration = 0;

        PainSys.SetOptionData(m_Option);
    }

    public void OnAuto()
    {
        if (m_PlayStyleAuto != null)
        {
            m_PlayStyleAuto.isEnabled = false;
        }

        if (m_PlayStyleManual != null)
        {
            m_PlayStyleManual.isEnabled = true;
        }

        m_Option.Auto();
    
        PainSys.SetOptionData(m_Option);
    }

    public void OnManual()
    {   
        if (m_PlayStyleAuto != null)
        {
            m_PlayStyleAuto.isEnabled = true;
        }

        if (m_PlayStyleManual != null)
        {
            m_PlayStyleManual.isEnabled = false;
        }

        m_Option.Manual();

        PainSys.SetOptionData(m_Option);
    }

    public void OnBend()
    {   
        if (m_CameraTypeBend != null)
        {
            m_CameraTypeBend.isEnabled = false;
        }

        if (m_CameraTypeStraight != null)
        {
            m_CameraTypeStraight.isEnabled = true;
        }

        // Camera type is stored through PainSys.SetCameraType, apart from the option data.
        PainSys.SetCameraType(PainSys.CAMERA_TYPE.Bend);
    }

    public void OnStraight()
    {   
        if (m_CameraTypeBend != null)
        {
            m_CameraTypeBend.isEnabled = true;
        }

        if (m_CameraTypeStraight != null)
        {
            m_CameraTypeStraight.isEnabled = false;
        }

        // Choosing the straight camera also forces the play style to manual in the option data,
        // and the play-style buttons are updated to match.
        OnManual();

        // OnManual above has already written the option data before the camera type is set.
        PainSys.SetCameraType(PainSys.CAMERA_TYPE.Straight);
    }

    /// <summary>
    /// This handler is where settings are persisted: the option is pushed once more and
    /// PainSys.Save is called before the window closes.
    /// </summary>
    public void OnCancel()
    {
        PainSys.SetOptionData(m_Option);
        PainSys.Save();

        Close();
    }
    
    public void OnClickADVHistory()
    {
        CommonSys system = CommonSys.GetSystem();
        system.ChangeScene("History");
        Close(true);
    }

    /**
     引き継ぎコードを発行して表示する。
     */
    public void OnClickShift() {
        StartCoroutine(yieldOnClickShift());
    }
    /// <summary>
    /// Points the requester at the PainSys request URL, waits for the login/TransferCode request,
    /// then reads the reply as painTransferPublish_GetData. Only an rslt of 1 opens the code
    /// window; any other result shows nothing. The requester is cleared in both cases so the next
    /// click starts fresh.
    /// </summary>
    private System.Collections.IEnumerator yieldOnClickShift() {
        m_Requester.SetServerName(PainSys.GetRequestURL());
        // 通信を行う
        yield return StartCoroutine(m_Requester.GetRequest("login/TransferCode",false));
        painTransferPublish_GetData getData = m_Requester.GetData<painTransferPublish_GetData>();

        if(getData.rslt == 1) {
            // ウィンドウがNULLだったら生成したのち、有効化する関数を呼ぶ
            if (m_TransferCodeWindow == null)
            {
                // The window is created as a sibling of this one under the same parent. The
                // component is added if the prefab does not carry it.
                GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_transfer_code",
                    "Panel_transfer_code", transform.parent);
                m_TransferCodeWindow = obj.GetComponent<PainTransferCodeWindow>();
                if(m_TransferCodeWindow == null) {m_TransferCodeWindow = obj.AddComponent<PainTransferCodeWindow>();} // ないなら付ける
            } else {
                m_TransferCodeWindow.gameObject.SetActive(true);
            }

            m_TransferCodeWindow.m_PopupEnable = true;

            // 転送コードをセット
            m_TransferCodeWindow.SetData(getData.code);
            // ウィンドウ 開く
            m_TransferCodeWindow.Open();
        }
        m_Requester.Clear();
    }

    /**
        課金済みアイテムのシリアルナンバーを入力させる。
     */
    public void OnClickSerial() {
        // ウィンドウがNULLだったら生成したのち、有効化する関数を呼ぶ
        if (m_SerialWindow == null)
        {
            // Same create-or-reactivate pattern as the transfer-code window. SetParentMenu below
            // hands this option window to the serial window.
            GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_Serial",
                "Panel_Serial", transform.parent);
            m_SerialWindow = obj.GetComponent<PainSerialWindow>();
            if(m_SerialWindow == null) {m_SerialWindow = obj.AddComponent<PainSerialWindow>();} // ないなら付ける
        } else {
            m_SerialWindow.gameObject.SetActive(true);
        }

        m_SerialWindow.m_PopupEnable = true;

        // 親もセットする
        m_SerialWindow.SetParentMenu(this);

        // ウィンドウ 開く
        m_SerialWindow.Open();
    }

    public void OnClickHelp()
    {
        // The help page opens in the shared web window through ShowHtml.
        ShowHtml(PainSys.GetHelpURL());
    }

    private void BGMVolumeChange(float value)
    {
        m_Option.bgmVolume = value;
        // BGM volume is applied to playback at once as well as stored.
        CommonSys.DirectVolumeChange(m_Option.bgmVolume);
        PainSys.SetOptionData(m_Option);
    }

    private void SEVolumeChange(float value)
    {
        m_Option.seVolume = value;
        CommonSys.VolumeSE(m_Option.seVolume);

        // Throttles the preview sound: SE 1 plays only when no SE is playing and the timer has
        // passed. For example, a play at Time.time 2.00 sets the timer to 2.05, so changes before
        // then stay silent.
        if (!CommonSys.IsPlayingSE() && (m_SETimer < Time.time))
        {
            CommonSys.PlaySE(1);
            m_SETimer = Time.time + SE_TIME_INTERVAL;
        }

        PainSys.SetOptionData(m_Option);
    }

    private void VoiceVolumeChange(float value)
    {
        m_Option.voiceVolume = value;
        // Voice volume is only stored; nothing is applied to playback here.
        PainSys.SetOptionData(m_Option);
    }

    private void FlickSensitivityChange( float value ) {
        // Shows the value times 100 with no decimals, so 0.456 becomes "46".
        m_FlickLabel.text = ( value * 100.0f ).ToString("F0");
        m_Option.flickSensitivity = value;
        PainSys.SetOptionData(m_Option);
    }

    /// <summary>
    /// Webページ表示用のウィンドウを開く
    /// </summary>
    public void ShowHtml(string urlData)
    {
        // ウィンドウがNULLだったら検索、なければ生成する
        if (PainMenuWindow.g_HtmlWindow == null)
        {
            string windowName = "Panel_cmn_dialogue_web";
            // The scene is searched first, so a web window already in the scene is reused instead
            // of a second copy being made. The prefab is instantiated only when none is found.
            GameObject foundObject = CommonUtil.SearchGroupChild(windowName, CommonSys.GetSystem().GetSceneTransform());
            if (foundObject == null)
            {
                foundObject = CommonUtil.InstantiatePrefub("Prefabs/common/" + windowName, windowName, CommonSys.GetSystem().GetSceneTransform());
            }
            // The window is cached in the static field on PainMenuWindow. Later calls from any
            // window that uses that field skip the search and only reactivate it.
            PainMenuWindow.g_HtmlWindow = foundObject.GetComponent<PainHtmlWindow>();
        }
        else
        {
            PainMenuWindow.g_HtmlWindow.gameObject.SetActive(true);
        }

        PainMenuWindow.g_HtmlWindow.SetUrl(urlData);
        PainMenuWindow.g_HtmlWindow.Open();
    }

}
