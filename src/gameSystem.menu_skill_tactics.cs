/*
 * Runs three menus that each register a control, draw and return handler through add_menu: the
 * skill list on the status screen, the tactics screen that sets a battle command for each party
 * member, and the equipment screen. They share cursor state on app: selPos picks which area has
 * focus, selGrp the tab or mode, itemIdx and itemIdxSta the cursor and the first row of the page,
 * and have_item_list_max the list length. Tactics commands are stored per character at
 * scr_hensu[1174 + id], and the character ids come from scr_hensu[430 + slot]. Each return handler
 * ends with kill_menu.
 */
using UnityEngine;
using GTEXT;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	// The item list group of each item tab: items, weapons, equipment (with 8, 3 and 9), key items.
	private int[] item_grp_tbl = { 0, 1, 2, 5 };

	/// <summary>
	/// Handles one frame of skill-screen input. Focus is selPos: 2 is the tab row driven by
	/// sel_ctrl, 0 is the character area, and any other value is the paged list of six rows. Touch
	/// keys in joyTrg are checked first. Any tab touch, or a second touch on the same item, sets
	/// blink_flg, which skips all key handling for that frame.
	/// </summary>
	private void menu_stat_skill_ctrl(GameLib app)
	{
		int k;
		int m, n;
		int cokain_flg = 0;
		int j;
		int chr;
		int blink_flg = 0;
		int oto_idx, btl_oto;
		int list_num = 6;
		int tmp;
		{
			// chr is the value at scr_hensu[1211 + show_chr]. It is the character id passed to the
			// list builders below.
			chr = app.scr_hensu[1211 + app.show_chr];
		}
		// Holds show_chr as it was at the start of the frame, so the check further down can see a
		// change made by either a touch or a left/right key.
		oto_idx = app.show_chr;
		// Touch input is read only when none of the joyCnt bits in 1225 are held and
		// menu_pos_add_x is zero.
		if ((app.joyCnt & 1225) == 0
		 && app.menu_pos_add_x == 0)
		{
			if ((app.joyTrg & 0x7C000L) != 0)
			{
				k = get_sc_key_idx(app.joyTrg & 0x7C000L);
				// キー入力
				if (app.selGrp != k)
				{
					snd_req_sub(app, KEY_DIR_9, 1);
					app.selGrp = (sbyte)k;
					app.itemIdx = app.itemIdxSta = 0;
					if (app.yousei_list_draw_flg)
					{
						btl_oto = 2;
						// In yousei list mode, the list source is otomon_keep_idx and the tab row
						// has exactly two tabs (btl_oto).
						use_skill_list_set(app, 0, app.otomon_keep_idx, app.selGrp != 0 ? KEY_DIR_1 : 14);
						sel_ctrl_init(app, 1, app.selGrp, btl_oto);
					}
					else
					{
					// The trust tab is tested before the two tabs at use_zoku_max and
					// use_zoku_max+1. A tab that matches none of these keeps the old list,
					// although the cursor has already been reset.
					if (trust_skill_tab_chk(app, chr, app.selGrp))
					{
						use_skill_list_set(app, 0, app.scr_hensu[691 + chr] - 260, 14);
					}
					else if (app.selGrp == app.use_zoku_max)
					{
						use_skill_list_set(app, chr, chr, KEY_DIR_SC_DN);
					}
					else if (app.selGrp == app.use_zoku_max+1)
					{
						use_skill_list_set(app, chr, chr, 4);
					}
					sel_ctrl_init(app, 1, app.selGrp, skill_tab_num_get(app, chr));
					}
					// After a tab change, focus goes to the list if it has entries, and otherwise
					// stays on the tab row.
					app.selPos = (sbyte)2;
					if (app.have_item_list_max > 0)
					{
						app.selPos = (sbyte)1;
					}
				}
				else
				{
					if (app.selPos == 0)
					{
						if (app.have_item_list_max > 0)
						{
							app.selPos = (sbyte)1;
						}
					}
				}
				blink_flg = 1;
			}
			else if ((app.joyTrg & 0x1FE00000L) != 0)
			{
				//アイテム
				k = get_sc_key_idx(app.joyTrg & 0x1FE00000L) - 7 + app.itemIdxSta;
				// The item touch keys start at key index 7 and are offset by the page start. For
				// example, with itemIdxSta 6, key index 9 selects item 8. Focus always moves to
				// the list.
				if (app.itemIdx != k)
				{
					snd_req_sub(app, KEY_DIR_9, 1);
					app.itemIdx = k;
				}
				else
				{
					blink_flg = 1;
				}
				app.selPos = (sbyte)1;
			}
			else if ((app.joyTrg & 0x1E0000000L) != 0)
			{
				// キャラ選択
				k = get_sc_key_idx(app.joyTrg & 0x1E0000000L) - KEY_DIR_1;
				// A new character touch sets cokain_flg to 2. That makes the character branch
				// below run this frame even though selPos is 1, and it also blocks list cursor
				// movement for the frame.
				if (app.show_chr != k)
				{
					app.show_chr = (sbyte)k;
					cokain_flg = 2;
					app.selPos = (sbyte)1;
				}
			}
		}
		if (blink_flg == 0)
		{
		if (app.selPos == 2
		 && app.menu_pos_add_x == 0)
		{
			// sel_ctrl returns the tab after key movement. The list is rebuilt the same way as for
			// a tab touch, except that outside yousei mode the tab row is not re-initialised and
			// focus does not change.
			k = sel_ctrl(app);
			if (k != app.selGrp)
			{
				// 族変化
				app.selGrp = (sbyte)k;
				app.itemIdx = app.itemIdxSta = 0;
				if (app.yousei_list_draw_flg)
				{
					btl_oto = 2;
					use_skill_list_set(app, 0, app.otomon_keep_idx, app.selGrp != 0 ? KEY_DIR_1 : 14);
					sel_ctrl_init(app, 1, app.selGrp, btl_oto);
				}
				else if (trust_skill_tab_chk(app, chr, app.selGrp))
				{
					use_skill_list_set(app, 0, app.scr_hensu[691 + chr] - 260, 14);
				}
				else if (app.selGrp == app.use_zoku_max)
				{
					use_skill_list_set(app, chr, chr, KEY_DIR_SC_DN);
				}
				else if (app.selGrp == app.use_zoku_max+1)
				{
					use_skill_list_set(app, chr, chr, 4);
				}
			}
			else
			{
				if (app.have_item_list_max > 0)
				{
				// 変化がないのなら左右の移動と決定
				m = 0;
				if ((app.joyTrg & 1L) != 0)
				{
					snd_req_sub(app, KEY_DIR_9, 1);
					app.selPos = (sbyte)1;
					// Six items fit on a page. If the last item is on the current page, the cursor
					// goes to its even offset. For example, with 9 items and itemIdxSta 6: (9-1)%6
					// is 2, and 2/2*2+6 gives 8. Otherwise the cursor goes to offset 4 of the
					// page.
					if ((app.have_item_list_max - 1) / 6 == app.itemIdxSta / 6)
					{
						// 同じ列
						m = (app.have_item_list_max - 1)%6/2*2 + app.itemIdxSta;
						app.itemIdx = (sbyte)m;
					}
					else
					{
						// 違う列
						m = 4 + app.itemIdxSta;
						app.itemIdx = (sbyte)m;
					}
				}
				else if ((app.joyTrg & 8L) != 0)
				{
					// In yousei mode there is no character area, so this key goes to the first
					// list entry instead.
					snd_req_sub(app, KEY_DIR_9, 1);
				  if (app.yousei_list_draw_flg)
				  {
					app.selPos = (sbyte)1;
					app.itemIdx = (sbyte)0;
				  }
				  else
				  {
					app.selPos = (sbyte)0;
					app.itemIdx = app.itemIdxSta;
				  }
				}
				}
				else
				{
					// With an empty list, both keys leave the tab row for the character area.
					if ((app.joyTrg & 9L) != 0)
					{
						snd_req_sub(app, KEY_DIR_9, 1);
						app.selPos = (sbyte)0;
					}
				}
			}
		}
		else
		{
			if ((app.selPos == 0
			 || cokain_flg == 2)
			 && app.menu_pos_add_x == 0)
			{
				// キャラ
				int add, property;
				{
					// show_chr is split into a group (show_chr / property) and a position in the
					// group, and left/right wrap inside the group. For example, with property 3
					// and show_chr 3, the 128 key gives position -1, which wraps to 2, so show_chr
					// becomes 5. With show_chr 5, the 64 key goes from 3 back to 0, giving
					// show_chr 3.
					property = leader_num_get(app);
				}
				if ((app.joyTrg & 128L) != 0)
				{
					add = app.show_chr / property;
					app.show_chr-=(sbyte)(add*property);
					app.show_chr--;
					if (app.show_chr < 0)
					{
						app.show_chr+=(sbyte)property;
					}
					app.show_chr+=(sbyte)(add*property);
				}
				else if ((app.joyTrg & 64L) != 0)
				{
					add = app.show_chr / property;
					app.show_chr-=(sbyte)(add*property);
					app.show_chr++;
					if (app.show_chr >= property)
					{
						app.show_chr = 0;
					}
					app.show_chr+=(sbyte)(add*property);
				}
				else if ((app.joyTrg & 1L) != 0)
				{
					snd_req_sub(app, KEY_DIR_9, 1);
					app.selPos = (sbyte)2;
				}
				else if ((app.joyTrg & 8L) != 0)
				{
					if (app.have_item_list_max > 0)
					{
						snd_req_sub(app, KEY_DIR_9, 1);
						app.selPos = (sbyte)1;
					}
					else
					{
						snd_req_sub(app, KEY_DIR_9, 1);
						app.selPos = (sbyte)2;
					}
				}
				else if ((app.joyTrg & _KEY_DIR_SELECT) != 0)
				{
					// Select on the member: its name entry.
					snd_req_sub(app, KEY_DIR_10, 1);
					menu_name_input_init(app, chr);
				}

				// On a member change, the flick, page, cursor, count and tab are all reset. chr is
				// then re-read so that use_zoku_set and the first skill list apply to the new
				// member.
				if (oto_idx != app.show_chr)
				{
					snd_req_sub(app, KEY_DIR_9, 1);
					menu_flick_init(app);
					page_window_touch_init(app);
					app.itemIdx = app.itemIdxSta = 0;
					app.have_item_list_max = 0;
						app.selGrp = 0;
						chr = app.scr_hensu[1211 + app.show_chr];
						use_zoku_set(app, chr, 0);
						use_skill_list_set(app, chr, chr, KEY_DIR_SC_DN);
						sel_ctrl_init(app, 1, app.selGrp, skill_tab_num_get(app, chr));

					// Only a character touch moves focus on to the list or tab row. A left/right
					// change keeps focus on the character area.
					if (cokain_flg == 2)
					{
						app.selPos = (sbyte)2;
						if (app.have_item_list_max > 0)
						{
							app.selPos = (sbyte)1;
						}
					}
				}
			}
			else
			{
				// ページ送り
				tmp = app.have_item_list_max/list_num * list_num;
				// tmp is the first index of the last page. With 14 items it is 14/6*6 = 12. With
				// 12 items the product equals the count, so it steps back to 6 and no empty page
				// is left at the end.
				if (tmp == app.have_item_list_max) tmp -= list_num;
				// A result of 0 means no flick. Results 2 and 3 jump to the first page and the
				// last page.
				m = menu_flick_chk(app, app.itemIdxSta, tmp);
				if (m == 0)
				{
					// The page count is rounded up: 14 items give (14+5)/6 = 3 pages. A non-zero
					// result is the touched page plus one.
					m = page_window_touch_ctrl(app, 480, 433, KEY_DIR_8, KEY_DIR_22, (app.have_item_list_max+list_num-1)/list_num, app.itemIdxSta/list_num);
					if (m > 0)
					{
						if (m-1 != app.itemIdxSta/list_num)
						{
							snd_req_sub(app, KEY_DIR_10, 1);
							menu_flick_set(app, m-1, app.itemIdxSta, list_num, 0);
						}
						else
						{
							page_window_touch_init(app);
						}
					}
				}
				else if (m == 2)
				{
					menu_flick_set(app, 0, app.itemIdxSta, list_num, 1);
				}
				else if (m == 3)
				{
					menu_flick_set(app, tmp/list_num, app.itemIdxSta, list_num, 1);
				}

				// 選択
				if (m == 0)
				{
				// If the cursor did not move, a held direction leaves the list. In yousei mode
				// either key goes to the tab row. Outside battle, key 1 goes to the character
				// area, and key 8 goes to the tab row (or to the character area if the list is
				// empty).
				if (((app.joyTrg & _KEY_DIR_SELECT) == 0) && (cokain_flg == 0))
				{
					n = app.itemIdx;
					item_csr_ctrl3(app, 3, app.have_item_list_max, 2, ref app.itemIdx, ref app.itemIdxSta);
					if (n == app.itemIdx)
					{
						if (app.yousei_list_draw_flg)
						{
							if ((app.joyCnt & 9L) != 0)
							{
								snd_req_sub(app, KEY_DIR_9, 1);
								app.selPos = (sbyte)2;
							}
						}
						else if (app.battle_flg == false)
						{
							if ((app.joyCnt & 1L) != 0)
							{
								snd_req_sub(app, KEY_DIR_9, 1);
								app.selPos = (sbyte)0;
							}
							else if ((app.joyCnt & 8L) != 0)
							{
								snd_req_sub(app, KEY_DIR_9, 1);
								if (app.have_item_list_max > 0)
								{
									app.selPos = (sbyte)2;
								}
								else
								{
									app.selPos = (sbyte)0;
								}
							}
						}
					}
				}
				}

				// m keeps the old page start. After a plain flick the cursor moves by the same
				// amount, so it keeps its row.
				m = app.itemIdxSta;
				j = menu_flick_ctrl(app, ref app.itemIdxSta, list_num);
				if (j != 0)
				{
					// A pending jump sets the page start and optionally the cursor. Both are reset
					// to -1 so the jump applies only once.
					if (app.menu_flick_jump_idx >= 0)
					{
						app.itemIdx = app.itemIdxSta = (sbyte)app.menu_flick_jump_idx;
						if (app.menu_flick_jump_csr >= 0)
						{
							app.itemIdx = (sbyte)app.menu_flick_jump_csr;
						}
						app.menu_flick_jump_idx = app.menu_flick_jump_csr = -1;
					}
					else
					{
						app.itemIdx += (sbyte)(app.itemIdxSta - m);
					}

					// Keeps the cursor on a real item. For example, with 14 items, a cursor at 11
					// flicked by 6 gives 17, which is clamped to 13.
					if (app.itemIdx >= app.have_item_list_max)
					{
						app.itemIdx = (sbyte)(app.have_item_list_max - 1);
					}
				}
			}
		}
		}
	}

	/// <summary>
	/// In battle, only the skill panel is drawn. In the field, the status of the shown member is
	/// also drawn, unless mnuFlg bit 8192 is set or the yousei list is open.
	/// </summary>
	private void menu_stat_skill_draw(GameLib app)
	{
		if (app.battle_flg)
		{
			chr_skill_draw(app, 1);
		}
		else
		{
			chr_skill_draw(app, 4);
			if ((app.mnuFlg & 8192) == 0
			 && !app.yousei_list_draw_flg)
		{
				int v0, v1;
				v0 = app.show_chr;
 		{
 			v1 = 0;
 			// The final argument is 0 only while the character area has focus and
 			// sys_save[KEY_DIR_17] is non-zero.
 			if (app.selPos != 0 || app.sys_save[KEY_DIR_17] == 0)
 				v1 = 1;
				party_stat_draw(app, v0, v0, 3, 2, 0, 0, v1);
			}
		}
		}
	}

	/// <summary>
	/// Closing the yousei list rebuilds the list that was open before it: the item list when selMnu
	/// is 8, otherwise the equipment list. It also restores the saved cursor and page. Otherwise it
	/// restores the caller's tab and converts show_chr to the index returned by
	/// btl_tairetu_idx_get. In both cases it ends with kill_menu.
	/// </summary>
	private void menu_stat_skill_ret(GameLib app)
	{
		if (app.yousei_list_draw_flg)
		{
			if (app.selMnu == 8)
			{
				app.selGrp = 2;
				item_list_make(app, item_grp_tbl[app.selGrp]);
			 	if(item_grp_tbl[app.selGrp] == 2)
			 	{
			 		item_list_make_sub(app,8);
			 		item_list_make_sub(app,3);
			 		item_list_make_sub(app,9);
			 	}
			}
			else
			{
				app.selEqu = 2;
		 		soubi_list_set(app, app.scr_hensu[1211 + app.show_chr], app.selEqu);
		 	}
			app.itemIdx = app.itemIdxKeep;
			app.itemIdxSta = app.itemIdxStaKeep;
	 		app.yousei_list_draw_flg = false;
	 	}
		else
		{
			app.selPos = 0;
			app.selGrp = app.selEqu;
			sel_ctrl_init(app, 0, app.selSys, 1);
			app.show_chr = (sbyte)btl_tairetu_idx_get(app, app.scr_hensu[1211 + app.show_chr]);
			if (app.selOpt != app.show_chr)
			{
				menu_stat_img_set(app, app.scr_hensu[1211 + app.show_chr]);
			}
		}
		{
			kill_menu();
		}
	}

	/// <summary>
	/// The tab row has player_max+1 rows: row 0 applies to every member, and row i applies to the
	/// member in slot i-1. The command list always holds the five entries 0 to 4. selGrp 0 means a
	/// row is being chosen, and 1 means a command is being chosen.
	/// </summary>
	private void menu_tactics_init(GameLib app)
	{
		int j;
		app.sftKeyChg = 3;
		app.selSys = 0;
		app.selGrp = 0;
		app.selCurPos = -1;
		app.selPos = app.selPosIdxX = app.selPosIdxY = 0;
		app.sub_cock_draw_cancel_flg = 1;
		sel_ctrl_sub_init(app, 0, app.selSys, app.player_max+1, 1, 1);
		{
			app.have_item_list_max = 0;
			for (j = 0; j < 5; j++)
			{
				app.have_item_list[app.have_item_list_max++] = (short)j;
			}
		}
		app.list_camera_cancel = 0;
		add_menu(menu_tactics_ctrl, menu_tactics_draw, menu_tactics_ret);
	}

	private void menu_tactics_ctrl(GameLib app)
	{
		int k;
		int m;
		int change_flg = 0;
		if ((app.joyCnt & 1225) == 0
		 && (app.joyOldOffTrg & 0x3F00000L) != 0)
		{
			// Touches are taken on release. The row keys start at key index 6. A touch on a new
			// row switches rows, and a second touch on the same row opens its command list.
			k = get_sc_key_idx(app.joyOldOffTrg & 0x3F00000L) - 6;
			// キー入力
			if (app.selSys != k)
			{
				app.selSys = (sbyte)k;
				sel_ctrl_sub_init(app, 0, app.selSys, app.player_max+1, 1, 1);
				snd_req_sub(app, KEY_DIR_9, 1);
				change_flg = 2;
			}
			else
			{
				change_flg = 1;
			}
		}

		if (change_flg == 2)
		{
			tactics_cur_init(app);
		}

		if (app.selGrp == 0)
		{
			// The check on change_flg 2 stops a row switch from also opening the command list on
			// the same frame. Key movement with sel_ctrl happens only when nothing was touched.
			if (change_flg != 2)
			{
			if (((app.joyTrg & _KEY_DIR_SELECT) != 0)
			 || (change_flg == 1))
			{
				snd_req_sub(app, KEY_DIR_10, 1);
				app.selGrp = 1;
				tactics_cur_init(app);
				change_flg = 1;
			}
			}
			if (change_flg == 0)
			{
				k = app.selSys;
				app.selSys = sel_ctrl(app);
			}
		}
		else
		{
		if (change_flg == 0)
		{
		app.itemIdx = item_list_ctrl(app, app.itemIdx, app.itemIdxSta, 0, 5, 0);
		if ((app.joyTrg & _KEY_DIR_SELECT) != 0)
		{
			snd_req_sub(app, KEY_DIR_10, 1);
			// Row 0 writes the chosen command to every member's scr_hensu[1174 + id]. Any other
			// row writes only to its own member. Both then go back to row choice.
			if (app.selSys == 0)
			{
				for (k = 0; k < app.player_max; k++)
				{
					m = app.scr_hensu[430+k];
					{
						app.scr_hensu[1174 + m] = (short)app.itemIdx;
					}
				}
			}
			else
			{
				m = app.scr_hensu[430+app.selSys-1];
				{
					app.scr_hensu[1174 + m] = (short)app.itemIdx;
				}
			}
			app.selGrp = 0;
		}
		else
		{
			// Without a select, touch cursor handling runs, and drag_button_idx_chk gets the
			// current page start.
			item_csr_ctrl(app, 5, app.have_item_list_max, 1);
			drag_button_idx_chk(0, app.itemIdxSta);
		}
		}
		}
	}

	private void menu_tactics_draw(GameLib app)
	{
		int i, j, k, h, chr;
		// Each command's label is taken at its value times three. For example, command 2 uses
		// entry 6.
		string[] btl_com_string = {TEXT.no5259, TEXT.no5260, TEXT.no5261
								, TEXT.no5262, TEXT.no5263, TEXT.no5264
								, TEXT.no5265, TEXT.no5266, TEXT.no5267
								, TEXT.no5268, TEXT.no5269, TEXT.no5270
								, TEXT.no5271, TEXT.no5272, TEXT.no5273
		};
		window_draw(app, 0, 0, 960, 70, 8, 2, 100, 100);
		window_draw(app, 16, 74, 944, 440, 16, 2, 100, 100);
		for (i = 0; i < player_num_get(app)+1; i++)
		{
			k = 2048;
			h = gameSystem.SYS_KEY_BUTTON_OFF;
			__setColor(app, 0xffffff);
			// The selected row always gets bit 20 in its frame flags. It is drawn yellow only
			// while rows are being chosen.
			if (i == app.selSys)
			{
				if (app.selGrp == 0)
				{
					__setColor(app, 0xffff00);
				}
				k |= 1 << 20;
				h |= 1 << 20;
			}
			if (i == 0)
			{
				j = draw_win_cur_area(app, 40, 96, 220, 60, h, 20+0);
				drawString_sub(app, TEXT.no5274, 150+j, 110+j, 9);
			}
			else
			{
				int v0, v1;
				v0 = KEY_DIR_26;
				// Member rows are 84 pixels apart. For example, slot 2 (i = 3) is drawn at y = 170
				// + 2*84 = 338.
				v1 = 170 + (i-1)*84;
				
				// キャラアイコン表示
				chr = app.scr_hensu[430 + i-1];
				j = draw_win_cur_area(app, v0, v1, 220, 80, k, 20+i);
				draw_ptn_sub2(app, 384+chr, v0+3+j, v1+7+j, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
				draw_ptn_sub(app, 172, v0 + 11 + j, v1 + KEY_DIR_MOVE + j, 1980, 100, 0);
				drawString_sub(app, btl_com_string[app.scr_hensu[1174 + chr]*3], v0+110+j, v1+KEY_DIR_ANA_ALL3+j, 1);
			}
		}
		__setColor(app, 0xffffff);
		if (app.selGrp == 0)
		{
			drawString_sub(app, TEXT.no5275, 480, 10, 1);
			drawString_sub(app, TEXT.no5277, 480, 38, 1);
		}
		else
		{
			drawString_sub(app, TEXT.no5276, 480, 10, 1);
			drawString_sub(app, TEXT.no5277, 480, 38, 1);
		}
		drag_area_set(0, 280, 86, 640, 520, 0, 0, 5, 1, 640, 80, 0, 84);

		j = -1;
		if(app.selGrp == 0)
		{
			j = -2;
		}
		
		item_list_draw(app, 280, 86, 640, 80, 0, 84, app.have_item_list, btl_com_string, ref app.itemIdxSta, 5, app.have_item_list_max, 1, app.itemIdx, j, 0, -1);
	}

	/// <summary>
	/// Back from the command list returns to row choice. Back from row choice restores the parent
	/// menu's ten-entry tab row and closes the menu.
	/// </summary>
	private void menu_tactics_ret(GameLib app)
	{
	  if (app.selGrp != 0)
	  {
		app.selGrp = 0;
		sel_ctrl_sub_init(app, 0, app.selSys, app.player_max+1, 1, 1);
	  }
	  else
	  {
		app.selSys = 0;
		app.sftKeyChg2 = 0;
		app.sub_cock_draw_cancel_flg = 0;
		sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
		kill_menu();
	  }
	}

	/// <summary>
	/// Puts the cursor on the command stored for the selected member, or on 0 for the all-members
	/// row. It then moves the five-row window so the cursor is visible. For example, with
	/// itemIdxSta 2 and itemIdx 0, the page start becomes 0. The drag buttons are reset to the new
	/// start.
	/// </summary>
	private void tactics_cur_init(GameLib app)
	{
		if (app.selSys == 0)
		{
			app.itemIdx = 0;
		}
		else
		{
			app.itemIdx = app.scr_hensu[1174 + app.scr_hensu[430 + app.selSys-1]];
		}
		if (app.itemIdx >= app.itemIdxSta + 5)
		{
			app.itemIdxSta = app.itemIdx - 5 + 1;
		}
		else if (app.itemIdx < app.itemIdxSta)
		{
			app.itemIdxSta = app.itemIdx;
		}
		drag_button_init(0, 1, 524, 100, app.have_item_list_max, 5, 1, app.itemIdxSta);
	}

	/// <summary>
	/// soubi_list_set is called while selEqu is still 0. A character id of 0 gets the customize key
	/// set: KEY_DIR_8, plus item_dat_tbl[scr_hensu[755]][1] when that value is at least 226. Any
	/// other id gets KEY_DIR_6. player_max is refreshed from player_num_get only after the chart
	/// checks.
	/// </summary>
	private void menu_soubi_init(GameLib app)
	{
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.show_chr_sel = 1;
		app.show_chr = 0;
		app.show_equ_sel = 0;
		app.selEqu = 0;
		app.selAsk = 0;
		app.genCnt = 0;
		app.selOptSta = 1;
		app.sub_cock_draw_cancel_flg = 1;
		app.itemIdx = app.itemIdxSta = app.itemIdxStaBk = 0;
		soubi_list_set(app, app.scr_hensu[1211 + app.show_chr], app.selEqu);
  		app.selSys = 0;
  		app.selEqu = 0;
		app.selOpt = 1;

		if (app.scr_hensu[1219] != 0 || GSYS.cobj_data_obj[4] == null)
		{
			btl_chr_fbx_road_idx(app, 0, 3);
			app.customizeModelLoadFlg = true;
		}

		if (app.scr_hensu[1211 + app.show_chr] == 0)
		{
			if(app.scr_hensu[755]>= 226)
			{
				hard_key_init(app, KEY_DIR_8 + item_dat_tbl[app.scr_hensu[755]][1], 0, 0, 0, 0);
			}
			else
			{
				hard_key_init(app, KEY_DIR_8, 0, 0, 0, 0);
			}
			if (menu_chart_check(app, 1))
			{
				menu_chart_init(app, 1);
			}
			else if(app.player_max>1 && menu_chart_check(app, 4))
			{
				menu_chart_init(app, 4);
			}
		}
		else
		{
			hard_key_init(app, KEY_DIR_6, 0, 0, 0, 0);
		}

		app.player_max = (sbyte)player_num_get(app);
		add_menu(menu_soubi_ctrl, menu_soubi_draw, menu_soubi_ret);

		ChrTexNoKeep(app, app.scr_hensu[1219], 0);

		ChrTexNoKeep(app, 0, 1);
		menu_flick_init(app);
	}

	/// <summary>
	/// itemIdxStaBk is the page index, with one member per page, and it decides show_chr when a
	/// flick ends. Equipment input runs only while no flick is active. A set bit in mnuFlg 0xA0000
	/// means the yes/no dialog is open.
	/// </summary>
	private void menu_soubi_ctrl(GameLib app)
	{
		int i;
		
		i = menu_flick_chk(app, app.itemIdxStaBk, app.player_max-1);
		if (i == 2)
		{
			menu_flick_set(app, 0, app.itemIdxStaBk, 1, 1);
		}
		else if (i == 3)
		{
			menu_flick_set(app, app.player_max-1, app.itemIdxStaBk, 1, 1);
		}
		if (i == 0)
		{
		if (app.scr_hensu[1211 + app.show_chr] == 0)
		{
			//カスタマイズ
			app.selOpt = 1;
			menu_customize_ctrl(app);
		}
		else
		{
			int m, k;
			int reset_flg = 0;
			if ((app.mnuFlg & 0xA0000) == 0)
			{
				if (app.dialogFlg == 0)
				{
				// A select is turned into the release bit of the highlighted hard key, so keyboard
				// input and touch take the same path below.
				if (((app.joyTrg & _KEY_DIR_SELECT) != 0))
				{
					app.joyOldOffTrg |= sc_key_tbl[app.hard_key_now];
				}

				m = 0;
				if ((app.joyOldOffTrg & 0x1FC000L) != 0)
				{
					k = get_sc_key_idx(app.joyOldOffTrg & 0x1FC000L);
					reset_flg = 1;
					// Keys 5 and above open the yes/no confirmation instead of choosing an
					// equipment slot.
					if (k >= 5)
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						app.selAsk = 1;
						app.selOdr = 0;
						app.selEqu = (sbyte)k;
						app.mnuFlg |= 0x80000;
						hard_key_move(app, app.selEqu);
					}
					else if (app.selEqu != k)
					{
						app.selEqu = (sbyte)k;
						hard_key_move(app, app.selEqu);
						snd_req_sub(app, KEY_DIR_9, 1);
					}
					else
					{
						m = 1;
						reset_flg = 0;
					}
				}
				else if ((app.joyOldOffTrg & _KEY_DIR_7) != 0)
				{
					snd_req_sub(app, KEY_DIR_10, 1);
					// カスタマイズ
					app.menu_soubi_jump = true;
					menu_customize_init(app);
					reset_flg = 1;
				}

				// A second touch on the same key (m = 1) acts on it. selEqu 5 and above opens the
				// dialog, and lower values open the equipment sub-menu.
				if (reset_flg == 0)
				{
				if (m == 1)
				{
					if (app.selEqu >= 5)
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						app.selAsk = 1;
						app.selOdr = 0;
						app.mnuFlg |= 0x80000;
					}
					else
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						menu_soubi_sub_init(app);
					}
				}
				else
				{
					hard_key_ctrl(app);
					// Only hard keys 0 to 6 are copied into selEqu.
					if (app.hard_key_now >= 0 && app.hard_key_now <= 6)
					{
						app.selEqu = app.hard_key_now;
					}
				}
				}
				}
			}
			else
			{
				m = 0;
				if ((app.joyCnt & 1225) == 0)
				{
					if (app.selAsk == 1)
					{
						if ((app.joyOldOffTrg & 0x600000L) != 0)
						{
							// The answer keys start at key index 7. In touch mode, a first touch
							// on the other answer also confirms it.
							k = get_sc_key_idx(app.joyOldOffTrg & 0x600000L) - 7;
							if (app.selOdr != k)
							{
								app.selOdr = (sbyte)k;
								if (touch_mode == 0)
								{
									snd_req_sub(app, KEY_DIR_9, 1);
								}
								else
								{
									m = 1;
								}
							}
							else
							{
								m = 1;
							}
						}
					}
					else if ((app.joyTrg & _KEY_DIR_9) != 0)
					{
						m = 1;
					}
				}
				if ((app.joyTrg & _KEY_DIR_SELECT) != 0
				 || (app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0	// 戻るキー
				 || (m != 0))
				{
					if ((app.joyTrg & _KEY_DIR_SELECT) != 0
					 || (m != 0))
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						if (app.selAsk == 1)
						{
							if (app.selOdr == 0)
							{
							app.mnuFlg &= ~0xA0000;
							}
							else
							{
								// Choice 5 applies saikyou_soubi_set to the shown member only.
								// Otherwise it is applied to every slot from 0 to 5 whose id is
								// not -1 and is below 4. selAsk then moves to 2, and the next
								// confirm closes the dialog.
								if (app.selEqu == 5)
								{
									m = app.scr_hensu[1211 + app.show_chr];
									saikyou_soubi_set(app, m, 0);
								}
								else
								{
									for (k = 0; k < 6; k++)
									{
										m = app.scr_hensu[1211 + k];
										if (m != -1)
										{
											if (m < 4)
											{
												saikyou_soubi_set(app, m, 0);
											}
										}
									}
								}
								app.selAsk = 2;
							}
						}
						else if (app.selAsk == 2)
						{
							app.mnuFlg &= ~0xA0000;
							app.selAsk = 0;
							app.selOdr = 0;
						}
					}
					else if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0)
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						app.mnuFlg &= ~0xA0000;
					}
					app.cptDrw |= 0x2;

				}
				else if ((app.joyCnt & 192L) != 0
				 && app.selAsk == 1)
				{
					snd_req_sub(app, KEY_DIR_9, 1);
					// Toggles the answer between 0 and 1.
					app.selOdr = (sbyte)((app.selOdr + 1) & 1);
				}
			}
		}
			// Member switching by key is blocked while chart 1 is pending, and while chart 4 is
			// pending in a party of more than one. Inside the range, menu_pos_spd_x is set to ±1.
			// At either end, the flick wraps to the other end.
			if (!(menu_chart_check(app, 1)))
			{
			if (!(menu_chart_check(app, 4))
			 || app.player_max == 1)
			{
			if ((app.joyTrg & _KEY_DIR_SC_UP) != 0 || IsButtonDownSoftKey(104, true))
			{
				snd_req_sub(app, KEY_DIR_9, 1);
				if (app.show_chr > 0)
				{
					app.menu_pos_add_x = 0;
					app.menu_pos_spd_x = 1;
				}
				else
				{
					menu_flick_set(app, app.player_max - 1, app.itemIdxStaBk, 1, 1);
				}
			}
			else if ((app.joyTrg & _KEY_DIR_SC_DN) != 0 || IsButtonDownSoftKey(105, true))
			{
				snd_req_sub(app, KEY_DIR_9, 1);
				if (app.show_chr < app.player_max-1)
				{
					app.menu_pos_add_x = 0;
					app.menu_pos_spd_x = -1;
				}
				else
				{
					menu_flick_set(app, 0, app.itemIdxStaBk, 1, 1);
				}
			}
			}
			}
		}
		
		// When a flick ends, show_chr follows the page. The hard key set is rebuilt under the same
		// rules as in menu_soubi_init, and selEqu is reset.
		i = menu_flick_ctrl(app, ref app.itemIdxStaBk, 1);
		if (i != 0)
		{
			if (app.menu_flick_jump_idx >= 0)
			{
				app.itemIdxStaBk = app.menu_flick_jump_idx;
				app.show_chr = (sbyte)app.itemIdxStaBk;
				app.menu_flick_jump_idx = -1;
			}
			else
			{
				app.show_chr = (sbyte)app.itemIdxStaBk;
			}

			if(app.scr_hensu[1211 + app.show_chr] == 0)
			{
				if(app.scr_hensu[755]>= 226)
				{
					hard_key_init(app, KEY_DIR_8 + item_dat_tbl[app.scr_hensu[755]][1], 0, 0, 0, 0);
				}
				else
				{
					hard_key_init(app, KEY_DIR_8, 0, 0, 0, 0);
				}
			}
			else
			{
				hard_key_init(app, KEY_DIR_6, 0, 0, 0, 0);
			}
			app.selEqu = 0;
		}
	}
}
