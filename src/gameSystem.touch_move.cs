/*
 * Turns touches on the map into movement by producing direction-key bits each frame, and also
 * draws pressable buttons and scroll bars, queues bust-up image loads and sets up name entry. A
 * tap is snapped to a 60-pixel tile, checked against characters and warps, and handed to the GSYS
 * route search. The result is stored in the app.ply_next_pos_* fields. On later frames
 * ply_next_pos_key_get reads those fields and returns bits 128/64 for negative/positive x and 1/8
 * for negative/positive y into mjoy. When sys_save[KEY_DIR_14] is 1, every entry point hands off
 * to its *2 tile-step variant, which has no zoom handling and no route search.
 */
using System;
using System.Reflection.Emit;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/* --- Drawing --- */
public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	int flick_end_flg;
	/// <summary>
	/// Packs a countdown in the high nibble and a character number in the low nibble.
	/// menu_stat_img_set puts 0xA in the high nibble, so the value is negative as an sbyte, but the
	/// &amp; 0xf masks in menu_stat_img_load still recover both parts.
	/// </summary>
	sbyte menu_stat_img_set_flg;
	/// <summary>
	/// Grid-snapped x of a tap made while layer_zoom[1] is not 1, kept until the zoom returns to 1;
	/// -1 means none. Being static, it is shared by every gameSystem.
	/// </summary>
	static int zoom_tx;
	static int zoom_ty;
	//カーソルボタンを処理に合わせて移動して描画
	int draw_win_cur_area(GameLib app,int x, int y, int wh, int ht, int mode, int col, int rgb_alpha, int alpha, int key_req)
	{
		// The window is drawn 3 pixels right and down while its key is held, which makes it look
		// pressed.
		int ofs = 0;
		
		// Modes 64 and 128 draw their shadow with draw_win_kage2, and every other mode uses
		// draw_win_kage.
		if(mode == 64 || mode == 128) draw_win_kage2(app,x, y, wh, ht, mode, alpha);
		else draw_win_kage(app,x, y, wh, ht, mode, alpha);
		// The shift applies only while the bit is held (joy) and not on its trigger frame
		// (joyTrg), so the first frame of a press is still drawn unshifted.
		if(key_req != 0 && (app.joyTrg & (1L << key_req)) == 0 && (app.joy & (1L << key_req)) != 0) ofs = 3;
		window_draw(app, x+ofs, y+ofs, wh, ht, mode, col, rgb_alpha, alpha);
		if(key_req != 0)
		{
			// sys_key_req_hosei_flg is zeroed only for this one registration and set back to 1
			// afterwards, so later registrations run with it at 1.
			app.sys_key_req_hosei_flg = 0;
			sys_key_req(key_req, x, y, wh, ht, 1, 2);
			app.sys_key_req_hosei_flg = 1;
		}
		// The offset is returned so callers can shift text or icons drawn on top by the same 3
		// pixels.
		return ofs;
	}
	
	/// <summary>
	/// Uses a fixed alpha of 100. The touch rectangle can differ from the drawn one: for example,
	/// key_ofsx = -10 and key_ofsw = 20 make the touch area 10 pixels wider on each side.
	/// </summary>
	int draw_win_cur_area(GameLib app,int x, int y, int wh, int ht, int mode, int col, int rgb_alpha, int key_req, int key_ofsx, int key_ofsy, int key_ofsw, int key_ofsh)
	{
		int ofs = 0;
		
		draw_win_kage(app,x, y, wh, ht, mode, 100);
		if(key_req != 0 && (app.joyTrg & (1L << key_req)) == 0 && (app.joy & (1L << key_req)) != 0) ofs = 3;
		window_draw(app, x+ofs, y+ofs, wh, ht, mode, col, rgb_alpha, 100);
		if(key_req != 0)
		{
			app.sys_key_req_hosei_flg = 0;
			sys_key_req(key_req, x+key_ofsx, y+key_ofsy, wh+key_ofsw, ht+key_ofsh, 1, 2);
			app.sys_key_req_hosei_flg = 1;
		}
		return ofs;
	}
	
}

/* --- gameSystem --- */
partial class gameSystem
{
    /// <summary>
    /// A name passes only if TextInput.CheckString accepts it and it contains none of the checkName
    /// entries. With checkName empty, only the first test can reject it.
    /// </summary>
    public bool CheckString(string str)
    {
		if (!TextInput.CheckString(str))
			return false;
		foreach (string stir in checkName) {
			if (str.Contains(stir))
				return false;
		}
		return true;
	}
}

/* --- sousa --- */
partial class gameSystem
{
	
	string[] checkName = { };	// words a name may not hold: none in this data
	
}

/* --- sousa_touch --- */
partial class gameSystem
{
	/// <summary>
	/// Index 1 is read by touch_pos_chg_key as the map zoom factor, where a value of 1 means
	/// unzoomed.
	/// </summary>
	public float[] layer_zoom = new float[8];
}

/* --- system --- */
partial class gameSystem
{
	/// <summary>
	/// Returns the lowest sc_key_tbl index whose bits overlap key, or -1 if none overlap. If
	/// several bits are set, the lowest index wins.
	/// </summary>
	int get_sc_key_idx(long key)
	{
		int i;
		int ret = -1;
		for (i = 0; i < sc_key_tbl.Length; i++) {
			if ((key & sc_key_tbl[i]) != 0) {
				ret = i;
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// キーのタップ入力ビットを作り出す 14始まりで
	/// </summary>
	/// <param name="keySta"></param>
	/// <param name="keyCnt"></param>
	/// <returns></returns>
	long tap_key_get(int keySta, int keyCnt)
	{
		// The key numbers start at 14, so the table index is keySta - 14. For example, keySta 16
		// with keyCnt 3 ORs entries 2, 3 and 4.
		keySta -= 14;
		long ret = 0;
		for (int i = keySta; i < (keySta + keyCnt); i++) {
			ret |= sc_key_tbl[i];
		}
		return ret;
	}
	
	/// <summary>
	/// タップキーの連続指定のトリガーから押された配列を返す KEY_DIR_14から取得
	/// </summary>
	/// <param name="trg"></param>
	/// <param name="keySta"></param>
	/// <param name="keyCnt"></param>
	/// <returns></returns>
	int get_tap_key_idx(long trg, int keySta, int keyCnt)
	{
		// Masks the trigger to the run's bits and subtracts the run's start, giving an index from
		// 0 within the run. With keySta 16 and entry 3 pressed, the result is 3 - 2 = 1. If
		// nothing in the run is pressed, the result is -1 - (keySta - 14), which is negative for
		// any keySta of 14 or more.
		int idx = get_sc_key_idx(trg & tap_key_get(keySta, keyCnt)) - (keySta - 14);
		return idx;
	}
	
	// Width and height of the system images 0-2 (sys_tex_font): the select button, its pressed
	// form, and the pad.
	int[] image_file_size = { 96, 96, 96, 96, 300, 400 };
	
	int get_sys_image_size(int idx, int size_flg)
	{
		int i = 0;
		if (size_flg == 1)
			i = 1;
		// Entries are stored in pairs per image, and size_flg 1 selects the second entry of the
		// pair. For example, idx 2 with size_flg 1 reads image_file_size[5], which is 400.
		return image_file_size[idx * 2 + i];
	}
}

/* --- sys_im --- */
partial class gameSystem
{
	
	
	/// <summary>
	/// Registers four pattern images from "set1", built from the st_bup*_ptn tables, into the slots
	/// named KEY_DIR_21, KEY_DIR_22, KEY_DIR_MENU and KEY_DIR_ASTER.
	/// </summary>
	void menu_bup_img_set(GameLib app)
	{
		image_ptn_set_name_png(app, "set1", KEY_DIR_21, st_bup00_ptn, 572, 11, KEY_ALL_WORK_IDX);
		image_ptn_set_name_png(app, "set1", KEY_DIR_22, st_bup01_ptn, 600, KEY_DIR_SC_UP, KEY_ALL_WORK_IDX);
		image_ptn_set_name_png(app, "set1", KEY_DIR_MENU, st_bup02_ptn, 628, KEY_DIR_SC_DN, KEY_ALL_WORK_IDX);
		image_ptn_set_name_png(app, "set1", KEY_DIR_ASTER, st_bup03_ptn, 656, 14, KEY_ALL_WORK_IDX);
	}
	
	//メニューボタンで操作する用のボタン描画
	void draw_menu_icon_button(GameLib app, int ptn, int x, int y, int scale, int key_req, int alpha, int rgb_alpha, int menu_idx, int key_x, int key_y, int key_wh, int key_ht)
	{
		app.zoom_ofs[0] = app.zoom_ofs[1] = 0; //いったんクリアして押せば、後で新たに足す
		if (key_req != 0) {
			int key_w = key_wh;
			int key_h = key_ht;
			
			// The touch rectangle is registered separately from the drawn position, and
			// get_tap_icon_scale may return a changed scale for a pressed icon. With key_req 0, no
			// area is registered and the icon is drawn at the given scale.
			sys_key_req(key_req, key_x, key_y, key_w, key_h, 1, 2);
			scale = get_tap_icon_scale(app, ptn, scale, key_req);
		}
		// The same scale is used on both axes, and the position is shifted by whatever zoom_ofs
		// holds after the scale call.
		draw_ptn_sub2(app, ptn, x + app.zoom_ofs[0], y + app.zoom_ofs[1], scale, scale, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
	}
	
	short[] bup00_ptn;
	short[] bup01_ptn;
	short[] bup02_ptn;
	short[] bup03_ptn;
	short[] st_bup00_ptn;
	short[] st_bup01_ptn;
	short[] st_bup02_ptn;
	short[] st_bup03_ptn;
}

/* --- item_draw --- */
partial class gameSystem
{
	int get_analog_item_bar_cur_pos(GameLib app, int start, int dist, int mode, int ana_key_idx)
	{
		int cur_pos;
		
		// Mode 0 reads the vertical gauge and any other mode reads the horizontal one. The value
		// is made relative to the bar start and the screen offset.
		if (mode == 0)
			cur_pos = shared_data.analog_gage_y_w[ana_key_idx] - start - screen_ofy;
		else
			cur_pos = shared_data.analog_gage_x_w[ana_key_idx] - start - screen_ofx;
		
		// Clamped to 0..dist. For example, a gauge y of 150 with start 100, screen_ofy 0 and dist
		// 40 gives 50, which is clamped to 40.
		if (cur_pos < 0)
			cur_pos = 0;
		else if (cur_pos > dist)
			cur_pos = dist;
		
		return cur_pos;
	}
	
	void draw_item_bar_analog(GameLib app, int x, int y, int all_ht, int base_ht, int disp_ht, int now_pos)
	{
		// The track length available to the thumb, 8 pixels shorter than the whole bar.
		int bar_max_ht = all_ht - 8;
		
		draw_ptn(app, 169, x, y);
		draw_ptn(app, 171, x, y + all_ht - 1 - 6);
		// The middle piece is stretched vertically by (all_ht - 12) * 100 / 6 percent. For
		// example, all_ht 72 gives 1000.
		draw_ptn_sub(app, 170, x, y + 6, 100, (all_ht - 12) * 100 / 6, 0);
		
		// A thumb is drawn only when the content (base_ht) is taller than the visible part
		// (disp_ht). Otherwise the full-length fill is drawn.
		if (base_ht > disp_ht) {
			int h;
			
			// Computes now_pos / (base_ht - disp_ht) * bar_max_ht in 16-bit fixed point. For
			// example, now_pos 50, base_ht 300, disp_ht 200 and all_ht 72 give 32767, then
			// 2097088, then 31.
			h = now_pos * 65535 / (base_ht - disp_ht);
			h *= bar_max_ht;
			h /= 65535;
			
			draw_ptn(app, 288, x + 3, y + 3);
			// The fill is stretched only past its first 8 pixels, so a very short h shows just the
			// top piece.
			if (h > 8)
				draw_ptn_sub(app, 289, x + 3, y + 3 + 8, 100, (h - 8) * 100 / 4, 0);
			
			draw_ptn(app, 30, x - 30, y + h - 34);

			// The touch area spans the thumb's 60-pixel width and the full track plus 68 pixels,
			// so the thumb can be dragged anywhere along the bar.
			sys_key_req(KEY_DIR_ANA_ALL3, x - 30, y - 34, 60, bar_max_ht + 12 + 4 + 52, 1, 2);
		} else {
			draw_ptn(app, 288, x + 3, y + 3);
			draw_ptn_sub(app, 289, x + 3, y + 3 + 8, 100, (all_ht - 6 - 16) * 100 / 4, 0);
			draw_ptn(app, 290, x + 3, y + (all_ht - 6 - 8));
		}
	}
	
	/// <summary>
	/// Turns the analog gauge position into the first visible list index, aligned to rows of retu
	/// items, and writes it to idx_start.
	/// </summary>
	void analog_item_start_idx_move(GameLib app, int ana_key_idx, int start, int dist, int next_dist, int mode, int list_max, int disp_max, int retu, ref int idx_start)
	{
		int cur_pos, base_max_num;
		
		cur_pos = get_analog_item_bar_cur_pos(app, start, dist, mode, ana_key_idx);
		// The position is rescaled to 0..65535 of dist, for example 20 of 40 gives 32767.
		cur_pos = cur_pos * 65535 / dist;
		
		// base_max_num is how many items lie beyond the first full screen minus one row. It is
		// floored at 0 for short lists.
		base_max_num = list_max - (disp_max - retu);
		if (base_max_num < 0)
			base_max_num = 0;
		
		// Trace with list_max 30, disp_max 12, retu 3, next_dist 50 and the 32767 above:
		// base_max_num is 21, and 7 rows * 50 * 32767 / 65535 gives 174. 174 / 50 * 3 then makes
		// idx_start 9.
		cur_pos = base_max_num / retu * (next_dist) * cur_pos / 65535;
		idx_start = cur_pos / next_dist * retu;
		
		// If the page would run past the end, the start is set so the last row, rounded up, is the
		// bottom one. For example, list_max 31, retu 3 and disp_max 12 give 33 - 12 = 21, floored
		// at 0.
		if (idx_start + disp_max > list_max) {
			idx_start = (list_max + (retu - 1)) / retu * retu - disp_max;
			if (idx_start < 0)
				idx_start = 0;
		}
	}
}

/* --- sousa --- */
partial class gameSystem
{
	void key_pos_chg(int ofx, int ofy)
	{
		// 9999 leaves that axis unchanged, so one axis can be moved alone.
		if (ofx != 9999)
			shared_data.key_disp_ofs[0].ofsX = (short)ofx; //←逆に描画してるので
		if (ofy != 9999)
			shared_data.key_disp_ofs[0].ofsY = (short)ofy;
	}
	
	void key_pos_save(GameLib app, int x, int y)
	{
		// x and y are each stored as two bytes, low byte first, in sys_save[200..203]. Higher bits
		// are dropped, and the buffer is then written with 356 (200 + 128 + 28) as the last
		// argument.
		app.sys_save[200] = (sbyte)((x >> 0) & 0xff);
		app.sys_save[201] = (sbyte)((x >> 8) & 0xff);
		app.sys_save[202] = (sbyte)((y >> 0) & 0xff);
		app.sys_save[203] = (sbyte)((y >> 8) & 0xff);
		data_idx_save(app, app.sys_save, 0, 0, 200 + 128 + 28);
	}
}

/* --- contbl --- */
partial class gameSystem
{
	//画面上下がずれた時に中心になるように補正する
	short view_in_hosei_get(GameLib app, short pos, sbyte muki)
	{
		short end;
		short ret = 0;
		
		/* 登録位置が表示領域外なら中心位置に補正 */
		switch (muki) {
		// The result is 0 while pos is in view. Otherwise it is half of the visible size minus
		// 240, for example (960 - 240) / 2 = 360. Direction 0 triggers when pos lies more than 60
		// pixels left of scr_x.
		case 0:  /* →方向 */
			end = (short)(app.scr_x - 60);//-60
			if (pos <= end)
				ret = (short)(((int)app.scr_put_dot_size_x - 240) / 2);
			break;
		// Triggers once pos reaches the right edge, scr_x plus the visible width.
		case 2:  /* ←方向 */
			end = (short)(app.scr_x + app.scr_put_dot_size_x);  //+調整分
			if (pos >= end)
				ret = (short)(((int)app.scr_put_dot_size_x - 240) / 2);
			break;
		// Same test as direction 0 but on the y axis.
		case 3:  /* ↑方向 */
			end = (short)(app.scr_y - 60); //-60
			if (pos <= end)
				ret = (short)(((int)app.scr_put_dot_size_y - 240) / 2);
			break;
		// Triggers once pos reaches the bottom edge of the view.
		case 1:  /* ↓方向 */
			end = (short)(app.scr_y + app.scr_put_dot_size_y); //+調整分
			if (pos >= end)
				ret = (short)(((int)app.scr_put_dot_size_y - 240) / 2);
			break;
		}
		
		return ret;
	}
}

/* --- place_market --- */
partial class gameSystem
{
	void menu_stat_img_set(GameLib app, int chr)
	{
		// bup_read_idx -1 marks that no bust-up is loaded until menu_stat_img_load finishes.
		image_delete(app, 4); //1枚分のデータしか管理していないので削除する
		app.bup_read_idx = -1;
		// Starts a countdown of 10 (0xA) in the high nibble. chr must fit in the low nibble.
		menu_stat_img_set_flg = (sbyte)(chr | 0xA0);
	}
	
	void menu_stat_img_load(GameLib app)
	{
		// The countdown advances only on calls where menu_act_time is 0. After set, the tenth such
		// call brings it from 10 to 0 and does the load.
		if (menu_stat_img_set_flg != 0 && app.menu_act_time == 0) {
			int load_sta = (menu_stat_img_set_flg >> 4) & 0xf;
			int chr = menu_stat_img_set_flg & 0xf;
			load_sta--;
			if (load_sta == 0) {
				// When menu_fbx_load_flg is set, the load goes to btl_chr_fbx_road_idx instead of
				// the image, and the flag is cleared.
				if (app.menu_fbx_load_flg) {
					btl_chr_fbx_road_idx(app, btl_tairetu_idx_get(app, chr), 0);
					app.menu_fbx_load_flg = false;
				} else {
					app.bup_read_img_idx = 0;
					// Only chr 0 to 3 load a picture into slot 4. Any other chr loads nothing, but
					// the flag is still cleared below.
					if (chr == 0) {
						image_ptn_set_name_png(app, "set1", 4, bup00_ptn, 775, 0, KEY_ALL_WORK_IDX);
						app.bup_read_idx = 0;
					} else if (chr == 1) {
						image_ptn_set_name_png(app, "set1", 4, bup01_ptn, 829, 1, KEY_ALL_WORK_IDX);
						app.bup_read_idx = 1;
					} else if (chr == 2) {
						image_ptn_set_name_png(app, "set1", 4, bup02_ptn, 883, 2, KEY_ALL_WORK_IDX);
						app.bup_read_idx = 2;
					} else if (chr == 3) {
						image_ptn_set_name_png(app, "set1", 4, bup03_ptn, 937, 3, KEY_ALL_WORK_IDX);
						app.bup_read_idx = 3;
					}
				}
				menu_stat_img_set_flg = 0;
			} else {
				// Writes back the decremented count with the same character number.
				menu_stat_img_set_flg = (sbyte)(((load_sta & 0xf) << 4) | (chr & 0xf));
			}
		}
	}
	
}

/* --- sp_ai --- */
partial class gameSystem
{
	/// <summary>
	/// Looks for chr in the six slots scr_hensu[430..435] and returns the first matching slot, or
	/// -1.
	/// </summary>
	int get_party_idx(GameLib app, int chr)
	{
		int i;
		int ret = -1;
		for (i = 0; i < (4 + 2); i++) {
			if (app.scr_hensu[430 + i] == chr) {
				ret = i;
				break;
			}
		}
		return ret;
	}
}

/* --- map_move --- */
partial class gameSystem
{
	/// <summary>
	/// talk_id -3 clears every pending target and resets the route search. talk_id -2 updates the
	/// target but keeps the displayed target and talk id.
	/// </summary>
	void ply_next_pos_set(GameLib app, int x, int y, int talk_id)
	{
		// Tile-step mode stores the target directly.
		if (app.sys_save[KEY_DIR_14] == 1) {
			ply_next_pos_set2(app, x, y, talk_id);
			return;
		}
		if (talk_id == -3) { //経路探索をリセットする
			app.ply_next_pos_x = -1;
			app.ply_next_pos_y = -1;
			app.ply_next_pos_start_x = -1;
			app.ply_next_pos_start_y = -1;
			app.ply_next_pos_old_x = -1;
			app.ply_next_pos_old_y = -1;
			app.ply_next_key_dir = -1;
			
			app.ply_next_pos_disp_x = -1;
			app.ply_next_pos_disp_y = -1;
			
			app.ply_next_hosei_x = -1;
			app.ply_next_hosei_y = -1;
			
			last_touch_pos_x[0] = last_touch_pos_y[0] = -1;
			
			GSYS.route_ctrl_init(0);
		} else {
			// For the first target after a reset, the player position is snapped to a grid using
			// (pos + KEY_DIR_1) / KEY_DIR_16 * KEY_DIR_16. The offset from there to the target is
			// stored, and axis 0 (x) is preferred when |dx| > |dy|, otherwise axis 1 (y).
			if (app.ply_next_pos_x == -1) {
				app.ply_next_hosei_x = (short)(((app.gchr_x[app.plyIdx] + KEY_DIR_1) / KEY_DIR_16) * KEY_DIR_16);
				app.ply_next_hosei_y = (short)(((app.gchr_y[app.plyIdx] + KEY_DIR_1) / KEY_DIR_16) * KEY_DIR_16);
				
				app.ply_next_pos_start_x = (short)(x - (((app.gchr_x[app.plyIdx] + KEY_DIR_1) / KEY_DIR_16) * KEY_DIR_16));
				app.ply_next_pos_start_y = (short)(y - (((app.gchr_y[app.plyIdx] + KEY_DIR_1) / KEY_DIR_16) * KEY_DIR_16));
				int rx = app.ply_next_pos_start_x;
				int ry = app.ply_next_pos_start_y;
				if (rx < 0)
					rx *= -1;
				if (ry < 0)
					ry *= -1;
				
				if (rx > ry)
					app.ply_next_key_dir = 0;
				else
					app.ply_next_key_dir = 1;
				
				app.ply_next_key_dir_cnt = 0;
			}
			// Setting the same target again asks GSYS for the next waypoint from the current
			// position and marks the call as -2, so the display and talk id stay on the original
			// tap.
			if (app.ply_next_pos_x == (short)x && app.ply_next_pos_y == (short)y) {
				if (app.ply_next_pos_disp_x != -1) { //タッチした時刻に補正
					Pnt.Point2D key_map = new Pnt.Point2D(0, 0);
					key_map = GSYS.next_map_posi_ctrl(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
					if (key_map.x != -1) {
						x = key_map.x;
						y = key_map.y;
					}
				}
				talk_id = -2;
			}
			app.ply_next_pos_x = (short)x;
			app.ply_next_pos_y = (short)y;
			if (talk_id != -2) {
				app.ply_next_pos_disp_x = (short)x;
				app.ply_next_pos_disp_y = (short)y;
				app.ply_next_talk_id = (short)talk_id;
			}
		}
	}
	
	void ply_next_pos_init(GameLib app)
	{
		if (app.sys_save[KEY_DIR_14] == 1) {
			ply_next_pos_init2(app);
			return;
		}
		// route_move and the before position are kept when sys_save[KEY_DIR_16] is non-zero.
		// Unlike the -3 branch of ply_next_pos_set, this also clears the talk id and
		// ply_next_pos_key.
		if (app.sys_save[KEY_DIR_16] == 0) {
			route_move = 0;
			app.ply_next_pos_before_x = -1;
			app.ply_next_pos_before_y = -1;
		}
		
		app.ply_next_pos_x = -1;
		app.ply_next_pos_y = -1;
		app.ply_next_pos_start_x = -1;
		app.ply_next_pos_start_y = -1;
		app.ply_next_key_dir = -1;
		
		app.ply_next_pos_old_x = -1;
		app.ply_next_pos_old_y = -1;
		
		app.ply_next_pos_disp_x = -1;
		app.ply_next_pos_disp_y = -1;
		app.ply_next_talk_id = -1;
		
		app.ply_next_pos_key = 0;
		
		app.ply_next_hosei_x = -1;
		app.ply_next_hosei_y = -1;
		
		GSYS.route_ctrl_init(0);
	}
	
	/// <summary>
	/// Returns this frame's direction bits toward the target, or 0. It first walks the player onto
	/// the snapped tile (ply_next_hosei_*), then moves toward ply_next_pos_*.
	/// </summary>
	int ply_next_pos_key_get(GameLib app)
	{
		if (app.sys_save[KEY_DIR_14] == 1)
			return ply_next_pos_key_get2(app);
		
		Pnt.Point2D temp_pt_pos = new Pnt.Point2D(0, 0);
		int key_flg;
		int x_span_abs, y_span_abs;
		x_span_abs = y_span_abs = 0;
		int key_x, key_y;
		key_x = key_y = 0;
		key_flg = 0;
		int spd = app.gchr_spd[app.plyIdx];
		
		if (app.ply_next_hosei_x != -1 && app.ply_next_hosei_y != -1) {
			int ofs_x = app.ply_next_hosei_x - app.gchr_x[app.plyIdx];
			int ofs_y = app.ply_next_hosei_y - app.gchr_y[app.plyIdx];
			
			x_span_abs = ofs_x;
			if (x_span_abs < 0)
				x_span_abs *= -1;
			
			y_span_abs = ofs_y;
			if (y_span_abs < 0)
				y_span_abs *= -1;
			
			// Alignment moves only one axis per frame, x before y. When both offsets are 0 the
			// alignment target is cleared. An offset smaller than spd emits nothing, and the code
			// falls through to the target phase.
			if (x_span_abs != 0) {
				if (ofs_x <= -spd) {
					key_x = -1;
					key_flg |= 128;
				} else if (ofs_x >= spd) {
					key_x = 1;
					key_flg |= 64;
				}
			} else if (y_span_abs != 0) {
				if (ofs_y <= -spd) {
					key_y = -1;
					key_flg |= 1;
				} else if (ofs_y >= spd) {
					key_y = 1;
					key_flg |= 8;
				}
			} else {
				app.ply_next_hosei_x = -1;
				app.ply_next_hosei_y = -1;
			}
		}
		if (key_flg != 0)
			return key_flg;
		key_x = key_y = 0;
		
		if (app.ply_next_pos_x != -1 && app.ply_next_pos_y != -1) {
			spd = app.gchr_spd[app.plyIdx];
			
			int x_span_old = app.ply_next_pos_start_x;
			int y_span_old = app.ply_next_pos_start_y;
			if (x_span_old < 0)
				x_span_old *= -1;
			if (y_span_old < 0)
				y_span_old *= -1;
			
			int x_span = app.ply_next_pos_x - app.gchr_x[app.plyIdx];
			int y_span = app.ply_next_pos_y - app.gchr_y[app.plyIdx];
			// A target not yet reached while the player has not moved since last frame counts as
			// blocked: the preferred axis flips. After 5 blocked frames in a row, the target is
			// dropped and 0 is returned.
			if ((x_span != 0 || y_span != 0) && (app.ply_next_pos_old_x == app.gchr_x[app.plyIdx]) && (app.ply_next_pos_old_y == app.gchr_y[app.plyIdx])) {
				app.ply_next_key_dir = (short)((app.ply_next_key_dir + 1) & 1);
				app.ply_next_key_dir_cnt++;
				if (app.ply_next_key_dir_cnt >= 5)
				{
					key_flg = 0;
					ply_next_pos_init(app);   
					return key_flg;
				}
			} else {
				app.ply_next_key_dir_cnt = 0;
			}
			
			app.ply_next_pos_old_x = app.gchr_x[app.plyIdx];
			app.ply_next_pos_old_y = app.gchr_y[app.plyIdx];
			
			x_span_abs = x_span;
			if (x_span_abs < 0)
				x_span_abs *= -1;
			
			y_span_abs = y_span;
			if (y_span_abs < 0)
				y_span_abs *= -1;
			
			int key_flg_dir0 = 0;
			int key_flg_dir1 = 0;
			// Each axis produces bits only when at least spd away, so a remaining gap smaller than
			// spd counts as arrived on that axis.
			if (x_span_abs != 0) {
				if (app.ply_next_pos_x >= 0) {
					if (x_span <= -spd) {
						key_flg_dir0 |= 128;
						key_x = -1;
					} else if (x_span >= spd) {
						key_x = 1;
						key_flg_dir0 |= 64;
					}
				}
			}
			if (y_span_abs != 0) {
				if (app.ply_next_pos_y >= 0) {
					if (y_span <= -spd) {
						key_y = -1;
						key_flg_dir1 |= 1;
					} else if (y_span >= spd) {
						key_y = 1;
						key_flg_dir1 |= 8;
					}
				}
			}
			
			// Both axes arrived: the target is cleared, and since neither flag is set, 0 is
			// returned at the end.
			if (key_flg_dir0 == 0 && key_flg_dir1 == 0) {
				ply_next_pos_init(app);
			}
			
			// The preferred axis wins when it has bits. For example, dx 120, dy -60, spd 4 and
			// ply_next_key_dir 1 return 1; with ply_next_key_dir 0 they would return 64.
			if (app.ply_next_key_dir == 0 && key_flg_dir0 != 0) {
				return key_flg_dir0;
			}
			if (app.ply_next_key_dir == 1 && key_flg_dir1 != 0) {
				return key_flg_dir1;
			}
			
			if (key_flg_dir0 != 0) {
				return key_flg_dir0;
			}
			if (key_flg_dir1 != 0) {
				return key_flg_dir1;
			}
		}
		return key_flg;
	}
	
	//方向キーが押された時
	void touch_pos_chg_key(GameLib app, ref int mjoy, int spd)
	{
		int worp_worp_no = -1;
		int cx = -1, cy = -1;
		int atr;
		
		if (app.sys_save[KEY_DIR_14] == 1) {
			touch_pos_chg_key2(app, ref mjoy, spd);
			return;
		}
		
		Pnt.Point2D put_map = new Pnt.Point2D(0, 0);
		// GSYS is told the current tile only when the player stands exactly on a tile boundary.
		if (((app.gchr_x[app.plyIdx] % KEY_DIR_16) == 0) && ((app.gchr_y[app.plyIdx] % KEY_DIR_16) == 0)) {
			GSYS.next_map_posi_set_old(app.gchr_x[app.plyIdx] / KEY_DIR_16, app.gchr_y[app.plyIdx] / KEY_DIR_16);
		}
		
		app.ply_next_pos_key = 0;
		
		// After a flick ends with no current touch, the last touch point is reused as a tap.
		if (flick_end_flg != 0 && touch_pos_x[0] == -1) { //フリック終了した位置を設定する
			if (last_touch_pos_x[0] != -1) {
				touch_pos_x[0] = last_touch_pos_x[0];
				touch_pos_y[0] = last_touch_pos_y[0];
			}
		}
		// Entered for a plain tap (touch with no flick start), or when a target stored during zoom
		// waits and the zoom is back to 1.
		if ((layer_zoom[1] == 1 && zoom_tx != -1) || (touch_pos_x[0] != -1 && flick_start_x[0] == -1)) { //短押し歴史切り替え 移動タッチが影響を及ぼさない用にタッチの時のみ
			// A fresh tap discards any target remembered from a zoomed view.
			if (touch_pos_x[0] != -1 && flick_start_x[0] == -1)
				zoom_tx = zoom_ty = -1;
			
			if (zoom_tx != -1 && zoom_tx != 0) {
				if (layer_zoom[1] == 1) {
					cx = zoom_tx;
					cy = zoom_ty;
					zoom_tx = -1;
					zoom_ty = -1;
					app.ply_next_pos_set_wait = 0;
					GSYS.route_key_wait = 0;
				}
			} else {
				// Undoes the zoom around the screen point (480, 320), adds the scroll and snaps to
				// 60. For example, touch x 600 at zoom 2 gives 540, and with scr_x 300 that gives
				// 840.
				float touch_x = touch_pos_x[0] - 480;
				float touch_y = touch_pos_y[0] - 320;
				touch_x = (touch_x / layer_zoom[1]) + 480;
				touch_y = (touch_y / layer_zoom[1]) + 320;
				
				cx = (((int)touch_x) + app.scr_x) / 60 * 60;
				cy = (((int)touch_y) + app.scr_y) / 60 * 60;
				
				if (layer_zoom[1] != 1) {
					zoom_tx = cx;
					zoom_ty = cy;
				}
			}
			
			atr = map_hit_get(app, app.plyIdx, cx / 60, cy / 60, 0);
			// When scr_flg[KEY_DIR_23] is 0, the tapped tile is checked for a box, then a
			// character, then a warp. The result is a hit index, 1000 + warp index, or -1.
			if (app.scr_flg[KEY_DIR_23] == 0) {
				worp_worp_no = chr_box_hit_chk(app, app.plyIdx, (short)(cx / 60 * 60), (short)(cy / 60 * 60));
				if (worp_worp_no == -1) {
					worp_worp_no = chr_hit_chk(app, app.plyIdx, (short)(cx / 60 * 60), (short)(cy / 60 * 60), 0); 
					
					if (worp_worp_no < 0) {
						if (atr >= app.atrWlk[1]) { //挑戦者は行けて通常の侵入不可部分は行けない
							worp_worp_no = -1;
						} else {
							int worp_idx;
							worp_idx = gctrl_worp_idx_search(app, app.plyIdx, (short)(cx / 60 * 60), (short)(cy / 60 * 60));
							if (worp_idx >= 0) //ワープ発見
							{
								worp_worp_no = 1000 + worp_idx;
							}
						}
					} else if (app.scr_hensu[460] <= 0) { //魔界以外の仲間キャラの場合は触れない
						// A character hit of 1 becomes -1 whatever the tile attribute is.
						if (worp_worp_no == 1) {
							if (atr >= app.atrWlk[1]) { //挑戦者は行けて通常の侵入不可部分は行けない
								worp_worp_no = -1;
							} else {
								worp_worp_no = -1;
							}
						}
					}
				}
			} else {
				// Here only blocked tiles are marked, with 9999.
				if (atr >= app.atrWlk[1]) { //挑戦者は行けて通常の侵入不可部分は行けない
					worp_worp_no = 9999;
				}
			}
			
			GSYS.next_map_old_set(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
			
			// A new route is requested only when ply_next_pos_set_wait is 0 or less. It is set to
			// 8 after each accepted tap.
			if (app.ply_next_pos_set_wait <= 0) {
				Pnt.Point2D key_map = new Pnt.Point2D(0, 0);
				key_map = GSYS.next_map_posi_get(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], cx, cy, worp_worp_no);
				/* タッチ座標取得 */
				if ((key_map.x != -1 && key_map.y != -1) && app.ply_next_pos_wait == 0) { //移動中はカーソル移動は許可しない
					if (key_map.x < 0) { //負報なら次にワープ装置を見つけて中継座標に設定する
						key_map.x *= -1;
						key_map.y *= -1;
						ply_next_pos_set(app, key_map.x, key_map.y, worp_worp_no); //ワープに移動する場合には、位置データに追加しなければならない
						
						// A warp relay point is not shown as the tapped target.
						app.ply_next_pos_disp_x = -1;
						app.ply_next_pos_disp_y = -1;
					} else {
						ply_next_pos_set(app, key_map.x, key_map.y, worp_worp_no);
					}
					cx = key_map.x;
					cy = key_map.y;
					key_map = GSYS.next_map_posi_ctrl(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]); //現在地を取得して経路探索に追い越されないように連絡する
					if (key_map.x != -1) {
						// -2 keeps the display on the tapped tile while the route's first step is
						// set.
						ply_next_pos_set(app, key_map.x, key_map.y, -2);
					}
					app.ply_next_pos_wait = 0;
					app.ply_next_pos_set_wait = 8; //タッチ後移動を再開するまで少し止める
				} else {
					// A rejected route also forgets the touch, so the same point is not retried on
					// the next frame.
					last_touch_pos_x[0] = last_touch_pos_y[0] = -1;
					touch_pos_x[0] = touch_pos_y[0] = -1;
				}
			}
			
			// While ply_next_pos_wait is non-zero, the route search is reset and the touch is
			// dropped.
			if (app.ply_next_pos_wait != 0) {
				GSYS.route_ctrl_init(0);
				touch_pos_x[0] = -1;
				touch_pos_y[0] = -1;
			}
		}
		// Reads as (no target and on a tile boundary) or (target reached): the next waypoint is
		// then fetched. A -1 waypoint resets the route, and a waypoint equal to the current tile
		// changes nothing.
		if ((app.ply_next_pos_x == -1 || app.ply_next_pos_y == -1) && ((app.gchr_x[app.plyIdx] % KEY_DIR_16) == 0) && ((app.gchr_y[app.plyIdx] % KEY_DIR_16) == 0) || (app.ply_next_pos_x == app.gchr_x[app.plyIdx] && app.ply_next_pos_y == app.gchr_y[app.plyIdx])) {
			put_map = GSYS.next_map_posi_ctrl(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
			if (put_map.x != -1) { //タッチした時刻に補正
				if (put_map.x != ((app.gchr_x[app.plyIdx] / KEY_DIR_16) * KEY_DIR_16) || put_map.y != ((app.gchr_y[app.plyIdx] / KEY_DIR_16) * KEY_DIR_16)) {
					ply_next_pos_set(app, put_map.x, put_map.y, -2);
				}
			} else {
				ply_next_pos_set(app, put_map.x, put_map.y, -3); //経路探索をリセットする
			}
		}
		// Route keys are generated only when no key came in this frame. A manual key, or a pending
		// wait, while a target exists cancels the route and calls route_ctrl_init with 1.
		if (mjoy == 0 && app.ply_next_pos_wait == 0) {
			mjoy = ply_next_pos_key_get(app);
		} else if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1) {
			/* 強制キーが入力された */
			ply_next_pos_init(app);
			GSYS.route_ctrl_init(1);
		}
		// ply_next_pos_key mirrors mjoy only while a target exists. Otherwise the display target
		// and talk id are cleared.
		if (app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1) {
			app.ply_next_pos_disp_x = -1;
			app.ply_next_pos_disp_y = -1;
			app.ply_next_talk_id = -1;
		} else {
			app.ply_next_pos_key = mjoy; 
		}
	}
	
	//以下、マス目移動専用
	void ply_next_pos_set2(GameLib app, int x, int y, int talk_id)
	{
		// In tile-step mode the target and the displayed target are always the same.
		app.ply_next_pos_x = (short)x;
		app.ply_next_pos_y = (short)y;
		app.ply_next_pos_disp_x = app.ply_next_pos_x;
		app.ply_next_pos_disp_y = app.ply_next_pos_y;
		app.ply_next_talk_id = (short)talk_id;
	}
	
	void ply_next_pos_add(GameLib app, int ofx, int ofy)
	{
		// Shifts the target and its display together, for example when the map scrolls under it.
		app.ply_next_pos_x += (short)ofx;
		app.ply_next_pos_y += (short)ofy;
		app.ply_next_pos_disp_x += (short)ofx;
		app.ply_next_pos_disp_y += (short)ofy;
	}
	
	void ply_next_pos_init2(GameLib app)
	{
		if (app.sys_save[KEY_DIR_16] == 0) {
			route_move = 0;
			app.ply_next_pos_before_x = -1;
			app.ply_next_pos_before_y = -1;
		}
		
		app.ply_next_pos_x = -1;
		app.ply_next_pos_y = -1;
		
		app.ply_next_pos_disp_x = -1;
		app.ply_next_pos_disp_y = -1;
		app.ply_next_talk_id = -1;
		
		app.ply_next_pos_key = 0;
		
		app.ply_next_move_not_cnt = 0;
	}
	
	/// <summary>
	/// Unlike ply_next_pos_key_get, both axes can be set at once, giving diagonal bits such as 128
	/// | 8.
	/// </summary>
	int ply_next_pos_key_get2(GameLib app)
	{
		int key_flg = 0;
		int spd = app.gchr_spd[app.plyIdx];
		
		if (app.ply_next_pos_x >= 0) {
			int ofs_x = app.ply_next_pos_x - app.gchr_x[app.plyIdx];
			if (ofs_x <= -spd)
				key_flg |= 128;
			else if (ofs_x >= spd)
				key_flg |= 64;
		}
		if (app.ply_next_pos_y >= 0) {
			int ofs_y = app.ply_next_pos_y - app.gchr_y[app.plyIdx];
			if (ofs_y <= -spd)
				key_flg |= 1;
			else if (ofs_y >= spd)
				key_flg |= 8;
		}
		return key_flg;
	}
	
	//方向キーが押された時
	void touch_pos_chg_key2(GameLib app, ref int mjoy, int spd)
	{
		int worp_worp_no = -1;
		int x, y, atr;
		app.ply_next_pos_key = 0;
		if (flick_end_flg != 0 && touch_pos_x[0] == -1) { //フリック終了した位置を設定する
			if (last_touch_pos_x[0] != -1) {
				touch_pos_x[0] = last_touch_pos_x[0];
				touch_pos_y[0] = last_touch_pos_y[0];
			}
		}
		
		if (touch_pos_x[0] != -1 && flick_start_x[0] == -1) { //タッチでしか影響を及ぼさないように
			// No zoom correction is applied here, and the tap is used directly as the target tile.
			x = (touch_pos_x[0] + app.scr_x) / 60 * 60;
			y = (touch_pos_y[0] + app.scr_y) / 60 * 60;
			
			atr = map_hit_get(app, app.plyIdx, x / 60, y / 60, 0);
			if (app.scr_flg[KEY_DIR_23] == 0) {
				worp_worp_no = chr_hit_chk(app, app.plyIdx, (short)x, (short)y, 0);
				if (worp_worp_no < 0) {
					if (atr >= app.atrWlk[1]) { //挑戦者は行けて通常の侵入不可部分は行けない
						// A blocked tile with no character is marked 9999 here, where the route
						// version leaves it -1.
						worp_worp_no = 9999;
					} else {
						int worp_idx;
						worp_idx = gctrl_worp_idx_search(app, app.plyIdx, (short)x, (short)y);
						if (worp_idx >= 0) //ワープ発見
						{
							worp_worp_no = 1000 + worp_idx;
						}
					}
				} else if (app.scr_hensu[460] <= 0) { //魔界以外の仲間キャラの場合は触れない
					if (worp_worp_no == 1) {
						if (atr >= app.atrWlk[1]) { //挑戦者は行けて通常の侵入不可部分は行けない
							worp_worp_no = 9999;
						} else {
							worp_worp_no = -1;
						}
					}
				}
			} else {
				if (atr >= app.atrWlk[1]) { //挑戦者は行けて通常の侵入不可部分は行けない
					worp_worp_no = 9999;
				}
			}
			if (app.ply_next_pos_wait == 0) { //移動中はカーソル移動は許可しない
				ply_next_pos_set(app, x, y, worp_worp_no);
			} else {
				touch_pos_x[0] = -1;
				touch_pos_y[0] = -1;
			}
		}
		// An axis closer than spd is marked done by setting it to -1. Once both are -1, the
		// display is cleared below.
		if (mjoy == 0) {
			if (app.ply_next_pos_x >= 0) {
				int ofs_x = app.ply_next_pos_x - app.gchr_x[app.plyIdx];
				if (ofs_x <= -spd)
					mjoy |= 128;
				else if (ofs_x >= spd)
					mjoy |= 64;
				else
					app.ply_next_pos_x = -1;
			}
			if (app.ply_next_pos_y >= 0) {
				int ofs_y = app.ply_next_pos_y - app.gchr_y[app.plyIdx];
				if (ofs_y <= -spd)
					mjoy |= 1;
				else if (ofs_y >= spd)
					mjoy |= 8;
				else
					app.ply_next_pos_y = -1;
			}
		} else if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1) {
			ply_next_pos_init2(app);   /* 強制キーが入力された */
		}
		
		if (app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1) {
			app.ply_next_pos_disp_x = -1;
			app.ply_next_pos_disp_y = -1;
			app.ply_next_talk_id = -1;
		} else {
			app.ply_next_pos_key = mjoy;
		}
	}
}

/* --- name_input --- */
partial class gameSystem
{
	void name_input_init(GameLib app, int chr)
	{

		app.sftKeyChg = 3;//編成用のフラグを利用して入力させる

		//キャラフェイスを使用して描画したいので
		if (chr < 4) {
			// chr below 4 is converted with btl_narabi_idx_get before picking the face. Higher
			// values are used as they are.
			app.show_chr = (sbyte)btl_narabi_idx_get(app, chr);
		} else {
			app.show_chr = (sbyte)chr;
		}
		TextInput.Init(get_chr_name(app, app.show_chr));


		// The drop-down list is set up only for character 0 while scr_hensu[3505] is 0.
		if (chr == 0 && app.scr_hensu[3505] == 0) {
			DropDown.Init(2, japan);
		}

		app.name_input_end_chk = 0;
		app.selPos = 0;
		app.selGrp = chr;
		app.selEqu = 0;
		app.selUse = 0;
		app.name_menu_input_mode = false;
		
		app.player_max = (sbyte)player_num_get(app);
		// selGrp -1 uses the selection control and input mode 0. Any other value uses mode 1.
		if (app.selGrp == -1)
			sel_ctrl_init(app, 1, app.selEqu, app.player_max);
		
		TextInput.Mode = (app.selGrp == -1) ? 0 : 1;
		DropDown.Mode = (app.selGrp == -1) ? 0 : 1;
				
		name_bup_init(app, chr);
	}

	void menu_name_input_init(GameLib app, int chr)
	{
		app.sftKeyChg = 3;//編成用のフラグを利用して入力させる
		// The back key is the entry's own (name_input_ctrl1/2): the menu's back does not close it.
		menu_ret_cancel_flg = 1;
		
		TextInput.Init(get_chr_name(app, chr));

		if (app.scr_hensu[3505] == 0 && chr == 0) {
			DropDown.Init(2, japan);
		}
		app.name_input_end_chk = 0;
		app.selPos = 0;
		app.selGrp = chr;
		app.selEqu = 0;
		app.selUse = 0;

		app.player_max = (sbyte)player_num_get(app);

		TextInput.Mode = (app.selGrp == -1) ? 0 : 1;
		// Unlike name_input_init, the drop-down is also in mode 0 for any character other than 0.
		DropDown.Mode = ((chr != 0) || app.selGrp == -1) ? 0 : 1;
		
		app.name_menu_input_mode = true;
		
		name_bup_init(app, chr);
		// Pushes the name-entry control, draw and return handlers onto the menu stack, so this
		// must run after the state above is ready.
		add_menu(menu_name_input_ctrl, menu_name_input_draw, menu_name_input_ret);	//メニュー情報を追加
	}
	
	void name_bup_init(GameLib app, int chr)
	{
		// Loads the bust-up at once, unlike the counted load in menu_stat_img_load. Any chr
		// outside 0 to 3 loads nothing but still zeroes bup_read_img_idx.
		app.bup_read_img_idx = 0;
		switch (chr) {
		case 0:
			image_ptn_set_name_png(app, "set1", 4, bup00_ptn, 775, 0, KEY_ALL_WORK_IDX);
			app.bup_read_idx = 0;
			break;
		case 1:
			image_ptn_set_name_png(app, "set1", 4, bup01_ptn, 829, 1, KEY_ALL_WORK_IDX);
			app.bup_read_idx = 1;
			break;
		case 2:
			image_ptn_set_name_png(app, "set1", 4, bup02_ptn, 883, 2, KEY_ALL_WORK_IDX);
			app.bup_read_idx = 2;
			break;
		case 3:
			image_ptn_set_name_png(app, "set1", 4, bup03_ptn, 937, 3, KEY_ALL_WORK_IDX);
			app.bup_read_idx = 3;
			break;
		}
	}
	
	void name_input_ctrl(GameLib app, int input_mode)
	{
		if (input_mode == 0)
			app.cptDrw |= 65536;	//ドロップダウンリストを最前線で表示する
		// Dispatches on the mode set at init, 0, 1 or 2. Any other value does nothing this frame.
		switch (TextInput.Mode) {
		case 0:
			name_input_ctrl0(app, input_mode);
			break;
		case 1:
			name_input_ctrl1(app);
			break;
		case 2:
			name_input_ctrl2(app);
			break;
		}
	}
}
