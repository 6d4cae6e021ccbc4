/*
 * Drives the shop screen and the monster book: a timed save notice, a point-shop button, the shop
 * character's balloon and face, a two-button confirm panel, the shop backdrop, a timed thanks
 * dialog, and the book's list building and per-frame input. The save notice and the thanks dialog
 * are keyed by an ImgCtrl code string. An empty code means nothing is shown; a request sets the
 * code and queues tweens, and the matching ctrl method, run each frame, counts a timer down, draws
 * from the tweened ImgCtrl and empties the code at the end. menu_kakin_init and menu_zukan_init
 * hand their ctrl, draw and return methods to add_menu. The book's ctrl walks have_item_list,
 * which zukan_data_touroku fills from mon_zukan_narabi_tbl2 and the save flags in scr_flg.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	string codeNotifySaveNow = string.Empty;
	/// <summary>
	/// ImgCtrl code of the thanks dialog; empty while no dialog is shown, which is what
	/// isDrawThanksDialog tests.
	/// </summary>
	string codeThanksDialog = string.Empty;
	/// <summary>
	/// Current face index of the shop character, 0 to 4; changeSaveCharHyo always moves it to a
	/// different value.
	/// </summary>
	int idxSaveCharHyo;
	/// <summary>
	/// Cleared when the thanks dialog is requested.
	/// </summary>
	bool isCheckKakinPoint;
	/// <summary>
	/// Set by requestDrawButtonKakinPointShop and cleared by drawButtonKakinPointShop, so the
	/// button shows only in frames where the request comes before the draw.
	/// </summary>
	bool isDrawButtonKakinPointShop;
	string[] monster_name_tbl = { "monster_name_tbl0", "monster_name_tbl1", "monster_name_tbl2" };	// the names are not in the sources
	/// <summary>
	/// Thanks dialog phase: 0 while it opens and holds, 1 while it closes.
	/// </summary>
	int phaThanksDialog;
	/// <summary>
	/// Seconds left for the save notice; it starts at 1.0 and the fade-out begins at 0.25.
	/// </summary>
	float timerNotifySaveNow;
	float timerThanksDialog;
	/// <summary>
	/// Indexed by the mode passed to the shop-button methods: row 0 has two items, row 1 has one,
	/// so only 0 and 1 are valid.
	/// </summary>
	private LayoutItem[][] layoutItemButtonKakinPointShop = new LayoutItem[][]
	{
		new LayoutItem[]
		{
			new LayoutItem(152, 387, "page-skill-command"),
			new LayoutItem(632, 387, "parts-reinforce-trial-gt")
		},
		new LayoutItem[]
		{
			new LayoutItem(152, 387, "ACT-LAND/act-land-icon06"),
		}
	};

	/// <summary>
	/// Index into fukidasiShopMessageTable, stepped with wrap-around by changeSaveCharMsg.
	/// </summary>
	private int	idxSaveCharMsg;

	/// <summary>
	/// Title and body of the thanks dialog, laid out from the scale the dialog's ImgCtrl is
	/// animating.
	/// </summary>
	private LayoutItem[] layoutItemThanksDialog = new LayoutItem[]
	{
		new LayoutItem(0, 112, "kakin-ss03-title"),
		new LayoutItem(0, 180, "kakin-ss03-main")
	};

	//--------

	private short[]	sys04_ptn;	// 57
	/// <summary>
	/// Loaded into slot 58 when japan is true; esys05_ptn is loaded there otherwise.
	/// </summary>
	private short[]	sys05_ptn;	// 58 fr
	private short[]	esys05_ptn;	// 58 not fr
	private short[]	st_bup05_ptn;

	//--------

	// The monster book: its order (a heading -2, which mon_zukan_kaihou_tbl's row 0 opens, then
	// the monsters), where its headings start, the camera of the book and the garden (position, angles, field of view), and
	// per model the camera and the place of the model. Plainest data: monsters 0 and 1, and 2-4
	// (never met: blank rows) to fill the page of six rows the book's scroll keeps.
	private short[]	mon_zukan_narabi_tbl2 = { -2, 0, 1, 2, 3, 4 };
	/// <summary>
	/// Row indexes where a heading starts in the book list; the jump-to-heading input picks the
	/// first entry past the cursor.
	/// </summary>
	private short[]	mon_zukan_atama_tbl2 = { 0 };
	/// <summary>
	/// One row: camera position x, y, z, then Euler angles x, y, z, then field of view, read by
	/// menu_zukan_init.
	/// </summary>
	private float[,]	zukan_cam_tbl = { { 0f, 1f, -6f, 0f, 0f, 0f, 30f } };
	/// <summary>
	/// Indexed by the low 8 bits of the shown monster's first data value; gives the camera x and y
	/// for its model.
	/// </summary>
	private float[,]	zukan_mon_cam_tbl = { { 0f, 1f }, { 0f, 1f } };
	/// <summary>
	/// Indexed the same way as zukan_mon_cam_tbl; gives the two scale values passed to
	/// zukan_mon_img_get.
	/// </summary>
	private float[,]	mon_zukan_scale_tbl = { { 0.5f, 0.5f }, { 0.5f, 0.5f } };
	/// <summary>
	/// Only its length is read, as seisokuMax in zukan_data_touroku.
	/// </summary>
	private string[]	seisoku_point_name = names("seisoku_point_name", 1);
	private string[]	fukidasiShopMessageTable;
	private string[]	shopPointInMessageTable;

	/// <summary>
	/// Shows the save notice: it sets the code, queues a jump to alpha 0 and then a 0.25 s fade to
	/// 100, and arms a 1 s timer. With bdraw set, a full-screen black rectangle under code no5455
	/// fades in the same way.
	/// </summary>
	private void requestNotifySaveNow(GameLib app, bool bdraw = false)
	{
		var	pos = new Pos2Int(0, 574);
		var	sca = new Pos2Int(100, 100);
		var	alpSta = 0;
		var	alpDst = 100;
		var	rgb = 0xffffff;

		//------------------------

		codeNotifySaveNow = GTEXT.TEXT.no5456;
		// A tween of 0 s sets the starting state at once, so the next request fades from alpha 0
		// and not from an older value.
		reqImgCtrl(codeNotifySaveNow, pos, sca, alpSta, rgb, 0.0f, "easeOutExpo");
		reqImgCtrl(codeNotifySaveNow, pos, sca, alpDst, rgb, 0.25f, "easeOutExpo");

		//------------------------

		setTimer(ref timerNotifySaveNow, 1.0f);

		//------------------------

		if(bdraw)
		{
			var	code = GTEXT.TEXT.no5455;

			// Negative screen offsets with the full screen size cover the whole screen.
			pos = new Pos2Int(-screen_ofx, -screen_ofy);
			sca = new Pos2Int(screen_width, screen_height);
			alpSta = 0;
			alpDst = KEY_DIR_ANA_ALL;
			rgb = 0x000000;

			reqImgCtrl(code, pos, sca, alpSta, rgb, 0.0f, "easeOutExpo");
			reqImgCtrl(code, pos, sca, alpDst, rgb, 0.25f, "easeOutExpo");
		}
	}

	/// <summary>
	/// True while a save notice is active; ctrlNotifySaveNow does nothing otherwise.
	/// </summary>
	private bool isDrawNotifySaveNow()
	{
		return !codeNotifySaveNow.Equals(string.Empty);
	}

	/// <summary>
	/// Per-frame driver of the save notice: count down, draw the backdrop then the notice, start
	/// the fade-out, and free both ImgCtrls at the end.
	/// </summary>
	private void ctrlNotifySaveNow(GameLib app)
	{
		if(isDrawNotifySaveNow())
		{
			var	codeFillRect = GTEXT.TEXT.no5455;

			// タイマーカウントダウン

			countdownTimer(ref timerNotifySaveNow);

			//------------------------

			var	ictrlNotifySaveNow = getClassImgCtrl(codeNotifySaveNow);
			// The backdrop exists only if the request had bdraw set; a null here just skips it.
			var	ictrlFillRect = getClassImgCtrl(codeFillRect);

			if(ictrlNotifySaveNow != null)
			{
				if(ictrlFillRect != null)
				{
					// The backdrop is drawn before the notice, so the notice stays on top.
					drawFillRect(ictrlFillRect);
				}

				drawNotifySaveNow(app, ictrlNotifySaveNow);

				//--------

				if(ictrlNotifySaveNow.alpDst == 100 && timerNotifySaveNow <= 0.25f)
				{
					// Worked timing: the timer starts at 1.0, so this runs from 0.25 s left and
					// fades both images to 0 over exactly the remaining 0.25 s. Testing alpDst ==
					// 100 keeps it from being requested again once the target has changed.
					var	alpDst = 0;

					reqImgCtrl(codeNotifySaveNow, ictrlNotifySaveNow.pos, ictrlNotifySaveNow.sca, alpDst, ictrlNotifySaveNow.rgb, timerNotifySaveNow, "easeOutExpo");

					if(ictrlFillRect != null)
					{
						reqImgCtrl(codeFillRect, ictrlFillRect.pos, ictrlFillRect.sca, alpDst, ictrlFillRect.rgb, timerNotifySaveNow, "easeOutExpo");
					}
				}
			}

			//------------------------

			if(ictrlNotifySaveNow == null || isCompletedTimer(ref timerNotifySaveNow))
			{
				// Ending also happens if the ImgCtrl is missing, so a lost control cannot leave
				// the notice stuck on.
				offImgCtrl(codeNotifySaveNow);
				offImgCtrl(codeFillRect);

				//--------

				codeNotifySaveNow = string.Empty;
				// Emptying the code above is what stops later frames from running this method.
				timerNotifySaveNow = 0.0f;
			}
		}
	}

	/// <summary>
	/// Draws the three parts of the notice at fixed offsets from the ImgCtrl position, all scaled
	/// by its tweened scale: character, gear, balloon.
	/// </summary>
	private void drawNotifySaveNow(GameLib app, ImgCtrl ictrl)
	{
		if(ictrl != null)
		{
			var	x = 0;
			var	y = 0;
			var	idx_cog_pad = 1;
			var	idx_message = 2;
			var	idx_char = 0;
			var	padPosMsg = new Pos2Int[]{
				new Pos2Int(60, 20),
				new Pos2Int(0, 0),
				new Pos2Int(234, -8),
			};

			//------------------------

			x = ictrl.pos.x;
			y = ictrl.pos.y;

			//------------------------

			var	sca = ictrl.sca;
			var	scaX = 100;
			var	scaY = 100;

			//------------------------

			var	pos = padPosMsg[idx_char];

			// キャラ

			draw_ptn_sub2(app, 252, x + pos.x, y + pos.y, sca.x, sca.y, 0, scaX, scaY, 0, 0, 0, 0, 0, 0);

			// 歯車

			pos = padPosMsg[idx_cog_pad];
			// Gear angle in 20° steps over 18 frames: sysTim 25 gives 25 % 18 = 7, 7 × 20 = 140°;
			// values run 0 to 340 and repeat.
			var	ddeg = ((app.sysTim % 18) * 20);

			draw_ptn_sub2(app, 251, x + pos.x, y + pos.y, sca.x, sca.y, 0, scaX, scaY, 0, 0, 0, 0, ddeg, 0);

			// 吹き出し

			pos = padPosMsg[idx_message];

			draw_ptn_sub2(app, 265, x + pos.x, y + pos.y, sca.x, sca.y, 0, scaX, scaY, 0, 0, 0, 0, 0, 0);
		}
	}

	private void drawFillRect(ImgCtrl bctrl)
	{
		// Fills the control's tweened rectangle with its current RGBA, alpha included.
		fillRectRGB(bctrl.pos.x, bctrl.pos.y, bctrl.sca.x, bctrl.sca.y, bctrl.GetRGBA(), 0, 1);
	}

	/// <summary>
	/// Marks the button for drawing this frame and, while kakin_dat_get is below 15000, turns a
	/// release on its layout into a sound and a switch to the point shop.
	/// </summary>
	private void requestDrawButtonKakinPointShop(GameLib app, int mode)
	{
		isDrawButtonKakinPointShop = true;

		if(kakin_dat_get(app) < 15000 && isKeyOnLayoutItem(app.joyOldOffTrg, layoutItemButtonKakinPointShop[mode]))
		{
			snd_req_sub(app, 24, 1);
			changePhasePointShop(app);
		}
	}

	/// <summary>
	/// Draws only if requested this frame, then clears the request. At 15000 or more isDisp is
	/// false and alpha stays at KEY_DIR_ANA_ALL.
	/// </summary>
	private void drawButtonKakinPointShop(GameLib app, bool active = false, int mode = 0)
	{
		if(isDrawButtonKakinPointShop)
		{
			var	x = 100;
			var	y = 100;

			var	a = KEY_DIR_ANA_ALL;
			var	cgbright = 0xffffff;

			var	isDisp = false;

			if(kakin_dat_get(app) < 15000)
			{
				isDisp = true;
				a = 100;
			}

			if(active)
			{
				// When active, alpha is scaled by icade_col_par_get as a percentage: 100 × 60 /
				// 100 = 60. The tint becomes yellow.
				a = a * icade_col_par_get() / 100;
				cgbright = 0xffff00;
			}

			drawLayoutItem(app, layoutItemButtonKakinPointShop[mode], isDisp, x, y, a, cgbright, 0, 0, false, true);

			//--------

			isDrawButtonKakinPointShop = false;
		}
	}

	/// <summary>
	/// Steps the balloon message and picks a new face; fukidasiShopMessageTable must hold at least
	/// one entry because its length is the modulus.
	/// </summary>
	private void setupSaveChar(GameLib app)
	{
		changeSaveCharMsg(app);
		changeSaveCharHyo(app);
	}

	private void changeSaveCharMsg(GameLib app)
	{
		// Wraps around: with 3 messages, index 2 goes to 0.
		idxSaveCharMsg = (idxSaveCharMsg + 1) % fukidasiShopMessageTable.Length;
	}

	/// <summary>
	/// Redraws random faces from 0 to 4 until the result differs from the current one, so two picks
	/// in a row never give the same face.
	/// </summary>
	private void changeSaveCharHyo(GameLib app)
	{
		var	list = new int[]{
			0, 1, 2, 3, 4,
		};

		var	idxCur = idxSaveCharHyo;

		while(idxCur == idxSaveCharHyo)
		{
			idxSaveCharHyo = (int)(srnd(app) % list.Length);
		}
	}

	private void freeSaveChar(GameLib app)
	{
	}

	private void drawSaveChar(GameLib app, int x, int y, RectInt win, int fukidashi_ofs_y, int keyMsg)
	{
		var	idx_chr_wnd = 0;
		var	idx_chr_fuk = 1;
		var	idx_chr_hyo = 2;
		var	idx_chr_msg = 3;
		var	wndChrPos = new Pos2Int[]{
			new Pos2Int(72, 18),
			new Pos2Int(315, 13),
			new Pos2Int(698, 0),
			new Pos2Int(842, 396),
		};

		// keyMsg is a bit number in joyTrg; 0 turns off the message-step key.
		if(keyMsg != 0 && (app.joyTrg & (1L << keyMsg)) != 0L)
		{
			snd_req_sub(app, 24, 1);
			changeSaveCharMsg(app);			
		}

		//------------------------

		var	holdFontSize = font_size;

		//------------------------

		var	scaX = 100;
		var	scaY = 100;
		var	sca = 100;
		var	a = 100;
		var	cgbright = 0xffff;
		var	fontNo = 0;

		//------------------------

		int	px, py;

		// 吹き出し

		var	pos = wndChrPos[idx_chr_wnd];

		px = x + pos.x;
		py = y + pos.y + fukidashi_ofs_y;

		// The balloon frame is drawn at fixed screen coordinates; the computed px and py are not
		// passed to it.
		window_draw(app, 16, (16 / 2), 928, (184 / 2), KEY_DIR_18, 0, 100, 100);

		// メッセージ

		pos = wndChrPos[idx_chr_fuk];

		//--------

		var	wndWidth = 480;
		var	msg = "";
		var	i = idxSaveCharMsg;

		// The font size is changed for the message and restored from holdFontSize at the end, so
		// later text keeps its size.
		setFont(fontNo, (KEY_DIR_6 + 0));

		var	fontSize = font_size + 6;

		var	cols = get_put_flg(1, 0, 0, 0);

		// idxSaveCharMsg is kept in range by changeSaveCharMsg's modulo.
		msg = fukidasiShopMessageTable[i];

		_code_drawString(app,
			msg,
			0,
			/* cgbright */0xffff,
			wndWidth,
			py + pos.y,
			cols,
			0xffff,
			fontSize,
			cgbright);

		//------------------------

		setFont(fontNo, holdFontSize);
	}

	/// <summary>
	/// Draws the shop character with the face chosen by idxSaveCharHyo; a trigger on bit 24 picks a
	/// new face.
	/// </summary>
	private void drawShopChar(GameLib app, int x, int y, RectInt win, int b_ptn, int keyMsg)
	{
		var	keyHyo = 24;

		if((app.joyTrg & (1L << keyHyo)) != 0L)
		{
			snd_req_sub(app, 24, 1);
			changeSaveCharHyo(app);
		}

		//------------------------

		var	scaX = 100;
		var	scaY = 100;

		//------------------------

		var	pri = 4;
		var	ofsB8 = b_ptn;
		var	idxAnm = idxSaveCharHyo;	// HYOU
		var	flipX = 0;

		//------------------------

		if(keyMsg != 0)
		{
			// A nonzero keyMsg passes keyHyo, bit 24, on to menu_bup_draw_sub; otherwise 0 is
			// passed in that slot.
			menu_bup_draw_sub(app, x, y, pri, ofsB8, idxAnm, flipX,
							  0, -1, keyHyo, 0, 0, 0);
		}
		else
		{
			menu_bup_draw_sub(app, x, y, pri, ofsB8, idxAnm, flipX,
							  0, -1, 0, 0, 0, 0);
		}
	}

	/// <summary>
	/// Draws the confirm panel: a header window with a portrait, a body window holding
	/// shopPointInMessageTable[type], and two buttons labelled from ask_str.
	/// </summary>
	private void drawPointIn(GameLib app, int type)
	{
		var	i = 0;

		var	idx_wnd_head = 0;
		var	idx_wnd_body = 1;
		var	windows = new RectInt[]{
			new RectInt(KEY_DIR_ANA_ALL, 174, (430 * 2), (150 * 2)),
			new RectInt(188, 206, 580, 200),
		};

		var	idx_pad_head = 0;
		var	idx_pad_message = 1;
		var	padPosMsg = new Pos2Int[]{
			new Pos2Int(713, 448),
			new Pos2Int(290, 0),
		};

		//--------

		// 枠

		window_draw(app, windows[idx_wnd_head].x, windows[idx_wnd_head].y,
					windows[idx_wnd_head].width, windows[idx_wnd_head].height, 16, 0, 100, 100);

		window_draw(app, windows[idx_wnd_body].x, windows[idx_wnd_body].y,
					windows[idx_wnd_body].width, windows[idx_wnd_body].height, SYS_KEY_BUTTON_ON, 0, 100, 100);

		var	pad = padPosMsg[idx_pad_message];

		// The message sits 290 px right of the body window and 6 px lower: x 188 + 290 = 478, y
		// 206 + 6 = 212.
		var	msgPosX = windows[idx_wnd_body].x + pad.x;
		var	msgPosY = windows[idx_wnd_body].y + pad.y + 6;

		// タイプ文字

		var	msg = "";
		var	flags = get_put_flg(1, 0, 0, 0);
		var	height = 26;

		// type indexes the table directly, so it must be within its length.
		msg = shopPointInMessageTable[type];

		setFont(0, (KEY_DIR_6 + 0));

		_code_drawString(app,
			msg,
			0,
			/* cgbright */0xffff,
			msgPosX,
			msgPosY,
			flags,
			0xffff,
			height,
			0);

		//--------

		pad = padPosMsg[idx_pad_head];

		msgPosX = windows[idx_wnd_head].x + pad.x;
		msgPosY = windows[idx_wnd_head].y + pad.y;

		var	idx_devils = 5;
		var	idx_pairly = 8;

		menu_bup_draw_sub(app, msgPosX, msgPosY,
						  idx_devils, idx_pairly, 0, 0,
						  0, 0, 0, (2 | (0 << 2)), 0, 0);

		//======

		msgPosX = 284;
		// Buttons start at x 284 and step 200 px, so button 0 is at 284 and button 1 at 484, both
		// at y 412.
		msgPosY = 412;

		var	width = 180;
		var	btnHeight = 96;

		var	pri = 14;

		var	alpha = 100;

		for(i = 0; i < 2; i++)
		{
			alpha = 100;

			// Only the button equal to selAsk is highlighted, and only while sys_save[31] is
			// nonzero.
			if(app.selAsk == i && app.sys_save[31] != 0)
			{
				alpha = icade_col_par_get();
			}

			__setColor(app, 0xffffff);

			//--------

			// 選択枠

			{
				msg = ask_str[i];

				var	flg = 0;

				if(app.sys_save[31] != 0)
				{
					if(app.selAsk == i)
					{
						flg |= 0x00100000;
						__setColor(app, 0xffff00);
					}
				}

				// The returned offset shifts the label with the frame, and each button gets
				// priority pri + i.
				var	dofsMsg = draw_win_cur_area(app, msgPosX, msgPosY, width, btnHeight, SYS_KEY_BUTTON_OFF | flg, pri + i);

				drawString_sub(app, msg, msgPosX + (width / 2) + dofsMsg, msgPosY + 16 + dofsMsg, 1);
			}

			msgPosX += 200;
		}
	}

	/// <summary>
	/// Mode 0 tiles three patterns left to right from (2, 2), advancing by each one's width; any
	/// other mode draws one window slightly larger than the 960×640 screen.
	/// </summary>
	private void drawKakinShopBack(GameLib app, int mode)
	{
		var	idx_ptn = new int[]{
			539,
			538,
			540,
		};

		//------------------------

		var	win = new RectInt(0, 0, 960, 640);

		var	x = win.x + 2;
		var	y = win.y + 2;

		//--------

		var	sca = 100;
		var	scaX = sca;
		var	scaY = sca;

		//--------

		if(mode == 0)
		{
			for(var i = 0; i < idx_ptn.Length; i++)
			{
				draw_ptn_sub2(app, idx_ptn[i], x, y, sca, sca, 0, scaX, scaY, 0, 0, 0, 0, 0, 0);

				//--------

				x += get_ptn_width(app, idx_ptn[i]);
			}
		}
		else
		{
			var	vflp = 2048;

			window_draw(app, win.x - 3, win.y - 3, win.width + 4, win.height + 4, vflp, 11, 100, 100);
		}
	}

	/// <summary>
	/// Empties the code and timer so isDrawThanksDialog is false until the next request.
	/// </summary>
	private void initThanksDialog(GameLib app)
	{
		codeThanksDialog = string.Empty;
		timerThanksDialog = 0.0f;
	}

	/// <summary>
	/// Opens the thanks dialog: from the screen centre it grows from scale 0 and alpha 0 to scale
	/// 100 and alpha KEY_DIR_ANA_ALL over 0.5 s. The 1.25 s timer sets when the closing starts.
	/// </summary>
	private void requestThanksDialog(GameLib app)
	{
		var	posBack = new Pos2Int(480, 320);
		var	zeroPos = new Pos2Int(0, 0);
		var	enterSca = new Pos2Int(100, 100);
		var	rgb = 0x000000;

		var	alpZero = 0;
		var	alpEnter = KEY_DIR_ANA_ALL;

		//--------

		codeThanksDialog = "ThanksDialog";

		reqImgCtrl(codeThanksDialog, posBack, zeroPos, alpZero, rgb, 0.0f, "easeOutExpo");
		reqImgCtrl(codeThanksDialog, posBack, enterSca, alpEnter, rgb, 0.5f, "easeOutExpo");

		//--------

		setTimer(ref timerThanksDialog, 1.25f);

		//--------

		phaThanksDialog = 0;
	}

	/// <summary>
	/// Opens the dialog only if none is showing and isBuyKakinPoint reports true, so repeated calls
	/// do not restart it.
	/// </summary>
	private void checkRequestThanksDialog(GameLib app)
	{
		if(!isDrawThanksDialog() && isBuyKakinPoint(app))
		{
			isCheckKakinPoint = false;
			requestThanksDialog(app);
		}
	}

	private bool isDrawThanksDialog()
	{
		return !codeThanksDialog.Equals(string.Empty);
	}

	/// <summary>
	/// Two phases on one timer: after 1.25 s, phase 0 starts a 0.5 s shrink and fade and re-arms
	/// the timer for 0.5 s; when that runs out, phase 1 frees the control and empties the code.
	/// </summary>
	private void ctrlThanksDialog(GameLib app)
	{
		if(isDrawThanksDialog())
		{
			countdownTimer(ref timerThanksDialog);

			//------------------------

			var	ictrlThanksDialog = getClassImgCtrl(codeThanksDialog);

			if(ictrlThanksDialog != null)
			{
				drawThanksDialog(app, ictrlThanksDialog);
			}

			//------------------------

			var	zeroPos = new Pos2Int(0, 0);
			var	dstAlp = 0;

			if(phaThanksDialog == 0 && isCompletedTimer(ref timerThanksDialog))
			{
				reqImgCtrl(codeThanksDialog, ictrlThanksDialog.pos, zeroPos, dstAlp, ictrlThanksDialog.rgb, 0.5f, "easeOutExpo");

				//--------

				setTimer(ref timerThanksDialog, 0.5f);

				//--------

				phaThanksDialog = 1;
			}
			else if(phaThanksDialog == 1 && isCompletedTimer(ref timerThanksDialog))
			{
				offImgCtrl(codeThanksDialog);

				//--------

				codeThanksDialog = string.Empty;
				timerThanksDialog = 0.0f;
			}
		}
	}

	/// <summary>
	/// Covers the whole screen with the control's colour at its tweened alpha, then draws the
	/// dialog layout, passing the animated scale's x value into drawLayoutItem.
	/// </summary>
	private void drawThanksDialog(GameLib app, ImgCtrl ictrl)
	{
		if(ictrl != null)
		{
			var	sx = -screen_ofx;
			var	sy = -screen_ofy;
			var	sw = screen_width;
			var	sh = screen_height;

			//------------------------

			// backward

			fillRectRGB(sx, sy, sw, sh, ictrl.GetRGBA(), 0, 1);

			//--------

			drawLayoutItem(app, layoutItemThanksDialog, true,
						   ictrl.sca.x, 100, 100, 0xffffff, 0, 0, false, false);
		}
	}

	/// <summary>
	/// Enters the shop. It saves selSys into selOptSta for menu_kakin_ret to restore, resets the
	/// selection and purchase counts, loads the images into slots 57, 58 and KEY_DIR_ANA_ALL3, and
	/// registers the shop's menu methods.
	/// </summary>
	private	void menu_kakin_init(GameLib app)
	{
		app.selOptSta = app.selSys;
		app.selGrp = 0;
		app.selSys = 0;
		app.selOdr = 0;
		app.selCurSubPos = 0;

		//--------

		app.itemIdx = 0;
		app.itemIdxSta = 0;

		app.sftKeyChg = 4;
		app.sftKeyChg2 = 0;

		app.player_max = (sbyte)player_num_get(app);
		kakin_sel_ctrl_init(app, 0);

		//--------

		app.kakin_shop_flg = 1;
		app.gatya_event_flg = 0;
		app.cptDrw |= (1 << 26);
		app.kakin_img_read = true;

		//--------

		image_ptn_set_name_png(app, "set", 57, sys04_ptn, 517, KEY_DIR_6, KEY_ALL_WORK_IDX);

		// Slot 58 gets sys05_ptn when japan is true and esys05_ptn otherwise, both from base 522.
		if(japan)
		{
			image_ptn_set_name_png(app, "set", 58, sys05_ptn, 522, KEY_DIR_7, KEY_ALL_WORK_IDX);
		}
		else
		{
			image_ptn_set_name_png(app, "set", 58, esys05_ptn, 522, KEY_DIR_7, KEY_ALL_WORK_IDX);
		}

		image_ptn_set_name_png(app, "set1", KEY_DIR_ANA_ALL3, st_bup05_ptn, 711, KEY_DIR_2, KEY_ALL_WORK_IDX);

		//--------

		add_menu(new Delegate(menu_kakin_ctrl),
				 new Delegate(menu_kakin_draw),
				 new Delegate(menu_kakin_ret));
		app.selEqu = 0;
		for(var i = 0; i < app.shop_buy_num_list.Length; i++)
		{
			app.shop_buy_num_list[i] = 0;
		}

		// Set to 1 here and back to 0 by menu_kakin_ret on exit.
		app.sub_cock_draw_cancel_flg = 1;
	}

	private	void menu_kakin_ctrl(GameLib app)
	{
		kakin_chk_ctrl(app);
	}

	private	void menu_kakin_draw(GameLib app)
	{
		// Sets bit 26 of cptDrw again every frame.
		app.cptDrw |= (1 << 26);

		if(app.kakin_shop_flg == 1 && app.scut_kakin_shop_flg != 0)
		{
			if(app.selSys == 0)
			{
				app.sftKeyChg = 3;
			}
		}
	}

	/// <summary>
	/// Teardown runs only once kakin_shop_flg is 99. It restores selSys, frees the same three image
	/// slots menu_kakin_init loaded, and removes the menu before exitKakinShop.
	/// </summary>
	private	void menu_kakin_ret(GameLib app)
	{
		kakin_chk_ctrl(app);
		menu_ret_snd_cancel_flg = 1;

		if(app.kakin_shop_flg == 99)
		{
			app.selOpt = 1;
			app.kakin_shop_flg = 0;
			app.selSys = app.selOptSta;
			sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
			app.sub_cock_draw_cancel_flg = 0;
			image_delete(app, 57);
			image_delete(app, 58);
			image_delete(app, KEY_DIR_ANA_ALL3);
			kill_menu();

			//--------

			exitKakinShop(app);
		}
	}

	//--------

	private	void bcombo_data_init(GameLib app)
	{
	}

	private	void bcom_name_set(GameLib app, int chr_no, int bcom_idx)
	{
	}

	private	int bcom_set_max_get(GameLib app, int chr)
	{
		var	max = 0;

		//--------

		return (max);
	}

	private	int bcom_parts_set_max_get(GameLib app, int chr, int combo_no)
	{
		var	max = 0;

		//--------

		return (max);
	}

	private	void bcname_data_get(GameLib app, int chr_no, int bcon_idx)
	{
	}

	private	void bskill_data_chk(GameLib app)
	{
	}

	private	int combo_cost_get(GameLib app, int chr, int combo_sel)
	{
		var	cost = 0;

		//--------

		return (cost);
	}

	private void combo_setumei_draw(GameLib app, int chr, int combo_sel,int x,int y)
	{
	}

	/// <summary>
	/// Resets have_item_list_max to 0 first. For each index below KEY_DIR_6 it reads bit i + 1 of a
	/// run starting at 763 + mag_chr × KEY_DIR_1, so each mag_chr has its own run. In mode 0,
	/// entries whose skill_data_tbl[i][2] is at least KEY_DIR_SC_UP are skipped.
	/// </summary>
	private	void magic_list_set(GameLib app, int mag_chr, int zoku, int mode)
	{
		app.have_item_list_max = 0;
		for(var i = 0; i < KEY_DIR_6; i++)
		{
			if(sint_bit_get(app, app.scr_hensu, 763 + mag_chr * KEY_DIR_1, KEY_DIR_1, i + 1) != 0)
			{
				if(skill_data_tbl[i][2] >= KEY_DIR_SC_UP && mode == 0)
				{
					continue;
				}
				if((skill_data_tbl[i][1] & (1 << (zoku - 1))) != 0 && i < 0)
				{
					if(i < 0 && mode != 1 && (zoku != app.scr_hensu[1025 + mag_chr * 4] || app.scr_hensu[1001 + mag_chr] < skill_data_tbl[i][6]) && (zoku != app.scr_hensu[1026 + mag_chr * 4] || app.scr_hensu[1009 + mag_chr] < skill_data_tbl[i][6]) && (zoku != app.scr_hensu[1027 + mag_chr * 4] || app.scr_hensu[1017 + mag_chr] < skill_data_tbl[i][6]))
					{
						continue;
					}
					app.have_item_list[app.have_item_list_max++] = (short)i;
				}
			}
		}
	}

	//-- Zukan --

	private void zukan_data_touroku(GameLib app)
	{
		// Builds one book row per mon_zukan_narabi_tbl2 entry in have_item_list, with the names in
		// menu_one_page_data and per-row flags in shop_price_list, then sets up a 6-row drag list.
		app.have_item_list_max = 0;

		var	max = mon_zukan_narabi_tbl2.Length;
		var	num = 0;

		var	seisokuMax = seisoku_point_name.Length;

		//--------

		app.zukan_page_ofs = 0;
		app.zukan_taisuu_max = 0;

		//--------

		int i;

		for(i = 0; i < max; i++)
		{
			// Each row defaults to -1, a blank; it is replaced only for headings and for monsters
			// whose seen bit is set.
			app.have_item_list[app.have_item_list_max] = (sbyte)-1;

			//--------

			app.shop_price_list[app.have_item_list_max] = (short)0;

			//--------

			if(mon_zukan_narabi_tbl2[i] < -1 || byte_bit_get(app, app.scr_flg, (2 * 64 * 11) + 41, 90, (mon_zukan_narabi_tbl2[i] << 1)) != 0)
			{
				// Headings (below -1) are stored without a bit test. The < -1 test comes first, so
				// a negative id never reaches byte_bit_get as a bit number. A monster id n uses
				// bit 2n for seen and bit 2n+1 for viewed.
				app.have_item_list[app.have_item_list_max] = mon_zukan_narabi_tbl2[i];

				//--------
		
				if(mon_zukan_narabi_tbl2[i] >= 0)
				{
					app.menu_one_page_data[app.have_item_list_max] = get_pname_chg(app, monster_name_tbl[(int)mon_zukan_narabi_tbl2[i]]);

					if(byte_bit_get(app, app.scr_flg, (2 * 64 * 11) + 41, 90, (mon_zukan_narabi_tbl2[i] << 1) + 1) == 0)
					{
						// A 1 here flags a seen monster whose viewed bit is still clear; the
						// confirm input in menu_zukan_ctrl looks for the next such row.
						app.shop_price_list[app.have_item_list_max] = 1;
					}
				}
			}

			app.have_item_list_max++;

			// 載せるモンスターの数
			if(mon_zukan_narabi_tbl2[i] >= 0)
			{
				// Counts every monster id in the table, seen or not: for { -2, 0, 1, 2, 3, 4 }
				// this gives 5, with have_item_list_max at 6.
				app.zukan_taisuu_max++;
			}
		}

		drag_button_init(0,
						 1,
						 340,
						 70,
						 app.have_item_list_max,
						 6, // 最大行数
						 1,
						 app.itemIdxSta);
	}

	private	void menu_zukan_init(GameLib app)
	{
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		app.have_item_list_max = 0;

		app.genCnt = 0;
		app.selAsk = 0;
		app.selGrp = 0;
		app.selUse = 0;
		app.selOdr = 0;
		app.selSubMnu = 0;

		app.zukan_draw_chg_time = 0;

		// The list order mode is read from scr_hensu[3486].
		app.zukan_narabi_mode = (byte)app.scr_hensu[3486];

		// One less than the last digit of the current second, wrapped into 0 to 9: second 17 gives
		// 6, and second 40 gives -1, which becomes 9.
		app.genCnt2 = System.DateTime.Now.Second % 10 - 1;
		if(app.genCnt2 < 0)
		{
			app.genCnt2 += 10;
		}
		app.genFlg2 = 0;				// 点滅変数初期化

		for(var g = 0; g < 4; g++)
		{
			app.now_monster_group_tbl[g] = -1;
		}

		// The list is built before hard_key_init and the camera setup, so the ctrl method finds it
		// filled.
		zukan_data_touroku(app);

		app.sub_cock_draw_cancel_flg = 1;
		hard_key_init(app, 14, 0, 0, 0, 0);

		var	i = 0;

		// Camera from row 0 of zukan_cam_tbl: position (0, 1, -6), no rotation, field of view 30.
		_cam = new Vector3(zukan_cam_tbl[i,0], zukan_cam_tbl[i,1], zukan_cam_tbl[i,2]);
		_rot = Quaternion.Euler(zukan_cam_tbl[i,3], zukan_cam_tbl[i,4], zukan_cam_tbl[i,5]);
		field_of_view = (float)zukan_cam_tbl[i,6];

		add_menu(new Delegate(menu_zukan_ctrl),
				 new Delegate(menu_zukan_draw),
				 new Delegate(menu_zukan_ret));

		// Each object is hidden only if it exists.
		if(GSYS.cobj_data_obj[4] != null)
		{
			GSYS.cobj_data_obj[4].SetActive(false);
		}
		if(GSYS.cobj_data_obj[0] != null)
		{
			GSYS.cobj_data_obj[0].SetActive(false);
		}
	}

	/// <summary>
	/// Per-frame input for the book. Three branches run in turn of priority: the world map while
	/// zukan_jump_flg is set, the effect display while efe_draw_flg is set, and otherwise the list,
	/// with cursor moves, the confirm and jump inputs, and a delayed model load.
	/// </summary>
	private void menu_zukan_ctrl(GameLib app)
	{
		int i;
		int rl = 0;
		int r = 0;
		int centery = 0;

		var	ret = 0;

		//--------

		if(app.zukan_jump_flg != 0)
		{
			world_map_ctrl(app);
		}
		else if(app.efe_draw_flg == 0)
		{
			if(app.selUse == 0)
			{
				if((app.joyCnt & DEF_KEY_MOVE) == 0)
				{
					if((app.joyTrg & _KEY_DIR_SELECT) != 0)
					{
						// SELECT turns the current hard key into its button bit in joyOldOffTrg,
						// so the checks below treat it as a released button.
						app.joyOldOffTrg |= sc_key_tbl[(int)app.hard_key_now];
					}
					if((app.joyOldOffTrg & ((1L << 22) | (1L << 23))) != 0)
					{
						// Bits 22 and 23 become selAsk 0 or 1, assuming get_sc_key_idx returns 8
						// and 9 for them. ret marks the input for the confirm branch below.
						app.selAsk = get_sc_key_idx(app.joyOldOffTrg & ((1L << 22) | (1L << 23))) - 8;
						ret = 1;
					}
					else if((app.joyOldOffTrg & _KEY_DIR_6) != 0 && app.have_item_list[app.itemIdx] >= 0 && byte_bit_get(app, app.scr_flg, (2 * 64 * 11) + 41, 90, (int)(app.have_item_list[app.itemIdx] << 1)) != 0 && app.monster_dat_tbl[0][5] != (int)-1 && app.scr_flg[138] != 0)
					{
						snd_req_sub(app, 24, 1);
						// Scans back for the nearest heading above the cursor. Heading -2 gives
						// zukan_jump_flg = 2 − 1 = 1; with the cursor on row 2 the scan goes past
						// row 1 (id 0) to row 0 (-2).
						for(i = app.itemIdx - 1; i >= 0; i--)
						{
							if(app.have_item_list[i] < -1)
							{
								app.zukan_jump_flg = (byte)((int)(app.have_item_list[i] * (int)-1) - 1);
								break;
							}
						}
						app.genFlg = 0;
						world_map_show_init(app);
						// Returning skips the list handling for this frame, since the world map
						// takes over.
						return;
					}
				}
				else
				{
					var	ctrlKey = app.hard_key_now;

					// KEY_DIR_1 alone does not move the hard key; it moves only when bits 192 are
					// triggered too.
					if(ctrlKey != KEY_DIR_1 || (app.joyTrg & 192L) != 0)
					{
						hard_key_ctrl(app);
					}
					if((app.joyTrg & 192L) != 0 || (app.selGrp != 0 && (app.joyTrg & 9L) != 0))
					{
						// Toggles selGrp between 0 and 1 and sets r, so the list ignores input in
						// the frame of the toggle.
						if(app.selGrp == 0 && ctrlKey == KEY_DIR_1)
						{
							app.selGrp = 1;
							app.selAsk = 0;
							r = 1;
						}
						else if(app.selGrp != 0 && app.hard_key_now == KEY_DIR_1)
						{
							app.selGrp = 0;
							app.selAsk = 0;
							r = 1;
						}
					}
				}
				if(r == 0)
				{
					var	itemIdx = app.itemIdx;

					if((app.joy & _KEY_DIR_ANA_ALL3) != 0 && drag_button_stat_chk(0) == 0)
					{
						// Analog scrolling keeps the cursor's offset within the page: cursor 3
						// with top row 1 gives rl 2, and a new top row of 2 puts the cursor on 4.
						rl = app.itemIdx - app.itemIdxSta;
						analog_item_start_idx_move(app, 2, 108, 350,70, 0, app.have_item_list_max, 6, 1, ref app.itemIdxSta);
						app.itemIdx = app.itemIdxSta + rl;
						drag_button_idx_chk(0, app.itemIdxSta);
					}
					else if(app.selGrp == 0)
					{
						app.itemIdx = item_list_ctrl(app, app.itemIdx, app.itemIdxSta, 0, 6, 0);
						// Monster rows (0 or more and not 9999) use hard-key layout 14; headings,
						// blanks and 9999 use layout 10.
						if(app.have_item_list[app.itemIdx] >= 0 && app.have_item_list[app.itemIdx] != (int)9999)
						{
							hard_key_init(app, 14, 0, 0, 0, 0);
						}
						else
						{
							hard_key_init(app, 10, 0, 0, 0, 0);
						}
					}
					if(itemIdx == app.itemIdx && drag_button_stat_chk(0) == 0 && app.selGrp == 0 && (app.joy & 192L) == 0)
					{
						// If the cursor has not moved, triggers on bits 24 and 25 are mapped onto
						// bits 1 and 8 before item_csr_ctrl reads joyCnt.
						if((app.joyCnt & (1L << 24)) != 0)
						{
							app.joyCnt |= 1L;
						}
						else if((app.joyCnt & (1L << 25)) != 0)
						{
							app.joyCnt |= 8L;
						}
						item_csr_ctrl(app, 6, (int)app.have_item_list_max, 1);
						drag_button_idx_chk(0, app.itemIdxSta);
					}
					if(drag_button_stat_chk(0) == 0)
					{
						if(itemIdx != app.itemIdx)
						{	//--------カーソル移動--------
							// On a cursor move the old model is deleted at once, and a new one is
							// loaded only after genCnt counts 5 frames down, so scrolling fast
							// does not load each row passed.
							zukan_mon_img_del(app, 0);
							app.not_flip_cnt = 1;
							if(app.have_item_list[app.itemIdx] >= 0 && app.have_item_list[app.itemIdx] != (int)9999)
							{
								app.now_monster_group_tbl[0] = app.have_item_list[app.itemIdx];
								monster_set(app, -1);
								app.genCnt = 5;
								// Visiting a monster sets its viewed bit, 2n+1.
								if(byte_bit_get(app, app.scr_flg, (2 * 64 * 11) + 41, 90, (int)(app.have_item_list[app.itemIdx] << 1) + 1) == 0)
								{
									byte_bit_set(app, app.scr_flg, (2 * 64 * 11) + 41, 90, (int)(app.have_item_list[app.itemIdx] << 1) + 1, 1);
								}
							}
							else
							{
								app.genCnt = 0;
							}
						}
						else if(ret != 0)
						{	//--------決定・キャンセル--------
							if(app.selAsk == 0)
							{
								snd_req_sub(app, 24, 1);
								centery = 0;
								// Looks for the next flagged row after the cursor, then wraps to
								// the start. With 6 rows, the cursor on 4 and only row 1 flagged,
								// the first loop checks 5 and the second stops at i = 1.
								for(i = app.itemIdx + 1; i < app.have_item_list_max; i++)
								{
									if(app.shop_price_list[i] != 0)
									{
										centery = 1;
										break;
									}
								}
								if(centery == 0)
								{
									for(i = 0; i < app.itemIdx; i++)
									{
										if(app.shop_price_list[i] != 0)
										{
											centery = 1;
											break;
										}
									}
								}
								if(centery != 0)
								{
									app.itemIdx = i;
									app.itemIdxSta = app.itemIdx;
									// Keeps a full page of 6 rows: cursor 3 in a 6-row list gives
									// top row 6 − 6 = 0.
									if(app.itemIdxSta + 6 > app.have_item_list_max)
									{
										app.itemIdxSta = app.have_item_list_max - 6;
									}
									drag_button_idx_chk(0, app.itemIdxSta);
									app.not_flip_cnt = 1;
									zukan_mon_img_del(app, 0);
									app.not_flip_cnt = 1;
									if(app.have_item_list[app.itemIdx] > -1 && app.have_item_list[app.itemIdx] != (int)9999)
									{
										app.now_monster_group_tbl[0] = app.have_item_list[app.itemIdx];
										monster_set(app, -1);
										app.genCnt = 5;
										if(byte_bit_get(app, app.scr_flg, (2 * 64 * 11) + 41, 90, (int)(app.have_item_list[app.itemIdx] << 1) + 1) == 0)
										{
											byte_bit_set(app, app.scr_flg, (2 * 64 * 11) + 41, 90, (int)(app.have_item_list[app.itemIdx] << 1) + 1, 1);
										}
										if(app.otomon_zukan_all_flg == false)
										{
											hard_key_init(app, 8, 0, 1, 0, 0);
										}
										else
										{
											hard_key_init(app, 9, 0, 1, 0, 0);
										}
									}
								}
							}
							else if(app.selAsk == 1)
							{
								var	x = app.hard_key_x;
								var	y = app.hard_key_y;

								snd_req_sub(app, 24, 1);
								zukan_mon_img_del(app, 0);
								app.not_flip_cnt = 1;
								// Picks the first heading row past the cursor and wraps to the
								// first one. With { 0 } and page offset 0, the cursor on 2 finds
								// nothing, so it goes back to row 0.
								centery = mon_zukan_atama_tbl2.Length - app.zukan_page_ofs;
								for(i = 0; i < centery; i++)
								{
									if(app.itemIdx < mon_zukan_atama_tbl2[i])
									{
										break;
									}
								}
								if(i == centery)
								{
									i = 0;
								}
								app.itemIdx = mon_zukan_atama_tbl2[i];
								hard_key_init(app, 10, x, y, 0, 0);
								app.itemIdxSta = app.itemIdx;
								if(app.itemIdxSta + 6 > app.have_item_list_max)
								{
									app.itemIdxSta = app.have_item_list_max - 6;
								}
								drag_button_idx_chk(0, app.itemIdxSta);
								app.not_flip_cnt = 1;
							}
						}
						else if(app.have_item_list[app.itemIdx] > -1 && app.have_item_list[app.itemIdx] != (int)9999 && app.genCnt == 0 && GSYS.cobj_data_obj[8] == null)
						{
							// Reloads the model after 5 frames if a monster row is shown and
							// object 8 is absent.
							app.genCnt = 5;
						}
					}
					else
					{
						app.genCnt = 0;
					}
					if(app.genCnt != 0)
					{
						app.genCnt--;
						if(app.genCnt == 0)
						{
							var	x0 = 0.5f;
							var	y0 = 0.5f;

							if(app.monster_dat_tbl[0][1] == 2)
							{
								x0 = -0.5f;
								y0 = 0.5f;
							}

							// gid is the low 8 bits of the monster's first value, or -1 if it is
							// negative: 0x101 gives 1. It indexes the scale and camera tables.
							int	gid = app.monster_dat_tbl[0][0];

							gid = (gid < 0) ? -1 : (gid & 255);

							x0 = mon_zukan_scale_tbl[gid, 0];
							y0 = mon_zukan_scale_tbl[gid, 1];

							zukan_mon_img_get(app,
											  app.monster_dat_tbl[0][0],
											  0,
											  x0,
											  y0,
											  1.0f);

							//----

							gid = app.monster_dat_tbl[0][0];

							gid = (gid < 0) ? -1 : (gid & 255);

							_cam.x = zukan_mon_cam_tbl[gid, 0];
							_cam.y = zukan_mon_cam_tbl[gid, 1];

							// The animation is requested when bit 14 of value 20 is set, or when
							// the group id is from 150 to 998.
							if((app.monster_dat_tbl[0][20] & (1 << 14)) != 0 || (app.now_monster_group_tbl[0] >= 150 && app.now_monster_group_tbl[0] < 999))
							{
								btl_obj_animation_req(8, emy_anime_name_tbl[6], 0.0f, 0);
							}
						}
					}
				}
			}
		}
		else
		{
			disp_efe_ctrl(app);
			// The effect mode ends when efe_draw_flg has bit 128 set.
			if((app.efe_draw_flg & 128) != 0)
			{
				app.efe_draw_flg = 0;
			}
		}
	}
}
