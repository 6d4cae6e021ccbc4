using UnityEngine;
using Xunit;
using static StartTests;

// The jobs that ask the outside (contact, publisher page, news, share, analytics), through the
// Binding and Application stand-ins, from the title as the player reaches it.
[Collection("persistent data")]
public class OutsideTests
{
	// The title menu in key control, on a fresh save folder unless one is given.
	static gameSystem.GameLib title_menu(string dir = null)
	{
		Application.systemLanguage = SystemLanguage.English;
		Application.LastOpenedURL = null;
		Binding.Sent.Clear();
		GameScene.Load(dir ?? StartTests.fresh_folder());
		GameScene.Run(200);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		Assert.Empty(GameScene.Run(30));
		return GameScene.App;
	}

	// New game on a first launch asks for the licence: accepted (the second answer) it goes on to
	// the difficulty select, refused back to the title.
	static gameSystem.GameLib licence(bool accept)
	{
		gameSystem.GameLib app = title_menu();
		GameScene.Press(KeyCode.Return, 20);
		Assert.Equal(113, app.gamPha);
		if (accept)
		{
			GameScene.Press(KeyCode.DownArrow, 20);
		}
		Assert.Empty(GameScene.Press(KeyCode.Return, 20));
		Assert.Equal(accept ? 57 : 7, app.gamPha);
		return app;
	}

	// New game on the first difficulty into the field, the licence accepted on the first launch,
	// the opening event's messages read, and the share option (sys_save 72, options item 12) on.
	static gameSystem.GameLib field(string dir = null)
	{
		gameSystem.GameLib app = dir == null ? licence(true) : title_menu(dir);
		if (dir != null)
		{
			GameScene.Press(KeyCode.Return, 20);
		}
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		GameScene.Run(100);
		for (int i = 0; i < 10; i++)
		{
			GameScene.Press(KeyCode.Return);
		}
		Assert.Empty(GameScene.Run(60));
		Assert.Equal(13, app.gamPha);
		Assert.Equal(0, app.scr_msg_wait);
		app.sys_save[72] = 1;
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
	public void select_on_the_contact_button_again_while_it_is_hidden_sends_nothing_more()
	{
		title_menu();
		GameScene.Press(KeyCode.UpArrow);
		Assert.Empty(GameScene.Press(KeyCode.Return, 5));
		// The button is hidden for 8 frames after its request: the key cursor's cell is empty.
		Assert.Empty(GameScene.Press(KeyCode.Return, 20));
		Assert.Single(Binding.Sent.FindAll(call => call.StartsWith("otoiawase_req")));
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

	// The menu's share button (right of the last entry): a share opens the page, and the first of
	// the day also gives 3 of item 367, whose notice the key closes back to the menu; a new game
	// the same day gets the page only.
	[Fact]
	public void the_menu_share_gives_its_item_once_a_day()
	{
		string dir = null;
		for (int i = 0; i < 2; i++)
		{
			gameSystem.GameLib app = field(dir);
			dir = Application.persistentDataPath;
			GameScene.Press(KeyCode.Menu, 20);
			GameScene.Press(KeyCode.RightArrow);
			GameScene.Press(KeyCode.Return);
			Assert.Contains("LINE  Twitter", GameScene.DrawnText());
			Assert.Empty(GameScene.Press(KeyCode.Return));
			Assert.StartsWith("http://line.me/R/msg/text/?no1007", Application.LastOpenedURL);
			Assert.Equal(i == 0 ? 3 : 0, call("get_have_item_num", app, 367, 0));
			if (i == 0)
			{
				Assert.Contains("no1009", GameScene.DrawnText());
				Assert.Empty(GameScene.Run(20));
				Assert.Empty(GameScene.Press(KeyCode.Return, 20));
				Assert.DoesNotContain("no1009", GameScene.DrawnText());
				Assert.DoesNotContain("LINE  Twitter", GameScene.DrawnText());
			}
		}
	}

	// The share after a top-rarity gacha (twitter_req mode 2) adds 10 points when the pull was paid.
	[Fact]
	public void sharing_a_paid_gacha_pull_gives_ten_points()
	{
		gameSystem.GameLib app = field();
		int before = points(app);
		app.kakin_gatya_flg = 2;
		call("twitter_req", app, 2);
		GameScene.Run(10);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.StartsWith("http://line.me/R/msg/text/?no1010", Application.LastOpenedURL);
		Assert.Equal(before + 10, points(app));
	}

	// The shop's legal notice (its group 4, from the menu's shop after the first visit's save)
	// opens its page in the web view with the network up; the down key pages it, back closes it.
	[Fact]
	public void the_shops_legal_notice_opens_in_the_web_view_and_back_closes_it()
	{
		gameSystem.GameLib app = field();
		GSYS gsys = Glb.Wk.game_system.GSYS;
		GameScene.Press(KeyCode.Menu, 20);
		GameScene.Press(KeyCode.RightArrow);
		GameScene.Press(KeyCode.RightArrow);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.RightArrow);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		Assert.Equal(1, app.kakin_shop_flg);
		try
		{
			Binding.NetworkUp = true;
			GameScene.Tap(480, 505);
			Assert.Empty(GameScene.Tap(480, 505));
			Assert.Equal("http://www.publisher.example/asct/asct.html", gsys.web_view_url);
			Assert.Empty(GameScene.Press(KeyCode.DownArrow));
			Assert.Equal(1, gsys.web_view_page);
			Assert.Empty(GameScene.Press(KeyCode.Escape));
			Assert.Null(gsys.web_view_url);
			Assert.Equal(0, app.selSys);
		}
		finally
		{
			Binding.NetworkUp = false;
		}
	}

	// The 5,000th step (the count in scr_hensu 1258/1259) reaches rank 1 of the walking trophy
	// (scr_flg 160), sent as the achievement event; later steps send nothing more.
	[Fact]
	public void a_trophy_rank_reached_is_sent_once_while_the_licence_is_accepted()
	{
		gameSystem.GameLib app = field();
		app.scr_hensu[1258] = 4999;
		Binding.Sent.Clear();
		GameScene.Press(KeyCode.RightArrow, 20);
		GameScene.Press(KeyCode.LeftArrow, 20);
		Assert.Equal(1, app.scr_flg[160]);
		Assert.Equal(new[] { "analytics_send(analytics_send_str34_0, analytics_send_str34_1, analytics_send_str34_2 1, 1)" }, Binding.Sent);
	}

	[Fact]
	public void nothing_is_sent_to_analytics_when_the_licence_is_refused()
	{
		gameSystem.GameLib app = licence(false);
		Binding.Sent.Clear();
		app.scr_hensu[1267] = 60;
		call("trophy_data_chk", app, -1);
		Assert.Equal(1, app.scr_flg[161]);
		Assert.Empty(Binding.Sent);
	}
}
