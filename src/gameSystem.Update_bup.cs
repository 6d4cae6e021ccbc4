/*
 * Shows and clears up to three bust-up portrait slots, and looks up characters in the party order
 * kept in script variables. bup_set maps a picture number to a row of bup_num_tbl, reloads the
 * slot's pattern image only when the picture changes, then places it. bup_clr and bup_init reset
 * slot state, and ctl_img_free also deletes the images. All state lives on GameLib: the bup*
 * arrays, bup_active_pos and the SYS_KEY_BUTTON_OFF bit of cptDrw.
 */
using UnityEngine;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	// Bust-up n (1-12) is row n - 1: its first pattern (bup00_ptn's patterns start at 775, 54 a
	// set), its set, its character and x / y offsets. Row 12 serves the wide pictures from 13 up.
	short[][] bup_num_tbl = new short[][] { new short[] { 775, 0, 0, 0, 0 }, new short[] { 829, 1, 1, 0, 0 }, new short[] { 883, 2, 2, 0, 0 }, new short[] { 937, 3, 3, 0, 0 }, new short[] { 991, 4, 4, 0, 0 }, new short[] { 1045, 5, 5, 0, 0 }, new short[] { 1099, 6, 6, 0, 0 }, new short[] { 1153, 7, 7, 0, 0 }, new short[] { 1207, 8, 8, 0, 0 }, new short[] { 1261, 9, 9, 0, 0 }, new short[] { 1315, 10, 10, 0, 0 }, new short[] { 1315, 10, 10, 0, 0 }, new short[] { 1369, 11, 16, 0, 0 } };
	// The centre x of the three bust-up slots: left, right, middle.
	int[] bup_pos_tbl = { 240, 720, 480 };
	/// <summary>
	/// Clears slot state before deleting slot images 4 to 6 and image 3, and sets bup_read_idx to
	/// -1 so no set counts as loaded.
	/// </summary>
	private void ctl_img_free(GameLib app)
	{
		int i;
		bup_init(app);
		for (i = 0; i < 3; i++)
			image_delete(app, 4 + i);
		app.bup_read_idx = -1;
		image_delete(app, 3);
	}

	private void bup_init(GameLib app)
	{
		int i;
		for (i = 0; i < 3; i++) {
			app.bupNum[i] = 0;
			app.bupOldNum[i] = app.bupImg[i] = 0;
		    app.bupChr[i] = KEY_DIR_16;
			app.face_type[i] = 0;
			app.mouth_type[i] = 0;
			app.tere_type[i] = 0;
			app.face_sub_type[i] = 0;
			app.mouth_sub_type[i] = 0;
			    }
		app.bup_active_num = 99;
		app.bup_active_pos = -1;
	}

	/// <summary>
	/// A num of 0 clears instead: a pos of 3 clears all three slots, and any other pos clears just
	/// that slot.
	/// </summary>
	void bup_set(GameLib app, int num, int pos)
	{
		int org, p;
		int ox = 0, oy = 0;
		app.map_rewrite_flg = 1;
		if(num != 0) {
			p = num - 1;
			org = app.bupNum[pos];
			if(num < KEY_DIR_SC_DN) {
				app.bupNum[pos] = bup_num_tbl[p][0];
				app.bupChr[pos] = bup_num_tbl[p][2];
				ox = bup_num_tbl[p][3];
				oy = bup_num_tbl[p][4];
				app.bup_active_pos = (short)pos;
			} else {
				app.bupNum[pos] = bup_num_tbl[KEY_DIR_SC_UP][0];
				app.bupChr[pos] = bup_num_tbl[KEY_DIR_SC_UP][2];
				ox = bup_num_tbl[KEY_DIR_SC_UP][3];
				oy = bup_num_tbl[KEY_DIR_SC_UP][4];
				app.bup_active_pos = -1;
			}
			// Reloads only on a change of picture, and a normal picture also skips the delete and
			// load when its row has the same first pattern as the slot already held.
			if(app.bupImg[pos] != (sbyte)num) {
				if(num <= KEY_DIR_SC_UP) {
					if(org != app.bupNum[pos]) {
						image_delete(app, 4 + pos);
						app.bup_read_img_idx = (short)pos;
						if(num <= 1) {
							image_ptn_set_name_png(app, "set1", 4 + pos, bup00_ptn, 775, 0, KEY_ALL_WORK_IDX);
							app.bup_read_idx = 0;
						} else if(num <= 2) {
							image_ptn_set_name_png(app, "set1", 4 + pos, bup01_ptn, 829, 1, KEY_ALL_WORK_IDX);
							app.bup_read_idx = 1;
						} else if(num <= 3) {
							image_ptn_set_name_png(app, "set1", 4 + pos, bup02_ptn, 883, 2, KEY_ALL_WORK_IDX);
							app.bup_read_idx = 2;
						} else if(num <= 4) {
							image_ptn_set_name_png(app, "set1", 4 + pos, bup03_ptn, 937, 3, KEY_ALL_WORK_IDX);
							app.bup_read_idx = 3;
						} else if(num <= 5) {
							image_ptn_set_name_png(app, "set1", 4 + pos, bup04_ptn, 991, 4, KEY_ALL_WORK_IDX);
							app.bup_read_idx = 4;
						} else if(num <= 6) {
							image_ptn_set_name_png(app, "set1", 4 + pos, bup05_ptn, 1045, 5, KEY_ALL_WORK_IDX);
							app.bup_read_idx = 5;
						} else if(num <= 7) {
							image_ptn_set_name_png(app, "set1", 4 + pos, bup06_ptn, 1099, 6, KEY_ALL_WORK_IDX);
							app.bup_read_idx = 6;
						} else if(num <= 8) {
							image_ptn_set_name_png(app, "set1", 4 + pos, bup07_ptn, 1153, 7, KEY_ALL_WORK_IDX);
							app.bup_read_idx = 7;
						} else if(num <= 9) {
							image_ptn_set_name_png(app, "set1", 4 + pos, bup08_ptn, 1207, 8, KEY_ALL_WORK_IDX);
							app.bup_read_idx = 8;
						} else if(num <= 10) {
							image_ptn_set_name_png(app, "set1", 4 + pos, bup09_ptn, 1261, 9, KEY_ALL_WORK_IDX);
							app.bup_read_idx = 9;
						} else if(num <= 11) {
							image_ptn_set_name_png(app, "set1", 4 + pos, bup10_ptn, 1315, 10, KEY_ALL_WORK_IDX);
							app.bup_read_idx = 10;
						}
					}
				} else if(num >= KEY_DIR_SC_DN) {
					// Wide pictures always load into image 4, whatever pos is, using set
					// KEY_DIR_14 + num - KEY_DIR_SC_DN.
					image_ptn_set_name_png(app, "set1", 4, null, -1, KEY_DIR_14 + num - KEY_DIR_SC_DN, KEY_ALL_WORK_IDX);
					app.bup_read_img_idx = 0;
					app.bup_read_idx = (short)(KEY_DIR_14 + num - KEY_DIR_SC_DN);
				}
				app.bupImg[pos] = (sbyte)num;
				app.bupCnt[pos] = 0;
			}
			app.bupOldNum[pos] = (sbyte)num;
			if(num < KEY_DIR_SC_DN) {
				if(num <= KEY_DIR_SC_UP) {
					// all_ptn holds four values per pattern, and entries 2 and 3 are used as width
					// and height. The picture is centred on its slot and bottom-aligned at 640 +
					// screen_ofy. For example, pos 1 with width 300, height 500, no offsets and
					// screen_ofy 0 gives x = 720 - 150 = 570 and y = 140.
					app.bupPosX[pos] = (short)(bup_pos_tbl[pos] - (app.all_ptn[app.bupNum[pos] * 4 + 2] / 2 & 0xffff) + ox);
					app.bupPosY[pos] = (short)(640 + screen_ofy - (app.all_ptn[app.bupNum[pos] * 4 + 3] & 0xffff) + oy);
				} else {
					app.bupPosY[pos] = USER_KEY_BUTTON_MAX;
				}
			} else {
				// Centres the wide picture on x 480 using the loaded width of image 4.
				app.bupPosX[pos] = (short)(480 - Iget_image_width(4) / 2);
				app.bupPosY[pos] = 0;
			}
			// Stays set while any slot shows a picture; bup_clr removes it only once all three
			// slots are empty.
			app.cptDrw |= SYS_KEY_BUTTON_OFF;
		} else if(pos == 3) {
			for(int i = 0; i < 3; i++)
				bup_clr(app, i);
		} else {
			bup_clr(app, pos);
		}
	}

	void bup_clr(GameLib app, int pos)
	{
		app.bupNum[pos] = 0;
        app.bupChr[pos] = KEY_DIR_16;
		app.bupOldNum[pos] = app.bupImg[pos] = 0;
		if(app.bup_active_pos == pos)
			app.bup_active_pos = -1;
		// Returns early while another slot still holds a picture, so the flag stays set.
		for(int i = 0; i < 3; i++)
			if(app.bupNum[i] != 0)
				return;
		app.cptDrw &= ~SYS_KEY_BUTTON_OFF;
	}

	/// <summary>
	/// Returns 1 only when the script is locked or waiting on a message and at least one slot is
	/// showing.
	/// </summary>
	int bup_disp_chk(GameLib app)
	{
		int rv;
		rv = 0;
		if(Scr_lock_chk(app) || app.scr_msg_wait != 0) {
			for(int i = 0; i < 3; i++) {
				if(app.bupNum[i] != 0) {
					rv = 1;
					break;
				}
			}
		}
		return rv;
	}

	/// <summary>
	/// Searches the six party-order entries 1211 to 1216 for chr and returns the first index found,
	/// or -1.
	/// </summary>
	int tairetu_idx_get(GameLib app, int chr)
	{
		int i;
		int rv = -1;
		for(i = 0; i < 6; i++) {
			if(app.scr_hensu[1211 + i] == chr) {
				rv = i;
				break;
			}
		}
		return rv;
	}

	/// <summary>
	/// Rebuilds 430 to 435 as the party-order entries below 4, packed to the front and padded with
	/// -1. For example, an order of 2, -1, 5, 0 gives 2, 0, -1, and so on. If variable 1219 is not
	/// in that list, it takes the first entry, and fairy_narabi_reset runs when
	/// sys_save[KEY_DIR_16] is 0.
	/// </summary>
	void hen_player_reset(GameLib app)
	{
		int i, j;
		for(i = 0; i < 6; i++)
			app.scr_hensu[430 + i] = -1;
		i = 0;
		j = 0;
		for(; i < 6; i++) {
			if(app.scr_hensu[1211 + i] != -1 && app.scr_hensu[1211 + i] < 4) {
				app.scr_hensu[430 + j] = app.scr_hensu[1211 + i];
				j++;
			}
		}
		i = 0;
		for(; i < 6; i++)
			if(app.scr_hensu[430 + i] == app.scr_hensu[1219])
				break;
		if(i == 6) {
			app.scr_hensu[1219] = app.scr_hensu[430];
			if(app.sys_save[KEY_DIR_16] == 0)
				fairy_narabi_reset(app);
		}
	}

	/// <summary>
	/// Does the same search as tairetu_idx_get, but over entries 113 to 118 of saved data slot idx.
	/// </summary>
	int sav_tairetu_idx_get(GameLib app, int chr, int idx)
	{
		int i;
		int rv = -1;
		for(i = 0; i < 6; i++) {
			if(app.sav_tmp_dat[idx][113 + i] == chr) {
				rv = i;
				break;
			}
		}
		return rv;
	}
}
