/*
 * Draws the tiled 2D map layers and the mini-map, runs the per-frame drawing for one or two
 * split-screen views, and resets map and character state when a map starts. gctrl_v2_ctrl_draw
 * runs once per view: it copies that view's scroll state in, scrolls, draws ground layers,
 * characters and foreground layers in a fixed order, then copies the state back out. The tile loop
 * in gctrl_map_write turns pixel scroll positions into tile indices and sub-tile offsets, and
 * picks animation frames from sysTim. mini_map_write saves the live scroll fields, redraws a small
 * view around the view character, then restores every saved field. The gctrl_v2_scr_push and
 * gctrl_v2_scr_pop pair keeps the active scroll fields and the per-view arrays in step.
 */
using UnityEngine;

//システム処理系ファンクションを集める
public partial class gameSystem {
	// Fields first used in this file (their declarations were missing).
	int cntPlayMoveStop;
	/// <summary>
	/// Copied into mini_map_posi_w at the start of each view's drawing and set to -1 once that
	/// view's layers have been drawn.
	/// </summary>
	int mini_map_posi;
	int mini_map_posi_w;

	//ゲームシステム内で使用するすべてのデータをまとめた構造体（このデータは保存されません）

	//隠しゆかの上書きパレットを管理するテーブル
	//index:描画パーツ画像,params:上書きパレット
	short[][] kakusi_yuka_tbl = new short[][] {
		//侵入通路
		new short[2]{ 2184, 2185 }
	};
	//アニメーションオフセットテーブル
	//index:{画像,レイヤー}header:フレーム情報,param: {アニメパターンに使用する数値ナンバー,上書きパターン}
	short[][][][] map_ani_ofs_tbl = new short[][][][] {
		//侵入通路
		new short[3][][] {
			new short[][] { new short[] { 1340, 5, 1340, 1341, 1342, 1343, 1341 } },
			new short[][] { new short[] { 1340, 5, 1851, 1852, 1853, 1854, 1852 } },
			new short[][] { new short[] { -1 } }
		}
	};
	//上書きパーツ定義テーブル
	//マス番号、パーティクルアニメパターン番号
	short[][] map_over_ptn_tbl = new short[][] {
		new short[] { -1 }, //なし
		new short[] { 348, 500, 361, 500 }, //始まり神殿
		new short[] { 348, 501, 361, 501 },//氷の神殿
		new short[] { -1 } // map 3: none
	};
	//上書きパターン番号定義
	short[][] map_over_loop_ptn_tbl;
	//ミニマップ用マーカーテーブル
	int[] mark_alpha_tbl = new int[] {
		55,60,65,70,75,80,85,90,95,100
	};

	//ヌルパターンに使用される画像テーブル
	short[] map_null_parts_idx_tbl = new short[] { -1, -1, -1, -1 };
	//カブセのおおもとになるパーツフレーム始まり位置テーブル
	sbyte[] map_kabuse_start_tbl = new sbyte[]{ 0,0,0,0 };

	//２Ｄ表示のローカルマップを描画する
	void gctrl_map_write( GameLib app , int mode , int wx , int wy , int sx , int sy , int sizex , int sizey , int put_mode ) {

		// l and l2 are the pixel offsets inside the first column and row; dk_xofs and dk_yofs are
		// how many pixels of the current tile are drawn.
		int i,j,k,l,l2,l2_bk,dkx,dky,dkszx,dkszy,dkkk,ofs;
		//描画オフセット位置
		int dk_xofs , dk_yofs;
		//Ｙオフセットの初期値
		int dk_yofs2;
		//表示したいマスの位置
		int work_sx1 , work_sy1;
		//スクロール範囲（マス単位）
		int min_x , max_x , min_y , max_y;
		//アニメパターンナンバー
		int ani_pat_num = 9999;
		//loop ctrl
		int lx,ly;
		//上書きパーツ
		int over_ptn;
		// 0xffff read back as a short is -1, so unless an override area matches, cells outside the
		// scroll range draw as the null tile.
		int col_alpha = 0xffff;
		//temp byte
		int sys_3gs_bk;
		int put_bit_type = put_mode;
		int ani_pattern = 0;
		dkszx = sizex;
		dkszy = sizey;
		// A map with no width has no tiles, so nothing is drawn.
		if( app.map_size_x == 0 )return;

		wx-=screen_ofx;
		wy-=screen_ofy;
		// dkx and dky are the exclusive right and bottom pixel edges of the area to fill, 60
		// pixels per tile.
		dkx = wx + 60*sizex;
		dky = wy + 60*sizey;
		dk_xofs = dk_yofs = 60;
		if( sx < 0 ) {
			// A true modulo even for negative positions: sx = -70 gives -sx%60 = 10, then 60-10 =
			// 50, so the first column starts 50 pixels into its tile and only 10 of its pixels
			// show.
			l = 60-(-sx%60);
			l%=60;
		}
		else l=sx%60;

		// When the scroll sits on a tile edge (l == 0), the first column is drawn at its full 60
		// pixels.
		if( l != 0 )dk_xofs = 60-l;

		if( sy < 0 ) {
			l2 = 60-(-sy%60);
			l2%=60;
		}
		else l2=sy%60;

		if( l2 != 0 )dk_yofs = 60-l2;

		dk_yofs2 = dk_yofs;
		// Subtracting 59 turns C# truncation into floor division for negatives: sx = -70 gives
		// -129/60 = -2, which is the tile holding that pixel.
		if( sx < 0 )
			work_sx1 = (sx-59)/60;
		else work_sx1 = sx/60;

		if( sy < 0 )
			work_sy1 = (sy-59)/60;
		else work_sy1 = sy/60;

		l2_bk = l2;
		// The scroll limits are in pixels, so they are divided by 60 to compare with tile indices
		// in the loop.
		min_x = app.scr_min_x/60;
		max_x = app.scr_max_x/60;
		min_y = app.scr_min_y/60;
		max_y = app.scr_max_y/60;
		__setColor( app , 0x0 );
		// The mini-map is drawn scaled down, so its pixel extents shrink by the zoom factor.
		if( put_mode == 999 ) {
			dkx/=app.mini_map_zoom;
			dky/=app.mini_map_zoom;
		}
		// sys_flag_3gs is changed only while the tiles are drawn and is put back at the end of the
		// method.
		sys_3gs_bk = shared_data.sys_flag_3gs;
		if( put_mode == 999 ) {
			if( sys_3gs_bk != 0 ) {
				shared_data.sys_flag_3gs = 1;
			}
			else {
				shared_data.sys_flag_3gs = 0;
			}
		}
		else {
			shared_data.sys_flag_3gs = 0;
			// put_bit_type selects a layer in map_ani_ofs_tbl, which has three entries per map, so
			// mode 3 and higher share entry 2.
			if( put_bit_type >= 2 )put_bit_type = 2;		//0 or 1 or 2
			ani_pattern = gctrl_map_png_idx_get( app );
			//現地点がアニメパターンを持っている場合ごとオフセットを変更する
			if( app.scr_flg[139] == 0 && ani_pattern >= 0 && ani_pattern < map_ani_ofs_tbl.Length && map_ani_ofs_tbl[ani_pattern][put_bit_type][0][0] != -1 ) {
				ani_pat_num = ani_pattern;
			}
		}
		// When zoomed, the drawn area grows by half the tile count on each side. For example,
		// sizex = 21 gives i = 11, so 11 tiles are added left and 11 right.
		if( layer_zoom[1] != 1f || zoom_normal_flg != 0 ) {
			i = (dkszx+1)/2;
			wx-=i*60;
			work_sx1-=i;
			dkx+=i*60;

			i = (dkszy+1)/2;
			wy-=i*60;
			work_sy1-=i;
			dky+=i*60;
		}
		// Only the ground layer looks up the override tile used outside the scroll range. The
		// table row holds pairs of area number and tile value.
		if( put_mode == 0 ) {
			//上書きパーツのチェック
			over_ptn = map_stop_area_chk( app , app.gchr_x[app.plyIdx] , app.gchr_y[app.plyIdx] );
			for( i = 0 ; i < map_over_ptn_tbl[app.scr_hensu[460]].Length ; i += 2 ) {
				if( map_over_ptn_tbl[app.scr_hensu[460]][i] == over_ptn ) {
					col_alpha = map_over_ptn_tbl[app.scr_hensu[460]][i+1];
					//ループパターンの計算
					if( col_alpha >= 500 ) {
						col_alpha -= 500;
						col_alpha = map_over_loop_ptn_tbl[col_alpha][1+(app.sysTim/map_over_loop_ptn_tbl[col_alpha][0])%(map_over_loop_ptn_tbl[col_alpha].Length-1)];
					}
					break;
				}
			}
		}
		// Set for the tile loop only and reset to 0 after it.
		set_tex_pofs(0.5f);
		lx = wx;
		// The outer loop walks columns (lx, work_sx1) and the inner loop walks rows (ly, j). Each
		// column starts again from the saved first-row offsets.
		while( lx < dkx ) {
			j = work_sy1;
			l2 = l2_bk;
			dk_yofs = dk_yofs2;
			ly = wy;
			while( ly < dky ) {
				//スクロール範囲外
				if( j < min_y || j >= max_y || work_sx1 < min_x || work_sx1 >= max_x ) {
					// Overlay layers leave cells outside the scroll range empty, while the ground
					// and mini-map use the override tile.
					if( put_mode == 1 || put_mode == 2 || put_mode == 3 ) {
						dkkk = -1;
					}
					else {
						dkkk = col_alpha;
					}
				}
				else if( put_mode == 1 || put_mode == 2 ) {
					dkkk = app.map_ex_data[work_sx1][j];
					// A -1 cell stays as int -1 so the dkkk != -1 test below skips it. Other
					// values are masked down to their 16-bit tile number.
					if( (short)dkkk != -1 )dkkk &= 0xffff;
				}
				else if( put_mode == 3 ) {
					dkkk = app.map_ex2_data[work_sx1][j] ;
					if( (short)dkkk != -1 )dkkk &= 0xffff;
				}
				else {
					// Masking turns a stored -1 into 0xffff, which the (short) casts below still
					// read as -1.
					dkkk = app.map_data_put[work_sx1][j] & 0xffff;
					//隠し床上書きチェック
					if( app.scr_hensu[1257] > 0 && dkkk == kakusi_yuka_tbl[ani_pattern][0] ) {
						dkkk = kakusi_yuka_tbl[ani_pattern][1];
					}
				}
				//ヌルパターンは各島ごとに指定する
				if( (short)dkkk == -1 && put_mode == 0 ) {
					// Empty ground cells take the null tile set for the current map number.
					dkkk = map_null_parts_idx_tbl[app.null_parts_map_num] & 0xffff;
				}

				if( (short)dkkk == -1 ) {
					if( put_mode == 0 ) drawImageMap( app , -1 , lx , ly , l , l2 , dk_xofs , dk_yofs );
					else if( put_mode == 999 ) drawImageMapSml( app , -1 , lx , ly , l , l2 , dk_xofs , dk_yofs );
				}
				else {
					if( put_mode != 999 && ani_pat_num != 9999 ) {
						//指定位置が見つかった
						for( k = 0 ; k < map_ani_ofs_tbl[ani_pat_num][put_bit_type].Length ; k++ ) {
							// final_idx is the row length minus one. For
							// {1340,5,1340,1341,1342,1343,1341} it is 6, so with speed 5, i =
							// sysTim/5 % 6 counts 0 to 5. i = 0 keeps the tile as it is, and i =
							// 1..5 picks entries 2 to 6.
							int final_idx = map_ani_ofs_tbl[ani_pat_num][put_bit_type][k].Length-2+1;
							int check_value = map_ani_ofs_tbl[ani_pat_num][put_bit_type][k][0];
							int ani_speed = map_ani_ofs_tbl[ani_pat_num][put_bit_type][k][1];
							if( check_value == dkkk ) {
								i = app.sysTim / ani_speed % final_idx;
								if( i != 0 ) {
									dkkk = map_ani_ofs_tbl[ani_pat_num][put_bit_type][k][2+i-1];
									break;
								}
							}
						}
					}

					if( put_mode == 0 )  drawImageMap( app , dkkk , lx , ly , l , l2 , dk_xofs , dk_yofs );
					else if( put_mode == 999 ) drawImageMapSml( app , dkkk , lx , ly , l , l2 , dk_xofs , dk_yofs );
					else {
						// Overlay layers draw only real tiles at non-negative map positions.
						if( work_sx1 >= 0 && j >= 0 && dkkk != -1 ) {
							// Layers 1 and 2 split the same overlay data at a threshold: mode 1
							// draws tiles at or above it, mode 2 draws tiles below it, and mode 3
							// draws every tile.
							if( put_mode == 1 && dkkk >= map_kabuse_start_tbl[app.null_parts_map_num] * KEY_DIR_3 ) {
								drawImageMapUP( app , dkkk , lx , ly , l , l2 , dk_xofs , dk_yofs );
							}
							else if( put_mode == 2 && dkkk < map_kabuse_start_tbl[app.null_parts_map_num] * KEY_DIR_3 ) {
								drawImageMapUP( app , dkkk , lx , ly , l , l2 , dk_xofs , dk_yofs );
							}
							else if( put_mode == 3 ) {
								drawImageMapUP( app , dkkk , lx , ly , l , l2 , dk_xofs , dk_yofs );
							}
						}
					}
				}
				// Only the first row uses a sub-tile start offset; later rows start at the top of
				// their tile.
				l2 = 0;
				if( put_mode == 999 ) {
					// On the mini-map the step is in scaled pixels. A clipped overrun is scaled
					// back to tile pixels: with zoom 2, running 10 screen pixels past dky trims 20
					// from dk_yofs, leaving 40.
					ly += dk_yofs/app.mini_map_zoom;
					dk_yofs = 60;
					if( ly+60/app.mini_map_zoom > dky ) {
						ofs = ly+60/app.mini_map_zoom-dky;
						ofs*=app.mini_map_zoom;
						dk_yofs-=ofs;
					}
				}
				else {
					ly += dk_yofs;
					dk_yofs = 60;
					if( ly+60 > dky ) {
						// Every mode except 99 clips the last row to fit. Mode 99 ends the column
						// instead, so a tile that would overrun is not drawn.
						if( put_mode != 99 ) {
							ofs = ly+60-dky;
							dk_yofs-=ofs;
						} else {
							ly = dky;
						}
					}
				}
				j++;
			}
			// As with rows, only the first column uses the sub-tile offset l.
			l = 0;
			if( put_mode == 999 ) {
				lx += dk_xofs/app.mini_map_zoom;
				dk_xofs = 60;
				if( lx+60/app.mini_map_zoom > dkx ) {
					ofs = lx+60/app.mini_map_zoom-dkx;
					ofs*=app.mini_map_zoom;
					dk_xofs-=ofs;
				}
			}
			else {
				lx += dk_xofs;
				dk_xofs = 60;
				if( lx+60 > dkx ) {
					if( put_mode != 99 ) {
						ofs = lx+60-dkx;
						dk_xofs-=ofs;
					} else {
						lx = dkx;
					}
				}
			}
			work_sx1++;
		}
		set_tex_pofs(0.0f);

		if( put_mode == 0 ) {
			// The ground layer sorts and submits its queued sprite requests right away.
			SprReqSort( 0 , shared_data.spr_req_cnt ); SprReqTrans( 0 , shared_data.spr_req_cnt , 0 );
		}

		// Puts back the flag value saved before the loop.
		shared_data.sys_flag_3gs = sys_3gs_bk;
	}

	/*
		miniマップ描画関数
	*/
	void mini_map_write( GameLib app , int x , int y , int szx , int szy ) {

		int i,j,k,l,m,o,p,q,r;
		int[] zzz0 = new int[2];
		int[] zzz1 = new int[2];
		int i2,j2,k2,l2,m2,n2,o2,p2,q2,r2;

		// The mini-map is skipped while the screen is split.
		if( app.scr_hensu[451] != 0 )return;
		i2 = app.scr_put_size_x;
		j2 = app.scr_put_size_y;
		// Every scroll field changed below is saved here and written back at the end, so the main
		// view is unchanged after the mini-map draws.
		zzz0[0] = app.v2_scr_ofs_x[0];
		zzz1[0] = app.v2_scr_ofs_y[0];
		zzz0[1] = app.v2_scr_ofs_x[1];
		zzz1[1] = app.v2_scr_ofs_y[1];
		k2 = app.next_sroll_init;
		l2 = app.view_x;
		m2 = app.view_y;
		n2 = app.scr_now_x;
		o2 = app.scr_now_y;
		r2 = app.scr_put_dot_size_x;
		p2 = app.scr_put_dot_size_y;
		l = app.scr_max_x;
		q2 = app.scr_max_y;
		k = app.scr_min_x;
		j = app.scr_min_y;
		i = app.add_scr_x;
		m = app.add_scr_y;
		r = app.add_scr_x_work;
		q = app.add_scr_y_work;
		p = app.scr_x;
		o = app.scr_y;
		// Builds a szx by szy tile view centred on the view character, with added scroll reset to
		// zero.
		app.scr_put_size_x = szx;
		app.scr_put_size_y = szy;
		app.scr_put_dot_size_x = szx*60;
		app.scr_put_dot_size_y = szy*60;
		app.add_scr_x = app.add_scr_y = 0;
		app.add_scr_x_work = app.add_scr_y_work = 0;
		app.scr_now_x = app.gchr_x[app.v2_scr_chr] - app.scr_put_dot_size_x/2;
		app.scr_now_y = app.gchr_y[app.v2_scr_chr] - app.scr_put_dot_size_y/2;
		app.scr_x = app.scr_now_x;
		app.scr_y = app.scr_now_y;
		gctrl_scroll_base_pos_get( app , app.gchr_x[app.v2_scr_chr] , app.gchr_y[app.v2_scr_chr]);
		app.next_sroll_init = 1;
		gctrl_scroll_map( app , app.gchr_x[app.v2_scr_chr] , app.gchr_y[app.v2_scr_chr] , 0 , 0 , app.scr_put_size_x*60 , app.scr_put_size_y*60 ,1);
		app.scr_x = app.scr_now_x;
		app.scr_y = app.scr_now_y;
		// Drawing at mode 999 is shifted to the mini-map's screen position only for this call,
		// then the shift is cleared.
		shared_data.sys_2d_ofs_x = x-1;
		shared_data.sys_2d_ofs_y = y-1;
		gctrl_scr_map_write( app , 0 , 0 , 999 );
		shared_data.sys_2d_ofs_x = 0;
		shared_data.sys_2d_ofs_y = 0;
		SprReqSort( 0 , shared_data.spr_req_cnt ); SprReqTrans( 0 , shared_data.spr_req_cnt , 1 );

		{
		int fill_bk,px,py;
		fill_bk = shared_data.fill_tex_no;
		// The character's position inside the small view, scaled by the zoom and offset by
		// KEY_DIR_16.
		px = x+(app.gchr_x[app.v2_scr_chr] - app.scr_x+KEY_DIR_16)/app.mini_map_zoom;
		py = y+(app.gchr_y[app.v2_scr_chr] - app.scr_y+KEY_DIR_16)/app.mini_map_zoom;
		// Bit 2 of sysTim flips every 4 ticks, so the marker blinks between the two colors.
		if( (app.sysTim >> 2 & 1 ) == 1 ) {
			shared_data.fill_tex_no = -1;
			__setColor(app, 0x00ff19e7 );
		}
		else {
			__setColor(app, 0 );
			shared_data.fill_tex_no = -1;
		}
		_fillRect( px-60/app.mini_map_zoom/2 , py-60/app.mini_map_zoom/2 , 60/app.mini_map_zoom , 60/app.mini_map_zoom );
		__setColor(app, 0 );
		shared_data.fill_tex_no = fill_bk;
		// When the current map matches the stored one, a marker is drawn at the stored tile
		// position, but only if that tile overlaps the small view.
		if( app.mapNum == app.scr_hensu[ 3868 ] ) {
			int wx = app.scr_hensu[3869]*60;
			int wy = app.scr_hensu[3870]*60;
			int ax = wx-app.scr_x;
			int ay = wy-app.scr_y;
			if( ax+60/app.mini_map_zoom > 0 && ax < app.scr_put_dot_size_x && ay+60/app.mini_map_zoom > 0 && ay < app.scr_put_dot_size_y ) {
				px = x+ax/app.mini_map_zoom;
				py = y+ay/app.mini_map_zoom;
				mini_map_obj_pos_draw( app , px , py , 60/app.mini_map_zoom );
			}
		}
		}
		app.next_sroll_init = k2;
		app.view_x = l2;
		app.view_y = m2;
		app.scr_now_x = n2;
		app.scr_now_y = o2;
		app.scr_put_dot_size_x = r2;
		app.scr_put_dot_size_y = p2;
		app.scr_max_x = l;
		app.scr_max_y = q2;
		app.scr_min_x = k;
		app.scr_min_y = j;
		app.add_scr_x = i;
		app.add_scr_y = m;
		app.add_scr_x_work = r;
		app.add_scr_y_work = q;
		app.scr_x = p;
		app.scr_y = o;
		app.v2_scr_ofs_x[0] = zzz0[0];
		app.v2_scr_ofs_y[0] = zzz1[0];
		app.v2_scr_ofs_x[1] = zzz0[1];
		app.v2_scr_ofs_y[1] = zzz1[1];
		app.scr_put_size_x = i2;
		app.scr_put_size_y = j2;
	}

	//キャラクターコントロール
	void gctrl_v2_ctrl_draw( GameLib app ) {
		top_draw_chr_init(app);
		int ii;
		// Runs once per view: scr_hensu[451] is 0 for one view and 1 for a split screen. The view
		// characters are in scr_hensu[452] and [453].
		for( ii = 0 ; ii <= app.scr_hensu[451] ; ii++ ) {
			app.v2_scr_idx = ii;
			app.v2_scr_chr = app.scr_hensu[452+ii];
			v2_scr_push( app, ii );
			// Clipping is turned off while zoomed and turned back on after this view is drawn.
			if( layer_zoom[1] != 1f || zoom_normal_flg != 0 ) {
				clip_enable_flg = false;
			}
			//ここからマップ描画
			if( app.scr_hensu[451] == 0 )
				gctrl_scroll_map( app , app.gchr_x[app.v2_scr_chr] , app.gchr_y[app.v2_scr_chr] , 0 , 0 , screen_width , screen_height , 0 );
			else
				gctrl_scroll_map( app , app.gchr_x[app.v2_scr_chr] , app.gchr_y[app.v2_scr_chr] , screen_width/2 , 0 , screen_width/2 , screen_height , 0 );
			// With a split screen, the second view scrolls into the right half of the screen.
			mini_map_posi_w = mini_map_posi;
			// The layer order matters: ground (0), ground 2 (2), a flush, characters, then
			// foreground layers 1 and 3, so characters sit between ground and foreground.
			if( app.scr_flg[59] == 0 ) {
				//マップ地面
				gctrl_scr_map_write( app , app.v2_scr_ofs_x[ii] , app.v2_scr_ofs_y[ii] , 0 );
				char_disp_sub2( app );
				//マップ地面２
				gctrl_scr_map_write( app , app.v2_scr_ofs_x[ii] , app.v2_scr_ofs_y[ii] , 2 );
				//キャラ描画前に描画リクエストを叩く
				SprReqSort( 0 , shared_data.spr_req_cnt ); SprReqTrans( 0 , shared_data.spr_req_cnt , 1 );
				ImageEffect.Draw();
				char_disp( app );
				//マップ前景１
				gctrl_scr_map_write( app , app.v2_scr_ofs_x[ii] , app.v2_scr_ofs_y[ii] , 1 );
				//マップ前景２
				gctrl_scr_map_write( app , app.v2_scr_ofs_x[ii] , app.v2_scr_ofs_y[ii] , 3 );
				char_disp_sub( app );
				if( app.ply_next_pos_disp_x >= 0 && app.ply_next_pos_disp_y >= 0 && app.ply_next_talk_id != 9999 ) {
					int posx = app.ply_next_pos_disp_x-app.scr_x+app.map_write_ofx+app.map_stop_err_ofx-screen_ofx;
					int posy = app.ply_next_pos_disp_y-app.scr_y+app.map_write_ofy-screen_ofy;
					if( app.sys_save[KEY_DIR_16] == 0 ) {
						// The alpha pulses as 100 minus a table value: sysTim = 8 gives index 2,
						// 65, so 35. Over 40 ticks it runs from 45 down to 0.
						draw_ptn_sub2( app , 146 ,posx+3 , posy+10 , 100 , 100 , 0 , 100-mark_alpha_tbl[app.sysTim/4%10]  , 100 , 0 , 0 , 0 ,0,0,0 );
					}
					else {
						draw_ptn_sub2( app , 146 , posx+4 , posy+KEY_DIR_18 , 100 , 100 , 0 , 100-mark_alpha_tbl[app.sysTim/4%10] , 100 , 0 , 0 , 0 ,0,0,0 );
					}
				}
				// The pending requests are submitted with sys_flag_3gs cleared, then the flag is
				// restored for later drawing.
				if( shared_data.sys_flag_3gs != 0 ) {
					int temp = shared_data.sys_flag_3gs;
					shared_data.sys_flag_3gs = 0;
					SprReqSort( 0 , shared_data.spr_req_cnt ); SprReqTrans( 0 , shared_data.spr_req_cnt , 1 );
					shared_data.sys_flag_3gs = temp;
				}
				//　吹き出し
				fukidasi_draw( app );
				//チャートップオブジェクト描画チェック
				map_top_obj_chk(app);
				//２Ｄでは前景に入り込むオブジェクト専用
				map_top_obj_draw( app );
				top_draw_chr_disp(app);
				//描画リクエストを叩く
				SprReqSort( 0 , shared_data.spr_req_cnt ); SprReqTrans( 0 , shared_data.spr_req_cnt , 1 );
				mini_map_posi = -1;
			}
			else {
				// When scr_flg[59] is set, no layers are drawn and only a single black pixel is
				// filled.
				__setColor(app, 0x000000000 );
				_fillRect( 0 , 0 , 1 , 1 );
			}
			if( layer_zoom[1] != 1f || zoom_normal_flg != 0 ) {
				clip_enable_flg = true;
			}
			// Saves this view's scroll state back into its arrays before the next view is set up.
			v2_scr_pop( app,ii  );
		}

		if( app.gamPha != KEY_DIR_27 ) {
			if( (app.mnuFlg == 0 && app.scr_flg[KEY_DIR_MAX] == 0) || app.gamPha != KEY_DIR_SC_DN ) {
				if( app.scr_hensu[462]==0 ) {
					if( !Scr_lock_chk(app) && app.scr_msg_wait == 0 ||
						(app.scr_hensu[254] == KEY_DIR_25 || app.scr_hensu[254] == KEY_DIR_26 || app.scr_hensu[254] == KEY_DIR_12 || app.scr_hensu[254] == KEY_DIR_13 ) ) {
						// In split-screen mode the views are visited from the last down, and only
						// the one showing the player draws the mini-map.
						if( app.scr_hensu[451] > 0 ) {
							for( ii = app.scr_hensu[451] ; ii >= 0 ; ii-- ) {
								app.v2_scr_idx = ii ;
								app.v2_scr_chr = app.scr_hensu[452+ii];
								v2_scr_push( app,ii );
								if( app.v2_scr_chr == app.plyIdx )mini_map_draw( app );
								v2_scr_pop( app,ii );
							}
						}
						else {
							mini_map_draw( app );
						}
					}
				}
			}
		}
		// A 2-pixel white divider is drawn at the left edge of the second view.
		if( app.scr_hensu[451] != 0 ) {
			__setColor(app, 0x00FFFFFF );
			_fillRect( app.v2_scr_ofs_x[1]-1 , app.v2_scr_ofs_y[1] , 2 , app.v2_scr_put_dot_size_y[1] );
		}
		//描画リストに追加されてるものをすべて出力
		req_flush(1);
		//ここで２Ｄ専用カメラシステムを起動して次の処理へ
		g2d_req_init( layer_zoom[cam_layer] ); 

		map_top_obj_draw2( app );
		top_half_draw( app );
	}

	/// <summary>
	/// Loads view idx from the per-view arrays into the active scroll fields used by the scroll and
	/// draw code. gctrl_v2_scr_pop is its reverse.
	/// </summary>
	void gctrl_v2_scr_push( GameLib app , int idx ) {
		app.add_scr_x = app.v2_add_scr_x[idx];
		app.add_scr_y = app.v2_add_scr_y[idx];
		app.scr_x=app.scr_y=-1;
		app.scr_now_x = app.v2_scr_x[idx];
		app.scr_now_y = 	app.v2_scr_y[idx];
		app.scr_x = app.v2_old_scr_x[idx];
		app.scr_y = app.v2_old_scr_y[idx];
		app.scr_min_x = app.v2_scr_min_x[idx];
		app.scr_min_y = app.v2_scr_min_y[idx];
		app.scr_max_x = app.v2_scr_max_x[idx];
		app.scr_max_y = app.v2_scr_max_y[idx];
		app.scr_put_size_x = app.v2_scr_put_size_x[idx];
		app.scr_put_size_y = app.v2_scr_put_size_y[idx];
		app.scr_put_dot_size_x = app.v2_scr_put_dot_size_x[idx];	
		app.scr_put_dot_size_y = app.v2_scr_put_dot_size_y[idx];
		app.scr_ofs_x = app.v2_scr_ofs_x[idx];	
		app.scr_ofs_y = app.v2_scr_ofs_y[idx];
	}

	void gctrl_v2_scr_pop( GameLib app , int idx ) {
		// Writes the active scroll fields back into view idx. scr_now also goes into v2_scr_now,
		// which the push does not read.
		app.v2_old_scr_x[idx]=app.scr_x;	
		app.v2_old_scr_y[idx]=app.scr_y;
		app.v2_scr_x[idx] = app.scr_now_x;
		app.v2_scr_y[idx] = app.scr_now_y;

		app.v2_add_scr_x[idx] = app.add_scr_x;
		app.v2_add_scr_y[idx] = app.add_scr_y;
		app.v2_scr_now_x[idx] = app.scr_now_x;
		app.v2_scr_now_y[idx] = app.scr_now_y;
		app.v2_scr_min_x[idx] = app.scr_min_x;
		app.v2_scr_min_y[idx] = app.scr_min_y;
		app.v2_scr_max_x[idx] = app.scr_max_x;
		app.v2_scr_max_y[idx] = app.scr_max_y;
		app.v2_scr_put_size_x[idx] = app.scr_put_size_x;
		app.v2_scr_put_size_y[idx] = app.scr_put_size_y;
		app.v2_scr_put_dot_size_x[idx] = app.scr_put_dot_size_x;	
		app.v2_scr_put_dot_size_y[idx] = app.scr_put_dot_size_y;
		app.v2_scr_ofs_x[idx] = app.scr_ofs_x;	
		app.v2_scr_ofs_y[idx] = app.scr_ofs_y;	
	}

	void gctrl_v2_scr_stop_set( GameLib app , int idx , int min_x , int min_y , int max_x , int max_y ) {
		app.v2_scr_min_x[idx] = min_x;
		app.v2_scr_min_y[idx] = min_y;
		app.v2_scr_max_x[idx] = max_x;
		app.v2_scr_max_y[idx] = max_y;
	}

	/// <summary>
	/// Sizes, offsets and the view character change only when the map is continuing or bit 2048 of
	/// scr_hensu[4084] is clear. The scroll start is always set to the character's position.
	/// </summary>
	void gctrl_v2_scr_data_set( GameLib app , int idx , int chr , int ofs_x , int ofs_y, int put_x , int put_y , int put_dot_x , int put_dot_y  ) {
		//２Ｄ表示用となるサブ変数を設定
		if( app.map_continue_flg!=0 || (app.scr_hensu[4084]&2048) == 0 ) {
			app.scr_hensu[452+idx] = (short)chr;
			app.v2_scr_put_size_x[idx] = put_x;
			app.v2_scr_put_size_y[idx] = put_y;
			app.v2_scr_put_dot_size_x[idx] = put_dot_x;	
			app.v2_scr_put_dot_size_y[idx] = put_dot_y;
			app.v2_scr_ofs_x[idx] = ofs_x;	
			app.v2_scr_ofs_y[idx] = ofs_y;	
		}
		app.v2_scr_x[idx] = app.gchr_x[chr] ;
		app.v2_scr_y[idx] = app.gchr_y[chr] ;
	}

	//視点キャラの入れ替えのためにインデックスをチェックする
	int gctrl_v2_chr_view_idx_get( GameLib app , int chr ) {
		// Returns 1 only when chr is the second view's character and not the first's, otherwise 0.
		if( app.scr_hensu[453] == chr )if( app.scr_hensu[452] != chr ) {
			return 1;
		}
		return 0;
	}

	//チェック位置がエリア内ならインデックス番号を取得する
	int gctrl_v2_chr_view_idx_area_get(GameLib app, int chr) {
		int i2;
		int posx = app.gchr_x[chr];
		int posy = app.gchr_y[chr];
		int szx = app.gchr_atr_size_x[chr];
		int szy = app.gchr_atr_size_y[chr];
		for( i2 = 0 ; i2 <= app.scr_hensu[451] ; i2++ ) {
			// Overlap test against each view's area, with a 60-pixel margin on the left and top
			// only. The first matching view wins and -1 means none.
			if( posx+szx > app.v2_scr_x[i2]-60 && posx < app.v2_scr_x[i2]+app.v2_scr_put_dot_size_x[i2] && posy+szy > app.v2_scr_y[i2]-60 && posy < app.v2_scr_y[i2]+app.v2_scr_put_dot_size_y[i2] ) {
				return i2;
			}
		}
		return -1;
	}

	//視点キャラクターの変更
	void gctrl_char_view_change( GameLib app , int num ) {
		// Computes the scroll limits for the new character. With one view, view 0 is rebuilt for
		// num and num becomes its view character.
		gctrl_map_stop_set( app , app.gchr_x[num] , app.gchr_y[num] );
		if( app.scr_hensu[451] == 0 ) {
			gctrl_scroll_base_pos_get( app , app.gchr_x[num] , app.gchr_y[num] );
			app.v2_scr_x[0] = app.scr_now_x;
			app.v2_scr_y[0] = app.scr_now_y;
			app.scr_hensu[452] = (short)num;
			gctrl_v2_scr_stop_set( app , 0 , app.scr_min_x , app.scr_min_y , app.scr_max_x , app.scr_max_y );
		}
		else {
			// With a split screen, only the view already following num is moved. If neither view
			// follows num, only the stop area and the increment below apply.
			for( int i2 = 0 ; i2 < 2 ; i2++ ) {
				if( app.scr_hensu[452+i2] == num ) {
					gctrl_scroll_base_pos_get( app , app.gchr_x[num] , app.gchr_y[num] );
					app.v2_scr_x[i2] = app.scr_now_x;
					app.v2_scr_y[i2] = app.scr_now_y;
					gctrl_v2_scr_stop_set( app , i2 , app.scr_min_x , app.scr_min_y , app.scr_max_x , app.scr_max_y );
					break;
				}
			}
		}
		// next_sroll_init is raised by 5 after every view change.
		app.next_sroll_init += 5;
	}

	//視点チェック
	int gctrl_v2_chr_view_chk( GameLib app , int chr ) {
		// Returns 0 for the first view's character, 1 for the second view's character when split,
		// and -1 otherwise.
		if( app.scr_hensu[452] == chr )return 0;
		if( app.scr_hensu[451] == 1 )if( app.scr_hensu[453] == chr )return 1;
		return -1;
	}

	//マップ座標とスクロール初期化とランダムエンカウント
	void gctrl_game_init( GameLib app ) {
		sys_dialog_ctrl_init( app );
		app.mst_lok_fall = 0;
		app.map_png_num = -1;
		app.worpMuki2 = 3;
		app.local_map_jmp = 0;
		app.chr_make_pos_typ = 0;
	}

	//キャラクター全員の初期化
	void gctrl_gchr_init( GameLib app ) {
		gchr_rinsetu_idx = -1;
		app.move_masu_flg = 0;
		app.chr_disp_off_x = app.chr_disp_off_y = 0;
		app.omori_wit_old = app.omori_wit = -1;
		app.not_worp_dialog_flg = 0;
		ply_efe_draw_clr( app );
		app.sikake_idx_max = 0;
		app.movKey=0;
		app.magTrg=0;
		app.play_lock_cnt = 0;
		app.lif_idx_max = 0;
		app.mst_idx_sta = 0;
		app.mst_idx_max = -1;
		app.brk_idx_sta = 0;
		app.brk_idx_max = -1;
		app.flo_idx_max = 0;
		app.flo_ply_sub_flg = 0;
		app.scr_flg[KEY_DIR_1] = 0;
		app.iniMesFlg = 0;
		app.selSys = app.selMnu = app.selItm = app.selEqu = 0;
		app.mnuFlg=0;
		app.plyDth=0;
		app.magSelFlg=0;
		app.squ_hit_cnt=0;
		app.brkChrIdx = -1;
		app.item_chk_cnt = 1;
		int ii;
		// Clears per-character flags for the first 190 character slots.
		for( ii = 0 ; ii < 2 ; ii++ )app.ply_rep_pos_flg[ii] = 0;
		for( ii = 0 ; ii < 190 ; ii++ ) {
			app.gchr_flg[ii] = 0;
			app.gchr_flg2[ii] = 0;
		}
		app.draw_chr_zoom = 100;
		// The screen height rounded up to whole tiles: 730 gives 789/60 = 13, so 780, while 720
		// stays 720.
		app.draw_chr_line = (short)(screen_height+59)/60*60;
		app.draw_fall_line = 0;
		app.draw_chr_line_fall[0] = app.draw_chr_line_fall[1] = (short)(screen_height+59)/60*60;
		app.draw_chr_zoom_fall[0] = app.draw_chr_zoom_fall[1] = 100;
		app.draw_chr_zoom_idx = app.draw_chr_zoom_idx_sub = -1;
		app.draw_fall_line_fall[0] = app.draw_fall_line_fall[1] = 0;
		app.pshChr=app.pshCnt=-1;
		app.eveChrCnt=0;
		app.tboxIdx = -1;
		app.mov_vec=app.mov_joy_old=0;
		move_chr_init( app );
		// Takes the saved walk-end flag for this map and clears the saved copy so it applies only
		// once.
		app.player_walk_end_flg = app.player_walk_end_flg_bk;
		app.player_walk_end_flg_bk = 0;
		// Clears bit 0x2000 in every map cell, for the full map width and height.
		for( int x = 0 ; x<app.map_size_x ; x++ )
		for( int y = 0 ; y<app.map_size_y ; y++ )
			app.map_data[x][y]&=~0x2000;

		// scr_x = -9999 cannot match a real scroll position, so the scroll code starts fresh with
		// next_sroll_init = 2.
		app.next_sroll_init = 2;
		app.scr_x = app.scr_y = -9999;
		app.map_jamp_flg = true;
		app.add_scr_x = app.add_scr_y = 0;
		app.ply_sub_jmp_flg_wait = 0;
		app.ply_sub_num = app.ply_sub_jmp_flg = app.ply_sub_mov_flg = app.ply_sub_jmp_vec = app.ply_chg_flg = app.ply_ent_flg = app.ply_srp_flg = app.ply_sub_srp_flg = 0;
		app.ply_buf_chk = 0;
		app.ply_act_flg = app.ply_act_num = -1;
		app.old_ply_act_num = -1;
		app.ply_efe_dis = 0;
		app.chr_eve_num = app.chr_eve_num_sub = -1;
		app.ply_jmp_cnt = 0;
		app.ply_hit_mst = 0;
		app.ply_srp_cnt = app.ply_sub_srp_cnt = app.ply_wit_cnt = 0;
		app.chr_eve_fal_siz = 0;
		// Effect state is reset unless effect 5 is active, which carries over.
		if( app.ply_efe_num != 5 ) {
			app.ply_efe_num = app.ply_efe_cnt = -1;
			app.ply_efe_level=0;
			app.ply_efe_vec=0;
		}
		app.mag_atk_cnt = 0;
		app.not_mag_cnt = 0;
		app.worp_chr_idx = -1;
		app.ship_chr_idx = app.ship_ori_idx = -1;
		app.flo_start_idx = get_map_item_num2( app , app.scr_hensu[ 460 ] , app.scr_hensu[ 461 ] , 0 );
		app.lif_thw_flg = 0;
		app.mst_eve_suc = app.mst_eve_cnt = 0;
		for (int i=0; i<KEY_DIR_6; i++)
			app.mst_eve_pat[i] = 0;

		for( int i3 = 0 ; i3 < 10 ; i3++ ) {
			app.brk_hit_atr[i3] = app.brk_hit_cnt[i3] = 0;
		}

		for( int i3 = 0 ; i3 < KEY_ALL_WORK_IDX ; i3++ ) {
			app.worp_flg[i3] = 0;
		}
		app.bk_talk_id = -1;
		app.now_hit_worp_idx = app.now_hit_chr_num= -1;
		app.worpMukiSub=-1;
		app.worpPosXSub=app.worpPosYSub = -1;
		app.worpPosAddX=app.worpPosAddY = 0;

		ply_npc_init( app );

		app.worp_name_bk = -1;
		app.worp_bit_bk = -1;
		ply_next_pos_init( app );
		app.top_chg_flg = 0;
		app.top_chg_x = app.top_chg_y = -1;
		//イベント床でのダメージ情報をリセット
		app.yuka_dam_posx = -1;
		app.yuka_dam_posy = -1;
		app.yuka_dam_ptn = -1;
		// Floor damage set before the map change is moved into the live fields once, and its
		// source value is cleared so it is not applied again.
		if( app.scr_hensu[ 1243 ] > 0 ) {
			app.yuka_dam_posx = app.scr_hensu[ 1244 ];
			app.yuka_dam_posy = app.scr_hensu[ 1245 ];
			app.yuka_dam_ptn = app.scr_hensu[ 1243 ];
			app.scr_hensu[ 1243 ] = 0;
		}
		if( app.sys_save[KEY_DIR_16] == 0 ) {
			app.mov_yuka_wait = 0;
		}
		// Ends any talk still open by marking its entry -1 and clearing the current talk id.
		if( app.gchr_talk_id != -1 ) {
			app.gchr_talk_flg[app.gchr_talk_id] = -1;
			app.gchr_talk_id = -1;
		}
		cntPlayMoveStop = 0;
	}
}
