/*
 * Battle-side lookups and small state updates that share one GameLib instance, reading and writing
 * its per-slot btl_chr_* arrays and the scr_hensu and scr_flg script variables. Party slots run
 * from 0 to btl_ply_max-1 and enemy slots from btl_ply_max to btl_chr_max-1; an enemy's row in
 * monster_dat_tbl and btl_emy_no is its slot minus btl_ply_max. scr_hensu[1211+slot] maps a party
 * slot to a member number, with -1 for an empty slot. Equipment effects from soubi_kouka_tbl feed
 * status, healing and size checks. Reward formulas scale by the difficulty in scr_flg[140] and by
 * EmyLvHoseiLateGet. Another group handles shaders, animation speed and button drawing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public partial class gameSystem {
	// Fields first used in this file (their declarations were missing).
	public Shader cutoutShader;
	public Shader standardShader;


	short[][] monster_group_tbl = { new short[] { }, new short[] { 0, 1 }, new short[] { 0, 2 } };	// per group, its monsters (plainest: group 1, and 2 with a chest)
	/// <summary>
	/// Each row from 1 onward lists command numbers for one input row; btl_com_idx_get reads row 1
	/// + koudou_nyuuryoku_idx.
	/// </summary>
	short[][] btl_com_tbl;
	/// <summary>
	/// Indexed by scr_flg[140]; btl_nanido_param_get blends between entry 1 and the current
	/// difficulty's entry.
	/// </summary>
	int[] game_lv_late = { 100, 100, 100, 100 };	// per difficulty, percent
	int[] slv_late = { 0, 0, 0, 0 };	// per difficulty, percent added to an enemy's level (2 and 3 read it)
	int[] game_lv_def_late = { 100, 100, 100, 100 };	// per difficulty, percent
	int[] game_lv_spd_late = { 100, 100, 100, 100 };	// per difficulty, percent
	/// <summary>
	/// Per member number, the skill count that chr_skl_idx_get uses as a modulus, so no entry may
	/// be 0.
	/// </summary>
	int[] skl_max_tbl;
	short[] hanten_emy_model_tbl = { };	// models drawn mirrored (none)
	short[] hanten_otomo_model_tbl = { };
	// Per equipment (item - 90): effects 0 and 1 and their strengths 2 and 3 (plainest: the first
	// weapon lowers each stat of the enemy it strikes by 1, effect 95; the second's holder joins the
	// others' attacks, effect 79; the others none).
	int[][] soubi_kouka_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 281), i => i == 0 ? new int[] { 95, -1, 1, 0 } : i == 1 ? new int[] { 79, -1, 1, 0 } : new int[] { -1, -1, 0, 0 }));

	/// <summary>
	/// Sums the strengths of equipment effect chk_kouka over one party slot, or over all six slots
	/// when idx is -1, and records the last matching item number in app.kouka_hatudou_soubi. A
	/// strength of 0 on a match still returns 1. For example, querying 95 when one member holds
	/// item 90 returns 1. Equipment values must lie between 90 and 370 to index the 281-row table;
	/// lower values are skipped.
	/// </summary>
	private int soubi_kouka_chk_sub(gameSystem.GameLib app, int idx, int chk_kouka, int mode) {
		int push_seikaku = 0;
		int perfect_chk = 0;
		int start_idx = idx;
		int end_idx = idx + 1;

		// During battle an enemy slot yields 0 unless mode is 3, which lets the call through for
		// any slot.
		if (app.battle_flg && idx >= app.btl_ply_max && mode != 3) {
			return 0;
		} else {
			// Mode 4 skips the scan, so the result stays 0.
			if (mode != 4) {
				// Mode 2 is narrowed to 1 or 0 from app.skillIdxSta, and mode 3 is cleared to 0
				// below. The scan itself never reads mode.
				if (mode == 2) {
					if (app.skillIdxSta >= 0 && app.skillIdxSta < KEY_DIR_6) {
						mode = 1;
					} else {
						mode = 0;
					}
				}
				if (idx == -1) {
					start_idx = 0;
					end_idx = 6;
				} else {
					if (app.battle_flg || app.battle_end_flg) {
						if (mode != 3) {
							start_idx = idx;
							end_idx = idx + 1;
						}
					}
				}

				//数値入力モードクリア
				if (mode == 3) {
					mode = 0;
				}
				//全員分のシャドーの値を計算
				for (int chara_idx = start_idx; chara_idx < end_idx; chara_idx++) {
					int chk_player_no = app.scr_hensu[1211 + chara_idx];
					// Only member numbers 0 to 3 are checked. Each of the six scr_hensu offsets
					// below holds one equipment value for that member.
					if (chk_player_no < 4 && chk_player_no != -1) {
						int chk_sb_idx1 = app.scr_hensu[675 + chk_player_no] - 90;
						int chk_sb_idx2 = app.scr_hensu[985 + chk_player_no] - 90;
						int chk_sb_idx4 = app.scr_hensu[683 + chk_player_no] - 90;
						int chk_sb_idx8 = app.scr_hensu[691 + chk_player_no] - 90;
						int chk_sb_idxp = app.scr_hensu[627 + chk_player_no] - 90;
						int chk_sb_idxa = app.scr_hensu[755 + chk_player_no] - 90;

						if (chk_sb_idx1 >= 0) {
							// Effect 0 is tested before effect 1, so an item counts once per slot
							// even if both columns equal chk_kouka.
							if (soubi_kouka_tbl[chk_sb_idx1][0] == chk_kouka) {
								push_seikaku += soubi_kouka_tbl[chk_sb_idx1][2];
								app.kouka_hatudou_soubi = (short)(chk_sb_idx1 + 90);
								perfect_chk = 1;
							} else if (soubi_kouka_tbl[chk_sb_idx1][1] == chk_kouka) {
								push_seikaku += soubi_kouka_tbl[chk_sb_idx1][3];
								app.kouka_hatudou_soubi = (short)(chk_sb_idx1 + 90);
								perfect_chk = 1;
							}
						}
						if (chk_sb_idx2 >= 0) {
							if (soubi_kouka_tbl[chk_sb_idx2][0] == chk_kouka) {
								push_seikaku += soubi_kouka_tbl[chk_sb_idx2][2];
								app.kouka_hatudou_soubi = (short)(chk_sb_idx2 + 90);
								perfect_chk = 1;
							} else if (soubi_kouka_tbl[chk_sb_idx2][1] == chk_kouka) {
								push_seikaku += soubi_kouka_tbl[chk_sb_idx2][3];
								app.kouka_hatudou_soubi = (short)(chk_sb_idx2 + 90);
								perfect_chk = 1;
							}
						}
						if (chk_sb_idx4 >= 0) {
							if (soubi_kouka_tbl[chk_sb_idx4][0] == chk_kouka) {
								push_seikaku += soubi_kouka_tbl[chk_sb_idx4][2];
								app.kouka_hatudou_soubi = (short)(chk_sb_idx4 + 90);
								perfect_chk = 1;
							} else if (soubi_kouka_tbl[chk_sb_idx4][1] == chk_kouka) {
								push_seikaku += soubi_kouka_tbl[chk_sb_idx4][3];
								app.kouka_hatudou_soubi = (short)(chk_sb_idx4 + 90);
								perfect_chk = 1;
							}
						}
						if (chk_sb_idx8 >= 0) {
							if (soubi_kouka_tbl[chk_sb_idx8][0] == chk_kouka) {
								push_seikaku += soubi_kouka_tbl[chk_sb_idx8][2];
								app.kouka_hatudou_soubi = (short)(chk_sb_idx8 + 90);
								perfect_chk = 1;
							} else if (soubi_kouka_tbl[chk_sb_idx8][1] == chk_kouka) {
								push_seikaku += soubi_kouka_tbl[chk_sb_idx8][3];
								app.kouka_hatudou_soubi = (short)(chk_sb_idx8 + 90);
								perfect_chk = 1;
							}

						}
						if (chk_sb_idxp >= 0) {
							if (soubi_kouka_tbl[chk_sb_idxp][0] == chk_kouka) {
								push_seikaku += soubi_kouka_tbl[chk_sb_idxp][2];
								app.kouka_hatudou_soubi = (short)(chk_sb_idxp + 90);
								perfect_chk = 1;
							} else if (soubi_kouka_tbl[chk_sb_idxp][1] == chk_kouka) {
								push_seikaku += soubi_kouka_tbl[chk_sb_idxp][3];
								app.kouka_hatudou_soubi = (short)(chk_sb_idxp + 90);
								perfect_chk = 1;
							}
						}
						if (chk_sb_idxa >= 0) {
							if (soubi_kouka_tbl[chk_sb_idxa][0] == chk_kouka) {
								push_seikaku += soubi_kouka_tbl[chk_sb_idxa][2];
								app.kouka_hatudou_soubi = (short)(chk_sb_idxa + 90);
								perfect_chk = 1;
							} else if (soubi_kouka_tbl[chk_sb_idxa][1] == chk_kouka) {
								push_seikaku += soubi_kouka_tbl[chk_sb_idxa][3];
								app.kouka_hatudou_soubi = (short)(chk_sb_idxa + 90);
								perfect_chk = 1;
							}
						}
					}
				}
				// Keeps a matched but zero-strength effect distinguishable from no match.
				if (perfect_chk != 0 && push_seikaku == 0) {
					push_seikaku = 1;//完全無効
				}
			}
		}
		return push_seikaku;
	}

	/// <summary>
	/// Returns 1 if model_no appears in hanten_emy_model_tbl, else 0. With that table declared
	/// empty, the result is 0.
	/// </summary>
	private int hanten_emy_chk(int model_no) {
		int i, hanten_num;
		int ret = 0;
		hanten_num = hanten_emy_model_tbl.Length;
		for (i = 0; i < hanten_num; i++) {
			if (model_no == hanten_emy_model_tbl[i]) {
				ret = 1;
				break;
			}
		}
		return ret;
	}

	private int hanten_otomo_chk(int model_no) {
		int i, hanten_num;
		int ret = 0;
		hanten_num = hanten_otomo_model_tbl.Length;
		for (i = 0; i < hanten_num; i++) {
			if (model_no == hanten_otomo_model_tbl[i]) {
				ret = 1;
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// Returns 0 for any input.
	/// </summary>
	private int bonus_kibako_chk(gameSystem.GameLib app) {
		int chk = 0;
		return chk;
	}
	
	/// <summary>
	/// Returns 1 if any enemy slot with enemy number emy_no still has displayed HP
	/// (btl_chr_hp_write) above 0. It reads the displayed HP, not btl_chr_hp.
	/// </summary>
	private int living_emy_chk(gameSystem.GameLib app, int emy_no) {
		int i;
		int emy_zanki = 0;
		for (i = app.btl_ply_max; i < app.btl_chr_max; i++) {
			if (app.btl_emy_no[i - app.btl_ply_max] == emy_no && app.btl_chr_hp_write[i] > 0) {
				emy_zanki = 1;
			}
		}
		return emy_zanki;
	}

	private int tag_energy_get(gameSystem.GameLib app, int team_idx) {
		int ret = -1;
		return ret;
	}

	/// <summary>
	/// Returns the first slot below KEY_DIR_SC_UP whose btl_chr_area equals area, or -1 if none
	/// does.
	/// </summary>
	private int btl_area_chr_get(gameSystem.GameLib app, int area) {
		int i;
		int ret = -1;
		for (i = 0; i < KEY_DIR_SC_UP; i++) {
			if (app.btl_chr_area[i] == area) {
				ret = i;
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// Converts a member number into its position among the non-empty slots. For slots {3, -1, 5},
	/// member 5 gives 1, because the empty slot is not counted. Returns -1 if the member is absent.
	/// </summary>
	private int btl_tidx_get(gameSystem.GameLib app, int chr) {
		int idx, no_idx;
		int ret = -1;
		idx = 0;
		no_idx = 0;
		while (idx < 6) {
			if (app.scr_hensu[1211 + idx] == chr) {
				ret = no_idx;
				break;
			} else {
				if (app.scr_hensu[1211 + idx] != -1) {
					no_idx++;
				}
			}
			idx++;
		}
		return ret;
	}

	/// <summary>
	/// Inverse of btl_tidx_get: maps a position among non-empty slots back to the raw slot. With
	/// slots {3, -1, 5}, position 1 gives slot 2.
	/// </summary>
	private int btl_tidx_get2(gameSystem.GameLib app, int idx) {
		int i, no_idx;
		int ret = -1;
		i = 0;
		no_idx = 0;
		while (i < 6) {
			if (app.scr_hensu[1211 + i] != -1) {
				if (no_idx == idx) {
					ret = i;
					break;
				}
				no_idx++;
			}
			i++;
		}
		return ret;
	}

	/// <summary>
	/// A party slot standing in area 4 or above reports 0 HP. Enemy slots always report their
	/// value. The two getters below follow the same rule.
	/// </summary>
	private int btl_chr_hp_get(gameSystem.GameLib app, int idx) {
		int ret = 0;
		if (app.btl_chr_area[idx] < 4 || idx >= app.btl_ply_max) {
			ret = app.btl_chr_hp[idx];
		}
		return ret;
	}

	private int btl_chr_hpw_get(gameSystem.GameLib app, int idx) {
		int ret = 0;
		if (app.btl_chr_area[idx] < 4 || idx >= app.btl_ply_max) {
			ret = app.btl_chr_hp_write[idx];
		}
		return ret;
	}

	private int btl_chr_hpmax_get(gameSystem.GameLib app, int idx) {
		int ret = 0;
		if (app.btl_chr_area[idx] < 4 || idx >= app.btl_ply_max) {
			ret = app.btl_chr_hp_max[idx];
		}
		return ret;
	}

	/// <summary>
	/// Carries battle damage back to the stored HP of each party member in an area below 4. The
	/// stored value is the field maximum (parameter 8) minus the HP lost in battle. For example, a
	/// battle max of 120 and HP of 90 lose 30, so a field max of 150 stores 120. Battle arrays are
	/// indexed by slot; the stored variables are indexed by member number.
	/// </summary>
	private void btl_hp_hensu_set(gameSystem.GameLib app) {
		int i, chr, lost_hp, hp_max;
		int nakama_num = leader_num_get(app);
		for (i = 0; i < nakama_num; i++) {
			chr = app.scr_hensu[1211 + i];
			if(app.btl_chr_area[i] < 4){
				lost_hp = app.btl_chr_hp_max[i] - app.btl_chr_hp[i];
				hp_max = chr_para_get(app, chr, 8);
				sint_set2(app, app.scr_hensu, 555 + chr, 1276 + chr, hp_max - lost_hp);
			}
		}
	}

	private int btl_coudou_data_idx_get(gameSystem.GameLib app, int idx) {
		int ret = 0;
		return ret;
	}

	private void btl_main_char_cmd_keep(gameSystem.GameLib app, int idx, int cmd_type, int dat, int tag, int nakama_idx, int nskl_idx) {
		// The column order differs from the parameter order: column 2 holds tag and column 3 holds
		// dat.
		app.main_koudou_data[app.koudou_nyuuryoku_idx, 0] = (short)idx;
		app.main_koudou_data[app.koudou_nyuuryoku_idx, 1] = (short)cmd_type;
		app.main_koudou_data[app.koudou_nyuuryoku_idx, 2] = (short)tag;
		app.main_koudou_data[app.koudou_nyuuryoku_idx, 3] = (short)dat;
		app.main_koudou_data[app.koudou_nyuuryoku_idx, 4] = (short)nakama_idx;
		app.main_koudou_data[app.koudou_nyuuryoku_idx, 5] = (short)nskl_idx;
	}

	/// <summary>
	/// Clears rows 0 and 1 of main_koudou_data only.
	/// </summary>
	private void btl_main_char_cmd_reset(gameSystem.GameLib app) {
		int i;
		for (i = 0; i < 2; i++) {
			app.main_koudou_data[i, 0] = (short)(0);
			app.main_koudou_data[i, 1] = (short)(0);
			app.main_koudou_data[i, 2] = (short)(0);
			app.main_koudou_data[i, 3] = (short)(0);
			app.main_koudou_data[i, 4] = (short)(0);
			app.main_koudou_data[i, 5] = (short)(0);
		}
	}

	private int btl_vector_flg_chk(gameSystem.GameLib app, int idx) {
		int ret = 0;
		if (app.btl_chr_vector[idx] != 0) {
			ret = 1;
		}
		return ret;
	}

	/// <summary>
	/// main_chr stays -1, so only idx's own status is tested and the result is 0 or 1.
	/// </summary>
	private int btl_stat_chk(gameSystem.GameLib app, int idx, int flg) {//chr_sts_none
		int stat_cnt = 0;
		int main_chr = -1;
		if ((app.btl_chr_stat[idx] & flg) != 0) {
			stat_cnt++;
		}
		if (main_chr != -1 && (app.btl_chr_stat[main_chr] & flg) != 0) {
			stat_cnt++;
		}
		return stat_cnt;
	}
	
	/// <summary>
	/// Mode 0 or 1 tests btl_chr_flg, mode 2 tests btl_chr_flg2 and mode 3 tests btl_chr_flg3. Any
	/// other mode returns 0. Because main_chr is -1, the count is at most 1.
	/// </summary>
	private int btl_flg_chk(gameSystem.GameLib app, int idx, int flg, int mode) {
		int flg_sum = 0;
		int main_chr = -1;
		if (mode == 0 || mode == 1) {
			if ((app.btl_chr_flg[idx] & flg) != 0) {
				flg_sum++;
			}
			if (main_chr != -1 && (app.btl_chr_flg[main_chr] & flg) != 0) {
				flg_sum++;
			}
		} else if (mode == 2) {
			if ((app.btl_chr_flg2[idx] & flg) != 0) {
				flg_sum++;
			}
			if (main_chr != -1 && (app.btl_chr_flg2[main_chr] & flg) != 0) {
				flg_sum++;
			}
		} else if (mode == 3) {
			if ((app.btl_chr_flg3[idx] & flg) != 0) {
				flg_sum++;
			}
			if (main_chr != -1 && (app.btl_chr_flg3[main_chr] & flg) != 0) {
				flg_sum++;
			}
		}
		return flg_sum;
	}

	private int partner_zoku_get(gameSystem.GameLib app, int act_idx) {
		int ret = -1;
		return ret;
	}

	/// <summary>
	/// Returns 1 when idx is at the head of the action queue btl_act_que_tbl.
	/// </summary>
	private int act_chr_chk(gameSystem.GameLib app, int idx) {
		int ret = 0;
		if (idx == app.btl_act_que_tbl[0]) {
			ret = 1;
		}
		return ret;
	}

	/// <summary>
	/// Finds com's position in the current input row of btl_com_tbl. If com is absent it returns 0,
	/// the same result as a match at position 0.
	/// </summary>
	private int btl_com_idx_get(gameSystem.GameLib app, int com) {
		int i, asc_num;
		int idx = 0;
		asc_num = btl_com_tbl[1 + app.koudou_nyuuryoku_idx].Length;
		for (i = 0; i < asc_num; i++) {
			if (com == btl_com_tbl[1 + app.koudou_nyuuryoku_idx][i]) {
				idx = i;
				break;
			}
		}
		return idx;
	}

	private int btl_main_chr_get(gameSystem.GameLib app, int idx) {
		return idx;
	}

	/// <summary>
	/// Counts living party members with status bit 8192 (bit 13) set.
	/// </summary>
	private int btl_ply_rock_cnt_get(gameSystem.GameLib app) {
		int i;
		int rock_cnt = 0;
		int nakama_num = leader_num_get(app);
		for (i = 0; i < nakama_num; i++) {
			if (app.btl_chr_hp[i] > 0 && (app.btl_chr_stat[i] & 8192) != 0) {
				rock_cnt = rock_cnt + 1;
			}
		}
		return rock_cnt;
	}

	/// <summary>
	/// Returns true when sys_save[145] is 0. ObjShaderSet tests the same flag to choose cutout
	/// shaders.
	/// </summary>
	public bool SysLowQualityChk()
	{
		if(Glb.Wk.game_system.gameLibWork.sys_save[145] == 0)
		{

			return true;
		}
		return false;
	}

	/// <summary>
	/// Places a point just in front of target tag_idx. For monster types 2 and 8, y first drops by
	/// the effect position's height. x moves left by 1 plus width*105/100/200, where the first
	/// division is integer. A width of 200 gives 210/200 = 1.05, for a shift of 2.05. x is clamped
	/// at -6.36 and z moves 14 forward.
	/// </summary>
	public Vector3 btl_chr_ippo_temae_get(gameSystem.GameLib app, Vector3 vec, int tag_idx) {
		if (app.monster_dat_tbl[tag_idx - app.btl_ply_max][1] == 2 || app.monster_dat_tbl[tag_idx - app.btl_ply_max][1] == 8) {
			efe_pos_set(app, tag_idx, 1);
			efe_pos_hosei_chk(app, tag_idx, -1);
			vec.y = vec.y - app.efe_pos[1] / 100f;
		}
		vec.x = vec.x - (1f + app.btl_chr_width[tag_idx] * 105 / 100 / 200f);
		if (vec.x < -6.36f) {
			vec.x = -6.36f;
		}
		vec.z = vec.z + 14f;
		return vec;
	}

	/// <summary>
	/// Returns -1 for any input.
	/// </summary>
	private int btl_support_skl_chk(gameSystem.GameLib app) {
		int ret = -1;
		return ret;
	}

	private void stat_mini_reset(gameSystem.GameLib app, int idx) {
		// The mask -1107296257 is the complement of 33554432|1073741824, so the line below clears
		// both bits together. The reset happens only when the slot has no equipment effect 203.
		if ((app.btl_chr_flg2[idx] & (33554432 | 1073741824)) != 0 && soubi_kouka_chk_sub(app, idx, 203, 1) == 0) {
			app.btl_chr_flg2[idx] = app.btl_chr_flg2[idx] & -1107296257;
			btl_mini_pos_reset(app, idx);//[gameMain 24]
			// The size returns to the stored scale, converted to a percentage for the request.
			btl_chr_scale_req_set(app, idx, (int)(app.btl_chr_scale_kp[idx, 0] * 100f), 60, KEY_DIR_6);
		}
	}
	
	/// <summary>
	/// With auto battle on, requests motion KEY_DIR_5 for every party model and its companions, and
	/// motion 5 for every enemy. With it off, it ends those motions instead. Enemy objects are
	/// numbered 8 plus the enemy index.
	/// </summary>
	private void btl_auto_motion_chg(gameSystem.GameLib app) {
		int chara_no;
		int i = 0;
		while (i < app.btl_ply_max) {
			chara_no = app.scr_hensu[1211 + i];
			if (app.btl_auto_flg) {
				btl_animation_req(chara_no, KEY_DIR_5, 0.0f, 0, 0);
				btl_n_animation_req(app, chara_no, KEY_DIR_5, 0.0f, 0);
			} else {
				obj_ani_end_set(app, chara_no, anime_name_tbl[KEY_DIR_5]);
				obj_nakama_ani_end_set(app, chara_no, anime_name_tbl[KEY_DIR_5]);
			}
			i++;
		}
		i = app.btl_ply_max;
		while (i < app.btl_chr_max) {
			if (app.btl_auto_flg) {
				btl_emy_animation_req(i - app.btl_ply_max, 5, 0.0f, 0);
			} else {
				obj_ani_end_set(app, 8 + (i - app.btl_ply_max), emy_anime_name_tbl[5]);
			}
			i++;
		}
	}
	
	/// <summary>
	/// Resets animator speed to ply_speed for each party model, its four companion objects starting
	/// at KEY_DIR_1 + chr_no, and every loaded enemy model. Objects whose cobj_data_obj entry is
	/// null are skipped.
	/// </summary>
	private void btl_auto_motion_reset(gameSystem.GameLib app) {
		int chr_no;
		int i = 0;
		while (i < app.btl_ply_max) {
			chr_no = app.scr_hensu[1211 + i];
			if (GSYS.cobj_data_obj[chr_no] != null) {
				GSYS.obj_animator[chr_no].speed = 1.0f * ply_speed;
			}
			for (int j = 0; j < 4; j++) {
				if (GSYS.cobj_data_obj[KEY_DIR_1 + chr_no + j] != null) {
					GSYS.obj_animator[KEY_DIR_1 + chr_no + j].speed = 1.0f * ply_speed;
				}
			}
			i++;
		}
		i = app.btl_ply_max;
		while (i < app.btl_chr_max) {
			if (GSYS.cobj_data_obj[8 + (i - app.btl_ply_max)] != null) {
				// Both branches set the same speed, so btl_chr_img_no does not change the result.
				if (app.btl_chr_img_no[i] < KEY_DIR_14) {
					GSYS.obj_animator[8 + i - app.btl_ply_max].speed = 1.0f * ply_speed;
				} else {
					GSYS.obj_animator[8 + i - app.btl_ply_max].speed = 1.0f * ply_speed;
				}
			}
			i++;
		}
	}

	/// <summary>
	/// Every branch yields 0.5, so the result is 0.5 for any monster and mode. mon_idx must still
	/// index monster_dat_tbl.
	/// </summary>
	private float btl_mon_def_size_get(gameSystem.GameLib app, int mon_idx, int mode) {
		float def_size = 0.5f;
		if (app.monster_dat_tbl[mon_idx][1] == 8 || (app.monster_dat_tbl[mon_idx][0] < 0 ? -1 : app.monster_dat_tbl[mon_idx][0] & 0xFF) == KEY_DIR_19) {
			def_size = 0.5f;
		} else if (app.monster_dat_tbl[mon_idx][1] == 2) {
			def_size = 0.5f;
			if (mode != 0) {
				def_size = 0.5f;
			}
		} else if (app.monster_dat_tbl[mon_idx][1] == 4) {
			def_size = 0.5f;
		} else if (app.monster_dat_tbl[mon_idx][1] == 3) {
			def_size = 0.5f;
		}
		return def_size;
	}

	/// <summary>
	/// Starts from the skill's element in skill_data_tbl column 1. For an enemy using a command of
	/// type 9 with a nonzero btl_mst_zoku, it uses the bit mask 1 &lt;&lt; (zoku-1) instead, so
	/// zoku 3 gives 4.
	/// </summary>
	private int btl_emy_skill_zoku_get(gameSystem.GameLib app, int emy_idx, int skill_idx) {
		int skill_zoku = skill_data_tbl[skill_idx][1];
		if (emy_idx >= app.btl_ply_max && btl_com_dat_get(app, skill_idx) == 9 && app.btl_mst_zoku[emy_idx - app.btl_ply_max] != 0) {
			skill_zoku = 1 << (app.btl_mst_zoku[emy_idx - app.btl_ply_max] - 1);
		}
		return skill_zoku;
	}

	/// <summary>
	/// The running hit total is capped at 9999.
	/// </summary>
	private void total_hit_add(gameSystem.GameLib app, int add) {
		app.all_hit_count += add;
		if (app.all_hit_count > 9999) {
			app.all_hit_count = 9999;
		}
	}

	/// <summary>
	/// The heal amount is 2 plus the strength of equipment effect 155 on the slot.
	/// </summary>
	private void f_turn_bg_heal(gameSystem.GameLib app, int idx) {
		int chara_no;
		int heal_num;
		int main_idx = btl_main_chr_get(app, idx);
		chara_no = app.scr_hensu[1211 + idx];
		heal_num = 2;
		heal_num = heal_num + soubi_kouka_chk_sub(app, main_idx, 155, 1);
	}

	/// <summary>
	/// Destroys clones named "ef" plus the three-digit effect number, such as 6 giving
	/// "ef006(Clone)". GameObject.Find returns one object per name, so at most one clone per number
	/// goes each call. Returns 1 if anything was destroyed, so the caller can wait a frame.
	/// </summary>
	private int next_btl_efe_delete_wait() {
		int i;
		int koudou_wait = 0;
		int[] efe_del_tbl = new int[]{KEY_DIR_4, 403, KEY_DIR_5, 404, KEY_DIR_6, 405, 400, 451, 454, 457, 460, 401, 452, 455, 458, 461, 402, 453, 456, 459, 462, 6};
		for (i = 0; i < efe_del_tbl.Length; i++) {
			GameObject obj = GameObject.Find("ef" + string.Format("{0:D3}", (efe_del_tbl[i])) + "(Clone)");
			if (obj != null) {
				GameObject.Destroy(obj);
				koudou_wait = 1;
			}
		}
		return koudou_wait;
	}

	/// <summary>
	/// Applies only on difficulty 3 to monsters of size above 1. It returns 0 if mon_no appears in
	/// monster_group_tbl rows 150 to 199, four entries each, and 1 otherwise. Every other case
	/// returns 0.
	/// </summary>
	private int btl_mon_stat_uwanose_chk(gameSystem.GameLib app, int size, int mon_no) {
		int i, j;
		int ret = 1;
		if (app.scr_flg[140] == 3 && size > 1) {
			for (i = 150; i < 200; i++) {
				for (j = 0; j < 4; j++) {
					if (monster_group_tbl[i][j] == mon_no) {
						ret = 0;
						break;
					}
				}
				// j below 4 means the inner loop found mon_no, so the row scan stops too.
				if (j != 4) {
					break;
				}
			}
		} else {
			ret = 0;
		}
		return ret;
	}

	/// <summary>
	/// Returns a percentage for attack (g_mode 0), speed (1) or defence (2); any other mode gives
	/// 100. On difficulty 1 or below it is that difficulty's table value. Above 1, levels under 3
	/// give 100. Other levels, raised to at least KEY_DIR_1, add a share emy_lv/KEY_DIR_11 of the
	/// gap between entry 1 and the current difficulty. At level KEY_DIR_11 in mode 0 this yields
	/// exactly game_lv_late[difficulty].
	/// </summary>
	private int btl_nanido_param_get(gameSystem.GameLib app, int emy_lv, int g_mode, int uwanose_flg) {
		int nanido_lv = 100;
		int param_fix = 0;
		if (emy_lv > KEY_DIR_11) {
			emy_lv = KEY_DIR_11;
		}
		if (g_mode == 0) {
			if (app.scr_flg[140] > 1) {
				if (emy_lv >= 3) {
					if (emy_lv < KEY_DIR_1) {
						emy_lv = KEY_DIR_1;
					}
					nanido_lv = game_lv_late[1];
					nanido_lv = nanido_lv + (game_lv_late[app.scr_flg[140]] - game_lv_late[1]) * emy_lv / KEY_DIR_11;
					if (emy_lv == KEY_DIR_1 && uwanose_flg != 0) {
						nanido_lv = nanido_lv + 100;
					}
				}
			} else {
				nanido_lv = game_lv_late[app.scr_flg[140]];
			}
		} else if (g_mode == 1) {
			if (app.scr_flg[140] > 1) {
				if (emy_lv >= 3) {
					if (emy_lv < KEY_DIR_1) {
						emy_lv = KEY_DIR_1;
					}
					// Modes 1 and 2 also start from game_lv_late[1] and then add the gap from
					// their own tables.
					nanido_lv = game_lv_late[1];
					nanido_lv = nanido_lv + (game_lv_spd_late[app.scr_flg[140]] - game_lv_spd_late[1]) * emy_lv / KEY_DIR_11;
					if (emy_lv == KEY_DIR_1 && uwanose_flg != 0) {
						nanido_lv = nanido_lv + KEY_DIR_ANA_ALL;
					}
				}
			} else {
				nanido_lv = game_lv_spd_late[app.scr_flg[140]];
			}
		} else if (g_mode == 2) {
			if (app.scr_flg[140] > 1) {
				if (emy_lv >= 3) {
					if (emy_lv < KEY_DIR_1) {
						emy_lv = KEY_DIR_1;
					}
					nanido_lv = game_lv_late[1];
					nanido_lv = nanido_lv + (game_lv_def_late[app.scr_flg[140]] - game_lv_def_late[1]) * emy_lv / KEY_DIR_11;
					if (emy_lv == KEY_DIR_1 && uwanose_flg != 0) {
						nanido_lv = nanido_lv + 75;
					}
				}
			} else {
				nanido_lv = game_lv_def_late[app.scr_flg[140]];
			}
		}
		return nanido_lv;
	}

	/// <summary>
	/// Draws a button frame and its icon, which is inset by 4, both at the tap-icon scale for key.
	/// When sys_save[KEY_DIR_17] is set and the button is active, it draws in 16776960 and uses
	/// frame 360 unless act_win_chg is set. A nonzero key also registers the touch rectangle.
	/// Returns the scale.
	/// </summary>
	private int btl_button_draw(gameSystem.GameLib app, int x, int y, int w, int h, int act_flg, int col, int key, int btn_icon, int act_win_chg = 0) {
		int page = 315;
		//[gameMain 27](761)
		//読み込むものによってスケールが変わる
		int etc_scale = get_tap_icon_scale(app, 100, key);

		setColor(16777215);
		if (app.sys_save[KEY_DIR_17] != 0 && act_flg != 0) {
			setColor(16776960);
			if (act_win_chg == 0) {
				page = 360;
			}
		}

		//触ったら歪むのはここ
		set_ptn_zoom_ofs(app, page, 100, etc_scale);
		draw_ptn_sub2(app, page, x + app.zoom_ofs[0], y + app.zoom_ofs[1], etc_scale, etc_scale, 0, 100, col, 0, 0, 0, 0, 0, 0);
		set_ptn_zoom_ofs(app, btn_icon, 100, etc_scale);
		draw_ptn_sub2(app, btn_icon, x + 4 + app.zoom_ofs[0], y + 4 + app.zoom_ofs[1], etc_scale, etc_scale, 0, 100, col, 0, 0, 0, 0, 0, 0);
		if (key != 0) {
			sys_key_req(key, x, y, w, h, 1, 2);
		}
		return etc_scale;
	}

	/// <summary>
	/// Returns 1 when party slot idx holds member chr.
	/// </summary>
	private int tag_chr_chk(gameSystem.GameLib app, int idx, int chr) {
		int ret = 0;
		if (app.scr_hensu[1211 + idx] == chr) {
			ret = 1;
		}
		return ret;
	}

	/// <summary>
	/// Swaps the position data, area, down and centre values of two party slots, then moves both
	/// models to their new positions. The btl_chr_pos term is multiplied by 0, so only
	/// btl_chr_pos_dat sets the translation.
	/// </summary>
	private void position_change_set(gameSystem.GameLib app, int idx, int idx2) {
		float pos_cng = 0;
		int area_cng = 0;
		int down_x = 0;
		int down_y = 0;
		int cen_x = 0;
		int cen_y = 0;
		int cen_xd = 0;
		int i;

		for (i = 0; i < 6; i++) {
			pos_cng = app.btl_chr_pos_dat[idx, i];
			app.btl_chr_pos_dat[idx, i] = app.btl_chr_pos_dat[idx2, i];
			app.btl_chr_pos_dat[idx2, i] = pos_cng;
		}
		area_cng = app.btl_chr_area[idx];
		app.btl_chr_area[idx] = app.btl_chr_area[idx2];
		app.btl_chr_area[idx2] = (short)area_cng;
		down_x = app.btl_chr_down_x[idx];
		app.btl_chr_down_x[idx] = app.btl_chr_down_x[idx2];
		app.btl_chr_down_x[idx2] = (short)down_x;
		down_y = app.btl_chr_down_y[idx];
		app.btl_chr_down_y[idx] = app.btl_chr_down_y[idx2];
		app.btl_chr_down_y[idx2] = (short)down_y;

		cen_x = app.btl_chr_cen_x[idx];
		app.btl_chr_cen_x[idx] = app.btl_chr_cen_x[idx2];
		app.btl_chr_cen_x[idx2] = (short)cen_x;
		cen_y = app.btl_chr_cen_y[idx];
		app.btl_chr_cen_y[idx] = app.btl_chr_cen_y[idx2];
		app.btl_chr_cen_y[idx2] = (short)cen_y;
		cen_xd = app.btl_chr_cen_xd[idx];
		app.btl_chr_cen_xd[idx] = app.btl_chr_cen_xd[idx2];
		app.btl_chr_cen_xd[idx2] = (short)cen_xd;

		M_postTranslate2(app.scr_hensu[1211 + idx], app.btl_chr_pos_dat[idx, 0] + app.btl_chr_pos[idx] * 0, app.btl_chr_pos_dat[idx, 1], app.btl_chr_pos_dat[idx, 2]);
		M_postTranslate2(app.scr_hensu[1211 + idx2], app.btl_chr_pos_dat[idx2, 0] + app.btl_chr_pos[idx2] * 0, app.btl_chr_pos_dat[idx2, 1], app.btl_chr_pos_dat[idx2, 2]);
	}

	/// <summary>
	/// Cycles the damage draw position through 0 to 6.
	/// </summary>
	private void draw_pos_add(gameSystem.GameLib app) {
		app.dam_draw_position++;
		if (app.dam_draw_position >= 7) {
			app.dam_draw_position = 0;
		}
	}

	/// <summary>
	/// Wraps skl_no into the member's skill count, so 7 with 5 skills gives 2.
	/// </summary>
	private int chr_skl_idx_get(gameSystem.GameLib app, int chr, int narabi_idx, int skl_no) {//[power]
		int skl_idx = skl_no % skl_max_tbl[chr];
		return skl_idx;
	}

	/// <summary>
	/// Maps a 0 to 99 roll to 0 below 70, 1 below 90, 2 below 97 and 3 otherwise: chances of 70,
	/// 20, 7 and 3 percent.
	/// </summary>
	private int mon_lv_rand_get(gameSystem.GameLib app) {
		int[] lv_late_tbl = new int[]{70, 90, 97, 100};
		int rand_num = srnd(app) % 100;
		int ret;
		for (ret = 0; ret < lv_late_tbl.Length; ret++) {
			if (rand_num < lv_late_tbl[ret]) {
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// Experience is the level-scaled base, times 4 for a fleeing enemy with bit 22 (4194304),
	/// times 1.25 or 1.5 on difficulty 2 or 3, then times the level correction, with a minimum of
	/// 1. A base of 40 on difficulty 3 with a correction of 120 gives 60, then 72.
	/// </summary>
	private int emy_exp_get(gameSystem.GameLib app, int idx) {
		int	hosei = EmyLvHoseiLateGet(app, app.btl_chr_lv[idx], app.btl_chr_lv_ave);	// レベルによる経験値補正
		int exp = btl_emy_stat_get(app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_SC_DN] * 100 / 100, app.btl_chr_lv[idx], 6);	// 初期経験値

		// 逃げるフラグ
		if (app.btl_esc_flg && (app.btl_chr_flg2[idx] & 4194304) != 0) {
			exp = exp * 400 / 100;
		}
		// 難易度計算
		if (app.scr_flg[140] == 2) {
			exp = exp * 125 / 100;
		} else if (app.scr_flg[140] == 3) {
			exp = exp * 150 / 100;
		}
		exp = exp * hosei / 100;
		if (exp == 0) {
			exp = 1;
		}
		return exp;
	}

	/// <summary>
	/// Same steps as emy_exp_get with column 14 and stat 7, but without the minimum, so the gold
	/// can be 0.
	/// </summary>
	private int emy_gold_get(gameSystem.GameLib app, int idx) {
		int	hosei = EmyLvHoseiLateGet(app, app.btl_chr_lv[idx], app.btl_chr_lv_ave);	// レベルによる所持金補正
		int gold = btl_emy_stat_get(app.monster_dat_tbl[idx - app.btl_ply_max][14] * 100 / 100, app.btl_chr_lv[idx], 7);	// 初期所持金

		// 逃げるフラグ
		if (app.btl_esc_flg && (app.btl_chr_flg2[idx] & 4194304) != 0) {
			gold = gold * 400 / 100;
		}
		// 難易度計算
		if (app.scr_flg[140] == 2) {
			gold = gold * 125 / 100;
		} else if (app.scr_flg[140] == 3) {
			gold = gold * 150 / 100;
		}
		gold = gold * hosei / 100;
		return gold;
	}

	/// <summary>
	/// The correction is 100 minus 10 per level that the party average, read from
	/// app.btl_chr_lv_ave, exceeds the enemy's effective level. Difficulties 2 and 3 raise that
	/// level by slv_late percent. An average of 10 against level 12 gives 120. The result is
	/// clamped between KEY_DIR_ANA_ALL and 150.
	/// </summary>
	private int EmyLvHoseiLateGet(gameSystem.GameLib app, int emyLv, int chrLvAve)
	{
		// エネミーのＬｖ補正計算
		int lateAdd = 0;
		int hosei = 100;
		if (app.scr_flg[140] == 2 || app.scr_flg[140] == 3) {
			lateAdd = slv_late[app.scr_flg[140]];
		}

		// Lv 校正計算
		hosei -= 10 * (app.btl_chr_lv_ave - (emyLv + emyLv * lateAdd / 100));
		if (hosei < KEY_DIR_ANA_ALL) {
			hosei = KEY_DIR_ANA_ALL;
		} else if (hosei > 150) {
			hosei = 150;
		}
		return hosei;
	}

	/// <summary>
	/// Base SP comes from the first set bit of 1, 2 or 4 in monster column KEY_DIR_6, each plus
	/// level/4. Without those bits a non-escape battle uses KEY_DIR_1 plus level/4. In an escape
	/// battle it is 1 plus level/10, tripled for sizes 3, 4 and 6 and multiplied by 5 for size 2.
	/// Level 20 at size 2 gives 15, then 120 with bit 22 set, then 180 on difficulty 3.
	/// </summary>
	private int emy_sp_get(gameSystem.GameLib app, int idx) {//[tact 194]
		int get_sp;
		if ((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_6] & 1) != 0) {
			get_sp = 5 + app.btl_chr_lv[idx] / 4;
		} else if ((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_6] & 2) != 0) {
			get_sp = 10 + app.btl_chr_lv[idx] / 4;
		} else if ((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_6] & 4) != 0) {
			get_sp = KEY_DIR_16 + app.btl_chr_lv[idx] / 4;
		} else if (app.btl_esc_flg == false) {	// 逃げるフラグ
			get_sp = KEY_DIR_1 + app.btl_chr_lv[idx] / 4;
		} else {//逃げるフラグあり
			get_sp = 1 + app.btl_chr_lv[idx] / 10;
			if (app.btl_chr_size[idx] == 4 || app.btl_chr_size[idx] == 3 || app.btl_chr_size[idx] == 6) {
				get_sp = get_sp * 3;
			} else if (app.btl_chr_size[idx] == 2) {
				get_sp = get_sp * 5;
			}
		}

		if (app.btl_esc_flg && (app.btl_chr_flg2[idx] & 4194304) != 0) {// 逃げるフラグ
			get_sp = get_sp * 8;
		}
		// 難易度計算
		if (app.scr_flg[140] == 2) {
			get_sp = get_sp * 125 / 100;
		} else if (app.scr_flg[140] == 3) {
			get_sp = get_sp * 150 / 100;
		}
		return get_sp * 100 / 100;
	}
	
	/// <summary>
	/// Splits game time in milliseconds into hours, minutes and seconds, stores them, and sets the
	/// flag at 4308. 3,723,000 ms becomes 1 h 2 min 3 s.
	/// </summary>
	private void drop_item_use_time_save(gameSystem.GameLib app) {
		int hour, min, sec;
		long time = now_get_game_time(app);
		time = time / 1000;
		hour = (int)(time / 3600);
		time = time % 3600;
		min = (int)(time / 60);
		time = time % 60;
		sec = (int)(time);

		app.scr_hensu[4305] = (short)hour;
		app.scr_hensu[4306] = (short)min;
		app.scr_hensu[4307] = (short)sec;
		app.scr_hensu[4308] = 1;
	}
	/// <summary>
	/// While the flag is set, returns 1 until 3600 seconds of game time have passed since the save.
	/// It then clears the flag and returns 0.
	/// </summary>
	private int drop_item_use_time_chk(gameSystem.GameLib app) {
		int ret = 0;
		if (app.scr_hensu[4308] != 0) {
			long time_now = now_get_game_time(app);//[dungeon_base 3][save 13]
			time_now = time_now / 1000;

			long time_old = app.scr_hensu[4305] * 3600L + app.scr_hensu[4306] * 60L + app.scr_hensu[4307];
			ret = 1;

			if (time_now - time_old >= 3600) {
				app.scr_hensu[4308] = 0;
				ret = 0;
			}
		}
		return ret;
	}
	private void efe_pos_n_hosei_set(gameSystem.GameLib app, int chr) {
		// The equipment value at 691+chr must be at least 260 to index btl_nakama_pos_dat_sub.
		// Offsets are scaled by 100 to match efe_pos units.
		int sb_idx = app.scr_hensu[691 + chr] - 260;
		app.efe_pos[0] += (int)(btl_nakama_pos_dat_sub[sb_idx][0] * 100);
		app.efe_pos[1] += (int)(btl_nakama_pos_dat_sub[sb_idx][1] * 100);
		app.efe_pos[2] += (int)(btl_nakama_pos_dat_sub[sb_idx][2] * 100);
	}

	/// <summary>
	/// Only party slots have a gauge, and it is held between 0 and 4.
	/// </summary>
	private void wep_heat_gauge_add(gameSystem.GameLib app, int idx, int num) {
		if (idx < app.btl_ply_max) {
			app.btl_chr_rbullet[idx] += (sbyte)(num);
			if (app.btl_chr_rbullet[idx] < 0) {
				app.btl_chr_rbullet[idx] = 0;
			} else if (app.btl_chr_rbullet[idx] > 4) {
				app.btl_chr_rbullet[idx] = 4;
			}
		}
	}

	/// <summary>
	/// Called each frame, this moves the displayed gauge up one step, then waits 10 calls before
	/// the next step, drawing image 443 for each new segment. A drop is shown at once.
	/// </summary>
	private void wep_heat_gauge_write_chk(gameSystem.GameLib app, int idx, int x, int y) {//[btl_command 0]
		if (app.btl_chr_write_rbullet_wait[idx] > 0) {
			app.btl_chr_write_rbullet_wait[idx]--;
		} else if (app.btl_chr_rbullet[idx] > app.btl_chr_write_rbullet[idx]) {
			app.btl_chr_write_rbullet[idx]++;
			app.btl_chr_write_rbullet_wait[idx] = 10;
			draw_2d_req(app, 443, screen_ofx + x + 7 + (app.btl_chr_write_rbullet[idx] - 1) * KEY_DIR_2, screen_ofy + y + 7, 0, 1);
		} else {
			app.btl_chr_write_rbullet[idx] = app.btl_chr_rbullet[idx];
		}
	}

	/// <summary>
	/// 特定のMaterialのシェーダーを設定する
	/// </summary>
	/// <param name="objNo">GSYS.obj_renderer番号</param>
	/// <param name="mode">0:生成時(Cutout) 1:回復アイテム時(Standard)</param>
	private void ObjShaderSet(int objNo, int mode = 0){
		// Walks every shared material of every renderer for the object. Changing a shared
		// material's shader affects every object that uses that material.
		var t_sima_n = GSYS.obj_renderer[objNo].Length;
		for (var sima_n = 0; sima_n < t_sima_n; sima_n++) {
			var t_mnt_n = GSYS.obj_renderer[objNo][sima_n].sharedMaterials.Length;
			for (var mnt_n = 0; mnt_n < t_mnt_n; mnt_n++) {
				if (GSYS.obj_renderer[objNo][sima_n].sharedMaterials[mnt_n] != null) {
					// In low quality (sys_save[145] is 0), standard shaders become cutout in any
					// mode. Otherwise only mode 1 turns cutout shaders back to standard. Matching
					// uses this instance's shader names, but the shaders assigned come from
					// Glb.Wk.game_system.
					if(Glb.Wk.game_system.gameLibWork.sys_save[145] == 0) {
						if (this.standardShader.name == GSYS.obj_renderer[objNo][sima_n].sharedMaterials[mnt_n].shader.name) {
							GSYS.obj_renderer[objNo][sima_n].sharedMaterials[mnt_n].shader = Glb.Wk.game_system.cutoutShader;
						}
					} else {
						if(mode == 1 && this.cutoutShader.name == GSYS.obj_renderer[objNo][sima_n].sharedMaterials[mnt_n].shader.name) {
							GSYS.obj_renderer[objNo][sima_n].sharedMaterials[mnt_n].shader = Glb.Wk.game_system.standardShader;
						}
					}
				}
			}
		}
	}
}
