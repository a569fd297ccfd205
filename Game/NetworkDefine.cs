/*
 * 捠怣傪峴偆嵺偺払偺掕媊
 * 払偵僾儗僼傿僢僋僗傪晅梈偡傞偙偲
 */
public class NetworkDefine
{
	/// <summary>
	/// HTTP捠怣僥僗僩
	/// </summary>
	public const string API_HTTPTEST_INIT = "debug/HttpTestInit";
	/// <summary>
	/// HttpRequestTest passes the same paths as literal strings and doesn't reference these
	/// constants, so editing a value here leaves that test unchanged.
	/// </summary>
	public const string API_HTTPTEST_CLICK = "debug/HttpTestClick";
	/// <summary>
	/// Most values are relative routes of the form directory/Action with no leading slash. The
	/// shown test hands such a path to GetRequest or PostRequest after setting the server name
	/// separately to the base URL plus "/pain".
	/// </summary>
	public const string API_ADD_ITEM = "debug/AddItem";
	
	/// <summary>
	/// 儅僀儁乕僕
	/// </summary>
	public const string API_MYPAGE_INIT = "mypage/Init";
	
	/// <summary>
	/// 僇儕僉儏儔儉僟僀傾儘僌
	/// </summary>
	public const string API_CURRICULUM_INIT = "task/Init";
	/// <summary>
	/// The last segment here, ReceiveReward, differs from the constant's name, so searching the
	/// server side for this call needs the string value rather than the name.
	/// </summary>
	public const string API_CURRICULUM_GET = "task/ReceiveReward";
	
	/// <summary>
	/// 僔儑僢僾
	/// </summary>
	public const string API_SHOP_INIT = "shop/Init";//旕巊梡
	public const string API_SHOP_STONELIST = "shop/StoneList";
	public const string API_SHOP_SHOPLIST = "shop/ShopList";
	public const string API_SHOP_MANASTONE_DETAIL = "shop/ManastoneDetail";
	/// <summary>
	/// Buying stones is routed to the payment directory, not shop, so it reaches a different server
	/// handler group than the other shop constants.
	/// </summary>
	public const string API_SHOP_BUYSTONE = "payment/VerifyReceipt";
	public const string API_SHOP_BUYITEM = "shop/BuyItem";
	public const string API_SHOP_EXTEND_FRIENDNUM = "shop/ExtendFriendNum";
	public const string API_SHOP_EXTEND_LOCKERNUM = "shop/ExtendLockerNum";
	
	/// <summary>
	/// 傾僩儔僗僋儔僼僩
	/// </summary>
	public const string API_AUTOMATON_INIT = "automaton/Init";
	public const string API_AUTOMATON_MAINSELECT = "automaton/MainSelect";
	public const string API_AUTOMATON_SETFORM = "automaton/SetFormation";
	public const string API_AUTOMATON_REMOVEFORM = "automaton/RemoveFormation";
	/// <summary>
	/// FORRESET maps to ResetFormation; as with several names below, the constant name is not
	/// derived from the path, so check the value before reusing one.
	/// </summary>
	public const string API_AUTOMATON_FORRESET = "automaton/ResetFormation";
	public const string API_AUTOMATON_VISUALPARTS = "automaton/SetVisualParts";
	public const string API_AUTOMATON_REMOVEVISUALPARTS = "automaton/RemoveVisualParts";//旕巊梡
	public const string API_AUTOMATON_VISUALPARTSLIST = "automaton/VisualPartsList";//旕巊梡
	public const string API_AUTOMATON_UNITLIST = "automaton/UnitList";
	public const string API_AUTOMATON_SETITEM = "automaton/SetItem";
	public const string API_AUTOMATON_REMITEM = "automaton/RemoveItem";
	public const string API_AUTOMATON_MIX = "automaton/Mix";
	public const string API_AUTOMATON_SELL = "automaton/Sell";
	public const string API_AUTOMATON_FAVORITE = "automaton/Favorite";
	
	/// <summary>
	/// 僗僥乕僕慖戰
	/// </summary>
	public const string API_STAGESELECT_GETSTAGELIST = "stageSelect/GetStageList";
	
	/// <summary>
	/// 価僩儖
	/// </summary>
	public const string API_BATTLE_START = "battle/Start";
	public const string API_BATTLE_RESULT = "battle/Result";
	public const string API_BATTLE_PRE_CONTINUE = "";
	public const string API_BATTLE_CONTINUE = "battle/Continue";
	
	/// <summary>
	/// 俧俙
	/// </summary>
	public const string API_FRIEND_INIT = "friend/FriendInit";
	public const string API_FRIEND_SEARCH = "friend/Search";
	public const string API_FRIEND_GETUSERDATA = "friend/GetUserData";
	public const string API_FRIEND_DELETE = "friend/DeleteFriend";
	public const string API_FRIEND_SENDREQUEST = "friend/SendFriendRequest";
	public const string API_FRIEND_ASSENTREQUEST = "friend/AssentFriendRequest";
	public const string API_FRIEND_CANCELREQUEST = "friend/CancelFriendRequest";
	/// <summary>
	/// Send, Assent, Cancel and Refuse are four separate route strings, one per change to a friend
	/// request.
	/// </summary>
	public const string API_FRIEND_REFUSEREQUEST = "friend/RefuseFriendRequest";
	
	/// <summary>
	/// 僈僠儍
	/// </summary>
	public const string API_GACHA_INIT = "gacha/Init";
	public const string API_GACHA_LOT  = "gacha/Lot";
	
	/// <summary>
	/// 僔儕傾儖僐乕僪
	/// </summary>
	public const string API_SERIAL_CODE = "serialCode/Input";
	
	/// <summary>
	/// 傾僀僥儉儃僢僋僗
	/// </summary>
	public const string API_PRESENTBOX_PRESENT = "presentBox/PresentList";
	/// <summary>
	/// The value must match the server route character for character, including InfomationList as
	/// written; changing it here changes the URL that is requested.
	/// </summary>
	public const string API_PRESENTBOX_NOTICE = "presentBox/InfomationList";//旕巊梡
	public const string API_PRESENTBOX_MAIL = "presentBox/MailList";
	public const string API_PRESENTBOX_RECEIVE_PRESENT = "presentBox/Receive";//旕巊梡
	public const string API_PRESENTBOX_PROTECT = "presentBox/ProtectMail";
	/// <summary>
	/// The constant names PROTECT and READ map to the actions ProtectMail and ConfirmMail, so the
	/// name alone doesn't give the path.
	/// </summary>
	public const string API_PRESENTBOX_READ = "presentBox/ConfirmMail";
	public const string API_PRESENTBOX_DELETE = "presentBox/DeleteMail";
	public const string API_PRESENTBOX_RECEIVE_PRESENT_ALL = "presentBox/ReceiveAll";
	public const string API_PRESENTBOX_DELETEALL = "presentBox/DeleteMailAll";
	
	/// <summary>
	/// 忬懺婡宱曬擖椡
	/// </summary>
	public const string API_INPUTNAME_ENTRY = "";
	/// <summary>
	/// 儊僢僙乕僕擖庤
	/// </summary>
	public const string API_MESSAGE_APPLY = "message/Apply";
	
	
	/// <summary>
	/// 僞僀僩儖係揹
	/// </summary>
	public const string API_TITLE_NEW_USER_ENTRY = "login/Entry";
	/// <summary>
	/// Transfer and TransferCode are distinct routes under login; using one in place of the other
	/// sends the request to the other handler.
	/// </summary>
	public const string API_TITLE_TRANSFER = "login/Transfer";
	public const string API_TITLE_TRANSFER_CODE = "login/TransferCode";
	
	/// <summary>
	/// 傾僀僥儉儕僗僩
	/// </summary>
	public const string API_ITEM_LIST = "item/ItemList";
	public const string API_ITEM_RECOVER_BP = "item/RecoverBP";
	
	/// <summary>
	/// 僠儏乕僩儕傾儖
	/// </summary>
	public const string API_TUTORIAL_DIR = "tutorial";
	

	/// <summary>
	/// 僠儏乕僩儕傾儖
	/// </summary>
	public const string API_TUTORIAL_FORWARD = "tutorial/Forward";//旕巊梡
	/// <summary>
	/// Every tutorial route sits under the tutorial directory and folds the normal feature into the
	/// action name, so tutorial/BattleStart is a separate string from battle/Start, and a caller
	/// picks the tutorial or the normal constant explicitly.
	/// </summary>
	public const string API_TUTORIAL_STAGESELECT_GETSTAGELIST = "tutorial/StageSelectGetStageList";
	public const string API_TUTORIAL_AUTOMATON_INIT = "tutorial/AutomatonInit";
	public const string API_TUTORIAL_AUTOMATON_UNITLIST = "tutorial/AutomatonUnitList";
	public const string API_TUTORIAL_AUTOMATON_SETFORM = "tutorial/AutomatonSetFormation";
	public const string API_TUTORIAL_BATTLE_START = "tutorial/BattleStart";
	public const string API_TUTORIAL_BATTLE_RESULT = "tutorial/BattleResult";
	public const string API_TUTORIAL_BATTLE_GETCOMPANION = "tutorial/BattleGetCompanion";
	public const string API_TUTORIAL_FRIEND_SENDREQUEST = "tutorial/FriendSendRequest";
	public const string API_TUTORIAL_MYPAGE_INIT = "tutorial/MypageInit";
	
	
	/// <summary>
	/// 僼傽僀儖儕僗僩
	/// </summary>
	public const string API_FILELIST_WEB = "filelist/FilelistWeb";
	/// <summary>
	/// There are three file-list routes, one each for web, iPhone and Android. Nothing here selects
	/// between them, so the caller has to pick the one for the running platform.
	/// </summary>
	public const string API_FILELIST_IPHONE = "filelist/FilelistiPhone";
	public const string API_FILELIST_ANDROID = "filelist/FilelistAndroid";
	
	/// <summary>
	/// 僽儔僁傾嬺擖
	/// </summary>
	public const string API_EVENT_TOP = "event/Top";
	
	/// <summary>
	/// 僗僩乕儕乕撉崬
	/// </summary>
	public const string API_HISTORY_INIT = "history/ADVHistory";

	/// <summary>
	/// 帺慠尦慖戰偺儅僩儕僢僋僗
	/// </summary>
	public const string API_ELEMENT_MATRIX = "debug/ElementMatrix";
	
	
	/// <summary>
	/// PvP懳姦慛憓偙偙偐傜嬺巭
	/// </summary>
	public const string API_PVP_STATUS = "pvp/Rank";
	/// <summary>
	/// The constant is named MARCHING but its value is pvp/Matching; callers use the name, while
	/// the server sees the value.
	/// </summary>
	public const string API_PVP_MARCHING = "pvp/Matching";
	public const string API_PVP_RANKING = "pvp/Ranking";
	/// <summary>
	/// TABLE requests pvp/RankTable, a different route from the pvp/Ranking one above.
	/// </summary>
	public const string API_PVP_TABLE = "pvp/RankTable";
	public const string API_PVP_START = "pvp/Start";
	public const string API_PVP_END = "pvp/End";
	public const string API_PVP_ROTATE = "pvp/RotatePlayer";
	
	/// <summary>
	/// 抣僾儗僾儗僕冞僿儕
	/// </summary>
	public const string API_PICTURE_BOOK = "automaton/PictureBook";
}
