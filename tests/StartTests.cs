using UnityEngine;
using Xunit;

// The game started as the player starts it: the scene, CHK_GSYS, GSYS, then frames.
[Collection("persistent data")]
public class StartTests
{
	static string fresh_folder()
	{
		return System.IO.Path.Combine(System.IO.Path.GetTempPath(), "start-" + System.Guid.NewGuid().ToString("N"));
	}

	[Fact]
	public void first_launch_in_english_stores_language_and_system_save_and_reaches_the_title()
	{
		string dir = fresh_folder();
		Application.systemLanguage = SystemLanguage.English;
		GameScene.Load(dir);
		Assert.Empty(GameScene.Run(200));
		Assert.Equal(7, GameScene.App.gamPha);
		Assert.Equal(1, CHK_GSYS.getLanguage());
		Assert.False(gameSystem.japan);
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dir, "savedata0")));
		Assert.Equal(1, GameScene.App.sys_save[0]);
	}

	[Fact]
	public void second_launch_keeps_the_language_and_reads_the_system_save()
	{
		string dir = fresh_folder();
		Application.systemLanguage = SystemLanguage.English;
		GameScene.Load(dir);
		GameScene.Run(200);
		int stamps = GameScene.App.sys_save[193];
		// The second launch's system language no longer counts: the stored choice does.
		Application.systemLanguage = SystemLanguage.Japanese;
		GameScene.Load(dir);
		Assert.Empty(GameScene.Run(200));
		Assert.Equal(7, GameScene.App.gamPha);
		Assert.Equal(1, CHK_GSYS.getLanguage());
		Assert.False(gameSystem.japan);
		// Read back, not made anew: the same day gives no second daily stamp.
		Assert.Equal(stamps, GameScene.App.sys_save[193]);
		Assert.Equal(1, stamps);
	}
}
