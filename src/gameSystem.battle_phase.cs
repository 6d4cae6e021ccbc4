/*
 * Runs a battle from setup to teardown through phase handlers that share state on the GameLib
 * object, chiefly gamPha, the scr_hensu and scr_flg script arrays and the quality setting in
 * sys_save[145]. pha_btl_ini3 places party models for a slide-in entry, loads voices, picks the
 * BGM, sets light and fog for the battle field and starts the camera tween through camPosTrans and
 * iCamera. pha_btl then runs btl_main and draws the map, characters, screen flashes, combo and
 * damage counters and battle text on each frame. pha_btl_end_ini and pha_btl_end shut down fog and
 * the camera, caps and refills party HP and MP, restores the saved formation and switch gamPha to
 * 71. pha_btl_game_over draws the defeat screen and its two-row confirm box. The remaining helpers
 * classify skills and items and apply equipment effects when a character guards.
 */
using UnityEngine;

public partial class gameSystem
{
    // Fields first used in this file (their declarations were missing).
    string[] ask_str2 = { "ask_str2_0", "ask_str2_1" };	// the confirm box's yes and no (the texts are not in the sources)
    /// <summary>
    /// Each row pairs a value compared against scr_hensu[478] with a BGM number; column 1 is cast
    /// to sbyte for keep_bgm_no, so it must fit in -128..127.
    /// </summary>
    int[,] btl_bgm_bos_tbl = new int[0, 2];	// (battle group, BGM); none: every battle plays BGM 1
    /// <summary>
    /// Indexed by keep_btl_field: [0] is the fog mode passed to FogInit, [1] is the distance that
    /// btl_map_draw also swings around, and [2..4] are RGB in 0..255, divided by 255 before use.
    /// </summary>
    int[][] btl_fog_tbl = { new int[] { -1, 0, 0, 0, 0 } };	// per battle field; -1: no fog
    /// <summary>
    /// Three independent flash slots that share an index. A slot runs while its flag is set, fills
    /// the screen whenever its timer is a multiple of 4 and counts num down each time, then clears
    /// the flag at zero. Example: num 2 and tim 0 fill at tim 0 and tim 4, so the slot ends after
    /// five frames.
    /// </summary>
    Color[] cam_flush_col = new Color[3];
    bool[] cam_flush_flg = new bool[3];
    int[] cam_flush_num = new int[3];
    int[] cam_flush_tim = new int[3];
    /// <summary>
    /// pha_btl_ini3 writes _cam and _rot into this transform, and pha_btl reads them back every
    /// frame, so the iCamera tween that moves this transform controls the camera.
    /// </summary>
    Transform camPosTrans;
    /// <summary>
    /// SetMove is called at battle start and EndMove in pha_btl_end_ini; pha_btl reads the field of
    /// view from it every frame.
    /// </summary>
    public ItweenCamera iCamera;
    /// <summary>
    /// Sets up a freshly loaded battle: entry movement for party models, voice data, the camera,
    /// BGM, downed allies, lighting and fog, and finally the camera tween start.
    /// </summary>
    private void pha_btl_ini3(GameLib app)
    {
        app.gamPha = KEY_DIR_20;

        if (app.btl_short_cut_num < KEY_DIR_2)//*救済措置ではない場合です
        {
            // The same wait is passed to every translate request below, so all party models start
            // moving together.
            app.btl_start_mov_wait = KEY_DIR_2;

            for (int i = 0; i < app.btl_chr_max; i++)
            {
                if (i < app.btl_ply_max)
                {
                    if (GSYS.cobj_data_obj[app.scr_hensu[1211 + i]] != null)
                    {
                        // Each model is moved 5 units toward -x, and a translate request over 20
                        // steps takes it back to its stored position, which makes it slide in.
                        Vector3 pos = GSYS.cobj_data_obj[app.scr_hensu[1211 + i]].transform.position;
                        //ジャンプ位置で出現
                        M_postTranslate2(app.scr_hensu[1211 + i], pos.x - 5, pos.y, pos.z);
                        btl_chr_trans_req_set(app, i, pos, 20, app.btl_start_mov_wait, 0);

                        // The loop runs only once (j = 0) and handles the attached object that
                        // sits KEY_DIR_1 slots after the model; its translate request uses the
                        // KEY_DIR_10 offset instead.
                        for (int j = 0; j < 1; j++)
                        {
                            if (GSYS.cobj_data_obj[KEY_DIR_1 + app.scr_hensu[1211 + i] + j] != null)
                            {
                                pos = GSYS.cobj_data_obj[KEY_DIR_1 + app.scr_hensu[1211 + i] + j].transform.position;

                                // A party member at 0 HP in an area below 4 has its attached
                                // object lowered by column [1] of the table row scr_hensu[691 +
                                // id] - 260, minus 0.05.
                                if ((app.btl_chr_area[i] < 4) && (app.btl_chr_hp[i] == 0))
                                {
                                    pos.y -= (btl_nakama_pos_dat_sub[app.scr_hensu[691 + app.scr_hensu[1211 + i]] - 260][1] - 0.05f);
                                }

                                M_postTranslate2(KEY_DIR_1 + app.scr_hensu[1211 + i] + j, pos.x - 5, pos.y, pos.z);
                                btl_chr_trans_req_set(app, KEY_DIR_10 + app.scr_hensu[1211 + i] + j, pos, 20, app.btl_start_mov_wait, 0);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // In short-cut mode no entry movement is queued, so the models stay where they are.
            app.btl_start_mov_wait = 0;
        }

        if (app.btl_retry_flg == 0)//リトライではない場合
        {
            // On a retry the voice data set earlier is kept, so it is loaded only on a first
            // attempt.
            btl_voi_data_set(app, app.scr_hensu[478]);
        }

        //戦闘開始できたら掛け声を再生する
        app.btl_in_voi_req_flg = false;
        // The battle cry request is cleared first and set again only for a surprise attack.
        if (app.fuiuchi_flg) { app.btl_in_voi_req_flg = true; }

        app.btl_gcam_type = -1;
        app._up = new Vector3(0, 1, 0);
        // set_3d_camera runs with zeros after the camera type is reset to -1 and the up vector is
        // set to +Y; the angle starts at 6 with a step of -0.01.
        set_3d_camera(app, 0, 0, 0, 0);
        app.btl_start_mov = true;
        app.gcam_angle = 6;
        app.gcam_angle_add = -0.01f;
        app.chr_move_flg = false;
        app.kp_ye_cam = new Vector3(0, 0, 0);
        player_move_flg = 0;
        GSYS.btl_release_tex_flg2 = false;
        btl_chr_icade_reset(app);
        semi_auto_com_chk(app);

        //ガベコレを呼び出してメモリを確保しておきます
        System.GC.Collect();
        // The second Collect frees objects whose finalizers ran during the wait, which the first
        // pass could not free.
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
        // The loading screen is drawn after the collection, so it shows while the memory is being
        // freed.
        draw_now_loading(app, app.sysTim, b_icade_col_par_get());
        GSYS.res_unload_req_flg = 1;


        // The BGM that was playing is saved in bk_bgm2 before the battle BGM is requested.
        app.bk_bgm2 = shared_data.bgm_no;
        // Linear scan of the table for the battle group in scr_hensu[478]; if nothing matches, j2
        // ends equal to max and BGM 1 is used. With zero rows this fallback is always taken.
        int max = btl_bgm_bos_tbl.GetLength(0);
        int j2;
        for (j2 = 0; j2 < max; j2++)
        {
            if (btl_bgm_bos_tbl[j2, 0] == app.scr_hensu[478]) { break; }
        }
        if (j2 < max)
        {
            bgm_req(app, btl_bgm_bos_tbl[j2, 1]);
            app.keep_bgm_no = (sbyte)btl_bgm_bos_tbl[j2, 1];
        }
        else
        {
            bgm_req(app, 1);
            app.keep_bgm_no = 1;
        }


        // Allies already at 0 HP are put into death state 3 so that they start the battle downed.
        for (int i = 0; i < app.btl_ply_max; i++)
        {
            if ((app.btl_chr_area[i] < 4) && (app.btl_chr_hp[i] == 0))
            {
                btl_death_set(app, i, 3);
            }
        }

        app.now_loading_type = 0;

        // In a chained follow-up battle only map object 67 is reactivated, and light and fog setup
        // are skipped.
        if (app.btl_mayose_next_btl_flg != 0)
        {
            GSYS.cobj_data_obj[67].SetActive(true);

        }
        else
        {
            // Any quality level other than 0 turns on the directional light from the field's
            // btl_d_light_tbl row: [1..3] Euler angles, [4] intensity, [9..11] RGB in 0..255 (for
            // example 255 becomes 1.0).
            if (app.sys_save[145] != 0)
            {
                app.d_light.enabled = true;
                app.d_light.transform.rotation = Quaternion.Euler(new Vector3(btl_d_light_tbl[app.keep_btl_field][1], btl_d_light_tbl[app.keep_btl_field][2], btl_d_light_tbl[app.keep_btl_field][3]));
                app.d_light.intensity = btl_d_light_tbl[app.keep_btl_field][4];
                app.d_light.color = new Color((float)(btl_d_light_tbl[app.keep_btl_field][9]) / 255, (float)(btl_d_light_tbl[app.keep_btl_field][10]) / 255, (float)(btl_d_light_tbl[app.keep_btl_field][11]) / 255);

                // Only quality 2 together with a table flag [0] of 1 lights layer 2; every other
                // case lights layer 1.
                if (app.sys_save[145] == 2 && btl_d_light_tbl[app.keep_btl_field][0] == 1)
                {
                    app.d_light.cullingMask = 1 << 2;//中央オブジェクトカリング
                }
                else
                {
                    app.d_light.cullingMask = 1 << 1;//マップオブジェクトカリング
                }
            }

            // Fog is used only at quality 2 and only when the field's mode is not -1.
            if (app.sys_save[145] == 2 && btl_fog_tbl[app.keep_btl_field][0] != -1)
            {
                FogControl.FogInit(btl_fog_tbl[app.keep_btl_field][0], btl_fog_tbl[app.keep_btl_field][1], (float)(btl_fog_tbl[app.keep_btl_field][2]) / 255, (float)(btl_fog_tbl[app.keep_btl_field][3]) / 255, (float)(btl_fog_tbl[app.keep_btl_field][4]) / 255);
            }
        }
        app.not_flip_cnt = 2;

        // The transform must hold the starting pose before SetMove, because pha_btl reads the
        // camera back from it on every frame.
        camPosTrans.position = _cam;
        camPosTrans.rotation = _rot;
        iCamera.SetMove();
    }

    /// <summary>
    /// One battle frame: game logic, then 3D map and characters with brightness, then 2D overlays
    /// and counters, text, and sound or the black screen for the KEY_DIR_ASTER phase.
    /// </summary>
    private void pha_btl(GameLib app)
    {
        int i;

        // ddc is the map's grayscale brightness; it stays 1 when no skill effect is running and
        // the fade timer is 0.
        float ddc = 1;
        app.cptDrw |= 2;
        // Logic is paused while the KEY_DIR_SC_UP bit of btl_moji_flg is set, unless one of the
        // retry flags forces it to run.
        if (((app.btl_moji_flg & KEY_DIR_SC_UP) == 0) || (app.btl_retry_flg != 0) || app.mayose_btl_retry_flg)
        {
            srnd(app);
            btl_main(app);
        }
        // A retry load ends the frame before anything is drawn and clears the flag so that the
        // next frame runs normally.
        if (app.game_load_flg != 0)//リトライ
        {
            app.game_load_flg = 0;
            return;
        }

        if (app.gamPha != KEY_DIR_ASTER)
        {
            ran_critical_flash_chk(app);
            // Forced button release (bit 512) stays set until the attack wait reaches 0.
            if (((app.other_flg & 512) != 0)				//ボタン操作強制解除
             && (app.atk_btl_wait == 0))						//攻撃ウエイト無しでは
            {
                app.other_flg &= ~512;
            }
            app.chr_move_flg = false;
            // Dimming for a skill effect: with d = KEY_DIR_6 - ambient_light_chg_tim, ddc = 1 - d
            // * rate. The rate is 0.0175 on fields 11 and KEY_DIR_SC_DN at high quality and 0.035
            // otherwise, so d = 10 gives 0.825 or 0.65. The timer counts down, so the map gets
            // darker over time.
            if (app.skl_effect_on)
            {
                if (app.sys_save[145] != 0) //描画精密度HIGH
                {
                    if (app.keep_btl_field == 11 || app.keep_btl_field == KEY_DIR_SC_DN)
                    {
                        ddc = 1f - ((float)(KEY_DIR_6 - app.ambient_light_chg_tim) * 0.0175f);
                    }
                    else
                    {
                        ddc = 1f - ((float)(KEY_DIR_6 - app.ambient_light_chg_tim) * 0.035f);
                    }
                }
                else
                {
                    ddc = 1f - ((float)(KEY_DIR_6 - app.ambient_light_chg_tim) * 0.035f);
                }

                if (app.ambient_light_chg_tim != 0) { app.ambient_light_chg_tim--; }
            }
            else
            {
                // After the effect, brightening starts from 0.65 (half-rate fields) or 0.3 and
                // rises with d at the same rate, until the timer reaches 0 and ddc returns to 1.
                if (app.ambient_light_chg_tim != 0)
                {
                    if (app.sys_save[145] != 0) //描画精密度HIGH
                    {
                        if (app.keep_btl_field == 11 || app.keep_btl_field == KEY_DIR_SC_DN)
                        {
                            ddc = 0.65f + ((float)(KEY_DIR_6 - app.ambient_light_chg_tim) * 0.0175f);
                        }
                        else
                        {
                            ddc = 0.3f + ((float)(KEY_DIR_6 - app.ambient_light_chg_tim) * 0.035f);
                        }
                    }
                    else
                    {
                        ddc = 0.3f + ((float)(KEY_DIR_6 - app.ambient_light_chg_tim) * 0.035f);
                    }
                    app.ambient_light_chg_tim--;
                }
            }

            // The camera pose and field of view come from the tweened transform and iCamera, not
            // from values stored earlier.
            _cam = camPosTrans.position;
            _rot = camPosTrans.rotation;
            field_of_view = iCamera.GetFieldOfView();

            //背景画像の描画
            btl_map_draw(app, 0, ddc, 0);

            //3D表示：マップ　ここから
            draw3d_start(0, 0, 960, 640, false);
            draw3d_camera2(_cam, _rot, app._up, field_of_view);
            g3d_req(GSYS.cobj_data_obj[67], -1);
            if (app.btl_map_efe != null)//マップに出現敵いる？
            {
                g3d_req(app.btl_map_efe, -1);
            }

            //バトの前景対応
            if (GSYS.cobj_data_obj[68] != null)
            {
                draw3d_start(0, 0, 960, 640, false);
                draw3d_camera2(_cam, _rot, app._up, field_of_view);
                g3d_req(GSYS.cobj_data_obj[68], -1);

            }

            if (app.sys_save[145] != 0) //描画精密度HIGH
            {
                //マップの水部分のシェーダーにパラメーターを渡して揺らめきを管理する
                if (app.keep_btl_field == 11 || app.keep_btl_field == KEY_DIR_SC_DN)
                {
                    bool flg = false;
                    string search = "btbg11_water";
                    if (app.keep_btl_field == KEY_DIR_SC_DN)
                    {
                        search = "btbg13_water";
                    }

                    int max = GSYS.obj_renderer[67].Length;
                    for (i = 0; i < max; i++)
                    {
                        Material[] work_mat = GSYS.obj_renderer[67][i].sharedMaterials;
                        for (int j = 0; j < work_mat.Length; j++)
                        {
                            if (work_mat[j].name == search)
                            {
                                work_mat[j].SetFloat(GTEXT.TEXT.no1482, 0.2f + ((float)(ping_pong_num_get(app, 60, 60, 3)) / 100));
                                flg = true;
                                break;
                            }

                            GSYS.obj_renderer[67][i].sharedMaterials = work_mat;
                            if (flg) { break; }
                        }
                    }
                }
            }

            //3D表示：マップ　ここまで
            app.chr_move_flg = false;

            //3D表示：キャラ　ここから
            btl_chr_color_req_chk(app);
            btl_chr_alpha_req_chk(app);
            btl_chr_trans_req_chk(app);
            btl_chr_rotate_req_chk(app);
            btl_chr_scale_req_chk(app);
            btl_chr_scale_req_chk2(app);

            btl_obj_animation_chk(app);
            btl_char_disp(app);
            //3D表示：キャラ　ここまで

            //マップのポストエフェクト
            btl_map_draw(app, 0, ddc, 1);

            draw_2d_req_draw_sub(app, 3, 0);//2D前面
            // Each active flash slot packs its color into one int for __setColor; red and green
            // are shifted, blue is in the low bits, and the whole screen including the offsets is
            // filled.
            for (i = 0; i < 3; i++)
            {
                if (cam_flush_flg[i])
                {
                    if ((cam_flush_tim[i] % 4) == 0)//ちょっとゆっくり点滅とさせる
                    {
                        __setColor(app, (((int)(cam_flush_col[i].r * 255)) << KEY_DIR_2) | (((int)(cam_flush_col[i].g * 255)) << 8) | (((int)(cam_flush_col[i].b * 255))));
                        _fillRect(-(screen_ofx), -(screen_ofy), screen_width, screen_height);
                        cam_flush_num[i]--;

                    }

                    if (cam_flush_num[i] != 0)
                    {
                        cam_flush_tim[i]++;
                    }
                    else
                    {
                        cam_flush_flg[i] = false;
                    }
                }
            } //カメラの点滅

            efe_control();	//パーティエフェクト
            dam_draw(app);	//ダメージ表示

            //コンボ数表示
            if (app.skl_combo_draw_num_sub > app.skl_combo_draw_num)
            {
                app.skl_combo_draw_num++;
                if (app.skl_combo_draw_num_sub > app.skl_combo_draw_num) { app.skl_combo_draw_num++; }
            }

            //キャラクター一覧キュー 上下移動時の描画
            if (((app.result_start_flg == false) && (app.btl_end_flg == false)) && (app.btl_short_cut_num < KEY_DIR_2))
            {
                que_tbl_move_draw(app);
            }

            //コック表示
            if (app.btl_jump != 1)
            {
                btl_cock_draw(app);
            }

            //コンボ表示
            if (app.skl_combo_draw_num >= 1)
            {
                int ofx = 0;

                string dis_str = get_str_large_num(app, app.skl_combo_draw_num, 1) + GTEXT.TEXT.no1483;
                // cx is a percent scale of a 184-pixel-wide backing pattern, fitted to the text
                // and capped at 114, so the box is at most 184 * 114 / 100 = 209 pixels wide and
                // right-aligned at 960 + screen_ofx.
                int cx = ((str_getWidth(dis_str) + KEY_DIR_ANA_ALL) * 100) / 184;
                if (cx > 114) { cx = 114; }
                // On the notched layout, 70% of the center offset widens the box and moves the
                // text left by the same amount.
                if (iphoneX == 1)
                {
                    ofx = (iPhoneXCenter0Get() * 7) / 10;
                    cx += ofx;
                }
                draw_ptn_sub(app, 10, 960 + screen_ofx - (184 * cx) / 100, -screen_ofy, cx, 100, 0);
                __setColor(app, 0x00ffffff);

                drawStringRight(GTEXT.TEXT.no1484, 960 + screen_ofx - ofx, 4 - screen_ofy);
                draw_kazu_str_sub(app, app.skl_combo_draw_num, 1, 960 + screen_ofx - font_size * 4 - ofx, 4 - screen_ofy, 1, 0, font_size - 8, 0);
            }

            //被ダメージ総数表示
            if (app.btl_total_dam2 > 1)
            {
                int ofx = 0;

                int char_ofx = (int)(font_size / 2);
                int keta = kazu_keta_get(app, app.btl_total_dam2);
                string dis_str = GTEXT.TEXT.no1485;
                // Each digit is counted as half the font size, so the box width grows with the
                // digit count returned by kazu_keta_get.
                int cx = ((str_getWidth(dis_str) + keta * char_ofx + KEY_DIR_ANA_ALL) * 100) / 184;
                if (cx > 114) { cx = 114; }
                if (iphoneX == 1)
                {
                    ofx = iPhoneXCenter0Get() / 5;
                    cx += ofx;
                }
                int ofy = 0;
                // When the combo box is shown, this box is moved down by KEY_DIR_14 so the two
                // stack.
                if (app.skl_combo_draw_num >= 1) { ofy = KEY_DIR_14; }
                draw_ptn_sub(app, 10, 960 + screen_ofx - (184 * cx) / 100, -screen_ofy + ofy, cx, 100, 0);
                __setColor(app, 0x00ffffff);
                
                drawStringRight(dis_str, 960 + screen_ofx - 4 - (keta * char_ofx) - ofx, 4 - screen_ofy + ofy);
                draw_kazu_str_sub(app, app.btl_total_dam2, 1, 960 + screen_ofx - 4 - char_ofx - ofx, 4 - screen_ofy + ofy, 0, 0, char_ofx, 0);
            }
        }

        // btl_moji_disp is called exactly once per frame: before the cock and chart drawing in
        // phase KEY_DIR_14, after them in all other phases, and never during a retry.
        if ((app.btl_pha == KEY_DIR_14) && (app.btl_retry_flg == 0))//優先権の時は画面の上に会話が重なる
        {
            btl_moji_disp(app);
        }

        cock_disp(app);
        cock_waku_draw(app, 1);

        if (app.btl_pha == KEY_DIR_24)
        {
            btl_chart_draw(app);
        }

        obj_ani_end_chk(app);

        if ((app.btl_pha != KEY_DIR_14) && (app.btl_retry_flg == 0))
        {
            btl_moji_disp(app);
        }

        // The KEY_DIR_ASTER phase skipped all drawing above; here it blacks out the screen and
        // resets the battle event work area.
        if (app.gamPha != KEY_DIR_ASTER)
        {
            snd_req_chk(app);
        }
        else if (app.gamPha == KEY_DIR_ASTER)
        {
            __setColor(app, 0);
            _fillRect(0, 0, 960, 640);//黒塗りで誤魔化す
            btl_eve_work_init(app);
        }

        game_end_chk(app);
        // The pause flag is cleared at the end of every frame, so it must be set again on each
        // frame that needs it.
        app.btl_pause_flg = 0;	//常時有効
    }

    //画面切り替え後の後始末
    private void pha_btl_end_ini(GameLib app)
    {
        app.gamPha = KEY_DIR_23;

        //背景消去
        __setColor(app, 0);
        _fillRect(0, 0, 960, 640);
        GSYS.game_btl_flg = false;	//ゲーム：ボス戦判定用

        //リロード画面 描画
        draw_now_loading(app, app.sysTim, icade_col_par_get());

        FogControl.FogEnd();

        iCamera.EndMove();

        LoadPlayerModelLayerEnable(app, 0);
    }

    /// <summary>
    /// Teardown: picks the BGM, destroys enemy effect objects, fixes party HP and MP, restores the
    /// formation, releases resources and moves to phase 71.
    /// </summary>
    private void pha_btl_end(GameLib app)
    {
        app.sync_time = KEY_DIR_ALL;
        snd_stop(app, 1);
        app.result_start_flg = false;

        //戦闘終了時にリザルトを再生
        if (app.scr_hensu[437] == 0)
        {
            app.sftKeyChg = 2;
            app.sftKeyChg2 = 0;
            app.sftKeyChg2 = 5;
            map_bgm_req_set(app);
            app.joy_wait = 12;
        }
        else
        {
            app.scr_hensu[437] = 1;
            bgm_stop(app);
        }
        {
            int i;

            // Enemy effect objects are stored from index 0 for the first enemy, so the character
            // index minus btl_ply_max selects the slot.
            for (i = app.btl_ply_max; i < app.btl_chr_max; i++)
            {
                if (app.btl_efe_obj_id_emy[i - app.btl_ply_max] != null)
                {
                    Destroy(app.btl_efe_obj_id_emy[i - app.btl_ply_max]);
                    app.btl_efe_obj_id_emy[i - app.btl_ply_max] = null;
                }
            }

            // For each party member id = scr_hensu[1211 + i]: HP is a two-part value at 555 + id
            // and 1276 + id, capped by parameter 8 and kept at least 1; the value at 571 + id is
            // capped by the sum at 579, 715 and 891.
            for (i = 0; i < app.btl_ply_max; i++)
            {
                if (chr_para_get(app, app.scr_hensu[1211 + i], 6) > chr_para_get(app, app.scr_hensu[1211 + i], 8))
                {
                    sint_set2(app, app.scr_hensu, 555 + app.scr_hensu[1211 + i], 1276 + app.scr_hensu[1211 + i], chr_para_get(app, app.scr_hensu[1211 + i], 8));
                }

                if (app.scr_hensu[571 + app.scr_hensu[1211 + i]] > app.scr_hensu[579 + app.scr_hensu[1211 + i]] + app.scr_hensu[715 + app.scr_hensu[1211 + i]] + app.scr_hensu[891 + app.scr_hensu[1211 + i]])
                {
                    app.scr_hensu[571 + app.scr_hensu[1211 + i]] = (short)(app.scr_hensu[579 + app.scr_hensu[1211 + i]] + app.scr_hensu[715 + app.scr_hensu[1211 + i]] + app.scr_hensu[891 + app.scr_hensu[1211 + i]]);
                }

                if (sint_get2(app, app.scr_hensu, 555 + app.scr_hensu[1211 + i], 1276 + app.scr_hensu[1211 + i]) <= 0)
                {
                    sint_set2(app, app.scr_hensu, 555 + app.scr_hensu[1211 + i], 1276 + app.scr_hensu[1211 + i], 1);
                }

                // heal_per is a percentage of those maximums: at 100 both are refilled completely,
                // and at 50 a maximum of 300 would give 150, using integer division.
                int heal_per = 100;
                if (heal_per != 0)
                {
                    //戦闘終了時、HP、MPを一定量回復
                    sint_set2(app, app.scr_hensu,
                        555 + app.scr_hensu[1211 + i],
                        1276 + app.scr_hensu[1211 + i],
                        chr_para_get(app, app.scr_hensu[1211 + i], 8) * heal_per / 100);

                    app.scr_hensu[571 + app.scr_hensu[1211 + i]] = (short)((app.scr_hensu[579 + app.scr_hensu[1211 + i]] + app.scr_hensu[715 + app.scr_hensu[1211 + i]] + app.scr_hensu[891 + app.scr_hensu[1211 + i]]) * heal_per / 100);
                }

            }
            // The six formation and party slots are restored from the copies kept in
            // keep_chr_narabi and keep_chr_tairetu.
            for (i = 0; i < 6; i++)
            {
                app.scr_hensu[430 + i] = app.keep_chr_narabi[i];
                app.scr_hensu[1211 + i] = app.keep_chr_tairetu[i];
            }

            GSYS.res_unload_req_flg = 1;
            btl_chr_img_init(app);
            btl_voi_all_release();//全音声解放	
            app.gamPha = 71;
            app.genCnt = 5;

            app.player_max = (sbyte)player_num_get(app);

            app.battle_end_flg = false;
            app.battle_flg = false;
            // Either flag requests a quick save; flag 198 is cleared so the request happens once.
            if ((app.scr_flg[142] != 0) || (app.scr_flg[198] != 0))
            {
                game_q_save_flg = 1;
                app.scr_flg[198] = 0;
            }

            if (app.map_portal_pha != 0) { app.map_portal_pha = 0; }

            // A mayose battle with scr_hensu[1238] at 220 or more passes -10 to kakin_dat_add.
            if (app.mayose_btl_flg && (app.scr_hensu[1238] >= 220))
            {
                kakin_dat_add(app, -10, 1);
            }

            // The speed is stored as an offset from 1.0, truncated by the sbyte cast: 2.0 is saved
            // as 1, and 1.5 as 0.
            app.sys_save[144] = (sbyte)(ply_speed - 1.0f);
        }
        //背景消去
        __setColor(app, 0);
        _fillRect(0, 0, 960, 640);//黒塗りで誤魔化す

        //リロード画面 描画
        draw_now_loading(app, app.sysTim, icade_col_par_get());
    }

    /// <summary>
    /// Draws the defeat screen every frame and handles the two-row confirm box and the effect
    /// started from it.
    /// </summary>
    private void pha_btl_game_over(GameLib app)
    {
        shared_data.sys_window_flg = KEY_DIR_2;

        // The question opens once genCnt is above 5; when it starts at 5, the first call raises it
        // to 6 and opens the question.
        app.genCnt++;
        if ((app.q_active == 0) && (app.genCnt > 5))
        {
            app.q_active = 1;
            app.selAsk = 0;
            app.q_selAsk = 1;
        }

        __setColor(app, 0);
        _fillRect(0, 0, 960, 640);//黒塗りで誤魔化す

        req_flush(1);
        g2d_req_init(1.0f);
        __setColor(app, 0xffffff);
        setFont(0, KEY_DIR_12);

        if (app.q_active2 == 0)
        {
            _drawStringWidthCenter(GTEXT.TEXT.no1486, 960 / 2, 204 + app.fonty);
        }

        // If any of item 379 are held, their count is shown; otherwise the sum of kakin_dat_get
        // and btl_shouhi_agp_num is shown.
        if (get_have_item_num(app, 379, 1) > 0)
        {
            _drawStringWidthCenter(GTEXT.TEXT.no1487 + get_str_large_num(app, get_have_item_num(app, 379, 1), 1), 960 / 2, 489 + app.fonty);
        }
        else
        {
            _drawStringWidthCenter(GTEXT.TEXT.no1488 + (kakin_dat_get(app) + app.btl_shouhi_agp_num), 960 / 2, 489 + app.fonty);
        }

        if (app.scr_flg[73] != 0)//与えるダメージ表示設定が 0 以外
        {
            _drawStringWidthCenter(GTEXT.TEXT.no1489, 960 / 2, 530 + app.fonty);
            _drawStringWidthCenter(GTEXT.TEXT.no1490, 960 / 2, 562 + app.fonty);
        }

        setFont(0, KEY_DIR_6);

        // q_select runs while no sub-box is open or an effect is playing; q_active2 (1, 2 or 3)
        // chooses the heading of the sub-box.
        if (app.q_active == 1)
        {
            app.sftKeyChg = 0;
            if (app.q_active2 != 0 && app.efe_draw_flg == 0)
            {
                app.sftKeyChg = 3;
            }

            if (app.q_active2 == 0 || app.efe_draw_flg != 0)
            {
                q_select(app);
            }

            if (app.q_active2 != 0)
            {
                int i, key, wky, j;

                int sec_push = 0;

                setFont(0, KEY_DIR_16);
                if (app.q_active2 == 1)
                {
                    if (get_have_item_num(app, 379, 1) > 0)
                    {
                        _drawStringWidthCenter(GTEXT.TEXT.no1491, 960 / 2, 126 + app.fonty);
                    }
                    else
                    {
                        _drawStringWidthCenter(GTEXT.TEXT.no1492, 960 / 2, 126 + app.fonty);
                    }
                }
                else if (app.q_active2 == 2)
                {
                    _drawStringWidthCenter(GTEXT.TEXT.no1493, 960 / 2, 126 + app.fonty);
                    __setColor(app, 0xff0000);
                    _drawStringWidthCenter(GTEXT.TEXT.no1494, 960 / 2, 250 + app.fonty);
                    __setColor(app, 0xffffff);
                }
                else if (app.q_active2 == 3)
                {
                    //スキップ中に助っ人召喚完了している状態でトグルスキップに移行すると戦闘が進むので禁止する
                    if (app.btl_esc_flg || ((app.scr_hensu[437] != 0) && (app.scr_hensu[438] != 2)))
                    {
                        _drawStringWidthCenter(GTEXT.TEXT.no1495, 960 / 2, 126 + app.fonty);
                        __setColor(app, 0xff0000);
                        _drawStringWidthCenter(GTEXT.TEXT.no1496, 960 / 2, 250 + app.fonty);
                    }
                    else
                    {
                        _drawStringWidthCenter(GTEXT.TEXT.no1497, 960 / 2, 126 + app.fonty);
                    }
                    __setColor(app, 0xffffff);
                }
                _drawStringWidthCenter(GTEXT.TEXT.no1498, 960 / 2, 180 + 8 + app.fonty);
                setFont(0, KEY_DIR_6);

                // The highlighted row gets key bit 0x100000, yellow text, cursor style 3 and text
                // flag 4; hosei is turned off only around the window draw.
                for (i = 0; i < 2; i++)
                {
                    key = SYS_KEY_BUTTON_OFF;

                    j = 0;
                    wky = 1;
                    __setColor(app, 0xffffff);
                    if (i == app.q_selAsk)
                    {
                        key |= 0x100000;
                        __setColor(app, 0xffff00);
                        j = 3;
                        wky |= 4;
                        setHutiColor(app, 0);
                    }
                    app.sys_key_req_hosei_flg = 0;
                    draw_win_cur_area(app, 80, 312 + i * 82 - 7, 800, 66, key, j, 100, 14 + i);
                    app.sys_key_req_hosei_flg = 1;
                    drawString_sub_key(app, ask_str2[i], 960 / 2, 318 + i * 82, wky, 14 + i);
                }

                if (app.efe_draw_flg == 0)
                {
                    // On a pointer release over a row: tapping the row that is already selected
                    // confirms it (sec_push 1), while tapping the other row only moves the cursor
                    // (sec_push 2), which blocks confirming on that frame.
                    if ((app.joyCnt & 1225) == 0 && (app.joyOldOffTrg & 0xc000) != 0)
                    {
                        int val = app.q_selAsk;
                        app.q_selAsk = (sbyte)get_sc_key_idx(app.joyOldOffTrg & 0xc000);
                        if (val == app.q_selAsk) { sec_push = 1; }
                        else
                        {
                            snd_req_sub(app, KEY_DIR_9, 1);
                            sec_push = 2;
                        }
                    }
                    if (sec_push != 2)
                    {
                        // SOFT1 closes the sub-box. Select, or a confirming tap, starts effect 14
                        // on row 0 and closes the box on row 1.
                        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
                        {
                            snd_req_sub(app, KEY_DIR_10, 1);
                            app.q_active2 = 0;
                        }
                        else if (((app.joyTrg & _KEY_DIR_SELECT) != 0) || (sec_push != 0))
                        {
                            snd_req_sub(app, KEY_DIR_10, 1);
                            if (app.q_selAsk == 0)
                            {
                                efe_set(app, 14, 5, 0, 0, 0);
                                app.sftKeyChg = 0;
                            }
                            else
                            {
                                app.q_active2 = 0;
                            }
                        }
                        else if ((app.joyCnt & 9) != 0)
                        {
                            snd_req_sub(app, KEY_DIR_9, 1);
                            // (q_selAsk + 1) & 1 toggles between rows 0 and 1.
                            app.q_selAsk = (sbyte)((app.q_selAsk + 1) & 1);
                        }
                    }
                }
            }
        }
        cock_waku_draw(app, 1);

        // While an effect runs, bit 0x80 of efe_draw_flg shows a black screen instead of the
        // effect; with no effect, any phase other than KEY_DIR_25 is blacked out and scr_flg[59]
        // is cleared.
        if (app.efe_draw_flg != 0)
        {
            disp_efe_ctrl(app);
            if ((app.efe_draw_flg & 0x80) != 0)
            {
                __setColor(app, 0);
                _fillRect(0, 0, 960, 640);
            }
            else
            {
                efe_draw(app);
            }
        }
        else if (app.gamPha != KEY_DIR_25)
        {
            __setColor(app, 0);
            _fillRect(0, 0, 960, 640);
            app.scr_flg[59] = 0;
        }
    }

    //戦闘中のアイテム欄
    private void btl_skill_item_menu(GameLib app)
    {
        // Mode 1 shows the item list; any other value shows the skill and status view.
        if (app.item_show_mode == 1)
        {
            menu_item_draw(app);
        }
        else
        {
            menu_stat_skill_draw(app);
        }
    }

    //背景の描画と戦闘前後での描画の切り替え
    void btl_map_draw(GameLib app, int ofs_x, float ab_col, int mode)
    {
        // The quality is read here from the global game system's work object, not from the app
        // parameter; the map is tinted gray by ab_col through the "ray" setting.
        if (Glb.Wk.game_system.gameLibWork.sys_save[145] != 0)//描画精密度HIGH時
        {
            g3d_col_set_sub3(GSYS.cobj_data_obj[67], new Color(ab_col, ab_col, ab_col, 1), "ray", 67);
        }

        if ((app.sys_save[145] == 2) && (btl_fog_tbl[app.keep_btl_field][0] != (-1)))//描画精密度HIGH
        {
            // The fog end distance swings around the table distance minus 15 by a ping-pong value,
            // which makes the fog move.
            FogControl.FogEndDistance = btl_fog_tbl[app.keep_btl_field][1] - 15 + ping_pong_num_get(app, KEY_DIR_16, 30, 4);
        }
    }

    /// <summary>
    /// Applies guard for the first character in the action queue: sets guard bit 1, plays animation
    /// 2, and for party members applies equipment stat effects.
    /// </summary>
    private void def_action_set(GameLib app)
    {
        int i = app.scr_hensu[1211 + app.btl_act_que_tbl[0]];
        int num;
        int col_par = 0;
        bool bFlag = false;

        app.btl_chr_flg[app.btl_act_que_tbl[0]] |= 1;	//防御持続フラグセット
        btl_animation_req(i, 2, 0, 0, 0);

        // For each stat not yet at the KEY_DIR_11 limit, a nonzero equipment value is applied, and
        // col_par grows by KEY_DIR_SC_UP per change so the popups are offset; agility is last and
        // adds no offset.
        if (app.btl_chr_area[app.btl_act_que_tbl[0]] < 4)
        {
            //攻撃力増減
            if (app.btl_chr_add_str[app.btl_act_que_tbl[0]] != KEY_DIR_11)
            {
                num = soubi_kouka_chk(app, app.btl_act_que_tbl[0], KEY_DIR_17);
                if (num != 0)
                {
                    para_chg_dat_set(app, app.btl_act_que_tbl[0], num, 0, 1, 5, 5, KEY_DIR_SC_UP, KEY_DIR_11, 1);
                    bFlag = true;
                    col_par += KEY_DIR_SC_UP;
                }
            }

            //防御力増減
            if (app.btl_chr_add_def[app.btl_act_que_tbl[0]] != KEY_DIR_11)
            {
                num = soubi_kouka_chk(app, app.btl_act_que_tbl[0], KEY_DIR_18);
                if (num != 0)
                {
                    para_chg_dat_set(app, app.btl_act_que_tbl[0], num, col_par, 2, 5, 5, KEY_DIR_SC_DN, KEY_DIR_11, 1);
                    bFlag = true;
                    col_par += KEY_DIR_SC_UP;
                }
            }

            //魔力増減
            if (app.btl_chr_add_mnd[app.btl_act_que_tbl[0]] != KEY_DIR_11)
            {
                num = soubi_kouka_chk(app, app.btl_act_que_tbl[0], KEY_DIR_19);
                if (num != 0)
                {
                    para_chg_dat_set(app, app.btl_act_que_tbl[0], num, col_par, 3, 5, 5, 14, KEY_DIR_11, 1);
                    bFlag = true;
                    col_par += KEY_DIR_SC_UP;
                }
            }

            //素早さ増減
            if (app.btl_chr_add_agl[app.btl_act_que_tbl[0]] != KEY_DIR_11)
            {
                num = soubi_kouka_chk(app, app.btl_act_que_tbl[0], KEY_DIR_20);
                if (num != 0)
                {
                    para_chg_dat_set(app, app.btl_act_que_tbl[0], num, col_par, 0, 5, 5, 11, KEY_DIR_11, 1);
                    bFlag = true;
                }
            }


            //その他ステータス一括増減
            if ((app.btl_chr_add_agl[app.btl_act_que_tbl[0]] != KEY_DIR_11) ||
                (app.btl_chr_add_str[app.btl_act_que_tbl[0]] != KEY_DIR_11) ||
                (app.btl_chr_add_def[app.btl_act_que_tbl[0]] != KEY_DIR_11) ||
                (app.btl_chr_add_mnd[app.btl_act_que_tbl[0]] != KEY_DIR_11))
            {
                num = soubi_kouka_chk_sub(app, app.btl_act_que_tbl[0], KEY_DIR_21, 1);
                if (num != 0)
                {
                    para_all_up_set(app, app.btl_act_que_tbl[0], num, 0);
                    bFlag = true;
                }

            }
        }


        // A single message names the equipment that triggered any of the changes above.
        if (bFlag) { item_kouka_msg_set(app, app.kouka_hatudou_soubi, 1); }

        app.not_flip_cnt = 2;
    }


    /// <summary>
    /// Returns 9 for skill types 2 and 4, for types 9 to 11 with column [1] of 0, and for column
    /// [9] of 119; all other skills return 2, and column [9] of 118, column [KEY_DIR_SC_UP] of -9
    /// and type 1 take precedence.
    /// </summary>
    private int btl_com_dat_get(GameLib app, int skl_dat)
    {
        int ret = 2;

        if ((skill_data_tbl[skl_dat][9] == 118) || (skill_data_tbl[skl_dat][KEY_DIR_SC_UP] == (-9)) || (skill_data_tbl[skl_dat][2] == 1))
        {
            ret = 2;
        }
        else if ((skill_data_tbl[skl_dat][2] == 2) || (skill_data_tbl[skl_dat][2] == 4))
        {
            ret = 9;
        }
        else if (((skill_data_tbl[skl_dat][2] == 9) || (skill_data_tbl[skl_dat][2] == 11) ||
          (skill_data_tbl[skl_dat][2] == 10)) && (skill_data_tbl[skl_dat][1] == 0))
        {

            ret = 9;
        }
        else
        {
            if (skill_data_tbl[skl_dat][9] == 119)
            {
                ret = 9;
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns 1 if the item can be used and 0 if not; an effect entry of -1 blocks the item, and
    /// the flags in column [2] are tested in order, with battle-only checked first.
    /// </summary>
    private int exp_up_item_use_chk(GameLib app, int item_no)
    {
        int ret = 1;//使える

        if (item_effect_no_tbl[item_no][0] == -1)
        {
            ret = 0;
        }
        else
        {
            if ((item_effect_no_tbl[item_no][2] & 0x100000) != 0)//戦闘中にのみ使うことが可能
            {
                if (drop_item_use_time_chk(app) != 0)//戦闘中でない
                {
                    ret = 0;
                }
            }
            else if ((item_effect_no_tbl[item_no][2] & SYS_KEY_BUTTON_ON) != 0)//戦闘時以外にのみ使うことが可能
            {
                if (drop_item_use_time_chk(app) != 0)//戦闘中でない
                {

                }
            }
            else if ((item_effect_no_tbl[item_no][2] & 2048) != 0)//経験値取得量増加
            {
                // Experience and gold boosters are blocked in some listed battles and while
                // scr_flg[142] is set. Each of items 68 to 70 and 71 to 73 is blocked again once
                // its own use flag is set.
                if ((app.scr_hensu[478] == 164) || (app.scr_hensu[478] == 167) || (app.scr_hensu[478] == 999) ||
                  (app.scr_hensu[478] == 216) || (app.scr_hensu[478] == 999) || (app.scr_flg[142] != 0))
                {
                    ret = 0;
                }
                else if (item_effect_no_tbl[item_no][3] == 0)//30％取得量増
                {
                    if ((item_no == 68) && (app.exp_up_item_use[0]))
                    {
                        ret = 0;
                    }
                    else if ((item_no == 69) && (app.exp_up_item_use[1]))
                    {
                        ret = 0;
                    }
                    else if ((item_no == 70) && (app.exp_up_item_use[2]))
                    {
                        ret = 0;
                    }
                }
                else if (item_effect_no_tbl[item_no][3] == 2)//お金
                {
                    if ((item_no == 71) && (app.gold_up_item_use[0]))
                    {
                        ret = 0;
                    }
                    else if ((item_no == 72) && (app.gold_up_item_use[1]))
                    {
                        ret = 0;
                    }
                    else if ((item_no == 73) && (app.gold_up_item_use[2]))
                    {
                        ret = 0;
                    }
                }
            }
        }

        return ret;
    }


    //指定したスキルが連発防止スキル（複数学習できないスキル）か
    private int non_repeat_skill_chk(GameLib app, int skill_no)
    {
        int i, max;

        int ret = 1;

        short[] skl_tbl = {
        84/*ハワチャ*/,
        KEY_DIR_18/*籠絡*/,
        202/*ルナインペイル*/,
        92/*死のオーラ*/,
        60/*護り*/,
        KEY_DIR_17/*忍耐*/,
        99/*ゼロオーラ*/,
        159/*アイダハタナ*/,
        147/*アカミチエン*/,
        156/*キミハ*/,
        178/*ナナトヨトヘテチ*/,
        150/*トクサ*/,
        227/*ランマンシンエモント*/,
        139/*ヒラメキ*/,
        103/*フォルトゥナの加護*/,
        KEY_DIR_27/*不運耐性*/,
        75/*カースガード*/,
        KEY_DIR_8/*回避*/,
        KEY_DIR_5/*グレムリン*/,
        182/*ヌネネンハネヒ*/,
        KEY_DIR_6/*根性*/,
        USER_KEY_BUTTON_MAX/*ネクのゼロオーラ*/,
        259/*クケケンテケ*/,
        262/*ロレヲシノ*/,
        263/*ワヨラノヲ*/};

        if ((skill_data_tbl[skill_no][2] == 9) || (skill_data_tbl[skill_no][2] == 11))
        {
            ret = 0;
        }
        else
        {
            for (max = skl_tbl.Length, i = 0; i < max; i++)
            {
                if ((skill_data_tbl[skill_no][8] == skl_tbl[i]) || (skill_data_tbl[skill_no][9] == skl_tbl[i]))
                {
                    ret = 0;
                    break;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Equipment effect check with flag 0; the combined stat check in def_action_set passes 1
    /// instead.
    /// </summary>
    private int soubi_kouka_chk(GameLib app, int idx, int chk_kouka)
    {
        return soubi_kouka_chk_sub(app, idx, chk_kouka, 0);
    }

}
