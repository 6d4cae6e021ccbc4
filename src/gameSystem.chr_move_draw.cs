/*
 * Places player characters on the cell grid, offers small direction, distance and speed helpers,
 * clips character sprites to the screen and queues them, and runs each character's per-tick think
 * step. gctrl_gchr_think is the core. It first decides whether a character is skipped because it
 * is off-screen, dead or outside the current action. Otherwise it advances the player action, a
 * moving floor, or the character's scripted route from the move_* tables. Each route point can add
 * hops, turns, pulses, flag changes and one command. After all that, it resyncs the three fairy
 * positions to the lead character. route_move, fairy_last_jump_flg and the fairy_rechk pair keep
 * their values between calls.
 */
using UnityEngine;

public partial class gameSystem
{
    // Fields first used in this file (their declarations were missing).
    static short cel_move_cnt;
    /// <summary>
    /// Holds the lead's gchr_flg bit 1024 state from the previous think, so the fairy resync at the
    /// end of gctrl_gchr_think runs only when that bit changes.
    /// </summary>
    int fairy_last_jump_flg;
    /// <summary>
    /// Countdown set to 3 whenever a next position is pending. It drops by one on every
    /// gctrl_gchr_think call, for any character, so it falls by several per tick when several
    /// characters think.
    /// </summary>
    int route_move;
    //================================================================================
    // キャラクター情報
    //================================================================================

    private int fairy_rechk_distance;
    /// <summary>
    /// gctrl_gchr_think resets this and fairy_rechk_distance to -1 on each call made while
    /// route_move is exactly zero.
    /// </summary>
    private int fairy_rechk_dir;


    /// <summary>
    /// Four shorts per pattern: source x, source y, width, height. The drawing code doubles them
    /// when it reads them and halves them again when it queues a sprite.
    /// </summary>
    private short[] chr_ptn = new short[4 * 512];	// the game's cuts are not in the sources: every pattern is an empty cut

    //========================================
    //  キャラクター移動関連
    //========================================
    private void gctrl_play_make(gameSystem.GameLib app, int num)
    {
        // The start point is the character's own position, or the warp position when
        // worp_char_make_set has set chr_make_pos_typ to 1. The flag is cleared right after, so
        // the warp position is used once.
        int num2 = (int)app.gchr_x[num];
        int num3 = (int)app.gchr_y[num];
        if (app.chr_make_pos_typ == 1)
        {
            num2 = (int)app.worpPosX;
            num3 = (int)app.worpPosY;
        }
        app.chr_make_pos_typ = 0;
        // Rounds down to a multiple of one cell step, 60 / cel_move_cnt. For example, with
        // cel_move_cnt 4 the step is 15, so x 37 becomes 30. A cel_move_cnt of zero would divide
        // by zero.
        num2 = num2 / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt);
        num3 = num3 / (60 / (int)gameSystem.cel_move_cnt) * (60 / (int)gameSystem.cel_move_cnt);
        // Writes the same snapped value to current, old, target and make positions, so the
        // character starts with nothing left to walk.
        app.gchr_old_x[num] = (app.gchr_object_x[num] = (app.gchr_x[num] = (app.gchr_make_x[num] = (short)num2)));
        app.gchr_old_y[num] = (app.gchr_object_y[num] = (app.gchr_y[num] = (app.gchr_make_y[num] = (short)num3)));
        // The other of characters 0 and 1 is the partner (its slots 3874 + sub ... are the pair's).
        if (num == (int)app.plyIdx)
        {
            // Flips 0 and 1, so the lead's partner is the other of the first two characters.
            app.ply_sub_num = num ^ 1;
        }
        // The fmov copies hold the position in 16.16 fixed point: x 30 becomes 1966080.
        app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
        app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
        app.ply_fmov_muki[num] = (sbyte)app.gchr_muki[num];
        // Packs the low 6 bits of scr_hensu[460], shifted left by 2, with scr_hensu[461]. For
        // example, 5 and 3 give 20 | 3 = 23. A value above 3 in 461 overlaps the shifted bits.
        int num4 = ((int)app.scr_hensu[460] & 63) << 2 | (int)app.scr_hensu[461];
        app.scr_hensu[3890 + num] = (short)num4;
        app.scr_hensu[3892 + num] = app.gchr_x[num];
        app.scr_hensu[3894 + num] = app.gchr_y[num];
    }

    /// <summary>
    /// Only characters 0 and 1 have fixed-point copies. This re-derives them from the integer
    /// position and refreshes the height with gchr_hig_get. Other indices are ignored.
    /// </summary>
    private void gctrl_play_pos_set(gameSystem.GameLib app, int num)
    {
        if (num < 2)
        {
            app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
            app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
            gchr_hig_get(app, num, (int)app.gchr_x[num], (int)app.gchr_y[num]);
        }
    }

    /// <summary>
    /// Copies the facing into the fixed-point mover for characters 0 and 1 only.
    /// </summary>
    private void gctrl_play_muki_set(gameSystem.GameLib app, int num)
    {
        if (num < 2)
        {
            app.ply_fmov_muki[num] = (sbyte)app.gchr_muki[num];
        }
    }

    /// <summary>
    /// Order matters. The flag tells the next gctrl_play_make to start at worpPosX/worpPosY, and
    /// then the route and the pending next position are reset.
    /// </summary>
    private void worp_char_make_set(gameSystem.GameLib app)
    {
        app.chr_make_pos_typ = 1;
        GSYS.route_ctrl_init(1);
        ply_next_pos_init(app);
    }

    /// <summary>
    /// Shifts pos by size along one axis. When muki's low bit equals cod, muki 0 and 3 add size and
    /// muki 1 and 2 subtract it, decided by ((muki + 1) &amp; 2). Otherwise, only values with bit 4
    /// set move: they subtract when bit 2 is clear and add when it is set. Any other case returns
    /// pos unchanged. Example: cod 0, muki 2, pos 100, size 15 gives 85.
    /// </summary>
    private short muki_pos_get2(gameSystem.GameLib app, int cod, short pos, sbyte muki, int size)
    {
        if (((int)muki & 1) == cod)
        {
            if (((int)muki + 1 & 2) == 0)
            {
                pos += (short)size;
            }
            else
            {
                pos -= (short)size;
            }
        }
        else if (((int)muki & 4) != 0)
        {
            if (((int)muki & 2) == 0)
            {
                pos -= (short)size;
            }
            else
            {
                pos += (short)size;
            }
        }
        return pos;
    }

    /// <summary>
    /// City-block distance, |x1 - x2| + |y2 - y1|. For (1,2) and (4,0) it returns 3 + 2 = 5.
    /// </summary>
    private int sub_dis_get2(gameSystem.GameLib app, int x1, int y1, int x2, int y2)
    {
        int num = x1 - x2;
        if (num < 0)
        {
            num *= -1;
        }
        int num2 = y2 - y1;
        if (num2 < 0)
        {
            num2 *= -1;
        }
        return num + num2;
    }

    /// <summary>
    /// Splits spd along angle deg with mulFX and the cos/sin tables. The y part is negated, so
    /// angles whose sine is positive give a negative y speed.
    /// </summary>
    private void chr_spd_set(gameSystem.GameLib app, int num, short deg, int spd)
    {
        app.gchr_spd_x[num] = (short)this.mulFX(app, spd, (int)this.cos_get(deg));
        app.gchr_spd_y[num] = (short)(this.mulFX(app, spd, (int)this.sin_get(deg)) * -1);
    }

    /// <summary>
    /// Draws at alpha 100 and zoom 100, without centring.
    /// </summary>
    private void draw_chr(gameSystem.GameLib app, int idx, int x, int y, int pat, int pri)
    {
        this.draw_chr_sub(app, idx, x, y, pat, pri, 100, 100);
    }

    /// <summary>
    /// Moves the origin left and up by half the pattern's doubled width and height. For example, a
    /// stored width of 20 means 40 pixels, so x drops by 20. Only the low byte of each size is used
    /// here.
    /// </summary>
    private void draw_chr_center(gameSystem.GameLib app, int idx, int x, int y, int pat, int pri, int alpha, int zoom)
    {
        int num, num2;
        int num3 = pat * 4;
        num = ((int)this.chr_ptn[num3 + 2] & 255) * 2;
        num2 = ((int)this.chr_ptn[num3 + 3] & 255) * 2;
        x -= num / 2;
        y -= num2 / 2;
        this.draw_chr_sub_sub(app, idx, x, y, pat, pri, alpha, zoom, zoom, 0);
    }

    private void draw_chr_sub(gameSystem.GameLib app, int idx, int x, int y, int pat, int pri, int alpha, int zoom)
    {
        this.draw_chr_sub_sub(app, idx, x, y, pat, pri, alpha, zoom, zoom, 0);
    }

    /// <summary>
    /// Priority rules: below -10000 becomes -1; 0 becomes y, so sprites lower on screen sort by
    /// their y; positive values get 9216 added; values from -10000 to -1 pass unchanged.
    /// </summary>
    private void draw_chr_sub_sub(gameSystem.GameLib app, int idx, int x, int y, int pat, int pri, int alpha, int zoomX, int zoomY, int zoomFlg)
    {
        int num = app.chr_disp_off_x;
        int num2 = app.chr_disp_off_y;
        int draw_chr_line = app.draw_chr_line;
        if (pri < -10000)
        {
            pri = -1;
        }
        else if (pri >= 0)
        {
            if (pri == 0)
            {
                pri = y;
            }
            else
            {
                pri += 9216;
            }
        }
        pat *= 4;
        // Horizontal clipping only applies when zoomFlg is 0. The visible width is trimmed to
        // scr_put_dot_size_x, and num4 records how many pixels were cut from the left.
        int num3 = (int)this.chr_ptn[pat + 2] * 2;
        int num4 = 0;
        if (zoomFlg == 0)
        {
            if (x + num3 > app.scr_put_dot_size_x)
            {
                num3 = app.scr_put_dot_size_x - x;
                if (num3 <= 0)
                {
                    return;
                }
            }
            else if (x + num3 <= 0)
            {
                return;
            }
            num4 = 0;
            // Example: x -10 with a 40-pixel pattern gives num4 10 and x 0, so 30 pixels stay
            // visible.
            if (x < 0)
            {
                num4 = -x;
                x = 0;
            }
        }
        // Vertical clipping works the same way, against draw_chr_line, with num6 counting the rows
        // cut from the top.
        int num5 = (int)this.chr_ptn[pat + 3] * 2;
        int num6 = 0;
        if (zoomFlg == 0)
        {
            if (y + num5 > draw_chr_line)
            {
                num5 = draw_chr_line - y;
                if (num5 <= 0)
                {
                    return;
                }
            }
            else if (y + num5 <= 0)
            {
                return;
            }
            num6 = 0;
            if (y < 0)
            {
                num6 = -y;
                y = 0;
            }
        }
        // Screen offsets are added only after clipping, so clipping works in view-local
        // coordinates.
        x += (int)app.scr_ofs_x;
        y += (int)app.scr_ofs_y;
        // When shrinking, the sprite stays centred horizontally and anchored at the bottom. For
        // example, with width 40, num4 0 and zoom 50, x gains 20 - 20 = 0? No: 20 - (20 * 50 /
        // 100) = 10, so x moves 10 right, and y moves down by half the height. A zoom below 1
        // draws nothing.
        if (zoomX < 100 || zoomY < 100)
        {
            if (zoomX < 1 || zoomY < 1)
            {
                return;
            }
            if (zoomFlg == 0)
            {
                x += num3 / 2 - (num3 / 2 - num4) * zoomX / 100;
                y += num5 - (num5 - num6) * zoomY / 100;
            }
        }
        // A draw is queued only when more than one pixel remains in each direction, idx is
        // non-negative and the image slot is not -1. Source coordinates include chr_disp_off and
        // the clipped amount, then are halved. The zoom is doubled to match the halved sizes.
        if (num4 >= 0 && num6 >= 0 && num5 - num6 > 1 && num3 - num4 > 1 && idx >= 0 && this.shared_data.all_img[idx] != -1)
        {
            this.SprReqSub(this.shared_data.all_img[idx], x, y, ((int)this.chr_ptn[pat] * 2 + num4 + num) / 2, ((int)this.chr_ptn[pat + 1] * 2 + num6 + num2) / 2, (num3 - num4) / 2, (num5 - num6) / 2, 0, 0, zoomX * 2, zoomY * 2, 0, pri, 0, alpha, 100);
        }
    }

    /// <summary>
    /// Same clip-and-queue path as draw_chr_sub_sub, but with an explicit source rectangle in
    /// doubled units. The offset ofsx/ofsy is subtracted from the position first.
    /// </summary>
    private void draw_chr_cut(gameSystem.GameLib app, int idx, int x, int y, int sx, int sy, int sizX, int sizY, int ofsx, int ofsy, int pri, int alpha, int zoom)
    {
        x -= ofsx;
        y -= ofsy;
        int draw_chr_line = app.draw_chr_line;
        // Unlike draw_chr_sub_sub, only -1 is kept as is. Any other value from -10000 up, apart
        // from 0, gets 9216 added: for example, -5 becomes 9211.
        if (pri < -10000)
        {
            pri = -1;
        }
        else if (pri != -1)
        {
            if (pri == 0)
            {
                pri = y;
            }
            else
            {
                pri += 9216;
            }
        }
        if (x + sizX > app.scr_put_dot_size_x)
        {
            sizX = app.scr_put_dot_size_x - x;
            if (sizX <= 0)
            {
                return;
            }
        }
        else if (x + sizX <= 0)
        {
            return;
        }
        int num = 0;
        if (x < 0)
        {
            num = -x;
            x = 0;
        }
        if (y + sizY > draw_chr_line)
        {
            sizY = draw_chr_line - y;
            if (sizY <= 0)
            {
                return;
            }
        }
        else if (y + sizY <= 0)
        {
            return;
        }
        int num2 = 0;
        if (y < 0)
        {
            num2 = -y;
            y = 0;
        }
        x += (int)app.scr_ofs_x;
        y += (int)app.scr_ofs_y;
        // One zoom value drives both axes, with the same centre-bottom anchoring as
        // draw_chr_sub_sub.
        if (zoom < 100)
        {
            if (zoom < 1)
            {
                return;
            }
            x += sizX / 2 - (sizX / 2 - num) * zoom / 100;
            y += sizY - (sizY - num2) * zoom / 100;
        }
        if (num >= 0 && num2 >= 0 && sizY - num2 > 1 && sizX - num > 1 && idx >= 0 && this.shared_data.all_img[idx] != -1)
        {
            // Queued through SprReq, which takes no alpha or second zoom argument.
            this.SprReq(this.shared_data.all_img[idx], x, y, (sx + num) / 2, (sy + num2) / 2, (sizX - num) / 2, (sizY - num2) / 2, 0, 0, zoom * 2, zoom * 2, 0, pri, 0);
        }
    }

    /// <summary>
    /// True when character num is not the acting character, or the action flag is 4 or 11. It must
    /// also hold that no effect is running (counter below 0), or num is 1, or the effect number is
    /// neither 3 nor 4.
    /// </summary>
    private bool obj_draw_chk(gameSystem.GameLib app, int num)
    {
        return (num != (int)app.ply_act_num || app.ply_act_flg == 4 || app.ply_act_flg == 11) && ((int)app.ply_efe_cnt < 0 || num == 1 || ((int)app.ply_efe_num != 3 && (int)app.ply_efe_num != 4));
    }

    /// <summary>
    /// Returns 1 only when gchr_flg bit 1 is set and the char type is 1. Otherwise it returns -1.
    /// </summary>
    private int ply_disp_chk(gameSystem.GameLib app, int num)
    {
        int result;
        if ((app.gchr_flg[num] & 1) == 0 || (int)app.gchr_char_type[num] != 1)
        {
            result = -1;
        }
        else
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// With mod 0, the test uses the character's attribute box, defaulting to 60 by 60 when its
    /// width is not positive. It is always true for the acting character, for flag 8192, and for
    /// characters 0 and 1 while scr_flg[KEY_DIR_1] is set. Any other mod tests a bare point.
    /// </summary>
    private bool chk_scr_area(gameSystem.GameLib app, int num, int x, int y, int ofs, int mod)
    {
        int num2;
        int num3;
        if (mod == 0)
        {
            if ((num < 2 && app.scr_flg[KEY_DIR_1] != 0) || num == (int)app.ply_act_num || (app.gchr_flg[num] & 8192) != 0)
            {
                return true;
            }
            num2 = (int)app.gchr_atr_size_x[num];
            num3 = (int)app.gchr_atr_size_y[num];
            if (num2 <= 0)
            {
                num2 = (num3 = 60);
            }
        }
        else
        {
            num2 = 0;
            num3 = 0;
        }
        // Checks every view from 0 up to scr_hensu[451] inclusive, widened by ofs, plus an extra
        // 60 on the top and left. Example: a view at x 0, 480 wide, with ofs 120 accepts x + width
        // above -180 and x below 600.
        for (int i = 0; i <= (int)app.scr_hensu[451]; i++)
        {
            if (x + num2 > (int)app.v2_scr_x[i] - ofs - 60 && x < (int)app.v2_scr_x[i] + ofs + (int)app.v2_scr_put_dot_size_x[i] && y + num3 > (int)app.v2_scr_y[i] - ofs - 60 && y < (int)app.v2_scr_y[i] + ofs + (int)app.v2_scr_put_dot_size_y[i])
            {
                return true;
            }
        }
        return false;
    }

    private void ply_efe_draw_clr(gameSystem.GameLib app)
    {
        // Only resets the palette counter ply_plt_cnt to 0.
        app.ply_plt_cnt = 0;
    }

    //========================================
    //  キャラクター別　主人公主体思考処理
    //========================================
    private int gctrl_gchr_think(gameSystem.GameLib app, int num, int flg)
    {
        // b stays 1 while the character is at rest. Once this tick's movement is done, the
        // rest-time handling from the jump-flag checks onward runs only when b is non-zero.
        sbyte b = 1;
        // The whole route_move/fairy recheck bookkeeping runs only while sys_save[KEY_DIR_16] is
        // 0.
        if (app.sys_save[KEY_DIR_16] == 0)
        {
            if (this.route_move > 0)
            {
                this.route_move--;
            }
            else if (this.route_move == 0)
            {
                this.fairy_rechk_distance = -1;
                this.fairy_rechk_dir = -1;
                this.fairy_last_jump_flg = 0;
            }
            if (app.sys_save[KEY_DIR_14] == 0)
            {
                if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
                {
                    this.route_move = 3;
                }
            }
        }
        // num3 = 1 forces a skip this tick. num3 = -1 marks an off-screen character on its off
        // tick, which can still think if it has a route.
        int num3 = 0;
        // Only characters from index 2 up, of char type 1, not the acting character and outside
        // the scroll area.
        if (num >= 2 && app.gchr_move_type[num] != 9 && (int)app.gchr_char_type[num] == 1 && (int)app.ply_act_num != num && this.scroll_area_chk(app, (int)app.gchr_x[num], (int)app.gchr_y[num]) == 0)
        {
            num3 = 1;
        }
        if (app.gchr_move_type[num] != 9 && (app.gchr_flg[num] & 65536) == 0 && (int)app.gchr_atr_type[num] != 1 && !this.chk_scr_area(app, num, (int)app.gchr_x[num], (int)app.gchr_y[num], 120, 0))
        {
            // Off-screen characters think on alternate ticks by parity. For example, at
            // game_think_cnt 6, character 4 is skipped and character 3 gets -1.
            if (((int)app.game_think_cnt & 1) == (num & 1))
            {
                num3 = 1;
            }
            else
            {
                num3 = -1;
            }
        }
        int num4 = this.move_chr_chk(app, num);
        // A character is also skipped when gchr_chk_life fails. It is skipped, too, when it is
        // off-screen with no route (num4 -1), is not a moving floor and lacks flag 8192.
        if (num3 == 1 || !this.gchr_chk_life(app, num) || ((app.gchr_flg[num] & 8192) == 0 && num4 == -1 && (int)app.gchr_move_type[num] != 5 && !this.chk_scr_area(app, num, (int)app.gchr_x[num], (int)app.gchr_y[num], 120, 0)))
        {
            // When skipped, a pending gchr_out_cnt is turned into flag 16 and a 120-tick think
            // wait.
            if ((int)app.gchr_out_cnt[num] > 0)
            {
                app.gchr_flg[num] |= 16;
                app.gchr_think_cnt[num] = 120;
                app.gchr_out_cnt[num] = 0;
            }
            return 1;
        }
        // Moving floors (type 5) keep their previous position; everyone else records it before
        // moving.
        if ((int)app.gchr_move_type[num] != 5)
        {
            app.gchr_bef_x[num] = app.gchr_x[num];
            app.gchr_bef_y[num] = app.gchr_y[num];
        }
        //最重要 主人公のこうどう
        //=====================================
        int num5 = 0;
        // num6 = 2 for a character wider than 60 whose image number is below 60. It is handed to
        // gctrl_gchr_move.
        int num6 = 1;
        if ((int)app.gchr_image_num[num] < 60 && (int)app.gchr_atr_size_x[num] > 60)
        {
            num6 = 2;
        }
        // During a player action, the code decides who keeps thinking. Under flag 10, other
        // characters from index 2 up stop. When scr_hensu[4084] has the KEY_DIR_SHARP bit, only
        // the actor and the lead continue, unless flag 11 applies to characters 0 or 1. Otherwise
        // only the actor continues. The exception is flag 11 with move_masu_flg 2, where
        // characters 0 and 1 continue instead.
        if (app.ply_act_flg > 0)
        {
            if (app.ply_act_flg == 10 && num >= 2 && (int)app.ply_act_num != num)
            {
                return 1;
            }
            if ((app.ply_act_flg != 11 || num >= 2) && (app.scr_hensu[4084] & KEY_DIR_SHARP) != 0)
            {
                if (num != (int)app.ply_act_num && num != (int)app.plyIdx)
                {
                    return 1;
                }
            }
            else
            {
                if ((app.ply_act_flg != 11 || (int)app.move_masu_flg != 2) && num != (int)app.ply_act_num)
                {
                    return 1;
                }
                if (app.ply_act_flg == 11 && num >= 2)
                {
                    return 1;
                }
            }

            // The actor's result from ply_act_go becomes the return value.
            num5 = (int)this.ply_act_go(app, num);//⭐⭐⭐⭐⭐⭐主人公の移動処理
        }
        else if ((int)app.ply_efe_num >= 3 && (int)app.ply_efe_num <= 5 && (int)app.ply_efe_cnt >= 0)
        {
            // While effects 3 to 5 run, only the lead continues. It skips movement and goes
            // straight to the rest handling.
            if (num != (int)app.plyIdx)
            {
                return 1;
            }
        }
        else
        {
            if (app.gchr_move_type[num] == 5)
            {
                // Moving floors act only while plyDth is 0. A positive speed moves the floor along
                // gchr_move_muki once gchr_think_cnt has counted down to 0, so a count of n delays
                // the move by n ticks. A speed of 0 or below runs mov_flor_flg_chk instead.
                if ((int)app.plyDth == 0)
                {
                    int num7 = (int)app.gchr_spd[num];
                    if (num7 > 0)
                    {
                        if ((int)app.gchr_think_cnt[num] == 0)
                        {
                            this.gctrl_gchr_move(app, num, app.gchr_move_muki[num], (short)num7, 3, (int)app.gchr_spd[num], num6);
                        }
                        else
                        {
                            app.gchr_think_cnt[num] -= 1;
                            if ((int)app.gchr_think_cnt[num] < 0)
                            {
                                app.gchr_think_cnt[num] = 0;
                            }
                        }
                    }
                    else
                    {
                        this.mov_flor_flg_chk(app, num);
                    }
                }
            }
            else
            {
                //主人公の移動処理
                if (((num == (int)app.plyIdx && (app.ply_fmov_x[num] != (int)app.gchr_object_x[num] * 65536 || app.ply_fmov_y[num] != (int)app.gchr_object_y[num] * 65536)) || (num != (int)app.plyIdx && ((int)app.gchr_x[num] != (int)app.gchr_object_x[num] || (int)app.gchr_y[num] != (int)app.gchr_object_y[num])) || ((int)app.gchr_old_z[num] != 0 || (int)app.gchr_add_pru_cnt[num] != 0 || app.gchr_rot_add[num] != 0)))
                {
                    // The character still has something to finish: a target not yet reached, a
                    // hop, a pulse or a turn. The lead compares its 16.16 copy against the target
                    // times 65536; others compare integers.
                    b = 0;
                    // When the lead is within one speed step of its next point on an axis, those
                    // key bits are cleared. On x, ~192 clears bits 64 and 128; on y, ~9 clears
                    // bits 1 and 8. For example, a next x of 100, x 95 and speed 8 clears the x
                    // bits.
                    if (num == (int)app.plyIdx && (int)app.sys_save[KEY_DIR_14] <= 1 && app.ply_next_pos_key != 0L)
                    {
                        int num8 = (int)app.ply_next_pos_x - (int)app.gchr_x[num];
                        int num9 = (int)app.ply_next_pos_y - (int)app.gchr_y[num];
                        if (num8 < 0)
                        {
                            num8 *= -1;
                        }
                        if (num9 < 0)
                        {
                            num9 *= -1;
                        }
                        if (num8 < (int)app.gchr_spd[num])
                        {
                            app.ply_next_pos_key &= -193L;
                        }
                        if (num9 < (int)app.gchr_spd[num])
                        {
                            app.ply_next_pos_key &= -10L;
                        }
                    }
                    num5 = (int)this.gctrl_gchr_move_add(app, num, 1, num4);
                    app.gchr_stp_cnt[num] = 0;
                    // chg_key_flgw at -1 allows a character swap check. Either way it is rearmed
                    // to a 6-tick wait. A swap needs a chg_key_flg mask bit and scr_hensu[430] and
                    // [431] both 0 or 1. It also needs none of bits 4, 8 and 64 (76) in
                    // scr_hensu[4084], and scr_flg[1652] must be 0. A swap clears all joystick
                    // state, plays a sound and zeroes num5.
                    if (num == (int)app.plyIdx && (long)app.chg_key_flgw == -1L)
                    {
                        if ((app.chg_key_flg & 549453824L) != 0L && (int)app.scr_hensu[430] >= 0 && (int)app.scr_hensu[430] < 2 && (int)app.scr_hensu[431] >= 0 && (int)app.scr_hensu[431] < 2)
                        {
                            app.chg_key_flgw = 6L;
                            app.chg_key_flg = 0L;
                            app.last_sepa_cnt = 6;
                            if ((((int)app.scr_hensu[4084] & 76) == 0) && (int)app.scr_flg[1652] == 0)
                            {
                                this.ply_main_chg(app);
                                if (app.continue_flg != 2)
                                {
                                    this.sp_chr_save(app, (int)app.scr_hensu[460], (int)app.scr_hensu[461]);
                                }
                                else
                                {
                                    app.last_sepa_cnt = KEY_DIR_6;
                                }
                                app.joyTrg = (app.joy = (app.joyAdd = (app.joyAddTrg = 0L)));
                                this.snd_req_sub(app, KEY_DIR_10, 1);
                                num5 = 0;
                            }
                        }
                        else
                        {
                            app.chg_key_flgw = 6L;
                            app.joy = (app.joyTrg = 0L);
                            num5 = 0;
                        }
                    }
                    app.gchr_stp_cnt[num] = 0;
                    // A pulse alternates gchr_add_pru between 3 and 0 each tick, and uses up one
                    // count each time it returns to 3. A count of 2 set together with pru 3 lasts
                    // four ticks and ends at 0.
                    if (app.gchr_add_pru_cnt[num] != 0)
                    {
                        if ((int)app.gchr_add_pru[num] == 0)
                        {
                            app.gchr_add_pru_cnt[num] -= 1;
                            if ((int)app.gchr_add_pru_cnt[num] == 0)
                            {
                                app.gchr_add_pru[num] = 0;
                            }
                            else
                            {
                                app.gchr_add_pru[num] = 3;
                            }
                        }
                        else
                        {
                            app.gchr_add_pru[num] = 0;
                        }
                    }
                    // The units digit of gchr_rot_add is the number of ticks between turns. Values
                    // below KEY_DIR_6 turn by -1 and others by +1, wrapping with & 3. The turn
                    // stops when the facing is back at gchr_rot_muki. Example: 13 turns once every
                    // 4 ticks.
                    if (app.gchr_rot_add[num] != 0)
                    {
                        int num10 = (int)app.gchr_rot_add[num] % 10;
                        int num11 = 1;
                        if ((int)app.gchr_rot_add[num] < KEY_DIR_6)
                        {
                            num11 = -1;
                        }
                        if (((int)app.gchr_rot_cnt[num] & 255) >= num10)
                        {
                            app.gchr_muki[num] = (sbyte)((int)app.gchr_muki[num] + num11);
                            app.gchr_muki[num] = (sbyte)(app.gchr_muki[num] & 3);
                            if (app.gchr_muki[num] == app.gchr_rot_muki[num])
                            {
                                app.gchr_rot_add[num] = 0;
                            }
                            app.gchr_rot_cnt[num] = 0;
                        }
                        else
                        {
                            app.gchr_rot_cnt[num] += 1;
                        }
                    }
                    // A hop: gchr_old_z counts the hops left and gchr_object_z is the vertical
                    // speed, which loses 256 each tick. From 576, z goes 320, 384, 192, then lands
                    // at 0 on the fourth tick. The speed resets to gchr_make_z while hops remain.
                    // A non-zero gchr_bef_z also spins the facing every tick, -1 for value 1 and
                    // +1 otherwise.
                    if (app.gchr_old_z[num] != 0)
                    {
                        if (app.gchr_bef_z[num] != 0)
                        {
                            int num12 = 1;
                            if ((int)app.gchr_bef_z[num] == 1)
                            {
                                num12 = -1;
                            }
                            app.gchr_muki[num] = (sbyte)((int)app.gchr_muki[num] + num12);
                            app.gchr_muki[num] = (sbyte)(app.gchr_muki[num] & 3);
                        }
                        app.gchr_object_z[num] -= 256;
                        app.gchr_z[num] += app.gchr_object_z[num];
                        if ((int)app.gchr_z[num] <= 0)
                        {
                            app.gchr_z[num] = 0;
                            app.gchr_old_z[num] -= 1;
                            if ((int)app.gchr_old_z[num] > 0)
                            {
                                app.gchr_object_z[num] = app.gchr_make_z[num];
                            }
                        }
                    }
                    else if (num4 != -1 && (int)app.gchr_x[num] == (int)app.gchr_object_x[num] && (int)app.gchr_y[num] == (int)app.gchr_object_y[num] && (int)app.gchr_old_z[num] != 0 && (int)app.gchr_add_pru_cnt[num] == 0 && (int)app.gchr_rot_add[num] == 0)
                    {
                        b = 1;
                    }
                }
                else if ((int)app.ply_act_num == num && this.ply_status_chk(app, 0))
                {
                    // The actor, when it is not moving and status check 0 passes, is placed on the
                    // lead. Actor 1 also copies the lead's facing. Its y puts its top at lead y -
                    // (height - 1) + 8: for example, 200 - 59 + 8 = 149 for a 60-high actor.
                    if ((int)app.ply_act_num == 1)
                    {
                        app.gchr_muki[num] = (app.gchr_move_muki[num] = app.gchr_muki[(int)app.plyIdx]);
                    }
                    int num13 = (int)app.gchr_y[(int)app.plyIdx] - ((int)app.gchr_atr_size_y[(int)app.ply_act_num] - 1) + 8;
                    app.gchr_x[(int)app.ply_act_num] = (app.gchr_object_x[(int)app.ply_act_num] = app.gchr_x[(int)app.plyIdx]);
                    app.gchr_y[(int)app.ply_act_num] = (app.gchr_object_y[(int)app.ply_act_num] = (short)num13);
                    if ((int)app.ply_act_num < 2)
                    {
                        app.ply_fmov_x[(int)app.ply_act_num] = (int)app.gchr_x[(int)app.ply_act_num] * 65536;
                        app.ply_fmov_y[(int)app.ply_act_num] = (int)app.gchr_y[(int)app.ply_act_num] * 65536;
                    }
                }
            }
        }
        // Runs only for a character at rest without flag bit 2. It first clears bit 512.
        if (b != 0 && (app.gchr_flg[num] & 2) == 0)
        {
            app.gchr_flg[num] &= -513;
            // With flag bit 1024, the character sets bits 64 and 128 and steps one cell opposite
            // its facing ((muki + 2) & 3, so 1 becomes 3), at speed 60 / cel_move_cnt.
            if ((app.gchr_flg[num] & 1024) != 0)
            {
                int num14 = -1;
                app.gchr_flg[num] |= 192;
                sbyte b2 = (sbyte)((int)app.gchr_muki[num] + 2 & 3);
                int num15 = 60 / (int)gameSystem.cel_move_cnt;
                this.gctrl_gchr_move(app, num, b2, (short)num15, 1, num15, num6);
                if (num == (int)app.plyIdx)
                {
                    // For the lead, talk_chk probes in front. A hit within atrWlk[3]'s range takes
                    // precedence and leaves ply_srp_flg alone. A hit within atrWlk[5]'s range
                    // starts the srp state for 8 ticks. The lead always returns 1 here.
                    num14 = this.talk_chk(app, num, (int)app.gchr_x[num], (int)app.gchr_y[num], (int)app.gchr_muki[num], 3);
                    if (app.atrWlk[3] > 0 && num14 >= 0 && num14 <= (int)app.atrWlk[3])
                    {
                    }
                    else if (app.atrWlk[5] > 0 && num14 >= 0 && num14 <= (int)app.atrWlk[5])
                    {
                        app.ply_srp_flg = 1;
                        app.ply_srp_cnt = 8;
                    }
                    num5 = 1;
                }
                // With no talk hit and bit 1048576 set, the flags are cleared only after
                // gchr_stp_cnt becomes positive. Otherwise ~1049792 clears bits 1048576, 1024, 128
                // and 64 at once, and the damage counter is capped at 6.
                if (num14 < 0 && (app.gchr_flg[num] & 1048576) != 0)
                {
                    if ((int)app.gchr_stp_cnt[num] > 0)
                    {
                        app.gchr_flg[num] &= -1049793;
                    }
                }
                else
                {
                    app.gchr_flg[num] &= -1049793;
                    if (app.ply_srp_flg == 0)
                    {
                        app.gchr_move_muki[num] = app.gchr_muki[num];
                    }
                    if ((int)app.gchr_dam_cnt[num] > 6)
                    {
                        app.gchr_dam_cnt[num] = 6;
                    }
                }
            }
            else if ((int)app.gchr_out_cnt[num] != 0)
            {
                // A character with a gchr_out_cnt turns one step clockwise in index order whenever
                // the count's low 2 bits are zero.
                if (((int)app.gchr_out_cnt[num] & 3) == 0)
                {
                    app.gchr_muki[num] = (app.gchr_move_muki[num] = (sbyte)((int)app.gchr_muki[num] + 1 & 3));
                }
            }
            // num4 is the route slot from move_chr_chk, or -1 for none. The route advances only at
            // rest: first the point's wait counts down, then the next point is loaded.
            if (num4 != -1)
            {
                if ((int)app.move_wait_time[num4] > 0)
                {
                    app.move_wait_time[num4]--;
                    // While the wait runs, character 0 holding joy bit 1024 with scr_flg[59] set
                    // sets frate_high to 200.
                    if ((app.joy & 1024L) != 0L && (int)app.scr_flg[59] != 0 && num == 0)
                    {
                        this.shared_data.frate_high = 200;
                    }
                }
                else if ((int)app.move_pos_idx[num4] < (int)app.move_pos_cnt[num4])
                {
                    short num16 = 0;
                    int num18 = 0;
                    // The point becomes the new target. move_jmp 2 also teleports there on the
                    // same map.
                    app.gchr_object_x[num] = app.move_pos_x[num4][(int)app.move_pos_idx[num4]];
                    app.gchr_object_y[num] = app.move_pos_y[num4][(int)app.move_pos_idx[num4]];
                    if ((int)app.move_jmp[num4][(int)app.move_pos_idx[num4]] == 2)
                    {
                        app.gchr_x[num] = app.move_pos_x[num4][(int)app.move_pos_idx[num4]];
                        app.gchr_y[num] = app.move_pos_y[num4][(int)app.move_pos_idx[num4]];
                        if (num < 2)
                        {
                            app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
                            app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
                        }
                    }
                    else if ((int)app.move_jmp[num4][(int)app.move_pos_idx[num4]] != 0)
                    {
                        // Any other non-zero move_jmp on the lead requests a map jump: warp
                        // position, facing and map are stored, local_map_jmp is set to 2 and
                        // scr_hensu[257] to 6. q_save_flg is raised when scr_hensu[422] is 0.
                        // Other characters teleport and refresh their view when v2_chr_view_chk is
                        // not -1.
                        if ((int)app.plyIdx == num)
                        {
                            app.player_walk_end_flg_bk = app.player_walk_end_flg;
                            app.worpPosX = app.move_pos_x[num4][(int)app.move_pos_idx[num4]];
                            app.worpPosY = app.move_pos_y[num4][(int)app.move_pos_idx[num4]];
                            app.worpMuki = app.gchr_muki[num];
                            app.worpMap = app.mapNum;
                            app.local_map_jmp = 2;
                            app.scr_hensu[257] = 6;
                            if ((int)app.scr_hensu[422] == 0)
                            {
                                app.q_save_flg = true;
                            }
                        }
                        else
                        {
                            app.gchr_x[num] = app.move_pos_x[num4][(int)app.move_pos_idx[num4]];
                            app.gchr_y[num] = app.move_pos_y[num4][(int)app.move_pos_idx[num4]];
                            if (num < 2)
                            {
                                app.ply_fmov_x[num] = (int)app.gchr_x[num] * 65536;
                                app.ply_fmov_y[num] = (int)app.gchr_y[num] * 65536;
                            }
                            if (this.v2_chr_view_chk(app, num) != -1)
                            {
                                this.gctrl_char_view_change(app, num);
                            }
                        }
                        num18 = 1;
                    }
                    // Speed is taken per point. Facing is updated unless bit 128 is set without
                    // gchr_flg2 bit 8.
                    app.gchr_spd[num] = app.move_spd[num4][(int)app.move_pos_idx[num4]];
                    if ((app.gchr_flg[num] & 128) == 0 || (app.gchr_flg2[num] & 8) != 0)
                    {
                        // Direction 127 means facing the target. The angle from sub_deg_get,
                        // offset by KEY_DIR_31, is divided into 90-degree quadrants and masked to
                        // 0..3. The facing is left as it is when the character already stands on
                        // the point.
                        if ((int)app.move_muki[num4][(int)app.move_pos_idx[num4]] == 127)
                        {
                            if ((int)app.gchr_x[num] != (int)app.move_pos_x[num4][(int)app.move_pos_idx[num4]] || (int)app.gchr_y[num] != (int)app.move_pos_y[num4][(int)app.move_pos_idx[num4]])
                            {
                                num16 = this.sub_deg_get(app, (int)app.gchr_x[num], (int)app.gchr_y[num], (int)app.gchr_object_x[num], (int)app.gchr_object_y[num]);
                                app.gchr_move_muki[num] = (app.gchr_muki[num] = (sbyte)((int)(num16 + gameSystem.KEY_DIR_31) / 90 & 3));
                                if (num == (int)app.plyIdx)
                                {
                                    app.worpMuki = app.gchr_move_muki[num];
                                }
                                app.gchr_talk_flg[num] = -1;
                                if (num < 2)
                                {
                                    app.ply_fmov_muki[num] = (sbyte)app.gchr_move_muki[num];
                                }
                            }
                        }
                        else
                        {
                            app.gchr_move_muki[num] = (app.gchr_muki[num] = app.move_muki[num4][(int)app.move_pos_idx[num4]]);
                            if (num == (int)app.plyIdx)
                            {
                                app.worpMuki = app.gchr_move_muki[num];
                                if ((int)app.gchr_talk_id != -1)
                                {
                                    app.gchr_talk_flg[(int)app.gchr_talk_id] = -1;
                                    app.gchr_talk_id = -1;
                                }
                            }
                            if (num < 2)
                            {
                                app.ply_fmov_muki[num] = (sbyte)app.gchr_move_muki[num];
                            }
                        }
                    }
                    // When the partner was moved by a jump point, its new position and facing are
                    // stored for the sub warp.
                    if (num18 != 0 && num == (int)app.ply_sub_num)
                    {
                        app.worpMukiSub = app.gchr_move_muki[num];
                        app.worpPosXSub = app.gchr_x[num];
                        app.worpPosYSub = app.gchr_y[num];
                    }
                    int num19 = this.ply_npc_get(app);
                    if (num19 > 0 && num19 == num)
                    {
                        app.ply_npc_muki = (int)app.gchr_muki[num];
                    }
                    // The point's wait is loaded before its flag set and clear masks are applied
                    // to gchr_flg.
                    app.move_wait_time[num4] = (int)app.move_wait[num4][(int)app.move_pos_idx[num4]];
                    if (app.move_flg_set[num4][(int)app.move_pos_idx[num4]] != 0)
                    {
                        app.gchr_flg[num] |= app.move_flg_set[num4][(int)app.move_pos_idx[num4]];
                    }
                    if (app.move_flg_clr[num4][(int)app.move_pos_idx[num4]] != 0)
                    {
                        app.gchr_flg[num] &= ~(int)app.move_flg_clr[num4][(int)app.move_pos_idx[num4]];
                    }
                    // A hop count starts a hop at speed 576 with spin mode gchr_bef_z. A turn
                    // value is read only when there is no hop. Its low byte is scaled by 10 when
                    // below 10, so 3 becomes 30 and turns every tick.
                    if ((int)app.move_pyon_cnt[num4][(int)app.move_pos_idx[num4]] != 0)
                    {
                        app.gchr_old_z[num] = app.move_pyon_cnt[num4][(int)app.move_pos_idx[num4]];
                        app.gchr_object_z[num] = (app.gchr_make_z[num] = 576);
                        app.gchr_bef_z[num] = app.move_pyon_rot[num4][(int)app.move_pos_idx[num4]];
                    }
                    else if (app.move_pyon_rot[num4][(int)app.move_pos_idx[num4]] != 0)
                    {
                        int num20 = (int)((byte)(app.move_pyon_rot[num4][(int)app.move_pos_idx[num4]] & 255));
                        if (num20 < 10)
                        {
                            num20 *= 10;
                        }
                        app.gchr_rot_add[num] = (sbyte)num20;
                        app.gchr_rot_cnt[num] = 0;
                        app.gchr_rot_muki[num] = app.gchr_muki[num];
                    }
                    if ((int)app.move_pru_cnt[num4][(int)app.move_pos_idx[num4]] != 0)
                    {
                        app.gchr_add_pru_cnt[num] = app.move_pru_cnt[num4][(int)app.move_pos_idx[num4]];
                        app.gchr_add_pru[num] = 3;
                    }
                    if ((int)app.move_kubifuri_cnt[num4][(int)app.move_pos_idx[num4]] > 0)
                    {
                        app.gchr_image_num[num] = app.move_kubifuri_img[num4][(int)app.move_pos_idx[num4]];
                        app.gchr_kubifuri_cnt[num] = app.move_kubifuri_cnt[num4][(int)app.move_pos_idx[num4]];
                        app.gchr_kubifuri_wait[num] = app.move_kubifuri_wait[num4][(int)app.move_pos_idx[num4]];
                    }
                    // Only the first command slot of each point runs. Codes 69, 68/70/85, 72, 77
                    // and 86 dispatch to effect, flag, variable, sound and vibration calls; other
                    // codes do nothing.
                    for (int i = 0; i < 1; i++)
                    {
                        switch ((int)app.move_cmd_para[num4][(int)app.move_pos_idx[num4]][i][0])
                        {
                            case 69:
                                this.efe_set(app, app.move_cmd_para[num4][(int)app.move_pos_idx[num4]][i][1], app.move_cmd_para[num4][(int)app.move_pos_idx[num4]][i][2], app.move_cmd_para[num4][(int)app.move_pos_idx[num4]][i][3], app.move_cmd_para[num4][(int)app.move_pos_idx[num4]][i][4], app.move_cmd_para[num4][(int)app.move_pos_idx[num4]][i][5]);
                                break;
                            case 68:
                            case 70:
                            case 85:
                                this.scr_flg_set(app, app.move_cmd_para[num4][(int)app.move_pos_idx[num4]][i][1], app.move_cmd_para[num4][(int)app.move_pos_idx[num4]][i][2]);
                                break;
                            case 72:
                                this.scr_hensu_set(app, app.move_cmd_para[num4][(int)app.move_pos_idx[num4]][i][1], app.move_cmd_para[num4][(int)app.move_pos_idx[num4]][i][2]);
                                break;
                            case 77:
                                this.scr_snd_req(app, app.move_cmd_para[num4][(int)app.move_pos_idx[num4]][i][1], app.move_cmd_para[num4][(int)app.move_pos_idx[num4]][i][2]);
                                break;
                            case 86:
                                this.vib_time_set(app, app.move_cmd_para[num4][(int)app.move_pos_idx[num4]][i][1]);
                                break;
                        }
                    }
                    // A non-looping route that has used its last point, has no wait, stands on its
                    // target and has no hop, pulse or turn left removes its character at once.
                    app.move_pos_idx[num4] += 1;
                    if (app.move_lop_flg[num4] == 0 && (int)app.move_wait_time[num4] == 0 && (int)app.move_pos_idx[num4] >= (int)app.move_pos_cnt[num4] && (int)app.gchr_object_x[num] == (int)app.gchr_x[num] && (int)app.gchr_object_y[num] == (int)app.gchr_y[num] && (int)app.gchr_old_z[num] == 0 && (int)app.gchr_add_pru_cnt[num] == 0 && app.gchr_rot_add[num] == 0)
                    {
                        this.move_chr_kill(app, num);
                    }
                }
                else if (app.move_lop_flg[num4] != 0)
                {
                    // Past the last point, a looping route restarts at 0; otherwise the character
                    // is removed.
                    app.move_pos_idx[num4] = 0;
                }
                else
                {
                    this.move_chr_kill(app, num);
                }
            }
            else if (this.tnk_act_chk(app, num) && this.muki_chg_chk(app, num))
            {
                // With no route, special types act only after tnk_act_chk passes and the
                // muki_chg_chk cooldown is over. Because of &&, the cooldown counts down only on
                // ticks where tnk_act_chk passes.
                if (app.gchr_move_type[num] == KEY_DIR_3)
                {
                    this.switch_on_chr_chk(app, num);
                }
                else if (app.gchr_move_type[num] == KEY_DIR_5)
                {
                    this.tbox_tmp_think(app, num);
                }
            }
        }
        //=====================================================================
        // たのしさポイント→フェアリー移動処理
        if (app.sys_save[KEY_DIR_16] == 0 && num == (int)app.plyIdx)
        {
            // ジャンプフェアリー移動処理（通常移動再開時）
            if ((app.gchr_flg[num] & 1024) == 0 && this.fairy_last_jump_flg != 0)
            {
                // When jump bit 1024 has just cleared, three fairy_move_chk steps at the lead's
                // speed run, then all three fairy targets snap to the lead.
                this.fairy_move_chk(app, (int)app.gchr_spd[(int)app.plyIdx], 0);
                this.fairy_move_chk(app, (int)app.gchr_spd[(int)app.plyIdx], 0);
                this.fairy_move_chk(app, (int)app.gchr_spd[(int)app.plyIdx], 0);
                app.fairy_obj_x[0] = app.gchr_x[num];
                app.fairy_obj_y[0] = app.gchr_y[num];
                app.fairy_obj_x[1] = app.gchr_x[num];
                app.fairy_obj_y[1] = app.gchr_y[num];
                app.fairy_obj_x[2] = app.gchr_x[num];
                app.fairy_obj_y[2] = app.gchr_y[num];
                this.fairy_last_jump_flg = 0;
            }
            // ジャンプフェアリー移動処理（ジャンプ時）
            else if ((app.gchr_flg[num] & 1024) != 0 && this.fairy_last_jump_flg == 0)
            {
                // The same resync runs when bit 1024 has just been set, and the new state is
                // recorded.
                this.fairy_move_chk(app, (int)app.gchr_spd[(int)app.plyIdx], 0);
                this.fairy_move_chk(app, (int)app.gchr_spd[(int)app.plyIdx], 0);
                this.fairy_move_chk(app, (int)app.gchr_spd[(int)app.plyIdx], 0);
                app.fairy_obj_x[0] = app.gchr_x[num];
                app.fairy_obj_y[0] = app.gchr_y[num];
                app.fairy_obj_x[1] = app.gchr_x[num];
                app.fairy_obj_y[1] = app.gchr_y[num];
                app.fairy_obj_x[2] = app.gchr_x[num];
                app.fairy_obj_y[2] = app.gchr_y[num];
                this.fairy_last_jump_flg = 1;
            }
        }
        //====================================================================

        return num5;
    }

    //========================================
    //  キャラクター　移動可能状態チェック
    //========================================
    private bool muki_chg_chk(gameSystem.GameLib app, int num)
    {
            // A cooldown counter: a non-zero value is decremented and blocks the action. For
            // example, 2 gives false, false, then true.
            if ((int)app.gchr_muki_chg[num] != 0)
            {
                app.gchr_muki_chg[num]--;
                return false;
            }
            return true;
    }
}
