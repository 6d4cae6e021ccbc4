public partial class gameSystem {
    // Fields first used in this file (their declarations were missing).
    bool isDisableMessageSound;
    /// <summary>
    /// Cleared with isDisableMessageSound by next_msg_set at the start of each new message.
    /// </summary>
    bool isGetItemTbox;
    // The paid shop's items (shop_menu_make 9): price in points, (not read), item, count one purchase
    // gives, most held. Plainest data: the healing item 0 and the gacha ticket 367.
    short[,] kakin_item_para = { { 10, 0, 0, 1, 99 }, { 50, 0, 367, 1, 99 } };
    /// <summary>
    /// Count of scr_go calls in which key input is hidden: raised by 2 when a call finishes
    /// printing a message and spent one per call while app.msg_null_flg is 0.
    /// </summary>
    int msg_skip_wait;
    // The guild shop's (price in coins, item) pairs: items 0-25 at 5-30 coins, the revive item 379
    // in item 1's place and sub-quest 100's item 330 in item 2's (the short list of shop_menu_make
    // takes the first 25).
    private short[] item_guild_shop_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(System.Linq.Enumerable.Range(0, 26), i => new short[] { (short)(5 + i), (short)(i == 1 ? 379 : i == 2 ? 330 : i) }));
    // The shops (bit i for shop i) that sell each item: items 0 and 1 and the first garden seed,
    // 240, in shop 0, the first weapon, 90, in all eight.
    private int[] item_shop_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 392), item => item == 90 ? 255 : item < 2 || item == 240 ? 1 : 0));
    // Price of each item: 10 gold an item (1000 item 1), 100 a piece of gear (90-329), 50 an
    // exchange item; none (-1, never sold) the daily stamp 387, the count of days sys_save[193] restores.
    private int[] item_price_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 392), item => item == 1 ? 1000 : item < 90 ? 10 : item < 330 ? 100 : item == 387 ? -1 : 50));

    /// <summary>
    /// Reads commands with cmd_dat_get until it reports a finish. After each command the cursor
    /// moves to app.str_num_idx, then the byte after the block chooses how the script goes on.
    /// </summary>
    void msg_game_set(GameLib app) {	// シナリオからの命令を処理
        int finish_flg;
        int ret_idx;
        ret_idx = 0;
        btl_wait_jyoken_reset (app);
        app.scr_msg_idx++;

        app.scr_hensu[437] = (short)2;
        finish_flg = 0;
        while (finish_flg == 0) {
            // The command name and its number come back in app.get_cmd and app.get_dat, and a
            // nonzero result ends the loop after this command is handled.
            finish_flg = cmd_dat_get (app, app.scr_data, app.scr_msg_idx, ret_idx);
            if (app.get_cmd == "G") {
                app.scr_hensu[438] = (short)app.get_dat;
            }
            else if (app.get_cmd == "P") { 
                app.scr_hensu[478] = (short)app.get_dat;
            }
            else if (app.get_cmd == "F") {
                app.scr_btl_field = (short)app.get_dat; 
            }
            else if (app.get_cmd == "W") {
                // W opens the next wait slot. D, C and L write into the slot the last W opened, so
                // they only take effect after a W.
                app.scr_btl_wait_idx++;
                app.scr_btl_wait[app.scr_btl_wait_idx] = (short)app.get_dat;
            }
            else if (app.get_cmd == "D") {
                app.scr_btl_wait_dat[app.scr_btl_wait_idx] = app.get_dat;
            }
            else if (app.get_cmd == "C") {
                app.scr_btl_wait_chr[app.scr_btl_wait_idx] = (short)btl_chr_idx_get (app, app.get_dat);
            }
            else if (app.get_cmd == "L") {
                app.scr_btl_wait_label[app.scr_btl_wait_idx] = app.get_dat;
            }
            else if(app.get_cmd == "I") {
                // 何もしない
            }
            else if (app.get_cmd == "K" || app.get_cmd == "TOP" || app.get_cmd == "NXT") {		// キー号令の敵情報取得
                // Only the values 210 to 223 are used here, and any other value makes these three
                // commands do nothing.
                if (app.get_dat >= 210 && app.get_dat <= 223) {	// 敵全部が対象
                    int id, pos, idx;
                    pos = 0;
                    if (app.get_cmd == "K") {
                        pos = 1;
                    }
                    id = btl_chr_idx_get (app, app.get_dat);
                    // The queue slot is 0 for K and TOP and 1 for NXT, plus one in battle phase 5.
                    // For example, NXT in phase 5 writes slot 2.
                    idx = 0;
                    if (app.get_cmd == "NXT") {
                        idx = 1;
                    }
                    if (app.btl_pha == 5) {
                        idx++;
                    }
                    app.btl_que_chr_pos_ini[idx] = id;		// キーか先頭かの情報
                    btl_que_chr_pos_set (app, id, idx);
                }
            }
            else if (app.get_cmd == "KS" || app.get_cmd == "COM") {		// キー作戦指示
                // Only COM changes anything, and KS falls through with no effect. Values 2 and 4
                // set the strategy lock, and 4 also sets the tutorial flag. Value 3 clears only
                // the lock and 9 clears both. Values 5 and 6 are stored as they are, 7 sets the
                // queue-swap lock, and other values are ignored.
                if (app.get_cmd == "COM") {
                    switch (app.get_dat) {
                    default:
                        break;
                    case 2:
                        app.scr_btl_sakusen_lock = 1;
                        break;
                    case 4:	// 作戦コマンドロック
                        app.btl_tut_flg = 1;
                        app.scr_btl_sakusen_lock = 1;
                        break;
                    case 9:
                        app.btl_tut_flg = 0;
                        app.scr_btl_sakusen_lock = 0;
                        break;
                    case 3:
                        app.scr_btl_sakusen_lock = 0;
                        break;
                    case 5:	// ラストビット可
                    case 6:	// ラストビット不可
                        app.btl_last_flg = (short)app.get_dat;
                        break;
                    case 7:
                        app.que_irekae_lock = 1;
                        break;
                    }
                }
            }
            else if (app.get_cmd == "US") { // 特定発動をオン・オフする
                app.btl_skl_use_select = (short)app.get_dat;
            }
            else if (app.get_cmd == "ND") {
                int id = btl_chr_idx_get (app, app.get_dat);
                // ND, OD and SC set one bit per character index in their masks. Repeating a
                // character has no effect, and nothing here clears these bits.
                app.btl_chr_no_death |= (1 << id);
            }
            else if(app.get_cmd == "OD") {
                int id = btl_chr_idx_get (app, app.get_dat);
                app.btl_chr_one_death |= (1 << id);
            }
            else if(app.get_cmd == "EC") {
                int id = btl_chr_idx_get (app, app.get_dat);
                app.btl_end_chr = id;
            }
            else if(app.get_cmd == "TGT") {
                int id = btl_chr_idx_get (app, app.get_dat);
                app.btl_eve_target = (short)id;
            }
            else if(app.get_cmd == "SC") {
                int id = btl_chr_idx_get (app, app.get_dat);
                app.btl_menu_sel_chr |= (1 << id);
            }
            else if (app.get_cmd == "TK0US") {
                app.toki_btl_skl_use_select[0] = (short)app.get_dat;
            }
            else if (app.get_cmd == "TK1US") {
                app.toki_btl_skl_use_select[1] = (short)app.get_dat;
            }
            app.scr_msg_idx = app.str_num_idx;
        }

        // Only the low byte is read. 'K' skips two bytes and carries on. 'E' stores the position
        // in scr_msg_idx_mem and marks the script finished with -1, which next_msg_set and
        // msg_jmp_chk check for.
        int talk_type = (app.scr_data[app.scr_msg_idx + 1] & 0xff);
        if (talk_type == 'K') {
            app.scr_msg_idx += 2;
        }
        else if (talk_type == 'E') {
            app.scr_msg_idx_mem = app.scr_msg_idx;
            app.scr_msg_idx = -1;
        }
        // The name window code is kept only when G set scr_hensu[438] to 5.
        if (app.scr_hensu[438] != (int)5) {
            app.name_win_cod = 999;
        }
        bup_set (app, 0, 3);
        app.sftKeyChg = 0;
        app.sftKeyChg2 = 0;
    }

    /// <summary>
    /// Runs the jump requested by a choice, a label jump or a subroutine call or return. It returns
    /// to the same map by moving the script cursor and warping the player, or to another map by
    /// setting the warp fields.
    /// </summary>
    void msg_jmp_chk(GameLib app) {
        int flg = 0;

        if (app.msg_if_jyoken != -1) {
            // Only choices 0 and 1 can jump, and only when the choice is below the number of
            // stored targets and its label is positive. Mode 3 uses the label as a direct script
            // position, and mode 1 looks the label up.
            if (app.msg_if_jyoken >= 0 && app.msg_if_jyoken <= 1 && app.msg_if_jyoken < app.msg_if_jmp_cnt && app.msg_if_jmp_lavel[app.msg_if_jyoken] > 0) {
                if (app.msg_if_jmp_lavel_adr[app.msg_if_jyoken] != 0) {
                    app.msg_jmp_flg = 3;
                }
                else {
                    app.msg_jmp_flg = 1;
                }
                app.msg_jmp_lavel = app.msg_if_jmp_lavel[app.msg_if_jyoken];
                app.msg_jmp_map = app.msg_if_jmp_map[app.msg_if_jyoken];
                app.msg_jmp_x = app.msg_if_jmp_x[app.msg_if_jyoken];
                app.msg_jmp_y = app.msg_if_jmp_y[app.msg_if_jyoken];
                app.msg_jmp_muki = app.msg_if_jmp_muki[app.msg_if_jyoken];
            }
            app.msg_if_jyoken = -1;
            // Whether or not a jump was taken, the choice and its input counters are reset so that
            // the same choice is not used again.
            app.uin_cnt_max = app.sel_idx = app.uin_cnt = app.uin_sindo = 0;
        }

        // Mode 4 returns from a subroutine by popping the saved cursor. With an empty stack (count
        // below 0) the cursor stays where it is.
        if (app.msg_jmp_flg == 4) {
            if (app.wk_scr_gosub_cnt >= 0) {
                app.scr_msg_idx = app.wk_scr_gosub[app.wk_scr_gosub_cnt];
                app.wk_scr_gosub_cnt--;
            }
            app.msg_jmp_flg = 0;
            flg = 1;
        }
        else if (app.msg_jmp_flg == 5) {
            // Mode 5 calls a subroutine. It pushes the current cursor and turns into a label jump
            // on the current map with x = -1, so no warp happens, and flg = 1 skips the
            // event-block change below.
            app.wk_scr_gosub_cnt++;
            app.wk_scr_gosub[app.wk_scr_gosub_cnt] = app.scr_msg_idx;
            app.msg_jmp_map = app.scr_hensu[460];
            app.msg_jmp_x = -1;
            app.msg_jmp_flg = 1;
            flg = 1;
        }

        if (app.msg_jmp_flg != 0) {
            int bk_msg;
            int band_idx;
            bk_msg = app.scr_now_chk_msg;
            if (flg == 0 && app.msg_jmp_flg != 3) {
                // Labels from 10000 to 10169 also switch the event block. For example, label 10005
                // selects block 5. flg_eve_sys_set is given the old block before the new one is
                // stored.
                band_idx = app.msg_jmp_lavel - 10000;	// イベント発生ブロック変更
                if (band_idx >= 0 && band_idx < 170) {
                    flg_eve_sys_set (app, app.scr_hensu[436]);
                    app.scr_hensu[436] = (short)band_idx;
                    app.map_msg_eve = app.scr_hensu[436];
                }
                app.scr_hensu[454] = (short)app.msg_jmp_lavel;
            }
            if (app.msg_jmp_map == app.scr_hensu[460]) {		// 同じマップなら
                // After an 'E' end the cursor is -1, so the saved position is put back before it
                // is used as a search start.
                if (app.scr_msg_idx == -1) {
                    app.scr_msg_idx = app.scr_msg_idx_mem;
                }
                if (app.msg_jmp_flg == 3) {
                    app.scr_msg_idx = app.msg_jmp_lavel;
                }
                else if (app.msg_jmp_flg == 2) {
                    app.scr_msg_idx = chk_scr_msg (app, app.scr_hensu[467], app.msg_jmp_lavel);
                }
                else {
                    // chk_scr_msg returns -1 when it cannot find the label. The search runs from
                    // the current cursor, then from scr_hensu[467], then from scr_hensu[5800], and
                    // stops at the first hit.
                    app.scr_msg_idx = chk_scr_msg (app, app.scr_msg_idx, app.msg_jmp_lavel);
                    if (app.scr_msg_idx == -1) {
                        app.scr_msg_idx = chk_scr_msg (app, app.scr_hensu[467], app.msg_jmp_lavel);
                    }
                    if (app.scr_msg_idx == -1) {
                        app.scr_msg_idx = chk_scr_msg (app, app.scr_hensu[5800], app.msg_jmp_lavel);
                    }
                }
                if (app.msg_jmp_x >= 0) {
                    // Targets are given in tiles and multiplied by 60 when warping, so x = 3 puts
                    // the player at 180. Setting x back to -1 stops a later jump from warping
                    // again.
                    chara_worp (app, (short)(app.msg_jmp_x * 60), (short)(app.msg_jmp_y * 60), (sbyte)app.msg_jmp_muki);
                    app.msg_jmp_x = -1;
                }
                app.scr_hensu[454] = 9999;
            }
            else {
                // For another map only the warp request is filled in here, and the map change
                // itself happens outside this method.
                app.scr_hensu[257] = (short)6;
                app.worpPosX = (int)(app.msg_jmp_x * 60);
                app.worpPosY = (int)(app.msg_jmp_y * 60);
                app.worpMuki = (sbyte)app.msg_jmp_muki;
                app.worpMap = app.msg_jmp_map;
                app.worpFlg = (sbyte)2;
                app.mes_worp_flg = (sbyte)1;
            }
            app.msg_jmp_flg = 0;
            app.uin_cnt_max = app.sel_idx = app.uin_cnt = app.uin_sindo = 0;
        }
    }

    /// <summary>
    /// Builds the shop list for mode num: 1 buy, 2 sell, 7 guild, 9 paid. Any other value leaves
    /// the list empty. The name, item, price and count arrays share the index app.mnuMax, so each
    /// entry writes all four arrays before the count goes up.
    /// </summary>
    void shop_menu_make(GameLib app, int num, int shop_no) {		// 0001 ショップメニュー
        int cnt = 0;
        int idx;
        int get_cnt;
        app.mnuMax = 0;
        app.selOdr = 0;
        app.scr_hensu[462] = (short)num;

        if (num == 1) {	// 購入数
            for (cnt = 0; cnt < 330; cnt++) {
                // The shop's bit in item_shop_tbl decides whether it sells the item.
                // scr_hensu[464] then picks the set of item_dat_tbl flags that is shown.
                if ((item_shop_tbl[cnt] & (1 << shop_no)) != 0) {
                    if ((app.scr_hensu[464] == 0 && (item_dat_tbl[cnt][0] & (16 | 32 | 128)) != 0) ||
                        (app.scr_hensu[464] == 1 && (item_dat_tbl[cnt][0] & (1 | 2 | 4 | 256)) != 0)) {	// 武器か防具か道具
                        app.menu_one_page_data[app.mnuMax] = item_nam_tbl[cnt];
                        app.have_item_list[app.mnuMax] = 0;
                        app.shop_item_list[app.mnuMax] = (short)cnt;
                        app.shop_price_list[app.mnuMax] = item_price_tbl[cnt];
                        app.shop_buy_num_list[app.mnuMax] = 0;
                        app.mnuMax++;
                    }
                }
            }

            if (app.scr_hensu[464] == 1) {	// 特殊武器を追加する
                for (cnt = 0; cnt < 3; cnt++) {
                    // Three extra weapons are stored per shop: the low byte is the weapon offset
                    // from item 90 and the high byte is how many the player has obtained.
                    // have_item_list marks them with 150 plus the slot, and the regular entries
                    // with 0.
                    idx = (app.scr_hensu[2015 + (shop_no * 3 + cnt)] & 0xff) + 90;
                    get_cnt = ((app.scr_hensu[2015 + (shop_no * 3 + cnt)] >> 8) & 0xff);	//武器獲得済み数を取得
                    app.menu_one_page_data[app.mnuMax] = item_nam_tbl[idx];
                    app.have_item_list[app.mnuMax] = (short)(shop_no * 3 + cnt + 150);
                    app.shop_item_list[app.mnuMax] = (short)idx;
                    app.shop_price_list[app.mnuMax] = item_price_tbl[idx];
                    // Integer math raises the price by a sixth for each step of get_wep_param. For
                    // example, a base of 100 with a param of 3 gives 100 + 300 / 6 = 150.
                    app.shop_price_list[app.mnuMax] += (app.shop_price_list[app.mnuMax] * get_wep_param (app, get_cnt, 1)) / 6;	// 獲得した武器による値段計算
                    app.shop_buy_num_list[app.mnuMax] = 0;
                    app.mnuMax++;
                }
            }
            app.shop_mode = 0;
            app.shop_all_price = 0;
            app.shop_buy_all_wepon = 0;
            app.selSubMnu = 0;

        }
        else if (num == 2) {
            app.selGrp = 0;
            app.selOdr = 0;
            // scr_hensu[448] minus one: 0 sells owned weapons and any other value sells items.
            app.shop_sell_type = (sbyte)(app.scr_hensu[448] - 1);

            if (app.shop_sell_type == 0) {
                for (cnt = 0; cnt < get_now_wep_have_max (app); cnt++) {
                    // A weapon slot holding -1 is empty. The sort puts the collected slot numbers
                    // in order before the prices are worked out from them.
                    if (app.scr_hensu[1865 + cnt] != -1) {
                        app.have_item_list[app.mnuMax++] = (short)cnt;
                    }
                }
                wep_sort_list (app, app.have_item_list, 0, app.mnuMax);
                for (cnt = 0; cnt < app.mnuMax; cnt++) {
                    idx = (app.scr_hensu[1865 + app.have_item_list[cnt]] & 0xff) + 90;
                    app.shop_item_list[cnt] = (short)idx;
                    if (item_price_tbl[idx] >= 0) {	// 装備の価格増加を計算
                        app.shop_price_list[cnt] = item_price_tbl[idx] / 2;
                        // A weapon sells for half its price plus 5% of that half per slot. For
                        // example, 100 gives 50, and with 2 slots 50 + 50 * 10 / 100 = 55. A
                        // weapon with no price stays in the list at -1.
                        app.shop_price_list[cnt] += (app.shop_price_list[cnt] * (get_wep_slot_num (app, (short)((app.scr_hensu[1865 + app.have_item_list[cnt]] >> 8) & 0xff)) * 5)) / 100;
                    }
                    else {
                        app.shop_price_list[cnt] = -1;
                    }
                    app.shop_buy_num_list[cnt] = 0;
                }

            }
            else {
                for (cnt = 0; cnt < 330; cnt++) {
                    // Owned items without flag bit 1 are listed at half price. An item with a
                    // negative price does not increase mnuMax, so the next entry overwrites it.
                    if (app.scr_flg[720 + cnt] != 0 && ((item_dat_tbl[cnt][0] & 1) == 0)) {
                        app.menu_one_page_data[app.mnuMax] = item_nam_tbl[cnt];
                        app.shop_item_list[app.mnuMax] = (short)cnt;
                        if (item_price_tbl[cnt] >= 0) {
                            app.shop_price_list[app.mnuMax] = item_price_tbl[cnt] / 2;
                            app.shop_buy_num_list[app.mnuMax] = 0;
                            app.mnuMax++;
                        }
                    }
                }
                // Exchange items 330 to 391 are owned through scr_flg[600 + n]. The daily stamp
                // 387 costs -1, so it never appears here.
                for (cnt = 0; cnt < 62; cnt++) {	// 交換アイテム
                    if (app.scr_flg[600 + cnt] != 0) {
                        app.shop_item_list[app.mnuMax] = (short)(cnt + 330);
                        app.menu_one_page_data[app.mnuMax] = item_nam_tbl[app.shop_item_list[app.mnuMax]];
                        if (item_price_tbl[app.shop_item_list[app.mnuMax]] >= 0) {
                            app.shop_price_list[app.mnuMax] = item_price_tbl[app.shop_item_list[app.mnuMax]] / 2;
                            app.shop_buy_num_list[app.mnuMax] = 0;
                            app.mnuMax++;
                        }
                    }
                }
            }
            app.shop_mode = 1;
            app.shop_all_price = 0;
            app.shop_buy_all_wepon = 0;
            app.sftKeyChg2 = KEY_DIR_16;

        }
        else if (num == 7) {	// ギルドショップ
            // The table holds (price, item) pairs, so it gives 26 entries unless scr_hensu[371] is
            // 0.
            int loopMax = item_guild_shop_tbl.Length / 2;
            if (app.scr_hensu[371] == 0) {	// ミニ版(コルネイクの記録第二話)では販売数を制限する
                loopMax = KEY_DIR_11;
            }
            for (cnt = 0; cnt < loopMax; cnt++) {
                app.menu_one_page_data[app.mnuMax] = item_nam_tbl[item_guild_shop_tbl[cnt * 2 + 1]];
                app.shop_item_list[app.mnuMax] = item_guild_shop_tbl[cnt * 2 + 1];
                app.shop_price_list[app.mnuMax] = item_guild_shop_tbl[cnt * 2];
                app.shop_buy_num_list[app.mnuMax] = 0;
                app.mnuMax++;
            }
            app.shop_mode = 4;
            app.shop_all_price = 0;
            app.shop_buy_all_wepon = 0;
        }
        else if (num == 9) {	// 課金ショップ 
            // Each row of the paid table gives column 0 as the price and column 2 as the item.
            // scr_hensu[462] is set back to 0 after the list is built.
            int loopMax = kakin_item_para.GetLength(0);
            for (cnt = 0; cnt < loopMax; cnt++) {
                app.menu_one_page_data[app.mnuMax] = item_nam_tbl[kakin_item_para[cnt, 2]];
                app.shop_item_list[app.mnuMax] = kakin_item_para[cnt, 2];
                app.shop_price_list[app.mnuMax] = kakin_item_para[cnt, 0];
                app.shop_buy_num_list[app.mnuMax] = 0;
                app.mnuMax++;
            }
            app.shop_mode = 8;
            app.shop_all_price = 0;
            app.shop_buy_all_wepon = 0;
            app.selSubMnu = 0;
            app.scr_hensu[462] = 0;
            analytics_item_init ();
        }
        // Every mode resets the cursor, paging and touch state, so each menu starts at its first
        // entry.
        app.shop_sel_flg = 0;
        app.shop_sel_wait = 0; 
        app.menu_csr = 0;
        app.menu_idx_start = 0;
        app.player_max = (sbyte)player_num_get (app);
        menu_flick_init (app); 
        page_window_touch_init (app);

    }

    /// <summary>
    /// Moves on from the current message. If a message is waiting for its key, it clears the
    /// message and, when the script has ended, closes the talk windows and resets the field.
    /// Otherwise it only zeroes the text speed.
    /// </summary>
    private void next_msg_set(GameLib app, int snd_flg) {
        // The voice request is kept in the backup before every sound, voice and music request is
        // cleared for the new message.
        app.scr_voice_req_flg_bk = app.scr_voice_req_flg;
        app.scr_voice_req_flg = app.scr_snd_req_flg = app.scr_bgm_req_flg = 0;
        app.mes_vib_flg = (sbyte)0;
        app.mes_gold_flg = (sbyte)0;
        app.mes_medal_flg = (sbyte)0;
        app.mes_clear_save_flg = (sbyte)0;
        app.mes_kakin_point_flg = (sbyte)0;
        app.bup_not_clr = false;
		isDisableMessageSound = false;
		isGetItemTbox = false;
        if (app.mov_next_flg == false) {
            app.efe_draw_flg = 0;
            app.efe_draw_key_wait = 0;
        }
        app.msg_null_flg = (sbyte)1;
        if (app.scr_msg_wait != 0) {
            if (app.gamPha == KEY_DIR_SC_DN) {
                // The key that went on is spent, in this frame too: the field reads its press
                // (joyNowTrg) after the script, and would talk again to whom it faces.
                app.joy_wait = 3L;
                app.joyNowTrg = 0;
            } else {
                app.not_flip_cnt = 2;
            }
            app.mes_fuki_bit = 0;
            app.mes_flg_bit = app.mes_hen_bit = app.mes_befe_bit = app.item_set_flg = app.item_clr_flg = app.top_msg_set_flg = app.tefe_set_flg = 0;
            app.mes_flg_hen_rnd_bit = app.mes_flg_hen_rnd_cnt = 0;
            app.old_scr_msg_wait = (sbyte)1;
            // scr_msg_clr would otherwise lose the wait mode, so the mode is saved and restored
            // around it.
            int waitMode = app.scr_msg_wait_mode;
            scr_msg_clr (app, 0);
            app.scr_msg_wait_mode = waitMode;
            if (app.scr_msg_idx == -1) {
                app.scr_hensu[261] = app.scr_hensu[262] = -1;
                app.cptDrw &= (~8);
                if (app.scr_hensu[258] == 0) {
                    app.map_rewrite_flg = (sbyte)1;
                }
                app.name_win_cod = 999;
                bup_set (app, 0, 3);
                app.yad_plate_flg = (sbyte)0;
                app.scr_msg_disp_up_flg = (sbyte)0;
                app.scr_msg_win_put_flg = (sbyte)0;
                fukidasi_ctrl (app, 253);
                app.scr_msg_fuki_cancel_flg = (sbyte)0;
                app.scr_msg_fuki_pos_x = 0;
                // A character that is not the player, has neither bit 6 nor bit 7 of gchr_flg set,
                // and has an image number from 0 to KEY_DIR_28 turns back to the direction it was
                // created with.
                if (app.eve_chr_num != app.plyIdx && (app.gchr_flg[app.eve_chr_num] & (3 << 6)) == 0 && app.gchr_image_num[app.eve_chr_num] >= 0 && app.gchr_image_num[app.eve_chr_num] <= KEY_DIR_28) {
                    app.gchr_muki[app.eve_chr_num] = app.gchr_make_muki[app.eve_chr_num];
                }

                if (app.gamPha == 10) {
                    app.not_flip_cnt = 3;
                    image_delete (app, 4);
                    app.bup_read_idx = -1;

                }
                else if (app.gamPha == KEY_DIR_SC_DN) {
                    ctl_img_free(app);
                    if (shared_data.all_img[KEY_DIR_20] != -1) {
                        image_delete (app, KEY_DIR_20);
                    }
                }
                // If characters are still walking, the message wait is set to 3 again, unless the
                // only walker has a follow-up event (move_aft_eve is not -1).
                if (app.move_chr_cnt > 0 && (app.move_aft_eve == -1 || app.move_chr_cnt > 1)) {	// 歩きながら待ち(自動イベントでなければ)
                    app.scr_msg_wait = 3;
                }
                else if (app.scr_flg[KEY_DIR_SC_DN] != 0) {	// キャクター表示
                    app.scr_flg[KEY_DIR_SC_DN] = 0;
                }
                app.scr_unprotect_flg = (sbyte)0;
                shared_data.sys_window_flg &= ~32;
                app.ply_next_pos_wait = 5;
                app.scr_hensu[479] = 0;
                // An automatic save runs only when sp_chr_save_chk is nonzero and scr_hensu[422]
                // is 0.
                if (sp_chr_save_chk (app) != 0 && app.scr_hensu[422] == 0) {
                    game_q_save_flg = 0L;
                    game_save (app, now_get_game_time (app), 3);
                }
                app.player_walk_end_flg_bk = 0;
                app.player_walk_end_flg = 0;
                // Stores who the player is facing now, as reported by talk_chk.
                app.bk_talk_id = talk_chk (app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_move_muki[app.plyIdx], 0);
                app.scr_voice_req_flg = 0;
                app.scr_tbox_msg_flg = 0;
                app.mini_map_draw_wait = 3;
                clearUpdateBustupPosition();
                clearUpdateBustupPosition();
            }
            // This runs after the cleanup, so a jump that follows an 'E' end can still restore the
            // saved cursor. scr_now_chk_msg is reset only after msg_jmp_chk has read it.
            mes_worp_chk (app);
            msg_jmp_chk (app);
            app.scr_now_chk_msg = -1;
            app.tbox_wep_idx = (sbyte)0;
        }
        else if (app.scr_msg_spd > 0) {
            app.scr_msg_spd = (sbyte)0;
        }
    }

    /// <summary>
    /// Clears the app.msgFlg bits from cptDrw, and when bupNotClr is true sets the
    /// SYS_KEY_BUTTON_OFF bits.
    /// </summary>
    private void cptDraw_clr(GameLib app, bool bupNotClr) {
        app.cptDrw &= (~app.msgFlg);
        if (bupNotClr) {
            app.cptDrw |= SYS_KEY_BUTTON_OFF;
        }
    }

    /// <summary>
    /// Calls scr_go_sub with key input hidden during hold-off windows. The real joyTrg and joyCnt
    /// are saved first and restored at the end, so code outside this call still sees the press.
    /// </summary>
    private int scr_go(gameSystem.GameLib app, int mode) {	// シナリオ進行
        // When text starts to be drawn after a call that drew nothing, input is hidden for the
        // next 3 calls.
        if (app.scr_msg_draw_cnt_old == 0 && app.scr_msg_draw_cnt != 0) {
            app.spc_key_zero_cnt_time = 3;
        }
        int msg_put_cnt;
        const int REPEAT_INITIAL_TIME = 10;
        const int REPEAT_INTERVAL = 2;
        long key;
        long key_cnt;
        int ret_by;
        key = app.joyTrg;
        key_cnt = app.joyCnt;
        if (app.not_key_zero_cnt_time > 0) {
            app.not_key_zero_cnt_time--;
            // If nothing was drawn last call, the hold timer is cut to 10.
            if (app.scr_msg_draw_cnt_old == 0 && app.not_key_zero_cnt_time > REPEAT_INITIAL_TIME) {
                app.not_key_zero_cnt_time = REPEAT_INITIAL_TIME;
            }
        }

        // Counts calls with nothing drawn, stopping at 2.
        if (app.scr_msg_draw_cnt_old == 0) {
            if (app.not_scr_msg_draw_cnt < 2) {
                app.not_scr_msg_draw_cnt++;
            }
        }
        else {
            app.not_scr_msg_draw_cnt = 0;
        }
        msg_put_cnt = app.scr_msg_put_cnt;
        // With nothing printed yet, no hold timer running and text drawn within the last two
        // calls, input is hidden for a 2-call interval.
        if (app.scr_msg_put_cnt <= 0 && app.not_key_zero_cnt_time == 0 && app.not_scr_msg_draw_cnt < 2) {
            app.key_zero_cnt_time = REPEAT_INTERVAL;
        }
        if (app.key_zero_cnt_time > 0 || (app.scr_msg_draw_flg_cnt != 0 && app.scr_msg_draw_flg_cnt_max > 0)) {
            if (app.scr_msg_draw_flg_cnt_max > 0) {
                app.scr_msg_draw_flg_cnt_max--;
            }
            app.key_zero_cnt_time--;
            app.joyTrg = 0;
            app.joyCnt = 0;
        }
        if (app.spc_key_zero_cnt_time > 0) {
            app.spc_key_zero_cnt_time--;
            app.joyTrg = 0;
            app.joyCnt = 0;
        }
        if (app.msg_null_flg == 0 && msg_skip_wait > 0) {
            msg_skip_wait--;
            app.joyTrg = 0;
            app.joyCnt = 0;
        }
        ret_by = scr_go_sub (app, mode);
        // Finishing the message in this call (the put count reaching the maximum) adds 2 calls of
        // msg_skip_wait, so the same press cannot also skip the full message.
        if (msg_put_cnt != app.scr_msg_cnt_max && app.scr_msg_put_cnt == app.scr_msg_cnt_max) {
            msg_skip_wait += 2;
        }
        // The record flag is set once the whole message is printed and scr_msg_draw_chk is 0, and
        // setting scr_msg_draw_chk to 999 blocks it from being set again.
        if (app.scr_msg_record == 0 || msg_put_cnt != app.scr_msg_cnt_max) {
            if (app.scr_msg_put_cnt != 0 && app.scr_msg_put_cnt == app.scr_msg_cnt_max && app.scr_msg_draw_chk == 0) {
                app.scr_msg_record = 1;
                app.scr_msg_draw_chk = 999;
            }
        }

        app.joyTrg = key;
        app.joyCnt = key_cnt;
        // The draw count is moved into _old and cleared, so the next call can tell whether
        // anything was drawn in between.
        app.scr_msg_draw_cnt_old = app.scr_msg_draw_cnt;
        app.scr_msg_draw_cnt = 0;
        return ret_by;
    }
}
