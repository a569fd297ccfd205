/*
 * Drives the install scene from Update through a state machine held in m_Mode. It fetches the
 * server file list, compares app versions, checks free storage and shows a start menu. After the
 * user starts, it downloads each file not already cached, then moves to the next scene. Create
 * sets START. WaitReadServerFileList, the menu callbacks and the SetUpdateFile coroutine move the
 * mode forward, partly through m_Mode++, so the enum order matters. Downloads run one file at a
 * time through ReadFileUpdate, which alternates between issuing a request on the shared
 * m_Requester and polling it. Error modes open a one-button window and park in WAIT until the user
 * restarts the scene or leaves for the store.
 */
using UnityEngine;
using System.Collections;

public class PainMainInstall : PainSys
{
	/// <summary>
	/// The order of these values matters because the code steps with m_Mode++: SetUpdateFile moves
	/// UPDATE_CHECK_WAIT to UPDATE_CHECK, and Update moves UPDATE_CHECK to FILE_LOAD.
	/// </summary>
	enum MODE
	{
		NON				=0,
		START			,
		MENU			,
		FILELIST_LOAD	,
		UPDATE_CHECK_WAIT	,
		UPDATE_CHECK	,
		FILE_LOAD		,
		MAINTENANCE		,
		SERVER_ERR		,
		VERSION_UP		,
		SIZE_OVER		,
		COMMON_SET		,
		TITLE			,
		RELOAD			,
		TRANSFER_CODE	,
		WAIT			,
		DONE			,
	}

	/// <summary>
	/// Set by AsyncReadServerFileUpdate so that WaitReadServerFileUpdate polls with the matching
	/// wait routine.
	/// </summary>
	enum READ_TYPE
	{
		FILE	=0	,
		ASSET_BUNDLE,
	}

	/// <summary>
	/// Tip cycle used by UpdateTips: INIT and WAIT run once per cycle start, then DISP and
	/// DISP_WAIT alternate; INIT to WAIT to DISP relies on this order through m_TalkMode++.
	/// </summary>
	enum TALK
	{
		INIT			=0,
		WAIT			,
		DISP			,
		DISP_WAIT		,
	}

	/// <summary>
	/// Start applies MAX_DISK_SPACE as the Unity cache limit. SetUpdateFile cleans the whole cache
	/// once the occupied space reaches this limit plus OVER_DISK_SPACE (100 * 1024 * 1024 =
	/// 104857600 bytes).
	/// </summary>
	const long		MAX_DISK_SPACE	=4194304000;
	const long		OVER_DISK_SPACE	=100 * 1024 * 1024;

	// リトライカウント
	const int		RETRY_COUNT		= 32	;


	/// <summary>
	/// Empty means no target scene has been chosen yet. CheckUser and ResultTransfer fill it; TITLE
	/// picks a default only if it is still empty.
	/// </summary>
	string nextScene = string.Empty;

	/// <summary>
	/// The six core resources: SetUpdateFile loads them eagerly from cache, ReadFileUpdate keeps
	/// them loaded after download, and COMMON_SET marks them as not deletable.
	/// </summary>
	public	const	string		COMMON_FILENAME		="common"		;
	public	const	string		COMMON_TEX_FILENAME	="tx_common"	;
	public	const	string		ADV_COMMON_FILENAME	="ADVCommon"	;
	public	const	string		TEXT_FILENAME		="Text"			;
	public	const	string		SOUND_FILENAME		="BGM"			;
	public	const	string		SE_FILENAME			="SE"			;


	/// <summary>
	/// Seconds and counts for the loading tips: the first tip appears 5 s into FILE_LOAD, each
	/// stays 8 s with a 5 s gap, the first 3 follow a fixed order, and later ones are drawn from a
	/// random range.
	/// </summary>
	public	const	float	TALK_FIRST_TIMER =	5.0f;
	public	const	float	TALK_WAIT_TIMER  =	5.0f;
	public	const	float	TALK_DISP_TIMER  =	8.0f;
	public	const	int		TALK_FIXED_NUM = 3;
	public	const	int		TALK_RAND_NUM  = 7;

	/// <summary>
	/// Fallback clips for PlayTitleVoice, used only when the voice list prefab cannot be loaded or
	/// played.
	/// </summary>
	public	AudioClip [] m_AudioClips;

	/// <summary>
	/// One requester is reused for the file list, the transfer code and every download; callers
	/// Clear it after reading each result.
	/// </summary>
	PainMsgpackSerializer	m_Requester;
	UILabel			m_uiVer;

	PainTipsWindow	m_TalkWindow;
	/// <summary>
	/// Name of the file currently downloading, used for registration and error logs.
	/// </summary>
	string			m_ActiveReadFileName;
	/// <summary>
	/// Counts hash mismatches on the current file; reset to 0 on a good download, and
	/// ReadFileUpdate retries while it is above zero.
	/// </summary>
	int				m_ActiveReadErrorCount;

	/// <summary>
	/// Index of the next file in m_ReadFileList; m_UpdateFileMax is that list's length.
	/// </summary>
	int			m_UpdateFileNum;
	int			m_UpdateFileMax;
	/// <summary>
	/// 0 means the next request still has to be issued; any other value means the request is being
	/// polled.
	/// </summary>
	int			m_ReadFileMode;
	FILE_LIST_DATA			m_ReadFileInfo;
	FILE_LIST[]				m_ReadFileList;
	READ_TYPE				m_ReadType;
	/// <summary>
	/// True while the text resource is being reparsed after its download; COMMON_SET waits until it
	/// drops back to false.
	/// </summary>
	bool					m_LoadTextEnable;

	CommonWindow			m_CommonWindow;
	CommonWindow			m_ReLoadWindow;
	PainInstallBarWindow	m_ProgressBarWindow;

	MODE			m_Mode;
	/// <summary>
	/// Blocks repeated menu button presses. OnClickReLoadCheck and OnCloseTransferCode clear it;
	/// OnClickStart sets it.
	/// </summary>
	bool			m_ClickCheck;

	TALK			m_TalkMode;
	float			m_TalkTimer;
	int				m_TalkCount;

	PainInstallMenuWindow	m_InstallMenuWindow;
	PainTransferCodeWindow	m_TransferCodeWindow;

	PainTitleTransferWindow	transferWindow;

	/// <summary>
	/// Keeps a second CheckUser coroutine from starting while one is still running.
	/// </summary>
	bool			isAction;


	/**
	 * Awake
	 *  シーンが生成されたタイミングで一度だけ呼び出されます。
	 */
	public override void Awake()
	{
		base.Awake();

		// 下のStart関数で使う変数を事前に初期化しておく
		// あまり複雑な処理はここでは書かず、基礎部分の初期化処理をしておくのが良い。
		First();
		cmnPlatform.Install();
		LockButton();
		CreateFade();

		m_TalkMode = TALK.INIT;

		m_Voice = null;
	}

	/**
	 * Start
	 *  Awakeと同じタイミングで呼び出されていましたが、
	 *  Awake→Start→Update→LateUpdateの順で呼び出されるようになりました。
	 */
	public void Start()
	{
		// Set before any asset bundle is cached, so that downloads in this scene already use the
		// raised limit.
		UnityEngine.Caching.maximumAvailableDiskSpace	= MAX_DISK_SPACE;

		m_Requester = new PainMsgpackSerializer();

		// The result of loading saved data is not acted on; startup continues either way.
		if (!PainSys.Load(true))
		{
		}

		// SD固定？？
		CommonSys.g_FileMode = CommonSys.FILE_MODE.SD;

		SetActiveMenu(false, true);


		CommonSys.PlayBGM(CommonResources.Load("Sounds/BGM/bgm01",typeof(AudioClip))as AudioClip, 1.0f, 0f, true);
		// Until Create finishes and sets START, m_Mode stays at its default NON, so Update only
		// runs base.Update.
		StartCoroutine(Create());
	}

	protected override void LoadGlobalMenu()
	{
	}

	public IEnumerator Create()
	{

		GameObject	objTemp;
		
		objTemp	= CommonUtil.SearchGroupChild("Panel_agecheck",transform,0);
		if(objTemp!=null)
		{
			objTemp.SetActive(false);
		}


		objTemp	= CommonUtil.SearchGroupChild("objLabel_version", transform, 0);
		if(objTemp!=null)
		{
			m_uiVer	= objTemp.GetComponent<UILabel>();
			// The suffix shows which server base URL is active: the staging URL adds "st", one
			// known host adds nothing, another adds "tes", and any other adds "de".
			m_uiVer.text = "ver. 1.0.1";

			if(PainSys.GetBaseURL() == SV_STAGE_APP_URL)
			{
				m_uiVer.text += "st";
			}
			else if(PainSys.GetBaseURL() == "http://app.game-data.example/")
			{
			}
			else if(PainSys.GetBaseURL() == "http://203.0.113.61/")
			{
				m_uiVer.text += "tes";
			}
			else
			{
				m_uiVer.text += "de";
			}
		}

		BeforeStart();
		CommonSys.PlayBGM(CommonResources.Load("Sounds/BGM/bgm01",typeof(AudioClip))as AudioClip, 1.0f, 0f, true);
		// Waiting for AfterStart here means the file list request made in START is only sent after
		// that setup has completed.
		yield return StartCoroutine( AfterStart() );

		StartCoroutine(PlayTitleVoice());
		m_Mode	= MODE.START;

	}

	/**
	 * CreateTalkWindow
	 */
	public PainTipsWindow CreateTalkWindow(string [] message, System.Func<bool>	func= null)
	{
		// Only one tip window exists: it is built from the prefab on the first call, reactivated
		// afterwards, and its message is replaced on every call.
		Transform t	= GetUIActorTransform();

		if(m_TalkWindow==null)
		{
			GameObject	obj		= CommonUtil.InstantiatePrefub("Prefabs/common/Panel_kaguya","Panel_kaguya",t);
			m_TalkWindow	= obj.GetComponent<PainTipsWindow>();
		}
		else
		{
			m_TalkWindow.gameObject.SetActive(true);	
		}

		m_TalkWindow.SetData(message,null,false,func);
		m_TalkWindow.transform.position	= Vector3.zero;
		m_TalkWindow.Open();
		m_TalkWindow.FadeIn();

		return m_TalkWindow;
	}


	/**
	 * ファイルリスト読み込み
	 */

	public void AsyncReadServerData_init()
	{
		painFileList_SendData	iSendData;

		iSendData = new painFileList_SendData();

		// Posts an empty request to the file list endpoint. Only iPhone uses its own list; Android
		// and every other platform use the Android list. WaitReadServerFileList polls the result.
		m_Requester.SetServerName(PainSys.GetRequestURL());

		if(Application.platform==RuntimePlatform.Android)
		{
			m_Requester.AsyncPostWWW("filelist/FilelistAndroid",iSendData);
		}
		else if(Application.platform==RuntimePlatform.IPhonePlayer)
		{
			m_Requester.AsyncPostWWW("filelist/FilelistiPhone",iSendData);
		}
		else
		{
			m_Requester.AsyncPostWWW("filelist/FilelistAndroid",iSendData);
		}
	}

	/// <summary>
	/// Returns true only when the list arrived and every check passed. It returns false while the
	/// request is pending (mode unchanged), or after switching m_Mode to SERVER_ERR, MAINTENANCE,
	/// START, VERSION_UP or SIZE_OVER.
	/// </summary>
	public bool WaitReadServerFileList()
	{
		if( !m_Requester.WaitPostWWW() )
		{
			return false;
		}
		if(m_Requester.GetErrorNo() != cmnSerializer.ERR_CODE.ERR_NON)
		{
			m_Mode	= MODE.SERVER_ERR;
			return false;
		}
		painFileList_GetData	iGetData;

		iGetData = m_Requester.GetData<painFileList_GetData>();
		// Any result other than 1 is treated as maintenance.
		if(iGetData.rslt!=1)
		{
			Debug.Log("FileList Result : "+iGetData.rslt);
			m_Mode	= MODE.MAINTENANCE;
			m_Requester.Clear();
			return false;
		}
		// iGetDataからFILE_LIST_DATAを作る
		m_ReadFileInfo = LitJson.JsonMapper.ToObject<FILE_LIST_DATA>(iGetData.fileList);




		m_Requester.Clear();

		// Versions compare as integers with the dots removed, for example "1.0.2" becomes 102 and
		// "1.0.1" becomes 101.
		int localVer = VersionStrToInt(PAIN_VER);
		int revVer = VersionStrToInt(m_ReadFileInfo.ver);
		// When the app is newer than the server list, it points the base URL at the review server,
		// saves it, and goes back to START to fetch that server's list instead.
		if(localVer > revVer)
		{
			PainSys.SetBaseURL(SV_REVIEW_APP_URL, "http://res.game-data.example/");
			PainSys.Save();
			
			m_Mode	= MODE.START;
			return false;
		}
		else if(localVer < revVer)
		{
			m_Mode	= MODE.VERSION_UP;
			return false;
		}
		// 容量計算
		int diskSize = int.Parse(m_ReadFileInfo.diskSize);
		Debug.Log("diskSize = " + diskSize);
		Debug.Log("GetInternalStorageSize = " + cmnPlatform.GetInternalStorageSize() + "KByte");
		Debug.Log("GetExternalUseableSize = " + cmnPlatform.GetExternalUseableSize() + "KByte");
		if(CommonSys.g_FileMode == CommonSys.FILE_MODE.SD)
		{

			if(diskSize > 0)
			{
				// Platform storage sizes are in KB, hence * 1024L. Space already taken by the
				// Unity cache and the serializer cache is counted as available. SIZE_OVER is
				// reached only when both internal and external storage fall short.
				long totalSize = cmnPlatform.GetInternalStorageSize() * 1024L + Caching.spaceOccupied + cmnSerializer.GetUseCacheSize();
				Debug.Log("totalSize = " + totalSize);
				if(totalSize < diskSize)
				{
					long totalSDSize = cmnPlatform.GetExternalUseableSize() * 1024L + Caching.spaceOccupied + cmnSerializer.GetUseCacheSize();
					Debug.Log("totalSDSize = " + totalSDSize);
					if(totalSDSize < diskSize)
					{
						m_Mode = MODE.SIZE_OVER;
						return false;
					}
				}
			}
		}
		else
		{
			if(diskSize > 0)
			{
				// Outside SD mode only internal storage and the Unity cache are counted, and there
				// is no external fallback.
				long totalSize = cmnPlatform.GetInternalStorageSize() * 1024L + Caching.spaceOccupied;
				Debug.Log("totalSize = " + totalSize);
				if(totalSize < diskSize)
				{
					m_Mode = MODE.SIZE_OVER;
					return false;
				}
			}
		}

		SetFoxSDK(iGetData.foxEnable);

		if(GetFoxSDK() == 1)
		{
		}

		return true;
	}

	public void SetStart()
	{
		OpenConnecting();
		AsyncReadServerData_init();
	}



	public override void Update()
	{
		switch(m_Mode)
		{
		case MODE.WAIT:
		case MODE.DONE:
			break;
		case MODE.NON:
		default:
			base.Update();
			break;
		}

		switch (m_Mode)
		{
		case MODE.START:
			SetStart();
			m_Mode	= MODE.FILELIST_LOAD;
			break;

		case MODE.FILELIST_LOAD:
			// Stays in FILELIST_LOAD while the request is pending; any failure has already
			// switched m_Mode inside the call.
			if( WaitReadServerFileList() )
			{
				m_Mode	= MODE.MENU;
			}
			break;

		// Also reached again from OnCloseTransferCode, which closes the connecting indicator and
		// shows the menu once more.
		case MODE.MENU:
			CloseConnecting();
			CreateMenuWindow();
			// アップデート開始を待つ。
			m_Mode	= MODE.UPDATE_CHECK_WAIT;
			break;

		// Idle until the SetUpdateFile coroutine, started from OnClickStart, finishes building
		// m_ReadFileList and steps the mode forward.
		case MODE.UPDATE_CHECK_WAIT:
			break;

		case MODE.UPDATE_CHECK:
			m_UpdateFileNum	= 0;
			m_UpdateFileMax	= m_ReadFileList.Length;
			// When every file is already cached, downloading is skipped and the flow goes straight
			// to COMMON_SET.
			if(m_UpdateFileMax == 0)
			{
				m_Mode	= MODE.COMMON_SET;
				return;
			}

			// Auto sleep is off for the whole download; it is turned back on at completion and in
			// every error mode.
			cmnPlatform.SetAutoSleepOff();
			CreateProgressBarWindow(m_UpdateFileNum + 1, m_UpdateFileMax);
			m_Mode++;
			break;
		case MODE.FILE_LOAD:
			UpdateTips();
			// ReadFileUpdate returns true only after the last file, and then the saved data is
			// written once.
			if( ReadFileUpdate() )
			{
				PainSys.Save();
				cmnPlatform.SetAutoSleepOn();
				m_Mode	= MODE.COMMON_SET;
			}
			break;

		case MODE.COMMON_SET:
			// Waits for LoadTextFile2 to finish, so the text resource is parsed before the scene
			// changes.
			if(m_LoadTextEnable) break;

			CommonResources.SetDeleteEnable(COMMON_FILENAME		, false);
			CommonResources.SetDeleteEnable(COMMON_TEX_FILENAME	, false);
			CommonResources.SetDeleteEnable(ADV_COMMON_FILENAME	, false);
			CommonResources.SetDeleteEnable(TEXT_FILENAME		, false);
			CommonResources.SetDeleteEnable(SOUND_FILENAME		, false);
			CommonResources.SetDeleteEnable(SE_FILENAME			, false);

			if(m_ProgressBarWindow != null) {
			m_ProgressBarWindow.Close(false);
			}

			m_Mode	= MODE.TITLE;
			break;

		case	MODE.TITLE:
			// Switching to WAIT first means this case runs once and base.Update stops running.
			m_Mode	= MODE.WAIT;

			if(nextScene == string.Empty) {
				// Default target: MYPAGE if a user ID is stored, otherwise the name input scene.
				if(PainSys.GetUserID() != string.Empty) {
					nextScene = SCENE_MYPAGE;
				} else {
					nextScene = SCENE_INPUT_NAME;
				}
			}
			
			ChangeNextScene();
			break;
		case	MODE.MAINTENANCE:
			cmnPlatform.SetAutoSleepOn();
			// Each error case builds one window and parks in WAIT; its button reloads the Install
			// scene, which runs the whole flow again.
			m_CommonWindow	= CommonUtil.CreateErrorWindow(m_CommonWindow, transform.parent, PainSys.GetText("Install",250110), CommonWindow.BTN_TYPE.ONE, OnClickRestart);
			m_Mode	= MODE.WAIT;
			break;

		case	MODE.SERVER_ERR:
			cmnPlatform.SetAutoSleepOn();
			m_CommonWindow	= CommonUtil.CreateErrorWindow(m_CommonWindow, transform.parent, PainSys.GetText("common",110180), CommonWindow.BTN_TYPE.ONE, OnClickRestart);
			m_Mode	= MODE.WAIT;
			break;

		case	MODE.VERSION_UP:
			cmnPlatform.SetAutoSleepOn();
			m_CommonWindow	= CommonUtil.CreateErrorWindow(m_CommonWindow, transform.parent, 
			                                               PainSys.GetText("Install",250120), CommonWindow.BTN_TYPE.ONE, OnClickVersionUp);
			m_Mode	= MODE.WAIT;
			break;

		case	MODE.SIZE_OVER:
			cmnPlatform.SetAutoSleepOn();
			// Bytes to whole MB by integer division, for example 524288000 / 1048576 = 500, which
			// shows as "500MByte".
			int disk_size = int.Parse(m_ReadFileInfo.diskSize) / (1024 * 1024);
			string str = CommonUtil.StrFormat(PainSys.GetText("Install", 250140), new string[] {disk_size.ToString() + "MByte"});
			m_CommonWindow	= CommonUtil.CreateErrorWindow(m_CommonWindow, transform.parent, str, CommonWindow.BTN_TYPE.ONE, OnClickRestart);
			m_Mode	= MODE.WAIT;
			break;
			
		case	MODE.RELOAD:
			break;

		default:
			break;
		}
	}

	void UpdateTips()
	{
		switch(m_TalkMode)
		{
		case TALK.INIT:
			m_TalkTimer	= Time.time + TALK_FIRST_TIMER;
			m_TalkCount	= 0;
			m_TalkMode++;
			break;
		case TALK.WAIT:
			if(m_TalkTimer <Time.time)
			{
				// Tip text IDs step by 10 from 251010, so count 0, 1 and 2 select 251010, 251020
				// and 251030.
				string [] str	=new string [] {PainSys.GetText("Install", 251010 + m_TalkCount*10)};
				CreateTalkWindow(str);
				m_TalkTimer		= Time.time + TALK_DISP_TIMER;
				m_TalkMode++;
			}
			break;
		case TALK.DISP:
			if(m_TalkTimer <Time.time)
			{
				// Fades out the tip, then DISP_WAIT waits TALK_WAIT_TIMER before showing the next
				// message in the same window.
				m_TalkWindow.FadeOut();
				m_TalkTimer		= Time.time + TALK_WAIT_TIMER;

				if(m_TalkCount>=TALK_FIXED_NUM)
				{
					// The integer Random.Range excludes its upper bound, so rnd is 0 to 5 and
					// m_TalkCount becomes 3 to 8 after the fixed tips.
					int rnd	= Random.Range(0, TALK_RAND_NUM-1);
					m_TalkCount	= TALK_FIXED_NUM + rnd;
				}
				else
				{
					m_TalkCount++;
				}
				m_TalkMode		=TALK.DISP_WAIT;
			}
			break;
		case TALK.DISP_WAIT:
			if(m_TalkTimer <Time.time)
			{
				m_TalkWindow.SetMessage( PainSys.GetText("Install", 251010 + m_TalkCount*10) );
				m_TalkWindow.FadeIn();
				m_TalkTimer		= Time.time + TALK_DISP_TIMER;
				m_TalkMode		=TALK.DISP;
			}
			break;
		}
	}

	public void OnClickStart()
	{
		if(m_ClickCheck)return;
		m_ClickCheck	= true;

			// The coroutine runs until its first yield and only steps m_Mode forward later.
			// Setting UPDATE_CHECK_WAIT here makes its final m_Mode++ land on UPDATE_CHECK.
			StartCoroutine(SetUpdateFile());
			m_Mode	= MODE.UPDATE_CHECK_WAIT;
	}

	public void OnClickReLoad()
	{
		if(m_ClickCheck)return;
		m_ClickCheck	= true;
		// 処理開始
		m_ReLoadWindow	= CommonUtil.CreateCommonWindow(m_ReLoadWindow, transform.parent, PainSys.GetText("Install", 250150), CommonWindow.BTN_TYPE.TWO, OnClickReLoadCheck);
	}

	bool OnClickReLoadCheck(GameObject aGameObject, int no)
	{
		// Cleared first so that the OnClickStart call below is not blocked by the guard set in
		// OnClickReLoad.
		m_ClickCheck	= false;
		// Button 1 confirms. It unloads all resources, empties the Unity cache, deletes the cache
		// directories on disk, hides the menu, and then starts a full download, because nothing is
		// cached anymore.
		if(no == 1)
		{
			// Windowを閉じて
			m_ReLoadWindow.Close(false);
			// アップデートを呼ぶ前にリソースの削除を行う
			CommonResources.UnloadAll(true);
			UnityEngine.Caching.CleanCache();
			// UnityCache削除
			string internalPath = cmnPlatform.GetInternalStoragePath();
			// The internal UnityCache folder is deleted only when the storage path contains the
			// app's package name.
			if(internalPath.IndexOf("jp.co.ixletra.bladedance") >= 0)
			{
				CommonUtil.DeleteDirectory(internalPath + "/UnityCache");
			}
			// msgpack削除
			CommonUtil.DeleteDirectory(CommonSys.GetSavePath() + "/Cache");
			if(m_InstallMenuWindow != null)m_InstallMenuWindow.gameObject.SetActive(false);
			OnClickStart();
		}
		else
		{
			m_ReLoadWindow.Close(false);
		}
		return true;
	}

	public void OnClickShift()
	{
		if(m_ClickCheck)return;
		// Transfer is only offered to players who already have a user ID.
		if(string.IsNullOrEmpty(PainSys.GetUserID()))
			return;
		m_ClickCheck	= true;
		StartCoroutine(yieldOnClickShift());

		// TRANSFER_CODE has no case in the second switch in Update, so the state machine idles
		// while the coroutine runs.
		m_Mode = MODE.TRANSFER_CODE;
	}

	IEnumerator yieldOnClickShift()
	{
		m_Requester.SetServerName(PainSys.GetRequestURL());
		yield return StartCoroutine(m_Requester.GetRequest("login/TransferCode"));
		// getData is null on a transport error. Both that and a result other than 1 fall through
		// to OnCloseTransferCode, which returns to the menu.
		painTransferPublish_GetData getData = (m_Requester.GetErrorNo() == cmnSerializer.ERR_CODE.ERR_NON) ? m_Requester.GetData<painTransferPublish_GetData>() : null;
		if(getData != null && getData.rslt == 1)
		{
			if(m_TransferCodeWindow == null)
			{
				GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_transfer_code", "Panel_transfer_code", transform.parent);
				m_TransferCodeWindow = obj.GetComponent<PainTransferCodeWindow>();
				if(m_TransferCodeWindow == null)
				{
					m_TransferCodeWindow = obj.AddComponent<PainTransferCodeWindow>();
				}
			}
			else
			{
				m_TransferCodeWindow.gameObject.SetActive(true);
			}
			m_TransferCodeWindow.m_PopupEnable	= true;
			// The window is reused if it already exists, and OnCloseTransferCode runs when it
			// closes.
			m_TransferCodeWindow.SetData(getData.code, OnCloseTransferCode);
			m_TransferCodeWindow.Open();
		}
		else
		{
			OnCloseTransferCode();
		}
		m_Requester.Clear();
	}
	
	public bool OnCloseTransferCode()
	{
		m_ClickCheck = false;
		// MENU makes Update close the connecting indicator and show the menu again.
		m_Mode = MODE.MENU;
		return true;
	}

	public bool OnClickRestart(GameObject obj, int no)
	{
		m_CommonWindow.Close(false);
		// Reloads the Install scene, which restarts the flow from Awake.
		CommonSys.GetSystem().ChangeScene("Install");
		return true;
	}
	public bool OnClickErrorRestart(GameObject obj, int no)
	{
		// Same as OnClickRestart, but also unloads every resource before the reload.
		m_CommonWindow.Close(false);
		// アップデートを呼ぶ前にリソースの削除を行う
		CommonResources.UnloadAll(true);
		CommonSys.GetSystem().ChangeScene("Install");
		return true;
	}

	public bool OnClickVersionUp(GameObject obj, int no)
	{
		m_CommonWindow.Close(false);

		// Android版アップデート用DeepLink
		Application.OpenURL("market://details?id=jp.co.ixletra.bladedance");
		// Opens the store page for the app and then quits, so the user can update.
		Application.Quit();
		return true;
	}

	/// <summary>
	/// Builds m_ReadFileList with only the files that are not cached at the listed version. Cached
	/// files are registered with CommonResources instead, and the mode steps forward at the end.
	/// </summary>
	public IEnumerator SetUpdateFile()
	{
		// キャッシュ容量が4000MBを超えてたら削除かけとこ
		Debug.Log("Caching.maximumAvailableDiskSpace = " + Caching.maximumAvailableDiskSpace);
		Debug.Log("Caching.spaceFree = " + Caching.spaceFree);
		// Cleans the whole cache once its use reaches MAX_DISK_SPACE plus OVER_DISK_SPACE.
		if(Caching.spaceOccupied >= (MAX_DISK_SPACE + OVER_DISK_SPACE))
		{
			Caching.CleanCache();
		}
		// When saves go to external storage, the internal UnityCache folder is removed.
		if(cmnPlatform.GetExternalUseablePath() == CommonSys.GetSavePath())
		{
			string path = cmnPlatform.GetInternalStoragePath();
			if(path.IndexOf("jp.co.ixletra.bladedance") >= 0)
			{
				CommonUtil.DeleteDirectory(path + "/UnityCache");
			}
		}
		yield return 0;

		while(!Caching.ready)
		{
			yield return 0;
		}

		// In SD mode, a new server folder makes the previously stored files listed in the file
		// list be deleted, so they are downloaded again.
		if(CommonSys.g_FileMode == CommonSys.FILE_MODE.SD)
		{
			string oldVerFolder = PlayerPrefs.GetString("PainVerFolder");
			if(oldVerFolder != m_ReadFileInfo.folder)
			{
				PlayerPrefs.SetString("PainVerFolder", m_ReadFileInfo.folder);
				cmnSerializer.DeleteFile(m_ReadFileInfo.files);
			}
		}

		PainSys.SetDataURL(m_ReadFileInfo.folder);

		// Time budget of 1/60 s: the loop yields a frame whenever it runs past this, so a long
		// file list does not stall rendering.
		float waitCheckTime = Time.realtimeSinceStartup + (1.0f / 60.0f);
		int count = 0;
		ArrayList list = new ArrayList();
		foreach (FILE_LIST fileData in m_ReadFileInfo.files)
		{

			string filename	= CommonResources.SetFilePathNameURL(m_Requester, fileData.path, fileData.name);
			bool readListEnable = true;
			
			// 2 means an asset bundle held in the Unity cache; any other type is a raw file held
			// by CommonResources.
			int readType = GetFileReadType(fileData);
			if(readType == 2)
			{
				if(readListEnable && Caching.IsVersionCached(fileData.name + "." + fileData.type, fileData.ver))
				{
					// The core six are loaded from cache right away, and the text file is also
					// parsed. Other cached bundles are only registered as ASSET, to be loaded when
					// needed.
					if(filename == COMMON_FILENAME
					   || filename == COMMON_TEX_FILENAME
					   || filename == ADV_COMMON_FILENAME
					   || filename == TEXT_FILENAME
					   || filename == SOUND_FILENAME
					   || filename == SE_FILENAME)
					{
						yield return StartCoroutine(m_Requester.GetWWWFileAssetBundle(filename + "." + fileData.type, fileData.ver));
						AssetBundle bundle = m_Requester.GetAssetBundle();
						CommonResources.Add(fileData.name, fileData, bundle);
						
						if(filename == TEXT_FILENAME)
						{
							yield return StartCoroutine(LoadTextFile());
						}
					}
					else
					{
						CommonResources.Add(fileData.name, fileData, CommonResources.ResourcesData.TYPE.ASSET);
					}
					// Marks the cached bundle as used.
					Caching.MarkAsUsed(fileData.name + "." + fileData.type, fileData.ver);
					readListEnable = false;
				}
			}
			else
			{
				if(CommonResources.IsVersionCached(fileData.name + "." + fileData.type, fileData.ver))
				{
					CommonResources.Add(fileData.name, fileData, CommonResources.ResourcesData.TYPE.BINARY);
					readListEnable = false;
				}
			}
			if(readListEnable)
			{
				list.Add(fileData);
			}
			if(Time.realtimeSinceStartup > waitCheckTime)
			{
				yield return 0;
				waitCheckTime = Time.realtimeSinceStartup + (1.0f / 60.0f);
			}
			
			count++;
		}

		m_ReadFileList	= list.ToArray(typeof(FILE_LIST)) as FILE_LIST[];

		// Moves UPDATE_CHECK_WAIT to UPDATE_CHECK, which relies on OnClickStart having set that
		// mode.
		m_Mode++;
	}

	/// <summary>
	/// Returns 1 for any file whose type is not unity3d. In SD mode it also returns 1 for unity3d
	/// files under /Character/, /accessories/ or /Voice/. Everything else returns 2; for example, a
	/// unity3d file under /Voice/ outside SD mode is 2.
	/// </summary>
	private int GetFileReadType(FILE_LIST fileData)
	{
		int readType = 2;
		if(fileData.type == "unity3d")
		{
			if(CommonSys.g_FileMode == CommonSys.FILE_MODE.SD)
			{
				if(fileData.path == "/Character/" || fileData.path == "/accessories/" || fileData.path == "/Voice/")
				{
					readType = 1;
				}
			}
		}
		else
		{
			readType = 1;
		}
		return readType;
	}
	

  // ダウンロードだよ
	public bool ReadFileUpdate()
	{
		// First phase: it issues the request for the current index once the Unity cache is ready.
		// Later calls poll it until done.
		if(m_ReadFileMode==0)
		{
			if(Caching.ready)
			{
			AsyncReadServerFileUpdate(m_ReadFileList[m_UpdateFileNum]);
			m_ReadFileMode++;
			}
		}
		else if(WaitReadServerFileUpdate())
		{
			// MD5のチェックとかは、中でやっちゃおうかな

			if(m_ActiveReadErrorCount > 0)
			{
				// A hash mismatch retries the same file. After more than 32 mismatches it switches
				// to SERVER_ERR, which stops calls from FILE_LOAD.
				if(m_ActiveReadErrorCount > RETRY_COUNT)
				{
					m_Mode	= MODE.SERVER_ERR;
				}
				// エラーが発生したらもう一度同じやつをDLする
				m_ReadFileMode = 0;
				return false;
			}
			m_ActiveReadErrorCount = 0;

			// Non-core resources are unloaded right after registering, so only the six core files
			// stay in memory.
			if(m_ReadFileList[m_UpdateFileNum].name != COMMON_FILENAME
				&& m_ReadFileList[m_UpdateFileNum].name != COMMON_TEX_FILENAME
				&& m_ReadFileList[m_UpdateFileNum].name != ADV_COMMON_FILENAME
				&& m_ReadFileList[m_UpdateFileNum].name != TEXT_FILENAME
				&& m_ReadFileList[m_UpdateFileNum].name != SOUND_FILENAME
				&& m_ReadFileList[m_UpdateFileNum].name != SE_FILENAME)
			{
				CommonResources.Unload(m_ReadFileList[m_UpdateFileNum].name);
			}
			if(m_ReadFileList[m_UpdateFileNum].name == TEXT_FILENAME)
			{
				m_LoadTextEnable = true;
				// The text file is reparsed in the background; m_LoadTextEnable holds COMMON_SET
				// until LoadTextFile2 clears it.
				StartCoroutine(LoadTextFile2());
			}
			m_UpdateFileNum++;
			m_ReadFileMode	= 0;
			// Returns true only after the last index has been processed.
			if(m_UpdateFileNum >= m_UpdateFileMax)
			{
				return true;
			}
		}

		return false;
	}

	IEnumerator LoadTextFile2()
	{
		yield return StartCoroutine(LoadTextFile());
		m_LoadTextEnable = false;
	}

	public void AsyncReadServerFileUpdate(FILE_LIST fileData)
	{

		m_ActiveReadFileName = fileData.name;
		string filename	= CommonResources.SetFilePathNameURL(m_Requester, fileData.path, fileData.name);

		if(GetFileReadType(fileData) == 2)
		{
			m_Requester.SetServerName(PainSys.GetPlatformURL());
			uint crc = 0;
			try 
			{
				// A crc that cannot be parsed leaves 0.
				crc = System.UInt32.Parse(fileData.crc);
			} 
			catch (System.FormatException) 
			{
			}
			m_Requester.AsyncWWWFileAssetBundle(filename+"." + fileData.type,fileData.ver,crc);
			m_ReadType	= READ_TYPE.ASSET_BUNDLE;
		}
		else
		{
		m_Requester.SetServerName(PainSys.GetPlatformURL());
		m_Requester.AsyncWWWFile(filename+"." + fileData.type,fileData.ver);
		m_ReadType	= READ_TYPE.FILE;
		}
	}

	public bool WaitReadServerFileUpdate()
	{
		switch(m_ReadType)
		{
		case READ_TYPE.ASSET_BUNDLE:
			return WaitReadServerFileUpdate_AssetBundle();

		case READ_TYPE.FILE:
		default:
			return WaitReadServerFileUpdate_File();
		}


	}

	public bool WaitReadServerFileUpdate_AssetBundle()
	{
		// Returns false while pending and updates the bar. It also returns false on error, after
		// showing the restart window and setting NON, which leaves only base.Update running.
		if( !m_Requester.WaitWWWFileAssetBundle() )
		{
			//UILabelの変更
			m_ProgressBarWindow.SetProgress(m_Requester.GetProgressRate());
			return false;
		}
		//UILabelの変更
		m_ProgressBarWindow.SetData(m_UpdateFileNum + 1, m_UpdateFileMax, 1.0f);

		if(m_Requester.GetErrorNo() != cmnSerializer.ERR_CODE.ERR_NON)
		{
			Debug.Log("!Error read asset file : "+m_ActiveReadFileName);
			m_CommonWindow	= CommonUtil.CreateErrorWindow(m_CommonWindow, transform.parent, 
			                                         PainSys.GetText("Install", 250130), CommonWindow.BTN_TYPE.ONE, OnClickErrorRestart);
			m_Mode	= MODE.NON;
			return false;
		}

		AssetBundle	resourceAsset;
		resourceAsset = m_Requester.GetAssetBundle();

		// レジストしちゃいましょ
		CommonResources.Add(m_ActiveReadFileName,m_ReadFileList[m_UpdateFileNum],resourceAsset);

		//これを忘れるとメモリリークで落ちます
		m_Requester.Clear();

		return true;
	}

	public bool WaitReadServerFileUpdate_File()
	{
		if( !m_Requester.WaitWWWFile() )
		{
			m_ProgressBarWindow.SetProgress(m_Requester.GetProgressRate());
			return false;
		}

		//UILabelの変更
		m_ProgressBarWindow.SetData(m_UpdateFileNum + 1, m_UpdateFileMax, 1.0f);

		// エラーチェックをしよう
		if(m_Requester.GetErrorNo() != cmnSerializer.ERR_CODE.ERR_NON)
		{
			Debug.Log("!Error read file : "+m_ActiveReadFileName);
			m_CommonWindow	= CommonUtil.CreateErrorWindow(m_CommonWindow, transform.parent, 
			                                               PainSys.GetText("Install", 250130), CommonWindow.BTN_TYPE.ONE, OnClickErrorRestart);
			m_Mode	= MODE.NON;
			return false;
		}

		// hash値の検証
		System.Security.Cryptography.MD5	md5string = new System.Security.Cryptography.MD5CryptoServiceProvider();
		// BitConverter gives uppercase hex pairs joined by dashes, for example "AB-CD", so the
		// hash becomes "ABCD" and must equal the list hash exactly.
		byte[] resultBytes = md5string.ComputeHash(m_Requester.GetByteData());
		string hash = System.BitConverter.ToString(resultBytes).Replace("-", string.Empty);
		// A mismatch only counts as an error: it returns true without registering, and
		// ReadFileUpdate then retries the same file.
		if(hash != m_ReadFileList[m_UpdateFileNum].hash)
		{
			m_ActiveReadErrorCount++;
		}
		else
		{
			m_ActiveReadErrorCount = 0;
			// レジストしちゃいましょ
			CommonResources.Add(m_ActiveReadFileName, m_ReadFileList[m_UpdateFileNum], m_Requester.GetByteData());
		}
		//これを忘れるとメモリリークで落ちます
		m_Requester.Clear();
		return true;
	}

	/// <summary>
	/// Reuses one progress window and resets it to the given file number with zero progress.
	/// </summary>
	public void CreateProgressBarWindow(int fileNum, int fileMax)
	{
		if(m_ProgressBarWindow == null)
		{
			GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_install", "Panel_install", transform.parent);
			m_ProgressBarWindow	= obj.GetComponent<PainInstallBarWindow>();
		}
		else
		{
			m_ProgressBarWindow.gameObject.SetActive(true);
		}
		m_ProgressBarWindow.SetData(fileNum, fileMax, 0.0f);
		m_ProgressBarWindow.Open();
	}
	
	public void CreateMenuWindow()
	{
		if(m_InstallMenuWindow == null)
		{
			Transform t	= GetUIActorTransform();
			GameObject	obj;
			// The prefab variant is chosen by whether a user ID exists, but only when the window
			// is first created; later calls just reactivate it.
			if(string.IsNullOrEmpty(PainSys.GetUserID()))
			{
				obj		= CommonUtil.InstantiatePrefub("Prefabs/common/Panel_startbutton_box02","Panel_startbutton_box02", t);
			}
			else
			{
				obj		= CommonUtil.InstantiatePrefub("Prefabs/common/Panel_startbutton_box01","Panel_startbutton_box01", t);
			}
			m_InstallMenuWindow	= obj.GetComponent<PainInstallMenuWindow>();
			
			GameObject temp;
			temp = CommonUtil.SearchGroupChild("objStartbtn", obj.transform, 0);
			if(temp != null)
			{
				temp = CommonUtil.SearchGroupChild("objLabel", temp.transform, 0);
				if(temp != null)
				{
					UILabel label = temp.GetComponent<UILabel>();
					label.text = PainSys.GetText("Install", 250160);
				}
			}
			temp = CommonUtil.SearchGroupChild("objCodeInputbtn", obj.transform, 0);
			if(temp != null)
			{
				temp = CommonUtil.SearchGroupChild("objLabel", temp.transform, 0);
				if(temp != null)
				{
					UILabel label = temp.GetComponent<UILabel>();
					label.text = PainSys.GetText("Install", 250170);
				}
			}
			temp = CommonUtil.SearchGroupChild("objReInstallbtn", obj.transform, 0);
			if(temp != null)
			{
				temp = CommonUtil.SearchGroupChild("objLabel", temp.transform, 0);
				if(temp != null)
				{
					UILabel label = temp.GetComponent<UILabel>();
					label.text = PainSys.GetText("Install", 250180);
				}
			}
		}
		else
		{
			m_InstallMenuWindow.gameObject.SetActive(true);
		}
		// The no-user-ID flag and the OnClickMenu callback are passed again on every call.
		m_InstallMenuWindow.SetData(string.IsNullOrEmpty(PainSys.GetUserID()), OnClickMenu);
		m_InstallMenuWindow.Open();
	}

	bool OnClickMenu(int no)
	{
		// Button 3 reinstalls, button 2 transfers, and button 1 or any other number starts through
		// CheckUser.
		switch(no)
		{
		case 3:	// 最初からやり直し
			OnClickReLoad();
			break;
		case 2:	// 引き継ぐ
			OnClickShift();
			break;
		case 1:	// はじめから受け取り
		default:
			if(!isAction)
			{
				isAction = true;
				StartCoroutine(CheckUser());
			}
			break;
		}
		return true;
	}

	IEnumerator CheckUser()
	{
// ユーザーIDチェック
		string user_id = PainSys.GetUserID();
// ユーザーIDなし
		if(string.IsNullOrEmpty(user_id))
		{
			// With no user ID it opens the transfer window; ResultTransfer then sets nextScene,
			// and the loop below polls for that once per frame.
			OpenTransferWindow();
		}
		else
		{
			nextScene = SCENE_MYPAGE;
		}
		while(string.IsNullOrEmpty(nextScene))
		{
			yield return null;
		}
		Debug.Log("your user_id: " + user_id);
		string friend_code = PainSys.GetFriendCode();
		Debug.Log("your friend_code: " + friend_code);

		if(m_InstallMenuWindow != null)
			m_InstallMenuWindow.gameObject.SetActive(false);
		// Starts the download only after a target scene is known, so TITLE keeps this choice
		// rather than the default.
		OnClickStart();
		isAction = false;
		yield return null;
	}

	void ChangeNextScene()
	{
		BeforeStart();
		CommonSys.ClearBGM();
		// The name input scene is reached through an ADV script first, with the user name passed
		// in. An unknown nextScene only logs a warning and no scene change happens.
		if(nextScene == SCENE_INPUT_NAME)
		{
			if(GetFoxSDK() == 1)
			{
			}
			ChangeSceneAdv("ADV/script_ADV_0_1", PainSys.GetUserName(), nextScene, true);
		}
		else if(nextScene == SCENE_MYPAGE)
		{
			ChangeScene(SCENE_MYPAGE, true);
		}
		else
		{
			UnityEngine.Debug.LogWarning("Other Scene : " + nextScene);
		}
	}

	//引継ぎコードを入力してくだされ
	void OpenTransferWindow()
	{
		if(transferWindow == null)
		{
			GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/Title/Panel_transfer", "Panel_transfer", transform);
			transferWindow = obj.GetComponent<PainTitleTransferWindow>();
			if(transferWindow == null)
			{
				transferWindow = obj.AddComponent<PainTitleTransferWindow>();
			}
		}
		else
		{
			transferWindow.gameObject.SetActive(true);
		}

		transferWindow.m_PopupEnable = true;
		transferWindow.SetData(ResultTransfer);
		transferWindow.Open();
	}
	
	public bool ResultTransfer(string user_id, string friend_code)
	{
		// An empty user ID sends a new player to name input. Otherwise the ID and friend code are
		// saved and the target becomes MYPAGE.
		if(string.IsNullOrEmpty(user_id))
		{
			nextScene = SCENE_INPUT_NAME;
		}
		else
		{
			PainSys.SetUserID(user_id);
			PainSys.SetFriendCode(friend_code);
			PainSys.Save();

			nextScene = SCENE_MYPAGE;
		}
		return true;
	}

	IEnumerator PlayTitleVoice()
	{
		// Runs the load on the system object's coroutine. If the voice list prefab loads and has a
		// PainVoiceList, it plays the touch voice and stops here.
		yield return CommonSys.GetSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetSystem(), "Sounds/voice/title/voiceList", null));
		if(CommonResources.GetObject() != null)
		{
			GameObject aVoiceObj = CommonUtil.InstantiatePrefub(CommonResources.GetObject() as GameObject, "voice", transform);
			PainVoiceList aVoiceList = aVoiceObj.GetComponent<PainVoiceList>();
			if(aVoiceList != null)
			{
				aVoiceList.Play(PainVoiceList.VOICE_TYPE.TOUCH);
				yield break;
			}
		}
		
		// 何らかに失敗したらここにくる？
		int rndNo = UnityEngine.Random.Range(0,m_AudioClips.Length);

		GameObject titleCall	= new GameObject();
		titleCall.transform.parent	= transform;
		titleCall.AddComponent<AudioSource>();
		
		titleCall.audio.clip=m_AudioClips[rndNo];
		titleCall.audio.PlayOneShot(titleCall.audio.clip, PainSys.GetOption().voiceVolume);
	}

	int VersionStrToInt(string iStr)
	{
		// Removes the dots and parses what is left, so "1.0.1" gives 101; int.Parse throws
		// FormatException if anything other than digits remains.
		string verStr	= iStr.Replace(".", "");
		return int.Parse(verStr);
	}

	AudioClip m_Voice;
}
