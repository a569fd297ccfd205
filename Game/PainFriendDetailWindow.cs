/*
 * Shows a popup with one friend unit's stats, attribute and type icons, and three skill entries,
 * then opens itself. Awake wires the close button and finds the thumbnail component once. SetData
 * then copies the icon's attribute onto the info object, fills the stat labels through DetailParam
 * and the skill labels through DetailSkillParam, passes the icon to the thumbnail and calls Open.
 * SetData relies on Awake having run first, so that the thumbnail reference is available.
 */
using UnityEngine;
using System;

public class PainFriendDetailWindow : WindowBaseUI
{
	#region Define
	/// <summary>
	/// Inspector-assigned slots for the stat section. DetailParam writes to Name and the seven stat
	/// labels without checking them, so those must be assigned, while Attr and Type are skipped
	/// when unset.
	/// </summary>
	[System.Serializable]
	public class DetailPanelOnParam
	{
		public UILabel Atk;
		public UILabel DEF;
		public UILabel Avd;
		public UILabel Hit;
		public UILabel Hp;
		public UILabel MAtk;
		public UILabel MDef;
		public UILabel Name;
		public GameObject Attr;
		public GameObject Type;
	}

	/// <summary>
	/// Inspector-assigned slots for the skill section. Each name and explain pair is filled only
	/// when both labels are set, and SubSkillLvSymbol is shown or hidden together with
	/// SubSkillLevel.
	/// </summary>
	[System.Serializable]
	public class DetailPanelOnSkill
	{
		public UILabel SuperSkillName;
		public UILabel SuperSkillExplain;
		public UILabel SubSkillName;
		public UILabel SubSkillExplain;
		public GameObject SubSkillLvSymbol;
		public UILabel SubSkillLevel;
		public UILabel PassiveSkillName;
		public UILabel PassiveSkillExplain;
	}
	#endregion Define


	#region Private Field
	/// <summary>
	/// Found by Create. If the linked object is absent it stays null, and SetData then skips the
	/// thumbnail.
	/// </summary>
	private painThumbiconWindow m_ThumbIcon;
	#endregion Private Field


	#region Field
    [SerializeField]
	public DetailPanelOnParam detailParam;

    [SerializeField]
	public DetailPanelOnSkill detailSkill;
	#endregion Field


	#region call from unity
	public override void Awake()
	{
		base.Awake();
		Create();
	}
	#endregion call from unity


	#region Public Method
	public void Create()
	{
		// Routes the close button's click to OnClickClose on this object.
		CommonUtil.SearchLinkButton("Button_close", "linkButton_close", this.transform, this.gameObject, "OnClickClose");

		GameObject l_Target = CommonUtil.SearchLinkObject("Thumbicon", "linkThumbicon", this.transform);
		if(l_Target != null)
		{
			this.m_ThumbIcon = l_Target.GetComponent<painThumbiconWindow>();
		}
	}

	/// <summary>
	/// A null info returns at once and leaves the window unopened. icon is read before any check,
	/// so it must not be null whenever info is set.
	/// </summary>
	public void SetData(PainFriendInfo info, painIconData icon)
	{
		if(info == null)
		{
			return;
		}

		// The attribute shown comes from the icon data and is written into the caller's info
		// object itself, so DetailParam reads the icon's value.
		info.attribute = icon.attribute;

		DetailParam(info);

		DetailSkillParam(info);

		if(this.m_ThumbIcon != null){
			this.m_ThumbIcon.SetData(icon);
		}

		// Opened only after every label is filled, so the popup appears with this friend's values.
		Open();
	}

	#endregion Public Method


    #region OnClick
	public void OnClickClose()
	{
		this.Close(false);
	}
    #endregion OnClick


    #region private method
    private void DetailParam(PainFriendInfo info)
    {
        this.detailParam.Name.text = info.unitName;
        this.detailParam.Atk.text = info.Atk.ToString();
        this.detailParam.DEF.text = info.Def.ToString();
        this.detailParam.Avd.text = info.Avoid.ToString();
        this.detailParam.Hit.text = info.Hit.ToString();
        this.detailParam.MAtk.text = info.MAtk.ToString();
        this.detailParam.MDef.text = info.MDef.ToString();
        this.detailParam.Hp.text = info.Hp.ToString();

		if(this.detailParam.Attr != null){
			int attrID = info.attribute;
			// An ID of 0 falls back to 1, and the ID is zero-padded to two digits for the texture
			// path: attribute 0 loads suffix 01, 7 loads 07, and 12 loads 12.
			if(attrID == 0){
				attrID = 1;
			}
			CommonSys.GetSystem().ChangeTexture(this.detailParam.Attr, "Textures/common/cmn_icon_attribution/ui_automaton_icon_attribution_" + attrID.ToString("00"));
		}

		// The type icon uses the same 0-to-1 fallback and the same two-digit suffix.
		if(this.detailParam.Type != null){
			int typeID = info.type;
			if(typeID == 0){
				typeID = 1;
			}
			CommonSys.GetSystem().ChangeTexture(this.detailParam.Type, "Textures/common/cmn_automaton_type_text/ui_automaton_type_" + typeID.ToString("00"));
		}
    }

    private void DetailSkillParam(PainFriendInfo info)
    {
		// A null or empty skill name shows text 130001 from the Automaton table with an empty
		// description. Otherwise the info's own name and description are shown. The passive and
		// sub sections below follow the same rule.
		if(this.detailSkill.SuperSkillName != null && this.detailSkill.SuperSkillExplain != null){
			if(string.IsNullOrEmpty(info.specialSkillName)){
				this.detailSkill.SuperSkillName.text = PainSys.GetText("Automaton", 130001);
				this.detailSkill.SuperSkillExplain.text = string.Empty;
			}else{
				this.detailSkill.SuperSkillName.text = info.specialSkillName;
				this.detailSkill.SuperSkillExplain.text = info.specialSkillExplain;
			}
		}


		if(this.detailSkill.PassiveSkillName != null && this.detailSkill.PassiveSkillExplain != null){
			if(string.IsNullOrEmpty(info.passiveSkillName)){
				this.detailSkill.PassiveSkillName.text = PainSys.GetText("Automaton", 130001);
				this.detailSkill.PassiveSkillExplain.text = string.Empty;
			}else{
				this.detailSkill.PassiveSkillName.text = info.passiveSkillName;
				this.detailSkill.PassiveSkillExplain.text = info.passiveSkillExplain;
			}
		}

		// The Sub labels display the info's active skill.
		if(this.detailSkill.SubSkillName != null && this.detailSkill.SubSkillExplain != null){
			if(string.IsNullOrEmpty(info.activeSkillName)){
				this.detailSkill.SubSkillName.text = PainSys.GetText("Automaton", 130001);
				this.detailSkill.SubSkillExplain.text = string.Empty;
			}else{
				this.detailSkill.SubSkillName.text = info.activeSkillName;
				this.detailSkill.SubSkillExplain.text = info.activeSkillExplain;
			}
		}

		// Level and symbol are shown only for a positive level. For example, level 3 shows "3"
		// with its symbol, while level 0 hides both.
		if(this.detailSkill.SubSkillLevel != null && info.activeSkillLevel > 0){
			this.detailSkill.SubSkillLevel.gameObject.SetActive(true);
			this.detailSkill.SubSkillLvSymbol.SetActive(true);
			this.detailSkill.SubSkillLevel.text = info.activeSkillLevel.ToString();
		}else{
			this.detailSkill.SubSkillLvSymbol.SetActive(false);
			this.detailSkill.SubSkillLevel.gameObject.SetActive(false);
		}


    }
    #endregion private method


}
