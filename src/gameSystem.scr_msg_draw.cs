using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;
#if UNITY_IPHONE
using UnityEngine.iOS;
#endif
#if UNITY_IPHONE
#endif

public partial class gameSystem {
	// Fields first used in this file (their declarations were missing).
	int msg_bust_clr_flg;
	int msg_show_flg;



	//[msg work]

	void scr_name_draw(GameLib app) {
		int x, y;
		int base_x;
		int base_y;
		int bwidth;
		int ty;

		base_x = KEY_DIR_2 - screen_ofx + iPhoneXCenter0Get() / 2;
		base_y = 474 + screen_ofy;


		if (app.name_win_cod != 999) {
			if (app.efe_draw_flg == 0 || app.mov_next_flg == true || ((app.efe_draw_flg & 127) != 2 && (app.efe_draw_flg & 127) != 3 && (app.efe_draw_flg & 127) != 1)) {
				if (shared_data.effect_req_cnt <= app.tefe_lock_cnt || app.gamPha == KEY_DIR_MAX) {
					bwidth = 305;
					ty = KEY_DIR_22;
					name_window_draw(app, base_x, base_y);
					setFont(0, KEY_DIR_10);
					x = base_x + (bwidth / 2);
					y = base_y + (ty / 2) - KEY_DIR_SC_UP;
					if (app.name_win_idx < 11) {
						__setColor(app, chr_name_col[app.name_win_idx]);
					} else {
						__setColor(app, chr_name_col[11]);
					}
					setShadowColor(app, 0x000000);
					if (japan == true) {
						drawString_sub(app, get_chr_name(app, app.name_win_idx), x, y, 9);
					} else {
						setFont(0, KEY_DIR_8);
						drawString_sub(app, get_chr_name(app, app.name_win_idx), x, y + 1, 9);
						setFont(0, KEY_DIR_10);
					}
					app.now_scr_msg[0] = get_chr_name(app, app.name_win_idx);
					if (app.name_win_idx == app.keep_scr_name_idx) {
						app.now_scr_msg[0] = string.Empty;
					}
					setFont(0, KEY_DIR_6);
				}
			}
		}
	}

	// Quests 0-112: 0-71 the story missions (notebook tab 0), 100-112 the sub-quests (tab 1), in
	// that order in quest_narabi_tbl; their names and eight text lines each.
	string[] quest_name_tbl = names("quest_name", 113);
	string[][] quest_setumei_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 113), q => names("quest_setumei" + q + "_", 8)));
	short[] quest_narabi_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 85), i => (short)(i < 72 ? i : i + 28)));
	// The colour of each speaker's name plate (0-10, 11 for the rest): plain white.
	int[] chr_name_col = { 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff, 0xffffff };
	// The shop's line over its question (a row for each scr_hensu[250], by kind: inn, items, weapons,
	// guild); the texts read as their names.
	string[,] shop_sel_msg_tbl = { { "shop_sel_msg0", "shop_sel_msg1", "shop_sel_msg2", "shop_sel_msg3" } };
	short[] hensu_min_max_chk_tbl = { };	// (variable, min, max) rows; no variable has a range yet

	void scr_msg_draw(GameLib app) {
		int x, y;		//表示座標
		int add_y;
		int sum_y;
		int sum_y_2;
		int a_msg_x = 120 + screen_ofx;
		int a_msg_y1 = KEY_DIR_11;

		msg_bust_clr_flg = 0;
		msg_show_flg = 4;
		app.scr_msg_draw_cnt++;

		for (int c = 0; c < 5; c++) {
			app.scr_keep_msg_line[c] = 0;
			if (app.scr_msg_draw_chk >= 100) {
				app.now_scr_msg[c] = string.Empty;
				app.save_now_scr_msg[c] = string.Empty;
			}
		}

		setFont(0, KEY_DIR_12);
		add_y = 0;

		sum_y = 0;

		int a_msg_y3,a_msg_y4,a_msg_y5;
		sbyte k_scr_msg_up_flg = app.scr_msg_up_flg;
		int k_scr_msg_user_x = app.scr_msg_user_x;
		if (app.scr_msg_shop_msg_flg == 0) {
			if (app.yad_plate_flg == 0 || app.yad_plate_flg == 2) {
				if (app.scr_msg_wait == 0 && app.old_scr_msg_wait == 1 && app.scr_msg_idx != -1) {
					app.scr_msg_up_flg = app.bk_scr_msg_up_flg;
					app.scr_msg_user_x = app.bk_scr_msg_user_x;
					app.scr_msg_user_y = app.bk_scr_msg_user_y;
				}
			}
		}
		if (app.scr_msg_up_flg != 0) {
			if (app.uin_cnt_max == 2) {
				a_msg_y1 -= 10;
			} else {
				a_msg_y1 -= KEY_DIR_6;
			}
		}
		x = -screen_ofx + a_msg_x;
		int wky = 490 + screen_ofy + a_msg_y1 + add_y;
		y = wky;
		a_msg_y3 = wky;
		a_msg_y4 = a_msg_y5 = KEY_DIR_24;
		sum_y_2 = 0;
		if (app.scr_msg_wait == 2) {
			a_msg_y3 = 25;
			if (app.bk_scr_msg_up_flg != 0) {
				a_msg_y3 -= KEY_DIR_6;
			}
			a_msg_y3 = 490 + screen_ofy + a_msg_y3 + add_y;
			if (app.uin_cnt_copy / 2 == 2) {
				y = 195;
			} else {
				y = 180;
			}
			a_msg_y5 = 80;
		} else {
			if (app.scr_msg_user_x >= 0) {
				x = -screen_ofx + app.scr_msg_user_x + screen_ofx;
				y = 490 + screen_ofy + app.scr_msg_user_y;
			} else {
				if (app.scr_tbox_msg_flg != 0) {
					int in_num = 0;
					if (app.scr_msg_shop_msg_flg == 0) {
						if (app.yad_plate_flg == 0 || app.yad_plate_flg == 2) {
							if (app.scr_msg_wait == 0 && app.old_scr_msg_wait == 1 && app.scr_msg_idx != -1) {
								in_num = 0;
								for (int i = 0; i < 4; i++) {
									if (app.bk_scr_msg[i] != null && app.bk_scr_msg[i].Length > 0) {
										in_num++;
									}
								}
							} else {
								in_num = app.scr_msg_line + 1;
							}
						} else {
							in_num = app.scr_msg_line + 1;
						}
					} else {
						in_num = app.scr_msg_line + 1;
					}
					y = 331 - ((a_msg_y5 - (KEY_DIR_26-KEY_DIR_20)) / 2) * in_num;
					if (app.tbox_scr_msg_up_flg != 0) {
						y -= a_msg_y5 - (KEY_DIR_26-KEY_DIR_20);
					}
					setFont(0, KEY_DIR_6);
				}
			}
		}
		app.scr_msg_up_flg = k_scr_msg_up_flg;
		app.scr_msg_user_x = k_scr_msg_user_x;

		app.scr_keep_msg_idx2 = 9999;
		if (app.scr_msg_wait == 2 && app.uin_posi[app.sel_idx][2] != 0) {
			string[][] SHOP_CASH_SEL = { new string[]{ GTEXT.TEXT.no433, GTEXT.TEXT.no434, GTEXT.TEXT.no435 }
					      , new string[]{ GTEXT.TEXT.no436, GTEXT.TEXT.no437, GTEXT.TEXT.no438 }
					      , new string[]{ GTEXT.TEXT.no439, GTEXT.TEXT.no440 }
					      , new string[]{ GTEXT.TEXT.no441, GTEXT.TEXT.no442, GTEXT.TEXT.no443 }
				      };

			if (app.scr_msg_shop_msg_flg != 0) {
				setFont(0, KEY_DIR_6);
				__setColor(app, 0xffffff);
				if (app.scr_hensu[464] == 3) {
					int cash_x = 1280 - 523;
					int cash_y = -screen_ofy;
					window_draw(app, cash_x, cash_y, 203, KEY_DIR_28, 131072, 2, 100, 100);
					draw_ptn_sub(app, 236, cash_x + KEY_DIR_6, cash_y + 6, 80, 80, 0);
					__setColor(app, 0xffffff);
					setFont(0, KEY_DIR_10);
					draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 416), 1, cash_x + 122 + KEY_DIR_ANA_ALL3, cash_y + 5, 0, 0, font_size/2, 0);
					setFont(0, KEY_DIR_6);
				} else {
					int cash_x = 1280 - 523;
					int cash_y = -screen_ofy;
					window_draw(app, cash_x, cash_y, 210, KEY_DIR_28, 131072, 2, 100, 100);
					draw_ptn_sub(app, 234, cash_x + KEY_DIR_6, cash_y + 6, 80, 80, 0);
					__setColor(app, 0xffffff);
					setFont(0, KEY_DIR_10);
					draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 469), 1, cash_x + 122 + KEY_DIR_ANA_ALL3, cash_y + 5, 0, 0, font_size/2, 0);
					setFont(0, KEY_DIR_6);
				}
				setFont(0, KEY_DIR_12);
			} else if (app.yad_plate_flg == 0) {
				back_mesh_draw(app);
			}

			//クエスト内容
			if (app.mes_quest_data_draw != 0) {
				int quest_name_idx;

				quest_name_idx = app.scr_hensu[249] - 1;

				window_draw(app, 200 - 10, 180 - 166, 580, KEY_DIR_ANA_ALL, 8, 2, 100, 100);
				int note_x = KEY_DIR_ANA_ALL;
				int note_y = 75;
				window_draw(app, note_x, note_y, 860, 382, KEY_DIR_2, 2, 100, 100);
				window_draw(app, note_x + 70, note_y + 10, 720, 230, KEY_DIR_18, 2, 100, 100);
				window_draw(app, note_x + 70, note_y + 244, 440, 90, KEY_DIR_18, 2, 100, 100);
				draw_ptn_sub(app, 244, note_x + 70 + KEY_DIR_24, note_y + 10 + KEY_DIR_ANA_ALL3, 16100, 100, 0);
				draw_ptn_sub(app, 244, note_x + 70 + KEY_DIR_24, note_y + 10 + KEY_DIR_ANA_ALL3 + 88, 16100, 100, 0);
				draw_ptn_sub(app, 244, note_x + 70 + KEY_DIR_24, note_y + 244 + KEY_DIR_28, 9100, 100, 0);

				__setColor(app, 0xffffff);
				String aa = string.Format(GTEXT.TEXT.no444, get_str_large_num(app, (Array.IndexOf<Int16>(quest_narabi_tbl, (Int16)quest_name_idx) + 1) - 72, 2));
				drawString_sub(app, aa  , 480, KEY_DIR_28, 1);


				note_x = 120;
				note_y = 85;

				if (quest_setumei_tbl[quest_name_idx].Length >= 5) {
					for (int j = 0; j < 2; j++ ) {
						drawString_sub(app, get_quest_setumei_chg(app, quest_setumei_tbl[quest_name_idx][j + 2])  , 480, note_y + 156 + KEY_DIR_16 * j, 1);
					}
				}

				drawString_sub(app, get_pname_chg(app, quest_name_tbl[quest_name_idx])  , note_x + 360, note_y + KEY_DIR_4, 1);


				if (quest_setumei_tbl[quest_name_idx].Length >= 2) {
					__setColor(app, 0xffc400);
					drawString_sub(app, GTEXT.TEXT.no445  , note_x + 198, note_y + USER_KEY_BUTTON_MAX, 1);
					drawString_sub(app, GTEXT.TEXT.no446 , note_x + 198 + 324, note_y + USER_KEY_BUTTON_MAX, 1);
					__setColor(app, 0xffffff);
					drawString_sub(app, get_pname_chg(app, quest_setumei_tbl[quest_name_idx][0])  , note_x + 198, note_y + 104, 1);
					drawString_sub(app, quest_setumei_tbl[quest_name_idx][1]  , note_x + 198 + 324, note_y + 104, 1);
				}
				note_x = 120;
				note_y = 319;

				__setColor(app, 0xffc400);
				drawString_sub(app, GTEXT.TEXT.no447  , note_x + 220, note_y + 14, 1);
				if (quest_setumei_tbl[quest_name_idx].Length >= 8) {
					__setColor(app, 0xffffff);
					drawString_sub(app, get_quest_setumei_chg(app, quest_setumei_tbl[quest_name_idx][5])  , note_x + 220, note_y + KEY_DIR_ANA_ALL3, 1);
				}

				setFont(0, KEY_DIR_12);

				y += 312;
			}
			if (app.yad_plate_flg != 0) {
				int rx = 1280 - 523;
				int ry = -screen_ofy;
				window_draw(app, rx, ry, 210, KEY_DIR_28, 131072, 2, 100, 100);
				draw_ptn_sub(app, 234, rx + KEY_DIR_6, ry + 6, 80, 80, 0);
				__setColor(app, 0xffffff);
				draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 469), 1, rx + 122 + KEY_DIR_ANA_ALL3, ry + 5, 0, 0, font_size / 2, 0);
			}
			int by = (4 - app.uin_cnt_copy / 2) * KEY_DIR_22;
			int idx;
			for (idx = 0; idx < app.uin_cnt_copy / 2; idx++) {
				int objr;
				if (app.scr_msg_shop_msg_flg == 1) {
					if (app.scr_hensu[464] == 0 || app.scr_hensu[464] == 1 || app.scr_hensu[464] == 3) {
						int clr_col;
						int menu = 0;
						int str_flg;
						if (app.scr_hensu[464] == 0 || app.scr_hensu[464] == 1) {
							menu = 1;
							if (app.scr_hensu[448] != 0) {
								menu = 3;
							}
						}
						if (app.scr_hensu[464] == 3) {
							menu = 2;
						}

						clr_col = 100;

						__setColor(app, 0xffffff);
						objr = SYS_KEY_BUTTON_OFF;
						str_flg = 1;
						setHutiColor(app, 0);
						if (idx == app.sel_idx && app.sys_save [KEY_DIR_17] != 0) {
							objr |= 0x0100000;	//カーソル
							__setColor(app, 0xffff00);
						}
						draw_win_cur_area(app, 0, 136 + by + idx * 88, 960, 60, objr, clr_col, 100, 14 + idx);
						drawString_sub_key(app, SHOP_CASH_SEL[menu][idx], 480, 148 + by + idx * 88, str_flg, 14 + idx);
						continue;
					}
				}
				objr = SYS_KEY_BUTTON_OFF;

				if (idx == app.sel_idx) {
					if (app.scr_msg_sel_wait > 0) {
						objr |= 0x900000;
					} else {
						if (app.sys_save [KEY_DIR_17] != 0) {
							objr |= 0x100000;	//カーソル
						}
					}
				}
				window_draw(app, KEY_DIR_26, y - 10 + idx * a_msg_y5, 880, KEY_SENSOR_INIT, objr, 2, 100, 100);
				if (app.rireki_disp_flg == 0) {
					int quest3_plate_num = app.scr_hensu[249]-1;
					if (idx == 0 && quest3_plate_num >= 110 && app.mes_quest_data_draw != 0) {
						if (SubQuestClearCheck(app, quest3_plate_num - 100) == true) {
							sys_key_req(14 + idx, 0, y - 10 + idx * a_msg_y5 - 4, 960, 62, 1, 2);
						}
					} else {
						sys_key_req(14 + idx, 0, y - 10 + idx * a_msg_y5 - 4, 960, 62, 1, 2);
					}
				}
			}

			if (app.scr_msg_shop_msg_flg == 0) {
				if (app.yad_plate_flg == 0 || app.yad_plate_flg == 2) {
					if (app.scr_tbox_msg_flg == 0) {
						if (app.mes_quest_data_draw == 0) {
							for (int i = 0; i < 4; i++) {
								if (app.bk_scr_msg[i] != null && app.bk_scr_msg[i].Length > 0) {
									short k_uin_cnt_max = app.uin_cnt_max;
									app.uin_cnt_max = 0;
									app.cur_msg_len = (Int16)(get_str_width (app.bk_a_msg [i]));
									if (app.bk_scr_msg[i].IndexOf ("C7") >= 0) {
										app.cur_msg_len += (Int16)(getItemIconSize());
									}

									if (font_size != KEY_DIR_12)
									{
										sum_y = font_size - KEY_DIR_12;
									}
									_code_drawString(app, app.bk_scr_msg [i], 0, 65535, x, a_msg_y3 + (i * (a_msg_y4 + sum_y)), 0, 65533, 0, 0);
									app.uin_cnt_max = k_uin_cnt_max;
								}
							}
						}
					}
				}
			}

			shared_data.sys_window_flg = (ushort)(shared_data.sys_window_flg | KEY_DIR_18);
		} else if (app.scr_msg_wait != 5) {	//シーン演出待ち中はＯＦＦ
			shared_data.sys_window_flg = (ushort)(shared_data.sys_window_flg | 1);

			if (app.scr_msg_shop_msg_flg == 0) {
				if (app.yad_plate_flg == 0 || app.yad_plate_flg == 2) {
					if (app.scr_msg_wait == 0 && app.old_scr_msg_wait == 1 && app.scr_msg_idx != -1) {
						int save_voiree = app.scr_voice_req_flg;
						app.scr_voice_req_flg = app.scr_voice_req_flg_bk;
						for (int i = 0; i < 4; i++) {
							if (app.bk_scr_msg[i] != null && app.bk_scr_msg[i].Length > 0) {
								app.cur_msg_len = (Int16)(get_str_width (app.bk_a_msg [i]));
								if (app.bk_scr_msg[i].IndexOf("C7") >= 0) {
									app.cur_msg_len += (Int16)(getItemIconSize());
								}

								if (font_size != KEY_DIR_12)
								{
									sum_y = font_size - KEY_DIR_12;
								}
								_code_drawString(app, app.bk_scr_msg [i], 0, 65535, x, y + (i * (a_msg_y5 + sum_y)), 0, 65533, 0, 0);
							}
						}
						app.scr_voice_req_flg = (short)save_voiree;
						app.scr_voice_req_flg_bk = 0;
					}
				}
			}
		}

		int all_end_check;
		// Characters put so far: scr_go_sub counts 6 a character (KEY_DIR_6 is 20 and left the page
		// never seen as fully out).
		all_end_check = app.scr_msg_put_cnt / 6;
		int k_scr_msg_cnt;
		int sum = 0;
        app.scr_keep_msg_idx2 = 1;
        int scr_msg_end_cnt = 0;
        int chk5 = 0;
        app.uin_cnt = 0;
		for (int idx = 0; idx < 4 && idx <= app.scr_msg_line; idx++) {
			if (idx == 0 || all_end_check > sum) {
				chk5++;
				k_scr_msg_cnt = all_end_check - sum;
				if (k_scr_msg_cnt >= app.scr_msg_cnt[idx]) {
					k_scr_msg_cnt = app.scr_msg_cnt[idx];
                    scr_msg_end_cnt++;
				}
				if (idx == 0) {
					if (app.scr_msg_shop_msg_flg != 0 || app.yad_plate_flg == 1 || app.scr_hensu[438] == 5) {
						int mex = 0;
						if (app.yad_plate_flg != 0) {
							mex = 0;
						} else if (app.scr_hensu[464] == 0) {
							mex = 1;
						} else if (app.scr_hensu[464] == 1) {
							mex = 2;
						} else {
							mex = 3;
						}
						if (app.yad_plate_flg == 0) {
							_code_drawString(app, shop_sel_msg_tbl[(int)app.scr_hensu[250], mex], 0, 65535, x, wky, 0, 65535, 0, 0);
						}
					}
				}
				app.cur_msg_len = (Int16)(get_str_width (app.a_msg [idx].ToString()));
				if (app.scr_msg[idx].IndexOf ("C7") >= 0) {
					app.cur_msg_len += (Int16)(getItemIconSize());
				}

				if (font_size != KEY_DIR_12 && app.scr_msg_wait != 2) {
					sum_y = font_size - KEY_DIR_12;
                }
                int quest2_plate_num = app.scr_hensu[249] - 1;
                if (idx == 0 && quest2_plate_num >= 110 && app.mes_quest_data_draw != 0) {
                    if (SubQuestClearCheck(app, quest2_plate_num - 100) == true) {
                        app.quest_gray_flg = false;
                    } else {
                        app.quest_gray_flg = true;
                    }
                } else {
                    app.quest_gray_flg = false;
                }
                _code_drawString(app, app.scr_msg [idx], 0, 65535, x + sum_y_2, y + (idx * (a_msg_y5 + sum_y)), 0, k_scr_msg_cnt, 0, 0);
                StringBuilder log_sb = new StringBuilder();
                del_msg_str(app, log_sb, app.a_msg[idx].ToString());
                app.now_scr_msg[idx + 1] = log_sb.ToString();	// the line as the log keeps it, without its % commands (msg_rireki_set)

                app.quest_gray_flg = false;
                sum += app.scr_msg_cnt [idx];
				all_end_check = app.scr_msg_put_cnt / 6;
                app.scr_keep_msg_idx2++;
            }
			if (app.scr_msg_put_cnt >= app.scr_msg_cnt_max) {
				if ((app.scr_msg_draw_chk >= 0 && app.scr_msg_draw_chk < 900) || chk5 == scr_msg_end_cnt) {
					if (app.scr_msg_draw_chk != 0 && app.scr_msg_draw_chk > 4) {
						app.scr_msg_draw_chk = 4;
					}
				}
			}
		}
		app.uin_cnt_copy = app.uin_cnt;

        if (app.scr_msg_wait == 1 && app.scr_hensu[258] == 0) {
            if (app.efe_draw_flg == 0 || ((app.msg_null_flg == 0 && (app.efe_draw_flg & 128) != 0) || ((app.efe_draw_flg & 128) != 0 && app.efe_draw_key_wait == 2))) {
                if (app.mov_next_flg == false && app.scr_msg_put_cnt == app.scr_msg_cnt_max) {
                        if (app.scr_tbox_msg_flg == 0)
                        {
                        draw_ptn(app, 217, 904, 490 + screen_ofy + 116 - KEY_DIR_20 + add_y - KEY_DIR_SC_UP + (app.sysTim / 4) % 5);
							} else
							{
	                        draw_ptn(app, 217, 825, 354 + (app.sysTim / 4) % 5);
							}
				}
			}
		}

        mes_chr_make_chk(app);
        
		if (app.scr_msg_draw_chk != 0 && app.scr_msg_draw_chk > 0) {
			app.scr_msg_draw_chk--;
			if (app.scr_msg_draw_chk == 0) {
				for (int c = 0; c < 5; c++) {
					app.save_now_scr_msg[c] = app.now_scr_msg[c];
				}
				msg_rireki_set(app);
				for (int c = 0; c < 5; c++) {
					app.save_now_scr_msg[c] = app.now_scr_msg[c] = string.Empty;
				}
				app.scr_msg_draw_flg_cnt = 0;
				app.scr_msg_draw_flg_cnt_max = 0;
			}
		}

		setFont(0, KEY_DIR_6);
	}



	void scr_msg_code_set(GameLib app) {
		int grp;
		int sum_y = 0;
		app.mes_fuki_cnt = 0;
		app.mes_flg_cnt = app.mes_hen_cnt = app.mes_befe_cnt = app.item_set_cnt = app.item_clr_cnt = app.top_msg_set_cnt = app.tefe_set_cnt = 0;
		for (grp = 0; grp < 4 && grp <= app.scr_msg_line; grp++) {
			if (app.scr_msg_wait_time > 0) {
				grp = 4;
			} else {
				app.cur_msg_len = (Int16)get_str_width(app.a_msg[grp].ToString());
				if ((app.scr_msg[grp]).IndexOf("%C7") >= 0) {
					app.cur_msg_len += (Int16)(getItemIconSize());
				}
				if (sum_y == 0 && app.scr_keep_msg_code_flg[grp] == 0 && app.scr_msg[grp].Length > 0) {
					app.scr_keep_msg_code_flg[grp] = 1;
					_code_drawString(app, app.scr_msg [grp], 0, 65535, app.scr_msg_x, app.scr_msg_y + (grp * app.fontHeight), 0, (1<<20)-1, 0, 0);
				} else {
					_code_drawString(app, app.scr_msg [grp], 0, 65535, app.scr_msg_x, app.scr_msg_y + (grp * app.fontHeight), 0, 65534, 0, 0);
				}
			}
		}
	}

	void scr_flg_set_analytics_achivement_chk(GameLib app, int idx, int fmem) {
		int i;
		int scr_flg_idx = app.scr_flg[idx] & 0xff;
		if (scr_flg_idx != fmem && idx >= 500 && idx <= 509 && scr_flg_idx == 3) {
			bool zensyu_flg = true;
			for (i = 500; i <= 509; i++) {
				if (app.scr_flg[i] != 3) {
					zensyu_flg = false;
					break;
				}
			}
			if (zensyu_flg == true) {	//全収集だ。
				analytics_send_idx(app, 33, 1);
			}
		}
	}

	//--新システム フラグ
	void scr_flg_set(GameLib app, int idx, int data) {
		if (idx >= 53 && idx <= 599  || idx == 27 || app.scr_unprotect_flg == 1) {
			int scr_flg_idx = app.scr_flg[idx] & 0xff;

			app.scr_flg[idx] = (System.SByte)data;
			switch (idx) {
				case 65:
					world_flg_ride_map_set(app, 3, data);
					if (data == 1) {
						app.scr_flg[31] = 2;
					}
					break;
				case 62:
					if (app.scr_flg[62] == 2 && app.scr_hensu[460] <= 0) {
						app.air_ship_ofy = 96;
						app.scr_flg[62] = 0;
						app.scr_flg[37] = 2;
						app.scr_flg[58] = 0;
						world_flg_ride_map_set(app, 2, 0);
					}
					break;
				case 122:
				case 125:
				case 128:
				case 131:
					Update_Counter(app, 3487, 1);
					break;
				case 54:
					world_flg_ride_map_set(app, 1, data);
					break;
				case 58:
					world_flg_ride_map_set(app, 2, data);
					break;
				case 74:
					if (app.sys_save[30] == 0 && data != 0) {
						fairy_init(app);
					}
					break;
				default:
					break;
			}
			//実績
			scr_flg_set_analytics_achivement_chk(app, idx, scr_flg_idx);
		}
	}

	void scr_hensu_set_analytics_achivement_chk(GameLib app, int idx, int hmem) {
		int scr_hensu_idx = app.scr_hensu[idx];
		if (scr_hensu_idx != hmem) {
		}
	}

	//--新システム変数
	void scr_hensu_set(GameLib app, int idx, int data) {
		int unpuro_flg = 0;
		if (idx >= 5820 && idx < 5860) {
			unpuro_flg = 1;
		}
		if (idx == 5821) {
			if (data != 99) {
				app.scr_hensu[5821] = (System.Int16)data;
			}
			set_party_work(app, data);
		} else if (idx == 5999) {
			if (app.not_flip_cnt < data) {
				app.not_flip_cnt = (System.Int16)data;
			}
		} else if (idx == 4082) {
			code_analytics_value = data;
		} else if (idx == 4083) {
			if (data != 0) {
				if (code_analytics_value == 0) {
					code_analytics_value = 1;
				}
				analytics_send_idx(app, data, (long)code_analytics_value);
				code_analytics_value = 0;
			}
			analytics_check_point(app, data);
		} else if (idx == 9999) {	//プロテクト書き込み解除
			app.scr_unprotect_flg = (System.SByte)data;
		} else if (idx >= 0 && idx <= 429 || app.scr_unprotect_flg == 1 || unpuro_flg != 0) {
			int scr_hensu_idx = app.scr_hensu[idx];
			app.scr_hensu[idx] = (System.Int16)data;
			scr_hensu_set_analytics_achivement_chk(app, idx, scr_hensu_idx);
		}

	}


	void scr_eve_move_para_set(GameLib app,
		string menustr, string cp_str,
		char cod, int pcnt, int idxcnt, int pmax) {

		int str_num_cnt = 0;

		if (cod == 'V') {
			app.wk_move_cmd_para[pcnt][idxcnt][str_num_cnt] = (System.Int16)cod;
			str_num_cnt++;
			pmax++;
		}
		app.str_num_idx++;		//,を飛ばす
		app.str_end_cod = (char)0;
		while (app.str_end_cod != ')') {	//終了符まで無限ループ
			int num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);

			if (str_num_cnt < pmax) {
				switch (cod) {
					case 'E':
						if (str_num_cnt == 3 && app.wk_move_efe_para[pcnt][0] == 17) {
							app.wk_move_efe_para[pcnt][5] = (SByte)((num >> 8) & 0xff);
							app.wk_move_efe_para[pcnt][6] = (SByte)((num >> 16) & 0xff);
						} else if (app.wk_move_efe_para[pcnt][0] == 12 ||
								app.wk_move_efe_para[pcnt][0] == 11) {
							if (str_num_cnt == 2) {
								app.wk_move_efe_para[pcnt][5] = (SByte)((num >> 8) & 0xff);
							} else if (str_num_cnt == 3) {
								app.wk_move_efe_para[pcnt][6] = (SByte)((num >> 8) & 0xff);
							}
						}
						app.wk_move_efe_para[pcnt][str_num_cnt] = (SByte)(num);
						break;
					case 'D':
						app.wk_move_fset_para[pcnt][idxcnt][str_num_cnt] = (Int16)(num);
						break;
					case 'U':
						app.wk_move_fset_para[pcnt][idxcnt][str_num_cnt] = (Int16)(num);
						break;
					case 'F':
						app.wk_move_fset_para[pcnt][idxcnt][str_num_cnt] = (Int16)(num);
						break;
					case 'H':
						app.wk_move_hset_para[pcnt][idxcnt][str_num_cnt] = (Int16)(num);
						break;
					case 'V':
						if (str_num_cnt < 2) {
							app.wk_move_cmd_para[pcnt][idxcnt][str_num_cnt] = (Int16)(num);
						}
						break;
					default:

						break;
				}
			}
			str_num_cnt++;
		}
		app.str_end_cod = cp_str[app.str_num_idx];	//終了符を求める
		app.str_num_idx++;	//終了符の次へ

		switch (cod) {
			case 'D':
				app.wk_move_fset_para[pcnt][idxcnt][str_num_cnt] = 0;		//終了符
				break;
			case 'U':
				app.wk_move_fset_para[pcnt][idxcnt][str_num_cnt] = 1;		//終了符
				break;
			default:

				break;
		}
	}



	int hensu_min_max_chk(int hikisu, int hiki) {
		int max = hensu_min_max_chk_tbl.Length / 3;
		for (int i = 0; i < max; i++) {
			if (hensu_min_max_chk_tbl [i * 3] == hikisu) {
				if (hensu_min_max_chk_tbl [i * 3 + 1] > hiki) {
					hiki = hensu_min_max_chk_tbl [i * 3 + 1];
				} else if (hensu_min_max_chk_tbl [i * 3 + 2] < hiki) {
					hiki = hensu_min_max_chk_tbl [i * 3 + 2];
				}
				break;
			}
		}
		return hiki;
	}

	int _code_drawString2(GameLib app, String base_str, int x, int y, int col_num, int cen_flg, int bold_num) {
		System.Text.StringBuilder str = new StringBuilder ();
		System.Text.StringBuilder str_a = new StringBuilder ();
		System.Text.StringBuilder str_b = new StringBuilder ();
		int cnt;
		int cur;
		int k_now_col = shared_data.now_col;
		int k_huti_col = app.huti_col;
		if (col_num > 9) {
			col_num = 9;
		}
		str_b.Length = 0;
		str_b.Append (base_str);
		del_com_str(app, str, str_a, str_b);
		cur = app.cur_msg_len = (Int16)(get_str_width (str.ToString ()));
		if (base_str.IndexOf ("C7") >= 0) {
			app.cur_msg_len += (Int16)(getItemIconSize());
		}
		cnt = _code_drawString(app, str_a.ToString (), 0, 65535, x, y, bold_num << KEY_DIR_SC_UP | col_num << 8 | (cen_flg & 1), 65535, 0, 0);
		__setColor(app, k_now_col);
		setHutiColor(app, k_huti_col);
		return cur;
	}

	int get_put_flg(int cen_flg, int col_num = 0, int bold_num = 0, int put_flg = 0) {
		int val;
		val = ((put_flg & 1) << KEY_DIR_1) | (bold_num << KEY_DIR_SC_UP) | (col_num << 8) | (cen_flg & 1);
		return (val);
	}
}
