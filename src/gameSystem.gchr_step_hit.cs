/*
 * Steps game characters toward their target positions and checks whether a character's box may
 * stand on a map spot. gctrl_gchr_move_add_sub advances one character per call. The player under
 * input control (eve == -1) moves through fixed-point positions in ply_fmov_x/y, and other
 * characters move in pixel units clamped by their speed. When the player arrives and the held
 * direction matches its facing, the next cell is probed with talk_chk, map_fal_chk and
 * mov_hit_chk, so walking continues without a stop. land_hit_chk and squ_hit_chk test map tiles
 * and other characters' boxes, and chr_nuru_move_chk combines them over nuru_chk_tbl entries. All
 * of these share state through fields of app.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;


public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	int player_old_mov;
	/// <summary>
	/// Each row is 0,1,2,3 rotated by the facing (gchr_muki &amp; 3). land_hit_chk uses the value
	/// to pick a probe corner and also to index gchr_height[num], so the values must stay within
	/// that array's range.
	/// </summary>
	sbyte[][] move_point_tbl2 = new sbyte[ /*4*/][] { new sbyte[ /*4*/] { 0, 1, 2, 3 }, new sbyte[ /*4*/] { 3, 0, 1, 2 }, new sbyte[ /*4*/] { 2, 3, 0, 1 }, new sbyte[ /*4*/] { 1, 2, 3, 0 } };

	/// <summary>
	/// Returns 255 while the character is still moving or waiting, 2 when it has reached
	/// gchr_object_x/y with nothing further to do, and 0 when the player's continuation into the
	/// next cell was refused by a character, event or fall check. Calls with eve other than -1
	/// return right after the position step, before any arrival handling.
	/// </summary>
	int gctrl_gchr_move_add_sub(gameSystem.GameLib app, int num, int mode, int eve)
	{
		int i_1, i_2;
		short old_x = new short(), old_y = new short();
		short abs_dis_x = new short(), abs_dis_y = new short();
		int speed = new int(), fix_speed = new int(), ret = new int();
		int buf_chk_x = new int(), buf_chk_y = new int();
		int fmov_x = new int(), fmov_y = new int();
		int now_px = new int();
		int now_py = new int();
		int buf_x = 0;
		int vect_x = new int();
		int vect_y = new int();
		int b_now_px = new int();
		int b_now_py = new int();
		if (eve == -1 && num == app.plyIdx) {
			player_old_mov = 2;
		}

		vect_x = vect_y = 0;
		speed = app.gchr_spd[num];
		if (eve == -1) {
			if (app.plyIdx == num) {
				app.old_speed = speed;
			}
			if (app.ply_sub_num == num && !Scr_lock_chk(app) && app.move_chr_cnt == 0 && (app.scr_hensu[4084] & 3) == 0)
			{
				if (app.old_speed != -1) {
					speed = app.old_speed;
				}
				else {
					speed = 60 / cel_move_cnt / 2;
				}
			}

			// A nonzero ply_spd_chg entry overrides every speed chosen above for the two player
			// slots.
			if (num < 2 && app.ply_spd_chg[num] != 0) {
				speed = app.ply_spd_chg[num];
			}
		}

		ret = 2;
		// While gchr_think_cnt counts down, the pushed character reports "moving" (255) and its
		// position is left untouched.
		if (app.pshChr == num && app.gchr_think_cnt[num] != 0) {
			app.gchr_think_cnt[num]--;
			return 255;
		}

		// The distances are cut to short. old_x/old_y keep the sign so it can be restored after
		// the magnitude is clamped.
		abs_dis_x = old_x = (short)(app.gchr_object_x[num] - app.gchr_x[num]);
		abs_dis_y = old_y = (short)(app.gchr_object_y[num] - app.gchr_y[num]);
		if (abs_dis_x < 0) {
			abs_dis_x *= -1;
		}

		if (abs_dis_y < 0) {
			abs_dis_y *= -1;
		}

		if (num == app.plyIdx && eve == -1) {
			// The target is scaled by 65536 so it can be compared with the fixed-point position
			// held in ply_fmov_x/y.
			now_px = app.gchr_object_x[num] * 65536;
			now_py = app.gchr_object_y[num] * 65536;
			b_now_px = app.ply_fmov_x[num];
			b_now_py = app.ply_fmov_y[num];
			int add_x = buf_chk_x = now_px - app.ply_fmov_x[num];
			int add_y = buf_chk_y = now_py - app.ply_fmov_y[num];
			if (app.ply_fmov_spd[num] != 0) {
				fix_speed = app.ply_fmov_spd[num];
			}
			else {
				fix_speed = (int)(((long)speed) * _KEY_DIR_2);
			}

			// The diagonal reduction is skipped when chg_key_flg is set, or when ply_efe_num is 3
			// to 5 and ply_efe_cnt is not negative.
			if (app.chg_key_flg == 0 && ((app.ply_efe_num < 3 || app.ply_efe_num > 5) || app.ply_efe_cnt < 0))
			{
				// This applies only when both axes still differ from the target. For example,
				// fix_speed 131072 becomes 131072 * 49152 / 65536 = 98304, and any result below
				// 49152 is raised to 49152.
				if (buf_chk_x != 0 && buf_chk_y != 0) {
					long fpow;
					// 斜め移動時、値を調整（0.75倍）
					int fFixPoint = (1 << 0xf) + (1 << 0xe);
					fpow = ((long)fix_speed);
					fpow *= fFixPoint;
					fpow /= 65536;
					fix_speed = (int)fpow;
					if (fix_speed < fFixPoint) {
						fix_speed = fFixPoint;
					}

					app.ply_buf_chk = 0;
				}
			}

			// vect_x/vect_y are full-speed steps that may overshoot the target. add_x/add_y below
			// are the same steps clamped to the remaining distance, so the drawn position never
			// passes the target.
			if (buf_chk_x > 0) {
				vect_x = fix_speed;
			}
			else if (buf_chk_x < 0) {
				vect_x = -fix_speed;
			}

			if (buf_chk_y > 0) {
				vect_y = fix_speed;
			}
			else if (buf_chk_y < 0) {
				vect_y = -fix_speed;
			}

			app.ply_fmov_x[num] += vect_x;
			app.ply_fmov_y[num] += vect_y;
			if (add_x < 0) {
				add_x *= -1;
			}

			if (add_y < 0) {
				add_y *= -1;
			}

			if (add_x > fix_speed) {
				add_x = fix_speed;
			}

			if (add_y > fix_speed) {
				add_y = fix_speed;
			}

			if (buf_chk_x < 0) {
				add_x *= -1;
			}

			if (buf_chk_y < 0) {
				add_y *= -1;
			}

			b_now_px += add_x;
			b_now_py += add_y;
			app.gchr_x[num] = (short)(b_now_px / _KEY_DIR_2);
			app.gchr_y[num] = (short)(b_now_py / _KEY_DIR_2);
			if (b_now_px != now_px || b_now_py != now_py)
			{
				shared_data.sys_window_flg |= KEY_DIR_2;
				ret = 255;
				if (app.atrWlk[5] > 0) {
					i_1 = talk_chk(app, num, (int)app.gchr_x[num], (int)app.gchr_y[num], (sbyte)app.ply_fmov_muki[num], 3);
					if (i_1 > app.atrWlk[3] && i_1 <= app.atrWlk[5] && !spike_chk(app)) {
						srip_spc_key_set(app);
					}
				}
			}
			else {
				// On arrival with mode 2, the fixed-point position is snapped back to the pixel
				// position so no fraction carries into the next move.
				if (mode == 2) {
					app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
					app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
				}

				if (app.chg_key_flg != 0) {
					app.chg_key_flgw = -1;
				}
			}
		}
		else {
			// For characters not under player input, each axis moves at most speed pixels toward
			// the target, keeping the sign taken from old_x/old_y. For example, a distance of -45
			// at speed 20 gives a step of -20.
			if (abs_dis_x > speed) {
				abs_dis_x = (short)speed;
			}

			if (abs_dis_y > speed) {
				abs_dis_y = (short)speed;
			}

			if (old_x < 0) {
				abs_dis_x *= -1;
			}

			if (old_y < 0) {
				abs_dis_y *= -1;
			}

			app.gchr_x[num] += abs_dis_x;
			app.gchr_y[num] += abs_dis_y;
			if (app.gchr_x[num] != app.gchr_object_x[num] || app.gchr_y[num] != app.gchr_object_y[num])
			{
				if (num == app.ply_sub_num && eve == -1) {
					app.old_speed = -1;
				}

				ret = 255;
			}

			// The fixed-point positions of both player slots are kept in step with pixel moves, so
			// a later fixed-point step starts from the right place.
			if (num < 2) {
				app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
				app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
			}
		}

		if (eve != -1) {
			return ret;
		}

		// This point is reached only with eve == -1, so the player branch below always follows the
		// fixed-point path, where b_now_px/py were set.
		if (ret == 2) {
			if (num == app.plyIdx) {
				{
					bool mov = false;
					app.player_walk_end_flg |= 4;
					// When sys_save[30] is 0, dmg_yuka_chk is also set only on the 60-pixel grid.
					// For example, x = 120 passes and x = 150 does not.
					if (app.sys_save[30] == 0) {
						if (app.scr_hensu[465] == 0 && !Scr_lock_chk(app) && app.scr_msg_wait == 0 && app.gchr_x[app.plyIdx] % 60 == 0 && app.gchr_y[app.plyIdx] % 60 == 0)
						{
							mov = true;
						}
					}

					else {
						if (app.scr_hensu[465] == 0 && !Scr_lock_chk(app) && app.scr_msg_wait == 0) {
							mov = true;
						}

					}

					if (mov) {
						app.dmg_yuka_chk = 1;
					}

				}
				// The two positions differ only when the full-speed step overshot the target,
				// meaning 0 < distance < fix_speed on an axis. Only then is carrying on into the
				// next cell considered.
				if (b_now_px != app.ply_fmov_x[num] || b_now_py != app.ply_fmov_y[num])
				{
					int d = -1;
					if ((app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END) == 0) {
						// Held keys are read when sys_save[28] is above 1 or a move key is down,
						// and a pending next-position request is cleared. Otherwise the direction
						// comes from ply_next_pos_key_get.
						if (app.sys_save[28] > 1 || (app.joy & DEF_KEY_MOVE) != 0) {
							d = key_vect_get(app.joy);
							if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1) {
								ply_next_pos_init(app);
							}
						}
						else {
							d = key_vect_get(ply_next_pos_key_get(app));
						}
					}

					// Movement continues only if the input direction equals the current
					// fixed-point facing. Any other direction ends the move at the target.
					if (d == app.ply_fmov_muki[num]) {
						int fmov_x_new = new int();
						int fmov_y_new = new int();
						int buf_player_x = new int();
						int buf_player_y = new int();
						int buf_p_x, buf_p_y;
						{
							// fmov_x_new is the pixel x after one more full step, and buf_p_x is
							// the current pixel x. Both are snapped to the step grid g = 60 /
							// cel_move_cnt, rounded up when moving right and down when moving
							// left. For example, with g = 30, 31 becomes 60 moving right and 30
							// moving left.
							fmov_x = fmov_y = buf_p_x = app.ply_fmov_x[num];
							if (vect_x != 0) {
								fmov_x += vect_x;
								fmov_x_new = fmov_x / 65536;
							}
							else {
								fmov_x_new = fmov_x / 65536;
							}

							buf_p_x /= 65536;
							if (buf_chk_x > 0) {
								fmov_x_new = (fmov_x_new + (60 / cel_move_cnt - 1)) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
								buf_p_x = (buf_p_x + (60 / cel_move_cnt - 1)) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							}
							else if (buf_chk_x < 0) {
								fmov_x_new = fmov_x_new / (60 / cel_move_cnt) * (60 / cel_move_cnt);
								buf_p_x = buf_p_x / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							}

						}
						{
							buf_player_x = buf_player_y = buf_p_y = app.ply_fmov_y[num];
							if (vect_y != 0) {
								buf_player_y += vect_y;
								fmov_y_new = buf_player_y / 65536;
							}
							else {
								fmov_y_new = buf_player_y / 65536;
							}

							buf_p_y /= 65536;
							if (buf_chk_y > 0) {
								fmov_y_new = (fmov_y_new + (60 / cel_move_cnt - 1)) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
								buf_p_y = (buf_p_y + (60 / cel_move_cnt - 1)) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							}
							else if (buf_chk_y < 0) {
								fmov_y_new = fmov_y_new / (60 / cel_move_cnt) * (60 / cel_move_cnt);
								buf_p_y = buf_p_y / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							}

						}
						i_2 = 0;
						// A character found at the next cell blocks the move if its move type is
						// KEY_DIR_2 or Scr_event_go_chk_sub accepts it. If none is found,
						// bk_talk_id takes -1 and makParCnt is reset.
						buf_x = talk_chk(app, num, (short)fmov_x_new, (short)fmov_y_new, (sbyte)d, 0);
						if (buf_x != -1) {
							if (app.gchr_move_type[buf_x] == KEY_DIR_2) {
								i_2 = 1;
							}
							else {
								i_2 = Scr_event_go_chk_sub(app, (short)buf_x, 1) ? 1 : 0;
							}
						}
						else {
							app.bk_talk_id = buf_x;
							app.makParCnt = 0;
						}

						if (i_2 == 0) {
							if (map_fal_chk(app, num) != 0) {
								i_2 = 1;
							}
							else {
								// A mode-99 talk_chk result from 0 to atrWlk[3] also blocks, but
								// only when atrWlk[3] is positive.
								buf_x = talk_chk(app, num, (short)fmov_x_new, (short)fmov_y_new, (sbyte)d, 99);
								if (buf_x >= 0 && app.atrWlk[3] > 0 && buf_x <= (int)app.atrWlk[3]) {
									i_2 = 1;
								}

							}
						}

						if (i_2 == 0) {
							i_1 = mov_hit_chk(app, num, (short)fmov_x_new, (short)fmov_y_new, (sbyte)app.ply_fmov_muki[num], 0);
							// When facing bit 4 is set, a second probe is made at the grid cell
							// offset by nuru_chk_tbl[facing][0]. If that probe is blocked, bit
							// 8192 is forced on so the move below is refused.
							if ((app.ply_fmov_muki[num] & 4) != 0 && i_1 < app.atrWlk[1] && (i_1 & 8192) == 0) {
								int nx_2;
								int ny;
								sbyte buf_muki = 0;
								buf_muki = (sbyte)app.ply_fmov_muki[num];
								nx_2 = (app.gchr_x[num] + nuru_chk_tbl[buf_muki][0][0]) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
								ny = (app.gchr_y[num] + nuru_chk_tbl[buf_muki][0][1]) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
								i_1 = mov_hit_chk(app, num, (short)nx_2, (short)ny, buf_muki, 0);
								if (i_1 >= app.atrWlk[1]) {
									i_1 = 8192;
								}

							}

							// The move is accepted when the result is below atrWlk[1] and bit 8192
							// is clear. The drawn position takes the overshot fixed-point value
							// and the new target becomes the snapped current cell, so motion
							// carries on without a pause.
							if (i_1 < app.atrWlk[1] && (i_1 & 8192) == 0) {
								app.gchr_x[num] = (short)(app.ply_fmov_x[num] / 65536);
								app.gchr_y[num] = (short)(app.ply_fmov_y[num] / 65536);
								app.gchr_object_x[num] = (short)buf_p_x;
								app.gchr_object_y[num] = (short)buf_p_y;
								app.player_walk_end_flg &= ~4;
								shared_data.sys_window_flg |= KEY_DIR_2;
								ret = 255;
								if (app.atrWlk[5] > 0) {
									i_1 = talk_chk(app, num, (short)fmov_x_new, (short)fmov_y_new, (sbyte)app.ply_fmov_muki[num], 3);
									if (i_1 > app.atrWlk[3] && i_1 <= app.atrWlk[5] && !spike_chk(app)) {
										srip_spc_key_set(app);
									}
								}
								boots_ctrl(app);
							}

						}
						else {
							ret = 0;
						}

					}

				}
				// Any outcome other than continuing resyncs the fixed-point position to the pixel
				// position. Mode 1 additionally runs the same talk_chk and spike check and
				// boots_ctrl as an accepted step.
				if (ret != 255) {
					app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
					app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
					if (mode == 1) {
						if (app.atrWlk[5] > 0) {
							i_1 = talk_chk(app, num, (int)app.gchr_x[num], (int)app.gchr_y[num], (sbyte)app.ply_fmov_muki[num], 3);
							if (i_1 > app.atrWlk[3] && i_1 <= app.atrWlk[5] && !spike_chk(app)) {
								srip_spc_key_set(app);
							}
						}

						boots_ctrl(app);
					}

				}

			}
			else if (app.gchr_char_type[num] == 4 && (app.gchr_flg[num] & 33554432) != 0)
            {
                // For type-4 characters with flag 33554432, a hit value at their position of at
                // least atrWlk[5] sets move type 1, hp 0, and clears flags 33554432 and 128.
                i_1 = hit_chk(app, (int)app.gchr_x[num], (int)app.gchr_y[num], 0, 0);
				if (i_1 >= app.atrWlk[5]) {
					app.gchr_move_type[num] = 1;
					app.gchr_hp[num] = 0;
					app.gchr_flg[num] &= ~(33554432 | 128);
				}

			}

		}

		// 130 is bit 2 plus bit 128, so both bits of scr_hensu[4084] must be set for the player's
		// speed and facing to be recorded.
		if (ret == 255 && num == app.plyIdx && (app.scr_hensu[4084] & 130) == 130)
		{
			app.chr_ind_spd = speed;
			app.chr_ind_muki = app.ply_fmov_muki[num];
		}

		if (app.gchr_move_type[num] == 0 && num == app.plyIdx) {
			app.ply_buf_chk = 0;
		}

		return ret;
	}
	/// <summary>
	/// Returns 0, 1 or 2 after walking nuru_chk_tbl[vec] from entry j. Rows with x == -1 are
	/// control markers: y == -2 runs mov_hit_chk at the saved nuru_xw/yw, y == -1 ends the scan,
	/// and any other y skips one entry. Each row must end with such a terminator, or the while loop
	/// reads past it.
	/// </summary>
	int chr_nuru_move_chk(gameSystem.GameLib app, int num, int vec, int speed)
	{
		int nx;
		int ny;
		int typw;
		typw = 0;
		if (app.sys_save[28] == 0 && app.ply_next_pos_x != -1 || app.gchr_char_type[num] != 0 || (app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END) != 0 || app.worpWalkOld > 0)
		{
			return 0;
		}

		if (app.gchr_char_type[num] == 0) {
			if (app.ply_fal_flg >= 2 || (app.scr_hensu[4084] & 128) != 0) {
				return 0;
			}

		}

		if ((app.gchr_flg[num] & 262144) != 0) {
			return 0;
		}

		if (app.sys_save[30] == 0) {
			if (app.sys_save[28] != 0 || app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1) {
				return 0;
			}

		}

		int j = 0;
		app.nuru_vec = 0;
		int numStep;
		numStep = 0;
		// A speed above one grid step starts the scan at entry 0, otherwise at entry 2.
		if (speed > 60 / cel_move_cnt) {
			j = 0;
		}
		else {
			j = 2;
		}

		while (true) {
			// numStep does double duty. It holds a character index from squ_hit_chk or a
			// mov_hit_chk value, and probes run only while it is 0.
			if (numStep == 0) {
				nx = app.nuru_xw = (short)((app.gchr_x[num] + nuru_chk_tbl[vec][j][0]) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				ny = app.nuru_yw = (short)((app.gchr_y[num] + nuru_chk_tbl[vec][j][1]) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				app.nuru_vec = nuru_chk_tbl[vec][j][2];
				// Entry 0 only records nuru_xw/yw and nuru_vec. Later entries shift by the
				// movement facing (when it is 0 to 3) and test the map.
				if (j > 0) {
					if (app.gchr_move_muki[num] <= 3) {
						nx = muki_pos_get(app, 0, app.nuru_xw, app.gchr_move_muki[num], 60 / cel_move_cnt);
						ny = muki_pos_get(app, 1, app.nuru_yw, app.gchr_move_muki[num], 60 / cel_move_cnt);
					}

					if (land_hit_chk(app, num, nx, ny) != 0)
					{
						numStep = squ_hit_chk(app, num, nx, ny, 0);
						// No overlapping character (-1) gives 0 unless gctrl_ex_worp_hit_chk
						// returns nonzero. In that case numStep stays -1 and the next control row
						// returns 1.
						if (numStep == -1 && gctrl_ex_worp_hit_chk(app, num, (short)nx, (short)ny) == 0)
						{
							return 0;
						}

						if (numStep >= 0) {
							if (app.gchr_char_type[numStep] == 4 || app.scr_flg[15] != 0) {
								return 0;
							}

							short am_img_num_3;
							am_img_num_3 = app.gchr_image_num[numStep];
							// An overlapping character with image number 1 ends the check. It
							// gives 2 only for a type-0 mover against a type-1 character that
							// passes char_atr_chk, and 0 otherwise. Other image numbers reset
							// numStep and the scan goes on.
							if (am_img_num_3 != 1) {
							}
							else {
								if (app.gchr_char_type[num] == 0 && app.gchr_char_type[numStep] == 1 && char_atr_chk(app, app.plyIdx, app.nuru_vec, numStep)) {
									return 2;
								}

								return 0;
							}

							numStep = 0;
						}

					}

				}

			}

			j++;
			if (nuru_chk_tbl[vec][j][0] == -1) {
				if(nuru_chk_tbl[vec][j][1] == -2)
                {
                    if (numStep == 0)
                    {
                        numStep = mov_hit_chk(app, num, (int)app.nuru_xw, (int)app.nuru_yw, (sbyte)(vec & 3), 0);
                    }

                    // A negative result, a result at or above atrWlk[1], or bit 8192 skips the
                    // next entry and resumes. Any other result returns 1.
                    if (numStep < 0 || numStep >= app.atrWlk[1] || (numStep & 8192) != 0) {
						j++;
						numStep = 0;
					}
					else {
						typw = 1;
						break;
					}

				}
				else {
					if (numStep < 0) {
						typw = 1;
						break;
					}

					if (nuru_chk_tbl[vec][j][1] == -1) {
						break;
					}

					j++;
					numStep = 0;
				}

			}

		}

		return typw;
	}
	/// <summary>
	/// Returns the highest-index event character whose box overlaps the box at x,y shrunk by one
	/// pixel on each side, or -1 if none overlaps. The mover, ply_act_num, ply_sub_num and type-14
	/// characters are skipped. With mod 2, all overlaps are counted in squ_hit_cnt and the first
	/// one found is returned.
	/// </summary>
	int squ_hit_chk(gameSystem.GameLib app, int num, int x, int y, int mod)
	{
		int i_1, x2, y2;
		int x1;
		int y1;
		int x3;
		int y3;
		int x4;
		int y4;
		int i3 = -1;
		x2 = x + (app.gchr_atr_size_x[num] - 2);
		y2 = y + (app.gchr_atr_size_y[num] - 2);
		x += 1;
		y += 1;
		int pChk = 0;
		if (num == app.plyIdx && (app.scr_hensu[4084] & KEY_DIR_SC_UP) != 0) {
			pChk = 1;
		}

		app.squ_hit_cnt = 0;
		for (i_1 = app.eveChrCnt - 1; i_1 >= 0; i_1--) {
			if (i_1 == num || i_1 == app.ply_act_num || i_1 == app.ply_sub_num || app.gchr_char_type[i_1] == 14) {
				continue;
			}

			x1 = x2;
			y1 = y2;
			if (chk_scr_area(app, i_1, (int)app.gchr_x[i_1], (int)app.gchr_y[i_1], 0, 0) && gchr_chk_life(
			app, i_1) && (app.gchr_flg[i_1] & KEY_DIR_18) == 0) {
				if (mod != 0 || app.gchr_char_type[i_1] != 2 && app.gchr_char_type[i_1] != 9 && app.gchr_char_type[i_1] !=
					11 && app.gchr_char_type[i_1] != KEY_DIR_SC_UP) {
					x3 = app.gchr_x[i_1];
					y3 = app.gchr_y[i_1];
					if (app.gchr_char_type[i_1] != 2 && app.gchr_char_type[i_1] != 9 && app.gchr_char_type[i_1] != 11 && app.gchr_char_type[i_1] != KEY_DIR_SC_UP) {
						x4 = app.gchr_x[i_1] + (app.gchr_atr_size_x[i_1] - 1);
						y4 = app.gchr_y[i_1] + (app.gchr_atr_size_y[i_1] - 1);
					}
					else {
						x4 = app.gchr_x[i_1] + 59;
						y4 = app.gchr_y[i_1] + 59;
					}

					// Inclusive overlap test on both axes. For example, a mover box spanning 1 to
					// 58 touches another character spanning 58 to 117.
					if (x <= x4 && x1 >= x3 && y <= y4 && y1 >= y3) {
						if (mod == 2) {
							if (app.squ_hit_cnt == 0) {
								i3 = i_1;
							}

							app.squ_hit_cnt++;
						}
						else {
							break;
						}

					}

				}

			}

		}

		if (mod == 2) {
			i_1 = i3;
		}

		// If no break happens, the loop ends with i_1 at -1, which is the "no hit" result.
		return i_1;
	}
	/// <summary>
	/// Returns 2 when the tile's height bits equal KEY_DIR_1, 1 when its map_hit_get value is at
	/// least atrWlk[1], and 0 otherwise. The height test is made first.
	/// </summary>
	int spc_land_hit_chk(gameSystem.GameLib app, int num, int x, int y)
	{
		int i_2, i_3;
		int ret = 0;
		i_2 = app.map_dat_height[x][y] & KEY_DIR_1;
		if (i_2 == KEY_DIR_1) {
			return 2;
		}

		i_3 = map_hit_get(app, 0, x, y, 1);
		if (i_3 >= app.atrWlk[1]) {
			return 1;
		}

		return 0;
	}
	/// <summary>
	/// Probes up to four corners of the character's box placed at x,y, in an order rotated by
	/// facing. It returns 0 if any probe is blocked or a stair-like tile was met, 2 if a probed
	/// tile has full height bits, and 1 otherwise.
	/// </summary>
	int land_hit_chk(gameSystem.GameLib app, int num, int x, int y)
	{
		int top_x, top_y, ch_x, ch_y, muki, w, h, loop_cnt;
		int x_2, y_2, hit, h_ofs, el_ofs;
		int hit_ret = 0, ch_hit_ret = 0;
		w = app.gchr_atr_size_x[num] - 1;
		h = app.gchr_atr_size_y[num] - 1;
		muki = app.gchr_muki[num] & 3;
		loop_cnt = 0;
		for (; loop_cnt < 4; loop_cnt++) {
			top_x = x;
			top_y = y;
			ch_x = app.gchr_x[num];
			ch_y = app.gchr_y[num];
			// Value 1 probes the right edge, 2 the bottom edge, 3 the bottom-right corner, and 0 the top-left corner.
			switch (move_point_tbl2[muki][loop_cnt]) {
				case 1:
					top_x += w;
					ch_x += w;
					break;
				case 2:
					top_y += h;
					ch_y += h;
					break;
				case 3:
					top_x += w;
					top_y += h;
					ch_x += w;
					ch_y += h;
					break;
			}

			x_2 = top_x / 60;
			y_2 = top_y / 60;
			// Negative coordinates are rejected before dividing, because integer division would
			// turn -1 into tile 0.
			if (top_x < 0 || top_y < 0 || map_over_chk(app, num, x_2, y_2)) {
				hit = app.atrWlk[1];
				break;
			}

			hit = map_hit_get(app, num, x_2, y_2, 0);
			h_ofs = app.map_dat_height[x_2][y_2] & KEY_DIR_1;
			if (h_ofs == KEY_DIR_1) {
				hit_ret = 1;
			}

			// A probe is blocked when both the tile the character now stands on and the probed
			// tile are at or above atrWlk[KEY_DIR_9] and the probed height differs from the
			// character's stored height for that corner.
			el_ofs = map_hit_get(app, num, ch_x / 60, ch_y / 60, 0);
			if (el_ofs >= app.atrWlk[KEY_DIR_9] && hit >= app.atrWlk[KEY_DIR_9] && h_ofs != app.gchr_height[num][(int)move_point_tbl2[muki][loop_cnt]]) {
				hit = app.atrWlk[1];
				break;
			}

			// Hit values in the ranges above atrWlk[KEY_DIR_8] go to the hedge, L or block shape
			// checks. A negative shape result clears the hit, letting that corner pass.
			if (hit > app.atrWlk[KEY_DIR_8] && h_ofs < KEY_DIR_1) {
				if (hit <= app.atrWlk[11]) {
					if (hedge_hit_chk(app, hit, move_point_tbl2[muki][loop_cnt], ch_x, ch_y, top_x,
						top_y, x_2, y_2) < 0) {
						hit = 0;
					}

				}
				else if (hit <= app.atrWlk[KEY_DIR_1]) {
					if (L_hit_chk(app, hit, move_point_tbl2[muki][loop_cnt], ch_x, ch_y, top_x,
						top_y, x_2, y_2) < 0) {
						hit = 0;
					}

				}
				else if (hit <= app.atrWlk[KEY_DIR_5]) {
					if (blk_hit_chk(app, hit, move_point_tbl2[muki][loop_cnt], x, y, w, h, x_2, y_2) < 0) {
						hit = 0;
					}

				}

			}
			else if (h_ofs >= KEY_DIR_1 && toti_kaidan_chk(app, hit)) {
				ch_hit_ret = 1;
			}

			if (hit >= app.atrWlk[1]) {
				break;
			}

		}

		// loop_cnt reaches 4 only when no probe broke out early.
		if (loop_cnt == 4) {
			if (ch_hit_ret != 0) {
				return 0;
			}
			else if (hit_ret != 0) {
				return 2;
			}
			else {
				return 1;
			}
		}

		return 0;
	}
	/// <summary>
	/// Returns 1 when the spot 60 pixels ahead in the facing direction passes land_hit_chk and no
	/// other character's box overlaps it.
	/// </summary>
	int presence_chk(gameSystem.GameLib app, int num)
	{
		int nx;
		int ny;
		nx = muki_pos_get(app, 0, (int)app.gchr_x[num], (int)app.gchr_muki[num], 60);
		ny = muki_pos_get(app, 1, app.gchr_y[num], (int)app.gchr_muki[num], 60);
		if (land_hit_chk(app, num, nx, ny) != 0 && squ_hit_chk(app, num, nx, ny, 0) < 0) {
			return 1;
		}

		return 0;
	}
	/// <summary>
	/// Clamps pos to at most spd in magnitude and keeps its sign. For example, pos -90 with spd 30
	/// gives -30.
	/// </summary>
	int ply_mov_add_get(gameSystem.GameLib app, int pos, int spd)
	{
		int abs_vec;
		int vect;
		abs_vec = vect = pos;
		if (abs_vec < 0) {
			abs_vec *= -1;
		}

		if (abs_vec > spd) {
			abs_vec = spd;
		}

		if (vect < 0) {
			abs_vec *= -1;
		}

		return abs_vec;
	}
	/// <summary>
	/// For a character with flag bit 1, its hp is copied to scr_hensu[3878 + key] when key is 0 or
	/// 1. The sub character's position is saved only while bit 2 of scr_hensu[4084] is set.
	/// </summary>
	void ply_status_set(gameSystem.GameLib app, int pidx, int mode)
	{
		int key;
		key = app.scr_hensu[430 + pidx];
		if ((app.gchr_flg[pidx] & 1) != 0) {
			if (key >= 0 && key < 2) {
				app.scr_hensu[3878 + key] = app.gchr_hp[pidx];
			}

			if (pidx == app.ply_sub_num && (app.scr_hensu[4084] & 2) != 0) {
				app.scr_hensu[3874 + pidx] = app.gchr_x[pidx];
				app.scr_hensu[3876 + pidx] = app.gchr_y[pidx];
				app.ply_sub_mov_flg = 0;
			}

		}

	}
	/// <summary>
	/// Always returns 1 without using its arguments.
	/// </summary>
	int gchr_shadow_disp(gameSystem.GameLib app, int num, int ChrX, int ChrY)
	{
		return 1;
	}
	/// <summary>
	/// Sets up the action state named by act for character num. Each call raises
	/// syswindow_key_on_wait by 4, even on the early returns.
	/// </summary>
	void ply_act_init(gameSystem.GameLib app, int num, int act)
	{
		shared_data.syswindow_key_on_wait += 4;
		int i1, muki;
		short deg;
		int camera_pmuki = new int();
		if (num < 2) {
			if (act == 10 && num == app.ply_sub_num && (app.scr_hensu[4084] & 4) != 0) {
				return;
			}

			// camera_pmuki picks the x,y pair in ply_act_mov_pos/sub: 2 for slot 0, 4 for slot 1,
			// and 0 for other characters.
			camera_pmuki = (num + 1) * 2;
			if (num == app.plyIdx && app.gchr_hp[num] == 0) {
				return;
			}

		}
		else {
			camera_pmuki = 0;
		}

		app.ply_act_time_out = 0;
		if (act == 4) {
			app.ply_act_flg = act;
			app.ply_act_num = num;
			app.gchr_flg[num] |= USER_KEY_BUTTON_MAX;
			app.ply_act_mov_pos[camera_pmuki + 1] = (short)(app.gchr_object_y[app.plyIdx] - app.gchr_atr_size_y[num] / 4);
		}
		else if (act == 5 || act == 10) {
			if (shared_data.syswindow_key_on_wait < KEY_DIR_8) {
				shared_data.syswindow_key_on_wait = KEY_DIR_8;
			}

			snd_req_sub(app, KEY_DIR_14, 1);
			muki = app.gchr_muki[app.plyIdx];
			app.throw_ofs = 0;
			// An odd facing selects flag 6 and an upward target. An even facing selects flag 7
			// with horizontal steps.
			if ((muki & 1) == 1) {
				app.ply_act_flg = 6;
				if (muki == 1) {
					if (act == 10) {
						app.ply_act_mov_sub[camera_pmuki + 1] = (short)(app.gchr_y[app.plyIdx] - 60 - 60 / cel_move_cnt * 2);
						app.ply_act_mov_sub[camera_pmuki] = app.gchr_x[app.plyIdx];
						app.gchr_spd_y[num] = -10;
					}
					else if (num == app.ply_sub_num) {
						int dis_x = app.ply_act_mov_pos[(num + 1) * 2] - app.gchr_x[app.plyIdx];
						int dis_y = app.ply_act_mov_pos[(num + 1) * 2 + 1] - app.gchr_y[app.plyIdx];
						if (dis_x < 0) {
							dis_x *= -1;
						}

						if (dis_y < 0) {
							dis_y *= -1;
						}

						// If the sub's saved position is more than 8 pixels from the player on
						// either axis, the higher target and speed -10 are used. Otherwise the
						// near target and speed -5 are used.
						if (dis_x > 8 || dis_y > 8) {
							app.ply_act_mov_sub[camera_pmuki + 1] = (short)(app.gchr_y[app.plyIdx] - KEY_ALL_WORK_IDX - 60 / cel_move_cnt);
							app.ply_act_mov_sub[camera_pmuki] = app.gchr_x[app.plyIdx];
							app.gchr_spd_y[num] = -10;
						}
						else {
							app.ply_act_mov_sub[camera_pmuki] = app.gchr_x[app.plyIdx];
							app.ply_act_mov_sub[camera_pmuki + 1] = (short)(app.gchr_y[app.plyIdx] - 60 / cel_move_cnt);
							app.gchr_spd_y[num] = -5;
						}
					}
					else {
						app.ply_act_mov_sub[camera_pmuki + 1] = (short)(app.gchr_y[app.plyIdx] - KEY_ALL_WORK_IDX - 60 / cel_move_cnt);
						app.ply_act_mov_sub[camera_pmuki] = app.gchr_x[app.plyIdx];
						app.gchr_spd_y[num] = -10;
					}

				}
				else if (muki == 3) {
					app.ply_act_mov_sub[camera_pmuki] = app.gchr_x[app.plyIdx];
					app.ply_act_mov_sub[camera_pmuki + 1] = (short)(app.gchr_y[app.plyIdx] - 60 / cel_move_cnt);
					app.gchr_spd_y[num] = -5;
				}

			}
			else {
				app.throw_ofs = app.gchr_y[app.plyIdx] - app.gchr_y[num];
				app.ply_act_flg = 7;
				app.ply_act_ach_cnt = 0;
				if (num == app.plyIdx) {
					app.ply_act_ach_max = 4;
				}
				else {
					// The step count comes from the whole-tile horizontal distance: under 3 tiles
					// gives 5, 3 gives 6, and 4 or more gives 7. For example, 200 pixels is 3
					// tiles, which gives 6.
					i1 = app.gchr_x[num] - app.ply_act_mov_pos[camera_pmuki];
					if (i1 < 0) {
						i1 *= -1;
					}

					i1 /= 60;
					app.ply_act_ach_max = 5;
					if (i1 >= 4) {
						app.ply_act_ach_max = 7;
					}
					else if (i1 >= 3) {
						app.ply_act_ach_max = 6;
					}

				}

				// gchr_spd_x spreads the horizontal distance evenly over ply_act_ach_max steps.
				app.gchr_spd_x[num] = (short)((app.ply_act_mov_pos[camera_pmuki] - app.gchr_object_x[app.plyIdx]) / app.ply_act_ach_max);
			}

			if (app.sys_save[KEY_DIR_16] == 0 && app.scr_flg[74] != 0) {
				app.fairy_end_flg = 1;
			}

		}
		else if (act == 9) {
			app.ply_act_flg = act;
		}
		else if (act == 8) {
			int key;
			key = app.scr_hensu[430 + app.ply_sub_num];
			app.scr_hensu[4084] |= 2;
			// Packs the low six bits of scr_hensu[460] above two bits for scr_hensu[461]. For
			// example, 5 and 1 give 21.
			app.scr_hensu[3890 + app.plyIdx] = (short)((app.scr_hensu[460] & 63) << 2 | app.scr_hensu[461]);
			app.scr_hensu[3890 + app.ply_sub_num] = app.scr_hensu[3890 + app.plyIdx];
			if (key >= 0 && key < 2) {
				app.scr_hensu[3878 + key] = app.gchr_hp[app.ply_sub_num];
			}

			app.scr_hensu[3874 + app.ply_sub_num] = app.gchr_object_x[app.ply_sub_num];
			app.scr_hensu[3876 + app.ply_sub_num] = app.gchr_object_y[app.ply_sub_num];
		}
		else if (act >= 11 && act <= KEY_DIR_SC_DN) {
			// Re-entering the same act for the same character does nothing, so the zoom and fall
			// values below reset only on a change.
			if (num != app.ply_act_num || app.ply_act_flg != act) {
				shared_data.sys_key_req_wait = KEY_DIR_1;
				if (num < 2 && app.ply_act_flg == 11) {
					if (num != app.ply_act_num) {
						app.scr_hensu[4084] |= 4096;
					}

				}
				else {
					snd_req_sub(app, KEY_DIR_10, 1);
				}

				app.ply_act_mov_pos[camera_pmuki] = app.chr_eve_pos_x;
				app.ply_act_mov_pos[camera_pmuki + 1] = app.chr_eve_pos_y;
				// When a player slot joins an act-11 sequence already owned by another character,
				// the event target is moved to that slot's own fall position.
				if (num < 2 && app.ply_act_flg == 11 && num != app.ply_act_num) {
					app.chr_eve_pos_x = app.ply_act_mov_pos[camera_pmuki] = (short)app.chr_eve_pos_fall_x[num];
					app.chr_eve_pos_y = app.ply_act_mov_pos[camera_pmuki + 1] = (short)app.chr_eve_pos_fall_y[num];
				}

				app.ply_act_flg = act;
				deg = sub_deg_get(app, (int)app.gchr_x[num], (int)app.gchr_y[num], (int)app.chr_eve_pos_x, (int)app.chr_eve_pos_y);
				chr_spd_set(app, num, (short)deg, 60 / cel_move_cnt * KEY_DIR_18);
				app.draw_chr_zoom_fall[1] = 100;
				app.draw_chr_zoom_fall[0] = 100;
				app.draw_chr_zoom = 100;
				app.draw_fall_line_fall[1] = 0;
				app.draw_fall_line_fall[0] = 0;
				app.draw_fall_line = 0;
				app.chr_eve_fal_siz = -1;
				app.inhala_dis = 100;
				// While bit 4096 is clear, the previous actor is kept only if bit 8 is set.
				if ((app.scr_hensu[4084] & 4096) == 0) {
					if ((app.scr_hensu[4084] & 8) != 0) {
						app.old_ply_act_num = app.ply_act_num;
					}
					else {
						app.old_ply_act_num = -1;
					}

					app.ply_act_num = num;
					app.scr_hensu[4084] |= KEY_DIR_18;
				}
				else if (num != app.plyIdx) {
					app.ply_act_num = num;
				}
				else { app.scr_hensu[4084] |= KEY_DIR_18; }

			}

		}

	}
}
