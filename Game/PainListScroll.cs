/*
 * Keeps a vertically scrolling list on a clipped panel cheap by creating a fixed pool of row
 * objects once and recycling them as the view moves. Init builds the pool under the panel's
 * UIGrid, collects the rows by their numbered names and decides whether scrolling is needed.
 * LateUpdate then calls ListCheck over and over; ListCheck compares the panel's clip offset with
 * listCounter, the number of rows scrolled past, and moves the top row to the bottom or back. Each
 * time a row moves, the callback stored through SetData fills it with the data index it now shows,
 * and objectCounter holds the next index to hand out below the pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PainListScroll : ScrollPrepare
{
	/// <summary>
	/// Stays false through the first LateUpdate, so a jump requested before or during the first
	/// frame is applied one frame later at the earliest.
	/// </summary>
	private bool m_Enable = false;
	
	/// <summary>
	/// Passes true so the panel's position and clip range are left as they are; Change and
	/// ReCreateGameObject call Init without it and so also restore them.
	/// </summary>
	private void Start()
	{
		if(isInitOnStart)
		{
			Init(true);
		}
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init(bool isStart = false)
	{
		Debug.Log("ListInit");
		
		//ListCounterのリセット
		listCounter = 0;
		// Both counters start at zero; GetChild later raises objectCounter to the pool size when a
		// list container exists, otherwise it stays zero and scrollChecker is false.
		objectCounter = 0;
		
		//childObject数とListの大きさをもとに判定を行い、表示中のリストフレーム数エリア内のみ使用
		scrollChecker = ChildCount();
		
		if(!isStart)
		{
			ResetPosition();	
		}
	}
	
	// Update is called once per frame
	private void LateUpdate()
	{
		// A non-negative m_JumpNo is a pending request from JumpNo; setting it back to -1 makes it
		// apply only once.
		if(m_JumpNo >= 0 && m_Enable)
		{
			SetPosition( m_JumpNo );
			m_JumpNo = -1;
		}
		
		if(!m_Enable){ m_Enable = true; }
		
		// Repeats until a pass moves no row, so a fast drag that skipped several row heights in
		// one frame is caught up in the same frame; ListUpOrDown reports a change only when
		// objectCounter moved.
		while( ListCheck() ){}
	}
	
	//リスト関連処理
	private bool ListCheck()
	{
		// The first branch is taken when paging is on, when dataMaxNum is zero or less, or when
		// objectCounter has reached dataMaxNum; there rows only come back up (DESCENT). Otherwise,
		// with more rows than fit, rows also move down (RISE). The clip offset is -clipRange.y.
		// Example with m_listScaleY 100 and creviceCompensation 0: at listCounter 0 a RISE needs
		// an offset beyond 100, and at listCounter 1 a DESCENT needs it back under 100.
		bool change = false;
		
		//すでにすべてのものが決め打ちで生成されていたら飛ばす
		if( objectCounter == (isPage ? objectCounter : dataMaxNum > 0 ? dataMaxNum : objectCounter ))
		{
			//下から出たり入ったりするリフレッシュの処理
			//下から生成
			if((m_listScaleY * (listCounter + 1) + creviceCompensation) > -uiPanel.clipRange.y && listCounter > 0)
			{
				// The next row down is already reachable, so the restriction that holds the panel
				// within its bounds is lifted.
				uiDraggablePanel.restrictWithinPanel = false;
			}
			else
			{
				uiDraggablePanel.restrictWithinPanel = true;
			}
			
			//下生成時のみ実行
			if( (m_listScaleY * listCounter + creviceCompensation) > -uiPanel.clipRange.y && listCounter > 0)
			{
				change = ListUpOrDown( Direction.DESCENT );
			}
		}
		//リスト作成から開始
		else if(scrollChecker)
		{
			//スクロールのオン・オフが生成されていなかった場合
			if(c_Vertical > 0f)
			{
				//下からリストを生成
				if((m_listScaleY * (listCounter + 1) + creviceCompensation) < -uiPanel.clipRange.y && objectCounter < dataMaxNum)
				{
					// Both tests run in one pass; if the second one also fires, its result
					// replaces the first.
					change = ListUpOrDown( Direction.RISE );
				}
				
				//上からリストを生成
				if((m_listScaleY * listCounter + creviceCompensation) > -uiPanel.clipRange.y && listCounter != 0)
				{
					change = ListUpOrDown( Direction.DESCENT );
				}
			}
		}
		else
		{
			// Too few rows to need scrolling, so the panel is kept within its bounds.
			uiDraggablePanel.restrictWithinPanel = true;
		}
		
		// Because && binds tighter than ||, the row-count test applies only to the upward check,
		// and a downward move of a row height plays the sound on its own. Saving the new clip y
		// makes the sound play once per row moved: with rows of 100 and no compensation, after the
		// clip y changes by 100 either way.
		if( createListNum == objectCounter &&	//リストオブジェクトの生成数が表示したい数まで増えたら
			(beforeUiPanelRangeY + (m_listScaleY - creviceCompensation) <= uiPanel.clipRange.y)	//RISEした分動いた場合
			|| (beforeUiPanelRangeY - (m_listScaleY + creviceCompensation) >= uiPanel.clipRange.y)	//DESCENTした分動いた場合
		)
		{
			beforeUiPanelRangeY = uiPanel.clipRange.y;
			Debug.Log( "ScrollSOund" );
			ScrollSound( soundOn );
		}
		
		return change;
	}
	
	/// <summary>
	/// Childs the count.
	/// </summary>
	private bool ChildCount()
	{
		//リストオブジェクトに子供がいる場合
		if(gameObjectContainingUIPanelComponent != null)
		{
			//リストのサイズ調整などに必要な情報の取得
			//リスト管理に必要なコンポーネントとリストの大きさを取得したいとき
			NecessaryInformation();
			
			//スクロールの中にハマるリストの数を取得
			GetChild(childObjectNum);
			
			//ドラッグが必要なリスト数だった場合にtrue
			bool check = ScrollCheck(childObjectNum);
			
			// The order matters: NecessaryInformation creates the rows and sets childObjectNum,
			// GetChild then gathers them by name and sets objectCounter and creviceCompensation,
			// and only then can ScrollCheck compare the pool size with the view.
			return check;
		}
		
		//リストオブジェクトに子供がいなければ終了
		return false;
	}
	
	/// <summary>
	/// Scrolls the check.
	/// </summary>
	/// <returns>If <c>true</c>, I value.</returns>
	private bool ScrollCheck(int i_objectNum)
	{
		// True when the pool holds more rows than the clip height fits: a 400-high view with
		// 100-high rows rounds to 4, so 5 rows need scrolling. Math.Round rounds halves to even,
		// so 4.5 counts as 4.
		return i_objectNum > Math.Round(c_clippingSizeY / m_listScaleY) ? true : false;
	}
	
	/// <summary>
	/// Lists up or down.
	/// Scrollをした際のリストの移動と再配置
	/// </summary>
	/// <param name="direction">Direction.</param>
	private bool ListUpOrDown(Direction direction)
	{
		// A change is judged by objectCounter alone; in paging mode no row is moved, so the call
		// reports no change even though listCounter still moves.
		int beforeListNum = objectCounter;
		
		switch(direction)
		{
			//上から下にかけてリストを動かす
			case Direction.RISE:
				//リストカウンタがゼロ以下の場合は位置を変更しない
				if(listCounter >= 0 && !isPage)
				{
					ListPositionAndInformationChanged(listCounter, Direction.VERTICAL, Direction.RISE);
				}
				
				// listCounter counts rows scrolled past the top, and it moves even when paging
				// skips the reposition.
				++listCounter;
			break;
			
			//下から上にかけてリストを動かす
			case Direction.DESCENT:
				
				//ページ番号を扱わないとき
				if(listCounter > 0 && !isPage)
				{
					ListPositionAndInformationChanged(listCounter, Direction.VERTICAL, Direction.DESCENT);
				}
				
				--listCounter;
			break;
		}
		
		if(listCounter == 0)
		{
			// Back at the first row, the panel is held within its bounds again.
			uiDraggablePanel.restrictWithinPanel = true;
		}

		//変更があった場合は真とする
		return beforeListNum != objectCounter ? true : false;
	}
	
	/// <summary>
	/// Lists the right or left.
	/// Scrollをした際のリストの移動と再配置
	/// </summary>
	/// <param name="direction">Direction.</param>
	private void ListRightOrLeft(Direction direction)
	{
		switch(direction)
		{
			//右から左にかけてリストを動かす
			case Direction.RIGHT:
			break;
			
			//左から右にかけてリストを動かす
			case Direction.LEFT:
			break;
		}
	}
	
	/// <summary>
	/// Lists the RiseAndDescentLocalPositionChanged.
	/// </summary>
	/// <param name="listNo">List no.</param>
	/// <param name="HorV">Hor v.</param>
	/// <param name="RorD">Ror d.</param>
	private void ListPositionAndInformationChanged(int i_listNo, Direction HorV, Direction RorD)
	{
		//仮算出の変数
		float y;
		float beforeY;
		int tempListLimitTwo;
		int j;
		
        // Vector3の初期化
        Vector3 
			pos = Vector3.zero;
			
		// Only the vertical case does anything; a horizontal request leaves every row in place.
		switch(HorV)
		{
		case Direction.HORIZONTAL:
			break;
		
		//縦
		case Direction.VERTICAL:
			switch(RorD)
			{
				//上から生成
				case Direction.RISE:
					//リストフレーム childObject がゲームオブジェクトの座標Y + 1行に何個並べるかの数 + 
					//リストフレーム childObject 行末のY座標 + リストフレーム childObject 行末の最後の高さ + ListUpOrDown(before) changePositionY + 1行に何個並べるかの数
									
					//最初の行末
					if(i_listNo == 0)
					{
						//目標地点Y座標を取得
						if(childObject[childObjectNum-1] == null)
						{
							// Breaks out of the inner switch, so without the last row no row moves
							// and the drag restriction below is not updated.
							break;
						}
						// Row 0 goes one row height below the last row of the pool, and that last
						// row's y is kept in mRiseChangePositionY for later wraps. Example with
						// rows of 100 at y 0 to -400: row 0 moves to -500.
						y = childObject[childObjectNum-1].localPosition.y - m_listScaleY;
						
						//次の変換位置Yの予約
						mRiseChangePositionY = childObject[childObjectNum-1].localPosition.y;
						
						//1行に並べる数が1以下の時
						if(uiGridMaxPerLine <= 1)
						{
							tempListLimitTwo = i_listNo;
					
							//ポジション情報を取得
							pos = childObject[tempListLimitTwo].localPosition;
							pos.y = y;
							childObject[tempListLimitTwo].localPosition = pos;
							
							if(m_SetDataFunc != null)
							{
								// The row gets objectCounter as its data index; right after Init
								// this is the pool size, so with 5 rows the first recycled row
								// shows item 5.
								m_SetDataFunc(objectCounter, childObject[tempListLimitTwo].gameObject);
							}
							
							++objectCounter;
						}
						else
						{
							for(j = 0; j < uiGridMaxPerLine; j++)
							{
								 tempListLimitTwo = j;
				
								//作られるべきもの以上には処理しない
								if(objectCounter >= dataMaxNum)
								{
									// Cells past dataMaxNum are hidden but still counted, so
									// objectCounter keeps advancing by a full line.
									childObject[tempListLimitTwo].gameObject.SetActive(false);
								}
								else
								{
									childObject[tempListLimitTwo].gameObject.SetActive(true);
									//ポジション情報を取得
									pos = childObject[tempListLimitTwo].localPosition;
									pos.y = y;
									childObject[tempListLimitTwo].localPosition = pos;
									if(m_SetDataFunc != null)
									{
										m_SetDataFunc(objectCounter, childObject[tempListLimitTwo].gameObject);
									}
								}
								
								++objectCounter;
							}
						}
					}
					//一行目以降の行末
					else
					{
						//行がリストの末尾なら
						tempListLimitTwo = ((i_listNo * uiGridMaxPerLine) % childObjectNum);
						
						//目標地点Y座標を取得
						y = childObject[tempListLimitTwo].localPosition.y + mRiseChangePositionY - m_listScaleY;
						
						//1行に並べる数が1以下の時
						if(uiGridMaxPerLine <= 1)
						{
							//ポジション情報を取得
							pos = childObject[tempListLimitTwo].localPosition;
							// The slot is the row number times cells per line, modulo the pool
							// size, and its new y moves it down by the whole pool height. With
							// rows of 100 at y 0 to -400, mRiseChangePositionY is -400, so the row
							// at -100 goes to -100 - 400 - 100 = -600, and on the next cycle the
							// row at -500 goes to -1000.
							pos.y = y;
							childObject[tempListLimitTwo].localPosition = pos;
							
							if(m_SetDataFunc != null)
							{
								m_SetDataFunc(objectCounter, childObject[tempListLimitTwo].gameObject);
							}
							
							++objectCounter;
						}
						else
						{
							for(j = 0; j < uiGridMaxPerLine; j++)
							{
								//取得する場所を指定
								tempListLimitTwo = ((i_listNo * uiGridMaxPerLine) % childObjectNum) + j;
								
								// Null slots are skipped without advancing objectCounter.
								if(childObject[tempListLimitTwo] != null)
								{
									//作られるべきもの以上には処理しない
									if(objectCounter >= dataMaxNum)
									{
										childObject[tempListLimitTwo].gameObject.SetActive(false);
									}
									else
									{
										childObject[tempListLimitTwo].gameObject.SetActive(true);
										//ポジション情報を取得
										pos = childObject[tempListLimitTwo].localPosition;
										pos.y = y;
										childObject[tempListLimitTwo].localPosition = pos;
										if(m_SetDataFunc != null)
										{
											m_SetDataFunc(objectCounter, childObject[tempListLimitTwo].gameObject);
										}
									}
									
									++objectCounter;
								}
							}
						}
					}
					
					//dataMaxNum を越えたらスクロールさせない
					if(objectCounter >= dataMaxNum)
					{
						// Once every data index has been handed out, the panel is kept within its
						// bounds; until then it may be dragged further to reveal the next row.
						uiDraggablePanel.restrictWithinPanel = true;
					}
					else
					{
						uiDraggablePanel.restrictWithinPanel = false;
					}
				
				break;
				
				//下から生成
				case Direction.DESCENT:
					
					//行がリストの末尾なら
					tempListLimitTwo = ((i_listNo * uiGridMaxPerLine) % childObjectNum);
					
					//目標地点Y座標を取得
					beforeY = childObject[tempListLimitTwo].localPosition.y + m_listScaleY;
					
					// beforeY is one row above the row now at the top, the slot of i_listNo. The
					// slot of the previous row, which sits at the bottom, is moved there and given
					// data index i_listNo - 1. Example with 5 rows of 100 after six rises:
					// listCounter 6 has child 1 on top at -600, so child 0 moves from -1000 to
					// -500 and shows item 5.
					if(uiGridMaxPerLine <= 1)
					{
						//listCounter の位置に形成するので、見えないところにズラして置き、優先的に見えないものを見えない位置から持ってくるようにする
						//顕示-1 が一番手前になるように調整
						tempListLimitTwo = (((i_listNo - 1) * uiGridMaxPerLine) % childObjectNum);
					
						//表示する
						childObject[tempListLimitTwo].gameObject.SetActive(true);
						
						//ポジション情報を取得
						pos = childObject[tempListLimitTwo].localPosition;
						pos.y = beforeY;
						childObject[tempListLimitTwo].localPosition = pos;
						
						if(m_SetDataFunc != null)
						{
							m_SetDataFunc((i_listNo - 1), childObject[tempListLimitTwo].gameObject);
						}
					
						// Each row brought back lowers objectCounter, the next index to assign
						// below the pool.
						--objectCounter;
					}
					else
					{
						for(j = 0; j < uiGridMaxPerLine; j++)
						{
							//listCounter の位置に形成するので、見えないところにズラして置き、優先的に見えないものを見えない位置から持ってくるようにする
							//顕示-1 が一番手前になるように調整
							tempListLimitTwo = (((i_listNo - 1) * uiGridMaxPerLine) % childObjectNum) + j;
						
							//表示する
							childObject[tempListLimitTwo].gameObject.SetActive(true);
							
							//データをリセットしていく
							pos = childObject[tempListLimitTwo].localPosition;
							pos.y = beforeY;
							childObject[tempListLimitTwo].localPosition = pos;
							
							if(m_SetDataFunc != null)
							{
								m_SetDataFunc(((i_listNo - 1) *  uiGridMaxPerLine) + j, childObject[tempListLimitTwo].gameObject);
							}
							
							--objectCounter;
						}
					}
				
					// objectCounter never drops below the pool size, the value GetChild started it
					// at.
					if(objectCounter < childObjectNum)
					{
						objectCounter = childObjectNum;
					}
					
					//dataMaxNum を越えたらスクロールさせない
					//リストへの変更は行うが見えない場所で行う
					if(objectCounter >= childObjectNum)
					{
						uiDraggablePanel.restrictWithinPanel = false;
					}
					else
					{
						uiDraggablePanel.restrictWithinPanel = true;
					}
					
					break;
			}
			
			
		break;
		}
	}
	
	/// <summary>
	/// Gets the child.
	/// 必要となる子オブジェクトを取得する
	/// </summary>
	/// <param name="i_childCount">I_child count.</param>
	private void GetChild(int i_childCount)
	{
		//追加されているリストの親オブジェクトがあるのなら
		if(childObjectNum > 0)
		{
			//リストのオブジェクト数を調整
			childObject = new UnityEngine.Transform[childObjectNum];
			
			// Rows are found by the names ScrollListCreate gave them, the prefab name plus a
			// two-digit number starting at 01; a missing name leaves that slot null.
			for(int i = 0; childObjectNum > i; i++)
			{
				GameObject childNode = CommonUtil.SearchGroupChild(prefabObj.name + "_" + (i + 1).ToString("00"), 
						elderChildObjectTransform, 0);
				
				if(childNode != null)
				{
					childObject[i] = CommonUtil.SearchGroupChild(prefabObj.name + "_" + (i + 1).ToString("00"), 
							elderChildObjectTransform, 0).transform;
				}
			}
		}
		
		//drag可能な状態かを先に設定しておく	
		uiDraggablePanel.restrictWithinPanel = true;
		
		// The pool already shows items 0 to childObjectNum - 1, so the next index to assign is the
		// pool size. creviceCompensation is the gap between the clip area's top edge and the top
		// of the first row: with clip center 0, size 400, grid y 150 and rows of 100 it is 200 -
		// 200 = 0.
		objectCounter = childObjectNum;
			
		//リストフレーム childObject 行末の最後の高さ
		creviceCompensation = c_clippingCenterY + (c_clippingSizeY / 2.0f) - (elderChildObjectTransform.localPosition.y + (m_listScaleY / 2.0f));
	}
	
	/// <summary>
	/// Necessarys the information.
	/// </summary>
	private void NecessaryInformation()
	{
		//gameObjectContainingUIPanelComponentGrid参照を持つ.
		foreach(Transform child in gameObjectContainingUIPanelComponent.transform)
		{
			// Takes the first direct child of the container that has a UIGrid; the container must
			// have one, since uiGrid.transform is read right after.
			uiGrid = child.GetComponent<UIGrid>();
			if(uiGrid != null)
			{
				break;
			}
		}
		elderChildObjectTransform = uiGrid.transform;

		//リストの大きさをセットする
		SetListScale();
		
		//リストの作成
		ScrollListCreate();
	}
	
	/// <summary>
	/// Sets the list scale.
	/// </summary>
	private void SetListScale()
	{
		// 値が入力されている場合は自動設定の代わりとする.
		if(listWidth > 0.0f || listHeight > 0.0f)
		{
			// If either size is set, both are copied, and any one left at zero then falls back to
			// the grid's cell size: width 0 and height 120 give cellWidth by 120.
			m_listScaleX = listWidth;
			m_listScaleY = listHeight;
		}
		if(listWidth == 0.0f)
		{
			m_listScaleX = uiGrid.cellWidth;
		}
		if(listHeight == 0.0f)
		{
			m_listScaleY = uiGrid.cellHeight;
		}
	}
	
	/// <summary>
	/// Scrolls the list create.
	/// 
	/// </summary>
	private void ScrollListCreate()
	{
		//リストのマスを一行に何個入力するの値の保存
		uiGridMaxPerLine = uiGrid.maxPerLine;
		
		//一行に並べる数がゼロ以下の場合、関数の異常が報告される可能性を下げるために、初期値1で変更しておく
		if(uiGridMaxPerLine <= 0)
		{
			uiGridMaxPerLine = 1;
		}
		
		//作りたいリストのオブジェクト数と作る必要のある数が違う場合における対応
		//作りたいリストのオブジェクト数(降順か昇順なのかの関数なので、昇順|降順ともに処理)

		if(dataMaxNum < createListNum && ignoreDataNumAndCreateListObject != true)
		{
			// Unless the data count is to be ignored, no more rows are made than there are items.
			createListNum = dataMaxNum;
		}

		int j = 0;
		
		int page_no = 0;
		if(isPage == true)
		{
			
			// page_no is the first data index of the page; a page past the data falls back to
			// index 0, and the last page gets only the items left. Example: 10 per page, page 2
			// and 25 items give 5 rows showing indices 20 to 24.
			page_no = createListNum * page;
			if(dataMaxNum < page_no)
			{
				page_no = 0;
			}
			
			if(dataMaxNum - page_no < createListNum)
			{
				createListNum = dataMaxNum - page_no;
			}
		}
		
		Debug.Log("createListNum:" + createListNum);
		
		//リスト生成
		for(int i = 0; createListNum > i; i++)
		{
			// Each clone is put under the grid, and the (Clone) suffix Unity adds is replaced with
			// _01, _02 and so on, which is what GetChild searches for.
			GameObject tempObject = Instantiate(prefabObj) as GameObject;
			tempObject.SetActive(true);

			Vector3 scale = tempObject.transform.localScale;
		
			tempObject.transform.parent = elderChildObjectTransform;

			tempObject.name = tempObject.name.Replace("(Clone)", "_" + (j + 1).ToString("00"));
			
			tempObject.transform.position = new Vector3(0, 0, prefabObj.transform.position.z);
			
			// Setting transform.parent keeps the world transform, so the local scale saved before
			// parenting is put back.
			tempObject.transform.localScale = scale;
			
			if(m_SetDataFunc != null)
			{
				m_SetDataFunc((j + page_no), tempObject);
			}
			
			++j;
		}
		
		// childObjectNum counts every child of the grid, not only the clones made here.
		childObjectNum = elderChildObjectTransform.transform.childCount;
		
		// The grid lays the rows out on its next update rather than at once.
		uiGrid.repositionNow = true;
	}

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="func">Func.</param>
	/// <param name="isResetPosition">If set to <c>true</c> reset.</param>
	//リストオブジェクトにデータをセットする
	public void SetData(Func<int, GameObject, bool> func, bool isResetPosition = false)
	{
		// A null callback leaves everything unchanged.
		if(func == null){ return; }
		m_SetDataFunc = func;

		gameObject.SetActive(true);
		
		int childCount = 0;
		
		if(childObject != null) { childCount = childObject.Length; }
		
		// Only the first dataMaxNum existing rows stay active.
		OnlyDisplayRequiredGameObjectAsNum(dataMaxNum);
		
		if(childObject != null)
		{
			// A pool smaller than both the data count and createListMax is rebuilt at that size.
			if(childCount < dataMaxNum && childCount < createListMax)
			{
				Debug.Log("ReCreate");
				ReCreateGameObject( func, dataMaxNum, createListMax);
			}
			else
			{
				isResetPosition = true;
				
				if(isResetPosition)
				{
					//ListCounterのリセット
					listCounter = 0;
					objectCounter = childCount;
					
					//再演算
					for( int i = 0; i < childCount; ++i)
					{
						if(m_SetDataFunc != null)
						{
							if(childObject[i] != null)
							{
								// With objectCounter equal to the pool size, the index works out
								// to i, so the rows show items 0 onward from the top again before
								// ResetPosition scrolls back.
								m_SetDataFunc(objectCounter - childCount + i, childObject[i].gameObject);
							}
						}
					}
					
					//補正
					ResetPosition();

				}
				else
				{
					for( int i = 0; i < childCount; ++i)
					{
						if(m_SetDataFunc != null)
						{
							if(childObject[i] != null)
							{
								m_SetDataFunc(objectCounter - childCount + i, childObject[i].gameObject);
							}
						}
					}
				}
				
			}
		}
		else
		{
			// No pool exists yet, so one is built with createListMax rows; Init(true) leaves the
			// position alone.
			createListNum = createListMax;
			Init( true );
		}
	}
	
	public void JumpNo( int no )
	{
		// Only stores the row; LateUpdate scrolls to it once m_Enable is set.
		m_JumpNo = no;
	}
	
	//リストのポジションを移動
	private void SetPosition( int no )
	{
		// The scroll offset is the row number times the row height, capped at the content height
		// minus the view. Example: rows of 100, 20 items and a 400-high view cap the offset at
		// 1600, so row 18 lands at 1600; when the content is no taller than the view, nothing
		// moves.
		float scrollposy = m_listScaleY * no;
		
		//スクロールの終端(Y座標)を求める
		float scrollTermPositionY = ((m_listScaleY * dataMaxNum) - c_clippingSizeY);
		
		if(scrollposy > scrollTermPositionY){ scrollposy = (m_listScaleY * dataMaxNum) - c_clippingSizeY; }
		
		//スクロールが行われている場合にのみ座標の位置を変更
		if(scrollTermPositionY > 0)
		{
			uiDraggablePanel.SetAbsolute(new Vector3( 0, scrollposy, 0));
		}
	}
	
	public bool ReDisplay()
	{
		if(childObject != null && m_SetDataFunc != null)
		{
			for(int i = 0; i < childObject.Length; ++i )
			{
				// Refills every row in its current order. With one cell per line, 5 rows,
				// listCounter 6 and objectCounter 11, slot 1 gets item 6 and slot 0 gets item 10.
				// Returns false when there is no pool or no callback.
				int test = ((listCounter + i) % childObjectNum);
				m_SetDataFunc(objectCounter - childObjectNum + i, childObject[test].gameObject);
				
			}
			return true;
		}
		return false;
	}
	
	public void Change(GameObject gmo, int num)
	{
		prefabObj = gmo;
		
		if(childObject != null)
		{
			Debug.Log("Childlength:" + childObject.Length);
			foreach(Transform tr in childObject)
			{
				if(tr != null)
				{
					// DestroyImmediate removes the rows at once, so the grid's child count read in
					// ScrollListCreate covers only the new prefab's rows.
					DestroyImmediate(tr.gameObject);
				}
			}
			childObject = null;
		}
		
		createListNum = num;
		
		// Init without true also resets the position and clip range.
		Init();
	}
	
	public void ResetFunc( Func<int, GameObject, bool> func)
	{
		// Swaps the callback without refilling any row; ReDisplay or SetData do that.
		m_SetDataFunc = func;
	}
	
	/// <summary>
	/// Re-creates the game object.
	/// </summary>
	/// <param name="func">Func.</param>
	/// <param name="dataMax">Data max.</param>
	/// <param name="createObjectNum">Create object no.</param>
	protected void ReCreateGameObject( Func<int, GameObject, bool> func, int dataMax, int createObjectNum = 0)
	{
		m_SetDataFunc = func;
		
		if(childObject != null)
		{
			foreach(Transform tr in childObject)
			{
				if(tr != null)
				{
					DestroyImmediate(tr.gameObject);
				}
			}
		}
		
		// dataMaxNum is set before Init so that ScrollListCreate clamps to the new count; a
		// createObjectNum of 0 makes one row per item.
		dataMaxNum = dataMax;

		if(createObjectNum != 0){ createListNum = createObjectNum; }
		else{ createListNum = dataMaxNum; }
		
		Init();
	}
	
	public void OnlyDisplayRequiredGameObjectAsNum(int createObjectNum)
	{
		if(childObject != null)
		{
			int i = 0;
			foreach(Transform tr in childObject)
			{
				if(tr != null)
				{
					// i counts only non-null slots, so the first createObjectNum existing rows
					// stay active.
					if(i >= createObjectNum)
					{
						tr.gameObject.SetActive(false);
					}
					else
					{
						tr.gameObject.SetActive(true);
					}
					++i;
				}
			}
		}	
	}
	/// <summary>
	/// Ses the play.
	/// </summary>
	/// <param name="i_soundOn">If set to <c>true</c> i_sound on.</param>
	public void ScrollSound(bool i_soundOn = false)
	{
		//音が登録されている場合は音を鳴らす
		if(i_soundOn)
		{
			Debug.Log( "AudioPlay" );
			// The source is enabled first, then the clip and volume of the attached audio
			// component are played as a one-shot.
			audioSource.enabled = true;
			audioSource.PlayOneShot(audio.clip, audio.volume);
		}
	}
	
	/// <summary>
	/// Restores the list's local y, the panel's original clip area, the grid layout and the
	/// draggable panel's position; listCounter and objectCounter are left to the caller.
	/// </summary>
	public void ResetPosition()
	{
		 //ポジションを戻す
		transform.localPosition = new Vector3(transform.localPosition.x,
				m_localPosition.y,
				transform.localPosition.z);
		
		//初期の切り取りエリアに戻す
		uiPanel.clipRange = new Vector4(c_clippingCenterX, 
				c_clippingCenterY, 
				c_clippingSizeX, c_clippingSizeY);
				
		if(uiGrid != null)
		{
			uiGrid.Reposition();
		}
				
		if(uiDraggablePanel != null)
		{
			uiDraggablePanel.ResetPosition();
		}
	}
}
