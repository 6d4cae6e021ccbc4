using UnityEngine;
using Xunit;
using static StartTests;

// New game: the difficulty select, the game data it starts, the first map's load and walking on
// it, as the player plays them.
[Collection("persistent data")]
public class NewGameTests
{
	// The difficulty select, reached from the title's New game with consent given (the "eula"
	// file GSYS.eulaCheck reads).
	static gameSystem.GameLib difficulty()
	{
		load_consented(fresh_folder());
		GameScene.Run(200);
		// The first press at the title only switches the game to key control.
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(57, GameScene.App.gamPha);
		return GameScene.App;
	}

	// A new game at level 2 on the field, its opening messages read through.
	internal static gameSystem.GameLib field()
	{
		gameSystem.GameLib app = difficulty();
		GameScene.Press(KeyCode.RightArrow);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Run(100));
		FieldTests.read_messages(app, 30);
		Assert.Empty(GameScene.Run(10));
		return app;
	}

	static (int, int) cell(gameSystem.GameLib app)
	{
		return (app.gchr_x[app.plyIdx] / 60, app.gchr_y[app.plyIdx] / 60);
	}

	[Fact]
	public void difficulty_shows_descriptions_and_the_back_key_returns_to_the_title()
	{
		gameSystem.GameLib app = difficulty();
		Assert.Equal(1, app.selNum);
		Assert.Contains("nannido_setumei2", GameScene.DrawnText());
		Assert.Empty(GameScene.Press(KeyCode.RightArrow));
		Assert.Equal(2, app.selNum);
		Assert.Contains("nannido_setumei4", GameScene.DrawnText());
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Equal(7, app.gamPha);
	}

	[Fact]
	public void second_press_stores_the_level_and_the_map_load_puts_the_party_on_the_start_cell()
	{
		gameSystem.GameLib app = field();
		Assert.Equal(13, app.gamPha);
		Assert.Equal(2, app.scr_flg[140]);
		Assert.Equal(2, app.sys_save[25]);
		// game_data_init: hero 0 alone in the party, named, at level 0 with its weapon on.
		Assert.Equal(0, app.scr_hensu[430]);
		Assert.Equal(-1, app.scr_hensu[431]);
		Assert.Equal("chr_name0", app.ply_name_tbl[0]);
		Assert.Equal(40, (app.scr_hensu[555] & 0xffff) | (app.scr_hensu[1276] << 16));
		Assert.Equal(90, app.scr_hensu[675]);
		Assert.Equal(1, call("sint_bit_get", app, app.scr_hensu, 763, 15, 1));
		// The first map (10 x 8 cells) with its wall tiles, the leader on its start cell.
		Assert.Equal(1, app.scr_hensu[460]);
		Assert.Equal(10, app.map_size_x);
		Assert.Equal(8, app.map_size_y);
		Assert.Equal((2, 2), cell(app));
		// The two player characters, then the script's person, shopkeeper, innkeeper, chest and warp character.
		Assert.Equal(7, app.eveChrCnt);
	}

	[Fact]
	public void arrow_keys_walk_a_cell_at_a_time_and_walls_stop_the_leader()
	{
		gameSystem.GameLib app = field();
		Assert.Empty(GameScene.Press(KeyCode.RightArrow));
		Assert.Equal((3, 2), cell(app));
		Assert.Empty(GameScene.Press(KeyCode.RightArrow));
		Assert.Equal((4, 2), cell(app));
		// The wall block below (4..5, 3..4), then the outer wall above.
		Assert.Empty(GameScene.Press(KeyCode.DownArrow));
		Assert.Equal((4, 2), cell(app));
		for (int i = 0; i < 3; i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.UpArrow));
		}
		Assert.Equal((4, 1), cell(app));
	}

	[Fact]
	public void a_map_loaded_again_puts_the_leader_on_the_cell_it_was_saved_on()
	{
		gameSystem.GameLib app = field();
		GameScene.Press(KeyCode.RightArrow);
		GameScene.Press(KeyCode.RightArrow);
		// Standing still after the steps makes the quick save, which keeps the leader's cell.
		Assert.Empty(GameScene.Run(30));
		Assert.Equal(4 * 60, app.scr_hensu[3892]);
		app.gamPha = 11;
		Assert.Empty(GameScene.Run(100));
		Assert.Equal(13, app.gamPha);
		Assert.Equal((4, 2), cell(app));
	}

	[Fact]
	public void equipping_from_the_bag_gives_back_the_piece_taken_off()
	{
		gameSystem.GameLib app = field();
		// Armour 170 and 171 in the bag; 170 goes on slot 1, then 171 replaces it.
		call("item_dat_set2", app, 170, 1);
		call("item_dat_set2", app, 171, 1);
		call("item_soubi", app, 1, 170, 0, -1, 0);
		Assert.Equal(170, app.scr_hensu[683]);
		Assert.Equal(0, app.scr_flg[720 + 170]);
		call("item_soubi", app, 1, 171, 0, -1, 0);
		Assert.Equal(171, app.scr_hensu[683]);
		Assert.Equal(1, app.scr_flg[720 + 170]);
		Assert.Equal(0, app.scr_flg[720 + 171]);
		// 9999 takes it off into the bag.
		call("item_soubi", app, 1, 9999, 0, -1, 0);
		Assert.Equal(-1, app.scr_hensu[683]);
		Assert.Equal(1, app.scr_flg[720 + 171]);
	}

	[Fact]
	public void a_level_gained_in_battle_raises_the_stats_and_gives_the_gained_hp()
	{
		gameSystem.GameLib app = field();
		app.scr_hensu[899]++;
		call("lvup_dat_set", app, 0, 1);
		// Hero 0: 40 HP + 8 a level, attack 8 + 2 a level.
		Assert.Equal(48, (int)call("chr_para_get", app, 0, 8));
		Assert.Equal(48, (int)call("chr_para_get", app, 0, 6));
		Assert.Equal(10, (int)call("get_stat", app, 0, 2, 0));
	}

	// The first level costs experience: each member of the new game needs lvup_exp_tbl's 10.
	[Fact]
	public void a_new_games_members_need_experience_for_their_first_level()
	{
		gameSystem.GameLib app = field();
		Assert.Equal(10, (int)call("sint_get", app, app.scr_hensu, 907));
		Assert.Equal(10, (int)call("sint_get", app, app.scr_hensu, 909));
	}
}
