using System.Reflection;
using UnityEngine;
using Xunit;
using static StartTests;

// The paid shop: the title's shop button (phases 80/81, kakin_chk_ctrl on its page 5, the question
// whose first answer goes to the store page), and the shop of menu entry 9 on the field with its
// point items, gacha, point purchase and the trial icon.
[Collection("persistent data")]
public class PaidShopTests
{
	static string folder;

	// The title menu with the cursor moved to the shop button (no94, lower right), then pressed.
	static gameSystem.GameLib shop_from_title()
	{
		Application.systemLanguage = SystemLanguage.English;
		Application.LastOpenedURL = null;
		folder = StartTests.fresh_folder();
		GameScene.Load(folder);
		GameScene.Run(200);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.DownArrow);
		GameScene.Press(KeyCode.RightArrow);
		Assert.Equal(5, GameScene.App.selNum);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		return GameScene.App;
	}

	static sbyte stored_review_flag()
	{
		return (sbyte)System.IO.File.ReadAllBytes(System.IO.Path.Combine(folder, "savedata0"))[gameSystem.KEY_DIR_18];
	}

	[Fact]
	public void the_shop_button_asks_and_back_returns_to_the_title()
	{
		gameSystem.GameLib app = shop_from_title();
		Assert.Equal(81, app.gamPha);
		Assert.Equal(5, app.selGrp);
		Assert.Contains("Yes  No", GameScene.DrawnText());
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Equal(7, app.gamPha);
		Assert.Null(Application.LastOpenedURL);
		Assert.Equal(0, app.sys_save[gameSystem.KEY_DIR_18]);
	}

	[Fact]
	public void yes_opens_the_store_page_and_the_system_save_keeps_it()
	{
		gameSystem.GameLib app = shop_from_title();
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.StartsWith("market://details?id=", Application.LastOpenedURL);
		Assert.Equal(1, stored_review_flag());
		Assert.Equal(7, app.gamPha);
	}

	[Fact]
	public void no_returns_to_the_title_without_the_store_page()
	{
		gameSystem.GameLib app = shop_from_title();
		// Page 5 turns its answer over with the key bits 1 and 8 (up and down here).
		GameScene.Press(KeyCode.DownArrow);
		Assert.Equal(1, app.selAsk);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(7, app.gamPha);
		Assert.Null(Application.LastOpenedURL);
		Assert.Equal(0, stored_review_flag());
	}

	[Fact]
	public void a_cracked_install_has_no_shop_button()
	{
		try
		{
			Binding.CrackCode = 1;
			Application.systemLanguage = SystemLanguage.English;
			GameScene.Load(StartTests.fresh_folder());
			GameScene.Run(200);
			GameScene.Press(KeyCode.Return);
			GameScene.Press(KeyCode.Return);
			Assert.DoesNotContain(GameScene.DrawnText(), row => row.Contains("no94"));
			for (int i = 0; i < 6; i++)
			{
				GameScene.Press(KeyCode.RightArrow);
				GameScene.Press(KeyCode.DownArrow);
				Assert.NotEqual(5, GameScene.App.selNum);
			}
		}
		finally
		{
			Binding.CrackCode = 0;
		}
	}

	static void press(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
		{
			Assert.Empty(GameScene.Press(key));
		}
	}

	static int points()
	{
		return (int)call("kakin_dat_get", GameScene.App);
	}

	static int held(int item)
	{
		return (int)call("get_have_item_num", GameScene.App, item, 0);
	}

	// A new game on the field, its opening read through, given points by the game's own point
	// method; with open, the menu's shop (entry 9) after its first visit's save, on its top menu.
	static gameSystem.GameLib field(int given, bool open = true)
	{
		folder = StartTests.fresh_folder();
		load_consented(folder);
		GameScene.Run(200);
		press(KeyCode.Return, KeyCode.Return, KeyCode.Return, KeyCode.Return);
		gameSystem.GameLib app = GameScene.App;
		Assert.Empty(GameScene.Run(100));
		FieldTests.read_messages(app, 30);
		call("kakin_point_add", app, given, 0);
		if (open)
		{
			press(KeyCode.Menu, KeyCode.RightArrow, KeyCode.Return);
			Assert.Equal(1, app.kakin_shop_flg);
			// The first visit's press opens the save screen, on its question; yes saves, the notice
			// closes back to the shop.
			press(KeyCode.Return);
			Assert.Equal(2, app.kakin_shop_flg);
			press(KeyCode.RightArrow, KeyCode.Return, KeyCode.Return);
			Assert.Equal(1, app.kakin_shop_flg);
			Assert.Equal(0, app.selSys);
		}
		return app;
	}

	[Fact]
	public void menu_shop_opens_after_the_first_visits_save_and_back_closes_it()
	{
		gameSystem.GameLib app = field(0);
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(folder, "savedata2")));
		Assert.Equal(1, app.sys_save[gameSystem.KEY_DIR_ASTER]);
		// The legal notice (group 4) opens in the web view and back leaves it.
		Assert.Empty(GameScene.Tap(480, 505));
		Assert.Empty(GameScene.Tap(480, 505));
		Assert.Equal(4, app.selGrp);
		Assert.Equal(1, app.selSys);
		press(KeyCode.Escape);
		Assert.Equal(0, app.selSys);
		press(KeyCode.Escape);
		Assert.Equal(0, app.kakin_shop_flg);
		Assert.Equal(9, app.selMnu);
		Assert.Equal(32, app.mnuFlg);
	}

	[Fact]
	public void point_items_are_bought_with_the_points_held_and_refused_when_too_few()
	{
		gameSystem.GameLib app = field(25);
		// Item 0 costs 10: the drum counts up to the two that 25 points pay for.
		press(KeyCode.Return, KeyCode.Return, KeyCode.Return, KeyCode.DownArrow);
		Assert.Contains("２  ２０", GameScene.DrawnText());
		press(KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(2, held(0));
		Assert.Equal(5, points());
		// 5 points: the list takes no choice of the item.
		press(KeyCode.Return, KeyCode.Return);
		Assert.Equal(0, app.shop_sel_flg);
		Assert.Equal(2, held(0));
		Assert.Equal(5, points());
	}

	[Fact]
	public void a_balance_its_mirror_does_not_match_buys_nothing()
	{
		gameSystem.GameLib app = field(100);
		press(KeyCode.Return, KeyCode.Return, KeyCode.Return, KeyCode.Return, KeyCode.RightArrow);
		// The stored balance written past the game's point methods.
		call("sint_set", app, app.kakin_hensu, 0, 500 ^ 273);
		press(KeyCode.Return);
		Assert.True(app.shop_cheat_flag);
		Assert.Equal(0, held(0));
		Assert.Equal(500, points());
	}

	[Fact]
	public void gacha_single_pull_takes_its_points_or_a_ticket_and_gives_the_prize()
	{
		gameSystem.GameLib app = field(40);
		// Page 1 of the gacha: one pull for 30 points, after its confirm.
		press(KeyCode.DownArrow, KeyCode.Return, KeyCode.Return, KeyCode.LeftArrow, KeyCode.Return);
		Assert.Equal(10, points());
		int prize = app.renzoku_wep_idx_save[0];
		Assert.InRange(prize, 260, 263);
		Assert.Equal(1, held(prize));
		GameScene.Run(60);
		Assert.Contains("no609", GameScene.DrawnText());
		press(KeyCode.Return, KeyCode.Return);
		Assert.Equal(0, app.selItm);
		// 10 points are too few for another.
		press(KeyCode.Return);
		Assert.Contains("no636", GameScene.DrawnText());
		Assert.Equal(10, points());
		press(KeyCode.Return);
		// Page 2 pulls with the ticket item, which is refused without one.
		press(KeyCode.RightArrow);
		GameScene.Run(20);
		press(KeyCode.Return);
		Assert.Contains("no642", GameScene.DrawnText());
		press(KeyCode.Return);
		app.item_chk_cnt = 2;
		call("item_chk", app, 367, 1);
		press(KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(1, held(367));
		Assert.Equal(10, points());
	}

	[Fact]
	public void the_gacha_turns_its_first_page_on_a_visit_without_the_first_visits_save()
	{
		gameSystem.GameLib app = field(0, false);
		app.sys_save[gameSystem.KEY_DIR_ASTER] = 1;
		press(KeyCode.Menu, KeyCode.RightArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return, KeyCode.RightArrow);
		GameScene.Run(20);
		Assert.Equal(1, app.itemIdxSta);
	}

	[Fact]
	public void gacha_eleven_pull_takes_its_points_and_gives_every_prize()
	{
		gameSystem.GameLib app = field(400);
		press(KeyCode.DownArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return, KeyCode.LeftArrow, KeyCode.Return);
		Assert.Equal(100, points());
		Assert.Equal(11, held(260) + held(261) + held(262) + held(263));
		Assert.Equal(1, app.gatya_renzoku_flg);
		// The animation turns the prizes over, then removes itself and the result shows.
		Assert.Empty(GameScene.Run(200));
		Assert.Contains("no609", GameScene.DrawnText());
		press(KeyCode.Return, KeyCode.Return);
		// 100 points are too few for another eleven.
		press(KeyCode.Return);
		Assert.Contains("no646", GameScene.DrawnText());
		Assert.Equal(100, points());
	}

	[Fact]
	public void buying_points_is_cancelled_by_the_store_and_thanks_only_after_a_purchase()
	{
		try
		{
			// Bought: the store's answer at start-up; the scripts' paid-member check (12) says so.
			Binding.ItemBought = true;
			gameSystem.GameLib app = field(0);
			Assert.Equal(1, (int)call("hensu_chk_data_get", app, 12, 0));
			press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
			Assert.Equal(2, app.selGrp);
			Assert.Contains("No  Yes", GameScene.DrawnText());
			press(KeyCode.RightArrow, KeyCode.Return);
			Assert.Contains("priritec_point_buy(0, 0)", Binding.Sent);
			// The first purchase check gives the bought story's 800 points, once (sys_save[158]).
			Assert.Equal(800, points());
			Assert.Equal(1, app.sys_save[158]);
			GameScene.Run(200);
			Assert.Equal(0, app.selSys);
			Assert.Equal("", typeof(gameSystem).GetField("codeThanksDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Glb.Wk.game_system));
			// A cancelled purchase gives nothing.
			press(KeyCode.Return, KeyCode.RightArrow);
			Assert.Equal("priritec_point_buy(0, 0)", Binding.LastCall);
			Assert.Equal(800, points());
			Assert.Equal("", typeof(gameSystem).GetField("codeThanksDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Glb.Wk.game_system));
			// The test's own purchase of 500 points.
			Binding.PointsOnBuy = 500;
			press(KeyCode.Return, KeyCode.RightArrow);
			Assert.Empty(GameScene.Run(3));
			Assert.Equal(1300, points());
			Assert.Equal("ThanksDialog", typeof(gameSystem).GetField("codeThanksDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Glb.Wk.game_system));
		}
		finally
		{
			Binding.PointsOnBuy = 0;
			Binding.ItemBought = false;
		}
	}

	[Fact]
	public void trial_icon_opens_the_shops_point_page_after_a_save_and_ownership_stays_unpaid()
	{
		// A trial: the store answers the story unbought; the scripts' paid-member check (12) says so.
		gameSystem.GameLib app = field(0, false);
		Assert.Equal(0, (int)call("hensu_chk_data_get", app, 12, 0));
		Assert.Empty(GameScene.Tap(900, 60));
		Assert.Equal(2, app.kakin_shop_flg);
		// The first key after a touch only switches to the keys.
		press(KeyCode.Return, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return);
		Assert.Equal(1, app.kakin_shop_flg);
		Assert.Equal(2, app.selGrp);
		Assert.Equal(1, app.selSys);
		press(KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal("priritec_point_buy(0, 1)", Binding.LastCall);
		GameScene.Run(10);
		Assert.Equal(0, (int)call("hensu_chk_data_get", app, 12, 0));
		Assert.Equal(0, app.sys_save[158]);
		Assert.Equal(0, points());
	}
}
