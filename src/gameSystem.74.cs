using System;
using System.Text;
using UnityEngine;

// Missing methods of gameSystem: 2D drawing, colours and fonts; text and number formatting; sound
// and vibration. The joins forward to the existing method that does the same job; every other
// body is a placeholder that a later issue fills.
public partial class gameSystem
{
	//==================================================================
	// 2D drawing, colours and fonts
	//==================================================================

	/// <summary>
	/// Sets the current 2D draw colour from 0xRRGGBB. Same job as setColor(int).
	/// </summary>
	void __setColor(GameLib app, int rgb)
	{
		setColor(rgb);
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
	/// Draws a string at (x,y). Bit 1 of align centres it on x (drawStringCenter); otherwise it is
	/// drawn from x (drawString). The other bits seen (4 with setHutiColor, 8 with setShadowColor)
	/// ask for an outline or a shadow, which these draw calls do not produce.
	/// </summary>
	void drawString_sub(GameLib app, string str, int x, int y, int align = 0)
	{
		if ((align & 1) != 0)
		{
			drawStringCenter(str, x, y);
		}
		else
		{
			drawString(str, x, y, 0, 0);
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

	void setShadowColor(GameLib app, int rgb)
	{
		throw new System.NotImplementedException();
	}

	void drawString_sub_key(GameLib app, string str, int x, int y, int align, int key_tag)
	{
		throw new System.NotImplementedException();
	}

	void setHutiColor(GameLib app, int rgb)
	{
		throw new System.NotImplementedException();
	}

	void draw_2d_req(GameLib app, int efe_no, int x, int y, int wait, int grp)
	{
		throw new System.NotImplementedException();
	}

	void draw_2d_req_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void reqImgCtrl(string code, Pos2Int pos, Pos2Int sca, int alpha, int rgb, float time, string ease)
	{
		throw new System.NotImplementedException();
	}

	int chr_pat_get(GameLib app, int chr_type, int muki, int frame)
	{
		throw new System.NotImplementedException();
	}

	void gchr_draw_chr(GameLib app, int img, int x, int y, int ptn, int alpha, int scale, int md_flg, int atr)
	{
		throw new System.NotImplementedException();
	}

	int getItemIconSize()
	{
		throw new System.NotImplementedException();
	}

	void code_string_draw(GameLib app, string text, int x, int y, int color, int center, int font_type)
	{
		throw new System.NotImplementedException();
	}

	void draw_ptn_key(GameLib app, string label, int x, int y, int ptn, int key, int sel, int disabled)
	{
		throw new System.NotImplementedException();
	}

	void image_size_set(int no)
	{
		throw new System.NotImplementedException();
	}

	void draw_2d_req_draw_sub(GameLib app, int mode, int grp = 0)
	{
		throw new System.NotImplementedException();
	}

	void draw_ptn_key_haba(GameLib app, string label, int x, int y, int w, int ptn, int key, int idx, int sel, int mode = 0)
	{
		throw new System.NotImplementedException();
	}

	void draw_ptn_key_sub(GameLib app, string label, int x, int y, int w, int ptn, int key, int idx, int sel, int ofx, int ofy, int sx, int sy, int mode)
	{
		throw new System.NotImplementedException();
	}

	void drawString_sub_font(GameLib app, string str, int x, int y, int align, int font)
	{
		throw new System.NotImplementedException();
	}

	void drawLayoutItem(GameLib app, LayoutItem[] items, bool enable, int x, int y, int alpha, int bright, int key, int col_type, bool press_pos, bool center)
	{
		throw new System.NotImplementedException();
	}

	ImgCtrl getClassImgCtrl(string code)
	{
		throw new System.NotImplementedException();
	}

	void image_set_png(GameLib app, int file_no, int slot)
	{
		throw new System.NotImplementedException();
	}

	void offImgCtrl(string code)
	{
		throw new System.NotImplementedException();
	}

	void draw_kazu_img_sub(GameLib app, int num, int digits, int x, int y, int ptn, int w, int space, int align, int scale, int alpha, int rgb)
	{
		throw new System.NotImplementedException();
	}

	void draw_ptn_key2(GameLib app, string label, int x, int y, int ptn, int key, int sel, int grey)
	{
		throw new System.NotImplementedException();
	}

	void select_btn_draw(GameLib app, int type, int x, int y, int alpha)
	{
		throw new System.NotImplementedException();
	}

	void top_draw_chr_req(GameLib app, int img, int x, int y, int ptn, int alpha, int scale, int md_flg, int mode)
	{
		throw new System.NotImplementedException();
	}

	void vol_gage_draw(GameLib app, int value, int max, int x, int y, int w)
	{
		throw new System.NotImplementedException();
	}

	void appCanvas(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int chr_pat_get_sub(GameLib app, int base_ptn, int muki, int frame)
	{
		throw new System.NotImplementedException();
	}

	int cock_wrt(GameLib app, int flags)
	{
		throw new System.NotImplementedException();
	}

	void draw_gage(GameLib app, int len)
	{
		throw new System.NotImplementedException();
	}

	void execImgCtrl()
	{
		throw new System.NotImplementedException();
	}

	void stat_gauge_draw_sub(GameLib app, int value, int max, int x, int y, int mode, int back_col, int bar_col)
	{
		throw new System.NotImplementedException();
	}

	void top_draw_chr_disp(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void top_draw_chr_init(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void top_msg_draw(GameLib app)
	{
		throw new System.NotImplementedException();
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

	int str_num_get(GameLib app, string text, int idx, string delims, int mode = 0)
	{
		throw new System.NotImplementedException();
	}

	void draw_kazu_str_sub(GameLib app, long num, int digits, int x, int y, int col, int align, int digit_w, int mode = 0)
	{
		throw new System.NotImplementedException();
	}

	string get_pname_chg(GameLib app, string text)
	{
		throw new System.NotImplementedException();
	}

	string get_quest_setumei_chg(GameLib app, string text)
	{
		throw new System.NotImplementedException();
	}

	void minus_draw_str(GameLib app, int x, int y, int kind, int col, int align, int digit_w)
	{
		throw new System.NotImplementedException();
	}

	void del_com_str(GameLib app, StringBuilder plain, StringBuilder a, StringBuilder b)
	{
		throw new System.NotImplementedException();
	}

	void draw_kazu_msg_str_center(GameLib app, long num, int digits, int x, int y, int col, int align, int font, string caption, int mode = 0)
	{
		throw new System.NotImplementedException();
	}

	string get_wep_name_code(GameLib app, int code, int param, int slots, int mode)
	{
		throw new System.NotImplementedException();
	}

	//==================================================================
	// Sound and vibration
	//==================================================================

	void vib_time_set(GameLib app, int frames)
	{
		throw new System.NotImplementedException();
	}

	void map_bgm_req_set(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void scr_snd_req(GameLib app, int snd, int val)
	{
		throw new System.NotImplementedException();
	}

	bool isPlayMessageSound(int put_cnt)
	{
		throw new System.NotImplementedException();
	}

	void checkDisableMessageSound()
	{
		throw new System.NotImplementedException();
	}

	void snd_req_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}
}
