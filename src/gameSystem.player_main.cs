/*
 * Runs one frame of control for the field player character chosen by scr_hensu[4085], and returns
 * 0, or 10 after a main-character swap. It first turns newly cleared sub-quests and queued item or
 * skill notices into one request per frame, then ticks counters that other frames arm, such as
 * chg_key_flgw, now_mov_flg and last_sepa_cnt. Three modes take the whole frame and return early:
 * the airship glide and descent, the fairy line catching up while mov_yuka_wait is set, and the
 * hop that rotates the front character. Otherwise, when gctrl_gchr_think returns 0, it handles
 * contact events at the end of each step, remaps pad and touch keys, runs menu and action
 * shortcuts, turns keys into a direction for gctrl_gchr_move and retries blocked moves. Last,
 * frames that set dmg_yuka_chk test the floor under the player against map_dmg_ptn_tbl and hurt
 * the party once per tile. The class fields declared here keep their values between calls.
 */
using UnityEngine;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	static long game_q_save_flg;
	/// <summary>
	/// Each moving frame sets this to 1, so the save waits one idle frame. Trace: a moving frame
	/// gives flag 1 and wait 1; idle frame one drops wait to 0; idle frame two sees flag &gt; 0
	/// and, if scr_hensu[422] is 0, saves.
	/// </summary>
	long game_q_save_wait;
	/// <summary>
	/// Incremented once per call. It gets one extra tick when the free-input path finds that more
	/// than one frame passed since that path last ran.
	/// </summary>
	long game_synch_timer;
	/// <summary>
	/// Value of game_synch_timer the last time the free-input path ran; used only for that gap
	/// test.
	/// </summary>
	long game_synch_timer_old;
	/// <summary>
	/// Counts releases of the select key after a press, held at a ceiling of 2.
	/// </summary>
	int mag_trg_cnt;
	/// <summary>
	/// Set to 1 on a select press and cleared, with a bump of mag_trg_cnt, on the first later frame
	/// in which select is neither pressed nor held.
	/// </summary>
	int mag_trg_flg;
	// Per map art (gctrl_map_png_idx_get): the first and last damage-floor pattern and the layer
	// they are on; -1: the map has none.
	int[,] map_dmg_ptn_tbl = { { -1, -1, 0 }, { 2, 2, 0 }, { -1, -1, 0 }, { -1, -1, 0 } };
	int old_select_out_flg;
	/// <summary>
	/// Cleared every time the zoom effect is reset below; while it is nonzero, key-driven movement
	/// in the genFlg stage is skipped.
	/// </summary>
	int pinch_flg;
	/// <summary>
	/// Early returns all give 0, since retVal only becomes 10 in the swap branch. Callers can
	/// therefore treat 10 as the one signal that ply_main_chg ran this frame.
	/// </summary>
	private int gctrl_player_main(GameLib app)
	{
		sbyte srpFlg = 0;
		sbyte pushFlg = 0;
		// Set when mov_flo_dis_chk reports the player on a moving floor; the action-9 key branch
		// then refuses to start.
		sbyte floMoveFlg = 0;
		sbyte eveWalkFlg = 0;
		// Notices are only raised while no script lock is active and no message is waiting, so
		// they never interrupt a running message.
		if (!Scr_lock_chk(app) && app.scr_msg_wait == 0)
		{
			int i;
			// Sub-quests 0 to 9 use guard flags scr_hensu[221..230]; setting the guard means each
			// clear is queued once. Example: quest 3 cleared with scr_hensu[224] still 0 moves
			// que_keep_max from 0 to 1 and stores 3 in row 0, column 1.
			for (i = 0; i < 10; i++)
			{
				if (SubQuestClearCheck(app, i) && app.scr_hensu[221 + i] == 0)
				{
					app.que_keep_max++;
					app.scr_hensu[221 + i] = 1;
					app.que_keep_data[app.que_keep_max - 1, 1] = (short)i;
				}
			}
			// Quests 10 to 12 follow the same rule with guard flags scr_hensu[231..233] and store
			// 10 + i.
			for (i = 0; i < 3; i++)
			{
				if (SubQuestClearCheck(app, 10 + i) && app.scr_hensu[231 + i] == 0)
				{
					app.que_keep_max++;
					app.scr_hensu[231 + i] = 1;
					app.que_keep_data[app.que_keep_max - 1, 1] = (short)(10 + i);
				}
			}
			// The queue is read last-in first-out: the newest row is shown, its name is taken from
			// quest_name_tbl[100 + num], and the scr_hensu[254]/[251] request pair is written.
			// Returning right away limits the player to one notice per frame; with two queued
			// rows, row 1 is shown first and row 0 on a later frame.
			if (app.que_keep_max != 0)
			{
				int num = (int)app.que_keep_data[app.que_keep_max - 1, 1];
				app.eve_chr_num = 0;
				app.code_put_work_str[0] = quest_name_tbl[100 + num];
				app.scr_hensu[254] = KEY_DIR_24;
				app.scr_hensu[251] = 1;
				app.scr_hensu[1256] = 1;
				app.que_keep_max -= 1;
				return 0;
			}
			// Same pop for eat_keep_data. Column 0 chooses the name table, 0 for item_nam_tbl and
			// anything else for skill_name_tbl, and column 1 is the index into it. scr_hensu[1256]
			// is cleared here where the quest path sets it to 1.
			if (app.eat_keep_max != 0)
			{
				app.scr_hensu[1256] = 0;
				if (app.eat_keep_data[app.eat_keep_max - 1, 0] == 0)
				{
					app.code_put_work_str[0] = item_nam_tbl[(int)app.eat_keep_data[app.eat_keep_max - 1, 1]];
				}
				else
				{
					app.code_put_work_str[0] = skill_name_tbl[(int)app.eat_keep_data[app.eat_keep_max - 1, 1]];
				}
				app.eve_chr_num = 0;
				app.scr_hensu[254] = KEY_DIR_24;
				app.scr_hensu[251] = 1;
				app.eat_keep_max -= 1;
				return 0;
			}
		}
		// Clamp to 0..8, then count down, in that order. Example: 12 becomes 8 and then 7 in the
		// same frame; -3 skips the decrement and is raised to 0.
		if (app.ply_next_pos_set_wait > 8)
		{
			app.ply_next_pos_set_wait = 8;
		}
		if (app.ply_next_pos_set_wait > 0)
		{
			app.ply_next_pos_set_wait -= 1;
		}
		if (app.ply_next_pos_set_wait < 0)
		{
			app.ply_next_pos_set_wait = 0;
		}
		// talkIdx is -1 for no contact and -2 after the fall-state action starts, so later tests
		// for exactly -1 skip talking in that frame.
		int talkIdx = -1;
		int targetIdx = -1;
		int retVal = 0;
		// Set when a slide or push continues without keys, so ply_srp_cnt drops by only one per
		// frame at the end.
		int srpDone = 0;
		game_synch_timer += 1L;
		app.map_top_obj_wind = 0;
		// dmg_yuka_chk is raised to 1 or 2 further down and consumed by the floor-damage block at
		// the end of the call.
		app.dmg_yuka_chk = 0;
		if (old_select_out_flg > 0)
		{
			old_select_out_flg = 0;
		}
		// Detects a select release: the flag armed on a press is only turned into a count on a
		// frame with no select bit in joy or joyTrg.
		if (((app.joyTrg | app.joy) & _KEY_DIR_SELECT) == 0L)
		{
			if (mag_trg_flg != 0)
			{
				mag_trg_flg = 0;
				mag_trg_cnt += 1;
				if (mag_trg_cnt > 1)
				{
					mag_trg_cnt = 2;
				}
			}
		}
		else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L)
		{
			mag_trg_flg = 1;
		}
		// chg_key_flgw is a delay armed to 5 or 7 by the key handlers below. While positive it
		// counts down; at 0, chg_key_flg is cleared once chg_not_cnt and last_sepa_cnt have also
		// run out; a negative value forces both back to 0.
		if (app.chg_key_flgw == 0L)
		{
			if (app.chg_not_cnt == 0 && app.last_sepa_cnt == 0)
			{
				app.chg_key_flg = 0L;
			}
		}
		else if (app.chg_key_flgw > 0L)
		{
			app.chg_key_flgw -= 1L;
		}
		else
		{
			app.chg_key_flgw = 0L;
			app.chg_key_flg = 0L;
		}
		// now_mov_flg counts down to 0 and never stays negative; while positive, the blocked-move
		// limit further down shrinks to 1.
		if (app.now_mov_flg > 0)
		{
			app.now_mov_flg -= 1;
		}
		else
		{
			app.now_mov_flg = 0;
		}
		if (app.first_suberi_flg > 0)
		{
			app.first_suberi_flg -= 1;
		}
		app.chr_ind_spd = 0;
		app.move_masu_flg = 0;
		// With bits 2 and 128 of scr_hensu[4084] both set, the sub character is moved along with
		// the player, see the second gctrl_gchr_move call, and move_masu_flg is 2.
		if ((app.scr_hensu[4084] & 2) != 0 && (app.scr_hensu[4084] & 128) != 0)
		{
			app.move_masu_flg = 2;
		}
		if ((app.joy & _KEY_DIR_SELECT) == 0L)
		{
			app.select_cnt = 0;
		}
		app.map_rewrite_flg = 1;
		if (app.last_sepa_cnt > 0)
		{
			app.last_sepa_cnt -= 1;
		}
		if (app.ply_next_pos_wait > 0)
		{
			app.ply_next_pos_wait -= 1;
		}
		// Everything below indexes per-character arrays with this value.
		app.plyIdx = (sbyte)app.scr_hensu[4085];
		// Pixels per step, from a 60-pixel cell split into cel_move_cnt steps; for instance 60 / 4
		// = 15. Positions tested with % 60 and / 60 below use the same cell.
		int stepSpd = 60 / cel_move_cnt;
		// townFlg is only read in the else branch near the end, where it keeps the select press
		// from raising magTrg.
		int townFlg = (int)app.town_in_flg;
		if (chk_ply_spc(app, app.plyIdx, 0) != 0 || chk_ply_spc(app, app.plyIdx, 4) != 0)
		{
			townFlg = 1;
		}
		if (move_play_chk(app, app.plyIdx))
		{
			return retVal;
		}
		// After a move event with exactly one moving character, control waits while scr_msg_wait
		// is 3 or 9.
		if (app.move_aft_eve != -1 && app.move_chr_cnt == 1)
		{
			if (app.scr_msg_wait == 3 || app.scr_msg_wait == 9)
			{
				return retVal;
			}
		}
		// scr_hensu[5859] is a request to open the menu at selMnu 9 with the same setup as the
		// _KEY_DIR_1 shortcut below. Clearing it first makes it fire once. The player's position
		// and facing are copied to scr_hensu[455], [456] and [1271] before the menu opens.
		if (!Scr_lock_chk(app) && app.scr_msg_wait == 0 && app.scr_hensu[5859] != 0)
		{
			app.scr_hensu[5859] = 0;
			app.mnuFlg = KEY_DIR_SHARP;
			app.sftKeyChg2 = 0;
			app.scr_hensu[258] = 1;
			app.scr_hensu[455] = (short)app.gchr_object_x[app.plyIdx];
			app.scr_hensu[456] = (short)app.gchr_object_y[app.plyIdx];
			app.scr_hensu[1271] = (short)app.gchr_muki[app.plyIdx];
			app.selMnu = 9;
			app.player_max = (sbyte)player_num_get(app);
			app.map_name_pha = 0;
			app.itemIdxSta = 0;
			app.itemIdx = 0;
			app.show_stat_sel = 0;
			app.show_chr = 0;
			app.selGrp = 0;
			app.selSys = 0;
			app.selCurPos = -1;
			app.selCurSubPos = -1;
			app.item_use_mode = 0;
			app.use_item_num = -1;
			app.use_item_chr = -1;
			app.selEqu = 0;
			app.selUse = 0;
			app.selSubMnu = 0;
			app.jidou_muki = -1;
			app.menu_act_time = -1;
			app.sub_cock_draw_cancel_flg = 0;
			app.scut_kakin_shop_flg = 1;
			shared_data.key_spr_not_draw = 1;
			cock_half_wait_init(app);
			ply_next_pos_init(app);
			menu_koukoku_clear_init(app);
			app.cptDrw &= -67108865;
			app.sftKeyChg = 0;
			return retVal;
		}
		if (app.scr_flg[59] != 0)
		{
			app.scr_flg[59] = 0;
		}
		// One-shot lookup after arrival: whatever character gctrl_chr_idx_search finds at the
		// player's own position becomes now_hit_chr_num. If it is the warp character, its hit
		// index goes to now_hit_worp_idx and a second search with the extra argument 1 looks for
		// another character. The contact checks below use both records so standing on the arrival
		// tile does not start its event again.
		if (app.ply_atr_now_eve_set_flg)
		{
			int foundIdx = gctrl_chr_idx_search(app, app.plyIdx, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], 4);
			if (foundIdx == (int)app.worp_chr_idx)
			{
				app.now_hit_worp_idx = (short)app.worp_hit_idx;
				foundIdx = gctrl_chr_idx_search_sub(app, app.plyIdx, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], 4, 1);
			}
			if (foundIdx >= 0)
			{
				app.now_hit_chr_num = (short)foundIdx;
				app.makParCnt = 0;
			}
			app.ply_atr_now_eve_set_flg = false;
		}
		// The airship mode stays active while any of these three values is nonzero and returns
		// every frame, so no other control runs during it.
		if (app.air_ship_addy != 0 || app.air_ship_obj_x != 0 || app.air_ship_obj_y != 0)
		{
			app.sftKeyChg = 0;
			app.sftKeyChg2 = 0;
			// Glides toward air_ship_obj_x by one step per frame, facing 2 when moving left and 0
			// when moving right, and snaps when within one step. Example with step 15, x 100 and
			// target 160: 115, 130, 145, then the gap of 15 snaps to 160 and the target is cleared
			// to 0, which ends the X glide.
			if (app.air_ship_obj_x != 0)
			{
				int distX = (int)(app.air_ship_obj_x - app.gchr_x[app.plyIdx]);
				int stepX = 60 / cel_move_cnt;
				if (distX < 0)
				{
					distX *= -1;
					stepX *= -1;
					app.gchr_muki[app.plyIdx] = 2;
				}
				else if (distX > 0)
				{
					app.gchr_muki[app.plyIdx] = 0;
				}
				int newX;
				if (distX <= 60 / cel_move_cnt)
				{
					newX = (int)app.air_ship_obj_x;
					app.air_ship_obj_x = 0;
				}
				else
				{
					newX = (int)app.gchr_x[app.plyIdx] + stepX;
				}
				// The three position stores are kept equal; ply_fmov_x holds the same value scaled
				// by 65536 as 16.16 fixed point.
				app.gchr_x[app.plyIdx] = (app.gchr_object_x[app.plyIdx] = (short)newX);
				app.ply_fmov_x[app.plyIdx] = newX * 65536;
			}
			// Same glide on Y, facing 1 when y decreases and 3 when it increases.
			if (app.air_ship_obj_y != 0)
			{
				int distY = (int)(app.air_ship_obj_y - app.gchr_y[app.plyIdx]);
				int stepY = 60 / cel_move_cnt;
				if (distY < 0)
				{
					distY *= -1;
					stepY *= -1;
					app.gchr_muki[app.plyIdx] = 1;
				}
				else if (distY > 0)
				{
					app.gchr_muki[app.plyIdx] = 3;
				}
				int newY;
				if (distY <= 60 / cel_move_cnt)
				{
					newY = (int)app.air_ship_obj_y;
					app.air_ship_obj_y = 0;
				}
				else
				{
					newY = (int)app.gchr_y[app.plyIdx] + stepY;
				}
				app.gchr_y[app.plyIdx] = (app.gchr_object_y[app.plyIdx] = (short)newY);
				app.ply_fmov_y[app.plyIdx] = newY * 65536;
			}
			// Only after both targets are reached does the height offset move by air_ship_addy per
			// frame. With addy -12 from the landing key, an offset of 96 reaches 0 in 8 frames.
			if (app.air_ship_obj_x == 0 && app.air_ship_obj_y == 0)
			{
				app.air_ship_ofy = (sbyte)(app.air_ship_ofy + app.air_ship_addy);
				// On reaching the ground: if airship_oriru_chk(app, 0) returns 0, addy is set back
				// to KEY_DIR_SC_UP; otherwise the descent stops. It then posts KEY_DIR_26 through
				// the request pair when scr_flg[KEY_DIR_23] is 5, or KEY_DIR_15 with the landing
				// spot stored in gchr_x/y[2], scr_hensu[405]/[406] and ride slot 1.
				if (app.air_ship_ofy <= 0)
				{
					app.air_ship_ofy = 0;
					if (airship_oriru_chk(app, 0) == 0)
					{
						app.air_ship_addy = KEY_DIR_SC_UP;
					}
					else
					{
						app.air_ship_addy = 0;
						if (app.scr_flg[KEY_DIR_23] == 5)
						{
							app.scr_hensu[254] = KEY_DIR_26;
							app.scr_hensu[251] = 1;
						}
						else
						{
							app.scr_hensu[254] = KEY_DIR_15;
							app.scr_hensu[251] = 1;
							app.scr_hensu[405] = (short)(app.gchr_x[2] = app.gchr_x[app.plyIdx]);
							app.scr_hensu[406] = (short)(app.gchr_y[2] = app.gchr_y[app.plyIdx]);
							world_ride_pos_set(app, 1, 0, app.scr_hensu[405]);
							world_ride_pos_set(app, 1, 1, app.scr_hensu[406]);
							map_bgm_req_set(app);
						}
						encounter_init(app);
					}
				}
				else if (app.air_ship_ofy >= 96)
				{
					app.air_ship_ofy = 96;
					app.air_ship_addy = 0;
				}
			}
			return retVal;
		}
		// sys_save[KEY_DIR_16] == 0 is the mode in which diagonals are folded away and checks
		// require whole 60-pixel cells; the fairy line is only handled in that mode.
		if (app.sys_save[KEY_DIR_16] == 0)
		{
			// fairy_end_flg 2 freezes player control for the frame.
			if (app.fairy_end_flg == 2)
			{
				return retVal;
			}
			// While mov_yuka_wait is nonzero the method always returns at the end of this block,
			// whatever the fairy state.
			if (app.mov_yuka_wait != 0)
			{
				if (app.fairy_end_flg != 0)
				{
					// scr_flg[74] at 0 cancels the fairy catch-up at once.
					if (app.scr_flg[74] == 0)
					{
						app.fairy_end_flg = 0;
					}
					else if (app.fairy_end_flg == 1)
					{
						fairy_move_chk(app, app.gchr_spd[app.plyIdx], 0);
						fairy_move_chk(app, app.gchr_spd[app.plyIdx], 0);
						fairy_move_chk(app, app.gchr_spd[app.plyIdx], 0);
						int logX = (int)app.gchr_x[app.plyIdx];
						int logY = (int)app.gchr_y[app.plyIdx];
						int i;
						for (i = 0; i < 3; i++)
						{
							if (app.fairy_log_x[i] != -1)
							{
								int difX = (logX - (int)app.fairy_log_x[i]) % 60;
								int difY = (logY - (int)app.fairy_log_y[i]) % 60;
								if (difX != 0 || difY != 0)
								{
									app.fairy_log_x[i] += difX;
									app.fairy_log_y[i] += difY;
								}
								logX = app.fairy_log_x[i];
								logY = app.fairy_log_y[i];
							}
						}
						// Logged positions become the walk targets; a target still at -1 falls
						// back to the fairy's current position, and a facing logged as 0 or more
						// is applied.
						app.fairy_obj_x[0] = (short)app.fairy_log_x[0];
						app.fairy_obj_y[0] = (short)app.fairy_log_y[0];
						app.fairy_obj_x[1] = (short)app.fairy_log_x[1];
						app.fairy_obj_y[1] = (short)app.fairy_log_y[1];
						app.fairy_obj_x[2] = (short)app.fairy_log_x[2];
						app.fairy_obj_y[2] = (short)app.fairy_log_y[2];
						for (i = 0; i < 3; i++)
						{
							if (app.fairy_obj_x[i] == -1)
							{
								app.fairy_obj_x[i] = app.fairy_x[i];
								app.fairy_obj_y[i] = app.fairy_y[i];
							}
							if (app.fairy_vec_log[i + 1] >= 0)
							{
								app.fairy_muki[i] = (sbyte)app.fairy_vec_log[i + 1];
								app.fairy_disp_muki[i] = (sbyte)app.fairy_muki[i];
							}
						}
						app.fairy_end_flg = 3;
					}
					else
					{
						int doneCnt = 0;
						int i;
						if (app.fairy_narabi[0] >= 0)
						{
							for (i = 0; i < 3; i++)
							{
								if ((app.fairy_x[i] == app.fairy_obj_x[i] && app.fairy_y[i] == app.fairy_obj_y[i]) || app.fairy_narabi[i] == -1)
								{
									doneCnt++;
								}
							}
						}
						else
						{
							doneCnt = 3;
						}
						if (doneCnt >= 3)
						{
							doneCnt = 0;
							if (app.fairy_narabi[0] >= 0)
							{
								for (i = 0; i < 3; i++)
								{
									if ((app.fairy_x[i] == app.gchr_x[app.plyIdx] && app.fairy_y[i] == app.gchr_y[app.plyIdx]) || app.fairy_narabi[i] == -1)
									{
										doneCnt++;
									}
								}
							}
							else
							{
								doneCnt = 3;
							}
							// When all three stand on the player's tile, the catch-up ends and
							// mov_yuka_wait is cleared. Otherwise, from the back, each fairy not
							// already at the player takes the target and facing of the one ahead,
							// so the line advances one slot per finished step.
							if (doneCnt >= 3)
							{
								app.scr_flg[74] = 0;
								app.fairy_end_flg = 0;
								app.mov_yuka_wait = 0;
							}
							else
							{
								for (i = 2; i >= 1; i--)
								{
									if (app.fairy_obj_x[i] != app.gchr_x[app.plyIdx] || app.fairy_obj_y[i] != app.gchr_y[app.plyIdx])
									{
										app.fairy_obj_x[i] = app.fairy_obj_x[i - 1];
										app.fairy_obj_y[i] = app.fairy_obj_y[i - 1];
										app.fairy_muki[i] = app.fairy_muki[i - 1];
										app.fairy_disp_muki[i] = (sbyte)app.fairy_muki[i];
									}
								}
							}
						}
					}
				}
				return retVal;
			}
		}
		// Front-character hop, started further down by setting top_chg_flg to 1 and an upward
		// speed in gchr_object_z. It returns every frame until the height falls back to 0.
		if (app.top_chg_flg != 0)
		{
			app.top_chg_flg += 1;
			// Gravity pyon_spd_tbl[5][1] is applied only on counts up to 3 and from KEY_DIR_SC_UP
			// on; between them the height is held.
			if (app.top_chg_flg <= 3 || app.top_chg_flg >= KEY_DIR_SC_UP)
			{
				app.gchr_object_z[app.plyIdx] -= pyon_spd_tbl[5][1];
				app.gchr_z[app.plyIdx] += (int)app.gchr_object_z[app.plyIdx];
				if (app.gchr_z[app.plyIdx] <= 0)
				{
					app.gchr_z[app.plyIdx] = 0;
				}
			}
			// Counts 4 to 11 turn the facing by -1 each: 0, 3, 2, 1, 0, 3, 2, 1, 0, so after 8
			// turns the character faces the way it started.
			if (app.top_chg_flg >= 4 && app.top_chg_flg <= 11)
			{
				app.gchr_muki[app.plyIdx] -= 1;
				if (app.gchr_muki[app.plyIdx] < 0)
				{
					app.gchr_muki[app.plyIdx] = 3;
				}
			}
			// On count 7 the leader stored in scr_hensu[1219] is replaced by the next one in party
			// order from scr_hensu[430 + n], wrapping at player_num_get. In the grid mode the
			// fairy order is reset, and the player's image pattern is updated.
			if (app.top_chg_flg == 7)
			{
				int narabiIdx = btl_narabi_idx_get(app, app.scr_hensu[1219]);
				narabiIdx++;
				if (narabiIdx >= player_num_get(app))
				{
					narabiIdx = 0;
				}
				app.scr_hensu[1219] = app.scr_hensu[430 + narabiIdx];
				if (app.sys_save[KEY_DIR_16] == 0)
				{
					fairy_narabi_reset(app);
				}
				app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[1219]);
			}
			if (app.gchr_z[app.plyIdx] == 0)
			{
				app.top_chg_flg = 0;
				app.gchr_object_z[app.plyIdx] = 0;
			}
			return retVal;
		}
		// When bits 1024 and 2048 of the player's gchr_flg are clear and neither the heal nor the
		// riremito phase runs, the soft-key modes become 2 and 5; scr_flg[219] turns the first
		// back off.
		if ((app.gchr_flg[app.plyIdx] & 3072) == 0 && app.heal_auto_pha == 0 && app.riremito_pha == 0)
		{
			app.sftKeyChg = 2;
			app.sftKeyChg2 = 0;
			app.sftKeyChg2 = 5;
			if (app.scr_flg[219] != 0)
			{
				app.sftKeyChg = 0;
			}
		}
		if (app.sys_save[KEY_DIR_16] == 0)
		{
			// In the grid mode, holding select with the settings in sys_save[KEY_DIR_ANA_ALL2] and
			// sys_save[KEY_DIR_14] > 1 drops the stored auto direction.
			if (!Scr_lock_chk(app) && app.scr_msg_wait == 0 && app.sys_save[KEY_DIR_ANA_ALL2] != 0 && app.sys_save[KEY_DIR_14] > 1 && (app.joy & _KEY_DIR_SELECT) != 0L)
			{
				app.jidou_muki = -1;
			}
		}
		else if (((app.joy | app.joyTrg) & -202L) != 0L && GSYS.route_ctrl_init(3) != 0)
		{
			app.next_key_trg = app.joyTrg;
			ply_next_pos_init(app);
		}
		if (app.menu_open_flg != 0)
		{
			hard_key_ctrl(app);
		}
		// All normal control lives in this branch; a nonzero think result or 0 HP leads to the
		// small else branch near the end.
		if (gctrl_gchr_think(app, app.plyIdx, 1) == 0 && app.gchr_hp[app.plyIdx] > 0)
		{
			if (app.next_key_trg != -1L)
			{
				app.joy = (app.joyTrg = app.next_key_trg);
			}
			app.next_key_trg = -1L;
			// scr_hensu[412]/[413] follow the player's position only while scr_hensu[460] is 0 or
			// less.
			if (app.scr_hensu[460] <= 0)
			{
				app.scr_hensu[412] = (short)app.gchr_x[app.plyIdx];
				app.scr_hensu[413] = (short)app.gchr_y[app.plyIdx];
			}
			// The mask -193 clears bits 64 and 128 of gchr_flg, the same bits later set with |=
			// 192.
			if (app.ply_efe_cnt < 0)
			{
				app.gchr_flg[app.plyIdx] &= -193;
			}
			// Stored as plyIdx + 1, so 0 can stand for no player.
			app.scr_flg[10] = (sbyte)(1 + app.plyIdx);
			app.ply_fal_flg = 0;
			// iniMesFlg 1 writes 4, any other nonzero value writes KEY_DIR_8 and calls
			// eve_msg_go_chk, through the request pair; the flag is one-shot and the frame ends
			// here.
			if (app.iniMesFlg != 0)
			{
				if (app.iniMesFlg == 1)
				{
					app.scr_hensu[254] = 4;
				}
				else
				{
					app.scr_hensu[254] = KEY_DIR_8;
					eve_msg_go_chk(app);
				}
				app.scr_hensu[251] = 1;
				app.iniMesFlg = 0;
				return retVal;
			}
			if (app.flo_idx_max > 0 && ply_status_chk(app, 2))
			{
				if (mov_flo_dis_chk(app, app.plyIdx, 0, 0) > 0)
				{
					floMoveFlg = 1;
					app.sftKeyChg2 = 0;
				}
			}
			// ply_fal_flg was cleared a few lines up, so here it is nonzero only if a call made
			// since then set it. A second fall signal upgrades it to 2 and sets SYS_KEY_BUTTON_ON
			// in scr_hensu[4084] unless bit 2 is set.
			if (map_fal_chk(app, app.plyIdx) != 0)
			{
				if (app.ply_fal_flg != 0)
				{
					app.ply_fal_flg = 2;
					if ((app.scr_hensu[4084] & 2) == 0)
					{
						app.scr_hensu[4084] |= SYS_KEY_BUTTON_ON;
					}
				}
				else
				{
					mov_flo_dis_chk(app, app.plyIdx, 0, 0);
				}
			}
			else if (app.ply_fal_flg != 0 || (app.ply_slw_cnt[app.plyIdx] <= 0 && app.scr_flg[KEY_DIR_3] != 0))
			{
				int modX = (int)(app.gchr_x[app.plyIdx] % (short)(60 / cel_move_cnt));
				int modY = (int)(app.gchr_y[app.plyIdx] % (short)(60 / cel_move_cnt));
				if (modX != 0)
				{
					app.gchr_object_x[app.plyIdx] -= (short)modX;
					app.gchr_x[app.plyIdx] = app.gchr_object_x[app.plyIdx];
				}
				if (modY != 0)
				{
					app.gchr_object_y[app.plyIdx] -= (short)modY;
					app.gchr_y[app.plyIdx] = app.gchr_object_y[app.plyIdx];
				}
			}
			if (app.ply_slw_cnt[app.plyIdx] <= 0 && app.scr_flg[KEY_DIR_3] != 0)
			{
				app.scr_flg[2] = 0;
			}
			app.worpWalkOld = app.worpWalk;
			// Runs once per finished step (bit 4 of player_walk_end_flg) when nothing is pushed.
			// worpWalk counts the forced warp steps left, cut to 2 when touch_mov_cel_chk reports.
			if (app.pshChr == -1 && (app.player_walk_end_flg & 4) != 0)
			{
				if (app.worpWalk != 0)
				{
					if (touch_mov_cel_chk(app, app.plyIdx, 0) != 0 && app.worpWalk > 2)
					{
						app.worpWalk = 2;
					}
					app.worpWalk -= 1;
				}
				app.player_walk_end_flg = 0;
				if (app.gchr_hp[app.plyIdx] <= 0)
				{
					return retVal;
				}
				app.worp_on_flg = 0;
				if (app.ms_lock_cnt > 0)
				{
					talkIdx = -1;
				}
				else
				{
					// Contact check in the movement direction. In scr_flg[KEY_DIR_23] modes 2 and
					// 5 only characters of type 11 count; in all other modes type 11 is ignored.
					// Move type KEY_DIR_3 never counts.
					talkIdx = talk_chk(app, app.plyIdx, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], (int)app.gchr_move_muki[app.plyIdx], 0);
					if (talkIdx > 0)
					{
						if (app.scr_flg[KEY_DIR_23] != 2 && app.scr_flg[KEY_DIR_23] != 5 && app.gchr_char_type[talkIdx] == 11)
						{
							talkIdx = -1;
						}
						else if ((app.scr_flg[KEY_DIR_23] == 2 || app.scr_flg[KEY_DIR_23] == 5) && app.gchr_char_type[talkIdx] != 11)
						{
							talkIdx = -1;
						}
						else if (app.gchr_move_type[talkIdx] == KEY_DIR_3)
						{
							talkIdx = -1;
						}
					}
				}
				// A warp character is ignored while now_hit_worp_idx still equals worp_hit_idx,
				// and the character recorded on arrival is ignored too. Each record is cleared
				// only once the player no longer touches it, so an event starts again only after
				// the player leaves and returns.
				int hitIdx = talkIdx;
				if (talkIdx == (int)app.worp_chr_idx)
				{
					if (app.now_hit_worp_idx == app.worp_hit_idx)
					{
						talkIdx = -1;
					}
				}
				else if (hitIdx < 0 || hitIdx != (int)app.now_hit_chr_num)
				{
					app.now_hit_worp_idx = -1;
				}
				if (talkIdx == (int)app.now_hit_chr_num)
				{
					talkIdx = -1;
				}
				else if (hitIdx < 0 || hitIdx != (int)app.worp_chr_idx || app.now_hit_worp_idx != app.worp_hit_idx)
				{
					app.now_hit_chr_num = -1;
				}
				// bk_talk_id remembers the last contact: with no contact it is set to -1 so the
				// next touch counts as new, and touching the same character, or one
				// swt_on_off_chr_chk pairs with it, is suppressed.
				if (talkIdx < 0)
				{
					app.bk_talk_id = (sbyte)talkIdx;
					app.makParCnt = 0;
				}
				else
				{
					app.scr_move_flg = 4;
					if (talkIdx == (int)app.bk_talk_id || swt_on_off_chr_chk(app, talkIdx, (int)app.bk_talk_id) != 0)
					{
						talkIdx = -1;
					}
				}
				// A new contact starts at most one event. Move type 5, unless its image is 8,
				// starts nothing and only raises flo_ply_sub_flg if it moves, and map_floor_chk
				// mode 2 blocks it. Move type KEY_DIR_2 writes 58 through the request pair with
				// the character in scr_hensu[261]; otherwise Scr_event_go_chk decides.
				if (talkIdx != -1 && talkIdx != (int)app.bk_talk_id)
				{
					app.bk_talk_id = (sbyte)talkIdx;
					if (app.gchr_move_type[talkIdx] == 5 && app.gchr_image_num[talkIdx] != 8)
					{
						if (app.gchr_spd[talkIdx] > 0)
						{
							app.flo_ply_sub_flg = 2;
						}
						talkIdx = (app.bk_talk_id = -1);
					}
					else if (map_floor_chk(app, app.plyIdx, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], (int)app.gchr_muki[app.plyIdx], 2) != 0)
					{
						talkIdx = (app.bk_talk_id = -1);
					}
					else
					{
						app.scr_hensu[262] = (short)app.plyIdx;
						if (app.gchr_move_type[talkIdx] == KEY_DIR_2)
						{
							app.scr_hensu[261] = (short)talkIdx;
							app.scr_hensu[254] = 58;
							app.scr_hensu[251] = 1;
						}
						else if (Scr_event_go_chk(app, (short)talkIdx))
						{
							app.msg_next_lock = 1;
							app.ply_plt_cnt = 0;
							app.map_name_pha = 0;
							app.jidou_muki = -1;
							if (talkIdx != (int)app.worp_chr_idx)
							{
								// Every event character except the warp one gets the suction
								// request; in the grid mode the warp character's bk_talk_id is
								// reset so it can fire again.
								scr_eve_move_suikomi_req(app, (sbyte)talkIdx, (int)app.plyIdx);
							}
							if (app.sys_save[KEY_DIR_16] == 0 && talkIdx == (int)app.worp_chr_idx)
							{
								app.bk_talk_id = -1;
							}
						}
						else
						{
							talkIdx = (app.bk_talk_id = -1);
						}
					}
				}
				else if (app.ply_fal_flg == 2)
				{
					// With no contact while falling (state 2), scr_hensu[4084] having (bits & 5)
					// == 4 or bit 8 starts action 9, and talkIdx -2 keeps the talk branch below
					// from running this frame.
					if ((app.scr_hensu[4084] & 5) == 4 || (app.scr_hensu[4084] & 8) != 0)
					{
						ply_act_init(app, app.plyIdx, 9);
						talkIdx = -2;
					}
				}
				else
				{
					// Plain step end: talk_chk mode 3 in the facing direction, then bit 32768 of
					// gchr_flg is cleared. When ply_act_flg is -1, encounter_chk runs and, in the
					// grid mode on an exact cell, the floor check is armed.
					talk_chk(app, app.plyIdx, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], (int)app.gchr_muki[app.plyIdx], 3);
					app.gchr_flg[app.plyIdx] &= -32769;
					if (app.ply_act_flg == -1)
					{
						encounter_chk(app);
						if (app.sys_save[KEY_DIR_16] == 0 && app.gchr_x[app.plyIdx] % 60 == 0 && app.gchr_y[app.plyIdx] % 60 == 0)
						{
							app.dmg_yuka_chk = 1;
						}
					}
				}
				// Every fifth finished step calls spc_key_set(app, 0L, 0, 2): the counter goes 1
				// to 5, then restarts at 0.
				app.not_srip_cnt += 1;
				if (app.not_srip_cnt > 4)
				{
					app.not_srip_cnt = 0;
					spc_key_set(app, 0L, 0, 2);
				}
				boots_ctrl(app);
			}
			// scr_hensu[4084] bit KEY_DIR_SHARP or a sub jump takes priority over talking and
			// input; ply_buf_chk is cleared unless bit KEY_DIR_18 is also set.
			if ((app.scr_hensu[4084] & KEY_DIR_SHARP) != 0 || app.ply_sub_jmp_flg != 0)
			{
				if ((app.scr_hensu[4084] & KEY_DIR_18) == 0)
				{
					app.ply_buf_chk = 0;
				}
			}
			else if (eveWalkFlg != 0)
			{
				app.chr_eve_pos_x = (short)app.gchr_x[app.plyIdx];
				app.chr_eve_pos_y = (short)app.gchr_y[app.plyIdx];
				ply_act_init(app, app.plyIdx, 11);
			}
			else if (talkIdx == -1 && app.map_effect_mode == 0)
			{
				// Releases the previous talk partner's facing lock before looking for a new one.
				if (app.gchr_talk_id != -1)
				{
					app.gchr_talk_flg[app.gchr_talk_id] = -1;
					app.gchr_talk_id = -1;
				}
				// A precomputed neighbour in gchr_rinsetu_idx wins; otherwise talk_chk mode 1
				// looks in the move direction, and when not sliding it looks again in the facing
				// direction. ship_btn_ctrl receives that character, or else the SYS_KEY_BUTTON_ON
				// check result.
				if (gchr_rinsetu_idx == -1)
				{
					talkIdx = talk_chk(app, app.plyIdx, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], (int)app.gchr_move_muki[app.plyIdx], 1);
				}
				else
				{
					talkIdx = gchr_rinsetu_idx;
				}
				if (app.ply_srp_cnt == 0 && talkIdx == -1)
				{
					talkIdx = talk_chk(app, app.plyIdx, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], (int)app.gchr_muki[app.plyIdx], 1);
				}
				if (talkIdx == -1)
				{
					ship_btn_ctrl(app, talk_chk(app, app.plyIdx, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], (int)app.gchr_move_muki[app.plyIdx], SYS_KEY_BUTTON_ON));
				}
				else
				{
					ship_btn_ctrl(app, talkIdx);
				}
				if (app.gchr_think_cnt[app.plyIdx] == 0 || (tnk_act_chk(app, app.plyIdx) && app.pshChr == -1))
				{
					// While a looping mover waits with message state 3 or 9, pressing select while
					// touching that mover ends its loop.
					if (app.move_lop_chr >= 0 && (app.scr_msg_wait == 3 || app.scr_msg_wait == 9) && (app.joyTrg & _KEY_DIR_SELECT) != 0L)
					{
						talkIdx = chr_touch_chk(app, app.plyIdx, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx]);
						if (talkIdx == (int)app.move_lop_chr)
						{
							move_lop_end_set(app, (int)app.move_lop_chr);
						}
						app.genFlg = 0;
					}
					else if (app.scr_msg_wait == 0 && app.play_lock_cnt == 0 && srpFlg == 0 && app.ply_efe_cnt < 0 && pushFlg == 0)
					{
						shared_data.sys_window_flg |= KEY_DIR_2;
						// Adds one tick when this path was skipped in between. Example: old 10 and
						// timer 13 give a gap of 3, the timer becomes 14, and old is set to 14.
						int synchDiff = (int)(game_synch_timer - game_synch_timer_old);
						if (synchDiff > 1)
						{
							game_synch_timer += 1L;
						}
						game_synch_timer_old = game_synch_timer;
						app.genFlg = 0;
						if (app.plyIdx == 1 && (app.joyTrg & 201326592L) != 0L && app.move_add_lock == 0)
						{
							app.ply_nor_skill_button = 0;
							app.joyTrg |= _KEY_DIR_17;
						}
						// With sys_save[KEY_DIR_SC_DN] at 0, key 67108864 becomes a hold detector:
						// while held it and its neighbour bit are removed from all four key words
						// and ply_up_cnt climbs. The frame it reaches KEY_DIR_6, on foot, key
						// 16777216 is fired instead. On release after any hold, the count resets
						// and player 0 gets 67108864 as a press.
						if (app.sys_save[KEY_DIR_SC_DN] == 0)
						{
							if ((app.joy & 67108864L) != 0L || (app.joyTrg & 67108864L) != 0L || (app.joyAddTrg & 67108864L) != 0L || (app.joyAdd & 67108864L) != 0L)
							{
								app.joy &= -201326593L;
								app.joyTrg &= -201326593L;
								app.joyAddTrg &= -201326593L;
								app.joyAdd &= -201326593L;
								if (app.ply_up_cnt < KEY_DIR_6)
								{
									app.ply_up_cnt += 1;
									if (app.ply_up_cnt == KEY_DIR_6 && app.scr_flg[KEY_DIR_23] == 0)
									{
										app.joy |= 16777216L;
										app.joyTrg |= 16777216L;
										app.joyAddTrg |= 16777216L;
										app.joyAdd |= 16777216L;
									}
								}
							}
							else if (app.ply_up_cnt > 0)
							{
								app.ply_up_cnt = 0;
								if (app.plyIdx == 0)
								{
									app.joyTrg |= 67108864L;
									app.joy |= 67108864L;
								}
							}
						}
						else
						{
							app.joy &= -67108865L;
							app.joyTrg &= -67108865L;
							app.joyAddTrg &= -67108865L;
							app.joyAdd &= -67108865L;
							if ((app.joyTrg & 134217728L) != 0L)
							{
								app.joy |= 67108864L;
								app.joyTrg |= 67108864L;
								app.joyAddTrg |= 67108864L;
								app.joyAdd |= 67108864L;
							}
							else if ((app.joyTrg & _KEY_DIR_14) != 0L)
							{
								app.joy |= 16777216L;
								app.joyTrg |= 16777216L;
								app.joyAddTrg |= 16777216L;
								app.joyAdd |= 16777216L;
							}
						}
						// For player 0 with scr_hensu[4084] bit KEY_DIR_SC_UP, a select press
						// becomes key 67108864, and bit 1024 is removed from joyTrg.
						if (app.plyIdx == 0 && (app.joyTrg & _KEY_DIR_SELECT) != 0L && (app.scr_hensu[4084] & KEY_DIR_SC_UP) != 0)
						{
							app.joyTrg &= -1025L;
							app.joyTrg |= 67108864L;
						}
						// Mask -566231041 removes the bits tested by the swap-key branch below.
						// Setting chg_not_cnt to 5 and dropping it once in the same frame blocks
						// them for this frame and the next four.
						if ((app.scr_hensu[4084] & 76) != 0 || app.ply_act_flg == 3 || app.ply_act_flg == 2 || app.scr_flg[1652] != 0)
						{
							app.joyTrg &= -566231041L;
							app.joyAddTrg &= -566231041L;
							app.joyAdd &= -566231041L;
							app.chg_not_cnt = 5;
						}
						if (app.chg_not_cnt > 0)
						{
							app.joyTrg &= -566231041L;
							app.joyAddTrg &= -566231041L;
							app.joyAdd &= -566231041L;
						}
						if (app.chg_not_cnt > 0)
						{
							app.chg_not_cnt -= 1;
						}
						if (app.movKey == 0 && app.worpWalk == 0 && (app.joy & DEF_KEY_MOVE) == 0L)
						{
							shared_data.menuKeyChk = _KEY_DIR_SOFT1;
						}
						// While the layer is zoomed, these presses only reset the zoom and are
						// consumed.
						if (layer_zoom[1] != 1f && (app.joyTrg & 230144L) != 0L)
						{
							efe_set(app, KEY_DIR_7, 3, 100, 0, 0);
							pinch_flg = 0;
							app.joyTrg &= -230145L;
						}
						// With the pad menu open, select is replaced by the key that sc_key_tbl
						// gives for the highlighted entry hard_key_now.
						if (app.menu_open_flg != 0 && (app.joyTrg & _KEY_DIR_SELECT) != 0L)
						{
							app.joyTrg |= sc_key_tbl[(int)app.hard_key_now];
							app.joy |= sc_key_tbl[(int)app.hard_key_now];
							app.joyOldOffTrg |= sc_key_tbl[(int)app.hard_key_now];
							app.joyTrg &= -1025L;
						}
						// Yes/no dialog of the riremito phase: a direction in joyCnt bits 192
						// toggles selAsk between 0 and 1; select or a release in joyOldOffTrg
						// confirms. In phase 1, a confirm without a SOFT1 release accepts when
						// selAsk is 0 or _KEY_DIR_4 was released; any other confirm, or a
						// _KEY_DIR_5 release, closes the dialog.
						if (app.riremito_pha != 0)
						{
							if ((app.joyCnt & 192L) != 0L)
							{
								snd_req_sub(app, KEY_DIR_9, 1);
								app.selAsk = (app.selAsk + 1 & 1);
							}
							else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || (app.joyOldOffTrg & 262400L) != 0L)
							{
								shared_data.key_spr_not_draw = 0;
								if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) == 0L && app.riremito_pha == 1)
								{
									snd_req_sub(app, KEY_DIR_10, 1);
									app.riremito_pha = 0;
									if ((app.joyOldOffTrg & _KEY_DIR_4) != 0L || app.selAsk == 0)
									{
										app.scr_hensu[254] = KEY_DIR_19;
										app.scr_hensu[251] = 1;
										app.scr_hensu[258] = 0;
										app.map_rewrite_flg = 1;
										app.sftKeyChg = 0;
										app.sftKeyChg2 = 0;
										app.not_flip_cnt = 2;
										// A negative map_escape_tbl entry for the map in
										// scr_hensu[421] sets scr_hensu[425] to 2 when it was 0;
										// only while it stays 0 are the pending event and talk
										// records dropped.
										if (map_escape_tbl[(int)app.scr_hensu[421]][0] < 0 && app.scr_hensu[425] == 0)
										{
											app.scr_hensu[425] = 2;
										}
										if (app.scr_hensu[425] == 0)
										{
											app.ply_atr_now_eve = -1;
											app.bk_talk_id = -1;
										}
									}
								}
								else
								{
									snd_req_sub(app, KEY_DIR_10, 1);
									app.riremito_pha = 0;
								}
							}
							else if (app.riremito_pha == 1 && (app.joyOldOffTrg & _KEY_DIR_5) != 0L)
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.riremito_pha = 0;
								shared_data.key_spr_not_draw = 0;
							}
							// Leaving the dialog restores soft-key modes 2 and 5 and holds the tap
							// target for 5 frames.
							if (app.riremito_pha == 0)
							{
								app.sftKeyChg = 2;
								app.sftKeyChg2 = 5;
								app.ply_next_pos_wait = 5;
							}
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && ((app.joy & _KEY_DIR_SOFT1) != 0L || (app.joyOldOffTrg & 1099511628032L) != 0L) && app.scr_flg[219] == 0)
						{
							// Opens menu 8 on a release in joyOldOffTrg. It copies position and
							// facing for restoring, loads the leader's battle model and sets the
							// directional light from btl_d_light_tbl row 0: columns 1 to 3 as
							// Euler angles, 4 as intensity, and 9 to 11 as RGB in 0..255 divided
							// by 255.
							if ((app.joyOldOffTrg & 1099511628032L) != 0L)
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.mnuFlg = KEY_DIR_18;
								app.sftKeyChg2 = 0;
								app.sftKeyChg = 0;
								app.scr_hensu[258] = 1;
								app.selMnu = 8;
								draw_2d_req_init(app);
								sel_ctrl_sub_init(app, 2, (int)app.selMnu, 10, 2, 1);
								app.scr_hensu[455] = (short)app.gchr_object_x[app.plyIdx];
								app.scr_hensu[456] = (short)app.gchr_object_y[app.plyIdx];
								app.scr_hensu[1271] = (short)app.gchr_muki[app.plyIdx];
								app.cur_col = 0;
								app.menu_soubi_jump = false;
								app.show_stat_sel = 0;
								app.show_chr = 0;
								app.show_skill_flg = 0;
								app.show_chr_sel = 0;
								app.sub_menu_flg = 0;
								app.item_chg_flg = 0;
								app.player_max = (sbyte)player_num_get(app);
								app.map_name_pha = 0;
								app.show_item_sel = 0;
								app.show_quest_sel = 0;
								app.jidou_muki = -1;
								app.genCnt = 0;
								app.menu_open_flg = 0;
								app.not_flip_cnt = 1;
								app.menu_act_time = -7;
								btl_chr_fbx_road_idx(app, btl_tairetu_idx_get(app, app.scr_hensu[1219]), 0);
								app.d_light.enabled = true;
								app.d_light.transform.rotation = Quaternion.Euler(new Vector3((float)btl_d_light_tbl[0][1], (float)btl_d_light_tbl[0][2], (float)btl_d_light_tbl[0][3]));
								app.d_light.intensity = (float)btl_d_light_tbl[0][4];
								app.d_light.color = new Color((float)btl_d_light_tbl[0][9] / 255f, (float)btl_d_light_tbl[0][10] / 255f, (float)btl_d_light_tbl[0][11] / 255f);
								app.d_light.cullingMask = 65535;
								app.sub_cock_draw_cancel_flg = 0;
								shared_data.key_spr_not_draw = 1;
								cock_half_wait_init(app);
								ply_next_pos_init(app);
								sp_chr_save(app, app.scr_hensu[460], app.scr_hensu[461]);
								wep_work_err_chk(app);
								app.top_change_menu_flg = 0;
								app.trophy_menu_flg = 0;
							}
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && (app.joy & 137439019520L) != 0L && app.sys_save[KEY_DIR_ALL] != 0)
						{
							if ((app.joyTrg & 66048L) != 0L || (app.joy & _KEY_DIR_23) != 0L)
							{
								app.pad_chg_wait = 5;
								ply_next_pos_init(app);
								if (app.menu_open_flg == 0)
								{
									snd_req_sub(app, KEY_DIR_10, 1);
									app.selMnu = 4;
									app.menu_open_flg = 1;
									app.cock_draw_alpha = 100;
									app.not_flip_cnt = 1;
									hard_key_init(app, KEY_DIR_5, 1, 2, 0, 0);
								}
								else if (app.menu_open_flg == 1)
								{
									snd_req_sub(app, KEY_DIR_10, 1);
									app.menu_open_flg = 0;
									sys_key_req_init();
									shared_data.key_spr_not_draw = 0;
								}
							}
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && (app.joy & _KEY_DIR_22) != 0L)
						{
							// Save shortcut: opens menu 10 through menu_save_init, but only while
							// scr_flg[KEY_DIR_1], scr_hensu[422] and btl_jump are all 0.
							if (app.scr_flg[KEY_DIR_1] == 0 && app.scr_hensu[422] == 0 && app.btl_jump == 0 && (app.joyTrg & _KEY_DIR_22) != 0L)
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.mnuFlg = KEY_DIR_SHARP;
								app.sftKeyChg2 = 0;
								app.scr_hensu[258] = 1;
								app.scr_hensu[455] = (short)app.gchr_object_x[app.plyIdx];
								app.scr_hensu[456] = (short)app.gchr_object_y[app.plyIdx];
								app.scr_hensu[1271] = (short)app.gchr_muki[app.plyIdx];
								app.selMnu = 10;
								app.selSys = 0;
								app.player_max = (sbyte)player_num_get(app);
								app.map_name_pha = 0;
								app.itemIdxSta = 0;
								app.itemIdx = 0;
								app.show_stat_sel = 0;
								app.show_chr = 0;
								app.selGrp = 0;
								app.selCurPos = -1;
								app.selCurSubPos = -1;
								app.item_use_mode = 0;
								app.use_item_num = -1;
								app.use_item_chr = -1;
								app.selEqu = 0;
								app.selUse = 0;
								app.selSubMnu = 0;
								app.jidou_muki = -1;
								app.menu_act_time = -1;
								app.sub_cock_draw_cancel_flg = 0;
								app.scut_save_flg = 1;
								shared_data.key_spr_not_draw = 1;
								cock_half_wait_init(app);
								draw_2d_req_init(app);
								ply_next_pos_init(app);
								menu_save_init(app);
								app.sftKeyChg = 0;
								app.menu_open_flg = 0;
								sys_key_req_init();
								app.not_flip_cnt = 1;
							}
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && ((app.menu_open_flg == 1 && (app.joy & _KEY_DIR_3) != 0L) || IsButtonDownSoftKey(107, true)))
						{
							// Switches gamPha to KEY_DIR_26, keeping the old phase in bk_gamPha,
							// only when scr_flg[138] is set and the key or soft key 107 was newly
							// pressed.
							if (app.scr_flg[138] != 0)
							{
								if ((app.joyTrg & _KEY_DIR_3) != 0L || IsButtonDownSoftKey(107, true))
								{
									snd_req_sub(app, KEY_DIR_10, 1);
									app.bk_gamPha = app.gamPha;
									app.gamPha = KEY_DIR_26;
									app.jidou_muki = -1;
									app.not_flip_cnt = 1;
									app.menu_open_flg = 0;
								}
							}
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && app.menu_open_flg == 1 && (app.joy & _KEY_DIR_4) != 0L)
						{
							// Switches gamPha to 82 with the same bookkeeping and calls
							// image_delete for index 8.
							if ((app.joyTrg & _KEY_DIR_4) != 0L)
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.bk_gamPha = app.gamPha;
								app.gamPha = 82;
								app.jidou_muki = -1;
								app.not_flip_cnt = 1;
								app.menu_open_flg = 0;
								image_delete(app, 8);
							}
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && app.menu_open_flg == 1 && (app.joy & _KEY_DIR_24) != 0L)
						{
							// This key only drops the tap target.
							if ((app.joyTrg & _KEY_DIR_24) != 0L)
							{
								ply_next_pos_init(app);
							}
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && (app.joy & _KEY_DIR_1) != 0L)
						{
							// Same menu setup as the scr_hensu[5859] request near the top, gated
							// by kakin_taiken_flg.
							if (kakin_taiken_flg && (app.joyTrg & _KEY_DIR_1) != 0L)
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.mnuFlg = KEY_DIR_SHARP;
								app.sftKeyChg2 = 0;
								app.scr_hensu[258] = 1;
								app.scr_hensu[455] = (short)app.gchr_object_x[app.plyIdx];
								app.scr_hensu[456] = (short)app.gchr_object_y[app.plyIdx];
								app.scr_hensu[1271] = (short)app.gchr_muki[app.plyIdx];
								app.selMnu = 9;
								app.player_max = (sbyte)player_num_get(app);
								app.map_name_pha = 0;
								app.itemIdxSta = 0;
								app.itemIdx = 0;
								app.show_stat_sel = 0;
								app.show_chr = 0;
								app.selGrp = 0;
								app.selSys = 0;
								app.selCurPos = -1;
								app.selCurSubPos = -1;
								app.item_use_mode = 0;
								app.use_item_num = -1;
								app.use_item_chr = -1;
								app.selEqu = 0;
								app.selUse = 0;
								app.selSubMnu = 0;
								app.jidou_muki = -1;
								app.menu_act_time = -1;
								app.sub_cock_draw_cancel_flg = 0;
								app.scut_kakin_shop_flg = 1;
								shared_data.key_spr_not_draw = 1;
								cock_half_wait_init(app);
								ply_next_pos_init(app);
								menu_koukoku_clear_init(app);
								app.cptDrw &= -67108865;
								app.sftKeyChg = 0;
							}
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && ((app.joy & _KEY_DIR_20) != 0L || IsButtonDownSoftKey(101, true)))
						{
							// Toggles sys_save[65] between 1 and 2, where any other value becomes
							// 1, then stores it with data_idx_save. This needs a loaded map
							// (map_size_x != 0) and all_img[KEY_DIR_MAX] not -1.
							if (app.map_size_x != 0 && shared_data.all_img[KEY_DIR_MAX] != -1)
							{
								if ((app.joyTrg & _KEY_DIR_20) != 0L || IsButtonDownSoftKey(101, true))
								{
									snd_req_sub(app, KEY_DIR_10, 1);
									if (app.sys_save[65] == 1)
									{
										app.sys_save[65] = 2;
									}
									else
									{
										app.sys_save[65] = 1;
									}
									data_idx_save(app, app.sys_save, 0, 0, 356);
								}
							}
						}
						else if (app.movKey == 0 && (app.scr_hensu[4084] & 1) == 0 && app.scr_hensu[430] >= 0 && app.scr_hensu[430] < 2 && app.scr_hensu[431] >= 0 && app.scr_hensu[431] < 2 && app.ply_fal_flg != 2 && app.last_sepa_cnt == 0 && ((app.joyAddTrg | app.joyAdd) & 16777216L) == 16777216L)
						{
							if ((app.scr_hensu[4084] & 2) != 0 && chr_dis_get(app, app.plyIdx, app.ply_sub_num, 0) < 60)
							{
								app.scr_hensu[4084] &= -3;
								app.ply_sub_mov_flg = 0;
								app.last_sepa_cnt = 7;
								snd_req_sub(app, KEY_DIR_10, 1);
							}
							else if ((app.scr_hensu[4084] & 2) == 0)
							{
								ply_act_init(app, app.plyIdx, 8);
								app.gchr_muki[app.ply_sub_num] = 3;
								app.last_sepa_cnt = 7;
								snd_req_sub(app, KEY_DIR_10, 1);
							}
							app.chg_key_flg = 0L;
							app.chg_key_flgw = 7L;
						}
						else if (app.movKey == 0 && (app.joyTrg & _KEY_DIR_MENU) != 0L)
						{
							snd_req_sub(app, KEY_DIR_9, 1);
							app.magSelFlg = 1;
							ply_efe_draw_clr(app);
							app.map_name_pha = 0;
							app.sftKeyChg = 3;
							app.sftKeyChg2 = 0;
							shared_data._selNum = -1;
							shared_data.syswindow_key_on_wait = 1;
							shared_data.sys_window_flg &= -17;
						}
						else if (app.movKey == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && app.menu_open_flg == 1 && (app.joy & _KEY_DIR_25) != 0L)
						{
							// Opens the yes/no dialog with selAsk 1 as default, only where
							// map_escape_tbl has a non-negative entry for the current map and
							// scr_hensu[425] is 0.
							if ((app.joyTrg & _KEY_DIR_25) != 0L && map_escape_tbl[(int)app.scr_hensu[421]][0] >= 0 && app.scr_hensu[425] == 0 && app.riremito_pha == 0)
							{
								snd_req_sub(app, KEY_DIR_10, 1);
								app.riremito_pha = 1;
								app.selAsk = 1;
								ply_next_pos_init(app);
								app.sftKeyChg = 3;
								app.sftKeyChg2 = 0;
								app.map_name_pha = 0;
								shared_data.key_spr_not_draw = 1;
								app.menu_open_flg = 0;
							}
						}
						else if (app.movKey == 0 && app.worpWalk == 0 && app.last_sepa_cnt == 0 && ((app.joyAddTrg & 566231040L) == _KEY_DIR_8 || (app.joyAddTrg & 566231040L) == _KEY_DIR_9 || (app.joyAddTrg & 566231040L) == _KEY_DIR_15))
						{
							app.chg_key_flg = 0L;
							app.chg_key_flgw = 5L;
							if ((app.scr_hensu[4084] & USER_KEY_BUTTON_MAX) == 0 && app.scr_hensu[430] >= 0 && app.scr_hensu[430] < 2 && app.scr_hensu[431] >= 0 && app.scr_hensu[431] < 2 && app.scr_flg[1652] == 0)
							{
								// If key 16777216 is also pressed and scr_hensu[4084] has (bits &
								// 5) == 4 or bit 8, action 9 starts, unless on a moving floor.
								if ((app.joyTrg & 16777216L) != 0L && ((app.scr_hensu[4084] & 5) == 4 || (app.scr_hensu[4084] & 8) != 0))
								{
									if (floMoveFlg == 0)
									{
										app.last_sepa_cnt = 6;
										ply_act_init(app, app.plyIdx, 9);
										snd_req_sub(app, KEY_DIR_10, 1);
										app.joyTrg = (app.joy = (app.joyAdd = (app.joyAddTrg = 0L)));
									}
								}
								else if ((app.scr_hensu[4084] & 1) == 0)
								{
									// A swap happens when player 0 presses _KEY_DIR_9, player 1
									// presses _KEY_DIR_8, or either presses _KEY_DIR_15. All four
									// key words are cleared so the press is not reused this frame,
									// and the method will return 10. When continue_flg is 2,
									// sp_chr_save is skipped and the cooldown is KEY_DIR_6.
									if ((app.plyIdx == 0 && (app.joyAddTrg & _KEY_DIR_9) != 0L) || (app.plyIdx == 1 && (app.joyAddTrg & _KEY_DIR_8) != 0L) || (app.joyAddTrg & _KEY_DIR_15) != 0L)
									{
										app.last_sepa_cnt = 6;
										ply_main_chg(app);
										if (app.continue_flg != 2)
										{
											sp_chr_save(app, app.scr_hensu[460], app.scr_hensu[461]);
										}
										else
										{
											app.last_sepa_cnt = KEY_DIR_6;
										}
										app.joyTrg = (app.joy = (app.joyAdd = (app.joyAddTrg = 0L)));
										snd_req_sub(app, KEY_DIR_10, 1);
										retVal = 10;
									}
								}
							}
						}
						else if (app.movKey == 0 && ((app.joyTrg & 2348810240L) != 0L || (app.joy & _KEY_DIR_SELECT) != 0L || (app.ply_next_talk_id != -1 && app.ply_next_talk_id == talkIdx && app.gchr_x[app.plyIdx] % 60 == 0 && app.gchr_y[app.plyIdx] % 60 == 0) || app.magTrg != 0 || app.mag_atk_cnt != 0))
						{
							if (layer_zoom[1] != 1f)
							{
								efe_set(app, KEY_DIR_7, 3, 100, 0, 0);
								pinch_flg = 0;
								if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
								{
									ply_next_pos_init(app);
								}
							}
							else
							{
								bool eventStarted = false;
								app.genFlg = 1;
								app.chg_key_flg = 0L;
								app.chg_key_flgw = 5L;
								// Key 67108864 lets player 0 pick a facing character of type 3, 8
								// or 10, or of type 1 with flag bit 8 clear and gchr_dmg -1, when
								// gchr_weight % 10 is above 0.
								if ((app.joyTrg & 67108864L) != 0L)
								{
									if (talkIdx != -1 && app.plyIdx == 0)
									{
										if (app.gchr_char_type[talkIdx] == 3 || app.gchr_char_type[talkIdx] == 8 || app.gchr_char_type[talkIdx] == 10 || (app.gchr_char_type[talkIdx] == 1 && (app.gchr_flg[talkIdx] & 8) == 0 && app.gchr_dmg[talkIdx] == -1))
										{
											if (app.gchr_weight[talkIdx] % 10 > 0)
											{
												targetIdx = talkIdx;
												eventStarted = false;
											}
										}
									}
								}
								else if (((app.joyNowTrg & _KEY_DIR_SELECT) != 0L && app.menu_open_flg == 0) || (app.ply_next_talk_id != -1 && app.ply_next_talk_id == talkIdx))
								{
									app.jidou_muki = -1;
									if (talkIdx != -1 && app.scr_flg[KEY_DIR_23] == 0)
									{
										if (gchr_rinsetu_idx != -1)
										{
											// A neighbour of gchr_spc_type 2 turns the player
											// toward it first; the neighbour record is used up
											// either way.
											if (app.gchr_spc_type[gchr_rinsetu_idx] == 2)
											{
												app.gchr_muki[app.plyIdx] = (sbyte)talk_dir_chk(app, (int)app.plyIdx, talkIdx);
											}
											gchr_rinsetu_idx = -1;
										}
										app.scr_hensu[262] = (short)app.plyIdx;
										eventStarted = Scr_event_go_chk(app, (short)talkIdx);
										// When the event starts, the partner's facing comes from
										// talk_dir_chk and the player faces the opposite way:
										// partner facing 1 gives (1 + 2) & 3 = 3. With no partner
										// facing, the player turns toward the partner only if move
										// and facing directions differ.
										if (eventStarted)
										{
											app.genFlg = 0;
											app.gchr_talk_id = (sbyte)talkIdx;
											app.gchr_talk_flg[talkIdx] = (sbyte)talk_dir_chk(app, talkIdx, (int)app.plyIdx);
											if (app.gchr_talk_flg[talkIdx] != -1)
											{
												app.gchr_muki[app.plyIdx] = (sbyte)(app.gchr_talk_flg[talkIdx] + 2 & 3);
											}
											else if (app.gchr_move_muki[app.plyIdx] != app.gchr_muki[app.plyIdx])
											{
												sbyte faceMuki = move_muki_get(app, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], (int)app.gchr_x[talkIdx], (int)app.gchr_y[talkIdx]);
												app.gchr_move_muki[app.plyIdx] = (app.gchr_muki[app.plyIdx] = faceMuki);
											}
											app.map_name_pha = 0;
										}
									}
									else if (app.scr_hensu[460] <= 0)
									{
										if (app.scr_flg[KEY_DIR_23] == 0)
										{
											talkIdx = talk_chk(app, app.plyIdx, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], (int)app.gchr_move_muki[app.plyIdx], SYS_KEY_BUTTON_ON);
											if (talkIdx == 2 && world_flg_ride_map_get(app, 2) != 0)
											{
												app.scr_hensu[254] = KEY_DIR_14;
												app.scr_hensu[251] = 1;
												app.air_ship_ofy = 0;
												app.air_ship_addy = KEY_DIR_SC_UP;
												app.jidou_muki = -1;
											}
											else if (talkIdx == 3 && world_flg_ride_map_get(app, 3) != 0)
											{
												app.scr_hensu[254] = KEY_DIR_25;
												app.scr_hensu[251] = 1;
												app.air_ship_ofy = 0;
												app.air_ship_addy = KEY_DIR_SC_UP;
												app.jidou_muki = -1;
											}
										}
										else if (app.scr_flg[KEY_DIR_23] == 1)
										{
											if (ship_oriru_chk(app) != 0)
											{
												app.scr_hensu[254] = KEY_DIR_13;
												app.scr_hensu[251] = 1;
												app.scr_hensu[414] = (short)(app.gchr_x[1] = app.gchr_x[app.plyIdx]);
												app.scr_hensu[415] = (short)(app.gchr_y[1] = app.gchr_y[app.plyIdx]);
												world_ride_pos_set(app, 0, 0, app.scr_hensu[414]);
												world_ride_pos_set(app, 0, 1, app.scr_hensu[415]);
												app.jidou_muki = -1;
											}
										}
										else if (app.scr_flg[KEY_DIR_23] == 2)
										{
											if (airship_oriru_chk(app, 2) != 0 && airship_oriru_chk(app, 0) != 0)
											{
												airship_ori_pos_hosei(app);
												app.air_ship_addy = -12;
												app.jidou_muki = -1;
											}
										}
										else if (app.scr_flg[KEY_DIR_23] == 5 && rikka_oriru_chk(app, 2) != 0)
										{
											airship_ori_pos_hosei(app);
											app.air_ship_addy = -12;
											app.jidou_muki = -1;
										}
									}
								}
								// With no event and no fall, the target falls back to ply_act_num,
								// or to the sub character when nothing was picked.
								if (!eventStarted && app.ply_fal_flg != 2)
								{
									if (app.ply_act_num > 0)
									{
										targetIdx = (int)app.ply_act_num;
									}
									else if (targetIdx < 0)
									{
										targetIdx = (int)app.ply_sub_num;
									}
									app.spCnt = 0;
								}
							}
						}
						else if ((app.gchr_flg[app.plyIdx] & SYS_KEY_BUTTON_MOVE_END) == 0)
						{
							app.genFlg = 1;
							if (app.q_save_flg)
							{
								q_save(app, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], (int)app.gchr_muki[app.plyIdx]);
								app.q_save_flg = false;
							}
						}
					}
					else
					{
						// Input was gated above, but movement still runs; the quick save only
						// happens with no push, no movement lock and gchr_flg bits 1024 and 2048
						// clear.
						app.genFlg = 1;
						if ((app.gchr_flg[app.plyIdx] & 3072) == 0 && app.play_lock_cnt == 0)
						{
							if (srpFlg == 0 || app.ply_srp_cnt == 0)
							{
								if (pushFlg == 0 && app.movKey == 0 && app.q_save_flg)
								{
									q_save(app, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], (int)app.gchr_muki[app.plyIdx]);
									app.q_save_flg = false;
								}
							}
						}
					}
					// Movement stage: ends with at most one gctrl_gchr_move call for the player.
					if (app.genFlg == 1)
					{
						app.gchr_think_cnt[app.plyIdx] = 0;
						int moveDir = -1;
						int moveSpd = chr_mov_spd_get(app);
						// An open pad menu wipes every key word so movement ignores it.
						if (app.menu_open_flg != 0)
						{
							app.joy = (app.joyTrg = (app.joyOld = (app.joyCnt = (app.joyCntPad = (app.joyCntPadCnt = (app.joy_wait = (app.joy_mem = (app.joyNowTrg = (app.joyPad = (app.joyOldOffTrg = 0L))))))))));
						}
						if (srpFlg == 0)
						{
							app.ply_srp_cnt = 0;
						}
						// Forced warp steps walk in the facing direction and hold joy_wait at 3 or
						// more.
						if (app.worpWalk != 0)
						{
							moveDir = (int)app.gchr_muki[app.plyIdx];
							if (app.joy_wait < 3L)
							{
								app.joy_wait = 3L;
							}
						}
						else if (app.play_lock_cnt == 0 && (srpFlg == 0 || app.ply_srp_cnt == 0) && pushFlg == 0 && app.movKey == 0 && pinch_flg == 0 && (app.joy & 50176L) == 0L)
						{
							app.itemIdx = (app.itemIdxSta = 0);
							app.player_walk_end_flg_bk = 0;
							chk_ply_spc_ctrl(app);
							shared_data.sys_window_flg |= KEY_DIR_2;
							int touchX;
							int touchY;
							// The first touch is used unless a tap on the player was recorded at
							// the current position; then the last touch is used, which lets a
							// second tap be tested.
							if (app.top_chg_x != app.gchr_x[app.plyIdx] || app.top_chg_y != app.gchr_y[app.plyIdx])
							{
								touchX = (int)first_touch_pos_x[0];
								touchY = (int)first_touch_pos_y[0];
							}
							else
							{
								touchX = (int)last_touch_pos_x[0];
								touchY = (int)last_touch_pos_y[0];
							}
							bool inCancelArea = isTapMoveCancelArea(touchX, touchY);
							clearTapMoveCancelArea();
							int newKey;
							// A touch in the cancel area drops the touch, the tap target and any
							// new key.
							if (inCancelArea)
							{
								newKey = 0;
								touch_pos_clr();
								ply_next_pos_init(app);
								nowTapMoveCancelArea = true;
							}
							else if (app.sys_save[KEY_DIR_14] > 1)
							{
								// Only newly pressed move bits count: held left plus a new up
								// press gives an old value of left, joy of left and up, and newKey
								// of up.
								newKey = (int)((app.joy ^ app.mov_joy_old) & app.joy & DEF_KEY_MOVE);
							}
							else
							{
								newKey = (int)((app.joy ^ app.mov_joy_old) & app.joy & DEF_KEY_MOVE);
								// In the grid mode a fresh key press while a tap target exists
								// cancels both the press and the target; touch_pos_chg_key can
								// then set newKey from the touch.
								if (app.sys_save[KEY_DIR_16] == 0 && newKey != 0)
								{
									if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
									{
										newKey = 0;
										app.joy = 0L;
										app.mov_joy_old = 0;
									}
									else
									{
										route_move = 0;
									}
								}
								touch_pos_chg_key(app, ref newKey, moveSpd);
								if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
								{
									app.jidou_muki = -1;
								}
							}
							// Any move input clears the tap-on-player record. Otherwise, a first
							// tap within KEY_DIR_16 of the sprite centre records the position when
							// the party has more than one member, and a second tap while the
							// player has not moved starts the hop.
							if (newKey != 0 || app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
							{
								app.top_chg_x = -1;
								app.top_chg_y = -1;
							}
							else
							{
								app.top_chg_flg = 0;
								if (app.top_chg_x != app.gchr_x[app.plyIdx] || app.top_chg_y != app.gchr_y[app.plyIdx])
								{
									if (touchX != -1 && player_num_get(app) > 1 && get_distance(app.gchr_x[app.plyIdx] + KEY_DIR_16, app.gchr_y[app.plyIdx] + KEY_DIR_16, touchX + app.scr_x, touchY + app.scr_y) < KEY_DIR_16)
									{
										app.top_chg_x = (int)app.gchr_x[app.plyIdx];
										app.top_chg_y = (int)app.gchr_y[app.plyIdx];
									}
								}
								else if (touchX != -1)
								{
									if (get_distance(app.gchr_x[app.plyIdx] + KEY_DIR_16, app.gchr_y[app.plyIdx] + KEY_DIR_16, touchX + app.scr_x, touchY + app.scr_y) < KEY_DIR_16)
									{
										app.top_chg_flg = 1;
										app.gchr_object_z[app.plyIdx] = pyon_spd_tbl[5][0];
									}
									app.top_chg_x = -1;
									app.top_chg_y = -1;
								}
							}
							// Soft key 100, when isEnableChangeFrontCharacter allows it, also
							// starts the hop.
							if (IsButtonDownSoftKey(100, isEnableChangeFrontCharacter()))
							{
								app.top_chg_flg = 1;
								app.gchr_object_z[app.plyIdx] = pyon_spd_tbl[5][0];
							}
							// A new move key while touching the player's own sprite starts the hop
							// instead of walking.
							if (newKey != 0 && player_num_get(app) > 1 && get_distance(app.gchr_x[app.plyIdx] + KEY_DIR_16, app.gchr_y[app.plyIdx] + KEY_DIR_16, touchX + app.scr_x, touchY + app.scr_y) < KEY_DIR_16)
							{
								app.top_chg_flg = 1;
								app.gchr_object_z[app.plyIdx] = pyon_spd_tbl[5][0];
								newKey = 0;
								app.joy = (app.joyTrg = 0L);
							}
							if ((newKey != 0 || (app.sys_save[KEY_DIR_14] <= 1 && touch_pos_x[0] != -1)) && layer_zoom[1] != 1f)
							{
								newKey = 0;
								app.joy = 0L;
								efe_set(app, KEY_DIR_7, 3, 100, 0, 0);
								pinch_flg = 0;
								if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
								{
									ply_next_pos_init(app);
								}
							}
							else if ((newKey != 0 || (app.sys_save[KEY_DIR_14] <= 1 && touch_pos_x[0] != -1)) && app.menu_open_flg > 0)
							{
								app.menu_open_flg = 0;
							}
							else if ((newKey & DEF_KEY_MOVE) == 0L && (app.joy & DEF_KEY_MOVE) != 0L && (app.mov_joy_old & DEF_KEY_MOVE) == (app.joy & DEF_KEY_MOVE))
							{
								moveDir = (int)app.mov_vec;
							}
							else
							{
								// Bit 128 is direction 2 (x decreases), 64 is 0, 1 is 1 (y
								// decreases) and 8 is 3, matching the facings set in the airship
								// glide. Diagonals use held and new keys: 5 is 2 with 1, 6 is 2
								// with 3, 4 is 0 with 1, and 7 is 0 with 3. Single directions need
								// a new press; ice_yuka_chk lets ice_yuka_mov_chk alter diagonals.
								int keys = (int)((app.mov_joy_old & app.joy | newKey) & DEF_KEY_MOVE);
								bool onIce = false;
								if (ice_yuka_chk(app) != 0)
								{
									onIce = true;
								}
								if ((keys & 128L) != 0L && (keys & 1L) != 0L)
								{
									moveDir = 5;
									if (onIce)
									{
										moveDir = ice_yuka_mov_chk(app, moveDir);
									}
								}
								else if ((keys & 128L) != 0L && (keys & 8L) != 0L)
								{
									moveDir = 6;
									if (onIce)
									{
										moveDir = ice_yuka_mov_chk(app, moveDir);
									}
								}
								else if ((keys & 64L) != 0L && (keys & 1L) != 0L)
								{
									moveDir = 4;
									if (onIce)
									{
										moveDir = ice_yuka_mov_chk(app, moveDir);
									}
								}
								else if ((keys & 64L) != 0L && (keys & 8L) != 0L)
								{
									moveDir = 7;
									if (onIce)
									{
										moveDir = ice_yuka_mov_chk(app, moveDir);
									}
								}
								else if ((newKey & 128L) != 0L)
								{
									moveDir = 2;
								}
								else if ((newKey & 64L) != 0L)
								{
									moveDir = 0;
								}
								else if ((newKey & 1L) != 0L)
								{
									moveDir = 1;
								}
								else if ((newKey & 8L) != 0L)
								{
									moveDir = 3;
								}
								// The grid mode folds diagonals onto their horizontal part: 4 and
								// 7 become 0, 5 and 6 become 2.
								if (app.sys_save[KEY_DIR_16] == 0)
								{
									switch (moveDir)
									{
									case 4:
									case 7:
										moveDir = 0;
										break;
									case 5:
									case 6:
										moveDir = 2;
										break;
									}
								}
								// Quick-save counters: moving frames count up and re-arm the wait,
								// idle frames count the wait down and then save once.
								if (moveDir == -1)
								{
									if (game_q_save_wait > 0L)
									{
										game_q_save_wait -= 1L;
									}
									else if (game_q_save_flg > 0L && app.scr_hensu[422] == 0)
									{
										game_q_save_flg = 0L;
										game_save(app, now_get_game_time(app), 3);
									}
								}
								else
								{
									game_q_save_flg += 1L;
									game_q_save_wait = 1L;
								}
							}
							// When keys gave no direction, key_vect_get derives one from the raw
							// joy bits.
							if (moveDir == -1)
							{
								moveDir = key_vect_get((ulong)app.joy);
							}
							app.mov_joy_old = (int)app.joy;
							app.mov_vec = (sbyte)moveDir;
						}
						// With sys_save[KEY_DIR_ANA_ALL2] set, the stored auto direction stands in
						// for an empty input.
						if (moveDir == -1 && app.sys_save[KEY_DIR_ANA_ALL2] != 0)
						{
							moveDir = (int)app.jidou_muki;
						}
						if (moveDir >= 0)
						{
							// scr_flg[KEY_DIR_2] makes movement persist: movKey 1 keeps the player
							// going in later frames without keys.
							if (app.scr_flg[KEY_DIR_2] != 0)
							{
								app.movKey = 1;
							}
							app.ply_srp_flg = 0;
							if (app.ply_fal_flg == 2)
							{
								// During a fall, diagonals lose 4, so 4 to 7 become 0 to 3, unlike
								// the facing map below.
								if (moveDir > 3)
								{
									moveDir -= 4;
								}
								// The KEY_DIR_MENU value in scr_hensu[254], or ply_ent_flg,
								// cancels the move.
								if (app.scr_hensu[254] == KEY_DIR_MENU || app.ply_ent_flg != 0)
								{
									moveDir = -1;
								}
							}
							else if (app.scr_hensu[254] == KEY_DIR_MENU || app.ply_ent_flg != 0)
							{
								moveDir = -1;
							}
							else if (app.gchr_move_muki[app.plyIdx] != moveDir)
							{
								sbyte newMuki = (sbyte)moveDir;
								if (moveDir > 3)
								{
									switch (moveDir)
									{
									case 4:
										newMuki = 0;
										break;
									case 5:
										newMuki = 2;
										break;
									case 6:
										newMuki = 2;
										break;
									case 7:
										newMuki = 0;
										break;
									}
								}
								app.ply_fmov_muki[app.plyIdx] = (app.gchr_move_muki[app.plyIdx] = (sbyte)moveDir);
								app.gchr_muki[app.plyIdx] = newMuki;
								if (player_old_mov == 0)
								{
									moveDir = -1;
									app.movKey = 0;
								}
							}
							// The chosen direction becomes the auto direction only when no tap
							// target is set.
							if (app.sys_save[KEY_DIR_ANA_ALL2] != 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1)
							{
								app.jidou_muki = (sbyte)moveDir;
							}
						}
						else
						{
							// No direction but movKey, a slide or a push keeps the player going
							// and sets gchr_flg bits 64 and 128. A slide moves at twice the step
							// in the move direction and keeps the facing only if it is the move
							// direction or its reverse, e.g. move 1 and reverse (1 + 2) & 3 = 3. A
							// push uses the facing at one step. mov_srp_chk returns the speed used
							// for both step arguments.
							if (app.movKey == 1 || (srpFlg != 0 && app.ply_srp_cnt > 0) || pushFlg != 0)
							{
								app.gchr_flg[app.plyIdx] |= 192;
								srpDone = 1;
								if (srpFlg != 0)
								{
									moveSpd = 60 / cel_move_cnt;
									moveDir = (int)app.gchr_move_muki[app.plyIdx];
									moveSpd *= 2;
									if (app.gchr_move_muki[app.plyIdx] <= 3)
									{
										sbyte backMuki = (sbyte)(app.gchr_move_muki[app.plyIdx] + 2 & 3);
										if (app.gchr_muki[app.plyIdx] != app.gchr_move_muki[app.plyIdx] && app.gchr_muki[app.plyIdx] != backMuki)
										{
											app.gchr_muki[app.plyIdx] = app.gchr_move_muki[app.plyIdx];
										}
									}
								}
								else
								{
									moveDir = (int)app.gchr_muki[app.plyIdx];
									moveSpd = 60 / cel_move_cnt;
								}
								int mukiType = (srpFlg == 0) ? 1 : 0;
								stepSpd = mov_srp_chk(app, (int)app.plyIdx, moveSpd, mukiType);
								moveSpd = stepSpd;
							}
							// Step and jump counters reset whenever no key chose a direction,
							// including a continued slide.
							app.gchr_stp_cnt[app.plyIdx] = 0;
							app.ply_jmp_cnt = 0;
						}
						app.scr_hensu[404] = (short)app.gchr_muki[app.plyIdx];
						if (moveDir >= 0)
						{
							app.player_walk_end_flg = 1;
							if (app.ply_fal_flg == 0 && srpFlg == 0)
							{
								// Position correction runs only for ordinary walking, not falls or
								// slides.
								ply_pos_correct(app, (int)app.plyIdx, moveSpd);
							}
							int oldX = (int)app.gchr_x[app.plyIdx];
							int oldY = (int)app.gchr_y[app.plyIdx];
							app.move_add_muki = (sbyte)moveDir;
							// moveRet 0 means the move was processed; the following checks compare
							// against the position before the call.
							int moveRet = gctrl_gchr_move(app, (int)app.plyIdx, (sbyte)moveDir, (short)stepSpd, 0, moveSpd, 1);
							if (moveRet == 0)
							{
								// A move that leaves the player in place calls spc_key_set mode 4,
								// and on the fourth such frame in a row calls chr_height_set once;
								// the count then stays at 4 until the player moves.
								if (app.gchr_x[app.plyIdx] == oldX && app.gchr_y[app.plyIdx] == oldY)
								{
									spc_key_set(app, 0L, 0, 4);
									if (cntPlayMoveStop < 4)
									{
										cntPlayMoveStop++;
										if (cntPlayMoveStop == 4)
										{
											chr_height_set(app, (int)app.plyIdx);
										}
									}
								}
								else
								{
									cntPlayMoveStop = 0;
								}
								if (app.gchr_x[app.plyIdx] != oldX)
								{
									// Stored as direction + 1 so that 0 stays free for no wind.
									app.map_top_obj_wind_flg = (sbyte)(moveDir + 1);
								}
								// With sys_save[KEY_DIR_14] at 1, a tap target that cannot be
								// reached is dropped after the sixth stuck frame.
								if (app.sys_save[KEY_DIR_14] == 1 && app.gchr_x[app.plyIdx] == oldX && app.gchr_y[app.plyIdx] == oldY)
								{
									app.ply_next_move_not_cnt += 1;
									if (app.ply_next_move_not_cnt > 5)
									{
										ply_next_pos_init(app);
										app.ply_next_move_not_cnt = 0;
									}
								}
								else
								{
									app.ply_next_move_not_cnt = 0;
								}
								if (app.scr_move_flg == 0)
								{
									// Probe ahead: the player is placed on its move target, the
									// speed set to two steps (three for directions 6 and 7),
									// talk_chk mode 99 reads the attribute in moveDir, and the
									// speed is restored. The result is compared with the atrWlk
									// thresholds.
									if (app.ply_fal_flg != 2 || app.ply_act_flg == 11)
									{
										int saveSpd = (int)app.gchr_spd[app.plyIdx];
										int curX = (int)app.gchr_x[app.plyIdx];
										app.gchr_x[app.plyIdx] = app.gchr_object_x[app.plyIdx];
										int curY = (int)app.gchr_y[app.plyIdx];
										app.gchr_y[app.plyIdx] = app.gchr_object_y[app.plyIdx];
										int chkSpd;
										switch (app.move_add_muki)
										{
										case 6:
										case 7:
											chkSpd = (int)(app.gchr_spd[app.plyIdx] = (short)(60 / cel_move_cnt * 3));
											break;
										default:
											chkSpd = (int)(app.gchr_spd[app.plyIdx] = (short)(60 / cel_move_cnt * 2));
											break;
										}
										int hitAtr = talk_chk(app, (int)app.plyIdx, (int)app.gchr_object_x[app.plyIdx], (int)app.gchr_object_y[app.plyIdx], (sbyte)moveDir, 99);
										app.gchr_spd[app.plyIdx] = (short)saveSpd;
										if (hitAtr >= 0)
										{
											// Attribute within atrWlk[3]: the move is undone,
											// fixed point included, and pushing is counted. The
											// limit is 1 frame if now_mov_flg is set, else 6 or 7
											// by japan, plus 10 when spc_key_info is nonzero, then
											// doubled; e.g. 7 * 2 = 14.
											if (app.atrWlk[3] > 0 && hitAtr <= app.atrWlk[3])
											{
												int hitLimit;
												if (app.now_mov_flg > 0)
												{
													hitLimit = 1;
												}
												else if (japan)
												{
													hitLimit = 6;
												}
												else
												{
													hitLimit = 7;
												}
												if (spc_key_info(app) != 0)
												{
													hitLimit += 10;
												}
												app.gchr_x[app.plyIdx] = (short)oldX;
												app.gchr_y[app.plyIdx] = (short)oldY;
												app.ply_fmov_x[app.plyIdx] = oldX * 65536;
												app.ply_fmov_y[app.plyIdx] = oldY * 65536;
												hitLimit *= 2;
												// Below the limit, long pushes try to clear the
												// special key; each success takes 10 off the count,
												// never below 0.
												if (app.ply_hit_mv_cnt < hitLimit)
												{
													app.ply_hit_mv_cnt += 1;
													if (app.ply_hit_mv_cnt > KEY_DIR_SC_UP && (srnd(app) & KEY_DIR_1) == 0)
													{
														if (spc_key_info(app) != 0)
														{
															spc_key_set(app, 0L, 0, 4);
															if (spc_key_info(app) == 0)
															{
																app.ply_hit_mv_cnt -= 10;
															}
															if (app.ply_hit_mv_cnt < 0)
															{
																app.ply_hit_mv_cnt = 0;
															}
														}
													}
													else if (app.ply_hit_mv_cnt > 6 && spc_key_info(app) != 0)
													{
														spc_key_chk(app);
														if (spc_key_info(app) == 0)
														{
															app.ply_hit_mv_cnt -= 10;
														}
														if (app.ply_hit_mv_cnt < 0)
														{
															app.ply_hit_mv_cnt = 0;
														}
													}
													app.gchr_object_x[app.plyIdx] = (short)oldX;
													app.gchr_object_y[app.plyIdx] = (short)oldY;
												}
												else
												{
													app.gchr_object_x[app.plyIdx] = (short)oldX;
													app.gchr_object_y[app.plyIdx] = (short)oldY;
													int saveMasu = (int)app.move_masu_flg;
													app.move_masu_flg = 1;
													gctrl_gchr_move(app, (int)app.plyIdx, (sbyte)moveDir, (short)(chkSpd * 2), 0, 60 / cel_move_cnt, 1);
													app.move_masu_flg = (sbyte)saveMasu;
													app.ply_hit_mv_cnt = 0;
												}
											}
											else if (app.atrWlk[5] > 0 && hitAtr <= app.atrWlk[5])
											{
												if (app.spc_key_on == 0 && !spike_chk(app))
												{
													spc_key_set(app, app.joy & DEF_KEY_MOVE, KEY_ALL_WORK_IDX / (60 / cel_move_cnt), 1);
												}
												app.ply_hit_mv_cnt = 0;
												app.gchr_x[app.plyIdx] = (short)curX;
												app.gchr_y[app.plyIdx] = (short)curY;
											}
											else
											{
												app.ply_hit_mv_cnt = 0;
												app.gchr_x[app.plyIdx] = (short)curX;
												app.gchr_y[app.plyIdx] = (short)curY;
											}
										}
										else
										{
											app.ply_hit_mv_cnt = 0;
											app.gchr_x[app.plyIdx] = (short)curX;
											app.gchr_y[app.plyIdx] = (short)curY;
											app.mini_map_wait = KEY_DIR_2;
										}
									}
									else
									{
										app.ply_hit_mv_cnt = 0;
									}
								}
								else
								{
									// While a script move runs, the mini map refreshes only if the
									// player really moved.
									app.ply_hit_mv_cnt = 0;
									if (app.gchr_x[app.plyIdx] != oldX || app.gchr_y[app.plyIdx] != oldY)
									{
										app.mini_map_wait = KEY_DIR_2;
									}
								}
							}
							else
							{
								app.ply_hit_mv_cnt = 0;
							}
							// With bits 2 and 128 of scr_hensu[4084] set, the sub character takes
							// the same step in the same direction.
							if ((app.scr_hensu[4084] & 2) != 0 && (app.scr_hensu[4084] & 128) != 0)
							{
								gctrl_gchr_move(app, (int)app.ply_sub_num, (sbyte)moveDir, (short)stepSpd, 0, moveSpd, 1);
							}
						}
						else
						{
							cntPlayMoveStop = 0;
						}
						// The skill button count drops by one per frame: for player 0 only while
						// ply_nor_skill is 0, for other players always.
						if ((app.ply_nor_skill == 0 && app.ply_nor_skill_button != 0 && app.plyIdx == 0) || (app.ply_nor_skill_button != 0 && app.plyIdx != 0))
						{
							if (app.ply_nor_skill_button > 0)
							{
								app.ply_nor_skill_button -= 1;
							}
						}
					}
				}
			}
			// magTrg lasts one frame of this path.
			app.magTrg = 0;
			// The floor check is armed only when the player stands on its move target, in the grid
			// mode also on an exact 60-pixel cell.
			if (app.scr_hensu[465] == 0 && !Scr_lock_chk(app) && app.scr_msg_wait == 0)
			{
				bool onCell = false;
				if (app.sys_save[KEY_DIR_16] == 0)
				{
					if (app.gchr_x[app.plyIdx] == app.gchr_object_x[app.plyIdx] && app.gchr_y[app.plyIdx] == app.gchr_object_y[app.plyIdx] && app.gchr_x[app.plyIdx] % 60 == 0 && app.gchr_y[app.plyIdx] % 60 == 0)
					{
						onCell = true;
					}
				}
				else if (app.gchr_x[app.plyIdx] == app.gchr_object_x[app.plyIdx] && app.gchr_y[app.plyIdx] == app.gchr_object_y[app.plyIdx])
				{
					onCell = true;
				}
				if (onCell)
				{
					app.dmg_yuka_chk = 2;
				}
			}
			// With bits 2 and 4 of scr_hensu[4084] clear, the sub character copies animation
			// state. subIdx is ply_sub_num & 1 and pairIdx the other of 0 and 1, so ply_sub_num 1
			// gives sub 1 and pair 0. If the pair has gchr_flg bit 8, the sub gets bits 64 and 128
			// and the pair's facing.
			if ((app.scr_hensu[4084] & 6) == 0)
			{
				app.gchr_flg[app.ply_sub_num] &= -193;
				int subIdx = (int)(app.ply_sub_num & 1);
				int pairIdx = subIdx + 1 & 1;
				if ((app.gchr_flg[pairIdx] & 8) != 0)
				{
					app.gchr_flg[subIdx] |= 192;
					app.gchr_muki[subIdx] = app.gchr_muki[pairIdx];
				}
				if (app.ply_srp_cnt > 0 || pushFlg != 0)
				{
					app.gchr_flg[app.ply_sub_num] |= 192;
				}
			}
		}
		else
		{
			// When think blocks input, select after a finished step still raises magTrg outside
			// towns.
			if (townFlg == 0 && app.player_walk_end_flg != 0 && (app.joyTrg & _KEY_DIR_SELECT) != 0L)
			{
				app.magTrg = 1;
			}
			// chr_ind_spd was cleared early in the call, so the sub character only moves if it was
			// set again since then.
			if (app.chr_ind_spd != 0)
			{
				gctrl_gchr_move(app, (int)app.ply_sub_num, (sbyte)app.chr_ind_muki, (short)app.chr_ind_spd, 0, (int)app.chr_ind_spd, 1);
			}
			if (app.scr_flg[KEY_DIR_23] != 0)
			{
				ship_btn_ctrl(app, talk_chk(app, app.plyIdx, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], (int)app.gchr_move_muki[app.plyIdx], SYS_KEY_BUTTON_ON));
			}
		}
		// A continued slide or push spends one count per frame.
		if (srpDone != 0 && app.ply_srp_cnt > 0)
		{
			app.ply_srp_cnt -= 1;
		}
		// Runs only on frames that armed dmg_yuka_chk, which is cleared afterwards.
		if (app.dmg_yuka_chk != 0)
		{
			int onDmg = 0;
			int dmgX = 0;
			int dmgY = 0;
			int tblIdx = gctrl_map_png_idx_get(app);
			int ptnNo = -1;
			// A map index of -1, or a row starting with -1, leaves onDmg at 0, so the records are
			// simply cleared.
			if (tblIdx != -1 && map_dmg_ptn_tbl[tblIdx, 0] != -1)
			{
				if (app.sys_save[KEY_DIR_16] == 0)
				{
					// Grid mode reads one pattern under the player; the tile is stored as cell
					// coordinates, e.g. x 180 and y 240 give tile 3, 4. scr_flg[KEY_DIR_23] mode 2
					// is exempt.
					ptnNo = map_ptn_no_get(app, (int)app.gchr_x[app.plyIdx], (int)app.gchr_y[app.plyIdx], map_dmg_ptn_tbl[tblIdx, 2]);
					if (ptnNo >= map_dmg_ptn_tbl[tblIdx, 0] && ptnNo <= map_dmg_ptn_tbl[tblIdx, 1] && app.scr_flg[KEY_DIR_23] != 2)
					{
						onDmg = 1;
						dmgX = (int)app.gchr_x[app.plyIdx] / 60;
						dmgY = (int)app.gchr_y[app.plyIdx] / 60;
					}
				}
				else
				{
					// Free mode samples four points: k % 2 adds 0 or KEY_DIR_15 to x and k / 2
					// adds 0 or KEY_DIR_6 to y, around a base offset. The first damaging sample
					// wins and gives the tile.
					for (int k = 0; k < 4; k++)
					{
						int chkX = app.gchr_x[app.plyIdx] + KEY_DIR_16 - KEY_DIR_1 + k % 2 * KEY_DIR_15;
						int chkY = app.gchr_y[app.plyIdx] + KEY_DIR_ANA_ALL - KEY_DIR_1 + k / 2 * KEY_DIR_6;
						ptnNo = map_ptn_no_get(app, chkX, chkY, map_dmg_ptn_tbl[tblIdx, 2]);
						if (ptnNo >= map_dmg_ptn_tbl[tblIdx, 0] && ptnNo <= map_dmg_ptn_tbl[tblIdx, 1])
						{
							onDmg = 1;
							dmgX = chkX / 60;
							dmgY = chkY / 60;
							break;
						}
					}
				}
			}
			if (onDmg != 0)
			{
				// First contact: damage is dealt through party_dmg with KEY_DIR_1, and the tile is
				// recorded only when party_dmg returns nonzero, so a zero result is retried on the
				// next check.
				if (app.yuka_dam_ptn == -1)
				{
					if (party_dmg(app, -1, KEY_DIR_1) != 0)
					{
						snd_req_sub(app, KEY_DIR_2, 1);
						efe_set(app, 1, 1, 1, 2, 0);
						app.yuka_dam_ptn = (short)ptnNo;
						app.yuka_dam_posx = (short)dmgX;
						app.yuka_dam_posy = (short)dmgY;
					}
				}
				else
				{
					// Already recorded: staying on that tile deals nothing more. Leaving it clears
					// the record, and in the grid mode the new damaging tile is hit at once with
					// party_dmg mode 5 and recorded. In free mode the hit waits for a later check
					// through the first-contact branch.
					onDmg = 0;
					if (app.sys_save[KEY_DIR_16] == 0)
					{
						if (app.yuka_dam_posx == app.gchr_x[app.plyIdx] / 60 && app.yuka_dam_posy == app.gchr_y[app.plyIdx] / 60 && app.scr_flg[KEY_DIR_23] != 2)
						{
							onDmg = 1;
						}
					}
					else
					{
						for (int k = 0; k < 4; k++)
						{
							int chkX = app.gchr_x[app.plyIdx] + KEY_DIR_16 - KEY_DIR_1 + k % 2 * KEY_DIR_15;
							int chkY = app.gchr_y[app.plyIdx] + KEY_DIR_ANA_ALL - KEY_DIR_1 + k / 2 * KEY_DIR_6;
							if (app.yuka_dam_posx == chkX / 60 && app.yuka_dam_posy == chkY / 60)
							{
								onDmg = 1;
								break;
							}
						}
					}
					if (onDmg == 0)
					{
						app.yuka_dam_posx = -1;
						app.yuka_dam_posy = -1;
						app.yuka_dam_ptn = -1;
					}
					if (app.sys_save[KEY_DIR_16] == 0 && onDmg == 0 && party_dmg(app, -1, 5) != 0)
					{
						snd_req_sub(app, KEY_DIR_2, 1);
						efe_set(app, 1, 1, 1, 2, 0);
						app.yuka_dam_ptn = (short)ptnNo;
						app.yuka_dam_posx = (short)dmgX;
						app.yuka_dam_posy = (short)dmgY;
					}
				}
			}
			else
			{
				// Off any damaging floor, the record is cleared so the next contact counts as a
				// first contact.
				app.yuka_dam_ptn = -1;
				app.yuka_dam_posx = -1;
				app.yuka_dam_posy = -1;
			}
			app.dmg_yuka_chk = 0;
		}
		return retVal;
	}
}
