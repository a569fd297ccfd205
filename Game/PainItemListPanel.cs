/*
 * Item list panel. Create finds the empty-list display, makes a requester and starts ReceiveData,
 * which fetches "item/ItemList" and either fills the scroll list through SetDataFunc or shows the
 * no-items text. A row's use button calls UseFunc, which opens a two-button confirm dialog. OK
 * starts UseItem, which posts "item/RecoverBP". On success, the same dialog is reused as a
 * one-button notice whose OnDecide fetches the list again. While each request runs, buttons are
 * locked and the connecting display is shown.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// アイテム使用処理
/// </summary>
public class PainItemListPanel : WindowBaseUI {
	/// <summary>
	/// UI
	/// </summary>
	public PainListScroll scroll_list;

	/// <summary>
	/// Taken from CommonSys.GetSystem() in Create and used to lock buttons and show the connecting
	/// display around each request.
	/// </summary>
	private PainItemList m_Base;
	private PainMsgpackSerializer m_Requester;

	private GameObject m_EmptyObject;
	private UILabel m_EmptyLabel;
	
	//	使用確認ダイアログ
	private CommonWindow m_Dialogue = null;

	private painItemData[] itemDataArray;
	private painItemData m_UseItem;	//	選択アイテム
	
	private const int PLAY_SE_NO_USE_SUCCESS = 4;		//アイテム使用成功
	/// <summary>
	/// Set before a fetch or use starts and cleared when it finishes, so OnClickDialogueButton and
	/// OnDecide do not start a second request meanwhile.
	/// </summary>
	private bool isAction = false;
	/// <summary>
	/// True only after a successful use, until OnDecide consumes it to fetch the list again.
	/// </summary>
	private bool isRefresh = false;

	public override void Start()
	{
		base.Start();

		this.Create();
	}

	/// <summary>
	/// データ生成
	/// </summary>
	public void Create()
	{
		GameObject tmpObject = null;
		Transform tmpTransform = this.transform;

		this.m_Base = CommonSys.GetSystem() as PainItemList;

		//	更新クラス
		if( m_Requester == null ) this.m_Requester = new PainMsgpackSerializer();

		//$$ リストの空表示
		if( m_EmptyLabel == null ){
			
			// Looks up the empty-list object, whose child label later shows the no-items text.
			tmpObject = CommonUtil.SearchLinkObject("ListEmpty", "linkListEmpty", tmpTransform);

			if( tmpObject != null ){

				this.m_EmptyLabel = tmpObject.GetComponentInChildren<UILabel>();
				this.m_EmptyObject = tmpObject;
			}
		}

		//	空表示
		if( this.m_EmptyObject != null ) this.m_EmptyObject.SetActive( false );
		
		this.isAction = false;

		//	アイテムデータ取得
		if( isAction == false ){
			isAction = true;
			// ReceiveData clears isAction when it reaches its end.
			StartCoroutine( ReceiveData() );
		}
	}

	/// <summary>
	/// アイテムデータ取得
	/// </summary>
	/// <returns></returns>
	private IEnumerator ReceiveData()
	{
		int count = 0;

		//	ボタン無効
		this.m_Base.LockButton();

		//	通信開始
		this.m_Base.OpenConnecting();

		painItemList_GetData resultData;

		this.m_Requester.SetServerName( PainSys.GetRequestURL() );

		//	道具一覧取得
		yield return StartCoroutine( this.m_Requester.GetRequest("item/ItemList", false) );

		resultData = this.m_Requester.GetData<painItemList_GetData>();

		//	エラー
		if (resultData == null || resultData.rslt != 1)
		{
			bool loop = true;
			yield return 1;

			CommonSys.GetSystem().ChangeScene("Mypage", null, false, false);

			while (loop)
			{
				yield return 0;
			}
		}
		else
		{
			// A successful reply without itemData leaves count at 0, which leads to the empty
			// message.
			if (resultData.itemData != null)
			{
				this.itemDataArray = resultData.itemData;
				count = this.itemDataArray.Length;
			}
		}

		//	クリア
		this.m_Requester.Clear();

		//	通信終了
		this.m_Base.CloseConnecting();

		//	ボタン有効
		this.m_Base.UnlockButton();

		//	あるかどうか
		if( count > 0 ){
			
			if( this.scroll_list != null ){
				
				// The row count is set before SetDataFunc is handed to the scroll list as the row
				// filler.
				this.scroll_list.dataMaxNum = count;
				this.scroll_list.SetData( SetDataFunc, false );
			}
			
			//	空表示
			if( this.m_EmptyObject != null ) this.m_EmptyObject.SetActive( false );
		}
		else{
			
			//	空表示
			if( this.m_EmptyObject != null ){
				
				this.m_EmptyObject.SetActive( true );
				// Relies on m_EmptyLabel having been found together with m_EmptyObject in Create.
				this.m_EmptyLabel.text = PainSys.GetText( "Itemlist", 190130 );	//	所持しているアイテムがありません。
			}
			
			if( this.scroll_list != null ) this.scroll_list.gameObject.SetActive( false );
		}

		this.isAction = false;

		yield return null;
	}

	/// <summary>
	/// Set Data
	/// </summary>
	/// <param name="no"></param>
	/// <param name="obj"></param>
	/// <returns></returns>
	private bool SetDataFunc(int no, GameObject obj)
	{
		//	データが無い
		if( this.itemDataArray == null ){
			
			// Returns false only when no list was ever received; a missing component or an index
			// outside 0..Length-1 leaves the row unchanged but still returns true.
			Debug.Log("None Item Data");
			
			//	終了
			return false;
		}

		PainItemListItem tmpRoomBase = obj.GetComponent<PainItemListItem>();

		if (tmpRoomBase != null){

			int tmpMax = this.itemDataArray.Length;

			if (no >= 0 && no < tmpMax){

				//	セット
				tmpRoomBase.SetData(this.itemDataArray[no], UseFunc);
			}
		}

		return true;
	}
	
	//	戻るボタン押下
	/// <summary>
	/// 戻るボタン押下
	/// </summary>
	private void OnClickBack()
	{
		//	ページ戻る
		Debug.Log("Back Button");
	}
	
	/// <summary>
	/// アイテム使用
	/// </summary>
	/// <param name="data"></param>
	public bool UseFunc(painItemData data)
	{
		if (data == null) return false;

		// Remembered for UseItem, which sends this item's ID after the dialog's OK.
		this.m_UseItem = data;

		//	使用確認メッセージ
		string message = CommonUtil.StrFormat(PainSys.GetText("Itemlist", 190110), data.name);
		
		//	ダイアログ
		if( this.m_Dialogue == null ) { 
			
			// The dialog is created on first use and afterwards reused with new text and buttons,
			// both here and in UseItem.
			this.m_Dialogue = CommonUtil.CreateCommonWindow( this.m_Dialogue, this.transform.parent, message, CommonWindow.BTN_TYPE.TWO, OnClickDialogueButton );

		} else {
		
			this.m_Dialogue.SetData( message, CommonWindow.BTN_TYPE.TWO, OnClickDialogueButton );
			this.m_Dialogue.Open();
		}

		return true;
	}

	/// <summary>
	/// ダイアログのボタン
	/// </summary>
	/// <param name="gmo"></param>
	public bool OnClickDialogueButton( GameObject gmo, int no )
	{
		this.m_Dialogue.Close( false );

		//	OK
		if( no == 1 ){

			// Button 1 is OK, and any other number only closes the dialog; the isAction check
			// keeps a second UseItem from starting while one is running.
			if( this.isAction == false ){

				this.isAction = true;

				StartCoroutine("UseItem");
			}
		}
		//	キャンセル
		else{

		}

		return true;
	}


	/// <summary>
	/// アイテム使用
	/// </summary>
	/// <returns></returns>
	private IEnumerator UseItem()
	{
		string message = string.Empty;

		this.isRefresh = false;

		//	ボタン無効
		this.m_Base.LockButton();

		//	通信開始
		this.m_Base.OpenConnecting();

		this.m_Requester.SetServerName( PainSys.GetRequestURL() );
		
		//	使うアイテム情報をセット
		painItem_SendData sendData = new painItem_SendData();
		sendData.itemID = this.m_UseItem.itemID;
		
		//	BP回復リクエスト
		yield return StartCoroutine( this.m_Requester.PostRequest( "item/RecoverBP", sendData, false ) );
		
		painGetCoreData resultData = this.m_Requester.GetData<painGetCoreData>();
		
		//	成功
		if ( resultData != null && resultData.rslt == 1 )
		{
			message = CommonUtil.StrFormat(PainSys.GetText("Itemlist", 190120), this.m_UseItem.name);

			// Marks the list for fetching again once the player confirms the success message
			// through OnDecide.
			this.isRefresh = true;

			this.isAction = false;

			//	SE:アイテム使用成功
			CommonSys.PlaySE(PLAY_SE_NO_USE_SUCCESS, 1.0f, 1.0f);

			this.m_Dialogue.SetData( message, CommonWindow.BTN_TYPE.ONE, OnDecide );
			this.m_Dialogue.Open();
		}
		else{

			// On failure no message appears, but the lock and the connecting display are still
			// removed below.
			this.isAction = false;
		}

		//	クリア
		this.m_Requester.Clear();

		//	通信終了
		this.m_Base.CloseConnecting();

		//	ボタン解除
		this.m_Base.UnlockButton();
	}

	/// <summary>
	/// 確認ダイアログの決定ボタン
	/// </summary>
	/// <param name="gmo"></param>
	/// <param name="no"></param>
	/// <returns></returns>
	public bool OnDecide( GameObject gmo, int no )
	{
		// The list is fetched again only after a successful use with no request running; isRefresh
		// is then cleared so a second press does not fetch again.
		if (this.isRefresh && this.isAction == false){

			this.isAction = true;

			//	アイテムリスト再取得
			StartCoroutine( ReceiveData() );
		}

		//	ダイアログを閉じる
		this.m_Dialogue.Close( false );

		this.isRefresh = false;

		return true;
	}
}
