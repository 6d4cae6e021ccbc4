using System.Linq;
using UnityEngine;
using Xunit;

// The event script engine: the first map's opening event, from New game through the map load that
// loads its script, the VM and the message window.
[Collection("persistent data")]
public class EventScriptTests
{
	// New game with consent already given, then the map load and the field, where the opening's
	// first page types out.
	static gameSystem.GameLib opening()
	{
		FieldTests.new_game();
		for (int i = 0; i < 200 && !(GameScene.App.gamPha == 13 && shows("Welcome, traveller.")); i++)
		{
			Assert.Empty(GameScene.Run(1));
		}
		Assert.Equal(13, GameScene.App.gamPha);
		return GameScene.App;
	}

	static bool shows(string text)
	{
		return GameScene.DrawnText().Any(line => line.Contains(text));
	}

	[Fact]
	public void opening_messages_show_and_advance_with_the_key()
	{
		gameSystem.GameLib app = opening();
		Assert.True(shows("Welcome, traveller."));
		// The name plate and the bust-up of the speaker (%N000, %h001).
		Assert.Equal(0, app.name_win_cod);
		Assert.Equal(1, app.bupOldNum[0]);
		// Typing: with the sound effects on, each frame that puts out characters ticks on channel 1.
		Assert.True(app.scr_msg_put_cnt < app.scr_msg_cnt_max);
		app.sys_save[26] = 1;
		Velroren.SndDrv.se_stop(1);
		GameScene.Run(1);
		Assert.Contains(9, Velroren.SndDrv.se_que[1]);
		// The first press puts the page out whole, the second goes on.
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(app.scr_msg_cnt_max, app.scr_msg_put_cnt);
		Assert.True(shows("This is the first map."));
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		Assert.True(shows("Are you ready?"));
		Assert.Equal(999, app.name_win_cod);
		Assert.Equal(0, app.bupOldNum[0]);
		// A choice: its answers, the question kept above them; down moves to No, the key takes it.
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(2, app.scr_msg_wait);
		Assert.True(shows("Yes") && shows("No") && shows("Are you ready?"));
		GameScene.Press(KeyCode.DownArrow);
		Assert.Empty(GameScene.Press(KeyCode.Return, 30));
		Assert.Equal(1, app.scr_hensu[255]);
		GameScene.Press(KeyCode.Return);
		Assert.True(shows("Rest a while, then."));
		GameScene.Press(KeyCode.Return);
		// The event is over: no message holds the field and the script waits in its idle loop.
		Assert.Empty(GameScene.Run(10));
		Assert.Equal(-1, app.scr_msg_idx);
		Assert.Equal(0, app.scr_msg_wait);
		Assert.Equal(1, app.scr_flg[4000]);
		Assert.False(shows("Rest a while, then."));
	}

	[Fact]
	public void a_map_loaded_again_after_the_opening_does_not_replay_it()
	{
		gameSystem.GameLib app = opening();
		app.scr_flg[4000] = 1;
		app.gamPha = 11;
		Assert.Empty(GameScene.Run(60));
		// Label 0 jumps straight to the idle loop: no message, the script waits at its CEND.
		Assert.Equal(13, app.gamPha);
		Assert.Equal(-1, app.scr_msg_idx);
		Assert.Equal(0, app.scr_msg_wait);
		Assert.False(shows("Welcome, traveller."));
	}
}
