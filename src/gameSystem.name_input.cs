/*
 * Runs a three-step name-entry screen and, separately, a planter and item screen. TextInput.Mode
 * picks the step: step 0 chooses the party member, step 1 edits the name text and two dropdown
 * values, and step 2 confirms or goes back. Each frame, the control handlers and the draw handlers
 * are dispatched on that same value. The control handlers move between steps by writing
 * TextInput.Mode and DropDown.Mode together. On confirmation, the name is stored and the dropdown
 * month and day are written once to scr_hensu[3503]/[3504]. fast_shougou_set then turns that date
 * into a title index before the widgets are torn down. takara_draw either draws a 3D scene with
 * three planter slots and their fairy effects, or an item list, chosen by genCnt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
    // Fields first used in this file (their declarations were missing).
    public Vector3 _cam;
    public Quaternion _rot;
    /// <summary>
    /// Index into layer_zoom when 2D requests are reset. It is also the layer given to every child
    /// of the text input and dropdown canvases, so that gcam renders those widgets.
    /// </summary>
    public int cam_layer;
    /// <summary>
    /// Set to 1 only around the character sprite draw in name_input_draw1 and cleared straight
    /// after, so it affects that one gchr_draw_chr call.
    /// </summary>
    static int chr_draw_scale_half_flg;
    public float field_of_view;
    GameObject gcam;
    /// <summary>
    /// Flat list of month/day pairs. fast_shougou_set reads pair k as entries 2k and 2k+1 and maps
    /// a match to title 299 + k, so the length must be even.
    /// </summary>
    int[] special_shougou_tbl;
    // The first bust-up pattern of each character: members 0-3 as menu_stat_img_load loads them
    // (bup00-03), the two fairy portraits 9 and 10 in bup10 (slot KEY_DIR_ANA_ALL3).
    int[] stat_bup_start_tbl = { 775, 829, 883, 937, 0, 0, 0, 0, 0, 1315, 1315 };
    public Vector3 def_cam_pos;
    public Quaternion def_cam_rot;
    

    //名前入力画面
    //---------------------------
    //【ゲーム中のメニュー】
    void menu_name_input_ctrl(GameLib app)
    {
        switch( TextInput.Mode)
        {
            case 0:
                name_input_ctrl0(app, 0);
                break;
            case 1:
                name_input_ctrl1(app);
                break;
            case 2:
                name_input_ctrl2(app);
                break;
        }
    }
    /// <summary>
    /// Same dispatch as the control side; input_mode is passed on only to the step-0 drawer.
    /// </summary>
    void name_input_draw(GameLib app, int input_mode)
    {
        switch (TextInput.Mode)
        {
            case 0:
                name_input_draw0(app, input_mode);
                break;
            case 1:
                name_input_draw1(app);
                break;
            case 2:
                name_input_draw2(app);
                break;
        }
    }
    /// <summary>
    /// Menu variant of name_input_draw; it fixes input_mode to 0.
    /// </summary>
    void menu_name_input_draw(GameLib app)
    {
        switch (TextInput.Mode)
        {
            case 0:
                name_input_draw0(app, 0);
                break;
            case 1:
                name_input_draw1(app);
                break;
            case 2:
                name_input_draw2(app);
                break;
        }
    }
    /// <summary>
    /// Closes the name menu after a confirmed name. It resets the soft-key state, destroys both UI
    /// widgets and then calls kill_menu, so the widgets must not be used after this call.
    /// </summary>
    void menu_name_input_ret(GameLib app)
    {
        menu_ret_cancel_flg = 0;
        app.sftKeyChg = 3;
        app.sftKeyChg2 = 0;
        app.not_flip_cnt = 1;
        TextInput.Delete();
        DropDown.Delete();
        kill_menu();
    }

    /// <summary>
    /// Step 0 picks the character to name. A released touch inside the 507904 mask is turned into a
    /// slot index, and scr_hensu[430 + slot] gives that slot's character. Tapping the character
    /// already shown confirms it. Tapping a different one selects it, and with touch_mode 0 it only
    /// plays the cursor sound, while in touch mode it confirms at once. Example: touch_mode 0, a
    /// slot holding character 2 while show_chr is 0 makes show_chr 2; a second tap confirms.
    /// </summary>
    void name_input_ctrl0(GameLib app, int input_mode)
    {
        int SelectFlag = 0; 
        // Released touch areas count only while no bit of the 1225 mask is held.
        if ((app.joyCnt & 1225) == 0 &&
           (app.joyOldOffTrg & 507904) != 0)
        {
            int num = get_sc_key_idx(app.joyOldOffTrg & 507904);
            if (app.scr_hensu[430 + num] != app.show_chr)
            {
                app.show_chr = (sbyte)app.scr_hensu[430 + num];
                if(touch_mode == 0)
                {
                    snd_req_sub(app, KEY_DIR_9);
                }
                else
                {
                    SelectFlag = 1;
                }
            }
            else
            {
                SelectFlag = 1;
            }
        }
        // Back: writes 1 and 0 to scr_hensu[437] and [438], clears bit 65536 of cptDrw and
        // destroys both widgets without storing a name.
        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
        {
            snd_req_sub(app, KEY_DIR_10);
            //戻る
            app.scr_hensu[437] = 1;
            app.scr_hensu[438] = 0;
            app.not_flip_cnt = 1;
            shared_data.key_spr_not_draw = 0;//0表示
            app.cptDrw &= ~(65536);//戻った時に重い処理を早いタイミングで実行させないように
            TextInput.Delete();
            DropDown.Delete();
        }
        else if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || SelectFlag == 1)
        {
            snd_req_sub(app, KEY_DIR_10);
            //決定
            app.selPos = 1;
            TextInput.Mode = 1;
            // Picks whose current name seeds the text field. It uses show_chr only when genFlg is
            // 0 and name_menu_input_mode is off, and selGrp otherwise; name_input_ctrl2 applies
            // the same rule when saving.
            if (app.genFlg == 0 && !app.name_menu_input_mode)
            {
                TextInput.DefaultText = get_chr_name(app, app.show_chr);
            }
            else
            {
                TextInput.DefaultText = get_chr_name(app, app.selGrp);
            }
            app.name_input_end_chk = 1;
            menu_stat_img_set_flg = KEY_DIR_6;
        }
        else if (app.player_max > 1)
        {
            app.show_chr = (sbyte)app.scr_hensu[430 + sel_ctrl(app)];
        }
    }

    /// <summary>
    /// Step 0 drawing: dimmed background, party status, and a selection window with player_max
    /// entries and the cursor at selNum.
    /// </summary>
    void name_input_draw0(GameLib app, int input_mode)
    {
        back_mesh_draw(app);
        party_stat_draw(app, -1, -1, 0, 0, 0, 0, 0);
        sel_window_draw(app, 5, 220, menu_sel_str_tbl[KEY_DIR_16], menu_sel_ans_str_tbl[KEY_DIR_16], app.player_max, app.selNum, 14, 0, 16777215);
    }
    /// <summary>
    /// Step 1 cursor positions are 0 for the text field, 1 and 2 for dropdowns 0 and 1, and 3 for
    /// the confirm button. selUse == 1 is a blocking notice, drawn by name_input_draw1, during
    /// which the widgets are inactive. The next back press or tap only dismisses it and reactivates
    /// them.
    /// </summary>
    void name_input_ctrl1(GameLib app)
    {

        int Mode = 0;
        bool MouseFlag = false;
        int LastMode = app.selPos;
        Mode = app.selPos;

        // Outside Japan the text field is kept inactive and the cursor is never left on position
        // 0.
        if (!japan)
        {
            TextInput.Active = false;
        }

        //入力切り替え
        if (!japan && app.selPos == 0)
        {
            app.selPos = 1;
        }

        // Touch releases in the 245760 mask set selPos straight from the area index. They are
        // accepted when no 1225 bit is held, or always when sys_save[KEY_DIR_17] is 0.
        if ((app.joyCnt & 1225) == 0 || app.sys_save[KEY_DIR_17] == 0)
        {
            if ((app.joyOldOffTrg & 245760) != 0)
            {
                app.selPos = (short)get_sc_key_idx(app.joyOldOffTrg & 245760);
                MouseFlag = true;
            }
        }
        // Back with no notice showing: if CheckString accepts the text, the handler closes both
        // dropdowns and leaves. It goes to step 0 when selGrp is -1, otherwise to step 2 with the
        // cursor on 3. A rejected text raises the notice instead.
        if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
        {
            snd_req_sub(app, KEY_DIR_10);
            //戻る
            if (app.selUse == 1)
            {
                app.selUse = 0;
                if (japan)
                {
                    TextInput.Active = true;
                }
                DropDown.Active = true;
            }
            else
            {
                if (CheckString(TextInput.InputText))
                {
                    TextInput.Mode = (app.selGrp == -1) ? 0 : 2;
                    DropDown.Mode = (app.selGrp == -1) ? 0 : 2;
                    DropDown.OffDropDown(0);
                    DropDown.OffDropDown(1);
                    if (TextInput.Mode == 2)
                    {
                        app.selPos = 3;
                    }
                }
                else
                {
                    app.selUse = 1;
                    TextInput.Active = false;
                    DropDown.Active = false;
                }
            }
        }
        else if (MouseFlag == true)
        {
            if ((app.joyOldOffTrg & (_KEY_DIR_0)) != 0)
            {
                snd_req_sub(app, KEY_DIR_10);
                if (app.selUse == 1)
                {
                    app.selUse = 0;
                    if (japan)
                    {
                        TextInput.Active = true;
                    }
                    DropDown.Active = true;
                }
                else
                {
                    TextInput.OnInputField();
                    DropDown.OffDropDown(0);
                    DropDown.OffDropDown(1);
                }
            }
            else if ((app.joyOldOffTrg & (_KEY_DIR_1)) != 0)
            {
                snd_req_sub(app, KEY_DIR_10);
                if (app.selUse == 1)
                {
                    app.selUse = 0;
                    if (japan)
                    {
                        TextInput.Active = true;
                    }
                    DropDown.Active = true;
                }
                else
                {
                    DropDown.OnDropDown(0);
                    DropDown.OffDropDown(1);
                    TextInput.OffInputField();
                }
            }
            else if ((app.joyOldOffTrg & (_KEY_DIR_2)) != 0)
            {
                snd_req_sub(app, KEY_DIR_10);
                if (app.selUse == 1)
                {
                    app.selUse = 0;
                    if (japan)
                    {
                        TextInput.Active = true;
                    }
                    DropDown.Active = true;
                }
                else
                {
                    DropDown.OnDropDown(1);
                    DropDown.OffDropDown(0);
                    TextInput.OffInputField();
                }
            }
            else if ((app.joyOldOffTrg & (_KEY_DIR_3)) != 0)
            {
                snd_req_sub(app, KEY_DIR_10);
                TextInput.Mode = 2;
                DropDown.Mode = 2;
                DropDown.ArrowEnable = false;
            }
        }
        else if ((app.joyTrg & _KEY_DIR_SELECT) != 0)
        {
            snd_req_sub(app, KEY_DIR_10);
            //決定
            switch (app.selPos)
            {
                case 0:
                    TextInput.OnInputField();
                    break;
                case 1:
                    bool OpenFlag = false;
                    if (DropDown.GetOpenTap(0))
                    {
                        OpenFlag = true;
                    }
                    DropDown.OnDropDown(0);
                    if (OpenFlag)
                    {
                        DropDown.OffDropDown(0);
                    }
                    break;
                case 2:
                    bool OpenFlag2 = false;
                    if (DropDown.GetOpenTap(1))
                    {
                        OpenFlag2 = true;
                    }
                    DropDown.OnDropDown(1);
                    if (OpenFlag2)
                    {
                        DropDown.OffDropDown(1);
                    }
                    break;
                case 3:
                    if (CheckString(TextInput.InputText))
                    {
                        TextInput.Mode = 2;
                        DropDown.Mode = 2;
                        app.selSubPos = 0;
                        DropDown.ArrowEnable = false;
                    }
                    break;
            }
        }
        else if ((app.joyCnt & DEF_KEY_MOVE) != 0 && app.sys_save[KEY_DIR_17] != 0)
        {
            //移動
            if (app.selPos == 1 && DropDown.GetOpenTap(0))
            {
                int Ret;
                if ((app.joyCnt & 129) != 0)
                {
                    Ret = DropDown.ListValueAddRequest(0, -1);
                }
                else
                {
                    Ret = DropDown.ListValueAddRequest(0, 1);
                }
                if (Ret != 0)
                {
                    snd_req_sub(app, KEY_DIR_9);
                }
                app.not_flip_cnt = 1;
            }
            else if (app.selPos == 2 && DropDown.GetOpenTap(1))
            {
                int Ret;
                if ((app.joyCnt & 129) != 0)
                {
                    Ret = DropDown.ListValueAddRequest(1, -1);
                }
                else
                {
                    Ret = DropDown.ListValueAddRequest(1, 1);
                }
                if (Ret != 0)
                {
                    snd_req_sub(app, KEY_DIR_9);
                }
                app.not_flip_cnt = 1;
            }
            else
            {
                // Without a dropdown object only positions 0 and 3 exist, so (selPos + 3) % 6
                // swaps them: 0 becomes 3 and 3 becomes 6 % 6 = 0.
                if(DropDown.Object == null)
                {
                    //開いていない状態で上下キー
                    int num = 3;
                    app.selPos = (short)((app.selPos + num) % (num * 2));

                }
                else if ((app.joyCnt & 129) != 0)
                {
                    //上
                    app.selPos--;
                    if(app.selPos < 0)
                    {
                        app.selPos = 3;
                    }
                }
                else
                {
                    //下
                    app.selPos++;
                    if(app.selPos > 3)
                    {
                        app.selPos = 0;
                    }
                }
                // Outside Japan, landing on 0 is redirected by the previous position: from 1 or 2
                // it wraps to 3, and from anything else it goes to 1. Example: moving up from 1
                // gives 0, which becomes 3.
                if(!japan && app.selPos == 0)
                {
                    if(Mode == 1)
                    {
                        app.selPos = 3;
                    }
                    else if (Mode == 2)
                    {
                        app.selPos = 3;
                    }
                    else
                    {
                        app.selPos = 1;
                    }
                }
                if (Mode != app.selPos)
                {
                    snd_req_sub(app, KEY_DIR_9);
                }
                // Hands event-system focus to the widget under the new cursor; index 2 is the
                // confirm button.
                switch(app.selPos)
                {
                    case 0:
                        TextInput.SetEventSystem();
                        break;
                    case 1:
                        DropDown.SetEventSystem(0);
                        break;
                    case 2:
                        DropDown.SetEventSystem(1);
                        break;
                    case 3:
                        DropDown.SetEventSystem(2);
                        break;
                }
                snd_req_sub(app, KEY_DIR_9);
                //モード変更したら項目は閉じる
                TextInput.OffInputField();
                DropDown.OffDropDown(0);
                DropDown.OffDropDown(1);
            }
        }
    }


    /// <summary>
    /// Draws step 1, and is also the base layer for step 2. When a dropdown exists, the window
    /// grows 60 pixels taller and the bottom button row moves down 69. The portrait x is 960 -
    /// width + stat_draw_x[show_chr] and its y is 640 - height, so it sits in the bottom-right
    /// corner.
    /// </summary>
    void name_input_draw1(GameLib app)
    {
        // Same rule as name_input_ctrl1: outside Japan the cursor is pushed off the text field
        // before anything is drawn.
        if (!japan && app.selPos == 0)
        {
            app.selPos = 1;
        }

        back_mesh_draw(app);
        int[] stat_draw_x = new int[] { 0, 0, KEY_DIR_16, 0 };
        int SelectBase_X, SelectBase_Y, SelectInc, ListInc, SelectIdx;
        SelectIdx = 3;
        ListInc = SelectInc = 0;
        if (DropDown.Object != null)
        {
            SelectInc = 60;
            ListInc = 69;
        }
        SelectBase_X = 62;
        SelectBase_Y = 160;
        window_draw(app, SelectBase_X, SelectBase_Y, 400, 300 + SelectInc, KEY_DIR_2, 2, 100, 100);

        window_draw(app, SelectBase_X + KEY_DIR_26, SelectBase_Y + KEY_DIR_6, 320, 60, SYS_KEY_BUTTON_ON, 2, 100, 100);
        menu_bup_draw(app, 960 - get_ptn_width(app,stat_bup_start_tbl[(int)app.show_chr]) + stat_draw_x[(int)app.show_chr], 640 - get_ptn_height(app, stat_bup_start_tbl[(int)app.show_chr]), app.show_chr, 0, 0, 100);

        chr_draw_scale_half_flg = 1;
        int PatID = chr_pat_get(app, 2 + app.selGrp, 3, app.sysTim % KEY_DIR_26);
        if (japan)
        {
            gchr_draw_chr(app, 0, SelectBase_X + KEY_DIR_14, SelectBase_Y + 122, (short)PatID, 100, 100, 0, 0);
        }
        else
        {
            gchr_draw_chr(app, 0, SelectBase_X + KEY_DIR_14, SelectBase_Y + 122, (short)PatID, 100, 100, 0, 0);
            __setColor(app, 0xffffff);
            // The value returned by setFont(0, 999) is the base: the name is drawn at txt_w + 8
            // and then setFont(0, txt_w) is applied again.
            int txt_w = setFont(0, 999);
            setFont(0, txt_w + 8);
            drawString_sub(app, string.Empty + get_chr_name(app, app.show_chr), SelectBase_X + 200, SelectBase_Y + 100 + 6, 9);
            setFont(0, txt_w);
        }
        chr_draw_scale_half_flg = 0;

        // Everything below is step-1 only; when step 2 calls this method it stops here and draws
        // its own prompt and buttons.
        if (TextInput.Mode != 1)
        {
            return;
        }

        // The cursor frame is drawn only in key-control mode (sys_save[KEY_DIR_17] != 0). Position
        // 3 gets no frame here, because draw_ptn_key_haba receives selPos and SelectIdx 3 itself.
        if (app.sys_save[KEY_DIR_17] != 0)
        {
            switch (app.selPos)
            {
                case 0:
                    window_draw(app, SelectBase_X + 94, SelectBase_Y + 94, 209, 72, 4194304, 2, 100, 100);
                    break;
                case 1:
                    window_draw(app, SelectBase_X + 76, SelectBase_Y + 93 + 75 + KEY_DIR_6, 107, 66, 4194304, 2, 100, 100);
                    break;
                case 2:
                    window_draw(app, SelectBase_X + 76 + 140, SelectBase_Y + 93 + 75 + KEY_DIR_6, 107, 66, 4194304, 2, 100, 100);
                    break;
            }
        }

        setFont(0, KEY_DIR_6);
        __setColor(app, 0xffffff);
        setShadowColor(app, 0);
        int ShadowNum = 100;
        // With accepted text, the prompt line depends on whether show_chr is 0. The confirm button
        // turns yellow under the cursor in key-control mode, and its KEY_DIR_3 argument is
        // replaced by 0 while either dropdown is open. Key mode checks GetOpenTap and touch mode
        // checks GetOpen.
        if (CheckString(TextInput.InputText))
        {
            if (app.show_chr == 0)
            {
                drawString_sub(app, GTEXT.TEXT.no482, SelectBase_X + KEY_DIR_26 + 160, SelectBase_Y + KEY_DIR_6 + 6, 1);
            }
            else
            {
                drawString_sub(app, GTEXT.TEXT.no483, SelectBase_X + KEY_DIR_26 + 160, SelectBase_Y + KEY_DIR_6 + 6, 1);
            }
            drawString_sub(app, GTEXT.TEXT.no484, SelectBase_X + KEY_DIR_26 + 160, SelectBase_Y + KEY_DIR_6 + 6 + KEY_DIR_14, 1);

            __setColor(app, 0xffffff);
            if (app.selPos == SelectIdx)
            {
                if (app.sys_save[KEY_DIR_17] != 0)
                {
                    ShadowNum = icade_col_par_get();
                    __setColor(app, 0xffff00);
                }
            }

            if (app.sys_save[KEY_DIR_17] != 0)
            {
                draw_ptn_key_haba(app, GTEXT.TEXT.no485, SelectBase_X + 110, SelectBase_Y + 174 + KEY_DIR_26 + ListInc, 180, KEY_DIR_ANA_ALL, (DropDown.GetOpenTap(0) || DropDown.GetOpenTap(1)) ? 0 : KEY_DIR_3, SelectIdx, app.selPos);
            }

            else
            {
                draw_ptn_key_haba(app, GTEXT.TEXT.no486, SelectBase_X + 110, SelectBase_Y + 174 + KEY_DIR_26 + ListInc, 180, KEY_DIR_ANA_ALL, (DropDown.GetOpen(0) || DropDown.GetOpen(1)) ? 0 : KEY_DIR_3, SelectIdx, app.selPos);
            }

        }
        else
        {
            __setColor(app, 0xffff00);
            drawString_sub(app, GTEXT.TEXT.no487, SelectBase_X + KEY_DIR_26 + 160, SelectBase_Y + KEY_DIR_6 + 6, 1);
            drawString_sub(app, GTEXT.TEXT.no488, SelectBase_X + KEY_DIR_26 + 160, SelectBase_Y + KEY_DIR_6 + 6 + KEY_DIR_14, 1);

            //kptの・の暗い方の色

            ShadowNum = ShadowNum / 2;
            __setColor(app, 0xffffff);

            draw_ptn_key_haba(app, GTEXT.TEXT.no489, SelectBase_X + 110, SelectBase_Y + 174 + KEY_DIR_26 + ListInc, 180, KEY_DIR_ANA_ALL, 0, SelectIdx, app.selPos, 1);
        }



        // Blocking notice from name_input_ctrl1. The blinking pattern is 319 + (sysTim / 4) % 5, a
        // five-frame cycle advancing every 4 ticks. The full-screen sys_key_req area takes every
        // touch while the notice is up.
        if (app.selUse == 1)
        {
            back_mesh_draw(app);
            window_draw(app, 0, 205, 960, 216, KEY_DIR_18, 0, 100, 100);

            __setColor(app, 0xffff00);
            drawString_sub(app, GTEXT.TEXT.no490, 480, 290, 5);
            drawString_sub(app, GTEXT.TEXT.no491, 480, 324, 5);
            draw_ptn(app, 217, 860, 319 + app.sysTim / 4 % 5);

            sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, 640 + screen_ofy * 2, 1, 2);
        }
        req_flush(1);
        g2d_req_init(layer_zoom[cam_layer]);

        //入力の顔
        req_flush(1);
        g2d_req_init(layer_zoom[cam_layer]);
        //1回目の描画完了後
        if (TextInput.InitFlag != true)
        {
            Camera cam = gcam.GetComponent<Camera>();
            TextInput.Object.transform.root.GetComponent<Canvas>().worldCamera = cam;
            int LayerMask = cam.cullingMask;
            Transform[] ChildList = TextInput.Object.transform.root.GetComponentsInChildren<Transform>();
            foreach (Transform Child in ChildList)
            {
                Child.gameObject.layer = cam_layer;
            }
            TextInput.InitFlag = true;
        }
        // The dropdown may not exist, so its one-time binding is guarded separately from the text
        // input's.
        if (DropDown.Object != null)
        {
            if (DropDown.InitFlag != true)
            {
                Camera cam = gcam.GetComponent<Camera>();
                DropDown.Object.transform.root.GetComponent<Canvas>().worldCamera = cam;
                int LayerMask = cam.cullingMask;
                Transform[] ChildList = DropDown.Object.transform.root.GetComponentsInChildren<Transform>();
                foreach (Transform Child in ChildList)
                {
                    Child.gameObject.layer = cam_layer;
                }
                DropDown.InitFlag = true;
            }
        }
    }
    /// <summary>
    /// Step 2 has two buttons: selSubPos 0 is Back and 1 is Decide. Touch releases in the 49152
    /// mask select them directly, and select, back or left/right work the same from the keys.
    /// </summary>
    void name_input_ctrl2(GameLib app)
    {
        bool MouseFlag = false;
        int ClickFlag = app.selSubPos;
        bool DecideFlag = false;
        if ((app.joyCnt & 1225) == 0 &&
        (app.joyOldOffTrg & 49152) != 0)
        {
            ClickFlag = get_sc_key_idx(app.joyOldOffTrg & 49152);
            MouseFlag = true;
        }

        // Tapping area 0 returns to step 1 and re-enables the dropdown arrows. Tapping area 1
        // decides.
        if (MouseFlag)
        {
            if ((app.joyOldOffTrg & (_KEY_DIR_0)) != 0)
            {
                snd_req_sub(app, KEY_DIR_10);
                TextInput.Mode = 1;
                DropDown.Mode = 1;
                app.selSubPos = 1;
                DropDown.ArrowEnable = true;
            }
            else if ((app.joyOldOffTrg & (_KEY_DIR_1)) != 0)
            {
                snd_req_sub(app, KEY_DIR_10);
                DecideFlag = true;
            }
        }
        else if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
        {
            snd_req_sub(app, KEY_DIR_10);
            //戻る
            TextInput.Mode = 1;
            DropDown.Mode = 1;
            DropDown.ArrowEnable = true;
        }
        else if ((app.joyTrg & _KEY_DIR_SELECT) != 0)
        {
            snd_req_sub(app, KEY_DIR_10);
            //決定
            switch (app.selSubPos)
            {
                case 0:
                    TextInput.Mode = 1;
                    DropDown.Mode = 1;
                    DropDown.ArrowEnable = true;
                    break;
                case 1:
                    DecideFlag = true;
                    break;
            }
        }
        else if ((app.joyTrg & 128) != 0 || (app.joyTrg & 64) != 0)
        {
            app.selSubPos = (app.selSubPos + 1 > 1) ? (short)0 : (short)1;
            snd_req_sub(app, KEY_DIR_9);
        }
        // Decide with selGrp set stores the name under show_chr or selGrp, by the rule in
        // name_input_ctrl0, then closes the screen. With selGrp -1 it stores the name under
        // show_chr and returns to step 0 so another character can be named, keeping the widgets
        // alive.
        if (DecideFlag)
        {
            //名前入力終了
            if (app.selGrp != -1)
            {
                app.name_input_end_chk = 1;
                if (app.genFlg == 0 && !app.name_menu_input_mode)
                {
                    name_data_set(app, TextInput.InputText, app.show_chr);
                    name_str_set(app, app.show_chr);
                }
                else
                {
                    name_data_set(app, TextInput.InputText, app.selGrp);
                    name_str_set(app, app.selGrp);
                }
                // The date is recorded only once: scr_hensu[3505] becomes 1 after the first save,
                // so later renames keep the first month and day. scr_flg[77] is set only when both
                // month and day are nonzero, and fast_shougou_set reads it.
                if (DropDown.Object != null && app.scr_hensu[3505] == 0)
                {
                    app.scr_hensu[3503] = (short)DropDown.Month;
                    app.scr_hensu[3504] = (short)DropDown.Day;
                    app.scr_hensu[3505] = 1;
                    if (app.scr_hensu[3503] != 0 && app.scr_hensu[3504] != 0)
                    {
                        app.scr_flg[77] = 1;
                    }
                    fast_shougou_set(app);
                }
                app.not_flip_cnt = 1;
                image_delete(app, 4);
                app.bup_read_idx = -1;
                // When bit 65536 of cptDrw is set, it is an in-place exit that writes
                // scr_hensu[437]/[438] the way step-0 Back does. The bit is known to be set there,
                // so the XOR clears it. Otherwise the menu path in menu_name_input_ret closes the
                // screen.
                if ((app.cptDrw & 65536) != 0)
                {
                    app.scr_hensu[437] = 1;
                    app.scr_hensu[438] = 0;
                    shared_data.key_spr_not_draw = 0;//0表示
                    TextInput.Delete();
                    DropDown.Delete();
                    app.sftKeyChg = 0;
                    app.cptDrw ^= 65536;
                }
                else
                {
                    menu_name_input_ret(app);
                }
            }
            else
            {
                name_data_set(app, TextInput.InputText, app.show_chr);
                name_str_set(app, app.show_chr);
                TextInput.Mode = 0;
                DropDown.Mode = 0;
            }
        }
    }
    /// <summary>
    /// Draws everything from name_input_draw1, then overwrites the prompt and adds the two step-2
    /// buttons. It uses the same base position and dropdown offset (ListInc 69) so the buttons line
    /// up with step 1's confirm row.
    /// </summary>
    void name_input_draw2(GameLib app)
    {
        int SelectBase_X, SelectBase_Y, SelectInc, ListInc;
        ListInc = SelectInc = 0;
        if (DropDown.Object != null)
        {
            SelectInc = 60;
            ListInc = 69;
        }
        SelectBase_X = 62;
        SelectBase_Y = 160;


        name_input_draw1(app);
        setFont(0, KEY_DIR_6);
        __setColor(app, 0xffffff);
        // The alternate prompt appears only for character 0 when month or day is still 0, which is
        // the case where no date flag will be set on decide.
        if (app.show_chr == 0 && (DropDown.Month == 0 || DropDown.Day == 0))
        {
            drawString_sub(app, GTEXT.TEXT.no492, SelectBase_X + KEY_DIR_26 + 160, SelectBase_Y + KEY_DIR_6 + 6, 1);
            drawString_sub(app, GTEXT.TEXT.no493, SelectBase_X + KEY_DIR_26 + 160, SelectBase_Y + KEY_DIR_6 + 6 + KEY_DIR_14, 1);
        }
        else
        {
            drawString_sub(app, GTEXT.TEXT.no494, SelectBase_X + KEY_DIR_26 + 160, SelectBase_Y + KEY_DIR_6 + 6, 1);
            drawString_sub(app, GTEXT.TEXT.no495, SelectBase_X + KEY_DIR_26 + 160, SelectBase_Y + KEY_DIR_6 + 6 + KEY_DIR_14, 1);
        }

        string[] Word = new string[] { GTEXT.TEXT.no496, GTEXT.TEXT.no497 };
        for (int Count = 0; Count < 2; Count++)
        {
            __setColor(app, 0xffffff);
            setShadowColor(app, 0);

            if (Count == app.selSubPos)
            {
                if (app.sys_save[KEY_DIR_17] != 0)
                {
                    __setColor(app, 0xffff00);
                }
            }

            // The two buttons sit 180 pixels apart, and the highlighted one is chosen by comparing
            // Count with selSubPos.
            draw_ptn_key_haba(app, Word[Count], SelectBase_X + KEY_DIR_6 + Count * 180, SelectBase_Y + 174 + KEY_DIR_26 + ListInc, 180, KEY_DIR_ANA_ALL, 14 + Count, Count, app.selSubPos);

        }


        req_flush(1);

        g2d_req_init(layer_zoom[cam_layer]);

        //入力の顔
        req_flush(1);
        g2d_req_init(layer_zoom[cam_layer]);

    }
    /// <summary>
    /// Writes the title index to scr_hensu[627] and mirrors it as index - 290 into scr_flg[148].
    /// Without a date flag the title is 311, so the mirrored value is 21. A date found at pair k
    /// gives 299 + k. Otherwise the digits of month and day are summed and reduced twice: month 12,
    /// day 25 gives 10, then 1, so the title is 290. Month 9, day 29 gives 20, then 2, so the title
    /// is 291.
    /// </summary>
    void fast_shougou_set(GameLib app)
    {
        if (app.scr_flg[77] != 0)    //誕生日設定なら
        {
            int Count;
            int Num = special_shougou_tbl.Length;
            for (Count = 0; Count < Num; Count += 2)
            {
                if (special_shougou_tbl[Count] == app.scr_hensu[3503] && special_shougou_tbl[Count + 1] == app.scr_hensu[3504])
                {
                    app.scr_hensu[627] = (short)(299 + Count / 2);
                    break;
                }
            }
            // The digit fallback runs only if scr_hensu[627] is still -1 after the search. It must
            // therefore hold -1 before the call for an unmatched date to get a title.
            if (app.scr_hensu[627] == -1)    //なければ
            {
                Count = (app.scr_hensu[3503]) / 10 + (app.scr_hensu[3503]) % 10 + (app.scr_hensu[3504]) / 10 + (app.scr_hensu[3504]) % 10;
                Count = Count / 10 + Count % 10;
                Count = Count / 10 + Count % 10;
                app.scr_hensu[627] = (short)(290 + Count - 1);
            }
        }
        else
        {
            app.scr_hensu[627] = 311;
        }
        app.scr_flg[148] = (sbyte)(app.scr_hensu[627] - 290);
    }
    //----------------------------
    //記念画面描画
    //----------------------------
    void takara_draw(GameLib app)
    {

        //秘宝候補の宝の名前
        SprReqSub(shared_data.all_img[KEY_DIR_5], 0, 0, -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0, 100, 100);

        window_draw(app, 0, 0, 960, 70, 8, 0, 100, 100);

        __setColor(app, 0xffffff);
        drawString_sub(app, GTEXT.TEXT.no506, 480, 10, 1);
        drawString_sub(app, GTEXT.TEXT.no507, 480, KEY_DIR_24, 1);


        // The camera position is fixed here, while rotation and field of view come from row 0 of
        // zukan_cam_tbl. The orthographic size is 3 + screen_ofy / 100: a screen_ofy of 40 gives
        // 3.4.
        _cam = new Vector3(-1.2f, 0.3f, 12f);
        _rot = Quaternion.Euler(
            zukan_cam_tbl[0, 3], zukan_cam_tbl[0, 4], zukan_cam_tbl[0, 5]);
        field_of_view = (float)zukan_cam_tbl[0, 6];

        draw3d_start(0, 0, 960, 640, true);
        draw3d_camera2(_cam, _rot, app._up, field_of_view);
        gcam.GetComponent<Camera>().orthographicSize = 3f + screen_ofy / 100f;

        // Draws up to three scene objects starting at cobj_data_obj[KEY_DIR_9] and skips null
        // entries.
        for (int i = 0; i < 3; i++)
        {
            if (GSYS.cobj_data_obj[KEY_DIR_9 + i] != null)
            {
                g3d_req(GSYS.cobj_data_obj[KEY_DIR_9 + i], -1);
            }
        }

        draw3d_end();
        // With genCnt 0 the three planter slots are drawn, with x = 92 + i * 286, giving 92, 378
        // and 664. A slot is drawn only while sys_save[129 + i] is 0.
        if(app.genCnt == 0){
            for (int i = 0; i < 3; i++)
            {
                int x = 92 + (i * 286);
                int y = 560;
                int n, t, u;
                int f = SYS_KEY_BUTTON_OFF;
                int tw = 1;
                
                __setColor(app, 0xffffff);
                // The slot label turns yellow, and 1048576 is added to its window flags, when key
                // control is on and hard_key_now is 4 + i.
                if (app.sys_save[KEY_DIR_17] != 0 && app.hard_key_now == 4 + i)
                {
                    f |= 1048576;
                    __setColor(app, 0xffff00);
                }
                int TextIdx;
                string str;
                bool NopeFlag = false;

                draw_ptn(app, 510, 84 + i * 286, 442);

                if (app.sys_save[129 + i] == 0)
                {
                    // A positive scr_hensu[3696 + i] is the slot's stage, drawn as pattern 504 +
                    // stage - 1 while any of the three ueki_time_get values is nonzero. When all
                    // three are zero, the slot shows pattern 508 and registers a touch area.
                    if (app.scr_hensu[3696 + i] > 0)
                    {
                        n = ueki_time_get(app, i, 0);
                        t = ueki_time_get(app, i, 1);
                        u = ueki_time_get(app, i, 2);
                        if (n != 0 || t != 0 || u != 0)
                        {
                            str = GTEXT.TEXT.no508;
                            draw_ptn(app, 504 + (app.scr_hensu[3696 + i] - 1), 122 + i * 286, 406);
                        }
                        else
                        {
                            NopeFlag = true;
                            str = GTEXT.TEXT.no509;
                            draw_ptn(app, 508, 122 + i * 286, 406);

                            sys_key_req(KEY_DIR_10 + i, 122 + i * 286, 406, 140, 108, 1, 2);

                            // The fairy effects run only when farm_efe_set is 0 and scr_hensu[3773
                            // + i] is nonzero. A queued animation type starts once
                            // y_joy_off_time[i] has counted down to 0 or below.
                            if (app.farm_efe_set == 0 && app.scr_hensu[3773 + i] != 0)
                            {
                                if (app.y_anime_type[i] != 0 && app.y_joy_off_time[i] <= 0)
                                {
                                    yousei_obj_animation_req(app, 0, i);
                                }

                                sys_key_req(KEY_DIR_7 + i, 115 + i * 286, 100, 165, 255, 1, 2);

                                if (app.selSubMnu == 0)
                                {
                                    if (app.y_anime_type[i] == 0)
                                    {
                                        // Idle sparkles are tried on ticks where sysTim % 60 is 0,
                                        // with a 1-in-4 chance. The pattern base is 601, or 616
                                        // from stage 3 upward, plus a random 0-2. A random percent
                                        // compared with KEY_DIR_ANA_ALL picks the side.
                                        if (app.sysTim % 60 == 0 && srnd(app) % 4 == 0)
                                        {
                                            int x2 = 601;
                                            if (app.scr_hensu[3696 + i] >= 3)
                                            {
                                                x2 = 616;
                                            }
                                            if (srnd(app) % 100 < KEY_DIR_ANA_ALL)
                                            {
                                                draw_2d_req(app, x2 + srnd(app) % 3, screen_ofx + 115 + i * 286 + 82 - KEY_DIR_6 + KEY_DIR_1 - 110 + srnd(app) % KEY_DIR_7, screen_ofy + 100 + 152 - 7 + KEY_DIR_1 - 200 + srnd(app) % 181,
                                                    0, 1);
                                            }
                                            else
                                            {
                                                draw_2d_req(app, x2 + srnd(app) % 3, screen_ofx + 115 + i * 286 + 82 - KEY_DIR_6 + KEY_DIR_1 + 110 - srnd(app) % KEY_DIR_7, screen_ofy + 100 + 152 - 7 + KEY_DIR_1 - 200 + srnd(app) % 181,
                                                    0, 1);
                                            }
                                        }
                                    }
                                    else if (app.y_anime_type[i] == 1)
                                    {
                                        // Animation type 1 emits every KEY_DIR_16 ticks with no
                                        // extra chance test, using base 604, or 619 from stage 3
                                        // upward.
                                        if (app.sysTim % KEY_DIR_16 == 0)
                                        {
                                            int x3 = 604;
                                            if (app.scr_hensu[3696 + i] >= 3)
                                            {
                                                x3 = 619;
                                            }
                                            if (srnd(app) % 100 < KEY_DIR_ANA_ALL)
                                            {
                                                draw_2d_req(app, x3 + srnd(app) % 3, screen_ofx + 115 + i * 286 + 82 - KEY_DIR_6 + KEY_DIR_1 - 110 + srnd(app) % KEY_DIR_7, screen_ofy + 100 + 152 - 7 + KEY_DIR_1 - 200 + srnd(app) % 181,
                                                0, 1);
                                            }
                                            else
                                            {
                                                draw_2d_req(app, x3 + srnd(app) % 3, screen_ofx + 115 + i * 286 + 82 - KEY_DIR_6 + KEY_DIR_1 + 110 - srnd(app) % KEY_DIR_7, screen_ofy + 100 + 152 - 7 + KEY_DIR_1 - 200 + srnd(app) % 181,
                                                 0, 1);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        str = GTEXT.TEXT.no510;
                    }

                    // The value returned by draw_win_cur_area is added to both text coordinates.
                    // The cursor key index is dropped to 0 while farm_efe_set is nonzero.
                    TextIdx = draw_win_cur_area(app, x, y, 200, KEY_DIR_ANA_ALL, f, 0, 100, 100, (app.farm_efe_set != 0) ? 0 : KEY_DIR_4 + i);

                    drawString_sub(app, str, x + 100 + TextIdx, y + KEY_DIR_1 + TextIdx, 1);

                    // With the cursor on the fairy (hard_key_now 7 + i), pattern 516 is drawn at
                    // the KEY_DIR_31 size on the frame select is pressed on a ready slot. On other
                    // frames it uses the KEY_DIR_ANA_ALL size.
                    if (app.sys_save[KEY_DIR_17] != 0 && app.hard_key_now == 7 + i)
                    {
                        if (NopeFlag && (app.joyTrg & _KEY_DIR_SELECT) != 0 && app.scr_hensu[3773 + i] != 0)
                        {
                            draw_ptn_sub(app, 516, 115 + i * 286 + 82 - KEY_DIR_6, 245, KEY_DIR_31, KEY_DIR_31, 0);
                        }
                        else
                        {
                            draw_ptn_sub(app, 516, 115 + i * 286 + 82 - KEY_DIR_6, 245, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0);
                        }
                    }

                }

            }
            
            
            // Queued 2D effect requests are drawn and flushed before the chart, so the chart
            // layers over them.
            draw_2d_req_draw_sub(app, 4, 0);

            req_flush(1);

            g2d_req_init(layer_zoom[cam_layer]);

            //秘宝チャート
            menu_chart_draw(app);


            //カーソルの画像描画
            if (app.selSubMnu == 1)
            {
                back_mesh_draw(app);
                sel_window_draw(app, 5, 220, menu_sel_str_tbl[KEY_DIR_ANA_ALL3], menu_sel_ans_str_tbl[KEY_DIR_ANA_ALL3], 2, app.selAsk, 14, 0, 0xffffff);
            }
            else if (app.selSubMnu == 3)
            {
                if (app.sys_msg[1] == string.Empty)
                {
                    dialog_style_msg_draw(app, app.sys_msg[0], 14);
                }
                else
                {
                    dialog_style_msg_draw2(app, app.sys_msg[0], app.sys_msg[1], 14);
                }
            }

            // Fairy cooldowns tick down once per call, and only while genCnt is 0. A counter that
            // reaches exactly 0 here ends that slot's animation through yousei_ani_end_set.
            for (int i = 0; i < 3; i++)
            {
                if (app.y_joy_off_time[i] > 0)
                {
                    app.y_joy_off_time[i]--;
                    if (app.y_joy_off_time[i] == 0)
                    {
                        yousei_ani_end_set(app, 1, i);
                    }
                }
            }
        }else{
            //アイテム欄
            window_draw(app, 0, 0, 960, 70, 8, 0, 100, 100);
            window_draw(app, KEY_DIR_ANA_ALL, 74, 860, 448, KEY_DIR_2, 0, 100, 100);

            //ゲージ
            int ofsx = 86;
            int ofsy = 86;
            int gauge_maxlen = 380;
            int gh = 80;
            int gw = 408;
            int oh = 84;
            int s = 68;
            int gx = 480;
            int gy = 459;
            int bar_num = 1800028;
            // Constant expression: (180002800 + 58982) / 65535 is 2747 by integer division. It is
            // passed to draw_ptn_sub for pattern 276.
            int bar_par = (bar_num * 100 + 58982) / 65535;
            draw_ptn_sub(app, 276, s, gy, bar_par, 100, 0);
            window_draw(app, gx - 90, gy + 6, 180, KEY_DIR_ANA_ALL, 33554944, 0, 100, 100);
            __setColor(app, 0xffffff);
            drawStringCenter(GTEXT.TEXT.no512, 480, gy + 6 + 14);

            //説明文
            __setColor(app, 0xffffff);
            // Each item owns two consecutive description lines at item_setumei_tbl[(id << 1) + 0]
            // and [(id << 1) + 1]. The guard skips the lookup when the list is empty.
            if (app.have_item_list_max > 0)
            {
                for (int Count = 0; Count < 2; Count++)
                {
                    drawString_sub(app, get_quest_setumei_chg(app, item_setumei_tbl[(app.have_item_list[app.itemIdx] << 1) + Count]), 480, 10 + Count * KEY_DIR_14, 9);
                }
            }

            //ページ
            int item_lmax = 8;
            // Eight items per page, so the page count rounds up: 17 items give (17 + 7) / 8 = 3
            // pages. The current page is itemIdxSta / 8.
            page_window_draw(app, 480, 428, KEY_DIR_8, KEY_DIR_22, (app.have_item_list_max + item_lmax - 1) / item_lmax, app.itemIdxSta / item_lmax, app.menu_pos_add_x, 960, 0);
            int itemx = ofsx;
            int itemy = ofsy;
            int w = gauge_maxlen;
            int h = gh;
            int y2 = gw;
            int h2 = oh;
            int ada_col = 0;
            // genCnt 2 draws the list without its final argument (-1) and lays a dimmed two-choice
            // window at selAsk over it. Any other nonzero genCnt passes 14 and shows the list
            // alone.
            if (app.genCnt == 2) {
                item_list_draw2(app, itemx, itemy, w, h, y2, h2, app.have_item_list, item_nam_tbl, app.itemIdxSta, item_lmax, app.have_item_list_max, 2, app.itemIdx, 1, ada_col, 0, -1);
                back_mesh_draw(app);
                sel_window_draw(app, 5, 220, menu_sel_str_tbl[KEY_DIR_ANA_ALL2], menu_sel_ans_str_tbl[KEY_DIR_ANA_ALL2], 2, app.selAsk, KEY_DIR_15, 0, 0xffffff);
            }
            else
            {
                item_list_draw2(app, itemx, itemy, w, h, y2, h2, app.have_item_list, item_nam_tbl, app.itemIdxSta, item_lmax, app.have_item_list_max, 2, app.itemIdx, 0, ada_col, 0, 14);
            }
        }
    }
}
