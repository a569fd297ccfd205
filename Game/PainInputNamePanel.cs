using UnityEngine;
using System.Collections;

public class PainInputNamePanel : WindowBaseUI 
{
	/// <summary>
	/// The m_ui input.
	/// </summary>
	public UIInput 		uiInput;
	public GameObject	errorObject;
	
	private PainMsgpackSerializer	m_Requester;
	private bool isAction = false;		// Communication During
	private UILabel		errorLabel;
	private UIButton	decide;
	private bool		isDecide = false;
	private PainInputName m_Base;
	
	private bool m_ButtonEnable = true;

	public override void Awake()
	{
		base.Awake();
		Create();
	}
	
	/// <summary>
	/// Create this scene.
	/// </summary>
	public void Create()
	{
		GameObject obj = null;

		m_ButtonEnable = true;

		if (m_Requester == null) {
			m_Requester = new PainMsgpackSerializer ();
		}

		// Support English / Chinese.
		if (uiInput != null) {
			uiInput.onSubmit = new UIInput.OnSubmit (OnSubmit);
			uiInput.label.text = PainSys.GetText ("InputName", 180110);
		}

		if (errorObject != null)
		{
			errorLabel = errorObject.GetComponentInChildren<UILabel>();
			errorObject.SetActive( false );
		}

		CommonUtil.SearchLinkButton("Button_type1", "linkButton_type1", base.transform, base.gameObject, "OnClickDecide");
		
		// Maintain the temporary object
		obj = (CommonUtil.SearchGroupChild("Button_type1", base.transform, 0) as GameObject);
		if (obj != null) decide = obj.GetComponentInChildren<UIButton>();
		
		// At first invalidity
		SwitchButton(false);
	}
	
	/// <summary>
	/// Called when this instance is submit.
	/// </summary>
	/// <param name="inputString">Input string.</param>
	public void OnSubmit( string inputString )
	{
		// The change of button ON/OFF when nothing is input
		if( string.IsNullOrEmpty( inputString ) ){ 
			
			// Prohibit acceptance of the invalid value
			SwitchButton(false);
		} else {
			// An input value is accepted
			SwitchButton(true);
		}
	}

	/// <summary>
	/// It logs in at the user ID of the name that entered from the name entry window(PostRequest) at The decision button pressing .
	/// </summary>
	public void OnClickDecide()
	{
		// It acquires any arguments at a time.
		string user_name = uiInput.text;

		Debug.Log("input:" + user_name);
		if (!isDecide) {
			return;
		}

		// Sending is blocked while a request is in flight or after a successful send, so repeated
		// taps post only once.
		if ( m_ButtonEnable == true && m_Requester != null && !isAction)
		{
			m_ButtonEnable = false;
			isAction = true;
			StartCoroutine(SendData(user_name));
		}
	}

	/// <summary>
	/// Sends the data.
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="user_name">User_name.</param>
	private IEnumerator SendData( string user_name )
	{
		string user_id		= string.Empty;
		string friend_code	= string.Empty;

		// Get a system
		m_Base = CommonSys.GetSystem() as PainInputName;

		// Communication, wait for it to start here.
		m_Base.OpenConnecting();



		// Prepare for the transmission called by the registration.
		painNewUserEntry_SendData	sendData	= new painNewUserEntry_SendData();

		// As for the stored object.
		sendData.userName = user_name;

		// Server registration
		m_Requester.SetServerName(PainSys.GetRequestURL());

		// The connecting indicator stays open until the request returns, whether it succeeded or
		// failed.
		yield return StartCoroutine(m_Requester.PostRequest("login/Entry", sendData, false));

		int ret_code = 0; //OK

		// Take the data.
		var getData = m_Requester.GetData<painNewUserEntry_GetData>();
		if ( getData != null && getData.rslt == (int)PAIN_ERR.RESULT.OK )
		{
			user_id			= getData.user_id;
			friend_code		= getData.friendCode;

			// Record data
			Result( user_id, user_name, friend_code, ret_code );

			// Store the player name
			(CommonSys.GetSystem() as PainSys).GetADV().Playername =  user_name;


		} else {


			// After a failed or empty response, allow another try with the same or an edited name.
			m_ButtonEnable = true;
		}

		// Clear the process as communication hereafter here.
		m_Requester.Clear();

		// Communication, end the wait here.
		m_Base.CloseConnecting();

		// As for communication termination.
		isAction = false;

		// isAction is reset on both paths, but m_ButtonEnable stays false after success so the
		// name cannot be sent twice.
		yield return null;
	}

	/// <summary>
	/// OK disposition enabled
	/// </summary>
	/// <param name="isEnable">If set to <c>true</c> is enable.</param>
	private void SwitchButton( bool isEnable )
	{
		// isDecide mirrors the button state, because OnClickDecide checks the flag rather than the
		// widget.
		if (decide != null) decide.isEnabled = isEnable;
		isDecide = isEnable;
	}

	/// <summary>
	/// The treatment is made in a relative parent class when processing is completed succeeds when the account is registered.
	/// </summary>
	/// <param name="user_id">User_id.</param>
	/// <param name="user_name">User_name.</param>
	/// <param name="friend_code">Friend_code.</param>
	/// <param name="ret_code">Ret_code.</param>
	private void Result( string user_id, string user_name, string friend_code, int ret_code)
	{
		// ret_code is always 0 here, so the save and scene change always run.
		if( ret_code == 0 )
		{
			// Save process
			// * When you save the file as usual in the system class, the data in the disk is set to the newest and saved anyway despite the information overwritten on the memory after a while. 
			//   * Because use the asynchronous communications are , reliance of the sequence is . 
			//   * Since , read saved disk data in the next class with the data are saved in this class. 
			m_Base.NewUserEntry(user_id, user_name, friend_code);
			
			// Open event of the processing transmission and next. 
			StartCoroutine(NextScene());
		} else {
			m_ButtonEnable = true;
		}
	}
	
	/// <summary>
	/// It makes the start adventure(ADV) of EPUB file decision.
	/// </summary>
	/// <returns>The scene.</returns>
	private IEnumerator NextScene()
	{
		// The tutorial progress is advanced to STAGE_SELECT before the opening ADV runs, and the
		// ADV returns to Stageselect.
		var sys				= CommonSys.GetSystem() as PainSys;

        yield return StartCoroutine(sys.SetTutorialForward(PainSys.TUTORIAL_NO.STAGE_SELECT));

		sys.ChangeSceneAdv( "ADV/script_ADV_0_2", PainSys.GetUserName(), "Stageselect" , true);
	}
}
