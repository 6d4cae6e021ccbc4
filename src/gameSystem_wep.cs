/*
 * Keeps weapon storage, display text and stat math in the shared short array app.scr_hensu, which
 * holds all the state used here. A list index picks a weapon. 180 + c is character c's weapon at
 * 675 + c, with its record number at 1855 + c. 185 + c is the one at 985 + c, with its record
 * number at 1860 + c. Smaller values pick a packed entry of the owned list at 1865, whose low byte
 * is the code minus 90 and whose high byte is a 1-based record number. Record n is eight shorts
 * from 2045 + (n - 1) * 8, decoded by get_wep_param and written by set_wep_param. Additions go at
 * get_have_wep_list_top, and the deletion routines close gaps so that the first -1 ends the owned
 * list.
 */
using System;
public partial class gameSystem
{
    // Fields first used in this file (their declarations were missing).
    int[] col_idx_tbl = new int[5];	// the colour (col_tbl) of a weapon's name by its filled slots
    /// <summary>
    /// Entry i is 10 * (i + 1), so level 0 needs 10 and level 98 needs 990; next_para_exp_get
    /// indexes it only below 99.
    /// </summary>
    int[] param_up_next_exp = new System.Func<int[]>(() => { int[] t = new int[99]; for (int i = 0; i < 99; i++) t[i] = 10 * (i + 1); return t; })();	// experience of stat level i to i + 1
    /// <summary>
    /// One gate row per character: [0] is an index into scr_hensu and [1] the value it must reach,
    /// and a row whose [0] is 0 has no gate. Rows start zeroed, and element [2] is not read in this
    /// file.
    /// </summary>
    int[][] soubi_wep_chk_tbl = new int[][] { new int[3], new int[3], new int[3], new int[3] };
    /// <summary>
    /// Indexed by code - 90; every entry is 10, and wep_list_set adds it to six times the record
    /// strength.
    /// </summary>
    int[] wep_add_exp_rate = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(10, 80));	// upgrade experience of weapons 90-169 beside their level
    /// <summary>
    /// Entry i is 5 + 3 * i, so weapon 90 gives 5 and weapon 169 gives 242; it is the base attack
    /// whenever mode is not 2.
    /// </summary>
    int[] wep_str_tbl = new System.Func<int[]>(() => { int[] t = new int[80]; for (int i = 0; i < 80; i++) t[i] = 5 + 3 * i; return t; })();	// strength of weapons 90-169
    /// <summary>
    /// Builds a weapon's display text through get_wep_name_code from its code, its record strength
    /// (get_wep_param mode 1) and get_wep_slot_num of its record number.
    /// </summary>
    private string get_have_wep_name_code(GameLib app, int list_idx, int mode)
    {
        int code, slot_num;

        if (list_idx >= 185)
        {
            list_idx -= 185;
            // An equipped slot holding a code outside 90 to 169, such as -1, becomes code 0 with
            // record -1, and get_wep_param then returns -1 for the strength.
            code = app.scr_hensu[985 + list_idx];	//装備中武器
            if (code >= 90 && code < 170)
            {
                slot_num = app.scr_hensu[1860 + list_idx];		//武器・ユニークパラメータ参照
            }
            else
            {
                code = 0;
                slot_num = -1;
            }

        }
        else if (list_idx >= 180)
        {
            list_idx -= 180;
            code = app.scr_hensu[675 + list_idx];	//装備中武器
            if (code >= 90 && code < 170)
            {
                slot_num = app.scr_hensu[1855 + list_idx];		//武器・ユニークパラメータ参照
            }
            else
            {
                code = 0;
                slot_num = -1;
            }

        }
        else
        {
            // Owned entry: low byte plus 90 is the code, high byte the record number, so 0x0305 is
            // code 95 in record 3.
            code = (short)(app.scr_hensu[1865 + list_idx] & 0xff) + 90;		//武器idx取得
            slot_num = (short)((app.scr_hensu[1865 + list_idx] >> 8) & 0xff);		//武器・ユニークパラメータ参照
        }

        int wep_param = get_wep_param(app, slot_num, 1);
        string wep_name = get_wep_name_code(app, code, wep_param, get_wep_slot_num(app, slot_num), mode);

        return wep_name;
    }

    /// <summary>
    /// Colour index of a weapon by its slot count; shop_have_wep_col_num does the same through
    /// shop_wep_slot_num.
    /// </summary>
    private int get_have_wep_col_num(GameLib app, int param_idx)
    {
        return col_idx_tbl[get_wep_slot_num(app, param_idx)];
    }
    private int shop_have_wep_col_num(GameLib app, int param_idx)
    {
        return col_idx_tbl[shop_wep_slot_num(app, param_idx)];
    }

    /// <summary>
    /// Draws a weapon's name at (x, y), followed by its record strength as separate digits when
    /// that strength is positive. With col_mode 0 it takes the text colour from col_tbl by slot
    /// count and restores the previous text and edge colours at the end; any other col_mode leaves
    /// the current colour alone.
    /// </summary>
    private void wep_name_draw(GameLib app, int list_idx, int x, int y, int col_mode, int mode)
    {
        // Saved before any colour change so the col_mode 0 path can put both back.
        int base_col = shared_data.now_col;
        int base_fCol = app.huti_col;
        int draw_num_x;
        int kazu, get_atk;
        int slot_num;

        int code;

        if (list_idx >= 185)
        {
            list_idx -= 185;
            code = app.scr_hensu[985 + list_idx];	//装備中武器
            if (app.scr_hensu[985 + list_idx] >= 90 && app.scr_hensu[985 + list_idx] < 170)
            {
                slot_num = app.scr_hensu[1860 + list_idx];		//武器・ユニークパラメータ参照
            }
            else
            {
                code = 0;
                slot_num = -1;
            }

        }
        else if (list_idx >= 180)
        {
            list_idx -= 180;
            code = app.scr_hensu[675 + list_idx];	//装備中武器
            if (app.scr_hensu[675 + list_idx] >= 90 && app.scr_hensu[675 + list_idx] < 170)
            {
                slot_num = app.scr_hensu[1855 + list_idx];		//武器・ユニークパラメータ参照
            }
            else
            {
                code = 0;
                slot_num = -1;
            }

        }
        else
        {
            code = (short)(app.scr_hensu[1865 + list_idx] & 0xff) + 90;		//武器idx取得
            slot_num = (short)((app.scr_hensu[1865 + list_idx] >> 8) & 0xff);		//武器・ユニークパラメータ参照
        }

        if (col_mode == 0)
        {
            // A negative list_idx selects the shop slot count lookup instead of the owned one.
            if(list_idx < 0){
                __setColor(app, col_tbl[shop_have_wep_col_num(app, slot_num)]);
            }else{
                __setColor(app, col_tbl[get_have_wep_col_num(app, slot_num)]);
            }
        }

        int wep_param;

        if (list_idx < 0)
        {
            wep_param = get_wep_param(app, slot_num, 1);
        }
        else
        {
            wep_param = get_wep_param(app, slot_num, 1);
        }

        string wep_name;
        // Strength 0, or -1 from a missing record, shows the bare name; a positive strength wraps
        // the name in the GTEXT.TEXT.no5151 format.
        if (wep_param <= 0)
        {
            wep_name = item_nam_tbl[code];
        }
        else
        {
            wep_name = string.Format(GTEXT.TEXT.no5151, item_nam_tbl[code]);
        }

        drawString_sub(app, wep_name, x, y, mode);


        if (wep_param > 0)
        {
            // kazu is used as the digit count, so keta_tbl[kazu - 1] is the place value of the
            // leading digit and only 1 to 3 digits fit. Example: 57 gives kazu 2 and get_atk 10.
            // The loop draws 5 and keeps 7, then draws 7 one step right with get_atk 1, and ends
            // when get_atk falls to 0.
            int[] keta_tbl = { 1, 10, 100 };
            draw_num_x = 0;
            kazu = kazu_keta_get(app, wep_param);
            get_atk = keta_tbl[kazu - 1];
            do
            {
                if (kazu != 0)
                {
                    // Digits start after the name's width and sit 21 pixels apart for Japanese
                    // text, 12 otherwise.
                    if (japan)
                    {
                        drawString_sub(app, get_str_large_num(app, wep_param / get_atk, 1), x + str_getWidth(wep_name) + draw_num_x * 21, y, mode);
                    }
                    else
                    {
                        drawString_sub(app, get_str_large_num(app, wep_param / get_atk, 1), x + str_getWidth(wep_name) + draw_num_x * 12, y, mode);
                    }
                    wep_param %= get_atk;
                    draw_num_x++;
                    kazu--;
                }

                get_atk /= 10;
            } while (get_atk != 0);
        }



        if (col_mode == 0)
        {
            __setColor(app, base_col);
            setHutiColor(app, base_fCol);
        }

    }

    /// <summary>
    /// Looks for ability type mode among the record's four type fields (get_wep_param modes 10 to
    /// 13) and returns the value paired with the first match (modes 2 to 5, same order). Returns
    /// ret when no field matches or the matched value is 0. A record number outside 1 to 180 reads
    /// -1 in every field.
    /// </summary>
    private int get_wep_param_chk(GameLib app, int param_idx, int mode, int ret = -1)
    {
        int value = 0;

        // The else-if chain takes only the first matching field, so the same type in a later field
        // is ignored.
        if (get_wep_param(app, param_idx, 10) == mode)
        {
            value += get_wep_param(app, param_idx, 2);
        }
        else if (get_wep_param(app, param_idx, 11) == mode)
        {
            value += get_wep_param(app, param_idx, 3);
        }
        else if (get_wep_param(app, param_idx, 12) == mode)
        {
            value += get_wep_param(app, param_idx, 4);
        }
        else if (get_wep_param(app, param_idx, 13) == mode)
        {
            value += get_wep_param(app, param_idx, 5);
        }

        if (value == 0)
        {
            value = ret;
        }

        return value;
    }

    /// <summary>
    /// Same search as get_wep_param_chk, run on record param_idx and again on record param_idx + 5,
    /// summing both matches; values 3 and 4 give 7. ret comes back only when the sum is 0, which
    /// includes matches that cancel each other.
    /// </summary>
    private int get_wep_param_chk_LR(GameLib app, int param_idx, int mode, int ret = -1)
    {
        int value = 0;

        if (get_wep_param(app, param_idx, 10) == mode)
        {
            value += get_wep_param(app, param_idx, 2);
        }
        else if (get_wep_param(app, param_idx, 11) == mode)
        {
            value += get_wep_param(app, param_idx, 3);
        }
        else if (get_wep_param(app, param_idx, 12) == mode)
        {
            value += get_wep_param(app, param_idx, 4);
        }
        else if (get_wep_param(app, param_idx, 13) == mode)
        {
            value += get_wep_param(app, param_idx, 5);
        }

        int offset_idx = 5;
        if (get_wep_param(app, param_idx + offset_idx, 10) == mode)
        {
            value += get_wep_param(app, param_idx + offset_idx, 2);
        }
        else if (get_wep_param(app, param_idx + offset_idx, 11) == mode)
        {
            value += get_wep_param(app, param_idx + offset_idx, 3);
        }
        else if (get_wep_param(app, param_idx + offset_idx, 12) == mode)
        {
            value += get_wep_param(app, param_idx + offset_idx, 4);
        }
        else if (get_wep_param(app, param_idx + offset_idx, 13) == mode)
        {
            value += get_wep_param(app, param_idx + offset_idx, 5);
        }

        if (value == 0)
        {
            value = ret;
        }

        return value;
    }

    /// <summary>
    /// Decodes one field of record param_idx (valid 1 to 180); any other record number, or a mode
    /// not listed, returns -1. Mode 0 is word 0, mode 1 the low 12 bits of word 1 (0 to 4095), and
    /// mode 14 its top 4 bits (0 to 15). Modes 2 to 5 read the high byte of words 2 to 5 and modes
    /// 6 to 9 their low bytes. Modes 10 and 11 read the high and low bytes of word 6, and modes 12
    /// and 13 those of word 7.
    /// </summary>
    private int get_wep_param(GameLib app, int param_idx, int mode)
    {
        int base_idx;
        int value = -1;

        base_idx = param_idx - 1;
        // Example: record 3 starts at 2045 + 2 * 8 = 2061.
        if (base_idx >= 0 && base_idx < 60 * 3)
        {
            base_idx = 2045 + base_idx * 8;
            switch (mode)
            {
                case 0:					//code
                    value = app.scr_hensu[base_idx + 0];
                    break;
                case 1:					//発動能力強さ
                    value = app.scr_hensu[base_idx + 1] & 0xfff;
                    break;
                case 14:					//発動能力強さ
                    value = (app.scr_hensu[base_idx + 1] & 0xf000) >> 12;
                    break;

                case 2:						//発動能力1
                    // Bytes are sign-extended through sbyte, so a stored 0xFD reads as -3 and only
                    // -128 to 127 come back.
                    value = (sbyte)((app.scr_hensu[base_idx + 2] >> 8) & 0xff);
                    break;
                case 6:						//発動能力1強さ
                    value = (sbyte)((app.scr_hensu[base_idx + 2]) & 0xff);
                    break;
                case 3:						//発動能力2
                    value = (sbyte)((app.scr_hensu[base_idx + 3] >> 8) & 0xff);
                    break;
                case 7:						//発動能力2強さ
                    value = (sbyte)((app.scr_hensu[base_idx + 3]) & 0xff);
                    break;
                case 4:						//発動能力3
                    value = (sbyte)((app.scr_hensu[base_idx + 4] >> 8) & 0xff);
                    break;
                case 8:						//発動能力3強さ
                    value = (sbyte)((app.scr_hensu[base_idx + 4]) & 0xff);
                    break;
                case 5:						//発動能力4
                    value = (sbyte)((app.scr_hensu[base_idx + 5] >> 8) & 0xff);
                    break;
                case 9:						//発動能力4強さ
                    value = (sbyte)((app.scr_hensu[base_idx + 5]) & 0xff);
                    break;

                case 10:						//発動能力5
                    value = (sbyte)((app.scr_hensu[base_idx + 6] >> 8) & 0xff);
                    break;
                case 11:						//発動能力5強さ
                    value = (sbyte)((app.scr_hensu[base_idx + 6]) & 0xff);
                    break;

                case 12:						//発動能力6
                    value = (sbyte)((app.scr_hensu[base_idx + 7] >> 8) & 0xff);
                    break;
                case 13:						//発動能力6強さ
                    value = (sbyte)((app.scr_hensu[base_idx + 7]) & 0xff);
                    break;

            }
        }

        return value;
    }

    /// <summary>
    /// Writes one field of record param_idx in get_wep_param's mode layout and keeps the other bits
    /// of the word; only param_idx &gt;= 1 is checked here. Byte fields keep the low 8 bits of
    /// value, so 200 is stored as 0xC8 and reads back as -56. Mode 1 keeps 12 bits and mode 14
    /// keeps four.
    /// </summary>
    private void set_wep_param(GameLib app, int param_idx, int mode, int value)
    {
        int base_idx;
        int temp;

        base_idx = param_idx - 1;
        if (base_idx >= 0)
        {
            base_idx = 2045 + base_idx * 8;
            switch (mode)
            {
                case 0:					//code
                    app.scr_hensu[base_idx + 0] = (short)value;
                    break;
                case 1:					//発動能力強さ
                    app.scr_hensu[base_idx + 1] = (short)((value & 0xfff) | (app.scr_hensu[base_idx + 1] & 0xf000)); ;
                    break;
                case 14:					//発動能力強さ
                    app.scr_hensu[base_idx + 1] = (short)(((value & 0xf) << 12) | (app.scr_hensu[base_idx + 1] & 0xfff)); ;
                    break;

                case 2:						//発動能力1
                    // temp holds the word's other byte so that it survives the rewrite.
                    temp = (sbyte)(app.scr_hensu[base_idx + 2] & 0xff);
                    app.scr_hensu[base_idx + 2] = (short)(((sbyte)(value) & 0xff) << 8 | (temp & 0xff));
                    break;
                case 6:						//発動能力1強さ
                    temp = (sbyte)((app.scr_hensu[base_idx + 2] >> 8) & 0xff);
                    app.scr_hensu[base_idx + 2] = (short)(((temp & 0xff) << 8) | (sbyte)(value) & 0xff);
                    break;
                case 3:						//発動能力2
                    temp = (sbyte)(app.scr_hensu[base_idx + 3] & 0xff);
                    app.scr_hensu[base_idx + 3] = (short)(((sbyte)(value) & 0xff) << 8 | (temp & 0xff));
                    break;
                case 7:						//発動能力2強さ
                    temp = (sbyte)((app.scr_hensu[base_idx + 3] >> 8) & 0xff);
                    app.scr_hensu[base_idx + 3] = (short)(((temp & 0xff) << 8) | (sbyte)(value) & 0xff);
                    break;
                case 4:						//発動能力3
                    temp = (sbyte)(app.scr_hensu[base_idx + 4] & 0xff);
                    app.scr_hensu[base_idx + 4] = (short)(((sbyte)(value) & 0xff) << 8 | (temp & 0xff));
                    break;
                case 8:						//発動能力3強さ
                    temp = (sbyte)((app.scr_hensu[base_idx + 4] >> 8) & 0xff);
                    app.scr_hensu[base_idx + 4] = (short)(((temp & 0xff) << 8) | (sbyte)(value) & 0xff);
                    break;
                case 5:						//発動能力4
                    temp = (sbyte)(app.scr_hensu[base_idx + 5] & 0xff);
                    app.scr_hensu[base_idx + 5] = (short)(((sbyte)(value) & 0xff) << 8 | (temp & 0xff));
                    break;
                case 9:						//発動能力4強さ
                    temp = (sbyte)((app.scr_hensu[base_idx + 5] >> 8) & 0xff);
                    app.scr_hensu[base_idx + 5] = (short)(((temp & 0xff) << 8) | (sbyte)(value) & 0xff);
                    break;

                case 10:						//発動能力5
                    temp = (sbyte)(app.scr_hensu[base_idx + 6] & 0xff);
                    app.scr_hensu[base_idx + 6] = (short)(((sbyte)(value) & 0xff) << 8 | (temp & 0xff));
                    break;
                case 11:						//発動能力5強さ
                    temp = (sbyte)((app.scr_hensu[base_idx + 6] >> 8) & 0xff);
                    app.scr_hensu[base_idx + 6] = (short)(((temp & 0xff) << 8) | (sbyte)(value) & 0xff);
                    break;

                case 12:						//発動能力6
                    temp = (sbyte)(app.scr_hensu[base_idx + 7] & 0xff);
                    app.scr_hensu[base_idx + 7] = (short)(((sbyte)(value) & 0xff) << 8 | (temp & 0xff));
                    break;
                case 13:						//発動能力6強さ
                    temp = (sbyte)((app.scr_hensu[base_idx + 7] >> 8) & 0xff);
                    app.scr_hensu[base_idx + 7] = (short)(((temp & 0xff) << 8) | (sbyte)(value) & 0xff);
                    break;
            }
        }
    }

    /// <summary>
    /// Attack of character chr's equipped weapons. wep_LR 0 takes the weapon at 675 (record at
    /// 1855), 1 the one at 985 (record at 1860), and -1 both. Mode 1 counts only the wep_str_tbl
    /// base, mode 2 only the record strength, and mode 0 both plus four more per-character values.
    /// A code outside 90 to 169, or a record number of 0 or less, adds nothing.
    /// </summary>
    private int get_equ_wep_atk(GameLib app, int chr, int mode, int wep_LR = -1)
    {
        int wep;
        int atk = 0;

        if (wep_LR == 0 || wep_LR == -1)
        {
            wep = app.scr_hensu[675 + chr];	//装備中武器
            if (wep >= 90 && wep < 170)
            {
                //基礎
                if (mode != 2)
                {
                    atk += wep_str_tbl[wep - 90];
                }
                if (app.scr_hensu[1855 + chr] > 0 && mode != 1)
                {
                    int rate_atk = get_wep_param(app, app.scr_hensu[1855 + chr], 1);
                    // Mode 2 assigns rather than adds, so with wep_LR -1 the second weapon's
                    // strength replaces the first's when both have records.
                    if (mode == 2)
                    {
                        atk = rate_atk;
                    }
                    else
                    {
                        atk += rate_atk;
                    }
                }
            }
        }

        if (wep_LR == 1 || wep_LR == -1)
        {
            wep = app.scr_hensu[985 + chr];	//装備中武器
            if (wep >= 90 && wep < 170)
            {
                //基礎
                if (mode != 2)
                {
                    atk += wep_str_tbl[wep - 90];
                }
                if (app.scr_hensu[1860 + chr] > 0 && mode != 1)
                {
                    int rate_atk = get_wep_param(app, app.scr_hensu[1860 + chr], 1);
                    if (mode == 2)
                    {
                        atk = rate_atk;
                    }
                    else
                    {
                        atk += rate_atk;
                    }
                }
            }

        }

        // Example, mode 0: code 95 gives base 20, plus strength 12 makes 32, and then the values
        // at 635, 723, 1097 and 1129 plus chr are added.
        if (mode == 0)
        {
            atk += app.scr_hensu[635 + chr] + app.scr_hensu[723 + chr] + app.scr_hensu[1097 + chr] + app.scr_hensu[1129 + chr];	//盾
        }

        return atk;
    }


    /// <summary>
    /// Same as the other get_equ_wep_atk, but adds add_lv to each record strength before using it,
    /// so strength 12 with add_lv 3 counts as 15. add_lv changes nothing when a weapon has no
    /// record or when mode is 1.
    /// </summary>
    private int get_equ_wep_atk(GameLib app, int chr, int mode, int add_lv, int wep_LR = -1)
    {
        int wep;
        int atk = 0;

        if (wep_LR == 0 || wep_LR == -1)
        {
            wep = app.scr_hensu[675 + chr];	//装備中武器
            if (wep >= 90 && wep < 170)
            {
                //基礎
                if (mode != 2)
                {
                    atk += wep_str_tbl[wep - 90];
                }
                if (app.scr_hensu[1855 + chr] > 0 && mode != 1)
                {
                    int rate_atk = get_wep_param(app, app.scr_hensu[1855 + chr], 1);
                    rate_atk += add_lv;
                    if (mode == 2)
                    {
                        atk = rate_atk;
                    }
                    else
                    {
                        atk += rate_atk;
                    }
                }
            }
        }
        if (wep_LR == 1 || wep_LR == -1)
        {
            wep = app.scr_hensu[985 + chr];	//装備中武器
            if (wep >= 90 && wep < 170)
            {
                //基礎
                if (mode != 2)
                {
                    atk += wep_str_tbl[wep - 90];
                }
                if (app.scr_hensu[1860 + chr] > 0 && mode != 1)
                {
                    int rate_atk = get_wep_param(app, app.scr_hensu[1860 + chr], 1);
                    rate_atk += add_lv;

                    if (mode == 2)
                    {
                        atk = rate_atk;
                    }
                    else
                    {
                        atk += rate_atk;
                    }

                }
            }

        }

        if (mode == 0)
        {
            atk += app.scr_hensu[635 + chr] + app.scr_hensu[723 + chr] + app.scr_hensu[1097 + chr] + app.scr_hensu[1129 + chr];	//盾
        }

        return atk;
    }


    /// <summary>
    /// Attack of weapon code wep with record param, by get_equ_wep_atk's mode rules but without the
    /// per-character values. Example: code 95, strength 12, add_lv 1 gives 20 + 13 = 33 in mode 0,
    /// 20 in mode 1 and 13 in mode 2.
    /// </summary>
    private int get_wep_atk(GameLib app, int wep, int param, int mode, int add_lv)
    {
        int atk;
        int atk_tot = 0;

        if (wep >= 90 && wep < 170)
        {
            //基礎
            if (mode != 2)
            {
                atk_tot += wep_str_tbl[wep - 90];
            }
            if (param > 0 && mode != 1)
            {
                atk = get_wep_param(app, param, 1);
                atk += add_lv;

                if (mode == 2)
                {
                    atk_tot = atk;
                }
                else
                {
                    atk_tot += atk;
                }

            }
        }

        return atk_tot;
    }

    /// <summary>
    /// Computes exactly as get_wep_atk does; get_shop_wep_atk calls it.
    /// </summary>
    private int shop_wep_atk(GameLib app, int wep, int param, int mode, int add_lv)
    {
        int atk;
        int atk_tot = 0;

        if (wep >= 90 && wep < 170)
        {
            //基礎
            if (mode != 2)
            {
                atk_tot += wep_str_tbl[wep - 90];
            }
            if (param > 0 && mode != 1)
            {
                atk = get_wep_param(app, param, 1);
                atk += add_lv;

                if (mode == 2)
                {
                    atk_tot = atk;
                }
                else
                {
                    atk_tot += atk;
                }

            }
        }

        return atk_tot;
    }

    /// <summary>
    /// Decodes list_idx into a code and a record number and passes them to get_wep_atk with add_lv
    /// 0; an invalid equipped code gives 0 there.
    /// </summary>
    private int get_have_wep_atk(GameLib app, int list_idx, int mode)
    {
        int code, slot_num;
        int atk_tot = 0;

        if (list_idx >= 185)
        {
            code = app.scr_hensu[985 + (list_idx - 185)];	//装備中武器
            slot_num = app.scr_hensu[1860 + (list_idx - 185)];		//武器・ユニークパラメータ参照
        }
        else if (list_idx >= 180)
        {
            code = app.scr_hensu[675 + (list_idx - 180)];	//装備中武器
            slot_num = app.scr_hensu[1855 + (list_idx - 180)];		//武器・ユニークパラメータ参照
        }
        else
        {
            code = (short)(app.scr_hensu[1865 + list_idx] & 0xff) + 90;		//武器idx取得
            slot_num = (short)((app.scr_hensu[1865 + list_idx] >> 8) & 0xff);		//武器・ユニークパラメータ参照

        }

        atk_tot = get_wep_atk(app, code, slot_num, mode, 0);

        return atk_tot;
    }

    /// <summary>
    /// Reads the owned-list entry at 1865 + list_idx, not the shop list at 2015, and computes the
    /// attack through shop_wep_atk.
    /// </summary>
    private int get_shop_wep_atk(GameLib app, int list_idx, int mode)
    {
        int code, slot_num;
        int atk_tot = 0;

        code = (short)(app.scr_hensu[1865 + list_idx] & 0xff) + 90;		//武器idx取得
        slot_num = (short)((app.scr_hensu[1865 + list_idx] >> 8) & 0xff);		//武器・ユニークパラメータ参照

        atk_tot = shop_wep_atk(app, code, slot_num, mode, 0);

        return atk_tot;
    }

    /// <summary>
    /// Decodes list_idx the same way as the other get_have_wep_atk and passes add_lv on to
    /// get_wep_atk.
    /// </summary>
    private int get_have_wep_atk(GameLib app, int list_idx, int mode, int add_lv)
    {
        int code, slot_num;
        int atk_tot = 0;

        if (list_idx >= 185)
        {
            code = app.scr_hensu[985 + (list_idx - 185)];	//装備中武器
            slot_num = app.scr_hensu[1860 + (list_idx - 185)];		//武器・ユニークパラメータ参照
        }
        else if (list_idx >= 180)
        {
            code = app.scr_hensu[675 + (list_idx - 180)];	//装備中武器
            slot_num = app.scr_hensu[1855 + (list_idx - 180)];		//武器・ユニークパラメータ参照

        }
        else
        {
            code = (short)(app.scr_hensu[1865 + list_idx] & 0xff) + 90;		//武器idx取得
            slot_num = (short)((app.scr_hensu[1865 + list_idx] >> 8) & 0xff);		//武器・ユニークパラメータ参照
        }

        atk_tot = get_wep_atk(app, code, slot_num, mode, add_lv);

        return atk_tot;
    }

    /// <summary>
    /// Counts held weapons. For six characters it counts each equipped slot that is not -1 and has
    /// a record number above 0, then adds the owned entries up to the first -1. It then subtracts
    /// one for each of the four soubi_wep_chk_tbl rows whose gate is set but not reached, the same
    /// gate wep_list_set uses to leave an equipped weapon out.
    /// </summary>
    private int get_have_wep_num(GameLib app)
    {
        int i;
        int num = 0;

        for (i = 0; i < 6; i++)
        {
            if (app.scr_hensu[675 + i] != -1 && app.scr_hensu[1855 + i] > 0)
            {
                num++;
            }
            if (app.scr_hensu[985 + i] != -1 && app.scr_hensu[1860 + i] > 0)
            {
                num++;
            }
        }

        // The scan stops at the first -1 because the list is kept packed.
        for (i = 0; i < 150; i++)
        {
            if (app.scr_hensu[1865 + i] == -1)
            {
                break;
            }
            num++;
        }

        for (i = 0; i < 4; i++)
        {
            if (soubi_wep_chk_tbl[i][0] != 0)
            {
                if (app.scr_hensu[soubi_wep_chk_tbl[i][0]] < soubi_wep_chk_tbl[i][1])
                {
                    num--;
                }
            }
        }

        return num;
    }

    /// <summary>
    /// Counts weapons with code item_no: owned entries whose low byte is item_no - 90, plus, in
    /// mode 0, equipped slots holding item_no that have a record.
    /// </summary>
    private int get_have_wep_num(GameLib app, int item_no, int mode)
    {
        int i;
        int num = 0;

        if (mode == 0)
        {
            for (i = 0; i < 6; i++)
            {
                if (app.scr_hensu[675 + i] == item_no && app.scr_hensu[1855 + i] > 0)
                {
                    num++;
                }
                if (app.scr_hensu[985 + i] == item_no && app.scr_hensu[1860 + i] > 0)
                {
                    num++;
                }
            }
        }

        for (i = 0; i < 150; i++)
        {
            if (app.scr_hensu[1865 + i] == -1)
            {
                break;
            }
            if ((short)(app.scr_hensu[1865 + i] & 0xff) == (item_no - 90))
            {
                num++;
            }
        }

        return num;
    }

    /// <summary>
    /// True when the weapon at list index idx has a type field (modes 10 to 13) equal to slot_type
    /// within 1 to 20. idx must be an occupied owned entry (below get_have_wep_list_top) or an
    /// equipped index of 180 or more; any other idx gives false. item_no holds the record number,
    /// not the code.
    /// </summary>
    private bool chk_have_wep_slot(GameLib app, int idx, int slot_type)
    {
        int i;
        int slot_temp = -1;
        int item_no;
        bool result = false;

        if (idx < get_have_wep_list_top(app) || idx >= 180)
        {
            if (idx >= 185)
            {
                item_no = app.scr_hensu[1860 + (idx - 185)];	//装備中武器参照
            }
            else if (idx >= 180)
            {
                item_no = app.scr_hensu[1855 + (idx - 180)];	//装備中武器参照
            }
            else
            {
                item_no = (short)((app.scr_hensu[1865 + idx] >> 8) & 0xff);	//所持武器
            }

            for (i = 0; i < 4; i++)
            {
                slot_temp = get_wep_param(app, item_no, 10 + i);
                if (slot_temp > 0 && slot_temp < 21 && slot_temp == slot_type)
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Same lookup as chk_have_wep_slot, but returns the position 0 to 3 of the first matching
    /// field, or -1. Type 0 is accepted here, so slot_type 0 finds the first field whose type is 0.
    /// </summary>
    private int chk_have_wep_slot_pos(GameLib app, int idx, int slot_type)
    {
        int i;
        int slot_temp = -1;
        int item_no;
        int slot_idx = -1;

        if (idx < get_have_wep_list_top(app) || idx >= 180)
        {
            if (idx >= 185)
            {
                item_no = app.scr_hensu[1860 + (idx - 185)];	//装備中武器参照
            }
            else if (idx >= 180)
            {
                item_no = app.scr_hensu[1855 + (idx - 180)];	//装備中武器参照
            }
            else
            {
                item_no = (short)((app.scr_hensu[1865 + idx] >> 8) & 0xff);	//所持武器
            }

            for (i = 0; i < 4; i++)
            {
                slot_temp = get_wep_param(app, item_no, 10 + i);
                if (slot_temp >= 0 && slot_temp < 21 && slot_temp == slot_type)
                {
                    slot_idx = i;
                    break;
                }
            }
        }

        return slot_idx;
    }

    /// <summary>
    /// Position of the first -1 in the owned list, which is both the number of owned entries and
    /// where the next entry goes; 150 when the list is full.
    /// </summary>
    private int get_have_wep_list_top(GameLib app)
    {
        int i;
        int idx = 150;		

        for (i = 0; i < 150; i++)
        {
            if (app.scr_hensu[1865 + i] == -1)
            {
                idx = i;
                break;
            }
        }

        return idx;
    }

    /// <summary>
    /// Position of the owned entry whose whole packed value (record number &lt;&lt; 8 | code - 90)
    /// equals item, or -1 if there is none. The &amp; 0xffff turns a short with a high byte of 128
    /// or more into its positive form, so 0x8005 compares as 32773.
    /// </summary>
    private int get_have_wep_list_idx(GameLib app, int item)
    {
        int i;
        int idx = -1;

        for (i = 0; i < 150; i++)
        {
            if (app.scr_hensu[1865 + i] != -1 && (app.scr_hensu[1865 + i] & 0xffff) == item)
            {
                idx = i;
                break;
            }
        }

        return idx;
    }

    /// <summary>
    /// Appends a weapon to the owned list and returns its list position. Returns -1 when
    /// get_have_wep_num + 1 exceeds get_now_wep_have_max, or when mode 0 finds no free record. The
    /// low 16 bits of item are the code (90 to 169). Mode 0 runs wep_work_err_chk, then builds a
    /// new record from para in the record given by get_empty_wep_work. Any other mode takes an
    /// existing record number from bits 16 to 31 of item and writes no record.
    /// </summary>
    private int add_have_wep_item(GameLib app, int item, int mode, params short[] para)
    {
        int w, h, list_top, slot;
        int chr = -1;
        short[] work = new short[8];

        if (mode == 0)
        {
            wep_work_err_chk(app);
        }

        if (get_have_wep_num(app) + 1 <= get_now_wep_have_max(app))
        {
            list_top = get_have_wep_list_top(app);

            if (mode == 0)
            {
                h = (item & 0xffff);
                slot = get_empty_wep_work(app);

                if (slot >= 0 && list_top >= 0)
                {
                    work[0] = 0;				//code
                    work[1] = 0;				//発動能力強さ
                    work[2] = 0;				//発動能力1	
                    work[3] = 0;				//発動能力2	
                    work[4] = 0;				//発動能力3	
                    work[5] = 0;				//発動能力4	
                    work[6] = 0;				//発動能力5	
                    work[7] = 0;				//発動能力6	

                    // para[0] is the strength (12 bits). Later values come in pairs: para[2k + 1]
                    // is a type stored in word 6 or 7 (modes 10 to 13), and para[2k + 2] is its
                    // value in the high byte of words 2 to 5 (modes 2 to 5). These are the pairs
                    // get_wep_param_chk matches; word 0 stays 0.
                    if (para.Length > 0)
                    {
                        work[1] = (short)(para[0] & 0xfff);
                        if (para.Length > 1)
                        {
                            work[2] = (short)(((sbyte)(para[2]) & 0xff) << 8);	//発動能力1
                            work[6] |= (short)((sbyte)(para[1] & 0xff) << 8);	//発動能力1強さ
                        }
                        if (para.Length > 3)
                        {
                            work[3] = (short)(((sbyte)(para[4]) & 0xff) << 8);	
                            work[6] |= (sbyte)(para[3] & 0xff);	
                        }
                        if (para.Length > 5)
                        {
                            work[4] = (short)(((sbyte)(para[6]) & 0xff) << 8);
                            work[7] |= (short)((sbyte)(para[5] & 0xff) << 8);	
                        }
                        if (para.Length > 7)
                        {
                            work[5] = (short)(((sbyte)(para[8]) & 0xff) << 8);
                            work[7] |= (sbyte)(para[7] & 0xff);	
                        }
                    }

                    Array.Copy(work, 0, app.scr_hensu, 2045 + slot * 8, work.Length);

                    // get_empty_wep_work's result serves as a 0-based record for the address, so
                    // the entry stores it plus 1; code 95 in free record 4 is stored as 0x0505.
                    slot++;
                    app.scr_hensu[1865 + list_top] = (short)(((slot & 0xff) << 8) | ((h - 90) & 0xff));
                    chr = list_top;
                }
            }
            else
            {
                h = (item & 0xffff);
                w = (item >> 16) & 0xffff;
                app.scr_hensu[1865 + list_top] = (short)(((w & 0xff) << 8) | ((h - 90) & 0xff));
                chr = list_top;
            }
        }

        return chr;
    }


    /// <summary>
    /// Fills record param_idx + 151, past the first 150 records, with a shop weapon built from para
    /// in the same layout as add_have_wep_item. Its packed entry goes into the shop list at 2015 +
    /// param_idx. Returns param_idx, or -1 when param_idx is negative. Example: param_idx 2 fills
    /// record 153 at 2045 + 152 * 8 and stores 153 in the high byte.
    /// </summary>
    private int shop_wep_data_set(GameLib app, int item, int param_idx, params short[] para)
    {
        int h;
        int chr = -1;
        int slot = param_idx;
        short[] work = new short[8];

        h = (item & 0xffff);

        if (slot >= 0)
        {
            work[0] = 0;				//code
            work[1] = 0;				//発動能力強さ
            work[2] = 0;				//発動能力1	
            work[3] = 0;				//発動能力2	
            work[4] = 0;				//発動能力3	
            work[5] = 0;				//発動能力4	
            work[6] = 0;				//発動能力5	
            work[7] = 0;				//発動能力6	

            if (para.Length > 0)
            {
                work[1] = (short)(para[0] & 0xfff);
                if (para.Length > 1)
                {
                    work[2] = (short)(((sbyte)(para[2]) & 0xff) << 8);	//発動能力1
                    work[6] |= (short)((sbyte)(para[1] & 0xff) << 8);	//発動能力1強さ
                }
                if (para.Length > 3)
                {
                    work[3] = (short)(((sbyte)(para[4]) & 0xff) << 8);	
                    work[6] |= (sbyte)(para[3] & 0xff);	
                }
                if (para.Length > 5)
                {
                    work[4] = (short)(((sbyte)(para[6]) & 0xff) << 8);
                    work[7] |= (short)((sbyte)(para[5] & 0xff) << 8);	
                }
                if (para.Length > 7)
                {
                    work[5] = (short)(((sbyte)(para[8]) & 0xff) << 8);
                    work[7] |= (sbyte)(para[7] & 0xff);	
                }
            }
            Array.Copy(work, 0, app.scr_hensu, 2045 + 150 * 8 + slot * 8, work.Length);

            param_idx++;
            // param_idx 0 to 29 give records 151 to 180, the range get_wep_param reads.
            app.scr_hensu[2015 + slot] = (short)(((param_idx + 150) & 0xff) << 8 | ((h - 90) & 0xff));
            chr = slot;
        }

        return chr;
    }

    /// <summary>
    /// Fills have_item_list, in code order, with each code 90 to 169 whose item_shop_tbl entry
    /// shares a bit with shop_id, and sets have_item_list_max to their count.
    /// </summary>
    private void shop_wep_list_init(GameLib app, int shop_id)
    {
        int i;

        app.have_item_list_max = 0;
        for (i = 0; i < 80; i++) 
        {
            if ((item_shop_tbl[90+i] & shop_id) != 0)
            {
                app.have_item_list[app.have_item_list_max++] = (short)(90+i);
            }
        }
    }

    /// <summary>
    /// Restocks eight shops, shop i using bit 1 &lt;&lt; i, with three random weapons each through
    /// btl_wep_get, tagged -(i * 3 + j + 1), which runs from -1 to -24. It then zeroes the ten
    /// values from 4320.
    /// </summary>
    private void shop_random_wep_reset(GameLib app)
    {
        int chr;
        int i,j;
        int item;

        for (i = 0; i < 8; i++)
        {
            chr = app.scr_hensu[899];

            // The level value at 899 is capped at i * 15 for each shop, and that cap at 100: shop
            // 2 caps at 30, and shop 7 at 100 instead of 105.
            item = i * 15;
            if (item > 100)
            {
                item = 100;
            }

            if (chr > item)
            {
                chr = item;
            }

            shop_wep_list_init(app, 1 << i);
            for (j = 0; j < 3; j++)
            {
                // srnd modulo have_item_list_max picks among the codes shop_wep_list_init just
                // listed, so each shop needs at least one eligible weapon.
                btl_wep_get(app, app.have_item_list[srnd(app) % app.have_item_list_max], chr, 1, (i * 3 + j + 1) * -1, 0);
            }
        }

        chr = 0;
        for (i = 0; i < 10; i++)
        {
            app.scr_hensu[4320 + chr] = 0;
			chr++;
        }
    }


    /// <summary>
    /// Removes the owned entry at list_idx and closes the gap; a negative index or an already empty
    /// entry changes nothing. Mode 0 also frees the entry's record, setting word 0 to -1 and the
    /// other seven words to 0; other modes leave the record untouched.
    /// </summary>
    private void del_have_wep_item(GameLib app, int list_idx, int mode)
    {
        int i, w, temp;

        if (list_idx < 0 || app.scr_hensu[1865 + list_idx] == -1)
        {
            //エラー
        }
        else
        {
            if (mode == 0)
            {
                int dat_idx = (short)((app.scr_hensu[1865 + list_idx] >> 8) & 0xff) - 1;
                dat_idx *= 8;
                // Only record numbers 1 to 150 are freed, that is, byte offsets 0 to 1192.
                if (dat_idx >= 0 && dat_idx < 60 * 20)
                {
                    app.scr_hensu[2045 + dat_idx] = -1;
                    for (i = 1; i < 8; i++)
                    {
                        app.scr_hensu[2045 + dat_idx + i] = 0;
                    }
                }
            }

            app.scr_hensu[1865 + list_idx] = -1;

            // Each empty position swaps with the next filled one after it, keeping order: [A, -1,
            // B, C] becomes [A, B, -1, C] and then [A, B, C, -1].
            for (i = list_idx; i < 150; i++)
            {
                if (app.scr_hensu[1865 + i] == -1)
                {
                    for (w = i + 1; w < 150; w++)
                    {
                        if (app.scr_hensu[1865 + w] != -1)
                        {
                            temp = app.scr_hensu[1865 + i];
                            app.scr_hensu[1865 + i] = app.scr_hensu[1865 + w];
                            app.scr_hensu[1865 + w] = (short)temp;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Two-step delete. Mode 0 empties the entry and frees its record as del_have_wep_item does,
    /// but leaves a gap; any other mode ignores list_idx and compacts the whole list. Several mode
    /// 0 calls need one compacting call afterwards before code that stops at the first -1, such as
    /// get_have_wep_list_top, reads the list.
    /// </summary>
    private void del_have_wep_item_list(GameLib app, int list_idx, int mode)
    {
        int i, w, temp;

        if (mode == 0)
        {

            if (list_idx >= 0 && app.scr_hensu[1865 + list_idx] != -1)
            {
                int dat_idx = (short)((app.scr_hensu[1865 + list_idx] >> 8) & 0xff) - 1;
                dat_idx *= 8;
                if (dat_idx >= 0 && dat_idx < 60 * 20)
                {
                    app.scr_hensu[2045 + dat_idx] = -1;
                    for (i = 1; i < 8; i++)
                    {
                        app.scr_hensu[2045 + dat_idx + i] = 0;
                    }
                }

                app.scr_hensu[1865 + list_idx] = -1;
            }

        }
        else
        {
            for (i = 0; i < 150; i++)
            {
                if (app.scr_hensu[1865 + i] == -1)
                {
                    for (w = i + 1; w < 150; w++)
                    {
                        if (app.scr_hensu[1865 + w] != -1)
                        {
                            temp = app.scr_hensu[1865 + i];
                            app.scr_hensu[1865 + i] = app.scr_hensu[1865 + w];
                            app.scr_hensu[1865 + w] = (short)temp;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the main font to size 20 and the colour to white, or to grey 0x949494 when rgb equals
    /// KEY_DIR_ANA_ALL, then walks up to four type fields of record param_idx. The walk stops at
    /// type 21, and outside mode 2 also at the first type of 0 or less. Positions step 66 pixels in
    /// mode 0 and 170 in other modes. setFont's return value is kept so the previous font and
    /// colour can be restored at the end.
    /// </summary>
    private void wep_option_draw(GameLib app, int x, int y, int param_idx, int mode, int rgb = 100)
    {
        int i, val;
        int xx = 0, parts, offset_y;
        int[] tutu_offset_y = { 78, 166, 166,166,78};
        bool pase = false;
        int font, col;

        font = setFont(GAME_FONT.MAIN, 20);
        col = shared_data.now_col;
        __setColor(app, 0xffffff);
        if(rgb == KEY_DIR_ANA_ALL){
            __setColor(app, 0x949494);
        }

        parts = font_size/2;

        for (i = 0; i < 4; i++)
        {
            val = get_wep_param(app, param_idx, 10 + i);

            if (mode == 2 || val > 0)
            {
                if (val == 21)
                {
                    break;
                }

                if (mode == 0)
                {
                    xx = x + 66 * i;
                    offset_y = y;
                }
                else
                {
                    xx = x + 170 * i; 
                    offset_y  = y;

                }
            }
            else
            {
                break;
            }

        }



        __setColor(app, col);
        setFont(GAME_FONT.MAIN, font);
    }



    /// <summary>
    /// Puts every occupied owned position, including any after a gap, into shop_item_list with
    /// price 0, counts them in mnuMax, and sorts them with wep_sort_list with no leading equipped
    /// entries.
    /// </summary>
    private void wep_list_set2(GameLib app, int chr, int sel_list_idx, int mode)
    {
        int i, w, h;
        int chr_wep_num = 0;

        app.mnuMax = 0;

        for (i = 0; i < 150; i++)
        {
            if (app.scr_hensu[1865 + i] != -1)
            {
                h = (short)(app.scr_hensu[1865 + i] & 0xff) + 90;
                app.shop_price_list[app.mnuMax] = 0;
                app.shop_item_list[app.mnuMax++] = (short)i;
            }
        }

        wep_sort_list(app, app.shop_item_list,chr_wep_num, app.mnuMax);
    }


    /// <summary>
    /// Builds have_item_list for character chr. Mode 0 first adds the equipped weapons as 180 + chr
    /// and 185 + chr, when their code is valid and the gate in soubi_wep_chk_tbl[chr] is absent or
    /// reached. It then adds owned entries whose item_dat_tbl[code][3] has bit chr set. Mode 1
    /// takes all owned entries and also copies them into the shop lists. chr_wep_num tells
    /// wep_sort_list how many equipped entries lead the list.
    /// </summary>
    private void wep_list_set(GameLib app, int chr, int mode=0)
    {
        int i, h;
        int chr_wep_num = 0;

        app.have_item_list_max = 0;

        if (mode == 1)
        {		//武器屋モード
            app.mnuMax = 0;
        }
        if (mode == 0)
        {
            if (app.scr_hensu[675 + chr] >= 90 && app.scr_hensu[675 + chr] < 170)
            {
                //装備している武器の開閉判定チェック
                if (soubi_wep_chk_tbl[chr][0] == 0 || app.scr_hensu[soubi_wep_chk_tbl[chr][0]] >= soubi_wep_chk_tbl[chr][1])
                {
                    app.have_item_list[app.have_item_list_max++] = (short)(180 + chr);		//装備している武器
                    chr_wep_num = 1;
                }
            }

            if (app.scr_hensu[985 + chr] >= 90 && app.scr_hensu[985 + chr] < 170)
            {
                //装備している武器の開閉判定チェック
                if (soubi_wep_chk_tbl[chr][0] == 0 || app.scr_hensu[soubi_wep_chk_tbl[chr][0]] >= soubi_wep_chk_tbl[chr][1])
                {
                    app.have_item_list[app.have_item_list_max++] = (short)(185 + chr);		//装備している武器
                    chr_wep_num++;
                }
            }

        }


        for (i = 0; i < 150; i++)
        {
            if (app.scr_hensu[1865 + i] != -1)
            {
                h = (short)((app.scr_hensu[1865 + i]) & 0xff) + 90;
                if ((item_dat_tbl[h][3] & 1 << chr) != 0 || mode == 1)
                {
                    app.have_item_list[app.have_item_list_max++] = (short)i;
                    if (mode == 1)
                    {
                        app.shop_item_list[app.mnuMax] = (short)i;
                        app.shop_price_list[app.mnuMax] = 0;
                        app.shop_buy_num_list[app.mnuMax] = 0;
                        // Six times the record strength plus wep_add_exp_rate for the code, at
                        // least 1: strength 4 with rate 10 gives 34, and a weapon with no record
                        // gives 10.
                        app.custom_exp_list[app.mnuMax] = get_have_wep_atk(app, i, 2) * 6 + wep_add_exp_rate[h - 90];	//売却経験値
                        if(app.custom_exp_list[app.mnuMax] <= 0){
							app.custom_exp_list[app.mnuMax] = 1;
						}
                        app.mnuMax++;
                    }
                }
            }
        }

        wep_sort_list(app, app.have_item_list, chr_wep_num, app.have_item_list_max);
    }

    /// <summary>
    /// Level from which next_para_exp_get returns 0: 998 for stat 0, 99 for every other stat.
    /// </summary>
    private int next_para_lv_max(int para_idx)
    {
        int ret = 99;		

        if (para_idx == 0)
        {
            ret = 998;
        }

        return ret;
    }

    /// <summary>
    /// Cap on a stat's value: 99999 for stat 0, 999 for every other.
    /// </summary>
    private int max_para_get(int para_idx)
    {
        int ret = 999;		

        if (para_idx == 0)
        {
            ret = 99999;
        }

        return ret;
    }

    /// <summary>
    /// Maps stat 0 to 0 and stat n to n + 1, skipping 1: stat 1 gives 2 and stat 3 gives 4.
    /// </summary>
    private int param_idx_get(int para_idx)
    {
        int ret = para_idx;		

        if (para_idx != 0)
        {
            ret = 2 + (para_idx - 1);
        }

        return ret;
    }

    /// <summary>
    /// Bonus for paramLv levels, 60 per level for stat 0 and 4 for others, so level 5 gives 300 or
    /// 20.
    /// </summary>
    private int param_add_dat_get(int para_idx, int paramLv)
    {
        int ret = paramLv*4;		

        if (para_idx == 0)
        {
            ret = paramLv*60;
        }

        return ret;
    }

    /// <summary>
    /// Experience stat para_idx needs to rise from its level at 3489 + para_idx plus add_lv. Below
    /// 99 it reads param_up_next_exp, from 99 up to next_para_lv_max it is 999, and from there on 0
    /// marks that no level is left. Stat 0 is capped at 200: level 30 reads 310 and returns 200,
    /// and level 150 also returns 200, while stat 1 at level 99 returns 0.
    /// </summary>
    private int next_para_exp_get(GameLib app, int para_idx, int add_lv = 0)
    {
        int ret;
        int next_lv_max = next_para_lv_max(para_idx);

        if (app.scr_hensu[3489 + para_idx] + add_lv < 99)
        {
            ret = param_up_next_exp[app.scr_hensu[3489 + para_idx] + add_lv];
        }
        else if (app.scr_hensu[3489 + para_idx] + add_lv < next_lv_max)
        {
            ret = 999;
        }
        else
        {
            ret = 0;
        }

        if (ret != 0 && para_idx == 0 && ret > 200)
        {
            ret = 200;
        }
        return ret;
    }

}
