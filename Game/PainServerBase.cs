/*
 * Defines the serializable data shapes that the battle flow exchanges with the server: the
 * preparation response with maps and friends, the send and receive records for starting a battle,
 * the result and friend-message requests, and continue requests. Classes ending in SendData derive
 * from painSendCoreData, and response classes derive from painGetCoreData, so every response
 * carries the shared rslt status. The same battleID and battleKey pair appears in the battle start
 * response, the result request and both continue messages. PainFriendInfo and stageDetailInfo
 * implement IComparable so that arrays of them can be sorted for display.
 */
using UnityEngine;

[System.Serializable]
public class painAgeCheck_GetData : painGetCoreData
{
	public int	ageZone = 0;
}

/// <summary>
/// バトル準備(前準備)データ
/// </summary>
[System.Serializable]
public class PainBattlePrepareData : painGetCoreData
{
	/// <summary>
	/// マップデータ
	/// </summary>
	public PainMapInfo[]	mapData;
	/// <summary>
	/// フレンド情報(一人分)
	/// </summary>
	public PainFriendInfo[] friendInfo;
    public painIconData[] friendIconInfo;
    public painFormationData[] formationInfo;
    public painUserShortData    userData;
    public painItemData battlePointItem;
    public painEventBannerData[] eventBanner;
};

[System.Serializable]
public class PainFriendInfo : System.IComparable
{
	public				int		userId;					// ユーザーID
	public				string	userName;				// ユーザー名
	public				int		userLevel;				// ユーザーレベル
	public				string	accessTime;				// アクセス時刻
	public				string	unitName;				// ユニット名
	public				int		Atk;					// 攻撃力
	public				int		Def;					// 防御力
	public				int		MAtk;					// 魔力
	public				int		MDef;					// 魔防
	public				int		Avoid;					// 回避
	public				int		Hit;					// 命中
	public				int		Hp;						// ヒットポイント
	public				string	specialSkillName;		// 必殺技名称
	public				string	specialSkillExplain;	// 必殺技説明文
	public				string	passiveSkillName;		// パッシブ名称
	public				string	passiveSkillExplain;	// パッシブ説明文
	public				string	passiveSkillLevel;		// パッシブレベル
	public				string	activeSkillName;		// アクティブ名称
	public				string	activeSkillExplain;		// アクティブ説明文
	public				int		activeSkillLevel;		// アクティブレベル
	public				int		attribute;				// 属性
	public				int		type;					// 種類
	public				string	friendCode;				// フレンド検索コード
	public				int		status;                 // ステータス
	public				int		getFriendPt;			// フレンドポイント
    /// <summary>
    /// These sort settings are static, so one setting is shared by every PainFriendInfo. CompareTo
    /// reads them, which means SetSortTypeForFriendSelect must run before a sort. Until it runs,
    /// both hold their enum's zero value.
    /// </summary>
    private static		PainSys.SORT_2					m_SortType2;
    private static      PainSys.SORT_4					m_SortType4;

	/// <summary>
	/// フレンド選択時ソートタイプ設定
	/// </summary>
	/// <param name="sort2">Sort2.</param>
	/// <param name="sort4">Sort4.</param>
	public static void SetSortTypeForFriendSelect(PainSys.SORT_2 sort2,  PainSys.SORT_4 sort4)
	{
		m_SortType2	= sort2;
		m_SortType4	= sort4;
	}

	/// <summary>
	/// Holds the icon record for this friend. The constructor leaves it null, so nothing is shown
	/// until it is assigned.
	/// </summary>
	public  painIconData    friendIconInfo;

	/// <summary>
	/// Strings start empty rather than null. attribute, type and getFriendPt are not assigned here
	/// and keep the int default of 0.
	/// </summary>
	public PainFriendInfo()
	{
		userId                = 0;
		userName              = string.Empty;
		userLevel             = 0;
		accessTime            = string.Empty;
		unitName              = string.Empty;
		Atk                   = 0;
		Def                   = 0;
		MAtk                  = 0;
		MDef                  = 0;
		Avoid                 = 0;
		Hit                   = 0;
		Hp                    = 0;
		specialSkillName      = string.Empty;
		specialSkillExplain   = string.Empty;
		passiveSkillName      = string.Empty;
		passiveSkillExplain   = string.Empty;
		passiveSkillLevel   = string.Empty;
		activeSkillName       = string.Empty;
		activeSkillExplain    = string.Empty;
		activeSkillLevel      =  0;
		friendCode            = string.Empty;
		status                = 0;
		friendIconInfo        =  null;
	}
	//ソート
	//CompareToメソッドの定義
    public int CompareTo(object obj)
    {
        //変換する
        PainFriendInfo p	= (PainFriendInfo)obj;
        
        // Both keys start at 0. A sort type the switch does not list therefore leaves them equal,
        // and the order falls through to the userId comparison.
        int    target		= 0;//比較対象
        int    next			= 0;//次のオブジェクト
        
        switch(m_SortType4)
        {
        case				PainSys.SORT_4.FRIEND_ACCESS_TIME://タイムスタンプ(アクセス時間)
			// The zero timestamp is treated as "no access time". If either side holds it, both
			// keys stay 0 and the two entries tie on time, so userId decides their order.
			if(!accessTime.Contains("0000-00-00 00:00:00") && !p.accessTime.Contains("0000-00-00 00:00:00"))
			{
				// Turns the access time into whole seconds since the Unix epoch in UTC, so that
				// two times compare as integers. A time 90 seconds later yields a key 90 larger.
				target			= (int)(System.DateTime.Parse(accessTime).ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
				next			= (int)(System.DateTime.Parse(p.accessTime).ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
			}
            break;
        case				PainSys.SORT_4.FRIEND_LEVEL:
            target				= userLevel;
            next				= p.userLevel;
            break;
        case				PainSys.SORT_4.FRIEND_UNIT_ATK:
            target				= Atk;
            next				= p.Atk;
            break;
        case				PainSys.SORT_4.FRIEND_UNIT_DEF:
            target				= Def;
            next				= p.Def;
            break;
        case				PainSys.SORT_4.FRIEND_UNIT_MATK:
            target				= MAtk;
            next				= p.MAtk;
            break;
        case				PainSys.SORT_4.FRIEND_UNIT_MDEF:
            target				= MDef;
            next				= p.MDef;
            break;
        case				PainSys.SORT_4.FRIEND_UNIT_AVOID:
            target				= Avoid;
            next				= p.Avoid;
            break;
        case				PainSys.SORT_4.FRIEND_UNIT_HIT:
            target				= Hit;
            next				= p.Hit;
            break;
        case				PainSys.SORT_4.FRIEND_UNIT_HP:
            target				= Hp;
            next				= p.Hp;
            break;
        }
        
        // With UP the entries sort ascending by key, and on equal keys the smaller userId comes
        // first.
        if (m_SortType2 == PainSys.SORT_2.UP)
        {
            if (target < next)
            {
                return -1;
            }
            else if (target > next)
            {
                return 1;
            }
            else if (userId < p.userId) // 常にID昇順とする
            {
                return -1;
            }
            else if (userId > p.userId)
            {
                return 1;
            }
        }
        else
        {
            // In the descending branch every result is inverted, the userId tie-break included.
            // With keys 5 against 3 this returns -1, so the entry with key 5 comes first; with
            // equal keys and userIds 10 against 20 it returns 1, so userId 20 comes first.
            if (target < next)
            {
                return 1;
            }
            else if (target >next)
            {
                return -1;
            }
            else if (userId < p.userId) // 常にID昇順とする
            {
                return 1;
            }
            else if (userId > p.userId)
            {
                return -1;
            }
        }
        // Returns 0 only when the keys and the userIds are both equal.
        return 0;
    }
}
[System.Serializable]
public class PainMapInfo
{
	public	int					mapID;
	/// <summary>
	/// Left null by the constructor until the response fills it.
	/// </summary>
	public	areaDetailInfo[]	areaDetail;
	public PainMapInfo()
	{
		mapID				= 0;
	}
}
/// <summary>
/// エリア内情報
/// </summary>
[System.Serializable]
public class areaDetailInfo
{
	public	int				areaID;						// エリアID
	public	stageDetailInfo[]stageDetail;				// クエスト情報
	public	string			areaName;					// エリア名
}
[System.Serializable]
public class stageDetailInfo : System.IComparable
{
	public int		areaID;								// エリアID
	public int		stageID;							// クエストID
	public string	stageName;							// クエスト名
	public int		stageBP;							// クエスト開始に必要なBP
	public int		stageBattleNum;						// 戦闘回数
	public int		displayType;						// 表示タイプ
	public int		timeRemaining;						// 残り時間
	public int		clearFlag;							// クリア情報
	public stageDetailInfo()
	{
		clearFlag					= 0;
	}

    //ソート
	//CompareToメソッドの定義
    public int CompareTo(object obj)
    {
        //変換する
        stageDetailInfo p	= (stageDetailInfo)obj;
        
        // A higher displayType sorts first. For example, displayType 2 against 1 returns -1, so
        // the stage with 2 comes before the stage with 1.
        if(this.displayType > p.displayType)
        {
            return -1;
        }
        if (this.displayType < p.displayType)
        {
            return 1;
        }
        else if (stageID < p.stageID)
        {
            return -1;
        }
        else if (stageID > p.stageID)
        {
            return 1;
        }
        return 0;
    }
}
/// <summary>
/// バトル進行に必要な送信データ
/// </summary>
[System.Serializable]
public class PainSendDataForBattle
{
	/// <summary>
	/// 選択ステージID
	/// </summary>
	public int selectStageId;
	/// <summary>
	/// 選択フォーメーションID
	/// </summary>
	public int selectFormationId;
	/// <summary>
	/// フレンド選択情報
	/// </summary>
	public int takeUserId;
};

/// <summary>
/// バトル進行に必要な受信データ
/// </summary>
[System.Serializable]
public class PainRecvDataForBattle : painGetCoreData
{
	/// <summary>
	/// プレイヤーステータス構造体
	/// </summary>
	public BattleCharacterParameter		player;
    /// <summary>
    /// 敵ステータス構造体
    /// </summary>
	public BattleEnemyParameter[]	enemies;
	public string	advfile;
	/// <summary>
	/// The ID and key that identify this battle. The result request and both continue messages
	/// carry a pair with the same names.
	/// </summary>
	public ulong	battleID;
	public string	battleKey;
	public int		advanceNo;

	/// <summary>
	/// One record per entry, each holding its own array of attack rates.
	/// </summary>
	public ElementRecord[] elementMatrix;
	public int		addBattleTime;

	public void SetDammyData()
	{
	}

	/// <summary>
	/// player, enemies and elementMatrix are not set here, so they stay null until deserialization
	/// fills them.
	/// </summary>
	public PainRecvDataForBattle()
	{
		advfile				= string.Empty;
		battleID			= 0;
		battleKey			= string.Empty;
		advanceNo			= 0;
	}
};

public class ElementRecord : painGetCoreData
{
	public int[]	attackRates;

	public ElementRecord()
	{
		// Starts as an empty array rather than null, so reading Length gives 0 before any data
		// arrives.
		attackRates		= new int[0];
	}
};

/// <summary>
/// バトル終了時の結果送信データ
/// </summary>
[System.Serializable]
public class painBattleResult_SendData : painSendCoreData
{
	/// <summary>
	/// result, battleID, battleKey and evaluationData are not set by the constructor, so they keep
	/// the defaults 0 or null until the caller fills them.
	/// </summary>
	public int[]		result;
	public string battleCtrl;
	public ulong battleID;
	public string battleKey;
    public int maxComboCount;
	public painBattleEvaluationSendData evaluationData;

	public painBattleResult_SendData()
	{
		battleCtrl			= string.Empty;
		maxComboCount		= 0;
	}

}
[System.Serializable]
public class painBattleEvaluationSendData
{
	public int justEvadeCount;
	public int specialSkillInvokeCount;
}

/// <summary>
/// バトル終了時の結果受信データ
/// </summary>
[System.Serializable]
public class painBattleResult_GetData : painGetCoreData
{
	public int result;
	public int clearType;
	public string advfile;
	public int ether;
	public int experience;
	public ulong etherTo;
	public ulong expTo;
	public painUserLevelData levelFrom;
	public painUserLevelData levelTo;
	public string friend;
	public string mailto;
	public string item;
	public string itemName;
	public painItemData[] itemData;
	public painItemData continueItem;
    public painUserShortData userData;
    public int chargeAmountOfMonth;
    public int moneyUpRate;
	/// <summary>
	/// The nested objects and arrays are set to null explicitly. Code that reads levelFrom,
	/// levelTo, itemData, continueItem or userData must handle the case where the response left
	/// them out.
	/// </summary>
	public painBattleResult_GetData()
	{
		result				= 0;
		clearType			= 0;
		advfile				= string.Empty;
		ether				= 0;
		experience			= 0;
		etherTo				= 0;
		expTo				= 0;
		levelFrom			= null;
		levelTo				= null;
		friend				= string.Empty;
		mailto				= string.Empty;
		item				= string.Empty;
		itemName			= string.Empty;
		itemData			= null;
		continueItem		= null;
		userData			= null;
        chargeAmountOfMonth = 0;
        moneyUpRate         = 0;
	}

	public void SetDammyData()
	{
	}
}
/// <summary>
/// Shows the experience range of a level next to the caps tied to it. The result response uses it
/// twice, as levelFrom and levelTo, to show the level before and after the battle.
/// </summary>
public class painUserLevelData
{
	public int level;
	public ulong expFrom;
	public ulong expTo;
	public int BPMax;
	public int friendMax;
	public int organizeCostMax;

	public painUserLevelData()
	{
		level = 0;
		expFrom = 0;
		expTo = 0;
		BPMax = 0;
		friendMax = 0;
		organizeCostMax = 0;
	}
}

/// <summary>
/// バトルフレンドメールメッセージ送信
/// </summary>
[System.Serializable]
public class painBattleFriendMessage_SendData : painSendCoreData
{
	/// <summary>
	/// 送信先フレンドユーザーID
	/// </summary>
	public	string		userId;
	/// <summary>
	/// 件名
	/// </summary>
	public	string		subject;
	/// <summary>
	/// 本文
	/// </summary>
	public	string		body;

	public painBattleFriendMessage_SendData()
	{
		userId				= string.Empty;
		subject				= string.Empty;
		body				= string.Empty;
	}
};

[System.Serializable]
public class painBattleFriendMessage_GetData : painGetCoreData
{
	public int mailId;

	public painBattleFriendMessage_GetData()
	{
		mailId				= 0;
	}
};

[System.Serializable]
public class painBattleFriendAsk_SendData : painSendCoreData
{
	public string userId;

	public painBattleFriendAsk_SendData()
	{
		userId				= string.Empty;
	}
};

[System.Serializable]
public class painBattleFriendAsk_GetData : painGetCoreData
{
};

/// <summary>
/// コンティニュー(戦闘続行) 送信データ
/// </summary>
[System.Serializable]
public class painBattleContinue_SendData : painSendCoreData
{
	public ulong battleID;
	public string battleKey;

	public painBattleContinue_SendData()
	{
		battleID			= 0;
		battleKey			= string.Empty;
	}
};

/// <summary>
/// コンティニュー(戦闘続行) 受信データ
/// </summary>
[System.Serializable]
public class painBattleContinue_GetData : painGetCoreData
{
	public ulong battleID;
	public string battleKey;

	public painBattleContinue_GetData()
	{
		battleID			= 0;
		battleKey			= string.Empty;
	}
};
