using System.Reflection;
using UnityEngine;
using Xunit;

// The event script engine: the first map's opening event through the game's loader, VM and message
// window.
[Collection("persistent data")]
public class EventScriptTests
{
	static object call(string method, params object[] args)
	{
		return typeof(gameSystem).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Glb.Wk.game_system, args);
	}

	// The title with consent given (the "eula" file GSYS.eulaCheck reads), then the first map's script
	// (map 1, place 0: scr4) through the loader the map load runs.
	static gameSystem.GameLib opening()
	{
		string dir = StartTests.fresh_folder();
		System.IO.Directory.CreateDirectory(dir);
		System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "eula"), "1.0");
		Application.systemLanguage = SystemLanguage.English;
		GameScene.Load(dir);
		GameScene.Run(200);
		// The first press at the title only switches the game to key control.
		GameScene.Press(KeyCode.Return);
		gameSystem.GameLib app = GameScene.App;
		call("scr_data_read", app, 4);
		app.gamPha = 10;
		app.eveChrCnt = 1;
		return app;
	}

	// A field frame's script part: the VM (run_scr's scr_go), then the message window (cock_wrt's
	// scr_msg_draw) and msg_game_ctrl.
	static void frames(gameSystem.GameLib app, int n, KeyCode? key = null)
	{
		for (int i = 0; i < n; i++)
		{
			if (key != null && i == 0) Input.PressKey(key.Value);
			Assert.Empty(GameScene.Run(1));
			call("scr_go", app, 0);
			call("scr_msg_draw", app);
			call("msg_game_ctrl", app);
		}
	}

	[Fact]
	public void opening_messages_show_and_advance_with_the_key()
	{
		gameSystem.GameLib app = opening();
		frames(app, 30);
		Assert.Equal("%N000%h001Welcome, traveller.", app.scr_msg[0]);
		Assert.Equal("This is the first map.", app.scr_msg[1]);
		Assert.True(app.scr_msg_put_cnt < app.scr_msg_cnt_max);
		// The name plate and the bust-up of the speaker.
		Assert.Equal(0, app.name_win_cod);
		Assert.Equal(1, app.bupOldNum[0]);
		// The first press puts the page out whole, the second goes on.
		frames(app, 10, KeyCode.Return);
		Assert.Equal(app.scr_msg_cnt_max, app.scr_msg_put_cnt);
		frames(app, 10, KeyCode.Return);
		Assert.Equal("%N999%h300Are you ready?", app.scr_msg[0]);
		Assert.Equal(999, app.name_win_cod);
		Assert.Equal(0, app.bupOldNum[0]);
		// A choice: the question, then its answers with the question kept above them.
		frames(app, 10, KeyCode.Return);
		frames(app, 10, KeyCode.Return);
		Assert.Equal(2, app.scr_msg_wait);
		Assert.Equal("%N999%h300Are you ready?", app.bk_scr_msg[0]);
		Assert.Equal(4, app.uin_cnt_copy);
		// Down moves the cursor to No, the key takes it.
		frames(app, 10, KeyCode.DownArrow);
		frames(app, 30, KeyCode.Return);
		Assert.Equal("Rest a while, then.", app.scr_msg[0]);
		Assert.Equal(1, app.scr_hensu[255]);
		frames(app, 10, KeyCode.Return);
		frames(app, 10, KeyCode.Return);
		Assert.Equal(-1, app.scr_msg_idx);
		Assert.Equal(0, app.scr_msg_wait);
		Assert.Equal(1, app.scr_flg[4000]);
	}

	[Fact]
	public void a_map_loaded_again_after_the_opening_does_not_replay_it()
	{
		gameSystem.GameLib app = opening();
		app.scr_flg[4000] = 1;
		call("scr_data_read", app, 4);
		frames(app, 30);
		// Label 0 jumps straight to the idle loop: no message, the script waits at its CEND.
		Assert.Equal(-1, app.scr_msg_idx);
		Assert.Equal(0, app.scr_msg_wait);
		Assert.Equal(string.Empty, app.scr_msg[0]);
	}
}
