using System;
using UnityEngine;
/// <summary>
/// ストックウィンドウ.
/// </summary>
public class PainStockWindow : WindowBaseUI
{
	/// <summary>
	/// アイコン.
	/// </summary>
	public painThumbiconWindow m_Icon = null;

	/// <summary>
	/// チェックボックス.
	/// </summary>
	public UICheckbox m_Check;

	/// <summary>
	/// ユニットデータ.
	/// </summary>
	private painUnitData m_UnitData = null;

	/// <summary>
	/// No.
	/// </summary>
	private int m_No = -1;

	/// <summary>
	/// 選択コールバック.
	/// </summary>
	private Func<int, bool, UnityEngine.GameObject, bool> m_SelectFunc = null;

	/// <summary>
	/// 詳細コールバック.
	/// </summary>
	private Func<int, Func<bool>, bool> m_DetailFunc = null;

	/// <summary>
	/// チェックボックスオブジェクト.
	/// </summary>
	private GameObject m_CheckBoxObject = null;

	/// <summary>
	/// 合成素材フレーム追加フラグ.
	/// </summary>
	private bool m_CheckBoxFavoriteEnable = false;

	/// <summary>
	/// アイコンタイプテキスト.
	/// </summary>
	private GameObject m_Question = null;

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
		GameObject obj = CommonUtil.SearchLinkObject("Thumbicon", "linkThumbicon", transform);
		m_Icon = obj.GetComponent<painThumbiconWindow>();

		//汎用枠.
		m_CheckBoxObject = CommonUtil.SearchLinkObject("Checkbox", "linkCheckbox", transform);
		if(m_CheckBoxObject != null)
		{
			m_Check = m_CheckBoxObject.GetComponent<UICheckbox>();
			m_Check.eventReceiver = gameObject;
			m_Check.functionName = "OnClickCheck";
		}
		else
		{
			//オートマラベルに差し替える部分.
			m_CheckBoxObject = CommonUtil.SearchLinkObject("Checkbox_02", "linkCheckbox_02", transform);
			if(m_CheckBoxObject != null)
			{
				m_Check = m_CheckBoxObject.GetComponent<UICheckbox>();
				m_Check.eventReceiver = gameObject;
				m_Check.functionName = "OnClickCheck";
			}
		}

		//アイコンタイプテキスト.
		m_Question = CommonUtil.SearchLinkObject("Question", "Question", transform);
		if(m_Question != null)
        {
        	m_Question.SetActive(false);
        }
	}

	/// <summary>
	/// データの設定.
	/// <param name="unitData">ストックデータ.</param>
	/// <param name="no">システムのナンバー.</param>
	/// <param name="selectEnable">チェック状態.</param>
	/// <param name="select">決定ボタンコールバック.</param>
	/// <param name="detail">詳細ボタンコールバック.</param>
	/// <param name="isViewCheckBox">チェックボックスを表示するかどうか.</param>
	/// <param name="isFaboriteCheckBox">合成素材フレーム追加フラグ.</param>
	/// </summary>
	public void SetData(painUnitData unitData, int no, bool selectEnable, Func<int, bool, UnityEngine.GameObject, bool> select, Func<int, Func<bool>, bool> detail, bool isViewCheckBox = true, bool isFaboriteCheckBox = false)
	{
		m_UnitData = unitData;
		m_No = no;
		m_SelectFunc = select;
		m_DetailFunc = detail;
		m_CheckBoxFavoriteEnable = isFaboriteCheckBox;

		//アイコン.
		if(m_Icon != null && unitData != null)
		{
			m_Icon.SetData(new painIconData(unitData));
		}

		if(m_CheckBoxObject != null)
		{
			m_CheckBoxObject.SetActive(isViewCheckBox);
		}

		//チェック状態.
		if(m_Check != null)
		{
			m_Check.isChecked = selectEnable;
		}
	}

	/// <summary>
	/// 選択可否取得.
	/// </summary>
	public bool GetSelectEnable()
	{
		return m_Check.isChecked;
	}

	/// <summary>
	/// チェックボックスのクリック処理.
	/// </summary>
	/// <param name="selectEnable">選択可否 == trueなら選択中.</param>
	public void OnClickCheck(bool selectEnable)
	{
		if(m_SelectFunc != null)
		{
			// A false return from the owner means the pick was refused, so the box is unticked
			// again to match the pick list.
			if(m_SelectFunc(m_No, selectEnable, this.gameObject) == false)
			{
				m_Check.isChecked = false;
			}
		}
	}

	/// <summary>
	/// 詳細ボタン押下.
	/// </summary>
	public void OnClickDetail()
	{
		if(m_DetailFunc != null)
		{
			// UpdateDisplay is handed over so the row can refresh after the detail view closes.
			m_DetailFunc(m_No, UpdateDisplay);
		}
	}

	/// <summary>
	/// 表示更新.
	/// </summary>
	public bool UpdateDisplay()
	{
		if(m_UnitData != null)
		{
			//アイコン.
			if(m_Icon != null)
			{
				m_Icon.SetData(new painIconData(m_UnitData));
			}

			// 常時、お気に入りアイコン表示するときは、チェックマークを入れない.
			if(!m_CheckBoxFavoriteEnable && m_CheckBoxObject != null)
			{
				m_CheckBoxObject.SetActive(!m_UnitData.IsFavorite);
			}
		}
		return true;
	}

	/// <summary>
	/// チェック状態スイッチ.
	/// </summary>
	/// <param name="isChecked">チェックフラグ.</param>
	public void SwitchCheckBox(bool isChecked)
	{
		if(m_Check != null)
		{
			m_Check.isChecked = isChecked;
		}
	}

	/// <summary>
	/// アイコン横に？アイコンを表示するか.
	/// </summary>
	/// <param name="iEnable">テキストを表示しているフラグ.</param>
	public void SetQuestionIcon(bool iEnable)
	{
		//一つもテキストを表示していない場合はnull.
		if(m_Question == null)
		{
			return;
		}

		m_Question.SetActive(iEnable);
	}
}
