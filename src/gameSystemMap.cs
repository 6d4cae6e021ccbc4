/*
 * Handles the map side of the game system: bust-up faces tied to a name, party counting and
 * ordering, tile drawing, loading one map place's data into app, and scrolling the camera. Each
 * loader turns (map, place) into one table row with gctrl_map_idx_get and reads a file type with
 * map_data_read into the shared app.any_buff, copying the data out before the next read reuses the
 * buffer. gctrl_map_png_set builds chgWlk, the table that turns tile numbers into renumbered
 * attributes, and gctrl_map_ptn_tbl_get and gctrl_map_ex_get look tiles up in it.
 * gctrl_map_ptn_tbl_get also sets the map size that the other grid loaders loop over.
 * gctrl_scroll_map sets the camera target scr_now, and gctrl_scr_map_write eases the drawn
 * position scr_x/scr_y toward it and draws.
 */
using UnityEngine;

public partial class gameSystem {
	// Fields first used in this file (their declarations were missing).
	int[] def_face_chr;
	/// <summary>
	/// The def_face_ arrays form one registration slot per index, and all of them share that index:
	/// req_name_bust_up fills a slot and set_name_bust_up shows it.
	/// </summary>
	int[] def_face_mouth;
	int[] def_face_mouth_sub_type;
	/// <summary>
	/// The name number each slot is registered for. req_name_bust_up treats -1 as a free slot, and
	/// set_name_bust_up searches this array for a name.
	/// </summary>
	int[] def_face_name = new int[50];
	int[] def_face_posi;
	int[] def_face_sub_type;
	int[] def_face_tere;
	int[] def_face_type;
	/// <summary>
	/// Reset to 0 by gctrl_map_png_set whenever the map images change.
	/// </summary>
	int kumo_stop;
	// By map (map_file_tbl_idx_get): the attribute file, then the two tile sheets.
	int[][] map_atr_file_table = { new int[] { 104, 101, 102 }, new int[] { 100, 101, 102, 103 }, new int[] { 100, 101, 102 }, new int[] { 100, 101, 102 } };
	// Maps whose places use another map's files: (map << 2 | place, map); none, ended by -1.
	int[][] map_file_chg_tbl = { new int[] { -1, 0 } };
	// The number of places of each map: maps 0 to 3, one each.
	int[] map_pla_cnt_tbl = { 1, 1, 1, 1 };
	// The cell a new game's leader starts on, for each map place (gctrl_map_idx_get).
	int[][] map_start_pos_tbl = { new int[] { 0, 0 }, new int[] { 2, 2 }, new int[] { 2, 2 }, new int[] { 2, 1 } };
	/// <summary>
	/// Reset to 0 together with kumo_stop when the map images change.
	/// </summary>
	int mini_map_wait;
	/// <summary>
	/// Six x,y screen offsets. gctrl_scr_map_write steps through them, index modulo 6, while the
	/// shake effect (efe_draw_flg 7) runs.
	/// </summary>
	int[][] shake_pos_tbl;
	/// <summary>
	/// Maps each of the 11 bytes of a warp record in file type 4 to a column of map_worp. A
	/// negative entry drops that byte.
	/// </summary>
	int[] worp_data_get_tbl = new int[11];
	/*****************************************************************
	 * マップ関連
	 * 
	 *****************************************************************/

    // ハルフ名前バストアップ 書き換え
    private void set_name_bust_up(GameLib app, int name_no) {
        int        i;
        int         idx = -1;

        // Finds the first slot registered for name_no among KEY_DIR_ANA_ALL slots. The loop stops
        // as soon as idx is set.
        for (i = 0; idx == -1 && i < KEY_DIR_ANA_ALL; i++) {
            if (def_face_name[i] == name_no) {
                idx = i;
            }
        }
        // A name with no slot changes nothing. Otherwise the slot's stored expressions are written
        // to the display position it was registered with, and bup_set then shows the slot's
        // character there.
        if (idx != -1) {
            int        posi = def_face_posi[idx];

            app.tere_type[posi]      = (sbyte)def_face_tere[idx];
            app.face_sub_type[posi]  = (sbyte)def_face_sub_type[idx];
            app.mouth_sub_type[posi] = (sbyte)def_face_mouth_sub_type[idx];
            app.face_type[posi]      = (sbyte)def_face_type[idx];
            app.mouth_type[posi]     = (sbyte)def_face_mouth[idx];

            bup_set(app, def_face_chr[idx] ,posi);
        }
    }

    // ハルフ名前バストアップ リクエスト
    private void req_name_bust_up(
        GameLib app, 
        int    name_no,
        int    chr_no,
        int    posi,
        int    face_type,
        int    mouth_type,
        int    tere_type,
        int    face_sub_type,
        int    mouth_sub_type
    ) {
        int        i, idx = -1;

        // A single pass picks a slot: either a free one (-1) or one already holding name_no. Both
        // tests set idx and the loop stops at the first hit, so whichever comes first is taken.
        for (i = 0; idx == -1 && i < KEY_DIR_ANA_ALL; i++) {
            if (def_face_name[i] == -1) {
                idx = i;
            }
            if (def_face_name[i] == name_no) {
                idx = i;
            }
        }
        // A name of -1, or a full table with no match, leaves the table as it is. A slot already
        // owned by the name but holding another character is also left untouched, so the call
        // returns without storing anything.
        if (name_no != -1 && idx != -1) {
            if (def_face_name[idx] != -1 && def_face_chr[idx] != chr_no) {
                return;
            }

                    // Negative arguments are stored as 0, so every stored value is 0 or more. For
                    // example, a face_type of -1 is kept as 0.
                    if (posi < 0) {
                posi = 0;
            }
            if (face_type < 0) {
                face_type = 0;
            }
            if (mouth_type < 0) {
                mouth_type = 0;
            }
            if (tere_type < 0) {
                tere_type = 0;
            }
            if (face_sub_type < 0) {
                face_sub_type = 0;
            }
            if (mouth_sub_type < 0) {
                mouth_sub_type = 0;
            }

                    // Writes the whole slot. set_name_bust_up later reads these same fields
                    // through the slot index.
                    def_face_name[idx] = name_no;
            def_face_chr[idx] = chr_no;
            def_face_posi[idx] = posi;
            def_face_type[idx] = face_type;
            def_face_mouth[idx] = mouth_type;
            def_face_tere[idx] = tere_type;
            def_face_sub_type[idx] = face_sub_type;
            def_face_mouth_sub_type[idx] = mouth_sub_type;
        }
    }

    // パーティ人数
    public int get_party_cnt(GameLib app) {
        int        i, ans;
        int        max = 6;

        // パーティ人数をカウント
        ans = 0;
        // Counts the six slots scr_hensu[430] to [435] that hold 0 or more. A negative value marks
        // an empty slot and is skipped, so a gap does not end the count.
        for (i = 0; i < max; i++) {
            if (app.scr_hensu[430 + i] >= 0) {
                ans++;
            }
        }
        return ans;
    }

    // プレイヤー用に低値を入れ替える処理
    public void set_party_work(GameLib app, int top_chr) {
        // Fills the six entries scr_hensu[5822] to [5827]: entry 0 gets the leader, and entries 1
        // to 5 get the remaining numbers in order.
        int        i, chr;
        int        max = 6;

        // 表示しているパーティから先頭キャラを
        if (top_chr == 0) {
            top_chr = app.scr_hensu[430];
        }else {
            for (i = 0; i < max; i++) {
                if (top_chr == app.scr_hensu[5828 + i]) {
                    top_chr = i;
                    // Setting i past max ends the loop and keeps i from equalling max, which is
                    // how the test below tells a hit from a miss.
                    i = 9999;
                }
            }
            // No entry held top_chr, so 99 marks the leader as not found.
            if (i == max) {
                top_chr = 99;
            }
        }
        app.scr_hensu[5822 + 0] = (short)top_chr;

        // パーティ表示順に選択キャラを並び替
        chr = 0;
        if (top_chr == 99) {
            chr = 99;
        }
        for (i = 1; i < max; i++) {
            if (chr != 99 && chr == top_chr) {
                chr++;
            }
            app.scr_hensu[5822 + i] = (short)chr;
            if (chr != 99) {
                chr++;
            }
        }
    }

    /*****************************************************************
    * 道のベクトル検出
    * 
    *****************************************************************/
    private int pos_vec_get(int x1, int y1, int x2, int y2, int dir2 = 1) {
        // Returns a direction code for the larger axis from point 1 to point 2: +x gives 0, -x
        // gives 2, +y gives 3 and -y gives 1. gapx2 and gapy2 keep the signs after gapx1 and gapy1
        // are made absolute.
        int        gapx1 = x2 - x1;
        int        gapx2 = x2 - x1;
        int        gapy1 = y2 - y1;
        int        gapy2 = y2 - y1;

        if (gapx1 < 0) {
            gapx1 *= -1;
        }
        if (gapy1 < 0) {
            gapy1 *= -1;
        }

        // An exact diagonal, including two equal points, returns dir2 (1 by default). For example,
        // (0,0) to (3,-5) has the larger gap in y with y negative, so it returns 1.
        if (gapx1 == gapy1) {
            return dir2;
        }

        if (gapx1 < gapy1) {
            if (gapy2 < 0) {
                return 1;
            }
            return 3;
        }else {
            if (gapx2 < 0) {
                return 2;
            }
            return 0;
        }
    }

    /*****************************************************************
    * 1136以上かチェック
    * 
    *****************************************************************/
    private bool ScreenWidth1136OverChk() {
        bool        ans = false;

        // True only when screen_ofx is above 88. Nothing else is checked.
        if (screen_ofx > 88) {
            ans = true;
        }
        return ans;
    }

    /*****************************************************************
    * 脱獄判定
    * 
    *****************************************************************/
    private bool isCracked() {
        // Always returns false.
        bool ans = false;
        return ans;

    }

    /*****************************************************************
    * マップイメージ 更新
    * 
    *****************************************************************/
    private void drawImageMap(GameLib app, int idx, int x, int y, int ofsx, int ofsy, int szx, int szy) {
        int        sjis_x, sjis_y;
        int        tex_kaz_w;
        int        tex_no, no;

        // Draws one map tile into the map buffer at x,y, cut from the tile sheet held in
        // all_img[KEY_DIR_ANA_ALL].
        int nowofx = -screen_ofx;
        int nowofy = -screen_ofy;
        int nowsizey = app.scr_put_dot_size_y;

        // When the map layer is zoomed or zoom_normal_flg is set, the visible range widens by half
        // a screen to the left, upward and downward. Tiles that come into view under zoom are then
        // still drawn.
        if (layer_zoom[1] != 1f || zoom_normal_flg != 0) {
            nowofx = -screen_ofx - screen_width / 2;
            nowofy = -screen_ofy - screen_height / 2;
            nowsizey = app.scr_put_dot_size_y + screen_height / 2;
        }
        // Skips negative tile numbers and tiles lying wholly left of or above the visible area, or
        // starting below it. The right edge is not tested.
        if (idx >= 0 && x + szx >= nowofx && y + szy >= nowofy && y < nowsizey) {
            sjis_x = sjis_y = 0;
            tex_kaz_w = app.map_haba;

            tex_no = idx;
            no = KEY_DIR_ANA_ALL;

            // The sheet is app.map_haba tiles wide with 60-dot cells. For example, with a width of
            // 3, tile 7 is column 1, row 2, so the source is (60, 120), then shifted by ofsx/ofsy
            // for part cells.
            sjis_x = sjis_x + (tex_no % tex_kaz_w) * 60;
            sjis_y = sjis_y + (tex_no / tex_kaz_w) * 60;

            // Draws only while the sheet is loaded (-1 means no image). The low 15 bits hold the
            // texture number, and 0x8000 is set for spr_req_font_set.
            if (shared_data.all_img[no] != -1) {
				shared_data.map_write_texture = shared_data.all_img[no] & 0x7fff;

                spr_req_font_set((int)(shared_data.map_write_texture | 0x8000));
                drawAtPointMapBuff_Write(
                                    (int)(shared_data.map_write_texture & 0x7fff) , 
                                    x, y, 
                                    sjis_x + ofsx, sjis_y + ofsy,
                                    szx, szy, 1
                );
            }
        }
    }
    /// <summary>
    /// Mini-map variant: same tile lookup, but with no zoom-widened culling and no loaded-image
    /// test, and scaled down by app.mini_map_zoom. For example, a 60-dot tile with a zoom of 4 is
    /// drawn 15 dots wide.
    /// </summary>
    private void drawImageMapSml(GameLib app, int idx, int x, int y, int ofsx, int ofsy, int szx, int szy) {
        int        sjis_x, sjis_y;
        int        tex_kaz_w;
        int        tex_no, no;

        if (idx >= 0 && x + szx >= -screen_ofx && y + szy >= -screen_ofy && y < app.scr_put_dot_size_y) {
            sjis_x = sjis_y = 0;
            tex_kaz_w = app.map_haba;

            tex_no = idx;
            no = KEY_DIR_ANA_ALL;

            sjis_x = sjis_x + (tex_no % tex_kaz_w) * 60;
            sjis_y = sjis_y + (tex_no / tex_kaz_w) * 60;

            shared_data.map_write_texture = shared_data.all_img[no] & 0x7fff;

            spr_req_font_set((int)(shared_data.map_write_texture | 0x8000));
            drawAtPointMapBuff_WriteScale(
                                (int)(shared_data.map_write_texture & 0x7fff),
                                x, y,
                                sjis_x + ofsx, sjis_y + ofsy,
                                szx, szy,
                                (szx / app.mini_map_zoom), (szy / app.mini_map_zoom),
                                1
            );
        }
    }
    /// <summary>
    /// Upper-layer variant: takes tiles from the second sheet, all_img[KEY_DIR_ANA_ALL2], and
    /// queues them with SprReq at 100 percent scale instead of writing them into the map buffer.
    /// </summary>
    private void drawImageMapUP(GameLib app, int idx, int x, int y, int ofsx, int ofsy, int szx, int szy) {
        int        sjis_x, sjis_y;
        int        tex_patn_w;
        int        tex_no, no;

        int nowofx = -screen_ofx;
        int nowofy = -screen_ofy;
        int nowsizey = app.scr_put_dot_size_y;

        if (layer_zoom[1] != 1f || zoom_normal_flg != 0) {
            nowofx = -screen_ofx - screen_width / 2;
            nowofy = -screen_ofy - screen_height / 2;
            nowsizey = app.scr_put_dot_size_y + screen_height / 2;
        }
        if (idx >= 0 && x + szx >= nowofx && y + szy >= nowofy && y < nowsizey) {
            sjis_x = sjis_y = 0;
            tex_patn_w = app.map_haba;
			tex_no = idx;
            no = KEY_DIR_ANA_ALL2;

            sjis_x = sjis_x + (tex_no % tex_patn_w) * 60;
            sjis_y = sjis_y + (tex_no / tex_patn_w) * 60;

            sjis_x += ofsx;
            sjis_y += ofsy;

            SprReq(
                shared_data.all_img[no],
                x, y,
                sjis_x , sjis_y, 
                szx, szy, 
                0, 0, 100, 100,
                0 , y, 0
            );
        }
    }

    /*****************************************************************
    * 表示ルーチン共通 ズーム付き
    * 
    *****************************************************************/
    private void draw_ptn_zoom(GameLib app, int ptn, int x, int y, int zoom) {
        // Draws the pattern from the image that all_idx assigns to it.
        draw_ptn_sub(app , ptn , x, y, (int)app.all_idx[ptn], zoom);
    }
    
    /// <summary>
    /// Each pattern has four entries in all_ptn: source x, source y, width and height.
    /// </summary>
    private void draw_ptn_sub(GameLib app, int ptn , int x, int y, int img, int zoom) {
        int        org_x, org_y, kei_x, kei_y;
        int        mtx;
        int        zoom_work;

        if (shared_data.all_img[img] != -1) {
            mtx = ptn * 4;
            org_x = app.all_ptn[mtx + 0];
            org_y = app.all_ptn[mtx + 1];
            kei_x = app.all_ptn[mtx + 2];
            kei_y = app.all_ptn[mtx + 3];

            // The source rectangle is divided by zoom/100 with integer division, and the same zoom
            // goes to SprReq. For example, zoom 200 turns (120, 60) size 40x40 into (60, 30) size
            // 20x20.
            zoom_work = zoom / 100;
            org_x = org_x / zoom_work;
            org_y = org_y / zoom_work;
            kei_x = kei_x / zoom_work;
            kei_y = kei_y / zoom_work;

            SprReq(shared_data.all_img[img], x, y, org_x, org_y, kei_x, kei_y, 0, 0, zoom, zoom, 0, -1, 0);
        }
    }

    // キャラパターンの差分サイズ 横幅
    private int get_chr_ptn_width(GameLib app ,int pat) {
        int        mtx = pat * 4;
        // Patterns take four bytes each. The third byte, read unsigned and doubled, is the width,
        // so 0xff gives 510.
        int        ans = (chr_ptn[mtx + 2] & 0xff) * 2;
        return ans;
    }

    // キャラパターンの差分サイズ 高さ
    private int get_chr_ptn_height(GameLib app, int pat) {
        int        mtx = pat * 4;
        // The fourth byte, read unsigned and doubled, is the height.
        int        ans = (chr_ptn[mtx + 3] & 0xff) * 2;
        return ans;
    }


    /*****************************************************************
    * マップデータ
    * 
    *****************************************************************/
    private int gctrl_map_idx_get(GameLib app, int map_no, int pla_no) {
        int        i;
        int        idx;


        idx = 0;
        // Flattens (map, place) into one table row: the place counts of all earlier maps from
        // map_pla_cnt_tbl, plus pla_no. With one place per map, map 2 place 0 is row 2. The sum
        // stops after KEY_DIR_14 maps.
        for (i = 0; i < map_no && i < KEY_DIR_14; i++) {
            idx += map_pla_cnt_tbl[i];
        }
        idx += pla_no;

        return idx;
    }

    // The party on the loaded map: every character cleared, then the leader made at the warp
    // point (chr_make_pos_typ 1), at the cell it was saved on when that is on this map (snapped down
    // to it, as game_load snaps the kept places, from a save made on a moving floor) facing the way
    // the save kept (scr_hensu[1271]), else at the
    // map's start cell, with the heights there, its followers on its cell (a partner left on this
    // map by a split on the cell kept for it), with one view following it. The script's characters
    // (char_make_ctrl) follow it.
    private void gctrl_party_make(GameLib app) {
        // map packs the low 6 bits of the map number above the 2-bit place, the same form compared
        // with scr_hensu[3890 + index]. idx is the row used for map_start_pos_tbl.
        int        map = (app.scr_hensu[460] & 63) << 2 | app.scr_hensu[461];
        int        idx = gctrl_map_idx_get(app, app.scr_hensu[460], app.scr_hensu[461]);

        gctrl_gchr_init(app);
        if (app.scr_hensu[3890 + app.plyIdx] == map) {
            // Dividing by 60 and multiplying back rounds down to the 60-dot cell, so 185 becomes
            // 180.
            app.gchr_x[app.plyIdx] = (short)(app.scr_hensu[3892 + app.plyIdx] / 60 * 60);
            app.gchr_y[app.plyIdx] = (short)(app.scr_hensu[3894 + app.plyIdx] / 60 * 60);
            app.gchr_muki[app.plyIdx] = (sbyte)app.scr_hensu[1271];
        }else {
            app.gchr_x[app.plyIdx] = (short)(map_start_pos_tbl[idx][0] * 60);
            app.gchr_y[app.plyIdx] = (short)(map_start_pos_tbl[idx][1] * 60);
        }
        app.gchr_flg[app.plyIdx] = 1;
        app.gchr_atr_size_x[app.plyIdx] = app.gchr_atr_size_y[app.plyIdx] = 60;
        // HP is chr_para_get of the character at scr_hensu[430] with parameter 6. It is capped at
        // short.MaxValue so that it fits in gchr_hp.
        app.gchr_hp[app.plyIdx] = (short)System.Math.Min(chr_para_get(app, app.scr_hensu[430], 6), short.MaxValue);
        gctrl_play_make(app, app.plyIdx);
        chr_height_set(app, app.plyIdx);
        fairy_init(app);
        // Without bit 2 of scr_hensu[4084] and a matching kept map, the fairy stays where
        // fairy_init put it.
        if ((app.scr_hensu[4084] & 2) != 0 && app.scr_hensu[3890 + app.ply_sub_num] == map) {
            app.fairy_x[0] = app.fairy_obj_x[0] = app.scr_hensu[3874 + app.ply_sub_num];
            app.fairy_y[0] = app.fairy_obj_y[0] = app.scr_hensu[3876 + app.ply_sub_num];
        }
        // The character count ends just after the leader. The view is sized in cells with the
        // screen rounded up, so a width of 1000 gives 17.
        app.eveChrCnt = app.plyIdx + 1;
        v2_scr_cnt_set(app, 0);
        v2_scr_data_set(app, 0, app.plyIdx, 0, 0, (screen_width + 59) / 60, (screen_height + 59) / 60);
    }

    private void gctrl_map_stop_get(GameLib app, int map_no, int pla_no) {
        int        i, j;
        int        read;

        // Reads file type 3. Byte 0 is the rectangle count, followed by four 2-byte values per
        // rectangle read with bdat_get (left, top, right, bottom in cells), each multiplied by 60
        // to give dots.
        read = map_data_read(app, 3, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);
        app.map_stop_no   = (sbyte)pla_no;
        app.scr_stop_cnt = 0;
        if (read > 0) {
            app.scr_stop_cnt = app.any_buff[0];
            // A count above KEY_DIR_ANA_ALL skips reading the rectangles.
            if (app.scr_stop_cnt <= KEY_DIR_ANA_ALL) {
                int     idx = 1;
                int     size = KEY_DIR_ANA_ALL;

                for (i = 0; i < app.scr_stop_cnt; i++) {
                    for (j = 0; j < 4; j++) {
                        app.scr_stop[i][j] = (short)bdat_get(app, app.any_buff, idx, 2);
                        app.scr_stop[i][j] = (short)(app.scr_stop[i][j] * 60);
                        idx += 2;
                    }
                }
            }
        }
        // -1 means no rectangle has been chosen yet; gctrl_map_stop_set picks one.
        app.scr_stop_idx = -1;
    }

    private void gctrl_map_stop_set(GameLib app, short x , short y) {
        int        i;

        // Uses the first rectangle containing the point as the scroll limits. Left and top edges
        // count as inside; right and bottom edges do not.
        app.scr_stop_idx = 0;
        for (i = 0; i < app.scr_stop_cnt; i++) {
            if (  x >= app.scr_stop[i][0]
                && x <  app.scr_stop[i][2]
                && y >= app.scr_stop[i][1]
                && y <  app.scr_stop[i][3]
            ) {
                app.scr_stop_idx = i;
                app.scr_min_x = app.scr_stop[i][0];
                app.scr_min_y = app.scr_stop[i][1];
                app.scr_max_x = app.scr_stop[i][2];
                app.scr_max_y = app.scr_stop[i][3];
                break;
            }
        }
        // When the point is outside every rectangle, or there are none, the limits become the
        // whole map in dots. scr_stop_idx then stays 0.
        if (i >= app.scr_stop_cnt) {
            app.scr_min_x = 
            app.scr_min_y = 0;
            app.scr_max_x = app.map_size_x * 60;
            app.scr_max_y = app.map_size_y * 60;
        }
    }

    private void gctrl_map_worp_get(GameLib app, int map_no, int pla_no) {
        int        i, j, k;
        int        read, c;

        // Reads file type 4. Byte 0 is the warp count, followed by 11 bytes per warp. k still
        // advances over bytes that worp_data_get_tbl drops.
        read = map_data_read(app, 4, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);

        app.map_worp_make_flg = 0;
        app.map_worp_cnt      = 0;
        if (read > 0) {
            app.map_worp_cnt = app.any_buff[0];
            // A count above 102 leaves map_worp as it was.
            if (app.map_worp_cnt <= 102) {
                k = 1;
                for (i = 0; i < app.map_worp_cnt; i++) {
                    for (j = 0; j < 11; j++) {
                        c = worp_data_get_tbl[j];
                        if (c >= 0) {
                            app.map_worp[i][c] = app.any_buff[k];
                            c++;
                        }
                        k++;
                    }
                }
            }
        }
    }

    private void gctrl_map_height_get(GameLib app, int map_no, int pla_no) {
        int        i, j, k;
        int        count;
        int        c;
        int        height = 0;
        short      get_x, get_y;

        c = count = 0;
        get_x = get_y = 0;
        // Reads file type 7, retrying up to KEY_DIR_ANA_ALL times while the read returns 0. On
        // success, bytes 0 and 1 hold the width and height in cells; a negative result ends the
        // loop with both still 0, so no cells are written.
        while (c == 0 && count < KEY_DIR_ANA_ALL) {
            c = map_data_read(app, 7, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);
            if (c > 0) {
                get_x = (short)(app.any_buff[0] & 0xff);
                get_y = (short)(app.any_buff[1] & 0xff);
            }else {
                count++;
            }
        }
        height = 0;
        k      = 2;
        count  = 0;
        // Heights are packed two cells per byte from byte 2, high nibble first, row after row. The
        // following cell takes the byte masked with KEY_DIR_1, and a height of 0 is stored as 14.
        // The nibble count carries on across rows, so with an odd width a row can start on a low
        // nibble.
        for (j = 0; j < get_y; j++) {
            for (i = 0; i < get_x; i++) {
                if ((count & 1) == 0) {
                    height = app.any_buff[k++] & 0xff;
                    c      = height >> 4;
                }else {
                    c      = height & KEY_DIR_1;
                }
                count++;
                if (c == 0) {
                    c = 14;
                }
                app.map_dat_height[i][j] = (sbyte)c;
            }
        }
    }

    private void gctrl_map_ptn_tbl_get(GameLib app, int map_no, int pla_no) {
        int        i, j, k;
        int        count;
        int        read;

        read = count = 0;
        // Same retry as the heights, using file type 0. Bytes 0 and 2 hold the width and height in
        // cells.
        while (read == 0 && count < KEY_DIR_ANA_ALL) {
            read = map_data_read(app, 0, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);
            if (read > 0) {
                app.map_size_x = (short)(app.any_buff[0] & 0xff);
                app.map_size_y = (short)(app.any_buff[2] & 0xff);
            }else {
                count++;
            }
        }

        // Tile numbers start at byte 4, two bytes each with the low byte first, row after row.
        k = 0x04;

        for (j = 0; j < app.map_size_y; j++) {
            for (i = 0; i < app.map_size_x; i++) {
                app.map_data_put[i][j] = (((int)app.any_buff[k + 1]) & 0xff) << 8 | app.any_buff[k] & 0xff;
                // 0xffff means no tile and takes the attribute stored at chgWlk[1499]. Numbers of
                // 1500 or more are logged and leave map_data as it was. All others are looked up
                // in chgWlk, so it must already hold this map's table from gctrl_map_png_set.
                if (app.map_data_put[i][j] == 0xffff) {
                    app.map_data[i][j] = app.chgWlk[1499];
                } else if (app.map_data_put[i][j] >= 1500) {
                    Debug.LogError(
                        "Basic MAP Parts err =" +
                        i + " " + j + " " +
                        app.map_data_put[i][j]
                    );
                } else {
                    app.map_data[i][j] = app.chgWlk[app.map_data_put[i][j]];
                }
                k += 2;
            }
        }
    }

    // The two extra tile layers over the ground (types 1 and 2, as the ground's file: tiles
    // from byte 4, 0xffff none): map_ex_data with its attribute in map_ex_data_hit, and
    // map_ex2_data. A map without the file has no extra tile anywhere (-1). Then the monster
    // layer (type 5, a byte a cell from byte 4: the monster group, -1 none), which also turns
    // the map's encounters on (map_emy_flg).
    private void gctrl_map_ex_get(GameLib app, int map_no, int pla_no) {
        int        idx = gctrl_map_idx_get(app, map_no, pla_no);
        // A layer file is read only when its table entry names one; a failed read counts as no
        // layer.
        bool       emy = map_ptn_file_tbl[idx][5].Length > 0 && map_data_read(app, 5, idx, app.any_buff) > 0;

        app.map_emy_flg = emy ? 1 : 0;
        for (int j = 0; j < app.map_size_y; j++) {
            for (int i = 0; i < app.map_size_x; i++) {
                // Cell (i,j) is byte 4 + j * width + i. For example, with width 20, cell (3,2) is
                // byte 47. This layer is copied out before the reads below reuse any_buff.
                app.map_emy_data[i][j] = emy ? app.any_buff[4 + j * app.map_size_x + i] : (sbyte)-1;
            }
        }

        for (int type = 1; type <= 2; type++) {
            bool    read = map_ptn_file_tbl[idx][type].Length > 0 && map_data_read(app, type, idx, app.any_buff) > 0;
            short[][]   layer = type == 1 ? app.map_ex_data : app.map_ex2_data;
            for (int j = 0; j < app.map_size_y; j++) {
                for (int i = 0; i < app.map_size_x; i++) {
                    // Two bytes per cell. For example, with width 20, cell (3,2) starts at 4 + 43
                    // * 2 = 90.
                    int     k = 4 + (j * app.map_size_x + i) * 2;
                    layer[i][j] = (short)(read ? (app.any_buff[k + 1] & 0xff) << 8 | app.any_buff[k] & 0xff : -1);
                    if (type == 1 && layer[i][j] != -1) {
                        // Only the first layer gets an attribute, looked up in chgWlk like the
                        // ground.
                        app.map_ex_data_hit[i][j] = app.chgWlk[layer[i][j] & 0xffff];
                    }
                }
            }
        }
    }

    /*****************************************************************
    * マップ画像番号
    * 
    *****************************************************************/
    /* マップファイルチェンジ */
    private int map_file_tbl_idx_get(GameLib app, int map_no, int pla_no) {
        int        i;
        int        ans = map_no;
        int        chk = (map_no << 2) | pla_no;

        // Looks up (map << 2 | place) in map_file_chg_tbl until the -1 end marker. A match gives
        // the listed map's files; otherwise map_no itself is used. While the table holds only the
        // end marker, every place uses its own map's files.
        for (i = 0; map_file_chg_tbl[i][0] != -1; i++) {
            if (chk == map_file_chg_tbl[i][0]) {
                ans = map_file_chg_tbl[i][1];
                break;
            }
        }
        return ans;
    }

    /* マップ画像切り替え */
    private void gctrl_map_png_set(GameLib app, int map_no, int pla_no) {
        int        j, k;
        int        jcnt, red, seq, chg, idx, th, flag_3gs;
        int        time_chg = 3;
        // Attribute codes in the order their tiles are given new numbers. The -1 ends the list.
        int[]    map_file_chg1_order = {	KEY_DIR_9 , 0 , 2 , KEY_DIR_7 , 3 ,
                                            4 , 5 , 6 , 7 , 1 ,
						                    KEY_DIR_6 , KEY_DIR_8 , 8 , 9 ,
						                    10 , 11 , KEY_DIR_SC_UP , KEY_DIR_SC_DN ,
						                    14 , KEY_DIR_1 , KEY_DIR_2 , KEY_DIR_3 ,
                                            KEY_DIR_4 , KEY_DIR_5 , KEY_DIR_10 , KEY_DIR_11 , KEY_DIR_12 ,
                                            KEY_DIR_13 ,
						                    -1
        };

        // Resets routing, then sets game_q_save_wait to 3 before the swap.
        GSYS.route_ctrl_init(1);
        game_q_save_wait = time_chg;
        app.scr_loop_flg = 0;
        // Map 0 or below turns on scroll looping, which gctrl_scroll_map uses to carry the leader
        // across the map edges.
        if (map_no <= 0) {
            app.scr_loop_flg = 1;
        }
        // sys_flag_3gs is cleared while the images load and restored at the end. sys_spc_col_flg
        // is 2 during the load and 0 afterward.
        flag_3gs = shared_data.sys_flag_3gs;
        shared_data.sys_flag_3gs = 0;
        shared_data.sys_spc_col_flg = 2;

        mini_map_wait = kumo_stop = 0;
        idx = map_file_tbl_idx_get(app, map_no, pla_no);
        k = jcnt = 0;
		app.map_png_num = (sbyte)idx;
        // Frees the ground sheet slot so that the new sheet can be loaded into it below.
        Iimage_free(KEY_DIR_ANA_ALL);
        {
            j = 0;
            // Caches the attribute file. From byte 123 onward, each byte is one tile's attribute
            // code, so chgWlk[n] first holds tile n's code. Tiles past the end of the file stay
            // -1.
            th = file_cash_set(map_atr_file_table[idx][0]);
            sbyte[]    cash = null;
            if (th != -1) {
                j = file_cash_size_get(th);
                cash = file_cash_buff_get(th);
            }
            app.chgWlkCnt = 0;
            // All 1500 entries are reset first, so when the file is missing (th -1) every tile
            // stays at -1.
            for (k = 0; k < 1500; k++) {
                app.atrWlk[k] = 0;
                app.atrWlkCnt[k] = 0;
                app.chgWlk[k] = -1;
                if (th != -1 && k < j - 123) {
                    app.chgWlk[app.chgWlkCnt] = (short)(cash[k + 123] & 0xff);
                    app.chgWlkCnt++;
                }
            }

            seq = 0;
            // Renumbers tiles by attribute. For each code in the order above, each tile whose code
            // is th or th + KEY_DIR_20 takes the next number, and 0x8000 marks it done so a later
            // code cannot match it; 0x4000 marks the th + KEY_DIR_20 form. For example, if the
            // first code matches tiles 10 and 40 and the second matches tile 3, they get 0, 1 and
            // 2.
            for (k = 0; map_file_chg1_order[k] != -1; k++) {
                int    chgWlkStart;
                th = map_file_chg1_order[k];
                chg = th + KEY_DIR_20;
                red = 0;
                chgWlkStart = -1;
                app.atrWlk[th] = 0;
                app.atrWlkCnt[th] = 0;
                for (j = 0; j < 1500; j++) {
                    if (app.chgWlk[j] == th || app.chgWlk[j] == chg) {
                        // While the KEY_DIR_6 code is being handled, atrWlk[1] takes the current
                        // number if it is still 0 and numbers have already been given.
                        if (th == KEY_DIR_6 && app.atrWlk[1] == 0 && seq > 0) {
                            app.atrWlk[1] = (short)seq;
                        }
                        // Keeps the first number this code received.
                        if (chgWlkStart == -1) {
                            chgWlkStart = seq;
                        }
                        if (app.chgWlk[j] == chg) {
                            app.chgWlk[j] = (short)(seq | 0x8000 | 0x4000);
                        }else {
                            app.chgWlk[j] = (short)(seq | 0x8000);
                        }
                        seq++;
                        red++;
                    }
                }
                // For a code that has tiles, atrWlk[th] holds its last new number and
                // atrWlkCnt[th] how many tiles it has, so tiles numbered 4 to 6 give 6 and 3. Code
                // 23 instead keeps one past its last number and stores its first in
                // atrWlkStiStart.
                if (red > 0) {
                    switch (th) {
                    case 23:
                        app.atrWlkStiStart = (short)chgWlkStart;
                        app.atrWlk[th] = (short)seq;
                        break;
                    case 22:
                        app.atrWlk[th] = (short)(seq - 1);
                        break;
                    case 20:
                    case 21:
                        app.atrWlk[th] = (short)(seq - 1);
                        break;
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                        app.atrWlk[th] = (short)(seq - 1);
                        break;
                    default:
                        if (th == 1) {
                            app.atrWlk[th] = (short)(seq - 1);
                        }else {
                            app.atrWlk[th] = (short)(seq - 1);
                        }
                        break;
                    }
                    app.atrWlkCnt[th] = (short)red;
                }else {
                    // データが無ければ穴
                    if (th == KEY_DIR_8) {
                        if (chgWlkStart != -1) {
                            app.atrWlk[th] = (short)chgWlkStart;
                        }else {
                            app.atrWlk[th] = (short)seq;
                        }
                    }
                }
            }
            // An empty KEY_DIR_7 takes the number just before code 3's first tile (last minus
            // count, so 9 with 3 tiles gives 6). If that is 0 or less, it takes code 7's number,
            // and failing that 1499.
            if (app.atrWlk[KEY_DIR_7] == 0) {
                app.atrWlk[KEY_DIR_7] = (short)(app.atrWlk[3] - app.atrWlkCnt[3]);
                if (app.atrWlk[KEY_DIR_7] <= 0) {
                    app.atrWlk[KEY_DIR_7] = app.atrWlk[7];
                    if (app.atrWlk[KEY_DIR_7] == 0) {
                        app.atrWlk[KEY_DIR_7] = 1499;
                    }
                }
            }
            // An empty KEY_DIR_6 takes code 7's number, and failing that KEY_DIR_7's.
            if (app.atrWlk[KEY_DIR_6] == 0) {
                app.atrWlk[KEY_DIR_6] = app.atrWlk[7];
                if (app.atrWlk[KEY_DIR_6] == 0) {
                    app.atrWlk[KEY_DIR_6] = app.atrWlk[KEY_DIR_7];
                }
            }

            // An empty code 1 takes KEY_DIR_6's number, or code 0's when that is 1499.
            if (app.atrWlk[1] == 0) {
                app.atrWlk[1] = app.atrWlk[KEY_DIR_6];
                if (app.atrWlk[1] == 1499) {
                    app.atrWlk[1] = app.atrWlk[0];
                }
            }
            // When code 3 has tiles and code 1 has none, code 1 falls back to code 0's number if
            // its own lies past code 3's. An empty KEY_DIR_7 is then capped at code 0's number.
            if (app.atrWlkCnt[3] > 0 && app.atrWlkCnt[1] == 0) {
                if (app.atrWlk[1] > app.atrWlk[3]) {
                    app.atrWlk[1] = app.atrWlk[0];
                }
                if (app.atrWlkCnt[KEY_DIR_7] == 0
                    && app.atrWlk[KEY_DIR_7] > app.atrWlk[0]) {
                    app.atrWlk[KEY_DIR_7] = app.atrWlk[0];
                }
            }
            // An empty code 2 takes code 1's number.
            if (app.atrWlk[2] == 0) {
                app.atrWlk[2] = app.atrWlk[1];
            }

            // Removes the done mark so that chgWlk holds plain numbers, keeping 0x4000. Entries of
            // -1 stay -1.
            for (k = 0; k < 1500; k++) {
                if (app.chgWlk[k] != -1 && (app.chgWlk[k] & 0x8000) != 0) {
                    app.chgWlk[k] &= 0x7fff;
                }
            }

            // When the numbers run backward from KEY_DIR_SC_UP to KEY_DIR_1, the empty codes in
            // that range take the range's largest number.
            if (app.atrWlk[KEY_DIR_SC_UP] > app.atrWlk[KEY_DIR_1]) {
                short tmp1 = -1;
                for (th = KEY_DIR_SC_UP; th <= KEY_DIR_1; th++) {
                    if (tmp1 < app.atrWlk[th]) {
                        tmp1 = app.atrWlk[th];
                    }
                }
                for (th = KEY_DIR_SC_UP; th <= KEY_DIR_1; th++) {
                    if (app.atrWlk[th] == 0) {
                        app.atrWlk[th] = tmp1;
                    }
                }
            }
            {
                // Empty codes from 8 to KEY_DIR_5 take the last number met, starting from
                // KEY_DIR_8's number plus one. For example, an empty 8 after a KEY_DIR_8 of 40
                // gets 41, and each later empty code copies the nearest filled code before it.
                short tmp2 = (short)(app.atrWlk[KEY_DIR_8] + 1);
                for (th = 8; th <= KEY_DIR_5; th++) {
                    if (app.atrWlk[th] == 0) {
                        app.atrWlk[th] = tmp2;
                    }else {
                        tmp2 = app.atrWlk[th];
                    }
                }

                // Adds up the tile counts of three groups of codes: 8 to 11; KEY_DIR_SC_UP,
                // KEY_DIR_SC_DN, 14 and KEY_DIR_1; and KEY_DIR_2 to KEY_DIR_5.
                app.atrCnt_hedge_hit = app.atrWlkCnt[8] + app.atrWlkCnt[9] + app.atrWlkCnt[10] + app.atrWlkCnt[11];
                app.atrCnt_L_hit     = app.atrWlkCnt[KEY_DIR_SC_UP] + app.atrWlkCnt[KEY_DIR_SC_DN] + app.atrWlkCnt[14] + app.atrWlkCnt[KEY_DIR_1];
                app.atrCnt_blk_hit   = app.atrWlkCnt[KEY_DIR_2] + app.atrWlkCnt[KEY_DIR_3] + app.atrWlkCnt[KEY_DIR_4] + app.atrWlkCnt[KEY_DIR_5];

                // Loads table entry 2 into KEY_DIR_ANA_ALL2 and entry 1 into KEY_DIR_ANA_ALL, the
                // sheets drawImageMapUP and drawImageMap read; jcnt is 0 here. A fourth entry, as
                // for map 1, goes into KEY_DIR_MAX, which is emptied first.
                Iimage_free(KEY_DIR_ANA_ALL2);
                image_set_png(app, map_atr_file_table[idx][2 + jcnt], KEY_DIR_ANA_ALL2);
                image_set_png(app, map_atr_file_table[idx][1 + jcnt], KEY_DIR_ANA_ALL);
                //追加書き換え画像
                image_delete(app, KEY_DIR_MAX);
                if (map_atr_file_table[idx].Length > 3) {
                    image_set_png(app, map_atr_file_table[idx][3 + jcnt], KEY_DIR_MAX);
                }

                // map_haba is the sheet width in tiles that the draw routines use to locate a
                // tile's cell.
                app.map_haba = KEY_DIR_3;
                shared_data.sys_flag_3gs = flag_3gs;
                shared_data.sys_spc_col_flg = 0;
            }
        }
    }

    /*****************************************************************
    * マップ転送 / スクロール処理
    * 
    *****************************************************************/
    private void gctrl_scroll_map(GameLib app, int xpos, int ypos, int sofsx, int sofsy, int ssizex, int ssizey, int mode) {
        int        a, b, c, d, e, f;

        // 現在位置
        if (mode == 0 && app.scr_flg[KEY_DIR_SC_DN] != 0) {
            f = app.scr_now_x;
            a = app.view_x - app.scr_now_x;
            if (a > 0){
                app.scr_now_x = app.view_x;
                if (app.scr_flg[63] == 0
                    && app.scr_now_x > app.scr_max_x - app.scr_put_dot_size_x) {
                    app.scr_now_x = app.scr_max_x - app.scr_put_dot_size_x;
                }
            }else if (a < 0) {
                app.scr_now_x = app.view_x;
                if (app.scr_flg[63] == 0
                    && app.scr_now_x < app.scr_min_x) {
                    app.scr_now_x = app.scr_min_x;
                }
            }
            a = app.view_y - app.scr_now_y;
            if (a > 0) {
                app.scr_now_y = app.view_y;
                if (app.scr_flg[63] == 0
                    && app.scr_now_y > app.scr_max_y - app.scr_put_dot_size_y) {
                    app.scr_now_y = app.scr_max_y - app.scr_put_dot_size_y;
                }
            }else if (a < 0) {
                app.scr_now_y = app.view_y;
                if (app.scr_flg[63] == 0
                    && app.scr_now_y < app.scr_min_y) {
                    app.scr_now_y = app.scr_min_y;
                }
            }
        }else {
            // Otherwise the target is centred on xpos, ypos, shifted by KEY_DIR_16. With looping
            // on, a leader within 720 dots of an edge is moved to the far side.
            int        speed = 720;
            bool       sflg;

            f = app.scr_now_x;
            a = app.scr_now_y;
            app.scr_now_x = xpos - app.scr_put_dot_size_x / 2 + KEY_DIR_16;
            app.scr_now_y = ypos - app.scr_put_dot_size_y / 2 + KEY_DIR_16;

            b = 0;
            c = app.gchr_x[app.plyIdx];
            d = app.gchr_y[app.plyIdx];
            sflg = false;
            // When sys_save[KEY_DIR_16] is 0, the wrap waits until the leader's object position
            // equals its position. Otherwise any looping map wraps.
            if (app.sys_save[KEY_DIR_16] == 0) {
                if (app.scr_loop_flg != 0 && app.gchr_object_x[app.plyIdx] == c) {
                    sflg = true;
                }
            }else {
                if (app.scr_loop_flg != 0) {
                    sflg = true;
                }
            }
            if (sflg) {
                // Wraps x and keeps the overshoot. For example, with min 0, max 3000 and the
                // leader at 700, e is 20 and the new x is 3000 - 720 - 20 = 2260. Bit 1 marks the
                // low edge and bit 4 the high edge.
                if (c < app.scr_min_x + speed) {
                    e = app.scr_min_x + speed - c;
                    c = app.scr_max_x - speed - e;
                    b |= 1/*	0x01	*/;
                } else if (c > app.scr_max_x - (speed + 1)) {
                    e = c - (app.scr_max_x - (speed + 1));
                    c = app.scr_min_x + (speed + 1) + e;
                    b |= 4/*	0x04	*/;
                }
            } else if (app.scr_flg[63] == 0)	{
                if (app.scr_now_x < app.scr_min_x) {
                    app.scr_now_x = app.scr_min_x;
                } else if (app.scr_now_x + app.scr_put_dot_size_x >= app.scr_max_x) {
                    app.scr_now_x = app.scr_max_x - app.scr_put_dot_size_x;
                }
            }
            sflg = false;
            if (app.sys_save[KEY_DIR_16] == 0) {
                if (app.scr_loop_flg != 0 && app.gchr_object_y[app.plyIdx] == d) {
                    sflg = true;
                }
            }else {
                if (app.scr_loop_flg != 0) {
                    sflg = true;
                }
            }
            if (sflg) {
                // Same wrap for y: bit 2 marks the low edge and bit 8 the high edge.
                if (d < app.scr_min_y + speed) {
                    e = app.scr_min_y + speed - d;
                    d = app.scr_max_y - speed - e;
                    b |= 2/*	0x02	*/;
                } else if (d > app.scr_max_y - speed) {
                    e = d - (app.scr_max_y - speed);
                    d = app.scr_min_y + speed + e;
                    b |= 8/*	0x08	*/;
                }
            } else if (app.scr_flg[63] == 0) {
                if (app.scr_now_y < app.scr_min_y) {
                    app.scr_now_y = app.scr_min_y;
                } else if (app.scr_now_y + app.scr_put_dot_size_y >= app.scr_max_y) {
                    app.scr_now_y = app.scr_max_y - app.scr_put_dot_size_y;
                }
            }
            // After a wrap, the shift (e for x, set_muki for y) moves the top-layer objects. When
            // sys_save[KEY_DIR_14] is 1 and a next position is pending, that position moves too,
            // before gctrl_chara_worp places the leader. route_search_loop runs only when it is 0.
            if (b != 0) {
                int set_muki;

                app.map_loop_worp_flg = true;
                e = set_muki = 0;
                if ((b & 5/*	0x01 | 0x04	*/) != 0) {
                    e = c - app.gchr_x[app.plyIdx];
                }
                if ((b & 10/*	0x02 | 0x08	*/) != 0) {
                    set_muki = d - app.gchr_y[app.plyIdx];
                }
                map_top_obj_ofs_add(app, e, set_muki);
                if (app.sys_save[KEY_DIR_14] == 1) {
                    if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1) {
                        ply_next_pos_add(app, (int)e, (int)set_muki);
                    }
                }

                gctrl_chara_worp(app, app.plyIdx, (short)c, (short)d, app.gchr_muki[app.plyIdx]);
                if (app.sys_save[KEY_DIR_14] == 0) {
                    route_search_loop(app, b, speed);
                }
            }
        }
        // When the limits are narrower than ssizex/ssizey, the view is centred. Half of the
        // negative difference is added to min, so a 600-dot area shown in 1000 dots starts 200
        // before min.
        b = app.scr_max_x - app.scr_min_x - ssizex;
        c = app.scr_max_y - app.scr_min_y - ssizey;
        if (b <= 0) {
            b /= 2;
            app.scr_now_x = app.scr_min_x + b;
        }
        if (c <= 0) {
            c /= 2;
            app.scr_now_y = app.scr_min_y + c;
        }
        // f holds the x from before this call, so any horizontal move updates the wind on the top
        // objects.
        if (app.map_top_obj_wind_flg != 0 && f != app.scr_now_x) {
            map_top_obj_wind_set(app, app.map_top_obj_wind_flg - 1);
        }
        d = e = 0;

        app.add_scr_x_work = 0;
        app.add_scr_y_work = 0;
        if (app.next_sroll_init > 0) {
            app.add_scr_x = app.add_scr_y = 0;
        }

        // map_rewrite_flg 1 makes the next gctrl_scr_map_write draw. Any mode other than 0 also
        // clears the extra scroll offsets.
        mini_map_posi = -1;
        if (mode == 0) {
        } else {
            app.add_scr_x_work = 0;
            app.add_scr_y_work = 0;
            app.add_scr_x = 0;
            app.add_scr_y = 0;
        }
        app.map_rewrite_flg = 1;
    }

    private void gctrl_scroll_base_pos_get(GameLib app, int xpos, int ypos) {
        int        i;

        // Keeps the point within half a cell of the view centre. When it strays further, the view
        // moves by the excess and is clamped; for example, with 60-dot cells a point 50 right of
        // centre moves the view 20.
        i = xpos - (app.scr_now_x + app.scr_put_dot_size_x / 2);
        if (i > app.map_cel_size / 2) {
            app.scr_now_x += i - (app.map_cel_size / 2);
            if (app.scr_now_x > app.scr_max_x - app.scr_put_dot_size_x) {
                app.scr_now_x = app.scr_max_x - app.scr_put_dot_size_x;
            }
        }
        if (i < -app.map_cel_size / 2) {
            app.scr_now_x += i - (-app.map_cel_size / 2);
            if (app.scr_now_x < app.scr_min_x) {
                app.scr_now_x = app.scr_min_x;
            }
        }

        i = ypos - (app.scr_now_y + app.scr_put_dot_size_y / 2);
        if (i > app.map_cel_size / 2) {
            app.scr_now_y += i - (app.map_cel_size / 2);
            if (app.scr_now_y > app.scr_max_y - app.scr_put_dot_size_y) {
                app.scr_now_y = app.scr_max_y - app.scr_put_dot_size_y;
            }
        }
        if (i < -app.map_cel_size / 2) {
            app.scr_now_y += i - (-app.map_cel_size / 2);
            if (app.scr_now_y < app.scr_min_y) {
                app.scr_now_y = app.scr_min_y;
            }
        }
    }

    private int gctrl_scroll_base_x_get(GameLib app , int xpos, int siz) {
        int        ans;

        // Returns the left edge that centres an object of width siz, clamped to the limits. For
        // example, a 1000-dot view, siz 60 and xpos 2000 give 1530.
        ans = xpos - (app.scr_put_dot_size_x - siz) / 2;
        if (ans > app.scr_max_x - app.scr_put_dot_size_x) {
            ans = app.scr_max_x - app.scr_put_dot_size_x;
        }else if (ans < app.scr_min_x) {
            ans = app.scr_min_x;
        }
        return ans;
    }

    private int gctrl_scroll_base_y_get(GameLib app, int ypos, int siz) {
        int        ans;

        // Same calculation for the top edge, using the view height.
        ans = ypos - (app.scr_put_dot_size_y - siz) / 2;
        if (ans > app.scr_max_y - app.scr_put_dot_size_y) {
            ans = app.scr_max_y - app.scr_put_dot_size_y;
        }else if (ans < app.scr_min_y) {
            ans = app.scr_min_y;
        }
        return ans;
    }

    private void gctrl_scr_map_write(GameLib app, int xpos, int ypos, int put_mode) {
        int        i;

        // No map is loaded (width 0), so nothing is drawn.
        if (app.map_size_x == 0) {
            return;
        }

        // 再書き込みセットなら書き込む
        if (put_mode == 999 || app.map_rewrite_flg != 0 || (app.cptDrw & 1) != 0) {
            int        a, b, c, d;
            int        ofsx, ofsy, work;

            // Modes 0 and 999 move the drawn position scr_x/scr_y toward the target scr_now plus
            // add_scr. a and b are the distances, while c and d keep their signs.
            if (put_mode == 0 || put_mode == 999) {
                a = app.scr_now_x + app.add_scr_x - app.scr_x;
                b = app.scr_now_y + app.add_scr_y - app.scr_y;
                c = a;
                d = b;
                if (a < 0) {
                    a *= -1;
                }
                if (b < 0) {
                    b *= -1;
                }
                // Jumps straight to the target on a scroll reset, on the first draw (scr_x -9999),
                // or across a gap of more than 300 dots. Each such draw uses up one
                // next_sroll_init count.
                if (app.next_sroll_init != 0 || app.scr_x == -9999 || a > 300 || b > 300) {
                    app.scr_x = app.scr_now_x + app.add_scr_x;
                    app.scr_y = app.scr_now_y + app.add_scr_y;
                    if (app.next_sroll_init > 0) {
                        app.next_sroll_init--;
                    }
                } else {
                    // Otherwise the step per draw is 600 when following the view. If not, it is 60
                    // / cel_move_cnt dots, doubled in fast movement when nothing holds the scroll;
                    // for example, cel_move_cnt 6 gives 10 or 20.
                    if (put_mode == 0 && app.scr_flg[KEY_DIR_SC_DN] != 0) {
                        i = 600;	// 超強制ズレ補正
                    } else {
                        i = 60 / cel_move_cnt;
                        if (app.worpWalk == 0 && !Scr_lock_chk(app) && app.pshChr == -1) {
                            if (speed_max_chk(app) != 0 || app.scr_flg[KEY_DIR_23] != 0 || (app.gchr_flg[app.plyIdx] & SYS_KEY_BUTTON_MOVE_END) != 0) {
                                i = (60 / cel_move_cnt) * 2;
                            }
                        }
                    }
                    // A gap within one step snaps to the target. A larger gap moves one step in
                    // the gap's direction.
                    if (a + app.add_scr_x_work <= i) {
                        app.scr_x = app.scr_now_x + app.add_scr_x;
                    } else {
                        if (a + app.add_scr_x_work > i) {
                            a = i - app.add_scr_x_work;
                        }
                        if (c < 0) {
                            a *= -1;
                        }
                        app.scr_x += a + app.add_scr_y_work;
                    }
                    if (b + app.add_scr_y_work <= i) {
                        app.scr_y = app.scr_now_y + app.add_scr_y;
                    } else {
                        if (b + app.add_scr_y_work > i) {
                            b = i - app.add_scr_y_work;
                        }
                        if (d < 0) {
                            b *= -1;
                        }
                        app.scr_y += b + app.add_scr_y_work;
                    }
                }
            }
            ofsx = ofsy = 0;
            if (put_mode == 0 || put_mode == 1 || put_mode == 2 || put_mode == 3) {
                // During effect 7 with time left, a shake offset from shake_pos_tbl changes each
                // draw and repeats every 6. Mode 0 first fills the screen with colour 0.
                if (app.efe_draw_flg == 7 && app.efe_draw_time > 1) {
                    i = (app.efe_draw_st_time - app.efe_draw_time) % 6;
                    work = shake_pos_tbl[i][0];
                    ofsx = work;
                    work = shake_pos_tbl[i][1];
                    ofsy = work;
                    if (put_mode == 0) {
                        __setColor(app, (byte)0);
                        shared_data.fill_tex_no = -1;
                        _fillRect(-screen_ofx, -screen_ofy, screen_width, screen_height);
                    }
                }
            }

            // Passes the drawn position plus the shake offset and the put size on to
            // gctrl_map_write.
            gctrl_map_write(app,
                app.map_rewrite_flg , 
                xpos , ypos , 
                app.scr_x + ofsx, app.scr_y + ofsy,
                app.scr_put_size_x , app.scr_put_size_y , put_mode
            );
        }
    }
}
