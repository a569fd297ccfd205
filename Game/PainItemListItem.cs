using System;
using UnityEngine;

/// <summary>
/// アイテムリスト
/// </summary>
public class PainItemListItem : WindowBaseUI
{
	/// <summary>
	/// アイテム名ラベル
	/// </summary>
	public UILabel nameLabel;

	/// <summary>
	/// アイテム個数ラベル
	/// </summary>
	public UILabel countLabel;
	
	/// <summary>
	/// アイテム説明ラベル
	/// </summary>
	public UILabel infoLabel;

	/// <summary>
	/// アイテムアイコン
	/// </summary>
	public GameObject icon;
	
	/// <summary>
	/// 使用ボタン
	/// </summary>
	public GameObject button;

	/// <summary>
	/// アイテムデータ
	/// </summary>
	private painItemData itemData;

	/// <summary>
	/// 使用時に呼ばれる関数
	/// </summary>
	private Func<painItemData, bool> useFunc = null;

	/// <summary>
	/// 起動時
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		this.Create();
	}

	/// <summary>
	/// 作成処理
	/// </summary>
	public void Create()
	{
		
	}

	/// <summary>
	/// データセット
	/// </summary>
	/// <param name="data"></param>
	/// <param name="func"></param>
	public void SetData(painItemData data, Func<painItemData, bool> func)
	{
		// A null item leaves the previous item, labels and callback untouched.
		if (data == null) return;

		this.itemData = data;

		if (this.nameLabel != null) this.nameLabel.text = this.itemData.name;
		if (this.countLabel != null) this.countLabel.text = this.itemData.num.ToString();
		if (this.infoLabel != null) this.infoLabel.text = this.itemData.text;
		// The icon path comes from modelID, e.g. modelID 12 gives
		// "Textures/common/cmn_item_icon/12_icon".
		if (this.icon != null) CommonSys.GetSystem().ChangeTexture(this.icon, "Textures/common/cmn_item_icon/" + this.itemData.modelID + "_icon");
		// The use button only shows for items flagged usable.
		if (this.button != null) this.button.SetActive(this.itemData.use);

		// The callback gets whichever item this row was last given.
		this.useFunc = func;
	}

	/// <summary>
	/// 使用ボタン押下
	/// </summary>
	public void OnClickUse()
	{
		//	実行
		if (this.useFunc != null) this.useFunc(this.itemData);
	}
}
