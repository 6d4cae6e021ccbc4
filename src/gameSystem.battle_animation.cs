/*
 * Drives battle presentation: it fires Animator triggers or bools for player, enemy and companion
 * models, restores their position, scale, colour and alpha, places effects at a character or at a
 * cached centre bone, shows a chart image once, and recounts the living enemies. Model slots are
 * split by index: slots below 8 and from KEY_DIR_1 up use the character animation tables, slots
 * from 8 up to KEY_DIR_1 use the enemy tables, and a companion sits at KEY_DIR_1 plus its owner's
 * slot. Delayed requests wait in two fixed queues of KEY_DIR_9 entries, chr_ani_end_req and
 * btl_obj_ani_req. obj_ani_end_chk and btl_obj_animation_chk count these down by one per call, so
 * every delay is measured in calls to them. efe_pos_hosei_data_init has to run before
 * efe_pos_hosei_chk, which reads the bone indexes it caches.
 */
using System;
using UnityEngine;

public partial class gameSystem {
    /// <summary>
    /// Holds an anime_name_tbl index, or 0 when nothing is recorded. The req methods set it, and
    /// obj_ani_end_set resets it when it queues the end of that same animation.
    /// </summary>
    public byte[] cobj_ani_type = new byte[GSYS.OBJ_MAX];	// per model slot, the held (bool) animation
    /// <summary>
    /// btl_chr_img_no selects the row, and efe_pos_hosei_data_init searches an enemy's transforms
    /// for a bone with that name.
    /// </summary>
    private string[] btl_mon_cen_bone_tbl = { "center", "center" };	// per monster image, its centre bone
    /// <summary>
    /// Each row is one preset. btl_cam_alpha_tra_reset reads columns 3 to 5 of the row chosen by
    /// btl_default_cam_type_get as the rotation target.
    /// </summary>
    private float[,] btl_cam_dat = { { -6, 4, 0, 20, 90, 0, 45 } };	// camera presets: position, angles, field of view
    private int[][] chart_chk_tbl;
    private short[] non_center_mov_efe_tbl;
    private short[] chr_center_mov_efe_tbl;

    /// <summary>
    /// Each entry is { animation index, object slot, wait }, and -1 in column 0 marks it free. A
    /// wait of 2 is lowered to 1 and then 0, so the end fires on the third call.
    /// </summary>
    private void obj_ani_end_chk(gameSystem.GameLib app) {
        for (int idx = 0; idx < KEY_DIR_9; idx++) {
            if (app.chr_ani_end_req[idx, 0] == -1) continue;
            if (app.chr_ani_end_req[idx, 2] != 0) app.chr_ani_end_req[idx, 2]--;
            else {
                // Column 0 picks the name from anime_name_tbl, and the string overload ends that
                // animation on the stored slot.
                obj_ani_end_set(app, app.chr_ani_end_req[idx, 1], anime_name_tbl[app.chr_ani_end_req[idx, 0]]);
                app.chr_ani_end_req[idx, 0] = -1;
                // Resetting the entry puts it back in the free pool for obj_ani_end_set.
                app.chr_ani_end_req[idx, 1] = app.chr_ani_end_req[idx, 2] = 0;
            }
        }
    }

    /// <summary>
    /// Takes the first free entry. When all KEY_DIR_9 entries are in use, the request is dropped
    /// without notice.
    /// </summary>
    private void obj_ani_end_set(gameSystem.GameLib app, int no, int obj_idx, int wait) {
        for (int i = 0; i < KEY_DIR_9; i++) {
            if (app.chr_ani_end_req[i, 0] == -1) {
                // The values are stored as sbyte, so each must lie between -128 and 127.
                app.chr_ani_end_req[i, 0] = (sbyte)no;
                app.chr_ani_end_req[i, 1] = (sbyte)obj_idx;
                app.chr_ani_end_req[i, 2] = (sbyte)wait;
                // If the animation being ended is the one recorded as held, the record is cleared
                // now, before the end actually fires.
                if (cobj_ani_type[obj_idx] == no) cobj_ani_type[obj_idx] = 0;
                break;
            }
        }
    }

    private void obj_nakama_ani_end_set(gameSystem.GameLib app, int no, int chr, int wait) {
        // The loop runs exactly once, so only the companion at KEY_DIR_1 + chr is handled, and
        // only if its model exists.
        for (int nakama_idx = 0; nakama_idx < 1; nakama_idx++) {
            if (GSYS.cobj_data_obj[KEY_DIR_1 + chr + nakama_idx] != null) {
                obj_ani_end_set(app, no, KEY_DIR_1 + chr + nakama_idx, wait);
            }
        }
    }

    /// <summary>
    /// This is the same as the overload above, but it ends the animation by name at once instead of
    /// queuing it.
    /// </summary>
    private void obj_nakama_ani_end_set(gameSystem.GameLib app, int chr, string ani_name) {
        for (int nakama_idx = 0; nakama_idx < 1; nakama_idx++) {
            if (GSYS.cobj_data_obj[KEY_DIR_1 + chr + nakama_idx] != null) {
                obj_ani_end_set(app, KEY_DIR_1 + chr + nakama_idx, ani_name);
            }
        }
    }

    /// <summary>
    /// idx is a battle position. The model slot comes from scr_hensu[1211 + idx], except that
    /// position 4 always maps to slot 4. ofsx is added to the stored x, and mode is not read.
    /// </summary>
    private void btl_chr_pos_reset(gameSystem.GameLib app, int idx, int mode, float ofsx, float sx, float sy, float sz, int n_mode) {
        int chr_idx = app.scr_hensu[1211 + idx];
        if (idx == 4) chr_idx = 4;
        M_postTranslate2(chr_idx, app.btl_chr_pos_dat[idx, 0] + ofsx, app.btl_chr_pos_dat[idx, 1], app.btl_chr_pos_dat[idx, 2]);
        M_postRotate(chr_idx, app.btl_chr_pos_dat[idx, 3], app.btl_chr_pos_dat[idx, 4], app.btl_chr_pos_dat[idx, 5]);
        // When btl_vector_flg_chk is nonzero, x scale is negated, which mirrors the model so it
        // faces the other way.
        if (btl_vector_flg_chk(app, idx) != 0) M_postScale(chr_idx, sx * -1, sy, sz);
        else M_postScale(chr_idx, sx, sy, sz);

        // Clears the extra x offset and the floating y offset that other code adds to this
        // position.
        app.kp_add_mini_ofs_x[idx] = app.kp_add_fuyuu_ofs_y[idx] = 0;

        // The companion is placed only when n_mode is nonzero and the character is still alive.
        if (n_mode != 0 && app.btl_chr_hp[idx] > 0) {
            for (int nakama_idx = 0; nakama_idx < 1; nakama_idx++) {
                if (GSYS.cobj_data_obj[KEY_DIR_1 + chr_idx + nakama_idx] != null) {
                    btl_nakama_pos_reset(app, chr_idx + nakama_idx, idx, app.btl_nakama_scale[idx, 0], app.btl_nakama_scale[idx, 1], app.btl_nakama_scale[idx, 2]);
                }
            }
        }
    }

    /// <summary>
    /// c_idx is the battle position. The offset row is the value stored at scr_hensu[691 + model
    /// slot] minus 260, so a stored 262 selects row 2 of btl_nakama_pos_dat_sub.
    /// </summary>
    private void btl_nakama_pos_reset(gameSystem.GameLib app, int nakama_idx, int c_idx, float sx, float sy, float sz) {
        int pos_idx = app.scr_hensu[691 + app.scr_hensu[1211 + c_idx]] - 260;
        // The position is the owner's base position plus the row's offset.
        M_postTranslate2(KEY_DIR_1 + nakama_idx, app.btl_chr_pos_dat[c_idx, 0] + app.btl_chr_pos[c_idx] * 0 + btl_nakama_pos_dat_sub[pos_idx][0], app.btl_chr_pos_dat[c_idx, 1] + btl_nakama_pos_dat_sub[pos_idx][1], app.btl_chr_pos_dat[c_idx, 2] + btl_nakama_pos_dat_sub[pos_idx][2]);
        btl_nakama_scale_reset(app, nakama_idx, c_idx, sx, sy, sz);
    }

    /// <summary>
    /// The companion mirrors together with its owner, because both check btl_vector_flg_chk on the
    /// same battle position.
    /// </summary>
    private void btl_nakama_scale_reset(gameSystem.GameLib app, int nakama_idx, int c_idx, float sx, float sy, float sz) {
        if (btl_vector_flg_chk(app, c_idx) != 0) M_postScale(KEY_DIR_1 + nakama_idx, sx * -1, sy, sz);
        else M_postScale(KEY_DIR_1 + nakama_idx, sx, sy, sz);
    }

    /// <summary>
    /// Removes every queued request for obj_idx, not only the first one, so no delayed animation
    /// for that object can fire afterwards.
    /// </summary>
    private void btl_obj_animation_req_clear(gameSystem.GameLib app, int obj_idx) {
        for (int i = 0; i < KEY_DIR_9; i++) {
            if (app.btl_obj_ani_req[i].obj_idx == obj_idx) {
                app.btl_obj_ani_req[i].obj_idx = -1;
                app.btl_obj_ani_req[i].mode = 0;
                app.btl_obj_ani_req[i].wait = 0;
                app.btl_obj_ani_req[i].fade_time = 0;
                app.btl_obj_ani_req[i].ani_name = string.Empty;
            }
        }
    }

    /// <summary>
    /// Queues an animation to start after wait calls of btl_obj_animation_chk. It goes into the
    /// first free entry and is dropped when the queue is full.
    /// </summary>
    private void btl_obj_animation_req2(gameSystem.GameLib app, int obj_idx, string ani_name, float fade_time, int mode, int wait) {
        for (int i = 0; i < KEY_DIR_9; i++) {
            if (app.btl_obj_ani_req[i].obj_idx == -1) {
                app.btl_obj_ani_req[i].obj_idx = obj_idx;
                app.btl_obj_ani_req[i].ani_name = ani_name;
                app.btl_obj_ani_req[i].fade_time = fade_time;
                app.btl_obj_ani_req[i].mode = mode;
                app.btl_obj_ani_req[i].wait = wait;
                break;
            }
        }
    }

    /// <summary>
    /// An entry whose wait is 0 fires immediately and is freed. Otherwise its wait drops by one, so
    /// a wait of 3 fires on the fourth call.
    /// </summary>
    private void btl_obj_animation_chk(gameSystem.GameLib app) {
        for (int i = 0; i < KEY_DIR_9; i++) {
            if (app.btl_obj_ani_req[i].obj_idx != -1) {
                if (app.btl_obj_ani_req[i].wait == 0) {
                    btl_obj_animation_req(app.btl_obj_ani_req[i].obj_idx, app.btl_obj_ani_req[i].ani_name, app.btl_obj_ani_req[i].fade_time, app.btl_obj_ani_req[i].mode);

                    app.btl_obj_ani_req[i].obj_idx = -1;
                    app.btl_obj_ani_req[i].mode = 0;
                    app.btl_obj_ani_req[i].wait = 0;
                    app.btl_obj_ani_req[i].fade_time = 0;
                    app.btl_obj_ani_req[i].ani_name = string.Empty;
                } else app.btl_obj_ani_req[i].wait--;
            }
        }
    }

    /// <summary>
    /// Compares ani_name with each anime_name_tbl entry through StringBuilder.Equals and returns
    /// the first match. An unknown name returns 0, so it silently maps to the first animation.
    /// </summary>
    public int btl_chr_ani_name_idx_get(string ani_name) {
        int key = 0;

        System.Text.StringBuilder sb_a = new System.Text.StringBuilder();
        sb_a.Length = 0;
        sb_a.Append(ani_name);

        for (int num = 0; num < anime_name_tbl.Length; ++num) {
            System.Text.StringBuilder sb_b = new System.Text.StringBuilder();
            sb_b.Append(anime_name_tbl[num]);
            if (sb_a.Equals(sb_b)) {
                key = num;
                break;
            }
        }

        return key;
    }

    /// <summary>
    /// Matches the same way as btl_chr_ani_name_idx_get, but returns -1 when no entry matches, so
    /// callers can tell when a name is missing.
    /// </summary>
    public int btl_chr_ani_name_idx_get2(string ani_name) {
        int key = -1;

        System.Text.StringBuilder sb_a = new System.Text.StringBuilder();
        sb_a.Length = 0;
        sb_a.Append(ani_name);

        int length = anime_name_tbl.Length;
        for (int num = 0; num < length; ++num) {
            System.Text.StringBuilder sb_b = new System.Text.StringBuilder();
            sb_b.Append(anime_name_tbl[num]);
            if (sb_a.Equals(sb_b)) {
                key = num;
                break;
            }
        }

        return key;
    }

    /// <summary>
    /// Searches emy_anime_name_tbl instead. As with the character version, a name that is not found
    /// yields 0.
    /// </summary>
    public int btl_emy_ani_name_idx_get(string ani_name) {
        int key = 0;

        System.Text.StringBuilder sb_a = new System.Text.StringBuilder();
        sb_a.Length = 0;
        sb_a.Append(ani_name);

        int length = emy_anime_name_tbl.Length;
        for (int num = 0; num < length; ++num) {
            System.Text.StringBuilder sb_b = new System.Text.StringBuilder();
            sb_b.Append(emy_anime_name_tbl[num]);
            if (sb_a.Equals(sb_b)) {
                key = num;
                break;
            }
        }

        return key;
    }

    /// <summary>
    /// Nothing happens when the slot has no model. fade_time and mode are accepted but not used
    /// here.
    /// </summary>
    private void btl_obj_animation_req(int obj_idx, string ani_name, float fade_time = 0f, int mode = 0) {
        if (GSYS.cobj_data_obj[obj_idx] != null) {
            int idx;
            // Player slots (below 8) and companion slots (KEY_DIR_1 and up) use the character
            // tables, and every other slot uses the enemy tables.
            if (obj_idx < 8 || obj_idx >= KEY_DIR_1) {
                idx = btl_chr_ani_name_idx_get(ani_name);
                // A type 0 animation is a one-shot trigger. A type 1 animation is a held bool,
                // whose name is recorded in cobj_ply_motion_name. Any other type does nothing.
                if (anime_type_tbl[idx] == 0) {
                    GSYS.obj_animator[obj_idx].SetTrigger(Glb.Wk.game_system.anime_name_tbl[idx]);
                } else if (anime_type_tbl[idx] == 1) {
                    GSYS.cobj_ply_motion_name[obj_idx] = ani_name;
                    GSYS.obj_animator[obj_idx].SetBool(Glb.Wk.game_system.anime_name_tbl[idx], true);
                }
            } else {
                idx = btl_emy_ani_name_idx_get(ani_name);
                if (emy_anime_type_tbl[idx] == 0) {
                    GSYS.obj_animator[obj_idx].SetTrigger(Glb.Wk.game_system.emy_anime_name_tbl[idx]);
                } else if (emy_anime_type_tbl[idx] == 1) {
                    GSYS.obj_animator[obj_idx].SetBool(Glb.Wk.game_system.emy_anime_name_tbl[idx], true);
                    GSYS.cobj_ply_motion_name[obj_idx] = ani_name;
                }
            }
        }
    }

    /// <summary>
    /// Sets every bool-type character animation on slot chr to false, except index non_ani_idx.
    /// Passing -1 turns them all off. The recorded motion name is then cleared.
    /// </summary>
    private void chr_btl_animation_all_stop(gameSystem.GameLib app, int chr, int non_ani_idx) {
        if (GSYS.cobj_data_obj[chr] != null) {
            int length = anime_name_tbl.Length;
            for (int num = 0; num < length; ++num) {
                if (anime_type_tbl[num] == 1 && (non_ani_idx == -1 || non_ani_idx != num))
                    GSYS.obj_animator[chr].SetBool(anime_name_tbl[num], false);
            }
            GSYS.cobj_ply_motion_name[chr] = string.Empty;
        }
    }

    /// <summary>
    /// Same as chr_btl_animation_all_stop, but for the companion at KEY_DIR_1 + chr.
    /// </summary>
    private void nakama_btl_animation_all_stop(gameSystem.GameLib app, int chr, int non_ani_idx) {
        if (GSYS.cobj_data_obj[KEY_DIR_1 + chr] != null) {
            int length = anime_name_tbl.Length;
            for (int num = 0; num < length; ++num) {
                if (anime_type_tbl[num] == 1 && (non_ani_idx == -1 || non_ani_idx != num))
                    GSYS.obj_animator[KEY_DIR_1 + chr].SetBool(anime_name_tbl[num], false);
            }
            GSYS.cobj_ply_motion_name[KEY_DIR_1 + chr] = string.Empty;
        }
    }

    /// <summary>
    /// Queues the animation through btl_obj_animation_req2, then records a held bool at once,
    /// before it actually starts. Index 6 is never recorded. obj_base moves chr into the companion
    /// range.
    /// </summary>
    private void btl_animation_req2(gameSystem.GameLib app, int chr, int ani_idx, float fade_time, int mode, int wait, int obj_base = 0) {
        btl_obj_animation_req2(app, obj_base + chr, anime_name_tbl[ani_idx], fade_time, mode, wait);
        if (GSYS.cobj_data_obj[obj_base + chr] != null) {
            if (anime_type_tbl[ani_idx] == 1 && ani_idx != 6) cobj_ani_type[obj_base + chr] = (byte)ani_idx;
        }
    }

    /// <summary>
    /// Plays the animation now, and records held bools the same way, with index 6 again skipped.
    /// </summary>
    private void btl_animation_req(int chr, int ani_idx, float fade_time, int mode, int obj_base = 0) {
        btl_obj_animation_req(obj_base + chr, anime_name_tbl[ani_idx], fade_time, mode);
        if (GSYS.cobj_data_obj[obj_base + chr] != null) {
            if (anime_type_tbl[ani_idx] == 1 && ani_idx != 6) cobj_ani_type[obj_base + chr] = (byte)ani_idx;
        }
    }

    /// <summary>
    /// Runs only when the companion model at KEY_DIR_1 + chr exists, and passes KEY_DIR_1 as the
    /// slot base.
    /// </summary>
    private void btl_n_animation_req(gameSystem.GameLib app, int chr, int ani_idx, float fade_time, int mode) {
        if (GSYS.cobj_data_obj[KEY_DIR_1 + chr] != null) {
            btl_animation_req(chr, ani_idx, fade_time, mode, KEY_DIR_1);
        }
    }

    private void btl_n_animation_req2(gameSystem.GameLib app, int chr, int ani_idx, float fade_time, int mode, int wait) {
        if (GSYS.cobj_data_obj[KEY_DIR_1 + chr] != null) {
            btl_animation_req2(app, chr, ani_idx, fade_time, mode, wait, KEY_DIR_1);
        }
    }

    /// <summary>
    /// Enemy slots begin at 8, so enemy chr uses slot 8 + chr, with names and types taken from the
    /// enemy tables.
    /// </summary>
    private void btl_emy_animation_req(int chr, int ani_idx, float fade_time = 0f, int mode = 0) {
        btl_obj_animation_req(8 + chr, emy_anime_name_tbl[ani_idx], fade_time, mode);
        if (GSYS.cobj_data_obj[8 + chr] != null) {
            if (emy_anime_type_tbl[ani_idx] == 1 && ani_idx != 6) cobj_ani_type[8 + chr] = (byte)ani_idx;
        }
    }

    /// <summary>
    /// Unlike the other req methods, this delayed enemy version also records index 6 as held.
    /// </summary>
    private void btl_emy_animation_req2(gameSystem.GameLib app, int chr, int ani_idx, float fade_time, int mode, int wait) {
        btl_obj_animation_req2(app, 8 + chr, emy_anime_name_tbl[ani_idx], fade_time, mode, wait);
        if (GSYS.cobj_data_obj[8 + chr] != null) {
            if (emy_anime_type_tbl[ani_idx] == 1) cobj_ani_type[8 + chr] = (byte)ani_idx;
        }
    }

    /// <summary>
    /// Writes the effect position into efe_pos in hundredths of a unit, truncated to int, so x =
    /// 1.234 is stored as 123.
    /// </summary>
    private void efe_pos_set(gameSystem.GameLib app, int idx, int mode) {
        // Players and the KEY_DIR_SC_UP position start from their stored base position. With mode
        // 2 and an existing model, the model's live transform position replaces it.
        if (idx < app.btl_ply_max || idx == KEY_DIR_SC_UP) {
            app.efe_pos[0] = (int)((app.btl_chr_pos_dat[idx, 0] + app.btl_chr_pos[idx] * 0) * 100);
            app.efe_pos[1] = (int)(app.btl_chr_pos_dat[idx, 1] * 100);
            app.efe_pos[2] = (int)(app.btl_chr_pos_dat[idx, 2] * 100);

            if (mode == 2 && GSYS.cobj_data_obj[app.scr_hensu[1211 + idx]] != null) {
                app.efe_pos[0] = (int)(GSYS.cobj_data_obj[app.scr_hensu[1211 + idx]].transform.position.x * 100);
                app.efe_pos[1] = (int)(GSYS.cobj_data_obj[app.scr_hensu[1211 + idx]].transform.position.y * 100);
                app.efe_pos[2] = (int)(GSYS.cobj_data_obj[app.scr_hensu[1211 + idx]].transform.position.z * 100);
            }
        } else {
            // Enemies take their position from emy_pos_get using their area minus 6, and
            // btl_chr_pos_ofsz is added to z.
            app.efe_pos[0] = (int)(emy_pos_get(app, idx, app.btl_chr_area[idx] - 6, 0) * 100);
            app.efe_pos[1] = (int)(emy_pos_get(app, idx, app.btl_chr_area[idx] - 6, 1) * 100);
            app.efe_pos[2] = (int)((emy_pos_get(app, idx, app.btl_chr_area[idx] - 6, 2) + app.btl_chr_pos_ofsz[idx]) * 100);
        }
    }

    /// <summary>
    /// Caches, for each battle position, the index of the centre bone within the model's
    /// GetComponentsInChildren(Transform) array. Passing -1 refreshes every position, and any other
    /// value refreshes only that one. The value stays -1 when there is no model or no bone.
    /// </summary>
    private void efe_pos_hosei_data_init(gameSystem.GameLib app, int chr_idx) {
        int key1 = 0;
        int key2 = app.btl_chr_max;
        if (chr_idx != -1) {
            key1 = chr_idx;
            key2 = chr_idx + 1;
        }

        for (int index1 = key1; index1 < key2; ++index1) {
            app.center_trans_idx_keep[index1] = -1;

            // Enemy positions from btl_ply_max upward use model slot 8 + (index - btl_ply_max),
            // and the bone name comes from btl_mon_cen_bone_tbl by image number.
            if (index1 >= app.btl_ply_max && index1 < app.btl_chr_max) {
                if (GSYS.cobj_data_obj[8 + index1 - app.btl_ply_max] != null) {
                    System.Text.StringBuilder sb_a = new System.Text.StringBuilder();
                    sb_a.Length = 0;
                    sb_a.Append(btl_mon_cen_bone_tbl[(int)app.btl_chr_img_no[index1]]);

                    UnityEngine.Component[] componentsInChildren = GSYS.cobj_data_obj[8 + index1 - app.btl_ply_max].GetComponentsInChildren(typeof(Transform));

                    int length = componentsInChildren.Length;
                    for (int index2 = 0; index2 < length; ++index2) {
                        System.Text.StringBuilder sb_b = new System.Text.StringBuilder();
                        sb_b.Length = 0;
                        sb_b.Append(componentsInChildren[index2].gameObject.name);
                        if (sb_a.Equals(sb_b)) {
                            app.center_trans_idx_keep[index1] = (short)index2;
                            break;
                        }
                    }
                }
            } else {
                // Player positions use the model slot stored in scr_hensu and always look for a
                // bone named "center".
                int index2 = app.scr_hensu[1211 + index1];
                if (GSYS.cobj_data_obj[index2] != null) {
                    System.Text.StringBuilder sb_a = new System.Text.StringBuilder();
                    sb_a.Length = 0;
                    sb_a.Append("center");

                    UnityEngine.Component[] componentsInChildren = GSYS.cobj_data_obj[index2].GetComponentsInChildren(typeof(Transform));

                    int length = componentsInChildren.Length;
                    for (int index3 = 0; index3 < length; ++index3) {
                        System.Text.StringBuilder sb_b = new System.Text.StringBuilder();
                        sb_b.Length = 0;
                        sb_b.Append(componentsInChildren[index3].gameObject.name);
                        if (sb_a.Equals(sb_b)) {
                            app.center_trans_idx_keep[index1] = (short)index3;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns 1 when the centre bone decides efe_pos, and 0 otherwise. It needs battle_flg set and
    /// a cached bone index from efe_pos_hosei_data_init.
    /// </summary>
    private int efe_pos_hosei_chk(gameSystem.GameLib app, int idx, int efe_no) {
        int key = 0;
        if (app.battle_flg && app.center_trans_idx_keep[idx] != -1) {
            int length;
            int index;
            if (idx >= app.btl_ply_max && idx < KEY_DIR_SC_UP) {
                if (GSYS.cobj_data_obj[8 + idx - app.btl_ply_max] == null) {
                    return key;
                }

                // For enemies the table lists effects to exclude: the bone is used only when
                // efe_no is not found, because then the search leaves index equal to length.
                length = non_center_mov_efe_tbl.Length;
                for (index = 0; index < length; ++index) {
                    if ((int)non_center_mov_efe_tbl[index] == efe_no) {
                        break;
                    }
                }
            } else {
                if (GSYS.gobj3d_tbl[app.scr_hensu[1211 + idx]] == null) {
                    return key;
                }

                length = chr_center_mov_efe_tbl.Length;
                for (index = 0; index < length; ++index) {
                    if ((int)chr_center_mov_efe_tbl[index] == efe_no) {
                        break;
                    }
                }

                // For players the table lists effects to include, so the result is inverted. A
                // match sets index to length and the bone is used. No match sets index to length -
                // 1 and the bone is skipped, unless efe_no is -1.
                if (index != length) {
                    index = length;
                } else {
                    index = length - 1;
                }
            }

            if (index == length || efe_no == -1) {
                Component[] componentsInChildren;
                if (idx >= app.btl_ply_max) {
                    componentsInChildren = GSYS.cobj_data_obj[8 + idx - app.btl_ply_max].GetComponentsInChildren(typeof(Transform));
                } else {
                    componentsInChildren = GSYS.cobj_data_obj[app.scr_hensu[1211 + idx]].GetComponentsInChildren(typeof(Transform));
                }

                // The cached index is checked against the current array. If it is out of range,
                // efe_pos stays unchanged but 1 is still returned.
                if (app.center_trans_idx_keep[idx] < componentsInChildren.Length) {
                    Vector3 pos = componentsInChildren[app.center_trans_idx_keep[idx]].gameObject.transform.position;
                    // An efe_no of -1 turns efe_pos x and y into an offset from the bone, for
                    // example 500 - 320 = 180, and leaves z alone. Any other effect is placed
                    // exactly on the bone.
                    if (efe_no == -1) {
                        app.efe_pos[0] = app.efe_pos[0] - (int)(pos.x * 100.0f);
                        app.efe_pos[1] = app.efe_pos[1] - (int)(pos.y * 100.0f);
                    } else {
                        app.efe_pos[0] = (int)(pos.x * 100.0f);
                        app.efe_pos[1] = (int)(pos.y * 100.0f);
                        app.efe_pos[2] = (int)(pos.z * 100.0f);
                    }
                }

                key = 1;
            }
        }

        return key;
    }

    /// <summary>
    /// Mode 1 covers enemies only, mode 2 covers everyone, and any other mode covers players only.
    /// Players always get their colour back at full alpha, while enemies get it only when alive.
    /// </summary>
    private void btl_cha_alpha_reset(gameSystem.GameLib app, int mode) {
        int num1 = 0;
        int btlChrMax = app.btl_ply_max;
        if (mode == 1) {
            num1 = app.btl_ply_max;
            btlChrMax = app.btl_chr_max;
        } else if (mode == 2) {
            btlChrMax = app.btl_chr_max;
        }

        for (int index = num1; index < btlChrMax; ++index) {
            if (app.btl_chr_hp[index] > 0 || index < app.btl_ply_max) {
                g3d_col_set_chr(app, app.btl_chr_area[index], app.btl_chr_col[index, 0], app.btl_chr_col[index, 1], app.btl_chr_col[index, 2], 1f, 0);
                app.btl_chr_alpha[index] = 100;
            }
        }
    }

    /// <summary>
    /// Each player gets an alpha request of 0 when flag bit 524288 is set and 100 when it is not.
    /// </summary>
    private void btl_alpha_pos_reset(gameSystem.GameLib app) {
        for (int index = 0; index < app.btl_ply_max; ++index) {
            if (index < app.btl_ply_max) {
                if ((app.btl_chr_flg[index] & 524288) == 0)
                    btl_chr_alpha_req_set(app, index, 100, 1, 0);
                else
                    btl_chr_alpha_req_set(app, index, 0, 1, 0);
            }
        }

        // Visible players without flag bit 16777216 return to their base pose along with their
        // companion. The first character in the action queue also turns back to its stored angles
        // when camera roll was active.
        for (int index = 0; index < app.btl_ply_max; ++index) {
            if (app.btl_chr_alpha[index] != 0 && (app.btl_chr_flg[index] & 16777216) == 0) {
                btl_chr_pos_reset(app, index, 1, app.btl_chr_pos[index] * 0, app.btl_chr_scale[index, 0], app.btl_chr_scale[index, 1], app.btl_chr_scale[index, 2], 1);
                if (app.btl_efe_cam_roll_flg && index == app.btl_act_que_tbl[0])
                    btl_chr_rotate_req_set(app, index, new Vector3(app.btl_chr_pos_dat[index, 3], app.btl_chr_pos_dat[index, 4], app.btl_chr_pos_dat[index, 5]), 8, 0);
            }
        }
    }

    /// <summary>
    /// With camera type 0 only the acting character's colour is restored. In phase 6 each visible
    /// player is handled, but the colour call still targets the acting character's area.
    /// </summary>
    private void btl_alpha_pos_rreset(gameSystem.GameLib app) {
        if (app.btl_gcam_type == 0 || app.btl_gcam_type == 0 || app.btl_gcam_type == 0) {
            g3d_col_set_chr(app, app.btl_chr_area[app.btl_act_que_tbl[0]], app.btl_chr_col[app.btl_act_que_tbl[0], 0], app.btl_chr_col[app.btl_act_que_tbl[0], 1], app.btl_chr_col[app.btl_act_que_tbl[0], 2], 1f, 0);
        } else if (app.btl_pha == 6) {
            for (int index = 0; index < app.btl_ply_max; ++index) {
                if (app.btl_chr_alpha[index] != 0) {
                    if ((app.btl_chr_flg[index] & 524288) == 0)
                        g3d_col_set_chr(app, app.btl_chr_area[app.btl_act_que_tbl[0]], app.btl_chr_col[app.btl_act_que_tbl[0], 0], app.btl_chr_col[app.btl_act_que_tbl[0], 1], 1f, 1f, 0);
                    else
                        g3d_col_set_chr(app, app.btl_chr_area[app.btl_act_que_tbl[0]], app.btl_chr_col[app.btl_act_que_tbl[0], 0], app.btl_chr_col[app.btl_act_que_tbl[0], 1], 0.0f, 1f, 0);

                    // The rotation here uses the same rule as in btl_alpha_pos_reset.
                    if ((app.btl_chr_flg[index] & 16777216) == 0) {
                        btl_chr_pos_reset(app, index, 1, app.btl_chr_pos[index] * 0, app.btl_chr_scale[index, 0], app.btl_chr_scale[index, 1], app.btl_chr_scale[index, 2], 1);
                        if (app.btl_efe_cam_roll_flg && index == app.btl_act_que_tbl[0])
                            btl_chr_rotate_req_set(app, index, new Vector3(app.btl_chr_pos_dat[index, 3], app.btl_chr_pos_dat[index, 4], app.btl_chr_pos_dat[index, 5]), 8, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// When btl_short_cut_num is at least KEY_DIR_2, only players are processed. Alive, unhidden
    /// characters get alpha 100, or keep their current alpha in mode 1, and everyone else gets 0.
    /// </summary>
    private void btl_cam_alpha_tra_reset(gameSystem.GameLib app, int mode) {
        for (int index = 0; index < app.btl_chr_max; ++index) {
            if (app.btl_short_cut_num < KEY_DIR_2 || index < app.btl_ply_max) {
                if ((app.btl_chr_flg[index] & 524288) == 0) {
                    if (app.btl_chr_hp[index] > 0 || index < app.btl_ply_max) {
                        if (mode != 1) {
                            btl_chr_alpha_req_set(app, index, 100, 1, 0);
                        } else {
                            btl_chr_alpha_req_set(app, index, app.btl_chr_alpha[index], 1, 0);
                        }
                        // Skips the fall-through to alpha 0 that is meant for hidden or defeated
                        // characters.
                        continue;
                    }
                }

                btl_chr_alpha_req_set(app, index, 0, 1, 0);
            }
        }

        for (int index = 0; index < app.btl_ply_max; ++index) {
            // The mask 17301504 equals 524288 + 16777216, so players with either flag bit set are
            // not repositioned.
            if (app.btl_chr_alpha[index] != 0 && (app.btl_chr_flg[index] & 17301504) == 0) {
                btl_chr_pos_reset(app, index, 1, app.btl_chr_pos[index] * 0, app.btl_chr_scale[index, 0], app.btl_chr_scale[index, 1], app.btl_chr_scale[index, 2], 1);
                if (app.btl_efe_cam_roll_flg && index == app.btl_act_que_tbl[0])
                    btl_chr_rotate_req_set(app, index, new Vector3(app.btl_chr_pos_dat[index, 3], app.btl_chr_pos_dat[index, 4], app.btl_chr_pos_dat[index, 5]), 8, 0);
            }
        }

        // Enemies are put back at their area position. Dead or hidden ones are placed 7 units
        // higher on y.
        if (app.btl_short_cut_num < KEY_DIR_2) {
            for (int index = app.btl_ply_max; index < app.btl_chr_max; ++index) {
                if (app.btl_chr_hp[index] > 0 && (app.btl_chr_flg[index] & 524288) == 0) {
                    M_postTranslate2(8 + index - app.btl_ply_max, emy_pos_get(app, index, app.btl_chr_area[index] - 6, 0), emy_pos_get(app, index, app.btl_chr_area[index] - 6, 1), emy_pos_get(app, index, app.btl_chr_area[index] - 6, 2) + app.btl_chr_pos_ofsz[index]);
                } else {
                    M_postTranslate2(8 + index - app.btl_ply_max, emy_pos_get(app, index, app.btl_chr_area[index] - 6, 0), emy_pos_get(app, index, app.btl_chr_area[index] - 6, 1) + 7f, emy_pos_get(app, index, app.btl_chr_area[index] - 6, 2) + app.btl_chr_pos_ofsz[index]);
                }

                app.kp_add_fuyuu_ofs_y[index] = 0;
                // stat_icon_draw_time is indexed by enemy number, so it subtracts btl_ply_max.
                app.stat_icon_draw_time[index - app.btl_ply_max] = 0;
            }
        }

        // Turns the acting player back once after an attack. Clearing atk_rot_req_flg stops the
        // rotation from repeating on the next reset.
        if ((app.other_flg & KEY_DIR_2) == 0 && app.atk_rot_req_flg && app.btl_act_que_tbl[0] < app.btl_ply_max) {
            btl_chr_rotate_req_set(app, app.btl_act_que_tbl[0], new Vector3(app.btl_chr_pos_dat[app.btl_act_que_tbl[0], 3], app.btl_chr_pos_dat[app.btl_act_que_tbl[0], 4], app.btl_chr_pos_dat[app.btl_act_que_tbl[0], 5]), 5, 0);
            app.atk_rot_req_flg = false;
        }

        // Mode 1 leaves the camera alone. Otherwise, after a camera roll, object KEY_DIR_8 is
        // rotated to the preset angles and the roll flag is cleared. Without a roll, set_3d_camera
        // gets 1 only in mode 2 when the default type has changed, and 0 in every other case.
        if (mode != 1) {
            int nowDefCamType = app.now_def_cam_type;
            int num = btl_default_cam_type_get(app, 1);
            if (app.btl_efe_cam_roll_flg) {
                btl_chr_rotate_req_set(app, KEY_DIR_8, new Vector3(btl_cam_dat[num, 3], btl_cam_dat[num, 4], btl_cam_dat[num, 5]), 8, 0);
                app.btl_efe_cam_roll_flg = false;
                app.btl_gcam_type = num;
            } else if (mode == 2 && num != nowDefCamType) {
                set_3d_camera(app, num, 1, 0, 0);
            } else {
                set_3d_camera(app, num, 0, 0, 0);
            }
        }

        // Leaving a skill effect starts the ambient light change timer. The skill flag is cleared
        // in every case.
        if (app.skl_effect_on) {
            app.ambient_light_chg_tim = KEY_DIR_6;
        }

        app.skl_effect_on = false;
    }

    private void skl_item_act_set(gameSystem.GameLib app, int mode, byte top_target_flg, int skl_tag, int wait) {
    }

    /// <summary>
    /// Returns 1 for every idx.
    /// </summary>
    private float btl_efe_size_get(gameSystem.GameLib app, int idx) {
        float num = 1f;
        return num;
    }

    /// <summary>
    /// chart_chk_tbl rows hold { scr_flg index, expected value, image number }. On a match, the
    /// current phase is saved, phase KEY_DIR_24 starts with a 5-step intro, and 1 is returned.
    /// </summary>
    private int btl_chart_draw_chk(gameSystem.GameLib app, int chk_no) {
        int num = 0;
        if (app.scr_flg[chart_chk_tbl[chk_no][0]] == chart_chk_tbl[chk_no][1]) {
            app.soft_label[0] = string.Empty;
            app.c_menu_return[0] = 0;
            app.kepp_btl_pha = app.btl_pha;
            app.btl_pha = KEY_DIR_24;
            app.btl_chart_draw_cnt = 5;
            // Setting the flag to 1 stops a later call from matching again, unless the expected
            // value is itself 1.
            app.scr_flg[chart_chk_tbl[chk_no][0]] = 1;
            image_ptn_set_name_png(app, "set1", KEY_DIR_16, null, -1, chart_chk_tbl[chk_no][2], KEY_ALL_WORK_IDX);
            num = 1;
            app.not_flip_cnt = 3;
        }

        return num;
    }

    private void btl_chart_draw(gameSystem.GameLib app) {
        // The scale in percent grows as btl_chart_draw_cnt counts down from 5 and reaches 100 at
        // 0. The image stays centred on (480, 320).
        int num1 = 100 - KEY_DIR_6 * app.btl_chart_draw_cnt;
        int num2 = SYS_KEY_BUTTON_MOVE_END * num1 / 100;
        int num3 = SYS_KEY_BUTTON_OFF * num1 / 100;

        SprReq(shared_data.all_img[KEY_DIR_16], 480 - num2 / 2, 320 - num3 / 2, -1, -1, -1, -1, 0, 0, num1, num1, 0, -1, 0);
        if (app.btl_chart_draw_cnt != 0) {
            app.btl_chart_draw_cnt--;
        } else {
            // Once the intro is done, input is taken over the whole screen. A prompt is drawn at
            // the image's lower right and moves up and down by 0 to 4 pixels, changing every 8
            // ticks.
            sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
            draw_ptn(app, 217, 480 + num2 / 2 - 101, 320 + num3 / 2 - KEY_DIR_8 - KEY_DIR_20 + app.sysTim / 8 % 5);
            // A button in mask 17408 closes the chart: it restores the soft key, frees the image,
            // returns to the saved phase and plays a sound.
            if ((app.joyTrg & 17408L) != 0L) {
                app.sftKeyChg = app.sftKeyNum;
                app.sftKeyNum = 0;
                image_delete(app, KEY_DIR_16);
                app.btl_pha = app.kepp_btl_pha;
                app.not_flip_cnt = 1;
                snd_req_sub(app, KEY_DIR_10, 1);
            }
        }
    }

    /// <summary>
    /// Counts the living enemies and the living enemies flagged in monster_dat_tbl. It returns 1
    /// when either count has changed, so the caller can refresh.
    /// </summary>
    private int emy_zenmetu_chk(gameSystem.GameLib app) {
        int num1 = 0;
        short num2 = 0;
        short num3 = 0;
        short num4 = 0;
        int index;
        for (index = 0; index < app.btl_chr_max; ++index) {
            if (app.btl_chr_hp[index] <= 0)
                ++num3;
        }

        // monster_dat_tbl and btl_emy_no are indexed by enemy number, meaning the battle position
        // minus btl_ply_max.
        for (index = app.btl_ply_max; index < app.btl_chr_max; ++index) {
            if (app.btl_chr_hp[index] > 0) {
                ++num2;
                if (((int)app.monster_dat_tbl[index - app.btl_ply_max][KEY_DIR_6] & SYS_KEY_BUTTON_ON) != 0 && (app.btl_emy_no[index - app.btl_ply_max] < 999 || app.btl_emy_no[index - app.btl_ply_max] >= 160 || app.btl_emy_no[index - app.btl_ply_max] >= 999 && app.btl_emy_no[index - app.btl_ply_max] < 1005 && app.btl_chr_agl[index] == 0))
                    ++num4;
            }
        }

        // The death count is stored only when the living count has changed.
        if (app.btl_mst_max != (int)num2) {
            app.btl_mst_max = (int)num2;
            if (app.btl_chr_death != (int)num3)
                app.btl_chr_death = (int)num3;
            num1 = 1;
        }

        if (app.takara_num != num4) {
            app.takara_num = (sbyte)num4;
            num1 = 1;
        }

        // When every remaining enemy is a flagged one, for example 2 alive and 2 flagged, the
        // result is forced to 0.
        if (num1 != 0 && app.btl_mst_max - (int)app.takara_num <= 0)
            num1 = 0;
        return num1;
    }
}
