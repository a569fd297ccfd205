/*
 * Fills a thumbnail icon window from a painIconData record. Create runs from Awake after the base
 * class: it finds child widgets by name under this transform and stores their UILabel or UISprite
 * components. SetData then uses the record's data type, category, attributes, ownership, rarity
 * and favorite flag to set the icon texture, background and frame sprites, the rarity, the NEW
 * marker and the favorite marker. Every sprite change goes through ChangeSprite, which also
 * rescales the sprite from its atlas size.
 */
using UnityEngine;

public class painThumbiconWindow : WindowBaseUI
{
    //レベル
    public UILabel m_uiLevel;

    public GameObject m_objIcon;
    public UILabel    m_objLevelText;
    public UISprite   m_objRarity;
    public UISprite   m_objBG;
    public UISprite   m_objBGSub;
    public UISprite   m_objFavorite;
    public UISprite   m_objFrame;
    public UISprite   m_objFrameSub;
    public Transform  NewLocater;

    public bool isNew = false;
    public bool action = true;   //すでにみたNEW だったら行わない

    /// <summary>
    /// Create runs after base.Awake, so the child references are set before any SetData call made
    /// after Awake.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        Create();
    }
    public void Create()
    {
        // Texture_lv is looked up only when Label_level exists. Otherwise both level fields keep
        // whatever was assigned in the Inspector.
        GameObject obj = CommonUtil.SearchGroupChild("Label_level", this.transform, 0);
        if (obj != null)
        {
            m_uiLevel = obj.GetComponent<UILabel>();
            obj = CommonUtil.SearchGroupChild("Texture_lv", this.transform, 0);
            m_objLevelText = obj.GetComponent<UILabel>();
        }

        // The lookups below call GetComponent on each result without a null check, so those
        // children are required.
        m_objIcon      = CommonUtil.SearchGroupChild("Texture_icon", this.transform, 0);
        
        obj            = CommonUtil.SearchGroupChild("Texture_rarity", this.transform, 0);
        this.m_objRarity = obj.GetComponent<UISprite>();

        obj            = CommonUtil.SearchGroupChild("Texture_bg", this.transform, 0);
        this.m_objBG      = obj.GetComponent<UISprite>();

        obj            = CommonUtil.SearchGroupChild("Texture_bg_sub", this.transform, 0);
        this.m_objBGSub   = obj.GetComponent<UISprite>();

        obj            = CommonUtil.SearchGroupChild("Texture_fav", this.transform, 0);
        this.m_objFavorite = obj.GetComponent<UISprite>();

        obj            = CommonUtil.SearchGroupChild("Texture_frame", this.transform, 0);
        this.m_objFrame   = obj.GetComponent<UISprite>();

        obj            = CommonUtil.SearchGroupChild("Texture_frame_sub", this.transform, 0);
        this.m_objFrameSub = obj.GetComponent<UISprite>();
    }

    public void SetData(painIconData iconData)
    {
        // A null record leaves the window unchanged.
        if (iconData == null) return;

        //レベル表示
        if (this.m_uiLevel != null)
        {
            // The level and its label text show only for the UNIT category; every other category
            // hides both.
            if (iconData.category == (int)PainSys.CATEGORY.UNIT)
            {
                this.m_uiLevel.text = iconData.level.ToString();
                m_uiLevel.gameObject.SetActive(true);
                m_objLevelText.gameObject.SetActive(true);
            }
            else
            {
                m_uiLevel.gameObject.SetActive(false);
                m_objLevelText.gameObject.SetActive(false);
            }
        }

        // Adds the _icon suffix unless the ID already contains it: abc becomes abc_icon, while
        // abc_icon stays as it is.
        string setSpriteId = iconData.iconID.Contains("_icon")? iconData.iconID:iconData.iconID + "_icon";
        this.isNew = iconData.isNew;     //すでにみたNEW だったら行わないかのフラグと合わせて判別する

        // The UNIT data type chooses one of three texture folders by category. Any other data type
        // uses the item icon folder, hides rarity and sets an attribute background.
        if (iconData.dataType == (int)painItemData.DATA_TYPE.UNIT)
        { 
            if(iconData.category == (int)PainSys.CATEGORY.UNIT) { CommonSys.GetSystem().ChangeTexture(this.m_objIcon, "Textures/common/cmn_thumbicon_character/" + setSpriteId); }
            else if(iconData.category == (int)PainSys.CATEGORY.VISUAL) { CommonSys.GetSystem().ChangeTexture(this.m_objIcon, "Textures/common/cmn_thumbicon_vp/" + setSpriteId); }
            else { CommonSys.GetSystem().ChangeTexture(this.m_objIcon, "Textures/common/cmn_thumbicon_equip/" + setSpriteId);}

            this.m_objRarity.gameObject.SetActive(true);
            // A UNIT-category record with attribute2 of 0 gets the single-attribute background and
            // frame. A UNIT-category record with a second attribute gets main and sub sprites.
            // Other categories get the fixed ac_ sprites and no sub layers.
            if (iconData.attribute2 == 0 && iconData.category == (int)PainSys.CATEGORY.UNIT)
            {
                // An attribute of 0 or below falls back to 1 and is written with two digits, so
                // attribute 3 gives ch_framebg_03 and attribute 0 gives ch_framebg_01.
                ChangeSprite(m_objBG, "ch_framebg_" + (iconData.attribute > 0? iconData.attribute : 1).ToString("00"));
                ChangeSprite(m_objFrame, "ch_frametop_" + (iconData.attribute > 0 ? iconData.attribute : 1).ToString("00"));
                this.m_objBGSub.gameObject.SetActive(false);
                this.m_objFrame.gameObject.SetActive(true);
                this.m_objFrameSub.gameObject.SetActive(false);
            }
            else if(iconData.category == (int)PainSys.CATEGORY.UNIT)
            {
                // Main sprites use attribute and sub sprites use attribute2, each with the same
                // fallback to 1.
                ChangeSprite(this.m_objBG, "ch_framebg_main_" + (iconData.attribute > 0 ? iconData.attribute : 1).ToString("00"));
                ChangeSprite(this.m_objBGSub, "ch_framebg_sub_" + (iconData.attribute2 > 0 ? iconData.attribute2 : 1).ToString("00"));
                Debug.Log("mainAttribute:" + (iconData.attribute > 0 ? iconData.attribute : 1).ToString("00"));
                Debug.Log("SubAttribute:" + (iconData.attribute2 > 0 ? iconData.attribute2 : 1).ToString("00"));
                ChangeSprite(this.m_objFrame, "ch_frametop_main_" + (iconData.attribute > 0 ? iconData.attribute : 1).ToString("00"));
                ChangeSprite(this.m_objFrameSub, "ch_frametop_sub_" + (iconData.attribute2 > 0 ? iconData.attribute2 : 1).ToString("00"));
                this.m_objBGSub.gameObject.SetActive(true);
                this.m_objFrame.gameObject.SetActive(true);
                this.m_objFrameSub.gameObject.SetActive(true);
            }
            else
            {
                ChangeSprite(m_objBG, "ac_framebg_01");
                ChangeSprite(m_objFrame, "ac_frametop_01");
                this.m_objBGSub.gameObject.SetActive(false);
                this.m_objFrame.gameObject.SetActive(true);
                this.m_objFrameSub.gameObject.SetActive(false);
            }
        }
        else 
        {
            CommonSys.GetSystem().ChangeTexture(this.m_objIcon, "Textures/common/cmn_item_icon/" + setSpriteId);
            this.m_objRarity.gameObject.SetActive(false);
            // This branch does not touch the BGSub and frame objects, so they keep their state
            // from earlier calls.
            ChangeSprite(this.m_objBG, "tx_icon_bg_attribution_" + (iconData.attribute > 0 ? iconData.attribute : 1).ToString("00"));
        }

        // new判定
        if (iconData.ownership == (int)OwnershipType.New)
        {
            // An existing icon_new child is reused; otherwise the prefab is instantiated under
            // this transform. Either way it is moved under NewLocater, placed at its origin and
            // shown.
            GameObject objNew = CommonUtil.SearchGroupChild("icon_new", this.transform, 0);

            if (objNew == null)
            {
                objNew = CommonUtil.InstantiatePrefub("Prefabs/common/icon_new", "icon_new", this.transform);
            }

            if(objNew != null)
            {
                objNew.transform.parent = NewLocater;
                objNew.transform.localPosition = Vector3.zero;
                objNew.SetActive(true);
            }
        }

	// ランクを切り替える
        if(iconData.rarity > 0)
        {
	    // Rarity uses size 2.6 instead of the default 3.555, so it draws larger for the same atlas
	    // size. A rarity of 0 or below leaves the sprite unchanged.
	    ChangeSprite(this.m_objRarity, "tx_icon_rarity_" + iconData.rarity.ToString("00"),2.6f);
        }

        // Only a favoriteEnable of exactly 1 shows the favorite marker; any other value hides it.
        SwitchFavorite(iconData.favoriteEnable == 1? true:false);
    }

    public void OnClick()
    {
    }

    public void SwitchFavorite(bool flag)
    {
        // Does nothing when the favorite sprite was not found.
        if (this.m_objFavorite != null)
        {
            this.m_objFavorite.gameObject.SetActive(flag);
        }
    }
    
    private void ChangeSprite(UISprite spriteObject, string spriteName, float size = 3.555f)
    {
        if (spriteObject != null)
        {
            spriteObject.spriteName = spriteName;
            // The scale is the atlas sprite's outer size divided by size, so a 128 by 128 sprite
            // at the default 3.555 comes out about 36 by 36.
            spriteObject.gameObject.transform.localScale = new Vector3(spriteObject.GetAtlasSprite().outer.width / size, spriteObject.GetAtlasSprite().outer.height / size, 1);
        }
    }
}
