using UnityEngine;

// Missing methods: battle, 3D objects and effects.
public partial class gameSystem {

	// Status flags flg of character idx (btl_chr_stat) raised, or with clear cleared.
	void btl_stat_flg_set(GameLib app, int idx, int flg, int clear)
	{
		app.btl_chr_stat[idx] = (short)(clear != 0 ? app.btl_chr_stat[idx] & ~flg : app.btl_chr_stat[idx] | flg);
	}

	// A damage (negative) or healing popup request on target for 20 frames after wait frames, kind
	// type (dam_draw_req's flg); returns the amount queued.
	long dam_draw_req_sub(GameLib app, int target, long damage, int wait, int type)
	{
		return dam_draw_req(app, target, damage, type, KEY_DIR_6, wait);
	}

	// 1 when area is taken: mode 1 by an enemy (of size kind size, -1 any: monster_dat_tbl[1]),
	// else by a party member.
	int area_chr_chk(GameLib app, int area, int mode, int size)
	{
		int i = mode == 1 ? area_emy_idx_get(app, area) : area_chr_idx_get(app, area);
		if (i < 0) return 0;
		return mode != 1 || size == -1 || app.monster_dat_tbl[i - app.btl_ply_max][1] == size ? 1 : 0;
	}

	// Where item is in have_item_list, -1 when it is not there.
	int have_item_list_idx_get(GameLib app, int item)
	{
		return System.Array.IndexOf(app.have_item_list, (short)item, 0, app.have_item_list_max);
	}

	// Damage and healing stop at the HP cap (9,999,999).
	long damage_counter_stop(GameLib app, long damage, int mode)
	{
		return damage > 9999999 ? 9999999 : damage;
	}

	void btl_chr_flg_set3(GameLib app, int idx, int flg)
	{
		app.btl_chr_flg3[idx] |= flg;
	}

	// How many of a side (0 the party, 1 the enemies) still stand.
	int living_chr_get(GameLib app, int side)
	{
		int n = 0;
		for (int i = side == 0 ? 0 : app.btl_ply_max; i < (side == 0 ? app.btl_ply_max : app.btl_chr_max); i++)
		{
			if (app.btl_chr_hp[i] > 0) n++;
		}
		return n;
	}

	// The battle-order place of character chr: its place in the formation (scr_hensu[1211..1216])
	// counting only filled places (btl_tidx_get); -1 when it is not in it.
	int btl_tairetu_idx_get(GameLib app, int chr)
	{
		return btl_tidx_get(app, chr);
	}

	// A side's action time (btl_act_que_time_cnt, the larger acts first) at the battle's start:
	// 0 the party and 1 the enemies from the standard time; 2 the party on a first strike, 3 the
	// enemies on an ambush, a whole turn ahead.
	void act_time_ini(GameLib app, int group)
	{
		bool party = group % 2 == 0;
		for (int i = party ? 0 : app.btl_ply_max; i < (party ? app.btl_ply_max : app.btl_chr_max); i++)
		{
			app.btl_act_que_time_cnt[i] = app.btl_act_stn_time * KEY_DIR_26 * (group < 2 ? 1 : 2);
		}
	}

	// The size (%) enemy idx is drawn at against its own base size (btl_chr_scale over _kp).
	int emy_draw_rate_get(GameLib app, int idx)
	{
		return (int)(System.Math.Abs(app.btl_chr_scale[idx, 1]) * 100 / System.Math.Max(System.Math.Abs(app.btl_chr_scale_kp[idx, 1]), 0.01f));
	}

	// SP a skill costs member chr: its table cost (no equipment here lowers it).
	int ace_shouhi_sp_get(GameLib app, int chr, int base_cost, int skill_no)
	{
		return base_cost;
	}

	// The normal attack as the actor's action: its effect (13), command 1 and no skill.
	void btl_attack_dat_set(GameLib app)
	{
		app.btl_effect = 13;
		app.btl_com_dat = 1;
		app.skillIdxSta = 0;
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

	// The result's banner for the skill_idx-th skill battle member chr learned: who learned which.
	string GetSkillSyutokuName(GameLib app, int chr, int skill_idx, string skill_name)
	{
		return get_chr_name(app, app.scr_hensu[1211 + chr]) + " " + skill_name;
	}

	// Each placed enemy's row of monster_data_tbl into monster_dat_tbl.
	void monster_set(GameLib app, int group)
	{
		for (int i = 0; i < 4; i++)
		{
			if (app.now_monster_group_tbl[i] < 0) continue;
			for (int j = 0; j < 21; j++) app.monster_dat_tbl[i][j] = monster_data_tbl[app.now_monster_group_tbl[i]][j];
		}
	}

	// Per monster: 0 model (colour << 8 | image), 1 size kind, 2 scale %, 3 level, 4 element, 5 -,
	// 6 HP, 7 SP, 8 attack, 9 defence, 10 magic, 11 magic defence, 12 speed (each % of emy_stat_tbl
	// at its level), 13 experience %, 14 gold %, 15-17 drops (-1 none), 18 think, 19 skill row + 1,
	// 20 flags (256 a treasure chest). Plainest data: two monsters and a chest.
	short[][] monster_data_tbl = {
		new short[] { 0, 0, 100, 1, 0, 0, 100, 0, 40, 100, 100, 100, 30, 100, 100, 0, -1, -1, 0, 0, 0 },
		new short[] { 1, 0, 100, 1, 0, 0, 80, 0, 80, 80, 100, 100, 40, 100, 100, -1, 1, -1, 0, 0, 0 },
		new short[] { 1, 0, 100, 1, 0, 0, 300, 0, 0, 100, 100, 100, 0, 100, 100, -1, -1, -1, 0, 0, 256 },
	};

	// chr's normal-attack target: target while it can be attacked, else the first enemy that can.
	int nor_atk_tag_set(GameLib app, int chr, int target)
	{
		for (int i = app.btl_ply_max; target < 0 || target >= app.btl_chr_max || btl_atk_chk(app, target) == 0; i++)
		{
			if (i >= app.btl_chr_max) return target;
			target = i;
		}
		return target;
	}

	// Every stat of character idx up by amount (para_chg_dat_set's strength, defence, magic and
	// speed ups, capped as the guard's are), their effects a step apart.
	void para_all_up_set(GameLib app, int idx, int amount, int mode)
	{
		int[] para = { 1, 2, 3, 0 };
		int[] col = { KEY_DIR_SC_UP, KEY_DIR_SC_DN, 14, 11 };
		for (int k = 0; k < para.Length; k++) para_chg_dat_set(app, idx, amount, k * KEY_DIR_SC_UP, para[k], 5, 5, col[k], KEY_DIR_11, 1);
	}

	// A fallen character idx stands again with rate % of its maximum HP (at least 1): back in the
	// turn queue behind the others, counted among the standing.
	void revival_set(GameLib app, int idx, int rate)
	{
		if (app.btl_chr_hp[idx] > 0) return;
		app.btl_chr_hp[idx] = app.btl_chr_hp_write[idx] = System.Math.Max(app.btl_chr_hp_max[idx] * rate / 100, 1);
		app.btl_act_que_tbl[app.btl_chr_max - app.btl_chr_death] = (short)idx;
		app.btl_act_que_time_cnt[idx] = 0;
		app.btl_chr_death--;
	}

	// The icons btl_stat_ptn_draw shows for character idx with statuses stat: mode 0 the raised or
	// lowered stats (arrows), 1 the statuses, 2 the resistances an active status does not hide.
	int st_icon_draw_num_get(GameLib app, int stat, int mode, int idx)
	{
		int n = 0;
		int[] list = mode == 0 ? stat_up_flg_list : mode == 1 ? stat_darw_list : stat_taisei_darw_list;
		for (int k = 0; k < list.Length; k++)
		{
			if (mode == 0 ? (stat & (list[k] | stat_down_flg_list[k])) != 0 : mode == 1 ? (stat & list[k]) != 0
				: (app.btl_chr_flg3[idx] & list[k]) != 0 && (list[k] == 0x20000000 ? (app.btl_chr_flg2[idx] & 0x02000000) == 0 : (stat & stat_darw_list[k]) == 0)) n++;
		}
		return n;
	}

	// 1 while target hides in the dark (btl_chr_flg 0x02000000, set by its equipment at the
	// battle's start): attacks on it deal nothing.
	int ace_shade_chk(GameLib app, int target, int mode)
	{
		return (app.btl_chr_flg[target] & 0x02000000) != 0 ? 1 : 0;
	}

	// Who stands on area: a living party member on 0-5, else the enemy of area_emy_idx_get.
	int area_chr_idx_get(GameLib app, int area)
	{
		if (area >= 6) return area_emy_idx_get(app, area);
		int i = btl_area_chr_get(app, area);
		return i >= 0 && i < app.btl_ply_max && app.btl_chr_hp[i] > 0 ? i : -1;
	}

	// The enemy standing on area 6-14 (area_emy_idx_tbl), -1 none or another area.
	int area_emy_idx_get(GameLib app, int area)
	{
		return area >= 6 && area < 15 ? app.area_emy_idx_tbl[area - 6] : -1;
	}

	// 1 when character idx can be attacked: standing, and not hidden in the dark.
	int btl_atk_chk(GameLib app, int idx)
	{
		return app.btl_chr_hp[idx] > 0 && ace_shade_chk(app, idx, 0) == 0 ? 1 : 0;
	}

	// The battle's texts: the message log, and while moji_time runs the first strike's or the
	// ambush's (btl_moji_flg 4 or 8, which hold btl_main) or the target marker's; at its end
	// those flags fall.
	void btl_moji_disp(GameLib app)
	{
		btl_msg_log_draw(app);
		if (app.moji_time > 0 && --app.moji_time == 0)
		{
			app.btl_moji_flg &= ~(KEY_DIR_SC_UP | SYS_KEY_BUTTON_OFF);
		}
	}

	// The actor uses skill have_item_list[skill] on target: its SP spent, and the target healed
	// (a member) or struck by magic damage at the skill's power (bskill_pw_get); the popups show.
	void btl_skill_use_dat_set(GameLib app, int skill, int target)
	{
		int a = app.btl_act_que_tbl[0];
		app.skillIdxSta = app.have_item_list[skill];
		app.btl_com_dat = 2;
		app.Attack_Target = (short)target;
		dam_draw_req_sub(app, a, -ace_shouhi_sp_get(app, a, skill_data_tbl[app.skillIdxSta][0], app.skillIdxSta), 0, 1);
		long dam = target < app.btl_ply_max ? heal_hp_damage_get(app, app.btl_chr_mnd[a], app.skillIdxSta, a, 0)
			: -System.Math.Max(btl_damage_get(app, a, target, 1) * bskill_pw_get(app, a < app.btl_ply_max ? app.scr_hensu[1211 + a] : -1, app.skillIdxSta, skill_data_tbl[app.skillIdxSta][7], 0) / 100, 1);
		dam_draw_req_sub(app, target, dam, KEY_DIR_16, 0);
		app.btl_pha = KEY_DIR_18;
	}

	// A struck chest (enemy idx) breaks open: what it holds is found (get_takara_set; an empty one
	// is marked), it stands open with at least 1 HP, no longer counted as treasure, and plays its opening.
	void hako_break_chk(GameLib app, int idx)
	{
		int e = idx - app.btl_ply_max;
		if (app.kibako_open_chr_flg[e]) return;
		get_takara_set(app, idx, 0);
		app.btl_chr_hp[idx] = System.Math.Max(app.btl_chr_hp[idx], 1);
		app.kibako_open_flg = app.kibako_open_chr_flg[e] = true;
		app.kibako_idx = (sbyte)idx;
		app.takara_num--;
		btl_obj_animation_req(8 + e, emy_anime_name_tbl[1], 0f, 0);
	}

	// HP a heal skill restores: the healer's mind twice, and ten times the skill's cost.
	int heal_hp_damage_get(GameLib app, int mnd, int target, int chr, int item)
	{
		return mnd * 2 + skill_data_tbl[target][0] * 10;
	}

	// How many of a side (0 the party, 1 the enemies) are down and left out of revival: turned to
	// stone (btl_chr_flg2 0x02000000).
	int jyogai_chk(GameLib app, int side)
	{
		int n = 0;
		for (int i = side == 0 ? 0 : app.btl_ply_max; i < (side == 0 ? app.btl_ply_max : app.btl_chr_max); i++)
		{
			if (app.btl_chr_hp[i] <= 0 && (app.btl_chr_flg2[i] & 0x02000000) != 0) n++;
		}
		return n;
	}

	// 1 while character idx reflects (its one-shot reflect flags, 0x20000000 or 0x2000 of
	// btl_chr_flg, which dam_draw_req spends).
	int reflect_chk(GameLib app, int idx)
	{
		return (app.btl_chr_flg[idx] & 0x20002000) != 0 ? 1 : 0;
	}

	// The members in the formation.
	int tairetu_num_get(GameLib app)
	{
		return leader_num_get(app);
	}

	// 1 when chr's normal attack reaches past its first target (more than one swing, nor_atk_num),
	// so a fallen target hands the attack on (btl_tuigeki_chk).
	int atk_hani_chg_soubi_chk(GameLib app, int chr, int mode)
	{
		return chr < app.btl_ply_max && app.nor_atk_num > 1 ? 1 : 0;
	}

	// Character idx's bad statuses (the 0xBF00 group) end.
	void bad_stat_del(GameLib app, int idx)
	{
		btl_statu_reset(app, idx, 0xBF00);
	}

	// Skill's power in % for member chr (-1 an enemy): its base power (100 where the table gives
	// none), 1 more for each 10 uses of the skill by the member (use_skill_count_get).
	int bskill_pw_get(GameLib app, int chr, int skill, int base_pw, int mode)
	{
		int idx = chr < 0 ? -1 : btl_tairetu_idx_get(app, chr);
		return (base_pw > 0 ? base_pw : 100) + (idx < 0 ? 0 : use_skill_count_get(app, idx, skill) / 10);
	}

	// The battle's characters: each member's model (object scr_hensu[1211 + slot]) and each
	// standing enemy's (object 8 + enemy) into the 3D pass, and their screen places (btl_chr_down_x/y,
	// where the popups, markers and names go); over each standing enemy its HP bar and status icons.
	void btl_char_disp(GameLib app)
	{
		for (int i = 0; i < app.btl_chr_max; i++)
		{
			int obj = i < app.btl_ply_max ? app.scr_hensu[1211 + i] : 8 + i - app.btl_ply_max;
			if (obj < 0) continue;
			btl_chr_2d_pos_set(app, i, obj);
			if (GSYS.cobj_data_obj[obj] != null && (i < app.btl_ply_max || app.btl_chr_hp[i] > 0)) g3d_req(GSYS.cobj_data_obj[obj], -1);
			if (i >= app.btl_ply_max && app.btl_chr_hp[i] > 0) emy_hp_bar_draw(app, i);
		}
		// The effects requested whose wait has run out are made (ParticleScript2), as the field does.
		draw_req_effect(0, 500);
	}

	// Raises flags flg of character idx (btl_chr_flg; _set2 btl_chr_flg2, _set3 btl_chr_flg3).
	void btl_chr_flg_set(GameLib app, int idx, int flg)
	{
		app.btl_chr_flg[idx] |= flg;
	}

	void btl_chr_flg_set2(GameLib app, int idx, int flg)
	{
		app.btl_chr_flg2[idx] |= flg;
	}

	// The cockpit: each member's name, HP and SP along the bottom; while a member chooses, its
	// commands (attack, guard, auto, keys, item, skill; the chosen one in yellow) and, choosing a
	// target, the
	// enemy's name over it.
	void btl_cock_draw(GameLib app)
	{
		for (int i = 0; i < app.btl_ply_max; i++)
		{
			__setColor(app, app.btl_chr_hp[i] > 0 ? 0xffffff : 0xff0000);
			drawString_sub(app, get_chr_name(app, app.scr_hensu[1211 + i]) + " " + app.btl_chr_hp[i] + "/" + app.btl_chr_hp_max[i] + " " + app.btl_chr_sp[i] + "/" + app.btl_chr_sp_max[i], 500, 480 + i * 36);
		}
		if (app.btl_pha == 2)
		{
			for (int i = 0; i < btl_com_str.Length; i++)
			{
				__setColor(app, i == app.selBtl ? 0xffff00 : 0xffffff);
				drawString_sub(app, btl_com_str[i], 40, 460 + i * 36);
			}
		}
		else if (app.btl_pha == 1) btl_skill_item_menu(app);
		else if (app.btl_pha == 7)
		{
			int e = app.selUse + app.btl_ply_max;
			__setColor(app, 0xffff00);
			drawString_sub(app, app.btl_mon_name[app.selUse], app.btl_chr_down_x[e], app.btl_chr_down_y[e] - app.btl_chr_height[e], 1);
		}
	}

	// The cockpit's command names (each reads as its own name: the texts are not in the sources).
	string[] btl_com_str = { "btl_com_str0", "btl_com_str1", "btl_com_str2", "btl_com_str3", "btl_com_str4", "btl_com_str5" };

	// The turn's data made fresh (the shortcut's win settles on none): the action's command, skill,
	// damage and animation, the popup queue, the attack flags, the waits and move requests.
	void btl_data_ini(GameLib app)
	{
		app.btl_com_dat = 0;
		app.skillIdxSta = 0;
		app.btl_damage_point = 0;
		app.btlaniTime = 0;
		for (int i = 0; i < app.dam_req_idx_max; i++) app.req_dam_tbl[i][0] = -1;
		app.dam_req_idx_max = 0;
		nor_atk_flg_reset(app);
		tag_req_wait_reset(app);
		mov_rol_req_reset(app);
	}

	// The items the bag holds that battle can use (item_effect_no_tbl[0] not -1), numbers below
	// start, at most max, into have_item_list.
	void btl_item_list_set(GameLib app, int start, int mode, int max)
	{
		app.have_item_list_max = 0;
		for (int i = 0; i < start && app.have_item_list_max < max; i++)
		{
			if (item_effect_no_tbl[i][0] != -1 && get_have_item_num(app, i, 1) > 0) app.have_item_list[app.have_item_list_max++] = (short)i;
		}
	}

	// The actor uses item have_item_list[item_idx] on target: the item effect (14) with the HP its
	// heal effect gives (item_heal_hp_add_tbl) as btl_damage_point; one leaves the bag.
	void btl_item_use_dat_set(GameLib app, int item_idx, int mode, int target)
	{
		int item = app.have_item_list[item_idx];
		int heal = item_dat_tbl[item][2];
		app.itemIdx = item_idx;
		app.btl_com_dat = 3;
		app.btl_effect = 14;
		app.Attack_Target = (short)target;
		app.btl_damage_point = heal >= 1 && heal <= item_heal_hp_add_tbl.Length ? item_heal_hp_add_tbl[heal - 1] : 0;
		app.item_chk_cnt = 1;
		item_chk(app, item, 0);
	}

	// The battle's step each frame (pha_btl). btl_pha: 0 the actor at the queue's head
	// (btl_act_que_tbl[0]) takes its turn: a party member by the keys (2 command, 7 target, where the
	// back key's label makes it return) unless auto is on (auto_brain_set) and not asked off, an
	// enemy by its target think; 4 the attack plays (btlaniTime) and
	// resolves through btl_efe_draw into the damage queue; 32 the popups show, then btl_act_end
	// settles them; 5 the actor goes back in the queue, then the end checks: no enemy standing but
	// treasure (emy_zenmetu_chk's counts) → the result (9), which frees the battle's effects as it
	// ends, the whole party down → game over (38).
	void btl_main(GameLib app)
	{
		int a = app.btl_act_que_tbl[0];
		btl_msg_log_ctrl(app);
		// The select key under auto asks for the keys back at the party's next turn.
		if (app.btl_auto_flg && (app.joyTrg & _KEY_DIR_SELECT) != 0) app.btl_auto_flg_chg_chk_flg = true;
		switch (app.btl_pha)
		{
		case 0:
			if (app.btl_start_mov_wait > 0)
			{
				app.btl_start_mov_wait--;
				break;
			}
			// A guard (btl_chr_flg bit 0) lasts until the guard's next turn; a closed chest (a
			// treasure enemy with 0 agility) takes none.
			app.btl_chr_flg[a] &= ~1;
			if (a >= app.btl_ply_max && (app.monster_dat_tbl[a - app.btl_ply_max][KEY_DIR_6] & SYS_KEY_BUTTON_ON) != 0 && app.btl_chr_agl[a] == 0)
			{
				app.btl_pha = 5;
				break;
			}
			app.btl_chr_turn[a]++;
			app.btl_com_dat = 1;
			app.skillIdxSta = 0;
			if (a >= app.btl_ply_max)
			{
				for (int t = 0, k = srnd(app) % System.Math.Max(living_chr_get(app, 0), 1); t < app.btl_ply_max; t++)
				{
					if (app.btl_chr_hp[t] > 0 && k-- == 0) app.Attack_Target = (short)t;
				}
			}
			else if (app.btl_auto_flg && !app.btl_auto_flg_chg_chk_flg)
			{
				auto_brain_set(app, a);
				if (app.btl_pha == 5 || app.btl_pha == KEY_DIR_18) break;
			}
			else
			{
				app.btl_auto_flg = app.btl_auto_flg_chg_chk_flg = false;
				app.btl_pha = 2;
				app.selBtl = 0;
				break;
			}
			goto case 3;
		case 2:
			// Commands (down key 8, up 1): 0 attack, 1 guard, 2 auto, 3 back to the keys, 4 an item
			// (the first the bag holds for battle, on the member; none: refused), 5 a skill (the
			// member's first, on the first standing enemy; none, or too few SP: refused).
			if ((app.joyCnt & 8) != 0) app.selBtl = (short)((app.selBtl + 1) % btl_com_str.Length);
			else if ((app.joyCnt & 1) != 0) app.selBtl = (short)((app.selBtl + btl_com_str.Length - 1) % btl_com_str.Length);
			else if ((app.joyTrg & _KEY_DIR_SELECT) != 0)
			{
				snd_req_sub(app, KEY_DIR_10, 1);
				if (app.selBtl == 0)
				{
					app.btl_pha = 7;
					app.sftKeyChg = 3;
					for (app.selUse = 0; app.btl_chr_hp[app.selUse + app.btl_ply_max] <= 0; app.selUse++) ;
				}
				else if (app.selBtl == 1)
				{
					def_action_set(app);
					app.btl_pha = 5;
				}
				else if (app.selBtl >= 4)
				{
					// The skill (5) or item (4) list of the member, as btl_skill_item_menu shows it
					// (btl_pha 1); none: refused.
					int c = app.scr_hensu[1211 + a];
					app.item_show_mode = app.selBtl == 4 ? 1 : 0;
					if (app.selBtl == 5) use_skill_list_set(app, c, c, 0);
					else btl_item_list_set(app, 90, 1, KEY_DIR_13);
					if (app.have_item_list_max == 0) break;
					app.show_chr = (sbyte)a;
					app.itemIdx = app.itemIdxSta = app.selGrp = 0;
					app.selPos = app.selSys = 1;
					app.sftKeyChg = 3;
					app.btl_pha = 1;
				}
				else
				{
					app.btl_auto_flg = app.selBtl == 2;
					app.btl_chr_turn[a]--;
					app.btl_pha = 0;
				}
			}
			break;
		case 1:
			// The list: the cursor moves, the back key returns to the commands; an item is used on
			// the member, a skill (refused with too few SP, skill_use_chk) on the first standing enemy.
			if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
			{
				app.sftKeyChg = 0;
				app.btl_pha = 2;
			}
			else if ((app.joyTrg & _KEY_DIR_SELECT) == 0) item_csr_ctrl3(app, app.item_show_mode == 1 ? 1 : 3, app.have_item_list_max, 2, ref app.itemIdx, ref app.itemIdxSta);
			else if (app.item_show_mode == 1)
			{
				btl_item_use_dat_set(app, app.itemIdx, 0, a);
				goto case 3;
			}
			else if (skill_use_chk(app, app.scr_hensu[1211 + a], app.have_item_list[app.itemIdx], 0, 0, app.btl_chr_sp_write[a], 1) == 0)
			{
				app.sftKeyChg = 0;
				btl_skill_use_dat_set(app, app.itemIdx, nor_atk_tag_set(app, a, -1));
			}
			break;
		case 7:
			if ((app.joyCnt & 0xC0) != 0)
			{
				int d = (app.joyCnt & 64) != 0 ? 1 : app.btl_emy_max - 1;
				do app.selUse = (app.selUse + d) % app.btl_emy_max;
				while (app.btl_chr_hp[app.selUse + app.btl_ply_max] <= 0);
			}
			else if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
			{
				app.sftKeyChg = 0;
				app.btl_pha = 2;
			}
			else if ((app.joyTrg & _KEY_DIR_SELECT) != 0)
			{
				app.Attack_Target = (short)(app.selUse + app.btl_ply_max);
				goto case 3;
			}
			break;
		case 3:
			// An item (btl_com_dat 3, set up by btl_item_use_dat_set) takes effect at once; an
			// attack rolls its hit, then plays.
			app.sftKeyChg = 0;
			app.btl_pha = 4;
			app.btlaniTime = 0;
			if (app.btl_com_dat == 3) break;
			atk_hit_chk(app, a, app.Attack_Target, 0);
			app.nor_atk_hit_flg[app.Attack_Target] = app.attack_hit_flg;
			app.nor_atk_cri_flg[app.Attack_Target] = (app.other_flg & SYS_KEY_BUTTON_ON) != 0;
			app.btl_effect = 13;
			app.btlaniTime = KEY_DIR_SC_UP;
			break;
		case 4:
			btl_efe_draw(app, app.Attack_Target);
			if (app.btlaniTime > 0) app.btlaniTime--;
			break;
		case 32:
			for (int i = 0; i < app.dam_req_idx_max; i++)
			{
				if (app.req_dam_tbl[i][0] != -1 && app.req_dam_tbl[i][3] > 0) return;
			}
			btl_act_end(app, 0);
			break;
		case 5:
			if (app.btl_chr_hp[a] > 0)
			{
				// Each one's readiness (btl_act_que_time_cnt, the queue descending) grows by its
				// speed; the actor's starts again from 0, behind the others.
				for (int i = 0; i < app.btl_chr_max; i++) app.btl_act_que_time_cnt[i] += app.btl_chr_agl[i];
				app.btl_act_que_time_cnt[a] = 0;
				btl_que_chr_sort(app, a);
			}
			emy_zenmetu_chk(app);
			if (app.btl_mst_max - app.takara_num <= 0)
			{
				app.btl_pha = 9;
				app.result_start_flg = true;
				app.btl_result_flg = true;
			}
			else if (living_chr_get(app, 0) == 0) app.gamPha = 38;
			else app.btl_pha = 0;
			break;
		case 9:
			btl_pha_result_draw(app);
			if ((app.joyTrg & _KEY_DIR_SELECT) == 0) break;
			if (app.result_phase == 0)
			{
				// The gold, the drops, and the experience: each next level's need (sint
				// 907 + chr * 2) that it covers is a level-up, which the result applies with the
				// skills it teaches.
				hen_gold_add(app, app.btl_get_gold + app.btl_get_gold_bonus);
				for (int i = 0; i < app.get_item_cnt; i++) item_chk(app, app.getItem[i], 1);
				for (int i = 0; i < app.btl_ply_max; i++)
				{
					int c = app.scr_hensu[1211 + i];
					if (c < 0 || app.btl_chr_hp[i] <= 0) continue;
					int next = sint_get(app, app.scr_hensu, 907 + c * 2) - app.btl_get_exp - app.btl_get_exp_bonus;
					for (int lv = app.scr_hensu[899 + c] + 1; next <= 0; lv++)
					{
						app.lvup_cnt[0][i]++;
						next += lvup_exp_tbl[0] + lvup_exp_tbl[1] * lv;
						// The skills this level teaches (bskill_lv_tbl), for the result's banner.
						for (int k = 0; c < bskill_lv_tbl.Length && k + 1 < bskill_lv_tbl[c].Length; k += 2)
						{
							if (bskill_lv_tbl[c][k + 1] == lv) app.btl_get_skill[i][now_get_skill_max(app, i)] = (short)(bskill_lv_tbl[c][k] + 1);
						}
					}
					sint_set(app, app.scr_hensu, 907 + c * 2, next);
				}
				app.result_phase = 7;
				break;
			}
			app.result_lvup_short_cut_flg = true;
			btl_pha_result_draw(app);
			app.btl_end_flg = true;
			// The effects the battle asked for (a fallen enemy's, effect_request2) end with it.
			efe_all_reset(0, 0);
			app.gamPha = 47;
			break;
		}
	}

	// Experience to the next level: [0] + [1] × the level reached (plainest data).
	short[] lvup_exp_tbl = { 10, 10 };

	// The normal attack's hit (effect 1) of atk_chr on character tag - 1, after wait frames, towards
	// pos (zero: the target); its effect slot, which btl_efe_draw waits on.
	int btl_nor_atk_efe_set(GameLib app, int atk_chr, int tag, int mode, UnityEngine.Vector3 pos, int wait)
	{
		efe_pos_set(app, tag - 1, 0);
		return effect_request(1, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag, wait, btl_efe_size_get(app, tag - 1), tag_pos_vec_get(app, atk_chr), pos.Equals(UnityEngine.Vector3.zero) ? tag_pos_vec_get(app, tag - 1) : pos, 0, 1);
	}

	// The formation place of character slot counting empty places too (tairetu_idx_get).
	int btl_tairetu_idx_get2(GameLib app, int slot)
	{
		return tairetu_idx_get(app, slot);
	}

	// The damage popups: each queued request (req_dam_tbl) waits its frames ([4]), then shows its
	// amount over the target for its time ([3], [7] counts up and lifts it): damage in white,
	// healing in green.
	void dam_draw(GameLib app)
	{
		for (int i = 0; i < app.dam_req_idx_max; i++)
		{
			short[] r = app.req_dam_tbl[i];
			if (r[0] == -1 || r[3] <= 0) continue;
			if (r[4] > 0)
			{
				r[4]--;
				continue;
			}
			r[3]--;
			r[7]++;
			__setColor(app, app.req_dam_tbl_num[i] > 0 ? 0x00ff00 : 0xffffff);
			drawString_sub(app, System.Math.Abs(app.req_dam_tbl_num[i]).ToString(), app.btl_chr_down_x[r[0]], app.btl_chr_down_y[r[0]] - app.btl_chr_height[r[0]] / 2 - r[7], 1);
		}
	}

	// Splits the popup amount of request idx into its digits (btl_dam_moji[idx][n][0], highest
	// first, -1 past the last; [1] 1 for healing); returns the digit count.
	int damage_bunkai_set(GameLib app, int idx, long damage)
	{
		string s = System.Math.Abs(damage).ToString();
		for (int j = 0; j < 9; j++)
		{
			app.btl_dam_moji[idx][j][0] = (sbyte)(j < s.Length ? s[j] - '0' : -1);
			app.btl_dam_moji[idx][j][1] = (sbyte)(damage > 0 ? 1 : 0);
			app.btl_dam_moji[idx][j][2] = 0;
		}
		return s.Length;
	}

	// The same cap on a signed amount.
	long damage_counter_stop2(GameLib app, long damage, int mode)
	{
		return damage < -9999999 ? -9999999 : damage_counter_stop(app, damage, mode);
	}

	// The chance (%) that chr's attack goes on after its target falls: its swings past the first
	// (nor_atk_num) out of all of them; enemies never.
	int datk_rand_get(GameLib app, int chr)
	{
		return chr < app.btl_ply_max ? (app.nor_atk_num - 1) * 100 / System.Math.Max(app.nor_atk_num, 1) : 0;
	}

	// The scale of enemy chr's shadow for a drawn scale: the drawn scale against the enemy's own
	// (btl_chr_scale_kp), so the shadow grows and shrinks with it.
	float EmyScaleOfsGet(GameLib app, int chr, float scale, int mode)
	{
		return System.Math.Abs(scale / (app.btl_chr_scale_kp[chr, 0] == 0 ? 1f : app.btl_chr_scale_kp[chr, 0]));
	}

	// The result's drop panel: its rows of items (two a row).
	int get_item_draw_height(GameLib app)
	{
		return app.get_item_cnt;
	}

	// The skills learned in this battle (btl_get_skill: skill + 1, -1 none) and the result's read
	// position in them.
	void get_skill_tbl_clear(GameLib app)
	{
		for (int i = 0; i < 6; i++)
		{
			app.get_skill_tbl_idx[i] = 0;
			for (int j = 0; j < app.btl_get_skill[i].Length; j++)
			{
				app.btl_get_skill[i][j] = -1;
				app.btl_get_skill_idx[i][j] = -1;
			}
		}
	}

	// The party's battle formation (JIN_SET), kept in scr_hensu[1161] and saved with the party.
	void jinkei_set(GameLib app, int formation)
	{
		app.scr_hensu[1161] = (short)formation;
	}

	// Frees every move and rotate request slot (entry 0 -1).
	void mov_rol_req_reset(GameLib app)
	{
		for (int i = 0; i < app.btl_chr_trans_req.GetLength(0); i++)
		{
			for (int j = 0; j < app.btl_chr_trans_req.GetLength(1); j++) app.btl_chr_trans_req[i, j] = -1;
		}
		for (int i = 0; i < app.btl_chr_rotate_req.GetLength(0); i++)
		{
			for (int j = 0; j < app.btl_chr_rotate_req.GetLength(1); j++) app.btl_chr_rotate_req[i, j] = -1;
		}
	}

	// Before a battle: a formation place (scr_hensu[1211..1216]) whose member is no longer in the
	// party order is emptied.
	void narabi_chk(GameLib app)
	{
		for (int i = 0; i < 6; i++)
		{
			if (app.scr_hensu[1211 + i] >= 0 && btl_narabi_idx_get(app, app.scr_hensu[1211 + i]) == -1) app.scr_hensu[1211 + i] = -1;
		}
	}

	// After an action: every character's normal-attack hit and critical marks, and the hit-draw
	// flags, fall.
	void nor_atk_flg_reset(GameLib app)
	{
		for (int i = 0; i < app.btl_chr_max; i++)
		{
			app.nor_atk_hit_flg[i] = false;
			app.nor_atk_cri_flg[i] = false;
		}
		app.atk_hit_draw_flg = app.atk_hit_draw_flg2 = false;
	}

	// How many skills chr learned in this battle.
	int now_get_skill_max(GameLib app, int chr)
	{
		int n = 0;
		while (n < app.btl_get_skill[chr].Length && app.btl_get_skill[chr][n] != -1) n++;
		return n;
	}

	// The enemies of the encounter's group (monster_group_tbl[group]) into the battle's four places
	// (now_monster_group_tbl, -1 empty).
	void now_monster_set(GameLib app, int group)
	{
		for (int i = 0; i < 4; i++)
		{
			app.now_monster_group_tbl[i] = (short)(i < monster_group_tbl[group].Length ? monster_group_tbl[group][i] : -1);
		}
	}

	// Every stat of target down by rate (strength, defence, magic, speed: para_chg_dat_set 5, 6, 7,
	// 4, at most max down), after wait; returns how many took hold.
	int para_all_down_set(GameLib app, int target, int rate, int max, int wait, int mode, int opt)
	{
		int[] para = { 5, 6, 7, 4 };
		int[] col = { KEY_DIR_2, KEY_DIR_3, KEY_DIR_4, KEY_DIR_1 };
		int n = 0;
		for (int k = 0; k < para.Length; k++) n += para_chg_dat_set(app, target, -rate, wait + n * KEY_DIR_2, para[k], 5, 5, col[k], -max, 0);
		return n;
	}

	// A battle from the field (the encounter's group in scr_hensu[478]): fresh battle state, the
	// battle field of the place the party stands on, then the party's models (phase 75).
	void pha_btl_ini(GameLib app)
	{
		app.btl_retry_flg = 0;
		// The battle's generator (srnd, state 0) starts again from the game's (state 1, seeded at
		// start-up).
		set_seed(app, 0, srnd_i(app, 1, int.MaxValue));
		btl_init(app);
		app.btl_esc_flg = true;
		app.keep_btl_field = btl_map_num_set(app, gctrl_map_idx_get(app, app.scr_hensu[460], app.scr_hensu[461]));
		btl_map_png_set(app, app.keep_btl_field);
		app.ply_fbx_load_idx = -1;
		app.gamPha = 75;
	}

	// A battle a map event starts (its group in scr_hensu[478]): as from an encounter, but the party
	// cannot run from it.
	void pha_btl_ini_map(GameLib app)
	{
		pha_btl_ini(app);
		app.btl_esc_flg = false;
	}

	// The next battle of a chain (mayose): the party keeps its battle state (btl_mayose_next_btl_flg)
	// into the next group.
	void pha_btl_ini_map2(GameLib app)
	{
		app.mayose_btl_flg = true;
		app.mayose_btl_num++;
		app.btl_mayose_next_btl_flg = 1;
		pha_btl_ini_map(app);
	}

	// The lost battle again (game over's continue): the same enemies (btl_retry_flg keeps the group
	// and its places), the party as it came into the battle, then phase 75.
	void pha_btl_retry_ini(GameLib app)
	{
		bool esc = app.btl_esc_flg;
		app.btl_retry_flg = 1;
		btl_init(app);
		app.btl_esc_flg = esc;
		app.ply_fbx_load_idx = -1;
		app.gamPha = 75;
	}

	// Game over's question (q_selAsk): 0 continue, 1 give up. Enter opens its confirm box
	// (q_active2): 1 continue with a revive item (379) or, without one, for 10 points; 2 too few
	// points (yes: the point purchase); 3 back to the title. The box's yes fades out (efe_set 14);
	// at the fade's end the choice is done: the battle again (phase 49), or the title (122).
	void q_select(GameLib app)
	{
		if (app.efe_draw_flg != 0)
		{
			if ((app.efe_draw_flg & 0x80) == 0) return;
			app.efe_draw_flg = 0;
			if (app.q_active2 == 1)
			{
				if (get_have_item_num(app, 379, 1) > 0)
				{
					app.item_chk_cnt = 1;
					item_chk(app, 379, 0);
				}
				else app.btl_shouhi_agp_num -= 10;
				app.gamPha = 49;
			}
			else if (app.q_active2 == 2) requestGoKakinPointThread(app, 2, app.gamPha);
			else app.gamPha = 122;
			app.q_active2 = 0;
			return;
		}
		for (int i = 0; i < 2; i++)
		{
			__setColor(app, i == app.q_selAsk ? 0xffff00 : 0xffffff);
			drawString_sub_key(app, q_select_str[i], 960 / 2, 318 + i * 82, 1, 14 + i);
		}
		if ((app.joyCnt & 9) != 0) app.q_selAsk = (sbyte)((app.q_selAsk + 1) & 1);
		else if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || (app.joyOldOffTrg & 0xc000) != 0)
		{
			if ((app.joyOldOffTrg & 0xc000) != 0) app.q_selAsk = (sbyte)get_sc_key_idx(app.joyOldOffTrg & 0xc000);
			snd_req_sub(app, KEY_DIR_10, 1);
			if (app.q_selAsk == 1) app.q_active2 = 3;
			else app.q_active2 = get_have_item_num(app, 379, 1) > 0 || kakin_dat_get(app) + app.btl_shouhi_agp_num >= 10 ? 1 : 2;
			app.q_selAsk = 0;
			// The box takes no key for a few frames, so this press does not answer it too.
			app.joyTrg = app.joyOldOffTrg = 0;
			app.joy_wait = 3;
		}
	}

	string[] q_select_str = { "q_select_str0", "q_select_str1" };	// continue, give up (the texts are not in the sources)

	// The queue strip: the standing characters in their turn order (btl_act_que_tbl), the one to act
	// first on top.
	void que_tbl_move_draw(GameLib app)
	{
		__setColor(app, 0xffffff);
		for (int i = 0; i < app.btl_chr_max - app.btl_chr_death; i++)
		{
			int c = app.btl_act_que_tbl[i];
			drawString_sub(app, c < app.btl_ply_max ? get_chr_name(app, app.scr_hensu[1211 + c]) : app.btl_mon_name[c - app.btl_ply_max], 20, 80 + i * 30);
		}
	}

	// At the battle's start: a member's remembered semi-auto item (semi_auto_dat) that is no
	// longer in the bag is forgotten.
	void semi_auto_com_chk(GameLib app)
	{
		for (int i = 0; i < 6; i++)
		{
			if (semi_auto_dat[i, 0] == 2 && get_have_item_num(app, semi_auto_dat[i, 1], 1) <= 0) semi_auto_dat[i, 0] = 0;
		}
	}

	// What member chr last chose by itself (kind 2: the item item), for the semi-auto check.
	void semi_auto_dat_set(GameLib app, int chr, int kind, short item)
	{
		semi_auto_dat[chr, 0] = (short)kind;
		semi_auto_dat[chr, 1] = item;
	}

	short[,] semi_auto_dat = new short[6, 2];

	// The targets of an action of range kind tag aimed at idx, into btl_tag_set_tbl
	// (btl_target_set_sub): for the whole-side kinds (2, 6) every standing one of idx's side, else
	// idx alone.
	void skl_target_set_sub(GameLib app, int idx, int tag, int mode)
	{
		if (tag != 2 && tag != 6)
		{
			btl_target_set_sub(app, idx, mode);
			return;
		}
		for (int i = idx < app.btl_ply_max ? 0 : app.btl_ply_max; i < (idx < app.btl_ply_max ? app.btl_ply_max : app.btl_chr_max); i++)
		{
			if (app.btl_chr_hp[i] > 0) btl_target_set_sub(app, i, mode);
		}
	}

	// Every character's extra popup wait (btl_req_wait_time, which dam_draw_req adds) back to 0.
	void tag_req_wait_reset(GameLib app)
	{
		for (int i = 0; i < app.btl_req_wait_time.Length; i++) app.btl_req_wait_time[i] = 0;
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
		req_efe_idx = req_efe_idx2 = 0;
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
		int alpha = 255 * (app.efe_draw_st_time - System.Math.Max(app.efe_draw_time, 0)) / app.efe_draw_st_time;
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

	// Plays animation anim on the garden fairy: 0 waits by its grown plot, 1 dances when tapped,
	// for 60 frames (y_joy_off_time), after which takara_draw calls yousei_ani_end_set.
	void yousei_obj_animation_req(GameLib app, int anim, int fairy)
	{
		app.y_anime_type[fairy] = (byte)anim;
		app.y_joy_off_time[fairy] = (byte)(anim == 0 ? 0 : 60);
		app.y_anime[fairy]?.PlayInFixedTime(anim == 0 ? "bup06_wait01" : "bup06_joy00", -1, 0f);
	}

	// The fairy's dance has ended: mode 1 marks it ended, so the next frame returns it to its wait.
	void yousei_ani_end_set(GameLib app, int mode, int fairy)
	{
		app.y_anime_type[fairy] = (byte)mode;
		app.farm_yend_efe_wait[fairy] = 0;
	}
}
