/*
 * Holds the game-wide constants and static state that scene controllers share, and runs the switch
 * from one scene to the next. Load restores player identity, options, sort and camera choices from
 * PlayerPrefs and rebuilds the server URLs through SetBaseURL and SetDataURL, while Save writes
 * the same keys back. A scene controller binds the master system in First, opens the loading
 * indicator and loads settings in BeforeStart, then runs AfterStart as a coroutine, which loads
 * the text table once, fades in, unlocks input and may show a one-time tip. ChangeScene locks
 * input, lets an optional hook veto the change, and runs yieldChangeScene on the master system,
 * which fades out, swaps the scene prefab and frees the old assets.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ionic.Zlib;
using LitJson;

/// <summary>
/// Base component of a scene's root object; yieldChangeScene looks up a PainSys on each newly
/// instantiated scene prefab. Most fields are static, so every scene's component reads and writes
/// one shared copy of URLs, options, text table, menu and battle data.
/// </summary>
public class PainSys : CommonSys {

	/// ゲーム定数
	/// アプリID
	public const string PAIN_ID = "PAIN";
	/// アプリバージョン
	public const int	PAIN_APP_VER = 110;
	/// アプリ表示用バージョン
	public const string PAIN_DISP_VER = "1.0.1";
	/// アプリ表示用バージョン(内部)
	public const string PAIN_VER = "1.11.0000";
	/// アプリ表示用バージョン(リビジョン入れ)
	public const string PAIN_VER_REV = "1.11 Rev.0000";
	/// Android-GPGプロジェクト番号
	public const string ANDROID_PROJECT_NUMBER = "YOUR_ANDROID_PROJECT_NUMBER";

	/// デューフバージョンURLプリフィックス
	public const string SV_DEV_APP_URL = "http://203.0.113.36/";
	/// テストバージョンURLプリフィックス
	public const string SV_TEST_APP_URL = "http://203.0.113.61/";
	/// ステージングバージョンURLプリフィックス
	public const string SV_STAGE_APP_URL = "http://app.stage.game.example/";
	/// レビュー用URL
	public const string SV_REVIEW_APP_URL = "http://res-origin.game.example/";
	/// マスターバージョンURLプリフィックス
	public const string SV_MAST_APP_URL = "http://app.game.example/";
	/// デューフバージョン・ダウンロードURLプリフィックス
	public const string SV_DEV_RES_URL = "http://203.0.113.36/";
	/// テストバージョン・ダウンロードURLプリフィックス
	public const string SV_TEST_RES_URL = "http://203.0.113.61/";
	/// ステージングバージョン・ダウンロードURLプリフィックス
	public const string SV_STAGE_RES_URL = "http://res.game.example/";
	/// レビュー用URL
	public const string SV_REVIEW_RES_URL = "http://res.game.example/";
	/// マスターバージョン・ダウンロードURLプリフィックス
	public const string SV_MAST_RES_URL = "http://res.game.example/";
	/// デューフバージョン・ダウンロードディレクトリ
	public const string SV_DEV_RES_DIR = "develop";
	/// テストバージョン・ダウンロードキレクトリ
	public const string SV_TEST_RES_DIR = "test";
	/// ステージングバージョン・ダウンロードディレクトリ
	public const string SV_STAGE_RES_DIR = "stage";
    /// レビュー用URL
    public const string SV_REVIEW_RES_DIR = "review";
	/// マスターバージョン・ダウンロードディレクトリ
	public const string SV_MAST_RES_DIR = "product";

	/// 商用用サーバー
	public const string SV_APP_URL					= SV_MAST_APP_URL;
	/// Resourceパス
	public const string SV_RES_URL					= SV_MAST_RES_URL;
	/// リソース格納ディレクトリ
	public const string SV_RES_DIR					= SV_MAST_RES_DIR;
	/// サーバーヘルプページURL
	private const string SV_GAME_URL_HELP				= "help";
	/// サーバー情報ページURL
	private const string SV_GAME_URL_INFO				= "info";
	/// サーバー引き継ぎページURL
	private const string SV_GAME_URL_TRANSFER			= "transfer";
	/// サーバーサポートページURL
	private const string SV_GAME_URL_SUPPORT			= "support";
	/// サーバー法表記ページURL
	private const string SV_GAME_URL_LAW				= "law";
	/// サーバーレアリティページURL
	private const string SV_GAME_URL_RARITY				= "rarerate";
	/// サーバーデータファイルURL
	private const string SV_GAME_URL_DATA				= "data";
	/// サーバーリクエストファイルURL
	private const string SV_GAME_URL_REQUEST			= "pain";
	/// フォックスサーバーURL
	private const string SV_GAME_URL_FOX				= "fox";
	/// サクちゃんサーバーURL
	private const string SV_GAME_URL_SCTL				= "sctl";

 	// 拡張
	public const string PAIN_TEXT_FILE					= "painText";

	/// <summary>
	/// Scene names double as resource paths: yieldChangeScene loads a prefab under this name and a
	/// second resource under "tx_" plus the name, and unloads both when leaving.
	/// </summary>
	public const string SCENE_ADV						= "ADV";
	public const string SCENE_AUTOMATON					= "Automaton";
	public const string SCENE_BATTLE_MAIN				= "Battle";
	public const string SCENE_FRIEND					= "Friend";
	public const string SCENE_FRIEND_LIST				= "FriendList";
	public const string SCENE_GACHA						= "Gacha";
	public const string SCENE_INPUT_NAME				= "InputName";
	public const string SCENE_ITEM_LIST					= "Itemlist";
	public const string SCENE_MESSAGE					= "Message";
	public const string SCENE_PRESENTBOX				= "Presentbox";
	public const string SCENE_MYPAGE					= "Mypage";
	public const string SCENE_SHOP						= "Shop";
	public const string SCENE_STAGE_SELECT				= "Stageselect";
	public const string SCENE_INSTALL					= "Install";
	public const string SCENE_EVENT						= "Event";
	public const string SCENE_EVENT_RANKING				= "EventRanking";
	public const string SCENE_CURRICULUM				= "Curriculum";
	public const string SCENE_OPPONENTSELECT			= "PvP";
	/// <summary>
	/// Same value as SCENE_INSTALL, so a change to SCENE_TOP takes the Application.LoadLevel branch
	/// in yieldChangeScene, and a switch cannot list both as cases.
	/// </summary>
	public const string SCENE_TOP						= "Install";

	/// <summary>
	/// Top-level keys of the text JSON table, passed as the name argument of GetText.
	/// </summary>
	public const string TEXT_COMMON						= "common";
	public const string TEXT_SYSTEM						= "System";
	public const string TEXT_TUTORIAL					= "Tutorial";
	public const string TEXT_TIPS						= "Tips";
	public const string TEXT_TRANSFER_CODE				= "TransferCode";
	/// <summary>
	/// Prefixes for resource loads; CreateFade, for example, loads COMMON_PREFAB_PATH + "Fade",
	/// which is "Prefabs/common/Fade".
	/// </summary>
	public const string COMMON_PREFAB_PATH				= "Prefabs/common/";
	public const string COMMON_TEXTURE_PATH				= "Textures/common/";
	public const string COMMON_ADV_PATH					= "ADV/";
	/// <summary>
	/// BeforeStart hands COMMON_SOUND_PATH + "BGM" ("Sounds/BGM/BGM") and COMMON_SE_PATH + "SE"
	/// ("Sounds/SE/SE") to CommonSys.SetSound.
	/// </summary>
	public const string COMMON_SOUND_PATH				= "Sounds/BGM/";
	public const string COMMON_SE_PATH					= "Sounds/SE/";
	public const string TEXT_PATH						= "Text/";
	public const string EVENT_PATH						= "Event/";
	public const string INSTALL_PREFAB_PATH				= "Prefabs/Install/";
	public const string CHARACTER_PREFAB_PATH			= "Prefabs/Character/";
	public const string MAP_PREFAB_PATH					= "Prefabs/map/";
	public const string STAGE_SELECT_PREFAB_PATH		= "Prefabs/Stageselect/";
	public const string AUTOMATON_PREFAB_PATH			= "Prefabs/Automaton/";
	public const string SHOP_PREFAB_PATH				= "Prefabs/Shop/";
	public const string COMPOSITION_PREFAB_PATH			= "Prefabs/Composition/";
	public const string GACHA_PREFAB_PATH				= "Prefabs/Gacha/";
	public const string EFFECT_PREFAB_PATH				= "Prefabs/Effects/";
	public const string BATTLE_PREFAB_PATH				= "Prefabs/Battle/";
	public const string PRESENTBOX_PREFAB_PATH			= "Prefabs/Presentbox/";
	public const string TITLE_PREFAB_PATH				= "Prefabs/Title/";
	public const string VISUAL_PREFAB_PATH				= "Prefabs/accessories/";
	public const string MYPAGE_PREFAB_PATH				= "Prefabs/Mypage/";
	public const string FRIEND_PREFAB_PATH				= "Prefabs/Friend/";
	public const string FRIEND_LIST_PREFAB_PATH			= "Prefabs/FriendList/";
	public const string AREAMAP_PREFAB_PATH				= "Prefabs/AreaMap/";
	public const string EVENT_PREFAB_PATH				= "Prefabs/Event/";
	public const string CURRICULUM_PREFAB_PATH			= "Prefabs/Curriculum/";
	public const string PICTUREBOOK_PREFAB_PATH			= "Prefabs/PictureBook/";
	public const string VOICE_PREFAB_PATH				= "Sounds/voice/";
	/// <summary>
	/// Holds the same string as COMMON_SE_PATH.
	/// </summary>
	public const string SE_PREFAB_PATH					= "Sounds/SE/";
    public const string CAMERA_ANIMATION_PATH           = "Animations/cameraSuperSkill/";
    public const string CAMERA_BATTLE_ANIM_PATH         = "Animations/camera/";
    public const string MODEL_ANIM_CTRL_PATH            = "Animations/Controllers/";

	/// <summary>
	/// Each _PATH constant equals "Textures/common/" plus the matching _NAME constant; most of both
	/// end in a prefix that callers complete with a suffix.
	/// </summary>
	public const string RARITY_TEXTURE_NAME				= "cmn_thumicon_rarity/tx_icon_rarity_";
	public const string RARITY_TEXTURE_PATH				= "Textures/common/cmn_thumicon_rarity/tx_icon_rarity_";
	public const string ATTRIBUTE_TEXTURE_NAME			= "cmn_icon_attribution/ui_automaton_icon_attribution_";
	public const string ATTRIBUTE_TEXTURE_PATH			= "Textures/common/cmn_icon_attribution/ui_automaton_icon_attribution_";
	public const string TYPE_TEXTURE_NAME				= "cmn_automaton_type_text/ui_automaton_type_";
	public const string TYPE_TEXTURE_PATH				= "Textures/common/cmn_automaton_type_text/ui_automaton_type_";
	public const string BG_ATTR_TEXTURE_NAME			= "cmn_thumbicon_attribution_bg/ch_framebg_";
	public const string BG_ATTR_TEXTURE_PATH			= "Textures/common/cmn_thumbicon_attribution_bg/ch_framebg_";
	public const string ITEMBG_ATTR_TEXTURE_NAME		= "cmn_thumbicon_attribution_bg/tx_icon_bg_attribution_";
	public const string ITEMBG_ATTR_TEXTURE_PATH		= "Textures/common/cmn_thumbicon_attribution_bg/tx_icon_bg_attribution_";
	public const string TOP_ATTR_TEXTURE_NAME			= "cmn_thumbicon_attribution_bg/ch_frametop_";
	public const string TOP_ATTR_TEXTURE_PATH			= "Textures/common/cmn_thumbicon_attribution_bg/ch_frametop_";
	public const string ITEM_TEXTURE_NAME				= "cmn_item_icon/";
	public const string ITEM_TEXTURE_PATH				= "Textures/common/cmn_item_icon/";
	public const string CHARA_TEXTURE_NAME				= "cmn_thumbicon_character/";
	public const string CHARA_TEXTURE_PATH				= "Textures/common/cmn_thumbicon_character/";
	public const string VP_TEXTURE_NAME					= "cmn_thumbicon_vp/";
	public const string VP_TEXTURE_PATH					= "Textures/common/cmn_thumbicon_vp/";
	public const string ACCESSORY_TEXTURE_NAME			= "cmn_thumbicon_equip/";
	public const string ACCESSORY_TEXTURE_PATH			= "Textures/common/cmn_thumbicon_equip/";
    public const string SORT_TEXTURE_NAME               = "sort_type_text/";
    public const string SORT_TEXTURE_PATH               = "Textures/common/sort_type_text/";
	public const string MYPAGE_TEXTURE_PATH				= "Textures/Mypage/";
	public const string GACHA_TEXTURE_PATH				= "Textures/Gacha/";
	public const string SHOP_TEXTURE_PATH				= "Textures/Shop/";
	public const string BATTLE_TEXTURE_ROOT				= "Textures/Battle/";
	public const string BATTLE_SKILL_ATTRIBUTE_PATH		= "Textures/Battle/btl_btn_skill_attribution/";
	public const string BATTLE_SKILL_TYPE_PATH			= "Textures/Battle/btl_btn_skill_icon/";
	public const string ADV_CHARACTER_TEXTURE_PATH		= "ADV/common/character/";
	public const string ADV_BG_TEXTURE_PATH				= "ADV/common/bg/";
	public const string EVENT_TEXTURE_PATH				= "Event/";
	public const string ELEMENT_TEXTURE_PATH			= "Textures/Battle/btl_btn_element/";

	/// <summary>
	/// Animation speed multiplier for the fade clips: a one-second clip plays in half a second.
	/// CreateFade leaves the clip at speed 0, so AfterStart and yieldChangeScene set this speed
	/// before calling Play.
	/// </summary>
	public const float	FADE_SPEED						= 2.0f;

	public const string VISUAL_LOCATOR_HEAD	= "AC_head";
	public const string VISUAL_LOCATOR_FACE	= "AC_face";
	public const string VISUAL_LOCATOR_NECK	= "AC_neck";
	public const string VISUAL_LOCATOR_BACK	= "AC_back";
	public const string VISUAL_LOCATOR_HIPS	= "AC_hip";

	public const int	MAGIC_ID		= 102;
	public const int	FOX_TUTO1		= 1694;
	public const int	FOX_TUTO2		= 1695;
	public const int	FOX_TUTO3		= 1696;
	public const int	FOX_TUTO4		= 1697;
	public const int	FOX_CHARGES		= 1693;
	public const int	FOX3_BIT_ON		= 1;	// foxEnable on, as PainMainInstall tests it

	/// <summary>
	/// Load treats NONE (0, also what PlayerPrefs returns for a missing key) as "keep the current
	/// choice", so a stored NONE is never restored and mSortType1 stays ATTRIBUTE.
	/// </summary>
	public enum SORT_1
	{
		NONE,
		RARITY,
		GET,
		LEVEL,
		TYPE,
		COST,
		ATTRIBUTE
	};

	/// <summary>
	/// As with SORT_1, a stored NONE leaves mSortType2 at its DOWN default.
	/// </summary>
	public enum SORT_2
	{
		NONE,
		UP,
		DOWN
	};
	
	public enum SORT_3
	{
		ALL,
		UNIT,
		ACCESSORY
	};

	public enum SORT_4
	{
		FRIEND_ACCESS_TIME,
		FRIEND_LEVEL,
		FRIEND_UNIT_ATK,
		FRIEND_UNIT_DEF,
		FRIEND_UNIT_MATK,
		FRIEND_UNIT_MDEF,
		FRIEND_UNIT_AVOID,
		FRIEND_UNIT_HIT,
		FRIEND_UNIT_HP
	};

	/// <summary>
	/// MAX shares the value 5 with HIPS, so it names the highest slot rather than a count past the
	/// end; the range 1 to MAX inclusive covers the five slots.
	/// </summary>
	public enum PART {
		HEAD	= 1,
		FACE	= 2,
		NECK	= 3,
		BACK	= 4,
		HIPS	= 5,
		MAX		= 5,
		NONE	= 0,	// no slot: GetOnlyItemData takes it as any slot
	}
	public enum CATEGORY {
		UNIT		= 1,
		ACCESSORY	= 2,
		VISUAL	= 3,
	}
	public enum RARITY {
		STAR_1	= 1,
		STAR_2	= 2,
		STAR_3	= 3,
		STAR_4	= 4,
		STAR_5	= 5,
		STAR_6	= 6,
        STAR_7  = 7,
	}

	/// <summary>
	/// SetTutorialForward sends these values to the server and stores them in g_TutorialNo, except
	/// FINISH, which is stored as 0. The aliases below share numbers with the base steps, so a
	/// switch cannot list an alias and its base step as separate cases.
	/// </summary>
	public enum TUTORIAL_NO
	{
		NON				= 0,
		NAME_INPUT		= 100,
		STAGE_SELECT	= 200,
		FORMATION		= 300,
		FRIEND_SELECT	= 350,
		BATTLE			= 400,
		MYPAGE			= 500,
		GACHA			= 600,
        GACHA_PAY       = 650,
        ENHANCE         = 700,
        PREFINISH       = 800,
		FINISH			= 10000,
		// Names the scenes use for the steps above.
		TUTORIAL_AUTOMATON	= FORMATION,
		MYPAGE_FORWARD	= MYPAGE,	// My page sends the player to the fusion tutorial
		GACHA_SELECT	= GACHA,
		REALTEXTURE		= GACHA,	// set by the fusion once it has succeeded
		GACHA_2			= GACHA_PAY,
		INIT			= ENHANCE,	// fusion tutorial (PainAutomatonTopWindow, PainStockListWindow: 700)
		ENHANCE_TUTORIAL_TREASURE_BOX	= ENHANCE,
		END_REMAIN		= ENHANCE,
		END_ENEDED		= PREFINISH,
		END_ENEDED_AFTER	= PREFINISH,
	}

	/// <summary>
	/// Stored as a plain int in OPTION.playStyle and in the PainBattlePlayStyle preference.
	/// </summary>
	public enum PlayStyle {
		Manual		= 0,
		Auto		= 1,
	}

	/// <summary>
	/// None is 0, the PlayerPrefs default for a missing CAMERA_TYPE key, so Load keeps Bend in that
	/// case.
	/// </summary>
	public enum CAMERA_TYPE {
		None = 0,
		Bend = 1,
		Straight = 2,
	}

	// stageDetailInfo.clearFlag
	public enum SH_BTL_STATUS {
		INIT = 0,	// never cleared
	}


	/// サーバーリクエスト用URL
	private static string	m_ServeRequestURL			= SV_APP_URL + SV_GAME_URL_REQUEST;
	/// <summary>
	/// Start out on the master server; Load replaces them through SetBaseURL with the stored target
	/// or the master pair.
	/// </summary>
	private static string	m_ServerAppURL				= SV_APP_URL;
	private static string m_ServerResURL				= SV_RES_URL;
	/// <summary>
	/// Same shape SetDataURL produces for the master server with an empty version folder: resource
	/// root + "product/data".
	/// </summary>
	private static string m_ServerDataURL				= SV_RES_URL + SV_RES_DIR + "/" + SV_GAME_URL_DATA;
	/// <summary>
	/// Ends in "/Android" on every platform until SetDataURL picks the folder from the running
	/// platform.
	/// </summary>
	private static string m_ServerPlatformURL			= SV_RES_URL + SV_RES_DIR + "/" + SV_GAME_URL_DATA + "/Android";
	/// <summary>
	/// Empty until SetDataURL is handed a version folder; SetBaseURL re-applies the current value,
	/// so a version folder survives a change of server.
	/// </summary>
	private static string m_VersionFolder				= string.Empty;
	private static string m_UserID					= string.Empty;
	private static string m_UserName					= string.Empty;
	private static string m_FriendCode				= string.Empty;
	/// <summary>
	/// Defaults used when no sort choice has been stored, since Load ignores stored NONE values.
	/// </summary>
	private static PainSys.SORT_1 mSortType1			= PainSys.SORT_1.ATTRIBUTE;
	private static PainSys.SORT_2 mSortType2			= PainSys.SORT_2.DOWN;
    /// <summary>
    /// Opaque string only passed through GetWebWindowDate, SetWebWindowDate and the WEB_WINDOW_DATE
    /// preference.
    /// </summary>
    private static string mWebWindowDate              = string.Empty;
    private static PainSys.CAMERA_TYPE mCameraType    = PainSys.CAMERA_TYPE.Bend;
    // 拡張
	[System.Serializable]
	public struct OPTION {
		/// <summary>
		/// Its playStyle of 0 equals PlayStyle.Manual, so IsManual is true for Off.
		/// </summary>
		public static readonly OPTION Off;	// all zero
		public float bgmVolume;
		public float seVolume;
		public float voiceVolume;
		public float flickSensitivity;	
		public int vibration;
		public int guide;
		public int playStyle;

		/// <summary>
		/// Defaults for a first launch; Load calls this when no server target has been saved,
		/// replacing the zeros read from missing keys (flickSensitivity alone has its own 0.95
		/// fallback there).
		/// </summary>
		public void Reset()
		{
			bgmVolume			= 0.5f;
			seVolume			= 1.0f;
			voiceVolume			= 1.0f;
			flickSensitivity	= 0.95f;
			vibration			= 1;
			guide				= 1;
			playStyle			= (int)PlayStyle.Manual;
		}

		/// <summary>
		/// playStyle is a plain int, so a stored value other than 0 or 1 makes both IsAuto and
		/// IsManual false.
		/// </summary>
		public bool	IsAuto()
		{
			return ( playStyle == (int)PlayStyle.Auto );
		}
		public bool	IsManual()
		{
			return ( playStyle == (int)PlayStyle.Manual );
		}
		public void	Auto() {
			playStyle		= (int)PlayStyle.Auto;
		}
		public void	Manual() {
			playStyle		= (int)PlayStyle.Manual;
		}
	};
    //---- バトル用
    public class BattleData
    {
        public PainMapInfo[] mapInfo;                   // エリアごとのクリア状態など
        public PainFriendInfo[] friendInfo;             // 選んだフレンド
        public painFormationData[] formationInfo;       // 陣形の情報(キャラクター、装備、主人公)
        public painIconData[] friendIconInfo;
        public int selectStageId;
    };

	/// <summary>
	/// Shared option set; all zero until Load stores what it read through SetOptionData.
	/// </summary>
	static PainSys.OPTION		m_Option;

	/// <summary>
	/// Root object of the current scene: set by First, replaced in yieldChangeScene.
	/// GetSceneTransform dereferences it without a null check.
	/// </summary>
	static GameObject			m_ActiveSceneObject		= null;
	static UnityEngine.Object	m_ActiveSceneResource	= null;

	/// <summary>
	/// Created once by BeforeStart; being static, the same singleton serves every later scene, and
	/// ChangeSceneAdv fills it before switching to the ADV scene.
	/// </summary>
	static ADVModeSingleton		m_ADV					= null;
	static PainMenu				m_Menu					= null;
	/// <summary>
	/// Container whose children are destroyed on every scene change; created once by Awake.
	/// </summary>
	static GameObject			m_ChangeObject			= null;

	/// 動画録画確認フラグ
	public static int			mRecFlag;

	/// <summary>
	/// An instance field, unlike most state here, so each scene component instantiates its own Fade
	/// child under its own transform.
	/// </summary>
	GameObject					m_Fade					= null;
	/// <summary>
	/// Found under the master system by First and kept inactive except while yieldChangeScene shows
	/// the loading indicator.
	/// </summary>
	static Camera				m_PainCamera			= null;

	/// <summary>
	/// Compared in ChangeScene to skip a change to the current scene, and used in yieldChangeScene
	/// to unload the old scene's resources.
	/// </summary>
	static string				m_ActiveSceneName		= null;
	static object				m_ActiveSceneParam		= null;
	/// <summary>
	/// Caches for GetUIActorTransform and GetBGActorTransform, cleared on each scene change so the
	/// lookup runs again in the new scene.
	/// </summary>
	Transform					m_ActiveUIActorTransform= null;
	Transform					m_ActiveBGActorTransform= null;

	/// <summary>
	/// One-shot veto hook set by SetChangeSceneFunc: ChangeScene drops it once it has approved a
	/// change.
	/// </summary>
	Func<string,object,bool>	m_ChangeSceneFunc	= null;
	/// <summary>
	/// True from the moment ChangeScene starts the change coroutine until yieldChangeScene
	/// finishes; read through IsSceneChange.
	/// </summary>
	static bool					m_SceneChangeEnable = false;

 	/// <summary>
 	/// Single loading indicator shared by every scene; OpenNowLoading moves it under whichever
 	/// transform it is given.
 	/// </summary>
 	static	CommonUIWindow		m_NowLoading		= null;
 	static	CommonUIWindow		m_Connecting		= null;
	GameObject					m_LockButton		= null;

	/// <summary>
	/// Parsed text table, null until LoadTextFile succeeds; GetText answers "non text..." while it
	/// is null.
	/// </summary>
	protected static JsonData	m_Text				= null;

	static int					m_FoxEnable;

	/// <summary>
	/// Time of the last Escape press that did not exit, used by Update for the double-press check.
	/// </summary>
	public static float			m_ExitTimer;

	public static bool			m_FirstInfoEnable;

	public static int			g_TutorialNo		= 0;

	bool						m_TipsEnable		= true;

	PainTipsWindow				m_TipsWindow		= null;
	/// <summary>
	/// Pending tip that CheckTips shows once and then clears, ahead of the per-scene tips.
	/// </summary>
	painTipsData				m_TipsData			= null;

	// バトル用
	public static BattleData	r_battleData		= null;			// バトルに渡すデータ
	public static ulong			g_BattleID			= 0;
	public static string		g_BattleKey;						// サーバーに送るキー
	public static BattleCharacterParameter	g_PlayerData;			// 味方の陣形情報
	public static BattleEnemyParameter[]	g_EnemyData;			// 敵の陣形情報
	public static bool			g_BattleTutorialEnable = false;
	public static int			g_BattleCount		= 0;
	public static int			g_EventID			= 0;
	public static string		g_EventScene;
	public static float[,]		g_ElementMatrix		= null;			// 属性システムの相性データ
	public static int			g_AddBattleTime		= 0;
	public static int			BattleAreaNo		= 0;
	public static int			BattleStageNo		= 0;
	public static int			BattleAreaMode		= 0;
	public static int			BattleEventNo		= 0;
	public static int			selectStageNo		= 0;
	public static int			SelectFormationBeforeBattle;
	public static int			SelectFriendBeforeBattle		= 0;
	public static int			SelectPresentboxMode	= 0;

	/// <summary>
	/// App server root ending in a slash; the help, info, transfer, support, law, rarity and other
	/// page URLs below append their folder to it.
	/// </summary>
	public static string GetBaseURL()
	{
		return m_ServerAppURL;
	}

	public static string GetPlatformURL()
	{
		return m_ServerPlatformURL;
	}

	public static string GetDataURL()
	{
		return m_ServerDataURL;
	}

	/// <summary>
	/// App server root plus "pain", the endpoint SetTutorialForward posts to.
	/// </summary>
	public static string GetRequestURL()
	{
		return m_ServeRequestURL;
	}

	public static string GetVersionFolder()
	{
		return m_VersionFolder;
	}

	/// <summary>
	/// Both arguments are used as prefixes with no separator added, so they carry their own
	/// trailing slash, as the URL constants do. The data URLs are rebuilt with the current version
	/// folder so they follow the new resource server.
	/// </summary>
	public static void SetBaseURL(string appUrl, string resUrl)
	{
		m_ServerAppURL		= appUrl;
		m_ServerResURL		= resUrl;
		m_ServeRequestURL	= m_ServerAppURL + SV_GAME_URL_REQUEST;
		SetDataURL(m_VersionFolder);
	}

	/// <summary>
	/// The resource subfolder is chosen from the app URL, not the resource URL. Example: resource
	/// root R, master app URL, version "v" gives R + "product/data/v", and on iPhone R +
	/// "product/data/v/iPhone".
	/// </summary>
	protected static void SetDataURL(string versionFolder)
	{
		// 初期化ファイル取得用パスにバージョン情報を追加 
		m_VersionFolder	= versionFolder;
		string folder1;
		// An empty version folder adds no segment, so the data URL ends at "data" with no trailing
		// slash.
		if ( versionFolder.Length > 0 ) {
			folder1		= "/" + versionFolder;
		} else {
			folder1		= string.Empty;
		}
		string folder2		= GetServerResourceDir( m_ServerAppURL ) + "/";

		m_ServerDataURL		= m_ServerResURL + folder2 + SV_GAME_URL_DATA + folder1;
		if ( Application.platform == RuntimePlatform.Android ) {	//	アンドロイド
			m_ServerPlatformURL = m_ServerResURL + folder2 + SV_GAME_URL_DATA + folder1 + "/Android";
		}
		else if ( Application.platform== RuntimePlatform.IPhonePlayer ) {	//	アイフォン
			m_ServerPlatformURL = m_ServerResURL + folder2 + SV_GAME_URL_DATA + folder1 + "/iPhone";
		}
		else {
			m_ServerPlatformURL = m_ServerResURL + folder2 + SV_GAME_URL_DATA + folder1 + "/Android";
		}
	}

	public static string GetHelpURL()
	{
		return GetBaseURL() + SV_GAME_URL_HELP + "/index.html";
	}

	public static string GetInfoURL()
	{
		return GetBaseURL() + SV_GAME_URL_INFO + "/index.html";
	}

	public static string GetTransferURL()
	{
		return GetBaseURL() + SV_GAME_URL_TRANSFER + "/";
	}

	public static string GetSupportURL()
	{
		return GetBaseURL() + SV_GAME_URL_SUPPORT + "/";
	}

	public static string GetLawURL()
	{
		return GetBaseURL() + SV_GAME_URL_LAW + "/index.html";
	}

	public static string GetRarityURL()
	{
		return GetBaseURL() + SV_GAME_URL_RARITY + "/index.html";
	}

	public static string GetFoxURL()
	{
		return GetBaseURL() + SV_GAME_URL_FOX + "/index.html";
	}

	public static string GetSctlURL()
	{
		return GetBaseURL() + SV_GAME_URL_SCTL + "/index.html";
	}

	/// <summary>
	/// Relative path built from the current version folder: version "v" and folder "f" give
	/// "data/v/f"; with no version folder it is "data//f".
	/// </summary>
	public static string GetDataFolder( string folder )
	{
		return "data/" + m_VersionFolder + "/" + folder;
	}

	/// <summary>
	/// Missing PlayerPrefs keys read as empty strings or zero; the lines below map those defaults
	/// to the stored choices or fallbacks before anything is applied. Returns true in every case.
	/// </summary>
	public static bool Load(bool enable = true)
	{
		SetDefaultDataPath();
		// PlayerPrefsから読み込む
		string userID			= PlayerPrefs.GetString("PainUserID");
		string userName			= PlayerPrefs.GetString("PainUserName");
		string friendCode		= PlayerPrefs.GetString("PainFriendCode");
		string serverAppURL		= PlayerPrefs.GetString("PainServerAppTarget");
		string serverResURL		= PlayerPrefs.GetString("PainServerResTarget");
		// A missing key gives FILE_MODE value 0.
		g_FileMode				= (CommonSys.FILE_MODE)PlayerPrefs.GetInt("PainFileMode");
		string checkTime		= PlayerPrefs.GetString("PainCheckTime");
		// With no saved time the current Unix time is used; a saved value that is not a number
		// makes long.Parse throw.
		if ( string.IsNullOrEmpty( checkTime ) ) {
			g_CheckTime			= CommonUtil.getNowUnixTime();
		} else {
			g_CheckTime			= long.Parse( checkTime );
		}
		OPTION	option			= new OPTION();
		option.bgmVolume		= PlayerPrefs.GetFloat("PainBGMVolume");
		option.seVolume			= PlayerPrefs.GetFloat("PainSEVolume");
		option.voiceVolume		= PlayerPrefs.GetFloat("PainVOICEVolume");
		option.flickSensitivity	= PlayerPrefs.GetFloat("PainFlickSensitivity", 0.95f);
		option.vibration		= PlayerPrefs.GetInt("PainVibration");
		option.guide			= PlayerPrefs.GetInt("PainGuide");
		option.playStyle		= PlayerPrefs.GetInt("PainBattlePlayStyle");
		SORT_1 iSortType1		= (SORT_1)PlayerPrefs.GetInt("SORT_TYPE_1");
		SORT_2 iSortType2		= (SORT_2)PlayerPrefs.GetInt("SORT_TYPE_2");
		// Any stored positive value becomes 1, so mRecFlag is always 0 or 1.
		mRecFlag				= (PlayerPrefs.GetInt("CHECK_MOVIE", 0) > 0 ) ? 1 : 0;
		mWebWindowDate			= PlayerPrefs.GetString("WEB_WINDOW_DATE");
		CAMERA_TYPE iCameraType	= (CAMERA_TYPE)PlayerPrefs.GetInt("CAMERA_TYPE");
		if ( iSortType1 != SORT_1.NONE ) {
			mSortType1			= iSortType1;
		}
		if ( iSortType2 != SORT_2.NONE ) {
			mSortType2			= iSortType2;
		}
		if ( iCameraType != CAMERA_TYPE.None ) {
			mCameraType			= iCameraType;
		}
		// No saved server target means Save has never run, so the options read as zero are
		// replaced with the defaults from Reset.
		if ( serverAppURL == null || serverAppURL == string.Empty ) {
			option.Reset();
		}
		// レビュー用URL以外の場合リセット
		if ( serverAppURL != SV_REVIEW_APP_URL ) {
			serverAppURL		= SV_MAST_APP_URL;
			serverResURL		= SV_MAST_RES_URL;
		}
		// サーバURL
		SetBaseURL(serverAppURL,serverResURL);

		// プレーヤ情報
		SetUserID(userID);
		SetUserName(userName);
		SetFriendCode(friendCode);

		PainSys.SetOptionData( option );

		// The purchase save data is loaded only on the first call; later calls reuse it.
		if(!SaveDataAccessor<SDPurchase>.IsLoaded){
			SaveDataAccessor<SDPurchase>.Load();
		}

		return true;
	}

	/// <summary>
	/// Writes every key Load reads, plus PainID and PainVER, which Load does not read back.
	/// PainCheckTime records the moment of this save, not the value Load read.
	/// </summary>
	public static void Save()
	{
		SetDefaultDataPath();
		// PlayerPrefsに書き込む
		PlayerPrefs.SetString("PainID", PAIN_ID);
		PlayerPrefs.SetString("PainVER", PAIN_VER);
		PlayerPrefs.SetString("PainUserID", GetUserID());
		PlayerPrefs.SetString("PainUserName", GetUserName());
		PlayerPrefs.SetString("PainFriendCode", GetFriendCode());
		PlayerPrefs.SetString("PainServerAppTarget", m_ServerAppURL);
		PlayerPrefs.SetString("PainServerResTarget", m_ServerResURL);
		PlayerPrefs.SetInt("PainFileMode", (int)g_FileMode);
		PlayerPrefs.SetString("PainCheckTime", CommonUtil.getNowUnixTime().ToString());

		PlayerPrefs.SetFloat("PainBGMVolume",			m_Option.bgmVolume);
		PlayerPrefs.SetFloat("PainSEVolume",			m_Option.seVolume);
		PlayerPrefs.SetFloat("PainVOICEVolume",			m_Option.voiceVolume);
		PlayerPrefs.SetFloat("PainFlickSensitivity",	m_Option.flickSensitivity);
		PlayerPrefs.SetInt("PainVibration",				m_Option.vibration);
		PlayerPrefs.SetInt("PainGuide",					m_Option.guide);
		PlayerPrefs.SetInt("PainBattlePlayStyle",		m_Option.playStyle);
		PlayerPrefs.SetInt("CHECK_MOVIE",				mRecFlag);

		PlayerPrefs.SetInt("SORT_TYPE_1",				(int)PainSys.mSortType1 );
		PlayerPrefs.SetInt("SORT_TYPE_2",				(int)PainSys.mSortType2 );
		PlayerPrefs.SetString("WEB_WINDOW_DATE",				PainSys.mWebWindowDate );
		PlayerPrefs.SetInt("CAMERA_TYPE",				(int)PainSys.mCameraType );
	}

	public static string GetUserID()
	{
		return m_UserID;
	}

	public static string GetUserName()
	{
		return m_UserName;
	}

	public static string GetFriendCode()
	{
		return m_FriendCode;
	}

	public static void SetUserID(string userID)
	{
		m_UserID = userID;
	}

	protected static void SetUserName(string userName)
	{
		m_UserName = userName;
	}

	protected static void SetFriendCode(string friendCode)
	{
		m_FriendCode = friendCode;
	}

	public static PainSys.SORT_1 GetSortType1()
	{
		return PainSys.mSortType1;
	}

	public static PainSys.SORT_2 GetSortType2()
	{
		return PainSys.mSortType2;
	}

	public static void	SetSortType1(PainSys.SORT_1 iSort1)
	{
		PainSys.mSortType1 = iSort1;
	}

	public static void	SetSortType2(PainSys.SORT_2 iSort2)
	{
		PainSys.mSortType2 = iSort2;
	}

	public static string GetWebWindowDate()
	{
		return PainSys.mWebWindowDate;
	}

	public static void	SetWebWindowDate(string iDate)
	{
		PainSys.mWebWindowDate = iDate;
	} 

	public static CAMERA_TYPE GetCameraType()
	{
		return PainSys.mCameraType;
	}

	public static void SetCameraType(CAMERA_TYPE iType)
	{
		PainSys.mCameraType = iType;
	}

	/// <summary>
	/// Battle and staging hooks with empty bodies here; Retire reports true and the camera getters
	/// return null unless a subclass overrides them.
	/// </summary>
	public virtual void SuperSkillStaging( UnityEngine.AnimationClip useClip, BattleCharacterCore skillUser ){}
	public virtual void SuperSkillStagingEnd(){}
	public virtual void SkillStaging( BattleCharacterCore skillUser, Weapon useSkill ){}
	public virtual void RageModeStaging( BattleCharacterCore skillUser ){}
	public virtual void RageModeStagingEnd(){}
	public virtual void Shake( BattleCharacterCore sender ){}
	public virtual void OpeningSkip(){}
	public virtual void JustEvade(BattleCharacterCore sender){}
	public virtual void SetStep(StepDirection iDirection){}
	public virtual void TogglePause(bool iIs) {}
	public virtual void ApplyOptionSetting(){}
	/// <summary>
	/// Returns a copy of the struct (see OPTION).
	/// </summary>
	public static PainSys.OPTION GetOption()
	{
		return m_Option;
	}
	public virtual void DisplayCutin(Texture useTexture, BattleCharacterCore skillUser){}
	public virtual void FinishCutin(){}
	public virtual void AttackHit(BattleCharacterCore aggressor, BattleCharacterCore victim){}
	public virtual bool Retire(){return true;}
	public virtual Camera GetCamera(){return null;}
	public virtual Transform GetCameraTransform(){return null;}

	/// <summary>
	/// Only the first scene takes Unity's loaded level name; later scenes keep the name
	/// yieldChangeScene set. CreateFade holds the fade on its first frame until AfterStart plays
	/// it.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		if ( m_ActiveSceneName == null || m_ActiveSceneName == string.Empty ) {
			m_ActiveSceneName = Application.loadedLevelName;
		}

		CreateFade();
		LoadGlobalMenu();

		if ( m_ChangeObject == null ) {
			m_ChangeObject = new GameObject();
			m_ChangeObject.name = "ChangeObject";
		}
	}

	/// <summary>
	/// Reuses a UIGlobalMenu already at the hierarchy root before loading the prefab, so the menu
	/// is shared across scenes; m_Menu stays null if neither is found, and the menu helpers then do
	/// nothing.
	/// </summary>
	protected virtual void LoadGlobalMenu()
	{
		// UIの共通部分を復旧
		if ( m_Menu == null ) {
			GameObject	obj		= GameObject.Find( "/UIGlobalMenu" );
			if ( obj == null ) {
				UnityEngine.Object	loadedObject	= CommonResources.Load("Prefabs/common/UIGlobalMenu", null);
				if ( loadedObject != null ) {
					obj = CommonUtil.InstantiatePrefub(loadedObject, "UIGlobalMenu", null);
				}
			}
			if ( obj != null ) {
				m_Menu		= obj.GetComponent<PainMenu>();
			}
		}
	}

	/// <summary>
	/// Expects the parent to carry a CoreSystem with a child named "painCamera"; a missing child
	/// makes the GetComponent call throw. The camera is hidden until a scene change shows it.
	/// </summary>
	protected void First()
	{
		CoreSystem		master		= transform.parent.GetComponent<CoreSystem>();
		CommonSys.SetMasterSystem( master );
		m_ActiveSceneObject			= gameObject;

		GameObject		camObj		= CommonUtil.SearchGroupChild( "painCamera", master.transform, 0 );
		m_PainCamera				= camObj.GetComponent<Camera>();
		m_PainCamera.gameObject.SetActive( false );
	}

	/// <summary>
	/// Opens the loading indicator that AfterStart closes, loads saved settings, creates the ADV
	/// singleton on first use and applies the saved volumes to the sound system.
	/// </summary>
	protected void BeforeStart()
	{
		OpenNowLoading();

		if ( !PainSys.Load() ) {
			Save();
		}
		SetTipsEnable( true );
		if ( m_ADV == null ) {
			GameObject	obj		= new GameObject();
			obj.name			= "Singleton";
			m_ADV				= obj.AddComponent< ADVModeSingleton >();
		};
		CommonSys.SetSound( COMMON_SOUND_PATH + "BGM", "BGM", COMMON_SE_PATH + "SE", "SE" );
		//クライアント内にSE,BGMの容量設定を保存していた場合その設定を適用
		CommonSys.VolumeBGM( PainSys.GetOption().bgmVolume );
		CommonSys.VolumeSE( PainSys.GetOption().seVolume );
	}

	/// <summary>
	/// The text table is loaded before the fade so the tips shown by CheckTips can be read with
	/// GetText. Input, locked during the scene change, is unlocked only after the fade-in has
	/// finished.
	/// </summary>
	protected IEnumerator AfterStart()
	{
		if ( m_Text == null ) {
			yield return	StartCoroutine( LoadTextFile() );
		}

		yield return 0;

		CloseNowLoading();

		// CreateFade resets the clip to speed 0, so the speed is set again before Play.
		CreateFade();
		yield return 0;
		m_Fade.animation["FadeIn"].speed	= FADE_SPEED;
		m_Fade.animation.Play("FadeIn");
		yield return 0;

		while ( m_Fade.animation.isPlaying ) {
			yield return 0;
		}

		m_Fade.SetActive( false );
		UnlockButton();

		CheckTips();
	}

	/// <summary>
	/// Makes up to three load attempts: a failed probe raises count to 1 and 2 with a retry each
	/// time, and the third failure (count 3) stops the loop without another retry. The text with ID
	/// 110180 in the common table is the probe.
	/// </summary>
	protected IEnumerator LoadTextFile()
	{
		int	count		= 0;
		bool	loopEnable	= false;
		do {
			// Waits until Unity's asset cache can be used before loading.
			while ( !Caching.ready ) {
				yield return 0;
			}
			yield return	StartCoroutine( CommonResources.yieldLoad(this, "Text/" + PAIN_TEXT_FILE, typeof( TextAsset )) );
			
			TextAsset txt = CommonResources.GetObject() as TextAsset;
			if (txt != null) {
				m_Text = JsonMapper.ToObject(txt.text);
			}
			yield return 1;

			if ( PainSys.GetText( TEXT_COMMON, 110180 ) == "Uninitialized JsonData" || PainSys.GetText( TEXT_COMMON, 110180 ).IndexOf("@err@") >= 0 ) {
				loopEnable = true;
				count++;
				if ( count > 2 ) {
					break;
				}
				// Unloads the cached text so the next attempt loads it again instead of reusing
				// the same data.
				CommonResources.UnloadPath( "Text/" + PAIN_TEXT_FILE );
			} else {
				loopEnable = false;
			}
		} while ( loopEnable );
	}

	/// <summary>
	/// Playing FadeIn and sampling it at speed 0 freezes the fade on the clip's first frame and
	/// keeps it active; the prefab is instantiated only once per component.
	/// </summary>
	protected void CreateFade()
	{
		if ( m_Fade == null ) {
			m_Fade	= CommonUtil.InstantiatePrefub(COMMON_PREFAB_PATH + "Fade", "Fade", transform);
		}
		m_Fade.animation.Play("FadeIn");
		m_Fade.animation["FadeIn"].speed	= 1.0f;
		m_Fade.animation["FadeIn"].enabled	= true;
		m_Fade.animation.Sample();
		m_Fade.animation["FadeIn"].enabled	= false;
		m_Fade.animation["FadeIn"].speed	= 0.0f;
		m_Fade.SetActive(true);
	}

	protected void SetFadeOff()
	{
		if ( m_Fade != null ) {
			m_Fade.SetActive(false);
		}
	}

	public static string GetActiveSceneName()
	{
		return m_ActiveSceneName;
	}

	public static void SetActiveSceneName( string name )
	{
		m_ActiveSceneName	= name;
	}

	public static object GetActiveSceneParam()
	{
		return m_ActiveSceneParam;
	}

	public static bool IsSceneChange()
	{
		return m_SceneChangeEnable;
	}

	/// <summary>
	/// Always fades and passes no parameter; iIsForce lets the current scene be reloaded.
	/// </summary>
	public virtual void ChangeScene( string sceneName, bool iIsForce )
	{
		this.ChangeScene(sceneName, null, true, iIsForce);
	}

	/// <summary>
	/// The coroutine runs on the master system because yieldChangeScene destroys this scene's
	/// object, and Unity stops coroutines whose object is destroyed.
	/// </summary>
	public override void ChangeScene(string sceneName, object param = null, bool fadeEnable = true, bool iIsForce = false)
	{
		if (!iIsForce && sceneName == m_ActiveSceneName) {
			return;
		}

		cmnWebMediator.CloseUrl();
		LockButton();

		if ( m_ChangeSceneFunc != null ) {
			// A hook that returns false cancels the change and unlocks input; one that returns
			// true is cleared, so it judges only one change.
			if ( !m_ChangeSceneFunc(sceneName, param) ) {
				UnlockButton();
				return;
			} else {
				m_ChangeSceneFunc	= null;
			}
		}

		CoreSystem	master			= CommonSys.GetMasterSystem();
		m_SceneChangeEnable			= true;
		master.StartCoroutine( yieldChangeScene( sceneName, param, fadeEnable ) );
	}
	
	/// <summary>
	/// Order of steps: fade out, show the loading indicator under the camera, clear per-scene
	/// state, load the new resources, destroy the old scene, instantiate the new one, free unused
	/// assets, then hide the camera again.
	/// </summary>
	public IEnumerator yieldChangeScene(string sceneName, object param, bool fadeEnable)
	{
		CreateFade();
		if ( fadeEnable ) {
			m_Fade.animation["FadeOut"].speed	= FADE_SPEED;
			m_Fade.animation.Play("FadeOut");
			yield return 0;

			while ( m_Fade.animation.isPlaying ) {
				yield return 0;
			}
		}

		// The indicator is parented under the camera so it stays visible while no scene object
		// exists.
		if ( m_PainCamera != null ) {
			m_PainCamera.gameObject.SetActive(true);
			OpenNowLoading( m_PainCamera.transform );
		} else {
			OpenNowLoading();
		}

		yield return 0;

		// Stored before the new scene is instantiated so that its start code can read it through
		// GetActiveSceneParam.
		m_ActiveSceneParam					= param;
		m_ActiveUIActorTransform			= null;
		m_ActiveBGActorTransform			= null;
		WindowBaseUI.Reset();
		if ( m_ChangeObject != null ) {
			foreach ( Transform trans in m_ChangeObject.transform ) {
				UnityEngine.GameObject.Destroy( trans.gameObject );
			}
		}

		bool	changeSceneEnable			= false;
		// Install, and SCENE_TOP which has the same value, goes through Application.LoadLevel
		// instead of a prefab, and the BGM is stopped first.
		if ( sceneName == PainSys.SCENE_INSTALL ) {
			changeSceneEnable = true;
			CommonSys.StopBGM();
		}

		if (!changeSceneEnable) {
			// The prefab is read right after its own load, before the "tx_" resource load starts.
			yield return CommonSys.GetMasterSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetMasterSystem(), sceneName, null));
			m_ActiveSceneResource				= CommonResources.GetObject();

			yield return CommonSys.GetMasterSystem().StartCoroutine(CommonResources.yieldLoad(CommonSys.GetMasterSystem(), "tx_" + sceneName, null));
		}
		// The master system's own object is never destroyed here, even when it is the active scene
		// object.
		if ( m_ActiveSceneObject != null && CommonSys.GetMasterSystem().gameObject != m_ActiveSceneObject ) {
			GameObject.Destroy( m_ActiveSceneObject );
		}

		// Old resources are unloaded only when the name changes, so a forced reload of the same
		// scene keeps them.
		if ( sceneName != m_ActiveSceneName ) {
			CommonResources.Unload(m_ActiveSceneName);
			CommonResources.Unload("tx_" + m_ActiveSceneName);
		}
		CommonResources.UnloadAllAppoint(true, new string[]{sceneName, "tx_" + sceneName} );
		m_ActiveSceneName		= sceneName;

		if ( m_ActiveSceneResource != null ) {
			m_ActiveSceneObject	= GameObject.Instantiate(m_ActiveSceneResource) as GameObject;
			if ( m_ActiveSceneObject != null ) {
				m_ActiveSceneObject.name = sceneName;
			}
		}

		// The new scene locks its own input; its AfterStart unlocks it after the fade-in.
		if ( m_ActiveSceneObject != null ) {
			PainSys		sys		= m_ActiveSceneObject.GetComponent<PainSys>();
			sys.LockButton();
		}

		// Runs after the old scene object is destroyed so its assets can be freed.
		AsyncOperation	async2				= Resources.UnloadUnusedAssets();
		yield return async2;

		// Keeps a pause or slow motion set in the previous scene from carrying over.
		Time.timeScale = 1.0f;

		if (!changeSceneEnable) {
			if ( m_PainCamera != null ) {
				m_PainCamera.gameObject.SetActive(false);
			}
		} else {
			// For Install the instantiated object is dropped and the whole Unity scene is loaded
			// instead.
			UnityEngine.GameObject.Destroy( m_ActiveSceneObject );
			UnityEngine.Application.LoadLevel( sceneName );
		}

		m_SceneChangeEnable	= false;
	}

	public override Transform GetSceneTransform() {
		return m_ActiveSceneObject.transform;
	}

	/// <summary>
	/// Looks up "UI Root (2D)/UICamera/Anchor" under the scene root and caches it until the next
	/// scene change; each step dereferences the result, so a missing node throws.
	/// </summary>
	public override Transform GetUIActorTransform()
	{
		if ( m_ActiveUIActorTransform == null ) {
			GameObject	allObj		= CommonUtil.SearchGroupChild( "UI Root (2D)", GetSceneTransform(), 0 );
			allObj					= CommonUtil.SearchGroupChild( "UICamera", allObj.transform, 0 );
			allObj					= CommonUtil.SearchGroupChild( "Anchor", allObj.transform, 0 );
			m_ActiveUIActorTransform= allObj.transform;
			return	allObj.transform;
		} else {
			return m_ActiveUIActorTransform;
		}
	}

	/// <summary>
	/// Same lookup as GetUIActorTransform through the BGCamera node.
	/// </summary>
	public virtual Transform GetBGActorTransform()
	{
		if ( m_ActiveBGActorTransform == null ) {
			GameObject	allObj		= CommonUtil.SearchGroupChild( "UI Root (2D)", GetSceneTransform(), 0 );
			allObj					= CommonUtil.SearchGroupChild( "BGCamera", allObj.transform, 0 );
			allObj					= CommonUtil.SearchGroupChild( "Anchor", allObj.transform, 0 );
			m_ActiveBGActorTransform= allObj.transform;
			return	allObj.transform;
		} else {
			return m_ActiveBGActorTransform;
		}
	}

	public void SetChangeSceneFunc( Func<string, object, bool> func )
	{
		m_ChangeSceneFunc	= func;
	}

	/// <summary>
	/// The CommonUICamera sits on the Anchor's parent, the UICamera node.
	/// </summary>
	public CommonUICamera	GetUICamera()
	{
		return GetUIActorTransform().transform.parent.GetComponent<CommonUICamera>();
	}

	/// <summary>
	/// Defaults to this component's transform; an existing indicator is moved under the given
	/// transform before it opens again.
	/// </summary>
	public virtual void OpenNowLoading( Transform trans = null )
	{
		if ( trans == null ) {
			trans				= transform;
		}

		if ( m_NowLoading == null ) {
			GameObject	prefab	= CommonUtil.InstantiatePrefub(COMMON_PREFAB_PATH +  "Anim_Loading", "Anim_Loading", trans);
			m_NowLoading		= prefab.GetComponent<CommonUIWindow>();
		} else {
			m_NowLoading.transform.parent	= trans;
		}
		m_NowLoading.Open();
	}

	public virtual void CloseNowLoading()
	{
		if ( m_NowLoading != null ) {
			m_NowLoading.Close(false);
		}
	}
	/// <summary>
	/// Unlike the loading indicator, this one stays under the transform of the component that first
	/// created it.
	/// </summary>
	public virtual void	OpenConnecting()
	{
		if ( m_Connecting == null ) {
			GameObject prefab = CommonUtil.InstantiatePrefub(COMMON_PREFAB_PATH + "Anim_Connecting", "Anim_Connecting", transform);
			m_Connecting = prefab.GetComponent<CommonUIWindow>();
		}
		m_Connecting.Open();
	}
	public virtual void	CloseConnecting()
	{
		if ( m_Connecting != null ) {
			m_Connecting.Close(false);
		}
	}

	/// <summary>
	/// Blocks touches with an invisible BoxCollider twice the screen size under the TopCamera node;
	/// its size is fixed from the screen size when it is created, and later calls only reactivate
	/// it.
	/// </summary>
	public virtual void LockButton()
	{
		if ( m_LockButton == null ) {
			GameObject	allObj		= CommonUtil.SearchGroupChild( "UI Root (2D)", GetSceneTransform(), 0 );
			allObj					= CommonUtil.SearchGroupChild( "TopCamera", allObj.transform, 0 );
			m_LockButton			= new GameObject();
			m_LockButton.name		= "LockButton";
			m_LockButton.transform.parent	= allObj.transform;
			m_LockButton.layer				= 12;
			BoxCollider	lockCollider= m_LockButton.AddComponent<BoxCollider>();
			lockCollider.center			= Vector3.zero;
			lockCollider.size			= new Vector3( Screen.width * 2, Screen.height * 2, 1.0f );
		}
		m_LockButton.SetActive( true );
	}

	public virtual void UnlockButton()
	{
		if ( m_LockButton != null ) {
			m_LockButton.SetActive( false );
		}
	}

	public static JsonData GetText()
	{
		return m_Text;
	}

	public static string GetText( string name, int textID )
	{
		string up = "";
		return GetText(name, textID, out up);
	}

	/// <summary>
	/// Keys are "t" plus the ID padded to six digits, so 440110 is "t440110" and 12 is "t000012".
	/// The option is the text after the first "o:". Example: "Go o:red" gives option "red" and
	/// returns "Go ".
	/// </summary>
	public static string GetText( string name, int textID, out string oOption )
	{
		oOption = string.Empty;

		if ( m_Text == null ) {
			return "non text...";
		}

		string	rtn	= m_Text[ name ][ "t" + textID.ToString("000000") ].ToString();

		// オプションがなかったらそのままテキストを返す
		if ( !rtn.Contains("o:") ) {
			return rtn;
		}

		int index = rtn.IndexOf("o:");
		oOption = rtn.Substring(index);
		// o:を除去
		oOption = oOption.Replace("o:" , string.Empty);
		cmnDebug.Log("oOption : " + oOption);
		string	ret = rtn.Replace("o:" , string.Empty);
		// それ以降を除去
		ret = ret.Replace(oOption , string.Empty);
		return ret;
	}

	/// <summary>
	/// Looks up each ID in turn; both output arrays have one entry per ID, and they are empty when
	/// no IDs are given.
	/// </summary>
	public static void GetText( out string[] oTexts, out string[] oOption, string iName, params int[] iParam )	//	一発で取れるようにした
	{
		oTexts = new string[ iParam.Length ];
		oOption = new string[ iParam.Length ];

		for ( int i = 0; i < iParam.Length; i++ ) {
			oTexts[i] = GetText( iName, iParam[i], out oOption[i] );
		}
	}

	public static void SetOptionData( PainSys.OPTION option )
	{
		m_Option = option;
	}

	protected void SetFoxSDK( int foxEnable )
	{
		m_FoxEnable	= foxEnable;
	}
	public int GetFoxSDK()
	{
		return m_FoxEnable;
	}
	public PainMenu GetPainMenu()
	{
		return m_Menu;
	}

	/// <summary>
	/// Does nothing when no global menu was found.
	/// </summary>
	public void SetActiveMenu( bool enable, bool topEnable = true )
	{
		if ( m_Menu != null ) {
			m_Menu.SetActiveMenu( enable, topEnable );
		}
	}
	
	public bool GetActiveMenu()
	{
		if ( m_Menu != null ) {
			return m_Menu.GetActiveMenu();
		}
		return false;
	}

	public GameObject GetChangeObject()
	{
		return m_ChangeObject;
	}

	public void SetLineText( string text )
	{
		if ( m_Menu != null ) {
			m_Menu.SetText( text );
		}
	}

	public ADVModeSingleton	GetADV()
	{
		return	m_ADV;
	}

	/// <summary>
	/// Needs the ADV singleton made by BeforeStart. The ADV scene reads the script name, player
	/// name, return scene and skip flag from it after the change.
	/// </summary>
	public void ChangeSceneAdv( string advSceneName, string playerName, string nextSceneName, bool isSkipEnable = true )
	{
		CommonSys.StopBGM();
		GetADV().Filename	=   advSceneName;
		GetADV().Playername	=   playerName;
		GetADV().ReturnScene	=   nextSceneName;
		GetADV().IsSkipEnable	=   isSkipEnable;

		this.ChangeScene(PainSys.SCENE_ADV, null, true, false);
	}


	/// <summary>
	/// A second Escape press within one second of the last calls goExit; otherwise the press time
	/// is recorded. Presses at 10.0 and 10.8 exit; presses at 10.0 and 11.2 just move the timer to
	/// 11.2.
	/// </summary>
	public override void Update()
	{
		base.Update();
		if( Input.GetKeyDown(KeyCode.Escape) ==true ){

			if(UnityEngine.Time.time < m_ExitTimer+1.0f )
			{
				goExit();
			}
			else
			{
				m_ExitTimer= UnityEngine.Time.time;
			}
		}
	}

	public static string StrFormatUnitData(string fmt, painUnitData unitData)
	{
		string	str			= fmt;

		Regex r;
		r					= new Regex("@AT@",RegexOptions.IgnoreCase);
		str					= r.Replace(str, unitData.attack.ToString() );

		r					= new Regex("@DF@",RegexOptions.IgnoreCase);
		str					= r.Replace(str, unitData.defense.ToString() );

		r					= new Regex("@MAT@",RegexOptions.IgnoreCase);
		str					= r.Replace(str, unitData.magAttack.ToString() );

		r					= new Regex("@MDF@",RegexOptions.IgnoreCase);
		str					= r.Replace(str, unitData.magDefense.ToString() );

		r					= new Regex("@HIT@",RegexOptions.IgnoreCase);
		str					= r.Replace(str, unitData.hit.ToString() );

		r					= new Regex("@AVD@",RegexOptions.IgnoreCase);
		str					= r.Replace(str, unitData.avoid.ToString() );

		r					= new Regex("@HP@",RegexOptions.IgnoreCase);
		str					= r.Replace(str, unitData.hp.ToString() );
		return str;
	}
	
	public static int GetTutorialNo() {
		return g_TutorialNo;
	}
	
	/// <summary>
	/// Posts the step to "tutorial/Forward" on the request URL and waits for the reply.
	/// g_TutorialNo is then set to the step, or to 0 for FINISH, whatever the reply contains.
	/// </summary>
	public IEnumerator SetTutorialForward(TUTORIAL_NO no)
	{
		PainMsgpackSerializer	requester				= new PainMsgpackSerializer();

		painTutorial_SendData	sendData				= new painTutorial_SendData();
		sendData.tutorialNo								= (int)no;

		requester.SetServerName(PainSys.GetRequestURL());

		yield return StartCoroutine(requester.PostRequest("tutorial/Forward", sendData, false));

		requester.GetData<painUnit_GetData>();

		requester.Clear();
		if ( no == TUTORIAL_NO.FINISH ) {
			g_TutorialNo	= 0;
		} else {
			g_TutorialNo	= (int)no;
		}
	}

	/// <summary>
	/// A pending tip from m_TipsData is shown first and cleared. Otherwise each listed scene has a
	/// "TIPS_" counter in PlayerPrefs: its tip is shown while the counter is 0 or less, then the
	/// counter is set to 1, so each tip appears once per install. Gacha has none.
	/// </summary>
	private void CheckTips() {

		int checkTimes = 0;

		if (!this.IsTips()) {
			return;
		}

		if(this.m_TipsData != null) {
			this.CreateTipsWindow(this.m_TipsData.message, transform, this.m_TipsData.charaID);
			this.m_TipsData = null;

		} else {

			switch (m_ActiveSceneName) {
			case PainSys.SCENE_MYPAGE:
				checkTimes = PlayerPrefs.GetInt("TIPS_Mypage");
				if (checkTimes <= 0) {
					CreateTipsWindow(PainSys.GetText(TEXT_TIPS, 440110), transform);
					checkTimes += 1;
					PlayerPrefs.SetInt("TIPS_Mypage", checkTimes);
				}
				break;
			case PainSys.SCENE_AUTOMATON:
				checkTimes = PlayerPrefs.GetInt("TIPS_Automaton");
				if (checkTimes <= 0) {
					CreateTipsWindow(PainSys.GetText(TEXT_TIPS, 440120), transform);
					checkTimes += 1;
					PlayerPrefs.SetInt("TIPS_Automaton", checkTimes);
				}
				break;
			case PainSys.SCENE_STAGE_SELECT:
				checkTimes = PlayerPrefs.GetInt("TIPS_Stageselect");
				if (checkTimes <= 0) {
					CreateTipsWindow(PainSys.GetText(TEXT_TIPS, 440130), transform);
					checkTimes += 1;
					PlayerPrefs.SetInt("TIPS_Stageselect", checkTimes);
				}
				break;
			case PainSys.SCENE_GACHA:
				break;
			case PainSys.SCENE_SHOP:
				checkTimes = PlayerPrefs.GetInt("TIPS_Shop");
				if (checkTimes <= 0) {
					CreateTipsWindow(PainSys.GetText(TEXT_TIPS, 440150), transform);
					checkTimes += 1;
					PlayerPrefs.SetInt("TIPS_Shop", checkTimes);
				}
				break;
			case PainSys.SCENE_ITEM_LIST:
				checkTimes = PlayerPrefs.GetInt("TIPS_Itemlist");
				if (checkTimes <= 0) {
					CreateTipsWindow(PainSys.GetText(TEXT_TIPS, 440160), transform);
					checkTimes += 1;
					PlayerPrefs.SetInt("TIPS_Itemlist", checkTimes);
				}
				break;
			case PainSys.SCENE_FRIEND:
				checkTimes = PlayerPrefs.GetInt("TIPS_Friend");
				if (checkTimes <= 0) {
					CreateTipsWindow(PainSys.GetText(TEXT_TIPS, 440170), transform);
					checkTimes += 1;
					PlayerPrefs.SetInt("TIPS_Friend", checkTimes);
				}
				break;
			default:
				break;
			}
		}
	}

	public void SetTipsEnable(bool flag) {
		this.m_TipsEnable = flag;
	}

	public bool IsTips() {
		return this.m_TipsEnable;
	}

	/// <summary>
	/// The window is created once under the given transform; later calls reactivate and refill the
	/// same window and leave its parent as it was.
	/// </summary>
	public PainTipsWindow CreateTipsWindow(string text, Transform trans, string charaID = null) {

		if(this.m_TipsWindow == null){
			GameObject prefab = CommonUtil.InstantiatePrefub(COMMON_PREFAB_PATH + "Panel_tips", "Panel_tips", trans);
			this.m_TipsWindow = prefab.GetComponent<PainTipsWindow>();
		} else {
			this.m_TipsWindow.gameObject.SetActive(true);
		}
		this.m_TipsWindow.SetData(text, null, true, null);
		this.m_TipsWindow.Open();

		return this.m_TipsWindow;
	}

	/// <summary>
	/// Maps an app server URL to the resource folder name; a review URL gives "review", and an
	/// unknown URL falls back to the master folder "product".
	/// </summary>
	private static string GetServerResourceDir(string iSrvAppURL)
	{
		switch(iSrvAppURL)
		{
			case PainSys.SV_DEV_APP_URL:
				return PainSys.SV_DEV_RES_DIR;

			case PainSys.SV_TEST_APP_URL:
				return PainSys.SV_TEST_RES_DIR;

			case PainSys.SV_STAGE_APP_URL:
				return PainSys.SV_STAGE_RES_DIR;

			case PainSys.SV_REVIEW_APP_URL:
				return PainSys.SV_REVIEW_RES_DIR;

			case PainSys.SV_MAST_APP_URL:
				return PainSys.SV_MAST_RES_DIR;

			default:
				return PainSys.SV_MAST_RES_DIR;
		}
	}
}
