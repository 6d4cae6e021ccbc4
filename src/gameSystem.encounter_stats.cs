/*
 * Runs the per-step field logic that decides whether a random battle starts. It shrinks the
 * encounter gauge scr_hensu[1253] by a step cost, which the sensor setting and the area state
 * scale, and then picks a monster group from map_monster_group_tbl. It also drives the area-name
 * banner: map_savplace2_chk finds the named part, map_name_chk starts the banner when the area or
 * part changes, map_name_ctrl steps it each frame and map_name_draw renders it. The owned-item
 * list sits in scr_hensu[1499..] with its count at [1498]. Update_Counter clamps play-record
 * counters and then calls trophy_data_chk, which sets ranks in scr_flg[160..165].
 */
using UnityEngine;

public partial class gameSystem {
	// Fields first used in this file (their declarations were missing).
	// The names of the map areas (scr_hensu[421]) and of their parts, shown in the banner on
	// entering; the texts are not in the sources, so each reads as its own name.
	string[] map_str = { "map_str0", "map_str1", "map_str2" };
	string[][] map_str_sub = { new string[] { "map_str_sub0_0" }, new string[] { "map_str_sub1_0" }, new string[] { "map_str_sub2_0" } };
	int screen_shot_timer;
	int screen_shot_timer2;
	private short [][] map_monster_group_tbl = { new short[] { 1 }, new short[] { 2 } };	// per encounter area, its groups (plainest: area 0, group 1; area 1, group 2)
	// Per encounter area: the scr_hensu[1396 + n] state that limits its encounters (-1 none), and a
	// second value.
	private short [] map_mayose_dat_tbl = { -1, -1, -1, -1 };
	// Per map: (scroll-stop area, part name) pairs; -1 first: the map has no named parts.
	private short [][] map_area_name_tbl = { new short[] { -1 }, new short[] { -1 }, new short[] { -1 }, new short[] { -1 } };
	private short [] item_base_tbl = { 0, 90, 170, 226 };	// first item of groups 0-2 (group 2: 170-225)
	// The treasure chests of each map place (gctrl_map_idx_get): one on the first map and map 3.
	private int[] map_item_max_tbl = { 0, 1, 0, 1 };
	/// <summary>
	/// Leaves early when scr_hensu[254] is set, or, unless sys_save[KEY_DIR_16] is set, when the
	/// player is not on a 60-pixel cell boundary. msgSkipFlg ends as the number of steps taken in
	/// this call (1 by default) and later advances the step counter 1258 and the timers 1255 and
	/// 1257. iKeyRot marks that a battle was triggered, so those timers do not tick on that call.
	/// </summary>
	private void encounter_chk(GameLib app) {
		int iKeyRot	=0;
		int msgSkipFlg	=1;
		int e	=0;
		int chk;
		int enc_bit	=0;
		int f, g, h;
		int guard_seigen_flg=0;
		int encDirFlg=0;
		int staYuige;
		int seaFlg	=(app.scr_flg[KEY_DIR_23] != 1) ? 0 : 1;
		int	next_pos_flg		;
		int q, r;
		int guardMinus	;
		// guardMinus is what each step takes off the gauge 1253 and the countdown 1268. It starts
		// at 8; sensor setting 1 halves it to 4, setting 3 doubles it to 16, and area state 3 or 4
		// doubles it again, so it reaches at most 32.
		guardMinus	=8;


		if (app.scr_hensu[254] != 0) {
			return;
		}
		if (app.sys_save[KEY_DIR_16] == 0) {
			if ((app.gchr_x[app.plyIdx] % (60)) != 0 || (app.gchr_y[app.plyIdx] % (60)) != 0) {
				return;
			}
		}
		if (app.scr_hensu[460] <= 0) {
			g =app.gchr_x[app.plyIdx] / (60);
			h	=app.gchr_y[app.plyIdx] / (60);
			f	=app.map_data_put[g][h] & 0xFFFF;
		}


		if (app.sys_save[KEY_SENSOR_INIT] == 1) {
			guardMinus /= 2;
			if (guardMinus == 0) {
				guardMinus = 1;
			}
		} else if (app.sys_save[KEY_SENSOR_INIT] == 3) {
			guardMinus *= 2;
		}
		// The encounter area under the player selects entry staYuige*2 of map_mayose_dat_tbl,
		// which names a state scr_hensu[1396+n]; an entry of 2, for example, reads
		// scr_hensu[1398]. State 0 blocks encounters, state 1 makes them alternate through 1269,
		// and state 3 or 4 doubles the step cost.
		staYuige	=monster_group_get(app,app.gchr_x[app.plyIdx]/app.map_cel_size,app.gchr_y[app.plyIdx]/app.map_cel_size,0);
		if (staYuige != -1) {
			if (map_mayose_dat_tbl[staYuige*2] != -1) {
				if (app.scr_hensu[1396+map_mayose_dat_tbl[staYuige*2]] == 0) {
					guard_seigen_flg	= 1;
				} else if (app.scr_hensu[1396+map_mayose_dat_tbl[staYuige*2]] == 1) {
					encDirFlg	= 1;
				} else if (app.scr_hensu[1396+map_mayose_dat_tbl[staYuige*2]] == 3) {
					guardMinus	*= 2;
				} else if (app.scr_hensu[1396+map_mayose_dat_tbl[staYuige*2]] == 4) {
					guardMinus	*= 2;
				}
			}
		}
		// Flag 93, or a party member wearing equipment 205 or 206, also blocks encounters.
		if (app.scr_flg[93] != 0 || all_chr_soubi_chk(app,206,0)!=0 || all_chr_soubi_chk(app,205,0)!=0) {
			guard_seigen_flg	= 1;
		}

		if (guard_seigen_flg == 0 && app.scr_msg_wait == 0 && app.chr_mov_flg == 0) {
			if (app.map_emy_flg != 0) {
				if (app.scr_flg[37] != 2 && app.scr_flg[37] != 5) {
					// next_pos_flg is set only when both x and y changed since the last position.
					if (app.ply_old_x != app.gchr_x[app.plyIdx] && app.ply_old_y != app.gchr_y[app.plyIdx]) {
						next_pos_flg = 1;
					} else {
						next_pos_flg = 0;
					}
					app.enco_chk_flg = 1;
					// A character found at the player's position by search mode 4 sets enc_bit to
					// 1, which skips all the encounter logic below.
					e = gctrl_chr_idx_search(app,app.plyIdx,app.gchr_x[app.plyIdx],app.gchr_y[app.plyIdx],4);
					if (e >= 0) {
						enc_bit = 1;
					}
					if (enc_bit == 0) {
						e	=app.gchr_x[app.plyIdx] / app.map_cel_size;
						chk = app.gchr_y[app.plyIdx] / app.map_cel_size;
						// Outside any encounter area and not at sea, enc_bit becomes 2: the step
						// is counted in scr_flg[KEY_DIR_14] and the gauge is left alone.
						if (monster_group_get(app,e,chk,0) < 0 && seaFlg == 0) {
							enc_bit = 2;
							f = 1;
							if (next_pos_flg != 0) {
								// q and r are the move units moved on each axis, with 0 counted as
								// 1, and f is their sum. For example, if cel_move_cnt were 4
								// (15-pixel units), moving dx=-30 and dy=15 gives q=2, r=1 and
								// f=3.
								q = (app.gchr_x[app.plyIdx] - app.ply_old_x) / (60 / cel_move_cnt);
								if (q < 0) {
									q *= -1;
								} else if (q == 0) {
									q = 1;
								}
								r = (app.gchr_y[app.plyIdx] - app.ply_old_y) / (60 / cel_move_cnt);
								if (r < 0) {
									r *= -1;
								} else if (r == 0) {
									r = 1;
								}
								f = q + r;
							}
							// When the counter is below KEY_DIR_2 on entry, it grows by f one unit
							// at a time; msgSkipFlg is reset to 0 and ends at f either way.
							if (app.scr_flg[KEY_DIR_14] < KEY_DIR_2) {
								msgSkipFlg = 0;
								for(g = 0; g < f; g++) {
									app.scr_flg[KEY_DIR_14]++;
									msgSkipFlg++;
								}
							} else {
								msgSkipFlg = f;
							}
						}
						if (enc_bit == 0) {
							// Inside an encounter area the out-of-area step count starts over.
							app.scr_flg[KEY_DIR_14] = 0;
							// Equipment effect 76 zeroes the delay, the countdown and the gauge.
							// On this same step the loop below then sees 1268 at 0, marks an
							// encounter, drives the gauge to zero or below and calls
							// encounter_init.
							if (soubi_kouka_chk(app,-1,76)!=0) {
								app.scr_hensu[471] = 0;
								app.scr_hensu[1268] = 0;
								app.scr_hensu[1253] = 0;
							}
							// scr_hensu[471] is a step delay. While it is positive it drops by one
							// per call, or by two when both axes moved, and no encounter is
							// tested.
							if (app.scr_hensu[471] > 0) {
								app.scr_hensu[471]--;
								if (next_pos_flg != 0 && app.scr_hensu[471] > 0) {
									app.scr_hensu[471]--;
								}
							} else {
								if (app.debBtlFlg == 0) {
									g = 0;
									e = 0;
									f = 1;
									if (next_pos_flg != 0) {
										q = (app.gchr_x[app.plyIdx] - app.ply_old_x) / (60 / cel_move_cnt);
										if (q < 0) {
											q *= -1;
										} else if (q == 0) {
											q = 1;
										}
										r = (app.gchr_y[app.plyIdx] - app.ply_old_y) / (60 / cel_move_cnt);
										if (r < 0) {
											r *= -1;
										} else if (r == 0) {
											r = 1;
										}
										f = q + r;
									}
									msgSkipFlg = 0;
									g = 0;
									// For each step, e is set if countdown 1268 is 0 when the step
									// begins. A 0 becomes -1, so it fires once, and positive
									// values drop by guardMinus with a floor of 0. Example:
									// 1268=10, guardMinus 8, f=2 gives 2 and then 0, without an
									// encounter until the next call. Once the gauge 1253 reaches 0
									// or below, encounter_init runs and the remaining steps are
									// dropped.
									for (g = 0; g < f; g++) {
										msgSkipFlg++;
										if (app.scr_hensu[1268] == 0) {
											e = 1;
										}
										if (app.scr_hensu[1268] >= 0) {
											if (app.scr_hensu[1268] == 0) {
												app.scr_hensu[1268] = -1;
											} else {
												app.scr_hensu[1268] -= (short) guardMinus;

												if (app.scr_hensu[1268] < 0) {
													app.scr_hensu[1268] = 0;
												}
											}
										}
										app.scr_hensu[1253] -= (short) guardMinus;
										if (app.scr_hensu[1253] <= 0) {
											encounter_init(app);
											break;
										}
									}
									if (e != 0) {
										e = app.gchr_x[app.plyIdx] / app.map_cel_size;
										chk = app.gchr_y[app.plyIdx] / app.map_cel_size;
										// 478 holds the chosen group, and -1 means no battle. Sea
										// movement (flag 37 equal to 1) uses
										// sea_monster_group_get; otherwise the land area is used,
										// and srnd picks one of that area's groups. Area 0, for
										// example, can only give group 1.
										app.scr_hensu[478] = -1;
										if (app.scr_flg[37] == 1) {
											f = sea_monster_group_get(app,e,chk);
											g = srnd(app) % map_monster_group_tbl[f].Length;
											app.scr_hensu[478] = map_monster_group_tbl[f][g];
										} else if (monster_group_get(app,e,chk,0) >= 0) {
											f = monster_group_get(app,e,chk,0);
											if (f != -1) {
												g = srnd(app) % map_monster_group_tbl[f].Length;
												app.scr_hensu[478] = map_monster_group_tbl[f][g];
											}
										}
										// With C# precedence this cancels the group when the 1255
										// timer is running and monster_lv_chk returns 0 for the
										// cell's enemy data, or whenever equipment 206 is worn.
										if (app.scr_hensu[1255] != 0 && monster_lv_chk(app,app.map_emy_data[e][chk]) == 0 || all_chr_soubi_chk(app,206,0)!=0) {
											app.scr_hensu[478] = -1;
										}
										// Area state 1 cancels every other encounter that reaches
										// this point, toggling 1269 between 1 and 0.
										if (encDirFlg != 0) {
											if (app.scr_hensu[1269] == 0) {
												app.scr_hensu[1269] = 1;
												app.scr_hensu[478] = -1;
											} else {
												app.scr_hensu[1269] = 0;
											}
										}
										// A group survived the checks: the battle effect, effect
										// mode and sound start, and ply_next_pos_init runs.
										if (app.scr_hensu[478] >= 0) {
											efe_set(app,KEY_DIR_8 ,KEY_DIR_SC_UP,0,0,0);
											app.map_effect_mode = 1;
											snd_req_sub(app,KEY_DIR_16 ,1);
											iKeyRot = 1;
											ply_next_pos_init(app);
										}
									}
								}
							}
						}
					}
				}
			}
		}
		// Runs even when no encounter logic ran. The timer 1255 counts down by steps; at zero it
		// sets eat data KEY_DIR_29 plus encount_off_mode, clears the mode and reinitialises the
		// encounter state. Timer 1257 ends with eat data 61.
		if (app.scr_msg_wait == 0 && app.chr_mov_flg == 0) {
			Update_Counter(app,1258,msgSkipFlg);
			if (app.scr_hensu[1255] > 0 && iKeyRot == 0) {
				app.scr_hensu[1255] -= (short)msgSkipFlg;
				if (app.scr_hensu[1255] <= 0) {
					set_eat_data(app,0,(KEY_DIR_29 + app.encount_off_mode));
					app.scr_hensu[1255]	=0;
					app.encount_off_mode	=0;
					encounter_init(app);
				}
			}
			if (app.scr_hensu[1257] > 0 && iKeyRot == 0) {
				app.scr_hensu[1257] -= (short)msgSkipFlg;
				if (app.scr_hensu[1257] <= 0) {
					set_eat_data(app,0,61);
					app.scr_hensu[1257]	=0;
				}
			}
		}
	}
	/// <summary>
	/// With scr_flg[71] at zero the part index is stored directly and no banner starts; otherwise
	/// map_name_chk may start one.
	/// </summary>
	private void map_name_idx2_reset(GameLib app) {
		map_savplace2_chk(app);
		if (app.scr_flg[71] == 0) {
			app.map_name_idx2 = app.scr_hensu[407];
		} else {
			map_name_chk(app,app.scr_hensu[421],app.scr_hensu[407]);
		}
	}

	/// <summary>
	/// Part index 407 defaults to 0. When the current map's table has pairs, the scroll-stop area
	/// at the player's position is matched against them; a table {3,1,5,2} with stop area 5 gives
	/// 407=2, and no match leaves 0.
	/// </summary>
	private void map_savplace2_chk(GameLib app) {
		app.scr_hensu[407] = 0;
		if (map_area_name_tbl[app.scr_hensu[460]][0] != -1) {
			int i;
			int stop_area = map_stop_area_chk2(app,app.gchr_x[app.plyIdx],app.gchr_y[app.plyIdx]);
			if (stop_area != -1) {
				int loop = map_area_name_tbl[app.scr_hensu[460]].Length >> 1;
				for(i = 0; i < loop; i++) {
					if (map_area_name_tbl[app.scr_hensu[460]][i*2] == stop_area) {
						app.scr_hensu[407] = map_area_name_tbl[app.scr_hensu[460]][i*2+1];
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// idx 999 counts as area 0. A changed area or part is only recorded and shown when neither
	/// map_name_cancel nor flag 169 is set, and only idx&gt;0 with idx2&gt;=0 starts phase 1 from
	/// alpha 0. Otherwise the banner is hidden, the ids are stored and both cancel flags are
	/// cleared, so a cancel suppresses one change.
	/// </summary>
	private void map_name_chk(GameLib app, int idx, int idx2) {
		if (idx == 999) {
			idx = 0;
		}
		if (app.map_name_idx != idx || app.map_name_idx2 != idx2) {
			if (app.map_name_cancel == 0 && app.scr_flg[169] == 0) {
				app.map_name_idx = idx;
				app.map_name_idx2 = idx2;
				if (idx > 0 && idx2 >= 0) {
					app.map_name_pos_x = 480;
					app.map_name_pos_x2 = 0;
					app.map_disp_col = 0;
					app.map_disp_col_time = 0;
					app.map_name_x = 79;
					app.map_name_y = 226;
					app.map_name_pha = 1;
					app.map_name_cnt = KEY_DIR_SHARP;
					app.map_name_alpha = 0;
				} else {
					app.map_name_pha = 0;
				}
				return;
			}
		}
		app.map_name_pha = 0;
		app.map_name_idx = idx;
		app.map_name_idx2 = idx2;
		app.map_name_cancel = 0;
		app.scr_flg[169] = 0;
	}

	/// <summary>
	/// Called each frame. While a banner is active and eveChrCnt&gt;0, scr_flg[71] first counts
	/// down as a delay. Phase 1 slides the text toward map_name_pos_x, brightens it and raises
	/// alpha by 10 per frame until the counter drops below KEY_DIR_20. Phase 2 holds until the
	/// counter drops below 14. Phase 3 slides back, darkens, fades during its last 10 frames and
	/// ends below 0.
	/// </summary>
	private void map_name_ctrl(GameLib app) {
		if (app.map_name_pha != 0 && app.eveChrCnt > 0) {
			if (app.scr_flg[71] > 0) {
				app.scr_flg[71]--;
				return;
			}
			int red;
			int green;
			int blue;
			if (app.map_name_pha == 1) {
				if (app.map_name_cnt < KEY_DIR_20) {
					app.map_name_x = app.map_name_pos_x;
					app.map_name_pha = 2;
					app.map_disp_col = 0xFFFFFF;
					// A map_disp_col_time of 14 means the letters are fully spread in
					// map_name_draw.
					app.map_disp_col_time = 14;
					app.map_name_alpha = 100;
				} else {
					app.map_name_x += KEY_DIR_16;
					if (app.map_name_x > app.map_name_pos_x) {
						app.map_name_x = app.map_name_pos_x;
					}
					app.map_name_cnt--;
					int t = KEY_DIR_4 * app.map_disp_col_time;
					blue = t;
					green = t;
					red = t;
					app.map_disp_col = (red << KEY_DIR_2) | (green << 8) | blue;
					app.map_disp_col_time++;
					app.map_name_alpha += 10;
					if (app.map_name_alpha > 100) {
						app.map_name_alpha = 100;
					}
				}
			} else if (app.map_name_pha == 2) {
				if (app.map_name_cnt < 14) {
					app.map_name_pha = 3;
				} else {
					app.map_name_cnt--;
				}
			} else if (app.map_name_pha == 3) {
				if (app.map_name_cnt < 0) {
					app.map_name_pha = 0;
					app.map_disp_col = 0;
				} else {
					app.map_name_x -= KEY_DIR_16;
					app.map_name_cnt--;
					int tt = KEY_DIR_4 * app.map_disp_col_time;
					blue = tt;
					green = tt;
					red = tt;
					app.map_disp_col = (red << KEY_DIR_2) | (green << 8) | blue;
					app.map_disp_col_time--;
					if (app.map_name_cnt < 10) {
						app.map_name_alpha -= 10;
						if (app.map_name_alpha < 0) {
							app.map_name_alpha = 0;
						}
					}
				}
			}
			if (app.map_name_pha != 0) {
				map_name_draw(app,app.map_name_idx,app.map_name_x,0,app.map_name_y,app.map_name_idx2);
				app.map_rewrite_flg = 1;
			}
		} else if (!Scr_lock_chk(app) && (app.worpFlg == 0 || app.worpFlg >= 3)) {
			int tmp11 = app.scr_hensu[407];
			map_savplace2_chk(app);
			if (app.map_name_idx != app.scr_hensu[421] || tmp11 != app.scr_hensu[407]) {
				map_name_chk(app,app.scr_hensu[421],app.scr_hensu[407]);
			}
		}
	}

	/// <summary>
	/// Nothing is drawn while either screenshot timer runs. Four 2-pixel lines, white above black,
	/// are centred on x=480, each half being x&gt;&gt;1 wide. The alpha byte is
	/// 255*map_name_alpha/100, so an alpha of 50 gives 127, shifted by KEY_DIR_10.
	/// </summary>
	private void map_name_draw(GameLib app, int idx, int x, int x2, int y, int idx2) {
		if (screen_shot_timer > 0 || screen_shot_timer2 > 0) {
			return;
		}
		__setColor(app,0xFFFFFF);
		fillRectRGB(480 - (x >> 1), y, (x >> 1), 2, (0xFFFFFF | (((255 * app.map_name_alpha / 100) & 255) << KEY_DIR_10)), 0, 1);
		fillRectRGB(480, y, (x >> 1), 2, (0xFFFFFF | (((255 * app.map_name_alpha / 100) & 255) << KEY_DIR_10)), 0, 1);
		fillRectRGB(480 - (x >> 1), y + KEY_DIR_30 + 4, (x >> 1), 2, (0xFFFFFF | (((255 * app.map_name_alpha / 100) & 255) << KEY_DIR_10)), 0, 1);
		fillRectRGB(480, y + KEY_DIR_30 + 4, (x >> 1), 2, (0xFFFFFF | (((255 * app.map_name_alpha / 100) & 255) << KEY_DIR_10)), 0, 1);
		__setColor(app,0);
		fillRectRGB(480 - (x >> 1), y + 2, (x >> 1), 2, (0 | (((255 * app.map_name_alpha / 100) & 255) << KEY_DIR_10)), 0, 1);
		fillRectRGB(480, y + 2, (x >> 1), 2, (0 | (((255 * app.map_name_alpha / 100) & 255) << KEY_DIR_10)), 0, 1);
		fillRectRGB(480 - (x >> 1), y + KEY_DIR_30 + 2 + 4, (x >> 1), 2, (0 | (((255 * app.map_name_alpha / 100) & 255) << KEY_DIR_10)), 0, 1);
		fillRectRGB(480, y + KEY_DIR_30 + 2 + 4, (x >> 1), 2, (0 | (((255 * app.map_name_alpha / 100) & 255) << KEY_DIR_10)), 0, 1);
		setFont(0,KEY_DIR_12);
		if (app.map_name_cnt >= 1) {
			__setColor(app,app.map_disp_col);
			setHutiColor(app,0);
			// The banner text is the area name, text no343 and the part name, indexed by
			// map_name_idx and map_name_idx2.
			string tmp0 = map_str[idx] + GTEXT.TEXT.no343 + map_str_sub[idx][idx2];
			// Until time 14 the characters are drawn in pairs from both ends, with offsets from
			// 480 scaled by time/14, so at time 7 each sits halfway out. An odd middle character
			// stays at 480. From 14 on, the whole string is drawn at once.
			if (app.map_disp_col_time < 14) {
				int tmp1 = tmp0.Length;
				for(int i = 0; i < (tmp1 >> 1); i++) {
					string tmp2 = tmp0[i].ToString();
					drawString_sub(app,tmp2,480+((int)((((double)(i*KEY_DIR_10 - (tmp1-1) * KEY_DIR_SC_UP) * app.map_disp_col_time/14)))),237,5);
					tmp2 = tmp0[tmp1 - i - 1].ToString();
					drawString_sub(app,tmp2,480+((int)((((double)((tmp1-i-1)*KEY_DIR_10 - (tmp1-1) * KEY_DIR_SC_UP) * app.map_disp_col_time/14)))),237,5);
				}
				if ((tmp1 & 0x01) != 0) {
					string tmp2 = tmp0[(tmp1 >> 1)].ToString();
					drawString_sub(app,tmp2,480,237,5);
				}
			} else {
				drawString_sub(app,tmp0,480,237,5);
			}
		}
		// Puts the font size back after the banner.
		setFont(0,KEY_DIR_6);
	}

	/// <summary>
	/// Deletes image slots 0, KEY_DIR_SC_UP, 14, KEY_DIR_1 and KEY_DIR_2; map_chr_img_set below
	/// loads "set" into slot 0 and "set1" into slot KEY_DIR_SC_UP.
	/// </summary>
	private void map_chr_img_free(GameLib app) {
		image_delete(app,0);
		image_delete(app,KEY_DIR_SC_UP);
		image_delete(app,14);
		image_delete(app,KEY_DIR_1);
		image_delete(app,KEY_DIR_2);
	}

	private void map_chr_img_set(GameLib app, int map_num) {
		image_ptn_set_name_png(app,"set",0,null,-1,2,KEY_ALL_WORK_IDX);
		image_ptn_set_name_png(app,"set1",KEY_DIR_SC_UP,null,-1,KEY_DIR_7,KEY_ALL_WORK_IDX);
	}

	/// <summary>
	/// Rebuilds the list from scratch with its count at 1498. It takes owned items 0-329 whose
	/// item_dat_tbl[i][0] has any of the bits 0xB0, then owned key items 0-61, stored as 330+i. cnt
	/// follows the count.
	/// </summary>
	private void have_item_list_init(GameLib app) {
		short [] work = app.scr_hensu;
		int i43 = 1498;
		int i44 = 0;
		int i, cnt;
		short tmpIdx= (short) i44;
		work[i43] = (short) i44;
		cnt = tmpIdx;
		for (i = 0; i < 330; i++) {
			if (app.scr_flg[720+i] != 0 && (item_dat_tbl[i][0] & 0xB0) != 0) {
				app.scr_hensu[1499+cnt] = (short) i;
				app.scr_hensu[1498] += 1;
				cnt++;
			}
		}
		for (i = 0; i < 62; i++) {
			if (app.scr_flg[600+i] != 0) {
				app.scr_hensu[1499+cnt] = (short) (i + 330);
				app.scr_hensu[1498] += 1;
				cnt++;
			}
		}
	}

	/// <summary>
	/// Linear search; returns 1 if item_no is in the list and 0 if not.
	/// </summary>
	private int have_item_list_chk(GameLib app, int item_no) {
		int i;
		int hit = 0;
		for(i = 0; i < app.scr_hensu[1498]; i++) {
			if (app.scr_hensu[1499 + i] == item_no) {
				hit = 1;
				break;
			}
		}
		return hit;
	}

	/// <summary>
	/// Appends with no duplicate check; calls are ignored once the count reaches 450.
	/// </summary>
	private void have_item_list_add(GameLib app, int item_no) {
		if (app.scr_hensu[1498] < 450) {
			int max = app.scr_hensu[1498];
			app.scr_hensu[1499+max] = (short) item_no;
			app.scr_hensu[1498]++;
		}
	}

	/// <summary>
	/// Compacts the list, keeping in order only the entries whose owned flag is still above zero.
	/// Items below 330 use scr_flg[720+n] and key items use scr_flg[600+n-330].
	/// </summary>
	private void have_item_list_reset(GameLib app) {
		int i, len;
		int dat;
		short [] tmp = new short[210];
		len = 0;
		for(i = 0; i < app.scr_hensu[1498]; i++) {
			if (app.scr_hensu[1499+i] < 330) {
				dat = app.scr_flg[720 + app.scr_hensu[1499+i]];
			} else {
				dat = app.scr_flg[600 + (app.scr_hensu[1499+i] - 330)];
			}
			if (dat > 0) {
				tmp[len] = app.scr_hensu[1499+i];
				len++;
			}
		}
		for(i = 0; i < len; i++) {
			app.scr_hensu[1499+i] = tmp[i];
		}
		app.scr_hensu[1498] = (short) len;
	}

	/// <summary>
	/// Resets the count, because item_list_make_sub only appends.
	/// </summary>
	private void item_list_make(GameLib app, int item_grp) {
		app.have_item_list_max = 0;
		item_list_make_sub(app,item_grp);
	}

	/// <summary>
	/// Group 0 lists owned items 0-89, group 5 key items as 330+i, group 3 items 260-289, group 9
	/// items 240-259 and group 8 items 226-239. Group 1 takes the weapon slots in scr_hensu[1865..]
	/// that are not -1, sorts them, maps each to its low byte + 90 and sets the shop price to 0.
	/// Any other group uses the item_base_tbl ranges, so group 2 covers 170-225.
	/// </summary>
	private void item_list_make_sub(GameLib app, int item_grp) {
		int i;
		if (item_grp == 0) {
			for(i = 0; i < 90; i++) {
				if (app.scr_flg[720 + i] > 0) {
					app.have_item_list[app.have_item_list_max++] = (short)i;
				}
			}
		} else if (item_grp == 5) {
			for(i = 0; i < 62; i++) {
				if (app.scr_flg[600 + i] != 0) {
					app.have_item_list[app.have_item_list_max++] = (short)(i + 330);
				}
			}
		} else if (item_grp == 3) {
			for(i = 260; i < 290; i++) {
				if (app.scr_flg[720 + i] > 0) {
					app.have_item_list[app.have_item_list_max++] = (short)i;
				}
			}
		} else if (item_grp == 9) {
			for(i = 240; i < 260; i++) {
				if (app.scr_flg[720 + i] > 0) {
					app.have_item_list[app.have_item_list_max++] = (short)i;
				}
			}
		} else if (item_grp == 8) {
			for(i = 226; i < 240; i++) {
				if (app.scr_flg[720 + i] > 0) {
					app.have_item_list[app.have_item_list_max++] = (short)i;
				}
			}
		} else if (item_grp == 1) {
			for(i = 0; i < get_now_wep_have_max(app); i++) {
				if (app.scr_hensu[1865 + i] != -1) {
					app.shop_item_list[app.have_item_list_max++] = (short)i;
				}
			}
			wep_sort_list(app,app.shop_item_list,0,app.have_item_list_max);
			for(i = 0; i < app.have_item_list_max; i++) {
				app.have_item_list[i] = (short)((app.scr_hensu[1865 + app.shop_item_list[i]] & 0xFF) + 90);
				app.shop_price_list[i] = 0;
			}
		} else {
			int a = item_base_tbl[item_grp];
			int b = item_base_tbl[item_grp + 1];
			for (i = a; i < b; i++) {
				if (app.scr_flg[720 + i] != 0) {
					app.have_item_list[app.have_item_list_max] = (short) i;
					app.have_item_list_max++;
				}
			}
		}
	}
	/// <summary>
	/// Adds data to counter idx or records it, then re-checks trophies for idx. Counters accessed
	/// through sint_* cap at 99999999. Short counters cap at 9999, and 3750 at 999. 1264 and 1171
	/// keep the largest value, up to 999999999; 1173 and 1170 keep the largest value, up to 9999.
	/// Some cases recount owned items or flags and ignore data.
	/// </summary>
	private void Update_Counter(GameLib app, int idx, int data) {
		switch (idx) {
		case 1258:
			sint_add(app,app.scr_hensu,1258,data);
			data = sint_get(app,app.scr_hensu,1258);
			if (data >= 99999999) {
				sint_set(app,app.scr_hensu,1258,99999999);
			}
			break;
		case 1260:
			sint_add(app,app.scr_hensu,1260,data);
			data = sint_get(app,app.scr_hensu,1260);
			if (data >= 99999999) {
				sint_set(app,app.scr_hensu,1260,99999999);
			}
			break;
		case 1262:
			sint_add(app,app.scr_hensu,1262,data);
			data = sint_get(app,app.scr_hensu,1262);
			if (data >= 99999999) {
				sint_set(app,app.scr_hensu,1262,99999999);
			}
			break;
		case 1264:
			if (data > 999999999) {
				data = 999999999;
			}
			if (data > sint_get(app,app.scr_hensu,1264)) {
				sint_set(app,app.scr_hensu,1264,data);
			}
			break;
		case 1267:
			app.scr_hensu[1267] += (short) data;
			if (app.scr_hensu[1267] >= 9999) {
				app.scr_hensu[1267] = 9999;
			}
			break;
		case 1234:
			sint_add(app,app.scr_hensu,1234,data);
			data = sint_get(app,app.scr_hensu,1234);
			if (data >= 99999999) {
				sint_set(app,app.scr_hensu,1234,99999999);
			}
			break;
		case 1236:
			sint_add(app,app.scr_hensu,1236,data);
			data = sint_get(app,app.scr_hensu,1236);
			if (data >= 99999999) {
				sint_set(app,app.scr_hensu,1236,99999999);
			}
			break;
		case 1168:
			sint_add(app,app.scr_hensu,1168,data);
			data = sint_get(app,app.scr_hensu,1168);
			if (data >= 99999999) {
				sint_set(app,app.scr_hensu,1168,99999999);
			}
			break;
		case 1173:
			if (data > app.scr_hensu[1173]) {
				app.scr_hensu[1173] = (short) data;
				if (app.scr_hensu[1173] >= 9999) {
					app.scr_hensu[1173] = 9999;
				}
			}
			break;
		case 1170:
			if (data > app.scr_hensu[1170]) {
				app.scr_hensu[1170] = (short) data;
				if (app.scr_hensu[1170] >= 9999) {
					app.scr_hensu[1170] = 9999;
				}
			}
			break;
		case 1198:
			app.scr_hensu[1198] += (short) data;
			if (app.scr_hensu[1198] >= 9999) {
				app.scr_hensu[1198] = 9999;
			}
			break;
		case 1210:
			app.scr_hensu[1210] += (short) data;
			if (app.scr_hensu[1210] >= 9999) {
				app.scr_hensu[1210] = 9999;
			}
			break;
		case 1171:
			if (data > 999999999) {
				data = 999999999;
			}
			if (data > sint_get(app,app.scr_hensu,1171)) {
				sint_set(app,app.scr_hensu,1171,data);
			}
			break;
		case 1199:
			app.scr_hensu[1199] += (short) data;
			if (app.scr_hensu[1199] >= 0) {
				app.scr_hensu[1199] = 0;
			}
			break;
		case 3487:
			app.scr_hensu[3487] = 0;
			int i, j;
			// Four groups of three flags; cnt reaches 3 only at j=2, so each fully set group adds
			// one and a pattern like 1,1,0 adds nothing.
			for (i = 0; i < 4; i++) {
				int cnt = 0;
				for (j = 0; j < 3; j++) {
					if (app.scr_flg[KEY_ALL_WORK_IDX + i*3 + j] != 0) {
						cnt++;
					}
					if (cnt == 3) {
						app.scr_hensu[3487]++;
					}
				}
			}
			break;
		case 1200:
			app.scr_hensu[1200] = 0;
			for(i= 240; i < 260; i++) {
				if (get_have_item_num(app,i,0) != 0) {
					app.scr_hensu[1200]++;
				}
			}
			break;
		case 3488:
			app.scr_hensu[3488] = 0;
			for(i = 290; i < 330; i++) {
				if (get_have_item_num(app,i,0) != 0) {
					app.scr_hensu[3488]++;
				}
			}
			break;
		case 1209:
			app.scr_hensu[1209] += (short) data;
			if (app.scr_hensu[1209] >= 9999) {
				app.scr_hensu[1209] = 9999;
			}
			break;
		case 928:
			sint_add(app,app.scr_hensu,928,data);
			data = sint_get(app,app.scr_hensu,928);
			if (data >= 99999999) {
				sint_set(app,app.scr_hensu,928,99999999);
			}
			break;
		case 1246:
			sint_add(app,app.scr_hensu,1246,data);
			data = sint_get(app,app.scr_hensu,1246);
			if (data >= 99999999) {
				sint_set(app,app.scr_hensu,1246,99999999);
			}
			break;
		case 3694:
			sint_add(app,app.scr_hensu,3694,data);
			data = sint_get(app,app.scr_hensu,3694);
			if (data >= 99999999) {
				sint_set(app,app.scr_hensu,3694,99999999);
			}
			break;
		case 3765:
			sint_add(app,app.scr_hensu,3765,data);
			data = sint_get(app,app.scr_hensu,3765);
			if (data >= 99999999) {
				sint_set(app,app.scr_hensu,3765,99999999);
			}
			break;
		case 924:
			app.scr_hensu[924] += (short) data;
			if (app.scr_hensu[924] >= 9999) {
				app.scr_hensu[924] = 9999;
			}
			break;
		case 3499:
			app.scr_hensu[3499] += (short) data;
			if (app.scr_hensu[3499] >= 9999) {
				app.scr_hensu[3499] = 9999;
			}
			break;
		case 3750:
			app.scr_hensu[3750] += (short) data;
			if (app.scr_hensu[3750] >= 999) {
				app.scr_hensu[3750] = 999;
			}
			break;
		default:
			break;
		}
		trophy_data_chk(app,idx);
	}

	/// <summary>
	/// idx -1 re-checks all 12 counters in work; any other idx checks just that one, inside an
	/// analytics init/exec pair. A rank flag is only written when a threshold is met, so a lower
	/// value never lowers it; for example, 30000 steps in 1258 sets flag 160 to 2.
	/// </summary>
	private void trophy_data_chk(GameLib app, int idx) {
		int i;
		long dat;
		int [] work = new int[]{1258, 1260, 1262, 1173, 1170, 1246, 1264 ,1171 , 1267, 1240, 1166, 1239};
		int len = 1;
		int idx2;
		if (idx == -1) {
			len = work.Length;
		}
		for(i = 0; i < len; i++) {
			if (idx == -1) {
				idx2 = work[i];
			} else {
				idx2 = idx;
			}
			tropy_data_analytics_achivement_init(app);
			switch (idx2) {
			case 1258:
				dat = sint_get(app,app.scr_hensu,1258);
				tropy_data_analytics_achivement_req(app,idx2,160);
				if (dat >= 50000) {
					app.scr_flg[160] = 3;
				} else if (dat >= 25000) {
					app.scr_flg[160] = 2;
				} else if (dat >= 5000) {
					app.scr_flg[160] = 1;
				}
				break;
			case 1260:
				dat = sint_get(app,app.scr_hensu,1260);
				break;
			case 1262:
				dat = sint_get(app,app.scr_hensu,1262);
				break;
			case 1264:
				dat = slong_get(app,app.scr_hensu,1264);
				tropy_data_analytics_achivement_req(app,idx2,163);
				if (dat >= 20000) {
					app.scr_flg[163] = 3;
				} else if (dat >= 8000) {
					app.scr_flg[163] = 2;
				} else if (dat >= 3000) {
					app.scr_flg[163] = 1;
				}
				break;
			case 1267:
				dat = app.scr_hensu[1267];
				tropy_data_analytics_achivement_req(app,idx2,161);
				if (dat >= 150) {
					app.scr_flg[161] = 3;
				} else if (dat >= 100) {
					app.scr_flg[161] = 2;
				} else if (dat >= 50) {
					app.scr_flg[161] = 1;
				}
				break;
			case 1173:
				dat = app.scr_hensu[1173];
				tropy_data_analytics_achivement_req(app,idx2,162);
				if (dat >= 50) {
					app.scr_flg[162] = 3;
				} else if (dat >= 30) {
					app.scr_flg[162] = 2;
				} else if (dat >= 15) {
					app.scr_flg[162] = 1;
				}
				break;
			case 1170:
				dat = app.scr_hensu[1170];
				break;
			case 1171:
				dat = sint_get(app,app.scr_hensu,1171);
				break;
			case 1240:
				dat = sint_get2(app,app.scr_hensu,1240,1241,1242);
				break;
			case 1239:
				dat = app.scr_hensu[1239];
				tropy_data_analytics_achivement_req(app,idx2,164);
				if (dat >= 50) {
					app.scr_flg[164] = 3;
				} else if (dat >= KEY_MANUVA) {
					app.scr_flg[164] = 2;
				} else if (dat >= 11) {
					app.scr_flg[164] = 1;
				}
				break;
			case 1246:
				dat = sint_get(app,app.scr_hensu,1246);
				break;
			case 1166:
				dat = sint_get(app,app.scr_hensu,1166);
				break;
			case 1210:
				dat = app.scr_hensu[1210];
				tropy_data_analytics_achivement_req(app,idx2,165);
				if (dat >= 50) {
					app.scr_flg[165] = 2;
				} else if (dat >= KEY_MANUVA) {
					app.scr_flg[165] = 1;
				}
				break;
			default:
				break;
			}
			tropy_data_analytics_achivement_exec(app);
		}
	}
}
