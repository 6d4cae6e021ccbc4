using System;
using UnityEngine;

// Missing methods of gameSystem: input, keys and touch; save/load, data index and protected ints
// (sint_*). The joins forward to the existing method that does the same job.
public partial class gameSystem
{
	// Fields first used in this file.
	int joy_rep_cnt;
	System.Collections.Generic.List<int[]> tap_move_cancel_area = new System.Collections.Generic.List<int[]>();

	//==================================================================
	// Input, keys and touch
	//==================================================================

	void sel_ctrl_init(GameLib app, int mode, int sel, int max)
	{
		sel_ctrl_sub_init(app, mode, sel, max, 1, 1);
	}

	void sel_ctrl_sub_init(GameLib app, int mode, int sel, int max, int xlen, int loop)
	{
		app.selVec = mode;
		app.selNum = sel;
		app.selMax = max;
		app.selXlen = xlen;
		app.selLoopMode = loop;
	}

	int sel_ctrl(GameLib app)
	{
		// selVec 0 moves with up/down, 1 with left/right, 2 with both (up/down by a row of selXlen).
		// Past an end the cursor wraps when selLoopMode is set (a row step to the same column at
		// the other end), else it stays. With no key the cursor stays, even past the end (a touch
		// may put it on an entry the keys do not reach, as group 4 of the paid shop).
		int xlen = Math.Max(app.selXlen, 1);
		int step = 0;
		if (app.selVec != 1 && (app.joyCnt & (_KEY_DIR_UP | _KEY_DIR_DOWN)) != 0L)
		{
			step = ((app.joyCnt & _KEY_DIR_UP) != 0L ? -1 : 1) * (app.selVec == 2 ? xlen : 1);
		}
		else if (app.selVec != 0 && (app.joyCnt & (_KEY_DIR_LEFT | _KEY_DIR_RIGHT)) != 0L)
		{
			step = (app.joyCnt & _KEY_DIR_LEFT) != 0L ? -1 : 1;
		}
		int sel = app.selNum + step;
		if (step != 0 && (sel < 0 || sel >= app.selMax))
		{
			if (app.selLoopMode == 0)
			{
				sel = app.selNum;
			}
			else if (step == 1 || step == -1)
			{
				sel = (sel + app.selMax) % app.selMax;
			}
			else
			{
				sel = step < 0 ? app.selNum + (app.selMax - 1 - app.selNum) / xlen * xlen : app.selNum % xlen;
			}
		}
		if (sel != app.selNum)
		{
			snd_req_sub(app, KEY_DIR_9, 1);
			app.selNum = sel;
		}
		return app.selNum;
	}

	int key_vect_get(long joy)
	{
		// Facing 0-3 for one direction key and 4-7 for the diagonal between facings n-4 and n-3
		// (mod 4), -1 for none or any other mix. ply_next_pos_key_get gives 64 for +x, 1 for -y,
		// 128 for -x and 8 for +y, the facings of muki_pos_get; the pad sprites of gameSystem.cockpit_icons.cs
		// go round in the same order, 64, 65, 1, 129, 128, 136, 8, 72.
		return Array.IndexOf(new long[] { 64, 1, 128, 8, 65, 129, 136, 72 }, joy & DEF_KEY_MOVE);
	}

	/// <summary>
	/// The same conversion for pad bits held as ulong.
	/// </summary>
	int key_vect_get(ulong joy)
	{
		return key_vect_get((long)joy);
	}

	void setTapMoveCancelArea(int x, int y, int w, int h)
	{
		tap_move_cancel_area.Add(new int[] { x, y, w, h });
	}

	void clearTapMoveCancelArea()
	{
		tap_move_cancel_area.Clear();
	}

	/// <summary>
	/// Pad button btn (Unity's JoystickButton0 + btn) went down this frame. The message history's
	/// touch button is touch key 9 (menu_ckpt_item_draw registers it for soft key 41), which the
	/// caller reads as joyTrg 0x200; this is the controller's way in beside it, as
	/// IsButtonDownSoftKey is beside the key bits (memo's history jump 106).
	/// </summary>
	bool hp_history_btn_chk(int btn)
	{
		return Input.GetKeyDown(KeyCode.JoystickButton0 + btn);
	}

	void initTapMoveCancelArea()
	{
		tap_move_cancel_area.Clear();
		nowTapMoveCancelArea = false;
	}

	bool isKeyOnLayoutItem(long joy_off, LayoutItem[] items)
	{
		// An item's key is the touch tag it registers, so its release is bit key of joy_off.
		foreach (LayoutItem item in items)
		{
			if (item.key != 0 && (joy_off & (1L << item.key)) != 0L)
			{
				return true;
			}
		}
		return false;
	}

	bool isTapMoveCancelArea(int x, int y)
	{
		foreach (int[] area in tap_move_cancel_area)
		{
			if (x >= area[0] && x < area[0] + area[2] && y >= area[1] && y < area[1] + area[3])
			{
				return true;
			}
		}
		return false;
	}

	void key_proc(GameLib app)
	{
		// Key repeat, with the repeat times scr_go declares: joyCnt has a key on the frame it is
		// pressed (joyNowTrg) and, while joy stays as it was on the last frame (joy_mem), again
		// REPEAT_INITIAL_TIME frames later and then every REPEAT_INTERVAL frames. The pad fields
		// (joyPad, joyCntPad) are made by dim_key_move_ctrl.
		const int REPEAT_INITIAL_TIME = 10;
		const int REPEAT_INTERVAL = 2;
		joy_rep_cnt = (app.joy != 0L && app.joy == app.joy_mem) ? joy_rep_cnt + 1 : 0;
		app.joyCnt = app.joyNowTrg;
		if (joy_rep_cnt >= REPEAT_INITIAL_TIME && (joy_rep_cnt - REPEAT_INITIAL_TIME) % REPEAT_INTERVAL == 0)
		{
			app.joyCnt |= app.joy;
		}
		app.joy_mem = app.joy;
	}

	void sys_dialog_ctrl_init(GameLib app)
	{
		app.dialogFlg = 0;
		app.dialog_disp_flg = 0;
		this.dialog_draw_out = 0;
	}

	//==================================================================
	// Save/load, data index and protected ints (sint_*)
	//==================================================================

	/// <summary>
	/// Writes size bytes of buf, from offset ofs, to save record idx (file "savedata"+idx, see
	/// setRecord). Returns the byte count written, or -1 when the write failed.
	/// </summary>
	int data_idx_save(GameLib app, sbyte[] buf, int idx, int ofs, int size)
	{
		if (ofs != 0)
		{
			sbyte[] part = new sbyte[size];
			Array.Copy(buf, ofs, part, 0, size);
			buf = part;
		}
		return setRecord(app, idx, buf, size);
	}

	/// <summary>
	/// Reads save record idx into buf, at most size bytes (see getRecord). Returns the byte count
	/// read, or -1 when there is no record.
	/// </summary>
	int data_idx_load(GameLib app, sbyte[] buf, int idx, int size)
	{
		return getRecord(app, idx, buf, size);
	}

	/// <summary>
	/// Writes count shorts of buf, from index ofs, to save record idx as little-endian pairs of
	/// bytes (data_move_short2byte, then setRecord).
	/// </summary>
	void data_idx_save_short(GameLib app, short[] buf, int idx, int ofs, int count)
	{
		sbyte[] bytes = new sbyte[count * 2];
		data_move_short2byte(bytes, buf, 0, ofs, count);
		setRecord(app, idx, bytes, count * 2);
	}

	/// <summary>
	/// Reads save record idx (size bytes at most) into buf as little-endian shorts (getRecord,
	/// then data_move_byte2short). buf is left as it is when there is no record.
	/// </summary>
	void data_idx_load_short(GameLib app, short[] buf, int idx, int size)
	{
		sbyte[] bytes = new sbyte[size];
		int len = getRecord(app, idx, bytes, size);
		if (len > 0)
		{
			data_move_byte2short(buf, bytes, 0, 0, len / 2);
		}
	}

	int sint_get(GameLib app, short[] arr, int idx)
	{
		return sint_get2(app, arr, idx, idx + 1);
	}

	int sint_get2(GameLib app, short[] arr, int idx_lo, int idx_hi, int mode = 0)
	{
		// The low half is unsigned and the high half signed: [lo] 2 and [hi] 1 give 65538. The one
		// caller with a third slot (1240, 1241, 1242: the total damage slong_get reads) gets that
		// wider value, held at int.MaxValue.
		if (mode != 0)
		{
			return (int)Math.Min(slong_get(app, arr, idx_lo), int.MaxValue);
		}
		return (arr[idx_lo] & 65535) | (arr[idx_hi] << 16);
	}

	void sint_set(GameLib app, short[] arr, int idx, int value)
	{
		sint_set2(app, arr, idx, idx + 1, value);
	}

	void sint_add(GameLib app, short[] arr, int idx, int add)
	{
		sint_set(app, arr, idx, sint_get(app, arr, idx) + add);
	}

	void sint_set2(GameLib app, short[] arr, int idx_lo, int idx_hi, int value)
	{
		arr[idx_lo] = (short)value;
		arr[idx_hi] = (short)(value >> 16);
	}

	int sint_cmp(GameLib app, short[] arr, int idx, int value)
	{
		// As kakin_dat_cmp: positive above value, 0 equal, negative below.
		return sint_get(app, arr, idx) - value;
	}

	void bdat_set(GameLib app, sbyte[] buf, int ofs, int value, int size)
	{
		// Little-endian, as phase 0 reads the pad position at sys_save[200..203].
		for (int i = 0; i < size; i++)
		{
			buf[ofs + i] = (sbyte)(value >> (i * 8));
		}
	}

	int bdat_get(GameLib app, sbyte[] buf, int ofs, int size)
	{
		// Unsigned little-endian: 2 bytes give 0..65535 (callers cast to short where signed).
		int value = 0;
		for (int i = 0; i < size; i++)
		{
			value |= (buf[ofs + i] & 255) << (i * 8);
		}
		return value;
	}

	long now_get_game_time(GameLib app)
	{
		// Play time in ms: the time game_save stored in scr_hensu[441..444] (16-bit words, low
		// first) plus the time since startGameTime, which game_save, loads and new games reset.
		long time = 0L;
		for (int i = 3; i >= 0; i--)
		{
			time = (time << 16) | (app.scr_hensu[441 + i] & 65535L);
		}
		return time + currentTimeMillis() - app.startGameTime - app.suspendTime;
	}

	int sint_bit_get(GameLib app, short[] arr, int idx, int size, int bit)
	{
		// Bit n of size shorts from arr[idx], lowest bit of arr[idx] first; 0 outside the field.
		if (bit < 0 || bit >= size * 16)
		{
			return 0;
		}
		return (arr[idx + bit / 16] >> (bit % 16)) & 1;
	}

	void sint_bit_set(GameLib app, short[] arr, int idx, int size, int bit, int v)
	{
		if (bit >= 0 && bit < size * 16)
		{
			arr[idx + bit / 16] = (short)(v != 0 ? arr[idx + bit / 16] | (1 << (bit % 16)) : arr[idx + bit / 16] & ~(1 << (bit % 16)));
		}
	}

	int byte_bit_get(GameLib app, sbyte[] buf, int ofs, int size, int bit)
	{
		// As sint_bit_get over size bytes from buf[ofs].
		if (bit < 0 || bit >= size * 8)
		{
			return 0;
		}
		return (buf[ofs + bit / 8] >> (bit % 8)) & 1;
	}

	// Keeps the player's position and facing as the one a save records (scr_hensu 455, 456, 1271,
	// as game_save and the menu write them for the quick save).
	void q_save(GameLib app, int x, int y, int muki)
	{
		app.scr_hensu[455] = (short)x;
		app.scr_hensu[456] = (short)y;
		app.scr_hensu[1271] = (short)muki;
	}

	void byte_bit_set(GameLib app, sbyte[] buf, int ofs, int size, int bit, int v)
	{
		if (bit >= 0 && bit < size * 8)
		{
			buf[ofs + bit / 8] = (sbyte)(v != 0 ? buf[ofs + bit / 8] | (1 << (bit % 8)) : buf[ofs + bit / 8] & ~(1 << (bit % 8)));
		}
	}

	/// <summary>
	/// Makes the clear save after the ending: the script's CLRSAV has copied scr_flg and scr_hensu
	/// into mem_flg and mem_hensu and set the clear state there (members healed, start position
	/// 780, 4920, scr_hensu[371] 1 or 2). This puts that copy back as the game state, so that the
	/// save screen that follows (phase 24 with clr_save_flg set) writes it through game_save.
	/// </summary>
	void clear_save_make(GameLib app)
	{
		Array.Copy(app.mem_flg, app.scr_flg, app.scr_flg.Length);
		Array.Copy(app.mem_hensu, app.scr_hensu, app.scr_hensu.Length);
	}

	/// <summary>
	/// One page of the load and save screens, in their 860x440 box at (x, y): the slot's title
	/// (menu_one_page_data, "File N"), and for a used slot the play time and gold bar
	/// (menu_time_gold_draw in mode slot + 2) and a plate for each member of the saved party
	/// (sav_tmp_dat [113 + j]) with name, level and HP / max HP, as save_item_make keeps them. An
	/// empty slot shows only its title. page is the same number as slot.
	/// </summary>
	void save_item_draw(GameLib app, int slot, int x, int y, int page)
	{
		int n = app.sav_tmp_dat.Length;
		slot = (slot % n + n) % n;
		short[] dat = app.sav_tmp_dat[slot];
		int font = setFont(0, KEY_DIR_6);
		__setColor(app, 0xffffff);
		drawString_sub(app, app.menu_one_page_data[slot], x + 430, y + 16, 1);
		if (dat[0] != 0)
		{
			menu_time_gold_draw(app, x + 175, y + 48, slot + 2);
			int cnt = 0;
			for (int j = 0; j < 6; j++)
			{
				int chr = dat[113 + j];
				if (chr < 0 || chr >= 8)
				{
					continue;
				}
				int px = x + 24 + cnt % 2 * 410;
				int py = y + 96 + cnt / 2 * 80;
				int hp = sint_get2(app, dat, 24 + j, 89 + j);
				cnt++;
				window_draw(app, px, py, 402, 72, SYS_KEY_BUTTON_ON, 0, 100, 100);
				__setColor(app, hp <= 0 ? 0x949494 : 0xffffff);
				drawString_sub(app, app.sav_tmp_dat_name[slot][chr], px + 14, py + 8, 0);
				draw_kazu_msg_str_center(app, dat[16 + j] + 1, 1, px + 330, py + 8, 0, 0, 0, GTEXT.TEXT.no1438);
				drawString_sub(app, GTEXT.TEXT.no1437 + " " + hp + "/" + sint_get2(app, dat, 48 + j, 97 + j), px + 14, py + 40, 0);
			}
		}
		__setColor(app, 0xffffff);
		setFont(0, font);
	}

	void sint_add2(GameLib app, short[] arr, int idx_lo, int idx_hi, int add)
	{
		sint_set2(app, arr, idx_lo, idx_hi, sint_get2(app, arr, idx_lo, idx_hi) + add);
	}

	long slong_get(GameLib app, short[] arr, int idx)
	{
		// Three slots, low first, the top one signed: the total damage at 1240..1242 (1243 is the
		// floor damage). 1264 is written by sint_set and its third slot 1266 is used by nothing.
		return (arr[idx] & 65535L) | ((arr[idx + 1] & 65535L) << 16) | ((long)arr[idx + 2] << 32);
	}

	void _initRecordStore(GameLib app)
	{
		// The records are the files mem_path + "savedata" + idx (setRecord, getRecord,
		// quick_save_chk), so mem_path is the persistent folder with its separator. A folder that
		// cannot be made leaves err_code set, and phase 0 tries again next frame.
		this.mem_path = Application.persistentDataPath + "/";
		try
		{
			System.IO.Directory.CreateDirectory(this.mem_path);
			this.shared_data.err_code = 0;
		}
		catch (Exception)
		{
			this.shared_data.err_code = 1;
		}
	}

	// Files read by number and kept; the number is the handle. The sources give no table from
	// number to name, so the number itself is taken as the data file's name.
	System.Collections.Generic.Dictionary<int, sbyte[]> file_cash = new System.Collections.Generic.Dictionary<int, sbyte[]>();

	sbyte[] file_cash_buff_get(int handle)
	{
		return file_cash[handle];
	}

	// The handle, or -1 when the file is absent.
	int file_cash_set(int file_no)
	{
		if (!file_cash.ContainsKey(file_no))
		{
			int size;
			byte[] buf = sysFile.fread_buff(file_no.ToString(), out size, japan, 0);
			if (size == 0)
			{
				return -1;
			}
			file_cash[file_no] = (sbyte[])(Array)buf;
		}
		return file_no;
	}

	int file_cash_size_get(int handle)
	{
		return file_cash[handle].Length;
	}
}
