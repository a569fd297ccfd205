/*
 * Fills one list entry from a MailData. Awake runs Create, which routes the button to this object
 * and finds the thumb-icon and new-badge children. SetData then writes the labels, picks which
 * icon is shown, and sets the badge. SetData depends on Create having run first, because the thumb
 * icon and badge are found there.
 */
using UnityEngine;
using System;

public class PainPictureBookItem : WindowBaseUI
{
	public UIButtonMessage	button					= null;						// ボタン用コンポーネント.
	public UILabel			subject					= null;
	public UILabel			message					= null;
	public UILabel			presentDetail			= null;
	public UILabel			timeBefore				= null;
	public GameObject		icon					= null;
	public GameObject		backObject				= null;						// back用オブジェクト.
	public GameObject		backSavedObject			= null;						// back保護用オブジェクト.
	
	private int						item_type		= 0;
	private int						item_no			= -1;
	private MailData				item_data		= null;
	private Func<int, int, bool>	click			= null;

	private painThumbiconWindow		m_ThumbIcon		= null;
	private GameObject				newIconObject	= null;

	public override void Awake()
	{
		base.Awake();

		Create ();
	}

	public void Create()
	{
		GameObject tmpObject = null;
		
		if (button != null)
		{
			// UIButtonMessage calls the method named in functionName on the target object when the
			// button is clicked.
			button.target			= this.gameObject;
			button.functionName		= "OnClick";
		}

		// Either lookup may return null, and every later use of the found objects checks for that.
		tmpObject = CommonUtil.SearchLinkObject("Thumbicon", "linkThumbicon", transform);
		if(tmpObject != null)
		{
			m_ThumbIcon = tmpObject.GetComponent<painThumbiconWindow>();
		}

		tmpObject = CommonUtil.SearchLinkObject("NewIcon", "linkicon_new", transform);
		if(tmpObject != null)
		{
			UITexture comp_layer = tmpObject.GetComponentInChildren<UITexture>();
			if(comp_layer != null)
			{
				Vector3 pos = comp_layer.transform.localPosition;
				// Only the z of the badge texture's local position changes, to -10; x and y stay
				// where they were placed.
				pos.z = -10;
				comp_layer.transform.localPosition = pos;
			}
			newIconObject = tmpObject;
		}
	}
	
	public void SetData(int _type, int _no, MailData data, Func<int, int, bool> func)
	{
		item_type = _type;
		item_no = _no;
		item_data = data;
		click = func;
		// With null data, the indices and callback are still stored but no label or icon is
		// touched, so the entry keeps what it showed before.
		if(item_data != null)
		{
			if(subject != null)
			{
				subject.text = data.userName;
			}
			if(message != null)
			{
				message.text = data.message;
			}
			if(presentDetail != null)
			{
				// Text 210130 from the Presentbox group is filled with the item name and then the
				// item count, in that order.
				presentDetail.text = CommonUtil.StrFormat(PainSys.GetText("Presentbox", 210130), new string[]{data.itemData.name, data.itemData.num.ToString()});
			}
			if(timeBefore != null)
			{
				timeBefore.text = item_data.timeBefore;
			}
			string modelIDTmp = item_data.itemData.modelID;
			// Non-unit items load a texture by model ID; units use the thumb icon instead.
			// Only one of the two is ever left active.
			if(item_data.itemData.dataType != (int)painItemData.DATA_TYPE.UNIT)
			{
				if(icon != null)
				{
					icon.SetActive(true);
					CommonSys.GetSystem().ChangeTexture(icon, "Textures/common/cmn_item_icon/"+modelIDTmp+"_icon");
				}
				if(m_ThumbIcon != null)
				{
					m_ThumbIcon.gameObject.SetActive(false);
				}
			}
			else
			{
				if(m_ThumbIcon != null)
				{

					m_ThumbIcon.gameObject.SetActive(true);
					m_ThumbIcon.SetData(new painIconData(item_data.itemData));
				}
				if(icon != null)
				{
					icon.SetActive(false);
				}
			}
			SwitchRead(item_data.isRead);
		}
	}

	/// <summary>
	/// The badge shows for unread mail and hides for read mail.
	/// </summary>
	private void SwitchRead (bool isRead)
	{
			if(newIconObject != null)
			{
				newIconObject.SetActive(!isRead);
			}
	}

	/// <summary>
	/// Returns the index given to SetData, or -1 if SetData has not run yet.
	/// </summary>
	public int GetItemNo()
	{
		return item_no;
	}
}
