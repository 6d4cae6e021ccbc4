using UnityEngine;
using Xunit;

// The world map viewer, the fairy garden and the ending, reached from the field as the player
// plays them.
[Collection("persistent data")]
public class WorldMapGardenEndingTests
{
	// A new game on the field with its opening messages read through (consent given by the "eula"
	// file).
	static gameSystem.GameLib field()
	{
		string dir = StartTests.fresh_folder();
		System.IO.Directory.CreateDirectory(dir);
		System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "eula"), "1.0");
		Application.systemLanguage = SystemLanguage.English;
		GameScene.Load(dir);
		GameScene.Run(200);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.RightArrow);
		GameScene.Press(KeyCode.Return);
		GameScene.Run(100);
		gameSystem.GameLib app = GameScene.App;
		for (int i = 0; i < 30 && (app.scr_msg_idx != -1 || app.scr_msg_wait != 0); i++)
		{
			GameScene.Press(KeyCode.Return);
		}
		Assert.Empty(GameScene.Run(10));
		Assert.Equal(13, app.gamPha);
		return app;
	}

	[Fact]
	public void map_key_opens_the_world_map_once_allowed_and_the_back_key_returns_to_the_field()
	{
		gameSystem.GameLib app = field();
		Assert.Empty(GameScene.Press(KeyCode.JoystickButton1));
		Assert.Equal(13, app.gamPha);
		app.scr_flg[138] = 1;
		Assert.Empty(GameScene.Press(KeyCode.JoystickButton1));
		Assert.Equal(41, app.gamPha);
		Assert.Contains("map_str1", GameScene.DrawnText());
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Contains("map_str1no343map_str_sub1_0", GameScene.DrawnText());
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Equal(41, app.gamPha);
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Equal(13, app.gamPha);
	}
}
