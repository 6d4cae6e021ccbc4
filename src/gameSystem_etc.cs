/*
 * Gathers assorted gameSystem routines: it parses a "[START]...[END]" text of "label=n,n" lines
 * into ver_data, keeps the ticket and kakin counts in several parallel arrays and saves them
 * through sys_save, and loads or frees map images in stages with forced garbage collection. It
 * also drives the iCade controller settings screen, keeps per-slot UTC time stamps and a saved
 * clock to notice the device clock moving backwards, and polls a retry state machine for a
 * one-file download. Most methods change the GameLib passed in as app and save sys_save with
 * data_idx_save(app, app.sys_save, 0, 0, 356) after a change. file_down_set must run before
 * file_down_get_state is polled.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

public partial class gameSystem
{
// Fields first used in this file (their declarations were missing).
short[] bup04_ptn;
short[] bup05_ptn;
short[] bup06_ptn;
short[] bup07_ptn;
short[] bup08_ptn;
short[] bup09_ptn;
short[] bup10_ptn;
/// <summary>
/// Set to 5 by file_down_set and by file_down_get_state whenever a download, the next file or a
/// retry should start.
/// </summary>
int coroutine_make_flg;
/// <summary>
/// 0 while a download is pending; file_down_get_state treats 1 as success and any other nonzero
/// value as a failure.
/// </summary>
int data_download_end_flg;
int data_download_hash_chk_flg;
/// <summary>
/// Index of the current file and the number of files; file_down_set always sets the count to 1.
/// </summary>
int data_download_idx;
int data_download_max;
/// <summary>
/// Advanced by 100 for each finished file.
/// </summary>
int data_download_progress;
int data_download_progress_add;
int data_download_progress_keep;
int data_download_progress_time_out;
/// <summary>
/// Consecutive failures; file_down_get_state returns -1 once this passes 3.
/// </summary>
int data_download_retry_cnt;
string[] eng_icade_opt_btn_str = { "eng_icade_opt_btn_str0", "eng_icade_opt_btn_str1", "eng_icade_opt_btn_str2", "eng_icade_opt_btn_str3", "eng_icade_opt_btn_str4", "eng_icade_opt_btn_str5", "eng_icade_opt_btn_str6", "eng_icade_opt_btn_str7" };
string[] eng_icade_opt_str = { "eng_icade_opt_str0", "eng_icade_opt_str1", "eng_icade_opt_str2" };
int final_gage_len;
string[] icade_opt_btn_str = { "icade_opt_btn_str0", "icade_opt_btn_str1", "icade_opt_btn_str2", "icade_opt_btn_str3", "icade_opt_btn_str4", "icade_opt_btn_str5", "icade_opt_btn_str6", "icade_opt_btn_str7" };
// The controller config's rows: iCade OFF/ON (sys_save[101]), then the buttons of decide (102) and
// back (103), whose saved numbers 4-11 are named by icade_opt_btn_str; 0 ends the slots.
sbyte[] icade_opt_idx_cnt = { 2, 1, 1 };
string[] icade_opt_str = { "icade_opt_str0", "icade_opt_str1", "icade_opt_str2" };
sbyte[] icade_opt_syssave_idx = { 101, 102, 103, 0 };
/// <summary>
/// Row kind: 0 is a two-way OFF/ON toggle, 1 shows the name of a saved button.
/// </summary>
sbyte[] icade_opt_typ_tbl = { 0, 1, 1 };
/// <summary>
/// When 1, the iPhoneX*Get helpers return nonzero offsets.
/// </summary>
static int iphoneX;
bool kakin_taiken_flg;
int map_img_set_cnt;
short[] sys01_ptn;
static short[] sys03_ptn;
/// <summary>
/// Filled by ver_text_chk; each entry holds a label, value_cnt and value.
/// </summary>
static VersionData[] ver_data;

// ver 情報の抽出
private void ver_text_chk( string text ){
	string label ;
	string buf ;
	// Holds at most USER_KEY_BUTTON_MAX values per line; values past that are dropped.
	int[] ival = new int[USER_KEY_BUTTON_MAX] ;
	int i, n, ids;

	int c;
	int io = 0;

	StringBuilder w = new StringBuilder();

	// The text is parsed only if both markers appear somewhere in it; otherwise ver_data is left
	// as it was.
	if (( text.IndexOf("[START]") >= 0 ) &&( text.IndexOf("[END]") >= 0 )) {
		StringReader sr = new StringReader(text);
		try {
			// ids counts stored entries, and each line holding a label and '=' takes the next
			// ver_data slot, so ver_data must have room for every such line.
			ids = 0;
			while (sr.Peek() >= 0) {
				label = sr.ReadLine();
				// Only the marker lines are skipped; lines before [START] or after [END] are
				// parsed like any other.
				if (( label != "[START]" ) && ( label != "[END]" )) {
					buf = string.Empty;
					n = 0;
					w.Length = 0;
					for (io = 0; io < label.Length; io++) {
						c = label[io];
						// Full-width digits, letters, comma and equals sign are mapped to ASCII,
						// so a full-width "ａ＝１，２" parses like "a=1,2".
						if (( c >= 0xff10 ) && ( c <= 0xff19 )) {
							c -= 0xff10 - '0';
						}
						else if (( c >= 0xff21 ) && ( c <= 0xff3a )) {
							c -= 0xff21 - 'A';
						}
						else if (( c >= 0xff41 ) && ( c <= 0xff5a )) {
							c -= 0xff41 - 'a';
						}
						else if ( c == 0xff0c ) {   // ,
							c = ',';
						}
						else if ( c == 0xff1d ) {   // =
							c = '=';
						}

						// Characters other than ASCII letters, digits, comma and '=' are dropped
						// entirely.
						if (( c >= '0' && c <= '9' ) || (( c >= 'A' )&&( c <= 'Z' )) ||
						(( c >= 'a' )&&( c <= 'z' )) ||
						( c == ',' )||( c == '=' )) {    // ASCII
							// Until the first '=', characters build the label. A line with nothing
							// before '=' leaves buf empty, so the rest is read as label and no
							// entry is stored: "=5" yields nothing.
							if (buf == string.Empty) {
								if ( c != '=' && c != ' ') {
									w.Append((char)c);
								} else if ( c == '=' ) {
									buf = w.ToString();
									w.Length = 0;
								}
							} else {
								switch (c) {
								case ' ':
								case '\t':
								case '\r':
								case '\n':
								case ',':
								case '\0':
									// スペースの省略
									if ( c == ',' || c == '\0' || c == '\n' ) { // ヌルまで入っているので、改行無し、ヌル有り
										// A comma ends a value, and text that int.Parse rejects
										// becomes 0: "hp=12,x,7" gives 12, 0, 7, and "a=1,,2"
										// gives 1, 0, 2.
										if ( n < ival.Length ) {
											try {
										        ival[n] = int.Parse(w.ToString());
											} catch (Exception) {
										        ival[n] = 0;
											}
											n++;
											w.Length = 0;
										}
									}
					    			break;
								default:
									w.Append((char)c);
					    			break;
								}
							}
						}
					}

					// The value after the last comma is stored here: "a=1,2" stores 1 at the comma
					// and 2 here, so value_cnt is 2. A trailing comma leaves w empty, so nothing
					// extra is added.
					if ( buf != string.Empty ) {
						if (( w.Length > 0 )&&( n < ival.Length )) {
							try {
						        ival[n] = int.Parse(w.ToString());
							} catch (Exception) {
						        ival[n] = 0;
							}
							n++;
						}
						// Each ver_data[ids].value must have room for n values.
						ver_data[ids].label = buf;
						ver_data[ids].value_cnt = n;
						for (i = 0; i < n; i++) {
							ver_data[ids].value[i] = ival[i];
						}
						ids++;
					}
				}
			}
		} finally {
			if ( sr!= null ) sr.Close();
		}
	}
}

/// <summary>
/// Zeros the saved slot and all three ticket arrays. AddTicket(app, 0) then writes a count of 0
/// everywhere and saves, and SetTicket reloads from sys_save[142], which gives ticket_hensuD2 fresh
/// random values.
/// </summary>
private void InitTicket(GameLib app)
{
    app.sys_save[142] = 0;
    for (int i = 0; i < app.ticket_hensu.Length; i++)
    {
        app.ticket_hensu[i] = 0;
    }
    for (int i = 0; i < app.ticket_hensuD1.Length; i++)
    {
        app.ticket_hensuD1[i] = 0;
    }
    for (int i = 0; i < app.ticket_hensuD2.Length; i++)
    {
        app.ticket_hensuD2[i] = 0;
    }
    AddTicket(app, 0);
    SetTicket(app);

}

public int GetTicket(GameLib app)
{
    // The count is read only from element KEY_DIR_3.
    return app.ticket_hensu[KEY_DIR_3];
}

private void AddTicket(GameLib app, int value)
{
    int a = GetTicket(app) + value;
    // Clamped only from above: a count of 95 plus 10 gives 105, which is stored as 99.
    sbyte w = (a <= 99) ? (sbyte)a : (sbyte)99;

    for (int i = 0; i < app.ticket_hensu.Length; i++)
    {
        app.ticket_hensu[i] = w;
    }
    for (int i = 0; i < app.ticket_hensuD1.Length; i++)
    {
        app.ticket_hensuD1[i] = w;
    }
    for (int i = 0; i < app.ticket_hensuD2.Length; i++)
    {
        // ticket_hensuD2 gets the raw value, unclamped, added to its own values, so it moves by
        // the same delta and does not hold the count.
        app.ticket_hensuD2[i] += (sbyte)value;
    }
    // The saved byte is the count offset by KEY_DIR_9; SetTicket subtracts the same constant.
    app.sys_save[142] = (sbyte)(w + KEY_DIR_9);
    data_idx_save(app, app.sys_save, 0, 0, 356);
}

private void SetTicket(GameLib app)
{
    // Restores the count from the saved byte into both mirror arrays; ticket_hensuD2 gets
    // srnd(app) % 99 values instead.
    sbyte w = (sbyte)(app.sys_save[142] - KEY_DIR_9);
    for (int i = 0; i < app.ticket_hensu.Length; i++)
    {
        app.ticket_hensu[i] = w;
    }
    for (int i = 0; i < app.ticket_hensuD1.Length; i++)
    {
        app.ticket_hensuD1[i] = w;
    }
    for (int i = 0; i < app.ticket_hensuD2.Length; i++)
    {
        app.ticket_hensuD2[i] = (sbyte)(srnd(app) % 99);
    }
    app.ticket_hensu[KEY_DIR_3] = w;
}

private void kakin_dat_init(GameLib app)
{
    int i;

    // 課金ポイント
    for (i = 0; i < app.kakin_hensu.Length; i++)
    {
        // Clears the four arrays in memory only; nothing is saved here.
        app.kakin_hensu[i] = 0;
    }
    for (i = 0; i < app.kakin_hensuD.Length; i++)
    {
        app.kakin_hensuD[i] = 0;
    }
    for (i = 0; i < app.kakin_hensuD2.Length; i++)
    {
        app.kakin_hensuD2[i] = 0;
    }
    for (i = 0; i < app.kakin_hensuD3.Length; i++)
    {
        app.kakin_hensuD3[i] = 0;
    }
}
public void kakin_dat_read(GameLib app)
{
    int i, w;

    // 課金ポイント
    data_idx_load_short(app, app.kakin_hensu, 6, (app.kakin_hensu.Length * 2));
    // The real count is element 0 XOR 273: a count of 100 is held as 373 (0x064 ^ 0x111 = 0x175).
    w = sint_get(app, app.kakin_hensu, 0) ^ 273;
    for (i = 0; i < (app.kakin_hensuD.Length / 2); i++)
    {
        sint_set(app, app.kakin_hensuD, (i * 2), w);
    }
    for (i = 0; i < (app.kakin_hensuD2.Length / 2); i++)
    {
        // kakin_hensuD takes the plain count, while D2 and D3 start from srnd(app) % 10000 and
        // then only follow deltas.
        sint_set(app, app.kakin_hensuD2, (i * 2), (srnd(app) % 10000));
    }
    for (i = 0; i < (app.kakin_hensuD3.Length / 2); i++)
    {
        sint_set(app, app.kakin_hensuD3, (i * 2), (srnd(app) % 10000));
    }
}
private int kakin_dat_get(GameLib app)
{
    int w;
    w = sint_get(app, app.kakin_hensu, 0) ^ 273;
    return w;
}
private void kakin_dat_add(GameLib app, int num, int save_flg = 1)
{
    int i, pre_cnt;

    pre_cnt = sint_get(app, app.kakin_hensu, 0) ^ 273;  // 処理前
    pre_cnt += num;
    // Capped at 99999 from above only: 99990 plus 20 is stored as 99999 ^ 273.
    if (pre_cnt > 99999)
    {
        pre_cnt = 99999;
    }
    sint_set(app, app.kakin_hensu, 0, pre_cnt ^ 273);
    // save_flg defaults to 1; pass 0 to change the count in memory without saving or calling
    // kakin_point_update.
    if (save_flg != 0)
    {
        data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
        kakin_point_update(app);
    }

    for (i = 0; i < (app.kakin_hensuD.Length / 2); i++)
    {
        sint_set(app, app.kakin_hensuD, (i * 2), pre_cnt);
    }
    for (i = 0; i < (app.kakin_hensuD2.Length / 2); i++)
    {
        // D2 and D3 get num itself, not the capped difference.
        sint_add(app, app.kakin_hensuD2, (i * 2), num);
    }
    for (i = 0; i < (app.kakin_hensuD3.Length / 2); i++)
    {
        sint_add(app, app.kakin_hensuD3, (i * 2), num);
    }
}
public void kakin_dat_set(GameLib app, int num, int save_flg)
{
    int i, pre_cnt;

    pre_cnt = sint_get(app, app.kakin_hensu, 0) ^ 273;  // 処理前
    // Sets the count with no cap.
    sint_set(app, app.kakin_hensu, 0, num ^ 273);
    if (save_flg != 0)
    {
        data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
        kakin_point_update(app);
    }

    for (i = 0; i < (app.kakin_hensuD.Length / 2); i++)
    {
        sint_set(app, app.kakin_hensuD, (i * 2), num);
    }
    for (i = 0; i < (app.kakin_hensuD2.Length / 2); i++)
    {
        // D2 and D3 shift by the difference from the old count: going from 50 to 30 adds -20.
        sint_add(app, app.kakin_hensuD2, (i * 2), num - pre_cnt);
    }
    for (i = 0; i < (app.kakin_hensuD3.Length / 2); i++)
    {
        sint_add(app, app.kakin_hensuD3, (i * 2), num - pre_cnt);
    }
}
private int kakin_dat_cmp(GameLib app, int chk)
{
    int w;

    w = sint_get(app, app.kakin_hensu, 0) ^ 273;
    // Returns count minus chk: a positive result means more than chk, 0 means equal, negative
    // means short; a count of 100 checked against 120 gives -20.
    w -= chk;

    return w;
}

// マップ用の台座以外の画像はずを削除する
public void map_img_free(GameLib app)
{
    // These slot choices match what map_img_set loads in its IMG_MAP_SET_JYOU stage: 8 and
    // KEY_DIR_25 normally, KEY_DIR_30 when map_op_del_flg is set.
    if ( !app.map_op_del_flg ) {
		image_delete( app, 8 );
		image_delete( app, KEY_DIR_25 );
	}
    else						image_delete( app, KEY_DIR_30 );

	image_delete( app, 59 );

	if ( app.gamPha == KEY_DIR_SC_DN ) {
		app_image_delate( app );		// 無料版
	}
    image_delete( app, KEY_DIR_21 );
    image_delete( app, KEY_DIR_22 );
    image_delete( app, KEY_DIR_MENU );
    image_delete( app, KEY_DIR_ASTER );

    // The slots loaded in the IMG_MAP_SET_HIJYOU stage for phases KEY_DIR_SC_DN and KEY_DIR_27 are
    // freed only in those same phases.
    if ( ( app.gamPha == KEY_DIR_SC_DN )||( app.gamPha == KEY_DIR_27 ) ) {
    	image_delete( app, 57 );
    	image_delete( app, 58 );
    	image_delete( app, 0 );
    	image_delete( app, KEY_DIR_SC_UP );
    	image_delete( app, 11 );
    	image_delete( app, KEY_DIR_MOVE );
    	image_delete( app, KEY_DIR_ANA_ALL2 );
    	image_delete( app, KEY_DIR_ANA_ALL );
    	image_delete( app, KEY_DIR_MAX );
    	image_delete( app, KEY_DIR_ANA_ALL3 );
		if ( app.gamPha == KEY_DIR_27 ) {
		    image_delete( app, 1 );
		    image_delete( app, 2 );
		    image_delete( app, KEY_DIR_13 );
		}

		// Object 4 and its texture records are removed only if object 4 exists.
		if ( GSYS.cobj_data_obj[4] != null ) {
			GSYS.material_del_tex( 4 );
			GSYS.obj_renderer[4] = null;
			deleteGameObjectRec( 4 );
			deleteTexRec( 104 );
			deleteTexRec( 112 );
			deleteTexRec( KEY_ALL_WORK_IDX );
			deleteTexRec( 128 );
			deleteTexRec( 136 );
		}
	}

	// Slots 4 to 6 are the bust-up targets 4 + bup_read_img_idx loaded in IMG_MAP_SET_HIJYOU2;
	// they are freed in every phase.
	for ( int c = 0; c < 3 ; c++ ) image_delete( app, 4 + c );

	// Phases 83 and 82 match the IMG_MAP_SET_HIJYOU2 loads of KEY_DIR_SHARP and KEY_DIR_5.
	if ( ( app.gamPha == 83 )||( app.gamPha == 82 ) ) {
		image_delete( app, KEY_DIR_5 );
		image_delete( app, KEY_DIR_SHARP );
    }

    // Releases the font loaded in IMG_MAP_SET_FONT and clears its texture entry 199.
    for ( int c = 0 ; c < 1 ; c++ ) {
        UnityEngine.Resources.UnloadAsset( tex_font_res[c] );
        tex_font_res[c] = null;
        tex_tbl[199+c] = null;
    }

    // Collect, wait for finalizers and collect again, so UnloadUnusedAssets can release assets
    // whose last references were just dropped.
    System.GC.Collect();
    System.GC.WaitForPendingFinalizers();
    System.GC.Collect();//完全に開放
    Resources.UnloadUnusedAssets();
}

/// <summary>
/// Runs one load stage chosen by map_img_set_cnt and returns 1 when a stage matched. An unmatched
/// value returns 0 and bumps reset_cnt, but the tenth unmatched call in a row resets it and returns
/// 1: reset_cnt 9 becomes 10, which meets the limit.
/// </summary>
public int map_img_set(GameLib app)
{
    int i;
    int ret = 0;

    if (map_img_set_cnt == Glb.Def.IMG_MAP_SET_FONT)
    {
        for (i = 0; i < 1; i++)
        {
            // The font's material texture is used as tex_tbl[199], and map_img_free unloads it.
            tex_font_res[i] = (Resources.Load("font/PixelMplusRegular_" + i) as Font);
            tex_tbl[199 + i] = (Texture2D)tex_font_res[i].material.mainTexture;
            image_size_set(199 + i);
        }
		ret = 1;

		if ( DropDown.Object != null ) {	// MOUSE が起動している
			DropDown.FontReset( tex_font_res[0] );
		}
    }
    else if (map_img_set_cnt == Glb.Def.IMG_MAP_SET_JYOU)
    {
        // The extra slots load only when sys_img_read is set, and the slot choice mirrors
        // map_img_free.
        image_ptn_set_name_png(app, "set", KEY_DIR_4, nsys00_ptn, 0, 7, KEY_ALL_WORK_IDX);

		if ( app.sys_img_read ) {
			if ( !app.map_op_del_flg ) {
				// 通常
				image_ptn_set_name_png( app, "set1", KEY_DIR_25, null, -1, KEY_DIR_11, KEY_ALL_WORK_IDX );
				if ( ( app.gamPha != 83 )&&( app.gamPha != 82 ) ) {
					image_ptn_set_name_png( app, "set" , 8, null, -1, KEY_DIR_SC_UP, KEY_ALL_WORK_IDX );
				}
			}
			else {
				// オープニング
				image_ptn_set_name_png( app, "set", KEY_DIR_30, sys01_ptn, 406, 6, KEY_ALL_WORK_IDX );
			}
			if ( kakin_taiken_flg ) {
				image_ptn_set_name_png( app, "set", 59, sys06_ptn, 537, KEY_DIR_8, KEY_ALL_WORK_IDX );
			}
		}

	    if ( app.gamPha == KEY_DIR_SC_DN ) {
	    	app_image_load();		// 無料版
	    }
        menu_bup_img_set( app );
		// Cleared when this stage finishes.
		app.dialogSuspendWait = false;
        ret = 1;
    }
    else if (map_img_set_cnt == Glb.Def.IMG_MAP_SET_HIJYOU)
    {
        // Loads only in phases KEY_DIR_SC_DN and KEY_DIR_27, but the stage still returns 1 in any
        // phase.
        if ((app.gamPha == KEY_DIR_SC_DN) || (app.gamPha == KEY_DIR_27))
        {
            map_chr_img_set( app, app.scr_hensu[460] );

	        if ( app.kakin_img_read ) {
             	image_ptn_set_name_png(app, "set", 57, sys04_ptn, 517, KEY_DIR_6, KEY_ALL_WORK_IDX);
             	if ( japan ) image_ptn_set_name_png(app, "set", 58, sys05_ptn, 522, KEY_DIR_7, KEY_ALL_WORK_IDX);
            	else image_ptn_set_name_png(app, "set", 58, esys05_ptn, 522, KEY_DIR_7, KEY_ALL_WORK_IDX);
	        }

            if (app.scr_hensu[460] <= 0)
            {
                // 街
                char_font_set( app, KEY_DIR_18 );
            }
            else
            {
                char_font_set( app, USER_KEY_BUTTON_MAX );
            }

            // rupinasLoadFlg takes priority over nehuthisuLoadFlg; both load into
            // KEY_DIR_ANA_ALL3, which map_img_free frees in the same phases.
            if( app.rupinasLoadFlg )
            {
                // バスト：ルピナス
                image_ptn_set_name_png(app, "set1", KEY_DIR_ANA_ALL3, bup09_ptn, 1261, 9, KEY_ALL_WORK_IDX);
            }
            else if( app.nehuthisuLoadFlg )
            {
					image_ptn_set_name_png(app, "set1", KEY_DIR_ANA_ALL3, bup10_ptn, 1315, 10, KEY_ALL_WORK_IDX);
            }

        	gctrl_map_png_set( app, app.scr_hensu[460], app.scr_hensu[461] );
			if ( app.gamPha == KEY_DIR_27 ) {
				image_ptn_set_name_png( app, "set", 1, null, -1, KEY_DIR_12, KEY_ALL_WORK_IDX );
			}
        }
		ret = 1;
    }
    else if (map_img_set_cnt == Glb.Def.IMG_MAP_SET_HIJYOU2)
    {
        if ((app.gamPha == KEY_DIR_SC_DN) || (app.gamPha == KEY_DIR_27))
        {
			// マップに戻ることがあるのでバトル場所テーブルをとっておく
			if ( ( app.mnuFlg & KEY_DIR_18 ) != 0 )
				btl_chr_fbx_road_idx( app, btl_tairetu_idx_get( app, app.scr_hensu[1219] ), 0 );
        }
        if (( app.gamPha == 83 ) || ( app.gamPha == 82 )) {
			image_ptn_set_name_png(app, "set", KEY_DIR_SHARP, sys03_ptn, 501, KEY_DIR_5, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", KEY_DIR_5, null, -1, 11, KEY_ALL_WORK_IDX);
        }

		// -1 skips the load. Values 0 to 10 pick bupNN_ptn with a start of 775 + 54 * index (index
		// 3 gives 937, index 10 gives 1315); any other value loads with no table and -1. The
		// target is 4 + bup_read_img_idx, so indexes 0 to 2 land in the slots map_img_free clears.
		if ( app.bup_read_idx != -1 ) {
			if ( app.bup_read_idx == 0 ) {
	            image_ptn_set_name_png( app, "set1", 4 + app.bup_read_img_idx, bup00_ptn, 775, 0, KEY_ALL_WORK_IDX );
			}
			else if ( app.bup_read_idx == 1 ) {
	            image_ptn_set_name_png( app, "set1", 4 + app.bup_read_img_idx, bup01_ptn, 829, 1, KEY_ALL_WORK_IDX );
			}
			else if ( app.bup_read_idx == 2 ) {
	            image_ptn_set_name_png( app, "set1", 4 + app.bup_read_img_idx, bup02_ptn, 883, 2, KEY_ALL_WORK_IDX );
			}
			else if ( app.bup_read_idx == 3 ) {
	            image_ptn_set_name_png( app, "set1", 4 + app.bup_read_img_idx, bup03_ptn, 937, 3, KEY_ALL_WORK_IDX );
			}
			else if ( app.bup_read_idx == 4 ) {
	            image_ptn_set_name_png( app, "set1", 4 + app.bup_read_img_idx, bup04_ptn, 991, 4, KEY_ALL_WORK_IDX );
			}
			else if ( app.bup_read_idx == 5 ) {
	            image_ptn_set_name_png( app, "set1", 4 + app.bup_read_img_idx, bup05_ptn, 1045, 5, KEY_ALL_WORK_IDX );
			}
			else if ( app.bup_read_idx == 6 ) {
	            image_ptn_set_name_png( app, "set1", 4 + app.bup_read_img_idx, bup06_ptn, 1099, 6, KEY_ALL_WORK_IDX );
			}
			else if ( app.bup_read_idx == 7 ) {
	            image_ptn_set_name_png( app, "set1", 4 + app.bup_read_img_idx, bup07_ptn, 1153, 7, KEY_ALL_WORK_IDX );
			}
			else if ( app.bup_read_idx == 8 ) {
	            image_ptn_set_name_png( app, "set1", 4 + app.bup_read_img_idx, bup08_ptn, 1207, 8, KEY_ALL_WORK_IDX );
			}
			else if ( app.bup_read_idx == 9 ) {
	            image_ptn_set_name_png( app, "set1", 4 + app.bup_read_img_idx, bup09_ptn, 1261, 9, KEY_ALL_WORK_IDX );
			}
			else if ( app.bup_read_idx == 10 ) {
	            image_ptn_set_name_png( app, "set1", 4 + app.bup_read_img_idx, bup10_ptn, 1315, 10, KEY_ALL_WORK_IDX );
			}
			else {
	            image_ptn_set_name_png( app, "set1", 4 + app.bup_read_img_idx, null, -1, app.bup_read_idx, KEY_ALL_WORK_IDX );
			}
		}
		ret = 1;
    }

    System.GC.Collect();
    System.GC.WaitForPendingFinalizers();
    System.GC.Collect();//完全に開放
    Resources.UnloadUnusedAssets();

    if (ret == 0) {
		app.reset_cnt++ ;
		if ( app.reset_cnt >= 10 ) {
			app.reset_cnt = 0;
			ret = 1 ;
		}
    }
    else {
		app.reset_cnt = 0;
	}
    return ret;
}

/// <summary>
/// Setting _selNum to -1 makes the first icade_config_ctrl frame take its entry path; icade_active
/// is turned on while the screen runs.
/// </summary>
private void icade_config_init(GameLib app)
{
	app.sftKeyChg   = 3;
	app.sftKeyChg2  = 0;
	app.selOption   = 0;

	shared_data._selNum = -1;
	icade_active = true;
}

/// <summary>
/// Runs once per frame: it draws the title, three option rows and their touch regions, turns cursor
/// moves into saved settings, and leaves on soft key 1.
/// </summary>
private void icade_config_ctrl(GameLib app)
{
	shared_data.key_spr_not_draw = 0;
	__setColor( app, 0x00ffffff );
	if ( japan ) drawString_sub( app, "iCade 設定", screen_width / 2, KEY_DIR_10, 1);
	else drawString_sub( app, "iCade Setting", screen_width / 2, KEY_DIR_10, 1);

	int a, i, col, cur, io_mode, ps = 0;
	int x = 176, y = 80, w = 608, h = 240;
	int vx = x, vy = y, wx = w, wy = h;

	if (shared_data.menu_select_flg != 0)
	{
	    shared_data.menu_select_flg = 0;
	}

	int iso;
	if (shared_data._selNum == -1)
	{
	    // Entry frame: the cursor starts at selOption, and iso 1 later moves it onto the saved
	    // choice.
	    shared_data._selNum = app.selOption;
	    iso = 1;  // 画面の上から下に

        check_dem_key_csr_pos_set(shared_data._selNum, -1);
	}
	else
	{
	    iso = 0;
	    // カーソル操作で設定数値が変更された
	    icade_opt_chk(icade_opt_idx_cnt, icade_opt_syssave_idx, icade_opt_typ_tbl);
	    if (app.selOption != shared_data._selNum)
	    {
	        iso = 2; // 設定直後  下から上に反映させる必要がある
	        snd_req_sub( app, KEY_DIR_9,	1 );  // OK音
	    }
	}
	app.selOption = shared_data._selNum;

	int idx;
	int opix = 101;
	// Splits the flat selection into row (selOptIdx), sys_save offset (selOpt) and choice within
	// the row (selOptNum).
	selOpt_selOptNum_set(app, app.selOption, opix, icade_opt_idx_cnt, icade_opt_syssave_idx); // 選択されているインデックスからオプション保存場所を求める

	if (iso != 0)
	{
	    idx = icade_opt_typ_tbl[app.selOptIdx];
	    if (iso == 1)
	    {
	        switch (idx)
	        {
	            case 0: // Ｏ Ｎ
	                // On entry a toggle row jumps to its saved choice: with selOption 0 and
	                // sys_save[101] = 1, the cursor moves to 1 (ON).
	                app.selOption += app.sys_save[opix + app.selOpt];
	                break;
	            case 1: // 半角文字選択
    	            break;
	        }
	        shared_data._selNum = app.selOption;
	        selOpt_selOptNum_set(app, app.selOption, opix, icade_opt_idx_cnt, icade_opt_syssave_idx); // 選択されているインデックスからオプション保存場所を求める
	    }
	    else
	    {
	        switch (idx)
	        {
	            case 0: // Ｏ Ｎ
	                // Only the toggle row is written here; rows of kind 1 are neither changed nor
	                // saved on this screen.
	                app.sys_save[opix + app.selOpt] = (sbyte)app.selOptNum;
	                break;
	            case 1: // 半角文字選択
    	            break;
	        }
	        data_idx_save(app, app.sys_save, 0, 0, 356 );
	    }
        check_dem_key_csr_pos_set(shared_data._selNum, -1);
	}

	int pa = 0;
	int xtop = 0;
    int xx = x + 32;
    int by = y + 32;
    int boxh = 60;
    // ps counts touch regions across all rows: 2 for row 0 and 1 each for rows 1 and 2, so tags 0
    // to 3 and request ids 14 to 17.
    for (int j = 0; j < 3; j++)
    {
        int n = app.sys_save[icade_opt_syssave_idx[j]];
        __setColor(app, 0x00fcff00);
		if ( japan ) drawString(icade_opt_str[j], xx, by, -1, 1);
		else drawString(eng_icade_opt_str[j], xx, by, -1, 1);

		for (int i2 = 0; i2 < icade_opt_idx_cnt[j]; i2++) // オプションの選択肢数分処理をする
		{
			cur = 100;
	        switch (icade_opt_typ_tbl[j])
	        {
	        case 0: // Ｏ Ｎ
	                vx = xx + 300 + (128 * i2);
	                vy = by - KEY_DIR_2;
	                wx = 100;
	                wy = 60;
	                xtop = vx + (wx / 2);
	                pa = 11;
	                __setColor(app, 0x00ffffff);

	                if ((check_dim_key_csr_x == i2)&&(check_dim_key_csr_y == j))
	                {
	                    cur = icade_col_par_get();
	            		__setColor(app, icade_fnt_col_get());
		            }
	                io_mode = 0;
	                if (i2 == 0)
	                {
	               		// The choice that is not currently saved is greyed: OFF when n is nonzero,
	               		// ON when n is 0.
	               		if (n != 0)
	                	{
	                		io_mode = 1;
	                		__setColor(app, 0x00808080);
		    	        }
		    	        drawString_sub(app, "OFF", xtop, by, 1);
	                }
	                else
					{
		               	if (n == 0)
	                	{
	                		io_mode = 1;
	                		__setColor(app, 0x00808080);
		    	        }
		    	        drawString_sub(app, "ON", xtop, by, 1);
                    }
					break;
	        case 1: // 半角文字選択
	                vx = xx + 300;
	                vy = by - KEY_DIR_2;
	                wx = 228;
	                wy = 60;
	                xtop = vx + (wx / 2);
	                pa = KEY_DIR_SC_UP;

	                __setColor(app, 0x00ffffff);
	                if ((check_dim_key_csr_x == i2)&&(check_dim_key_csr_y == j))
	                {
		            	__setColor(app, icade_fnt_col_get());
		            }
					// Button rows draw a name only for saved values 4 to 11; other values draw
					// nothing.
					if ((n >= 4)&&(n <= 11))
					{
						if ( japan ) drawString_sub(app, icade_opt_btn_str[n - 4], xtop, by, 1);
						else drawString_sub(app, eng_icade_opt_btn_str[n - 4], xtop, by, 1);
					}
	                break;
			}
			sys_key_req_num_tag(ps, pa);
			sys_key_req(14 + ps, vx, vy, wx, wy, 1, 1);
			ps++;
		}
		by += boxh;
    }
	menu_ckpt_item_draw(app, 0, 8, KEY_DIR_4, 2, 0, 8, 100);

	// アクティブ / 非アクティブ
	if ( ( app.joyTrg & _KEY_DIR_SOFT1 ) != 0 ) {	// 全キャンセル
		snd_req_sub( app, KEY_DIR_10,	1 );  // キャンセル音
		app.selOption = app.selOpt = 0;
		app.gamPha = KEY_DIR_3;
	    if (app.sys_save[101] != 0)
	    {
	        //デバイスをiCade対応にする
	        icade_active = true;
	    }
	    else
	    {
	        //iCade非対応にする
	        icade_active = false;
	    }
	}
}

// 選択されている選択肢からオプション配置番号（オプション保存場所）を計算する
private void selOpt_selOptNum_set(GameLib app, int selOption, int bseidx, sbyte[] idx_cnt_tbl, sbyte[] syssave_idx_tbl)
{
    int i = 0;  // インデックス
    int a, b;

    a = b = 0;
    // Adds up the row counts until selOption falls inside a row, so selOption must stay below
    // their total (4 with icade_opt_idx_cnt). With {2,1,1} and selOption 2: row 0 covers 0 to 1,
    // row 1 holds 2, so i is 1, selOpt is 102 - 101 = 1 and selOptNum is 0.
    do
    {
        b = idx_cnt_tbl[i];
        if (selOption < (a + b))
        {
            // SelOptを発見した
            break;
        }
        a += b;
        i++;  // インデックスをインクリメント
    } while (true);

    int sa = syssave_idx_tbl[i];

    app.selOptIdx = i;       // 選択されているオプションのインデックス
    app.selOpt = sa - bseidx;  // 選択されている項目の配置オフセット(syssave位置)
    app.selOptNum = selOption - a;   // 選択されているオプションの選択肢番号（配置番号）
}

//--------------------------------------------------------------
private void set_ueki_time(GameLib app, int ueki_idx)
{
	// The six time parts go into six parallel blocks of scr_hensu spaced six apart (year at 3714
	// up to second at 3744), so ueki_idx runs from 0 to 5.
	DateTime dt = DateTime.UtcNow;
	app.scr_hensu[3714 + ueki_idx] = (short)dt.Year;
	app.scr_hensu[3720 + ueki_idx] = (short)dt.Month;
	app.scr_hensu[3726 + ueki_idx] = (short)dt.Day;
	app.scr_hensu[3732 + ueki_idx] = (short)dt.Hour;
	app.scr_hensu[3738 + ueki_idx] = (short)dt.Minute;
	app.scr_hensu[3744 + ueki_idx] = (short)dt.Second;
}

/// <summary>
/// Moves the slot's stored time back one day, which adds 24 hours to the elapsed time. Going
/// through DateTime handles rollover, so day 1 of a month becomes the last day of the month before.
/// </summary>
private void use_seichouzai(GameLib app, int ueki_idx)
{
	DateTime dt = new DateTime(app.scr_hensu[3714 + ueki_idx], app.scr_hensu[3720 + ueki_idx],
								app.scr_hensu[3726 + ueki_idx], app.scr_hensu[3732 + ueki_idx],
								app.scr_hensu[3738 + ueki_idx], app.scr_hensu[3744 + ueki_idx]);

	dt = dt.AddDays( -1 );

	app.scr_hensu[3714 + ueki_idx] = (short)dt.Year;
	app.scr_hensu[3720 + ueki_idx] = (short)dt.Month;
	app.scr_hensu[3726 + ueki_idx] = (short)dt.Day;
	app.scr_hensu[3732 + ueki_idx] = (short)dt.Hour;
	app.scr_hensu[3738 + ueki_idx] = (short)dt.Minute;
	app.scr_hensu[3744 + ueki_idx] = (short)dt.Second;
}

public void ueki_time_reset_chk(GameLib app)
{
	int a;

	DateTime now_dt = DateTime.UtcNow;

	for ( a = 0 ; a < 6 ; a++ ) {
		// Only slots with scr_hensu[3759 + a] equal to 1 and scr_hensu[3696 + a] of at least 1 are
		// checked; a stored time later than now is reset to now.
		if ( ( app.scr_hensu[3759 + a] == 1 )&&( app.scr_hensu[3696 + a] >= 1 ) ) {
			DateTime dt = new DateTime(app.scr_hensu[3714 + a], app.scr_hensu[3720 + a],
										app.scr_hensu[3726 + a], app.scr_hensu[3732 + a],
										app.scr_hensu[3738 + a], app.scr_hensu[3744 + a]);
			TimeSpan ts = now_dt - dt;

			if ( ts.TotalSeconds < 0 ) {	// マイナス値だと端末側時刻の操作と認識する
				set_ueki_time( app, a );
			}
		}
	}
}

/// <summary>
/// Returns the hours, minutes or seconds part (mode 0, 1, 2) of the time left, measured from the
/// stored stamp, with the length in scr_hensu[3767 + ueki_idx] taken as minutes. A full elapsed day
/// or any other mode gives 0. With a length of 150 and one hour elapsed: mode 0 gives (int)(2.5 -
/// 1) = 1, mode 1 gives 90 % 60 = 30, and mode 2 gives 5400 % 60 = 0.
/// </summary>
private int ueki_time_get(GameLib app, int ueki_idx, int mode)
{
	int a = 0;

	DateTime dt = new DateTime(app.scr_hensu[3714 + ueki_idx], app.scr_hensu[3720 + ueki_idx],
							   app.scr_hensu[3726 + ueki_idx], app.scr_hensu[3732 + ueki_idx],
							   app.scr_hensu[3738 + ueki_idx], app.scr_hensu[3744 + ueki_idx]);

	DateTime now_dt = DateTime.UtcNow;
	TimeSpan ts = now_dt - dt;

	if ( ts.TotalDays >= 1 ) return 0;

	if ( mode == 0 ) {
		a = (int)(app.scr_hensu[3767 + ueki_idx] / 60.0 - ts.TotalHours);
		if ( a < 0 ) a = 0;
	}
	else if ( mode == 1 ) {
		a = (int)(app.scr_hensu[3767 + ueki_idx] - ts.TotalMinutes) % 60;
		if ( a < 0 ) a = 0;
	}
	else if ( mode == 2 ) {
		a = (int)(app.scr_hensu[3767 + ueki_idx] * 60.0 - ts.TotalSeconds) % 60;
		if ( a < 0 ) a = 0;
	}
	return a;
}

//--------------------------------------------------------------
private void syuukaku_time_keep(GameLib app)
{
	// 終了時にシステムセーブに刻む
	bdat_set(app, app.sys_save, 90, (short)(DateTime.UtcNow.Year & 0x0000ffff), 2);
	// Each part takes two bytes at offsets 90 to 98, and seconds are not stored, so the restored
	// time is precise only to the minute.
	bdat_set(app, app.sys_save, 92, (short)(DateTime.UtcNow.Month & 0x0000ffff), 2);
	bdat_set(app, app.sys_save, 94, (short)(DateTime.UtcNow.Day & 0x0000ffff), 2);
	bdat_set(app, app.sys_save, 96, (short)(DateTime.UtcNow.Hour & 0x0000ffff), 2);
	bdat_set(app, app.sys_save, 98, (short)(DateTime.UtcNow.Minute & 0x0000ffff), 2);
	data_idx_save( app, app.sys_save	,		0,					0,				356 );
}

private void syuukaku_time_err_chk(GameLib app)
{
	// 前回保存した時刻を取る
	if ( bdat_get(app, app.sys_save, 90, 2) != 0 ) {
		// A zero year at offset 90 means no time has been saved yet, so the check is skipped.
		DateTime past_dt = new DateTime(bdat_get(app, app.sys_save, 90, 2), bdat_get(app, app.sys_save, 92, 2), bdat_get(app, app.sys_save, 94, 2), bdat_get(app, app.sys_save, 96, 2), bdat_get(app, app.sys_save, 98, 2), 0);
		DateTime now_dt = DateTime.UtcNow;
		TimeSpan ts = now_dt - past_dt;

		// Only a saved time more than 30 minutes ahead of now counts; it sends analytics event 65
		// and re-stamps the current time.
		if ( ts.TotalMinutes < -30 ) {	// マイナス値だと端末側時刻の操作と認識する
			analytics_send_idx(app, 65, 1);
			syuukaku_time_keep(app);
		}
	}
}

/// <summary>
/// Floor of log2 for positive input, and 0 for 1 or less: 10 becomes 5, 2, 1 and returns 3.
/// </summary>
private int math_log(int dat)
{
	int i = 0;

	while( dat > 1 ) {
		dat /= 2;
		i++;
	}
	return i;
}

//--------------------------------------------------------------
private void daily_stamp_add(GameLib app)
{
	// Capped at 99 before being passed to item_dat_set2 for item 387.
	app.sys_save[193]++;
	if ( app.sys_save[193] >= 99 ) {
		app.sys_save[193] = 99;
	}
	item_dat_set2(app, 387, app.sys_save[193]);
}

private void push_btn_mode_init(GameLib app)
{
	for ( int i = 0 ; i < 5 ; i++ ){
		// Clears the first five entries only.
		app.push_button_mode[i] = false;
	}
}

/// <summary>
/// These four helpers return an offset only when iphoneX is 1: 60 for the first two,
/// KEY_SENSOR_INIT and KEY_DIR_11 for the center ones, and 0 otherwise.
/// </summary>
private int iPhoneX0Get()
{
	int ofs = 0;

	if ( iphoneX == 1 ) {
		ofs = 60;
	}
	return ofs;
}

private int iPhoneX1Get()
{
	int ofs = 0;

	if ( iphoneX == 1 ) {
		ofs = 60;
	}
	return ofs;
}

private int iPhoneXCenter0Get()
{
	int ofs = 0;

	if ( iphoneX == 1 ) {
		ofs = KEY_SENSOR_INIT;
	}
	return ofs;
}

private int iPhoneXCenter1Get()
{
	int ofs = 0;

	if ( iphoneX == 1 ) {
		ofs = KEY_DIR_11;
	}
	return ofs;
}

//--------------------------------------------------------------
private void file_down_init(GameLib app)
{
	// Resets the download counters and the gauge length; the retry count is also cleared after
	// each successful file.
	data_download_idx = 0;
	data_download_max = 0;
	data_download_retry_cnt = 0;
	data_download_progress = 0;
	data_download_progress_add = 0;
	data_download_progress_time_out = 0;
	data_download_progress_keep = 0;
	data_download_hash_chk_flg = 0;
	final_gage_len = 0;
}

private void file_down_set(GameLib app, string file_name)
{
	// Each request covers one file; download_text is cleared so the text from an earlier download
	// is not read as the new result.
	data_download_max = 1;			// ダウンロードするファイルの数

	coroutine_make_flg = 5;
	data_download_end_flg = 0;
	data_download_progress_add = 0;
	data_download_progress_time_out = 0;
	data_download_progress_keep = 0;
	app.download_file_name = file_name;
	app.download_text = null;
}
/*
	-1 : ファイル確認リトライオーバー
	 0 : 対象無し
	 1 : ファイル確認中
	 2 : ファイル確認完了
*/
private int file_down_get_state(GameLib app)
{
	int ret = 0;

	// Returns 0 until file_down_set gives a nonzero file count, and 1 while data_download_end_flg
	// stays 0.
	if ( data_download_max > 0 ) {
		ret = 1;

		// ファイルの確認中
		if ( data_download_end_flg != 0 ) {
			// ロード完了
			data_download_progress_add = 0;
			data_download_progress_time_out = 0;
			data_download_progress_keep = 0;

			// データのロードが完了し、書き込みが終わったのでリトライカウントをクリアする
			if ( data_download_end_flg == 1 ) {
				// 読み込みOK
				data_download_retry_cnt = 0;		// だうんろーどでリトライカウントをクリアする

				// 決定ゲージを進捗分進める
				data_download_progress += (100);
				data_download_idx++;

				if ( data_download_idx >= data_download_max ) {
					// すべてのファイルの読み込みが終わった
					ret = 2;
				}
				else {
					// 次のファイルの読み込みを開始する
					coroutine_make_flg = 5;
				}
				data_download_end_flg = 0;
			}
			// ファイルの書き込みに失敗したりしたので、リトライをやる
			else {
				// 読み込みNG
				// ちょっと休む
				System.Threading.Thread.Sleep(1000);
				data_download_retry_cnt++;

				// Failures 1 to 3 restart the same file; the fourth failure in a row returns -1.
				if ( data_download_retry_cnt > 3 ) {
					// リトライが超えた
					ret = -1;
				}
				else {
					// もう一回読み込む
					coroutine_make_flg = 5;
					data_download_end_flg = 0;
				}
			}
		}
	}

	return ret;
}

//--------------------------------------------------------------
//--------------------------------------------------------------
//--------------------------------------------------------------

private void init_name_bust_up()
{
	// Marks the first KEY_DIR_ANA_ALL entries of def_face_name with -1.
	for ( int i = 0 ; i < KEY_DIR_ANA_ALL ; i++ ) {
		def_face_name[i] = -1;
	}
}

}
