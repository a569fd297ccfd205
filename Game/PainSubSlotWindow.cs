/*
 * Shows one slot of a unit. When filled, it shows cost, name, icon and skill names, using
 * placeholder texts for empty skill names, plus a cursor and background sprite that mark
 * selection; when empty, it shows only the empty frame. Create looks up the child widgets in
 * Awake, and SetData must run before any click, since it stores the slot number, data and both
 * callbacks. A click reports the slot number to the owner, which may refuse it before the cursor
 * turns on. The detail button opens the shared character detail panel; on its OK the icon is
 * refreshed and the favourite value goes back through the detail callback, while
 * OnClickDetailChange lets the owner push a favourite value in.
 */
using System;
using UnityEngine;
/// <summary>
/// サブスロットウィンドウ.
/// </summary>
public class PainSubSlotWindow : WindowBaseUI
{
	/// <summary>
	/// ユニットデータ.
	/// </summary>
	public GameObject m_uiData = null;

	/// <summary>
	/// ユニットデータ空.
	/// </summary>
	public GameObject m_uiEmpty = null;

	/// <summary>
	/// コストテキスト.
	/// </summary>
	public UILabel m_uiCost = null;

	/// <summary>
	/// 名前テキスト.
	/// </summary>
	public UILabel m_uiName = null;

	/// <summary>
	/// パッシブスキルテキスト.
	/// </summary>
	public UILabel m_uiPassiveSkill = null;

	/// <summary>
	/// スペシャルスキルテキスト.
	/// </summary>
	public UILabel m_uiSpecialSkill = null;

	/// <summary>
	/// サブスキルテキスト.
	/// </summary>
	public UILabel m_uiSubSkill = null;

	/// <summary>
	/// 背景.
	/// </summary>
	public UISprite m_uiBG = null;

	/// <summary>
	/// カーソル.
	/// </summary>
	public GameObject m_CursorObj = null;

	/// <summary>
	/// アイコン.
	/// </summary>
	public painThumbiconWindow m_Icon = null;

	/// <summary>
	/// 装備中テキストオブジェクト.
	/// </summary>
	public GameObject m_EquipObject = null;

	/// <summary>
	/// サブキャラクリック時のコールバック.
	/// </summary>
	private Func<int, GameObject, bool> m_ClickSubChara = null;

	/// <summary>
	/// 詳細OKクリック時のコールバック.
	/// </summary>
	private Func<int, bool> m_ClickDetailOK = null;

	/// <summary>
	/// ユニットデータ.
	/// </summary>
	private painUnitData m_UnitData = null;

	/// <summary>
	/// No.
	/// </summary>
	private int m_No;

	/// <summary>
	/// No.
	/// </summary>
	public int No
	{
		get{return m_No;}
	}

	/// <summary>
	/// 詳細ウィンドウ.
	/// </summary>
	private PainCharacterDetailWindow m_DetailWindow = null;

	/// <summary>
	/// 初期化.
	/// <summary>
	public override void Awake()
	{
		base.Awake();
		Create();
	}

	/// <summary>
	/// 生成.
	/// </summary>
	public void Create()
	{
		// These lookups overwrite values set in the inspector. m_EquipObject is not looked up, so
		// it relies on the inspector.
		m_uiData = CommonUtil.SearchGroupChild("objButton", transform, 0);
		m_uiEmpty = CommonUtil.SearchGroupChild("objButton_empty", transform, 0);

		GameObject obj = CommonUtil.SearchGroupChild("objLabel_cost", transform, 0);
		if(obj != null)
		{
			m_uiCost = obj.GetComponent<UILabel>();
		}
		obj = CommonUtil.SearchGroupChild("objLabel_name", transform, 0);
		if(obj != null)
		{
			m_uiName = obj.GetComponent<UILabel>();
		}
		obj = CommonUtil.SearchLinkObject("Thumbicon", "linkThumbicon", transform);
		if(obj != null)
		{
			m_Icon = obj.GetComponent<painThumbiconWindow>();
		}
		obj = CommonUtil.SearchGroupChild("objLabel_passiveskill", transform, 0);
		if(obj != null)
		{
			m_uiPassiveSkill = obj.GetComponent<UILabel>();
		}
		obj = CommonUtil.SearchGroupChild("objLabel_superskill", transform, 0);
		if(obj != null)
		{
			m_uiSpecialSkill = obj.GetComponent<UILabel>();
		}
		obj = CommonUtil.SearchGroupChild("objLabel_subskill", transform, 0);
		if(obj != null)
		{
			m_uiSubSkill = obj.GetComponent<UILabel>();
		}

		m_CursorObj = CommonUtil.SearchGroupChild("objSprite_pt_ui_cstm_icon_pointer", transform, 0);
		obj = CommonUtil.SearchGroupChild("objSprite_list_base", transform, 0);
		if(obj != null)
		{
			m_uiBG = obj.GetComponent<UISprite>();
		}
	}

	/// <summary>
	/// データ設定.
	/// </summary>
	/// <param name="no">表示番号.</param>
	/// <param name="unitData">データ情報.</param>
	/// <param name="selectEnable">選択中フラグ.</param>
	/// <param name="enable">ON == データ情報 / OFF == 空枠.</param>
	/// <param name="funcSubChara">サブキャラクリック時のコールバック.</param>
	/// <param name="funcDetailOK">詳細OKクリック時のコールバック.</param>
	public void SetData(int no, painUnitData unitData, bool selectEnable, bool enable, Func<int, GameObject, bool> funcSubChara, Func<int, bool> funcDetailOK)
	{
		m_ClickSubChara = funcSubChara;
		m_ClickDetailOK = funcDetailOK;
		m_UnitData = unitData;
		m_No = no;
		// With enable false only the frames switch and the labels are left as they were, so
		// unitData is not read. With enable true it is read without a null check.
		if(enable == true)
		{
			if(m_uiData != null)
			{
				m_uiData.SetActive(true);
			}
			if(m_uiEmpty != null)
			{
				m_uiEmpty.SetActive(false);
			}

			//コスト.
			if(m_uiCost != null)
			{
				m_uiCost.text = unitData.cost.ToString();
			}

			//ユニット名.
			if(m_uiName != null)
			{
				m_uiName.text = unitData.name;
			}

			//アイコン.
			if(m_Icon != null)
			{
				m_Icon.SetData(new painIconData(unitData));
			}
			if(m_uiPassiveSkill != null)
			{
				// A null or empty skill name shows a fixed placeholder text from PainSys instead.
				m_uiPassiveSkill.text = ((!String.IsNullOrEmpty(unitData.passiveName)) ? unitData.passiveName : PainSys.GetText("Automaton", 130004));
			}
			if(m_uiSpecialSkill != null)
			{
				m_uiSpecialSkill.text = ((!String.IsNullOrEmpty(unitData.specialName)) ? unitData.specialName : PainSys.GetText("Automaton", 130002));
			}
			if(m_uiSubSkill != null)
			{
				m_uiSubSkill.text = ((!String.IsNullOrEmpty(unitData.subName)) ? unitData.subName : PainSys.GetText("Automaton", 130003));
			}
			if(m_CursorObj != null)
			{
				// Cursor and background change together: selected uses unit_team1_bg, otherwise
				// unit_team_bg. m_uiBG must be set whenever the cursor object exists.
				if(selectEnable == true)
				{
					m_CursorObj.SetActive(true);
					m_uiBG.spriteName = "unit_team1_bg";
				}
				else
				{
					m_CursorObj.SetActive(false);
					m_uiBG.spriteName = "unit_team_bg";
				}
			}
		}
		else
		{
			if(m_uiData != null)
			{
				m_uiData.SetActive(false);
			}
			if(m_uiEmpty != null)
			{
				m_uiEmpty.SetActive(true);
			}
		}
	}

	/// <summary>
	/// カーソルスイッチ.
	/// </summary>
	/// <param name="selectEnable">選択可否フラグ.</param>
	public void SetCursor(bool selectEnable)
	{
		if(m_CursorObj != null)
		{
			if(selectEnable == true)
			{
				m_CursorObj.SetActive(true);
				m_uiBG.spriteName = "unit_team1_bg";
			}
			else
			{
				m_CursorObj.SetActive(false);
				m_uiBG.spriteName = "unit_team_bg";
			}
		}
	}

	/// <summary>
	/// カーソルが有効か.
	/// </summary>
	/// <returns>結果.</returns>
	public bool GetCursorEnable()
	{
		if(m_CursorObj != null)
		{
			// Reads activeSelf, so the result follows SetCursor even while a parent is hidden.
			return m_CursorObj.activeSelf;
		}
		return false;
	}

	/// <summary>
	/// 装備中テキストスイッチ.
	/// </summary>
	/// <param name="isEnable">表示可否.</param>
	public void SwitchEquip(bool isEnable)
	{
		if(m_EquipObject != null)
		{
			m_EquipObject.SetActive(isEnable);
		}
	}

	/// <summary>
	/// サブキャラボタン押下.
	/// </summary>
	public void OnClickSubChara()
	{
		if(m_ClickSubChara != null)
		{
			// The owner can refuse the click by returning false, which leaves the cursor
			// unchanged. With no callback the cursor always turns on.
			if(m_ClickSubChara(m_No, gameObject) == false)
			{
				return;
			}
		}
		SetCursor(true);
	}

	/// <summary>
	/// 詳細ボタン押下.
	/// </summary>
	public void OnClickDetail()
	{
		if(m_DetailWindow == null)
		{
			GameObject obj;
			obj = CommonUtil.SearchGroupChild("Panel_detail_automaton", CommonSys.GetSystem().GetUIActorTransform(), 0);
			if(obj == null)
			{
				obj = CommonUtil.InstantiatePrefub("Prefabs/common/Panel_detail_automaton", "Panel_detail_automaton", CommonSys.GetSystem().GetUIActorTransform());
			}
			m_DetailWindow = obj.GetComponent<PainCharacterDetailWindow>();
		}
		else
		{
			m_DetailWindow.gameObject.SetActive(true);
		}
		m_DetailWindow.SetData(m_UnitData, OnClickDetailOK);
		m_DetailWindow.Open();
	}

	/// <summary>
	/// 詳細OKボタン押下.
	/// </summary>
	/// <param name="unit">表示していたユニットデータ.</param>
	/// <returns>結果.</returns>
	public bool OnClickDetailOK(painUnitData unit)
	{
		//フレームスイッチ.
		if(m_Icon != null)
		{
			// The icon is rebuilt from the slot's data, so a favourite change made in the detail
			// panel shows in the frame.
			m_Icon.SetData(new painIconData(m_UnitData));
		}

		//外側で呼ばれたデリゲートにお気に入りの状態を返す.
		if(m_ClickDetailOK != null)
		{
			// The integer favourite value stored on the data goes back to the owner unchanged.
			m_ClickDetailOK(m_UnitData.favoriteEnable);
		}
		return true;
	}

	/// <summary>
	/// 外側から呼ばれるお気に入りフレーム変更処理.
	/// </summary>
	/// <param name="favoriteEnable">お気に入りチェック時 == false.</param>
	/// <returns>結果.</returns>
	public bool OnClickDetailChange(int favoriteEnable)
    {
		if (m_UnitData != null) 
        {
			// Writes the value onto the data object this slot holds and switches only the
			// favourite frame. Cost and labels are not redrawn.
			m_UnitData.favoriteEnable = favoriteEnable;

			//フレームスイッチ.
			if(m_Icon != null)
			{
				m_Icon.SwitchFavorite(m_UnitData.IsFavorite);
			}
        }
		return true;
    }
}
