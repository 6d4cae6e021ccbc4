/*
 * Runs the death of one battle slot. btl_death_set zeroes the slot's HP, clears its battle state
 * and removes it from both action queues. It then branches on the slot index: indices below
 * btl_ply_max are party members, and the rest are enemies whose enemy index is idx - btl_ply_max.
 * For enemies it adds experience, gold and skill points to the battle totals, rolls drops through
 * item_drop_set and advances sub-quest kill counters. The queue helpers treat btl_act_que_tbl and
 * btl_act_que_tbl_back as 12-entry arrays whose live length is btl_chr_max - btl_chr_death, so a
 * removal must happen before btl_chr_death grows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;


public partial class gameSystem {
	// Fields first used in this file (their declarations were missing).
	public float ply_speed;
	
	/// <summary>
	/// Kills slot idx. Any mode other than 3 first handles the treasure box, captures status bits,
	/// restores them at the end and books overkill. Mode 3 skips all of that and also skips
	/// lowering the companion object. Mode 2 skips the enemy death animation, effects and all
	/// rewards and drops. Only mode 0 runs the treasure-box check.
	/// </summary>
	void btl_death_set(
		gameSystem.GameLib app,
		int idx,
		int mode
	) {
		// exp and em2 accumulate experience and gold. They are long so the percentage
		// multiplications cannot overflow before the results are clamped and cast to int.
		long exp, em2;
		int i = 0;
		int r;
		int exp_bairitu = 1;
		int gold_bairitu = 1;
		int dr_sum;
		bool item_flg = false;
		// These flags and is_stone are read before btl_chr_clear wipes btl_chr_flg and
		// btl_chr_flg3 and masks btl_chr_flg2. When mode is not 3, the flag bits are put back
		// after the clear.
		bool mojoantan_flg = false;
		bool mojozetsubou_flg = false;
		bool mojokoutai_flg = false;
		bool mojoheigai_flg = false;
		bool mojousuhara_flg = false;
		bool is_stone = false;
		if (mode != 3) {
			if ((app.btl_chr_flg2[idx] & 33554432) != 0) {
				is_stone = true;
			}
			// The dying slot is the current actor at the head of the queue. Bit 16 of other_flg
			// marks this, and later checks use it to skip the actor's rare-drop bonus and
			// heat-gauge gain.
			if (idx == app.btl_act_que_tbl[0]) {
				app.other_flg |= 16;
				app.renzoku_koudou_cnt = 0;
				app.active_taiki[idx] = 0;
				app.bcombo_ply_flg = false;
				app.two_active_flg = false;
				app.skill_kasoku_num = 0;
			}
			if ((app.btl_chr_flg[idx] & 33554432) != 0) {
				mojoantan_flg = true;
			}
			if ((app.btl_chr_flg3[idx] & 128) != 0) {
				mojozetsubou_flg = true;
			}
			if ((app.btl_chr_flg3[idx] & 16) != 0) {
				mojokoutai_flg = true;
			}
			if ((app.btl_chr_flg3[idx] & 4) != 0) {
				mojoheigai_flg = true;
			}
			if ((app.btl_chr_flg2[idx] & 8) != 0) {
				mojousuhara_flg = true;
			}
			// This is a treasure-box enemy (bit 256 of column 20 of its monster_dat_tbl row). The
			// first time it would die, it opens instead: HP is set to 1, the box is marked opened
			// and the "Open" animation plays on object 8 + enemy index. The early return then
			// skips every death step.
			if (mode == 0 && idx >= app.btl_ply_max && (app.monster_dat_tbl[idx - app.btl_ply_max][20] & 256) != 0) {
				if (app.btl_emy_no[idx - app.btl_ply_max] < 999 || app.btl_emy_no[idx - app.btl_ply_max] >= 160) {
					if (app.kibako_open_chr_flg[idx - app.btl_ply_max] == false) {
						get_takara_set(app, idx, 0);
						app.btl_chr_hp[idx] = 1;
						app.kibako_open_flg = true;
						app.kibako_open_chr_flg[idx - app.btl_ply_max] = true;
						app.kibako_set_flg = false;
						app.kibako_idx = (sbyte)idx;
						--app.takara_num;
						// If the player's current command target is this enemy, the selection is
						// cleared.
						if (app.com_set_selUse == idx - app.btl_ply_max) {
							app.com_set_selUse = -1;
							app.com_set_area_check = -1;
						}
						btl_obj_animation_req( 8 + ( idx - app.btl_ply_max ), emy_anime_name_tbl[1], 0f, 0 );
						return;
					}
				} else {
					hako_break_chk(app, idx);
				}
			}
			// scr_hensu[1211 + idx] is used throughout as the object and animator index of party
			// slot idx. Its companion object sits 15 above that index, and its transform request
			// slot sits 24 above it.
			if (btl_vector_flg_chk(app, idx) != 0) {
				app.btl_chr_vector[idx] = 0;
				if (idx < app.btl_ply_max) {
					M_postScale(app.scr_hensu[1211 + idx], app.btl_chr_scale[ idx, 0 ], app.btl_chr_scale[ idx, 1 ], app.btl_chr_scale[ idx, 2 ] );
					for( i=0; i<1; i++ ) {
						if (GSYS.cobj_data_obj[ 15 + app.scr_hensu[1211 + idx] + i ] != null)
							btl_nakama_scale_reset( app, app.scr_hensu[1211 + idx] + i, idx, app.btl_nakama_scale[ idx, 0 ], app.btl_nakama_scale[ idx, 1 ], app.btl_nakama_scale[ idx, 2 ] );
					}
				}
			}
			if (idx >= app.btl_ply_max) {
				// keep_death_hp keeps the enemy's HP from just before it is forced to 0.
				app.keep_death_hp[idx - app.btl_ply_max] = app.btl_chr_hp[idx];
			}
		}
		// HP を 0 にする
		app.btl_chr_hp[idx] = 0;
		app.btl_chr_hp_write[idx] = 0;
		// The order of these steps matters: HP is zeroed, state is cleared, then the slot leaves
		// the queue. The queue helper's shift loop bound still counts this slot because
		// btl_chr_death is incremented only afterwards.
		btl_chr_clear(app, idx);
		btl_que_chr_del(app, idx);
		if (!app.death_set_flg) {
			if ((app.btl_chr_flg2[ idx ] & int.MinValue) != 0) {
				r = 1;
			}
			// btl_chr_clear's mask is negative, so it keeps the sign bit of btl_chr_flg2. This
			// step is where that bit is cleared, unless death_set_flg is set.
			app.btl_chr_flg2[ idx ] &= int.MaxValue;
		}
			
		// Destroys the slot's status-effect object and requests a resource unload.
		if (app.btl_efe_obj_id_ijou[idx] != null) {
			UnityEngine.Object.Destroy(app.btl_efe_obj_id_ijou[idx]);
			app.btl_efe_obj_id_ijou[idx] = null;
			GSYS.res_unload_req_flg = 1;
		}

		++app.btl_chr_death;
		if (idx < app.btl_ply_max) {
			// 味方の場合
			if (GSYS.cobj_data_obj[ (int)app.scr_hensu[1211 + idx] ] != null) {
				// Resets the party member's animator speed to ply_speed.
				GSYS.obj_animator[ (int)app.scr_hensu[1211 + idx] ].speed = ( 1f * ply_speed );
			}
			for( i=0; i<1; i++ ) {
				if (GSYS.cobj_data_obj[ 15 + app.scr_hensu[1211 + idx] + i ] != null) {
					if (mode != 3) {
						Vector3 poss = GSYS.cobj_data_obj[ 15 + app.scr_hensu[1211 + idx] + i ].transform.position;
						// Lowers the companion by column 1 of its btl_nakama_pos_dat_sub row,
						// minus 0.05. For example, a value of 0.5 moves it down 0.45 through a
						// 20-unit, 40-frame transform request.
						poss.y -= ( btl_nakama_pos_dat_sub[ app.scr_hensu[691 + app.scr_hensu[1211 + idx]] - 260 ][1] - 0.05f );
						btl_chr_trans_req_set( app, 24 + app.scr_hensu[1211 + idx] + i, poss, 20.0f, 40, 0 );
					}
					GSYS.obj_animator[ 15 + app.scr_hensu[1211 + idx] + i ].speed = ( 1f * ply_speed );
				}
			}
			++app.btl_ply_death;
			// Enemies that were locked on or attacking this party slot get their target cleared
			// (-1) and bit 512 of btl_chr_flg3 removed.
			for ( i = app.btl_ply_max; i < app.btl_chr_max; ++i ) {
				if ( app.tag_lock_idx[ i - app.btl_ply_max ] == idx ) {
					app.tag_lock_idx[ i - app.btl_ply_max ] = -1;
				}
				if ( app.btl_emy_atk_tag[ i - app.btl_ply_max ] == idx ) {
					app.btl_chr_flg3[ i ] &= ~512;
					app.btl_emy_atk_tag[ i - app.btl_ply_max ] = -1;
				}
			}
			if (soubi_kouka_chk(app,idx,250) != 0) {
				app.a_dam_jojo_up = 0;
			}
			// All running and queued animations are stopped before animations 3 and 1 are
			// requested, so the death motion starts cleanly.
			chr_btl_animation_all_stop( app, app.scr_hensu[1211 + idx], -1 );
			btl_obj_animation_req_clear(app,app.scr_hensu[1211 + idx]);
			btl_animation_req( app.scr_hensu[1211 + idx], 3, 0f, 0, 0 );
			btl_animation_req( app.scr_hensu[1211 + idx], 1, 0f, 0, 0 );
			for ( i = 0; i < 1; ++i ) {
				if (GSYS.cobj_data_obj[ 15 + app.scr_hensu[1211 + idx] + i ] != null) {
					nakama_btl_animation_all_stop( app, app.scr_hensu[1211 + idx] + i, -1 );
					btl_obj_animation_req_clear(app,15 + app.scr_hensu[1211 + idx] + i);
				}
			}
			btl_n_animation_req( app, app.scr_hensu[1211 + idx], 3, 0f, 0 );
			btl_n_animation_req(app,app.scr_hensu[1211+idx],1,0f,0);
			// A party member in area 0 dying resets btl_jinkei_type to -1.
			if (app.btl_chr_area[ idx ] == 0) {
				app.btl_jinkei_type = -1;
			}
			if (app.btl_efe_obj_id[ (int)app.scr_hensu[1211 + idx] ] != null) {
				UnityEngine.Object.Destroy(app.btl_efe_obj_id[ (int)app.scr_hensu[1211 + idx] ]);
				app.btl_efe_obj_id[ (int)app.scr_hensu[1211 + idx] ] = null;
				GSYS.res_unload_req_flg = 1;
			}
			if (app.btl_efe_obj_id_wb[idx] != null) {
				UnityEngine.Object.Destroy( app.btl_efe_obj_id_wb[idx] );
				app.btl_efe_obj_id_wb[idx] = null;
			}
			// SP max is capped at the sum of scr_hensu entries 579, 715 and 891 offset by the
			// object index. Displayed and current SP then follow it. Example: a sum of 30 with max
			// 45 and write 40 gives 30, 30 and 30.
			if ( app.btl_chr_sp_max[ idx ] > ( app.scr_hensu[ 579 + app.scr_hensu[1211 + idx] ] + app.scr_hensu[ 715 + app.scr_hensu[1211 + idx] ] + app.scr_hensu[ 891 + app.scr_hensu[1211 + idx] ] ) ) {
				app.btl_chr_sp_max[ idx ] = ( app.scr_hensu[ 579 + app.scr_hensu[1211 + idx] ] + app.scr_hensu[ 715 + app.scr_hensu[1211 + idx] ] + app.scr_hensu[ 891 + app.scr_hensu[1211 + idx] ] );
			}
			if ( app.btl_chr_sp_write[ idx ] > app.btl_chr_sp_max[ idx ] ) {
				app.btl_chr_sp_write[ idx ] = app.btl_chr_sp_max[ idx ];
			}
			app.btl_chr_sp[ idx ] = app.btl_chr_sp_write[ idx ];
			if ( is_stone ) {
				// The kept scale is sent as an integer percentage, so 1.2 becomes 120.
				btl_chr_scale_req_set( app, idx, (int)(app.btl_chr_scale_kp[ idx, 0 ] * 100), 60, 20 );
			}
		}
		else {
			// 敵の場合
			if ((GSYS.cobj_data_obj[ 8 + idx - app.btl_ply_max ] != null)) {
				GSYS.obj_animator[ 8 + idx - app.btl_ply_max ].speed = ( 1f * ply_speed );
			}
			if ( app.com_set_selUse == idx - app.btl_ply_max ) {
				app.com_set_selUse = -1;
				app.com_set_area_check = -1;
			}
			if ( mode != 2 ) {
				// Enemy numbers that pass this range test play animations 1 and 2 plus effect 6 at
				// efe_pos.
				if ( app.btl_emy_no[ idx - app.btl_ply_max ] < 150 || ( app.btl_emy_no[ idx - app.btl_ply_max ] >= 999 && app.btl_emy_no[ idx - app.btl_ply_max ] < 160 || app.btl_emy_no[ idx - app.btl_ply_max ] >= 166 ) ) {
					btl_emy_animation_req( idx - app.btl_ply_max, 1, 0f, 0 );
					btl_emy_animation_req( idx - app.btl_ply_max, 2, 0f, 0 );
				
					efe_pos_set( app, idx, 0 );
					// These four enemy numbers get six bursts, offset around efe_pos with delays
					// of 0, 10, 10, 20, 20 and 30. Every other enemy gets a single burst.
					if ( ( app.btl_emy_no[ idx - app.btl_ply_max ] == 219 || app.btl_emy_no[ idx - app.btl_ply_max ] == 225 || app.btl_emy_no[ idx - app.btl_ply_max ] == 228 || app.btl_emy_no[ idx - app.btl_ply_max ] == 999 ) ) {
						effect_request2(6,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),new Vector3(0f,0f,0f),new Vector3(0f,0f,0f),1);
						effect_request2(6,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,10,btl_efe_size_get(app,idx),new Vector3(0f,0f,0f),new Vector3(0f,0f,0f),1);
						effect_request2(6,app.efe_pos[0]+20,app.efe_pos[1],app.efe_pos[2],idx+1,10,btl_efe_size_get(app,idx),new Vector3(0f,0f,0f),new Vector3(0f,0f,0f),1);
						effect_request2(6,app.efe_pos[0]+10,app.efe_pos[1]-20,app.efe_pos[2],idx+1,20,btl_efe_size_get(app,idx),new Vector3(0f,0f,0f),new Vector3(0f,0f,0f),1);
						effect_request2(6,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,20,btl_efe_size_get(app,idx),new Vector3(0f,0f,0f),new Vector3(0f,0f,0f),1);
						effect_request2(6,app.efe_pos[0]-10,app.efe_pos[1]+20,app.efe_pos[2],idx+1,30,btl_efe_size_get(app,idx),new Vector3(0f,0f,0f),new Vector3(0f,0f,0f),1);
					}
					else {
						effect_request2(6,app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),new Vector3(0f,0f,0f),new Vector3(0f,0f,0f),1);
					}
				}
			}
			// btl_mst_death_cnt stops at 100.
			app.btl_mst_max--;
			++app.btl_mst_death_cnt;
			if (app.btl_mst_death_cnt > 100) {
				app.btl_mst_death_cnt = 100;
			}
			area_data_del(app, idx);
			// 経験値＆$
			int kim1;
			long bonus3;
			// No rewards are given when hoshoku_flg is set or mode is 2. Base experience and gold
			// come from columns 13 and 14 through btl_emy_stat_get at the enemy's level.
			if (app.hoshoku_flg == false && mode != 2) {
				bonus3 = 0;
				kim1 = EmyLvHoseiLateGet(app, app.btl_chr_lv[idx], app.btl_chr_lv_ave);
				dr_sum = 0;
				em2 = 0;
				exp = btl_emy_stat_get( app.monster_dat_tbl[idx - app.btl_ply_max][13]*100/100, app.btl_chr_lv[ idx ], 6 );
				em2 = btl_emy_stat_get( app.monster_dat_tbl[idx - app.btl_ply_max][14]*100/100, app.btl_chr_lv[ idx ], 7 );
				// An escaped enemy with bit 4194304 gives 4 times the base. A scr_flg[140] of 2 or
				// 3 then adds 25% or 50%, and kim1 scales the result as a percentage. Example:
				// base 80 at scr_flg[140] = 2 gives 100, and with kim1 = 90 that becomes 90.
				if (app.btl_esc_flg && ( app.btl_chr_flg2[ idx ] & 4194304 ) != 0) {
					exp = exp * 400 / 100;
					em2 = em2 * 400 / 100;
				}
				if (app.scr_flg[140] == 2) {
					exp = exp * 125 / 100;
					em2 = em2 * 125 / 100;
				}
				else if (app.scr_flg[140] == 3) {
					exp = exp * 150 / 100;
					em2 = em2 * 150 / 100;
				}
				exp = exp * (long)kim1 / 100;
				// Experience is floored at 1 after the level correction, but gold may stay 0.
				if (exp == 0) {
					exp = 1;
				}
				em2 = em2 * (long)kim1 / 100;
				
				// Overkill adds 5% of the reward per overkill beyond the first, with a minimum of
				// 1. Example: 90 experience with over_kill_num 3 gives 90 * 10 / 100 = 9 bonus.
				if (app.over_kill_num[idx] > 1) {
					bonus3 = (long)exp * ((5 * ( (long)app.over_kill_num[ idx ] - 1 ))) / 100;
					if (bonus3 <= 0) {
						bonus3 = 1;
					}
					app.btl_get_exp_bonus += (int)bonus3;
					bonus3 = (long)em2 * ((5 * ( (long)app.over_kill_num[ idx ] - 1 ))) / 100;
					if (bonus3 <= 0) {
						bonus3 = 1;
					}
					app.btl_get_gold_bonus += (int)bonus3;
				}
				app.btl_get_exp += (int)exp;
				app.btl_get_gold += (int)em2;
				app.btl_get_exp_bonus += (int)(exp * ( (long)exp_bairitu - 1 ));
				app.btl_get_gold_bonus += (int)((long)em2 * ( (long)gold_bairitu - 1 ));
				// Each of the four battle totals is capped at 9999999.
				if (app.btl_get_exp > 9999999) {
					app.btl_get_exp = 9999999;
				}
				if (app.btl_get_gold > 9999999) {
					app.btl_get_gold = 9999999;
				}
				if (app.btl_get_exp_bonus > 9999999) {
					app.btl_get_exp_bonus = 9999999;
				}
				if (app.btl_get_gold_bonus > 9999999) {
					app.btl_get_gold_bonus = 9999999;
				}
				// Skill points come from the first flag bit that matches in column 20: 1 gives 5,
				// 2 gives 10 and 4 gives 30, each plus level / 4. Otherwise a non-escaped enemy
				// gives 15 + level / 4. Example: level 40 with bit 2 gives 20.
				if ((app.monster_dat_tbl[ idx - app.btl_ply_max ][ 20 ] & 1) != 0) {
					dr_sum = (5 + app.btl_chr_lv[idx]/4);
				}
				else if ((app.monster_dat_tbl[ idx - app.btl_ply_max ][ 20 ] & 2) != 0) {
					dr_sum = (10 + app.btl_chr_lv[idx]/4);
				}
				else if ((app.monster_dat_tbl[ idx - app.btl_ply_max ][ 20 ] & 4) != 0) {
					dr_sum = (30 + app.btl_chr_lv[idx]/4);
				} else if (!app.btl_esc_flg) {
					dr_sum = (15 + app.btl_chr_lv[idx]/4);
				} else {
					// 逃げられた場合
					dr_sum = (1 + app.btl_chr_lv[idx]/10);
					// An escaped enemy gives 1 + level / 10, which is tripled for sizes 3, 4 and 6
					// and multiplied by five for size 2. Example: level 40 at size 2 gives 5 * 5 =
					// 25.
					if (app.btl_chr_size[idx] == 3) {
						dr_sum = dr_sum * 3;
					}
					else if (app.btl_chr_size[idx] == 4) {
						dr_sum = dr_sum * 3;
					}
					else if (app.btl_chr_size[idx] == 6) {
						dr_sum = dr_sum * 3;
					}else if (app.btl_chr_size[idx] == 2) {
						dr_sum = dr_sum * 5;
					}
				}
				// The same escape bit as for experience multiplies skill points by 8 and advances
				// counter 924.
				if (app.btl_esc_flg && ( app.btl_chr_flg2[ idx ] & 4194304 ) != 0) {
					dr_sum *= 8;
					Update_Counter(app,924,1);
				}
				if (app.btl_chr_def[idx] <= -1) {
					Update_Counter(app,3499,1);
				}
				if (app.scr_flg[140] == 2) {
					dr_sum = dr_sum * 125 / 100;
				}
				else if (app.scr_flg[140] == 3) {
					dr_sum = dr_sum * 150 / 100;
				}
				// An over_kill_num of 1 adds no bonus; each kill beyond that adds one bonus point.
				if (app.over_kill_num[idx] > 0) {
					app.btl_get_skill_point_bonus += app.over_kill_num[ idx ] - 1;
				}
				// Both skill-point totals stop at 9999.
				app.btl_get_skill_point += dr_sum * 100 / 100;
				if (app.btl_get_skill_point >= 9999) {
					app.btl_get_skill_point = 9999;
				}
				if (app.btl_get_skill_point_bonus >= 9999) {
					app.btl_get_skill_point_bonus = 9999;
				}
				// Drops are rolled only while get_item_cnt is below 24, scr_hensu[478] is none of
				// the listed values and scr_flg[142] is 0. A drop column of -1 means the enemy has
				// no item there.
				if( app.get_item_cnt < 24 && app.scr_hensu[ 478 ] != 164 && app.scr_hensu[ 478 ] != 167 && app.scr_hensu[ 478 ] != 999 && app.scr_hensu[ 478 ] != 216 && app.scr_flg[142] == 0 ) {
					// For an enemy that did not escape, drops are fixed rather than rolled. Column
					// 16 always drops, column 17 drops when scr_flg[140] is 3 and column 15 drops
					// when it is 2 or more, so one death can add several items.
					if (!app.btl_esc_flg) {
						if (app.scr_flg[140] == 3 && -1 != app.monster_dat_tbl[idx - app.btl_ply_max][17]) {
							item_drop_set(app, idx, 2);
							item_flg = true;
						}
						if ( -1 != app.monster_dat_tbl[idx - app.btl_ply_max][16]) {
							item_drop_set(app, idx, 1);
							item_flg = true;
						}
						if( app.scr_flg[140] >= 2 && -1 != app.monster_dat_tbl[idx - app.btl_ply_max][15] ) {
							item_drop_set(app,idx,0);
							item_flg = true;
						}
					} else {
						// 逃げられた場合
						dr_sum = 20;
						if (app.over_kill_num[idx] > 1) {
							dr_sum += app.over_kill_num[ idx ] - 1;
						}
						if (srnd( app ) % 100 < dr_sum ) {
							if (srnd( app ) % 100 < 50) {
								if (srnd( app ) % 100 < btl_drop_rnd_tbl[ (int)app.scr_flg[ 140 ] ][0] && -1 != app.monster_dat_tbl[idx - app.btl_ply_max][16]) {
									item_drop_set( app, idx, 1 );
									item_flg = true;
								}
							} else if (srnd( app ) % 100 < btl_drop_rnd_tbl[ (int)app.scr_flg[ 140 ] ][1]) {
								if (-1 != app.monster_dat_tbl[idx - app.btl_ply_max][17]) {
									item_drop_set( app, idx, 2 );
									item_flg = true;
								}
							} else if (-1 != app.monster_dat_tbl[idx - app.btl_ply_max][15] ) {
								item_drop_set( app, idx, 0 );
								item_flg = true;
							}
						}
					}
					// When nothing has dropped yet, equipment effect 92 gives a percent chance of
					// a drop, split 66/34 between columns 16 and 17.
					if ( false == item_flg && 24 > app.get_item_cnt ) {
						dr_sum = soubi_kouka_chk(app,-1,92);
						if ( srnd( app ) % 100 < dr_sum ) {
							if ( srnd( app ) % 100 < 66 ) {
								if (-1 != app.monster_dat_tbl[idx - app.btl_ply_max][16]) {
									item_drop_set( app, idx, 1 );
									item_flg = true;
								}
							} else if (-1 != app.monster_dat_tbl[idx - app.btl_ply_max][17]) {
								item_drop_set( app, idx, 2 );
								item_flg = true;
							}
						}
					}
					if ( false == item_flg && 24 > app.get_item_cnt ) {
						// The acting slot's equipment effect 300 raises the rare chance only if
						// that actor is not the one that died. btl_drop_kakutei_flg forces the
						// chance to 100.
						if ( 0 == ( app.other_flg & 16 ) && 0 != ( app.btl_chr_flg2[ app.btl_act_que_tbl[0] ] & 67108864 ) ) {
							app.rare_percentage_up += (short)soubi_kouka_chk( app, (int)app.btl_act_que_tbl[0], 300 );
						}
						if ( true == app.btl_drop_kakutei_flg ) {
							app.rare_percentage_up = 100;
						}
						if ( srnd( app ) % 100 < app.rare_percentage_up ) {
							// One roll r picks the column: below 70 gives column 15 and below 95
							// gives column 16. Otherwise, or when the chosen column is -1, the
							// next column is tried. Example: r = 80 gives column 16, or column 17
							// if column 16 is -1.
							r = srnd( app ) % 100;
							if ( -1 != app.monster_dat_tbl[idx - app.btl_ply_max][15] && r < 70 ) {
								item_drop_set( app, idx, 0 );
								item_flg = true;
							} else if ( -1 != app.monster_dat_tbl[idx - app.btl_ply_max][16] && r < 95 ) {
								item_drop_set( app, idx, 1 );
								item_flg = true;
							} else if ( -1 != app.monster_dat_tbl[idx - app.btl_ply_max][17] ) {
								item_drop_set( app, idx, 2 );
								item_flg = true;
							}
						}
					}
					// As a last fallback, a column 15 item with an id from 90 to 169 drops with
					// 40% chance.
					if ( false == item_flg && app.monster_dat_tbl[idx - app.btl_ply_max][15] >= 90 && app.monster_dat_tbl[idx - app.btl_ply_max][15] < 170 && srnd( app ) % 100 < 40 ) {
						item_drop_set( app, idx, 0 );
						item_flg = true;
					}
					// Reset after every enemy so one death's bonus never carries into the next.
					app.rare_percentage_up = 0;
				}
				Update_Counter(app,1260, 1);
			}
			// The death flag bit 32 is set after btl_chr_clear, so it survives. btldeathTime
			// doubles to 42 for the four enemy numbers that get the longer effect burst.
			app.btl_chr_flg[idx] |= 32;
			app.btldeathTime = 21;
			if ( ( app.btl_emy_no[ idx - app.btl_ply_max ] == 219 ||
			       app.btl_emy_no[ idx - app.btl_ply_max ] == 225 ||
			       app.btl_emy_no[ idx - app.btl_ply_max ] == 228 ||
			       app.btl_emy_no[ idx - app.btl_ply_max ] == 999 ) ) {
				app.btldeathTime = 42;
			}

			// These enemy numbers take every living enemy down with them through recursive calls
			// in mode 0. Each victim gets its own full rewards and drops. The current slot's HP is
			// already 0, so it is not revisited.
			if ( ( app.btl_emy_no[ idx - app.btl_ply_max ] == 219 || app.btl_emy_no[ idx - app.btl_ply_max ] == 225 ) ) {
				for ( i = app.btl_ply_max; i < app.btl_chr_max; ++i ) {
					if ( app.btl_chr_hp[ i ] > 0 ) {
						btl_death_set( app, i, 0 );
					}
				}
			} else if (app.scr_hensu[ 478 ] == 999) {
				app.btl_act_que_time_cnt[app.btl_ply_max + 1] = 0;
			}
			// The monster group is looked up at the player's map cell (pixel position divided by
			// map_cel_size). When scr_flg[37] is 1, the sea table is used instead.
			int monster_group = monster_group_get(app,app.gchr_x[app.plyIdx]/app.map_cel_size,app.gchr_y[app.plyIdx]/app.map_cel_size,1);

			if (app.scr_flg[37] == 1) {
				monster_group = sea_monster_group_get(app,app.gchr_x[app.plyIdx]/app.map_cel_size,app.gchr_y[app.plyIdx]/app.map_cel_size);
			}
			
			if (monster_group >= 0) {
			// A row counts only while its quest flag (column 1) is 1. Rows with column 0 below 110
			// match the enemy number, and the rest match the group's index in
			// monsterGroupZukanIdxTbl. The counter flag in column 3 rises to at most column 2. The
			// break means at most one row counts per death.
			for ( i = 0; i < sub_quest_mon_cnt.GetLength(0); i++ ) {
				if (app.scr_flg[(int)sub_quest_mon_cnt[i,1]]==1) {
					if ((sub_quest_mon_cnt[i,0] < 110 && app.btl_emy_no[idx - app.btl_ply_max] == sub_quest_mon_cnt[i,4]) || (sub_quest_mon_cnt[i,0] >=110 && monsterGroupZukanIdxTbl[monster_group] == app.scr_hensu[(int)sub_quest_mon_cnt[i,4]])) {
						if (app.scr_flg[(int)sub_quest_mon_cnt[i,3]] < sub_quest_mon_cnt[i,2]) {
							++app.scr_flg[(int)sub_quest_mon_cnt[i,3]];
						}
						break;
					}
				}
			}
			}
			if (app.btl_efe_obj_id_emy[idx-app.btl_ply_max] != null) {
				UnityEngine.Object.Destroy(app.btl_efe_obj_id_emy[idx-app.btl_ply_max]);
				app.btl_efe_obj_id_emy[idx-app.btl_ply_max] = null;
				GSYS.res_unload_req_flg = 1;
			}
			// The heat gauge of the slot at the head of the queue grows only when that actor
			// survived this death.
			if ((app.other_flg&16) == 0) {
				wep_heat_gauge_add(app,app.btl_act_que_tbl[ 0 ],1);
			}
		}
		// Puts back the status bits captured before the clear. Overkill is booked to counter 1170
		// for enemies only, and then reset after all reward steps above have read it.
		if ( mode != 3 ) {
			if ( mojoantan_flg ) {
				app.btl_chr_flg[ idx ] |= 33554432;
			}
			if ( mojozetsubou_flg ) {
				app.btl_chr_flg3[ idx ] |= 128;
			}
			if ( mojokoutai_flg ) {
				app.btl_chr_flg3[ idx ] |= 16;
			}
			if ( mojoheigai_flg ) {
				app.btl_chr_flg3[ idx ] |= 4;
			}
			if ( mojousuhara_flg ) {
				app.btl_chr_flg2[ idx ] |= 8;
			}
			if ( app.over_kill_num[ idx ] > 1 && idx >= app.btl_ply_max ) {
				Update_Counter(app,1170,app.over_kill_num[ idx ] - 1);
			}
			app.over_kill_num[ idx ] = 0;
		}
	}
	
	/// <summary>
	/// Adds one drop for enemy slot idx. rare 0, 1 or 2 takes the item id from column 15, 16 or 17.
	/// The enemy level, the rarity and a weapon offset of 0 are written to the parallel arrays at
	/// get_item_cnt, which then advances. Any other rare value adds nothing.
	/// </summary>
	void item_drop_set(gameSystem.GameLib app,int idx,int rare) {
		int item_drop_tohatujikan = 1;
		// Only drop effects requested before item_drop_efe_req_flg is set get a last argument of
		// 1; later ones get 0.
		if (app.item_drop_efe_req_flg) {
			item_drop_tohatujikan = 0;
		}
		if ( 0 == rare ) {
			app.getItemEmyLv[ app.get_item_cnt ] = app.btl_chr_lv[ idx ];
			app.getItemRareLv[ app.get_item_cnt ] = 0;
			app.getItemWepOfs[ app.get_item_cnt ] = 0;
			app.getItem[ app.get_item_cnt++ ] = (short)app.monster_dat_tbl[idx - app.btl_ply_max][15];
			efe_pos_set( app, idx, 0 );
			effect_request2(drop_item_efe_no_get( app, (int)app.monster_dat_tbl[idx - app.btl_ply_max][15], 0 ),app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),tag_pos_vec_get(app,idx),tag_pos_vec_get(app,idx),item_drop_tohatujikan);
			app.item_drop_efe_req_flg = true;
		} else if ( 1 == rare ) {
			app.getItemEmyLv[ app.get_item_cnt ] = app.btl_chr_lv[ idx ];
			app.getItemRareLv[ app.get_item_cnt ] = 1;
			app.getItemWepOfs[ app.get_item_cnt ] = 0;
			app.getItem[ app.get_item_cnt++ ] = (short)app.monster_dat_tbl[idx - app.btl_ply_max][16];
			efe_pos_set( app, idx, 0 );
			effect_request2(drop_item_efe_no_get( app, (int)app.monster_dat_tbl[idx - app.btl_ply_max][16], 1 ),app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),tag_pos_vec_get(app,idx),tag_pos_vec_get(app,idx),item_drop_tohatujikan);
			app.item_drop_efe_req_flg = true;
		} else if ( 2 == rare ) {
			app.getItemEmyLv[ app.get_item_cnt ] = app.btl_chr_lv[ idx ];
			app.getItemRareLv[ app.get_item_cnt ] = 2;
			app.getItemWepOfs[ app.get_item_cnt ] = 0;
			app.getItem[ app.get_item_cnt++ ] = (short)app.monster_dat_tbl[idx - app.btl_ply_max][17];
			efe_pos_set( app, idx, 0 );
			effect_request2(drop_item_efe_no_get( app, (int)app.monster_dat_tbl[idx - app.btl_ply_max][17], 2 ),app.efe_pos[0],app.efe_pos[1],app.efe_pos[2],idx+1,0,btl_efe_size_get(app,idx),tag_pos_vec_get(app,idx),tag_pos_vec_get(app,idx),item_drop_tohatujikan);
			app.item_drop_efe_req_flg = true;
		}
	}
	
	/// <summary>
	/// Removes idx from both queues by shifting later entries left within the live length. The last
	/// live entry stays duplicated. Example: [3,1,5,0] without 1 becomes [3,5,0,0]. An absent idx
	/// gives position 12, so nothing moves.
	/// </summary>
	void btl_que_chr_del(
		gameSystem.GameLib app,
		int idx
	) {
		int i = que_tbl_pos_get( app, idx );
		for ( ++i; i < app.btl_chr_max - app.btl_chr_death; ++i ) {
			app.btl_act_que_tbl[i - 1] = app.btl_act_que_tbl[i];
		}
		i = que_tbl_pos_get2( app, idx );
		for ( ++i; i < app.btl_chr_max - app.btl_chr_death; ++i ) {
			app.btl_act_que_tbl_back[i - 1] = app.btl_act_que_tbl_back[i];
		}
	}
	
	/// <summary>
	/// Linear search of btl_act_que_tbl, returning the position of idx or 12 when it is absent.
	/// </summary>
	int que_tbl_pos_get(
		gameSystem.GameLib app,
		int idx
	) {
		int i;
		for ( i = 0; i < 12 && idx != app.btl_act_que_tbl[i]; ++i ) {
		}
		return i;
	}
	
	/// <summary>
	/// Same search over btl_act_que_tbl_back.
	/// </summary>
	int que_tbl_pos_get2(
		gameSystem.GameLib app,
		int idx
	) {
		int i;
		for ( i = 0; i < 12 && idx != app.btl_act_que_tbl_back[i]; ++i ) {
		}
		return i;
	}
	
	/// <summary>
	/// Moves idx to queue position set_idx. It returns early when HP is negative or idx is not
	/// queued. After the removal, entries from set_idx on shift right. Example: [3,5,1,0] moving 0
	/// to 1 gives [3,0,5,1]. Tutorial battles also zero all 12 time counters.
	/// </summary>
	void btl_que_chr_pos_set(
		gameSystem.GameLib app,
		int idx,
		int set_idx
	) {
		int i;
		if ( app.btl_chr_hp[ idx ] < 0 ) {
			return;
		}
		int idx_pos = que_tbl_pos_get( app, idx );
		if ( idx_pos >= 12 ) {
			return;
		}
		btl_que_chr_del( app, idx );
		for ( i = app.btl_chr_max - app.btl_chr_death - 1; i >= 0; --i ) {
			if ( i <= set_idx ) {
				app.btl_act_que_tbl[i] = (short)idx;
				break;
			} else if ( i > 0 ) {
				app.btl_act_que_tbl[i] = app.btl_act_que_tbl[i - 1];
			}
		}
		if ( app.btl_tut_flg != 0 ) {
			for ( i = 0; i < 12; ++i ) {
				app.btl_act_que_time_cnt[i] = 0;
			}
		}
	}
	
	/// <summary>
	/// Fills all 12 initial queue positions with -1.
	/// </summary>
	void btl_que_chr_pos_ini_init(
		gameSystem.GameLib app
	) {
		for ( int i = 0; i < 12; ++i ) {
			app.btl_que_chr_pos_ini[i] = -1;
		}
	}
	
	/// <summary>
	/// Resets slot idx to its unbuffed state. Flags and temporary stat additions are cleared,
	/// btl_chr_flg2 keeps only the mask's bits and base stats are restored from their _keep copies.
	/// All 39 stat counters are reset through stat_counter_set.
	/// </summary>
	void btl_chr_clear(
		gameSystem.GameLib app,
		int idx
	) {
		app.btl_chr_flg[ idx ] = 0;
		app.btl_chr_flg2[ idx ] &= -1992293376;
		app.btl_chr_flg3[ idx ] = 0;
		app.btl_chr_stat[ idx ] = 0;
		app.btl_chr_add_str[ idx ] = 0;
		app.btl_chr_add_def[ idx ] = 0;
		app.btl_chr_add_agl[ idx ] = 0;
		app.btl_chr_add_mnd[ idx ] = 0;
		app.btl_chr_add_mdef[ idx ] = 0;
		app.btl_chr_add_str2[ idx ] = 0;
		app.btl_chr_add_def2[ idx ] = 0;
		app.btl_chr_add_agl2[ idx ] = 0;
		app.btl_chr_add_mnd2[ idx ] = 0;
		app.btl_chr_add_mdef2[ idx ] = 0;
		app.btl_chr_atk2[ idx ] = 0;
		app.btl_chr_mnd2[ idx ] = 0;
		app.btl_chr_mdef2[ idx ] = 0;
		// Alpha returns to 100 as a target, with 1 as its current value.
		app.btl_chr_alpha[ idx ] = 100;
		app.btl_chr_alpha_now[ idx ] = 1;
		app.btl_chr_str[ idx ] = app.btl_chr_str_keep[ idx ];
		app.btl_chr_def[ idx ] = app.btl_chr_def_keep[ idx ];
		app.btl_chr_mnd[ idx ] = app.btl_chr_mnd_keep[ idx ];
		app.btl_chr_mdef[ idx ] = app.btl_chr_mdef_keep[ idx ];
		app.btl_chr_agl[ idx ] = app.btl_chr_agl_keep[ idx ];
		app.kp_add_fuyuu_ofs_y[ idx ] = 0;
		app.kp_add_mini_ofs_x[ idx ] = 0;
		app.btl_up_damage[ idx ] = 0;
		for ( int i = 0; i < 39; ++i ) {
			stat_counter_set( app, idx, i, 0, 0 );
		}
	}
	
	short[,] sub_quest_mon_cnt = new short[0, 4];	// (quest, flag shown, count asked, flag counted) rows; no quest counts monsters yet
	/// <summary>
	/// Indexed by monster group; compared with a scr_hensu entry for quest rows with column 0 of
	/// 110 or more.
	/// </summary>
	short[] monsterGroupZukanIdxTbl;
	string[] emy_anime_name_tbl = { "Wait", "Open", "Attack", "Damage", "Skill", "Auto", "Box_Wait" };	// the enemies' animator states
	/// <summary>
	/// Indexed by scr_hensu[691 + object] - 260; column 1 is the companion's lowering offset.
	/// </summary>
	float[][] btl_nakama_pos_dat_sub;
	byte[][] btl_drop_rnd_tbl = { new byte[] { 50, 50 }, new byte[] { 50, 50 }, new byte[] { 50, 50 }, new byte[] { 50, 50 } };	// per difficulty: % for drops 16 and 17
}
