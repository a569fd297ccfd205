/*
 * Defines the base request and response records and many of the payloads built on them: curriculum
 * tasks, events and rankings, the file list, formation editing, unit and item data, the picture
 * book and friend management. Every request carries the UsrID and TimeID from painSendCoreData.
 * Every response inherits rslt, and IsError treats any rslt other than 1 as an error. painUnitData
 * implements IComparable through three static sort settings, set by SetSortType, that decide
 * category filtering, the key and the direction. painAutomatonData gathers formation, unit and mix
 * results, and its GetVisualAccessories maps the equipped items of a unit onto five visual part
 * slots.
 */
using UnityEngine;

/// <summary>
/// 送信コアデータクラス
/// </summary>
[System.Serializable]
public class painSendCoreData
{
    public string UsrID;                                        // ユーザID
    public int TimeID;                                          // Charaiteratorで取得したタイムスタンプ

	/// <summary>
	/// Both fields start blank, so the caller must set UsrID and TimeID before sending.
	/// </summary>
	public painSendCoreData()
	{
		UsrID				= string.Empty;
		TimeID				= 0;
	}
}
/// <summary>
/// 受信コアデータクラス
/// </summary>
[System.Serializable]
public class painServerCoreData
{
    public int rslt;                                            //0:処理途中 1:処理正常終了 2:データ不正 3:データ矛盾+論理削除 4:データ矛盾+物理削除 5:システム変遷 6:システム不正 7:ゲーム終了
    public int tm;                                              //サーバー時刻
	public float localTime;										// ローカルタイム格納用
	public painServerCoreData()
	{
		// rslt starts at 0. A fresh instance therefore reports IsError as true until a response
		// sets rslt to 1.
		rslt				= 0;
		tm					= 0;
		localTime			= 0;
	}
    /// <summary>
    /// エラーチェック
    /// </summary>
	public virtual bool  IsError     { get { return(rslt != 1); } }
}
/// <summary>
/// 受信コアデータクラス
/// </summary>
[System.Serializable]
public class painGetCoreData : painServerCoreData
{
    public string lineText;                                     //一行発言
    public int tutorialNo;                                      //チュートリアル
    public painTipsData tipsData;                               //Tips
    public bool    isCompleteTask;
	/// <summary>
	/// tipsData stays null when no tip arrives, so code that reads it must check for null first.
	/// </summary>
	public painGetCoreData()
	{
		lineText			= string.Empty;
		tutorialNo			= 0;
		tipsData			= null;
		isCompleteTask		= false;
	}
}
/// <summary>
/// 受信コアデータクラス
/// </summary>
[System.Serializable]
public class painTipsData
{
    public string message;
    public string charaID;
	public painTipsData()
	{
		message				= string.Empty;
		charaID				= string.Empty;
	}
}
//=================================================================


[System.Serializable]
public class painGetErrorData
{
    /// <summary>
    /// Does not derive from painServerCoreData, so it has neither rslt nor IsError. It holds only a
    /// message and an error code.
    /// </summary>
    public string msg;
    public int errCd;
    public painGetErrorData()
    {
        msg					= string.Empty;
        errCd				= 0;
    }
}

[System.Serializable]
public class painCurriculum_GetData : painGetCoreData
{
    public painCurriculumInfo curriculumInfo;
}

[System.Serializable]
public class painCurriculumInfo
{
    /// <summary>
    /// The three arrays split the tasks by kind, and any of them may be null if the response omits
    /// it.
    /// </summary>
    public	painCurriculumData[]		curriculumDatas;		//全教官課題
    public  painCurriculumData[]        curriculumDays;         //日付教官課題
    public  painCurriculumData[]        curriculumSpecials;     //特別教官課題
}

[System.Serializable]
public class painCurriculumData
{
    /// <summary>
    /// MAX follows SPECIAL and takes the value 4. NON is 0, which is also the default of the
    /// category field.
    /// </summary>
    public enum CATEGORY
    {
        NON = 0,
		NORMAL = 1,     //全教官
		DAILY = 2,      //日替わり
		SPECIAL = 3,    //特別教官
		MAX,
    }
    /// <summary>
    /// Values start at 1. The clearType field defaults to 0, which matches no member of this enum.
    /// </summary>
    public enum CLEAR_TYPE
    {
        NO_CLEAR = 1,   // 未クリア
        CLEAR = 2,      // クリア済み
        GET = 3,        // 報酬を受け取り済み
    }

    public	int							ID;				//課題ID
    /// <summary>
    /// category and clearType are plain ints. Compare them with CATEGORY and CLEAR_TYPE by casting.
    /// </summary>
    public	int							category;		//課題カテゴリ
    public	int							clearType;		//クリア状況
    public	string						text;			//課題テキスト
    public	int							conditionNum;	//課題条件数値
    public	int							clearCount;		//クリアカウント
    public	string						toDate;			//課題有効終了時間
    /// <summary>
    /// rewards is not set by the constructor and stays null until the response provides it.
    /// </summary>
    public	painUnitData[]				rewards;		//報酬アイテム
    public	int							order;			//課題順
    public  bool                        conditionEnable;//条件有効(課題でなく、通知効果)

	public painCurriculumData()
	{
		ID					= 0;
		category			= 0;
		clearType			= 0;
		text				= string.Empty;
		conditionNum		= 0;
		clearCount			= 0;
		toDate				= string.Empty;
		order				= 0;
		conditionEnable		= false;
	}
}

[System.Serializable]
public class painCurriculumGetReward_SendData : painSendCoreData
{
    public int ID;                                              //課題ID

	public painCurriculumGetReward_SendData()
	{
		ID = 0;
	}
}
[System.Serializable]
public class painEvent_SendData : painSendCoreData
{
	public	int				eventID;			//イベントID

	public painEvent_SendData()
	{
		eventID			= 0;
	}
}
[System.Serializable]
public class painEvent_GetData : PainBattlePrepareData
{
	// mode as PainMainEvent and PainEventTopWindow read it: 1 shows the before-start window
	public enum EVENT_MODE
	{
		BEFORE = 1,
		DURING = 2,
		AFTER = 3,
	}
	public int				mode;				//0イベントなし 1イベントあり(開催期間) 2イベントあり(開催期間過ぎて配布中)
	public int				eventId;			//イベントID
	public string			startTime;			//開始時刻
	public string			endTime;			//終了時刻
	public painUserEventData	userEventData;		//ユーザーデータ
	public painEventData	eventData;			//イベントデータ

	public painEvent_GetData()
	{
		// mode defaults to 1, the value EVENT_MODE.BEFORE holds.
		mode				= 1;
		eventId				= 0;
		startTime			= string.Empty;
		endTime				= string.Empty;
	}
}
[System.Serializable]
public class painEventData
{
	/// <summary>
	/// The three reward tiers, daily, total and held points, each pair with one specialty reward
	/// field below.
	/// </summary>
	public	painRewardData[]		rewardDays;			//ポイント報酬＆賞品(日内)
	public	painRewardData[]		rewardTotals;		//ポイント報酬＆賞品(全期間)
	public	painRewardData[]		rewardPoints;		//ポイント報酬＆賞品(保有)
	public	painUserEventData[]	rankDays;			//順位/ユーザーデータ(日内)
	public	painUserEventData[]	rankTotals;			//順位/ユーザーデータ(全期間)
	public	painUnitData			specialtyRewardDay;	//特産賞品(日内)
	public	painUnitData			specialtyRewardTotal;	//特産賞品(全期間)
	public	painUnitData			specialtyRewardPoint;	//特産賞品(保有)
}
[System.Serializable]
public class painRewardData
{
	public	int				point;			// 報酬に必要なポイント
	public	painUnitData[]	itemDatas;		// アイテムデータ
	public painRewardData()
	{
		point				= 0;
	}
}
[System.Serializable]
public class painUserEventData
{
	public	int				userId;			// ユーザーID
	public	string			userName;		// ユーザー名
	public	int				rankDay;		// 順位(日内)
	public	int				rankTotal;		// 順位(全期間)
	public	int				pointDay;		// 保有ポイント(日内)
	public	int				pointTotal;		// 保有ポイント(全期間)
	public	painIconData	iconData;		// ユーザー用アイコンデータ
	public painUserEventData()
	{
		userId				= 0;
		userName			= string.Empty;
		rankDay				= 0;
		rankTotal			= 0;
		pointDay			= 0;
		pointTotal			= 0;
	}
}
[System.Serializable]
public class painFileList_SendData : painSendCoreData
{
	public	int				platform;				// OS
	public	string			ver;					// バージョン
	public painFileList_SendData()
	{
		// Both values are fixed defaults that the request sends unless the caller overwrites them.
		platform			= 1;
		ver					= "1.11.0000";
	}
}
[System.Serializable]
public class painFileList_GetData : painGetCoreData
{
	public	int		foxEnable;				// Fox状態
	public	string fileList;				// ファイルリスト
	public painFileList_GetData()
	{
		foxEnable			= 0;
		fileList			= string.Empty;
	}
}
//------------------------------------------------------------------------------------------
// 編成画面用
//------------------------------------------------------------------------------------------
/// <summary>
/// 編成(ユニット配置)  送信データ
/// </summary>
[System.Serializable]
public class painSetFormation_SendData : painSendCoreData
{
	/// <summary>
	/// 配置番号
	/// </summary>
    public		int formationIndex;
	/// <summary>
	/// 置き場
	/// </summary>
    public		int slotNo;
	/// <summary>
	/// ユニットID
	/// </summary>
    public		int unitID;
	/// <summary>
	/// Every field starts at 0. The caller sets formationIndex, slotNo and unitID before sending.
	/// </summary>
	public painSetFormation_SendData()
	{
		formationIndex		= 0;
		slotNo				= 0;
		unitID				= 0;
	}
}
/// <summary>
/// 編成(ユニット配置)  受信データ
/// </summary>
public class painSetFormation_GetData : painGetCoreData
{
    public painFormationData formationData;
}
/// <summary>
/// 編成(ビジュアルパーツ設定)  送信データ
/// </summary>
[System.Serializable]
public class painSetFormationVisualParts_SendData : painSendCoreData
{
	/// <summary>
	/// 配置番号
	/// </summary>
	public	int formationIndex;
	/// <summary>
	/// アイテムID
	/// </summary>
	public	int itemID;

	public painSetFormationVisualParts_SendData()
	{
		formationIndex		= 0;
		itemID				= 0;
	}
}
/// <summary>
/// 編成 - 置き配置リセット処理
/// </summary>
[System.Serializable]
public class painFormationReset_SendData : painSendCoreData
{
	/// <summary>
	/// 対象の配置番号
	/// </summary>
	public	int     formationIndex;

	public painFormationReset_SendData()
	{
		formationIndex		= 0;
	}
}
/// <summary>
/// 配置完成(攻撃時メイン設定)
/// </summary>
[System.Serializable]
public class painFormationMainSelect_SendData : painSendCoreData
{
	/// <summary>
	/// 対象の配置番号
	/// </summary>
	public	int     formationIndex;

	public painFormationMainSelect_SendData()
	{
		formationIndex		= 0;
	}
}

[System.Serializable]
public class painSetItem_SendData : painSendCoreData
{
	/// <summary>
	/// ユニットID
	/// </summary>
    public		int unitID;
	/// <summary>
	/// アイテムID
	/// </summary>
    public		int itemID;
	/// <summary>
	/// スロット番号
	/// </summary>
    public		int slotNo;
	/// <summary>
	/// slotNo is not assigned here, but as an int it already defaults to 0.
	/// </summary>
	public painSetItem_SendData()
	{
		unitID				= 0;
		itemID				= 0;
	}

}
[System.Serializable]
public class painRemoveItem_SendData : painSendCoreData
{
	public		int unitID;
	public painRemoveItem_SendData()
	{
		unitID				= 0;
	}
}
[System.Serializable]
public class painMix_SendData : painSendCoreData
{
	public		int    targetID;
	/// <summary>
	/// materialIDs stays null until the caller assigns an array of material IDs.
	/// </summary>
	public		int[]  materialIDs;
	public painMix_SendData()
	{
		targetID = 0;
	}

}

[System.Serializable]
public class painSell_SendData : painSendCoreData
{
	/// <summary>
	/// IDs has no constructor, so it is null until the caller assigns it.
	/// </summary>
	public		int[]  IDs;
}

/// <summary>
/// 編成データ(配置情報含む)  受信データ
/// </summary>
[System.Serializable]
public class painFormation_GetData : painGetCoreData
{
	/// <summary>
	/// 編成情報
	/// </summary>
	public painFormationInfo formationInfo;
	/// <summary>
	/// 編成配列
	/// </summary>
    public painFormationData[] formationDatas;
	/// <summary>
	/// カスタマイズ情報
	/// </summary>
    public painCustomInfo customInfo;
	/// <summary>
	/// 合成情報
	/// </summary>
    public painMixInfo mixInfo;
	/// <summary>
	/// アイテムデータ情報
	/// </summary>
    public painItemData[] itemDatas;
	/// <summary>
	/// ユニット取得最大数
	/// </summary>
    public		int maxUnitNum;
    public painUserShortData    userData;
    public painItemData lockerExpandItem;
	/// <summary>
	/// Only maxUnitNum is initialized. Every array and nested object stays null until
	/// deserialization fills it.
	/// </summary>
	public painFormation_GetData()
	{
		maxUnitNum		= 0;
	}
}
/// <summary>
/// 所持ユニットリスト取得受信データ
/// </summary>
[System.Serializable]
public class painUnitList_GetData : painGetCoreData
{
    public painUnitData[] units;
}
/// <summary>
/// ユニット(アイテム、パーツ) データ受信データ
/// </summary>
[System.Serializable]
public class painUnit_GetData : painGetCoreData
{
    public painUnitData[] units;
    public bool success;
    public painUnit_GetData()
    {
        // success defaults to true, so a response that omits the flag reads as successful.
        success = true;
    }
}
/// <summary>
/// 合成 - 成功データ受信データ
/// </summary>
[System.Serializable]
public class painMix_GetData : painGetCoreData
{
    public painUnitData unitBefore;
    public painUnitData unitAfter;
	public	int		successMode;
	public painMix_GetData()
	{
		// successMode starts at 1 unless the response overwrites it.
		successMode				= 1;
	}
}
//==========================================================
//ここで宣言する物全て
//自職員の編成データ情報
[System.Serializable]
public class painAutomatonData
{
    /// <summary>
    /// Collects the formation response fields together with the unit list, the mix result and the
    /// locker expansion response in one record.
    /// </summary>
    public	int						tutorialNo;
	/// <summary>
	/// 編成情報
	/// </summary>
	public	painFormationInfo		formationInfo;
	/// <summary>
	/// 編成配列
	/// </summary>
	public	painFormationData[]		formationDatas;
	/// <summary>
	/// カスタマイズ情報
	/// </summary>
	public	painCustomInfo			customInfo;
	/// <summary>
	/// 合成情報
	/// </summary>
	public	painMixInfo				mixInfo;
	/// <summary>
	/// アイテムデータ情報
	/// </summary>
	public	painItemData[]			itemDatas;
	/// <summary>
	/// ユニット取得最大数
	/// </summary>
	public	int						maxUnitNum;
    public  painUserShortData       userData;   
    public  painItemData            lockerExpandItem;
	/// <summary>
	/// ロッカー枠拡張データ
	/// </summary>
	public	shopExtendLockerNumResponse	lockerResponse;
	/// <summary>
    /// ユニットデータ情報
    /// </summary>
    public	painUnitData[]			units;
	/// <summary>
	/// 合成情報
	/// </summary>
	public	painMix_GetData			mixResult;
	public	painUnitData[]			unitOnes;

	public	bool					success;
#region	//報酬獲得用
	/// <summary>
	/// チュートリアルが進んだかどうか
	/// </summary>
	public	bool isCompleteTask;
#endregion
	public	int		backSelectFormationIndex;

	/// <summary>
	/// This rslt is a field of its own, since painAutomatonData does not derive from
	/// painServerCoreData and so has no IsError.
	/// </summary>
	public	int		rslt;					// 返り値

	/// <summary>
	/// The constructor sets nothing, so every array and nested object starts null.
	/// </summary>
	public painAutomatonData()
	{
	}

	/// <summary>
	/// G.Iでビジュアルアクセサリ用のモデルIDを取得する
	/// </summary>
	public string[] GetVisualAccessories	(int  iGetNo)
	{
		// Scans the formations in order and the units of each formation in order. The first unit
		// whose getNo matches is passed to the index overload. If nothing matches, the result is
		// five null entries. formationDatas and the units array of every formation must be
		// non-null, because this loop reads their Length without a check.
		string[]	strs = new string[5];
		for (int a = 0; a < formationDatas.Length; a++)
			for (int n = 0; n < formationDatas[a].units.Length; n++)
				if (formationDatas[a].units[n].getNo == iGetNo)
					return GetVisualAccessories(a, n);
		return strs;
	}

	/// <summary>
	/// G.Iでビジュアルアクセサリ用のモデルIDを取得する
	/// </summary>
	public string[] GetVisualAccessories	(int  iFormationIndex, int iUnitIndex)
	{
		// There are five slots. Index k holds the model ID of the part whose partsSlotNo is k+1.
		string[] strs = new string[5];
		// These checks return the five empty slots when the data is missing. iFormationIndex must
		// still lie within formationDatas, or the array access throws.
		if (this.formationDatas == null) return strs;
		if (this.formationDatas[iFormationIndex] == null) return strs;

		//配置モデルID
		painFormationData	fd = formationDatas[iFormationIndex];
		// iUnitIndex must lie within fd.units, and that array must be non-null.
		painUnitData		ud = fd.units[iUnitIndex];
		if(ud.itemIndexs != null)
		{
			for (int i = 0; i < ud.itemIndexs.Length; i++)
			{
				int itemIndex = ud.itemIndexs[i];
				// Each entry in itemIndexs is an index into the same formation's units array. A
				// value of 0 is skipped, and so is any index past the end of the array.
				if (itemIndex == 0) continue;
				if (itemIndex >= fd.units.Length) continue;
				painUnitData data = fd.units[itemIndex];

				// partsSlotNo counts from 1. A partsSlotNo of 0 is skipped, and values above 5 are
				// dropped. For example, partsSlotNo 3 writes the model ID into strs[2]. If two
				// parts share a slot, the later one wins.
				if(data.partsSlotNo == 0)
					continue;
				else if(data.partsSlotNo-1 >= strs.Length)
					continue;
				strs[data.partsSlotNo - 1] = data.modelID;
			}
		}

		// Logs the resolved slots before returning them.
		OutputStrings(strs);

		return strs;
	}

	private void OutputStrings(string[] iStrs)
	{
		// Builds a single log line. A null entry adds nothing, so slots a, null, c give
		// "OutputStrings : a, , c, ".
		string up = "OutputStrings : ";
		foreach (string bvc in iStrs)
		{
			up += bvc + ", ";
		}
		cmnDebug.Log (up);
	}
};
//編成情報定義
[System.Serializable]
public class painFormationInfo
{
	/// <summary>
	/// 編成中の促進ための番号
	/// </summary>
	public		int selectFormationIndex;
	/// <summary>
	/// 最大コスト
	/// </summary>
	public		int maxCost;

	public painFormationInfo()
	{
		selectFormationIndex	= 0;
		maxCost					= 0;
	}
}
//カスタマイズ情報定義(もし、あれば)
//カスタマイズ情報は、ここに含める
[System.Serializable]
public class painCustomInfo
{
	/// <summary>
	/// 金の杖消費数
	/// </summary>
	public		int removeItemGoldNum;						//金杖消費数
	/// <summary>
	/// 銀の杖消費数
	/// </summary>
	public		int removeItemSilverNum;					//銀杖消費数
	/// <summary>
	/// 魔力
	/// </summary>
	public		int magicMoney;     //魔力

	public painCustomInfo()
	{
		removeItemGoldNum	= 0;
		removeItemSilverNum	= 0;
		magicMoney			= 0;
	}
}
//合成情報定義(もし、あれば)
//合成情報は、ここに含める
[System.Serializable]
public class painMixInfo
{
    /// <summary>
    /// 総持魔力
    /// </summary>
    public int ether;                                       //総持魔力

	public painMixInfo()
	{
		ether				= 0;
	}
}
//編成の配置データ情報
[System.Serializable]
public class painFormationData
{
	/// <summary>
	/// ユニットの持ち物情報
	/// </summary>
	public	painUnitData[]		units;
	/// <summary>
	/// 配置ID
	/// </summary>
	public	int[]				slotNos;
	/// <summary>
	/// ビジュアルパーツデータ
	/// </summary>
	public	string				visualPartID;
	private	int					_totalCost;

    public painFormationData()
    {
		visualPartID		= string.Empty;
    }
    /// <summary>
    /// Recomputed on every read by adding up the cost of each unit in units. For example, costs of
    /// 5, 8 and 2 give 15. Reading it throws if units is null.
    /// </summary>
    public int totalCost
    {
        get
        {
            int total = 0;
            foreach (painUnitData ud in units)
                total += ud.cost;
            return total;
        }
    }
}
//ユニットデータ
[System.Serializable]
public class painUnitData : painItemData, System.IComparable
{
	/// <summary>
	/// ボイスID
	/// </summary>
    public		string voiceID;
	/// <summary>
	/// キャラクターID
	/// </summary>
	public		int characterID;
	/// <summary>
	/// 合成における等価性チェック判定値
	/// </summary>
	public		int mixGroupID; 										//合成における等価性チェック判定値
    /// <summary> 
    /// タイプ 
    /// </summary>			
	public		int type;
	/// <summary>
	/// パッシブ名称
	/// </summary>
	public		string passiveName;
	/// <summary>
	/// パッシブテキスト
	/// </summary>
	public		string passiveText;
	/// <summary>
	/// 必殺名称
	/// </summary>
	public		string specialName;
	/// <summary>
	/// 必殺テキスト
	/// </summary>
	public		string specialText;
	/// <summary>
	/// サブ名称
	/// </summary>
	public		string subName;	    										//サブ名称
	/// <summary>
	/// サブテキスト
	/// </summary>
	public		string subText;		    										//サブテキスト
	/// <summary>
	/// パッシブレベル
	/// </summary>
	public		int passiveLevel;
	/// <summary>
	/// 必殺レベル
	/// </summary>
	public		int specialLevel;
	/// <summary>
	/// サブレベル
	/// </summary>
	public		int subLevel;												//サブレベル
	/// <summary>
	/// シルエット効能テキスト
	/// </summary>
	public		string efficacyText;
	/// <summary>
	/// HP
	/// </summary>
	public		int hp;
	/// <summary>
	/// 攻撃力
	/// </summary>
	public		int attack;
	/// <summary>
	/// 防御力
	/// </summary>
	public		int defense;
	/// <summary>
	/// 魔力
	/// </summary>
	public		int magAttack;
	/// <summary>
	/// 魔防
	/// </summary>
	public		int magDefense;
	/// <summary>
	/// 命中
	/// </summary>
	public		int hit;
	/// <summary>
	/// 回避
	/// </summary>
	public		int avoid;
	/// <summary>
	/// 配置コスト
	/// </summary>
	public		int cost;
	/// <summary>
	/// スロット配置数
	/// </summary>
	public		int slotNum;
	/// <summary>
	/// スロット配置最大数
	/// </summary>
	public		int slotMax;
	/// <summary>
	/// スロット最大上限(デレパは2  鳥は5
	/// </summary>
	public		int slotLimit;
	/// <summary>
	/// GET No
	/// </summary>
	public		int getNo;
	/// <summary>
	/// 装備されているロッカー枠
	/// </summary>
	public		int equipedLockerID;
	/// <summary>
	/// 装備されている配置no
	/// </summary>
	public		int equipedSlotNo;
	/// <summary>
	/// 提示EXP
	/// </summary>
	public		int presentExp;
	/// <summary>
	/// 次Level経験値
	/// </summary>
	public		int nextExp;
	/// <summary>
	/// 合成経験値
	/// </summary>
	public		int mixGetExp;
	/// <summary>
	/// 合成値
	/// </summary>
	public		int mixEther;
	/// <summary>
	/// アイテム配置先情報
	/// </summary>
	public		int[] itemIndexs;
	/// <summary>
	/// ビジュアルパーツデータ
	/// </summary>
	public		string visualPartID;                       // ビジュアルパーツID

	/// <summary>
	/// アイテム配置条件
	/// </summary>
	public		int partsCost;                              // アイテムを装置できる条件
	/// <summary>
	/// ビジュアルパーツの配置位置
	/// </summary>
	public		int partsSlotNo;                            // ビジュアルパーツの配置位置
																	/// <summary>
																	/// ビジュアルパーツの設定数（武器のみ）
																	/// </summary>
	public		int partsCostNum;                           // ビジュアルパーツの設定数（武器のみ）
	/// <summary>
	/// ビジュアルパーツ設定最大数
	/// </summary>
	public		int partsCostMax;                           // ビジュアルパーツ設定最大数

	public		int salePrice;												//売却額


	/// <summary>
	/// 所有
	/// </summary>
	// 1:自分のユニット
	// 4:ペット（変身用）
	public		int ownership;

	/// <summary>
	/// 新着フラグ
	/// </summary>
	public		bool isNew;													//新着フラグ

	/// <summary>
	/// These three settings are static and shared by every painUnitData. SetSortType must be called
	/// before sorting, because CompareTo reads only these fields.
	/// </summary>
	private		static	PainSys.SORT_1	m_SortType1;
	private		static	PainSys.SORT_2	m_SortType2;
	private		static	PainSys.SORT_3	m_SortType3;
	
	public painUnitData()
	{
		ID						= 0;
		modelID					= string.Empty;
		voiceID					= string.Empty;
		level					= 0;
		rarity					= 0;
		rank					= 0;
		type					= 0;
		attribute				= 0;
		attribute2				= 0;
		// category defaults to 1, the value that CompareTo treats as a unit when SORT_3 is UNIT.
		category				= 1;
		name					= string.Empty;
		passiveName				= string.Empty;
		passiveText				= string.Empty;
		specialName				= string.Empty;
		specialText				= string.Empty;
		subName					= string.Empty;
		subText					= string.Empty;
		efficacyText			= string.Empty;
		hp						= 0;
		attack					= 0;
		defense					= 0;
		magAttack				= 0;
		magDefense				= 0;
		hit						= 0;
		avoid					= 0;
		cost					= 0;
		slotNum					= 0;
		favoriteEnable			= 0;
		getNo					= 0;
		equipedLockerID			= 0;
		equipedSlotNo			= 0;
		visualPartID			= string.Empty;
		salePrice				= 0;
		partsSlotNo				= 0;
		partsCost				= 0;
		partsCostNum			= 0;
		partsCostMax			= 0;
		ownership               = 0;
	}

	/// <summary>
	/// Copies the base fields and then the unit fields from refer. itemIndexs, visualPartID and
	/// ownership are not assigned by this method, so they keep their current values.
	/// </summary>
	public void CopyData(painUnitData refer)
	{
		base.CopyData(refer);

		ID						= refer.ID;
		category				= refer.category;
		modelID					= refer.modelID;
		voiceID					= refer.voiceID;
		characterID				= refer.characterID;
		mixGroupID				= refer.mixGroupID;
		level					= refer.level;
		rarity					= refer.rarity;
		rank					= refer.rank;
		type					= refer.type;
		attribute				= refer.attribute;
		attribute2				= refer.attribute2;
		name					= refer.name;
		passiveName				= refer.passiveName;
		passiveText				= refer.passiveText;
		specialName				= refer.specialName;
		specialText				= refer.specialText;
		subName					= refer.subName;
		subText					= refer.subText;
		passiveLevel			= refer.passiveLevel;
		specialLevel			= refer.specialLevel;
		subLevel				= refer.subLevel;
		efficacyText			= refer.efficacyText;
		hp						= refer.hp;
		attack					= refer.attack;
		defense					= refer.defense;
		magAttack				= refer.magAttack;
		magDefense				= refer.magDefense;
		hit						= refer.hit;
		avoid					= refer.avoid;
		cost					= refer.cost;
		slotNum					= refer.slotNum;
		slotMax					= refer.slotMax;
		slotLimit				= refer.slotLimit;
		favoriteEnable			= refer.favoriteEnable;
		getNo					= refer.getNo;
		equipedLockerID			= refer.equipedLockerID;
		equipedSlotNo			= refer.equipedSlotNo;
		presentExp				= refer.presentExp;
		nextExp					= refer.nextExp;
		mixGetExp				= refer.mixGetExp;
		mixEther				= refer.mixEther;
		salePrice				= refer.salePrice;
		partsSlotNo				= refer.partsSlotNo;
		partsCost				= refer.partsCost;
		partsCostNum			= refer.partsCostNum;
		partsCostMax			= refer.partsCostMax;
		isNew					= refer.isNew;
	}

    public static void SetSortType(PainSys.SORT_1 sort1, PainSys.SORT_2 sort2, PainSys.SORT_3 sort3)
	{
		m_SortType1		= sort1;
		m_SortType2		= sort2;
		m_SortType3		= sort3;

		// Only the first two settings are passed to PainSys and saved. The third lives only in the
		// static field, for as long as the process runs.
		PainSys.SetSortType1 (m_SortType1);
		PainSys.SetSortType2 (m_SortType2);
		PainSys.Save ();
	}

	//ソート
	//CompareToメソッドの定義
    public int CompareTo(object obj)
    {
        //変換する
        painUnitData pu = (painUnitData)obj;

        // Both keys start at 0. A SORT_1 value the switch does not handle leaves them equal, and
        // the tie-breaking rules decide the order.
        int param1 = 0, param2 = 0;

		//カテゴリ別
		if (m_SortType3 == PainSys.SORT_3.UNIT)
		{ // ユニット
			// In UNIT mode, entries with category 1 come first. Two entries outside category 1
			// return 0 and are never compared further. For example, categories 2 against 1 return
			// 1, so the category 2 entry goes after the unit.
			if(category != 1)				return	pu.category != 1 ? 0 : 1;
			else if(pu.category != 1)		return -1;
		}
		else if (m_SortType3 == PainSys.SORT_3.ACCESSORY)
		{ // アイテム
			// Works the same way for ACCESSORY mode, but moves category 2 entries to the front.
			// Any other SORT_3 value applies no category filter.
			if(category != 2)				return	pu.category != 2 ? 0 : 1;
			else if(pu.category != 2)		return -1;
		}

        //要素によって 値の入替え
        switch (m_SortType1)
        {
			case PainSys.SORT_1.RARITY:
                param1 = rarity;
                param2 = pu.rarity;
                break;
	        case PainSys.SORT_1.LEVEL:
                param1 = level;
                param2 = pu.level;
                break;
            case PainSys.SORT_1.TYPE:
                param1 = type;
                param2 = pu.type;
                break;
            // The sort key here is getNo, the same value GetVisualAccessories matches units by.
            case PainSys.SORT_1.GET://同じ無い
                param1 = getNo;
                param2 = pu.getNo;
                break;
            case PainSys.SORT_1.COST:
                param1 = cost;
                param2 = pu.cost;
                break;
            case PainSys.SORT_1.ATTRIBUTE:
                param1 = attribute;
                param2 = pu.attribute;
                break;

        }

        // Condition applies the direction and then falls through to the fixed tie-break order.
        return Condition(param1, param2, pu);
    }

    //条件
    private int Condition(int iParam1, int iParam2, painUnitData iUnit)
    {
        // The primary key follows SORT_2. With UP, 3 against 7 returns -1, so the smaller value
        // comes first; otherwise the result is inverted.
        if (iParam1 < iParam2)
        {
            return m_SortType2 == PainSys.SORT_2.UP ? -1 : 1;
        }
        else if (iParam1 > iParam2)
        {
            return m_SortType2 == PainSys.SORT_2.UP ? 1 : -1;
        }
        else if (m_SortType1 == PainSys.SORT_1.ATTRIBUTE)
        {
            // When sorting by attribute, equal attributes are split by attribute2 in the same
            // direction as the primary key.
            if (attribute2 < iUnit.attribute2)
            {
                return m_SortType2 == PainSys.SORT_2.UP ? -1 : 1;
            }
            else if (attribute2 > iUnit.attribute2)
            {
                return m_SortType2 == PainSys.SORT_2.UP ? 1 : -1;
            }
        }
        // Reached only when the keys are equal, and also attribute2 in ATTRIBUTE mode.
        return SameCondition(iUnit);
	}

    /// <summary>
    /// Gives the final tie-break, always descending whatever SORT_2 says. In ATTRIBUTE mode the
    /// attribute2 check repeats the one in Condition and is already equal here, so rarity decides,
    /// higher first. In other modes attribute decides, higher first. Equal on all counts returns 0.
    /// </summary>
    private int SameCondition(painUnitData iUnit)
    {
        if (m_SortType1 == PainSys.SORT_1.ATTRIBUTE)
        {
            if (attribute2 < iUnit.attribute2)
            {
                //降順
                return 1;
            }
            else if (attribute2 > iUnit.attribute2)
            {
                return -1;
            }
            else if (rarity < iUnit.rarity)
            {
                return 1;
            }
            else if (rarity > iUnit.rarity)
            {
                return -1;
            }
        }
        else
        {
            if (attribute < iUnit.attribute)
            {
                //降順
                return 1;
            }
            else if (attribute > iUnit.attribute)
            {
                return -1;
            }
        }
        return 0;
    }
}
/// <summary>
/// ユニットアイコンデータ情報定義
/// </summary>
[System.Serializable]
public class painIconData
{
	/// <summary>
	/// アイコンID
	/// </summary>
	public		string iconID;
	/// <summary>
	/// カテゴリー
	/// </summary>
	public		int category;
	/// <summary>
	/// レベル
	/// </summary>
	public		int level;
	/// <summary>
	/// レアリティ
	/// </summary>
	public		int rarity;
	/// <summary>
	/// ランク
	/// </summary>
	public		int rank;
	/// <summary>
	/// 属性
	/// </summary>
	public		int attribute;
    /// <summary>
    /// 属性2
    /// </summary>
	public		int attribute2;
	/// <summary>
	/// お気に入りON/OFF
	/// </summary>
    public		int favoriteEnable;
    /// <summary>
    /// None of the constructors set getFriendPt, so it stays 0 unless deserialization fills it.
    /// </summary>
    public		int		getFriendPt;

	public int dataType;
	/// <summary>
	/// 新着フラグ
	/// </summary>
	public		bool isNew;

	/// <summary> 所有フラグ </summary>
	public		int ownership;

    /// <summary>
    /// attribute2, favoriteEnable and isNew are left at their defaults of 0 and false.
    /// </summary>
    public painIconData()
	{
		iconID					= string.Empty;
		category				= 0;
		level					= 0;
		rarity					= 0;
		rank					= 0;
		attribute				= 0;
        dataType                        = 0;
		ownership			             = 0;
	}
	public painIconData(painUnitData unitData)
	{
		// A null unit returns at once. The parameterless constructor is not run in that case, so
		// iconID stays null instead of empty.
		if(unitData == null)		return;
		// The icon ID is the model ID with the suffix "_icon", so the model "abc" gives
		// "abc_icon".
		iconID					= unitData.modelID + "_icon";
		category				= unitData.category;
		level					= unitData.level;
		rarity					= unitData.rarity;
		rank					= unitData.rank;
		attribute				= unitData.attribute;
		cmnDebug.Log("unitData.attribute2 : " + unitData.attribute2);
		attribute2				= unitData.attribute2;
		favoriteEnable			= unitData.favoriteEnable;
		dataType                = unitData.dataType;
		ownership				= unitData.ownership;
		isNew					= unitData.isNew;
	}
	
	public painIconData(painItemData itemData)
	{
			// Unlike the unit overload, this one does not check itemData for null, and it copies
			// neither ownership nor isNew, which stay 0 and false.
			iconID					= itemData.modelID + "_icon";
			category				= itemData.category;
			level					= itemData.level;
			rarity					= itemData.rarity;
			rank					= itemData.rank;
		cmnDebug.Log("itemData.attribute : " + itemData.attribute);
			attribute				= itemData.attribute;
			attribute2				= itemData.attribute2;
			favoriteEnable			= itemData.favoriteEnable;
			dataType                = itemData.dataType;
	}
}

/// <summary>
/// お気に入り　状態変更 -送 .
/// </summary>
[System.Serializable]
public class painFavoriteSetting_sendData
{
	/// <summary>
	/// ユニットの一覧
	/// </summary>
	public		painFlagSettingData[] favoriteChangeList;
}
/// <summary>
/// ユニットフラグ情報
/// </summary>
[System.Serializable]
public class painFlagSettingData
{
	/// <summary>
	/// ユニットのID
	/// </summary>
	public		int ID;
	/// <summary>
	/// お気に入りがON/OFF
	/// </summary>
	public		int flag;
}
/// <summary>
/// 図鑑用送信データ
/// </summary>
[System.Serializable]
public class painSendPictureBook
{
	/// <summary>
	/// unitCategory takes the values of CategoryType, where 0 means all categories.
	/// </summary>
	public		int unitCategory;
	public		int[] readList;

	public enum CategoryType
	{
		All = 0,
		Unit = 1,
		Equipment = 2,
	}
}
/// <summary>
/// 図鑑ユニット情報受信データ
/// </summary>
[System.Serializable]
public class painRecvPictureBook : painServerCoreData
{
	/// <summary>
	/// Derives from painServerCoreData directly, so it has rslt and IsError but no line text,
	/// tutorial or tips fields.
	/// </summary>
	public painPictureBookData[] units;
}
/// <summary>
/// 図鑑用ユニット情報
/// </summary>
[System.Serializable]
public class painPictureBookData : painUnitData
{
	public		int pictureBookID;
	/// <summary>
	/// Both arrays stay null when the response omits them.
	/// </summary>
	public painAssistSkillData[] assistSkillList;
	public string[] defaultEquipmentModelIDList;

	public void Copy(painPictureBookData iData)
	{
	}
}

[System.Serializable]
public class painAssistSkillData
{
	public string name;
	public string text;
}

/// <summary>
/// フレンド追加･検索送信データ
/// </summary>
[System.Serializable]
public class painFrined_SendData : painSendCoreData
{
	public string friendId;
}

/// <summary>
/// フレンド追加･検索受信データ
/// </summary>
[System.Serializable]
public class painFrined_GetData : painGetCoreData
{
}
/// <summary>
/// フレンド申請送信データ
/// </summary>
[System.Serializable]
public class PainFriendApplication_SendData : painSendCoreData
{
	public string appUserId;
}

/// <summary>
/// フレンド申請受信データ
/// </summary>
[System.Serializable]
public class PainFriendApplication_GetData : painGetCoreData
{
	public int friendWating;
}

/// <summary>
/// フレンド追加送信データ(フレンド申請許可)
/// </summary>
[System.Serializable]
public class PainBecomesFriend_SendData : painSendCoreData
{
	public string[] becomeUserIds;
}

/// <summary>
/// フレンドデータの受信
/// </summary>
[System.Serializable]
public class PainBecomesFriend_GetData : painGetCoreData
{
	public int[] becomeFriends;
}

/// <summary>
/// フレンド解除 送信データ
/// </summary>
[System.Serializable]
public class PainRemoveFriend_SendData : painSendCoreData
{
	public string removeUserId;
}

/// <summary>
/// フレンド解除 送信データ
/// </summary>
[System.Serializable]
public class PainRemoveFriend_GetData : painGetCoreData
{
	public int doneRemove;
}

/// <summary>
/// フレンド検索送信データ
/// </summary>
[System.Serializable]
public class PainFriendSearch_SendData : painSendCoreData
{
	public string friendCode;
}

/// <summary>
/// フレンド検索受信データ
/// </summary>
[System.Serializable]
public class PainFriendSearch_GetData : painGetCoreData
{
	public PainFriendDetailInfo		friendDetailInfo;
	public painIconData				friendIconData;

	public PainFriendSearch_GetData()
	{
		friendDetailInfo	= null;
		friendIconData		= null;
	}
}
/// <summary>
/// ユーザーのステータス情報
/// </summary>
[System.Serializable]
public class PainGetUserData_SendData : painSendCoreData
{
	public	int		userID;
}

/// <summary>
/// ユーザーのステータス情報
/// </summary>
[System.Serializable]
public class PainUserDataAfterBattle : painGetCoreData
{
	public	int		userId;
	public	string	userName;
	public	int		userLevel;
	public	int		isFrined;					// 1:フレンド 0:フレンドでない
	/// <summary>
	/// status uses its own codes, listed in the comment beside it, separate from the isFrined flag
	/// above.
	/// </summary>
	public	int		status;                     // 2:フレンド / 3:申請中 / 4:申請者
	public	painIconData	iconData;

	public	PainUserDataAfterBattle()
	{
	}

}

/// <summary>
/// フレンド管理データ情報
/// </summary>
[System.Serializable]
public class PainFriendData : painGetCoreData
{
	/// <summary>
	/// フレンド情報
	/// </summary>
	public PainFriendInfo[]		friendInfo;
	/// <summary>
	/// フレンド申請中ユーザー情報
	/// </summary>
	public PainFriendInfo[]		friendWaitAppUser;
	/// <summary>
	/// フレンド詳細情報
	/// </summary>
	public PainFriendDetailInfo	friendDetailInfo;
	/// <summary>
	/// フレンドバトル連続プレイ情報
	/// </summary>
	public PainUserDataAfterBattle userDataAfterBattle;
	/// <summary>
	/// アイコンデータ
	/// </summary>
	public painIconData[]		friendIconData;				// アイコンデータ

	/// <summary>
	/// フレンドユーザー申請中ユーザーアイコンデータ
	/// </summary>
	public painIconData[]		friendWaitAppUserIconData;		// 申請中ユーザーアイコンデータ

	/// <summary>
	/// フレンド申請コード
	/// </summary>
	public string				friendCode;					// 申請コード

	/// <summary>
	/// 友達上限数
	/// </summary>
	public int					friendMax;					// 友達上限数

	/// <summary>
	/// フレンド数
	/// </summary>
	public int					friendNum;					// フレンド数

	/// <summary>
	/// Every array and nested object is set to null explicitly, so a screen that reads them must
	/// handle a response that left any of them out.
	/// </summary>
	public PainFriendData()
	{
		friendInfo							= null;
		friendWaitAppUser					= null;
		friendDetailInfo					= null;
		userDataAfterBattle					= null;
		friendIconData						= null;
		friendWaitAppUserIconData			= null;
		friendCode							= string.Empty;
		friendMax							= 0;
		friendNum							= 0;
	}
}

/// <summary>
/// フレンド詳細情報
/// </summary>
[System.Serializable]
public class PainFriendDetailInfo
{

	/// <summary>
	/// This constructor comes before the field declarations, which C# allows. It assigns all six
	/// fields.
	/// </summary>
	public PainFriendDetailInfo()
	{
		userId				= 0;
		userName			= string.Empty;
		friendMax			= 0;
		friendNum			= 0;
		userLevel			= 0;
		accessTime			= string.Empty;
	}

	public	int		userId;             // ユーザーID
	public string	userName;          // ユーザー名
	public	int		friendMax;          // 友達上限数
	public	int		friendNum;          // フレンド数
	public	int		userLevel;          // ユーザーレベル
	public string	accessTime;         // 最終ログイン時刻
}
