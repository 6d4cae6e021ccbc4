using System;
using UnityEngine;

// Missing methods of gameSystem: input, keys and touch; save/load, data index and protected ints
// (sint_*). The joins forward to the existing method that does the same job; every other body is
// a placeholder that a later issue fills.
public partial class gameSystem
{
	//==================================================================
	// Input, keys and touch
	//==================================================================

	void sel_ctrl_init(GameLib app, int mode, int sel, int max)
	{
		throw new System.NotImplementedException();
	}

	void sel_ctrl_sub_init(GameLib app, int mode, int sel, int max, int xlen, int loop)
	{
		throw new System.NotImplementedException();
	}

	int sel_ctrl(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int key_vect_get(long joy)
	{
		throw new System.NotImplementedException();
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
		throw new System.NotImplementedException();
	}

	void clearTapMoveCancelArea()
	{
		throw new System.NotImplementedException();
	}

	bool hp_history_btn_chk(int btn)
	{
		throw new System.NotImplementedException();
	}

	void initTapMoveCancelArea()
	{
		throw new System.NotImplementedException();
	}

	bool isKeyOnLayoutItem(long joy_off, LayoutItem[] items)
	{
		throw new System.NotImplementedException();
	}

	bool isTapMoveCancelArea(int x, int y)
	{
		throw new System.NotImplementedException();
	}

	void key_proc(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void sys_dialog_ctrl_init(GameLib app)
	{
		throw new System.NotImplementedException();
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
		throw new System.NotImplementedException();
	}

	int sint_get2(GameLib app, short[] arr, int idx_lo, int idx_hi, int mode = 0)
	{
		throw new System.NotImplementedException();
	}

	void sint_set(GameLib app, short[] arr, int idx, int value)
	{
		throw new System.NotImplementedException();
	}

	void sint_add(GameLib app, short[] arr, int idx, int add)
	{
		throw new System.NotImplementedException();
	}

	void sint_set2(GameLib app, short[] arr, int idx_lo, int idx_hi, int value)
	{
		throw new System.NotImplementedException();
	}

	int sint_cmp(GameLib app, short[] arr, int idx, int value)
	{
		throw new System.NotImplementedException();
	}

	void bdat_set(GameLib app, sbyte[] buf, int ofs, int value, int size)
	{
		throw new System.NotImplementedException();
	}

	int bdat_get(GameLib app, sbyte[] buf, int ofs, int size)
	{
		throw new System.NotImplementedException();
	}

	long now_get_game_time(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int sint_bit_get(GameLib app, short[] arr, int idx, int size, int bit)
	{
		throw new System.NotImplementedException();
	}

	void sint_bit_set(GameLib app, short[] arr, int idx, int size, int bit, int v)
	{
		throw new System.NotImplementedException();
	}

	int byte_bit_get(GameLib app, sbyte[] buf, int ofs, int size, int bit)
	{
		throw new System.NotImplementedException();
	}

	void q_save(GameLib app, int x, int y, int muki)
	{
		throw new System.NotImplementedException();
	}

	void byte_bit_set(GameLib app, sbyte[] buf, int ofs, int size, int bit, int v)
	{
		throw new System.NotImplementedException();
	}

	void clear_save_make(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void save_item_draw(GameLib app, int slot, int x, int y, int page)
	{
		throw new System.NotImplementedException();
	}

	void sint_add2(GameLib app, short[] arr, int idx_lo, int idx_hi, int add)
	{
		throw new System.NotImplementedException();
	}

	long slong_get(GameLib app, short[] arr, int idx)
	{
		throw new System.NotImplementedException();
	}

	void _initRecordStore(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	sbyte[] file_cash_buff_get(int handle)
	{
		throw new System.NotImplementedException();
	}

	int file_cash_set(int file_no)
	{
		throw new System.NotImplementedException();
	}

	int file_cash_size_get(int handle)
	{
		throw new System.NotImplementedException();
	}
}
