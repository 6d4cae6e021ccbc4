/*
 * Runs a three-tab list screen and a single-item detail popup, both built from window, string and
 * pattern draw calls on the shared `GameLib` state. `menu_memo_init` registers `menu_memo_ctrl`,
 * `menu_memo_draw` and `menu_memo_ret` with `add_menu`. Each frame the control step either moves
 * the cursor on the tab row (`selOptSta` 0) or hands over to `menu_quest_ctrl` for the list.
 * `menu_quest_init` rebuilds the list for the tab in `selSys` through `set_quest_list`. Progress
 * per entry lives in `scr_flg[400 + item]`, where 0 hides the body, 2 is counted by
 * `quest_clear_num`, and 3 is written once a reward is claimed. `genCnt` is shared: it is a flag-1
 * count in the list code and a seconds digit in `yousei_list_draw`.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	int icade_btn_on_cnt;
	/// <summary>
	/// Three text lines per entry, read at `w0*3+n`, so 30*3 slots line up with the 30 names in
	/// `otomon_name`.
	/// </summary>
	string[] otomon_memo = names("otomon_memo", 30 * 3);
	string[] otomon_name = names("otomon_name", 30);
	/// <summary>
	/// Draws the detail popup for the selected item. The item number comes from the held-item list,
	/// or from `nowSoubiIdx` when the list holds the 9999 marker. Both name tables are indexed by
	/// `item_num - 260`, so the item must lie in 260..289. For example, item 288 reads
	/// `otomon_name[28]` and memo slots 84 to 86.
	/// </summary>
	private void yousei_list_draw(GameLib app)
	{
		int cnt, n, w0;
		int wid2;
		int j;
		
		int item_num;
		
		item_num = app.have_item_list[app.itemIdx];
		if (item_num == 9999) {
			item_num = app.nowSoubiIdx;
		}
		
		back_mesh_draw(app);
		
		j = 0;
		// For items 288 and 289 every window is moved 220 pixels left, which leaves room for the
		// portrait drawn further down.
		if (item_num == 289 || item_num == 288) {
			//ウィンドウをずらす
			j = 220;
		}
		
		window_draw(app, 250 - j, 60, 460, 480, KEY_DIR_2, 0, 100, 100);
		
		window_draw(app, 250 - j + KEY_DIR_6, 332, 420, 200, KEY_DIR_18, 0, 100, 100);
		
		window_draw(app, 250 - j + KEY_DIR_6 + 88, 350, 240, KEY_DIR_10, SYS_KEY_BUTTON_ON, 0, 100, 100);
		
		window_draw(app, 250 - j + KEY_DIR_6 + 140, 382, 140, KEY_DIR_12, SYS_KEY_BUTTON_ON, 0, 100, 100);
		
		window_draw(app, 250 - j + KEY_DIR_6 + KEY_DIR_16, 424, 360, 96, SYS_KEY_BUTTON_ON, 0, 100, 100);
		
		w0 = item_num - 260;
		__setColor(app, 0xFFFFFF);
		drawString_sub(app, otomon_name[w0], 480 - j, 352, 1);
		for(n=0;n<3;n++) {
			drawString_sub(app, otomon_memo[w0*3+n], 480 - j, 434+n*KEY_DIR_14, 1);
		}
		
		// `cnt` carries the style bits for the button drawn by `draw_win_cur_area`. When
		// `sys_save[KEY_DIR_17]` is set, bit 1048576 is added and the draw color switches to
		// yellow.
		cnt = SYS_KEY_BUTTON_OFF;
		if (app.sys_save[KEY_DIR_17] != 0) {
			cnt |= 1048576;
			__setColor(app, 0xFFFF00);
		}
		
		if (item_num == 289 || item_num == 288) {
			// Item 288 uses portrait entry 9 of `stat_bup_start_tbl` and item 289 uses entry 10.
			n = 9;
			if (item_num == 289) {
				n = 10;
			}
			
			DateTime dt_now = DateTime.Now;
			// `genCnt` holds the seconds digit at which the frame in `genFlg` steps forward (0..3,
			// then back to 0). After each step the digit is set one lower, wrapping 0 to 9. If the
			// clock reads 37 s and `genCnt` is 7, the frame advances and `genCnt` becomes 6, so
			// the next step comes at 46 s, nine seconds later.
			if (dt_now.Second % 10 == app.genCnt) {
				app.genFlg++;
				if (app.genFlg>3) {
					app.genFlg = 0;
				}
				
				app.genCnt = System.DateTime.Now.Second%10 - 1;
				if (app.genCnt < 0) {
					app.genCnt += 10;
				}
			}
			
			// Centres the portrait on x 674 and puts its bottom edge at y 640, using that
			// pattern's width and height.
			menu_bup_draw(app, 674 - get_ptn_width(app, stat_bup_start_tbl[n]+KEY_DIR_ANA_ALL4)/2, 640 - get_ptn_height(app, stat_bup_start_tbl[n]+KEY_DIR_ANA_ALL4), n, app.genFlg, 0, 100);
		}
		
		// The returned offset is added to both coordinates of the label, so the text moves
		// together with the button graphic.
		wid2 = draw_win_cur_area(app, 350, 553, 260, KEY_DIR_ANA_ALL, cnt, 0, 100, KEY_DIR_20);
		drawString_sub(app, GTEXT.TEXT.no5395, 480+wid2, 567+wid2, 1);
		
		draw_star_ptn(app, 480 - j, 383, item_dat_tbl[item_num][1]+1, 0, 1, 100);
		
		// The 3D pass draws only object slot `KEY_DIR_1`, when it exists. The camera size grows
		// with `screen_ofy`; for example, 40 gives 3.4.
		draw3d_start(0, 0, 960, 640, true);
		draw3d_camera2(_cam, _rot, app._up, field_of_view);
		
		gcam.GetComponent<Camera> ().orthographicSize = 3.0f + screen_ofy/100.0f;
		
		if (GSYS.cobj_data_obj[KEY_DIR_1] != null) {
			g3d_req(GSYS.cobj_data_obj[KEY_DIR_1], -1);
		}
		
		draw3d_end();
	}
	
	/// <summary>
	/// Closes the detail popup. It deletes object slot `KEY_DIR_1`, requests a resource unload,
	/// kills the menus and re-activates object slots 4 and 0 when they exist. It also deletes image
	/// `KEY_DIR_ANA_ALL3` and clears both load flags. When `customize_jump_flg` is set, the cursor
	/// is forced to option 1.
	/// </summary>
	private void yousei_list_ret(GameLib app) {
		
		//1番目へ移動して削除
		deleteGameObjectRec (KEY_DIR_1);
		
		keep_read_tex_name_reset();
		GSYS.res_unload_req_flg = 1;
		
		//メニュー全部を消します
		kill_menu();
		
		//再表示チェック
		if (GSYS.cobj_data_obj[4] != null) {
			GSYS.cobj_data_obj[4].SetActive(true);
		}
		if (GSYS.cobj_data_obj[0] != null) {
			GSYS.cobj_data_obj[0].SetActive(true);
		}
		
		if (app.customize_jump_flg) {
			//カスタマイズ画面なら強制カーソル移動
			app.selOpt = 1;
		}
		
		//画像削除
		image_delete(app, KEY_DIR_ANA_ALL3);

		app.rupinasLoadFlg = false;
		app.nehuthisuLoadFlg = false;
	}
	
	//----------------------------------------
	
	private void menu_memo_init(GameLib app) {
		app.sftKeyChg = 3;
		
		app.selSys = 0;
		
		app.selOpt = 0;
		app.selOptSta = 1;
		if (icade_btn_on_cnt > 0) {
			app.selOptSta = 0;
		}
		
		app.selPos = 0;
		
		app.menu_memo_jump = false;
		
		sel_ctrl_init(app, 1, app.selOpt, 3);
		
		menu_quest_init(app);
		app.sub_cock_draw_cancel_flg = 1;
		
		add_menu(menu_memo_ctrl, menu_memo_draw, menu_memo_ret);
	}
	
	private void menu_memo_ctrl(GameLib app)
	{
		// This trigger saves the cursor, list start, `genFlg` and `genCnt` into the keep fields,
		// then sets `itemIdxKeepFlag` and `menu_memo_jump` before calling `rireki_init`. The next
		// call without the trigger writes those values back and clears both flags.
		if ((app.joyOldOffTrg & _KEY_DIR_4) != 0
		|| IsButtonDownSoftKey(106, true)
		) {
			snd_req_sub(app, KEY_DIR_10, 1);
			
			//現在の状態を保存
			app.itemIdxKeep3 = app.itemIdx;
			app.selOptKeep = app.selOpt;
			app.itemIdxStaKeep3 = app.itemIdxSta;
			app.genFlgKeep = app.genFlg;
			app.genCntKeep = app.genCnt;
			app.itemIdxKeepFlag = true;
			
			app.menu_memo_jump = true;
			
			rireki_init(app);
			
			//フリック移動禁止
			app.not_flip_cnt = 2;
		} else {
			
			if (app.itemIdxKeepFlag) {
				//元に戻す
				app.itemIdx = app.itemIdxKeep3;
				app.selOpt = app.selOptKeep;
				app.itemIdxSta = app.itemIdxStaKeep3;
				app.genFlg = app.genFlgKeep;
				app.genCnt = app.genCntKeep;
				
				app.itemIdxKeepFlag = false;
				
				app.menu_memo_jump = false;
								
				app.not_key_zero_cnt_time = 0;
				
				shared_data.sys_window_flg &= ~32;
			}
			
			// Leaves early while `menu_memo_jump` is still set and there is no restore pending.
			if (app.menu_memo_jump) {
				return;
			}
			
			int chg;
			int n;
			int n_keep = app.selOpt;
			
			chg = 0;
			
			// Direct tab selection is read from `joyTrg & 229376`, and only when no bit of `joyCnt
			// & 1225` is held. A change of tab plays the sound, moves `selOpt` and puts focus into
			// the list (`selOptSta` 1).
			if ((app.joyCnt & 1225) == 0
			&& (app.joyTrg & 229376) != 0
			) {
				//複数フリック禁止
				
				n = get_sc_key_idx(app.joyTrg & 229376) - 1;
				if (n != app.selOpt) {
					snd_req_sub(app, KEY_DIR_10, 1);
					
					app.selOpt = n;
					sel_ctrl_sub_init(app, 1, app.selOpt, 3, 1, 1);
					
					chg = 1;
					app.selOptSta = 1;
				}
			}
			
			// On the tab row, a held `joyCnt & 9` moves focus into the list: bit 1 lands on
			// `selPos` 2 and otherwise on 1. Without that input, `sel_ctrl` moves the tab cursor,
			// unless a tab was just picked directly.
			if (app.selOptSta == 0 || chg != 0) {
				if ((app.joyCnt & 9) != 0) {
					//横移動に移った
					app.selOptSta = 1;
					if ((app.joyCnt & 1) != 0) {
						app.selPos = 2;
					} else {
						app.selPos = 1;
					}
				} else {
					if (chg == 0) {
						app.selOpt = sel_ctrl(app);
					}
				}
				
				// Every entry of `init_tbl` is `menu_quest_init`, which reads `selSys` to pick the
				// tab, so `selSys` has to be set first and must lie in 0..2.
				if (n_keep != app.selOpt) {
					//カーソル移動
					app.selSys = app.selOpt;
					gameSystem.Delegate[] init_tbl = { this.menu_quest_init, this.menu_quest_init, this.menu_quest_init };

					app.sub_cock_draw_cancel_flg = 1;

					init_tbl[app.selSys](app);
				}
				
				if (app.selOptSta != 0) {
					//上下移動
					if ((app.have_item_list_max <= 1 && app.selOpt == 0)
					|| (app.have_item_list_max < 1 && app.selOpt == 1)
					|| (app.have_item_list_max < 1 && app.selOpt == 2)
					) {
						//これ以上移動できない
						app.selOptSta = 0;
					} else {
						if (chg == 0) {
							snd_req_sub(app, KEY_DIR_9, 1);
						}
					}
					
					// On tabs 1 and 2, `selPos` 2 is pulled back to 1 when the entry passes
					// `SubQuestClearCheck` and its reward is not yet claimed (flag not 3).
					if (app.show_quest != 0) {
						//ミッションならば
						if (app.selPos == 2
						&& SubQuestClearCheck(app, app.have_item_list[app.itemIdx] - 100)
						&& app.scr_flg[400+app.have_item_list[app.itemIdx]] != 3
						) {
							app.selPos--;
						}
					}
				}
			} else {
				menu_quest_ctrl(app);
			}
		}
	}
	
	/// <summary>
	/// Draws the tab screen. While `menu_memo_jump` is set, it draws with the saved cursor, list
	/// start and `genCnt`, then puts the live values back at the end so the control state is left
	/// unchanged.
	/// </summary>
	private void menu_memo_draw(GameLib app)
	{
		int w, wid, hei;
		int x, y, x2, y2, cnt, n;
		
		int itemIdx_keep;
		int genCnt_keep;
		int itemIdxSta_keep;
		
		itemIdx_keep = app.itemIdx;
		genCnt_keep = app.genCnt;
		itemIdxSta_keep = app.itemIdxSta;
		
		string[] str_tbl = { GTEXT.TEXT.no5396, GTEXT.TEXT.no5397, GTEXT.TEXT.no5398 };
		
		if (app.menu_memo_jump) {
			app.itemIdxSta = app.itemIdxStaKeep3;
			app.itemIdx = app.itemIdxKeep3;
			app.genCnt = app.genCntKeep;
		}
		
		window_draw(app, 190, KEY_DIR_14, 580, KEY_DIR_ANA_ALL, 8, 2, 100, 100);
		
		x = KEY_DIR_ANA_ALL;
		y = 86;
		wid = 860;
		hei = 430;
		
		window_draw(app, x, y, wid, hei, KEY_DIR_2, 2, 100,100);

		x2 = x + KEY_DIR_4;
		y2 = y + hei - 63;
		n = 1800028;
		draw_ptn_sub(app, 276, x2, y2, (n*100+58982)/65535, 100, 0);
		
		// Tab 0 moves its content window down 58 pixels. Tabs 1 and 2 add a second window at
		// `y+244`.
		if (app.selOpt == 0) {
			window_draw(app, x + 70, y+10+58, 720, 230, KEY_DIR_18, 2, 100,100);
			
			draw_ptn_sub(app, 244, x + 70+KEY_DIR_16, y+10+58+72, 16500, 100, 0);
		} else {
			window_draw(app, x + 70, y+10, 720, 230, KEY_DIR_18, 2, 100,100);
			
			window_draw(app, x+70, y+244, 440, 90, KEY_DIR_18, 2, 100,100);
			
			if (app.selOpt == 1) {
				draw_ptn_sub(app, 244, x + 70+KEY_DIR_24, y+10+KEY_DIR_ANA_ALL3, 16100, 100, 0);
				draw_ptn_sub(app, 244, x + 70+KEY_DIR_24, y+10+KEY_DIR_ANA_ALL3+88, 16100, 100, 0);
			} else {
				draw_ptn_sub(app, 244, x + 70+KEY_DIR_16, y+10+72, 16500, 100, 0);
			}
			
			draw_ptn_sub(app, 244, x + 70+KEY_DIR_24, y+244+KEY_DIR_28, 9100, 100, 0);
		}
		
		//カーソルウィンドウ
		cnt = draw_win_cur_area(app, KEY_DIR_4, 525, 70, 90, 262144, 100, 100, KEY_DIR_4);
		
		draw_ptn_sub2(app, 71, KEY_DIR_6+cnt, 536+cnt, 100, 100, 0,100,100,0,0,0,0,0,0);
		
		// Tab buttons are 180 wide at 184-pixel steps, placed at x 206, 390 and 574. The selected
		// tab gets the yellow style only when `sys_save[KEY_DIR_17]` is set and focus is on the
		// tab row. Each button also registers a touch area keyed `KEY_DIR_1 + w`.
		for (w=0; w<3; w++) {
			int kind = SYS_KEY_BUTTON_OFF;
			
			__setColor(app, 0xFFFFFF);
			
			if (w == app.selOpt) {
				if (app.sys_save[KEY_DIR_17] != 0
				&& app.selOptSta == 0) {
					kind |= 1048576;
					__setColor(app, 0xFFFF00);
				} else {
					kind |= 33554432;
				}
			}
			
			window_draw(app, 206 + w*184, y2+6, 180, KEY_DIR_ANA_ALL, kind, 2, 100, 100);
			if (w == 2) {
				// Tab 2 shows the `no5399` label instead of its own while `scr_hensu[1]` is below
				// 115.
				if (app.scr_hensu[1] < 115) {
					drawString_sub(app, GTEXT.TEXT.no5399, 206 + w*184 + 90, y2+6 + 14, 1);}
				else {
					drawString_sub(app, str_tbl[w], 206 + w*184 + 90, y2+6 + 14, 1);
				}
			} else {
				drawString_sub(app, str_tbl[w], 206 + w*184 + 90, y2+6 + 14, 1);
			}
			
			sys_key_req(KEY_DIR_1 + w, 206 + w*184, y2+6, 180, KEY_DIR_ANA_ALL, 1, 2);
		}
		
		//ミッション表示
		menu_quest_draw(app);
		
		if (app.menu_memo_jump) {
			app.itemIdx = itemIdx_keep;
			app.genCnt = genCnt_keep;
			app.itemIdxSta = itemIdxSta_keep;
		}
	}
	
	/// <summary>
	/// When a reward dialog (`selSubQuest` 3 or 4) is open, back only closes the dialog and keeps
	/// the screen. Otherwise it resets `genCnt`, the jump flag and the flick guard, then kills the
	/// menu. The selection control keyed 2 is re-seeded only when `world_jump_flg` is 0.
	/// </summary>
	private void menu_memo_ret(GameLib app) {
		
		if (app.selSubQuest == 3 || app.selSubQuest == 4) {
			//お知らせのキャンセル
			app.selSubQuest = 0;
		} else {
			if (app.world_jump_flg == 0) {
				sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);}
			app.sub_cock_draw_cancel_flg = 0;
			
			app.genCnt = 0;
			app.world_jump_flg = 0;
			
			//フリック移動禁止
			app.not_flip_cnt = 2;
			
			kill_menu();
		}
	}
	
	/// <summary>
	/// Sets `show_quest` to the tab in `selSys`, fills the list, and puts the cursor on the entry
	/// from `get_top_quest_no`. A negative result becomes 0. A result of 1 or more also becomes the
	/// list start; for example, entry 4 of 5 sets `itemIdxSta` to 4. For tabs other than 1, the
	/// index, start and length are zeroed before the list is rebuilt.
	/// </summary>
	private void menu_quest_init(GameLib app)
	{
		app.show_quest = (sbyte)app.selSys;
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.selCurPos = -1;
		
		if (app.show_quest == 1) {
			
			set_quest_list(app, app.selSys);
			app.itemIdxSta = 0;
			app.itemIdx = get_top_quest_no(app);
			if (app.itemIdx<0) {
				app.itemIdx = 0;
			} else if (app.have_item_list_max > 1 && app.itemIdx>=app.have_item_list_max-1) {
				app.itemIdxSta = app.have_item_list_max-1;
			} else {
				if (app.itemIdx >= 1) {
					app.itemIdxSta = app.itemIdx;
				}
			}
			
		} else {

			app.itemIdx = 0;
			app.itemIdxSta = 0;
			app.have_item_list_max = 0;
			set_quest_list(app, app.selSys);
			app.itemIdx = get_top_quest_no(app);
			if (app.itemIdx<0) {
				app.itemIdx = 0;
			} else if (app.have_item_list_max > 1 && app.itemIdx>=app.have_item_list_max-1) {
				app.itemIdxSta = app.have_item_list_max-1;
			} else {
				if (app.itemIdx >= 1) {
					app.itemIdxSta = app.itemIdx;
				}
			}
		}
		
		//クリア数計算
		app.quest_clear_num = 0;
		// `quest_clear_num` counts entries with flag 2. `genCnt` counts flag-1 entries, and only
		// on tab 1; on the other tabs it stays 0. The position-2 and jump checks in the control
		// code compare against this count.
		for(int i=0;i<app.have_item_list_max;i++) {
			if (app.scr_flg[400 + app.have_item_list[i]] == 2) {
				app.quest_clear_num++;
			}
		}
		
		//発見したミッションの数
		app.genCnt = 0;
		if (app.show_quest == 1) {
			for(int i=0;i<app.have_item_list_max;i++) {
				if (app.scr_flg[400 + app.have_item_list[i]] == 1) {
					app.genCnt++;
				}
			}
		} 
		
		//フリック初期化
		menu_flick_init(app);
		page_window_touch_init(app);
		
		app.sub_cock_draw_cancel_flg = 1;
	}
	
	private void menu_quest_ctrl(GameLib app)
	{
		int j;
		int n;
		int n_keep;
		int n_keep2;
		
		int show_quest_keep = app.show_quest;
		
		//フリック処理
		j = menu_flick_chk(app, app.itemIdxSta, app.have_item_list_max-1);
		if (j == 0) {
			//ページ送りの操作
			if (app.show_quest == 0) {
				j = page_window_touch_ctrl(app, 480, 400 + 7, KEY_DIR_8, KEY_DIR_22, (app.have_item_list_max + 10 - 1)/10, app.itemIdxSta/10);
				if (j > 0) {
					if ((j-1)*10 != app.itemIdxSta) {
						//ページを移動
						snd_req_sub(app, KEY_DIR_10, 1);
						menu_flick_set(app, (j-1)*10, app.itemIdxSta, 1, 0);
					} else {
						page_window_touch_init(app);
					}
				}
			} else {
				j = page_window_touch_ctrl(app, 480, 424, KEY_DIR_8, KEY_DIR_22, app.have_item_list_max, app.itemIdxSta);
				if (j > 0) {
					if (j-1 != app.itemIdxSta) {
						//ページを移動
						snd_req_sub(app, KEY_DIR_10, 1);
						menu_flick_set(app, j-1, app.itemIdxSta, 1, 0);
					} else {
						page_window_touch_init(app);
					}
				}
			}
		} else if (j == 2) {
			//左にページ送り
			menu_flick_set(app, 0, app.itemIdxSta, 1, 1);
		} else if (j == 3) {
			//右にページ送り
			menu_flick_set(app, app.have_item_list_max-1, app.itemIdxSta, 1, 1);
		}
		
		if (j == 0) {
			//――――通常処理――――
			n = 0;
			
			// Input is taken only when no bit of `joyCnt & 1225` is held. A sets `n` and is then
			// treated like select. On tabs 1 and 2, B claims the reward of an unclaimed entry.
			// When `SubQuestGetItem` succeeds, the flag becomes 3 and dialog 3 opens; otherwise
			// dialog 4 opens.
			if ((app.joyCnt & 1225) == 0) {
				//バラけて入力禁止
				
				if ((app.joyOldOffTrg & _KEY_DIR_0) != 0) {
					//Aボタン
					n = 1;
				} else if ((app.joyOldOffTrg & 67108864) != 0) {
					//Bボタン
					if (show_quest_keep == 1 || show_quest_keep == 2) {
						if (app.scr_flg[400 + app.have_item_list[app.itemIdx]] != 3) {
							snd_req_sub(app, KEY_DIR_10, 1);
							if (SubQuestGetItem(app, app.have_item_list[app.itemIdx]-100)) {
								app.selSubQuest = 3;
								//クリア処理
								app.scr_flg[400 + app.have_item_list[app.itemIdx]] = 3;
							} else {
								app.selSubQuest = 4;
							}
						}
					}
				}
			}
			
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || n != 0) {
				//セレクト操作
				
				if (app.selSubQuest == 3 || app.selSubQuest == 4) {
					//お知らせのキャンセル
					app.selSubQuest = 0;
				
				} else if ((show_quest_keep == 1 || show_quest_keep == 2)
				&& app.selPos == 1
				&& app.scr_flg[400 + app.have_item_list[app.itemIdx]] != 3
				) {
					snd_req_sub(app, KEY_DIR_10, 1);
					if (SubQuestGetItem(app, app.have_item_list[app.itemIdx]-100)) {
						app.selSubQuest = 3;
						//クリア処理
						app.scr_flg[400 + app.have_item_list[app.itemIdx]] = 3;
					} else {
						app.selSubQuest = 4;
					}
					
				} else if ((show_quest_keep == 0 && app.itemIdx != app.have_item_list_max - 1)
				|| (show_quest_keep == 1 && (app.genCnt >= 2 || (app.genCnt == 1 && app.scr_flg[400 + app.have_item_list[app.itemIdx]] != 1)))
				|| (show_quest_keep == 2 && (app.genCnt >= 2 || (app.genCnt == 1 && app.scr_flg[400+app.have_item_list[app.itemIdx]] != 1)))
				) {
					n = get_quest_no_end_num(app, 0, app.itemIdx, 1);
					if (n >= 0) {
						snd_req_sub(app, KEY_DIR_10, 1);
						
						// The target start index is worked out on the live fields, stored in
						// `menu_flick_jump_idx`, and the fields are then restored. The real move
						// happens when the slide started by `menu_pos_spd_x` finishes. With more
						// than one entry, target 7 stores 7, and target 0 stores 0.
						n_keep = app.itemIdx;
						n_keep2 = app.itemIdxSta;
						
						app.itemIdx = n;
						
						if (app.have_item_list_max > 1) {
							if (app.itemIdx > app.itemIdxSta) {
								app.itemIdxSta = app.itemIdx;
							} else if (app.itemIdx < app.itemIdxSta) {
								if (app.itemIdx<1) {
									app.itemIdxSta = 0;
								} else {
									app.itemIdxSta = app.itemIdx;
								}
							}
						}
						
						app.menu_flick_jump_idx = app.itemIdxSta;
						
						//見栄えのために入れておく
						app.menu_pos_add_x = 0;
						app.menu_pos_spd_x = -1;
						
						app.itemIdx = n_keep;
						app.itemIdxSta = n_keep2;
					}
				}
			} else if ((app.joyCnt & 9) != 0) {
				//横操作
				
				if (show_quest_keep == 1 || show_quest_keep == 2) {
					
					// `selPos` cycles through 0..2 and skips positions that are not allowed.
					// Position 1 needs a passing `SubQuestClearCheck` and an unclaimed entry.
					// Position 2 needs `genCnt` of at least 2, or 1 with the entry's flag not 1.
					// For example, moving right from 0 with neither allowed goes 1, 2, 0. Landing
					// on 0 hands focus back to the tab row.
					if ((app.joyCnt & 1) != 0) {
						snd_req_sub(app, KEY_DIR_9, 1);
						app.selPos--;
						if (app.selPos<0) app.selPos = 2;
						
						if (app.selPos==2 && app.genCnt < 2) {
							if (app.genCnt != 1 || app.scr_flg[400+app.have_item_list[app.itemIdx]] == 1) {
								app.selPos = 0;
							}
						}
						
						if (app.selPos == 1) {
							//条件を満たしていない項目は飛ばす
							if (!SubQuestClearCheck(app, app.have_item_list[app.itemIdx]-100)
							|| app.scr_flg[400+app.have_item_list[app.itemIdx]] == 3) {
								app.selPos--;
							}
						}
						
						if (app.selPos==0) {
							app.selOptSta = 0;
							app.selOpt = app.selSys;
							sel_ctrl_sub_init(app, 1, app.selOpt, 3, 1, 1);
						}
						
					} else if ((app.joyCnt & 8) != 0) {
						snd_req_sub(app, KEY_DIR_9, 1);
						app.selPos++;
						if (app.selPos>2) app.selPos = 0;
						
						if (app.selPos == 1) {
							//条件を満たしていない項目は飛ばす
							if (!SubQuestClearCheck(app, app.have_item_list[app.itemIdx]-100)
							|| app.scr_flg[400+app.have_item_list[app.itemIdx]] == 3) {
								app.selPos++;
							}
						}
						
						if (app.selPos == 2 && app.genCnt < 2) {
							if (app.genCnt != 1 || app.scr_flg[400+app.have_item_list[app.itemIdx]] == 1) {
								app.selPos = 0;
							}
						}
						
						if (app.selPos==0) {
							app.selOptSta = 0;
							app.selOpt = app.selSys;
							sel_ctrl_sub_init(app, 1, app.selOpt, 3, 1, 1);
						}
					}
				} else {
					app.selOptSta = 0;
					app.selOpt = app.selSys;
					sel_ctrl_sub_init(app, 1, app.selOpt, 3, 1, 1);
				}
				
			} else {
				
				//上下操作
				if (app.have_item_list_max > 1) {
					//アイテムが2個以上あるなら
					if ((app.joyCnt & 128) != 0
					|| (app.joyTrg & _KEY_DIR_SC_UP) != 0
					|| IsButtonDownSoftKey(104, true)
					) {
						snd_req_sub(app, KEY_DIR_9, 1);
						
						if (app.itemIdx > 0) {
							app.menu_pos_add_x = 0;
							app.menu_pos_spd_x = 1;
						} else {
							menu_flick_set(app,  app.have_item_list_max - 1, app.itemIdxSta, 1, 1);
						}
						
					} else if ((app.joyCnt & 64) != 0
					|| (app.joyTrg & _KEY_DIR_SC_DN) != 0
					|| IsButtonDownSoftKey(105, true)
							) {
						snd_req_sub(app, KEY_DIR_9, 1);
						if (app.itemIdx < app.have_item_list_max - 1) {
							app.menu_pos_add_x = 0;
							app.menu_pos_spd_x = -1;
						} else {
							menu_flick_set(app,  0, app.itemIdxSta, 1, 1);
						}
					}
				}
			}
		}
		
		//フリック動作処理

		n = menu_flick_ctrl(app, ref app.itemIdxSta, 1);
		// When a slide ends, a pending jump target wins over the slid-to index and is then cleared
		// to -1. If `selPos` 1 is not allowed on the new entry, the cursor moves to 2.
		if (n != 0) {
			//フリック移動が完了した時
			
			if (app.menu_flick_jump_idx>=0) {
				//フリックジャンプを優先する
				app.itemIdx = app.itemIdxSta = app.menu_flick_jump_idx;
				app.menu_flick_jump_idx = -1;
			} else {
				app.itemIdx = app.itemIdxSta;
			}
			
			if (show_quest_keep == 1 || show_quest_keep == 2) {
				if (app.selPos == 1) {
					if (!SubQuestClearCheck(app, app.have_item_list[app.itemIdx]-100)
					|| app.scr_flg[400+app.have_item_list[app.itemIdx]] == 3) {
							app.selPos++;
					}
				}
			}
		}

	}
	
	private void menu_quest_draw(GameLib app)
	{
		int i, j, k, m, n, wid, cnt, cnt2;
		int x, y;
		
		int x3;
		int item_num;
		
		int draw_num = 1;
		int wid_n = 1;
		
		string str = GTEXT.TEXT.no5400;
		
		int show_quest_keep = app.show_quest;
		
		if (app.show_quest == 0) {
			
			// During a jump, the page indicator shows the target page without an offset. On tab 0
			// the indicator slides only when the move crosses a 10-entry page boundary. For
			// example, at index 19 a negative slide moves it, because (19+1) % 10 is 0.
			if (app.menu_flick_jump_idx >= 0) {
				page_window_draw(app, 480, 400 + 7, KEY_DIR_8, KEY_DIR_22, (app.have_item_list_max + 10 - 1)/10, app.menu_flick_jump_idx/10, 0, 960, 0);
			} else {
				x3 = 0;
				if (app.menu_pos_add_x<0 && (app.itemIdxSta+1) % 10 == 0) {
					x3 = app.menu_pos_add_x;
				} else if (app.menu_pos_add_x>0 && app.itemIdxSta % 10 == 0) {
					x3 = app.menu_pos_add_x;
				}
				page_window_draw(app, 480, 400 + 7, KEY_DIR_8, KEY_DIR_22, (app.have_item_list_max + 10 - 1)/10, app.itemIdxSta/10, x3, 960, 0);
			}
			
		} else {
			if (app.menu_flick_jump_idx >= 0) {
				page_window_draw(app, 480, 400 + 24, KEY_DIR_8, KEY_DIR_22, app.have_item_list_max, app.menu_flick_jump_idx, 0, 960, 0);
			} else {
				page_window_draw(app, 480, 400 + 24, KEY_DIR_8, KEY_DIR_22, app.have_item_list_max, app.itemIdxSta, app.menu_pos_add_x, 960, 0);
			}
		}
		
		if (app.have_item_list_max > 1) {
			drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0,0,0,0);
		}
		
		x = KEY_ALL_WORK_IDX;
		y = 96;
		
		if (show_quest_keep == 0) {
			//ヘッダー分を移動
			y += 58;
		}
		
		// During a slide, drawing is clipped and the coordinates are rebased to the clip origin.
		// Two entries are drawn: the current one at `x + menu_pos_add_x` and a neighbour 960
		// pixels away. The neighbour is the previous entry for a positive slide, the next one
		// otherwise, or the jump target. With `itemIdxSta` 4 and an offset of -200, entry 4 is
		// drawn at `x-200` and entry 5 at `x+760`.
		if (app.have_item_list_max > 0) {
			//ミッションがある時は
			
			if (app.menu_pos_add_x != 0) {
				//フリック移動中
				
				req_flush(1);
				g2d_req_init(layer_zoom[cam_layer],
				             ((x + KEY_DIR_4) + screen_ofx), (y - screen_ofy), 684, 367, 342, 183);
				
				clip_enable_flg = false;
				
				x -= ((x + KEY_DIR_4) + screen_ofx);
				y -= (y+screen_ofy);
				
				//遷移用に描画増やす
				draw_num = 2;
			}
			
			n = (!app.itemIdxKeepFlag) ? app.itemIdxSta : app.itemIdxStaKeep3;
			
			item_num = app.have_item_list[n];
			
			wid = 0;
			
			for(m=0;m<draw_num;m++) {
				cnt = x + app.menu_pos_add_x;
				if (m!=0 && app.menu_pos_add_x != 0) {
					if (app.menu_pos_add_x > 0) {
						wid_n = -1;
					}
				}
				if (app.menu_flick_jump_idx >=0 && m > 0) {
					n = app.menu_flick_jump_idx;
				} else {
					n += (m*wid_n);
				}
				cnt += (960 * (m*wid_n));
				
				cnt2 = cnt - 138;
				
				item_num = app.have_item_list[n];
				
				__setColor(app, 0xFFFFFF);
				
				if (app.menu_pos_add_x == 0) {
					// The displayed number is the entry's position in `quest_narabi_tbl` plus 1,
					// less 72 on tab 1 or 110 on tab 2. For example, position 75 on tab 1 shows 4.
					// An entry missing from the table gives position -1, which shows 0 on tab 0.
					wid = Array.IndexOf(quest_narabi_tbl, (short)item_num);
					if (app.show_quest == 0) {
						str = string.Format(GTEXT.TEXT.no5401, get_str_large_num(app, wid+1, 2));
					} else if (app.show_quest == 1) {
						str = string.Format(GTEXT.TEXT.no5402, get_str_large_num(app, wid+1-72, 2));
					} else if (app.show_quest == 2) {
						str = string.Format(GTEXT.TEXT.no5403, get_str_large_num(app, wid+1-110, 2));
					}
					
					drawString_sub(app, str, 480, KEY_DIR_28, 1);
				}
				
				if (app.scr_flg[400 + item_num] == 0) {
					continue;
				}
				
				if (show_quest_keep == 1) {
					drawString_sub(app, get_pname_chg(app, quest_name_tbl[item_num]), cnt + 360, y + KEY_DIR_4, 1);
					
					if (quest_setumei_tbl[item_num].Length >= 2) {
						__setColor(app, 0xFFC800);
						drawString_sub(app, GTEXT.TEXT.no5404, cnt + 198, y + USER_KEY_BUTTON_MAX, 1);
						drawString_sub(app, GTEXT.TEXT.no5405, cnt + 198 + 324, y + USER_KEY_BUTTON_MAX, 1);
						
						__setColor(app, 0xFFFFFF);
						drawString_sub(app, get_pname_chg(app, quest_setumei_tbl[item_num][0]), cnt + 198, y + 108-4, 1);
						drawString_sub(app, quest_setumei_tbl[item_num][1], cnt + 198 + 324, y + 108-4, 1);
					}
					
					if (quest_setumei_tbl[item_num].Length >= 5) {
						//クリア条件
						for(i=0;i<2;i++) {
							drawString_sub(app, get_quest_setumei_chg(app, quest_setumei_tbl[item_num][i+2]), cnt + 360, y + 160-4 + (i*KEY_DIR_16), 1);
						}
					}
				} else {
					drawString_sub(app, get_pname_chg(app, quest_name_tbl[item_num]), cnt + 360, y + KEY_DIR_22, 1);
					
					k = quest_setumei_tbl[item_num].Length;
					
					// Tab 2 entries index their own save slots by `item_num - 110`. Item 112 reads
					// `sys_save[150]` and `scr_hensu[87]`. A nonzero save slot replaces the
					// description with four fixed lines.
					if (show_quest_keep == 2) {
						
						if (app.sys_save[148 + (item_num-110)] == 0) {
							for(i=0;i<k;i++) {
								if (i == 0) {
									//ポイント表示
									drawString_sub(app, GTEXT.TEXT.no5406 + seisoku_point_name[app.scr_hensu[85+(item_num-110)]] + GTEXT.TEXT.no5407 + quest_setumei_tbl[item_num][i], cnt + 360, y + 108-4 + (i*KEY_DIR_16), 1);
								} else {
									drawString_sub(app, quest_setumei_tbl[item_num][i], cnt + 360, y + 108-4 + (i*KEY_DIR_16), 1);
								}
							}
						} else {
							//クリア後
							drawString_sub(app, GTEXT.TEXT.no5408, cnt + 360, y + 89, 1);
							drawString_sub(app, GTEXT.TEXT.no5409, cnt + 360, y + 89+KEY_DIR_16, 1);
							drawString_sub(app, GTEXT.TEXT.no5410, cnt + 360, y + 89+60, 1);
							drawString_sub(app, GTEXT.TEXT.no5411, cnt + 360, y + 89+90, 1);
						}
						
					} else {
						for(i=0;i<k;i++) {
							drawString_sub(app, get_quest_setumei_chg(app, quest_setumei_tbl[item_num][i]), cnt + 360, y + 108-4 + (i*KEY_DIR_16), 1);
						}
					}
				}
			}
			
			if (app.menu_pos_add_x != 0) {
				//フリック移動中
				req_flush(1);
				g2d_req_init(layer_zoom[cam_layer]);
			}
			
			if (app.have_item_list_max > 1 && app.selOptSta != 0) {
				//上下移動
				menu_allow_draw(app, 10, 950-57, 245);
			}
			
			
			// `item_num` still holds the last entry drawn by the loop, which is the current entry
			// when no slide is running.
			if (app.show_quest != 0) {
				if (app.scr_flg[400 + item_num] >= 1) {
					x = KEY_ALL_WORK_IDX;
					y = 330;
					
					__setColor(app, 0xFFC800);
					drawString_sub(app, GTEXT.TEXT.no5412, x + 220, y + 14, 1);
					
					__setColor(app, 0xFFFFFF);
					if (app.menu_pos_add_x == 0 && quest_setumei_tbl[item_num].Length >= 8) {
						if (show_quest_keep == 1) {
							drawString_sub(app, get_quest_setumei_chg(app, quest_setumei_tbl[item_num][5]), x + 220, y + KEY_DIR_ANA_ALL3, 1);
						} else {
							drawString_sub(app, item_nam_tbl[370]+GTEXT.TEXT.no5413, x + 220, y + KEY_DIR_ANA_ALL3, 1);
						}
					}
					
					if (app.menu_pos_add_x == 0) {
						x = 570;
						y = 334;
						
						window_draw(app, x, y, 270, 80, KEY_DIR_18, 2, 100, 100);
						if (app.scr_flg[400+item_num] == 3) {
							window_draw(app, x + KEY_DIR_26, y + KEY_DIR_14, 190, KEY_DIR_10, SYS_KEY_BUTTON_ON, 2, 100, 100);
							drawStringCenter(GTEXT.TEXT.no5414, x + KEY_DIR_26 + 95, y + KEY_DIR_14 + 1);
						} else {
							//クエスト条件検査
							if (SubQuestClearCheck(app, item_num - 100)) {
								//クリアした　かつ　アイテムを入手していない
								cnt = 0x800;
								if (app.selPos == 1 && app.sys_save[KEY_DIR_17] != 0) {
									__setColor(app, 0xFFFF00);
									cnt |= 1048576;
								}
								
								cnt2 = draw_win_cur_area(app, x + KEY_DIR_21, y + KEY_DIR_6, 200, KEY_DIR_26, cnt, 100, 100, KEY_DIR_12);
								drawStringCenter(GTEXT.TEXT.no5415, x + KEY_DIR_26 + 95 + cnt2, y + KEY_DIR_14 + 1 + cnt2);
							} else {
								window_draw(app, x + KEY_DIR_26, y + KEY_DIR_14, 190, KEY_DIR_10, SYS_KEY_BUTTON_ON, 2, 100, 100);
								
								//残り数を数える
								for(n=0;n<sub_quest_mon_cnt.GetLength(0);n++) {
									if (item_num == sub_quest_mon_cnt[n,0]
									&& app.scr_flg[(int)sub_quest_mon_cnt[n,1]] > 0
									) {
										k = sub_quest_mon_cnt[n,2];
										j = app.scr_flg[(int)sub_quest_mon_cnt[n,3]];
										str = string.Format(GTEXT.TEXT.no5416, k - j);
										drawStringCenter(str, x + KEY_DIR_26 + 95, y + KEY_DIR_14 + 1);
										break;
									}
								}
								if (n == sub_quest_mon_cnt.GetLength(0)) {
									drawStringCenter(GTEXT.TEXT.no5417, x + KEY_DIR_26 + 95, y + KEY_DIR_14 + 1);
								}
							}
						}
					}
				}
				
				// Dialogs 3 and 4 show the result of a reward claim over a mesh. Select or back
				// closes them.
				if (app.selSubQuest == 3) {
					back_mesh_draw(app);
					
					dialog_style_msg_draw(app, GTEXT.TEXT.no5418, 14);
				} else if (app.selSubQuest == 4) {
					back_mesh_draw(app);
					
					dialog_style_msg_draw(app, GTEXT.TEXT.no5419, 14);
				}
			}
		} else {
			//ミッションがない時
			__setColor(app, 0xFFFFFF);
			if (app.show_quest == 0) {
				drawStringCenter(GTEXT.TEXT.no5420, x + 360, y + KEY_DIR_22);
			} else {
				drawStringCenter(GTEXT.TEXT.no5421, x + 360, y + KEY_DIR_4);
			}
		}
	}
}
