/*
 * Drives the Automaton scene through taps and clicks on named objects, lets frames run with
 * GameRun.RunUntil, and then checks on-screen labels and the request bodies recorded by
 * GameRun.Server. Each fact first reaches the scene through ToAutomaton with its own named run,
 * and later steps assume that entry has succeeded. Tap and Click assert that their target was hit
 * and then let 0.3 seconds of frames pass, so the next step sees the window or request that the
 * action produced. SortBy runs before list positions are used, so that an entry such as
 * List_box_stock_02 maps to a known unit. The theory at the end checks painUnitData's sort on its
 * own after a fresh boot.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The Automaton scene's jobs, each from the start through the global menu's customize entry, as its run goes.</summary>
public class AutomatonTests
{
	// A transfer code carries the run's player over to Mypage, whose global menu opens the Automaton scene.
	static void ToAutomaton(string run)
	{
		GameRun.CarriedOver(run);
		// Waits until an object named banner_half_right exists, so the menu tap below happens on a
		// loaded Mypage.
		GameRun.Until("banner_half_right");
		GameStart.Tap("UIGlobalMenu", "OnClickCustomize");
		// The scene counts as open only when the current system is a PainMainAutomaton whose
		// window title shows the automaton title sprite; the ?. keeps the check false, not
		// throwing, while another system is still current.
		Assert.True(GameRun.RunUntil(() => (CommonSys.GetSystem() as PainMainAutomaton)?.m_AutomatonWindow.m_uiTitle.spriteName == "ui_automaton_tlbar_txt"));
		// Confirms the scene asked for its data on entry.
		Assert.Contains("automaton/Init", GameRun.Server.Requests);
	}

	/// <summary>
	/// The condition is never met, so this only runs frames for the given time; the result is
	/// ignored.
	/// </summary>
	static void Frames(double seconds) { GameRun.RunUntil(() => false, seconds); }

	/// <summary>
	/// Tap sends the named message to the object at the path, whereas Click below clicks it.
	/// </summary>
	static void Tap(string path, string message) { Assert.True(GameStart.Tap(path, message)); Frames(0.3); }

	static void Click(string path) { Assert.True(GameStart.Click(path)); Frames(0.3); }

	static string[] Names(string list)
	{
		// Reads names in the window's data order; after SortBy this matches the rows, since row 02
		// opens the second name's detail in the first fact.
		return GameObject.Find(list).GetComponent<PainStockListWindow>().GetUnitDataList().Select(u => u.name).ToArray();
	}

	static string Dialog()
	{
		// Returns null when no common dialogue is open, so callers can compare against a text or
		// keep waiting for one.
		GameObject window = GameObject.Find("Panel_cmn_dialogue");
		return window == null ? null : window.GetComponent<CommonWindow>().m_uiText.text;
	}

	static void SortBy(string list, string key)
	{
		// Picks the key and ascending order before OK, because every list check below expects
		// ascending order.
		Tap(list, "OnClickSort");
		Click("Panel_sort_type/objButton_" + key);
		Click("Panel_sort_type/objButton_ascending");
		Tap("Panel_sort_type", "OnClickOK");
	}

	[Fact]
	public void LockerListsTheUnitsSortedAndOpensAUnitsDetail()
	{
		ToAutomaton("automaton-units");
		Tap("Panel_automaton_top", "OnClickLocker");
		Assert.True(GameRun.RunUntil(() => GameObject.Find("Panel_locker/objScrollList/Grid/List_box_stock_05") != null));
		SortBy("Panel_locker", "level");
		// With ascending level, Gamma is second, and it is the unit whose detail row 02 opens
		// next.
		Assert.Equal(new[] { "Ring", "Gamma", "Delta", "Alpha", "Beta" }, Names("Panel_locker"));
		Tap("Panel_locker/objScrollList/Grid/List_box_stock_02", "OnClickDetail");
		PainCharacterDetailWindow detail = GameRun.Until("Panel_detail_automaton").GetComponent<PainCharacterDetailWindow>();
		Assert.Equal("Gamma", detail.m_uiName.text);
		Assert.Equal("2", detail.m_uiCost.text);
	}

	[Fact]
	public void FavouriteSetAndClearedFromAUnitsDetail()
	{
		ToAutomaton("automaton-favorite");
		Tap("Panel_automaton_top", "OnClickLocker");
		GameRun.Until("Panel_locker/objScrollList/Grid/List_box_stock_05");
		// Sorted by acquisition order, row 04 is the unit with ID 104 and row 03 the unit with ID
		// 103, as the request bodies below show.
		SortBy("Panel_locker", "get");
		Tap("Panel_locker/objScrollList/Grid/List_box_stock_04", "OnClickDetail");
		Click("Panel_detail_automaton/Button_favorite");
		Click("Panel_detail_automaton/Button_close");
		// The test waits for the favourite request only after closing the detail window.
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("automaton/Favorite")));
		// Each change is listed with its ID; flag 1 marks a favourite as set.
		Assert.Equal("{\"favoriteChangeList\":[{\"ID\":104,\"flag\":1}]}", GameRun.Server.LastBody["automaton/Favorite"]);
		Tap("Panel_locker/objScrollList/Grid/List_box_stock_03", "OnClickDetail");
		Click("Panel_detail_automaton/Button_favorite_remove");
		Click("Panel_detail_automaton/Button_close");
		// Flag 0 clears it; this body is the newest one recorded for the endpoint.
		Assert.True(GameRun.RunUntil(() => GameRun.Server.LastBody["automaton/Favorite"].Contains("\"ID\":103,\"flag\":0")));
		painUnitData[] units = GameObject.Find("Panel_locker").GetComponent<PainStockListWindow>().GetUnitDataList();
		// Only the fourth unit, which was set and never cleared, stays a favourite.
		Assert.Equal(new[] { 0, 0, 0, 1, 0 }, units.Select(u => u.favoriteEnable).ToArray());
	}

	[Fact]
	public void SaleRefusesAFavouriteAndWarnsOfARareUnitThenSellsThePickedOne()
	{
		ToAutomaton("automaton-sell");
		Tap("Panel_automaton_top", "OnClickSell");
		GameRun.Until("Panel_sell/objScrollList/Grid/List_box_stock_03");
		SortBy("Panel_sell", "get");
		// the units in a formation (Alpha, Beta) are not listed, and a favourite (Gamma) has no check box
		Assert.Equal(new[] { "Gamma", "Delta", "Ring" }, Names("Panel_sell"));
		// Gamma is first and has no Checkbox child, so Find returns null.
		Assert.Null(GameObject.Find("Panel_sell/objScrollList/Grid/List_box_stock_01/Checkbox"));
		// Checking Delta and pressing OK brings up warning 130900; declining it sends nothing.
		Click("Panel_sell/objScrollList/Grid/List_box_stock_02/Checkbox");
		Tap("Panel_sell", "OnClickOK");
		Assert.Equal(PainSys.GetText("Automaton", 130900), Dialog());
		Click("Panel_cmn_dialogue/objWindow/Button_type2/objButton_no");
		// Delta is unchecked again so that only Ring is picked for the sale.
		Click("Panel_sell/objScrollList/Grid/List_box_stock_02/Checkbox");
		Assert.False(GameRun.Sent("automaton/Sell"));
		Click("Panel_sell/objScrollList/Grid/List_box_stock_03/Checkbox");
		// Ring alone fills the total with a price of 10.
		Assert.Equal("10", GameObject.Find("Panel_sell").GetComponent<PainSellWindow>().m_TotalEther.text);
		Tap("Panel_sell", "OnClickOK");
		// the check window asks with the price, and lists the item picked
		Assert.StartsWith("10", GameObject.Find("Panel_check/objWindow/objLabel_message").GetComponent<UILabel>().text);
		Assert.Equal("Ring", GameObject.Find("Panel_check/objScrollList/Grid/List_box_check_01/objCheckItem/objLabel_name").GetComponent<UILabel>().text);
		Click("Panel_check/objWindow/Button_type2/objButton_yes");
		Assert.True(GameRun.RunUntil(() => Dialog() == PainSys.GetText("Automaton", 130920)));
		// Ring's ID 201 opens the list of sold IDs.
		Assert.StartsWith("{\"IDs\":[201]", GameRun.Server.LastBody["automaton/Sell"]);
		// the list read again leaves out the units in a formation, as when it opened
		Assert.Equal(new[] { "Gamma", "Delta" }, Names("Panel_sell"));
	}

	[Fact]
	public void FusionRefusedWithoutBaseMaterialOrEtherThenSentAndItsResultShown()
	{
		ToAutomaton("automaton-mix");
		Tap("Panel_automaton_top", "OnClickMix");
		GameRun.Until("Panel_composition");
		Tap("Panel_composition", "OnClickMix");
		// Mixing with no base chosen gives message 130630.
		Assert.Equal(PainSys.GetText("Automaton", 130630), Dialog());
		Click("Panel_cmn_dialogue/objWindow/Button_type1/objButton");
		Tap("Panel_composition/objButton_base", "OnClickItemSlot");
		SortBy("Panel_composition_stocklist_base", "get");
		Click("Panel_composition_stocklist_base/objScrollList/Grid/List_box_stock_check_02_01/Checkbox");
		Tap("Panel_composition_stocklist_base", "OnClickOK");
		Tap("Panel_composition", "OnClickMix");
		// With a base but no material, the message is 130650.
		Assert.Equal(PainSys.GetText("Automaton", 130650), Dialog());
		Click("Panel_cmn_dialogue/objWindow/Button_type1/objButton");
		Tap("Panel_composition/objmaterialslot_1", "OnClickItemSlot");
		Click("Panel_composition_stocklist/objScrollList/Grid/List_box_stock_check_02_03/Checkbox");
		Tap("Panel_composition_stocklist", "OnClickOK");
		// Alpha (rarity 3, level 10) with one material needs 825 ether; 500 are held
		Assert.Equal("825", GameObject.Find("Panel_composition/objLabel_etherguess").GetComponent<UILabel>().text);
		Tap("Panel_composition", "OnClickMix");
		// The ether is short, so message 130660 shows and no mix request goes out.
		Assert.Equal(PainSys.GetText("Automaton", 130660), Dialog());
		Click("Panel_cmn_dialogue/objWindow/Button_type1/objButton");
		Tap("Panel_composition/objButton_base", "OnClickItemSlot");
		// Row 03 becomes the base instead, which lowers the estimate from 825 to 150, within the
		// 500 held.
		Click("Panel_composition_stocklist_base/objScrollList/Grid/List_box_stock_check_02_03/Checkbox");
		Tap("Panel_composition_stocklist_base", "OnClickOK");
		Assert.Equal("150", GameObject.Find("Panel_composition/objLabel_etherguess").GetComponent<UILabel>().text);
		Assert.False(GameRun.Sent("automaton/Mix"));
		Tap("Panel_composition", "OnClickMix");
		// Confirming sends automaton/Mix with target 103 and material 201.
		Click("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes");
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("automaton/Mix")));
		Assert.StartsWith("{\"targetID\":103,\"materialIDs\":[201]", GameRun.Server.LastBody["automaton/Mix"]);
		PainMixResultWindow result = GameRun.Until("Panel_result").GetComponent<PainMixResultWindow>();
		Assert.Equal("Gamma", result.m_uiName.text);
		// The result labels are filled over frames, so HP is waited for before attack is read.
		Assert.True(GameRun.RunUntil(() => result.m_uiHpNot.text == "210"));
		Assert.Equal("22", result.m_uiAttackNot.text);
		// the support skill went from level 1 to 2: its level-up notice is shown once
		Frames(0.5);
		Assert.Equal("2", result.m_uiSubSkillLevelNotAft.text);
		// Exactly one Panel_skillup sits beside the result window, so the notice is not repeated.
		Assert.Single(result.transform.parent.Cast<Transform>(), t => t.name == "Panel_skillup");
	}

	[Fact]
	public void FullLockerExtendedWithAStone()
	{
		ToAutomaton("automaton-locker");
		Tap("Panel_automaton_top", "OnClickLocker");
		GameRun.Until("Panel_locker/objScrollList/Grid/List_box_stock_05");
		// Five present out of a maximum of five means the locker is full before it is extended.
		Assert.Equal("5", GameObject.Find("Panel_locker/objLabel_present").GetComponent<UILabel>().text);
		Assert.Equal("5", GameObject.Find("Panel_locker/objLabel_max").GetComponent<UILabel>().text);
		Tap("Panel_locker", "OnClickLockerExpand");
		Assert.StartsWith("Use 1 Stone to extend the locker?", Dialog());
		Click("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes");
		Assert.True(GameRun.RunUntil(() => Dialog() == "The locker was extended from 5 to 10."));
		// The request names the locker_1 shop entry; afterwards the locker expand item count reads
		// 2.
		Assert.Equal("{\"shopKey\":\"locker_1\",\"manastones\":3,\"productId\":0}", GameRun.Server.LastBody["shop/ExtendLockerNum"]);
		Assert.Equal("10", GameObject.Find("Panel_locker/objLabel_max").GetComponent<UILabel>().text);
		Assert.Equal(2, (CommonSys.GetSystem() as PainMainAutomaton).GetAutomatonData().lockerExpandItem.num);
	}

	[Fact]
	public void FormationSetRemovedResetAndTheMainOneChosen()
	{
		ToAutomaton("automaton-formation");
		Tap("Panel_automaton_top", "OnClickFormation");
		// The cost label is kept as a reference, so later waits see it change.
		UILabel cost = GameRun.Until("Panel_frm/objLabel_unitcost_present").GetComponent<UILabel>();
		Assert.Equal("5", cost.text);
		Tap("Panel_frm/objSlot_automaton_1", "OnClickSubChara");
		// Waits for the first row of the chooser and taps it by its name.
		Tap(GameRun.Until("Panel_choice_right_automaton/objScrollList/Grid/List_box_right_automaton_01").name, "OnClickSubChara");
		Tap("Panel_choice_right_automaton", "OnClickOK");
		// Adding unit 103 to slot 2 raises the total cost from 5 to 7.
		Assert.True(GameRun.RunUntil(() => cost.text == "7"));
		Assert.StartsWith("{\"formationIndex\":1,\"slotNo\":2,\"unitID\":103", GameRun.Server.LastBody["automaton/SetFormation"]);
		// the same slot opened again: its unit is taken out
		Tap("Panel_frm/objSlot_automaton_1", "OnClickSubChara");
		GameRun.Until("Panel_choice_right_automaton");
		Tap("Panel_choice_right_automaton", "OnClickOK");
		// OK with the slot's unit taken out sends the same formation, slot and unit to
		// RemoveFormation, and the cost drops back to 5.
		Assert.True(GameRun.RunUntil(() => cost.text == "5"));
		Assert.StartsWith("{\"formationIndex\":1,\"slotNo\":2,\"unitID\":103", GameRun.Server.LastBody["automaton/RemoveFormation"]);
		Tap("Panel_frm", "OnClickReset");
		Click("Panel_cmn_dialogue/objWindow/Button_type2/objButton_yes");
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("automaton/ResetFormation")));
		Assert.StartsWith("{\"formationIndex\":1,", GameRun.Server.LastBody["automaton/ResetFormation"]);
		Tap("Panel_frm", "OnClickNext");
		// Next shows formation 2 with Beta as leader, but MainSelect is not sent at that point.
		Assert.True(GameRun.RunUntil(() => GameObject.Find("Panel_frm/objLabel_leadername").GetComponent<UILabel>().text == "Beta"));
		Assert.False(GameRun.Sent("automaton/MainSelect"));
		GameStart.Tap("UIGlobalMenu", "OnClickMypage");
		// Leaving for Mypage is what sends MainSelect, carrying formationIndex 2.
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("automaton/MainSelect")));
		Assert.StartsWith("{\"formationIndex\":2,", GameRun.Server.LastBody["automaton/MainSelect"]);
		// Ends the test back on a loaded Mypage.
		GameRun.Until("banner_half_right");
	}

	[Fact]
	public void EquipmentSetAndRemoved()
	{
		ToAutomaton("automaton-equip");
		Tap("Panel_automaton_top", "OnClickCustom");
		// 500 is the total HP before any item is set.
		UILabel hp = GameRun.Until("Panel_cstm/objLabel_total_hp").GetComponent<UILabel>();
		Assert.Equal("500", hp.text);
		Tap("Panel_cstm/objSlot_item_1", "OnClickItemSlot");
		GameRun.Until("Panel_choice_right_item/objScrollList/Grid/List_box_right_item_02");
		Tap("Panel_choice_right_item/objScrollList/Grid/List_box_right_item_01", "OnClickItemSlot");
		// The item chooser lists Chain and then Ring.
		Assert.Equal(new[] { "Chain", "Ring" }, GameObject.Find("Panel_choice_right_item").GetComponent<PainItemSelectWindow>().GetUnitDataList().Select(u => u.name).ToArray());
		Tap("Panel_choice_right_item", "OnClickOK");
		// Setting item 202 in slot 1 of unit 101 adds 50 HP, and the parts cost reads 2.
		Assert.True(GameRun.RunUntil(() => hp.text == "550"));
		Assert.StartsWith("{\"unitID\":101,\"itemID\":202,\"slotNo\":1", GameRun.Server.LastBody["automaton/SetItem"]);
		Assert.Equal("2", GameObject.Find("Panel_cstm/objLabel_parts_cost_num").GetComponent<UILabel>().text);
		// the filled slot tapped again: its item is taken out
		Tap("Panel_cstm/objSlot_item_1", "OnClickItemSlot");
		Assert.True(GameRun.RunUntil(() => hp.text == "500"));
		Assert.StartsWith("{\"unitID\":202", GameRun.Server.LastBody["automaton/RemoveItem"]);
	}

	[Fact]
	public void VisualPartsListedAndSet()
	{
		ToAutomaton("automaton-visual");
		Tap("Panel_automaton_top", "OnClickFormation");
		Tap(GameRun.Until("Panel_frm").name, "OnClickVisual");
		GameRun.Until("Panel_choice_left_item/objScrollList/Grid/List_box_left_item_02");
		// Opening the visual picker fetches its list from the server.
		Assert.True(GameRun.Sent("automaton/VisualPartsList"));
		Assert.Equal(new[] { "Bear suit", "Cat ears" }, GameObject.Find("Panel_choice_left_item").GetComponent<PainItemSelectWindow>().GetUnitDataList().Select(u => u.name).ToArray());
		Tap("Panel_choice_left_item/objScrollList/Grid/List_box_left_item_01", "OnClickItemSlot");
		Tap("Panel_choice_left_item", "OnClickOK");
		Assert.True(GameRun.RunUntil(() => GameRun.Sent("automaton/SetVisualParts")));
		Assert.StartsWith("{\"formationIndex\":1,\"itemID\":301", GameRun.Server.LastBody["automaton/SetVisualParts"]);
		PainMainAutomaton automaton = CommonSys.GetSystem() as PainMainAutomaton;
		// Item 301 is stored as visual part vp_bear on the first formation and shows up as the
		// first character's model name.
		Assert.Equal("vp_bear", automaton.GetAutomatonData().formationDatas[0].visualPartID);
		Assert.Equal("vp_bear", automaton.m_Characters[0].m_Model.name);
	}

	// The sort that every list of the scene rests on (PainSortWindow's keys, ascending and descending); a unit-only
	// sort puts the items last.
	[Theory]
	[InlineData(PainSys.SORT_1.LEVEL, "C D A B")]
	[InlineData(PainSys.SORT_1.RARITY, "C B A D")]
	[InlineData(PainSys.SORT_1.COST, "D C B A")]
	[InlineData(PainSys.SORT_1.GET, "A B C D")]
	[InlineData(PainSys.SORT_1.TYPE, "A B D C")]
	[InlineData(PainSys.SORT_1.ATTRIBUTE, "B A C D")]
	public void UnitsSortByEachKey(PainSys.SORT_1 key, string ascending)
	{
		// a start first, as every test has: the sort keys it saves are the game's statics, put back by the next start
		GameRun.Boot();
		// No key ties among these four units, so each key gives a single order; levels 5, 8, 10
		// and 20, for example, give C D A B.
		painUnitData[] units = {
			new painUnitData { name = "A", level = 10, rarity = 3, cost = 5, getNo = 1, type = 1, attribute = 2 },
			new painUnitData { name = "B", level = 20, rarity = 2, cost = 3, getNo = 2, type = 2, attribute = 1 },
			new painUnitData { name = "C", level = 5, rarity = 1, cost = 2, getNo = 3, type = 4, attribute = 3 },
			new painUnitData { name = "D", level = 8, rarity = 4, cost = 1, getNo = 4, type = 3, attribute = 4 },
		};
		// SetSortType stores static sort settings that are read when Array.Sort compares the
		// units; the Boot above starts each case from the game's defaults.
		painUnitData.SetSortType(key, PainSys.SORT_2.UP, PainSys.SORT_3.ALL);
		Array.Sort(units);
		Assert.Equal(ascending, string.Join(" ", units.Select(u => u.name)));
		painUnitData.SetSortType(key, PainSys.SORT_2.DOWN, PainSys.SORT_3.ALL);
		Array.Sort(units);
		// Descending has to be the exact reverse of ascending, which holds only because no values
		// tie.
		Assert.Equal(string.Join(" ", ascending.Split(' ').Reverse()), string.Join(" ", units.Select(u => u.name)));
		units.First(u => u.name == "D").category = (int)PainSys.CATEGORY.ACCESSORY;
		painUnitData.SetSortType(key, PainSys.SORT_2.UP, PainSys.SORT_3.UNIT);
		Array.Sort(units);
		// With D as an accessory and the UNIT filter, D moves last; for COST, D C B A becomes C B
		// A D, and the double-space Replace handles a D that sat in the middle, as in LEVEL.
		Assert.Equal(ascending.Replace("D", "").Replace("  ", " ").Trim() + " D", string.Join(" ", units.Select(u => u.name)));
	}
}
