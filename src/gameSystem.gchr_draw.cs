/*
 * Draws the map characters held in GameLib's parallel gchr_* arrays, advances their animation
 * counters, and keeps and draws the speech bubbles above them. gchr_disp turns world position into
 * screen position and picks a pattern through chr_pat_get. It draws through gchr_draw_chr, and as
 * it goes it also steps per-frame state: turning, head shaking, hopping and the shake offset.
 * gchr_cnt_ctrl advances the animation counter through gchr_ptn_add. fukidasi_ctrl clears or ages
 * bubbles, and fukidasi_draw draws them using check_up_ptn. trans_mode, shared_data.alpha_mode and
 * chr_draw_scale_half_flg are shared draw settings that are set before a draw and reset to 0 after
 * it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class gameSystem{
	
	
	
	//	ユニット兼キャラ扱いの足元リンセツ情報
	
	
	private SHARED_DATA shared_data = new SHARED_DATA();		//	バックアップする必要が無い情報
	
	//	キャラクター別のＰＴＮ情報のテーブル
	private short[][] chr_ptn_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(new short[16], 128));	// the game's rows are not in the sources: every row is pattern 0, which never ends a loop
	// Per character type {image pattern base, talk pattern}; the game's rows are not in the
	// sources: type 0 (the leader), 1 (a person), 2 and 3 (a chest, closed and open), 4 and 5 (a
	// chest of gold, item_tbx_pic_change_tbl) stand here.
	private short[][] chr_ptn_idx_tbl = { new short[] { 0, 0 }, new short[] { 0, 0 }, new short[] { 0, 0 }, new short[] { 0, 0 }, new short[] { 0, 0 }, new short[] { 0, 0 } };
	
	
	//	ふきだし
	// Per speech bubble kind (1 the one over the character next to the leader): its mark's pattern,
	// and a second one it blinks with (-1 none).
	private int[,] hukidasi_ptn_tbl = { { 136, -1 }, { 137, -1 }, { 138, 139 } };
	
	
	//	キャラクター別のジャンプ速度テーブル
	
	
	//--------------------------------------------------------
	//	グローバルキャラクター描画処理
	private void gchr_disp( GameLib app, int num ) {
		int pram;
		int i;
		int j;
		int x, y, ptn, alpha, scale, atr;
		int all_draw_mode = 0;
		// The image number picks the branch: 60 and above, or below KEY_DIR_MAX. A value in
		// neither range draws nothing.
		int gchr_type = app.gchr_image_num[num];
		
		// A character hidden by the KEY_DIR_18 bits, or with image 0, is skipped entirely, so none
		// of the per-frame state below advances for it.
		if( (app.gchr_flg[num] & (KEY_DIR_18)) == 0 && gchr_type != 0 ) {
			
			// A character at exactly (0,0) counts as not placed.
			if( app.gchr_x[num] == 0 && app.gchr_y[num] == 0 ) return;
			// With this bit set, the character is skipped on even sysTim frames, so it blinks.
			if( ( app.gchr_flg[num] & SYS_KEY_BUTTON_ON) != 0 && (app.sysTim & 1) == 0 ) return;
			
			alpha = app.gchr_alpha[num] & 0xff;
			scale = 100;
			
			// World to screen: for example, gchr_x 200 with scr_x 160 and zero offsets gives x 40.
			x = app.gchr_x[num] - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx;
			y = app.gchr_y[num] - app.scr_y + app.map_write_ofy - screen_ofy;
			// gchr_z holds height at 4096 per pixel, so a z of 8192 raises the sprite 2 pixels.
			y -= (int)(app.gchr_z[num]/4096.0f) + app.gchr_ofy[num];
			
			// The temporary vertical offset was already applied above for this frame, and it is
			// cleared on the frame its timer reaches 0.
			if( app.gchr_ofy_tim[num] > 0 ) {
				app.gchr_ofy_tim[num]--;
				if( app.gchr_ofy_tim[num] == 0 ) app.gchr_ofy[num] = (sbyte)0;
			}
			
			x += app.gchr_ofs_x[num];
			y += app.gchr_ofs_y[num];
			
			// The height in whole pixels is passed to gchr_draw_chr as its last argument in the
			// lower branch.
			atr = (int)(app.gchr_z[num] / 4096.0f);
			
			if( app.gchr_add_pru_cnt[num] != 0 ) x += (int)app.gchr_add_pru[num];
			
			// Bit 0x400000 draws the character faint: alpha is 10, rising with layer_zoom[1]. A
			// zoom of 1.2 gives 10 + 40 = 50, the cap is 100, and below 1.05 alpha stays at 10.
			if( (app.gchr_flg[num] & 0x400000) != 0 ) {
				alpha = 10;
				if( layer_zoom[1] >= 1.05f ) {
					alpha += (int)((layer_zoom[1] - 1.0f)*200);
					if( alpha > 100) alpha = 100;
				}
			}
			
			if( gchr_type >= 60 ) {
				ptn = chr_ptn_idx_tbl[gchr_type][1];
				pram = chr_pat_get( app, gchr_type, app.gchr_muki[num], app.gchr_ptn_cnt[num] );
				
				// Types 81 and 82 tile the pattern in 60-pixel steps over the area size. A 120 by
				// 60 area draws at offsets (0,0) and (60,0).
				if( gchr_type >= 81 && gchr_type <= 82 ) {
					for( i = 0; i < app.gchr_atr_size_x[num]; i += 60 ) {
						for( j = 0; j < app.gchr_atr_size_y[num]; j += 60 ) {
							gchr_draw_chr( app, ptn, (int)x+i, (int)y+j, (short)pram, alpha, scale, 0, 0 );
						}
					}
				}
				else {
					app.trans_mode = 0;
					if( app.gchr_ang[num] != 0 ) app.trans_mode = app.gchr_ang[num];
					
					
					// Patterns 274 and 275 only select a scale, 70 or KEY_DIR_26. The pattern
					// actually drawn is the one for frame 0.
					if( pram == 274 || pram == 275 ) {
						scale = 100;
						if( pram == 274 ) scale = 70;
						else if( pram == 275 ) scale = KEY_DIR_26;
						
						pram = chr_pat_get( app, gchr_type, app.gchr_muki[num], 0 );
					}
					// Type 110 facing direction 0 is drawn with trans_mode 4, plus any angle.
					if( gchr_type == 110 && app.gchr_muki[num] == 0 ) {
						app.trans_mode = 4;
						if( app.gchr_ang[num] != 0 ) app.trans_mode = (short)(app.gchr_ang[num] + 4);
					}
					
						if( all_draw_mode == 0 ) {
							gchr_draw_chr( app, ptn, x, y, (short)pram, alpha, scale, 0, 0 );
							chr_draw_scale_half_flg = 0;
						}
					app.trans_mode = 0;
				}
				// Extra additive passes use alpha scaled by gchr_blend_add_num percent. With alpha
				// 100, a value of 30 and a count of 2, there are two passes at 30 each.
				if( app.gchr_blend_add_cnt[num] != 0 ) {
					shared_data.alpha_mode = 1;
					app.trans_mode = 0;
					if( app.gchr_ang[num] != 0 ) app.trans_mode = app.gchr_ang[num];
					
					
					for( i = 0; i < app.gchr_blend_add_cnt[num]; i++ ) {
						gchr_draw_chr( app, ptn, x, y, (short)pram, app.gchr_blend_add_num[num] * alpha / 100, scale, 0, 0 );
					}
					app.trans_mode = 0;
					shared_data.alpha_mode = 0;
				}
			}
			else if( gchr_type < KEY_DIR_MAX) {
				//	画像データ種類参照用
				ptn = chr_ptn_idx_tbl[gchr_type][1];
				
				int muki = app.gchr_muki[num];
				int md_flg = 0;
				
				// A talk direction other than -1 overrides the facing; the turning bits below
				// override both.
				if( app.gchr_talk_flg[num] != (-1) ) muki = app.gchr_talk_flg[num];
				
				// Bit 23 turns the character one step per frame through 0 to 3 and wraps to 0; bit
				// 28 below turns the other way and wraps to 3.
				if( ( app.gchr_flg[num] & 1<<23 ) != 0 ) {
					app.gchr_muki[num]++;
					if( app.gchr_muki[num] > 3 ) app.gchr_muki[num] = 0;
					
					muki = app.gchr_muki[num];
				}
				
				// Head shake: while the count is positive, the frame is forced to
				// gchr_kubifuri_ptn. When the wait runs out, the pattern toggles between 0 and
				// KEY_DIR_16 with a new wait of 10, and once the count is used up the image
				// becomes 1.
				if( app.gchr_kubifuri_cnt[num] > 0 ) {
					app.gchr_ptn_cnt[num] = (sbyte)app.gchr_kubifuri_ptn[num];
					app.gchr_kubifuri_wait[num]--;
					if( app.gchr_kubifuri_wait[num] <= 0 ) {
						app.gchr_kubifuri_cnt[num]--;
						if( app.gchr_kubifuri_cnt[num] <= 0 ) {
							app.gchr_image_num[num] = 1;
						}
						else {
							app.gchr_kubifuri_ptn[num] = app.gchr_kubifuri_ptn[num] != 0 ? (short)0 : (short)KEY_DIR_16;
							app.gchr_kubifuri_wait[num] = 10;
						}
					}
				}
				
				
				if( ( app.gchr_flg[num] & 1<<28 ) != 0 ) {
					app.gchr_muki[num]--;
					if( app.gchr_muki[num] < 0 ) app.gchr_muki[num] = 3;
					
					muki = app.gchr_muki[num];
				}
				
				// Bit 12 toggles the stored shake amount between 0 and 3 each frame and zeroes its
				// count.
				if( ( app.gchr_flg[num] & 1<<12 ) != 0 ) {
					app.gchr_add_pru_cnt[num] = 0;
					if( app.gchr_add_pru[num] == 0 ) app.gchr_add_pru[num] = 3; else app.gchr_add_pru[num] = 0;
				}
				
				
				//	pyon info
				if( ( app.gchr_flg[num] & 1<<31 ) != 0 ) {
					// gchr_old_z packs the speed-table row in the tens and a bounce value in the
					// ones; 23 gives w 2 and s 3.
					int w = app.gchr_old_z[num] / 10;
					int s = app.gchr_old_z[num] % 10;
					
					// Gravity: the velocity drops by the table's step each frame, then moves the
					// height.
					app.gchr_object_z[num] -= pyon_spd_tbl[w][1];
					app.gchr_z[num] += app.gchr_object_z[num];
					
					// On landing the height is clamped to 0. A nonzero s restarts the hop at
					// gchr_make_z; otherwise the hop ends and the values are repacked as 0.
					if( app.gchr_z[num] <= 0 ) {
						app.gchr_z[num] = 0;
						if( s > 0 ) {
							app.gchr_object_z[num] = app.gchr_make_z[num];
						}
						else {
							w = s = 0;
							app.gchr_rot_add_frame_add[num] = 0;
						}
						app.gchr_old_z[num] = w * 10 + s;
					}
				}
				
				pram = chr_pat_get( app, gchr_type, muki, app.gchr_ptn_cnt[num] );
				
				// For the character at plyIdx, a nonzero scr_flg[KEY_DIR_23] (with scr_hensu[460]
				// not positive) draws a vehicle instead of the normal sprite. Value 1 uses pattern
				// set 110, and value 2 uses set 111 plus a shadow at alpha 70.
				if( num == app.plyIdx && app.scr_flg[KEY_DIR_23] != 0 && app.scr_hensu[460] <= 0 ) {
					app.trans_mode = 0;
					if( muki == 0 ) app.trans_mode = 4;
					if( app.scr_flg[KEY_DIR_23] == 1 ) {
						int work2 = 110;
						ptn = 11;
						pram = chr_pat_get( app, work2, muki, app.gchr_ptn_cnt[num] );
						draw_chr( app, ptn, x, y, (short)pram, 0, 0 );
					}
					else if( app.scr_flg[KEY_DIR_23] == 2 ) {
						int work1 = 260;
						int work2;
						i = 9; j = 0;
						// Above a lift of KEY_DIR_22, the shadow switches from pattern 260 to 404
						// and uses different offsets.
						if( app.air_ship_ofy > KEY_DIR_22 ) {
							work1 = 404;
							i = KEY_DIR_3;
							j = 4;
						}
						work2 = 111;
						ptn = 11;
						pram = chr_pat_get( app, work2, muki, app.gchr_ptn_cnt[num] );
						// When airship_top_chk holds, both shadow and body go through
						// top_draw_chr_req instead of the direct draw calls.
						if( airship_top_chk( app, num ) ) {
							top_draw_chr_req( app, KEY_DIR_4, x + i, y + j + KEY_DIR_22, (short)work1, 70, 100, 0, 1 );
							top_draw_chr_req( app, ptn, x, y - app.air_ship_ofy, (short)pram, alpha, 100, 0, chr_draw_scale_half_flg == 0 ? 2 : 0 );
						}
						else {
							draw_ptn_sub2( app, work1, x + i, y + j + KEY_DIR_22, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0 );
							gchr_draw_chr( app, ptn, x, y - app.air_ship_ofy, (short)pram, alpha, scale, 0, 0 );
						}
						chr_draw_scale_half_flg = 0;
					}
					app.trans_mode = 0;
				}
				else {
					
					int image_ptn_cmp = gchr_type;
					
					// Equipment substitution for low types. With item 206, every type but 9
					// becomes 8. With item 205, the type maps to one of three from KEY_DIR_18 by a
					// modulo of 3; for example type 5 with an image_ptn outside the range gives
					// KEY_DIR_18 + 2.
					if( gchr_type <= KEY_DIR_28 ) {
						//	装備チェック
						if( all_chr_soubi_chk( app, 206, 0 ) != 0 ) {
							if( gchr_type != 9 ) gchr_type = 8;
						}
						else if( all_chr_soubi_chk( app, 205, 0 ) != 0 && gchr_type != 9 ){
							if( app.image_ptn[gchr_type] >= KEY_DIR_MAX && app.image_ptn[gchr_type] <= 59 ) gchr_type = KEY_DIR_18 + (app.image_ptn[gchr_type] - KEY_DIR_MAX + 2 ) % 3; else gchr_type = KEY_DIR_18 + gchr_type % 3;
						}
						ptn = chr_ptn_idx_tbl[gchr_type][1];
						pram = chr_pat_get( app, gchr_type, muki, app.gchr_ptn_cnt[num] );
					}
					else if( image_ptn_cmp != gchr_type ) {
						ptn = chr_ptn_idx_tbl[gchr_type][1];
						pram = chr_pat_get( app, gchr_type, muki, app.gchr_ptn_cnt[num] );
					}
					
					
					app.trans_mode = 0;
					if( app.gchr_ang[num] != 0 ) app.trans_mode = app.gchr_ang[num];
					
					// Facing direction 0 is mirrored through trans_mode 4, plus any angle.
					if( muki == 0 && gchr_type >= 1 && gchr_type <= KEY_DIR_ALL ) {
						app.trans_mode = 4;
						if( app.gchr_ang[num] != 0 ) app.trans_mode = (short)(app.gchr_ang[num] + 4);
					}
					
					// A character standing on its target, or with bit 6 or 11 set, uses the
					// pattern set at image_ptn + KEY_DIR_2. While mini_map_wait is nonzero, image
					// 1 is excluded from the standing case.
					if( gchr_type <= KEY_DIR_SC_DN ) {
						if( ( app.gchr_x[num] == app.gchr_object_x[num] && app.gchr_y[num] == app.gchr_object_y[num] && (app.gchr_image_num[num] != 1 || app.mini_map_wait == 0 ) ) || ( app.gchr_flg[num] & ( 1<<6 | 1<<11) ) != 0 ) {
							pram = chr_pat_get_sub( app, app.image_ptn[gchr_type] + KEY_DIR_2, muki, app.gchr_ptn_cnt[num] );
						}
					}
					
					if( gchr_type >= 1 && gchr_type <= KEY_DIR_ALL || ( gchr_type == KEY_DIR_ALL || gchr_type == KEY_DIR_ALL || gchr_type == KEY_DIR_ALL ) ) {
						// md_flg is cleared by bit 30.
						if( gchr_type != KEY_DIR_ALL && ( app.gchr_flg[num] & 1<<30 ) == 0 ) md_flg = 1;
					}
					
					// The half-scale flag is set only for this draw and cleared after the extra
					// passes.
					chr_draw_scale_half_flg = 1;
					gchr_draw_chr( app, ptn, x, y, (short)pram, alpha, scale, md_flg, atr );
					
					
					if( app.gchr_blend_add_cnt[num] != 0 ) {
						shared_data.alpha_mode = 1;
						for( i = 0; i < app.gchr_blend_add_cnt[num]; i++ ) {
							gchr_draw_chr( app, ptn, x, y, (short)pram, app.gchr_blend_add_num[num] * alpha / 100, scale, 0, 0 );
						}
						shared_data.alpha_mode = 0;
					}
					app.trans_mode = 0;
					chr_draw_scale_half_flg = 0;
				}
			}
		}
	}
	
	
	//--------------------------------------------------------
	//	グローバルキャラクター数カウント処理
	private void gchr_cnt_ctrl( GameLib app, int num ) {
		
		// Only characters not hidden by the KEY_DIR_18 bits advance their animation.
		if( (app.gchr_flg[num] & (KEY_DIR_18)) == 0 ) {
			gchr_ptn_add(app, num, 1);
		}
	}
	
	
	//	PTN加算
	private void gchr_ptn_add( GameLib app, int num, int add ) {
		int flg = app.image_ptn[app.gchr_image_num[num]];
		
		
		// Bit 15 of the image's table entry, or the USER_KEY_BUTTON_MAX bits, freeze the
		// animation.
		if( (flg & 1<<15) == 0 && (app.gchr_flg[num] & USER_KEY_BUTTON_MAX) == 0 ) {
			//	特殊１：カウント１個余分カウントする
			if( ( app.gchr_flg[num] & 1<<24 ) != 0 ) add *= 2;
			
			// Bit 24 doubles the step. The counter wraps modulo KEY_DIR_26.
			app.gchr_ptn_cnt[num] = (sbyte)((app.gchr_ptn_cnt[num] + add) % KEY_DIR_26);
			
			
			// Each image row holds four entries per direction, and the column is the count divided
			// by 10. For direction 2 and count 25 the index is 8 + 2 = 10. A -1 entry ends the
			// loop and restarts the count at 0.
			if( chr_ptn_tbl[app.image_ptn[app.gchr_image_num[num]]][app.gchr_muki[num]*4+app.gchr_ptn_cnt[num]/2/5] == -1 ) {
				app.gchr_ptn_cnt[num] = 0;
			}
		}
	}
	
	//--------------------------------------------------------
	//	ふきだし管理
	private void fukidasi_ctrl( GameLib app, int mode ) {
		// Mode -1 clears all 190 slots, a matching mode clears that slot, and mode 100 ages every
		// live bubble whose mode is below 100.
		int i = 0;
		
		while( i < 190 ) {
			if( app.gchr_fuk_mode[i] == (sbyte)mode || mode == -1 ) {
				app.gchr_fuk[i] = -1;
				app.gchr_fuk_move_cnt[i] = 0;
			}
			else if( mode == 100 && app.gchr_fuk[i] != -1 && app.gchr_fuk_mode[i] < 100 ) {
				//	毎フレーム消す場合
				if( (short)(app.gchr_fuk_mode[i] & 0xFF) != 254 && (short)(app.gchr_fuk_mode[i] & 0xFF) != 253 ) {
					// Modes whose low byte is 253 or 254 persist. Other modes count down one per
					// call, and the bubble is removed once the mode goes below 0.
					app.gchr_fuk_mode[i]--;
					if( app.gchr_fuk_mode[i] < 0 ) {
						app.gchr_fuk_mode[i] = -1;
						app.gchr_fuk[i] = -1;
					}
				}
				if( app.gchr_fuk_move_cnt[i] > 0 ) app.gchr_fuk_move_cnt[i]--;
			}
			i++;
		}
	}

	private void fukidasi_draw( GameLib app ) {
		int i, pat, x, y, ch, fuk_ofy;
		int[] pat_ar = { 0, 1, 2, 3 };
		int[][] ofs = {
			new int[2],
			new int[2],
			new int[]{ 0, 4 },
			new int[2],
			new int[2],
		};
		int[] ar = { 3, 4, 3, 2 };
		
		
		// Characters are walked from the last index down to 0.
		for (i = app.eveChrCnt-1; i >= 0; i--) {
			if (gchr_chk_life (app, i) && chk_scr_area(app, i, app.gchr_x[i], app.gchr_y[i], 0) && ( app.gchr_flg[i] & KEY_DIR_18 ) == 0 ) {
				
				if (app.gchr_image_num[i] != 0) {
					ch = check_up_ptn(app, i);
					if(ch != -1) {
						x = app.gchr_x[i] - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx + 3;
						y = app.gchr_y[i] - app.scr_y + app.map_write_ofy - screen_ofy;
						y -= ( int ) ( app.gchr_z[i] / 4096.0f );
						
						
						fuk_ofy = 0;
						// The bubble base 135 is always drawn, but the mark is drawn only while no
						// talk-request animation is running. A row whose second column is not -1
						// alternates its two patterns every 4 frames.
						draw_ptn( app, 135, x, y - 60 - fuk_ofy );		//	ふきだし開始
						if (app.gchr_fuk_move_cnt[i] == 0) {
							pat = hukidasi_ptn_tbl[ch-1,0];
							if (hukidasi_ptn_tbl[ch-1,1] != -1) {
								pat = hukidasi_ptn_tbl[ch-1,app.sysTim/4%2];
							}
							draw_ptn(app, pat, x + 1, y - 60 - fuk_ofy);
						}
					}
				}
				
				//	会話要求時のふきだし
				if( ( app.gchr_flg[i] & 1<<21 ) != 0 && !Scr_lock_chk( app ) && app.scr_msg_wait == 0 ) {
					// Within KEY_ALL_WORK_IDX of the plyIdx character, the opening count starts at
					// KEY_DIR_SC_UP and falls once per frame. Reaching 0 sets it to -1 to mark the
					// opening as done, and moving away resets it to 0 so the opening replays.
					if( get_distance( app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_x[i], app.gchr_y[i] ) < KEY_ALL_WORK_IDX ) {
						if( app.gchr_fuk_move_cnt[i] == 0 ) {
							app.gchr_fuk_move_cnt[i] = KEY_DIR_SC_UP;
						}
						else if( app.gchr_fuk_move_cnt[i] > 0 ) {
							app.gchr_fuk_move_cnt[i]--;
							if( app.gchr_fuk_move_cnt[i] == 0 ) app.gchr_fuk_move_cnt[i] = (sbyte)(-1);
						}
						
						x = app.gchr_x[i] - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx;
						y = app.gchr_y[i] - app.scr_y + app.map_write_ofy - screen_ofy;
						y -= ( int ) ( app.gchr_z[i] / 4096.0f );
						
						
						if( app.gchr_fuk_move_cnt[i] > 0 ) {
							// The opening frame is 3 minus count/4 modulo 4. A count of 9 gives 3
							// - 2 = 1, drawn as pattern 132; only ofs row 2 shifts it up 4 pixels.
							pat = pat_ar[3 - app.gchr_fuk_move_cnt[i]/4 % 4 ];
							draw_ptn( app, 131 + pat, x - ofs[pat][0], y - 60 - ofs[pat][1] );		//	ふきだし開始
						}
						else {
							// After the opening, the bubble alternates between frames 3 and 4
							// every 4 sysTim frames.
							pat = ar[app.sysTim/4%2];
							draw_ptn( app, 131 + pat, x - ofs[pat][0], y - 60 - ofs[pat][1] );
						}
						
						// The closing piece 137 appears from frame 3 of the opening onward.
						if( pat >= 3 || app.gchr_fuk_move_cnt[i] <= 0 ) {
							draw_ptn( app, 137, x, y - 60 );		//	ふきだし終了
						}
					}
					else {
						app.gchr_fuk_move_cnt[i] = 0;
					}
				}
			}
		}
	}
	
	
	//	ふきだし表示チェック
	private int check_up_ptn( GameLib app, int chr_num ) {
		// Precedence runs lowest first: the event's script variable at 272 + gchr_eve - 1, where 0
		// means none, then a direct gchr_fuk value, then kind 1 for the character at
		// gchr_rinsetu_idx.
		int ch = -1;
		
		if( chr_num >= 0 ) {
			if( app.gchr_eve[chr_num] != 0 ) {
				ch = app.scr_hensu[272 + app.gchr_eve[chr_num] - 1];
				if( ch == 0 ) ch = -1;
			}
//	ダイレクトふきだし処理
			if( app.gchr_fuk[chr_num] != -1 ) {
				ch = app.gchr_fuk[chr_num];
			}
			if( gchr_rinsetu_idx == chr_num ) ch = 1;
		}
		return ch;
	}
}
