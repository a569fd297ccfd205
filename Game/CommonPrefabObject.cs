/*
 * Places a prefab instance where this marker object sits. Awake (only when m_AwakeEnable is set)
 * or else Start calls Create with m_PrefabObject, and m_Enable stops the second callback from
 * creating again. Create either reuses a same-named sibling under the parent, or instantiates a
 * copy with this transform's position, scale, rotation and parent, then schedules this marker's
 * destruction. CreateLink finds a marker by name under a given transform and runs the same path
 * for it.
 */
using UnityEngine;


/// <summary>
/// 共通、Prefabオブジェクト
/// </summary>
public class CommonPrefabObject : MonoBehaviour
{
	public Object m_PrefabObject;			// Prefabデータ
	public string m_PrefabRename;			// Prefab名変更
	public bool m_SameNameEnable;			// 同一名チェック(falseならば、追加しない処理を行う）
	public bool m_DestroyEnable = true;		// 作成時に自身を削除するかどうか
	public bool m_AwakeEnable;				// Awake時にPrefab作成を先行して実行するかどうか
	
	public Object[] m_PrefabObjectList;		// Prefabデータリスト
	
	private GameObject m_InstPrefabObj;		// Prefabからインスタンスされたオブジェクト
	private bool m_Enable;					// 既に作成したかどうか(フリーズ対策)
	
	/// <summary>
	/// Awake
	/// </summary>
	public virtual void Awake()
	{
		if( m_AwakeEnable == true )
		{
			if( m_Enable == false )
			{
				Create( m_PrefabObject );
			}
		}
	}
	
	/// <summary>
	/// Start
	/// </summary>
	public virtual void Start()
	{
		if( m_Enable == false )
		{
			Create( m_PrefabObject );
		}
	}
	
	/// <summary>
	/// 表示中リンク先を作成※リンク切れには非対応。一度に大量発生する場合に処理が重くなるので、注意
	/// </summary>
	public GameObject Create( Object prefabObject )
	{
		// リンク先が指定されていなかったら処理終了
		if( prefabObject == null )
			return null;

		// Set before the sibling search, so Start skips Create after Awake already ran it, even
		// when an existing sibling was reused rather than created.
		m_Enable = true;
		bool create = true;
		
		// 同名チェックしない場合
		if( m_SameNameEnable == false )
		{
			// 親オブジェクトが存在する場合
			if( this.transform.parent != null )
			{
				// 親オブジェクト配下に同名のオブジェクトがあるかチェック
				foreach (Transform child in this.transform.parent)
				{
					// 同名発見
					if( child.name.Equals( prefabObject.name ) == true )
					{
						// The match is on the prefab's own name, not on m_PrefabRename, so an
						// instance that was renamed is not found here and a new one is created.
						m_InstPrefabObj = child.gameObject;
						create = false;
						break;
					}
				}
			}
		}

		
		// 新規作成の場合のみ
		if( create == true )
		{
			// Prefabから作成
			m_InstPrefabObj = Instantiate( prefabObject ) as GameObject;
			
			// Prefabに名前をつける
			if( m_PrefabRename == null || m_PrefabRename == string.Empty )
			{
				m_InstPrefabObj.name = prefabObject.name;
			}
			else
			{
				m_InstPrefabObj.name = m_PrefabRename;
			}
			
			// 位置
			m_InstPrefabObj.transform.position   = this.transform.position;
			
			// スケール
			m_InstPrefabObj.transform.localScale = this.transform.localScale;
			
			// 回転
			m_InstPrefabObj.transform.rotation   = this.transform.rotation;
			
			// 同階層に格納
			m_InstPrefabObj.transform.parent     = this.transform.parent;
		}
		
		// 作成したら自分を削除する
		if( m_DestroyEnable == true )
		{
			// The marker is removed after a one-second delay, whether a new instance was made or a
			// sibling was reused.
			Destroy( this.gameObject, 1.0f );
		}
		
		return m_InstPrefabObj;
	}
	
	/// <summary>
	/// Link作成
	/// </summary>
	public static GameObject CreateLink( string linkName, Transform refer )
	{
		GameObject link = CommonUtil.SearchGroupChild( linkName, refer );
		if( link != null )
		{
			// リンクポイントからPrefab情報を取得
			CommonPrefabObject prefabPoint = link.GetComponent< CommonPrefabObject >();
			if( prefabPoint != null )
			{
				// Prefabを作成する
				prefabPoint.Create( prefabPoint.GetPrefab() );
				// Returns what Create stored. If the marker has no prefab, Create returns early
				// and this returns the previous instance, which is null when none exists.
				return prefabPoint.GetInstancePrefabObject();
			}
		}
		return null;
	}
	
	/// <summary>
	/// PrefabObject返し
	/// </summary>
    public Object GetPrefab()
	{
		return m_PrefabObject;
    }
	
	/// <summary>
	/// PrefabObjectList返し
	/// </summary>
    public Object GetListPrefab( int no )
	{
		// An index outside m_PrefabObjectList throws IndexOutOfRangeException.
		return m_PrefabObjectList[ no ];
    }

	/// <summary>
	/// Prefabからインスタンスされたオブジェクト
	/// </summary>
    public GameObject GetInstancePrefabObject()
	{
		return m_InstPrefabObj;
    }
}
