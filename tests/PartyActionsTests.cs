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
	public void the_party_splits_leaving_the_follower_and_rejoins_only_on_its_cell()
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
}
