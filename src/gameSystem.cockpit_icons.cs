/*
 * Draws the field and battle overlay each frame: the select button, the on-screen pad, the
 * right-side menu buttons, the open ring menu and the corner soft-key icons, and registers each
 * one's touch key through sys_key_req. cock_waku_draw drives it. It steps app.cock_draw_alpha
 * toward 40 or 100, and get_top_field_menu_icon_alpha and menu_ckpt_item_draw later read that
 * value, so the icons fade in step with the frame. Buttons drawn with draw_win_cur_area return a
 * press offset of 0 or 3, which the caller adds to the icon on top so both sink together. The
 * other helpers build full-width digit strings, read pattern sizes from app.all_ptn, draw window
 * shadows and work out tap shrink and pulse values.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public partial class gameSystem
{
// Fields first used in this file (their declarations were missing).
int disp_size_ofs;
// Soft-key labels by sftKeyChg / sftKeyChg2 number (key_ctrl makes 戻る and やめる the back key,
// 終了 the end key). Set are those whose use the code shows: 2 the field's menu (cock_waku_draw's
// menu and ring buttons), 3 back on a page, 4 leaving a screen's top, 9 the end of the clear and
// trial saves; the others show no label.
static string[] sftKeyTbl = new System.Func<string[]>(() => { string[] t = new string[42]; t[2] = "メニュー"; t[3] = "戻る"; t[4] = "やめる"; t[9] = "終了"; return t; })();
/// <summary>
/// When true, cock_waku_draw hides the select button, the pad, the adjacent-character button, the
/// menu buttons and the top-left item-5 icon.
/// </summary>
bool share_req_flg;
/// <summary>
/// While nonzero, the button that c_menu_return[0] value 2 would show at the lower right is not
/// drawn.
/// </summary>
int twitter_req_stat;
// The character next to the player, -1 none (gctrl_gchr_init's value).
private int gchr_rinsetu_idx = -1;
// The dungeon escape of each place (scr_hensu[421]): map, cell x, y, next place; 9999 picks rows
// of map_escape_ex_tbl; a negative map, no escape. Plainest data: place 2 (the second map, as map 1's
// warp names it) leads out to map 1's cell (7, 6), place 1 again; the others have none.
private short[][] map_escape_tbl = { new short[] { -1, 0, 0, -1 }, new short[] { -1, 0, 0, -1 }, new short[] { 1, 7, 6, 1 } };
// The large (full-width) digits 0 to 9 that get_str_large_num builds numbers from.
private string[] num_str_large = { "０", "１", "２", "３", "４", "５", "６", "７", "８", "９" };
// The menus' confirmation boxes by number: a question line and two answers, each reading as its
// own name (the texts are not in the sources).
private string[][] menu_sel_str_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 53), i => new string[] { "menu_sel_str_tbl" + i }));
private string[][] menu_sel_ans_str_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 66), i => new string[] { "menu_sel_ans_str_tbl" + i + "_0", "menu_sel_ans_str_tbl" + i + "_1" }));

// ゲーム中のシステム画面の描画を行います。
// @param	GameLib app
// @param	mode	0:ゲーム画面	1:戦闘画面

void cock_waku_draw(GameLib app, int mode)
{
    // Scratch coordinates and counters, reused by every button block below.
    int x,y,i;
    // cock_draw_flg gates the corner soft-key icons at the end, and icon_draw_flg gates the whole
    // field-icon block. ab_btn_draw_flg is cleared while the player is moving, and btn_disp_flg
    // records whether the menu buttons were left visible.
    int cock_draw_flg = 1,icon_draw_flg = 1,btn_disp_flg=0,ab_btn_draw_flg = 1;
    // Both alphas are percentages, from 0 to 100.
    int dt_cock_alpha = 100,dt_icon_alpha = 100;
    int icon_y_add = 0;
    int scale = 0,icon_x,icon_y;
    int work;
    int x_work;
    int zoom_x,zoom_y;

    x=0;y=0;i=0;work=0;

    // An effect wait, or an effect whose low seven bits are 0xb or 12, hides only the corner
    // icons; the field icons still draw.
    if(app.efe_wait_pha != 0 || 
        (app.efe_draw_flg !=0 && ((app.efe_draw_flg & 0x7f ) == 0xb || (app.efe_draw_flg & 0x7f) == 12 ))){
        cock_draw_flg = 0;
    }else if(app.gamPha == 13 && ((app.gchr_flg[app.plyIdx] & SYS_KEY_BUTTON_MOVE_END) != 0)){
        cock_draw_flg = 0;
        icon_draw_flg = 0;
    }
    // The field block is skipped only when all of these hold: phase 13, a script lock, a message
    // wait or a nonzero airship offset, scr_hensu[254] not 14 or 15, and no effect wait. Otherwise
    // it runs.
    if(!(app.gamPha == 13 && (Scr_lock_chk(app) || app.scr_msg_wait != 0 ||(app.air_ship_addy != 0 || app.air_ship_obj_x != 0 || app.air_ship_obj_y != 0)) && app.scr_hensu[254] != 14 && app.scr_hensu[254] != 15 && app.efe_wait_pha == 0)){
        // The icons are also withheld while the sprite hide flag is set or a heal, riremito or
        // portal phase is running.
        if((shared_data.key_spr_not_draw == 0) && icon_draw_flg != 0 && app.heal_auto_pha == 0 && app.riremito_pha == 0 && app.map_portal_pha == 0){
            // The icons show while syswindow_key_on_wait is positive. Otherwise they need bits 1
            // and 256 of sys_window_flg clear, and then either bit 16 set with the KEY_DIR_18 bits
            // clear, or none of the bits in 47 set.
            if(shared_data.syswindow_key_on_wait > 0 ||
                ((shared_data.sys_window_flg & 257) == 0 && 
                (((shared_data.sys_window_flg & KEY_DIR_18) == 0 &&
                (shared_data.sys_window_flg & 16) != 0) ||
                (shared_data.sys_window_flg & 47) == 0))){

                // The fade only moves while the menu is closed. With the menu open, dt_cock_alpha
                // keeps its 100 while app.cock_draw_alpha holds its last value.
                if(app.menu_open_flg==0){
                    // Below 40 the alpha drops by 10 per frame to a floor of 40; from 100 it
                    // reaches 40 in six frames. Otherwise it climbs back by 10 per frame to 100.
                    if(app.cock_half_wait < 40 ){
                        if ( app.cock_draw_alpha > 40 ){
                            app.cock_draw_alpha -=10 ;
                        }else{
                            app.cock_draw_alpha = 40;
                        }
                        dt_cock_alpha = app.cock_draw_alpha;
                    }else if(app.cock_draw_alpha != 100 ){
                        if ( app.cock_draw_alpha < 100 ){
                            app.cock_draw_alpha += 10;
                        }else{
                            app.cock_draw_alpha = 100;
                        }
                        dt_cock_alpha = app.cock_draw_alpha;
                    }
                }
                // The user setting sys_save[44] scales the result as a percentage; for example, a
                // fade of 40 with a setting of 50 gives 20.
                dt_cock_alpha = dt_cock_alpha * app.sys_save[44] / 100;

                // A nonzero type from select_btn_typ_get puts the select button at the lower
                // right.
                int tmp = select_btn_typ_get(app);

                if(tmp!=0 && !share_req_flg){
                //select 
                    x = 746 + disp_size_ofs;
                    y = 468 + screen_ofy;
                    select_btn_draw(app,tmp,x,y,dt_cock_alpha);
                }
                // The pad is drawn only when sys_save[28] is above 1 and sys_save[31] is 0.
                // Setting 3 enlarges it to 120 percent.
                if(app.sys_save[28] > 1 && app.sys_save[31] == 0 && !share_req_flg ){
                    x = 44+shared_data.key_disp_ofs[0].ofsX - disp_size_ofs + iPhoneXCenter0Get() / 2;
                    y = 340+shared_data.key_disp_ofs[0].ofsY + screen_ofy;

                    scale = 100;
                    if(app.sys_save[28] == 3){
                        scale = scale * 120 / 100;
                    }
                    work = 0;
                    // With key_deg not -1, analog_key_dir_flg is compared against eight direction
                    // masks. Each match picks a sys_tex_font sprite from 3 to 6, two masks per
                    // sprite; for example, 64 or 65 gives sprite 3.
                    if(shared_data.key_deg != -1){
                        long[] key = {
                            64,65,1,129,
                            128,136,8,72
                        };
                        int[] key_idx = {
                            3,3,4,4,
                            5,5,6,6
                        };
                        for(i =0;i<8;i++ ){
                            if(shared_data.analog_key_dir_flg == key[i]){
                                x_work = key_idx[i];
                                SprReqSub(shared_data.sys_tex_font[x_work],x,y,-1,-1,-1,-1,0,0,scale,scale,0,-1,0,dt_cock_alpha,100);
                                work = 1;
                                break;
                            }
                        }
                    }
                    // With no mask matched, or key_deg at -1, the pad falls back to sprite 2.
                    if(work==0){
                        SprReqSub(shared_data.sys_tex_font[2],x,y,-1,-1,-1,-1,0,0,scale,scale,0,-1,0,dt_cock_alpha,100);
                    }
                }

                // A character is adjacent: the select button is drawn with type 1.
                if(gchr_rinsetu_idx != -1 && !share_req_flg){

                    x = 746 + disp_size_ofs;
                    y = 468 + screen_ofy;
                    select_btn_draw(app,1,x,y,dt_cock_alpha);

                    // Touch key 10 starts 20 up and to the left of the button and is 40 larger
                    // than system image 0, so it reaches 20 past each side of the 746, 468 spot.
                    x = 726 + disp_size_ofs;
                    y = 448 + screen_ofy;
                    sys_key_req(10,x,y,get_sys_image_size(0,0) + 40,get_sys_image_size(0,1) + 40,1,2);
                }
                // Taken after the fade step above, so the icons use this frame's cockpit alpha.
                dt_icon_alpha = get_top_field_menu_icon_alpha(app);

                // Pattern 537 sits 30 pixels in from the right edge of the 960-wide layout.
                if(kakin_taiken_flg){
                    int wd = get_ptn_width(app,537);
                    int ht = get_ptn_height(app,537);

                    x = 960 + screen_ofx - wd - 30;
                    y = 20 - screen_ofy;

                    // Its touch key 15 is registered only when crack_flg and scr_hensu[422] are
                    // both 0; otherwise the icon is drawn but cannot be tapped.
                    if(shared_data.crack_flg == 0 && app.scr_hensu[422] == 0){
                        sys_key_req(15,x+10,y+10,wd,ht,1,2);
                    }

                    zoom_x = 0;
                    zoom_y = 0;
                    icon_y_add = 100;
                    // While key 15 is held past its first frame, the scale becomes 80. The zoom
                    // offsets then keep the icon centred: a 100-pixel-wide pattern shifts by (100
                    // - 80) / 2 = 10.
                    icon_y_add = get_tap_icon_scale(app,icon_y_add,15);
                    if(icon_y_add != 100){
                        zoom_x = (wd - wd * icon_y_add/100 )/2;
                        zoom_y = (ht - ht * icon_y_add/100 )/2;
                    }

                    draw_ptn_sub2(app,537,x + 10 + zoom_x ,y + 10 + zoom_y,icon_y_add,icon_y_add,0,dt_icon_alpha,100,0,0,0,0,0,0);

                }

                share_btn_draw(app,15);

                if(cock_draw_flg != 0  && !share_req_flg){
                    // The player counts as moving when joy has any bit of 201 set, or, with the
                    // pad off (sys_save[28] at 1 or less), when a touch or a next position is
                    // pending.
                    if((app.joy & 201) != 0 ||
                        (app.sys_save[28] <= 1 && 
                            (touch_pos_x[0] != -1 || 
                                app.ply_next_pos_x != -1 || 
                                app.ply_next_pos_y != -1 ))){
                        // The menu buttons are hidden and the menu closed only if none of the
                        // menu-related keys (256, 512, _KEY_DIR_22, _KEY_DIR_20, _KEY_DIR_23) is
                        // held or triggered this frame.
                        if(app.menu_open_flg==0 && 
                            (app.joy & 256) == 0 && (app.joyTrg & 256) == 0 &&
                            (app.joy & 512) == 0 && (app.joyTrg & 512) == 0 && 
                            (app.joy & _KEY_DIR_22) == 0 && (app.joyTrg & _KEY_DIR_22) == 0 && 
                            (app.joy & _KEY_DIR_20) == 0 && (app.joyTrg & _KEY_DIR_20) == 0 && 
                            (app.joy & _KEY_DIR_23) == 0 && (app.joyTrg & _KEY_DIR_23) == 0){

                            ab_btn_draw_flg = 0;
                            app.menu_open_flg = 0;
                        }
                    }else{
                        // An open menu closes on a move key, or on a tap with no keys held that
                        // nowTapMoveCancelArea does not flag. The windows below mark their own
                        // area through setTapMoveCancelArea.
                        if(app.menu_open_flg > 0){
                            if( (app.joy & 201)!=0 ||
                                (app.joy == 0 && touch_pos_x[0] != -1 && nowTapMoveCancelArea == false)){
                                app.menu_open_flg = 0;
                            }
                        }
                    }

                    if(app.menu_open_flg == 0){

                        // Closed-menu state: a 92x156 window at the right edge holds the menu
                        // button with key 9. The button is not drawn in phase 34 or while mnuFlg
                        // is set.
                        if(ab_btn_draw_flg != 0 
                            && (app.c_menu_return[0] != 0)
                            && app.gamPha != 34
                            && app.mnuFlg == 0){
                            x = 864 + screen_ofx - iPhoneXCenter0Get();
                            y = 280 + screen_ofy;
                            window_draw(app, x, y, 92, 156, 4096, 0, 100, dt_icon_alpha);
                            setTapMoveCancelArea(x, y, 92, 156);

                            // draw_win_cur_area returns the press offset, and adding work to the
                            // icon makes it sink with its frame.
                            work = draw_win_cur_area(app,x+12,y+8,70,48,64, 0, 100, dt_icon_alpha,9);
                            draw_ptn_sub2(app,363,x+12+35-get_ptn_width(app,363)/2+work,y+8+24-get_ptn_height(app,363)/2+work,100,100,0,dt_icon_alpha,100,0,0,0,0,180,0);
                            sys_key_req(9,x+12,y,70,68,1,2);
                            // Below it, with a party, the button that splits the party or rejoins it.
                            if(isEnableChangeFrontCharacter()){
                                draw_win_cur_area(app,x+12,y+164,70,48,64, 0, 100, dt_icon_alpha,KEY_DIR_10);
                            }
                            // Pattern 216 is laid over the button's top-left corner while
                            // farm_syuukaku_chk reports nonzero.
                            if(farm_syuukaku_chk(app) != 0){
                                draw_ptn_sub2(app,216,x+12+work,y+8+work,90,90,0,dt_icon_alpha,100,0,0,0,0,0,0);
                            }
                        }	
                    }else{
                        // The open menu uses a wider 172x316 window. The menu button moves 80 to
                        // the right so it stays at the same x: 784 + 80 = 864, the closed-state x.
                        x = 784 + screen_ofx- iPhoneXCenter0Get();
                        y = 120 + screen_ofy;
                        window_draw(app, x, y, 172, 316, 4096, 0, 100, dt_icon_alpha);
                        setTapMoveCancelArea(x, y, 172, 316);

                        work = draw_win_cur_area(app,x+12+80,y+8,70,48,64, 0, 100, dt_icon_alpha,9);
                        draw_ptn_sub2(app,363,x+12+35-get_ptn_width(app,363)/2+80+work,y+8+24-get_ptn_height(app,363)/2+work,100,100,0,dt_icon_alpha,100,0,0,0,0,0,0);
                        sys_key_req(9,x+12+80,y,70,68,1,2);

                        // With the pad on, a 540x540 touch key KEY_DIR_23 is also registered at
                        // the screen's lower-left corner.
                        if(app.sys_save[28] >= 2){
                            sys_key_req(KEY_DIR_23,-screen_ofx,screen_height- 540,540,540,1,2);
                        }
                    }
                    icase_joy_act_req(106,0);

                    // Ring buttons. Each one's frame switches to mode 0x100080 when sys_save[31]
                    // is set and hard_key_now equals that button's number (22, 3, 4, 25);
                    // otherwise it uses 0x80.
                    if(app.menu_open_flg > 0){
                        
                        x = 876 + screen_ofx - iPhoneXCenter0Get();
                        y = 196 + screen_ofy;
                        icon_y_add = 100;
                        // These are the same four tests that make menu_ckpt_item_draw item 2 draw
                        // at half alpha and withhold its touch key.
                        if(app.scr_flg[15] != 0 || 
                            app.scr_hensu[422] != 0 ||
                            app.btl_jump != 0 ||
                            app.sys_save[55] == 0
                            ){
                            icon_y_add = 50;
                        }
                        if(app.sys_save[31] != 0 && app.hard_key_now == 22 ){
                            
                            work = draw_win_cur_area(app,x,y,70,70,0x100080 , 0 ,icon_y_add,dt_icon_alpha,36);
                        }else{
                            work = draw_win_cur_area(app,x,y,70,70,0x80,0,icon_y_add,dt_icon_alpha,36);
                        }
                        menu_ckpt_item_draw(app,2,x+35+work,y+35+work,3,0,0,90);

                        x = 796 + screen_ofx -iPhoneXCenter0Get();
                        y = 276 + screen_ofy;
                        // The icon is drawn at 90 percent, and x + 35 - icon_x / 2 centres it in
                        // the 70-wide box; a 60-wide pattern gives icon_x 54, so its left edge
                        // lands at x + 8.
                        icon_x = get_ptn_width(app,362)*9/10;
                        icon_y = get_ptn_height(app,362)*9/10;
                        icon_y_add = 100;
                        // With scr_flg[138] clear, the button is dimmed to 50, gets key 0 instead
                        // of 17, and is overlaid with pattern 95.
                        if(app.scr_flg[138]==0){
                            icon_y_add = 50;
                        }
                        if(app.sys_save[31] != 0 && app.hard_key_now == 3 ){
                            work = draw_win_cur_area(app,x,y,70,70,0x100080 , 0 ,icon_y_add,dt_icon_alpha,icon_y_add!=100?0:17);
                        }else{
                            work = draw_win_cur_area(app,x,y,70,70,0x80,0,icon_y_add,dt_icon_alpha,icon_y_add!=100?0:17);
                        }
                        draw_ptn_sub2(app,362 ,x + 35 - icon_x / 2 + work,y + 35 - icon_y / 2 + work,90,90,0,dt_icon_alpha,icon_y_add,0,0,0,0,0,0);
                        if(icon_y_add != 100){
                            icon_x = get_ptn_width(app,95)*9/10;
                            icon_y = get_ptn_height(app,95)*9/10;
                            draw_ptn_sub2(app,95 ,x + 35 - icon_x / 2 + work,y + 35 - icon_y / 2 + work,90,90,0,dt_icon_alpha,100,0,0,0,0,0,0);
                        }

                        x = 796 + screen_ofx - iPhoneXCenter0Get();
                        y = 196 + screen_ofy;
                        icon_x = get_ptn_width(app,352)*9/10;
                        icon_y = get_ptn_height(app,352)*9/10;
                        icon_y_add = 100;
                        if(app.sys_save[31] != 0 && app.hard_key_now == 4 ){
                            work = draw_win_cur_area(app,x,y,70,70,0x100080 , 0 ,icon_y_add,dt_icon_alpha,icon_y_add!=100?0:18);
                        }else{
                            work = draw_win_cur_area(app,x,y,70,70,0x80,0,icon_y_add,dt_icon_alpha,icon_y_add!=100?0:18);
                        }
                        // The frame for pattern 352 keeps icon_y_add at 100, so it always receives
                        // key 18.
                        draw_ptn_sub2(app,352 ,x + 35 - icon_x / 2 + work,y + 35 - icon_y / 2 + work,90,90,0,dt_icon_alpha,icon_y_add,0,0,0,0,0,0);

                        if(farm_syuukaku_chk(app) != 0){
                            draw_ptn_sub2(app,216,x+work,y+work,90,90,0,dt_icon_alpha,100,0,0,0,0,0,0);
                        }

                        if(app.map_portal_pha == 0){

                            int get_mons_num = monster_group_get(app,app.gchr_x[app.plyIdx] / app.map_cel_size,app.gchr_y[app.plyIdx] / app.map_cel_size,1);
                            x = 876 + screen_ofx - iPhoneXCenter0Get();
                            y = 276 + screen_ofy;

                            // scr_hensu[421] indexes map_escape_tbl and must lie from 0 to 2. An
                            // escape exists when the row's map is not negative and scr_hensu[425]
                            // is 0; otherwise the button is drawn at 50 with key 0 and the pattern
                            // 95 overlay.
                            if(map_escape_tbl[(int)app.scr_hensu[421]][0] >= 0 &&
                                app.scr_hensu[425] == 0 ){
                                if(app.sys_save[31] != 0 && 
                                    app.menu_open_flg != 0 && 
                                    app.hard_key_now == 25 ){
                                    work = draw_win_cur_area(app,x,y,70,70,0x100080 , 0 ,100,dt_icon_alpha,39);
                                }else{
                                    work = draw_win_cur_area(app,x,y,70,70,0x80,0,100,dt_icon_alpha,39);
                                }
                                menu_ckpt_item_draw(app,35,x+35+work,y+35+work,3,0,0,90);
                            }else{
                                if(app.sys_save[31] != 0 && 
                                    app.menu_open_flg != 0 && 
                                    app.hard_key_now == 25 ){
                                    work = draw_win_cur_area(app,x,y,70,70,0x100080 , 0 ,50,dt_icon_alpha,0);
                                }else{
                                    work = draw_win_cur_area(app,x,y,70,70,0x80,0,50,dt_icon_alpha,0);
                                }
                                menu_ckpt_item_draw(app,35,x+35+work,y+35+work,3,0,0,90);

                                icon_x = get_ptn_width(app,95)*9/10;
                                icon_y = get_ptn_height(app,95)*9/10;

                                draw_ptn_sub2(app,95,x + 35 - icon_x / 2 + work,y + 35 - icon_y / 2 + work,90,90,0,dt_icon_alpha,100,0,0,0,0,0,0);
                            }
                        }
                    }
                    pad_chg_draw(app,dt_icon_alpha);
                }
                // btn_disp_flg stays 0 when the movement test above hid the menu buttons, or when
                // the field block did not run.
                if(ab_btn_draw_flg!=0) btn_disp_flg = 1;
            }
        }
        if(app.riremito_pha != 0){
            __setColor(app,0xFFFFFF);
            // Confirmation box 15. (selAsk + 1) & 1 swaps the highlighted answer: selAsk 0 gives
            // 1, and selAsk 1 gives 0.
            if(app.riremito_pha == 1){
                sel_window_draw(app, 5, 220, menu_sel_str_tbl[15], menu_sel_ans_str_tbl[15], 2, (app.selAsk + 1) & 1 , 19, 1, 0xFFFFFF);
            }
        }
    }
    else if(Scr_lock_chk(app) || app.scr_msg_wait != 0){
        if(app.c_menu_return[1] != 41 && app.yad_plate_flg == 0 && app.scr_msg_shop_msg_flg != 1 ){
            share_btn_draw(app,-1);
        }
    }
    // Without the menu buttons, the corner icons for c_menu_return[0] value 2 and c_menu_return[1]
    // value 5 are suppressed as well.
    if(btn_disp_flg == 0){
        if(app.c_menu_return[0] == 2 || app.c_menu_return[1] == 5){
            cock_draw_flg = 0;
        }
    }
    // The corner icons also need a zero airship offset, and they skip the scr_hensu[254] values 26
    // and 27 while a lock or message wait is active.
    if(cock_draw_flg != 0 && app.air_ship_addy == 0 && app.air_ship_obj_x == 0 && app.air_ship_obj_y == 0){
        if( (Scr_lock_chk(app) == false && app.scr_msg_wait == 0) || (app.scr_hensu[254] != 26 && app.scr_hensu[254] != 27) ){
            if(mode!=1){
                // c_menu_return[0] picks the lower-right soft key: 3 shows item 0 once
                // menu_act_time is 0, 2 shows the item-1 button, 4 shows item 0, 9 shows item 3,
                // and 17 shows the text no474.
                if(app.c_menu_return[0] != 0){
                    if(app.gamPha != 34 || app.mnuFlg !=0){
                        if(app.c_menu_return[0] == 3){
                            if(app.menu_act_time == 0){
                                menu_ckpt_item_draw(app,0,872,525,2,0,8);
                            }
                        }
                        else if(app.c_menu_return[0] == 2){
                            if(twitter_req_stat == 0){
                                x = 876 + screen_ofx - iPhoneXCenter0Get();
                                y = 356 + screen_ofy;
                                if(app.sys_save[31] != 0 && app.menu_open_flg != 0 && app.hard_key_now == 26 ){
                                    work = draw_win_cur_area(app,x,y,70,70,0x100080 , 0 ,1000,dt_icon_alpha,8);
                                }else{
                                    work = draw_win_cur_area(app,x,y,70,70,0x80,0,1000,dt_icon_alpha,8);
                                }
                                menu_ckpt_item_draw(app,1,x+35+work,y+35+work,2,0,0,100);
                            }	
                        }else if(app.c_menu_return[0] == 4){
                            menu_ckpt_item_draw(app,0,872,525,0,0,8);
                        }else if(app.c_menu_return[0] == 9){
                            menu_ckpt_item_draw(app,3,872,525,2,0,8);
                        }else if(app.c_menu_return[0] == 17){
                            // double_touch_init runs only while double_touch_chk_flg is false.
                            if(double_touch_chk_flg == false){
                                double_touch_init(true);
                            }
                            __setColor(app,0xFFFFFF);
                            _drawString(GTEXT.TEXT.no474 , 625 , 6);
                        }
                    }else{
                        // In phase 34 with mnuFlg at 0, values 3 and 4 move item 0 to the top-left
                        // corner instead.
                        if(app.c_menu_return[0] == 3){
                            menu_ckpt_item_draw(app,0,14 - disp_size_ofs , 6 - screen_ofy ,0,0,8);
                        }else if(app.c_menu_return[0] == 4){
                            menu_ckpt_item_draw(app,0,14 - disp_size_ofs , 6 - screen_ofy ,0,0,8);
                        }
                    }
                }
                // c_menu_return[1] picks the top soft key, except value 5 while the menu is open:
                // 41 shows item 5 at the top left, 6 shows item 7 and 16 shows item 0.
                if(app.c_menu_return[1] != 0){
                    if(!(app.c_menu_return[1] == 5 && app.menu_open_flg > 0 )){
                        if(app.c_menu_return[1] == 41){
                            if(!share_req_flg)menu_ckpt_item_draw(app,5,15-screen_ofx,15 - screen_ofy,3,0,9);
                            if(app.yad_plate_flg == 0 && app.scr_msg_shop_msg_flg != 1)
                                share_btn_draw(app,41);
                        }else if(app.c_menu_return[1] == 6){
                            menu_ckpt_item_draw(app,7,685,18,3,0,9);
                        }else if(app.c_menu_return[1] == 16){
                            menu_ckpt_item_draw(app,0,685,18,3,0,9);
                        }
                    }
                }
            }else{
                // In battle mode only value 3 is shown, as item 0 at 872, 525 with key 8.
                if(app.c_menu_return[0] != 0){
                    if(app.c_menu_return[0] == 3){
                        if(app.gamPha != 34 || app.btl_pha == 9 || app.btl_pha == 8){
                            menu_ckpt_item_draw(app,0,872,525,2,0,8);
                        }else{
                            menu_ckpt_item_draw(app,0,872,525,2,0,8);
                        }
                    }
                }
            }
        }
    }
}

/// <summary>
/// Icon alpha for the menu icons. While the cockpit is fading (cock_half_wait below 40, or
/// cock_draw_alpha not 100) it follows cock_draw_alpha; otherwise it is 100. The result is scaled
/// by sys_save[141] as a percentage, so a fade of 60 with a setting of 80 gives 48. cock_waku_draw
/// calls it after stepping the fade, so it sees this frame's value.
/// </summary>
int get_top_field_menu_icon_alpha (GameLib app )
{
    int dt_icon_alpha = 100;

    if(app.cock_half_wait < 40 ){
        dt_icon_alpha = app.cock_draw_alpha;
    }else if(app.cock_draw_alpha != 100 ){
            dt_icon_alpha = app.cock_draw_alpha;
    }
    dt_icon_alpha = dt_icon_alpha * app.sys_save[141] / 100;

    return dt_icon_alpha;
}

// 指定数値を大フォントの数値文字列に変換します。
// @param	值		指定数値
// @param	zketa	桁指定
// @return	文字列
string get_str_large_num(GameLib app, int data , int zketa)
{
    // Builds the string from the lowest digit up, inserting each full-width digit in front. zketa
    // is a minimum width padded with zeros: data 7 with zketa 3 loops three times and gives "００７".
    // With zketa 0, only the digits needed are written, and 0 gives one digit. A negative value is
    // made positive first, and GTEXT.TEXT.no475 is put in front at the end.
    int idx;
    int minus_flg=0;
    StringBuilder ret = new StringBuilder();

    if(data < 0){
        minus_flg = 1;
        data *= -1;
    }
    do{
        idx = data % 10;
        data = data / 10;
        ret.Insert(0 , num_str_large[idx]);
        if(zketa != 0) zketa--;
    }while(data != 0 || zketa != 0);

    if(minus_flg != 0){
        ret.Insert(0 , GTEXT.TEXT.no475);
    }
    return ret.ToString();
}

// 指定数値を大フォントの数値文字列に変換します。
// @param	值		指定数値
// @param	zketa	桁指定
// @return	文字列
string get_str_large_numL(GameLib app, long data , int zketa)
{
    // Same digit loop for long values. There is no sign step, so data is taken to be zero or more.
    long idx;
    StringBuilder ret = new StringBuilder();

    do{
        idx = data % 10;
        data = data / 10;
        ret.Insert(0 , num_str_large[idx]);
        if(zketa != 0) zketa--;
    }while(data != 0 || zketa != 0);

    return ret.ToString();
}

// 指定数値の桁数を求めます
// @param	数値
// @return	桁数
int get_num_keta(GameLib app, int data)
{
    // Returns how many decimal digits data has, up to 6: 9 gives 1, 10 gives 2, and 100000 or
    // anything larger runs past the five tested limits to i = 5 and returns 6. Zero and negative
    // values return 1.
    int[] num_keta ={9,99,999,9999,99999,999999};
    int i;

    for(i=0;i<num_keta.Length -1 ;i++ ){
        if(data <= num_keta[i]){
            break;
        }
    }
    return i+1;
}


// ゲーム中のシステム画面のタップ操作中のアイコンのスケールを求めます。
// @param	GameLib app
// @param	ptn			画像ID
// @param	scale		元スケール
// @param	key_req		システムキーID
// @return	新しいスケール

int get_tap_icon_scale(GameLib app, int ptn , int scale , int key_req )
{
    // Works out the tapped scale, then stores in app.zoom_ofs the shift that keeps pattern ptn
    // centred at that scale.
    int ret_scale = get_tap_icon_scale(app,scale,key_req);
    set_ptn_zoom_ofs(app,ptn,scale,ret_scale);

    return ret_scale;
}

/// <summary>
/// A key counts as held when its bit (1 &lt;&lt; key_req) is set in joy but not in joyTrg, so the
/// first frame of a press is skipped. A held icon shrinks to 80 percent: 100 becomes 80 and 90
/// becomes 72. key_req 0 never shrinks.
/// </summary>
int get_tap_icon_scale(GameLib app, int scale , int key_req )
{
    //タップ中のアイコンのスケール
    if(key_req != 0){
        if((app.joyTrg & (1L << key_req)) == 0 && (app.joy & (1L << key_req)) != 0){
            scale = scale * 80 / 100;
        }
    }
    return scale;
}

/// <summary>
/// Offsets are half the size lost between the two scales. A 70-wide pattern going from 100 to 80
/// shifts by (70 - 56) / 2 = 7. With equal scales, both offsets are reset to 0.
/// </summary>
void set_ptn_zoom_ofs(GameLib app, int ptn , int def_scale,int after_scale)
{
    app.zoom_ofs[0] = 0;
    app.zoom_ofs[1] = 0;
    if(def_scale != after_scale){
        int w,h;
        w = get_ptn_width(app,ptn);
        h = get_ptn_height(app,ptn);
        app.zoom_ofs[0] = (w * def_scale / 100 - w * after_scale / 100) / 2;
        app.zoom_ofs[1] = (h * def_scale / 100 - h * after_scale / 100) / 2;
    }
}

/// <summary>
/// sysTim / spd, taken modulo 91, maps to an angle from 0 to 180 degrees, and the sine of that
/// angle rises and falls once per cycle. max 100 with num 30 gives 100 at the ends and 100 - 31 =
/// 69 at the middle. A larger spd slows the cycle.
/// </summary>
int ping_pong_num_get(GameLib app,int max ,float num, int spd = 1)
{
    return max - (int)(Mathf.Sin(180 * (app.sysTim / spd % 91) / 90.0f * (float)(Math.PI / 180.0f)) * (num + 1));
}

void share_btn_draw(GameLib app, int key = 15)
{
}

// メニュー系アイコンを描画します。
// @param	GameLib app
// @param	menu_item		描画アイコンの指定
// @param	x				x座標
// @param	y				y座標
// @param	menu_item_sel	描画する画像を2種類持つもので、どちらの画像を描画するか選択
// @param	def_scale		元スケール
// @param	key_req			システムキーID
void menu_ckpt_item_draw(GameLib app, int menu_item,int x,int y,int menu_item_type,int menu_item_sel,int key_req , int def_scale = 100)
{
    // One row per menu_item. Columns 0 and 1 are the patterns chosen by menu_item_sel & 1, and
    // column 2 is a sftKeyTbl index that only the fallback branch draws as a label; -1 means none.
    int[][] p_ptn ={
        new int[]{-1,-1,3},
            new int[]{-1,-1,-1},
            new int[]{265,265,-1},
            new int[]{-1,-1,-1},
            new int[]{-1,-1,-1},
            new int[]{71,71,41},
            new int[]{72,72,-1},
            new int[]{-1,-1,-1},
            new int[]{70,70,12},
            new int[]{61,61,13}
    };
    int scale,draw_add_x,draw_add_y,wd,ht,alpha;

    int dt_icon_alpha = get_top_field_menu_icon_alpha(app);
    scale = def_scale;
    draw_add_x=0;
    draw_add_y=0;

    // The held-key shrink applies to every branch that uses scale. The item 0 and 3 branch resets
    // scale to 100 and shows the press through tap_add instead.
    scale = get_tap_icon_scale(app,scale,key_req);

    //ゲーム画面のメニューアイコン
    if(menu_item == 0 || menu_item == 3){

        // Items 0 and 3 share this drawing, and soft_key_ret_hide hides both. The frame alpha
        // pulses between 100 and 69.
        if(app.soft_key_ret_hide == 0){
            alpha  = ping_pong_num_get(app,100,30,1);

            // While farm_efe_set is nonzero, the frame and icon are halved in alpha and key_req
            // becomes 0, so no press or touch key is registered.
            if(app.farm_efe_set != 0){
                alpha /= 2;
                key_req = 0;
            }
            int tap_add = draw_win_cur_area(app,x,y,70,90,0x040000 , 100 ,alpha,key_req,0,0,80,0);

            scale = 100;
            int aa = 100;
            if(app.farm_efe_set != 0){ 
                aa /=2;
            }

            draw_ptn_sub2(app,64,x+2+tap_add,y+11+tap_add,scale,scale,0,100,aa,0,0,0,0,0,0);
        }
    }
    else if(menu_item == 35){
        // Pattern 72 is centred on x, y. It is full alpha only under the same escape test
        // cock_waku_draw uses, and half alpha otherwise.
        if(scale != 100){
            wd = get_ptn_width(app,72) * scale/ 100;
            ht = get_ptn_height(app,72) * scale / 100;
        }else{
            wd = get_ptn_width(app,72) ;
            ht = get_ptn_height(app,72) ;
        }
        if(map_escape_tbl[(int)app.scr_hensu[421]][0] >= 0 && app.scr_hensu[425] == 0 ){
            draw_ptn_sub2(app,72,x - wd/2,y - ht/2,scale,scale,0,dt_icon_alpha,100,0,0,0,0,0,0);
        }else{
            draw_ptn_sub2(app,72,x - wd/2,y - ht/2,scale,scale,0,dt_icon_alpha,50,0,0,0,0,0,0);
        }
        // The 70x70 touch key is centred on the same point.
        if(key_req != 0){
            sys_key_req(key_req,x-35,y-35,70,70,1,2);
        }
    }
    else if(menu_item == 2){
        if(scale != 100){
            wd = get_ptn_width(app,p_ptn[menu_item][0]) * scale/ 100;
            ht = get_ptn_height(app,p_ptn[menu_item][0]) * scale / 100;
        }else{
            wd = get_ptn_width(app,p_ptn[menu_item][0]) ;
            ht = get_ptn_height(app,p_ptn[menu_item][0]) ;
        }


        // Any of these four conditions dims the icon to 50 percent.
        alpha = 100;
        if(app.scr_flg[15] != 0 || 
            app.scr_hensu[422] != 0 ||
            app.btl_jump != 0 ||
            app.sys_save[55] == 0
            ){
            alpha = 50;
        }
        draw_ptn_sub2(app,p_ptn[menu_item][0],x - wd/2,y - ht/2,scale,scale,0,dt_icon_alpha,alpha,0,0,0,0,0,0);
        
        // The touch key is registered only at full alpha, so a dimmed item 2 cannot be tapped.
        if(key_req != 0 && alpha == 100 ){
            sys_key_req(key_req,x-35,y-35,70,70,1,2);
        }

    }
    else if(menu_item == 5){
        // The offsets are taken from the full size, so a shrunk icon stays centred at the spot it
        // has when unshrunk.
        if(scale != 100){
            wd = get_ptn_width(app,p_ptn[menu_item][0]) ;
            ht = get_ptn_height(app,p_ptn[menu_item][0]) ;
            draw_add_x = (wd - wd * scale/ 100 )/ 2;
            draw_add_y = (ht - ht * scale / 100 )/ 2;
        }
        
        alpha  = ping_pong_num_get(app,100,30,1);
        // The base alpha uses sys_save[141] directly, so this icon ignores the cockpit fade while
        // the pulse still applies.
        draw_ptn_sub2(app,p_ptn[menu_item][0],x+draw_add_x,y+draw_add_y,scale,scale,0,100 * app.sys_save[141] / 100,alpha,0,0,0,0,0,0);
        if(key_req != 0){
            sys_key_req(key_req,x,y,90,90,1,2);
        }
        
    }
    else if(menu_item == 9 || menu_item == 8 ){
        // Items 8 and 9 are drawn from their top-left corner at full scale, and the touch key
        // matches the pattern's size.
        draw_ptn_sub2(app,p_ptn[menu_item][0],x,y,100,100,0,dt_icon_alpha,100,0,0,0,0,0,0);
        if(key_req != 0){
            sys_key_req(key_req,x,y,get_ptn_width(app,p_ptn[menu_item][0]),get_ptn_height(app,p_ptn[menu_item][0]),1,2);
        }
    }
    else if(menu_item == 1){
        if(scale != 100){
            wd = get_ptn_width(app,87) * scale/ 100;
            ht = get_ptn_height(app,87) * scale / 100;
        }else{
            wd = get_ptn_width(app,87) ;
            ht = get_ptn_height(app,87) ;
        }

        draw_ptn_sub2(app,87,x - wd/2,y - ht/2,scale,scale,0,dt_icon_alpha,100,0,0,0,0,0,0);

        // While a trophy condition or a subquest is cleared, pattern 216 is drawn at the icon's
        // top-right corner. Otherwise quest_clear_reset runs every frame the icon is drawn.
        if(trophy_jyouken_clear_chk(app)!= 0 || SubQuestClearCheck(app) ){
            draw_ptn_sub2(app,216,x+wd/2 - get_ptn_width(app,216),y - ht/2,100,100,0,dt_icon_alpha,100,0,0,0,0,0,0);
                
        }else{
            quest_clear_reset(app);
        }
        // Touch key 8 is registered here whatever key_req was passed.
        sys_key_req(8,x-35,y-35,70,70,1,2);

    }
    else{
        draw_add_x = draw_add_y = 0;
        // Fallback for the other rows, which requires menu_item from 0 to 9. When the row's
        // pattern is -1, nothing is drawn and the touch key gets a 0x0 size.
        if(p_ptn[menu_item][menu_item_sel & 1] != -1){
            draw_ptn(app,p_ptn[menu_item][menu_item_sel & 1],x,y);

            if(p_ptn[menu_item][2] != -1){
                __setColor(app,0xFFFFFF);
                setHutiColor(app,0);

                // The label is drawn in white with outline colour 0, 50 right and 28 down from the
                // icon's corner.
                drawString_sub(app,sftKeyTbl[p_ptn[menu_item][2]],x+50,y+28,9);
            }

            draw_add_x = get_ptn_width(app,p_ptn[menu_item][menu_item_sel & 1]);
            draw_add_y = get_ptn_height(app,p_ptn[menu_item][menu_item_sel & 1]);
        }
        if(key_req != 0){
            sys_key_req(key_req,x,y,draw_add_x,draw_add_y,1,2);
        }

    }

}

int get_ptn_width(GameLib app,int ptn)
{
    // app.all_ptn holds four values per pattern, with the width third and the height fourth. A
    // pattern whose image entry in shared_data.all_img is -1 reports 0.
    int i = ptn * 4;
    int idx = app.all_idx[ptn];
    if(shared_data.all_img[idx] == -1)return 0;

    return app.all_ptn[i+2];
}

int get_ptn_height(GameLib app,int ptn)
{
    // Same layout as get_ptn_width, reading the fourth value.
    int i = ptn * 4;
    int idx = app.all_idx[ptn];
    if(shared_data.all_img[idx] == -1)return 0;

    return app.all_ptn[i+3];
}



void draw_win_kage(GameLib app, int x, int y, int wh, int ht, int mode , int alpha = 100)
{
    // The shadow is the same window shifted 3 down and right, at half the given alpha.
    window_draw(app, x + 3, y + 3, wh , ht , mode, 2 , 0 ,50 * alpha / 100);
}
void draw_win_fill_kage(GameLib app, int x, int y, int wh, int ht , int mode , int alpha = 100)
{
    // Fills only the visible shadow edges: a 3-wide strip down the right side from y + 3, and a
    // 3-tall strip along the bottom from x + 3.
    drawPoly_alpha(x + wh ,y + 3, 3,ht , 0 , 50 * alpha / 100);
    drawPoly_alpha(x + 3 ,y + ht, wh - 3,3 , 0 , 50 * alpha / 100);
}

void draw_win_kage2(GameLib app, int x, int y, int wh, int ht, int mode , int alpha = 100)
{
    // Mode 64 uses shadow pattern 379 and every other mode uses 378, both offset 6 pixels.
    if(mode == 64 ){
        draw_ptn_sub2(app,379,x+6,y+6,100,100,0,100,alpha,0,0,0,0,0,0);
    }else{
        draw_ptn_sub2(app,378,x+6,y+6,100,100,0,100,alpha,0,0,0,0,0,0);
    }
}


int draw_win_cur_area(GameLib app, int x, int y,int wh, int ht , int mode , int key_req)
{
    int ret = 0 ;

    draw_win_kage(app,x,y,wh,ht, mode );
    if(key_req != 0){

        // While the key is held past its first frame, the window is drawn 3 pixels down and right,
        // over its shadow.
        if((app.joyTrg & (1L<<key_req)) == 0 && (app.joy & (1L<< key_req)) != 0){
            ret = 3;
        }
    }
    window_draw(app,x + ret ,y + ret, wh ,ht , mode, 100 , 100 ,100 );
    if(key_req != 0){
        // The touch key uses the unshifted x, y. sys_key_req_hosei_flg is cleared for the call and
        // set to 1 afterward, whatever its value was before.
        app.sys_key_req_hosei_flg = 0;
        sys_key_req(key_req,x,y,wh,ht,1,2);
        app.sys_key_req_hosei_flg = 1;
    }
    // Callers add this 0 or 3 to anything drawn on top so it moves with the pressed window.
    return ret;
}

int draw_win_cur_area(GameLib app, int x, int y,int wh, int ht , int mode , int col , int rgb_alpha , int key_req)
{
    // Forwards with 100 inserted between rgb_alpha and key_req.
    return draw_win_cur_area(app,x,y,wh,ht,mode,col,rgb_alpha,100,key_req);
}
}
