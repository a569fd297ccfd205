/*
 * Window where the player enters a transfer code. Create wires up the input field and the OK and
 * skip buttons, and OnSubmit enables OK only for non-empty input. OnClickDecide runs SendData,
 * which posts the code to the server. On success the callback given to SetData receives the user
 * ID and friend code and the window closes; skipping closes it and passes two empty strings.
 */
using System.Collections;
using UnityEngine;

public class PainTitleTransferWindow : WindowBaseUI
{
    public UILabel message;

    PainSys m_Base;

    /// <summary>
    /// サーバへのリクエスト実行に使用するリクエスターインスタンス
    /// </summary>
    PainMsgpackSerializer m_Requester;

    UIInput uiInput;

    UIButton decide;
    /// <summary>
    /// Set while a request runs, so repeated presses do not start a second request.
    /// </summary>
    bool isAction = false;
    /// <summary>
    /// Mirrors the enabled state of the OK button. OnClickDecide does nothing while this is false.
    /// </summary>
    bool isDecide = false;
    /// <summary>
    /// Receives the user ID and friend code. Without it, a successful transfer leaves the window
    /// open.
    /// </summary>
    System.Func<string, string, bool> requestFunc = null;

    CommonWindow dialogue;

    public override void Awake()
    {
        base.Awake();

        m_Base = CommonSys.GetSystem() as PainSys;
        Create();
    }

    //!< 作成
	public void Create()
	{
		Transform _parentTransform = base.transform;

	    if(m_Requester == null)
	    {
		    m_Requester = new PainMsgpackSerializer();
		}

		GameObject _parentObject = null;
		GameObject _childObject = null;		
		UIButtonMessage uiMessage = null;
		UILabel uiLabel = null;
		
		// Input
		
		_childObject = CommonUtil.SearchGroupChild("objInput_data", _parentTransform);
		if (_childObject != null)
		{
			uiInput = _childObject.GetComponent<UIInput>();
		}
		
		if (uiInput != null)
		{
			uiInput.onSubmit = OnSubmit;
			uiInput.label.text = PainSys.GetText("Install", 251110);
		}
		
		// Button
		_parentObject = CommonUtil.SearchGroupChild("Button_type2", _parentTransform);
		
		// LinkPrefab
		if (_parentObject == null)
		{
			// Creates the linked button prefab when the button group is not already in the window.
			_parentObject = CommonPrefabObject.CreateLink("linkButton_type2", _parentTransform);
		}
		
		if (_parentObject != null)
		{
			_childObject = CommonUtil.SearchGroupChild("objButton_yes", _parentObject.transform);
			if (_childObject != null)
			{
				decide = _childObject.GetComponent<UIButton>();
				uiMessage = _childObject.GetComponent<UIButtonMessage>();
				uiMessage.target = gameObject;
				uiMessage.functionName = "OnClickDecide";
				
				uiLabel = _childObject.GetComponentInChildren<UILabel>();
				uiLabel.text = "OK";
			}
			
			_childObject = CommonUtil.SearchGroupChild("objButton_no", _parentObject.transform);
			if (_childObject != null)
			{
				uiMessage = _childObject.GetComponent<UIButtonMessage>();
				uiMessage.target = gameObject;
				uiMessage.functionName = "OnClickCancel";
				
				uiLabel = _childObject.GetComponentInChildren<UILabel>();
				uiLabel.text = "スキップ";
			}
		}

        if(message != null)
        {
            message.text = PainSys.GetText("Install", 251120);
        }
		
		// OK stays disabled until the input is submitted with text.
		SwitchButton(false);
    }

    //!< アプリ起動時のコードを使った連携
    public void SetData(System.Func<string, string, bool> func)
    {
        requestFunc = func;
    }

    /// <summary>
    /// ボタンのスイッチ
    /// </summary>
    private void SwitchButton(bool isEnable)
    {
        if (decide != null)
        {
            decide.isEnabled = isEnable;
        }
        isDecide = isEnable;
    }

    /// <summary>
    /// ボタンのスイッチ
    /// </summary>
    public void OnSubmit(string inputString)
    {
        if (string.IsNullOrEmpty(inputString))
        {
            SwitchButton(false);
        }
        else
        {
            SwitchButton(true);
        }
    }

    /// <summary>
    /// ボタン押下
    /// </summary>
    public void OnClickDecide()
    {
        if (uiInput == null)
        {
            return;
        }

        // Reads the field's current text, which may differ from the string last passed to
        // OnSubmit.
        string _update = uiInput.text;
        Debug.Log("input!:"+ _update);

        // 有効ではない
        if (isDecide == false)
        {
            return;
        }

        // データを引継
        if (m_Requester != null && isAction == false)
        {
            isAction = true;
            StartCoroutine(SendData(_update));
        }
    }

    /// <summary>
    /// キャンセルボタン押下
    /// </summary>
    public void OnClickCancel()
    {
        // Calls back with two empty strings to signal that the transfer was skipped.
        Close(false);

        if (requestFunc != null)
        {
            requestFunc(string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// データ送信
    /// </summary>
    public IEnumerator SendData(string code)
    {
        string user_id = string.Empty;
        string friend_code = string.Empty;
	    m_Base.OpenConnecting();
	    
	    m_Requester.SetServerName(PainSys.GetRequestURL());

        painTransfer_SendData _sendData = new painTransfer_SendData();
        _sendData.code = code;

        yield return StartCoroutine(m_Requester.PostRequest("login/Transfer", _sendData, false));
        painTransfer_GetData _getData = m_Requester.GetData<painTransfer_GetData>();
        // The response is read before Clear, and the connecting indicator closes whether or not
        // the request succeeded.
        m_Requester.Clear();
	    m_Base.CloseConnecting();
        
        // Any result other than rslt 1, or no response at all, keeps the window open for another
        // try.
        if (_getData != null && _getData.rslt == 1)
        {
            //!< 成功
            user_id = _getData.user_id;
            friend_code = _getData.friendCode;

            if(requestFunc != null)
            {
                //!< ユーザーIDによるリクエスト
                requestFunc(user_id, friend_code);
                Close(false);
            }
        }
        // Reset last, so OK can be pressed again after a failure.
        isAction = false;
    }
}
