public partial class gameSystem {
/// <summary>
/// Draws one window as sprite patterns through draw_ptn_sub2 and draw_ptn_clip, with the bits of
/// mode choosing the style. The tint rgb_alpha is settled first. Then, unless bit 0x400000 is set,
/// a background fill and a border are drawn. Last comes an optional highlight outline. The fill
/// chain and the border chain are separate if/else ladders, each stopping at its first matching
/// bit, so one mode value can pick a fill and a border of different styles. The loop counters i and
/// j are used only by the two tiled fills.
/// </summary>
private void window_draw(GameLib app, int x, int y, int wh, int ht, int mode, int col_num, int rgb_alpha, int alpha = 100) {
	int i;
	int j;
	int i_width;
	int i_height;

	// Bit 0x1000000 takes priority over 0x200000 when both are set. Halving by 0x4000000 then
	// applies to whichever value is left, including the caller's own rgb_alpha when neither
	// override bit is set.
	if ((mode & 0x1000000) != 0)		rgb_alpha = (icade_col_par_get());
	else if ((mode & 0x200000) != 0)	rgb_alpha = (KEY_DIR_ANA_ALL);
	if ((mode & 0x4000000) != 0)		rgb_alpha /= 2;

	// With bit 0x400000 set, both fill and border are skipped and only the highlight step at the
	// end can draw. That step treats 0x400000 as a highlight bit.
	if ((mode & 0x400000) == 0) {
		// col_num only matters here: the value 11 suppresses the fill while still allowing the
		// border below.
		if (col_num != 11) {
			// Throughout this block 0x400000 is known to be clear, so each later test of (mode &
			// 0x500000) here really checks bit 0x100000.
			if ((mode & 1) != 0) {
		 		// Converts a pixel length into a percentage scale for draw_ptn_sub2 in two steps.
		 		// First multiply by 65535 and divide by the tile length 10. Then multiply by 100,
		 		// add 58982 and divide by 65535. For example, with wh 960: 960*65535/10 = 6291360,
		 		// and (629136000+58982)/65535 = 9600, so the pattern is stretched to 9600 percent.
		 		i_width = wh * 65535 / 10;
		 		// Height drops 8 and y moves down 4, which keeps the fill between the mode-1
		 		// border strips drawn at y and y+ht-4 below. With ht 150,
		 		// (142*65535/10*100+58982)/65535 gives 1420.
		 		i_height = (ht - 8) * 65535 / 10;
		 		// This is int arithmetic, so with a divisor of 10 any wh above about 3276 makes
		 		// i_width*100 exceed the int range.
		 		i_width = (i_width * 100 + 58982) / 65535;
		 		i_height = (i_height * 100 + 58982) / 65535;
				draw_ptn_sub2(app, 161, x, (y + 4) , i_width, i_height, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			} else if ((mode & (KEY_DIR_SC_UP)) != 0) {
		 		// The two axes use different divisors (130 and KEY_DIR_28), so the same pattern
		 		// 157 is stretched by a different base tile size horizontally and vertically.
		 		i_width = (wh - (KEY_DIR_26)) * 65535 / 130;
		 		i_height = (ht - (KEY_DIR_SC_UP)) * 65535 / (KEY_DIR_28);
		 		i_width = (i_width * 100 + 58982) / 65535;
		 		i_height = (i_height * 100 + 58982) / 65535;
				draw_ptn_sub2(app, 157, (x + (KEY_DIR_6)) , y + 6 , i_width, i_height, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			} else if ((mode & (KEY_DIR_2)) != 0) {
				 // Counts 88-pixel tiles, rounded up. With an inner width of 200, (200+87)/88
				 // gives 3 tiles; the third is partly outside the area.
				 i_width = ((wh - (KEY_DIR_26)) + 87) / 88;
		 		 i_height = ((ht - (KEY_DIR_SC_UP)) + 87) / 88;
				for (j = 0; j < i_width; j++) {
					for(i = 0; i < i_height; i++) {
						// The clip rectangle passed at the end is the inner fill area. It trims
						// the overhang of the last tile in each row and column so that tiles never
						// spill onto the border.
						draw_ptn_clip(app, 158, x + (KEY_DIR_6) + (j*88), y + 6 + (i*88), 100, 100, 0, alpha, rgb_alpha, x + (KEY_DIR_6), y + 6, wh - (KEY_DIR_26), ht - (KEY_DIR_SC_UP));
					}
				}
			} else if ((mode & (KEY_DIR_18)) != 0) {
				 // Same tiling as the 88-pixel case, but with tiles KEY_DIR_6 pixels wide. The
				 // area starts 5 pixels down and is 10 pixels shorter, and the clip rectangle
				 // matches it.
				 i_width = ((wh - (KEY_DIR_26)) + (KEY_DIR_5)) / KEY_DIR_6;
		 		 i_height = ((ht - 10) + (KEY_DIR_5)) / KEY_DIR_6;
				for (j = 0; j < i_width; j++) {
					for(i = 0; i < i_height; i++) {
						draw_ptn_clip(app, 283, x + (KEY_DIR_6) + (j*KEY_DIR_6), (y + 5 + (i*KEY_DIR_6)), 100, 100, 0, alpha, rgb_alpha, x + (KEY_DIR_6), y + 5, wh - (KEY_DIR_26), ht - 10);
					}
				}
			} else if ((mode & (USER_KEY_BUTTON_MAX)) != 0) {
				// This test recurs throughout the method. The window counts as highlighted when
				// bit 0x100000 or 0x400000 is set. If 0x800000 is also set, the highlight blinks:
				// it is shown only while (sysTim/2) is even. So for sysTim values 0 and 1 it is
				// shown, for 2 and 3 it is hidden, for 4 and 5 it is shown again, and so on.
				if(((mode & 0x500000) != 0) && ((mode & 0x800000) == 0 || ((app.sysTim / 2) & 1) == 0)) {
					draw_ptn_sub2(app, 366, x, y, 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
				} else {
					draw_ptn_sub2(app, 364, x, y, 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
				}
			} else if ((mode & (128)) != 0) {
				if(((mode & 0x500000) != 0) && ((mode & 0x800000) == 0 || ((app.sysTim / 2) & 1) == 0)) {
					draw_ptn_sub2(app, 367, x, y, 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
				} else {
					draw_ptn_sub2(app, 365, x, y, 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
				}
			} else if ((mode & (SYS_KEY_BUTTON_ON)) != 0) {
		 		// Both dimensions are reduced by KEY_DIR_6, while the pattern is placed at an
		 		// offset of 10 in both x and y.
		 		i_width = (wh - (KEY_DIR_6)) * 65535 / 10;
		 		i_height = (ht - (KEY_DIR_6)) * 65535 / 10;
		 		i_width = (i_width * 100 + 58982) / 65535;
		 		i_height = (i_height * 100 + 58982) / 65535;
				draw_ptn_sub2(app, 93, x+10, y+10, i_width, i_height, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			} else if ((mode & (2048)) != 0) {
		 		i_width = (wh - (KEY_DIR_26)) * 65535 / (KEY_DIR_6);
		 		i_height = (ht - (KEY_DIR_26)) * 65535 / (KEY_DIR_6);
		 		i_width = (i_width * 100 + 58982) / 65535;
		 		i_height = (i_height * 100 + 58982) / 65535;
				draw_ptn_sub2(app, 282, (x + (KEY_DIR_6)) , (y + (KEY_DIR_6)) , i_width, i_height, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			} else if ((mode & (SYS_KEY_BUTTON_OFF)) != 0) {
		 		// Only the width is scaled here. Height stays at 100 percent, so this style is a
		 		// single stretched strip of fixed height.
		 		i_width = (wh - (KEY_DIR_26)) * 65535 / (KEY_DIR_6);
		 		i_width = (i_width * 100 + 58982) / 65535;
				// Bit 0x2000000 wins over the highlight test, so a window with that bit shows
				// pattern 381 even when it is highlighted.
				if((mode & 0x2000000)!=0) {
					draw_ptn_sub2(app, 381, (x + (KEY_DIR_6)), y, i_width, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
				} else if(((mode & 0x500000) != 0) && ((mode & 0x800000) == 0 || ((app.sysTim / 2) & 1) == 0)) {
					draw_ptn_sub2(app, 224, (x + (KEY_DIR_6)), y, i_width, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
				} else {
					draw_ptn_sub2(app, 221, (x + (KEY_DIR_6)), y, i_width, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
				}
			} else if ((mode & (SYS_KEY_BUTTON_MOVE_END)) != 0) {
				draw_ptn_sub2(app, 155, x, y, 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			} else if((mode & (4096)) != 0) { // 予定工数
		 		i_width = (wh - (KEY_DIR_SC_UP)) * 65535 / (KEY_DIR_6);
		 		i_height = (ht - (KEY_DIR_SC_UP)) * 65535 / (KEY_DIR_6);
		 		i_width = (i_width * 100 + 58982) / 65535;
		 		i_height = (i_height * 100 + 58982) / 65535;
				draw_ptn_sub2(app, 145, (x + 6) , y + 6 , i_width, (i_height) , 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
			} else if((mode & 0x18000) != 0) { // 時間削減・工数削除
				// Overwriting wh changes it for the rest of the call, including the border branch
				// for 0x18000 further down. That only happens when col_num is not 11 and no
				// earlier fill bit matched; otherwise the border uses the caller's wh.
				wh = 160;
		 		// With wh fixed at 160, the strip scale no longer depends on the caller's width.
		 		i_width = (wh - (KEY_DIR_6)) * 65535 / (KEY_DIR_6);
		 		i_width = (i_width * 100 + 58982) / 65535;
				// Bit 0x10000 selects the left-anchored placement at x+KEY_DIR_SC_UP+KEY_DIR_6.
				// Otherwise only 0x8000 is set and the strip starts at x+USER_KEY_BUTTON_MAX.
				if((mode & 0x10000) != 0) {
					if(((mode & 0x500000) != 0) && ((mode & 0x800000) == 0 || ((app.sysTim / 2) & 1) == 0)) {
						draw_ptn_sub2(app, 224, x + (KEY_DIR_SC_UP) + (KEY_DIR_6), y + (KEY_DIR_SC_DN), i_width, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
					} else {
						draw_ptn_sub2(app, 221, x + (KEY_DIR_SC_UP) + (KEY_DIR_6), y + (KEY_DIR_SC_DN), i_width, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
					}
				} else {
					if(((mode & 0x500000) != 0) && ((mode & 0x800000) == 0 || ((app.sysTim / 2) & 1) == 0)) {
						draw_ptn_sub2(app, 224, x + (USER_KEY_BUTTON_MAX), y + (KEY_DIR_SC_DN), i_width, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
					} else {
						draw_ptn_sub2(app, 221, x + (USER_KEY_BUTTON_MAX), y + (KEY_DIR_SC_DN), i_width, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
					}
				}
			} else if((mode & 0x20000) != 0) { // 作業名称
		 		// The width is reduced by a fixed 80 and the strip is placed KEY_DIR_26 from x,
		 		// leaving room for the end caps drawn in the border branch for 0x20000.
		 		i_width = (wh - (80)) * 65535 / (KEY_DIR_6);
		 		i_width = (i_width * 100 + 58982) / 65535;
				draw_ptn_sub2(app, 313, (x + (KEY_DIR_26)), (y + (0)), i_width, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
			} else if((mode & 0x40000) != 0) { // 終了ー＞実行 or 作業名称ー＞実行
				// Bit 0x100000 replaces the normal pattern with 359 rather than adding an overlay.
				// The 0x80000 branch below does the same.
				if ((mode & 0x100000) != 0) { // ガイド枠
					draw_ptn_sub2(app, 359, x, y, 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
				} else {
					draw_ptn_sub2(app, KEY_DIR_14, x, y, 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
				}
			} else if((mode & 0x80000) != 0) { // 終了=>設定 or 作業名称=>設定
				if ((mode & 0x100000) != 0) { // ガイド枠
					draw_ptn_sub2(app, 359, x, y, 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
				} else {
					draw_ptn_sub2(app, KEY_DIR_15, x, y, 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
				}
			}
		}

		// The border ladder is independent of the fill ladder and is not affected by col_num. Mode
		// 1 gives plain strips of pattern 160 at the top and bottom, scaled against 100. With wh
		// 960 this is (629136*100+58982)/65535 = 960 percent.
		if ((mode & (1)) != 0) {
			i_width = wh*65535/(100);
			i_width = (i_width*100+58982)/65535;
			draw_ptn_sub2(app, 160, x, y , i_width, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 160, x, y+ht-(4), i_width, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
		} else if((mode & (KEY_DIR_14)) != 0) {
	 		i_width = (wh - (KEY_DIR_26)) * 65535 / (KEY_DIR_6);
	 		i_height = (ht - (KEY_DIR_26)) * 65535 / (KEY_DIR_6);
	 		i_width = (i_width * 100 + 58982) / 65535;
	 		i_height = (i_height * 100 + 58982) / 65535;

			draw_ptn_sub2(app, KEY_DIR_SC_DN, x + (KEY_DIR_6), y , i_width, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, (KEY_DIR_4), x + (KEY_DIR_6), (y + (ht) - (KEY_DIR_6)) , i_width, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, (KEY_DIR_1), x , (y + (KEY_DIR_6)) , 100, i_height, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, (KEY_DIR_2), (x + (wh) - (KEY_DIR_6)) , (y + (KEY_DIR_6)) , 100, i_height, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);

			draw_ptn_sub2(app, KEY_DIR_SC_UP, x , y , 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, (14), x + (wh - (KEY_DIR_6)), y , 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, (KEY_DIR_5), (x + (wh) - (KEY_DIR_6)), (y + (ht) - (KEY_DIR_6)) , 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, (KEY_DIR_3), x , (y + (ht) - (KEY_DIR_6)) , 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
		} else if((mode & (2048)) != 0) {
	 		i_width = (wh - (KEY_DIR_26)) * 65535 / (KEY_DIR_6);
	 		i_height = (ht - (KEY_DIR_26)) * 65535 / (KEY_DIR_6);
	 		i_width = (i_width * 100 + 58982) / 65535;
	 		i_height = (i_height * 100 + 58982) / 65535;

			draw_ptn_sub2(app, (KEY_DIR_7), (x + (KEY_DIR_6)) , y , i_width, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, (KEY_DIR_12), (x + (KEY_DIR_6)) , (y + (ht) - (KEY_DIR_6)) , i_width, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, (KEY_DIR_9), (x), (y + (KEY_DIR_6)) , 100, i_height, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, (KEY_DIR_10), (x + (wh) - (KEY_DIR_6)) , (y + (KEY_DIR_6)) , 100, i_height, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);

			draw_ptn_sub2(app, (KEY_DIR_6), x , y , 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, (KEY_DIR_8), x + (wh - (KEY_DIR_6)), y , 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, (KEY_DIR_13), (x + (wh) - (KEY_DIR_6)), (y + (ht) - (KEY_DIR_6)) , 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, (KEY_DIR_11), x , (y + (ht) - (KEY_DIR_6)) , 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
		} else if((mode & (SYS_KEY_BUTTON_ON)) != 0) {
	 		// This style uses a fixed corner size of 10 for placement but subtracts KEY_DIR_6
	 		// before scaling.
	 		i_width = (wh - (KEY_DIR_6)) * 65535 / (10);					// w : Wの割り元
	 		i_height = (ht - (KEY_DIR_6)) * 65535 / (10);					// h : Hの割り元
	 		i_width = (i_width * 100 + 58982) / 65535;						// w : Wの割り元
	 		i_height = (i_height * 100 + 58982) / 65535;					// h : Hの割り元

			draw_ptn_sub2(app, 200, x + (10) , y , i_width, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 205, x + (10) , y + (ht) - (10), i_width, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 202, x, y + (10) , 100, i_height, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 203, x + (wh) - (10) , y + (10) , 100, i_height, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);

			draw_ptn_sub2(app, 199, x, y , 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 201, x + (wh - (10)), y , 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 206, x + (wh) - (10), y + (ht) - (10), 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 204, x , y + (ht) - (10), 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
		} else if((mode & (KEY_DIR_18)) != 0) {
	 		i_width = (wh - (KEY_DIR_26)) * 65535 / (KEY_DIR_6);
	 		i_height = (ht - (KEY_DIR_26)) * 65535 / (KEY_DIR_6);
	 		i_width = (i_width * 100 + 58982) / 65535;
	 		i_height = (i_height * 100 + 58982) / 65535;

			draw_ptn_sub2(app, 124, x + (KEY_DIR_6) , y , i_width, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 129, x + (KEY_DIR_6) , y + (ht) - (KEY_DIR_6), i_width, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 126, x, y + (KEY_DIR_6) , 100, i_height, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 127, x + (wh) - (KEY_DIR_6) , y + (KEY_DIR_6) , 100, i_height, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);

			draw_ptn_sub2(app, 123, x, y , 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 125, x + (wh - (KEY_DIR_6)), y , 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 130, x + (wh) - (KEY_DIR_6), y + (ht) - (KEY_DIR_6), 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 128, x , y + (ht) - (KEY_DIR_6), 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
		} else if((mode & (SYS_KEY_BUTTON_OFF)) != 0) {
			// This border only draws left and right end caps at x and x+wh-KEY_DIR_6. The middle
			// is the scaled strip from the fill branch for the same bit, and the cap choice
			// follows the same priority: 0x2000000 first, then the highlight.
			if ((mode & 0x2000000)!=0) {
				draw_ptn_sub2(app, 380, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
				draw_ptn_sub2(app, 382, x + (wh - (KEY_DIR_6)), y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
			} else if(((mode & 0x500000) != 0) && ((mode & 0x800000) == 0 || ((app.sysTim / 2) & 1) == 0)) {
				draw_ptn_sub2(app, 223, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
				draw_ptn_sub2(app, 225, x + (wh - (KEY_DIR_6)), y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
			} else {
				draw_ptn_sub2(app, 220, x, y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
				draw_ptn_sub2(app, 222, x + (wh - (KEY_DIR_6)), y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
			}
		} else if((mode & (4096)) != 0) { // 予定工数
	 		// In this style the side edges are scaled against a tile length of 2 instead of
	 		// KEY_DIR_6.
	 		i_width = (wh - (KEY_DIR_26)) * 65535 / (2);
	 		i_height = (ht - (KEY_DIR_26)) * 65535 / (2);
	 		i_width = (i_width * 100 + 58982) / 65535;
	 		i_height = (i_height * 100 + 58982) / 65535;

			draw_ptn_sub2(app, 148, x + (KEY_DIR_6) , y , i_width, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 153, x + (KEY_DIR_6) , y + (ht) - (KEY_DIR_6), i_width, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 150, x, y + (KEY_DIR_6) , 100, (i_height), 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 151, x + (wh) - (KEY_DIR_6) , y + (KEY_DIR_6) , 100, (i_height), 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);


	 		i_width = (wh - (KEY_DIR_26)) * 65535 / (KEY_DIR_6);
	 		i_height = (ht - (KEY_DIR_26)) * 65535 / (KEY_DIR_6);
	 		i_width = (i_width * 100 + 58982) / 65535;
	 		i_height = (i_height * 100 + 58982) / 65535;

			draw_ptn_sub2(app, 147, x, y, 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 149, x + (wh - (KEY_DIR_6)), y, 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 154, x + (wh) - (KEY_DIR_6), y + (ht) - (KEY_DIR_6), 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 152, x, y + (ht) - (KEY_DIR_6), 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
		} else if((mode & (16384)) != 0) { // 納期ダイアログ
	 		i_width = (wh - (KEY_DIR_26)) * 65535 / (10);
	 		i_height = (ht - (KEY_DIR_26)) * 65535 / (10);
	 		i_width = (i_width * 100 + 58982) / 65535;
	 		i_height = (i_height * 100 + 58982) / 65535;

			draw_ptn_sub2(app, 184, x + (KEY_DIR_6) , y , i_width, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 189, x + (KEY_DIR_6) , y + (ht) - (KEY_DIR_6), i_width, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 186, x, y + (KEY_DIR_6) , 100, (i_height), 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 187, x + (wh) - (KEY_DIR_6) , y + (KEY_DIR_6) , 100, (i_height), 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);


			draw_ptn_sub2(app, 183, x, y, 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 185, x + (wh - (KEY_DIR_6)), y, 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 190, x + (wh) - (KEY_DIR_6), y + (ht) - (KEY_DIR_6), 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 188, x, y + (ht) - (KEY_DIR_6), 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
		} else if((mode & 0x18000) != 0) { // 時間削減・工数削除
			// The highlight picks between two pattern pairs. Bit 65536 (0x10000) draws a left cap
			// plus a pattern at x+160. Otherwise it draws a right cap, whose position uses wh
			// (possibly forced to 160 above), plus a pattern at x.
			if(((mode & 0x500000) != 0) && ((mode & 0x800000) == 0 || ((app.sysTim / 2) & 1) == 0)) {
				if ((mode & (65536)) != 0) {
					draw_ptn_sub2(app, 223, x + (KEY_DIR_SC_UP) , y + (KEY_DIR_SC_DN), 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
					draw_ptn_sub2(app, 360, x + 160 , y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
				} else {
					draw_ptn_sub2(app, 225, x + (USER_KEY_BUTTON_MAX) + (wh - (KEY_DIR_6)), y + (KEY_DIR_SC_DN), 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
					draw_ptn_sub2(app, 360, x , y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
				}
			} else {
				if ((mode & (65536)) != 0) {
					draw_ptn_sub2(app, 220, x + (KEY_DIR_SC_UP) , y + (KEY_DIR_SC_DN), 100, 100, 0, alpha, rgb_alpha, 0 , 0, 0, 0, 0, 0);
					draw_ptn_sub2(app, 315, x + 160 , y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
				} else {
					draw_ptn_sub2(app, 222, x + (USER_KEY_BUTTON_MAX) + (wh - (KEY_DIR_6)), y + (KEY_DIR_SC_DN), 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
					draw_ptn_sub2(app, 315, x , y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
				}
			}
		} else if((mode & (0x20000)) != 0) { // 作業名称
			// These are end caps only, at x and x+wh-KEY_DIR_26. The middle comes from the fill
			// branch for 0x20000.
			draw_ptn_sub2(app, 312, x , y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 314, x + (wh - (KEY_DIR_26)), y, 100, 100, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
		}
	}

	// The outline step runs even when 0x400000 skipped the fill and border. It is skipped for any
	// mode containing one of the bits in 0xD82C0, which are 0x80000, 0x40000, 0x10000, 0x8000,
	// 0x200, 0x80 and 0x40. Here 0x400000 counts as a highlight bit, so that bit alone gives an
	// outline-only window that blinks if 0x800000 is also set.
	if((mode & 0xD82C0) == 0) {
		if(((mode & 0x500000) != 0) && ((mode & 0x800000) == 0 || ((app.sysTim / 2) & 1) == 0)) {
			// Moving x and y back by 2 while growing wh and ht by 2 moves the left and top edges
			// out by 2. The right and bottom edges stay where they were, since (x-2)+(wh+2) is
			// still x+wh.
			x -= 2;
			y -= 2;
			wh += 2;
			ht += 2;
	 		i_width = (wh - (KEY_DIR_26)) * 65535 / (8);
	 		i_height = (ht - (KEY_DIR_26)) * 65535 / (10);
	 		i_width = (i_width * 100 + 58982) / 65535;
	 		i_height = (i_height * 100 + 58982) / 65535;

		 	// Every outline piece passes a fixed 100 where the rest of the method passes
		 	// rgb_alpha, so the tint from the start of the method does not reach the outline.
		 	draw_ptn_sub2(app, 227, x + (KEY_DIR_6) , y , i_width, 100, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 232, x + (KEY_DIR_6) , y + (ht) - (KEY_DIR_6), i_width, 100, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 229, x, y + (KEY_DIR_6) , 100, i_height, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 230, x + (wh) - (KEY_DIR_6) , y + (KEY_DIR_6) , 100, i_height, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);

			draw_ptn_sub2(app, 226, x, y , 100, 100, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 228, x + (wh - (KEY_DIR_6)), y , 100, 100, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 233, x + (wh) - (KEY_DIR_6), y + (ht) - (KEY_DIR_6), 100, 100, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 231, x , y + (ht) - (KEY_DIR_6), 100, 100, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
		} else if((mode & 0x18000000) != 0) {
			x -= 2;
			y -= 2;
			wh += 2;
			ht += 2;
	 		i_width = (wh - (KEY_DIR_26)) * 65535 / (8);
	 		i_height = (ht - (KEY_DIR_26)) * 65535 / (10);
	 		i_width = (i_width * 100 + 58982) / 65535;
	 		i_height = (i_height * 100 + 58982) / 65535;

		 	draw_ptn_sub2(app, 392, x + (KEY_DIR_6) , y , i_width, 100, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 397, x + (KEY_DIR_6) , y + (ht) - (KEY_DIR_6), i_width, 100, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 394, x, y + (KEY_DIR_6) , 100, i_height, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 395, x + (wh) - (KEY_DIR_6) , y + (KEY_DIR_6) , 100, i_height, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);

			draw_ptn_sub2(app, 391, x, y , 100, 100, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 393, x + (wh - (KEY_DIR_6)), y , 100, 100, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 398, x + (wh) - (KEY_DIR_6), y + (ht) - (KEY_DIR_6), 100, 100, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
			draw_ptn_sub2(app, 396, x , y + (ht) - (KEY_DIR_6), 100, 100, 0, alpha, (100), 0 , 0, 0, 0, 0, 0);
		}
	}
}
private void name_window_draw(GameLib app, int x, int y) {
	// Draws pattern 309 unscaled at x, y, without going through window_draw.
	draw_ptn(app, 309, x, y);
}
private void msg_window_draw(GameLib app, int x, int y, int mode) {
	// The mode argument is not used. The call always draws a mode-1 window 150 high, as wide as
	// 960 plus screen_ofx on each side, with col_num 0 so the fill is drawn. With screen_ofx 0 the
	// fill scales to 9600 by 1420 percent. No outline is drawn, because neither 0x500000 nor
	// 0x18000000 is in mode 1.
	window_draw(app, x, y, 960+screen_ofx*2, 150, 1, 0, 100, 100);
}
private void sel_window_draw(GameLib app, int x, int y, string[] str_tbl, string[] btn_str_tbl, int sel_max, int sel, int key_start, int key_add, int nigyoume_col = unchecked((int)0xffffff)) {
	// Passes its arguments to sel_window_draw_sub, inserting null after btn_str_tbl and four zeros
	// before nigyoume_col. nigyoume_col defaults to 0xffffff.
	sel_window_draw_sub(app, x, y, str_tbl, btn_str_tbl, null, sel_max, sel, key_start, key_add, 0, 0, 0, 0, nigyoume_col);
}
}
