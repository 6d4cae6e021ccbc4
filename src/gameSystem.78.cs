using UnityEngine;

// Missing methods: battle, 3D objects and effects.
// Bodies that throw NotImplementedException are placeholders: the signatures come from the call sites.
public partial class gameSystem {

	void btl_stat_flg_set(GameLib app, int idx, int flg, int clear)
	{
		throw new System.NotImplementedException();
	}

	long dam_draw_req_sub(GameLib app, int target, long damage, int wait, int type)
	{
		throw new System.NotImplementedException();
	}

	int area_chr_chk(GameLib app, int area, int mode, int except)
	{
		throw new System.NotImplementedException();
	}

	// Where item is in have_item_list, -1 when it is not there.
	int have_item_list_idx_get(GameLib app, int item)
	{
		return System.Array.IndexOf(app.have_item_list, (short)item, 0, app.have_item_list_max);
	}

	long damage_counter_stop(GameLib app, long damage, int mode)
	{
		throw new System.NotImplementedException();
	}

	void btl_chr_flg_set3(GameLib app, int idx, int flg)
	{
		throw new System.NotImplementedException();
	}

	int living_chr_get(GameLib app, int side)
	{
		throw new System.NotImplementedException();
	}

	// The battle-order place of character chr: its place in the formation (scr_hensu[1211..1216])
	// counting only filled places (btl_tidx_get); -1 when it is not in it.
	int btl_tairetu_idx_get(GameLib app, int chr)
	{
		return btl_tidx_get(app, chr);
	}

	void act_time_ini(GameLib app, int group)
	{
		throw new System.NotImplementedException();
	}

	int emy_draw_rate_get(GameLib app, int idx)
	{
		throw new System.NotImplementedException();
	}

	// SP a skill costs member chr: its table cost (no equipment here lowers it).
	int ace_shouhi_sp_get(GameLib app, int chr, int base_cost, int skill_no)
	{
		return base_cost;
	}

	void btl_attack_dat_set(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Forgets the battle characters' model numbers, as a fresh GameLib has them, when a battle
	/// ends or the title or a map is rebuilt.
	/// </summary>
	void btl_chr_img_init(GameLib app)
	{
		for (int i = 0; i < app.btl_chr_img_no.Length; i++)
		{
			app.btl_chr_img_no[i] = 0;
		}
	}

	string GetSkillSyutokuName(GameLib app, int chr, int skill_idx, string skill_name)
	{
		throw new System.NotImplementedException();
	}

	void monster_set(GameLib app, int group)
	{
		throw new System.NotImplementedException();
	}

	int nor_atk_tag_set(GameLib app, int chr, int target)
	{
		throw new System.NotImplementedException();
	}

	void para_all_up_set(GameLib app, int idx, int amount, int mode)
	{
		throw new System.NotImplementedException();
	}

	void revival_set(GameLib app, int idx, int rate)
	{
		throw new System.NotImplementedException();
	}

	int st_icon_draw_num_get(GameLib app, int stat, int mode, int idx)
	{
		throw new System.NotImplementedException();
	}

	int ace_shade_chk(GameLib app, int target, int mode)
	{
		throw new System.NotImplementedException();
	}

	int area_chr_idx_get(GameLib app, int area)
	{
		throw new System.NotImplementedException();
	}

	int area_emy_idx_get(GameLib app, int area)
	{
		throw new System.NotImplementedException();
	}

	int btl_atk_chk(GameLib app, int idx)
	{
		throw new System.NotImplementedException();
	}

	void btl_moji_disp(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void btl_skill_use_dat_set(GameLib app, int skill, int target)
	{
		throw new System.NotImplementedException();
	}

	void hako_break_chk(GameLib app, int idx)
	{
		throw new System.NotImplementedException();
	}

	// HP a heal skill restores: the healer's mind twice, and ten times the skill's cost.
	int heal_hp_damage_get(GameLib app, int mnd, int target, int chr, int item)
	{
		return mnd * 2 + skill_data_tbl[target][0] * 10;
	}

	int jyogai_chk(GameLib app, int side)
	{
		throw new System.NotImplementedException();
	}

	int reflect_chk(GameLib app, int idx)
	{
		throw new System.NotImplementedException();
	}

	// The members in the formation.
	int tairetu_num_get(GameLib app)
	{
		return leader_num_get(app);
	}

	int atk_hani_chg_soubi_chk(GameLib app, int chr, int mode)
	{
		throw new System.NotImplementedException();
	}

	void bad_stat_del(GameLib app, int idx)
	{
		throw new System.NotImplementedException();
	}

	int bskill_pw_get(GameLib app, int chr, int skill, int base_pw, int mode)
	{
		throw new System.NotImplementedException();
	}

	void btl_char_disp(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void btl_chr_flg_set(GameLib app, int idx, int flg)
	{
		throw new System.NotImplementedException();
	}

	void btl_chr_flg_set2(GameLib app, int idx, int flg)
	{
		throw new System.NotImplementedException();
	}

	void btl_cock_draw(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void btl_data_ini(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void btl_item_list_set(GameLib app, int start, int mode, int max)
	{
		throw new System.NotImplementedException();
	}

	void btl_item_use_dat_set(GameLib app, int item_idx, int mode, int target)
	{
		throw new System.NotImplementedException();
	}

	void btl_main(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int btl_nor_atk_efe_set(GameLib app, int atk_chr, int tag, int mode, UnityEngine.Vector3 pos, int wait)
	{
		throw new System.NotImplementedException();
	}

	// The formation place of character slot counting empty places too (tairetu_idx_get).
	int btl_tairetu_idx_get2(GameLib app, int slot)
	{
		return tairetu_idx_get(app, slot);
	}

	void dam_draw(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int damage_bunkai_set(GameLib app, int idx, long damage)
	{
		throw new System.NotImplementedException();
	}

	long damage_counter_stop2(GameLib app, long damage, int mode)
	{
		throw new System.NotImplementedException();
	}

	int datk_rand_get(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	float EmyScaleOfsGet(GameLib app, int chr, float scale, int mode)
	{
		throw new System.NotImplementedException();
	}

	int get_item_draw_height(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void get_skill_tbl_clear(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	// The party's battle formation (JIN_SET), kept in scr_hensu[1161] and saved with the party.
	void jinkei_set(GameLib app, int formation)
	{
		app.scr_hensu[1161] = (short)formation;
	}

	void mov_rol_req_reset(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void narabi_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void nor_atk_flg_reset(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	int now_get_skill_max(GameLib app, int chr)
	{
		throw new System.NotImplementedException();
	}

	void now_monster_set(GameLib app, int group)
	{
		throw new System.NotImplementedException();
	}

	int para_all_down_set(GameLib app, int target, int rate, int max, int wait, int mode, int opt)
	{
		throw new System.NotImplementedException();
	}

	void pha_btl_ini(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void pha_btl_ini_map(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void pha_btl_ini_map2(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void pha_btl_retry_ini(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void q_select(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void que_tbl_move_draw(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void semi_auto_com_chk(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	void semi_auto_dat_set(GameLib app, int chr, int kind, short item)
	{
		throw new System.NotImplementedException();
	}

	void skl_target_set_sub(GameLib app, int idx, int tag, int mode)
	{
		throw new System.NotImplementedException();
	}

	void tag_req_wait_reset(GameLib app)
	{
		throw new System.NotImplementedException();
	}

	// The formation follows the party (PRSET): a member who left the party leaves its place, and
	// a party member without one takes the first free place.
	void tairetu_koritu_chk(GameLib app)
	{
		for (int i = 0; i < 6; i++)
		{
			if (app.scr_hensu[1211 + i] != -1 && System.Array.IndexOf(app.scr_hensu, app.scr_hensu[1211 + i], 430, 6) < 0)
			{
				app.scr_hensu[1211 + i] = -1;
			}
		}
		for (int i = 0; i < 6; i++)
		{
			int chr = app.scr_hensu[430 + i];
			int free = System.Array.IndexOf(app.scr_hensu, (short)-1, 1211, 6);
			if (chr >= 0 && tairetu_idx_get(app, chr) == -1 && free >= 0)
			{
				app.scr_hensu[free] = (short)chr;
			}
		}
	}

	// After a member left: a formation left empty takes the leader alone.
	void tairetu_tandoku_chk(GameLib app)
	{
		if (leader_num_get(app) == 0 && app.scr_hensu[430] >= 0)
		{
			app.scr_hensu[1211] = app.scr_hensu[430];
		}
	}

	/// <summary>
	/// Frees every effect slot and clears the request counters.
	/// </summary>
	void efe_all_reset(int mode, int keep)
	{
		for (int i = 0; i < 200; i++)
		{
			efe_init(i);
		}
		shared_data.effect_req_cnt = 0;
		shared_data.efe_req_idx_start = 0;
	}

	// Draws the running effect over the screen: a fade (13 in, 14 out) as black of the alpha its
	// frames reach; a finished fade-out stays black.
	void efe_draw(GameLib app)
	{
		int type = app.efe_draw_flg & 0x7f;
		if (type != KEY_DIR_SC_DN && type != 14)
		{
			return;
		}
		int alpha = 255 * System.Math.Min(app.efe_draw_st_time, app.efe_draw_time) / app.efe_draw_time;
		if (type == KEY_DIR_SC_DN)
		{
			alpha = 255 - alpha;
		}
		fillRectRGB(0, 0, 960, 640, alpha << KEY_DIR_10, 0, 1);
	}

	// Shows (1, on the 3D camera's layer) or hides (0, on layer 20, which no camera draws) the
	// party's models in object slots 0-5.
	void LoadPlayerModelLayerEnable(GameLib app, int enable)
	{
		for (int i = 0; i < 6; i++)
		{
			if (GSYS.cobj_data_obj[i] != null)
			{
				foreach (Transform t in GSYS.cobj_data_obj[i].GetComponentsInChildren<Transform>(true))
				{
					t.gameObject.layer = enable != 0 ? cam_layer : 20;
				}
			}
		}
	}

	// Leaving the menu: the leader's model it loaded (object 4) and its textures go, and the
	// texture numbers kept for its two top characters are forgotten, so ChrTexReset loads them
	// anew next time.
	void menuTopObjRelease(GameLib app)
	{
		if (GSYS.cobj_data_obj[4] != null)
		{
			GSYS.material_del_tex(4);
			GSYS.obj_renderer[4] = null;
			deleteGameObjectRec(4);
			deleteTexRec(104);
			deleteTexRec(112);
			deleteTexRec(KEY_ALL_WORK_IDX);
			deleteTexRec(128);
			deleteTexRec(136);
		}
		for (int i = 0; i < 2; i++)
		{
			app.topChaWepTexNo[i] = app.topChaWep2TexNo[i] = app.topChaBodyTexNo[i] = 255;
		}
	}

	// Keeps, for top character data_idx, the texture numbers of chr's weapons and armour now on,
	// as ChrTexReset compares them.
	void ChrTexNoKeep(GameLib app, int chr, int data_idx)
	{
		app.topChaWepTexNo[data_idx] = (byte)(app.scr_hensu[675 + chr] >= 90 ? wep_tex_chg_tbl[app.scr_hensu[675 + chr] - 90] : 0);
		app.topChaWep2TexNo[data_idx] = (byte)(app.scr_hensu[985 + chr] >= 90 ? wep_tex_chg_tbl[app.scr_hensu[985 + chr] - 90] : 0);
		app.topChaBodyTexNo[data_idx] = (byte)(app.scr_hensu[683 + chr] >= 170 ? amr_tex_chg_tbl[app.scr_hensu[683 + chr] - 170] : 0);
	}

	/// <summary>
	/// Frees effect slot i: efe_no -1 marks it free for efe_req.
	/// </summary>
	void efe_init(int slot)
	{
		shared_data.efe_buff_data_efe_no[slot] = -1;
		shared_data.efe_buff_data_x[slot] = 0;
		shared_data.efe_buff_data_y[slot] = 0;
		shared_data.efe_buff_data_z[slot] = 0;
		shared_data.efe_buff_data_flg[slot] = 0;
		efe_buff_data_mode[slot] = 0;
		efe_buff_data_mk_wait[slot] = 0;
	}

	void yousei_obj_animation_req(GameLib app, int anim, int fairy)
	{
		throw new System.NotImplementedException();
	}

	void yousei_ani_end_set(GameLib app, int mode, int fairy)
	{
		throw new System.NotImplementedException();
	}
}
