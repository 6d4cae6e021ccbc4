public partial class gameSystem
{

    /// <summary>
    /// Moves character num one step in direction code. It computes the target x,y, updates the
    /// facing arrays and runs the hit checks. On a clear path it stores the target in
    /// gchr_object_x/y and takes the first step through gchr_move_add; later steps come from
    /// further gchr_move_add calls. flg 2, as run_scr passes, skips the directional attribute gate,
    /// and chrSiz above 1 skips the attribute lookups. A blocked player may instead push a nearby
    /// type 4 character one 60-pixel cell.
    /// </summary>
    private void gchr_move(global::gameSystem.GameLib app, int num, sbyte code, short movesize, int flg, int speed, int chrSiz)
    {
        int weponWalk = 0;
        int proMLevel;
        int tmpLevel;
        int chr_idx_tmp = -1;
        int new_hit = 0;
        int old_hit = 0;
        short x, y;
        short pos, pos_y;
        sbyte sct_muki;
        int esc_move;
        int bound = 0;
        int bound1 = 0;
        // A negative code repeats the direction kept in gchr_old_move. -2 also zeroes movesize and
        // speed, so the speed test below fails and only the facing is refreshed.
        if (code < 0)
        {
            if (code == (short)-2)
            {
                movesize = 0;
                speed = 0;
            }
            code = app.gchr_old_move[num];
        }
        // Stored before any check because gchr_move_add clamps each axis step to gchr_spd. It
        // therefore holds the new speed even when the move is later refused.
        app.gchr_spd[num] = (short)speed;
        x = app.gchr_x[num];
        y = app.gchr_y[num];
        // A target is computed only while the KEY_DIR_2 bits are clear. Otherwise x and y stay at
        // the current position, and the speed test below also skips the move.
        if ((code & KEY_DIR_2) == 0)
        {
            esc_move = (code & KEY_DIR_1);
            switch ((code & KEY_DIR_1))
            {
                // Directions 0 to 3 are right, up, left and down in pixels, the same mapping
                // muki_pos_get uses. With movesize 60, direction 2 from x 300 gives x 240.
                case 0:
                    bound = movesize;
                    x = (short)(x + bound); /* move to right */
                    pos = (short)(x + movesize);
                    break;

                case 1:
                    y = (short)(y - movesize);
                    pos_y = y; /* move to up */
                    bound1 = (-1 * movesize);
                    break;

                case 2:
                    x = (short)(x - movesize);
                    pos = x; /* move to left */
                    bound = (-1 * movesize);
                    break;

                case 3:
                    y = (short)(y + movesize);
                    pos_y = (short)(y + movesize); /* move to down */
                    bound1 = movesize;
                    break;

                // The diagonals move both axes, then rewrite code to 0 or 2 so the facing stored
                // below takes the horizontal part. Direction 5 from (300,300) with 60 gives
                // (240,240) and facing 2.
                case 4:
                    x = (short)(x + movesize); /* move to upper right */
                    y = (short)(y - movesize);
                    code = 0;
                    weponWalk = -1;
                    break;

                case 5:
                    x = (short)(x - movesize); /* move to upper left */
                    y = (short)(y - movesize);
                    code = 2;
                    weponWalk = -1;
                    break;

                case 6:
                    x = (short)(x - movesize); /* move to lower left */
                    y = (short)(y + movesize);
                    code = 2;
                    weponWalk = 1;
                    break;

                case 7:
                    x = (short)(x + movesize); /* move to lower right */
                    y += (short)movesize;
                    code = 0;
                    weponWalk = 1;
                    break;

            }
        }

        // gchr_move_muki always takes the move direction. gchr_muki, which talk_chk looks along
        // for the player, keeps its old value while gchr_flg bit 128 is set, so a character can
        // move without turning.
        app.gchr_move_muki[num] = (sbyte)(code & KEY_DIR_1);

        if ((app.gchr_flg[num] & 128) == 0)
        {
            app.gchr_muki[num] = (sbyte)(code & KEY_DIR_1);
        }

        sct_muki = app.gchr_muki[num];
        if ((app.gchr_flg[num] & (4096 | 2048)) != 0)
        {
            sct_muki = app.gchr_move_muki[num];
        }

        if (((code & KEY_DIR_2) == 0) && (speed != 0))
        {
            // From here code holds only the KEY_DIR_1 bits, so gchr_old_move and the mimic push
            // below see the plain direction.
            code &= KEY_DIR_1;
            // Attribute lookups run only for chrSiz 0 or 1. For larger values new_hit and old_hit
            // stay 0, so neither attribute test below can block.
            if (chrSiz <= 1)
            {
                pos_y = y;
                pos = x;
                if (app.gchr_move_muki[num] == 0)
                {
                    pos = (short)(x + movesize);
                }
                else if (app.gchr_move_muki[num] == 3)
                {
                    pos_y = (short)(y + movesize);
                }

                // new_hit is the attribute at the target point; muki 0 with distance 0 adds no
                // offset. old_hit keeps only the bits get_muki_atr selects for the move direction.
                // The 0xa bits of old_hit and the 85 bits of new_hit are the two blocking tests
                // below.
                new_hit = hit_chk(app, x, y, 0, 0);
                old_hit = get_muki_atr(app, new_hit, (int)app.gchr_move_muki[num]);
                // While scr_flg[KEY_DIR_23] is set, the player is judged from the raw map byte
                // read by hit_chk2 instead of the usual attributes. 85 is written to block; zeros
                // let the move pass.
                if ((num == app.plyIdx) && (app.scr_flg[KEY_DIR_23] != 0))
                {
                    // With value 1, the target must be free of characters, or hold only type 2, 11
                    // or KEY_DIR_SC_UP ones. Its map byte must also lie in KEY_DIR_ASTER..136;
                    // anything else blocks.
                    if (app.scr_flg[KEY_DIR_23] == 1)
                    {
                        /* special 1 / 2 => check move character */
                        int wk_jump = chr_idx_search(app, app.plyIdx, x, y, 0);
                        if ((wk_jump == -1) || (app.gchr_char_type[wk_jump] == 2) || (app.gchr_char_type[wk_jump] == 11) || (app.gchr_char_type[wk_jump] == KEY_DIR_SC_UP))
                        {
                            proMLevel = hit_chk2(app, x, y, 0, 0);
                            if ((proMLevel >= KEY_DIR_ASTER) && (proMLevel <= 136))
                            {
                                new_hit = 0;
                                old_hit = 0;
                            }
                            else
                            {
                                new_hit = 85;
                            }

                        }
                        else
                        {
                            new_hit = 85;
                        }

                    }
                    else
                    {
                        // Any other nonzero value blocks only on map byte 60, since the range test
                        // admits nothing else. Every other byte clears both hits.
                        new_hit = hit_chk2(app, x, y, 0, 0);
                        if ((new_hit >= 60) && (new_hit <= 60))
                        {
                            new_hit = 85;
                        }
                        else
                        {
                            new_hit = 0;
                            old_hit = 0;
                        }

                    }

                }

                // A type 1 character with no 170 bits at the target gets them set when it stands
                // on a warp (chr_idx_search then returns SYS_KEY_BUTTON_ON). The same happens when
                // a type 2 or KEY_DIR_SC_UP character is there. 170 and 85 are disjoint masks
                // (0xAA and 0x55), so this alone does not trip the 85 test.
                if ((app.gchr_char_type[num] == 1) && ((new_hit & 170) == 0))
                {
                    chr_idx_tmp = chr_idx_search(app, (int)num, x, y, 0);
                    if ((chr_idx_tmp == SYS_KEY_BUTTON_ON) || ((chr_idx_tmp != -1) && ((app.gchr_char_type[chr_idx_tmp] == 2) || (app.gchr_char_type[chr_idx_tmp] == KEY_DIR_SC_UP))))
                    {
                        new_hit |= 170;
                    }
                }
            }

            /* check wepon stp check for walk */
            if (((old_hit & 0xa) == 0) || (flg == 2) || (app.gchr_char_type[(int)num] == 2) || (app.gchr_char_type[(int)num] == 9) || (app.gchr_char_type[(int)num] == 11) || (app.gchr_char_type[(int)num] == KEY_DIR_SC_UP))
            {
                // Reached when old_hit has no 0xa bits, flg is 2, or the mover is type 2, 9, 11 or
                // KEY_DIR_SC_UP. The 85 bits of new_hit then block the move unless gchr_flg bit
                // 262144 is set.
                if (((new_hit & 85) == 0) || ((app.gchr_flg[(int)num] & 262144) != 0))
                {
                    // hit_chk returns SYS_KEY_BUTTON_ON for a target off the attribute map. In
                    // that case the call ends with nothing changed, not even the step counter.
                    if (new_hit == SYS_KEY_BUTTON_ON)
                    {

                        return;
                    }

                    // Bit 1 marks that the player started a step, and gchr_move_add adds bit 2 on
                    // arrival. run_scr holds back the talk auto event while the flags equal 7.
                    if (num == app.plyIdx)
                    {
                        app.player_walk_end_flg |= (1 << 1);
                    }

                    /* hit no check => move enable */
                    app.gchr_old_move[(int)num] = code;
                    // gchr_object_x/y is the destination. gchr_x/y walks toward it in
                    // gchr_move_add by at most gchr_spd per axis per call.
                    app.gchr_object_x[(int)num] = x;
                    app.gchr_object_y[(int)num] = y;
                    if (((app.gchr_char_type[num] != 2) && (app.gchr_char_type[num] != 11)) && (app.gchr_char_type[num] != KEY_DIR_SC_UP))
                    {
                        set_hit_atr(app, app.gchr_object_x[(int)num], app.gchr_object_y[(int)num],
                                app.gchr_atr_size_x[(int)num],
                                app.gchr_atr_size_y[(int)num], true);
                    }

                    gchr_move_add(app, (int)num);
                    // The encounter check runs only when this first step already reached the
                    // target, meaning the speed covered the whole distance. mov_yuka_chk must also
                    // report 0 for the player.
                    if (((((num == app.plyIdx) && (app.gchr_x[(int)num] == app.gchr_object_x[(int)num])) && (app.gchr_y[(int)num] == app.gchr_object_y[(int)num])) && (mov_yuka_chk(app, app.plyIdx) == 0)))
                    {
                        encounter_chk(app);
                    }

                }
                else
                {
                    // Blocked: gchr_stp_cnt counts refused steps and is held at 80 once reached.
                    if (app.gchr_stp_cnt[(int)num] < 80)
                    {
                        app.gchr_stp_cnt[(int)num]++;
                    }

                    if (num == app.plyIdx)
                    {
                        // movKey is cleared for the blocked player. During warp walking, worpWalk
                        // is forced to 1 and bit 2 marks the walk as ended.
                        app.movKey = 0;
                        if (app.worpWalk != 0)
                        {
                            app.worpWalk = 1;
                            app.player_walk_end_flg |= (1 << 2);
                        }

                    }

                }

            }
            else
            {
                // Blocked by the directional attribute. Only characters with hp above 0 count the
                // step, and for the player the cell ahead is probed for a push.
                if (app.gchr_hp[(int)num] > 0)
                {
                    if (app.gchr_stp_cnt[(int)num] < 80)
                    {
                        app.gchr_stp_cnt[(int)num]++;
                    }

                    if (num == app.plyIdx)
                    {
                        app.movKey = 0;
                        // talk_chk mode 1 looks one 60-pixel cell ahead along gchr_muki. It
                        // returns a character only where the hit value has 170 bits and the
                        // character's type is not 2, 9, 11 or KEY_DIR_SC_UP.
                        int hitchr = talk_chk(app, app.gchr_x[(int)app.plyIdx], app.gchr_y[(int)app.plyIdx], app.gchr_muki[(int)app.plyIdx], 1);
                        if (((hitchr != -1) && ((app.gchr_flg[(int)app.plyIdx] & ((1 << 7) | (1 << 6))) == 0)))
                        {
                            // A living type 1 character ahead stops the player with no push.
                            if ((app.gchr_char_type[(int)hitchr] == 1) && (app.gchr_hp[(int)hitchr] > 0))
                            {
                                return;
                            }
                            else if ((app.gchr_char_type[(int)hitchr] == 4) && (app.gchr_muki[(int)hitchr] != 0))
                            {
                                /* mimic encount */
                                proMLevel = (short)(app.gchr_x[(int)hitchr] - app.gchr_x[(int)app.plyIdx]);
                                if (proMLevel < 0)
                                {
                                    proMLevel *= -1;
                                }

                                tmpLevel = (short)(app.gchr_y[(int)hitchr] - app.gchr_y[(int)app.plyIdx]);
                                if (tmpLevel < 0)
                                {
                                    tmpLevel *= -1;
                                }

                                // The push needs the summed x and y distance to be at most 60. A
                                // mimic at (180,120) with the player at (120,120) gives 60 + 0 and
                                // passes; one at (180,180) gives 120 and fails.
                                proMLevel += (short)tmpLevel;
                                if (proMLevel <= 60)
                                {
                                    /* check move enable */
                                    short chr_next_x = muki_pos_get(app, 0,
                                            (short)app.gchr_x[(int)app.plyIdx],
                                            (sbyte)code, 60);
                                    short chr_next_y = muki_pos_get(app, 1,
                                            (short)app.gchr_y[(int)app.plyIdx],
                                            (sbyte)code, 60);
                                    // The player's next cell comes from the player's position and
                                    // the mimic's from its own, each one 60-pixel cell along code.
                                    // Only the mimic's target is tested, and only a hit value of
                                    // exactly 0 lets the push happen.
                                    x = muki_pos_get(app, 0, (short)app.gchr_x[(int)hitchr], (sbyte)code, 60);
                                    y = muki_pos_get(app, 1, (short)app.gchr_y[(int)hitchr], (sbyte)code, 60);
                                    new_hit = hit_chk(app, x, y, 0, 0);
                                    if ((new_hit == 0))
                                    {
                                        /* encount move init */
                                        app.player_walk_end_flg |= (1 << 1);
                                        /* player move set */
                                        app.gchr_old_move[(int)num] = code;
                                        // The player walks into the cell the mimic leaves.
                                        app.gchr_object_x[(int)num] = chr_next_x;
                                        app.gchr_object_y[(int)num] = chr_next_y;
                                        set_hit_atr(app, app.gchr_object_x[(int)num],
                                                app.gchr_object_y[(int)num],
                                                app.gchr_atr_size_x[(int)num],
                                                app.gchr_atr_size_y[(int)num], true);
                                        /* mimic move set */
                                        app.gchr_think_cnt[(int)num] = 1;
                                        // pshChr marks the pushed character. With gchr_think_cnt
                                        // 1, gchr_move_add makes it wait one call before it moves.
                                        // Its speed of 60 / cel_move_cnt spreads the push over
                                        // that many steps; a count of 4 gives 15 pixels per call.
                                        app.pshChr = (int)hitchr;
                                        app.gchr_think_cnt[(int)app.pshChr] = 1;
                                        app.gchr_spd[(int)app.pshChr] = (short)(60 /
                                                gameSystem.cel_move_cnt);
                                        app.gchr_ang[(int)app.pshChr] = 0;
                                        app.gchr_old_move[(int)app.pshChr] = code;
                                        app.gchr_object_x[(int)app.pshChr] = x;
                                        app.gchr_object_y[(int)app.pshChr] = y;
                                        set_hit_atr(app, app.gchr_object_x[(int)app.pshChr],
                                                app.gchr_object_y[(int)app.pshChr],
                                                app.gchr_atr_size_x[(int)num],
                                                app.gchr_atr_size_y[(int)num], true);
                                    }
                                }
                            }
                        }

                    }

                }

            }

        }
    }
    /// <summary>
    /// Advances character num one step toward gchr_object_x/y. It returns 2 on arrival, and 0xff
    /// while still short of the target or while the pushed character waits. Each axis is clamped
    /// separately to gchr_spd, so a diagonal move covers up to gchr_spd on both axes at once.
    /// </summary>
    private int gchr_move_add(global::gameSystem.GameLib app, int num)
    {
        int res = 2;
        short nmValue;
        short jump;
        // The character in pshChr spends gchr_think_cnt calls standing still, one count per call,
        // before it starts moving.
        if ((app.pshChr == num) && (app.gchr_think_cnt[num] != 0))
        {
            /* wait time */
            app.gchr_think_cnt[num]--;
            return 0xff;
        }

        // jump and nmValue keep the signed distances, while dis_x and dis_y are made positive,
        // clamped, then given the sign back. A target 150 pixels left with speed 60 gives -150,
        // then 150, 60 and finally -60.
        short dis_x = jump = (short)(app.gchr_object_x[(int)((short)num)] - app.gchr_x[(int)((short)num)]);
        short dis_y = nmValue = (short)(app.gchr_object_y[(int)((short)num)] - app.gchr_y[(int)((short)num)]);
        if (dis_x < 0)
        {
            dis_x *= -1;
        }

        if (dis_y < 0)
        {
            dis_y *= -1;
        }

        if (dis_x > app.gchr_spd[(int)((short)num)])
        {
            dis_x = app.gchr_spd[(int)((short)num)];
        }

        if (dis_y > app.gchr_spd[(int)((short)num)])
        {
            dis_y = app.gchr_spd[(int)((short)num)];
        }

        if (jump < 0)
        {
            dis_x *= -1;
        }

        if (nmValue < 0)
        {
            dis_y *= -1;
        }

        app.gchr_x[(int)((short)num)] += dis_x;
        app.gchr_y[(int)((short)num)] += dis_y;
        // gctrl_play_pos_set runs after every step, including the last.
        gctrl_play_pos_set(app, num);
        if (((app.gchr_x[(int)((short)num)] != app.gchr_object_x[(int)((short)num)])) || (app.gchr_y[(int)((short)num)] != app.gchr_object_y[(int)((short)num)]))
        {
            res = 0xff;
        }

        // Only the player's arrival sets bit 2 of player_walk_end_flg.
        if (res == 2)
        {
            if (num == app.plyIdx)
            {
                app.player_walk_end_flg |= (1 << 2);
            }
        }

        return res;
    }
    /// <summary>
    /// Selects from a hit value the attribute bits that concern direction muki and shifts them into
    /// the low bits. muki values other than 0 to 3 give 0. gchr_move tests the result against 0xa.
    /// </summary>
    private int get_muki_atr(global::gameSystem.GameLib app, int hit, int muki)
    {
        int res = (0);
        switch (muki)
        {
            case 0:
                res = (int)(((hit >> 2) & KEY_DIR_SC_UP) | (hit & 3));
                break;

            case 1:
                res = (int)((hit >> 4) & KEY_DIR_1);
                break;

            case 2:
                res = (int)(((hit >> 4) & KEY_DIR_SC_UP) | ((hit >> 2) & 3));
                break;

            case 3:
                res = (int)(hit & KEY_DIR_1);
                break;

        }

        return res;
    }

    private void set_hit_atr(global::gameSystem.GameLib app, short x, short y, int sizX, int sizY, bool flg)
    {
    }

    /// <summary>
    /// Reads the raw map byte of the cell holding pixel (x,y), moved chrDis pixels along muki and
    /// turned into cells by map_cel_size. hitX/hitY receive the cell's pixel corner even when the
    /// cell is off the map, where 0xff is returned.
    /// </summary>
    private int hit_chk2(global::gameSystem.GameLib app, short x, short y, sbyte muki, short chrDis)
    {
        x = muki_pos_get(app, 0, (short)(x / app.map_cel_size), muki, (short)(chrDis / app.map_cel_size));
        y = muki_pos_get(app, 1, (short)(y / app.map_cel_size), muki, (short)(chrDis / app.map_cel_size));
        app.hitX = (short)(x * app.map_cel_size);
        app.hitY = (short)(y * app.map_cel_size);
        if ((x < 0) || (x >= app.map_size_x) || (y < 0) || (y >= app.map_size_y))
        {
            return 0xff;
        }

        return ((int)app.map_data[(int)x][(int)y] & 0xff);
    }

    /// <summary>
    /// Works like hit_chk2 but in fixed 60-pixel units, with bounds of twice map_size_x and
    /// map_size_y. Outside those bounds it returns SYS_KEY_BUTTON_ON, otherwise the value from
    /// get_atr_data. For example, x 125 gives cell 2 and hitX 120.
    /// </summary>
    private int hit_chk(global::gameSystem.GameLib app, int x, int y, int muki, int chrDis)
    {
        int atr;

        x = muki_pos_get(app, 0, (short)(x / 60), muki, (short)(chrDis / 60));
        y = muki_pos_get(app, 1, (short)(y / 60), muki, (short)(chrDis / 60));
        app.hitX = (short)(x * 60);
        app.hitY = (short)(y * 60);
        if ((x < 0) || (x >= app.map_size_x * 2) || (y < 0) || (y >= app.map_size_y * 2))
        {
            return SYS_KEY_BUTTON_ON;
        }
        else
        {
            atr = get_atr_data(app, x * 60, y * 60);
            return atr;
        }
    }

    private short get_atr_data(global::gameSystem.GameLib app, int x, int y)
    {
        return 0;
    }

    /// <summary>
    /// Reports 1 when any sampled map byte from cell (x/map_cel_size, y/map_cel_size) equals ptn,
    /// else 0. Columns are sampled every second cell over size_x*2 cells. Rows are sampled every
    /// cell in mode 0 and every second cell otherwise; size_x 2 samples columns x and x+2.
    /// </summary>
    private int map_ptn_chk(global::gameSystem.GameLib app, int x, int y, int size_x, int size_y, int ptn, int mode)
    {
        x /= (short)app.map_cel_size;
        y /= (short)app.map_cel_size;

        if (mode == 0)
        {
            for (int lopX = 0; lopX < (size_x * 2); lopX += 2)
            {
                for (int lopY = 0; lopY < (size_y * 2); lopY++)
                {
                    if (((int)app.map_data[(int)x + lopX][(int)y + lopY] & 0xff) == ptn)
                    {
                        return 1;
                    }
                }
            }
        }
        else
        {
            for (int lopX = 0; lopX < (size_x * 2); lopX += 2)
            {
                for (int lopY = 0; lopY < (size_y * 2); lopY += 2)
                {
                    if (((int)app.map_data[(int)x + lopX][(int)y + lopY] & 0xff) == ptn)
                    {
                        return 1;
                    }
                }
            }

        }

        return 0;
    }

    /// <summary>
    /// Finds the character the player would talk to at (x,y), returning its index or -1. Modes 0
    /// and 3 test the point itself; other modes test the point one 60-pixel cell along muki. Modes
    /// other than 0, 3 and 5 also need 170 bits in the hit value there.
    /// </summary>
    private int talk_chk(global::gameSystem.GameLib app, short x, short y, sbyte muki, int mode)
    {
        int hit;
        int wk;
        switch (mode)
        {
            case 0:
            case 3:
                break;

            default:
                x = muki_pos_get(app, 0, (short)x, (sbyte)muki,
                        60);
                y = muki_pos_get(app, 1, (short)y, (sbyte)muki,
                        60);
                break;

        }

        hit = hit_chk(app, x, y, (sbyte)0, (short)0);
        switch (mode)
        {
            case 0:
            case 3:
            case 5:
                break;

            default:
                if ((hit & 170) == 0)
                {
                    return -1;
                }

                break;

        }

        /* hit check in chara */
        wk = chr_idx_search(app, (int)app.plyIdx, (short)x, (short)y, mode);
        // The search uses the same mode as talk_chk, so in mode 0 it may also load a warp found
        // there.
        if (wk != -1)
        {
            /* hit chara */
            switch (mode)
            {
                case 0:
                case 3:
                    break;

                default:
                    // Modes other than 0 and 3 return the character here only when its type is
                    // none of 2, 9, 11 or KEY_DIR_SC_UP.
                    if (((app.gchr_char_type[(int)wk] != 2) && (app.gchr_char_type[(int)wk] != 11)) && (app.gchr_char_type[(int)wk] != 9) && (app.gchr_char_type[(int)wk] != KEY_DIR_SC_UP))
                    {
                        return (int)wk;
                    }

                    break;

            }

            // Modes 0 and 3 keep the found character only when its type is 2, 9, 11 or
            // KEY_DIR_SC_UP. Other types take the empty branch and fall through to -1.
            if (((mode != 0) && (mode != 3)) || ((app.gchr_char_type[(int)wk] != 2) && (app.gchr_char_type[(int)wk] != 11)
                        && (app.gchr_char_type[(int)wk] != 9)
                        && (app.gchr_char_type[(int)wk] != KEY_DIR_SC_UP)))
            {
            }
            else
            {
                return (int)wk;
            }

        }

        return -1;
    }

    /// <summary>
    /// True when warp i lies near (x,y): the offset from (x,y) to the warp must lie strictly
    /// between -24 and KEY_DIR_10 on both axes.
    /// </summary>
    private bool worp_hani_chk(global::gameSystem.GameLib app, int x, int y, int i)
    {
        int hx = app.worp_x[i] - x;
        int hy = app.worp_y[i] - y;
        if ((hx > -24) && (hx < KEY_DIR_10)
                && (hy > -24) && (hy < KEY_DIR_10))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Finds a warp that character num at (x,y) stands on. Its attribute box must lie wholly inside
    /// the warp's box, or in mode 1 be near it per worp_hani_chk. A type 1 character gets the warp
    /// index; others get worp_chr_idx, with the warp index kept in worp_hit_idx for
    /// worp_hit_para_set.
    /// </summary>
    private int worp_hit_chk(global::gameSystem.GameLib app, int num, short x, short y, int mode)
    {
        // Characters other than the player that are not type 1 never warp, nor does the player
        // while scr_flg[KEY_DIR_23] is set. The warp character's flags are set to KEY_DIR_3 before
        // -1 is returned.
        if (((num != app.plyIdx) && (app.gchr_char_type[(int)num] != 1))
                || ((num == app.plyIdx) && (app.scr_flg[KEY_DIR_23] != 0)))
        {
            app.gchr_flg[(int)app.worp_chr_idx] = KEY_DIR_3;
            return -1;
        }

        for (int lopNum = 0; lopNum < app.worp_chr_cnt; lopNum++)
        {
            if (app.worp_flg[lopNum] != 0)
            {
                // Containment example: a warp at (120,240) sized 60x60 holds a 60x60 character at
                // (120,240), but not one at (130,240), since 130 + 60 exceeds 180.
                if (((((x >= app.worp_x[lopNum]) && ((x + app.gchr_atr_size_x[(int)num]) <= (app.worp_x[lopNum] + app.worp_atr_size_x[lopNum])))) && (y >= app.worp_y[lopNum]) && ((y + app.gchr_atr_size_y[(int)num]) <= (app.worp_y[lopNum] + app.worp_atr_size_y[lopNum])))
                        || ((mode == 1) && (worp_hani_chk(app, x, y, lopNum) != false)))
                {
                    if (app.gchr_char_type[(int)num] == 1)
                    {
                        return lopNum;
                    }
                    else
                    {
                        app.worp_hit_idx = lopNum;
                        return app.worp_chr_idx;
                    }

                }

            }

        }

        return -1;
    }
    /// <summary>
    /// Places the warp character worp_chr_idx on the warp entry last found by worp_hit_chk. The
    /// position is copied into make, old, object and current coordinates so it stands still there,
    /// along with facing and box size. The entry's parameters then go to makParDat, with makParCnt
    /// as the count.
    /// </summary>
    private void worp_hit_para_set(global::gameSystem.GameLib app)
    {
        int hitIdx;
        hitIdx = app.worp_hit_idx;
        /* player position request routine                                    */
        app.gchr_flg[(int)app.worp_chr_idx] = 1;
        app.gchr_make_x[(int)app.worp_chr_idx] = app.gchr_old_x[(int)app.worp_chr_idx] = app.gchr_object_x[(int)app.worp_chr_idx] = app.gchr_x[(int)app.worp_chr_idx] = app.worp_x[(int)hitIdx];
        app.gchr_make_y[(int)app.worp_chr_idx] = app.gchr_old_y[(int)app.worp_chr_idx] = app.gchr_object_y[(int)app.worp_chr_idx] = app.gchr_y[(int)app.worp_chr_idx] = app.worp_y[(int)hitIdx];
        app.gchr_muki[(int)app.worp_chr_idx] = app.worp_muki[(int)hitIdx];
        app.gchr_atr_size_x[(int)app.worp_chr_idx] = app.worp_atr_size_x[(int)hitIdx];
        app.gchr_atr_size_y[(int)app.worp_chr_idx] = app.worp_atr_size_y[(int)hitIdx];
        /* end player position request routine */
        app.worp_snd_flg = 1;
        app.makParCnt = app.worp_para_cnt[(int)hitIdx];
        int lop;
        for (lop = 0; lop < app.makParCnt; lop++)
        {
            app.makParDat[(int)lop] = app.worp_para[(int)hitIdx][(int)lop];
        }

        /* request map no rewrite */
        if (app.worp_map_name[(int)hitIdx] > 0)
        {
            // The map name is stored one lower. The double test equals scr_hensu[421] <= 8, so
            // only results 1 to 8 also reach scr_hensu[1275]; worp_map_name 4 stores 3 in both.
            app.scr_hensu[421] = (short)(app.worp_map_name[(int)hitIdx] - 1);
            if ((app.scr_hensu[421] <= 8) || (app.scr_hensu[421] == 8))
            {
                if (app.scr_hensu[421] > 0)
                {
                    app.scr_hensu[1275] = app.scr_hensu[421];
                }

            }

        }

        // A positive bit number is kept in scr_hensu[429]. It is set in the bit field at
        // scr_hensu[473] only if sint_bit_get reports it clear.
        if (app.worp_bit_num[(int)hitIdx] > 0)
        {
            app.scr_hensu[429] = app.worp_bit_num[(int)hitIdx];
            if (sint_bit_get(app, app.scr_hensu, 473, 3, app.worp_bit_num[(int)hitIdx]) == 0)
            {
                sint_bit_set(app, app.scr_hensu, 473, 3, app.worp_bit_num[(int)hitIdx], 1);
            }

        }
    }


    /// <summary>
    /// Sets the KEY_DIR_2 bits on the warp character's flags, but only when worp_chr_idx lies in
    /// 1..189.
    /// </summary>
    private void worp_chr_clr(global::gameSystem.GameLib app)
    {
        if ((app.worp_chr_idx > 0) && (app.worp_chr_idx < 190))
        {
            app.gchr_flg[(int)app.worp_chr_idx] |= KEY_DIR_2;
        }

    }

    /// <summary>
    /// Returns the index of the character found at (x,y) for mover my, or -1 when none. Modes 0 and
    /// 4 may instead return warp results: SYS_KEY_BUTTON_ON for a type 1 mover on a warp, or
    /// worp_chr_idx once the loop reaches it. The first match in scan order wins, so the order
    /// decides among overlapping characters.
    /// </summary>
    private int chr_idx_search(global::gameSystem.GameLib app, int my, short x, short y, int mode)
    {
        int add;
        int start;
        int end;
        int homedis;
        int hit_num = -1;
        // Modes 0 and 4 check warps first, and a type 1 mover on a warp gets SYS_KEY_BUTTON_ON at
        // once.
        if ((mode == 0) || (mode == 4))
        {
            hit_num = worp_hit_chk(app, my, x, y, (short)0);
            if (((hit_num >= 0) && (app.gchr_char_type[(int)my] == 1)))
            {
                return SYS_KEY_BUTTON_ON;
            }

        }

        // Modes 0, 3 and 4 scan from eveChrCnt - 1 down to 0; all other modes scan upward from 0.
        switch (mode)
        {
            case 0:
            case 3:
                start = app.eveChrCnt - 1;
                add = -1;
                end = -1;
                break;

            case 4:
                start = app.eveChrCnt - 1;
                add = -1;
                end = -1;
                break;

            default:
                add = 1;
                start = 0;
                end = app.eveChrCnt;
                break;

        }

        do
        {
            bool checkFlg = false;
            if ((mode <= 1) || (mode == 3) || (mode == 4))
            {
                // hit_num is set only in modes 0 and 4, where it is worp_chr_idx for non type 1
                // movers. Reaching that index returns it, after loading the warp data unless the
                // mode is 4 or the index equals ply_atr_now_eve. This return comes before the life
                // and flag tests.
                if (hit_num >= 0)
                {
                    if (start == hit_num)
                    {
                        if ((((mode != 4) && (hit_num != app.ply_atr_now_eve))))
                        {
                            worp_hit_para_set(app);
                        }

                        return hit_num;
                    }

                }

                // Modes 0, 1, 3 and 4 need the mover's box at (x,y) to lie wholly inside the
                // candidate's box at its target gchr_object_x/y.
                if (((((x >= app.gchr_object_x[start])) && ((x + app.gchr_atr_size_x[my]) <= (app.gchr_object_x[start] + app.gchr_atr_size_x[start])))) && (y >= app.gchr_object_y[start]) && ((y + app.gchr_atr_size_y[my]) <= (app.gchr_object_y[start] + app.gchr_atr_size_y[start])))
                {
                    checkFlg = true;
                }

            }
            else
            {
                // Modes 2 and above 4 measure sub_dis_get between the points offset by KEY_DIR_16,
                // using the candidate's current gchr_x/y. A distance under 60 counts as a hit.
                homedis = sub_dis_get(app, (int)(x + KEY_DIR_16), (int)(y + KEY_DIR_16),
                        (int)(app.gchr_x[(int)start] + KEY_DIR_16),
                        (int)(app.gchr_y[(int)start] + KEY_DIR_16));
                if (homedis < 60)
                {
                    checkFlg = true;
                }

            }

            // A candidate counts only when it is not the mover, gchr_chk_life accepts it, and it
            // has none of the KEY_DIR_18 flag bits.
            if (((start != my) && (gchr_chk_life(app, (int)start) != false)) && ((app.gchr_flg[(int)start] & KEY_DIR_18) == 0))
            {
                if (checkFlg != false)
                {
                    return (int)start;
                }

            }

            start += add;
        } while (start != end);

        return -1;
    }

    /// <summary>
    /// Moves pos by size along direction muki when cod names the axis that direction uses: cod 0 is
    /// x, cod 1 is y, and odd directions use y. Directions 0 and 3 add, 1 and 2 subtract. muki 1
    /// with cod 1 turns y 300 into 240 for size 60, while cod 0 leaves x unchanged.
    /// </summary>
    private short muki_pos_get(global::gameSystem.GameLib app, int cod, short pos, int muki, int size)
    {
        if ((muki & 1) == cod)
        {
            if (((muki + 1) & 2) == 0)
            {
                pos += (short)size;
            }
            else
            {
                pos -= (short)size;
            }

        }

        return pos;
    }
    /// <summary>
    /// Runs one field frame: script, effect pauses, floors, event requests, menu, map effects, shop
    /// and player control. It then runs each character's think and move and keeps the hit areas up
    /// to date. Several branches return early, and those frames skip the character loop.
    /// </summary>
    private void run_scr(global::gameSystem.GameLib app)
    {
        int sepia;
        /* animetion works clear */
        run_scr_work_clr(app);
        scr_go(app, 0);
        if (app.eveChrCnt == 0)
        {
            // With no characters only the script step runs.
            return;
        }

        /* effect pause wait */
        if (app.efe_wait_pha != 0)
        {
            /* effect pause wait */
            if (app.efe_wait_pha == 2)
            {
                /* all pause */
                efe_wait_set(app, 3);
            }

            // Phase 2 calls efe_wait_set with 3 each frame, and phase 1 moves to 2 once
            // disp_efe_ctrl returns true. Every paused frame requests a map redraw and returns
            // before any character moves.
            if (disp_efe_ctrl(app) && app.efe_wait_pha == 1)
            {
                efe_wait_set(app, 2);
            }
            app.map_rewrite_flg = (1);
            return;
        }
        else
        {
            /* other loutin */
            if (((app.scr_msg_idx == -1) && (app.scr_msg_wait == 0)) && (app.mnuFlg == 0))
            {
                // Moving and ice floors are checked only with no message, no message wait and no
                // menu. scr_flg[177] value 3 is reset to 0 here.
                jidou_yuka_mov_chk(app);
                ice_yuka_mov_chk(app);
                if (app.scr_flg[177] == 3)
                {
                    /* 3step check */
                    app.scr_flg[177] = 0;
                }

            }

        }

        /* talk auto event set */
        if (((((app.npc_eve_req != -1) && (app.scr_hensu[251] == 0)) && (app.player_walk_end_flg != 7))
                && (app.gchr_x[(int)app.plyIdx] == app.gchr_object_x[(int)app.plyIdx])) && (app.gchr_y[(int)app.plyIdx] == app.gchr_object_y[(int)app.plyIdx]))
        {
            // A pending npc_eve_req becomes an event only when scr_hensu[251] is 0, the walk flags
            // are not 7, and the player stands on its target. The request is then cleared, so it
            // fires once.
            app.scr_hensu[254] = 0; /* event request param */
            app.scr_hensu[261] = 200;
            app.scr_hensu[262] = (short)app.npc_eve_req;
            app.scr_hensu[251] = 4;
            app.scr_flg[KEY_DIR_22] = 1;
            app.npc_eve_req = -1;
        }

        fukidasi_ctrl(app, 100);
        // Under a scene lock or a menu, the route, the zoom target and the player's next position
        // are reset every frame.
        if ((Scr_lock_chk(app)) || (app.mnuFlg != 0))
        {
            /* route init */
            GSYS.route_ctrl_init(1);
            zoom_tx = zoom_ty = -1;
            ply_next_pos_init(app);
        }

        if (!Scr_lock_chk(app))
        {
            /* encount enable map check */
            if (app.encounter_init_flg != 0)
            {
                // encounter_init runs only on maps with map_emy_flg set. encounter_init_flg is
                // cleared either way, so it runs once per request.
                if ((app.map_emy_flg != 0))
                {
                    encounter_init(app);
                }

                app.encounter_init_flg = 0;
            }

            // With a menu open, only the counters of characters that have flags and none of the
            // KEY_DIR_SHARP bits advance. menu_ctrl runs and the frame ends before any move.
            if (app.mnuFlg != 0)
            {
                /* menu draw */
                for (int lop = 0; lop < app.eveChrCnt; lop++)
                {
                    if ((app.gchr_flg[lop] != 0) && ((app.gchr_flg[lop] & KEY_DIR_SHARP) == 0))
                    {
                        gchr_cnt_ctrl(app, lop);
                    }

                }

                if (app.mnuFlg == KEY_DIR_18)
                {
                    app.map_rewrite_flg = (1);
                }

                menu_ctrl(app);
                return;
            }

            /* event message clear check & map effect1,2 */
            if (app.scr_msg_wait == 0 && app.efe_draw_flg != 0 && (app.efe_draw_flg & (1 << 7)) == 0)
            {
                // A map effect runs while efe_draw_flg is nonzero with bit 7 clear. Once bit 7 is
                // set after disp_efe_ctrl, mode 1 sets gamPha to KEY_DIR_18 and both effect fields
                // are cleared. Every such frame returns here.
                disp_efe_ctrl(app);
                app.map_rewrite_flg = (1);
                app.cptDrw &= ~(1 << 3);
                if ((app.efe_draw_flg & (1 << 7)) != 0)
                {
                    switch (app.map_effect_mode)
                    {
                        case 1:
                            /* effect1 end request */
                            app.gamPha = KEY_DIR_18;
                            break;

                        case 2:
                            break;

                    }

                    app.map_effect_mode = 0;
                    app.efe_draw_flg = 0;
                }

                return;
            }
            /* select shop item */
            if (app.scr_hensu[462] != 0)
            {
                if (app.shop_sel_flg < KEY_DIR_8)
                {
                    /* shop window set */
                    app.sftKeyChg = 3;
                    // The label at once: under the field's menu label the cockpit's menu icon
                    // (cock_waku_draw) would make have_item_list the quest list over the shop's.
                    _setSoftLabel(app, 0, sftKeyTbl[3]);
                }

                // select_shop_item gets scr_hensu[462] each frame while it is nonzero, and the
                // frame ends without player control.
                select_shop_item(app, (int)app.scr_hensu[462]);
                return;

            }

            gctrl_player_main(app);
            // A message wait left by player control clears the player's next position.
            if (app.scr_msg_wait != 0)
            {
                ply_next_pos_init(app);
            }

        }
        else
        {
            // Under a scene lock the next position is cleared. key_spr_not_draw is reset when
            // scr_hensu[460] is 0 or below.
            ply_next_pos_init(app);
            if (app.scr_hensu[460] <= 0)
            {
                shared_data.key_spr_not_draw = 0;
            }

        }

        /* cllision menu */
        if (app.mnuFlg != 0)
        {
            // A menu open under a scene lock also ends the frame here.
            return;
        }

        {
            int num;
            app.map_rewrite_flg = 1;
            bool sceneLock = Scr_lock_chk(app);

            view_scrl_ctrl(app);
            sepia = 0;
            /* chara move ctrl */
            for (int lop = 0; lop < app.eveChrCnt; lop++)
            {
                // num stays 0 when the character's move should come from chr_mov_code_get. The
                // player skips thinking unless the scene is locked or move_play_chk is true.
                // Thinking runs only when move_char_chk is true, or scr_msg_idx is -1 and
                // scr_msg_wait is 0.
                if (app.gchr_flg[lop] != 0)
                {
                    num = (0);
                    if ((((lop != app.plyIdx)) || sceneLock || move_play_chk(app, lop)))
                    {
                        num = 1;
                        if ((move_char_chk(app, lop) || ((app.scr_msg_idx == -1) && (app.scr_msg_wait == 0))))
                        {
                            // Floors and switches think in the field's character think, which
                            // holds their moves (gchr_think has none).
                            num = app.gchr_move_type[lop] == 5 || app.gchr_move_type[lop] == KEY_DIR_3 ? gctrl_gchr_think(app, lop, 0) : gchr_think(app, lop, 0);
                            if (lop == app.plyIdx)
                            {
                                app.map_rewrite_flg = 1;
                            }

                        }

                    }
                    //enable chara check
                    if (num == 0 && chr_mov_code_get(app, lop))
                    {
                        /* move exeption */
                        if ((app.chr_mov_x != -1) && (app.chr_mov_y != -1))
                        {
                            // A point with both chr_mov_x and chr_mov_y not -1 becomes the target
                            // directly, with no hit check. Otherwise gchr_move walks chr_mov_dis
                            // in direction chr_mov_cod, and flg 2 skips the directional attribute
                            // gate.
                            app.gchr_object_x[lop] = app.chr_mov_x;
                            app.gchr_object_y[lop] = app.chr_mov_y;
                            app.gchr_spd[lop] = app.chr_mov_spd;
                        }
                        else
                        {
                            /* normal move */
                            gchr_move(app, lop, app.chr_mov_cod, (short)app.chr_mov_dis, 2, app.chr_mov_spd, 1);
                        }
                        /* fairy move set */
                        if (app.sys_save[KEY_DIR_16] == 0 && lop == app.plyIdx && app.scr_hensu[254] == KEY_DIR_27)
                        {
                            // The fairy follows only when sys_save[KEY_DIR_16] is 0, for the
                            // player, with scr_hensu[254] equal to KEY_DIR_27.
                            fairy_move_chk(app, app.chr_mov_spd, app.chr_mov_dis);
                        }
                    }
                    /* hit atrbute set */
                    if ((app.gchr_flg[lop] & KEY_DIR_SHARP) == 0)
                    {

                        if (((app.gchr_char_type[lop] != 2) && (app.gchr_char_type[lop] != 11)) && (app.gchr_char_type[lop] != KEY_DIR_SC_UP))
                        {
                            // The area at last frame's target is released first and the one at the
                            // current target set after, so a moved character's area follows it.
                            // Types 2, 11 and KEY_DIR_SC_UP take part in neither step.
                            set_hit_atr(app, app.gchr_old_x[lop], app.gchr_old_y[lop],
                                    app.gchr_atr_size_x[lop],
                                    app.gchr_atr_size_y[lop], false);
                        }

                        if (sepia == 0)
                        {
                            gchr_cnt_ctrl(app, lop);
                        }

                        if ((((((app.gchr_char_type[lop] != 2) && (app.gchr_char_type[lop] != 11)) && (app.gchr_char_type[lop] != KEY_DIR_SC_UP))) && ((app.gchr_flg[lop] & KEY_DIR_SHARP) == 0)))
                        {
                            // The area is set again when scr_flg[KEY_DIR_1] is set, flag bit 3 is
                            // clear, or hp is above 0.
                            if ((((app.scr_flg[KEY_DIR_1] != 0) || ((app.gchr_flg[lop] & (1 << 3)) == 0))) || (app.gchr_hp[lop] > 0))
                            {
                                set_hit_atr(app, app.gchr_object_x[lop],
                                        app.gchr_object_y[lop], app.gchr_atr_size_x[lop],
                                        app.gchr_atr_size_y[lop], true);
                            }

                        }

                    }

                    // The target becomes next frame's old position, which the release step above
                    // reads.
                    app.gchr_old_x[(int)lop] = app.gchr_object_x[(int)lop];
                    app.gchr_old_y[(int)lop] = app.gchr_object_y[(int)lop];
                }
            }
            /* blackout disable */
            if (app.sys_save[KEY_DIR_16] == 0)
            {
                fairy_ctrl(app);
            }

        }
    }

    /// <summary>
    /// Counts gchr_act_cnt down by one per call, stopping at 0. It returns true when flag bit 13 is
    /// set, or when the count is 0 with no scene lock; flag bit 14 with hp 0 always gives false. A
    /// count of 2 gives false, then true on an unlocked scene.
    /// </summary>
    private bool tnk_act_chk(global::gameSystem.GameLib app, int num)
    {
        bool res = false;
        /* wait */
        if (app.gchr_act_cnt[num] != 0)
        {
            app.gchr_act_cnt[num]--;
        }

        if ((app.gchr_flg[num] & (1 << 14)) != 0 && app.gchr_hp[num] == 0)
        {
            return res;
        }

        /* disp or not disp */
        if ((app.gchr_flg[num] & (1 << 13)) != 0 || ((app.gchr_act_cnt[num] == 0) && !Scr_lock_chk(app)))
        {
            res = true;
        }

        return res;
    }

    /// <summary>
    /// Draws one frame: a plain screen when there are no characters, else the main draw. It then
    /// draws the cockpit and, during a message or effect pause, the effect layers.
    /// </summary>
    private void paint_scr(global::gameSystem.GameLib app)
    {
        int sckCount;
        int[] sck = new int[] { 1, 0 };

        if (app.eveChrCnt == 0)
        {
            if (app.scr_flg[101] == 2)
            {
                // With no characters, the 960x640 screen is filled white when scr_flg[101] is 2
                // and black otherwise.
                __setColor(app, 0xffffff);
            }
            else
            {
                __setColor(app, 0x000000);
            }

            _fillRect(0, 0, 960, 640);
            return;
        }

        /* v2 main draw control */
        gctrl_v2_ctrl_draw(app);

        /* event message and effect wait */
        if (msg_game_ctrl(app) != 0)
        {
            /* event message and effect pause */
            if (app.mnuFlg != 0)
            {
                // sck sets the order: effects first and cock_disp second normally, and the reverse
                // while a menu is open.
                sck[0] = 0;
                sck[1] = 1;
            }
            for (sckCount = 0; sckCount < 2; sckCount++)
            {
                if (sck[sckCount] == 0)
                {
                    cock_disp(app);
                }
                else
                {
                    efe_control();
                    shared_data.draw_3d_flg = 0;
                    draw_req_effect(0, 500);
                    draw_req_effect(3, 500);
                    shared_data.draw_counter = 0;
                }
            }
        }
        else
        {
            /* no pause */
            cock_disp(app);
        }
    }

    /// <summary>
    /// Returns gchridx when the player lies within size pixels of it on both axes, else 0. With
    /// size 60, offsets (60,-30) pass and (61,0) fail.
    /// </summary>
    private int rinsetu_chk(global::gameSystem.GameLib app, int gchridx, int size)
    {
        int xDis;
        int yDis;
        xDis = app.gchr_x[(int)app.plyIdx] - app.gchr_x[(int)gchridx];
        if (xDis < 0)
        {
            xDis *= -1;
        }

        if (xDis > size)
        {
            return 0;
        }
        else
        {
            yDis = app.gchr_y[(int)app.plyIdx] - app.gchr_y[(int)gchridx];
            if (yDis < 0)
            {
                yDis *= -1;
            }

            if (yDis > size)
            {
                return 0;
            }
            else
            {
                return gchridx;
            }

        }

    }

    /// <summary>
    /// Draws the characters in view, scanning from the highest index down. Those with a 60 to
    /// 119-pixel box width and a type outside 2, 11, 14 and KEY_DIR_SC_UP go into q and are drawn
    /// after sorting by y. The rest are drawn at once. It also records in gchr_rinsetu_idx a
    /// special character adjacent to the player.
    /// </summary>
    private void char_disp(global::gameSystem.GameLib app)
    {
        int disIdx;
        int valueNm;
        int lop;
        int wk;
        short[] q;
        // q holds up to 190 characters, plus 3 fairy slots when sys_save[KEY_DIR_16] is 0.
        if (app.sys_save[KEY_DIR_16] == 0)
        {
            q = new short[193]; /* fairy include */
        }
        else
        {
            q = new short[190];
        }

        disIdx = 0;
        gchr_rinsetu_idx = -1;
        for (lop = (app.eveChrCnt - 1); lop >= 0; lop--)
        {
            // Type KEY_DIR_1 characters, the player while scr_flg[KEY_DIR_23] is 2, and images
            // KEY_DIR_SHARP are left to char_disp_sub2 and char_disp_sub.
            if (((gchr_chk_life(app, lop) != false) && (chk_scr_area(app, lop, (short)app.gchr_x[(int)lop], (short)app.gchr_y[(int)lop], 0))) && (app.gchr_char_type[(int)lop] != KEY_DIR_1))
            {
                if ((lop != app.plyIdx) || (app.scr_flg[KEY_DIR_23] != 2))
                {
                    if (app.gchr_image_num[(int)lop] != KEY_DIR_SHARP)
                    {
                        switch (app.gchr_spc_type[(int)lop])
                        {
                            case 1:
                            case 2:
                                // A spc_type 1 or 2 character within 60 pixels of the player on
                                // both axes is recorded. The last one found in the downward scan
                                // is kept.
                                if (rinsetu_chk(app, lop, 60) != 0)
                                {
                                    gchr_rinsetu_idx = lop;
                                }

                                break;
                        }

                        if ((app.gchr_atr_size_x[lop] / 60) == 1)
                        {
                            if (((app.gchr_char_type[lop] != 2) && (app.gchr_char_type[lop] != 11)) && (app.gchr_char_type[lop] != KEY_DIR_SC_UP) && (app.gchr_char_type[lop] != 14))
                            {
                                // fary idx sarch for draw 
                                if (app.sys_save[KEY_DIR_16] == 0 && lop == app.plyIdx && app.scr_flg[74] != 0)
                                {
                                    // Fairies enter q as 9999 plus their slot, just before the
                                    // player, so the sort places them by fairy_y among the
                                    // characters.
                                    for (int fairy = 2; fairy >= 0; fairy--)
                                    {
                                        if (app.fairy_narabi[fairy] >= 0)
                                        {
                                            q[disIdx++] = (short)(9999 + fairy);
                                        }
                                    }

                                }

                                q[disIdx++] = (short)lop;
                                continue;
                            }

                        }

                        gchr_disp(app, lop);
                    }

                }

            }

        }

        /* chara idx sort */
        for (lop = 0; lop < (disIdx - 1); lop++)
        {
            // Bubble sort by y ascending. An entry moves ahead only when strictly above its
            // neighbour, so ties keep their order; q [5,2] with y 300 and 120 becomes [2,5].
            for (int j = ((disIdx - 1)); j > lop; j--)
            {
                int aryValue;
                if (app.sys_save[KEY_DIR_16] == 0 && q[(int)j] >= 9999)
                {
                    wk = app.fairy_y[(int)((short)q[(int)j] - 9999)];
                }
                else
                {
                    wk = app.gchr_y[(int)q[(int)j]];
                }

                if (app.sys_save[KEY_DIR_16] == 0 && q[(int)(j - 1)] >= 9999)
                {
                    aryValue = app.fairy_y[(int)((short)q[(int)(j - 1)] - 9999)];
                }
                else
                {
                    aryValue = app.gchr_y[(int)q[(int)(j - 1)]];
                }

                if (wk < aryValue)
                {
                    valueNm = (int)q[(int)j];
                    q[(int)j] = (short)q[(int)(j - 1)];
                    q[(int)(j - 1)] = (short)valueNm;
                }

            }

        }

        // Codes from 9999 up are fairy slots drawn by fairy_draw; the rest are character indexes.
        for (lop = 0; lop < disIdx; lop++)
        {
            if (app.sys_save[KEY_DIR_16] == 0 && q[(int)lop] >= 9999)
            {
                fairy_draw(app, (int)q[(int)lop] - 9999);
            }
            else
            {
                gchr_disp(app, (int)q[(int)lop]);
            }
        }
    }

    /// <summary>
    /// Draws the characters char_disp skips for image KEY_DIR_SHARP, or the player while
    /// scr_flg[KEY_DIR_23] is 2, when alive and in view.
    /// </summary>
    private void char_disp_sub(global::gameSystem.GameLib app)
    {
        for (int lop = (app.eveChrCnt - 1); lop >= 0; lop--)
        {
            if (((lop == app.plyIdx) && (app.scr_flg[KEY_DIR_23] == 2)) || (app.gchr_image_num[(int)lop] == KEY_DIR_SHARP))
            {
                if ((gchr_chk_life(app, lop) != false) && (chk_scr_area(app, lop, (short)app.gchr_x[(int)lop], (short)app.gchr_y[(int)lop], 0) != false))
                {
                    gchr_disp(app, lop);
                }

            }

        }

    }

    /// <summary>
    /// Draws living, in-view type KEY_DIR_1 characters, which char_disp leaves out.
    /// </summary>
    private void char_disp_sub2(global::gameSystem.GameLib app)
    {
        int lop;
        for (lop = (app.eveChrCnt - 1); lop >= 0; lop--)
        {
            if ((((app.gchr_char_type[(int)lop] == KEY_DIR_1)) && (gchr_chk_life(app, lop) != false)) && (chk_scr_area(app, lop, (short)app.gchr_x[(int)lop], (short)app.gchr_y[(int)lop], 0) != false))
            {
                gchr_disp(app, lop);
            }

        }

    }
    /// <summary>
    /// Warps the player to cell (chipx, chipy) at 60 pixels per cell, so cell (3,5) becomes
    /// (180,300).
    /// </summary>
    private void chara_worp(global::gameSystem.GameLib app, short chipx, short chipy, sbyte muki)
    {
        // Boarding (the script has set the leader aboard) a ship left on the world map: onto the
        // place kept of it, where it is made.
        if (app.scr_flg[KEY_DIR_23] == 1 && world_flg_ride_map_get(app, 1) != 0)
        {
            // The kept place is in pixels and is turned into cells here.
            chipx = (short)(world_ride_pos_get(app, 0, 0) / 60);
            chipy = (short)(world_ride_pos_get(app, 0, 1) / 60);
        }
        if ((app.scr_hensu[422] == 0))
        {
            // q_save_flg is set whenever scr_hensu[422] is 0, even when the warp is deferred
            // below.
            app.q_save_flg = true;
        }

        // During effect phase 1 the target is only stored in efe_wait_worp_x/y/muki, and the
        // player stays put.
        if ((app.efe_wait_pha == 1))
        {
            /* during effect and pause */
            app.efe_wait_worp_x = (short)chipx;
            app.efe_wait_worp_y = (short)chipy;
            app.efe_wait_worp_muki = (sbyte)muki;
            return;
        }

        gctrl_chara_worp(app, app.plyIdx, (short)(chipx * 60), (short)(chipy * 60), (sbyte)muki);
        // After the move the next position is reset, and the fairies restart when
        // sys_save[KEY_DIR_16] is 0. scr_flg[KEY_DIR_14] is set to KEY_DIR_2 last.
        ply_next_pos_init(app);
        /* after process blackout */
        if (app.sys_save[KEY_DIR_16] == 0)
        {
            fairy_init(app);
        }

        /* return normal */
        app.scr_flg[KEY_DIR_14] = KEY_DIR_2;
    }

    /// <summary>
    /// Fills makParDat with three values: the player's make x, make y and facing. These are the
    /// same fields worp_hit_para_set loads from a warp entry.
    /// </summary>
    private void worp_pos_para_set(global::gameSystem.GameLib app)
    {
        app.makParCnt = 3;
        app.makParDat[(int)0] = app.gchr_make_x[(int)app.plyIdx];
        app.makParDat[(int)1] = app.gchr_make_y[(int)app.plyIdx];
        app.makParDat[(int)2] = app.gchr_make_muki[(int)app.plyIdx];
    }
}
