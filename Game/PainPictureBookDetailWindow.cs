/*
 * Detail panel for one picture-book entry. It shows the entry's name, cost, stats, attribute and
 * type icons, skills and assist-skill list, and can open a zoomable 3D model view. Create, run
 * from Awake, finds the labels and icons by child name. SetData then fills them from a
 * painPictureBookData and keeps the parent screen and a callback for later. m_ListScroll draws the
 * assist-skill list and calls SetDataFunc for each row. Closing the window hands the shown entry
 * to the callback.
 */
using UnityEngine;
	
public class PainPictureBookDetailWindow : WindowBaseUI
{
    /// <summary>
    /// 名称を格納する
    /// </summary>
    public UILabel	m_uiName;

    /// <summary>
    /// コストを格納する
    /// </summary>
    public UILabel	m_uiCost;

    /// <summary>
    /// 攻撃力を格納する
    /// </summary>
    public UILabel	m_uiAttack;
    
    /// <summary>
    /// 防御を格納する
    /// </summary>
    public UILabel	m_uiDefense;

    /// <summary>
    /// HPを格納する
    /// </summary>
    public UILabel	m_uiHp;
    
    /// <summary>
    /// 魔法力
    /// </summary>
    public UILabel	m_uiMagAttack;

    /// <summary>
    /// 魔防
    /// </summary>
    public UILabel	m_uiMagDefense;
    
    /// <summary>
    /// 命中
    /// </summary>
    public UILabel	m_uiHit;
    
    /// <summary>
    /// 回避
    /// </summary>
    public UILabel	m_uiAvoid;


    /// <summary>
    /// 特技名を格納する
    /// </summary>
    public UILabel	m_uiSpecialSkillName;

    /// <summary>
    /// 特技セリフを格納する
    /// </summary>
    public UILabel	m_uiSpecialSkillText;

    /// <summary>
    /// サブスキル名を格納する
    /// </summary>
    public UILabel m_uiSubSkillName;

    /// <summary>
    /// サブスキルセリフを格納する
    /// </summary>
    public UILabel	m_uiSubSkillText;

    /// <summary>
    /// サブスキルレベルを格納する
    /// </summary>
    public UILabel m_uiSubSkillLevel;

    /// <summary>
    /// パッシブスキル名を格納する
    /// </summary>
    public UILabel m_uiPassiveSkillName;

    /// <summary>
    /// パッシブスキルセリフを格納する
    /// </summary>
    public UILabel m_uiPassiveSkillText;
    
    /// <summary>
    /// サブスキルレベルシンボルを格納する
    /// </summary>
    public GameObject m_uiSubSkillLvSymbol;

    /// <summary>
    /// 機体の属性
    /// </summary>
    public GameObject m_uiAttributeType;
    /// <summary>
    /// Second attribute icon; SetData hides it when attribute2 is 0 or 1.
    /// </summary>
    public GameObject m_uiAttributeType2;
    /// <summary>
    /// 機体タイプ
    /// </summary>
    public GameObject m_uiAutomatonType;
    
    /// <summary>
    /// Thumbnail icon. SetData fills it from the entry and hides its level label.
    /// </summary>
    public painThumbiconWindow m_Icon;
    // ズーム用
    public UIButtonMessage m_buttonMessageZoom;
    // 図鑑番号
    public UILabel m_pictureBookID;
    
    // スキルのリスト用
    public PainListScroll m_ListScroll;
	/// <summary>
	/// Row prefab passed to m_ListScroll.Change when the assist-skill rows are built.
	/// </summary>
	public GameObject m_PrefabStock;
	

    /// <summary>
    /// Parent screen. Its character model is scaled down while the 3D view is open and scaled back
    /// up when the view closes.
    /// </summary>
    private PainMainPictureBook mParent;
    /// <summary>
    /// Entry currently shown. SetDataFunc and the 3D view read it after SetData returns.
    /// </summary>
    private painPictureBookData m_UnitData;
    /// <summary>
    /// Called with the shown entry when this window closes; it may be null.
    /// </summary>
    private System.Func<painUnitData, bool> m_FuncOK = null;

    // 3Ｄビューワー
    private Model3DView mView3D;

    public override void Awake()
    {
        base.Awake();

        Create();
    }

    /// <summary>
    /// Each label lookup calls GetComponent on the result directly, so every named child must
    /// exist. The attribute and type icons are kept as GameObjects because SetData swaps their
    /// textures by path.
    /// </summary>
    public void Create()
    {

        // 名称
        GameObject foundObject = CommonUtil.SearchGroupChild( "objLabel_name", transform  );
        m_uiName = foundObject.GetComponent<UILabel>();

        // コスト
        foundObject = CommonUtil.SearchGroupChild( "objLabel_cost", transform );
        m_uiCost = foundObject.GetComponent<UILabel>();

        // HP
        foundObject = CommonUtil.SearchGroupChild( "objLabel_hp", transform  );
        m_uiHp = foundObject.GetComponent<UILabel>();
        
        // 攻撃力
        foundObject = CommonUtil.SearchGroupChild( "objLabel_atk", transform );
        m_uiAttack = foundObject.GetComponent<UILabel>();

        // 防御力
        foundObject = CommonUtil.SearchGroupChild( "objLabel_def", transform );
        m_uiDefense = foundObject.GetComponent<UILabel>();

        // 魔法攻撃力
        foundObject = CommonUtil.SearchGroupChild( "objLabel_matk", transform );
        m_uiMagAttack = foundObject.GetComponent<UILabel>();

        // 魔法防御力
        foundObject = CommonUtil.SearchGroupChild( "objLabel_mdef", transform );
        m_uiMagDefense = foundObject.GetComponent<UILabel>();

        // 命中値
        foundObject = CommonUtil.SearchGroupChild( "objLabel_hit", transform );
        m_uiHit = foundObject.GetComponent<UILabel>();

        // 回避値
        foundObject = CommonUtil.SearchGroupChild( "objLabel_avd", transform  );
        m_uiAvoid = foundObject.GetComponent<UILabel>();
        
        // 属性アイコン
        m_uiAttributeType = CommonUtil.SearchGroupChild( "objTexture_attribution_type_01", transform );
        m_uiAttributeType2 = CommonUtil.SearchGroupChild( "objTexture_attribution_type_02", transform );

        // 機体種類
        m_uiAutomatonType = CommonUtil.SearchGroupChild( "objTexture_automaton_type", transform );

        // 必殺技
        foundObject = CommonUtil.SearchGroupChild( "objLabel_superskillname", transform );
        m_uiSpecialSkillName = foundObject.GetComponent<UILabel>();
        foundObject = CommonUtil.SearchGroupChild( "objLabel_superskilldis", transform );
        m_uiSpecialSkillText = foundObject.GetComponent<UILabel>();

        // サブスキル
        foundObject = CommonUtil.SearchGroupChild( "objLabel_subskillname", transform );
        m_uiSubSkillName = foundObject.GetComponent<UILabel>();
        foundObject = CommonUtil.SearchGroupChild( "objLabel_subskilldis", transform );
        m_uiSubSkillText = foundObject.GetComponent<UILabel>();

        foundObject = CommonUtil.SearchGroupChild( "objLabel_lv", transform );
        m_uiSubSkillLevel = foundObject.GetComponent<UILabel>();
        m_uiSubSkillLvSymbol = CommonUtil.SearchGroupChild( "objtxt_lv", transform );

        // パッシブ
        foundObject = CommonUtil.SearchGroupChild( "objLabel_passiveskillname", transform );
        m_uiPassiveSkillName = foundObject.GetComponent<UILabel>();
        foundObject = CommonUtil.SearchGroupChild( "objLabel_passiveskilldis", transform );
        m_uiPassiveSkillText = foundObject.GetComponent<UILabel>();

        // 図鑑番号
        foundObject = CommonUtil.SearchGroupChild( "objLabel_no", transform );
        m_pictureBookID = foundObject.GetComponent<UILabel>();

        // アイコン
        foundObject = CommonUtil.SearchLinkObject( "Thumbicon", "linkThumbicon", transform );
        m_Icon = foundObject.GetComponent<painThumbiconWindow>();

        // m_ListScroll and m_buttonMessageZoom are not looked up here, so they must already be set
        // on the component before SetData runs.
        CommonUtil.SearchLinkButton("Button_close", "linkButton_close", transform, gameObject, "OnClickClose");

    }

    /// <summary>
    /// Runs after Create. An empty or null skill name falls back to text 130001 from the Automaton
    /// table. Each stat is shown through its own ToString.
    /// </summary>
    public void SetData(PainMainPictureBook iParent, painPictureBookData unitData, System.Func<painUnitData,bool> funcOK)
    {
        mParent = iParent;
        m_UnitData = unitData;
        m_FuncOK = funcOK;

        // 名前を表示
        m_uiName.text = unitData.name;

        // コストを表示
        m_uiCost.text = unitData.cost.ToString();
        
        // HPを表示
        m_uiHp.text = unitData.hp.ToString();
        
        // 攻撃力を表示
        m_uiAttack.text = unitData.attack.ToString();

        // 防御力を表示
        m_uiDefense.text = unitData.defense.ToString();

        // 魔法力を表示
        m_uiMagAttack.text = unitData.magAttack.ToString();
        
        // 魔防を表示
        m_uiMagDefense.text = unitData.magDefense.ToString();
        
        // 命中を表示
        m_uiHit.text = unitData.hit.ToString();
        
        // 回避を表示
        m_uiAvoid.text = unitData.avoid.ToString();

        // 属性を表示
        int attribute = unitData.attribute;
        

        // Example: attribute 3 loads a texture path ending in "_03", and 0 is first turned into 1,
        // so it loads "_01".
        if (attribute == 0) {
            attribute = 1;
        }

        // INFO.BIN が属性0を「なし」と定義してくれていない点をカバー
        // なしの場合は1を割り当てる

        CommonSys.GetSystem().ChangeTexture( m_uiAttributeType, "Textures/common/cmn_icon_attribution/ui_automaton_icon_attribution_" + attribute.ToString("00"));

        int attribute2 = unitData.attribute2;

        if (m_uiAttributeType2 != null) {
            // Values 0 and 1 hide the second icon. Any other value shows it with the same
            // two-digit path scheme, so 5 loads "_05".
            if (attribute2 != 0 && attribute2 != 1/* 無し&戦車*/) {

                m_uiAttributeType2.gameObject.SetActive(true);
                
                CommonSys.GetSystem().ChangeTexture( m_uiAttributeType2, "Textures/common/cmn_icon_attribution/ui_automaton_icon_attribution_" + attribute2.ToString("00"));
            } else {
                m_uiAttributeType2.gameObject.SetActive (false);
            }
        }

        // 機体種別を表示
        int type = unitData.type;
        // Type 0 is shown as type 1 and padded the same way, so type 2 loads ui_automaton_type_02.
        if (type == 0) {
            type = 1;
        }

        CommonSys.GetSystem().ChangeTexture( m_uiAutomatonType, "Textures/common/cmn_automaton_type_text/ui_automaton_type_" + type.ToString("00"));

        // 必殺技を表示
        if (unitData.specialName == null || unitData.specialName == string.Empty)
        {
            m_uiSpecialSkillName.text = PainSys.GetText("Automaton", 130001);
        }
        else
        {
            m_uiSpecialSkillName.text = unitData.specialName;
        }

        m_uiSpecialSkillText.text = unitData.specialText;

        // スキルを表示
        if (unitData.subName == null || unitData.subName == string.Empty)
        {
            m_uiSubSkillName.text = PainSys.GetText("Automaton", 130001);
        }
        else
        {
            m_uiSubSkillName.text = unitData.subName;
        }
        m_uiSubSkillText.text = unitData.subText;
        // レベル指定があるスキルのレベル
        if (m_uiSubSkillLevel != null)
        {
            // A level of 0 or below hides the Lv symbol and clears the number.
            if (unitData.subLevel > 0)
            {
                m_uiSubSkillLvSymbol.SetActive(true);
                m_uiSubSkillLevel.text = unitData.subLevel.ToString();
            }
            else
            {
                m_uiSubSkillLvSymbol.SetActive(false);
                m_uiSubSkillLevel.text = string.Empty;
            }
        }

        // パッシブ技を表示
        if (unitData.passiveName == null || unitData.passiveName == string.Empty)
        {
            m_uiPassiveSkillName.text = PainSys.GetText("Automaton", 130001);
        }
        else
        {
            m_uiPassiveSkillName.text = unitData.passiveName;
        }

        m_uiPassiveSkillText.text = unitData.passiveText;
        
        // Pads the ID to at least three digits: 7 shows "No.007", and 1234 shows "No.1234".
        m_pictureBookID.text = string.Format("No.{0:000}",unitData.pictureBookID);
        
        // A null assist list still gets one row, which SetDataFunc fills with text 130003 instead
        // of a skill. The scroll is moved back to x 0, given the row count and the fill function,
        // and then Change builds the rows from m_PrefabStock.
        int listNum =  unitData.assistSkillList != null ? unitData.assistSkillList.Length : 1;
        m_ListScroll.transform.localPosition = new Vector3(0.0f,m_ListScroll.transform.localPosition.y,m_ListScroll.transform.localPosition.z);
        m_ListScroll.dataMaxNum = listNum;
        m_ListScroll.SetData(SetDataFunc,false);
        m_ListScroll.Change(m_PrefabStock,listNum);
        
		if ( m_Icon != null ) {
			m_Icon.SetData( new painIconData( unitData ));
            m_Icon.m_uiLevel.gameObject.SetActive( false );
		}
		
        // ズーム対応
        m_buttonMessageZoom.target = gameObject;
        m_buttonMessageZoom.functionName = "OnClickView3D";
        // The zoom button is shown only for category 1 entries, so the 3D view can only be opened
        // for those.
        m_buttonMessageZoom.gameObject.SetActive(unitData.category == 1);
    }

    /// <summary>
    /// Row fill callback for m_ListScroll, where no is the row index. With no list the row shows
    /// text 130003 and an empty line. An index past the end of the list, or a null entry, shows
    /// "?????" for both name and text. Rows without a painPictureBookSupportSkill are left as they
    /// are, and the method always returns true.
    /// </summary>
    private bool SetDataFunc(int no,GameObject obj)
    {
        
        painPictureBookSupportSkill sup = obj.GetComponent<painPictureBookSupportSkill>();
            if (sup != null)
            {
                if( m_UnitData.assistSkillList == null)
                {
                    sup.SetData(PainSys.GetText("Automaton",130003), string.Empty);
                }else if (m_UnitData.assistSkillList.Length <= no || m_UnitData.assistSkillList[no] == null)
                {
                    sup.SetData("?????", "?????");
                }else{

                    sup.SetData(m_UnitData.assistSkillList[no].name, m_UnitData.assistSkillList[no].text);
                }
            }
        

        return true;
    }

    /// <summary>
    /// 3Dモデルを拡大して見れるウィンドウを開く
    /// </summary>
    private void OnClickView3D() {
        // ウィンドウがNULLだったら生成したのち、有効化する関数を呼ぶ
        if (mView3D == null) {
			// The view is created once under the system's change object and then reused. Every
			// open calls its SetData with the current entry and View3DClose as the close callback.
			PainSys system = CommonSys.GetSystem () as PainSys;
            GameObject obj = CommonUtil.InstantiatePrefub("Prefabs/common/Model3DView",
                "Model3DView", system.GetChangeObject().transform);
            mView3D = obj.GetComponent<Model3DView>();
        }

        
        
        // ウィンドウ開始
        if (mView3D != null) {
            mView3D.SetData(m_UnitData,View3DClose); // 3D描画対象を指定
            mView3D.gameObject.SetActive(true);
        }
        // キャラモデルの縮小処理
        mParent.CharacterModelScaleDown(0.05f);
    }
    /// <summary>
    /// Close callback given to the 3D view. It restores the parent model through
    /// CharacterModelScaleUp(0.5f) and returns false.
    /// </summary>
    public bool View3DClose(){
       
        mParent.CharacterModelScaleUp(0.5f);

        return false;
    }
    public void OnClickClose()
    {
        Close();
    }

    /// <summary>
    /// Whatever deleteEnable is passed, the base close receives false. The callback then receives
    /// the shown entry, so the caller hears of every close made through this method, whether from
    /// the close button or from elsewhere.
    /// </summary>
    public override void Close(bool deleteEnable = false)
    {
        base.Close(false);

        if (m_FuncOK != null)
        {
            m_FuncOK.Invoke(m_UnitData);
        }
    }
}
