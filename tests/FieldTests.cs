using System.Linq;
using UnityEngine;
using Xunit;
using static StartTests;

// The field after a new game: walking and tap-to-move, the person, the treasure chest and the
// warp of the first map, the second map with its fog and its random encounters.
[Collection("persistent data")]
public class FieldTests
{
	// New game with consent given: the first press switches the title to key control, the second
	// picks New game, two more the difficulty.
	internal static gameSystem.GameLib new_game(SystemLanguage language = SystemLanguage.English)
	{
		load_consented(fresh_folder(), language);
		GameScene.Run(200);
		for (int i = 0; i < 4; i++)
		{
			GameScene.Press(KeyCode.Return);
		}
		return GameScene.App;
	}

	// New game with consent given, the opening read through: the leader on cell (2, 2) of map 1,
	// whose view starts at -180, -80 (a cell's centre on the screen: x * 60 + 210, y * 60 + 110).
	internal static gameSystem.GameLib field(SystemLanguage language = SystemLanguage.English)
	{
		gameSystem.GameLib app = new_game(language);
		Assert.Empty(GameScene.Run(120));
		read_messages(app, 30);
		Assert.Empty(GameScene.Run(10));
		return app;
	}

	// Return pressed until the field's message has closed, at most presses times.
	internal static void read_messages(gameSystem.GameLib app, int presses = 10)
	{
		for (int i = 0; i < presses && (app.scr_msg_idx != -1 || app.scr_msg_wait != 0); i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.Return));
		}
	}

	static (int, int) cell(gameSystem.GameLib app)
	{
		return (app.gchr_x[app.plyIdx] / 60, app.gchr_y[app.plyIdx] / 60);
	}

	static bool shows(string text)
	{
		return GameScene.DrawnText().Any(line => line.Contains(text));
	}

	// Map 2 through the warp in map 1's corner (8, 6), its fog message read: the leader on (2, 2).
	internal static gameSystem.GameLib second_map(gameSystem.GameLib app = null)
	{
		app ??= field();
		Assert.Empty(GameScene.Tap(690, 470, 120));
		Assert.Empty(GameScene.Run(60));
		Assert.Equal(2, app.scr_hensu[460]);
		read_messages(app);
		return app;
	}

	[Fact]
	public void a_tap_walks_a_route_round_the_wall_block_and_a_tap_off_the_map_moves_nobody()
	{
		gameSystem.GameLib app = field();
		// Cell (6, 4), behind the block (4..5, 3..4).
		Assert.Empty(GameScene.Tap(570, 350, 90));
		Assert.Equal((6, 4), cell(app));
		Assert.Empty(GameScene.Tap(100, 100, 60));
		Assert.Equal((6, 4), cell(app));
		Assert.Equal(-1, app.ply_next_pos_x);
	}

	[Fact]
	public void the_person_next_to_the_leader_talks_on_the_key_and_joins_as_a_follower()
	{
		gameSystem.GameLib app = field();
		for (int i = 0; i < 5; i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.RightArrow));
		}
		// The person of the script's make list stands on (7, 2): the leader stops beside it, under
		// a speech bubble.
		Assert.Equal((6, 2), cell(app));
		Assert.Equal(1, (int)call("check_up_ptn", app, 2));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.True(shows("Hello! I will walk with you."));
		Assert.Equal(2, app.eve_chr_num);
		// While the message waits for its key, the arrow keys move nobody.
		Assert.Empty(GameScene.Press(KeyCode.DownArrow));
		Assert.Equal((6, 2), cell(app));
		Assert.Empty(GameScene.Press(KeyCode.Return, 30));
		Assert.Equal(0, app.scr_msg_wait);
		Assert.Equal(0, app.scr_hensu[251]);
		// Member 1 joined (CON) and follows (%z): a cell behind the leader as it walks.
		Assert.Equal(1, app.scr_hensu[431]);
		Assert.Equal(1, app.scr_flg[74]);
		Assert.Empty(GameScene.Press(KeyCode.LeftArrow));
		Assert.Empty(GameScene.Press(KeyCode.LeftArrow));
		Assert.Equal((4, 2), cell(app));
		Assert.Equal((300, 120), (app.fairy_x[0], app.fairy_y[0]));
	}

	[Fact]
	public void the_persons_first_talk_starts_the_sub_quest_and_a_later_talk_leaves_it()
	{
		gameSystem.GameLib app = field();
		for (int i = 0; i < 5; i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.RightArrow));
		}
		Assert.Equal(0, app.scr_flg[500]);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		read_messages(app);
		// Sub-quest 100 found (its notebook flag, 400 + quest).
		Assert.Equal(1, app.scr_flg[500]);
		// Its reward taken, a later talk does not start it again.
		app.scr_flg[500] = 3;
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.True(shows("Hello! I will walk with you."));
		read_messages(app);
		Assert.Equal(3, app.scr_flg[500]);
	}

	[Fact]
	public void the_chest_gives_its_item_once_and_stays_open()
	{
		gameSystem.GameLib app = field();
		GameScene.Press(KeyCode.DownArrow);
		GameScene.Press(KeyCode.DownArrow);
		GameScene.Press(KeyCode.DownArrow);
		Assert.Equal((2, 4), cell(app));
		Assert.Equal(5, app.tboxIdx);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.True(shows("You open the chest and find an item."));
		Assert.Equal(1, app.scr_flg[720 + 1]);
		for (int i = 0; i < 3; i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.Return));
		}
		// Made again when the event ended (its flag changes), the chest stands open and no longer
		// talks: the key gives nothing more.
		Assert.Equal(1, app.scr_hensu[4100] & 1);
		Assert.Equal(1, (int)call("tbx_open_num_get", app, (short)1));
		Assert.Equal(3, app.gchr_image_num[5]);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(1, app.scr_flg[720 + 1]);
	}

	[Fact]
	public void an_opened_chest_is_still_open_when_the_map_is_loaded_again()
	{
		gameSystem.GameLib app = field();
		GameScene.Press(KeyCode.DownArrow);
		GameScene.Press(KeyCode.DownArrow);
		GameScene.Press(KeyCode.DownArrow);
		for (int i = 0; i < 5; i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.Return));
		}
		Assert.Equal(1, app.scr_flg[720 + 1]);
		// To map 2 and back through the warps.
		Assert.Empty(GameScene.Tap(690, 470, 120));
		Assert.Empty(GameScene.Run(60));
		for (int i = 0; i < 3; i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.Return));
		}
		app.scr_hensu[1268] = 999;
		Assert.Empty(GameScene.Tap(330, 410, 90));
		for (int i = 0; i < 3; i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.Return));
		}
		Assert.Empty(GameScene.Run(60));
		Assert.Equal(1, app.scr_hensu[460]);
		Assert.Equal(3, app.gchr_image_num[5]);
		Assert.Equal(0, app.gchr_spc_type[5]);
	}

	[Fact]
	public void the_warp_leads_to_the_foggy_second_map_and_its_warp_back()
	{
		gameSystem.GameLib app = second_map();
		Assert.Equal((2, 2), cell(app));
		Assert.Equal(2, Velroren.SndDrv.bgm_no);
		WaveFog fog = Glb.Wk.game_system.GetCamera<WaveFog>();
		Assert.True(fog.enabled);
		Assert.Equal(new float[] { 0.5f, 10f, 0.025f }, fog.param);
		// The person penned in (5..6, 4) paces: move type 11 walks on and turns back at the walls.
		System.Collections.Generic.HashSet<int> xs = new System.Collections.Generic.HashSet<int>();
		for (int i = 0; i < 20; i++)
		{
			Assert.Empty(GameScene.Run(1));
			xs.Add(app.gchr_x[2]);
		}
		Assert.Contains(300, xs);
		Assert.Contains(360, xs);
		Assert.True(xs.All(x => x >= 300 && x <= 360));
		// (5, 2) is walled in: a tap on it moves nobody.
		Assert.Empty(GameScene.Tap(570, 290, 60));
		Assert.Equal((2, 2), cell(app));
		// The warp on (1, 4) leads back to map 1, beside its warp; the fog lifts.
		app.scr_hensu[1268] = 999;
		Assert.Empty(GameScene.Tap(330, 410, 90));
		for (int i = 0; i < 3; i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.Return));
		}
		Assert.Empty(GameScene.Run(60));
		Assert.Equal(1, app.scr_hensu[460]);
		Assert.Equal((7, 6), cell(app));
		Assert.False(fog.enabled);
		Assert.Equal(1, Velroren.SndDrv.bgm_no);
	}

	// Steps the leader (on column 2) between rows row and row + 1 until the gauge has run out (-1),
	// at most 40 steps.
	static void walk_to_encounter(gameSystem.GameLib app, int row)
	{
		for (int i = 0; i < 40 && app.scr_hensu[1268] >= 0; i++)
		{
			Assert.Empty(GameScene.Press(app.gchr_y[app.plyIdx] / 60 <= row ? KeyCode.DownArrow : KeyCode.UpArrow, 1));
			for (int f = 0; f < 9 && app.scr_hensu[1268] >= 0; f++)
			{
				Assert.Empty(GameScene.Run(1));
			}
		}
	}

	[Fact]
	public void steps_in_the_monster_area_count_the_gauge_down_to_the_battle_start()
	{
		gameSystem.GameLib app = second_map();
		// The map's message armed the gauge: 8 to 31 steps at 8 a step.
		Assert.InRange(app.scr_hensu[1268], 64, 248);
		walk_to_encounter(app, 3);
		// The encounter's effect runs, then the battle starts (32) with the area's group: rows 3-4
		// are area 1, group 2 (a monster and a chest).
		Assert.Equal(13, app.gamPha);
		Assert.Equal(2, app.scr_hensu[478]);
		for (int i = 0; i < 60 && app.gamPha == 13; i++)
		{
			Assert.Empty(GameScene.Run(1));
		}
		Assert.Equal(32, app.gamPha);
	}

	// While the repel item works (scr_hensu[1255]), a group whose level is not below the leader's
	// still attacks: the level-1 leader on rows 1-2 meets area 0's group 1.
	[Fact]
	public void with_the_repel_item_working_monsters_not_below_the_leaders_level_still_attack()
	{
		gameSystem.GameLib app = second_map();
		app.scr_hensu[1255] = 400;
		walk_to_encounter(app, 1);
		Assert.Equal(1, app.scr_hensu[478]);
	}

	// The mini map is on from the first start; pad button 4 turns it off and on again (drawn from
	// the next frame), kept in the system save; map 1 has the added picture (slot 56) it needs.
	[Fact]
	public void pad_button_4_turns_the_mini_map_off_and_on()
	{
		gameSystem.GameLib app = field();
		Assert.Equal(1, app.sys_save[65]);
		Assert.Empty(GameScene.Press(KeyCode.JoystickButton4));
		Assert.Equal(2, app.sys_save[65]);
		Assert.Empty(GameScene.Press(KeyCode.UpArrow));
		Assert.Empty(GameScene.Press(KeyCode.JoystickButton4));
		Assert.Equal(1, app.sys_save[65]);
	}

	// Once the opening set flag 177, the pad's map button during a message shows the history of
	// the messages read; escape goes back to the message.
	[Fact]
	public void the_map_button_during_a_message_shows_the_history_and_escape_closes_it()
	{
		gameSystem.GameLib app = field();
		for (int i = 0; i < 5; i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.RightArrow));
		}
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Press(KeyCode.JoystickButton1));
		Assert.Equal(1, app.rireki_disp_flg);
		Assert.True(shows("Welcome, traveller."));
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Equal(0, app.rireki_disp_flg);
		Assert.False(shows("Welcome, traveller."));
	}
}
