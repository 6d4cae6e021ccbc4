using UnityEngine;
using Xunit;

// The dungeon escape of the field's ring menu: the icon (910, 310) asks, Yes sends the escape event
// to the map's script, whose message leads out where map_escape_tbl says for the place.
[Collection("persistent data")]
public class EscapeTests
{
	// The field with the ring open, in place 2, as map 1's warp names it on the way to map 2.
	static gameSystem.GameLib ring_in_place_2()
	{
		gameSystem.GameLib app = FieldTests.field();
		app.scr_hensu[421] = 2;
		Assert.Empty(GameScene.Tap(900, 310));
		return app;
	}

	[Fact]
	public void yes_on_the_escape_question_leads_out_to_the_place_map_escape_tbl_gives()
	{
		gameSystem.GameLib app = ring_in_place_2();
		Assert.Empty(GameScene.Tap(910, 310));
		Assert.Equal(1, app.riremito_pha);
		Assert.Empty(GameScene.Press(KeyCode.RightArrow));
		Assert.Empty(GameScene.Press(KeyCode.Return, 30));
		for (int i = 0; i < 10 && (app.scr_msg_idx != -1 || app.scr_msg_wait != 0); i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.Return));
		}
		Assert.Empty(GameScene.Run(60));
		Assert.Equal(13, app.gamPha);
		Assert.Equal(1, app.scr_hensu[460]);
		Assert.Equal((420, 360), (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]));
		Assert.Equal(1, app.scr_hensu[421]);
	}

	[Fact]
	public void no_keeps_the_party_and_a_place_without_escape_refuses_the_icon()
	{
		gameSystem.GameLib app = ring_in_place_2();
		Assert.Empty(GameScene.Tap(910, 310));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(0, app.riremito_pha);
		Assert.Empty(GameScene.Run(60));
		Assert.Equal(0, app.scr_hensu[251]);
		Assert.Equal((120, 120, 2), (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], (int)app.scr_hensu[421]));
		app.scr_hensu[421] = 1;
		Assert.Empty(GameScene.Tap(900, 310));
		Assert.Empty(GameScene.Tap(910, 310));
		Assert.Equal(0, app.riremito_pha);
		Assert.Equal(1, app.menu_open_flg);
	}
}
