/*
 * Draws the post-battle result screen and steps its level-up and skill-learn animations on each
 * call. It also holds battle helpers: weapon drop rolling, clearing of per-battle event and wait
 * state, mapping script codes to party slots, queuing random-hit skill effects, looking up damage
 * display waits, splitting damage over several hits, and building monster names and skill lists.
 * The result drawer reads and changes shared GameLib counters (lvup_ani, lvup_cnt, btlaniTime,
 * btl_chr_flg), so each call moves its animations forward one step. The effect and wait lookups
 * scan short[][] tables whose first column is a skill index.
 */
using UnityEngine;

public partial class gameSystem
{
	/// <summary>
	/// Draws the header totals, then one panel per party member, then learned-skill banners and
	/// level-up effects, then the item popup, and finally flushes the queued 2D draws. Each call
	/// changes animation state, so it is meant to run once per frame.
	/// </summary>
	private void btl_pha_result_draw(GameLib app)
	{
		int num_1 = this.leader_num_get(app);
		int num12 = 0;
		int num16;
		int[] array = new int[4];
		bool flag = false;
		// Window flag bit 32 is set in every phase except 47, where it is cleared.
		if (app.gamPha != 47)
		{
			this.shared_data.sys_window_flg |= 32;
		}
		else
		{
			this.shared_data.sys_window_flg &= -33;
		}
		this.sys_key_req(14, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 1, 2);
		this.window_draw(app, 0, 0, 960, 70, 8, 1, 100, 100);
		this.window_draw(app, 60, 74, 840, 540, 16, 1, 100, 100);
		this.window_draw(app, 62, 8, 122, 24, 256, 1, 100, 100);
		this.window_draw(app, 254, 8, 180, 24, 256, 1, 100, 100);
		this.window_draw(app, 492, 8, 202, 24, 256, 1, 100, 100);
		this.window_draw(app, 754, 8, 136, 24, 256, 1, 100, 100);
		this.window_draw(app, 62, 36, 122, 24, 256, 1, 100, 100);
		this.window_draw(app, 300, 36, 134, 24, 256, 1, 100, 100);
		this.window_draw(app, 552, 36, 142, 24, 256, 1, 100, 100);
		this.window_draw(app, 774, 36, 96, 24, 256, 1, 100, 100);
		// Row pitch between member panels. It shrinks to 124 when scr_hensu[4308] is 1, because
		// that mode adds a bar at y=578. With four members the last panel then ends at
		// 92+3*124+110=574 rather than 592.
		int num14 = 130;
		if (app.scr_hensu[4308] == 1)
		{
			num14 = 124;
		}
		this.draw_ptn_sub(app, 245, 216, 9, 100, 1300);
		for (num16 = 0; num16 < app.btl_ply_max; num16++)
		{
			int num18 = 116;
			// The (4 - btl_ply_max)*65 term moves a smaller party down half a 130 pitch per
			// missing member, which keeps the block centred. With two members the rows start at
			// 222 and 352.
			int num20 = 92 + num16 * num14 + (4 - app.btl_ply_max) * 65;
			this.window_draw(app, num18, num20, 730, 110, 32, 1, 100, 100);
			this.window_draw(app, num18 + 292, num20 + 20, 160, 26, 256, 1, 100, 100);
			this.window_draw(app, num18 + 490, num20 + 20, 140, 26, 256, 1, 100, 100);
			this.window_draw(app, num18 + 292, num20 + 64, 100, 26, 256, 1, 100, 100);
			this.window_draw(app, num18 + 420, num20 + 64, 210, 26, 256, 1, 100, 100);
			this.draw_ptn_sub(app, 245, num18 + 198, num20 + 12, 100, 2100);
		}
		this.draw_ptn(app, 474, 82, 9);
		this.draw_ptn(app, 475, 82, 37);
		// Half the font size serves as the per-digit width for number drawing and as the unit for
		// placing the countdown fields.
		int num24 = this.font_size / 2;
		this.__setColor(app, 16777215);
		this.drawString_sub(app, GTEXT.TEXT.no1430, 274, 10);
		this.drawString_sub(app, GTEXT.TEXT.no1431, 516, 10);
		this.drawString_sub(app, GTEXT.TEXT.no1432, 822, 10, 1);
		this.draw_kazu_msg_str_center(app, app.skl_combo_draw_num_max, 1, 822, 38, 0, 0, num24, GTEXT.TEXT.no1433, 1);
		this.draw_kazu_str_sub(app, app.btl_get_exp, 1, 402, 10, 0, 0, num24);
		this.draw_kazu_str_sub(app, app.btl_get_gold, 1, 660, 10, 0, 0, num24);
		this.__setColor(app, 16773120);
		this.draw_kazu_str_sub(app, app.btl_get_exp_bonus, 1, 402, 38, 0, 0, num24, 1);
		this.draw_kazu_str_sub(app, app.btl_get_gold_bonus, 1, 660, 38, 0, 0, num24, 1);
		this.__setColor(app, 16777215);
		if (app.scr_hensu[4308] == 1)
		{
			this.window_draw(app, 260, 578, 370, 26, 256, 1, 100, 100);
			this.drawString_sub(app, item_nam_tbl[30] + GTEXT.TEXT.no1434, 270, 581);
			// The countdown measures one hour (3600 s) from a start time kept as
			// hours/minutes/seconds in scr_hensu[4305..4307]. The game time is divided by 1000
			// before the subtraction. Example: start 1:00:00 is 3600 and now is 3900, so 3300
			// remain, giving 0 hours, 55 minutes (3300/60) and 0 seconds.
			long num25 = this.now_get_game_time(app) / 1000L;
			long num26 = app.scr_hensu[4305] * 3600L + app.scr_hensu[4306] * 60L + app.scr_hensu[4307];
			long num27 = num26 + 3600L - num25;
			long num28 = num27 / 3600L;
			long num29 = num27 / 60L;
			long num30 = num27 % 60L;
			// Once the hour is past, each field is clamped to zero so no negative numbers appear.
			if (num28 < 0L)
			{
				num28 = 0L;
			}
			if (num29 < 0L)
			{
				num29 = 0L;
			}
			if (num30 < 0L)
			{
				num30 = 0L;
			}
			// Fields are placed leftward from x=610 in units of num24: hours at -6, separator at
			// -5, minutes at -3, separator at -2, seconds at 0. Each is two digits wide.
			this.draw_kazu_str_sub(app, num28, 2, 610 - num24 * 6, 581, 0, 0, num24);
			this.drawString_sub(app, GTEXT.TEXT.no1435, 610 - num24 * 5, 581);
			this.draw_kazu_str_sub(app, num29, 2, 610 - num24 * 3, 581, 0, 0, num24);
			this.drawString_sub(app, GTEXT.TEXT.no1436, 610 - num24 * 2, 581);
			this.draw_kazu_str_sub(app, num30, 2, 610, 581, 0, 0, num24);
		}
		// Clips to the panel columns (x 124 to 838) over the full offset height, so banners
		// sliding in from the left stay hidden until they reach the panel.
		this.setClipPush();
		this.setClip(124, -this.screen_ofy, 714, 640 + this.screen_ofy * 2);
		for (int num20 = 0; num20 < app.btl_ply_max; num20++)
		{
			int num18 = 116;
			int num31 = 92 + num20 * num14 + (4 - app.btl_ply_max) * 65;
			// scr_hensu[1211 + slot] holds the character id in that slot. That id indexes the
			// level at 899+id and a two-word value at 907+id*2.
			int num32 = app.scr_hensu[1211 + num20];
			int tc = 16777215;
			// Members with no HP get different portrait arguments and a different text colour.
			if (this.btl_chr_hp_get(app, num20) <= 0)
			{
				this.menu_bup_draw_sub(app, num18 + 10, num31 + 5, num32, 2, 2, 1, 0, -2);
				tc = 9737364;
			}
			else
			{
				this.menu_bup_draw_sub(app, num18 + 10, num31 + 5, num32, 2, 0, 0, 0, -2);
			}
			this.__setColor(app, tc);
			this.drawString_sub(app, this.get_chr_name(app, num32), num18 + 292 + 80, num31 + 20 + 3, 1);
			this.draw_kazu_msg_str_center(app, app.btl_chr_hp[num20], 1, num18 + 490 + 70, num31 + 20 + 3, 0, 0, num24, GTEXT.TEXT.no1437);
			this.__setColor(app, 16777215);
			// The stored level is shown plus one, so a stored 0 reads as 1. At a shown 999 a fixed
			// text replaces the next value.
			this.draw_kazu_msg_str_center(app, app.scr_hensu[899 + num32] + 1, 1, num18 + 292 + 50, num31 + 64 + 3, 0, 0, num24, GTEXT.TEXT.no1438);
			if (app.scr_hensu[899 + num32] + 1 >= 999)
			{
				this.drawStringCenter(GTEXT.TEXT.no1439, num18 + 420 + 105, num31 + 64 + 3);
			}
			else
			{
				this.draw_kazu_msg_str_center(app, this.sint_get(app, app.scr_hensu, 907 + num32 * 2), 1, num18 + 420 + 105, num31 + 64 + 3, 0, 0, num24, GTEXT.TEXT.no1440);
			}
		}
		for (int num20 = 0; num20 < app.btl_ply_max; num20++)
		{
			int num32 = app.scr_hensu[1211 + num20];
			int num18 = 116;
			int num31 = 92 + num20 * num14 + (4 - app.btl_ply_max) * 65;
			// Bit 1024 keeps a learned-skill banner on screen. Once the slide has finished
			// (lvup_ani at 16), the current entry is shown; during a slide the previous entry
			// stays visible unless the index is 0. Skill ids in btl_get_skill are 1-based, hence
			// the -1 when indexing skill_name_tbl.
			if ((app.btl_chr_flg[num20] & 1024) != 0)
			{
				string str = string.Empty;
				if (app.lvup_ani[0][num20] >= 16)
				{
					str = this.GetSkillSyutokuName(app, num20, (int)app.get_skill_tbl_idx[num20], skill_name_tbl[(int)(app.btl_get_skill[num20][(int)app.get_skill_tbl_idx[num20]] - 1)]);
					this.window_draw(app, num18 + 8, num31 + 110 - 8 - 36, 370, 36, 131072, 3, 100, 100);
					this.draw_ptn_sub2(app, this.get_skill_icon(app, (int)(app.btl_get_skill[num20][(int)app.get_skill_tbl_idx[num20]] - 1)), num18 + 8 + 15, num31 + 110 - 8 - 36 + 5, 40, 40, 0, 100, 100, 0, 0, 0, 0, 0, 0);
					this.__setColor(app, 16776960);
					this.drawString_sub(app, str, num18 + 8 + 15 + 38, num31 + 110 - 8 - 36 + 8, 0);
				}
				else if (app.get_skill_tbl_idx[num20] - 1 != -1)
				{
					str = this.GetSkillSyutokuName(app, num20, (int)(app.get_skill_tbl_idx[num20] - 1), skill_name_tbl[(int)(app.btl_get_skill[num20][(int)(app.get_skill_tbl_idx[num20] - 1)] - 1)]);
					this.window_draw(app, num18 + 8, num31 + 110 - 8 - 36, 370, 36, 131072, 3, 100, 100);
					this.draw_ptn_sub2(app, this.get_skill_icon(app, (int)(app.btl_get_skill[num20][(int)(app.get_skill_tbl_idx[num20] - 1)] - 1)), num18 + 8 + 15, num31 + 110 - 8 - 36 + 5, 40, 40, 0, 100, 100, 0, 0, 0, 0, 0, 0);
					this.__setColor(app, 16776960);
					this.drawString_sub(app, str, num18 + 8 + 15 + 38, num31 + 110 - 8 - 36 + 8, 0);
				}
			}
			// Result phase bit 4 runs the skill slide while entries remain. The x offset is -(370
			// - frame*23): frame 0 gives -370 (clipped), frame 8 gives -186 and frame 16 gives -2.
			if ((app.result_phase & 4) != 0 && (int)app.get_skill_tbl_idx[num20] < this.now_get_skill_max(app, num20))
			{
				int num33 = (370 - (int)app.lvup_ani[0][num20] * 23) * -1;
				if (app.btl_get_skill[num20][(int)app.get_skill_tbl_idx[num20]] != -1 && (int)app.lvup_ani[0][num20] < 16)
				{
					string str = this.GetSkillSyutokuName(app, num20, (int)app.get_skill_tbl_idx[num20], skill_name_tbl[(int)(app.btl_get_skill[num20][(int)app.get_skill_tbl_idx[num20]] - 1)]);
					this.window_draw(app, num18 + 8 + num33, num31 + 110 - 8 - 36, 370, 36, 131072, 3, 100, 100);
					this.draw_ptn_sub2(app, this.get_skill_icon(app, (int)(app.btl_get_skill[num20][(int)app.get_skill_tbl_idx[num20]] - 1)), num18 + 8 + 15 + num33, num31 + 110 - 8 - 36 + 5, 40, 40, 0, 100, 100, 0, 0, 0, 0, 0, 0);
					this.__setColor(app, 16776960);
					this.drawString_sub(app, str, num18 + 8 + 15 + 38 + num33, num31 + 110 - 8 - 36 + 8, 0);
				}
				app.lvup_ani[0][num20] += 1;
				// The frame clamps at 16. Only the step that first reaches 16 resets lvup_ani[1]
				// and sets bit 1024; later calls go from 16 to 17 and are pulled back without
				// repeating that.
				if ((int)app.lvup_ani[0][num20] >= 16)
				{
					if ((int)app.lvup_ani[0][num20] == 16)
					{
						app.lvup_ani[1][num20] = 0;
						app.btl_chr_flg[num20] |= 1024;
					}
					app.lvup_ani[0][num20] = 16;
				}
			}
			// Each pending level-up waits until lvup_ani[0] passes 16. The shortcut flag forces
			// 17, so the level-up fires at once.
			if (app.lvup_cnt[0][num20] > 0)
			{
				app.lvup_ani[0][num20] += 1;
				if (app.result_lvup_short_cut_flg)
				{
					app.lvup_ani[0][num20] = 17;
				}
				if ((int)app.lvup_ani[0][num20] > 16)
				{
					int num34 = 0;
					int num35 = 462;
					// The effect's y position is the panel top plus 78, at the fixed x of 462.
					int num36 = 92 + num20 * num14 + (4 - app.btl_ply_max) * 65 + 20 + 24 + 20 + 14;
					GameLib ofx = app;
					int battle_efe_num = 197;
					int num37 = this.screen_ofx + num35;
					int num38 = this.screen_ofy + num36;
					int z = 0;
					int grpIdx;
					// Within one call, the first effect goes to group 1 and any later ones go to
					// group 0.
					if (flag)
					{
						grpIdx = 0;
					}
					else
					{
						grpIdx = 1;
					}
					this.draw_2d_req(ofx, battle_efe_num, num37, num38, z, grpIdx);
					flag = true;
					this.req_efe_idx++;
					if (!app.result_lvup_short_cut_flg)
					{
						app.lvup_cnt[0][num20] -= 1;
						app.lvup_ani[0][num20] = 0;
						app.btl_chr_flg[num20] |= 64;
						// Only character ids below 4 gain a level, have their skills checked and
						// get new level data. Every member still has its count reduced and bit 64
						// set.
						if (num32 < 4)
						{
							app.scr_hensu[899 + num32] += 1;
							this.bskill_master_chk(app, num20, 0);
							this.lvup_dat_set(app, num32, 1);
						}
					}
					else
					{
						// With the shortcut, every remaining level-up is applied in this single
						// call.
						do
						{
							app.lvup_cnt[0][num20] -= 1;
							app.lvup_ani[0][num20] = 0;
							app.btl_chr_flg[num20] |= 64;
							if (num32 < 4)
							{
								app.scr_hensu[899 + num32] += 1;
								this.bskill_master_chk(app, num20, 0);
								this.lvup_dat_set(app, num32, 1);
							}
						}
						while (app.lvup_cnt[0][num20] > 0);
					}
				}
				num12 = 1;
			}
		}
		this.setClipPop();
		// The item popup needs result phase bit 2 and either gained items or a labo level-up. It
		// only draws while no battle effect is active.
		if ((app.result_phase & 2) != 0 && (app.get_item_cnt > 0 || app.labo_levelup > 0))
		{
			int num34 = 0;
			int num39 = 68;
			int num40 = 0;
			this.back_mesh_draw(app);
			if (app.battle_efe_idx == -1 || this.shared_data.efe_buff_data_efe_no[(int)app.battle_efe_idx] == -1)
			{
				int num41 = 0;
				if (app.btlaniTime != 0)
				{
					// Items sit two per row, so the rows are ceil(height/2); a labo level-up adds
					// 3. num16 is one eighth of the final height, and it is subtracted (8 -
					// btlaniTime) times so the window grows over eight calls. If the height is 3,
					// then rows are 2, num39 is 52 and the full height is 127, and the first frame
					// is 127-12*7=43 high.
					num34 = (this.get_item_draw_height(app) + 1) / 2;
					if (app.labo_levelup != 0)
					{
						num34 += 3;
					}
					if (app.labo_levelup != 0)
					{
						num40 += 28;
					}
					// With no items, the window moves down 28 and shrinks by 56, leaving room for
					// the labo line only.
					if (app.get_item_cnt == 0)
					{
						num41 = 28;
					}
					num16 = (39 + num34 * 32 - num41 * 2) / 8;
					num39 -= (num34 - 1) * 16;
					this.window_draw(app, 80, 226 + num39 + num41, 800, 63 + num34 * 32 - num41 * 2 - num16 * (8 - app.btlaniTime) + num40, 32, 1, 100, 100);
					if (app.get_item_cnt != 0)
					{
						this.set_font_type2(26);
						this.__setColor(app, 16776960);
						this.drawStringCenter(GTEXT.TEXT.no1442, 480, 240 + num39);
						this.draw_ptn_sub(app, 244, 126, 272 + num39, 16150, 100, 0);
					}
					this.set_font_type2(18);
				}
				if (app.btlaniTime == 8)
				{
					int num42 = 0;
					int num43 = 0;
					int num44 = 0;
					string str2 = string.Empty;
					System.Text.StringBuilder stringBuilder4 = new System.Text.StringBuilder();
					System.Text.StringBuilder stringBuilder5 = new System.Text.StringBuilder();
					System.Text.StringBuilder stringBuilder6 = new System.Text.StringBuilder();
					this.__setColor(app, 16777215);
					// Items fill two columns centred at x=320 and x=640, with 32 px between rows
					// (num42/2 << 5). Ids from 90 up to but not including 170 are weapons, named
					// from the owned-weapon list or given fallback text when their set index is
					// negative.
					for (int num20 = 0; num20 < (int)app.get_item_cnt; num20++)
					{
						num12 = 1;
						if (app.getItem[num20] < 90L || app.getItem[num20] >= 170L)
						{
							str2 = item_nam_tbl[(int)app.getItem[num20]];
						}
						else if (app.getWepSetIdx[num20] >= 0)
						{
							str2 = this.get_have_wep_name_code(app, (int)app.getWepSetIdx[num20], 0);
						}
						else
						{
							str2 = GTEXT.TEXT.no1444;
						}
						// Clears the three builders so that text left from the previous item does
						// not carry over.
						stringBuilder6.Length = (stringBuilder5.Length = (stringBuilder4.Length = 0));
						stringBuilder6.Append(str2);
						// An odd count puts its last item alone, centred at x=480. With three
						// items, 0 and 1 share row 0 at 320 and 640, and item 2 is centred on row
						// 1.
						if (app.get_item_cnt % 2 != 0 && (int)app.get_item_cnt - num42 == 1)
						{
							this.window_draw(app, 338, 282 + (num42 / 2 << 5) + num39 - 3, 284, 26, 256, 1, 100, 100);
							if (app.getItem[num20] < 90L || app.getItem[num20] >= 170L)
							{
								this._drawString(str2, 480 - this.str_getWidth(str2) / 2 + 15, 282 + (num42 / 2 << 5) + num39);
								this.draw_ptn_sub(app, (int)this.get_item_icon(app.getItem[num20]), 480 - this.str_getWidth(str2) / 2 - 15, 282 + (num42 / 2 << 5) + num39 + 2, 25, 25, 0);
							}
							else
							{
								// A weapon name is centred using the width of the text that
								// del_com_str writes into stringBuilder4, while the full string is
								// drawn through _code_drawString2.
								this.del_com_str(app, stringBuilder4, stringBuilder5, stringBuilder6);
								num44 = (short)this.get_str_width(stringBuilder4.ToString());
								this._code_drawString2(app, str2, 480 - (num44 >> 1) + 15, 282 + (num42 / 2 << 5) + num39, 0, 0, 0);
								this.draw_ptn_sub(app, (int)this.get_item_icon(app.getItem[num20]), 480 - (num44 >> 1) - 15, 282 + (num42 / 2 << 5) + num39 + 2, 25, 25, 0);
							}
						}
						else
						{
							this.window_draw(app, 320 + 320 * (num42 % 2) - 142, 282 + (num42 / 2 << 5) + num39 - 3, 284, 26, 256, 1, 100, 100);
							if (app.getItem[num20] < 90L || app.getItem[num20] >= 170L)
							{
								this._drawString(str2, 320 + 320 * (num42 % 2) - this.str_getWidth(str2) / 2 + 15, 282 + (num42 / 2 << 5) + num39);
								this.draw_ptn_sub(app, (int)this.get_item_icon(app.getItem[num20]), 320 + 320 * (num42 % 2) - this.str_getWidth(str2) / 2 - 15, 282 + (num42 / 2 << 5) + num39 + 2, 25, 25, 0);
							}
							else
							{
								this.del_com_str(app, stringBuilder4, stringBuilder5, stringBuilder6);
								num44 = (short)this.get_str_width(stringBuilder4.ToString());
								this._code_drawString2(app, str2, 320 + 320 * (num42 % 2) - (num44 >> 1) + 15, 282 + (num42 / 2 << 5) + num39, 0, 0, 0);
								this.draw_ptn_sub(app, (int)this.get_item_icon(app.getItem[num20]), 320 + 320 * (num42 % 2) - (num44 >> 1) - 15, 282 + (num42 / 2 << 5) + num39 + 2, 25, 25, 0);
							}
						}
						num42++;
					}
				}
				// The popup animation counter rises once per call and stays at 8.
				app.btlaniTime++;
				if (app.btlaniTime > 8)
				{
					app.btlaniTime = 8;
				}
			}
			this.set_font_type2(20);
		}
		// The flush layer is 3 when gobj3d_tbl[68] is loaded, otherwise 2.
		if (GSYS.gobj3d_tbl[68] != null)
		{
			this.draw_2d_req_draw_sub(app, 3);
		}
		else
		{
			this.draw_2d_req_draw_sub(app, 2);
		}
		this.shared_data.draw_counter = 0;
	}

	/// <summary>
	/// Rolls a bonus value and stores a weapon with it, followed by num5 (mode, level) slot pairs.
	/// Mode 0 adds it to owned weapons; any other mode writes shop slot -mode-1, so mode -1 goes to
	/// slot 0. Returns the index that the storing call gives back.
	/// </summary>
	private int btl_wep_get(GameLib app, int item_no, int emy_lv, int rare, int mode = 0, int wep_kyouka = 0)
	{
		// Half the enemy level is capped to 1..50. For example, 37 gives 18 and 130 gives 50, and
		// 0 is raised to 1 so the modulo below never divides by zero.
		int num = emy_lv / 2;
		int num3 = 0;
		int num4 = 10;
		int num5 = 0;
		int num7 = 0;
		int[] array2 = new int[]{ 0, 2, 5 };
		for (int j = 0; j < 4; j++)
		{
			app.slot_param_mode[j] = 0;
			app.slot_param_lv[j] = 0;
		}
		int num14 = -1;
		if (num > 50)
		{
			num = 50;
		}
		else if (num == 0)
		{
			num = 1;
		}
		// There is a 40% chance of a rolled bonus. Each try adds 1..num and keeps the sum only
		// when srnd % sum is not positive; otherwise it resets and tries again. For non-negative
		// srnd, a sum of 5 is kept one time in five, so large bonuses are rarer.
		if (this.srnd(app) % 100 < 40)
		{
			for (;;)
			{
				num3 += this.srnd(app) % num + 1;
				if (this.srnd(app) % num3 <= 0)
				{
					break;
				}
				num3 = 0;
			}
		}
		// Rarity adds 0, 2 or 5, so rare must be 0 to 2. Example: a roll of 3 with rare 2 and
		// wep_kyouka 1 gives 9.
		num3 += array2[rare] + wep_kyouka;
		if (num5 > 0)
		{
			num7 = 4 - num5;
		}
		else
		{
			num7 = 4;
		}
		num5 = 4;
		if (4 - num7 < rare)
		{
			num7 = 4 - rare;
		}
		num14 = -1;
		if (mode == 0)
		{
			if (num5 == 0)
			{
				num14 = this.add_have_wep_item(app, item_no, 0, new short[]
				{
					(short)num3
				});
			}
			else if (num5 == 1)
			{
				num14 = this.add_have_wep_item(app, item_no, 0, new short[]
				{
					(short)num3,
					app.slot_param_mode[0],
					app.slot_param_lv[0]
				});
			}
			else if (num5 == 2)
			{
				num14 = this.add_have_wep_item(app, item_no, 0, new short[]
				{
					(short)num3,
					app.slot_param_mode[0],
					app.slot_param_lv[0],
					app.slot_param_mode[1],
					app.slot_param_lv[1]
				});
			}
			else if (num5 == 3)
			{
				num14 = this.add_have_wep_item(app, item_no, 0, new short[]
				{
					(short)num3,
					app.slot_param_mode[0],
					app.slot_param_lv[0],
					app.slot_param_mode[1],
					app.slot_param_lv[1],
					app.slot_param_mode[2],
					app.slot_param_lv[2]
				});
			}
			else if (num5 == 4)
			{
				num14 = this.add_have_wep_item(app, item_no, 0, new short[]
				{
					(short)num3,
					app.slot_param_mode[0],
					app.slot_param_lv[0],
					app.slot_param_mode[1],
					app.slot_param_lv[1],
					app.slot_param_mode[2],
					app.slot_param_lv[2],
					app.slot_param_mode[3],
					app.slot_param_lv[3]
				});
			}
		}
		else if (num5 == 0)
		{
			num14 = this.shop_wep_data_set(app, item_no, mode * -1 - 1, new short[]
			{
				(short)num3
			});
		}
		else if (num5 == 1)
		{
			num14 = this.shop_wep_data_set(app, item_no, mode * -1 - 1, new short[]
			{
				(short)num3,
				app.slot_param_mode[0],
				app.slot_param_lv[0]
			});
		}
		else if (num5 == 2)
		{
			num14 = this.shop_wep_data_set(app, item_no, mode * -1 - 1, new short[]
			{
				(short)num3,
				app.slot_param_mode[0],
				app.slot_param_lv[0],
				app.slot_param_mode[1],
				app.slot_param_lv[1]
			});
		}
		else if (num5 == 3)
		{
			num14 = this.shop_wep_data_set(app, item_no, mode * -1 - 1, new short[]
			{
				(short)num3,
				app.slot_param_mode[0],
				app.slot_param_lv[0],
				app.slot_param_mode[1],
				app.slot_param_lv[1],
				app.slot_param_mode[2],
				app.slot_param_lv[2]
			});
		}
		else if (num5 == 4)
		{
			num14 = this.shop_wep_data_set(app, item_no, mode * -1 - 1, new short[]
			{
				(short)num3,
				app.slot_param_mode[0],
				app.slot_param_lv[0],
				app.slot_param_mode[1],
				app.slot_param_lv[1],
				app.slot_param_mode[2],
				app.slot_param_lv[2],
				app.slot_param_mode[3],
				app.slot_param_lv[3]
			});
		}
		return num14;
	}

	/// <summary>
	/// Clears per-battle event flags and locks, and resets the queue character positions, at the
	/// start of a battle.
	/// </summary>
	private void btl_eve_work_init(GameLib app)
	{
		app.btl_tut_flg = (app.btl_last_flg = 0);
		app.scr_btl_sakusen_lock = 0;
		app.unipar_tenmetu_flg = (app.unipar_tenmetu_cnt = 0);
		app.gpst_disp_flg = 0;
		this.btl_que_chr_pos_ini_init(app);
		app.efe_tame_lock = (app.que_irekae_lock = 0);
	}

	/// <summary>
	/// Clears the four scripted wait slots (a label of -1 marks an empty slot), the twelve
	/// skill-select markers and the death and target trackers.
	/// </summary>
	private void btl_wait_jyoken_reset(GameLib app)
	{
		app.scr_btl_wait_idx = -1;
		for (int j = 0; j < 4; j++)
		{
			app.scr_btl_wait[j] = 0;
			app.scr_btl_wait_chr[j] = 0;
			app.scr_btl_wait_dat[j] = 0;
			app.scr_btl_wait_label[j] = -1;
		}
		app.btl_skl_use_select = -1;
		app.btl_chr_no_death = 0;
		app.btl_chr_one_death = 0;
		app.btl_end_chr = -1;
		app.btl_eve_target = -1;
		app.btl_menu_sel_chr = 0;
		for (int j = 0; j < 12; j++)
		{
			app.toki_btl_skl_use_select[j] = -1;
		}
	}

	/// <summary>
	/// Maps a script code to a party slot. Codes from 220 start at the first empty slot plus an
	/// offset, but the 210 branch also runs for them and replaces the result if some slot holds id
	/// code-210. Results of 6 or more become 0, and codes below 210 give 0. Example: with ids
	/// [0,1,2,-1], code 212 gives slot 2 and code 221 gives slot 4.
	/// </summary>
	private int btl_chr_idx_get(GameLib app, int num)
	{
		int num2 = 0;
		if (num >= 220)
		{
			int j;
			for (j = 0; j < 6; j++)
			{
				if (app.scr_hensu[1211 + j] < 0)
				{
					break;
				}
			}
			num2 = j + (num - 220);
		}
		if (num >= 210)
		{
			int num3 = num - 210;
			for (int j = 0; j < 6; j++)
			{
				if (app.scr_hensu[1211 + j] == num3)
				{
					num2 = (int)((short)j);
					break;
				}
			}
			if (num2 >= 6)
			{
				num2 = 0;
			}
		}
		return num2;
	}

	private void skl_ran_efe_req(GameLib app, int wait, int tag, int atk_num, int max_atk_num)
	{
		// Only runs outside auto battle when sys_save[22] is at least 1. effect_set_flg stays set
		// while the requests are made.
		if (!app.btl_auto_flg && app.sys_save[22] >= 1)
		{
			float num = 1f;
			int num2 = (int)app.btl_act_que_tbl[0];
			app.effect_set_flg = true;
			this.efe_pos_set(app, tag, 0);
			int num3 = this.ran_efe_draw_tbl.Length;
			for (int j = 0; j < num3; j++)
			{
				// Uses the first row whose column 0 matches the skill. Column 1 is the effect,
				// column 2 is subtracted from the wait, and column 3 selects the timing form.
				if ((int)this.ran_efe_draw_tbl[j][0] == (int)app.skillIdxSta)
				{
					// Only skills below 20 or from 68 upward are scaled by the target size; the
					// others keep size 1.
					if ((int)app.skillIdxSta < 20 || (int)app.skillIdxSta >= 68)
					{
						num = this.btl_efe_size_get(app, tag);
					}
					if ((int)this.ran_efe_draw_tbl[j][3] == 1)
					{
						app.battle_efe_idx = (short)this.effect_request((int)this.ran_efe_draw_tbl[j][1], app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, wait - (int)this.ran_efe_draw_tbl[j][2], num, this.tag_pos_vec_get(app, num2), this.tag_pos_vec_get(app, tag), 0, 1);
					}
					else
					{
						// Other timing forms are scaled by 100/60 and negated. With wait 30 and
						// offset 6, that gives 24*100/60=40, passed as -40.
						app.battle_efe_idx = (short)this.effect_request((int)this.ran_efe_draw_tbl[j][1], app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, (wait - (int)this.ran_efe_draw_tbl[j][2]) * 100 / 60 * -1, num, this.tag_pos_vec_get(app, num2), this.tag_pos_vec_get(app, tag), 0, 1);
					}
					break;
				}
			}
			// On the last hit, an end effect is also queued. Its offset is added to the wait and
			// it is always size-scaled, and battle_efe_idx keeps this later handle.
			if (max_atk_num - 1 == atk_num)
			{
				num3 = this.ran_end_efe_draw_tbl.Length;
				for (int j = 0; j < num3; j++)
				{
					if ((int)this.ran_end_efe_draw_tbl[j][0] == (int)app.skillIdxSta)
					{
						if ((int)this.ran_end_efe_draw_tbl[j][3] == 1)
						{
							app.battle_efe_idx = (short)this.effect_request((int)this.ran_end_efe_draw_tbl[j][1], app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, wait + (int)this.ran_end_efe_draw_tbl[j][2], this.btl_efe_size_get(app, tag), this.tag_pos_vec_get(app, num2), this.tag_pos_vec_get(app, tag), 0, 1);
						}
						else
						{
							app.battle_efe_idx = (short)this.effect_request((int)this.ran_end_efe_draw_tbl[j][1], app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], tag + 1, (wait + (int)this.ran_end_efe_draw_tbl[j][2]) * 100 / 60 * -1, this.btl_efe_size_get(app, tag), this.tag_pos_vec_get(app, num2), this.tag_pos_vec_get(app, tag), 0, 1);
						}
						break;
					}
				}
			}
			app.effect_set_flg = false;
		}
	}

	/// <summary>
	/// Finds the row for the skill. If column 1 is -1, the wait is linear: col2 + col3*wait_idx, so
	/// 10 + 4*3 = 22, plus wait_ofs. Otherwise column 1+wait_idx is read directly. It returns 0
	/// when that column is missing or no row matches.
	/// </summary>
	private int skill_draw_dam_wait_get(GameLib app, int skl_idx, int wait_idx, int max)
	{
		int num2 = this.ran_dam_draw_wait.Length;
		for (int j = 0; j < num2; j++)
		{
			if ((int)this.ran_dam_draw_wait[j][0] == skl_idx)
			{
				if (this.ran_dam_draw_wait[j][1] == -1)
				{
					return (int)(this.ran_dam_draw_wait[j][2] + this.ran_dam_draw_wait[j][3] * wait_idx + this.shared_data.wait_ofs);
				}
				if (this.ran_dam_draw_wait[j].Length <= 1 + wait_idx)
				{
					return 0;
				}
				return (int)(this.ran_dam_draw_wait[j][1 + wait_idx] + this.shared_data.wait_ofs);
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns 1 when equipment effect 94 is found for the character, otherwise 0.
	/// </summary>
	private int non_death_chk(GameLib app, int idx)
	{
		int result = 0;
		if (this.soubi_kouka_chk_sub(app, idx, 94, 1) != 0)
		{
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Spreads one damage value over max hits placed two frames apart. flg 99 draws no hits and
	/// only records keep_snd_wait. all_damage_point is reset and then summed from what
	/// dam_draw_req_sub returns.
	/// </summary>
	private void plu_hit_dam_set(GameLib app, int idx, long dam, int wait, int max, int mode, int use_idx, int flg)
	{
		long num = dam;
		if (flg != 99)
		{
			app.all_damage_point = 0L;
		}
		int j;
		for (j = 0; j < max; j++)
		{
			if (flg != 99)
			{
				dam = num;
				if (num != 0L && !app.dam_non_hendou)
				{
					// Mode 0 halves each hit; other modes divide by max. With 100 damage over 3
					// hits that is 50 or 33 per hit, and any nonzero damage is at least 1 per hit.
					// With dam_non_hendou set, every hit is full damage.
					if (mode == 0)
					{
						dam >>= 1;
					}
					else
					{
						dam /= (long)max;
					}
					if (dam <= 0L)
					{
						dam = 1L;
					}
				}
				// A target whose btl_chr_def is -1 takes 0 damage from half of the hits, unless
				// flg is 6 or equipment effect 112 applies.
				if (app.btl_chr_def[idx] == -1 && flg != 6 && this.soubi_kouka_chk(app, idx, 112) == 0 && this.srnd(app) % 100 < 50)
				{
					dam = 0L;
				}
				dam = this.dam_draw_req_sub(app, idx, dam * -1L, wait + (j << 1), flg);
				app.all_damage_point += dam * -1L;
				if (dam != 0L)
				{
					this.skl_combo_num_add(app, use_idx);
				}
				this.draw_pos_add(app);
			}
		}
		if (flg != 99)
		{
			// Stores the last hit's wait: wait + 2*(max-1), so wait 10 with 3 hits gives 14.
			app.keep_atk_wait = (sbyte)(wait + (j - 1 << 1));
		}
		else
		{
			app.keep_snd_wait = (sbyte)(wait + (j - 1 << 1));
		}
	}

	private void chr_non_draw_req(GameLib app, int skl_no, int chr_no)
	{
	}

	private void dam_sound_req(GameLib app, int skl_idx, int num, int wait)
	{
	}

	private void one_btl_mon_name_get(GameLib app, int tbl_idx, System.Text.StringBuilder name)
	{
		name.Append(this.get_pname_chg(app, monster_name_tbl[tbl_idx]));
	}

	/// <summary>
	/// Names from the four group slots are packed from index 0, skipping negative slots. With
	/// [3,-1,5,-1], two names land in entries 0 and 1.
	/// </summary>
	private void btl_mon_name_get(GameLib app, int tbl_idx)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		int num = 0;
		for (int j = 0; j < 4; j++)
		{
			if (j < 4)
			{
				int idx = app.now_monster_group_tbl[j];
				if (idx >= 0)
				{
					stringBuilder.Length = 0;
					this.one_btl_mon_name_get(app, idx, stringBuilder);
					app.btl_mon_name[num] = stringBuilder.ToString();
					num++;
				}
			}
		}
	}

	/// <summary>
	/// Copies max skill ids from the table row. Any id at or past the end of skill_name_tbl is
	/// replaced with 120.
	/// </summary>
	private void monster_skill_tbl_set(GameLib app, int chr_idx, int tbl_idx, int max)
	{
		int num = skill_name_tbl.Length;
		for (int j = 0; j < max; j++)
		{
			app.btl_emy_skill[chr_idx][j] = this.monster_skill_tbl[tbl_idx][j];
			if (app.btl_emy_skill[chr_idx][j] >= num)
			{
				app.btl_emy_skill[chr_idx][j] = 120;
			}
		}
	}


	private short[][] monster_skill_tbl;

	/// <summary>
	/// Rows: skill index, effect id, wait offset, timing form (1 for direct, anything else scaled).
	/// </summary>
	private short[][] ran_efe_draw_tbl;

	private short[][] ran_end_efe_draw_tbl;

	/// <summary>
	/// Rows: skill index, then either -1 with a base and step, or a list of waits per hit.
	/// </summary>
	private short[][] ran_dam_draw_wait;
}
