/*
 * On Awake, reads a scrolling list's setup. It finds the UIPanel and UIDraggablePanel on the
 * configured object, or on this one when none is set. It copies the clip range and drag scale into
 * fields, parents a hidden template prefab under this transform, and prepares a disabled scroll
 * sound source. Most fields are protected and are only initialised in this class.
 */
using UnityEngine;

using System;

public class ScrollPrepare : MonoBehaviour
{
	protected enum Direction
	{
		HORIZONTAL, VERTICAL, RIGHT, LEFT, RISE, DESCENT
	};

	public bool isInitOnStart = true;

	// Inspectorから入出される情報
	public GameObject gameObjectContainingUIPanelComponent;

	public int dataMaxNum;//データの件数（limit確認）

	public bool isPage;
	public int page;

	public float listHeight;
	public float listWidth;

	public GameObject prefabObj;
	public int createListNum;
	protected int createListMax;

	public bool ignoreDataNumAndCreateListObject;

	//コンポーネントの取得
	protected UIPanel uiPanel;
	protected UIDraggablePanel uiDraggablePanel;

	protected Transform elderChildObjectTransform;
	protected UIGrid uiGrid;
	protected int uiGridMaxPerLine;

	//UIPanelから取得する値
	protected float c_clippingCenterX;
	protected float c_clippingCenterY;
	protected float c_clippingSizeX;
	protected float c_clippingSizeY;

	//スクロール方向横*-1
	protected float c_Horizontal;
	//スクロール方向縦*-1
	protected float c_Vertical;

	protected float m_centerX;
	protected float m_centerY;

	protected float m_listScaleX;
	protected float m_listScaleY;

	protected float mRiseChangePositionY;
	protected float mDescentChangePositionY;

	protected int childObjectNum;
	protected Transform[] childObject;
	protected int listCounter;
	protected int objectCounter;
	protected bool scrollChecker;
	protected float creviceCompensation;

	protected AudioSource audioSource;
	public bool soundOn = true;
	public string scrollSE = "se10";

	protected float beforeUiPanelRangeY;

	protected Vector3 m_localPosition = Vector3.zero;

	public Func< int, GameObject, bool > m_SetDataFunc;

	protected int m_JumpNo = -1;

	private void Awake()
	{
		ExtractionOfRequiredInformation();
	}

	private void ExtractionOfRequiredInformation()
	{
		// Keeps the Inspector value of createListNum as it was at wake time.
		createListMax = createListNum;

		m_localPosition = transform.localPosition;

		if( gameObjectContainingUIPanelComponent == null )
		{
			gameObjectContainingUIPanelComponent = this.gameObject;
		}

		// Throws NullReferenceException when either component is missing. The catch below swallows
		// it, so the clip, scale, prefab and sound setup are all skipped in that case.
		GetComponent( gameObjectContainingUIPanelComponent );

		try
		{
			//UIPanelの固有情報取得
			Vector4 range = uiPanel.clipRange;
			Vector3 scale = uiDraggablePanel.GetComponent<UIDraggablePanel>().scale;
			
			// NGUI's clipRange holds centre x, centre y, width and height, so (0, -50, 400, 300)
			// gives a centre Y of -50 and a height of 300.
			SetRange( range );
			SetHorizontalAndVartical( scale );
			
			//リソース化してるやつの一時親
			CommonPrefabObject prefrabCom = prefabObj.GetComponent<CommonPrefabObject>();
			// When the assigned prefab carries a CommonPrefabObject, the actual prefab is
			// instantiated through it and replaces prefabObj.
			if( prefrabCom != null )
			{
				prefrabCom.transform.parent = this.transform;
				prefabObj = (GameObject)prefrabCom.Create( prefrabCom.GetPrefab() );
			}

			/*最初の一個は取得プレファブのオリジナルが残還する。
			オリジナルだから編集する権利がある親子関係の設定とか*/
			prefabObj.SetActive( false );
			// Together with the deactivation above, this keeps the template hidden under the list
			// object.
			prefabObj.transform.parent = this.transform;
			
			//サウンド関連
			SoundSet();
		}
		catch( System.Exception )
		{
		}
	}

	private void GetComponent( GameObject obj )
	{
		uiPanel = obj.GetComponent<UIPanel>();
		uiDraggablePanel = obj.GetComponent<UIDraggablePanel>();

		//必要な情報を抜けなかったら
		if(uiPanel == null || uiDraggablePanel == null)
		{
			throw new NullReferenceException();
		}
	}

	private void SetRange( Vector4 range )
	{
		c_clippingCenterX = range.x;
		c_clippingCenterY = range.y;
		c_clippingSizeX = range.z;
		c_clippingSizeY = range.w;
	}

	private void SetHorizontalAndVartical(Vector3 scale )
	{
		c_Horizontal = scale.x;
		c_Vertical = scale.y;
	}

	private void SoundSet()
	{
		PainSys.OPTION optionTable = PainSys.GetOption();

		AudioSource aSource = base.gameObject.GetComponent<AudioSource>();
		if(aSource == null)
		{
			aSource = base.gameObject.AddComponent<AudioSource>();
		}
		aSource.volume = optionTable.seVolume;
		aSource.clip = CommonResources.Load( "Sounds/SE/" + scrollSE, null ) as AudioClip;
		
		audioSource = aSource;
		// The source starts disabled. Its volume comes from the option seVolume, and the clip from
		// Sounds/SE/ plus scrollSE, which is Sounds/SE/se10 by default.
		audioSource.enabled = false;
	}
}
