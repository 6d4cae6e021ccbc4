/*
 * Walks a message script one character at a time, drawing plain text through code_string_draw and
 * acting on backslash escapes and percent commands. The commands change colour, font and layout,
 * set flags and variables, give items, queue jumps, effects, sounds and warps, and build character
 * movement. put_cnt chooses the mode: 65534 runs commands without drawing, 65535 draws everything
 * and runs commands, smaller values draw only that many plain characters, and 1048575 becomes
 * 65534 with execFlg set so the execFlg-only commands also run. Most state changes sit behind
 * app-level flags or per-occurrence bitmasks, so each is applied only while those marks are clear.
 * Arguments are read through str_num_get and msg_cmd_get, which share the cursor app.str_num_idx
 * and the terminator app.str_end_cod with this method. The result is 1 after an E, e or T command,
 * -1 when the whole string was walked, and 0 when a limit stopped the walk first.
 */
using System;
using System.Text;
using UnityEngine;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	int[] map_escape_ex_idx_tbl;
	/// <summary>
	/// Rows that t reads when a map_escape_tbl row holds 9999. Column 0 is a map number shifted
	/// left by 2 before use, columns 1 and 2 are cell coordinates multiplied by 60, and a
	/// non-negative column 3 replaces scr_hensu[421].
	/// </summary>
	short[][] map_escape_ex_tbl;

	/// <summary>
	/// Reads menustr from index start. len caps how many source positions are visited (0 means
	/// SYS_KEY_BUTTON_OFF) and x, y are the starting pen. addH is the line advance (0 means
	/// app.fontHeight) and strW is a wrap width in pixels (0 turns wrapping off). put_flg packs the
	/// centring, colour and font fields plus a draw-per-character bit. Pen, colour and font change
	/// as commands run, so later text depends on every earlier command in the same string.
	/// </summary>
	private int _code_drawString(gameSystem.GameLib app, string menustr, int start, int len, int x, int y, int put_flg, int put_cnt, int addH = 0, int strW = 0)
	{
		int pos = 0;
		int work = 0;
		int count = 0;
		// keta is never changed here, so NumKeta and StrKeta always receive 0 as their width
		// argument.
		int keta = 0;
		int startX = 0;
		int strLen = 0;
		int center = 0;
		int fontType = 0;
		int color = 0;
		int result = 0;
		int num = 0;
		int val = 0;
		int arg3 = 0;
		int arg4 = 0;
		int arg5 = 0;
		int arg6 = 0;
		int arg7 = 0;
		int sub = 0;
		int target = 0;
		int numX = 0;
		int numY = 0;
		int moveCnt = 0;
		int dirFlg = 0;
		int loopFlg = 0;
		int tblIdx = 0;
		int fracX = 0;
		int fracY = 0;
		// charCnt counts only plain characters appended in the default case. Commands, escapes and
		// newlines do not raise it, and it is the value the typewriter limit in put_cnt is
		// compared against.
		int charCnt = 0;
		int offY = 0;
		int execFlg = 0;
		// A v command sets nameOnly on an execFlg pass. From then on, l commands pass face data to
		// req_name_bust_up through the bup locals instead of writing app's bust-up arrays, and N
		// leaves the name window alone.
		int nameOnly = 0;
		// nameCode stays -1 until an N command on a pass with put_cnt of 65534 or more stores its
		// code. N must therefore come before l for the bust-up request to carry the code.
		int nameCode = -1;
		int bupPos = -1;
		int bupNum = -1;
		int bupTere = -1;
		int bupFaceSub = -1;
		int bupMouthSub = -1;
		int bupFace = -1;
		int bupMouth = -1;
		string text;
		string src;
		char code;
		char next = '\0';
		char opt = '\0';
		StringBuilder stringBuilder = new StringBuilder();
		// When set, centerWait makes the default case compute the centred start x once, at the
		// first plain character after a G command.
		bool centerWait = false;
		// wrapNext is set when the collected line reaches strW. The next iteration turns into a
		// newline without consuming a source character.
		bool wrapNext = false;
		if (addH == 0)
		{
			addH = app.fontHeight;
		}
		execFlg = 0;
		// 1048575 marks a command-execution pass. It runs everything a put_cnt of 65534 runs, with
		// no drawing, and also runs the execFlg-only commands.
		if (put_cnt == 1048575)
		{
			execFlg = 1;
			put_cnt = 65534;
		}
		if (len == 0)
		{
			// A len of 0 means the caller sets no limit, and SYS_KEY_BUTTON_OFF is used as the cap
			// on visited positions.
			len = SYS_KEY_BUTTON_OFF;
		}
		result = 0;
		startX = x;
		// Layout of put_flg: bits 12 to 14 give the font type (shifted down by KEY_DIR_SC_UP),
		// bits 8 to 11 the colour, the low byte the centring mode and bit 15 per-character
		// drawing. For put_flg 0x8105 the code yields center 5, color 1, fontType 0 and put_flg
		// 32768.
		fontType = (put_flg & 28672) >> KEY_DIR_SC_UP;
		center = put_flg & 255;
		color = (put_flg & 3840) >> 8;
		// Only bit 15 is kept. put_flg is now either 0, which collects text until a flush, or
		// 32768, which draws after each character.
		put_flg &= 32768;
		text = string.Empty;
		keta = 0;
		// In per-character mode, a nonzero centre shifts the pen left by half the width of the
		// whole menustr, measured with its command text included.
		if (put_flg > 0 && center != 0)
		{
			x -= get_str_width(menustr) >> 1;
		}
		strLen = menustr.Length;
		src = menustr;
		pos = start;
		// count limits visited positions, not output characters. A command such as %C5 counts
		// once, even though pos skips several characters inside its case.
		for (count = 0; pos < strLen && count < len; pos++, count++)
		{
			code = src[pos];
			if (wrapNext)
			{
				wrapNext = false;
				// Stepping pos back makes the loop's pos++ land on the same character again, so
				// the character after the wrap point is kept. count still rises for this synthetic
				// newline.
				pos--;
				code = '\n';
			}
			else if (code == '\\')
			{
				// The character after a backslash becomes the code. Only 'n' is translated; any
				// other character goes through the same switch, so a '%' here still starts a
				// command. src[pos] is read without a length check, so a backslash needs a
				// following character.
				pos++;
				code = src[pos];
				if (code == 'n')
				{
					code = '\n';
				}
			}
			switch (code)
			{
			case '\n':
				// A newline flushes the pending text unless the pass is silent (put_cnt 65534),
				// then moves the pen down by addH and back to the starting x. The typewriter limit
				// is not checked for this flush.
				if (put_cnt != 65534 && text.Length > 0)
				{
					code_string_draw(app, text, x, y, color, center, fontType);
				}
				y += addH;
				x = startX;
				text = string.Empty;
				break;
			case '%':
			{
				// pos now points at the command letter. Below, it moves to the character after the
				// letter, which is a single-digit operand, an opening parenthesis or the first
				// character of a fixed-width field.
				pos++;
				code = src[pos];
				if (src.Length > pos + 1 && src[pos + 1] >= '0' && src[pos + 1] <= '9')
				{
					// A digit right after the letter becomes num, offset by KEY_DIR_SHARP; any
					// other character leaves num at 0. Commands that read parenthesised arguments
					// overwrite num.
					num = src[pos + 1] - KEY_DIR_SHARP;
				}
				else
				{
					num = 0;
				}
				// pos is now on the character after the letter. Commands that take nothing more
				// use pos-- so the loop's pos++ resumes right after the letter. Single-digit
				// commands leave pos on the digit, so the digit is skipped.
				pos++;
				switch (code)
				{
				// v switches on nameOnly only during an execFlg pass, and it consumes just the
				// letter.
				case 'v':
					if (execFlg != 0)
					{
						nameOnly = 1;
					}
					pos--;
					break;
				// @ marks a selectable choice. The screen position just after the pending text is
				// stored in app.uin_posi, two entries per row, so uin_cnt 3 writes row 1, columns
				// 2 and 3.
				case '@':
					if (put_cnt != 65534)
					{
						offY = 0;
						int posIdx = (app.uin_cnt & 1) * 2;
						app.uin_posi[app.uin_cnt / 2][posIdx] = (short)(get_str_width(text) + x);
						app.uin_posi[app.uin_cnt / 2][posIdx + 1] = (short)y;
						// On an even uin_cnt whose row matches app.sel_idx, fontType 2 applies to
						// all later text until a B command changes it.
						if (app.uin_cnt % 2 == 0 && app.sel_idx == app.uin_cnt / 2)
						{
							fontType = 2;
						}
						app.uin_cnt++;
						// In typewriter mode a choice marker ends the typing effect. The shared
						// counter jumps to its maximum and the local limit becomes 1980
						// characters, so the rest of the message is drawn at once.
						if (put_cnt < 65535)
						{
							app.scr_msg_put_cnt = app.scr_msg_cnt_max;
							put_cnt = 1980;
						}
					}
					pos--;
					break;
				case '~':
					// ~ ignores its operand; the letter and the three characters after it are
					// skipped.
					pos += 2;
					break;
				case 'D':
				case 'F':
				case 'U':
				case 'f':
					// D, U, F and f write script flag num. D stores 0, U stores 1, F stores the
					// second argument and f adds it to the current value, so f with 12 and 3 while
					// scr_flg[12] is 2 stores 5. Reading starts past the character after the
					// letter.
					app.str_num_idx = pos + 1;
					val = 0;
					if (code == 'F' || code == 'f')
					{
						num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						val = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
					}
					else
					{
						num = str_num_get(app, menustr, app.str_num_idx, ")", 0);
					}
					// Setting pos one before app.str_num_idx lets the loop's pos++ continue right
					// after the closing parenthesis. Every parenthesised command ends this way.
					pos = app.str_num_idx - 1;
					// Only passes with put_cnt of 65534 or more change state. The bit at
					// mes_flg_cnt in mes_flg_bit marks an applied change, and the count advances
					// only when a change is applied. When that bit is already set, nothing is
					// applied and the count stays.
					if (put_cnt >= 65534 && (app.mes_flg_bit & 1 << app.mes_flg_cnt) == 0)
					{
						if (code == 'U')
						{
							val = 1;
						}
						else if (code == 'f')
						{
							val += app.scr_flg[num];
						}
						scr_flg_set(app, num, val);
						app.chrMakChk = true;
						app.mes_flg_bit |= 1 << app.mes_flg_cnt;
						app.mes_flg_cnt++;
					}
					break;
				// H stores the second argument in script variable num. A adds it to the current
				// value and runs the sum through hensu_min_max_chk before storing. Both use the
				// same applied-once bookkeeping, through mes_hen_bit and mes_hen_cnt.
				case 'A':
				case 'H':
					app.str_num_idx = pos + 1;
					num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
					val = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
					pos = app.str_num_idx - 1;
					if (put_cnt >= 65534 && (app.mes_hen_bit & 1 << app.mes_hen_cnt) == 0)
					{
						if (code == 'A')
						{
							val += app.scr_hensu[num];
							val = hensu_min_max_chk(num, val);
						}
						scr_hensu_set(app, num, val);
						app.chrMakChk = true;
						app.mes_hen_bit |= 1 << app.mes_hen_cnt;
						app.mes_hen_cnt++;
					}
					break;
				// W appends work value num, formatted by NumKeta, to the pending text; it draws
				// nothing itself.
				case 'W':
					stringBuilder.Append(text);
					stringBuilder.Append(NumKeta(app, app.code_put_work[num], keta));
					text = stringBuilder.ToString();
					stringBuilder.Length = 0;
					break;
				case 'w':
					// For w, an operand of 2 or more selects string num-2 and keeps the pen where
					// it is. An operand of 0 or 1 selects that string and moves the pen left by
					// half the width of all pending text. Operand 3 therefore picks string 1
					// without moving.
					work = 0;
					if (num >= 2)
					{
						num -= 2;
						work = 1;
					}
					stringBuilder.Append(text);
					stringBuilder.Append(StrKeta(app, app.code_put_work_str[num], keta));
					text = stringBuilder.ToString();
					stringBuilder.Length = 0;
					if (work == 0)
					{
						x -= get_str_width(text) >> 1;
					}
					// While scr_hensu[479] is nonzero and the pass draws, the colour switches to
					// app.item_col_idx. When app.tbox_wep_idx is positive, wep_option_draw is also
					// called.
					if (app.scr_hensu[479] != 0 && put_cnt != 65534)
					{
						color = app.item_col_idx;
						if (app.tbox_wep_idx > 0)
						{
							// Bits 8 to 15 of the variable form the item passed to
							// get_wep_slot_num. With 3 slots, the draw x is 409 - 2*84 = 241.
							val = get_wep_slot_num(app, (short)(app.scr_hensu[1865 + app.tbox_wep_idx - 1] >> 8 & 255));
							if (val > 0)
							{
								wep_option_draw(app, 409 - (val - 1) * 84, 336, (short)(app.scr_hensu[1865 + app.tbox_wep_idx - 1] >> 8 & 255), 3, 100);
							}
						}
					}
					break;
				// C changes colour. When text is being collected (put_flg 0) and the pass draws,
				// the pending text is flushed in the old colour first. A pending centre is
				// resolved before that, so the flush starts at the centred x.
				case 'C':
					if (put_cnt != 65534 && put_flg == 0 && text.Length > 0)
					{
						if (center != 0)
						{
							// For item colour 7 with no icon pattern, the icon width is taken off
							// cur_msg_len before centring, because the icon branch below draws
							// nothing in that case.
							if (num == 7 && app.item_col_idx2 == -1)
							{
								app.cur_msg_len -= (short)getItemIconSize();
							}
							// (960 + 2*screen_ofx)/2 is exactly 480 + screen_ofx, so x is 480 -
							// cur_msg_len/2 for any offset; cur_msg_len 300 gives 330. cur_msg_len
							// and center are then cleared so the centring happens only once.
							x = -screen_ofx + (960 + screen_ofx * 2) / 2 - app.cur_msg_len / 2;
							if (app.scr_msg_disp_up_flg == 0 && app.scr_msg_wait == 2)
							{
								x = 480 - app.cur_msg_len / 2;
							}
							app.cur_msg_len = 0;
							center = 0;
						}
						code_string_draw(app, text, x, y + offY, color, center, fontType);
						x += get_str_width(text);
						text = string.Empty;
					}
					else if (center != 0)
					{
						// No flush happened, but a pending centre is still resolved so that later
						// text starts at the centred x.
						if (num == 7 && app.item_col_idx2 == -1)
						{
							app.cur_msg_len -= (short)getItemIconSize();
						}
						center = 0;
						x = -screen_ofx + (960 + screen_ofx * 2) / 2 - app.cur_msg_len / 2;
						if (app.scr_msg_disp_up_flg == 0 && app.scr_msg_wait == 2)
						{
							// With scr_msg_wait 2 and the window down, text is centred on the
							// current choice button from sel_btn_pos_tbl row uin_cnt_max-2. The x
							// is base plus uin_cnt/2 steps plus half the width, minus
							// cur_msg_len/2 taken twice. Base 100, step 200, width 180, uin_cnt 2
							// and cur_msg_len 60 give 100+200+90-30-30 = 330.
							work = app.uin_cnt_max - 2;
							if (work >= 0)
							{
								x = sel_btn_pos_tbl[work, 0] + app.uin_cnt / 2 * sel_btn_pos_tbl[work, 2] + sel_btn_pos_tbl[work, 1] / 2 - app.cur_msg_len / 2 - app.cur_msg_len / 2;
							}
						}
						app.cur_msg_len = 0;
					}
					// Colour 7 means the item colour. When an icon pattern is set and the pass
					// draws, the icon is drawn 3 pixels above the line at the pen plus
					// app.cur_ofs_x, and the pen moves by KEY_DIR_16.
					if (num == 7)
					{
						if (put_cnt != 65534 && app.item_col_idx2 != -1)
						{
							if (app.scr_hensu[479] == 0)
							{
								draw_ptn_sub(app, app.item_col_idx2, x + app.cur_ofs_x, y + offY - 3, KEY_DIR_26, KEY_DIR_26, 0);
								x += KEY_DIR_16;
							}
							else
							{
								draw_ptn_sub(app, app.item_col_idx2, x + app.cur_ofs_x, y + offY - 3, KEY_DIR_26, KEY_DIR_26, 0);
								x += KEY_DIR_16;
							}
						}
						color = app.item_col_idx;
					}
					else
					{
						color = num;
					}
					// After C the method draws per character for the rest of the string, unless a
					// later G switches back to collecting.
					put_flg = 32768;
					break;
				// Y flushes and resolves centring like C. It then draws pattern 236 for operand 0
				// or 235 for operand 1 at the pen and advances the pen by KEY_DIR_16; other
				// operands draw nothing.
				case 'Y':
					if (put_cnt != 65534 && put_flg == 0 && text.Length > 0)
					{
						if (center != 0)
						{
							x = -screen_ofx + (960 + screen_ofx * 2) / 2 - app.cur_msg_len / 2;
							if (app.scr_msg_disp_up_flg == 0 && app.scr_msg_wait == 2)
							{
								x = 480 - app.cur_msg_len / 2;
							}
							app.cur_msg_len = 0;
							center = 0;
						}
						code_string_draw(app, text, x, y + offY, color, center, fontType);
						x += get_str_width(text);
						text = string.Empty;
					}
					else if (center != 0)
					{
						center = 0;
						x = -screen_ofx + (960 + screen_ofx * 2) / 2 - app.cur_msg_len / 2;
						if (app.scr_msg_disp_up_flg == 0 && app.scr_msg_wait == 2)
						{
							work = app.uin_cnt_max - 2;
							if (work >= 0)
							{
								x = sel_btn_pos_tbl[work, 0] + app.uin_cnt / 2 * sel_btn_pos_tbl[work, 2] + sel_btn_pos_tbl[work, 1] / 2 - app.cur_msg_len / 2 - app.cur_msg_len / 2;
							}
						}
						app.cur_msg_len = 0;
					}
					if (num == 0)
					{
						if (put_cnt != 65534)
						{
							draw_ptn_sub(app, 236, x, y + offY, 100, 100, 0);
							x += KEY_DIR_16;
						}
					}
					else if (num == 1 && put_cnt != 65534)
					{
						draw_ptn_sub(app, 235, x, y + offY, 100, 100, 0);
						x += KEY_DIR_16;
					}
					put_flg = 32768;
					break;
				// G starts centred output. The pen goes to the middle (480 once simplified),
				// collecting mode is switched on, and centerWait lets the first plain character
				// subtract half of cur_msg_len.
				case 'G':
					x = -screen_ofx + (960 + screen_ofx * 2) / 2;
					if (app.scr_msg_disp_up_flg == 0 && app.scr_msg_wait == 2)
					{
						x = 480;
					}
					put_flg = 0;
					center = 1;
					centerWait = true;
					// In typewriter mode with operand 0 and scr_msg_wait 2, the typing counter is
					// completed and centerWait is cleared. The pen then stays at the middle, and
					// the centre flag is passed to code_string_draw instead.
					if (put_cnt < 65534 && num == 0 && app.scr_msg_wait == 2)
					{
						app.scr_msg_put_cnt = app.scr_msg_cnt_max;
						centerWait = false;
					}
					break;
				// B flushes collected text in the current font, then sets fontType to the operand
				// and switches to per-character drawing.
				case 'B':
					if (put_cnt != 65534 && put_flg == 0 && text.Length > 0)
					{
						code_string_draw(app, text, x, y + offY, color, center, fontType);
						x += get_str_width(text);
						text = string.Empty;
					}
					fontType = num;
					put_flg = 32768;
					break;
				// K changes the sint at scr_hensu 416 once per message (mes_medal_flg). A positive
				// amount is added again times the held count of item 376, so 10 with two held adds
				// 10 + 20 = 30. The total is clamped to 0..99999. A negative amount also adds its
				// size to the sint at 1168, capped at 99999999.
				case 'K':
					next = src[pos];
					if (next == '(')
					{
						app.str_num_idx = pos + 1;
						num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						pos = app.str_num_idx - 1;
						if (put_cnt >= 65534 && app.mes_medal_flg == 0)
						{
							sint_add(app, app.scr_hensu, 416, num);
							if (num > 0 && get_have_item_num(app, 376, 1) > 0)
							{
								sint_add(app, app.scr_hensu, 416, num * get_have_item_num(app, 376, 1));
							}
							if (sint_get(app, app.scr_hensu, 416) >= 99999)
							{
								sint_set(app, app.scr_hensu, 416, 99999);
							}
							else if (sint_get(app, app.scr_hensu, 416) < 0)
							{
								sint_set(app, app.scr_hensu, 416, 0);
							}
							if (num < 0)
							{
								sint_add(app, app.scr_hensu, 1168, num * -1);
								if (sint_get(app, app.scr_hensu, 1168) > 99999999)
								{
									sint_set(app, app.scr_hensu, 1168, 99999999);
								}
							}
							app.mes_medal_flg = 1;
						}
					}
					break;
				// h places a bust-up. changeBustupPosition returns the position in num and the
				// image in val, and -1 in either means nothing is done. Position 3 clears all
				// three slots, and only while bup_all_clr_flg is 0, which it then sets.
				case 'h':
					if (put_cnt >= 65534)
					{
						num = (val = -1);
						changeBustupPosition(app, menustr, pos, ref num, ref val);
						if (num != -1 && val != -1 && (num != 3 || app.bup_all_clr_flg == 0))
						{
							if (num == 3)
							{
								for (work = 0; work < 3; work++)
								{
									app.face_type[work] = 0;
									app.mouth_type[work] = 0;
									app.tere_type[work] = 0;
								}
								app.bup_all_clr_flg = 1;
							}
							else
							{
								// Positions above 3 map onto slots 0 to 2 as (num-4) % 3, so
								// position 5 clears slot 1, and position 8 clears slot 1 as well.
								work = num;
								if (work > 3)
								{
									work -= 4;
									work %= 3;
								}
								app.face_type[work] = 0;
								app.mouth_type[work] = 0;
								app.tere_type[work] = 0;
							}
							// Positions of 4 and up also set the tere flag of slot num-4, and the
							// code continues with that slot number.
							if (num > 3)
							{
								num -= 4;
								app.tere_type[num] = 1;
							}
							// A new image is loaded through bup_set. If the slot already shows
							// val, only bits 0 and 9 of cptDrw (513) are raised. The slot also
							// becomes active when its old image is nonzero and below
							// KEY_DIR_SC_DN.
							if (num == 3 || app.bupOldNum[num] != val)
							{
								bup_set(app, val, num);
							}
							else
							{
								app.cptDrw |= 513;
								if (app.bupOldNum[num] != 0 && app.bupOldNum[num] < KEY_DIR_SC_DN)
								{
									app.bup_active_pos = (short)num;
								}
							}
						}
					}
					// h consumes the letter and the three characters after it, whether or not the
					// pass acts.
					pos += 2;
					break;
				// l is the execFlg-only bust-up with expressions. It works like h but also reads
				// two-digit face and mouth fields at pos+3 and pos+5 and clears the sub types. It
				// consumes the letter and seven characters.
				case 'l':
					if (execFlg != 0)
					{
						num = (val = -1);
						changeBustupPosition(app, menustr, pos, ref num, ref val);
						if (num != -1 && val != -1 && (num != 3 || app.bup_all_clr_flg == 0))
						{
							if (num == 3)
							{
								for (work = 0; work < 3; work++)
								{
									app.face_type[work] = 0;
									app.mouth_type[work] = 0;
									app.tere_type[work] = 0;
									app.face_sub_type[work] = 0;
									app.mouth_sub_type[work] = 0;
								}
								app.bup_all_clr_flg = 1;
							}
							else
							{
								work = num;
								if (work > 3)
								{
									work -= 4;
									work %= 3;
								}
								app.face_type[work] = 0;
								app.mouth_type[work] = 0;
								app.tere_type[work] = 0;
								app.face_sub_type[work] = 0;
								app.mouth_sub_type[work] = 0;
								if (nameOnly != 0)
								{
									// With nameOnly set, the face and mouth fields go to locals
									// for req_name_bust_up, and the app arrays stay cleared.
									bupFace = (sbyte)int.Parse(menustr.Substring(pos + 3, 2));
									bupMouth = (sbyte)int.Parse(menustr.Substring(pos + 5, 2));
								}
								else
								{
									app.face_type[work] = (sbyte)int.Parse(menustr.Substring(pos + 3, 2));
									app.mouth_type[work] = (sbyte)int.Parse(menustr.Substring(pos + 5, 2));
								}
							}
							if (nameOnly != 0)
							{
								if (num > 3)
								{
									// Position 7 and up selects slot num-7 with tere value 2 and
									// splits each two-digit field: the tens become the sub type
									// and the units the main type, so face 23 gives sub 2 and face
									// 3. Positions 4 to 6 select slot num-4 with tere value 1.
									if (num >= 7)
									{
										num -= 7;
										bupPos = num;
										bupTere = 2;
										bupFaceSub = (sbyte)(bupFace / 10);
										bupMouthSub = (sbyte)(bupMouth / 10);
										bupFace %= 10;
										bupMouth %= 10;
									}
									else
									{
										num -= 4;
										bupPos = num;
										bupTere = 1;
									}
								}
								else
								{
									// bupNum is set only for positions 0 to 3. Otherwise it keeps
									// its earlier value, which is -1 unless a previous l in this
									// string set it.
									bupPos = num;
									bupNum = val;
								}
								req_name_bust_up(app, nameCode, bupNum, bupPos, bupFace, bupMouth, bupTere, bupFaceSub, bupMouthSub);
							}
							else
							{
								if (num > 3)
								{
									if (num >= 7)
									{
										num -= 7;
										app.tere_type[num] = 2;
										app.face_sub_type[num] = (sbyte)(app.face_type[num] / 10);
										app.mouth_sub_type[num] = (sbyte)(app.mouth_type[num] / 10);
										app.face_type[num] %= 10;
										app.mouth_type[num] %= 10;
									}
									else
									{
										num -= 4;
										app.tere_type[num] = 1;
									}
								}
								// Outside name-only mode, a changed image both requests the name
								// bust-up with the current face data and loads the image. An
								// unchanged image only raises cptDrw and may make the slot active,
								// as in h.
								if (num == 3 || app.bupOldNum[num] != val)
								{
									req_name_bust_up(app, nameCode, val, num, app.face_type[num], app.mouth_type[num], app.tere_type[num], app.face_sub_type[num], app.mouth_sub_type[num]);
									bup_set(app, val, num);
								}
								else
								{
									app.cptDrw |= 513;
									if (app.bupOldNum[num] != 0 && app.bupOldNum[num] < KEY_DIR_SC_DN)
									{
										app.bup_active_pos = (short)num;
									}
								}
							}
						}
					}
					pos += 6;
					break;
				// E starts an effect and makes the method return 1. On an execFlg pass with no
				// effect running, five values are read, either in parentheses (val, num,
				// arg3..arg5) or as fixed-width digits 1,2,2,2,2, and passed to efe_set.
				case 'E':
					result = 1;
					next = src[pos];
					if (execFlg != 0 && app.efe_draw_flg == 0)
					{
						if (next == '(')
						{
							app.str_num_idx = pos + 1;
							val = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
							num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
							arg3 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
							arg4 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
							arg5 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
							pos = app.str_num_idx - 1;
							if (put_cnt >= 65534)
							{
								efe_set(app, val, num, arg3, arg4, arg5);
							}
						}
						else
						{
							if (put_cnt >= 65534)
							{
								num = int.Parse(menustr.Substring(pos, 1));
								efe_set(app, num, int.Parse(menustr.Substring(pos + 1, 2)), int.Parse(menustr.Substring(pos + 3, 2)), int.Parse(menustr.Substring(pos + 5, 2)), int.Parse(menustr.Substring(pos + 7, 2)));
							}
							// The fixed-width form spans nine characters after the letter; pos+8
							// plus the loop step moves past them.
							pos += 8;
						}
						if (put_cnt >= 65534)
						{
							// efe_draw_next_bg 99 becomes 0 and 9 becomes the value of
							// scr_hensu[1251]; other values stay as efe_set left them.
							if (app.efe_draw_next_bg == 99)
							{
								app.efe_draw_next_bg = 0;
							}
							else if (app.efe_draw_next_bg == 9)
							{
								app.efe_draw_next_bg = app.scr_hensu[1251];
							}
						}
					}
					else
					{
						// When no new effect may start, a pass with put_cnt of 65534 or more steps
						// the running effect through disp_efe_ctrl while bit 7 of efe_draw_flg is
						// clear. If that bit has just appeared and efe_draw_key_wait is nonzero,
						// efe_draw_key_wait becomes 2. The arguments are skipped either way.
						if (put_cnt >= 65534 && (app.efe_draw_flg & 128) == 0)
						{
							disp_efe_ctrl(app);
							if ((app.efe_draw_flg & 128) != 0 && app.efe_draw_key_wait != 0)
							{
								app.efe_draw_key_wait = 2;
							}
						}
						if (next == '(')
						{
							app.str_num_idx = pos + 1;
							str_num_get(app, menustr, app.str_num_idx, ")", 0);
							pos = app.str_num_idx - 1;
						}
						else
						{
							pos += 8;
						}
					}
					break;
				// M requests a sound: one digit gives the channel and two digits the number. 97
				// stores the driver's last sound number in scr_snd_memo, and 96 replays that
				// number. Channel 0 goes through scr_bgm_req_flg and the others through
				// scr_snd_req_flg, so each request is sent once while its flag stays set.
				case 'M':
					if (put_cnt >= 65534)
					{
						num = int.Parse(menustr.Substring(pos, 1));
						val = int.Parse(menustr.Substring(pos + 1, 2));
						if (val == 97)
						{
							scr_snd_memo = Velroren.SndDrv.last_snd_no;
						}
						else
						{
							if (val == 96)
							{
								val = scr_snd_memo;
							}
							if (num == 0)
							{
								if (app.scr_bgm_req_flg == 0)
								{
									scr_snd_req(app, num, val);
									app.scr_bgm_req_flg = 1;
								}
							}
							else if (app.scr_snd_req_flg == 0)
							{
								scr_snd_req(app, num, val);
								app.scr_snd_req_flg = 1;
							}
						}
					}
					// M consumes the letter and three characters.
					pos += 2;
					break;
				// N reads a three-digit speaker code into nameCode. The name window changes only
				// when nameOnly is off, msg_not_clr_cnt is 0 and the code differs from the shown
				// one. Code 999 sets the active bust-up to -1, codes below 11 become the active
				// number, and other codes set KEY_DIR_SC_DN.
				case 'N':
					if (put_cnt >= 65534)
					{
						num = int.Parse(menustr.Substring(pos, 3));
						nameCode = num;
						if (nameOnly == 0 && app.msg_not_clr_cnt == 0 && app.name_win_cod != num)
						{
							app.name_win_cod = (short)num;
							if (app.name_win_cod != 999)
							{
								app.name_win_idx = app.name_win_cod;
								if (app.name_win_cod < 11)
								{
									app.bup_active_num = app.name_win_cod;
								}
								else
								{
									app.bup_active_num = KEY_DIR_SC_DN;
								}
							}
							else
							{
								app.bup_active_num = -1;
							}
							if (nameCode != 999)
							{
								set_name_bust_up(app, nameCode);
							}
						}
					}
					// N consumes the letter and three digits.
					pos += 2;
					break;
				// i gives an item. The parenthesised form takes a kind, an index and an optional
				// count; the count is 1 when the second value ended at ')'. The item number is
				// item_base_tbl[kind] plus the index.
				case 'i':
					next = src[pos];
					if (next == '(')
					{
						app.str_num_idx = pos + 1;
						arg3 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						val = 1;
						if (app.str_end_cod != ')')
						{
							val = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						}
						pos = app.str_num_idx - 1;
						if (put_cnt >= 65534 && (app.item_set_flg & 1 << app.item_set_cnt) == 0)
						{
							// The icon pattern and colour used by later C7 text come from the
							// item. When no colour entry exists, the colour falls back to 10 plus
							// the kind.
							app.item_col_idx2 = item_icon_ptn_get(app, item_base_tbl[arg3] + num);
							app.item_col_idx = getColIdxItemTbxPicChangeTbl(app, item_base_tbl[arg3] + num, 1);
							if (app.item_col_idx == -1)
							{
								app.item_col_idx = 10 + arg3;
							}
							app.item_chk_cnt = val;
							// The result of item_chk is kept in scr_flg[1], once per occurrence
							// through item_set_flg and item_set_cnt.
							app.scr_flg[1] = (sbyte)item_chk(app, item_base_tbl[arg3] + num, 1);
							app.item_set_flg |= 1 << app.item_set_cnt;
							app.item_set_cnt++;
						}
					}
					else
					{
						// The short form reads a two-digit item number and consumes the letter and
						// two characters. It does not touch the icon or the colour.
						if (put_cnt >= 65534 && (app.item_set_flg & 1 << app.item_set_cnt) == 0)
						{
							num = int.Parse(menustr.Substring(pos, 2));
							app.scr_flg[1] = (sbyte)item_chk(app, num, 1);
							app.item_set_flg |= 1 << app.item_set_cnt;
							app.item_set_cnt++;
						}
						pos++;
					}
					break;
				case 'I':
					next = src[pos];
					if (next == '(')
					{
						app.str_num_idx = pos + 1;
						arg3 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						val = 1;
						if (app.str_end_cod != ')')
						{
							val = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						}
						pos = app.str_num_idx - 1;
						if (put_cnt >= 65534 && (app.item_clr_flg & 1 << app.item_clr_cnt) == 0)
						{
							app.item_col_idx2 = item_icon_ptn_get(app, item_base_tbl[arg3] + num);
							app.item_col_idx = getColIdxItemTbxPicChangeTbl(app, item_base_tbl[arg3] + num, 1);
							if (app.item_col_idx == -1)
							{
								app.item_col_idx = 10 + arg3;
							}
							app.item_chk_cnt = val;
							app.scr_flg[1] = (sbyte)item_chk(app, item_base_tbl[arg3] + num, 0);
							app.item_clr_flg |= 1 << app.item_clr_cnt;
							app.item_clr_cnt++;
						}
					}
					else
					{
						if (put_cnt >= 65534)
						{
							num = int.Parse(menustr.Substring(pos, 2));
							if ((app.item_clr_flg & 1 << app.item_clr_cnt) == 0)
							{
								app.scr_flg[1] = (sbyte)item_chk(app, num, 0);
								app.item_clr_flg |= 1 << app.item_clr_cnt;
								app.item_clr_cnt++;
							}
						}
						pos++;
					}
					break;
				// j evaluates a conditional jump list, only while no condition has been chosen
				// (msg_if_jyoken is -1) and the pass changes state. Conditions are read up to ':',
				// then targets. Any failed condition sets num to 1, so num also serves as the
				// index of the target that will be taken.
				case 'j':
					app.str_num_idx = pos + 1;
					app.str_end_cod = '\0';
					arg7 = 0;
					arg6 = 0;
					num = 0;
					val = 0;
					if (put_cnt >= 65534 && app.msg_if_jyoken == -1)
					{
						app.msg_if_jmp_cnt = 0;
						while (app.str_end_cod != ')')
						{
							// val 0 is the condition phase and val 1 the target phase.
							if (val == 0)
							{
								// Each read leaves the command name in msg_cmd_str, its numbers in
								// msg_num and msg_num_cnt, and the terminator from '&:,)' in
								// str_end_cod.
								msg_cmd_get(app, menustr, app.str_num_idx, "&:,)");
								if (app.msg_num_cnt > 0)
								{
									// Flag tests: FON fails when bit 0 of the flag is clear and
									// FOF/FOFF when it is set. FEQ fails when the flag differs
									// from the value, FDE when it is below it and FSE when it is
									// above it.
									if (app.msg_cmd_str == "FON")
									{
										if ((app.scr_flg[app.msg_num[0]] & 1) == 0)
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "FOF" || app.msg_cmd_str == "FOFF")
									{
										if ((app.scr_flg[app.msg_num[0]] & 1) != 0)
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "FEQ")
									{
										if (app.scr_flg[app.msg_num[0]] != app.msg_num[1])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "FDE")
									{
										if (app.scr_flg[app.msg_num[0]] < app.msg_num[1])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "FSE")
									{
										if (app.scr_flg[app.msg_num[0]] > app.msg_num[1])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "HEQ")
									{
										// Variable tests call hen_calc_chk first, then compare
										// hensu_chk_data_get with the value. HEQ fails on a
										// difference, HNE on equality, HDE when below and HSE when
										// above.
										hen_calc_chk(app, app.msg_num[0]);
										if (hensu_chk_data_get(app, app.msg_num[0], app.msg_num[1]) != app.msg_num[1])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "HNE")
									{
										hen_calc_chk(app, app.msg_num[0]);
										if (hensu_chk_data_get(app, app.msg_num[0], app.msg_num[1]) == app.msg_num[1])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "HDE")
									{
										hen_calc_chk(app, app.msg_num[0]);
										if (hensu_chk_data_get(app, app.msg_num[0], app.msg_num[1]) < app.msg_num[1])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "HSE")
									{
										hen_calc_chk(app, app.msg_num[0]);
										if (hensu_chk_data_get(app, app.msg_num[0], app.msg_num[1]) > app.msg_num[1])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "HBIT")
									{
										hen_calc_chk(app, app.msg_num[0]);
										// HBIT fails when the selected bit is clear; the third
										// number is passed plus one.
										if (sint_bit_get(app, app.scr_hensu, app.msg_num[0], app.msg_num[1], app.msg_num[2] + 1) == 0)
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "IEQ2")
									{
										// The tests ending in 2 compare the held count of
										// item_base_tbl[kind]+index, read through
										// get_have_item_num, with the third number.
										int kind = app.msg_num[0];
										arg6 = item_base_tbl[kind] + app.msg_num[1];
										if (get_have_item_num(app, (short)arg6, 0) != app.msg_num[2])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "IDE2")
									{
										int kind = app.msg_num[0];
										arg6 = item_base_tbl[kind] + app.msg_num[1];
										if (get_have_item_num(app, (short)arg6, 0) < app.msg_num[2])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "ISE2")
									{
										int kind = app.msg_num[0];
										arg6 = item_base_tbl[kind] + app.msg_num[1];
										if (get_have_item_num(app, (short)arg6, 0) > app.msg_num[2])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "IEQ")
									{
										int kind = app.msg_num[0];
										// IEQ, IDE and ISE read the low byte of a script flag
										// instead. Item numbers below 330 map to flag 720+item and
										// the others to 600+item-330, so item 335 reads flag 605.
										if (item_base_tbl[kind] + app.msg_num[1] < 330)
										{
											arg6 = 720 + item_base_tbl[kind] + app.msg_num[1];
										}
										else
										{
											arg6 = 600 + item_base_tbl[kind] + app.msg_num[1] - 330;
										}
										if ((app.scr_flg[arg6] & 255) != app.msg_num[2])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "IDE")
									{
										int kind = app.msg_num[0];
										if (item_base_tbl[kind] + app.msg_num[1] < 330)
										{
											arg6 = 720 + item_base_tbl[kind] + app.msg_num[1];
										}
										else
										{
											arg6 = 600 + item_base_tbl[kind] + app.msg_num[1] - 330;
										}
										if ((app.scr_flg[arg6] & 255) < app.msg_num[2])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "ISE")
									{
										int kind = app.msg_num[0];
										if (item_base_tbl[kind] + app.msg_num[1] < 330)
										{
											arg6 = 720 + item_base_tbl[kind] + app.msg_num[1];
										}
										else
										{
											arg6 = 600 + item_base_tbl[kind] + app.msg_num[1] - 330;
										}
										if ((app.scr_flg[arg6] & 255) > app.msg_num[2])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "GEQ")
									{
										// The G tests compare the sint at scr_hensu 469 with the
										// first number.
										if (sint_get(app, app.scr_hensu, 469) != app.msg_num[0])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "GDE")
									{
										if (sint_get(app, app.scr_hensu, 469) < app.msg_num[0])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "GSE")
									{
										if (sint_get(app, app.scr_hensu, 469) > app.msg_num[0])
										{
											num = 1;
										}
									}
									else if (app.msg_cmd_str == "SKLCHK" && sint_bit_get(app, app.scr_hensu, 763 + app.msg_num[0] * KEY_DIR_1, KEY_DIR_1, app.msg_num[1] + 1) == 0)
									{
										// SKLCHK fails when the skill bit for member msg_num[0]
										// and skill msg_num[1] is clear.
										num = 1;
									}
									// A ':' terminator ends the condition list and switches to
									// reading targets.
									if (app.str_end_cod == ':')
									{
										val = 1;
									}
								}
							}
							else
							{
								// A target is either a label alone, using the current map
								// scr_hensu[460], or a map, x, y, direction and label separated by
								// commas. A leading quote marks the target through
								// msg_if_jmp_lavel_adr.
								app.msg_if_jmp_lavel_adr[app.msg_if_jmp_cnt] = 0;
								if (menustr[app.str_num_idx] == '\'')
								{
									app.msg_if_jmp_lavel_adr[app.msg_if_jmp_cnt] = 1;
								}
								arg6 = app.scr_hensu[460];
								arg7 = str_num_get(app, menustr, app.str_num_idx, "#:,)", 0);
								arg5 = -1;
								arg4 = -1;
								arg3 = -1;
								if (app.str_end_cod == ',')
								{
									arg6 = arg7;
									arg5 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									arg4 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									arg3 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									arg7 = str_num_get(app, menustr, app.str_num_idx, "#:,)", 0);
								}
								// Targets are stored in order from msg_if_jmp_cnt, so the first is
								// index 0 and the one taken after a failed test is index 1. With
								// label-only targets 10 and 20, conditions that all hold choose 10
								// and any failure chooses 20.
								app.msg_if_jmp_map[app.msg_if_jmp_cnt] = arg6;
								app.msg_if_jmp_lavel[app.msg_if_jmp_cnt] = arg7;
								app.msg_if_jmp_x[app.msg_if_jmp_cnt] = arg5;
								app.msg_if_jmp_y[app.msg_if_jmp_cnt] = arg4;
								app.msg_if_jmp_muki[app.msg_if_jmp_cnt] = arg3;
								app.msg_if_jmp_cnt++;
								// A '#' closes one alternative. If its conditions held and its
								// label is nonzero, the rest of the list is skipped and that
								// target stays as the only entry. Otherwise the bookkeeping is
								// reset and the next alternative's conditions are read.
								if (app.str_end_cod == '#')
								{
									if (num == 0)
									{
										if (app.msg_if_jmp_lavel[num] != 0)
										{
											str_num_get(app, menustr, app.str_num_idx, ")", 0);
											app.msg_if_jmp_cnt = 1;
										}
										else
										{
											arg7 = 0;
											arg6 = 0;
											num = 0;
											val = 0;
											app.msg_if_jmp_cnt = 0;
										}
									}
									else
									{
										arg7 = 0;
										arg6 = 0;
										num = 0;
										val = 0;
										app.msg_if_jmp_cnt = 0;
									}
								}
							}
						}
						// The target at index num is chosen when it exists and its label is
						// nonzero. Otherwise the list is emptied and no condition is chosen.
						if (num < app.msg_if_jmp_cnt)
						{
							if (app.msg_if_jmp_lavel[num] != 0)
							{
								app.msg_if_jyoken = num;
							}
							else
							{
								app.msg_if_jmp_cnt = 0;
							}
						}
					}
					else
					{
						// When the list is not evaluated, the whole argument list is skipped to
						// its ')'.
						str_num_get(app, menustr, app.str_num_idx, ")", 0);
					}
					pos = app.str_num_idx - 1;
					break;
				// z drives fairy_init and fairy_end_flg, only while sys_save[KEY_DIR_16] is 0.
				// Operands 0 and 2 call fairy_init, with 2 also copying the player's facing into
				// fairy_vec_log[0], and scr_flg[74] is set when fairy_narabi[0] is non-negative.
				// Any other operand sets fairy_end_flg when scr_flg[74] is on.
				case 'z':
					next = src[pos];
					if (next == '(')
					{
						app.str_num_idx = pos + 1;
						num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						if (app.sys_save[KEY_DIR_16] == 0 && put_cnt >= 65534)
						{
							switch (num)
							{
							case 0:
							case 2:
								fairy_init(app);
								if (num == 2)
								{
									app.fairy_vec_log[0] = app.gchr_muki[app.plyIdx];
								}
								if (app.fairy_narabi[0] >= 0)
								{
									app.scr_flg[74] = 1;
								}
								break;
							default:
								if (app.scr_flg[74] != 0)
								{
									app.fairy_end_flg = 1;
								}
								break;
							}
						}
						pos = app.str_num_idx - 1;
					}
					break;
				// J, R and Z store a jump request in app's msg_jmp fields. Only the first request
				// is kept, because msg_jmp_flg must still be 0.
				case 'J':
				case 'R':
				case 'Z':
				{
					int indirect = 0;
					next = src[pos];
					// An 'H' right after the opening character makes the label indirect: the label
					// is read from scr_hensu at that index, keeping the low 16 bits.
					if (pos + 1 < src.Length && src[pos + 1] == 'H')
					{
						indirect++;
						pos++;
					}
					if (next == '(')
					{
						int quoted = 0;
						app.str_num_idx = pos + 1;
						val = app.scr_hensu[460];
						// A quote before the first value gives J and R jumps flag 3 instead of 1
						// or 2.
						if (menustr[app.str_num_idx] == '\'')
						{
							quoted = 1;
						}
						num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						arg5 = -1;
						arg4 = -1;
						arg3 = -1;
						// With one value, that value is the label and the map stays the current
						// one. With a comma, the first number becomes the map, and J and R then
						// read x, y, direction and label.
						if (app.str_end_cod == ',')
						{
							val = num;
							if (code != 'Z')
							{
								arg5 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
								arg4 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
								arg3 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
								num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
							}
							else
							{
								// Z keeps its first number as the label and reads up to two
								// optional values, defaulting to -1. A -1 result restores the
								// saved index so the next character is read again.
								int saveIdx = app.str_num_idx;
								arg5 = str_num_get(app, menustr, app.str_num_idx, ",)", -1);
								if (arg5 == -1)
								{
									app.str_num_idx = saveIdx;
								}
								else
								{
									saveIdx = app.str_num_idx;
									arg4 = str_num_get(app, menustr, app.str_num_idx, ",)", -1);
									if (arg4 == -1)
									{
										app.str_num_idx = saveIdx;
									}
								}
							}
						}
						pos = app.str_num_idx - 1;
						if (put_cnt >= 65534 && app.msg_jmp_flg == 0)
						{
							if (indirect != 0)
							{
								num = app.scr_hensu[num] & 65535;
							}
							// Z sets flag 4 for label 0 and 5 otherwise, sets msg_not_clr_cnt to
							// 1, increments not_flip_cnt and puts scr_msg_wait at 6. The optional
							// values become the gosub character (only when given or when
							// wk_scr_gosub_cnt is negative) and the return key.
							if (code == 'Z')
							{
								if (num == 0)
								{
									app.msg_jmp_flg = 4;
									app.msg_not_clr_cnt = 1;
									app.not_flip_cnt++;
								}
								else
								{
									app.msg_jmp_flg = 5;
									app.msg_not_clr_cnt = 1;
									app.not_flip_cnt++;
								}
								if (app.wk_scr_gosub_cnt < 0 || arg5 != -1)
								{
									app.wk_scr_gosub_chr = arg5;
								}
								app.wk_scr_gosub_ret_key = arg4;
								app.msg_jmp_lavel = num;
								app.scr_msg_wait = 6;
							}
							else
							{
								// J and R store the label, map, position and direction. A quoted
								// target sets flag 3, R sets 2 and J sets 1.
								if (quoted != 0)
								{
									app.msg_jmp_flg = 3;
								}
								else if (code == 'R')
								{
									app.msg_jmp_flg = 2;
								}
								else
								{
									app.msg_jmp_flg = 1;
								}
								app.msg_jmp_lavel = num;
								app.msg_jmp_map = val;
								app.msg_jmp_x = arg5;
								app.msg_jmp_y = arg4;
								app.msg_jmp_muki = arg3;
							}
						}
					}
					break;
				}
				// c runs a comma-separated list of named commands up to ')'. A command is acted on
				// only during a state-changing pass, and only when msg_cmd_get found at least one
				// number for it.
				case 'c':
					app.str_num_idx = pos + 1;
					app.str_end_cod = '\0';
					while (app.str_end_cod != ')')
					{
						msg_cmd_get(app, menustr, app.str_num_idx, ",)");
						if (put_cnt >= 65534 && app.msg_num_cnt > 0)
						{
							if (app.msg_cmd_str == "YAD")
							{
								// YAD runs once while scr_yad_flg is 0. With one number, every
								// party slot 430..435 holding a member is handled; with more, only
								// members listed after the first number. Each gets sint 555/1276
								// set from chr_para_get, scr_hensu[571+id] set to the sum of 579,
								// 715 and 891, and bit 14 of scr_hensu[1201+id] cleared (-16385 is
								// ~0x4000).
								if (app.scr_yad_flg == 0)
								{
									if (app.msg_num_cnt == 1)
									{
										for (int slot = 0; slot < 6; slot++)
										{
											work = app.scr_hensu[430 + slot];
											if (work >= 0)
											{
												sint_set2(app, app.scr_hensu, 555 + work, 1276 + work, chr_para_get(app, work, 8));
												app.scr_hensu[571 + work] = (short)(app.scr_hensu[579 + work] + app.scr_hensu[715 + work] + app.scr_hensu[891 + work]);
												app.scr_hensu[1201 + work] &= -16385;
											}
										}
									}
									else
									{
										for (sub = 1; sub < app.msg_num_cnt; sub++)
										{
											for (int slot = 0; slot < 6; slot++)
											{
												work = app.scr_hensu[430 + slot];
												if (work >= 0 && work == app.msg_num[sub])
												{
													sint_set2(app, app.scr_hensu, 555 + work, 1276 + work, chr_para_get(app, work, 8));
													app.scr_hensu[571 + work] = (short)(app.scr_hensu[579 + work] + app.scr_hensu[715 + work] + app.scr_hensu[891 + work]);
													app.scr_hensu[1201 + work] &= -16385;
												}
											}
										}
									}
									app.scr_yad_flg = 1;
								}
							}
							else if (app.msg_cmd_str == "FOG_OFF")
							{
								// FOG_OFF disables the camera's WaveFog component. FOG_ON enables
								// it with colour col_tbl[n0], n1/100, n2 as given and n3/1000, so
								// 50 and 25 give 0.5 and 0.025.
								WaveFog camera = GetCamera<WaveFog>();
								camera.enabled = false;
							}
							else if (app.msg_cmd_str == "FOG_ON")
							{
								WaveFog camera = GetCamera<WaveFog>();
								uint fogColor = (uint)col_tbl[app.msg_num[0]];
								float fogPara1 = app.msg_num[1] / 100f;
								float fogPara2 = app.msg_num[2];
								float fogPara3 = app.msg_num[3] / 1000f;
								camera.enabled = true;
								camera.SetParamater(fogColor, fogPara1, fogPara2, fogPara3);
							}
							else if (app.msg_cmd_str == "TWIRL")
							{
								// Each image-effect command wraps the camera's matching component,
								// passes all parsed numbers to Init and adds the wrapper to
								// ImageEffect._list.
								gameSystem.Twirl item6 = new gameSystem.Twirl();
								item6.effect = GetCamera<UnityStandardAssets.ImageEffects.Twirl>();
								item6.Init(app.msg_num);
								gameSystem.ImageEffect._list.Add(item6);
							}
							else if (app.msg_cmd_str == "VORTEX")
							{
								gameSystem.Vortex item5 = new gameSystem.Vortex();
								item5.effect = GetCamera<UnityStandardAssets.ImageEffects.Vortex>();
								item5.Init(app.msg_num);
								gameSystem.ImageEffect._list.Add(item5);
							}
							else if (app.msg_cmd_str == "VIGNETTE")
							{
								gameSystem.Vignette item4 = new gameSystem.Vignette();
								item4.effect = GetCamera<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
								item4.Init(app.msg_num);
								gameSystem.ImageEffect._list.Add(item4);
							}
							else if (app.msg_cmd_str == "SEPIA")
							{
								gameSystem.SepiaTone item3 = new gameSystem.SepiaTone();
								item3.effect = GetCamera<UnityStandardAssets.ImageEffects.SepiaTone>();
								item3.Init(app.msg_num);
								gameSystem.ImageEffect._list.Add(item3);
							}
							else if (app.msg_cmd_str == "BLOOM")
							{
								gameSystem.Bloom item2 = new gameSystem.Bloom();
								item2.effect = GetCamera<UnityStandardAssets.ImageEffects.Bloom>();
								item2.Init(app.msg_num);
								gameSystem.ImageEffect._list.Add(item2);
							}
							else if (app.msg_cmd_str == "PARTICLE")
							{
								draw_2d_req_init(app);
								// PARTICLE draws a 2D request at an offset from the screen centre;
								// draw mode 0 is replaced by 2.
								draw_2d_req(app, app.msg_num[0], app.msg_num[1] + Screen.width / 2, app.msg_num[2] + Screen.height / 2, 0, 1);
								int drawMode = app.msg_num[3];
								if (drawMode == 0)
								{
									drawMode = 2;
								}
								draw_2d_req_draw_sub(app, drawMode, 0);
							}
							else if (app.msg_cmd_str == "CSTC")
							{
								// CSTC zeroes scr_hensu[1201+id] when that member is in a party
								// slot.
								for (int slot = 0; slot < 6; slot++)
								{
									if (app.scr_hensu[430 + slot] == app.msg_num[0])
									{
										app.scr_hensu[1201 + app.msg_num[0]] = 0;
										break;
									}
								}
							}
							else if (app.msg_cmd_str == "PRSET")
							{
								tairetu_koritu_chk(app);
							}
							else if (app.msg_cmd_str == "COF")
							{
								// COF removes a member. If the member is found, their formation
								// entry (1211 plus the tairetu index) becomes -1, later slots move
								// up one, and slot 435 becomes -1.
								int slot;
								for (slot = 0; slot < 6; slot++)
								{
									if (app.scr_hensu[430 + slot] == app.msg_num[0])
									{
										break;
									}
								}
								if (slot < 6)
								{
									app.scr_hensu[1211 + tairetu_idx_get(app, app.scr_hensu[430 + slot])] = -1;
									for (work = slot; work < 5; work++)
									{
										app.scr_hensu[430 + work] = app.scr_hensu[430 + work + 1];
									}
									app.scr_hensu[430 + work] = -1;
									work = 0;
									// Counts the leading members whose sint 555/1276 is 0 or less.
									// When every remaining member qualifies, the first one is set
									// to 1; two members both at 0 give slot 2 == work 2.
									for (slot = 0; slot < 6; slot++)
									{
										if (app.scr_hensu[430 + slot] < 0)
										{
											break;
										}
										if (sint_get2(app, app.scr_hensu, 555 + app.scr_hensu[430 + slot], 1276 + app.scr_hensu[430 + slot]) <= 0)
										{
											work++;
										}
									}
									if (slot == work)
									{
										sint_set2(app, app.scr_hensu, 555 + app.scr_hensu[430], 1276 + app.scr_hensu[430], 1);
									}
									// When btl_narabi_idx_get2 does not return -1 for
									// scr_hensu[1219], that entry becomes the first party member,
									// and fairy_narabi_reset runs while sys_save[KEY_DIR_16] is 0.
									if (btl_narabi_idx_get2(app, app.scr_hensu[1219]) != -1)
									{
										app.scr_hensu[1219] = app.scr_hensu[430];
										if (app.sys_save[KEY_DIR_16] == 0)
										{
											fairy_narabi_reset(app);
										}
									}
								}
								else if (app.msg_num[0] >= 4)
								{
									// A member of 4 or above who is not in a party slot only loses
									// their formation entry, followed by tairetu_tandoku_chk and
									// hen_player_reset.
									if (tairetu_idx_get(app, app.msg_num[0]) != -1)
									{
										app.scr_hensu[1211 + tairetu_idx_get(app, app.msg_num[0])] = -1;
									}
									tairetu_tandoku_chk(app);
									hen_player_reset(app);
								}
							}
							else if (app.msg_cmd_str == "CON")
							{
								// CON adds member n0 to the first free slot. Finding the member
								// already present sets slot to 6, which skips the addition, and a
								// full party skips it too. Only ids below 4 are added, and
								// hen_player_reset runs in every case.
								int slot;
								for (slot = 0; slot < 6; slot++)
								{
									if (app.scr_hensu[430 + slot] == app.msg_num[0])
									{
										slot = 6;
										break;
									}
									if (app.scr_hensu[430 + slot] < 0)
									{
										break;
									}
								}
								if (slot < 6 && app.msg_num[0] < 4)
								{
									app.scr_hensu[430 + slot] = (short)app.msg_num[0];
									// For each of the 10 equipment slots, an equipped item whose
									// held count exceeds 99 goes through item_chk with 0.
									for (slot = 0; slot < 10; slot++)
									{
										if (app.scr_hensu[soubi_idx_tbl[slot] + app.msg_num[0]] >= 0 && get_have_item_num(app, app.scr_hensu[soubi_idx_tbl[slot] + app.msg_num[0]], 0) > 99)
										{
											item_chk(app, app.scr_hensu[soubi_idx_tbl[slot] + app.msg_num[0]], 0);
										}
									}
									// The added member also takes the first free formation entry
									// (-1) in 1211..1216.
									for (work = 0; work < 6; work++)
									{
										if (app.scr_hensu[1211 + work] == -1)
										{
											app.scr_hensu[1211 + work] = (short)app.msg_num[0];
											break;
										}
									}
								}
								hen_player_reset(app);
							}
							else if (app.msg_cmd_str == "S_SOUBI")
							{
								// S_SOUBI equips members 0..3 from ini_ply_data rows 8..11: column
								// 4 into slot 0, column 5 into slot 1 and column 9 into slot 5.
								// Negative entries are skipped.
								for (int member = 0; member < 4; member++)
								{
									if (ini_ply_data[8 + member][4] >= 0)
									{
										item_soubi(app, 0, -1, member, ini_ply_data[8 + member][4], 0);
									}
									if (ini_ply_data[8 + member][5] >= 0)
									{
										item_soubi(app, 1, -1, member, ini_ply_data[8 + member][5], 0);
									}
									if (ini_ply_data[8 + member][9] >= 0)
									{
										item_soubi(app, 5, -1, member, ini_ply_data[8 + member][9], 0);
									}
								}
							}
							else if (app.msg_cmd_str == "PSAV")
							{
								// PSAV 0 copies the party, the formation, each member's 699 value,
								// entries 703..705 and 1161 into script flags as sbyte values.
								// PSAV 1 copies them back and may call fairy_narabi_reset.
								if (app.msg_num[0] == 0)
								{
									app.scr_hensu[1220] = app.scr_hensu[1219];
									for (int slot = 0; slot < 6; slot++)
									{
										app.scr_flg[KEY_DIR_27 + slot] = (sbyte)app.scr_hensu[430 + slot];
										app.scr_flg[KEY_DIR_5 + slot] = (sbyte)app.scr_hensu[1211 + slot];
										if (app.scr_hensu[430 + slot] >= 0)
										{
											app.scr_flg[KEY_DIR_ASTER + slot] = (sbyte)app.scr_hensu[699 + app.scr_hensu[430 + slot]];
										}
									}
									app.scr_flg[KEY_DIR_11] = (sbyte)app.scr_hensu[703];
									app.scr_flg[KEY_DIR_20] = (sbyte)app.scr_hensu[704];
									app.scr_flg[57] = (sbyte)app.scr_hensu[705];
									app.scr_hensu[1233] = app.scr_hensu[1161];
								}
								else if (app.msg_num[0] == 1)
								{
									app.scr_hensu[1219] = app.scr_hensu[1220];
									for (int slot = 0; slot < 6; slot++)
									{
										app.scr_hensu[430 + slot] = app.scr_flg[KEY_DIR_27 + slot];
										app.scr_hensu[1211 + slot] = app.scr_flg[KEY_DIR_5 + slot];
										if (app.scr_hensu[430 + slot] >= 0)
										{
											app.scr_hensu[699 + app.scr_hensu[430 + slot]] = app.scr_flg[KEY_DIR_ASTER + slot];
										}
									}
									app.scr_hensu[703] = app.scr_flg[KEY_DIR_11];
									app.scr_hensu[704] = app.scr_flg[KEY_DIR_20];
									app.scr_hensu[705] = app.scr_flg[57];
									app.scr_hensu[1161] = app.scr_hensu[1233];
									if (app.sys_save[KEY_DIR_16] == 0)
									{
										fairy_narabi_reset(app);
									}
								}
							}
							else if (app.msg_cmd_str == "CSET")
							{
								// CSET takes the player pattern from scr_hensu[5821] for 99, from
								// the number itself for 0..7, and from scr_hensu[1219] otherwise.
								if (app.msg_num[0] == 99)
								{
									app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[5821]);
								}
								else if (app.msg_num[0] < 8)
								{
									app.image_ptn[1] = get_ply_ptn(app, app.msg_num[0]);
								}
								else
								{
									app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[1219]);
								}
							}
							else if (app.msg_cmd_str == "VLOCK")
							{
								// VLOCK acts only when the stored flag differs from the number. A
								// stored 0 becomes 1 and snaps the view to scr_x/scr_y; any other
								// stored value becomes 0.
								if (app.scr_flg[KEY_DIR_SC_DN] != (sbyte)app.msg_num[0])
								{
									if (app.scr_flg[KEY_DIR_SC_DN] == 0)
									{
										app.scr_flg[KEY_DIR_SC_DN] = 1;
										app.view_object_x = app.scr_x;
										app.view_x = app.view_object_x;
										app.view_object_y = app.scr_y;
										app.view_y = app.view_object_y;
									}
									else
									{
										app.scr_flg[KEY_DIR_SC_DN] = 0;
									}
								}
							}
							else if (app.msg_cmd_str == "VCHAR")
							{
								// VCHAR points view n1 (default 0) at character n0 when it follows
								// someone else. The scroll base for that character is copied into
								// the v2 arrays, the character is recorded in scr_hensu[452+view],
								// and v2_scr_stop_set reapplies the limits.
								int view = 0;
								if (app.msg_num_cnt >= 2)
								{
									view = app.msg_num[1];
								}
								if (app.scr_hensu[452 + view] != (short)app.msg_num[0])
								{
									int chr = app.msg_num[0];
									scroll_base_pos_get(app, app.gchr_x[chr], app.gchr_y[chr]);
									app.v2_scr_x[view] = app.scr_x;
									app.v2_scr_y[view] = app.scr_y;
									app.v2_mini_scr_x[view] = app.mini_scr_x;
									app.v2_mini_scr_y[view] = app.mini_scr_y;
									app.scr_hensu[452 + view] = (short)chr;
									v2_scr_stop_set(app, 0, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
								}
							}
							else if (app.msg_cmd_str == "LSET")
							{
								// LSET changes the level in scr_hensu 899+id for ids below 8; a
								// computed -1 means no change.
								if (app.msg_num[0] < 8)
								{
									int level = app.msg_num[2];
									if (app.msg_num[1] == 0)
									{
										// Mode 0 raises a member who lags behind, to the highest
										// party level plus n2, capped at 998. Own level 10, party
										// best 15 and n2 2 give 17. With n2 -6 the result is 9,
										// not above 10, so nothing changes.
										int maxLevel = app.scr_hensu[899 + app.msg_num[0]];
										for (int slot = 0; slot < 6; slot++)
										{
											if (app.scr_hensu[430 + slot] >= 0 && maxLevel < app.scr_hensu[899 + app.scr_hensu[430 + slot]])
											{
												maxLevel = app.scr_hensu[899 + app.scr_hensu[430 + slot]];
											}
										}
										if (maxLevel > app.scr_hensu[899 + app.msg_num[0]])
										{
											maxLevel += level;
											if (maxLevel <= app.scr_hensu[899 + app.msg_num[0]])
											{
												maxLevel = -1;
											}
											else if (maxLevel >= 998)
											{
												maxLevel = 998;
											}
											level = maxLevel;
										}
										else
										{
											level = -1;
										}
									}
									else if (app.msg_num[1] == 1)
									{
										// Mode 1 copies the level of member n2. Any other mode
										// sets n2-1, so 20 gives 19. Neither mode ever lowers the
										// level.
										level = app.scr_hensu[899 + level];
										if (level < app.scr_hensu[899 + app.msg_num[0]])
										{
											level = -1;
										}
									}
									else
									{
										level--;
										if (level < app.scr_hensu[899 + app.msg_num[0]])
										{
											level = -1;
										}
									}
									// A new level is stored and followed by lvup_dat_set and
									// bskill_master_chk, both with mode 2.
									if (level >= 0)
									{
										app.scr_hensu[899 + app.msg_num[0]] = (short)level;
										lvup_dat_set(app, app.msg_num[0], 2);
										bskill_master_chk(app, app.msg_num[0], 2);
									}
								}
							}
							else if (app.msg_cmd_str == "YDPLT")
							{
								app.yad_plate_flg = (sbyte)app.msg_num[0];
							}
							else if (app.msg_cmd_str == "MWIN")
							{
								if (app.scr_msg_disp_up_flg != app.msg_num[0])
								{
									app.scr_msg_disp_up_flg = (sbyte)app.msg_num[0];
								}
							}
							else if (app.msg_cmd_str == "MBIT")
							{
								// MBIT sets, and MBITCLR below clears, bit n0 through sint_bit_set
								// at index 473 with width argument 3.
								sint_bit_set(app, app.scr_hensu, 473, 3, app.msg_num[0], 1);
							}
							else if (app.msg_cmd_str == "CLRSAV")
							{
								// CLRSAV runs once per mes_clear_save_flg. It copies 7000 flags
								// and 6000 variables to mem_flg and mem_hensu and rebuilds each of
								// 8 members' sint 555/1276 and entry 571 from their component
								// sums. It then overwrites a fixed set of entries; n0 0 stores 1
								// in 371 and anything else stores 2.
								if (app.mes_clear_save_flg == 0)
								{
									for (int idx = 0; idx < 7000; idx++)
									{
										app.mem_flg[idx] = app.scr_flg[idx];
									}
									for (int idx = 0; idx < 6000; idx++)
									{
										app.mem_hensu[idx] = app.scr_hensu[idx];
									}
									for (int member = 0; member < 8; member++)
									{
										sint_set2(app, app.mem_hensu, 555 + member, 1276 + member, sint_get2(app, app.mem_hensu, 563 + member, 1284 + member) + sint_get2(app, app.mem_hensu, 707 + member, 1292 + member) + sint_get2(app, app.mem_hensu, 883 + member, 1300 + member));
										app.mem_hensu[571 + member] = (short)(app.mem_hensu[579 + member] + app.mem_hensu[715 + member] + app.mem_hensu[891 + member]);
										app.mem_hensu[961 + member] = 100;
										app.mem_hensu[1201 + member] &= -16385;
									}
									app.mem_hensu[254] = 0;
									app.mem_hensu[251] = 0;
									app.mem_hensu[253] = 0;
									app.mem_flg[KEY_DIR_22] = 0;
									app.mem_hensu[261] = 200;
									app.mem_hensu[262] = 200;
									app.mem_hensu[258] = 1;
									app.mem_hensu[455] = 780;
									app.mem_hensu[456] = 4920;
									app.mem_hensu[1271] = 1;
									if (app.msg_num[0] == 0)
									{
										app.mem_hensu[371] = 1;
									}
									else
									{
										app.mem_hensu[371] = 2;
									}
									app.mes_clear_save_flg = 1;
								}
							}
							else if (app.msg_cmd_str == "TKSAV")
							{
								// TKSAV makes the same copies without rebuilding members and
								// writes a different fixed set, including 0 in 1271.
								if (app.mes_clear_save_flg == 0)
								{
									for (int idx = 0; idx < 7000; idx++)
									{
										app.mem_flg[idx] = app.scr_flg[idx];
									}
									for (int idx = 0; idx < 6000; idx++)
									{
										app.mem_hensu[idx] = app.scr_hensu[idx];
									}
									app.mem_hensu[254] = 0;
									app.mem_hensu[251] = 0;
									app.mem_hensu[253] = 0;
									app.mem_flg[KEY_DIR_22] = 0;
									app.mem_hensu[261] = 200;
									app.mem_hensu[262] = 200;
									app.mem_hensu[258] = 1;
									app.mem_hensu[455] = 1620;
									app.mem_hensu[456] = 1380;
									app.mem_hensu[1271] = 0;
									app.mes_clear_save_flg = 1;
								}
							}
							else if (app.msg_cmd_str == "SKLSET")
							{
								// SKLSET sets the skill bit only when it is clear.
								if (sint_bit_get(app, app.scr_hensu, 763 + app.msg_num[0] * KEY_DIR_1, KEY_DIR_1, app.msg_num[1] + 1) == 0)
								{
									sint_bit_set(app, app.scr_hensu, 763 + app.msg_num[0] * KEY_DIR_1, KEY_DIR_1, app.msg_num[1] + 1, 1);
								}
							}
							else if (app.msg_cmd_str == "EQU_SET")
							{
								// EQU_SET equips member n0 (below 8). Kind 1, 2 or 3 picks slot 0,
								// 1 or 2, and other kinds do nothing. Item 9999 is passed as the
								// second argument with -1 as the item; any other number is offset
								// by item_base_tbl[kind].
								int member = app.msg_num[0];
								if (member < 8)
								{
									int itemNo = app.msg_num[2];
									int kind = app.msg_num[1];
									int equipSlot = -1;
									if (kind == 1)
									{
										equipSlot = 0;
									}
									else if (kind == 2)
									{
										equipSlot = 1;
									}
									else if (kind == 3)
									{
										equipSlot = 2;
									}
									if (equipSlot != -1)
									{
										if (itemNo != 9999)
										{
											itemNo = item_base_tbl[kind] + app.msg_num[2];
											item_soubi(app, equipSlot, -1, member, itemNo, 0);
										}
										else
										{
											item_soubi(app, equipSlot, itemNo, member, -1, 0);
										}
									}
								}
							}
							else if (app.msg_cmd_str == "MSG_UP")
							{
								app.scr_msg_up_flg = 1;
							}
							else if (app.msg_cmd_str == "DQ_RESET")
							{
								day_quest_reset(app);
							}
							else if (app.msg_cmd_str == "MON_SET" || app.msg_cmd_str == "MON_HAI")
							{
							}
							else if (app.msg_cmd_str == "JIN_SET")
							{
								jinkei_set(app, app.msg_num[0]);
							}
							else if (app.msg_cmd_str == "HALF")
							{
								// HALF updates the half-draw state when the mode differs from
								// scr_flg[KEY_DIR_MAX], or when a nonzero mode comes with a
								// different sint 423 value or, given two or more numbers, a
								// different stored alpha.
								if (app.scr_flg[KEY_DIR_MAX] != app.msg_num[0] || (app.msg_num_cnt >= 2 && app.msg_num[0] >= 1 && (sint_cmp(app, app.scr_hensu, 423, app.msg_num[1]) != 0 || app.scr_flg[USER_KEY_BUTTON_MAX] != app.msg_num[2])) || (app.msg_num[0] >= 1 && sint_cmp(app, app.scr_hensu, 423, app.msg_num[1]) != 0))
								{
									app.data_FlgHalfDrawAlphaWait = 0;
									app.scr_flg[KEY_DIR_MAX] = (sbyte)app.msg_num[0];
									// A nonzero mode stores n1 in sint 423. With three or more
									// numbers, n2 clamped to 0..100 becomes the alpha; with five
									// or more, it fades from that alpha to n3 (clamped) over n4
									// frames. Without an alpha, mode 1 uses KEY_DIR_ANA_ALL and
									// other modes use 100.
									if (app.scr_flg[KEY_DIR_MAX] != 0)
									{
										sint_set(app, app.scr_hensu, 423, app.msg_num[1]);
										if (app.msg_num_cnt > 2)
										{
											app.scr_flg[USER_KEY_BUTTON_MAX] = (sbyte)app.msg_num[2];
											if (app.scr_flg[USER_KEY_BUTTON_MAX] < 0)
											{
												app.scr_flg[USER_KEY_BUTTON_MAX] = 0;
											}
											else if (app.scr_flg[USER_KEY_BUTTON_MAX] > 100)
											{
												app.scr_flg[USER_KEY_BUTTON_MAX] = 100;
											}
											app.data_FlgHalfDrawAlphaObj = app.scr_flg[USER_KEY_BUTTON_MAX];
											if (app.msg_num_cnt > 4)
											{
												app.data_FlgHalfDrawAlphaWork = app.data_FlgHalfDrawAlphaObj << KEY_DIR_SC_UP;
												app.data_FlgHalfDrawAlphaObj = app.msg_num[3];
												if (app.data_FlgHalfDrawAlphaObj < 0)
												{
													app.data_FlgHalfDrawAlphaObj = 0;
												}
												else if (app.data_FlgHalfDrawAlphaObj > 100)
												{
													app.data_FlgHalfDrawAlphaObj = 100;
												}
												// Alpha steps use values shifted left by
												// KEY_DIR_SC_UP. Fading 100 to 40 over 30 frames
												// gives an add of ((40-100) << KEY_DIR_SC_UP)/30,
												// that is -(2 << KEY_DIR_SC_UP) per frame. A wait of
												// 0 or less leaves the full difference in the add
												// and sets the wait to 0.
												app.data_FlgHalfDrawAlphaAdd = (app.data_FlgHalfDrawAlphaObj << KEY_DIR_SC_UP) - app.data_FlgHalfDrawAlphaWork;
												app.data_FlgHalfDrawAlphaWait = app.msg_num[4];
												if (app.data_FlgHalfDrawAlphaWait > 0)
												{
													app.data_FlgHalfDrawAlphaAdd /= app.data_FlgHalfDrawAlphaWait;
												}
												else
												{
													app.data_FlgHalfDrawAlphaWait = 0;
												}
											}
										}
										else if (app.scr_flg[KEY_DIR_MAX] == 1)
										{
											app.scr_flg[USER_KEY_BUTTON_MAX] = KEY_DIR_ANA_ALL;
										}
										else
										{
											app.scr_flg[USER_KEY_BUTTON_MAX] = 100;
										}
									}
									else if (app.msg_num_cnt > 1)
									{
										// Mode 0 with a frame count fades the current alpha to 0
										// over that many frames, keeping mode 1 while the fade
										// runs. Without a positive count the wait is cleared.
										app.data_FlgHalfDrawAlphaWait = app.msg_num[1];
										if (app.data_FlgHalfDrawAlphaWait > 0)
										{
											app.data_FlgHalfDrawAlphaWork = (app.scr_flg[USER_KEY_BUTTON_MAX] & 255) << KEY_DIR_SC_UP;
											app.data_FlgHalfDrawAlphaObj = 0;
											app.data_FlgHalfDrawAlphaAdd = -app.data_FlgHalfDrawAlphaWork / app.data_FlgHalfDrawAlphaWait;
											app.scr_flg[KEY_DIR_MAX] = 1;
										}
										else
										{
											app.data_FlgHalfDrawAlphaWait = 0;
										}
									}
								}
							}
							else if (app.msg_cmd_str == "WIN_PUT")
							{
								if (app.scr_msg_win_put_flg != app.msg_num[0])
								{
									app.scr_msg_win_put_flg = (sbyte)app.msg_num[0];
								}
							}
							else if (app.msg_cmd_str == "SH_MSG")
							{
								// SH_MSG updates the shop-message flag when it changes and sets
								// not_flip_cnt to 2 when the flag turns on. While the flag is on,
								// every pass completes the typing counter.
								if (app.scr_msg_shop_msg_flg != (sbyte)app.msg_num[0])
								{
									app.scr_msg_shop_msg_flg = (sbyte)app.msg_num[0];
									if (app.scr_msg_shop_msg_flg != 0)
									{
										app.not_flip_cnt = 2;
									}
								}
								if (app.scr_msg_shop_msg_flg != 0)
								{
									app.scr_msg_put_cnt = app.scr_msg_cnt_max;
								}
							}
							else if (app.msg_cmd_str == "ENC_LOK")
							{
								// ENC_LOK, TRE_LOK and ESCNUM store their number in scr_hensu
								// 1249, 1250 and 429. The t command's escape lookup compares
								// against the ESCNUM value.
								if (app.scr_hensu[1249] != app.msg_num[0])
								{
									app.scr_hensu[1249] = (short)app.msg_num[0];
								}
							}
							else if (app.msg_cmd_str == "TRE_LOK")
							{
								if (app.scr_hensu[1250] != app.msg_num[0])
								{
									app.scr_hensu[1250] = (short)app.msg_num[0];
								}
							}
							else if (app.msg_cmd_str == "ESCNUM")
							{
								if (app.scr_hensu[429] != app.msg_num[0])
								{
									app.scr_hensu[429] = (short)app.msg_num[0];
								}
							}
							else if (app.msg_cmd_str == "B_OFF")
							{
								// B_OFF leaves ride 1 or 2, as chosen by scr_flg[KEY_DIR_23]. That
								// ride's character takes the player's position and facing, saved
								// in scr_hensu 414/415 or 405/406 and in the world ride table. The
								// flag is then cleared and the player pattern reloaded from
								// scr_hensu[1219].
								if (app.scr_flg[KEY_DIR_23] != 0)
								{
									switch (app.scr_flg[KEY_DIR_23])
									{
									case 1:
										app.scr_flg[KEY_SENSOR_INIT] = 1;
										app.scr_flg[KEY_DIR_25] = app.gchr_muki[app.plyIdx];
										app.gchr_x[1] = app.gchr_x[app.plyIdx];
										app.scr_hensu[414] = app.gchr_x[1];
										app.gchr_y[1] = app.gchr_y[app.plyIdx];
										app.scr_hensu[415] = app.gchr_y[1];
										world_flg_ride_map_set(app, 1, 1);
										world_ride_pos_set(app, 0, 0, app.scr_hensu[414]);
										world_ride_pos_set(app, 0, 1, app.scr_hensu[415]);
										world_ride_pos_set(app, 0, 2, app.scr_flg[KEY_DIR_25]);
										break;
									case 2:
										app.air_ship_ofy = 0;
										app.scr_flg[58] = 1;
										app.scr_flg[KEY_DIR_26] = app.gchr_muki[app.plyIdx];
										app.gchr_x[2] = app.gchr_x[app.plyIdx];
										app.scr_hensu[405] = app.gchr_x[2];
										app.gchr_y[2] = app.gchr_y[app.plyIdx];
										app.scr_hensu[406] = app.gchr_y[2];
										world_flg_ride_map_set(app, 2, 1);
										world_ride_pos_set(app, 1, 0, app.scr_hensu[405]);
										world_ride_pos_set(app, 1, 1, app.scr_hensu[406]);
										world_ride_pos_set(app, 1, 2, app.scr_flg[KEY_DIR_26]);
										break;
									}
									app.scr_flg[KEY_DIR_23] = 0;
									app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[1219]);
									app.chrMakChk = true;
								}
							}
							else if (app.msg_cmd_str == "FUKI")
							{
								// FUKI sets gchr_fuk and its mode once per occurrence. Code 255
								// means the gosub character. Code 249+k reads index
								// scr_hensu[5822+k] and uses scr_hensu[5828+index], or
								// scr_hensu[5828+k] when that index is 99. Only character numbers
								// below 190 are written.
								if ((app.mes_fuki_bit & 1 << app.mes_fuki_cnt) == 0)
								{
									int chr = app.msg_num[0];
									switch (chr)
									{
									case 255:
										chr = app.wk_scr_gosub_chr;
										break;
									case 249:
										chr = app.scr_hensu[5822];
										if (chr != 99)
										{
											chr = app.scr_hensu[5828 + chr];
										}
										else
										{
											chr = app.scr_hensu[5828];
										}
										break;
									case 250:
										chr = app.scr_hensu[5823];
										if (chr != 99)
										{
											chr = app.scr_hensu[5828 + chr];
										}
										else
										{
											chr = app.scr_hensu[5829];
										}
										break;
									case 251:
										chr = app.scr_hensu[5824];
										if (chr != 99)
										{
											chr = app.scr_hensu[5828 + chr];
										}
										else
										{
											chr = app.scr_hensu[5830];
										}
										break;
									case 252:
										chr = app.scr_hensu[5825];
										if (chr != 99)
										{
											chr = app.scr_hensu[5828 + chr];
										}
										else
										{
											chr = app.scr_hensu[5831];
										}
										break;
									case 253:
										chr = app.scr_hensu[5826];
										if (chr != 99)
										{
											chr = app.scr_hensu[5828 + chr];
										}
										else
										{
											chr = app.scr_hensu[5832];
										}
										break;
									case 254:
										chr = app.scr_hensu[5827];
										if (chr != 99)
										{
											chr = app.scr_hensu[5828 + chr];
										}
										else
										{
											chr = app.scr_hensu[5833];
										}
										break;
									}
									if (chr < 190)
									{
										app.gchr_fuk[chr] = (sbyte)app.msg_num[1];
										app.gchr_fuk_mode[chr] = (sbyte)app.msg_num[2];
										app.gchr_fuk_move_cnt[chr] = KEY_DIR_SC_UP;
									}
									app.mes_fuki_bit |= 1 << app.mes_fuki_cnt;
									app.mes_fuki_cnt++;
								}
							}
							else if (app.msg_cmd_str == "MCKL")
							{
								// MCKL stops a running move on character n0 and clears
								// move_aft_eve if it pointed there. It then syncs the object
								// position and height with the current ones.
								if (app.move_chr_cnt > 0 && move_chr_chk(app, app.msg_num[0]) != -1)
								{
									if (app.move_aft_eve == app.msg_num[0])
									{
										app.move_aft_eve = -1;
									}
									move_chr_kill(app, app.msg_num[0]);
									if (app.gchr_object_x[app.msg_num[0]] != app.gchr_x[app.msg_num[0]])
									{
										app.gchr_object_x[app.msg_num[0]] = app.gchr_x[app.msg_num[0]];
									}
									if (app.gchr_object_y[app.msg_num[0]] != app.gchr_y[app.msg_num[0]])
									{
										app.gchr_object_y[app.msg_num[0]] = app.gchr_y[app.msg_num[0]];
									}
									if (app.gchr_old_z[app.msg_num[0]] != 0)
									{
										app.gchr_old_z[app.msg_num[0]] = 0;
										app.gchr_z[app.msg_num[0]] = 0;
										app.gchr_object_z[app.msg_num[0]] = app.gchr_make_z[app.msg_num[0]];
									}
								}
							}
							else if (app.msg_cmd_str == "MYCS")
							{
								if (mov_yuka_ctrl_idx_get(app, app.msg_num[0]) == -1)
								{
									mov_yuka_ctrl_chr_set(app, app.msg_num[0]);
								}
							}
							else if (app.msg_cmd_str == "MYCC")
							{
								if (mov_yuka_ctrl_idx_get(app, app.msg_num[0]) != -1)
								{
									mov_yuka_ctrl_chr_clr(app, app.msg_num[0]);
								}
							}
							else if (app.msg_cmd_str == "MSG_F_POS")
							{
								// Values above 240 set scr_msg_fuki_cancel_flg; values of 240 or
								// less clear it and become scr_msg_fuki_pos_x.
								if (app.msg_num[0] > 240)
								{
									app.scr_msg_fuki_cancel_flg = 1;
								}
								else
								{
									app.scr_msg_fuki_cancel_flg = 0;
									app.scr_msg_fuki_pos_x = (short)app.msg_num[0];
								}
							}
							else if (app.msg_cmd_str == "PTRST")
							{
								app.gchr_ptn_cnt[app.msg_num[0]] = app.gchr_ptn_cnt[app.msg_num[1]];
							}
							else if (app.msg_cmd_str == "ICH")
							{
								int chr = app.msg_num[0];
								int image = app.msg_num[1];
								if (app.gchr_image_num[chr] != image)
								{
									app.gchr_image_num[chr] = (short)image;
								}
							}
							else if (app.msg_cmd_str == "KP_ADD")
							{
								if (app.mes_kakin_point_flg == 0)
								{
									kakin_dat_add(app, app.msg_num[0], 1);
									kakin_point_update(app);
									app.mes_kakin_point_flg = 1;
								}
							}
							else if (app.msg_cmd_str == "FRND" || app.msg_cmd_str == "HRND")
							{
								// FRND and HRND call flg_hen_rnd_set with 0 or -1 once per
								// occurrence; a nonzero fourth number also raises chrMakChk.
								if ((app.mes_flg_hen_rnd_bit & 1 << app.mes_flg_hen_rnd_cnt) == 0)
								{
									flg_hen_rnd_set(app, (app.msg_cmd_str == "FRND") ? 0 : -1, app.msg_num[0], app.msg_num[1], app.msg_num[2]);
									if (app.msg_num[3] != 0)
									{
										app.chrMakChk = true;
									}
									app.mes_flg_hen_rnd_bit |= 1 << app.mes_flg_hen_rnd_cnt;
									app.mes_flg_hen_rnd_cnt++;
								}
							}
							else if (app.msg_cmd_str == "ENC_RESET")
							{
								if (app.encounter_init_flg == 0)
								{
									app.encounter_init_flg = 1;
								}
							}
							else if (app.msg_cmd_str == "MBITCLR")
							{
								sint_bit_set(app, app.scr_hensu, 473, 3, app.msg_num[0], 0);
							}
							else if (app.msg_cmd_str == "SAVPOS")
							{
								// SAVPOS keeps the player's position and facing in 426..428, which
								// a later t command uses when scr_flg[KEY_DIR_13] is set.
								app.scr_hensu[426] = app.gchr_x[app.plyIdx];
								app.scr_hensu[427] = app.gchr_y[app.plyIdx];
								app.scr_hensu[428] = app.gchr_muki[app.plyIdx];
							}
							else if (app.msg_cmd_str == "MAPOBJCLR")
							{
								map_top_obj_init(app);
							}
							// ace_soubi_hensu_chk runs after every command in the list that was
							// acted on.
							ace_soubi_hensu_chk(app);
						}
					}
					pos = app.str_num_idx - 1;
					break;
				// V starts a vibration whose length is two digits, once per message (mes_vib_flg).
				// It consumes the letter and two characters.
				case 'V':
					if (put_cnt >= 65534)
					{
						num = int.Parse(menustr.Substring(pos, 2));
						if (app.mes_vib_flg == 0)
						{
							vib_time_set(app, num);
							app.mes_vib_flg = 1;
						}
					}
					pos++;
					break;
				// X switches between one and two map views. Operand 0, with an optional map pair
				// (default 0 and 1), sets up two half-width views when split mode is off or either
				// map changes.
				case 'X':
					num = int.Parse(menustr.Substring(pos, 1));
					next = src[pos + 1];
					if (num == 0)
					{
						int[] array2 = new int[2];
						array2[0] = 0;
						array2[1] = 1;
						if (next == '(')
						{
							app.str_num_idx = pos + 2;
							array2[0] = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
							array2[1] = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
							pos = app.str_num_idx - 1;
						}
						if (app.scr_hensu[451] == 0 || app.scr_hensu[452] != array2[0] || app.scr_hensu[453] != array2[1])
						{
							v2_scr_cnt_set(app, 1);
							// Widths are screen cells rounded up, then halved with rounding up. A
							// 960 by 540 screen is 16 columns, so each half gets 8 columns of 9
							// rows, and the second view is given 140 as its x argument.
							v2_scr_data_set(app, 0, array2[0], 0, 0, ((short)((screen_width + 59) / 60) + 1) / 2, (short)((screen_height + 59) / 60));
							v2_scr_data_set(app, 1, array2[1], 140, 0, ((short)((screen_width + 59) / 60) + 1) / 2, (short)((screen_height + 59) / 60));
							char_view_change(app, array2[0]);
							char_view_change(app, array2[1]);
							app.scr_flg[KEY_DIR_SC_DN] = 0;
							app.map_rewrite_flg = 1;
						}
					}
					else
					{
						int mapNo = 0;
						if (next == '(')
						{
							app.str_num_idx = pos + 2;
							mapNo = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
							pos = app.str_num_idx - 1;
						}
						// Any other operand makes a single full-width view on the given map
						// (default 0) when split mode is on or the map differs.
						if (app.scr_hensu[451] != 0 || app.scr_hensu[452] != mapNo)
						{
							v2_scr_cnt_set(app, 0);
							v2_scr_data_set(app, 0, mapNo, 0, 0, (short)((screen_width + 59) / 60), (short)((screen_height + 59) / 60));
							char_view_change(app, mapNo);
							app.map_rewrite_flg = 1;
						}
					}
					break;
				// e makes the method return 1 and, once per occurrence, manages locked battle
				// effects. val 9999 kills the effect in lock slot arg5-1 and resets back_shake;
				// otherwise a positive arg5 stores the current battle_efe_idx in that slot.
				case 'e':
					result = 1;
					next = src[pos];
					if (next == '(')
					{
						app.str_num_idx = pos + 1;
						val = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						arg3 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						arg4 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						arg5 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						pos = app.str_num_idx - 1;
						if (put_cnt >= 65534 && (app.tefe_set_flg & 1 << app.tefe_set_cnt) == 0)
						{
							if (val == 9999)
							{
								if (app.tefe_lock_tbl[arg5 - 1] >= 0)
								{
									efe_kill(app.tefe_lock_tbl[arg5 - 1]);
									shared_data.back_shake = 0;
									app.tefe_lock_tbl[arg5 - 1] = -1;
									app.tefe_lock_cnt--;
								}
							}
							else if (arg5 > 0)
							{
								app.tefe_lock_tbl[arg5 - 1] = app.battle_efe_idx;
								app.tefe_lock_cnt++;
							}
							app.tefe_set_flg |= 1 << app.tefe_set_cnt;
							app.tefe_set_cnt++;
						}
					}
					break;
				case 't':
				{
					// t requests a warp. The defaults are map 207 and the player's cell and
					// facing. The cell is the pixel position divided by 60, so x 250 becomes cell
					// 4 and, with no fraction, warps to 240.
					app.str_num_idx = pos + 1;
					target = 207;
					numX = app.gchr_x[app.plyIdx] / 60;
					numY = app.gchr_y[app.plyIdx] / 60;
					fracX = (fracY = 0);
					dirFlg = app.gchr_muki[app.plyIdx];
					app.str_end_cod = '\0';
					while (app.str_end_cod != ')')
					{
						// Each key character is read into str_end_cod and skipped. The direction
						// keys R, U, L and D set 0, 1, 2 and 3 and also consume the following
						// separator, so the loop ends at ')'.
						app.str_end_cod = src[app.str_num_idx];
						app.str_num_idx++;
						char key = app.str_end_cod;
						switch (key)
						{
						case 'X':
							numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
							// The fraction is scaled to 60 pixels: str_num_dec 1 with str_num_car
							// 2 gives 30, so X 3 with that fraction warps to 210.
							fracX = app.str_num_dec * 60 / app.str_num_car;
							break;
						case 'Y':
							numY = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
							fracY = app.str_num_dec * 60 / app.str_num_car;
							break;
						case 'R':
							dirFlg = 0;
							app.str_end_cod = src[app.str_num_idx];
							app.str_num_idx++;
							break;
						case 'U':
							dirFlg = 1;
							app.str_end_cod = src[app.str_num_idx];
							app.str_num_idx++;
							break;
						// A key starting with '0' is re-read as a number from that '0'. It becomes
						// the target map only when the next character is 'x'.
						case '0':
							next = src[app.str_num_idx];
							tblIdx = str_num_get(app, menustr, app.str_num_idx - 1, ",)", 0);
							if (next == 'x')
							{
								target = tblIdx;
							}
							break;
						case 'L':
							dirFlg = 2;
							app.str_end_cod = src[app.str_num_idx];
							app.str_num_idx++;
							break;
						case 'D':
							dirFlg = 3;
							app.str_end_cod = src[app.str_num_idx];
							app.str_num_idx++;
							break;
						}
					}
					pos = app.str_num_idx - 1;
					// The warp is applied once per message through mes_worp_flg; worpFlg 2 is the
					// plain request.
					if (put_cnt >= 65534 && app.mes_worp_flg == 0)
					{
						app.worpPosX = numX * 60 + fracX;
						app.worpPosY = numY * 60 + fracY;
						app.worpMuki = (sbyte)dirFlg;
						app.worpMap = target;
						app.worpFlg = 2;
						app.mes_worp_flg = 1;
						// With scr_flg[KEY_DIR_ANA_ALL4] at 1, the destination comes from
						// map_escape_tbl row scr_hensu[421] instead; worpFlg becomes 4 and the
						// flag becomes 2.
						if (app.scr_flg[KEY_DIR_ANA_ALL4] == 1)
						{
							// A 9999 in column 0 refers to the extended rows. Starting at column
							// 1, column 2 rows are searched for one whose index entry plus one
							// equals scr_hensu[429]; a row holding 12 and 3 checks entries 12, 13
							// and 14.
							if (map_escape_tbl[(int)app.scr_hensu[421]][0] == 9999)
							{
								work = map_escape_tbl[(int)app.scr_hensu[421]][1];
								for (sub = 0; sub < map_escape_tbl[(int)app.scr_hensu[421]][2]; sub++)
								{
									if (map_escape_ex_idx_tbl[work + sub] + 1 == app.scr_hensu[429])
									{
										break;
									}
								}
								if (sub < map_escape_tbl[(int)app.scr_hensu[421]][2])
								{
									app.worpMap = map_escape_ex_tbl[work + sub][0] << 2;
									app.worpPosX = map_escape_ex_tbl[work + sub][1] * 60;
									app.worpPosY = map_escape_ex_tbl[work + sub][2] * 60;
									// A non-negative column 3 replaces scr_hensu[421], and new
									// values from 1 to 8 are also copied to scr_hensu[1275].
									if (map_escape_ex_tbl[work + sub][3] >= 0)
									{
										app.scr_hensu[421] = map_escape_ex_tbl[work + sub][3];
										if (app.scr_hensu[421] <= 8 || app.scr_hensu[421] == 8)
										{
											if (app.scr_hensu[421] > 0)
											{
												app.scr_hensu[1275] = app.scr_hensu[421];
											}
										}
									}
								}
								else
								{
									// With no match, the warp keeps the player's position and
									// facing on the current map.
									app.worpPosX = app.gchr_x[app.plyIdx];
									app.worpPosY = app.gchr_y[app.plyIdx];
									app.worpMuki = app.gchr_muki[app.plyIdx];
									app.worpMap = app.scr_hensu[460] << 2;
								}
							}
							else
							{
								app.worpMap = map_escape_tbl[(int)app.scr_hensu[421]][0] << 2;
								app.worpPosX = map_escape_tbl[(int)app.scr_hensu[421]][1] * 60;
								app.worpPosY = map_escape_tbl[(int)app.scr_hensu[421]][2] * 60;
								if (map_escape_tbl[(int)app.scr_hensu[421]][3] >= 0)
								{
									app.scr_hensu[421] = map_escape_tbl[(int)app.scr_hensu[421]][3];
									if (app.scr_hensu[421] <= 8 || app.scr_hensu[421] == 8)
									{
										if (app.scr_hensu[421] > 0)
										{
											app.scr_hensu[1275] = app.scr_hensu[421];
										}
									}
								}
							}
							app.worpFlg = 4;
							app.scr_flg[KEY_DIR_ANA_ALL4] = 2;
						}
						else if (app.scr_flg[62] != 0)
						{
							// Otherwise, scr_flg[62] only moves the flag to 3. When
							// scr_flg[KEY_DIR_13] is set instead, the warp uses the place saved by
							// SAVPOS and the flag is cleared.
							app.scr_flg[KEY_DIR_ANA_ALL4] = 3;
						}
						else if (app.scr_flg[KEY_DIR_13] != 0)
						{
							app.worpPosX = app.scr_hensu[426];
							app.worpPosY = app.scr_hensu[427];
							app.worpMuki = (sbyte)app.scr_hensu[428];
							app.scr_flg[KEY_DIR_13] = 0;
						}
						// Any scr_hensu[436] other than 9999 is passed to flg_eve_sys_set on each
						// applied warp request.
						if (app.scr_hensu[436] != 9999)
						{
							flg_eve_sys_set(app, app.scr_hensu[436]);
						}
					}
					break;
				}
				// On execFlg passes, a either starts a hop for a character or sets its vertical
				// draw offset and timer. Missing values read as -9999, and a missing character
				// index skips the change.
				case 'a':
				{
					int jumpFlg = 0;
					app.str_num_idx = pos + 1;
					next = src[app.str_num_idx];
					int ofsTime = 0;
					// A 't' after the opening character selects the hop form, which reads only the
					// index and one more number.
					if (next == 't')
					{
						jumpFlg = 1;
						app.str_num_idx += 2;
					}
					int chrIdx = str_num_get(app, menustr, app.str_num_idx, ",)", -9999);
					int ofsY = str_num_get(app, menustr, app.str_num_idx, ",)", -9999);
					if (jumpFlg == 0)
					{
						ofsTime = str_num_get(app, menustr, app.str_num_idx, ",)", -9999);
					}
					if (execFlg != 0)
					{
						if (chrIdx != -9999)
						{
							if (jumpFlg != 0)
							{
								// The hop height is fixed at KEY_DIR_19 and selects row
								// KEY_DIR_19/10 of pyon_spd_tbl for its starting speed.
								app.gchr_old_z[chrIdx] = KEY_DIR_19;
								int spdIdx = app.gchr_old_z[chrIdx] / 10;
								app.gchr_make_z[chrIdx] = pyon_spd_tbl[spdIdx][0];
								app.gchr_object_z[chrIdx] = app.gchr_make_z[chrIdx];
								app.gchr_bef_z[chrIdx] = 0;
								app.gchr_rot_add_frame[chrIdx] = 1;
								app.gchr_rot_add_frame_add[chrIdx] = 0;
							}
							else
							{
								app.gchr_ofy[chrIdx] = (short)ofsY;
								app.gchr_ofy_tim[chrIdx] = (sbyte)ofsTime;
							}
						}
					}
					pos = app.str_num_idx - 1;
					break;
				}
				// m builds a move script for one character in the wk_move work arrays, then on
				// execFlg passes copies it into the character's move slot. Steps are parenthesised
				// key lists joined by '+', and each step starts from the previous step's values.
				case 'm':
				{
					int repeatFlg = 0;
					int btlIdx = 0;
					int[] paraCnt = new int[2];
					int aftEve = 0;
					int relMove = 0;
					int cmdCnt = 0;
					int ofsSet = 0;
					int mukiMode = 0;
					app.str_num_idx = pos;
					loopFlg = 0;
					dirFlg = 0;
					moveCnt = 0;
					// The 'w' form only sets scr_msg_wait_time, on execFlg passes.
					if (app.str_num_idx + 1 < len && menustr.Substring(app.str_num_idx + 1, 1) == "w")
					{
						app.str_num_idx += 2;
						if (execFlg != 0)
						{
							app.scr_msg_wait_time = str_num_get(app, menustr, app.str_num_idx, ")", 0);
						}
						pos = app.str_num_idx - 1;
					}
					else
					{
						// The target character number is read up to '('. Codes 249..255 resolve as
						// in FUKI; 256 resolves like 249 and also repeats the script for character
						// 0.
						target = str_num_get(app, menustr, app.str_num_idx, "(", 0);
						switch (target)
						{
						case 256:
							repeatFlg = 1;
							target = app.scr_hensu[5822];
							if (target != 99)
							{
								target = app.scr_hensu[5828 + target];
							}
							else
							{
								target = app.scr_hensu[5828];
							}
							break;
						case 255:
							target = app.wk_scr_gosub_chr;
							break;
						case 249:
							target = app.scr_hensu[5822];
							if (target != 99)
							{
								target = app.scr_hensu[5828 + target];
							}
							else
							{
								target = app.scr_hensu[5828];
							}
							break;
						case 250:
							target = app.scr_hensu[5823];
							if (target != 99)
							{
								target = app.scr_hensu[5828 + target];
							}
							else
							{
								target = app.scr_hensu[5829];
							}
							break;
						case 251:
							target = app.scr_hensu[5824];
							if (target != 99)
							{
								target = app.scr_hensu[5828 + target];
							}
							else
							{
								target = app.scr_hensu[5830];
							}
							break;
						case 252:
							target = app.scr_hensu[5825];
							if (target != 99)
							{
								target = app.scr_hensu[5828 + target];
							}
							else
							{
								target = app.scr_hensu[5831];
							}
							break;
						case 253:
							target = app.scr_hensu[5826];
							if (target != 99)
							{
								target = app.scr_hensu[5828 + target];
							}
							else
							{
								target = app.scr_hensu[5832];
							}
							break;
						case 254:
							target = app.scr_hensu[5827];
							if (target != 99)
							{
								target = app.scr_hensu[5828 + target];
							}
							else
							{
								target = app.scr_hensu[5833];
							}
							break;
						}
						bool moveLoop = true;
						while (moveLoop)
						{
							// The first step starts at the target. Battle slots 210..223 use their
							// battle centre with speed 8 (210..219 through btl_narabi_idx_get,
							// 220..223 directly). 200 and 201 use the first v2 scroll position,
							// snap the view there and use speed 60/cel_move_cnt. Other numbers use
							// the character's position and base speed.
							if (moveCnt == 0)
							{
								if (target >= 210 && target <= 223)
								{
									if (target < 220)
									{
										btlIdx = btl_narabi_idx_get(app, target - 210);
									}
									else
									{
										btlIdx = target - 220;
									}
									app.wk_move_pos_x[moveCnt] = app.btl_chr_cen_x[btlIdx];
									app.wk_move_pos_y[moveCnt] = app.btl_chr_cen_y[btlIdx];
									app.wk_move_spd[moveCnt] = 8;
								}
								else if (target == 200 || target == 201)
								{
									short viewPos = (short)app.v2_scr_x[0];
									app.wk_move_pos_x[moveCnt] = viewPos;
									app.view_object_x = viewPos;
									app.view_x = viewPos;
									viewPos = (short)app.v2_scr_y[0];
									app.wk_move_pos_y[moveCnt] = viewPos;
									app.view_object_y = viewPos;
									app.view_y = viewPos;
									app.wk_move_spd[moveCnt] = (short)(60 / cel_move_cnt);
								}
								else
								{
									app.wk_move_pos_x[moveCnt] = app.gchr_x[target];
									app.wk_move_pos_y[moveCnt] = app.gchr_y[target];
									app.wk_move_spd[moveCnt] = app.gchr_bas_spd[target];
								}
							}
							else
							{
								// Later steps inherit position and speed from the step before, so
								// a key list holding only R 2 moves two cells further.
								app.wk_move_pos_x[moveCnt] = app.wk_move_pos_x[moveCnt - 1];
								app.wk_move_pos_y[moveCnt] = app.wk_move_pos_y[moveCnt - 1];
								app.wk_move_spd[moveCnt] = app.wk_move_spd[moveCnt - 1];
							}
							app.wk_move_muki[moveCnt] = 127;
							app.wk_move_ang[moveCnt] = 0;
							app.wk_move_wait[moveCnt] = 0;
							app.wk_move_jmp[moveCnt] = 0;
							app.wk_move_flg_clr[moveCnt] = 0;
							app.wk_move_flg_set[moveCnt] = 0;
							app.wk_move_pyon_cnt[moveCnt] = 0;
							app.wk_move_pyon_rot[moveCnt] = 0;
							app.wk_move_pyon_rot_frame[moveCnt] = 0;
							app.wk_move_draw_ofx[moveCnt] = 0;
							app.wk_move_draw_ofy[moveCnt] = 0;
							app.wk_move_ang_cnt[moveCnt] = 0;
							app.wk_move_pru_cnt[moveCnt] = 0;
							app.wk_move_efe_para[moveCnt][0] = 0;
							app.wk_move_snd_para[moveCnt][0] = 99;
							app.wk_move_alpha[moveCnt] = -1;
							app.wk_move_alpha_time[moveCnt] = 0;
							app.wk_move_blend_add[moveCnt] = -1;
							app.wk_move_blend_add_cnt[moveCnt] = 0;
							app.wk_move_blend_add_time[moveCnt] = 0;
							app.wk_move_pos_z[moveCnt] = 0;
							app.wk_move_zspd[moveCnt] = 1;
							app.wk_move_kubifuri_cnt[moveCnt] = 0;
							app.wk_move_kubifuri_wait[moveCnt] = 0;
							app.wk_move_kubifuri_img[moveCnt] = 0;
							for (int k = 0; k < 1; k++)
							{
								app.wk_move_fset_para[moveCnt][k][0] = -1;
								app.wk_move_hset_para[moveCnt][k][0] = -1;
							}
							for (int k = 0; k < 2; k++)
							{
								paraCnt[k] = 0;
							}
							for (int k = 0; k < 1; k++)
							{
								app.wk_move_cmd_para[moveCnt][k][0] = 0;
							}
							cmdCnt = 0;
							app.wk_move_ptn_num[moveCnt] = -1;
							// After a PC or PD key, the next step is relative: its position is 0,0
							// and it is marked as a jump. str_end_cod is left as it was, so
							// parsing continues from where the P key stopped.
							if (relMove != 0)
							{
								relMove = 0;
								app.wk_move_pos_x[moveCnt] = 0;
								app.wk_move_pos_y[moveCnt] = 0;
								app.wk_move_jmp[moveCnt] = 1;
							}
							else
							{
								app.str_end_cod = '\0';
							}
							while (app.str_end_cod != ')')
							{
								next = src[app.str_num_idx];
								app.str_num_idx++;
								switch (next)
								{
								// V places the step relative to the view edge: R from scr_x +
								// scr_put_dot_size_x, L from scr_x - 60, U from scr_y - 60 and D
								// from scr_y + scr_put_dot_size_y. The step then moves outward by
								// the cells given plus the 60-pixel fraction.
								case 'V':
									next = src[app.str_num_idx];
									app.str_num_idx++;
									val = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									switch (next)
									{
									case 'R':
										app.wk_move_pos_x[moveCnt] = (short)(app.scr_x + app.scr_put_dot_size_x);
										app.wk_move_pos_x[moveCnt] += (short)(val * 60);
										app.wk_move_pos_x[moveCnt] += (short)(app.str_num_dec * 60 / app.str_num_car);
										break;
									case 'U':
										app.wk_move_pos_y[moveCnt] = (short)(app.scr_y - 60);
										app.wk_move_pos_y[moveCnt] -= (short)(val * 60);
										app.wk_move_pos_y[moveCnt] -= (short)(app.str_num_dec * 60 / app.str_num_car);
										break;
									case 'L':
										app.wk_move_pos_x[moveCnt] = (short)(app.scr_x - 60);
										app.wk_move_pos_x[moveCnt] -= (short)(val * 60);
										app.wk_move_pos_x[moveCnt] -= (short)(app.str_num_dec * 60 / app.str_num_car);
										break;
									case 'D':
										app.wk_move_pos_y[moveCnt] = (short)(app.scr_y + app.scr_put_dot_size_y);
										app.wk_move_pos_y[moveCnt] += (short)(val * 60);
										app.wk_move_pos_y[moveCnt] += (short)(app.str_num_dec * 60 / app.str_num_car);
										break;
									}
									break;
								// G sets a turn: R is 1, U 0, L 3 and D 2, or 5, 4, 7 and 6 with M
								// first. A number right after sets the turn count; otherwise the
								// separator is consumed.
								case 'G':
									next = src[app.str_num_idx];
									app.str_num_idx++;
									switch (next)
									{
									case 'R':
										app.wk_move_ang[moveCnt] = 1;
										break;
									case 'U':
										app.wk_move_ang[moveCnt] = 0;
										break;
									case 'L':
										app.wk_move_ang[moveCnt] = 3;
										break;
									case 'D':
										app.wk_move_ang[moveCnt] = 2;
										break;
									case 'M':
										next = src[app.str_num_idx];
										app.str_num_idx++;
										switch (next)
										{
										case 'R':
											app.wk_move_ang[moveCnt] = 5;
											break;
										case 'U':
											app.wk_move_ang[moveCnt] = 4;
											break;
										case 'L':
											app.wk_move_ang[moveCnt] = 7;
											break;
										case 'D':
											app.wk_move_ang[moveCnt] = 6;
											break;
										}
										break;
									}
									if (src[app.str_num_idx] != ',' && src[app.str_num_idx] != ')')
									{
										app.wk_move_ang_cnt[moveCnt] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									}
									else
									{
										app.str_end_cod = src[app.str_num_idx];
										app.str_num_idx++;
									}
									break;
								// X takes a cell and fraction as pixels, and battle targets take
								// the raw value. 255 means the player (or the battle centre), 257
								// the centre cell of the event character, and SYS_KEY_BUTTON_ON
								// the party leader, with the leader's facing. wk_scr_ofs_x is
								// subtracted from character-based positions and added to every
								// position at commit.
								case 'X':
									numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									if (target >= 210 && target <= 223)
									{
										if (numX != 255)
										{
											app.wk_move_pos_x[moveCnt] = (short)numX;
										}
										else
										{
											app.wk_move_pos_x[moveCnt] = (short)(app.btl_chr_cen_x[btlIdx] - (short)app.wk_scr_ofs_x);
										}
									}
									else if (numX == 257)
									{
										// Centre cell: x 300 and width 180 give (300/60 +
										// 180/60/2)*60 = (5+1)*60 = 360. mukiMode becomes 1 and
										// rises by one when the result equals the player's
										// coordinate.
										int centerPos = app.gchr_x[app.eve_chr_num] / 60 + app.gchr_atr_size_x[app.eve_chr_num] / 60 / 2;
										centerPos *= 60;
										app.wk_move_pos_x[moveCnt] = (short)centerPos;
										if (mukiMode == 0)
										{
											mukiMode = 1;
										}
										if (centerPos == app.gchr_x[app.plyIdx])
										{
											mukiMode++;
										}
									}
									else if (numX == SYS_KEY_BUTTON_ON)
									{
										int leader = app.scr_hensu[5822];
										if (leader == 99)
										{
											leader = app.scr_hensu[5828];
										}
										else
										{
											leader = app.scr_hensu[5828 + leader];
										}
										app.wk_move_pos_x[moveCnt] = (short)(app.gchr_x[leader] - (short)app.wk_scr_ofs_x);
										app.wk_move_muki[moveCnt] = app.gchr_muki[leader];
									}
									else if (numX != 255)
									{
										app.wk_move_pos_x[moveCnt] = (short)(numX * 60);
										app.wk_move_pos_x[moveCnt] += (short)(app.str_num_dec * 60 / app.str_num_car);
									}
									else
									{
										app.wk_move_pos_x[moveCnt] = (short)(app.gchr_x[app.plyIdx] - (short)app.wk_scr_ofs_x);
									}
									// When character 0 follows the player, the position is rounded
									// down to a whole cell, so 130 becomes 120.
									if (target == 0 && numX == 255)
									{
										app.wk_move_pos_x[moveCnt] = (short)(app.wk_move_pos_x[moveCnt] / 60 * 60);
									}
									break;
								case 'Y':
									numY = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									if (target >= 210 && target <= 223)
									{
										if (numY != 255)
										{
											app.wk_move_pos_y[moveCnt] = (short)numY;
										}
										else
										{
											app.wk_move_pos_y[moveCnt] = (short)(app.btl_chr_cen_y[btlIdx] - (short)app.wk_scr_ofs_y);
										}
									}
									else if (numY == 257)
									{
										int centerPos = app.gchr_y[app.eve_chr_num] / 60 + app.gchr_atr_size_y[app.eve_chr_num] / 60 / 2;
										centerPos *= 60;
										app.wk_move_pos_y[moveCnt] = (short)centerPos;
										if (mukiMode == 0)
										{
											mukiMode = 1;
										}
										if (centerPos == app.gchr_y[app.plyIdx])
										{
											mukiMode++;
										}
									}
									else if (numY == SYS_KEY_BUTTON_ON)
									{
										int leader = app.scr_hensu[5822];
										if (leader == 99)
										{
											leader = app.scr_hensu[5828];
										}
										else
										{
											leader = app.scr_hensu[5828 + leader];
										}
										app.wk_move_pos_y[moveCnt] = (short)(app.gchr_y[leader] - (short)app.wk_scr_ofs_y);
										app.wk_move_muki[moveCnt] = app.gchr_muki[leader];
									}
									else if (numY != 255)
									{
										app.wk_move_pos_y[moveCnt] = (short)(numY * 60);
										app.wk_move_pos_y[moveCnt] += (short)(app.str_num_dec * 60 / app.str_num_car);
									}
									else
									{
										app.wk_move_pos_y[moveCnt] = (short)(app.gchr_y[app.plyIdx] - (short)app.wk_scr_ofs_y);
									}
									if (target == 0 && numY == 255)
									{
										app.wk_move_pos_y[moveCnt] = (short)(app.wk_move_pos_y[moveCnt] / 60 * 60);
									}
									break;
								case 'S':
									app.wk_move_spd[moveCnt] = (short)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									break;
								case 'W':
									app.wk_move_wait[moveCnt] = (short)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									break;
								case 'f':
								{
									// f skips one character, then reads an alpha and an optional
									// time (KEY_DIR_SC_UP when missing). A given alpha also sets
									// the wait to -1.
									int alpha = -1;
									int alphaTime = -1;
									app.str_num_idx++;
									alpha = str_num_get(app, menustr, app.str_num_idx, ",)", -9999);
									if (alpha != -9999)
									{
										alphaTime = str_num_get(app, menustr, app.str_num_idx, ",)", -9999);
									}
									if (alpha != -9999)
									{
										if (alphaTime == -9999)
										{
											alphaTime = KEY_DIR_SC_UP;
										}
										app.wk_move_wait[moveCnt] = -1;
										app.wk_move_alpha[moveCnt] = (sbyte)alpha;
										app.wk_move_alpha_time[moveCnt] = (sbyte)alphaTime;
									}
									break;
								}
								// R, U, L and D with a number move the step that many cells (plus
								// fraction) from the inherited position. Without a number they set
								// the facing to 0, 1, 2 or 3 and consume the separator.
								case 'R':
									if (src[app.str_num_idx] != ',' && src[app.str_num_idx] != ')')
									{
										numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
										app.wk_move_pos_x[moveCnt] += (short)(numX * 60);
										app.wk_move_pos_x[moveCnt] += (short)(app.str_num_dec * 60 / app.str_num_car);
									}
									else
									{
										app.wk_move_muki[moveCnt] = 0;
										app.str_end_cod = src[app.str_num_idx];
										app.str_num_idx++;
									}
									break;
								case 'U':
									if (src[app.str_num_idx] != ',' && src[app.str_num_idx] != ')')
									{
										numY = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
										app.wk_move_pos_y[moveCnt] -= (short)(numY * 60);
										app.wk_move_pos_y[moveCnt] -= (short)(app.str_num_dec * 60 / app.str_num_car);
									}
									else
									{
										app.wk_move_muki[moveCnt] = 1;
										app.str_end_cod = src[app.str_num_idx];
										app.str_num_idx++;
									}
									break;
								case 'L':
									if (src[app.str_num_idx] != ',' && src[app.str_num_idx] != ')')
									{
										numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
										app.wk_move_pos_x[moveCnt] -= (short)(numX * 60);
										app.wk_move_pos_x[moveCnt] -= (short)(app.str_num_dec * 60 / app.str_num_car);
									}
									else
									{
										app.wk_move_muki[moveCnt] = 2;
										app.str_end_cod = src[app.str_num_idx];
										app.str_num_idx++;
									}
									break;
								case 'D':
									if (src[app.str_num_idx] != ',' && src[app.str_num_idx] != ')')
									{
										numY = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
										app.wk_move_pos_y[moveCnt] += (short)(numY * 60);
										app.wk_move_pos_y[moveCnt] += (short)(app.str_num_dec * 60 / app.str_num_car);
									}
									else
									{
										app.wk_move_muki[moveCnt] = 3;
										app.str_end_cod = src[app.str_num_idx];
										app.str_num_idx++;
									}
									break;
								// F and J mark the step as a jump and take no number. F also
								// places the step at scr_hensu 1272/1273 with facing 477. Both set
								// quick_save_flg to 2, and on view targets they also set
								// map_jamp_flg.
								case 'F':
								case 'J':
									if (next == 'F')
									{
										app.wk_move_pos_x[moveCnt] = (short)(app.scr_hensu[1272] - (short)app.wk_scr_ofs_x);
										app.wk_move_pos_y[moveCnt] = (short)(app.scr_hensu[1273] - (short)app.wk_scr_ofs_y);
										app.wk_move_muki[moveCnt] = (sbyte)app.scr_hensu[477];
									}
									app.wk_move_jmp[moveCnt] = 1;
									app.str_end_cod = src[app.str_num_idx];
									app.str_num_idx++;
									app.quick_save_flg = 2;
									if (target == 200 || target == 201)
									{
										app.map_jamp_flg = true;
									}
									break;
								case 'T':
									numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									if (numX == 1)
									{
										app.wk_move_flg_set[moveCnt] |= SYS_KEY_BUTTON_ON;
									}
									else
									{
										app.wk_move_flg_clr[moveCnt] |= SYS_KEY_BUTTON_ON;
									}
									break;
								// P sub-keys: PT sets a pattern number, PC and PD move to and face
								// the player or party leader and make the next step relative, and
								// PO places the step on the player as a jump. PR sets the pru
								// count, and any other character reads a hop count.
								case 'P':
									opt = src[app.str_num_idx];
									if (opt == 'T')
									{
										app.str_num_idx++;
										app.wk_move_ptn_num[moveCnt] = (short)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									}
									else if (opt == 'C' || opt == 'D')
									{
										relMove = 1;
										// An 'N' after PC or PD skips the placement and facing,
										// leaving only the relative-step effect.
										if (src[app.str_num_idx + 1] == 'N')
										{
											app.str_num_idx++;
										}
										else if (opt == 'C')
										{
											app.wk_move_pos_x[moveCnt] = (short)(app.gchr_x[app.plyIdx] - (short)app.wk_scr_ofs_x);
											app.wk_move_pos_y[moveCnt] = (short)(app.gchr_y[app.plyIdx] - (short)app.wk_scr_ofs_y);
											// The facing comes from pos_vec_get between the target
											// (shifted by wk_scr_ofs_chr) and the player, with the
											// event character's facing passed as the last
											// argument.
											app.wk_move_muki[moveCnt] = (sbyte)pos_vec_get(app.gchr_x[target + app.wk_scr_ofs_chr], app.gchr_y[target + app.wk_scr_ofs_chr], app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_muki[app.eve_chr_num]);
										}
										else if (opt == 'D')
										{
											int leader = app.scr_hensu[5822];
											if (leader == 99)
											{
												leader = app.scr_hensu[5828];
											}
											else
											{
												leader = app.scr_hensu[5828 + leader];
											}
											app.wk_move_pos_x[moveCnt] = (short)(app.gchr_x[leader] - (short)app.wk_scr_ofs_x);
											app.wk_move_pos_y[moveCnt] = (short)(app.gchr_y[leader] - (short)app.wk_scr_ofs_y);
											app.wk_move_muki[moveCnt] = (sbyte)pos_vec_get(app.gchr_x[target + app.wk_scr_ofs_chr], app.gchr_y[target + app.wk_scr_ofs_chr], app.gchr_x[leader], app.gchr_y[leader], app.gchr_muki[app.eve_chr_num]);
										}
										app.str_num_idx++;
										app.str_end_cod = src[app.str_num_idx];
										app.str_num_idx++;
									}
									else if (opt == 'O')
									{
										app.wk_move_pos_x[moveCnt] = (short)(app.gchr_x[app.plyIdx] - (short)app.wk_scr_ofs_x);
										app.wk_move_pos_y[moveCnt] = (short)(app.gchr_y[app.plyIdx] - (short)app.wk_scr_ofs_y);
										app.wk_move_muki[moveCnt] = app.gchr_muki[app.plyIdx];
										app.wk_move_jmp[moveCnt] = 1;
										app.str_num_idx++;
										app.str_end_cod = src[app.str_num_idx];
										app.str_num_idx++;
									}
									else if (opt == 'R')
									{
										app.str_num_idx++;
										app.wk_move_pru_cnt[moveCnt] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									}
									else
									{
										app.wk_move_pyon_cnt[moveCnt] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									}
									break;
								// KO sets head motion for n+2 counts with wait 10 and image 100;
								// BU below does the same with image 98. Both are skipped when
								// all_chr_soubi_chk reports item 205 or 206. A plain K sets the
								// hop rotation.
								case 'K':
									opt = src[app.str_num_idx];
									if (opt == 'O')
									{
										app.str_num_idx++;
										numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0) + 2;
										if (all_chr_soubi_chk(app, 205, 0) == 0 && all_chr_soubi_chk(app, 206, 0) == 0)
										{
											app.wk_move_kubifuri_cnt[moveCnt] = (short)numX;
											app.wk_move_kubifuri_wait[moveCnt] = 10;
											app.wk_move_kubifuri_img[moveCnt] = 100;
										}
									}
									else
									{
										app.wk_move_pyon_rot[moveCnt] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									}
									break;
								case 'k':
									app.wk_move_pyon_rot_frame[moveCnt] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									break;
								case 'Q':
									numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									if (numX == 1)
									{
										app.wk_move_flg_set[moveCnt] |= USER_KEY_BUTTON_MAX;
									}
									else
									{
										app.wk_move_flg_clr[moveCnt] |= USER_KEY_BUTTON_MAX;
									}
									break;
								case 'C':
									numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									if (numX == 1)
									{
										app.wk_move_flg_set[moveCnt] |= KEY_DIR_18;
									}
									else
									{
										app.wk_move_flg_clr[moveCnt] |= KEY_DIR_18;
									}
									break;
								// The A sub-keys set the alpha (AL, 0..100), the alpha time (AS,
								// at least 0), and the additive blend amount, count and time (AAN,
								// AAC, AAS).
								case 'A':
									opt = src[app.str_num_idx];
									if (opt == 'L')
									{
										app.str_num_idx++;
										numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
										if (numX > 100)
										{
											numX = 100;
										}
										else if (numX < 0)
										{
											numX = 0;
										}
										app.wk_move_alpha[moveCnt] = (sbyte)numX;
									}
									else if (opt == 'S')
									{
										app.str_num_idx++;
										numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
										if (numX < 0)
										{
											numX = 0;
										}
										app.wk_move_alpha_time[moveCnt] = (sbyte)numX;
									}
									else if (opt == 'A')
									{
										app.str_num_idx++;
										opt = src[app.str_num_idx];
										if (opt == 'N')
										{
											app.str_num_idx++;
											numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
											if (numX > 100)
											{
												numX = 100;
											}
											else if (numX < 0)
											{
												numX = 0;
											}
											app.wk_move_blend_add[moveCnt] = (sbyte)numX;
										}
										else if (opt == 'C')
										{
											app.str_num_idx++;
											numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
											if (numX < 0)
											{
												numX = 0;
											}
											app.wk_move_blend_add_cnt[moveCnt] = (sbyte)numX;
										}
										else if (opt == 'S')
										{
											app.str_num_idx++;
											numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
											if (numX < 0)
											{
												numX = 0;
											}
											app.wk_move_blend_add_time[moveCnt] = (sbyte)numX;
										}
									}
									break;
								case 'H':
									numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									if (numX == 1)
									{
										app.wk_move_flg_set[moveCnt] |= 1073741824;
									}
									else
									{
										app.wk_move_flg_clr[moveCnt] |= 1073741824;
									}
									break;
								// The '*' keys pass extra parameters. E, D, U, F and H go to
								// scr_eve_move_para_set with running counters, M splits a sound
								// code into two parts, and V appends a command pair.
								case '*':
									next = src[app.str_num_idx];
									app.str_num_idx++;
									switch (next)
									{
									case 'E':
										scr_eve_move_para_set(app, menustr, src, next, moveCnt, 0, 5);
										break;
									case 'M':
										numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
										// The sound code is split by 100, so 1203 stores 12 and 3.
										app.wk_move_snd_para[moveCnt][0] = (sbyte)(numX / 100 & 255);
										app.wk_move_snd_para[moveCnt][1] = (sbyte)(numX % 100 & 255);
										break;
									case 'D':
									case 'U':
										scr_eve_move_para_set(app, menustr, src, next, moveCnt, paraCnt[0], 1);
										paraCnt[0] += 1;
										break;
									case 'F':
										scr_eve_move_para_set(app, menustr, src, next, moveCnt, paraCnt[0], 2);
										paraCnt[0] += 1;
										break;
									case 'H':
										scr_eve_move_para_set(app, menustr, src, next, moveCnt, paraCnt[1], 2);
										paraCnt[1]++;
										break;
									case 'V':
										numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
										app.wk_move_cmd_para[moveCnt][cmdCnt][0] = (short)next;
										app.wk_move_cmd_para[moveCnt][cmdCnt][1] = (short)numX;
										cmdCnt++;
										break;
									}
									break;
								// c, B and b set a character or position offset, with B and b in
								// cells times 60. Any of them marks the whole m command as
								// offset-only: steps are not counted and nothing is committed.
								case 'c':
									app.wk_scr_ofs_chr = (short)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									ofsSet = 1;
									break;
								case 'B':
									opt = src[app.str_num_idx];
									if (opt == 'U')
									{
										app.str_num_idx++;
										numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0) + 2;
										if (all_chr_soubi_chk(app, 205, 0) == 0 && all_chr_soubi_chk(app, 206, 0) == 0)
										{
											app.wk_move_kubifuri_cnt[moveCnt] = (short)numX;
											app.wk_move_kubifuri_wait[moveCnt] = 10;
											app.wk_move_kubifuri_img[moveCnt] = 98;
										}
									}
									else
									{
										app.wk_scr_ofs_x = (short)str_num_get(app, menustr, app.str_num_idx, ",)", 0) * 60;
										ofsSet = 1;
									}
									break;
								case 'b':
									app.wk_scr_ofs_y = (short)str_num_get(app, menustr, app.str_num_idx, ",)", 0) * 60;
									ofsSet = 1;
									break;
								case 'O':
									app.wk_move_draw_ofx[moveCnt] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									break;
								case 'o':
									app.wk_move_draw_ofy[moveCnt] = (sbyte)str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									break;
								case 'z':
									opt = src[app.str_num_idx];
									app.str_num_idx++;
									if (opt == 'a')
									{
										// The height and its speed are fixed-point values shifted
										// left by KEY_DIR_SC_UP, with the fraction scaled the same
										// way.
										app.wk_move_pos_z[moveCnt] = str_num_get(app, menustr, app.str_num_idx, ",)", 0) << KEY_DIR_SC_UP;
										app.wk_move_pos_z[moveCnt] += (app.str_num_dec << KEY_DIR_SC_UP) / app.str_num_car;
									}
									else if (opt == 's')
									{
										app.wk_move_zspd[moveCnt] = str_num_get(app, menustr, app.str_num_idx, ",)", 0) << KEY_DIR_SC_UP;
										app.wk_move_zspd[moveCnt] += (app.str_num_dec << KEY_DIR_SC_UP) / app.str_num_car;
									}
									break;
								case 'r':
									numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
									if (numX == 2)
									{
										app.wk_move_flg_set[moveCnt] |= 268435456;
									}
									else if (numX == 1)
									{
										app.wk_move_flg_set[moveCnt] |= 8388608;
									}
									else
									{
										app.wk_move_flg_clr[moveCnt] |= 8388608;
										app.wk_move_flg_clr[moveCnt] |= 268435456;
									}
									break;
								case 'p':
									opt = src[app.str_num_idx];
									if (opt == 'r')
									{
										app.str_num_idx++;
										numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
										if (numX == 1)
										{
											app.wk_move_flg_set[moveCnt] |= 4096;
											app.wk_move_pru_cnt[moveCnt] = (sbyte)numX;
										}
										else
										{
											app.wk_move_flg_clr[moveCnt] |= 4096;
										}
									}
									else
									{
										app.str_num_idx++;
										numX = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
										if (numX != 0)
										{
											app.wk_move_flg_set[moveCnt] |= int.MinValue;
											app.wk_move_pyon_cnt[moveCnt] = (sbyte)numX;
										}
										else
										{
											app.wk_move_flg_clr[moveCnt] |= int.MinValue;
										}
									}
									break;
								}
							}
							// A character below 190 whose step changes position but has speed 0
							// gets speed KEY_DIR_SC_UP.
							if (target < 190)
							{
								if (app.wk_move_pos_x[moveCnt] != app.gchr_x[target] || app.wk_move_pos_y[moveCnt] != app.gchr_y[target])
								{
									if (app.wk_move_spd[moveCnt] == 0)
									{
										app.wk_move_spd[moveCnt] = KEY_DIR_SC_UP;
									}
								}
							}
							if (ofsSet == 0)
							{
								moveCnt++;
							}
							// After a step, a relative step starts another at once. Otherwise '+('
							// opens the next step, while '+E', '+A' and '+L' skip four characters
							// and set the after-event, action and loop flags. Any other character,
							// or the end of the string, finishes the script.
							bool plusLoop = true;
							while (plusLoop)
							{
								if (relMove != 0)
								{
									plusLoop = false;
								}
								else if (app.str_num_idx >= strLen)
								{
									moveLoop = (plusLoop = false);
								}
								else
								{
									next = src[app.str_num_idx];
									if (next == '+')
									{
										next = src[app.str_num_idx + 1];
										switch (next)
										{
										case '(':
											app.str_num_idx += 2;
											plusLoop = false;
											break;
										case 'E':
											aftEve = 1;
											app.str_num_idx += 4;
											dirFlg = 1;
											break;
										case 'A':
											app.str_num_idx += 4;
											dirFlg = 1;
											break;
										case 'L':
											app.str_num_idx += 4;
											loopFlg = 1;
											break;
										}
									}
									else
									{
										moveLoop = (plusLoop = false);
									}
								}
							}
						}
						// pos becomes str_num_idx - 1, as for the other parenthesised commands.
						pos += app.str_num_idx - pos - 1;
						// The script is committed to the slot from move_chr_make_idx_get; a
						// negative index drops it.
						if (execFlg != 0 && ofsSet == 0)
						{
							tblIdx = move_chr_make_idx_get(app, target + app.wk_scr_ofs_chr);
							if (tblIdx >= 0)
							{
								int nextChr = -1;
								do
								{
									if (nextChr != -1)
									{
										tblIdx = move_chr_make_idx_get(app, nextChr + app.wk_scr_ofs_chr);
									}
									nextChr = -1;
									// For code 256 the loop runs a second time, for character 0
									// plus the character offset, with the same steps.
									if (repeatFlg != 0)
									{
										nextChr = 0;
									}
									repeatFlg = 0;
									if (aftEve != 0)
									{
										app.move_aft_eve = target;
									}
									// dirFlg is ORed into move_act_flg and loopFlg is stored per
									// slot; a looping script also records its character in
									// move_lop_chr.
									app.move_act_flg |= dirFlg;
									app.move_lop_flg[tblIdx] = loopFlg;
									if (loopFlg != 0)
									{
										app.move_lop_chr = target;
									}
									app.move_wait_time[tblIdx] = 0;
									app.move_pos_idx[tblIdx] = 0;
									app.move_pos_cnt[tblIdx] = moveCnt;
									// Moving the view (targets 200 and 201) sets
									// scr_flg[KEY_DIR_SC_DN]. For characters below 190, the
									// current speed is saved in move_chr_spd_mem.
									if (target == 200 || target == 201)
									{
										app.scr_flg[KEY_DIR_SC_DN] = 1;
									}
									else if (target + app.wk_scr_ofs_chr < 190)
									{
										app.move_chr_spd_mem[tblIdx] = app.gchr_spd[target];
									}
									for (sub = 0; sub < moveCnt; sub++)
									{
										// The offsets are added to positions here, undoing the
										// subtraction made for character-based keys.
										app.move_pos_x[tblIdx][sub] = (short)(app.wk_move_pos_x[sub] + (short)app.wk_scr_ofs_x);
										app.move_pos_y[tblIdx][sub] = (short)(app.wk_move_pos_y[sub] + (short)app.wk_scr_ofs_y);
										app.move_spd[tblIdx][sub] = app.wk_move_spd[sub];
										app.move_ang[tblIdx][sub] = app.wk_move_ang[sub];
										app.move_ang_cnt[tblIdx][sub] = app.wk_move_ang_cnt[sub];
										// mukiMode 3, reached when X and Y are both 257 and both
										// match the player, faces every step like the event
										// character. Any other nonzero mukiMode writes 127, and 0
										// keeps each step's own facing.
										if (mukiMode == 3)
										{
											app.move_muki[tblIdx][sub] = app.gchr_muki[app.eve_chr_num];
										}
										else if (mukiMode != 0)
										{
											app.move_muki[tblIdx][sub] = 127;
										}
										else
										{
											app.move_muki[tblIdx][sub] = app.wk_move_muki[sub];
										}
										app.move_wait[tblIdx][sub] = app.wk_move_wait[sub];
										app.move_jmp[tblIdx][sub] = app.wk_move_jmp[sub];
										app.move_flg_set[tblIdx][sub] = app.wk_move_flg_set[sub];
										app.move_flg_clr[tblIdx][sub] = app.wk_move_flg_clr[sub];
										app.move_pyon_cnt[tblIdx][sub] = app.wk_move_pyon_cnt[sub];
										app.move_pyon_rot[tblIdx][sub] = app.wk_move_pyon_rot[sub];
										app.move_pyon_rot_frame[tblIdx][sub] = app.wk_move_pyon_rot_frame[sub];
										app.move_draw_ofx[tblIdx][sub] = app.wk_move_draw_ofx[sub];
										app.move_draw_ofy[tblIdx][sub] = app.wk_move_draw_ofy[sub];
										app.move_pru_cnt[tblIdx][sub] = app.wk_move_pru_cnt[sub];
										app.move_ptn_num[tblIdx][sub] = app.wk_move_ptn_num[sub];
										app.move_alpha[tblIdx][sub] = app.wk_move_alpha[sub];
										app.move_alpha_time[tblIdx][sub] = app.wk_move_alpha_time[sub];
										app.move_blend_add[tblIdx][sub] = app.wk_move_blend_add[sub];
										app.move_blend_add_cnt[tblIdx][sub] = app.wk_move_blend_add_cnt[sub];
										app.move_blend_add_time[tblIdx][sub] = app.wk_move_blend_add_time[sub];
										app.move_pos_z[tblIdx][sub] = app.wk_move_pos_z[sub];
										app.move_zspd[tblIdx][sub] = app.wk_move_zspd[sub];
										app.move_kubifuri_cnt[tblIdx][sub] = app.wk_move_kubifuri_cnt[sub];
										app.move_kubifuri_wait[tblIdx][sub] = app.wk_move_kubifuri_wait[sub];
										app.move_kubifuri_img[tblIdx][sub] = app.wk_move_kubifuri_img[sub];
										for (int elem = 0; elem < 7; elem++)
										{
											app.move_efe_para[tblIdx][sub][elem] = app.wk_move_efe_para[sub][elem];
										}
										for (int elem = 0; elem < 2; elem++)
										{
											app.move_snd_para[tblIdx][sub][elem] = app.wk_move_snd_para[sub][elem];
										}
										for (int paraIdx = 0; paraIdx < 1; paraIdx++)
										{
											for (int elem = 0; elem < 2; elem++)
											{
												app.move_fset_para[tblIdx][sub][paraIdx][elem] = app.wk_move_fset_para[sub][paraIdx][elem];
											}
											for (int elem = 0; elem < 2; elem++)
											{
												app.move_hset_para[tblIdx][sub][paraIdx][elem] = app.wk_move_hset_para[sub][paraIdx][elem];
											}
										}
										for (int paraIdx = 0; paraIdx < 1; paraIdx++)
										{
											for (int elem = 0; elem < 2; elem++)
											{
												app.move_cmd_para[tblIdx][sub][paraIdx][elem] = app.wk_move_cmd_para[sub][paraIdx][elem];
											}
										}
									}
								}
								while (nextChr != -1);
							}
						}
					}
					break;
				}
				// y adds gold once per message (mes_gold_flg) through hen_gold_add.
				case 'y':
					next = src[pos];
					if (next == '(')
					{
						app.str_num_idx = pos + 1;
						num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						pos = app.str_num_idx - 1;
						if (put_cnt >= 65534 && app.mes_gold_flg == 0)
						{
							hen_gold_add(app, num);
							app.mes_gold_flg = 1;
						}
					}
					break;
				// T queues a top message and makes the method return 1. Seven values are read, and
				// an eighth is kept only when it is positive; otherwise str_num_idx moves back so
				// the loop resumes after the seventh.
				case 'T':
					result = 1;
					next = src[pos];
					if (next == '(')
					{
						app.str_num_idx = pos + 1;
						val = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						arg3 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						arg4 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						arg5 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						arg6 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						arg7 = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						pos = app.str_num_idx - 1;
						sub = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						if (sub > 0)
						{
							pos = app.str_num_idx - 1;
						}
						else
						{
							app.str_num_idx = pos + 1;
						}
						// Once per occurrence, a free row from get_top_msg_idx receives val and
						// num in columns 0 and 1, its own index in 2, arg4..arg6 in 3..5, arg7 in
						// 6 and 7, and the eighth value in 8. The key idle timers are then reset.
						if (put_cnt >= 65534 && (app.top_msg_set_flg & 1 << app.top_msg_set_cnt) == 0)
						{
							tblIdx = get_top_msg_idx(app);
							if (tblIdx >= 0)
							{
								app.top_msg_tbl[tblIdx][0] = (short)val;
								app.top_msg_tbl[tblIdx][1] = (short)num;
								app.top_msg_tbl[tblIdx][2] = (short)tblIdx;
								app.top_msg_tbl[tblIdx][3] = (short)arg4;
								app.top_msg_tbl[tblIdx][4] = (short)arg5;
								app.top_msg_tbl[tblIdx][5] = (short)arg6;
								app.top_msg_tbl[tblIdx][7] = (short)arg7;
								app.top_msg_tbl[tblIdx][6] = app.top_msg_tbl[tblIdx][7];
								app.top_msg_tbl[tblIdx][8] = (short)sub;
								app.top_msg_tbl_cnt++;
								app.top_msg_set_flg |= 1 << app.top_msg_set_cnt;
								app.top_msg_set_cnt++;
								app.key_zero_cnt_time = 0;
								app.not_key_zero_cnt_time = 200;
							}
						}
					}
					break;
				// d sets gamPha to 5 at once, on every pass.
				case 'd':
					app.gamPha = 5;
					break;
				// O calls setFont with the number on passes that draw.
				case 'O':
					next = src[pos];
					if (next == '(')
					{
						app.str_num_idx = pos + 1;
						num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						if (put_cnt != 65534)
						{
							setFont(0, num);
						}
						pos = app.str_num_idx - 1;
					}
					break;
				// L sets app.cur_ofs_x, used when the item icon is drawn, to minus the number on
				// passes that draw.
				case 'L':
					next = src[pos];
					if (next == '(')
					{
						app.str_num_idx = pos + 1;
						num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						if (put_cnt != 65534)
						{
							app.cur_ofs_x = (short)(num * -1);
						}
						pos = app.str_num_idx - 1;
					}
					break;
				// p stores a user message position on passes with put_cnt of 65534 or more and
				// moves the pen to x = n - screen_ofx and y = 490 + screen_ofy + n2.
				case 'p':
					next = src[pos];
					if (next == '(')
					{
						app.str_num_idx = pos + 1;
						num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						val = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						if (put_cnt >= 65534)
						{
							app.scr_msg_user_x = num;
							app.scr_msg_user_y = val;
							x = -screen_ofx + num;
							y = 490 + screen_ofy + val;
						}
						pos = app.str_num_idx - 1;
					}
					break;
				// o requests voice num with the "evoi" prefix once per message
				// (scr_voice_req_flg).
				case 'o':
					next = src[pos];
					if (next == '(')
					{
						app.str_num_idx = pos + 1;
						num = str_num_get(app, menustr, app.str_num_idx, ",)", 0);
						if (put_cnt >= 65534 && app.scr_voice_req_flg == 0)
						{
							voice_req_trans("evoi", num);
							app.scr_voice_req_flg = 1;
						}
						pos = app.str_num_idx - 1;
					}
					break;
				}
				// Ends the '%' case; the drawing check after the switch still runs.
				break;
			}
			default:
				// For plain characters, the first one after G with centerWait resolves the centred
				// start.
				if (center != 0)
				{
					if (centerWait)
					{
						center = 0;
						// Any "C7" in the message with no item icon takes the icon width off
						// cur_msg_len, as the C command does.
						if (menustr.IndexOf("C7") >= 0 && app.item_col_idx2 == -1)
						{
							app.cur_msg_len -= (short)getItemIconSize();
						}
						x = -screen_ofx + (960 + screen_ofx * 2) / 2 - app.cur_msg_len / 2;
						centerWait = false;
					}
				}
				// The character is appended to the pending text and counted in charCnt.
				stringBuilder.Append(text);
				stringBuilder.Append(code);
				text = stringBuilder.ToString();
				stringBuilder.Length = 0;
				charCnt++;
				if (strW > 0)
				{
					// With a wrap width, the line breaks after this character once its width plus
					// font_size reaches strW. Width 380, font_size 24 and strW 400 give 404, so
					// the line breaks.
					int textWidth = get_str_width(text) + font_size;
					if (textWidth >= strW)
					{
						wrapNext = true;
					}
				}
				break;
			}
			// Immediate drawing happens in per-character or typewriter mode, never while center is
			// set. While center is set, text keeps collecting for a later flush that passes the
			// center argument.
			if ((put_flg > 0 && center == 0) || (put_cnt < 65534 && center == 0))
			{
				if (put_cnt != 65534 && text.Length > 0)
				{
					// In full drawing (65535), or while a character is still inside the limit, the
					// pending text is drawn and cleared, and reaching the limit exactly stops the
					// loop. With put_cnt 3, the third plain character is drawn and the method
					// returns 0, unless a command set result.
					if (put_cnt == 65535 || charCnt <= put_cnt)
					{
						code_string_draw(app, text, x, y + offY, color, center, fontType);
						x += get_str_width(text);
						text = string.Empty;
						if (put_cnt != 65535 && charCnt == put_cnt)
						{
							break;
						}
					}
					else if (charCnt > put_cnt)
					{
						// Past the limit, the pending text is dropped and the loop stops.
						text = string.Empty;
						break;
					}
				}
			}
		}
		// Whatever is still collected is drawn once at the end, with the current centre setting,
		// unless the pass is silent.
		if (put_cnt != 65534 && text.Length > 0)
		{
			code_string_draw(app, text, x, y + offY, color, center, fontType);
		}
		// A result of 1 from E, e or T takes precedence. Otherwise -1 reports that the whole
		// string was walked, and 0 that len or put_cnt stopped the walk first.
		if (result != 0)
		{
			return result;
		}
		if (pos >= strLen)
		{
			return -1;
		}
		return 0;
	}
}
