/*
 * A dialog component with a message label, a background that grows with the text, and either a
 * one-button or a two-button group. Awake runs the base setup and then Create, which finds the
 * parts by child name and creates missing button groups through CommonPrefabObject.CreateLink.
 * Create also routes every button's UIButtonMessage to OnClickButton and records the background
 * scale and window position as baselines. SetData then fills the text, resizes from those
 * baselines, shows one button group and stores the callback. OnClickButton turns the pressed
 * button into 1 or 2 and passes it to the callback, or closes the window when no callback was
 * given.
 */
using UnityEngine;
using System;

//-----------------------------------------------------------------------------------------
//! CommonWindow
//!
//! @brief	共通ウィンドウ
//-----------------------------------------------------------------------------------------
public class CommonWindow : WindowBaseUI
{
  //-----------------------------------------------------------------------------------------
  //! BTN_TYPE
  //!
  //! @brief	ボタンの種類
  //-----------------------------------------------------------------------------------------
  public enum BTN_TYPE
  {
    /// <summary>
    /// ONE shows the Button_type1 group and TWO the Button_type2 group; MAX matches no case in
    /// SetData, so both groups stay as they were.
    /// </summary>
    ONE = 0,
    TWO = 1,

    MAX
  };

  // The button number a two-button dialog passes to its callback (OnClickButton).
  public enum SELECTION
  {
    NG = 1,     // objButton_yes
    CANCEL = 2, // objButton_no
  };

  //-----------------------------------------------------------------------------------------
  //! 表示クラス
  //! BGと文字クラス
  //-----------------------------------------------------------------------------------------
  //! Label
  public UILabel m_uiText;

  //! 背景
  public GameObject m_BGObj;

  //! 背景の透明黒
  private GameObject m_BackGround;

  /// <summary>
  /// Baselines taken at the end of Create. SetData and ChangeText compute from them each time, so
  /// repeated calls do not pile up growth.
  /// </summary>
  private Vector3 m_BGScale = Vector3.one;
  private Vector3 m_WindowPos = Vector3.zero;

  protected GameObject m_uiObjWindow;  //!< オブジェクトウィンドウハンドル

  protected GameObject m_uiButtonOne;  //!< ボタン１つのUI格納
  protected GameObject m_uiButtonTwo;  //!< ボタン２つのUI格納

  private BTN_TYPE m_Type;
  private Func< GameObject,int,bool > m_ClickFunc;
  /// <summary>
  /// Last value passed to the callback: 1 for the single button or yes, 2 for no.
  /// </summary>
  private int m_ButtonNo;

  protected UILabel m_CenterButtonLabel;
  protected UILabel m_LeftButtonLabel;
  protected UILabel m_RightButtonLabel;

  //-----------------------------------------------------------------
  //! @brief	初期化.
  //-----------------------------------------------------------------
  public override void Awake()
  {
    // base.Awake registers the animation clips, and Create then finds and wires the parts that
    // SetData needs.
    base.Awake();
    Create();
  }

  //! 作成
  public virtual void Create()
  {
    // Fields set in the Inspector are kept; only null ones are searched for among descendants by
    // name.
    if( m_uiText == null ){
      GameObject uiObj = CommonUtil.SearchGroupChild("objLabel_message", transform );
      m_uiText = uiObj.GetComponent<UILabel>();
    }
    
    if( m_BGObj == null ){
      m_BGObj = CommonUtil.SearchGroupChild("objSprite_wdw_dialog_base", transform );
    }
    
    if( m_uiObjWindow == null ){
      m_uiObjWindow = CommonUtil.SearchGroupChild("objWindow", transform );
    }
    
    // ボタン1
    m_uiButtonOne = CommonUtil.SearchGroupChild("Button_type1", transform );
    // Button groups are searched each time Create runs, and a missing one is created as a link
    // under this window.
    if( m_uiButtonOne == null ){
      m_uiButtonOne = CommonPrefabObject.CreateLink("linkButton_type1", transform);
    }
    
    if( m_uiButtonOne != null ){
      GameObject uiObj = CommonUtil.SearchGroupChild("objButton", m_uiButtonOne.transform );
      
      // The button is moved to the window's layer, and its message is pointed at this window's
      // OnClickButton.
      uiObj.layer  = gameObject.layer;
      
      UIButtonMessage uiBM  = uiObj.GetComponent<UIButtonMessage>();
      
      uiBM.target = gameObject;
      uiBM.functionName = "OnClickButton";
      
      if( m_CenterButtonLabel == null ){
        m_CenterButtonLabel = uiObj.GetComponentInChildren<UILabel>();
      }
      
      // The group starts hidden; SetData chooses which group to show.
      m_uiButtonOne.SetActive(false);
    }
    
    // ボタン2
    m_uiButtonTwo = CommonUtil.SearchGroupChild("Button_type2", transform );
    if( m_uiButtonTwo == null ){
      m_uiButtonTwo = CommonPrefabObject.CreateLink("linkButton_type2", transform);
    }
    if( m_uiButtonTwo != null ){
      // Both buttons send to OnClickButton, which tells them apart by the names objButton_yes and
      // objButton_no.
      GameObject uiObj = CommonUtil.SearchGroupChild("objButton_yes", m_uiButtonTwo.transform );
      
      uiObj.layer  = gameObject.layer;
      
      UIButtonMessage uiBM  = uiObj.GetComponent<UIButtonMessage>();
      
      uiBM.target = gameObject;
      uiBM.functionName = "OnClickButton";
      
      if( m_LeftButtonLabel == null ){
        m_LeftButtonLabel = uiObj.GetComponentInChildren<UILabel>();
      }
      
      uiObj = CommonUtil.SearchGroupChild("objButton_no", m_uiButtonTwo.transform );
      
      uiObj.layer  = gameObject.layer;
      
      uiBM  = uiObj.GetComponent<UIButtonMessage>();
      
      uiBM.target = gameObject;
      uiBM.functionName = "OnClickButton";

      if( m_RightButtonLabel == null ){
        m_RightButtonLabel = uiObj.GetComponentInChildren<UILabel>();
      }
      
      m_uiButtonTwo.SetActive(false);
    }

    if( m_BGObj != null ){
      m_BGScale = m_BGObj.transform.localScale;
    }

    if( m_uiObjWindow != null ){
      m_WindowPos = m_uiObjWindow.transform.localPosition;
    }

  }

  //! データ設定
  public virtual void SetData( string strText, BTN_TYPE type, Func<GameObject,int,bool> func )
  {
    // コールバック設定
    m_ClickFunc = func;

    // テキスト設定
    m_uiText.text = strText;

    // Text height in the window's units: relativeSize.y times the label's y scale, so
    // relativeSize.y 2 at scale 24 gives 48.
    float sizeY = (m_uiText.relativeSize.y * m_uiText.transform.localScale.y);

    // With a baseline background y scale of 100 and sizeY 48, the background becomes 148 tall and
    // the window moves down by 24, half the growth.
    if( m_BGObj != null ){
      // サイズ補正
      m_BGObj.transform.localScale = new Vector3( m_BGScale.x, m_BGScale.y + sizeY, m_BGScale.z );

      // 位置補正
      m_uiObjWindow.transform.localPosition = new Vector3( m_WindowPos.x, m_WindowPos.y-sizeY/2f, m_WindowPos.z );
    }

    m_Type = type;

    switch( type )
    {
      case BTN_TYPE.ONE:
        if( m_uiButtonOne != null ){
          m_uiButtonOne.SetActive(true);
          
          // The group object's own layer is set to the window's layer; its children's layers are
          // not changed here.
          m_uiButtonOne.layer = gameObject.layer;
        }
        
        if( m_uiButtonTwo != null ){
          m_uiButtonTwo.SetActive(false);
          
          m_uiButtonTwo.layer = gameObject.layer;
        }
        break;
      case BTN_TYPE.TWO:
        if( m_uiButtonOne != null ){
          m_uiButtonOne.SetActive(false);
          
          m_uiButtonOne.layer = gameObject.layer;
        }

        if( m_uiButtonTwo != null ){
          m_uiButtonTwo.SetActive(true);
          
          m_uiButtonTwo.layer = gameObject.layer;
        }
        break;
    }
  }

  public virtual BTN_TYPE GetButtonType()
  {
    return m_Type;
  }
  public virtual void OnClickButton( GameObject obj )
  {
    // Defaults to 1, so the single-button type and any unmatched name both report 1.
    m_ButtonNo = 1;

    switch( m_Type )
    {
      case BTN_TYPE.ONE:
        
        break;
      case BTN_TYPE.TWO:

        if(obj.name == "objButton_yes"){
          m_ButtonNo = 1;
        }

        if(obj.name == "objButton_no"){
          m_ButtonNo = 2;
        }
        break;
    }
    
    // With a callback the window stays open, and the callback decides whether to Close; without
    // one, any click closes it.
    if( m_ClickFunc != null ){
      m_ClickFunc.Invoke(obj, m_ButtonNo);
    }else{
      Close();
    }
  }

  public virtual void ScalingBackGround(Vector3 scale)
  {
    // Looked up lazily and cached; if it is not found, the search runs again on the next call.
    if( m_BackGround == null ){
      m_BackGround = CommonUtil.SearchGroupChild("objSprite_bg_black", transform );
    }
    
    if( m_BackGround != null ){
      m_BackGround.transform.localScale = scale;
    }
  }

  public virtual void ChangeButtonLabel( string left, string right = "" )
  {
    // left labels both the single button and the two-button left button; right labels only the
    // right button, and its default empty string clears it.
    if( m_CenterButtonLabel != null ){
      m_CenterButtonLabel.text = left;
    }

    if( m_LeftButtonLabel != null ){
      m_LeftButtonLabel.text = left;
    }
    
    if( m_RightButtonLabel != null ){
      m_RightButtonLabel.text = right;
    }
  }

  /// <summary>
  /// Resizes exactly as SetData does but leaves the buttons, callback and type unchanged.
  /// </summary>
  public virtual void ChangeText( string strText )
  {
    // テキスト設定
    m_uiText.text = strText;
    
    float sizeY = (m_uiText.relativeSize.y * m_uiText.transform.localScale.y);
    
    if( m_BGObj != null ){
      // サイズ補正
      m_BGObj.transform.localScale = new Vector3( m_BGScale.x, m_BGScale.y + sizeY, m_BGScale.z );

      // 位置補正
      m_uiObjWindow.transform.localPosition = new Vector3( m_WindowPos.x, m_WindowPos.y-sizeY/2f, m_WindowPos.z );
    }
  }
}
