/*
 * Applies several battle effects that read and write the shared GameLib state. stat_chg_draw
 * shares a negated damage value among the living characters on the actor's side, queues heal
 * effects and draw requests with staggered waits, and then clears btlaniTime and btl_damage_point.
 * nor_atk_dam_chk_chk raises a damage value through equipment percentages and flags before
 * damage_counter_stop. renkei_dam_set queues damage from each qualifying party member onto one
 * target and counts combos through skl_combo_num_add. btl_mini_dat_set sets a status counter, a
 * flag and a shrink of the character's scale, and btl_mini_pos_reset moves an object back by its
 * stored x offset.
 */
using UnityEngine;

public partial class gameSystem
{

	private void stat_chg_draw(GameLib app, int idx, long damage, int dm_wait)
	{
		// The sign is flipped so a damage of -300 becomes a drain of 300 to share out.
		long drain = damage * -1L;
		long livingNum = 0L;
		int actor = app.btl_act_que_tbl[0];
		bool effectSet = false;
		app.btl_pha = 32;
		this.tag_req_wait_reset(app);
		// Only skills whose column 8 is 24 share anything; any other skill goes straight to the
		// reset at the end.
		if ((int)this.skill_data_tbl[app.skillIdxSta][8] == 24)
		{
			app.Attack_Target = (short)actor;
			// Column 11 values of 4 and above share over one side: 7 also revives, 8 draws the
			// effect only on the actor, and 9 scales the total by column 13. The value 3 is
			// handled after this block.
			if ((int)this.skill_data_tbl[app.skillIdxSta][11] >= 4)
			{
				if ((int)this.skill_data_tbl[app.skillIdxSta][11] == 7)
				{
					for (int i = 0; i < app.btl_ply_max; i++)
					{
						// Revives party members with no HP whose area value is below 4, before the
						// living count is taken.
						if ((int)app.btl_chr_area[i] < 4 && app.btl_chr_hp[i] <= 0)
						{
							this.revival_set(app, i, 0);
						}
					}
				}
				int chr = 0;
				// By default the loop covers party slots from 0 to leader_num_get. An actor at or
				// beyond btl_ply_max covers btl_ply_max up to btl_chr_max and counts side 1
				// instead.
				int chrEnd = this.leader_num_get(app);
				int reflectWait = 0;
				livingNum = this.living_chr_get(app, 0);
				if (actor >= app.btl_ply_max)
				{
					chr = app.btl_ply_max;
					chrEnd = app.btl_chr_max;
					livingNum = this.living_chr_get(app, 1);
				}
				int wait = dm_wait;
				while (chr < chrEnd)
				{
					int target = chr;
					// When the share reflects, it goes back to the actor. reflectWait grows by 20
					// with each reflection, so the added delay builds up: 20 for the first, then
					// 40.
					if (this.reflect_chk(app, idx) != 0 && chr != actor && (int)app.btl_com_dat == 2)
					{
						this.efe_pos_set(app, idx, 0);
						if (idx < app.btl_ply_max)
						{
							this.effect_request(438, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, wait, this.btl_efe_size_get(app, idx), this.tag_pos_vec_get(app, idx), this.tag_pos_vec_get(app, idx), 0, 1);
						}
						else
						{
							this.effect_request(439, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, wait, this.btl_efe_size_get(app, idx), this.tag_pos_vec_get(app, idx), this.tag_pos_vec_get(app, idx), 0, 1);
						}
						// The reflection draw time is written for the original member, before
						// target is switched to the actor.
						app.btl_ref_draw_time[target] = 12;
						target = actor;
						reflectWait += 20;
						wait += reflectWait;
					}
					// Targets with no HP or with flag 524288 get neither an effect nor a draw.
					if (app.btl_chr_hp[target] > 0 && (app.btl_chr_flg[target] & 524288) == 0)
					{
						if (!app.btl_auto_flg && app.sys_save[22] >= 1 && ((int)this.skill_data_tbl[app.skillIdxSta][11] != 8 || ((int)this.skill_data_tbl[app.skillIdxSta][11] == 8 && (int)app.btl_act_que_tbl[0] == target)))
						{
							this.efe_pos_set(app, target, 2);
							// The first effect starts with request wait 0. Later effects store
							// their wait in btl_req_wait_time, narrowed to sbyte.
							if (!effectSet)
							{
								app.btl_req_wait_time[target] = 0;
								app.battle_efe_idx = (short)this.effect_request(this.drain_heal_efe_get((int)app.skillIdxSta), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], target + 1, 46 + wait, this.btl_efe_size_get(app, target), this.tag_pos_vec_get(app, (int)app.btl_act_que_tbl[0]), this.tag_pos_vec_get(app, idx), 0, 1);
								effectSet = true;
							}
							else
							{
								app.btl_req_wait_time[target] = (sbyte)wait;
								app.battle_efe_idx = (short)this.effect_request(this.drain_heal_efe_get((int)app.skillIdxSta), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], target + 1, 46 + (int)app.btl_req_wait_time[target], this.btl_efe_size_get(app, target), this.tag_pos_vec_get(app, (int)app.btl_act_que_tbl[0]), this.tag_pos_vec_get(app, idx), 0, 1);
							}
						}
						// If ace_shade_chk is nonzero, the drain is zero, or flag 16777216 is set,
						// a zero-value draw of type 26 is queued instead.
						if (this.ace_shade_chk(app, target, 1) == 0 && drain != 0L && (app.btl_chr_flg[target] & 16777216) == 0)
						{
							if ((int)this.skill_data_tbl[app.skillIdxSta][11] == 9)
							{
								// Example: drain 300, column 13 = 5 and 3 living gives 300*5/10/3
								// = 50 each.
								long share = drain * (long)((int)this.skill_data_tbl[app.skillIdxSta][13]) / 10L / livingNum;
								if (share <= 0L)
								{
									share = 1L;
								}
								this.dam_draw_req_sub(app, target, share, 48 + wait, 0);
							}
							else
							{
								// Example: drain 300 over 3 living gives 100 each, while drain 2
								// over 3 gives 0, which is raised to 1.
								long share = drain / livingNum;
								if (share <= 0L)
								{
									share = 1L;
								}
								this.dam_draw_req_sub(app, target, share, 48 + wait, 0);
							}
						}
						else
						{
							this.dam_draw_req(app, target, 0L, 0, 26, 48 + wait);
						}
					}
					// Each member step adds 10 frames, so the draws appear one after another.
					wait += 10;
					chr++;
				}
			}
			// Column 11 value 3 shows a single effect on the actor with a fixed wait of 48.
			if ((int)this.skill_data_tbl[app.skillIdxSta][11] == 3)
			{
				if (!app.btl_auto_flg && app.sys_save[22] >= 1)
				{
					this.efe_pos_set(app, actor, 0);
					app.battle_efe_idx = (short)this.effect_request(this.drain_heal_efe_get((int)app.skillIdxSta), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], actor + 1, 48, this.btl_efe_size_get(app, actor), this.tag_pos_vec_get(app, (int)app.btl_act_que_tbl[0]), this.tag_pos_vec_get(app, idx), 0, 1);
				}
			}
			else if (drain > 0L && livingNum == 0L && !app.btl_auto_flg && app.sys_save[22] >= 1)
			{
				// A positive drain with nobody counted as living still shows the effect on the
				// actor.
				this.efe_pos_set(app, actor, 2);
				app.battle_efe_idx = (short)this.effect_request(this.drain_heal_efe_get((int)app.skillIdxSta), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], actor + 1, 48, this.btl_efe_size_get(app, actor), this.tag_pos_vec_get(app, (int)app.btl_act_que_tbl[0]), this.tag_pos_vec_get(app, idx), 0, 1);
			}
		}
		app.btlaniTime = 0;
		app.btl_damage_point = 0L;
	}

	private void skl_combo_num_add(GameLib app, int idx)
	{
		// Adds 1 plus the bonus from equipment effect 128, capped at 999. For example, 998 + 1 + 2
		// gives 1001, which is capped to 999.
		app.skl_combo_num = (short)(app.skl_combo_num + 1);
		app.skl_combo_num = (short)(app.skl_combo_num + (short)this.soubi_kouka_chk_sub(app, idx, 128, 1));
		if (app.skl_combo_num > 999)
		{
			app.skl_combo_num = 999;
		}
	}

	private void item_kouka_msg_set(GameLib app, int item_no, int mode)
	{
		// The message is the item name followed by a fixed text. A nonzero mode logs it through
		// btl_msg_log_set2; zero logs it with an empty second line.
		string str = gameSystem.item_nam_tbl[item_no] + GTEXT.TEXT.no1150;
		if (mode != 0)
		{
			this.btl_msg_log_set2(app, str, 56);
		}
		else
		{
			this.btl_msg_log_set(app, str, string.Empty, 56);
		}
	}

	private long nor_atk_dam_chk_chk(GameLib app, int idx, int tag, long damage, int atk_num)
	{
		// Each bonus works on the running total, so percentages compound: 100 with +20% then +10%
		// gives 120, then 132.
		long baseDamage = damage;
		long total = baseDamage;
		// Flag 8192 quadruples the damage before any percentage is applied.
		if ((app.btl_chr_flg2[idx] & 8192) != 0)
		{
			total *= 4L;
		}
		if (idx < app.btl_ply_max)
		{
			long rate = this.soubi_kouka_chk(app, idx, 135);
			if (rate != 0L)
			{
				total += total * rate / 100L;
			}
			rate = this.soubi_kouka_chk(app, idx, 138);
			// The same effect value serves as the chance (rate/100 against srnd % 100) and as the
			// percentage added.
			if (this.srnd(app) % 100 < rate / 100L)
			{
				total += total * rate / 100L;
			}
			rate = this.soubi_kouka_chk(app, idx, 250);
			if (rate != 0L)
			{
				// Effect 250 only opens this branch; the percentage comes from a_dam_jojo_up.
				total += total * app.a_dam_jojo_up / 100L;
			}
			if (app.btl_chr_area[idx] < 4)
			{
				rate = this.soubi_kouka_chk(app, idx, 189);
				if (rate != 0L)
				{
					total += total * rate / 100L;
				}
			}
			if ((app.btl_chr_flg2[idx] & 67108864) != 0)
			{
				rate = this.soubi_kouka_chk(app, idx, 308);
				if (rate != 0L)
				{
					total += total * rate / 100L;
				}
			}
		}
		else if (app.scr_flg[142] != 0 && app.scr_hensu[269] * 3 + app.scr_hensu[270] == 2)
		{
			// Adding five times the total makes it six times as large, e.g. 100 becomes 600.
			total += total * 5L;
		}
		if (tag >= app.btl_ply_max)
		{
			if ((app.btl_chr_flg2[tag] & 4194304) != 0)
			{
				long rate = this.soubi_kouka_chk(app, idx, 12);
				if (rate != 0L)
				{
					total += total * rate / 100L;
				}
				if ((app.btl_chr_flg2[idx] & 67108864) != 0)
				{
					rate = this.soubi_kouka_chk(app, idx, 298);
					if (rate != 0L)
					{
						total += total * rate / 100L;
					}
				}
			}
		}
		if ((app.other_flg & 8) != 0)
		{
			long rate = this.soubi_kouka_chk(app, idx, 11);
			if (rate != 0L)
			{
				total += total * rate / 100L;
			}
		}
		if (this.soubi_kouka_chk(app, idx, 96) != 0)
		{
			// Multiplies by the last digit of btl_chr_hp_write, so 1237 gives ×7. A digit of 0
			// gives 0, which is raised to 1.
			total *= (long)(app.btl_chr_hp_write[idx] % 10);
			if (total == 0L)
			{
				total = 1L;
			}
		}
		if (this.btl_flg_chk(app, idx, 1107296256, 2) != 0)
		{
			long rate = this.soubi_kouka_chk(app, idx, 175);
			if (rate != 0L)
			{
				total += total * rate / 100L;
			}
		}
		if ((app.btl_chr_flg2[tag] & int.MinValue) != 0)
		{
			long rate = this.soubi_kouka_chk(app, idx, 174);
			if (rate != 0L)
			{
				total += total * rate / 100L;
			}
		}
		damage = total;
		damage = this.damage_counter_stop(app, damage, 0);
		// Any nonzero input damage returns at least 1, even after damage_counter_stop.
		if (baseDamage != 0L && damage <= 0L)
		{
			damage = 1L;
		}
		return damage;
	}

	private int renkei_dam_set(GameLib app, int tag, int act_idx)
	{
		int hit = 0;
		app.dam_draw_position = 1;
		// Draws start at 12 frames and step by 5. When effects are shown and auto-battle is off,
		// they start at 6 and step by 10.
		int wait = 12;
		if (!app.btl_auto_flg_chg_chk_flg && app.sys_save[22] >= 1 && !app.btl_auto_flg)
		{
			wait = 6;
		}
		for (int i = 0; i < app.btl_ply_max; i++)
		{
			// Each party member other than act_idx with flag 524288 whose renkei_atk_chr_idx
			// equals tag adds a hit.
			if ((app.btl_chr_flg2[i] & 524288) != 0 && (int)app.renkei_atk_chr_idx[i] == tag && i != act_idx)
			{
				long dam = this.btl_damage_get(app, i, tag, 0, -1);
				int hitCount = 1;
				// A miss still queues a draw of 0. The return value is 1 only if at least one
				// member hit.
				if (!app.renkei_atk_hit_flg[i])
				{
					dam = 0L;
				}
				else
				{
					if (dam <= 0L)
					{
						dam = 1L;
					}
					hit = 1;
				}
				int drawType = 2;
				if (app.renkei_atk_clr_flg[i])
				{
					drawType = 6;
				}
				long baseDam = dam;
				for (int j = 0; j < hitCount; j++)
				{
					// The damage is passed negated. A nonzero result adds one combo for the acting
					// character.
					dam = this.dam_draw_req_sub(app, tag, dam * -1L, wait, drawType);
					if (dam != 0L)
					{
						this.skl_combo_num_add(app, (int)app.btl_act_que_tbl[0]);
					}
					if (!app.btl_auto_flg_chg_chk_flg && app.sys_save[22] >= 1 && !app.btl_auto_flg)
					{
						wait += 10;
					}
					else
					{
						wait += 5;
					}
					this.draw_pos_add(app);
					dam = baseDam;
				}
			}
		}
		return hit;
	}

	private void btl_mini_pos_reset(GameLib app, int chr_idx)
	{
		int scrNo = app.scr_hensu[1211 + chr_idx];
		int objNo;
		if (chr_idx < app.btl_ply_max)
		{
			// Party objects use scr_hensu[1211 + chr_idx]. Enemies use 8 plus their enemy slot, so
			// btl_ply_max + 1 gives object 9.
			objNo = scrNo;
		}
		else
		{
			objNo = 8 + (chr_idx - app.btl_ply_max);
		}
		Vector3 position = GSYS.cobj_data_obj[objNo].transform.position;
		position.x -= (float)app.kp_add_mini_ofs_x[chr_idx];
		this.M_postTranslate2(objNo, position.x, position.y, position.z);
	}

	private void btl_mini_dat_set(GameLib app, int idx, int mode)
	{
		// The scale change runs over 60 frames, or 6 in auto-battle.
		int wait = 60;
		if (app.btl_auto_flg)
		{
			wait = 6;
		}
		if (mode == 0)
		{
			// Mode 0 sets counter 27 to 3 and logs a message chosen by the acting side. Other
			// modes set it to 99 and scale at once.
			this.stat_counter_set(app, idx, 27, 3, 3);
			if ((int)app.btl_act_que_tbl[0] >= app.btl_ply_max)
			{
				this.btl_msg_log_set(app, GTEXT.TEXT.no1152, GTEXT.TEXT.no1153, 60);
			}
			else
			{
				this.btl_msg_log_set(app, GTEXT.TEXT.no1154, GTEXT.TEXT.no1155, 60);
			}
		}
		else
		{
			this.stat_counter_set(app, idx, 27, 99, 99);
		}
		this.btl_chr_flg_set2(app, idx, 1107296256);
		if (mode == 0)
		{
			// Without the vector flag the scale request uses scale_kp × 30. Otherwise the x and y
			// scales are multiplied by 0.3 with x negated. Monsters whose table type is 2 use 60
			// and 0.6 instead.
			if (this.btl_vector_flg_chk(app, idx) == 0)
			{
				if (idx >= app.btl_ply_max && (int)app.monster_dat_tbl[idx - app.btl_ply_max][1] == 2)
				{
					this.btl_chr_scale_req_set(app, idx, (int)(app.btl_chr_scale_kp[idx, 0] * 60f), wait, 0);
					return;
				}
				this.btl_chr_scale_req_set(app, idx, (int)(app.btl_chr_scale_kp[idx, 0] * 30f), wait, 0);
				return;
			}
			else
			{
				if (idx >= app.btl_ply_max && (int)app.monster_dat_tbl[idx - app.btl_ply_max][1] == 2)
				{
					this.btl_chr_scale_req_set2(app, idx, app.btl_chr_scale_kp[idx, 0] * 0.6f * -1f, app.btl_chr_scale_kp[idx, 1] * 0.6f, app.btl_chr_scale[idx, 2], wait, 0);
					return;
				}
				this.btl_chr_scale_req_set2(app, idx, app.btl_chr_scale_kp[idx, 0] * 0.3f * -1f, app.btl_chr_scale_kp[idx, 1] * 0.3f, app.btl_chr_scale[idx, 2], wait, 0);
				return;
			}
		}
		else
		{
			// Other modes multiply the current x and y scale by 0.3 and apply it directly through
			// M_postScale, with no timed request.
			app.btl_chr_scale[idx, 0] = app.btl_chr_scale[idx, 0] * 0.3f;
			app.btl_chr_scale[idx, 1] = app.btl_chr_scale[idx, 1] * 0.3f;
			this.M_postScale(app.scr_hensu[1211 + idx], app.btl_chr_scale[idx, 0], app.btl_chr_scale[idx, 1], app.btl_chr_scale[idx, 2]);
		}
	}
}
