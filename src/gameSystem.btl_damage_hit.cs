public partial class gameSystem {

    /// <summary>
    /// jskill_chk reads this list by the same index as mon_taisei_set, so entry n here is the
    /// resistance for entry n there. It needs at least as many entries as mon_taisei_set, and its
    /// length also bounds the random picks in jskill_chk.
    /// </summary>
    private int[] stat_taisei_darw_list = { };	// resistance flags (btl_chr_flg3) a monster flag gives (plainest: none)

    private int[] mon_taisei_set = { };	// the monster flags (monster_dat_tbl[20]) of those resistances

    /// <summary>
    /// Each row is read as [0] the hit's element, [1] the target element that raises damage by a
    /// quarter, and [2] the target element that lowers it by a quarter.
    /// </summary>
    private sbyte[][] zoku_pw_chk = { };	// element pairs (the hit's, the target's) that strengthen a hit (plainest: none)

    /// <summary>
    /// Sets the start-of-battle traits of one fighter while jskl_set_flg is true. A party member
    /// gets a count of 3 to 5 through dcount_dat_set from equip effect 84, and a btl_mini_dat_set
    /// call from effect 203. A monster gets flags from its monster_dat_tbl entry, a count of 2 or
    /// 3, and random resistances. With a nonzero mode, a fresh battle stores its random results per
    /// fighter and per slot num2, and a retry reads them back, so a retried battle repeats the same
    /// rolls.
    /// </summary>
    private void jskill_chk(gameSystem.GameLib app, int idx, int mode = 0)
    {
        int num;
        int num2 = 0;
        if (app.mayose_btl_flg)
        {
            // num2 is the slot for the saved rolls: mayose_btl_chk in a mayose battle, 0
            // otherwise.
            num2 = app.mayose_btl_chk;
        }
        app.jskl_set_flg = true;
        if (idx < (int)app.btl_ply_max)
        {
            if (this.soubi_kouka_chk_sub(app, idx, 84, 1) != 0)
            {
                // E.g. srnd giving 7 makes 3 + 7 % 3 = 4.
                num = 3 + srnd(app) % 3;
                if (mode != 0)
                {
                    // A fresh roll is stored when the battle is no retry and either it is not a
                    // mayose retry or mayose_btl_chk_keep is below mayose_btl_chk. Any other case
                    // reuses the stored count.
                    if (app.btl_retry_flg == 0 && (!app.mayose_btl_retry_flg || (int)app.mayose_btl_chk_keep < (int)app.mayose_btl_chk))
                    {
                        app.btl_keep_d_count[idx, num2] = (sbyte)num;
                    }
                    else
                    {
                        num = (int)app.btl_keep_d_count[idx, num2];
                    }
                }
                this.dcount_dat_set(app, idx, num, 0, 1);
            }
            if (this.soubi_kouka_chk_sub(app, idx, 203, 1) != 0)
            {
                this.btl_mini_dat_set(app, idx, 1);
            }
        }
        else
        {
            // Monster rows start at fighter index btl_ply_max, so fighter idx reads
            // monster_dat_tbl[idx - btl_ply_max].
            if ((app.monster_dat_tbl[idx - app.btl_ply_max][gameSystem.KEY_DIR_6] & gameSystem.KEY_DIR_2) != 0)
            {
                app.btl_chr_flg2[idx] |= 262144;
            }
            if ((app.monster_dat_tbl[idx - app.btl_ply_max][gameSystem.KEY_DIR_6] & gameSystem.KEY_DIR_18) != 0)
            {
                app.btl_chr_flg[idx] |= 8192;
                // This flag and the next one also set status counter 7 with 99 and 99 through
                // stat_counter_set.
                this.stat_counter_set(app, idx, 7, 99, 99);
            }
            if ((app.monster_dat_tbl[idx - app.btl_ply_max][gameSystem.KEY_DIR_6] & gameSystem.USER_KEY_BUTTON_MAX) != 0)
            {
                app.btl_chr_flg[idx] |= 536870912;
                this.stat_counter_set(app, idx, 7, 99, 99);
            }
            if ((app.btl_chr_flg2[idx] & -2147483648) != 0)
            {
                // E.g. srnd giving 5 makes 2 + 5 % 2 = 3.
                num = 2 + srnd(app) % 2;
                if (mode != 0)
                {
                    if (app.btl_retry_flg == 0 && (!app.mayose_btl_retry_flg || (int)app.mayose_btl_chk_keep < (int)app.mayose_btl_chk))
                    {
                        app.btl_keep_d_count[idx, num2] = (sbyte)num;
                    }
                    else
                    {
                        num = (int)app.btl_keep_d_count[idx, num2];
                    }
                }
                this.dcount_dat_set(app, idx, num, 0, 1);
            }
            if ((app.btl_chr_flg2[idx] & 4194304) != 0)
            {
                // Same fresh-or-retry rule as the counts: fresh rolls are stored in
                // kp_btl_chr_flg3, and a retry copies the stored word back whole.
                if (app.btl_retry_flg == 0 && (!app.mayose_btl_retry_flg || (int)app.mayose_btl_chk_keep < (int)app.mayose_btl_chk))
                {
                    int[] array = new int[2];
                    int length = this.stat_taisei_darw_list.Length;
                    // Two independent picks are made. Picks 0 and 2 set the same bit (8192), as do
                    // 1 and 3 (4096) and 4 and 6 (268435456). Pick 5 sets 1073741824, and a pick
                    // of 7 or more sets nothing, so two picks can yield no bit, one bit or two.
                    array[0] = srnd(app) % length;
                    array[1] = srnd(app) % length;
                    num = 0;
                    while (num < 2)
                    {
                        if (array[num] == 0)
                        {
                            app.btl_chr_flg3[idx] |= 8192;
                        }
                        else if (array[num] == 1)
                        {
                            app.btl_chr_flg3[idx] |= 4096;
                        }
                        else if (array[num] == 2)
                        {
                            app.btl_chr_flg3[idx] |= 8192;
                        }
                        else if (array[num] == 3)
                        {
                            app.btl_chr_flg3[idx] |= 4096;
                        }
                        else if (array[num] == 4)
                        {
                            app.btl_chr_flg3[idx] |= 268435456;
                        }
                        else if (array[num] == 5)
                        {
                            app.btl_chr_flg3[idx] |= 1073741824;
                        }
                        else if (array[num] == 6)
                        {
                            app.btl_chr_flg3[idx] |= 268435456;
                        }
                        num++;
                    }
                    // The whole btl_chr_flg3 word is saved, including bits set before this step.
                    app.kp_btl_chr_flg3[idx, num2] = app.btl_chr_flg3[idx];
                }
                else
                {
                    app.btl_chr_flg3[idx] = app.kp_btl_chr_flg3[idx, num2];
                }
            }
            // For each bit of mon_taisei_set found in the monster's data, the resistance at the
            // same index is added. This runs on retries too, so it adds to the restored flags.
            int num3 = this.mon_taisei_set.Length;
            num = 0;
            while (num < num3)
            {
                if ((app.monster_dat_tbl[idx - app.btl_ply_max][gameSystem.KEY_DIR_6] & this.mon_taisei_set[num]) != 0)
                {
                    app.btl_chr_flg3[idx] |= this.stat_taisei_darw_list[num];
                }
                num++;
            }
        }
        app.jskl_set_flg = false;
    }

    /// <summary>
    /// Returns the damage one hit from use_idx does to target_idx. Skill kinds in
    /// skill_data_tbl[skillIdxSta][8] with their own rules return early. Otherwise the base is
    /// power squared over defense: physical (mode 0) uses str+atk2 over def+def2, magic uses
    /// mnd+mnd2 over mdef+mdef2. E.g. 100 against 50 gives 200. The base then passes
    /// add_para_hosei_dam_get, the party-on-party cut, element, critical and a ±10% roll, the
    /// flag-1 cut, and damage_counter_stop.
    /// </summary>
    private long btl_damage_get(gameSystem.GameLib app, int use_idx, int target_idx, int mode, int nakama_idx = -1)
    {
        int num = app.btl_chr_def[target_idx] + app.btl_chr_def2[target_idx];
        int num2 = app.btl_chr_mnd[use_idx] + app.btl_chr_mnd2[use_idx];
        int num3 = app.btl_chr_mdef[target_idx] + app.btl_chr_mdef2[target_idx];
        int num4 = 0;
        int num5 = 0;
        long num6 = 0L;
        num5 = app.btl_chr_str[use_idx] + app.btl_chr_atk2[use_idx];
        if ((app.btl_chr_flg2[use_idx] & gameSystem.SYS_KEY_BUTTON_ON) != 0)
        {
            // With that flag, physical power grows by 40%: 100 becomes 140.
            num5 += num5 * 4 / 10;
        }
        // Kind 117 adds magic power scaled by column 11 as a percent, so mnd 80 at 50 adds 40.
        if ((int)this.skill_data_tbl[app.skillIdxSta][8] == 117)
        {
            num5 += num2 * (int)this.skill_data_tbl[app.skillIdxSta][11] / 100;
        }
        // For commands 9 and 2 with a skill index of 68 or more, the caller's mode is replaced. It
        // becomes magic when column 9 is 118, the KEY_DIR_SC_UP column is -9 or the command is 2,
        // and physical otherwise.
        if (app.btl_com_dat == 9 || app.btl_com_dat == 2)
        {
            if (app.skillIdxSta >= 68)
            {
                mode = 0;
                if ((int)this.skill_data_tbl[app.skillIdxSta][9] == 118 || (int)this.skill_data_tbl[app.skillIdxSta][gameSystem.KEY_DIR_SC_UP] == -9 || app.btl_com_dat == 2)
                {
                    mode = 1;
                }
            }
        }
        if (mode == 0)
        {
            // A defense of -1 or lower takes a separate path: either num becomes 125 so the
            // division below can go on, or the hit ends here.
            if (app.btl_chr_def[target_idx] <= -1)
            {
                if (app.btl_com_dat == 1)
                {
                    // On command 1, a nonzero KEY_DIR_SHARP equip value is returned as the whole
                    // damage.
                    num6 = this.soubi_kouka_chk(app, use_idx, gameSystem.KEY_DIR_SHARP);
                    if (num6 != 0L)
                    {
                        return num6;
                    }
                }
                if ((app.other_flg & gameSystem.SYS_KEY_BUTTON_ON) == 0 && !app.renkei_atk_clr_flg[use_idx] && !app.nor_atk_cri_flg[target_idx] && !app.atk_critical_flg && this.soubi_kouka_chk(app, use_idx, 112) == 0)
                {
                    // Kind 235 goes on with defense 125, and kind 79 returns column 11 as fixed
                    // damage. Any other kind deals 1 with a 30% chance, or 0 with attack_hit_flg
                    // cleared; equip effect 67 on command 1 makes the result 1. A critical in any
                    // of its forms skips all this and goes on with 125.
                    if ((int)this.skill_data_tbl[app.skillIdxSta][8] == 235)
                    {
                        num = 125;
                    }
                    else
                    {
                        if ((int)this.skill_data_tbl[app.skillIdxSta][8] == 79)
                        {
                            num6 = (long)((int)this.skill_data_tbl[app.skillIdxSta][11]);
                            return num6;
                        }
                        num4 = 1;
                        if (srnd(app) % 100 < 70)
                        {
                            app.attack_hit_flg = false;
                            num4 = 0;
                        }
                        if (app.btl_com_dat == 1 && this.soubi_kouka_chk(app, use_idx, 67) != 0)
                        {
                            num4 = 1;
                        }
                        return (long)num4;
                    }
                }
                else
                {
                    num = 125;
                }
            }
        }
        else if (app.btl_chr_def[target_idx] == -1 && this.soubi_kouka_chk(app, use_idx, 112) == 0 && !app.atk_critical_flg)
        {
            num4 = 1;
            if (srnd(app) % 100 < 70)
            {
                app.attack_hit_flg = false;
                num4 = 0;
            }
            return (long)num4;
        }
        // Kind KEY_DIR_24 acts only when btl_esc_flg is set or the target is a party member;
        // otherwise it falls through to the checks below. Damage is a percent of the target's
        // btl_chr_hp_write, so 800 at 25 gives 200. A party user whose scr_hensu[1211 + use_idx]
        // is 4 or more uses the KEY_DIR_SC_UP column instead.
        if ((int)this.skill_data_tbl[app.skillIdxSta][8] == gameSystem.KEY_DIR_24)
        {
            if (app.btl_esc_flg || target_idx < app.btl_ply_max)
            {
                long num7 = (long)((int)this.skill_data_tbl[app.skillIdxSta][11]);
                if (use_idx < app.btl_ply_max && (int)app.scr_hensu[1211 + use_idx] >= 4)
                {
                    num7 = (long)((int)this.skill_data_tbl[app.skillIdxSta][gameSystem.KEY_DIR_SC_UP]);
                }
                int num8 = app.btl_chr_hp_write[target_idx];
                num7 = (long)num8 * num7 / 100L;
                num7 = this.damage_counter_stop(app, num7, 0);
                // A party target with flag 1 takes half when btl_flg_chk returns 1 and a quarter
                // otherwise; the same cut recurs below.
                if ((app.btl_chr_flg[target_idx] & 1) != 0 && target_idx < app.btl_ply_max)
                {
                    if (this.btl_flg_chk(app, target_idx, 1, 0) == 1)
                    {
                        num7 /= 2L;
                    }
                    else
                    {
                        num7 /= 4L;
                    }
                }
                return num7;
            }
        }
        // Kind 291 scales column 11 by all_hit_count: 50 over 6 hits gives 300.
        if ((int)this.skill_data_tbl[app.skillIdxSta][8] == 291)
        {
            long num9 = (long)((int)this.skill_data_tbl[app.skillIdxSta][11]);
            num9 = (long)app.all_hit_count * num9;
            num9 = this.damage_counter_stop(app, num9, 0);
            if ((app.btl_chr_flg[target_idx] & 1) != 0 && target_idx < app.btl_ply_max)
            {
                if (this.btl_flg_chk(app, target_idx, 1, 0) == 1)
                {
                    num9 /= 2L;
                }
                else
                {
                    num9 /= 4L;
                }
            }
            return num9;
        }
        // Returns the user's own btl_chr_hp_write with no other change.
        if ((int)this.skill_data_tbl[app.skillIdxSta][8] == gameSystem.KEY_DIR_ANA_ALL2)
        {
            return (long)app.btl_chr_hp_write[use_idx];
        }
        // Kind KEY_DIR_30 deals a fixed amount chosen by column 11. For value 3, scr_flg[140] also
        // decides: 0 gives 99999, 1 gives 200000, 2 gives 999999 and anything else 2000000. A
        // target with flag 1 gets that amount divided by KEY_DIR_6.
        if ((int)this.skill_data_tbl[app.skillIdxSta][8] == gameSystem.KEY_DIR_30)
        {
            int num10 = 1;
            if ((app.btl_chr_flg[target_idx] & 1) != 0)
            {
                num10 = gameSystem.KEY_DIR_6;
            }
            app.dam_limit_flg = true;
            if ((int)this.skill_data_tbl[app.skillIdxSta][11] == 0)
            {
                return (long)(9999 / num10);
            }
            if ((int)this.skill_data_tbl[app.skillIdxSta][11] == 2)
            {
                return (long)(99999 / num10);
            }
            if ((int)this.skill_data_tbl[app.skillIdxSta][11] == 3)
            {
                if ((int)app.scr_flg[140] == 0)
                {
                    return (long)(99999 / num10);
                }
                if ((int)app.scr_flg[140] == 1)
                {
                    return (long)(200000 / num10);
                }
                if ((int)app.scr_flg[140] == 2)
                {
                    return (long)(999999 / num10);
                }
                return (long)(2000000 / num10);
            }
            else
            {
                return (long)(99999 / num10);
            }
        }
        // srnd is drawn only for kind 70. On success the damage is the target's hp less one,
        // leaving it at 1. The log message is skipped when the chance is 100.
        if ((int)this.skill_data_tbl[app.skillIdxSta][8] == 70 && srnd(app) % 100 < (int)this.skill_data_tbl[app.skillIdxSta][11] && (app.btl_esc_flg || target_idx < app.btl_ply_max))
        {
            app.dam_limit_flg = true;
            app.hinshi_hit_flg = true;
            num4 = (int)(app.btl_chr_hp_write[target_idx] - 1);
            if ((int)this.skill_data_tbl[app.skillIdxSta][11] != 100)
            {
                this.btl_msg_log_set(app, GTEXT.TEXT.no1271, GTEXT.TEXT.no1272, 60);
            }
            return (long)num4;
        }
        app.dam_limit_flg = true;
        if (mode != 0)
        {
            // E.g. mnd total 120 against mdef total 60 gives 120*120/60 = 240.
            num6 = (long)(num2 * num2 / num3);
            num6 = this.add_para_hosei_dam_get(app, use_idx, target_idx, num6, mode);
        }
        else
        {
            num6 = (long)(num5 * num5 / num);
            num6 = this.add_para_hosei_dam_get(app, use_idx, target_idx, num6, mode);
        }
        // A party member hitting a party member deals a quarter of the base.
        if (use_idx < app.btl_ply_max)
        {
            if (target_idx < app.btl_ply_max)
            {
                num6 /= 4L;
            }
        }
        // Element applies to commands 9 and 2 and to magic. A monster using a command-9 skill with
        // its own btl_mst_zoku replaces the skill's element with one bit, so zoku 3 gives 1 << 2 =
        // 4.
        if (app.btl_com_dat == 9 || app.btl_com_dat == 2 || mode != 0)
        {
            int num11 = (int)this.skill_data_tbl[app.skillIdxSta][1];
            if (use_idx >= app.btl_ply_max && this.btl_com_dat_get(app, (int)app.skillIdxSta) == 9 && app.btl_mst_zoku[use_idx - app.btl_ply_max] != 0)
            {
                num11 = 1 << (int)(app.btl_mst_zoku[use_idx - app.btl_ply_max] - 1);
            }
            num6 = this.zoku_hosei_chk(app, use_idx, target_idx, num6, num11);
        }
        // A critical comes from the other_flg bit, the chain or normal-attack critical flags, or
        // atk_critical_flg.
        if ((app.other_flg & gameSystem.SYS_KEY_BUTTON_ON) != 0 || app.renkei_atk_clr_flg[use_idx] || app.nor_atk_cri_flg[target_idx] || app.atk_critical_flg)
        {
            int num12 = 0;
            if ((int)this.skill_data_tbl[app.skillIdxSta][8] == 258)
            {
                num12 = gameSystem.KEY_DIR_ANA_ALL;
            }
            // Equip effect 186 sets the critical bonus percent; without it KEY_DIR_ANA_ALL is
            // used, and kind 258 adds KEY_DIR_ANA_ALL more. With effect 186 at 50, 200 becomes
            // 300.
            num4 = (int)this.soubi_kouka_chk(app, use_idx, 186);
            if (num4 != 0)
            {
                num6 += num6 * (long)(num4 + num12) / 100L;
            }
            else
            {
                num6 += num6 * (long)(gameSystem.KEY_DIR_ANA_ALL + num12) / 100L;
            }
            // The spread is up to num6/10 either way: for 300, srnd % 61 - 30 adds from -30 to 30
            // for non-negative draws.
            num6 += srnd(app) % (num6 / 10L * 2L + 1L) - num6 / 10L;
            // The damage draw request is made for command 1, or for a skill whose columns 3 and 2
            // match none of the listed values.
            if (app.btl_com_dat == 1 || ((int)this.skill_data_tbl[app.skillIdxSta][3] != gameSystem.KEY_DIR_SC_DN && (int)this.skill_data_tbl[app.skillIdxSta][3] != gameSystem.KEY_DIR_1 && (int)this.skill_data_tbl[app.skillIdxSta][3] != 11 && (int)this.skill_data_tbl[app.skillIdxSta][3] != 8 && (int)this.skill_data_tbl[app.skillIdxSta][3] != 6 && (int)this.skill_data_tbl[app.skillIdxSta][2] != 2 && (int)this.skill_data_tbl[app.skillIdxSta][2] != 1))
            {
                this.dam_draw_req(app, target_idx, 0L, 3, 8, 0);
            }
        }
        else
        {
            num6 += srnd(app) % (num6 / 10L * 2L + 1L) - num6 / 10L;
        }
        // Shifting by 1 or 2 is the same half or quarter cut as on the skill paths: 300 becomes
        // 150 or 75.
        if ((app.btl_chr_flg[target_idx] & 1) != 0 && target_idx < app.btl_ply_max)
        {
            if (this.btl_flg_chk(app, target_idx, 1, 0) == 1)
            {
                num6 >>= 1;
            }
            else
            {
                num6 >>= 2;
            }
        }
        // Every normal path ends here. Of the early returns, only KEY_DIR_24 and 291 also pass
        // damage_counter_stop.
        num6 = this.damage_counter_stop(app, num6, 0);
        return num6;
    }

    /// <summary>
    /// Adjusts damage by element; zoku 0 leaves it unchanged. Each row whose [0] equals zoku
    /// compares target_zoku_get with [1] to add a quarter and with [2] to take a quarter away. The
    /// quarter always comes from the incoming damage kept in damage2, so matches do not compound:
    /// 400 with one raising row gives 500, with two gives 600.
    /// </summary>
    private long zoku_hosei_chk(gameSystem.GameLib app, int use_idx, int target_idx, long damage, int zoku)
    {
        if (zoku != 0)
        {
            long damage2 = damage;
            int num = (int)this.zoku_pw_chk.Length;
            int i = 0;
            while (i < num)
            {
                if (zoku == (int)this.zoku_pw_chk[i][0])
                {
                    int num2 = this.target_zoku_get(app, target_idx);
                    if (num2 == (int)this.zoku_pw_chk[i][1])
                    {
                        if (target_idx < app.btl_ply_max)
                        {
                            damage += damage2 / 4L;
                        }
                        else
                        {
                            damage += damage2 / 4L;
                        }
                    }
                    else if (num2 == (int)this.zoku_pw_chk[i][2])
                    {
                        if (target_idx < app.btl_ply_max)
                        {
                            damage -= damage2 / 4L;
                        }
                        else
                        {
                            damage -= damage2 / 4L;
                        }
                    }
                }
                i++;
            }
        }
        return damage;
    }

    /// <summary>
    /// Lets party members join a chain attack on tag and returns how many joined. act_idx -1 tries
    /// every party slot; otherwise only act_idx is tried. With mode 0 each candidate must pass the
    /// readiness checks and then either win a KEY_DIR_ANA_ALL% roll or have effect 108. Any nonzero
    /// mode takes candidates without checks or roll. other_flg and atk_btl_wait are restored before
    /// returning.
    /// </summary>
    private int renkei_set(gameSystem.GameLib app, int act_idx, int tag, int mode, int atk_chr_idx)
    {
        int num = 0;
        int num4 = 0;
        int num5 = (int)app.btl_ply_max;
        short other_flg = app.other_flg;
        sbyte atk_btl_wait = app.atk_btl_wait;
        if (act_idx != -1)
        {
            num4 = act_idx;
            num5 = num4 + 1;
        }
        for (int i = num4; i < num5; i++)
        {
            // Bit 524288 of btl_chr_flg2 is both tested here and set on joining, so a fighter
            // joins at most once while it stays set.
            if (mode != 0 || (this.act_chr_chk(app, i) == 0 && this.btl_chr_hp_get(app, i) > 0 && this.btl_stat_chk(app, i, 9216) == 0 && this.soubi_kouka_chk(app, i, 79) != 0 && this.btl_flg_chk(app, i, 1107296256, 2) == 0 && (app.btl_chr_flg2[i] & 524288) == 0 && tag != i && this.btl_vector_flg_chk(app, i) == 0 && (app.btl_chr_flg[i] & 17432580) == 0))
            {
                if (mode != 0 || srnd(app) % 100 < gameSystem.KEY_DIR_ANA_ALL || this.soubi_kouka_chk(app, i, 108) != 0)
                {
                    app.btl_chr_flg2[i] |= 524288;
                    app.other_flg &= -257;
                    // Mode 2 keeps atk_hit_chk from calling renkei_set again, since it tries a
                    // chain only with mode 0. The member's hit, critical and target are recorded
                    // from that call.
                    this.atk_hit_chk(app, i, tag, 2);
                    app.renkei_atk_hit_flg[i] = app.attack_hit_flg;
                    app.renkei_atk_clr_flg[i] = false;
                    if ((app.other_flg & gameSystem.SYS_KEY_BUTTON_ON) != 0)
                    {
                        app.renkei_atk_clr_flg[i] = true;
                    }
                    app.renkei_atk_chr_idx[i] = (sbyte)tag;
                    num++;
                }
            }
        }
        // other_flg is restored first, so the attacker's critical record below comes from its own
        // roll and not the last member's.
        app.other_flg = other_flg;
        app.attack_hit_flg = true;
        if (num != 0)
        {
            app.btl_chr_flg[atk_chr_idx] &= -3;
            app.btl_chr_flg2[atk_chr_idx] |= 524288;
            app.renkei_atk_clr_flg[atk_chr_idx] = false;
            if ((app.other_flg & gameSystem.SYS_KEY_BUTTON_ON) != 0)
            {
                app.renkei_atk_clr_flg[atk_chr_idx] = true;
            }
            if (mode == 0)
            {
                // The normal attack effect is made only for a chain that came from mode 0.
                app.battle_efe_idx = (short)this.btl_nor_atk_efe_set(app, atk_chr_idx, tag + 1, 0, UnityEngine.Vector3.zero, 0);
            }
            app.other_flg &= -257;
        }
        app.atk_btl_wait = atk_btl_wait;
        return num;
    }

    /// <summary>
    /// Sets atk_critical_flg with a percent chance that starts at 3. A party user adds 2 per count
    /// of item 390, equip effects 285, 304 and 236 under their flags, and KEY_DIR_11 against a
    /// target with bit 536870912. SYS_KEY_BUTTON_OFF on the user sets the chance to 100, and skill
    /// kinds SYS_KEY_BUTTON_ON and 257 add their columns. E.g. two counts of item 390 make 3 + 4 =
    /// 7, a 7% chance. A critical also starts a vibration of 6.
    /// </summary>
    private void skl_critical_chk(gameSystem.GameLib app, int idx, int tag)
    {
        int num = 3;
        app.atk_critical_flg = false;
        if (idx < app.btl_ply_max && (!app.bcombo_ply_flg2 || (int)app.koudou_use_idx >= (int)app.koudou_nyuuryoku_idx))
        {
            num += this.get_have_item_num(app, 390, 1) * 2;
            if ((app.btl_chr_flg2[idx] & 67108864) != 0)
            {
                num += (int)this.soubi_kouka_chk(app, idx, 285);
                if ((app.btl_chr_flg2[tag] & 134217728) != 0 || app.btl_chr_def[tag] <= -1)
                {
                    num += (int)this.soubi_kouka_chk(app, idx, 304);
                }
            }
            num += (int)this.soubi_kouka_chk(app, idx, 236);
            if ((app.btl_chr_flg2[tag] & 536870912) != 0)
            {
                num += gameSystem.KEY_DIR_11;
            }
        }
        if ((app.btl_chr_flg2[idx] & gameSystem.SYS_KEY_BUTTON_OFF) != 0)
        {
            num = 100;
        }
        if ((app.btl_chr_flg2[tag] & 134217728) != 0 || app.btl_chr_def[tag] <= -1)
        {
            if ((int)this.skill_data_tbl[app.skillIdxSta][8] == gameSystem.SYS_KEY_BUTTON_ON)
            {
                num += (int)this.skill_data_tbl[app.skillIdxSta][11];
            }
        }
        if ((int)this.skill_data_tbl[app.skillIdxSta][8] == 257)
        {
            num += (int)this.skill_data_tbl[app.skillIdxSta][gameSystem.KEY_DIR_SC_UP];
        }
        if (srnd(app) % 100 < num)
        {
            app.atk_critical_flg = true;
            this.vib_time_set(app, 6);
        }
    }

    /// <summary>
    /// Rolls the hit and critical for one attack from idx on target. The miss chance is 2, or 0
    /// with equip effect 67, plus the target's effect 148. The critical chance starts at 3 plus
    /// cr_rnd_ofs and grows as in skl_critical_chk. The critical is kept as a bit in other_flg and
    /// the hit in attack_hit_flg.
    /// </summary>
    private void atk_hit_chk(gameSystem.GameLib app, int idx, int target, int mode)
    {
        int num = 3 + (int)app.cr_rnd_ofs;
        int num2 = 2;
        if ((app.btl_chr_flg2[idx] & 131584) != 0)
        {
            num = 100;
        }
        if (idx < app.btl_ply_max)
        {
            num += this.get_have_item_num(app, 390, 1) * 2;
            if ((app.btl_chr_flg2[idx] & 67108864) != 0)
            {
                num += (int)this.soubi_kouka_chk(app, idx, 285);
                if ((app.btl_chr_flg2[target] & 134217728) != 0 || app.btl_chr_def[target] <= -1)
                {
                    num += (int)this.soubi_kouka_chk(app, idx, 304);
                }
            }
            num += (int)this.soubi_kouka_chk(app, idx, 236);
            if ((app.btl_chr_flg2[target] & 536870912) != 0)
            {
                num += gameSystem.KEY_DIR_11;
            }
        }
        if (target >= app.btl_ply_max && ((app.btl_chr_flg2[target] & 134217728) != 0 || app.btl_chr_def[target] == -1))
        {
            num += (int)this.soubi_kouka_chk(app, idx, 86);
        }
        if (this.soubi_kouka_chk(app, idx, 67) != 0)
        {
            num2 = 0;
        }
        num2 += (int)this.soubi_kouka_chk_sub(app, target, 148, 1);
        app.other_flg &= -257;
        app.nor_atk_hit_flg[target] = false;
        app.nor_atk_cri_flg[target] = false;
        app.attack_hit_flg = true;
        // In a tutorial battle it returns with the flags just reset, so every hit lands, none is
        // critical and no chain is tried.
        if (app.btl_tut_flg != 0)
        {
            return;
        }
        // The miss roll comes first; the critical roll is drawn only when the hit lands.
        if (srnd(app) % 100 < num2)
        {
            app.attack_hit_flg = false;
        }
        else if (srnd(app) % 100 < num)
        {
            app.other_flg |= (short)gameSystem.SYS_KEY_BUTTON_ON;
        }
        // That status forces a hit even after a miss roll, but the skipped critical stays unset.
        if (this.btl_stat_chk(app, target, 9472) != 0)
        {
            app.attack_hit_flg = true;
        }
        // A chain is tried only by a party attacker hitting a monster, with mode 0 and other_flg
        // bit 8 clear; btl_act_que_tbl[0] is named as the attacker.
        if (idx < app.btl_ply_max && (app.other_flg & 8) == 0 && mode == 0 && app.attack_hit_flg && target >= app.btl_ply_max)
        {
            this.renkei_set(app, -1, target, 0, (int)app.btl_act_que_tbl[0]);
        }
    }

    /// <summary>
    /// Keeps idx when that fighter is alive and lacks bit 16777216. Otherwise it picks a
    /// replacement on the same side: party slots from 0 to btl_ply_max, monster slots from
    /// btl_ply_max to btl_chr_max. Mode 3 takes the first living fighter whose btl_chr_pos is
    /// neither 1 nor 2, and falls back to the random pick. Mode 0 searches in order, and other
    /// modes pick at random.
    /// </summary>
    private short target_reset(gameSystem.GameLib app, int idx, int mode)
    {
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        int num6 = 0;
        int num4 = 6;
        int num5 = num4 + 9;
        if (app.btl_chr_hp[idx] <= 0 || (app.btl_chr_flg[idx] & 16777216) != 0)
        {
            num = (int)app.btl_ply_max;
            num2 = (int)app.btl_chr_max;
            if (idx < app.btl_ply_max)
            {
                num = 0;
                num2 = (int)app.btl_ply_max;
            }
            num3 = num;
            if (mode == 3)
            {
                while (num < num2 && (app.btl_chr_hp[num] <= 0 || (app.btl_chr_flg[num] & 16777216) != 0 || app.btl_chr_pos[num] == 2 || app.btl_chr_pos[num] == 1))
                {
                    num++;
                }
                if (num != num2)
                {
                    return (short)num;
                }
                num = num3;
            }
            // On the monster side, mode 0 takes the lowest-index living monster in the lowest
            // btl_chr_area from 6 to 14. When none of those areas has one, it takes slot
            // btl_ply_max if that monster is alive. On the party side it takes the first living
            // member. If nothing qualifies, the result is 0.
            if (mode == 0)
            {
                idx = 0;
                while (num < num2)
                {
                    num6 = num;
                    if (num3 == (int)app.btl_ply_max)
                    {
                        while (true)
                        {
                            num6 = num3;
                            while (num6 < num2 && (num4 != (int)app.btl_chr_area[num6] || app.btl_chr_hp[num6] <= 0 || (app.btl_chr_flg[num6] & 16777216) != 0))
                            {
                                num6++;
                            }
                            if (num6 != num2)
                            {
                                break;
                            }
                            num4++;
                            if (num4 >= num5)
                            {
                                if (num3 == (int)app.btl_ply_max)
                                {
                                    num4 = 6;
                                }
                                else
                                {
                                    num4 = 0;
                                }
                                num6 = num3;
                                break;
                            }
                        }
                    }
                    if (app.btl_chr_hp[num6] > 0 && (app.btl_chr_flg[num6] & 16777216) == 0)
                    {
                        idx = num6;
                        break;
                    }
                    num++;
                }
            }
            else
            {
                // Each pass walks the side and gives every living fighter a KEY_DIR_ANA_ALL%
                // chance, so earlier slots are likelier. Passes repeat until one is taken, and
                // with no living fighter the side's first slot is returned.
                while (true)
                {
                    idx = -1;
                    num = num3;
                    num6 = 0;
                    while (num < num2)
                    {
                        if (app.btl_chr_hp[num] > 0 && (app.btl_chr_flg[num] & 16777216) == 0)
                        {
                            num6++;
                            if (srnd(app) % 100 < gameSystem.KEY_DIR_ANA_ALL)
                            {
                                idx = num;
                                break;
                            }
                        }
                        num++;
                    }
                    if (idx != -1)
                    {
                        break;
                    }
                    if (num6 == 0)
                    {
                        idx = num3;
                        break;
                    }
                }
            }
        }
        return (short)idx;
    }

    /// <summary>
    /// Fills btl_act_que_tbl with the acting order, fastest btl_chr_agl first. Mode 1 puts the
    /// whole party before the monsters and mode 2 the monsters before the party, each group sorted
    /// on its own. Any other mode sorts everyone together and also zeroes btlaniTime and moji_time.
    /// Each que_tbl_fset call needs the group's first fighter already placed in its start slot.
    /// </summary>
    private void btl_que_tbl_set(gameSystem.GameLib app, int mode)
    {
        app.moji_time = (sbyte)gameSystem.KEY_DIR_SC_UP;
        if (mode == 1)
        {
            app.btl_moji_flg |= 4;
            app.btl_act_que_tbl[0] = 0;
            this.que_tbl_fset(app, 0, 0, (int)app.btl_ply_max);
            app.btl_act_que_tbl[(int)app.btl_ply_max] = app.btl_ply_max;
            this.que_tbl_fset(app, (int)app.btl_ply_max, (int)app.btl_ply_max, (int)app.btl_emy_max);
            this.act_time_ini(app, 2);
        }
        else if (mode == 2)
        {
            app.btl_moji_flg |= 8;
            app.btl_act_que_tbl[0] = app.btl_ply_max;
            this.que_tbl_fset(app, 0, (int)app.btl_ply_max, (int)app.btl_emy_max);
            app.btl_act_que_tbl[(int)app.btl_emy_max] = 0;
            this.que_tbl_fset(app, (int)app.btl_emy_max, 0, (int)app.btl_ply_max);
            this.act_time_ini(app, 3);
        }
        else
        {
            app.btlaniTime = 0;
            app.moji_time = 0;
            app.btl_act_que_tbl[0] = 0;
            this.que_tbl_fset(app, 0, 0, (int)app.btl_chr_max);
            this.act_time_ini(app, 0);
            this.act_time_ini(app, 1);
        }
    }

    /// <summary>
    /// Insertion-sorts fighters min_idx to min_idx + max - 1 by falling agility into the slots from
    /// str_idx; slot str_idx must already hold min_idx. Ties keep the lower index first because the
    /// shift stops at equal agility. E.g. agility 10, 30 and 20 for fighters 0, 1 and 2 gives the
    /// order 1, 2, 0.
    /// </summary>
    private void que_tbl_fset(gameSystem.GameLib app, int str_idx, int min_idx, int max)
    {
        for (int i = 1; i < max; i++)
        {
            int i2;
            for (i2 = i - 1; i2 >= 0; i2--)
            {
                int num = (int)app.btl_chr_agl[(int)app.btl_act_que_tbl[i2 + str_idx]];
                int num2 = (int)app.btl_chr_agl[i + min_idx];
                if (num >= num2)
                {
                    break;
                }
                // The target index reduces to i2 + 1, moving the slower fighter up one slot to
                // make room.
                app.btl_act_que_tbl[i - (i - (i2 + 1)) + str_idx] = app.btl_act_que_tbl[i2 + str_idx];
            }
            app.btl_act_que_tbl[i2 + 1 + str_idx] = (short)(i + min_idx);
        }
    }
}
