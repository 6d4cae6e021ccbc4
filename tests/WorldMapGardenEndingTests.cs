using UnityEngine;
using Xunit;

// The world map viewer, the fairy garden and the ending, reached from the field as the player
// plays them.
[Collection("persistent data")]
public class WorldMapGardenEndingTests
{
	// A new game on the field with its opening messages read through (consent given by the "eula"
	// file).
	static gameSystem.GameLib field()
	{
		gameSystem.GameLib app = NewGameTests.field();
		Assert.Equal(13, app.gamPha);
		return app;
	}

	// Map 2 through map 1's warp (8, 6), its fog message read, the encounter gauge held off.
	static void second_map(gameSystem.GameLib app)
	{
		Assert.Empty(GameScene.Tap(690, 470, 120));
		Assert.Empty(GameScene.Run(60));
		for (int i = 0; i < 10 && (app.scr_msg_idx != -1 || app.scr_msg_wait != 0); i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.Return));
		}
		app.scr_hensu[1268] = 999;
	}

	[Fact]
	public void map_key_opens_the_world_map_once_the_second_map_allows_it_and_the_back_key_returns()
	{
		gameSystem.GameLib app = field();
		Assert.Empty(GameScene.Press(KeyCode.JoystickButton1));
		Assert.Equal(13, app.gamPha);
		second_map(app);
		Assert.Equal(1, app.scr_flg[138]);
		Assert.Empty(GameScene.Press(KeyCode.JoystickButton1));
		Assert.Equal(41, app.gamPha);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Contains(GameScene.DrawnText(), line => line.Contains("no343map_str_sub"));
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Equal(41, app.gamPha);
		Assert.DoesNotContain(GameScene.DrawnText(), line => line.Contains("no343map_str_sub"));
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Equal(13, app.gamPha);
	}

	// The garden from the field's ring menu, its first-visit chart read through.
	static gameSystem.GameLib garden()
	{
		gameSystem.GameLib app = field();
		Assert.Empty(GameScene.Tap(911, 314));
		Assert.Empty(GameScene.Tap(831, 231));
		Assert.Equal(83, app.gamPha);
		for (int i = 0; i < 5 && app.menu_chart_mode != -1; i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.Return));
		}
		return app;
	}

	[Fact]
	public void a_seed_planted_grows_and_is_harvested_once_grown_and_the_back_key_returns_to_the_field()
	{
		gameSystem.GameLib app = garden();
		app.scr_flg[720 + 240] = 1;
		// The cursor on the first plot: its seed list, the seed, yes.
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(1, app.genCnt);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(0, app.genCnt);
		Assert.Equal(1, app.scr_hensu[3696]);
		Assert.Equal(0, app.scr_flg[720 + 240]);
		// Growing: the plot only says so.
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Contains("no508", GameScene.DrawnText());
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal((0, 1), (app.selSubMnu, (int)app.scr_hensu[3696]));
		// Its grow time run out, the harvest is asked and gives the crop.
		app.scr_hensu[3767] = 0;
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(1, app.selSubMnu);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(1, app.scr_flg[720 + 244]);
		Assert.Equal(0, app.scr_hensu[3696]);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Equal(13, app.gamPha);
	}

	[Fact]
	public void an_empty_plot_with_no_seed_in_the_bag_plants_nothing()
	{
		gameSystem.GameLib app = garden();
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(0, app.genCnt);
		Assert.Equal(3, app.selSubMnu);
		Assert.Equal(0, app.scr_hensu[3696]);
	}

	[Fact]
	public void the_light_on_the_second_map_ends_the_game_credits_follow_then_the_clear_save_screen()
	{
		gameSystem.GameLib app = field();
		second_map(app);
		// The light on (3, 1): its message (CLRSAV), then the warp to 192, the ending.
		Assert.Empty(GameScene.Tap(450, 230, 90));
		for (int i = 0; i < 10 && app.gamPha == 13; i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.Return, 30));
		}
		Assert.Equal(43, app.gamPha);
		Assert.Empty(GameScene.Run(60));
		Assert.Contains("prologue2_str0", GameScene.DrawnText());
		Assert.Empty(GameScene.Run(400));
		Assert.Equal(44, app.gamPha);
		Assert.Contains("no131", GameScene.DrawnText());
		// The credits take no key until their wait has run out.
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(0, app.credit_idx);
		Assert.Empty(GameScene.Run(400));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Contains("no136", GameScene.DrawnText());
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal((1, 25, 2, 1), (app.clr_save_flg, app.gamPha, app.credit_idx, (int)app.scr_hensu[371]));
	}
}
