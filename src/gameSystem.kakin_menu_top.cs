/*
 * Draws the shop's top menu as a column of five buttons and checks how many gacha prize items the
 * player already holds. drawLayoutKakinMenuTop goes through the index row chosen by idx and draws
 * each button's layout. Index 2 is greyed out at half alpha once kakin_dat_get reaches 15000, and
 * the app.selGrp entry is drawn yellow and pressed. gacha_have_max_item_chk returns the first
 * prize item whose held count plus playNum would go over 99, or -1 if none would.
 */
using UnityEngine;

public partial class gameSystem
{
	// The shop's top menu (drawLayoutKakinMenuTop): the game's layout is not in the sources, so a
	// column of the five groups' buttons, each registering touch key 14 + group.
	private int[][] layoutItemKakinTopMenuIdxTbl = { new int[] { 0, 1, 2, 3, 4 } };

	private gameSystem.LayoutItem[][] layoutItemKakinTopMenu = new System.Func<gameSystem.LayoutItem[][]>(() =>
	{
		gameSystem.LayoutItem[][] t = new gameSystem.LayoutItem[5][];
		for (int i = 0; i < 5; i++)
		{
			// Buttons sit at x 330 and y 110 + i*90, so i = 2 gives y 290.
			t[i] = new gameSystem.LayoutItem[] { new gameSystem.LayoutItem(-1, 330, 110 + i * 90, 300, 70, 100, 0xffffff, 14 + i) };
		}
		return t;
	})();

	// The items (not weapons) each gacha (KAKIN_GATYA_KIND) can give: the prizes of gatya_item_tbl.
	private short[][] gatya_non_weapon_item_list = { new short[] { 260, 261, 262, 263 }, new short[] { 260, 261, 262, 263 } };

	private int gacha_have_max_item_chk(gameSystem.GameLib app, int chkIdx, int playNum)
	{
		int result = -1;
		for (int i = 0; i < this.gatya_non_weapon_item_list[chkIdx].Length; i++)
		{
			// For example, holding 95 with playNum 5 gives 100 > 99, so that item id is returned.
			if (this.get_have_item_num(app, this.gatya_non_weapon_item_list[chkIdx][i], 0) + playNum > 99)
			{
				result = this.gatya_non_weapon_item_list[chkIdx][i];
				break;
			}
		}
		return result;
	}

	private void drawLayoutKakinMenuTop(gameSystem.GameLib app, int idx)
	{
		int kakinLimit = 15000;
		bool key_up_trg = this.kakin_dat_get(app) >= kakinLimit;
		bool enable = app.dialogFlg == 0;
		int scaleY;
		int scaleX = scaleY = 100;
		int i = 0;
		int count = this.layoutItemKakinTopMenuIdxTbl[idx].Length;
		while (i < count)
		{
			int col_par = 16777215;
			int col_alpha = 100;
			int col_type = 1;
			bool pressPos;
			// This check comes before the selection check, so a selected index 2 past the limit
			// still draws grey and unpressed.
			if (i == 2 && key_up_trg != false)
			{
				col_par = 9737364;
				col_alpha /= 2;
				pressPos = false;
			}
			else if (i == app.selGrp)
			{
				col_par = 16776960;
				col_type |= 4;
				pressPos = true;
				if (app.sys_save[KEY_DIR_17] != 0)
				{
					col_alpha = this.icade_col_par_get();
				}
			}
			else
			{
				pressPos = false;
			}
			// i walks the row, and the table entry picks which layout is drawn.
			int itemIdx = this.layoutItemKakinTopMenuIdxTbl[idx][i];
			this.drawLayoutItem(app, this.layoutItemKakinTopMenu[itemIdx], enable, scaleX, scaleY, col_alpha, col_par, 0, col_type, pressPos, false);
			i++;
		}
	}
}
