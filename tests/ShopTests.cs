using System.Linq;
using UnityEngine;
using Xunit;

// The shopkeeper (cell (1, 6)) and the innkeeper ((5, 1)) of map 1.
[Collection("persistent data")]
public class ShopTests
{
	// New game with consent given, the opening read through: the leader on (2, 2) with 3000 gold.
	internal static gameSystem.GameLib field()
	{
		gameSystem.GameLib app = FieldTests.field();
		Assert.Empty(GameScene.Run(20));
		return app;
	}

	static void press(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
		{
			Assert.Empty(GameScene.Press(key));
		}
	}

	static int gold(gameSystem.GameLib app)
	{
		return (app.scr_hensu[469] & 0xffff) | app.scr_hensu[470] << 16;
	}

	static bool shows(string text)
	{
		return GameScene.DrawnText().Any(line => line.Contains(text));
	}

	// Beside a keeper, the key talks to it, up to its question.
	static void talk(gameSystem.GameLib app)
	{
		for (int i = 0; i < 10 && app.scr_msg_wait != 2; i++)
		{
			press(KeyCode.Return);
		}
		Assert.Equal(2, app.scr_msg_wait);
	}

	// The shopkeeper's counter (0 items, 1 weapons, 2 the guild), then its answer (0 buy, 1 sell).
	internal static void counter(gameSystem.GameLib app, int kind, int answer)
	{
		to_shop(app);
		talk(app);
		for (int i = 0; i < kind; i++)
		{
			press(KeyCode.DownArrow);
		}
		press(KeyCode.Return);
		for (int i = 0; i < 10 && app.scr_msg_wait != 2; i++)
		{
			press(KeyCode.Return);
		}
		for (int i = 0; i < answer; i++)
		{
			press(KeyCode.DownArrow);
		}
		press(KeyCode.Return);
	}

	// From the start down, left of the chest, beside the shopkeeper on (1, 5) (the first key after
	// the opening may be taken by its end).
	static void to_shop(gameSystem.GameLib app)
	{
		foreach ((KeyCode key, int x, int y) in new[] { (KeyCode.DownArrow, 2, 3), (KeyCode.DownArrow, 2, 4), (KeyCode.LeftArrow, 1, 4), (KeyCode.DownArrow, 1, 5) })
		{
			for (int i = 0; i < 2 && (app.gchr_x[app.plyIdx] != x * 60 || app.gchr_y[app.plyIdx] != y * 60); i++)
			{
				press(key);
			}
		}
		Assert.Equal(60, app.gchr_x[app.plyIdx]);
		Assert.Equal(300, app.gchr_y[app.plyIdx]);
	}

	[Fact]
	public void buying_takes_the_gold_of_the_count_on_the_drum_and_a_row_the_purse_cannot_pay_opens_nothing()
	{
		gameSystem.GameLib app = field();
		counter(app, 0, 0);
		Assert.Equal(1, app.scr_hensu[462]);
		Assert.Equal(3, app.mnuMax);
		Assert.True(shows("item_nam1"));
		// Each row under its own item's name: the seed, 240, on row 2.
		Assert.True(shows("item_nam240"));
		// Item 1 at 1000 gold: the drum counts 1, 2, 3 (all that 3000 gold pays), then yes.
		press(KeyCode.RightArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow);
		Assert.Equal(3000, app.shop_all_price);
		press(KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(0, gold(app));
		Assert.Equal(3, app.scr_flg[720 + 1]);
		press(KeyCode.Return);
		Assert.Equal(0, app.shop_sel_flg);
		// Nothing left to pay with: the row's key opens no drum.
		press(KeyCode.Return);
		Assert.Equal(0, app.shop_sel_flg);
		Assert.Equal(0, app.shop_all_price);
		// The back key leaves the list for the shopkeeper's question.
		press(KeyCode.Escape);
		Assert.Equal(0, app.scr_hensu[462]);
	}

	[Fact]
	public void a_night_at_the_inn_costs_ten_gold_and_fills_hp_and_sp_and_too_little_gold_is_refused()
	{
		gameSystem.GameLib app = field();
		int chr = app.scr_hensu[430];
		app.scr_hensu[555 + chr] = 1;
		app.scr_hensu[571 + chr] = 0;
		// Two steps right, beside the innkeeper (the first key after the opening may be taken by its end).
		for (int i = 0; i < 3 && app.gchr_x[app.plyIdx] < 240; i++)
		{
			press(KeyCode.RightArrow);
		}
		talk(app);
		press(KeyCode.Return);
		for (int i = 0; i < 10 && app.scr_msg_idx != -1; i++)
		{
			press(KeyCode.Return);
		}
		Assert.Equal(2990, gold(app));
		Assert.Equal(40, app.scr_hensu[555 + chr]);
		Assert.Equal(10, app.scr_hensu[571 + chr]);

		app.scr_hensu[469] = 5;
		app.scr_hensu[555 + chr] = 1;
		talk(app);
		press(KeyCode.Return);
		bool refused = false;
		for (int i = 0; i < 10 && (app.scr_msg_idx != -1 || app.scr_msg_wait != 0); i++)
		{
			press(KeyCode.Return);
			refused |= shows("You have too little gold.");
		}
		Assert.True(refused);
		Assert.Equal(5, gold(app));
		Assert.Equal(1, app.scr_hensu[555 + chr]);
	}

	[Fact]
	public void selling_pays_half_the_price_a_piece_for_items_and_exchange_items_but_not_the_daily_stamp()
	{
		gameSystem.GameLib app = field();
		app.scr_flg[720] = 4;
		app.scr_flg[615] = 2;
		counter(app, 0, 1);
		Assert.Equal(2, app.scr_hensu[462]);
		// The daily stamp (387), which a new game holds, has no price and is not offered.
		Assert.Equal(1, app.scr_flg[600 + 387 - 330]);
		Assert.Equal(2, app.mnuMax);
		Assert.Equal(new short[] { 0, 345 }, app.shop_item_list.Take(2));
		// All four of item 0 at 5 gold: the drum counts up to what is held.
		press(KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow);
		Assert.Equal(5, app.shop_all_price);
		press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow);
		Assert.Equal(20, app.shop_all_price);
		press(KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(3020, gold(app));
		Assert.Equal(0, app.scr_flg[720]);
		// The list is made again without the item sold: the exchange item, 25 gold.
		press(KeyCode.Return);
		Assert.Equal(1, app.mnuMax);
		press(KeyCode.Return, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(3045, gold(app));
		Assert.Equal(1, app.scr_flg[615]);
	}

	[Fact]
	public void the_guild_sells_for_its_coins_the_revive_and_sub_quest_items_too_and_leaves_the_gold()
	{
		gameSystem.GameLib app = field();
		counter(app, 2, 0);
		Assert.Equal(7, app.scr_hensu[462]);
		Assert.Equal(4, app.shop_mode);
		Assert.Equal(20, (app.scr_hensu[416] & 0xffff) | app.scr_hensu[417] << 16);
		// Two of item 0 at 5 coins.
		press(KeyCode.Return, KeyCode.DownArrow, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(10, (app.scr_hensu[416] & 0xffff) | app.scr_hensu[417] << 16);
		Assert.Equal(2, app.scr_flg[720]);
		Assert.Equal(3000, gold(app));
		// The second row is the revive item 379 at 6 coins, the third sub-quest 100's item 330.
		Assert.True(shows("item_nam379"));
		Assert.True(shows("item_nam330"));
		press(KeyCode.Return, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(4, (app.scr_hensu[416] & 0xffff) | app.scr_hensu[417] << 16);
		Assert.Equal(1, app.scr_flg[600 + 379 - 330]);
	}

	[Fact]
	public void selling_a_weapon_asks_from_no_whatever_the_purchase_answered()
	{
		gameSystem.GameLib app = field();
		counter(app, 1, 0);
		// One of the first weapon, yes (the answer left on 1), then out of the list.
		press(KeyCode.Return, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return, KeyCode.Return, KeyCode.Escape);
		for (int i = 0; i < 10 && app.scr_msg_idx != -1; i++) press(KeyCode.Return);
		int paid = gold(app);
		counter(app, 1, 1);
		// The weapon marked, the sell button, its question: no is chosen until the keys move.
		press(KeyCode.Return, KeyCode.DownArrow, KeyCode.Return);
		Assert.Equal(gameSystem.KEY_DIR_SC_UP, app.shop_sel_flg);
		Assert.Equal(0, app.selAsk);
		press(KeyCode.Return);
		Assert.Equal(paid, gold(app));
	}

	[Fact]
	public void a_special_weapon_with_its_slots_is_sold_once()
	{
		gameSystem.GameLib app = field();
		counter(app, 1, 0);
		// The first weapon, then the shop's three special weapons (150 + slot).
		Assert.Equal(4, app.mnuMax);
		Assert.Equal(new short[] { 0, 150, 151, 152 }, app.have_item_list.Take(4));
		int price = app.shop_price_list[1];
		press(KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(1, app.shop_sel_flg);
		press(KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
		Assert.Equal(3000 - price, gold(app));
		Assert.Equal(1, app.scr_hensu[4320] & 1);
		press(KeyCode.Return, KeyCode.Return);
		Assert.Equal(0, app.shop_sel_flg);
		Assert.Equal(150, app.have_item_list[1]);
		// Bought once: its row opens no drum now.
		press(KeyCode.Return);
		Assert.Equal(0, app.shop_sel_flg);
	}
}
