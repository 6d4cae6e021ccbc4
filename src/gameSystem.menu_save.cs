/*
 * Sorts weapon lists, works out weapon experience needs and storage limits, and runs the save
 * screen with its sideways page flicks. The flick helpers share `menu_pos_add_x` (current slide
 * offset), `menu_pos_spd_x` (slide direction, 0 when idle) and `menu_flick_jump_idx` (jump target,
 * -1 when none). `menu_flick_chk` or `menu_flick_set` starts a slide, and `menu_flick_ctrl`
 * advances it each frame until the cursor moves. `menu_save_init` must run first: it backs up the
 * selection state, registers the save menu's control, draw and return handlers, and sets
 * `sys_menu_pha` to the browse phase. From there `menu_save_ctrl` moves between browse, confirm,
 * result and failure phases, and `menu_save_draw` shows whatever that phase needs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	int indexAutoSaveKakinShop;
	bool isKoukokuClear;
	// The notice lines of the shop's save screen, each read as its own name (the texts are not in the sources).
	string[] kakinShopMessageTable = { "kakinShopMessageTable0", "kakinShopMessageTable1", "kakinShopMessageTable2" };
	// リストのソート関数
	private void wep_sort_list(GameLib app, short[] list, int start_idx, int sort_max) {
		int i;
		int j, w, wk;
		int attr;
		// Counts the distinct kinds found so far; `item_no_tbl[0..kind_sort_cnt)` holds them.
		int kind_sort_cnt = 0;
		int[] item_no_tbl;
		item_no_tbl = new int[150];
		List<short> rtn_list = new List<short>(150);

		// First pass collects each distinct kind (low byte of `scr_hensu[1865 + entry]`) in
		// first-seen order. `j == kind_sort_cnt` is tested before the table compare, so unfilled
		// zero slots past the count are never matched. A kind of 0 is therefore still recorded.
		for (i = start_idx; i < sort_max; i++)
		{
			for (j = 0; j < 150; j++)
			{
				if (j == kind_sort_cnt || item_no_tbl[j] == ((short)(app.scr_hensu[1865 + list[i]] & 0xff)))
				{
					if (j == kind_sort_cnt)
					{
						item_no_tbl[j] = (short)(app.scr_hensu[1865 + list[i]] & 0xff);
						kind_sort_cnt++;
					}
					break;
				}
			}
		}

		// Exchange sort of the collected kinds into ascending order; this order sets the final
		// group order written back in the last pass.
		for (i = 0; i < kind_sort_cnt; i++)
		{
			for (j = (i + 1); j < kind_sort_cnt; j++)
			{
				if (item_no_tbl[i] > item_no_tbl[j])
				{
					w = item_no_tbl[i];
					item_no_tbl[i] = item_no_tbl[j];
					item_no_tbl[j] = w;
				}
			}
		}

		// Builds `rtn_list` so that entries of the same kind sit together. A kind not yet present
		// is appended at the end. Otherwise the entry goes into that kind's run in ascending order
		// of slot count, then of the `get_wep_param(...,1)` value.
		for (i = start_idx; i < sort_max; i++)
		{
			attr = (short)(app.scr_hensu[1865 + list[i]] & 0xff);
			wk = rtn_list.FindLastIndex(delegate (short list_idx) {
				int attr2 = (short)(app.scr_hensu[1865 + list_idx] & 0xff);
				return attr2 == attr;
			});
			if (wk == -1)
			{
				rtn_list.Add(list[i]);
			}
			else
			{
				// Both sort keys are looked up from the high byte of the same `scr_hensu` word
				// whose low byte gave the kind.
				int slot = get_wep_slot_num(app, (short)((app.scr_hensu[1865 + list[i]] >> 8) & 0xff));
				int atk = get_wep_param(app, (short)((app.scr_hensu[1865 + list[i]] >> 8) & 0xff), 1);
				int wkst = rtn_list.FindIndex(delegate (short list_idx) {
					int attr2 = (short)(app.scr_hensu[1865 + list_idx] & 0xff);
					return attr2 == attr;
				});
				// Walks back from the last entry of this kind and inserts just after the first
				// entry that is smaller. Example: a run with slots [1,3] and a new slot 2 fails
				// against 3, beats 1, and gives [1,2,3]. An entry equal on both keys is not
				// "greater", so it passes over equal entries.
				for (j = wk; j >= wkst; j--)
				{
					if ((slot > get_wep_slot_num(app, (short)((app.scr_hensu[1865 + rtn_list[j]] >> 8) & 0xff))) ||
						((slot == get_wep_slot_num(app, (short)((app.scr_hensu[1865 + rtn_list[j]] >> 8) & 0xff))) &&
							 (atk > get_wep_param(app, (short)((app.scr_hensu[1865 + rtn_list[j]] >> 8) & 0xff), 1))
						)
					)
					{
						rtn_list.Insert(j + 1, list[i]);
						break;
					}
				}
				// Nothing in the run was smaller, so the entry becomes the first of its run. Equal
				// entries therefore end up in reverse of input order.
				if (j < wkst)
				{
					rtn_list.Insert(wkst, list[i]);
				}
			}
		}
		// Last pass copies each kind's run, in ascending kind order, back into `list` starting at
		// `start_idx`. Entries before `start_idx` are left as they were.
		j = 0;
		for (i = 0; i < kind_sort_cnt; i++)
		{
			wk = rtn_list.FindIndex(delegate (short list_idx) {
				int attr2 = (short)(app.scr_hensu[1865 + list_idx] & 0xff);
				return attr2 == item_no_tbl[i];
			});
			if (wk >= 0)
			{
				// The run is contiguous, so copying stops at the first entry of another kind or at
				// the end of the list.
				for (; rtn_list.Count > wk && (short)(app.scr_hensu[1865 + rtn_list[wk]] & 0xff) == item_no_tbl[i]; wk++)
				{
					list[start_idx + j] = rtn_list[wk];
					j++;
				}
			}
		}
	}

	// 次のレベルまでの必要経験値を再計算
	private int get_wep_next_exp(int atk) {
		int calc_val;
		int next_exp;

		// The cost grows roughly with the square of `atk`; integer division truncates at each
		// step, and `atk` 0 gives 0.
		calc_val = (KEY_DIR_ANA_ALL + atk / 2);
		next_exp = atk * calc_val * 2 / 100;
		// The result is capped so it never exceeds three digits.
		if (next_exp > 999) {
			next_exp = 999;
		}
		return next_exp;
	}
	private int get_equ_wep_next_exp(GameLib app, int chr, int wep_LR) {
		int wep_atk;
		// Mode 3 of the attack lookup is what every wrapper here feeds into the experience
		// formula; the `_ad` and `add_lv` overloads pass a level offset through to the lookup.
		wep_atk = get_equ_wep_atk(app, chr, 3, wep_LR);
		return get_wep_next_exp(wep_atk);
	}
	private int get_equ_wep_next_exp_ad(GameLib app, int chr, int add_lv, int wep_LR) {
		int wep_atk;
		wep_atk = get_equ_wep_atk(app, chr, 3, add_lv, wep_LR);
		return get_wep_next_exp(wep_atk);
	}
	private int get_have_wep_next_exp(GameLib app, int list_idx) {
		int wep_atk;
		wep_atk = get_have_wep_atk(app, list_idx, 3);
		return get_wep_next_exp(wep_atk);
	}
	private int get_have_wep_next_exp(GameLib app, int list_idx, int add_lv) {
		int wep_atk;
		wep_atk = get_have_wep_atk(app, list_idx, 3, add_lv);
		return get_wep_next_exp(wep_atk);
	}

	// 武器イメージの最大所持数
	private int get_now_wep_have_max(GameLib app) {
		int hold_num;
		int i;

		// The limit starts at 90 and gains 10 for each held item 378. It loses 1 for each of the 4
		// check-table rows whose script variable is still below its threshold; a row whose
		// variable index is 0 is skipped. Example: two items and one unmet row give 90+20-1 = 109.
		hold_num = 90;
		hold_num += get_have_item_num(app, 378, 0) * 10;
		for (i = 0; i < 4; i++) {
			if (soubi_wep_chk_tbl[i][0] != 0) {
				if (app.scr_hensu[soubi_wep_chk_tbl[i][0]] < soubi_wep_chk_tbl[i][1]) {
					hold_num--;
				}
			}
		}
		// Only an upper bound of 150 is applied.
		if (hold_num > 150) {
			hold_num = 150;
		}
		return hold_num;
	}

	// メニューのフリック操作チェック(共通部分)
	private int menu_flick_chk(GameLib app, int sel, int max) {
		int ret;
		int rtn = 0;

		// A new flick is read only while no slide is running; during a slide this returns 1 so
		// callers skip other input.
		if (app.menu_pos_spd_x == 0) {
			int seq, x, y, vx, vy;
			ret = drag_ctrl(0, out seq, out x, out y, out vx, out vy, true, KEY_DIR_1, 6);
			// A released or neutral drag clears any partial offset left by the finger.
			if (ret == 0 || ret == KEY_DIR_5) {
				app.menu_pos_add_x = 0;
			} else if (max > 0) {
				// This direction range advances to the next page (speed -1). On the last page it
				// returns 2 instead, and the caller wraps to page 0.
				if (ret >= 10 && ret <= KEY_DIR_SC_DN) {
					if (sel == max) {
						rtn = 2;
					} else {
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = -1;
						rtn = 1;
					}
				} else if (ret >= 2 && ret <= 5) {
					if (sel == 0) {
						rtn = 3;
					} else {
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = 1;
						rtn = 1;
					}
				}
			}
		} else {
			rtn = 1;
		}
		return rtn;
	}

	private int menu_flick_ctrl(GameLib app, ref int sel, int add) {
		int rtn = 0;

		if (app.menu_pos_spd_x != 0) {
			// スピードの計算
			int spd_calc = (960 * app.menu_pos_spd_x - app.menu_pos_add_x);
			// Moves 85% of the remaining distance, at most 100 pixels per frame. Example: starting
			// at 0 with speed -1, the offset moves -100 a frame until about -900. Then -51, then
			// -7 once the remaining distance is -9.
			int spd = (spd_calc * 85) / 100;
			if (spd > 100)
				spd = 100;
			else if (spd < -100)
				spd = -100;
			app.menu_pos_add_x += spd;
			// Within 10 pixels of the target the slide finishes: speed -1 adds `add` to `sel` and
			// speed +1 subtracts it. The offset and speed are cleared, and 1 is returned for that
			// one frame only.
			if ((app.menu_pos_spd_x < 0 && spd_calc > -10) ||
				(app.menu_pos_spd_x > 0 && spd_calc < 10)) {
				sel = sel - (short)(app.menu_pos_spd_x * add);
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 0;
				rtn = 1;
			}
		}
		return rtn;
	}
	private void menu_flick_set(GameLib app, int jump_idx, int idx_start, int disp_max, int loop) {
		// The jump target is a page number scaled to an item index by `disp_max`; the save menu
		// passes 1, so page equals index.
		app.menu_flick_jump_idx = jump_idx * disp_max;

		// Forward targets normally slide with speed -1. `loop` reverses this, so a wrap from last
		// to first keeps the forward motion of the flick. A target equal to `idx_start` takes the
		// backward branch.
		if (app.menu_flick_jump_idx > idx_start) {
			if (loop == 0) {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = -1;
			} else {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 1;
			}
		} else {
			if (loop == 0) {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 1;
			} else {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = -1;
			}
		}
	}

	// メニューのフリック操作初期化
	private void menu_flick_init(GameLib app) {
		app.menu_pos_add_x = 0;
		app.menu_pos_spd_x = 0;
		// -1 in the jump fields means no jump is pending.
		app.menu_flick_jump_idx = -1;
		app.menu_flick_jump_csr = -1;
	}
	// 各メニューの背景
	private void draw_menu_back(GameLib app) {
		// Full-screen background image, then the same animated pattern at the four corners of the
		// 960x640 screen.
		SprReqSub(shared_data.all_img[8], 0, 0, -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0, 100, 100);
		int ani_num;
		ani_num = ping_pong_num_get(app, 100, 30.0f, 1);
		draw_ptn_sub2(app, KEY_DIR_31, 3, 3, 100, 100, 0, 100, ani_num, 0, 0, 0, 0, 0, 0);
		draw_ptn_sub2(app, KEY_DIR_31, 960 - 21, 3, 100, 100, 0, 100, ani_num, 0, 0, 0, 0, 0, 0);
		draw_ptn_sub2(app, KEY_DIR_31, 3, 640 - 20, 100, 100, 0, 100, ani_num, 0, 0, 0, 0, 0, 0);
		draw_ptn_sub2(app, KEY_DIR_31, 960 - 21, 640 - 20, 100, 100, 0, 100, ani_num, 0, 0, 0, 0, 0, 0);
	}
	// タイトル画面で使用するメニューの外枠
	private void title_menu_back(GameLib app) {
		// The frame is skipped only once the title menu has ended and no menu animation is
		// running.
		if (app.menu_act_time != 0 || app.title_menu_end_flg == 0) {
			draw_menu_back(app);
		}
	}

	// ゲーム保存
	private void menu_save_init(GameLib app) {
		app.sftKeyChg = 3;
		// The selection state is saved so the title-return path in `menu_save_ctrl` can restore it
		// exactly.
		app.bk_selNum = app.selNum;
		app.bk_selVec = app.selVec;
		app.bk_selMax = app.selMax;
		app.bk_selXlen = app.selXlen;
		app.bk_selLoopMode = app.selLoopMode;
		app.selSys = 0;

		// The cursor starts on the page stored in `sys_save[4]`, and the flick base index follows
		// it.
		app.menu_csr = app.sys_save[4];
		app.menu_idx_start = app.menu_csr;
		save_item_make(app);

		push_btn_mode_init(app);

		// From in-game the save screen is pushed as a menu. From the title it instead becomes the
		// game phase itself.
		if (app.title_jump == 0) {
			add_menu(menu_save_ctrl, menu_save_draw, menu_save_ret);
			app.sub_cock_draw_cancel_flg = 1;
			app.save_admob_req_flg = 0;
		} else {
			app.sftKeyChg2 = 0;
			app.gamPha = KEY_DIR_11;
		}
		// Clear saves and trial saves force soft-key layout 9, whichever way the screen was
		// entered.
		if (app.clr_save_flg != 0) {
			app.sftKeyChg = 9;
			app.sftKeyChg2 = 0;
		}
		if (app.taiken_save_flg != 0) {
			app.sftKeyChg = 9;
			app.sftKeyChg2 = 0;
		}

		app.genCnt = 0;
		app.genFlg = 0;
		app.selGrp = 1;
		app.genCnt2 = 0;
		app.selEqu = 3;
		app.selEqu = 5;
		// A stored page outside the 5 pages falls back to page 0.
		if (app.menu_csr >= app.selEqu) {
			app.menu_csr = 0;
		}
		menu_flick_init(app);
		page_window_touch_init(app);
		app.sys_menu_pha = KEY_DIR_11;
	}
	private void menu_save_ctrl(GameLib app) {
		int ret;
		int flick_set_flg = 0;
		long nowTime1, nowTime2;
		int goback_flg = 0;

		// Shop or gacha states set a fixed bit in `cptDrw` every frame the save screen runs.
		if (app.kakin_shop_flg == 2 || app.kakin_shop_flg == 3 || app.kakin_gatya_flg > 0) {
			app.cptDrw |= 0x04000000;
		}

		// Input is handled only while no menu animation plays and the title menu is still open.
		if (app.menu_act_time == 0 && app.title_menu_end_flg == 0) {
			switch (app.sys_menu_pha) {
				case KEY_DIR_11:
					// While the shop's notice dialog is open, page browsing is frozen.
					if (app.ShopSaveDialogFlag) {
						break;
					}

					// A flick takes priority. Only without one is a tap on the page indicator
					// read, which returns a 1-based page.
					ret = menu_flick_chk(app, app.menu_csr, app.selEqu - 1);
					if (ret == 0) {
						ret = page_window_touch_ctrl(app, 480, 424, KEY_DIR_8, KEY_DIR_22, app.selEqu, app.menu_csr);
						if (ret > 0) {
							// Tapping the page already shown just resets the indicator's touch
							// state instead of starting a slide.
							if (ret - 1 != app.menu_idx_start) {
								snd_req_sub(app, KEY_DIR_10, 1);
								menu_flick_set(app, ret - 1, app.menu_idx_start, 1, 0);
							} else {
								page_window_touch_init(app);
							}
						}
					} else if (ret == 2) {
						menu_flick_set(app, 0, app.menu_idx_start, 1, 1);
					} else if (ret == 3) {
						menu_flick_set(app, app.selEqu - 1, app.menu_idx_start, 1, 1);
					}
					// A slot can be picked only with no quit dialog open, and only when the save
					// menu group is active or the screen came from the title.
					if (app.genCnt == 0 && (app.selGrp != 0 || app.title_jump != 0)) {
						app.menu_sel = menu_proc(app, app.menu_one_page_data, app.selEqu, app.selEqu, -1, -1, 95, 0, -1, app.cur_col, -1, USER_KEY_BUTTON_MAX, 3);
					} else {
						app.menu_sel = -1;
					}
					// When a slide ends, a pending jump snaps the cursor to its target. Otherwise
					// the flick base simply follows the moved cursor.
					ret = menu_flick_ctrl(app, ref app.menu_csr, 1);
					if (ret != 0) {
						if (app.menu_flick_jump_idx >= 0) {
							app.menu_csr = app.menu_idx_start = app.menu_flick_jump_idx;
							app.menu_flick_jump_idx = -1;
						} else {
							app.menu_idx_start = app.menu_csr;
						}
					}

					if (app.selGrp != 0 || app.title_jump != 0 || app.clr_save_flg != 0 || app.taiken_save_flg != 0 || app.genCnt != 0) {
						if (isKakinShop(app)) {
							// In the shop, one key sends the focus back to the slot pages and
							// another opens the notice dialog directly.
							if ((app.joyTrg & _KEY_DIR_4) != 0) {
								app.ShopSaveSelPos = 0;
							}
							if ((app.joyTrg & _KEY_DIR_9) != 0) {
								snd_req_sub(app, KEY_DIR_10, 1);
								app.ShopSaveDialogFlag = true;
							}
						}
						// A chosen slot opens the yes/no confirm with "no" (0) preselected, unless
						// the masked keys are also pressed. In the shop, focus on the extra button
						// (1) opens the notice dialog instead.
						if (app.menu_sel != -1 && (app.joyTrg & 768) == 0 && app.genCnt == 0) {
							if (isKakinShop(app) && app.ShopSaveSelPos == 1) {
								app.ShopSaveDialogFlag = true;
								break;
							}
							app.selAsk = 0;
							sel_ctrl_init(app, 1, app.selAsk, 2);
							app.sys_menu_pha = KEY_DIR_12;
							app.sftKeyChg = 3;
							app.sftKeyChg2 = 0;
							app.joy_wait = 3;
						} else if (app.genCnt != 0) {
							if ((app.joyCnt & 1225) == 0) {
								if ((app.joyOldOffTrg & 6291456) != 0) {
									int old_sel = get_sc_key_idx(app.joyOldOffTrg & 6291456) - 7;
									if (app.genFlg != old_sel) {
										app.genFlg = (sbyte)old_sel;
										if (touch_mode == 0) {
											snd_req_sub(app, KEY_DIR_9, 1);
										} else {
											goback_flg = 1;
										}
									} else {
										goback_flg = 1;
									}
								}
							}
							if ((app.joyOldOffTrg & 1280) != 0 || goback_flg != 0) {
								if ((app.joyOldOffTrg & _KEY_DIR_SELECT) != 0 || goback_flg != 0) {
									snd_req_sub(app, KEY_DIR_10, 1);
									if (app.ShopSaveDialogFlag) {
										app.ShopSaveDialogFlag = false;
										break;
									} else if (app.genCnt == 1 && app.genFlg == 0) {
										app.gamPha = 122;
									} else {
										if (app.clr_save_flg == 0) {
											app.sftKeyChg = 3;
										} else {
											app.sftKeyChg = 9;
											app.sftKeyChg2 = 0;
										}
										if (app.taiken_save_flg != 0) {
											app.sftKeyChg = 9;
											app.sftKeyChg2 = 0;
										}
										if (--app.genCnt < 0) {
											app.genCnt = 0;
										}
									}
								} else {
									snd_req_sub(app, KEY_DIR_10, 1);
									if (app.clr_save_flg == 0) {
										app.sftKeyChg = 3;
									} else {
										app.sftKeyChg = 9;
										app.sftKeyChg2 = 0;
									}
									if (app.taiken_save_flg != 0) {
										app.sftKeyChg = 9;
										app.sftKeyChg2 = 0;
									}
									if (--app.genCnt < 0) {
										app.genCnt = 0;
									}
								}
							} else if ((app.joyCnt & 192) != 0) {
								// Left/right toggles the highlight between the two options.
								if (app.genCnt <= 2) {
									app.genFlg = (sbyte)((app.genFlg + 1) & 1);
									snd_req_sub(app, KEY_DIR_9, 1);
								}
							}
							// Returning here means the key release that closed or changed the
							// dialog cannot also trigger the title-return check at the end.
							if (app.genCnt != 1) {
								return;
							}
						} else if (isKakinShop(app) && (app.joyCnt & 9) != 0) {
							app.ShopSaveSelPos = (sbyte)((app.ShopSaveSelPos + 1) % 2);
							snd_req_sub(app, KEY_DIR_9, 1);
						}
					}
				break;

			case KEY_DIR_12:
				// One timestamp is read so both save writes below carry the same game time.
				nowTime1 = nowTime2 = now_get_game_time(app);
				// A tap on a yes/no option works like the quit dialog. A new option highlights in
				// key mode or confirms in touch mode, and the same option confirms.
				if ((app.joyOldOffTrg & 6291456) != 0) {
					int old_sel = get_sc_key_idx(app.joyOldOffTrg & 6291456) - 7;
					if (app.selAsk != old_sel) {
						app.selAsk = old_sel;
						sel_ctrl_init(app, 1, app.selAsk, 2);
						if (touch_mode == 0) {
							snd_req_sub(app, KEY_DIR_9, 1);
						} else {
							goback_flg = 1;
						}
					} else {
						goback_flg = 1;
					}
				} else {
					app.selAsk = sel_ctrl(app);
				}
				// This soft key backs out to browsing without saving.
				if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0) {
					snd_req_sub(app, KEY_DIR_10, 1);
					app.sys_menu_pha = KEY_DIR_11;
					flick_set_flg = 1;
					if (app.clr_save_flg != 0) {
						app.sftKeyChg = 9;
					}
					app.sftKeyChg2 = 0;
				} else if ((app.joyOldOffTrg & _KEY_DIR_SELECT) != 0 || goback_flg != 0) {
					app.sys_menu_pha = KEY_DIR_11;
					flick_set_flg = 1;
					app.joy_wait = 3;
					snd_req_sub(app, KEY_DIR_10, 1);
					if (app.clr_save_flg != 0 || app.taiken_save_flg != 0) {
						app.sftKeyChg = 9;
					}
					if (app.selAsk == 1) {
						// For a save reached from the shop or review jump outside the shop, three
						// script variables are overridden before writing. The values kept in
						// `keep_msg_game` are put back right after the save.
						if ((app.kakin_jump_flg != 0 || app.review_flg != 0) && app.kakin_shop_flg == 0) {
							{
								app.scr_hensu[258] = 1;
								app.scr_hensu[437] = 0;
								app.scr_hensu[438] = 0;
							}
						}
						if (isKakinShop(app)) {
							// Menu pages 0-2 map to save slots 0-2, and later pages skip slot 3.
							// Example: page 3 writes slot 4.
							if (app.menu_sel < 3) {
								indexAutoSaveKakinShop = app.menu_sel;
							} else {
								indexAutoSaveKakinShop = app.menu_sel + 1;
							}
							app.sys_menu_pha = KEY_DIR_13;
						}
						app.startGameTime = currentTimeMillis();
						if (app.menu_sel < 3) {
							ret = game_save(app, nowTime1, app.menu_sel);
						} else {
							ret = game_save(app, nowTime1, app.menu_sel + 1);
						}
						// Slot 3 is written on every save in addition to the chosen slot. The page
						// data is then rebuilt so the pages show the new contents.
						game_save(app, nowTime1, 3);
						save_item_make(app);
						// A positive result moves to the completion message and sends analytics;
						// anything else moves to the failure message.
						if (ret > 0) {
							app.sys_menu_pha = KEY_DIR_13;
							analytics_item_send(app);
						} else {
							app.sys_menu_pha = KEY_DIR_14;
						}
						// The menu's return action stays blocked until the result message is
						// dismissed, where it is cleared again.
						menu_ret_cancel_flg = 1;
						if (app.kakin_jump_flg != 0 || app.review_flg != 0) {
							if (app.kakin_shop_flg == 0) {
								{
									app.scr_hensu[437] = app.keep_msg_game[0];
									app.scr_hensu[438] = app.keep_msg_game[1];
									app.scr_hensu[258] = app.keep_msg_game[2];
								}
							} else {
								app.kakin_shop_flg = 3;
							}
						}
					}
				}
				break;
			case KEY_DIR_14:
				// On the failure message, any key in the mask returns to browsing with the quit
				// dialog closed. A shop-jump save sets the shop flag to 2.
				if ((app.joyOldOffTrg & 17664) != 0) {
					if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
						snd_req_sub(app, KEY_DIR_10, 1);
					} else {
						snd_req_sub(app, KEY_DIR_10, 1);
					}
					if (app.clr_save_flg == 0) {
						app.sftKeyChg = 3;
					} else {
						app.sftKeyChg = 9;
					}
					if (app.taiken_save_flg != 0) {
						app.sftKeyChg = 9;
					}
					app.genCnt = 0;
					app.sftKeyChg2 = 0;
					app.sys_menu_pha = KEY_DIR_11;
					app.joy_wait = 3;
					menu_ret_cancel_flg = 0;
					flick_set_flg = 1;
					if (app.kakin_jump_flg != 0 || app.review_flg != 0) {
						if (app.kakin_shop_flg != 0) {
							app.kakin_shop_flg = 2;
						}
					}
				}
				break;
			// The completion message, and any phase not handled above, end the same way as the
			// failure message when the masked keys are released.
			default:
				if ((app.joyOldOffTrg & 1280) != 0 || (app.joyOldOffTrg & _KEY_DIR_0) != 0) {
					if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
						snd_req_sub(app, KEY_DIR_10, 1);
					} else {
						snd_req_sub(app, KEY_DIR_10, 1);
					}
					if (app.clr_save_flg == 0) {
						app.sftKeyChg = 3;
					} else {
						app.sftKeyChg = 9;
					}
					if (app.taiken_save_flg != 0) {
						app.sftKeyChg = 9;
					}
					app.genCnt = 0;
					app.sftKeyChg2 = 0;
					app.sys_menu_pha = KEY_DIR_11;
					app.joy_wait = 3;
					menu_ret_cancel_flg = 0;
					flick_set_flg = 1;
					// A save reached from the shop or review leaves this screen at once through
					// `menu_save_ret`. It then resumes the shop (flag 1), opens the review, or
					// starts shop phase 2 once if `isKoukokuClear` was set.
					if (app.kakin_jump_flg != 0 || app.review_flg != 0) {
						menu_save_ret(app);
						app.selSys = 0;
						app.selGrp = 0;
						app.kakin_jump_flg = 0;
						if (app.kakin_shop_flg == 0) {
							app.mnuFlg = 0;
							app.cptDrw &= ~32;
							app.scr_hensu[258] = 0;
						} else {
							app.kakin_shop_flg = 1;
						}
						app.sftKeyChg = 3;
						app.sftKeyChg2 = 0;
						if (app.review_flg != 0) {
							review_jump_set(app);
						} else if (isKoukokuClear) {
							isKoukokuClear = false;
							changePhaseKakinShop(app, 2);
						}
						kakin_sel_ctrl_init(app, app.selGrp);
					} else if (app.kakin_gatya_flg > 0) {
						// From gacha, `selOpt` is 1 only for the duration of `menu_save_ret`.
						app.selOpt = 1;
						menu_save_ret(app);
						app.selOpt = 0;
						app.sftKeyChg = 3;
						app.sftKeyChg2 = 0;
					}
				}
				break;
			}
		}
		// On the title path, releasing this soft key while browsing leaves the screen.
		// `flick_set_flg` stops it firing on the frame a dialog was closed.
		if (app.title_jump != 0 &&
			app.menu_act_time == 0 &&
			flick_set_flg == 0 &&
			app.sys_menu_pha == KEY_DIR_11 &&
			app.genCnt == 0 && (app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0) {
			snd_req_sub(app, KEY_DIR_10, 1);
			// A normal save restores the selection state, game phase and BGM backed up in
			// `menu_save_init`. Clear and trial saves instead open the quit dialog with option 1
			// highlighted.
			if (app.clr_save_flg == 0 && app.taiken_save_flg == 0) {
				app.selNum = app.bk_selNum;
				app.selVec = app.bk_selVec;
				app.selMax = app.bk_selMax;
				app.selXlen = app.bk_selXlen;
				app.selLoopMode = app.bk_selLoopMode;
				app.gamPha = app.bk_gamPha;
				bgm_req(app, app.bk_bgm);
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
				if (app.title_jump != 0) {
					app.sftKeyChg2 = KEY_DIR_6;
					app.sync_time = KEY_DIR_ALL;
					app.mnuFlg &= ~48;
					app.map_rewrite_flg = 1;
					app.scr_hensu[258] = 0;
				}
				sel_ctrl_sub_init(app, 2, app.selSys, 6, 2, 1);
				app.title_jump = 0;
			} else {
				app.genCnt = 1;
				app.genFlg = 1;
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
			}
		}
	}
	private void menu_save_draw(GameLib app) {
		String[] str = new String[2];
		string[] no_tbl3 = {GTEXT.TEXT.no5157, GTEXT.TEXT.no5158};
		int[] graph_no = { 0x2000200, SYS_KEY_BUTTON_OFF, 0x100200, SYS_KEY_BUTTON_OFF };
		int[] color = { 0xffff00, 0xffffff };
		int i, x, y, btn_x, btn_y;
		int p, screen_x, screen_y, nop;
		int nop_max = 1;
		int wk, wk_x, wk_width, wk_height, flg, calc_time;

		window_draw(app, KEY_DIR_ANA_ALL, 74, 860, 440, KEY_DIR_2, 0, 100, 100);
		window_draw(app, 190, KEY_DIR_22, 580, KEY_SENSOR_INIT, 8, 0, 100, 100);

		x = KEY_DIR_ANA_ALL;
		y = 74;
		btn_x = x + KEY_DIR_4;
		btn_y = y + 440 - 63;

		// Draws a fixed pattern at the bottom-left button position; the scale argument is computed
		// from constants.
		draw_ptn_sub(app, 276, btn_x, btn_y, (0x1b775c * 100 + 0xe666) / 0xffff, 100, 0);

		p = app.menu_csr;

		// The shop and clear saves omit the two bottom buttons. Elsewhere, `sys_save[KEY_DIR_17]`
		// with `genCnt2` set switches both to their highlighted graphics and colours.
		if (isKakinShop(app) || app.clr_save_flg != 0) {

		} else {
			for (i = 0; i < 2; i++) {
				if (app.sys_save[KEY_DIR_17] != 0 && app.genCnt2 != 0) {
					__setColor(app, color[i]);
					window_draw(app, btn_x + 230 + i * (180+4), btn_y + 6, 180, KEY_DIR_ANA_ALL, graph_no[i + 2], 0, 100, 100);
				} else {
					__setColor(app, 0xffffff);
					window_draw(app, btn_x + 230 + i * (180+4), btn_y + 6, 180, KEY_DIR_ANA_ALL, graph_no[i], 0, 100, 100);
				}
				drawString_sub(app, no_tbl3[i], btn_x + 230 + i * (180+4) + 90, btn_y + 6 + 14, 1);
			}
		}
		// Only the second bottom button gets a touch area, and only while browsing with no quit
		// dialog outside the shop.
		if (((app.gamPha == KEY_DIR_11 || app.gamPha == KEY_DIR_SC_DN) && app.sys_menu_pha == KEY_DIR_11) || app.gamPha == KEY_DIR_2) {
			if (app.genCnt == 0 && isKakinShop(app) == false) {
				sys_key_req(KEY_DIR_10, btn_x + 230 + (180+4), btn_y + 6, 180, KEY_DIR_ANA_ALL, 1, 2);
			}
		}

		// During a jump the page indicator already shows the target page.
		if (app.menu_flick_jump_idx >= 0) {
			page_window_draw(app, 480, 424, KEY_DIR_8, KEY_DIR_22, app.selEqu, app.menu_flick_jump_idx, 0, 960, 0);
		} else {
			page_window_draw(app, 480, 424, KEY_DIR_8, KEY_DIR_22, app.selEqu, p, app.menu_pos_add_x, 960, 0);
		}

		drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);

		// While a slide is under way, drawing is clipped to the window area and shifted to its
		// origin. Two pages are then drawn instead of one.
		if (app.menu_pos_add_x != 0) {
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer], (float)(x + KEY_DIR_4 + screen_ofx), (float)(y - screen_ofy), 824f, 440f, 412f, 220f);
			clip_enable_flg = false;
			x = x - (x + KEY_DIR_4 + screen_ofx);
			y = y - (y + screen_ofy);

			nop_max = 2;
		}
		// The first pass draws the current page at the slide offset. The second draws its
		// neighbour one screen away: a positive offset puts page p-1 at -960, otherwise page p+1
		// at +960. A pending jump draws the jump target instead.
		for (nop = 0; nop < nop_max; nop++) {
			screen_x = x + app.menu_pos_add_x;
			if (nop > 0 && app.menu_pos_add_x > 0) {
				flg = -1;
			} else {
				flg = 1;
			}
			if (app.menu_flick_jump_idx >= 0 && nop > 0) {
				p = app.menu_flick_jump_idx;
			} else {
				p += nop * flg;
			}
			screen_x += 960 * (nop * flg);
			screen_y = y;

			save_item_draw(app, p, screen_x, screen_y, p);
		}
		// The full-layer transform is restored so later drawing is no longer clipped.
		if (app.menu_pos_add_x != 0) {
			req_flush(1);
			g2d_req_init(layer_zoom[cam_layer]);
		}
		menu_allow_draw(app, 10, 893, 234);

		{
			if (isKakinShop(app)) {

				__setColor(app, 0xffffff);
				int graph = SYS_KEY_BUTTON_OFF;
				// The shop's single button is highlighted only when focus is on it
				// (`ShopSaveSelPos` 1) and the same `sys_save` flag is set.
				if (app.sys_save[KEY_DIR_17] != 0 && app.genCnt2 == 0) {
					if (app.ShopSaveSelPos == 1) {
						graph |= 0x100000;
						__setColor(app, 0xffff00);
					}
				}
				wk = draw_win_cur_area(app, 390, btn_y + 6, 180, KEY_DIR_ANA_ALL, graph, 100, 100, KEY_DIR_9);
				drawString_sub(app, GTEXT.TEXT.no5159, 480 + wk, btn_y + 6 + 14 + wk, 1);

				__setColor(app, 0xffffff);
				if (app.ShopSaveDialogFlag) {
					back_mesh_draw(app);
					window_draw(app, USER_KEY_BUTTON_MAX, 115, 805, 410, KEY_DIR_18, 0, 100, 100);
					wk_x = 65535;
					wk_height = font_size + 2;
					// Each notice entry is spaced by three line heights plus 10 pixels.
					wk_width = (wk_height * 3) + 10;
					calc_time = get_put_flg(1, 0, 0, 0);
					_code_drawString(app, kakinShopMessageTable[0], 0, 65535, 480, 173 + wk_width * 0, calc_time, 65535, wk_height, wk_x);
					_code_drawString(app, kakinShopMessageTable[1], 0, 65535, 480, 173 + wk_width, calc_time, 65535, wk_height, wk_x);
					_code_drawString(app, kakinShopMessageTable[2], 0, 65535, 480, 173 + wk_width * 2, calc_time, 65535, wk_height, wk_x);
					// While the notice dialog is shown, a touch area covers the whole screen.
					sys_key_req(KEY_DIR_7, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
				}
			}
		}

		// Each case draws the overlay for the phase `menu_save_ctrl` is in.
		switch (app.sys_menu_pha) {

		case KEY_DIR_11:
			if (app.genCnt != 0) {
				if (app.genCnt == 1) {
					str[0] = GTEXT.TEXT.no5160;
					str[1] = GTEXT.TEXT.no5161;
					back_mesh_draw(app);
					// The quit dialog's highlight is passed as `(genFlg + 1) & 1`, the reverse of
					// `genFlg`.
					sel_window_draw(app, 5, 220, str, ask_str, 2, (app.genFlg + 1) & 1, KEY_DIR_8, 1, 0xffffff);
				}
			}
			break;
		case KEY_DIR_12:
			// The shop uses answer set 65 and other saves set 6. The question also differs for a
			// slot that already holds data (`sav_tmp_dat[menu_sel][0]` non-zero) versus an empty
			// one. The slot is shown 1-based.
			int textVal = 6;
			if (isKakinShop(app)) {
				textVal = 65;
				str[0] = String.Format(GTEXT.TEXT.no5162, get_str_large_num(app, app.menu_sel + 1, 1));
			} else if (app.sav_tmp_dat[app.menu_sel][0] != 0) {
				str[0] = String.Format(GTEXT.TEXT.no5163, get_str_large_num(app, app.menu_sel + 1, 1));
			} else {
				str[0] = String.Format(GTEXT.TEXT.no5164, get_str_large_num(app, app.menu_sel + 1, 1));
			}
			str[1] = GTEXT.TEXT.no5165;
			back_mesh_draw(app);
			sel_window_draw(app, 5, 220, str, menu_sel_ans_str_tbl[textVal], 2, app.selAsk, KEY_DIR_7, 0, 0xffffff);

			if (app.kakin_gatya_flg != 0) {
				__setColor(app, 0xffff00);
				drawString_sub(app, GTEXT.TEXT.no5166, 480, 266, 9);
			}
			break;
		case KEY_DIR_14:
			back_mesh_draw(app);
			window_draw(app, 0, 220, 960, 200 + 16, KEY_DIR_18, 0, 100, 100);
			__setColor(app, 0xffffff);
			str[0] = String.Format(GTEXT.TEXT.no5167, get_str_large_num(app, app.menu_sel + 1, 1));
			drawString_sub(app, str[0], 480, 275 + 30, 1);
			drawString_sub(app, GTEXT.TEXT.no5168, 480, 305 + 30, 1);
			if (app.dialogFlg == 0) {
				// The waiting cursor steps through 5 pattern frames, one every 4 ticks, and is
				// shown with a full-screen touch area only when no system dialog is open.
				draw_ptn(app, 217, 902, 316 + (app.sysTim / 4 % 5));
				sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
			}
			break;
		default:
			back_mesh_draw(app);
			window_draw(app, 0, 220, 960, 200 + 16, KEY_DIR_18, 0, 100, 100);
			__setColor(app, 0xffffff);

			// The completion text differs for the shop, normal saves and gacha saves. Gacha adds
			// two warning lines, so its first line moves up by 30.
			if (isKakinShop(app)) {
				str[0] = String.Format(GTEXT.TEXT.no5169, get_str_large_num(app, app.menu_sel + 1, 1));
				drawString_sub(app, str[0], 480, 275 + 45, 1);
			} else if (app.kakin_gatya_flg == 0) {
				str[0] = String.Format(GTEXT.TEXT.no5170, get_str_large_num(app, app.menu_sel + 1, 1));
				drawString_sub(app, str[0], 480, 275 + 45, 1);
			} else {
				str[0] = String.Format(GTEXT.TEXT.no5171, get_str_large_num(app, app.menu_sel + 1, 1));
				drawString_sub(app, str[0], 480, 275 + 15, 1);
				__setColor(app, 0xff7676);
				drawString_sub(app, GTEXT.TEXT.no5172, 480, 320, 9);
				drawString_sub(app, GTEXT.TEXT.no5173, 480, 350, 9);
			}
			// The cursor and touch area also wait for `save_admob_req_wait` to reach 0.
			if (app.save_admob_req_wait == 0 && app.dialogFlg == 0) {
				draw_ptn(app, 217, 902, 316 + (app.sysTim / 4 % 5));
				sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
			}
			break;
		}
	}
}
