using UnityEngine;
using Xunit;

// Map 2's switch on (3, 4) (chr 3) and the moving floor (chr 4) it raises on (2, 5), whose way
// runs down over the pit to (2, 7) beside the room below.
[Collection("persistent data")]
public class FloorsSwitchesTests
{
	// Map 2 through map 1's warp, its message read, the encounters held off: the leader on (2, 2).
	static gameSystem.GameLib second_map()
	{
		gameSystem.GameLib app = FieldTests.second_map();
		app.scr_hensu[1268] = 999;
		return app;
	}

	static void walk(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
		{
			Assert.Empty(GameScene.Press(key));
		}
	}

	static (int, int) cell(gameSystem.GameLib app, int chr)
	{
		return (app.gchr_x[chr] / 60, app.gchr_y[chr] / 60);
	}

	// The leader steps on the switch: it turns on and its event raises the floor, at rest on (2, 5).
	static gameSystem.GameLib switched_on()
	{
		gameSystem.GameLib app = second_map();
		Assert.False(app.gchr_flg[4] != 0);
		walk(KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.DownArrow);
		Assert.Equal((3, 4), cell(app, app.plyIdx));
		Assert.Empty(GameScene.Run(30));
		Assert.Equal(3, app.scr_hensu[261]);
		FieldTests.read_messages(app);
		Assert.Equal(1, app.scr_flg[120]);
		Assert.Equal(1, app.gchr_image_num[3] & 1);
		Assert.Equal((2, 5), cell(app, 4));
		Assert.Equal(0, app.gchr_spd[4]);
		return app;
	}

	[Fact]
	public void the_switch_under_the_leader_turns_on_and_raises_the_floor()
	{
		switched_on();
	}

	[Fact]
	public void the_floor_carries_the_leader_over_the_pit_and_back()
	{
		gameSystem.GameLib app = switched_on();
		walk(KeyCode.LeftArrow, KeyCode.DownArrow);
		Assert.Empty(GameScene.Run(20));
		Assert.Equal((2, 7), cell(app, 4));
		Assert.Equal((2, 7), cell(app, app.plyIdx));
		Assert.Equal(0, app.gchr_spd[4]);
		walk(KeyCode.DownArrow, KeyCode.UpArrow);
		Assert.Empty(GameScene.Run(20));
		Assert.Equal((2, 5), cell(app, 4));
		Assert.Equal((2, 5), cell(app, app.plyIdx));
		walk(KeyCode.UpArrow);
		Assert.Equal((2, 4), cell(app, app.plyIdx));
	}

	// The quick save made on the way (the leader standing still) keeps a place between cells; the
	// map loaded again puts the leader on the cell it holds, the floor's, whence it walks on.
	[Fact]
	public void a_map_loaded_after_a_quick_save_on_the_way_puts_the_leader_on_a_cell()
	{
		gameSystem.GameLib app = switched_on();
		walk(KeyCode.LeftArrow, KeyCode.DownArrow);
		Assert.Empty(GameScene.Run(50));
		Assert.Equal(315, app.scr_hensu[3894]);
		app.gamPha = 11;
		Assert.Empty(GameScene.Run(100));
		FieldTests.read_messages(app);
		Assert.Equal((120, 300), (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]));
		walk(KeyCode.UpArrow);
		Assert.Equal((2, 4), cell(app, app.plyIdx));
	}

	// The pit lets nobody in where no floor rests; a floor that arrived keeps its rider until it
	// steps off (no ride back on its own), and the pit beside it stays shut.
	[Fact]
	public void the_pit_stops_the_leader_and_a_floor_waits_for_its_rider_to_step_off()
	{
		gameSystem.GameLib app = second_map();
		walk(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow);
		Assert.Equal((2, 4), cell(app, app.plyIdx));
		app = switched_on();
		walk(KeyCode.LeftArrow, KeyCode.DownArrow);
		Assert.Empty(GameScene.Run(80));
		Assert.Equal((2, 7), cell(app, 4));
		Assert.Equal(0, app.gchr_spd[4]);
		walk(KeyCode.UpArrow);
		Assert.Equal((2, 7), cell(app, app.plyIdx));
		Assert.Equal((2, 7), cell(app, 4));
	}

	// Standing on the switch after its event starts nothing more; leaving turns it off, and the
	// next arrival presses it again: its event remakes the map's characters, and the floor made
	// before stays at rest.
	[Fact]
	public void the_switch_fires_once_for_each_arrival()
	{
		gameSystem.GameLib app = switched_on();
		Assert.Empty(GameScene.Run(30));
		Assert.Equal(0, app.scr_hensu[251]);
		Assert.Equal(-1, app.scr_msg_idx);
		walk(KeyCode.UpArrow);
		Assert.Equal(0, app.gchr_image_num[3] & 1);
		walk(KeyCode.DownArrow);
		Assert.Empty(GameScene.Run(30));
		Assert.Equal(1, app.gchr_image_num[3] & 1);
		Assert.NotEqual(0, app.scr_msg_wait);
		FieldTests.read_messages(app);
		Assert.Empty(GameScene.Run(30));
		Assert.Equal((2, 5), cell(app, 4));
		Assert.Equal(0, app.gchr_spd[4]);
	}
}
