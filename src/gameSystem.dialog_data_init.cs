using System.Text;
using UnityEngine.UI;
using System.IO;
using UnityEngine;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	// The start data of the four heroes (game_data_init). The names are not in the sources: each
	// reads as its own name.
	static string[] chr_name_tbl = { "chr_name0", "chr_name1", "chr_name2", "chr_name3" };
	static int selNumMemEula;
	// A row a hero: 0 level, 1-3 its elements (-1 none), 4-9 equipment of slots 0, 1, 2, 3, 4, 5
	// (-1 none), 10-18 skills it knows (-1 none).
	private short[][] ini_ply_data = {
		new short[] { 0, 1, -1, -1, 90, -1, -1, -1, -1, -1, 0, -1, -1, -1, -1, -1, -1, -1, -1 },
		new short[] { 0, 2, -1, -1, -1, -1, -1, -1, -1, -1, 2, -1, -1, -1, -1, -1, -1, -1, -1 },
		new short[] { 0, 3, -1, -1, -1, -1, -1, -1, -1, -1, 12, -1, -1, -1, -1, -1, -1, -1, -1 },
		new short[] { 0, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 },
	};
	// The levels of the four element slots of each hero, stored at zoku_lv_idx[slot] + chr.
	private sbyte[][] ini_zoku_data = { new sbyte[] { 1, 0, 0, 0 }, new sbyte[] { 1, 0, 0, 0 }, new sbyte[] { 1, 0, 0, 0 }, new sbyte[] { 1, 0, 0, 0 } };
	private short[] zoku_lv_idx = { 1001, 1009, 1017, 993 };
	// The gift title's colours, red to violet, and the gift text's lines, each reading as its own
	// name (the texts are not in the sources).
	private int[] rainbow_col_tbl = { 0xff0000, 0xff8000, 0xffff00, 0x00ff00, 0x00ffff, 0x0000ff, 0x8000ff };
	private string[] ptk_text = { "ptk_text0", "ptk_text1" };
	// The starting trust of each hero (scr_hensu[19 + chr]).
	private short[] default_sinraido = { 0, 0, 0, 0 };
	private int drawDialog(GameLib app)
	{
		int work;
		int drawn = 0;
		if (app.dialogFlg != 0)
		{
			drawn = 1;
			dialog(app, GTEXT.TEXT.no160);
			if ((app.joyTrg & 1024L) != 0L || (app.joyOldOffTrg & 17179869184L) != 0L)
			{
				if (app.gamPha == 13 || app.gamPha == 10)
				{
					app.not_flip_cnt = 2;
				}
				app.diaSubStr = GTEXT.TEXT.no161;
				app.diaTtlStr = GTEXT.TEXT.no162;
				work = 0;
				for (; work < 2; work++)
				{
					app.dia_sub_str[work] = GTEXT.TEXT.no163;
				}
				app.dia_sub_str_col_num = 0;
				app.dia_str_col_num = 0;
				app.map_rewrite_flg = 1;
				app.dialogFlg = 0;
				app.dialog_disp_flg = 0;
				app.joy_wait = 5L;
				app.joyTrg = 0L;	// the closing key, else next frame's joyOldOffTrg for the screen beneath
				// dialog() saved sysTim in diaTim when the dialog opened. Restoring it here means
				// time does not advance while the dialog was shown.
				app.sysTim = app.diaTim;
				if ((app.mnuFlg & 524288) != 0)
				{
					app.sftKeyChg = app.sftKeyNum;
					app.sftKeyNum = 0;
					app.sftKeyChg2 = 21;
					app.sftKeyNum2 = 21;
					sel_ctrl_init(app, 2, app.selUse, app.player_max);
					drag_ctrl_wait_set(0, 5);
				}
				else
				{
					app.sftKeyChg = app.sftKeyNum;
					app.sftKeyNum = 0;
					app.sftKeyChg2 = app.sftKeyNum2;
					app.sftKeyNum2 = 0;
					drag_ctrl_wait_set(0, 5);
					snd_req_sub(app, 24, 1);
					if (app.item_use_mode != 0)
					{
						work = 0;
						if (app.item_use_mode == 1 || app.item_use_mode == 2 || app.item_use_mode == 7)
						{
							if (item_dat_tbl[(int)app.use_item_num][0] != 20 && get_have_item_num(app, app.use_item_num, 0) != 0 || item_dat_tbl[(int)app.use_item_num][0] == 20 && get_have_item_num(app, app.use_item_num, 1) != 0)
							{
								// Item mode stays active only while the item is still held. Kind
								// 20 is counted with mode 1 of get_have_item_num.
								work = 1;
								// Kinds 41 and 42 end item use even if more remain.
								if (item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 42 || item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 41)
								{
									work = 0;
								}
								else if (app.item_use_mode == 2)
								{
									sel_ctrl_init(app, 1, app.selUse, 2);
								}
								else if (item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] >= 31 && item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] < 38 || (item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 74 || item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 75 || item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 37 || item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 71 || item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] == 70))
								{
									sel_ctrl_init(app, 1, app.selUse, app.player_max);
								}
								else
								{
									sel_ctrl_init(app, 1, app.selUse, leader_num_get(app));
								}
							}
						}
						else if (app.item_use_mode == 5 || app.item_use_mode == 6)
						{
							// Both outcomes keep item mode (work = 1). Target selection is reset
							// only when para 6 is positive and flag 1024 is clear.
							if (chr_para_get(app, app.scr_hensu[430 + app.show_chr], 6) <= 0 || (app.scr_hensu[1201 + app.scr_hensu[430 + app.show_chr]] & 1024)!=0)
							{
								work = 1;
							}
							else
							{
								work = 1;
								if (app.item_use_mode == 6)
								{
									sel_ctrl_init(app, 1, app.selUse, 2);
								}
								else
								{
									sel_ctrl_init(app, 1, app.selUse, leader_num_get(app));
								}
							}
						}
						if (work == 0)
						{
							// -8321 is ~8320, which clears bits 0x2000 and 0x80 of mnuFlg.
							app.mnuFlg &= -8321;
							app.use_item_num = -1;
							app.use_item_chr = -1;
							app.item_use_mode = 0;
							app.use_item_wait_cnt = 0;
							if (app.have_item_list_max <= 0)
							{
								app.selSys = 0;
							}
							app.sub_cock_draw_cancel_flg = 0;
						}
					}
				}
			}
		}
		return drawn;
	}
	private static string PeriodDelete(string str)
	{
		StringBuilder stringBuilder = new StringBuilder();
		StringBuilder stringBuilder2 = new StringBuilder();
		stringBuilder.Append(str);
		// Every '.' is removed. An empty input gives an empty string, and a null input throws on
		// Length.
		for (int i = 0; i < str.Length; i++)
		{
			if (stringBuilder[i] != '.')
			{
				stringBuilder2.Append(stringBuilder[i]);
			}
		}
		return stringBuilder2.ToString();
	}
	private bool isChangeEulaQuestion(GameLib app, int selNum)
	{
		bool result = false;
		// Only selections 0-2 consult eulaCheck; any other value yields false.
		if (selNum == 0 || selNum == 1 || selNum == 2)
		{
			result = GSYS.eulaCheck();
		}
		return result;
	}
	private bool CheckGatyaTicket(GameLib app)
	{
		int offset = 0;
		VersionData versionData = get_VersionData("EVENT");
		VersionData versionData2 = get_VersionData("DATE");
		if (versionData == null || versionData2 == null)
		{
			return false;
		}
		// sys_save 143 holds the last EVENT value handled, so a given event grants tickets at most
		// once. A DATE count of zero or less leaves it unchanged, so the check runs again later.
		if ((int)app.sys_save[143] < versionData.value[0])
		{
			int ticketNum = versionData2.value[0];
			// A count of 99 records the event as handled without granting anything.
			if (ticketNum == 99)
			{
				// The value is stored as sbyte, so it is truncated to 8 bits.
				app.sys_save[143] = (sbyte)(versionData.value[0] + offset);
				return false;
			}
			if (ticketNum > 0)
			{
				app.sys_save[143] = (sbyte)(versionData.value[0] + offset);
				AddTicket(app, ticketNum);
				app.ticket_num = (sbyte)ticketNum;
				return true;
			}
		}
		return false;
	}
	private void GatyaTicketPhase(GameLib app)
	{
		if ((app.joyOldOffTrg & 16384L) != 0L || (app.joyTrg & 1024L) != 0L)
		{
			snd_req_sub(app, 24, 1);
			app.ticket_num = 0;
			// The trigger bit is cleared so the next phase does not see the same press.
			app.joyTrg &= -1025L;
		}
		// This is reached in the same call that dismissed the screen, so the transition happens
		// without an extra frame.
		if (app.ticket_num <= 0)
		{
			if (selNumMemEula == 6)
			{
				app.gamPha = 6;
			}
			else
			{
				changeNextPhasePhaTit(app, selNumMemEula, false);
			}
			return;
		}
		window_draw(app, 0, 0, 960, 640, 32, 0, 100, 100);
		__setColor(app, 16776960);
		if (gameSystem.japan)
		{
			_fillRect(64, 190, 832, 2);
			_fillRect(64, 270, 832, 2);
		}
		else
		{
			_fillRect(64, 190, 832, 2);
			_fillRect(64, 252, 832, 2);
		}
		setFont(0, 40);
		// Each colour is held for two frames. The wrap at Length * 2 keeps rainbow_loop / 2 inside
		// the table.
		__setColor(app, this.rainbow_col_tbl[app.rainbow_loop / 2]);
		drawString_sub(app, GTEXT.TEXT.no166, 480, 40, 9);
		app.rainbow_loop++;
		if (app.rainbow_loop >= this.rainbow_col_tbl.Length * 2)
		{
			app.rainbow_loop = 0;
		}
		setFont(0, 20);
		__setColor(app, 16777215);
		drawStringCenter(string.Format(GTEXT.TEXT.no167, get_str_large_num(app, app.ticket_num, 1)), 480, 140);
		int lineNum = ptk_text.Length;
		int i;
		for (i = 0; i < lineNum; i++)
		{
			// Text lines start three rows (60 px) below the count line, 20 px apart. The closing
			// line sits a further 16 px lower.
			drawStringCenter(this.ptk_text[i], 480, 140 + (i + 3) * 20);
		}
		drawStringCenter(GTEXT.TEXT.no168, 480, 140 + (i + 3) * 20 + 16);
		setShadowColor(app, 0);
		draw_win_cur_area(app, 208, 536, 544, 80, 1050624, 3, 100, 14);
		drawString_sub_key(app, GTEXT.TEXT.no169, 480, 561, 9, 14);
	}
	private void changeNextPhasePhaTit(GameLib app, int selNum, bool isTitle)
	{
		if (selNum == 1)
		{
			bgm_stop(app);
			snd_stop(app, 0);
			image_delete(app, 1);
			image_delete(app, 2);
			image_delete(app, 3);
			image_delete(app, 10);
			game_load(app, 3);
			app.not_flip_cnt = 2;
		}
		else if (selNum == 3)
		{
			app.sftKeyChg = 0;
			app.selOpt = 0;
			app.selOptSta = 0;
			app.gamPha = 17;
			app.selMnu = 1;
			app.title_jump = 1;
			app.selSys = app.selGrp = 4;
		}
		else if (selNum == 4)
		{
			app.help_idx_sta = 0;
			app.help_idx = app.help_sub_idx = 0;
			app.sftKeyChg = 0;
			app.selMnu = 1;
			app.gamPha = 14;
			app.title_jump = 1;
			app.selSys = app.selGrp = 3;
		}
		else if (selNum == 2)
		{
			app.gamPha = 20;
			app.selMnu = 1;
			app.title_jump = 1;
			app.selSys = app.selGrp = 1;
		}
		else if (selNum == 5)
		{
			app.gamPha = 80;
			app.title_jump = 1;
		}
		else if (selNum == 0)
		{
			app.gamPha = 57;
			app.sftKeyChg = 3;
			icade_key_csr_init();
			sel_ctrl_init(app, 1, 1, 2);
		}
	}
	private void load_set(GameLib app, bool qflg)
	{
		for (int i = 0; i < 4; i++)
		{
			name_str_set(app, i);
		}
		name_str_set(app, 4);
		// The screen effects of the map left (its fog) and the effects still asked for (a battle
		// left for the title) end, as on the way back to the title and at a new game.
		ResetVortex();
		effect_work_init();
		app.fldNum = -1;
		app.plaNum = -1;
		app.continue_flg = 1;
		app.gamPha = 11;
		app.mini_map_pos = 255;
		app.mini_map_wait = 0;
		// These snapshot the loaded flags and variables into mem_flg and mem_hensu.
		for (int i = 0; i < 7000; i++)
		{
			app.mem_flg[i] = app.scr_flg[i];
		}
		for (int i = 0; i < 6000; i++)
		{
			app.mem_hensu[i] = app.scr_hensu[i];
		}
		app.sftKeyChg = 0;
		app.btl_jump = app.title_jump = 0;
		app.image_ptn[1] = get_ply_ptn(app, (int)app.scr_hensu[1219]);
		app.startGameTime = currentTimeMillis();
		app.suspendTime = 0L;
		app.map_name_idx = -1;
		app.map_name_idx2 = -1;
		app.map_name_cancel = 0;
		app.map_name_pha = 0;
		app.battle_flg = false;
		// A quick load (qflg) skips recording menu_sel in sys_save.
		if (!qflg)
		{
			if (app.menu_sel < 5)
			{
				app.sys_save[4] = (sbyte)app.menu_sel;
				data_idx_save(app, app.sys_save, 0, 0, 356);
			}
			if (app.bk_gamPha == 34)
			{
				app.bk_gamPha = 21;
			}
		}
		// sys_save 25 mirrors scr_flg 140; game_data_init keeps the same pairing.
		app.sys_save[25] = app.scr_flg[140];
		app.keep_data_chk_start = 1;
		app.debComIdx = 0;
		msg_rireki_init(app);
	}
	private int soft_all_chg_chk(GameLib app)
	{
		int count = 0;
		// -1 means no label change is requested.
		if (app.sftKeyChg != -1 && app.sftKeyNum != app.sftKeyChg)
		{
			count++;
		}
		if (app.sftKeyChg2 != -1 && app.sftKeyNum2 != app.sftKeyChg2)
		{
			count++;
		}
		// This returns 1 only when both soft labels still differ from their requested values.
		if (count > 1)
		{
			return 1;
		}
		return 0;
	}
	private void dialog(GameLib app, string bstr)
	{
		string text = string.Empty;
		if (app.dialogFlg == 0)
		{
			app.now_not_flip_flg = true;
			app.dialogFlg = 1;
		}
		_setSoftLabel(app, 1, string.Empty);
		_setSoftLabel(app, 0, string.Empty);
		// Any string other than the redraw word (no160, which drawDialog passes every frame) only
		// stores the text and resets the timers. Drawing happens on the redraw calls.
		if (bstr == GTEXT.TEXT.no160)
		{
			text = app.diaStr;
			app.dialog_disp_flg = 1;
		}
		else
		{
			app.diaStr = bstr;
			app.joy_wait = 5L;
			app.diaTim = app.sysTim;
			return;
		}
		int strHeight = 16;
		if (app.diaSubStr.Length > 0)
		{
			strHeight += 16;
		}
		// The text block moves up 14 px, half the 28 px line pitch, for each extra line. This
		// gives 317 for one line, 303 with a sub string, and 289 with a second sub line.
		int baseY = 317;
		int align = 0;
		if (app.diaSubStr.Length > 0)
		{
			baseY = 303;
			if (app.dia_sub_str[0].Length > 0)
			{
				baseY = 289;
			}
		}
		int color = 16777215;
		int drawX;
		int subWidth;
		int strWidth;
		// In phase 0 the dialog fills a black screen. It is left-aligned at an x that centres the
		// wider of the two strings, for example a width of 400 gives (960 - 400) / 2 = 280.
		if (app.gamPha == 0)
		{
			__setColor(app, 0);
			_fillRect(0, 0, 960, 640);
			if (app.draw_gage_flg !=0)
			{
				draw_gage(app, app.draw_gage_len);
			}
			strWidth = get_str_width(text);
			if (strHeight != 16)
			{
				subWidth = get_str_width(app.diaSubStr);
				if (strWidth < subWidth)
				{
					strWidth = subWidth;
				}
			}
			drawX = (960 - strWidth) / 2;
			__setColor(app, 16777215);
		}
		else
		{
			if (app.gamPha == 13)
			{
				gctrl_v2_ctrl_draw(app);
			}
			if (app.mnuFlg != 0)
			{
				app.cptDrw |= app.mnuFlg;
			}
			if (app.scr_hensu[462] != 0)
			{
				select_shop_item(app, (int)app.scr_hensu[462]);
			}
			cock_disp(app);
			// While suspended, the background is drawn but the dialog text is not.
			if (app.dialogSuspendWait)
			{
				return;
			}
			back_mesh_draw(app);
			if (app.dialogFlg == 1)
			{
				window_draw(app, 0, 220, 960, 216, 32, 0, 100, 100);
				// The indicator cycles through 5 patterns (366-370), changing every 4 ticks.
				draw_ptn(app, 217, 902, 366 + (int)app.diaTim / 4 % 5);
				drawX = 480;
				align = 1;
				color = 16776960;
				if (app.dia_str_col_num != 0)
				{
					align = 1;
					color = 16777215;
				}
				// -1 keeps the sub lines in the main colour that is already set.
				app.dia_sub_str_col_num = -1;
				sys_key_req(34, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
			}
			else if (app.dialogFlg == 2)
			{
				back_mesh_draw(app);
				window_draw(app, 0, 220, 960, 216, 32, 0, 100, 100);
				draw_ptn(app, 217, 902, 366 + (int)app.diaTim / 4 % 5);
				drawX = 480;
				align = 1;
				color = 16776960;
				if (app.dia_str_col_num != 0)
				{
					align = 1;
					color = 16777215;
				}
				app.dia_sub_str_col_num = -1;
				sys_key_req(34, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
			}
			else if (app.dialogFlg == 3)
			{
				back_mesh_draw(app);
				window_draw(app, 0, 220, 960, 216, 32, 0, 100, 100);
				draw_ptn(app, 217, 902, 366 + (int)app.diaTim / 4 % 5);
				drawX = 480;
				align = 1;
				color = 16776960;
				if (app.dia_str_col_num != 0)
				{
					align = 1;
					color = 16777215;
				}
				app.dia_sub_str_col_num = -1;
				sys_key_req(34, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
			}
			else
			{
				back_mesh_draw(app);
				window_draw(app, 0, 220, 960, 216, 32, 0, 100, 100);
				draw_ptn(app, 217, 902, 366 + (int)app.diaTim / 4 % 5);
				drawX = 480;
				align = 1;
				setShadowColor(app, 0);
				color = 16776960;
				if (app.dia_str_col_num != 0)
				{
					align = 1;
					color = 16777215;
				}
				app.dia_sub_str_col_num = -1;
				sys_key_req(34, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
			}
			app.diaTim += 1;
		}
		setFont(0, 20);
		__setColor(app, color);
		drawString_sub(app, text, drawX, baseY, align);
		if (strHeight != 16)
		{
			drawString_sub(app, app.diaSubStr, drawX, baseY + 28, align);
		}
		if (app.dia_sub_str_col_num == 0)
		{
			__setColor(app, 16766498);
		}
		else if (app.dia_sub_str_col_num != -1)
		{
			__setColor(app, 16777215);
		}
		for (int i = 0; i < 2; i++)
		{
			if (app.dia_sub_str[i].Length > 0)
			{
				drawString_sub(app, app.dia_sub_str[i], drawX, baseY + (i + 2) * 28, align);
			}
		}
		if (app.diaTtlStr.Length > 0)
		{
			window_draw(app, 180, 192, 600, 56, 32, 0, 100, 100);
			drawString_sub(app, app.diaTtlStr, 480, 204, 1);
		}
	}
	private void game_data_init(GameLib app)
	{
		app.plyIdx = 0;
		// Both arrays are zeroed first, so anything not set below starts at 0.
		for (int i = 0; i < 7000; i++)
		{
			app.scr_flg[i] = 0;
		}
		for (int i = 0; i < 6000; i++)
		{
			app.scr_hensu[i] = 0;
		}
		sint_set(app, app.scr_hensu, 469, 3000);
		wep_work_init(app);
		bcombo_data_init(app);
		int chr = 0;
		while (chr < 4)
		{
			app.scr_hensu[899 + chr] = (short)this.ini_ply_data[chr][0];
			app.scr_hensu[675 + chr] = -1;
			app.scr_hensu[985 + chr] = -1;
			app.scr_hensu[683 + chr] = -1;
			app.scr_hensu[691 + chr] = -1;
			app.scr_hensu[627 + chr] = -1;
			app.scr_hensu[755 + chr] = -1;
			app.scr_hensu[1025 + chr * 4] = this.ini_ply_data[chr][1];
			app.scr_hensu[1026 + chr * 4] = this.ini_ply_data[chr][2];
			app.scr_hensu[1027 + chr * 4] = this.ini_ply_data[chr][3];
			app.scr_hensu[1028 + chr * 4] = -1;
			app.scr_hensu[699 + chr] = 0;
			app.scr_hensu[1145 + chr] = 0;
			app.scr_hensu[1153 + chr] = 0;
			// Level data is set before equipment and skills. This is so chr_para_get(…, 8) below
			// reads the equipped values.
			lvup_dat_set(app, chr, 2);
			// Columns 4-9 are equipment; -1 means none. Column 4 goes to slot 0 and column 9 to
			// slot 5, with columns 5-8 going to slots 1-4.
			if (this.ini_ply_data[chr][4] >= 0)
			{
				item_soubi(app, 0, -1, chr, (int)this.ini_ply_data[chr][4], 0);
			}
			if (this.ini_ply_data[chr][9] >= 0)
			{
				item_soubi(app, 5, -1, chr, (int)this.ini_ply_data[chr][9], 0);
			}
			if (this.ini_ply_data[chr][5] >= 0)
			{
				item_soubi(app, 1, -1, chr, (int)this.ini_ply_data[chr][5], 0);
			}
			if (this.ini_ply_data[chr][6] >= 0)
			{
				item_soubi(app, 2, -1, chr, (int)this.ini_ply_data[chr][6], 0);
			}
			if (this.ini_ply_data[chr][7] >= 0)
			{
				item_soubi(app, 3, -1, chr, (int)this.ini_ply_data[chr][7], 0);
			}
			if (this.ini_ply_data[chr][8] >= 0)
			{
				item_soubi(app, 4, -1, chr, (int)this.ini_ply_data[chr][8], 0);
			}
			int idx;
			for (idx = 10; idx <= 18; idx++)
			{
				if (this.ini_ply_data[chr][idx] >= 0)
				{
					// Columns 10-18 list skills. Each one sets bit (value + 1) in the 15-short
					// field at 763 + chr * 15.
					sint_bit_set(app, app.scr_hensu, 763 + chr * 15, 15, (int)(this.ini_ply_data[chr][idx] + 1), 1);
				}
			}
			bskill_master_chk(app, chr, 2);
			sint_set2(app, app.scr_hensu, 555 + chr, 1276 + chr, chr_para_get(app, chr, 8));
			app.scr_hensu[571 + chr] = (short)((int)app.scr_hensu[579 + chr] + (int)app.scr_hensu[715 + chr] + (int)app.scr_hensu[891 + chr]);
			for (idx = 0; idx < 4; idx++)
			{
				app.scr_hensu[(int)(this.zoku_lv_idx[idx] + chr)] = (short)this.ini_zoku_data[chr][idx];
				app.scr_hensu[587 + chr + idx * 8] = 0;
			}
			if (chr < 4)
			{
				app.ply_name_tbl[chr] = gameSystem.chr_name_tbl[chr];
				name_data_set(app, app.ply_name_tbl[chr], chr);
			}
			app.scr_hensu[1174 + chr] = 2;
			app.scr_hensu[937 + chr] = 0;
			app.scr_hensu[945 + chr] = 0;
			app.scr_hensu[929 + chr] = 0;
			app.scr_hensu[1145 + chr] = 0;
			app.scr_hensu[4286 + chr] = 0;
			chr++;
		}
		chr = 4;
		// Characters 4-7 get only the empty defaults and no starting stats.
		while (chr < 8)
		{
			app.scr_hensu[675 + chr] = -1;
			app.scr_hensu[985 + chr] = -1;
			app.scr_hensu[683 + chr] = -1;
			app.scr_hensu[691 + chr] = -1;
			app.scr_hensu[627 + chr] = -1;
			app.scr_hensu[755 + chr] = -1;
			app.scr_hensu[937 + chr] = 0;
			app.scr_hensu[945 + chr] = 0;
			app.scr_hensu[929 + chr] = 0;
			app.scr_hensu[1145 + chr] = 0;
			chr++;
		}
		for (chr = 0; chr < 8; chr++)
		{
			app.scr_hensu[953 + chr] = 100;
			app.scr_hensu[961 + chr] = 30;
		}
		for (chr = 0; chr < this.default_sinraido.Length; chr++)
		{
			app.scr_hensu[19 + chr] = this.default_sinraido[chr];
		}
		for (chr = 0; chr < 4; chr++)
		{
			app.scr_hensu[4282 + chr] = -1;
		}
		// Name slot 4 reuses the name of character 3.
		app.ply_name_tbl[4] = gameSystem.chr_name_tbl[3];
		name_data_set(app, app.ply_name_tbl[4], 4);
		app.scr_hensu[409] = 0;
		app.scr_hensu[410] = 3;
		app.scr_hensu[411] = 1;
		app.scr_hensu[408] = -1;
		app.scr_hensu[4235] = -1;
		app.scr_hensu[4236] = -1;
		app.scr_hensu[4237] = -1;
		app.scr_hensu[436] = 9999;
		app.scr_hensu[454] = 9999;
		app.scr_hensu[460] = 1;
		app.scr_flg[140] = 0;
		app.sys_save[25] = app.scr_flg[140];
		// sys_save is written at once, so flag 140 being reset is stored even before the first
		// save.
		data_idx_save(app, app.sys_save, 0, 0, 356);
		app.scr_hensu[421] = 1;
		app.scr_hensu[1275] = app.scr_hensu[421];
		app.scr_hensu[1248] = 1;
		sint_bit_set(app, app.scr_hensu, 473, 3, 1, 1);
		chr = 0;
		while (chr < 6)
		{
			// All six party slots start empty (-1) except slot 0, so the party begins with
			// character 0 alone.
			app.scr_hensu[430 + chr] = -1;
			app.scr_hensu[1211 + chr] = -1;
			chr++;
		}
		for (chr = 0; chr < 40; chr++)
		{
			app.scr_hensu[1396 + chr] = 2;
			app.scr_hensu[1436 + chr] = 50;
		}
		app.scr_hensu[430] = 0;
		app.scr_hensu[1211] = 0;
		app.encounter_init_flg = 1;
		app.scr_hensu[271] = 99;
		app.scr_hensu[420] = -1;
		app.scr_hensu[927] = -1;
		app.scr_hensu[554] = 0;
		app.scr_hensu[923] = 100;
		app.scr_hensu[1161] = 0;
		have_item_list_init(app);
		effect_work_init();
		app.scr_flg[60] = 1;
		app.scr_flg[101] = 0;
		app.keep_data_chk_start = 1;
		app.ship_chk_cancel = 0;
		app.gchr_talk_id = -1;
		if (app.sys_save[140] != 0 && get_have_item_num(app, 364, 0) == 0)
		{
			item_chk(app, 364, 1);
		}
		if (GetTicket(app) != 0)
		{
			item_dat_set2(app, 368, GetTicket(app));
		}
		if (app.sys_save[193] != 0)
		{
			item_dat_set2(app, 387, (int)app.sys_save[193]);
		}
		rireki_trophy_housyuu_init(app);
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
		app.scr_flg[133] = 99;
		// Flag 185 is 2 when crack_flg is set, otherwise 1 when sys_save 32 is set, otherwise 0.
		if (this.shared_data.crack_flg != 0)
		{
			app.scr_flg[185] = 2;
		}
		else if (app.sys_save[32] != 0)
		{
			app.scr_flg[185] = 1;
		}
		app.scr_flg[137] = 1;
		app.scr_flg[177] = 1;
		shop_random_wep_reset(app);
		app.quest_clear_num = 0;
		app.quest_clear_num2 = 0;
	}
	private void save_item_make(GameLib app)
	{
		int[] slotBase = new int[]
		{
			0,
			5
		};
		sbyte[] flgBuf = new sbyte[7000];
		short[] hensuBuf = new short[6000];
		for (int i = 0; i < 5; i++)
		{
			int slot;
			if (i < 3)
			{
				app.menu_one_page_data[i] = string.Format("File {0}", get_str_large_num(app, i + 1, 1));
				slot = slotBase[0] + i;
			}
			else
			{
				app.menu_one_page_data[i] = string.Format("File {0}", get_str_large_num(app, i + 1, 1));
				slot = slotBase[1] + (i - 3);
			}
			// Summary rows 0-2 read slots 0-2 and rows 3-4 read slots 5-6. The data index is
			// always 2 + slot, so row 4 reads index 8.
			if (data_idx_load(app, app.any_buff, 2 + slot, 19000) > 0)
			{
				// The buffer holds the 7000 flag bytes first, then 6000 shorts starting at byte
				// 7000. This is the same split as scr_flg and scr_hensu.
				data_move_byte2byte(flgBuf, app.any_buff, 0, 0, 7000);
				data_move_byte2short(hensuBuf, app.any_buff, 0, 7000, 6000);
				// Bit 0 marks the slot as used, and bits 1-2 keep the low two bits of hensu 371.
				// For example, 3 gives 1|6 = 7 and 5 gives 1|(10&6) = 3.
				app.sav_tmp_dat[i][0] = (short)(1 | (int)hensuBuf[371] << 1 & 6);
				app.sav_tmp_dat[i][1] = (sbyte)hensuBuf[421];
				app.sav_tmp_dat[i][105] = (sbyte)hensuBuf[407];
				app.sav_tmp_dat[i][2] = hensuBuf[445];
				// Minutes go in the high byte and the remainder in the low byte. For example, 135
				// gives 2<<8 | 15 = 527.
				app.sav_tmp_dat[i][3] = (short)((int)(hensuBuf[446] / 60) << 8 | (int)hensuBuf[446] % 60);
				app.sav_tmp_dat[i][4] = hensuBuf[926];
				app.sav_tmp_dat[i][5] = 0;
				app.sav_tmp_dat[i][6] = hensuBuf[469];
				app.sav_tmp_dat[i][7] = hensuBuf[470];
				app.sav_tmp_dat[i][125] = hensuBuf[416];
				app.sav_tmp_dat[i][126] = hensuBuf[417];
				app.sav_tmp_dat[i][122] = hensuBuf[409];
				app.sav_tmp_dat[i][123] = hensuBuf[410];
				app.sav_tmp_dat[i][124] = hensuBuf[411];
				app.sav_tmp_dat[i][121] = flgBuf[140];
				for (int j = 0; j < 6; j++)
				{
					app.sav_tmp_dat[i][8 + j] = hensuBuf[430 + j];
					int chr = app.sav_tmp_dat[i][113 + j] = hensuBuf[1211 + j];
					if (chr >= 0)
					{
						app.sav_tmp_dat[i][16 + j] = hensuBuf[899 + chr];
						sint_set2(app, app.sav_tmp_dat[i], 24 + j, 89 + j, sint_get2(app, hensuBuf, 555 + chr, 1276 + chr));
						app.sav_tmp_dat[i][32 + j] = hensuBuf[571 + chr];
						app.sav_tmp_dat[i][40 + j] = hensuBuf[1201 + chr];
						sint_set2(app, app.sav_tmp_dat[i], 48 + j, 97 + j, sint_get2(app, hensuBuf, 563 + chr, 1284 + chr) + sint_get2(app, hensuBuf, 707 + chr, 1292 + chr) + sint_get2(app, hensuBuf, 883 + chr, 1300 + chr));
						// This is the same three-way sum that game_data_init stores at 571 + chr.
						app.sav_tmp_dat[i][56 + j] = (short)((int)hensuBuf[579 + chr] + (int)hensuBuf[715 + chr] + (int)hensuBuf[891 + chr]);
					}
					app.sav_tmp_dat[i][64 + j] = hensuBuf[19 + chr];
				}
				for (int k = 0; k < 8; k++)
				{
					// Each name takes a 20-byte record: a length byte followed by that many UTF-8
					// bytes.
					byte[] nameBytes = new byte[(int)flgBuf[1272 + k * 20]];
					for (int j = 0; j < nameBytes.Length; j++)
					{
						nameBytes[j] = (byte)flgBuf[1272 + k * 20 + 1 + j];
					}
					app.sav_tmp_dat_name[i][k] = Encoding.UTF8.GetString(nameBytes);
				}
			}
			else
			{
				// An empty slot is marked by element 0 being 0. The other fields keep whatever the
				// previous call left, apart from these three.
				app.sav_tmp_dat[i][0] = 0;
				app.sav_tmp_dat[i][1] = 28;
				app.sav_tmp_dat[i][105] = 0;
				app.sav_tmp_dat[i][121] = 1;
			}
		}
	}
}
