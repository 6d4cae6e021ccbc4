public partial class gameSystem
{
    // Fields first used in this file (their declarations were missing).
    int[] drag_area_ht = new int[7];
    /// <summary>
    /// Each array here has seven slots indexed by drag_id, so drag_id must stay in 0..6 for these
    /// fields. The "2" arrays hold the secondary rectangle. drag_ctrl tests it against the current
    /// touch position only after a touch is already bound to the drag.
    /// </summary>
    int[] drag_area_ht2 = new int[7];
    int[] drag_area_wh = new int[7];
    int[] drag_area_wh2 = new int[7];
    /// <summary>
    /// drag_area_x and drag_area_y already include screen_ofx and screen_ofy, added by
    /// drag_area_set_sub, so they are compared directly with raw touch coordinates.
    /// </summary>
    int[] drag_area_x = new int[7];
    int[] drag_area_x2 = new int[7];
    int[] drag_area_y = new int[7];
    int[] drag_area_y2 = new int[7];
    /// <summary>
    /// Last touch position seen while the drag was held. After release, drag_ctrl reads it to
    /// compute the final delta, the move offsets and the tapped key cell.
    /// </summary>
    int[] drag_end_x = new int[7];
    int[] drag_end_y = new int[7];
    /// <summary>
    /// Touch slot (0..2) bound to this drag, or -1 when no touch is bound. drag_ctrl resets it to
    /// -1 on every release.
    /// </summary>
    int[] drag_idx = new int[7];
    /// <summary>
    /// Key-area grid. Cells are numbered row by row with xlen cells per row, spaced addx and addy
    /// apart, each width by height in size, and starting at the area origin plus ofx and ofy. max
    /// is the cell count, and 0 turns the tap test off.
    /// </summary>
    int[] drag_key_area_addx = new int[7];
    int[] drag_key_area_addy = new int[7];
    int[] drag_key_area_height = new int[7];
    int[] drag_key_area_max = new int[7];
    int[] drag_key_area_ofx = new int[7];
    int[] drag_key_area_ofy = new int[7];
    int[] drag_key_area_width = new int[7];
    int[] drag_key_area_xlen = new int[7];
    /// <summary>
    /// Absolute x and y offsets applied by drag_ctrl_start_pos_set. drag_ctrl subtracts them from
    /// the flick travel so that a shifted start point is not counted as finger movement.
    /// </summary>
    int[] drag_sub_dist_x = new int[7];
    int[] drag_sub_dist_y = new int[7];
    /// <summary>
    /// Per-drag drum data stored by dram_roll_init: the item, string and icon arrays, plus the
    /// drum's width and height, which dram_area_set reads.
    /// </summary>
    short[] dram_roll_height = new short[7];
    short[][] dram_roll_icon_list = new short[7][];
    short[][] dram_roll_list = new short[7][];
    string[][] dram_roll_str_list = new string[7][];
    short[] dram_roll_width = new short[7];
    // ドラッグ座標をＸＹ補正して始点座標に設定
    public void drag_ctrl_start_pos_set(int drag_id, int ofx, int ofy)
    {
        // -1 means no drag start is recorded, so there is nothing to shift.
        if (drag_start_x[drag_id] == -1)
        {
            return;
        }

        int touch_idx;
        int drag_xx = drag_area_x[drag_id];
        int drag_yy = drag_area_y[drag_id];
        int drag_wwh = drag_area_wh[drag_id];
        int drag_hht = drag_area_ht[drag_id];
        // The last clause needs drag_idx to be set, so only the already bound slot can match. That
        // slot must also have last_touch_pos_x == -1 and lie strictly inside the primary area.
        for (touch_idx = 0; touch_idx < 3; touch_idx++)
        {
            if (touch_pos_x[touch_idx] != -1 && last_touch_pos_x[touch_idx] == -1 &&
            (drag_idx[drag_id] == -1 || drag_idx[drag_id] == touch_idx) &&
            (drag_idx[drag_id] != -1 && touch_pos_x[touch_idx] > drag_xx && touch_pos_x[touch_idx] < drag_xx + drag_wwh && touch_pos_y[touch_idx] > drag_yy && touch_pos_y[touch_idx] < drag_yy + drag_hht))
            {
                break;
            }
        }

        if (touch_idx < 3)
        {
            // drag_button_ctrl passes in the negated leftover scroll offset. The next delta that
            // drag_ctrl computes (touch minus start) therefore begins at that leftover instead of
            // 0. For example, a leftover of -20 gives ofx = 20, and the next delta is -20.
            drag_start_x[drag_id] = touch_pos_x[touch_idx] + ofx;
            drag_start_y[drag_id] = touch_pos_y[touch_idx] + ofy;
            drag_sub_dist_x[drag_id] = 0;
            drag_sub_dist_y[drag_id] = 0;
            if (ofx != 0 || ofy != 0)
            {
                // The distance between the shifted start and the touch is the length of (ofx,
                // ofy). A carried offset of 5 or more by get_distance puts the drag straight into
                // move mode instead of waiting for the normal threshold.
                if (get_distance(drag_start_x[drag_id], drag_start_y[drag_id], touch_pos_x[touch_idx], touch_pos_y[touch_idx]) >= 5)
                {
                    drag_mode[drag_id] = 1;
                    // Stored as absolute values so drag_ctrl can subtract them from the measured
                    // flick travel.
                    drag_sub_dist_x[drag_id] = ofx;
                    if (drag_sub_dist_x[drag_id] < 0)
                    {
                        drag_sub_dist_x[drag_id] *= -1;
                    }
                    drag_sub_dist_y[drag_id] = ofy;
                    if (drag_sub_dist_y[drag_id] < 0)
                    {
                        drag_sub_dist_y[drag_id] *= -1;
                    }
                }
            }
        }
    }

    // ドラッグ範囲を設定
    public void drag_area_set(int drag_id, int x, int y, int wh, int ht,
    int key_area_ofx = 0, int key_area_ofy = 0,
    int key_area_max = 0, int key_area_xlen = 0,
    int key_area_width = 0, int key_area_height = 0,
    int key_area_addx = 0, int key_area_addy = 0)
    {
        // The same rectangle serves as both the primary and the secondary area.
        drag_area_set_sub(drag_id, x, y, wh, ht, x, y, wh, ht, key_area_ofx, key_area_ofy,
        key_area_max, key_area_xlen, key_area_width, key_area_height, key_area_addx, key_area_addy);
    }

    /// <summary>
    /// Stores both rectangles and the key-grid parameters for one drag_id. In drag_ctrl, a touch is
    /// accepted if its first position lies inside the primary rectangle, or if it is already bound
    /// and is currently inside the secondary rectangle.
    /// </summary>
    public void drag_area_set_sub(int drag_id, int x, int y, int wh, int ht, int x2, int y2, int wh2, int ht2,
    int key_area_ofx, int key_area_ofy,
    int key_area_max, int key_area_xlen,
    int key_area_width, int key_area_height, int key_area_addx, int key_area_addy)
    {
        // Setting drag_set_flg enables drag_ctrl and the drag_button functions, which all return
        // early while it is 0.
        drag_set_flg[drag_id] = 1;
        drag_reset_flg[drag_id] = 0;

        // The screen offset is added once here so every later hit test can use raw touch
        // coordinates.
        drag_area_x[drag_id] = x + screen_ofx;
        drag_area_y[drag_id] = y + screen_ofy;
        drag_area_wh[drag_id] = wh;
        drag_area_ht[drag_id] = ht;

        drag_area_x2[drag_id] = x2 + screen_ofx;
        drag_area_y2[drag_id] = y2 + screen_ofy;
        drag_area_wh2[drag_id] = wh2;
        drag_area_ht2[drag_id] = ht2;

        drag_key_area_max[drag_id] = key_area_max;
        drag_key_area_xlen[drag_id] = key_area_xlen;
        drag_key_area_addx[drag_id] = key_area_addx;
        drag_key_area_addy[drag_id] = key_area_addy;

        drag_key_area_width[drag_id] = key_area_width;
        drag_key_area_height[drag_id] = key_area_height;
        drag_key_area_ofx[drag_id] = key_area_ofx;
        drag_key_area_ofy[drag_id] = key_area_ofy;
    }

    // ドラッグ処理
    // 戻り値
    //  ０：ドラッグされていない
    //  １：通常ドラッグ
    public int drag_ctrl(int drag_id, out int move_add_pos_x, out int move_add_pos_y, out int key_on_area,
    out int move_ofs_x, out int move_ofs_y, bool flick_on, int flick_time, int dist)
    {
        int drag_xx;
        int drag_yy;
        int drag_wwh;
        int drag_hht;
        int drag_xx2;
        int drag_yy2;
        int drag_wwh2;
        int drag_hht2;

        int touch_idx;
        int pos_x;
        int pos_y;
        int area_max;

        int result;
        int key_xx;
        int dist_x, dist_y;

        // Besides the documented 0 and 1, the result can be KEY_DIR_5 when a pad direction cancels
        // the drag, or KEY_DIR_4 for a tap on a key-area cell, with key_on_area holding the cell.
        // On release it can also be a flick code from 2 to 17.
        result = 0;
        move_add_pos_x = 0;
        move_add_pos_y = 0;
        key_on_area = -1;

        // -1 in move_ofs_x and move_ofs_y means no position is reported this frame.
        move_ofs_x = -1;
        move_ofs_y = -1;

        if (drag_set_flg[drag_id] == 0)
        {
            return 0;
        }

        // A pending drag_wait ignores input for that many calls, counting down by one per call.
        if (drag_wait[drag_id] > 0)
        {
            drag_wait[drag_id]--;
            return 0;
        }

        drag_xx = drag_area_x[drag_id];
        drag_yy = drag_area_y[drag_id];
        drag_wwh = drag_area_wh[drag_id];
        drag_hht = drag_area_ht[drag_id];

        drag_xx2 = drag_area_x2[drag_id];
        drag_yy2 = drag_area_y2[drag_id];
        drag_wwh2 = drag_area_wh2[drag_id];
        drag_hht2 = drag_area_ht2[drag_id];

        drag_reset_flg[drag_id] = 0;

        // Any DEF_KEY_MOVE bit in the pad state discards the whole drag state, so a touch drag and
        // pad movement never combine.
        if ((gameLibWork.joy & DEF_KEY_MOVE) != 0)//十字移動と同時になかったことにする
        {
            drag_start_x[drag_id] = -1;
            drag_start_y[drag_id] = -1;
            drag_idx[drag_id] = -1;
            drag_mode[drag_id] = 0;
            drag_time[drag_id] = 0;
            return KEY_DIR_5;
        }

        // A slot matches if it is the bound slot (or no slot is bound) and passes the
        // last_touch_pos_x == -1 test. It must also either have begun inside the primary area, or,
        // once bound, be inside the secondary area now. The first matching slot wins.
        for (touch_idx = 0; touch_idx < 3; touch_idx++)
        {
            if (touch_pos_x[touch_idx] != -1 && last_touch_pos_x[touch_idx] == -1 &&
            (drag_idx[drag_id] == -1 || drag_idx[drag_id] == touch_idx) &&
            ((first_touch_pos_x[touch_idx] > drag_xx && first_touch_pos_x[touch_idx] < drag_xx + drag_wwh && first_touch_pos_y[touch_idx] > drag_yy && first_touch_pos_y[touch_idx] < drag_yy + drag_hht) ||
            (drag_idx[drag_id] != -1 && touch_pos_x[touch_idx] > drag_xx2 && touch_pos_x[touch_idx] < drag_xx2 + drag_wwh2 && touch_pos_y[touch_idx] > drag_yy2 && touch_pos_y[touch_idx] < drag_yy2 + drag_hht2)))
            {
                break;
            }
        }

        if (touch_idx < 3)
        {
            // Binding the slot makes later frames follow the same finger.
            drag_idx[drag_id] = touch_idx;
            // drag_time counts held frames, capped at 100. The flick test on release compares it
            // with flick_time.
            if (drag_time[drag_id] < 100)
            {
                drag_time[drag_id]++;
            }

            pos_x = touch_pos_x[touch_idx];
            pos_y = touch_pos_y[touch_idx];

            drag_end_x[drag_id] = pos_x;
            drag_end_y[drag_id] = pos_y;

            // Offset of the touch from the primary area's origin, so callers can locate the finger
            // inside the area.
            move_ofs_x = pos_x - drag_xx;
            move_ofs_y = pos_y - drag_yy;

            // The first frame only records the start point; deltas begin on the next frame.
            if (drag_start_x[drag_id] == -1)
            {
                drag_start_x[drag_id] = pos_x;
                drag_start_y[drag_id] = pos_y;
            }
            else
            {
                move_add_pos_x = pos_x - drag_start_x[drag_id];
                move_add_pos_y = pos_y - drag_start_y[drag_id];
                // Until the finger has moved dist (by get_distance) from the start, the mode stays
                // 0 and the delta is reported as zero. Small jitters therefore neither scroll the
                // list nor cancel a tap.
                if (drag_mode[drag_id] == 0)
                {
                    if (get_distance(drag_start_x[drag_id], drag_start_y[drag_id], pos_x, pos_y) >= dist)
                    {
                        drag_mode[drag_id] = 1;
                    }
                    else
                    {
                        move_add_pos_x = 0;
                        move_add_pos_y = 0;
                    }
                }
            }

            result = drag_mode[drag_id];
        }
        else
        {
            // A release with the mode still 0 is a tap, so the last position is tested against the
            // key grid.
            if ((drag_mode[drag_id] == 0) && (drag_start_x[drag_id] != -1))
            {
                move_ofs_x = drag_end_x[drag_id] - drag_xx;
                move_ofs_y = drag_end_y[drag_id] - drag_yy;

                if (drag_key_area_max[drag_id] > 0)
                {
                    drag_xx += drag_key_area_ofx[drag_id];
                    drag_yy += drag_key_area_ofy[drag_id];
                    area_max = drag_key_area_max[drag_id];
                    // Cell k sits at column k % xlen and row k / xlen. For example, xlen 3, addx
                    // 40 and addy 30 put cell 4 at offset (40, 30) from the grid origin. Bounds
                    // are strict and the first containing cell wins. xlen must be nonzero whenever
                    // max is positive.
                    for (key_xx = 0; key_xx < area_max; key_xx++)
                    {
                        if (drag_end_x[drag_id] > drag_xx + (key_xx % drag_key_area_xlen[drag_id]) * drag_key_area_addx[drag_id] &&
                        drag_end_x[drag_id] < (drag_xx + (key_xx % drag_key_area_xlen[drag_id]) * drag_key_area_addx[drag_id]) + drag_key_area_width[drag_id] &&
                        drag_end_y[drag_id] > drag_yy + (key_xx / drag_key_area_xlen[drag_id]) * drag_key_area_addy[drag_id] &&
                        drag_end_y[drag_id] < (drag_yy + (key_xx / drag_key_area_xlen[drag_id]) * drag_key_area_addy[drag_id]) + drag_key_area_height[drag_id])
                        {
                            key_on_area = key_xx;
                            break;
                        }
                    }

                    if (key_on_area >= 0)
                    {
                        result = KEY_DIR_4;
                    }
                }
            }
            else if ((flick_on == true) && (drag_time[drag_id] < flick_time) && (drag_mode[drag_id] == 1))
            {
                // A flick needs flick_on, move mode, and a hold shorter than flick_time frames.
                // The released slot is found through last_touch_pos_x and the bound index.
                for (touch_idx = 0; touch_idx < 3; touch_idx++)
                {
                    if (last_touch_pos_x[touch_idx] != -1 && drag_idx[drag_id] == touch_idx)
                    {
                        break;
                    }
                }

                if (touch_idx < 3)
                {
                    // Travel is measured from the start point to the last recorded touch, minus
                    // any offset carried in by drag_ctrl_start_pos_set.
                    dist_x = drag_start_x[drag_id] - last_touch_pos_x[touch_idx];
                    if (dist_x < 0)
                    {
                        dist_x *= -1;
                    }
                    dist_y = drag_start_y[drag_id] - last_touch_pos_y[touch_idx];
                    if (dist_y < 0)
                    {
                        dist_y *= -1;
                    }
                    if (drag_sub_dist_x[drag_id] != 0) dist_x -= drag_sub_dist_x[drag_id];
                    if (drag_sub_dist_y[drag_id] != 0) dist_y -= drag_sub_dist_y[drag_id];

                    // Only travel above KEY_DIR_6 on either axis counts, and the larger axis (x on
                    // a tie) decides the direction.
                    if (dist_x > KEY_DIR_6 || dist_y > KEY_DIR_6)
                    {
                        // The horizontal base code is 10 when x decreased and 2 when it increased,
                        // and a magnitude step of 1 to 3 is added. For example, x increasing by 80
                        // gives 2 + 2 = 4, and by 120 gives 5.
                        if (dist_x >= dist_y)
                        {
                            result = 10;
                            if (drag_start_x[drag_id] - last_touch_pos_x[touch_idx] < 0)
                            {
                                result = 2;
                            }
                            if (dist_x > 100)
                            {
                                result += 3;
                            }
                            else if (dist_x > 70)
                            {
                                result += 2;
                            }
                            else if (dist_x > KEY_DIR_16)
                            {
                                result++;
                            }
                        }
                        else
                        {
                            // The vertical base code is 6 when y decreased and 14 when y
                            // increased, with the same magnitude steps. For example, y decreasing
                            // by 110 gives 9.
                            result = 6;
                            if (drag_start_y[drag_id] - last_touch_pos_y[touch_idx] < 0)
                            {
                                result = 14;
                            }
                            if (dist_y > 100)
                            {
                                result += 3;
                            }
                            else if (dist_y > 70)
                            {
                                result += 2;
                            }
                            else if (dist_y > KEY_DIR_16)
                            {
                                result++;
                            }
                        }
                    }
                }

                // The final delta is reported even after a flick, so the caller knows where the
                // finger stopped.
                move_add_pos_x = drag_end_x[drag_id] - drag_start_x[drag_id];
                move_add_pos_y = drag_end_y[drag_id] - drag_start_y[drag_id];
            }
            else if (drag_mode[drag_id] == 1)
            {
                move_add_pos_x = drag_end_x[drag_id] - drag_start_x[drag_id];
                move_add_pos_y = drag_end_y[drag_id] - drag_start_y[drag_id];

                move_ofs_x = drag_end_x[drag_id] - drag_xx;
                move_ofs_y = drag_end_y[drag_id] - drag_yy;
            }

            // Every release path ends here, clearing the binding, timer, start point, carried
            // offsets and mode before the next touch.
            drag_idx[drag_id] = -1;
            drag_time[drag_id] = 0;

            drag_start_x[drag_id] = -1;
            drag_start_y[drag_id] = -1;

            drag_sub_dist_x[drag_id] = 0;
            drag_sub_dist_y[drag_id] = 0;

            drag_mode[drag_id] = 0;
        }

        return result;
    }

    //------泥パーツ処理--------------------

    // ドラッグ用パーツ初期化
    void drag_button_init(int drag_id, int mode, int width, int height, int list_all_num, int dsp_max, int retu, int idx)
    {
        // Stores the list geometry and the starting idx, then zeroes all speed, hosei and offset
        // state so the list begins at rest. retu is the number of items idx moves per row step,
        // and gyo is stored from dsp_max.
        drag_btn_mode[drag_id] = mode;
        drag_btn_width[drag_id] = width;
        drag_btn_height[drag_id] = height;
        drag_btn_list_all_num[drag_id] = list_all_num;
        drag_btn_retu[drag_id] = retu;
        drag_btn_gyo[drag_id] = dsp_max;
        drag_btn_stat[drag_id] = 0;
        drag_btn_idx[drag_id] = idx;
        drag_btn_add_idx[drag_id] = 0;
        drag_btn_spdx[drag_id] = 0;
        drag_btn_spdy[drag_id] = 0;
        drag_btn_addx[drag_id] = 0;
        drag_btn_addy[drag_id] = 0;
        drag_btn_hoseix[drag_id] = 0;
        drag_btn_hoseiy[drag_id] = 0;
        drag_btn_hosei_addx[drag_id] = 0;
        drag_btn_hosei_addy[drag_id] = 0;
        drag_btn_add_posx[drag_id] = 0;
        drag_btn_add_posy[drag_id] = 0;
    }

    // ドラッグ用パーツインデックス変更
    void drag_button_idx_chk(int drag_id, int list_start)
    {
        if (drag_set_flg[drag_id] == 0) return;

        // The caller's start index is adopted only while the list is fully at rest (no status,
        // speed or hosei pending), so it never overrides a scroll in progress.
        if (drag_btn_stat[drag_id] == 0 && drag_btn_spdx[drag_id] == 0 && drag_btn_spdy[drag_id] == 0
        && drag_btn_hoseix[drag_id] == 0 && drag_btn_hoseiy[drag_id] == 0 && list_start != drag_btn_idx[drag_id])
        {
            drag_btn_idx[drag_id] = list_start;
        }
    }

    // ドラッグ用パーツステータスチェック
    int drag_button_stat_chk(int drag_id)
    {
        int ret;
        ret = 0;
        if (drag_set_flg[drag_id] == 0) return 0;

        // Returns 1 while the list is dragging, flicking or snapping. A KEY_DIR_4 tap status on
        // its own counts as idle.
        if (((drag_btn_stat[drag_id] != 0) && (drag_btn_stat[drag_id] != KEY_DIR_4)) ||
        (drag_btn_spdx[drag_id] != 0) || (drag_btn_spdy[drag_id] != 0) ||
        (drag_btn_hoseix[drag_id] != 0) || (drag_btn_hoseiy[drag_id] != 0))
        {
            ret = 1;
        }

        return ret;
    }

    //ドラッグ用パーツ　コントロール処理
    //  →list_start	加算分のインデックスも含めて取得
    //		-----戻り値-----
    //	-1:キー入力にから戻りなし
    //	 0～:キー入力あり	戻り値が現在のリストのインデックス
    int drag_button_ctrl(int drag_id, ref int list_start, ref int list_idx, bool flick_on, int dist)
    {
        int drag_ret;
        int pos_x, pos_y, ofsx;
        int result, moc_flg = 0;
        int list_end, retu, wwh, hht, dsp_max;
        int wk_x = 0, wk_y = 0;
        int key_on_index = -1;
        int mo_x = 0, mo_y = 0, mo_num = 0;


        // -1 means nothing was selected this frame. A key tap instead returns the tapped cell's
        // index within the visible window.
        result = -1;

        if (drag_set_flg[drag_id] == 0)
        {
            return -1;
        }
        wwh = drag_btn_width[drag_id];
        hht = drag_btn_height[drag_id];
        list_end = drag_btn_list_all_num[drag_id];
        retu = drag_btn_retu[drag_id];
        dsp_max = drag_btn_gyo[drag_id];

        // The status is cleared on every call and then set again from drag_ctrl below, so draw
        // code sees only this frame's status.
        drag_btn_stat[drag_id] = 0;

        // ドラッグ処理（ドラッグなし　又は　アイテム一覧より少ないアイテム数　又は　増減後のアイテムが存在しない場合は処理をやめます）
        drag_ret = drag_ctrl(drag_id, out wk_x, out wk_y, out key_on_index, out mo_x, out mo_y, flick_on, 7, dist);
        // Returns -1 in three cases: the pad moved and no snap is pending; all items fit in
        // dsp_max rows of retu items and this is not a tap; or the tapped cell lies past the end
        // of the list.
        if ((drag_ret == KEY_DIR_5 && drag_btn_hoseix[drag_id] == 0 && drag_btn_hoseiy[drag_id] == 0) || (list_end <= dsp_max * retu && drag_ret != KEY_DIR_4) || (drag_ret == KEY_DIR_4 && drag_btn_idx[drag_id] + key_on_index >= list_end))
        {
            return -1;
        }

        // A pad move that reaches this point has a snap pending, so it is treated as no drag and
        // the snap carries on.
        if (drag_ret == KEY_DIR_5)
        {
            drag_ret = 0;
        }

        drag_btn_stat[drag_id] = drag_ret;

        ofsx = 0;

        // 移動速度有り
        if (drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0)
        {
            // A new touch during inertia stops the motion and passes the shown offset to the
            // mo_num step below (mo_num 1).
            if (drag_start_x[drag_id] != -1 || drag_start_y[drag_id] != -1)
            {
                moc_flg = 1;
                mo_num = 1;

                mo_x = drag_btn_addx[drag_id];
                mo_y = drag_btn_addy[drag_id];

                drag_btn_spdx[drag_id] = 0;
                drag_btn_spdy[drag_id] = 0;
                drag_btn_addx[drag_id] = 0;
                drag_btn_addy[drag_id] = 0;

            }
            else if (drag_btn_spdx[drag_id] != 0)
            {
                // Speed is fixed point with 65535 per pixel. Each frame adds its whole-pixel part
                // to the offset and keeps 85 percent. For example, 20 px per frame becomes 17 on
                // the next frame.
                drag_btn_addx[drag_id] += drag_btn_spdx[drag_id] / 65535;

                drag_btn_spdx[drag_id] = drag_btn_spdx[drag_id] * 85 / 100;


                wk_x = drag_btn_addx[drag_id];
                // Below 5 px per frame the inertia stops, and the accumulated offset is converted
                // into whole item steps plus a snap.
                if ((drag_btn_spdx[drag_id] / 65535 < 5) && (drag_btn_spdx[drag_id] / 65535 > -5))
                {
                    drag_btn_addx[drag_id] = 0;
                    drag_btn_spdx[drag_id] = 0;

                    pos_x = wk_x;
                    wk_x = 0;

                    // 戻り処理
                    if ((pos_x < 0) && (drag_btn_idx[drag_id] < list_end - dsp_max))
                    {
                        // A negative offset moves the list forward. With wwh 50 and pos_x -130:
                        // idx += 2, and the remainder 30 exceeds half a cell, so idx += 1 more.
                        // pos_x then becomes 20, giving hoseix 20 with a step of -10. With pos_x
                        // -110, the remainder 10 instead leaves hoseix -10 with a step of +10.
                        drag_btn_idx[drag_id] += (pos_x * -1) / wwh;

                        // Pinned at list_end - dsp_max, the last start index that still fills the
                        // view, with no snap.
                        if (drag_btn_idx[drag_id] > list_end - dsp_max)
                        {
                            drag_btn_idx[drag_id] = (short)(list_end - dsp_max);
                        }
                        else
                        {
                            if ((pos_x * -1) % wwh > wwh / 2)
                            {
                                drag_btn_idx[drag_id] += 1;
                                pos_x = wwh + pos_x % wwh;

                                drag_btn_hosei_addx[drag_id] = -10;
                            }
                            else
                            {
                                drag_btn_hosei_addx[drag_id] = 10;
                            }

                            drag_btn_hoseix[drag_id] = (short)(pos_x % wwh);
                            wk_x = drag_btn_hoseix[drag_id];
                            moc_flg = 1;
                        }

                    }
                    else if ((pos_x > 0) && (drag_btn_idx[drag_id] > 0))
                    {
                        // A positive offset moves the list backward. idx steps down one extra and
                        // pos_x becomes the negative remainder, then the same half-cell rounding
                        // applies. For example, pos_x 70 with wwh 50 gives idx -2 and pos_x -30,
                        // which rounds to a net idx -1 with hoseix 20.
                        drag_btn_idx[drag_id] += (pos_x * -1) / wwh - 1;

                        pos_x = pos_x % wwh - wwh;

                        // Pinned at 0 with no snap.
                        if (drag_btn_idx[drag_id] < 0)
                        {
                            drag_btn_idx[drag_id] = 0;
                        }
                        else
                        {
                            if ((pos_x * -1) % wwh > wwh / 2)
                            {
                                drag_btn_idx[drag_id] += 1;
                                pos_x = wwh + pos_x % wwh;

                                drag_btn_hosei_addx[drag_id] = -10;
                            }
                            else
                            {
                                drag_btn_hosei_addx[drag_id] = 10;
                            }

                            drag_btn_hoseix[drag_id] = (short)(pos_x % wwh);
                            wk_x = drag_btn_hoseix[drag_id];
                            moc_flg = 1;
                        }
                    }
                }
                else
                {
                    // Still fast, so movement continues with wk_x as the drawn offset.
                    moc_flg = 1;
                }

            }
            else // y方向の速度有り
            {
                // Vertical inertia uses the same fixed point and the same 85 percent decay.
                drag_btn_addy[drag_id] += drag_btn_spdy[drag_id] / 65535;

                drag_btn_spdy[drag_id] = drag_btn_spdy[drag_id] * 85 / 100;

                wk_y = drag_btn_addy[drag_id];
                if ((drag_btn_spdy[drag_id] / 65535 < 5) && (drag_btn_spdy[drag_id] / 65535 > -5))
                {
                    // pos_x is reused to hold the size of the final speed, at least 1. It becomes
                    // the per-frame step of the vertical snap.
                    pos_x = drag_btn_spdy[drag_id] / 65535;
                    if (pos_x < 0)
                    {
                        pos_x *= -1;
                    }
                    else if (pos_x == 0)
                    {
                        pos_x = 1;
                    }

                    drag_btn_addy[drag_id] = 0;
                    drag_btn_spdy[drag_id] = 0;

                    pos_y = wk_y;
                    wk_y = 0;

                    // 戻り処理
                    if ((pos_y < 0) && (drag_btn_idx[drag_id] < list_end - dsp_max * retu))
                    {
                        // Vertical steps move idx by whole rows of retu items. After the pin test,
                        // one extra row is added and the offset becomes hht plus the remainder,
                        // which the snap then slides back toward 0.
                        drag_btn_idx[drag_id] += (pos_y * -1) / hht * retu;

                        if (drag_btn_idx[drag_id] > list_end - dsp_max * retu)
                        {
                            drag_btn_idx[drag_id] = (short)(list_end - dsp_max * retu);
                        }
                        else
                        {
                            drag_btn_idx[drag_id] += retu;

                            pos_y = hht + pos_y % hht;
                            drag_btn_hosei_addy[drag_id] = (short)(pos_x * -1);

                            drag_btn_hoseiy[drag_id] = (short)(pos_y % hht);
                            wk_y = drag_btn_hoseiy[drag_id];
                        }
                        moc_flg = 1;
                    }
                    else if ((pos_y > 0) && (drag_btn_idx[drag_id] > 0))
                    {
                        // Moving backward by rows removes one extra row and turns the offset into
                        // the negative remainder, which is snapped back with a positive step.
                        drag_btn_idx[drag_id] += (pos_y * -1) / hht * retu - retu;

                        pos_y = pos_y % hht - hht;

                        if (drag_btn_idx[drag_id] < 0)
                        {
                            drag_btn_idx[drag_id] = 0;
                        }
                        else
                        {
                            drag_btn_hosei_addy[drag_id] = (short)(pos_x);

                            drag_btn_hoseiy[drag_id] = (short)(pos_y % hht);
                            wk_y = drag_btn_hoseiy[drag_id];
                        }
                        moc_flg = 1;
                    }
                }
                else
                {
                    moc_flg = 1;
                }
            }
        }
        else if (drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0)
        {
            // Touching during a snap stops it and passes the remaining offset on as mo_num 2.
            if (drag_start_x[drag_id] != -1 || drag_start_y[drag_id] != -1)
            {
                moc_flg = 1;
                mo_num = 2;

                mo_x = drag_btn_hoseix[drag_id];
                mo_y = drag_btn_hoseiy[drag_id];
                drag_btn_hoseix[drag_id] = 0;
                drag_btn_hoseiy[drag_id] = 0;
                drag_btn_hosei_addx[drag_id] = 0;
                drag_btn_hosei_addy[drag_id] = 0;
            }
            else
            {
                if (drag_btn_hoseix[drag_id] != 0)
                {
                    // Each frame the snap offset moves by its step. It stops once its size falls
                    // under 10 or reaches a whole cell; for example, 20 goes to 10, then to 0.
                    drag_btn_hoseix[drag_id] += (short)drag_btn_hosei_addx[drag_id];
                    pos_x = drag_btn_hoseix[drag_id];
                    if (pos_x < 0) pos_x *= -1;
                    if (pos_x < 10 || pos_x >= wwh)
                    {
                        drag_btn_hoseix[drag_id] = 0;
                        drag_btn_hosei_addx[drag_id] = 0;
                    }
                    wk_x = drag_btn_hoseix[drag_id];
                    moc_flg = 1;
                }
                if (drag_btn_hoseiy[drag_id] != 0)
                {
                    drag_btn_hoseiy[drag_id] += (short)drag_btn_hosei_addy[drag_id];
                    pos_y = drag_btn_hoseiy[drag_id];
                    if (pos_y < 0) pos_y *= -1;

                    // The vertical snap stops once the offset is smaller than its step size or
                    // reaches a whole row.
                    pos_x = drag_btn_hosei_addy[drag_id];
                    if (pos_x < 0) pos_x *= -1;

                    if (pos_y < pos_x || pos_y >= hht)
                    {
                        drag_btn_hoseiy[drag_id] = 0;
                        drag_btn_hosei_addy[drag_id] = 0;
                    }
                    wk_y = drag_btn_hoseiy[drag_id];
                    moc_flg = 1;
                }
            }
        }
        else if (drag_ret == 0)	  // 速度も補正値も無く、ドラッグ移動も無くドラッグ移動無しでリリースされた場合。
        {
            // wk_x and wk_y hold drag_ctrl's final delta, which is nonzero here only when a
            // move-mode drag was released without a flick code. It is turned into item steps and a
            // snap like the inertia stop above, but with fixed steps of 10.
            if (wk_x != 0 || wk_y != 0)
            {
                pos_x = wk_x;
                pos_y = wk_y;
                wk_x = 0;
                wk_y = 0;

                // 戻り処理
                if (drag_btn_mode[drag_id] == 0)
                {
                    if ((pos_x < 0) && (drag_btn_idx[drag_id] < list_end - dsp_max))
                    {
                        drag_btn_idx[drag_id] += (pos_x * -1) / wwh;

                        if (drag_btn_idx[drag_id] > list_end - dsp_max)
                        {
                            drag_btn_idx[drag_id] = (short)(list_end - dsp_max);
                        }
                        else
                        {
                            if ((pos_x * -1) % wwh > wwh / 2)
                            {
                                drag_btn_idx[drag_id] += 1;
                                pos_x = wwh + pos_x % wwh;

                                drag_btn_hosei_addx[drag_id] = -10;
                            }
                            else
                            {
                                drag_btn_hosei_addx[drag_id] = 10;
                            }

                            drag_btn_hoseix[drag_id] = (short)(pos_x % wwh);
                            wk_x = drag_btn_hoseix[drag_id];
                            moc_flg = 1;
                        }
                    }
                    else if ((pos_x > 0) && (drag_btn_idx[drag_id] > 0))
                    {
                        drag_btn_idx[drag_id] += (pos_x * -1) / wwh - 1;

                        pos_x = pos_x % wwh - wwh;

                        if (drag_btn_idx[drag_id] < 0)
                        {
                            drag_btn_idx[drag_id] = 0;
                        }
                        else
                        {
                            if ((pos_x * -1) % wwh > wwh / 2)
                            {
                                drag_btn_idx[drag_id] += 1;
                                pos_x = wwh + pos_x % wwh;

                                drag_btn_hosei_addx[drag_id] = -10;
                            }
                            else
                            {
                                drag_btn_hosei_addx[drag_id] = 10;
                            }

                            drag_btn_hoseix[drag_id] = (short)(pos_x % wwh);
                            wk_x = drag_btn_hoseix[drag_id];
                            moc_flg = 1;
                        }
                    }
                }
                else // y方向の補正値有り
                {
                    if ((pos_y < 0) && (drag_btn_idx[drag_id] < list_end - dsp_max * retu))
                    {
                        drag_btn_idx[drag_id] += (pos_y * -1) / hht * retu;

                        if (drag_btn_idx[drag_id] > list_end - dsp_max * retu)
                        {
                            drag_btn_idx[drag_id] = (short)(list_end - dsp_max * retu);
                        }
                        else
                        {
                            drag_btn_idx[drag_id] += (short)retu;

                            pos_y = hht + pos_y % hht;
                            drag_btn_hosei_addy[drag_id] = (short)(-10);

                            drag_btn_hoseiy[drag_id] = (short)(pos_y % hht);
                            wk_y = drag_btn_hoseiy[drag_id];
                            moc_flg = 1;
                        }
                    }
                    else if ((pos_y > 0) && (drag_btn_idx[drag_id] > 0))
                    {
                        drag_btn_idx[drag_id] += (pos_y * -1) / hht * retu - retu;

                        pos_y = pos_y % hht - hht;

                        if (drag_btn_idx[drag_id] < 0)
                        {
                            drag_btn_idx[drag_id] = 0;
                        }
                        else
                        {
                            drag_btn_hosei_addy[drag_id] = (short)(10);

                            drag_btn_hoseiy[drag_id] = (short)(pos_y % hht);
                            wk_y = drag_btn_hoseiy[drag_id];
                            moc_flg = 1;
                        }
                    }
                }
            }
        }
        else if (drag_ret >= 2 && drag_ret <= KEY_DIR_3)
        {
            // Flick codes from 2 up to KEY_DIR_3 start the inertia set up below.
            moc_flg = 3;
        }
        else if (drag_ret == 1)
        {
            // A drag is in progress. moc_flg 2 lets the pin logic below shift the drag start.
            moc_flg = 2;
        }
        else if (drag_ret == KEY_DIR_4)
        {
            // On a tap, the cell index within the window becomes the return value.
            result = key_on_index;
        }

        // mo_num is set when a touch interrupts inertia or a snap. Whole cells of the shown offset
        // go into idx, and the remainder carries into the new drag through drag_ctrl_start_pos_set
        // so the list does not jump. For example, with wwh 50 and mo_x -70: idx += 1, wk_x = -20,
        // and the start shifts so the next delta is -20.
        if (mo_num != 0)
        {
            pos_x = mo_x;
            pos_y = mo_y;
            moc_flg = 1;

            if (drag_btn_mode[drag_id] == 0)
            {
                drag_btn_idx[drag_id] += (pos_x * -1) / wwh;

                wk_x = pos_x % wwh;
                drag_ctrl_start_pos_set(drag_id, -wk_x, 0);
            }
            else // y方向の補正値有り
            {
                drag_btn_idx[drag_id] += (pos_y * -1) / hht * retu;

                wk_y = pos_y % hht;
                drag_ctrl_start_pos_set(drag_id, 0, -wk_y);
            }
            // The status follows drag_mode, which is already 1 if the carried offset was 5 or
            // more.
            drag_btn_stat[drag_id] = drag_mode[drag_id];
        }

        if (moc_flg != 0)
        {
            // pos_x and pos_y keep the unsplit offset, for shifting the start and for seeding
            // inertia.
            pos_x = wk_x;
            pos_y = wk_y;

            if (drag_btn_mode[drag_id] == 0)
            {
                // A negative offset splits into ofsx whole items ahead plus a remainder in (-wwh,
                // 0]. For example, -130 with wwh 50 gives ofsx 2 and wk_x -30.
                if (wk_x < 0)
                {
                    ofsx = (wk_x * -1) / wwh;
                    wk_x = wk_x % wwh;
                    // Past the last full window, the list is pinned and its motion stopped. During
                    // a live drag, the start also shifts by the offset, so further dragging is
                    // measured from here.
                    if (drag_btn_idx[drag_id] + ofsx >= list_end - dsp_max)
                    {
                        wk_x = 0;
                        drag_btn_idx[drag_id] = (short)(list_end - dsp_max);
                        ofsx = 0;
                        drag_btn_addx[drag_id] = 0;
                        drag_btn_spdx[drag_id] = 0;
                        if (moc_flg == 2)
                        {
                            drag_start_x[drag_id] = pos_x + drag_start_x[drag_id];
                            drag_start_y[drag_id] = pos_y + drag_start_y[drag_id];
                        }
                    }
                }
                else if (wk_x > 0)
                {
                    // A positive offset becomes one extra item backward plus a negative remainder.
                    // For example, 30 with wwh 50 gives ofsx -1 and wk_x -20.
                    ofsx = (wk_x * -1) / wwh - 1;
                    wk_x = wk_x % wwh - wwh;

                    if (drag_btn_idx[drag_id] + ofsx < 0)
                    {
                        wk_x = 0;
                        drag_btn_idx[drag_id] = 0;
                        ofsx = 0;
                        drag_btn_addx[drag_id] = 0;
                        drag_btn_spdx[drag_id] = 0;
                        if (moc_flg == 2)
                        {
                            drag_start_x[drag_id] = pos_x + drag_start_x[drag_id];
                            drag_start_y[drag_id] = pos_y + drag_start_y[drag_id];
                        }
                    }
                }

                // Codes 10 to KEY_DIR_SC_DN start a negative x speed, and codes 2 to 5 a positive
                // one. The speed is KEY_DIR_6 plus 10 px per magnitude step, in the 65535 fixed
                // point. The current offset seeds the accumulator.
                if (drag_ret >= 10 && drag_ret <= KEY_DIR_SC_DN)
                {
                    drag_btn_spdx[drag_id] = -(KEY_DIR_6 + (drag_ret - 10) * 10) * 65535;
                    drag_btn_addx[drag_id] = pos_x;
                }
                else if (drag_ret >= 2 && drag_ret <= 5)
                {
                    drag_btn_spdx[drag_id] = (KEY_DIR_6 + (drag_ret - 2) * 10) * 65535;
                    drag_btn_addx[drag_id] = pos_x;
                }
            }
            else
            {
                if (wk_y < 0) // 移動速度で下に動いていた場合
                {
                    ofsx = (wk_y * -1) / hht * retu;
                    wk_y = wk_y % hht;
                    // list_max rounds list_end up to a whole row. For example, 10 items with retu
                    // 3 give 12, so the vertical pin stays row-aligned when the last row is
                    // partial.
                    int list_max = (list_end + (retu - 1)) / retu * retu;
                    if (drag_btn_idx[drag_id] + ofsx >= list_max - dsp_max * retu)
                    {
                        wk_y = 0;
                        drag_btn_idx[drag_id] = (short)(list_max - dsp_max * retu);
                        ofsx = 0;

                        drag_btn_addy[drag_id] = 0;
                        drag_btn_spdy[drag_id] = 0;

                        if (moc_flg == 2)
                        {
                            drag_start_x[drag_id] = pos_x + drag_start_x[drag_id];
                            drag_start_y[drag_id] = pos_y + drag_start_y[drag_id];
                        }

                    }
                }
                else if (wk_y > 0)
                {
                    ofsx = (wk_y * -1) / hht * retu - retu;
                    wk_y = wk_y % hht - hht;

                    if (drag_btn_idx[drag_id] + ofsx < 0)
                    {
                        wk_y = 0;
                        drag_btn_idx[drag_id] = 0;
                        ofsx = 0;

                        drag_btn_addy[drag_id] = 0;
                        drag_btn_spdy[drag_id] = 0;

                        if (moc_flg == 2)
                        {
                            drag_start_x[drag_id] = pos_x + drag_start_x[drag_id];
                            drag_start_y[drag_id] = pos_y + drag_start_y[drag_id];
                        }
                    }
                }

                // Vertical codes 6 to 9 give a negative y speed, and 14 to KEY_DIR_3 a positive
                // one, with the same steps as on x.
                if (drag_ret >= 6 && drag_ret <= 9)
                {
                    drag_btn_spdy[drag_id] = -(KEY_DIR_6 + (drag_ret - 6) * 10) * 65535;
                    drag_btn_addy[drag_id] = (short)pos_y;
                }
                else if (drag_ret >= 14 && drag_ret <= KEY_DIR_3)
                {
                    drag_btn_spdy[drag_id] = (KEY_DIR_6 + (drag_ret - 14) * 10) * 65535;
                    drag_btn_addy[drag_id] = (short)pos_y;
                }
            }

        }

        // list_start reports the stored index. ofsx, the extra items implied by the current
        // offset, is saved in drag_btn_add_idx for drawing.
        list_start = (short)(drag_btn_idx[drag_id]);

        // When the list rests on a cell boundary, list_idx is pulled into the visible window.
        // Below it, list_idx moves to the window's first row and keeps its column. Above it,
        // list_idx moves back by whole rows; for example, with window start 6, dsp_max 2 and retu
        // 3 (items 6..11), 14 maps to 11.
        if (wk_x == 0 && wk_y == 0)
        {
            if (list_idx < list_start + ofsx)
            {
                list_idx = list_start + ofsx + list_idx % retu;
            }
            else if (list_idx >= list_start + ofsx + dsp_max * retu)
            {
                list_idx = list_idx - ((list_idx - (list_start + ofsx + dsp_max * retu)) / retu + 1) * retu;
            }
        }

        drag_btn_add_idx[drag_id] = ofsx;
        drag_btn_add_posx[drag_id] = wk_x;
        drag_btn_add_posy[drag_id] = wk_y;

        return result;
    }

    // ドラッグ用パーツ　表示用情報取得
    int drag_button_draw_ctrl(int drag_id, ref int x, ref int y, ref int list_start)
    {
        int x_add, y_add;
        int dir_flg = 0;

        if (drag_set_flg[drag_id] == 0) return 0;

        x_add = y_add = 0;

        // The offset and combined index are reported only while the list is moving, snapping or
        // dragging. Otherwise the caller's x, y and list_start stay unchanged and 0 is returned.
        if (drag_btn_stat[drag_id] == 1 || drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0
        || drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0)
        {
            if (drag_btn_mode[drag_id] == 0)
            {
                x_add = drag_btn_add_posx[drag_id];
            }
            else
            {
                y_add = drag_btn_add_posy[drag_id];
            }
            dir_flg = 1;
        }

        if (dir_flg != 0 || drag_btn_stat[drag_id] == 1)
        {
            x = x + x_add;
            y = y + y_add;
            // The drawn start is the stored index plus the whole items in the current offset, with
            // x or y shifted by the remainder.
            list_start = drag_btn_idx[drag_id] + drag_btn_add_idx[drag_id];

            return 1;
        }
        else
        {
            return 0;
        }
    }

    //------------------------s  ドラムロール描画系  --------------------------------------------------------

    void dram_roll_init(int drag_id, int mode, int dram_width, int dram_height, short[] dram_list, string[] dram_str_list, short[] dram_icon_list, int width, int height, int list_all_num, int dsp_max, int idx, int select_idx)
    {
        // A list no longer than dsp_max is repeated in place until its count exceeds dsp_max; for
        // example, 2 items with dsp_max 5 grow to 4, then to 6. The passed arrays need room for
        // the copies, and the string and icon arrays are copied only when not null.
        int i;
        int list_all_num_tmp = list_all_num;

        if (list_all_num <= dsp_max)
        {
            int wk_all_num;
            wk_all_num = list_all_num;

            while (list_all_num <= dsp_max)
            {
                for (i = 0; i < wk_all_num; i++)
                {
                    dram_list[i + list_all_num] = dram_list[i];
                    if (dram_str_list != null)
                    {
                        dram_str_list[i + list_all_num] = dram_str_list[i];
                    }
                    if (dram_icon_list != null)
                    {
                        dram_icon_list[i + list_all_num] = dram_icon_list[i];
                    }
                }
                list_all_num += (short)wk_all_num;
            }
        }

        // The drum is a single-column list (retu 1) over the possibly repeated count.
        drag_btn_mode[drag_id] = mode;
        drag_btn_width[drag_id] = width;
        drag_btn_height[drag_id] = height;
        drag_btn_list_all_num[drag_id] = list_all_num;
        drag_btn_retu[drag_id] = 1;
        drag_btn_gyo[drag_id] = dsp_max;

        // A negative idx counts back from the end of the repeated list; for example, -1 with 6
        // entries gives 5.
        if (idx < 0)
        {
            idx += (short)list_all_num;
        }

        drag_btn_stat[drag_id] = 0;
        drag_btn_idx[drag_id] = (short)idx;
        drag_btn_add_idx[drag_id] = 0;
        drag_btn_spdx[drag_id] = 0;
        drag_btn_spdy[drag_id] = 0;
        drag_btn_addx[drag_id] = 0;
        drag_btn_addy[drag_id] = 0;
        drag_btn_hoseix[drag_id] = 0;
        drag_btn_hoseiy[drag_id] = 0;
        drag_btn_hosei_addx[drag_id] = 0;
        drag_btn_hosei_addy[drag_id] = 0;
        drag_btn_add_posx[drag_id] = 0;
        drag_btn_add_posy[drag_id] = 0;
        drag_btn_select_idx[drag_id] = (short)(select_idx);
        drag_btn_select_roll_cnt[drag_id] = 0;

        // Array references are stored, so later changes to the caller's arrays show up in the
        // drum.
        dram_roll_list[drag_id] = dram_list;
        dram_roll_str_list[drag_id] = dram_str_list;
        dram_roll_icon_list[drag_id] = dram_icon_list;
        dram_roll_width[drag_id] = (short)dram_width;
        dram_roll_height[drag_id] = (short)dram_height;

        // リストの件数が１件のみの場合は見た目的に動かさない
        dram_roll_move_flg[drag_id] = 0;
        // Uses the count from before the repetition.
        if (list_all_num_tmp == 1)
        {
            dram_roll_move_flg[drag_id] = 1;
        }
    }

    // ドラム用ドラッグ範囲を設定
    public void dram_area_set(int drag_id, int x, int y, int x2, int y2, int wh2, int ht2)
    {
        // The key grid is one column of gyo cells spaced the button height apart and centered
        // horizontally in the drum. Vertically it starts so that cell gyo/2 is centered. For
        // example, a drum 300 high with button height 60 and gyo 5 gives 150 - 30 - 120 = 0.
        drag_area_set_sub(drag_id, x, y, dram_roll_width[drag_id], dram_roll_height[drag_id], x2, y2, wh2, ht2,
        (dram_roll_width[drag_id] - drag_btn_width[drag_id]) / 2,
        (dram_roll_height[drag_id] / 2 - drag_btn_height[drag_id] / 2) - drag_btn_height[drag_id] * (drag_btn_gyo[drag_id] / 2),
        drag_btn_gyo[drag_id], 1, drag_btn_width[drag_id], drag_btn_height[drag_id], 0, drag_btn_height[drag_id]);
    }

}
