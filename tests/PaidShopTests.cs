using UnityEngine;
using Xunit;

// The paid-shop button of the title (phases 80/81): kakin_chk_ctrl on its page 5, the question
// whose first answer goes to the store page.
[Collection("persistent data")]
public class PaidShopTests
{
	static string folder;

	// The title menu with the cursor moved to the shop button (no94, lower right), then pressed.
	static gameSystem.GameLib shop_from_title()
	{
		Application.systemLanguage = SystemLanguage.English;
		Application.LastOpenedURL = null;
		folder = StartTests.fresh_folder();
		GameScene.Load(folder);
		GameScene.Run(200);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.Return);
		GameScene.Press(KeyCode.DownArrow);
		GameScene.Press(KeyCode.RightArrow);
		Assert.Equal(5, GameScene.App.selNum);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		return GameScene.App;
	}

	static sbyte stored_review_flag()
	{
		return (sbyte)System.IO.File.ReadAllBytes(System.IO.Path.Combine(folder, "savedata0"))[gameSystem.KEY_DIR_18];
	}

	[Fact]
	public void the_shop_button_asks_and_back_returns_to_the_title()
	{
		gameSystem.GameLib app = shop_from_title();
		Assert.Equal(81, app.gamPha);
		Assert.Equal(5, app.selGrp);
		Assert.Contains("Yes  No", GameScene.DrawnText());
		Assert.Empty(GameScene.Press(KeyCode.Escape));
		Assert.Equal(7, app.gamPha);
		Assert.Null(Application.LastOpenedURL);
		Assert.Equal(0, app.sys_save[gameSystem.KEY_DIR_18]);
	}

	[Fact]
	public void yes_opens_the_store_page_and_the_system_save_keeps_it()
	{
		gameSystem.GameLib app = shop_from_title();
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.StartsWith("market://details?id=", Application.LastOpenedURL);
		Assert.Equal(1, stored_review_flag());
		Assert.Equal(7, app.gamPha);
	}

	[Fact]
	public void no_returns_to_the_title_without_the_store_page()
	{
		gameSystem.GameLib app = shop_from_title();
		// Page 5 turns its answer over with the key bits 1 and 8 (up and down here).
		GameScene.Press(KeyCode.DownArrow);
		Assert.Equal(1, app.selAsk);
		Assert.Empty(GameScene.Press(KeyCode.Return));
		Assert.Equal(7, app.gamPha);
		Assert.Null(Application.LastOpenedURL);
		Assert.Equal(0, stored_review_flag());
	}

	[Fact]
	public void a_cracked_install_has_no_shop_button()
	{
		try
		{
			Binding.CrackCode = 1;
			Application.systemLanguage = SystemLanguage.English;
			GameScene.Load(StartTests.fresh_folder());
			GameScene.Run(200);
			GameScene.Press(KeyCode.Return);
			GameScene.Press(KeyCode.Return);
			Assert.DoesNotContain(GameScene.DrawnText(), row => row.Contains("no94"));
			for (int i = 0; i < 6; i++)
			{
				GameScene.Press(KeyCode.RightArrow);
				GameScene.Press(KeyCode.DownArrow);
				Assert.NotEqual(5, GameScene.App.selNum);
			}
		}
		finally
		{
			Binding.CrackCode = 0;
		}
	}
}
