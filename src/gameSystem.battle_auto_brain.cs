/*
 * Builds and configures the 3D battle objects and picks each automatic battle action. The
 * character loader fills object slots in GSYS (cobj_data_obj, obj_animator, obj_renderer) and
 * texture slots offset from the object slot, in that order, because the animator and renderers are
 * read from the loaded object. The monster loader does the same from slot 8 up. Other helpers
 * resync particle speed, queue the first six objects for deletion and raise hit flags from the
 * playing clip's length. auto_brain_set rolls a brain from job_brain_tbl and tries to commit a
 * skill, item, attack or defend, looping until one sticks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Rendering;


public partial class gameSystem {
	/// <summary>
	/// Indexed by the enemy's btl_chr_img_no, and each entry is an x, y, z rotation for
	/// M_postRotate2, so only image numbers 0 and 1 have an entry.
	/// </summary>
	private float[][] monster_rotate_hosei = { new float[] { 0, -90, 0 }, new float[] { 0, -90, 0 } };	// per monster image: turned to face the party
	/// <summary>
	/// Per object slot: column 0 and column 1 are clip-length thresholds for the two hit flags, and
	/// -1 in column 1 turns the second flag off.
	/// </summary>
	private float[,] btl_atk_snd_req_tbl;
	/// <summary>
	/// Revival item ids in priority order; the first one found in the held list wins.
	/// </summary>
	private short[] revival_item_tbl;
	/// <summary>
	/// Revival skill ids, tried in order when zen_revival_skl_tbl gives nothing or only one
	/// character is down.
	/// </summary>
	private short[] revival_skl_tbl;
	/// <summary>
	/// Tried before revival_skl_tbl when hp_down_chr_get reports more than one character down.
	/// </summary>
	private short[] zen_revival_skl_tbl;
	//-------------------------------.
	//バトルオブジェクト用.
	private void btl_chr_fbx_road_idx( GameLib app , int idx , int read_mode = 0 ) {

		// -1 means the slot is empty and the whole method does nothing.
		short ch_id = (short)app.scr_hensu[1211+idx];
		int i;
		int cobj_num = (int)ch_id;
		int cobj_num2 = cobj_num;

		if( cobj_num2 != -1 ) {
			int cnum = 0;
			int bpos = btl_tidx_get( app , cobj_num2 );

			// && binds before ||, so a full load runs when neither retry flag is set, or always in
			// read modes 0 and 3; otherwise the else branch only rewinds the existing object.
			if( app.btl_retry_flg == 0 && app.btl_mayose_next_btl_flg == 0 || read_mode == 0 || read_mode == 3) {
				if( read_mode == 0 ) {
					// Mode 0 always loads into slot 4 instead of the character's own slot.
					cobj_num2 = 4;
				}
				if( read_mode != 1 ) {
					// Mode 3 keeps an already loaded object when sys_save[KEY_DIR_29] is set;
					// every other case rereads the model, with sys_save[145] == 0 picking the
					// cha_low folder.
					if( read_mode != 3 || app.sys_save[KEY_DIR_29] == 0 || GSYS.cobj_data_obj[cobj_num2] == null ) {
						if( app.sys_save[145] == 0 ) {
							GSYS.fbx_data_read( cobj_num2 , "cha_low/cha0"+ch_id );
						} else {
							GSYS.fbx_data_read( cobj_num2 , "cha/cha0"+ch_id );
						}
						if( GSYS.cobj_data_obj[cobj_num2] != null ) {
							GSYS.cobj_data_obj[cobj_num2].AddComponent<AnimatorUpdate>();
						}
					}
					if( GSYS.cobj_data_obj[cobj_num2] != null ) {
						// Takes the first Animator among the children, so the model must contain
						// one.
						GSYS.obj_animator[cobj_num2] = GSYS.cobj_data_obj[cobj_num2].GetComponentsInChildren<UnityEngine.Animator>()[0];
						if( read_mode == 3 && app.sys_save[KEY_DIR_29] != 0 ) {
							GSYS.obj_animator[cobj_num2].Rebind();
							GSYS.obj_animator[cobj_num2].speed = 1.0f;
						} else {
							GSYS.obj_animator[cobj_num2].speed = 1.0f * ply_speed;
							// srnd % 60 / 60 gives a start time from 0 to 59/60 of the clip, e.g.
							// 30 gives 0.5, which staggers characters that play the same clip.
							GSYS.obj_animator[cobj_num2].PlayInFixedTime(0,-1,(float)(srnd( app ) % 60) / 60.0f );
						}
					}
				} else if( GSYS.cobj_data_obj[cobj_num2] != null ) {
					// Mode 1 reuses the loaded object: it rewinds the animator and reapplies the
					// rotation stored in btl_chr_pos_dat columns 3 to 5.
					GSYS.obj_animator[cobj_num2].Rebind();
					GSYS.obj_animator[cobj_num2].speed = 1.0f * ply_speed;
					GSYS.obj_animator[cobj_num2].PlayInFixedTime( 0 , -1 , (float)(srnd( app ) % 60) / 60.0f );
					M_postRotate( cobj_num2 , app.btl_chr_pos_dat[bpos,3] , app.btl_chr_pos_dat[bpos,4] , app.btl_chr_pos_dat[bpos,5] );
				}


				// Texture slots follow the object slot: 100+ body, 116+ and 124+ extra parts, 108+
				// and 132+ weapons.
				string prefix = "cha";
				if( app.sys_save[145] == 0 ) {
					prefix = "cha_low";
				}
				// Character 0 uses the leg set in slot 116 and also gets a second weapon texture
				// in slot 132.
				if( ch_id == 0 ) {
					makeTexture_png( 100+cobj_num2 , prefix+"/cha0"+ch_id+"p0" );
					prefix = "leg";
					if( app.sys_save[145] == 0 ) {
						prefix = "leg_low";
					}
					// Equipment values of 170 and up pick a variant through amr_tex_chg_tbl, e.g.
					// 172 reads entry 2; lower values use p0.
					if( app.scr_hensu[683+ch_id] >= 170 ) {
						makeTexture_png( 116+cobj_num2 , prefix+"/leg00p"+amr_tex_chg_tbl[ (app.scr_hensu[683+ch_id]-170) ] );
					} else {
						makeTexture_png( 116+cobj_num2 , prefix+"/leg00p0" );
					}
				} else {
					if( app.scr_hensu[683+ch_id] >= 170 ) {
						makeTexture_png( 100+cobj_num2 , prefix+"/cha0"+ch_id+"p"+amr_tex_chg_tbl[ (app.scr_hensu[683+ch_id]-170) ] );
						makeTexture_png( 116+cobj_num2 , prefix+"/a0"+ch_id+"p"+amr_tex_chg_tbl[ (app.scr_hensu[683+ch_id]-170) ] );
						makeTexture_png( 124+cobj_num2 , prefix+"/b0"+ch_id+"p"+amr_tex_chg_tbl[ (app.scr_hensu[683+ch_id]-170) ] );
					} else {
						makeTexture_png( 100+cobj_num2 , prefix+"/cha0"+ch_id+"p0" );
						makeTexture_png( 116+cobj_num2 , prefix+"/a0"+ch_id+"p0" );
						makeTexture_png( 124+cobj_num2 , prefix+"/b0"+ch_id+"p0" );
					}
				}

				prefix = "weapon";
				if( app.sys_save[145] == 0 ) {
					prefix = "weapon_low";
				}
				if( ch_id == 0 ) {
					if( app.scr_hensu[675+ch_id] != -1 ) {
						// The weapon value minus 90 indexes wep_tex_chg_tbl; -1 falls back to p0.
						cnum = makeTexture_png( 132+cobj_num2 , prefix+"/w0"+ch_id+"p"+wep_tex_chg_tbl[ (app.scr_hensu[675+ch_id]-90) ] );
					} else {
						cnum = makeTexture_png( 132+cobj_num2 , prefix+"/w0"+ch_id+"p0" );
					}
					if( app.scr_hensu[985+ch_id] != -1 ) {
						cnum = makeTexture_png( 108+cobj_num2 , prefix+"/w0"+ch_id+"p"+wep_tex_chg_tbl[ (app.scr_hensu[985+ch_id]-90) ] );
					} else {
						cnum = makeTexture_png( 108+cobj_num2 , prefix+"/w0"+ch_id+"p0" );
					}
				} else {
					if( app.scr_hensu[675+ch_id] != -1 ) {
						cnum = makeTexture_png( 108+cobj_num2 , prefix+"/w0"+ch_id+"p"+wep_tex_chg_tbl[ (app.scr_hensu[675+ch_id]-90) ] );
					} else {
						cnum = makeTexture_png( 108+cobj_num2 , prefix+"/w0"+ch_id+"p0" );
					}
				}

				if( read_mode == 0 ) {
					GSYS.set_material( cobj_num2 , -2 , 0 , 1 , cobj_num2 , null , 0 );
				} else {
					GSYS.set_material( cobj_num2 , -2 , 0 , 1 , -1 , null , 0 );
				}

				if( GSYS.cobj_data_obj[cobj_num2] != null ) {
					// The extra cha/S object is added unless shadows are on at sys_save[145] == 2,
					// and never in modes 0 and 3.
					if( !app.shadow_use_flg || app.sys_save[145] != 2 ) {
						switch( read_mode ) {
							case 0 :
							case 3 :
								break;
							default:
								GSYS.fbx_data_read( KEY_DIR_30+cobj_num2 , "cha/S" );
								//プレイヤー用に移動するobj追加.
								ObjStalkerXZ stalker = GSYS.cobj_data_obj[ KEY_DIR_30+cobj_num2 ].AddComponent<ObjStalkerXZ>();
								stalker.tag_obj = GSYS.cobj_data_obj[cobj_num2];
								// The extra object's renderers get no shadows or probes, and it is
								// stretched 1.5 by 2 and turned -90 on X.
								GSYS.obj_renderer[ KEY_DIR_30+cobj_num2 ] = GSYS.cobj_data_obj[ KEY_DIR_30+cobj_num2 ].GetComponentsInChildren<Renderer>( true );
								int len2 = GSYS.obj_renderer[ KEY_DIR_30+cobj_num2 ].Length;
								for( i = 0 ; i < len2 ; i++ ) {
									GSYS.obj_renderer[ KEY_DIR_30+cobj_num2 ][i].receiveShadows = false;
									GSYS.obj_renderer[ KEY_DIR_30+cobj_num2 ][i].castShadows = false;
									GSYS.obj_renderer[ KEY_DIR_30+cobj_num2 ][i].useLightProbes = false;
									GSYS.obj_renderer[ KEY_DIR_30+cobj_num2 ][i].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
								}
								M_postScale( KEY_DIR_30+cobj_num2 , 1.5f , 2.0f , 1.0f );
								M_postRotate( KEY_DIR_30+cobj_num2 , -90 , 0 , 0 );
								break;
						}
					}
				}

				// Modes 1 and 2 also load through btl_nakama_fbx_road_idx.
				if( read_mode == 1 || read_mode == 2 ) {
					btl_nakama_fbx_road_idx( app , idx , 0 );
				}
			} else {
				// On a retry the model is not reloaded; if the object is missing, nothing is
				// rewound and btl_nakama_fbx_road_idx is not called either.
				if( GSYS.cobj_data_obj[cobj_num2] != null ) {
					GSYS.obj_animator[cobj_num2].Rebind();
					GSYS.obj_animator[cobj_num2].speed = 1.0f * ply_speed;
					GSYS.obj_animator[cobj_num2].PlayInFixedTime( 0 , -1 , (float)(srnd( app ) % 60) / 60.0f );
					M_postRotate( cobj_num2 , app.btl_chr_pos_dat[bpos,3] , app.btl_chr_pos_dat[bpos,4] , app.btl_chr_pos_dat[bpos,5] );

					if( read_mode == 1 || read_mode == 2 ) {
						btl_nakama_fbx_road_idx( app , idx , 0 );
					}
				}
			}

			// Modes 0 and 3 set the model at the origin at scale 0.4, turned 180 on Y; other modes
			// place it through btl_chr_pos_reset.
			if( read_mode == 0 || read_mode == 3 ) {
				if( GSYS.cobj_data_obj[cobj_num2] != null ) {
					GSYS.obj_renderer[cobj_num2] = GSYS.cobj_data_obj[cobj_num2].GetComponentsInChildren<Renderer>( true );
					M_postTranslate2( cobj_num2 , 0 , 0 , 0 );
					M_postScale( cobj_num2 , 0.4f , 0.4f , 1.0f );
					M_postRotate( cobj_num2 , 10.0f , 180.0f , 0 );
					if( read_mode == 3 ) {
						g3d_col_set( cobj_num2 , new Color( 1 , 1 , 1 , 1 ) );
					}
				}
			} else {
				btl_chr_pos_reset( app , bpos , 0 , app.btl_chr_pos[bpos]*0 , 0.4f , 0.4f , 1.0f , 0 );
				app.btl_chr_alpha_now[bpos] = 1.0f;

				// On a retry any running battle animations on the reused object are stopped first.
				if( app.btl_retry_flg != 0 || app.btl_mayose_next_btl_flg != 0 ) {
					if( GSYS.cobj_data_obj[cobj_num2] != null ) {
						chr_btl_animation_all_stop( app , cobj_num2 , -1 );
					}
				}
				if( GSYS.cobj_data_obj[cobj_num2] != null ) {
					// AlwaysAnimate keeps the animator running even when its renderers are off
					// screen.
					GSYS.obj_animator[cobj_num2].cullingMode = AnimatorCullingMode.AlwaysAnimate;
					GSYS.obj_renderer[cobj_num2] = GSYS.cobj_data_obj[cobj_num2].GetComponentsInChildren<Renderer>( true );
					int len2 = GSYS.obj_renderer[cobj_num2].Length;
					for( i = 0 ; i < len2 ; i++ ) {
						if( !app.shadow_use_flg || app.sys_save[145] != 2 ) {
							GSYS.obj_renderer[cobj_num2][i].castShadows = false;
						}
						// Sorting layer by idx: 0 TopLayer, 2 TopBack, 3 DefaultBack, any other
						// Default.
						if( idx == 0 ) {
							GSYS.obj_renderer[cobj_num2][i].sortingLayerName = "TopLayer";
						} else if( idx == 2 ) {
							GSYS.obj_renderer[cobj_num2][i].sortingLayerName = "TopBack";
						} else if( idx == 3 ) {
							GSYS.obj_renderer[cobj_num2][i].sortingLayerName = "DefaultBack";
						} else {
							GSYS.obj_renderer[cobj_num2][i].sortingLayerName = "Default";
						}
					}
				}
				g3d_col_set_chr( app , app.btl_chr_area[bpos] , 1 , 1 , 1 , 1 , 6 );
				GSYS.res_unload_req_flg = 1;
			}
		}
	}
	//-------------------------------.
	//状態異常エフェクトの速度再設定.
	private void btl_jyou_efe_speed_reset( GameLib app ) {
		int i;
		// Sets every particle system under each status effect object to ply_speed, so it has to be
		// called again after ply_speed changes.
		for( i = 0 ; i < KEY_DIR_SC_UP ; i++ ) {
			if( app.btl_efe_obj_id_ijou[i] != null ) {
				int pci;
				ParticleSystem[] pc = app.btl_efe_obj_id_ijou[i].GetComponentsInChildren<ParticleSystem>();
				int pcl = pc.Length;
				for( pci = 0 ; pci < pcl ; pci++ ) {
					if( pc[pci] != null ) {
						pc[pci].playbackSpeed = ply_speed;
					}
				}
			}
		}
	}
	//-------------------------------.
	//敵用.
	private void btl_mon_fbx_road( GameLib app , int img_no , int col , int no , int pos ) {

		int i , len;
		int read_mode = 0;
		// Read mode 1 goes to makeTexture_png_sub when only the texture is reapplied (pos -1) or
		// btl_release_tex_flg2 is set.
		if( pos == -1 || GSYS.btl_release_tex_flg2 ) {
			read_mode = 1;
		}

		// Monster no uses object slot 8+no and texture slot 140+no; with pos -1 the model is not
		// read and only the texture is applied.
		if( pos != -1 ) {
			// D2 pads to two digits, e.g. img_no 5 with col 1 gives mon/mon05 and texture
			// mon/mon05p1.
			GSYS.fbx_data_read( 8+no , "mon/mon"+String.Format("{0:D2}",img_no) );
			if( GSYS.cobj_data_obj[8+no] != null ) {
				GSYS.cobj_data_obj[8+no].AddComponent<AnimatorUpdate>();
			}
		}

		makeTexture_png_sub( 8+no , 140+no , "mon/mon"+String.Format("{0:D2}",img_no)+"p"+col , 0 , 1 , read_mode );

		if( GSYS.cobj_data_obj[8+no] != null ) {
			// Unlike the character loader, the Animator is taken from the root object.
			GSYS.obj_animator[8+no] = GSYS.cobj_data_obj[8+no].GetComponent<UnityEngine.Animator>();
			GSYS.obj_animator[8+no].speed = 1.0f * ply_speed;
			GSYS.obj_animator[8+no].PlayInFixedTime( 0 , -1 , (float)(srnd( app ) % 60) / 60.0f );
		}
		if( pos >= 0 ) {
			// Enemies sit after the players in the battle tables, so table index is
			// no+btl_ply_max.
			M_postTranslate2( 8+no , emy_pos_get( app , (no+app.btl_ply_max) , pos , 0 ) , emy_pos_get( app , (no+app.btl_ply_max) , pos , 1 ) , emy_pos_get( app , (no+app.btl_ply_max) , pos , 2 ) );
			M_postRotate2( 8+no, monster_rotate_hosei[(int)app.btl_chr_img_no[no+app.btl_ply_max]][0] , monster_rotate_hosei[(int)app.btl_chr_img_no[no+app.btl_ply_max]][1] , monster_rotate_hosei[(int)app.btl_chr_img_no[no+app.btl_ply_max]][2] );
			M_postScale( 8+no , app.btl_chr_scale[no+app.btl_ply_max,0] , app.btl_chr_scale[no+app.btl_ply_max,1] , app.btl_chr_scale[no+app.btl_ply_max,2] );

			if( GSYS.cobj_data_obj[8+no] != null ) {
				GSYS.obj_animator[8+no].cullingMode = AnimatorCullingMode.AlwaysAnimate;
				GSYS.obj_renderer[8+no] = GSYS.cobj_data_obj[8+no].GetComponentsInChildren<Renderer>( true );
				len = GSYS.obj_renderer[8+no].Length;
				for( i = 0 ; i < len ; i++ ) {
					if( !app.shadow_use_flg || app.sys_save[145] != 2 ) {
						GSYS.obj_renderer[8+no][i].castShadows = false;
					}
					// Sorting layer by pos: 0 TopLayer, 3 TopEBack, 1 or 2 Default, 4 or 5
					// DefaultEBack.
					if( pos%3 == 0 ) {
						if( pos < 3 ) {
							GSYS.obj_renderer[8+no][i].sortingLayerName = "TopLayer";
						} else {
							GSYS.obj_renderer[8+no][i].sortingLayerName = "TopEBack";
						}
					} else {
						if( pos < 3 ) {
							GSYS.obj_renderer[8+no][i].sortingLayerName = "Default";
						} else {
							GSYS.obj_renderer[8+no][i].sortingLayerName = "DefaultEBack";
						}
					}
				}
			}
		}
	}

	//-------------------------------.
	//ダミー.
	private void obj_size_set( GameLib app ) {
	}
	//-------------------------------.
	//ダミー.
	private int btl_emy_ani_idx_chk( GameLib app , int eidx , int eani_idx ) {
		return eani_idx;
	}
	//-------------------------------.
	//ダミー.
	private void btl_emy_ani_ctrl( GameLib app , int emy_idx , int type ) {
	}
	//-------------------------------.
	//バトルオブジェクトレイヤー再度.
	private void btl_chr_obj_layer_reset() {
		int i;
		// Queues slots 0 to 5 for deletion through g3d_del_req.
		int len = 6;
		for( i = 0 ; i < len ; i++ ) {
			if( GSYS.cobj_data_obj[i] != null ) {
				g3d_del_req( GSYS.cobj_data_obj[i] , -1 );
			}
		}
	}
	//-------------------------------.
	//ＳＥを鳴らす.
	//タイミング調整.
	private void btl_atk_snd_flg_set( GameLib app , int idx ) {
		float tmp_speed = 1.0f * ply_speed;
		if( app.btl_auto_flg ) {
			tmp_speed *= 1;
		}
		// The slot read from scr_hensu[1211+idx] indexes both obj_animator and
		// btl_atk_snd_req_tbl.
		int cobj_num = app.scr_hensu[1211+idx];
		if( GSYS.obj_animator[cobj_num] != null ) {
			float clip_len;
			AnimatorStateInfo animation = GSYS.obj_animator[cobj_num].GetCurrentAnimatorStateInfo(0);
			// Each flag is raised once, guarded by its _chk twin, once the state length reaches
			// threshold / speed, e.g. 0.6 at speed 2 gives 0.3.
			clip_len = animation.length;
			if( btl_atk_snd_req_tbl[cobj_num,1] != -1.0f )
				if( !app.atk_hit_draw_flg_chk2 && ( clip_len >= btl_atk_snd_req_tbl[cobj_num,1] / tmp_speed ) ) {
					app.atk_hit_draw_flg_chk2 = app.atk_hit_draw_flg2 = true;
				}
			if( !app.atk_hit_draw_flg_chk && ( clip_len >= btl_atk_snd_req_tbl[cobj_num,0] / tmp_speed ) ) {
				app.atk_hit_draw_flg_chk = app.atk_hit_draw_flg = true;
			}
		} else {
			// Without an animator the main hit flag is raised at once.
			app.atk_hit_draw_flg_chk = app.atk_hit_draw_flg = true;
		}
	}
	
	//-------------------------------.
	//脳みそ選択.
	private void auto_brain_set(GameLib app , int chr_idx ) {
		int pc;
		int j;
		int k;
		int l;
		int hp_rnd;

		int zen_num = 3;
		// The slot also selects the row of job_brain_tbl and the type read from
		// scr_hensu[1174+cobj_num].
		int cobj_num = app.scr_hensu[1211+chr_idx];

		app.skillIdxSta = 0;
		app.k_skl_idx = 0;
		app.k_nakama_idx = 0;
		app.k_skl_tbl_idx = 0;
		int next_brain = -1;
		btl_target_reset( app );
		int tmp_area = 6;
		short tmp_target = -1;
		int zoku_tag = 0;
		//-------------------------------.
		//属性タグ作る.
		use_zoku_set( app , cobj_num , 0 );
		// Each entry sets one bit, e.g. entries 1 and 3 give 0b1010 = 10.
		for( pc = 0 ; pc < app.use_zoku_max ; pc++ ) {
			zoku_tag |= 1 << (int)app.use_zoku_tbl[pc];
		}
		//-------------------------------.
		//範囲にいるか.
		tmp_target = -1;
		// Only a hit from areas 6 to 9 is kept; after the pass that moves the counter to 11, the
		// target becomes btl_ply_max, the first enemy index.
		do {
			tmp_target = (short)area_emy_idx_get( app , tmp_area );
			tmp_area++;
			if( tmp_area >= 11 ) {
				tmp_area = 6;
				tmp_target = app.btl_ply_max;
				break;
			}
		} while( tmp_target == -1 );
		tmp_target = app.Attack_Target = target_reset( app , tmp_target , 0 );
		//-------------------------------.
		//適正判断.
		while( true ) {
			// For types 0 and 6, a nonzero auto_brain_hosei_chk forces the row's first brain, and
			// the counter is raised at the end whenever another brain was used.
			if( !app.bcombo_ply_flg ) {
				if( app.scr_hensu[1174+cobj_num] == 0 || app.scr_hensu[1174+cobj_num] == 6 ) {
					if( app.auto_brain_hosei_chk[chr_idx] > 0 ) {
						next_brain = app.job_brain_tbl[cobj_num,1];
						app.auto_brain_hosei_chk[chr_idx] = 0;
					}
				}
			}
			// The row holds seven (weight, brain) pairs tried in order; roll + 1 < weight passes,
			// e.g. weight 30 passes on rolls 0 to 28, 29%. At least one pair must be able to pass,
			// or this never ends.
			while( next_brain == -1 ) {
				for( pc = 0 ; pc < 7 ; pc++ ) {
					j = app.job_brain_tbl[cobj_num,pc*2];
					k = app.job_brain_tbl[cobj_num,pc*2+1];
					j = j * sakusen_num_chg_get( app , k , 4 , chr_idx );
					if( ( srnd( app ) % 100 ) + 1 < j ) {
						next_brain = k;
						if( next_brain == 3 ) {
							// Brains 1, 2 and 3 are refused while btl_stat_chk flags 2048, and
							// continue moves on to the next pair.
							if( btl_stat_chk( app , chr_idx , 2048 ) != 0 ) {
								next_brain = -1;
								continue;
							}
						}
						if( next_brain == 1 || next_brain == 2 ) {
							if( btl_stat_chk( app , chr_idx , 2048 ) != 0 ) {
								next_brain = -1;
								continue;
							}
						}
						break;
					}
				}
			}
			if( app.scr_hensu[1174+cobj_num] == 4 || app.scr_hensu[1174+cobj_num] == 10 ) {
				if( next_brain == 0 ) {	//ダルイ.
					next_brain = 6;
				}
			}
			if( app.scr_hensu[1174+cobj_num] == 0 || app.scr_hensu[1174+cobj_num] == 1 ) {
				// Types 0 and 1 swap a normal attack for the row's first brain when
				// btl_chr_rbullet is 4.
				if( next_brain == 0 && app.btl_chr_rbullet[chr_idx] == 4 ) {
					next_brain = app.job_brain_tbl[cobj_num,1];
				}
			}
			//-------------------------------.
			//脳波適用開始.
			if( next_brain != -1 ) {
				app.itemIdx = app.itemIdxSta = app.have_item_list_max = 0;

				// Set when skills are unusable or a self-target roll hit, so the fallback below
				// always picks a normal attack.
				bool yuudou_hudou = false;
				switch( next_brain ) {
					case 0 :	//通常攻撃.
						app.btl_com_dat = 1;
						app.area_check = 0;
						//-------------------------------.
						fast_tag_set( app , 1 );
						btl_attack_dat_set( app );
						btl_target_reset( app );
						// selUse is relative to the enemies, hence the btl_ply_max offset.
						app.Attack_Target = target_reset( app , app.selUse+app.btl_ply_max , 0 );
						app.Attack_Target = (short)nor_atk_tag_set( app , chr_idx , app.Attack_Target );
					break;
					case 6 :	//防御.
						def_action_set( app );
						app.btl_pha = 5;
						break;
					case 2 :	//スキル必殺技.
						app.have_item_list_max = 0;
						use_skill_list_set( app , zoku_tag , cobj_num , zen_num );	//属性表記ないとそのスキルを消費分含めて全部が無効になる.
						if( app.have_item_list_max != 0 ) {
							have_skill_list_data_get( app , 10 , 11 );
							if( app.bh_item_list_max != 0 ) {
								app.skillIdxSta = -1;
								app.k_skl_idx = -1;
								app.k_nakama_idx = -1;
								app.k_skl_tbl_idx = -1;
								k = -1;
								// A single pass: each break jumps to the commit with k and the
								// target set, giving the order KEY_DIR_16 heal, revival, then
								// status cure or leader heal and all-up support.
								do {
									//-------------------------------.
									//１６決定対象にヒール.
									j = hp_down_chr_get( app , KEY_DIR_16 , -1 );
									if( j != -1 ) {
										pc = sakusen_num_chg_get( app , 0 , 3 , chr_idx );
										// When hp_down_chr_get returns 2 or more,
										// best_heel_skill_get mode 1 is tried before mode 0.
										if( hp_down_chr_get( app , pc , 0 ) >= 2 ) {
											k = best_heel_skill_get( app , j , 1 , chr_idx );
										}
										if( k == -1 ) {
											k = -1;
											k = best_heel_skill_get( app , j , 0 , chr_idx );
										}
										if( k != -1 ) {
											tmp_target = app.Attack_Target = (short)j;
											break;
										}
									}
									//-------------------------------.
									//自分に蘇生.
									j = hp_down_chr_get( app , 0 , -1 );
									if( j != -1 ) {
										k = -1;
										if( hp_down_chr_get( app , 0 , 0 ) > 1 ) {
											for( l = 0 ; l < zen_revival_skl_tbl.Length ; l++ ) {
												k = have_item_list_idx_get( app , zen_revival_skl_tbl[l] );
												if( k != -1 ) {
													break;
												}
											}
											if( k != -1 ) {
												tmp_target = app.Attack_Target = (short)j;
												break;
											}
										}
										if( k == -1 ) {
											for( l = 0 ; l < revival_skl_tbl.Length ; l++ ) {
												k = have_item_list_idx_get( app , revival_skl_tbl[l] );
												if( k != -1 ) {
													break;
												}
											}
											if( k != -1 ) {
												tmp_target = app.Attack_Target = (short)j;
												break;
											}
										}
									}
									//-------------------------------.
									//状態異常回復.
									if( stat_abnormal_chr_get( app , 1 ) != -1 ) {
										// k takes app.itemIdx as it stands after
										// stat_abnormal_chr_get.
										k = app.itemIdx;
									} else {
										pc = sakusen_num_chg_get( app , 0 , 1 , chr_idx );
										j = hp_down_chr_get( app , pc , -1 );
										if( j != -1 ) {
											k = best_heel_skill_get( app , j , 0 , chr_idx );
											if( k != -1 ) {
												tmp_target = app.Attack_Target = (short)j;
												break;
											}
										}
										j = skill_all_up_kouka_tag_chk( app , 0 );	//全体のみ.
										if( j != -1 ) {
											tmp_target = app.Attack_Target = (short)j;
											k = app.itemIdx;
										}
									}
								} while( false );
								// The break inside commits leaves the switch with next_brain still
								// 2; a refused koudou_ply_chk falls through to the reset below.
								if( k != -1 ) {
									app.k_skl_idx = app.have_item_list[k];
									app.k_nakama_idx = app.have_item_list3[k];
									app.skillIdxSta = app.have_item_list[k];
									app.k_skl_tbl_idx = -1;
									if( koudou_ply_chk( app , next_brain , app.Attack_Target , chr_idx ) != 0 ) {
										// A k_nakama_idx of 0 records the list position k;
										// otherwise the companion index and k_skl_tbl_idx are
										// recorded.
										if( app.k_nakama_idx == 0 ) {
											btl_main_char_cmd_keep( app , chr_idx , 1 , app.skillIdxSta , app.Attack_Target , 0 , k );
										} else {
											btl_main_char_cmd_keep( app , chr_idx , 1 , app.skillIdxSta , app.Attack_Target , app.k_nakama_idx , app.k_skl_tbl_idx );
										}
										app.selUse = app.Attack_Target;
										btl_target_set( app , app.Attack_Target );
										btl_skill_use_dat_set( app , k , app.Attack_Target );
										break;
									}
								}
							}
						}
						app.k_nakama_idx = 0;
						app.k_skl_tbl_idx = 0;
						app.k_skl_idx = 0;
						app.skillIdxSta = 0;
						next_brain = -1;
					break;
					case 1 :	//スキルボスのみ.
					case 3 :
						app.have_item_list_max = 0;
						use_skill_list_set( app , zoku_tag , cobj_num , zen_num );	//属性表記ないとそのスキルを消費分含めて全部が無効になる.
						if( app.have_item_list_max != 0 ) {
							hp_rnd = 6;
							yuudou_hudou = false;
							if( !app.bcombo_ply_flg ) {
								// Once brain_action_time reaches 6, or on turn 1, a 60% roll
								// outside escapes takes list mode 0, clears the counter and aims
								// at the character itself.
								if( app.brain_action_time[chr_idx] >= hp_rnd || app.btl_chr_turn[chr_idx] == 1 ) {
									if( !app.btl_esc_flg && ((srnd( app ) % 100) < 60 ) ) {
										have_skill_list_data_get_sub( app , next_brain , 0 , chr_idx );
										app.brain_action_time[chr_idx] = 0;
										yuudou_hudou = true;
									} else {
										have_skill_list_data_get_sub( app , next_brain , 1 , chr_idx );
									}
								} else {
									have_skill_list_data_get_sub( app , next_brain , 1 , chr_idx );
								}
							} else {
								have_skill_list_data_get_sub( app , next_brain , 1 , chr_idx );
							}
							if( app.bh_item_list_max != 0 ) {
								app.k_skl_idx = -1;
								app.k_nakama_idx = -1;
								app.k_skl_tbl_idx = -1;
								app.skillIdxSta = -1;
								int stap = sakusen_num_chg_get( app , 0 , 2 , chr_idx );

								for( pc = 0 ; pc < stap ; pc++ ) {
									k = sakusen_num_chg_get( app , pc , 0 , chr_idx );
									// Each candidate passes with its own sakusen chance; the last
									// list entry is always taken if reached.
									if( ( srnd( app ) % 100 ) < k || pc == app.bh_item_list_max-1 ) {
										app.k_nakama_idx = app.have_item_list3[(int)app.bh_item_list[pc]];
										app.k_skl_idx = app.have_item_list[(int)app.bh_item_list[pc]];
										app.skillIdxSta = app.have_item_list[(int)app.bh_item_list[pc]];
										app.k_skl_tbl_idx = -1;
										// A candidate also needs a target, koudou_ply_chk and
										// skill_data_tbl column 8 other than KEY_DIR_8; failures
										// clear the choice and try the next.
										if( app.Attack_Target != -1 && koudou_ply_chk( app , next_brain , app.Attack_Target , chr_idx ) != 0 && skill_data_tbl[app.skillIdxSta][8] != KEY_DIR_8 ) {
											// In combo mode nothing is recorded, but skillIdxSta
											// stays set, so the switch is still left with this
											// brain.
											if( !app.bcombo_ply_flg ) {
												if( !yuudou_hudou ) {
													app.selUse = app.Attack_Target-app.btl_ply_max;
												} else {
													app.selUse = app.Attack_Target = (short)chr_idx;
												}

												if( app.k_nakama_idx == 0 ) {
													btl_main_char_cmd_keep( app , chr_idx , 1 , app.skillIdxSta , app.Attack_Target , 0 , app.bh_item_list[pc] );
												} else {
													btl_main_char_cmd_keep( app , chr_idx , 1 , app.skillIdxSta , app.Attack_Target , app.k_nakama_idx , app.k_skl_tbl_idx );
												}
												btl_skill_use_dat_set( app , app.bh_item_list[pc] , app.Attack_Target );
												app.btl_pha = 5;
											}
											break;
										} else {
											app.k_nakama_idx = -1;
											app.k_skl_tbl_idx = -1;
											app.k_skl_idx = -1;
											app.skillIdxSta = -1;
										}
									}
								}
								if( app.skillIdxSta != -1 ) {
									break;
								}
							} else {
								// No usable skill: outside types 3 and 9, yuudou_hudou forces the
								// normal attack fallback.
								if( app.scr_hensu[1174+cobj_num] != 3 && app.scr_hensu[1174+cobj_num] != 9 ) {
									yuudou_hudou = true;
								}
							}
						} else {
							if( app.scr_hensu[1174+cobj_num] != 3 && app.scr_hensu[1174+cobj_num] != 9 ) {
								yuudou_hudou = true;
							}
						}

						app.k_nakama_idx = 0;
						app.k_skl_tbl_idx = 0;
						app.k_skl_idx = 0;
						app.skillIdxSta = 0;

						next_brain = -1;
					break;
					case 5 :	//アイテム.
						app.have_item_list_max = 0;
						btl_item_list_set( app , 90 , 1 , KEY_DIR_13 );
						app.itemIdx = -1;
						if( app.have_item_list_max != 0 ) {
							// Each priority breaks out with itemIdx set: KEY_DIR_16 heal, status
							// cure, leader heal, revival, then support items.
							while( true ) {
								//-------------------------------.
								//１６決定対象にヒール.
								j = hp_down_chr_get( app , KEY_DIR_16 , -1 );
								if( j != -1 ) {
									app.itemIdx = best_heel_item_get( app , j , KEY_DIR_16 );
									if( app.itemIdx != -1 ) {
										tmp_target = app.Attack_Target = (short)j;
										break;
									}
								}
								//-------------------------------.
								//状態異常回復.
								if( stat_abnormal_chr_get( app , 0 ) != -1 ) {
									// The loop ends with whatever itemIdx holds after
									// stat_abnormal_chr_get.
									break;
								}
								//-------------------------------.
								//リーダーにヒール.
								pc = sakusen_num_chg_get( app , 0 , 1 , chr_idx );
								j = hp_down_chr_get( app , pc , -1 );
								if( j != -1 ) {
									app.itemIdx = best_heel_item_get( app , j , pc );
									if( app.itemIdx != -1 ) {
										tmp_target = app.Attack_Target = (short)j;
										break;
									}
								}
								//-------------------------------.
								//蘇生.
								j = hp_down_chr_get( app , 0 , -1 );
								if( j != -1 ) {
									for( l = 0 ; l < revival_item_tbl.Length ; l++ ) {
										app.itemIdx = have_item_list_idx_get( app , revival_item_tbl[l] );
										if( app.itemIdx != -1 ) {
											break;
										}
									}
									if( app.itemIdx != -1 ) {
										tmp_target = app.Attack_Target = (short)j;
										break;
									}
								}
								//-------------------------------.
								//その他のアイテム.
								pc = 2;
								// Support items need brain_action_time of at least 2, or 4 while
								// btl_esc_flg is set.
								if( app.btl_esc_flg ) {
									pc = 4;
								}
								hp_rnd = pc;
								if( app.brain_action_time[chr_idx] >= hp_rnd ) {
									app.itemIdx = support_item_tag_set( app );
									if( app.itemIdx != -1 ) {
										tmp_target = app.Attack_Target;
										break;
									}
								}
								if( app.itemIdx == -1 ) {
									break;
								}
							}
							// Committing leaves the switch with next_brain still 5.
							if( app.itemIdx != -1 ) {
								semi_auto_dat_set( app , chr_idx , 2 , app.have_item_list[app.itemIdx] );
								app.selUse = app.Attack_Target;
								btl_target_set( app , app.Attack_Target );
								btl_item_use_dat_set( app , app.itemIdx , 1 , app.Attack_Target );
								app.itemIdxKeep = app.itemIdx;
								break;
							}
						}
						next_brain = -1;
					break;
				}
				if( next_brain != -1 ) {
					tmp_target = app.Attack_Target;
					break;
				} else {
					// Restores the target found before the switch so the fallback attack uses it.
					app.Attack_Target = tmp_target;
					if( !app.bcombo_ply_flg ) {
						// 90% (or forced) becomes a normal attack; otherwise 5% times
						// KEY_DIR_ANA_ALL% becomes defend, else next_brain stays -1 and the table
						// is rolled again. In combo mode the table is always rerolled.
						if( ( srnd( app ) % 100 ) < 90 || yuudou_hudou == true ) {
							next_brain = 0;
						} else if( ( ( srnd( app ) % 100 ) < 5 ) && ( ( srnd( app ) % 100 ) < KEY_DIR_ANA_ALL ) ) {
							next_brain = 6;
						}
						//-------------------------------.
						//ダルイ状態異常の時は防御しやすく.
						if( sakusen_num_chg_get( app , 6 , 4 , chr_idx ) == 2 ) {	//ダルイなら.
							j = sakusen_num_chg_get( app , 0 , 5 , chr_idx );
							if( ( srnd( app ) % 100 ) < j ) {
								next_brain = 6;
							}
						}
					}
				}
			}
		}	//while.
		// Counts turns that end on a brain other than 0, 6 or 7; the 60% self-target roll above
		// resets it.
		if( !app.bcombo_ply_flg && next_brain != 0 && next_brain != 6 && next_brain != 7 ) {
			app.brain_action_time[chr_idx]++;
		}

		//-------------------------------.
		//脳みそローテーション.
		if( !app.bcombo_ply_flg ) {
			if( app.scr_hensu[1174+cobj_num] == 0 || app.scr_hensu[1174+cobj_num] == 6 ) {
				if( next_brain != app.job_brain_tbl[cobj_num,1] ) {
					app.auto_brain_hosei_chk[chr_idx] ++;
				}
			}
		}
	}
}
