/*
 * Wraps the base msgpack request with game-wide handling of each reply. During a tutorial it
 * renames listed APIs to tutorial endpoints. After the base request, it parses the shared reply
 * header; on a transport or parse error it shows one shared error window and acts on the player's
 * retry choice. On a good header it sends maintenance to the Install scene and passes other non-OK
 * results to a result-check coroutine. It can also jump to a tutorial scene named by the server.
 * Branches that change scene then yield forever, so the caller never resumes. GetData stamps
 * header data with Time.time.
 */
using System;
using System.Collections;
using UnityEngine;

public class PainMsgpackSerializer : msgpackSerializer
{
    /// <summary>
    /// Holds one request so SetRetry can send it again unchanged.
    /// </summary>
    public class RetryData
    {
        public string apiName;
        public byte[] postData;
        public bool isJson;

        public RetryData(string name, byte[] data)
        {
            apiName = name;
            postData = data;
        }
    }

    /// <summary>
    /// Static, so every serializer instance shares one error window. It is created by the first
    /// failing request and cleared when closed.
    /// </summary>
    static private PainSystemWindow g_ErrorSystemWindow;
    /// <summary>
    /// The button chosen in the error window, read by SetRetry.
    /// </summary>
    private PainSystemWindow.RETRY m_RetryType;
    private Func<painGetCoreData, IEnumerator> m_FuncResultCheck;

	public PainMsgpackSerializer() : base()
	{
        PainResultCheck resultCheck = new PainResultCheck();
        // Default handler for non-OK results; SetFuncResultCheck can replace or null it.
        this.m_FuncResultCheck = resultCheck.ResultCheck;
	}

	private static string LOG_TYPE = "PainMsgpackSerializer_LOG : ";

    public override IEnumerator request(string apiName, byte[] postData = null, bool iJson = false)
    {
        // Reset per request so an earlier choice cannot trigger a retry here.
        m_RetryType = PainSystemWindow.RETRY.NON;

        // Only the listed names are remapped; any other API is sent unchanged. The remapped name
        // is also what a retry resends.
        if (PainSys.GetTutorialNo() > 0)
        {
            if (apiName == "stageSelect/GetStageList") apiName = "tutorial/StageSelectGetStageList";
            else if (apiName == "automaton/Init") apiName = "tutorial/AutomatonInit";
            else if (apiName == "automaton/UnitList") apiName = "tutorial/AutomatonUnitList";
            else if (apiName == "automaton/SetFormation") apiName = "tutorial/AutomatonSetFormation";
            else if (apiName == "battle/Start") apiName = "tutorial/BattleStart";
            else if (apiName == "battle/Result") apiName = "tutorial/BattleResult";
            else if (apiName == "friend/GetUserData") apiName = "tutorial/BattleGetCompanion";
            else if (apiName == "friend/SendFriendRequest") apiName = "tutorial/FriendSendRequest";
            else if (apiName == "mypage/Init") apiName = "tutorial/MypageInit";
        }

        yield return CommonSys.GetSystem().StartCoroutine(base.request(apiName, postData , iJson));

        painGetCoreData check = null;
        if (GetErrorNo() == cmnSerializer.ERR_CODE.ERR_NON)
        {
            try
            {
                // Parse failures become ERR_NULL only when m_error_no is still 0, so an existing
                // error code wins.
                check = base.GetData<painGetCoreData>();
            }
            catch (FormatException)
            {
                if (m_error_no == 0)
                {
                    m_error_no = cmnSerializer.ERR_CODE.ERR_NULL;
                }
            }
            catch (ArgumentNullException)
            {
                if (m_error_no == 0)
                {
                    m_error_no = cmnSerializer.ERR_CODE.ERR_NULL;
                }
            }
        }

        if (GetErrorNo() != cmnSerializer.ERR_CODE.ERR_NON)
        {
            // Waits for the player's button, then acts on it. RETRY re-enters request, so each
            // further failure nests another wait.
            yield return CommonSys.GetSystem().StartCoroutine(CreateErrorWindow(m_error_no , null));
            yield return CommonSys.GetSystem().StartCoroutine(SetRetry(new RetryData(apiName,postData) { isJson = iJson }));
        }
        else
        {
            PainSys sys = CommonSys.GetSystem() as PainSys;

            cmnDebug.Log(LOG_TYPE + "rslt = " + check.rslt);

            if (m_FuncResultCheck != null)
            {
                // Maintenance is checked only while a result-check handler is set.
                if (check.rslt == (uint)PAIN_ERR.RESULT.MAINTENANCE)
                {
                    yield return 1;
                    CommonSys.GetSystem().ChangeScene("Install", null , false , false);
                    bool loop = true;
                    while (loop)
                    {
                        yield return 0;
                    }
                }
                else if (check.rslt != (uint)PAIN_ERR.RESULT.OK)
                {
                    // The result check is awaited, and then the header's tutorial and line text
                    // are still processed.
                    yield return CommonSys.GetSystem().StartCoroutine(m_FuncResultCheck(check));
                }
            }

            // Acts only when the client is not already in a tutorial. The global number is set
            // before the scene change; BATTLE overrides it with 350 and goes to FriendList.
            // Unlisted values continue normally.
            if (check.tutorialNo > 0 && PainSys.GetTutorialNo() == 0)
            {
                Debug.Log("Tutorial No : " + check.tutorialNo);
                PainSys.g_TutorialNo = check.tutorialNo;

                bool loop = true;
                switch ((PainSys.TUTORIAL_NO)PainSys.g_TutorialNo)
                {
                    case PainSys.TUTORIAL_NO.NAME_INPUT:
                        yield return 1;
                        CommonSys.GetSystem().ChangeScene("InputName", null, false, false);
                        while (loop)
                        {
                            yield return 0;
                        }
                        break;
                    case PainSys.TUTORIAL_NO.STAGE_SELECT:
                        yield return 1;
                        CommonSys.GetSystem().ChangeScene("Stageselect", null, false, false);
                        while (loop)
                        {
                            yield return 0;
                        }
                        break;
                    case PainSys.TUTORIAL_NO.FORMATION:
                        yield return 1;
                        CommonSys.GetSystem().ChangeScene("Automaton", null, false, false);
                        while (loop)
                        {
                            yield return 0;
                        }
                        break;
                    case PainSys.TUTORIAL_NO.FRIEND_SELECT:
                        yield return 1;
                        CommonSys.GetSystem().ChangeScene("FriendList", null, false, false);
                        while (loop)
                        {
                            yield return 0;
                        }
                        break;
                    case PainSys.TUTORIAL_NO.BATTLE:
                        yield return 1;
                        PainSys.g_TutorialNo = 350;
                        CommonSys.GetSystem().ChangeScene("FriendList", null, false, false);
                        while (loop)
                        {
                            yield return 0;
                        }
                        break;
                    case PainSys.TUTORIAL_NO.MYPAGE:
                        yield return 1;
                        CommonSys.GetSystem().ChangeScene("Mypage", null, false, true);
                        while (loop)
                        {
                            yield return 0;
                        }
                        break;
                    case PainSys.TUTORIAL_NO.GACHA:
                        yield return 1;
                        CommonSys.GetSystem().ChangeScene("Mypage", null, false, true);
                        while (loop)
                        {
                            yield return 0;
                        }
                        break;
                    case PainSys.TUTORIAL_NO.GACHA_PAY:
                        yield return 1;
                        CommonSys.GetSystem().ChangeScene("Mypage", null, false, true);
                        while (loop)
                        {
                            yield return 0;
                        }
                        break;
                    case PainSys.TUTORIAL_NO.ENHANCE:
                        yield return 1;
						CommonSys.GetSystem().ChangeScene("Mypage", null, false, true);
                        while (loop)
                        {
                            yield return 0;
                        }
                        break;
                    default:
                        break;
                }

            }
            // Reached only when no scene change was taken above.
            sys.SetLineText(check.lineText);

            if (PainSys.GetTutorialNo() > 0)
            {
                // Tips are turned off whenever a tutorial number is set after this reply.
                sys.SetTipsEnable(false);
            }
        }
    }

    /// <summary>
    /// RETRY resends the stored request. TOP goes to Install, and SCENE reloads the active scene
    /// with its parameter; both clear the scene-change hook first so it does not run. Any other
    /// value returns at once, leaving the error state to the caller.
    /// </summary>
    public IEnumerator SetRetry(RetryData retry)
    {
        bool loop = true;
        PainSys sys = CommonSys.GetSystem() as PainSys;
        switch (m_RetryType)
        {
            case PainSystemWindow.RETRY.RETRY:
                yield return CommonSys.GetSystem().StartCoroutine(request(retry.apiName, retry.postData ,retry.isJson));
                break;
            case PainSystemWindow.RETRY.TOP:
                sys.SetChangeSceneFunc(null);
                sys.ChangeScene("Install", null, false,false);
                while (loop)
                {
                    yield return 0;
                }
                break;
            case PainSystemWindow.RETRY.SCENE:
                sys.SetChangeSceneFunc(null);
                sys.ChangeScene(PainSys.GetActiveSceneName(), PainSys.GetActiveSceneParam(), false,false);
                while (loop)
                {
                    yield return 0;
                }
                break;
        }
    }

    public override T GetData<T>()
    {
        T data;

        painGetCoreData core = null;
        try
        {
            // FormatException yields default(T), which is null for reference types.
            // ArgumentNullException is logged and rethrown; request turns it into ERR_NULL.
            data = base.GetData<T>();
            core = data as painGetCoreData;
        }
        catch (FormatException)
        {
            cmnDebug.Log("error : データフォーマットエラーです。送られてきたデータをフォーマットが違うようです。");
            return default(T);
        }
        catch (ArgumentNullException)
        {
            cmnDebug.Log("error : データにnullがあり読み込めませんでした。");

            throw;
        }

        if (core != null)
        {
            // Header replies are stamped with Time.time.
            core.localTime = Time.time;
        }

        return data;
    }
    
    public IEnumerator CreateErrorWindow(cmnSerializer.ERR_CODE error_no, string msg)
    {
        // Only the first failing caller creates the window and sets its error code. Later callers
        // wait on the same window and its first message.
        if (g_ErrorSystemWindow == null)
        {
            g_ErrorSystemWindow = new PainSystemWindow();
            g_ErrorSystemWindow.CreateWindow();
            g_ErrorSystemWindow.SetData((int)error_no, msg);
        }

        cmnPlatform.SetAutoSleepOn();
        PainSystemWindow window = g_ErrorSystemWindow;
        // Polled once per frame until a button is clicked.
        while (window.GetClickButtonNo() == 0)
        {
            yield return true;
        }

        // Every instance waiting on this window copies the same retry choice.
        m_RetryType = window.GetRetryType();
        
        yield return true;

        // The window is closed only if it is still the shared one, so a window created later is
        // not closed here.
        if (g_ErrorSystemWindow == window)
        {
            g_ErrorSystemWindow.Close(true);
            g_ErrorSystemWindow = null;
        }
    }

    public void SetFuncResultCheck(Func<painGetCoreData, IEnumerator> func)
    {
        this.m_FuncResultCheck = func;
    }

	public override void Clear()
	{
		base.Clear ();
	}
};
