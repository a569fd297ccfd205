/*
 * Shows one category page of curriculum entries. Create finds the title, the optional left and
 * right page-send badges, the empty-list sprite and the scroll list. SetData hands the entries to
 * the list, which calls SetDataFunc for each row, and the badges show the neighbouring pages'
 * entry counts supplied by the caller.
 */
using UnityEngine;


public class PainCurriculumListWindow : WindowBaseUI
{
	private UILabel m_CategoryText;
	private UILabel m_LeftBadge;
	private UILabel m_RightBadge;
	private UISprite m_LeftCategory;
	private UISprite m_RightCategory;

	private GameObject m_objNoList;
	private PainListScroll m_List = null;
	private painCurriculumData[]	m_CurriculumData;
	
	public override void  Awake()
	{
		base.Awake();
		Create();
	}
	
	public void Create()
	{
		GameObject obj;

		obj = CommonUtil.SearchGroupChild("objLabel_category", transform, 0);
		m_CategoryText = obj.GetComponent<UILabel>();

		// Either page-send group may be absent; its sprite and badge then stay null, which SetData
		// checks before writing badges.
		GameObject objLeftPage = CommonUtil.SearchGroupChild("objLeftPpagesend", transform, 0);
		if ( objLeftPage != null )
		{
			obj = CommonUtil.SearchGroupChild("objSprite_txt_nextcategory", objLeftPage.transform, 0);
			m_LeftCategory = obj.GetComponent<UISprite>();
			obj = CommonUtil.SearchGroupChild("objLabel_num", objLeftPage.transform, 0);
			m_LeftBadge = obj.GetComponent<UILabel>();
		}
		GameObject objRightPage = CommonUtil.SearchGroupChild("objRightPpagesend", transform, 0);
		if ( objRightPage != null )
		{
			obj = CommonUtil.SearchGroupChild("objSprite_txt_nextcategory", objRightPage.transform, 0);
			m_RightCategory = obj.GetComponent<UISprite>();

			obj = CommonUtil.SearchGroupChild("objLabel_num", objRightPage.transform, 0);
			m_RightBadge = obj.GetComponent<UILabel>();
		}
		
		m_objNoList = CommonUtil.SearchGroupChild("objSprite_nolist_txt", transform, 0);
		
		obj = CommonUtil.SearchGroupChild("objScrollList", transform, 0);
		m_List = obj.GetComponent<PainListScroll>();
	}
	
	public void SetData( painCurriculumData[] curriculumData, int leftNum, int rightNum )
	{
		m_CurriculumData = curriculumData;

		if ( m_CurriculumData != null )
		{
			m_List.dataMaxNum = m_CurriculumData.Length;
		}
		else
		{
			m_List.dataMaxNum = 0;
		}
		
		// dataMaxNum is set before the list is filled, and a null array counts as zero rows, which
		// shows the empty-list sprite.
		m_List.SetData( SetDataFunc, false );

		if ( m_List.dataMaxNum == 0 )
		{
			m_objNoList.SetActive(true);
		}
		else
		{
			m_objNoList.SetActive(false);
		}

		if ( m_LeftBadge != null )
		{
			m_LeftBadge.text = leftNum.ToString();
		}

		if ( m_RightBadge != null )
		{
			m_RightBadge.text = rightNum.ToString();
		}
	}
	
	private bool SetDataFunc( int no, GameObject obj )
	{
		PainCurriculumDataWindow curriculumDataWindow = obj.GetComponent<PainCurriculumDataWindow>();

		// With no data the row is hidden and false is returned; an index past the array end leaves
		// the row's earlier contents in place.
		if (m_CurriculumData == null)
		{
			curriculumDataWindow.gameObject.SetActive( false );
			return false;
		}

		if ( ( m_CurriculumData.Length > no ) )
		{
			curriculumDataWindow.SetData( m_CurriculumData[no] );
		}

		// Each row's drag is forwarded to the horizontal page panel objScrollH under the UI actor,
		// so dragging a row can also move between pages.
		UIDragPanelContents uIDragPanelContents = obj.GetComponent<UIDragPanelContents>();
		GameObject objTemp = CommonUtil.SearchGroupChild("objScrollH", CommonSys.GetSystem().GetUIActorTransform(), 0);
		uIDragPanelContents.draggablePanel = objTemp.GetComponent<UIDraggablePanel>();
		
		
		return true;
	}

	public void ReView()
	{
		m_List.ResetPosition();
	}
}
