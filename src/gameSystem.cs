using System;
using UnityEngine;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	int coroutine_pha;
	static int daily_bonus_flg;
	int dialog_draw_out;
	static long dialog_trg;
	// The consent screen's texts, each reading as its own name (the texts are not in the sources).
	// The screen shows the question from line 13 on; the choices are 0 refuse, 1 accept.
	static string[] e_eula_qes_msg_str = { "e_eula_qes_msg_str0", "e_eula_qes_msg_str1", "e_eula_qes_msg_str2", "e_eula_qes_msg_str3", "e_eula_qes_msg_str4", "e_eula_qes_msg_str5", "e_eula_qes_msg_str6", "e_eula_qes_msg_str7", "e_eula_qes_msg_str8", "e_eula_qes_msg_str9", "e_eula_qes_msg_str10", "e_eula_qes_msg_str11", "e_eula_qes_msg_str12", "e_eula_qes_msg_str13" };
	static string[] e_eula_qes_str = { "e_eula_qes_str0", "e_eula_qes_str1" };
	static string[] eula_qes_msg_str = { "eula_qes_msg_str0", "eula_qes_msg_str1", "eula_qes_msg_str2", "eula_qes_msg_str3", "eula_qes_msg_str4", "eula_qes_msg_str5", "eula_qes_msg_str6", "eula_qes_msg_str7", "eula_qes_msg_str8", "eula_qes_msg_str9", "eula_qes_msg_str10", "eula_qes_msg_str11", "eula_qes_msg_str12", "eula_qes_msg_str13" };
	static string[] eula_qes_str = { "eula_qes_str0", "eula_qes_str1" };
	static long game_q_save_data;
	// Loading steps, one row for each get_res_mode, in the order paint_sub's goto chain runs them
	// and ended by 4: 1 start-up (gauge, fonts and art), 2 map load (waits on the coroutine).
	static int[][] get_res_mode_tbl = { new int[] { 1, 2, 3, 7, 9, 4 }, new int[] { 11, 8, 4 } };
	static int[] logo_cnt_tim;
	static int[] logo_pha_chg;
	static float movie_loop_cnt;
	// The difficulty descriptions, two lines a level; the texts are not in the sources, so each reads as its own name.
	static string[] nannido_setumei = { "nannido_setumei0", "nannido_setumei1", "nannido_setumei2", "nannido_setumei3", "nannido_setumei4", "nannido_setumei5", "nannido_setumei6", "nannido_setumei7" };
	bool nowTapMoveCancelArea;
	int[][][] nuru_chk_tbl_base;
	int[][][] nuru_chk_tbl_world;
	static int otoiawase_wait;
	static string[][] prologue2_str = { new string[] { "0", "prologue2_str0" }, new string[] { "1", "prologue2_str1" }, new string[] { "0", "prologue2_str2" } };	// the ending's lines: col_tbl colour, text (the texts are not in the sources)
	static short[] title_new_ptn;
	static string ver_str2;
	/// <summary>
	/// Runs one frame of the whole game: shared pre-work (message timers, first-frame init,
	/// blackout frames, key polling, dialog), then an optional resource-loading gauge, then one
	/// step of the phase machine selected by app.gamPha, then shared post-work (soft keys,
	/// dialogs). Most phases finish their work in a single pass and several fall through with goto
	/// to run the next phase in the same frame.
	/// </summary>
	private void paint_sub(gameSystem.GameLib app)
	{
		// While msg_show_flg counts down the message stays up; once it reaches zero the bust-up
		// portraits are reset if requested and the skip wait is re-armed to 5 frames.
		if (this.msg_show_flg > 0)
		{
			this.msg_show_flg--;
		}
		else
		{
			if (this.msg_bust_clr_flg != 0)
			{
				this.initBustupPosition(app);
				this.bup_set(app, 0, 3);
			}
			this.msg_skip_wait = 5;
		}
		// The very first frame only draws the start screen and returns, so nothing below runs
		// before init_start_draw has been shown once.
		if (app.init_flg == 0)
		{
			app.init_flg = 1;
			this.init_start_draw(1);
			return;
		}
		// Each frame with back_draw_cnt above zero is spent painting the 960x640 screen black and
		// nothing else, which also skips input handling for those frames.
		if (this.back_draw_cnt > 0)
		{
			__setColor(app, 0);
			this._fillRect(0, 0, 960, 640);
			this.back_draw_cnt--;
			return;
		}
		this.setFont(0, KEY_DIR_6);
		this.key_proc(app);
		if (app.keep_data_chk_start != 0)
		{
			this.chr_soubi_keep(app);
		}
		// Cleared every frame so zoom-normal drawing has to be re-requested by whichever phase
		// needs it.
		zoom_normal_flg = 0;
		// With dialog_draw_out zero the dialog is drawn before the phase, and a dialog that
		// consumes the frame returns early. With it set, the dialog is drawn at the end instead,
		// so every joypad field is zeroed here to keep the phase below from reacting to keys meant
		// for the dialog.
		if (this.dialog_draw_out == 0)
		{
			gameSystem.dialog_trg = app.joyTrg;
			if (this.drawDialog(app) != 0)
			{
				return;
			}
		}
		else if (app.dialogFlg != 0)
		{
			gameSystem.dialog_trg = app.joyTrg;
			app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyPad = 0L;
		}
		// Resource-loading mode: get_res_mode picks a row of get_res_mode_tbl and get_res_mode_idx
		// walks through it one step per frame. The gauge goes 0, 90, 180, 270, 360 across the
		// steps, and a table entry of 4 marks the end of the row.
		if (app.get_res_mode != 0)
		{
			this.shared_data.sys_window_flg = KEY_DIR_18;
			// The goto chain lets consecutive steps run in one frame. The idx++ inside each case
			// keeps the index in step with the case that actually ran, so the shared increment
			// below advances past the last one.
			switch (gameSystem.get_res_mode_tbl[app.get_res_mode - 1][app.get_res_mode_idx])
			{
			case 1:
				app.curTim = app.sysTim;
				app.draw_gage_len = 0;
				app.get_res_mode_idx++;
				goto case 2;
			case 2:
				app.draw_gage_len = 90;
				app.get_res_mode_idx++;
				goto case 3;
			case 3:
				char_font_set(app, 1);
				char_font_set(app, SYS_KEY_BUTTON_ON);
				char_font_set(app, 2);
				app.datIni = 1;
				app.draw_gage_len = 180;
				app.get_res_mode_idx++;
				goto case 7;
			case 7:
				app.draw_gage_len = 270;
				app.get_res_mode_idx++;
				goto case 9;
			case 9:
				app.draw_gage_len = 360;
				break;
			case 11:
				app.curTim = app.sysTim;
				app.draw_gage_len = 0;
				app.get_res_mode_idx++;
				goto case 8;
			// Stepping the index back here while coroutine_pha is 1 cancels the shared increment
			// below, which keeps the loader on this step until the coroutine moves on.
			case 8:
				if (this.coroutine_pha == 1)
				{
					app.get_res_mode_idx--;
				}
				break;
			}
			// The index never moves past the terminating 4 entry, so the finish test below always
			// sees it.
			if (gameSystem.get_res_mode_tbl[app.get_res_mode - 1][app.get_res_mode_idx] != 4)
			{
				app.get_res_mode_idx++;
			}
			// Mode 1 is startup loading and keeps the start image on screen. Other modes clear to
			// white when scr_flg[101] is 2 and to black otherwise, and show the loading animation
			// only when scr_flg[101] is 0.
			if (app.get_res_mode == 1)
			{
				this.init_start_draw(1);
			}
			else
			{
				if (app.scr_flg[101] == 2)
				{
					__setColor(app, 16777215);
				}
				else
				{
					__setColor(app, 0);
				}
				this._fillRect(0, 0, 960, 640);
				if (app.scr_flg[101] == 0)
				{
					this.draw_now_loading(app, app.curTim, icade_col_par_get_sub(1, app.curTim));
				}
			}
			// Finishing waits until sysTim and curTim agree modulo 8, so the loading animation
			// stops on a matching frame. sysTim is then resynced from curTim and bit 32 of
			// sys_window_flg is cleared.
			if (gameSystem.get_res_mode_tbl[app.get_res_mode - 1][app.get_res_mode_idx] == 4 && app.sysTim % 8 == app.curTim % 8)
			{
				app.get_res_mode = 0;
				app.get_res_mode_idx = 0;
				this.shared_data.sys_window_flg &= -33;
				app.sysTim = app.curTim;
			}
			app.curTim++;
			return;
		}
		// curTim and curTim2 cycle 0..2 at different rates; for example sysTim 17 gives curTim
		// 17/2%3 = 2 and curTim2 17/8%3 = 2.
		app.sysTim++;
		app.curTim = app.sysTim / 2 % 3;
		app.curTim2 = app.sysTim / 8 % 3;
		app.key_pad_chg_draw = 0;
		// Touch positions are cleared for every frame of a pad-change wait. Inside the tap-move
		// cancel area they are cleared until the finger lifts, which shows up as touch_pos_x[0] ==
		// -1.
		if (app.pad_chg_wait != 0)
		{
			touch_pos_clr();
			ply_next_pos_init(app);
			app.pad_chg_wait--;
		}
		else if (nowTapMoveCancelArea)
		{
			if (touch_pos_x[0] == -1)
			{
				nowTapMoveCancelArea = false;
			}
			touch_pos_clr();
			ply_next_pos_init(app);
		}
		// One pending share request is issued at most per request flag, taking the first item
		// whose sys_save flag is still zero and whose scr_flg trigger is set. The trigger
		// scr_flg[227] is consumed either way. While a request is active, twitter_ctrl drives it
		// instead.
		if (twitter_req_stat == 0 && !Scr_lock_chk(app) && app.scr_msg_wait == 0 && app.scr_flg[227] == 1)
		{
			if (app.sys_save[77] == 0 && app.scr_flg[223] == 1)
			{
				this.twitter_req(app, 4);
			}
			else if (app.sys_save[78] == 0 && app.scr_flg[224] == 1)
			{
				this.twitter_req(app, 5);
			}
			else if (app.sys_save[79] == 0 && app.scr_flg[225] == 1)
			{
				this.twitter_req(app, 6);
			}
			else if (app.sys_save[80] == 0 && app.scr_flg[226] == 1)
			{
				this.twitter_req(app, 7);
			}
			app.scr_flg[227] = 0;
		}
		else if (twitter_req_stat != 0)
		{
			this.twitter_ctrl(app);
		}
		switch (app.gamPha)
		{
		// Phase 0, startup: soft keys are blanked, then gamMod steps through record-store init
		// (mode 20), save load (mode 3), a first-run mark (mode 1) and loading setup (mode 2),
		// with goto carrying the flow through as far as it can in one frame.
		case 0:
			_setSoftLabel(app, 0, string.Empty);
			app.sftKeyChg = -1;
			app.sftKeyNum = 0;
			_setSoftLabel(app, 1, string.Empty);
			app.sftKeyChg2 = -1;
			app.sftKeyNum2 = 0;
			__setColor(app, 0);
			this._fillRect(0, 0, 960, 640);
			this.init_start_draw(1);
			__setColor(app, 16777215);
			switch (app.gamMod)
			{
			case 0:
				this.shared_data.sys_window_flg = 2;
				app.gamMod = KEY_DIR_6;
				goto case 20;
			case 20:
				_initRecordStore(app);
				// If opening the record store fails, the frame ends with gamMod still 20, so the
				// open is attempted again on the next frame.
				if (this.shared_data.err_code != 0)
				{
					return;
				}
				app.gamMod = 3;
				goto case 3;
			case 3:
				this.data_idx_load(app, app.any_buff, 0, app.sys_save.Length);
				app.gage_disp_flg = 1;
				// A forced init or a zero first byte of the index data counts as no valid save:
				// all script flags, variables and the temp slots (5 x 136) are zeroed, the
				// game's generator (state 1) is seeded from the clock as below and the purchase
				// data is rebuilt.
				if (app.gamIniFlg || app.any_buff[0] == 0)
				{
					app.gamIniFlg = false;
					set_seed(app, 1, DateTime.Now.Millisecond + 1);
					for (int i = 0; i < 7000; i++)
					{
						app.scr_flg[i] = 0;
					}
					for (int i = 0; i < 6000; i++)
					{
						app.scr_hensu[i] = 0;
					}
					for (int i = 0; i < 5; i++)
					{
						for (int j = 0; j < 136; j++)
						{
							app.tmp_hensu[i * 136 + j] = 0;
						}
					}
					kakin_dat_init(app);
					InitTicket(app);
					kakin_dat_read(app);
					// kakin_hensu[2] is set to 1 and stored only while it is still zero, so this
					// write happens once.
					if (app.kakin_hensu[2] == 0)
					{
						app.kakin_hensu[2] = 1;
						kakin_dat_set(app, 0, 1);
					}
					snd_vol_chg(app);
					app.gamMod = 1;
				}
				else
				{
					this.data_idx_load(app, app.sys_save, 0, app.sys_save.Length);
					snd_vol_chg(app);
					// Stored key positions are little-endian 16-bit values: bytes 200/201 give the
					// first value and 202/203 the second, e.g. 0x34,0x12 gives 0x1234.
					this.key_pos_chg(((app.sys_save[201] & 255) << 8) | (app.sys_save[200] & 255), ((app.sys_save[203] & 255) << 8) | (app.sys_save[202] & 255));
					long seedX = bdat_get(app, app.sys_save, 110, 4) & 4294967295L;
					long seedY = bdat_get(app, app.sys_save, 114, 4) & 4294967295L;
					long seedZ = bdat_get(app, app.sys_save, 118, 4) & 4294967295L;
					long seedW = bdat_get(app, app.sys_save, 122, 4) & 4294967295L;
					// An all-zero stored RNG state is replaced by a new seed taken from the
					// current millisecond, +1 so the seed is never 0, and saved at once so later
					// runs reuse it.
					if (seedX == 0L && seedY == 0L && seedZ == 0L && seedW == 0L)
					{
						set_seed(app, 1, DateTime.Now.Millisecond + 1);
						bdat_set(app, app.sys_save, 110, (int)(app.srnd_x[1] & 4294967295L), 4);
						bdat_set(app, app.sys_save, 114, (int)(app.srnd_y[1] & 4294967295L), 4);
						bdat_set(app, app.sys_save, 118, (int)(app.srnd_z[1] & 4294967295L), 4);
						bdat_set(app, app.sys_save, 122, (int)(app.srnd_w[1] & 4294967295L), 4);
						this.data_idx_save(app, app.sys_save, 0, 0, 356);
					}
					else
					{
						set_seed(app, 1, seedX, seedY, seedZ, seedW);
					}
					if (app.sys_save[0] == 0)
					{
						app.gamMod = 1;
					}
					else
					{
						app.gamMod = 2;
						goto case 2;
					}
				}
				goto case 1;
			case 1:
				// sys_save[0] is written as 1 and saved only if it differs, which avoids a save on
				// every start; that first start also gives every setting its default.
				if (app.sys_save[0] != 1)
				{
					app.sys_save[0] = 1;
					app.selOpt = 99;
					opt_default_set(app);
					this.data_idx_save(app, app.sys_save, 0, 0, 356);
				}
				app.gamMod = 2;
				goto case 2;
			case 2:
				// The field's generator (srnd, state 0) starts from the game's, seeded above.
				set_seed(app, 0, srnd_i(app, 1, int.MaxValue));
				app.get_res_mode = 1;
				app.get_res_mode_idx = 0;
				app.draw_gage_len = 0;
				// Moves on to the logo phase 9 with loading mode 1 active, so the loading gauge is
				// shown before phase 9 itself runs.
				app.gamPha = 9;
				app.gage_disp_flg = 0;
				app.fade_cnt = -1;
				app.fade_read_flg = false;
				this.shared_data.key_spr_not_draw = 1;
				analytics_setting(app);
				if (this.icade_btn_data_init_chk())
				{
					this.icade_btn_data_init();
				}
				this.icade_joy_data_work_set();
				if (app.sys_save[101] != 0)
				{
					gameSystem.icade_active = true;
				}
				else
				{
					gameSystem.icade_active = false;
				}
				icade_key_csr_init();
				break;
			}
			break;
		case 116:
			GatyaTicketPhase(app);
			break;
		case 112:
			_setSoftLabel(app, 0, string.Empty);
			app.sftKeyChg = -1;
			app.sftKeyNum = 0;
			app.gamPha = 113;
			app.genFlg = 1;
			app.genCnt = 5;
			app.selAsk = 0;
			sel_ctrl_init(app, 0, app.selAsk, 3);
			goto case 113;
		// Licence consent screen. genFlg steps: 1 fades in, 2 waits for the first input, 0 is
		// interactive, 3 and up shows the chosen highlight briefly, and the final else branch
		// fades out for 5 frames.
		case 113:
		{
			int decided = 0;
			int keyTag = 0;
			title_menu_back(app);
			this.window_draw(app, KEY_DIR_30, KEY_DIR_1, 872, 610, KEY_DIR_18, 0, 100, 100);
			// The question text is drawn starting from index lineStart, so lines before it are not
			// shown.
			int lineCount = !gameSystem.japan ? gameSystem.e_eula_qes_msg_str.Length : gameSystem.eula_qes_msg_str.Length;
			int lineStart = KEY_DIR_SC_DN;
			int lineY = KEY_DIR_16;
			int lineStep = KEY_DIR_18;
			__setColor(app, 16777215);
			for (int line = lineStart; line < lineCount; line++)
			{
				if (gameSystem.japan)
				{
					this.drawStringCenter(gameSystem.eula_qes_msg_str[line], 480, lineY + (line - lineStart) * lineStep);
				}
				else
				{
					this.drawStringCenter(gameSystem.e_eula_qes_msg_str[line], 480, lineY + (line - lineStart) * lineStep);
				}
			}
			if (gameSystem.japan)
			{
				lineCount = gameSystem.eula_qes_str.Length;
			}
			else
			{
				lineCount = gameSystem.e_eula_qes_str.Length;
			}
			int winFlg;
			int strFlg;
			int winW;
			int winH;
			int winX;
			int winY;
			for (int choice = 0; choice < lineCount; choice++)
			{
				winFlg = 2048;
				strFlg = 9;
				__setColor(app, 16777215);
				setShadowColor(app, 0);
				if (choice == app.selAsk)
				{
					// The highlight on the choice appears only with cursor mode on
					// (sys_save[KEY_DIR_17]) or during the post-decision flash.
					if ((app.genFlg == 0 && app.sys_save[KEY_DIR_17] != 0) || app.genFlg >= 3)
					{
						winFlg |= 1048576;
						if (app.genFlg >= 3)
						{
							winFlg |= 8388608;
						}
						__setColor(app, 16776960);
					}
				}
				// Tap tags exist only once the fade has finished (genCnt 0), so taps during the
				// fade hit nothing.
				if (app.genCnt == 0)
				{
					keyTag = 14 + choice;
				}
				winW = 684;
				winH = 60;
				winX = (960 - winW) / 2;
				winY = 460 + choice * (winH + KEY_DIR_6);
				this.draw_win_cur_area(app, winX, winY, winW, winH, winFlg, keyTag);
				if (gameSystem.japan)
				{
					this.drawString_sub_key(app, gameSystem.eula_qes_str[choice], winX + winW / 2, winY + winH / 2 - this.font_size / 2, strFlg, keyTag);
				}
				else
				{
					this.drawString_sub_key(app, gameSystem.e_eula_qes_str[choice], winX + winW / 2, winY + winH / 2 - this.font_size / 2, strFlg, keyTag);
				}
			}
			keyTag = 0;
			if (app.genCnt == 0)
			{
				keyTag = KEY_DIR_2;
			}
			int ppMargin = 4;
			winW = 530;
			winH = 80;
			winX = (960 - winW) / 2;
			winY = 290;
			winFlg = 2048;
			__setColor(app, 16777215);
			setShadowColor(app, 0);
			if (app.selAsk == 2 && app.sys_save[KEY_DIR_17] != 0)
			{
				winFlg |= 1048576;
				__setColor(app, 16776960);
			}
			strFlg = 9;
			this.draw_win_cur_area(app, winX, winY, winW, winH, winFlg, keyTag);
			string str = GSYS.eulaVer();
			if (gameSystem.japan)
			{
				this.drawString_sub_key(app, eula_pp_str[0], winX + winW / 2, winY + winH / 2 - (this.font_size + ppMargin), strFlg, keyTag);
				this.drawString_sub_key(app, string.Format(eula_pp_str[1], str), winX + winW / 2, winY + winH / 2 + ppMargin, strFlg, keyTag);
			}
			else
			{
				this.drawString_sub_key(app, e_eula_pp_str[0], winX + winW / 2, winY + winH / 2 - (this.font_size + ppMargin), strFlg, keyTag);
				this.drawString_sub_key(app, string.Format(e_eula_pp_str[1], str), winX + winW / 2, winY + winH / 2 + ppMargin, strFlg, keyTag);
			}
			if (app.genCnt == 0)
			{
				// A tap decides only when the same choice is tapped twice; a tap on a different
				// choice moves the cursor. The exception is the first input (genFlg 2), which
				// decides immediately. The tap is ignored while any key in mask 1225 is held.
				if ((app.joyCnt & 1225L) == 0L && (app.joyOldOffTrg & 49152L) != 0L)
				{
					int prevAsk = app.selAsk;
					app.selAsk = this.get_sc_key_idx(app.joyOldOffTrg & 49152L);
					if (prevAsk == app.selAsk)
					{
						decided = 1;
					}
					else
					{
						sel_ctrl_init(app, 0, app.selAsk, 3);
						if (app.genFlg == 2)
						{
							decided = 1;
						}
						else
						{
							snd_req_sub(app, KEY_DIR_9, 1);
						}
					}
				}
				if ((app.joyTrg & _KEY_DIR_SELECT) != 0L)
				{
					if (app.genFlg == 0)
					{
						decided = 1;
					}
				}
				else if ((app.joyOldOffTrg & _KEY_DIR_2) != 0L)
				{
					GSYS.eulaView();
				}
				if (decided != 0)
				{
					snd_req_sub(app, KEY_DIR_10, 1);
					// Choice 2 only opens the licence text and the screen stays up. Choice 0
					// stores refusal and 1 stores acceptance; both are saved and start the
					// fade-out.
					if (app.selAsk == 2)
					{
						GSYS.eulaView();
					}
					else
					{
						if (app.selAsk == 0)
						{
							app.sys_save[199] = 0;
						}
						else
						{
							GSYS.eulaCheckOK();
							app.sys_save[199] = 1;
						}
						app.sys_save[KEY_DIR_SHARP] = app.sys_save[199];
						analytics_setting(app);
						this.data_idx_save(app, app.sys_save, 0, 0, 356);
						app.genCnt = 5;
						app.genFlg = 3;
					}
				}
				else if (app.genFlg == 2)
				{
					if (app.sys_save[KEY_DIR_17] != 0)
					{
						app.selAsk = 0;
						app.genFlg = 0;
					}
					if (app.genFlg == 0)
					{
						snd_req_sub(app, KEY_DIR_9, 1);
						sel_ctrl_init(app, 0, app.selAsk, 3);
					}
				}
				else if (app.genFlg == 0)
				{
					app.selAsk = this.sel_ctrl(app);
				}
			}
			else if (app.genFlg == 1)
			{
				// Fade-in alpha is 255*genCnt/5 shifted into the alpha byte: genCnt 5 gives 255
				// and genCnt 1 gives 51.
				this.fillRectRGB(0, 0, 960, 640, 0 | (255 * app.genCnt / 5 & 255) << KEY_DIR_10, 0, 1);
				app.genCnt--;
				if (app.genCnt == 0)
				{
					app.genFlg = 2;
					if (app.sys_save[KEY_DIR_17] != 0)
					{
						app.genFlg = 0;
						sel_ctrl_init(app, 0, app.selAsk, 3);
					}
				}
			}
			else if (app.genFlg >= 3)
			{
				app.genFlg++;
				if (app.genFlg >= KEY_DIR_2)
				{
					app.genFlg = 0;
				}
			}
			else
			{
				this.fillRectRGB(0, 0, 960, 640, 0 | (255 * (5 - app.genCnt) / 5 & 255) << KEY_DIR_10, 0, 1);
				app.genCnt--;
				if (app.genCnt == 0)
				{
					// After the fade-out, acceptance goes to the ticket phase 116 and sends an
					// analytics event carrying the version string; refusal returns to the title
					// setup phase 6.
					if (app.sys_save[199] != 0)
					{
						this.CheckGatyaTicket(app);
						app.gamPha = 116;
						app.rainbow_loop = 0;
						string str2 = string.Empty;
						if (this.shared_data.crack_flg != 0)
						{
							str2 += "a";
						}
						analytics_send_idx(app, 60, gameSystem.ver_str + str2, 1L);
					}
					else
					{
						app.gamPha = 6;
					}
				}
			}
			break;
		}
		case 9:
		{
			int drawLogo = 1;
			// The first frame of the logo starts the timer and, when sys_save[143] is zero and the
			// network is reachable, a version-file download.
			if (!app.fade_read_flg)
			{
				app.logoTime = Time.realtimeSinceStartup;
				char_font_set(app, 128);
				app.fade_read_flg = true;
				this.file_down_init(app);
				if (app.sys_save[143] == 0)
				{
					if (network_act_chk(0))
					{
						this.file_down_set(app, "ver.txt");
						gameSystem.version_data_clear();
					}
				}
				else
				{
					gameSystem.version_data_clear();
				}
			}
			else
			{
				int downState = this.file_down_get_state(app);
				// While the download reports state 1 the frame ends here, so the logo timer cannot
				// advance the phase until the download leaves that state.
				if (downState == 1)
				{
					this.init_start_draw(0);
					break;
				}
				if (downState != 0)
				{
					// State 2 is the only one whose text is checked; every finished state resets
					// the downloader.
					if (downState == 2)
					{
						if (app.download_text != null)
						{
							ver_text_chk(app.download_text);
						}
					}
					this.file_down_init(app);
				}
			}
			// The logo stays at least 2 seconds of real time, then fades over 5 more frames before
			// phase 2.
			if (Time.realtimeSinceStartup - app.logoTime >= 2f)
			{
				app.fade_cnt++;
			}
			if (app.fade_cnt >= 5 && Time.realtimeSinceStartup - app.logoTime >= 2f)
			{
				app.gamPha = 2;
				drawLogo = 0;
				app.gamIniFlg3 = false;
			}
			if (drawLogo != 0)
			{
				if (!app.fade_read_flg)
				{
					this.init_start_draw(1);
				}
				else
				{
					this.init_start_draw(0);
				}
				if (app.fade_cnt > 0)
				{
					this.fillRectRGB(0, 0, 960, 640, 0 | (255 * app.fade_cnt / 5 & 255) << KEY_DIR_10, 0, 1);
				}
			}
			break;
		}
		case 2:
		{
			gameSystem.game_q_save_data = -1L;
			_setSoftLabel(app, 0, string.Empty);
			app.sftKeyChg = -1;
			app.sftKeyNum = 0;
			app.logo_idx = 0;
			app.fade_cnt = 0;
			try
			{
				gameSystem.ver_str = "Ver." + Binding.ver_str_get();
				gameSystem.ver_str2 = Binding.ver_str_get();
				string[] array = new string[]
				{
					"g",
					"k",
					"s",
					"d",
					"a"
				};
				int storeIdx = -1;
				// The store suffix letter comes from the package name; when more than one name
				// matches, the later check wins, and no match falls back to index 0.
				if (gameSystem.pack_name.IndexOf("Teikoku") >= 0 || gameSystem.pack_name.IndexOf("teikoku") >= 0)
				{
					storeIdx = 1;
				}
				if (gameSystem.pack_name.IndexOf("Ausp") >= 0 || gameSystem.pack_name.IndexOf("ausp") >= 0)
				{
					storeIdx = 4;
				}
				if (gameSystem.pack_name.IndexOf("Sugotoku") >= 0 || gameSystem.pack_name.IndexOf("sugotoku") >= 0)
				{
					storeIdx = 3;
				}
				if (storeIdx == -1)
				{
					storeIdx = 0;
				}
				// A bad suffix index falls back to the first letter, and any failure reading the
				// version falls back to the fixed default strings.
				try
				{
					gameSystem.ver_str += array[storeIdx];
					gameSystem.ver_str2 += array[storeIdx];
				}
				catch (Exception)
				{
					gameSystem.ver_str += array[0];
					gameSystem.ver_str2 += array[0];
				}
			}
			catch (Exception)
			{
				gameSystem.ver_str = "Ver.1.0.0g";
				gameSystem.ver_str2 = "100g";
			}
			gameSystem.ver_str2 = gameSystem.PeriodDelete(gameSystem.ver_str2);
			init_start_end();
			goto case 3;
		}
		case 3:
			app.gamPha = 5;
			// sys_save[KEY_DIR_23] counts title visits down: 0 is reset to 2, and values 1 and 2
			// are decremented and saved. Values above 2 are left untouched.
			if (app.sys_save[KEY_DIR_23] <= 2)
			{
				if (app.sys_save[KEY_DIR_23] == 0)
				{
					app.sys_save[KEY_DIR_23] = 2;
				}
				else
				{
					app.sys_save[KEY_DIR_23] -= 1;
				}
				this.data_idx_save(app, app.sys_save, 0, 0, 356);
			}
			app.genCnt = 0;
			goto case 5;
		case 4:
			__setColor(app, 16777215);
			this._fillRect(0, 0, 960, 640);
			clip_enable_flg = false;
			// Wider screens are filled by drawing the art at -213 scaled to 1386 px, otherwise at
			// -88 scaled to 1136 px; both are centred on the 960-wide canvas.
			if (this.ScreenWidth1136OverChk())
			{
				this.SprReqSubF(this.shared_data.all_img[1], -213, 0, -1, -1, -1, -1, 0, 0, 1386f / this.Iget_image_width(1), 640f / this.Iget_image_height(1), 0, -1, 0, 100, 100);
			}
			else
			{
				this.SprReqSubF(this.shared_data.all_img[1], -88, 0, -1, -1, -1, -1, 0, 0, 1136f / this.Iget_image_width(1), 640f / this.Iget_image_height(1), 0, -1, 0, 100, 100);
			}
			clip_enable_flg = true;
			this.fillRectRGB(0, 0, 960, 640, 0 | (255 * app.fade_cnt / 5 & 255) << KEY_DIR_10, 0, 1);
			// When logo_cnt hits 0 the next phase is taken from logo_pha_chg; reaching phase 5
			// repeats the title-visit countdown above.
			if (app.logo_cnt == 0)
			{
				app.gamPha = gameSystem.logo_pha_chg[app.logo_idx];
				app.logo_idx++;
				if (app.gamPha == 5)
				{
					if (app.sys_save[KEY_DIR_23] <= 2)
					{
						if (app.sys_save[KEY_DIR_23] == 0)
						{
							app.sys_save[KEY_DIR_23] = 2;
						}
						else
						{
							app.sys_save[KEY_DIR_23] -= 1;
						}
						this.data_idx_save(app, app.sys_save, 0, 0, 356);
					}
					__setColor(app, 0);
					this._fillRect(0, 0, 960, 640);
					app.gamPha = 5;
					app.genCnt = 0;
				}
			}
			else
			{
				// Model data is loaded on the one logo frame whose count matches logo_cnt_tim.
				// sys_save[145] zero selects the low-detail set.
				if (app.logo_cnt == gameSystem.logo_cnt_tim[app.logo_idx])
				{
					this.btl_chr_material_load();
					app.def_chr_obj_num = app.sys_save[KEY_DIR_29];
					for (int i = 0; i < app.sys_save[KEY_DIR_29]; i++)
					{
						if (Glb.Wk.game_system.gameLibWork.sys_save[145] == 0)
						{
							GSYS.fbx_data_read(i, "cha_low/cha0" + i);
						}
						else
						{
							GSYS.fbx_data_read(i, "cha/cha0" + i);
						}
					}
				}
				this.sys_key_req(14, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 1, 2);
				// A tap skips ahead by dropping logo_cnt to 5, which leaves only the fade-out
				// frames.
				if (app.fade_cnt == 0 && (app.joyTrg & 17408L) != 0L)
				{
					app.logo_cnt = 5;
				}
				app.logo_cnt--;
				if (app.logo_cnt < 5)
				{
					app.fade_cnt++;
				}
				else if (app.fade_cnt != 0)
				{
					app.fade_cnt--;
				}
			}
			break;
		case 100:
			news_window_release();
			app.gamPha = 102;
			goto case 102;
		case 101:
		{
			clip_enable_flg = false;
			if (this.ScreenWidth1136OverChk())
			{
				this.SprReqSubF(this.shared_data.all_img[2], -213, -64, -1, -1, -1, -1, 0, 0, 1386f / this.Iget_image_width(2), 768f / this.Iget_image_height(2), 0, -1, 0, 100, 100);
			}
			else
			{
				this.SprReqSubF(this.shared_data.all_img[2], -88, -64, -1, -1, -1, -1, 0, 0, 1136f / this.Iget_image_width(2), 768f / this.Iget_image_height(2), 0, -1, 0, 100, 100);
			}
			clip_enable_flg = true;
			int winW = 700;
			int winH = 250;
			int winX = (960 - winW) / 2;
			int winY = 640 - winH - KEY_DIR_2;
			this.fillRectRGB(winX, winY, winW, winH, -2147192900, 0, 1);
			__setColor(app, 2434341);
			this._drawRect(winX, winY, winW, winH);
			__setColor(app, 13618653);
			this._drawRect(winX + 1, winY + 1, winW - 2, winH - 2);
			__setColor(app, 7828625);
			this._drawRect(winX + 2, winY + 2, winW - 4, winH - 4);
			int textY = winY + KEY_DIR_2;
			int lineH = KEY_DIR_16;
			__setColor(app, 16777215);
			setHutiColor(app, 0);
			this.drawString_sub(app, GTEXT.TEXT.no81, 480, textY, 5);
			this.drawString_sub(app, GTEXT.TEXT.no82, 480, textY + lineH, 5);
			int btnW = 660;
			int btnH = 80;
			int btnX = (960 - btnW) / 2;
			int btnY = winY + 76;
			int btnStep = 90;
			for (int i = 0; i < 2; i++)
			{
				int btnFlg = KEY_DIR_18;
				if (app.selNum == i)
				{
					btnFlg = 1048592;
				}
				this.draw_win_cur_area(app, btnX, btnY + i * btnStep, btnW, btnH, btnFlg, 14 + i);
				__setColor(app, 16777215);
				int strFlg = 1;
				if (app.selNum == i)
				{
					__setColor(app, 16776960);
					setHutiColor(app, 0);
					strFlg |= 4;
				}
				if (i == 0)
				{
					this.drawString_sub(app, GTEXT.TEXT.no87, 480, btnY + i * btnStep + (btnH - KEY_DIR_6) / 2, strFlg);
				}
				else
				{
					this.drawString_sub(app, GTEXT.TEXT.no88, 480, btnY + i * btnStep + (btnH - KEY_DIR_6) / 2, strFlg);
				}
			}
			this.shared_data.key_spr_not_draw = 1;
			this.cock_waku_draw(app, 0);
			int decided = 0;
			// A tap on the already-selected button confirms it; a tap on another button only moves
			// the cursor. selNum 2 means go to phase 102 and 3 means return to the title. Soft key
			// 1 always cancels.
			if ((app.joyTrg & this.tap_key_get(14, 2)) != 0L)
			{
				int tapIdx = this.get_tap_key_idx(app.joyTrg, 14, 2);
				if (tapIdx == app.selNum)
				{
					decided = 1;
					if (app.selNum == 0)
					{
						app.selNum = 2;
					}
					else
					{
						app.selNum = 3;
					}
				}
				else
				{
					app.selNum = tapIdx;
					snd_req_sub(app, KEY_DIR_9, 1);
				}
			}
			else if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
			{
				decided = 1;
				app.selNum = 3;
			}
			else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L)
			{
				decided = 1;
				if (app.selNum == 0)
				{
					app.selNum = 2;
				}
				else
				{
					app.selNum = 3;
				}
			}
			else
			{
				this.sel_ctrl(app);
			}
			if (decided != 0)
			{
				snd_req_sub(app, KEY_DIR_10, 1);
				if (app.selNum == 2)
				{
					app.gamPha = 102;
				}
				else
				{
					app.gamPha = 5;
				}
			}
			break;
		}
		// Phase 5 is set before opening the page, so the title is rebuilt when the game comes
		// back.
		case 102:
			app.gamPha = 5;
			__setColor(app, 0);
			this._fillRect(0, 0, 960, 640);
			if (gameSystem.japan)
			{
				string url = "http://social.example/publisher.japan";
				string url2 = "http://social.example/publisher.japan";
				this.jump_web_page2(url, url2);
			}
			else
			{
				string url3 = "http://social.example/publisher.global";
				string url4 = "http://social.example/publisher.global";
				this.jump_web_page2(url3, url4);
			}
			break;
		case 106:
			news_window_release();
			app.gamPha = 107;
			goto case 107;
		case 107:
			app.gamPha = 7;
			// The contact screen is requested with an 8-frame wait, during which phase 7 blanks
			// input.
			gameSystem.otoiawase_wait = 8;
			this.otoiawase_req();
			goto case 7;
		case 122:
			app.genCnt = KEY_DIR_2;
			app.gamPha = 123;
			goto case 123;
		case 123:
			__setColor(app, 0);
			this._fillRect(0, 0, 960, 640);
			if (app.genCnt == 0)
			{
				app.gamPha = 5;
			}
			else
			{
				app.genCnt--;
			}
			break;
		case 5:
			// Phase 5 rebuilds the title from any state. When coming back from the map,
			// battle-spent points are refunded and the map-only rendering is torn down first.
			kakin_point_set(gameLibWork, Binding.user_priritec_point_get(), 1);
			gameSystem.iphoneX = 0;
			GSYS.set_fps(Glb.Def.FPS);
			reward_daily_bonus_chk(app);
			if (app.map_op_del_flg)
			{
				if (app.btl_shouhi_agp_num != 0)
				{
					kakin_dat_add(app, app.btl_shouhi_agp_num, 1);
					kakin_point_update(app);
					app.btl_shouhi_agp_num = 0;
				}
				image_ptn_set_name_png(app, "set1", KEY_DIR_25, null, -1, KEY_DIR_11, KEY_ALL_WORK_IDX);
				image_ptn_set_name_png(app, "set", KEY_DIR_31, sys02_ptn, 496, KEY_DIR_4, KEY_ALL_WORK_IDX);
				image_ptn_set_name_png(app, "set", 8, null, -1, KEY_DIR_SC_UP, KEY_ALL_WORK_IDX);
				this.app_image_load();
				FogControl.FogEnd();
				iCamera.EndMove();
				LoadPlayerModelLayerEnable(app, 0);
				GSYS.game_btl_flg = false;
				app.map_op_del_flg = false;
				app.d_light.enabled = false;
				map_chr_img_set(app, 0);
			}
			ply_speed = 1f;
			if (app.kakin_img_read)
			{
				image_delete(app, 57);
				image_delete(app, 58);
			}
			QualitySettings.SetQualityLevel(app.sys_save[145]);
			app.menu_fbx_load_flg = false;
			app.sys_menu_jump_flg = false;
			app.kakin_img_read = false;
			gameSystem.game_q_save_data = -1L;
			app.world_jump_flg = 0;
			app.zoom_ofs[0] = 0;
			app.zoom_ofs[1] = 0;
			app.selectWait = 0;
			push_btn_mode_init(app);
			kakin_dat_read(app);
			SetTicket(app);
			// Scale of these 2D layers is reset in case an earlier screen changed it.
			this.gobj2d_tbl[1].transform.localScale = new Vector3(1f, 1f, 1f);
			this.gobj2d_tbl[3].transform.localScale = new Vector3(1f, 1f, 1f);
			this.shared_data.sys_window_flg = 4;
			app.joy_wait = 6L;
			app.joyTrg = 0L;
			app.selOpt = 0;
			app.selOptSta = 0;
			snd_stop(app, 0);
			snd_stop(app, 1);
			this.delete_eve_field_map_tbl(app);
			image_delete(app, 4);
			image_delete(app, 5);
			app.bup_read_idx = -1;
			ctl_img_free(app);
			btl_chr_img_init(app);
			btl_voi_all_release();
			ResetVortex();
			gameSystem.ImageEffect.ResetImageEfeList();
			GSYS.game_btl_flg = false;
			app.fldNum = -1;
			app.plaNum = -1;
			app.suspendTime = 0L;
			app.startGameTime = 0L;
			app.battle_end_flg = false;
			app.cur_col = 0;
			app.clr_save_flg = 0;
			if (this.icade_btn_data_init_chk())
			{
				this.icade_btn_data_init();
			}
			this.icade_joy_data_work_set();
			app.keep_data_chk_start = 0;
			image_ptn_set_name_png(app, "set", 1, gameSystem.title_new_ptn, 566, 0, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", 2, null, -1, 3, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", 3, null, -1, 10, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", 10, null, -1, 8, KEY_ALL_WORK_IDX);
			this.draw_title_init(app);
			app.logo_cnt = 0;
			app.fade_cnt = 5;
			for (int i = 1; i < 8; i++)
			{
				layer_zoom[i] = 1f;
			}
			app.bk_layer_zoom = 0f;
			app.game_load_flg = 0;
			app.kakin_shop_flg = 0;
			app.review_flg = 0;
			app.kakin_jump_flg = 0;
			gameSystem.menu_ret_cancel_flg = 0;
			gameSystem.chr_draw_scale_half_flg = 0;
			app.mayose_btl_num = 0;
			gameSystem.back_enable_flg = 1;
			this.cock_half_wait_init(app);
			// Full collection after freeing title-unrelated images keeps the title from carrying
			// their memory.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			app.now_loading_type = 0;
			app.menu_pos_add_x = 0;
			app.menu_pos_spd_x = 0;
			app.soft_key_ret_hide = 0;
			app.zukan_jump_flg = 0;
			app.kakin_gatya_flg = 0;
			app.otomon_zukan_flg = false;
			app.otomon_zukan_all_flg = false;
			app.otomon_haken_flg = false;
			app.otomon_otachidai_flg = false;
			app.otomon_labo_flg = false;
			app.menu_save_otomo_img_keep[0] = -1;
			app.menu_save_otomo_img_keep[1] = -1;
			app.menu_save_otomo_img_keep[2] = -1;
			menu_work_init();
			app.map_warp_fade_in_req = 0;
			app.mini_map_draw_wait = 0;
			goto case 6;
		case 6:
		{
			gameSystem.game_q_save_flg = 1L;
			gameSystem.game_q_save_data = -1L;
			int rollPos = 0;
			int selStart = 0;
			app.ttlDsp = 0;
			app.worpWalk = 0;
			app.mini_map_wait = 0;
			app.mini_map_pos = 255;
			int hasSave = 0;
			save_item_make(app);
			// Any slot with non-zero first data counts as a save, which enables the load entry and
			// puts the cursor on it.
			for (int i = 0; i < 5; i++)
			{
				if (app.sav_tmp_dat[i][0] != 0)
				{
					hasSave = 1;
					break;
				}
			}
			if (hasSave != 0)
			{
				app.ttlDsp = 1;
				selStart = 2;
				rollPos = 2;
			}
			sel_ctrl_init(app, 0, selStart, 5);
			if (this.quick_save_chk(app) != 0)
			{
				app.selNum = 1;
				rollPos = 1;
			}
			if (app.sys_save[101] != 0)
			{
				gameSystem.icade_active = true;
			}
			else
			{
				gameSystem.icade_active = false;
			}
			icade_key_csr_init();
			app.genFlg = 0;
			app.genCnt = 0;
			app.sftKeyChg = 0;
			app.sftKeyChg2 = 0;
			app.taiken_save_flg = 0;
			app.efe_wait_pha = 0;
			app.efe_wait_worp_x = -1;
			app.debComIdx = 0;
			app.bk_bgm = 0;
			app.bk_gamPha = 6;
			app.gamPha = 7;
			app.keep_data_chk_start = 0;
			this.shared_data.sys_window_flg = KEY_DIR_2;
			this.shared_data.key_spr_not_draw = 1;
			app.menu_act_time = 0L;
			gctrl_game_init(app);
			app.review_flg = 0;
			gameSystem.movie_loop_cnt = Time.realtimeSinceStartup;
			app.mnuFlg = 0;
			app.efe_end_next_pha = 0;
			// With a quick save present the roll lists all 6 entries, otherwise entry 1 is left
			// out. One less entry is shown when crack_flg is set.
			if (this.quick_save_chk(app) != 0)
			{
				for (int i = 0; i < 6; i++)
				{
					app.have_item_list[i] = (short)i;
				}
				app.have_item_list_max = 6;
				if (this.shared_data.crack_flg != 0)
				{
					app.have_item_list_max--;
				}
			}
			else
			{
				app.have_item_list[0] = 0;
				app.have_item_list[1] = 2;
				app.have_item_list[2] = 3;
				app.have_item_list[3] = 4;
				app.have_item_list[4] = 5;
				app.have_item_list_max = 5;
				if (rollPos != 0)
				{
					rollPos = 1;
				}
				if (this.shared_data.crack_flg != 0)
				{
					app.have_item_list_max--;
				}
			}
			app.itemIdxSta = 0;
			app.itemIdx = 0;
			this.dram_roll_init(0, 1, 300, 262, app.have_item_list, null, null, 300, 60, app.have_item_list_max, 5, rollPos - 2, 2);
			gameSystem.daily_bonus_flg = 0;
			goto case 7;
		}
		case 7:
		{
			// Quick-save presence is checked once per title entry; -1 means not checked yet.
			if (gameSystem.game_q_save_data == -1L)
			{
				gameSystem.game_q_save_data = 0L;
				if (this.quick_save_chk(app) != 0)
				{
					gameSystem.game_q_save_data = 1L;
				}
			}
			this.shared_data.enable_vol = 1;
			app.btl_jump = app.title_jump = 0;
			app.kakin_jump_flg = 0;
			app.sync_time = 90;
			bgm_req(app, 0);
			app.selNum = icade_key_csr_get(app.selNum);
			this.draw_title(app);
			__setColor(app, 16776960);
			setHutiColor(app, 0);
			int logoShown = 0;
			// logo_cnt -1 is the interactive title; any other value shows the press-to-start
			// screen until a select key is pressed.
			if (app.logo_cnt == -1)
			{
				// Owning a ticket without accepted licence terms forces the consent flow first,
				// with 6 recorded as the menu to return to.
				if (this.CheckGatyaTicket(app) && !GSYS.eulaCheck())
				{
					gameSystem.selNumMemEula = 6;
					app.gamPha = 116;
					app.rainbow_loop = 0;
					break;
				}
				if (this.shared_data.crack_flg == 0)
				{
					this.draw_ptn_key(app, GTEXT.TEXT.no92, 89, 514, KEY_DIR_1, 4, app.selNum, 0);
					this.draw_ptn_key(app, GTEXT.TEXT.no93, 369, 514, KEY_DIR_3, 3, app.selNum, 0);
					this.draw_ptn_key(app, GTEXT.TEXT.no94, 649, 514, KEY_DIR_5, 5, app.selNum, 0);
				}
				else
				{
					this.draw_ptn_key(app, GTEXT.TEXT.no95, 257, 515, KEY_DIR_1, 4, app.selNum, 0);
					this.draw_ptn_key(app, GTEXT.TEXT.no96, 537, 515, KEY_DIR_3, 3, app.selNum, 0);
				}
				this.draw_ptn_key2(app, GTEXT.TEXT.no97, 89, 415, KEY_DIR_12, 1, app.selNum, (gameSystem.game_q_save_data != 0L) ? 0 : 1);
				this.draw_ptn_key(app, GTEXT.TEXT.no98, 369, 415, 14, 0, app.selNum, 0);
				this.draw_ptn_key2(app, GTEXT.TEXT.no99, 649, 415, KEY_DIR_2, 2, app.selNum, (app.ttlDsp != 0) ? 0 : 1);
				if (app.fade_cnt == 0)
				{
					this.news_window_ctrl();
				}
				int btnX;
				int btnY;
				// The contact button is hidden while otoiawase_wait counts down, and input is
				// blanked so the request cannot be triggered twice.
				if (gameSystem.otoiawase_wait == 0)
				{
					int pressOfs = 0;
					int btnW = 200;
					int btnH = KEY_DIR_ANA_ALL;
					btnX = this.screen_ofx + (960 - (btnW + 4 + KEY_DIR_1));
					btnY = 3 - this.screen_ofy;
					int btnFlg = SYS_KEY_BUTTON_OFF;
					int curOfs = 0;
					__setColor(app, 16777215);
					setShadowColor(app, 0);
					if (app.selNum == 6 && app.sys_save[KEY_DIR_17] != 0)
					{
						btnFlg = 1049088;
						curOfs = 3;
						__setColor(app, 16776960);
					}
					this.sys_key_req_num_tag(6, 1);
					this.draw_win_cur_area(app, btnX - iPhoneX0Get() / 2, btnY, btnW, btnH, btnFlg, curOfs, 100, KEY_DIR_10);
					this.setFont(0, KEY_DIR_6);
					if ((app.joyTrg & 16777216L) == 0L && (app.joy & 16777216L) != 0L)
					{
						pressOfs = 3;
					}
					this.drawString_sub(app, GTEXT.TEXT.no110, btnX + btnW / 2 + pressOfs - iPhoneX0Get() / 2, btnY + (btnH - this.font_size) / 2 + pressOfs, 9);
					this.setFont(0, KEY_DIR_6);
				}
				else
				{
					gameSystem.otoiawase_wait--;
					app.joyTrg = 0L;
				}
				btnX = KEY_DIR_5 - this.screen_ofx;
				btnY = 3 - this.screen_ofy;
				__setColor(app, 16777215);
				setShadowColor(app, 0);
				int iconAlpha = 100;
				if (app.selNum == 7 && app.sys_save[KEY_DIR_17] != 0)
				{
					iconAlpha = this.icade_col_par_get();
					__setColor(app, 16776960);
				}
				this.sys_key_req_num_tag(7, 1);
				this.SprReqSub(this.shared_data.all_img[10], btnX + iPhoneX0Get() / 2, btnY, -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0, 100, iconAlpha);
				this.sys_key_req(KEY_DIR_11, btnX + iPhoneX0Get() / 2, btnY, 150, KEY_DIR_ANA_ALL, 1, 2);
			}
			else
			{
				logoShown = 1;
				this.sys_key_req(10, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 1, 2);
				if ((app.joyTrg & _KEY_DIR_SELECT) != 0L)
				{
					app.logo_cnt = -1;
				}
			}
			// Menu keys act on release. A press on a different item only moves the cursor
			// (decision 1), a press on the current item confirms (0), and disabled load or
			// quick-load entries give 2, which does nothing. In touch mode every press confirms.
			if (app.menu_act_time == 0L && (app.joyOldOffTrg & 68141056L) != 0L && app.fade_cnt == 0 && logoShown == 0 && gameSystem.daily_bonus_flg == 0)
			{
				int decision = 0;
				if ((app.joyOldOffTrg & _KEY_DIR_0) != 0L)
				{
					if (app.selNum != 0)
					{
						app.selNum = 0;
						this.shared_data._selNum = 0;
						decision = 1;
					}
				}
				else if ((app.joyOldOffTrg & _KEY_DIR_1) != 0L)
				{
					if (app.selNum != 4)
					{
						app.selNum = 4;
						this.shared_data._selNum = 4;
						decision = 1;
					}
				}
				else if ((app.joyOldOffTrg & _KEY_DIR_2) != 0L)
				{
					if (app.selNum != 2)
					{
						app.selNum = 2;
						this.shared_data._selNum = 2;
						decision = 1;
					}
					if (app.ttlDsp == 0)
					{
						decision = 2;
					}
				}
				else if ((app.joyOldOffTrg & _KEY_DIR_3) != 0L)
				{
					if (app.selNum != 3)
					{
						app.selNum = 3;
						this.shared_data._selNum = 3;
						decision = 1;
					}
				}
				else if ((app.joyOldOffTrg & _KEY_DIR_5) != 0L)
				{
					if (app.selNum != 5)
					{
						app.selNum = 5;
						this.shared_data._selNum = 5;
						decision = 1;
					}
				}
				else if ((app.joyOldOffTrg & 67108864L) != 0L)
				{
					if (app.selNum != 1)
					{
						app.selNum = 1;
						this.shared_data._selNum = 1;
						decision = 1;
					}
					if (gameSystem.game_q_save_data == 0L)
					{
						decision = 2;
					}
				}
				if (touch_mode != 0 && decision == 1)
				{
					decision = 0;
				}
				if (decision == 0)
				{
					news_window_release();
					_setSoftLabel(app, 1, string.Empty);
					app.sftKeyChg2 = -1;
					app.sftKeyNum2 = 0;
					_setSoftLabel(app, 0, string.Empty);
					app.sftKeyChg = -1;
					app.sftKeyNum = 0;
					app.joy_wait = 2L;
					app.continue_flg = 0;
					app.con_mst_flg = 0;
					app.worpFlg = 0;
					app.efe_draw_flg = 0;
					// A menu item that needs consent first stores the selection and goes to the
					// consent phase 112.
					if (this.isChangeEulaQuestion(app, app.selNum))
					{
						gameSystem.selNumMemEula = app.selNum;
						app.gamPha = 112;
						snd_req_sub(app, KEY_DIR_10, 1);
					}
					else
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						changeNextPhasePhaTit(app, app.selNum, true);
					}
				}
				else if (decision == 1)
				{
					snd_req_sub(app, KEY_DIR_9, 1);
				}
			}
			else
			{
				if (app.fade_cnt == 0 && app.gamPha == 7)
				{
					if ((app.joyOldOffTrg & 16777216L) != 0L || (app.selNum == 6 && (app.joyTrg & _KEY_DIR_SELECT) != 0L && gameSystem.daily_bonus_flg == 0))
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						app.gamPha = 106;
					}
					else if ((app.joyTrg & 33554432L) != 0L || (app.selNum == 7 && (app.joyTrg & _KEY_DIR_SELECT) != 0L && gameSystem.daily_bonus_flg == 0))
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						app.gamPha = 100;
					}
				}
				if (app.fade_cnt != 0)
				{
					if (app.fade_cnt > 0)
					{
						this.fillRectRGB(0, 0, 960, 640, 0 | (255 * app.fade_cnt / 5 & 255) << KEY_DIR_10, 0, 1);
						app.fade_cnt--;
					}
					else
					{
						// A negative fade_cnt fades back in; reaching 0 becomes 9999 so neither
						// fade branch repeats.
						this.fillRectRGB(0, 0, 960, 640, 0 | (255 * (5 + app.fade_cnt) / 5 & 255) << KEY_DIR_10, 0, 1);
						app.fade_cnt++;
						if (app.fade_cnt == 0)
						{
							app.fade_cnt = 9999;
						}
					}
				}
			}
			if (app.menu_act_time != 0L)
			{
				title_menu_back(app);
			}
			break;
		}
		case 57:
			bgm_req(app, 0);
			app.selNum = icade_key_csr_get(app.selNum);
			this.draw_title(app);
			this.window_draw(app, 0, 289, 960, 92, 8, 0, 100, 100);
			this.window_draw(app, 0, 385, 960, 135, KEY_DIR_18, 0, 100, 100);
			this.draw_ptn_key_sub(app, GTEXT.TEXT.no122, KEY_DIR_11, 445, 220, KEY_DIR_ANA_ALL, KEY_DIR_10, 0, app.selNum, 0, 0, 1, 1, 1);
			this.draw_ptn_key_sub(app, GTEXT.TEXT.no123, 255, 445, 220, KEY_DIR_ANA_ALL, KEY_DIR_11, 1, app.selNum, 0, 0, 1, 1, 1);
			this.draw_ptn_key_sub(app, GTEXT.TEXT.no124, 485, 445, 220, KEY_DIR_ANA_ALL, KEY_DIR_12, 2, app.selNum, 0, 0, 1, 1, 1);
			this.draw_ptn_key_sub(app, GTEXT.TEXT.no125, 715, 445, 220, KEY_DIR_ANA_ALL, KEY_DIR_13, 3, app.selNum, 0, 0, 1, 1, 1);
			__setColor(app, 16774950);
			this.drawString_sub(app, GTEXT.TEXT.no126, 480, 403, 9);
			__setColor(app, 16777215);
			this.drawString_sub(app, gameSystem.nannido_setumei[app.selNum * 2], 480, 304, 9);
			this.drawString_sub(app, gameSystem.nannido_setumei[app.selNum * 2 + 1], 480, 342, 9);
			// Difficulty buttons act on release; a second press on the selected level starts a new
			// game with that level stored in both scr_flg[140] and sys_save, then moves to phase
			// 11.
			if ((app.joyOldOffTrg & 251658240L) != 0L)
			{
				int changed = 0;
				if ((app.joyOldOffTrg & 16777216L) != 0L)
				{
					if (app.selNum != 0)
					{
						app.selNum = 0;
						this.shared_data._selNum = 0;
						changed = 1;
					}
				}
				else if ((app.joyOldOffTrg & 33554432L) != 0L)
				{
					if (app.selNum != 1)
					{
						app.selNum = 1;
						this.shared_data._selNum = 1;
						changed = 1;
					}
				}
				else if ((app.joyOldOffTrg & 67108864L) != 0L)
				{
					if (app.selNum != 2)
					{
						app.selNum = 2;
						this.shared_data._selNum = 2;
						changed = 1;
					}
				}
				else if ((app.joyOldOffTrg & 134217728L) != 0L && app.selNum != 3)
				{
					app.selNum = 3;
					this.shared_data._selNum = 3;
					changed = 1;
				}
				if (changed == 0)
				{
					snd_req_sub(app, KEY_DIR_10, 1);
					snd_stop(app, 0);
					image_delete(app, 1);
					app.sync_time = KEY_DIR_ALL;
					image_delete(app, 2);
					image_delete(app, 3);
					image_delete(app, 10);
					__setColor(app, 0);
					this._fillRect(0, 0, 960, 640);
					game_data_init(app);
					app.scr_flg[140] = (sbyte)app.selNum;
					app.sys_save[KEY_DIR_11] = app.scr_flg[140];
					this.data_idx_save(app, app.sys_save, 0, 0, 356);
					analytics_gameLV_change(app, app.selNum, 0, 0);
					app.map_name_idx = app.scr_hensu[421];
					// 999 in scr_hensu[421] is treated as no map name and mapped to index 0.
					if (app.map_name_idx == 999)
					{
						app.map_name_idx = 0;
					}
					app.map_name_idx2 = app.scr_hensu[407];
					app.map_name_cancel = 0;
					app.map_name_pha = 0;
					app.battle_flg = false;
					app.jskl_set_flg = false;
					app.sftKeyChg = 0;
					app.gamPha = 11;
					app.genCnt = 0;
					app.genFlg = 0;
					app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[1219]);
					app.startGameTime = this.currentTimeMillis();
					app.suspendTime = 0L;
					msg_rireki_init(app);
				}
				else if (changed == 1)
				{
					snd_req_sub(app, KEY_DIR_9, 1);
				}
			}
			else if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L)
			{
				snd_req_sub(app, KEY_DIR_10, 1);
				app.gamPha = 6;
				app.sftKeyChg = 0;
			}
			this.cock_waku_draw(app, 0);
			break;
		case 42:
			app.gamPha = KEY_DIR_29;
			app.proPha = 0;
			goto case 43;
		case 43:
		{
			// draw_pos_bai_flg is turned off for the prologue draw and restored at the end of the
			// phase.
			int baiKeep = gameSystem.draw_pos_bai_flg;
			gameSystem.draw_pos_bai_flg = 0;
			__setColor(app, 788026);
			this._fillRect(0, 0, 960, 640);
			this.sys_key_req(10, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 1, 2);
			// Holding select advances the scroll 8 times faster.
			if ((app.joy & _KEY_DIR_SELECT) != 0L || (app.joyPad & _KEY_DIR_SELECT) != 0L)
			{
				app.genCnt += 8;
			}
			else
			{
				app.genCnt++;
			}
			switch (app.proPha)
			{
			case 0:
				bgm_req(app, 8);
				app.proPha = 5;
				app.pro_fill_ht = KEY_DIR_26;
				efe_set(app, KEY_DIR_SC_DN, 10, 0, 0, 0);
				goto case 5;
			case 5:
				if (this.ScreenWidth1136OverChk())
				{
					this.SprReqSubF(this.shared_data.all_img[1], -213, -64, -1, -1, -1, -1, 0, 0, 1386f / this.Iget_image_width(1), 768f / this.Iget_image_height(1), 0, -1, 0, 100, 100);
				}
				else
				{
					this.SprReqSubF(this.shared_data.all_img[1], -88, -64, -1, -1, -1, -1, 0, 0, 1136f / this.Iget_image_width(1), 768f / this.Iget_image_height(1), 0, -1, 0, 100, 100);
				}
				this.disp_efe_ctrl(app);
				if ((app.efe_draw_flg & 128) != 0)
				{
					app.genCnt = 0;
					app.pro_str_idx = -9;
					app.proPha = 6;
				}
				else
				{
					this.efe_draw(app);
				}
				break;
			case 6:
				if (this.ScreenWidth1136OverChk())
				{
					this.SprReqSubF(this.shared_data.all_img[1], -213, -64, -1, -1, -1, -1, 0, 0, 1386f / this.Iget_image_width(1), 768f / this.Iget_image_height(1), 0, -1, 0, 100, 100);
				}
				else
				{
					this.SprReqSubF(this.shared_data.all_img[1], -88, -64, -1, -1, -1, -1, 0, 0, 1136f / this.Iget_image_width(1), 768f / this.Iget_image_height(1), 0, -1, 0, 100, 100);
				}
				this.setClipPush();
				this.setClip(0, 115, 960, 429);
				// A new text line starts every KEY_DIR_12 ticks, and line positions scroll by
				// genCnt modulo KEY_DIR_12. The first column of each prologue entry is a colour
				// index into col_tbl.
				if (app.genCnt >= (app.pro_str_idx + 10) * KEY_DIR_12)
				{
					app.pro_str_idx++;
				}
				for (int line = 0; line < 9; line++)
				{
					if (line + app.pro_str_idx >= 0 && line + app.pro_str_idx < gameSystem.prologue2_str.Length)
					{
						int colIdx = int.Parse(gameSystem.prologue2_str[line + app.pro_str_idx][0]);
						__setColor(app, col_tbl[colIdx]);
						this.drawString_sub(app, gameSystem.prologue2_str[line + app.pro_str_idx][1], 480, (USER_KEY_BUTTON_MAX + line * KEY_DIR_12 - app.genCnt % KEY_DIR_12) * 2, 1);
					}
				}
				this.setClipPop();
				if (app.genCnt > (gameSystem.prologue2_str.Length + 8) * KEY_DIR_12 + KEY_DIR_16)
				{
					app.proPha = 7;
					efe_set(app, 14, 10, 0, 0, 0);
				}
				break;
			case 7:
				if (this.ScreenWidth1136OverChk())
				{
					this.SprReqSubF(this.shared_data.all_img[1], -213, -64, -1, -1, -1, -1, 0, 0, 1386f / this.Iget_image_width(1), 768f / this.Iget_image_height(1), 0, -1, 0, 100, 100);
				}
				else
				{
					this.SprReqSubF(this.shared_data.all_img[1], -88, -64, -1, -1, -1, -1, 0, 0, 1136f / this.Iget_image_width(1), 768f / this.Iget_image_height(1), 0, -1, 0, 100, 100);
				}
				this.disp_efe_ctrl(app);
				if ((app.efe_draw_flg & 128) != 0)
				{
					__setColor(app, 0);
					this._fillRect(0, 0, 960, 640);
					image_delete(app, 1);
					// After the prologue, scr_hensu[371] zero goes to credits; otherwise a clear
					// save is made and play continues.
					if (app.scr_hensu[371] == 0)
					{
						app.gamPha = KEY_DIR_30;
						app.credit_idx = 0;
						app.sftKeyChg = KEY_DIR_4;
						app.sftKeyChg2 = 0;
					}
					else
					{
						app.gamPha = KEY_DIR_10;
						app.clr_save_flg = 1;
						app.title_jump = 1;
						this.clear_save_make(app);
						app.sys_save[KEY_DIR_5] = 1;
						this.data_idx_save(app, app.sys_save, 0, 0, 356);
						app.sftKeyChg = 9;
					}
					app.efe_draw_flg = 0;
					snd_stop(app, 0);
					app.sftKeyChg = 0;
				}
				else
				{
					this.efe_draw(app);
				}
				break;
			case 8:
				__setColor(app, 0);
				this._fillRect(0, 0, 960, 640);
				image_delete(app, 1);
				app.gamPha = 11;
				app.efe_draw_flg = 0;
				snd_stop(app, 0);
				app.sftKeyChg = 0;
				break;
			}
			gameSystem.draw_pos_bai_flg = baiKeep;
			break;
		}
		case 44:
			__setColor(app, 0);
			this._fillRect(0, 0, 960, 640);
			this.window_draw(app, 0, 0, 960, 640, KEY_DIR_18, 0, 100, 100);
			this.setFont(0, KEY_DIR_6);
			__setColor(app, 16777215);
			if (app.credit_idx == 0)
			{
				this.drawStringCenter(GTEXT.TEXT.no131, 480, 190);
				this.drawStringCenter(GTEXT.TEXT.no132, 480, 230);
				this.drawStringCenter(GTEXT.TEXT.no133, 480, 270);
				this.drawStringCenter(get_pname_chg(app, GTEXT.TEXT.no134), 480, 310);
				this.drawStringCenter(GTEXT.TEXT.no135, 480, 350);
			}
			else
			{
				__setColor(app, 65280);
				this.drawStringCenter(GTEXT.TEXT.no136, 480, KEY_ALL_WORK_IDX);
				__setColor(app, 16777215);
				this.drawStringCenter(GTEXT.TEXT.no137, 480, 160);
				this.drawStringCenter(GTEXT.TEXT.no138, 480, 200);
				this.drawStringCenter(GTEXT.TEXT.no139, 480, 240);
				this.drawStringCenter(GTEXT.TEXT.no140, 480, 280);
				this.drawStringCenter(GTEXT.TEXT.no141, 480, 320);
				this.drawStringCenter(GTEXT.TEXT.no142, 480, 360);
				this.drawStringCenter(GTEXT.TEXT.no143, 480, 440);
			}
			this.draw_ptn(app, 217, 904, 490 + this.screen_ofy + 116 - 60 + app.sysTim / 4 % 5 - this.screen_ofy);
			this.share_btn_draw(app, KEY_DIR_27);
			this.sys_key_req(10, -this.screen_ofx, -this.screen_ofy, this.screen_width, 640 + this.screen_ofy * 2, 1, 2);
			// Credits ignore input until genCnt runs out; a second advance from the last page
			// writes the clear save.
			if (app.genCnt > 0)
			{
				app.genCnt--;
			}
			else if ((app.joyOldOffTrg & _KEY_DIR_SELECT) != 0L)
			{
				snd_req_sub(app, KEY_DIR_10, 1);
				app.credit_idx++;
				if (app.credit_idx == 2)
				{
					app.gamPha = KEY_DIR_10;
					app.clr_save_flg = 1;
					app.title_jump = 1;
					this.clear_save_make(app);
					app.sys_save[KEY_DIR_5] = 1;
					this.data_idx_save(app, app.sys_save, 0, 0, 356);
					app.sftKeyChg = 9;
				}
			}
			break;
		case 20:
			this.menu_load_init(app);
			goto case 21;
		case 21:
			this.draw_title(app);
			this.menu_load_ctrl(app);
			if (app.gamPha == KEY_DIR_7)
			{
				title_menu_back(app);
				if (app.menu_act_time != 0 || app.title_menu_end_flg == 0)
				{
					this.menu_load_draw(app);
				}
				if (app.title_jump != 0)
				{
					this.cock_waku_draw(app, 0);
				}
			}
			break;
		case 24:
			this.menu_save_init(app);
			goto case 25;
		case 25:
			this.menu_save_ctrl(app);
			if (app.gamPha == KEY_DIR_11)
			{
				title_menu_back(app);
				if (app.menu_act_time != 0 || app.title_menu_end_flg == 0)
				{
					this.menu_save_draw(app);
				}
				if (app.title_jump != 0 || app.clr_save_flg != 0 || app.taiken_save_flg != 0)
				{
					this.cock_waku_draw(app, 0);
				}
			}
			break;
		case 11:
			// Phase 11 frees battle and menu images, forces collection twice, clears all input,
			// and starts loading mode 2 with a coroutine for the map.
			ctl_img_free(app);
			btl_chr_img_init(app);
			btl_voi_all_release();
			image_delete(app, KEY_DIR_ANA_ALL);
			image_delete(app, KEY_DIR_ANA_ALL2);
			image_delete(app, KEY_DIR_MAX);
			image_delete(app, 11);
			image_delete(app, KEY_DIR_MOVE);
			if (app.continue_flg != 0 && app.scr_flg[60] == 0)
			{
				app.worpWalk = 0;
				app.efe_wait_pha = 2;
			}
			app.get_res_mode = 2;
			app.get_res_mode_idx = 0;
			app.draw_gage_len = 0;
			app.gamPha = KEY_DIR_SC_UP;
			app.sftKeyChg = 0;
			app.bk_sftKeyChg = app.bk_sftKeyChg2 = -1;
			app.niku_reset_cancel_flg = 0;
			this.shared_data.key_spr_not_draw = 0;
			app.sub_cock_draw_cancel_flg = 0;
			app.game_load_flg = 0;
			layer_zoom[1] = 1f;
			GSYS.res_unload_req_flg = 1;
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			key_buf_clear();
			app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyNowTrg = app.joyPad = app.joyOldOffTrg = 0L;
			if (app.scr_flg[101] == 2)
			{
				__setColor(app, 16777215);
			}
			else
			{
				__setColor(app, 0);
			}
			this._fillRect(0, 0, 960, 640);
			this.coroutine_make_flg = 1;
			break;
		case 12:
			layer_zoom[1] = 1f;
			if (app.scr_flg[101] == 2)
			{
				__setColor(app, 16777215);
			}
			else
			{
				__setColor(app, 0);
			}
			this._fillRect(0, 0, 960, 640);
			if (app.scr_flg[101] == 0)
			{
				this.draw_now_loading(app, app.sysTim, icade_col_par_get());
			}
			// The map starts only after the coroutine finishes. The move step is 4 on the base map
			// or when world travel is off (scr_hensu[460] / sys_save[146]), and 6 on the world
			// map.
			if (this.coroutine_pha == 0 && this.coroutine_make_flg == 0)
			{
				GSYS.route_ctrl_init(1);
				gameSystem.zoom_tx = gameSystem.zoom_ty = -1;
				app.gamPha = KEY_DIR_SC_DN;
				app.scr_flg[KEY_DIR_14] = KEY_DIR_2;
				app.scr_flg[63] = 0;
				app.now_loading_type = 0;
				if (app.scr_hensu[460] == 0 && app.sys_save[146] == 0)
				{
					if (app.scr_flg[KEY_DIR_23] == 2)
					{
						cel_move_cnt = 4;
						this.nuru_chk_tbl = this.nuru_chk_tbl_base;
					}
					else
					{
						cel_move_cnt = 6;
						this.nuru_chk_tbl = this.nuru_chk_tbl_world;
					}
				}
				else
				{
					cel_move_cnt = 4;
					this.nuru_chk_tbl = this.nuru_chk_tbl_base;
				}
				gctrl_party_make(app);
				map_bgm_req_set(app);
				wep_work_err_chk(app);
				if (app.map_warp_fade_in_req != 0)
				{
					app.map_warp_fade_in_req = 0;
					efe_set(app, KEY_DIR_SC_DN, 10, 0, 0, 0);
				}
				key_buf_clear();
				app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyNowTrg = app.joyPad = app.joyOldOffTrg = 0L;
			}
			this.shared_data.sys_window_flg = KEY_DIR_2;
			break;
		case 32:
			app.btl_mayose_next_btl_flg = 0;
			app.mayose_btl_num = 0;
			app.mayose_btl_flg = false;
			app.mayose_btl_chk_keep = 0;
			app.mayose_btl_retry_flg = false;
			this.pha_btl_ini(app);
			GSYS.route_ctrl_init(1);
			gameSystem.zoom_tx = gameSystem.zoom_ty = -1;
			ply_next_pos_init(app);
			break;
		case 49:
			this.pha_btl_retry_ini(app);
			break;
		case 33:
			this.pha_btl_ini_map(app);
			break;
		case 52:
			this.pha_btl_ini_map2(app);
			break;
		case 75:
			GSYS.game_btl_flg = true;
			char_font_set(app, KEY_DIR_2);
			__setColor(app, 0);
			this._fillRect(0, 0, 960, 640);
			this.draw_now_loading(app, app.sysTim, icade_col_par_get());
			// Skips player slots whose model id is -1; loading finishes after slot 6.
			if (app.ply_fbx_load_idx < 6)
			{
				do
				{
					app.ply_fbx_load_idx++;
				}
				while (app.scr_hensu[1211 + app.ply_fbx_load_idx] == -1 && app.ply_fbx_load_idx < 6);
			}
			if (app.ply_fbx_load_idx >= 6)
			{
				app.gamPha = 76;
				app.ply_fbx_load_idx = 0;
				if (app.mayose_btl_num != 0)
				{
					btl_auto_motion_chg(app);
				}
			}
			break;
		case 76:
			this.pha_btl_ini2(app);
			break;
		case 77:
			this.pha_btl_ini3(app);
			break;
		case 34:
			GSYS.set_fps(Glb.Def.BFPS);
			this.pha_btl(app);
			break;
		case 13:
			back_sys_key_mode = -1;
			// The back key mode is forced on for this visit and the previous value is kept in
			// back_sys_key_mode.
			if (app.mnuFlg == 0 && app.scr_flg[KEY_DIR_23] == 2 && app.sys_save[KEY_DIR_14] == 0)
			{
				back_sys_key_mode = app.sys_save[KEY_DIR_14];
				app.sys_save[KEY_DIR_14] = 1;
			}
			this.player_move_flg = 0;
			this.shared_data.sys_window_flg |= KEY_DIR_2;
			app.sync_time = KEY_DIR_ALL;
			if (app.rireki_disp_flg != 0)
			{
				if (app.menu_memo_jump)
				{
					app.cptDrw |= this.msgDrw[1];
				}
				else
				{
					app.cptDrw |= app.msgFlg;
				}
				if ((app.efe_draw_flg & 127) == 2 || (app.efe_draw_flg & 127) == 3 || (app.efe_draw_flg & 127) == 1 || (this.shared_data.effect_req_cnt > app.tefe_lock_cnt && app.gamPha != KEY_DIR_MAX))
				{
					if (!app.mov_next_flg)
					{
						app.cptDrw &= -521;
					}
				}
				if (app.scr_msg_wait == 2)
				{
					if (app.uin_cnt > 0)
					{
						app.uin_cnt_copy = app.uin_cnt;
					}
					app.uin_cnt = 0;
				}
				if (app.scr_msg_wait == 3 || app.scr_msg_wait == 9 || app.scr_msg_wait == 4 || app.scr_msg_wait == 8)
				{
					cptDraw_clr(app, app.bup_not_clr);
				}
			}
			else
			{
				// Route movement runs only when no script lock, message wait, effect or menu is
				// active; otherwise the route and next position are reset.
				if (!Scr_lock_chk(app) && app.scr_msg_wait == 0 && (app.efe_draw_flg == 0 || (app.efe_draw_flg & 128) != 0) && app.mnuFlg == 0)
				{
					GSYS.route_ctrl_exec();
					if (app.sys_save[KEY_DIR_17] == 0)
					{
						app.key_pad_chg_draw = 1;
					}
					if (app.heal_auto_pha != 0 || app.riremito_pha != 0)
					{
						GSYS.route_ctrl_init(1);
						ply_next_pos_init(app);
						gameSystem.zoom_tx = gameSystem.zoom_ty = -1;
					}
				}
				else
				{
					GSYS.route_ctrl_init(1);
					ply_next_pos_init(app);
				}
				this.run_scr(app);
				// A load triggered by the script ends the frame right after run_scr, so drawing
				// does not use the replaced state.
				if (app.game_load_flg != 0)
				{
					app.game_load_flg = 0;
					break;
				}
				if (app.mnuFlg != 0 || (app.cptDrw & 5128) != 0)
				{
					app.sync_time = 90;
				}
				else if (Scr_lock_chk(app) || app.scr_msg_wait != 0)
				{
					app.sync_time = 60;
				}
			}
			this.paint_scr(app);
			this.game_end_chk(app);
			// cock_half_wait counts idle frames up to KEY_DIR_26 and resets on any movement.
			if (this.player_move_flg == 0 && this.shared_data.key_deg == -1 && !this.icade_move_key_on())
			{
				if (app.cock_half_wait < KEY_DIR_26)
				{
					app.cock_half_wait++;
				}
			}
			else if (this.shared_data.key_deg != -1 || this.icade_move_key_on() || app.ply_next_pos_x >= 0 || app.ply_next_pos_y >= 0)
			{
				app.cock_half_wait = 0;
			}
			break;
		case 47:
			GSYS.set_fps(Glb.Def.FPS);
			this.pha_btl_end_ini(app);
			break;
		case 37:
			this.pha_btl_end(app);
			break;
		case 71:
			__setColor(app, 0);
			this._fillRect(0, 0, 960, 640);
			if (app.genCnt > 0)
			{
				app.genCnt--;
				this.draw_now_loading(app, app.sysTim, icade_col_par_get());
				break;
			}
			if (app.map_op_del_flg)
			{
				if (app.scr_hensu[460] <= 0)
				{
					char_font_set(app, KEY_DIR_18);
				}
				else
				{
					char_font_set(app, USER_KEY_BUTTON_MAX);
				}
				ply_speed = 1f;
				app.map_op_del_flg = false;
				app.d_light.enabled = false;
				map_chr_img_set(app, app.scr_hensu[460]);
				LoadPlayerModelLayerEnable(app, 0);
				GSYS.game_btl_flg = false;
			}
			if (app.scr_hensu[422] == 2)
			{
				app.scr_hensu[422] = 0;
				efe_set(app, KEY_DIR_SC_DN, 5, 0, 0, 0);
			}
			app.mnuFlg = 0;
			app.selMnu = 0;
			app.map_rewrite_flg = 1;
			app.gamPha = KEY_DIR_SC_DN;
			app.bk_gamPha = KEY_DIR_SC_DN;
			this.shared_data.sys_window_flg &= -33;
			this.shared_data.key_spr_not_draw = 0;
			if (app.bk_layer_zoom != 0f)
			{
				layer_zoom[1] = app.bk_layer_zoom;
				app.bk_layer_zoom = 0f;
			}
			key_buf_clear();
			if (app.btl_shouhi_agp_num != 0)
			{
				kakin_dat_add(app, app.btl_shouhi_agp_num, 1);
				kakin_point_update(app);
				app.btl_shouhi_agp_num = 0;
			}
			// scr_flg[198] set deducts 10 points on return to the map.
			if (app.scr_flg[198] != 0)
			{
				kakin_dat_add(app, -10, 1);
				kakin_point_update(app);
				app.not_flip_cnt = 5;
			}
			break;
		case 38:
			app.gamPha = KEY_DIR_25;
			app.genCnt = 0;
			app.sftKeyChg = 0;
			app.sftKeyChg2 = 0;
			app.q_active = 0;
			app.q_active2 = 0;
			GSYS.set_fps(Glb.Def.FPS);
			FogControl.FogEnd();
			iCamera.EndMove();
			LoadPlayerModelLayerEnable(app, 0);
			goto case 39;
		case 39:
			this.pha_btl_game_over(app);
			break;
		case 82:
			app.sftKeyChg2 = 0;
			app.sftKeyChg = 3;
			app.genCnt = 0;
			app.selPos = 0;
			app.selAsk = 0;
			app.selMnu = 0;
			app.selSubMnu = 0;
			app.selectWait = 0;
			app.gamPha = 83;
			app.byeEfeReqFlg = false;
			this.shared_data.key_spr_not_draw = 1;
			syuukaku_time_err_chk(app);
			this.hard_key_init(app, KEY_DIR_SC_UP, 0, 0, 0, 0);
			for (int i = 0; i < 3; i++)
			{
				GSYS.fbx_data_read(KEY_DIR_9 + i, "bup06_object");
				// Each farm model is set up only if its object loaded; a crop value v > 0 uses
				// texture v-1.
				if (GSYS.cobj_data_obj[KEY_DIR_9 + i] != null)
				{
					if (app.scr_hensu[3696 + i] > 0)
					{
						this.makeTexture_png(146 + i, "bup06p" + (app.scr_hensu[3696 + i] - 1), 1);
					}
					else
					{
						this.makeTexture_png(146 + i, "bup06p0", 1);
					}
					GSYS.set_material(KEY_DIR_9 + i, 146 + i, 0, 99, -1, null, 0);
					this.M_postTranslate2(KEY_DIR_9 + i, 1.5f + i * -2.7f, 0f, 0f);
					this.M_postRotate2(KEY_DIR_9 + i, 0f, 180f, 0f);
					this.M_postScale(KEY_DIR_9 + i, 0.5f, 0.5f, 1f);
					app.y_anime[i] = GSYS.cobj_data_obj[KEY_DIR_9 + i].GetComponentsInChildren<Animator>()[0];
					app.y_anime[i].PlayInFixedTime("bup06_wait00", -1, this.srnd(app) % KEY_DIR_16 / 60f);
					app.y_anime[i].speed = 0.8f;
					GSYS.obj_renderer[KEY_DIR_9 + i] = GSYS.cobj_data_obj[KEY_DIR_9 + i].GetComponentsInChildren<Renderer>();
				}
				app.y_anime_type[i] = 99;
				app.y_joy_off_time[i] = 0;
				app.farm_yend_efe_wait[i] = 0;
				if (app.scr_hensu[3696 + i] > 0)
				{
					int timeLeft0 = ueki_time_get(app, i, 0);
					int timeLeft1 = ueki_time_get(app, i, 1);
					int timeLeft2 = ueki_time_get(app, i, 2);
					// All three timers at zero with a harvest flag set plays the ready animation;
					// slot 0 also switches the hard key.
					if (timeLeft0 == 0 && timeLeft1 == 0 && timeLeft2 == 0 && app.scr_hensu[3773 + i] != 0)
					{
						yousei_obj_animation_req(app, 0, i);
						app.y_anime[i].PlayInFixedTime("bup06_wait01", -1, this.srnd(app) % KEY_DIR_16 / 60f);
						if (i == 0)
						{
							this.hard_key_init(app, KEY_DIR_SC_UP, 0, 1, 0, 0);
						}
					}
				}
			}
			image_ptn_set_name_png(app, "set", KEY_DIR_SHARP, gameSystem.sys03_ptn, 501, KEY_DIR_5, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", KEY_DIR_5, null, -1, 11, KEY_ALL_WORK_IDX);
			if (this.menu_chart_check(app, 3))
			{
				this.menu_chart_init(app, 3);
			}
			this.draw_2d_req_init(app);
			this.share_btn_draw(app, -1);
			app.bk_bgm = this.shared_data.bgm_no;
			bgm_req(app, 4);
			GSYS.set_fps(Glb.Def.BFPS);
			break;
		case 83:
			this.paint_scr(app);
			this.takara_draw(app);
			this.cock_waku_draw(app, 0);
			this.share_btn_draw(app, KEY_DIR_27);
			this.takara_ctrl(app);
			break;
		case 40:
			app.gamPha = KEY_DIR_27;
			app.sftKeyChg2 = 0;
			app.sftKeyChg = 3;
			app.map_name_pha = 0;
			this.world_map_show_init(app);
			this.shared_data.key_spr_not_draw = 1;
			app.genCnt = 0;
			this.share_btn_draw(app, -1);
			break;
		case 41:
			app.sync_time = 90;
			for (int i = 0; i < app.eveChrCnt; i++)
			{
				if (app.gchr_flg[i] != 0 && (app.gchr_flg[i] & KEY_DIR_SHARP) == 0)
				{
					gchr_cnt_ctrl(app, i);
				}
			}
			this.paint_scr(app);
			this.world_map_show(app);
			this.cock_waku_draw(app, 0);
			if (app.efe_draw_flg == 0)
			{
				this.share_btn_draw(app, KEY_DIR_27);
			}
			this.world_map_ctrl(app);
			// Soft key 1 returns to the saved phase only when not opened from the catalogue; with
			// genFlg set it only clears genFlg.
			if (app.efe_draw_flg == 0 && (app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0L)
			{
				snd_req_sub(app, KEY_DIR_10, 1);
				if (app.genFlg == 0)
				{
					if (app.zukan_jump_flg == 0)
					{
						app.gamPha = app.bk_gamPha;
						app.sftKeyChg = 2;
						app.sftKeyChg2 = 5;
						app.ply_next_pos_wait = 5;
					}
					this.shared_data.key_spr_not_draw = 0;
					app.sync_time = KEY_DIR_ALL;
					image_delete(app, 1);
					app.not_flip_cnt = 1;
				}
				else
				{
					app.genFlg = 0;
				}
			}
			break;
		case 58:
			this.icade_config_init(app);
			app.gamPha = 59;
			goto case 59;
		case 59:
		{
			int baiKeep = gameSystem.draw_pos_bai_flg;
			gameSystem.draw_pos_bai_flg = 0;
			this.icade_config_ctrl(app);
			gameSystem.draw_pos_bai_flg = baiKeep;
			break;
		}
		case 14:
			this.menu_help_init(app);
			goto case 18;
		case 18:
			this.draw_title(app);
			this.menu_help_ctrl(app);
			if (app.gamPha == KEY_DIR_4)
			{
				title_menu_back(app);
				if (app.menu_act_time != 0 || app.title_menu_end_flg == 0)
				{
					this.menu_help_draw(app);
				}
				if (app.title_jump != 0)
				{
					this.cock_waku_draw(app, 0);
				}
			}
			break;
		case 17:
			this.menu_option_init(app);
			goto case 19;
		case 19:
			this.draw_title(app);
			if (app.sub_menu_flg == 0)
			{
				this.menu_option_ctrl(app);
			}
			else if (app.sub_menu_flg == 1)
			{
				this.menu_setting_ctrl(app);
			}
			if (app.gamPha == KEY_DIR_5)
			{
				title_menu_back(app);
				if (app.menu_act_time != 0 || app.title_menu_end_flg == 0)
				{
					if (app.sub_menu_flg == 0)
					{
						this.menu_option_draw(app);
					}
					else if (app.sub_menu_flg == 1)
					{
						this.menu_setting_draw(app);
					}
				}
				if (app.title_jump != 0)
				{
					this.cock_waku_draw(app, 0);
				}
			}
			break;
		case 80:
			app.selGrp = 5;
			app.selSys = 1;
			app.selAsk = 0;
			app.sftKeyChg = 4;
			app.sftKeyChg2 = 0;
			app.gamPha = 81;
			goto case 81;
		case 81:
			this.draw_title(app);
			this.kakin_chk_ctrl(app);
			if (app.gamPha == 81)
			{
				this.kakin_menu_draw(app, 0);
				this.cock_waku_draw(app, 0);
			}
			break;
		case 50:
			app.gamPha = KEY_DIR_30;
			app.sftKeyChg = KEY_DIR_4;
			app.sftKeyChg2 = 0;
			app.credit_timer = -6;
			app.credit_img_idx = 0;
			app.credit_img_idx2 = 0;
			app.credit_idx = 0;
			__setColor(app, 0);
			this._fillRect(0, 0, 960, 640);
			bgm_stop(app);
			app.genCnt = KEY_DIR_16;
			break;
		default:
			break;
		}
		this.ctrlNotifySaveNow(app);
		this.pad_chg_chk(app);
		if (this.back_draw_cnt > 0)
		{
			__setColor(app, 0);
			this._fillRect(0, 0, 960, 640);
		}
		if (app.efe_end_next_pha == -1)
		{
			app.efe_end_next_pha = 0;
		}
		// Soft labels are updated only when the requested number changes, and -1 marks no pending
		// request. Battle tutorial blocks label 6.
		if (this.soft_all_chg_chk(app) != 0)
		{
			_setSoftLabel(app, 1, gameSystem.sftKeyTbl[0]);
			_setSoftLabel(app, 0, gameSystem.sftKeyTbl[0]);
		}
		if (app.sftKeyChg != -1)
		{
			if (app.sftKeyNum != app.sftKeyChg)
			{
				_setSoftLabel(app, 0, gameSystem.sftKeyTbl[app.sftKeyChg]);
				app.sftKeyNum = app.sftKeyChg;
			}
			app.sftKeyChg = -1;
		}
		if (app.sftKeyChg2 != -1)
		{
			if (app.btl_tut_flg != 0 && app.sftKeyChg2 == 6)
			{
				app.sftKeyChg2 = 0;
			}
			if (app.sftKeyNum2 != app.sftKeyChg2)
			{
				_setSoftLabel(app, 1, gameSystem.sftKeyTbl[app.sftKeyChg2]);
				app.sftKeyNum2 = app.sftKeyChg2;
			}
			app.sftKeyChg2 = -1;
		}
		if (app.keep_data_chk_start != 0)
		{
			this.ijyou_soubi_chk(app);
		}
		this.execImgCtrl();
		// A dialog deferred to the end of the frame is drawn after input is zeroed;
		// dialog_draw_out clears once no dialog remains.
		if (this.dialog_draw_out != 0 && app.dialogFlg != 0)
		{
			app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyPad = 0L;
			this.drawDialog(app);
		}
		if (app.dialogFlg == 0)
		{
			this.dialog_draw_out = 0;
		}
	}
}
