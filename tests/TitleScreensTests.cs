/*
 * Drives the title menu through GameScene key presses and checks the game phase (gamPha), sys_save
 * slots, drawn text ids, the save file and the ticket count. title() loads a save folder, runs 200
 * frames and presses Return twice to reach the menu in key control. press() requires every press
 * to return an empty collection. launch_with_server points GSYS.server at a temp folder and raises
 * Binding.NetworkUp for one launch, resetting both afterwards. The static folder field carries a
 * test's save folder from its first launch to a relaunch, which shows what persisted.
 */
using UnityEngine;
using Xunit;

// The title's other screens: licence consent (112/113), help (14/18), options (17/19), the
// controller config (58/59) and the ticket gift of ver.txt (116).
[Collection("persistent data")]
public class TitleScreensTests
{
	/// <summary>
	/// Save folder of the latest title() call; the options test and the ver.txt tests reload it to
	/// check what was kept across a restart.
	/// </summary>
	static string folder;

	// The title menu in key control, on a fresh save folder unless one is given.
	static gameSystem.GameLib title(string dir = null)
	{
		// The language is fixed before loading, so the options test sees opt_dat_str0_1 first, and
		// a single Return changes it to opt_dat_str0_0.
		Application.systemLanguage = SystemLanguage.English;
		folder = dir ?? StartTests.fresh_folder();
		GameScene.Load(folder);
		GameScene.Run(200);
		// After the 200 opening frames these two Returns reach the title menu; phase 7 is where
		// the tests later expect to land back.
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		return GameScene.App;
	}

	static void press(KeyCode key, int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			// A press that returns anything fails the test at that key, so each step of a walk
			// through the menus is checked.
			Assert.Empty(GameScene.Press(key, 20));
		}
	}

	[Fact]
	public void accepting_the_consent_stores_it_and_goes_on_to_new_game()
	{
		gameSystem.GameLib app = title();
		press(KeyCode.Return);
		Assert.Equal(113, app.gamPha);
		Assert.Contains("e_eula_qes_msg_str13", GameScene.DrawnText());
		press(KeyCode.DownArrow);
		// The accepting press is made directly rather than through press(), so whatever it returns
		// is not asserted.
		GameScene.Press(KeyCode.Return, 20);
		Assert.Equal(57, app.gamPha);
		// Consent is kept as 1 in sys_save slot 199 and eulaCheck then reports false; the refusing
		// test sees 0 and true.
		Assert.Equal(1, app.sys_save[199]);
		Assert.Equal(1, app.sys_save[gameSystem.KEY_DIR_SHARP]);
		Assert.False(Glb.Wk.game_system.GSYS.eulaCheck());
		// The last binding call must match this exact analytics text, the version string included.
		Assert.Equal("analytics_send(analytics_send_str60_0, analytics_send_str60_1, Ver.1.0.0g, 1)", Binding.LastCall);
	}

	[Fact]
	public void the_privacy_button_shows_the_terms_and_refusing_returns_to_the_title()
	{
		gameSystem.GameLib app = title();
		press(KeyCode.Return);
		// Up from refuse wraps to the privacy button, which only opens the terms.
		press(KeyCode.UpArrow);
		press(KeyCode.Return);
		Assert.Equal(113, app.gamPha);
		// Opening the terms raises eula_view_cnt to 1 while the phase stays on the consent screen.
		Assert.Equal(1, Glb.Wk.game_system.GSYS.eula_view_cnt);
		press(KeyCode.DownArrow);
		press(KeyCode.Return);
		Assert.Equal(7, app.gamPha);
		Assert.Equal(0, app.sys_save[199]);
		Assert.True(Glb.Wk.game_system.GSYS.eulaCheck());
	}

	[Fact]
	public void help_opens_a_topic_page_and_back_returns_to_the_list_and_the_title()
	{
		gameSystem.GameLib app = title();
		press(KeyCode.DownArrow);
		press(KeyCode.LeftArrow);
		press(KeyCode.Return);
		Assert.Equal(18, app.gamPha);
		Assert.Contains("help_head0  help_head1", GameScene.DrawnText());
		press(KeyCode.RightArrow);
		press(KeyCode.Return);
		Assert.Contains("help1_14", GameScene.DrawnText());
		// Down scrolls the page to its last line.
		press(KeyCode.DownArrow, 2);
		Assert.Contains("help1_15", GameScene.DrawnText());
		press(KeyCode.Escape);
		Assert.Contains("help_head0  help_head1", GameScene.DrawnText());
		press(KeyCode.Escape);
		Assert.Equal(7, app.gamPha);
	}

	[Fact]
	public void help_topics_past_the_fifth_show_their_lines()
	{
		gameSystem.GameLib app = title();
		press(KeyCode.DownArrow);
		press(KeyCode.LeftArrow);
		press(KeyCode.Return);
		// Topic 1, then down twice: topic 5, its two lines under the heading.
		press(KeyCode.RightArrow);
		press(KeyCode.DownArrow, 2);
		Assert.Equal(5, app.help_sub_idx);
		Assert.Contains("help_head_setumei10", GameScene.DrawnText());
	}

	[Fact]
	public void options_are_saved_and_in_force_after_a_restart()
	{
		gameSystem.GameLib app = title();
		press(KeyCode.DownArrow);
		press(KeyCode.Return);
		Assert.Equal(19, app.gamPha);
		Assert.Contains("opt_idx_str0  opt_dat_str0_1", GameScene.DrawnText());
		// Language to Japanese, then the BGM and SE bars (second page's second and third rows) up.
		press(KeyCode.Return);
		Assert.Contains("opt_idx_str0  opt_dat_str0_0", GameScene.DrawnText());
		press(KeyCode.RightArrow);
		press(KeyCode.DownArrow);
		press(KeyCode.RightArrow, 3);
		// sys_save slot 2 holds the BGM level and slot 26 the SE level; each right press raises
		// the bar of the selected row.
		int bgm = app.sys_save[2];
		Assert.True(bgm > 0);
		// Before the restart the first audio source's volume is the BGM level over 100, to three
		// decimal places.
		Assert.Equal(bgm / 100f, Velroren.SndDrv.src[0].volume, 3);
		press(KeyCode.DownArrow);
		press(KeyCode.RightArrow);
		int se = app.sys_save[26];
		// The SE level must differ from the BGM level so the restart checks can tell the two
		// sources apart.
		Assert.True(se > 0 && se != bgm);
		press(KeyCode.Escape);
		Assert.Equal(7, app.gamPha);
		GameScene.Load(folder);
		Assert.Empty(GameScene.Run(200));
		Assert.Equal(bgm, GameScene.App.sys_save[2]);
		// After the restart the volume is 40 * bgm / 50 in integer arithmetic, then divided by
		// 100f: a level of 30 gives 1200 / 50 = 24, then 0.24.
		Assert.Equal(40 * bgm / 50 / 100f, Velroren.SndDrv.src[0].volume, 3);
		Assert.Equal(40 * se / 50 / 100f, Velroren.SndDrv.src[1].volume, 3);
		Assert.True(gameSystem.japan);
	}

	[Fact]
	public void the_key_layout_kept_from_the_title_options_leaves_them_showing_the_version()
	{
		gameSystem.GameLib app = title();
		press(KeyCode.DownArrow);
		press(KeyCode.Return);
		press(KeyCode.RightArrow, 2);
		press(KeyCode.DownArrow);
		// The key layout, its keys moved, kept with Yes.
		press(KeyCode.Return);
		press(KeyCode.LeftArrow);
		press(KeyCode.RightArrow, 3);
		press(KeyCode.Escape);
		// Return after Escape answers Yes to keeping the moved keys; the options must then be back
		// in phase 19 with some drawn line holding "Ver.".
		press(KeyCode.Return);
		Assert.Equal(19, app.gamPha);
		Assert.Contains(GameScene.DrawnText(), line => line.Contains("Ver."));
	}

	[Fact]
	public void the_controller_config_is_reached_from_the_options_and_back_returns_there()
	{
		gameSystem.GameLib app = title();
		press(KeyCode.DownArrow);
		press(KeyCode.Return);
		press(KeyCode.RightArrow, 5);
		press(KeyCode.DownArrow);
		press(KeyCode.Return);
		Assert.Equal(59, app.gamPha);
		Assert.Contains("iCade Setting", GameScene.DrawnText());
		press(KeyCode.RightArrow);
		press(KeyCode.Return);
		// The controller choice is kept as 1 in sys_save slot 101 and, after Escape, in byte 101
		// of savedata0, read back as a signed byte.
		Assert.Equal(1, app.sys_save[101]);
		press(KeyCode.Escape);
		Assert.Equal(19, app.gamPha);
		Assert.Equal(1, (sbyte)System.IO.File.ReadAllBytes(System.IO.Path.Combine(folder, "savedata0"))[101]);
	}

	// A launch whose logo reads ver.txt from a server folder holding text (none: no file).
	static void launch_with_server(string dir, string ver_txt)
	{
		string server = StartTests.fresh_folder();
		System.IO.Directory.CreateDirectory(server);
		// With ver_txt null no ver.txt is written, so the server folder holds no file.
		if (ver_txt != null)
		{
			System.IO.File.WriteAllText(System.IO.Path.Combine(server, "ver.txt"), ver_txt);
		}
		GSYS.server = server;
		Binding.NetworkUp = true;
		try
		{
			title(dir);
		}
		finally
		{
			// Reset in finally so that a failing launch still leaves later tests with no server
			// and the network down.
			GSYS.server = null;
			Binding.NetworkUp = false;
		}
	}

	[Fact]
	public void a_new_ver_txt_event_gives_its_tickets_once_after_consent()
	{
		gameSystem.GameLib app = title();
		press(KeyCode.Return);
		press(KeyCode.DownArrow);
		GameScene.Press(KeyCode.Return, 20);
		// The same save folder relaunches after consent with a ver.txt of EVENT=1 and DATE=3,
		// which must lead to phase 116 and a count of 3 tickets.
		launch_with_server(folder, "[START]\nEVENT=1\nDATE=3\n[END]\n");
		app = GameScene.App;
		Assert.Equal(116, app.gamPha);
		Assert.Equal(3, Glb.Wk.game_system.GetTicket(app));
		Assert.Contains("ptk_text0", GameScene.DrawnText());
		press(KeyCode.Return);
		Assert.Equal(7, app.gamPha);
		// A second launch with the same ver.txt goes straight to phase 7 and the count stays 3, so
		// the gift is given only once.
		launch_with_server(folder, "[START]\nEVENT=1\nDATE=3\n[END]\n");
		Assert.Equal(7, GameScene.App.gamPha);
		Assert.Equal(3, Glb.Wk.game_system.GetTicket(GameScene.App));
	}

	[Fact]
	public void a_missing_ver_txt_is_retried_then_the_title_comes_without_tickets()
	{
		// A null dir gives a fresh save folder and null text gives no ver.txt; the title must
		// still come, with no tickets and sys_save slot 143 at 0.
		launch_with_server(null, null);
		Assert.Equal(7, GameScene.App.gamPha);
		Assert.Equal(0, Glb.Wk.game_system.GetTicket(GameScene.App));
		Assert.Equal(0, GameScene.App.sys_save[143]);
	}
}
