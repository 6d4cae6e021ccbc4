using UnityEngine;
using Xunit;

// The battle from the field's encounter to its end: the encounter as encounter_chk and run_scr end
// it (the group in scr_hensu[478], the effect's end: phase 32), the turns by the keys, the result
// back to the field, and game over.
[Collection("persistent data")]
public class BattleTests
{
	// A new game on the first map, its opening read through, then the encounter with group 1 (two
	// monsters); hero_hp > 0 sets the hero's HP before it, level > 0 its level (the next one a
	// point of experience away), shortcut the battle shortcut option (sys_save[45]), group another
	// enemy group, pair: member 1 joins with weapon 91.
	static gameSystem.GameLib battle(int hero_hp = 0, int level = 0, int shortcut = 0, int group = 1, bool pair = false)
	{
		gameSystem.GameLib app = FieldTests.field();
		Assert.Equal(13, app.gamPha);
		if (hero_hp > 0)
		{
			app.scr_hensu[555] = (short)hero_hp;
			app.scr_hensu[1276] = 0;
		}
		if (level > 0) { app.scr_hensu[899] = (short)(level - 1); app.scr_hensu[907] = 1; }
		app.sys_save[45] = (sbyte)shortcut;
		if (pair) { app.scr_hensu[431] = app.scr_hensu[1212] = 1; app.scr_hensu[676] = 91; }
		app.scr_hensu[478] = (short)group;
		// The same battle each run: the game's generator (state 1) all zero, whose draw seeds the
		// battle's with 0.
		app.srnd_x[1] = app.srnd_y[1] = app.srnd_z[1] = app.srnd_w[1] = 0;
		app.gamPha = 32;
		Assert.Empty(GameScene.Run(10));
		Assert.Equal(34, app.gamPha);
		return app;
	}

	// Waits for the party's command (btl_pha 2) and presses the keys, or for the battle's end
	// (the result, btl_pha 9, or game over).
	static void turn(gameSystem.GameLib app, params KeyCode[] keys)
	{
		for (int i = 0; i < 400 && app.btl_pha != 2 && app.btl_pha != 9 && app.gamPha == 34; i++) Assert.Empty(GameScene.Run(1));
		if (app.btl_pha != 2 || app.gamPha != 34) return;
		foreach (KeyCode key in keys) Assert.Empty(GameScene.Press(key));
	}

	// On map 1's field after a battle: down to (2, 4), facing the chest (the first key may be
	// taken), whose message shows on the key.
	static void chest_talks(gameSystem.GameLib app)
	{
		Assert.Equal(13, app.gamPha);
		for (int i = 0; i < 3 && app.gchr_y[app.plyIdx] < 240; i++) GameScene.Press(KeyCode.DownArrow);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Contains("You open the chest and find an item.", GameScene.DrawnText());
	}

	static int gold(gameSystem.GameLib app)
	{
		return (app.scr_hensu[469] & 65535) | (app.scr_hensu[470] << 16);
	}

	[Fact]
	public void attacks_win_the_battle_and_the_result_gives_gold_a_level_and_its_skill_back_on_the_field()
	{
		// Level 4: the next level teaches the hero skill 1 (bskill_lv_tbl).
		gameSystem.GameLib app = battle(0, 4);
		Assert.Equal(1, app.btl_ply_max);
		Assert.Equal(3, app.btl_chr_max);
		Assert.Contains("monster_name_tbl1", GameScene.DrawnText());
		// The back key in the target choice returns to the commands.
		turn(app, KeyCode.Return);
		Assert.Equal(7, app.btl_pha);
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Equal(2, app.btl_pha);
		for (int i = 0; i < 10 && app.btl_pha != 9; i++)
		{
			turn(app, KeyCode.Return);
			if (app.btl_pha == 7) Assert.Empty(GameScene.Press(KeyCode.Return));
		}
		Assert.Equal(9, app.btl_pha);
		Assert.Equal(0, app.btl_chr_hp[1] + app.btl_chr_hp[2]);
		Assert.True(app.btl_get_exp > 0);
		int before = gold(app);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(before + app.btl_get_gold, gold(app));
		Assert.Empty(GameScene.Run(40));
		Assert.Equal(4, app.scr_hensu[899]);
		Assert.Contains("chr_name0 skill_name1", GameScene.DrawnText());
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Run(20));
		Assert.Equal(13, app.gamPha);
		// The next battle: the skill learned in the skill list, refused with too few SP, the back
		// key returns to the commands, then used on an enemy.
		app.scr_hensu[478] = 1;
		app.gamPha = 32;
		Assert.Empty(GameScene.Run(10));
		turn(app, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(1, app.btl_pha);
		Assert.Contains(GameScene.DrawnText(), line => line.Contains("skill_name1"));
		int sp = app.btl_chr_sp[0];
		app.btl_chr_sp_write[0] = 1;
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(1, app.btl_pha);
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Equal(2, app.btl_pha);
		app.btl_chr_sp_write[0] = sp;
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		for (int i = 0; i < 60 && app.btl_pha != 5; i++) Assert.Empty(GameScene.Run(1));
		Assert.True(app.btl_chr_sp[0] < sp);
		Assert.True(app.btl_chr_hp[1] < app.btl_chr_hp_max[1] || app.btl_chr_hp[2] < app.btl_chr_hp_max[2]);
	}

	// The fallen enemies' effects and the battle's flag end with it: the field's messages show
	// again, and its menu is the field's.
	[Fact]
	public void after_a_won_battle_the_fields_messages_and_menu_are_the_fields()
	{
		gameSystem.GameLib app = battle(0, 30);
		for (int i = 0; i < 10 && app.btl_pha != 9; i++)
		{
			turn(app, KeyCode.Return);
			if (app.btl_pha == 7) Assert.Empty(GameScene.Press(KeyCode.Return));
		}
		for (int i = 0; i < 5 && app.gamPha != 13; i++)
		{
			Assert.Empty(GameScene.Press(KeyCode.Return));
			Assert.Empty(GameScene.Run(40));
		}
		chest_talks(app);
		// Out of battle, the status screen reaches its member row, whose key opens the name entry.
		FieldTests.read_messages(app);
		foreach (KeyCode key in new[] { KeyCode.Menu, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.Return, KeyCode.UpArrow, KeyCode.Return })
		{
			Assert.Empty(GameScene.Press(key));
		}
		Assert.Equal(1, TextInput.Mode);
	}

	// Left for the title after an enemy fell (the back key's question, yes), the game resumed
	// from its quick save shows the field's messages.
	[Fact]
	public void a_game_resumed_after_leaving_a_battle_for_the_title_shows_the_fields_messages()
	{
		gameSystem.GameLib app = battle();
		for (int i = 0; i < 10; i++)
		{
			turn(app);
			if (app.btl_chr_hp[1] <= 0 || app.btl_chr_hp[2] <= 0) break;
			turn(app, KeyCode.Return);
			if (app.btl_pha == 7) Assert.Empty(GameScene.Press(KeyCode.Return));
		}
		Assert.Equal(2, app.btl_pha);
		foreach (KeyCode key in new[] { KeyCode.Escape, KeyCode.RightArrow, KeyCode.Return })
		{
			Assert.Empty(GameScene.Press(key, 20));
		}
		Assert.Empty(GameScene.Run(200));
		Assert.Equal(7, app.gamPha);
		// Resume, under the cursor.
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		Assert.Empty(GameScene.Run(60));
		chest_talks(app);
	}

	[Fact]
	public void the_item_command_is_refused_with_an_empty_bag_and_else_heals_the_member_from_the_item_list()
	{
		gameSystem.GameLib app = battle();
		turn(app, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(2, app.btl_pha);
		Assert.Equal(4, app.selBtl);
		app.scr_flg[720] = 1;
		app.scr_flg[722] = 1;
		Assert.True(app.btl_chr_hp[0] < app.btl_chr_hp_max[0]);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(1, app.btl_pha);
		// The list: the heal item and the revive item (greyed: no one is down, jyogai_chk).
		Assert.Contains(GameScene.DrawnText(), line => line.Contains("item_nam2"));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(0, app.scr_flg[720]);
		for (int i = 0; i < 60 && app.btl_pha != 5; i++) Assert.Empty(GameScene.Run(1));
		Assert.Equal(app.btl_chr_hp_max[0], app.btl_chr_hp[0]);
	}

	[Fact]
	public void the_first_weapon_lowers_the_stats_of_the_enemy_it_strikes()
	{
		gameSystem.GameLib app = battle();
		for (int i = 0; i < 10 && (app.btl_chr_stat[1] & 0xF0) == 0; i++)
		{
			turn(app, KeyCode.Return);
			if (app.btl_pha == 7) Assert.Empty(GameScene.Press(KeyCode.Return));
			Assert.Empty(GameScene.Run(30));
		}
		Assert.Equal(0xF0, app.btl_chr_stat[1] & 0xF0);
	}

	[Fact]
	public void with_the_shortcut_on_a_far_stronger_party_wins_at_once()
	{
		gameSystem.GameLib app = battle(0, 30, 1);
		for (int i = 0; i < 100 && app.btl_pha != 9; i++) Assert.Empty(GameScene.Run(1));
		Assert.Equal(9, app.btl_pha);
		Assert.Equal(0, app.btl_chr_hp[1] + app.btl_chr_hp[2]);
		Assert.Equal(0, app.btl_chr_turn[0]);
	}

	[Fact]
	public void a_struck_chest_breaks_open()
	{
		gameSystem.GameLib app = battle(0, 0, 0, 2);
		Assert.Equal(1, app.takara_num);
		turn(app, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
		for (int i = 0; i < 300 && !app.kibako_open_chr_flg[1]; i++) Assert.Empty(GameScene.Run(1));
		// The blow leaves it standing (90 HP), opened and marked as found.
		Assert.True(app.btl_chr_hp[2] > 0);
		Assert.Equal(0, app.takara_num);
		Assert.NotEqual(0, app.btl_chr_flg[2] & (1 << 17));
	}

	[Fact]
	public void a_guard_lasts_until_the_next_turn_and_the_closed_chest_takes_none()
	{
		gameSystem.GameLib app = battle(0, 0, 0, 2);
		turn(app, KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(1, app.btl_chr_flg[0] & 1);
		turn(app);
		Assert.Equal(2, app.btl_pha);
		Assert.Equal(0, app.btl_chr_flg[0] & 1);
		Assert.Equal(0, app.btl_chr_turn[2]);
	}

	[Fact]
	public void the_select_key_under_auto_gives_the_keys_back_at_the_next_turn()
	{
		gameSystem.GameLib app = battle();
		turn(app, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Assert.True(app.btl_auto_flg);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		turn(app);
		Assert.Equal(2, app.btl_pha);
		Assert.False(app.btl_auto_flg);
	}

	// Member 1's first skill (2, an element's kind) strikes the first standing enemy for its SP.
	[Fact]
	public void the_second_members_skill_of_a_kind_strikes_for_its_sp()
	{
		gameSystem.GameLib app = battle(0, 0, 0, 1, true);
		for (int i = 0; i < 4 && app.btl_act_que_tbl[0] != 1; i++) turn(app, KeyCode.DownArrow, KeyCode.Return);
		turn(app, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(1, app.btl_pha);
		Assert.Equal(2, app.have_item_list[0]);
		int sp = app.btl_chr_sp[1];
		Assert.Empty(GameScene.Press(KeyCode.Return));
		for (int i = 0; i < 60 && app.btl_pha != 5; i++) Assert.Empty(GameScene.Run(1));
		Assert.True(app.btl_chr_sp[1] < sp);
		Assert.True(app.btl_chr_hp[2] < app.btl_chr_hp_max[2] || app.btl_chr_hp[3] < app.btl_chr_hp_max[3]);
	}

	[Fact]
	public void a_member_with_the_chain_weapon_joins_the_attack()
	{
		gameSystem.GameLib app = battle(0, 0, 0, 1, true);
		Assert.Equal(2, app.btl_ply_max);
		for (int i = 0; i < 20 && app.btl_pha != 9 && !app.renkei_atk_clr_flg[1] && app.renkei_atk_chr_idx[1] <= 0; i++)
		{
			turn(app, KeyCode.Return);
			if (app.btl_pha == 7) Assert.Empty(GameScene.Press(KeyCode.Return));
			Assert.Empty(GameScene.Run(5));
		}
		Assert.True(app.renkei_atk_chr_idx[1] > 0);
	}

	[Fact]
	public void a_lost_battle_asks_for_points_it_lacks_and_giving_up_returns_to_the_title()
	{
		gameSystem.GameLib app = battle(1);
		for (int i = 0; i < 10 && app.gamPha == 34; i++) turn(app, KeyCode.DownArrow, KeyCode.Return);
		Assert.Empty(GameScene.Run(10));
		Assert.Equal(39, app.gamPha);
		// Continue, without a revive item or points: the box says they are too few.
		Assert.Empty(GameScene.Press(KeyCode.UpArrow));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(2, app.q_active2);
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Equal(0, app.q_active2);
		Assert.Empty(GameScene.Press(KeyCode.DownArrow));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(3, app.q_active2);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Empty(GameScene.Run(60));
		Assert.Equal(7, app.gamPha);
	}

	[Fact]
	public void continuing_with_the_revive_item_fights_the_same_enemies_again()
	{
		gameSystem.GameLib app = battle(1);
		app.scr_flg[600 + 379 - 330] = 1;
		for (int i = 0; i < 10 && app.gamPha == 34; i++) turn(app, KeyCode.DownArrow, KeyCode.Return);
		Assert.Empty(GameScene.Run(10));
		Assert.Equal(39, app.gamPha);
		Assert.Empty(GameScene.Press(KeyCode.UpArrow));
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(1, app.q_active2);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		for (int i = 0; i < 80 && app.gamPha != 34; i++) Assert.Empty(GameScene.Run(1));
		Assert.Equal(34, app.gamPha);
		Assert.Equal(1, app.btl_retry_flg);
		Assert.Equal(0, app.scr_flg[600 + 379 - 330]);
		Assert.Equal(new short[] { 0, 1, -1, -1 }, app.now_monster_group_tbl);
		Assert.Equal(30, app.btl_chr_hp[1]);
	}
}
