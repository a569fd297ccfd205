using System.Linq;
using UnityEngine;
using Xunit;

// The gacha, the shop and the item list, each reached from Mypage through the global menu or the menu window.
public class GachaShopTests
{
	// A player carried over to Mypage by a transfer code at the start, on the run's input; then the menu window's
	// entry (or the global menu's).
	static void Open(string run, string entry, bool menuWindow = true)
	{
		GameRun.CarriedOver(run);
		GameRun.Until("ch_unit01");
		if (menuWindow)
		{
			Assert.True(GameStart.Tap("UIGlobalMenu", "OnClickMenu"));
			GameRun.Until("Panel_cmn_menu");
		}
		Assert.True(GameStart.Tap(menuWindow ? "Panel_cmn_menu" : "UIGlobalMenu", entry));
	}

	static string Label(string path) { return GameRun.Until(path).GetComponent<UILabel>().text; }

	// Runs until the common dialog shows the text.
	static void Shows(string text)
	{
		Assert.True(GameRun.RunUntil(() => GameObject.Find("Panel_cmn_dialogue") != null && GameObject.Find("Panel_cmn_dialogue").GetComponent<CommonWindow>().m_uiText.text == text), text);
	}

	static void Click(string path) { GameRun.Until(path); Assert.True(GameStart.Click(path)); }

	static void Yes() { Click("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes"); }

	static void Ok() { Click("Panel_cmn_dialogue/objWindow/Button_type1/objButton"); }

	static string Text(string category, int id, params string[] values) { return CommonUtil.StrFormat(PainSys.GetText(category, id), values); }

	// The stone window, after the age asked was answered by that button.
	static void StoneWindow(string age)
	{
		Assert.True(GameRun.RunUntil(() => Label("Stock_magicstone/objLabel_stock") == "30"));
		Assert.True(GameStart.Tap(GameRun.Until("Button_magicstone").name, "OnClick"));
		Assert.True(GameStart.Tap(GameRun.Until("Panel_agecheck").name, age));
		Yes();
		GameRun.Until("Product_02");
	}

	[Fact]
	public void ShopStonesGoToBillingWithinTheMonthlyCapAndAreRefusedPastIt()
	{
		Open("shop-stone", "OnClickShop");
		Assert.True(GameRun.RunUntil(() => Label("Stock_magicstone/objLabel_stock") == "30"));
		Assert.True(GameStart.Tap("Panel_shop_top", "OnClickManastoneDetail"));
		Shows(Text("Shop", 220190, "120", "35"));
		Ok();
		StoneWindow("On16To19");
		Assert.Equal("60 stones", GameObject.Find("Product_02").GetComponent<PainShopStoneProductPanel>().m_NameLabel.text);
		// 3,000 spent this month: 4,800 more stays within the 16-to-19 cap and goes to billing, which answers unpaid
		Assert.True(GameStart.Tap("Product_02", "OnClick"));
		Shows(Text("Shop", 220130, "60 stones", "4800"));
		Yes();
		Assert.True(GameRun.RunUntil(() => SaveDataAccessor<SDPurchase>.Data.restore.ContainsKey("stone_60")));
		Assert.False(GameRun.Sent("payment/VerifyReceipt"));
		Assert.Equal("30", Label("Stock_magicstone/objLabel_stock"));
		// under 16, the same purchase is past the cap
		Click("Button_Back");
		StoneWindow("OnUnder16");
		Assert.True(GameStart.Tap("Product_02", "OnClick"));
		Shows(Text("Shop", 220170, "3000"));
	}

	// The monthly cap with 3,000 spent: under 16 it is 5,000, from 16 to 19 20,000, from 20 none.
	[Fact]
	public void MonthlyCapDependsOnTheAgeAnswered()
	{
		Open("shop-stone", "OnClickShop");
		foreach (var (age, product, within) in new[] { ("OnUnder16", 0, true), ("OnUnder16", 1, false), ("On16To19", 1, true), ("On16To19", 2, false), ("OnOver20", 2, true) })
		{
			StoneWindow(age);
			Assert.True(GameStart.Tap("Product_0" + (product + 1), "OnClick"));
			shopStoneProduct p = GameObject.Find("Panel_shop_magicstone").GetComponent<PainShopStoneWindow>().m_ProductList[product];
			Shows(within ? Text("Shop", 220130, p.name, p.price.ToString()) : Text("Shop", 220170, "3000"));
			Click("Panel_cmn_dialogue/objWindow/" + (within ? "Button_type2/objButton_no" : "Button_type1/objButton"));
			Click("Button_Back");
		}
	}

	[Fact]
	public void ItemShopBuysTheCountPickedAfterTheConfirmDialog()
	{
		Open("shop-item", "OnClickShop");
		Assert.True(GameRun.RunUntil(() => Label("Stock_magicstone/objLabel_stock") == "30"));
		Assert.True(GameStart.Tap("Button_item", "OnClick"));
		GameRun.Until("Product_02");
		Assert.True(GameStart.Tap("Product_01", "OnClickIncrease"));
		Assert.True(GameStart.Tap("Product_01", "OnClick"));
		Shows(Text("Shop", 220110, "BP potion", "2", "6"));
		Yes();
		Shows(Text("Shop", 220120, "BP potion", "2", "30", "24"));
		Assert.Equal("{\"manastones\":30,\"productId\":11,\"buyNum\":2}", GameRun.Server.LastBody["shop/BuyItem"]);
		Assert.Equal("24", Label("Stock_magicstone/objLabel_stock"));
	}

	[Fact]
	public void ItemListRecoversBpWithAnItemAndReadsTheListAgain()
	{
		Open("item-list", "OnClickItemList");
		Assert.Equal("Locker key", GameRun.Until("Item_02").GetComponent<PainItemListItem>().nameLabel.text);
		Assert.True(GameStart.Tap("Item_01", "OnClickUse"));
		Shows(Text("Itemlist", 190110, "BP potion"));
		Yes();
		Shows(Text("Itemlist", 190120, "BP potion"));
		Assert.Contains("\"itemID\":21", GameRun.Server.LastBody["item/RecoverBP"]);
		int lists = GameRun.Server.Requests.Count(api => api == "item/ItemList");
		Ok();
		Assert.True(GameRun.RunUntil(() => GameRun.Server.Requests.Count(api => api == "item/ItemList") > lists));
	}

	static void Gacha(int page, int row) { Assert.True(GameStart.Tap("Panel_gacha_choice_" + page + "/objScrollList/Grid/List_box_gacha_0" + row, "OnClickGacha")); }

	[Fact]
	public void GachaRefusesWhatThePlayerCannotPayAndDrawsTheUnitsInTurn()
	{
		Open("gacha", "OnClickGacha", false);
		Assert.True(GameRun.RunUntil(() => Label("Stock_friend/objLabel_stock") == "20"));
		// the friend point gacha and the premium one cost more than the player has
		Gacha(3, 1);
		// its one payment: the points the player has, one button
		Assert.Equal("20pt", Label("Panel_normal_dialog/objWindow/objLabel_point"));
		Assert.Null(GameObject.Find("Panel_normal_dialog/objWindow/Button_type2"));
		Click("Panel_normal_dialog/objWindow/objButton_play");
		Shows(Text("Gacha", 170120, "friend points"));
		Ok();
		Gacha(2, 2);
		Click("Panel_normal_dialog/objWindow/objButton_play");
		Shows(Text("Gacha", 170110, "mana stones"));
		Click("Panel_cmn_dialogue/objWindow/Button_type2/objButton_no");
		// the royal one drawn twice: two units revealed one after the other
		Gacha(2, 1);
		Click("Panel_normal_dialog/objWindow/Button_type2/objButton_no");
		Assert.True(GameStart.Tap(GameRun.Until("Gacha_mv_pay").name, "OnClickOK"));
		Assert.True(GameRun.RunUntil(() => GameObject.Find("Panel_result_plural/Button_type1/objLabel") != null));
		Assert.Contains("\"gachaID\":101,\"paymentID\":2,\"playNum\":2,", GameRun.Server.LastBody["gacha/Lot"]);
		Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(i => GameObject.Find("Panel_result_plural/Thumbnail_box_0" + i + "/Thumbicon_no_level") != null));
		Assert.True(GameStart.Tap("Panel_result_plural", "OnClickButton"));
		Assert.True(GameRun.RunUntil(() => GameRun.Server.Requests.Count(api => api == "gacha/Init") == 2 && GameObject.Find("Gacha_mv_pay") == null));
	}
}
