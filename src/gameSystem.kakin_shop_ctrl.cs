/*
 * Runs the input handling for the paid shop screens, one pass per call. It covers the top menu,
 * the point item shop, the gacha screens with their rare list, the point exchange, the offline
 * point screen, the web view and the save prompt. Control is a state machine. `app.selSys` chooses
 * TOP or SELECT, `app.selGrp` chooses the group, `app.selItm` chooses the screen inside a group,
 * and `selAsk`, `selEqu`, `selPos`, `selCurSubPos`, `selBtl` and `genCnt` hold each screen's
 * cursor and stage. `checkLockJoy` at entry must be matched by `returnLockJoy` on every way out.
 * The fields above hold gacha-effect and rare-list state that this method reads and resets
 * alongside other code.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public partial class gameSystem
{
    // Fields first used in this file (their declarations were missing).
    public int cam_shake_set_id;
    /// <summary>
    /// Reset to 0 with the other camera-shake state when the draw effect is skipped on the result
    /// wait screen.
    /// </summary>
    public int cam_shake_time;
    // The kind of gacha on each page of the gacha select (row 1; the rare list reads row 1 too): 0
    // paid with points, 1 limited, 2 paid with tickets. Plainest data: points, then tickets.
    int[,] gatya_category_tbl = { { 0, 2 }, { 0, 2 } };
    /// <summary>
    /// Its `Length` is read whenever a tap skips a running effect (`req_efe_idx` nonzero), so it
    /// must be assigned before that point. Each name is looked up in the scene with
    /// `GameObject.Find`, and names with no live object are passed over.
    /// </summary>
    string[] gatya_efe_names;
    /// <summary>
    /// Rows shown per rare-list page. It is 1 when the list first opens and 2 after a tab change
    /// rebuilds the list.
    /// </summary>
    int gatya_item_draw_cnt;
    /// <summary>
    /// Rare-list page count, computed as rows divided by `gatya_item_draw_cnt`, rounded up.
    /// </summary>
    short gatya_item_page;
    /// <summary>
    /// While no effect index is pending, the result text waits for this to become null. When a tap
    /// skips the effect, `EndAnimation` is called on it if it still exists.
    /// </summary>
    Gatya.Object GatyaObject;
    /// <summary>
    /// Nonzero means a draw effect is playing, and a tap on the result wait screen skips it. The
    /// skip sets it back to 0.
    /// </summary>
    public int req_efe_idx;
    /// <summary>
    /// Cleared to 0 with `req_efe_idx` when the draw effect is skipped.
    /// </summary>
    int req_efe_idx2;
    /// <summary>
    /// Cleared to false when the draw effect is skipped.
    /// </summary>
    bool req_star3_efe_delete;
    /// <summary>
    /// Each call reads the input of one pass from `app` (`joyTrg`, `joyCnt`, `joyOldOffTrg`) and
    /// moves the shop state fields. Sounds, dialogs and phase changes are requested through
    /// helpers, so the visible change happens outside this method.
    /// </summary>
    private void kakin_chk_ctrl(GameLib app)
    {
        // `i`, `j` and `k` are reused across branches as loop counters, page counts, the saved
        // cursor for change detection and a leave flag. Read each use in its own branch.
        int i;
        int j;
        int k;
        // Holds the touch index from `get_sc_key_idx` before it is compared with the current
        // cursor.
        int t;
        // wk_cnt set to 1 means a touch already confirmed this pass, and it is handled like the
        // select key. In the item shop confirm, 2 marks a cancel by soft key 1. The result screen
        // reuses it for a plain value.
        int wk_cnt = 0;
        // checkLockJoy is told whether the point thread is still pending. Every path out of this
        // method must reach returnLockJoy, including the early return for the status menu.
        checkWaitGoKakinPointThread(app);
        // The wait check runs before the wait state is queried, keeping that order for the lock
        // call.
        checkLockJoy(app, isWaitGoKakinPointThread());
        // The CODE bit stays set while this screen runs. Leaving through the event draw result
        // clears it again.
        app.cptDrw |= (int)CPT_DRW.CODE;
        // ステータスメニュー表示中は選択不可
        if (app.kakin_shop_flg == 0 && app.mnuFlg != 0 && app.title_jump == 0)
        {
            // Reached only outside the shop (`kakin_shop_flg` 0) with a menu open and no title
            // jump. The menu takes this pass's input and the shop state is left as it was.
            menu_ctrl(app);
            // The lock taken above must be released before this early return.
            returnLockJoy(app);
            // The CODE bit set above stays set on this early way out.
            return;
        }

        // `wk_idx` serves as a weapon index, a success flag for draw checks, a sound flag and a
        // packed capacity result, depending on the branch.
        int wk_idx;
        // `wk_end` holds either the running write offset into `have_item_list` for seed lists or a
        // packed capacity result from `get_have_seed_max`.
        int wk_end;
        // Set only in the gacha select, where it is always 1 and picks the `gatya_category_tbl`
        // row.
        int wk_row;

        // 課金ショップトップ
        if (app.selSys == (int)phaseSelShopSelect.TOP)
        {
            // Soft key 1 leaves the top menu in one of two ways, and `selSys` stays at TOP either
            // way. Outside the shop flag it writes the `scr_hensu` 437/438 pair as 1 and 0. With
            // `kakin_shop_flg` set, it marks that flag 99 instead.
            if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
            {
                snd_req_sub(app, KEY_DIR_10, 1);
                if (app.kakin_shop_flg == 0)
                {
                    app.scr_hensu[437] = 1;
                    app.scr_hensu[438] = 0;
                }
                else
                {
                    app.kakin_shop_flg = 99;
                }
                // `not_flip_cnt` is set on nearly every screen change in this method, here and
                // below.
                app.not_flip_cnt = 1;
            }
            else if (app.sys_save[KEY_DIR_ASTER] == 0)
            {
                // Until sys_save[KEY_DIR_ASTER] is set, the top menu waits for this press alone.
                // The flag is stored with data_idx_save at once, so later visits go to the menu
                // branch.
                if ((app.joyTrg & 17408L) != 0)
                {
                    snd_req_sub(app, KEY_DIR_10, 1);
                    app.sys_save[KEY_DIR_ASTER] = 1;
                    // The flag is written into `sys_save` before the save call, so the stored data
                    // already has it set.
                    data_idx_save(app, app.sys_save, 0, 0, 356);
                    menu_kakin_save_init(app);
                }
            }
            else
            {
                // A first touch on a group only moves the cursor. A second touch on the group
                // already selected counts as confirm through wk_cnt.
                if ((app.joyCnt & 1225) == 0 && (app.joyOldOffTrg & 507904L) != 0)
                {
                    // `t` is the group index behind the touched area, and it is compared with
                    // `selGrp` so a repeat touch can confirm.
                    t = get_sc_key_idx(app.joyOldOffTrg & 507904L);
                    if (app.selGrp != t)
                    {
                        app.selGrp = t;
                        // A touch that moves to a new group re-runs `kakin_sel_ctrl_init` for that
                        // group, as a return from a group does.
                        kakin_sel_ctrl_init(app, app.selGrp);
                        snd_req_sub(app, KEY_DIR_9, 1);
                    }
                    else
                    {
                        wk_cnt = 1;
                    }
                }
                if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || wk_cnt != 0)
                {
                    // Group 2 opens only while kakin_dat_get is below 15000. At 15000 or more the
                    // confirm press is dropped with no sound and no phase change.
                    if (app.selGrp != 2 || kakin_dat_get(app) < 15000)
                    {
                        // Every group except group 2 at or above the limit reaches here, including
                        // groups 4 and above.
                        snd_req_sub(app, KEY_DIR_10, 1);
                        // Throughout this method `sftKeyChg` is set to 3 when entering or staying
                        // on a sub-screen and to 4 when going back to the top menu. Title-jump
                        // exits use 0.
                        app.sftKeyChg = 3;
                        app.selSys = (int)phaseSelShopSelect.SELECT;
                        // `selItm` starts at 0 on every group entry. Group 0 treats 0 as its entry
                        // screen, and group 1 treats 0 as the gacha select.
                        app.selItm = 0;
                        // The confirm question opens on answer 1, except for groups 2 and 3, which
                        // open on 0.
                        app.selAsk = 1;
                        if (app.selGrp == 2 || app.selGrp == 3)
                        {
                            app.selAsk = 0;
                        }
                        app.not_flip_cnt = 1;
                        if (app.selGrp == 0)
                        {
                            app.selCurSubPos = 0;
                            // The 9 matches the argument later passed to `select_shop_item` while
                            // shopping, so both calls work on the same menu.
                            shop_menu_make(app, 9, 0);
                            app.tap_key_select = false;
                            // tap_key_select records whether the shop was entered with the select
                            // key rather than by touch. While shopping it chooses button style 0
                            // over 1.
                            if ((app.joyTrg & _KEY_DIR_SELECT) != 0)
                            {
                                app.tap_key_select = true;
                            }
                            // By the time this runs, `selSys` is SELECT and `selItm` is 0, so the
                            // next pass lands on the item-shop entry screen.
                            changePhaseItemShop(app);
                        }
                        else if (app.selGrp == 1)
                        {
                            // Group 1 resets all gacha cursors: the draw-flag type
                            // `kakin_gatya_flg` starts at 1 (ticket), page `itemIdxSta` at 0, and
                            // both the sub cursor and `selBtl` at 0.
                            app.selItm = 0;
                            app.kakin_gatya_flg = 1;
                            // `selOpt` and `selUse` are seeded from the phase and group here. A
                            // chosen draw later overwrites `selOpt` with a level or table number.
                            app.selSys = (int)phaseSelShopSelect.TOP;
                            app.selOpt = app.selSys;
                            app.selUse = app.selGrp;
                            app.selCurSubPos = 0;
                            app.selBtl = 0;
                            app.itemIdxSta = 0;
                            // Level 0 is the default. Only the two `scr_hensu` thresholds below
                            // raise it.
                            app.kakin_gatya_level = 0;
                            // The checks run in order, so scr_hensu[2] at or above KEY_DIR_16
                            // gives level 2 even when scr_hensu[1] is also 105 or more. The level
                            // becomes selOpt for category 0 draws and level + 1 for their rare
                            // list.
                            if (app.scr_hensu[2] >= KEY_DIR_16)
                            {
                                // Example: `scr_hensu[2]` at `KEY_DIR_16` gives level 2 whatever
                                // `scr_hensu[1]` holds.
                                app.kakin_gatya_level = 2;
                            }
                            else if (app.scr_hensu[1] >= 105)
                            {
                                app.kakin_gatya_level = 1;
                            }
                            // Called after every gacha field is set, so the new phase starts from
                            // these values.
                            changePhaseKakinShop(app, app.selGrp);
                        }
                        else if (app.selGrp == 2 || app.selGrp == 3)
                        {
                            // `getBitSysKakinPointIn` maps the group, 2 or 3, to its bit in
                            // `sys_save[109]`. The bit is narrowed to `sbyte` so it matches the
                            // element type in the test.
                            int bit_sys = getBitSysKakinPointIn(app.selGrp);
                            // The point thread starts only when the group's bit is set in
                            // sys_save[109]. Without it, the phase has still moved to SELECT and
                            // nothing else happens.
                            if ((app.sys_save[109] & (sbyte)bit_sys) != 0)
                            {
                                // -1 is passed as the return phase, unlike the in-group confirm of
                                // group 2, which passes `memoPhaseKakinShop`.
                                requestGoKakinPointThread(app, app.selGrp, -1);
                            }
                        }
                        else if (app.selGrp == 4)
                        {
                            int wk_x;
                            int wk_y;
                            int wk_wdt;
                            int wk_hgt;
                            // The view is a fixed 900 by 500 rectangle. Only its x position
                            // depends on the screen width.
                            wk_wdt = 900;
                            wk_hgt = 500;
                            // This centres the 900-wide view. On a 1280-wide screen wk_x is (1280
                            // - 900) / 2 = 190.
                            wk_x = (screen_width - wk_wdt) / 2;
                            wk_y = KEY_DIR_26;
                            // Only the request is made here. In SELECT, group 4 polls
                            // `web_view_ctrl` and returns to the top menu once it reports nonzero.
                            web_view_req("http://www.publisher.example/asct/asct.html", wk_x, wk_y, wk_wdt, wk_hgt);
                        }
                    }
                }
                else
                {
                    // With no confirm this pass, sel_ctrl moves the group cursor.
                    app.selGrp = (sbyte)sel_ctrl(app);
                }
            }
        }
        // 課金ショップ
        else if (app.selSys == (int)phaseSelShopSelect.SELECT)
        {
            // 課金セレクト
            if (app.selGrp == 0)
            {
                // 選択
                if (app.selItm == 0)
                {
                    // On the entry screen, soft key 1 goes back to TOP without calling
                    // `kakin_sel_ctrl_init`, unlike the leave confirm further on.
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
                    {
                        snd_req_sub(app, KEY_DIR_10, 1);
                        app.selSys = (int)phaseSelShopSelect.TOP;
                    }
                    else if ((app.joyTrg & 17408L) != 0)
                    {
                        snd_req_sub(app, KEY_DIR_10, 1);
                        // `selItm` 2 is the first shopping screen, and shopping runs over `selItm`
                        // 2 to 4 with `selAsk` reset to 0.
                        app.selItm = 2;
                        app.selAsk = 0;
                        // The balance and the first 7000 scr_flg entries are copied before
                        // shopping starts. The balance copy is compared when the shop is left.
                        app.keep_kakin_point = kakin_dat_get(app);
                        // `mem_flg_btl` must hold at least 7000 entries for this copy.
                        for (i = 0; i < 7000; i++)
                        {
                            app.mem_flg_btl[i] = app.scr_flg[i];
                        }
                    }
                }
                // 確認
                else if (app.selItm == 1)
                {
                    // `selItm` 1 is the leave confirm, reached from the shopping screens. Soft key
                    // 1 is marked first, as `wk_cnt` 2, so the touch check below is skipped that
                    // pass.
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
                    {
                        wk_cnt = 2;
                    }
                    // Touch is read only when the `joyCnt` mask 1225 is clear and no soft key came
                    // this pass. The touch index becomes the answer number.
                    if ((app.joyCnt & 1225) == 0 && wk_cnt == 0 && (app.joyTrg & 49152L) != 0)
                    {
                        t = get_sc_key_idx(app.joyTrg & 49152L);
                        // A first touch on an answer only moves the highlight with a cursor sound.
                        // A second touch on the same answer confirms through `wk_cnt` 1.
                        if (app.selAsk != t)
                        {
                            app.selAsk = t;
                            snd_req_sub(app, KEY_DIR_9, 1);
                        }
                        else
                        {
                            wk_cnt = 1;
                        }
                    }
                    if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || wk_cnt != 0)
                    {
                        // Soft key 1 always answers 1, whatever answer was highlighted.
                        if (wk_cnt == 2)
                        {
                            // This overrides any highlighted answer, so the leave path below
                            // always runs for soft key 1.
                            app.selAsk = 1;
                            snd_req_sub(app, KEY_DIR_10, 1);
                        }
                        else
                        {
                            snd_req_sub(app, KEY_DIR_10, 1);
                        }
                        // Answer 0 goes back into shopping at `selItm` 2, with the balance copy
                        // and the flag copy from the entry screen kept.
                        if (app.selAsk == 0)
                        {
                            app.selItm = 2;
                            app.sftKeyChg = 3;
                        }
                        else
                        {
                            // A balance that changed while shopping leads to selItm 5 with answer
                            // 1, instead of going back to the top menu.
                            if (app.keep_kakin_point != kakin_dat_get(app))
                            {
                                // `selItm` 5 with answer 1 is handed on to the shopping screens,
                                // and `select_shop_item` drives it from the next pass.
                                app.selItm = 5;
                                app.selAsk = 1;
                                app.sftKeyChg = 3;
                            }
                            else
                            {
                                // An unchanged balance is the only way from this confirm back to
                                // TOP, and the group's selection is re-initialised for that
                                // return.
                                app.sftKeyChg = 4;
                                app.selSys = (int)phaseSelShopSelect.TOP;
                                kakin_sel_ctrl_init(app, app.selGrp);
                            }
                        }
                    }
                    else if ((app.joyTrg & 9L) != 0)
                    {
                        // `(selAsk + 1) & 1` flips the answer: 0 becomes 1 and 1 becomes 0.
                        snd_req_sub(app, KEY_DIR_9, 1);
                        app.selAsk = (app.selAsk + 1) & 1;
                    }
                }
                // 買い物
                else if (app.selItm >= 2 && app.selItm <= 4)
                {
                    // `select_shop_item` handles all shopping input for `selItm` 2 to 4. This
                    // branch only adds the button-draw request on top.
                    this.select_shop_item(app, 9);
                    // Buttons are requested only while shop_sel_flg is 0.
                    if (app.shop_sel_flg == 0)
                    {
                        if (app.tap_key_select)
                        {
                            // Style 0 when the shop was entered with the select key, and style 1
                            // when it was entered by touch.
                            requestDrawButtonKakinPointShop(app, 0);
                        }
                        else
                        {
                            requestDrawButtonKakinPointShop(app, 1);
                        }
                    }
                }
            }
            // 課金ガチャ
            else if (app.selGrp == 1)
            {
                // 7:ﾘｾｯﾄ, 8:ﾋｮｳｼﾞｻﾝ
                if (app.selItm == 8)
                {
                    // On the mode choice, the touch index becomes `kakin_gatya_mode` directly. A
                    // repeat touch on the current mode confirms in the same pass.
                    if ((app.joyCnt & 1225) == 0 && (app.joyTrg & 49152L) != 0)
                    {
                        t = get_sc_key_idx(app.joyTrg & 49152L);
                        if (app.kakin_gatya_mode != t)
                        {
                            app.kakin_gatya_mode = (byte)t;
                            snd_req_sub(app, KEY_DIR_9, 1);
                        }
                        else
                        {
                            wk_cnt = 1;
                        }
                    }
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
                    {
                        // Soft key 1 here leaves the gacha group for TOP and re-initialises its
                        // selection, as soft key 1 on the gacha select does.
                        snd_req_sub(app, KEY_DIR_10, 1);
                        app.selSys = (int)phaseSelShopSelect.TOP;
                        app.sftKeyChg = 4;
                        kakin_sel_ctrl_init(app, app.selGrp);
                    }
                    else if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || wk_cnt != 0)
                    {
                        snd_req_sub(app, KEY_DIR_10, 1);
                        // Confirming returns to the gacha select (`selItm` 0) with `selAsk` at 0.
                        // The chosen mode stays in `kakin_gatya_mode`.
                        app.selItm = 0;
                        app.selAsk = 0;
                    }
                    else if ((app.joyCnt & 9L) != 0)
                    {
                        snd_req_sub(app, KEY_DIR_9, 1);
                        // `(mode + 1) & 1` toggles between modes 0 and 1.
                        app.kakin_gatya_mode = (byte)((app.kakin_gatya_mode + 1) & 1);
                    }
                }
                // 1:スタート, 2:キャンセル
                else if (app.selItm == 1 || app.selItm == 7)
                {
                    if (app.selItm == 7)
                    {
                        // Coming back through 7 with a flag-2 draw in mode 0, selOpt is set again
                        // to the level before the choice opens.
                        if (app.kakin_gatya_mode == 0 && app.kakin_gatya_flg == 2)
                        {
                            // `selOpt` may have held a table number from the rare list. This puts
                            // back the price and level index that mode-0 point draws use.
                            app.selOpt = app.kakin_gatya_level;
                        }
                        // `selItm` 7 is only a way into 1, and from here on it is handled exactly
                        // as 1.
                        app.selItm = 1;
                    }
                    // With `genFlg` 0 the choice takes no input. The gacha select sets `genFlg` 1
                    // when it allows a draw, and cancelling here sets it back to 0.
                    if (app.genFlg == 0) // 未ﾀｯﾌﾟ
                    {
                    }
                    else // 既ﾀｯﾌﾟ
                    {
                        if ((app.joyCnt & 1225) == 0 && (app.joyOldOffTrg & 7340032L) != 0)
                        {
                            // Unlike the two-step touches elsewhere, one touch both picks and
                            // confirms. An index of 7 gives `selEqu` 1, and 8 gives 2.
                            app.selEqu = get_sc_key_idx(app.joyOldOffTrg & 7340032L) - 6;
                            wk_cnt = 1;
                        }
                        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
                        {
                            snd_req_sub(app, KEY_DIR_10, 1);
                            // Soft key 1 leaves the choice for the gacha select and clears both
                            // the tapped state and the choice.
                            app.genFlg = 0;
                            app.selEqu = 0;
                            app.selItm = 0;
                        }
                        else if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || wk_cnt != 0)
                        {
                            // Bit 1024 is removed so the screen entered this pass does not act on
                            // the same press, as the gacha select does.
                            app.joyTrg &= ~1024L;
                            snd_req_sub(app, KEY_DIR_10, 1);
                            app.genFlg = 0;
                            // Choice 0 goes back to the gacha select with no draw made.
                            if (app.selEqu == 0) // 1:ｶｶｲﾀﾞｹ
                            {
                                app.selEqu = 0;
                                app.selItm = 0;
                            }
                            else if (app.selEqu >= 1) // 2:ｻｲｺｳ
                            {
                                i = 0;
                                {
                                    // Ticket draws (flag 1) and event draws run at once. Point
                                    // draws go to the confirm at selItm 9, and choice 2 marks a
                                    // ten-draw through gatya_renzoku_flg.
                                    if (app.kakin_gatya_flg == 1 || app.gatya_event_flg != 0)
                                    {
                                        // `genCnt` 0 starts the result wait screen at its effect
                                        // stage.
                                        app.selItm = 5;
                                        app.genCnt = 0;
                                        app.selEqu = 0;
                                        // 精霊石を消費して１回ひくかガチャを行う
                                        app.gatya_rare = gatya_play(app, app.kakin_gatya_flg, out app.selUse, false);
                                    }
                                    else
                                    {
                                        // Point draws do not draw yet. They go to the confirm at
                                        // `selItm` 9, which makes the `gatya_play` call itself.
                                        app.selItm = 9;
                                        if (app.selEqu == 2) // ﾚﾝｿﾞｸ
                                        {
                                            // Only choice 2 sets the ten-draw flag here. The flag
                                            // stays set until a leave path clears it.
                                            app.gatya_renzoku_flg = 1;
                                        }
                                        app.selEqu = 0;
                                    }
                                }
                            }
                        }
                        else if ((app.joyCnt & 128L) != 0)
                        {
                            snd_req_sub(app, KEY_DIR_9, 1);
                            // Example: from 0 a point draw steps to -1, which becomes 2. A ticket
                            // or event draw wraps to 1.
                            app.selEqu--;
                            // Choices wrap over 0 to 1 for ticket and event draws and over 0 to 2
                            // otherwise.
                            if (app.selEqu < 0)
                            {
                                if (app.kakin_gatya_flg == 1 || app.gatya_event_flg != 0)
                                {
                                    app.selEqu = 1;
                                }
                                else
                                {
                                    app.selEqu = 2;
                                }
                            }
                        }
                        else if ((app.joyCnt & 64L) != 0)
                        {
                            snd_req_sub(app, KEY_DIR_9, 1);
                            app.selEqu++;
                            if (app.kakin_gatya_flg == 1 || app.gatya_event_flg != 0)
                            {
                                // `i` is reused to hold the highest valid choice, so for a point
                                // draw 2 plus one wraps to 0.
                                i = 1;
                            }
                            else
                            {
                                i = 2;
                            }
                            if (app.selEqu > i)
                            {
                                app.selEqu = 0;
                            }
                        }
                    }
                }
                // 9:ｶｶｲﾀﾞｹ
                else if (app.selItm == 9)
                {
                    if ((app.joyCnt & 1225) == 0 && (app.joyOldOffTrg & 3145728L) != 0)
                    {
                        // One touch picks and confirms, as on the choice screen. An index of 7
                        // gives `selEqu` 1 (the confirm choice).
                        app.selEqu = get_sc_key_idx(app.joyOldOffTrg & 3145728L) - 6;
                        wk_cnt = 1;
                    }
                    // `i` is a leave flag, set by soft key 1 or by confirming any choice but 1 and
                    // applied once all input checks are done.
                    i = 0;
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
                    {
                        snd_req_sub(app, KEY_DIR_10, 1);
                        i = 1;
                    }
                    else if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || wk_cnt != 0)
                    {
                        // Bit 1024 is removed before the draw so the result screen entered this
                        // pass does not act on the same press.
                        app.joyTrg &= ~1024L;
                        snd_req_sub(app, KEY_DIR_10, 1);
                        // Only choice 1 draws. Any other confirm, or soft key 1, goes back to
                        // selItm 0 and clears the ten-draw flag.
                        if (app.selEqu == 1) // 1:カクニン
                        {
                            app.selItm = 5;
                            app.genCnt = 0;
                            app.selEqu = 0;
                            // 精霊石を消費して１回ひくかガチャを行う
                            app.gatya_rare = gatya_play(app, app.kakin_gatya_flg, out app.selUse, false);
                        }
                        else
                        {
                            i = 1;
                        }
                    }
                    else if ((app.joyCnt & 192L) != 0)
                    {
                        snd_req_sub(app, KEY_DIR_9, 1);
                        // Toggles between choices 0 and 1.
                        app.selEqu = (app.selEqu + 1) & 1;
                    }
                    if (i != 0)
                    {
                        // Leaving this confirm always clears the ten-draw flag, so a later point
                        // draw starts as a single draw unless choice 2 is picked again.
                        app.gatya_renzoku_flg = 0;
                        app.genFlg = 0;
                        app.selEqu = 0;
                        app.selItm = 0;
                    }
                }
                // 6:ｵﾎﾞﾚﾙ, 10:ｵﾎﾞﾚﾙ 縮小した場合の表示
                else if (app.selItm == 6 || app.selItm == 10)
                {
                    // genCnt is 5 when this notice opens, so input is ignored for the next 5
                    // passes. Leaving sets kakin_gatya_flg back to 1.
                    if (app.genCnt > 0)
                    {
                        app.genCnt--;
                    }
                    else
                    {
                        // Once the delay is over, the notice closes on the `joyTrg` mask 1280 or
                        // on a release of `_KEY_DIR_20`.
                        if ((app.joyTrg & 1280L) != 0 || (app.joyOldOffTrg & _KEY_DIR_20) != 0)
                        {
                            snd_req_sub(app, KEY_DIR_10, 1);
                            app.selItm = 0;
                            // Leaving resets the draw to the ticket type, whatever type was drawn.
                            app.kakin_gatya_flg = 1;
                            app.genFlg = 0;
                            app.selEqu = 0;
                        }
                    }
                }
                // ガチャ待ち画面へ
                else if (app.selItm == 5)
                {
                    // `genCnt` marks the stage of the result screen: 0 waits for the effect, 1
                    // shows the result, and any higher value asks about another draw.
                    if (app.genCnt == 0)
                    {
                        // While an effect runs, a tap removes every object named in
                        // gatya_efe_names and clears the effect and camera-shake state. With no
                        // effect, the result appears once GatyaObject is gone.
                        if (req_efe_idx != 0)
                        {
                            // A tap is the `joyTrg` mask 1280 or a release of `_KEY_DIR_4`.
                            if ((app.joyTrg & 1280L) != 0 || (app.joyOldOffTrg & _KEY_DIR_4) != 0)
                            {
                                snd_req_sub(app, KEY_DIR_10, 1);
                                // The 2D draw requests are reset before the effect objects are
                                // destroyed.
                                draw_2d_req_init(app);
                                for (i = 0; i < gatya_efe_names.Length; i++)
                                {
                                    GameObject wk = GameObject.Find(gatya_efe_names[i]);
                                    if (wk != null)
                                    {
                                        GameObject.Destroy(wk);
                                    }
                                }
                                req_efe_idx = 0;
                                req_efe_idx2 = 0;
                                req_star3_efe_delete = false;
                                cam_shake_set_id = -1;
                                cam_shake_flg = false;
                                cam_shake_time = 0;
                                // `genCnt` 1 lets the result text below be built in this same
                                // pass.
                                app.genCnt = 1;
                                if (GatyaObject != null)
                                {
                                    // `EndAnimation` is called only while the gacha object still
                                    // exists. A null object is skipped.
                                    GatyaObject.EndAnimation();
                                }
                            }
                        }
                        else
                        {
                            // `genCnt` stays 0 until `GatyaObject` is cleared elsewhere, so the
                            // result appears only after the animation object is gone.
                            if (GatyaObject == null)
                            {
                                app.genCnt = 1;
                            }
                        }
                        // The result text is built once, on the pass that sets genCnt to 1.
                        if (app.genCnt == 1)
                        {
                            // Mode 0 draws give one result line, chosen by the index saved in
                            // `renzoku_wep_idx_save[0]`. Mode 1 builds a list of item names.
                            if (app.kakin_gatya_mode == 0)
                            {
                                // Thresholds are tested from the top down. Indexes from 260 up use
                                // the no609 text. Indexes 170 to 259 use no610 with the value at
                                // amr_def_tbl[index - 170], so 175 reads entry 5. Anything lower
                                // is read as a weapon.
                                if (app.renzoku_wep_idx_save[0] >= 260)
                                {
                                    app.code_put_work_str[0] = string.Format(GTEXT.TEXT.no609, item_nam_tbl[app.renzoku_wep_idx_save[0]]);
                                }
                                else if (app.renzoku_wep_idx_save[0] >= 170)
                                {
                                    app.code_put_work_str[0] = string.Format(GTEXT.TEXT.no610, item_nam_tbl[app.renzoku_wep_idx_save[0]], get_str_large_num(app, amr_def_tbl[app.renzoku_wep_idx_save[0] - 170], 1));
                                }
                                else
                                {
                                    // The saved value packs two bytes. The low byte plus 90 is the
                                    // weapon index and the next byte is its parameter, so 0x0305
                                    // gives index 95 with parameter 3.
                                    wk_idx = ((app.scr_hensu[1865 + app.selUse] & 0xff) + 90);
                                    wk_cnt = (app.scr_hensu[1865 + app.selUse] >> 8) & 0xff;
                                    // The weapon name and attack figure are both built from
                                    // `wk_idx` and the parameter byte in `wk_cnt`, so the two must
                                    // come from the same saved value.
                                    app.code_put_work_str[0] = string.Format(GTEXT.TEXT.no611, get_wep_name_code(app, wk_idx, get_wep_param(app, wk_cnt, 1), get_wep_slot_num(app, wk_cnt), 0), get_str_large_num(app, get_wep_atk(app, wk_idx, wk_cnt, 3, 0), 1));
                                }
                            }
                            else
                            {
                                // `wk_cnt` is zeroed here because it may still hold a weapon
                                // parameter or a touch flag from earlier in the pass.
                                wk_cnt = 0;
                                if (app.gatya_renzoku_flg != 0)
                                {
                                    // generate_data[0] holds the entry count, and each entry i
                                    // takes two slots: item number at 2 + i*2 and count at 3 +
                                    // i*2. Entry 1 uses slots 4 and 5, and the loop writes up to
                                    // slot 2 + count*2 - 1.
                                    app.generate_data[0] = (short)app.renzoku_wep_idx_save[app.selUse];
                                    for (i = 0; i < app.generate_data[0]; i++)
                                    {
                                        // `selUse`, from `gatya_play`'s out parameter, picks the
                                        // draw whose saved items are listed. Entry i gets its name
                                        // from `renzoku_item_no_save`.
                                        app.code_put_work_str[i] = item_nam_tbl[app.renzoku_item_no_save[app.selUse, i]];
                                        app.generate_data[3 + i * 2] = app.renzoku_item_num_save[app.selUse, i];
                                    }
                                }
                                else
                                {
                                    // A single draw reads the entries already in `generate_data`,
                                    // taking the count from `generate_data[0]` and each item
                                    // number from slot 2 + i*2.
                                    for (i = 0; i < app.generate_data[0]; i++)
                                    {
                                        app.code_put_work_str[i] = item_nam_tbl[app.generate_data[2 + (i * 2)]];
                                    }
                                }
                            }
                        }
                    }
                    else if (app.genCnt == 1)
                    {
                        // The result closes on the `joyTrg` mask 1280 or on a release of
                        // `_KEY_DIR_0`.
                        if ((app.joyTrg & 1280L) != 0 || (app.joyOldOffTrg & _KEY_DIR_0) != 0)
                        {
                            snd_req_sub(app, KEY_DIR_10, 1);
                            i = 0;
                            if (i == 0)
                            {
                                // An event draw ends the shop outright. Shop flags are reset, CODE
                                // is cleared, and images 57 and 58 are deleted.
                                if (app.gatya_event_flg != 0)
                                {
                                    // Every shop state is cleared and the same 437/438 pair as the
                                    // top menu's soft-key exit is written, so nothing of the shop
                                    // remains for the next pass.
                                    app.selSys = 0;
                                    app.kakin_gatya_flg = 0;
                                    app.kakin_shop_flg = 0;
                                    app.gatya_event_flg = 0;
                                    app.genFlg = 0;
                                    app.scr_hensu[437] = 1;
                                    app.scr_hensu[438] = 0;
                                    app.cptDrw &= ~((int)CPT_DRW.CODE);
                                    image_delete(app, 57);
                                    image_delete(app, 58);
                                    app.not_flip_cnt = 1;
                                }
                                else
                                {
                                    // 装備がいっぱいである
                                    if (app.kakin_gatya_mode == 0)
                                    {
                                        // After the draw, a full weapon store shows selItm 6 and a
                                        // full item store shows selItm 10, each with a 5-pass
                                        // input delay. Otherwise genCnt 2 offers another draw with
                                        // selPos 0 highlighted.
                                        if (get_have_wep_num(app) >= get_now_wep_have_max(app))
                                        {
                                            // `genFlg` 1 with `genCnt` 5 gives the notice its
                                            // input delay. Leaving it sets `genFlg` back to 0.
                                            app.selItm = 6;
                                            app.genFlg = 1;
                                            app.genCnt = 5;
                                            app.sftKeyChg = 3;
                                        }
                                        else if (gacha_have_max_item_chk(app, (app.kakin_gatya_flg == 1) ? (int)KAKIN_GATYA_KIND.KAKIN : (int)KAKIN_GATYA_KIND.EVENT, (app.selCurSubPos != 0) ? gacha_renzoku_max_get(app) : 1) != -1)
                                        {
                                            // The item check passes `gacha_renzoku_max_get` when
                                            // `selCurSubPos` is nonzero and 1 otherwise. The kind
                                            // is KAKIN for ticket draws and EVENT for all others.
                                            app.selItm = 10;
                                            app.genFlg = 1;
                                            app.genCnt = 5;
                                            app.sftKeyChg = 3;
                                        }
                                        else
                                        {
                                            // `selPos` 0 starts the another-draw prompt on choice
                                            // 0, which leaves the draw.
                                            app.genCnt = 2;
                                            app.selPos = 0;
                                        }
                                    }
                                    // 課金+ガチャで何か当たったが、一杯になっている
                                    else
                                    {
                                        // Mode 1 passes `kakin_gatya_flg - 1` as the kind with a
                                        // count of 1, so a point draw (flag 2) passes 1. A nonzero
                                        // result means a store is full.
                                        wk_idx = get_have_seed_max(app, app.kakin_gatya_flg - 1, 1);
                                        if (wk_idx != 0)
                                        {
                                            app.selItm = 6;
                                            app.genFlg = 1;
                                            app.genCnt = 5;
                                            app.sftKeyChg = 3;
                                        }
                                        else
                                        {
                                            app.genCnt = 2;
                                            app.selPos = 0;
                                        }
                                    }
                                    // Rarity 2 sends request 1 and rarity 3 sends request 2. Lower
                                    // rarities send nothing.
                                    if (app.gatya_rare >= 2)
                                    {
                                        // Sent after the full-store checks whatever their result,
                                        // so a rare hit is reported even when a notice follows.
                                        twitter_req(app, 1 + app.gatya_rare - 2);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // One touch sets `selPos` from the index minus `KEY_DIR_6` and confirms in
                        // the same pass.
                        if ((app.joyCnt & 1225) == 0 && (app.joyOldOffTrg & 51539607552L) != 0)
                        {
                            app.selPos = (short)(get_sc_key_idx(app.joyOldOffTrg & 51539607552L) - KEY_DIR_6);
                            wk_cnt = 1;
                        }
                        if ((app.joyTrg & 1280L) != 0 || wk_cnt != 0)
                        {
                            app.joyTrg &= ~1024L;
                            snd_req_sub(app, KEY_DIR_10, 1);
                            // Another draw needs selPos 1 with no soft key 1 in the same trigger.
                            // Anything else returns to selItm 0 and clears the ten-draw flag.
                            if ((app.joyTrg & _KEY_DIR_SOFT1) == 0 && app.selPos == 1)
                            {
                                // The ten-draw flag from the first draw decides whether the repeat
                                // runs as a ten-draw or a single draw.
                                if (app.gatya_renzoku_flg != 0)
                                {
                                    if (app.kakin_gatya_mode == 0)
                                    {
                                        // The ten-draw checks run in order, and the first failure
                                        // shows its dialog and keeps this screen: tickets, weapon
                                        // room, item room, then points. Holding exactly the ticket
                                        // price is enough.
                                        if (app.kakin_gatya_flg == 1 && get_have_item_num(app, (int)ITEM_INDEX.id_ticket_kakin_normal, 0) - gatya_10_price_tbl[0] < 0)
                                        {
                                            app.dialogFlg = 4;
                                            dialog(app, GTEXT.TEXT.no612);
                                            app.not_flip_cnt = 1;
                                        }
                                        else if (get_have_wep_num(app) + gacha_renzoku_max_get(app) > get_now_wep_have_max(app))
                                        {
                                            // Example: with 90 weapons held, 10 per ten-draw and a
                                            // maximum of 100, the sum 100 passes and 101 would
                                            // show this dialog.
                                            app.dialogFlg = 4;
                                            dialog(app, GTEXT.TEXT.no613);
                                            app.not_flip_cnt = 1;
                                        }
                                        else if (gacha_have_max_item_chk(app, (int)KAKIN_GATYA_KIND.KAKIN, gacha_renzoku_max_get(app)) != -1)
                                        {
                                            // `gacha_have_max_item_chk` is called again to get the
                                            // index of the full item for the dialog text.
                                            app.dialogFlg = 4;
                                            dialog(app, item_nam_tbl[gacha_have_max_item_chk(app, (int)KAKIN_GATYA_KIND.KAKIN, gacha_renzoku_max_get(app))] + GTEXT.TEXT.no614);
                                            app.not_flip_cnt = 1;
                                        }
                                        else if (app.kakin_gatya_flg == 2 && kakin_dat_get(app) < gatya_10_price_tbl[1])
                                        {
                                            // The sub-string shows 11 alongside the
                                            // `gatya_10_price_tbl[1]` price, and the same pair is
                                            // used in the gacha select's ten-draw check.
                                            app.dialogFlg = 4;
                                            app.diaSubStr = string.Format(GTEXT.TEXT.no615, get_str_large_num(app, 11, 1), get_str_large_num(app, gatya_10_price_tbl[1], 1));
                                            dialog(app, GTEXT.TEXT.no616);
                                            app.not_flip_cnt = 1;
                                        }
                                        else
                                        {
                                            app.selItm = 5;
                                            app.genFlg = 0;
                                            app.genCnt = 0;
                                            app.selEqu = 0;
                                            // 精霊石を消費して１回ひくかガチャを行う
                                            app.gatya_rare = gatya_play(app, app.kakin_gatya_flg, out app.selUse, false);
                                        }
                                    }
                                    else
                                    {
                                        // The seed ten-draw checks room for 11, as the gacha
                                        // select's seed ten-draw does.
                                        wk_idx = get_have_seed_max(app, app.kakin_gatya_flg - 1, 11);
                                        if (wk_idx != 0)
                                        {
                                            app.dialogFlg = 4;
                                            app.diaSubStr = GTEXT.TEXT.no617;
                                            // get_have_seed_max packs its result. The low 16 bits
                                            // index item_nam_tbl, and the field above the
                                            // KEY_DIR_2 shift picks no618 when over 1 and no619
                                            // otherwise. Zero lets the draw go ahead.
                                            if (((wk_idx >> KEY_DIR_2) & 0xffff) > 1)
                                            {
                                                dialog(app, item_nam_tbl[wk_idx & 0xffff] + GTEXT.TEXT.no618);
                                            }
                                            else
                                            {
                                                dialog(app, item_nam_tbl[wk_idx & 0xffff] + GTEXT.TEXT.no619);
                                            }
                                            app.not_flip_cnt = 1;
                                        }
                                        else if (app.kakin_gatya_flg == 2 && kakin_dat_get(app) < gatya_10_price_tbl[2])
                                        {
                                            // Only `dialogFlg` and `not_flip_cnt` are set on this
                                            // branch, with no dialog text call, and the screen
                                            // stays where it is.
                                            app.dialogFlg = 4;
                                            app.not_flip_cnt = 1;
                                        }
                                        else
                                        {
                                            app.selItm = 5;
                                            app.genFlg = 0;
                                            app.genCnt = 0;
                                            app.selEqu = 0;
                                            // 精霊石を消費して１回ひくかガチャを行う
                                            app.gatya_rare = gatya_play(app, app.kakin_gatya_flg, out app.selUse, false);
                                        }
                                    }
                                }
                                else
                                {
                                    if (app.kakin_gatya_mode == 0)
                                    {
                                        // Holding at least one ticket passes. Zero or fewer shows
                                        // the dialog.
                                        if (app.kakin_gatya_flg == 1 && get_have_item_num(app, (int)ITEM_INDEX.id_ticket_kakin_normal, 0) <= 0)
                                        {
                                            app.dialogFlg = 4;
                                            dialog(app, GTEXT.TEXT.no620);
                                            app.not_flip_cnt = 1;
                                        }
                                        else if (app.kakin_gatya_flg == 2 && kakin_dat_get(app) < gatya_price_tbl[app.selOpt] && GetTicket(app) <= 0)
                                        {
                                            // Blocked only when the points are below the price and
                                            // `GetTicket` is at most 0. Enough points, or one
                                            // ticket, lets the draw go ahead.
                                            app.dialogFlg = 4;
                                            // The price comes from `gatya_price_tbl[selOpt]`, and
                                            // for category-0 draws `selOpt` holds
                                            // `kakin_gatya_level`, so levels 0 to 2 read entries 0
                                            // to 2.
                                            app.diaSubStr = string.Format(GTEXT.TEXT.no621, get_str_large_num(app, gatya_price_tbl[app.selOpt], 1));
                                            dialog(app, GTEXT.TEXT.no622);
                                            app.not_flip_cnt = 1;
                                        }
                                        else
                                        {
                                            app.selItm = 5;
                                            app.genFlg = 0;
                                            app.genCnt = 0;
                                            app.selEqu = 0;
                                            // 精霊石を消費して１回ひくかガチャを行う
                                            app.gatya_rare = gatya_play(app, app.kakin_gatya_flg, out app.selUse, false);
                                        }
                                    }
                                    else
                                    {
                                        // The mode-1 single draw compares against
                                        // `gatya_price_tbl[3]`, the same entry the gacha select
                                        // uses for category 1.
                                        if (app.kakin_gatya_flg == 2 && kakin_dat_get(app) < gatya_price_tbl[3] && GetTicket(app) <= 0)
                                        {
                                            app.dialogFlg = 4;
                                            app.not_flip_cnt = 1;
                                        }
                                        else
                                        {
                                            app.selItm = 5;
                                            app.genFlg = 0;
                                            app.genCnt = 0;
                                            app.selEqu = 0;
                                            // 精霊石を消費して１回ひくかガチャを行う
                                            app.gatya_rare = gatya_play(app, app.kakin_gatya_flg, out app.selUse, false);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Declining another draw, or a soft key in the same trigger,
                                // returns to the gacha select and clears the ten-draw flag and the
                                // choice state.
                                app.sftKeyChg = 3;
                                app.gatya_renzoku_flg = 0;
                                app.genFlg = 0;
                                app.selEqu = 0;
                                app.selItm = 0;
                            }
                        }
                        else if ((app.joyCnt & 192L) != 0)
                        {
                            snd_req_sub(app, KEY_DIR_9, 1);
                            // Toggles `selPos` between 0 and 1.
                            app.selPos = (short)((app.selPos + 1) & 1);
                        }
                    }
                }
                // 3:ｶｸﾆﾝ
                else if (app.selItm == 3)
                {
                    // The preview screen takes no other input. Soft key 1 goes back to the gacha
                    // select and resets the draw to the ticket type.
                    if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
                    {
                        snd_req_sub(app, KEY_DIR_10, 1);
                        app.selItm = 0;
                        app.kakin_gatya_flg = 1;
                    }
                }
                // 4:ﾚｱﾘｽﾄ
                else if (app.selItm == 4)
                {
                    // mnuMax is the page count here, so valid pages run from 0 to i - 1.
                    i = app.mnuMax;
                    wk_cnt = 1;
                    // `menu_flick_chk` is given the current page and the last page. Only a result
                    // of 0 lets touch and keys act this pass.
                    j = menu_flick_chk(app, app.itemIdxSta, i - 1);
                    if (j == 0)
                    {
                        // page_window_touch_ctrl returns page + 1. A tap on the page already shown
                        // only resets the touch state.
                        j = page_window_touch_ctrl(app, 480, 480, KEY_DIR_8, KEY_DIR_22, app.mnuMax, app.itemIdxSta);
                        if (j > 0)
                        {
                            if ((j - 1) != app.itemIdxSta)
                            {
                                // A tap on another page plays the confirm sound and starts a flick
                                // to it through `menu_flick_set`.
                                snd_req_sub(app, KEY_DIR_10, 1);
                                menu_flick_set(app, j - 1, app.itemIdxSta, 1, 0);
                            }
                            else
                            {
                                page_window_touch_init(app);
                            }
                        }
                    }
                    else if (j == 2)
                    {
                        // Results 2 and 3 wrap to the first and last page.
                        menu_flick_set(app, 0, app.itemIdxSta, 1, 1);
                    }
                    else if (j == 3)
                    {
                        menu_flick_set(app, i - 1, app.itemIdxSta, 1, 1);
                    }
                    // `k` keeps the tab before this pass's input so that a tab change can be
                    // detected further down.
                    if (j == 0)
                    {
                        k = app.selOdr;
                        if ((app.joyCnt & 1225) == 0 && (app.joyTrg & 507904L) != 0)
                        {
                            // The tab touch uses the same mask 507904 as the top-menu groups, and
                            // the touch index becomes `selOdr` at once.
                            app.selOdr = get_sc_key_idx(app.joyTrg & 507904L);
                        }
                        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
                        {
                            snd_req_sub(app, KEY_DIR_10, 1);
                            app.selItm = 0;
                            app.kakin_gatya_flg = 1;
                            // `selAsk` is restored from `selSubMnu` and the page from `selEqu`, so
                            // the gacha select reopens where the list was opened from.
                            app.selAsk = app.selSubMnu;
                            // Restores the gacha page saved in selEqu when the list was opened.
                            app.itemIdxSta = app.selEqu;
                        }
                        else if (i > 1)
                        {
                            if ((app.joyCnt & 128L) != 0
                            || (app.joyTrg & _KEY_DIR_SC_UP) != 0
                            || IsButtonDownSoftKey((int)ACTION_BTN.BT_CARSOR_UP, true))
                            {
                                snd_req_sub(app, KEY_DIR_9, 1);
                                // Up on the first page wraps to the last, and down on the last
                                // page wraps to the first.
                                if (app.itemIdxSta > 0)
                                {
                                    // Sets the slide that `menu_flick_ctrl` carries out further
                                    // down this pass: speed 1 for up and -1 for down, with the
                                    // offset reset to 0.
                                    app.menu_pos_add_x = 0;
                                    app.menu_pos_spd_x = 1;
                                }
                                else
                                {
                                    menu_flick_set(app, i - 1, app.itemIdxSta, 1, 1);
                                }
                            }
                            else if ((app.joyCnt & 64L) != 0
                            || (app.joyTrg & _KEY_DIR_SC_DN) != 0
                            || IsButtonDownSoftKey((int)ACTION_BTN.BT_CARSOR_DN, true))
                            {
                                snd_req_sub(app, KEY_DIR_9, 1);
                                if (app.itemIdxSta < i - 1)
                                {
                                    app.menu_pos_add_x = 0;
                                    app.menu_pos_spd_x = -1;
                                }
                                else
                                {
                                    menu_flick_set(app, 0, app.itemIdxSta, 1, 1);
                                }
                            }
                        }
                        // A tab change rebuilds the whole list. wk_cnt was set to 1 above and
                        // serves as the gatya_category_tbl row, the same row wk_row uses in the
                        // gacha select.
                        if (k != app.selOdr)
                        {
                            // The rebuild below runs only after a tab change. Paging alone keeps
                            // the list as built.
                            snd_req_sub(app, KEY_DIR_9, 1);
                            if (gatya_category_tbl[wk_cnt, app.selEqu] == 0)
                            {
                                // Category 0 reads the table one level above kakin_gatya_level,
                                // category 1 always reads table 1, and any other category reads
                                // table 0.
                                app.selOpt = app.kakin_gatya_level + 1;
                            }
                            else if (gatya_category_tbl[wk_cnt, app.selEqu] == 1)
                            {
                                app.selOpt = 1;
                            }
                            else
                            {
                                app.selOpt = 0;
                            }
                            // `wk_end` starts as the seed list's write offset at `selOdr`. The
                            // equipment branch does not use it.
                            wk_end = app.selOdr;
                            app.have_item_list_max = 0;
                            // `mnuMax` is rebuilt from zero as the page count, and
                            // `have_item_list_max` as the fill mark of `have_item_list`.
                            app.mnuMax = 0;
                            i = 0;
                            for (; i < KEY_DIR_2; i++)
                            {
                                // `shop_price_list` is cleared for `KEY_DIR_2` entries and then
                                // reused as per-row counts, not prices.
                                app.shop_price_list[i] = 0;
                            }
                            // 装備ガチャ
                            if (gatya_category_tbl[wk_cnt, app.selEqu] == 0 || gatya_category_tbl[wk_cnt, app.selEqu] == 2)
                            {
                                // `gatya_item_tbl` is indexed [table][tab][rarity row][entry],
                                // with the table in `selOpt` and the tab in `selOdr`.
                                for (i = 0; i < gatya_item_tbl[app.selOpt][app.selOdr].Length; i++)
                                {
                                    wk_idx = 0;
                                    for (j = 0; j < gatya_item_tbl[app.selOpt][app.selOdr][i].Length; j++)
                                    {
                                        app.have_item_list[app.have_item_list_max + wk_idx] = gatya_item_tbl[app.selOpt][app.selOdr][i][j];
                                        app.shop_price_list[i] += 1;
                                        wk_idx++;
                                    }
                                    // Rarity rows start at a fixed stride of KEY_DIR_6 slots
                                    // whatever their length, so row i always begins at i *
                                    // KEY_DIR_6. shop_price_list[i] keeps how many of its slots
                                    // are filled.
                                    app.have_item_list_max = (short)((i + 1) * KEY_DIR_6);
                                    // Rows whose rate in `gatya_rare_tbl[0]` is zero still take
                                    // their slots in the list but add no page.
                                    if (gatya_rare_tbl[0][app.selOpt][i] > 0)
                                    {
                                        app.mnuMax++;
                                    }
                                }

                                // Two rows per page after a tab change, where opening the list
                                // uses one.
                                gatya_item_draw_cnt = 2;
                                // The page count is the row count divided by gatya_item_draw_cnt,
                                // rounded up. Five rows at two per page give (5 + 1) / 2 = 3
                                // pages, and mnuMax grows by 3 - 1 = 2 on top of the rows with a
                                // rate above zero.
                                gatya_item_page = (short)((i + (gatya_item_draw_cnt - 1)) / gatya_item_draw_cnt);
                                app.mnuMax = (short)(app.mnuMax + (gatya_item_page - 1));
                            }
                            // 精霊石ガチャ
                            else
                            {
                                // In the seed branch, `j` is the group, `i` the entry and `k` the
                                // value, the reverse of the equipment branch's use of `i` and `j`.
                                for (j = 0; j < gatya_seed_item_tbl[app.selOpt].Length; j++)
                                {
                                    wk_idx = 0;
                                    for (i = 0; i < gatya_seed_item_tbl[app.selOpt][j].Length; i++)
                                    {
                                        for (k = 0; k < gatya_seed_item_tbl[app.selOpt][j][i].Length; k++)
                                        {
                                            // Writes start at `wk_end`, so the first entry lands
                                            // at offset `selOdr`, and each later entry lands at n
                                            // * 7.
                                            app.have_item_list[wk_end + k] = gatya_seed_item_tbl[app.selOpt][j][i][k];
                                        }
                                        for (; k < 7; k++)
                                        {
                                            app.have_item_list[wk_end + k] = -1;
                                        }
                                        app.have_item_list_max++;
                                        // Seed entries use a fixed stride of 7 slots, so entry n
                                        // starts at n * 7. The unused tail of each entry is filled
                                        // with -1, so an entry of 4 values leaves slots 4 to 6 at
                                        // -1.
                                        wk_end = app.have_item_list_max * 7;
                                        wk_idx++;
                                    }
                                    if (gatya_rare_tbl[3][app.selOpt][j] > 0)
                                    {
                                        // shop_price_list[j] gets the number of entries in group
                                        // j. Only groups with a rate above zero in
                                        // gatya_rare_tbl[3] are counted and added to mnuMax.
                                        app.shop_price_list[j] = wk_idx;
                                        app.mnuMax++;
                                    }
                                }
                            }
                            // Both the flick and the touch state are reset after a rebuild, so no
                            // slide or touch from the old tab carries over.
                            menu_flick_init(app);
                            page_window_touch_init(app);
                        }
                    }

                    // `menu_flick_ctrl` runs every pass, flick or not, and moves `itemIdxSta`
                    // through its `ref` parameter.
                    j = menu_flick_ctrl(app, ref app.itemIdxSta, 1);
                    // A jump index is used once and then reset to -1.
                    if (j != 0 && app.menu_flick_jump_idx >= 0)
                    {
                        app.itemIdxSta = app.menu_flick_jump_idx;
                        app.menu_flick_jump_idx = -1;
                    }
                }
                // 課金ガチャセレクト
                else
                {
                    // The gacha select has two pages. While gatya_event_flg is set, flicking is
                    // skipped.
                    i = 2;
                    // `wk_row` 1 selects the row of `gatya_category_tbl` that both the gacha
                    // select and the rare list read.
                    wk_row = 1;
                    if (app.gatya_event_flg == 0)
                    {
                        // With `i` set to 2, the last page is 1. Results 2 and 3 wrap to page 0
                        // and page 1.
                        j = menu_flick_chk(app, app.itemIdxSta, i - 1);
                        if (j == 0)
                        {
                        }
                        else if (j == 2)
                        {
                            menu_flick_set(app, 0, app.itemIdxSta, 1, 1);
                        }
                        else if (j == 3)
                        {
                            menu_flick_set(app, i - 1, app.itemIdxSta, 1, 1);
                        }
                    }
                    else
                    {
                        j = 0;
                    }
                    if (j == 0)
                    {
                        // `k` keeps the cursor before this pass's input, for the sound and the
                        // `selBtl` reset below.
                        k = app.selCurSubPos;
                        if ((app.joyCnt & 1225) == 0 && (app.joyOldOffTrg & 1032192L) != 0)
                        {
                            wk_idx = get_sc_key_idx(app.joyOldOffTrg & 1032192L);
                            // Touch indexes 0 and 1 select those positions directly. Every higher
                            // index selects position 3, with the index minus 2 as selBtl, so index
                            // 3 opens position 3 on choice 1.
                            if (wk_idx < 2)
                            {
                                // Example: index 1 selects position 1 (the ten-draw). Index 4
                                // selects position 3 with `selBtl` 2, the point-shop entry.
                                app.selCurSubPos = (short)wk_idx;
                            }
                            else
                            {
                                app.selCurSubPos = 3;
                                app.selBtl = (short)(wk_idx - 2);
                            }
                            // Touch always confirms in the same pass here. There is no separate
                            // highlight step as on the top menu.
                            wk_cnt = 1;
                        }
                        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
                        {
                            // Soft key 1 cannot leave while an event draw is active.
                            if (app.gatya_event_flg == 0)
                            {
                                snd_req_sub(app, KEY_DIR_10, 1);
                                app.selSys = 0;
                                app.kakin_gatya_flg = 0;
                                app.sftKeyChg = 4;
                                kakin_sel_ctrl_init(app, app.selGrp);
                            }
                        }
                        else if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || wk_cnt != 0)
                        {
                            // 他画面でｽﾙｰ判定するので消しておく
                            app.joyTrg &= ~1024L;
                            if (app.selCurSubPos != 2)
                            {
                                snd_req_sub(app, KEY_DIR_10, 1);
                            }
                            // `wk_idx` is a success flag. Every check that fails leaves it at 0
                            // and shows a dialog instead.
                            wk_idx = 0;
                            if (app.selCurSubPos == 0)
                            {
                                // For a category-0 single draw the checks run in order: weapon
                                // room, item room, then price. With the price at 300, 500 points
                                // pass, and 200 points pass only while `GetTicket` is above 0.
                                if (gatya_category_tbl[wk_row, app.itemIdxSta] == 0)
                                {
                                    // Event draws skip the weapon-capacity check and the point
                                    // check below. The item-capacity check still applies.
                                    if (app.gatya_event_flg == 0 && get_have_wep_num(app) >= get_now_wep_have_max(app))
                                    {
                                        app.dialogFlg = 4;
                                        dialog(app, GTEXT.TEXT.no633);
                                    }
                                    else if (gacha_have_max_item_chk(app, (int)KAKIN_GATYA_KIND.EVENT, 1) != -1)
                                    {
                                        app.dialogFlg = 4;
                                        dialog(app, item_nam_tbl[gacha_have_max_item_chk(app, (int)KAKIN_GATYA_KIND.EVENT, 1)] + GTEXT.TEXT.no634);
                                    }
                                    else if (app.gatya_event_flg == 0 && kakin_dat_get(app) < gatya_price_tbl[0] && GetTicket(app) <= 0)
                                    {
                                        app.dialogFlg = 4;
                                        app.diaSubStr = string.Format(GTEXT.TEXT.no635, get_str_large_num(app, gatya_price_tbl[0], 1));
                                        dialog(app, GTEXT.TEXT.no636);
                                    }
                                    else
                                    {
                                        // Flag 2 marks a point draw, and it later sends success to
                                        // the confirm at `selItm` 9.
                                        app.kakin_gatya_flg = 2;
                                        app.genFlg = 1;
                                        app.selEqu = 0;
                                        wk_idx = 1;
                                    }
                                }
                                else if (gatya_category_tbl[wk_row, app.itemIdxSta] == 1)
                                {
                                    // `wk_end` is reused for the packed result of
                                    // `get_have_seed_max` with kind 1 and count 1.
                                    wk_end = get_have_seed_max(app, 1, 1);
                                    // Event draws skip this seed-capacity dialog and the price
                                    // check after it.
                                    if (app.gatya_event_flg == 0 && wk_end != 0)
                                    {
                                        app.dialogFlg = 4;
                                        app.diaSubStr = GTEXT.TEXT.no637;
                                        if (((wk_end >> KEY_DIR_2) & 0xffff) > 1)
                                        {
                                            dialog(app, item_nam_tbl[wk_end & 0xffff] + GTEXT.TEXT.no638);
                                        }
                                        else
                                        {
                                            dialog(app, item_nam_tbl[wk_end & 0xffff] + GTEXT.TEXT.no639);
                                        }
                                    }
                                    else if (app.gatya_event_flg == 0 && kakin_dat_get(app) < gatya_price_tbl[3] && GetTicket(app) <= 0)
                                    {
                                        app.dialogFlg = 4;
                                    }
                                    else
                                    {
                                        app.kakin_gatya_flg = 2;
                                        app.genFlg = 1;
                                        app.selEqu = 0;
                                        wk_idx = 1;
                                    }
                                }
                                else
                                {
                                    // The ticket draw checks weapon room, item room and ticket
                                    // count in that order, with no event exemption.
                                    if (get_have_wep_num(app) >= get_now_wep_have_max(app))
                                    {
                                        app.dialogFlg = 4;
                                        dialog(app, GTEXT.TEXT.no640);
                                    }
                                    else if (gacha_have_max_item_chk(app, (int)KAKIN_GATYA_KIND.KAKIN, 1) != -1)
                                    {
                                        app.dialogFlg = 4;
                                        dialog(app, item_nam_tbl[gacha_have_max_item_chk(app, (int)KAKIN_GATYA_KIND.KAKIN, 1)] + GTEXT.TEXT.no641);
                                    }
                                    else if (get_have_item_num(app, (int)ITEM_INDEX.id_ticket_kakin_normal, 0) <= 0)
                                    {
                                        // Zero tickets or fewer blocks the draw, and one ticket
                                        // passes.
                                        app.dialogFlg = 4;
                                        dialog(app, GTEXT.TEXT.no642);
                                    }
                                    else
                                    {
                                        // Flag 1 marks a ticket draw, so success goes to the
                                        // choice at `selItm` 1 and not to the confirm.
                                        app.kakin_gatya_flg = 1;
                                        app.genFlg = 1;
                                        app.selEqu = 0;
                                        wk_idx = 1;
                                    }
                                }
                                // On success, a flag-2 draw skips the choice at selItm 1 and opens
                                // the confirm at selItm 9 directly. Category 0 takes the level as
                                // selOpt, and category 1 switches to mode 1.
                                if (wk_idx != 0)
                                {
                                    // `selOpt` and `selOdr` are cleared first, so any value left
                                    // by the rare list is dropped before the category sets its
                                    // own.
                                    app.selOpt = 0;
                                    app.selOdr = 0;
                                    app.selItm = 1;
                                    app.gatya_renzoku_flg = 0;
                                    app.kakin_gatya_mode = 0;
                                    if (app.kakin_gatya_flg == 2)
                                    {
                                        app.selItm = 9;
                                        app.genFlg = 0;
                                    }
                                    if (gatya_category_tbl[wk_row, app.itemIdxSta] == 0)
                                    {
                                        app.selOpt = app.kakin_gatya_level;
                                    }
                                    else if (gatya_category_tbl[wk_row, app.itemIdxSta] == 1)
                                    {
                                        app.kakin_gatya_mode = 1;
                                    }
                                }
                            }
                            else if (app.selCurSubPos == 1)
                            {
                                // The category-0 ten-draw has no event exemption, unlike the
                                // single draw.
                                if (gatya_category_tbl[wk_row, app.itemIdxSta] == 0)
                                {
                                    // This draw reserves 11 weapon slots and checks item room for
                                    // 11. The ticket draw below reserves 10.
                                    if (get_have_wep_num(app) + 11 > get_now_wep_have_max(app))
                                    {
                                        app.dialogFlg = 4;
                                        dialog(app, GTEXT.TEXT.no643);
                                        app.not_flip_cnt = 1;
                                        app.genFlg = 1;
                                    }
                                    else if (gacha_have_max_item_chk(app, (int)KAKIN_GATYA_KIND.EVENT, 11) != -1)
                                    {
                                        app.dialogFlg = 4;
                                        dialog(app, item_nam_tbl[gacha_have_max_item_chk(app, (int)KAKIN_GATYA_KIND.EVENT, 11)] + GTEXT.TEXT.no644);
                                        app.not_flip_cnt = 1;
                                        app.genFlg = 1;
                                    }
                                    else if (kakin_dat_get(app) < gatya_10_price_tbl[1])
                                    {
                                        // The points are compared with `gatya_10_price_tbl[1]`,
                                        // the same entry the another-draw prompt checks for its
                                        // ten-draw repeat.
                                        app.dialogFlg = 4;
                                        app.diaSubStr = string.Format(GTEXT.TEXT.no645, get_str_large_num(app, 11, 1), get_str_large_num(app, gatya_10_price_tbl[1], 1));
                                        dialog(app, GTEXT.TEXT.no646);
                                        app.not_flip_cnt = 1;
                                        app.genFlg = 1;
                                    }
                                    else
                                    {
                                        app.kakin_gatya_flg = 2;
                                        app.genFlg = 1;
                                        app.selEqu = 0;
                                        wk_idx = 1;
                                    }
                                }
                                else if (gatya_category_tbl[wk_row, app.itemIdxSta] == 1)
                                {
                                    // The seed ten-draw passes kind 1 with count 11.
                                    wk_end = get_have_seed_max(app, 1, 11);
                                    if (wk_end != 0)
                                    {
                                        app.dialogFlg = 4;
                                        app.diaSubStr = GTEXT.TEXT.no647;
                                        if (((wk_end >> KEY_DIR_2) & 0xffff) > 1)
                                        {
                                            dialog(app, item_nam_tbl[wk_end & 0xffff] + GTEXT.TEXT.no648);
                                        }
                                        else
                                        {
                                            dialog(app, item_nam_tbl[wk_end & 0xffff] + GTEXT.TEXT.no649);
                                        }
                                    }
                                    else if (kakin_dat_get(app) < gatya_10_price_tbl[2])
                                    {
                                        // Only `dialogFlg` is set on this branch, and the cursor
                                        // stays on the ten-draw.
                                        app.dialogFlg = 4;
                                    }
                                    else
                                    {
                                        app.kakin_gatya_flg = 2;
                                        app.genFlg = 1;
                                        app.selEqu = 0;
                                        wk_idx = 1;
                                    }
                                }
                                else
                                {
                                    // The ticket ten-draw reserves 10 weapon slots, where the
                                    // point ten-draw above reserves 11.
                                    if (get_have_wep_num(app) + 10 > get_now_wep_have_max(app))
                                    {
                                        app.dialogFlg = 4;
                                        dialog(app, GTEXT.TEXT.no650);
                                    }
                                    else if (gacha_have_max_item_chk(app, (int)KAKIN_GATYA_KIND.KAKIN, 10) != -1)
                                    {
                                        app.dialogFlg = 4;
                                        dialog(app, item_nam_tbl[gacha_have_max_item_chk(app, (int)KAKIN_GATYA_KIND.KAKIN, 10)] + GTEXT.TEXT.no651);
                                    }
                                    else if (get_have_item_num(app, (int)ITEM_INDEX.id_ticket_kakin_normal, 0) - gatya_10_price_tbl[0] < 0)
                                    {
                                        // The ticket count less the ten-draw price must not be
                                        // negative.
                                        app.dialogFlg = 4;
                                        dialog(app, GTEXT.TEXT.no652);
                                    }
                                    else
                                    {
                                        app.kakin_gatya_flg = 1;
                                        app.genFlg = 1;
                                        app.selEqu = 0;
                                        wk_idx = 1;
                                    }
                                }
                                // Same setup as the single draw, except gatya_renzoku_flg is 1 so
                                // later screens take the ten-draw path.
                                if (wk_idx != 0)
                                {
                                    // Same setup as the single draw, except that the ten-draw flag
                                    // is set to 1 after the shared fields are cleared.
                                    app.selOpt = 0;
                                    app.selOdr = 0;
                                    app.selItm = 1;
                                    app.gatya_renzoku_flg = 1;
                                    app.kakin_gatya_mode = 0;
                                    if (app.kakin_gatya_flg == 2)
                                    {
                                        app.selItm = 9;
                                        app.genFlg = 0;
                                    }
                                    if (gatya_category_tbl[wk_row, app.itemIdxSta] == 0)
                                    {
                                        app.selOpt = app.kakin_gatya_level;
                                    }
                                    else if (gatya_category_tbl[wk_row, app.itemIdxSta] == 1)
                                    {
                                        app.kakin_gatya_mode = 1;
                                    }
                                }
                            }
                            else if (app.selCurSubPos == 2)
                            {
                                // Position 2 does nothing here but set this bit in joyTrg. It is
                                // also the one choice that plays no confirm sound.
                                app.joyTrg |= 17592186044416L;
                            }
                            else if (app.selBtl == 0) // 体験版
                            {
                                // `selBtl` 0 on position 3 opens the preview at `selItm` 3.
                                app.selItm = 3;
                            }
                            else if (app.selBtl == 1) // レアリスト
                            {
                                // `selBtl` 1 opens the rare list at `selItm` 4, on tab 0
                                // (`selOdr`) and page 0.
                                app.selItm = 4;
                                app.selAsk = 0;
                                app.selOpt = 0;
                                app.selOdr = 0;
                                // selEqu keeps the gacha page the rare list was opened from. While
                                // the list is open it picks the gatya_category_tbl column, and it
                                // is written back to itemIdxSta on leaving.
                                app.selEqu = app.itemIdxSta;
                                menu_flick_init(app);
                                page_window_touch_init(app);
                                app.itemIdx = 0;
                                app.itemIdxSta = 0;
                                app.have_item_list_max = 0;
                                // `mnuMax` starts at 1. The equipment branch raises it to one page
                                // per rarity row, and the seed branch leaves it at 1.
                                app.mnuMax = 1;
                                // The table choice is the same as in the rare list's tab rebuild:
                                // level + 1, then 1, then 0.
                                if (gatya_category_tbl[wk_row, app.selEqu] == 0)
                                {
                                    app.selOpt = app.kakin_gatya_level + 1;
                                }
                                else if (gatya_category_tbl[wk_row, app.selEqu] == 1)
                                {
                                    app.selOpt = 1;
                                }
                                else
                                {
                                    app.selOpt = 0;
                                }
                                // `wk_end` starts at 0 because `selOdr` was just cleared.
                                wk_end = app.selOdr;
                                i = 0;
                                for (; i < KEY_DIR_2; i++)
                                {
                                    app.shop_price_list[i] = 0;
                                }
                                // 装備ガチャ
                                if (gatya_category_tbl[wk_row, app.selEqu] != 1)
                                {
                                    // Unlike the tab rebuild, every row here counts as a page
                                    // whatever its rate in `gatya_rare_tbl[0]`.
                                    for (i = 0; i < gatya_item_tbl[app.selOpt][app.selOdr].Length; i++)
                                    {
                                        wk_idx = 0;
                                        for (j = 0; j < gatya_item_tbl[app.selOpt][app.selOdr][i].Length; j++)
                                        {
                                            app.have_item_list[app.have_item_list_max + wk_idx] = gatya_item_tbl[app.selOpt][app.selOdr][i][j];
                                            app.shop_price_list[i] += 1;
                                            wk_idx++;
                                        }
                                        app.have_item_list_max = (short)((i + 1) * KEY_DIR_6);
                                    }
                                    app.mnuMax = 2;
                                    gatya_item_draw_cnt = 1;
                                    // With `gatya_item_draw_cnt` 1 the division is exact, so the
                                    // page count equals the row count `i`.
                                    gatya_item_page = (short)((i + (gatya_item_draw_cnt - 1)) / gatya_item_draw_cnt);
                                    // With one row per page, mnuMax ends as 2 + (rows - 1) - 1,
                                    // which is one page per rarity row. For example, four rows
                                    // give mnuMax 4. The seed branch leaves it at 1.
                                    app.mnuMax = (short)(app.mnuMax + (gatya_item_page - 1));
                                    app.mnuMax--;
                                }
                                // 精霊石ガチャ
                                else
                                {
                                    // This seed build fills `have_item_list` and the per-group
                                    // counts like the tab rebuild, but it adds no pages.
                                    for (j = 0; j < gatya_seed_item_tbl[app.selOpt].Length; j++)
                                    {
                                        wk_idx = 0;
                                        for (i = 0; i < gatya_seed_item_tbl[app.selOpt][j].Length; i++)
                                        {
                                            for (k = 0; k < gatya_seed_item_tbl[app.selOpt][j][i].Length; k++)
                                            {
                                                app.have_item_list[wk_end + k] = gatya_seed_item_tbl[app.selOpt][j][i][k];
                                            }
                                            for (; k < 7; k++)
                                            {
                                                app.have_item_list[wk_end + k] = -1;
                                            }
                                            app.have_item_list_max++;
                                            wk_end = app.have_item_list_max * 7;
                                            wk_idx++;
                                        }
                                        if (gatya_rare_tbl[3][app.selOpt][j] > 0)
                                        {
                                            app.shop_price_list[j] = wk_idx;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // memoPhaseKakinShop records the gacha group so the point thread
                                // is given it as the place to come back to.
                                memoPhaseKakinShop = app.selGrp = (int)GAM_SHOP_SYS.GACHA;
                                // `memoPhaseKakinShop` is set in the line above before the thread
                                // request reads it, and the phase change comes after the request.
                                requestGoKakinPointThread(app, app.selGrp, memoPhaseKakinShop);
                                changePhaseKakinShop(app, app.selGrp);
                            }

                        }
                        else if ((app.joyCnt & 128L) != 0
                        || (app.joyTrg & _KEY_DIR_SC_UP) != 0
                        || IsButtonDownSoftKey((int)ACTION_BTN.BT_CARSOR_UP, true))
                        {
                            // `wk_idx` is a sound flag here, so nothing plays while an event draw
                            // blocks the key.
                            wk_idx = 0;
                            if (app.gatya_event_flg == 0)
                            {
                                if ((app.joyCnt & 128L) != 0 && app.selCurSubPos == 3)
                                {
                                    // Only the held-key form cycles selBtl while on position 3.
                                    // The SC_UP trigger and the on-screen button still page the
                                    // list, and they reset the position to 0.
                                    app.selBtl = (short)((app.selBtl + 1) % 3);
                                    // On position 3 the up key changes `selBtl` and not the page.
                                    wk_idx = 1;
                                }
                                else
                                {
                                    app.selCurSubPos = 0;
                                    if (app.itemIdxSta > 0)
                                    {
                                        app.menu_pos_add_x = 0;
                                        app.menu_pos_spd_x = 1;
                                    }
                                    else
                                    {
                                        // `i` still holds 2, so up on page 0 wraps to page 1.
                                        menu_flick_set(app, i - 1, app.itemIdxSta, 1, 1);
                                    }
                                    wk_idx = 1;
                                }
                            }
                            if (wk_idx != 0)
                            {
                                snd_req_sub(app, KEY_DIR_9, 1);
                            }
                        }
                        else if ((app.joyCnt & 64L) != 0
                        || (app.joyTrg & _KEY_DIR_SC_DN) != 0
                        || IsButtonDownSoftKey((int)ACTION_BTN.BT_CARSOR_DN, true))
                        {
                            wk_idx = 0;
                            if (app.gatya_event_flg == 0)
                            {
                                if ((app.joyCnt & 64L) != 0 && app.selCurSubPos == 3)
                                {
                                    // Adding 2 modulo 3 is one step back, so down moves selBtl 0
                                    // to 2 and 2 to 1, the reverse of up.
                                    app.selBtl = (short)((app.selBtl + 2) % 3);
                                    // On position 3 the down key changes `selBtl` and not the
                                    // page.
                                    wk_idx = 1;
                                }
                                else
                                {
                                    app.selCurSubPos = 0;
                                    if (app.itemIdxSta < i - 1)
                                    {
                                        app.menu_pos_add_x = 0;
                                        app.menu_pos_spd_x = -1;
                                    }
                                    else
                                    {
                                        // Down on page 1, the last page, wraps back to page 0.
                                        menu_flick_set(app, 0, app.itemIdxSta, 1, 1);
                                    }
                                    wk_idx = 1;
                                }
                            }
                            if (wk_idx != 0)
                            {
                                snd_req_sub(app, KEY_DIR_9, 1);
                            }
                        }
                        else
                        {
                            // Left and right cycle selCurSubPos over 0, 1 and 3 and never stop on
                            // 2. Right from 1 reaches 2 and is bumped to 3, right from 3 reaches 4
                            // and wraps to 0, and left from 0 wraps to 3. With gatya_event_flg
                            // set, every step lands back on 0.
                            if ((app.joyCnt & 1L) != 0)
                            {
                                // Example without an event draw: from 3, left gives 2, which steps
                                // again to 1. From 1 it gives 0.
                                app.selCurSubPos--;
                                if (app.gatya_event_flg != 0 && app.selCurSubPos == 2)
                                {
                                    app.selCurSubPos--;
                                }
                                else if (app.selCurSubPos == 2)
                                {
                                    app.selCurSubPos--;
                                }
                                if (app.gatya_event_flg != 0 && app.selCurSubPos == 1)
                                {
                                    app.selCurSubPos--;
                                }
                                // Below 0, the cursor goes to 3 without an event draw and to 0
                                // with one.
                                if (app.selCurSubPos < 0)
                                {
                                    if (app.gatya_event_flg != 0)
                                    {
                                        app.selCurSubPos = 0;
                                    }
                                    else
                                    {
                                        app.selCurSubPos = 3;
                                    }
                                }
                            }
                            else if ((app.joyCnt & 8L) != 0)
                            {
                                // With an event draw, right from 0 passes through 1, 2 and 3 to 4
                                // and wraps to 0, so the cursor never leaves 0.
                                app.selCurSubPos++;
                                if (app.gatya_event_flg != 0 && app.selCurSubPos == 1)
                                {
                                    app.selCurSubPos++;
                                }
                                if (app.gatya_event_flg != 0 && app.selCurSubPos == 2)
                                {
                                    app.selCurSubPos++;
                                }
                                else if (app.selCurSubPos == 2)
                                {
                                    app.selCurSubPos++;
                                }
                                if (app.gatya_event_flg != 0 && app.selCurSubPos == 3)
                                {
                                    app.selCurSubPos++;
                                }
                                // Stepping right from 3 reaches 4 here and wraps to position 0.
                                if (app.selCurSubPos >= 4)
                                {
                                    app.selCurSubPos = 0;
                                }
                            }
                            // The cursor sound plays only when the position really changed, so a
                            // wrap that lands on the start position plays nothing.
                            if (k != app.selCurSubPos)
                            {
                                // Arriving at 3 from any position other than 2 restarts selBtl at
                                // 0, so the choice under that position opens on its first option.
                                if (k != 2 && app.selCurSubPos == 3)
                                {
                                    app.selBtl = 0;
                                }
                                snd_req_sub(app, KEY_DIR_9, 1);
                            }
                        }
                    }
                    // This runs every pass, flick or not, so key-started slides and jumps reach
                    // `itemIdxSta`.
                    j = menu_flick_ctrl(app, ref app.itemIdxSta, 1);
                    if (j != 0 && app.menu_flick_jump_idx >= 0)
                    {
                        app.itemIdxSta = app.menu_flick_jump_idx;
                        app.menu_flick_jump_idx = -1;
                    }
                    // Buttons are not requested while an event draw holds the screen.
                    if (app.gatya_event_flg == 0)
                    {
                        requestDrawButtonKakinPointShop(app, 0);
                    }
                }
            }
            // 課金ポイント交換所
            else if (app.selGrp == 2)
            {
                // 1:ｶｸﾆﾝ
                if ((app.joyCnt & 1225) == 0 && (app.joyOldOffTrg & 49152L) != 0)
                {
                    // Touch sets the answer at once and confirms in the same pass, with no
                    // highlight step.
                    t = get_sc_key_idx(app.joyOldOffTrg & 49152L);
                    if (app.selAsk != t)
                    {
                        app.selAsk = t;
                    }
                    wk_cnt = 1;
                }
                // Soft key 1 returns through `returnPhasePointShop`, the same way as answer 0.
                if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
                {
                    snd_req_sub(app, KEY_DIR_10, 1);
                    returnPhasePointShop(app);
                }
                else if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || wk_cnt != 0)
                {
                    snd_req_sub(app, KEY_DIR_10, 1);
                    // A nonzero answer starts the point thread with memoPhaseKakinShop as the
                    // place to come back to. Answer 0 returns at once.
                    if (app.selAsk != 0)
                    {
                        requestGoKakinPointThread(app, app.selGrp, memoPhaseKakinShop);
                    }
                    else
                    {
                        returnPhasePointShop(app);
                    }
                }
                else if ((app.joyOldOffTrg & 192L) != 0)
                {
                    // Toggles the answer between 0 and 1 with a cursor sound.
                    snd_req_sub(app, KEY_DIR_9, 1);
                    app.selAsk = (app.selAsk + 1) & 1;
                }
            }
            // つながっていない時のﾎﾟｲﾝﾄ
            else if (app.selGrp == 3)
            {
                // 1:ｶｸﾆﾝ
                if ((app.joyCnt & 1225) == 0 && (app.joyOldOffTrg & 49152L) != 0)
                {
                    // As in the exchange, one touch sets the answer and confirms.
                    t = get_sc_key_idx(app.joyOldOffTrg & 49152L);
                    if (app.selAsk != t)
                    {
                        app.selAsk = t;
                    }
                    wk_cnt = 1;
                }
                if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
                {
                    snd_req_sub(app, KEY_DIR_10, 1);
                    // Leaving goes straight to the top menu through `selSys` and `sftKeyChg`, with
                    // no `kakin_sel_ctrl_init` call.
                    app.selSys = 0;
                    app.sftKeyChg = 4;
                }
                else if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || wk_cnt != 0)
                {
                    snd_req_sub(app, KEY_DIR_10, 1);
                    // A nonzero answer starts the thread, and answer 0 leaves as soft key 1 does.
                    if (app.selAsk != 0)
                    {
                        // Without a connection, -1 is passed instead of a saved phase.
                        requestGoKakinPointThread(app, app.selGrp, -1);
                    }
                    else
                    {
                        app.selSys = 0;
                        app.sftKeyChg = 4;
                    }
                }
                else if ((app.joyTrg & 192L) != 0)
                {
                    snd_req_sub(app, KEY_DIR_9, 1);
                    // Toggles the answer between 0 and 1.
                    app.selAsk = (app.selAsk + 1) & 1;
                }
            }
            // ｶﾅﾐをｸﾘｯｸでﾌﾞﾗｳｻﾞ開く
            else if (app.selGrp == 4)
            {
                // `web_view_ctrl` is polled every pass while group 4 is open. A nonzero result
                // closes the view and returns to the top menu.
                if (web_view_ctrl(app) != 0)
                {
                    snd_req_sub(app, KEY_DIR_10, 1);
                    app.selSys = 0;
                    app.sftKeyChg = 4;
                }
            }
            else if (app.selGrp == 5)
            {
                // Touch sets the answer without comparing it to the current one and confirms in
                // the same pass.
                if ((app.joyCnt & 1225) == 0 && (app.joyOldOffTrg & 49152L) != 0)
                {
                    t = get_sc_key_idx(app.joyOldOffTrg & 49152L);
                    app.selAsk = t;
                    wk_cnt = 1;
                }
                if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
                {
                    snd_req_sub(app, KEY_DIR_10, 1);
                    // With title_jump set, leaving restores bk_gamPha and bk_bgm and clears both
                    // soft-key states. When scr_hensu[438] is 9, leaving sets the 437/438 pair
                    // instead of returning to the top.
                    if (app.title_jump == 0)
                    {
                        // With `scr_hensu[438]` at 9, leaving writes the same 437/438 pair as the
                        // top menu's soft-key exit, and `selSys` is left as it is.
                        if (app.scr_hensu[438] == 9)
                        {
                            app.scr_hensu[437] = 1;
                            app.scr_hensu[438] = 0;
                        }
                        else
                        {
                            app.selSys = 0;
                            app.sftKeyChg = 4;
                        }
                    }
                    else
                    {
                        // `title_jump` is cleared before `gamPha` and the music are restored, so
                        // the next pass does not take the title path again.
                        app.title_jump = 0;
                        app.gamPha = app.bk_gamPha;
                        bgm_req(app, app.bk_bgm);
                        app.selSys = 0;
                        app.sftKeyChg = 0;
                        app.sftKeyChg2 = 0;
                        // This soft-key title-jump exit sets `not_flip_cnt` to 2. The confirm
                        // paths below do not set it.
                        app.not_flip_cnt = 2;
                    }
                }
                else if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || wk_cnt != 0)
                {
                    snd_req_sub(app, KEY_DIR_10, 1);
                    // Answer 0 saves, or does the review jump when title_jump is set. Answer 1
                    // leaves the same way soft key 1 does.
                    if (app.selAsk == 0)
                    {
                        if (app.title_jump == 0)
                        {
                            // Answer 0 without a title jump passes 0 to `kakin_menu_save_init` and
                            // changes no phase itself.
                            kakin_menu_save_init(app, 0);
                        }
                        else
                        {
                            // The review jump is set before the saved phase and music are
                            // restored, then both soft-key states are cleared.
                            review_jump_set(app);
                            app.title_jump = 0;
                            app.gamPha = app.bk_gamPha;
                            bgm_req(app, app.bk_bgm);
                            app.selSys = 0;
                            app.sftKeyChg = 0;
                            app.sftKeyChg2 = 0;
                        }
                    }
                    else
                    {
                        // Answer 1 follows the same exit rules as soft key 1, without the
                        // `not_flip_cnt` write.
                        if (app.title_jump == 0)
                        {
                            if (app.scr_hensu[438] == 9)
                            {
                                app.scr_hensu[437] = 1;
                                app.scr_hensu[438] = 0;
                            }
                            else
                            {
                                app.selSys = 0;
                                app.sftKeyChg = 4;
                            }
                        }
                        else
                        {
                            app.title_jump = 0;
                            app.gamPha = app.bk_gamPha;
                            bgm_req(app, app.bk_bgm);
                            app.selSys = 0;
                            app.sftKeyChg = 0;
                            app.sftKeyChg2 = 0;
                        }
                    }
                }
                else if ((app.joyTrg & 9L) != 0)
                {
                    // Toggles the answer between 0 and 1 on the `joyTrg` mask 9.
                    snd_req_sub(app, KEY_DIR_9, 1);
                    app.selAsk = (app.selAsk + 1) & 1;
                }
            }
        }
        // Balances checkLockJoy for every path that reaches the end.
        returnLockJoy(app);
    }
}
