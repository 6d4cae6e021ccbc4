/*
 * Runs the load-game menu, the return step of the save menu, a status bar of play time and
 * counters, a button that opens the EULA, and the setup of the options menu. Each menu is either
 * registered as a control/draw/return delegate triple through add_menu or, when app.title_jump is
 * set, run by setting app.gamPha directly. The load menu moves through two phases in
 * app.sys_menu_pha: 21 browses five pages of save slots with flicks and page taps, and 22 asks for
 * confirmation before game_load. Selection state (selNum, selVec, selMax, selXlen, selLoopMode) is
 * copied into the bk_ fields on entry and copied back on every exit path, so those exits rely on
 * the init having run first.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
    // Fields first used in this file (their declarations were missing).
    int eula_wait;
    /// <summary>
    /// Bit index tested in app.joyOldOffTrg by ctrlButtonEula, and the key id drawButtonEula passes
    /// when drawing; initButtonEula sets it to 27.
    /// </summary>
    int keyButtonEula;
    int menu_func_exec_idx;
    /// <summary>
    /// Return handler for the save menu. While app.save_admob_req_wait is nonzero it does nothing
    /// further and leaves the menu open, so a later call must close it. Phase 26 only steps back to
    /// 25; phase 25 restores the selection state saved on entry, chooses where control goes next,
    /// and closes the menu.
    /// </summary>
    private void menu_save_ret(gameSystem.GameLib app)
    {
        this.kakin_point_henkou = false;
        // The cptDrw bit is raised for these kakin_shop_flg and kakin_gatya_flg cases before the
        // ad wait check, so it is set even on calls that return early.
        if (app.kakin_shop_flg == 2 || app.kakin_shop_flg == 3 || app.kakin_gatya_flg > 0)
        {
            app.cptDrw |= 67108864;
        }
        if (app.save_admob_req_wait != 0)
        {
            return;
        }
        if (app.sys_menu_pha == 25)
        {
            app.selNum = app.bk_selNum;
            app.selVec = app.bk_selVec;
            app.selMax = app.bk_selMax;
            app.selXlen = app.bk_selXlen;
            app.selLoopMode = app.bk_selLoopMode;
            this.sel_ctrl_sub_init(app, 2, app.selSys, 6, 2, 1);
            app.sub_cock_draw_cancel_flg = 0;
            // With kakin_shop_flg 2 and menu_func_exec_idx 2, a pending ShopSaveDialogFlag is
            // cleared and the method returns before kill_menu, so the menu closes only on the
            // following return; otherwise flag 99 is set and menu_kakin_ret takes over.
            if (app.kakin_shop_flg == 2 && this.menu_func_exec_idx == 2)
            {
                if (app.ShopSaveDialogFlag)
                {
                    app.ShopSaveDialogFlag = false;
                    return;
                }
                this.snd_req_sub(app, 24, 1);
                app.not_flip_cnt = 4;
                app.kakin_shop_flg = 99;
                this.menu_kakin_ret(app);
                app.review_flg = 0;
                app.kakin_jump_flg = 0;
            }
            else if (app.kakin_shop_flg == 2)
            {
                // Leaving the save menu opened from kakin_shop_flg 2 drops the flag to 1 and
                // restores selSys, selGrp and selAsk from the selOpt, selUse and selSubMnu values
                // before rebuilding the selection with kakin_sel_ctrl_init.
                app.kakin_shop_flg = 1;
                app.sftKeyChg = 3;
                app.sftKeyChg2 = 0;
                app.review_flg = 0;
                app.kakin_jump_flg = 0;
                app.map_rewrite_flg = 1;
                app.selSys = app.selOpt;
                app.selGrp = app.selUse;
                app.selAsk = app.selSubMnu;
                this.kakin_sel_ctrl_init(app, app.selGrp);
            }
            else if (app.review_flg == 0)
            {
                if (app.kakin_gatya_flg > 0)
                {
                    app.selSys = app.selOpt;
                    app.selGrp = app.selUse;
                    // A restored selSys of 0 ends the gatya state; any other value keeps
                    // kakin_gatya_flg and rebuilds its selection.
                    if (app.selSys == 0)
                    {
                        app.kakin_gatya_flg = 0;
                    }
                    this.kakin_sel_ctrl_init(app, app.selGrp);
                }
                else
                {
                    app.selMnu = 1;
                    // selMnu becomes 9 only when kakin_shop_flg is 3, otherwise 1. When review_flg
                    // is nonzero this whole block is skipped and only kill_menu runs.
                    if (app.kakin_shop_flg == 3)
                    {
                        app.selMnu = 9;
                    }
                    app.not_flip_cnt = 4;
                    app.ply_next_pos_wait = 5;
                }
            }
            this.kill_menu();
            return;
        }
        if (app.sys_menu_pha == 26)
        {
            app.sys_menu_pha = 25;
            if (app.clr_save_flg != 0)
            {
                app.sftKeyChg = 9;
            }
            app.sftKeyChg2 = 0;
        }
    }

    /// <summary>
    /// Entry point of the load menu. It saves the current selection state to the bk_ fields and
    /// starts on the page stored in sys_save[4], clamped into the five pages. Phase 21 is then
    /// active for menu_load_ctrl and menu_load_draw.
    /// </summary>
    private void menu_load_init(gameSystem.GameLib app)
    {
        app.bk_selNum = app.selNum;
        app.bk_selVec = app.selVec;
        app.bk_selMax = app.selMax;
        app.bk_selXlen = app.selXlen;
        app.bk_selLoopMode = app.selLoopMode;
        app.menu_csr = app.sys_save[4];
        app.selSys = 2;
        // menu_idx_start records the page the current flick starts from; menu_load_ctrl compares
        // page taps against it and updates it when a flick ends.
        app.menu_idx_start = app.menu_csr;
        this.save_item_make(app);
        this.push_btn_mode_init(app);
        app.sftKeyChg = 3;
        app.genFlg = 0;
        app.selGrp = 1;
        app.genCnt2 = 0;
        // From the title no menu is pushed; gamPha 21 makes the game loop drive the load screen,
        // and leaving it goes through title_menu_end_flg in menu_load_ctrl instead of
        // menu_load_ret.
        if (app.title_jump == 0)
        {
            this.add_menu(new gameSystem.Delegate(this.menu_load_ctrl), new gameSystem.Delegate(this.menu_load_draw), new gameSystem.Delegate(this.menu_load_ret));
            app.sub_cock_draw_cancel_flg = 1;
        }
        else
        {
            app.sftKeyChg2 = 0;
            app.gamPha = 21;
        }
        // selEqu is the page count (5). A stored page of 5 or more falls back to page 0.
        app.selEqu = 5;
        if (app.menu_csr >= app.selEqu)
        {
            app.menu_csr = 0;
        }
        this.menu_flick_init(app);
        this.page_window_touch_init(app);
        app.sys_menu_pha = 21;
    }

    /// <summary>
    /// Per-frame control of the load menu, ignored while app.menu_act_time is nonzero or a title
    /// exit is pending. Phase 21 moves between pages and picks a slot, phase 22 answers the
    /// confirmation, and the block at the end handles leaving when the menu was opened from the
    /// title.
    /// </summary>
    private void menu_load_ctrl(gameSystem.GameLib app)
    {
        int confirmTouched = 0;
        int phaseHandled = 0;
        if (app.menu_act_time == 0 && app.title_menu_end_flg == 0)
        {
            if (app.sys_menu_pha == 21)
            {
                // menu_flick_chk returns 0 when no flick began, 2 for a jump to the first page and
                // 3 for a jump to the last; only result 0 lets a tap on the page indicator take
                // effect.
                int result = this.menu_flick_chk(app, app.menu_csr, app.selEqu - 1);
                if (result == 0)
                {
                    result = this.page_window_touch_ctrl(app, 480, 424, 22, 36, app.selEqu, app.menu_csr);
                    if (result > 0)
                    {
                        // page_window_touch_ctrl returns a 1-based page, so result - 1 is compared
                        // with the page the view starts from. Tapping the page already shown only
                        // resets the touch state, with no sound and no flick.
                        if (result - 1 != app.menu_idx_start)
                        {
                            this.snd_req_sub(app, 24, 1);
                            this.menu_flick_set(app, result - 1, app.menu_idx_start, 1, 0);
                        }
                        else
                        {
                            this.page_window_touch_init(app);
                        }
                    }
                }
                else if (result == 2)
                {
                    this.menu_flick_set(app, 0, app.menu_idx_start, 1, 1);
                }
                else if (result == 3)
                {
                    this.menu_flick_set(app, app.selEqu - 1, app.menu_idx_start, 1, 1);
                }
                // No slot can be chosen while genCnt is nonzero, or when selGrp is 0 outside the
                // title path; menu_sel stays -1 so the confirmation cannot open.
                if (app.genCnt != 0 || (app.selGrp == 0 && app.title_jump == 0))
                {
                    app.menu_sel = -1;
                }
                else
                {
                    app.menu_sel = this.menu_proc(app, app.menu_one_page_data, app.selEqu, app.selEqu, -1, -1, 95, 0, -1, app.cur_col, -1, 64, 3);
                }
                // A nonzero result from menu_flick_ctrl means the flick finished. A pending jump
                // index becomes both the cursor and the new start page and is then cleared to -1,
                // which menu_load_draw reads as "no jump".
                result = this.menu_flick_ctrl(app, ref app.menu_csr, 1);
                if (result != 0)
                {
                    if (app.menu_flick_jump_idx >= 0)
                    {
                        app.menu_csr = (app.menu_idx_start = app.menu_flick_jump_idx);
                        app.menu_flick_jump_idx = -1;
                    }
                    else
                    {
                        app.menu_idx_start = app.menu_csr;
                    }
                }
                if (app.selGrp != 0 || app.title_jump != 0)
                {
                    // The confirmation opens only for a chosen slot whose sav_tmp_dat entry has a
                    // nonzero first value, and only when neither 256 nor 512 (mask 768) is set in
                    // joyTrg this frame.
                    if (app.menu_sel != -1 && (app.joyTrg & 768L) == 0L && app.sav_tmp_dat[app.menu_sel][0] != 0)
                    {
                        app.selAsk = 0;
                        this.sel_ctrl_init(app, 1, app.selAsk, 2);
                        app.sys_menu_pha = 22;
                        app.sftKeyChg2 = 0;
                    }
                }
            }
            else if (app.sys_menu_pha == 22)
            {
                if ((app.joyOldOffTrg & 6291456L) != 0L)
                {
                    // A released touch key in mask 6291456 is turned into an answer index by
                    // subtracting 7 from its key index. Touching a new answer selects it; in
                    // touch_mode 0 it only plays a sound, otherwise it confirms at once. Touching
                    // the answer already selected always confirms.
                    int touchedIdx = this.get_sc_key_idx(app.joyOldOffTrg & 6291456L) - 7;
                    if (app.selAsk != touchedIdx)
                    {
                        app.selAsk = touchedIdx;
                        this.sel_ctrl_init(app, 1, app.selAsk, 2);
                        if (this.touch_mode == 0)
                        {
                            this.snd_req_sub(app, 23, 1);
                        }
                        else
                        {
                            confirmTouched = 1;
                        }
                    }
                    else
                    {
                        confirmTouched = 1;
                    }
                }
                else
                {
                    app.selAsk = this.sel_ctrl(app);
                }
                // Bit 256 goes back to the slot list. phaseHandled stops the title exit check
                // below from treating the same frame as a request to leave the screen.
                if ((app.joyOldOffTrg & 256L) != 0L)
                {
                    this.snd_req_sub(app, 24, 1);
                    app.sys_menu_pha = 21;
                    phaseHandled = 1;
                    app.sftKeyChg2 = 0;
                }
                else if ((app.joyOldOffTrg & 1024L) != 0L || confirmTouched != 0)
                {
                    this.snd_req_sub(app, 24, 1);
                    phaseHandled = 1;
                    // Answer 0 returns to the list; any other answer loads the slot.
                    if (app.selAsk == 0)
                    {
                        app.sys_menu_pha = 21;
                        app.sftKeyChg2 = 0;
                    }
                    else
                    {
                        app.sync_time = 55;
                        this.snd_stop(app, 0);
                        this.image_delete(app, 1);
                        this.image_delete(app, 2);
                        this.image_delete(app, 3);
                        this.image_delete(app, 10);
                        this.menuTopObjRelease(app);
                        // When btl_jump is set, btl_shouhi_agp_num is passed to kakin_dat_add and
                        // kakin_point_update before loading, then zeroed so a later load cannot
                        // add it twice.
                        if (app.btl_jump != 0 && app.btl_shouhi_agp_num != 0)
                        {
                            this.kakin_dat_add(app, app.btl_shouhi_agp_num, 1);
                            this.kakin_point_update(app);
                            app.btl_shouhi_agp_num = 0;
                        }
                        // The slot index passed to game_load is not always menu_sel: 0 to 2 pass
                        // through unchanged, while 3 and 4 become 4 and 5, so index 3 is never
                        // passed from this menu.
                        if (app.menu_sel < 3)
                        {
                            this.game_load(app, app.menu_sel);
                        }
                        else
                        {
                            this.game_load(app, app.menu_sel + 1);
                        }
                        app.not_flip_cnt = 1;
                        // From the title the menu was never pushed, so kill_menu_all runs only on
                        // the in-game path.
                        if (app.title_jump == 0)
                        {
                            this.kill_menu_all();
                        }
                    }
                }
            }
        }
        // Leaving from the title takes two frames. A cancel press in phase 21 sets
        // title_menu_end_flg, which blocks the control code above; on the next call this block
        // restores the selection, gamPha and BGM saved before the menu opened, then clears
        // title_jump and the end flag.
        if (app.title_jump != 0 && app.menu_act_time == 0)
        {
            if (app.title_menu_end_flg != 0)
            {
                app.selNum = app.bk_selNum;
                app.selVec = app.bk_selVec;
                app.selMax = app.bk_selMax;
                app.selXlen = app.bk_selXlen;
                app.selLoopMode = app.bk_selLoopMode;
                app.gamPha = app.bk_gamPha;
                this.bgm_req(app, app.bk_bgm);
                app.sftKeyChg = 3;
                app.sftKeyChg2 = 0;
                if (app.title_jump != 0)
                {
                    app.sftKeyChg2 = 0;
                    app.sftKeyChg2 = 7;
                }
                this.sel_ctrl_sub_init(app, 2, app.selSys, 6, 2, 1);
                app.map_rewrite_flg = 1;
                app.title_jump = 0;
                app.title_menu_end_flg = 0;
                return;
            }
            if (phaseHandled == 0 && app.sys_menu_pha == 21 && app.genCnt == 0 && (app.joyTrg & 256L) != 0L)
            {
                this.snd_req_sub(app, 24, 1);
                app.title_menu_end_flg = 1;
                app.sftKeyChg = 0;
            }
        }
    }

    /// <summary>
    /// Draws the load menu: the frame, the bottom buttons, the page indicator, one or two slot
    /// pages, a scroll marker, and the phase 22 confirmation. Page positions follow
    /// app.menu_pos_add_x, the horizontal offset of a flick in progress.
    /// </summary>
    private void menu_load_draw(gameSystem.GameLib app)
    {
        string[] askMessages = new string[2];
        string[] buttonLabels = new string[]
        {
            GTEXT.TEXT.no5174,
            GTEXT.TEXT.no5175
        };
        int[] buttonAttrs = new int[]
        {
            512,
            33554944,
            512,
            1049088
        };
        int[] buttonColors = new int[]
        {
            16777215,
            16776960
        };
        int drawCount = 1;
        int page = app.menu_csr;
        this.window_draw(app, 50, 74, 860, 440, 16, 0, 100, 100);
        this.window_draw(app, 190, 36, 580, 54, 8, 0, 100, 100);
        int baseX = 50;
        int y = 74;
        int buttonX = baseX + 18;
        int buttonY = y + 440 - 63;
        int gaugeValue = 1800028;
        // With gaugeValue 1800028 this works out to (180002800 + 58982) / 65535 = 2747, the fifth
        // argument of the draw_ptn_sub call below.
        int gaugeRate = (gaugeValue * 100 + 58982) / 65535;
        this.draw_ptn_sub(app, 276, buttonX, buttonY, gaugeRate, 100, 0);
        // From the title only the second label is drawn, in one 180-wide button centred at x 480.
        if (app.title_jump != 0)
        {
            this.window_draw(app, 390, buttonY + 6, 180, 50, 33554944, 0, 100, 100);
            this.__setColor(app, 16777215);
            this.drawString_sub(app, buttonLabels[1], 480, buttonY + 6 + 14, 1);
        }
        else
        {
            // Two buttons 184 apart start at buttonX + 230 = 298, so they sit at x 298 and 482
            // with labels centred 90 further in. The second half of buttonAttrs and the yellow
            // color are used only while sys_save[31] and genCnt2 are both nonzero.
            for (int i = 0; i < 2; i++)
            {
                if (app.sys_save[31] != 0 && app.genCnt2 != 0)
                {
                    this.__setColor(app, buttonColors[i]);
                    this.window_draw(app, buttonX + 230 + i * 184, buttonY + 6, 180, 50, buttonAttrs[i + 2], 0, 100, 100);
                }
                else
                {
                    this.__setColor(app, 16777215);
                    this.window_draw(app, buttonX + 230 + i * 184, buttonY + 6, 180, 50, buttonAttrs[i], 0, 100, 100);
                }
                this.drawString_sub(app, buttonLabels[i], buttonX + 230 + i * 184 + 90, buttonY + 6 + 14, 1);
            }
            // The touch key 24 is registered over the first button only in the listed
            // gamPha/sys_menu_pha states, with genCnt 0 and outside the kakin shop.
            if (((app.gamPha == 21 || app.gamPha == 13 || app.gamPha == 34) && app.sys_menu_pha == 21) || app.gamPha == 16)
            {
                if (app.genCnt == 0 && !this.isKakinShop(app))
                {
                    this.sys_key_req(24, buttonX + 230, buttonY + 6, 180, 50, 1, 2);
                }
            }
        }
        // While a jump is pending, the indicator shows the target page with no offset.
        if (app.menu_flick_jump_idx >= 0)
        {
            this.page_window_draw(app, 480, 424, 22, 36, app.selEqu, app.menu_flick_jump_idx, 0, 960, 0);
        }
        else
        {
            this.page_window_draw(app, 480, 424, 22, 36, app.selEqu, app.menu_csr, app.menu_pos_add_x, 960, 0);
        }
        this.drag_area_set(0, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
        // During a flick, drawing is flushed and redirected into an 824x440 area at the page
        // window's origin, with clipping turned off. baseX and y become relative to that origin
        // (baseX = -18 - screen_ofx, y = -screen_ofy), and two pages are drawn.
        if (app.menu_pos_add_x != 0)
        {
            req_flush(1);
            this.g2d_req_init(this.layer_zoom[this.cam_layer], (float)(baseX + 18 + this.screen_ofx), (float)(y - this.screen_ofy), 824f, 440f, 412f, 220f);
            this.clip_enable_flg = false;
            baseX -= baseX + 18 + this.screen_ofx;
            y -= y + this.screen_ofy;
            drawCount = 2;
        }
        int direction = 1;
        int j = 0;
        while (j < drawCount)
        {
            int pageX = baseX + app.menu_pos_add_x;
            // The second page is the neighbour the flick is moving toward: with a positive offset
            // it is page - 1 drawn 960 to the left, otherwise page + 1 drawn 960 to the right. For
            // example, with menu_csr 2 and offset 300, page 2 is drawn at +300 and page 1 at -660.
            // A pending jump target replaces that neighbour.
            if (j != 0 && app.menu_pos_add_x > 0)
            {
                direction = -1;
            }
            if (app.menu_flick_jump_idx < 0 || j <= 0)
            {
                page += j * direction;
            }
            else
            {
                page = app.menu_flick_jump_idx;
            }
            pageX += 960 * (j * direction);
            int pageY = y;
            this.save_item_draw(app, page, pageX, pageY, page);
            j++;
        }
        // Flushes the flick pass and puts the 2D request setup back to the whole layer.
        if (app.menu_pos_add_x != 0)
        {
            req_flush(1);
            this.g2d_req_init(this.layer_zoom[this.cam_layer]);
        }
        if (app.genCnt2 == 0)
        {
            this.menu_allow_draw(app, 10, 893, 234);
        }
        if (app.sys_menu_pha == 22)
        {
            // The question shows the slot number as menu_sel + 1; its second line depends on
            // whether the menu was opened from the title.
            askMessages[0] = string.Format(GTEXT.TEXT.no5176, this.get_str_large_num(app, app.menu_sel + 1, 1));
            if (app.title_jump == 0)
            {
                askMessages[1] = GTEXT.TEXT.no5177;
            }
            else
            {
                askMessages[1] = GTEXT.TEXT.no5178;
            }
            this.back_mesh_draw(app);
            this.sel_window_draw(app, 5, 220, askMessages, this.menu_sel_ans_str_tbl[7], 2, app.selAsk, 21, 0, 16777215);
        }
    }

    /// <summary>
    /// Return handler of the in-game load menu. In phase 21 it restores the selection saved by
    /// menu_load_init and closes the menu with selMnu set to 1; in phase 22 it only closes the
    /// confirmation.
    /// </summary>
    private void menu_load_ret(gameSystem.GameLib app)
    {
        if (app.sys_menu_pha == 21)
        {
            app.selNum = app.bk_selNum;
            app.selVec = app.bk_selVec;
            app.selMax = app.bk_selMax;
            app.selXlen = app.bk_selXlen;
            app.selLoopMode = app.bk_selLoopMode;
            this.sel_ctrl_sub_init(app, 2, app.selSys, 6, 2, 1);
            app.title_jump = 0;
            app.sub_cock_draw_cancel_flg = 0;
            app.selMnu = 1;
            this.kill_menu();
            return;
        }
        if (app.sys_menu_pha == 22)
        {
            app.sys_menu_pha = 21;
        }
    }

    /// <summary>
    /// Draws the status bar: play time, two counters read from game data, the kakin_dat_get and
    /// GetTicket values and, when scr_hensu[4308] is set, a countdown. The values come from one of
    /// three sources: mode 1 shows placeholders, mode 2 or more reads save slot mode - 2 from
    /// sav_tmp_dat, and any other mode uses the running game.
    /// </summary>
    private void menu_time_gold_draw(gameSystem.GameLib app, int x, int y, int mode)
    {
        int minutes;
        int hours;
        long seconds;
        int extraWidth = 0;
        if (mode == 1)
        {
            minutes = -1;
            hours = -1;
            seconds = -1L;
        }
        else if (mode >= 2)
        {
            // A saved slot keeps hours in entry 2 and packs minutes in bits 8 to 15 and seconds in
            // the low 8 bits of entry 3.
            hours = app.sav_tmp_dat[mode - 2][2];
            minutes = (app.sav_tmp_dat[mode - 2][3] >> 8 & 255);
            seconds = (long)(app.sav_tmp_dat[mode - 2][3] & 255);
        }
        else
        {
            // Live play time is milliseconds: 3725000 gives 3725 s, so 1 hour, then 125 s gives 2
            // minutes and 5 seconds.
            seconds = this.now_get_game_time(app);
            seconds /= 1000L;
            hours = (int)(seconds / 3600L);
            seconds %= 3600L;
            minutes = (int)(seconds / 60L);
            seconds %= 60L;
            if (app.scr_hensu[4308] != 0)
            {
                // The countdown box needs 110 more pixels; x moves left by half of that so the
                // widened bar stays centred on the same point.
                extraWidth = 110;
            }
        }
        x -= extraWidth / 2;
        this.window_draw(app, x, y, 510 + extraWidth, 36, 131072, 2, 100, 100);
        int posX = x + 386;
        int posY = y + 8;
        this.window_draw(app, posX, posY, 100, 20, 256, 2, 100, 100);
        this.draw_ptn_sub(app, 237, posX + 4, posY, 65, 65, 0);
        this.__setColor(app, 16777215);
        // setFont returns a value that is restored at the end, and the digit width is taken from
        // it: a returned 20 gives 9.
        int prevFont = this.setFont(0, 16);
        int digitWidth = prevFont / 2 - 1;
        // hours == -1 happens only in mode 1, and then every time field is drawn as placeholder
        // marks instead of digits.
        if (hours == -1)
        {
            this.minus_draw_str(app, posX + 86 - digitWidth * 6 + 10, posY, 2, 0, 8, digitWidth);
        }
        else
        {
            this.draw_kazu_str_sub(app, (long)hours, 2, posX + 86 - digitWidth * 6 + 8, posY + 1, 0, 8, digitWidth, 0);
        }
        this.drawString(GTEXT.TEXT.no5179, posX + 86 - digitWidth * 5 + 5 + 4, posY);
        if (hours == -1)
        {
            this.minus_draw_str(app, posX + 86 - digitWidth * 3 + 7, posY, 2, 0, 8, digitWidth);
        }
        else
        {
            this.draw_kazu_str_sub(app, (long)minutes, 2, posX + 86 - digitWidth * 3 + 5, posY + 1, 0, 8, digitWidth, 0);
        }
        this.drawString(GTEXT.TEXT.no5180, posX + 86 - digitWidth * 2 + 6, posY);
        posX += 2;
        if (hours == -1)
        {
            this.minus_draw_str(app, posX + 86 + 2, posY, 2, 0, 8, digitWidth);
        }
        else
        {
            this.draw_kazu_str_sub(app, seconds, 2, posX + 86, posY + 1, 0, 8, digitWidth, 0);
        }
        posX = x + 24;
        posY = y + 8;
        this.window_draw(app, posX, posY, 104, 20, 256, 2, 100, 100);
        this.draw_ptn_sub(app, 234, posX + 4, posY, 65, 65, 0);
        if (mode == 1)
        {
            this.draw_kazu_str_sub(app, 0L, 1, posX + 90, posY + 1, 0, 8, digitWidth, 0);
        }
        else if (mode >= 2)
        {
            // The value is built from two 16-bit halves of the slot data, entry 7 high and entry 6
            // low: 1 and 5 give 65541.
            this.draw_kazu_str_sub(app, (long)(((app.sav_tmp_dat[mode - 2][7] & 65535) << 16) | (app.sav_tmp_dat[mode - 2][6] & 65535)), 1, posX + 90, posY + 1, 0, 8, digitWidth, 0);
        }
        else
        {
            this.draw_kazu_str_sub(app, (long)this.sint_get(app, app.scr_hensu, 469), 1, posX + 90, posY + 1, 0, 8, digitWidth, 0);
        }
        posX = x + 224;
        posY = y + 8;
        this.window_draw(app, posX, posY, 80, 20, 256, 2, 100, 100);
        this.draw_ptn_sub(app, 235, posX + 4, posY, 65, 65, 0);
        this.draw_kazu_str_sub(app, (long)this.kakin_dat_get(app), 1, posX + 66, posY + 1, 0, 8, digitWidth, 0);
        posX = x + 316;
        posY = y + 8;
        this.window_draw(app, posX, posY, 58, 20, 256, 2, 100, 100);
        this.draw_ptn_sub(app, 238, posX + 4, posY, 65, 65, 0);
        this.draw_kazu_str_sub(app, (long)this.GetTicket(app), 1, posX + 40, posY + 1, 0, 8, digitWidth, 0);
        posX = x + 138;
        posY = y + 8;
        this.window_draw(app, posX, posY, 75, 20, 256, 2, 100, 100);
        this.draw_ptn_sub(app, 236, posX + 4, posY, 65, 65, 0);
        if (mode == 1)
        {
            this.draw_kazu_str_sub(app, 0L, 1, posX + 60, posY + 1, 0, 8, digitWidth, 0);
        }
        else if (mode >= 2)
        {
            this.draw_kazu_str_sub(app, (long)(((app.sav_tmp_dat[mode - 2][126] & 65535) << 16) | (app.sav_tmp_dat[mode - 2][125] & 65535)), 1, posX + 60, posY + 1, 0, 8, digitWidth, 0);
        }
        else
        {
            this.draw_kazu_str_sub(app, (long)this.sint_get(app, app.scr_hensu, 416), 1, posX + 60, posY + 1, 0, 8, digitWidth, 0);
        }
        if (app.scr_hensu[4308] != 0 && mode < 2)
        {
            posX = x + 386 + 110;
            posY = y + 8;
            this.window_draw(app, posX, posY, 100, 20, 256, 2, 100, 100);
            this.draw_ptn_sub(app, 42, posX + 4, posY, 65, 65, 0);
            long nowSec = this.now_get_game_time(app) / 1000L;
            // The countdown runs one hour from the game time stored in scr_hensu 4305 to 4307.
            // Started at 3600 s with now at 4830 s, 2370 s remain: 0 hours, 39 minutes, 30
            // seconds. Each part is clamped to zero once the hour is over.
            long startSec = app.scr_hensu[4305] * 3600L + app.scr_hensu[4306] * 60L + app.scr_hensu[4307];
            long remainSec = startSec + 3600L - nowSec;
            long remainHours = remainSec / 3600L;
            long remainMinutes = remainSec / 60L;
            long remainSeconds = remainSec % 60L;
            if (remainHours < 0L)
            {
                remainHours = 0L;
            }
            if (remainMinutes < 0L)
            {
                remainMinutes = 0L;
            }
            if (remainSeconds < 0L)
            {
                remainSeconds = 0L;
            }
            this.__setColor(app, 16777215);
            this.draw_kazu_str_sub(app, remainHours, 2, posX + 86 - digitWidth * 6 + 8, posY + 1, 0, 8, digitWidth, 0);
            this.drawString(GTEXT.TEXT.no5181, posX + 86 - digitWidth * 5 + 5 + 4, posY);
            this.draw_kazu_str_sub(app, remainMinutes, 2, posX + 86 - digitWidth * 3 + 5, posY + 1, 0, 8, digitWidth, 0);
            this.drawString(GTEXT.TEXT.no5182, posX + 86 - digitWidth * 2 + 6, posY);
            posX += 2;
            this.draw_kazu_str_sub(app, remainSeconds, 2, posX + 86, posY + 1, 0, 8, digitWidth, 0);
        }
        this.setFont(0, prevFont);
    }

    /// <summary>
    /// Resets the EULA button: no cooldown, and bit 27 as its key.
    /// </summary>
    private void initButtonEula(gameSystem.GameLib app)
    {
        this.eula_wait = 0;
        this.keyButtonEula = 27;
    }

    /// <summary>
    /// True during the countdown that follows opening the EULA, which is also when drawButtonEula
    /// draws nothing.
    /// </summary>
    private bool isActiveButtonEula()
    {
        bool result = false;
        if (this.eula_wait > 0)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// The button width is the label width with the current font plus 40 padding plus another 20;
    /// the label text follows gameSystem.japan, as in drawButtonEula.
    /// </summary>
    private int getWidthButtonEula()
    {
        string text = (!gameSystem.japan) ? this.e_eula_pp_str[0] : this.eula_pp_str[0];
        return this.get_str_width(text) + 40 + 20;
    }

    /// <summary>
    /// A release of the EULA key opens the view through GSYS.eulaView and starts an 8-call
    /// cooldown. During the cooldown each call counts down and clears app.joyTrg, so other input is
    /// dropped for those calls and the button cannot fire twice.
    /// </summary>
    private void ctrlButtonEula(gameSystem.GameLib app)
    {
        if (this.eula_wait == 0)
        {
            if ((app.joyOldOffTrg & 1L << this.keyButtonEula) != 0L)
            {
                this.eula_wait = 8;
                GSYS.eulaView();
            }
        }
        else
        {
            this.eula_wait--;
            app.joyTrg = 0L;
        }
    }

    /// <summary>
    /// Draws the EULA button centred horizontally on the 960-wide screen, 28 above the 640 bottom,
    /// in font size 20; the previous font is put back afterwards. A 200-wide label gives width 240
    /// and x = (960 - 240) / 2 = 360.
    /// </summary>
    private void drawButtonEula(gameSystem.GameLib app, int eula_cur)
    {
        if (this.eula_wait == 0)
        {
            string text = (!gameSystem.japan) ? this.e_eula_pp_str[0] : this.eula_pp_str[0];
            int font_size = this.font_size;
            this.setFont(0, 20);
            int offsetX = 0;
            int extraWidth = 0;
            int width = this.get_str_width(text) + 40;
            int height = this.font_size + 30;
            int posX = (960 - (width + extraWidth)) / 2 + offsetX;
            int posY = 640 - (height + 28);
            int attr = 512;
            int attr2 = 0;
            int scale = 100;
            this.__setColor(app, 16777215);
            // The highlight attribute and yellow color apply only when the caller marks the button
            // as current and sys_save[31] is nonzero.
            if (eula_cur != 0 && app.sys_save[31] != 0)
            {
                attr |= 1048576;
                this.__setColor(app, 16776960);
            }
            int key = this.keyButtonEula;
            this.draw_win_cur_area(app, posX, posY, width, height, attr, attr2, scale, key);
            this.drawString_sub_key(app, text, posX + width / 2, posY + (height - this.font_size) / 2, 9, key);
            this.setFont(0, font_size);
        }
    }

    /// <summary>
    /// Entry point of the options menu. It resets the selection fields, saves the playing BGM in
    /// bk_bgm and clears both opt_sound_chg_flg entries. It then either pushes the option delegates
    /// or, from the title, switches gamPha to 19, and ends by starting the analytics change check
    /// and resetting the EULA button.
    /// </summary>
    private void menu_option_init(gameSystem.GameLib app)
    {
        this.sel_ctrl_init(app, 0, 0, 22);
        app.selOptSta = 0;
        app.selOpt = 0;
        app.sftKeyChg = 3;
        app.sftKeyChg2 = 0;
        app.selGrp = 4;
        app.selSubMnu = 0;
        app.genCnt = 0;
        app.selEqu = 0;
        app.selEula = 0;
        // The language option shows, and on closing stores, the language the game runs in.
        app.sys_save[41] = (sbyte)(gameSystem.japan ? 0 : 1);
        app.bk_bgm = this.shared_data.bgm_no;
        for (int i = 0; i < 2; i++)
        {
            app.opt_sound_chg_flg[i] = 0;
        }
        if (app.title_jump == 0)
        {
            this.add_menu(new gameSystem.Delegate(this.menu_option_ctrl), new gameSystem.Delegate(this.menu_option_draw), new gameSystem.Delegate(this.menu_option_ret));
            app.sub_cock_draw_cancel_flg = 1;
        }
        else
        {
            app.sftKeyChg2 = 0;
            app.gamPha = 19;
        }
        this.menu_flick_init(app);
        this.page_window_touch_init(app);
        this.analytics_option_change_chk_start(app);
        this.initButtonEula(app);
    }





    // The privacy button: its label, then the terms' version line ({0} is GSYS.eulaVer()).
    private string[] eula_pp_str = { "eula_pp_str0", "eula_pp_str1 {0}" };

    /// <summary>
    /// Read instead of eula_pp_str whenever gameSystem.japan is false; only its first entry, the
    /// button label, is used in this file.
    /// </summary>
    private string[] e_eula_pp_str = { "e_eula_pp_str0", "e_eula_pp_str1 {0}" };
}
