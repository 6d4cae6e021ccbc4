using UnityEngine;

// Named constants of gameSystem and the enum-like types the code uses but no file declared.
public partial class gameSystem : MonoBehaviour
{
    // Key table indexes (touch-key slots and bit numbers of the 64-bit key words). Elsewhere the
    // same names stand for the plain number (phase, size, shift...). KEY_DIR_n = 14 + n.
    public const int KEY_DIR_SC_UP = 12;
    public const int KEY_DIR_SC_DN = 13;
    public const int KEY_DIR_1 = 15;
    public const int KEY_DIR_2 = 16;
    public const int KEY_DIR_3 = 17;
    public const int KEY_DIR_4 = 18;
    public const int KEY_DIR_5 = 19;
    public const int KEY_DIR_6 = 20;
    public const int KEY_DIR_7 = 21;
    public const int KEY_DIR_8 = 22;
    public const int KEY_DIR_9 = 23;
    public const int KEY_DIR_10 = 24;
    public const int KEY_DIR_11 = 25;
    public const int KEY_DIR_12 = 26;
    public const int KEY_DIR_13 = 27;
    public const int KEY_DIR_14 = 28;
    public const int KEY_DIR_15 = 29;
    public const int KEY_DIR_16 = 30;
    public const int KEY_DIR_17 = 31;
    public const int KEY_DIR_18 = 32;
    public const int KEY_DIR_19 = 33;
    public const int KEY_DIR_20 = 34;
    public const int KEY_DIR_21 = 35;
    public const int KEY_DIR_22 = 36;
    public const int KEY_DIR_23 = 37;
    public const int KEY_DIR_24 = 38;
    public const int KEY_DIR_25 = 39;
    public const int KEY_DIR_26 = 40;
    public const int KEY_DIR_27 = 41;
    public const int KEY_DIR_28 = 42;
    public const int KEY_DIR_29 = 43;
    public const int KEY_DIR_30 = 44;
    public const int KEY_DIR_31 = 45;
    public const int KEY_DIR_MENU = 46;
    public const int KEY_DIR_ASTER = 47;
    public const int KEY_DIR_SHARP = 48;
    public const int KEY_DIR_MOVE = 49;
    public const int KEY_DIR_ANA_ALL = 50;
    public const int KEY_DIR_ANA_ALL2 = 51;
    public const int KEY_DIR_ANA_ALL3 = 52;
    public const int KEY_DIR_ANA_ALL4 = 53;
    public const int KEY_SENSOR_INIT = 54;
    public const int KEY_DIR_ALL = 55;
    public const int KEY_DIR_MAX = 56;
    public const int USER_KEY_BUTTON_MAX = 64;
    public const int KEY_ALL_WORK_IDX = 120;

    // Touch-button states (key_on_proc modes).
    public const int SYS_KEY_BUTTON_ON = 256;
    public const int SYS_KEY_BUTTON_OFF = 512;
    public const int SYS_KEY_BUTTON_MOVE = 768;
    public const int SYS_KEY_BUTTON_MOVE_END = 1024;

    // Key masks of the 64-bit key words (joy, joyTrg, joyCnt ...): 1L << bit.
    public const long DEF_KEY_MOVE = 201;  // _KEY_DIR_UP | _KEY_DIR_DOWN | _KEY_DIR_RIGHT | _KEY_DIR_LEFT
    // Directions as the game's code reads the key bits: 1 is -y (up), 8 +y (down), 64 +x (right),
    // 128 -x (left). ply_next_pos_key_get (gameSystem.touch_move.cs) turns ofs_y < 0 into 1, ofs_y > 0 into 8,
    // ofs_x > 0 into 64 and ofs_x < 0 into 128; gctrl_player_main (gameSystem.player_main.cs) makes 64/1/128/8
    // moves 0/1/2/3, which gctrl_gchr_move (gameSystem.gchr_move.cs) applies as x+, y-, x-, y+; hard_key_ctrl
    // (gameSystem.hard_key_cursor.cs) moves the cursor x-1 on 128, x+1 on 64, y-1 on 1, y+1 on 8; gameSystem.dram_button_ctrl.cs
    // marks (key & 1) "上" (up). The stick sectors of dim_key_move_ctrl (gameSystem.dim_key_csr.cs) go round
    // 64, 72, 8, 136, 128, 129, 1, 65 like RIGHT, RIGHT|DOWN, DOWN ... of key_on_proc_ana (gameSystem.katamuki_key_ctrl.cs).
    public const long _KEY_DIR_UP = 1L << 0;
    public const long _KEY_DIR_DOWN = 1L << 3;
    public const long _KEY_DIR_RIGHT = 1L << 6;
    public const long _KEY_DIR_LEFT = 1L << 7;
    public const long _KEY_DIR_SOFT1 = 1L << 8;
    public const long _KEY_DIR_SELECT = 1L << 10;
    public const long _KEY_DIR_SC_UP = 1L << KEY_DIR_SC_UP;
    public const long _KEY_DIR_SC_DN = 1L << KEY_DIR_SC_DN;
    public const long _KEY_DIR_0 = 1L << 14;
    public const long _KEY_DIR_1 = 1L << KEY_DIR_1;
    public const long _KEY_DIR_2 = 1L << KEY_DIR_2;
    public const long _KEY_DIR_3 = 1L << KEY_DIR_3;
    public const long _KEY_DIR_4 = 1L << KEY_DIR_4;
    public const long _KEY_DIR_5 = 1L << KEY_DIR_5;
    public const long _KEY_DIR_6 = 1L << KEY_DIR_6;
    public const long _KEY_DIR_7 = 1L << KEY_DIR_7;
    public const long _KEY_DIR_8 = 1L << KEY_DIR_8;
    public const long _KEY_DIR_9 = 1L << KEY_DIR_9;
    public const long _KEY_DIR_10 = 1L << KEY_DIR_10;
    public const long _KEY_DIR_11 = 1L << KEY_DIR_11;
    public const long _KEY_DIR_12 = 1L << KEY_DIR_12;
    public const long _KEY_DIR_13 = 1L << KEY_DIR_13;
    public const long _KEY_DIR_14 = 1L << KEY_DIR_14;
    public const long _KEY_DIR_15 = 1L << KEY_DIR_15;
    public const long _KEY_DIR_16 = 1L << KEY_DIR_16;
    public const long _KEY_DIR_17 = 1L << KEY_DIR_17;
    public const long _KEY_DIR_18 = 1L << KEY_DIR_18;
    public const long _KEY_DIR_19 = 1L << KEY_DIR_19;
    public const long _KEY_DIR_20 = 1L << KEY_DIR_20;
    public const long _KEY_DIR_21 = 1L << KEY_DIR_21;
    public const long _KEY_DIR_22 = 1L << KEY_DIR_22;
    public const long _KEY_DIR_23 = 1L << KEY_DIR_23;
    public const long _KEY_DIR_24 = 1L << KEY_DIR_24;
    public const long _KEY_DIR_25 = 1L << KEY_DIR_25;
    public const long _KEY_DIR_26 = 1L << KEY_DIR_26;
    public const long _KEY_DIR_27 = 1L << KEY_DIR_27;
    public const long _KEY_DIR_28 = 1L << KEY_DIR_28;
    public const long _KEY_DIR_29 = 1L << KEY_DIR_29;
    public const long _KEY_DIR_30 = 1L << KEY_DIR_30;
    public const long _KEY_DIR_31 = 1L << KEY_DIR_31;
    public const long _KEY_DIR_NUM = 0xFFC000;  // _KEY_DIR_0 .. _KEY_DIR_9
    public const long _KEY_DIR_MENU = 1L << KEY_DIR_MENU;
    public const long _KEY_DIR_MOVE = 1L << KEY_DIR_MOVE;
    public const long _KEY_DIR_ANA_ALL2 = 1L << KEY_DIR_ANA_ALL2;
    public const long _KEY_DIR_ANA_ALL3 = 1L << KEY_DIR_ANA_ALL3;
    public const long _KEY_DIR_ANA_ALL4 = 1L << KEY_DIR_ANA_ALL4;

    // sys_key_proc kinds (gameSystem.sys_key_req.cs:768-770 dispatch).
    public const int KEY_PROC_NON = 0;
    public const int KEY_PROC_MENU = 1;
    public const int KEY_PROC_NORMAL = 2;
    public const int KEY_PROC_ANA = 3;
    public const int OLD_BUTN = 2;  // column of sys_buton_old_posi holding the button index

    // 0xRRGGBB colours for __setColor.
    public const int COLOR_WHITE = 0xFFFFFF;
    public const int COLOR_BLACK = 0x000000;
    public const int COLOR_RED = 0xFF0000;

    public const int DRAG_MODE_ORG = 0;  // drag_mode when not dragging (1 while dragging, gameSystem.drag_button.cs:42/165)
    // Value unknown: achievement tiers ">= 50 / >= KEY_MANUVA / >= 11" (gameSystem.encounter_stats.cs:881-902) need 12..49;
    // 30 mirrors the 15/30/50 tiers just above (gameSystem.encounter_stats.cs:861-865). Also the combo divisor (gameSystem.para_hosei_dam.cs:641).
    public const int KEY_MANUVA = 30;
    // Radians to degrees in the tilt code (gameSystem.katamuki_key_ctrl.cs: line_rad_get(...) * 180 / PI).
    public const float PI = 3.14159265f;
    // Widths of the diagonal (8DIR) and orthogonal (4DIR) stick sectors in 4096-unit angles
    // (search_deg4096, gameSystem.katamuki_key_ctrl.cs:548-562): 4 * (E_DIR_8DIR + E_DIR_4DIR) = 4096; equal split assumed.
    public const int E_DIR_8DIR = 512;
    public const int E_DIR_4DIR = 512;
    // Ring size of the per-frame touch event buffer sys_touch_on_buff[2, SYS_TOUCH_MAX, 3]
    // (gameSystem.touch_game_exec.cs:551); value unknown, chosen large enough for several fingers a frame.
    public const int SYS_TOUCH_MAX = 64;
    // Touch slots: touch_posi_idx_chk returns only 0 (KEY_DIR_MOVE pad) or 1 (gameSystem.sys_key_req.cs:340-350).
    public const int TOUCH_CTRL_MAX = 2;
    // Mode passed to sys_key_button_on/move/off; they act only when mode != 0 ("プレイ中のみ", gameSystem.katamuki_key_ctrl.cs:15).
    public const int _IF_MODE_PLAY = 1;

    /// <summary>
    /// Logical pad keys of Input_GetButton / Input_GetButtonDown (gameSystem.sys_key_req.cs:42): 0 up, 1 down,
    /// 2 right, 3 left, 4 and above buttons. Int constants, not an enum: gameSystem.dim_key_csr.cs:193-209
    /// passes them to Input_GetButton(int) without a cast. Not the gameSystem.KEY_DIR_* values.
    /// dim_key_move_ctrl sets real_ana_key 1 for KEY_DIR_2, 8 for KEY_DIR_8, 64 for KEY_DIR_4 and 128
    /// for KEY_DIR_6, and its stick code gives 1 up, 8 down, 64 right, 128 left (the key bits above),
    /// so the names are not numpad directions: KEY_DIR_2 must read up, KEY_DIR_8 down, KEY_DIR_4 right
    /// and KEY_DIR_6 left for the arrow keys to agree with the stick and the game.
    /// </summary>
    public static class KEY_DIR
    {
        public const int KEY_DIR_2 = 0;
        public const int KEY_DIR_8 = 1;
        public const int KEY_DIR_4 = 2;
        public const int KEY_DIR_6 = 3;
        // Value unknown (a button, >= 4). 12 (keyboard H) is the only plain button slot no other
        // caller reads (gameSystem.icade_key.cs reads 4-9; 10 and 11 are special), and it equals the
        // key-table index gameSystem.KEY_DIR_SC_UP.
        public const int KEY_DIR_SC_UP = 12;
    }

    /// <summary>Item numbers. 367 is the ticket of the ticket gacha: its draws check this item and
    /// take 367 (gatya_play mode 1); 368 mirrors the free tickets (GetTicket).</summary>
    public enum ITEM_INDEX
    {
        id_ticket_kakin_normal = 367,
    }

    /// <summary>Row of gatya_non_weapon_item_list (gameSystem.kakin_menu_top.cs:18): KAKIN when
    /// kakin_gatya_flg == 1, EVENT otherwise (gameSystem.kakin_shop_ctrl.cs:631).</summary>
    public enum KAKIN_GATYA_KIND
    {
        KAKIN = 0,
        EVENT = 1,
    }

    /// <summary>Codes of IsButtonDownSoftKey (gameSystem.icade_key.cs:703): the cursor up/down checks in
    /// gameSystem.kakin_shop_ctrl.cs:892/909 are the same pattern as gameSystem.app_mem_init.cs:134/149, which pass 104 / 105.</summary>
    public enum ACTION_BTN
    {
        BT_CARSOR_UP = 104,
        BT_CARSOR_DN = 105,
    }

    /// <summary>Bits of app.cptDrw. Value unknown: CODE is set while the paid shop runs
    /// (gameSystem.kakin_shop_ctrl.cs:25, cleared at :610). 0x1000 is one of the bits of the "menu-like screen"
    /// mask 5128 (0x1408, gameSystem.cs:2069) that no literal sets elsewhere.</summary>
    public enum CPT_DRW
    {
        CODE = 0x1000,
    }

    /// <summary>Font numbers for setFont(int fno, int size). Int constants (passed without a cast,
    /// gameSystem_wep.cs:1226); every other call passes 0.</summary>
    public static class GAME_FONT
    {
        public const int MAIN = 0;
    }

    /// <summary>Groups (selGrp) of the paid-shop top menu: 0 item shop, 1 gacha (selGrp == 1 sets
    /// kakin_gatya_flg = 1 and calls changePhaseKakinShop, gameSystem.kakin_shop_ctrl.cs:115-142), 2 points.</summary>
    public enum GAM_SHOP_SYS
    {
        GACHA = 1,
    }

    /// <summary>app.selSys of the paid shop: TOP (top menu, also the reset value 0 at
    /// gameSystem.kakin_shop_ctrl.cs:603) and SELECT (a group confirmed, gameSystem.kakin_shop_ctrl.cs:95).</summary>
    public enum phaseSelShopSelect
    {
        TOP = 0,
        SELECT = 1,
    }
}
