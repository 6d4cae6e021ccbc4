using UnityEngine;
using Xunit;

// The jobs that ask the outside (contact, publisher page, news, share, analytics), through the
// Binding and Application stand-ins, from the title as the player reaches it.
[Collection("persistent data")]
public class OutsideTests
{
	static gameSystem.GameLib title_menu()
	{
		Application.systemLanguage = SystemLanguage.English;
		Application.LastOpenedURL = null;
		Binding.Sent.Clear();
		GameScene.Load(StartTests.fresh_folder());
		GameScene.Run(200);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		Assert.Empty(GameScene.Run(30));
		return GameScene.App;
	}

	static object call(string method, params object[] args)
	{
		return typeof(gameSystem).GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Glb.Wk.game_system, args);
	}

	// A save folder whose system save has the licence accepted (analytics on, sys_save 48 and 199)
	// and sharing on (72), or a fresh one.
	static string folder(bool consent)
	{
		string dir = StartTests.fresh_folder();
		System.IO.Directory.CreateDirectory(dir);
		if (consent)
		{
			System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "eula"), "1.0");
			byte[] sys = new byte[356];
			sys[0] = sys[48] = sys[72] = sys[199] = 1;
			System.IO.File.WriteAllBytes(System.IO.Path.Combine(dir, "savedata0"), sys);
		}
		return dir;
	}

	// New game on the first difficulty, into the field, the opening message's wait (which the
	// field's message window does not yet close) taken as over.
	static gameSystem.GameLib field(string dir = null)
	{
		Application.systemLanguage = SystemLanguage.English;
		Application.LastOpenedURL = null;
		GameScene.Load(dir ?? folder(true));
		GameScene.Run(200);
		for (int i = 0; i < 5; i++)
		{
			GameScene.Press(KeyCode.Return);
		}
		Assert.Empty(GameScene.Run(100));
		gameSystem.GameLib app = GameScene.App;
		Assert.Equal(13, app.gamPha);
		app.scr_msg_wait = 0;
		return app;
	}

	// The script of a story milestone sets scr_flg[flg] and 227 and ends.
	static gameSystem.GameLib milestone(int flg)
	{
		gameSystem.GameLib app = field();
		app.scr_flg[flg] = 1;
		app.scr_flg[227] = 1;
		Assert.Empty(GameScene.Run(10));
		return app;
	}

	static int points(gameSystem.GameLib app)
	{
		return ((app.kakin_hensu[1] << 16) | (app.kakin_hensu[0] & 0xffff)) ^ 273;
	}

	[Fact]
	public void contact_button_sends_the_contact_request_and_stays_on_the_title()
	{
		gameSystem.GameLib app = title_menu();
		Assert.Empty(GameScene.Tap(840, 20));
		Assert.Contains("otoiawase_req(AD01340000)", Binding.Sent);
		Assert.Equal(7, app.gamPha);
	}

	[Fact]
	public void publisher_icon_opens_the_publisher_page_and_returns_to_the_title()
	{
		gameSystem.GameLib app = title_menu();
		Assert.Empty(GameScene.Tap(60, 20));
		Assert.Equal("http://social.example/publisher.global", Application.LastOpenedURL);
		Assert.Empty(GameScene.Run(30));
		Assert.Equal(7, app.gamPha);
	}

	[Fact]
	public void the_title_asks_for_the_news_banner_once()
	{
		title_menu();
		Assert.Empty(GameScene.Run(60));
		Assert.Single(Binding.Sent, "news_req(4, 540)");
	}

	// A story milestone (scr_flg 223 with 227) opens the share prompt; sharing gives its 5 points
	// once, and the milestone's prompt does not come back.
	[Fact]
	public void milestone_share_opens_twitter_and_gives_its_points_once()
	{
		gameSystem.GameLib app = milestone(223);
		int before = points(app);
		GameScene.Press(KeyCode.RightArrow);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.StartsWith("https://twitter.com/intent/tweet?text=no1005", Application.LastOpenedURL);
		Assert.Equal(before + 5, points(app));
		Assert.Equal(2, app.scr_flg[223]);
		Assert.Equal(1, System.IO.File.ReadAllBytes(Application.persistentDataPath + "/savedata0")[77]);
		Application.LastOpenedURL = null;
		app.scr_flg[223] = 1;
		app.scr_flg[227] = 1;
		GameScene.Run(10);
		GameScene.Press(KeyCode.Return);
		Assert.Null(Application.LastOpenedURL);
		Assert.Equal(before + 5, points(app));
	}

	[Fact]
	public void cancelling_the_milestone_share_gives_nothing_and_clears_the_milestone()
	{
		gameSystem.GameLib app = milestone(224);
		int before = points(app);
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Null(Application.LastOpenedURL);
		Assert.Equal(0, app.scr_flg[224]);
		Assert.Equal(0, app.sys_save[78]);
		Assert.Equal(before, points(app));
		Assert.Equal(13, app.gamPha);
	}

	// The menu's share button (twitter_req mode 0): a share opens the page, and the first of the
	// day also gives 3 of item 367; a new game the same day gets the page only.
	[Fact]
	public void the_menu_share_gives_its_item_once_a_day()
	{
		string dir = folder(true);
		for (int i = 0; i < 2; i++)
		{
			gameSystem.GameLib app = field(dir);
			call("twitter_req", app, 0);
			GameScene.Run(10);
			Assert.Empty(GameScene.Press(KeyCode.Return));
			Assert.StartsWith("http://line.me/R/msg/text/?no1007", Application.LastOpenedURL);
			Assert.Equal(i == 0 ? 3 : 0, call("get_have_item_num", app, 367, 0));
		}
	}

	// 60 monster kinds met (scr_hensu 1267) reach rank 1 of trophy 161, sent as achievement 35
	// when the load's check (trophy_data_chk) sees it, and only the first time.
	[Fact]
	public void a_trophy_rank_reached_is_sent_once_while_the_licence_is_accepted()
	{
		Application.systemLanguage = SystemLanguage.English;
		GameScene.Load(folder(true));
		GameScene.Run(200);
		Binding.Sent.Clear();
		gameSystem.GameLib app = GameScene.App;
		app.scr_hensu[1267] = 60;
		call("trophy_data_chk", app, -1);
		call("trophy_data_chk", app, -1);
		Assert.Equal(1, app.scr_flg[161]);
		Assert.Equal(new[] { "analytics_send(analytics_send_str35_0, analytics_send_str35_1, analytics_send_str35_2 1, 1)" }, Binding.Sent);
	}

	[Fact]
	public void nothing_is_sent_to_analytics_before_the_licence_is_accepted()
	{
		Application.systemLanguage = SystemLanguage.English;
		GameScene.Load(folder(false));
		GameScene.Run(200);
		Binding.Sent.Clear();
		gameSystem.GameLib app = GameScene.App;
		app.scr_hensu[1267] = 60;
		call("trophy_data_chk", app, -1);
		Assert.Equal(1, app.scr_flg[161]);
		Assert.Empty(Binding.Sent);
	}
}
