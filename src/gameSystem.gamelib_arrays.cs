/*
 * Holds the working state of GameLib as public fields, nearly all of them fixed-length arrays
 * created by field initializers each time a GameLib instance is constructed. The class body
 * declares no methods, so any code holding the instance reads and writes these arrays directly,
 * with nothing checking the values. Many groups share a length, such as 12, 190, 120, 16, 256 or
 * 3000, so an index that is valid in one array of a group is valid in each of its siblings.
 * Numeric elements start at zero, bool elements at false and reference elements at null, except
 * where an initializer fills them. Jagged arrays get only their outer level, so their rows must be
 * assigned before use, while rectangular [,] arrays are fully allocated at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Text;

public partial class gameSystem : MonoBehaviour
{
    public partial class GameLib
    {
        /// <summary>
        /// Both strings start null. Only dia_sub_str, a_msg and the scalar string fields below are
        /// filled at construction.
        /// </summary>
        public string[] soft_label = new string[2];
        /// <summary>
        /// Two-element sbyte arrays. Any value stored here must lie in -128..127, and index 2 or
        /// higher throws IndexOutOfRangeException.
        /// </summary>
        public sbyte[] menu_return = new sbyte[2];
        public sbyte[] menu_end = new sbyte[2];
        public sbyte[] c_menu_return = new sbyte[2];
        /// <summary>
        /// Two hundred flags, all false when the instance is built. Valid indices run from 0 to
        /// 199.
        /// </summary>
        public bool[] texture_load_flg = new bool[200];
        /// <summary>
        /// Unlike now_scr_msg and the other string arrays, this one is filled with five empty
        /// strings up front. Reading any of its entries before an assignment yields "" rather than
        /// null.
        /// </summary>
        public string[] dia_sub_str = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        /// <summary>
        /// now_scr_msg and save_now_scr_msg both have five entries, so copying one into the other
        /// element by element fits exactly. Their entries start null.
        /// </summary>
        public string[] now_scr_msg = new string[5];
        public string[] save_now_scr_msg = new string[5];
        /// <summary>
        /// scr_keep_msg, scr_keep_msg_code_flg and scr_keep_name_idx all hold 150 entries.
        /// scr_keep_msg_line and scr_msg_draw_flg hold only 5, matching now_scr_msg instead.
        /// </summary>
        public string[] scr_keep_msg = new string[150];
        public int[] scr_keep_msg_code_flg = new int[150];
        public int[] scr_keep_msg_line = new int[5];
        public short[] scr_keep_name_idx = new short[150];
        public int[] scr_msg_draw_flg = new int[5];
        /// <summary>
        /// A flat buffer of 356 signed bytes. Each element holds -128..127, so a value such as 200
        /// would not fit without a cast that wraps it to -56.
        /// </summary>
        public sbyte[] sys_save = new sbyte[356];
        /// <summary>
        /// Three shorts that start at zero.
        /// </summary>
        public short[] menu_save_otomo_img_keep = new short[3];
        /// <summary>
        /// This and the btl_chr_* arrays that follow mostly have 12 entries, so a slot index must
        /// stay within 0..11. The enemy-side tables such as btl_emy_lv and btl_emy_no have only 4,
        /// and the btl_ply_zoku and keep_chr_* tables have 6, so an index valid in the 12-entry
        /// arrays can overflow those.
        /// </summary>
        public short[] btl_act_que_tbl = new short[12];
        public short[] btl_chr_pos = new short[12];
        public short[] btl_chr_area = new short[12];
        public short[] btl_chr_down_x = new short[12];
        public short[] btl_chr_down_y = new short[12];
        public short[] btl_chr_cen_x = new short[12];
        public short[] btl_chr_cen_y = new short[12];
        public short[] btl_chr_cen_xd = new short[12];
        /// <summary>
        /// map_emy_data, map_ex_data, map_ex2_data and map_ex_data_hit each get 256 null row
        /// references, and every row must be created before it is indexed. map_data, map_data_put,
        /// map_atr_cnt and map_dat_height further down share the same outer length of 256.
        /// </summary>
        public sbyte[][] map_emy_data = new sbyte[256][];
        public short[][] map_ex_data = new short[256][];
        public short[][] map_ex2_data = new short[256][];
        public short[][] map_ex_data_hit = new short[256][];
        /// <summary>
        /// The v2_scr_* and v2_mini_scr_* fields are two-element int arrays, so each holds a pair
        /// of values indexed 0 and 1. Their counterparts v2_scr_now_*, v2_add_scr_* and
        /// v2_old_scr_* further down follow the same two-element shape.
        /// </summary>
        public int[] v2_scr_x = new int[2];
        public int[] v2_scr_y = new int[2];
        public int[] v2_scr_min_x = new int[2];
        public int[] v2_scr_min_y = new int[2];
        public int[] v2_scr_max_x = new int[2];
        public int[] v2_scr_max_y = new int[2];
        public int[] v2_scr_put_size_x = new int[2];
        public int[] v2_scr_put_size_y = new int[2];
        public int[] v2_scr_ofs_x = new int[2];
        public int[] v2_scr_ofs_y = new int[2];
        public int[] v2_scr_put_dot_size_x = new int[2];
        public int[] v2_scr_put_dot_size_y = new int[2];
        public int[] v2_mini_scr_x = new int[2];
        public int[] v2_mini_scr_y = new int[2];
        public int[] v2_mini_scr_put_size_x = new int[2];
        public int[] v2_mini_scr_put_size_y = new int[2];
        public int[] v2_mini_scr_put_dot_size_x = new int[2];
        public int[] v2_mini_scr_put_dot_size_y = new int[2];
        /// <summary>
        /// Fifty null row references. Each row needs its own allocation before use.
        /// </summary>
        public short[][] scr_stop = new short[50][];
        /// <summary>
        /// Four strings that start null.
        /// </summary>
        public string[] any_str = new string[4];
        /// <summary>
        /// These three scalar strings start as empty strings, not null.
        /// </summary>
        public string diaStr = string.Empty;
        public string diaSubStr = string.Empty;
        public string diaTtlStr = string.Empty;
        /// <summary>
        /// all_ptn holds 6572 shorts, exactly four times the 1643 entries of all_idx. Both start
        /// zeroed.
        /// </summary>
        public short[] all_ptn = new short[6572];
        public short[] all_idx = new short[1643];
        public sbyte[] img_type_tbl = new sbyte[70];
        /// <summary>
        /// 1200 signed bytes, each limited to -128..127.
        /// </summary>
        public sbyte[] resDat = new sbyte[1200];
        /// <summary>
        /// efe_draw_slide_x and efe_draw_slide_spd share a length of 32.
        /// </summary>
        public short[] efe_draw_slide_x = new short[32];
        public short[] efe_draw_slide_spd = new short[32];
        /// <summary>
        /// mov_yuka_x, mov_yuka_y and mov_yuka_chk_chr share a length of two.
        /// </summary>
        public short[] mov_yuka_x = new short[2];
        public short[] mov_yuka_y = new short[2];
        public short[] mov_yuka_chk_chr = new short[2];
        public sbyte[] trwWlk = new sbyte[2];
        /// <summary>
        /// The largest buffer in the class: 524288 sbytes, which is 512 KiB, allocated for every
        /// GameLib instance whether or not it is used.
        /// </summary>
        public sbyte[] any_buff = new sbyte[524288];
        /// <summary>
        /// The three shop lists share a length of 450, as do have_item_list and menu_one_page_data.
        /// Prices are int rather than short, so a price above 32767 still fits here but not in the
        /// short lists beside it.
        /// </summary>
        public short[] shop_item_list = new short[450];
        public int[] shop_price_list = new int[450];
        public short[] shop_buy_num_list = new short[450];
        /// <summary>
        /// A rectangular 23 by 3 table of 69 sbytes, all allocated now. btl_obj_ani_req has the
        /// same first dimension of 23.
        /// </summary>
        public sbyte[,] chr_ani_end_req = new sbyte[23, 3];
        public gameSystem.ObjAniReq[] btl_obj_ani_req = new gameSystem.ObjAniReq[23];
        /// <summary>
        /// The three item lists have 450, 150 and 50 entries respectively. An index valid for the
        /// first can overflow the other two.
        /// </summary>
        public short[] have_item_list = new short[450];
        public short[] have_item_list2 = new short[150];
        public short[] have_item_list3 = new short[50];
        /// <summary>
        /// 102 null row references. Rows are created before use.
        /// </summary>
        public sbyte[][] map_worp = new sbyte[102][];
        /// <summary>
        /// 680 shorts, each in -32768..32767.
        /// </summary>
        public short[] tmp_hensu = new short[680];
        /// <summary>
        /// sav_tmp_dat and sav_tmp_dat_name both have five outer entries, so the same outer index
        /// addresses a data row and its matching name row. Both start with null rows.
        /// </summary>
        public short[][] sav_tmp_dat = new short[5][];
        public string[][] sav_tmp_dat_name = new string[5][];
        /// <summary>
        /// The length is read from gameSystem.skill_name_tbl when the instance is constructed and
        /// stays fixed afterward. If that table later changes size, this array is not resized. If
        /// the table is null at that moment, construction throws.
        /// </summary>
        public short[] bh_item_list = new short[gameSystem.skill_name_tbl.Length];
        public sbyte[] auto_brain_hosei_chk = new sbyte[6];
        public sbyte[] brain_action_time = new sbyte[6];
        public short[] btbg_act_koma = new short[30];
        public string[] ply_name_tbl = new string[8];
        /// <summary>
        /// A 4 by 14 rectangular sbyte table of 56 entries, all allocated now.
        /// </summary>
        public sbyte[,] job_brain_tbl = new sbyte[4, 14];
        public sbyte[] sort_chr_tbl = new sbyte[6];
        public short[] input_name = new short[18];
        public sbyte[][] map_item_max_keep_tbl = new sbyte[4][];
        public sbyte[] tbox_map_idx_tbl = new sbyte[32];
        public short[] btl_emy_lv = new short[4];
        /// <summary>
        /// The monster_dat_tbl field has four null rows, while monster_dat_tbl_uni is a flat array
        /// of 21 ints.
        /// </summary>
        public int[][] monster_dat_tbl = new int[4][];
        public int[] monster_dat_tbl_uni = new int[21];
        public short[] now_monster_group_tbl = new short[4];
        /// <summary>
        /// A rectangular 4 by 3 table. The kp_* and *_kp tables below use the same 4 by 3 shape,
        /// giving three values for each of four entries.
        /// </summary>
        public short[,] now_monster_group_keep_tbl = new short[4, 3];
        public int[] efe_para_fix = new int[4];
        public int[] e_pos = new int[2];
        public short[,] main_koudou_data = new short[2, 6];
        /// <summary>
        /// 300 null row references. Each row is filled in separately.
        /// </summary>
        public short[][] _tex_size = new short[300][];
        /// <summary>
        /// srnd_x, srnd_y, srnd_z and srnd_w are each two 64-bit longs that start at zero.
        /// </summary>
        public long[] srnd_x = new long[2];
        public long[] srnd_y = new long[2];
        public long[] srnd_z = new long[2];
        public long[] srnd_w = new long[2];
        /// <summary>
        /// Three Animator references that start null. y_anime_type, y_joy_off_time and
        /// farm_yend_efe_wait share the same length of three, and as byte arrays they hold 0..255.
        /// </summary>
        public Animator[] y_anime = new Animator[3];
        public byte[] y_anime_type = new byte[3];
        public byte[] y_joy_off_time = new byte[3];
        public byte[] farm_yend_efe_wait = new byte[3];
        /// <summary>
        /// The getItem group has 30 entries in each of its five arrays, so one index reaches all
        /// five.
        /// </summary>
        public short[] getItem = new short[30];
        public short[] getItemEmyLv = new short[30];
        public short[] getItemRareLv = new short[30];
        public short[] getItemWepOfs = new short[30];
        public short[] getWepSetIdx = new short[30];
        public short[] image_ptn = new short[114];
        /// <summary>
        /// keep_wep_tbl, keep_amr_tbl, keep_ace_tbl, keep_ace2_tbl and keep_ace3_tbl each hold four
        /// shorts.
        /// </summary>
        public short[] keep_wep_tbl = new short[4];
        public short[] keep_amr_tbl = new short[4];
        public short[] keep_ace_tbl = new short[4];
        public short[] keep_ace2_tbl = new short[4];
        public short[] keep_ace3_tbl = new short[4];
        public int[] ret_btl_pha = new int[8];
        public int[] keep_death_hp = new int[4];
        /// <summary>
        /// 100 null int rows.
        /// </summary>
        public int[][] draw_2d_req_efe_tbl = new int[100][];
        public short[] steal_item_no = new short[16];
        public short[] atk_nakama_idx = new short[1];
        public short[] btl_emy_no = new short[4];
        public short[] takara_spd = new short[4];
        /// <summary>
        /// takara_item_idx is 4 by 2. Its _kp and _kp2 copies are 4 by 3, as is takara_kara_flg_kp
        /// next to the flat four-entry takara_kara_flg.
        /// </summary>
        public short[,] takara_item_idx = new short[4, 2];
        public short[,] takara_item_idx_kp = new short[4, 3];
        public short[,] takara_item_idx_kp2 = new short[4, 3];
        public bool[] takara_kara_flg = new bool[4];
        public bool[,] takara_kara_flg_kp = new bool[4, 3];
        /// <summary>
        /// A 12 by 3 table beside the flat 12-entry btl_chr_flg3, giving three int values for each
        /// of the 12 slots.
        /// </summary>
        public int[,] kp_btl_chr_flg3 = new int[12, 3];
        /// <summary>
        /// btl_get_skill and btl_get_skill_idx each have six null rows.
        /// </summary>
        public short[][] btl_get_skill = new short[6][];
        public short[][] btl_get_skill_idx = new short[6][];
        /// <summary>
        /// menu_chart_mode, menu_chart_cnt and tboxAkiSelect start at -1 rather than zero, and
        /// chartWait starts at 5.
        /// </summary>
        public int menu_chart_mode = -1;
        public int menu_chart_cnt = -1;
        public int chartWait = 5;
        public int tboxAkiSelect = -1;
        public short[] mon_set_area_tbl = new short[4];
        public short[,] kp_mon_set_area_tbl = new short[4, 3];
        public short[] rand_mag_dat = new short[2];
        public sbyte[] req_sound = new sbyte[2];
        /// <summary>
        /// lvup_cnt, lvup_ani, nakama_lvup_cnt, nakama_lvup_ani and btl_mon_ev_cnt each have four
        /// null rows.
        /// </summary>
        public sbyte[][] lvup_cnt = new sbyte[4][];
        public sbyte[][] lvup_ani = new sbyte[4][];
        public sbyte[][] nakama_lvup_cnt = new sbyte[4][];
        public sbyte[][] nakama_lvup_ani = new sbyte[4][];
        public sbyte[] get_skill_tbl_idx = new sbyte[6];
        public sbyte[][] btl_mon_ev_cnt = new sbyte[4][];
        /// <summary>
        /// Three-level jagged array: only 3000 null references are allocated here. Each of those
        /// entries and each of their inner entries must be created before a value can be stored at
        /// the innermost level.
        /// </summary>
        public sbyte[][][] btl_dam_moji = new sbyte[3000][][];
        public short[] count_atk_chr = new short[12];
        public short[] count_atk_skl = new short[12];
        public sbyte[] active_taiki = new sbyte[12];
        public sbyte[] btl_emy_atk_tag = new sbyte[4];
        public short[] keep_chr_narabi = new short[6];
        public sbyte[] keep_chr_tairetu = new sbyte[6];
        public bool[] btl_wbreak_use = new bool[6];
        public sbyte[] stat_icon_draw_time = new sbyte[4];
        public bool[] exp_up_item_use = new bool[3];
        public bool[] gold_up_item_use = new bool[3];
        public bool[] fa_tuika_dam_flg = new bool[6];
        public bool[,] fa_tuika_dam_flg2 = new bool[4, 4];
        public bool[] tuigeki_chk_flg = new bool[12];
        /// <summary>
        /// steal_end_chk and btl_mon_ev_chk each have four null bool rows.
        /// </summary>
        public bool[][] steal_end_chk = new bool[4][];
        public bool[][] btl_mon_ev_chk = new bool[4][];
        public bool[] death_dam_req_flg = new bool[6];
        public bool[] action_two_flg = new bool[12];
        public bool[] buki_kouka_chk_flg = new bool[12];
        public bool[] dam_bar_write_flg = new bool[4];
        public bool[] dam_tenmetu_flg = new bool[4];
        public sbyte[] tag_lock_idx = new sbyte[4];
        /// <summary>
        /// steal_msg and steal_wep_set_idx share steal_item_no's length of 16.
        /// </summary>
        public string[] steal_msg = new string[16];
        public short[] steal_wep_set_idx = new short[16];
        /// <summary>
        /// HP and SP values here and in the *_write and *_max arrays are ints, so they are not
        /// limited to the short range used by the stat arrays below.
        /// </summary>
        public int[] btl_chr_hp = new int[12];
        public int[] btl_chr_hp_write = new int[12];
        public int[] btl_chr_hp_max = new int[12];
        public int[] btl_chr_sp = new int[12];
        public int[] btl_chr_sp_max = new int[12];
        public int[] btl_chr_sp_write = new int[12];
        public int[] btl_chr_bp_write = new int[12];
        public sbyte[] btl_chr_rbullet = new sbyte[12];
        public sbyte[] btl_chr_write_rbullet = new sbyte[12];
        public sbyte[] btl_chr_write_rbullet_wait = new sbyte[12];
        public int[] btl_chr_flg = new int[12];
        public int[] btl_chr_flg2 = new int[12];
        public int[] btl_chr_flg3 = new int[12];
        /// <summary>
        /// dam_keep_tbl uses 64-bit longs for each of the 12 slots, wider than the int HP arrays.
        /// </summary>
        public long[] dam_keep_tbl = new long[12];
        /// <summary>
        /// From here through btl_chr_agl_keep the stat arrays are shorts, limited to -32768..32767.
        /// A sum of two values near 20000 overflows if it is stored back without range handling.
        /// </summary>
        public short[] btl_chr_str = new short[12];
        public short[] btl_chr_atk2 = new short[12];
        public short[] btl_chr_def = new short[12];
        public short[] btl_chr_def2 = new short[12];
        public short[] btl_chr_mnd = new short[12];
        public short[] btl_chr_mnd2 = new short[12];
        public short[] btl_chr_mdef = new short[12];
        public short[] btl_chr_mdef2 = new short[12];
        public short[] btl_chr_agl = new short[12];
        public short[] btl_chr_agl2 = new short[12];
        public int[] btl_chr_stat = new int[12];
        public short[] btl_chr_size = new short[12];
        public short[] btl_chr_turn = new short[12];
        public short[] btl_chr_skill = new short[12];
        public short[] btl_chr_img_no = new short[12];
        public short[] btl_chr_col_no = new short[12];
        public short[] btl_chr_add_str = new short[12];
        public short[] btl_chr_add_def = new short[12];
        public short[] btl_chr_add_agl = new short[12];
        public short[] btl_chr_add_mnd = new short[12];
        public short[] btl_chr_add_mdef = new short[12];
        public short[] btl_chr_add_str2 = new short[12];
        public short[] btl_chr_add_def2 = new short[12];
        public short[] btl_chr_add_agl2 = new short[12];
        public short[] btl_chr_add_mnd2 = new short[12];
        public short[] btl_chr_add_mdef2 = new short[12];
        public short[] btl_chr_str_keep = new short[12];
        public short[] btl_chr_def_keep = new short[12];
        public short[] btl_chr_mnd_keep = new short[12];
        public short[] btl_chr_mdef_keep = new short[12];
        public short[] btl_chr_agl_keep = new short[12];
        public short[] btl_chr_width = new short[12];
        public short[] btl_chr_height = new short[12];
        /// <summary>
        /// These float arrays start at 0.0. In the [12,3] scale tables every component of an
        /// unassigned slot reads as 0, not 1.
        /// </summary>
        public float[] btl_chr_pos_ofsz = new float[12];
        public short[] btl_chr_alpha = new short[12];
        public float[] btl_chr_alpha_now = new float[12];
        public float[,] btl_chr_col = new float[12, 3];
        public float[,] btl_chr_scale = new float[12, 3];
        public float[,] btl_nakama_scale = new float[12, 3];
        public float[,] btl_chr_scale_kp = new float[12, 3];
        /// <summary>
        /// btl_tame_hp_write, btl_tame_hp_max and btl_tame_skill each have four entries.
        /// </summary>
        public int[] btl_tame_hp_write = new int[4];
        public int[] btl_tame_hp_max = new int[4];
        public short[] btl_tame_skill = new short[4];
        /// <summary>
        /// The four GameObject arrays have 8, 4, 12 and 12 entries, all null until objects are
        /// assigned.
        /// </summary>
        public GameObject[] btl_efe_obj_id = new GameObject[8];
        public GameObject[] btl_efe_obj_id_emy = new GameObject[4];
        public GameObject[] btl_efe_obj_id_wb = new GameObject[12];
        public GameObject[] btl_efe_obj_id_ijou = new GameObject[12];
        /// <summary>
        /// btl_chr_stat_counter, btl_stat_chk_start_cnt and btl_stat_chk_max_cnt each have 12 null
        /// rows.
        /// </summary>
        public sbyte[][] btl_chr_stat_counter = new sbyte[12][];
        public sbyte[][] btl_stat_chk_start_cnt = new sbyte[12][];
        public sbyte[][] btl_stat_chk_max_cnt = new sbyte[12][];
        public sbyte[] btl_chr_skill_tag = new sbyte[12];
        public sbyte[] btl_chr_skill_nakama = new sbyte[12];
        public sbyte[] bom_set_nakama_keep = new sbyte[12];
        public sbyte[,] btl_keep_d_count = new sbyte[12, 3];
        public short[] btl_up_damage = new short[12];
        public short[] btl_chr_lv = new short[12];
        public sbyte[] btl_mst_tag_thk = new sbyte[4];
        public sbyte[] btl_ply_zoku = new sbyte[6];
        public sbyte[] btl_mst_zoku = new sbyte[4];
        public sbyte[] btl_mst_skl_tbl_no = new sbyte[4];
        public sbyte[] btl_ref_draw_time = new sbyte[12];
        public sbyte[] skill_fore_use_flg = new sbyte[4];
        public sbyte[] btl_chr_vector = new sbyte[12];
        public short[] over_kill_num = new short[12];
        public sbyte[] renkei_atk_chr_idx = new sbyte[12];
        public sbyte[] skl_count = new sbyte[12];
        public sbyte[] madmaddo_idx = new sbyte[12];
        public sbyte[] kabau_idx = new sbyte[12];
        public bool[] nor_atk_hit_flg = new bool[12];
        public bool[] nor_atk_cri_flg = new bool[12];
        public bool[] renkei_atk_hit_flg = new bool[12];
        public bool[] renkei_atk_clr_flg = new bool[12];
        public short[] kabau_wait_st = new short[12];
        public short[] kabau_wait_add = new short[12];
        public float[] kp_add_mini_ofs_x = new float[12];
        public float[] kp_add_fuyuu_ofs_y = new float[12];
        public short[] use_zoku_tbl = new short[6];
        /// <summary>
        /// The request tables below are rectangular: for example btl_chr_alpha_req is 30 rows of 5
        /// shorts, 150 values allocated now.
        /// </summary>
        public short[,] btl_chr_alpha_req = new short[30, 5];
        public short[,] btl_chr_color_req = new short[30, 7];
        public short[,] btl_chr_trans_req = new short[60, 6];
        /// <summary>
        /// Vector3 is a struct, so all 120 elements start as (0,0,0).
        /// </summary>
        public Vector3[,] btl_chr_trans_reqf = new Vector3[60, 2];
        public short[,] btl_chr_rotate_req = new short[30, 4];
        /// <summary>
        /// Quaternion elements default to (0,0,0,0), not Quaternion.identity. An unassigned entry
        /// is therefore not a valid rotation.
        /// </summary>
        public Quaternion[,] btl_chr_rotate_reqf = new Quaternion[30, 2];
        public short[,] btl_chr_scale_req = new short[30, 6];
        public short[,] btl_chr_scale_req2 = new short[30, 4];
        /// <summary>
        /// This float table has 60 rows, while the short table btl_chr_scale_req2 above has 30.
        /// </summary>
        public Vector3[,] btl_chr_scale_req2f = new Vector3[60, 2];
        /// <summary>
        /// A 6 by 6 float table of 36 values.
        /// </summary>
        public float[,] btl_chr_pos_dat = new float[6, 6];
        public short[] btl_chr_senjyutu_set = new short[6];
        /// <summary>
        /// req_dam_tbl_num, req_dam_tbl and btl_tag_set_tbl share the same 3000-entry outer length
        /// as btl_dam_moji. The rows of req_dam_tbl start null.
        /// </summary>
        public long[] req_dam_tbl_num = new long[3000];
        public short[][] req_dam_tbl = new short[3000][];
        public short[] btl_tag_set_tbl = new short[3000];
        /// <summary>
        /// Four null short rows.
        /// </summary>
        public short[][] btl_emy_skill = new short[4][];
        public sbyte[] btl_chr_death_turn = new sbyte[4];
        public string[] btl_mon_name = new string[4];
        /// <summary>
        /// 64-bit values for each of the 12 slots.
        /// </summary>
        public long[] btl_chr_drain_damage = new long[12];
        public short[] tuigeki_tag_keep = new short[12];
        public bool[] btl_kaihi_flg = new bool[12];
        public bool[] btl_bkaihi_flg = new bool[12];
        public short[] btl_mst_thk = new short[4];
        public int[] btl_act_que_time_cnt = new int[12];
        /// <summary>
        /// keep_act_que_tbl is 12 by 2, while btl_act_que_tbl_back is flat with 12 entries, the
        /// same length as btl_act_que_tbl.
        /// </summary>
        public short[,] keep_act_que_tbl = new short[12, 2];
        public short[] btl_act_que_tbl_back = new short[12];
        public string[] sys_msg = new string[2];
        /// <summary>
        /// These four flag tables are 4 by 3, all false at start.
        /// </summary>
        public bool[,] kp_leader_emy_flg = new bool[4, 3];
        public bool[,] kp_kachin_emy_flg = new bool[4, 3];
        public bool[,] kp_bom_emy_flg = new bool[4, 3];
        public bool[,] kp_big_emy_flg = new bool[4, 3];
        /// <summary>
        /// The move_* group is sized for 16 entries. Per-entry scalars such as move_pos_idx are
        /// flat int arrays, while per-entry sequences such as move_pos_x start as null rows that
        /// must be allocated.
        /// </summary>
        public int[] MoveChr = new int[16];
        public int[] move_pos_idx = new int[16];
        public int[] move_pos_cnt = new int[16];
        public int[] move_lop_flg = new int[16];
        public int[] move_wait_time = new int[16];
        public short[] move_chr_spd_mem = new short[16];
        public short[][] move_pos_x = new short[16][];
        public short[][] move_pos_y = new short[16][];
        public short[][] move_spd = new short[16][];
        public short[][] move_wait = new short[16][];
        public sbyte[][] move_muki = new sbyte[16][];
        public sbyte[][] move_jmp = new sbyte[16][];
        public sbyte[][] move_pyon_cnt = new sbyte[16][];
        public int[][] move_flg_set = new int[16][];
        public int[][] move_flg_clr = new int[16][];
        public sbyte[][] move_pyon_rot = new sbyte[16][];
        public sbyte[][] move_ang = new sbyte[16][];
        public sbyte[][] move_ang_cnt = new sbyte[16][];
        public sbyte[][] move_alpha = new sbyte[16][];
        public sbyte[][] move_alpha_time = new sbyte[16][];
        public sbyte[][] move_pyon_rot_frame = new sbyte[16][];
        public sbyte[][] move_draw_ofx = new sbyte[16][];
        public sbyte[][] move_draw_ofy = new sbyte[16][];
        public sbyte[][] move_blend_add = new sbyte[16][];
        public sbyte[][] move_blend_add_cnt = new sbyte[16][];
        public sbyte[][] move_blend_add_time = new sbyte[16][];
        public int[][] move_pos_z = new int[16][];
        public int[][] move_zspd = new int[16][];
        public int[] move_alpha_obj = new int[16];
        public int[] move_alpha_now = new int[16];
        public int[] move_alpha_spd = new int[16];
        public sbyte[] move_blend_add_base = new sbyte[16];
        public int[] move_blend_add_cnt_max = new int[16];
        public int[] move_blend_add_cnt_now = new int[16];
        public int[] move_blend_add_spd = new int[16];
        /// <summary>
        /// The wk_move_* work arrays have 20 entries, not 16. A full 20-entry work sequence copied
        /// into one move_* row needs a row of at least 20 elements.
        /// </summary>
        public short[] wk_move_pos_x = new short[20];
        public short[] wk_move_pos_y = new short[20];
        public short[] wk_move_spd = new short[20];
        public short[] wk_move_wait = new short[20];
        public sbyte[] wk_move_muki = new sbyte[20];
        public sbyte[] wk_move_jmp = new sbyte[20];
        public sbyte[] wk_move_pyon_cnt = new sbyte[20];
        public int[] wk_move_flg_set = new int[20];
        public int[] wk_move_flg_clr = new int[20];
        public sbyte[] wk_move_pyon_rot = new sbyte[20];
        /// <summary>
        /// move_pru_cnt follows the same 16-entry jagged layout as the other move_* rows, with
        /// wk_move_pru_cnt at 20.
        /// </summary>
        public sbyte[][] move_pru_cnt = new sbyte[16][];
        public sbyte[] wk_move_pru_cnt = new sbyte[20];
        public sbyte[] wk_move_ang = new sbyte[20];
        public sbyte[] wk_move_ang_cnt = new sbyte[20];
        public sbyte[] wk_move_alpha = new sbyte[20];
        public sbyte[] wk_move_alpha_time = new sbyte[20];
        public sbyte[] wk_move_pyon_rot_frame = new sbyte[20];
        public sbyte[] wk_move_draw_ofx = new sbyte[20];
        public sbyte[] wk_move_draw_ofy = new sbyte[20];
        public sbyte[] wk_move_blend_add = new sbyte[20];
        public sbyte[] wk_move_blend_add_cnt = new sbyte[20];
        public sbyte[] wk_move_blend_add_time = new sbyte[20];
        public int[] wk_move_pos_z = new int[20];
        public int[] wk_move_zspd = new int[20];
        /// <summary>
        /// wk_move_kubifuri_cnt, wk_move_kubifuri_wait and wk_move_kubifuri_img are flat 20-entry
        /// arrays. The move_kubifuri_* fields below are 16 null rows.
        /// </summary>
        public short[] wk_move_kubifuri_cnt = new short[20];
        public short[] wk_move_kubifuri_wait = new short[20];
        public short[] wk_move_kubifuri_img = new short[20];
        public short[][] move_kubifuri_cnt = new short[16][];
        public short[][] move_kubifuri_wait = new short[16][];
        public short[][] move_kubifuri_img = new short[16][];
        /// <summary>
        /// wk_scr_gosub and wk_scr_gosub_key share a length of 10.
        /// </summary>
        public int[] wk_scr_gosub = new int[10];
        public int[] wk_scr_gosub_key = new int[10];
        /// <summary>
        /// Each move_*_para field has one more jagged level than its wk_move_*_para partner. For
        /// example move_efe_para is sbyte[16][][] while wk_move_efe_para is sbyte[20][], and
        /// move_fset_para has four levels against three. Every inner level starts null.
        /// </summary>
        public sbyte[][][] move_efe_para = new sbyte[16][][];
        public sbyte[][] wk_move_efe_para = new sbyte[20][];
        public sbyte[][][] move_snd_para = new sbyte[16][][];
        public sbyte[][] wk_move_snd_para = new sbyte[20][];
        public short[][][][] move_fset_para = new short[16][][][];
        public short[][][] wk_move_fset_para = new short[20][][];
        public short[][][][] move_hset_para = new short[16][][][];
        public short[][][] wk_move_hset_para = new short[20][][];
        public short[][][][] move_cmd_para = new short[16][][][];
        public short[][][] wk_move_cmd_para = new short[20][][];
        /// <summary>
        /// move_ptn_num has 16 null rows, and wk_move_ptn_num is a flat array of 20.
        /// </summary>
        public short[][] move_ptn_num = new short[16][];
        public short[] wk_move_ptn_num = new short[20];
        /// <summary>
        /// scr_btl_wait, scr_btl_wait_chr, scr_btl_wait_dat and scr_btl_wait_label share a length
        /// of four.
        /// </summary>
        public short[] scr_btl_wait = new short[4];
        public short[] scr_btl_wait_chr = new short[4];
        public int[] scr_btl_wait_dat = new int[4];
        public int[] scr_btl_wait_label = new int[4];
        public int[] btl_que_chr_pos_ini = new int[12];
        public short[] toki_btl_skl_use_select = new short[12];
        /// <summary>
        /// The gchr_* arrays are sized for 190 entries, from 0 to 189. Coordinates are shorts while
        /// the z values are ints, so the z arrays have a wider range than x and y.
        /// </summary>
        public int[] gchr_atr_size_x = new int[190];
        public int[] gchr_atr_size_y = new int[190];
        public int[] gchr_flg = new int[190];
        public int[] gchr_flg2 = new int[190];
        public short[] gchr_x = new short[190];
        public short[] gchr_y = new short[190];
        public short[] gchr_ofy = new short[190];
        public sbyte[] gchr_ofy_tim = new sbyte[190];
        public int[] gchr_z = new int[190];
        public short[] gchr_old_x = new short[190];
        public short[] gchr_old_y = new short[190];
        public int[] gchr_old_z = new int[190];
        public short[] gchr_object_x = new short[190];
        public short[] gchr_object_y = new short[190];
        public int[] gchr_object_z = new int[190];
        public short[] gchr_bef_x = new short[190];
        public short[] gchr_bef_y = new short[190];
        public int[] gchr_bef_z = new int[190];
        public short[] gchr_add_pru = new short[190];
        public short[] gchr_kubifuri_cnt = new short[190];
        public short[] gchr_kubifuri_wait = new short[190];
        public short[] gchr_kubifuri_ptn = new short[190];
        public sbyte[] gchr_add_pru_cnt = new sbyte[190];
        public sbyte[] gchr_rot_add = new sbyte[190];
        public sbyte[] gchr_rot_muki = new sbyte[190];
        public short[] gchr_image_num = new short[190];
        public sbyte[] gchr_char_type = new sbyte[190];
        public sbyte[] gchr_muki = new sbyte[190];
        public sbyte[] gchr_move_muki = new sbyte[190];
        public sbyte[] gchr_move_type = new sbyte[190];
        public sbyte[] gchr_atr_type = new sbyte[190];
        public sbyte[] gchr_ofs_x = new sbyte[190];
        public sbyte[] gchr_ofs_y = new sbyte[190];
        public short[] gchr_make_x = new short[190];
        public short[] gchr_make_y = new short[190];
        public int[] gchr_make_z = new int[190];
        public short[] gchr_spd = new short[190];
        public sbyte[] gchr_ptn_cnt = new sbyte[190];
        public sbyte[] gchr_make_muki = new sbyte[190];
        public sbyte[] gchr_old_move = new sbyte[190];
        public sbyte[] gchr_think_cnt = new sbyte[190];
        public sbyte[] gchr_act_cnt = new sbyte[190];
        public sbyte[] gchr_muki_chg = new sbyte[190];
        public sbyte[] gchr_eve = new sbyte[190];
        public sbyte[] gchr_fuk = new sbyte[190];
        public sbyte[] gchr_fuk_mode = new sbyte[190];
        public sbyte[] gchr_fuk_move_cnt = new sbyte[190];
        public sbyte[] gchr_fuk_life_time = new sbyte[190];
        public sbyte[] gchr_ang_cnt = new sbyte[190];
        public sbyte[] gchr_ang_idx = new sbyte[190];
        public sbyte[] gchr_ang = new sbyte[190];
        public sbyte[] gchr_make_ang = new sbyte[190];
        public short[] gchr_hp_max = new short[190];
        public short[] gchr_bas_spd = new short[190];
        public sbyte[] gchr_rot_add_frame = new sbyte[190];
        public sbyte[] gchr_rot_add_frame_add = new sbyte[190];
        public int[] gchr_add_z = new int[190];
        public int[] gchr_add_zspd = new int[190];
        public sbyte[] gchr_stp_cnt = new sbyte[190];
        public short[] gchr_hp = new short[190];
        public sbyte[] gchr_spc_type = new sbyte[190];
        public int[] gchr_para1 = new int[190];
        public sbyte[] gchr_blend_add_cnt = new sbyte[190];
        public sbyte[] gchr_blend_add_num = new sbyte[190];
        /// <summary>
        /// The bup* arrays and the face/mouth type arrays that follow all have three entries.
        /// </summary>
        public short[] bupNum = new short[3];
        public short[] bupPosX = new short[3];
        public short[] bupPosY = new short[3];
        public sbyte[] bupOldNum = new sbyte[3];
        public sbyte[] bupImg = new sbyte[3];
        public short[] bupCnt = new short[3];
        public short[] bupChr = new short[3];
        public sbyte[] face_type = new sbyte[3];
        public sbyte[] mouth_type = new sbyte[3];
        public sbyte[] face_sub_type = new sbyte[3];
        public sbyte[] mouth_sub_type = new sbyte[3];
        public sbyte[] tere_type = new sbyte[3];
        /// <summary>
        /// These three byte arrays have two entries each, holding values 0..255.
        /// </summary>
        public byte[] topChaWepTexNo = new byte[2];
        public byte[] topChaWep2TexNo = new byte[2];
        public byte[] topChaBodyTexNo = new byte[2];
        /// <summary>
        /// The worp_* arrays share a length of 120. worp_para gives each entry its own int row, and
        /// those rows start null.
        /// </summary>
        public sbyte[] worp_flg = new sbyte[120];
        public short[] worp_x = new short[120];
        public short[] worp_y = new short[120];
        public int[] worp_atr_size_x = new int[120];
        public int[] worp_atr_size_y = new int[120];
        public sbyte[] worp_image_num = new sbyte[120];
        public sbyte[] worp_muki = new sbyte[120];
        public sbyte[] worp_height = new sbyte[120];
        public sbyte[] worp_para_cnt = new sbyte[120];
        public int[][] worp_para = new int[120][];
        public sbyte[] worp_map_name = new sbyte[120];
        public sbyte[] worp_bit_num = new sbyte[120];
        public int[] worp_target_atr_size_x = new int[120];
        public int[] worp_target_atr_size_y = new int[120];
        public bool[] kibako_open_chr_flg = new bool[4];
        public sbyte[] btl_req_wait_time = new sbyte[12];
        public sbyte[] stan_chk_flg = new sbyte[12];
        public int[] disp_pri_tbl = new int[12];
        public bool[] btl_req_wait_time_chk = new bool[12];
        public short[] center_trans_idx_keep = new short[13];
        public string menu_title = string.Empty;
        /// <summary>
        /// fairy_x through fairy_narabi and the fairy_muki, fairy_disp_muki and fairy_rot_cnt
        /// arrays have three entries. fairy_vec_log, fairy_vec_dis and the fairy_log_* arrays have
        /// four.
        /// </summary>
        public short[] fairy_x = new short[3];
        public short[] fairy_y = new short[3];
        public short[] fairy_obj_x = new short[3];
        public short[] fairy_obj_y = new short[3];
        public short[] fairy_narabi = new short[3];
        public sbyte[] fairy_muki = new sbyte[3];
        public sbyte[] fairy_vec_log = new sbyte[4];
        public int[] fairy_vec_dis = new int[4];
        public sbyte[] fairy_disp_muki = new sbyte[3];
        public sbyte[] fairy_rot_cnt = new sbyte[3];
        public int[] fairy_log_x = new int[4];
        public int[] fairy_log_y = new int[4];
        /// <summary>
        /// makFlgIdx has 190 entries and makWorpIdx 120, matching the gchr_* and worp_* lengths.
        /// makMstIdx, makObjIdx, makMedalIdx and makParDat have 10, 60, 1 and 64.
        /// </summary>
        public int[] makFlgIdx = new int[190];
        public int[] makWorpIdx = new int[120];
        public int[] makMstIdx = new int[10];
        public int[] makObjIdx = new int[60];
        public int[] makMedalIdx = new int[1];
        public int[] makParDat = new int[64];
        /// <summary>
        /// 280000 signed bytes allocated per instance.
        /// </summary>
        public sbyte[] scr_data = new sbyte[280000];
        public int[] scr_label = new int[200];
        /// <summary>
        /// scr_hensu and its mem_hensu, mem_hensu_q and mem_hensu_btl copies all hold 6000 shorts,
        /// and the four flag arrays hold 7000 sbytes each. Because the lengths match, a whole-array
        /// copy between any two of a kind fits exactly. Together they take 48000 and 28000 bytes.
        /// </summary>
        public short[] scr_hensu = new short[6000];
        public short[] mem_hensu = new short[6000];
        public sbyte[] scr_flg = new sbyte[7000];
        public sbyte[] mem_flg = new sbyte[7000];
        public short[] mem_hensu_q = new short[6000];
        public sbyte[] mem_flg_q = new sbyte[7000];
        public short[] mem_hensu_btl = new short[6000];
        public sbyte[] mem_flg_btl = new sbyte[7000];
        /// <summary>
        /// scr_msg, bk_scr_msg and bk_a_msg have four entries, one fewer than now_scr_msg and
        /// a_msg.
        /// </summary>
        public string[] scr_msg = new string[4];
        public string[] bk_scr_msg = new string[4];
        public string[] bk_a_msg = new string[4];
        public int[] ret_idx = new int[8];
        /// <summary>
        /// Four null short rows.
        /// </summary>
        public short[][] uin_posi = new short[4][];
        public string[] rnd_msg_tmp = new string[4];
        public short[] tefe_lock_tbl = new short[200];
        /// <summary>
        /// top_msg_tbl and top_msg both have 30 outer entries. The rows of top_msg_tbl start null,
        /// and top_msg starts with null strings.
        /// </summary>
        public short[][] top_msg_tbl = new short[30][];
        public string[] top_msg = new string[30];
        /// <summary>
        /// world_obj_time is a short array, while world_obj_idx, world_obj_ani_time and
        /// world_obj_ani_idx are byte arrays limited to 0..255, all 20 long.
        /// </summary>
        public short[] world_obj_time = new short[20];
        public byte[] world_obj_idx = new byte[20];
        public byte[] world_obj_ani_time = new byte[20];
        public byte[] world_obj_ani_idx = new byte[20];
        public int[] msg_num = new int[20];
        /// <summary>
        /// The msg_if_jmp_* fields are two-element arrays.
        /// </summary>
        public int[] msg_if_jmp_map = new int[2];
        public int[] msg_if_jmp_lavel = new int[2];
        public int[] msg_if_jmp_x = new int[2];
        public int[] msg_if_jmp_y = new int[2];
        public int[] msg_if_jmp_muki = new int[2];
        public short[] msg_if_jmp_lavel_adr = new short[2];
        public int[] scr_msg_cnt = new int[4];
        public int[] code_put_work = new int[10];
        public string[] code_put_work_str = new string[10];
        public string[] menu_one_page_data = new string[450];
        public sbyte[] area_emy_idx_tbl = new sbyte[9];
        /// <summary>
        /// Unlike every other reference-type array here, a_msg is filled with five separate
        /// StringBuilder objects at construction. Appending to any entry works without a null
        /// check.
        /// </summary>
        public StringBuilder[] a_msg = new StringBuilder[] { new StringBuilder(), new StringBuilder(), new StringBuilder(), new StringBuilder(), new StringBuilder() };
        public sbyte[] opt_sound_chg_flg = new sbyte[3];
        /// <summary>
        /// The map_top_obj_* arrays share a length of 400. map_top_obj_use is sbyte while the
        /// position, speed and time arrays are int.
        /// </summary>
        public sbyte[] map_top_obj_use = new sbyte[400];
        public int[] map_top_obj_x = new int[400];
        public int[] map_top_obj_y = new int[400];
        public int[] map_top_obj_ptn = new int[400];
        public int[] map_top_obj_spdx = new int[400];
        public int[] map_top_obj_spdy = new int[400];
        public int[] map_top_obj_time = new int[400];
        public short[] map_top_obj_alpha = new short[400];
        public short[] map_top_obj_work = new short[400];
        public int[] kakoi_num = new int[5];
        /// <summary>
        /// The kotei_flo_* arrays share a length of 16.
        /// </summary>
        public short[] kotei_flo_num = new short[16];
        public short[] kotei_flo_x = new short[16];
        public short[] kotei_flo_y = new short[16];
        public short[] kotei_flo_sx = new short[16];
        public short[] kotei_flo_sy = new short[16];
        /// <summary>
        /// The top_draw_* fields are two-element arrays, mixing int and short element types.
        /// </summary>
        public int[] top_draw_idx = new int[2];
        public int[] top_draw_x = new int[2];
        public int[] top_draw_y = new int[2];
        public short[] top_draw_pat = new short[2];
        public int[] top_draw_alpha = new int[2];
        public int[] top_draw_rgb_alpha = new int[2];
        public int[] top_draw_kage = new int[2];
        public short[] top_draw_mode = new short[2];
        public short[] top_draw_img_mode = new short[2];
        /// <summary>
        /// kakin_hensuD, kakin_hensuD2 and kakin_hensuD3 each hold 100 shorts, while kakin_hensu
        /// holds only 20.
        /// </summary>
        public short[] kakin_hensuD = new short[100];
        public short[] kakin_hensuD2 = new short[100];
        public short[] keep_msg_game = new short[3];
        /// <summary>
        /// eat_keep_data and que_keep_data are 4 by 2 int tables.
        /// </summary>
        public int[,] eat_keep_data = new int[4, 2];
        public int[,] que_keep_data = new int[4, 2];
        public short[] custom_idx_list = new short[5];
        public short[] slot_param_mode = new short[4];
        public short[] slot_param_lv = new short[4];
        public short[] kakin_hensu = new short[20];
        public int[] custom_exp_list = new int[150];
        public short[] tbox_wep_param = new short[10];
        public int[] efe_pos = new int[3];
        public int[] zoom_ofs = new int[2];
        public bool[] push_button_mode = new bool[5];
        public short[] mst_no_keep_tbl = new short[4];
        public short[] skill_gousei = new short[2];
        public short[] generate_data = new short[21];
        public short[] kakin_hensuD3 = new short[100];
        /// <summary>
        /// renzoku_wep_rare_save and renzoku_wep_idx_save have 11 entries. The two item tables are
        /// 11 by 20, so they hold 220 values each.
        /// </summary>
        public short[] renzoku_wep_rare_save = new short[11];
        public int[] renzoku_wep_idx_save = new int[11];
        public short[,] renzoku_item_no_save = new short[11, 20];
        public short[,] renzoku_item_num_save = new short[11, 20];
        /// <summary>
        /// ticket_hensuD1, ticket_hensu and ticket_hensuD2 each hold 20 sbytes.
        /// </summary>
        public sbyte[] ticket_hensuD1 = new sbyte[20];
        public sbyte[] ticket_hensu = new sbyte[20];
        public string gatya_nakama_str = string.Empty;
        /// <summary>
        /// Eleven flags, the same length as the renzoku_* arrays.
        /// </summary>
        public bool[] gatya_icon_show_flg = new bool[11];
        public short[] zukan_emy_skill = new short[9];
        public sbyte[] ticket_hensuD2 = new sbyte[20];
        /// <summary>
        /// map_data and map_data_put hold int rows, and map_atr_cnt and map_dat_height hold sbyte
        /// rows, all 256 null references at the outer level.
        /// </summary>
        public int[][] map_data = new int[256][];
        public int[][] map_data_put = new int[256][];
        public sbyte[][] map_atr_cnt = new sbyte[256][];
        public sbyte[][] map_dat_height = new sbyte[256][];
        /// <summary>
        /// ply_pos_buf and bk_ply_pos_buf each have 12 null rows.
        /// </summary>
        public short[][] ply_pos_buf = new short[12][];
        public short[][] bk_ply_pos_buf = new short[12][];
        public short[] ply_sub_jmp_pos = new short[6];
        /// <summary>
        /// More per-entry gchr_* and mst_* arrays with the same 190 length as the block above.
        /// gchr_height gives each entry its own sbyte row, and those rows start null.
        /// </summary>
        public int[] gchr_spd_x = new int[190];
        public int[] gchr_spd_y = new int[190];
        public short[] gchr_stat_idx = new short[190];
        public short[] gchr_dmg = new short[190];
        public short[] gchr_dam_acm = new short[190];
        public short[] gchr_str = new short[190];
        public short[] gchr_def = new short[190];
        public short[] gchr_change = new short[190];
        public short[] gchr_wait_cnt = new short[190];
        public short[] mst_mov_par1 = new short[190];
        public short[] mst_mov_par2 = new short[190];
        public short[] gchr_think_val = new short[190];
        public sbyte[] gchr_bur_chr = new sbyte[190];
        public sbyte[] gchr_talk_flg = new sbyte[190];
        public sbyte[] gchr_spc = new sbyte[190];
        public sbyte[] gchr_alpha = new sbyte[190];
        public sbyte[] gchr_think_dat = new sbyte[190];
        public sbyte[] gchr_dam_cnt = new sbyte[190];
        public sbyte[] gchr_mtk_cnt = new sbyte[190];
        public sbyte[] gchr_atk_cnt = new sbyte[190];
        public sbyte[] gchr_out_cnt = new sbyte[190];
        public sbyte[] gchr_dam_sub = new sbyte[190];
        public sbyte[] gchr_weight = new sbyte[190];
        public sbyte[] gchr_dam_atb = new sbyte[190];
        public sbyte[] mst_nxt_stp = new sbyte[190];
        public sbyte[] mst_mov_typ = new sbyte[190];
        public sbyte[] mst_mov_tim = new sbyte[190];
        public sbyte[] gchr_rot_cnt = new sbyte[190];
        public sbyte[][] gchr_height = new sbyte[190][];
        /// <summary>
        /// The ply_fmov_* fields and those through ply_dam are two-element arrays. suberi_key and
        /// chr_ptn_lock hold 64-bit longs.
        /// </summary>
        public int[] ply_fmov_x = new int[2];
        public int[] ply_fmov_y = new int[2];
        public int[] ply_fmov_spd = new int[2];
        public int[] ply_fmov_spd_x = new int[2];
        public int[] ply_fmov_spd_y = new int[2];
        public sbyte[] ply_fmov_muki = new sbyte[2];
        public long[] suberi_key = new long[2];
        public long[] chr_ptn_lock = new long[2];
        public short[] chr_ptn_lock_wait = new short[2];
        public short[] ply_spd_chg = new short[2];
        public short[] ply_dam = new short[2];
        public int[] v2_scr_now_x = new int[2];
        public int[] v2_scr_now_y = new int[2];
        public int[] v2_add_scr_x = new int[2];
        public int[] v2_add_scr_y = new int[2];
        public int[] v2_old_scr_x = new int[2];
        public int[] v2_old_scr_y = new int[2];
        /// <summary>
        /// worp_x_ofs and worp_y_ofs have 120 entries, matching the worp_* block.
        /// </summary>
        public int[] worp_x_ofs = new int[120];
        public int[] worp_y_ofs = new int[120];
        /// <summary>
        /// lift_chr_num and lift_chr_flg share a length of 10, and the gchr_up_disp_* arrays share
        /// 8.
        /// </summary>
        public int[] lift_chr_num = new int[10];
        public int[] lift_chr_flg = new int[10];
        public short[] gchr_up_disp_img = new short[8];
        public short[] gchr_up_disp_pat = new short[8];
        public short[] gchr_up_disp_x = new short[8];
        public short[] gchr_up_disp_y = new short[8];
        public short[] gchr_up_disp_pri = new short[8];
        public short[] gchr_up_disp_alp = new short[8];
        public short[] gchr_up_disp_zom = new short[8];
        public short[] throw_chk_pos = new short[2];
        public short[] ply_efe_zan_x = new short[2];
        public short[] ply_efe_zan_y = new short[2];
        public sbyte[] ply_efe_zan_vec = new sbyte[2];
        public short[] ply_rec_hp = new short[2];
        public short[] ply_rec_mp = new short[2];
        public short[] ply_rec_hpDec = new short[2];
        public short[] ply_rec_mpDec = new short[2];
        public sbyte[] ply_rec_hpCnt = new sbyte[2];
        public sbyte[] ply_rec_mpCnt = new sbyte[2];
        public sbyte[] ply_fsh_hpCnt = new sbyte[2];
        public sbyte[] ply_fsh_mpCnt = new sbyte[2];
        public short[] chr_eve_pos_fall_x = new short[2];
        public short[] chr_eve_pos_fall_y = new short[2];
        public short[] ply_act_mov_pos = new short[6];
        public short[] ply_act_mov_sub = new short[6];
        public int[] oldMapX = new int[2];
        public int[] oldMapY = new int[2];
        /// <summary>
        /// mst_eve_thk, mst_eve_num and mst_eve_pat share a length of 20. The brk_* arrays that
        /// follow share 10.
        /// </summary>
        public sbyte[] mst_eve_thk = new sbyte[20];
        public int[] mst_eve_num = new int[20];
        public int[] mst_eve_pat = new int[20];
        public sbyte[] brk_hit_atr = new sbyte[10];
        public sbyte[] brk_hit_cnt = new sbyte[10];
        public short[] brk_chr_x = new short[10];
        public short[] brk_chr_y = new short[10];
        public sbyte[] ply_slw_efe_cnt = new sbyte[2];
        public int[] ply_slw_cnt = new int[2];
        public short[] ply_rep_pos_flg = new short[2];
        /// <summary>
        /// atrWlk, atrWlkCnt and chgWlk each hold 1500 shorts, indices 0..1499.
        /// </summary>
        public short[] atrWlk = new short[1500];
        public short[] atrWlkCnt = new short[1500];
        public short[] chgWlk = new short[1500];
        /// <summary>
        /// The four draw_*_fall fields are two-element int arrays that start at zero.
        /// </summary>
        public int[] draw_chr_line_fall = new int[2];
        public int[] draw_chr_zoom_fall = new int[2];
        public int[] draw_chr_zoom_idx_fall = new int[2];
        public int[] draw_fall_line_fall = new int[2];
    }
}
