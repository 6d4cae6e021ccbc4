using UnityEngine;

// Missing methods: map/field, characters and movement.
// Bodies that throw NotImplementedException are placeholders: the signatures come from the call sites.
public partial class gameSystem {

	// The leader sets off from its cell: the followers' trail (fairy_log, newest first) takes
	// that cell and the way it leaves it, and each follower f makes for trail point f, facing the
	// way the leader left the point behind it. speed and mode (the push speed) are the leader's.
	void fairy_move_chk(GameLib app, int speed, int mode)
	{
		for (int i = 3; i > 0; i--)
		{
			app.fairy_log_x[i] = app.fairy_log_x[i - 1];
			app.fairy_log_y[i] = app.fairy_log_y[i - 1];
			app.fairy_vec_log[i] = app.fairy_vec_log[i - 1];
			app.fairy_vec_dis[i] = app.fairy_vec_dis[i - 1];
		}
		app.fairy_log_x[0] = app.gchr_x[app.plyIdx];
		app.fairy_log_y[0] = app.gchr_y[app.plyIdx];
		app.fairy_vec_log[0] = app.gchr_move_muki[app.plyIdx];
		app.fairy_vec_dis[0] = System.Math.Max(speed, mode);
		for (int f = 0; f < 3; f++)
		{
			if (app.fairy_log_x[f] != -1)
			{
				app.fairy_obj_x[f] = (short)app.fairy_log_x[f];
				app.fairy_obj_y[f] = (short)app.fairy_log_y[f];
			}
			if (app.fairy_vec_log[f + 1] >= 0)
			{
				app.fairy_muki[f] = app.fairy_disp_muki[f] = app.fairy_vec_log[f + 1];
			}
		}
	}

	// Whether map character chr is on the map (made and not removed).
	bool gchr_chk_life(GameLib app, int chr)
	{
		return app.gchr_flg[chr] != 0;
	}

	int monster_group_get(GameLib app, int cx, int cy, int mode)
	{
		throw new System.NotImplementedException();
	}

	int mov_hit_chk(GameLib app, int chr, int x, int y, sbyte muki, int mode)
	{
		throw new System.NotImplementedException();
	}

	// chr's place in the party order (scr_hensu[430..435]), -1 when chr is not in the party.
	int btl_narabi_idx_get(GameLib app, int chr)
	{
		for (int i = 0; i < 6; i++)
		{
			if (app.scr_hensu[430 + i] == chr) return i;
		}
		return -1;
	}

	// The followers are the party members after the leader, in party order (-1 none).
	void fairy_narabi_reset(GameLib app)
	{
		for (int f = 0; f < 3; f++)
		{
			app.fairy_narabi[f] = app.scr_hensu[431 + f];
		}
	}

	void gctrl_chara_worp(GameLib app, int chr, short x, short y, int muki)
	{
		throw new System.NotImplementedException();
	}

	int gctrl_chr_idx_search(GameLib app, int chr, int x, int y, int mode)
	{
		throw new System.NotImplementedException();
	}

	int ice_yuka_mov_chk(GameLib app, int dir = 0)
	{
		throw new System.NotImplementedException();
	}

	int spc_key_info(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void char_view_change(GameLib app, int map_no)
	{
		gctrl_char_view_change(app, map_no);
	}

	int chk_ply_move_dir(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void chr_height_set(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	void encounter_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	// The followers stand on the leader's cell facing its way, with no trail yet.
	void fairy_init(GameLib app)
	{
		for (int f = 0; f < 3; f++)
		{
			app.fairy_x[f] = app.fairy_obj_x[f] = app.gchr_x[app.plyIdx];
			app.fairy_y[f] = app.fairy_obj_y[f] = app.gchr_y[app.plyIdx];
			app.fairy_muki[f] = app.fairy_disp_muki[f] = app.gchr_muki[app.plyIdx];
		}
		for (int i = 0; i < 4; i++)
		{
			app.fairy_log_x[i] = app.fairy_log_y[i] = -1;
			app.fairy_vec_log[i] = -1;
			app.fairy_vec_dis[i] = 0;
		}
		app.fairy_end_flg = 0;
		fairy_narabi_reset(app);
	}

	void spc_key_set(GameLib app, long dir, int count, int kind)
	{
		throw new System.NotImplementedException();
	}

	bool spike_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void boots_ctrl(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int mov_yuka_chk(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	int mov_yuka_ctrl_idx_get(GameLib app, int chr)
	{
		for (int i = 0; i < 2; i++)
		{
			if (app.mov_yuka_chk_chr[i] == chr)
			{
				return i;
			}
		}
		return -1;
	}

	void ship_btn_ctrl(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	void srip_spc_key_set(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	// put_x/put_y are in tiles; the dot sizes are tiles * 60, as in mini_map_write.
	void v2_scr_data_set(GameLib app, int idx, int chr, int ofs_x, int ofs_y, int put_x, int put_y)
	{
		gctrl_v2_scr_data_set(app, idx, chr, ofs_x, ofs_y, put_x, put_y, put_x * 60, put_y * 60);
	}

	bool char_atr_chk(GameLib app, int chr, int idx, int to)
	{
		throw new System.NotImplementedException();
	}

	int chk_ply_spc(GameLib app, int chr, int mode)
	{
		throw new System.NotImplementedException();
	}

	int chr_hit_chk(GameLib app, int chr, short x, short y, int mode)
	{
		throw new System.NotImplementedException();
	}

	int chr_hit_chk2(GameLib app, int chr, short x, short y)
	{
		throw new System.NotImplementedException();
	}

	int gctrl_ex_worp_hit_chk(GameLib app, int chr, short x, short y)
	{
		throw new System.NotImplementedException();
	}

	// The tile-art index of the loaded map (map_file_tbl_idx_get, kept by gctrl_map_png_set).
	int gctrl_map_png_idx_get(GameLib app)
	{
		return app.map_png_num;
	}

	int gctrl_worp_idx_search(GameLib app, int chr, short x, short y)
	{
		throw new System.NotImplementedException();
	}

	int map_fal_chk(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	int map_ptn_no_get(GameLib app, int x, int y, int layer)
	{
		throw new System.NotImplementedException();
	}

	void mini_map_draw(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int mov_flo_dis_chk(GameLib app, int chr, int x, int y)
	{
		throw new System.NotImplementedException();
	}

	bool move_play_chk(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	int party_dmg(GameLib app, int chr, int kind)
	{
		throw new System.NotImplementedException();
	}

	void ply_main_chg(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	bool ply_status_chk(GameLib app, int mode)
	{
		throw new System.NotImplementedException();
	}

	int sea_monster_group_get(GameLib app, int cx, int cy)
	{
		throw new System.NotImplementedException();
	}

	// The on-screen select button the field shows: 0 none (off the field or in a menu), 2 when
	// someone or something is in front of the leader to talk to or check, else 1.
	int select_btn_typ_get(GameLib app)
	{
		if (app.gamPha != 13 || app.mnuFlg != 0)
		{
			return 0;
		}
		return talk_chk(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_move_muki[app.plyIdx], 1) != -1 ? 2 : 1;
	}

	short sub_deg_get(GameLib app, int x1, int y1, int x2, int y2)
	{
		throw new System.NotImplementedException();
	}

	int sub_dis_get(GameLib app, int x1, int y1, int x2, int y2)
	{
		throw new System.NotImplementedException();
	}

	int talk_dir_chk(GameLib app, int chr, int target)
	{
		throw new System.NotImplementedException();
	}

	int v2_chr_view_chk(GameLib app, int chr)
	{
		return gctrl_v2_chr_view_chk(app, chr);
	}

	void v2_scr_cnt_set(GameLib app, int split)
	{
		throw new System.NotImplementedException();
	}

	void v2_scr_pop(GameLib app, int idx)
	{
		gctrl_v2_scr_pop(app, idx);
	}

	void v2_scr_push(GameLib app, int idx)
	{
		gctrl_v2_scr_push(app, idx);
	}

	void world_map_ctrl(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void world_map_show_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int blk_hit_chk(GameLib app, int hit, sbyte pt, int x, int y, int w, int h, int x2, int y2)
	{
		throw new System.NotImplementedException();
	}

	// For a member who may have left the party: -1 while chr is still in the party order, else the
	// place (0, the first member) that takes its part.
	int btl_narabi_idx_get2(GameLib app, int chr)
	{
		return btl_narabi_idx_get(app, chr) == -1 ? 0 : -1;
	}

	void chk_ply_spc_ctrl(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int chr_box_hit_chk(GameLib app, int chr, short x, short y)
	{
		throw new System.NotImplementedException();
	}

	int chr_dis_get(GameLib app, int chr1, int chr2, int mode)
	{
		throw new System.NotImplementedException();
	}

	int chr_mov_spd_get(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int chr_touch_chk(GameLib app, int chr, int x, int y)
	{
		throw new System.NotImplementedException();
	}

	// Each follower walks towards its trail point at the leader's step (60 / cel_move_cnt).
	void fairy_ctrl(GameLib app)
	{
		int step = 60 / cel_move_cnt;
		for (int f = 0; f < 3; f++)
		{
			if (app.fairy_narabi[f] >= 0)
			{
				app.fairy_x[f] += (short)System.Math.Clamp(app.fairy_obj_x[f] - app.fairy_x[f], -step, step);
				app.fairy_y[f] += (short)System.Math.Clamp(app.fairy_obj_y[f] - app.fairy_y[f], -step, step);
			}
		}
	}

	void fairy_draw(GameLib app, int fairy)
	{
		throw new System.NotImplementedException();
	}

	void gchr_hig_get(GameLib app, int chr, int x, int y)
	{
		throw new System.NotImplementedException();
	}

	void gchr_Reset(GameLib app, int lvl)
	{
		throw new System.NotImplementedException();
	}

	int gctrl_chr_idx_search_sub(GameLib app, int chr, int x, int y, int mode, int opt)
	{
		throw new System.NotImplementedException();
	}

	// The number of treasure chests of map place map, sub (map_item_max_tbl).
	int get_map_item_cnt(GameLib app, short map, short sub)
	{
		return map_item_max_tbl[gctrl_map_idx_get(app, map, sub)];
	}

	// The number of the first chest of map place map, sub among all the maps' chests: the chests
	// of the places before it; mode 1 counts its own chests too (the number after its last).
	int get_map_item_num2(GameLib app, short map, short sub, int mode)
	{
		int idx = gctrl_map_idx_get(app, map, sub) + (mode == 1 ? 1 : 0);
		int num = 0;
		for (int i = 0; i < idx; i++)
		{
			num += map_item_max_tbl[i];
		}
		return num;
	}

	int hedge_hit_chk(GameLib app, int hit, sbyte pt, int ch_x, int ch_y, int top_x, int top_y, int x2, int y2)
	{
		throw new System.NotImplementedException();
	}

	int ice_yuka_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	bool isEnableChangeFrontCharacter()
	{
		throw new System.NotImplementedException();
	}

	void jidou_yuka_mov_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int kotei_flo_chk(GameLib app, int x, int y)
	{
		throw new System.NotImplementedException();
	}

	int L_hit_chk(GameLib app, int hit, sbyte pt, int ch_x, int ch_y, int top_x, int top_y, int x2, int y2)
	{
		throw new System.NotImplementedException();
	}

	int map_floor_chk(GameLib app, int chr, int x, int y, int muki, int mode)
	{
		throw new System.NotImplementedException();
	}

	bool map_over_chk(GameLib app, int chr, int x, int y)
	{
		throw new System.NotImplementedException();
	}

	void mini_map_obj_pos_draw(GameLib app, int px, int py, int step)
	{
		throw new System.NotImplementedException();
	}

	void mini_map_point_set(GameLib app, short x, short y, int kind, int col, int mode)
	{
		throw new System.NotImplementedException();
	}

	int monster_lv_chk(GameLib app, int group)
	{
		throw new System.NotImplementedException();
	}

	void mov_flor_flg_chk(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	void mov_flor_hit_chk(GameLib app, int chr, short x, short y, int mode)
	{
		throw new System.NotImplementedException();
	}

	void mov_flor_think(GameLib app, int chr, short x, short y)
	{
		throw new System.NotImplementedException();
	}

	int mov_srp_chk(GameLib app, int chr, int speed, int muki_type)
	{
		throw new System.NotImplementedException();
	}

	// Moving floors: two slots, each the character riding (-1 none) and its x,y step.
	void mov_yuka_chk_init(GameLib app)
	{
		for (int i = 0; i < 2; i++)
		{
			app.mov_yuka_chk_chr[i] = -1;
			app.mov_yuka_x[i] = 0;
			app.mov_yuka_y[i] = 0;
		}
	}

	void mov_yuka_ctrl_chr_clr(GameLib app, int chr)
	{
		int i = mov_yuka_ctrl_idx_get(app, chr);
		if (i != -1)
		{
			app.mov_yuka_chk_chr[i] = -1;
			app.mov_yuka_x[i] = 0;
			app.mov_yuka_y[i] = 0;
		}
	}

	void mov_yuka_ctrl_chr_set(GameLib app, int chr)
	{
		int i = mov_yuka_ctrl_idx_get(app, -1);
		if (i != -1)
		{
			app.mov_yuka_chk_chr[i] = (short)chr;
		}
	}

	sbyte move_muki_get(GameLib app, int x1, int y1, int x2, int y2)
	{
		throw new System.NotImplementedException();
	}

	int ply_act_go(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	int ply_jump_chk(GameLib app, short x, short y, sbyte muki)
	{
		throw new System.NotImplementedException();
	}

	// The map character standing in for the leader in events: the first after it drawn with the
	// leader's image; -1 when there is none.
	int ply_npc_get(GameLib app)
	{
		for (int i = app.plyIdx + 1; i < app.eveChrCnt; i++)
		{
			if (app.gchr_flg[i] != 0 && app.gchr_image_num[i] == app.gchr_image_num[app.plyIdx])
			{
				return i;
			}
		}
		return -1;
	}

	// A new map: no stand-in has turned yet.
	void ply_npc_init(GameLib app)
	{
		app.ply_npc_muki = -1;
	}

	void ply_pos_correct(GameLib app, int chr, int speed)
	{
		throw new System.NotImplementedException();
	}

	void ply_status_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	bool psh_chk(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	int ptn_sub_deg_get(GameLib app, short x1, short y1, short x2, short y2, sbyte muki)
	{
		throw new System.NotImplementedException();
	}

	void route_search_loop(GameLib app, int target, int speed)
	{
		throw new System.NotImplementedException();
	}

	int scroll_area_chk(GameLib app, int x, int y)
	{
		throw new System.NotImplementedException();
	}

	void scroll_base_pos_get(GameLib app, short x, short y)
	{
		gctrl_scroll_base_pos_get(app, x, y);
	}

	void spc_key_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int speed_max_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void switch_on_chr_chk(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	int swt_on_off_chr_chk(GameLib app, int chr, int prev_chr)
	{
		throw new System.NotImplementedException();
	}

	void tbox_tmp_think(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	void v2_scr_stop_set(GameLib app, int idx, int min_x, int min_y, int max_x, int max_y)
	{
		gctrl_v2_scr_stop_set(app, idx, min_x, min_y, max_x, max_y);
	}

	// While the view is locked off the leader (scr_flg[13], VLOCK), it moves a step a frame
	// (60 / cel_move_cnt, as scripted moves) towards its target view_object_x, _y.
	void view_scrl_ctrl(GameLib app)
	{
		if (app.scr_flg[KEY_DIR_SC_DN] == 0)
		{
			return;
		}
		int step = 60 / cel_move_cnt;
		app.view_x += System.Math.Clamp(app.view_object_x - app.view_x, -step, step);
		app.view_y += System.Math.Clamp(app.view_object_y - app.view_y, -step, step);
	}

	void world_map_show(GameLib app)
	{
		throw new System.NotImplementedException();
	}
}
