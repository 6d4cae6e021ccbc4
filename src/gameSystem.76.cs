using System;
using System.Text;
using UnityEngine;

// Missing methods of gameSystem: script/event engine and messages, and the overloads of existing
// methods that are called in another form. The forwarding overloads are real; every other body is
// a placeholder that a later issue fills.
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

	void efe_set(GameLib app, int type, int p1, int p2, int p3, int wait)
	{
		throw new System.NotImplementedException();
	}

	bool disp_efe_ctrl(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void move_chr_kill(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	void hen_calc_chk(GameLib app, int idx)
	{
		throw new System.NotImplementedException();
	}

	bool Scr_event_go_chk(GameLib app, int chr_idx)
	{
		throw new System.NotImplementedException();
	}

	void sp_chr_save(GameLib app, int map, int sub)
	{
		throw new System.NotImplementedException();
	}

	void char_make_ctrl(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int move_chr_chk(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// The message speed of the text-speed option sys_save[6]: a message advances
	/// scr_msg_cnt_add a frame, 6 a character (0 slow, 1 normal; 2 shows it whole).
	/// </summary>
	void txt_spd_chg(GameLib app)
	{
		app.scr_msg_cnt_add = 3 * (app.sys_save[6] + 1);
	}

	void changeBustupPosition(GameLib app, string cmd, int pos, ref int num, ref int val)
	{
		throw new System.NotImplementedException();
	}

	short chk_event(GameLib app, int mode, int pos)
	{
		throw new System.NotImplementedException();
	}

	void clearUpdateBustupPosition()
	{
		throw new System.NotImplementedException();
	}

	// The event field-map table that make_eve_field_map_tbl builds (null while there is none).
	short[] eve_field_map_tbl;

	void delete_eve_field_map_tbl(GameLib app)
	{
		eve_field_map_tbl = null;
	}

	void efe_wait_set(GameLib app, int mode)
	{
		throw new System.NotImplementedException();
	}

	void eve_msg_go_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void eve_msg_go_chk_sub(GameLib app, int eve)
	{
		throw new System.NotImplementedException();
	}

	void flg_eve_sys_set(GameLib app, int eve)
	{
		throw new System.NotImplementedException();
	}

	bool flg_eve_sys_set_chk(GameLib app, int eve)
	{
		throw new System.NotImplementedException();
	}

	int get_item_group(GameLib app, int item)
	{
		throw new System.NotImplementedException();
	}

	int getColIdxItemTbxPicChangeTbl(GameLib app, int item, int mode)
	{
		throw new System.NotImplementedException();
	}

	void mes_chr_make_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int move_chr_make_idx_get(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	void msg_cmd_get(GameLib app, string text, int idx, string delims)
	{
		throw new System.NotImplementedException();
	}

	void checkGetItemTbox()
	{
		throw new System.NotImplementedException();
	}

	bool chr_mov_code_get(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	bool chr_mov_ctrl(GameLib app, int idx)
	{
		throw new System.NotImplementedException();
	}

	void del_msg_com(GameLib app, string msg)
	{
		throw new System.NotImplementedException();
	}

	void del_msg_str(GameLib app, StringBuilder sb, string msg)
	{
		throw new System.NotImplementedException();
	}

	void flg_hen_rnd_set(GameLib app, int mode, int idx, int max, int refresh)
	{
		throw new System.NotImplementedException();
	}

	int get_top_msg_idx(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void initBustupPosition(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void initScrSub(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void make_eve_field_map_tbl(GameLib app, int param)
	{
		throw new System.NotImplementedException();
	}

	void makeItemNumTbxTbl(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void mes_worp_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	bool move_char_chk(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	void move_chr_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void move_lop_end_set(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	int msg_game_ctrl(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void run_scr_work_clr(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void scr_eve_move_suikomi_req(GameLib app, int chr, int ply)
	{
		throw new System.NotImplementedException();
	}

	bool Scr_event_go_chk_sub(GameLib app, int chr_idx, int mode)
	{
		throw new System.NotImplementedException();
	}

	void sp_chr_hensu_set(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	int sp_chr_save_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void tbox_open(GameLib app, int map, int flag)
	{
		throw new System.NotImplementedException();
	}

	void tbx_open_set(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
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
	/// draw_chr with a seventh argument. Its meaning is not known; the only call passes 0, which
	/// is the 6-argument draw.
	/// </summary>
	void draw_chr(GameLib app, int idx, int x, int y, int pat, int pri, int flg)
	{
		if (flg != 0)
		{
			throw new System.NotImplementedException();
		}
		draw_chr(app, idx, x, y, pat, pri);
	}

	/// <summary>
	/// Whether character chr can use skill (table entry tbl_idx, companion nakama_idx) with sp
	/// points; non-zero greys the skill. A different check from skill_use_chk(GameLib).
	/// </summary>
	int skill_use_chk(GameLib app, int chr, int skill, int tbl_idx, int nakama_idx, int sp, int mode)
	{
		throw new System.NotImplementedException();
	}
}
