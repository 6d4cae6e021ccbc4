/*
 * Runs a tournament cup selection screen and a scrolling message history. tougijyou_ctrl moves
 * app.selGrp through four stages: cup type (0), grade (1), a yes/no confirmation (2) and a notice
 * shown when the stored amount is too low (3). tougijyou_draw renders whichever stage selGrp
 * holds, and both methods read the same selEqu, selMnu and selAsk indexes. Confirming with enough
 * funds writes the cup and grade into app.scr_hensu, sets script flags and deducts the fee.
 * msg_rireki_set appends lines to a 150-line history, rireki_init scrolls it to the newest page,
 * and rireki_draw draws it and scrolls it by drag, fling, analog bar or keys.
 */
using System;

// = SYSTEM =  ***************************************************************
public partial class gameSystem {
	// Fields first used in this file (their declarations were missing).
	// The two answers of the yes/no choices; entry 1 is the one that goes ahead (the quit button).
	string[] ask_str = { "No", "Yes" };
	
	/*----- 共通変数 ------------------*/
	
    int[] drag_start_y=new int[7];		// 指を移動した距離
    int[] drag_wait=new int[7];	        // ドラッグ時くっつくまでの判定用

    /// <summary>
    /// Rows are indexed selEqu*3+selMnu. Column 0 is the cup level passed to chk_tougijyou_souki
    /// and shown through text no544. Column 1 is the entry fee, compared with scr_hensu 469 and
    /// then subtracted.
    /// </summary>
    int[,]   tougijyou_info_tbl;
    // Choice-button rows {left offset, width, step} inside the 944-wide dialog window (x 8). The
    // game's numbers are not in the sources: row r holds r + 1 buttons, centred, the two-button
    // row as the quit and yes/no dialogs use it.
    short[,] sel_btn_pos_tbl = { { 372, 200, 0 }, { 132, 300, 380 }, { 142, 200, 230 }, { 27, 200, 230 } };
    /// <summary>
    /// Holds three names per cup and grade, read at selEqu*9+selMnu*3+row.
    /// </summary>
    string[] tougijyou_emy_grp_name;
    /// <summary>
    /// Holds the base coin reward per cup and grade (index selEqu*3+selMnu), multiplied in
    /// tougijyou_draw by a held-item factor.
    /// </summary>
    short[]  tougijyou_syouhin_coin_num;
    string[] tougijyou_jyouken_list;

/// <summary>
/// Runs once per frame and acts on the stage in app.selGrp. A touch release that lands on the entry
/// already under the cursor sets lr_flg, which then counts the same as pressing select.
/// </summary>
void tougijyou_ctrl( GameLib app )
{
    int join_old,dat2;
    bool lr_flg=false;
    app.cptDrw |= 0x40000;

    if( app.selGrp == 0 ){      // 闘技杯の種類
        // Only acts when no joyCnt bit in 0x4c9 is held and a soft key in 0x7c000 was just
        // released; get_sc_key_idx turns that key into a row index. In touch mode, tapping a new
        // row also confirms it in the same frame.
        if((app.joyCnt & 0x4c9) == 0 && (app.joyOldOffTrg & 0x7c000) != 0 ){
            join_old=get_sc_key_idx( (app.joyOldOffTrg & 0x7c000) );
            if( app.selEqu != join_old ){
                app.selEqu = join_old;
                sel_ctrl_init( app,0,app.selEqu, app.selMax );
                if( touch_mode == 0 ){
                    snd_req_sub( app,KEY_DIR_9,1 );
                }else{
                    lr_flg=true;
                }
            }else{
                lr_flg=true;
            }
        }
        // Backing out stores 99 in scr_hensu[269] rather than a cup index, unlike the confirm
        // path, which stores selEqu there.
        if( (app.joyTrg&_KEY_DIR_SOFT1) != 0 ){
            snd_req_sub( app,KEY_DIR_10,1 );
            app.scr_hensu[269]=99;
            app.scr_hensu[437]=1;
            app.scr_hensu[438]=0;
            app.not_flip_cnt = 1;
            image_delete( app,KEY_DIR_SHARP );
        }
        else if( (app.joyTrg&_KEY_DIR_SELECT) != 0 || lr_flg == true ){
            // Cup 0 is always open. Cup n needs scr_flg[0x7a+(n-1)*3] set, so cup 2 checks 0x7d. A
            // locked cup ignores select without any sound.
            if( app.selEqu==0 || app.scr_flg[ 0x7a + (app.selEqu-1)*3 ] != 0 ){
                snd_req_sub( app,KEY_DIR_10,1 );
                app.selGrp++;
                app.selMnu=0;
                sel_ctrl_init( app,1,app.selMnu, 3 );
            }
        }else{
            join_old = app.selEqu;
            app.selEqu = sel_ctrl( app );
        }
    }
    else if( app.selGrp == 1 ){
        if( (app.joyCnt & 0x4c9) == 0 && (app.joyOldOffTrg & 0x1c000) != 0 ){
            join_old=get_sc_key_idx( (app.joyOldOffTrg & 0x1c000) );
            if( app.selMnu != join_old ){
                app.selMnu = join_old;
                sel_ctrl_init( app,1,app.selMnu, app.selMax );
                snd_req_sub( app,KEY_DIR_9,1 );
            }else{
                lr_flg=true;
            }
        }
        if( (app.joyTrg&_KEY_DIR_SOFT1) != 0 ){
            snd_req_sub( app,KEY_DIR_10,1 );
            app.selGrp--;
            // Rebuilds the cup list with the same length rule the drawing uses: 4 entries when
            // scr_flg[0x80] is set, otherwise 3.
            if( app.scr_flg[0x80] != 0 ){
                dat2 = 4;
            }else{
                dat2 = 3;
            }
            sel_ctrl_init( app,0,app.selEqu,dat2 );
        }
        else if( (app.joyTrg&_KEY_DIR_SELECT) != 0 || lr_flg == true ){
            // Grade 0 is always allowed. Grade g of cup c checks
            // scr_flg[KEY_ALL_WORK_IDX+c*3+g-1]; for example, cup 1, grade 2 checks
            // KEY_ALL_WORK_IDX+4.
            if( app.selMnu == 0 || app.scr_flg[ KEY_ALL_WORK_IDX + app.selEqu*3 + app.selMnu - 1 ] != 0 ){
                snd_req_sub( app,KEY_DIR_10,1 );
                app.selGrp++;
                app.selAsk=0;
                // The confirmation cursor starts on entry 0, the "No" answer.
                sel_ctrl_init( app,1,app.selAsk, 2 );
            }
        }else{
            join_old = app.selMnu;
            app.selMnu = sel_ctrl( app );
        }
    }
    else if( app.selGrp == 3 ){
        // The notice closes on select or on release of _KEY_DIR_0, returning to the grade stage
        // with its cursor kept.
        if( ( app.joyTrg&_KEY_DIR_SELECT) != 0 || (app.joyOldOffTrg&_KEY_DIR_0 )!=0 ){
            snd_req_sub( app,KEY_DIR_10,1 );
            app.sftKeyChg = 3;
            app.selGrp = 1;
            sel_ctrl_init( app,1,app.selMnu, 3 );
        }
    }
    else{
        if( (app.joyCnt & 0x4c9) == 0 && (app.joyOldOffTrg & 0xc000) != 0 ){
            join_old=get_sc_key_idx( (app.joyOldOffTrg & 0xc000) );
            if( app.selAsk != join_old ){
                app.selAsk = join_old;
                sel_ctrl_init( app,1,app.selAsk, 2 );
                if( touch_mode == 0 ){
                    snd_req_sub( app,KEY_DIR_9,1 );
                }else{
                    lr_flg=true;
                }
            }else{
                lr_flg=true;
            }
        }
        if( (app.joyTrg&_KEY_DIR_SOFT1) != 0 || (app.joyTrg&_KEY_DIR_SELECT) != 0 || lr_flg == true ){
            if( (app.joyTrg&_KEY_DIR_SOFT1) != 0 ){
                snd_req_sub( app,KEY_DIR_10,1 );
            }
            else{
                snd_req_sub( app,KEY_DIR_10,1 );
            }
            // SOFT1 or the "No" answer both step back one stage to the grade list.
            if( (app.joyTrg&_KEY_DIR_SOFT1) != 0 || app.selAsk==0  ){
                app.selGrp--;
                sel_ctrl_init( app,1,app.selMnu, 3 );
            }
            else{
                // The stored value read at scr_hensu 469 must reach the fee in column 1; when it
                // falls short, nothing is written and stage 3 shows the notice.
                if( sint_get( app,app.scr_hensu,469 ) >= tougijyou_info_tbl[app.selEqu*3 + app.selMnu,1] ){
                    app.scr_hensu[269]=(short)app.selEqu;
                    app.scr_hensu[270]=(short)app.selMnu;
                    app.scr_hensu[437]=1;
                    app.scr_hensu[438]=0;
                    app.scr_flg[0x8e]=2;
                    app.scr_hensu[9]=0;
					
					// scr_flg[0xc8] becomes 1 when the party average is within the cup's margin of
					// the chosen level, and 0 otherwise.
					app.scr_flg[0xc8] = (sbyte)(
						chk_tougijyou_souki(
							app,
							tougijyou_info_tbl[app.selEqu*3 + app.selMnu,0],  // 闘技杯のレベル
							app.selEqu						                  // 闘技杯のタイプ(銅/銀/金)
						) ? 1 : 0);
					
                    // The fee is passed as a negative amount, so it is deducted only after the
                    // check above has passed.
                    hen_gold_add( app, tougijyou_info_tbl[app.selEqu*3 + app.selMnu,1] * -1 );

                    app.not_flip_cnt = 1;
                    image_delete( app,KEY_DIR_SHARP );
                }
                else{
                    app.sftKeyChg=0;
                    app.selGrp=3;
                }
            }
        }else{
            app.selAsk = sel_ctrl( app );
        }
    }
}

/// <summary>
/// Adds scr_hensu[899+i]+1 for each of the six slots whose scr_hensu[430+i] is not negative, then
/// takes the integer average over those slots. The result is true when that average is at most
/// level plus 10 for cup 0, or level plus 5 otherwise. Example: values 19 and 29 average (20+30)/2
/// = 25, so level 20 in cup 1 gives true.
/// </summary>
bool chk_tougijyou_souki( GameLib app, int level, int cup )
{
	int sankasha=0,n=0,add=5;
	
	if(cup==0){
		add = 10;
	}
	
	for(int i=0;i<(6);i++){
		if(app.scr_hensu[430+i] >= 0 ){
			sankasha += app.scr_hensu[ (899+i) ] + 1;
			n++;
		}
	}
	
	sankasha/=n;
	
	if(sankasha <= level + add){
		return true;
	}
	
	return false;
}

/// <summary>
/// Draws the stage in app.selGrp using the same tables and unlock flags as tougijyou_ctrl. Stages 2
/// and 3 are drawn over the full grade screen.
/// </summary>
void tougijyou_draw( GameLib app )
{
    int yy,x,mode,ofl,lp,mode_sv;
    string str;
    int idx=0;

    string[] chr_name   ={GTEXT.TEXT.no532, GTEXT.TEXT.no533, GTEXT.TEXT.no534, GTEXT.TEXT.no535};
    int[] syousai_cor   ={0xffa200,0xff7800,0xff3000};
    int[] no_name_ptn   ={83,84,85,86};
    int[] no_name_cur   ={511,512,513,514};
    __setColor(  app,0xffffff );
    if( app.selGrp == 0 ){
        back_mesh_draw(app);
        msg_window_draw( app, -screen_ofx,490+screen_ofy,0 );
        setFont( 0,KEY_DIR_12 );
        drawString_sub( app,GTEXT.TEXT.no536,-screen_ofx+KEY_ALL_WORK_IDX,490+screen_ofy+KEY_DIR_11, 0 );
        setFont( 0,KEY_DIR_6 );
    }else{
		draw_menu_back( app );
    }

    if( app.selGrp == 0 ){

        // The fourth cup row exists only when scr_flg[0x80] is set, matching the list length in
        // tougijyou_ctrl.
        lp   = 4;
        if( app.scr_flg[0x80] == 0 ){
            lp = 3;
        }
        int ww2    = KEY_DIR_ANA_ALL3;
        int hh2    =  74;
        int x2     = 860;
        int y2     = 400;
        int color2 = KEY_DIR_2;
        int intv2  = 92;
        // Centres the rows around y 274. With 3 rows, sx2 = 200+74-138 = 136; with 4 rows it is
        // 90. Each row sits 92 below the one before it.
        int sx2    = y2/2+hh2 - intv2*lp/2;
        
        window_draw( app,ww2,hh2,x2,y2,color2, 0,100,100 );
        for( idx=0;idx<lp; idx++ ){
        	int alpha   = 2048;
            int alph    = 100;
            int sel_no  = idx+14;
            if( idx == app.selEqu ){
                alpha |= 0x100000;
            }
            // Locked cups use the same flag test as tougijyou_ctrl and are drawn at half alpha, in
            // grey, with sel_no 0.
            if( idx != 0 && app.scr_flg[ 0x7a + (idx-1)*3 ] == 0 ){
                alph   /= 2;
                __setColor( app,0x949494 );
                sel_no  = 0;
            }
            int ww3  =  88+ww2;
            int hh3  =  sx2 + idx * intv2;
            int x3   = 680;
            int y3   =  80;
            // The offset returned by draw_win_cur_area is added to the row position so the
            // patterns move with the window.
            ofl      = draw_win_cur_area( app,ww3,hh3,x3,y3,alpha,3, alph,sel_no );
            ww3     += ofl;
            hh3     += ofl;
            // Centres the cup name on x 480 by subtracting half of the pattern's width.
            draw_ptn( app,no_name_cur[idx],480-get_ptn_width( app,no_name_cur[idx] )/2+ofl,hh3+22 );
            draw_ptn( app,no_name_ptn[idx],ww3+34,hh3+8 );
            draw_ptn( app,no_name_ptn[idx],ww3+34+550,hh3+8 );
        }
    }
    else{
        int ww3     = KEY_DIR_ANA_ALL;
        int hh3     =  60;
        int x3      = 860;
        int y3      = 410;
        int color3  = KEY_DIR_2;
        window_draw( app,ww3,hh3,x3,y3,color3, 0,100,100 );

        window_draw( app,190,KEY_DIR_12,580,60,KEY_DIR_2, 0,100,100 );
        draw_ptn( app,no_name_cur[app.selEqu],480-get_ptn_width( app,no_name_cur[app.selEqu] )/2,KEY_DIR_12+10 );

        setFont( 0,KEY_DIR_6 );
        int emy_x   = ww3+110;
        int emy_y   = hh3+76;
        string emy_name;
        for( idx=0;idx<3;idx++ ){
            int ey  = emy_y+60*idx;
            // For example, cup 1, grade 2, row 0 reads entry 9+6+0 = 15.
            emy_name = tougijyou_emy_grp_name[app.selEqu*3*3 + app.selMnu*3 + idx];
            window_draw( app,emy_x,ey,640,40,SYS_KEY_BUTTON_ON, 0,100,100 );
            __setColor( app,syousai_cor[idx] );
            drawString_sub( app,chr_name[idx],emy_x+32,ey+8, 0 );
            drawString_sub( app,emy_name,emy_x+152,ey+8, 0 );
            drawString_sub( app,GTEXT.TEXT.no537,emy_x+512,ey+8, 0 );
        }

        ww3        += 0x5a;
        hh3        += 0x10a;
        x3          = 680;
        y3          =  100;
        color3      = KEY_DIR_18;
        window_draw( app,ww3,hh3,x3,y3,color3, 0,100,100 );
        ww3        += KEY_DIR_30;
        hh3        +=  14;
        x3          = 300;
        y3          =  30;
        color3      = 0x100;
        int color6  =  4;
        int color7  =  3;
        __setColor( app, 0xffffff );
        window_draw( app,ww3,hh3,x3,y3,color3, 0,100,100 );
        drawString_sub( app,GTEXT.TEXT.no538,ww3+color6,hh3+color7, 0 );
        __setColor( app, 0xffffff );
        draw_ptn_sub( app,236,ww3+KEY_ALL_WORK_IDX,hh3-1,100,100,0 );
        
        // The multiplier is the held count of item 376 plus one, capped at 4. With a base of 100,
        // holding 2 shows 300 and holding 5 shows 400.
        int hit=get_have_item_num( app, 376, 1)+1;
        if(hit>4){
        	hit=4;
        }
        yy          = tougijyou_syouhin_coin_num[app.selEqu*3 + app.selMnu] * hit;
        drawString_sub( app,String.Format(GTEXT.TEXT.no539,yy),ww3+color6+150,hh3+color7, 0 );
        hh3        += 42;
        x3          = 590;
        window_draw( app,ww3,hh3,x3,y3,color3, 0,100,100 );
        drawString_sub( app,GTEXT.TEXT.no540,ww3+color6,hh3+color7, 0 );
        __setColor( app, 0xffffff );
        drawString_sub( app,tougijyou_jyouken_list[app.selEqu*3 + app.selMnu],ww3+color6+KEY_ALL_WORK_IDX,hh3+color7, 0 );

        // Pattern 515 is drawn twice, at x 48 and x 778, once with shared_data.sprite_hanten_flg
        // at 1 and once at 0. The flag is cleared straight away so later draws are not affected.
        shared_data.sprite_hanten_flg = 1;
        draw_ptn_sub( app,515,48,200,100,100, 0 );
        shared_data.sprite_hanten_flg = 0;
        draw_ptn_sub( app,515,48+730,200,100,100, 0 );

        menu_time_gold_draw( app,225,450,-1 );

        // Places the three grade panels 262 apart, at x 100, 362 and 624.
        int[] sx3  ={ 100,262+100,262*2+100 };
        int[] sy3  = { 494 };
        int   y = sy3[0];
        int   fwm  = 240;
        int   fhm  = 110;
        
        setFont( 0,KEY_DIR_6 );

        string mochi_gold;
        string[] todoke_gold =new string[] {				GTEXT.TEXT.no541, GTEXT.TEXT.no542 , GTEXT.TEXT.no543 };
	    for( idx=0;idx<3;idx++ ){
            int x0=sx3[idx];
            __setColor(app, 0xffffff );
            int alpha   = 2048;
            int wnd_id   = 1;
            int alph    = 100;
            int sel_no  = idx+14;
            int col_no  = 1;
            //色付け
            if(idx==app.selMnu && app.selGrp==1){
                alpha |= 0x100000;
                __setColor( app, 0xffff00 );
            }
            // Locked grades use the same flag test as tougijyou_ctrl, drawn at alpha 50 and in
            // grey.
            if( idx != 0 && app.scr_flg[ KEY_ALL_WORK_IDX + app.selEqu*3 + idx - 1 ] == 0 ){
                alph    = 50;
                 __setColor( app, 0x888888 );
            }

            draw_win_cur_area( app,x0, y, fwm, fhm, alpha, wnd_id, alph, sel_no );
			
            //名前部分作成
            window_draw( app,x0+KEY_DIR_22, y+KEY_DIR_2, 170, KEY_DIR_12, SYS_KEY_BUTTON_ON, 0, 100, 100 );
            drawString_sub( app,todoke_gold[idx],x0+KEY_DIR_22+85, y+KEY_DIR_2+2, 1 );
			setFont( 0,KEY_DIR_4 );

            // Column 0 is formatted through get_str_large_num and shown with the fee from column 1
            // under each panel.
            str = String.Format(GTEXT.TEXT.no544,get_str_large_num(app,tougijyou_info_tbl[app.selEqu*3 + idx,0],1));
            mochi_gold = String.Format(GTEXT.TEXT.no545,tougijyou_info_tbl[app.selEqu*3 + idx,1]);
			
            //それぞれの名前入れ
            window_draw( app,x0+KEY_DIR_22, y+KEY_DIR_ANA_ALL, 170, KEY_DIR_MENU, SYS_KEY_BUTTON_ON, 0, 100, 100 );
            drawString_sub( app,str        ,x0+KEY_DIR_22+85, y+KEY_DIR_ANA_ALL+3, col_no );
            drawString_sub( app,mochi_gold ,x0+KEY_DIR_22+85, y+KEY_DIR_ANA_ALL+3+KEY_DIR_8, col_no );
        }

        if( app.selGrp == 2 ){
            back_mesh_draw(app);
            __setColor( app,0xffffff );
            for( idx=0;idx<2;idx++ ){
                x    = 8+sel_btn_pos_tbl[1,0]+idx*sel_btn_pos_tbl[1,2];
                yy   = 205;
                __setColor( app,0xffffff );
                mode_sv = 0x200;
                mode    = 1;
                if( idx == app.selAsk && app.sys_save[0x1f] != 0 ){
                    mode_sv |= 0x100000;
                    __setColor( app,0xffff00 );
                }
                __setColor( app,0xff0000 );
				string[] ask_bar = { GTEXT.TEXT.no546, GTEXT.TEXT.no547 };
                // Draws the two-answer dialog from ask_bar and ask_str, with the cursor on
                // app.selAsk.
                sel_window_draw( app,5, 220, ask_bar, ask_str, 2, app.selAsk, 14, 0, 0xffffff );
            }
        }else if( app.selGrp == 3 ){
            back_mesh_draw(app);
            window_draw( app,0,205,960,216,0x20,0,100,100 );
            __setColor( app,0xffffff );
			drawString_sub( app,GTEXT.TEXT.no548,480,200+307-200, 9 );
			// The pattern moves down by app.sysTim/4%5, stepping 0 to 4 pixels and changing every
			// 4 ticks.
			draw_ptn( app,217,860,200+321-200+app.sysTim/4%5 );
            
            // Registers a touch area for key 14 that covers the whole screen, including the
            // offsets beyond it.
            sys_key_req(14,-screen_ofx,-screen_ofy,screen_width,640+screen_ofy*2,1,2 );
        }
    }
}

/* -- 履歴部分 -----------------------------------------------------------------*/
void msg_rireki_init( GameLib app )
{
	// Empties all 150 history slots; a name index of -1 marks a line that is not a speaker name.
	int i;

	for(i=0;i<150;i++){
		app.scr_keep_msg[i] = string.Empty;
		app.scr_keep_name_idx[i] = -1;
	}

	app.keep_scr_name = string.Empty;
	app.scr_keep_msg_idx = (short)0;
	app.keep_scr_name_idx = (int)-1;

}
		//　履歴へ読みさげ　//
void msg_rireki_set( GameLib app )
{
int i,ii;

	// Takes up to five pending lines, skipping any that are empty or a single space. now_scr_msg
	// is still cleared for every slot.
	for( i=0;i<5;i++ ){
		if(app.save_now_scr_msg[i]!=""  &&  app.save_now_scr_msg[i]!=" "){
			// When all 150 slots are full, every entry shifts down by one and the oldest is
			// dropped, so the new line lands in slot 149.
			if(app.scr_keep_msg_idx==150){
				for(ii=1;ii<150;ii++){
					app.scr_keep_msg[ii-1]=app.scr_keep_msg[ii];
					app.scr_keep_name_idx[ii-1]=app.scr_keep_name_idx[ii];
				}
				app.scr_keep_msg_idx--;
			}

			app.scr_keep_msg[app.scr_keep_msg_idx]=app.save_now_scr_msg[i] ;
            app.scr_keep_name_idx[app.scr_keep_msg_idx]=-1;
			// Slot 0 holds the speaker name. It is marked 1 so rireki_draw colours it yellow, and
			// it is also kept in keep_scr_name along with name_win_cod.
			if( i == 0 ){
				app.scr_keep_name_idx[app.scr_keep_msg_idx]=1;
				app.keep_scr_name=app.save_now_scr_msg[i] ;
				app.keep_scr_name_idx=app.name_win_cod;
			}

			// Clearing the pending line stops a second call from adding it again.
			app.save_now_scr_msg[i]="";
			app.scr_keep_msg_idx++;
		}
		app.now_scr_msg[i]="";

		//履歴へ入れた瞬間に流さないように
		app.key_zero_cnt_time=0;
	}
}
        //　履歴処理の初期化　//
void rireki_init( GameLib app )
{
    // Scroll positions are in pixels, at 32 per line with 17 lines per page. With 20 lines,
    // itemIdxSta = (20-17)*32 = 96; with fewer than 17 it clamps to 0.
    app.itemIdx = 0;
    app.itemIdxSta = (app.scr_keep_msg_idx-17)*32;
    if( app.itemIdxSta<0 ){
        app.itemIdxSta=0;
    }

	app.sftKeyChg2=0;
	app.sftKeyChg=0;


	app.rireki_disp_flg = 1;		// 履歴表示フラグセット
	app.genCnt = 0;

}
        //　履歴ウィンドウ表示　//
void rireki_draw(GameLib app)
{
	// Runs every frame while the history is open. It draws the visible lines, handles scrolling
	// and closes the history on release of SOFT1.
	int idx,sum,dat2,i,dat5;
	int sc_ofs_x,sc_ofs_y;
	int sbx;
	int bar_y = 92;
	int bar_h = 382;
	
	// Resets the message counters and window flags every frame, so they cannot change while the
	// history is showing.
	app.not_key_zero_cnt_time = 3;
	app.key_zero_cnt_time = 0;
	app.scr_msg_draw_cnt_old = app.scr_msg_draw_cnt = 0;
	shared_data.sys_window_flg &= ~1;
	shared_data.sys_window_flg |= 0x20;

    back_mesh_draw(app);
    window_draw( app,96,20,SYS_KEY_BUTTON_MOVE,640-72,0x20,0,100,100 );

		
	idx = (app.itemIdxSta+app.itemIdx)/32;
	sum = (app.itemIdxSta+app.itemIdx)%32;
	dat2 = 17;
	if(sum != 0){
		dat2++;
	}
	setClipPush();
	setClip(120, 28, 800, 552);
	
	for(i=0;i<dat2;i++){
		if( i >= app.scr_keep_msg_idx || idx < 0 ){
			break;
		}
		__setColor(app,0xffffff);
		if( app.scr_keep_name_idx[i+idx] != -1 ){
			__setColor(app,0xffff00);	//名前
		}
		_drawString( app.scr_keep_msg[i+idx],124,28+i*32-sum );
	}
	setClipPop();

	// The bar and drag area appear only from 17 lines upward. They compare the content height
	// (lines*32) with the 544-pixel view.
	if(app.scr_keep_msg_idx >= 17){
		draw_item_bar_analog(
			app,
			802,
			bar_y,
			bar_h,
			app.scr_keep_msg_idx*32,
			544,
			app.itemIdxSta );
		
		// タッチスクロール
		drag_area_set(
			0,						// 方向タイプ(0:縦　1:横)
			-screen_ofx,
			-screen_ofy,
			760+screen_ofx,
			screen_height,
			0,0,0,0,0,0,0,0
			);

	}

	app.sftKeyChg = 3;
	
	//ボタンを押したら消す、戻る
	if( (app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0 ){
		snd_req_sub( app,KEY_DIR_10,1 );
		app.rireki_disp_flg = 0;	// 履歴表示フラグアウト

		if( Scr_lock_chk( app ) ){
			app.sftKeyChg = 0;
			app.sftKeyChg2 = KEY_DIR_27;
		}

		if(app.itemIdxKeepFlag ==true  && !app.menu_memo_jump ){
            app.genFlg=app.genFlgKeep;
			app.itemIdxKeepFlag = false;
		}
	}else{

		// Shorter histories set drag_wait[0] to 1 before drag_ctrl reads it.
		if(app.scr_keep_msg_idx < 17){
			drag_wait[0] = 1;
		}
		
		// sum receives the drag distance. res is 0 for a touch that did not move, 1 for a move,
		// and 6 to 9 or 14 to 17 for a fling in one direction or the other.
		int res=drag_ctrl(0,out dat2,out sum,out sc_ofs_x,out sc_ofs_y,out sbx,true,7,6);
		
		
		if( sum!=0 || app.genCnt !=0 ){
		    if( app.genCnt!=0 ){
		        if( drag_start_y[0]!=-1 ){
		            app.genCnt=0;
		        }else{
                    // genCnt holds pixels per frame scaled by 65535. Each frame scrolls by
                    // -genCnt/65535, then keeps 85 percent of the speed; for example 30, then 25,
                    // then 21. The fling stops once the speed is within 5 pixels.
                    app.itemIdxSta += app.genCnt*-1/65535;
                    app.genCnt=app.genCnt*85/100;
                    if( ( app.genCnt/65535 <= 5 && app.genCnt/65535 >= -5 ) ){
                        app.genCnt=0;
                    }
                }
                // Clamps to the top (0) and the bottom (lines*32-544), stopping the fling and
                // resetting the drag origin.
                if( app.itemIdxSta+app.itemIdx < 0 ){
                    app.itemIdxSta=0;
                    app.itemIdx=0;
                    app.genCnt=0;
        			drag_ctrl_start_pos_set( 0, 0,0);
                }else if( app.itemIdxSta+app.itemIdx  +544> app.scr_keep_msg_idx*32 ){
                    app.itemIdxSta=app.scr_keep_msg_idx*32-544;
                    app.itemIdx=0;
                    app.genCnt=0;
        			drag_ctrl_start_pos_set( 0, 0,0);
                }
		    }else{
		        // During a drag, the negated distance is held in itemIdx on top of itemIdxSta. It
		        // is folded into itemIdxSta when the drag ends or turns into a fling.
		        sum*=-1;
		        app.itemIdx=(short)sum;
		        if( res==0 ){   //移動していないタッチ
		        	app.itemIdxSta+=app.itemIdx;
		            app.itemIdx=0;
		            if( app.itemIdxSta < 0 ){
		                app.itemIdxSta=0;
		            }else if( app.itemIdxSta+544 > app.scr_keep_msg_idx*32 ){
		                app.itemIdxSta=app.scr_keep_msg_idx*32-544;
		            }
		       	}else if( res==1 ){
		        	//移動した場合
                    if( app.itemIdxSta+app.itemIdx < 0 ){
                        app.itemIdxSta=0;
                        app.itemIdx=0;
                        drag_ctrl_start_pos_set( 0, 0,0);
                    }else if( app.itemIdxSta+app.itemIdx  +544> app.scr_keep_msg_idx*32 ){
                        app.itemIdxSta=app.scr_keep_msg_idx*32-544;
                        app.itemIdx=0;
                        drag_ctrl_start_pos_set( 0, 0,0);
                    }
		        }else if( res>=6 && res<=9 ){
		            //動かしてる方向に継続させる
		            app.genCnt =  -(20+(res-6)*10)*65535;
		            app.itemIdxSta+=app.itemIdx;
		            app.itemIdx=0;
		        }else if( res >=14 && res<=17 ){
		            //動かしてる方向に継続させる
		            app.genCnt =  (20+(res-14)*10)*65535;
		            app.itemIdxSta+=app.itemIdx;
		            app.itemIdx=0;
		        }
		    }
		    
		}else if( (app.joy & _KEY_DIR_ANA_ALL3) != 0 ){
			dat2 = get_analog_item_bar_cur_pos( app,bar_y,bar_h-10,0,2 );
			// Maps the bar position to a 0–65535 fraction of bar_h-10, then scales it to the
			// largest offset. Halfway down the bar shows the middle of the history.
			dat5 = dat2*65535/(bar_h-10);
			app.itemIdxSta = (app.scr_keep_msg_idx-17)*32*dat5/65535;
			if( app.itemIdxSta<0 ){
				app.itemIdxSta=0;
			}
		}else{
			if(app.scr_keep_msg_idx > 17){
				// Key bit 0x1 scrolls up one line and wraps from the top to the last page. Bit 0x8
				// scrolls down one line and wraps from the exact bottom back to the top.
				if( 0 != (app.joyCnt & 0x1) ){
					if( app.itemIdxSta > 0 ){
						app.itemIdxSta -=  32;
						if( app.itemIdxSta <0 ){
							app.itemIdxSta=0;
						}
					}else{
						app.itemIdxSta = (app.scr_keep_msg_idx-17 )*32;
						if( app.itemIdxSta<0 ){
							app.itemIdxSta=0;
						}
					}
					app.itemIdx = 0;
				}else if( 0 != (app.joyCnt & 0x8) ){
					if( app.itemIdxSta+544 == app.scr_keep_msg_idx*32 ){
						app.itemIdxSta = 0;
					}else{
						app.itemIdxSta += 32;
						if( app.itemIdxSta+544 > app.scr_keep_msg_idx*32 ){
							app.itemIdxSta = app.scr_keep_msg_idx*32-544;
						}
					}
					app.itemIdx = 0;
				}
			}
		}
	}
		
	cock_waku_draw( app,0 );
}

/// <summary>
/// Returns 10 when kakin_gatya_flg is 1, otherwise 11.
/// </summary>
int gacha_renzoku_max_get( GameLib app )
{
    int dat1 = 11;      // 上限値

    if( app.kakin_gatya_flg == 1 ){
        dat1 = 10;      // 10以下
    }
	
	return dat1;
}

void kakin_sel_ctrl_init( GameLib app,int sel )
{
    int dat1 = 5;      // 上限値

    dat1 = 4;
    // Starts selection group 0 with a list of 4 entries, the cursor on sel.
    sel_ctrl_init( app,0,sel, dat1 );
}

public void DrawInit2D( GameLib app )
{
    draw_2d_req_init( app );
}

/// <summary>
/// Passes 1 as the last argument of draw_2d_req, with wait defaulting to 0.
/// </summary>
public void Draw2D( GameLib app, int efe_no, int x, int y, int wait = 0 )
{
    draw_2d_req( app,efe_no,x,y,wait,1 );
}

}
