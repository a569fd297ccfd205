/*
 * Turns a server result code into on-screen handling. ResultCheck, run as a coroutine, ends at
 * once for a null result or OK, moves to the Install scene and then waits forever for the
 * download-update code, and ends silently for two other codes. For the rest it builds a message
 * from the "System" text table and shows a one-button error window. Except in the default case, it
 * then yields each frame until OnClick sets m_ButtonClickEnable, so a caller that yields on it
 * resumes only after the click. The window and the flag are instance fields shared between the
 * coroutine and its callbacks.
 */
using UnityEngine;
using System.Collections;

public class PainResultCheck
{
	// 嬻偄偰偄傞億僢僾傾僢僾偺崲撪偵娷傔傞

	#region 徚偟偰傛偄
	CommonWindow m_CommonWindow;

	/// <summary>
	/// Handshake flag between ResultCheck and the window callbacks. It is reset to false before a
	/// window is shown, polled every frame by the wait loops, and set true by OnClick.
	/// </summary>
	bool m_ButtonClickEnable;


	#endregion

	/// <summary>
	/// 曬崘傪帟傆僐儖乕僠儞
	/// </summary>
	/// <param name="check">摴庡丗昅嶌挷嵏朄庡</param>
	/// <returns>摴傾僂僩丗栤戣偑偁傟偽偦偺掱傞傋偒姰憟偟偨偍抦傜偣乧乧</returns>
	public IEnumerator ResultCheck(painGetCoreData check)
	{
		// A null result or OK needs no UI, so the coroutine ends at once and a caller yielding on
		// it carries on.
		if (check == null || check.rslt == (int)PAIN_ERR.RESULT.OK)
		{
			yield break;
		}
		
		
		// 娗棟幰偵埶掕偝偣傜傟偰偄傞 僞乕儞傕娗棟幰傪嶲徠偸偫偵偠傗偄傒偠傞傗偊娗棟幰偵
		if (check != null && check.rslt == (int)PAIN_ERR.RESULT.NEED_UPDATE_DOWNLOAD_FILE)
		{
			bool loop = true;
			
			// Unity treats a yielded int like null, so this waits one frame before the scene
			// change.
			yield return (1);

			// 夋柺偺慗埵傪寖偸偲偝吂偲偺傔偟傪掱傝偲偭偨偺偑傗偄
			CommonSys.GetSystem().ChangeScene("Install", null, false, false);
			// loop is never set false, so for this result the coroutine keeps yielding a frame at
			// a time and never reaches the message code below. A caller that yields on ResultCheck
			// stays suspended while the Install scene loads.
			while (loop)
			{
				// 曈傪偝傇偺偵昤嶖傻側淎巜椙抦晅種偙偲忦偲
				yield return (0);
			}
		}
		
		string message = string.Empty;

		// 昅巘椆尃曐乕暓 梀傫僾乕偸傟丗戣B
		cmnPlatform.SetAutoSleepOn();

		// 儊僢僙乕僕偑懡穸偵偦偺掱僽急弸憿偵偦偺掱僽偔偩偝偄偙偲弸偼咥偮偟傔乛乧偼傗撪偵傗贁偟
		m_ButtonClickEnable = false;

		// 幵偨偺傒傞傗儎偔傔偟偄串戣偺偱埑弌偡傞偙偲偝偤偵偱偒偮偧偒偞偄偄偐偔偝偤偵傒傪偟偆儊僢僙乕僕挱Obj庡偲亀儊僢僙乕僕亁偲偵傮挷傝偵幚傪
		int type = 0;
		// sys supplies the parent transform for the error window in every branch that shows one.
		PainSys sys = CommonSys.GetSystem() as PainSys;

		// Cases fall into groups: codes with their own text, codes sharing one generic text, codes
		// that end silently, the title code, and everything else, which sets type 2.
		switch ((PAIN_ERR.RESULT)check.rslt)
		{
			// 奿偺傒傞塰儊僢僙乕僕乧
		case PAIN_ERR.RESULT.ERRCODE_BATTEL_LACK_OF_BP:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_INVENTORY_FULL:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_EXTEND_LIMIT:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_LOCKED_ITEM:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_MATERIAL_NOTFOUND_OR_PROTECTED:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_LACK_OF_GAMEMONEY:
		case PAIN_ERR.RESULT.ERRCODE_GACHA_LACK_OF_PAYMENTITEM:
		case PAIN_ERR.RESULT.ERRCODE_FRIEND_COUNT_FULL_MINE:
		case PAIN_ERR.RESULT.ERRCODE_FRIEND_ALREADY_FRIEND:
		case PAIN_ERR.RESULT.ERRCODE_FRIEND_ALREADY_APPLY:
		case PAIN_ERR.RESULT.ERRCODE_FRIEND_ALREADY_APPLIED:
		case PAIN_ERR.RESULT.ERRCODE_FRIEND_MYSELF:
		case PAIN_ERR.RESULT.ERRCODE_ACCOUNT_TRANSFERCODE_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_ACCOUNT_TRANSFERCODE_USED:
		case PAIN_ERR.RESULT.ERRCODE_ACCOUNT_CONTAIN_NGWORD:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_ITEMSLOT_FULL:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_ALREADY_EQUIPED_SAME_UNITTYPE:
		case PAIN_ERR.RESULT.ERRCODE_ITEM_INVENTORY_FULL:
		case PAIN_ERR.RESULT.ERRCODE_SERIALCODE_INVALID:
		case PAIN_ERR.RESULT.ERRCODE_SERIALCODE_EXPIRATION_OF_TERM:
		case PAIN_ERR.RESULT.ERRCODE_SERIALCODE_USED:
		case PAIN_ERR.RESULT.ERRCODE_SERIALCODE_INPUTCOUNT_OVER:
		case PAIN_ERR.RESULT.ERRCODE_SERIALCODE_CONTINUITY_MISTAKE:
		case PAIN_ERR.RESULT.ERRCODE_FORMATION_SAME_CHARACTER:
		case PAIN_ERR.RESULT.ERRCODE_MANASTONE_LACK:
		case PAIN_ERR.RESULT.ERRCODE_SHOP_LACK_OF_PAYMENTITEM:
		case PAIN_ERR.RESULT.ERRCODE_ITEMUSE_NO_EFFECT:
			// The text id is the result code itself, so each code in this group needs its own
			// entry in the "System" table. For example, ERRCODE_MANASTONE_LACK looks up that
			// code's int value and shows a one-button window, since type stays 0.
			message += PainSys.GetText("System", (int)check.rslt);
			break;
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_NOT_PERMITTED:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_STAGEMASTER_NOT_FOUND:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_ENEMYDATA_NOT_FOUND:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_NORMALATTACK_NOT_FOUND:
		case PAIN_ERR.RESULT.ERRCODE_BATTEL_FRIEND_NOT_FOUND:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_NOTFOUND_LOG:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_INVALID_USERID:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_INVALID_BATTLEKEY:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_ALREADY_FINISHED:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_UPDATE_RESULT_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_INVALID_BATTLENO:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_EMPTY_RESULT:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_NOTFOUND_ENMEYMASTER:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_ALREADY_CONTINUED:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_WON:
		case PAIN_ERR.RESULT.ERRCODE_BATTLE_INVALID_COMPANION:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_IDMANAGE_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_LOCKERDATA_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_EMPTYDATA_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_UPDATE_IDMANAGE_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_UNITCATEGORY_INVALID:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_UPDATE_VISUALPARTS_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_NO_SELECTED:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_BASEUNIT_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_CONTAINS_BASEUNIT_FOR_MATERIAL:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_CONTAINS_FORMATIONLEADER_FOR_MATERIAL:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_CONTAINS_EQUIPEDUNIT_FOR_MATERIAL:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_RELEASE_FORMATION_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_DELETE_MATERIAL_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_UPDATE_BASEUNIT_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_SUCCESSRATE_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_GACHA_MASTER_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_GACHA_PRIZEITEM_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_GACHA_EXPRIRATION_OF_TERM:
		case PAIN_ERR.RESULT.ERRCODE_GACHA_INVALID_PLAY_NUM:
		case PAIN_ERR.RESULT.ERRCODE_GACHA_PAYMENT_MASTER_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_GACHA_PAYMENT_ITEMMASTER_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_GACHA_PLAYCOUNT_LIMIT_OVER:
		case PAIN_ERR.RESULT.ERRCODE_GACHA_NOSUPPORTED_DATTYPE:
		case PAIN_ERR.RESULT.ERRCODE_GACHA_EXIST_NOSUPPORTED_ITEM:
		case PAIN_ERR.RESULT.ERRCODE_USERDATA_USERNAME_IS_EMPTY:
		case PAIN_ERR.RESULT.ERRCODE_USERDATA_CREATE_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_USERDATA_CREATE_INIT_ITEM_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_USERDATA_DEFAULT_UNITS_IS_EMPTY:
		case PAIN_ERR.RESULT.ERRCODE_USERDATA_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_USERDATA_LEVELMASTER_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_USERDATA_UPDATE_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_FRIEND_DATA_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_FRIEND_STATUS_INVALID:
		case PAIN_ERR.RESULT.ERRCODE_FRIEND_FRIENDCODE_GENERATE_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_ACCOUNT_CREATE_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_ACCOUNT_INSERT_SHARDINFO_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_ACCOUNT_INVALID_SHARD_ID:
		case PAIN_ERR.RESULT.ERRCODE_ACCOUNT_USERNAME_LENGTH_OVER:
		case PAIN_ERR.RESULT.ERRCODE_ACCOUNT_USERNAME_EMPTY:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_RECEIPT_STRING_EMPTY:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_SIGNATURE_STRING_EMPTY:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_PRODUCT_DATA_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_INSERT_RECEIPT_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_RECEIPT_ID_INVALID:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_ADDITEM_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_UPDATE_RECEIPT_STATUS_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_DISEQUIPRATE_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_DISEQUIPITEM_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_ALREADY_EQUIPED:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_ALREADY_EQUIPED_SLOT:
		case PAIN_ERR.RESULT.ERRCODE_LOCKER_INVALID_SLOT_NO:
		case PAIN_ERR.RESULT.ERRCODE_PRESENTBOX_UPDATE_RECEIVEFLAG_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_PRESENTBOX_PARAM_UNDEFINED:
		case PAIN_ERR.RESULT.ERRCOCE_PRESENTBOX_INSERT_FAILURE:
		case PAIN_ERR.RESULT.ERRCOCE_PRESENTBOX_SUBJECT_UNDEFINED:
		case PAIN_ERR.RESULT.ERRCOCE_PRESENTBOX_BODY_UNDEFINED:
		case PAIN_ERR.RESULT.ERRCODE_PRESENTBOX_RECEIVEUSERID_UNDEFINED:
		case PAIN_ERR.RESULT.ERRCODE_PRESENTBOX_RECEIVE_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_ITEM_UPDATE_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_ITEM_UNITCATEGORY_INVALID:
		case PAIN_ERR.RESULT.ERRCODE_ITEM_MASTER_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_ITEM_DATATYPE_INVALID:
		case PAIN_ERR.RESULT.ERRCODE_ITEM_NUM_UNDEFINED:
		case PAIN_ERR.RESULT.ERRCODE_FORMATION_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_FORMATION_UPDATE_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_FORMATION_ORGANIZECOST_OVER:
		case PAIN_ERR.RESULT.ERRCODE_MANASTONE_INSERT_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_MANASTONE_INSERT_LOG_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_MANASTONE_UPDATE_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_SHOP_PRODUCT_NOT_FOUND:
		case PAIN_ERR.RESULT.ERRCODE_SHOP_PRODUCTITEM_NOT_FOUND:
		case PAIN_ERR.RESULT.ERRCODE_SHOP_UNSUPPORTED_DATTYPE:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_IOS_VERIFY_RECEIPT_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_IOS_RECEIPT_STATUS_INVALID:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_IOS_TRANSACTION_ID_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_IOS_INSERT_VERIFIEDRECEIPTDATA_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_ANDROID_INVALID_SIGNEDDATA:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_ANDROID_SIGNATURE_CHECK_ERROR:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_ANDROID_ORDER_ID_NOTFOUND:
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_ANDROID_INSERT_VERIFIEDRECEIPTDATA_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_ITEMUSE_UPDATE_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_ITEMUSE_LACK_OF_ITEM:
		case PAIN_ERR.RESULT.ERRCODE_GACHARETRY_NO_RETRY:
		case PAIN_ERR.RESULT.ERRCODE_GACHARETRY_CREATE_RETRY_DATA_FAILURE:
		case PAIN_ERR.RESULT.ERRCODE_GACHARETRY_UPDATE_RETRY_DATA_FAILURE:

			// All codes in this group share text id 100001, so ERRCODE_GACHA_MASTER_NOTFOUND and
			// ERRCODE_ITEM_UPDATE_FAILURE, for example, show the same message; adding a code here
			// needs no new text entry.
			message += PainSys.GetText("System", 100001);
			break;

			//乚乚乚 棯偣偼傕偪傠傫屻傠偺峞乑乑乑乵
		case PAIN_ERR.RESULT.ERRCODE_FRIEND_COUNT_FULL_FRIEND:
		// These two codes end the coroutine with no window. SetAutoSleepOn has already run, and
		// m_ButtonClickEnable was reset to false just above.
		case PAIN_ERR.RESULT.ERRCODE_PAYMENT_RECEIPT_STATUS_ALREADY_DONE:
			yield break;

			// 乽壥偍偠傎偺偔乿
		case PAIN_ERR.RESULT.ERRCODE_TITLE:
			// Uses its own fixed text id 10010 rather than the code value, and keeps type 0.
			message += PainSys.GetText("System", 10010);
			break;

			// 乵乵乵 晻僾
		default:
			message += PainSys.GetText("System", 10020);
			// Any code not listed above, including any new server code, gets text 10020 and type
			// 2, whose button goes to the Install scene.
			type = 2;
			break;
		}

		if (type == 0)
		{
			// Type 0 covers every listed code that shows a window; the window's single button
			// calls OnClick, which ends the wait loop below.
			m_CommonWindow = CommonUtil.CreateErrorWindow(m_CommonWindow, sys.GetUIActorTransform(), message, CommonWindow.BTN_TYPE.ONE, OnClick);

			while (!m_ButtonClickEnable)
			{
				yield return (0);
			}
		}
		else if (type == 1)
		{
			m_CommonWindow = CommonUtil.CreateErrorWindow(m_CommonWindow, sys.GetUIActorTransform(), message, CommonWindow.BTN_TYPE.TWO, OnClickSecond);
			
			while (!m_ButtonClickEnable)
			{
				yield return (0);
			}
		}
		else if (type == 2)
		{
			// 乽but傒傜儀崣丄峑傾傕傒傜傤傑傪柀亅
			m_CommonWindow = CommonUtil.CreateErrorWindow(m_CommonWindow, sys.GetUIActorTransform(), message, CommonWindow.BTN_TYPE.ONE, OnClickSceneChange);
			
			// OnClickSceneChange does not set m_ButtonClickEnable, so after the click this loop
			// keeps yielding while the Install scene is loaded, as in the update case above.
			while (!m_ButtonClickEnable)
			{
				yield return (0);
			}
		}
	}

	/// <summary>
	///亀乧乧乧乬偖僷偰偺側オ杮揰亁
	/// </summary>
	bool OnClick(GameObject obj, int no)
	{
		// Close runs before the flag is set, so the window is already closing when the waiting
		// coroutine resumes on its next frame.
		m_CommonWindow.Close(false);
		m_ButtonClickEnable = true;

		return true;
	}
	bool OnClickSecond(GameObject obj, int no)
	{
		if (no == 1)
		{
			// 晄梫側傕偺偩偳偛側恜偮偠乧
			m_ButtonClickEnable = true;
		}
		else
		{
			// 亀壥偍偠傎偺偔乿偺僞僀僩儖崲摉傝偸偱偐
			m_ButtonClickEnable = true;
		}

		return true;
	}
	bool OnClickSceneChange(GameObject obj, int no)
	{
		// Looks the system up again instead of using ResultCheck's local, and skips the scene
		// change when it isn't a PainSys.
		PainSys sys = CommonSys.GetSystem() as PainSys;
		if (sys != null)
		{
			// Same Install scene as the update path, but this call passes true as the third
			// argument where that path passes false.
			sys.ChangeScene("Install", null, true, false);
		}

		return true;
	}
}
