using UnityEngine;
using Xunit;
using static StartTests;

// The main menu's other entries on the field: weapon upgrade (7), custom (4), tactics (2),
// notebook (5) and history (3), as the player opens them with the menu key.
[Collection("persistent data")]
public class MenuEntriesTests
{
	// A new game on the field, its opening read through, with items given (item, count); then
	// the menu open on items (8).
	static gameSystem.GameLib menu(params int[] items)
	{
		return menu(SystemLanguage.English, items);
	}

	static gameSystem.GameLib menu(SystemLanguage language, params int[] items)
	{
		gameSystem.GameLib app = FieldTests.field(language);
		give(app, items);
		press(KeyCode.Menu);
		Assert.Equal(32, app.mnuFlg);
		return app;
	}

	static void give(gameSystem.GameLib app, params int[] items)
	{
		for (int i = 0; i < items.Length; i += 2)
		{
			app.item_chk_cnt = items[i + 1];
			call("item_chk", app, items[i], 1);
		}
		app.item_chk_cnt = 1;
	}

	static void press(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
		{
			Assert.Empty(GameScene.Press(key));
		}
	}

	static int attack(gameSystem.GameLib app)
	{
		return (int)call("get_stat", app, 0, 2, 0);
	}

	[Fact]
	public void upgrade_spends_the_picked_weapon_for_a_level_of_the_stat_and_is_refused_without_one()
	{
		gameSystem.GameLib app = menu(90, 1, 91, 1);
		int atk = attack(app);
		press(KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.Return);
		Assert.Contains("menu_chart2", GameScene.DrawnText());
		// Past the help, the attack row opens its materials: the two weapons and the button.
		press(KeyCode.Return, KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(2, app.mnuMax);
		Assert.Contains("Lv 0 > 0  " + atk + " > " + atk, GameScene.DrawnText());
		// The button with nothing picked is refused; a weapon picked gives a level.
		press(KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(2, app.mnuMax);
		press(KeyCode.UpArrow, KeyCode.Return);
		Assert.Contains("Lv 0 > 1  " + atk + " > " + (atk + 4), GameScene.DrawnText());
		press(KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(1, app.scr_hensu[3490]);
		Assert.Equal(atk + 4, attack(app));
		Assert.NotEqual(-1, app.scr_hensu[1865]);
		Assert.Equal(-1, app.scr_hensu[1866]);
		Assert.Contains("Lv 1  " + (atk + 4), GameScene.DrawnText());
	}

	// A special weapon bought at map 1's Weapons counter: the key that closes the goodbye talks
	// to the shopkeeper no more, so the menu opens and the weapon is spent on the attack.
	[Fact]
	public void a_bought_weapon_upgrades_once_the_key_that_closed_the_goodbye_is_spent()
	{
		gameSystem.GameLib app = ShopTests.field();
		ShopTests.counter(app, 1, 0);
		press(KeyCode.RightArrow, KeyCode.Return, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return, KeyCode.Escape);
		FieldTests.read_messages(app);
		Assert.Empty(GameScene.Run(30));
		Assert.Equal(0, app.scr_hensu[462]);
		Assert.Equal(-1, app.scr_msg_idx);
		int atk = attack(app);
		press(KeyCode.Menu, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(1, app.mnuMax);
		press(KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(atk + 4, attack(app));
		Assert.Equal(-1, app.scr_hensu[1865]);
	}

	[Fact]
	public void auto_upgrade_asks_only_with_a_weapon_to_spend_and_then_spends_them_all()
	{
		gameSystem.GameLib app = menu();
		press(KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return);
		press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(0, app.selOptSta);
		give(app, 90, 1, 91, 1, 92, 1);
		press(KeyCode.Return);
		Assert.Equal(1, app.selOptSta);
		press(KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(-1, app.scr_hensu[1865]);
		// Three weapons of 10 experience or more: three levels, each on the lowest stat.
		Assert.Equal(new short[] { 1, 1, 1, 0, 0 }, app.scr_hensu[3489..3494]);
	}

	[Fact]
	public void custom_entry_opens_the_materials_of_the_stat_last_chosen_and_back_leaves_it()
	{
		gameSystem.GameLib app = menu(90, 1);
		press(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.Return);
		Assert.Equal(4, app.selMnu);
		Assert.Equal(1, app.mnuMax);
		Assert.Contains("Lv 0 > 0  40 > 40", GameScene.DrawnText());
		press(KeyCode.Escape);
		Assert.Equal(32, app.mnuFlg);
		Assert.Equal(0, app.mnuMax);
	}

	[Fact]
	public void tactics_set_the_whole_partys_choice_and_are_locked_for_the_hero_alone()
	{
		gameSystem.GameLib app = menu();
		press(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.Return);
		Assert.Equal(32, app.mnuFlg);
		press(KeyCode.Escape);
		GameScene.Run(10);
		app.scr_hensu[431] = app.scr_hensu[1212] = 1;
		press(KeyCode.Menu, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.Return);
		Assert.Equal(48, app.mnuFlg);
		press(KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(2, app.scr_hensu[1174]);
		Assert.Equal(2, app.scr_hensu[1175]);
		Assert.Contains("no5265", string.Join(" ", GameScene.DrawnText()));
	}

	[Fact]
	public void notebook_shows_the_story_mission_and_a_sub_quest_pays_only_when_its_items_are_held()
	{
		gameSystem.GameLib app = menu();
		press(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.Return);
		Assert.Contains("quest_name0", GameScene.DrawnText());
		press(KeyCode.Escape);
		// Sub-quest 100 found: its claim refused without item 330, paid with it.
		app.scr_flg[500] = 1;
		// The first key on the list is taken by its opening; up again reaches the tabs.
		press(KeyCode.Return, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow);
		Assert.Contains("quest_name100", GameScene.DrawnText());
		Assert.Equal(1, app.selPos);
		press(KeyCode.Return);
		Assert.Equal(4, app.selSubQuest);
		Assert.Equal(1, app.scr_flg[500]);
		give(app, 330, 1);
		press(KeyCode.Return, KeyCode.Return);
		Assert.Equal(3, app.selSubQuest);
		Assert.Equal(3, app.scr_flg[500]);
		Assert.Equal(0, app.scr_flg[600]);
		Assert.Equal(1, app.scr_flg[720]);
		app.scr_flg[500] = 2;
		Assert.False((bool)call("SubQuestGetItem", app, 0));
	}

	[Fact]
	public void history_entry_shows_the_opening_in_the_message_log_and_back_closes_both()
	{
		gameSystem.GameLib app = menu();
		press(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(1, app.rireki_disp_flg);
		Assert.Contains("chr_name0", GameScene.DrawnText());
		Assert.Contains("This is the first map.", GameScene.DrawnText());
		// Without the script's % commands (the line is "%N000%h001Welcome, traveller.").
		Assert.Contains("Welcome, traveller.", GameScene.DrawnText());
		press(KeyCode.Escape);
		Assert.Equal(0, app.rireki_disp_flg);
		Assert.Equal(32, app.mnuFlg);
	}

	[Fact]
	public void renaming_from_the_status_member_refuses_an_empty_name_and_back_asks_to_store_a_typed_one()
	{
		gameSystem.GameLib app = menu(SystemLanguage.Japanese);
		press(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.Return, KeyCode.UpArrow, KeyCode.Return);
		Assert.Equal(1, TextInput.Mode);
		Assert.Equal("chr_name0", TextInput.InputText);
		TextInput.InputText = "";
		press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(1, TextInput.Mode);
		// The back key warns of the empty name and, again, closes the warning, not the entry.
		press(KeyCode.Escape);
		Assert.Equal(1, app.selUse);
		press(KeyCode.Escape);
		Assert.Equal(0, app.selUse);
		Assert.Equal(1, TextInput.Mode);
		// Seven kana, 21 bytes: the 19 kept end at the last whole one. The back key asks.
		TextInput.InputText = "あいうえおかき";
		press(KeyCode.Escape);
		Assert.Equal(2, TextInput.Mode);
		// The question's second button, under the birthday lists, stores it.
		Assert.Empty(GameScene.Tap(352, 468));
		Assert.Null(TextInput.Object);
		Assert.Equal("あいうえおか", app.ply_name_tbl[0]);
		Assert.Equal(18, app.scr_flg[1272]);
		Assert.Contains("あいうえおか  Lv 1", GameScene.DrawnText());
	}

	[Fact]
	public void the_name_entry_takes_the_select_key_at_its_own_cursor_place()
	{
		gameSystem.GameLib app = menu(SystemLanguage.Japanese);
		press(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.Return, KeyCode.UpArrow, KeyCode.Return);
		TextInput.InputText = "Aki";
		// Select on the text field keeps the entry; on the month list below it opens the list.
		press(KeyCode.Return, KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(1, TextInput.Mode);
		Assert.True(DropDown.GetOpen(0));
		// The list closed, down twice to OK, then the question's right-hand answer stores the name.
		press(KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal("Aki", app.ply_name_tbl[0]);
	}

	[Fact]
	public void monster_book_select_on_a_monster_shows_the_next_one_not_looked_at()
	{
		gameSystem.GameLib app = menu();
		call("mon_zukan_set", app, (short)0, 1);
		call("mon_zukan_set", app, (short)1, 1);
		Assert.Empty(GameScene.Tap(455, 465));
		press(KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(2, app.itemIdx);
		Assert.Contains("monster_name_tbl1  Lv 1  HP 24", GameScene.DrawnText());
		// Back frees the model (a static slot the next game would meet).
		press(KeyCode.Escape);
	}

	[Fact]
	public void monster_book_button_lists_the_monsters_met_in_battle_and_shows_the_one_chosen()
	{
		gameSystem.GameLib app = menu();
		Assert.Empty(GameScene.Tap(455, 465));
		Assert.Equal(48, app.mnuFlg);
		Assert.DoesNotContain("monster_name_tbl0", GameScene.DrawnText());
		press(KeyCode.Escape, KeyCode.Escape);
		app.scr_hensu[478] = 1;
		app.gamPha = 32;
		for (int i = 0; i < 80 && app.gamPha != 13; i++)
		{
			press(KeyCode.Return);
		}
		GameScene.Run(60);
		press(KeyCode.Menu);
		Assert.Empty(GameScene.Tap(455, 465));
		Assert.Equal(new[] { "mon_zukan_head0", "monster_name_tbl0", "monster_name_tbl1" }, GameScene.DrawnText());
		press(KeyCode.DownArrow);
		// The HP at its level, as the battle gave it (30).
		Assert.Contains("monster_name_tbl0  Lv 1  HP 30", GameScene.DrawnText());
		Assert.NotNull(GSYS.cobj_data_obj[8]);
		press(KeyCode.Escape);
		Assert.Equal(32, app.mnuFlg);
		Assert.Null(GSYS.cobj_data_obj[8]);
	}
}
