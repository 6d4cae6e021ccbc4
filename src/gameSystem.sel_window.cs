/*
 * Draws choice windows (a message area above a row of buttons) and the overlay layer drawn on top
 * of the game screen. sel_window_draw_sub draws the buttons as text labels, or as portrait buttons
 * when the first button string is a %P marker. It takes their positions from the sel_btn_pos_tbl
 * row picked by button count, highlights the selected button and registers an input region for
 * each enabled one through sys_key_req. sel_window_draw3 is a text-only variant with a taller
 * window and a colour for the third message line. cock_disp draws the overlay parts in a fixed
 * order, each gated by flags on app.
 */
using UnityEngine;
using System;

public partial class gameSystem
{

	/// <summary>
	/// Draws the window frame, the message lines in str_tbl, then sel_max buttons. In
	/// sel_btn_pos_tbl, column 0 is the x offset of the first button, column 1 the button width and
	/// column 2 the spacing between buttons.
	/// </summary>
	private void sel_window_draw_sub(GameLib app, int x, int y, String[] str_tbl, String[] btn_str_tbl, int[] btn_enable_tbl, int sel_max, int sel, int key_start, int key_add, int cur_use, int ico_mode, int cur_mode, int win_mode = 0, int nigyoume_col = 0xFFFFFF)
	{
		int i;
		int n = 0;
		int ofs2 = 0;
		int ofs, ofs3, n2;
		int push_x, push_y;
		int cur_ofs;
		// For text buttons the table row is the button count minus one, so three buttons use row
		// 2; portrait layouts move to later rows below.
		int idx_end = sel_max - 1;
		int sys;
		int player_num = leader_num_get(app);
		String[] btn_str_tbl2 = new String[7];

		// Any %P marker turns the whole row into portrait buttons. A per-slot copy of up to seven
		// markers replaces the caller's table.
		if (btn_str_tbl[0] == "%P" || btn_str_tbl[0] == "%P2" || btn_str_tbl[0] == "%P3") {
			if (ico_mode == 0) {
				if (btn_str_tbl[0] == "%P3") {
					n2 = player_num_get(app);
				} else {
					if (cur_mode == 0) {
						n2 = tairetu_num_get(app);
					} else {
						n2 = tairetu_num_get(app);
						// With a cursor mode, the button count comes from tairetu_num_get and the
						// caller's sel_max is ignored.
						sel_max = n2;
					}
				}
			} else {
				n2 = sel_max;
				ofs2 = 20;
			}
			ofs3 = 0;
			i = 0;
			while (i < n2) {
				// Under %P2, a slot whose scr_hensu[430+i] is zero becomes %P0, which is drawn
				// greyed below.
				if (btn_str_tbl[0] == "%P2" && app.scr_hensu[430+i] == 0) {
					btn_str_tbl2[i] = "%P0";
				} else {
					if (btn_str_tbl[0] == "%P3") {
						btn_str_tbl2[i] = "%P3";
					} else {
						btn_str_tbl2[i] = "%P";
					}
				}
				i++;
			}
			btn_str_tbl = btn_str_tbl2;
			// Portrait rows follow the text rows: with no cursor mode, three buttons use row
			// 2+5=7; otherwise the row is 10 plus the leader count minus one.
			if (cur_mode == 0) {
				idx_end += 5;
			} else {
				idx_end = 10 + (player_num-1);
			}
		}

		__setColor(app, 0xFFFFFF);
		if (win_mode == 1 || win_mode == 4) {
			int col = 0x1ECCAE;
			// Integer arithmetic on the constant gives 3080, which is passed to draw_ptn_sub.
			int col2_ = (col * 100 + 58982) / 65535;
			if (win_mode == 1) {
				window_draw(app, x, y, 960, 300, KEY_DIR_2, 0, 100, 100);
				draw_ptn_sub(app, 276, x + 18, y + 300 - 63, col2_, 100, 0);
			} else {
				window_draw(app, x, y, 960, 240, KEY_DIR_2, 0, 100, 100);
			}
			window_draw(app, x + 170, y + KEY_DIR_16, 620, 60, SYS_KEY_BUTTON_ON, 0, 100, 100);
			window_draw(app, x + 80, y + 110, 800, 110, SYS_KEY_BUTTON_ON, 0, 100, 100);
			i = 0;
			// The colour set at index 1 is never reset, so every line from the second onward uses
			// nigyoume_col.
			while (i < str_tbl.Length) {
				if (i == 1) {
					__setColor(app, nigyoume_col);
				}
				drawString_sub(app, str_tbl[i], 480, y + KEY_DIR_16+5 + i * KEY_DIR_16, 1);
				i++;
			}
		} else {
			// In icon mode ofs2 is 20, which makes the frame 20 pixels taller.
			window_draw(app, 0, y, 960, 216+ofs2, KEY_DIR_18, 0, 100, 100);
			if (win_mode == 3) {
				window_draw(app, x+130, y+KEY_DIR_16, 600, 60, SYS_KEY_BUTTON_ON, 0, 100, 100);
				window_draw(app, x + 80, y + 110, 700, 110, SYS_KEY_BUTTON_ON, 0, 100, 100);
				i = 0;
				while (i < str_tbl.Length) {
					if (i == 1) {
						__setColor(app, nigyoume_col);
					}
					drawString_sub(app, str_tbl[i], 480, y + KEY_DIR_16 + 5 + i * KEY_DIR_16, 1);
					i++;
				}
			} else {
				i = 0;
				while (i < str_tbl.Length) {
					if (i == 1) {
						__setColor(app, nigyoume_col);
					}
					drawString_sub(app, str_tbl[i], 480, y + KEY_DIR_8 + i * KEY_DIR_18, 1);
					i++;
				}
			}
		}
		
		i = 0;
		while (i < sel_max) {
			__setColor(app, 0xFFFFFF);
			sys = SYS_KEY_BUTTON_OFF;
			n2 = 100;
			if (cur_use != -1) {
				// In cursor modes, sel is compared modulo the leader count. With 2 leaders and sel
				// 1, buttons 1, 3 and 5 all light up.
				if (i == sel || (cur_mode != 0 && (i%player_num) == sel)) {
					// The highlight shows only if the sys_save setting is on or cur_use is
					// non-zero.
					if (app.sys_save[KEY_DIR_17] != 0 || cur_use != 0) {
						sys |= 0x100000;
						__setColor(app, 0xFFFF00);
					}
				}
			}
			// A disabled button is greyed and given KEY_DIR_ANA_ALL as its brightness, but only
			// when there is no cursor mode.
			if (btn_enable_tbl != null && btn_enable_tbl[i] != 0 && cur_mode == 0) {
				n2 = KEY_DIR_ANA_ALL;
				__setColor(app, 0x949494);
			}

			// Cursor modes wrap buttons into four columns. Mode 1 places each button by its
			// btl_tidx_get2 index modulo 4; mode 2 places it by i modulo 4.
			if (cur_mode != 0) {
				ofs = x + sel_btn_pos_tbl[idx_end, 0];
				if (cur_mode == 1) {
					n = btl_tidx_get2(app, i);
					ofs3 = (n % 4) * sel_btn_pos_tbl[idx_end, 2];
				} else {
					n = btl_tairetu_idx_get2(app, 4+i);
					ofs3 = (i % 4) * sel_btn_pos_tbl[idx_end, 2];
				}
			} else {
				ofs = x + sel_btn_pos_tbl[idx_end, 0];
				ofs3 = i * sel_btn_pos_tbl[idx_end, 2];
			}
			if (btn_str_tbl[i].IndexOf("%P") >= 0) {
				if (win_mode == 3) {
					ofs3 -= KEY_DIR_ANA_ALL;
				}

				if (btn_str_tbl[i] == "%P0") {
					n2 = KEY_DIR_ANA_ALL;
					__setColor(app, 0x949494);
				}
				// ofs2 keeps the brightness for the icon draw. n2 becomes a state for
				// menu_bup_draw_sub: 0 normal, 1 dim, and 2 or 3 for the same when highlighted.
				if ((sys & 0x100000) != 0) {
					ofs2 = n2;
					if (n2 == 100) {
						n2 = 2;
					} else {
						n2 = 3;
					}
				} else {
					ofs2 = n2;
					if (n2 == 100) {
						n2 = 0;
					} else {
						n2 = 1;
					}
				}
				push_x = push_y = 0;
				// A button held but not newly triggered this frame is drawn 3 pixels down and
				// right. Key id 0 never gets this offset.
				if (key_start + i != 0 && (app.joyTrg & (1L << (key_start + i))) == 0 && (app.joy & (1L << (key_start + i))) != 0) {
					push_x = push_y = 3;
				}
				// The frame pattern is drawn once at a fixed 3-pixel offset and then at the pushed
				// position, so a pressed button slides onto the lower copy.
				draw_ptn_sub2(app, 156, x + sel_btn_pos_tbl[idx_end, 0] + ofs3+3, y + 119+3, 100, 100, 0, 100, 0, 0, 0, 0, 0, 0, 0);
				draw_ptn(app, 156, x + sel_btn_pos_tbl[idx_end, 0] + ofs3+push_x, y + 119+push_y);
				
				// The portrait value comes from scr_hensu: slot 430 onward for %P3, slot 1211
				// onward otherwise. It is indexed by the battle index n in cursor modes, or by the
				// button position otherwise.
				if (ico_mode == 0) {
					int bup;
					if (cur_mode != 0) {
						if (btn_str_tbl[i] == "%P3") {
							bup = app.scr_hensu[430+n];
						} else {
							bup = app.scr_hensu[(1180 + 31)+n];
						}
						if (cur_mode == 2) {
							menu_bup_draw_sub(app, x + sel_btn_pos_tbl[idx_end, 0] + ofs3+push_x+5, y + 119+push_y+5, bup, 1, 0, n2, 0, -1,0,1,0,0);
						} else {
							menu_bup_draw_sub(app, x + sel_btn_pos_tbl[idx_end, 0] + ofs3+push_x+5, y + 119+push_y+5, bup, 1, 0, n2, 0, -1,0,0,0,0);
						}
					} else {
						if (btn_str_tbl[i] == "%P3") {
							bup = app.scr_hensu[430+i];
						} else {
							bup = app.scr_hensu[(1180 + 31)+i];
						}
						if (cur_mode == 2) {
							menu_bup_draw_sub(app, x + sel_btn_pos_tbl[idx_end, 0] + ofs3+push_x+5, y + 119+push_y+5, bup, 1, 0, n2, 0, -1,0,1,0,0);
						} else {
							menu_bup_draw_sub(app, x + sel_btn_pos_tbl[idx_end, 0] + ofs3+push_x+5, y + 119+push_y+5, bup, 1, 0, n2, 0, -1,0,0,0,0);
						}
					}
				} else {
					draw_ptn_sub2(app, KEY_SENSOR_INIT+i, x + sel_btn_pos_tbl[idx_end, 0] + ofs3+KEY_DIR_21+push_x, y + 100+KEY_DIR_16+push_y, 100, 100, 0, 100, ofs2, 0, 0, 0, 0, 0, 0);
				}
				if ((sys & 0x100000) != 0) {
					window_draw(app, x + sel_btn_pos_tbl[idx_end, 0] + ofs3+push_x, y + 119+push_y, 140, 92, 0x400000, 0, 100, 100);
				}
				// sys is reused as a flag so the key region below uses the 140x92 portrait size.
				sys = 1;
			} else {
				n2 = 100;
				if (win_mode == 2) {
					// The label is centred on the button. A 200-wide button at table offset 100
					// puts its centre at x+100+ofs3+100, plus the offset returned by
					// draw_win_cur_area.
					cur_ofs = draw_win_cur_area(app, x + sel_btn_pos_tbl[idx_end, 0] + ofs3, y + KEY_DIR_8+KEY_DIR_21, (int)sel_btn_pos_tbl[idx_end, 1], KEY_DIR_ANA_ALL, sys, key_start+i);
					drawString_sub_font(app, btn_str_tbl[i], x + sel_btn_pos_tbl[idx_end, 0] + ofs3 + (int)Math.Floor((sel_btn_pos_tbl[idx_end, 1] * 1.0f) / 2) + cur_ofs, y + KEY_DIR_8+KEY_DIR_21+15+cur_ofs, 9, n2);
				} else {
					cur_ofs = draw_win_cur_area(app, x + sel_btn_pos_tbl[idx_end, 0] + ofs3, y + 115, (int)sel_btn_pos_tbl[idx_end, 1], KEY_DIR_ANA_ALL, sys, key_start+i);
					drawString_sub_font(app, btn_str_tbl[i], x + sel_btn_pos_tbl[idx_end, 0] + ofs3 + (int)Math.Floor((sel_btn_pos_tbl[idx_end, 1] * 1.0f) / 2) + cur_ofs, y + 115+15+cur_ofs, 9, n2);
				}
				sys = 0;

				if (n2 == 100) {
					app.push_button_mode[i] = false;
				}
			}
			// Only enabled buttons get an input region, and none do when key_start is -1.
			if (key_start != -1) {
				if (btn_enable_tbl == null || btn_enable_tbl[i] == 0) {
					int ofs_y = y + 115;
					if (win_mode == 2) {
						ofs_y = y + KEY_DIR_8+KEY_DIR_21;
					}
					if (sys == 0) {
						// A non-zero key_add numbers the keys downward from key_start instead of
						// upward.
						if (key_add == 0) {
							sys_key_req(key_start+i, ofs+ofs3, ofs_y, sel_btn_pos_tbl[idx_end, 1], KEY_DIR_ANA_ALL, 1, 2);
						} else {
							sys_key_req(key_start-i, ofs+ofs3, ofs_y, sel_btn_pos_tbl[idx_end, 1], KEY_DIR_ANA_ALL, 1, 2);
						}
					} else {
						if (key_add == 0) {
							sys_key_req(key_start+i, x + sel_btn_pos_tbl[idx_end, 0] + ofs3, y + 119, 140, 92, 1, 2);
						} else {
							sys_key_req(key_start-i, x + sel_btn_pos_tbl[idx_end, 0] + ofs3, y + 119, 140, 92, 1, 2);
						}
					}
				}
			}
			i++;
		}
	}

	/// <summary>
	/// Text-only choice window. Message and button rows sit KEY_DIR_18 lower than in
	/// sel_window_draw_sub, and every button is registered, since there is no enable table.
	/// </summary>
	private void sel_window_draw3(GameLib app, int x, int y, String[] str_tbl, String[] btn_str_tbl, int sel_max, int sel, int key_start, int key_add, int cur_use, int nigyoume_col = 0xFFFFFF, int sangyoume_col = 0xFFFFFF)
	{
		int i;
		int ofs, ofs3, n2;
		int idx_end = sel_max - 1;
		int sys;
		int player_num = leader_num_get(app);
		int ofs4;
		String[] btn_str_tbl2 = new String[7];

		__setColor(app, 0xFFFFFF);
		window_draw(app, 0, y, 960, 216 + KEY_DIR_18, KEY_DIR_18, 0, 100, 100);
		i = 0;
		while (i < str_tbl.Length) {
			if (i == 1) {
				__setColor(app, nigyoume_col);
			} else if (i == 2) {
				__setColor(app, sangyoume_col);
			}
			drawString_sub(app, str_tbl[i], 480, y + KEY_DIR_8 + i* KEY_DIR_18, 1);
			i++;
		}

		i = 0;
		while (i < sel_max) {
			__setColor(app, 0xFFFFFF);
			sys = SYS_KEY_BUTTON_OFF;
			n2 = 100;
			if (cur_use != -1) {
				if (i == sel) {
					if (app.sys_save[KEY_DIR_17] != 0 || cur_use != 0) {
						sys |= 0x100000;
						__setColor(app, 0xFFFF00);
					}
				}
			}

			ofs = x + sel_btn_pos_tbl[idx_end, 0];
			ofs3 = i * sel_btn_pos_tbl[idx_end, 2];
			ofs4 = draw_win_cur_area(app, x + sel_btn_pos_tbl[idx_end, 0] + ofs3, y + 115+KEY_DIR_18, (int)sel_btn_pos_tbl[idx_end, 1], KEY_DIR_ANA_ALL, sys, key_start + i);
			drawString_sub_font(app, btn_str_tbl[i], x + sel_btn_pos_tbl[idx_end, 0] + ofs3 + (int)Math.Floor((sel_btn_pos_tbl[idx_end, 1] * 1.0f) / 2) + ofs4, y + 115 + KEY_DIR_18 + 15 + ofs4, 9, 100);

			app.push_button_mode[i] = false;
			if (key_start != -1) {
				if (key_add == 0) {
					sys_key_req(key_start+i, ofs+ofs3, y + 115+KEY_DIR_18, sel_btn_pos_tbl[idx_end, 1], KEY_DIR_ANA_ALL, 1, 2);
				} else {
					sys_key_req(key_start-i, ofs+ofs3, y + 115+KEY_DIR_18, sel_btn_pos_tbl[idx_end, 1], KEY_DIR_ANA_ALL, 1, 2);
				}
			}

			i++;
		}
	}

	/// <summary>
	/// Draws the overlay for one frame. Draw calls follow this order: screen fill, effects, frame,
	/// map name, top messages, history, then the twitter panel.
	/// </summary>
	private void cock_disp(GameLib app)
	{
		int sav;

		if (app.map_rewrite_flg != 0) {
			app.map_rewrite_flg = 0;
		}

		// cptDrw is cleared while cock_wrt runs, then the saved bits it did not report are put
		// back. With sav 0b0110 and wrt 0b0010, bit 0b0100 is restored alongside whatever cock_wrt
		// set.
		sav = app.cptDrw;
		app.cptDrw = 0;
		int wrt = cock_wrt(app, sav);
		app.cptDrw |= sav & ~wrt;

		// Values 1 and 5 fill black, 3 and 6 fill white. Values 5 and 6 stop 150 pixels short of
		// 640+screen_ofy; any other non-zero value draws nothing.
		if (app.scr_flg[59] != 0) {
   			__setColor(app, 0x000000);
			if (app.scr_flg[59] == 1 || app.scr_flg[59] == 5) {
				if (app.scr_flg[59] == 5) {
					_fillRect(0, 0, 960, 640+screen_ofy-150);
				} else {
					_fillRect(0, 0, 960, 640);
				}
			} else if (app.scr_flg[59] == 3 || app.scr_flg[59] == 6) {
   				__setColor(app, 0xFFFFFF);
				if (app.scr_flg[59] == 6) {
					_fillRect(0, 0, 960, 640+screen_ofy-150);
				} else {
					_fillRect(0, 0, 960, 640);
				}
			}
		}
		
		// Bit 0x80 of efe_draw_flg suppresses the effect draw even when other bits are set.
		if (app.efe_draw_flg != 0 && (app.efe_draw_flg & 0x80) == 0) {
			efe_draw(app);
		}

		if (app.gamPha != KEY_DIR_20) {
			if (app.rireki_disp_flg == 0) {
				cock_waku_draw(app, 0);
			}
		}
		
		map_name_ctrl(app);

		if (app.top_msg_tbl_cnt > 0) {
			top_msg_draw(app);
		}
		if (app.rireki_disp_flg != 0) {
			rireki_draw(app);
		}
		if (twitter_req_stat != 0) {
			twitter_draw(app);
		}
	}
}
