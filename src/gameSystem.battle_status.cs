/*
 * Battle helpers on the shared GameLib state, covering target bit values, flag clearing, reflected
 * damage, effect positions, skill hit counts, status-ailment chances and drop-item effect numbers.
 * Character indices below btl_ply_max are party members. Higher indices are enemies, whose
 * per-enemy arrays are read at idx - btl_ply_max. btl_status_set first asks btl_status_rnd_get for
 * a percent chance, then rolls srnd against it. Equipment or skill effects enter every calculation
 * through soubi_kouka_chk and soubi_kouka_chk_sub, and most calculations use the actor at
 * btl_act_que_tbl[0].
 */
using UnityEngine;
using UnityEngine.UI;

// ここから gameSystem Class

public partial class gameSystem
{

    /// <summary>
    /// Party members return btl_ply_zoku as stored. Enemies turn their 1-based btl_mst_zoku number
    /// into a single bit, so a value of 3 gives 1 &lt;&lt; 2 = 4.
    /// </summary>
    private int target_zoku_get(GameLib app, int idx)
    {
        int zoku = 0;

        if (idx < app.btl_ply_max)
        {
            zoku = app.btl_ply_zoku[idx];
        }
        else
        {
            zoku = 1 << (app.btl_mst_zoku[idx - app.btl_ply_max] - 1);
        }

        return (zoku);
    }

    private void ref_ere_del(GameLib app, int idx)
    {
        // Each mask is inverted, so only the listed bits are cleared and all other bits of
        // btl_chr_flg and btl_chr_flg2 stay as they were.
        app.btl_chr_flg[idx] &= ~(0x20406000);

        app.btl_chr_flg2[idx] &= ~(0x00014000);

        // Here the constant is applied without inversion: only bits set in 0x7A393EFF survive in
        // btl_chr_flg3.
        app.btl_chr_flg3[idx] &= 0x7A393EFF;
    }

    /// <summary>
    /// Damage goes to the actor at btl_act_que_tbl[0], not to idx. Both blocks below can run in one
    /// call because dam_ref_flg is only tested once at the top, and setting it stops later calls
    /// until something clears it.
    /// </summary>
    private void ref_dam_set(GameLib app, int idx)
    {
        int a = 0;
        int b = 0;

        if (!app.dam_ref_flg)
        {
            if (skill_data_tbl[app.skillIdxSta][9] == 82)
            {
                // The amount is one fiftieth of the actor's max HP. For example, 10000 gives 200,
                // while 60000 gives 1200 and is replaced by 950 plus (srnd % 100) - 50. Max HP
                // below 50 gives 0, which is raised to 1.
                a = app.btl_chr_hp_max[app.btl_act_que_tbl[0]] / 50;

                if (a > 950)
                {
                    a = 950 + ((srnd(app) % 100) - 50);
                }
                else
                {
                    if (a <= 0)
                    {
                        a = 1;
                    }
                }

                // Enemies get the negated amount with last argument 8, and party members get it
                // positive with last argument 0.
                if (app.btl_act_que_tbl[0] >= app.btl_ply_max)
                {
                    // 仲魔
                    dam_draw_req_sub(app, app.btl_act_que_tbl[0], -a, 3, 8);
                }
                else
                {
                    b = soubi_kouka_chk(app, app.btl_act_que_tbl[0], 98);

                    if (b != 0)
                    {
                        // A nonzero effect 98 replaces the amount, including the 950 cap, with a
                        // percent of max HP: 5000 max HP at 10 gives 500.
                        a = app.btl_chr_hp_max[app.btl_act_que_tbl[0]] * b / 100;
                    }

                    // 主人公
                    dam_draw_req_sub(app, app.btl_act_que_tbl[0], a, 3, 0);
                }

                app.dam_ref_flg = true;
            }

            if (app.ref_dam_pt != 0)
            {
                // The stored amount is negated, passed through damage_counter_stop and negated
                // back. The -1L multipliers make the arithmetic long. The value is reset to 0
                // afterwards, so it is applied once.
                app.ref_dam_pt = damage_counter_stop(app, app.ref_dam_pt * -1L, 0) * -1L;

                if (app.btl_act_que_tbl[0] >= app.btl_ply_max)
                {
                    // 仲魔
                    dam_draw_req_sub(app, app.btl_act_que_tbl[0], app.ref_dam_pt, 3, 8);
                }
                else
                {
                    // 主人公
                    dam_draw_req_sub(app, app.btl_act_que_tbl[0], app.ref_dam_pt, 3, 8);
                }

                app.dam_ref_flg = true;
                app.ref_dam_pt = 0;
            }
        }
    }

    private Vector3 tag_pos_vec_get(GameLib app, int idx)
    {
        // efe_pos is saved, overwritten by efe_pos_set for idx, and then restored, so callers keep
        // their own efe_pos. Stored values are hundredths, so 250 becomes 2.5f.
        int[] pos = new int[3];

        pos[0] = app.efe_pos[0];
        pos[1] = app.efe_pos[1];
        pos[2] = app.efe_pos[2];
        efe_pos_set(app, idx, 0);
        Vector3 v = new Vector3(app.efe_pos[0] / 100.0f, app.efe_pos[1] / 100.0f, app.efe_pos[2] / 100.0f);
        app.efe_pos[0] = pos[0];
        app.efe_pos[1] = pos[1];
        app.efe_pos[2] = pos[2];

        return (v);
    }

    private int skl_atk_num_get(GameLib app, int skl_no, int hp, int sp, int mode, int chr_idx)
    {
        // Column 11 is the base count. In the 172 branch it instead selects which digits of hp are
        // used.
        int atk_num = skill_data_tbl[skl_no][11];

        // 魔法攻撃
        if ((skill_data_tbl[skl_no][8] == KEY_ALL_WORK_IDX)
            || (skill_data_tbl[skl_no][9] == KEY_ALL_WORK_IDX)
            || (skill_data_tbl[skl_no][8] == 114))
        {
            // Mode 0 rolls the count. A KEY_DIR_SC_DN value of 99 means 3 + srnd % 3, and any
            // other value adds srnd % (DN + 1). Mode 1 keeps the fixed base, or 3 when DN is 99.
            // Any other mode takes the top of the range: base + DN, or 5.
            if (mode == 0)
            {
                if (skill_data_tbl[skl_no][KEY_DIR_SC_DN] == 99)
                {
                    atk_num = 3 + (srnd(app) % 3);
                }
                else
                {
                    atk_num += srnd(app) % (skill_data_tbl[skl_no][KEY_DIR_SC_DN] + 1);
                }
            }
            else if (mode == 1)
            {
                if (skill_data_tbl[skl_no][KEY_DIR_SC_DN] == 99)
                {
                    atk_num = 3;
                }
                else
                {
                    atk_num = atk_num;
                }
            }
            else
            {
                if (skill_data_tbl[skl_no][KEY_DIR_SC_DN] == 99)
                {
                    atk_num = 5;
                }
                else
                {
                    atk_num += skill_data_tbl[skl_no][KEY_DIR_SC_DN];
                }
            }

            if (skill_data_tbl[skl_no][8] == 114)
            {
                // The count gains half of the scr_hensu entry at 899 plus the value stored at
                // scr_hensu[1211 + chr_idx], and the result is capped at KEY_DIR_SC_UP.
                atk_num += app.scr_hensu[899 + app.scr_hensu[1211 + chr_idx]] / 2;

                if (atk_num > skill_data_tbl[skl_no][KEY_DIR_SC_UP])
                {
                    atk_num = skill_data_tbl[skl_no][KEY_DIR_SC_UP];
                }
            }
        }
        // 物理攻撃
        else if (skill_data_tbl[skl_no][8] == 172)
        {
            if (skill_data_tbl[skl_no][11] == 0)
            {
                // Digits of hp set the count. For hp 1234, variant 0 gives 4, 1 gives 3, 3 gives
                // 60, 6 gives 8, 8 gives 20 and the default gives 4.
                atk_num = hp % 10;
            }
            else if (skill_data_tbl[skl_no][11] == 1)
            {
                atk_num = hp % 100 / 10;
            }
            else if (skill_data_tbl[skl_no][11] == 2)
            {
                atk_num = (hp % 100 / 10) * 10;
            }
            else if (skill_data_tbl[skl_no][11] == 3)
            {
                atk_num = (hp % 100 / 10) * 20;
            }
            else if (skill_data_tbl[skl_no][11] == 4)
            {
                atk_num = hp % 100 / 10 + skill_data_tbl[skl_no][KEY_DIR_SC_DN];
            }
            else if (skill_data_tbl[skl_no][11] == 5)
            {
                atk_num = hp % 100 / 10;
            }
            else if (skill_data_tbl[skl_no][11] == 6)
            {
                atk_num = (hp % 10) * 2;
            }
            else if (skill_data_tbl[skl_no][11] == 7)
            {
                atk_num = (hp % 100 / 10) * 6;
            }
            else if (skill_data_tbl[skl_no][11] == 8)
            {
                atk_num = (hp % 1000 / 100) * 10;
            }
            else
            {
                atk_num = (hp % 1000 / 100) * 2;
            }

            if (atk_num <= 0)
            {
                atk_num = 1;
            }
        }
        // ガン攻撃
        else if (skill_data_tbl[skl_no][8] == 188)
        {
            // The tens digit of sp is the count, so 57 gives 5.
            atk_num = sp % 100 / 10;
        }

        if (atk_num == 0)
        {
            // Only an exact 0 is raised to 1 here; negative counts pass through.
            atk_num = 1;
        }

        return (atk_num);
    }

    private int btl_status_rnd_get(GameLib app, int idx, int status_idx, int rnd)
    {
        // A rate of exactly 200 skips the enemy immunity bits, the party reductions and the enemy
        // halving.
        if (rnd != 200)
        {
            if (idx >= app.btl_ply_max)
            {
                // Each listed status_idx has its own btl_chr_flg3 bit on enemies, and that bit
                // zeroes the chance.
                if ((status_idx == 10) && ((app.btl_chr_flg3[idx] & (1 << 13)) != 0)
                    || (status_idx == 9) && ((app.btl_chr_flg3[idx] & (1 << 12)) != 0)
                    || (status_idx == 11) && ((app.btl_chr_flg3[idx] & (1 << 19)) != 0)
                    || (status_idx == 12) && ((app.btl_chr_flg3[idx] & (1 << 25)) != 0)
                    || (status_idx == 26) && ((app.btl_chr_flg3[idx] & (1 << 29)) != 0)
                    || (status_idx == 15) && ((app.btl_chr_flg3[idx] & (1 << 28)) != 0)
                    || (status_idx == 13) && ((app.btl_chr_flg3[idx] & (1 << 30)) != 0))
                {
                    rnd = 0;
                }
            }

            // 累別
            if (idx < app.btl_ply_max)
            {
                // 語り手
                rnd -= rnd * soubi_kouka_chk_sub(app, idx, 70, 1) / 100;

                // 落ち着き
                if (soubi_kouka_chk_sub(app, idx, 111, 1) != 0)
                {
                    rnd /= 2;
                }

                if (status_idx == 9)
                {
                    // Three percents are summed before one reduction. The effect 153 lookup passes
                    // -1 instead of idx.
                    rnd -= rnd * (soubi_kouka_chk_sub(app, idx, KEY_DIR_ANA_ALL3, 1) + soubi_kouka_chk_sub(app, idx, 152, 1) + soubi_kouka_chk_sub(app, -1, 153, 1)) / 100;
                }
                else if (status_idx == 10)
                {
                    rnd -= rnd * (soubi_kouka_chk_sub(app, idx, 151, 1) + soubi_kouka_chk_sub(app, idx, 152, 1) + soubi_kouka_chk_sub(app, -1, 153, 1)) / 100;
                }
                else if (status_idx == 13)
                {
                    rnd -= rnd * (soubi_kouka_chk_sub(app, idx, 57, 1) + soubi_kouka_chk_sub(app, idx, 152, 1) + soubi_kouka_chk_sub(app, -1, 153, 1)) / 100;
                }
                else if (status_idx == 15)
                {
                    rnd -= rnd * (soubi_kouka_chk_sub(app, idx, 267, 1) + soubi_kouka_chk_sub(app, idx, 152, 1) + soubi_kouka_chk_sub(app, -1, 153, 1)) / 100;
                }
            }
        }

        // エネミー
        if (idx >= app.btl_ply_max)
        {
            // The halving and the zeroing of status 13 apply only while btl_esc_flg is false.
            if (!app.btl_esc_flg)
            {
                if (rnd != 200)
                {
                    rnd /= 2;
                }

                if (status_idx == 13)
                {
                    rnd = 0;
                }
            }

            // The chance is zeroed when the monster's KEY_DIR_6 entry has bit 256 and btl_emy_no
            // passes the range test, or when btl_emy_no is 999.
            if (((app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_6] & 256) != 0) && app.btl_emy_no[idx - app.btl_ply_max] != 999)
            {
                if ((app.btl_emy_no[idx - app.btl_ply_max] < 999) || (app.btl_emy_no[idx - app.btl_ply_max] >= 160))
                {
                    rnd = 0;
                }
            }
            else if ((app.btl_emy_no[idx - app.btl_ply_max] == 999) || (app.btl_emy_no[idx - app.btl_ply_max] == 999) || (app.btl_emy_no[idx - app.btl_ply_max] == 999) || (app.btl_emy_no[idx - app.btl_ply_max] == 999))
            {
                rnd = 0;
            }
        }

        if (rnd != 0)
        {
            int a = soubi_kouka_chk(app, app.btl_act_que_tbl[0], KEY_DIR_MOVE);

            if (a != 0)
            {
                // The actor's percent raises the chance, so 40 with 50 becomes 60. The result can
                // go past 100.
                rnd += rnd * a / 100;
            }

            if (status_idx == 9)
            {
                a = soubi_kouka_chk(app, app.btl_act_que_tbl[0], 194);
                if (a != 0)
                {
                    rnd += rnd * a / 100;
                }
            }
        }

        // キャラで処理する特別な状態異常
        if (soubi_kouka_chk_sub(app, idx, 60, 1) != 0)
        {
            rnd = 0;
        }

        // すでに状態異常にある時は無効
        if ((status_idx == 10) && ((app.btl_chr_stat[idx] & 0x00000400) != 0)
            || (status_idx == 9) && ((app.btl_chr_stat[idx] & 0x00000200) != 0)
            || (status_idx == 11) && ((app.btl_chr_stat[idx] & 0x00000800) != 0)
            || (status_idx == 12) && ((app.btl_chr_stat[idx] & 0x00001000) != 0)
            || (status_idx == 26) && ((app.btl_chr_flg2[idx] & 0x02000000) != 0))
        {
            rnd = 0;
        }

        // 状態無効？
        if ((app.btl_chr_flg3[idx] & 1) != 0)
        {
            rnd = 0;
        }


        return (rnd);
    }

    private void btl_status_set(GameLib app, int idx, int status_idx, int rnd)
    {
        rnd = btl_status_rnd_get(app, idx, status_idx, rnd);

        // Since srnd % 100 is at most 99, any rate of 100 or more always succeeds. On failure
        // nothing changes and attack_hit_flg is left as it was.
        if (srnd(app) % 100 < rnd)
        {
            btl_stat_flg_set(app, idx, 1 << status_idx, 0);

            app.attack_hit_flg = true;
        }
    }

    /// <summary>
    /// rare indexes every table directly, so it must be 0 to 2 or an IndexOutOfRangeException
    /// follows.
    /// </summary>
    private int drop_item_efe_no_get(GameLib app, int item_no, int rare)
    {
        int[] a = { 18, 19, 20 };

        int[] b = { 400, 451, 454, 457, 401, 452, 455, 458, 402, 453, 456, 459 };
        int[] c = { 460, 461, 462 };
        int[] d = { 403, 404, 405 };
        int e;

        if (item_no >= 90 && item_no < 170)
        {
            // Items 90 to 169 form four blocks of 20 within each rarity row of four, so item 135
            // with rare 1 picks b[4 + 2] = 455.
            e = b[rare * 4 + (item_no - 90) / 20];
        }
        else if (item_no >= 170 && item_no < 240)
        {
            e = c[rare];
        }
        else if (item_no >= 260 && item_no < 290)
        {
            e = d[rare];
        }
        else
        {
            // Items 240 to 259, and any item outside the three ranges, use this table.
            e = a[rare];
        }

        return (e);
    }

}
