using UnityEngine;
using Xunit;

// The game started as the player starts it: the scene, CHK_GSYS, GSYS, then frames.
[Collection("persistent data")]
public class StartTests
{
	internal static string fresh_folder()
	{
		return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "start-" + System.Guid.NewGuid().ToString("N"));
	}

	// The game loaded on save folder dir holding "eula" = "1.0" (consent given, as GSYS.eulaCheck
	// reads it), in the language given.
	internal static void load_consented(string dir, SystemLanguage language = SystemLanguage.English)
	{
		System.IO.Directory.CreateDirectory(dir);
		System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "eula"), "1.0");
		Application.systemLanguage = language;
		GameScene.Load(dir);
	}

	// A non-public method of the game's gameSystem component, called on it.
	internal static object call(string method, params object[] args)
	{
		return typeof(gameSystem).GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Glb.Wk.game_system, args);
	}

	[Fact]
	public void first_launch_in_english_stores_language_and_system_save_and_reaches_the_title()
	{
		string dir = fresh_folder();
		Application.systemLanguage = SystemLanguage.English;
		GameScene.Load(dir);
		Assert.Empty(GameScene.Run(200));
		Assert.Equal(7, GameScene.App.gamPha);
		Assert.Equal(1, CHK_GSYS.getLanguage());
		Assert.False(gameSystem.japan);
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dir, "savedata0")));
		Assert.Equal(1, GameScene.App.sys_save[0]);
	}

	// The first launch seeds the game's generator (state 1), which the field's (state 0, the
	// encounter gauge) and each battle's start from.
	[Fact]
	public void first_launch_seeds_the_games_and_the_fields_generators()
	{
		GameScene.Load(fresh_folder());
		Assert.Empty(GameScene.Run(200));
		gameSystem.GameLib app = GameScene.App;
		Assert.NotEqual(0, app.srnd_x[1] | app.srnd_y[1] | app.srnd_z[1] | app.srnd_w[1]);
		Assert.NotEqual(0, app.srnd_x[0] | app.srnd_y[0] | app.srnd_z[0] | app.srnd_w[0]);
	}

	[Fact]
	public void second_launch_keeps_the_language_and_reads_the_system_save()
	{
		string dir = fresh_folder();
		Application.systemLanguage = SystemLanguage.English;
		GameScene.Load(dir);
		GameScene.Run(200);
		int stamps = GameScene.App.sys_save[193];
		// The second launch's system language no longer counts: the stored choice does.
		Application.systemLanguage = SystemLanguage.Japanese;
		GameScene.Load(dir);
		Assert.Empty(GameScene.Run(200));
		Assert.Equal(7, GameScene.App.gamPha);
		Assert.Equal(1, CHK_GSYS.getLanguage());
		Assert.False(gameSystem.japan);
		// Read back, not made anew: the same day gives no second daily stamp.
		Assert.Equal(stamps, GameScene.App.sys_save[193]);
		Assert.Equal(1, stamps);
	}
}

[Collection("persistent data")]
public class TitleTests
{
	// The title menu after the press-to-start screen: the first decide press switches the game to
	// key control, the second starts.
	static gameSystem.GameLib title_menu()
	{
		Application.systemLanguage = SystemLanguage.English;
		GameScene.Load(StartTests.fresh_folder());
		GameScene.Run(200);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		Assert.Empty(GameScene.Run(30));
		Assert.Equal(-1, GameScene.App.logo_cnt);
		return GameScene.App;
	}

	[Fact]
	public void cursor_moves_over_the_title_menu_with_the_keys()
	{
		gameSystem.GameLib app = title_menu();
		Assert.Contains("no97  no98  no99", GameScene.DrawnText());
		Assert.Equal(0, app.selNum);
		GameScene.Press(KeyCode.DownArrow);
		int below = app.selNum;
		Assert.NotEqual(0, below);
		GameScene.Press(KeyCode.RightArrow);
		Assert.NotEqual(below, app.selNum);
		GameScene.Press(KeyCode.LeftArrow);
		Assert.Equal(below, app.selNum);
		Assert.Equal(7, app.gamPha);
	}

	[Fact]
	public void back_opens_the_quit_dialog_and_back_again_closes_it_leaving_the_cursor()
	{
		gameSystem.GameLib app = title_menu();
		GameScene.Press(KeyCode.DownArrow);
		Assert.Equal(3, app.selNum);
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Contains("End game?", GameScene.DrawnText());
		Assert.Contains("No  Yes", GameScene.DrawnText());
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Equal(0, app.game_end_flg);
		Assert.Contains("no97  no98  no99", GameScene.DrawnText());
		Assert.False(Application.QuitRequested);
		// The title's cursor, shown and acting, is where it was: the options.
		Assert.Equal(3, app.selNum);
		Assert.Empty(GameScene.Press(KeyCode.Return, 20));
		Assert.Equal(19, app.gamPha);
	}

	[Fact]
	public void yes_in_the_quit_dialog_ends_the_game()
	{
		title_menu();
		GameScene.Press(KeyCode.Escape);
		// The cursor starts on "No"; right moves it to "Yes", where the decide key quits.
		GameScene.Press(KeyCode.RightArrow);
		Assert.False(Application.QuitRequested);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.True(Application.QuitRequested);
	}

	[Fact]
	public void taps_start_the_title_and_select_the_button_under_them()
	{
		Application.systemLanguage = SystemLanguage.English;
		GameScene.Load(StartTests.fresh_folder());
		GameScene.Run(200);
		Assert.Empty(GameScene.Tap(480, 300));
		Assert.Equal(-1, GameScene.App.logo_cnt);
		// The middle button of the lower row (Options, no93); a first tap only selects it.
		Assert.Empty(GameScene.Tap(480, 539));
		Assert.Equal(3, GameScene.App.selNum);
		Assert.Equal(7, GameScene.App.gamPha);
	}
}
