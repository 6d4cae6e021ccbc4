using System;
using System.Text;
using UnityEngine;

// Missing methods of gameSystem: script/event engine and messages, and the overloads of existing
// methods that are called in another form.
public partial class gameSystem
{
	//==================================================================
	// Script/event engine and messages
	//==================================================================

	/// <summary>
	/// True while a script message holds the field: the first half of the test scr_go_sub makes
	/// for "in a conversation command" (scr_msg_idx != -1 || scr_msg_wait != 0), whose second
	/// half every caller adds itself.
	/// </summary>
	bool Scr_lock_chk(GameLib app)
	{
		return app.scr_msg_idx != -1;
	}

	// Starts screen effect type (efe_draw_flg, bit 7 set once it has run): p1 frames long
	// (efe_draw_st_time, efe_draw_time the frames left: the map's shake (7) reads the frames run
	// as their difference), p2 and p3 kept for its kind (efe_para_fix), wait the message key wait it
	// leaves (efe_draw_key_wait). Type 13 fades in from black, 14 fades out to black.
	void efe_set(GameLib app, int type, int p1, int p2, int p3, int wait)
	{
		app.efe_draw_flg = type & 0x7f;
		app.efe_draw_st_time = app.efe_draw_time = System.Math.Max(p1, 1);
		app.efe_para_fix[0] = p1;
		app.efe_para_fix[1] = p2;
		app.efe_para_fix[2] = p3;
		app.efe_draw_key_wait = wait;
	}

	// A frame of the running effect; true once it has run its frames. With none left (the field's
	// run_scr ends and clears the effects it drives, the return-to-title fade among them), there is
	// nothing to wait for: it reads as run out.
	bool disp_efe_ctrl(GameLib app)
	{
		if ((app.efe_draw_flg & 0x7f) == 0 || ((app.efe_draw_flg & 0x80) == 0 && --app.efe_draw_time <= 0))
		{
			app.efe_draw_flg |= 0x80;
		}
		return (app.efe_draw_flg & 0x80) != 0;
	}

	/// <summary>
	/// Ends the scripted move of character chr: its slot is freed, it stays where it stands and gets its
	/// speed back; a loop or an after-move event of chr ends with it.
	/// </summary>
	void move_chr_kill(GameLib app, int chr)
	{
		int slot = move_chr_chk(app, chr);
		if (slot < 0)
		{
			return;
		}
		move_chr_tbl[slot] = -1;
		// The skip of a conversation zeroes the count before it ends the player's move.
		app.move_chr_cnt = System.Math.Max(0, app.move_chr_cnt - 1);
		if (chr < 190)
		{
			app.gchr_object_x[chr] = app.gchr_x[chr];
			app.gchr_object_y[chr] = app.gchr_y[chr];
			app.gchr_spd[chr] = app.move_chr_spd_mem[slot];
		}
		if (app.move_lop_chr == chr)
		{
			app.move_lop_chr = -1;
		}
		if (app.move_aft_eve == chr)
		{
			app.move_aft_eve = -1;
		}
	}

	/// <summary>
	/// Before a message compares variable idx, brings it back inside its range (hensu_min_max_chk_tbl).
	/// </summary>
	void hen_calc_chk(GameLib app, int idx)
	{
		app.scr_hensu[idx] = (short)hensu_min_max_chk(idx, app.scr_hensu[idx]);
	}

	/// <summary>
	/// Starts the event of character chr_idx (see Scr_event_go_chk_sub); true when it started.
	/// </summary>
	bool Scr_event_go_chk(GameLib app, int chr_idx)
	{
		return Scr_event_go_chk_sub(app, chr_idx, 0);
	}

	/// <summary>
	/// Keeps where the two player characters (leads 0 and 1) stand on map, place sub: the packed map
	/// number and the cell, in the slots gctrl_play_make fills and the map load puts them back from.
	/// </summary>
	void sp_chr_save(GameLib app, int map, int sub)
	{
		for (int i = 0; i < 2; i++)
		{
			if (app.gchr_flg[i] != 0)
			{
				app.scr_hensu[3890 + i] = (short)((map & 63) << 2 | sub);
				app.scr_hensu[3892 + i] = app.gchr_object_x[i];
				app.scr_hensu[3894 + i] = app.gchr_object_y[i];
			}
		}
	}

	/// <summary>
	/// Makes the field characters of the script's make list (scr_hensu[252]; entries of tbl_make_base[0]
	/// bytes: the separator, then cell x, y, kind &lt;&lt; 4 | facing, image, type, talk type). The 0xff
	/// entries (makFlgIdx) are character 2 + their place in the list (0 and 1 are the two player
	/// characters): one whose conditions hold stands
	/// on its cell, the others leave the field. The last get_map_item_cnt of them are the map's
	/// treasure chests, from tboxIdx, an opened one open. The warps (0xe6 entries of kind 13,
	/// makWorpIdx; width and height in cells in the image and type bytes, the map name in the talk
	/// type byte, where they lead in their 0xec parameters) have the warp character after them (type 2,
	/// standing: no move type kept from the last map's character of its number).
	/// </summary>
	void char_make_ctrl(GameLib app)
	{
		if (scr_action_chk(app, app.scr_hensu[252], tbl_make_base[0], 1) < 0)
		{
			return;
		}
		app.tboxIdx = 2 + app.makFlgCnt - get_map_item_cnt(app, app.scr_hensu[460], app.scr_hensu[461]);
		int chr = 2;
		for (int i = 0; i < app.makFlgCnt; i++, chr++)
		{
			chr_make_set(app, chr, app.makFlgIdx[i], chr >= app.tboxIdx);
			tbox_tmp_think(app, chr);
		}
		app.worp_chr_cnt = 0;
		for (int i = 0; i < app.makWorpCnt; i++)
		{
			int p = app.makWorpIdx[i];
			if (p != 0)
			{
				int w = app.worp_chr_cnt++;
				app.worp_flg[w] = 1;
				app.worp_x[w] = (short)(get_byte_code(app, p + 1) * 60);
				app.worp_y[w] = (short)(get_byte_code(app, p + 2) * 60);
				app.worp_muki[w] = (sbyte)(get_byte_code(app, p + 3) & 15);
				app.worp_atr_size_x[w] = get_byte_code(app, p + 4) * 60;
				app.worp_atr_size_y[w] = get_byte_code(app, p + 5) * 60;
				app.worp_map_name[w] = (sbyte)get_byte_code(app, p + 6);
				app.worp_para_cnt[w] = 0;
				for (int k = p + tbl_make_base[0]; get_byte_code(app, k) >= 230 && get_byte_code(app, k) != 0xe6 && get_byte_code(app, k) < 0xfe; k++)
				{
					if (get_byte_code(app, k) == 0xec)
					{
						while (get_byte_code(app, ++k) < 230 && app.worp_para_cnt[w] < app.worp_para[w].Length)
						{
							app.worp_para[w][app.worp_para_cnt[w]++] = get_byte_code(app, k);
						}
						break;
					}
				}
			}
		}
		app.worp_chr_idx = chr;
		app.gchr_flg[chr] = 0;
		app.gchr_char_type[chr] = 2;
		app.gchr_move_type[chr] = 0;
		app.eveChrCnt = System.Math.Max(app.eveChrCnt, chr + 1);
	}

	// Character chr from the make entry at p (0: it leaves the field): a person moves as its kind
	// says (move type: 0 stands, 5 a moving floor, 10-13 walk on the way it faces, 11 turning back
	// where it is stopped; a touch character, type 2, from KEY_DIR_2: 16 a touch event, 17 a
	// switch), a chest is a chest (KEY_DIR_5). A character newly made stands on its cell at a walk;
	// the ship (type 11), once left on the world map (B_OFF), on the place kept of it (414, 415).
	void chr_make_set(GameLib app, int chr, int p, bool chest)
	{
		if (p == 0)
		{
			app.gchr_flg[chr] = 0;
			return;
		}
		app.gchr_make_x[chr] = (short)(get_byte_code(app, p + 1) * 60);
		app.gchr_make_y[chr] = (short)(get_byte_code(app, p + 2) * 60);
		app.gchr_make_muki[chr] = (sbyte)(get_byte_code(app, p + 3) & 15);
		app.gchr_image_num[chr] = (short)get_byte_code(app, p + 4);
		app.gchr_char_type[chr] = (sbyte)get_byte_code(app, p + 5);
		app.gchr_spc_type[chr] = (sbyte)get_byte_code(app, p + 6);
		if (app.gchr_char_type[chr] == 11 && world_flg_ride_map_get(app, 1) != 0)
		{
			app.gchr_make_x[chr] = world_ride_pos_get(app, 0, 0);
			app.gchr_make_y[chr] = world_ride_pos_get(app, 0, 1);
		}
		app.gchr_move_type[chr] = (sbyte)(chest ? KEY_DIR_5 : (get_byte_code(app, p + 3) >> 4) + (app.gchr_char_type[chr] == 2 ? KEY_DIR_2 : 0));
		app.gchr_atr_size_x[chr] = app.gchr_atr_size_y[chr] = 60;
		if (app.gchr_flg[chr] == 0)
		{
			app.gchr_flg[chr] = 1;
			app.gchr_spd[chr] = (short)(60 / cel_move_cnt);
			app.gchr_old_x[chr] = app.gchr_x[chr] = app.gchr_object_x[chr] = app.gchr_make_x[chr];
			app.gchr_old_y[chr] = app.gchr_y[chr] = app.gchr_object_y[chr] = app.gchr_make_y[chr];
			app.gchr_muki[chr] = app.gchr_move_muki[chr] = app.gchr_make_muki[chr];
		}
	}

	/// <summary>
	/// The scripted-move slot of character chr, -1 when it has none.
	/// </summary>
	int move_chr_chk(GameLib app, int chr)
	{
		return System.Array.IndexOf(move_chr_tbl, chr);
	}

	/// <summary>
	/// Message speed from the option sys_save[6] (0 slow, 1 normal; 2 puts the page out at once):
	/// the step of scr_msg_put_cnt a frame, where a character counts 6.
	/// </summary>
	void txt_spd_chg(GameLib app)
	{
		app.scr_msg_cnt_add = 2 + app.sys_save[6];
	}

	/// <summary>
	/// Reads the %h / %l argument at pos: the slot digit (0-2, 3 all, 4-6 the slot with the blush) into
	/// num and the two-digit bust-up number into val. A bust-up already standing in another slot moves:
	/// that slot is emptied.
	/// </summary>
	void changeBustupPosition(GameLib app, string cmd, int pos, ref int num, ref int val)
	{
		if (pos + 3 > cmd.Length || !int.TryParse(cmd.Substring(pos, 1), out num) || !int.TryParse(cmd.Substring(pos + 1, 2), out val))
		{
			num = val = -1;
			return;
		}
		int slot = (num > 3) ? (num - 4) % 3 : num;
		for (int i = 0; i < 3 && slot < 3 && val != 0; i++)
		{
			if (i != slot && app.bupOldNum[i] == val)
			{
				bup_set(app, 0, i);
				bup_pos_moved[i] = true;
			}
		}
	}

	/// <summary>
	/// The event of eve_field_map_tbl for mode and pos (entries mode, pos, event), 9999 when none.
	/// </summary>
	short chk_event(GameLib app, int mode, int pos)
	{
		for (int i = 0; eve_field_map_tbl != null && i + 2 < eve_field_map_tbl.Length; i += 3)
		{
			if (eve_field_map_tbl[i] == mode && eve_field_map_tbl[i + 1] == pos)
			{
				return eve_field_map_tbl[i + 2];
			}
		}
		return 9999;
	}

	/// <summary>
	/// The script ended: the slots emptied by a bust-up that moved count as free again.
	/// </summary>
	void clearUpdateBustupPosition()
	{
		System.Array.Clear(bup_pos_moved, 0, bup_pos_moved.Length);
	}

	// The character of each scripted-move slot (-1 free), and the bust-up slots a moving bust-up left.
	int[] move_chr_tbl = { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
	bool[] bup_pos_moved = new bool[3];
	int sp_chr_save_req;

	// The event field-map table that make_eve_field_map_tbl builds (null while there is none).
	short[] eve_field_map_tbl;

	void delete_eve_field_map_tbl(GameLib app)
	{
		eve_field_map_tbl = null;
	}

	// The pause of a warp (efe_wait_pha 1 while its fade runs). Mode 1 fades the field out. Mode 2
	// comes when the fade has run: after the fade-out, another map asked for (scr_hensu[257] 6:
	// worpMap, worpPosX, Y in pixels unless -1) loads through phase 11 with the leader made on that
	// cell, and the pause waits (2) for the new map, which mode 3 then fades in; else the leader
	// moves to the cell asked for within the map (efe_wait_worp_x, y) and the field fades in. After
	// the fade-in the pause ends. The warp's special destinations (192-196, scr_hensu[257] 3) lead
	// to no map but to the ending (phase 43 from its start).
	void efe_wait_set(GameLib app, int mode)
	{
		if (mode == 2 && app.scr_hensu[257] == 3)
		{
			app.scr_hensu[257] = 0;
			app.efe_wait_pha = 0;
			app.efe_draw_flg = 0;
			app.proPha = 0;
			app.genCnt = 0;
			app.gamPha = KEY_DIR_29;
			return;
		}
		if (mode == 2 && app.scr_hensu[257] == 6)
		{
			app.scr_hensu[257] = 0;
			app.scr_hensu[460] = (short)(app.worpMap >> 2);
			app.scr_hensu[461] = (short)(app.worpMap & 3);
			if (app.worpPosX != -1)
			{
				worp_char_make_set(app);
			}
			app.efe_wait_pha = 2;
			app.gamPha = 11;
			return;
		}
		app.efe_wait_pha = 0;
		if (mode == 2 && (app.efe_draw_flg & 0x7f) != 14)
		{
			app.efe_draw_flg = 0;
			return;
		}
		if (mode == 2 && app.efe_wait_worp_x != -1)
		{
			chara_worp(app, app.efe_wait_worp_x, app.efe_wait_worp_y, app.efe_wait_worp_muki);
			app.efe_wait_worp_x = -1;
		}
		efe_set(app, mode == 1 ? 14 : 13, 10, 0, 0, 0);
		app.efe_wait_pha = 1;
	}

	/// <summary>
	/// The event block of the place (chk_event mode 0 for scr_hensu[1251]) becomes the current one.
	/// </summary>
	void eve_msg_go_chk(GameLib app)
	{
		eve_msg_go_chk_sub(app, chk_event(app, 0, app.scr_hensu[1251]));
	}

	/// <summary>
	/// Makes event block eve current (scr_hensu[436], map_msg_eve) while it is not done yet; otherwise no
	/// event (9999) is current.
	/// </summary>
	void eve_msg_go_chk_sub(GameLib app, int eve)
	{
		if (flg_eve_sys_set_chk(app, eve))
		{
			app.scr_hensu[436] = (short)eve;
			app.map_msg_eve = (short)eve;
		}
		else
		{
			app.scr_hensu[436] = 9999;
		}
	}

	/// <summary>
	/// Marks event block eve done: its flag 230 + eve.
	/// </summary>
	void flg_eve_sys_set(GameLib app, int eve)
	{
		if (flg_eve_sys_set_chk(app, eve))
		{
			app.scr_flg[230 + eve] = 1;
		}
	}

	/// <summary>
	/// Whether the flag of event block eve (230 + eve, blocks 0-169) may be set: only while it is clear.
	/// </summary>
	bool flg_eve_sys_set_chk(GameLib app, int eve)
	{
		return eve >= 0 && eve < 170 && app.scr_flg[230 + eve] == 0;
	}

	// The item group (item_base_tbl: 0 items, 1 weapons, 2 armour) item belongs to.
	int get_item_group(GameLib app, int item)
	{
		int g = 0;
		while (g + 2 < item_base_tbl.Length && item >= item_base_tbl[g + 1])
		{
			g++;
		}
		return g;
	}

	// The chests' pictures by what they hold: closed and open picture, first and last item, the
	// colour of the item's name. Plainest data: coins (4000, 4001) come in a chest of their own.
	ItemTbxPicChangeTbl[] item_tbx_pic_change_tbl = { new ItemTbxPicChangeTbl(4, 5, 4000, 4001, 14) };

	ItemTbxPicChangeTbl item_tbx_pic_change_get(int item)
	{
		return System.Array.Find(item_tbx_pic_change_tbl, r => item >= r.itemSt && item <= System.Math.Max(r.itemSt, r.itemEd));
	}

	// The colour index the name of item takes in a message: that of its row of
	// item_tbx_pic_change_tbl, else its group's.
	int getColIdxItemTbxPicChangeTbl(GameLib app, int item, int mode)
	{
		ItemTbxPicChangeTbl row = item_tbx_pic_change_get(item);
		return row != null ? row.colIdx : 10 + get_item_group(app, item);
	}

	/// <summary>
	/// Characters the message's flags changed are made as soon as the page is fully out, as CEND does.
	/// </summary>
	void mes_chr_make_chk(GameLib app)
	{
		if (app.chrMakChk && app.scr_hensu[252] != 0 && app.scr_msg_put_cnt == app.scr_msg_cnt_max)
		{
			char_make_ctrl(app);
			app.chrMakChk = false;
		}
	}

	/// <summary>
	/// The scripted-move slot for character chr: the one it has, else a free one (counted in
	/// move_chr_cnt); -1 when all 16 are taken.
	/// </summary>
	int move_chr_make_idx_get(GameLib app, int chr)
	{
		int slot = move_chr_chk(app, chr);
		if (slot < 0)
		{
			slot = System.Array.IndexOf(move_chr_tbl, -1);
			if (slot >= 0)
			{
				move_chr_tbl[slot] = chr;
				app.move_chr_cnt++;
			}
		}
		return slot;
	}

	/// <summary>
	/// Reads one message command from text at idx up to a delimiter: its word (letters and '_') into
	/// msg_cmd_str, then the numbers after it (any other character separates them) into msg_num, counted
	/// with the word in msg_num_cnt. The delimiter goes to str_end_cod (')' at the end of the text) and
	/// str_num_idx past it.
	/// </summary>
	void msg_cmd_get(GameLib app, string text, int idx, string delims)
	{
		int end = idx;
		while (end < text.Length && delims.IndexOf(text[end]) < 0)
		{
			end++;
		}
		string field = text.Substring(idx, end - idx).Trim();
		app.str_end_cod = (end < text.Length) ? text[end] : ')';
		app.str_num_idx = end + 1;
		int word = 0;
		while (word < field.Length && (char.IsLetter(field[word]) || field[word] == '_'))
		{
			word++;
		}
		app.msg_cmd_str = field.Substring(0, word);
		app.msg_num_cnt = (field.Length > 0) ? 1 : 0;
		System.Array.Clear(app.msg_num, 0, app.msg_num.Length);
		foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(field.Substring(word), "-?[0-9]+"))
		{
			if (app.msg_num_cnt <= app.msg_num.Length)
			{
				app.msg_num[app.msg_num_cnt++ - 1] = int.Parse(m.Value);
			}
		}
	}

	// The message that follows tells of what a treasure chest gave (scr_tbox_msg_flg).
	void checkGetItemTbox()
	{
		isGetItemTbox = gameLibWork.scr_tbox_msg_flg != 0;
	}

	/// <summary>
	/// The move the talk-move command (chr_mov_ctrl) asked of character chr, handed once to run_scr's
	/// move: true with chr_mov_cod / dis / spd set, chr_mov_x/y left -1 for a walk.
	/// </summary>
	bool chr_mov_code_get(GameLib app, int chr)
	{
		if (app.chr_mov_flg != chr + 1)
		{
			return false;
		}
		app.chr_mov_flg = -(chr + 1);
		return true;
	}

	/// <summary>
	/// Script command 34: the move at script position idx (character, direction, distance, speed, each
	/// two bytes). The first call asks for it; true once the character stands at its target.
	/// </summary>
	bool chr_mov_ctrl(GameLib app, int idx)
	{
		int chr = get_scr_code(app, idx, 1);
		if (app.chr_mov_flg == 0)
		{
			app.chr_mov_cod = (sbyte)get_scr_code(app, idx + 2, 1);
			app.chr_mov_dis = get_scr_code(app, idx + 4, 1);
			app.chr_mov_spd = (short)get_scr_code(app, idx + 6, 1);
			app.chr_mov_flg = chr + 1;
			return false;
		}
		if (app.chr_mov_flg > 0 || app.gchr_x[chr] != app.gchr_object_x[chr] || app.gchr_y[chr] != app.gchr_object_y[chr])
		{
			return false;
		}
		app.chr_mov_flg = 0;
		return true;
	}

	/// <summary>
	/// Carries out the commands of msg without drawing it (the execute pass scr_msg_code_set makes).
	/// </summary>
	void del_msg_com(GameLib app, string msg)
	{
		_code_drawString(app, msg, 0, 65535, 0, 0, 0, 1048575, 0, 0);
	}

	/// <summary>
	/// The text of msg without its % commands into sb: a command is '%', its letter, then its argument
	/// in brackets or its digits.
	/// </summary>
	void del_msg_str(GameLib app, StringBuilder sb, string msg)
	{
		sb.Append(System.Text.RegularExpressions.Regex.Replace(msg, @"%.(\([^)]*\)|[0-9]*)", ""));
	}

	/// <summary>
	/// FRND / HRND: flag (mode 0) or variable (mode -1) idx gets a random value from refresh to max.
	/// </summary>
	void flg_hen_rnd_set(GameLib app, int mode, int idx, int max, int refresh)
	{
		int value = refresh + ((max > refresh) ? srnd(app) % (max - refresh + 1) : 0);
		if (mode == 0)
		{
			app.scr_flg[idx] = (sbyte)value;
		}
		else
		{
			app.scr_hensu[idx] = (short)value;
		}
	}

	/// <summary>
	/// A free telop row of top_msg_tbl (column 0 is 9999), -1 when all are taken.
	/// </summary>
	int get_top_msg_idx(GameLib app)
	{
		for (int i = 0; i < app.top_msg_tbl.Length; i++)
		{
			if (app.top_msg_tbl[i][0] == 9999)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Empties the bust-up slots before a message clears them.
	/// </summary>
	void initBustupPosition(GameLib app)
	{
		bup_init(app);
		clearUpdateBustupPosition();
	}

	/// <summary>
	/// Clears the script's move and event requests for a newly loaded script.
	/// </summary>
	void initScrSub(GameLib app)
	{
		item_num_tbx_tbl = new int[0];
		app.chr_mov_flg = 0;
		app.npc_eve_req = -1;
		app.scr_hensu[455] = app.scr_hensu[456] = -1;
	}

	/// <summary>
	/// Script command 46, kind 0: the event table at script position param (entries mode, pos, event,
	/// two bytes each, up to FFFF) for chk_event.
	/// </summary>
	void make_eve_field_map_tbl(GameLib app, int param)
	{
		System.Collections.Generic.List<short> tbl = new System.Collections.Generic.List<short>();
		for (int i = param; get_scr_code(app, i, 3) != 0xffff; i += 2)
		{
			tbl.Add((short)get_scr_code(app, i, 3));
		}
		eve_field_map_tbl = tbl.ToArray();
	}

	// The item each treasure chest of the map holds (from tboxIdx), as makeItemNumTbxTbl read them
	// (none until the map's script asks).
	int[] item_num_tbx_tbl = { };

	/// <summary>
	/// Script command 46, kind 1: the items of the map's treasure chests (item_num_tbx_tbl). A chest's
	/// record in tbox_data is its number among all the maps' chests (get_map_item_num2, as its open
	/// flag); -1 when there is none. Each chest then shows what it holds (tbox_tmp_think).
	/// </summary>
	void makeItemNumTbxTbl(GameLib app)
	{
		int first = get_map_item_num2(app, app.scr_hensu[460], app.scr_hensu[461], 0);
		item_num_tbx_tbl = new int[get_map_item_cnt(app, app.scr_hensu[460], app.scr_hensu[461])];
		for (int c = 0; c < item_num_tbx_tbl.Length; c++)
		{
			item_num_tbx_tbl[c] = (first + c + 1) * 14 <= tbox_data.Length ? tbox_data[(first + c) * 14 + 3] : -1;
			tbox_tmp_think(app, app.tboxIdx + c);
		}
	}

	/// <summary>
	/// A warp the message asked for (mes_worp_flg: worpMap, worpPosX, Y) ends the message's wait and
	/// starts: the pause fades out and the map changes (efe_wait_set).
	/// </summary>
	void mes_worp_chk(GameLib app)
	{
		if (app.mes_worp_flg != 0)
		{
			app.mes_worp_flg = 0;
			app.scr_msg_wait = 0;
			app.scr_msg_idx = -1;
			app.scr_hensu[257] = 6;
			efe_wait_set(app, 1);
		}
	}

	/// <summary>
	/// True while character chr has a scripted move.
	/// </summary>
	bool move_char_chk(GameLib app, int chr)
	{
		return move_chr_chk(app, chr) >= 0;
	}

	/// <summary>
	/// No character has a scripted move.
	/// </summary>
	void move_chr_init(GameLib app)
	{
		for (int i = 0; i < move_chr_tbl.Length; i++)
		{
			move_chr_tbl[i] = -1;
		}
		app.move_chr_cnt = app.move_act_flg = 0;
		app.move_aft_eve = app.move_lop_chr = -1;
	}

	/// <summary>
	/// The looping move of character chr stops looping: it ends at the last point of its route.
	/// </summary>
	void move_lop_end_set(GameLib app, int chr)
	{
		int slot = move_chr_chk(app, chr);
		if (slot >= 0)
		{
			app.move_lop_flg[slot] = 0;
		}
		app.move_lop_chr = -1;
	}

	/// <summary>
	/// Each frame of a message page: carries out the page's % commands (scr_msg_code_set; each
	/// marks itself done so it acts once a page) and plays the typing sound on channel 1 in the frames
	/// that put out new characters (time_f). Non-zero while a message or a screen effect holds the
	/// field (paint_scr then draws the effects).
	/// </summary>
	int msg_game_ctrl(GameLib app)
	{
		bool msg = app.scr_msg_idx != -1 || app.scr_msg_wait != 0;
		if (msg)
		{
			scr_msg_code_set(app);
		}
		if (app.time_f == Time.time)
		{
			snd_req_sub(app, 9, 1);
		}
		return (msg || (app.efe_draw_flg != 0 && (app.efe_draw_flg & 0x80) == 0)) ? 1 : 0;
	}

	/// <summary>
	/// The frame's move request of run_scr starts empty (no direct target).
	/// </summary>
	void run_scr_work_clr(GameLib app)
	{
		app.chr_mov_x = app.chr_mov_y = -1;
	}

	/// <summary>
	/// The character whose event starts turns to the player.
	/// </summary>
	void scr_eve_move_suikomi_req(GameLib app, int chr, int ply)
	{
		int dx = app.gchr_x[ply] - app.gchr_x[chr];
		int dy = app.gchr_y[ply] - app.gchr_y[chr];
		app.gchr_muki[chr] = (sbyte)((System.Math.Abs(dx) > System.Math.Abs(dy)) ? ((dx > 0) ? 0 : 2) : ((dy > 0) ? 3 : 1));
	}

	/// <summary>
	/// Whether character chr_idx (on the field) can start its event now: no other event is asked for.
	/// Mode 0 asks for it: the script reads the request (251), the kind (254) and the character (261).
	/// </summary>
	bool Scr_event_go_chk_sub(GameLib app, int chr_idx, int mode)
	{
		if (chr_idx < 0 || chr_idx >= 190 || app.gchr_flg[chr_idx] == 0 || app.scr_hensu[251] != 0)
		{
			return false;
		}
		if (mode == 0)
		{
			app.eve_chr_num = chr_idx;
			app.scr_hensu[261] = (short)chr_idx;
			app.scr_hensu[254] = 0;
			app.scr_hensu[251] = 1;
		}
		return true;
	}

	/// <summary>
	/// A pushed character reached its cell: its position goes to scr_hensu[455]/[456], which the
	/// script's position conditions read.
	/// </summary>
	void sp_chr_hensu_set(GameLib app, int chr)
	{
		app.scr_hensu[455] = app.gchr_x[chr];
		app.scr_hensu[456] = app.gchr_y[chr];
		sp_chr_save_req = 1;
	}

	/// <summary>
	/// Non-zero once after a pushed character reached a new cell (sp_chr_hensu_set): the event that
	/// follows ends with a quick save of the moved characters.
	/// </summary>
	int sp_chr_save_chk(GameLib app)
	{
		int req = sp_chr_save_req;
		sp_chr_save_req = 0;
		return req;
	}

	// Chest flag of map (its place scr_hensu[461]) is set: bit get_map_item_num2 + flag of the
	// chest bits from scr_hensu[4100] (8 words), which keep a chest open.
	void tbox_open(GameLib app, int map, int flag)
	{
		sint_bit_set(app, app.scr_hensu, 4100, 8, get_map_item_num2(app, (short)map, app.scr_hensu[461], 0) + flag, 1);
	}

	// Chest character chr stands open (the image after its closed one) and is no longer one to
	// talk to.
	void tbx_open_set(GameLib app, int chr)
	{
		app.gchr_image_num[chr] |= 1;
		app.gchr_spc_type[chr] = 0;
	}

	//==================================================================
	// Existing methods called in another form
	//==================================================================

	/// <summary>
	/// talk_chk with the character index first: chr is not used by the hit test, which is the
	/// 5-argument form.
	/// </summary>
	int talk_chk(GameLib app, int chr, int x, int y, int muki, int mode)
	{
		return talk_chk(app, (short)x, (short)y, (sbyte)muki, mode);
	}

	/// <summary>
	/// Integer square root: the largest n with n * n &lt;= r (0 for r &lt;= 0).
	/// </summary>
	int get_sqrt(long r)
	{
		if (r <= 0)
		{
			return 0;
		}
		long n = (long)Math.Sqrt((double)r);
		// The double estimate can be one off for large r.
		while (n * n > r)
		{
			n--;
		}
		while ((n + 1) * (n + 1) <= r)
		{
			n++;
		}
		return (int)n;
	}

	/// <summary>
	/// muki_pos_get for a position held in an int.
	/// </summary>
	short muki_pos_get(GameLib app, int cod, int pos, int muki, int size)
	{
		return muki_pos_get(app, cod, (short)pos, muki, size);
	}

	/// <summary>
	/// draw_chr with a seventh argument, which the draw does not use: it forwards to the
	/// 6-argument draw.
	/// </summary>
	void draw_chr(GameLib app, int idx, int x, int y, int pat, int pri, int flg)
	{
		draw_chr(app, idx, x, y, pat, pri);
	}

	/// <summary>
	/// Whether character chr can use skill (table entry tbl_idx, companion nakama_idx) with sp
	/// points; non-zero greys the skill. A different check from skill_use_chk(GameLib).
	/// </summary>
	int skill_use_chk(GameLib app, int chr, int skill, int tbl_idx, int nakama_idx, int sp, int mode)
	{
		return (sp < ace_shouhi_sp_get(app, chr, skill_data_tbl[skill][0], skill)) ? 1 : 0;
	}
}
