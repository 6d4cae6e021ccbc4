using UnityEngine;
using Xunit;

// The dungeon escape of the field's ring menu: the icon (910, 310) asks, Yes sends the escape event
// to the map's script, whose message leads out where map_escape_tbl says for the place.
[Collection("persistent data")]
public class EscapeTests
{
	// Map 2 (place 2, as map 1's warp names it), the encounters held off, the ring open.
	static gameSystem.GameLib ring_on_the_second_map(gameSystem.GameLib app = null)
	{
		app = FieldTests.second_map(app);
		app.scr_hensu[1268] = 999;
		Assert.Equal(2, app.scr_hensu[421]);
		Assert.Empty(GameScene.Tap(900, 310));
		return app;
	}

	[Fact]
	public void yes_on_the_escape_question_leads_out_to_the_place_map_escape_tbl_gives()
	{
		gameSystem.GameLib app = ring_on_the_second_map();
		Assert.Empty(GameScene.Tap(910, 310));
		Assert.Equal(1, app.riremito_pha);
		Assert.Empty(GameScene.Press(KeyCode.RightArrow));
		Assert.Empty(GameScene.Press(KeyCode.Return, 30));
		FieldTests.read_messages(app);
		Assert.Empty(GameScene.Run(60));
		Assert.Equal(13, app.gamPha);
		Assert.Equal(1, app.scr_hensu[460]);
		Assert.Equal((420, 360), (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]));
		Assert.Equal(1, app.scr_hensu[421]);
	}

	// Map 1 (place 1) has no escape: its icon asks nothing. On map 2, No keeps the party there.
	[Fact]
	public void a_place_without_escape_refuses_the_icon_and_no_keeps_the_party()
	{
		gameSystem.GameLib app = FieldTests.field();
		Assert.Empty(GameScene.Tap(900, 310));
		Assert.Empty(GameScene.Tap(910, 310));
		Assert.Equal(0, app.riremito_pha);
		Assert.Equal(1, app.menu_open_flg);
		Assert.Empty(GameScene.Tap(911, 154));
		Assert.Equal(0, app.menu_open_flg);
		ring_on_the_second_map(app);
		Assert.Empty(GameScene.Tap(910, 310));
		Assert.Equal(1, app.riremito_pha);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(0, app.riremito_pha);
		Assert.Empty(GameScene.Run(60));
		Assert.Equal(0, app.scr_hensu[251]);
		Assert.Equal((120, 120, 2, 2), (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], (int)app.scr_hensu[460], (int)app.scr_hensu[421]));
	}
}
