using System;
using System.Text;
using UnityEngine;

// Missing methods of gameSystem: 2D drawing, colours and fonts; text and number formatting; sound
// and vibration. The joins forward to the existing method that does the same job.
public partial class gameSystem
{
	//==================================================================
	// 2D drawing, colours and fonts
	//==================================================================

	/// <summary>
	/// Sets the current 2D draw colour from 0xRRGGBB. Same job as setColor(int); the colour is also
	/// kept in now_col, which callers save and restore (drawStringRight_sub, _code_drawString2).
	/// </summary>
	void __setColor(GameLib app, int rgb)
	{
		setColor(rgb);
		shared_data.now_col = rgb;
	}

	/// <summary>
	/// Loads the PNG named file into image slot, with the pattern table ptn_tbl placed from pattern
	/// ptn_idx. Same parameters and job as java_image_ptn_set_file_png.
	/// </summary>
	void image_ptn_set_name_png(GameLib app, string file, int slot, short[] ptn_tbl, int ptn_idx, int pal, int cen)
	{
		java_image_ptn_set_file_png(app, file, slot, ptn_tbl, ptn_idx, pal, cen);
	}

	/// <summary>
	/// Frees image slot n (画像削除). Iimage_free does exactly this.
	/// </summary>
	void image_delete(GameLib app, int slot)
	{
		Iimage_free(slot);
	}

	/// <summary>
	/// Draws pattern ptn at (x,y) from its own image (all_idx[ptn]) at 100 %.
	/// </summary>
	void draw_ptn(GameLib app, int ptn, int x, int y)
	{
		draw_ptn_sub(app, ptn, x, y, app.all_idx[ptn], 100);
	}

	/// <summary>
	/// Draws a string at (x,y) in the current colour. align bit 1 centres it on x, bit 2 ends it at x, else it
	/// starts at x. Bit 4 first draws an outline in huti_col (one pixel around), bit 8 a drop
	/// shadow in shadow_col one pixel down and right, as drawStringRight_sub does. Other bits (64,
	/// 512) change nothing here.
	/// </summary>
	void drawString_sub(GameLib app, string str, int x, int y, int align = 0)
	{
		if (str == null)
		{
			return;
		}
		Color col = req_col2;
		int[] ofs = { -1, 0, 1, 0, 0, -1, 0, 1 };
		if ((align & 4) != 0)
		{
			_setColor(app.huti_col);
			for (int i = 0; i < 8; i += 2)
			{
				drawString_align(str, x + ofs[i], y + ofs[i + 1], align);
			}
		}
		if ((align & 8) != 0)
		{
			_setColor(app.shadow_col);
			drawString_align(str, x + 1, y + 1, align);
		}
		req_col2 = col;
		drawString_align(str, x, y, align);
	}

	/// <summary>
	/// One draw of str in the current colour, placed by align bits 1 (centre) and 2 (right end).
	/// </summary>
	void drawString_align(string str, int x, int y, int align)
	{
		if ((align & 1) != 0)
		{
			drawStringCenter(str, x, y);
		}
		else if ((align & 2) != 0)
		{
			_drawStringRight(str, x, y);
		}
		else
		{
			_drawString(str, x, y);
		}
	}

	/// <summary>
	/// Draws pattern ptn at (x,y) with separate x and y zoom (percent) and flags: the head of
	/// draw_ptn_sub2 with full alpha and brightness and no cut offsets, rotation or priority.
	/// </summary>
	void draw_ptn_sub(GameLib app, int ptn, int x, int y, int zoomx, int zoomy, int flg)
	{
		draw_ptn_sub2(app, ptn, x, y, zoomx, zoomy, flg, 100, 100, 0, 0, 0, 0, 0, 0);
	}

	/// <summary>
	/// Draws whole image slot img at (x,y). Same job as java__drawImageNum.
	/// </summary>
	void _drawImageNum(GameLib app, int img, int x, int y)
	{
		java__drawImageNum(img, x, y);
	}

	/// <summary>
	/// Sets the drop-shadow colour that drawString_sub (bit 8) and drawStringRight_sub use.
	/// </summary>
	void setShadowColor(GameLib app, int rgb)
	{
		app.shadow_col = rgb;
	}

	/// <summary>
	/// Caption of a button that the caller registered as touch key key_tag (every caller first calls
	/// draw_win_cur_area with that key): drawn 3 px lower-right while the key is held past its
	/// trigger frame, as draw_win_cur_area moves the window. It registers nothing, so the button's
	/// area and cursor number (sys_key_req_num_tag) stay as the caller set them.
	/// </summary>
	void drawString_sub_key(GameLib app, string str, int x, int y, int align, int key_tag)
	{
		int ofs = (key_tag != 0 && (app.joyTrg & (1L << key_tag)) == 0 && (app.joy & (1L << key_tag)) != 0) ? 3 : 0;
		drawString_sub(app, str, x + ofs, y + ofs, align);
	}

	/// <summary>
	/// Sets the outline (fuchi) colour that drawString_sub (bit 4) uses.
	/// </summary>
	void setHutiColor(GameLib app, int rgb)
	{
		app.huti_col = rgb;
	}

	// Rows of draw_2d_req_efe_tbl in use (the 2D request queue).
	int draw_2d_req_cnt;

	/// <summary>
	/// Queues 2D effect efe_no at (x,y) after wait frames in group grp as the next row of
	/// draw_2d_req_efe_tbl (efe_no, x, y, wait, grp). A full table drops the request.
	/// </summary>
	void draw_2d_req(GameLib app, int efe_no, int x, int y, int wait, int grp)
	{
		if (draw_2d_req_cnt < app.draw_2d_req_efe_tbl.Length)
		{
			int[] req = app.draw_2d_req_efe_tbl[draw_2d_req_cnt++];
			req[0] = efe_no;
			req[1] = x;
			req[2] = y;
			req[3] = wait;
			req[4] = grp;
		}
	}

	/// <summary>
	/// Empties the 2D request queue.
	/// </summary>
	void draw_2d_req_init(GameLib app)
	{
		draw_2d_req_cnt = 0;
	}

	// ImgCtrl tweens by name code (reqImgCtrl / getClassImgCtrl / offImgCtrl / execImgCtrl).
	System.Collections.Generic.Dictionary<string, ImgCtrl> img_ctrl_dict = new System.Collections.Generic.Dictionary<string, ImgCtrl>();

	/// <summary>
	/// Starts (or retargets) the tween registered under code; ImgCtrl.Req does the tween.
	/// </summary>
	void reqImgCtrl(string code, Pos2Int pos, Pos2Int sca, int alpha, int rgb, float time, string ease)
	{
		ImgCtrl ictrl = getClassImgCtrl(code);
		if (ictrl == null)
		{
			img_ctrl_dict[code] = ictrl = new ImgCtrl();
		}
		ictrl.Req(code, pos, sca, alpha, rgb, time, ease);
	}

	/// <summary>
	/// Pattern of character type chr_type facing muki at animation count frame: the row of
	/// chr_ptn_tbl that image_ptn gives the type.
	/// </summary>
	int chr_pat_get(GameLib app, int chr_type, int muki, int frame)
	{
		return chr_pat_get_sub(app, app.image_ptn[chr_type], muki, frame);
	}

	/// <summary>
	/// Field character pattern ptn of chr_ptn (source x, y, width, height in 2-pixel units, as
	/// get_chr_ptn_width reads them) cut from image slot img and drawn at (x,y) with alpha and scale
	/// percent. As IdrawImageNumCut takes them, the low two bits of trans_mode turn it in quarter
	/// turns about its middle and chr_draw_scale_half_flg draws it at 0.5 (0.3 for 2); bit 4 of
	/// trans_mode (set for facing 0) mirrors it. md_flg and atr change nothing here.
	/// </summary>
	void gchr_draw_chr(GameLib app, int img, int x, int y, int ptn, int alpha, int scale, int md_flg, int atr)
	{
		int p = ptn * 4;
		float size = scale / 100f * ((chr_draw_scale_half_flg == 0) ? 1f : (chr_draw_scale_half_flg == 2) ? 0.3f : 0.5f);
		shared_data.sprite_hanten_flg = (sbyte)((app.trans_mode >> 2) & 1);
		SprReqSubF(shared_data.all_img[img], x, y, chr_ptn[p] * 2, chr_ptn[p + 1] * 2, chr_ptn[p + 2] * 2, chr_ptn[p + 3] * 2, 0, 0, size, size, (app.trans_mode & 3) * 90, 0, 0, alpha, 100);
		shared_data.sprite_hanten_flg = 0;
	}

	/// <summary>
	/// Width an inline item icon (%C7) takes in a message line: _code_drawString draws it and moves
	/// the text on by KEY_DIR_16.
	/// </summary>
	int getItemIconSize()
	{
		return KEY_DIR_16;
	}

	/// <summary>
	/// One run of message text for _code_drawString: colour number color is the col_tbl entry of
	/// the %C code (a number past the table keeps the current colour), grey while the message is a
	/// quest that cannot be cleared (quest_gray_flg). center centres it on x; a font type other
	/// than 0 (the %B code, the selected %@ option) outlines it in huti_col.
	/// </summary>
	void code_string_draw(GameLib app, string text, int x, int y, int color, int center, int font_type)
	{
		__setColor(app, app.quest_gray_flg ? 0x808080 : (color < col_tbl.Length) ? col_tbl[color] : shared_data.now_col);
		drawString_sub(app, text, x, y, ((center != 0) ? 1 : 0) | ((font_type != 0) ? 4 : 0));
	}

	/// <summary>
	/// Title menu button: caption label on a 222 x KEY_DIR_ANA_ALL button at (x,y) that is touch key
	/// key (a bit number) and menu entry idx. Same as draw_ptn_key2, disabled greys it.
	/// </summary>
	void draw_ptn_key(GameLib app, string label, int x, int y, int key, int idx, int sel, int disabled)
	{
		draw_ptn_key2(app, label, x, y, key, idx, sel, disabled);
	}

	/// <summary>
	/// Keeps the size of texture slot no where tex_getWidth/tex_getHeight read it.
	/// </summary>
	void image_size_set(int no)
	{
		tex_width[no] = tex_tbl[no].width;
		tex_height[no] = tex_tbl[no].height;
	}

	/// <summary>
	/// Draws the queued 2D effects on camera layer mode (3 is the 2D layer in front of the battle's
	/// 3D layer, after draw3d_end's flush; 2 with no 3D layer). A row still waiting counts its wait
	/// down; a due row is started as the particle prefab efe/efNNN by efe_particle_set_sub, placed
	/// at its x,y in the 2D camera's pixel space ("2D" keeps it off the 3D z shift), with its sound
	/// only for group 1 (the first level-up effect of a frame), and leaves the queue. Numbers from
	/// 5100 are anime links: every (effect, timing) pair of their anime_link_tbl row starts, the
	/// timing a delay as ani_link_req takes it (hundredths of a second, negative in frames).
	/// grp (0 at every call) takes every group.
	/// </summary>
	void draw_2d_req_draw_sub(GameLib app, int mode, int grp = 0)
	{
		int layer = cam_layer;
		cam_layer = mode;	// make_particle2 puts the effect on cam_layer
		for (int i = draw_2d_req_cnt - 1; i >= 0; i--)
		{
			int[] req = app.draw_2d_req_efe_tbl[i];
			if (req[3]-- > 0)
			{
				continue;
			}
			int[] link = (req[0] >= 5100) ? anime_link_tbl[req[0] - 5100] : new int[] { req[0], 0, -1 };
			for (int j = 0; link[j * 2] != -1; j++)
			{
				int t = link[j * 2 + 1];
				efe_particle_set_sub(Math.Abs(link[j * 2]) & 8191, req[1], req[2], 0, 0, 1, 1, (t < 0) ? -t / 60f : t / 100f, Vector3.zero, Vector3.zero, "2D", 0, req[4] != 0);
			}
			Array.Copy(app.draw_2d_req_efe_tbl, i + 1, app.draw_2d_req_efe_tbl, i, --draw_2d_req_cnt - i);
			app.draw_2d_req_efe_tbl[draw_2d_req_cnt] = req;
		}
		cam_layer = layer;
	}

	/// <summary>
	/// Button of width w (haba) and height h with caption in the caller's colour and shadow; mode 1
	/// greys it (name input with an invalid name). It joins no key-cursor grid: the name entry moves
	/// its own cursor (selPos, selSubPos) and takes the select key.
	/// </summary>
	void draw_ptn_key_haba(GameLib app, string label, int x, int y, int w, int h, int key, int idx, int sel, int mode = 0)
	{
		draw_ptn_key_btn(app, label, x, y, w, h, key, idx, sel, 0, 0, 0, 0, 9, mode);
	}

	/// <summary>
	/// Full-form button: w x h at (x,y), touch key key whose area is moved by kx,ky and grown by
	/// kw,kh (as draw_win_cur_area takes them), entry idx of selection sel. The caption is white,
	/// yellow on the key cursor's entry, with a drop shadow when mode is non-zero; now_col is kept.
	/// </summary>
	void draw_ptn_key_sub(GameLib app, string label, int x, int y, int w, int h, int key, int idx, int sel, int kx, int ky, int kw, int kh, int mode)
	{
		int col = shared_data.now_col;
		__setColor(app, (idx == sel && app.sys_save[KEY_DIR_17] != 0) ? 0xffff00 : 0xffffff);
		if (key != 0)
		{
			sys_key_req_num_tag(idx, 1);	// as draw_ptn_key2
		}
		draw_ptn_key_btn(app, label, x, y, w, h, key, idx, sel, kx, ky, kw, kh, (mode != 0) ? 9 : 1, 0);
		__setColor(app, col);
	}

	/// <summary>
	/// Button caption at brightness bright percent of now_col (100 as is; callers pass a lower
	/// value for a dimmed button); now_col is kept.
	/// </summary>
	void drawString_sub_font(GameLib app, string str, int x, int y, int align, int bright)
	{
		int col = shared_data.now_col;
		int dim = 0;
		for (int s = 0; s < 24; s += 8)
		{
			dim |= Math.Min(255, (col >> s & 0xff) * bright / 100) << s;
		}
		__setColor(app, dim);
		drawString_sub(app, str, x, y, align);
		__setColor(app, col);
	}

	/// <summary>
	/// Draws a LayoutItem list. sca_x and sca_y scale the images (percent), alpha scales each
	/// item's alpha, rgb tints the images (0xffffff as is, yellow when selected, grey when off).
	/// Type 1 is a filled rgb rectangle (scax x scay), 2 a pattern, 3 text (font size fsize, col_tbl
	/// colour col, or cols when col_type has bit 4, drawString_sub flags dtype), 4 a window of mode
	/// ptn, 5 the named image (loaded once into a free texture slot, found again by name in
	/// keep_read_tex_name). press_pos moves it 3 px as a held button; center places an image by
	/// its middle. When enable, an item with a key registers its area as that touch key (the key
	/// argument is added to it).
	/// </summary>
	void drawLayoutItem(GameLib app, LayoutItem[] items, bool enable, int sca_x, int sca_y, int alpha, int rgb, int key, int col_type, bool press_pos, bool center)
	{
		int ofs = press_pos ? 3 : 0;
		foreach (LayoutItem item in items)
		{
			int a = item.alp * alpha / 100;
			int zx = item.scax * sca_x / 100;
			int zy = item.scay * sca_y / 100;
			int no = -1, cx = 0, cy = 0, w = item.scax, h = item.scay;
			if (item.type == 2 && shared_data.all_img[app.all_idx[item.ptn]] != -1)
			{
				no = shared_data.all_img[app.all_idx[item.ptn]];
				cx = app.all_ptn[item.ptn * 4];
				cy = app.all_ptn[item.ptn * 4 + 1];
				w = app.all_ptn[item.ptn * 4 + 2];
				h = app.all_ptn[item.ptn * 4 + 3];
			}
			else if (item.type == 5)
			{
				no = Array.IndexOf(keep_read_tex_name, item.str);
				if (no < 0 && (no = makeTexture_png(Array.LastIndexOf(tex_tbl, null), item.str)) >= 0)
				{
					keep_read_tex_name[no] = item.str;
				}
				cx = -1;
				w = tex_getWidth(no);
				h = tex_getHeight(no);
			}
			int x = item.x + ofs - (center ? w * zx / 200 : 0);
			int y = item.y + ofs - (center ? h * zy / 200 : 0);
			if (item.type == 1)
			{
				fillRectRGB(x, y, w, h, (a * 255 / 100) << 24 | (rgb & 0xffffff), 0, 1);
			}
			else if (item.type == 3)
			{
				int fs = setFont(0, (item.fsize > 0) ? item.fsize : 999);
				__setColor(app, col_tbl[((col_type & 4) != 0) ? item.cols : item.col]);
				drawString_sub(app, item.str, x, y, item.dtype);
				w = str_getWidth(item.str);
				h = str_getHeight();
				setFont(0, fs);
			}
			else if (item.type == 4)
			{
				window_draw(app, x, y, w, h, item.ptn, ((col_type & 4) != 0) ? item.cols : item.col, item.rgb, a);
			}
			else if (no >= 0)
			{
				SprReqSubRGB(no, x, y, cx, cy, w, h, 0, 0, zx / 100f, zy / 100f, 0, 0, 0, a, rgb);
				w = w * zx / 100;
				h = h * zy / 100;
			}
			if (enable && item.key != 0)
			{
				sys_key_req(item.key + key, x, y, w, h, 1, 2);
			}
		}
	}

	/// <summary>
	/// The tween registered under code, or null.
	/// </summary>
	ImgCtrl getClassImgCtrl(string code)
	{
		ImgCtrl ictrl;
		return img_ctrl_dict.TryGetValue(code, out ictrl) ? ictrl : null;
	}

	/// <summary>
	/// Loads map image file number file_no (named by its number, as file_cash_set names the map
	/// files) into image slot slot, without a pattern table.
	/// </summary>
	void image_set_png(GameLib app, int file_no, int slot)
	{
		image_ptn_set_name_png(app, file_no.ToString(), slot, null, -1, 0, 0);
	}

	/// <summary>
	/// Ends and forgets the tween registered under code.
	/// </summary>
	void offImgCtrl(string code)
	{
		ImgCtrl ictrl = getClassImgCtrl(code);
		if (ictrl != null)
		{
			ictrl.Exit();
			img_ctrl_dict.Remove(code);
		}
	}

	/// <summary>
	/// Draws num, zero-padded to digits places, as digit patterns: digit d is pattern ptn + d (the
	/// battle turn counter passes 167 for both ptn and zero_ptn, the pattern of its 0), steps step +
	/// space px apart, centred on x when align is 1, else starting at x. mode and mode2 (0 at both
	/// calls) change nothing.
	/// </summary>
	void draw_kazu_img_sub(GameLib app, int num, int digits, int x, int y, int ptn, int zero_ptn, int space, int align, int step, int mode, int mode2)
	{
		string s = num.ToString().PadLeft(digits, '0');
		int left = (align == 1) ? x - s.Length * (step + space) / 2 : x;
		for (int i = 0; i < s.Length; i++)
		{
			draw_ptn(app, ((s[i] == '0') ? zero_ptn : ptn + s[i] - '0'), left + i * (step + space), y);
		}
	}

	/// <summary>
	/// Title menu button with a greyed state (grey 1: entry unavailable). The three title columns at
	/// x 89, 369, 649 leave 222 px buttons with equal margins. The caption is white, yellow when
	/// idx is the key cursor's entry, grey when greyed, outlined in huti_col; now_col is kept.
	/// </summary>
	void draw_ptn_key2(GameLib app, string label, int x, int y, int key, int idx, int sel, int grey)
	{
		int col = shared_data.now_col;
		__setColor(app, (grey != 0) ? 0x949494 : (idx == sel && app.sys_save[KEY_DIR_17] != 0) ? 0xffff00 : 0xffffff);
		if (key != 0)
		{
			sys_key_req_num_tag(idx, 1);	// entry idx joins the title's key-cursor grid (as gameSystem.cs 1353 and 59.cs 218 do before their keys)
		}
		draw_ptn_key_btn(app, label, x, y, 222, KEY_DIR_ANA_ALL, key, idx, sel, 0, 0, 0, 0, 5, grey);
		__setColor(app, col);
	}

	/// <summary>
	/// Button body and caption shared by the draw_ptn_key family. The body is the
	/// SYS_KEY_BUTTON_OFF window, lit (0x100000) when idx == sel while the key cursor is shown
	/// (sys_save[KEY_DIR_17]) and dimmed (0x200000) when grey. draw_win_cur_area registers touch key
	/// key (none for 0) over the button widened by the key offsets, and returns the 3 px press
	/// offset. The caption is centred in the current colour with drawString_sub flags str_flg.
	/// </summary>
	void draw_ptn_key_btn(GameLib app, string label, int x, int y, int w, int h, int key, int idx, int sel, int kx, int ky, int kw, int kh, int str_flg, int grey)
	{
		int flg = SYS_KEY_BUTTON_OFF;
		if (idx == sel && app.sys_save[KEY_DIR_17] != 0)
		{
			flg |= 0x100000;
		}
		if (grey != 0)
		{
			flg |= 0x200000;
		}
		int ofs = draw_win_cur_area(app, x, y, w, h, flg, 0, 100, key, kx, ky, kw, kh);
		drawString_sub(app, label, x + w / 2 + ofs, y + (h - font_size) / 2 + ofs, str_flg);
	}

	/// <summary>
	/// Field select button at (x,y) with alpha: system image 0 (the size the touch key over it is
	/// given) for type 1, the talk/check button; system image 1 for the other types.
	/// </summary>
	void select_btn_draw(GameLib app, int type, int x, int y, int alpha)
	{
		SprReqSub(shared_data.sys_tex_font[(type == 1) ? 0 : 1], x, y, -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0, alpha, 100);
	}

	// Characters queued for the top layer: img, x, y, ptn, alpha, scale, md_flg, mode.
	System.Collections.Generic.List<int[]> top_draw_chr_que = new System.Collections.Generic.List<int[]>();

	/// <summary>
	/// Queues a sprite to be drawn over the map's foreground by top_draw_chr_disp. Mode 1 is a
	/// pattern of all_ptn (the airship's shadow, drawn so by draw_ptn_sub2 otherwise); else it is a
	/// gchr_draw_chr character, mode 2 at full size and 0 at half size (the caller passes 2 when
	/// chr_draw_scale_half_flg is 0).
	/// </summary>
	void top_draw_chr_req(GameLib app, int img, int x, int y, int ptn, int alpha, int scale, int md_flg, int mode)
	{
		top_draw_chr_que.Add(new int[] { img, x, y, ptn, alpha, scale, md_flg, mode });
	}

	/// <summary>
	/// Options volume gauge: a grey w px track at (x,y) with value/max of it filled in white.
	/// </summary>
	void vol_gage_draw(GameLib app, int value, int max, int x, int y, int w)
	{
		__setColor(app, 0x404040);
		_fillRect(x, y, w, 16);
		__setColor(app, 0xffffff);
		_fillRect(x, y, w * Math.Min(value, max) / max, 16);
	}

	/// <summary>
	/// Sets the touch canvas that onTouchEventSub maps touches into: upright (not turned 180°) and
	/// at scale 1, so a touch inside the touch area is a canvas point as is.
	/// </summary>
	void appCanvas(GameLib app)
	{
		canvas_rotate = 0f;
		canvas_scale = 1;
	}

	/// <summary>
	/// Entry muki * 4 + frame / 10 of row base_ptn of chr_ptn_tbl (four frames a facing over the 40
	/// counts gchr_ptn_add runs through). An entry of -1 ends the loop, so it gives the facing's
	/// first frame.
	/// </summary>
	int chr_pat_get_sub(GameLib app, int base_ptn, int muki, int frame)
	{
		short[] row = chr_ptn_tbl[base_ptn];
		return (row[muki * 4 + frame / 10] == -1) ? row[muki * 4] : row[muki * 4 + frame / 10];
	}

	/// <summary>
	/// Field cockpit writer: draws the one-frame requests of cptDrw (flags, the value saved by
	/// cock_disp) and returns the bits it consumed. SYS_KEY_BUTTON_OFF (0x200, set by bup_set and
	/// cptDraw_clr) draws the bust-up slots with msg_bup_draw from the bup* work, then bit 8 (set
	/// with msgFlg each message frame, cleared with 0x208 during effects) the message window,
	/// scr_msg_draw's text and scr_name_draw's name plate. Bits 1 (map rewrite, read by
	/// gctrl_scr_map_write this frame) and 2 are requests that nothing else clears. Mode bits
	/// (mnuFlg copies, 0x1000, 0x10000, 0x04000000 ...) are not returned, so they are kept.
	/// </summary>
	int cock_wrt(GameLib app, int flags)
	{
		for (int i = 0; i < 3 && (flags & SYS_KEY_BUTTON_OFF) != 0; i++)
		{
			if (app.bupNum[i] != 0)
			{
				msg_bup_draw(app, app.bupPosX[i], app.bupPosY[i], app.bupChr[i], app.bupNum[i], app.face_type[i], app.mouth_type[i], app.tere_type[i], app.bupCnt[i], 100);
			}
		}
		if ((flags & 8) != 0)
		{
			if (app.scr_tbox_msg_flg == 0)
			{
				msg_window_draw(app, -screen_ofx, 490 + screen_ofy, 0);
			}
			scr_msg_draw(app);
			scr_name_draw(app);
		}
		// The main menu (mnuFlg KEY_DIR_18) under its open screens, unless one hides it: the
		// leader's bust-up, the party panels and the ten entries in two columns (touch keys 14-23,
		// 20-29 while a member is picked), the monster book (36), the leader change (35) and, with
		// sharing on, the share button (39); keys only while no screen is open on it.
		if ((flags & KEY_DIR_18) != 0 && app.sub_cock_draw_cancel_flg == 0)
		{
			int key = ((app.mnuFlg & KEY_DIR_2) != 0) ? 0 : (app.show_chr_sel != 0) ? 20 : 14;
			menu_bup_draw(app, 0, 0, app.scr_hensu[1219], 0, 0, 100);
			party_stat_draw(app, -1, -1, 0, 0, 0, 0, app.show_chr_sel);
			for (int i = 0; i < 10; i++)
			{
				menu_button_draw(app, 560 + i % 2 * 200, 20 + i / 2 * 84, 190, 76, (app.selMnu == i) ? 1 : 0, 100, (key == 0) ? 0 : key + i, 1, "");
			}
			menu_button_draw(app, 560, 440, 190, 50, app.top_change_menu_flg, 100, (key == 0) ? 0 : KEY_DIR_21, 1, "");
			menu_button_draw(app, 360, 440, 190, 50, 0, 100, (key == 0) ? 0 : KEY_DIR_22, 1, "");
			if (app.sys_save[72] != 0)
			{
				menu_button_draw(app, 760, 440, 190, 50, twitter_button_flg, 100, (key == 0) ? 0 : KEY_DIR_25, 1, "");
			}
		}
		// The field shop (select_shop_item sets 0x1000 each frame it runs): the list with prices and
		// the counts held and in the basket (touch keys 14-21), the purse (the guild's in mode 4) and
		// the basket's total; over it No/Yes (keys 34/35) of the count drum with its count (steps
		// 1-10), of the purchase (11 up) and of leaving (KEY_DIR_7).
		if ((flags & 0x1000) != 0 && app.scr_hensu[462] != 0)
		{
			item_list_draw2(app, 86, 86, 380, 80, 408, 84, (app.shop_mode == 1 && app.shop_sell_type == 0) ? app.have_item_list : app.shop_item_list, app.menu_one_page_data, app.menu_idx_start, 8, app.mnuMax, 2, app.menu_csr, 0, 6, 0, 14);
			__setColor(app, 0xffffff);
			drawString_sub(app, get_str_large_num(app, sint_get(app, app.scr_hensu, (app.shop_mode == 4) ? 416 : 469), 1) + " " + app.shop_all_price, 900, 20, 2);
			if (app.shop_sel_flg > 0 && app.shop_sel_flg < KEY_DIR_8)
			{
				sel_window_draw(app, 5, 220, (app.shop_sel_flg < 11) ? new string[] { "" + app.have_item_list2[app.itemIdx] } : new string[0], ask_str, 2, (app.shop_sel_flg < 11) ? app.selMnu : app.selAsk, KEY_DIR_20, 0);
			}
		}
		// The paid shop opened from the menu (menu_kakin_draw asks for it with bit 26), drawn as
		// over the title.
		if ((flags & (1 << 26)) != 0 && app.kakin_shop_flg != 0)
		{
			kakin_menu_draw(app, 0);
		}
		return 1 | 2 | 8 | SYS_KEY_BUTTON_OFF;
	}

	/// <summary>
	/// Phase-0 dialog: loading gauge, len of 360 (the get_res_mode steps go 0, 90 ... 360), as a
	/// grey 360 px track centred under the text with the filled part in white. The colour is left
	/// for the caller, which sets it next.
	/// </summary>
	void draw_gage(GameLib app, int len)
	{
		__setColor(app, 0x404040);
		_fillRect(300, 400, 360, 8);
		__setColor(app, 0xffffff);
		_fillRect(300, 400, Math.Min(len, 360), 8);
	}

	/// <summary>
	/// End of paint_sub: reads every tween's current values back (ImgCtrl.MoveCalc). Their owners
	/// (ctrlNotifySaveNow, ctrlThanksDialog) draw them from those values.
	/// </summary>
	void execImgCtrl()
	{
		foreach (ImgCtrl ictrl in img_ctrl_dict.Values)
		{
			ictrl.MoveCalc();
		}
	}

	/// <summary>
	/// Enemy HP gauge at (x,y): 2 * KEY_DIR_MENU px wide (emy_hp_bar_draw centres it by
	/// KEY_DIR_MENU), a black track (black at any back_col brightness) and the value/max part in
	/// green at bar_col percent brightness (100 at the call). mode (0) changes nothing.
	/// </summary>
	void stat_gauge_draw_sub(GameLib app, int value, int max, int x, int y, int mode, int back_col, int bar_col)
	{
		__setColor(app, 0x000000);
		_fillRect(x, y, KEY_DIR_MENU * 2, 6);
		__setColor(app, (0xff * bar_col / 100) << 8);
		_fillRect(x, y, (max > 0) ? KEY_DIR_MENU * 2 * Math.Max(0, Math.Min(value, max)) / max : 0, 6);
	}

	/// <summary>
	/// Draws the sprites queued by top_draw_chr_req in order and empties the queue, so a second
	/// view of a split screen draws only its own.
	/// </summary>
	void top_draw_chr_disp(GameLib app)
	{
		foreach (int[] q in top_draw_chr_que)
		{
			if (q[7] == 1)
			{
				draw_ptn_sub2(app, q[3], q[1], q[2], q[5], q[5], 0, q[4], 100, 0, 0, 0, 0, 0, 0);
				continue;
			}
			int half = chr_draw_scale_half_flg;
			chr_draw_scale_half_flg = (q[7] == 2) ? 0 : 1;
			gchr_draw_chr(app, q[0], q[1], q[2], q[3], q[4], q[5], q[6], 0);
			chr_draw_scale_half_flg = half;
		}
		top_draw_chr_que.Clear();
	}

	/// <summary>
	/// Empties the top-layer queue at the start of the map draw.
	/// </summary>
	void top_draw_chr_init(GameLib app)
	{
		top_draw_chr_que.Clear();
	}

	/// <summary>
	/// Telop messages set by the %T code: each live row of top_msg_tbl (column 0 not 9999) shows
	/// its text top_msg at (column 3, column 4), centred, while its timer (column 6) runs down; a row
	/// whose timer runs out is freed. top_msg_tbl_cnt is left as the number of live rows (the
	/// script end frees rows without counting them down).
	/// </summary>
	void top_msg_draw(GameLib app)
	{
		app.top_msg_tbl_cnt = 0;
		for (int i = 0; i < app.top_msg_tbl.Length; i++)
		{
			short[] t = app.top_msg_tbl[i];
			if (t[0] != 9999 && --t[6] <= 0)
			{
				t[0] = 9999;
				app.top_msg[i] = string.Empty;
			}
			if (t[0] != 9999)
			{
				app.top_msg_tbl_cnt++;
				drawString_sub(app, app.top_msg[i], t[3], t[4], 9);
			}
		}
	}

	//==================================================================
	// Text and number formatting
	//==================================================================

	/// <summary>
	/// Number of decimal digits of value, 1 to 6. get_num_keta does the same job (it caps at 6,
	/// which covers the damage totals and weapon parameters shown).
	/// </summary>
	int kazu_keta_get(GameLib app, long value)
	{
		return get_num_keta(app, value > int.MaxValue ? int.MaxValue : (int)value);
	}

	/// <summary>
	/// Reads the integer in text from idx up to the first of the delimiters, leaves that delimiter
	/// in str_end_cod (')' at the end of the text) and str_num_idx just past it. An empty or
	/// unreadable field gives def (the callers pass 0, -1 or -9999 for "not given").
	/// </summary>
	int str_num_get(GameLib app, string text, int idx, string delims, int def = 0)
	{
		int end = idx;
		while (end < text.Length && delims.IndexOf(text[end]) < 0)
		{
			end++;
		}
		app.str_end_cod = (end < text.Length) ? text[end] : ')';
		app.str_num_idx = end + 1;
		int num;
		return int.TryParse(text.Substring(idx, end - idx).Trim(), out num) ? num : def;
	}

	/// <summary>
	/// Draws num as text right to left: the ones digit at x, each higher digit digit_w further left,
	/// zero-padded to digits places (2 for the play time). Each character goes through
	/// drawString_sub with align (8: shadow, 1: centred in its cell).
	/// </summary>
	void draw_kazu_str_sub(GameLib app, long num, int digits, int x, int y, int col, int align, int digit_w, int mode = 0)
	{
		draw_kazu_chars(app, num.ToString().PadLeft(digits, '0'), x, y, align, digit_w);
	}

	/// <summary>
	/// Characters of str laid out right to left from x (last character at x), digit_w apart.
	/// </summary>
	void draw_kazu_chars(GameLib app, string str, int x, int y, int align, int digit_w)
	{
		for (int i = 0; i < str.Length; i++)
		{
			drawString_sub(app, str.Substring(str.Length - 1 - i, 1), x - i * digit_w, y, align);
		}
	}

	/// <summary>
	/// Replaces the name codes of text with the names, as the script's &amp;n code does: "&amp;nNL&amp;"
	/// is name N (0-7) of ply_name_tbl cut to L characters (A for 10).
	/// </summary>
	string get_pname_chg(GameLib app, string text)
	{
		return System.Text.RegularExpressions.Regex.Replace(text, "&n([0-7])([0-9A])&", m =>
		{
			string name = app.ply_name_tbl[m.Groups[1].Value[0] - '0'] ?? string.Empty;
			return name.Substring(0, Math.Min(name.Length, (m.Groups[2].Value == "A") ? 10 : m.Groups[2].Value[0] - '0'));
		});
	}

	/// <summary>
	/// A description line as plain text for drawString_sub: names put in (get_pname_chg) and the
	/// message codes taken out (del_com_str).
	/// </summary>
	string get_quest_setumei_chg(GameLib app, string text)
	{
		StringBuilder plain = new StringBuilder();
		del_com_str(app, plain, new StringBuilder(), new StringBuilder(get_pname_chg(app, text)));
		return plain.ToString();
	}

	/// <summary>
	/// Draws kind dashes where draw_kazu_str_sub would put that many digits ("--" for an unknown
	/// play time, a row of dashes for no price).
	/// </summary>
	void minus_draw_str(GameLib app, int x, int y, int kind, int col, int align, int digit_w)
	{
		draw_kazu_chars(app, new string('-', kind), x, y, align, digit_w);
	}

	/// <summary>
	/// From the coded string b: a gets the string to interpret (_code_drawString), plain the text
	/// it shows, for measuring. As _code_drawString reads them, a '%' command is its letter and
	/// then a parenthesised argument list or one character (none for v and @, two for ~), and a
	/// backslash takes the next
	/// character literally ("\n" is a line break and is dropped).
	/// </summary>
	void del_com_str(GameLib app, StringBuilder plain, StringBuilder a, StringBuilder b)
	{
		string src = b.ToString();
		a.Append(src);
		for (int i = 0; i < src.Length; i++)
		{
			if (src[i] == '%' && i + 2 < src.Length && src[i + 2] == '(')
			{
				i = (src.IndexOf(')', i) < 0) ? src.Length : src.IndexOf(')', i);
			}
			else if (src[i] == '%' && i + 1 < src.Length)
			{
				i += (src[i + 1] == 'v' || src[i + 1] == '@') ? 1 : (src[i + 1] == '~') ? 3 : 2;
			}
			else if (src[i] == '\\' && i + 1 < src.Length)
			{
				if (src[++i] != 'n')
				{
					plain.Append(src[i]);
				}
			}
			else
			{
				plain.Append(src[i]);
			}
		}
	}

	/// <summary>
	/// Number with its caption centred on x: caption before the number ("HP 120", "Lv 5"), or after
	/// it with mode 1 (the combo count).
	/// </summary>
	void draw_kazu_msg_str_center(GameLib app, long num, int digits, int x, int y, int col, int align, int font, string caption, int mode = 0)
	{
		string n = num.ToString().PadLeft(digits, '0');
		drawString_sub(app, (mode == 1) ? n + caption : caption + n, x, y, align | 1);
	}

	/// <summary>
	/// Weapon code's name as wep_name_draw shows it: with a level (param above 0) in the no5151
	/// form followed by the level in large digits. Except in mode 1 (a message's %w word, which
	/// the message colours itself with item_col_idx) it starts with the %C code of its slot colour
	/// col_idx_tbl[slots], for _code_drawString.
	/// </summary>
	string get_wep_name_code(GameLib app, int code, int param, int slots, int mode)
	{
		string name = (param <= 0) ? item_nam_tbl[code] : string.Format(GTEXT.TEXT.no5151, item_nam_tbl[code]) + get_str_large_num(app, param, 1);
		return (mode == 1) ? name : "%C" + col_idx_tbl[slots] + name;
	}

	//==================================================================
	// Sound and vibration
	//==================================================================

	/// <summary>
	/// Vibrates on the next frames frames (vib_ctrl consumes vib_cnt); 99 stops it.
	/// </summary>
	void vib_time_set(GameLib app, int frames)
	{
		app.vib_cnt = (frames == 99) ? 0 : frames;
	}

	/// <summary>
	/// Plays the map's BGM again: bk_bgm2, the BGM that was on when the battle started (no table
	/// of a BGM per map is in the sources).
	/// </summary>
	void map_bgm_req_set(GameLib app)
	{
		bgm_req(app, app.bk_bgm2);
	}

	/// <summary>
	/// Script/move sound command: sound val on channel ch, where channel CH_BGM (kind 0) is the BGM.
	/// </summary>
	void scr_snd_req(GameLib app, int ch, int val)
	{
		if (ch == Velroren.AudioTable.CH_BGM)
		{
			bgm_req(app, val);
		}
		else
		{
			snd_req_sub(app, val, ch);
		}
	}

	/// <summary>
	/// True when this frame put out new message characters (scr_msg_put_cnt moved past put_cnt) and
	/// the message has not turned the typing sound off (isDisableMessageSound).
	/// </summary>
	bool isPlayMessageSound(int put_cnt)
	{
		return !isDisableMessageSound && gameLibWork.scr_msg_put_cnt > put_cnt;
	}

	/// <summary>
	/// Turns the typing sound off when the message code at scr_msg_idx is the silent one: 'M'
	/// followed by 'L', the test the &amp;M code makes while the message is read.
	/// </summary>
	void checkDisableMessageSound()
	{
		GameLib app = gameLibWork;
		int i = app.scr_msg_idx;
		if (i >= 0 && i + 1 < app.scr_data.Length && (app.scr_data[i] & 0xff) == 'M' && (app.scr_data[i + 1] & 0xff) == 'L')
		{
			isDisableMessageSound = true;
		}
	}

	/// <summary>
	/// Starts the sound effects requested so far this frame (snd_req_sub queues them in the sound
	/// driver) while the battle runs.
	/// </summary>
	void snd_req_chk(GameLib app)
	{
		Velroren.SndDrv.snd_drv_ctrl();
	}
}
