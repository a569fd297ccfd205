/*
 * Sets up one entry of a formation list. Awake stores the instance in a static field and fills in
 * the button and number sprite if they were not assigned. It then sends the button's clicks to
 * OnClickFormation on PainListParent.mTarget and creates the leader icon and four sub thumbnail
 * icons. SetFormationThumbiconObjectsComponent then fills those icons from a painFormationData,
 * matching slot numbers 1 to 5 to the leader and Sub1 to Sub4, and hides each sub icon whose slot
 * has no unit.
 */
using UnityEngine;

public class PainFormationLabelGetter : MonoBehaviour
{
	public GameObject Button;
	public GameObject Texture;
	public painThumbiconWindow m_Leader;
	public painThumbiconWindow m_Sub1;
	public painThumbiconWindow m_Sub2;
	public painThumbiconWindow m_Sub3;
	public painThumbiconWindow m_Sub4;

	private GameObject		objTemp;

	// パネルゲッターで使用する
	public static PainFormationLabelGetter	m_painFormationLabelGetter = null;
	public static PainFormationLabelGetter  GetPainGormationLabelGetter()
	{
		return m_painFormationLabelGetter;
	}
	private void	SetPainFormationLabelGetter(PainFormationLabelGetter foGetter)
	{
		m_painFormationLabelGetter = foGetter;
	}

	// 初期化
	void Awake()
	{
		SetPainFormationLabelGetter(this);

		// Values assigned in the inspector are kept; the search runs only when a field is empty.
		// The Texture search needs Button to be set first.
		if( Button == null ) {
			Button = CommonUtil.SearchGroupChild( "Button", transform );
		}
		if( Texture == null ) {
			Texture = CommonUtil.SearchGroupChild( "objSprite_unit_number" , Button.transform );			
		}

		// リストパネルを紐づける
		UIButtonMessage	uiBtnMsg = Button.GetComponent< UIButtonMessage >();
		uiBtnMsg.target = PainListParent.mTarget;
		uiBtnMsg.functionName = "OnClickFormation";

		// アイコンを生成する
		CreateIcon();
	}

	private void CreateIcon()
	{
		// Objects named List_box_unit(Clone) get no icons here. For every other object, each slot
		// icon is created under Button only when this transform has no child with that slot's
		// name. In the created object's name, Thumbicon is replaced with the slot name.
		if( gameObject.name != "List_box_unit(Clone)") {
			// PainThumbiconWindowタイプのオブジェクトを生成する
			if (transform.FindChild( "Leader" ) == null) {
				objTemp = CommonPrefabObject.CreateLink("Thumbicon_leader", Button.transform);
				objTemp.name = objTemp.name.Replace("Thumbicon", "Leader");
				if(objTemp != null) {m_Leader = objTemp.GetComponent<painThumbiconWindow>();objTemp=null;}
			}
			if (transform.FindChild( "Sub1" ) == null) {
				objTemp = CommonPrefabObject.CreateLink("Thumbicon_sub1", Button.transform);
				objTemp.name = objTemp.name.Replace("Thumbicon", "Sub1");
				if(objTemp != null) {m_Sub1 = objTemp.GetComponent<painThumbiconWindow>();objTemp=null;}
			}
			if (transform.FindChild( "Sub2" ) == null) {
				objTemp = CommonPrefabObject.CreateLink("Thumbicon_sub2", Button.transform);
				objTemp.name = objTemp.name.Replace("Thumbicon", "Sub2");
				if(objTemp != null) {m_Sub2 = objTemp.GetComponent<painThumbiconWindow>();objTemp=null;}
			}
			if (transform.FindChild( "Sub3" ) == null) {
				objTemp = CommonPrefabObject.CreateLink("Thumbicon_sub3", Button.transform);
				objTemp.name = objTemp.name.Replace("Thumbicon", "Sub3");
				if(objTemp != null) {m_Sub3 = objTemp.GetComponent<painThumbiconWindow>();objTemp=null;}
			}
			if (transform.FindChild( "Sub4" ) == null) {
				objTemp = CommonPrefabObject.CreateLink("Thumbicon_sub4", Button.transform);
				objTemp.name = objTemp.name.Replace("Thumbicon", "Sub4");
				if(objTemp != null) {m_Sub4 = objTemp.GetComponent<painThumbiconWindow>();objTemp=null;}
			}
		}
	}

	public void SetFormationThumbiconObjectsComponent(int no, painFormationData formData, GameObject obj)
	{	//フォーメーションデータを引っ張る
		int	unitCount = formData.units.Length;

		//ゲッター側で生成する
		if( m_Leader == null ){
			// With no leader icon, another creation pass runs before the icons are filled.
			CreateIcon();
		}

		if( Texture != null ) {
			UISprite uiSprit = Texture.GetComponent<UISprite>();
			// no is zero-based, so no 0 selects the sprite unit_team1.
			uiSprit.spriteName = "unit_team" + (no + 1);
		}
		// The position of the slot number in slotNos also picks the unit. For example, slotNos
		// {2,1} with units {A,B} puts B on the leader and A on Sub1. The leader icon is never
		// hidden.
		if( m_Leader != null && unitCount > 0 && System.Array.IndexOf(formData.slotNos, 1) >= 0) {
			m_Leader.SetData(new painIconData(formData.units[System.Array.IndexOf(formData.slotNos, 1)]));
		}
		if( m_Sub1 != null && unitCount > 0 && System.Array.IndexOf(formData.slotNos, 2) >= 0) {
			m_Sub1.SetData(new painIconData(formData.units[System.Array.IndexOf(formData.slotNos, 2)]));
		} else if( m_Sub1 != null ) {
			// Hiding uses m_Sub1.name, so a null sub icon is skipped here.
			obj.transform.FindChild("Button").FindChild(m_Sub1.name).gameObject.SetActive(false);
		}
		// A sub icon with no unit in its slot, or with an empty units array, is hidden by finding
		// it by name under obj's Button child.
		if( m_Sub2 != null && unitCount > 0 && System.Array.IndexOf(formData.slotNos, 3) >= 0) {
			m_Sub2.SetData(new painIconData(formData.units[System.Array.IndexOf(formData.slotNos, 3)]));
		} else if( m_Sub2 != null ) {
			obj.transform.FindChild("Button").FindChild(m_Sub2.name).gameObject.SetActive(false);
		}
		if( m_Sub3 != null && unitCount > 0 && System.Array.IndexOf(formData.slotNos, 4) >= 0) {
			m_Sub3.SetData(new painIconData(formData.units[System.Array.IndexOf(formData.slotNos, 4)]));
		} else if( m_Sub3 != null ) {
			obj.transform.FindChild("Button").FindChild(m_Sub3.name).gameObject.SetActive(false);
		}
		
		if( m_Sub4 != null && unitCount > 0 && System.Array.IndexOf(formData.slotNos, 5) >= 0) {
			m_Sub4.SetData(new painIconData(formData.units[System.Array.IndexOf(formData.slotNos, 5)]));
		} else if( m_Sub4 != null ) {
			obj.transform.FindChild("Button").FindChild(m_Sub4.name).gameObject.SetActive(false);
		}
	}
}
