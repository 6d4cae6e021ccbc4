/*
 * Shared helpers for the game's menus and battle screens. They draw tab rows, buttons, dialogs,
 * arrows and star ratings, turn touches on a tab row into a tab choice, decide when encyclopedia
 * headings open, and run the first-visit help pages. A key-grid cursor is built by
 * hard_key_data_init or hard_key_init, which copy a key table into app.hard_key_tbl_clone and fill
 * its party rows. hard_key_ctrl and hard_key_move then move app.hard_key_x and app.hard_key_y over
 * that copy, and hard_key_code_chk turns the cell into app.hard_key_now. page_window_draw and
 * page_window_touch_ctrl must get the same layout arguments, because both place tab i with the
 * same formula.
 */
using UnityEngine;
using System;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	// The first-visit help pages of the menus (modes 1-4: equipment, upgrade, 3, the party's
	// equipment): one page each, its picture and text (read as its name).
	MenuChartData[][] MenuChart = { null, new[] { new MenuChartData(101, "menu_chart1") }, new[] { new MenuChartData(102, "menu_chart2") }, new[] { new MenuChartData(103, "menu_chart3") }, new[] { new MenuChartData(104, "menu_chart4") } };
	int[] mon_zukan_kaihou_tbl = { -1, 0, 0 };	// per heading: type, index, threshold (-1: open once a monster under it is met)
	/// <summary>
	/// Index of the touch point (0-2) tracked by page_window_touch_ctrl since its press, or -1 when
	/// none is tracked.
	/// </summary>
	sbyte page_window_touch_id;
	/// <summary>
	/// Tab under the tracked touch at its press, or -1 once the touch has moved onto another tab.
	/// </summary>
	sbyte page_window_touch_idx;
	/// <summary>
	/// Enemy numbers searched by tougijyou_monster_chk; it must be assigned before that method is
	/// called.
	/// </summary>
	int[] tougijyou_senyou_monster;
	/// <summary>
	/// Read by trophy_housyuu_hen_get with no range check.
	/// </summary>
	int[] trophy_housyuu_get_hen_tbl;
	
	/// <summary>
	/// Draws one skill panel: the icon always, and the name and stat lines only when
	/// app.otomon_zukan_flg is clear.
	/// </summary>
	void skill_data_draw(GameLib app, int x, int y, int show_chr, int skill_no, int skill_idx, int rgb_col, int option, int str_mode, int sel_grp)
	{
		// Per-character value that btl_tidx_get turns into the index used for the SP cost.
		int num = app.scr_hensu[1211 + show_chr];
		int num2 = 0;
		int num3 = skill_no;
		if (!app.otomon_zukan_flg)
		{
			drawString_sub(app, skill_name_tbl[num3], x + 88 + 10, y + KEY_DIR_SC_UP + 4 + num2, str_mode);
			// If the name was drawn in 16776960, the stat lines below fall back to 16777215.
			if (shared_data.now_col == 16776960)
			{
				__setColor(app, 16777215);
			}
			// Skill numbers 69-74 show only the name, with no stat lines.
			if (skill_no < 69 || skill_no >= 75)
			{
				int width = 0;
				int num4 = 0;
				// Outside Japanese text, the value returned by setFont(0, 999) is kept as the
				// current size, lowered by 2 for these lines and restored afterwards.
				if (!japan)
				{
					width = setFont(0, 999);
					setFont(0, width - 2);
					num4 = 1;
				}
				// skill_handou_get with mode 1 is shown as an offset from 100, so a result of 120
				// prints as 20.
				_drawString(GTEXT.TEXT.no5502 + (skill_handou_get(app, show_chr, skill_no, 1) - 100) + GTEXT.TEXT.no5503, x + 88 + 6, y + KEY_DIR_29 + 1 + num4);
				_drawString(GTEXT.TEXT.no5504 + use_skill_count_get(app, show_chr, skill_no) + GTEXT.TEXT.no5505, x + 88 + 6, y + 39 + 30 + 1 + num4);
				_drawString(GTEXT.TEXT.no5506 + ace_shouhi_sp_get(app, btl_tidx_get(app, num), skill_data_tbl[skill_no][0], skill_no), x + 88 + 6 + 145, y + KEY_DIR_29 + 1 + num4);
				draw_ptn(app, KEY_DIR_ANA_ALL, x + 88 + 6 + 145 + KEY_DIR_29, y + KEY_DIR_29 + 5);
				if (!japan)
				{
					setFont(0, width);
				}
			}
			else
			{
				num2 += KEY_DIR_5;
			}
		}
		// The icon is always drawn at 80% scale and tinted with rgb_col.
		draw_ptn_sub2(app, get_skill_icon(app, num3), x + KEY_DIR_8 + 3, y + KEY_DIR_9 + 3, 80, 80, 0, 100, rgb_col, 0, 0, 0, 0, 0, 0);
	}


	/// <summary>
	/// Draws max tab markers centred on x, spaced ofx apart, and highlights tab sel with pattern
	/// 209, or 210 when icon_mode is nonzero. A nonzero add slides the highlight off sel by
	/// add/dist of one spacing.
	/// </summary>
	void page_window_draw(GameLib app, int x, int y, int width, int ofx, int max, int sel, int add, int dist, int icon_mode = 0)
	{
		// Horizontal scale in percent that stretches pattern 208 to width: with width 120 and a
		// pattern 60 wide, num is 200.
		int num = width * 100 / get_ptn_width(app, 208);
		int i;
		// The left edge of tab i is x - width/2 - (max-1)*(ofx/2) + i*ofx. With x 480, width 40,
		// ofx 50 and max 3 this gives 410, 460 and 510, so the middle tab is centred on 480.
		for (i = 0; i < max; i++)
		{
			// Shadow copy drawn 2 px right and down, before the tab itself so it stays underneath.
			draw_ptn_sub2(app, 208, x - width / 2 - (max - 1) * (ofx / 2) + i * ofx + 2, y + 2, num, 100, 0, KEY_DIR_ANA_ALL, 0, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 208, x - width / 2 - (max - 1) * (ofx / 2) + i * ofx, y, num, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
			if (i == sel && add == 0)
			{
				if (icon_mode == 0)
				{
					draw_ptn_sub2(app, 209, x - width / 2 - (max - 1) * (ofx / 2) + i * ofx, y, num, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
				}
				else
				{
					draw_ptn_sub2(app, 210, x - width / 2 - (max - 1) * (ofx / 2) + i * ofx, y, num, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
				}
			}
		}
		// The highlight is drawn here instead of inside the loop while it slides, so it can sit
		// between two tabs.
		if (add != 0)
		{
			if (icon_mode == 0)
			{
				// The offset is computed in 65535 fixed point: ofx 50, dist 10 and add 4 give
				// 50*65535/10 = 327675, times 4 then divided by 65535 = 20 px left of sel. dist
				// must be nonzero whenever add is.
				draw_ptn_sub2(app, 209, x - width / 2 - (max - 1) * (ofx / 2) + sel * ofx - ofx * 65535 / dist * add / 65535, y, num, 100, 0, KEY_DIR_ANA_ALL, 100, 0, 0, 0, 0, 0, 0);
			}
			else
			{
				draw_ptn_sub2(app, 210, x - width / 2 - (max - 1) * (ofx / 2) + sel * ofx - ofx * 65535 / dist * add / 65535, y, num, 100, 0, KEY_DIR_ANA_ALL, 100, 0, 0, 0, 0, 0, 0);
			}
		}
	}

	/// <summary>
	/// Must run before page_window_touch_ctrl is first used. The sbyte fields otherwise default to
	/// 0, which would read as touch 0 already being tracked.
	/// </summary>
	void page_window_touch_init(GameLib app)
	{
		page_window_touch_id = -1;
		page_window_touch_idx = -1;
	}

	/// <summary>
	/// Returns tab index + 1 when a tracked touch is released on the tab it pressed, else 0. It
	/// uses the same layout as page_window_draw, with a hit height of KEY_DIR_14.
	/// </summary>
	int page_window_touch_ctrl(GameLib app, int x, int y, int width, int ofx, int max, int sel)
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		// Shifts the layout into touch coordinates, which include the screen offset.
		x += screen_ofx;
		y += screen_ofy;
		for (num = 0; num < 3; num++)
		{
			// Only touch points that are down now but were not down on the previous sample are
			// tested; while a touch is tracked, only its own index passes.
			if (touch_pos_x[num] != -1 && last_touch_pos_x[num] == -1 && (page_window_touch_id == -1 || page_window_touch_id == (sbyte)num))
			{
				for (num2 = 0; num2 < max; num2++)
				{
					int num4 = x - width / 2 - (max - 1) * (ofx / 2) + num2 * ofx;
					// A press is matched by where the touch first went down.
					if (first_touch_pos_x[num] > num4 && first_touch_pos_x[num] < num4 + width && first_touch_pos_y[num] > y && first_touch_pos_y[num] < y + KEY_DIR_14)
					{
						break;
					}
					// While a touch is tracked, its current position also counts as a hit.
					if (page_window_touch_id != -1 && touch_pos_x[num] > num4 && touch_pos_x[num] < num4 + width && touch_pos_y[num] > y && touch_pos_y[num] < y + KEY_DIR_14)
					{
						break;
					}
				}
				if (num2 < max)
				{
					break;
				}
			}
		}
		// num below 3 means a press hit a tab. The first such hit records the touch and tab. A
		// later hit on a different tab clears the tab, so that touch can no longer return a
		// result.
		if (num < 3)
		{
			if (page_window_touch_id == -1)
			{
				page_window_touch_id = (sbyte)num;
				page_window_touch_idx = (sbyte)num2;
			}
			else if (page_window_touch_idx != -1 && page_window_touch_idx != (sbyte)num2)
			{
				page_window_touch_idx = -1;
			}
		}
		else
		{
			// No press this call: the tracked touch scores only if its last position lies on the
			// same tab it pressed.
			if (page_window_touch_idx != -1)
			{
				for (num = 0; num < 3; num++)
				{
					if (last_touch_pos_x[num] != -1 && page_window_touch_id == (sbyte)num)
					{
						for (num2 = 0; num2 < max; num2++)
						{
							int num4 = x - width / 2 - (max - 1) * (ofx / 2) + num2 * ofx;
							if (last_touch_pos_x[num] > num4 && last_touch_pos_x[num] < num4 + width && last_touch_pos_y[num] > y && last_touch_pos_y[num] < y + KEY_DIR_14)
							{
								break;
							}
						}
						if (num2 < max && page_window_touch_idx == (sbyte)num2)
						{
							break;
						}
					}
				}
				if (num < 3)
				{
					// For example, tab 2 is returned as 3, so 0 stays free to mean no choice.
					num3 = page_window_touch_idx + 1;
				}
			}
			// Tracking ends on any call without a press, whether or not a tab was returned.
			page_window_touch_id = -1;
			page_window_touch_idx = -1;
		}
		return num3;
	}
	
	void menu_madou_labo_init(GameLib app)
	{
		// add_menu takes the control, draw and return handlers, in that order.
		add_menu(new Delegate(menu_madou_labo_ctrl),new Delegate(menu_madou_labo_draw),new Delegate(menu_madou_labo_ret));
	}

	void menu_madou_labo_ctrl(GameLib app)
	{
	}

	void menu_madou_labo_draw(GameLib app)
	{
	}

	void menu_madou_labo_ret(GameLib app)
	{
		// Puts back the soft-key and selection state, rebuilds the selection list, closes the menu
		// and requests a resource unload.
		app.sftKeyChg = (byte)3;
		app.sftKeyChg2 = (byte)0;
		app.sub_cock_draw_cancel_flg = (byte)0;
		app.selCurPos = (byte)0;
		draw_2d_req_init(app);
		sel_ctrl_sub_init(app, 2, (int)app.selMnu, 10, 2, 1);
		kill_menu();
		GSYS.res_unload_req_flg = 1;
		// The collect, wait for finalizers, collect sequence lets the second pass reclaim objects
		// whose finalizers ran in the first.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
	}
	
	void menu_nakama_init(GameLib app)
	{
		add_menu(new Delegate(menu_nakama_ctrl),new Delegate(menu_nakama_draw), new Delegate(menu_nakama_ret));
	}

	void menu_nakama_ctrl(GameLib app)
	{
	}

	void menu_nakama_draw(GameLib app)
	{
	}

	void menu_nakama_ret(GameLib app)
	{
		kill_menu();
	}
	
	void menu_farm_init(GameLib app)
	{
	}

	void menu_farm_ctrl(GameLib app)
	{
	}

	void menu_farm_draw(GameLib app)
	{
	}
	void menu_farm_ret(GameLib app)
	{
	}
	
	/// <summary>
	/// Checks six slots and returns the first nonzero takara_op_chk result, or 0 if none.
	/// </summary>
	int farm_syuukaku_chk(GameLib app)
	{
		int result = 0;
		for (int i = 0; i < 6; i++)
		{
			// A slot is checked only when its sys_save flag is 0 and its scr_hensu count is
			// positive.
			if (app.sys_save[129 + i] == 0 && app.scr_hensu[3696 + i] > 0)
			{
				result = takara_op_chk(app, i);
				if (result != 0)
				{
					break;
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// Returns 1 if emy_no is in tougijyou_senyou_monster, else 0, by a linear scan.
	/// </summary>
	int tougijyou_monster_chk(int emy_no)
	{
		int num = tougijyou_senyou_monster.Length;
		int result = 0;
		for (int i = 0; i < num; i++)
		{
			if (tougijyou_senyou_monster[i] == emy_no)
			{
				result = 1;
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Dims the screen, draws a message window with one line of text and, when key is nonzero,
	/// registers that key over the whole screen, offsets included.
	/// </summary>
	void dialog_style_msg_draw(GameLib app, string str, int key)
	{
		back_mesh_draw(app);
		window_draw(app, 0, 220, 960, 216, KEY_DIR_18, 0, 100, 100);
		__setColor(app, 16777215);
		drawString_sub(app, str, 480, 317, 1);
		if (app.selectWait <= 0)
		{
			// sysTim/4 % 5 bobs the prompt icon through offsets 0-4, one step every 4 ticks. It is
			// hidden while app.selectWait is positive.
			draw_ptn(app, 217, 902, 366 + app.sysTim / 4 % 5);
		}
		if (key != 0)
		{
			sys_key_req(key, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
		}
	}

	/// <summary>
	/// Two-line form of dialog_style_msg_draw. Its prompt icon is drawn regardless of
	/// app.selectWait.
	/// </summary>
	void dialog_style_msg_draw2(GameLib app, string str,string str2, int key)
	{
		back_mesh_draw(app);
		window_draw(app, 0, 220, 960, 216, KEY_DIR_18, 0, 100, 100);
		__setColor(app, 16777215);
		drawString_sub(app, str, 480, 303, 1);
		drawString_sub(app, str2, 480, 331, 1);
		draw_ptn(app, 217, 902, 366 + app.sysTim / 4 % 5);
		if (key != 0)
		{
			sys_key_req(key, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
		}
	}

	/// <summary>
	/// Draws the paging arrows at x and x2 and registers KEY_DIR_SC_UP on the left one and
	/// KEY_DIR_SC_DN on the right one.
	/// </summary>
	void menu_allow_draw(GameLib app, int x, int x2, int y)
	{
		int num = get_tap_icon_scale(app, 100, KEY_DIR_SC_UP);
		set_ptn_zoom_ofs(app, 242, 100, num);
		// The left arrow sways left and the right arrow sways right, 0-3 px, as sysTim advances.
		draw_ptn_sub2(app, 242, x - app.sysTim / 4 % 4 + app.zoom_ofs[0], y + app.zoom_ofs[1], num, num, 0, 70, 100, 0, 0, 0, 0, 0, 0);
		sys_key_req(KEY_DIR_SC_UP, x - 10, y - 2, 68, 60, 1, 2);
		num = get_tap_icon_scale(app, 100, KEY_DIR_SC_DN);
		set_ptn_zoom_ofs(app, 243, 100, num);
		draw_ptn_sub2(app, 243, x2 + app.sysTim / 4 % 4 + app.zoom_ofs[0], y + app.zoom_ofs[1], num, num, 0, 70, 100, 0, 0, 0, 0, 0, 0);
		sys_key_req(KEY_DIR_SC_DN, x2, y - 2, 68, 60, 1, 2);
	}

	/// <summary>
	/// Draws a labelled button window and registers key on it. num is used as the text scale and
	/// returned, and nothing in this method changes it from 100.
	/// </summary>
	int menu_button_draw(GameLib app, int x, int y, int win_width, int win_height, int act_flg, int col, int key, int key_non_chk, string b_str, int btn_mode = 0, int def_font_col = 16777215)
	{
		int num = 100;
		int num2 = 192;
		int num3 = KEY_DIR_ANA_ALL;
		int num4 = 0;
		int num5 = 0;
		// The window style flag is 2048 when btn_mode is set, else SYS_KEY_BUTTON_OFF; 1048576 is
		// added below when the button is active.
		int num6 = (btn_mode != 0) ? 2048 : SYS_KEY_BUTTON_OFF;
		if (win_width != num2)
		{
			num4 = (win_width - num2) / 2;
			num2 = win_width;
		}
		if (win_height != num3)
		{
			num5 = (win_height - num3) / 2;
			num3 = win_height;
		}
		// While the key is held but was not pressed this frame, the button is drawn 3 px right and
		// down.
		if (key != 0 && (app.joyTrg & (1L << key)) == 0L && (app.joy & (1L << key)) != 0L)
		{
			x += 3;
			y += 3;
		}
		__setColor(app, def_font_col);
		setShadowColor(app, 0);
		// Active needs act_flg and either the sys_save flag KEY_DIR_17 or key_non_chk.
		if ((app.sys_save[KEY_DIR_17] != 0 || key_non_chk != 0) && act_flg != 0)
		{
			if (col > KEY_DIR_ANA_ALL)
			{
				__setColor(app, 16776960);
			}
			num6 |= 1048576;
		}
		else if (num != 100)
		{
			__setColor(app, 16776960);
		}
		// A col at or below KEY_DIR_ANA_ALL draws the text in 9737364 and passes col to
		// window_draw.
		if (col <= KEY_DIR_ANA_ALL)
		{
			__setColor(app, 9737364);
			window_draw(app, x, y, num2, num3, num6, 0, col, 100);
		}
		else
		{
			window_draw(app, x, y, num2, num3, num6, 0, 100, 100);
		}
		drawString_sub_font(app, b_str, x + num2 / 2, y + num3 / 2 - font_size / 2 - 1, 9, num);
		if (key != 0)
		{
			sys_key_req(key, x, y, num2, num3, 1, 2);
		}
		return num;
	}
	

	/// <summary>
	/// Counts the listed quests in state 2 from list 0 into quest_clear_num, and those in state 3
	/// from list 1 into quest_clear_num2.
	/// </summary>
	void quest_clear_reset(GameLib app)
	{
		// Each count must follow its own set_quest_list call, since both loops read the same
		// have_item_list.
		set_quest_list(app, 0);
		app.quest_clear_num = 0;
		for (int i = 0; i < app.have_item_list_max; i++)
		{
			if (app.scr_flg[400 + app.have_item_list[i]] == 2)
			{
				app.quest_clear_num++;
			}
		}
		set_quest_list(app, 1);
		app.quest_clear_num2 = 0;
		for (int i = 0; i < app.have_item_list_max; i++)
		{
			if (app.scr_flg[400 + app.have_item_list[i]] == 3)
			{
				app.quest_clear_num2++;
			}
		}
	}

	/// <summary>
	/// Returns 1 if the heading at list[idx] is open. Entries of 0 or more are monsters, and
	/// entries of -2 or less are headings.
	/// </summary>
	int zukan_list_kaihou_chk(GameLib app, short[] list, int idx, int max)
	{
		int num = 0;
		// Heading value h selects table row -h-2, so -2 is row 0 and -3 is row 1.
		int num2 = list[idx] * -1 - 2;
		// Each row is type, index and threshold. Type 0 compares a scr_hensu value, type 1
		// compares a scr_flg value, type 2 tests a bit, type -1 scans the entries, and any other
		// type is open.
		if (mon_zukan_kaihou_tbl[num2 * 3] == 0)
		{
			if (app.scr_hensu[mon_zukan_kaihou_tbl[num2 * 3 + 1]] >= mon_zukan_kaihou_tbl[num2 * 3 + 2])
			{
				num = 1;
			}
		}
		else if (mon_zukan_kaihou_tbl[num2 * 3] == 1)
		{
			if (app.scr_flg[mon_zukan_kaihou_tbl[num2 * 3 + 1]] >= mon_zukan_kaihou_tbl[num2 * 3 + 2])
			{
				num = 1;
			}
		}
		else if (mon_zukan_kaihou_tbl[num2 * 3] == 2)
		{
			if (sint_bit_get(app, app.scr_hensu, 473, 3, mon_zukan_kaihou_tbl[num2 * 3 + 1] + 1) != 0)
			{
				num = 1;
			}
		}
		else if (mon_zukan_kaihou_tbl[num2 * 3] == -1)
		{
			// Open when any entry of 0 or more appears before the next heading; -1 entries are
			// skipped.
			for (int i = idx + 1; i < max; i++)
			{
				if (list[i] >= 0)
				{
					num = 1;
				}
				else if (list[i] <= -2)
				{
					break;
				}
			}
		}
		else
		{
			num = 1;
		}
		return num;
	}

	/// <summary>
	/// Type -1 test on its own: 1 if any entry of 0 or more follows idx before the next heading.
	/// </summary>
	int zukan_list_kaihou_chk2(GameLib app, short[] list, int idx, int max)
	{
		int num = 0;
		for (int i = idx + 1; i < max; i++)
		{
			if (list[i] >= 0)
			{
				num = 1;
			}
			else if (list[i] <= -2)
			{
				break;
			}
		}
		return num;
	}
	
	/// <summary>
	/// Mode 0 draws s_max star slots, where rare counts half stars. Mode 1 draws rare full stars
	/// centred on x.
	/// </summary>
	void draw_star_ptn(GameLib app, int x, int y, int rare, int s_max, int mode = 0, int scale = 100)
	{
		// The star spacing is KEY_DIR_12 scaled by scale percent.
		int num = KEY_DIR_12 * scale / 100;
		int i;
		if (mode == 0)
		{
			for (i = 0; i < s_max; i++)
			{
				// Slot i is full if rare - 2i is 2 or more, half if it is 1, else empty. With rare
				// 3 and s_max 3 the slots are full, half and empty.
				if (i * 2 < rare)
				{
					if (rare - i * 2 == 1)
					{
						draw_ptn_sub(app, KEY_DIR_22, x + i * num, y, scale, scale, 0);
						draw_ptn_sub(app, KEY_DIR_21, x + i * num, y, scale, scale, 0);
					}
					else
					{
						draw_ptn_sub(app, KEY_DIR_20, x + i * num, y, scale, scale, 0);
					}
				}
				else
				{
					draw_ptn_sub(app, KEY_DIR_22, x + i * num, y, scale, scale, 0);
				}
			}
		}
		else
		{
			for (i = 0; i < rare; i++)
			{
				// The first star's left edge is x - num/2 - (rare-1)*(num/2), which centres the
				// row on x.
				draw_ptn_sub(app, KEY_DIR_20, x - num / 2 - (rare - 1) * (num / 2) + i * num, y, scale, scale, 0);
			}
		}
	}

	int trophy_housyuu_hen_get(int hidx)
	{
		return trophy_housyuu_get_hen_tbl[hidx];
	}
	
	/// <summary>
	/// Covers the whole 960x640 base screen with one fill colour. Used behind the dialogs and help
	/// pages.
	/// </summary>
	void back_mesh_draw(GameLib app)
	{
		fillRectRGB(0, 0, 960, 640, 2130706432, 0, 1);
	}
	
	/// <summary>
	/// Starts the key cursor on table key_tbl_idx at the cell holding key, or at (0,0) if key is
	/// absent.
	/// </summary>
	void hard_key_data_init(GameLib app, int key_tbl_idx, int key)
	{
		int i;
		int j;
		// max_x is the widest row and max_y is the row count.
		int num = hard_key_tbl[key_tbl_idx].Length;
		int num2 = 0;
		for (i = 0; i < num; i++)
		{
			if (num2 < hard_key_tbl[key_tbl_idx][i].Length)
			{
				num2 = hard_key_tbl[key_tbl_idx][i].Length;
			}
		}
		int fast_x = 0;
		int fast_y = 0;
		// The break leaves only the current row, so if key is in several rows, the match in the
		// last of them is used.
		for (j = 0; j < num; j++)
		{
			for (i = 0; i < hard_key_tbl[key_tbl_idx][j].Length; i++)
			{
				if (hard_key_tbl[key_tbl_idx][j][i] == key)
				{
					fast_x = i;
					fast_y = j;
					break;
				}
			}
		}
		hard_key_init(app, key_tbl_idx, fast_x, fast_y, num2, num);
	}
	
	/// <summary>
	/// Copies the rows of hard_key_tbl[app.hard_key_idx] into app.hard_key_tbl_clone. It needs
	/// app.hard_key_idx and app.hard_max_y set first, and hard_key_init sets them before calling
	/// it.
	/// </summary>
	void hard_key_tbl_clone(GameLib app, int key_tbl_idx)
	{
		app.hard_key_tbl_clone = null;
		app.hard_key_tbl_clone = new short[(int)app.hard_max_y][];
		for (int i = 0; i < (int)app.hard_max_y; i++)
		{
			app.hard_key_tbl_clone[i] = new short[hard_key_tbl[(int)app.hard_key_idx][i].Length];
		}
		for (int i = 0; i < (int)app.hard_max_y; i++)
		{
			// The copy lets hard_key_init rewrite party rows without changing the shared table.
			Array.Copy(hard_key_tbl[(int)app.hard_key_idx][i], 0, app.hard_key_tbl_clone[i], 0, hard_key_tbl[(int)app.hard_key_idx][i].Length);
		}
	}

	/// <summary>
	/// Sets the cursor position and table, and a max of 0 takes the size from the table. It then
	/// builds the clone, fills party rows, snaps the cursor onto the shown character and resolves
	/// the cell code.
	/// </summary>
	void hard_key_init(GameLib app, int key_tbl_idx, int fast_x, int fast_y, int max_x, int max_y)
	{
		app.hard_key_x = (sbyte)fast_x;
		app.hard_key_y = (sbyte)fast_y;
		app.hard_key_idx = (sbyte)key_tbl_idx;
		if (max_x != 0)
		{
			app.hard_max_x = (sbyte)max_x;
		}
		else
		{
			app.hard_max_x = (sbyte)hard_key_tbl[(int)app.hard_key_idx][(int)app.hard_key_y].Length;
		}
		if (max_y != 0)
		{
			app.hard_max_y = (sbyte)max_y;
		}
		else
		{
			app.hard_max_y = (sbyte)hard_key_tbl[(int)app.hard_key_idx].Length;
		}
		// Read from the original table. If the cell is a party cell, it is reread from the clone
		// below.
		app.hard_key_now = hard_key_tbl[(int)app.hard_key_idx][(int)app.hard_key_y][(int)app.hard_key_x];
		hard_key_tbl_clone(app, key_tbl_idx);
		int num = app.hard_key_tbl_clone.Length;
		for (int i = 0; i < num; i++)
		{
			// A row whose first cell is 100-199 is a party row. From base = first - 100, cell j
			// becomes base + 150, and base grows only while j + 1 is below the player count.
			if (app.hard_key_tbl_clone[i][0] >= 100 && app.hard_key_tbl_clone[i][0] < 200)
			{
				int num2 = player_num_get(app);
				int num3 = app.hard_key_tbl_clone[i][0] - 100;
				int num4 = app.hard_key_tbl_clone[i].Length;
				// Row {101,101,101,101} with 2 players becomes 151,152,152,152, so cells past the
				// party repeat the last member.
				for (int j = 0; j < num4; j++)
				{
					app.hard_key_tbl_clone[i][j] = (short)(num3 + 150);
					if (j + 1 < num2)
					{
						num3++;
					}
				}
			}
		}
		// Party cells hold codes 150-199; when the cursor lands on one, x moves to app.show_chr.
		if (app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x] >= 150 && app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x] < 200)
		{
			app.hard_key_x = (sbyte)app.show_chr;
			app.hard_key_now = app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x];
		}
		// hard_key_code_chk is run last to turn app.hard_key_now into a final code.
		hard_key_code_chk(app);
	}
	
	/// <summary>
	/// Puts the cursor on the first cell, row by row, whose clone value equals chg_num. If no cell
	/// matches, the position stays, but the code is still reread and resolved.
	/// </summary>
	void hard_key_move(GameLib app, int chg_num)
	{
		int num = app.hard_key_tbl_clone.Length;
		int i;
		// The outer break fires only when the inner loop stopped early, which means it found a
		// match.
		for (int j = 0; j < num; j++)
		{
			int num2 = app.hard_key_tbl_clone[j].Length;
			i = 0;
			while (i < num2)
			{
				if (chg_num == (int)app.hard_key_tbl_clone[j][i])
				{
					app.hard_key_y = (sbyte)j;
					app.hard_key_x = (sbyte)i;
				}
				else
				{
					i++;
					continue;
				}
				break;
			}
			if (i != num2)
			{
				break;
			}
		}
		if (app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x] >= 150 && app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x] < 200)
		{
			app.hard_key_x = (sbyte)app.show_chr;
		}
		app.hard_key_now = app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x];
		hard_key_code_chk(app);
	}

	/// <summary>
	/// Runs hard_key_init again with the current table, position and limits, which rebuilds the
	/// clone and its party rows.
	/// </summary>
	void hard_key_reset(GameLib app)
	{
		hard_key_init(app, app.hard_key_idx, app.hard_key_x, app.hard_key_y, app.hard_max_x, app.hard_max_y);
	}

	/// <summary>
	/// Moves the cursor one step for joyCnt bit 128 (x-1), 64 (x+1), 1 (y-1) or 8 (y+1), wrapping
	/// at the edges, then resolves the cell. It plays a sound if the position changed.
	/// </summary>
	void hard_key_ctrl(GameLib app)
	{
		int hard_key_x = app.hard_key_x;
		int hard_key_y = app.hard_key_y;
		int num;
		int num2;
		// num keeps the start position and num2 keeps the start cell's clone value.
		if ((((app.joyCnt & 128) != 0) ? 1 : 0) != 0)
		{
			num = app.hard_key_x;
			num2 = app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x];
			// Steps go on past cells that resolve to the start value, so a button spanning several
			// cells is crossed in one press. They also go past -1 cells, and stop on coming back
			// to the start.
			do
			{
				app.hard_key_x = (sbyte)((int)app.hard_key_x - 1);
				if ((int)app.hard_key_x < 0)
				{
					// The horizontal wrap uses the smaller of this row's length and
					// app.hard_max_x.
					if ((int)app.hard_max_x > app.hard_key_tbl_clone[(int)app.hard_key_y].Length)
					{
						app.hard_key_x = (sbyte)(app.hard_key_tbl_clone[(int)app.hard_key_y].Length - 1);
					}
					else
					{
						app.hard_key_x = (sbyte)((int)app.hard_max_x - 1);
					}
				}
			}
			while (num != (int)app.hard_key_x && (hard_key_tbl_num_get(app, (int)app.hard_key_x, (int)app.hard_key_y) == num2 || app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x] == -1));
		}
		else if ((((app.joyCnt & 64) != 0) ? 1 : 0) != 0)
		{
			num = app.hard_key_x;
			num2 = app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x];
			do
			{
				app.hard_key_x = (sbyte)((int)app.hard_key_x + 1);
				if ((int)app.hard_max_x > app.hard_key_tbl_clone[(int)app.hard_key_y].Length)
				{
					if ((int)app.hard_key_x >= app.hard_key_tbl_clone[(int)app.hard_key_y].Length)
					{
						app.hard_key_x = 0;
					}
				}
				else if ((int)app.hard_key_x >= (int)app.hard_max_x)
				{
					app.hard_key_x = 0;
				}
			}
			while (num != (int)app.hard_key_x && (hard_key_tbl_num_get(app, (int)app.hard_key_x, (int)app.hard_key_y) == num2 || app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x] == -1));
		}
		else if ((((app.joyCnt & 1) != 0) ? 1 : 0) != 0)
		{
			num = (int)app.hard_key_y;
			num2 = app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x];
			do
			{
				app.hard_key_y = (sbyte)((int)app.hard_key_y - 1);
				if ((int)app.hard_key_y < 0)
				{
					app.hard_key_y = (sbyte)((int)app.hard_max_y - 1);
				}
			}
			while (num != (int)app.hard_key_y && (hard_key_tbl_num_get(app, (int)app.hard_key_x, (int)app.hard_key_y) == num2 || app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x] == -1));
			// Moving onto a party row puts x on app.show_chr.
			if (app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x] >= 150 && app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x] < 200)
			{
				app.hard_key_x = (sbyte)app.show_chr;
			}
		}
		else if ((((app.joyCnt & 8) != 0) ? 1 : 0) != 0)
		{
			num = (int)app.hard_key_y;
			num2 = app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x];
			do
			{
				app.hard_key_y = (sbyte)((int)app.hard_key_y + 1);
				if ((int)app.hard_key_y >= (int)app.hard_max_y)
				{
					app.hard_key_y = 0;
				}
			}
			while (num != (int)app.hard_key_y && (hard_key_tbl_num_get(app, (int)app.hard_key_x, (int)app.hard_key_y) == num2 || app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x] == -1));
			if (app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x] >= 150 && app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x] < 200)
			{
				app.hard_key_x = (sbyte)app.show_chr;
			}
		}
		app.hard_key_now = app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x];
		hard_key_code_chk(app);
		// The comparison uses the position after hard_key_code_chk, which may have followed a link
		// cell.
		if (hard_key_x != (int)app.hard_key_x || hard_key_y != (int)app.hard_key_y)
		{
			snd_req_sub(app, KEY_DIR_9, 1);
		}
	}
	
	/// <summary>
	/// Turns app.hard_key_now into a final code. 150-199 becomes 0-49, and 200 or more is a link
	/// that moves the cursor to another cell.
	/// </summary>
	void hard_key_code_chk(GameLib app)
	{
		if (app.hard_key_now >= 150 && app.hard_key_now < 200)
		{
			app.hard_key_now = (short)((int)app.hard_key_now - 150);
		}
		// A link code c points to y = (c-200)/200 and x = c%200; for example, 403 goes to row 1,
		// column 3. Links are followed until the code is below 200, and the 150 reduction happens
		// only before the first link.
		while (app.hard_key_now >= 200)
		{
			app.hard_key_y = (sbyte)((int)(app.hard_key_now - 200) / 200);
			app.hard_key_x = (sbyte)((int)app.hard_key_now % 200);
			app.hard_key_now = app.hard_key_tbl_clone[(int)app.hard_key_y][(int)app.hard_key_x];
		}
	}
	
	/// <summary>
	/// Follows link codes from (key_x, key_y) like hard_key_code_chk but leaves the cursor alone
	/// and returns the final code without the 150 reduction.
	/// </summary>
	int hard_key_tbl_num_get(GameLib app, int key_x, int key_y)
	{
		int num = app.hard_key_tbl_clone[key_y][key_x];
		while (num >= 200)
		{
			key_y = (int)((sbyte)((num - 200) / 200));
			key_x = (int)((sbyte)(num % 200));
			num = app.hard_key_tbl_clone[key_y][key_x];
		}
		return num;
	}
	
	/// <summary>
	/// True while bit mode+1 of the flag set at scr_hensu KEY_DIR_3 is clear, which means the help
	/// pages for mode have not been shown.
	/// </summary>
	bool menu_chart_check(GameLib app, int mode)
	{
		return sint_bit_get(app, app.scr_hensu, KEY_DIR_3, 2, mode + 1) == 0;
	}

	void menu_chart_set(GameLib app, int mode)
	{
		sint_bit_set(app, app.scr_hensu, KEY_DIR_3, 2, mode + 1, 1);
	}

	/// <summary>
	/// Starts help pages for mode and loads page 0's picture into image slot KEY_DIR_16.
	/// MenuChart[0] is null, so mode must be 1-4.
	/// </summary>
	void menu_chart_init(GameLib app, int mode)
	{
		app.not_flip_cnt = 2;
		app.menu_chart_mode = mode;
		// Blocks menu return and hides the return soft key until the last page closes.
		menu_ret_cancel_flg = 1;
		app.soft_key_ret_hide = 1;
		app.menu_chart_cnt = 0;
		image_ptn_set_name_png(app, "set1", KEY_DIR_16, null, -1, MenuChart[mode][app.menu_chart_cnt].Image, KEY_ALL_WORK_IDX);
		app.chartWait = 0;
	}

	/// <summary>
	/// Each frame: after a 5-frame wait, a select press or the other advance condition turns the
	/// page.
	/// </summary>
	void menu_chart_ctrl(GameLib app, int mode)
	{
		if (app.menu_chart_mode == -1)
		{
			return;
		}
		if (app.chartWait > 0)
		{
			app.chartWait--;
			return;
		}
		int num = 0;
		// 1225 is bits 1, 8, 64, 128 and 1024, which includes all four movement bits hard_key_ctrl
		// reads.
		if ((app.joyCnt & 1225L) == 0L && (app.joyOldOffTrg & _KEY_DIR_0) != 0L)
		{
			num = 1;
		}
		if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || num != 0)
		{
			snd_req_sub(app, KEY_DIR_10, 1);
			app.menu_chart_cnt++;
			app.chartWait = 5;
			// Past the last page, the picture is freed, the seen flag is set and the menu state is
			// put back.
			if (app.menu_chart_cnt >= MenuChart[mode].Length)
			{
				image_delete(app, KEY_DIR_16);
				menu_chart_set(app, mode);
				app.menu_chart_cnt = -1;
				app.menu_chart_mode = -1;
				menu_ret_cancel_flg = 0;
				app.soft_key_ret_hide = 0;
				app.not_flip_cnt = 2;
				return;
			}
			// The picture is reloaded only when the next page uses a different one, so pages that
			// share a picture keep it loaded.
			if (MenuChart[mode][app.menu_chart_cnt - 1].Image != MenuChart[mode][app.menu_chart_cnt].Image)
			{
				image_delete(app, KEY_DIR_16);
				image_ptn_set_name_png(app, "set1", KEY_DIR_16, null, -1, MenuChart[mode][app.menu_chart_cnt].Image, KEY_ALL_WORK_IDX);
			}
		}
	}
	
	/// <summary>
	/// Draws the current help page: the picture centred at the top, a text window below it, and key
	/// 14 over the whole screen.
	/// </summary>
	void menu_chart_draw(GameLib app)
	{
		if (app.menu_chart_mode == -1)
		{
			return;
		}
		if (app.menu_chart_cnt < 0)
		{
			return;
		}
		int mode = app.menu_chart_mode;
		MenuChartData menuChartData = MenuChart[mode][app.menu_chart_cnt];
		back_mesh_draw(app);
		SprReq(shared_data.all_img[KEY_DIR_16], 480 - Iget_image_width(shared_data.all_img[KEY_DIR_16]) / 2, 0, -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0);
		window_draw(app, 0, 478, 960, 150, KEY_DIR_18, 0, 100, 100);
		draw_ptn(app, 217, 896, 552 + app.sysTim / 8 % 5);
		__setColor(app, 16777215);
		for (int i = 0; i < menuChartData.str.Length; i++)
		{
			// Line i is placed i*KEY_DIR_28 - (n-1)*KEY_DIR_7 below 542, which moves a block of n
			// lines up as n grows.
			int num = i * KEY_DIR_28;
			num -= (menuChartData.str.Length - 1) * KEY_DIR_7;
			int num2 = menuChartData.str.Length * KEY_DIR_28 / 2;
			drawString_sub(app, get_pname_chg(app, menuChartData.str[i]), 480, 542 + num, 1);
		}
		sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
	}
	
	void set_3d_camera(GameLib app, int type, int mode, int time, int wait)
	{
		set_3d_camera_sub(app, type, mode, time, wait, Vector3.zero);
	}

	void set_3d_camera_sub(GameLib app, int type, int mode, int time, int wait, Vector3 ofs_tvec)
	{
		// Runs only when type differs from app.btl_gcam_type, so repeated calls for one preset
		// change nothing. Row type gives position (0-2), Euler angles (3-5) and field of view (6).
		if ((int)app.btl_gcam_type != type)
		{
			int num = 0;
			int num2 = 0;
			float z = 0f;
			float x = z;
			float y = z;
			float z2 = z;
			_cam = new Vector3(btl_cam_dat[type, 0] + x, btl_cam_dat[type, 1] + y, btl_cam_dat[type, 2] + z2);
			_rot = Quaternion.Euler(btl_cam_dat[type, 3], btl_cam_dat[type, 4], btl_cam_dat[type, 5]);
			field_of_view = btl_cam_dat[type, 6];
			app.btl_gcam_type = (sbyte)type;
		}
	}
	
	/// <summary>
	/// Writes idx into the 3-column, 9-cell grid app.area_emy_idx_tbl. Area numbers begin at 6, so
	/// area 6 is cell 0.
	/// </summary>
	void area_emy_idx_set(GameLib app, int area, int idx, int size)
	{
		// Size 4 sets the cell and the one below it (+3), so area 7 sets cells 1 and 4. Size 3
		// sets the cell and the one to its left, size 2 sets all nine, and any other size sets one
		// cell.
		area -= 6;
		if (size == 4)
		{
			app.area_emy_idx_tbl[area] = (sbyte)idx;
			app.area_emy_idx_tbl[area + 3] = (sbyte)idx;
			return;
		}
		if (size == 3)
		{
			app.area_emy_idx_tbl[area] = (sbyte)idx;
			app.area_emy_idx_tbl[area - 1] = (sbyte)idx;
			return;
		}
		if (size == 2)
		{
			for (int i = 0; i < 9; i++)
			{
				app.area_emy_idx_tbl[i] = (sbyte)idx;
			}
			return;
		}
		app.area_emy_idx_tbl[area] = (sbyte)idx;
	}
	
	/// <summary>
	/// Returns 1 if a monster of this size fits somewhere, else 0. A cell counts as open when
	/// area_chr_chk returns 0 for area 6 + cell.
	/// </summary>
	int area_free_chk(GameLib app, int size, int cnt, int mon_idx)
	{
		int num = 0;
		int num2 = 9;
		// Sizes 4 and 2 test only the first six cells.
		if (size == 4 || size == 2)
		{
			num2 = 6;
		}
		for (num = 0; num < num2; num++)
		{
			// Column 2 is never chosen. Size 4 needs the top row plus the cell below. Size 3 needs
			// middle-row column 1 plus its left cell, size 1 needs column 1, and size 2 needs
			// cells 0, 1, 3 and 4.
			if (num % 3 != 2)
			{
				if (size == 4)
				{
					if (num / 3 == 0 && area_chr_chk(app, 6 + num, 1, -1) == 0 && area_chr_chk(app, 6 + num + 3, 1, -1) == 0)
					{
						break;
					}
				}
				else if (size == 3)
				{
					if (num % 3 != 0 && num / 3 == 1 && area_chr_chk(app, 6 + num, 1, -1) == 0 && area_chr_chk(app, 6 + num - 1, 1, -1) == 0)
					{
						break;
					}
				}
				else if (size == 1)
				{
					if (num % 3 != 0 && area_chr_chk(app, 6 + num, 1, -1) == 0)
					{
						break;
					}
				}
				else if (size == 2)
				{
					if (num == 0 && area_chr_chk(app, 6 + num, 1, -1) == 0 && area_chr_chk(app, 6 + num + 1, 1, -1) == 0 && area_chr_chk(app, 6 + num + 3, 1, -1) == 0 && area_chr_chk(app, 6 + num + 1 + 3, 1, -1) == 0)
					{
						break;
					}
				}
				else if (area_chr_chk(app, 6 + num, 1, -1) == 0)
				{
					break;
				}
			}
		}
		int result = 0;
		// The loop reaching num2 means no cell fit.
		if (num != num2)
		{
			result = 1;
		}
		return result;
	}

}
