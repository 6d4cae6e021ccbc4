public partial class gameSystem
{
    // Fields first used in this file (their declarations were missing).
    int[][] item_heal_hmp_add_tbl = new int[1][];
    /// <summary>
    /// Draws the effect step for target idx. btl_effect 14 applies a used item and 13 or 20
    /// resolves a normal attack. Setting btl_pha to KEY_DIR_18 moves the battle on.
    /// </summary>
    void btl_efe_draw(GameLib app, int idx)
    {
        // efeidx0 and efeidx1 receive the target's draw x and its vertical midpoint before the
        // effect switch. Both are worked out once per call, whichever effect branch then runs.
        int efeidx0, efeidx1;
        // work1, work2 and work3 are scratch values whose meaning depends on the branch. In case
        // 14, work1 holds an item's column 3 value and work3 a stacking offset. In cases 13 and
        // 20, work1 and work2 are the attacker and defender indices, and work3 is a draw offset or
        // a count.
        int work1 = 0;
        int work2 = 0;
        int work3 = 0;
        // tmpc starts at keep_atk_wait and grows as draws and effects are queued, keeping each one
        // after the last.
        int tmpc = app.keep_atk_wait;
        // i walks the party slots in the damage-share loop. j is the draw style handed to
        // dam_draw_req_sub and plu_hit_dam_set for each swing.
        int i, j;
        // k is the last argument passed to the para_chg_dat_set stat downs that follow a landed
        // hit.
        int k;
        // is_calc_miss starts false and becomes true once any swing passes the hit test. After all
        // swings it decides whether attack_hit_flg is cleared for a target that is still alive.
        bool is_calc_miss = false;

        // Skips the step when an enemy at the queue head acts on a dead enemy target outside auto
        // battle while sys_save[KEY_DIR_8] is set.
        if (app.btlemyTime != 0 && app.btl_act_que_tbl[0] >= app.btl_ply_max && app.btl_chr_hp[idx] <= 0 && idx >= app.btl_ply_max && app.btl_auto_flg == false && app.sys_save[KEY_DIR_8] != 0)
        {
            // Returning here changes nothing: btl_pha, the draw queue and the flags stay as they
            // were at entry in this call.
            return;
        }

        // Only the y coordinate is adjusted. The x coordinate is taken straight from
        // btl_chr_down_x.
        efeidx0 = app.btl_chr_down_x[idx];
        // Takes the target's midpoint: a height of 80 puts y 40 above down_y.
        efeidx1 = app.btl_chr_down_y[idx] - (app.btl_chr_height[idx] >> 1);

        // lwork holds a swing's damage while extra hits overwrite btl_damage_point. It also holds
        // the share and drain amounts worked out from percentages.
        long lwork;
        // Only cases 14, 13 and 20 are handled. Any other btl_effect value leaves the switch with
        // no state changed, so btl_pha is advanced only by those cases.
        switch (app.btl_effect)
        {
            // The used item is always read as have_item_list[itemIdx], and every column lookup in
            // this case goes through item_effect_no_tbl with that item number. itemIdx therefore
            // has to point at a valid list entry for the whole step.
            case 14:
                // The item effect runs only once the animation timer is 0, and only when no buff
                // effect entry is pending.
                if (app.btlaniTime == 0)
                {
                    // The first test short-circuits, so efe_buff_data_efe_no is indexed only when
                    // battle_efe_idx is not -1.
                    if ((app.battle_efe_idx == -1) || (shared_data.efe_buff_data_efe_no[app.battle_efe_idx] == -1))
                    {
                        // attack_hit_flg is set true for every item application that gets past the
                        // timer and buff checks, before any branch decides what the item does.
                        app.attack_hit_flg = true;
                        // 8388608 is 0x800000, the same bit the instant-kill branch tests below.
                        // So a target whose def is -1 only reaches the item effects when the item
                        // has that bit; otherwise only a zero draw is shown.
                        if ((app.btl_chr_def[idx] == -1) && ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 8388608) == 0))
                        {
                            // Column 2 of skill_data_tbl for the current skillIdxSta decides
                            // whether the zero draw appears: values 1 and 2 suppress it. Either
                            // way the phase advances right after.
                            if ((skill_data_tbl[app.skillIdxSta][2] != 2) && (skill_data_tbl[app.skillIdxSta][2] != 1))
                            {
                                // Amount 0 and style 0 give a zero result drawn on the target,
                                // with no damage or heal applied by this call.
                                dam_draw_req(app, idx, 0, 0, KEY_DIR_6, 0);
                            }
                            // The step ends here without any item effect being applied to the
                            // target.
                            app.btl_pha = KEY_DIR_18;
                        }
                        else if (app.btl_chr_hp[idx] > 0)
                        {
                            // dam_draw_position restarts at 0, so this item's draws begin from the
                            // first position rather than where an earlier draw left it.
                            app.dam_draw_position = 0;
                            // 1078460416 is 0x40480000. Items carrying any of 0x40000000, 0x400000
                            // or 0x80000 always take the heal/revive branch below, even when
                            // btl_damage_point is -1.
                            if ((app.btl_damage_point == -1) && ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 1078460416) == 0))
                            {
                                // btl_pha is advanced before the effect bits are tested, so every
                                // branch in this block finishes the step within this same call.
                                app.btl_pha = KEY_DIR_18;
                                // The bits below form an else-if chain, so only the first matching
                                // bit in this order takes effect. Only the 0xF000 group can apply
                                // several changes at once.
                                if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & SYS_KEY_BUTTON_OFF) == 0)
                                {
                                    // This group is tested first. An item with any bit in 0xF000
                                    // never reaches the later branches, even if it carries their
                                    // bits as well.
                                    if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0xF000) != 0)
                                    {
                                        // Column 3 is the change amount shared by every stat
                                        // change in this group. Each change gets the same value.
                                        work1 = item_effect_no_tbl[app.have_item_list[app.itemIdx]][3];
                                        // work3 is the offset handed to each para_chg_dat_set
                                        // call. It steps by KEY_DIR_2 after each applied change,
                                        // so with 0x1000 and 0x4000 set the second change gets
                                        // KEY_DIR_2. The last bit adds nothing because nothing
                                        // follows it.
                                        work3 = 0;
                                        if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 4096) != 0)
                                        {
                                            // The first possible change always gets offset 0,
                                            // which is why a literal 0 is passed here instead of
                                            // work3.
                                            para_chg_dat_set(app, idx, work1, 0, 1, 5, 5, KEY_DIR_SC_UP, KEY_DIR_11, 1);
                                            work3 += KEY_DIR_2;
                                        }
                                        if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x2000) != 0)
                                        {
                                            // With 0x1000 clear, work3 is still 0, so this change
                                            // starts at offset 0. For example, bits 0x2000 and
                                            // 0x8000 give offsets 0 and KEY_DIR_2.
                                            para_chg_dat_set(app, idx, work1, work3, 2, 5, 5, KEY_DIR_SC_DN, KEY_DIR_11, 1);
                                            work3 += KEY_DIR_2;
                                        }
                                        if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x4000) != 0)
                                        {
                                            para_chg_dat_set(app, idx, work1, work3, 0, 5, 5, 11, KEY_DIR_11, 1);
                                            work3 += KEY_DIR_2;
                                        }
                                        if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x8000) != 0)
                                        {
                                            // No step follows this call, so work3 is left as it
                                            // was.
                                            para_chg_dat_set(app, idx, work1, work3, 3, 5, 5, 14, KEY_DIR_11, 1);
                                        }
                                    }
                                    else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x10000000) != 0)
                                    {
                                        // Column 3 again supplies the amount. para_all_up_set gets
                                        // offset 0 because it is the only change this branch
                                        // makes.
                                        work1 = item_effect_no_tbl[app.have_item_list[app.itemIdx]][3];
                                        para_all_up_set(app, idx, work1, 0);
                                    }
                                    else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x10000) != 0)
                                    {
                                        // Capped at 100: 90 plus 20 gives 100.
                                        app.rare_percentage_up += (short)(item_effect_no_tbl[app.have_item_list[app.itemIdx]][3]);
                                        // The cap is checked only after the add, so the sum
                                        // briefly exceeds 100 before being clipped back.
                                        if (app.rare_percentage_up > 100)
                                        {
                                            app.rare_percentage_up = 100;
                                        }
                                        // Targeting is reset here and in the exp/gold branch.
                                        // These are the only two branches of the chain that call
                                        // btl_target_reset.
                                        btl_target_reset(app);
                                    }
                                    else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x200000) != 0)
                                    {
                                        // Column 3 is passed as the heat amount for target idx. No
                                        // draw is requested by this branch.
                                        wep_heat_gauge_add(app, idx, item_effect_no_tbl[app.have_item_list[app.itemIdx]][3]);
                                    }
                                    else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & SYS_KEY_BUTTON_ON) != 0)
                                    {
                                        work2 = item_effect_no_tbl[app.have_item_list[app.itemIdx]][3];
                                    }
                                    else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & USER_KEY_BUTTON_MAX) != 0)
                                    {
                                        // stat_mini_reset works on the target idx only and takes
                                        // no amount from the item table.
                                        stat_mini_reset(app, idx);
                                    }
                                    else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & KEY_DIR_18) != 0)
                                    {
                                        // The reset mask is fixed at 0x2000 here. The fallback
                                        // branch at the end of the chain takes its mask from
                                        // column 3 instead.
                                        btl_statu_reset(app, idx, 0x2000);
                                    }
                                    else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 4) != 0)
                                    {
                                        // Bit 4 items choose their effect by the column 3 value.
                                        // The values 262, 263, 310, 311 and 266 each run the same
                                        // three-call sequence with a different flg3 bit, and 60
                                        // sets a single bit. Any other column 3 value applies
                                        // nothing.
                                        if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 262)
                                        {
                                            // ref_ere_del runs before the new flg3 bit is set, so
                                            // the earlier state is removed before the replacement
                                            // is applied.
                                            ref_ere_del(app, idx);
                                            btl_chr_flg_set3(app, idx, 0x400000);
                                            // Counter 7 is started with 99 and 99 for each of the
                                            // five listed values, so they differ only in the flg3
                                            // bit they set.
                                            stat_counter_set(app, idx, 7, 99, 99);
                                        }
                                        else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 263)
                                        {
                                            ref_ere_del(app, idx);
                                            btl_chr_flg_set3(app, idx, 0x800000);
                                            stat_counter_set(app, idx, 7, 99, 99);
                                        }
                                        else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 310)
                                        {
                                            ref_ere_del(app, idx);
                                            btl_chr_flg_set3(app, idx, 0x20000);
                                            stat_counter_set(app, idx, 7, 99, 99);
                                        }
                                        else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 311)
                                        {
                                            ref_ere_del(app, idx);
                                            btl_chr_flg_set3(app, idx, 0x8000);
                                            stat_counter_set(app, idx, 7, 99, 99);
                                        }
                                        else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 266)
                                        {
                                            ref_ere_del(app, idx);
                                            // 0xC00000 is 0x400000 | 0x800000, so this sets both
                                            // bits that 262 and 263 set on their own.
                                            btl_chr_flg_set3(app, idx, 0xC00000);
                                            stat_counter_set(app, idx, 7, 99, 99);
                                        }
                                        else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 60)
                                        {
                                            // Value 60 sets flg3 KEY_DIR_2 only when the target
                                            // has neither flg bit 0x02000000 nor flg3 bit
                                            // KEY_DIR_6. Unlike the other values, it calls neither
                                            // ref_ere_del nor stat_counter_set.
                                            if (((app.btl_chr_flg[idx] & 0x02000000) == 0) && ((app.btl_chr_flg3[idx] & KEY_DIR_6) == 0))
                                            {
                                                btl_chr_flg_set3(app, idx, KEY_DIR_2);
                                            }
                                        }
                                    }
                                    else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 2048) != 0)
                                    {
                                        // Column 3 picks exp (0) or gold (2). Column 4 values 0
                                        // and 1 set a use flag; larger values add to the bonus,
                                        // capped at 9,999,999.
                                        if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 0)
                                        {
                                            // Column 4 value 0 logs no1156 and marks exp slot 0 as
                                            // used, without touching btl_get_exp_bonus.
                                            if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][4] == 0)
                                            {
                                                btl_msg_log_set2(app, GTEXT.TEXT.no1156, KEY_DIR_MAX);
                                                app.exp_up_item_use[0] = true;
                                            }
                                            else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][4] == 1)
                                            {
                                                btl_msg_log_set2(app, GTEXT.TEXT.no1157, KEY_DIR_MAX);
                                                app.exp_up_item_use[1] = true;
                                            }
                                            else
                                            {
                                                // The cap keeps the bonus at seven digits. For
                                                // example, 9,999,000 plus 5,000 gives 10,004,000,
                                                // which is clipped to 9,999,999.
                                                app.btl_get_exp_bonus += item_effect_no_tbl[app.have_item_list[app.itemIdx]][4];
                                                if (app.btl_get_exp_bonus > 9999999)
                                                {
                                                    app.btl_get_exp_bonus = 9999999;
                                                }
                                                btl_msg_log_set2(app, GTEXT.TEXT.no1158, KEY_DIR_MAX);
                                                app.exp_up_item_use[2] = true;
                                            }
                                        }
                                        else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 2)
                                        {
                                            // The gold side mirrors the exp side, with messages
                                            // no1159 to no1161 and gold_up_item_use slots 0 to 2.
                                            if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][4] == 0)
                                            {
                                                btl_msg_log_set2(app, GTEXT.TEXT.no1159, KEY_DIR_MAX);
                                                app.gold_up_item_use[0] = true;
                                            }
                                            else if (item_effect_no_tbl[app.have_item_list[app.itemIdx]][4] == 1)
                                            {
                                                btl_msg_log_set2(app, GTEXT.TEXT.no1160, KEY_DIR_MAX);
                                                app.gold_up_item_use[1] = true;
                                            }
                                            else
                                            {
                                                // Clipped the same way as the exp bonus. For
                                                // example, 9,998,000 plus 3,000 becomes 9,999,999.
                                                app.btl_get_gold_bonus += item_effect_no_tbl[app.have_item_list[app.itemIdx]][4];
                                                if (app.btl_get_gold_bonus > 9999999)
                                                {
                                                    app.btl_get_gold_bonus = 9999999;
                                                }
                                                btl_msg_log_set2(app, GTEXT.TEXT.no1161, KEY_DIR_MAX);
                                                app.gold_up_item_use[2] = true;
                                            }
                                        }
                                        // Targeting is reset for every bit-2048 item, even when
                                        // column 3 is neither 0 nor 2 and nothing else was
                                        // applied.
                                        btl_target_reset(app);
                                    }
                                    else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x100000) != 0)
                                    {
                                        // The drop use time is saved before btl_drop_kakutei_flg
                                        // is raised.
                                        drop_item_use_time_save(app);
                                        app.btl_drop_kakutei_flg = true;
                                    }
                                    else
                                    {
                                        // With no known bit matched, column 3 is used as the
                                        // status mask to reset.
                                        btl_statu_reset(app, idx, item_effect_no_tbl[app.have_item_list[app.itemIdx]][3]);
                                    }
                                }
                                // This clears the bit on the acting character at the queue head,
                                // not on the target idx. It runs on this path whether or not an
                                // effect was applied.
                                app.btl_chr_flg[app.btl_act_que_tbl[0]] &= ~0x10000000;
                            }
                            else
                            {
                                // In the heal branch, bit 2 draws btl_damage_point in style 1.
                                // With bit 1 also set, a second amount from item_heal_hmp_add_tbl
                                // is drawn first.
                                if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 2) != 0)
                                {
                                    if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 1) != 0)
                                    {
                                        // Targets in area 4 or above skip the first draw and get
                                        // only the btl_damage_point draw.
                                        if (app.btl_chr_area[idx] < 4)
                                        {
                                            // Column 2 of item_dat_tbl must be at least 14 for
                                            // items with both bits 2 and 1, or the table index
                                            // goes negative. The second value is shown alongside
                                            // btl_damage_point.
                                            dam_draw_req(app, idx, item_heal_hmp_add_tbl[0][item_dat_tbl[app.have_item_list[app.itemIdx]][2] - 14], 0, KEY_DIR_6, 0);
                                        }
                                        // Reset between the two draws, so the second draw starts
                                        // from position 0 again.
                                        app.dam_draw_position = 0;
                                        // The paired draw passes KEY_DIR_2 as its last argument,
                                        // while the single draw in the else branch passes 0.
                                        dam_draw_req(app, idx, app.btl_damage_point, 1, KEY_DIR_26, KEY_DIR_2);
                                    }
                                    else
                                    {
                                        // With bit 2 alone there is a single draw of
                                        // btl_damage_point, and dam_draw_position is not reset
                                        // first.
                                        dam_draw_req(app, idx, app.btl_damage_point, 1, KEY_DIR_26, 0);
                                    }
                                }
                                else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x40080000) != 0)
                                {
                                    // 0x40080000 clears statuses under 0xBF00 and runs the mini
                                    // reset. bad_stat_del runs only with 0x80000, and the draw
                                    // shows full hp.
                                    btl_statu_reset(app, idx, 0xBF00);
                                    // stat_mini_reset follows btl_statu_reset, so both run for
                                    // either of the two bits in 0x40080000.
                                    stat_mini_reset(app, idx);
                                    if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x80000) != 0)
                                    {
                                        bad_stat_del(app, idx);
                                    }
                                    if (app.btl_chr_area[idx] < 4)
                                    {
                                        // The amount drawn is btl_chr_hp_max rather than
                                        // btl_damage_point, so the number shown is the target's
                                        // full hp.
                                        dam_draw_req(app, idx, app.btl_chr_hp_max[idx], 0, KEY_DIR_6, 0);
                                    }
                                    // The draw position is reset after the draw here, and it is
                                    // reset even when area 4 or above skipped the draw.
                                    app.dam_draw_position = 0;
                                }
                                else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x800000) != 0)
                                {
                                    // 0x800000 kills outright enemy numbers 160–165 when column 3
                                    // is 1, or 150–155 and 999 when column 3 is 0. Any other
                                    // target falls through to a fixed 1 damage.
                                    if ((idx >= app.btl_ply_max)
                                    && (app.btl_emy_no[idx - app.btl_ply_max] >= 160)
                                    && (app.btl_emy_no[idx - app.btl_ply_max] < 166)
                                    && (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 1))
                                    {
                                        // attack_hit_flg and turuhasi_flg are set and both
                                        // animation timers are zeroed in one chained assignment
                                        // before btl_death_set. The 150–155 branch repeats the
                                        // same sequence with message no1163.
                                        app.attack_hit_flg = true;
                                        app.btlaniTime = app.dam_ani_time = 0;
                                        app.turuhasi_flg = true;
                                        btl_death_set(app, idx, 0);
                                        btl_msg_log_set2(app, GTEXT.TEXT.no1162, 80);
                                    }
                                    else
                                    {
                                        // The enemy number is read at idx - btl_ply_max. Because
                                        // idx >= btl_ply_max is tested first and &&
                                        // short-circuits, that index is never negative.
                                        if ((idx >= app.btl_ply_max)
                                        && ((((app.btl_emy_no[idx - app.btl_ply_max] >= 150 && (app.btl_emy_no[idx - app.btl_ply_max] < 150 + 6)))
                                        || (app.btl_emy_no[idx - app.btl_ply_max] == 999)))
                                        && (item_effect_no_tbl[app.have_item_list[app.itemIdx]][3] == 0))
                                        {
                                            app.attack_hit_flg = true;
                                            app.btlaniTime = app.dam_ani_time = 0;
                                            app.turuhasi_flg = true;
                                            btl_death_set(app, idx, 0);
                                            btl_msg_log_set2(app, GTEXT.TEXT.no1163, 80);
                                        }
                                        else
                                        {
                                            // The damage is passed as -1. The returned value is
                                            // negated back before it is added to dam_keep_tbl.
                                            // over_kill_num counts once the kept damage reaches
                                            // current hp.
                                            app.btl_damage_point = 1;
                                            // Only the fixed 1 reaches the target. For example, 1
                                            // is passed as -1, and a returned -1 becomes a kept 1
                                            // below.
                                            app.btl_damage_point = dam_draw_req(app, idx, app.btl_damage_point * -1, KEY_DIR_8, KEY_DIR_14, 0);
                                            // Kept damage and the over-kill count change only when
                                            // non_death_chk returns 0. For example, hp 1 with 0
                                            // kept gives kept 1, and since 1 <= 1 the over-kill
                                            // count rises by one.
                                            if (non_death_chk(app, idx) == 0)
                                            {
                                                app.dam_keep_tbl[idx] += app.btl_damage_point * -1;
                                                if (app.btl_chr_hp[idx] <= app.dam_keep_tbl[idx])
                                                {
                                                    app.over_kill_num[idx]++;
                                                }
                                            }
                                            if (app.btl_damage_point != 0)
                                            {
                                                // The combo is credited to the acting character at
                                                // the queue head, not to the target, and only when
                                                // the returned damage is not 0.
                                                skl_combo_num_add(app, app.btl_act_que_tbl[0]);
                                            }
                                        }
                                    }
                                }
                                else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x0F000000) != 0)
                                {
                                    // The debuff group sets attack_hit_flg again and reads column
                                    // 3 once as the amount for every change.
                                    app.attack_hit_flg = true;
                                    work1 = item_effect_no_tbl[app.have_item_list[app.itemIdx]][3];
                                    work3 = 0;
                                    // The order of the tests fixes the offsets. With 0x01000000
                                    // and 0x04000000 set, the first change gets 0 and the second
                                    // gets KEY_DIR_2.
                                    if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x01000000) != 0)
                                    {
                                        // Stat downs stack the same way as the 0xF000 group, with
                                        // column 3 negated.
                                        para_chg_dat_set(app, idx, work1 * -1, work3, 5, 5, 5, KEY_DIR_2, -25, 1);
                                        work3 += KEY_DIR_2;
                                    }
                                    if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x02000000) != 0)
                                    {
                                        para_chg_dat_set(app, idx, work1 * -1, work3, 6, 5, 5, KEY_DIR_3, -25, 1);
                                        work3 += KEY_DIR_2;
                                    }
                                    if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x04000000) != 0)
                                    {
                                        para_chg_dat_set(app, idx, work1 * -1, work3, 4, 5, 5, KEY_DIR_1, -25, 1);
                                        work3 += KEY_DIR_2;
                                    }
                                    if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x08000000) != 0)
                                    {
                                        // Each debuff passes -25 where the item buffs pass
                                        // KEY_DIR_11, and each takes a different stat slot and
                                        // draw value.
                                        para_chg_dat_set(app, idx, work1 * -1, work3, 7, 5, 5, KEY_DIR_4, -25, 1);
                                    }
                                }
                                else
                                {
                                    // A plain item with none of the bits above draws
                                    // btl_damage_point in style 0. In area 4 or above nothing is
                                    // drawn.
                                    if (app.btl_chr_area[idx] < 4)
                                    {
                                        dam_draw_req(app, idx, app.btl_damage_point, 0, KEY_DIR_26, 0);
                                    }
                                }
                                // Every branch of this else path ends the step here, after its
                                // draws and changes are queued.
                                app.btl_pha = KEY_DIR_18;
                            }
                        }
                        else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & SYS_KEY_BUTTON_OFF) != 0)
                        {
                            // A dead target with the SYS_KEY_BUTTON_OFF bit is revived with column
                            // 3 as the amount. btl_pha is not changed by this method on the revive
                            // paths.
                            work1 = item_effect_no_tbl[app.have_item_list[app.itemIdx]][3];
                            revival_set(app, idx, work1);
                        }
                        else if ((item_effect_no_tbl[app.have_item_list[app.itemIdx]][2] & 0x40080000) != 0)
                        {
                            // Items with either bit of 0x40080000 revive a dead target with the
                            // fixed amount 100, whatever column 3 holds.
                            revival_set(app, idx, 100);
                        }
                        else
                        {
                            // A dead target with no revive bit gets no effect, and the step ends.
                            app.btl_pha = KEY_DIR_18;
                        }
                    }
                }
                // While btlaniTime is not 0, or a buff entry is pending, case 14 changes nothing
                // and leaves btl_pha as it was.
                break;
            case 13:
            case 20:
                // work1 is the attacker and work2 the defender. In counter mode (other_flg bit 8)
                // the roles swap, and the step only proceeds when Attack_Target equals
                // btl_counter_use_idx.
                work1 = app.btl_act_que_tbl[0];
                work2 = idx;
                if ((app.other_flg & 8) != 0)
                {
                    // Attack_Target is written from work2 at the end of this case. In counter
                    // mode, the defender of the earlier attack therefore becomes the attacker.
                    work1 = app.Attack_Target;
                    work2 = app.btl_act_que_tbl[0];
                    if (work1 != app.btl_counter_use_idx)
                    {
                        // This return comes before the 512 bit is cleared and before btl_pha is
                        // touched, so a counter by any other character leaves all state unchanged.
                        return;
                    }
                }

                // 64 * 8 is 512 (0x200). This bit is cleared on every call, before any hit is
                // worked out.
                app.other_flg &= ~(64 * 8);

                // A hit counts as drawn when either draw flag is set, or when an enemy attacker's
                // animation timer equals KEY_DIR_SC_UP.
                if ((app.atk_hit_draw_flg != false) || (app.atk_hit_draw_flg2 != false) || ((work1 >= app.btl_ply_max) && (app.btlaniTime == KEY_DIR_SC_UP)))
                {
                    if (((app.other_flg & SYS_KEY_BUTTON_ON) != 0) || (app.nor_atk_cri_flg[work2] != false))
                    {
                        // other_flg gains the SYS_KEY_BUTTON_OFF bit. A player attacker's
                        // atk_critical_flg is cleared at the same time, while an enemy attacker's
                        // is left as it is.
                        app.other_flg |= SYS_KEY_BUTTON_OFF;
                        if ((work1 < app.btl_ply_max) && (app.atk_critical_flg != false))
                        {
                            app.atk_critical_flg = false;
                        }
                    }
                }
                // Damage is resolved once the animation timer reaches 0, or earlier when
                // atk_hit_draw_flg2 is set.
                if ((app.btlaniTime == 0) || (app.atk_hit_draw_flg2 != false))
                {
                    // atk_max is the number of swings this attack resolves.
                    int atk_max = app.nor_atk_num;
                    // kaisuu counts swings from 0. Swing 0 takes the single-hit path, with its
                    // instant-kill roll and extra hits, and later swings take the follow-up path.
                    int kaisuu;
                    // miss_per starts at 0 and is the threshold compared with srnd(app) % 100 for
                    // the instant-kill roll on swing 0.
                    int miss_per = 0;
                    // tmpv holds each soubi_kouka_chk result in turn. It is overwritten before
                    // every use.
                    int tmpv = 0;
                    // chk_status starts at KEY_DIR_19. It is compared with a 0–99 roll before the
                    // count effect.
                    int chk_status = KEY_DIR_19;

                    if (soubi_kouka_chk(app, work1, 7) != 0)
                    {
                        // Equipment effect 7 sets the swing count to exactly 2, whatever
                        // nor_atk_num holds.
                        atk_max = 2;
                    }

                    for (kaisuu = 0; kaisuu < atk_max; kaisuu++)
                    {
                        if (kaisuu == 0)
                        {
                            // The first swing passes -1 as the last btl_damage_get argument. Only
                            // later swings pass a companion index.
                            app.btl_damage_point = btl_damage_get(app, work1, work2, 0, -1);
                        }
                        else
                        {
                            // Later swings pass atk_nakama_idx[kaisuu - 1], so that array needs at
                            // least atk_max - 1 entries.
                            app.btl_damage_point = btl_damage_get(app, work1, work2, 0, app.atk_nakama_idx[kaisuu - 1]);
                        }

                        // atk_dam_late is set to 1 on every swing, before the hit test.
                        app.atk_dam_late = 1;

                        // A missed hit, flag bits 0x01080000 or ace_shade_chk zero the damage. A
                        // hit that lands on a target whose def is above -1 deals at least 1, and
                        // is_calc_miss records that a hit got through.
                        if ((app.nor_atk_hit_flg[work2] == false) || ((app.btl_chr_flg[work2] & 0x01080000) != 0) || (ace_shade_chk(app, work2, 0) != 0))
                        {
                            // A zeroed swing still goes on to the non-positive draw branch below,
                            // so a 0 is drawn and tmpc still advances.
                            app.btl_damage_point = 0;
                        }
                        else
                        {
                            is_calc_miss = true;

                            // The floor depends on def. For example, a target with def 0 and
                            // damage -3 takes 1, while def -1 keeps its 0 or negative value.
                            if ((app.btl_damage_point <= 0) && (app.btl_chr_def[work2] > -1))
                            {
                                app.btl_damage_point = 1;
                            }
                        }

                        // Only damage above 1 is adjusted, so a floor hit of 1 stays at 1.
                        if (app.btl_damage_point > 1)
                        {
                            // nor_atk_dam_chk_chk receives the swing number, so its adjustment can
                            // differ from swing to swing.
                            app.btl_damage_point = nor_atk_dam_chk_chk(app, work1, work2, app.btl_damage_point, kaisuu);

                            if ((app.nor_atk_hit_flg[work2] == false) || ((app.btl_chr_flg[work2] & 0x01080000) != 0))
                            {
                                app.btl_damage_point = damage_counter_stop(app, app.btl_damage_point, 0);
                            }
                        }

                        // dam_non_hendou is cleared before the bonus test further on reads it, so
                        // a value left from an earlier swing does not carry over.
                        app.dam_non_hendou = false;

                        // j is 2 for a plain hit. Criticals and cleared combo hits use 6, vibrate,
                        // and draw KEY_DIR_2 later.
                        j = 2;
                        work3 = 0;

                        if (((app.other_flg & SYS_KEY_BUTTON_ON) != 0) || (app.renkei_atk_clr_flg[work1] != false) || (app.nor_atk_cri_flg[work2] != false))
                        {
                            vib_time_set(app, 6);
                            // j becomes 6 and a vibration of 6 is requested whenever the critical
                            // flag bit, the attacker's clear flag or the defender's critical flag
                            // is set.
                            j = 6;
                            work3 += KEY_DIR_2;
                        }

                        // The follow-up path needs both a later swing and damage of at least 1. A
                        // later swing at 0 falls to the non-positive branch.
                        if ((kaisuu != 0) && (app.btl_damage_point >= 1))
                        {
                            // draw_pos_add is called before each follow-up draw so it does not
                            // overlap the previous one.
                            draw_pos_add(app);
                            if (app.btl_auto_flg != false)
                            {
                                // In auto battle follow-up hits reset tmpc, so their draws start
                                // at offset 0.
                                tmpc = 0;
                            }
                            // tmpv is effect 81, plus effect 307 when the attacker has flg2 bit
                            // 0x04000000. For example, 30 plus 20 gives 50.
                            tmpv = soubi_kouka_chk(app, work1, 81);
                            if ((app.btl_chr_flg2[work1] & 0x04000000) != 0)
                            {
                                tmpv += soubi_kouka_chk(app, work1, 307);
                            }

                            if (tmpv != 0)
                            {
                                // When the equipment bonus is set, damage not above tmpv is zeroed
                                // unless dam_non_hendou is set. For example tmpv 50 with damage 40
                                // gives 0.
                                if ((app.btl_damage_point > tmpv) || (app.dam_non_hendou != false))
                                {
                                    // This branch hands the draw to plu_hit_dam_set with offset
                                    // tmpc + work3, threshold tmpv, the attacker and style j. It
                                    // does not advance tmpc or update all_damage_point.
                                    plu_hit_dam_set(app, work2, app.btl_damage_point, tmpc + work3, tmpv, 1, work1, j);
                                }
                                else
                                {
                                    app.btl_damage_point = 0;
                                    // Damage at or below the threshold is still passed on, now as
                                    // 0, so a drawn result still appears.
                                    plu_hit_dam_set(app, work2, app.btl_damage_point, tmpc + work3, tmpv, 1, work1, j);
                                }
                            }
                            else
                            {
                                if (work1 < app.btl_ply_max)
                                {
                                    // Damage goes in negative and comes back negated. Enemy
                                    // attackers draw 10 later, and each drawn hit pushes tmpc on
                                    // by KEY_DIR_4 so the next draw queues after it.
                                    app.btl_damage_point = dam_draw_req_sub(app, work2, app.btl_damage_point * -1, tmpc + work3, j);
                                }
                                else
                                {
                                    app.btl_damage_point = dam_draw_req_sub(app, work2, app.btl_damage_point * -1, tmpc + work3 + 10, j);
                                }
                                tmpc += KEY_DIR_4;
                                // The returned value is negated back to the sign used by the rest
                                // of the method. all_damage_point copies it for the per-attack
                                // effects below.
                                app.btl_damage_point *= -1;
                                app.all_damage_point = app.btl_damage_point;
                                if (app.btl_damage_point != 0)
                                {
                                    skl_combo_num_add(app, work1);
                                }
                            }
                        }
                        else if (app.btl_damage_point >= 1)
                        {
                            // is_instant_kill marks that the swing-0 roll took the target's whole
                            // hp, so the normal draw and the extra hits are skipped.
                            bool is_instant_kill = false;

                            // The roll is made only on swing 0. Later swings never reach this
                            // path.
                            if (((srnd(app) % 100) < miss_per) && (kaisuu == 0))
                            {
                                // The kill applies only when btl_esc_flg is set or the defender is
                                // a player slot, and only when the defender's def is not -1.
                                if ((app.btl_esc_flg != false) || (work2 < app.btl_ply_max))
                                {
                                    if (app.btl_chr_def[work2] != -1)
                                    {
                                        app.btl_chr_flg2[work2] |= 0x00200000;
                                        app.btl_chr_hp_write[work2] = 0;
                                        // All current hp is kept as damage. For example, hp 250
                                        // with 0 kept gives 250, and 250 <= 250 counts an
                                        // over-kill.
                                        app.dam_keep_tbl[work2] += app.btl_chr_hp[work2];
                                        if (app.btl_chr_hp[work2] <= app.dam_keep_tbl[work2])
                                        {
                                            app.over_kill_num[work2]++;
                                        }
                                        if (work2 >= app.btl_ply_max)
                                        {
                                            // dam_bar_write_flg is indexed by enemy slot, so the
                                            // player count is subtracted first.
                                            app.dam_bar_write_flg[work2 - app.btl_ply_max] = true;
                                        }
                                        btl_msg_log_set(app, GTEXT.TEXT.no1164, GTEXT.TEXT.no1165, KEY_DIR_MAX);
                                        // chk_status is set to 0 so the count-effect roll below
                                        // fails for this swing.
                                        chk_status = 0;
                                        is_instant_kill = true;
                                    }
                                }
                            }

                            // The normal swing-0 hit uses the same bonus test and draw rules as
                            // the follow-up path.
                            if (is_instant_kill == false)
                            {
                                tmpv = soubi_kouka_chk(app, work1, 81);
                                if ((app.btl_chr_flg2[work1] & 0x04000000) != 0)
                                {
                                    tmpv += soubi_kouka_chk(app, work1, 307);
                                }

                                if (tmpv != 0)
                                {
                                    if ((app.btl_damage_point > tmpv) || (app.dam_non_hendou != false))
                                    {
                                        plu_hit_dam_set(app, work2, app.btl_damage_point, tmpc + work3, tmpv, 1, work1, j);
                                    }
                                    else
                                    {
                                        app.btl_damage_point = 0;
                                        plu_hit_dam_set(app, work2, app.btl_damage_point, tmpc + work3, tmpv, 1, work1, j);
                                    }
                                }
                                else
                                {
                                    if (work1 < app.btl_ply_max)
                                    {
                                        app.btl_damage_point = dam_draw_req_sub(app, work2, app.btl_damage_point * -1, tmpc + work3, j);
                                    }
                                    else
                                    {
                                        app.btl_damage_point = dam_draw_req_sub(app, work2, app.btl_damage_point * -1, tmpc + work3 + 10, j);
                                    }
                                    tmpc += KEY_DIR_4;
                                    app.btl_damage_point *= -1;
                                    app.all_damage_point = app.btl_damage_point;
                                    if (app.btl_damage_point != 0)
                                    {
                                        skl_combo_num_add(app, work1);
                                    }
                                }

                                // lwork keeps this swing's damage while the extra hits below
                                // overwrite btl_damage_point. It is put back after them.
                                lwork = app.btl_damage_point;
                                // Extra hits fire only on the first swing, and only when damage
                                // landed or the target has flg2 bit 0x00010000.
                                if ((app.btl_damage_point != 0) || ((app.btl_chr_flg2[work2] & 0x00010000) != 0))
                                {
                                    // The four extra hits fire only on swing 0, and are checked in
                                    // the order of slots 1, 2, 3 and 5. Slots 0 and 4 are not read
                                    // here.
                                    if (kaisuu == 0)
                                    {
                                        if (app.fa_tuika_dam_flg[1] != false)
                                        {
                                            draw_pos_add(app);
                                            // Each slot 1, 2 and 3 hit is twice the base damage,
                                            // passed through zoku_hosei_chk with 1, 2 or 4
                                            // respectively. Outside auto battle each one pushes
                                            // tmpc on by 10.
                                            app.btl_damage_point = btl_damage_get(app, work1, work2, 0, -1) * 2;
                                            app.btl_damage_point = damage_counter_stop(app, zoku_hosei_chk(app, work1, work2, app.btl_damage_point, 1), 0);
                                            // The value returned by this draw call is discarded,
                                            // so btl_damage_point keeps the damage_counter_stop
                                            // result used for the combo test.
                                            dam_draw_req_sub(app, work2, app.btl_damage_point * -1, tmpc + KEY_DIR_16, 0);
                                            if (app.btl_damage_point != 0)
                                            {
                                                skl_combo_num_add(app, work1);
                                            }
                                            if (app.btl_auto_flg == false)
                                            {
                                                // For example, with slots 1 and 3 set outside auto
                                                // battle, tmpc grows by 20. Slot 5 does not advance
                                                // tmpc.
                                                tmpc += 10;
                                            }
                                        }
                                        if (app.fa_tuika_dam_flg[2] != false)
                                        {
                                            draw_pos_add(app);
                                            app.btl_damage_point = btl_damage_get(app, work1, work2, 0, -1) * 2;
                                            app.btl_damage_point = damage_counter_stop(app, zoku_hosei_chk(app, work1, work2, app.btl_damage_point, 2), 0);
                                            dam_draw_req_sub(app, work2, app.btl_damage_point * -1, tmpc + KEY_DIR_16, 0);
                                            if (app.btl_damage_point != 0)
                                            {
                                                skl_combo_num_add(app, work1);
                                            }
                                            if (app.btl_auto_flg == false)
                                            {
                                                tmpc += 10;
                                            }
                                        }
                                        if (app.fa_tuika_dam_flg[3] != false)
                                        {
                                            draw_pos_add(app);
                                            app.btl_damage_point = btl_damage_get(app, work1, work2, 0, -1) * 2;
                                            app.btl_damage_point = damage_counter_stop(app, zoku_hosei_chk(app, work1, work2, app.btl_damage_point, 4), 0);
                                            dam_draw_req_sub(app, work2, app.btl_damage_point * -1, tmpc + KEY_DIR_16, 0);
                                            if (app.btl_damage_point != 0)
                                            {
                                                skl_combo_num_add(app, work1);
                                            }
                                            if (app.btl_auto_flg == false)
                                            {
                                                tmpc += 10;
                                            }
                                        }
                                        if (app.fa_tuika_dam_flg[5] != false)
                                        {
                                            draw_pos_add(app);
                                            // skillIdxSta and btl_com_dat are set before the
                                            // damage and power lookups, and both of those lookups
                                            // read them.
                                            app.skillIdxSta = KEY_DIR_13;
                                            app.btl_com_dat = 2;
                                            // This is the only btl_damage_get call in the case
                                            // that passes 1 as its third argument. The others pass
                                            // 0.
                                            app.btl_damage_point = btl_damage_get(app, work1, work2, 1, -1);
                                            // Uses bskill_pw_get as a percentage: 300 damage at
                                            // 150 gives 450. btl_com_dat is set back to 1
                                            // afterwards, but skillIdxSta stays at KEY_DIR_13.
                                            app.btl_damage_point = app.btl_damage_point * bskill_pw_get(app, app.scr_hensu[1211 + work1], app.skillIdxSta, skill_data_tbl[app.skillIdxSta][7], 0) / 100;
                                            app.btl_damage_point = damage_counter_stop(app, app.btl_damage_point, 0);
                                            // Unlike slots 1 to 3, slot 5 adds no combo and leaves
                                            // tmpc unchanged.
                                            dam_draw_req_sub(app, work2, app.btl_damage_point * -1, tmpc + KEY_DIR_16, 0);
                                            app.btl_com_dat = 1;
                                        }
                                    }
                                }
                                // The restored value is this swing's drawn damage, so the later
                                // checks see the main hit and not the last extra hit.
                                app.btl_damage_point = lwork;
                                // draw_pos_add moves the draw position once more after the main
                                // hit and any extra hits.
                                draw_pos_add(app);
                            }

                            // This block runs only when btl_com_dat is 1 and all_damage_point is
                            // not 0. The instant-kill and normal paths both reach it.
                            if (app.btl_com_dat == 1 && app.all_damage_point != 0)
                            {
                                // tmpv here is effect KEY_DIR_ASTER. Its value 1 or anything else
                                // picks the range of added hits.
                                tmpv = soubi_kouka_chk(app, work1, KEY_DIR_ASTER);
                                if (tmpv != 0)
                                {
                                    if (tmpv == 1)
                                    {
                                        // Equipment value 1 adds 3 to KEY_DIR_14 + 2 hits; any
                                        // other value adds 3 to KEY_DIR_24 + 2. Both combo
                                        // counters are then capped at 999.
                                        work3 = srnd(app) % KEY_DIR_14 + 3;
                                    }
                                    else
                                    {
                                        // For a non-negative srnd result, this gives a value from
                                        // 3 up to KEY_DIR_24 + 2.
                                        work3 = srnd(app) % KEY_DIR_24 + 3;
                                    }

                                    // Both combo counters receive the same work3 and are capped
                                    // separately. For example, 995 plus 10 becomes 999.
                                    app.skl_combo_draw_num_sub += (short)work3;
                                    app.skl_combo_num += (short)work3;

                                    if (app.skl_combo_num > 999)
                                    {
                                        app.skl_combo_num = 999;
                                    }
                                    if (app.skl_combo_draw_num_sub > 999)
                                    {
                                        app.skl_combo_draw_num_sub = 999;
                                    }

                                    // total_hit_add receives the uncapped work3, even when the
                                    // combo counters were clipped at 999.
                                    total_hit_add(app, work3);

                                    // The log line joins the name at
                                    // item_nam_tbl[kouka_hatudou_soubi] with text no1166.
                                    btl_msg_log_set2(app, item_nam_tbl[app.kouka_hatudou_soubi] + GTEXT.TEXT.no1166, KEY_DIR_ANA_ALL);

                                    app.attack_hit_flg = true;

                                    app.skl_combo_num_flg = true;
                                }

                                // Defenders with def -1 skip the stat downs, the damage share and
                                // efe_pos_set, but still reach the drain, stun and count effects.
                                if (app.btl_chr_def[work2] != -1)
                                {
                                    k = -25;
                                    if ((app.btl_esc_flg == false) && (work2 >= app.btl_ply_max))
                                    {
                                        k = -25;
                                    }

                                    if (work1 < app.btl_ply_max)
                                    {
                                        // Effect 95 lowers all stats by tmpv, with 100 as the next
                                        // argument and offset tmpc + 2.
                                        tmpv = soubi_kouka_chk(app, work1, 95);
                                        if (tmpv != 0)
                                        {
                                            // Each stat change returns a count, and tmpc grows by
                                            // count × KEY_DIR_2 so later draws queue after the
                                            // change effects.
                                            tmpc += para_all_down_set(app, work2, tmpv, 100, tmpc + 2, 0, 0) * KEY_DIR_2;
                                        }
                                        tmpv = soubi_kouka_chk(app, work1, KEY_DIR_24);
                                        if (tmpv != 0)
                                        {
                                            // tmpc grows after each of the three calls, so each
                                            // offset includes the earlier counts. For example,
                                            // counts of 1 with KEY_DIR_2 equal to 4 push tmpc on
                                            // by 4 each time.
                                            tmpc += para_chg_dat_set(app, work2, tmpv * -1, tmpc + 2, 7, 7, 5, KEY_DIR_4, k, 0) * KEY_DIR_2;
                                            tmpc += para_chg_dat_set(app, work2, tmpv * -1, tmpc + 2 + KEY_DIR_2, 6, 5, 5, KEY_DIR_3, k, 0) * KEY_DIR_2;
                                            tmpc += para_chg_dat_set(app, work2, tmpv * -1, tmpc + 2 + KEY_DIR_18, 4, 5, 5, KEY_DIR_1, k, 0) * KEY_DIR_2;
                                        }

                                        // Effects 277–280, 287 and 294 are active only while the
                                        // attacker has flg2 bit 0x04000000.
                                        if ((app.btl_chr_flg2[work1] & 0x04000000) != 0)
                                        {
                                            // Effects 277 to 280 each apply one negated stat
                                            // change at offset tmpc + 2, pushing tmpc on by the
                                            // count returned.
                                            tmpv = soubi_kouka_chk(app, work1, 277);
                                            if (tmpv != 0)
                                            {
                                                tmpc += para_chg_dat_set(app, work2, tmpv * -1, tmpc + 2, 5, 5, 5, KEY_DIR_2, k, 0) * KEY_DIR_2;
                                            }
                                            tmpv = soubi_kouka_chk(app, work1, 278);
                                            if (tmpv != 0)
                                            {
                                                tmpc += para_chg_dat_set(app, work2, tmpv * -1, tmpc + 2, 6, 5, 5, KEY_DIR_3, k, 0) * KEY_DIR_2;
                                            }
                                            tmpv = soubi_kouka_chk(app, work1, 279);
                                            if (tmpv != 0)
                                            {
                                                tmpc += para_chg_dat_set(app, work2, tmpv * -1, tmpc + 2, 7, 5, 5, KEY_DIR_4, k, 0) * KEY_DIR_2;
                                            }
                                            tmpv = soubi_kouka_chk(app, work1, 280);
                                            if (tmpv != 0)
                                            {
                                                tmpc += para_chg_dat_set(app, work2, tmpv * -1, tmpc + 2, 4, 5, 5, KEY_DIR_1, k, 0) * KEY_DIR_2;
                                            }

                                            tmpv = soubi_kouka_chk(app, work1, 287);
                                            if (tmpv != 0)
                                            {
                                                // Effect 287 calls kyoutuu_stat_set with type 9 and
                                                // tmpv as its value on the defender.
                                                kyoutuu_stat_set(app, work2, 9, 0, tmpv, 0, 0);
                                            }

                                            tmpv = soubi_kouka_chk(app, work1, 294);
                                            if (tmpv != 0)
                                            {
                                                // Spread tmpv percent of this swing's damage over
                                                // the living count, at least 1: 900 damage at 20
                                                // gives 180, and 3 living gives 60 each.
                                                // living_chr_get(app, 0) must not return 0, or the
                                                // long division throws.
                                                lwork = app.all_damage_point * tmpv / 100 / living_chr_get(app, 0);
                                                if (lwork <= 0)
                                                {
                                                    lwork = 1;
                                                }
                                                // The loop runs over party slots 0 to btl_ply_max -
                                                // 1 and heals only those whose btl_chr_hp_write is
                                                // above 0, through btl_main_chr_get.
                                                for (i = 0; i < app.btl_ply_max; i++)
                                                {
                                                    if (app.btl_chr_hp_write[i] > 0)
                                                    {
                                                        // The offset grows with kaisuu by KEY_DIR_4, so
                                                        // later swings queue their shares further back.
                                                        dam_draw_req(app, btl_main_chr_get(app, i), lwork, 0, KEY_DIR_14, tmpc + 2 + kaisuu * KEY_DIR_4);
                                                    }
                                                }
                                                // tmpc advances once per share, not once per party
                                                // member healed.
                                                tmpc += KEY_DIR_4;
                                            }
                                        }

                                        // efe_pos_set runs for every player attacker against a
                                        // defender whose def is not -1, whether or not any effect
                                        // fired.
                                        efe_pos_set(app, work2, 0);
                                    }
                                }
                                tmpv = soubi_kouka_chk(app, work1, 3);
                                if (tmpv != 0)
                                {
                                    // Effect 3 returns tmpv percent of the damage to the attacker,
                                    // at least 1: 500 damage at 10 gives 50. The value is passed
                                    // positive, like the item heal amounts.
                                    lwork = app.all_damage_point * tmpv / 100;
                                    if (lwork <= 0)
                                    {
                                        lwork = 1;
                                    }
                                    // The drain heal goes to btl_main_chr_get(work1), with the
                                    // same offset formula as the damage share.
                                    dam_draw_req(app, btl_main_chr_get(app, work1), lwork, 0, KEY_DIR_14, tmpc + 2 + kaisuu * KEY_DIR_4);
                                    tmpc += KEY_DIR_4;
                                }

                                // Effect 14 is read first and may be replaced in the next test.
                                tmpv = soubi_kouka_chk(app, work1, 14);
                                if ((work2 >= app.btl_ply_max) && ((app.btl_chr_flg2[work2] & 0x80000000) != 0))
                                {
                                    // Against enemies with flg2 bit 0x80000000, effect 180
                                    // replaces effect 14 rather than adding to it.
                                    tmpv = soubi_kouka_chk(app, work1, 180);
                                }
                                if (tmpv != 0)
                                {
                                    if ((work2 < app.btl_ply_max) || ((app.btl_emy_no[work2 - app.btl_ply_max] != 999) && (app.btl_emy_no[work2 - app.btl_ply_max] != 999) && (app.btl_emy_no[work2 - app.btl_ply_max] != 999) && (app.btl_emy_no[work2 - app.btl_ply_max] != 999)))
                                    {
                                        // Adds tmpv percent of a full stun time to the target's
                                        // queue counter. With a full time of 1000 and tmpv 30 that
                                        // is 300, halved to 150 for enemies when btl_esc_flg is
                                        // false. The counter never exceeds one full stun time.
                                        work3 = app.btl_act_stn_time * KEY_DIR_26 * tmpv / 100;
                                        if ((work2 >= app.btl_ply_max) && (app.btl_esc_flg == false))
                                        {
                                            work3 /= 2;
                                        }
                                        // For example, a counter of 900 plus 300 gives 1200, which
                                        // is clipped to a full time of 1000.
                                        app.btl_act_que_time_cnt[work2] += work3;
                                        if (app.btl_act_que_time_cnt[work2] >= app.btl_act_stn_time * KEY_DIR_26)
                                        {
                                            app.btl_act_que_time_cnt[work2] = app.btl_act_stn_time * KEY_DIR_26;
                                        }
                                        // The log message is written only when a stun amount was
                                        // added, whatever its size.
                                        btl_msg_log_set(app, GTEXT.TEXT.no1167, GTEXT.TEXT.no1168, KEY_DIR_31);
                                    }
                                }
                                // chk_status is a percent chance, set to 0 after an instant kill
                                // so no count effect follows it.
                                if (srnd(app) % 100 < chk_status)
                                {
                                    // The count effect needs btl_esc_flg to be set or a player
                                    // defender, and the defender must not have flg bit 0x04000000.
                                    if ((app.btl_esc_flg != false) || (work2 < app.btl_ply_max))
                                    {
                                        if ((app.btl_chr_flg[work2] & 0x04000000) == 0)
                                        {
                                            tmpv = soubi_kouka_chk(app, work1, KEY_DIR_26);
                                            if (tmpv != 0)
                                            {
                                                // dcount_dat_set receives effect KEY_DIR_26's value
                                                // as its amount.
                                                dcount_dat_set(app, work2, tmpv, 0, 0);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Hits of 0 or less are still drawn; enemy attackers draw KEY_DIR_16
                            // later.
                            if (work1 < app.btl_ply_max)
                            {
                                // This branch also draws swings that were zeroed by a miss. For
                                // example, a 0 is passed as 0 and drawn.
                                app.btl_damage_point = dam_draw_req_sub(app, work2, app.btl_damage_point * -1, tmpc, j);
                            }
                            else
                            {
                                app.btl_damage_point = dam_draw_req_sub(app, work2, app.btl_damage_point * -1, tmpc + KEY_DIR_16, j);
                            }
                            // tmpc advances even for zero draws, so later draws still queue after
                            // this one.
                            tmpc += KEY_DIR_4;
                            app.btl_damage_point *= -1;
                            app.all_damage_point = app.btl_damage_point;
                        }

                        // Every swing but the last rolls the hit again for the next swing.
                        if ((kaisuu + 1) < atk_max)
                        {
                            // The next swing's hit is rolled here, and attack_hit_flg is copied
                            // into nor_atk_hit_flg for the defender so the next hit test reads it.
                            atk_hit_chk(app, work1, work2, 1);
                            app.nor_atk_hit_flg[work2] = app.attack_hit_flg;
                        }

                        // Bit 256 is dropped after each swing unless the attacker has flg2 bit
                        // 0x00020200.
                        if ((app.btl_chr_flg2[work1] & 0x00020200) == 0)
                        {
                            // Bit 256 is dropped after each swing unless flg2 0x00020200 protects
                            // it.
                            app.other_flg &= ~(256);
                        }
                    }

                    // Added once per attack after all swings, capped at 200.
                    tmpv = soubi_kouka_chk(app, work1, 250);
                    if (tmpv != 0)
                    {
                        // For example, 190 plus 20 gives 210, which is clipped to 200.
                        app.a_dam_jojo_up += (short)tmpv;
                        if (app.a_dam_jojo_up > 200)
                        {
                            app.a_dam_jojo_up = 200;
                        }
                    }
                    if (app.btl_chr_hp[work2] > 0)
                    {
                        // A player hit that got through on a target still alive with def not -1
                        // clears attack_hit_flg.
                        if ((is_calc_miss != false) && (app.btl_chr_def[work2] != -1) && (work1 < app.btl_ply_max))
                        {
                            app.attack_hit_flg = false;
                        }
                        // For a surviving target the draw position is reset here. It may then be
                        // set to 1 if the animation is still running.
                        app.dam_draw_position = 0;
                    }

                    // While the animation still runs the hit is rolled again. Otherwise a player
                    // attacker with flg2 bit 0x00080000 triggers renkei_dam_set.
                    if (app.btlaniTime != 0) {
                        // With the animation still running, the draw position is set to 1 and the
                        // hit is rolled again for the next call.
                        app.dam_draw_position = 1;
                        atk_hit_chk(app, work1, work2, 1);
                        app.nor_atk_hit_flg[work2] = app.attack_hit_flg;
                    } else if (work1 < app.btl_ply_max && (app.btl_chr_flg2[work1] & 0x00080000) != 0 && app.btlaniTime == 0) {
                        // renkei_dam_set takes the defender first and the attacker second.
                        renkei_dam_set(app, work2, work1);
                    }

                    // The defender is kept as Attack_Target, which the counter-mode check above
                    // compares against. selUse takes the enemy slot only for enemy defenders.
                    app.Attack_Target = (short)work2;

                    if (work2 >= app.btl_ply_max) {
                        // selUse is left unchanged when the defender is a player.
                        app.selUse = work2 - app.btl_ply_max;
                    }
                }

                if ((app.btlaniTime == 0))
                {
                    // The KEY_DIR_SC_DN effect never sets dam_ani_time, even when its hit lands.
                    if ((app.btl_effect != KEY_DIR_SC_DN) && (app.nor_atk_hit_flg[work2] != false))
                    {
                        // dam_ani_time is set only when the hit landed and the effect is not
                        // KEY_DIR_SC_DN.
                        app.dam_ani_time = 8;
                    }

                    // While btlaniTime is not 0, btl_pha is left as it is in this call.
                    app.btl_pha = KEY_DIR_18;
                }
                // A counter that does not match btl_counter_use_idx has already returned, so it
                // never reaches this break.
                break;
        }
    }
}
