using UnityEngine;
using Xunit;
using static StartTests;

// Saving and loading through the game's save and load screens, the title's Continue and Resume,
// and the clear save.
[Collection("persistent data")]
public class SaveLoadTests
{
	// A new game on the first map with the opening event done, consent given in the folder.
	static gameSystem.GameLib field(string dir)
	{
		load_consented(dir);
		GameScene.Run(200);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		GameScene.Run(20);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		GameScene.Run(200);
		for (int i = 0; i < 6; i++)
		{
			GameScene.Press(KeyCode.Return, 30);
		}
		Assert.Equal(13, GameScene.App.gamPha);
		return GameScene.App;
	}

	// The menu key, the system entry (up four, right), its first place Save, then File 1 and Yes.
	internal static void save_to_file_1(gameSystem.GameLib app)
	{
		foreach (KeyCode key in new[] { KeyCode.Menu, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return })
		{
			Assert.Empty(GameScene.Press(key));
		}
		Assert.Equal(25, app.sys_menu_pha);
		Assert.Contains("File １", GameScene.DrawnText());
		Assert.Empty(GameScene.Press(KeyCode.Return, 20));
		Assert.Equal(26, app.sys_menu_pha);
		Assert.Empty(GameScene.Press(KeyCode.RightArrow, 20));
		Assert.Empty(GameScene.Press(KeyCode.Return, 20));
		Assert.Equal(27, app.sys_menu_pha);
	}

	// A new launch on the same folder, then the title menu (two presses: key control, then the menu).
	internal static gameSystem.GameLib title(string dir)
	{
		GameScene.Load(dir);
		Assert.Empty(GameScene.Run(200));
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		Assert.Empty(GameScene.Run(30));
		return GameScene.App;
	}

	static int items(gameSystem.GameLib app)
	{
		int n = 0;
		for (int i = 0; i < 330; i++)
		{
			n += app.scr_flg[720 + i];
		}
		return n;
	}

	[Fact]
	public void a_save_loaded_after_a_restart_gives_back_map_cell_gold_and_items()
	{
		string dir = StartTests.fresh_folder();
		gameSystem.GameLib app = field(dir);
		GameScene.Press(KeyCode.RightArrow, 30);
		GameScene.Press(KeyCode.DownArrow, 30);
		app.scr_hensu[469] = 1234;
		app.scr_flg[720 + 1] = 3;
		Assert.NotEqual(120, app.gchr_x[app.plyIdx]);
		int x = app.gchr_x[app.plyIdx], y = app.gchr_y[app.plyIdx], map = app.scr_hensu[460], bag = items(app);
		save_to_file_1(app);
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dir, "savedata2")));

		app = title(dir);
		// Continue, on the right of New game; File 1 shows its gold; Yes loads it.
		GameScene.Press(KeyCode.RightArrow);
		GameScene.Press(KeyCode.RightArrow);
		Assert.Empty(GameScene.Press(KeyCode.Return, 20));
		Assert.Equal(21, app.gamPha);
		Assert.Contains(GameScene.DrawnText(), line => line.StartsWith("1234"));
		GameScene.Press(KeyCode.Return, 20);
		GameScene.Press(KeyCode.RightArrow, 20);
		GameScene.Press(KeyCode.Return, 20);
		GameScene.Run(200);
		Assert.Equal(13, app.gamPha);
		Assert.Equal(map, app.scr_hensu[460]);
		Assert.Equal(x, app.gchr_x[app.plyIdx]);
		Assert.Equal(y, app.gchr_y[app.plyIdx]);
		Assert.Equal(1234, app.scr_hensu[469]);
		Assert.Equal(bag, items(app));
	}

	// Loaded on the foggy second map from the field's menu (System, Load, File 1, Yes), the save of
	// the first comes back with the menu closed, its panel gone, no fog, the leader facing the way
	// it was saved.
	[Fact]
	public void a_save_loaded_from_the_field_menu_closes_it_clears_the_fog_and_keeps_the_facing()
	{
		gameSystem.GameLib app = field(StartTests.fresh_folder());
		GameScene.Press(KeyCode.DownArrow, 30);
		GameScene.Press(KeyCode.UpArrow, 30);
		int muki = app.gchr_muki[app.plyIdx];
		save_to_file_1(app);
		for (int i = 0; i < 4; i++) GameScene.Press(KeyCode.Escape, 20);
		FieldTests.second_map(app);
		Assert.True(Glb.Wk.game_system.GetCamera<WaveFog>().enabled);
		Assert.NotEqual(muki, app.gchr_muki[app.plyIdx]);
		foreach (KeyCode key in new[] { KeyCode.Menu, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return })
		{
			Assert.Empty(GameScene.Press(key, 20));
		}
		foreach (KeyCode key in new[] { KeyCode.Return, KeyCode.RightArrow, KeyCode.Return })
		{
			Assert.Empty(GameScene.Press(key, 20));
		}
		Assert.Empty(GameScene.Run(200));
		Assert.Equal(13, app.gamPha);
		Assert.Equal(1, app.scr_hensu[460]);
		Assert.DoesNotContain(GameScene.DrawnText(), line => line.Contains("Lv 1"));
		Assert.False(Glb.Wk.game_system.GetCamera<WaveFog>().enabled);
		Assert.Equal(muki, app.gchr_muki[app.plyIdx]);
	}

	[Fact]
	public void the_ring_menus_save_icon_opens_the_save_screen_which_back_leaves()
	{
		gameSystem.GameLib app = field(StartTests.fresh_folder());
		Assert.Empty(GameScene.Tap(911, 314));
		Assert.Equal(1, app.menu_open_flg);
		Assert.Empty(GameScene.Tap(911, 231));
		Assert.Equal(1, app.scut_save_flg);
		Assert.Equal(25, app.sys_menu_pha);
		Assert.Contains("File １", GameScene.DrawnText());
		Assert.Empty(GameScene.Press(KeyCode.Escape, 20));
		Assert.Equal(0, app.mnuFlg);
		Assert.Equal(0, app.scut_save_flg);
	}

	[Fact]
	public void the_back_key_on_the_field_returns_to_the_title_after_its_question()
	{
		gameSystem.GameLib app = field(StartTests.fresh_folder());
		Assert.Empty(GameScene.Press(KeyCode.Escape, 20));
		Assert.Contains("Return to title?", GameScene.DrawnText());
		GameScene.Press(KeyCode.RightArrow, 20);
		// The question takes the arrow: the leader stays on (2, 2).
		Assert.Equal(120, app.gchr_x[app.plyIdx]);
		Assert.Empty(GameScene.Press(KeyCode.Return, 60));
		Assert.Equal(7, app.gamPha);
	}

	[Fact]
	public void an_empty_slot_cannot_be_loaded()
	{
		string dir = StartTests.fresh_folder();
		save_to_file_1(field(dir));
		gameSystem.GameLib app = title(dir);
		GameScene.Press(KeyCode.RightArrow);
		GameScene.Press(KeyCode.RightArrow);
		GameScene.Press(KeyCode.Return, 20);
		// File 2 is empty: the key asks nothing and the load screen stays.
		Assert.Empty(GameScene.Press(KeyCode.RightArrow, 20));
		Assert.Equal(1, app.menu_csr);
		Assert.Empty(GameScene.Press(KeyCode.Return, 20));
		Assert.Equal(21, app.sys_menu_pha);
		Assert.Equal(21, app.gamPha);
	}

	[Fact]
	public void every_save_writes_the_quick_save_that_the_title_resumes()
	{
		string dir = StartTests.fresh_folder();
		gameSystem.GameLib app = field(dir);
		app.scr_hensu[469] = 777;
		save_to_file_1(app);
		Assert.Equal(1, app.sys_save[17]);
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dir, "savedata5")));
		app = title(dir);
		// quick_save_chk puts the cursor on Resume.
		Assert.Equal(1, app.selNum);
		GameScene.Press(KeyCode.Return, 20);
		GameScene.Run(200);
		Assert.Equal(13, app.gamPha);
		Assert.Equal(777, app.scr_hensu[469]);
	}

	[Fact]
	public void the_clear_save_writes_its_copy_then_asks_to_return_to_the_title()
	{
		string dir = StartTests.fresh_folder();
		gameSystem.GameLib app = field(dir);
		// The credits' last page, as phase 44 does after CLRSAV prepared the copy in mem_hensu.
		System.Array.Copy(app.scr_hensu, app.mem_hensu, 6000);
		System.Array.Copy(app.scr_flg, app.mem_flg, 7000);
		app.mem_hensu[371] = 1;
		app.gamPha = 24;
		app.clr_save_flg = 1;
		app.title_jump = 1;
		call("clear_save_make", app);
		Assert.Empty(GameScene.Run(20));
		Assert.Equal(25, app.gamPha);
		GameScene.Press(KeyCode.Return, 20);
		GameScene.Press(KeyCode.RightArrow, 20);
		Assert.Empty(GameScene.Press(KeyCode.Return, 20));
		Assert.Equal(27, app.sys_menu_pha);
		Assert.Equal(1, app.sav_tmp_dat[0][0] >> 1 & 3);
		// Past the notice, the end soft key asks "return to title?"; its first answer goes there.
		GameScene.Press(KeyCode.Return, 20);
		Assert.Empty(GameScene.Tap(900, 550, 20));
		Assert.Equal(1, app.genCnt);
		GameScene.Press(KeyCode.LeftArrow, 20);
		GameScene.Press(KeyCode.Return, 20);
		Assert.Empty(GameScene.Run(100));
		Assert.Equal(7, app.gamPha);
	}
}
