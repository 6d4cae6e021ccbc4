/*
 * Prepares a battle. btl_init wipes the per-battle state kept on GameLib and shared_data, keeping
 * player slots and gain counters when btl_mayose_next_btl_flg is set, and some chest and effect
 * data on a retry. btl_chr_make then adds combatants one at a time at index btl_chr_max. It scales
 * enemy stats by level through btl_emy_stat_get, clamps every stat into its storage range and, for
 * enemies with an image, loads model, shadow and optional wait effect through btl_emy_model_set.
 * Enemy object slots are computed as idx - btl_ply_max, so all players must be made before any
 * enemy. btl_chr_pos_set runs afterwards and sorts every combatant into a row.
 */
using UnityEngine;


public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	public GameObject now_act_ply_obj;
	/// <summary>
	/// Object slot (8 plus the enemy slot) of the actor last stored by btl_emy_model_set; the
	/// Vector3 fields below hold that actor's position in world units and its scale.
	/// </summary>
	byte now_act_ply_obj_idx;
	public Vector3 now_act_ply_pos;
	Vector3 now_act_ply_scale;
	public string now_ply_motion_name;

	/// <summary>
	/// Rows are indexed by level and columns by btl_emy_stat_get's get_mode; btl_chr_make uses mode
	/// 0 for HP, 1 for str, 2 for def, 3 for mnd, 4 for mdef and 5 for agl.
	/// </summary>
	private short[][] emy_stat_tbl = {	// plainest: levels 0-4; columns 6 exp, 7 gold
		new short[] { 20, 8, 4, 4, 4, 8, 4, 4 }, new short[] { 30, 10, 5, 5, 5, 10, 6, 6 },
		new short[] { 40, 12, 6, 6, 6, 12, 8, 8 }, new short[] { 50, 14, 7, 7, 7, 14, 10, 10 },
		new short[] { 60, 16, 8, 8, 8, 16, 12, 12 },
	};

	/// <summary>
	/// Per-level increase for each column once the level passes the last row of emy_stat_tbl; the
	/// float product is truncated to int before it is added.
	/// </summary>
	private float[] monster_lv100_parameter = { 10, 2, 1, 1, 1, 2, 2, 2 };

	/// <summary>
	/// Base width and height per monster image number; btl_chr_make reads the row at
	/// btl_chr_img_no, so every enemy image number used needs a row here.
	/// </summary>
	private float[][] btl_mon_size_tbl = { new float[] { 100, 100 }, new float[] { 100, 100 } };


	/// <summary>
	/// Each entry packs an image number in its low byte and a color number in bits 8 to 15; a
	/// negative entry matches image -1.
	/// </summary>
	private short[] boss_tex_chg_monster = { };


	/// <summary>
	/// Must run before btl_chr_make, which counts btl_chr_max, btl_emy_max and btl_ply_max up from
	/// the values set here.
	/// </summary>
	private void btl_init(GameLib app)
	{
		int i;
		for (i = 0; i < 12; i++)
		{
			// With btl_mayose_next_btl_flg zero all 12 slots are cleared; otherwise slots below
			// btl_ply_max keep their stats, HP and SP, and only the higher slots are cleared.
			if (app.btl_mayose_next_btl_flg == 0 || i >= app.btl_ply_max)
			{
				app.btl_chr_hp_max[i] = 0;
				app.btl_chr_hp[i] = 0;
				app.btl_chr_hp_write[i] = 0;
				app.btl_chr_sp[i] = 0;
				app.btl_chr_sp_write[i] = 0;
				app.btl_chr_sp_max[i] = 0;
				app.btl_chr_str[i] = 0;
				app.btl_chr_atk2[i] = 0;
				app.btl_chr_def[i] = 0;
				app.btl_chr_def2[i] = 0;
				app.btl_chr_agl[i] = 0;
				app.btl_chr_agl2[i] = 0;
				app.btl_chr_mnd[i] = 0;
				app.btl_chr_mnd2[i] = 0;
				app.btl_chr_mdef[i] = 0;
				app.btl_chr_mdef2[i] = 0;
				app.btl_chr_str_keep[i] = 0;
				app.btl_chr_def_keep[i] = 0;
				app.btl_chr_mnd_keep[i] = 0;
				app.btl_chr_mdef_keep[i] = 0;
				app.btl_chr_agl_keep[i] = 0;
				app.btl_chr_stat[i] = 0;
				app.btl_chr_size[i] = 0;
				app.btl_chr_area[i] = 0;
				app.btl_chr_pos[i] = 0;
				app.count_atk_chr[i] = 0;
				app.count_atk_skl[i] = 0;
				app.btl_act_que_time_cnt[i] = 0;
				app.btl_act_que_tbl[i] = 0;
				app.btl_chr_turn[i] = 0;
				app.btl_ref_draw_time[i] = 0;
				app.btl_chr_vector[i] = 0;
				app.over_kill_num[i] = 0;
				app.renkei_atk_chr_idx[i] = 0;
				app.btl_chr_lv[i] = 0;
				app.skl_count[i] = 0;
				app.active_taiki[i] = 0;
				this.btl_chr_clear(app, i);
				app.btl_chr_flg2[i] = 0;
				app.btl_chr_flg3[i] = 0;
				app.nor_atk_hit_flg[i] = false;
				app.nor_atk_cri_flg[i] = false;
				app.renkei_atk_hit_flg[i] = false;
				app.renkei_atk_clr_flg[i] = false;
				app.action_two_flg[i] = false;
				app.btl_chr_drain_damage[i] = 0L;
				// Color multipliers start at white; btl_emy_model_set passes them to
				// g3d_col_set_chr for each enemy.
				app.btl_chr_col[i, 0] = 1f;
				app.btl_chr_col[i, 1] = 1f;
				app.btl_chr_col[i, 2] = 1f;
				app.btl_up_damage[i] = 0;
				app.madmaddo_idx[i] = 0;
				app.btl_kaihi_flg[i] = false;
				app.btl_bkaihi_flg[i] = false;
				app.btl_efe_obj_id_ijou[i] = null;
				// These two are not per slot; they are set whenever at least one slot is cleared.
				app.tbox_boss = 0;
				app.item_chk_cnt = 1;
			}
		}
		for (i = 0; i < 8; i++)
		{
			app.btl_efe_obj_id[i] = null;
		}
		// Level-up counters and per-member flags for six members reset only at the start of a new
		// chain; keep_chr_narabi and keep_chr_tairetu are copied from six consecutive script
		// variables from 430 and from 1211.
		if (app.btl_mayose_next_btl_flg == 0)
		{
			for (i = 0; i < 6; i++)
			{
				app.lvup_cnt[0][i] = 0;
				app.lvup_cnt[1][i] = 0;
				app.lvup_cnt[2][i] = 0;
				app.lvup_cnt[3][i] = 0;
				app.lvup_ani[0][i] = 0;
				app.lvup_ani[1][i] = 0;
				app.lvup_ani[2][i] = 0;
				app.lvup_ani[3][i] = 0;
				app.keep_chr_narabi[i] = app.scr_hensu[430 + i];
				app.keep_chr_tairetu[i] = (sbyte)app.scr_hensu[1211 + i];
				app.death_dam_req_flg[i] = false;
				app.btl_wbreak_use[i] = false;
				app.brain_action_time[i] = 0;
				app.auto_brain_hosei_chk[i] = 0;
				app.btl_chr_rbullet[i] = 0;
				app.btl_chr_write_rbullet[i] = 0;
				app.btl_ply_zoku[i] = 0;
			}
			// The btl_efe_obj_id_wb references survive a retry.
			if (app.btl_retry_flg == 0)
			{
				for (i = 0; i < 10; i++)
				{
					app.btl_efe_obj_id_wb[i] = null;
				}
			}
		}
		for (i = 0; i < 4; i++)
		{
			app.btl_emy_skill[i][0] = -120;
			app.btl_emy_skill[i][1] = -120;
			app.btl_emy_skill[i][2] = -120;
			app.btl_emy_skill[i][3] = -120;
			app.btl_emy_skill[i][4] = -120;
			app.btl_mst_skl_tbl_no[i] = 0;
			app.btl_chr_death_turn[i] = 0;
			app.skill_fore_use_flg[i] = 0;
			app.btl_tame_hp_max[i] = 0;
			app.btl_tame_hp_write[i] = 0;
			app.btl_tame_skill[i] = 0;
			app.tag_lock_idx[i] = -1;
			app.btl_emy_atk_tag[i] = -1;
			app.takara_spd[i] = 0;
			app.takara_item_idx[i, 0] = -1;
			app.takara_item_idx[i, 1] = -1;
			app.takara_kara_flg[i] = false;
			app.dam_bar_write_flg[i] = false;
			for (int j = 0; j < 7; j++)
			{
				app.steal_end_chk[i][j] = false;
			}
			app.kibako_open_chr_flg[i] = false;
			app.btl_mon_name[i] = string.Empty;
			app.keep_death_hp[i] = 0;
			app.stat_icon_draw_time[i] = 0;
			app.btl_efe_obj_id_emy[i] = null;
			for (int j = 0; j < 3; j++)
			{
				// Kept chest items are cleared only on a fresh start: no retry, either no mayose
				// retry or mayose_btl_chk_keep below mayose_btl_chk, and no carried-over battle.
				// On a retry they are kept, except entries holding 371, which become 0 in both
				// keep tables.
				if (app.btl_retry_flg == 0 && (!app.mayose_btl_retry_flg || app.mayose_btl_chk_keep < app.mayose_btl_chk))
				{
					if (app.btl_mayose_next_btl_flg == 0)
					{
						app.takara_item_idx_kp[i, j] = -1;
						app.takara_item_idx_kp2[i, j] = -1;
						app.takara_kara_flg_kp[i, j] = false;
					}
				}
				else if (app.takara_item_idx_kp[i, j] == 371)
				{
					app.takara_item_idx_kp[i, j] = 0;
					app.takara_item_idx_kp2[i, j] = 0;
				}
			}
		}
		for (i = 0; i < 9; i++)
		{
			app.area_emy_idx_tbl[i] = -1;
		}
		for (i = 0; i < 30; i++)
		{
			app.btbg_act_koma[i] = 0;
		}
		for (i = 0; i < 20; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				app.btl_mon_ev_cnt[j][i] = 0;
				app.btl_mon_ev_chk[j][i] = false;
			}
		}
		this.get_skill_tbl_clear(app);
		for (int j = 0; j < 21; j++)
		{
			for (i = 0; i < 4; i++)
			{
				app.monster_dat_tbl[i][j] = 0;
			}
		}
		// Each of the 3000 damage request rows gets -1 in columns 0, 3 and 6 and 0 in 2, 4, 5 and
		// 7; its nine btl_dam_moji entries get -1, -1, 0.
		for (i = 0; i < 3000; i++)
		{
			app.req_dam_tbl[i][0] = -1;
			app.req_dam_tbl_num[i] = 0L;
			app.req_dam_tbl[i][2] = 0;
			app.req_dam_tbl[i][3] = -1;
			app.req_dam_tbl[i][6] = -1;
			app.req_dam_tbl[i][4] = 0;
			app.req_dam_tbl[i][5] = 0;
			app.req_dam_tbl[i][7] = 0;
			app.btl_tag_set_tbl[i] = -1;
			for (int j = 0; j < 9; j++)
			{
				app.btl_dam_moji[i][j][0] = -1;
				app.btl_dam_moji[i][j][1] = -1;
				app.btl_dam_moji[i][j][2] = 0;
			}
		}
		for (i = 0; i < 23; i++)
		{
			app.btl_obj_ani_req[i] = null;
			// A new ObjAniReq is allocated per slot each battle, so a reference kept from an
			// earlier battle no longer belongs to the table.
			app.btl_obj_ani_req[i] = new ObjAniReq();
			app.btl_obj_ani_req[i].obj_idx = -1;
			app.btl_obj_ani_req[i].mode = 0;
			app.btl_obj_ani_req[i].wait = 0;
			app.btl_obj_ani_req[i].fade_time = 0f;
			app.btl_obj_ani_req[i].ani_name = string.Empty;
			app.chr_ani_end_req[i, 0] = -1;
			app.chr_ani_end_req[i, 1] = 0;
			app.chr_ani_end_req[i, 2] = 0;
		}
		// Alpha, color and scale request tables for 30 entries are filled with -1, and the float
		// scale pairs below with Vector3.zero.
		for (i = 0; i < 30; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				app.btl_chr_alpha_req[i, j] = -1;
			}
		}
		for (i = 0; i < 30; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				app.btl_chr_color_req[i, j] = -1;
			}
		}
		for (i = 0; i < 30; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				app.btl_chr_scale_req[i, j] = -1;
			}
		}
		for (i = 0; i < 30; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				app.btl_chr_scale_req2[i, j] = -1;
			}
		}
		for (i = 0; i < 30; i++)
		{
			for (int j = 0; j < 2; j++)
			{
				app.btl_chr_scale_req2f[i, j] = Vector3.zero;
			}
		}
		this.draw_2d_req_init(app);
		this.mov_rol_req_reset(app);
		this.btl_msg_log_clear(app);
		efe_all_reset(0, 0);
		app.req_sound[0] = -1;
		app.req_sound[1] = 0;
		app.btl_ply_death = 0;
		// Gain counters, boost-item flags and btl_ply_max restart only for a new chain; a
		// carried-over battle keeps accumulating them.
		if (app.btl_mayose_next_btl_flg == 0)
		{
			app.btl_ply_max = 0;
			app.btl_get_exp = 0;
			app.btl_get_gold = 0;
			app.btl_get_skill_point = 0;
			app.btl_get_exp_bonus = (app.btl_get_gold_bonus = (app.btl_get_skill_point_bonus = 0));
			app.btl_high_total_dam2 = 0L;
			app.skl_combo_draw_num_max = 0;
			app.get_item_cnt = 0;
			app.btl_shouhi_agp_num = 0;
			app.btl_mst_death_cnt = 0;
			app.exp_up_item_use[0] = false;
			app.exp_up_item_use[1] = false;
			app.exp_up_item_use[2] = false;
			app.sp_up_item_use = false;
			app.sp_up_item_use2 = false;
			app.gold_up_item_use[0] = false;
			app.gold_up_item_use[1] = false;
			app.gold_up_item_use[2] = false;
			app.btl_drop_kakutei_flg = false;
			// Any nonzero result from drop_item_use_time_chk sets btl_drop_kakutei_flg.
			if (drop_item_use_time_chk(app) != 0)
			{
				app.btl_drop_kakutei_flg = true;
			}
			app.btl_exp_up_flg2 = (app.btl_exp_up_flg = false);
			app.btl_gold_up_flg2 = (app.btl_gold_up_flg = false);
			app.btl_sp_up_flg2 = (app.btl_sp_up_flg = false);
		}
		app.a_dam_jojo_up = 0;
		app.btl_emy_max = 0;
		app.btl_chr_max = 0;
		app.btl_mst_max = 0;
		app.btl_chr_death = 0;
		app.btlemyTime = 0;
		app.btlaniTime = 0;
		app.btldeathTime = 0;
		app.btl_moji_flg = 0;
		app.btl_act_stn_time = 1;
		app.btl_damage_point = 0L;
		app.forward_cnt = 0;
		app.back_cnt = 0;
		app.other_flg = 0;
		app.Attack_Target = 0;
		app.efe_draw_flg = 0;
		app.battle_efe_idx = -1;
		app.moji_time = 0;
		app.dam_ani_time = 0;
		app.loop_exp_point = 0;
		app.rare_percentage_up = 0;
		this.shared_data.alpha_mode = 0;
		app.dam_draw_position = 0;
		app.reflect_cnt = (app.reflect_cnt_keep = 0);
		app.skl_combo_num = 0;
		app.skl_combo_draw_num = (app.skl_combo_draw_num_sub = 0);
		app.double_atk_death_time = -1;
		app.atk_dam_late = 1;
		app.result_wait = 0;
		app.get_item_wait = 0;
		app.btl_all_trun = 0;
		app.use_zoku_max = 0;
		this.shared_data.btl_scr_ofs_x = 0;
		this.shared_data.btl_scr_ofs_spd = 0;
		this.shared_data.btl_scr_ofs_x_sub = 0;
		app.btl_scr_mode = 0;
		app.keep_bgm_wait = 0;
		app.get_bskill_num = -1;
		app.dam_req_idx_max = (app.tag_set_idx_max = 0);
		app.draw_req_alpha = 100;
		app.result_phase = 0;
		app.takara_op_ani_wait = 0;
		app.takara_op_end = false;
		app.btl_menu_flg = false;
		app.btl_esc_flg = false;
		app.btl_all_esc_flg = false;
		app.btl_end_flg = false;
		app.ncall_flg = false;
		this.shared_data.back_shake = 0;
		app.attack_hit_flg = false;
		app.draw_dam_num_chk = false;
		app.battle_flg = true;
		// Auto-battle flags are turned off only when mayose_btl_num is 0.
		if (app.mayose_btl_num == 0)
		{
			app.btl_auto_flg_keep = (app.btl_auto_flg = false);
		}
		app.battle_end_flg = false;
		this.shared_data.now_effect_draw_flg = 0;
		app.chr_move_flg = false;
		app.flash_req_flg = false;
		app.btl_ranaway_flg = false;
		app.btl_auto_flg_chg_chk_flg = false;
		app.kaiwa_flg = false;
		app.auto_moji_non_kasoku_flg = false;
		// fuiuchi_flg and sensei_flg keep their values on a retry.
		if (app.btl_retry_flg == 0)
		{
			app.fuiuchi_flg = (app.sensei_flg = false);
		}
		app.kakuri_chk_flg = false;
		app.act_chr_flg = false;
		app.btl_result_flg = false;
		app.res_bonus_end_flg = false;
		app.btl_skl_msg_flg = false;
		app.bcombo_ply_flg = false;
		app.bcombo_ply_flg2 = false;
		app.bcombo_ply_flg2_end = false;
		app.hoshoku_flg = false;
		app.repeat_flg = false;
		app.repeat_end_flg = false;
		app.zenmetu_flg = false;
		app.skill_eisyou_flg = false;
		app.dam_ref_cnt = 0;
		app.auto_lock_flg = false;
		app.skill_dam_up_flg = false;
		app.atk_critical_flg = false;
		app.btl_turn_cnt = 0;
		app.command_ini_wait_time = 0;
		app.btl_act_chr_idx = -1;
		app.ncall_idx = 0;
		app.btl_counter_use_idx = -1;
		app.btl_emy_sum_damage = 0;
		app.btl_skill_idx_bak = -1;
		app.btl_emy_efe_idx = -1;
		app.emy_draw_add_cnt = 0;
		app.ambient_light_chg_tim = 0;
		app.skl_effect_on = false;
		app.boss_cam_flg = false;
		app.bcombo_num_idx = 0;
		app.b_menu_act_time_now = (app.b_menu_act_time = 0);
		GSYS.emy_tex_png_flg = false;
		app.effect_set_flg = false;
		app.stan_button_draw_time = 0;
		app.btl_total_dam = 0L;
		app.btl_toppa_klv = 0;
		app.btl_get_kp = 0;
		app.draw_stat_str_chg_tim = 0;
		app.emy_draw_stat_str_chg_tim = 0;
		app.btl_total_dam2 = 0L;
		app.voice_req_dat = -1;
		app.voice_req_wait = 0;
		app.auto_chg_wait = 0;
		app.rupi_dam_goukei = 0L;
		app.all_hit_count = 0;
		app.moshasu_chr_idx = -1;
		app.com_set_selUse = -1;
		app.com_set_area_check = -1;
		app.commandWait = 0;
		app.sensei_msg_wait = 0;
		app.koudou_nyuuryoku_idx = 0;
		app.koudou_use_idx = -1;
		app.renzoku_koudou_cnt = 0;
		int num3 = this.srnd(app) % 100;
		if (num3 < 50)
		{
			num3 = 0;
		}
		else if (num3 < 85)
		{
			num3 = 1;
		}
		else
		{
			num3 = 2;
		}
		app.chr_hanten_reset_flg = false;
		app.stan_moji_draw_flg = false;
		app.non_tex_load_flg = false;
		app.battle_kyousei_end_flg = false;
		app.resist_flg = false;
		app.ijyou_fuyo_flg = false;
		app.non_escape_flg = false;
		app.stat_msg_set = false;
		app.kiri_msg_draw_flg = false;
		app.llboss_death_flg = false;
		app.btl_tw_flg_set = false;
		app.btl_shokai_chart_flg = false;
		app.btl_damage_flg = false;
		app.btl_fever_sel_flg = false;
		app.kuishibari_on_flg = (app.kuishibari_chk = false);
		app.miryou_kaisetu_flg = false;
		app.fast_pos_set_flg = false;
		this.btl_main_char_cmd_reset(app);
	}

	/// <summary>
	/// Scales a table stat by stat_percent. A level inside the table uses row lv; a higher level
	/// takes the last row and adds monster_lv100_parameter[get_mode] per level past it. Example: lv
	/// 2, mode 0, percent 150 gives 40*150/100 = 60; lv 7 gives (60 + 10*3) * 150 / 100 = 135.
	/// Integer division truncates, and lv must not be negative.
	/// </summary>
	private int btl_emy_stat_get(long stat_percent, int lv, int get_mode)
	{
		if (lv < this.emy_stat_tbl.Length)
		{
			return (int)(this.emy_stat_tbl[lv][get_mode] * stat_percent / 100L);
		}
		return (int)((this.emy_stat_tbl[this.emy_stat_tbl.Length - 1][get_mode] + (int)(this.monster_lv100_parameter[get_mode] * (lv + 1 - this.emy_stat_tbl.Length))) * stat_percent / 100L);
	}

	/// <summary>
	/// Returns 1 when script variable 478 is in 100–109 or 190–198, else 0; btl_chr_make needs a 0
	/// here to roll a higher enemy level.
	/// </summary>
	private int otameshi_group_chk(GameLib app)
	{
		int result = 0;
		if (app.scr_hensu[478] >= 100 && app.scr_hensu[478] <= 109 || app.scr_hensu[478] >= 190 && app.scr_hensu[478] <= 198)
		{
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Appends one combatant at index btl_chr_max; chr_flg 0 makes a player, anything else an
	/// enemy. Player stats are stored as given; enemy stats are treated as percentages of the level
	/// table. btl_chr_scale for the new index must already be set, because the level roll and enemy
	/// width and height read it.
	/// </summary>
	private void btl_chr_make(GameLib app, int chr_flg, int hpmax, int hp, int spmax, int sp, int str, int def, int mnd, int mdef, int agl, int img, int ptn, int stat, int size, int area, int lv, int flg)
	{
		int btl_chr_max = app.btl_chr_max;
		if (chr_flg == 0)
		{
			app.btl_ply_max++;
		}
		else
		{
			app.btl_emy_max++;
			// With four players, otameshi_group_chk 0 and btl_esc_flg set, a roll of 0–99 picks
			// the first band it falls under: below 70 keeps level and scale, 70–89 adds 1 level,
			// 90–96 adds 2 and scales X and Y to 103%, 97–99 adds 3 and 105%. Example: roll 92
			// gives i = 2, so lv + 2 and scale 1.0 becomes 1.03.
			if (app.btl_ply_max == 4 && this.otameshi_group_chk(app) == 0 && app.btl_esc_flg)
			{
				int[] array = new int[]
				{
					70,
					90,
					97,
					100
				};
				float[] array2 = new float[]
				{
					100f,
					100f,
					103f,
					105f
				};
				int num = this.srnd(app) % 100;
				int i = 0;
				while (i < array.Length)
				{
					if (num < array[i])
					{
						app.btl_chr_scale[btl_chr_max, 0] = app.btl_chr_scale[btl_chr_max, 0] * array2[i] / 100f;
						app.btl_chr_scale[btl_chr_max, 1] = app.btl_chr_scale[btl_chr_max, 1] * array2[i] / 100f;
						lv += i;
						break;
					}
					i++;
				}
			}
			// def -1 leaves hpmax and def unscaled and starts HP full; def stays -1 because only
			// exactly 0 is raised to 1 below.
			if (def == -1)
			{
				hp = hpmax;
			}
			else
			{
				hpmax = this.btl_emy_stat_get((long)hpmax, lv, 0);
				hp = hpmax;
				def = this.btl_emy_stat_get((long)def, lv, 2);
			}
			str = this.btl_emy_stat_get((long)str, lv, 1);
			mnd = this.btl_emy_stat_get((long)mnd, lv, 3);
			mdef = this.btl_emy_stat_get((long)mdef, lv, 4);
			agl = this.btl_emy_stat_get((long)agl, lv, 5);
		}
		// str, def, mnd, mdef and agl end between 1 and 32000 so the short casts below fit (short
		// holds up to 32767); HP is capped at 9999999 and SP at 32000.
		if (agl <= 0)
		{
			agl = 1;
		}
		if (str <= 0)
		{
			str = 1;
		}
		if (def == 0)
		{
			def = 1;
		}
		if (mnd <= 0)
		{
			mnd = 1;
		}
		if (mdef <= 0)
		{
			mdef = 1;
		}
		if (agl >= 32000)
		{
			agl = 32000;
		}
		if (str >= 32000)
		{
			str = 32000;
		}
		if (def >= 32000)
		{
			def = 32000;
		}
		if (mnd >= 32000)
		{
			mnd = 32000;
		}
		if (mdef >= 32000)
		{
			mdef = 32000;
		}
		if (hpmax >= 9999999)
		{
			hpmax = 9999999;
		}
		if (hp >= 9999999)
		{
			hp = 9999999;
		}
		if (spmax >= 32000)
		{
			spmax = 32000;
		}
		if (sp >= 32000)
		{
			sp = 32000;
		}
		app.btl_chr_hp_max[btl_chr_max] = hpmax;
		app.btl_chr_hp[btl_chr_max] = hp;
		app.btl_chr_hp_write[btl_chr_max] = hp;
		app.btl_chr_sp_max[btl_chr_max] = spmax;
		app.btl_chr_sp[btl_chr_max] = sp;
		app.btl_chr_sp_write[btl_chr_max] = sp;
		app.btl_chr_str[btl_chr_max] = (short)str;
		app.btl_chr_def[btl_chr_max] = (short)def;
		app.btl_chr_mnd[btl_chr_max] = (short)mnd;
		app.btl_chr_mdef[btl_chr_max] = (short)mdef;
		app.btl_chr_agl[btl_chr_max] = (short)agl;
		// The _keep copies record the starting stats, equal to the clamped values just stored.
		app.btl_chr_str_keep[btl_chr_max] = app.btl_chr_str[btl_chr_max];
		app.btl_chr_def_keep[btl_chr_max] = app.btl_chr_def[btl_chr_max];
		app.btl_chr_mnd_keep[btl_chr_max] = app.btl_chr_mnd[btl_chr_max];
		app.btl_chr_mdef_keep[btl_chr_max] = app.btl_chr_mdef[btl_chr_max];
		app.btl_chr_agl_keep[btl_chr_max] = app.btl_chr_agl[btl_chr_max];
		app.btl_chr_size[btl_chr_max] = (short)size;
		app.btl_chr_area[btl_chr_max] = (short)area;
		app.btl_chr_lv[btl_chr_max] = (short)lv;
		this.btl_chr_clear(app, btl_chr_max);
		app.btl_chr_stat[btl_chr_max] = (short)stat;
		// img packs the color number in bits 8–15 and the image number in the low byte; a negative
		// img gives image -1 and no model. Example: img 515 (2*256 + 3) gives color 2 and image 3.
		app.btl_chr_col_no[btl_chr_max] = (short)(img >> 8 & 255);
		if (img >= 0)
		{
			app.btl_chr_img_no[btl_chr_max] = (short)(img & 255);
			// Models are loaded only while btl_short_cut_num is below 16.
			if (app.btl_short_cut_num < 16)
			{
				this.btl_emy_model_set(app, btl_chr_max, area, flg);
			}
		}
		else
		{
			app.btl_chr_img_no[btl_chr_max] = -1;
		}
		int num2 = area;
		if (chr_flg != 0)
		{
			// Width is base + base*(scale-0.5)/0.5, which equals base*2*scale: base 100 gives 100
			// at scale 0.5, 200 at 1.0 and 206 at 1.03, truncated by the short cast.
			app.btl_chr_width[btl_chr_max] = (short)(this.btl_mon_size_tbl[(int)app.btl_chr_img_no[btl_chr_max]][0] + this.btl_mon_size_tbl[(int)app.btl_chr_img_no[btl_chr_max]][0] * (app.btl_chr_scale[btl_chr_max, 0] - 0.5f) / 0.5f);
			app.btl_chr_height[btl_chr_max] = (short)(this.btl_mon_size_tbl[(int)app.btl_chr_img_no[btl_chr_max]][1] + this.btl_mon_size_tbl[(int)app.btl_chr_img_no[btl_chr_max]][1] * (app.btl_chr_scale[btl_chr_max, 1] - 0.5f) / 0.5f);
			app.btl_chr_pos_ofsz[btl_chr_max] = 0f;
		}
		else
		{
			app.btl_chr_width[btl_chr_max] = 140;
			app.btl_chr_height[btl_chr_max] = 290;
			app.btl_chr_pos_ofsz[btl_chr_max] = 0f;
			// For players, area is the party slot: the script variable at 1211+area indexes the
			// block from 961, and that value goes into btl_chr_bp_write.
			app.btl_chr_bp_write[btl_chr_max] = app.scr_hensu[961 + app.scr_hensu[1211 + area]];
		}
		app.btl_chr_max++;
	}

	/// <summary>
	/// Returns 1 if any boss_tex_chg_monster entry unpacks to this image and color number,
	/// otherwise 0.
	/// </summary>
	private int btl_boss_tex_chg_emy_chk(GameLib app, int img_no, int col_no)
	{
		int num = 0;
		for (int i = 0; i < this.boss_tex_chg_monster.Length; i++)
		{
			int num3 = (this.boss_tex_chg_monster[i] >= 0) ? (this.boss_tex_chg_monster[i] & 255) : -1;
			int num4 = this.boss_tex_chg_monster[i] >> 8 & 255;
			if (num3 == img_no && num4 == col_no)
			{
				num = 1;
				break;
			}
		}
		return num;
	}

	/// <summary>
	/// Loads the enemy model for enemy slot idx - btl_ply_max, which offsets 8 and 61 shift into
	/// the model and shadow object ranges; area - 6 is passed as the enemy's own area. The first
	/// matching flag2 bit picks the variant: bit 27 gives 0, the sign bit 31, bit 22 with a
	/// matching boss entry 28 (after resetting color to white), otherwise the enemy's own color
	/// number.
	/// </summary>
	private void btl_emy_model_set(GameLib app, int idx, int area, int flg)
	{
		int val_idx = 0;
		if ((app.btl_chr_flg2[idx] & 134217728) != 0)
		{
			btl_mon_fbx_road(app, (int)app.btl_chr_img_no[idx], val_idx, idx - app.btl_ply_max, area - 6);
		}
		else if ((app.btl_chr_flg2[idx] & int.MinValue) != 0)
		{
			btl_mon_fbx_road(app, (int)app.btl_chr_img_no[idx], 31, idx - app.btl_ply_max, area - 6);
		}
		else if ((app.btl_chr_flg2[idx] & 4194304) != 0 && this.btl_boss_tex_chg_emy_chk(app, (int)app.btl_chr_img_no[idx], (int)app.btl_chr_col_no[idx]) != 0)
		{
			app.btl_chr_col[idx, 0] = 1f;
			app.btl_chr_col[idx, 1] = 1f;
			app.btl_chr_col[idx, 2] = 1f;
			btl_mon_fbx_road(app, (int)app.btl_chr_img_no[idx], 28, idx - app.btl_ply_max, area - 6);
		}
		else
		{
			btl_mon_fbx_road(app, (int)app.btl_chr_img_no[idx], (int)app.btl_chr_col_no[idx], idx - app.btl_ply_max, area - 6);
		}
		// The shadow is skipped when script variable 478 is 999 or 167, or when shadow_use_flg is
		// set and sys_save[145] is 2. Otherwise "cha/S" is loaded and given an ObjStalkerXZ whose
		// tag_obj is the model, with X/Z offsets from btl_mon_kage_scale_tbl columns 2 and 3,
		// scale from columns 0 and 1, and a -90° turn about X.
		if (app.scr_hensu[478] != 999 && app.scr_hensu[478] != 167 && (!app.shadow_use_flg || app.sys_save[145] != 2))
		{
			GSYS.fbx_data_read(61 + (idx - app.btl_ply_max), "cha/S");
			ObjStalkerXZ objStalkerXZ = GSYS.cobj_data_obj[61 + (idx - app.btl_ply_max)].AddComponent<ObjStalkerXZ>();
			objStalkerXZ.tag_obj = GSYS.cobj_data_obj[8 + (idx - app.btl_ply_max)];
			objStalkerXZ.ofsx = this.btl_mon_kage_scale_tbl[(int)app.btl_chr_img_no[idx]][2];
			objStalkerXZ.ofsz = this.btl_mon_kage_scale_tbl[(int)app.btl_chr_img_no[idx]][3];
			GSYS.obj_renderer[61 + (idx - app.btl_ply_max)] = GSYS.cobj_data_obj[61 + (idx - app.btl_ply_max)].GetComponentsInChildren<Renderer>(true);
			int num = GSYS.obj_renderer[61 + (idx - app.btl_ply_max)].Length;
			for (int i = 0; i < num; i++)
			{
				// The shadow's own renderers neither cast nor receive shadows and ignore light and
				// reflection probes.
				GSYS.obj_renderer[61 + (idx - app.btl_ply_max)][i].receiveShadows = false;
				GSYS.obj_renderer[61 + (idx - app.btl_ply_max)][i].castShadows = false;
				GSYS.obj_renderer[61 + (idx - app.btl_ply_max)][i].useLightProbes = false;
				GSYS.obj_renderer[61 + (idx - app.btl_ply_max)][i].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
			}
			this.M_postScale(61 + (idx - app.btl_ply_max), this.btl_mon_kage_scale_tbl[(int)app.btl_chr_img_no[idx]][0], this.btl_mon_kage_scale_tbl[(int)app.btl_chr_img_no[idx]][1], 1f);
			this.M_postRotate(61 + (idx - app.btl_ply_max), -90f, 0f, 0f);
		}
		this.g3d_col_set_chr(app, (int)app.btl_chr_area[idx], app.btl_chr_col[idx, 0], app.btl_chr_col[idx, 1], app.btl_chr_col[idx, 2], 1f, 0);
		// Bit 22 enemies get particle effect 382 at the position from efe_pos_set, kept in
		// hundredths of a unit; naming it "efe_wait" plus idx lets GameObject.Find fetch it back
		// into btl_efe_obj_id_emy. The now_act_ply_* fields are first set to this enemy.
		if ((app.btl_chr_flg2[idx] & 4194304) != 0)
		{
			int num2 = 382;
			string text = "efe_wait" + idx;
			efe_pos_set(app, idx, 1);
			this.now_act_ply_obj_idx = (byte)(8 + (idx - app.btl_ply_max));
			this.now_act_ply_obj = GSYS.cobj_data_obj[8 + (idx - app.btl_ply_max)];
			this.now_ply_motion_name = this.emy_anime_name_tbl[0];
			this.now_act_ply_pos = new Vector3((float)app.efe_pos[0] / 100f, (float)app.efe_pos[1] / 100f, (float)app.efe_pos[2] / 100f);
			this.now_act_ply_scale = new Vector3(app.btl_chr_scale[idx, 0], app.btl_chr_scale[idx, 1], app.btl_chr_scale[idx, 2]);
			efe_particle_set(num2, (float)app.efe_pos[0] / 100f, (float)app.efe_pos[1] / 100f, (float)app.efe_pos[2] / 100f, 0f, 1f, 1f, 0f, new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), text);
			app.btl_efe_obj_id_emy[idx - app.btl_ply_max] = GameObject.Find(text);
		}
		if (GSYS.cobj_data_obj[8 + (idx - app.btl_ply_max)] != null)
		{
			// Each animator starts state 0 at a random offset of 0 to 59/60 seconds, so enemy
			// models do not move in step.
			GSYS.obj_animator[8 + idx - app.btl_ply_max].PlayInFixedTime(0, -1, (float)(this.srnd(app) % 60) / 60f);
		}
	}

	/// <summary>
	/// Players take row 0 or 1 from the script variable at 699 plus their party index. Enemies,
	/// read from index btl_ply_max onward, go by area: 8 or less row 0, 9–11 row 1, 12 and up row
	/// 2, so area 10 gives row 1.
	/// </summary>
	private void btl_chr_pos_set(GameLib app)
	{
		for (int i = 0; i < app.btl_ply_max; i++)
		{
			if (app.scr_hensu[699 + app.scr_hensu[1211 + i]] == 0)
			{
				app.btl_chr_pos[i] = 0;
			}
			else
			{
				app.btl_chr_pos[i] = 1;
			}
		}
		for (int i = 0; i < app.btl_emy_max; i++)
		{
			if (app.btl_chr_area[i + app.btl_ply_max] <= 8)
			{
				app.btl_chr_pos[i + app.btl_ply_max] = 0;
			}
			else if (app.btl_chr_area[i + app.btl_ply_max] <= 11)
			{
				app.btl_chr_pos[i + app.btl_ply_max] = 1;
			}
			else
			{
				app.btl_chr_pos[i + app.btl_ply_max] = 2;
			}
		}
	}
}
