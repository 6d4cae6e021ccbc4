using UnityEngine;

// Missing methods: map/field, characters and movement.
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

	// The monster group met on cell cx, cy (the map's monster layer map_emy_data), -1 none. Land
	// (mode 0) and sea (sea_monster_group_get) read the same layer.
	int monster_group_get(GameLib app, int cx, int cy, int mode)
	{
		return cx < 0 || cy < 0 || cx >= app.map_size_x || cy >= app.map_size_y ? -1 : app.map_emy_data[cx][cy];
	}

	// What stops character chr moving (facing muki) to x, y: the highest map_hit_get of the
	// cells its box (at least a cell) covers there, and at least atrWlk[1] (blocked) when another
	// character stands there, but for a floor (move type 5) and those one steps onto (types 2, 9,
	// 11 and KEY_DIR_SC_UP, as squ_hit_chk passes them).
	public int mov_hit_chk(GameLib app, int chr, int x, int y, sbyte muki, int mode)
	{
		int hit = 0;
		int w = System.Math.Max(60, app.gchr_atr_size_x[chr]);
		int h = System.Math.Max(60, app.gchr_atr_size_y[chr]);
		for (int cx = x / 60; cx <= (x + w - 1) / 60; cx++)
		{
			for (int cy = y / 60; cy <= (y + h - 1) / 60; cy++)
			{
				hit = System.Math.Max(hit, map_hit_get(app, chr, cx, cy, mode));
			}
		}
		int other = gctrl_chr_idx_search(app, chr, x, y, mode);
		if (other != -1 && app.gchr_move_type[other] != 5 && app.gchr_char_type[other] != 2 && app.gchr_char_type[other] != 9 && app.gchr_char_type[other] != 11 && app.gchr_char_type[other] != KEY_DIR_SC_UP)
		{
			hit = System.Math.Max(hit, app.atrWlk[1]);
		}
		return hit;
	}

	// Member chr's place in the party order (scr_hensu[430..435]), -1 when it is not in it.
	int btl_narabi_idx_get(GameLib app, int chr)
	{
		int i = System.Array.IndexOf(app.scr_hensu, (short)chr, 430, 6);
		return (i < 0) ? -1 : i - 430;
	}

	// The followers are the party members after the leader, in party order (-1 none).
	void fairy_narabi_reset(GameLib app)
	{
		for (int f = 0; f < 3; f++)
		{
			app.fairy_narabi[f] = app.scr_hensu[431 + f];
		}
	}

	// Character chr appears at x, y (pixels, as the looping map's wrap gives them) facing muki,
	// at rest.
	void gctrl_chara_worp(GameLib app, int chr, short x, short y, int muki)
	{
		app.gchr_x[chr] = app.gchr_object_x[chr] = app.gchr_old_x[chr] = x;
		app.gchr_y[chr] = app.gchr_object_y[chr] = app.gchr_old_y[chr] = y;
		app.gchr_muki[chr] = app.gchr_move_muki[chr] = (sbyte)muki;
		if (chr < 2)
		{
			gctrl_play_make(app, chr);
		}
	}

	// The map character, other than chr, whose box (gchr_atr_size) holds the point x, y; -1 none.
	// Every mode of the callers (0 moving into, 1 landing on, 4 standing on) searches alike.
	int gctrl_chr_idx_search(GameLib app, int chr, int x, int y, int mode)
	{
		return gctrl_chr_idx_search_sub(app, chr, x, y, mode, 0);
	}

	// On ice: a diagonal dir (4-7) becomes the straight way of it the leader is already sliding,
	// else its up or down part; with no dir, a leader that stopped on ice after a step slides on
	// a cell the way it went. Gives the way taken.
	int ice_yuka_mov_chk(GameLib app, int dir = 0)
	{
		int muki = app.gchr_move_muki[app.plyIdx];
		if (dir >= 4)
		{
			int[][] parts = { new int[] { 0, 1 }, new int[] { 2, 1 }, new int[] { 2, 3 }, new int[] { 0, 3 } };
			int[] part = parts[dir - 4];
			return muki == part[1] ? part[1] : part[0];
		}
		if (ice_yuka_chk(app) != 0 && app.gchr_stp_cnt[app.plyIdx] == 0 && muki >= 0 && muki < 4
			&& app.gchr_x[app.plyIdx] == app.gchr_object_x[app.plyIdx] && app.gchr_y[app.plyIdx] == app.gchr_object_y[app.plyIdx]
			&& (app.gchr_x[app.plyIdx] != app.ply_old_x || app.gchr_y[app.plyIdx] != app.ply_old_y))
		{
			gctrl_gchr_move(app, app.plyIdx, (sbyte)muki, 60, 0, 60 / cel_move_cnt, 1);
		}
		return muki;
	}

	// 1 while a special key is held.
	int spc_key_info(GameLib app)
	{
		return app.spc_key_on;
	}

	void char_view_change(GameLib app, int map_no)
	{
		gctrl_char_view_change(app, map_no);
	}

	// The way (muki) from the leader to its next tap-to-move point, -1 with none.
	int chk_ply_move_dir(GameLib app)
	{
		if (app.ply_next_pos_x == -1 || app.ply_next_pos_y == -1)
		{
			return -1;
		}
		return move_muki_get(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.ply_next_pos_x, app.ply_next_pos_y);
	}

	// The heights under character chr where it is heading (gchr_hig_get at its target).
	void chr_height_set(GameLib app, int chr)
	{
		gchr_hig_get(app, chr, app.gchr_object_x[chr], app.gchr_object_y[chr]);
	}

	// Arms the encounter gauges: a battle is rolled after 8 to 31 steps at the normal rate (8 a
	// step, scr_hensu[1268]), and the gauge re-arms 4 steps later (1253).
	void encounter_init(GameLib app)
	{
		app.scr_hensu[1268] = (short)(8 * (8 + srnd(app) % 24));
		app.scr_hensu[1253] = (short)(app.scr_hensu[1268] + 8 * 4);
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

	// The special key: a direction (dir, key bits) held for the leader for count steps, as where
	// the floor makes it slip. Kind 1 sets it; any other kind (2 every fifth step, 4 when the
	// leader is stopped) lets it go.
	long spc_key_dir;
	int spc_key_cnt;

	void spc_key_set(GameLib app, long dir, int count, int kind)
	{
		bool on = kind == 1 && dir != 0L && count > 0;
		spc_key_dir = on ? dir : 0L;
		spc_key_cnt = on ? count : 0;
		app.spc_key_on = on ? 1 : 0;
	}

	// True while the party wears spiked footwear (equipment effect 75): slippery floors hold.
	bool spike_chk(GameLib app)
	{
		return soubi_kouka_chk(app, -1, 75) != 0;
	}

	// After a finished step: the leader, settled on a whole cell, has the floor under it checked
	// for damage (dmg_yuka_chk, worked at the end of gctrl_player_main).
	void boots_ctrl(GameLib app)
	{
		if (app.sys_save[KEY_DIR_16] == 0 && app.gchr_x[app.plyIdx] % 60 == 0 && app.gchr_y[app.plyIdx] % 60 == 0)
		{
			app.dmg_yuka_chk = 1;
		}
	}

	// 1 while character chr is being carried by a moving floor this frame (its slot has a step).
	int mov_yuka_chk(GameLib app, int chr)
	{
		int i = mov_yuka_ctrl_idx_get(app, chr);
		return i != -1 && (app.mov_yuka_x[i] != 0 || app.mov_yuka_y[i] != 0) ? 1 : 0;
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

	// The vehicle (a type 11 character) the leader faces, for the boarding button: its index in
	// ship_chr_idx, -1 when chr is none.
	void ship_btn_ctrl(GameLib app, int chr)
	{
		app.ship_chr_idx = chr >= 0 && app.gchr_char_type[chr] == 11 ? chr : -1;
	}

	// On a slippery floor the leader keeps going the way it moves: that direction key is held
	// for a step.
	void srip_spc_key_set(GameLib app)
	{
		long[] keys = { 64L, 1L, 128L, 8L };
		spc_key_set(app, keys[app.gchr_move_muki[app.plyIdx] & 3], 1, 1);
	}

	// put_x/put_y are in tiles; the dot sizes are tiles * 60, as in mini_map_write.
	void v2_scr_data_set(GameLib app, int idx, int chr, int ofs_x, int ofs_y, int put_x, int put_y)
	{
		gctrl_v2_scr_data_set(app, idx, chr, ofs_x, ofs_y, put_x, put_y, put_x * 60, put_y * 60);
	}

	// True when character to, met by chr going way idx, takes no notice of it (attribute type 1).
	bool char_atr_chk(GameLib app, int chr, int idx, int to)
	{
		return app.gchr_atr_type[to] == 1;
	}

	// 1 when character chr stands on a cell of attribute mode (the numbers gctrl_map_png_set gave
	// that attribute run up to atrWlk[mode], atrWlkCnt[mode] of them), else 0.
	int chk_ply_spc(GameLib app, int chr, int mode)
	{
		int atr = map_data_get(app, app.gchr_x[chr] / 60, app.gchr_y[chr] / 60);
		return app.atrWlkCnt[mode] > 0 && atr > app.atrWlk[mode] - app.atrWlkCnt[mode] && atr <= app.atrWlk[mode] ? 1 : 0;
	}

	// The map character, other than chr, on the point x, y (gctrl_chr_idx_search); -1 none.
	int chr_hit_chk(GameLib app, int chr, short x, short y, int mode)
	{
		return gctrl_chr_idx_search(app, chr, x, y, mode);
	}

	// The character other than chr at x, y, the warp character aside; -1 none.
	int chr_hit_chk2(GameLib app, int chr, short x, short y)
	{
		return gctrl_chr_idx_search_sub(app, chr, x, y, 0, 1);
	}

	// 0 when character chr at x, y lies on one of the map's warps (worp_hit_chk), else 1.
	int gctrl_ex_worp_hit_chk(GameLib app, int chr, short x, short y)
	{
		return app.worp_chr_cnt > 0 && worp_hit_chk(app, chr, x, y, 0) >= 0 ? 0 : 1;
	}

	// The tile-art index of the loaded map (map_file_tbl_idx_get, kept by gctrl_map_png_set).
	int gctrl_map_png_idx_get(GameLib app)
	{
		return app.map_png_num;
	}

	// The warp (worp_x, _y and its box) at the point x, y that character chr could take; -1 none.
	int gctrl_worp_idx_search(GameLib app, int chr, short x, short y)
	{
		for (int i = 0; i < app.worp_chr_cnt; i++)
		{
			if (app.worp_flg[i] != 0 && x >= app.worp_x[i] && x < app.worp_x[i] + System.Math.Max(60, (int)app.worp_atr_size_x[i])
				&& y >= app.worp_y[i] && y < app.worp_y[i] + System.Math.Max(60, (int)app.worp_atr_size_y[i]))
			{
				return i;
			}
		}
		return -1;
	}

	// 1 when character chr, settled on its cell, stands over a hole (attribute 22, the one a map
	// without holes still numbers); the leader then starts to fall (ply_fal_flg 1).
	int map_fal_chk(GameLib app, int chr)
	{
		if (app.gchr_x[chr] != app.gchr_object_x[chr] || app.gchr_y[chr] != app.gchr_object_y[chr] || chk_ply_spc(app, chr, KEY_DIR_8) == 0)
		{
			return 0;
		}
		if (chr == app.plyIdx)
		{
			app.ply_fal_flg = 1;
		}
		return 1;
	}

	// The tile pattern at pixel x, y of layer 0 (the ground), 1 or 2 (the extra layers); -1 off
	// the map or none.
	int map_ptn_no_get(GameLib app, int x, int y, int layer)
	{
		int cx = x / 60, cy = y / 60;
		if (x < 0 || y < 0 || cx >= app.map_size_x || cy >= app.map_size_y)
		{
			return -1;
		}
		return layer == 0 ? app.map_data_put[cx][cy] & 0xffff : (layer == 1 ? app.map_ex_data : app.map_ex2_data)[cx][cy];
	}

	// The mini map in the top right corner, 9 x 7 cells at a quarter size, while the option
	// sys_save[65] has it on (1). It is held back mini_map_wait frames after the leader steps.
	void mini_map_draw(GameLib app)
	{
		if (app.mini_map_wait > 0)
		{
			app.mini_map_wait--;
			return;
		}
		if (app.sys_save[65] == 1 && app.map_size_x != 0)
		{
			app.mini_map_zoom = 4;
			mini_map_write(app, 960 - 9 * 60 / 4 - 8, 8, 9, 7);
		}
	}

	// The speed of the moving floor (a character of move type 5) under chr, offset x, y; 0 none.
	int mov_flo_dis_chk(GameLib app, int chr, int x, int y)
	{
		int i = gctrl_chr_idx_search_sub(app, chr, app.gchr_x[chr] + x, app.gchr_y[chr] + y, 4, 1);
		return i >= 0 && app.gchr_move_type[i] == 5 ? app.gchr_spd[i] : 0;
	}

	// True while the keys do not move the player character chr: it walks a scripted move, or a
	// message waits for its key or its answer (waits 1 and 2).
	bool move_play_chk(GameLib app, int chr)
	{
		return move_char_chk(app, chr) || app.scr_msg_wait == 1 || app.scr_msg_wait == 2;
	}

	// A damaging floor: each party member (chr, or all with -1) loses kind HP, keeping 1; 1 when
	// anyone was hurt.
	int party_dmg(GameLib app, int chr, int kind)
	{
		int hit = 0;
		for (int i = 0; i < 6; i++)
		{
			int c = app.scr_hensu[430 + i];
			int hp = c < 0 || (chr != -1 && chr != c) ? 0 : chr_para_get(app, c, 6);
			if (hp > 1)
			{
				sint_set2(app, app.scr_hensu, 555 + c, 1276 + c, System.Math.Max(1, hp - kind));
				hit = 1;
			}
		}
		return hit;
	}

	// The party split: the leader's control passes to the other of characters 0 and 1.
	void ply_main_chg(GameLib app)
	{
		app.plyIdx = (sbyte)(app.plyIdx ^ 1);
		app.scr_hensu[4085] = app.plyIdx;
		app.ply_sub_num = app.plyIdx ^ 1;
	}

	// The leader's action state (scr_hensu[4084]): mode 0, the partner rides on it (bit 4); other
	// modes, it does nothing but walk, so floors carry it.
	bool ply_status_chk(GameLib app, int mode)
	{
		return mode == 0 ? (app.scr_hensu[4084] & 4) != 0 : (app.scr_hensu[4084] & ~KEY_DIR_18) == 0;
	}

	int sea_monster_group_get(GameLib app, int cx, int cy)
	{
		return monster_group_get(app, cx, cy, 1);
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

	// The angle from x1, y1 to x2, y2 in degrees, 0 to the right and 90 up (screen y grows down).
	short sub_deg_get(GameLib app, int x1, int y1, int x2, int y2)
	{
		int deg = (int)System.Math.Round(System.Math.Atan2(y1 - y2, x2 - x1) * 180 / System.Math.PI);
		return (short)((deg + 360) % 360);
	}

	// The distance from x1, y1 to x2, y2.
	int sub_dis_get(GameLib app, int x1, int y1, int x2, int y2)
	{
		return get_sqrt((long)(x2 - x1) * (x2 - x1) + (long)(y2 - y1) * (y2 - y1));
	}

	// The way character chr turns to talk with target.
	int talk_dir_chk(GameLib app, int chr, int target)
	{
		return target < 0 ? -1 : move_muki_get(app, app.gchr_x[chr], app.gchr_y[chr], app.gchr_x[target], app.gchr_y[target]);
	}

	int v2_chr_view_chk(GameLib app, int chr)
	{
		return gctrl_v2_chr_view_chk(app, chr);
	}

	// One view (split 0) or two side by side (1): scr_hensu[451]. Each view scrolls within the
	// scroll-stop area around the leader (gctrl_map_stop_set), and the next draw places it anew.
	void v2_scr_cnt_set(GameLib app, int split)
	{
		app.scr_hensu[451] = (short)split;
		gctrl_map_stop_set(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
		for (int i = 0; i <= split; i++)
		{
			gctrl_v2_scr_stop_set(app, i, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
		}
		app.next_sroll_init = 2;
	}

	void v2_scr_pop(GameLib app, int idx)
	{
		gctrl_v2_scr_pop(app, idx);
	}

	void v2_scr_push(GameLib app, int idx)
	{
		gctrl_v2_scr_push(app, idx);
	}

	// The world map viewer (phase 41, and the monster book's jump to a habitat): the arrows scroll
	// the picture, the select key opens or closes the name of the place the party is in (genFlg),
	// and from the book the back key returns to it.
	void world_map_ctrl(GameLib app)
	{
		if ((app.joyTrg & _KEY_DIR_SELECT) != 0L)
		{
			snd_req_sub(app, 24, 1);
			app.genFlg ^= 1;
		}
		else if (app.zukan_jump_flg != 0 && (app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0L)
		{
			snd_req_sub(app, KEY_DIR_10, 1);
			app.zukan_jump_flg = 0;
			image_delete(app, 1);
		}
		else if (app.genFlg == 0)
		{
			wmap_x = System.Math.Clamp(wmap_x + ((app.joy & 8L) != 0L ? 8 : 0) - ((app.joy & 1L) != 0L ? 8 : 0), 0, System.Math.Max(0, Iget_image_width(1) - 960));
			wmap_y = System.Math.Clamp(wmap_y + ((app.joy & 64L) != 0L ? 8 : 0) - ((app.joy & 128L) != 0L ? 8 : 0), 0, System.Math.Max(0, Iget_image_height(1) - 640));
		}
	}

	// Loads the world picture ("wmap") into image slot 1, which phase 41 frees on the way out.
	void world_map_show_init(GameLib app)
	{
		image_ptn_set_name_png(app, "wmap", 1, null, -1, 0, 0);
		app.genFlg = 0;
		wmap_x = wmap_y = 0;
	}

	int wmap_x, wmap_y;	// the world map viewer's scroll

	// Block tiles (attributes 16-19): a solid quarter of cell x2, y2 (16 top left, 17 top right, 18
	// bottom left, 19 bottom right; map_toti_hanten turns each into the L tile it leaves open). 0
	// when the box at x, y (size w+1, h+1) touches it, -1 when it passes.
	int blk_hit_chk(GameLib app, int hit, sbyte pt, int x, int y, int w, int h, int x2, int y2)
	{
		int q = hit <= app.atrWlk[KEY_DIR_2] ? 0 : hit <= app.atrWlk[KEY_DIR_3] ? 1 : hit <= app.atrWlk[KEY_DIR_4] ? 2 : 3;
		int qx = x2 * 60 + (q & 1) * 30, qy = y2 * 60 + (q >> 1) * 30;
		return x <= qx + 29 && x + w >= qx && y <= qy + 29 && y + h >= qy ? 0 : -1;
	}

	// For a member who may have left the party: -1 while chr is still in the party order, else the
	// place (0, the first member) that takes its part.
	int btl_narabi_idx_get2(GameLib app, int chr)
	{
		return btl_narabi_idx_get(app, chr) == -1 ? 0 : -1;
	}

	// While the leader stands idle: whether it is in a town, on the floors of attributes 0 and 4
	// (town_in_flg, which the next step's controls read).
	void chk_ply_spc_ctrl(GameLib app)
	{
		app.town_in_flg = chk_ply_spc(app, app.plyIdx, 0) | chk_ply_spc(app, app.plyIdx, 4);
	}

	// The map's treasure chest (the characters from tboxIdx, get_map_item_cnt of them) whose box
	// holds x, y; -1 none.
	int chr_box_hit_chk(GameLib app, int chr, short x, short y)
	{
		if (app.tboxIdx < 0)
		{
			return -1;
		}
		int last = System.Math.Min(app.tboxIdx + get_map_item_cnt(app, app.scr_hensu[460], app.scr_hensu[461]), app.eveChrCnt);
		for (int i = app.tboxIdx; i < last; i++)
		{
			if (i != chr && gchr_chk_life(app, i) && x >= app.gchr_x[i] && x < app.gchr_x[i] + System.Math.Max(60, app.gchr_atr_size_x[i])
				&& y >= app.gchr_y[i] && y < app.gchr_y[i] + System.Math.Max(60, app.gchr_atr_size_y[i]))
			{
				return i;
			}
		}
		return -1;
	}

	// The distance between characters chr1 and chr2.
	int chr_dis_get(GameLib app, int chr1, int chr2, int mode)
	{
		return sub_dis_get(app, app.gchr_x[chr1], app.gchr_y[chr1], app.gchr_x[chr2], app.gchr_y[chr2]);
	}

	// The leader's walking speed: a cell in cel_move_cnt frames, twice that on a vehicle
	// (scr_flg[23]).
	int chr_mov_spd_get(GameLib app)
	{
		return 60 / cel_move_cnt * (app.scr_flg[KEY_DIR_23] != 0 ? 2 : 1);
	}

	// The character within a cell of chr at x, y; -1 none.
	int chr_touch_chk(GameLib app, int chr, int x, int y)
	{
		return chr_idx_search(app, chr, (short)x, (short)y, 2);
	}

	// Each follower walks towards its trail point at the leader's step (60 / cel_move_cnt). While
	// the party is split (scr_hensu[4084] bit 2) they stay, the first standing for the partner
	// (ply_sub_num) whom the leader rejoins.
	void fairy_ctrl(GameLib app)
	{
		int step = 60 / cel_move_cnt;
		for (int f = 0; f < 3 && (app.scr_hensu[4084] & 2) == 0; f++)
		{
			if (app.fairy_narabi[f] >= 0)
			{
				app.fairy_x[f] += (short)System.Math.Clamp(app.fairy_obj_x[f] - app.fairy_x[f], -step, step);
				app.fairy_y[f] += (short)System.Math.Clamp(app.fairy_obj_y[f] - app.fairy_y[f], -step, step);
			}
		}
		app.gchr_x[app.ply_sub_num] = app.gchr_object_x[app.ply_sub_num] = app.fairy_x[0];
		app.gchr_y[app.ply_sub_num] = app.gchr_object_y[app.ply_sub_num] = app.fairy_y[0];
	}

	// Follower fairy (party member fairy_narabi[fairy]) drawn where the map draws its characters,
	// with the pattern of its facing from the leader's image (image_ptn[1]).
	void fairy_draw(GameLib app, int fairy)
	{
		if (app.fairy_narabi[fairy] < 0)
		{
			return;
		}
		int x = app.fairy_x[fairy] - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx;
		int y = app.fairy_y[fairy] - app.scr_y + app.map_write_ofy - screen_ofy;
		gchr_draw_chr(app, chr_ptn_idx_tbl[0][1], x, y, app.image_ptn[1] + app.fairy_disp_muki[fairy], 100, 100, 0, 0);
	}

	// The map heights (low four bits of map_dat_height) under the four corners of character
	// chr's box at x, y, by corner as land_hit_chk probes them: 0 top left, 1 top right, 2 bottom
	// left, 3 bottom right.
	void gchr_hig_get(GameLib app, int chr, int x, int y)
	{
		int w = System.Math.Max(60, app.gchr_atr_size_x[chr]) - 1;
		int h = System.Math.Max(60, app.gchr_atr_size_y[chr]) - 1;
		app.gchr_height[chr] ??= new sbyte[4];
		int[][] corner = { new int[] { 0, 0, 0 }, new int[] { 1, w, 0 }, new int[] { 2, 0, h }, new int[] { 3, w, h } };
		foreach (int[] c in corner)
		{
			int cx = (x + c[1]) / 60;
			int cy = (y + c[2]) / 60;
			bool on = x + c[1] >= 0 && y + c[2] >= 0 && cx < app.map_size_x && cy < app.map_size_y;
			app.gchr_height[chr][c[0]] = (sbyte)(on ? app.map_dat_height[cx][cy] & KEY_DIR_1 : KEY_DIR_1);
		}
	}

	// Map character lvl back where and as it was made: position, target, facing and speed.
	void gchr_Reset(GameLib app, int lvl)
	{
		app.gchr_x[lvl] = app.gchr_old_x[lvl] = app.gchr_object_x[lvl] = app.gchr_make_x[lvl];
		app.gchr_y[lvl] = app.gchr_old_y[lvl] = app.gchr_object_y[lvl] = app.gchr_make_y[lvl];
		app.gchr_z[lvl] = app.gchr_object_z[lvl] = app.gchr_make_z[lvl];
		app.gchr_muki[lvl] = app.gchr_move_muki[lvl] = app.gchr_make_muki[lvl];
		app.gchr_spd[lvl] = app.gchr_bas_spd[lvl];
		app.gchr_think_cnt[lvl] = 0;
	}

	// gctrl_chr_idx_search; opt 1 passes over the warp character worp_chr_idx.
	int gctrl_chr_idx_search_sub(GameLib app, int chr, int x, int y, int mode, int opt)
	{
		for (int i = 0; i < app.eveChrCnt; i++)
		{
			if (i != chr && gchr_chk_life(app, i) && !(opt == 1 && i == app.worp_chr_idx)
				&& x >= app.gchr_x[i] && x < app.gchr_x[i] + app.gchr_atr_size_x[i]
				&& y >= app.gchr_y[i] && y < app.gchr_y[i] + app.gchr_atr_size_y[i])
			{
				return i;
			}
		}
		return -1;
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

	// Hedge tiles (attributes 8-11): a solid half of cell x2, y2 (8 left, 9 right, 10 top, 11
	// bottom; map_toti_hanten swaps each with the other half). 0 when the probe point top_x, top_y
	// lies on it, -1 when it lies on the open half.
	int hedge_hit_chk(GameLib app, int hit, sbyte pt, int ch_x, int ch_y, int top_x, int top_y, int x2, int y2)
	{
		int lx = top_x - x2 * 60, ly = top_y - y2 * 60;
		bool on = hit <= app.atrWlk[8] ? lx < 30 : hit <= app.atrWlk[9] ? lx >= 30 : hit <= app.atrWlk[10] ? ly < 30 : ly >= 30;
		return on ? 0 : -1;
	}

	// 1 when the leader stands on ice (attribute 7), where it slides and takes no diagonal.
	int ice_yuka_chk(GameLib app)
	{
		return chk_ply_spc(app, app.plyIdx, 7);
	}

	// The change-leader button works with more than one in the party and off vehicles.
	bool isEnableChangeFrontCharacter()
	{
		return player_num_get(gameLibWork) > 1 && gameLibWork.scr_flg[KEY_DIR_23] == 0;
	}

	// Moving floors (attributes 12-15, carrying towards facing 0-3): each character registered
	// for them (MYCS) that stands settled on one is carried a cell that way, its step kept in
	// mov_yuka_x, _y; off them the step is 0.
	void jidou_yuka_mov_chk(GameLib app)
	{
		int step = 60 / cel_move_cnt;
		for (int i = 0; i < 2; i++)
		{
			int chr = app.mov_yuka_chk_chr[i];
			if (chr < 0 || app.gchr_x[chr] != app.gchr_object_x[chr] || app.gchr_y[chr] != app.gchr_object_y[chr])
			{
				continue;
			}
			app.mov_yuka_x[i] = app.mov_yuka_y[i] = 0;
			for (int muki = 0; muki < 4; muki++)
			{
				if (chk_ply_spc(app, chr, KEY_DIR_SC_UP + muki) != 0)
				{
					app.mov_yuka_x[i] = (short)(muki_pos_get(app, 0, 0, muki, step));
					app.mov_yuka_y[i] = (short)(muki_pos_get(app, 1, 0, muki, step));
					gctrl_gchr_move(app, chr, (sbyte)muki, 60, 0, step, 1);
				}
			}
		}
	}

	// 1 when a floor character (move type 5) stands still on cell x, y: the leader may walk on
	// it whatever the map there.
	int kotei_flo_chk(GameLib app, int x, int y)
	{
		for (int i = 0; i < app.eveChrCnt; i++)
		{
			if (gchr_chk_life(app, i) && app.gchr_move_type[i] == 5 && app.gchr_x[i] == app.gchr_object_x[i] && app.gchr_y[i] == app.gchr_object_y[i]
				&& app.gchr_x[i] / 60 == x && app.gchr_y[i] / 60 == y)
			{
				return 1;
			}
		}
		return 0;
	}

	// L tiles (attributes 12-15): cell x2, y2 solid but for one quarter, the one the block tile
	// map_toti_hanten pairs it with fills (12 bottom right open, 13 bottom left, 14 top right, 15
	// top left). 0 when the probe point top_x, top_y lies on the solid part, -1 on the open quarter.
	int L_hit_chk(GameLib app, int hit, sbyte pt, int ch_x, int ch_y, int top_x, int top_y, int x2, int y2)
	{
		int open = hit <= app.atrWlk[KEY_DIR_SC_UP] ? 3 : hit <= app.atrWlk[KEY_DIR_SC_DN] ? 2 : hit <= app.atrWlk[14] ? 1 : 0;
		return ((top_y - y2 * 60) >= 30 ? 2 : 0) + ((top_x - x2 * 60) >= 30 ? 1 : 0) != open ? 0 : -1;
	}

	// 1 when chr at x, y stands on a moving floor (a character of move type 5 with a speed), whose
	// touch carries it and starts no event.
	int map_floor_chk(GameLib app, int chr, int x, int y, int muki, int mode)
	{
		int i = gctrl_chr_idx_search_sub(app, chr, x, y, mode, 1);
		return i >= 0 && app.gchr_move_type[i] == 5 && app.gchr_spd[i] > 0 ? 1 : 0;
	}

	// True when cell x, y lies past the map's right or bottom edge.
	bool map_over_chk(GameLib app, int chr, int x, int y)
	{
		return x >= app.map_size_x || y >= app.map_size_y;
	}

	// The target mark on the mini map: a cell-sized square at px, py that blinks with sysTim.
	void mini_map_obj_pos_draw(GameLib app, int px, int py, int step)
	{
		if ((app.sysTim >> 3 & 1) == 1)
		{
			__setColor(app, 0xffff00);
			_fillRect(px, py, step, step);
		}
	}

	// Marks the mini map's target (map scr_hensu[3868], cell 3869/3870) at x, y; mode -1 instead
	// clears the mark when it lies on the box of size kind x col at x, y (a chest just opened).
	void mini_map_point_set(GameLib app, short x, short y, int kind, int col, int mode)
	{
		if (mode != -1)
		{
			app.scr_hensu[3868] = (short)app.mapNum;
			app.scr_hensu[3869] = (short)(x / 60);
			app.scr_hensu[3870] = (short)(y / 60);
		}
		else if (app.scr_hensu[3868] == app.mapNum && app.scr_hensu[3869] * 60 >= x && app.scr_hensu[3869] * 60 < x + System.Math.Max(kind, 60)
			&& app.scr_hensu[3870] * 60 >= y && app.scr_hensu[3870] * 60 < y + System.Math.Max(col, 60))
		{
			app.scr_hensu[3868] = -1;
		}
	}

	// While the repel item works: 1 when monster group group (its level in monster_group_lv_tbl)
	// is not below the leader's level, so it still attacks; 0 when it keeps away. Per encounter
	// area (map_emy_data), the level as scr_hensu[899 + chr] keeps it (one less): map 2's areas 0
	// and 1, whose monsters are level 1.
	short[] monster_group_lv_tbl = { 0, 0 };

	int monster_lv_chk(GameLib app, int group)
	{
		return group >= 0 && group < monster_group_lv_tbl.Length && monster_group_lv_tbl[group] >= app.scr_hensu[899 + app.scr_hensu[430]] ? 1 : 0;
	}

	// A moving floor (move type 5) at rest (speed 0) sets off along its way when a character has
	// come to stand on it; one still aboard from its last ride (think count 1) must step off first.
	void mov_flor_flg_chk(GameLib app, int chr)
	{
		int rider = gctrl_chr_idx_search(app, chr, app.gchr_x[chr], app.gchr_y[chr], 4);
		if (rider == -1 || app.gchr_x[rider] != app.gchr_x[chr] || app.gchr_y[rider] != app.gchr_y[chr] || app.gchr_x[rider] != app.gchr_object_x[rider] || app.gchr_y[rider] != app.gchr_object_y[rider])
		{
			app.gchr_think_cnt[chr] = 0;
		}
		else if (app.gchr_think_cnt[chr] == 0)
		{
			app.gchr_spd[chr] = (short)(60 / cel_move_cnt);
		}
	}

	// Floor chr at x, y, before its step: on a whole cell whose next cell in its way is ground
	// (below atrWlk[1]: nobody needs carrying there) or off the map, its way ends: it stops
	// (speed 0, so the step is none) and turns back, its rider aboard (think count 1). Else the
	// character standing on it rides: it moves the floor's step with it.
	void mov_flor_hit_chk(GameLib app, int chr, short x, short y, int mode)
	{
		int muki = app.gchr_move_muki[chr];
		int nx = muki_pos_get(app, 0, x / 60, muki, 1), ny = muki_pos_get(app, 1, y / 60, muki, 1);
		if (x % 60 == 0 && y % 60 == 0 && (nx < 0 || ny < 0 || nx >= app.map_size_x || ny >= app.map_size_y || map_hit_get(app, chr, nx, ny) < app.atrWlk[1]))
		{
			app.gchr_spd[chr] = 0;
			app.gchr_move_muki[chr] = (sbyte)((muki + 2) & 3);
			app.gchr_think_cnt[chr] = 1;
			return;
		}
		int rider = gctrl_chr_idx_search(app, chr, x, y, mode);
		if (rider != -1 && app.gchr_x[rider] == x && app.gchr_y[rider] == y)
		{
			app.gchr_x[rider] = app.gchr_object_x[rider] = muki_pos_get(app, 0, x, muki, app.gchr_spd[chr]);
			app.gchr_y[rider] = app.gchr_object_y[rider] = muki_pos_get(app, 1, y, muki, app.gchr_spd[chr]);
			if (rider < 2)
			{
				app.ply_fmov_x[rider] = app.gchr_x[rider] * 65536;
				app.ply_fmov_y[rider] = app.gchr_y[rider] * 65536;
			}
		}
	}

	// After floor chr set off for x, y: one that stopped (speed 0) keeps its cell.
	void mov_flor_think(GameLib app, int chr, short x, short y)
	{
		if (app.gchr_spd[chr] == 0)
		{
			app.gchr_object_x[chr] = app.gchr_x[chr];
			app.gchr_object_y[chr] = app.gchr_y[chr];
		}
	}

	// The step of chr going on its way at speed, cut so it stops on the next cell's edge.
	int mov_srp_chk(GameLib app, int chr, int speed, int muki_type)
	{
		int muki = app.gchr_move_muki[chr] & 3;
		int pos = (muki & 1) == 0 ? app.gchr_x[chr] : app.gchr_y[chr];
		int rest = muki == 0 || muki == 3 ? 60 - pos % 60 : (pos % 60 == 0 ? 60 : pos % 60);
		return System.Math.Min(speed, rest);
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

	// The way (muki: 0 right, 1 up, 2 left, 3 down) from x1, y1 to x2, y2, along the longer axis.
	sbyte move_muki_get(GameLib app, int x1, int y1, int x2, int y2)
	{
		int dx = x2 - x1;
		int dy = y2 - y1;
		return (sbyte)(System.Math.Abs(dx) >= System.Math.Abs(dy) ? (dx >= 0 ? 0 : 2) : (dy > 0 ? 3 : 1));
	}

	// The action ply_act_init gave character chr, a frame at a time: 1 while it runs, 0
	// once it has ended. Across (7) it moves gchr_spd_x a frame for ply_act_ach_max frames; up or
	// down (6) it goes at gchr_spd_y to the top of its arc (ply_act_mov_sub), then on a step a
	// frame. It lands on its ply_act_mov_pos (another action at once), where it walks on.
	int ply_act_go(GameLib app, int chr)
	{
		int cp = chr < 2 ? (chr + 1) * 2 : 0, step = 60 / cel_move_cnt;
		short lx = app.ply_act_mov_pos[cp], ly = app.ply_act_mov_pos[cp + 1];
		if (app.ply_act_flg == 7 && ++app.ply_act_ach_cnt < app.ply_act_ach_max)
		{
			app.gchr_x[chr] += (short)app.gchr_spd_x[chr];
			return 1;
		}
		if (app.ply_act_flg == 6 && app.gchr_y[chr] != ly)
		{
			if (app.gchr_spd_y[chr] < 0)
			{
				app.gchr_y[chr] = (short)System.Math.Max(app.ply_act_mov_sub[cp + 1], app.gchr_y[chr] + app.gchr_spd_y[chr]);
				app.gchr_spd_y[chr] = app.gchr_y[chr] == app.ply_act_mov_sub[cp + 1] ? 0 : app.gchr_spd_y[chr];
				return 1;
			}
			app.gchr_y[chr] += (short)System.Math.Clamp(ly - app.gchr_y[chr], -step, step);
			return 1;
		}
		app.gchr_x[chr] = app.gchr_object_x[chr] = lx;
		app.gchr_y[chr] = app.gchr_object_y[chr] = ly;
		if (chr < 2)
		{
			app.ply_fmov_x[chr] = lx * 65536;
			app.ply_fmov_y[chr] = ly * 65536;
		}
		app.gchr_spd_x[chr] = app.gchr_spd_y[chr] = 0;
		app.gchr_flg[chr] &= ~USER_KEY_BUTTON_MAX;
		app.scr_hensu[4084] &= ~(KEY_DIR_2 | KEY_DIR_18);
		app.ply_act_flg = app.ply_act_num = -1;
		return 0;
	}

	// 1 when the leader, blocked facing muki by the ledge at x, y (the cell ahead), can jump down
	// it: the cell beyond is walkable and lower than the one it stands on. That cell is where it
	// lands (its ply_act_mov_pos).
	int ply_jump_chk(GameLib app, short x, short y, sbyte muki)
	{
		int cx = app.gchr_x[app.plyIdx] / 60, cy = app.gchr_y[app.plyIdx] / 60;
		int nx = muki_pos_get(app, 0, (short)cx, muki, 2), ny = muki_pos_get(app, 1, (short)cy, muki, 2);
		if (nx < 0 || ny < 0 || nx >= app.map_size_x || ny >= app.map_size_y || map_hit_get(app, app.plyIdx, nx, ny, 0) >= app.atrWlk[1]
			|| (app.map_dat_height[nx][ny] & KEY_DIR_1) >= (app.map_dat_height[cx][cy] & KEY_DIR_1))
		{
			return 0;
		}
		app.ply_act_mov_pos[(app.plyIdx + 1) * 2] = (short)(nx * 60);
		app.ply_act_mov_pos[(app.plyIdx + 1) * 2 + 1] = (short)(ny * 60);
		return 1;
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

	// Before a step: a settled character off the grid of its speed is put back on it (as the fall
	// code does), so the step ends on a cell.
	void ply_pos_correct(GameLib app, int chr, int speed)
	{
		if (speed <= 0 || app.gchr_x[chr] != app.gchr_object_x[chr] || app.gchr_y[chr] != app.gchr_object_y[chr])
		{
			return;
		}
		app.gchr_x[chr] = app.gchr_object_x[chr] -= (short)(app.gchr_object_x[chr] % speed);
		app.gchr_y[chr] = app.gchr_object_y[chr] -= (short)(app.gchr_object_y[chr] % speed);
	}

	// An action starts: the leader's jump count and slide end.
	void ply_status_init(GameLib app)
	{
		app.ply_jmp_cnt = 0;
		app.ply_srp_cnt = 0;
		app.ply_srp_flg = 0;
	}

	// Whether block chr can be pushed now: it is not moving already.
	bool psh_chk(GameLib app, int chr)
	{
		return app.gchr_x[chr] == app.gchr_object_x[chr] && app.gchr_y[chr] == app.gchr_object_y[chr];
	}

	// The facing (muki) towards x2, y2 from x1, y1; muki when both are the same point.
	int ptn_sub_deg_get(GameLib app, short x1, short y1, short x2, short y2, sbyte muki)
	{
		return x1 == x2 && y1 == y2 ? muki : (sub_deg_get(app, x1, y1, x2, y2) + KEY_DIR_31) / 90 & 3;
	}

	// After the looping map wrapped the leader, the tap-to-move route is searched again from
	// there to its shifted target.
	void route_search_loop(GameLib app, int target, int speed)
	{
		if (app.ply_next_pos_x != -1)
		{
			GSYS.next_map_posi_get(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.ply_next_pos_x, app.ply_next_pos_y, 0);
		}
	}

	// 1 when x, y lies in the scroll area the view is in (scr_min/max), where characters think.
	int scroll_area_chk(GameLib app, int x, int y)
	{
		return x >= app.scr_min_x && x < app.scr_max_x && y >= app.scr_min_y && y < app.scr_max_y ? 1 : 0;
	}

	void scroll_base_pos_get(GameLib app, short x, short y)
	{
		gctrl_scroll_base_pos_get(app, x, y);
	}

	// One step of the special key used: it lets go after its last.
	void spc_key_chk(GameLib app)
	{
		if (spc_key_cnt > 0 && --spc_key_cnt == 0)
		{
			spc_key_set(app, 0L, 0, 0);
		}
	}

	// 1 while the leader moves faster than a walk (a cell in cel_move_cnt frames), as when it
	// slides or is pushed; the camera then follows at double speed.
	int speed_max_chk(GameLib app)
	{
		return app.gchr_spd[app.plyIdx] > 60 / cel_move_cnt ? 1 : 0;
	}

	// A switch (move type KEY_DIR_3) is on while a character stands on it (the image after its
	// own, as an opened chest's); each arrival on it starts its event once (think count 1 while
	// pressed, which a rebuild of the map's characters keeps).
	void switch_on_chr_chk(GameLib app, int chr)
	{
		int on = gctrl_chr_idx_search(app, chr, app.gchr_x[chr], app.gchr_y[chr], 4);
		on = on != -1 && app.gchr_x[on] == app.gchr_x[chr] && app.gchr_y[on] == app.gchr_y[chr] && app.gchr_x[on] == app.gchr_object_x[on] && app.gchr_y[on] == app.gchr_object_y[on] ? 1 : 0;
		if (on != 0 && app.gchr_think_cnt[chr] == 0 && !Scr_event_go_chk(app, chr))
		{
			return;
		}
		app.gchr_think_cnt[chr] = (sbyte)on;
		app.gchr_image_num[chr] = (short)(app.gchr_image_num[chr] & ~1 | on);
	}

	// 1 when chr and prev_chr are the on and off halves of one switch: both switch characters
	// (move type KEY_DIR_3) on the same cell.
	int swt_on_off_chr_chk(GameLib app, int chr, int prev_chr)
	{
		return prev_chr >= 0 && app.gchr_move_type[chr] == KEY_DIR_3 && app.gchr_move_type[prev_chr] == KEY_DIR_3 && app.gchr_x[chr] == app.gchr_x[prev_chr] && app.gchr_y[chr] == app.gchr_y[prev_chr] ? 1 : 0;
	}

	// A treasure chest shows what it holds (the closed picture of its item's row of
	// item_tbx_pic_change_tbl, item_num_tbx_tbl); one whose flag (tbox_open) is set stands open.
	void tbox_tmp_think(GameLib app, int chr)
	{
		ItemTbxPicChangeTbl row = chr >= app.tboxIdx && chr - app.tboxIdx < item_num_tbx_tbl.Length ? item_tbx_pic_change_get(item_num_tbx_tbl[chr - app.tboxIdx]) : null;
		if (row != null)
		{
			app.gchr_image_num[chr] = (short)row.picCl;
		}
		if (chr >= app.tboxIdx && sint_bit_get(app, app.scr_hensu, 4100, 8, get_map_item_num2(app, app.scr_hensu[460], app.scr_hensu[461], 0) + chr - app.tboxIdx) != 0)
		{
			tbx_open_set(app, chr);
		}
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

	// The world picture at its scroll, the party's place marked in scale with the map it walks,
	// the place's name on top and, while genFlg is set, in a window in the middle.
	void world_map_show(GameLib app)
	{
		__setColor(app, 0);
		_fillRect(0, 0, 960, 640);
		SprReqSub(shared_data.all_img[1], -wmap_x, -wmap_y, -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0, 100, 100);
		if (app.map_size_x != 0 && app.map_size_y != 0)
		{
			__setColor(app, 0xff0000);
			_fillRect(Iget_image_width(1) * app.gchr_x[app.plyIdx] / (app.map_size_x * 60) - wmap_x - 4, Iget_image_height(1) * app.gchr_y[app.plyIdx] / (app.map_size_y * 60) - wmap_y - 4, 8, 8);
		}
		window_draw(app, 0, 0, 960, 70, 8, 0, 100, 100);
		__setColor(app, 0xffffff);
		drawString_sub(app, map_str[app.scr_hensu[421]], 480, 20, 1);
		if (app.genFlg != 0)
		{
			window_draw(app, 180, 270, 600, 100, KEY_DIR_18, 0, 100, 100);
			drawString_sub(app, map_str[app.scr_hensu[421]] + GTEXT.TEXT.no343 + map_str_sub[app.scr_hensu[421]][app.scr_hensu[407]], 480, 305, 1);
		}
	}
}
