/*
 * Moves one character, indexed by num, a single step and settles what happens when the step is
 * blocked. gctrl_gchr_move turns the direction code into a target position snapped to a grid of
 * 60/cel_move_cnt units. It then runs hit and slide checks on that target. It either commits the
 * target into gchr_object_x/y and calls gctrl_gchr_move_add, or runs a blocked outcome: bouncing
 * back, reversing, deactivating, jumping, turning a talk partner, pushing an object or firing an
 * event. gctrl_gchr_move_add keeps the fairy followers aimed along the player's route and ends in
 * gctrl_gchr_move_add_sub.
 */
using UnityEngine;

public partial class gameSystem {
	// Fields first used in this file (their declarations were missing).
	int move_time_cnter;
	/// <summary>
	/// Set to move_time_cnter only when character 0 moves.
	/// </summary>
	int move_time_cnter_w;
	/// <summary>
	/// Direction-indexed offsets; entry [mukiCode][0] is the midpoint probe used for fast moves.
	/// </summary>
	int[][][] nuru_chk_tbl;
	/// <summary>
	/// Set to 1 whenever character 0 or 1 moves; nothing in this file clears it.
	/// </summary>
	int player_move_flg;


	int gctrl_gchr_move( GameLib app, int num, sbyte code, short movesize, int flg, int speed, int chrSiz ) {
		int i;

		int j, k, l, cp, s, t;
		int x0, y0, x1, y1;
		short x, y, xx0, yy0, xx1, yy1;
		sbyte mukiCode = code;
		
		if ( num == 0 ) {
			move_time_cnter_w = move_time_cnter;
		}

		cp = 0;
		// Flags 8 or 1024 make cp nonzero here, so the direction switch snaps the target to the
		// grid; cp is then reused for the hit result.
		if ( ( app.gchr_flg[num] & ( 8 | 1024 ) ) != 0 ) {
			cp = 1;
		}

		if ( num < 2 ) {
			player_move_flg = 1;
		}

		t = speed;
		s = 0;

		// For the two lowest characters, a lock wait of -1 is replaced by 6 at the start of a
		// move.
		if ( num < 2 && app.chr_ptn_lock_wait[num] == -1 ) {
			app.chr_ptn_lock_wait[num] = 6;
		}

		i = 0;

		// A negative code repeats the stored previous move, and -2 also zeroes size and speed so
		// the character only turns in place.
		if ( code < 0 ) {
			if ( code == -2 ) {
				movesize = 0;
				speed = 0;
			}
			code = app.gchr_old_move[num];
			mukiCode = code;

		}
		// Stores the speed as given, before the grid rounding below changes the local copy.
		app.gchr_spd[num] = (short)speed;

		app.gchr_move_muki[num] = (sbyte)( code & KEY_DIR_1 );

		x = app.gchr_x[num];
		y = app.gchr_y[num];

		// While touch_mov_cel_chk reports nonzero, the step size becomes KEY_DIR_16 and the start
		// position is floored to a multiple of it.
		if ( touch_mov_cel_chk( app, num, 0 ) != 0 ) {
			movesize = KEY_DIR_16;
			x = (short)( x / KEY_DIR_16 * KEY_DIR_16 );
			y = (short)( y / KEY_DIR_16 * KEY_DIR_16 );

			if ( app.ply_next_hosei_x <= 0 && app.ply_next_hosei_y > 0 ) {
			}
		}

		
		// l is the map attribute under the offset position; later compared with atrWlk thresholds
		// to allow fast-move probing and slides.
		l = map_hit_get( app, num, ( x + KEY_DIR_16 ) / 60,( y + KEY_DIR_16 ) / 60, 0 );

		app.now_worp_hit = 0;
		if ( num == app.plyIdx ) {
			if ( gctrl_ex_worp_hit_chk( app, num, x, y ) == 0 ) {
				app.now_worp_hit = 1;
			}
		}

		x0 = x1 = y0 = y1 = k = 0;
		xx0 = xx1 = yy0 = yy1 = 0;
		// Reset so that only a successful chr_nuru_move_chk call leaves valid slide coordinates.
		app.nuru_xw = app.nuru_yw = -1;

		int noCalcFlag = 0;

		// A zero in either value zeroes both, which later skips every hit check and outcome below.
		if ( speed == 0 || movesize == 0 ) {
			movesize = 0;
			speed = 0;
		} else if ( s == 0 && flg != 4 ){
			if ( movesize == speed ) {
				// Rounds an equal size and speed up to a whole grid step; with a step of 15, 20
				// becomes (20+14)/15*15 = 30.
				speed = movesize = (short)((movesize + 60/cel_move_cnt-1) / (60/cel_move_cnt) * (60/cel_move_cnt) );
			}
	
		}

		if ( app.move_masu_flg == 0 && flg != 4 && touch_mov_cel_chk( app, num, 0 ) == 0 ) {
			// Rounds the step up to the grid, then picks the largest even divisor speed. With a
			// step of 15 and speed 10: movesize 15, frames (15+9)/10 = 2, speed 15/2 = 7.
			if ( speed % (60/cel_move_cnt) != 0 ) {
				movesize = (short)( ( speed + 60/cel_move_cnt-1) / (60/cel_move_cnt) * (60/cel_move_cnt) );
				speed =  ( movesize + speed - 1 ) / speed;
				speed = movesize / speed;
				
			} else {
				movesize = (short)speed;
			}
		}

		// The target is only advanced when the KEY_DIR_2 bit of code is clear.
		if ( ( code & KEY_DIR_2 ) == 0 ) {
			if ( num < 2 ) {
				app.ply_fmov_muki[num] = code;
				// The sub-player's speed is overridden when it has a speed change and bits 1 and 7
				// of scr_hensu[4084] are both set.
				if ( num == app.ply_sub_num && app.ply_spd_chg[num] != 0 && (app.scr_hensu[4084] & (1<<1)) != 0 && (app.scr_hensu[4084] & (1<<7)) != 0 ) {
					movesize = app.ply_spd_chg[num];
					speed = app.ply_spd_chg[num];
				}
			}
			// Codes 0 to 3 step right, up, left and down; 4 to 7 are diagonals that collapse to
			// code 0 or 2 for facing and the stored move. Snapping rounds up on an axis moving in
			// the positive direction and down otherwise, so the snapped target never falls behind
			// the step.
			switch ( code ) {
				case 0:
					// With sys_save[KEY_DIR_16] clear and no route active, the step is a full 60
					// units whatever movesize is.
					if ( app.sys_save[KEY_DIR_16] == 0 ) {
						if ( route_move != 0 ) {
							x += movesize;
							x1 += movesize;
						} else {
							x += 60;
							x1 += 60;
						}
					} else {
						x += movesize;
						x1 += movesize;
					}
					
					if ( cp != 0 || ( app.move_masu_flg == 2 && num < 2 ) || ( s != 0 && num == app.plyIdx )) {
						x = (short)( ( x + ( ( 60/cel_move_cnt - 1 ) ) ) / (60/cel_move_cnt) * (60/cel_move_cnt) );
						y = (short)(  y / (60/cel_move_cnt) * (60/cel_move_cnt) );
					}
					
					break;
				case 1:
					if ( app.sys_save[KEY_DIR_16] == 0 ) {
						if ( route_move != 0 ) {
							y -= movesize;
							y0 -= movesize;
						} else {
							y -= 60;
							y0 -= 60;
						}
					} else {
						y -= movesize;
						y0 -= movesize;
					}
					
					if ( cp != 0 || ( app.move_masu_flg == 2 && num < 2 ) || ( s != 0 && num == app.plyIdx )) {
						x = (short)(  x / (60/cel_move_cnt) * (60/cel_move_cnt) );
						y = (short)(  y / (60/cel_move_cnt) * (60/cel_move_cnt) );
					}
					
					break;
				case 2:
					if ( app.sys_save[KEY_DIR_16] == 0 ) {
						if ( route_move != 0 ) {
							x -= movesize;
							x1 -= movesize;
						} else {
							x -= 60;
							x1 -= 60;
						}
					} else {
						x -= movesize;
						x1 -= movesize;
					}
					
					if ( cp != 0 || ( app.move_masu_flg == 2 && num < 2 ) || ( s != 0 && num == app.plyIdx )) {
						x = (short)(x / (60/cel_move_cnt) * (60/cel_move_cnt) );
						y = (short)(y / (60/cel_move_cnt) * (60/cel_move_cnt) );
					}
					
					break;
				case 3:
					if ( app.sys_save[KEY_DIR_16] == 0 ) {
						if ( route_move != 0 ) {
							y += movesize;
							y0 += movesize;
						} else {
							y += 60;
							y0 += 60;
						}
					} else {
						y += movesize;
						y0 += movesize;
					}
					
					if ( cp != 0 || ( app.move_masu_flg == 2 && num < 2 ) || ( s != 0 && num == app.plyIdx )) {
						x = (short)(x / (60/cel_move_cnt) *(60/cel_move_cnt) );
						y = (short)( ( y + ( ( 60/cel_move_cnt - 1 ) ) ) / (60/cel_move_cnt) * (60/cel_move_cnt) );
					}
					
					break;
				case 4:
					x = (short)( x + movesize );
					y = (short)( y - movesize );
					x0 = (short)( x0 + movesize );
					y0 = (short)( y0 - movesize );
					code = 0;
					
					if ( cp != 0 || ( app.move_masu_flg == 2 && num < 2 ) || ( s != 0 && num == app.plyIdx )) {
						x = (short)( ( x + ( ( 60/cel_move_cnt - 1 ) ) ) / (60/cel_move_cnt) * (60/cel_move_cnt) );
						y = (short)(  y / (60/cel_move_cnt) * (60/cel_move_cnt) );
					}
					
					break;
				case 5:
					x = (short)( x - movesize );
					y = (short)( y - movesize );
					x1 = (short)( x1 - movesize );
					y0 = (short)( y0 - movesize );
					code = 2;
					
					if ( cp != 0 || ( app.move_masu_flg == 2 && num < 2 ) || ( s != 0 && num == app.plyIdx )) {
						x = (short)(  x / (60/cel_move_cnt) * (60/cel_move_cnt) );
						y = (short)(  y / (60/cel_move_cnt) * (60/cel_move_cnt) );
					}
					
					break;
				case 6:
					x = (short)( x - movesize );
					y = (short)( y + movesize );
					x1 = (short)( x1 - movesize );
					y0 = (short)( y0 + movesize );
					code = 2;
					
					if ( cp != 0 || ( app.move_masu_flg == 2 && num < 2 ) || ( s != 0 && num == app.plyIdx )) {
						x = (short)(x / (60/cel_move_cnt) * (60/cel_move_cnt) );
						y = (short)( ( y + ( ( 60/cel_move_cnt - 1 ) ) ) / (60/cel_move_cnt) * (60/cel_move_cnt) );
					}
					
					break;
				case 7:
					x = (short)( x + movesize );
					y = (short)( y + movesize );
					x1 = (short)( x1 + movesize );
					y0 = (short)( y0 + movesize );
					
					if ( cp != 0 || ( app.move_masu_flg == 2 && num < 2 ) || ( s != 0 && num == app.plyIdx )) {
						x = (short)(  ( x + ( ( 60/cel_move_cnt - 1 ) ) ) / (60/cel_move_cnt) * (60/cel_move_cnt) );
						y = (short)( ( y + ( ( 60/cel_move_cnt - 1 ) ) ) / (60/cel_move_cnt) * (60/cel_move_cnt) );
					}
					
					code = 0;
					break;
					
			}
		} 

		// For a player whose speed has been changed to a non-grid value, both axes are rounded up
		// to the grid.
		if ( num < 2 && app.ply_spd_chg[num] != 0 && speed % (60/cel_move_cnt) != 0) {
			x = (short)(  ( x + ( ( 60/cel_move_cnt - 1 ) ) ) / (60/cel_move_cnt) * (60/cel_move_cnt) );
			y = (short)( ( y + ( ( 60/cel_move_cnt - 1 ) ) ) / (60/cel_move_cnt) * (60/cel_move_cnt) );
		}

		if ( movesize != speed && movesize % (60/cel_move_cnt) != 0 ) {
			movesize = (short)(movesize / (60/cel_move_cnt) * (60/cel_move_cnt));
		}

		int nuruCheck = 1;
		// Off-grid targets skip the hit test entirely; cp is forced to 0 below.
		if ( x%(60/cel_move_cnt) != 0 || y%(60/cel_move_cnt) != 0 ) {
			nuruCheck = 0;
		}

		// Flag 128 freezes the facing direction while moving.
		if ( ( app.gchr_flg[num] & 128 ) == 0 ) {
			app.gchr_muki[num] = (sbyte)( code & KEY_DIR_1 );
		}

		// Everything below, up to the return, runs only for a step with the KEY_DIR_2 bit clear
		// and nonzero speed.
		if ( ( code & KEY_DIR_2 ) == 0 && speed != 0 ) {
			if ( nuruCheck == 0 ) {
				cp = 0;
			} else {
				cp = mov_hit_chk( app, num, x, y, mukiCode, 0 );

				// A fast step over a high attribute cell also probes a grid-snapped midpoint. If
				// the midpoint is blocked, cp gets bit 8192, which later marks the step as
				// hard-blocked.
				if ( speed > 60/cel_move_cnt && l > app.atrWlk[KEY_DIR_8] && cp < app.atrWlk[1] ) {
					xx0 = (short)((app.gchr_x[num] + nuru_chk_tbl[mukiCode][0][0]) / (60/cel_move_cnt) * (60/cel_move_cnt));
					yy0 = (short)((app.gchr_y[num] + nuru_chk_tbl[mukiCode][0][1]) / (60/cel_move_cnt) * (60/cel_move_cnt));
					cp = mov_hit_chk( app, num, xx0, yy0, mukiCode, 0 );
					if ( cp >= app.atrWlk[1] ) {
						cp	=	8192;
					}
				}
			}

		// A blocked step first consumes the player's ply_hit_mst. Otherwise chr_nuru_move_chk may
		// supply a slide target in nuru_xw/nuru_yw.
		if ( cp >= app.atrWlk[1] || ( cp & 8192 ) != 0 ) {
			if ( num == app.plyIdx && app.ply_hit_mst != 0 ) {
				app.ply_hit_mst = 0;
			} else {
				if ( s == 2 && num < 2 ) {
				} else if ( s != 0 && num == app.plyIdx ) {
				} else {
					if ( ( i = chr_nuru_move_chk( app, num, mukiCode, speed ) ) != 0 ) {
						// A slide is taken only when l is at most atrWlk[3] or above atrWlk[5];
						// otherwise the step becomes hard-blocked.
						if ( l <= app.atrWlk[3] || l > app.atrWlk[5] ) {
							if ( ( app.scr_hensu[4084] & KEY_DIR_SC_UP ) != 0 ) {
								xx1 = (short)(ply_mov_add_get( app, app.nuru_xw - app.gchr_x[num], speed ));
								yy1 = (short)(ply_mov_add_get( app, app.nuru_yw - app.gchr_y[num], speed ));
							}
	
							x = app.nuru_xw;
							y = app.nuru_yw;

							// noCalcFlag is passed as the mode argument of gctrl_gchr_move_add.
							if ( speed > 60/cel_move_cnt && num < 2 && cp >= app.atrWlk[1]) {
								noCalcFlag = 2;
							}
							
							app.move_add_muki = (sbyte)app.nuru_vec;
							if ( ( app.gchr_flg[num] & ( 8 + 128 + 1024 ) ) == 0 ) {
								app.gchr_muki[num] = (sbyte)( app.nuru_vec & 3);
							}
	
							cp = 3;
	
							// A result of 2 moves the target to the slide point but still marks
							// the step hard-blocked.
							if ( i == 2 ) {
								cp = 8192;
							}
						} else {
							cp = 8192;
						}
					}
				}
			}
		}

			// Another character of type 2, 9, 11 or KEY_DIR_SC_UP at the target, or a search
			// result of SYS_KEY_BUTTON_ON, blocks a type-1 mover by raising cp to atrWlk[1].
			if ( app.gchr_char_type[num] == 1 && app.gchr_move_type[num] != 14 && ( cp & 8192 ) == 0 ) {
				if ( ( j = gctrl_chr_idx_search( app, num, x, y, 0 )) == SYS_KEY_BUTTON_ON || ( j != -1 && ( app.gchr_char_type[j] == 2 || app.gchr_char_type[j] == 9 || app.gchr_char_type[j] == 11 || app.gchr_char_type[j] == KEY_DIR_SC_UP ))) {
					cp = app.atrWlk[1];
				}
			}

			// Hard-blocked steps reach the movement branch only for flg 2 or for movers of those
			// listed types; the others fall to the hp check below.
			if ( ( cp & 8192 ) == 0 || flg == 2 || app.gchr_char_type[num] == 2 || app.gchr_char_type[num] == 9 || app.gchr_char_type[num] == 11 || app.gchr_char_type[num] == KEY_DIR_SC_UP) {
				// Commits the step: gchr_x/y stay at the old position and gchr_object_x/y receive
				// the target, both of which gctrl_gchr_move_add reads.
				if ( cp < app.atrWlk[1] || ( app.gchr_flg[num] & ( 1 << 18 ) ) != 0 || flg == 3 ) {
					if ( app.gchr_move_type[num] == 0 && app.plyIdx == num ) {
	            		app.ply_old_x = app.gchr_x[num];
	            		app.ply_old_y = app.gchr_y[num];
	            		app.ply_now_x = x;
	            		app.ply_now_y = y;
		            }
	            
		            if ( app.gchr_move_type[num] == 5 ) {
		            	mov_flor_hit_chk( app, num, app.gchr_x[num], app.gchr_y[num], 0 );
		            }
		            app.gchr_old_move[num] = code;
					app.gchr_object_x[num] = x;
					app.gchr_object_y[num] = y;

					chr_height_set( app, num );
					gctrl_gchr_move_add( app, num, noCalcFlag, -1 );
					if ( app.gchr_move_type[num] == 5 ) {
						mov_flor_think( app, num, x, y );
					}
				} else if ( app.gchr_move_type[num] == 10 ) {
					// if jump
					mukiCode = (sbyte)((app.gchr_move_muki[num] + 2) & 3 );


					xx0 = app.gchr_object_x[num];
					yy0 = app.gchr_object_y[num];
					while ( hit_chk( app, xx0, yy0, mukiCode, 60 ) < app.atrWlk[2] ) {
						xx0 = app.hitX;
						yy0 = app.hitY;

					}
					app.gchr_x[num] = app.gchr_object_x[num] = xx0;
					app.gchr_y[num] = app.gchr_object_y[num] = yy0;
					
					app.genCnt = gctrl_chr_idx_search( app, num, xx0, yy0, 1 );
				} else if ( app.gchr_move_type[num] == 11 ) {
					// Adding 2 and masking with 3 reverses the direction, for example 3 becomes 1.
					app.gchr_move_muki[num] = (sbyte)((app.gchr_move_muki[num] + 2) & 3 );
				} else if ( app.gchr_move_type[num] == KEY_DIR_SC_UP ) {
					app.gchr_flg[num] |= KEY_DIR_2;
					app.map_rewrite_flg = 1;
				} else if ( app.gchr_move_type[num] == KEY_DIR_SC_DN ) {
					app.gchr_atr_type[num] = 2;
					app.gchr_move_type[num] = 1;
					app.gchr_hp[num] = 0;

					app.gchr_flg[num] &= ~( ( 1 << 25 ) | ( 1 << 7 ) );
				} else {
					// The stop count saturates at 80.
					if ( app.gchr_stp_cnt[num] < 80 ) {
						app.gchr_stp_cnt[num]++;
					}
					if ( num == app.plyIdx ) {
						app.movKey = 0;
						if ( app.worpWalk != 0 ) {
							app.worpWalkOld = app.worpWalk = 1;
							app.player_walk_end_flg |= 4;
						} else if ( ( app.scr_hensu[4084] & KEY_DIR_2 ) == 0 ) {
							// ply_jmp_cnt rises on each blocked step, 0 to 1 to 2. The next
							// blocked step tries ply_jump_chk in the facing direction and resets
							// the count.
							if ( app.ply_jmp_cnt > 1 ) {
								int jumpMuki = app.gchr_muki[num] & 3;
								app.ply_jmp_cnt = 0;
								if ( ply_jump_chk( app, x, y, (sbyte)jumpMuki ) > 0 ) {
									app.gchr_muki[num] = (sbyte)jumpMuki;
									app.scr_hensu[4084] |= KEY_DIR_2;
									app.gchr_flg[num] |= USER_KEY_BUTTON_MAX;
									if ( ( app.scr_hensu[4084] & 4 ) != 0 ) {
										app.gchr_muki[app.ply_act_num] = app.gchr_move_muki[app.ply_act_num] = app.gchr_muki[num];
									}
									app.ply_sub_jmp_vec = app.gchr_muki[num];
									ply_status_init( app );
									ply_act_init( app, app.plyIdx, 10 );
								}
							} else {
								app.ply_jmp_cnt++;
							}
						}
					} else if ( ( app.gchr_flg[num] & ( 1 << 24 ) ) != 0 ) {
						if ( app.gchr_move_type[num] != 9 && ( app.gchr_flg[num] & ( 1 << 26 ) ) == 0 ) {
							app.gchr_out_cnt[num] = KEY_DIR_2;
						}
						app.gchr_flg[num] &= ~( ( 1 << 6 ) | ( 1 << 19 ) | ( 1 << 24 ) | ( 1 << 26 ) );
						app.gchr_dam_acm[num] = 0;
						app.mst_mov_typ[num] = 0;
					}
				}
			} else if ( app.gchr_hp[num] > 0 ) {
				if ( app.gchr_stp_cnt[num] < 80 ) {
					app.gchr_stp_cnt[num]++;
				}
				if ( num == app.plyIdx ) {
					app.movKey = 0;
					
					if ( ( cp & 8192 ) != 0 ) {
						if ( app.worpWalk > 0 ) {
							app.worpWalkOld = app.worpWalk = 0;
						}
					}
					
					// The player looks along the slide direction when the slide result was 2, and
					// along its move direction otherwise.
					i = i != 2 ? app.gchr_move_muki[num] : app.nuru_vec;
					l = talk_chk( app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], (sbyte)i, 1 );
					if ( l != -1 && ( app.gchr_flg[app.plyIdx] & ( ( 1 << 6 ) | (1<<7 ) ) ) == 0 ) {
						if ( app.gchr_char_type[l] == 1 && app.gchr_hp[l] > 0 ) {
							if ( num == 0 ) {
								if ( ( app.scr_hensu[4084] & KEY_DIR_SC_UP ) == 0  && char_atr_chk( app, num, i, l ) ) {
								} else {
									if ( app.gchr_stp_cnt[l] != 0 && app.gchr_out_cnt[l] == 0 && app.gchr_move_type[l] != 9 ) {
										// Addition binds before &, so the partner turns one step
										// from the player's facing; facing 3 plus 1 gives 4 & 3 =
										// 0.
										app.gchr_muki[l] = (sbyte)( app.gchr_muki[app.plyIdx] + ( ( srnd( app ) & 1 ) == 0 ? -1 : 1 ) & 3 );
										app.gchr_flg[l] |= SYS_KEY_BUTTON_MOVE_END;
										app.gchr_stp_cnt[l] = 0;
									}
								}
							}
							
						} else if ( num == 0 && app.ply_efe_num < 0 && ( app.scr_hensu[4084] & KEY_DIR_SC_UP ) == 0 && app.gchr_move_muki[num] < 4 && app.gchr_char_type[l] == 4 && app.gchr_muki[l] != 0 ) {
							if ( app.pshChr == -1 || app.pshChr == l ) {
								// A push moves at most one grid step per call.
								if ( speed > 60/cel_move_cnt ) {
									speed = 60/cel_move_cnt;
								}
								x = (short)(muki_pos_get( app, 0, app.gchr_x[l], code, speed ));
								y = (short)(muki_pos_get( app, 1, app.gchr_y[l], code, speed ));

								cp = mov_hit_chk( app, l, x, y, code, 0 );
								// A blocked target for the pushed object, or a failed psh_chk,
								// cancels any push in progress.
								if ( cp >= app.atrWlk[1] || ( cp & 8192 ) != 0 || !psh_chk( app, l ) ) {
									if ( app.pshChr >= 0 ) {
										app.pshChr = app.pshCnt = -1;
									}
								} else {
									short idx0, idx1, idx2, idx3;
									// idx0 to idx3 are full 60-unit targets for the object and the
									// player; xx0/yy0 is the player's partial step.
									idx0 = muki_pos_get( app, 0, app.gchr_x[l], code, 60 );
									idx1 = muki_pos_get( app, 1, app.gchr_y[l], code, 60 );
									idx2 = muki_pos_get( app, 0, app.gchr_x[num], code, 60 );
									idx3 = muki_pos_get( app, 1, app.gchr_y[num], code, 60 );

									xx0 = muki_pos_get( app, 0, app.gchr_x[num], code, speed );
									yy0 = muki_pos_get( app, 1, app.gchr_y[num], code, speed );

									// For codes 0 and 2 the player keeps the object's y; for 1 and
									// 3 it keeps its x, so the two stay in line.
									if ( (code & 1 ) == 0 ) {
										idx1 = y;
										yy0 = y;
										idx3 = y;
									} else {
										idx0 = x;
										xx0 = x;
										idx2 = x;
									}


									// The sound plays only when a new push starts.
									if ( app.pshChr == -1 ) {
										snd_req_sub( app, (short)KEY_DIR_7, 1 );
									}
									
									app.player_walk_end_flg |= 2;
									app.gchr_old_move[num] = code;

									app.gchr_object_x[num] = idx2;
									app.gchr_object_y[num] = idx3;
									
									// Positions change at once only when one of these sys_save
									// conditions holds; the fixed-point copies carry 16 fraction
									// bits.
									if ( app.sys_save[KEY_DIR_16] == 0 ) {
										if ( app.sys_save[KEY_DIR_14] >= 1 || app.sys_save[KEY_DIR_17] != 0 ) {
											app.gchr_x[num] = xx0;
											app.gchr_y[num] = yy0;
											app.ply_fmov_x[num] = xx0 << 16;
											app.ply_fmov_y[num] = yy0 << 16;
										}
									} else {
										app.gchr_x[num] = xx0;
										app.gchr_y[num] = yy0;
										app.ply_fmov_x[num] = xx0 << 16;
										app.ply_fmov_y[num] = yy0 << 16;
									}

									app.gchr_think_cnt[num] = 1;

									app.gchr_spd[num] = (short)speed;
									app.pshChr = l;
									app.gchr_old_move[app.pshChr] = code;

									if ( app.sys_save[KEY_DIR_16] == 0 ) {
										if ( app.sys_save[KEY_DIR_14] >= 1 || app.sys_save[KEY_DIR_17] != 0 ) {
											app.gchr_x[app.pshChr] = x;
											app.gchr_y[app.pshChr] = y;
										}
									} else {
										app.gchr_x[app.pshChr] = x;
										app.gchr_y[app.pshChr] = y;
									}
		
									app.gchr_object_x[app.pshChr] = idx0;
									app.gchr_object_y[app.pshChr] = idx1;
									app.gchr_think_cnt[app.pshChr] = 1;
									app.gchr_spd[app.pshChr] = (short)speed;
									chr_height_set( app, num );
									chr_height_set( app, app.pshChr );
								
									// The push count is set once per push, as 60/speed with a
									// minimum of 1; speed 15 gives 4. The speed guard avoids
									// dividing by zero.
									if ( app.pshCnt < 0 ) {
										if ( speed > 0 ) {
											app.pshCnt = 60 / speed;
										}
										if ( app.pshCnt < 1 ) {
											app.pshCnt = 1;
										}
									}
									
									if ( app.sys_save[KEY_DIR_16] == 0 ) {
										if ( app.sys_save[KEY_DIR_14] >= 1 || app.sys_save[KEY_DIR_17] != 0 ) {
											fairy_move_chk( app, app.gchr_spd[app.plyIdx], speed );
										}
									}
								}
							} else {
								// A different object is already being pushed, so the push is
								// dropped.
								if ( app.pshChr >= 0 ) {
									app.pshChr = app.pshCnt = -1;
								}
							}


						}
					}
				} else if ( ( app.gchr_flg[num] & ( 1 << 24 ) ) != 0 ) {
		            if ( app.gchr_move_type[num] != 9 && ( app.gchr_flg[num] & ( 1 << 26 ) ) == 0 ) {
		                app.gchr_out_cnt[num] = KEY_DIR_2;
		            }
		            app.gchr_flg[num] &= ~( ( 1 << 6 ) | ( 1 << 19 ) | ( 1 << 24 ) | ( 1 << 26 ) );
					app.mst_mov_typ[num] = 0;
				} else if ( app.gchr_move_type[num] >= 10 && app.gchr_move_type[num] <= KEY_DIR_SC_DN ) {
	            	app.worp_on_flg = 1;
					app.genCnt = gctrl_chr_idx_search( app, num, x, y, 1 );
					if ( app.genCnt != -1 ) {
						if ( app.gchr_char_type[app.genCnt] == 4 ) {
							app.gchr_move_type[num] = 1;
							app.gchr_hp[num] = 0;

							app.gchr_flg[num] &= ~( ( 1 << 25 ) | ( 1 << 7 ) );
						}
						if ( app.gchr_hp[app.genCnt] > 0 ) {
							app.scr_hensu[262] = (short)app.genCnt;
				    	    Scr_event_go_chk( app, (short)num );
				    	}
					}
					if ( app.gchr_move_type[num] == KEY_DIR_SC_DN ) {
						app.gchr_move_type[num] = 1;
						app.gchr_hp[num] = 0;

						app.gchr_flg[num] &= ~( ( 1 << 25 ) | ( 1 << 7 ) );
					}
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Fairy retargeting happens only in the sys_save[KEY_DIR_16]==0 mode and only for the player.
	/// Every call still ends in gctrl_gchr_move_add_sub, whose result is returned.
	/// </summary>
	int gctrl_gchr_move_add( GameLib app, int num, int mode, int eve ) {
		int i;
		if ( app.sys_save[KEY_DIR_16] == 0 ) {
			int d, ox, oy, nx, ny;
			int chk;
			chk = 0;
			ox = oy = nx = ny = 0;

			ox = app.gchr_x[num];
			oy = app.gchr_y[num];
			nx = app.gchr_object_x[num];
			ny = app.gchr_object_y[num];
	
			if ( num == app.plyIdx ) {
				// route_move counts down each player call but is re-armed to 3 while a next
				// position is set, so it reaches 0 three calls after the route ends.
				if ( route_move > 0 ) {
					route_move--;
				}
				if ( app.sys_save[KEY_DIR_14] == 0 ) {
					if ( app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1 ) {
						route_move = 3;
					}
				}
			}
	
			if ( num == app.plyIdx ) {
				d = 0;
				i = 0;
				if ( route_move != 0 ) {
					// i is the distance to the next position along the current move axis only.
					switch ( chk_ply_move_dir( app ) ) {
						case 0x1:
						case 0x3:
							i = oy - app.ply_next_pos_y;
						break;
						case 0x0:
						case 0x2:
							i = ox - app.ply_next_pos_x;
						break;
					}
					
					// d marks a change of move direction since the last call that saw a route.
					if ( fairy_rechk_dir != -1 && fairy_rechk_dir != chk_ply_move_dir( app ) ) {
						d = 1;
					}
					fairy_rechk_dir = chk_ply_move_dir( app );
					
					if ( i < 0 ) {
						i *= -1;
					}
				}
				
				// Reaching the next position, or a move-end flag during a route, clears the
				// pending recheck.
				if ( app.ply_next_pos_x == app.gchr_x[num] && app.ply_next_pos_y == app.gchr_y[num] ) {
					fairy_rechk_distance = -1;
					fairy_rechk_dir = -1;
				}
				
				if ( ( app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END ) != 0 && route_move > 0 ) {
					fairy_rechk_distance = -1;
					fairy_rechk_dir = -1;
				}
				
				// Retargets the fairies on one of four triggers. These are a direction change, a
				// grid-aligned free step toward a new target, a changed route target, or the
				// remaining distance falling to the stored recheck threshold.
				if ( ( app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END ) == 0 && 
						( d != 0 ||
						( route_move == 0 && ox % 60 == 0 && oy % 60 == 0 && 
						(  app.gchr_object_x[num] != app.gchr_x[num] || app.gchr_object_y[num] != app.gchr_y[num] ) ) ||
						( route_move > 0 && 
						 ( ( app.ply_next_pos_x != -1 && app.ply_next_pos_x != app.ply_next_pos_before_x ) 
						 || ( app.ply_next_pos_y != -1 && app.ply_next_pos_y != app.ply_next_pos_before_y ) ) )
						 || ( fairy_rechk_distance != -1 && i <= fairy_rechk_distance )
						 ) ) {
					if ( route_move != 0 ) {
						int distance0, distance1;
						distance0 = ox - app.ply_next_pos_x;
						distance1 = oy - app.ply_next_pos_y;
						
						if ( distance0 < 0 ) {
							distance0 *= -1;
						}
	
						if ( distance1 < 0 ) {
							distance1 *= -1;
						}
	
						fairy_rechk_distance = -1;
						switch ( chk_ply_move_dir( app ) ) {
							case 0x1:
							case 0x3:
								distance0 = 0;
							break;
							case 0x0:
							case 0x2:
								distance1 = 0;
							break;
						}
						
						// Only one axis is nonzero here. A distance over 60 is capped, and the
						// rest is kept as the next recheck threshold. For example, 150 away sends
						// 60 now and sets the threshold to 90.
						if ( distance0 != 0 || distance1 != 0 ) {
							if ( distance0 != 0 ) {
								if ( distance0 > 60 ) {
									fairy_rechk_distance = distance0 - 60;
									distance0 = 60;
								} else {
									fairy_rechk_distance = 0;
								}
							} else {
								if ( distance1 > 60 ) {
									fairy_rechk_distance = distance1 - 60;
									distance1 = 60;
								} else {
									fairy_rechk_distance = 0;
								}
							}
							
							if ( distance0+distance1 == 0 ) {
								fairy_rechk_distance = -1;
							} else {
								fairy_move_chk( app, app.gchr_spd[app.plyIdx], distance0 + distance1 );
								// Slot 0 follows the player and each later slot follows the
								// previous fairy, forming a chain.
								app.fairy_obj_x[0] = app.gchr_x[num];
								app.fairy_obj_y[0] = app.gchr_y[num];
								app.fairy_obj_x[1] = app.fairy_x[0];
								app.fairy_obj_y[1] = app.fairy_y[0];
								app.fairy_obj_x[2] = app.fairy_x[1];
								app.fairy_obj_y[2] = app.fairy_y[1];
							}
						}
						
						app.ply_next_pos_before_x = app.ply_next_pos_x;
						app.ply_next_pos_before_y = app.ply_next_pos_y;
					} else {
						fairy_move_chk( app, app.gchr_spd[app.plyIdx], 60 );
						app.fairy_obj_x[0] = app.gchr_x[num];
						app.fairy_obj_y[0] = app.gchr_y[num];
						app.fairy_obj_x[1] = app.fairy_x[0];
						app.fairy_obj_y[1] = app.fairy_y[0];
						app.fairy_obj_x[2] = app.fairy_x[1];
						app.fairy_obj_y[2] = app.fairy_y[1];
					}
				} else if ( route_move == 0 && ox % 60 == 0 && oy % 60 == 0 ) {
					fairy_move_chk( app, app.gchr_spd[app.plyIdx], 60 );
					app.fairy_obj_x[0] = app.gchr_x[num];
					app.fairy_obj_y[0] = app.gchr_y[num];
					app.fairy_obj_x[1] = app.fairy_x[0];
					app.fairy_obj_y[1] = app.fairy_y[0];
					app.fairy_obj_x[2] = app.fairy_x[1];
					app.fairy_obj_y[2] = app.fairy_y[1];
				}
			}
		} // move end
		
		i = gctrl_gchr_move_add_sub( app, num, mode, eve );

		return i;
	}

	/// <summary>
	/// Returns speed carrying the sign of r; r of 0 counts as positive.
	/// </summary>
	short ply_mov_step_get( GameLib app, int r, int speed ) {
		int ret = 0;
		ret = r < 0 ? -speed : speed;
		return (short)ret;
	}
	
}
