/*
 * Picks a battle target for the current command and draws target cursors and enemy HP bars.
 * fast_tag_set_sub chooses the first target. Its mode 0 branch scans party areas for a fitting
 * ally. Its other branch takes a stored choice or a nearest enemy, then may move the choice to an
 * enemy in a given number range. tag_sel_draw branches on btl_pha to dim or restore character
 * colours and to draw a cursor for each slot of btl_tag_set_tbl. A few small helpers handle the
 * berserk check and a countdown that raises a flag and a vibration.
 */
using UnityEngine;

public partial class gameSystem{
	
    // Each monster image's (btl_chr_img_no) tap area and HP bar: x and y offsets, added width, -, the
    // red variant's y (plainest data: none).
    private short[][] btl_mon_tap_aera_ofs_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(new short[5], 256));
    
    
    /// <summary>
    /// Sets selUse and area_check, then fills the target table. In mode 0, selUse is a full
    /// character index in the party range. In the other mode it is an enemy-relative index, and
    /// btl_ply_max is added back when targets are set. A nonzero sel_mode keeps the selUse already
    /// held and skips the search.
    /// </summary>
    private void fast_tag_set_sub(GameLib app, int mode, int sel_mode, int target){
        // The search starts at the character in area 0 and tries at most num areas, the count from
        // leader_num_get.
        int chr = btl_area_chr_get(app, 0);
        int num = leader_num_get(app);
        // Clears the old target table so that the set calls below only add the new choice.
        btl_target_reset(app);
        app.area_check = 0;
        
        if(mode == 0){
            if(sel_mode == 0){
                while(true){
                    // With target kind 2, or skill column 11 equal to -2, the actor at the head of
                    // the action queue targets itself.
                    if(target == 2 ||
                       skill_data_tbl[app.skillIdxSta][11]==-2 ){
                        app.selUse = (sbyte)app.btl_act_que_tbl[0];
                        app.area_check = (sbyte)app.btl_chr_area[app.btl_act_que_tbl[0]];
                        break;
                    } else if(chr >= 0 && (app.btl_chr_flg[chr]&0x01080000) == 0){
                        // An item whose column 2 equals KEY_DIR_25 takes the first unflagged
                        // character in any HP state.
                        if(app.btl_com_dat==3 &&
                           item_dat_tbl[app.have_item_list[app.itemIdx]][2]==KEY_DIR_25){
                            app.selUse = chr;
                            break;
                        } else if((app.btl_com_dat==3 &&
                           (item_dat_tbl[app.have_item_list[app.itemIdx]][2]==KEY_DIR_13||
                            item_dat_tbl[app.have_item_list[app.itemIdx]][2]==KEY_DIR_14))||
                           ((app.btl_com_dat==2||
                             app.btl_com_dat==10) &&
                            skill_data_tbl[app.skillIdxSta][8]==KEY_DIR_8)){
                            // Items with KEY_DIR_13 or KEY_DIR_14, and commands 2 or 10 with a
                            // KEY_DIR_8 skill, accept only a character at 0 HP or below that lacks
                            // flag 0x00080000.
                            if(app.btl_chr_hp[chr] <= 0 && (app.btl_chr_flg[chr]&0x00080000)==0){
                                app.selUse = chr;
                                break;
                            }
                        } else if(app.btl_chr_hp[chr] > 0){
                            // Target kinds 4, 5 and 6 also need btl_chr_pos equal to 0. A living
                            // ally at another position is passed over in this first pass.
                            if(target == 4 || target == 5 || target == 6){
                                if(app.btl_chr_pos[chr] == 0){
                                    app.selUse = chr;
                                    break;
                                }
                            } else {
                                app.selUse = chr;
                                break;
                            }
                        }
                    }
                    // Once every area fails, a second pass from area 0 drops the position rule. If
                    // it also finds no one, selUse keeps the value it held before this call.
                    app.area_check += 1;
                    if(app.area_check < num) chr = btl_area_chr_get(app, app.area_check);
                    if(app.area_check >= num){
                        app.area_check = 0;
                        while(app.area_check < num){
                            chr = btl_area_chr_get(app, app.area_check);
                            if(chr >= 0){
                                if((app.btl_com_dat==3 &&
                                    (item_dat_tbl[app.have_item_list[app.itemIdx]][2]==KEY_DIR_13||
                                     item_dat_tbl[app.have_item_list[app.itemIdx]][2]==KEY_DIR_14))||
                                   ((app.btl_com_dat==2||
                                     app.btl_com_dat==10) &&
                                    skill_data_tbl[app.skillIdxSta][8]==KEY_DIR_8)){
                                    if(app.btl_chr_hp[chr] <= 0 && (app.btl_chr_flg[chr]&0x00080000)==0){
                                        app.selUse = chr;
                                        break;
                                    }
                                } else if(app.btl_chr_hp[chr] > 0 && (app.btl_chr_flg[chr]&0x01080000) == 0){
                                    app.selUse = chr;
                                    break;
                                }
                            }
                            app.area_check += 1;
                        }
                        // Leaves the outer loop whether or not the fallback pass found a
                        // character.
                        break;
                    }
                }
            }
            // Single-character item and revive targets go through btl_target_set. All other kinds
            // go through skl_target_set, which also receives the target kind.
            if(app.btl_com_dat == 3 &&
               item_dat_tbl[app.have_item_list[app.itemIdx]][2]==KEY_DIR_25){
                btl_target_set(app, app.selUse);
            } else if((app.btl_com_dat==3 && (item_dat_tbl[app.have_item_list[app.itemIdx]][2]==KEY_DIR_13||
                                              item_dat_tbl[app.have_item_list[app.itemIdx]][2]==KEY_DIR_14))||
                      ((app.btl_com_dat==2||app.btl_com_dat==10) && skill_data_tbl[app.skillIdxSta][8]==KEY_DIR_8)){
                btl_target_set(app, app.selUse);
            } else {
                skl_target_set(app, app.selUse, target);
            }
            // Brings area_check back in line with the chosen character, including when the
            // self-target path chose it.
            app.area_check = (sbyte)app.btl_chr_area[app.selUse];
        } else {
            // A stored command choice (com_set_selUse not -1) wins over any search.
            if(app.com_set_selUse != -1){
                app.selUse = app.com_set_selUse;
                app.area_check = app.com_set_area_check;
            } else {
                if(sel_mode == 0){
                    if(target == 4 || target == 6){
                        // Target kinds 4 and 6 pass 1 as the last argument to fast_area_tag_get.
                        // Subtracting btl_ply_max turns the full index it returns into an
                        // enemy-relative one.
                        app.selUse = fast_area_tag_get(app, 1, 0, 1)-app.btl_ply_max;
                    } else {
                        app.selUse = fast_area_tag_get(app, 1, 0, 0)-app.btl_ply_max;
                    }
                }
                // For enemies, area_check is btl_chr_area minus 6. A negative result falls back to
                // enemy 0 and area 0.
                if(app.selUse >= 0){
                    app.area_check = (sbyte)(app.btl_chr_area[app.selUse+app.btl_ply_max]-6);
                } else {
                    app.selUse = 0;
                    app.area_check = 0;
                }
            }
            // Items with effect bit 0x00800000 may move the choice. Column 3 equal to 1 wants an
            // enemy numbered 160 to 165. Any other value wants 150 to 159, or 999.
            if(app.btl_com_dat==3 &&
               (item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] &
                0x00800000) != 0){
                if(item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 1){
                    // Scans only when the current enemy fails the test. It takes the first living,
                    // unflagged match in index order and sets not_flip_cnt to 1. If nothing
                    // matches, the choice is left as it was.
                    if(!((app.btl_emy_no[app.selUse]>=160 &&
                          app.btl_emy_no[app.selUse]<166) &&
                         app.btl_chr_hp[app.selUse+app.btl_ply_max] > 0 &&
                         (app.btl_chr_flg[app.selUse+app.btl_ply_max]&0x01080000)==0)){
                        for(int idx=app.btl_ply_max;idx<app.btl_chr_max;idx++){
                            if(app.btl_emy_no[idx-app.btl_ply_max] >= 160 &&
                               app.btl_emy_no[idx-app.btl_ply_max]<166	&&
                               app.btl_chr_hp[idx] > 0 &&
                               (app.btl_chr_flg[idx]&0x01080000) == 0){
                                app.selUse = idx-app.btl_ply_max;
                                app.area_check = (sbyte)(app.btl_chr_area[app.selUse+app.btl_ply_max]-6);
                                app.not_flip_cnt = 1;
                                break;
                            }
                        }
                    }
                } else {
                    // For example, a current enemy numbered 155 with HP above 0 is kept, while one
                    // numbered 120 or 160 starts the scan.
                    if((app.btl_emy_no[app.selUse]!=999 && app.btl_emy_no[app.selUse]<150)||
                       app.btl_emy_no[app.selUse]>=160 ||
                       app.btl_chr_hp[app.selUse+app.btl_ply_max] <= 0 ||
                       (app.btl_chr_flg[app.selUse+app.btl_ply_max]&0x01080000)!=0){
                        for(int idx=app.btl_ply_max;idx<app.btl_chr_max;idx++){
                            if(((app.btl_emy_no[idx-app.btl_ply_max] >= 150 &&
                                 app.btl_emy_no[idx-app.btl_ply_max] < 160) ||
                                app.btl_emy_no[idx-app.btl_ply_max] == 999)){
                                if(app.btl_chr_hp[idx] > 0 &&
                                   (app.btl_chr_flg[idx]&0x01080000) == 0){
                                    app.selUse = idx-app.btl_ply_max;
                                    app.area_check = (sbyte)(app.btl_chr_area[app.selUse+app.btl_ply_max]-6);
                                    app.not_flip_cnt = 1;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            skl_target_set(app, app.selUse+app.btl_ply_max, target);
        }
    }
    
    
    
    /// <summary>
    /// Redraws the target display for the current btl_pha. Phase 6 handles ally selection and phase
    /// 7 enemy selection. Phases 4 and 23 redraw the cursors already in the table. Phase 2 shows
    /// the stored choice when the actor lacks flag bit 4. tag_set_flg is set after every phase,
    /// including the default.
    /// </summary>
    private void tag_sel_draw(GameLib app){
        switch(app.btl_pha){
			case 6:
				btl_pha_com_sel_chr_set(app);
				break;
			case 7:
        		btl_pha_com_sel_emy_set(app);
				break;
			case 4:
			case 23:
				tag_area_draw_sub(app, 0);
				break;
			case 2:
				if(app.com_set_selUse != -1 &&
				   (app.btl_chr_flg[app.btl_act_que_tbl[0]]&4) == 0) {
					btl_chr_icade_reset(app);
					tag_area_draw(app, app.com_set_selUse+app.btl_ply_max, 0);
				}
				break;
            default:
                break;
        }
		app.tag_set_flg = true;
    }
    
    /// <summary>
    /// Rebuilds targets around selUse, used as a full index. Items take their target kind from
    /// effect column 1, and skills take it from skill column 3.
    /// </summary>
    private void btl_pha_com_sel_chr_set(GameLib app){
        
        btl_target_reset(app);
        btl_chr_icade_reset(app);
        if(app.btl_com_dat == 3){
            skl_target_set(app, app.selUse, item_effect_no_tbl[app.have_item_list[app.itemIdx]][1]);
            tag_area_draw_sub(app, 0);
        } else {
            skl_target_set(app, app.selUse, skill_data_tbl[app.skillIdxSta][3]);
            tag_area_draw_sub(app, 0);
        }
    }

    /// <summary>
    /// Halves the colour of enemies that cannot be targeted, then sets targets from selUse as an
    /// enemy-relative index. For example, with a kind 4 skill, an enemy of size other than 2 at
    /// position 1 is drawn with each RGB value halved.
    /// </summary>
    private void btl_pha_com_sel_emy_set(GameLib app){
        btl_target_reset(app);
        btl_chr_icade_reset(app);
        if(app.btl_com_dat == 3){
            for(int idx=app.btl_ply_max;idx<app.btl_chr_max;idx++){
                if(app.btl_chr_size[idx] != 2 &&
                   item_effect_no_tbl[app.have_item_list[app.itemIdx]][1] >= 4 &&
                   item_effect_no_tbl[app.have_item_list[app.itemIdx]][1] <= 6 &&
                   app.btl_chr_pos[idx] != 0){
                    g3d_col_set_chr(app, app.btl_chr_area[idx], app.btl_chr_col[idx, 0]*0.5f, app.btl_chr_col[idx, 1]*0.5f,
                                        app.btl_chr_col[idx, 2]*0.5f, app.btl_chr_alpha_now[idx], 0);
                }
            }
            skl_target_set(app, app.selUse+app.btl_ply_max, item_effect_no_tbl[app.have_item_list[app.itemIdx]][1]);
        } else {
            for(int idx=app.btl_ply_max;idx<app.btl_chr_max;idx++){
                // For command 1 or kind 5, the enemies dimmed are those for which btl_atk_chk
                // returns 0. For other commands with kind 4 or 6, the enemies dimmed are those of
                // size other than 2 at a nonzero position.
                if(((app.btl_com_dat==1 ||
                     skill_data_tbl[app.skillIdxSta][3]==5) && btl_atk_chk(app, idx) == 0) ||
                   ((app.btl_com_dat!=1 && app.btl_chr_size[idx]!=2) &&
                    (skill_data_tbl[app.skillIdxSta][3] == 4 ||
                     skill_data_tbl[app.skillIdxSta][3] == 6) && app.btl_chr_pos[idx] != 0)){
                    g3d_col_set_chr(app, app.btl_chr_area[idx], app.btl_chr_col[idx, 0]*0.5f, app.btl_chr_col[idx, 1]*0.5f,
                                    app.btl_chr_col[idx, 2]*0.5f, app.btl_chr_alpha_now[idx], 0);
                }
            }
            skl_target_set(app, app.selUse+app.btl_ply_max, skill_data_tbl[app.skillIdxSta][3]);
        }
        tag_area_draw_sub(app, 0);
    }
    
    /// <summary>
    /// Slots holding -1 are empty and get no cursor. Only the first tag_set_idx_max slots are
    /// checked.
    /// </summary>
    private void tag_area_draw_sub(GameLib app, int mode){  
        for(int tag_set_cnt = 0;tag_set_cnt < app.tag_set_idx_max;tag_set_cnt++){      
            if(app.btl_tag_set_tbl[tag_set_cnt] != -1) tag_area_draw(app, app.btl_tag_set_tbl[tag_set_cnt], mode);
        }
    }
    
    
    /// <summary>
    /// Restores full colour to every character while btl_short_cut_num is below KEY_DIR_2, and
    /// otherwise only to party members.
    /// </summary>
    private void btl_chr_icade_reset(GameLib app){
        for(int idx=0;idx<app.btl_chr_max;idx++){
            if(app.btl_short_cut_num < gameSystem.KEY_DIR_2 || idx < app.btl_ply_max){
                g3d_col_set_chr(app, app.btl_chr_area[idx], app.btl_chr_col[idx, 0], app.btl_chr_col[idx, 1], app.btl_chr_col[idx, 2], app.btl_chr_alpha_now[idx], 0);
            }
        }
    }

    
    /// <summary>
    /// Draws cursor pattern 241 over character idx and restores its full colour, but only in the
    /// listed phases. In any other phase it just resets the draw offset.
    /// </summary>
    private void tag_area_draw(GameLib app, int idx, int mode){
        int num;
        int wk;
        // A zero draw offset lets the screen coordinates computed here be used as they are. The
        // offset is set back to screen_ofx and screen_ofy at the end.
        set_draw_ofs(0, 0);
        if((app.btl_pha == 7 ||
            app.btl_pha == KEY_DIR_9 ||
            app.btl_pha == 2 ||
            (app.btl_pha == 6 &&
                (skill_data_tbl[app.skillIdxSta][11] != -2 &&
                    skill_data_tbl[app.skillIdxSta][3] != 2)) ||
            (app.btl_pha == 4 && (app.btl_moji_flg&0x0800) != 0))){
            int x = pos_x_get(app, idx, app.btl_chr_down_x[idx]);
            int y = pos_y_get(app, idx, app.btl_chr_down_y[idx])-screen_ofy;
            // Only mode 0 records the character as Attack_Target.
            if(mode == 0) app.Attack_Target = (sbyte)idx;
            if(app.btl_pha == 7 ||
                app.btl_pha == KEY_DIR_9 ||
                app.btl_pha == 6||
                app.btl_pha == 2){
                // If neither bit of 0x01002000 is set and the phase is not KEY_DIR_9,
                // SYS_KEY_BUTTON_OFF is raised and moji_time is set to 1.
                if(((app.btl_moji_flg&0x01002000)==0) &&
                    (app.btl_pha != KEY_DIR_9) && (mode == 0)){
                    app.btl_moji_flg |= gameSystem.SYS_KEY_BUTTON_OFF;
                    app.moji_time = 1;
                }
                if(idx < app.btl_ply_max){
                    // For party members, the cursor goes above the scaled height, less KEY_DIR_16.
                    y = (y-(int)(app.btl_chr_height[idx]*app.btl_chr_scale[idx, 1]))-gameSystem.KEY_DIR_16;
                } else {
                    // For enemies, the cursor is centred on the image. With down_x 200, width 80,
                    // rate 100 and zero offsets, x is 200 minus 40, which is 160. Adding (80 plus
                    // 0) divided by 2 below gives 200.
                    x = ((((app.btl_chr_down_x[idx]-((app.btl_chr_width[idx]>>1)*emy_draw_rate_get(app, idx))/100)+shared_data.btl_scr_ofs_x)+btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][0]));
                    y = ((app.btl_chr_down_y[idx]-(app.btl_chr_height[idx]*emy_draw_rate_get(app, idx))/100)+btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][1])-screen_ofy;
                    wk = btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][2];
                    // Each unit of btl_chr_pos_ofsz lifts the cursor by 90 pixels.
                    y = (y-(int)(app.btl_chr_pos_ofsz[idx]*90));
                    if((app.btl_chr_flg2[idx]&0x00400000) != 0){
                        y += btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][4];
                    }
                    x += ((app.btl_chr_width[idx]+wk)/2);
                    y = (y-gameSystem.KEY_DIR_11);//1*25
                }
                // The cursor never rises above y 92. Flags 0x8080 then lift it a further 9 pixels.
                if(y < 92) y = 92;
                num = 0;
                if((app.btl_chr_flg2[idx] & 0x8080) != 0){
                    num = -9;
                }
                draw_ptn_sub(app, 241, x-11, (y+app.curTim2)-4+num, 50, gameSystem.KEY_DIR_ANA_ALL, 0);
            }
            float col = 1f;
            // A factor of 1 restores full colour and undoes the halving done by
            // btl_pha_com_sel_emy_set.
            g3d_col_set_chr(app, app.btl_chr_area[idx], app.btl_chr_col[idx, 0] * col, app.btl_chr_col[idx, 1] * col, app.btl_chr_col[idx, 2] * col, app.btl_chr_alpha_now[idx], 0);
        } 
        set_draw_ofs(screen_ofx, screen_ofy);
    }
    
    
    /// <summary>
    /// Draws an attribute icon when zoku is nonzero, using pattern 75 plus zoku minus 1. It then
    /// draws a level icon when btl_chr_lv differs from monster table column 3, using pattern 492
    /// plus that difference minus 1. Last it draws the gauge at x plus wk. The method returns wk,
    /// which is KEY_DIR_10 unless there is neither an attribute nor a level difference, in which
    /// case it is KEY_DIR_SC_UP.
    /// </summary>
    private int stat_emy_hp_draw(GameLib app, int num, int num_max, int zoku, int x, int y, int idx){
        int wk;
        // When an attribute icon is present, the level icon is moved left by KEY_DIR_6.
        int ofx = gameSystem.KEY_DIR_6;
        ushort back_col = 100;
        ushort gre_col  = 100;
        wk = gameSystem.KEY_DIR_10;
        if(x < 0) x = 0;
        if(zoku != 0){
            draw_ptn_sub(app, 75+(zoku-1), x+4, y+2, gameSystem.KEY_DIR_11, gameSystem.KEY_DIR_11, 0);
        } else  ofx = 0;
        if((app.btl_chr_lv[idx] - app.monster_dat_tbl[idx - app.btl_ply_max][3]) != 0){
            draw_ptn_sub(app, 492+(app.btl_chr_lv[idx]-app.monster_dat_tbl[idx-app.btl_ply_max][3]-1), x+4-ofx, y+2, gameSystem.KEY_DIR_31, gameSystem.KEY_DIR_31, 0);
        } else if(ofx==0){
            wk = gameSystem.KEY_DIR_SC_UP;
        }
        stat_gauge_draw_sub(app, num, num_max, x+wk, y+3, 0, back_col, gre_col);
        return wk;
    }
    /// <summary>
    /// Places enemy idx's HP gauge from its image offsets, scale and lift, then adds the status
    /// labels and status icons beside it.
    /// </summary>
    private void emy_hp_bar_draw(GameLib app, int idx){
        int y;
        int num;
        int wk;
        int x = ((((app.btl_chr_down_x[idx]-((app.btl_chr_width[idx]>>1)*emy_draw_rate_get(app, idx))/100)+shared_data.btl_scr_ofs_x)+btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][0]));
        y = ((app.btl_chr_down_y[idx]-(app.btl_chr_height[idx]*emy_draw_rate_get(app, idx))/100)+btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][1])-screen_ofy;
        num = btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][2];
        // Compares the current horizontal scale with the negated default size. At or above it, the
        // unscaled width is used. Below it, position and width change by the scale difference. For
        // example, a difference of 0.2 with width 100 and offset 0 moves x left by 10 and makes wk
        // 120.
        float org_x = btl_mon_def_size_get(app, idx-app.btl_ply_max, 0)*-1f;
        float org_y = btl_mon_def_size_get(app, idx-app.btl_ply_max,1);
        if(app.btl_chr_scale[idx, 0] >= org_x){
            y = (y-(int)(app.btl_chr_pos_ofsz[idx]*90));
            wk = app.btl_chr_width[idx]+num;
        } else {
            if((app.btl_chr_flg2[idx]&0x00400000) != 0){
                y += btl_mon_tap_aera_ofs_tbl[app.btl_chr_img_no[idx]][4];
            }
            x = (x-((int)((app.btl_chr_scale[idx, 0]-org_x)*app.btl_chr_width[idx])/2));
            y = ((y-((int)((app.btl_chr_scale[idx, 1]-org_y)*app.btl_chr_height[idx])/2))-(int)(app.btl_chr_pos_ofsz[idx]*90));
            wk = (app.btl_chr_width[idx]+num)+(int)((app.btl_chr_scale[idx, 0]-org_x)*(app.btl_chr_width[idx]+num));
        }
        // Centres the bar on wk and then moves it left by KEY_DIR_MENU.
        x += (wk/2)-gameSystem.KEY_DIR_MENU;//1*46
        // Keeps y at 126 or below on screen, or at 140 or below when flags 0x8080 are set.
        if(y < 126) y = 126;
        if((app.btl_chr_flg2[idx] & 0x8080) != 0){
            if(y < 140) y = 140;
        } else if(y < 126) y = 126;
        // With flag2 bit 0x00200000 or flag bit 0x00020000, the gauge is drawn with 0 as the
        // current value.
        if((app.btl_chr_flg2[idx]&0x00200000) != 0 || (app.btl_chr_flg[idx]&0x00020000) != 0){
            wk = stat_emy_hp_draw(app, 0, app.btl_chr_hp_max[idx], app.btl_mst_zoku[idx-app.btl_ply_max], x, y, idx);
        } else {
            wk = stat_emy_hp_draw(app, app.btl_chr_hp_write[idx], app.btl_chr_hp_max[idx], app.btl_mst_zoku[idx-app.btl_ply_max], x, y, idx);
        }
        __setColor(app, 0xffff00);
        setHutiColor(app, 0);
        setFont(0, 14);
        // The label text depends on flag bits and is drawn right of the gauge at x plus wk plus
        // 39, in font size 14. Size 20 is restored afterwards.
        if((app.btl_chr_flg2[idx]&32) != 0){
            if((app.btl_chr_flg2[idx]&0x0080) != 0){
                drawString_sub(app, GTEXT.TEXT.no1306, x+wk+39-screen_ofx, y-9-screen_ofy, 5);
            } else if((app.btl_chr_flg2[idx]&0x8000) != 0){
                drawString_sub(app, GTEXT.TEXT.no1307, x+wk+39-screen_ofx, y-9-screen_ofy, 5);
            }
        } else if((app.btl_chr_flg2[idx]&0x8080) != 0){
            drawString_sub(app, GTEXT.TEXT.no1308, x+wk+39-screen_ofx, y-9-screen_ofy, 5);
        }
        setFont(0, 20);
        btl_stat_ptn_draw(app, idx, x+gameSystem.KEY_DIR_MENU, y+gameSystem.KEY_DIR_3, app.btl_chr_stat[idx]);
    }

    private void cha_btl_trans_obj_reset(GameLib app, int chr){
    }
    
    /// <summary>
    /// Returns 1 when flag2 has any bit of 0x0900 set, when konran_bousou_flg is set, or when the
    /// equipment check for KEY_DIR_8 is nonzero. Otherwise it returns 0.
    /// </summary>
    private int berserker_chk(GameLib app, int idx){
        int ret = 0;
        if((app.btl_chr_flg2[idx]&0x0900) != 0 ||
            app.konran_bousou_flg || soubi_kouka_chk(app, idx, gameSystem.KEY_DIR_8) != 0){
            ret = 1;
        }
        return ret;
    }

    int supporter_chk(GameLib app, int idx){
        int ret = 0;
        return ret;
    }

    /// <summary>
    /// Starts a countdown read by ran_critical_flash_chk. The cast keeps only the low byte, so 0
    /// never fires.
    /// </summary>
    void ran_critical_flash_req(GameLib app, int wait){
        app.ran_critical_flash_wait = (byte)wait;
    }
    
    /// <summary>
    /// Each call decrements the countdown. On the call that reaches zero, it raises
    /// SYS_KEY_BUTTON_OFF in other_flg and starts a vibration of 3. For example, a wait of 2 fires
    /// on the second call.
    /// </summary>
    void ran_critical_flash_chk(GameLib app){
        if(app.ran_critical_flash_wait != 0){
            app.ran_critical_flash_wait -= (byte)1;
            if(app.ran_critical_flash_wait == 0){
                app.other_flg |= SYS_KEY_BUTTON_OFF;
                vib_time_set(app, 3);
            }
        }
    }

}
