/*
 * Loads a map's event script bytecode, indexes its labels and evaluates its condition lines.
 * scr_data_read reads the file into app.scr_data and passes the byte count to scr_init. scr_init
 * resets message, input and effect state, then fills scr_label from the 0xFF 0xFC markers and
 * points scr_idx at the first label's body. get_scr_code and get_byte_code decode operands,
 * following label references through scr_label, so scr_init has to run on the current data before
 * they are used. scr_action_chk_sub walks the opcodes of if-lines, testing them with chk_flg,
 * chk_hensu and chk_data, while chk_scr_dat, chk_scr_msg and cmd_dat_get scan the bytes for codes,
 * numbered message entries and command arguments.
 */
using UnityEngine;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	int sys_msg_key_wait_req;
	// cptDrw bits of the message window for the two layouts scr_hensu[258] picks (cock_wrt draws bit 8).
	short[] msgDrw = { 8, 8 };
	/// <summary>
	/// Loads the event script of map number idx (scr_hensu[460] * 4 + scr_hensu[461], the packing
	/// the warp command gives worpMap): data file "scr" + idx into scr_data, then scr_init. The map
	/// load runs it, so each map starts its script at its first label.
	/// </summary>
	void scr_data_read(GameLib app, int idx)
	{
		// Math.Max turns a negative result from file_read into a length of 0. scr_init then finds
		// no labels, and scr_idx stays -1.
		scr_init(app, idx, System.Math.Max(0, file_read("scr" + idx, app.scr_data, 0, app.scr_data.Length)));
	}
	void scr_init(GameLib app, int datIdx, int scr_size)
	{
		int i, j, work;
		int scr_len = 0;
		init_name_bust_up();

		msg_show_flg = 0;
		msg_bust_clr_flg = 0;
		isDisableMessageSound = false;
		isGetItemTbox = false;
		app.short_menu_dis = 0;

		app.msg_not_clr_cnt = 0;
		sys_msg_key_wait_req = 0;

		// scr_msg_clr indexes two-entry tables with scr_hensu[258], which is reset to 0 only
		// further down. Here it still holds the previous script's value, so that value must be 0
		// or 1.
		scr_msg_clr(app);
		app.scr_msg_wait_time = 0;

		app.uin_sindo = app.sel_idx = app.uin_cnt = app.uin_cnt_max = app.uin_cnt_copy = 0;

		app.scr_idx = -1;
		app.scr_msg_idx_mem = -1;
		app.scr_msg_idx = -1;
		app.scr_msg_wait_cnt = 0;
		app.scr_msg_wait = app.old_scr_msg_wait = 0;
		app.scr_msg_wait_mode = 0;
		app.scr_msg_spd = 0;
		app.mes_fuki_bit = 0;
		app.mes_fuki_cnt = 0;
		app.mes_flg_bit = app.mes_hen_bit = app.mes_befe_cnt = app.item_set_cnt = app.item_clr_cnt = app.top_msg_set_cnt = app.tefe_set_cnt = 0;
		app.mes_flg_cnt = app.mes_hen_cnt = app.mes_befe_bit = app.item_set_flg = app.item_clr_flg = app.top_msg_set_flg = app.tefe_set_flg = 0;
		app.mes_flg_hen_rnd_bit = app.mes_flg_hen_rnd_cnt = 0;
		app.mes_medal_flg = app.mes_vib_flg = app.mes_gold_flg = 0;
		app.scr_snd_req_flg = app.scr_bgm_req_flg = app.scr_voice_req_flg = app.scr_voice_req_flg_bk = 0;
		app.mes_clear_save_flg = 0;
		app.mes_kakin_point_flg = 0;
		app.wk_scr_ofs_x = 0;
		app.wk_scr_ofs_y = 0;
		app.wk_scr_ofs_chr = 0;
		app.wk_scr_gosub_cnt = -1;
		app.wk_scr_gosub_chr = -1;
		app.wk_scr_gosub_ret_key = 0;

		for (i = 0; i < 200; i++)
		{
			app.tefe_lock_tbl[i] = -1;
		}
		app.tefe_lock_cnt = 0;

		i = 0;
		while (i < 30)
		{
			app.top_msg_tbl[i][0] = 9999;
			app.top_msg[i] = "";
			i++;
		}
		app.top_msg_tbl_cnt = 0;
		app.top_msg_flg = 0;
		app.top_msg_id = 0;
		app.mes_worp_flg = 0;
		app.msg_null_flg = 1;
		app.mini_map_wait = 0;

		txt_spd_chg(app);

		scr_len = scr_size;

		/* ◆ラベル初期化 */
		for (i = 0; i < 200; i++)
		{
			// A label that never appears keeps offset 0, so a reference to it reads from the start
			// of scr_data.
			app.scr_label[i] = 0;
		}
		for (i = 0; i < 5; i++)
		{
			app.now_scr_msg[i] = "";
			app.save_now_scr_msg[i] = "";
			app.scr_keep_msg_line[i] = 0;
		}
		app.scr_keep_msg_idx2 = 0;
		i = j = 0;
		// The bound keeps i, i + 1 and i + 2 inside the loaded bytes. A label is the pair 0xFF
		// 0xFC plus a number byte, and its target is the offset just past those three bytes.
		while (i < (scr_len - 3))
		{
			if (((app.scr_data[i] & 0xff) == 0xff) && ((app.scr_data[i + 1] & 0xff) == 0xfc))
			{
				// The test above demands a second byte of exactly 0xFC, whose low two bits are 0,
				// so the label number is just the third byte. For example, a marker at offset 10
				// with number 5 stores scr_label[5] = 13.
				work = ((app.scr_data[i + 1] & 3) * SYS_KEY_BUTTON_ON) + (app.scr_data[i + 2] & 0xff);
				app.scr_label[work] = i + 3;
				// The first marker in file order becomes the entry point for both scr_idx and
				// scr_idxw.
				if (app.scr_idx == -1)
				{
					app.scr_idxw = app.scr_idx = i + 3;
				}
				// Together with the i++ below, this skips the marker and the number byte, so the
				// number is not rescanned as the start of a new marker.
				i += 2;
			}
			i++;
		}
		app.chrMakChk = false;
		app.mov_next_chk = false;
		app.mov_next_flg = false;
		app.bup_not_clr = false;
		app.ret_cnt = 0;
		app.scr_flg[36] = app.scr_flg[0] = app.scr_flg[13] = app.scr_flg[16] = app.scr_flg[17] = 0;
		for (i = 6; i <= 9; i++)
		{
			app.scr_flg[i] = 0;
		}
		app.scr_hensu[251] = 0;
		app.scr_hensu[257] = 0;
		app.scr_hensu[258] = 0;
		app.scr_hensu[439] = 9999;
		app.makParCnt = 0;
		app.set_par_flg = 0;
		app.name_win_cod = 999;
		app.yad_plate_flg = 0;
		app.scr_tbox_msg_flg = 0;
		app.scr_msg_disp_up_flg = 0;
		app.scr_msg_win_put_flg = 0;
		app.msg_jmp_flg = 0;
		app.msg_if_jyoken = -1;
		app.msg_jmp_x = app.msg_jmp_y = app.msg_jmp_muki = -1;
		app.ply_atr_now_eve_set_flg = true;
		app.scr_msg_fuki_cancel_flg = 0;
		app.scr_msg_fuki_pos_x = 0;
		app.scr_hensu[250] = 0;
		app.scr_unprotect_flg = 0;
		app.scr_work32 = 0;
		app.scr_hensu[479] = 0;
		app.data_FlgHalfDrawAlphaWait = 0;
		app.rireki_disp_flg = 0;
		initScrSub(app);
		delete_eve_field_map_tbl(app);
		initTapMoveCancelArea();
	}
	/// <summary>
	/// Writes the low 16 bits of num little-endian, the same order get_scr_code reads a plain
	/// two-byte operand. For example, 0x1234 is stored as 0x34 then 0x12.
	/// </summary>
	void set_scr_work(GameLib app, int idx, int num)
	{
		app.scr_data[idx] = (sbyte)((num) & 0xff);
		app.scr_data[idx + 1] = (sbyte)((num >> 8) & 0xff);
	}
	/// <summary>
	/// The mode selects the decoding. Mode 0 returns one byte and resolves references to the byte
	/// at the label target. Mode 2 returns only the label offset, or -1. Mode 3 never resolves
	/// references. Any other mode returns a 16-bit little-endian value, read through the label when
	/// the first byte is a reference. get_w, get_w2 and get_lidx are left on app.
	/// </summary>
	int get_scr_code(GameLib app, int idx, int mode)
	{
		app.get_w = app.scr_data[idx] & 0xff;
		app.get_w2 = app.scr_data[idx + 1] & 0xff;
		if (mode == 0)
		{
			// In mode 0 a label marker itself reads as 0xFF. This is what chk_scr_dat uses to stop
			// its scan.
			if ((app.get_w == 0xff) && (app.get_w2 == 0xfc))
			{
				return (0xff);
			}
			else if ((app.get_w != 0xff) && (app.get_w >= 0xfc))
			{
				// A first byte of 0xFC to 0xFE is a label reference, and its low two bits are the
				// high part of the index. For example, bytes 0xFD 0x02 give label (1 << 8) + 2 =
				// 258.
				app.get_lidx = ((app.get_w & 3) << 8) + app.get_w2;
				app.get_w = app.scr_data[app.scr_label[app.get_lidx]] & 0xff;
			}
		}
		else if ((app.get_w != 0xff) && (app.get_w >= 0xfc) && (mode != 3))
		{
			app.get_lidx = ((app.get_w & 3) << 8) + app.get_w2;
			if (mode == 2)
			{
				/* ラベルだけ返す */
				return app.scr_label[app.get_lidx];
			}
			else
			{
				app.get_w = app.scr_data[app.scr_label[app.get_lidx]] & 0xff;
				// The two bytes at the label's target are joined little-endian, so 0x10 0x27
				// yields 0x2710.
				app.get_w += (app.scr_data[app.scr_label[app.get_lidx] + 1] & 0xff) << 8;
				app.get_w &= 0xffff;
			}
		}
		else
		{
			if (mode == 2)
			{
				/* ラベルだけ返す */
				return -1;
			}
			else
			{
				// A plain operand is read the same way from the bytes at idx itself: 0x34 0x12
				// gives 0x1234.
				app.get_w += app.get_w2 << 8;
				app.get_w &= 0xffff;
			}
		}
		return (app.get_w);
	}
	int get_byte_code(GameLib app, int idx)
	{
		int ret = -1;
		// scr_data holds sbyte, so the mask maps a stored -1 to 255.
		ret = app.scr_data[idx] & 0xff;
		return (ret);
	}
	/// <summary>
	/// Before clearing, each of the four message lines that is not null is copied into bk_scr_msg
	/// and bk_a_msg, together with its position and up flags, so the text last shown survives the
	/// reset.
	/// </summary>
	void scr_msg_clr(GameLib app, int mode = 0)
	{
		int i;
		// Layout 0 starts text at (64, 186) and layout 1 at (76, 191). Both tables are read with
		// scr_hensu[258] further down.
		int[] myMsgDrw = { 64, 76 };
		int[] myMsgDrw_ = { 186, 186 + 5 };

		app.bk_scr_msg_up_flg = 0;
		app.bk_scr_msg_user_x = -1;
		app.bk_scr_msg_user_y = -1;
		msg_skip_wait = 5;
		app.scr_msg_draw_cnt_old = 0;
		app.scr_msg_draw_cnt = 0;
		app.scr_msg_record = 0;
		app.scr_msg_draw_chk = 0;
		app.scr_msg_draw_flg_cnt = 0;
		app.scr_msg_draw_flg_cnt_max = 0;
		for (i = 0; i < 5; i++)
		{
			app.scr_keep_msg_code_flg[i] = 0;
			app.now_scr_msg[i] = "";
			app.save_now_scr_msg[i] = "";
			app.scr_keep_msg_line[i] = 0;
			app.scr_msg_draw_flg[i] = 0;
		}
		for (i = 0; i < 4; i++)
		{
			app.bk_scr_msg[i] = "";
			app.bk_a_msg[i] = "";
			if (app.scr_msg[i] != null)
			{
				app.bk_scr_msg[i] = app.scr_msg[i];
				app.bk_a_msg[i] = app.a_msg[i].ToString();
				app.bk_scr_msg_up_flg = app.scr_msg_up_flg;
				app.bk_scr_msg_user_x = app.scr_msg_user_x;
				app.bk_scr_msg_user_y = app.scr_msg_user_y;
			}
			app.scr_msg[i] = "";
			app.scr_msg_cnt[i] = 0;
		}
		fukidasi_ctrl(app, 254);
		app.scr_msg_put_cnt = 0;
		app.scr_msg_cnt_max = 0;
		app.rnd_line_sta = 10;
		app.rnd_line_end = 0;
		app.rnd_idx = -1;
		app.can_idx = -1;
		app.mes_quest_data_draw = 0;

		app.kaiwa_sel_flg = 0;
		app.sel_cnt = 0;
		app.sel_idx = app.uin_cnt = app.uin_cnt_max = 0;
		app.scr_msg_wait_cnt = 0;
		app.scr_msg_wait = 0;
		app.scr_msg_wait_mode = 0;
		app.scr_msg_line = 0;
		app.scr_msg_x = myMsgDrw[(int)app.scr_hensu[258]];
		app.scr_msg_y = myMsgDrw_[(int)app.scr_hensu[258]];
		app.uin_posi[0][2] = 0;
		app.msgFlg = msgDrw[(int)app.scr_hensu[258]];
		app.cur_ofs_x = 0;
		app.cur_msg_len = 0;
		app.msg_null_flg = 1;
		app.scr_msg_up_flg = 0;
		app.tbox_scr_msg_up_flg = 0;
		app.a_msg[0].Length = 0;
		app.a_msg[1].Length = 0;
		app.a_msg[2].Length = 0;
		app.sync_time = 90;
		app.scr_yad_flg = 0;
		app.scr_tp_add_flg = 0;
		app.scr_font_size = -1;
		app.scr_msg_user_x = -1;
		app.scr_work32 = 0;
		app.scr_msg_sel_wait = 0;

		//Tbox用パラメータ初期化
		for (i = 0; i < app.tbox_wep_param.Length; i++)
		{
			app.tbox_wep_param[i] = 0;
		}

		app.bup_all_clr_flg = 0;
	}
	/// <summary>
	/// Returns the value a condition compares against. By default this is the stored scr_hensu
	/// entry, but the cases below compute it live.
	/// </summary>
	int hensu_chk_data_get(GameLib app, int hensu_no, int num)
	{
		int i, j;
		int frag = app.scr_hensu[hensu_no];
		switch (hensu_no)
		{
			case 403:
				// The result is num itself when any of scr_hensu[430..435] equals num, and -1
				// otherwise. A "==" test against num therefore checks membership.
				frag = -1;
				for (i = 0; i < 6; i++)
				{
					if (app.scr_hensu[430 + i] == num)
					{
						frag = num;
						break;
					}
				}
				break;
			case 404:
				if (frag != app.gchr_muki[app.plyIdx])
				{
					frag = app.gchr_muki[app.plyIdx] & 0xff;
				}
				break;
			case 14:
				frag = 0;
				// Reports weapon capacity: 1 when full, 2 when exactly one slot is left, 0
				// otherwise. For example, with a maximum of 10, holding 9 gives 2.
				if (get_have_wep_num(app) >= get_now_wep_have_max(app))
				{
					frag = 1;
				}
				else if (get_have_wep_num(app) >= (get_now_wep_have_max(app) - 1))
				{
					frag = 2;
				}
				break;
			case 12://プレイヤーが課金会員かどうかのチェック
				// The value is 1 unless kakin_taiken_flg is set, in which case it is 0.
				frag = 1;
				if (kakin_taiken_flg)
				{
					frag = 0;
				}
				break;
			default:
				switch (hensu_no)
				{
				case 5820:			//パーティーの人数
					frag = get_party_cnt(app);
					break;
				case 24:			//もっともレベルの高いパーティーメンバー
					int[] wk = { 0, 1, 2, 3, 4 };
					int lvA, lvB, tmp;
					int jyoken = 85;
					int cnt = wk.Length;
					// A bubble sort orders the five slots by scr_hensu[19 + slot], highest first.
					// It swaps only on strictly greater values, so on a tie the lower slot stays
					// ahead.
					for (i = 0; i < cnt - 1; i++)
					{
						for (j = cnt - 1; j > i; j--)
						{
							lvA = app.scr_hensu[19 + wk[j]];
							lvB = app.scr_hensu[19 + wk[j - 1]];
							if (lvB < lvA)
							{
								tmp = wk[j];
								wk[j] = wk[j - 1];
								wk[j - 1] = (short)tmp;
							}
						}
					}
					if (app.scr_flg[187] != 0)
					{
						jyoken = 100;
					}
					// For example, values 50, 90, 70, 20, 10 put slot 1 first. Since 90 >= 85 the
					// result is 1, but with scr_flg[187] set the threshold is 100 and the result
					// is 99.
					if (app.scr_hensu[19 + wk[0]] >= jyoken)
					{
						frag = wk[0];
					}
					else
					{
						frag = 99;
					}
					break;
				case 447:
					frag = 0;
					break;
				case 416:
					frag = sint_get(app, app.scr_hensu, (416));
					break;
				}
				break;
		}
		return frag;
	}
	int chk_hensu(GameLib app, int hensu_no, int num, int mode)
	{
		int ret = 0;
		int frag = hensu_chk_data_get(app, hensu_no, num);
		// Mode codes 251 to 246 select the operator noted at each case. Any other mode leaves the
		// result at 0.
		switch (mode)
		{
			case 251:
				/* >= */
				if (frag >= num)
				{
					ret = 1;
				}
				break;
			case 250:
				/* <= */
				if (frag <= num)
				{
					ret = 1;
				}
				break;
			case 249:
				/* > */
				if (frag > num)
				{
					ret = 1;
				}
				break;
			case 248:
				/* < */
				if (frag < num)
				{
					ret = 1;
				}
				break;
			case 247:
				/* == */
				if (frag == num)
				{
					ret = 1;
				}
				break;
			case 246:
				/* != */
				if (frag != num)
				{
					ret = 1;
				}
				break;
		}
		return ret;
	}
	int chk_data(GameLib app, int chk_code, int param, int cnt)
	{
		int ret = 0;
		// The count is passed through app.item_chk_cnt before the item_chk query with mode 2. The
		// result is 1 only when the answer equals param exactly.
		app.item_chk_cnt = cnt;
		if (item_chk(app, chk_code, 2) == param)
		{
			ret = 1;
		}
		return (ret);
	}
	int flg_chk_data_get(GameLib app, int flg_no, int num)
	{
		int flg = app.scr_flg[flg_no];
		return (flg);
	}
	int chk_flg(GameLib app, int flg_no, int num, int mode)
	{
		int ret = 0;
		// Works like chk_hensu but with codes 245 to 240, and it reads scr_flg directly without
		// the computed values of hensu_chk_data_get.
		int flg = app.scr_flg[flg_no];
		switch (mode)
		{
			case 245:
				/* >= */
				if (flg >= num)
				{
					ret = 1;
				}
				break;
			case 244:
				/* <= */
				if (flg <= num)
				{
					ret = 1;
				}
				break;
			case 243:
				/* > */
				if (flg > num)
				{
					ret = 1;
				}
				break;
			case 242:
				/* < */
				if (flg < num)
				{
					ret = 1;
				}
				break;
			case 241:
				/* == */
				if (flg == num)
				{
					ret = 1;
				}
				break;
			case 240:
				/* != */
				if (flg != num)
				{
					ret = 1;
				}
				break;
		}
		return ret;
	}
	int scr_action_chk(GameLib app, int start_idx, int base_size, int makFlg)
	{
		// Passes chk_mode 0, so the assignment and character opcodes in the walked lines take
		// effect.
		return (scr_action_chk_sub(app, start_idx, base_size, makFlg));
	}


	/* ※mode 1==chk_mode　追加 */
	/* ifコマンド条件チェック*/
	int scr_action_chk_sub(GameLib app, int start_idx, int base_size, int makFlg, int chk_mode = 0)
	{
		int i, j, k, cod, lvl, lv_etc, jyoken, front, wx, adr;
		bool ip;
		int no_jmp = 0;
		int if_end_flg = 0, if_worp_skip = 0;
		// Each line is a base_size-byte header followed by opcodes, and a 0xFF, 0xFE or 0xE6 byte
		// ends it. cod starts at 1, and any failed test clears it. Later side-effect opcodes check
		// cod, so they act only while the line is still passing.
		start_idx &= 0xffff;
		app.set_par_flg = 0;
		app.makFlgCnt = 0;
		app.makWorpCnt = 0;
		app.makMstCnt = app.makObjCnt = 0;
		app.makMedalCnt = 0;
		if (makFlg == 2)
		{
			// makFlg 2 resumes at the offset saved in scr_hensu[253]. When scr_hensu[262] is
			// neither the player nor 200, a passing line that set no if_end_flg is treated as
			// failed.
			start_idx = (int)app.scr_hensu[253] & 0xffff;
			app.scr_hensu[254] = 0;
			if ((app.scr_hensu[262] != app.plyIdx) && (app.scr_hensu[262] != 200))
			{
				if_worp_skip = 1;
			}
		}

		i = start_idx;
		adr = get_byte_code(app, start_idx);
		// A saved offset that points at 0xFE means the block is finished. The offset is cleared
		// and -1 is returned.
		if ((makFlg == 2) && (adr == 254))
		{
			app.scr_hensu[253] = 0;
			return -1;
		}
		cod = 1;

		/* SC_DOWNフラグチェック */
		wx = 0;
		// When the header's second byte is KEY_DIR_SC_DN and scr_flg[2] is set, wx makes the line
		// skip its flag, variable, item and character actions, while its tests still run.
		if ((get_byte_code(app, start_idx + 1) == KEY_DIR_SC_DN) && (app.scr_flg[2] != 0))
			wx = 1;

		start_idx += base_size;
		while (true)
		{
			front = get_byte_code(app, start_idx);
			/* マクロ終端 */
			if ((front == 0xff) || (front == 0xfe) || (front == 0xe6))
			{
				if ((cod == 1) && (if_worp_skip == 1) && (if_end_flg == 0))
				{
					/* ELSEブロックなし WORP飛ばし扱い */
					cod = 0;
				}
				if_end_flg = 0;

				/* 条件合っていたら終了   強制Hitイベントはまずここで一旦戻る */
				if ((makFlg == 1) || ((cod == 0) && (front != 254)))
				{
					/* if文実行用 */
					if (makFlg == 1)
					{
						/* 制御文字以外を特集のリストに入れる */
						if (adr == 230)
						{
							// For a line whose header byte is 0xE6, the high nibble of byte i + 3
							// picks the list: KEY_DIR_SC_DN goes to makWorpIdx, 1 to makMstIdx,
							// anything else to makObjIdx. A failed line stores 0 instead of its
							// offset.
							lvl = get_byte_code(app, i + 3) >> 4;
							if ((no_jmp != 0) || (lvl == KEY_DIR_SC_DN))
							{
								if (lvl == KEY_DIR_SC_DN)
								{
									app.makWorpIdx[app.makWorpCnt] = (cod == 1) ? i : 0;
									app.makWorpCnt++;
								}
								else if (lvl == 1)
								{
									app.makMstIdx[app.makMstCnt] = (cod == 1) ? i : 0;
									app.makMstCnt++;
								}
								else
								{
									app.makObjIdx[app.makObjCnt] = (cod == 1) ? i : 0;
									app.makObjCnt++;
								}
							}
						}
						else if (app.makFlgCnt < 190)
						{
							// All other lines are recorded in makFlgIdx, up to 190 entries.
							app.makFlgIdx[app.makFlgCnt++] = (cod == 1) ? i : 0;
						}
						if (front == 254)
						{
							/* makeの場合は、1つ目のif文で確定しているので、残りを処理する必要はない */
							return (0);
						}
					}
					/* 次の1つを抽出 */
					cod = 1;
					/* SC_DOWNフラグチェック */
					wx = 0;
					if ((get_byte_code(app, start_idx + 1) == KEY_DIR_SC_DN) && (app.scr_flg[2] != 0))
						wx = 1;
					/* 次のスタート位置に移動 */
					adr = i = start_idx;
					// The terminator byte is the first byte of the next line's header. That is why
					// adr takes the terminator value, and an 0xE6 terminator routes the next line
					// into the lists above.
					start_idx += base_size;
					/* 次のライン取得 */
					adr = front;
					no_jmp = 0;
				}
				else
				{
					if (makFlg == 2)
					{
						/* 制御文字を捨てる */
						app.scr_hensu[253] = (short)start_idx;
					}
					// A passing line returns its header offset i. A failing line only reaches this
					// point when its terminator was 0xFE, which closes the block with -1.
					return ((cod != 0) ? i : -1);
				}
				continue;
			}
			switch (front)
			{
				case 231:
					ip = false;

					j = get_byte_code(app, start_idx + 1);
					front = 4;
					// Operands are scaled by 60 and compared with scr_hensu[455] and
					// scr_hensu[456]. For example, bytes 2 and 3 require exactly 120 and 180. With
					// low nibble 1, each value may instead lie within a range: 2 and 3 plus widths
					// 1 and 1 accept 120 to 180 and 180 to 240.
					lvl = get_byte_code(app, start_idx + 2) * 60;
					lv_etc = get_byte_code(app, start_idx + 3) * 60;
					if ((j & 15) == 1)
					{
						front = 6;
						k = get_byte_code(app, start_idx + 4) * 60;
						jyoken = get_byte_code(app, start_idx + 5) * 60;
						if ((app.scr_hensu[455] >= lvl) && (app.scr_hensu[455] <= (lvl + k)) &&
						     (app.scr_hensu[456] >= lv_etc) && (app.scr_hensu[456] <= (lv_etc + jyoken)))
						{
							ip = true;
						}
					}
					else if ((app.scr_hensu[455] == lvl) && (app.scr_hensu[456] == lv_etc))
					{
						ip = true;
					}
					if (!ip)
						cod = 0;
					break;
				case 0xec:
					if (cod != 0)
					{
						app.makParCnt = 0;
						app.set_par_flg = 1;
					}
					front = 1;
					// Every following byte below 230 is a parameter, and the opcode's length is
					// that count plus one.
					while (true)
					{
						k = get_byte_code(app, start_idx + front);
						if (k < 230)
						{
							if ((chk_mode == 0) && (cod != 0))
							{
								app.makParDat[app.makParCnt++] = (sbyte)(k);
							}
						}
						else
						{
							break;
						}
						front++;
					}
					break;
				case 0xeb:
					if ((chk_mode == 0) && (cod != 0) && (wx == 0))
					{
						lvl = get_byte_code(app, start_idx + 1);
						front = get_byte_code(app, start_idx + 2);

						// For flags 6 to 9, the value sets or clears the single bit numbered by
						// scr_flg[10] instead of replacing the flag. For example, with scr_flg[10]
						// = 3, a nonzero value ORs in 8.
						if (lvl >= 6 && lvl <= 9)
						{
							if (front != 0)
								front = app.scr_flg[lvl] | (1 << app.scr_flg[10]);
							else
								front = app.scr_flg[lvl] & ~(1 << app.scr_flg[10]);
						}

						app.scr_flg[lvl] = (sbyte)(front);
						app.chrMakChk = true;
					};
					front = 3;
					break;
				case 0xea:
					if ((chk_mode == 0) && (cod != 0) && (wx == 0))
					{
						lvl = get_byte_code(app, start_idx + 1);
						front = get_byte_code(app, start_idx + 2);
						app.scr_hensu[lvl] = (short)(front);
						app.chrMakChk = true;
					};
					front = 3;
					break;
				case 0xe9:
					if ((chk_mode == 0) && (cod != 0) && (wx == 0))
					{
						lvl = get_byte_code(app, start_idx + 1);
						front = get_byte_code(app, start_idx + 2);
						item_chk(app, lvl, front);
					};
					front = 3;
					break;
				/* フラグ一致してるかの...*/
				case 245: /*cod =245: >=*/
				case 244: /*cod =244: <=*/
				case 243: /*cod =243: >*/
				case 242: /*cod =242: <*/
				case 241: /*cod =241: ==*/
				case 240: /*cod =240: !=*/
					j = front;
					lv_etc = get_byte_code(app, start_idx + 1);
					lvl = get_byte_code(app, start_idx + 2);
					if (chk_flg(app, lv_etc, lvl, j) == 0)
					{
						cod = 0;
					}
					front = 3;
					break;
				case 251:
				case 250:
				case 249:
				case 248:
				case 247:
				case 246:
						j = front;
						lvl = get_byte_code(app, start_idx + 1);
						lv_etc = get_byte_code(app, start_idx + 2);
						ip = true;
						if ((lvl == 468) && (j == 247)) 
						{
							if (app.scr_flg[(230 + lv_etc)] == 0)
							{
								app.scr_hensu[468] = chk_event(app, 4, app.scr_hensu[460]);
							}
							else
							{
								app.scr_hensu[468] = (9999);
							}
						}
						if (ip)
						{
							if (chk_hensu(app, lvl, lv_etc, j) == 0)
							{
								cod = 0;
							}
						}
						front = 3;
					break;
				/* アイテムの所持チェック */
				case 239:

					// The opcode takes a group, an index into item_base_tbl and an expected
					// result. An optional fourth byte below 0xE6 gives the count, which defaults
					// to 1, and lengthens the opcode to five bytes.
					k = 1;
					lvl = get_byte_code(app, start_idx + 1);

					lv_etc = get_byte_code(app, start_idx + 2);
					jyoken = get_byte_code(app, start_idx + 3);
					front = 4;
					j = get_byte_code(app, start_idx + 4);

					if (j < 0xe6)
					{
						k = j;
						front++;
					}
					if (chk_data(app, (item_base_tbl[lvl] + lv_etc), jyoken, k) == 0)
					{
						cod = 0;
					}
					break;
				case 238:
					if_end_flg = 1;
					goto case 237;
				case 237:
					// Opcode 237 compares the list with scr_hensu[261] and 238 with
					// scr_hensu[262]. The test passes if any entry matches, and chkChrHit ends at
					// the last matching position. For example, list 5, 7 with a value of 7 gives
					// 1.
					lvl = front - 237;
					front = 1;
					ip = false;
					app.chkChrHit = -1; //現在オブジェクト再判定防止

					while (true)
					{
						k = get_byte_code(app, start_idx + front);
						if (k < 230)
						{
							if (app.scr_hensu[261 + lvl] == (short)(k))
							{
								ip = true;
								app.chkChrHit = (front - 1);
							}
						}
						else
						{
							if (cod != 0)
							{
								cod = (ip == true) ? 1 : 0;
							}
							break;
						}
						front += 1;
					}
					break;
				case 232:
					// The action byte k applies to each listed character. 0 clears bit 16, resets
					// the character and requests a map redraw. 1 sets bits 194 (128 | 64 | 2). 2
					// clears those same bits.
					k = get_byte_code(app, start_idx + 1);
					front = 2;
					while (true)
					{
						lvl = get_byte_code(app, start_idx + front);
						if (lvl < 230)
						{
							if ((chk_mode == 0) && (cod != 0) && (wx == 0))
							{
								if (k == 0)
								{
									app.gchr_flg[(lvl)] &= ~16;
									gchr_Reset(app, lvl);
									j = chr_idx_search(app, lvl, app.gchr_x[lvl], app.gchr_y[lvl], 1);
									app.map_rewrite_flg = 1;
									if_end_flg = 1;
								}
								else if (k == 1)
								{
									app.gchr_flg[lvl] |= (128 + (2 + 64));
								}
								else if (k == 2)
								{
									app.gchr_flg[lvl] &= ~(128 + (2 + 64));
								}
							}
							front++;
						}
						else
						{
							break;
						}
					}
					break;
				case 253:
				case 252:
					// Opcode 253 expects each listed flag to be 1 and opcode 252 expects 0. For
					// flags 6 to 9, opcode 253 compares the flag with itself OR the bit
					// scr_flg[10], so it passes only when that bit is already set.
					lv_etc = 1;
					if (front == 252)
					{
						lv_etc = 0;
					}
					lvl = -1;
					j = 0;
					while (true)
					{
						if (lvl != -1)
						{
							if (lv_etc != 0)
							{
								if ((lvl >= 6) && (lvl <= 9))
								{
									lv_etc = (app.scr_flg[lvl] | (1 << app.scr_flg[10]));
								}
								else
									lv_etc = 1;
							}

							// Flags 54, 65 and 58 are not read from scr_flg. They come from
							// world_flg_ride_map_get with arguments 1, 3 and 2.
							if (lvl == 54)
							{
								if (world_flg_ride_map_get(app, 1) != lv_etc)
								{
									cod = 0;
								}
							}
							else if (lvl == 65)
							{
								if (world_flg_ride_map_get(app, 3) != lv_etc)
								{
									cod = 0;
								}
							}
							else if (lvl == 58)
							{
								if (world_flg_ride_map_get(app, 2) != lv_etc)
								{
									cod = 0;
								}
							}
							else
							{
								if (app.scr_flg[lvl] != lv_etc)
								{
									cod = 0;
								}
							}
						}
						front = get_byte_code(app, start_idx + j + 1);
						if (front < 230)
						{
							lvl = get_byte_code(app, start_idx + j + 1);
							j++;
						}
						if ((front >= 230))
						{
							break;
						}
					}
					// The length covers the opcode byte and the j flag numbers.
					front = j + 1;
					break;
				default:
					// An unrecognised byte gives length 0, which ends the walk and returns 0.
					front = 0;
					break;

			}	/* end sw */
			start_idx = start_idx + front;
			if (front == 0)
			{
				break;
			}
		}
		return (0);
	}

	/* 指定コード取得...*/
	int chk_scr_dat(GameLib app, int start_idx, int chk_dat)
	{
		int work;
		int check_data = chk_dat & 255;
		for (; ; )
		{
			// The scan uses mode 0, so a label reference whose target byte equals the code also
			// counts as a match. Reaching a 0xFF 0xFC marker first returns -1.
			work = get_scr_code(app, start_idx, 0);
			if (work == 255)
			{
				if ((app.scr_data[start_idx + 1] & 0xff) == 252)
				{
					return (-1);
				}
			}
			if (work == check_data)
			{
				return (start_idx);
			}
			start_idx++;
		}
	}


	/* 指定数値データ取得...*/
	int chk_scr_msg(GameLib app, int start, int chknum)
	{
		int idx, m;
		int jmp = -1;
		int code;
		System.Text.StringBuilder num_work = new System.Text.StringBuilder("");
		string wk_str = "";
		app.scr_now_chk_msg = -1;
		if (start < 0)
		{
			// A negative start is taken as its low 16 bits, matching the masking in
			// scr_action_chk_sub.
			start &= 0xffff;
		}
		do
		{
			start = chk_scr_dat(app, start, 92);
			if (start >= 0)
			{
				idx = 1;
				m = 0;
				while (true)
				{
					code = get_scr_code(app, start + idx, 0);
					// A message entry is the byte 92 followed by decimal digits and a 0 byte. For
					// example, entry "\12" with its 0 at offset 100 gives code 12 and a return
					// value of 104.
					if ((code >= 48) && (code <= 57))
					{
						num_work.Append((char)(code));
						idx++;
						continue;
					}
					m = 1;
					if (m == 1) break;
				}
				if (code == 0)
				{
					try
					{
						code = int.Parse(num_work.ToString());
					}
					catch (System.Exception)
					{
						// An empty or unparsable digit run counts as 0.
						code = 0;
					}
					num_work.Length =0;
					// Besides an exact match, the number 9999 accepts any chknum.
					if ((code == chknum) || (code == 9999))
					{
						jmp = start + idx + 1;
						app.scr_now_chk_msg = code;
					}
				}
				// Moving one byte on makes chk_scr_dat look for the next entry. The loop ends when
				// a match is found or chk_scr_dat hits a label.
				start += 1;
			}
		} while ((jmp == -1) && (start >= 0));
		return (jmp);
	}

	/* コマンドデータ本体と引数を切り分ける...*/
	int cmd_dat_get(GameLib app, sbyte[] str, int idx, int mode = 0)
	{
		string lsAra = "";
		int sta, step, ret;
		sbyte cod;
		byte[] buf = new byte[30];
		app.str_num_idx = sta = idx;
		app.str_end_cod = '\0';
		step = 0;
		ret = 1;

		for (; step < 4; idx++)
		{
			cod = str[idx];

			switch (step)
			{
				case 0:
					// Step 0 waits for '(' or ','. sta ends up just past that byte, where the name
					// starts.
					if (cod == 40 || cod == 44)
					{	//開き括弧
						sta = idx;
						step = 1;
					}
					sta++;
					break;
				/* cut cmd */
				case 1:
					if (cod == 61)
					{	//ヘンス代入
						// The text before '=' becomes get_cmd. For example, "(hp=12," gives "hp",
						// and the value is then parsed from "12,".
						app.get_cmd = sjis_to_unicode(str, sta, idx - sta);
						sta = idx + 1;
						step = 2;
					}
					else if (mode == 1)
					{
						if (cod == 44 || cod == 41)
						{
							app.get_cmd = "";
							// In mode 1 an argument without '=' gets an empty name. The current
							// ',' or ')' is then handled as the value's end, so the value is the
							// text right after the opening byte.
							goto case 2;
						}
					}
					break;
				/* take a numerical    */
				case 2:
					if (cod == 44 || cod == 41)
					{	//xxx,yyyの終端チェック
						lsAra = sjis_to_unicode(str, sta, idx - sta + 1);
						app.get_dat = str_num_get(app, lsAra, 0, ",)");
						// A value ending in KEY_DIR_30 finishes the parse with 0. Any other ending
						// moves to step 3, which returns 1 at a byte 92 and 0 at KEY_DIR_26.
						// str_num_idx is left at the end byte either way.
						if (cod == KEY_DIR_30)
						{	//省略
							app.str_num_idx = idx;
							ret = 0;
							step = 4;
						}
						else
						{
							step = 3;
						}
					}
					break;
				/* ')'　conform （省略可能）    */
				case 3:
					if (cod == 92)
					{
						//命令コード終端
						app.str_num_idx = idx;
						step = 4;
					}
					else if (cod == KEY_DIR_26)
					{
						//省略
						app.str_num_idx = idx;
						step = 4;
						ret = 0;
					}
					break;
			}
		}
		return (ret);
	}
}
