using UnityEngine;

// Missing methods: menus, shops/kakin/gacha, network/analytics/SNS/web view, other.
public partial class gameSystem {

	// How many of item the party holds: weapons (90-169) from the weapon list, with mode 0 also
	// counting the equipped ones; key items (330 up) and the rest from their count flags.
	int get_have_item_num(GameLib app, int item, int mode)
	{
		if (item >= 90 && item < 170)
		{
			return get_have_wep_num(app, item, mode);
		}
		return item >= 330 ? app.scr_flg[600 + item - 330] : app.scr_flg[720 + item];
	}

	// 6 the member's HP, 8 its maximum HP (base + equipment + bonus); other numbers the stat of
	// get_stat with equipment.
	int chr_para_get(GameLib app, int chr, int para)
	{
		if (para == 6)
		{
			return sint_get2(app, app.scr_hensu, 555 + chr, 1276 + chr);
		}
		return get_stat(app, chr, para == 8 ? 0 : para, 2);
	}

	// Gives (mode 1 and 3; mode 2 a treasure weapon with tbox_wep_param) or takes (mode 0)
	// item_chk_cnt of item, at least one; 1 when done, 0 when the bag is full or lacks them.
	int item_chk(GameLib app, int item, int mode)
	{
		int cnt = System.Math.Max(1, app.item_chk_cnt);
		// The count is for this call: callers that give or take more set it before each call.
		app.item_chk_cnt = 1;
		if (item >= 90 && item < 170)
		{
			for (int i = 0; i < cnt; i++)
			{
				int idx = mode == 0 ? get_have_wep_list_idx_code(app, item) : mode == 2 ? add_have_wep_item(app, item, 0, app.tbox_wep_param) : add_have_wep_item(app, item, 0);
				if (idx < 0)
				{
					return 0;
				}
				if (mode == 0)
				{
					del_have_wep_item(app, idx, 0);
				}
			}
			return 1;
		}
		int have = get_have_item_num(app, item, 0);
		if (mode == 0 ? have < cnt : have + cnt > 99)
		{
			return 0;
		}
		item_dat_set2(app, item, mode == 0 ? have - cnt : have + cnt);
		return 1;
	}

	// The first owned weapon of code item, or -1.
	int get_have_wep_list_idx_code(GameLib app, int item)
	{
		for (int i = 0; i < 150 && app.scr_hensu[1865 + i] != -1; i++)
		{
			if ((app.scr_hensu[1865 + i] & 0xff) == item - 90)
			{
				return i;
			}
		}
		return -1;
	}

	// Where the stats 1-5 of get_stat keep their base, equipment and bonus parts (+ chr); stat 0,
	// the maximum HP, is two words each (563/1284, 707/1292, 883/1300).
	int[][] stat_idx_tbl = { null, new int[] { 579, 715, 891 }, new int[] { 635, 723, 1097 }, new int[] { 651, 731, 1105 }, new int[] { 659, 747, 1121 }, new int[] { 667, 739, 1113 } };
	// Per hero: each stat of get_stat at level 0 and its gain a level (HP, SP, attack, defence,
	// hit, steps).
	short[][] lvup_dat_tbl = {
		new short[] { 40, 8, 10, 2, 8, 2, 6, 1, 10, 1, 3, 0 },
		new short[] { 34, 6, 16, 3, 6, 1, 5, 1, 12, 1, 3, 0 },
		new short[] { 46, 9, 6, 1, 10, 2, 8, 2, 8, 1, 2, 0 },
		new short[] { 30, 5, 20, 4, 5, 1, 4, 1, 14, 2, 4, 0 },
	};
	// Per hero: the battle skills it learns, as pairs of skill number and level.
	short[][] bskill_lv_tbl = { new short[] { 1, 4 }, new short[] { 3, 5 }, new short[] { 13, 6 }, new short[] { 5, 3 } };

	// Stat para of member chr (0 max HP, 1 max SP, 2 attack, 3 defence, 4 hit, 5 steps): mode 0
	// the base the level gives, 1 the bonus of items and status-ups, 2 base + equipment + bonus.
	int get_stat(GameLib app, int chr, int para, int mode)
	{
		int base_val = para == 0 ? sint_get2(app, app.scr_hensu, 563 + chr, 1284 + chr) : app.scr_hensu[stat_idx_tbl[para][0] + chr];
		int bonus = para == 0 ? sint_get2(app, app.scr_hensu, 883 + chr, 1300 + chr) : app.scr_hensu[stat_idx_tbl[para][2] + chr];
		if (mode != 2)
		{
			return mode == 0 ? base_val : bonus;
		}
		int equ = para == 0 ? sint_get2(app, app.scr_hensu, 707 + chr, 1292 + chr) : app.scr_hensu[stat_idx_tbl[para][1] + chr];
		return base_val + equ + bonus;
	}

	int player_num_get(GameLib app)
	{
		return get_party_cnt(app);
	}

	// The menu stack: each open screen's ctrl, draw and ret, the top one last. delegate_idx is
	// the number of open screens.
	Delegate[] menu_ctrl_tbl = new Delegate[8];
	Delegate[] menu_draw_tbl = new Delegate[8];
	Delegate[] menu_ret_tbl = new Delegate[8];

	void add_menu(Delegate ctrl, Delegate draw, Delegate ret)
	{
		menu_ctrl_tbl[delegate_idx] = ctrl;
		menu_draw_tbl[delegate_idx] = draw;
		menu_ret_tbl[delegate_idx] = ret;
		delegate_idx++;
	}

	void kill_menu()
	{
		if (delegate_idx > 0)
		{
			delegate_idx--;
		}
	}

	// Equips member chr's slot: with remove_item, the piece taken from the bag (9999 takes the
	// slot's piece off into the bag; a weapon packs its trait record in bits 16-23); with item, a
	// new piece not from the bag. The piece it replaces goes back to the bag.
	void item_soubi(GameLib app, int slot, int remove_item, int chr, int item, int mode)
	{
		int idx = soubi_idx_tbl[slot] + chr;
		int rec_idx = slot == 0 ? 1855 + chr : 1860 + chr;
		bool wep = item_type_tbl[slot] == 1;
		int put = remove_item != -1 ? remove_item : item;
		int old = app.scr_hensu[idx];
		if (old >= 0)
		{
			if (wep)
			{
				add_have_wep_item(app, (app.scr_hensu[rec_idx] << 16) | old, 1);
			}
			else
			{
				item_dat_set2(app, old, get_have_item_num(app, old, 0) + 1);
			}
		}
		app.scr_hensu[idx] = -1;
		if (wep)
		{
			app.scr_hensu[rec_idx] = 0;
		}
		if (put == 9999 || put < 0)
		{
			return;
		}
		if (remove_item != -1)
		{
			if (wep)
			{
				del_have_wep_item(app, get_have_wep_list_idx(app, ((put >> 16) << 8) | ((put & 0xffff) - 90)), 1);
			}
			else
			{
				item_dat_set2(app, put, get_have_item_num(app, put, 0) - 1);
			}
		}
		app.scr_hensu[idx] = (short)(put & 0xffff);
		if (wep)
		{
			app.scr_hensu[rec_idx] = (short)(put >> 16);
		}
	}

	// Adds amount to stat para of member chr: mode 1 to its bonus (items, status-ups), else to
	// its base.
	void stat_add_set(GameLib app, int chr, int para, int amount, int mode)
	{
		int col = mode == 1 ? 2 : 0;
		if (para == 0)
		{
			int hp = get_stat(app, chr, 0, col / 2) + amount;
			sint_set2(app, app.scr_hensu, (mode == 1 ? 883 : 563) + chr, (mode == 1 ? 1300 : 1284) + chr, hp);
			return;
		}
		app.scr_hensu[stat_idx_tbl[para][col] + chr] += (short)amount;
	}

	/// <summary>The members in the formation (scr_hensu[1211..1216], -1 an empty place), whom
	/// the battle and the choices with portraits go through.</summary>
	int leader_num_get(GameLib app)
	{
		int num = 0;
		for (int i = 0; i < 6; i++)
		{
			if (app.scr_hensu[1211 + i] >= 0)
			{
				num++;
			}
		}
		return num;
	}

	// The 13 sub-quests each ask for items (sub_quest_tbl: item, count, the reward item); a quest
	// is cleared while the party holds them. -1 asks whether any is.
	short[][] sub_quest_tbl = {
		new short[] { 330, 1, 0 }, new short[] { 331, 1, 0 }, new short[] { 332, 1, 0 }, new short[] { 333, 1, 0 }, new short[] { 334, 1, 0 },
		new short[] { 335, 1, 0 }, new short[] { 336, 1, 0 }, new short[] { 337, 1, 0 }, new short[] { 338, 1, 0 }, new short[] { 339, 1, 0 },
		new short[] { 340, 1, 0 }, new short[] { 341, 1, 0 }, new short[] { 342, 1, 0 },
	};

	bool SubQuestClearCheck(GameLib app, int quest_idx = -1)
	{
		if (quest_idx == -1)
		{
			for (int i = 0; i < sub_quest_tbl.Length; i++)
			{
				if (SubQuestClearCheck(app, i))
				{
					return true;
				}
			}
			return false;
		}
		return quest_idx >= 0 && quest_idx < sub_quest_tbl.Length && get_have_item_num(app, sub_quest_tbl[quest_idx][0], 0) >= sub_quest_tbl[quest_idx][1];
	}

	// The skill list (have_item_list): modes 14 and 15 the skill of fairy chr2 (skills 75-104 for
	// fairies 0-29); else member chr2's learnt skills (bit skill + 1 of its field at 763 + chr2 *
	// 15), mode 4 only those of kind 0.
	void use_skill_list_set(GameLib app, int chr, int chr2, int mode)
	{
		app.have_item_list_max = 0;
		if (mode == 14 || mode == KEY_DIR_1)
		{
			app.have_item_list[app.have_item_list_max++] = (short)(75 + chr2);
			return;
		}
		for (int s = 0; s < skill_data_tbl.Length; s++)
		{
			if (sint_bit_get(app, app.scr_hensu, 763 + chr2 * 15, 15, s + 1) != 0 && (mode != 4 || skill_data_tbl[s][1] == 0))
			{
				app.have_item_list[app.have_item_list_max++] = (short)s;
			}
		}
	}

	// How many of its four trait slots (get_wep_param modes 10-13: 1-20 a trait, 21 the end
	// marker) weapon record param fills; 0 for no record.
	int get_wep_slot_num(GameLib app, int param)
	{
		int num = 0;
		for (int i = 0; i < 4; i++)
		{
			int trait = get_wep_param(app, param, 10 + i);
			if (trait > 0 && trait < 21)
			{
				num++;
			}
		}
		return num;
	}

	// How many party members (scr_hensu[430..435]; mode 1 all eight characters) have item_id
	// on.
	int all_chr_soubi_chk(GameLib app, int item_id, int mode)
	{
		int num = 0;
		for (int i = 0; i < (mode == 1 ? 8 : 6); i++)
		{
			int chr = mode == 1 ? i : app.scr_hensu[430 + i];
			if (chr >= 0 && System.Array.Exists(soubi_idx_tbl, idx => app.scr_hensu[idx + chr] == item_id))
			{
				num++;
			}
		}
		return num;
	}

	string get_chr_name(GameLib app, int chr)
	{
		return app.ply_name_tbl[chr];
	}

	// A member's small bust-up (pattern stat_bup_start_tbl[bup] + ofs) at (x,y), flipped with
	// flip, greyed with anim 2; key makes it a touch button and sel frames it.
	void menu_bup_draw_sub(GameLib app, int x, int y, int bup, int ofs, int anim, int flip, int mode, int pri, int key = 0, int sel = 0, int p11 = 0, int p12 = 0)
	{
		int ptn = stat_bup_start_tbl[bup] + ofs;
		if (sel != 0)
		{
			window_draw(app, x - 4, y - 4, get_ptn_width(app, ptn) + 8, get_ptn_height(app, ptn) + 8, SYS_KEY_BUTTON_ON, 0, 100, 100);
		}
		draw_ptn_sub2(app, ptn, x, y, 100, 100, flip, 100, (anim == 2) ? 50 : 100, 0, 0, 0, 0, 0, 0);
		if (key != 0)
		{
			sys_key_req(key, x, y, get_ptn_width(app, ptn), get_ptn_height(app, ptn), 1, 2);
		}
	}

	// A skill's icon: the pattern of its kind.
	int get_skill_icon(GameLib app, int skill)
	{
		return 45 + skill_data_tbl[skill][1];
	}

	/// <summary>
	/// Sets the held count of an item (368 tickets, 387 stamps, pieces taken off). Counts live
	/// where have_item_list_init and the item lists read them: scr_flg[720 + item] below 330,
	/// scr_flg[600 + item - 330] from 330; a newly held item joins the held list.
	/// </summary>
	void item_dat_set2(GameLib app, int item, int count)
	{
		int idx = (item < 330) ? 720 + item : 600 + (item - 330);
		if (app.scr_flg[idx] == 0 && count > 0)
		{
			have_item_list_add(app, item);
		}
		app.scr_flg[idx] = (sbyte)count;
	}

	// Stores name for the save: a length byte and up to 19 UTF-8 bytes at scr_flg[1272 + chr * 20],
	// as the save summaries read them, ending at a whole character.
	void name_data_set(GameLib app, string name, int chr)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(name ?? string.Empty);
		int len = System.Math.Min(bytes.Length, 19);
		while (len < bytes.Length && (bytes[len] & 0xC0) == 0x80) len--;
		app.scr_flg[1272 + chr * 20] = (sbyte)len;
		for (int i = 0; i < len; i++)
		{
			app.scr_flg[1272 + chr * 20 + 1 + i] = (sbyte)bytes[i];
		}
	}

	// The display name of chr from its stored bytes (name_data_set).
	void name_str_set(GameLib app, int chr)
	{
		byte[] bytes = new byte[app.scr_flg[1272 + chr * 20] & 0xff];
		for (int i = 0; i < bytes.Length; i++)
		{
			bytes[i] = (byte)app.scr_flg[1272 + chr * 20 + 1 + i];
		}
		app.ply_name_tbl[chr] = System.Text.Encoding.UTF8.GetString(bytes);
	}

	// Where each notebook tab (story missions, sub-quests, habitat quests) starts in
	// quest_narabi_tbl, the notebook's order of the quests, as the tab headers number them
	// (no5401-no5403). A quest's flag is scr_flg[400 + quest]: 0 unknown, 1 found, 2 cleared, 3
	// reward taken.
	static readonly short[] quest_tab_tbl = { 0, 72, 110, short.MaxValue };

	// The quests of tab page, in notebook order, for a use of each.
	System.Collections.Generic.IEnumerable<short> quest_tab(int page)
	{
		for (int i = quest_tab_tbl[page]; i < quest_tab_tbl[page + 1] && i < quest_narabi_tbl.Length; i++)
		{
			yield return quest_narabi_tbl[i];
		}
	}

	// The quests of tab page into have_item_list.
	void set_quest_list(GameLib app, int page)
	{
		app.have_item_list_max = 0;
		foreach (short quest in quest_tab(page))
		{
			app.have_item_list[app.have_item_list_max++] = quest;
		}
	}

	void soubi_list_set(GameLib app, int chr, int slot)
	{
		app.nowSoubiIdx = app.scr_hensu[soubi_idx_tbl[slot] + chr];
		app.have_item_list_max = 0;
		app.have_item_list[app.have_item_list_max++] = 9999;
		if (item_type_tbl[slot] == 1)
		{
			for (int i = 0; i < 150 && app.scr_hensu[1865 + i] != -1; i++)
			{
				app.have_item_list[app.have_item_list_max++] = (short)i;
			}
			return;
		}
		for (int i = soubi_item_tbl[slot][0]; i < soubi_item_tbl[slot][1]; i++)
		{
			if (app.scr_flg[720 + i] > 0)
			{
				app.have_item_list[app.have_item_list_max++] = (short)i;
			}
		}
	}

	// Learns the battle skills of bskill_lv_tbl that chr's level has reached: sets skill bit
	// (skill + 1) of its field at 763 + chr * 15. Mode 0 (battle result) gives chr as a battle
	// slot, and records the last skill learnt in get_bskill_num.
	void bskill_master_chk(GameLib app, int chr, int mode)
	{
		if (mode == 0)
		{
			chr = app.scr_hensu[1211 + chr];
		}
		if (chr < 0 || chr >= bskill_lv_tbl.Length)
		{
			return;
		}
		for (int i = 0; i + 1 < bskill_lv_tbl[chr].Length; i += 2)
		{
			int skill = bskill_lv_tbl[chr][i];
			if (bskill_lv_tbl[chr][i + 1] <= app.scr_hensu[899 + chr] && sint_bit_get(app, app.scr_hensu, 763 + chr * 15, 15, skill + 1) == 0)
			{
				sint_bit_set(app, app.scr_hensu, 763 + chr * 15, 15, skill + 1, 1);
				if (mode == 0)
				{
					app.get_bskill_num = skill;
				}
			}
		}
	}

	// The cursor idx over max entries in cols columns, shown a page from top (6 entries for kind 3,
	// else 8): up and down a row, left and right within the row; the page turns past its edge and
	// the cursor stays at the list's ends.
	void item_csr_ctrl3(GameLib app, int kind, int max, int cols, ref int idx, ref int top)
	{
		int page = (kind == 3) ? 6 : 8;
		int step = ((app.joyCnt & _KEY_DIR_UP) != 0) ? -cols : ((app.joyCnt & _KEY_DIR_DOWN) != 0) ? cols : ((app.joyCnt & _KEY_DIR_LEFT) != 0 && idx % cols != 0) ? -1 : ((app.joyCnt & _KEY_DIR_RIGHT) != 0 && idx % cols != cols - 1) ? 1 : 0;
		if (step == 0 || idx + step < 0 || idx + step >= max)
		{
			return;
		}
		snd_req_sub(app, KEY_DIR_9, 1);
		idx += step;
		if (idx < top)
		{
			top -= page;
		}
		else if (idx >= top + page)
		{
			top += page;
		}
	}

	/// <summary>
	/// Closes every open screen through its ret callback, the top one first.
	/// </summary>
	void kill_menu_ret_all(GameLib app)
	{
		while (delegate_idx > 0)
		{
			int idx = delegate_idx;
			menu_exec(app, 2);
			if (delegate_idx == idx)
			{
				kill_menu();
			}
		}
	}

	// The base stats of member chr at its level scr_hensu[899 + chr] from its row of
	// lvup_dat_tbl (each stat: value at level 0, gain a level); mode 1 (a level gained in battle)
	// also gives the gained HP and SP, mode 2 (a new game's party, a level set) the experience to
	// the next level (sint 907 + chr * 2, lvup_exp_tbl).
	void lvup_dat_set(GameLib app, int chr, int mode)
	{
		int lv = app.scr_hensu[899 + chr];
		short[] tbl = lvup_dat_tbl[chr];
		int hp_old = get_stat(app, chr, 0, 0);
		int sp_old = app.scr_hensu[579 + chr];
		sint_set2(app, app.scr_hensu, 563 + chr, 1284 + chr, tbl[0] + tbl[1] * lv);
		for (int para = 1; para < 6; para++)
		{
			app.scr_hensu[stat_idx_tbl[para][0] + chr] = (short)(tbl[para * 2] + tbl[para * 2 + 1] * lv);
		}
		if (mode == 2)
		{
			sint_set(app, app.scr_hensu, 907 + chr * 2, lvup_exp_tbl[0] + lvup_exp_tbl[1] * lv);
		}
		if (mode == 1)
		{
			sint_set2(app, app.scr_hensu, 555 + chr, 1276 + chr, chr_para_get(app, chr, 6) + get_stat(app, chr, 0, 0) - hp_old);
			app.scr_hensu[571 + chr] += (short)(app.scr_hensu[579 + chr] - sp_old);
		}
	}

	// Best gear for member chr: the strongest held weapon (wep_str_tbl) in its weapon hand when it
	// beats the one held there.
	void saikyou_soubi_set(GameLib app, int chr, int mode)
	{
		int best = -1;
		int str = (app.scr_hensu[675 + chr] >= 90) ? wep_str_tbl[app.scr_hensu[675 + chr] - 90] : -1;
		for (int i = 0; i < 150 && app.scr_hensu[1865 + i] != -1; i++)
		{
			if (wep_str_tbl[app.scr_hensu[1865 + i] & 0xff] > str)
			{
				best = i;
				str = wep_str_tbl[app.scr_hensu[1865 + i] & 0xff];
			}
		}
		if (best >= 0)
		{
			int rec = app.scr_hensu[1865 + best];
			item_soubi(app, 0, (((rec >> 8) & 0xff) << 16) | ((rec & 0xff) + 90), chr, -1, 0);
		}
	}

	// The place in the quest list of the first quest under way (flag 1), -1 when none is.
	int get_top_quest_no(GameLib app)
	{
		return get_quest_no_end_num(app, 0, -1, 1);
	}

	// Adds gold (negative takes it) to the party's money, scr_hensu[469], kept between 0 and
	// 99999999 as the shop totals are.
	void hen_gold_add(GameLib app, int gold)
	{
		sint_set(app, app.scr_hensu, 469, (int)System.Math.Clamp((long)sint_get(app, app.scr_hensu, 469) + gold, 0L, 99999999L));
	}

	/// <summary>
	/// Runs the top screen: mode 0 its ctrl and then the draw of whichever screen is on top,
	/// mode 2 its ret. menu_func_exec_idx is the running screen's place in the stack.
	/// </summary>
	void menu_exec(GameLib app, int mode)
	{
		if (delegate_idx == 0)
		{
			return;
		}
		menu_func_exec_idx = delegate_idx - 1;
		if (mode == 2)
		{
			menu_ret_tbl[menu_func_exec_idx](app);
			return;
		}
		menu_ctrl_tbl[menu_func_exec_idx](app);
		if (delegate_idx > 0)
		{
			menu_func_exec_idx = delegate_idx - 1;
			menu_draw_tbl[menu_func_exec_idx](app);
		}
	}

	// The party panels of formation places from..to (-1: the whole party) side by side from panel
	// x (236 px apart), raised by y rows of 140 px; mode 1 frames the shown member. Each gives the
	// name, level, HP, SP and attack (the stat with the weapons' strength).
	void party_stat_draw(GameLib app, int from, int to, int x, int y, int ofx, int ofy, int mode)
	{
		if (from < 0)
		{
			from = 0;
			to = app.player_max - 1;
		}
		for (int i = from; i <= to; i++)
		{
			int chr = app.scr_hensu[1211 + i];
			if (chr < 0)
			{
				continue;
			}
			int px = ofx + 10 + (x + i - from) * 236;
			int py = ofy + 500 - y * 140;
			window_draw(app, px, py, 226, 130, (mode != 0 && i == app.show_chr) ? SYS_KEY_BUTTON_ON : 8, 0, 100, 100);
			__setColor(app, 0xffffff);
			drawString_sub(app, get_chr_name(app, chr) + "  Lv " + (app.scr_hensu[899 + chr] + 1), px + 10, py + 8);
			drawString_sub(app, "HP " + chr_para_get(app, chr, 6) + "/" + chr_para_get(app, chr, 8), px + 10, py + 38);
			drawString_sub(app, "SP " + app.scr_hensu[571 + chr] + "/" + get_stat(app, chr, 1, 2), px + 10, py + 68);
			drawString_sub(app, "ATK " + (get_stat(app, chr, 2, 2) + get_equ_wep_atk(app, chr, 1)), px + 10, py + 98);
		}
	}

	// Frees the owned trait records that no owned or equipped weapon refers to any more.
	void wep_work_err_chk(GameLib app)
	{
		bool[] used = new bool[151];
		for (int i = 0; i < 150 && app.scr_hensu[1865 + i] != -1; i++)
		{
			used[System.Math.Min((app.scr_hensu[1865 + i] >> 8) & 0xff, 150)] = true;
		}
		for (int i = 0; i < 10; i++)
		{
			used[System.Math.Clamp((int)app.scr_hensu[1855 + i], 0, 150)] = true;
		}
		for (int i = 0; i < 150; i++)
		{
			if (!used[i + 1] && app.scr_hensu[2045 + i * 8] != -1)
			{
				app.scr_hensu[2045 + i * 8] = -1;
				System.Array.Clear(app.scr_hensu, 2045 + i * 8 + 1, 7);
			}
		}
	}

	// Frees the monster book's model (object 8) and its texture.
	void zukan_mon_img_del(GameLib app, int mode)
	{
		deleteGameObjectRec(8);
		deleteTexRec(140);
		GSYS.obj_animator[8] = null;
	}

	// The skill page of the shown member (mode 4 in the menu, 1 in battle): its tabs (touch keys
	// 14-18: the elements, all skills, the kind-0 skills, the fairy's), six skills a page in two
	// columns (keys 21-26), the pages, and the description of the skill under the cursor.
	void chr_skill_draw(GameLib app, int mode)
	{
		int chr = app.scr_hensu[1211 + app.show_chr];
		int tabs = app.yousei_list_draw_flg ? 2 : skill_tab_num_get(app, chr);
		for (int i = 0; i < tabs; i++)
		{
			menu_button_draw(app, 40 + i * 130, 20, 120, 56, (app.selGrp == i && app.selPos == 2) ? 1 : 0, (app.selGrp == i) ? 100 : KEY_DIR_ANA_ALL, 14 + i, 1, "");
		}
		item_list_draw2(app, 40, 90, 400, 90, 410, 100, app.have_item_list, skill_name_tbl, app.itemIdxSta, 6, app.have_item_list_max, 2, (app.selPos == 1) ? app.itemIdx : -1, -1, 2, 0, 21);
		page_window_draw(app, 480, 433, KEY_DIR_8, KEY_DIR_22, (app.have_item_list_max + 5) / 6, app.itemIdxSta / 6, app.menu_pos_add_x, 960, 0);
		if (app.have_item_list_max > 0)
		{
			int s = app.have_item_list[app.itemIdx];
			__setColor(app, 0xffffff);
			for (int i = 0; i < 2; i++)
			{
				drawString_sub(app, skl_setumei_chk(app, chr, skill_setumei_tbl[s * 2 + i], s), 480, 560 + i * 28, 1);
			}
		}
	}

	// Non-zero when another member of the party wears item.
	int chr_soubi_chk(GameLib app, int chr, int item)
	{
		for (int i = 0; i < 6; i++)
		{
			int m = app.scr_hensu[1211 + i];
			if (i != chr && m >= 0 && System.Array.Exists(soubi_idx_tbl, s => app.scr_hensu[s + m] == item))
			{
				return 1;
			}
		}
		return 0;
	}

	// On the first load (or DQ_RESET) of a day, the sub-quests (notebook tab 1) whose reward was
	// taken (3) are found again (1), to be done once more that day.
	void day_quest_reset(GameLib app)
	{
		if (daily_chk(app, 2) == 0)
		{
			return;
		}
		foreach (short quest in quest_tab(1))
		{
			if (app.scr_flg[400 + quest] == 3)
			{
				app.scr_flg[400 + quest] = 1;
			}
		}
	}

	// The key cursor (itemIdx) of a list of max entries in cols columns shown kind rows (5 the
	// tactics, else 6) from itemIdxSta: up and down a row, the shown rows following it a row at a
	// time; at the ends it stays.
	void item_csr_ctrl(GameLib app, int kind, int max, int cols)
	{
		int rows = (kind == 5) ? 5 : 6;
		int step = ((app.joyCnt & _KEY_DIR_UP) != 0) ? -cols : ((app.joyCnt & _KEY_DIR_DOWN) != 0) ? cols : 0;
		if (step == 0 || app.itemIdx + step < 0 || app.itemIdx + step >= max)
		{
			return;
		}
		snd_req_sub(app, KEY_DIR_9, 1);
		app.itemIdx += step;
		app.itemIdxSta = System.Math.Min(System.Math.Max(app.itemIdxSta, (app.itemIdx / cols - rows + 1) * cols), app.itemIdx / cols * cols);
	}

	// A touch on a row of item_list_draw's list (keys 26 up) puts the cursor on its entry; else
	// idx stays.
	int item_list_ctrl(GameLib app, int idx, int top, int mode, int kind, int opt)
	{
		long keys = app.joyOldOffTrg & (0x3FL << 26);
		return (keys != 0) ? top + get_sc_key_idx(keys) - 12 : idx;
	}

	// Member chr's bust-up at (x,y), slid left by fade pixels.
	void menu_bup_draw(GameLib app, int x, int y, int chr, int fade, int mode, int alpha)
	{
		menu_bup_draw_sub(app, x - fade, y, chr, 0, 0, 0, mode, 0);
	}

	// The upgrade of the hero's stat selEquKeep (the one chosen on entry 7's page; entry 4 opens
	// the last one chosen): the owned weapons are its materials (wep_list_set's list, each worth
	// custom_exp_list), picked and put back with select (shop_buy_num_list); custom_add_lv is the
	// levels those picked give. The place after the last weapon is the button that upgrades.
	void menu_custom_init(GameLib app)
	{
		wep_list_set(app, 0, 1);
		System.Array.Clear(app.shop_buy_num_list, 0, app.shop_buy_num_list.Length);
		app.custom_base_lv = app.scr_hensu[3489 + app.selEquKeep];
		app.custom_add_lv = 0;
		app.itemIdx = app.itemIdxSta = 0;
		app.selSys = 0;
		add_menu(menu_custom_ctrl, menu_custom_draw, menu_custom_ret);
	}

	// The levels exp gives stat para from level lv up, short of its level and value caps.
	int custom_lv_get(GameLib app, int para, int exp)
	{
		int add = 0;
		while (next_para_exp_get(app, para, add) > 0 && exp >= next_para_exp_get(app, para, add) && get_stat(app, 0, param_idx_get(para), 0) + param_add_dat_get(para, add + 1) <= max_para_get(para))
		{
			exp -= next_para_exp_get(app, para, add++);
		}
		return add;
	}

	// Raises the hero's stat para by add levels (its level at 3489 + para, its base value).
	void custom_lv_set(GameLib app, int para, int add)
	{
		stat_add_set(app, 0, param_idx_get(para), param_add_dat_get(para, add), 0);
		app.scr_hensu[3489 + para] += (short)add;
	}

	// Spends the owned weapons at the places of the weapon list that pick marks.
	void custom_wep_del(GameLib app, System.Predicate<int> pick)
	{
		for (int i = 149; i >= 0; i--)
		{
			if (app.scr_hensu[1865 + i] != -1 && pick(i))
			{
				del_have_wep_item(app, i, 0);
			}
		}
	}

	// A weapon kept back from selling and upgrading (its trait record's lock, mode 14).
	bool wep_lock_chk(GameLib app, int list_idx)
	{
		return get_wep_param(app, (app.scr_hensu[1865 + list_idx] >> 8) & 0xff, 14) > 0;
	}

	// Select on a weapon picks it or puts it back (a kept weapon, or one more once the caps are
	// reached, cannot be picked); on the button after the list, the picked weapons are spent for
	// the levels they give, refused while they give none.
	void menu_custom_ctrl(GameLib app)
	{
		if ((app.joyOldOffTrg & 0xFF00000L) != 0)
		{
			app.itemIdx = System.Math.Min(app.itemIdxSta + get_sc_key_idx(app.joyOldOffTrg & 0xFF00000L) - 6, app.mnuMax);
		}
		if ((app.joyTrg & _KEY_DIR_SELECT) == 0 && (app.joyOldOffTrg & 0x80000L) == 0)
		{
			item_csr_ctrl3(app, 4, app.mnuMax + 1, 2, ref app.itemIdx, ref app.itemIdxSta);
			return;
		}
		if ((app.joyOldOffTrg & 0x80000L) != 0 || app.itemIdx == app.mnuMax)
		{
			if (app.custom_add_lv == 0)
			{
				return;
			}
			snd_req_sub(app, KEY_DIR_10, 1);
			bool[] picked = new bool[150];
			for (int i = 0; i < app.mnuMax; i++)
			{
				picked[app.shop_item_list[i]] = app.shop_buy_num_list[i] != 0;
			}
			custom_wep_del(app, i => picked[i]);
			custom_lv_set(app, app.selEquKeep, app.custom_add_lv);
			menu_custom_ret(app);
			return;
		}
		int exp = 0;
		if (app.shop_buy_num_list[app.itemIdx] == 0 && (wep_lock_chk(app, app.shop_item_list[app.itemIdx]) || app.custom_base_lv + app.custom_add_lv == next_para_lv_max(app.selEquKeep) || get_stat(app, 0, param_idx_get(app.selEquKeep), 0) + param_add_dat_get(app.selEquKeep, app.custom_add_lv + 1) > max_para_get(app.selEquKeep)))
		{
			return;
		}
		snd_req_sub(app, KEY_DIR_10, 1);
		app.shop_buy_num_list[app.itemIdx] = (short)((app.shop_buy_num_list[app.itemIdx] == 0) ? 1 : 0);
		for (int i = 0; i < app.mnuMax; i++)
		{
			exp += (app.shop_buy_num_list[i] != 0) ? app.custom_exp_list[i] : 0;
		}
		app.custom_add_lv = custom_lv_get(app, app.selEquKeep, exp);
	}

	// The weapons (eight a page in two columns, touch keys 20-27, ticked when picked), the stat's
	// level and value now and after the picked ones, and the upgrade button (touch key 19).
	void menu_custom_draw(GameLib app)
	{
		int para = param_idx_get(app.selEquKeep);
		window_draw(app, 50, 90, 860, 420, 16, 0, 100, 100);
		item_list_draw2(app, 70, 100, 400, 90, 410, 100, app.shop_item_list, item_nam_tbl, app.itemIdxSta, 8, app.mnuMax, 2, app.itemIdx, -1, KEY_DIR_1, 0, 20);
		__setColor(app, 0xffffff);
		drawString_sub(app, "Lv " + app.custom_base_lv + " > " + (app.custom_base_lv + app.custom_add_lv) + "  " + get_stat(app, 0, para, 0) + " > " + (get_stat(app, 0, para, 0) + param_add_dat_get(app.selEquKeep, app.custom_add_lv)), 70, 30);
		menu_button_draw(app, 600, 520, 300, 80, (app.itemIdx == app.mnuMax) ? 1 : 0, (app.custom_add_lv == 0) ? KEY_DIR_ANA_ALL : 100, 19, 1, "");
	}

	// Back to the page it was opened from; nothing is spent.
	void menu_custom_ret(GameLib app)
	{
		app.customize_jump_flg = false;
		app.mnuMax = 0;
		kill_menu();
	}

	// The item tabs (touch keys 14-17) and the held items of the tab, two columns of four (keys
	// 20-27), with the cursor while the list has it; the weapons (group 1) drawn as the owned
	// weapons item_list_make keeps in shop_item_list (draw type 9).
	void menu_item_draw(GameLib app)
	{
		for (int i = 0; i < item_grp_tbl.Length; i++)
		{
			menu_button_draw(app, 60 + i * 210, 20, 200, 60, (app.selGrp == i && app.selSys == 0) ? 1 : 0, (app.selGrp == i) ? 100 : KEY_DIR_ANA_ALL, 14 + i, 1, "");
		}
		window_draw(app, 50, 90, 860, 420, 16, 0, 100, 100);
		item_list_draw2(app, 70, 100, 400, 90, 410, 100, app.have_item_list, item_nam_tbl, app.itemIdxSta, 8, app.have_item_list_max, 2, (app.selSys == 1) ? app.itemIdx : -1, -1, item_grp_tbl[app.selGrp] == 1 ? 9 : 0, 0, 20);
	}

	/// <summary>
	/// Leaves the menus: every screen closed and the menu flag cleared.
	/// </summary>
	void menu_work_init()
	{
		kill_menu_all();
	}

	// The counters the trophy ranks scr_flg[160 + i] are earned on (trophy_data_chk), which
	// trophy_housyuu_hen_get gives for reward i.
	void rireki_trophy_housyuu_init(GameLib app)
	{
		trophy_housyuu_get_hen_tbl = new int[] { 1258, 1267, 1173, 1264, 1239, 1210 };
	}

	// Member chr's skill tabs: its elements (use_zoku_set), all skills, the kind-0 skills, and the
	// skill of the fairy it has on (trust_skill_tab_chk).
	int skill_tab_num_get(GameLib app, int chr)
	{
		return app.use_zoku_max + (trust_skill_tab_chk(app, chr, app.use_zoku_max + 2) ? 3 : 2);
	}

	// A skill description line for member chr, with the text codes replaced.
	string skl_setumei_chk(GameLib app, int chr, string text, int skill)
	{
		return get_quest_setumei_chg(app, text);
	}

	// Member item's attack now and with the weapon under the list's cursor in the slot (9999:
	// the slot empty), at (x,y).
	void soubi_param_draw(GameLib app, int x, int y, int item)
	{
		int atk = get_stat(app, item, 2, 2) + get_equ_wep_atk(app, item, 1);
		int after = atk;
		if (app.have_item_list_max > 0 && item_type_tbl[app.selEqu] == 1)
		{
			int cur = app.scr_hensu[soubi_idx_tbl[app.selEqu] + item];
			int p = app.have_item_list[app.itemIdx];
			after += ((p == 9999) ? 0 : wep_str_tbl[app.scr_hensu[1865 + p] & 0xff]) - ((cur >= 90 && cur < 170) ? wep_str_tbl[cur - 90] : 0);
		}
		__setColor(app, 0xffffff);
		drawString_sub(app, "ATK " + atk + " > " + after, x, y);
	}

	// Claims the reward of sub-quest quest_idx (quest 100 + quest_idx): the items it asks for are
	// handed over and its reward item (sub_quest_tbl[2]) given; the caller marks it done (3).
	// Refused while it is not cleared or the bag holds 99 of the reward.
	bool SubQuestGetItem(GameLib app, int quest_idx)
	{
		if (!SubQuestClearCheck(app, quest_idx) || get_have_item_num(app, sub_quest_tbl[quest_idx][2], 0) >= 99)
		{
			return false;
		}
		app.item_chk_cnt = sub_quest_tbl[quest_idx][1];
		item_chk(app, sub_quest_tbl[quest_idx][0], 0);
		app.item_chk_cnt = 1;
		item_chk(app, sub_quest_tbl[quest_idx][2], 1);
		return true;
	}

	// Tab tab is the fairy's: the last, after all skills and kind 0, while chr has a fairy (items
	// 260-289, slot 2) on.
	bool trust_skill_tab_chk(GameLib app, int chr, int tab)
	{
		return tab == app.use_zoku_max + 2 && app.scr_hensu[691 + chr] >= 260 && app.scr_hensu[691 + chr] < 290;
	}

	// The elements member chr has a level in (zoku_lv_idx slots 0-3): use_zoku_tbl, use_zoku_max.
	void use_zoku_set(GameLib app, int chr, int mode)
	{
		app.use_zoku_max = 0;
		for (int i = 0; i < 4; i++)
		{
			if (app.scr_hensu[zoku_lv_idx[i] + chr] > 0)
			{
				app.use_zoku_tbl[app.use_zoku_max++] = (short)i;
			}
		}
	}

	// After a script command (it may have changed equipment or levels): each hero's HP and SP
	// kept within their maximum.
	void ace_soubi_hensu_chk(GameLib app)
	{
		for (int chr = 0; chr < 4; chr++)
		{
			if (chr_para_get(app, chr, 6) > chr_para_get(app, chr, 8))
			{
				sint_set2(app, app.scr_hensu, 555 + chr, 1276 + chr, chr_para_get(app, chr, 8));
			}
			app.scr_hensu[571 + chr] = (short)System.Math.Min((int)app.scr_hensu[571 + chr], get_stat(app, chr, 1, 2));
		}
	}

	// Every stat of the upgrade page at its level or value cap.
	bool AllCustomizeMaxChk(GameLib app)
	{
		for (int i = 0; i < 5; i++)
		{
			if (app.scr_hensu[3489 + i] < next_para_lv_max(i) && get_stat(app, 0, param_idx_get(i), 0) + param_add_dat_get(i, 1) <= max_para_get(i))
			{
				return false;
			}
		}
		return true;
	}

	// The auto-upgrade: every owned weapon not kept back is spent, and the experience they give
	// raises the lowest stats a level at a time while it lasts.
	void auto_kyouka_set(GameLib app)
	{
		int exp = 0;
		wep_list_set(app, 0, 1);
		for (int i = 0; i < app.mnuMax; i++)
		{
			exp += wep_lock_chk(app, app.shop_item_list[i]) ? 0 : app.custom_exp_list[i];
		}
		custom_wep_del(app, i => !wep_lock_chk(app, i));
		for (int para = 0; para >= 0; )
		{
			para = -1;
			for (int i = 0; i < 5; i++)
			{
				if (custom_lv_get(app, i, exp) > 0 && (para < 0 || app.scr_hensu[3489 + i] < app.scr_hensu[3489 + para]))
				{
					para = i;
				}
			}
			if (para >= 0)
			{
				exp -= next_para_exp_get(app, para);
				custom_lv_set(app, para, 1);
			}
		}
		app.mnuMax = 0;
	}

	// A use of skill exp by member chr (its battle place) counts towards the skill's use count, as
	// use_skill_count_get reads it, up to 9999.
	void bskill_exp_add(GameLib app, int chr, int exp)
	{
		int idx = (exp < 68) ? 3506 + exp : (exp == 68) ? 3797 + app.scr_hensu[1211 + chr] : 3574 + app.scr_hensu[1211 + chr] * 30 + (exp - 75);
		if (app.scr_hensu[idx] < 9999)
		{
			app.scr_hensu[idx]++;
		}
	}

	// Before the frame: the equipment of the eight members, which ijyou_soubi_chk checks after it.
	int[] soubi_keep = new int[6 * 8];

	void chr_soubi_keep(GameLib app)
	{
		for (int i = 0; i < soubi_keep.Length; i++)
		{
			soubi_keep[i] = app.scr_hensu[soubi_idx_tbl[i / 8] + i % 8];
		}
	}

	// An owned weapon not kept back, that an upgrade can spend.
	bool FreeWepChk(GameLib app)
	{
		for (int i = 0; i < 150 && app.scr_hensu[1865 + i] != -1; i++)
		{
			if (!wep_lock_chk(app, i))
			{
				return true;
			}
		}
		return false;
	}

	// The first free owned trait record (0-based), -1 when all 150 are taken.
	int get_empty_wep_work(GameLib app)
	{
		for (int i = 0; i < 150; i++)
		{
			if (app.scr_hensu[2045 + i * 8] == -1)
			{
				return i;
			}
		}
		return -1;
	}

	// The quest under way in tab mode of the flags given (a save's own or the game's): the first
	// found and not yet cleared, -1 when there is none.
	short get_now_quest(GameLib app, sbyte[] flags, int mode)
	{
		foreach (short quest in quest_tab(mode))
		{
			if (flags[400 + quest] == 1)
			{
				return quest;
			}
		}
		return -1;
	}

	// The place of the next quest under way (flag 1) after start in the list, going dir and
	// round past its end; -1 when no other is.
	int get_quest_no_end_num(GameLib app, int mode, int start, int dir)
	{
		for (int i = 1; i <= app.have_item_list_max; i++)
		{
			int idx = ((start + i * dir) % app.have_item_list_max + app.have_item_list_max) % app.have_item_list_max;
			if (idx != start && app.scr_flg[400 + app.have_item_list[idx]] == 1)
			{
				return idx;
			}
		}
		return -1;
	}

	// After the frame: a slot left holding no item number (-1 for none, else 0-391) gets back the
	// piece it held before the frame.
	void ijyou_soubi_chk(GameLib app)
	{
		for (int i = 0; i < soubi_keep.Length; i++)
		{
			int idx = soubi_idx_tbl[i / 8] + i % 8;
			if (app.scr_hensu[idx] < -1 || app.scr_hensu[idx] >= 392)
			{
				app.scr_hensu[idx] = (short)soubi_keep[i];
			}
		}
	}

	// A one-column list: kind rows from top, line_h apart, of the entries' names (each command
	// has three texts: names[entry * 3]), entry sel framed and the rows touch keys 26 up unless j
	// is -2 (the list not in use).
	void item_list_draw(GameLib app, int x, int y, int w, int h, int mode, int line_h, short[] list, string[] names, ref int top, int kind, int max, int cols, int sel, int j, int opt, int grey)
	{
		for (int i = 0; i < kind && top + i < max; i++)
		{
			menu_button_draw(app, x, y + i * line_h, w, h, (j != -2 && top + i == sel) ? 1 : 0, 100, (j == -2) ? 0 : 26 + i, 1, names[list[top + i] * 3]);
		}
	}

	// Rebuilds the list of the item tab selGrp (the equipment tab with groups 8, 3 and 9), pages of
	// 2 * cols * 2 (kind 4: 8) entries; mode 1 (after a use) keeps the cursor on the list's last
	// entry at most, mode 0 puts it on the first.
	void item_reset(GameLib app, int kind, int cols, int mode)
	{
		have_item_list_reset(app);
		item_list_make(app, item_grp_tbl[app.selGrp]);
		if (item_grp_tbl[app.selGrp] == 2)
		{
			item_list_make_sub(app, 8);
			item_list_make_sub(app, 3);
			item_list_make_sub(app, 9);
		}
		if (mode == 0 || app.itemIdx >= app.have_item_list_max)
		{
			app.itemIdx = (mode == 0) ? 0 : System.Math.Max(app.have_item_list_max - 1, 0);
		}
		app.itemIdxSta = app.itemIdx / (kind * cols) * (kind * cols);
	}

	// Every menu screen closed, the menu flag cleared, and the main menu's drawing (cptDrw's menu
	// bits, which mnuFlg gives it) with them.
	void kill_menu_all()
	{
		delegate_idx = 0;
		gameLibWork.mnuFlg = 0;
		gameLibWork.cptDrw &= ~(KEY_DIR_18 | KEY_DIR_2);
	}

	// Entry 2 (tactics) sets the members' tactics: locked while the leader is alone.
	int main_menu_lock_chk(GameLib app, int menu)
	{
		return (menu == 2 && app.player_max < 2) ? 0 : 1;
	}

	// The treasure chests of all the places of map (map_item_max_tbl).
	int map_item_max_get(GameLib app, short map)
	{
		return get_map_item_num2(app, map, (short)(map_pla_cnt_tbl[map] - 1), 1) - get_map_item_num2(app, map, 0, 0);
	}

	// The equipment page of the shown member at (x,y): its slots with what it wears (touch keys
	// 14-19; the hero six, the others four), the best-gear buttons (the hero 24 for itself and 25
	// for all, the others 19 and 20), and the open question (no 21, yes 22; then its answer).
	void menu_customize_draw_sub(GameLib app, int x, int y)
	{
		if (app.selOpt == 2)
		{
			menu_kyouka_draw(app, x, y);
			return;
		}
		int chr = app.scr_hensu[1211 + app.show_chr];
		int slots = (chr == 0) ? 6 : 4;
		for (int i = 0; i < slots; i++)
		{
			int piece = app.scr_hensu[soubi_idx_tbl[i] + chr];
			menu_button_draw(app, x + 40 + i % 2 * 300, y + 90 + i / 2 * 90, 290, 80, (app.selEqu == i) ? 1 : 0, 100, 14 + i, 1, (piece < 0) ? "" : item_nam_tbl[piece]);
		}
		for (int i = 0; i < 2; i++)
		{
			menu_button_draw(app, x + 40 + i * 300, y + 90 + slots / 2 * 90, 290, 70, (app.selEqu == ((chr == 0) ? 10 : 5) + i) ? 1 : 0, 100, ((chr == 0) ? 24 : 19) + i, 1, "");
		}
		if ((app.mnuFlg & 0x80000) != 0)
		{
			window_draw(app, 200, 200, 560, 200, KEY_DIR_18, 0, 100, 100);
			for (int i = 0; app.selAsk == 1 && i < 2; i++)
			{
				menu_button_draw(app, 250 + i * 250, 280, 210, 80, (app.selOdr == i) ? 1 : 0, 100, 21 + i, 1, "");
			}
		}
	}

	// Entry 7's upgrade page: the hero's five stats with their levels and values (touch keys
	// 14-18), the auto-upgrade (19) and its question (no 24, yes 25), and the first-visit help.
	void menu_kyouka_draw(GameLib app, int x, int y)
	{
		for (int i = 0; i < 5; i++)
		{
			menu_button_draw(app, x + 40, y + 20 + i * 84, 420, 76, (app.selEqu == i) ? 1 : 0, (app.scr_hensu[3489 + i] == next_para_lv_max(i)) ? KEY_DIR_ANA_ALL : 100, 14 + i, 1, "Lv " + app.scr_hensu[3489 + i] + "  " + get_stat(app, 0, param_idx_get(i), 0));
		}
		menu_button_draw(app, x + 40, y + 440, 420, 76, (app.selEqu == 5) ? 1 : 0, (AllCustomizeMaxChk(app) || !FreeWepChk(app)) ? KEY_DIR_ANA_ALL : 100, 19, 1, "");
		for (int i = 0; app.selOptSta == 1 && i < 2; i++)
		{
			menu_button_draw(app, 250 + i * 250, 280, 210, 80, (app.selAsk == i) ? 1 : 0, 100, 24 + i, 1, "");
		}
		menu_chart_draw(app);
	}

	// Back from entry 7's upgrade page: an open auto-upgrade question closes; else the page, the
	// hero's textures set back where they changed (ChrTexNoKeep at its opening).
	void menu_customize_ret(GameLib app)
	{
		if (app.selOptSta == 1)
		{
			app.selOptSta = 0;
			return;
		}
		ChrTexReset(app, 0, (app.scr_hensu[1219] != 0) ? 0 : 4, 1);
		app.customize_jump_flg = false;
		app.customizeModelLoadFlg = false;
		kill_menu();
	}

	void menu_init()
	{
		kill_menu_all();
	}

	// Tabs (selSys 0): left and right change the tab and its list, down goes to the list. List
	// (selSys 1): the cursor, up from the first row back to the tabs; select (or a second touch)
	// picks the item for use on a member, which menu_ctrl runs (mnuFlg 0x80, item_use_mode 1, the
	// member cursor selUse).
	void menu_item_ctrl(GameLib app)
	{
		int pick = 0;
		if ((app.joyOldOffTrg & 0x3C000L) != 0)
		{
			app.selSys = 0;
			sel_ctrl_init(app, 1, get_sc_key_idx(app.joyOldOffTrg & 0x3C000L), item_grp_tbl.Length);
		}
		else if ((app.joyOldOffTrg & 0xFF00000L) != 0)
		{
			int k = app.itemIdxSta + get_sc_key_idx(app.joyOldOffTrg & 0xFF00000L) - 6;
			pick = (app.selSys == 1 && app.itemIdx == k) ? 1 : 0;
			app.selSys = 1;
			app.itemIdx = k;
		}
		if (app.selSys == 0)
		{
			int grp = sel_ctrl(app);
			if (grp != app.selGrp)
			{
				app.selGrp = grp;
				item_reset(app, 4, 2, 0);
			}
			else if ((app.joyCnt & _KEY_DIR_DOWN) != 0 && app.have_item_list_max > 0)
			{
				app.selSys = 1;
			}
			return;
		}
		if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || pick != 0)
		{
			snd_req_sub(app, KEY_DIR_10, 1);
			app.use_item_num = app.have_item_list[app.itemIdx];
			app.item_use_mode = 1;
			app.selUse = 0;
			app.mnuFlg |= 0x80;
			sel_ctrl_init(app, 1, app.selUse, app.player_max);
			return;
		}
		int idx = app.itemIdx;
		item_csr_ctrl3(app, 4, app.have_item_list_max, 2, ref app.itemIdx, ref app.itemIdxSta);
		if (idx == app.itemIdx && idx < 2 && (app.joyCnt & _KEY_DIR_UP) != 0)
		{
			app.selSys = 0;
			sel_ctrl_init(app, 1, app.selGrp, item_grp_tbl.Length);
		}
	}

	// Back to the main menu.
	void menu_item_ret(GameLib app)
	{
		kill_menu();
	}

	// Entry 3: the message log over the menu (rireki_init; rireki_draw draws, scrolls and closes
	// it); the entry closes with it.
	void menu_rireki_init(GameLib app)
	{
		rireki_init(app);
		add_menu(a => { menu_ret_req_flg = (a.rireki_disp_flg == 0) ? 1 : 0; }, a => { }, a => { a.rireki_disp_flg = 0; kill_menu(); });
	}

	// The equipment screen of the shown member, its panel and the first-visit help.
	void menu_soubi_draw(GameLib app)
	{
		menu_customize_draw_sub(app, 0, 0);
		party_stat_draw(app, app.show_chr, app.show_chr, 3, 2, 0, 0, 1);
		menu_chart_draw(app);
	}

	// Back: an open best-gear question closes; else the equipment screen does.
	void menu_soubi_ret(GameLib app)
	{
		if ((app.mnuFlg & 0xA0000) != 0)
		{
			app.mnuFlg &= ~0xA0000;
			return;
		}
		app.show_chr_sel = 0;
		app.show_equ_sel = 0;
		app.sub_cock_draw_cancel_flg = 0;
		app.customizeModelLoadFlg = false;
		kill_menu();
	}

	// Entry 0: the status and skill screen of the shown member, on the skill list of its first tab.
	void menu_stat_init(GameLib app)
	{
		int chr = app.scr_hensu[1211 + app.show_chr];
		app.selOpt = app.show_chr;
		app.selEqu = app.selGrp;
		app.selPos = 2;
		use_zoku_set(app, chr, 0);
		use_skill_list_set(app, chr, chr, KEY_DIR_SC_DN);
		sel_ctrl_init(app, 1, app.selGrp, skill_tab_num_get(app, chr));
		if (app.have_item_list_max > 0)
		{
			app.selPos = 1;
		}
		menu_flick_init(app);
		page_window_touch_init(app);
		add_menu(menu_stat_skill_ctrl, menu_stat_skill_draw, menu_stat_skill_ret);
	}

	// Entry 1: the system list, six places in two columns (selSys, as the screens' rets restore
	// it): 0 save, 2 load, 3 help, 4 options, 5 the paid shop; place 1 opens nothing.
	void menu_sys_init(GameLib app)
	{
		sel_ctrl_sub_init(app, 2, app.selSys, 6, 2, 1);
		add_menu(menu_sys_ctrl, menu_sys_draw, menu_sys_ret);
	}

	void menu_sys_ctrl(GameLib app)
	{
		if ((app.joyOldOffTrg & 0xFC000L) != 0)
		{
			int k = get_sc_key_idx(app.joyOldOffTrg & 0xFC000L);
			if (k != app.selSys)
			{
				snd_req_sub(app, KEY_DIR_9, 1);
				sel_ctrl_sub_init(app, 2, app.selSys = k, 6, 2, 1);
				return;
			}
		}
		else if ((app.joyOldOffTrg & _KEY_DIR_SELECT) == 0)
		{
			app.selSys = sel_ctrl(app);
			return;
		}
		if (app.selSys == 5 && shared_data.crack_flg == 0)
		{
			snd_req_sub(app, KEY_DIR_10, 1);
			kill_menu();
			app.selMnu = 9;
			menu_kakin_save_init(app);
			return;
		}
		Delegate[] screen = { menu_save_init, null, menu_load_init, menu_help_init, menu_option_init, null };
		if (screen[app.selSys] != null)
		{
			snd_req_sub(app, KEY_DIR_10, 1);
			screen[app.selSys](app);
		}
	}

	void menu_sys_draw(GameLib app)
	{
		string[] label = { "", "", GTEXT.TEXT.no99, GTEXT.TEXT.no92, GTEXT.TEXT.no93, (shared_data.crack_flg == 0) ? GTEXT.TEXT.no94 : GTEXT.TEXT.no96 };
		for (int i = 0; i < 6; i++)
		{
			menu_button_draw(app, 90 + i % 2 * 200, 60 + i / 2 * 90, 190, 80, (app.selSys == i) ? 1 : 0, (i == 1) ? KEY_DIR_ANA_ALL : 100, 14 + i, 1, label[i]);
		}
	}

	void menu_sys_ret(GameLib app)
	{
		app.selSys = 0;
		kill_menu();
	}

	// The monster book: six rows from itemIdxSta (touch keys 26-31), a heading while it is open
	// (zukan_list_kaihou_chk), a met monster by name, the others blank; the model of the monster
	// under the cursor with its level and HP (at that level, as a battle makes it); the buttons (22 the next not looked at, 23 the next
	// heading, 20 its place on the world map).
	void menu_zukan_draw(GameLib app)
	{
		window_draw(app, 20, 20, 420, 520, 16, 0, 100, 100);
		for (int i = 0; i < 6 && app.itemIdxSta + i < app.have_item_list_max; i++)
		{
			int idx = app.itemIdxSta + i;
			int mon = app.have_item_list[idx];
			string label = (mon >= 0) ? app.menu_one_page_data[idx] : (mon < -1 && zukan_list_kaihou_chk(app, app.have_item_list, idx, app.have_item_list_max) != 0) ? "mon_zukan_head" + (-mon - 2) : "";
			menu_button_draw(app, 40, 40 + i * 80, 380, 70, (idx == app.itemIdx) ? 1 : 0, (app.shop_price_list[idx] != 0) ? KEY_DIR_ANA_ALL : 100, 26 + i, 1, label);
		}
		for (int i = 0; i < 3; i++)
		{
			int key = (i == 2) ? 20 : 22 + i;
			menu_button_draw(app, 460 + i * 160, 560, 150, 60, (app.hard_key_now == key - 14) ? 1 : 0, 100, key, 1, "");
		}
		if (GSYS.cobj_data_obj[8] != null && app.have_item_list[app.itemIdx] >= 0)
		{
			draw3d_start(0, 0, 960, 640, true);
			draw3d_camera2(_cam, _rot, app._up, field_of_view);
			g3d_req(GSYS.cobj_data_obj[8], -1);
			draw3d_end();
			__setColor(app, 0xffffff);
			drawString_sub(app, app.menu_one_page_data[app.itemIdx] + "  Lv " + app.monster_dat_tbl[0][3] + "  HP " + btl_emy_stat_get(app.monster_dat_tbl[0][6], app.monster_dat_tbl[0][3], 0), 480, 40);
		}
	}

	// Back to the main menu: the model freed and the members' models shown again.
	void menu_zukan_ret(GameLib app)
	{
		zukan_mon_img_del(app, 0);
		GSYS.cobj_data_obj[4]?.SetActive(true);
		GSYS.cobj_data_obj[0]?.SetActive(true);
		app.sub_cock_draw_cancel_flg = 0;
		app.have_item_list_max = 0;
		sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
		kill_menu();
	}

	// The monster book (bits from scr_flg[2 * 64 * 11 + 41], two a monster): mode 1 marks monster
	// seen (bit monster << 1, what the book lists), mode 2 its second bit (looked at in the book).
	void mon_zukan_set(GameLib app, short monster, int mode)
	{
		byte_bit_set(app, app.scr_flg, (2 * 64 * 11) + 41, 90, (monster << 1) + mode - 1, 1);
	}

	/// <summary>
	/// Options list: up (joyCnt bit 0) and down (bit 3) move selOpt one row inside the page of
	/// count rows that starts at selOptSta, wrapping at its ends (kind: the rows of a full page).
	/// </summary>
	void opt_csr_ctrl(GameLib app, int kind, int count)
	{
		int row = app.selOpt - app.selOptSta + ((app.joyCnt & 1L) != 0L ? count - 1 : 1);
		app.selOpt = app.selOptSta + row % count;
		snd_req_sub(app, 23, 1);
	}

	// The fairy garden (phase 83). Plots view (genCnt 0): a tap, or select on the cursor, on an
	// empty plot opens the seed list (genCnt 1: seeds 240-243 in the bag), a seed confirmed (genCnt
	// 2) is planted with its grow time (seed 240 a minute, each next one a minute more); a grown
	// plot asks whether to harvest (selSubMnu 1) and gives its crop (items 244-247); a growing one
	// only says so (selSubMnu 3); a tapped fairy dances.
	// The back key returns to the field.
	void takara_ctrl(GameLib app)
	{
		int plot = app.selPos;
		bool decide = (app.joyTrg & _KEY_DIR_SELECT) != 0L;
		bool back = (app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0L;
		if (app.menu_chart_mode != -1)
		{
			menu_chart_ctrl(app, app.menu_chart_mode);
			return;
		}
		if (app.genCnt != 0 || app.selSubMnu == 1)
		{
			int max = app.genCnt == 1 ? app.have_item_list_max : 2;
			if ((app.joyCnt & 192L) != 0L)
			{
				snd_req_sub(app, 23, 1);
				ref int sel = ref (app.genCnt == 1 ? ref app.itemIdx : ref app.selAsk);
				sel = (sel + ((app.joyCnt & 64L) != 0L ? 1 : max - 1)) % max;
			}
			else if (back)
			{
				snd_req_sub(app, KEY_DIR_10, 1);
				app.genCnt = app.genCnt == 2 ? 1 : 0;
				app.selSubMnu = 0;
			}
			else if (decide && app.genCnt == 1)
			{
				snd_req_sub(app, 24, 1);
				app.genCnt = 2;
				app.selAsk = 0;
			}
			else if (decide && app.genCnt == 2 && app.selAsk != 0)
			{
				app.genCnt = 1;
			}
			else if (decide && app.genCnt == 2)
			{
				int seed = app.have_item_list[app.itemIdx];
				snd_req_sub(app, 24, 1);
				item_dat_set2(app, seed, app.scr_flg[720 + seed] - 1);
				app.scr_hensu[3696 + plot] = (short)(seed - 239);
				app.scr_hensu[3759 + plot] = 1;
				app.scr_hensu[3767 + plot] = (short)(seed - 239);
				app.scr_hensu[3773 + plot] = 1;
				set_ueki_time(app, plot);
				makeTexture_png(146 + plot, "bup06p" + (seed - 240), 1);
				app.genCnt = 0;
			}
			else if (decide)
			{
				snd_req_sub(app, 24, 1);
				app.selSubMnu = 0;
				if (app.selAsk == 0)
				{
					int crop = 243 + app.scr_hensu[3696 + plot];
					item_dat_set2(app, crop, app.scr_flg[720 + crop] + 1);
					app.scr_hensu[3696 + plot] = 0;
					app.scr_hensu[3759 + plot] = 0;
					app.scr_hensu[3773 + plot] = 0;
					makeTexture_png(146 + plot, "bup06p0", 1);
					app.sys_msg[0] = item_nam_tbl[crop];
					app.sys_msg[1] = string.Empty;
					app.selSubMnu = 3;
				}
			}
			return;
		}
		if (app.selSubMnu == 3)
		{
			if (decide || back)
			{
				snd_req_sub(app, KEY_DIR_10, 1);
				app.selSubMnu = 0;
			}
			return;
		}
		if (back)
		{
			snd_req_sub(app, KEY_DIR_10, 1);
			for (int i = 0; i < 3; i++)
			{
				cobj_data_del_flg[KEY_DIR_9 + i] = true;
			}
			image_delete(app, KEY_DIR_SHARP);
			image_delete(app, KEY_DIR_5);
			bgm_req(app, app.bk_bgm);
			GSYS.set_fps(Glb.Def.FPS);
			app.gamPha = app.bk_gamPha;
			app.sftKeyChg = 2;
			app.sftKeyChg2 = 5;
			app.ply_next_pos_wait = 5;
			app.not_flip_cnt = 1;
			shared_data.key_spr_not_draw = 0;
			return;
		}
		if ((app.joyCnt & 201L) != 0L)
		{
			hard_key_ctrl(app);
		}
		else if (decide)
		{
			app.joyOldOffTrg |= sc_key_tbl[app.hard_key_now];
		}
		for (int i = 0; i < 3; i++)
		{
			if (app.sys_save[129 + i] != 0)
			{
				continue;
			}
			if ((app.joyOldOffTrg & (sc_key_tbl[7 + i])) != 0L && app.scr_hensu[3773 + i] != 0 && app.y_joy_off_time[i] == 0)
			{
				yousei_obj_animation_req(app, 1, i);
			}
			if ((app.joyOldOffTrg & (sc_key_tbl[4 + i] | sc_key_tbl[10 + i])) == 0L)
			{
				continue;
			}
			app.selPos = i;
			if (app.scr_hensu[3696 + i] == 0)
			{
				app.have_item_list_max = 0;
				for (int seed = 240; seed < 244; seed++)
				{
					if (app.scr_flg[720 + seed] > 0)
					{
						app.have_item_list[app.have_item_list_max++] = (short)seed;
					}
				}
				if (app.have_item_list_max == 0)
				{
					snd_req_sub(app, 2, 1);
					app.sys_msg[0] = GTEXT.TEXT.no510;
					app.sys_msg[1] = string.Empty;
					app.selSubMnu = 3;
				}
				else
				{
					snd_req_sub(app, 24, 1);
					app.genCnt = 1;
					app.itemIdx = 0;
					app.itemIdxSta = 0;
				}
			}
			else if (takara_op_chk(app, i) != 0)
			{
				snd_req_sub(app, 24, 1);
				app.selSubMnu = 1;
				app.selAsk = 0;
			}
			else
			{
				snd_req_sub(app, 2, 1);
				app.sys_msg[0] = GTEXT.TEXT.no508;
				app.sys_msg[1] = string.Empty;
				app.selSubMnu = 3;
			}
		}
	}

	// 1 when the crop of plot slot has grown (its grow time has run out), else 0.
	int takara_op_chk(GameLib app, int slot)
	{
		return ueki_time_get(app, slot, 0) == 0 && ueki_time_get(app, slot, 1) == 0 && ueki_time_get(app, slot, 2) == 0 ? 1 : 0;
	}

	// The opened chests of map (all its places): their flags from scr_hensu[4100] (tbox_open).
	int tbx_open_num_get(GameLib app, short map)
	{
		int num = 0;
		for (int i = get_map_item_num2(app, map, 0, 0); i < get_map_item_num2(app, map, (short)(map_pla_cnt_tbl[map] - 1), 1); i++)
		{
			num += sint_bit_get(app, app.scr_hensu, 4100, 8, i);
		}
		return num;
	}

	// The notebook icon's clear mark: how many trophies (ranks scr_flg[160..165], trophy_data_chk)
	// have met a condition.
	int trophy_jyouken_clear_chk(GameLib app)
	{
		int num = 0;
		for (int i = 160; i < 166; i++)
		{
			num += (app.scr_flg[i] > 0) ? 1 : 0;
		}
		return num;
	}

	// An empty weapon list (-1 entries), no trait records on the equipped weapons, and every
	// trait record free (word 0 -1, the rest 0): 150 owned and 30 shop records.
	void wep_work_init(GameLib app)
	{
		for (int i = 0; i < 150; i++)
		{
			app.scr_hensu[1865 + i] = -1;
		}
		for (int i = 0; i < 10; i++)
		{
			app.scr_hensu[1855 + i] = 0;
		}
		for (int i = 0; i < 180 * 8; i++)
		{
			app.scr_hensu[2045 + i] = (short)(i % 8 == 0 ? -1 : 0);
		}
	}

	// The fairy under the cursor of the equipment list, shown whole (yousei_list_draw): its model
	// (object KEY_DIR_1) instead of the members' (objects 0 and 4, which yousei_list_ret shows
	// again), its grade and notes; its button (touch key 34) closes it as back does.
	void yousei_list_init(GameLib app)
	{
		int item = (app.have_item_list[app.itemIdx] == 9999) ? app.nowSoubiIdx : app.have_item_list[app.itemIdx];
		app.genCnt = app.genFlg = 0;
		GSYS.fbx_data_read(KEY_DIR_1, "otomon/otomon" + (item - 260).ToString("D2"));
		for (int i = 0; i <= 4; i += 4)
		{
			if (GSYS.cobj_data_obj[i] != null)
			{
				GSYS.cobj_data_obj[i].SetActive(false);
			}
		}
		add_menu(a => { menu_ret_req_flg = ((a.joyOldOffTrg & _KEY_DIR_20) != 0) ? 1 : 0; }, yousei_list_draw, yousei_list_ret);
	}

	// The monster book's model: monster (colour << 8 | model) read into object 8 with its texture,
	// at (x, y) at scale.
	void zukan_mon_img_get(GameLib app, int monster, int mode, float x, float y, float scale)
	{
		string name = "mon/mon" + (monster & 255).ToString("D2");
		GSYS.fbx_data_read(8, name);
		makeTexture_png_sub(8, 140, name + "p" + (monster >> 8), 0, 1, 0);
		if (GSYS.cobj_data_obj[8] != null)
		{
			GSYS.obj_animator[8] = GSYS.cobj_data_obj[8].GetComponent<Animator>();
			M_postTranslate2(8, x, y, 0f);
			M_postScale(8, scale, scale, scale);
		}
	}

	/// <summary>Whether the save menu runs inside the paid shop (kakin_shop_flg 1 in the shop, 2/3
	/// while saving from it, 99 while closing).</summary>
	bool isKakinShop(GameLib app)
	{
		return app.kakin_shop_flg != 0;
	}

	// The point thread: go_kakin_point_pha is 1 while a purchase (kakin_req_flg 6) or a point
	// check (7, page 3) waits for game_exec and the plug-in; go_kakin_point_ret is the page to come
	// back to (-1 the top menu), go_kakin_point_before the balance before it.
	int go_kakin_point_pha;
	int go_kakin_point_ret;
	int go_kakin_point_before;
	bool lock_joy_flg;
	long[] lock_joy_keep = new long[3];

	/// <summary>
	/// Starts the point purchase of a page: records in sys_save[109] that the page went to it (the
	/// top then skips the group's question), and hands the request to game_exec.
	/// </summary>
	void requestGoKakinPointThread(GameLib app, int page, int ret_phase)
	{
		app.sys_save[109] |= (sbyte)getBitSysKakinPointIn(page);
		data_idx_save(app, app.sys_save, 0, 0, 356);
		go_kakin_point_ret = ret_phase;
		go_kakin_point_before = kakin_dat_get(app);
		kakin_req_flg = (page == 3) ? 7 : 6;
		go_kakin_point_pha = 1;
	}

	/// <summary>
	/// Spirit-stone gacha room check: the items of the seed table of rank type (pairs of item and
	/// number, gatya_item_generate) that count more draws would carry past 99. 0 when none; else
	/// the first such item, with how many items overflow above bit KEY_DIR_2.
	/// </summary>
	int get_have_seed_max(GameLib app, int type, int count)
	{
		int first = 0;
		int num = 0;
		foreach (short[][] tier in gatya_seed_item_tbl[type])
		{
			foreach (short[] entry in tier)
			{
				for (int i = 0; i + 1 < entry.Length; i += 2)
				{
					if (get_have_item_num(app, entry[i], 0) + entry[i + 1] * count > 99)
					{
						if (num++ == 0)
						{
							first = entry[i];
						}
					}
				}
			}
		}
		return (num == 0) ? 0 : (num << KEY_DIR_2) | first;
	}

	/// <summary>Opens a page of the paid shop (0 items, 1 gacha, 2/3 points, 4 legal notice) on
	/// its first answer.</summary>
	void changePhaseKakinShop(GameLib app, int page)
	{
		app.selGrp = page;
		app.selSys = (int)phaseSelShopSelect.SELECT;
		app.selAsk = 0;
		app.sftKeyChg = 3;
		app.not_flip_cnt = 1;
	}

	/// <summary>
	/// Menu entry 9 opens the paid shop. Inside the shop (the first visit's notice) it opens the
	/// save menu first; saving comes back to the shop top (kakin_jump_flg 1).
	/// </summary>
	void menu_kakin_save_init(GameLib app)
	{
		if (app.kakin_shop_flg == 0)
		{
			menu_kakin_init(app);
		}
		else
		{
			kakin_menu_save_init(app, 1);
		}
	}

	/// <summary>Back to the shop's top menu with the cursor on the current group.</summary>
	void returnKakinTopMenu(GameLib app)
	{
		app.selSys = (int)phaseSelShopSelect.TOP;
		app.selItm = 0;
		app.sftKeyChg = 4;
		memoPhaseKakinShop = -1;
		kakin_sel_ctrl_init(app, app.selGrp);
	}

	/// <summary>Gives back the input checkLockJoy held for this pass.</summary>
	void returnLockJoy(GameLib app)
	{
		if (lock_joy_flg)
		{
			app.joyTrg = lock_joy_keep[0];
			app.joyOldOffTrg = lock_joy_keep[1];
			app.joyCnt = lock_joy_keep[2];
			lock_joy_flg = false;
		}
	}

	/// <summary>Leaves the point page for the page that opened it (memoPhaseKakinShop), or the
	/// top menu.</summary>
	void returnPhasePointShop(GameLib app)
	{
		if (memoPhaseKakinShop >= 0)
		{
			changePhaseKakinShop(app, memoPhaseKakinShop);
			memoPhaseKakinShop = -1;
		}
		else
		{
			returnKakinTopMenu(app);
		}
	}

	/// <summary>Opens the point item shop on its list (shop_menu_make(9) made it).</summary>
	void changePhaseItemShop(GameLib app)
	{
		changePhaseKakinShop(app, 0);
		app.selItm = 0;
	}

	/// <summary>The point button of the item shop and the gacha: opens the point page, which
	/// comes back to this page.</summary>
	void changePhasePointShop(GameLib app)
	{
		memoPhaseKakinShop = app.selGrp;
		changePhaseKakinShop(app, 2);
	}

	/// <summary>While lock_flg (the point thread runs), this pass of the shop reads no input.</summary>
	void checkLockJoy(GameLib app, bool lock_flg)
	{
		lock_joy_flg = lock_flg;
		if (lock_flg)
		{
			lock_joy_keep[0] = app.joyTrg;
			lock_joy_keep[1] = app.joyOldOffTrg;
			lock_joy_keep[2] = app.joyCnt;
			app.joyTrg = app.joyOldOffTrg = app.joyCnt = 0;
		}
	}

	/// <summary>
	/// Ends the point thread once game_exec has closed the request: back to the page it came from,
	/// and a balance above the one before marks a purchase (isBuyKakinPoint).
	/// </summary>
	void checkWaitGoKakinPointThread(GameLib app)
	{
		if (go_kakin_point_pha != 0 && kakin_req_flg == 0)
		{
			go_kakin_point_pha = 0;
			isCheckKakinPoint = kakin_dat_get(app) > go_kakin_point_before;
			memoPhaseKakinShop = go_kakin_point_ret;
			returnPhasePointShop(app);
		}
	}

	/// <summary>
	/// Runs drum mode (dram_roll_init made it) in the middle of the screen: joy's up and down turn
	/// it a row. Returns the index in its list of the value on the selection line.
	/// </summary>
	int dram_item_list_ctrl(GameLib app, int mode, long joy)
	{
		int start = 0;
		int idx = app.itemIdx;
		int x = (960 - dram_roll_width[mode]) / 2;
		int y = (640 - dram_roll_height[mode]) / 2;
		dram_area_set(mode, x, y, x, y, dram_roll_width[mode], dram_roll_height[mode]);
		dram_button_ctrl(mode, ref start, ref idx, true, joy);
		return idx;
	}

	/// <summary>The shop closes (menu_kakin_ret): its pages, gacha and thanks dialog end.</summary>
	void exitKakinShop(GameLib app)
	{
		memoPhaseKakinShop = -1;
		isKoukokuClear = false;
		app.kakin_gatya_flg = 0;
		app.kakin_img_read = false;
		app.cptDrw &= ~(1 << 26);
		initThanksDialog(app);
	}

	/// <summary>The bit of sys_save[109] that records a page went to the point purchase.</summary>
	int getBitSysKakinPointIn(int group)
	{
		return 1 << group;
	}

	/// <summary>Whether the last point thread ended with more points than before it.</summary>
	bool isBuyKakinPoint(GameLib app)
	{
		return isCheckKakinPoint && kakin_dat_get(app) > go_kakin_point_before;
	}

	bool isWaitGoKakinPointThread()
	{
		return go_kakin_point_pha != 0;
	}

	/// <summary>
	/// Draws the paid shop (phase 81 over the title, mode 0) on the page kakin_chk_ctrl is on, with
	/// the touch areas it reads: the balance, the top groups (14-18, tag 14 alone before the first
	/// visit's press), the item list, the yes/no answers (14/15; on page 5 answer 0 goes ahead), the
	/// legal notice's web view, the drawn items; then the point button and the thanks dialog.
	/// </summary>
	void kakin_menu_draw(GameLib app, int mode)
	{
		__setColor(app, 0xffffff);
		drawString_sub(app, get_str_large_num(app, kakin_dat_get(app), 1), 900, 20, 2);
		if (app.selSys == (int)phaseSelShopSelect.TOP)
		{
			if (app.sys_save[KEY_DIR_ASTER] == 0)
			{
				sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
			}
			else
			{
				drawLayoutKakinMenuTop(app, mode);
			}
		}
		else if (app.selGrp == 0 && app.selItm >= 2)
		{
			item_list_draw2(app, 86, 86, 380, 80, 408, 84, app.shop_item_list, app.menu_one_page_data, app.menu_idx_start, 8, app.mnuMax, 2, app.menu_csr, 0, 6, 0, 14);
			// The count on the drum with its price, then the question that buys them.
			if (app.shop_sel_flg != 0 && app.shop_sel_flg < KEY_DIR_8)
			{
				back_mesh_draw(app);
				drawString_sub(app, get_str_large_num(app, app.shop_buy_num_list[app.menu_csr], 1) + "  " + get_str_large_num(app, app.shop_all_price, 1), 480, 200, 1);
				if (app.shop_sel_flg >= 11)
				{
					sel_window_draw(app, 5, 260, new string[0], ask_str, 2, app.selAsk, KEY_DIR_20, 0);
				}
			}
		}
		else if (app.selGrp == 0 && app.selItm == 0)
		{
			sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
		}
		else if (app.selGrp == 1 && app.selItm == 5)
		{
			for (int i = 0; app.genCnt != 0 && i < app.code_put_work_str.Length; i++)
			{
				drawString_sub(app, app.code_put_work_str[i], 480, 100 + i * KEY_DIR_18, 1);
			}
			sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
		}
		else if (app.selGrp == 0 || app.selGrp == 2 || app.selGrp == 3 || app.selGrp == 5)
		{
			back_mesh_draw(app);
			sel_window_draw(app, 5, 220, new string[0], (app.selGrp == 5) ? new string[] { ask_str[1], ask_str[0] } : ask_str, 2, app.selAsk, 14, 0);
		}
		else if (app.selGrp == 4)
		{
			web_view_ctrl_draw(app);
		}
		drawButtonKakinPointShop(app, false, (app.selGrp == 0 && !app.tap_key_select) ? 1 : 0);
		checkRequestThanksDialog(app);
		ctrlThanksDialog(app);
	}

	/// <summary>
	/// After a point purchase in the shop: the points and the game are saved at once, in the slot
	/// the shop's save chose (indexAutoSaveKakinShop) and the quick save, with the notice if asked.
	/// </summary>
	void requestSaveKakinShop(GameLib app, bool notify)
	{
		data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
		kakin_point_update(app);
		long now = now_get_game_time(app);
		game_save(app, now, indexAutoSaveKakinShop);
		game_save(app, now, 3);
		if (notify)
		{
			requestNotifySaveNow(app);
		}
	}

	/// <summary>The filled slots of a shop weapon's record idx (shop_wep_data_set keeps them beside the owned ones).</summary>
	int shop_wep_slot_num(GameLib app, int idx)
	{
		return get_wep_slot_num(app, idx);
	}

	/// <summary>
	/// A paid-shop purchase trips when the stored balance disagrees with its mirror kakin_hensuD
	/// (every pair of it holds the balance kakin_dat_add/set wrote).
	/// </summary>
	bool ShopCheatCheck(GameLib app)
	{
		for (int i = 0; i < app.kakin_hensuD.Length / 2; i++)
		{
			if (sint_get(app, app.kakin_hensuD, i * 2) != kakin_dat_get(app))
			{
				return true;
			}
		}
		return false;
	}

	// The trophy flag (scr_flg 160-165) that trophy_data_chk is checking, -1 for none, and its
	// rank before the check.
	int tropy_req_id;
	int tropy_req_rank;

	void tropy_data_analytics_achivement_req(GameLib app, int idx, int id)
	{
		tropy_req_id = id;
		tropy_req_rank = app.scr_flg[id];
	}

	// The share texts, one a line, to the LINE and Twitter post pages.
	void line_url_req(GameLib app, string[] parts)
	{
		Application.OpenURL("http://line.me/R/msg/text/?" + System.Uri.EscapeDataString(string.Join("\n", parts)));
	}

	void twitter_url_req(GameLib app, string[] parts)
	{
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + System.Uri.EscapeDataString(string.Join("\n", parts)));
	}

	/// <summary>
	/// 1 the first time in a day that kind is asked for (0 the daily bonus, 1 the share reward,
	/// 2 the daily quests), else 0. The day of each kind, as yyyymmdd, is kept in save record 1 at
	/// kind * 4.
	/// </summary>
	int daily_chk(GameLib app, int kind)
	{
		sbyte[] days = new sbyte[12];
		System.DateTime now = System.DateTime.Now;
		int today = now.Year * 10000 + now.Month * 100 + now.Day;
		data_idx_load(app, days, 1, 12);
		if (bdat_get(app, days, kind * 4, 4) == today)
		{
			return 0;
		}
		bdat_set(app, days, kind * 4, today, 4);
		data_idx_save(app, days, 1, 0, 12);
		return 1;
	}

	/// <summary>
	/// The ver.txt entry with that label (ver_text_chk fills them), or null when there is none.
	/// </summary>
	VersionData get_VersionData(string label)
	{
		if (ver_data != null)
		{
			foreach (VersionData data in ver_data)
			{
				if (data.label == label)
				{
					return data;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The trial icon on the field opens the menu's shop, saving first; after the save the shop
	/// goes to the point page (isKoukokuClear in menu_save_ctrl).
	/// </summary>
	void menu_koukoku_clear_init(GameLib app)
	{
		menu_kakin_init(app);
		isKoukokuClear = true;
		menu_kakin_save_init(app);
	}

	/// <summary>
	/// Empties the ver.txt entries before a new download is read into them.
	/// </summary>
	static void version_data_clear()
	{
		ver_data = new VersionData[32];
		for (int i = 0; i < ver_data.Length; i++)
		{
			ver_data[i] = new VersionData();
		}
	}

	/// <summary>
	/// The daily bonus: on the first title of a day one more daily stamp (daily_stamp_add keeps
	/// the count in sys_save[193]).
	/// </summary>
	void reward_daily_bonus_chk(GameLib app)
	{
		if (daily_chk(app, 0) != 0)
		{
			daily_stamp_add(app);
			data_idx_save(app, app.sys_save, 0, 0, 356);
		}
	}

	// A trophy whose rank rose is sent as its achievement: events 34-39 for flags 160-165, the
	// rank in the label.
	void tropy_data_analytics_achivement_exec(GameLib app)
	{
		if (tropy_req_id >= 0 && app.scr_flg[tropy_req_id] > tropy_req_rank)
		{
			analytics_send_idx_label_num(app, 34 + tropy_req_id - 160, 1, app.scr_flg[tropy_req_id]);
		}
	}

	void tropy_data_analytics_achivement_init(GameLib app)
	{
		tropy_req_id = -1;
	}

	// The share prompt over the screen: LINE (tag KEY_DIR_16, choice 0) and Twitter (KEY_DIR_17,
	// choice 1); twitter_ctrl reads them.
	void twitter_draw(GameLib app)
	{
		string[] names = { "LINE", "Twitter" };
		fillRectRGB(-screen_ofx, -screen_ofy, 960 + screen_ofx * 2, 640 + screen_ofy * 2, unchecked((int)0x99000000), 0, 1);
		for (int i = 0; i < 2; i++)
		{
			bool sel = twitter_sel_idx == i;
			int ofs = draw_win_cur_area(app, 150 + i * 340, 270, 320, 100, sel ? 1048592 : KEY_DIR_18, KEY_DIR_16 + i);
			__setColor(app, sel ? 16776960 : 16777215);
			drawString_sub(app, names[i], 310 + i * 340 + ofs, 270 + (100 - KEY_DIR_6) / 2 + ofs, sel ? 5 : 1);
		}
	}

	// Straight-line distance, truncated.
	int get_distance(int x1, int y1, int x2, int y2)
	{
		return (int)System.Math.Sqrt((double)(x2 - x1) * (x2 - x1) + (double)(y2 - y1) * (y2 - y1));
	}

	bool isCompletedTimer(ref float timer)
	{
		return timer <= 0f;
	}

	void setTimer(ref float timer, float seconds)
	{
		timer = seconds;
	}

	// Timers are in seconds (setTimer(ref t, 1.25f)).
	void countdownTimer(ref float timer)
	{
		timer -= Time.deltaTime;
	}

	// End of a field or battle frame: a back press (game_end_flg 1) opens the quit / return-to-title
	// dialog, which draw_end_dialog then runs over the frame (2 set-up, 3 open, 5 leaving; 4 closed).
	void game_end_chk(GameLib app)
	{
		if (app.game_end_flg == 1)
		{
			app.game_end_flg = 2;
		}
		if (app.game_end_flg >= 2 && app.game_end_flg != 4)
		{
			draw_end_dialog(app);
		}
	}

	// 16.16 fixed-point product (the unit is 65536, as in the field movement code).
	int mulFX(GameLib app, int a, int b)
	{
		return (int)((long)a * b / 65536);
	}

	// 0..4095 for a full turn, 0 = right, growing towards down (screen y), as the analog-key code expects.
	int search_deg4096(int x1, int y1, int x2, int y2)
	{
		int deg = (int)(System.Math.Atan2(y2 - y1, x2 - x1) * 4096.0 / (2.0 * System.Math.PI));
		return deg < 0 ? deg + 4096 : deg;
	}

	float absf(float v)
	{
		return System.Math.Abs(v);
	}

	/// <summary>
	/// One frame of drawing: the requests are reset and the 2D camera of layer 1 started, the
	/// phase runs (moving up a layer at each req_flush), and the last layer is flushed and noted.
	/// On the title screens (5, 6, 7) a quit request takes the frame instead: the dialog shares the
	/// title's key tags; the field and the battle open it with game_end_chk themselves, and once it
	/// is open (2 up) it takes their frames too, so nothing beneath moves.
	/// </summary>
	void paint(GameLib app)
	{
		req_init();
		g2d_req_init(layer_zoom[cam_layer]);
		if (app.game_end_flg != 0 && app.gamPha >= 5 && app.gamPha <= 7 || app.game_end_flg >= 2)
		{
			game_end_chk(app);
		}
		else
		{
			paint_sub(app);
		}
		req_flush(0);
		req_end();
	}
}
