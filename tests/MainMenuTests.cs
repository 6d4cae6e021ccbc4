using UnityEngine;
using Xunit;
using static StartTests;

// The main menu on the field: its list and system list, status, items and equipment, as the
// player opens them with the menu key.
[Collection("persistent data")]
public class MainMenuTests
{
	// A new game on the field, its opening read through, with items given first (item, count),
	// then the menu open on its first entry, items (8).
	static gameSystem.GameLib menu(params int[] items)
	{
		gameSystem.GameLib app = FieldTests.field();
		for (int i = 0; i < items.Length; i += 2)
		{
			app.item_chk_cnt = items[i + 1];
			call("item_chk", app, items[i], 1);
		}
		app.item_chk_cnt = 1;
		Assert.Empty(GameScene.Press(KeyCode.Menu));
		Assert.Equal(32, app.mnuFlg);
		Assert.Equal(8, app.selMnu);
		return app;
	}

	static int hp(gameSystem.GameLib app)
	{
		return (int)call("chr_para_get", app, 0, 6);
	}

	static void press(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
		{
			Assert.Empty(GameScene.Press(key));
		}
	}

	[Fact]
	public void menu_key_opens_the_list_whose_system_entry_reaches_the_save_screen_and_back_closes_it()
	{
		gameSystem.GameLib app = menu();
		Assert.Contains("HP 40/40", GameScene.DrawnText());
		// The party panel gives the level as every other screen does: the stored 0-based one + 1.
		Assert.Contains("chr_name0  Lv 1", GameScene.DrawnText());
		press(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.RightArrow);
		Assert.Equal(1, app.selMnu);
		press(KeyCode.Return);
		Assert.Equal(48, app.mnuFlg);
		// The save screen on the system list's first place, then the help screen on its fourth.
		press(KeyCode.Return);
		Assert.Equal(25, app.sys_menu_pha);
		press(KeyCode.Escape, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Return);
		Assert.Contains("help_head0  help_head1", GameScene.DrawnText());
		press(KeyCode.Escape, KeyCode.Escape);
		Assert.Equal(32, app.mnuFlg);
		// Back on the top list, its cursor moves again.
		press(KeyCode.DownArrow);
		Assert.Equal(3, app.selMnu);
		press(KeyCode.Escape);
		Assert.Equal(0, app.mnuFlg);
	}

	[Fact]
	public void leader_change_passes_the_lead_to_the_next_member_and_is_idle_alone()
	{
		gameSystem.GameLib app = menu();
		press(KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(0, app.scr_hensu[1219]);
		press(KeyCode.Escape);
		GameScene.Run(10);
		app.scr_hensu[431] = app.scr_hensu[1212] = 1;
		press(KeyCode.Menu, KeyCode.DownArrow);
		Assert.Equal(1, app.top_change_menu_flg);
		press(KeyCode.Return);
		Assert.Equal(1, app.scr_hensu[1219]);
		Assert.Contains("chr_name1  Lv 1", string.Join("\n", GameScene.DrawnText()));
	}

	[Fact]
	public void status_lists_the_members_skills_with_the_description_of_the_one_under_the_cursor()
	{
		gameSystem.GameLib app = menu();
		press(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.Return);
		Assert.Equal(48, app.mnuFlg);
		Assert.Equal(1, app.have_item_list_max);
		Assert.Equal(0, app.have_item_list[0]);
		Assert.Contains("skill_name0", GameScene.DrawnText());
		Assert.Contains("skill_setumei0", GameScene.DrawnText());
		// Its reaction, shown less 100, at the base: 0.
		Assert.Contains(GameScene.DrawnText(), line => line.Contains("no55020no5503"));
		press(KeyCode.Escape);
		Assert.Equal(32, app.mnuFlg);
	}

	[Fact]
	public void healing_item_raises_hp_and_is_spent_an_item_without_a_menu_use_is_refused()
	{
		gameSystem.GameLib app = menu(0, 2, 1, 1);
		call("sint_set2", app, app.scr_hensu, 555, 1276, 10);
		press(KeyCode.Return);
		Assert.Contains("item_nam0  2  item_nam1  1", GameScene.DrawnText());
		press(KeyCode.Return, KeyCode.Return);
		Assert.Equal(40, hp(app));
		Assert.Equal(1, app.scr_flg[720]);
		// Nobody to heal: the item stays.
		press(KeyCode.Return);
		Assert.Contains("no276", GameScene.DrawnText());
		press(KeyCode.Return, KeyCode.Escape, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return);
		Assert.Contains("no327", GameScene.DrawnText());
		Assert.Equal(1, app.scr_flg[721]);
		Assert.Equal(1, app.scr_flg[720]);
	}

	// The weapons tab names each weapon held by its own number (the owned weapon it is).
	[Fact]
	public void the_item_lists_weapons_tab_names_the_weapons_held()
	{
		gameSystem.GameLib app = menu(91, 1);
		press(KeyCode.Return, KeyCode.UpArrow, KeyCode.RightArrow);
		Assert.Contains(GameScene.DrawnText(), line => line.Contains("item_nam91"));
	}

	// Map 1's damage floor on (1, 3) costs 15 HP on entering; the heal from the menu mends it.
	[Fact]
	public void damage_floor_hurts_the_leader_and_a_healing_item_mends_it()
	{
		gameSystem.GameLib app = menu(0, 1);
		GameScene.Run(30);
		// The first key after the menu closes is taken by its end.
		press(KeyCode.Escape, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow);
		Assert.Equal((60, 180), ((int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx]));
		Assert.Equal(25, hp(app));
		press(KeyCode.Menu, KeyCode.Return, KeyCode.Return, KeyCode.Return);
		Assert.Equal(40, hp(app));
		Assert.Equal(0, app.scr_flg[720]);
	}

	[Fact]
	public void equipping_a_weapon_and_best_gear_change_the_attack_shown()
	{
		gameSystem.GameLib app = menu(95, 1);
		press(KeyCode.UpArrow, KeyCode.Return);
		Assert.Contains("menu_chart1", GameScene.DrawnText());
		// The first visit's help page, then the weapon slot's list: taking the weapon off.
		press(KeyCode.Return, KeyCode.Return, KeyCode.Return);
		Assert.Equal(-1, app.scr_hensu[675]);
		Assert.Contains("ATK 8", GameScene.DrawnText());
		// Best gear (last row), yes, then its answer: the strongest held weapon, 95.
		press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return);
		Assert.Equal(95, app.scr_hensu[675]);
		Assert.Contains("ATK 28", GameScene.DrawnText());
		Assert.Equal(0, app.mnuFlg & 0xA0000);
	}

	[Fact]
	public void fairy_of_the_equipment_list_opens_its_view_whose_button_closes_it()
	{
		gameSystem.GameLib app = menu(260, 1);
		press(KeyCode.UpArrow, KeyCode.Return, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return, KeyCode.RightArrow);
		Assert.Equal(260, app.have_item_list[app.itemIdx]);
		Assert.Empty(GameScene.Tap(53, 570));
		Assert.Contains("otomon_name0", GameScene.DrawnText());
		Assert.Empty(GameScene.Tap(480, 597));
		Assert.Contains("item_nam260", string.Join("\n", GameScene.DrawnText()));
		// After the touches the first key press switches back to key control, the second puts it on.
		press(KeyCode.Return, KeyCode.Return);
		Assert.Equal(260, app.scr_hensu[691]);
	}
}
