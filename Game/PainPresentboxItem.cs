/*
 * Shows one present or mail entry in the present box list and forwards its click. Awake calls
 * Create, which routes the button to OnItemGetClick and finds the thumb icon and new badge.
 * SetData then fills the labels, shows either the unit thumbnail or the item texture, and sets the
 * read and protected visuals. A click hands the stored type and index back to the callback given
 * in SetData, so the owner can look the entry up in its own list.
 */
using UnityEngine;
using System;

public class PainPresentboxItem : WindowBaseUI {
	public enum PresentboxItem
	{
		Present,
		Mail,
	}
	public PresentboxItem	type					= PresentboxItem.Present;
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
		GameObject	tmpObject		= null;
		
		if (button != null)
		{
			button.target			= this.gameObject;
			// Clicks reach OnItemGetClick by its name as a string, so renaming that method breaks
			// the button.
			button.functionName		= "OnItemGetClick";
		}
		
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
				// Only z changes, to -10; the badge texture keeps its placed x and y.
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
		// Null data, as the owner passes for an index past its list, leaves every visual untouched
		// while still storing the index and callback.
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
				presentDetail.text = CommonUtil.StrFormat(PainSys.GetText("Presentbox", 210130), new string[]{data.itemData.name, data.itemData.num.ToString()});
			}
			if(timeBefore != null)
			{
				timeBefore.text = item_data.timeBefore;
			}
			string modelIDTmp = item_data.itemData.modelID;
			// Non-unit items show a texture loaded by model ID, such as "<modelID>_icon". Units
			// show the thumb icon instead.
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
			SwitchProtected(item_data.isProtect);
		}
	}
	
	public void OnItemGetClick() 
	{
		// Before SetData there is no callback, so a click does nothing.
		if(this.click != null)
		{
			this.click(item_type, item_no);
		}
	}

	private void SwitchRead (bool isRead)
	{
		if(newIconObject != null)
		{
			newIconObject.SetActive(!isRead);
		}
	}

	private void SwitchProtected (bool isProtected)
	{
		// A protected entry shows backSavedObject and hides backObject, and an unprotected one
		// does the reverse, so only one background is active when both are assigned.
		if(isProtected == true)
		{
			if(backObject != null)
			{
				backObject.SetActive(false);
			}
			if(backSavedObject != null)
			{
				backSavedObject.SetActive(true);
			}
		}
		else
		{
			if(backObject != null)
			{
				backObject.SetActive(true);
			}
			if(backSavedObject != null)
			{
				backSavedObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns the index within the owner's list that SetData received, or -1 until SetData runs.
	/// </summary>
	public int GetItemNo()
	{
		return item_no;
	}
}
