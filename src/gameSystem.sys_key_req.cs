/*
 * Turns two input sources into 64-bit key words. One source is Unity input, read through Input
 * Manager names built from a platform prefix, with a fixed keyboard map when no prefix exists. The
 * other is touch rectangles that callers register per key slot through sys_key_req and its
 * variants. sys_key_button_on and sys_key_button_move hit-test touch points against those
 * rectangles, run the slot's handler and set or clear the slot's bit in two-half on/off buffers.
 * Once per frame sys_key_ctrl merges the halves into one key word, and sys_key_ctrl_end then drops
 * presses that began and ended in that frame. sys_key_init or sys_key_work_init must run first, so
 * that every slot reads as unregistered (-1) and every key as released.
 */
using UnityEngine;

public partial class gameSystem
{
    // Fields first used in this file (their declarations were missing).
    int[] ama_key = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };	// Input Manager name suffix of logical key no (read for 4..12 as ama_key_str + ama_key[no]); the names are not in the sources, so the key number itself
    /// <summary>
    /// Prefix returned by GetPlatformPrefix. It is fetched lazily and fetched again on every call
    /// while it stays null; null selects the fixed keyboard map.
    /// </summary>
    string ama_key_str;
    /// <summary>
    /// Bits that were both pressed and released within the same frame. sys_key_ctrl fills it and
    /// sys_key_ctrl_end clears those bits from the on buffers.
    /// </summary>
    long end_off_key;
    /// <summary>
    /// Bits of every slot hit by a touch reported with mode 0. This file only ORs bits in and never
    /// clears them.
    /// </summary>
    long in_key_work;
    long[] key_idx_flg_tbl = new System.Func<long[]>(() => { long[] t = new long[120]; for (int i = 0; i < 64; i++) t[i] = 1L << i; return t; })();	// touch-key slot i (sys_key_req key_dir) -> its bit 1L << i in the 64-bit key words (joy, joyOffTrg); slots 64+ have no bit
    /// <summary>
    /// Edge latch for the analog trigger (key 10). Bit 10 is set on a reported press and cleared on
    /// a reported release.
    /// </summary>
    int l2r2_flg;
    /// <summary>
    /// Bit of the slot that each touch index last pressed. Index 0 is a touch that started on the
    /// KEY_DIR_MOVE area; index 1 is any other touch.
    /// </summary>
    long[] last_sys_key_buff = new long[2];
    /// <summary>
    /// Per touch index: last x, last y, and the slot it is holding, or -1 when it holds none.
    /// </summary>
    int[,] sys_buton_old_posi = new int[TOUCH_CTRL_MAX, 3];
    /// <summary>
    /// Per-slot touch state: -1 when idle, SYS_KEY_BUTTON_ON after a press, SYS_KEY_BUTTON_MOVE
    /// while dragging.
    /// </summary>
    int[] sys_button_set_idx = new int[120];
    /// <summary>
    /// Per slot, three points [n, x/y]: [0] is where the press started, [1] is where it was
    /// released, and [2] is the latest position. -1 means no point is set.
    /// </summary>
    int[,,] sys_button_set_move = new int[120, 3, 2];
    /// <summary>
    /// Analog offsets passed with the request (ana_x, ana_y). They are zero for requests made
    /// through sys_key_req.
    /// </summary>
    int[,] sys_key_ana = new int[120, 2];
    int sys_key_buff_idx;
    /// <summary>
    /// While this is above zero, the Unity input readers report no presses, and Input_GetButtonUp
    /// reports every key as released.
    /// </summary>
    int sys_key_clr_time;
    int[] sys_key_draw_proc = new int[120];
    /// <summary>
    /// Value of sys_key_old_cnt seen on the previous touch_posi_ctrl call.
    /// </summary>
    long sys_key_old_cnt_w;
    /// <summary>
    /// Selects the handler that gets ON/MOVE/OFF events: 1 calls key_on_proc_menu, 2 calls
    /// key_on_proc, 3 calls key_on_proc_ana, and 0 calls none.
    /// </summary>
    int[] sys_key_proc = new int[120];
    int sys_key_spd_x;
    int sys_key_spd_y;
    /// <summary>
    /// The off, on and up buffers each have two halves indexed by sys_key_buff_idx. New presses go
    /// into the current half, and releases clear a bit from both halves. sys_key_ctrl ORs the two
    /// halves together.
    /// </summary>
    long[] sys_off_key_buff = new long[2];
    long[] sys_on_key_buff = new long[2];
    /// <summary>
    /// Slots marked by a -2 request. A later -3 request releases the marked slots.
    /// </summary>
    int[] sys_req_release_req = new int[KEY_ALL_WORK_IDX];
    int SysScreenSizeX;
    int SysScreenSizeY;
    /// <summary>
    /// Per touch index. Column 0 of -1 marks the entry as free, and column 4 holds the slot that
    /// this touch was last over.
    /// </summary>
    int[,] touch_posi_work = new int[TOUCH_CTRL_MAX, 5];
    long[] up_sys_key_buff = new long[2];


    private int[] flick_start_x = new int[4];
    private int[] flick_start_y = new int[4];
    private int[] flick_time = new int[4];

    /// <summary>
    /// Returns whether logical key no is held right now. With no prefix it reads the keyboard:
    /// arrows give keys 0 to 3, and A, B, X, Y, R, L, P, M and H give keys 4 to 12. With a prefix,
    /// keys 0 to 3 come from the sign of the D-pad axes, key 10 from the magnitude of an axis, and
    /// the other keys from 4 upward from Input.GetButton.
    /// </summary>
    private bool Input_GetButton(int no)
    {
        if (ama_key_str == null)
        {
            ama_key_str = GetPlatformPrefix();
        }

        // The prefix is still null after the lookup, so this call falls back to the keyboard.
        if (ama_key_str == null)
        {
            switch (no)
            {
                case (0): if (Input.GetKey(KeyCode.UpArrow)) { return true; } break;
                case (1): if (Input.GetKey(KeyCode.DownArrow)) { return true; } break;
                case (2): if (Input.GetKey(KeyCode.RightArrow)) { return true; } break;
                case (3): if (Input.GetKey(KeyCode.LeftArrow)) { return true; } break;
                case (4): if (Input.GetKey(KeyCode.A)) { return true; } break;
                case (5): if (Input.GetKey(KeyCode.B)) { return true; } break;
                case (6): if (Input.GetKey(KeyCode.X)) { return true; } break;
                case (7): if (Input.GetKey(KeyCode.Y)) { return true; } break;
                case (8): if (Input.GetKey(KeyCode.R)) { return true; } break;
                case (9): if (Input.GetKey(KeyCode.L)) { return true; } break;
                case (10): if (Input.GetKey(KeyCode.P)) { return true; } break;
                case (11): if (Input.GetKey(KeyCode.M)) { return true; } break;
                case (12): if (Input.GetKey(KeyCode.H)) { return true; } break;
            }
            return false;
        }

        if (sys_key_clr_time > 0)
        {	//	キー処理のクリア待ち中
            return false;
        }

        // ボタン系は全部OK
        if (no >= 4)
        {
            float an;

            // ボタン
            if (no != 11 && no != 10)
            {
                if (Input.GetButton((ama_key_str + ama_key[no])) == true) { return true; }
            }

            // L2R2
            else if (no == 10)
            {
                // A trigger axis may read negative, so its magnitude is taken and scaled to a
                // percentage. For example, -0.3 becomes 30, which is at least 20 and counts as
                // pressed, while 0.15 becomes 15 and does not.
                an = Input.GetAxisRaw(ama_key_str + ama_key[no]);
                if (an < 0) { an *= -1; }
                an *= 100.0f;
                if (an >= 20.0f)
                {
                    // 押された
                    return true;
                }
            }

            return false;
        }

        // Direction keys 0 to 3 use only the sign of the D-pad axes. Any positive Y value means
        // up, and any negative X value means left.
        float x = Input.GetAxisRaw((ama_key_str + "DpadX"));
        float y = Input.GetAxisRaw((ama_key_str + "DpadY"));

        switch (no)
        {
            case (0): 	// SYS_KEY_UP:
                if (y > 0) { return true; }
                break;
            case (1):	// SYS_KEY_DOWN:
                if (y < 0) { return true; }
                break;
            case (2):	// SYS_KEY_RIGHT:
                if (x > 0) { return true; }
                break;
            case (3):	// SYS_KEY_LEFT:
                if (x < 0) { return true; }
                break;
        }

        return false;
    }
    /// <summary>
    /// Same key mapping as Input_GetButton, but it asks Unity for the press edge of keyboard keys
    /// and of named buttons. The trigger gets its edge from the l2r2_flg latch. The D-pad
    /// directions use the same sign test as Input_GetButton.
    /// </summary>
    private bool Input_GetButtonDown(int no)
    {
        if (ama_key_str == null)
        {
            ama_key_str = GetPlatformPrefix();
        }

        if (ama_key_str == null)
        {
            switch (no)
            {
                case (0): if (Input.GetKeyDown(KeyCode.UpArrow)) { return true; } break;
                case (1): if (Input.GetKeyDown(KeyCode.DownArrow)) { return true; } break;
                case (2): if (Input.GetKeyDown(KeyCode.RightArrow)) { return true; } break;
                case (3): if (Input.GetKeyDown(KeyCode.LeftArrow)) { return true; } break;
                case (4): if (Input.GetKeyDown(KeyCode.A)) { return true; } break;
                case (5): if (Input.GetKeyDown(KeyCode.B)) { return true; } break;
                case (6): if (Input.GetKeyDown(KeyCode.X)) { return true; } break;
                case (7): if (Input.GetKeyDown(KeyCode.Y)) { return true; } break;
                case (8): if (Input.GetKeyDown(KeyCode.R)) { return true; } break;
                case (9): if (Input.GetKeyDown(KeyCode.L)) { return true; } break;
                case (10): if (Input.GetKeyDown(KeyCode.P)) { return true; } break;
                case (11): if (Input.GetKeyDown(KeyCode.M)) { return true; } break;
                case (12): if (Input.GetKeyDown(KeyCode.H)) { return true; } break;
            }
            return false;
        }


        if (sys_key_clr_time > 0)
        {	//	キー処理のクリア待ち中
            return false;
        }

        // ボタン系は全部OK
        if (no >= 4)
        {
            float an;

            // ボタン
            if (no != 11 && no != 10)
            {
                if (Input.GetButtonDown((ama_key_str + ama_key[no])) == true) { return true; }
            }

            // L2R2
            else if (no == 10)
            {
                an = Input.GetAxisRaw(ama_key_str + ama_key[no]);
                if (an < 0) { an *= -1; }
                an *= 100.0f;
                // The trigger reports a press only while bit 10 of l2r2_flg is clear. This method
                // sets that bit on a press, and Input_GetButtonUp clears it on release.
                if (an >= 20.0f && (l2r2_flg & (1 << no)) == 0)
                {
                    l2r2_flg |= (1 << no);
                    // 押された
                    return true;
                }
            }

            return false;
        }

        float x = Input.GetAxisRaw((ama_key_str + "DpadX"));
        float y = Input.GetAxisRaw((ama_key_str + "DpadY"));

        switch (no)
        {
            case (0): 	// SYS_KEY_UP:
                if (y > 0) { return true; }
                break;
            case (1):	// SYS_KEY_DOWN:
                if (y < 0) { return true; }
                break;
            case (2):	// SYS_KEY_RIGHT:
                if (x > 0) { return true; }
                break;
            case (3):	// SYS_KEY_LEFT:
                if (x < 0) { return true; }
                break;
        }

        return false;
    }
    /// <summary>
    /// Release edge for the same key mapping. The trigger reports a release only once: the axis has
    /// to fall below 20% while the latch set by Input_GetButtonDown is still set. With a prefix,
    /// keys 0 to 3 always return false.
    /// </summary>
    private bool Input_GetButtonUp(int no)
    {
        if (ama_key_str == null)
        {
            ama_key_str = GetPlatformPrefix();
        }

        if (ama_key_str == null)
        {
            switch (no)
            {
                case (0): if (Input.GetKeyUp(KeyCode.UpArrow)) { return true; } break;
                case (1): if (Input.GetKeyUp(KeyCode.DownArrow)) { return true; } break;
                case (2): if (Input.GetKeyUp(KeyCode.RightArrow)) { return true; } break;
                case (3): if (Input.GetKeyUp(KeyCode.LeftArrow)) { return true; } break;
                case (4): if (Input.GetKeyUp(KeyCode.A)) { return true; } break;
                case (5): if (Input.GetKeyUp(KeyCode.B)) { return true; } break;
                case (6): if (Input.GetKeyUp(KeyCode.X)) { return true; } break;
                case (7): if (Input.GetKeyUp(KeyCode.Y)) { return true; } break;
                case (8): if (Input.GetKeyUp(KeyCode.R)) { return true; } break;
                case (9): if (Input.GetKeyUp(KeyCode.L)) { return true; } break;
                case (10): if (Input.GetKeyUp(KeyCode.P)) { return true; } break;
                case (11): if (Input.GetKeyUp(KeyCode.M)) { return true; } break;
                case (12): if (Input.GetKeyUp(KeyCode.H)) { return true; } break;
            }
            return false;
        }


        if (sys_key_clr_time > 0)
        {	//	キー処理のクリア待ち中
            // This differs from the other two readers: during the clear wait, every key number
            // reports released.
            return true;
        }

        // ボタン系は全部OK
        if (no >= 4)
        {
            float an;

            // ボタン
            if (no != 11 && no != 10)
            {
                if (Input.GetButtonUp((ama_key_str + ama_key[no])) == true) { return true; }
            }

            // L2R2
            else if (no == 10)
            {
                an = Input.GetAxisRaw(ama_key_str + ama_key[no]);
                if (an < 0) { an *= -1; }
                an *= 100.0f;
                if (an < 20.0f && (l2r2_flg & (1 << no)) != 0)
                {
                    l2r2_flg &= ~(1 << no);
                    // 離された
                    return true;
                }
            }

            return false;
        }

        return false;
    }
    /// <summary>
    /// Raw X axis of the left stick, in the range -1 to 1. It returns 0 when there is no platform
    /// prefix, so keyboard play never moves the stick.
    /// </summary>
    private float get_ana_key_x()
    {
        if (ama_key_str == null)
        {
            ama_key_str = GetPlatformPrefix();
        }

        if (ama_key_str == null)
        {
            return 0.0f;
        }

        float x = Input.GetAxisRaw((ama_key_str + "LeftStickX"));
        return x;
    }
    /// <summary>
    /// Raw Y axis of the left stick. It returns 0 when there is no platform prefix.
    /// </summary>
    private float get_ana_key_y()
    {
        if (ama_key_str == null)
        {
            ama_key_str = GetPlatformPrefix();
        }

        if (ama_key_str == null)
        {
            return 0.0f;
        }

        float y = Input.GetAxisRaw((ama_key_str + "LeftStickY"));
        return y;
    }

    /// <summary>
    /// Frees every touch entry, clears the frame counter, the same-frame release bits, the pending
    /// next-key trigger and the four flick trackers, and then resets double-touch detection.
    /// </summary>
    public void touch_ctrl_init()
    {
        int i;

        for (i = 0; i < TOUCH_CTRL_MAX; i++)
        {
            touch_posi_work[i, 0] = -1;
        }

        touch_time = 0;
        end_off_key = 0;
        gameLibWork.next_key_trg = 0;
        for (i = 0; i < 4; i++)
        {
            flick_start_x[i] = -1;
            flick_start_y[i] = -1;
            flick_time[i] = 0;
        }

        // double_touch_init
        double_touch_init(false);
    }
    /// <summary>
    /// Returns the first registered slot whose rectangle contains the point. The edges count as
    /// inside, so a rectangle with x 10 and width 20 accepts x from 10 to 30. It returns -1 when no
    /// slot contains the point.
    /// </summary>
    public int touch_posi_key_chk(int xw, int yw)
    {
        int i;

        for (i = 0; i < KEY_ALL_WORK_IDX; i++)
        {
            if (
                sys_button_key[i, 0] != -1 &&
                (sys_button_key[i, 0]) <= (xw) && (xw) <= (sys_button_key[i, 0] + sys_button_key[i, 2]) &&
                (sys_button_key[i, 1]) <= (yw) && (yw) <= (sys_button_key[i, 1] + sys_button_key[i, 3]))
            {
                return (i);
            }
        }
        return (-1);
    }

    /// <summary>
    /// Maps a touch point to a touch index. It returns 0 when the first slot under the point is
    /// KEY_DIR_MOVE, and 1 otherwise, including when no slot is hit. The result indexes the
    /// per-touch arrays, whose first dimension is 2 in last_sys_key_buff.
    /// </summary>
    public int touch_posi_idx_chk(int x, int y, int mode)
    {
        int key_dir;

        key_dir = touch_posi_key_chk(x, y);
        if (key_dir == KEY_DIR_MOVE)
        {
            return (0);
        }

        return (1);
    }

    /// <summary>
    /// Marks the touch entry as free by setting all five columns to -1.
    /// </summary>
    public void touch_posi_idx_free(int idx)
    {
        touch_posi_work[idx, 0] = -1;
        touch_posi_work[idx, 1] = -1;
        touch_posi_work[idx, 2] = -1;
        touch_posi_work[idx, 3] = -1;
        touch_posi_work[idx, 4] = -1;
    }
    /// <summary>
    /// Returns 0 only when sys_key_old_cnt was zero both now and on the previous call. It then
    /// stores the current count and advances touch_time, so it must be called exactly once per
    /// frame for that comparison to hold.
    /// </summary>
    public int touch_posi_ctrl()
    {
        int ret = 1;

        if (sys_key_old_cnt_w == 0 && sys_key_old_cnt == 0)
        {
            ret = 0;
        }
        sys_key_old_cnt_w = sys_key_old_cnt;

        touch_time++;

        return (ret);
    }
    /// <summary>
    /// Returns the current buffer half and switches to the other one. Masking with (1 &lt;&lt; 1) -
    /// 1, which is 1, keeps the index at 0 or 1: a value of 0 returns 0 and becomes 1, and a value
    /// of 1 returns 1 and becomes 0.
    /// </summary>
    public int sys_key_buff_idx_chg()
    {
        int ret = (int)sys_key_buff_idx;

        sys_key_buff_idx = (sys_key_buff_idx + 1) & ((1 << 1) - 1);

        return (ret);
    }

    /// <summary>
    /// Returns 1 when a rectangle is registered for the KEY_DIR_MOVE slot, and 0 when there is
    /// none.
    /// </summary>
    public int chk_key_req_ana()
    {
        if (sys_button_key[KEY_DIR_MOVE, 0] != -1)
        {
            return (1);
        }

        return (0);
    }

    /// <summary>
    /// Merges both buffer halves into the held-key word for this frame, and writes to up_key the
    /// held bits that also have an up bit. It returns -1, with every bit set, instead of a key word
    /// while sys_key_req_wait counts down. A caller must therefore test for -1 before using the
    /// result as a mask.
    /// </summary>
    public long sys_key_ctrl(int idx, out long up_key)
    {
        int i;

        //	タッチパネルが使用されていない
        if (touch_posi_ctrl() == 0)
        {
            shared_data.analog_key_dir_flg = 0;
            shared_data.analog_key_dir_flg_old = 0;
            shared_data.analog_key_dir_idx_old = 0;
            for (i = 0; i < 2; i++)
            {
                sys_on_key_buff[i] = 0;
            }
        }

        // キーのみの処理
        {
            long key_on;
            long key_off;
            long up_off;

            key_on = 0;
            key_off = 0;
            up_off = 0;
            for (i = 0; i < 2; i++)
            {
                key_on |= (sys_on_key_buff[i]);
                key_off |= (sys_off_key_buff[i]);
                up_off |= up_sys_key_buff[i];
            }
            //	一フレーム間に反応させるためにon offを同時に押されたとき
            {
                // Bits that are both on and off stay on for this one frame. For example, on = 011
                // and off = 110 give end_off_key = 010 and key_off = 100, and key_on stays 011.
                // Bit 1 therefore shows for one frame before sys_key_ctrl_end drops it.
                end_off_key = key_on & key_off;
                key_off &= ~end_off_key;
                key_on &= ~key_off;
            }
            up_key = (key_on) & (up_off);

            for (i = 0; i < 2; i++)
            {
                // Bits released this frame are taken out of the on buffers. The off and up buffers
                // hold events only and start empty for the next frame.
                sys_on_key_buff[i] &= ~key_off;
                sys_off_key_buff[i] = 0;
                up_sys_key_buff[i] = 0;
            }

            // The wait is consumed one frame at a time. Keys still accumulate in the buffers
            // during the wait, but they are not reported.
            if (shared_data.sys_key_req_wait > 0)
            {	//	キー待ちが発生したら起きる
                shared_data.sys_key_req_wait -= 1;
                return -1;
            }
            else
            {
                return key_on;
            }
        }
    }


    //	タッチパネル入力終了時に呼び出す
    public void sys_key_ctrl_end()
    {
        int i;

        for (i = 0; i < 2; i++)
        {
            sys_on_key_buff[i] &= ~end_off_key;
        }
    }

    // 初期化
    public void sys_key_work_init()
    {
        int i, j;
        touch_ctrl_init();
        sys_on_key_buff[0] = 0;
        sys_off_key_buff[0] = -1;
        sys_on_key_buff[1] = 0;
        sys_off_key_buff[1] = -1;
        last_sys_key_buff[0] = 0;
        last_sys_key_buff[1] = 0;
        up_sys_key_buff[0] = 0;
        up_sys_key_buff[1] = 0;
        sys_key_buff_idx = 0;
        for (i = 0; i < KEY_ALL_WORK_IDX; i++)
        {
            for (j = 0; j < 8; j++)
            {
                sys_button_key[i, j] = -1;
            }

            sys_key_ana[i, 0] = 0;
            sys_key_ana[i, 1] = 0;
            for (j = 0; j < 3; j++)
            {
                sys_button_set_move[i, j, 0] = -1;
                sys_button_set_move[i, j, 1] = -1;
            }
            sys_key_proc[i] = 0;
            sys_key_draw_proc[i] = 0;

            sys_button_set_idx[i] = -1;
            sys_button_key[i, KEY_DIR_SC_UP] = -1;	// KEY_DIR_SC_UP
        }

        sys_key_req_num_tag(-1, 0);

        check_dim_key_init();
        check_dim_key_csr_init();
    }
    /// <summary>
    /// sys_key_work_init calls touch_ctrl_init again, so the screen size is stored between the two
    /// touch resets. The drag areas are set up only after the slot tables have been cleared.
    /// </summary>
    public void sys_key_init(int sx, int sy)
    {
        dim_key_work_init();
        icade_init();

        touch_ctrl_init();

        SysScreenSizeX = sx;
        SysScreenSizeY = sy;

        sys_key_work_init();
        drag_area_init();

        sys_key_spd_x = sys_key_spd_y = 0;

        sys_katamuki_init(11, 9);
        return;
    }


    // 毎回、描画モードに切り替わったときに呼び出す
    public void sys_key_all_draw_proc()
    {
        int i;

        for (i = 0; i < KEY_ALL_WORK_IDX; i++)
        {
            switch (sys_key_draw_proc[i])
            {
                case (0): break;
                case (1): break;
                case (2): break;

            }
        }
    }


    /// <summary>
    /// Registers or moves the touch rectangle of slot key_dir, or releases it when x, y and both
    /// sizes are -1. When sys_key_req_hosei_flg is set, a positive size below 60 is widened to 60
    /// around the same centre. For example, x 100 and width 20 become x 80 and width 60. Sizes of 0
    /// or -1 pass through unchanged, so release requests keep working.
    /// </summary>
    public void sys_key_req(int key_dir, int x, int y, int szx, int szy, int draw_prog, int proc_prog)
    {
        if (gameLibWork.sys_key_req_hosei_flg != 0)
        {
            const int TOUCH_POINT_L = (30);
            if (szx > 0 && szx < TOUCH_POINT_L * 2)
            {
                x -= (TOUCH_POINT_L * 2 - szx) / 2;
                szx = TOUCH_POINT_L * 2;
            }
            if (szy > 0 && szy < TOUCH_POINT_L * 2)
            {
                y -= (TOUCH_POINT_L * 2 - szy) / 2;
                szy = TOUCH_POINT_L * 2;
            }
        }
        sys_key_req_sub(key_dir, x, y, szx, szy, 0, 0, draw_prog, proc_prog);
    }
    /// <summary>
    /// Takes coordinates at half scale and doubles the position and size before registering.
    /// </summary>
    public void sys_key_reqS(int key_dir, int x, int y, int szx, int szy, int draw_prog, int proc_prog)
    {
        // スマホだと２倍を指定する
        sys_key_req(key_dir, x * 2, y * 2, szx * 2, szy * 2, draw_prog, proc_prog);
    }
    /// <summary>
    /// Registers like sys_key_req but also stores analog offsets, and it skips the minimum-size
    /// widening.
    /// </summary>
    public void sys_key_req_ana(int key_dir, int x, int y, int szx, int szy, int ana_x, int ana_y, int draw_prog, int proc_prog)
    {
        sys_key_req_sub(key_dir, x, y, szx, szy, ana_x, ana_y, draw_prog, proc_prog);
    }

    /// <summary>
    /// Core of every request. A key_dir of 0 or more affects only that slot, with the draw offset
    /// added. A key_dir of -2 only marks slots 0 to KEY_DIR_MAX-1 for release, and -3 releases the
    /// marked slots. Any other negative value, such as -1 or -5, applies the given rectangle to
    /// every slot in that range. The requested key_dir, which may be negative, is stored in column
    /// 11.
    /// </summary>
    public void sys_key_req_sub(int key_dir, int x, int y, int szx, int szy, int ana_x, int ana_y, int draw_prog, int proc_prog)
    {
        int flg;
        int i, idx, max;

        int backup_x = x;
        int backup_y = y;
        int backup_szx = szx;
        int backup_szy = szy;
        int backup_ana_x = ana_x;
        int backup_ana_y = ana_y;


        if (key_dir < 0)
        {
            i = 0;
            max = KEY_DIR_MAX;
            switch (key_dir)
            {
            case -5:
            case -1:
                break;
            case -2:
                for (; i < max; i++)
                {
                    sys_req_release_req[i] = 1;
                }
                return;
            case -3:
                for (; i < max; i++)
                {
                    if (sys_req_release_req[i] != 0)
                    {
                        // The slot is passed through sys_key_req again, so the draw offset and the
                        // minimum-size widening apply to this -1 request as they do to any other.
                        sys_key_req(i, -1, -1, -1, -1, 0, 0);
                        sys_req_release_req[i] = 0;
                    }
                }
                return;
            }
        }
        else
        {
            x += (int)(draw_ofx);
            y += (int)(draw_ofy);
            backup_x = x;
            backup_y = y;

            i = key_dir;
            max = key_dir + 1;
        }

        for (; i < max; i++)
        {
            int ok, nk;

            ok = nk = 0;

            // Clipping below changes x, y and the sizes, so every slot starts again from the
            // values that were passed in.
            x = backup_x;
            y = backup_y;
            szx = backup_szx;
            szy = backup_szy;
            ana_x = backup_ana_x;
            ana_y = backup_ana_y;

            sys_req_release_req[i] = 0;

            flg = 0;
            // flg records whether the slot was unregistered before this request. Only a new
            // registration resets the slot's touch state.
            if (sys_button_key[i, 0] == -1)
            {
                flg = 1;
            }

            if (x != -1 || y != -1 || szx != -1 || szy != -1)
            {
                // Left and top edges beyond -screen_ofx or -screen_ofy are cut off, and the size
                // shrinks by the same amount. For example, with screen_ofx 16 and x -20, x becomes
                // -16, the width shrinks by 4, and column 8 records 4.
                if (x < -screen_ofx)
                {
                    szx = szx + (x - -screen_ofx);
                    ok = (x - -screen_ofx);
                    x = -screen_ofx;
                }
                if (y < -screen_ofy)
                {
                    szy = szy + (y - -screen_ofy);
                    nk = (y - -screen_ofy);
                    y = -screen_ofy;
                }
            }
            else
            {
                // 解除時はアナログスティックの値も初期化
                if (i >= (KEY_DIR_ANA_ALL) && i <= KEY_DIR_ANA_ALL4)
                {
                    idx = (i - (KEY_DIR_ANA_ALL));

                    gameWork.analog_gage_x = 0;
                    shared_data.analog_gage_y = 0;
                    shared_data.analog_gage_x_w[idx] = 0;
                    shared_data.analog_gage_y_w[idx] = 0;
                    sys_button_set_move[i, 2, 0] = -1;
                    sys_button_set_move[i, 2, 1] = -1;
                }
                else if (i == KEY_DIR_MOVE)
                {
                    shared_data.analog_key_dir_flg = 0;		// 解除時はスティックの情報も初期化
                    shared_data.analog_key_dir_flg_old = 0;
                    shared_data.analog_key_dir_idx_old = 0;

                }

                // Except in -5 requests, a release also posts an off bit and removes the slot's on
                // bit, so sys_key_ctrl reports the key as let go. A -5 request drops the rectangle
                // silently.
                if (key_dir != -5)
                {
                    sys_off_key_buff[0] |= key_idx_flg_tbl[i];
                    sys_off_key_buff[1] |= key_idx_flg_tbl[i];
                    sys_on_key_buff[0] &= ~key_idx_flg_tbl[i];
                    sys_on_key_buff[1] &= ~key_idx_flg_tbl[i];
                }
            }
            // Columns 4 to 7 keep a copy of the clipped rectangle, and columns 8 and 9 keep the
            // clipped amounts as positive numbers. Columns 0 to 3 are the live rectangle that hit
            // tests use.
            sys_button_key[i, 4] = x;
            sys_button_key[i, 5] = y;
            sys_button_key[i, 6] = szx;
            sys_button_key[i, 7] = szy;
            sys_button_key[i, 8] = -ok;
            sys_button_key[i, 9] = -nk;

            sys_button_key[i, 0] = x;
            sys_button_key[i, 1] = y;
            sys_key_ana[i, 0] = ana_x;
            sys_key_ana[i, 1] = ana_y;
            sys_button_key[i, 2] = szx;
            sys_button_key[i, 3] = szy;
            if (flg != 0)
            {	// 新規登録
                sys_button_set_idx[i] = -1;
            }
            sys_key_proc[i] = proc_prog;
            sys_key_draw_proc[i] = draw_prog;

            sys_button_key[i, 11] = key_dir;		//	かぶりチェック
            sys_button_key[i, KEY_DIR_SC_UP] = sys_key_req_num;	//	スクロールの始めを調べるやつ
            sys_button_key[i, KEY_DIR_SC_DN] = sys_key_req_tag;	//	スクロールの始めを調べるやつ
            sys_button_key[i, 14] = 2;
        }

        sys_key_req_num_tag(-1, 0);
        return;
    }

    /// <summary>
    /// Sends an OFF event to the handler of every registered slot, then clears the key buffers and
    /// the key wait as sys_key_work_init does. The registered rectangles stay in place.
    /// </summary>
    public void sys_key_req_init()
    {
        int i;

        touch_ctrl_init();

        for (i = 0; i < KEY_ALL_WORK_IDX; i++)
        {
            if (sys_button_key[i, 0] != -1)
            {
                switch (sys_key_proc[i])
                {
                    case (0): break;
                    case (1): key_on_proc_menu(i, SYS_KEY_BUTTON_OFF); break;
                    case (2): key_on_proc(i, SYS_KEY_BUTTON_OFF); break;
                    case (3): key_on_proc_ana(i, SYS_KEY_BUTTON_OFF); break;
                }
            }
        }

        sys_on_key_buff[0] = 0;
        sys_off_key_buff[0] = -1;
        sys_on_key_buff[1] = 0;
        sys_off_key_buff[1] = -1;
        last_sys_key_buff[0] = 0;
        last_sys_key_buff[1] = 0;
        up_sys_key_buff[0] = 0;
        up_sys_key_buff[1] = 0;

        shared_data.sys_key_req_wait = 0;


    }

    /// <summary>
    /// Clears the rectangle and move points of slot key_dir and disables its handler. Unlike a -1
    /// request, it posts no off bit, so a held key's bit stays in the on buffers. Values outside 0
    /// to KEY_ALL_WORK_IDX-1 are ignored.
    /// </summary>
    public void sys_key_release(int key_dir)
    {
        int i = key_dir;

        if (i >= 0 && i < KEY_ALL_WORK_IDX)
        {
            int j;
            for (j = 0; j < 8; j++)
            {
                sys_button_key[i, j] = -1;
            }

            for (j = 0; j < 3; j++)
            {
                sys_button_set_move[i, j, 0] = -1;
                sys_button_set_move[i, j, 1] = -1;
            }
            sys_key_proc[i] = 0;
        }
    }

    /// <summary>
    /// Handles a touch press at x, y. With a nonzero mode, only the first slot containing the point
    /// gets pressed. That slot gets an ON event, its bit in the current on half, and its off bit
    /// cleared in both halves. With mode 0, nothing is pressed, and the bits of every containing
    /// slot are ORed into in_key_work.
    /// </summary>
    public void sys_key_button_on(int x, int y, int mode)
    {
        int i, xw, yw;
        int idx;

        idx = touch_posi_idx_chk(x, y, mode);
        if (idx == -1) { return; }

        // No touches are taken while a key wait is pending.
        if (shared_data.sys_key_req_wait != 0)
        {	//	イベント待ち中のものに関してキャンセル
            return;
        }

        xw = x; yw = y;

        if (idx != -1)
        {
            if (mode != 0)
            {
                sys_buton_old_posi[idx, 0] = xw;
                sys_buton_old_posi[idx, 1] = yw;
                sys_buton_old_posi[idx, 2] = -1;
                if (icade_btn_on_cnt > 2)
                {
                    icade_btn_on_cnt = 2;
                }
            }
            for (i = 0; i < KEY_ALL_WORK_IDX; i++)
            {
                if (sys_button_key[i, 0] != -1)
                {
                    if (
                        (sys_button_key[i, 0] <= xw) && (xw <= (sys_button_key[i, 0] + sys_button_key[i, 2])) &&
                        (sys_button_key[i, 1] <= yw) && (yw <= (sys_button_key[i, 1] + sys_button_key[i, 3])))
                    {
                        if (mode != 0)
                        {
                            sys_buton_old_posi[idx, 2] = i;
                            sys_button_set_move[i, 0, 0] = x;
                            sys_button_set_move[i, 0, 1] = y;
                            sys_button_set_move[i, 1, 0] = -1;
                            sys_button_set_move[i, 1, 1] = -1;
                            // A slot already in a touch state keeps its latest position. Only a
                            // slot that is idle starts its latest position at the press point.
                            if (sys_button_set_idx[i] == -1)
                            {
                                sys_button_set_move[i, 2, 0] = x;
                                sys_button_set_move[i, 2, 1] = y;
                            }
                            switch (sys_key_proc[i])
                            {
                                case (0): break;
                                case (1): key_on_proc_menu(i, SYS_KEY_BUTTON_ON); break;
                                case (2): key_on_proc(i, SYS_KEY_BUTTON_ON); break;
                                case (3): key_on_proc_ana(i, SYS_KEY_BUTTON_ON); break;
                            }
                            sys_off_key_buff[(int)sys_key_buff_idx] &= ~(key_idx_flg_tbl[i]);
                            // (sys_key_buff_idx + 1) & 1 is the other half. The off bit is removed
                            // from both halves so that a release posted earlier in this frame
                            // cannot cancel this press.
                            sys_off_key_buff[(int)((sys_key_buff_idx + 1) & ((1 << 1) - 1))] &= ~(key_idx_flg_tbl[i]);
                            sys_on_key_buff[(int)sys_key_buff_idx] |= key_idx_flg_tbl[i];

                            last_sys_key_buff[idx] = key_idx_flg_tbl[i];

                            sys_button_set_idx[i] = SYS_KEY_BUTTON_ON;
                            return;
                        }
                        else
                        {
                            in_key_work |= key_idx_flg_tbl[i];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles a touch drag at x, y. If the touch left the slot it was last over, that slot is
    /// released. If the touch is over no slot and was over none before, every registered slot
    /// within 320 pixels of the point is released. Finally, the slot under the point is pressed or
    /// updated.
    /// </summary>
    public void sys_key_button_move(int x, int y, int mode)
    {
        int i, xw, yw;
        int prg_i, off_i;

        int idx;

        idx = touch_posi_idx_chk(x, y, mode);
        if (idx == -1) { return; }

        if (shared_data.sys_key_req_wait != 0)
        {	//	イベント待ち中のものに関してキャンセル
            return;
        }

        xw = x; yw = y;

        i = 0;
        prg_i = -1;
        // Stops at the first containing slot, in the same order as touch_posi_key_chk.
        for (; i < KEY_ALL_WORK_IDX && prg_i == -1; i++)
        {
            if (
                sys_button_key[i, 0] != -1 &&
                (sys_button_key[i, 0]) <= (xw) && (xw) <= (sys_button_key[i, 0] + sys_button_key[i, 2]) &&
                (sys_button_key[i, 1]) <= (yw) && (yw) <= (sys_button_key[i, 1] + sys_button_key[i, 3]))
            {
                prg_i = (int)(i);
            }
        }

        off_i = -1;
        if (prg_i != -1)
        {
            if (touch_posi_work[idx, 4] == prg_i)
            {
                /* わざと何もしない */
            }
            else
            {
                off_i = (int)(touch_posi_work[idx, 4]);
            }
        }
        else
        {
            off_i = (int)(touch_posi_work[idx, 4]);

            if (off_i != KEY_DIR_MOVE && off_i == -1)
            {
                i = 0;
                for (; i < KEY_ALL_WORK_IDX; i++)
                {
                    if (sys_button_key[i, 0] != -1)
                    {
                        int att_x = 0, att_y = 0;

                        // Distance from the rectangle's edges is measured per axis and is 0 when
                        // the point lies inside that span. For example, a rectangle at x 100 with
                        // width 50 and a point at x 170 give att_x = 170 - 150 = 20.
                        if (xw < sys_button_key[i, 0])
                        {
                            att_x = (int)(sys_button_key[i, 0] - xw);
                        }
                        else if (xw > sys_button_key[i, 0] + sys_button_key[i, 2])
                        {
                            att_x = (int)(xw - (sys_button_key[i, 0] + sys_button_key[i, 2]));
                        }

                        if (yw < sys_button_key[i, 1])
                        {
                            att_y = (int)(sys_button_key[i, 1] - yw);
                        }
                        else if (yw > sys_button_key[i, 1] + sys_button_key[i, 3])
                        {
                            att_y = (int)(yw - (sys_button_key[i, 1] + sys_button_key[i, 3]));
                        }

                        if (att_x < 320 && att_y < 320)
                        {
                            sys_button_set_move[i, 1, 0] = x;
                            sys_button_set_move[i, 1, 1] = y;
                            sys_button_set_move[i, 2, 0] = x;
                            sys_button_set_move[i, 2, 1] = y;
                            switch (sys_key_proc[i])
                            {
                                case (0): break;
                                case (1): key_on_proc_menu(i, SYS_KEY_BUTTON_OFF); break;
                                case (2): key_on_proc(i, SYS_KEY_BUTTON_OFF); break;
                                case (3): key_on_proc_ana(i, SYS_KEY_BUTTON_OFF); break;
                            }
                            // The release also posts the bit of the key this touch last pressed,
                            // so a press held by this touch is not left on.
                            sys_off_key_buff[(int)sys_key_buff_idx] |= key_idx_flg_tbl[i] | last_sys_key_buff[idx];
                            last_sys_key_buff[idx] = 0;
                            sys_button_set_idx[i] = -1;
                            sys_buton_old_posi[idx, 2] = -1;
                        }
                    }
                }
            }
        }
        // The KEY_DIR_MOVE slot is not released when the drag leaves it. It stays the target, so a
        // stick drag continues outside the pad's rectangle.
        if (off_i == KEY_DIR_MOVE)
        {
            off_i = -1;
            prg_i = KEY_DIR_MOVE;
        }

        sys_buton_old_posi[idx, 0] = xw;
        sys_buton_old_posi[idx, 1] = yw;
        sys_buton_old_posi[idx, 2] = -1;

        if (off_i != -1 && mode != 0)
        {
            i = off_i;

            sys_button_set_move[i, 1, 0] = x;
            sys_button_set_move[i, 1, 1] = y;
            sys_button_set_move[i, 2, 0] = x;
            sys_button_set_move[i, 2, 1] = y;
            switch (sys_key_proc[i])
            {
                case (0): break;
                case (1): key_on_proc_menu(i, SYS_KEY_BUTTON_OFF); break;
                case (2): key_on_proc(i, SYS_KEY_BUTTON_OFF); break;
                case (3): key_on_proc_ana(i, SYS_KEY_BUTTON_OFF); break;
            }
            sys_off_key_buff[(int)sys_key_buff_idx] |= key_idx_flg_tbl[i] | last_sys_key_buff[idx];
            last_sys_key_buff[idx] = 0;
            sys_button_set_idx[i] = -1;
            sys_buton_old_posi[idx, 2] = -1;
        }

        if (prg_i != -1)
        {
            i = prg_i;

            // The slot is tested again because a KEY_DIR_MOVE slot kept as the target above may no
            // longer contain the point. A point outside the slot skips to the final position
            // update.
            if ((sys_button_key[i, 0] <= xw) && (xw <= (sys_button_key[i, 0] + sys_button_key[i, 2])))
            {
                if ((sys_button_key[i, 1] <= yw) && (yw <= (sys_button_key[i, 1] + sys_button_key[i, 3])))
                {
                    if (mode != 0)
                    {
                        // A slot whose bit is in _KEY_DIR_MOVE and that has not yet entered the
                        // move state is handled as a fresh press by sys_key_button_on.
                        if ((key_idx_flg_tbl[i] & _KEY_DIR_MOVE) != 0)
                        {
                            if ((sys_button_set_idx[i] == -1) || ((sys_button_set_idx[i] & SYS_KEY_BUTTON_MOVE) == 0))
                            {
                                sys_key_button_on(xw, yw, mode);
                                return;
                            }
                        }
                        // A move event is given only to slots whose bit is in _KEY_DIR_MOVE, or to
                        // slots already in the move state. Sliding onto any other button does not
                        // press it here.
                        if (((key_idx_flg_tbl[i] & _KEY_DIR_MOVE) != 0) ||
                            (sys_button_set_idx[i] != -1 && ((sys_button_set_idx[i] & SYS_KEY_BUTTON_MOVE) != 0)))
                        {
                            sys_on_key_buff[(int)sys_key_buff_idx] |= key_idx_flg_tbl[i];
                            last_sys_key_buff[idx] = key_idx_flg_tbl[i];
                            sys_button_set_idx[i] = SYS_KEY_BUTTON_MOVE;
                            sys_button_set_move[i, 2, 0] = x;
                            sys_button_set_move[i, 2, 1] = y;
                            switch (sys_key_proc[i])
                            {
                                case (0): break;
                                case (1): key_on_proc_menu(i, SYS_KEY_BUTTON_MOVE); break;
                                case (2): key_on_proc(i, SYS_KEY_BUTTON_MOVE); break;
                                case (3): key_on_proc_ana(i, SYS_KEY_BUTTON_MOVE); break;
                            }
                            sys_buton_old_posi[idx, 2] = i;
                        }
                    }
                    else
                    {
                        in_key_work |= key_idx_flg_tbl[i];
                    }
                }
                // The method returns once the point is inside the slot's horizontal span, even
                // when it is outside the vertical span.
                return;
            }

        }

        if (mode != 0)
        {
            sys_buton_old_posi[idx, 0] = xw;
            sys_buton_old_posi[idx, 1] = yw;
            sys_buton_old_posi[idx, 2] = -1;
        }
    }

}
