/*
 * Runs three menu screens: a settings screen that moves and sizes a standing picture, a help
 * viewer with a topic grid and scrolling pages, and the set-up of the held-item list. Each screen
 * is a ctrl, draw and ret trio. Each ctrl reads input bits from app only when menu_act_time is 0
 * and title_menu_end_flg is clear. The screens share GameLib fields and use them differently:
 * selEqu and genCnt are picture offsets in settings, while in help genCnt is a scroll acceleration
 * and help_idx_sta is the scroll position, with the ctrl limits counting 30 units per line. The
 * help screen moves between topic choice (sys_menu_pha 0) and page reading (phase 1); entering
 * phase 1 loads up to two images and leaving it deletes them.
 */
using System;
using System.Text;
using System.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class gameSystem
{
// Fields first used in this file (their declarations were missing).
// The 10 help topics' names and pages of 16 lines (a page shows 15 and scrolls), each line
// reading as its own name (the texts are not in the sources).
string[][] help = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 10), t => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 16), l => "help" + t + "_" + l))));
/// <summary>
/// Labels for the ten topic buttons; they pass through get_pname_chg before drawing.
/// </summary>
static string[] help_head = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 10), t => "help_head" + t));

/***********/
/* オプション */
/***********/
//　他のwindowと共存しないので、tmp領域を使わず、bitmap直接情報を格納する



private short[] help_ptn = new short[6];
/// <summary>
/// A row is chosen by the last two digits of a '#' code in a help line. Column 0 is a pattern base,
/// and a negative base draws nothing. Column 1 is x, and column 2 is added to the line's y.
/// Example: "#100" picks row 0 and draws pattern 24 + 1 * 60 = 84 at x 10, y + 88.
/// </summary>
private short[][] help_ptn_tbl = new short[][]{
	new short[]{ /* 1 */ 24, 10, 88, 0, 0, 0 },
	new short[]{ /* 2 */ -3, 10, 88, 0, 0, 0 },
	new short[]{ /* 3 */ 30, 10, 88, 0, 0, 0 },
	new short[]{ /* 4 */ -3, 10, 88, 0, 0, 0 },
	new short[]{ /* 5 */ -1, 10, 88, 0, 0, 0 },
	new short[]{ /* 6 */ -1, 10, 88, 0, 0, 0 }, // たごさく
	new short[]{ /* 7 */ -1, 10, 88, 0, 0, 0 },
	new short[]{ /* 8 */ 33, 10, 88, 0, 0, 0 },
	new short[]{ /* 9 */ -1, 10, 88, 0, 0, 0 },
};

//読み込んであるグラフィックのID(必ず拡張子はpngになる)
private short[] help_img_tbl = new short[]{
	780, 781,	// リプレイ保存方法
	790, 791,	// リプレイ再生画面の見方
	792, -1,	// 再生速度の変更
	782, 783,	// バトルチャレンジとは
	784, 785,	// レアプレイヤーの扱い方
	786, 787,	// ドラフトのやり方
	788, 789,	// 育成システム
	778, 779,	// 受付・もらえるアイテム
	794, -1,	// リプレイを保存
	796, 797,	// タグリーグ
};

/// <summary>
/// Colours for '%C' codes in '&amp;' help lines; the single digit after 'C' indexes this table.
/// </summary>
private int[] col_tbl = new int[]{
	0xffffff, // 白
	0xff0000, // 赤
	0xff8800, // オレンジ
	0x4600bd,	// 紫
	0x4bedff,	// 青
	0x4bedff,	// 水色
};

/// <summary>
/// Two lines per topic, read at help_sub_idx * 2 and help_sub_idx * 2 + 1 and drawn above the topic
/// grid.
/// </summary>
private string[] help_head_setumei = new string[]{ /* 見出し下の説明*/
	"「@3攻撃@0」に注目を集めつつ、「@2育成@0」の成長＋１",	
	"「@4守備@0」に注目を集めつつ",
	"「@2たごさく@0」の成長＋２",
	"自動回復",
	"「@1体力@0」に注目を集めつつ",
	"任意のプレイヤー数で自動試合",
	"項目の使用変更, 記念日の設定no354",
	"関連付けと構造化",
	"GTISTAR最終日から出場を募集",
	"ポイントを20上げる",
	"help_head_setumei10", "help_head_setumei11",	// topics 5-9: their lines are not in the sources, each reads as its own name
	"help_head_setumei12", "help_head_setumei13",
	"help_head_setumei14", "help_head_setumei15",
	"help_head_setumei16", "help_head_setumei17",
	"help_head_setumei18", "help_head_setumei19",
};
 
#region Menu設定画面
/*=========================================*/
/** Menu設定画面 */
/*=========================================*/
private void menu_setting_ctrl( GameLib app ) //★
{
	int no, kaizo_spr_w, kaizo_spr_h;
	// Set when a touch release confirms a choice; it then forces the choice branch below, even in
	// move mode.
	int on_game_touch = 0;
	// Base position of the picture; selEqu and genCnt are offsets from (pt_addr, pt_addr_y). The
	// clamps below keep the picture inside a 426-wide, 440-tall box whose top-left is (KEY_DIR_30,
	// 170).
	int pt_addr = KEY_DIR_30;
	int pt_addr_y = 340;

	if (app.menu_act_time == 0)
	{
		if (app.title_menu_end_flg == 0)
		{
			if (app.selGrp != 0 || app.title_jump != 0)	// menu stack exist
			{
				// 項目選択中 && 選択リストキーon
				if ((app.joyCnt & (DEF_KEY_MOVE | _KEY_DIR_SELECT)) == 0 &&
				   (app.joyOldOffTrg & 245760L) != 0)
				{
					// The released key is mapped to a choice index. A tap on a new choice moves
					// the cursor, with a sound when touch_mode is 0 and as a confirm otherwise. A
					// tap on the current choice always confirms.
					no = get_sc_key_idx(app.joyOldOffTrg & 245760L);
					if (no != app.selAsk)
					{
						app.selAsk = no;
						//タッチモードなら即決定
						if (touch_mode == 0) 
						{
							snd_req_sub(app, KEY_DIR_9, 1);
						}
						else 
						{
							on_game_touch = 1;
						}
					}
					else
					{
						on_game_touch = 1;
					}
				}

				//タッチ処理
				if((app.joy & _KEY_DIR_ANA_ALL2) != 0 || (app.selItm != 0 && (app.joy & DEF_KEY_MOVE) != 0))// タッチ処理
				{
					// Picture size from system image 2, shrunk by KEY_ALL_WORK_IDX percent under
					// the same condition the draw code uses, so the clamps match the drawn size.
					kaizo_spr_w = get_sys_image_size(2, 0);
					kaizo_spr_h = get_sys_image_size(2, 1);
					
					//立ち絵未改造かつ、表示倍率を縮小
					if(app.sys_save[KEY_DIR_14] == 3 || app.sys_save[KEY_DIR_28] == 1)
					{
						kaizo_spr_w = kaizo_spr_w * KEY_ALL_WORK_IDX / 100;
						kaizo_spr_h = kaizo_spr_h * KEY_ALL_WORK_IDX / 100;
					}
				
					if((app.joy & _KEY_DIR_ANA_ALL2) != 0)
					{
						// Touch input centres the picture on the touch point: offset = touch -
						// half size - base. The y value also takes off screen_ofy twice.
						app.selEqu = shared_data.analog_gage_x_w[1] - (kaizo_spr_w / 2) - pt_addr;
						app.genCnt = shared_data.analog_gage_y_w[1] - (kaizo_spr_h / 2) - pt_addr_y - screen_ofy * 2;
					}
					else
					{
						// Held direction bits move by 10 + selUse, and selUse grows each frame up
						// to 10. Steps run 10, 11, 12 … up to 20 and fall back once selUse is
						// reset when no move key is held.
						if((app.joy & 1L) != 0)
						{
							app.genCnt -= 10 + app.selUse;
							app.selUse ++;
							if(app.selUse > 10)
							{
								app.selUse = 10;
							}
						}
						if((app.joy & 8L) != 0)
						{
							app.genCnt += 10 + app.selUse;
							app.selUse ++;
							if(app.selUse > 10)
							{
								app.selUse = 10;
							}
						}
						if((app.joy & 128L) != 0)
						{
							app.selEqu -= 10 + app.selUse;
							app.selUse++;
							if(app.selUse > 10)
							{
								app.selUse = 10;
							}
						}
						if((app.joy & 64L) != 0)
						{
							app.selEqu += 10 + app.selUse;
							app.selUse++;
							if(app.selUse > 10)
							{
								app.selUse = 10;
							}
						}
					}


					// Example: with pt_addr equal to KEY_DIR_30, selEqu is held between 0 and 426
					// - width. genCnt is held between 170 - 340 = -170 and 610 - 340 - height.
					if(pt_addr + app.selEqu < KEY_DIR_30)
					{
						app.selEqu = KEY_DIR_30 - pt_addr;
					}
					else if(pt_addr + app.selEqu + kaizo_spr_w > KEY_DIR_30 + 426)
					{
						app.selEqu = KEY_DIR_30 + 426 - pt_addr - kaizo_spr_w;
					}
					if(pt_addr_y + app.genCnt < 170)
					{
						app.genCnt = 170 - pt_addr_y;
					}
					else if(pt_addr_y + app.genCnt + kaizo_spr_h > 170 + 440)
					{
						app.genCnt = 170 + 440 - pt_addr_y - kaizo_spr_h;
					}

				}
				else if(app.selItm == 0 || on_game_touch == 1)//選択肢
				{
					// Choices: 0 accepts the position, 1 resets it, 2 steps sys_save[KEY_DIR_30]
					// and 3 steps sys_save[141].
					if((app.joyTrg & _KEY_DIR_SELECT) != 0 || on_game_touch == 1)
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						if(app.selAsk == 0)	// YES
						{
							app.genFlg = 1;
							// From the title flow the position is applied and saved right away,
							// along with sys_save. Otherwise genFlg makes menu_setting_ret apply
							// and save it before closing.
							if(app.title_jump != 0)
							{
								app.genFlg = 0;
								app.sub_menu_flg = 0;
								app.selItm = 0;
								app.selUse = 0;
								key_pos_chg(app.selEqu, app.genCnt);
								key_pos_save(app, app.selEqu, app.genCnt);
								data_idx_save(app, app.sys_save, 0, 0, 356);
								app.selEqu = app.genCnt = 0;
								
							}
							else
							{
								app.selItm = 0;
								app.selUse = 0;
								menu_setting_ret(app);
							}
						}
						else if(app.selAsk == 1) // No.2初期設定
						{
							app.selEqu = 0;
							app.genCnt = 0; // 初期位置へ戻す
							app.sys_save[KEY_DIR_30] = 100;
							app.sys_save[141] = 100;
							
							
							//デフォルトで縮小
							if(app.sys_save[KEY_DIR_14] == 3 || app.sys_save[KEY_DIR_28] == 1)
							{
								// When scaled down, the reset position places the picture's bottom
								// edge on y 610: genCnt = 610 - (340 + scaled height).
								app.genCnt = 170 + 440 - (340 + get_sys_image_size(2, 1) * KEY_ALL_WORK_IDX / 100); // 初期位置へ戻す
							}
						}
						else if(app.selAsk == 2)	// No.3
						{
							// Steps by 10 and wraps past 100 back to 10, giving 90, 100, 10, 20 …;
							// each change is saved at once.
							app.sys_save[KEY_DIR_30] += 10;
							if(app.sys_save[KEY_DIR_30] > 100)
							{
								app.sys_save[KEY_DIR_30] = 10;
							}
							
							data_idx_save(app, app.sys_save, 0, 0, 356);
						}
						else // No.4
						{
							app.sys_save[141] += 10;
							if(app.sys_save[141] > 100)
							{
								app.sys_save[141] = 10;
							}
							data_idx_save(app, app.sys_save, 0, 0, 356);
						}
					}
					else if((app.joyCnt & 128L) != 0)	/* sft key down */
					{
						snd_req_sub(app, KEY_DIR_9, 1);
						// Bit 128 enters move mode (selItm 1), in which direction keys shift the
						// picture.
						app.selItm = 1;
					}
					else if((app.joyCnt & 9L) != 0)// カーソル移動
					{
						snd_req_sub(app, KEY_DIR_9, 1);
						if((app.joyCnt & 8L) != 0)
						{
							// Bits 8 and 1 move the cursor down and up over the four choices,
							// wrapping 3 to 0 and 0 to 3.
							app.selAsk ++;
							if(app.selAsk > 3)
							{
								app.selAsk = 0;
							}
						}
						else
						{
							app.selAsk --;
							if(app.selAsk < 0)
							{
								app.selAsk = 3;
							}
						}
					}
				}
				else // reset analog offset
				{
					if((app.joy & DEF_KEY_MOVE)  == 0)
					{
						app.selUse = 0;
					}
				}
				
				
			}
		}

		
	} /* no delay */
	
	// In the title flow, once the end flag is set, this screen clears its state and hands the
	// frame to menu_option_ctrl.
	if(app.title_jump != 0 && app.menu_act_time == 0)
	{
		if(app.title_menu_end_flg != 0)
		{
			app.sub_menu_flg = 0;
			app.genFlg = 0;
			app.genCnt = 0;
			menu_option_ctrl(app); //★
		}
		else
		{
			//メニューのみ抜ける
			if((app.joyTrg & _KEY_DIR_SOFT1) != 0)
			{
				if((app.joyTrg & _KEY_DIR_SOFT1) == 0)
				{
					snd_req_sub(app, KEY_DIR_10, 1);
					app.title_menu_end_flg = 1;
				}
				else
				{
					snd_req_sub(app, KEY_DIR_10, 1);
					// A soft-key press first leaves move mode. A second press clears the offsets
					// and sub_menu_flg without saving.
					if(app.selItm != 0)
					{
						app.selItm = 0;
					}
					else
					{
						app.genFlg = 0;
						app.genCnt = 0;
						app.selEqu = 0;
						app.sub_menu_flg = 0;
					}
				}
			}
		}
	}
}

private void menu_setting_draw( GameLib app ) //★
{
	int x_base = 960 / 2;
	int x, y, adr, i;

	// Labels of the two lower buttons, which are choices 0 and 1.
	string[] str_wk = new string[]{GTEXT.TEXT.no5193, GTEXT.TEXT.no5194};
	/* window */
	window_draw(app, 0, 0, 960, 96, 8, 0, 100, 100);
	window_draw(app, 476, 96, 474, 428, KEY_DIR_18, 0, 100, 100);

	//立ち絵

	fillRectRGB(KEY_DIR_30 - disp_size_ofs + iPhoneXCenter0Get() / 2, 170 + screen_ofy, 440, 440, -855694593, 0, 1); // color blacklist3

	// The picture is placed at base plus offsets, as in the ctrl, shifted for screen centring by
	// disp_size_ofs and half of iPhoneXCenter0Get.
	x = (KEY_DIR_30 + app.selEqu) - disp_size_ofs + iPhoneXCenter0Get() / 2;
	y = (340 + app.genCnt)+screen_ofy;
	// Drawing scale in percent; it shrinks under the same condition as the ctrl's size check.
	adr = 100;

	if(app.sys_save[KEY_DIR_14] == 3 || app.sys_save[KEY_DIR_28] == 1)
	{
		adr = adr * KEY_ALL_WORK_IDX / 100;
	}
	
	SprReqSub(shared_data.sys_tex_font[2],
				x, y,
				-1, -1, -1, -1,
				0, 0, adr, adr, 0, -1, 0, 
				app.sys_save[KEY_DIR_30], 100);

	
	//タッチ情報を更新
	sys_key_req(KEY_DIR_ANA_ALL2, KEY_DIR_30 - disp_size_ofs + iPhoneXCenter0Get() / 2, 170 + screen_ofy, 440, 440, 1, 2);
	
	//立ち絵横オフセット
	draw_ptn_sub2(app, 87, KEY_DIR_30, 96, 100, 100, 0, app.sys_save[141], 100, 0, 0, 0, 0, 0, 0);

	/* font */
	__setColor(app, 0xFFFFFF);
	setShadowColor(app, 0x000000);
	drawString_sub(app, GTEXT.TEXT.no5195, 710, 116, 1);
	drawString_sub(app, GTEXT.TEXT.no5196, 710, 232, 1);

	// No.3
	i = 2048;
	x = 1;
	__setColor(app, 0xFFFFFF);
	setShadowColor(app, 0x000000);
	// A choice is highlighted only when the cursor is on it, sys_save[KEY_DIR_17] is nonzero and
	// move mode is off. The 0x100000 flag is ORed in and the text turns yellow. The two lower
	// buttons use the same rule.
	if(app.selAsk == 2 && app.sys_save[KEY_DIR_17] != 0 && app.selItm == 0)
	{
		i |= 0x100000;
		__setColor(app, 0xFFFF00);
	}
	
	draw_win_cur_area(app, 614, 151, 208, 70, i, x, 100, 16);
	// The label shows the current stepped value of sys_save[KEY_DIR_30]; the next label does the
	// same for sys_save[141].
	drawString_sub_key(app, GTEXT.TEXT.no5197 + get_str_large_num(app,app.sys_save[KEY_DIR_30],1)
		+ GTEXT.TEXT.no5198, 718, 176, x, 16);
	
	// No.4
	i = 2048;
	x = 1;
	__setColor(app, 0xFFFFFF);
	if(app.selAsk == 3 && app.sys_save[KEY_DIR_17] != 0 && app.selItm == 0)
	{
		i |= 0x100000;
		__setColor(app, 0xFFFF00);
	}
	draw_win_cur_area(app, 614, 268, 208, 70, i, x, 100, 17);
	drawString_sub_key(app, GTEXT.TEXT.no5199 + get_str_large_num(app, app.sys_save[141],1) 
		+ GTEXT.TEXT.no5200, 718, 292, x, 17);

	__setColor(app, 0xFFFFFF);
	drawString_sub(app, GTEXT.TEXT.no5201, x_base, 12, 9);
	drawString_sub(app, GTEXT.TEXT.no5202, x_base, 40, 9);
	for(i = 0; i < 2; i ++)
	{
		x = 564;
		// The two buttons sit at y 351 and 431 with key ids 14 and 15; the upper pair use ids 16
		// and 17.
		y = 327 + i * 80 + 24;
		
		adr = 2048;
		__setColor(app, 0xFFFFFF);
		if(i == app.selAsk && app.sys_save[KEY_DIR_17] != 0 && app.selItm == 0)
		{
			adr |= 0x100000;
			__setColor(app, 0xFFFF00);
		}
		draw_win_cur_area(app, x, y, 310, 70, adr, 1, 100, 14 + i);
		drawString_sub_key(app, str_wk[i], x + 155, y + 25, 1, 14 + i);
	}
}

/// <summary>
/// A back press leaves move mode first. Otherwise the position is applied and saved only if genFlg
/// was set by accepting, then the state is cleared and the menu closed.
/// </summary>
private void menu_setting_ret( GameLib app ) //★
{
	if(app.selItm != 0) // 戻る
	{
		app.selItm = 0;
	}
	else
	{
		if(app.genFlg != 0)
		{
			key_pos_chg(app.selEqu, app.genCnt);
			key_pos_save(app, app.selEqu, app.genCnt);
		}
		app.genFlg = 0;
		app.genCnt = 0;
		app.selEqu = 0;
		/* 終了 */
		kill_menu();
	}
}
#endregion
 
	#region Menuヘルプ
	/*=========================================*/
	/** menuヘルプ					          - */
	/*=========================================*/
	private void menu_help_init(GameLib app) //★
	{
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;

		// Opening always starts at topic 0 with the page scrolled to the top.
		app.help_sub_idx = app.help_idx = 0;
		app.help_idx_sta = 0;
		app.selGrp = 3;	/* メニュー情報 */
		/* 個別指定でタイムアウトしない用にしてあります */
		GSYS.res_unload_req_flg = 1;	/* リソースUNLOAD解禁 */
		// From the in-game menu the trio is registered with add_menu. From the title screen it
		// switches gamPha instead, and the title branch of menu_help_ctrl handles the exit.
		if(app.title_jump == 0)
		{
			add_menu(this.menu_help_ctrl, this.menu_help_draw, this.menu_help_ret);
			app.sub_cock_draw_cancel_flg = 1; // 裏番組にCOCKを描画させない
		}
		else
		{
			app.sftKeyChg2 = KEY_DIR_17;
			app.gamPha = KEY_DIR_4;
		}
		
		//メニューの初期化
		sel_ctrl_sub_init(app, 2, app.help_sub_idx, 10, 2, 1);

		// Phase 0 is the topic grid; help_idx_ana_y -1 marks no drag in progress.
		app.sys_menu_pha = 0 ;
		app.help_idx_ana_y = -1;
		app.help_idx_ana_spd = 0;

		app.genCnt = 0;

	}
	private void menu_help_ctrl( GameLib app ) //★
	{
		// button blocks sel_ctrl on the frame a touch moved the highlight. In phase 0, is_default
		// means confirm; in phase 1 it encodes page up (1), page down (2), line up (3) and line
		// down (4).
		int button = 0;
		int is_default = 0;
		if (app.menu_act_time == 0)
		{
			if (app.title_menu_end_flg == 0)
			{
				if (app.selGrp != 0 || app.title_jump != 0) /* 項目選択があってから操作可能 */
				{
					if(app.sys_menu_pha == 0)
					{
						// touch ctrl
						if ((app.joyOldOffTrg & (DEF_KEY_MOVE | _KEY_DIR_SELECT)) == 0 &&
							(app.joyOldOffTrg & 16760832L) != 0)
						{
							int curUp;
							// A tap on the highlighted topic confirms it. A tap on another topic
							// moves the highlight and re-initialises the selector to it.
							curUp= get_sc_key_idx(app.joyOldOffTrg & 16760832L);
							if(curUp == app.help_sub_idx)
							{
								is_default = 1;
							}
							else
							{
								snd_req_sub(app, KEY_DIR_9, 1);	/* SE */
								app.help_sub_idx = (sbyte)curUp;
								sel_ctrl_sub_init(app, 2, app.help_sub_idx, 10, 2, 1);
								button = 1;
							}
						}
					
						if (button == 0) /* 項目選択中 */
						{
							if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || is_default != 0)
							{
								/* 選択肢の動作 */
								snd_req_sub(app, KEY_DIR_10, 1);
								// Entering a topic resets scroll and inertia. It then loads the
								// topic's image pair from help_img_tbl[idx * 2] and [idx * 2 + 1],
								// skipping the second when it is -1. Example: topic 2 loads only
								// 792.
								app.sys_menu_pha = 1;
								app.help_idx = 0;
								app.help_idx_sta = 0;
								app.help_idx_ana_spd = 0;
								
								
								image_ptn_set_name_png(app, "set", KEY_DIR_26, help_ptn, 1458, help_img_tbl[app.help_sub_idx * 2 + 0], KEY_ALL_WORK_IDX);

	
								if(help_img_tbl[app.help_sub_idx * 2 + 1] != -1)
								{
									
									image_ptn_set_name_png(app, "set", KEY_DIR_27, help_ptn, 1518, help_img_tbl[app.help_sub_idx * 2 + 1], KEY_ALL_WORK_IDX);

								}
							}
							else
							{
								app.help_sub_idx = (sbyte)sel_ctrl(app);
							}
						}
					}
					else
					{
						// Page and line keys are read only while no move or select key is held.
						if((app.joyCnt & (DEF_KEY_MOVE | _KEY_DIR_SELECT)) == 0)
						{
							if((app.joyTrg & _KEY_DIR_4) != 0)
							{
								is_default = 1; //(ページ上へ)
							}
							else if((app.joyTrg & _KEY_DIR_5) != 0)
							{
								is_default = 2; //(ページ下へ)
							}
							else if((app.joyCnt & _KEY_DIR_SC_UP) != 0 || IsButtonDownSoftKey(104, true))
							{
								is_default = 3; //(上へ)
							}
							else if((app.joyCnt & _KEY_DIR_SC_DN) != 0 || IsButtonDownSoftKey(105, true))
							{
								is_default = 4; //(下へ)
							}
							
						}
						
						int type, area, start_pos, now_pos, pass_x, pass_y;


						// drag_ctrl gives the drag distance in now_pos and an area code used for
						// flicks.
						area = drag_ctrl(0, out start_pos, out now_pos, out pass_x, out pass_y, out type, true, 7, 6);
				
						if(now_pos != 0 || app.help_idx_ana_spd != 0)
						{
							// Inertia speed is fixed-point, with 65535 standing for one unit per
							// frame.
							if(app.help_idx_ana_spd != 0)
							{
								// A new touch stops the inertia and re-anchors the drag at the
								// current scroll.
								if(drag_start_y[ 0 ] != -1)
								{
									app.help_idx_ana_y = 0;
									app.help_idx_sta_bk = app.help_idx_sta;
									app.help_idx_ana_spd = 0;
								}
								else
								{
									// Scroll moves by the speed's whole units with the sign
									// flipped, then the speed decays to 85% and stops within ±5.
									// Example: -35 units scrolls +35, then about -29.75 gives +29,
									// then +25, and so on.
									app.help_idx_sta += (short)((app.help_idx_ana_spd * -1) / 65535);
									app.help_idx_ana_spd = app.help_idx_ana_spd * 85 / 100;
									
									if(app.help_idx_ana_spd / 65535 <= 5 && app.help_idx_ana_spd / 65535 >= -5)
									{
										app.help_idx_ana_spd = 0;
									}
								}
							}
							else
							{

								// The drag distance is negated. The first drag frame records the
								// anchor in help_idx_sta_bk, and later frames set scroll to anchor
								// + distance.
								now_pos *= -1;
								
								if(app.help_idx_ana_y == -1)
								{
									app.help_idx_ana_y = 0;
									app.help_idx_sta_bk = app.help_idx_sta;
									app.help_idx_ana_spd = 0;
									
								}
								else
								{
									app.help_idx_sta = (short)(app.help_idx_sta_bk + now_pos);
									// Flick areas 6 to 9 give speeds of -20 to -65 units, which
									// scroll forward; areas 14 to 17 give +20 to +65, which scroll
									// back.
									if(area >= 6 && area <= 9)
									{
										app.help_idx_ana_spd = - (20 + (area - 6) * 15) * 65535;
									}
									else if(area >= 14 && area <= 17)
									{
										app.help_idx_ana_spd = (20 + (area - 14) * 15) * 65535;
									}
								}
							}
							
							// Scroll is held between 0 and (Length - 15) * 30. At either end the
							// inertia stops and the drag start is reset, so the next drag
							// re-anchors.
							if(app.help_idx_sta < 0)
							{
								app.help_idx_sta = 0;
								app.help_idx_sta_bk = app.help_idx_sta;
								app.help_idx_ana_spd = 0;
								drag_ctrl_start_pos_set(0, 0, 0);
								
							}
							else if(app.help_idx_sta > (help[app.help_sub_idx].Length - 15) * 30)
							{
								app.help_idx_sta = (short)((help[app.help_sub_idx].Length - 15) * 30);
								app.help_idx_sta_bk = app.help_idx_sta;
								app.help_idx_ana_spd = 0;
								drag_ctrl_start_pos_set(0, 0, 0);
							}
						}
						else
						{
							app.help_idx_ana_y = -1;
							if((app.joy & _KEY_DIR_ANA_ALL3) != 0)
							{
								int size, pos;
							  	
								// The bar position out of 372 becomes a 0–65535 fraction of the
								// full range. Example: 186 gives 32767, and with 16 lines the
								// scroll is 30 * 32767 / 65535 = 14.
								size = get_analog_item_bar_cur_pos(app, 82, 372, 0, 2);
								pos = size * 65535 / 372;
								app.help_idx_sta = (short)((help[app.help_sub_idx].Length - 15) * 30 * pos / 65535);
							}
							else if((app.joyCnt & 1L) != 0 || is_default == 3)
							{
								// Held line scroll accelerates: genCnt rises by 2 per frame up to
								// KEY_DIR_14 and the step is 6 * genCnt, so 12, 24 … Up at the top
								// wraps to the bottom.
								app.genCnt += 2;
								if(app.genCnt > KEY_DIR_14)
								{
									app.genCnt = KEY_DIR_14;
								}
								if(app.help_idx_sta > 0)
								{
									app.help_idx_sta -= (short)(6 * app.genCnt);
									if(app.help_idx_sta < 0)
									{
										app.help_idx_sta = 0;
									}
								}
								else
								{
									app.help_idx_sta = (short)((help[app.help_sub_idx].Length - 15) * 30);
									if(app.help_idx_sta < 0)
									{
										app.help_idx_sta = 0;
									}
								}
							}
							else if((app.joyCnt & 8L) != 0 || is_default == 4)
							{
								app.genCnt += 2;
								if(app.genCnt > KEY_DIR_14)
								{
									app.genCnt = KEY_DIR_14;
								}
								// Down at the exact bottom (scroll + 450 == Length * 30) wraps to
								// the top; otherwise the step is capped at the bottom.
								if(app.help_idx_sta + 450 == help[app.help_sub_idx].Length * 30)
								{
									app.help_idx_sta = 0;
								}
								else
								{
									app.help_idx_sta += (short)(6 * app.genCnt);
									if(app.help_idx_sta + 450 > help[app.help_sub_idx].Length * 30)
									{
										app.help_idx_sta = (short)(help[app.help_sub_idx].Length * 30 - 450);
										if(app.help_idx_sta < 0)
										{
											app.help_idx_sta = 0;
										}
									}
								}
							}
							else if((app.joyCnt & 128L) != 0 || is_default == 1)
							{
								// Page keys step 210 units, with the same wrap and clamps as the
								// line keys.
								if(app.help_idx_sta > 0)
								{
									app.help_idx_sta -= 10 * 21;
									if(app.help_idx_sta < 0)
									{
										app.help_idx_sta = 0;
									}
								}
								else
								{
									app.help_idx_sta = (short)((help[app.help_sub_idx].Length - 15) * 30);
									if(app.help_idx_sta < 0)
									{
										app.help_idx_sta = 0;
									}
								}
							}
							else if((app.joyCnt & 64L) != 0 || is_default == 2)
							{
								if(app.help_idx_sta + 450 == help[app.help_sub_idx].Length * 30)
								{
									app.help_idx_sta = 0;
								}
								else
								{
									app.help_idx_sta += 10 * 21;
									if(app.help_idx_sta + 450 > help[app.help_sub_idx].Length * 30)
									{
										app.help_idx_sta = (short)(help[app.help_sub_idx].Length * 30 - 450);
										if(app.help_idx_sta < 0)
										{
											app.help_idx_sta = 0;
										}
									}
								}
							}
							
							// When neither bit 1 nor 8 is held, the acceleration starts over.
							if((app.joy & 9L) == 0)
							{
								app.genCnt = 0;
							}
						}
					}
				}
			}
		}
		
		if(app.title_jump != 0 && app.menu_act_time == 0)
		{
			if(app.title_menu_end_flg != 0)
			{
				// Title-flow exit restores the saved phase and BGM, re-initialises the six-item
				// system selector and clears the title flags.
				app.gamPha = app.bk_gamPha;

				bgm_req(app, app.bk_bgm);	/* BGM */
				
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
				app.not_flip_cnt = 1;
				if(app.title_jump != 0)
				{
					app.sftKeyChg2 = 0;
					app.sftKeyChg2 = 7;
				}
				
				sel_ctrl_sub_init(app, 2, app.selSys, 6, 2, 1);

				
				app.title_jump = 0;
				app.sys_menu_pha  = 0;

				app.title_menu_end_flg = 0;

				GSYS.res_unload_req_flg = 1;	/* リソースUNLOAD解禁 */
			}
			else
			{
				if((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0)
				{
					snd_req_sub(app, KEY_DIR_10, 1);	/* SE */
					
					// In the topic grid the soft key ends the title flow, which takes effect on a
					// later frame. In a page it deletes the two images and returns to the grid.
					if(app.sys_menu_pha == 0 || (app.joyOldOffTrg & _KEY_DIR_SOFT1) == 0)
					{
						app.title_menu_end_flg = 1;
						app.sftKeyChg = 0;
					}
					else
					{
						image_delete(app, KEY_DIR_26);
						image_delete(app, KEY_DIR_27);
						app.sys_menu_pha = 0 ;
					}
	
				}
			}
		}
	}
	
	/* 表示 */
	private void menu_help_draw( GameLib app ) //★
	{
		int x_off = 463;
		int x = x_off;
		int y = KEY_DIR_30, i, no;
		int work_x;
		int j,ofs,dsp_cnt,slen;
		// Colours for '@' codes; the digit after '@' indexes this table.
		int[] color_tbl = new int[]{0xFFE700,0x9CFF00,0xFF97D4,0x45FFFD,0x4BECFF,0x4BECFF};
		int k;
		System.Text.StringBuilder string_buf = new StringBuilder();

		if(app.sys_menu_pha == 0)
		{
			/* 項目選択 */
			/* window */
			window_draw(app, 0, 0, 960, 78, 8, 0, 100, 100);
			
			window_draw(app, 0,80, 960, (16 * 35), KEY_DIR_2, 0, 100, 100);
			
			/* 各項目 */
			for(i = 0; i < 10; i ++)
			{
				// Ten buttons in 2 columns of 5 rows. Example: i = 7 gives x 483, y 410 and key id
				// 21.
				x = ((89) + (i % 2) * 394);
				y = (155 + (i / 2) * 85);
				no = SYS_KEY_BUTTON_OFF;
				j = 1;
				slen = 9;
				__setColor(app, 0xFFFFFF);
				setHutiColor(app, 0x000000);
				if(i == app.help_sub_idx)
				{
					no |= 0x100000;
					__setColor(app, 0xFFFF00);
					setHutiColor(app, 0x000000);
				}
				draw_win_cur_area(app, x, y, 376, 50, no, j, 100, 14+i);

				drawString_sub_key(app, get_pname_chg(app, gameSystem.help_head[i]), (x + 400/2 - 12), y + 15, slen, 14 + i);
			
				
			}
		

			__setColor(app, 0xFFFFFF);
			setShadowColor(app, 0x000000);

			for(i = 0; i < 2; i ++)
			{
				// The two description lines of the highlighted topic.
				drawString_sub(app, get_pname_chg(app, help_head_setumei[ app.help_sub_idx * 2 + i]), 480, 7 + i * 31, 9);
				
			}
		}
		else
		{
			int scroll;
			int num_len;
			System.Text.StringBuilder str_wk1 = new StringBuilder();
			System.Text.StringBuilder str_wk2 = new StringBuilder();
			System.Text.StringBuilder str_wk3 = new StringBuilder();

			/* ページ表示 */
			window_draw(app, 5, y - 5, 950, 15 * 30 + 9, KEY_DIR_18, 0, 100, 100);

			// The first line shown and the offset into it; a nonzero offset adds one more line to
			// fill the bottom.
			scroll = app.help_idx_sta / KEY_DIR_16; // その行が始まり
			ofs = (app.help_idx_sta % KEY_DIR_16); // オフセット

			drag_area_set(0, 4, KEY_DIR_24, 863, 521);

			setClipPush();
			// Clipping cuts the partly shown lines at the page edges.
			setClip(0, y + 2, 960, 444);

			dsp_cnt = 15;
			if(ofs != 0)
			{
				++dsp_cnt;
			}

			

			setFont(0, 18);

			work_x = x;

			for(i = 0; i < dsp_cnt; ++i)
			{
				if(i >= help[app.help_sub_idx].Length)
				{
					break;
				}

				k = 0;
				x = work_x;
				
				// Markup is read in a fixed order: any run of '#' image codes, one '$n$' x shift,
				// one '@' colour digit, then '*' centred text, '&' text with inline colour codes,
				// or plain text from k.
				if(help[app.help_sub_idx][scroll + i].Length > 0)
				{
					__setColor(app, 0xFFFFFF);
					
					// 0x23 画像表示指示
					for(k = 0; k < help[app.help_sub_idx][scroll + i].Length
					&& help[app.help_sub_idx][scroll + i][k] == 0x23; k+=4)
					{
						// Each '#' code is '#' plus three digits. The hundreds digit adds hundreds
						// * 60 to the pattern, and the last two pick the help_ptn_tbl row; a
						// failure is logged.
						j = int.Parse(help[app.help_sub_idx][scroll + i].Substring(k+1 , 3));
						no = j / 100; 
						j -= no * 100;

						try
						{
							if(help_ptn_tbl[j][ 0 ] >= 0)
							{
								draw_ptn(app, help_ptn_tbl[j][ 0 ] + (no * 60), help_ptn_tbl[j][ 1 ], 
									(y + help_ptn_tbl[j][ 2 ] - (ofs)));
							}
						}
						catch (System.Exception)
						{
							Debug.LogError("##### ERR PICTURE" + help[app.help_sub_idx]);
						}
					}
					
					if(k < help[app.help_sub_idx][scroll + i].Length
					&& help[app.help_sub_idx][scroll + i][k] == 0x24)
					{
						num_len = 1;
						// The scan looks for the closing '$'. Example: "$40$Go" adds 40 to x and
						// moves k to 4. With no closing '$', x and k stay unchanged.
						while(help[app.help_sub_idx][scroll + i][k + num_len] != 0x24)
						{
							num_len ++;
							if(k + num_len >= help[app.help_sub_idx][scroll + i].Length)
							{
								break;
							}
						}
						
						j = 0;
						if(k + num_len < help[app.help_sub_idx][scroll + i].Length)
						{
							try
							{
								j = int.Parse(help[app.help_sub_idx][scroll + i].Substring(k+1, num_len-1));
							}
							catch (System.Exception)
							{
								Debug.LogError("##### ERR" + help[app.help_sub_idx]);
							}
							x += j;
							k += num_len + 1;
						}
					}
		
					if(k < help[app.help_sub_idx][scroll + i].Length && help[app.help_sub_idx][scroll + i][k] == 0x40)
					{
						// The single digit after '@' picks the colour, and k skips both
						// characters.
						j = int.Parse(help[app.help_sub_idx][scroll + i].Substring( k+1,1));
						__setColor(app, color_tbl[j]);
						k+=2;
					}
					
					
					
					if(k < help[app.help_sub_idx][scroll + i].Length && help[app.help_sub_idx][scroll + i][k] == 0x2A)
					{
						drawStringCenter(
							get_pname_chg(app, help[app.help_sub_idx][scroll + i].Substring(k + 1)),
							479, y - (ofs));
					}
					else if(k < help[app.help_sub_idx][scroll + i].Length && help[app.help_sub_idx][scroll + i][k] == '&')
					{
						j = k + 1;
						string_buf.Length = 0;
						str_wk1.Length = 0;
						str_wk2.Length = 0;
						str_wk3.Length = 0;
						
						
						str_wk2.Append(help[app.help_sub_idx][scroll + i]);
						// The width of the del_com_str result in str_wk3 centres the line on x
						// 479.
						del_com_str(app, str_wk3, str_wk1, str_wk2);
						slen = get_str_width(str_wk3.ToString());
						
						x = 479 - slen / 2 ;
						// At each '%C' plus a digit, the pending text is drawn, x moves on by its
						// width and the colour switches. j += 2 together with the loop step skips
						// all three code characters.
						for(; j < help[app.help_sub_idx][scroll + i].Length; j ++)
						{
							//文字色変更
							if(help[app.help_sub_idx][scroll + i][j] == '%'
							   && help[app.help_sub_idx][scroll + i][j+1] == 'C')
							{
								_drawString(get_pname_chg(app, string_buf.ToString()), x, y - (ofs));
								x += get_str_width(string_buf.ToString());
								
								string_buf.Length = 0;
								no = int.Parse(help[app.help_sub_idx][scroll + i].Substring(j + 2, 1));
								
								__setColor(app, col_tbl[no]);
								j += 2;
							}
							else
							{
								string_buf.Append(help[app.help_sub_idx][scroll + i][j]);
							}
						}
						
						if(string_buf.Length > 0)
						{
							_drawString(get_pname_chg(app, string_buf.ToString()), x, y - (ofs));
						}
						
					}
					else
					{
						_drawString(get_pname_chg(app, help[app.help_sub_idx][scroll + i].Substring(k)), x, y - (ofs));
					}
					
					
				}
				
				// Each line moves y down by KEY_DIR_16 whether or not it has text.
				y += KEY_DIR_16;
			}

			setFont(0, 20);

			setClipPop();

			// The bar uses a total of Length * 30, a visible 450 and the current scroll.
			draw_item_bar_analog(app, 910, 82, 382, help[app.help_sub_idx].Length * 30, 15 * 30, app.help_idx_sta);
			
		}
	
	}
	private void menu_help_ret( GameLib app ) //★
	{
		// In the topic grid, back restores the main selector over six items, lets the cock drawing
		// run again and closes. In a page it deletes the images and returns to the grid.
		if(app.sys_menu_pha == 0)
		{
			app.selMnu = 1;
			sel_ctrl_sub_init(app, 2, app.selSys, 6, 2, 1);

			app.sub_cock_draw_cancel_flg = 0;

			app.genCnt = 0;

			kill_menu();
		}
		else
		{
			image_delete(app, KEY_DIR_26);
			image_delete(app, KEY_DIR_27);
			app.sys_menu_pha = 0 ;
		}
	}
	#endregion
	#region Menu所持リスト
	/*=========================================*/
	/** アイテム画面初期化・終了              - */
	/*=========================================*/
	private void menu_item_init(GameLib app) //★
	{
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		// Counters are cleared before item_list_make(app, 0) fills the list. selSys becomes 1 only
		// when the list has items.
		app.have_item_list_max = 0;
		app.show_item_sel = 0;
		app.selGrp = 0; /* 現在の項目 */
		app.selSys = 0;
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		app.player_max = (sbyte)player_num_get(app);
		item_list_make(app, 0);
		
		if(app.have_item_list_max > 0)
		{
			app.selSys = 1;
		}
		
		
		sel_ctrl_init(app, 1, app.selGrp, 4);
		/* 個別指定でタイムアウトしない用にしてあります */
		GSYS.res_unload_req_flg = 1;	/* リソースUNLOAD解禁 */
		app.genCnt = 0;
		menu_flick_init(app);
		page_window_touch_init(app);
		
		app.item_dust_flg = 0;
		
		app.genFlg = 0;

		// Registers the item screen's trio last, after all its state is set.
		add_menu(this.menu_item_ctrl, this.menu_item_draw, this.menu_item_ret);
	}

#endregion
}
