/*
 * A CommonWindow confirmation dialog that also shows an item's name, effect text, stock count and
 * icon. Create adds label lookups to the base setup. SetData passes the message, button type and
 * callback to the base, then fills in the item fields.
 */
using UnityEngine;
using System;

public class PainItemCheckWindow : CommonWindow
{
	public UILabel m_uiEfficacy;		// 効能
	public UILabel m_uiName;			// 名前

	public UILabel m_uiMessage;			// 確認文章
	public UILabel m_uiNum;				// 保有数

	public GameObject m_objIcon;		// アイコン

	private painItemData m_ItemData;

	public override void Create()
	{
		base.Create();

		GameObject obj;
		obj = CommonUtil.SearchGroupChild( "objLabel_effect", this.transform );
		m_uiEfficacy = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_name", this.transform );
		m_uiName = obj.GetComponent<UILabel>();

		obj = CommonUtil.SearchGroupChild( "objLabel_message", this.transform );
		m_uiMessage = obj.GetComponent<UILabel>();
		obj = CommonUtil.SearchGroupChild( "objLabel_stock", this.transform );
		m_uiNum = obj.GetComponent<UILabel>();

		m_objIcon = CommonUtil.SearchGroupChild( "objTexture_item_icon", this.transform );

		// SearchLinkButton wires the close button to OnClickClose by method name.
		CommonUtil.SearchLinkButton( "Button_close", "linkButton_close", this.transform, this.gameObject, "OnClickClose" );
	}

	public void SetData( painItemData itemData, string strText, BTN_TYPE type, Func<GameObject,int,bool> func = null )
	{
		base.SetData( strText, type, func );

		m_ItemData = itemData;

		m_uiEfficacy.text = itemData.text;
		m_uiName.text = itemData.name;

		m_uiMessage.text = strText;
		m_uiNum.text = itemData.num.ToString();

		// The icon path appends the item's modelID and "_icon", so modelID 1001 loads
		// Textures/common/cmn_item_icon/1001_icon.
		CommonSys.GetSystem().ChangeTexture( m_objIcon, "Textures/common/cmn_item_icon/" + itemData.modelID + "_icon" );
	}
	public override void OnClickButton( GameObject obj )
	{
		base.OnClickButton( obj );
	}

	public void OnClickClose()
	{
		Close();
	}
}
