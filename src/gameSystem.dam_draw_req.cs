/*
 * Adjusts a pending damage or recovery amount for battle slot idx and queues it for display.
 * Negative amounts are damage and positive ones recovery. The negative path clamps the amount,
 * applies guard and redirect checks that depend on btl_com_dat, may turn it into recovery, then
 * clamps it again. The positive path adds a percentage bonus from the actor k and clamps it. The
 * result goes into the first free row of req_dam_tbl, and a defender-side share of damage may
 * re-enter dam_draw_req as a recovery request.
 */
using UnityEngine;

public partial class gameSystem
{
	//============================================================
	// データテーブル
	//============================================================

	private long dam_draw_req(GameLib app, int idx, long damage, int flg, int time, int wait)
	{
		int	i, j, k;
		
		// k is the acting slot: the head of btl_act_que_tbl, or Attack_Target when bit 8 of
		// other_flg is set. Redirected amounts go to k, and k selects the attribute row used
		// below.
		k = app.btl_act_que_tbl[0];
		if ((app.other_flg & 8) != 0) {
			k = app.Attack_Target;
		}

		if (damage < 0) {
			if (flg != KEY_DIR_12 && flg != 8) {

				// damage_counter_stop is given a positive magnitude, so the value is negated going
				// in and coming out; e.g. -500 is passed as 500, and a returned 400 becomes -400.
				damage = damage_counter_stop(app, damage*-1, 0)*-1;

				if (damage < 0 && flg != KEY_DIR_11 && flg != KEY_DIR_15 && flg != KEY_DIR_18) {

					if ((app.btl_chr_flg[idx] & 1) != 0 && idx >= app.btl_ply_max) {
						// -1 keeps the entry as minimal damage, while 0 elsewhere cancels it and
						// also skips the later checks that need damage != 0 or damage < 0.
						damage = -1;
					}

					if (app.btl_com_dat == 1 || app.btl_com_dat == 9) {
						if ((app.btl_chr_flg2[idx] & 0x10000)!=0 && 
							flg != KEY_DIR_10 && flg != 7) {
							// The full amount is sent as a separate request to the actor's slot
							// with KEY_DIR_10, and the target's own amount is zeroed; requests
							// already flagged KEY_DIR_10 or 7 never take this branch.
							dam_draw_req_sub(app, btl_main_chr_get(app, k),
								damage, wait, KEY_DIR_10);
							damage = 0;
						}
						else if ((app.btl_chr_flg[idx] & 0x20000000)!=0 &&
							flg != KEY_DIR_10 && flg != 7) {
							dam_draw_req_sub(app, btl_main_chr_get(app, k),
								damage, wait, KEY_DIR_10);
							app.btl_chr_flg[idx] &= ~0x20002000;
							damage = 0;
						}
						else if (btl_flg_chk(app, idx, -2139095040, 3) != 0 ||
								(idx >= app.btl_ply_max && (app.monster_dat_tbl[idx - app.btl_ply_max][20] & 8192) != 0)
							) {
							app.btl_chr_flg3[idx] &= ~0xC00000;
							damage = 0;
						}
						else if((app.btl_chr_flg2[idx] & 128)!=0 &&
							skill_data_tbl[app.skillIdxSta][9] != 314) {
							damage = -1;
						}
						else if(app.btl_com_dat == 1 && idx < app.btl_ply_max) {
							i = soubi_kouka_chk_sub(app, idx, 147, 1);
							if (i != 0 && flg != KEY_DIR_10 && flg != 7) {
								// Only a share is passed on: with i = 20 and damage -500, -100
								// goes to the actor while the target still takes -500.
								dam_draw_req_sub(app, btl_main_chr_get(app, k), damage*i/100, wait, KEY_DIR_10);
							}
						}
						
						if (	damage != 0 &&
								soubi_kouka_chk_sub(app, idx, 241, 1) != 0 &&
								flg != KEY_DIR_10 && flg != 7) {
							// A tenth is split off to slot k and subtracted; C# truncates toward
							// zero, so -505/10 is -50, leaving -455.
							dam_draw_req_sub(app, k, damage/10 , wait, KEY_DIR_10);
							damage -= damage/10;
						}
					} else if (app.btl_com_dat == 2) {
						if((app.btl_chr_flg[idx] & 8192)!=0 &&
								flg != KEY_DIR_10 && flg != 7) {
							dam_draw_req_sub(app, btl_main_chr_get(app, k), damage, wait, KEY_DIR_10);
							app.btl_chr_flg[idx] &= ~0x20002000;
							damage = 0;
						} else if((app.btl_chr_flg2[idx] & 16384)!=0 &&
								flg != KEY_DIR_10 && flg != 7) {
							dam_draw_req_sub(app, btl_main_chr_get(app, k), damage, wait, KEY_DIR_10);
							damage = 0;
						} else if (btl_flg_chk(app, idx, -2143289344, 3) != 0) {
							app.btl_chr_flg3[idx] &= ~0xC00000;
							damage = 0;
						}
						else if ((soubi_kouka_chk_sub(app, idx, 139, 1)) != 0 &&
							btl_chr_hpw_get(app, idx) < btl_chr_hpmax_get(app, idx) / 5) {
							damage = 0;
						} else if((app.btl_chr_flg2[idx] & 32768)!=0) {
							damage = -1;
						} else if (soubi_kouka_chk_sub(app, idx, 187, 1) != 0 &&
							skill_data_tbl[app.skillIdxSta][9] == 137) {
							damage = -1;
						} else if ((soubi_kouka_chk_sub(app, idx, 253, 1) != 0 &&
							skill_data_tbl[app.skillIdxSta][1] == 1) ||
							(soubi_kouka_chk_sub(app, idx, 254, 1) != 0 &&
							skill_data_tbl[app.skillIdxSta][1] == 2) ||
							(soubi_kouka_chk_sub(app, idx, 255, 1) != 0 &&
							skill_data_tbl[app.skillIdxSta][1] == 4)) {

							damage = -1;
						}
					}

					// Any of these bits zeroes the amount after every command branch above has
					// run, overriding their results.
					if ((app.btl_chr_flg[idx] & 0x40400000) != 0) {
						damage = 0;
					}

					switch (flg) {
						case KEY_DIR_11:
						case KEY_DIR_13:
							break;
						default:
							if (flg != KEY_DIR_14 && flg != KEY_DIR_15 && flg != KEY_DIR_18 &&
								flg != KEY_DIR_6 && flg != 1 &&
								flg != KEY_DIR_16 && flg != KEY_DIR_17 &&
								damage != 0) {
								// Attribute conversion needs a monster actor, since btl_mst_zoku
								// is indexed from btl_ply_max. A matching bit and attribute pair
								// flips damage to recovery, resets flg to 0 and clears all four
								// bits.
								if (k >= app.btl_ply_max) {
									if ((app.btl_chr_flg3[idx] & 0x4000) != 0 &&
										app.btl_mst_zoku[k - app.btl_ply_max] == 1 ||
										(app.btl_chr_flg3[idx] & 0x40000) != 0 &&
										app.btl_mst_zoku[k - app.btl_ply_max] == 2 ||
										(app.btl_chr_flg3[idx] & 0x1000000) != 0 &&
										app.btl_mst_zoku[k - app.btl_ply_max] == 3 ||
										(app.btl_chr_flg3[idx] & 0x4000000) != 0 &&
										app.btl_mst_zoku[k - app.btl_ply_max] == 4) {
										if (flg == 2) {
											app.nor_atk_heel_flg = true;
										}
										damage *= -1;					//ダメージを回復に変更
										flg = 0;
										app.btl_chr_flg3[idx] &= ~0x5044000;
									}
								}

								// With stat bit 8192 set and flag bit 0x8000000 clear, any damage
								// left becomes the target's full max HP as a negative value.
								if ((app.btl_chr_stat[idx] & 8192) != 0 &&
									damage < 0) {
									if ((app.btl_chr_flg[idx] & 0x8000000) == 0) {
										damage = app.btl_chr_hp_max[idx] * -1;
									}
								}
							}
							break;
					}
				}

				// Runs after the conversions above, so an amount already made positive is not
				// flipped back.
				if (damage < 0 && flg != KEY_DIR_11 && flg != KEY_DIR_13 &&
					flg != KEY_DIR_14 && flg != KEY_DIR_15 && flg != KEY_DIR_18 &&
					flg != KEY_DIR_6 && flg != 1 &&
					flg != KEY_DIR_16 && flg != KEY_DIR_17) {
					
					if (app.btl_com_dat == 1 || app.btl_com_dat == 9 ) {
						
						if ((btl_flg_chk(app, idx, 0x20000, 3)) != 0) {
							if (flg == 2) {
								app.nor_atk_heel_flg = true;
							}
							damage *= -1;					//ダメージを回復に変更
							flg = 0;

							app.btl_chr_flg3[idx] &= ~0x20000;
						} 
					}else if(app.btl_com_dat == 2){
						if (btl_flg_chk(app, idx, 0x8000, 3) != 0) {
							damage *= -1;					//ダメージを回復に変更
							flg = 0;
							app.btl_chr_flg3[idx] &= ~0x8000;
						}
					}
				}
				damage = damage_counter_stop2(app, damage, 1);
			}
			
			if (app.scr_hensu[478] == 215 && damage < 0 && idx >= app.btl_ply_max) {
				app.btl_damage_flg = true;
			}
		} else if (damage > 0) {

			i = soubi_kouka_chk_sub(app, k, 129, 1);
			if (i != 0) {
				// The actor's bonus is a percentage: 300 with i = 50 becomes 450, with integer
				// truncation.
				damage += (damage * i / 100);
			}

			damage = damage_counter_stop(app, damage, 1);
			if ((app.btl_chr_stat[idx] & 32768) != 0) {
				damage = 0;
			}
			switch (flg) {
				case 8:
				case 25:
				case 27:
					break;
				default:
					if (flg != KEY_DIR_14 && flg != KEY_DIR_15 && flg != KEY_DIR_18 &&
						flg != KEY_DIR_6 && flg != 1 &&
						flg != KEY_DIR_16 && flg != KEY_DIR_17 &&
						(app.btl_chr_flg2[idx] & 0x00100000) != 0) {
						// Flag bit 0x00100000 on the target turns recovery into damage, except for
						// the listed flags and the cases 8, 25 and 27.
						damage *= -1;
					}
					break;
			}
		}

		// リクエストをためる
		for (i = 0; i < 3000; i++) {
			// A row whose column 0 is -1 is free and the first one is taken. If all 3000 rows are
			// in use, the request is dropped and the value is still returned.
			if (app.req_dam_tbl[i][0] == -1) {
				app.req_dam_tbl[i][0] = (short)idx;
				app.req_dam_tbl_num[i] = damage;
				app.req_dam_tbl[i][2] = (short)flg;
				app.req_dam_tbl[i][3] = (short)time;
				app.req_dam_tbl[i][6] = app.req_dam_tbl[i][3];
				app.req_dam_tbl[i][4] = (short)(wait + app.btl_req_wait_time[idx]);
				app.req_dam_tbl[i][5] = app.dam_draw_position;
				app.req_dam_tbl[i][1] = (short)k;
				app.req_dam_tbl[i][7] = 0;
				// Auto battle drops positive waits to 0 and turns negative waits into half their
				// magnitude, so -10 becomes 5. Otherwise negative waits are made positive, and a
				// damage_bunkai_set result j of 4 or more lengthens the time by j - 2; e.g. j = 6
				// adds 4.
				if (app.btl_auto_flg) {
					if (app.req_dam_tbl[i][4] >= 0) {
						app.req_dam_tbl[i][4] = 0;
					} else {
						app.req_dam_tbl[i][4] = (short)(app.req_dam_tbl[i][4] * -1 / 2);
					}
				} else {
					if (app.req_dam_tbl[i][4] < 0) {
						app.req_dam_tbl[i][4] *= -1;
					}
					j = damage_bunkai_set(app, i, damage);
					if (j >= 4) {
						app.req_dam_tbl[i][3] += (short)(j - 2);
						app.req_dam_tbl[i][6] = app.req_dam_tbl[i][3];
					}
				}

				// dam_req_idx_max is kept one past the highest row ever used.
				if (app.dam_req_idx_max < i + 1) {
					app.dam_req_idx_max = (short)(i + 1);
				}
				break;
			}
		}


		if (damage < 0 && flg != KEY_DIR_11 && flg != KEY_DIR_13 &&
			flg != KEY_DIR_14 && flg != KEY_DIR_15 && flg != KEY_DIR_18 &&
			flg != KEY_DIR_6 && flg != 1 &&
			flg != KEY_DIR_16 && flg != KEY_DIR_17) {

			// 防御側の被ダメージ回復
			i = soubi_kouka_chk_sub(app, idx, 330, 1);
			if (i != 0) {
				// For example, damage -400 with i = 25 queues a recovery of 100 for the same slot,
				// delayed by KEY_DIR_SC_UP. That call carries a positive amount, so it never
				// reaches this block again.
				long counter_heal_dmg = (damage * -1) * i / 100;
				if (counter_heal_dmg > 0) {
					dam_draw_req(app, idx, counter_heal_dmg, 0, time, wait + KEY_DIR_SC_UP);
				}
			}
		}
		return (damage);
	}

	/// <summary>
	/// Returns the first player slot other than tag_idx whose btl_chr_flg3 shares a bit with
	/// flg_chk and whose kabau_idx equals tag_idx, or -1 if there is none. Only mode 3 can match.
	/// </summary>
	private int d_flg_chr_get(GameLib app, int tag_idx, int flg_chk, int mode)
	{
		int	i, j;

		j = -1;
		for (i = 0; i < app.btl_ply_max; i++) {
			if (tag_idx != i && mode == 3 &&
				(app.btl_chr_flg3[i] & flg_chk) != 0 &&
				app.kabau_idx[i] == tag_idx) {
				j = i;
				break;
			}
		}
		return (j);
	}
}
