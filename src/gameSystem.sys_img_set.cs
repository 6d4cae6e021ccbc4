/*
 * Loads sprite sheets and their pattern tables into the app according to bit flags, tests whether
 * a rectangle lies near any scroll area, dispatches stat bonuses and packs scaled colours.
 * char_font_set handles each flag bit in a fixed order, and several bits re-run the same sheet
 * loads followed by app_image_load and map_chr_img_set. chk_scr_area reads the v2 scroll
 * rectangles and zoom state without changing them.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
	// The system sheet's patterns 0-495 {x, y, w, h, centre x, centre y}: the art is not in the
	// sources, so each is a 32x32 cell of a grid 32 cells wide, centred.
	private short[] nsys00_ptn = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 496 * 6), j => (short)(new int[] { j / 6 % 32 * 32, j / 6 / 32 * 32, 32, 32, 16, 16 }[j % 6])));
	/// <summary>
	/// Pattern table for sheet 45, whose patterns start at index 496.
	/// </summary>
	private short[] sys02_ptn;
	// Pattern 537, the trial's buy icon on the field, as a 64x64 cell of the blank sheet.
	private short[] sys06_ptn = { 0, 0, 64, 64, 32, 32 };
	/// <summary>
	/// Tables for sheet 49: kumo00_ptn and kumo01_ptn load from pattern 567, kumo02_ptn from 570.
	/// </summary>
	private short[] kumo00_ptn;
	private short[] kumo01_ptn;
	private short[] kumo02_ptn;
	/// <summary>
	/// Returns true when the box at x,y, sized by entry num, overlaps any v2 scroll rectangle from
	/// 0 through scr_hensu[451] inclusive, or the main scroll rectangle when scr_flg[13] is set,
	/// with a margin of ofs+60 on every side.
	/// </summary>
	private bool chk_scr_area(gameSystem.GameLib app, int num, int x, int y, int ofs)
	{
		int num2 = app.gchr_atr_size_x[num];
		int num3 = app.gchr_atr_size_y[num];
		// A zero or negative width gives a 60x60 box, whatever the stored height.
		if (num2 <= 0)
		{
			num2 = (num3 = 60);
		}
		for (int i = 0; i <= app.scr_hensu[451]; i++)
		{
			int num4 = app.v2_scr_x[i];
			int num5 = app.v2_scr_y[i];
			int num6 = app.v2_scr_put_dot_size_x[i];
			int num7 = app.v2_scr_put_dot_size_y[i];
			// While zoomed, each rectangle is widened by half a screen to the left and 380 up,
			// grown by a screen width and 640, then clamped to scr_min/scr_max.
			if (this.layer_zoom[1] != 1f || this.zoom_normal_flg != 0)
			{
				num4 = app.v2_scr_x[i] - this.screen_width / 2;
				num5 = app.v2_scr_y[i] - 380;
				num6 = app.v2_scr_put_dot_size_x[i] + this.screen_width;
				num7 = app.v2_scr_put_dot_size_y[i] + 640;
				if (num4 < app.scr_min_x)
				{
					num4 = app.scr_min_x;
				}
				if (num5 < app.scr_min_y)
				{
					num5 = app.scr_min_y;
				}
				if (num4 + num6 > app.scr_max_x)
				{
					num6 = app.scr_max_x - num4;
				}
				if (num5 + num7 > app.scr_max_y)
				{
					num7 = app.scr_max_y - num5;
				}
			}
			// With x=100, width 60, rectangle x=200 and ofs 0, 160 > 140 passes the horizontal
			// test.
			if (x + num2 > num4 - ofs - 60 && x < num4 + ofs + num6 + 60 && y + num3 > num5 - ofs - 60 && y < num5 + ofs + num7 + 60)
			{
				return true;
			}
		}
		return app.scr_flg[13] != 0 && x + num2 > app.scr_x - ofs - 60 && x < app.scr_x + ofs + app.scr_put_dot_size_x + 60 && y + num3 > app.scr_y - ofs - 60 && y < app.scr_y + ofs + app.scr_put_dot_size_y + 60;
	}
	/// <summary>
	/// up_no 0 to 5 each map to one stat_add_set call; any other value does nothing.
	/// </summary>
	private void bonus_status_up(gameSystem.GameLib app, int up_no, int idx)
	{
		switch (up_no)
		{
		case 0:
			this.stat_add_set(app, idx, 2, 1, 1);
			break;
		case 1:
			this.stat_add_set(app, idx, 3, 1, 1);
			break;
		case 2:
			this.stat_add_set(app, idx, 5, 1, 1);
			break;
		case 3:
			this.stat_add_set(app, idx, 0, 2, 1);
			break;
		case 4:
			this.stat_add_set(app, idx, 4, 1, 1);
			break;
		case 5:
			this.stat_add_set(app, idx, 1, 2, 1);
			break;
		}
	}
	/// <summary>
	/// The flag bits run in the order 1, 256, 128, 16, 2, 32, 64.
	/// </summary>
	private void char_font_set(gameSystem.GameLib app, int flg)
	{
		if ((flg & 1) != 0)
		{
			this.image_ptn_set_name_png(app, "set", 18, this.nsys00_ptn, 0, 7, 120);
		}
		if ((flg & 256) != 0)
		{
			this.image_ptn_set_name_png(app, "set", 45, this.sys02_ptn, 496, 18, 120);
			this.image_ptn_set_name_png(app, "set", 8, null, -1, 12, 120);
			// Set only after sheets 45 and 8 have been loaded.
			app.sys_img_read = true;
			if (this.kakin_taiken_flg)
			{
				this.image_ptn_set_name_png(app, "set", 59, this.sys06_ptn, 537, 22, 120);
			}
			this.image_ptn_set_name_png(app, "set1", 39, null, -1, 25, 120);
		}
		if ((flg & 128) != 0)
		{
			// Rounds up to whole 60-pixel cells: a width of 1280 gives 1339/60 = 22.
			app.map_put_size_x = (short)((this.screen_width + 59) / 60);
			app.map_put_size_y = (short)((this.screen_height + 59) / 60);
			app.map_cel_size = 60;
			app.map_cel_line_x = (short)((this.screen_width + 59) / 60);
			this.mov_yuka_chk_init(app);
			this.app_image_load();
			this.menu_bup_img_set(app);
			this.map_chr_img_set(app, 0);
		}
		if ((flg & 16) != 0)
		{
			this.shared_data.cut_cen_idx = 0;
			// Stays true only for the duration of the load below.
			app.cut_cen_data_flg = true;
			// Mode 2 applies when the slot's value is not -1 and reaches sys_save[43], or when the
			// slot is 4 and 4 reaches it.
			if ((app.scr_hensu[1211 + app.ply_fbx_load_idx] != -1 && app.scr_hensu[1211 + app.ply_fbx_load_idx] >= app.sys_save[43]) || (app.ply_fbx_load_idx == 4 && app.ply_fbx_load_idx >= app.sys_save[43]))
			{
				this.btl_chr_fbx_road_idx(app, app.ply_fbx_load_idx, 2);
			}
			else
			{
				this.btl_chr_fbx_road_idx(app, app.ply_fbx_load_idx, 1);
			}
			app.cut_cen_data_flg = false;
		}
		if ((flg & 2) != 0)
		{
			// Fills image_ptn from index 1 with each row's first entry, leaving index 0 untouched,
			// and then overrides index 1.
			int i = 1;
			int num = this.chr_ptn_idx_tbl.Length;
			while (i < num)
			{
				app.image_ptn[i] = this.chr_ptn_idx_tbl[i][0];
				i++;
			}
			app.image_ptn[1] = 56;
		}
		if ((flg & 32) != 0)
		{
			this.image_ptn_set_name_png(app, "set1", 49, this.kumo01_ptn, 567, 24, 120);
			this.image_ptn_set_name_png(app, "set1", 11, null, -1, 22, 120);
			if (app.map_op_del_flg)
			{
				this.image_ptn_set_name_png(app, "set1", 39, null, -1, 25, 120);
				this.image_ptn_set_name_png(app, "set", 45, this.sys02_ptn, 496, 18, 120);
				this.image_ptn_set_name_png(app, "set", 8, null, -1, 12, 120);
				this.app_image_load();
				this.map_chr_img_set(app, app.scr_hensu[460]);
			}
		}
		if ((flg & 64) != 0)
		{
			if (app.scr_hensu[460] == 0)
			{
				this.image_ptn_set_name_png(app, "set1", 11, null, -1, 22, 120);
			}
			else
			{
				this.image_ptn_set_name_png(app, "set1", 11, null, -1, 20, 120);
			}
			// scr_hensu[460]-1 indexes the table only when it is nonzero, because && stops at the
			// first false test.
			if (app.scr_hensu[460] != 0 && this.top_obj_make_area_tbl[app.scr_hensu[460] - 1][0] == 2)
			{
				this.image_ptn_set_name_png(app, "set1", 49, this.kumo02_ptn, 570, 26, 120);
			}
			else
			{
				this.image_ptn_set_name_png(app, "set1", 49, this.kumo00_ptn, 567, 27, 120);
			}
			if (app.map_op_del_flg)
			{
				this.image_ptn_set_name_png(app, "set1", 39, null, -1, 25, 120);
				this.image_ptn_set_name_png(app, "set", 45, this.sys02_ptn, 496, 18, 120);
				this.image_ptn_set_name_png(app, "set", 8, null, -1, 12, 120);
				this.app_image_load();
				this.map_chr_img_set(app, app.scr_hensu[460]);
			}
		}
	}
	/// <summary>
	/// Scales each channel by rgb_alpha percent with integer division, keeps its low 8 bits and
	/// packs the result as 0xRRGGBB: r=200 at 50 gives 100, but at 150 gives 300 &amp; 255 = 44.
	/// </summary>
	private int color16_change(int r, int g, int b, int rgb_alpha)
	{
		return (r * rgb_alpha / 100 & 255) << 16 | (g * rgb_alpha / 100 & 255) << 8 | (b * rgb_alpha / 100 & 255);
	}
}
