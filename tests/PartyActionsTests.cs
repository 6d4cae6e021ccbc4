using UnityEngine;
using Xunit;

// The party on the field: split and rejoined from its button below the A/B window, the leader's
// jump down a ledge (ply_act_go), and the chests' pictures by what they hold (makeItemNumTbxTbl).
[Collection("persistent data")]
public class PartyActionsTests
{
	// Map 1 with the person of (7, 2) joined (%c(CON 1)): a party of two, the follower a cell
	// behind the leader on (5, 2).
	static gameSystem.GameLib party()
	{
		gameSystem.GameLib app = FieldTests.field();
		for (int i = 0; i < 5; i++)
		{
			GameScene.Press(KeyCode.RightArrow);
		}
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return, 30);
		Assert.Equal(1, app.scr_hensu[431]);
		Assert.Empty(GameScene.Press(KeyCode.LeftArrow));
		return app;
	}

	static (int, int) cell(gameSystem.GameLib app, int chr)
	{
		return (app.gchr_x[chr] / 60, app.gchr_y[chr] / 60);
	}

	[Fact]
	public void the_party_splits_leaving_the_follower_on_its_cell_even_when_the_map_is_loaded_again_and_rejoins_only_there()
	{
		gameSystem.GameLib app = party();
		Assert.Empty(GameScene.Tap(911, 468));
		Assert.Equal(2, app.scr_hensu[4084] & 2);
		GameScene.Press(KeyCode.LeftArrow);
		GameScene.Press(KeyCode.LeftArrow);
		Assert.Equal((3, 2), cell(app, app.plyIdx));
		Assert.Equal((360, 120), (app.fairy_x[0], app.fairy_y[0]));
		// Too far from the partner: the key rejoins nobody.
		Assert.Empty(GameScene.Tap(911, 468));
		Assert.Equal(2, app.scr_hensu[4084] & 2);
		// The map loaded again (as a loaded save) keeps the partner on its cell.
		Assert.Empty(GameScene.Run(30));
		app.gamPha = 11;
		Assert.Empty(GameScene.Run(100));
		Assert.Equal((3, 2), cell(app, app.plyIdx));
		Assert.Equal((360, 120), (app.fairy_x[0], app.fairy_y[0]));
		for (int i = 0; i < 3; i++)
		{
			GameScene.Press(KeyCode.RightArrow);
		}
		Assert.Equal((6, 2), cell(app, app.plyIdx));
		Assert.Empty(GameScene.Tap(911, 468));
		Assert.Equal(0, app.scr_hensu[4084] & 2);
		GameScene.Press(KeyCode.LeftArrow);
		GameScene.Press(KeyCode.LeftArrow);
		Assert.Equal((4, 2), cell(app, app.plyIdx));
		Assert.Equal((300, 120), (app.fairy_x[0], app.fairy_y[0]));
	}

	[Fact]
	public void with_a_party_of_one_the_button_splits_nothing()
	{
		gameSystem.GameLib app = FieldTests.field();
		GameScene.Tap(911, 468);
		Assert.Equal(0, app.scr_hensu[4084] & 2);
	}

	// Map 3 (script scr12) through map 1's warp on (8, 1): the leader on (2, 1), above the ledge
	// row 2; below it the low ground with a chest of coins on (4, 3) and the warp back on (1, 3).
	static gameSystem.GameLib map3()
	{
		gameSystem.GameLib app = FieldTests.field();
		Assert.Empty(GameScene.Tap(690, 170, 150));
		Assert.Equal(3, app.scr_hensu[460]);
		Assert.Equal((2, 1), cell(app, app.plyIdx));
		return app;
	}

	static void hold(KeyCode key, int frames)
	{
		Input.SetKey(key, true);
		GameScene.Run(frames);
		Input.SetKey(key, false);
		GameScene.Run(10);
	}

	[Fact]
	public void held_against_the_ledge_the_leader_jumps_down_over_it_in_an_arc()
	{
		gameSystem.GameLib app = map3();
		Input.SetKey(KeyCode.DownArrow, true);
		int top = 60;
		for (int i = 0; i < 8; i++)
		{
			Assert.Empty(GameScene.Run(1));
			top = System.Math.Min(top, app.gchr_y[app.plyIdx]);
		}
		Assert.Equal(6, app.ply_act_flg);
		Input.SetKey(KeyCode.DownArrow, false);
		Assert.Empty(GameScene.Run(20));
		Assert.Equal(45, top);
		Assert.Equal((2, 3), cell(app, app.plyIdx));
		Assert.Equal(-1, app.ply_act_flg);
		Assert.Equal(0, app.scr_hensu[4084] & 16);
		GameScene.Press(KeyCode.RightArrow);
		GameScene.Press(KeyCode.RightArrow);
		Assert.Equal((3, 3), cell(app, app.plyIdx));
	}

	[Fact]
	public void a_wall_with_no_lower_ground_beyond_is_no_ledge()
	{
		gameSystem.GameLib app = map3();
		hold(KeyCode.UpArrow, 12);
		Assert.Equal((2, 1), cell(app, app.plyIdx));
		Assert.Equal(-1, app.ply_act_flg);
		hold(KeyCode.DownArrow, 40);
		Assert.Equal((2, 3), cell(app, app.plyIdx));
		// From the low ground the wall below leads off the map.
		hold(KeyCode.DownArrow, 12);
		Assert.Equal((2, 3), cell(app, app.plyIdx));
	}

	[Fact]
	public void the_chest_of_coins_shows_its_own_picture_closed_and_open()
	{
		gameSystem.GameLib app = map3();
		Assert.Equal(4, app.tboxIdx > 0 ? app.gchr_image_num[app.tboxIdx] : -1);
		hold(KeyCode.DownArrow, 40);
		GameScene.Press(KeyCode.RightArrow);
		GameScene.Press(KeyCode.RightArrow);
		int coins = app.scr_hensu[416];
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		Assert.Contains("You open the chest and find coins.", GameScene.DrawnText());
		for (int i = 0; i < 3; i++)
		{
			GameScene.Press(KeyCode.Return);
		}
		Assert.Equal(coins + 50, app.scr_hensu[416]);
		Assert.Equal(5, app.gchr_image_num[app.tboxIdx]);
	}

	[Fact]
	public void another_maps_chests_keep_their_plain_picture()
	{
		gameSystem.GameLib app = map3();
		hold(KeyCode.DownArrow, 40);
		GameScene.Press(KeyCode.LeftArrow);
		Assert.Empty(GameScene.Run(120));
		Assert.Equal((1, 7, 1), (app.scr_hensu[460], app.gchr_x[app.plyIdx] / 60, app.gchr_y[app.plyIdx] / 60));
		Assert.Equal(2, app.gchr_image_num[app.tboxIdx]);
	}
}
