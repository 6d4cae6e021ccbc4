/*
 * Advances one map character per frame. gchr_think first plays out any motion still in progress:
 * walking toward its target through gchr_move_add, turning, pendulum swing, hopping, vertical
 * shift, and alpha or blend fades stepped by move_char_exec. Only once all of that has settled
 * does it read the next entry of the character's move script. Script entries sit in the move_*
 * tables, indexed by the slot from move_chr_chk and the cursor move_pos_idx, and at most one entry
 * whose wait is not -1 is applied per call. The hop table gives a starting vertical speed and the
 * amount subtracted from it on each step.
 */
using UnityEngine;

public partial class gameSystem
{
/* - - - - - - - - - - - - 処理 - - - - - - - - - - - - - - - - - - */ 
    private int[][] pyon_spd_tbl = new int[][] {
//  	{t_spd,	the_add},                                 
            new int[] { 7,10 },
            new int[] { 8, 9 },
            new int[] { 9, 8 },
            new int[] {10, 7 },
            new int[] {11, 6 },
            new int[] {12, 7 },
            new int[] {13, 6 },
            new int[] {14, 6 },
            new int[] {16, 6 },
            new int[] {18, 7 },
            new int[] {20, 8 },
            new int[] {25,10 },
            new int[] {30,20 },
            new int[] {40,22 },
            new int[] {50,23 }};


/// <summary>
/// Returns the gchr_move_add result for this frame, or 2 when a push onto another character started
/// a script event.
/// </summary>
int gchr_think( gameSystem.GameLib app, int num, int flg )
{
	int		muki_add;
    int		pru_add;
	int		t_obj, t_spd;
	int		e_ret;
	int		c_num,kei_num;
	int		i;
	int		speed;
	int		am;
	int		think_flg = 1;

	int		moveChrIdx;

	int		mov_y_num;

	/* ------------ 移動の決定 ------------ */
	moveChrIdx = move_chr_chk( app, num );

	// Records the position before any movement this frame, so code running after this call can
	// compare old and new positions.
	app.gchr_bef_x[num] = app.gchr_x[num];
	app.gchr_bef_y[num] = app.gchr_y[num];
	
    e_ret = 0;
    int keyTurnMode = 1;
    if	(app.gchr_move_type[num] == 9)	keyTurnMode = 2;

	int dis = sub_dis_get( app, app.gchr_x[num], app.gchr_y[num], app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx] );

		/* 移動処理する */
	if(app.gchr_x[num] != app.gchr_object_x[num] || app.gchr_y[num] != app.gchr_object_y[num] || app.gchr_old_z[num] != 0 || app.gchr_add_pru_cnt[num] != 0 || app.gchr_rot_add[num] != 0 || app.gchr_ang_idx[num] != 0 || move_char_exec_chk(app, moveChrIdx, num) != 0 || app.gchr_add_z[num] != 0)
	{

		// The character still has motion pending, so the script must not advance this frame;
		// think_flg is raised again below only when everything has settled.
		think_flg = 0;
		e_ret = gchr_move_add( app, num );
		app.gchr_stp_cnt[num]=0;

		// Applies only to the player, when it actually moved, no script lock is active and no
		// message is waiting; under the two sys_save settings and the select key, it clears
		// jidou_muki.
		if (num == app.plyIdx && e_ret!=0 && !Scr_lock_chk(app) && app.scr_msg_wait==0) {
            if(app.sys_save[KEY_DIR_ANA_ALL2] != 0){
                if(app.sys_save[KEY_DIR_14]>1 && (app.joyTrg & _KEY_DIR_SELECT)!=0 ) {
                    app.jidou_muki = -1;
                }
            }
        }



		// A pushed character that has reached its target re-enables the script step, so the push
		// handling further down runs in this same frame.
		if( app.pshChr == num && app.gchr_x[num]==app.gchr_object_x[num] && app.gchr_y[num]==app.gchr_object_y[num] ){
			sp_chr_hensu_set( app, num );
			think_flg = 1;
		}

		// Toggles gchr_add_pru between 3 and 0 and decrements the counter on every second frame.
		// With a count of 2 starting at 3, the values are 0, 3, 0, 0, so the effect lasts 2*count
		// frames. It is paused while flag 0x1000 is set.
		if(app.gchr_add_pru_cnt[num]!=0 && (app.gchr_flg[num]&0x1000)==0){
			if(app.gchr_add_pru[num]==0){
				app.gchr_add_pru_cnt[num]--;
				if(app.gchr_add_pru_cnt[num]==0)	app.gchr_add_pru[num] = 0;
				else								app.gchr_add_pru[num] = 3;
			}else{
				app.gchr_add_pru[num] = 0;
			}
		}

			/* -- 回転 -- */
		if	(app.gchr_rot_add[num]!=0) {
			// rot_add 1 and 3 turn counter to the direction order, and other values turn the other
			// way. Directions are 0 to 3, and the &3 below wraps -1 to 3.
			if(app.gchr_rot_add[num]==1 || app.gchr_rot_add[num]==3)	muki_add = -1;
			else														muki_add = 1;
			am = 0;
			// With a frame interval set, the character turns only on the frame where the counter
			// reaches the interval. With an interval of 4, it waits three frames and turns on the
			// fourth.
			if	(app.gchr_rot_add_frame[num]!=0) {
				am = 1;
				app.gchr_rot_add_frame_add[num]++;
				if	(app.gchr_rot_add_frame_add[num]>=app.gchr_rot_add_frame[num]) {
					am = 0;
					app.gchr_rot_add_frame_add[num]=0;
				}
			}
			if	(am == 0) app.gchr_muki[num] += (sbyte)muki_add;
			app.gchr_muki[num] &= 3;
			if	(app.gchr_talk_flg[num] != (sbyte)-1) app.gchr_talk_flg[num] = app.gchr_muki[num];
			// Values of 3 and above are never stopped here, so they keep spinning until a script
			// entry changes rot_add.
			if	(app.gchr_muki[num] == app.gchr_rot_muki[num] && app.gchr_rot_add[num]<3) {
				app.gchr_rot_add[num] = 0;
				app.gchr_rot_add_frame[num] = 0;
			}
		}

			/* -- 振り子 -- */
		if	(app.gchr_ang_idx[num]!=0) {
			// Steps the swing angle through 0 to 3 and counts one cycle each time it returns to 0.
			// A count of 2 with index 1 runs 1,2,3,0,1,2,3,0 and then stops, 8 frames in all.
			if	(app.gchr_ang_idx[num] == 1)	muki_add = 1;
			else								muki_add = -1;
			app.gchr_ang[num] += (sbyte)muki_add;
			app.gchr_ang[num] &= 3;
			if	(app.gchr_ang[num] == 0) {
				app.gchr_ang_cnt[num]--;
				if	(app.gchr_ang_cnt[num] <= 0) app.gchr_ang_idx[num] = 0;
			}
		}

			/* -- 移動する -- */
		move_char_exec( app, moveChrIdx, num );

		// gchr_old_z packs the hop as tens digit = row of pyon_spd_tbl (0 to 14) and ones digit =
		// number of bounces. The hop is skipped while the top bit of gchr_flg is set.
		if(app.gchr_old_z[num]!=0 && (app.gchr_flg[num]&int.MinValue)==0){
			c_num = app.gchr_old_z[num] / 10;
			kei_num = app.gchr_old_z[num] % 10;
			am=0;
			// A step happens only on frames where the counter was 0, which means once every
			// gchr_rot_add_frame frames (1 by default, so every frame).
			if (app.gchr_rot_add_frame_add[num] == 0) am = 1;
			app.gchr_rot_add_frame_add[num]++;
			if	(app.gchr_rot_add_frame_add[num] >= app.gchr_rot_add_frame[num])
				app.gchr_rot_add_frame_add[num]=0;
			if (am != 0) {
				if (app.gchr_bef_z[num]!=0) {
					if (app.gchr_bef_z[num] == 1) muki_add = -1;
					else muki_add = 1;
					app.gchr_muki[num] += (sbyte)muki_add;
					app.gchr_muki[num] &= 3;
				}
				// object_z acts as vertical velocity. For a hop encoded 23 (row 2 = {9,8}),
				// velocity goes 9 to 1 and z becomes 1; next it goes to -7, z drops below 0 and is
				// clamped, which leaves 2 bounces and encodes 22.
				app.gchr_object_z[num] -= pyon_spd_tbl[c_num][1];
				app.gchr_z[num] += app.gchr_object_z[num];
				if (app.gchr_z[num] <= 0) {
					app.gchr_z[num] = 0;
					kei_num--;
					// A ones digit of 0 or 1 gives a single landing before the hop is cleared, and
					// old_z becomes 0.
					if (kei_num>0) {
						app.gchr_object_z[num] = app.gchr_make_z[num];
					}else {
						c_num = kei_num=0;
						app.gchr_rot_add_frame_add[num] = 0;
					}
					app.gchr_old_z[num] = c_num*10 + kei_num;
				}
			}

		}else if(app.gchr_add_z[num]!=0){
			// Moves z by gchr_add_zspd per frame and shortens the last step so the total equals
			// gchr_add_z. For 10 at speed 4 the steps are 4, 4 and 2.
			am = app.gchr_add_z[num] - app.gchr_add_zspd[num];
			muki_add = app.gchr_add_zspd[num];
			if (muki_add > 0 && am < 0)	{
				muki_add = app.gchr_add_z[num];
				am = 0;
			}else if( muki_add < 0 && am > 0){
				muki_add = app.gchr_add_z[num];
				am = 0;
			}
			app.gchr_z[num] += muki_add;
			app.gchr_add_z[num] = am;
		}else if( moveChrIdx != -1 && app.gchr_x[num]==app.gchr_object_x[num] && app.gchr_y[num]==app.gchr_object_y[num] 
			&& app.gchr_add_pru_cnt[num]==0 ){
			if( app.gchr_rot_add[num]==0 || app.gchr_rot_add[num]>=3 ){
				if( app.gchr_ang_idx[num]==0 ){
					// On a moving floor that is displaced, the target is written into the current
					// script entry, so the waypoint read next yields the position the floor
					// carried the character to.
					mov_y_num = mov_yuka_ctrl_idx_get( app, num );
					if(mov_y_num!=-1){
						if(app.mov_yuka_x[mov_y_num] != 0 || app.mov_yuka_y[mov_y_num]!=0){
							app.move_pos_x[moveChrIdx][app.move_pos_idx[moveChrIdx]] = app.gchr_object_x[num];
							app.move_pos_y[moveChrIdx][app.move_pos_idx[moveChrIdx]] = app.gchr_object_y[num];
						}
					}
                    // The script is held back while a fade for this slot is still running.
                    if(move_char_exec_chk( app, moveChrIdx, num ) == 0){
						think_flg = 1;
					}
				}
			}
		}

		// The encounter check runs only for the player, at its target, and not on a moving floor.
		if( num == app.plyIdx && app.gchr_x[num] == app.gchr_object_x[num] && app.gchr_y[num] == app.gchr_object_y[num] && mov_yuka_chk( app, app.plyIdx ) == 0 ) {
			encounter_chk(app);
		}

	}

	/* ------------ 反応（移動できたとき） ------------ */
	if(think_flg>0 && (app.gchr_flg[num]&0x02)==0){

		/* 移動タイプ見ながら移動 */
		if( app.gchr_move_type[num]>=10 && app.gchr_move_type[num]<=KEY_DIR_SC_DN ){
			// Move types from 10 up to KEY_DIR_SC_DN drive the character every settled frame with
			// its stored direction and speed.
			gctrl_gchr_move( app, num, app.gchr_move_muki[num], 
						60, 1, app.gchr_spd[num],60 );
		}

		// Handles the end of a push. A facing of 1 becomes 0, and a character found at the target
		// starts an event, with its parameters passed through scr_flg[10] and scr_hensu[262] and
		// [264].
		if( app.pshChr == num ){
			if( app.gchr_muki[num] == 1 )	   app.gchr_muki[num] = 0;
			app.pshChr = -1;
			c_num = chr_idx_search( app, num, app.gchr_object_x[num], app.gchr_object_y[num],0);
			if( c_num != -1 ){
				app.scr_flg[10] = 2;
                
				// For gchr_spc 5 or 6, the value stored is 5 plus the image number's offset from
				// 83; image 85 gives 7.
				if(app.gchr_spc[num]==5 || app.gchr_spc[num]==6){
					int el = app.gchr_image_num[num]-83;
					app.scr_hensu[264] = (short)(5+el);
				}else{
					app.scr_hensu[264] = 3;
				}
                
				app.scr_hensu[262] = (short)num;
				if(Scr_event_go_chk(app, (short) c_num)) return 2;
			}
		}

		// Bit 0x200 is cleared on every settled frame before the script is read.
		app.gchr_flg[num] &= ~0x200;

		/* 移動先かどうかのチェック */
		if( moveChrIdx != -1 && mov_yuka_chk( app, num) == 0) {
			// A nonzero wait counts down one per settled frame before the next entry is read.
			if (app.move_wait_time[moveChrIdx] > 0) {
				app.move_wait_time[moveChrIdx]--;
			}else if(app.move_pos_idx[moveChrIdx] < app.move_pos_cnt[moveChrIdx]) {
				int set_flg = 0;
				// Consumes every consecutive entry whose wait is -1. Each of these only sets up a
				// gchr_fuk effect from the entry's alpha values and then moves the cursor on.
				do{
					am = 0;
					short wait_move_tblv = (short)(app.move_wait[moveChrIdx][app.move_pos_idx[moveChrIdx]]);
					if(wait_move_tblv == -1) {
						am = 1;
						app.gchr_fuk[num] = app.move_alpha[moveChrIdx][app.move_pos_idx[moveChrIdx]];
						app.gchr_fuk_mode[num] = -4;
						app.gchr_fuk_move_cnt[num] = (int)KEY_DIR_SC_UP;
						app.gchr_fuk_life_time[num] = app.move_alpha_time[moveChrIdx][app.move_pos_idx[moveChrIdx]];
                        
						app.move_pos_idx[moveChrIdx]++;
						if(app.move_pos_idx[moveChrIdx] >= app.move_pos_cnt[moveChrIdx]) am = 0;
					}
				}while(am!=0);

				// If the -1 entries ran to the end, this call returns without killing or looping;
				// the next call reaches the loop or kill branch.
				if(app.move_pos_idx[moveChrIdx] >= app.move_pos_cnt[moveChrIdx]){
					return e_ret;
				}

				app.gchr_object_x[num] = app.move_pos_x[moveChrIdx][app.move_pos_idx[moveChrIdx]];
				app.gchr_object_y[num] = app.move_pos_y[moveChrIdx][app.move_pos_idx[moveChrIdx]];
				if (num == app.plyIdx) {
					app.ply_old_x = app.gchr_object_x[num];
					app.ply_old_y = app.gchr_object_y[num];
				}
				// msg_bust_clr_flg is raised only when the new entry actually moves the character.
				if(app.gchr_object_x[num] != app.gchr_x[num] || app.gchr_object_y[num] != app.gchr_y[num] ) msg_bust_clr_flg = 1 ;
				// A jump entry teleports the character at once and resets its draw offsets. For
				// the player, it may also request a save and refresh the map name.
				if( app.move_jmp[moveChrIdx][app.move_pos_idx[moveChrIdx]]!=0){
					app.gchr_x[num] = app.move_pos_x[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					app.gchr_y[num] = app.move_pos_y[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					app.gchr_ofy_tim[num] = 0;
					app.gchr_ofy[num] = app.gchr_ofs_x[num] = app.gchr_ofs_y[num] = 0;
					gctrl_play_pos_set( app, num );
					if(num == app.plyIdx && app.scr_hensu[422]==0) app.q_save_flg = true;
					c_num = v2_chr_view_chk( app,  num );
					if (c_num != -1) {
						// Landing outside the bounds of the view region found for the character
						// clears scr_flg[KEY_DIR_SC_DN] before the view is changed.
						if (app.v2_scr_min_x[c_num] > app.gchr_x[num] || app.v2_scr_max_x[c_num] <app.gchr_x[num]
							|| app.v2_scr_min_y[c_num] > app.gchr_y[num] || app.v2_scr_max_y[c_num] <app.gchr_y[num]) {
							app.scr_flg[KEY_DIR_SC_DN] = 0;
						}
						char_view_change(app,  num );
						set_flg = 1;
					}
					if(num == app.plyIdx) map_name_idx2_reset(app);
				}


				/* ------------ 向きと速度 ------------ */
				app.gchr_spd[num] = app.move_spd[moveChrIdx][app.move_pos_idx[moveChrIdx]];
				app.gchr_ang[num] = app.move_ang[moveChrIdx][app.move_pos_idx[moveChrIdx]];
                if( (app.gchr_flg[num]&0x80)==0 || (app.gchr_flg2[num]&0x08)!=0 ){
					// Facing 127 means face toward the new target, computed by ptn_sub_deg_get. It
					// is done only when the character will actually move, not after a jump or onto
					// its own tile.
					if(app.move_muki[moveChrIdx][app.move_pos_idx[moveChrIdx]] == 127) {
						if(app.gchr_x[num] != app.move_pos_x[moveChrIdx][app.move_pos_idx[moveChrIdx]] || 
							app.gchr_y[num] != app.move_pos_y[moveChrIdx][app.move_pos_idx[moveChrIdx]]) {


							int chrMuki = ptn_sub_deg_get(app,  app.gchr_x[num], app.gchr_y[num],
							 	app.gchr_object_x[num], app.gchr_object_y[num],app.gchr_muki[num]);
							app.gchr_muki[num] = (sbyte)chrMuki;
							if(app.gchr_talk_flg[num] != -1) app.gchr_talk_flg[num] = app.gchr_muki[num];
							gctrl_play_muki_set(app, num);
							set_flg = 1;
						}
					}else {

						app.gchr_muki[num] = app.move_muki[moveChrIdx][app.move_pos_idx[moveChrIdx]];
						if(app.gchr_talk_flg[num] != -1) app.gchr_talk_flg[num] = app.gchr_muki[num];

						gctrl_play_muki_set(app, num);
						set_flg = 1;
					}
				}
				// This wait is counted down before the next entry is applied.
				app.move_wait_time[moveChrIdx] = app.move_wait[moveChrIdx][app.move_pos_idx[moveChrIdx]];

				/* ------------ flgの変更 ------------ */
				if(app.move_flg_set[moveChrIdx][app.move_pos_idx[moveChrIdx]] != 0) {
		    		app.gchr_flg[num] |= app.move_flg_set[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					// Setting the KEY_DIR_18 bit also calls set_hit_atr at the character's old
					// cell with false.
					if( (app.move_flg_set[moveChrIdx][app.move_pos_idx[moveChrIdx]]&KEY_DIR_18)!=0) {
						set_hit_atr( app, app.gchr_old_x[num], app.gchr_old_y[num],app.gchr_atr_size_x[num],app.gchr_atr_size_y[num], false );
						set_flg = 1;
					}
				}
				if(app.move_flg_clr[moveChrIdx][app.move_pos_idx[moveChrIdx]] != 0) {
					app.gchr_flg[num] &= ~ app.move_flg_clr[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					set_flg = 1;
				}
				
				/* -- ぴょん -- */
				if( app.move_pyon_cnt[moveChrIdx][app.move_pos_idx[moveChrIdx]] != 0 ){
					app.gchr_old_z[num] = app.move_pyon_cnt[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					c_num = app.gchr_old_z[num] / 10;
					// Starts the hop with the row's initial speed, and keeps a copy in gchr_make_z
					// so each bounce can restart from it.
					app.gchr_object_z[num] = app.gchr_make_z[num] = pyon_spd_tbl[c_num][0];
					// gchr_bef_z gives the hop's turn direction: 1 turns one way, and any other
					// nonzero value turns the other way.
					app.gchr_bef_z[num] = app.move_pyon_rot[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					app.gchr_rot_add_frame[num] = 1;
					app.gchr_rot_add_frame_add[num] = 0;

					if(app.move_pyon_rot_frame[moveChrIdx][app.move_pos_idx[moveChrIdx]] != 0){
						app.gchr_rot_add_frame[num] = app.move_pyon_rot_frame[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					}
					set_flg = 1;
				}else if( app.move_pyon_rot[moveChrIdx][app.move_pos_idx[moveChrIdx]] != 0 ){
					if( app.move_pyon_rot[moveChrIdx][app.move_pos_idx[moveChrIdx]]!=5){
						//5は止まる
						app.gchr_rot_add[num] = app.move_pyon_rot[moveChrIdx][app.move_pos_idx[moveChrIdx]];
                    }else{
						app.gchr_rot_add[num] = 0;
                    }
					// The rotation target is the current facing, so a stopping rotation makes a
					// full turn back to where it started. Value 2 from facing 0 turns 1,2,3,0 and
					// stops.
					if(app.gchr_talk_flg[num] != -1) {
						app.gchr_rot_muki[num] = app.gchr_talk_flg[num];
						app.gchr_muki[num] = app.gchr_talk_flg[num];
					}else {
						app.gchr_rot_muki[num] = app.gchr_muki[num];
					}
					app.gchr_rot_add_frame[num] = 0;
					if(app.move_pyon_rot_frame[moveChrIdx][app.move_pos_idx[moveChrIdx]] != 0) {
						app.gchr_rot_add_frame[num] = app.move_pyon_rot_frame[moveChrIdx][app.move_pos_idx[moveChrIdx]];
						// Presetting the counter to the interval makes the first turn happen on
						// the very next frame instead of after a full interval.
						app.gchr_rot_add_frame_add[num] = app.gchr_rot_add_frame[num];
					}
					set_flg = 1;
				}
				/* -- 表示オフセット -- */
				if( app.move_draw_ofx[moveChrIdx][app.move_pos_idx[moveChrIdx]]!=0 ){
					// Offsets accumulate across entries rather than being replaced.
					app.gchr_ofs_x[num] += app.move_draw_ofx[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					set_flg = 1;
				}
				if( app.move_draw_ofy[moveChrIdx][app.move_pos_idx[moveChrIdx]]!=0 ){
					app.gchr_ofs_y[num] += app.move_draw_ofy[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					set_flg = 1;
				}
                /* -- ふりこ -- */
				if( app.move_ang_cnt[moveChrIdx][app.move_pos_idx[moveChrIdx]]!=0 ){
					// Swing direction is reversed when the entry's angle is 3, and the angle
					// restarts from 0 regardless of the value set above.
					app.gchr_ang_cnt[num] = app.move_ang_cnt[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					app.gchr_ang_idx[num] = 1;
					if(app.move_ang[moveChrIdx][app.move_pos_idx[moveChrIdx]]==3)
						app.gchr_ang_idx[num] = 2;
					app.gchr_ang[num] = 0;
					set_flg = 1;
				}

				if( app.move_pru_cnt[moveChrIdx][app.move_pos_idx[moveChrIdx]]!=0 ){
					app.gchr_add_pru_cnt[num] = app.move_pru_cnt[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					app.gchr_add_pru[num] = 3;
					set_flg = 1;
				}
				if( app.move_alpha[moveChrIdx][app.move_pos_idx[moveChrIdx]]!= -1 ) {
					t_obj = app.move_alpha[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					t_spd = app.move_alpha_time[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					app.move_alpha_spd[moveChrIdx]=0;
					// A time of 0 or less applies the alpha at once. Otherwise the gap is scaled
					// up by the KEY_DIR_SC_UP shift and divided by the time. Going from 0 to 64
					// over time 8 gives a speed of one eighth of the scaled gap, and
					// move_char_exec reaches the target on its eighth step. No fade starts when
					// the alpha already matches.
					if(t_spd<=0) {
						app.gchr_alpha[num] = (sbyte) t_obj;
					}else {
						if(app.gchr_alpha[num]!=(sbyte)t_obj) {
							app.move_alpha_obj[moveChrIdx] = t_obj<< KEY_DIR_SC_UP;
							app.move_alpha_now[moveChrIdx] = app.gchr_alpha[num]<< KEY_DIR_SC_UP;
							app.move_alpha_spd[moveChrIdx] = (app.move_alpha_obj[moveChrIdx]-app.move_alpha_now[moveChrIdx])/
							t_spd;
							set_flg = 1;
						}
					}
				}
				if( app.move_blend_add[moveChrIdx][app.move_pos_idx[moveChrIdx]]!=-1 ) {
					// Same scheme as the alpha fade, applied to the additive blend count; the
					// blend number is kept in move_blend_add_base for move_char_exec to apply.
					app.move_blend_add_base[moveChrIdx] = app.move_blend_add[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					t_spd = app.move_blend_add_time[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					app.move_blend_add_cnt_max[moveChrIdx] = app.move_blend_add_cnt[moveChrIdx][app.move_pos_idx[moveChrIdx]]<<KEY_DIR_SC_UP;
					app.move_blend_add_cnt_now[moveChrIdx] = 0;
					app.move_blend_add_spd[moveChrIdx]=0;
					if(t_spd<=0) {
						app.gchr_blend_add_cnt[num] = app.move_blend_add_cnt[moveChrIdx][app.move_pos_idx[moveChrIdx]];
						app.gchr_blend_add_num[num] = app.move_blend_add[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					}else {
						app.move_blend_add_cnt_now[moveChrIdx] = app.gchr_blend_add_cnt[num]<<KEY_DIR_SC_UP;
						app.move_blend_add_spd[moveChrIdx] = (app.move_blend_add_cnt_max[moveChrIdx] - (app.gchr_blend_add_cnt[num]<<KEY_DIR_SC_UP))/
														t_spd;
						set_flg = 1;
					}
				}
				// Starts a vertical shift that is played out by the gchr_add_z branch above.
				if( app.move_pos_z[moveChrIdx][app.move_pos_idx[moveChrIdx]]!= 0 ) {
					app.gchr_add_z[num] = app.move_pos_z[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					app.gchr_add_zspd[num] = app.move_zspd[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					set_flg = 1;
				}
				// Effects are skipped while scr_flg[136] is 2. Effect type 17 packs bytes 6, 5 and
				// 3 into one 24-bit value. Types 11 and 12 build 16-bit values with bytes 6 and 5
				// as the high bytes; bytes 3=0x34 and 6=0x12 give 0x1234.
				if(app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][0] != 0 && app.scr_flg[136]!= 2){
					if( (app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][0]&0xFF) == 17){
						pru_add =  (app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][6] & 0xFF)<<16 |
						(app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][5] & 0xFF) << 8 | 
						(app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][3] & 0xFF);
						speed = app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][2] & 0xFF;
					}else
						if( (app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][0]&0xFF) == 12 
							|| (app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][0]&0xFF) == 11 ){

							pru_add =  (app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][3] & 0xFF) |
							(app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][6] & 0xFF) <<8;
							speed = (app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][2] & 0xFF) | 
							(app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][5] & 0xFF)<<8;

						}else{
							pru_add =  app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][3] & 0xFF;
							speed = app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][2] & 0xFF;
						}

					efe_set(app, (app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][0]&0xFF),
						(app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][1] & 0xFF), 
						speed,
						pru_add,(app.move_efe_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][4] & 0xFF));
				}
				// A first sound parameter of 99 means no sound.
				if(app.move_snd_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][0] != 99 ){
					scr_snd_req(app,  (app.move_snd_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][0]&0xFF), (app.move_snd_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][1]&0xFF));
				}

			    /* -- kubifuri -- */
				if( app.move_kubifuri_cnt[moveChrIdx][app.move_pos_idx[moveChrIdx]]>0 ){
					app.gchr_image_num[num] = app.move_kubifuri_img[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					app.gchr_kubifuri_cnt[num] = app.move_kubifuri_cnt[moveChrIdx][app.move_pos_idx[moveChrIdx]];
					app.gchr_kubifuri_wait[num] = app.move_kubifuri_wait[moveChrIdx][app.move_pos_idx[moveChrIdx]];
				}

                /* -- flag変更 -- */
				for(i=0; i<1;i++){
					// Only the first slot is read, and -1 in a slot means nothing to set.
					if(app.move_fset_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][i][0] != -1){
						scr_flg_set(app,  app.move_fset_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][i][0], 
							   app.move_fset_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][i][1]);
					}
					if(app.move_hset_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][i][0] != -1){
						scr_hensu_set(app,  app.move_hset_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][i][0], 
							   app.move_hset_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][i][1]);
					}
				}

                /* -- コマンド -- */
                for(i=0; i<1; i++){
                  short command_i = app.move_cmd_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][i][0];
                  // Command 0x56 starts vibration with the entry's parameter; other command codes
                  // are ignored.
                  switch(command_i) {
				  case 0x56:
				    vib_time_set(app, app.move_cmd_para[moveChrIdx][app.move_pos_idx[moveChrIdx]][i][1]);
                    break;
				  default:
				    break;
                  }
                }

				/* ------------　次　ここまで ------------ */

				app.move_pos_idx[moveChrIdx]++;

				// When the last entry changed nothing, waits nothing, does not loop and the
				// character is already at its target, the slot is released right away.
				if( set_flg==0 && app.move_lop_flg[moveChrIdx] == 0 && app.move_wait_time[moveChrIdx] == 0
						&& app.move_pos_idx[moveChrIdx] >= app.move_pos_cnt[moveChrIdx]) {
					if( app.gchr_object_x[num] == app.gchr_x[num] && app.gchr_object_y[num] == app.gchr_y[num]) {
						move_chr_kill( app, num );
					}
				}
				// Only one script entry is applied per call.
				return e_ret;
			}else if( app.move_lop_flg[moveChrIdx] != 0 ){
				/* ------------loop------------ */
				app.move_pos_idx[moveChrIdx]=0;
			}else{
				/* 移動しているキャラの登録を解除する */
				move_chr_kill( app, num );
			}
		}
	}

	return e_ret;
}


// -------------------------------------------------
//
//	ゲーム管理　キャラ移動
//
// -------------------------------------------------
    int move_char_exec_chk( gameSystem.GameLib app, int moveChrIdx, int num )
{
	int	gmove_ret = 0;

	// Returns 1 while an alpha or blend fade is running for the slot, and 0 for no slot (-1) or no
	// fade.
	if(moveChrIdx!=-1){
		if( app.move_alpha_spd[moveChrIdx] != 0 ) {
			return 1;
		} else if( app.move_blend_add_spd[moveChrIdx] != 0 ) {
			return 1;
		}
	}
	return gmove_ret;
}
    
    /// <summary>
    /// Steps the slot's fade by one frame and writes the scaled-down result to the character. Only
    /// the alpha fade runs while it is active; a blend fade waits until the alpha fade has
    /// finished.
    /// </summary>
    void move_char_exec( gameSystem.GameLib app, int moveChrIdx, int num )
{
	if(moveChrIdx!=-1){
		if( app.move_alpha_spd[moveChrIdx] != 0 ) {
			app.move_alpha_now[moveChrIdx] += app.move_alpha_spd[moveChrIdx];
			// Clamps at the target in whichever direction the fade runs, and zeroes the speed so
			// move_char_exec_chk reports the fade as finished.
			if( (app.move_alpha_spd[moveChrIdx]<0 && app.move_alpha_now[moveChrIdx]<=app.move_alpha_obj[moveChrIdx]) || 
				(app.move_alpha_spd[moveChrIdx]>0 && app.move_alpha_now[moveChrIdx]>=app.move_alpha_obj[moveChrIdx]) ){
				app.move_alpha_now[moveChrIdx] = app.move_alpha_obj[moveChrIdx];
				app.move_alpha_spd[moveChrIdx]=0;
			}
			// Divides the scaled value by 4096 to get the alpha shown; the fraction is truncated
			// by the cast.
			app.gchr_alpha[num] = (sbyte) (app.move_alpha_now[moveChrIdx] / 4096.0f);
		}
		else if( app.move_blend_add_spd[moveChrIdx] != 0 ) {
			// The blend count is scaled and clamped the same way as alpha, and the blend number is
			// applied on every step.
			app.move_blend_add_cnt_now[moveChrIdx] += app.move_blend_add_spd[moveChrIdx];
			if( (app.move_blend_add_spd[moveChrIdx]<0 && app.move_blend_add_cnt_now[moveChrIdx]<=app.move_blend_add_cnt_max[moveChrIdx]) || 
				(app.move_blend_add_spd[moveChrIdx]>0 && app.move_blend_add_cnt_now[moveChrIdx]>=app.move_blend_add_cnt_max[moveChrIdx]) ){
				app.move_blend_add_cnt_now[moveChrIdx] = app.move_blend_add_cnt_max[moveChrIdx];
				app.move_blend_add_spd[moveChrIdx]=0;
			}
			app.gchr_blend_add_cnt[num] = (sbyte)(app.move_blend_add_cnt_now[moveChrIdx] / 4096.0f);
			app.gchr_blend_add_num[num] = app.move_blend_add_base[moveChrIdx];
		}
	}
}
}
