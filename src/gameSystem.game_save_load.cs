/*
 * Draws map overlays and the title logo, saves and loads game slots, and runs the share dialog. A
 * save copies 7000 byte flags (scr_flg) and 6000 short variables (scr_hensu) into the mem_ copies
 * and into one 19000-byte buffer per slot; a load clears both arrays, refills them from that
 * buffer and then rebuilds derived state. scr_hensu[460] serves as the current map index
 * throughout. The world-map vehicle helpers read and write flags and variables through the two
 * world_ride tables. twitter_req arms the state machine that twitter_ctrl then steps once per
 * frame.
 */
using GTEXT;
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
public partial class gameSystem{
	// Fields first used in this file (their declarations were missing).
	static int back_sys_key_mode;
	/// <summary>
	/// When true, the next save of a slot other than 3 calls kakin_point_update once and clears it.
	/// </summary>
	bool kakin_point_henkou;
	/// <summary>
	/// Prefix joined straight onto the save file name in quick_save_chk, so it must already end
	/// with a path separator.
	/// </summary>
	string mem_path;
	/// <summary>
	/// Which share text twitter_ctrl sends: 0 daily, 1 or 2 gacha rarity, 4 to 7 fixed point
	/// rewards; other values send nothing.
	/// </summary>
	int twitter_req_mode;
	int twitter_req_time;
	int twitter_sel_idx;
	// The world map's vehicles, as B_OFF and scr_flg_set keep them: the flag of each (1 ship, 2
	// airship, 3 dragon) that it stands on the world map; the variables of the place of each (x, y
	// of 0 ship, 1 airship, 2 dragon), then the flag of its facing (6 + vehicle). -1 none.
	private short[] world_ride_map_flg_idx_tbl = { -1, 54, 58, 65 };
	/// <summary>
	/// Entries 4, 5 and 8 are -1, so the dragon has no position or facing and reads as 0.
	/// </summary>
	private short[] world_ride_pos_idx_tbl = { 414, 415, 405, 406, -1, -1, KEY_DIR_25, KEY_DIR_26, -1 };
	/// <summary>
	/// Row per bup_chr of {face x, face y, mouth x, mouth y}; row 10 is used instead for bup_chr 7
	/// when face_type is 10 or more.
	/// </summary>
	private short[][] face_pos_tbl;
	/// <summary>
	/// Offsets from a portrait's base pattern: face_type - 1 for faces, 18 + mouth_type - 1 for
	/// mouths, 36 + face_type when tere_type is set.
	/// </summary>
	private short[] face_ptn_ofs_tbl;
	/// <summary>
	/// Only entry 0 is read, since weapons sit in row 1 of item_icon_idx_tbl and get_item_icon
	/// reads entry i - 1.
	/// </summary>
	private short[] rwep_icon_tbl;
	// Areas whose upper half is drawn over the characters (flag, map, ..., stop areas from 5 on):
	// none on the first map.
	private int[][] top_half_area_tbl = { };
	// The data files of each map place (gctrl_map_idx_get), by type: 0 tiles, 3 scroll stops,
	// 4 warps, 5 monsters, 7 heights; "" none. Place 0 is map 0 (the world map), place 1 the first map,
	// map 1, place 2 map 2, place 3 map 3.
	private string[][] map_ptn_file_tbl = {
		new string[] { "map/map00_ptn", "", "", "map/map00_stop", "map/map01_warp", "", "", "map/map00_height" },
		new string[] { "map/map01_ptn", "", "", "map/map01_stop", "map/map01_warp", "", "", "map/map01_height" },
		new string[] { "map/map02_ptn", "", "", "map/map02_stop", "map/map01_warp", "map/map02_emy", "", "map/map02_height" },
		new string[] { "map/map03_ptn", "", "", "map/map03_stop", "map/map01_warp", "", "", "map/map03_height" },
	};
	// The rarity names the gacha share texts read (at rarity + 1); the strings are not in the
	// sources, so each reads as its own name.
	private string[] gatya_rare_str_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 5), i => "gatya_rare_str_tbl" + i));
	// The icon pattern of each item range {pattern, first, past the last} (items, weapons, armour,
	// the rest, key items), and of single items {item, pattern} (none).
	private short[,] item_icon_idx_tbl = { { 40, 0, 90 }, { 41, 90, 170 }, { 42, 170, 226 }, { 43, 226, 330 }, { 44, 330, 392 } };
	/// <summary>
	/// Empty, so the special-icon search in get_item_icon never finds a match.
	/// </summary>
	private short[][] item_tokubetu_icon_tbl = new short[0][];
	/// <summary>
	/// Darkens the screen for the top-object layer when it is on and flag 139 is clear. Mode 1
	/// fades in: sub_time 6 gives 3*10*255/100 = 76 as the alpha byte of black. Mode 3 holds for 10
	/// ticks and then fades out: sub_time 14 gives (5-2)*10*255/100 = 76. Mode 2 uses a fixed
	/// half-alpha black.
	/// </summary>
	private void map_top_obj_draw2(gameSystem.GameLib app)
	{
		int num = 0;
		int num2 = 0;
		int num3 = 0;
		if (app.map_top_obj_on != 0 && app.scr_flg[139] == 0)
		{
			if (app.map_top_obj_mode == 1)
			{
				num = app.map_top_obj_sub_time / 2;
				// The shift binds tighter than |, so the computed alpha is moved into the top byte
				// of a black ARGB colour.
				this.fillRectRGB(-this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 0 | num * 10 * 255 / 100 << 24, 0, 1);
			}
			else if (app.map_top_obj_mode == 3)
			{
				num = 0;
				if (app.map_top_obj_sub_time >= 10)
				{
					num = (app.map_top_obj_sub_time - 10) / 2;
				}
				this.fillRectRGB(-this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 0 | (5 - num) * 10 * 255 / 100 << 24, 0, 1);
			}
			else if (app.map_top_obj_mode == 2)
			{
				this.fillRectRGB(-this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 2130706432, 0, 1);
			}
			this.clip_enable_flg = false;
			for (int i = 0; i < 400; i++)
			{
				if (app.map_top_obj_use[i] >= 0 && app.map_top_obj_use[i] == 3)
				{
					// Object positions are fixed point with 65535 units to a pixel.
					num2 = app.map_top_obj_x[i] / 65535;
					num3 = app.map_top_obj_y[i] / 65535;
				}
			}
			this.clip_enable_flg = true;
		}
	}
	/// <summary>
	/// Scrolls top objects in use state 0 by whole pixels, in the same 65535 fixed-point scale. It
	/// acts only while the map index is 0 or below.
	/// </summary>
	private void map_top_obj_ofs_add(gameSystem.GameLib app, int ofx, int ofy)
	{
		if (app.scr_hensu[460] <= 0 && app.map_top_obj_on != 0 && app.scr_flg[139] == 0)
		{
			for (int i = 0; i < 400; i++)
			{
				if (app.map_top_obj_use[i] >= 0 && app.map_top_obj_use[i] == 0)
				{
					app.map_top_obj_x[i] += ofx * 65535;
					app.map_top_obj_y[i] += ofy * 65535;
				}
			}
		}
	}
	/// <summary>
	/// Finds the first table entry for the current map whose flag is set (a negative flag means
	/// always) and which lists the player's stop area from element 5 onward. It then fills the
	/// screen with that entry's colour, alpha percent and alpha mode. With the table empty, nothing
	/// is drawn.
	/// </summary>
	private void top_half_draw(gameSystem.GameLib app)
	{
		int num = this.map_stop_area_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
		int num2 = this.top_half_area_tbl.Length;
		for (int i = 0; i < num2; i++)
		{
			if (this.top_half_area_tbl[i][1] == (int)app.scr_hensu[460])
			{
				if (this.top_half_area_tbl[i][0] < 0 || app.scr_flg[this.top_half_area_tbl[i][0]] != 0)
				{
					int num3 = this.top_half_area_tbl[i].Length;
					int j;
					for (j = 5; j < num3; j++)
					{
						if (this.top_half_area_tbl[i][j] == num)
						{
							break;
						}
					}
					if (j < num3)
					{
						this.shared_data.alpha_mode = (sbyte)this.top_half_area_tbl[i][4];
						this.fillRectRGB(-this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, this.top_half_area_tbl[i][2] | this.top_half_area_tbl[i][3] * 255 / 100 << 24, 0, 1);
						// Resets the alpha mode so that later draws are unaffected.
						this.shared_data.alpha_mode = 0;
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Player pattern is 56 plus the character, so chr 2 gives 58.
	/// </summary>
	private short get_ply_ptn(gameSystem.GameLib app, int chr)
	{
		short result = (short)(56 + chr);
		return result;
	}
	private int item_icon_ptn_get(gameSystem.GameLib app, int item_no)
	{
		int result = this.get_item_icon(item_no);
		return result;
	}
	private void draw_title_init(gameSystem.GameLib app)
	{
		int[] array = new int[]
		{
			200,
			400,
			600,
			800
		};
		long num = app.srnd_x[0];
		long num2 = app.srnd_y[0];
		long num3 = app.srnd_z[0];
		long num4 = app.srnd_w[0];
		int millisecond = DateTime.Now.Millisecond;
		int num5 = millisecond % 100;
		for (int i = 0; i < num5; i++)
		{
			this.srnd(app);
		}
		app.srnd_x[0] = num;
		app.srnd_y[0] = num2;
		app.srnd_z[0] = num3;
		app.srnd_w[0] = num4;
	}
	/// <summary>
	/// Draws the title background stretched to 1386x720 on wide screens (x -213) or 1136x720
	/// otherwise (x -88). It then reveals logo 566 column by column, then draws image 3 at the
	/// bottom except in phase 57.
	/// </summary>
	private void draw_title(gameSystem.GameLib app)
	{
		int num = 2048;
		int num2 = 10;
		this.clip_enable_flg = false;
		if (this.ScreenWidth1136OverChk())
		{
			this.SprReqSubF(this.shared_data.all_img[2], -213, -40, -1, -1, -1, -1, 0, 0, 1386f / (float)this.Iget_image_width(2), 720f / (float)this.Iget_image_height(2), 0, -1, 0, 100, 100);
		}
		else
		{
			this.SprReqSubF(this.shared_data.all_img[2], -88, -40, -1, -1, -1, -1, 0, 0, 1136f / (float)this.Iget_image_width(2), 720f / (float)this.Iget_image_height(2), 0, -1, 0, 100, 100);
		}
		this.clip_enable_flg = true;
		if (app.logo_cnt != -1)
		{
			int num3 = 2264;
			app.logo_cnt++;
			int num4 = 0;
			// Logo pattern 2264 holds x, y, width and height; the width is split into 10-pixel
			// columns, so a width of 95 gives 10 columns with a last column 5 pixels wide.
			int num5 = (int)(app.all_ptn[num3 + 2] + 9) / 10;
			for (int i = 0; i < num5; i++)
			{
				if (app.logo_cnt > i)
				{
					// Column i starts at logo_cnt i+1 and gains 2 percent of alpha per frame, so
					// it becomes opaque when logo_cnt reaches i+51.
					int num6 = (app.logo_cnt - i) * 2;
					if (num6 > 100)
					{
						// Earlier columns are always further along, so num4 ends as the count of
						// leading opaque columns, which are drawn below as one strip.
						num4 = i + 1;
						if (num4 * 10 >= (int)app.all_ptn[num3 + 2])
						{
							// After the last column (i 9 at logo_cnt 60 in the 95-pixel example),
							// logo_cnt becomes -1 and later frames draw the whole pattern at once.
							app.logo_cnt = -1;
						}
					}
					else
					{
						int sw = 10;
						if (i * 10 + 10 > (int)app.all_ptn[num3 + 2])
						{
							sw = (int)app.all_ptn[num3 + 2] - i * 10;
						}
						this.SprReqSub(this.shared_data.all_img[(int)app.all_idx[566]], 480 - (int)app.all_ptn[num3 + 2] / 2 + i * 10, -this.screen_ofy + num2, (int)app.all_ptn[num3] + i * 10, (int)app.all_ptn[num3 + 1], sw, (int)app.all_ptn[num3 + 3], 0, 0, 100, 100, 0, -1, 0, num6, 100);
					}
				}
			}
			if (num4 > 0)
			{
				this.SprReqSub(this.shared_data.all_img[(int)app.all_idx[566]], 480 - (int)app.all_ptn[num3 + 2] / 2, -this.screen_ofy + num2, (int)app.all_ptn[num3], (int)app.all_ptn[num3 + 1], num4 * 10, (int)app.all_ptn[num3 + 3], 0, 0, 100, 100, 0, -1, 0, 100, 100);
			}
		}
		else
		{
			this.draw_ptn(app, 566, 480 - this.get_ptn_width(app, 566) / 2, -this.screen_ofy + num2);
		}
		if (app.gamPha != 57)
		{
			this._drawImageNum(app, 3, 480 - this.Iget_image_width(3) / 2, 610 + this.screen_ofy - this.iPhoneXCenter1Get());
		}
	}
	/// <summary>
	/// Writes save slot save_no and returns the data_idx_save result, or -1 on failure. Slots 0 to
	/// 3 map to data index 2 to 5, and slots 4 and up to index 7 and up (4 gives 7). Slot 3 goes to
	/// index 5, the number quick_save_chk looks for in its file name. Slot 3 also keeps the live
	/// player position and skips the quest update and most of the system save.
	/// </summary>
	private int game_save(gameSystem.GameLib app, long timew, int save_no)
	{
		int num = 1;
		int[] array = new int[]
		{
			0,
			5
		};
		int num2;
		if (save_no <= 3)
		{
			num2 = array[0] + save_no;
		}
		else
		{
			num2 = array[1] + (save_no - 3 - 1);
		}
		app.startGameTime = this.currentTimeMillis();
		// The 64-bit time is split into four 16-bit parts in variables 441 to 444.
		app.scr_hensu[441] = (short)(timew & 65535L);
		app.scr_hensu[442] = (short)(timew >> 16 & 65535L);
		app.scr_hensu[443] = (short)(timew >> 32 & 65535L);
		app.scr_hensu[444] = (short)(timew >> 48 & 65535L);
		// Then hours and leftover seconds: 7,384,000 ms is 7384 s, which stores 2 in 445 and 184
		// in 446.
		timew /= 1000L;
		app.scr_hensu[445] = (short)(timew / 3600L);
		timew %= 3600L;
		app.scr_hensu[446] = (short)timew;
		this.sp_chr_save(app, (int)app.scr_hensu[460], (int)app.scr_hensu[461]);
		// The floor-damage state is stored only when a pattern is active, so older values remain
		// otherwise.
		if (app.yuka_dam_ptn != -1)
		{
			app.scr_hensu[1244] = app.yuka_dam_posx;
			app.scr_hensu[1245] = app.yuka_dam_posy;
			app.scr_hensu[1243] = app.yuka_dam_ptn;
		}
		if (save_no != 3)
		{
			app.scr_hensu[926] = this.get_now_quest(app, app.scr_flg, 0);
		}
		// The mem_ copies take the full state before the slot-3 position fix below, which is why
		// that fix writes both arrays.
		for (int i = 0; i < 7000; i++)
		{
			app.mem_flg[i] = app.scr_flg[i];
		}
		for (int j = 0; j < 6000; j++)
		{
			app.mem_hensu[j] = app.scr_hensu[j];
		}
		if (save_no == 3)
		{
			if (app.clr_save_flg == 0)
			{
				app.mem_hensu[455] = (app.scr_hensu[455] = app.gchr_object_x[app.plyIdx]);
				app.mem_hensu[456] = (app.scr_hensu[456] = app.gchr_object_y[app.plyIdx]);
				app.mem_hensu[1271] = (app.scr_hensu[1271] = (short)app.gchr_muki[app.plyIdx]);
			}
		}
		else
		{
			// Other slots pass the stored position and facing to q_save rather than the live ones.
			this.q_save(app, (int)app.scr_hensu[455], (int)app.scr_hensu[456], (int)app.scr_hensu[1271]);
		}
		// Buffer layout: 7000 flag bytes from offset 0, then 6000 shorts as 12000 bytes from
		// offset 7000, for 19000 in all.
		this.data_move_byte2byte(app.any_buff, app.scr_flg, 0, 0, 7000);
		this.data_move_short2byte(app.any_buff, app.scr_hensu, 7000, 0, 6000);
		int num3 = this.data_idx_save(app, app.any_buff, 2 + num2, 0, 19000);
		if (save_no < 3 || save_no > 3)
		{
			// Once item 364 is held at save time, sys_save[140] stays set, and game_load uses it
			// to give the item back.
			if (app.sys_save[140] == 0 && this.get_have_item_num(app, 364, 0) != 0)
			{
				app.sys_save[140] = 1;
			}
			if (save_no < 3)
			{
				app.sys_save[4] = (sbyte)save_no;
			}
			else
			{
				// The last-used slot skips slot 3, so slot 4 is recorded as 3.
				app.sys_save[4] = (sbyte)(save_no - 1);
			}
			this.data_idx_save(app, app.sys_save, 0, 0, 356);
			this.data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
			if (this.kakin_point_henkou)
			{
				this.kakin_point_henkou = false;
				this.kakin_point_update(app);
			}
		}
		else if (save_no == 3 && num3 > 0)
		{
			// Slot 3 only marks sys_save[17], and only when the write returned a positive value.
			app.sys_save[17] = 1;
			this.data_idx_save(app, app.sys_save, 0, 0, 356);
		}
		if (num3 < 0 || num < 0)
		{
			num3 = -1;
		}
		return num3;
	}
	/// <summary>
	/// Loads slot load_no using the same slot-to-index mapping as game_save, then rebuilds the
	/// derived state. Both flag and variable arrays and their mem_ copies are zeroed first, so
	/// anything the buffer does not set reads as 0.
	/// </summary>
	private void game_load(gameSystem.GameLib app, int load_no)
	{
		int[] array = new int[]
		{
			0,
			5
		};
		int num;
		if (load_no <= 3)
		{
			num = array[0] + load_no;
		}
		else
		{
			num = array[1] + (load_no - 3 - 1);
		}
		for (int i = 0; i < 7000; i++)
		{
			app.mem_flg[i] = (app.scr_flg[i] = 0);
		}
		for (int j = 0; j < 6000; j++)
		{
			app.mem_hensu[j] = (app.scr_hensu[j] = 0);
		}
		this.data_idx_load(app, app.any_buff, 2 + num, 19000);
		this.data_move_byte2byte(app.scr_flg, app.any_buff, 0, 0, 7000);
		this.data_move_byte2short(app.scr_hensu, app.any_buff, 0, 7000, 6000);
		if (app.sys_save[140] != 0 && this.get_have_item_num(app, 364, 0) == 0)
		{
			this.item_chk(app, 364, 1);
		}
		// Items 368 and 387 are overwritten from the ticket count and sys_save[193] rather than
		// taken from the save.
		this.item_dat_set2(app, 368, this.GetTicket(app));
		this.item_dat_set2(app, 387, (int)app.sys_save[193]);
		if (app.sys_save[30] == 0)
		{
			// Snaps the player and vehicle positions down to multiples of 60: 437 becomes 420.
			// Variables 414/415 and 405/406 are the ship and airship x and y in
			// world_ride_pos_idx_tbl.
			app.scr_hensu[455] = (short)(app.scr_hensu[455] / 60 * 60);
			app.scr_hensu[456] = (short)(app.scr_hensu[456] / 60 * 60);
			app.scr_hensu[414] = (short)(app.scr_hensu[414] / 60 * 60);
			app.scr_hensu[415] = (short)(app.scr_hensu[415] / 60 * 60);
			app.scr_hensu[405] = (short)(app.scr_hensu[405] / 60 * 60);
			app.scr_hensu[406] = (short)(app.scr_hensu[406] / 60 * 60);
			if (app.scr_flg[37] == 0 && app.scr_hensu[431] != -1)
			{
				app.scr_flg[74] = 1;
			}
		}
		this.rireki_trophy_housyuu_init(app);
		// Flags 29 and 185 are recomputed on every load from crack_flg and sys_save[32], whatever
		// the save held.
		if (this.shared_data.crack_flg == 0)
		{
			app.scr_flg[29] = 0;
		}
		else
		{
			app.scr_flg[29] = 1;
		}
		app.scr_hensu[39] = 0;
		app.scr_flg[185] = 0;
		if (this.shared_data.crack_flg != 0)
		{
			app.scr_flg[185] = 2;
		}
		else if (app.sys_save[32] != 0)
		{
			app.scr_flg[185] = 1;
		}
		if (load_no < 3 || load_no > 3)
		{
			// For slots other than 3, the mem_ arrays stay zeroed, while slot 3 copies the loaded
			// state into them before load_set.
			this.load_set(app, false);
		}
		else
		{
			for (int k = 0; k < 7000; k++)
			{
				app.mem_flg[k] = app.scr_flg[k];
			}
			for (int l = 0; l < 6000; l++)
			{
				app.mem_hensu[l] = app.scr_hensu[l];
			}
			this.load_set(app, true);
		}
		// These runs after load_set so that its work sees the loaded state before the quest,
		// trophy and daily resets.
		game_q_save_flg = 1L;
		app.bk_layer_zoom = 0f;
		app.game_load_flg = 1;
		this.quest_clear_reset(app);
		this.trophy_data_chk(app, -1);
		this.day_quest_reset(app);
	}
	/// <summary>
	/// Returns 1 if the file savedata5 exists under mem_path, else 0.
	/// </summary>
	private int quick_save_chk(gameSystem.GameLib app)
	{
		int result = 0;
		string path = this.mem_path + string.Format("savedata{0}", 5);
		if (System.IO.File.Exists(path))
		{
			result = 1;
		}
		return result;
	}
	/// <summary>
	/// A held direction (key_deg not -1) or a move key skips the wait; otherwise a 40-frame wait
	/// starts at full alpha.
	/// </summary>
	private void cock_half_wait_init(gameSystem.GameLib app)
	{
		if (this.shared_data.key_deg != -1 || this.icade_move_key_on())
		{
			app.cock_half_wait = 0;
		}
		else
		{
			app.cock_half_wait = 40;
			app.cock_draw_alpha = 100;
		}
	}
	/// <summary>
	/// Returns 1 without reading for a table entry of "", so missing data types count as success;
	/// otherwise returns file_read's result for up to 524288 bytes. Place 0, type 5 gives 1, while
	/// place 2 reads its monster file.
	/// </summary>
	private int map_data_read(gameSystem.GameLib app, int type, int idx, sbyte[] data)
	{
		int result = -1;
		if (this.map_ptn_file_tbl[idx][type].Length > 0)
		{
			result = this.file_read(this.map_ptn_file_tbl[idx][type], data, 0, 524288, 0);
		}
		else
		{
			result = 1;
		}
		return result;
	}
	/// <summary>
	/// Draws the pad-change button as a 70x70 box at the lower right, with pattern 182 centred at
	/// 65 percent. After the wait, the box call gets 38 and its return value shifts the icon on
	/// both axes.
	/// </summary>
	private void pad_chg_draw(gameSystem.GameLib app, int alpha)
	{
		int num = 65;
		if (app.key_pad_chg_draw != 0 && app.menu_open_flg > 0)
		{
			int x = 796 + this.screen_ofx - this.iPhoneXCenter0Get();
			int y = 356 + this.screen_ofy;
			int num2 = this.get_ptn_width(app, 182) * num / 100;
			int num3 = this.get_ptn_height(app, 182) * num / 100;
			if (app.pad_chg_wait > 0)
			{
				this.draw_win_cur_area(app, x, y, 70, 70, 128, 0, 100, alpha, 0);
				this.draw_ptn_sub2(app, 182, x + 35 - num2 / 2, y + 35 - num3 / 2, num, num, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
			}
			else
			{
				int x2 = this.draw_win_cur_area(app, x, y, 70, 70, 128, 0, 100, alpha, 38);
				num2 = this.get_ptn_width(app, 182) * num / 100;
				num3 = this.get_ptn_height(app, 182) * num / 100;
				this.draw_ptn_sub2(app, 182, x + 35 - num2 / 2 + x2, y + 35 - num3 / 2 + x2, num, num, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
			}
		}
	}
	/// <summary>
	/// Switches the pad mode on a button press when no move target is set. pad_chg_wait of 5 blocks
	/// a repeat, since this needs it at 0.
	/// </summary>
	private void pad_chg_chk(gameSystem.GameLib app)
	{
		if (app.key_pad_chg_draw != 0 && app.pad_chg_wait == 0 && app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1 && app.menu_open_flg == 1 && app.sys_save[31] == 0 && (app.joy & 274877906944L) != 0L)
		{
			this.snd_req_sub(app, 24, 1);
			this.ply_next_pos_init(app);
			this.GSYS.route_ctrl_init(1);
			zoom_tx = (zoom_ty = -1);
			// A mode of 1 or below becomes sys_save[42] + 2 (1 gives 3); any higher mode goes back
			// to sys_save[62].
			if (app.sys_save[28] <= 1)
			{
				app.sys_save[28] = (sbyte)(app.sys_save[42] + 2);
			}
			else
			{
				app.sys_save[28] = app.sys_save[62];
			}
			app.pad_chg_wait = 5;
			if (gameSystem.back_sys_key_mode != -1)
			{
				gameSystem.back_sys_key_mode = (int)app.sys_save[28];
			}
		}
	}
	/// <summary>
	/// Marks every slot empty with -1 in both columns and resets the count.
	/// </summary>
	private void eat_data_init(gameSystem.GameLib app)
	{
		for (int i = 0; i < app.eat_keep_data.GetLength(0); i++)
		{
			app.eat_keep_data[i, 0] = -1;
			app.eat_keep_data[i, 1] = -1;
		}
		app.eat_keep_max = 0;
	}
	private void que_data_init(gameSystem.GameLib app)
	{
		for (int i = 0; i < app.que_keep_data.GetLength(0); i++)
		{
			app.que_keep_data[i, 0] = -1;
			app.que_keep_data[i, 1] = -1;
		}
		app.que_keep_max = 0;
	}
	/// <summary>
	/// Appends mode and idx; once all rows are used, further calls are dropped.
	/// </summary>
	private void set_eat_data(gameSystem.GameLib app, int mode, int idx)
	{
		if (app.eat_keep_max < app.eat_keep_data.GetLength(0))
		{
			app.eat_keep_data[app.eat_keep_max, 0] = mode;
			app.eat_keep_data[app.eat_keep_max, 1] = idx;
			app.eat_keep_max++;
		}
	}
	/// <summary>
	/// Returns 1 when a weapon (90 to 169) or armour item (170 to 225) has a nonzero texture-change
	/// entry, indexed from the range start (item 95 reads entry 5); any other item gives 0.
	/// </summary>
	private int tex_fbx_chg_soubi_chk(int item_no)
	{
		int result = 0;
		if (item_no >= 90 && item_no < 170)
		{
			if (this.wep_tex_chg_tbl[item_no - 90] != 0)
			{
				result = 1;
			}
		}
		else if (item_no >= 170 && item_no < 226 && this.amr_tex_chg_tbl[item_no - 170] != 0)
		{
			result = 1;
		}
		return result;
	}
	/// <summary>
	/// Finds the range row of item_icon_idx_tbl holding item_no and takes its pattern: item 100
	/// falls in 90 to 169 and gives 41. Texture-changed items override this: weapons use
	/// rwep_icon_tbl, armour 170 to 211 uses 82, and 212 to 225 uses 41. Items below 90 or from 330
	/// on are then checked against the special list. Items outside every range return -1.
	/// </summary>
	private int get_item_icon(int item_no)
	{
		int num = -1;
		int num2 = this.item_tokubetu_icon_tbl.Length;
		for (int i = 0; i < this.item_icon_idx_tbl.GetLength(0); i++)
		{
			if (item_no >= (int)this.item_icon_idx_tbl[i, 1] && item_no < (int)this.item_icon_idx_tbl[i, 2])
			{
				num = (int)this.item_icon_idx_tbl[i, 0];
				if (item_no >= 90 && item_no < 170)
				{
					if (this.tex_fbx_chg_soubi_chk(item_no) != 0)
					{
						num = (int)this.rwep_icon_tbl[i - 1];
					}
				}
				else if (item_no >= 170 && item_no < 212)
				{
					if (this.tex_fbx_chg_soubi_chk(item_no) != 0)
					{
						num = 82;
					}
				}
				else if (item_no >= 212 && item_no < 226)
				{
					if (this.tex_fbx_chg_soubi_chk(item_no) != 0)
					{
						num = 41;
					}
				}
				else if (item_no < 226 || item_no >= 330)
				{
					for (int j = 0; j < num2; j++)
					{
						if (item_no == (int)this.item_tokubetu_icon_tbl[j][0])
						{
							num = (int)this.item_tokubetu_icon_tbl[j][1];
							break;
						}
					}
				}
				break;
			}
		}
		return num;
	}
	/// <summary>
	/// Picks the loading animation once, from the clock's seconds: 0-9 gives 1, 10-19 gives 2,
	/// 20-29 gives 3, then it repeats. Type 1 shifts the sprite 5 pixels left on odd frames and
	/// type 2 shifts it up. Type 3 passes time % 8 * 45 (0 to 315) in an argument the others leave
	/// at 0.
	/// </summary>
	private void draw_now_loading(gameSystem.GameLib app, int time, int alpha)
	{
		if (app.now_loading_type == 0)
		{
			app.now_loading_type = (byte)(DateTime.Now.Second / 10 % 3 + 1);
		}
		this.draw_ptn_sub2(app, 31, 685, 598 + this.screen_ofy - this.iPhoneXCenter1Get(), 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
		if (app.now_loading_type == 1)
		{
			this.draw_ptn_sub2(app, 159, 600 - (time & 1) * 5, 610 + this.screen_ofy - 54 + 10 - this.iPhoneXCenter1Get(), 150, 150, 0, 100, 100, 0, 0, 0, 0, 0, 0);
		}
		else if (app.now_loading_type == 2)
		{
			this.draw_ptn_sub2(app, 159, 600, 610 + this.screen_ofy - 54 + 10 - (time & 1) * 5 - this.iPhoneXCenter1Get(), 150, 150, 0, 100, 100, 0, 0, 0, 0, 0, 0);
		}
		else
		{
			this.draw_ptn_sub2(app, 159, 600, 610 + this.screen_ofy - 54 - this.iPhoneXCenter1Get(), 150, 150, 0, 100, 100, 0, 0, 0, 0, time % 8 * 45, 0);
		}
	}
	/// <summary>
	/// Builds a portrait from the base pattern, then the face and mouth overlays. Each overlay is
	/// placed at the face_pos_tbl offset for bup_chr. When sprites are mirrored, its x is measured
	/// from the base's right edge: base width 200, offset 50 and part width 40 give x + 110.
	/// </summary>
	private void msg_bup_draw(gameSystem.GameLib app, int x, int y, int bup_chr, int base_ptn, int face_type, int mouth_type, int tere_type, int bup_cnt, int rgb_alpha)
	{
		this.draw_ptn_sub2(app, base_ptn, x, y, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
		int num = -1;
		int num2 = -1;
		// A blush face takes priority over an ordinary face; face_type 0 without blush draws no
		// face.
		if (tere_type != 0)
		{
			num = base_ptn + (int)this.face_ptn_ofs_tbl[36 + face_type];
		}
		else if (face_type > 0)
		{
			num = base_ptn + (int)this.face_ptn_ofs_tbl[face_type - 1];
		}
		if (num >= 0)
		{
			int x2;
			int y2;
			if (bup_chr != 7 || face_type < 10)
			{
				x2 = x + (int)this.face_pos_tbl[bup_chr][0];
				y2 = y + (int)this.face_pos_tbl[bup_chr][1];
				if (this.shared_data.sprite_hanten_flg == 1)
				{
					x2 = x + this.get_ptn_width(app, base_ptn) - (int)this.face_pos_tbl[bup_chr][0] - this.get_ptn_width(app, num);
				}
			}
			else
			{
				x2 = x + (int)this.face_pos_tbl[10][0];
				y2 = y + (int)this.face_pos_tbl[10][1];
				if (this.shared_data.sprite_hanten_flg == 1)
				{
					x2 = x + this.get_ptn_width(app, base_ptn) - (int)this.face_pos_tbl[10][0] - this.get_ptn_width(app, num);
				}
			}
			this.draw_ptn_sub2(app, num, x2, y2, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
		}
		if (mouth_type > 0)
		{
			num2 = base_ptn + (int)this.face_ptn_ofs_tbl[18 + (mouth_type - 1)];
		}
		if (num2 >= 0)
		{
			int x2 = x + (int)this.face_pos_tbl[bup_chr][2];
			int y2 = y + (int)this.face_pos_tbl[bup_chr][3];
			if (this.shared_data.sprite_hanten_flg == 1)
			{
				x2 = x + this.get_ptn_width(app, base_ptn) - (int)this.face_pos_tbl[bup_chr][2] - this.get_ptn_width(app, num2);
			}
			this.draw_ptn_sub2(app, num2, x2, y2, 100, 100, 0, 100, rgb_alpha, 0, 0, 0, 0, 0, 0);
		}
	}
	private int get_now_world(gameSystem.GameLib app)
	{
		return this.get_now_world_sub(app, -1);
	}
	/// <summary>
	/// A new int array is all zeros, so map indexes 0 to 27 all give world 0 and the callers below
	/// treat every such map as the world map.
	/// </summary>
	private int get_now_world_sub(gameSystem.GameLib app, int map_idx)
	{
		int[] array = new int[28];
		if (map_idx == -1)
		{
			return array[(int)app.scr_hensu[460]];
		}
		return array[map_idx];
	}
	/// <summary>
	/// Reads the vehicle's world-map flag; mode 0 has no flag and gives 0, and mode 2 reads flag
	/// 58.
	/// </summary>
	private int world_flg_ride_map_get(gameSystem.GameLib app, int mode)
	{
		int result = 0;
		int now_world = this.get_now_world(app);
		if (now_world <= 0 && this.world_ride_map_flg_idx_tbl[mode] != -1)
		{
			result = (int)app.scr_flg[(int)this.world_ride_map_flg_idx_tbl[mode]];
		}
		return result;
	}
	private void world_flg_ride_map_set(gameSystem.GameLib app, int mode, int value)
	{
		int now_world = this.get_now_world(app);
		if (now_world <= 0 && this.world_ride_map_flg_idx_tbl[mode] != -1)
		{
			app.scr_flg[(int)this.world_ride_map_flg_idx_tbl[mode]] = (sbyte)value;
		}
	}
	/// <summary>
	/// pos_mode 0 or 1 reads the x or y variable at mode*2 + pos_mode (mode 1, pos_mode 1 gives
	/// variable 415). pos_mode 2 reads the facing flag at 6 + mode, masked to 0-3. Entries of -1
	/// give 0.
	/// </summary>
	private short world_ride_pos_get(gameSystem.GameLib app, int mode, int pos_mode)
	{
		short result = 0;
		int now_world = this.get_now_world(app);
		if (now_world <= 0)
		{
			if (pos_mode != 2)
			{
				if (this.world_ride_pos_idx_tbl[mode * 2 + pos_mode] != -1)
				{
					result = (short)app.scr_hensu[(int)this.world_ride_pos_idx_tbl[mode * 2 + pos_mode]];
				}
			}
			else if (this.world_ride_pos_idx_tbl[6 + mode] != -1)
			{
				result = (short)(app.scr_flg[(int)this.world_ride_pos_idx_tbl[6 + mode]] & 3);
			}
		}
		return result;
	}
	private void world_ride_pos_set(gameSystem.GameLib app, int mode, int pos_mode, int value)
	{
		short num = 0;
		int now_world = this.get_now_world(app);
		if (now_world <= 0)
		{
			if (pos_mode != 2)
			{
				if (this.world_ride_pos_idx_tbl[mode * 2 + pos_mode] != -1)
				{
					app.scr_hensu[(int)this.world_ride_pos_idx_tbl[mode * 2 + pos_mode]] = (short)value;
				}
			}
			else if (this.world_ride_pos_idx_tbl[6 + mode] != -1)
			{
				// Only the low two bits of value are kept as the facing.
				app.scr_flg[(int)this.world_ride_pos_idx_tbl[6 + mode]] = (sbyte)(value & 3);
			}
		}
	}
	/// <summary>
	/// Arms the share dialog only when sys_save[72] is set; not_flip_cnt holds the screen for a
	/// frame.
	/// </summary>
	private void twitter_req(gameSystem.GameLib app, int mode)
	{
		if (app.sys_save[72] != 0)
		{
			this.twitter_req_mode = mode;
			this.twitter_req_stat = 1;
			this.twitter_req_time = 0;
			this.twitter_sel_idx = 0;
			app.not_flip_cnt = 1;
		}
	}
	/// <summary>
	/// Steps the share dialog once a frame. State 1 waits 5 frames so that a held press does not
	/// answer at once. State 2 handles input: cancel gives 3, confirm gives 1 with selection 0
	/// (line_url_req) or 2 otherwise (twitter_url_req). Input state is cleared on every call.
	/// </summary>
	private void twitter_ctrl(gameSystem.GameLib app)
	{
		int num = 0;
		int num2 = 0;
		string text = "";
		string[] array = new string[]
		{
			TEXT.no996,
			TEXT.no997,
			TEXT.no998,
			TEXT.no999
		};
		int[] array2 = new int[]
		{
			5,
			10,
			15,
			20
		};
		if (app.mnuFlg == 0)
		{
			this.shared_data.key_spr_not_draw = 1;
		}
		switch (this.twitter_req_stat)
		{
		case 1:
			this.twitter_req_time++;
			if (this.twitter_req_time >= 5)
			{
				this.twitter_req_stat = 2;
			}
			break;
		case 2:
			// A shortcut key chooses its option and confirms at once, but only when none of the
			// 1225 bits are held.
			if ((app.joyCnt & 1225L) == 0L && (app.joyTrg & 3221225472L) != 0L)
			{
				this.twitter_sel_idx = this.get_sc_key_idx(app.joyTrg & 3221225472L) - 16;
				num = 1;
			}
			if ((app.joyTrg & 256L) != 0L)
			{
				this.snd_req_sub(app, 24, 1);
				num2 = 3;
			}
			else if ((app.joyTrg & 1024L) != 0L || num != 0)
			{
				this.snd_req_sub(app, 24, 1);
				num2 = 1;
				if (this.twitter_sel_idx != 0)
				{
					num2 = 2;
				}
				app.joyTrg &= -1025L;
				app.not_flip_cnt = 6;
			}
			else if ((app.joyCnt & 192L) != 0L)
			{
				this.snd_req_sub(app, 23, 1);
				// With two options, adding one and masking with 1 toggles between 0 and 1.
				this.twitter_sel_idx = (this.twitter_sel_idx + 1 & 1);
			}
			if (num2 >= 1)
			{
				this.twitter_req_stat = 0;
				if (app.mnuFlg == 0)
				{
					this.shared_data.key_spr_not_draw = 0;
				}
				if (num2 == 2)
				{
					if (this.twitter_req_mode == 0)
					{
						bool flag = false;
						if (this.daily_chk(app, 1) != 0)
						{
							app.item_chk_cnt = 3;
							this.item_chk(app, 367, 1);
							flag = true;
						}
						text = string.Format(TEXT.no1000, new object[0]);
						this.twitter_url_req(app, new string[]
						{
							text,
							TEXT.no1001
						});
						if (flag)
						{
							this.dialog(app, TEXT.no1002);
							app.not_flip_cnt = 10;
						}
					}
					else if (this.twitter_req_mode == 1 || this.twitter_req_mode == 2)
					{
						if (app.kakin_gatya_flg == 2)
						{
							this.kakin_dat_add(app, 10, 1);
						}
						// Modes 1 and 2 read rarity entries 3 and 4.
						text = string.Format(TEXT.no1003, this.gatya_rare_str_tbl[this.twitter_req_mode - 1 + 2 + 1]);
						this.twitter_url_req(app, new string[]
						{
							text,
							TEXT.no1004
						});
					}
					else if (this.twitter_req_mode >= 4 && this.twitter_req_mode <= 7)
					{
						// Modes 4 to 7 mark flags 223 to 226 and system bytes 77 to 80, then save
						// the system data right away: mode 6 sets flag 225 and sys_save[79].
						app.scr_flg[223 + this.twitter_req_mode - 4] = 2;
						this.kakin_point_add(app, array2[this.twitter_req_mode - 4], 0);
						app.sys_save[77 + this.twitter_req_mode - 4] = 1;
						this.data_idx_save(app, app.sys_save, 0, 0, 356);
						text = string.Format(TEXT.no1005, array[this.twitter_req_mode - 4]);
						this.twitter_url_req(app, new string[]
						{
							text,
							TEXT.no1006
						});
					}
				}
				else if (num2 == 1)
				{
					if (this.twitter_req_mode == 0)
					{
						bool flag = false;
						if (this.daily_chk(app, 1) != 0)
						{
							app.item_chk_cnt = 3;
							this.item_chk(app, 367, 1);
							flag = true;
						}
						text = string.Format(TEXT.no1007, new object[0]);
						this.line_url_req(app, new string[]
						{
							text,
							TEXT.no1008
						});
						if (flag)
						{
							this.dialog(app, TEXT.no1009);
							app.not_flip_cnt = 10;
						}
					}
					else if (this.twitter_req_mode == 1 || this.twitter_req_mode == 2)
					{
						if (app.kakin_gatya_flg == 2)
						{
							this.kakin_point_add(app, 10, 0);
						}
						text = string.Format(TEXT.no1010, this.gatya_rare_str_tbl[this.twitter_req_mode - 1 + 2 + 1]);
						this.line_url_req(app, new string[]
						{
							text,
							TEXT.no1011
						});
					}
					else if (this.twitter_req_mode >= 4 && this.twitter_req_mode <= 7)
					{
						app.scr_flg[223 + this.twitter_req_mode - 4] = 2;
						this.kakin_point_add(app, array2[this.twitter_req_mode - 4], 0);
						app.sys_save[77 + this.twitter_req_mode - 4] = 1;
						this.data_idx_save(app, app.sys_save, 0, 0, 356);
						text = string.Format(TEXT.no1012, array[this.twitter_req_mode - 4]);
						this.line_url_req(app, new string[]
						{
							text,
							TEXT.no1013
						});
					}
				}
				else
				{
					app.joy_wait = 5L;
					if (this.twitter_req_mode >= 4 && this.twitter_req_mode <= 7)
					{
						// Cancelling resets the reward flag to 0 and waits 5 before input is taken
						// again.
						app.scr_flg[223 + this.twitter_req_mode - 4] = 0;
					}
				}
			}
			break;
		}
		this.setTapMoveCancelArea(-this.screen_ofx, -this.screen_ofy, 960 + this.screen_ofx * 2, 640 + this.screen_ofy * 2);
		// Clearing all input state each frame keeps any other handler from acting on keys while
		// the dialog is up.
		app.joy = (app.joyTrg = (app.joyOld = (app.joyCnt = (app.joyCntPad = (app.joyCntPadCnt = (app.joy_wait = (app.joy_mem = (app.joyNowTrg = (app.joyPad = (app.joyOldOffTrg = 0L))))))))));
	}
}
