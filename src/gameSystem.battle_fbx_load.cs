/*
 * Manages the battle models, textures and shadow objects: freeing them, rebuilding or reloading
 * them, and loading companion models. btl_fbx_tex_release clears slots in the shared GSYS tables
 * and in tex_tbl, unloads unused assets and runs the garbage collector; in battle it also sets
 * GSYS.btl_release_tex_flg. btl_fbx_tex_reset reads that flag. When it is set, characters are
 * restored from the state kept in app and the flag is cleared; otherwise party models are read
 * again from resource paths. On a retry or follow-on battle, btl_chr_fbx_reset and
 * btl_nakama_fbx_road_idx restart existing animators instead of reloading. get_fast_chr_idx scans
 * battle areas for the first occupied one.
 */
using UnityEngine;

public partial class gameSystem {
	/// <summary>
	/// Texture slots addressed by fixed numbers; an entry is released by setting it to null.
	/// </summary>
	public Texture2D[] tex_tbl;
	/// <summary>
	/// Companion X and Y scale, indexed by companion id minus 260.
	/// </summary>
	float[][] btl_nakama_scale_sub;
	/// <summary>
	/// Companion shadow data, indexed by companion id minus 260: entries 0 and 1 are the shadow's X
	/// and Y scale, and 2 and 3 its X and Z offsets.
	/// </summary>
	float[][] btl_nakama_kage_scale_sub;
	/// <summary>
	/// Returns the character index of the first area that area_chr_idx_get reports as occupied, or
	/// -1 if there is none. idx_mode 0 scans areas 0 to 5, and any other value scans 6 up to
	/// KEY_DIR_4. chk_mode 0 scans forward; any other value scans backward and may reject hits, so
	/// the scan moves on to the next area.
	/// </summary>
	int get_fast_chr_idx(gameSystem.GameLib app, int idx_mode, int chk_mode) {

		int a, fast_idx = -1, from_idx, to_idx;
		from_idx = 0;
		to_idx = 6;
		if (idx_mode != 0) {
			from_idx = 6;
			to_idx = KEY_DIR_4;
		}
		if (chk_mode == 0) {
			for (a = from_idx; a < to_idx; a++) {
				fast_idx = area_chr_idx_get(app, a);
				if (fast_idx != -1) {
					break;
				}
			}
		} else {
			for (a = to_idx - 1; a >= from_idx; a--) {
				fast_idx = area_chr_idx_get(app, a);
				// When btl_com_dat is 3 this filter is skipped, so the last occupied area in the
				// range is returned as found.
				if (fast_idx != -1 && app.btl_com_dat != 3) {
					// A hit is rejected in two cases. First, when the command is 1 or skill column
					// 3 is 5, and btl_atk_chk returns 0. Second, when the command is not 1, the
					// character size is not 2, skill column 3 is 4 or 6, and its position is not
					// 0.
					if (((app.btl_com_dat == 1 || skill_data_tbl[app.skillIdxSta][3] == 5) && btl_atk_chk(app, fast_idx) == 0) || (app.btl_com_dat != 1 && app.btl_chr_size[fast_idx] != 2 && (skill_data_tbl[app.skillIdxSta][3] == 4 || skill_data_tbl[app.skillIdxSta][3] == 6) && app.btl_chr_pos[fast_idx] != 0)) {
						fast_idx = -1;
					}
				}
				if (fast_idx != -1) {
					break;
				}
			}
		}
		return fast_idx;
	}
	/// <summary>
	/// Returns 0 for every call; neither argument is read.
	/// </summary>
	int btl_default_cam_type_get(gameSystem.GameLib app, int mode) {
		return 0;
	}
	/// <summary>
	/// Frees model objects and textures. In battle it clears model slots 8 to 14, enemy effect
	/// objects, shadow slots 61 to 66, slots 67 and 68, and the map effect, then sets the flags
	/// that btl_fbx_tex_reset checks. Outside battle it clears party slots below
	/// sys_save[KEY_DIR_29] and slot 4 with their textures. Both paths end by unloading unused
	/// assets and collecting garbage.
	/// </summary>
	public void btl_fbx_tex_release(gameSystem.GameLib app) {

		short a;
		// Everything in this branch up to the map effect is skipped when non_tex_load_flg is true;
		// the name reset, flags and collection below still run.
		if (GSYS.game_btl_flg) {
			///プレイヤー部分

			if (app.non_tex_load_flg == false) {
				for (a = 140; a <= 145; a++) {//全プレイヤーテクスチャ
					if (tex_tbl[a] != null) {
						tex_tbl[a] = null;
					}
				}
				// A slot's object is destroyed, and its animator and renderer links dropped, only
				// when cobj_data_obj holds one; its color is forced to black and its kept file
				// name is reset.
				for (a = 8; a <= 14; a++) {
					if (GSYS.gobj3d_tbl[a] != null) {
						if (GSYS.gobj3d_tbl[a] != null) {
							GSYS.gobj3d_tbl[a] = null;
						}
						if (GSYS.cobj_data_obj[a] != null) {
							GSYS.obj_animator[a] = null;
							GSYS.obj_renderer[a] = null;
							GSYS.obj_color[a] = Color.black;//マスク用強制カラー
							GameObject.Destroy(GSYS.cobj_data_obj[a]);
							GSYS.cobj_data_obj[a] = null;
						}

						GSYS.keep_read_fbx_name[a] = "\0";
					} else {
						if (GSYS.cobj_data_obj[a] != null) {
							GSYS.obj_animator[a] = null;
							GSYS.obj_renderer[a] = null;
							GSYS.obj_color[a] = Color.black;//マスク用強制カラー
							GameObject.Destroy(GSYS.cobj_data_obj[a]);
							GSYS.cobj_data_obj[a] = null;

							GSYS.keep_read_fbx_name[a] = "\0";
						}
					}

				}

			///モンスター部分
			for (a = (short)app.btl_ply_max; a < app.btl_chr_max; a++) {
				if (app.btl_efe_obj_id_emy[a - app.btl_ply_max] != null) {
					GameObject.Destroy(app.btl_efe_obj_id_emy[a - app.btl_ply_max]);
					app.btl_efe_obj_id_emy[a - app.btl_ply_max] = null;
				}
			}
			///モンスター・プレイヤー共通部分
			//影用モデル
			if (app.shadow_use_flg == false || app.sys_save[145] != 2) {
				for (a = 61; a <= 66; a++) {
					GSYS.obj_renderer[a] = null;
					if (GSYS.gobj3d_tbl[a] != null) {
						GSYS.gobj3d_tbl[a] = null;
					}
					if (GSYS.cobj_data_obj[a] != null) {
						GameObject.Destroy(GSYS.cobj_data_obj[a]);
						GSYS.cobj_data_obj[a] = null;
					}
					GSYS.keep_read_fbx_name[a] = "\0";
				}
			}
			//影残像用
			if (GSYS.gobj3d_tbl[67] != null) {
				GSYS.gobj3d_tbl[67] = null;
			}
			if (GSYS.cobj_data_obj[67] != null) {
				GSYS.obj_color[67] = Color.black;//マスク用強制カラー
				GSYS.obj_renderer[67] = null;
				GameObject.Destroy(GSYS.cobj_data_obj[67]);
				GSYS.cobj_data_obj[67] = null;
			}
			GSYS.keep_read_fbx_name[67] = "\0";
			if (GSYS.gobj3d_tbl[68] != null) {
				GSYS.gobj3d_tbl[68] = null;
			}
			if (GSYS.cobj_data_obj[68] != null) {
				GSYS.obj_color[68] = Color.black;//マスク用強制カラー
				GSYS.obj_renderer[68] = null;
				GameObject.Destroy(GSYS.cobj_data_obj[68]);
				GSYS.cobj_data_obj[68] = null;
			}
			GSYS.keep_read_fbx_name[68] = "\0";

			if (app.btl_map_efe != null) {
				GameObject.Destroy(app.btl_map_efe);
				app.btl_map_efe = null;
			}
			}
			// btl_release_tex_flg tells btl_fbx_tex_reset to rebuild from saved state rather than
			// reload from resources.
			keep_read_tex_name_reset();
			GSYS.btl_release_tex_flg = true;
			GSYS.btl_release_tex_flg2 = false;
			GSYS.emy_tex_png_flg = false;
			// UnloadUnusedAssets can only free assets no longer referenced, which is why the slots
			// above are nulled first; the second Collect reclaims objects released by finalizers.
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
		} else {
			//プレイヤー部分

			for (a = 0; a < app.sys_save[KEY_DIR_29]; a++) {
				if (a == 0 && app.customizeModelLoadFlg == true) {
				} else {
					if (GSYS.gobj3d_tbl[a] != null) {
						GSYS.gobj3d_tbl[a] = null;
					}
					if (GSYS.cobj_data_obj[a] != null) {
						GSYS.obj_animator[a] = null;
						GSYS.obj_renderer[a] = null;
						GSYS.obj_color[a] = Color.black;//マスク用強制カラー
						GameObject.Destroy(GSYS.cobj_data_obj[a]);
						GSYS.cobj_data_obj[a] = null;
					}
					GSYS.keep_read_fbx_name[a] = "\0";

					GSYS.cobj_ply_motion_name[a] = string.Empty;
					GSYS.keep_read_fbx_name[a] = "\0";
				}
			}
			// Before the customized model is destroyed, its material textures are removed and its
			// five tex_tbl entries, spaced 8 apart from 100, are nulled.
			if (app.customizeModelLoadFlg == true) {
				if (GSYS.cobj_data_obj[0] != null) {
					GSYS.material_del_tex(0);
					tex_tbl[100] = null;
					tex_tbl[108] = null;
					tex_tbl[116] = null;
					tex_tbl[124] = null;
					tex_tbl[132] = null;
					GSYS.obj_animator[0] = null;
					GSYS.obj_renderer[0] = null;
					GSYS.obj_color[0] = Color.black;//マスク用強制カラー
					GameObject.Destroy(GSYS.cobj_data_obj[0]);
					GSYS.cobj_data_obj[0] = null;

					GSYS.keep_read_fbx_name[0] = "\0";
					GSYS.cobj_ply_motion_name[0] = string.Empty;
					GSYS.keep_read_fbx_name[0] = "\0";
				}
				if (GSYS.gobj3d_tbl[0] != null) {
					GSYS.gobj3d_tbl[0] = null;
				}

			}
			// Slot 4 is cleared whether or not the loop covered it, with its material textures and
			// its own tex_tbl entries released as for slot 0.
			if (GSYS.cobj_data_obj[4] != null) {
				GSYS.material_del_tex(4);
				tex_tbl[104] = null;
				tex_tbl[112] = null;
				tex_tbl[KEY_ALL_WORK_IDX] = null;
				tex_tbl[128] = null;
				tex_tbl[136] = null;
				GSYS.obj_animator[4] = null;
				GSYS.obj_renderer[4] = null;
				GSYS.obj_color[4] = Color.black;//マスク用強制カラー
				GameObject.Destroy(GSYS.cobj_data_obj[4]);
				GSYS.cobj_data_obj[4] = null;
				GSYS.keep_read_fbx_name[4] = "\0";
				GSYS.cobj_ply_motion_name[4] = string.Empty;
				GSYS.keep_read_fbx_name[4] = "\0";
			}

			if (GSYS.gobj3d_tbl[4] != null) {
				GSYS.gobj3d_tbl[4] = null;
			}

			keep_read_tex_name_reset();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
		}
	}
	/// <summary>
	/// Restores models after btl_fbx_tex_release. If the battle release flag is set, it resets
	/// party animators and reapplies player colors. It then rebuilds enemy models from their saved
	/// area, motion, position, scale and color, restores the map and alpha positions, and clears
	/// the flag. Otherwise it reads the party models from resources again.
	/// </summary>
	public void btl_fbx_tex_reset(gameSystem.GameLib app) {

		int a;
		if (GSYS.btl_release_tex_flg) {
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			btl_chr_fbx_reset(app);
			for (a = 0; a < app.btl_ply_max; a++) {
				g3d_col_set_chr(app, app.btl_chr_area[a], app.btl_chr_col[a, 0], app.btl_chr_col[a, 1], app.btl_chr_col[a, 2], app.btl_chr_alpha_now[a], 0);
			}
			for (a = app.btl_ply_max; a < app.btl_chr_max; a++) {
				// Only characters whose btl_chr_img_no is below KEY_DIR_14 get a model rebuilt.
				if (app.btl_chr_img_no[a] < KEY_DIR_14) {
					btl_emy_model_set(app, (short)a, app.btl_chr_area[a], app.monster_dat_tbl[a - app.btl_ply_max][KEY_DIR_6]);
					// If the monster flag bit SYS_KEY_BUTTON_ON is set and btl_chr_agl is 0,
					// animation 6 is requested; otherwise the last stored motion name for the slot
					// is replayed, if there is one.
					if ((app.monster_dat_tbl[a - app.btl_ply_max][KEY_DIR_6] & SYS_KEY_BUTTON_ON) != 0 && app.btl_chr_agl[a] == 0) {
						btl_emy_animation_req(a - app.btl_ply_max, 6);
					} else {
						if (GSYS.cobj_ply_motion_name[8 + (a - app.btl_ply_max)] != string.Empty) {
							btl_obj_animation_req(8 + (a - app.btl_ply_max), GSYS.cobj_ply_motion_name[8 + (a - app.btl_ply_max)]);
						}
					}

					// Enemy models use slots from 8 upward. emy_pos_get takes the area relative to
					// 6, so area 7 becomes 1; each axis is fetched separately, and the Z offset is
					// added.
					M_postTranslate2(8 + (a - app.btl_ply_max), emy_pos_get(app, a, app.btl_chr_area[a] - 6, 0), emy_pos_get(app, a, app.btl_chr_area[a] - 6, 1), emy_pos_get(app, a, app.btl_chr_area[a] - 6, 2) + app.btl_chr_pos_ofsz[a]);
					// A nonzero btl_vector_flg_chk mirrors the model by negating X scale, so 1.2
					// becomes -1.2.
					if (btl_vector_flg_chk(app, a) == 0) {
						M_postScale(8 + (a - app.btl_ply_max), app.btl_chr_scale[a, 0], app.btl_chr_scale[a, 1], app.btl_chr_scale[a, 2]);
					} else {
						M_postScale(8 + (a - app.btl_ply_max), app.btl_chr_scale[a, 0] * -1, app.btl_chr_scale[a, 1], app.btl_chr_scale[a, 2]);
					}
					g3d_col_set_chr(app, app.btl_chr_area[a], app.btl_chr_col[a, 0], app.btl_chr_col[a, 1], app.btl_chr_col[a, 2], app.btl_chr_alpha_now[a], 0);
				}
			}
			btl_map_png_set(app, app.keep_btl_field);
			btl_alpha_pos_rreset(app);
			GSYS.btl_release_tex_flg = false;
		} else {
			// Each party slot reads from cha_low when sys_save[145] is 0 and from cha otherwise,
			// so slot 2 loads cha/cha02.
			for (a = 0; a < app.sys_save[KEY_DIR_29]; a++) {
				if (a == 0 && app.customizeModelLoadFlg == true) {
				} else {
					if (app.sys_save[145] == 0) {
						GSYS.fbx_data_read(a, "cha_low/cha0" + a);
					} else {
						GSYS.fbx_data_read(a, "cha/cha0" + a);
					}
					if (GSYS.cobj_data_obj[a] != null) {
						// The first child Animator is cached and started at srnd(app) % 60 / 60
						// seconds into the clip; for example, 45 gives 0.75.
						GSYS.cobj_data_obj[a].AddComponent<AnimatorUpdate>();
						GSYS.obj_animator[a] = GSYS.cobj_data_obj[a].GetComponentsInChildren<Animator>()[0];
						GSYS.obj_animator[a].speed = 1 * ply_speed;
						GSYS.obj_animator[a].PlayInFixedTime(0, -1, (float)(srnd(app) % 60 / 60f));
					}
				}
			}
			// The customized model is loaded separately, through btl_chr_fbx_road_idx with mode 3.
			if (app.customizeModelLoadFlg == true) {
				btl_chr_fbx_road_idx(app, 0, 3);
			}
			if ((app.mnuFlg & KEY_DIR_18) != 0) {
				btl_chr_fbx_road_idx(app, btl_tairetu_idx_get(app, app.scr_hensu[1219]));
			}
		}
	}
	/// <summary>
	/// On a retry or follow-on battle, restarts models that are kept rather than reloaded. Each of
	/// six positions maps through scr_hensu[1211 + position] to a model slot, where -1 means empty.
	/// Both the model and its paired slot at KEY_DIR_1 plus that index are rebound, restarted at a
	/// new offset and turned to the stored rotation. The position's color is then reapplied with
	/// mode 2.
	/// </summary>
	void btl_chr_fbx_reset(gameSystem.GameLib app) {
		int idx2;
		if (app.btl_retry_flg != 0 || app.btl_mayose_next_btl_flg != 0) {
			for (int idx1 = 0; idx1 < 6; idx1++) {
				idx2 = app.scr_hensu[1211 + idx1];
				if (idx2 != -1) {
					if (GSYS.cobj_data_obj[idx2] != null) {
						GSYS.obj_animator[idx2].Rebind();
						GSYS.obj_animator[idx2].speed = 1 * ply_speed;
						GSYS.obj_animator[idx2].PlayInFixedTime(0, -1, (float)(srnd(app) % 60 / 60f));
						M_postRotate(idx2, app.btl_chr_pos_dat[idx1, 3], app.btl_chr_pos_dat[idx1, 4], app.btl_chr_pos_dat[idx1, 5]);
					}
					for (int idx3 = 0; idx3 < 1; idx3++) {
						if (GSYS.cobj_data_obj[KEY_DIR_1 + idx2 + idx3] != null) {
							GSYS.obj_animator[KEY_DIR_1 + idx2 + idx3].Rebind();
							GSYS.obj_animator[KEY_DIR_1 + idx2 + idx3].speed = 1 * ply_speed;
							GSYS.obj_animator[KEY_DIR_1 + idx2 + idx3].PlayInFixedTime(0, -1, (float)(srnd(app) % 60 / 60f));
							M_postRotate(KEY_DIR_1 + idx2 + idx3, app.btl_chr_pos_dat[idx1, 3], app.btl_chr_pos_dat[idx1, 4], app.btl_chr_pos_dat[idx1, 5]);
						}
					}
					g3d_col_set_chr(app, app.btl_chr_area[idx1], app.btl_chr_col[idx1, 0], app.btl_chr_col[idx1, 1], app.btl_chr_col[idx1, 2], app.btl_chr_alpha_now[idx1], 2);
				}
			}
		}
	}
	/// <summary>
	/// Loads or restores one position's companion and prepares it for drawing. In mode 0 the
	/// companion id comes from scr_hensu through the position's slot; any other mode is used
	/// directly as the id, with slot 0. Subtracting 260 from the id gives the file number and the
	/// scale table row. The method then sets sorting layers by position and resets the color to
	/// white.
	/// </summary>
	void btl_nakama_fbx_road_idx(gameSystem.GameLib app, int idx, int mode = 0) {
		int a,b, proj_idx, nakama_idx;
		if (mode == 0) {
			proj_idx = app.scr_hensu[691 + app.scr_hensu[1211 + idx]];
			nakama_idx = app.scr_hensu[1211 + idx];
		} else {
			proj_idx = mode;
			nakama_idx = 0;
		}
		if (proj_idx != -1) {
			// && binds tighter than ||, so a nonzero mode always loads, while mode 0 loads only
			// when neither the retry flag nor the follow-on flag is set.
			if (app.btl_retry_flg == 0 && app.btl_mayose_next_btl_flg == 0 || mode != 0) {
				if (app.sys_save[145] == 0) {
					// D2 pads to two digits, so id 265 loads otomon05; sys_save[145] equal to 0
					// selects the otomo_low folder.
					GSYS.fbx_data_read(KEY_DIR_1 + nakama_idx, "otomo_low/otomon" + string.Format("{0:D2}", proj_idx - 260));
				} else {
					GSYS.fbx_data_read(KEY_DIR_1 + nakama_idx, "otomo/otomon" + string.Format("{0:D2}", proj_idx - 260));
				}
				if (GSYS.cobj_data_obj[KEY_DIR_1 + nakama_idx] != null) {
					GSYS.obj_animator[KEY_DIR_1 + nakama_idx] = GSYS.cobj_data_obj[KEY_DIR_1 + nakama_idx].GetComponentsInChildren<Animator>()[0];
					GSYS.obj_animator[KEY_DIR_1 + nakama_idx].speed = 1 * ply_speed;
					GSYS.obj_animator[KEY_DIR_1 + nakama_idx].PlayInFixedTime(0, -1, (float)(srnd(app) % 60 / 60f));
					// Z scale is fixed at 1. In mode 0, scale is applied later by
					// btl_nakama_pos_reset; other modes turn the model 180 degrees about Y and
					// scale it here.
					app.btl_nakama_scale[idx, 0] = btl_nakama_scale_sub[proj_idx - 260][0];
					app.btl_nakama_scale[idx, 1] = btl_nakama_scale_sub[proj_idx - 260][1];
					app.btl_nakama_scale[idx, 2] = 1f;
					if (mode == 0) {
						M_postRotate(KEY_DIR_1 + nakama_idx, app.btl_chr_pos_dat[idx, 3], app.btl_chr_pos_dat[idx, 4], app.btl_chr_pos_dat[idx, 5]);
					} else {
						M_postRotate(KEY_DIR_1 + nakama_idx, 0, 180, 0);
						M_postScale(KEY_DIR_1 + nakama_idx, app.btl_nakama_scale[idx, 0], app.btl_nakama_scale[idx, 1], app.btl_nakama_scale[idx, 2]);
					}
				}

				if (app.shadow_use_flg == false || app.sys_save[145] != 2) {
					if (mode == 0) {
						//仲間影
						GSYS.fbx_data_read(KEY_DIR_ANA_ALL3 + nakama_idx, "cha/S");
						// The shadow is a separate object given an ObjStalkerXZ aimed at the
						// companion model with the table's X and Z offsets. Its renderers neither
						// cast nor receive shadows and use no probes, and it is laid flat by the
						// -90 X rotation.
						ObjStalkerXZ os = GSYS.cobj_data_obj[KEY_DIR_ANA_ALL3 + nakama_idx].AddComponent<ObjStalkerXZ>();
						os.tag_obj = GSYS.cobj_data_obj[KEY_DIR_1 + nakama_idx];
						os.ofsx = btl_nakama_kage_scale_sub[proj_idx - 260][2];
						os.ofsz = btl_nakama_kage_scale_sub[proj_idx - 260][3];
						GSYS.obj_renderer[KEY_DIR_ANA_ALL3 + nakama_idx] = GSYS.cobj_data_obj[KEY_DIR_ANA_ALL3 + nakama_idx].GetComponentsInChildren<Renderer>(true);
						for (b = GSYS.obj_renderer[KEY_DIR_ANA_ALL3 + nakama_idx].Length, a = 0; a < b; a++) {
							GSYS.obj_renderer[KEY_DIR_ANA_ALL3 + nakama_idx][a].receiveShadows = false;
							GSYS.obj_renderer[KEY_DIR_ANA_ALL3 + nakama_idx][a].castShadows = false;
							GSYS.obj_renderer[KEY_DIR_ANA_ALL3 + nakama_idx][a].useLightProbes = false;
							GSYS.obj_renderer[KEY_DIR_ANA_ALL3 + nakama_idx][a].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
						}
						M_postScale(KEY_DIR_ANA_ALL3 + nakama_idx, btl_nakama_kage_scale_sub[proj_idx - 260][0], btl_nakama_kage_scale_sub[proj_idx - 260][1], 1);
						M_postRotate(KEY_DIR_ANA_ALL3 + nakama_idx, -90, 0, 0);
					}
				}
			} else {
				// Retry path: the model is kept, so its animator is only rebound, restarted at a
				// new offset and turned back to the stored rotation.
				if (GSYS.cobj_data_obj[KEY_DIR_1 + nakama_idx] != null) {
					GSYS.obj_animator[KEY_DIR_1 + nakama_idx].Rebind();
					GSYS.obj_animator[KEY_DIR_1 + nakama_idx].speed = 1 * ply_speed;
					GSYS.obj_animator[KEY_DIR_1 + nakama_idx].PlayInFixedTime(0, -1, (float)(srnd(app) % 60 / 60f));
					if (GSYS.cobj_data_obj[KEY_DIR_1 + nakama_idx] != null) {
						M_postRotate(KEY_DIR_1 + nakama_idx, app.btl_chr_pos_dat[idx, 3], app.btl_chr_pos_dat[idx, 4], app.btl_chr_pos_dat[idx, 5]);
					}
				}
			}
			// After a retry or follow-on battle, the companion's battle animations are stopped
			// once its position has been reset.
			if (mode == 0) {
				btl_nakama_pos_reset(app, idx, idx, app.btl_nakama_scale[idx, 0], app.btl_nakama_scale[idx, 1], app.btl_nakama_scale[idx, 2]);
				if (app.btl_retry_flg != 0 || app.btl_mayose_next_btl_flg != 0) {
					if (GSYS.cobj_data_obj[KEY_DIR_1 + nakama_idx] != null) {
						nakama_btl_animation_all_stop(app, idx, -1);
					}
				}
			}
			if (GSYS.cobj_data_obj[KEY_DIR_1 + nakama_idx] != null) {
				// AlwaysAnimate keeps the animator updating even while the model is off screen.
				GSYS.obj_animator[KEY_DIR_1 + nakama_idx].cullingMode = AnimatorCullingMode.AlwaysAnimate;
				GSYS.obj_renderer[KEY_DIR_1 + nakama_idx] = GSYS.cobj_data_obj[KEY_DIR_1 + nakama_idx].GetComponentsInChildren<Renderer>(true);
				for (b = GSYS.obj_renderer[KEY_DIR_1 + nakama_idx].Length, a = 0; a < b; a++) {
					if (app.shadow_use_flg == false || app.sys_save[145] != 2) {
						GSYS.obj_renderer[KEY_DIR_1 + nakama_idx][a].castShadows = false;
					}
					// Position 0 draws on TopLayerY, 2 on TopBackY and 3 on DefaultYBack; any
					// other position, such as 1 or 4, draws on DefaultY. SortingGroup components
					// below get the same layer so that grouped children sort together.
					if (idx == 0) {
						GSYS.obj_renderer[KEY_DIR_1 + nakama_idx][a].sortingLayerName = "TopLayerY";
					} else {
						if (idx == 2) {
							GSYS.obj_renderer[KEY_DIR_1 + nakama_idx][a].sortingLayerName = "TopBackY";
						} else {
							if (idx == 3) {
								GSYS.obj_renderer[KEY_DIR_1 + nakama_idx][a].sortingLayerName = "DefaultYBack";
							} else {
								GSYS.obj_renderer[KEY_DIR_1 + nakama_idx][a].sortingLayerName = "DefaultY";
							}
						}
					}
				}
				UnityEngine.Rendering.SortingGroup[] group_set;
				group_set = GSYS.cobj_data_obj[KEY_DIR_1 + nakama_idx].GetComponentsInChildren<UnityEngine.Rendering.SortingGroup>();
				for (a = 0, b = group_set.Length; a < b; a++) {
					if (idx == 0) {
						group_set[a].sortingLayerName = "TopLayerY";
					} else {
						if (idx == 2) {
							group_set[a].sortingLayerName = "TopBackY";
						} else {
							if (idx == 3) {
								group_set[a].sortingLayerName = "DefaultYBack";
							} else {
								group_set[a].sortingLayerName = "DefaultY";
							}
						}
					}
				}
			}

			// The color is reset to opaque white after every load or restore.
			g3d_col_set(KEY_DIR_1 + nakama_idx, new Color(1, 1, 1, 1));

		}
	}

}
