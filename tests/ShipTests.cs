using UnityEngine;
using Xunit;

// Map 0, the world map: its ship is boarded from the shore and left on the shore again.
[Collection("persistent data")]
public class ShipTests
{
	// Map 0 through map 2's warp on (1, 1), its message read: the leader on the shore's land
	// (17, 15), the ship (character 2) at sea on 15, 15.
	static gameSystem.GameLib world_map()
	{
		gameSystem.GameLib app = FieldTests.second_map();
		app.scr_hensu[1268] = 999;
		press(KeyCode.LeftArrow, KeyCode.UpArrow);
		Assert.Empty(GameScene.Run(60));
		FieldTests.read_messages(app);
		Assert.Empty(GameScene.Run(120));
		Assert.Equal(0, app.scr_hensu[460]);
		Assert.Equal((17, 15), cell(app));
		return app;
	}

	static (int, int) cell(gameSystem.GameLib app)
	{
		return (app.gchr_x[app.plyIdx] / 60, app.gchr_y[app.plyIdx] / 60);
	}

	static void press(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
		{
			Assert.Empty(GameScene.Press(key));
		}
	}

	// On the shore facing the ship (a first key on foot only turns the leader), the talk that
	// boards it.
	static gameSystem.GameLib aboard()
	{
		gameSystem.GameLib app = world_map();
		press(KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.Return, KeyCode.Return, KeyCode.Return);
		Assert.Empty(GameScene.Run(30));
		return app;
	}

	// Talking to the ship boards it (the leader on its cell, the ship gone with it); the select
	// key towards land leaves it there, its place kept, and the leader walks ashore.
	[Fact]
	public void the_ship_is_boarded_from_the_shore_and_left_on_the_shore()
	{
		gameSystem.GameLib app = aboard();
		Assert.Equal(1, app.scr_flg[gameSystem.KEY_DIR_23]);
		Assert.Equal((15, 15), cell(app));
		Assert.Equal(0, app.gchr_flg[2]);
		press(KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(0, app.scr_flg[gameSystem.KEY_DIR_23]);
		Assert.Equal((900, 840), (app.scr_hensu[414], app.scr_hensu[415]));
		press(KeyCode.Return);
		Assert.Contains("You leave the ship.", GameScene.DrawnText());
		press(KeyCode.Return, KeyCode.RightArrow);
		Assert.Equal((16, 14), cell(app));
		Assert.Equal(0, app.scr_hensu[254]);
	}

	// Aboard, the land stops the ship and the select key towards the sea lands nowhere; ashore,
	// the sea stops the leader.
	[Fact]
	public void the_ship_keeps_to_the_sea_lands_only_on_land_and_the_leader_keeps_to_the_land()
	{
		gameSystem.GameLib app = aboard();
		press(KeyCode.RightArrow);
		Assert.Equal((15, 15), cell(app));
		press(KeyCode.LeftArrow, KeyCode.Return);
		Assert.Equal((14, 15), cell(app));
		Assert.Equal(1, app.scr_flg[gameSystem.KEY_DIR_23]);
		Assert.Equal(0, app.scr_hensu[254]);
		press(KeyCode.RightArrow, KeyCode.Return, KeyCode.Return, KeyCode.Return, KeyCode.LeftArrow, KeyCode.LeftArrow);
		Assert.Equal((15, 15), cell(app));
		Assert.Equal(0, app.scr_flg[gameSystem.KEY_DIR_23]);
		press(KeyCode.RightArrow);
		Assert.Equal((16, 15), cell(app));
	}

	// Sailed west, the ship stops at the land of column 12 (inside the loop's wrap, 12 cells from
	// the edge): left there, the leader stands beside it and boards it again.
	[Fact]
	public void the_ship_left_on_the_west_shore_is_boarded_again()
	{
		gameSystem.GameLib app = aboard();
		press(KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow);
		Assert.Equal((13, 15), cell(app));
		press(KeyCode.Return, KeyCode.Return, KeyCode.Return);
		Assert.Equal(0, app.scr_flg[gameSystem.KEY_DIR_23]);
		press(KeyCode.LeftArrow);
		Assert.Equal((12, 15), cell(app));
		press(KeyCode.RightArrow, KeyCode.Return, KeyCode.Return, KeyCode.Return);
		Assert.Empty(GameScene.Run(30));
		Assert.Equal(1, app.scr_flg[gameSystem.KEY_DIR_23]);
		Assert.Equal((13, 15), cell(app));
	}

	// The world map's clouds (top_obj_make_tbl): one is made every 600 frames.
	[Fact]
	public void the_world_map_makes_a_cloud_every_600_frames()
	{
		gameSystem.GameLib app = world_map();
		Assert.Empty(GameScene.Run(600));
		Assert.Contains((sbyte)0, app.map_top_obj_use);
	}

	// The warp on (19, 15) leads to map 2 (its warp character, 3, was map 2's switch before).
	[Fact]
	public void the_warp_on_the_shore_leads_to_map_2_and_each_map_has_its_place()
	{
		gameSystem.GameLib app = world_map();
		// Map 2's warp names the world map's place (0, no escape), this one map 2's (2).
		Assert.Equal(0, app.scr_hensu[421]);
		press(KeyCode.RightArrow, KeyCode.RightArrow);
		Assert.Empty(GameScene.Run(120));
		Assert.Equal(2, app.scr_hensu[460]);
		Assert.Equal((2, 2), cell(app));
		Assert.Equal(2, app.scr_hensu[421]);
	}

	// Left on (15, 14), the ship is made there and boarded there again.
	[Fact]
	public void the_ship_is_made_and_boarded_again_where_it_was_left()
	{
		gameSystem.GameLib app = aboard();
		press(KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return, KeyCode.Return, KeyCode.RightArrow);
		Assert.Equal((16, 14), cell(app));
		Assert.Equal((900, 840), (app.gchr_x[2], app.gchr_y[2]));
		press(KeyCode.LeftArrow, KeyCode.Return, KeyCode.Return, KeyCode.Return);
		Assert.Empty(GameScene.Run(30));
		Assert.Equal(1, app.scr_flg[gameSystem.KEY_DIR_23]);
		Assert.Equal((15, 14), cell(app));
	}

	// Saved aboard and loaded after a restart (Continue, File 1, Yes): the leader, made aboard on
	// the loaded map with the heights of its cell, leaves the ship towards land at once.
	[Fact]
	public void a_game_saved_aboard_and_loaded_leaves_the_ship_towards_land()
	{
		gameSystem.GameLib app = aboard();
		press(KeyCode.UpArrow);
		SaveLoadTests.save_to_file_1(app);
		app = SaveLoadTests.title(Application.persistentDataPath);
		press(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
		Assert.Empty(GameScene.Run(200));
		Assert.Equal((15, 14), cell(app));
		press(KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(0, app.scr_flg[gameSystem.KEY_DIR_23]);
	}
}
