/*
 * Adjusts a battle damage value through a long, fixed-order series of modifiers, and draws a
 * battler's status icons. add_para_hosei_dam_get reads a mode (0 or 1), which side each index is
 * on, skill table columns and flags from app. It changes the running value step by step, so each
 * step works on the result of the ones before it. It then applies a count-based adjustment that
 * also increments app.dam_req_num, and ends with damage_counter_stop. otachidai_cnt_get supplies a
 * multiplier to that chain. btl_stat_ptn_draw lays out icons in a grid for enemies and in a row
 * for players, using the bit tables declared here.
 */
using UnityEngine;

public partial class gameSystem {
	
	// The status bits of btl_chr_stat (para_chg_dat_set's ups and downs of speed, strength, defence
	// and magic; the bad statuses of 0xBF00) and their icons (plainest data: patterns of the sheet).
	private int[] stat_up_flg_list = { 1, 2, 4, 8 };
	/// <summary>
	/// Pairs by index with stat_up_flg_list, so the low four bits of a status word mark raises and
	/// the next four mark drops; add_para_hosei_dam_get tests the same bits as &amp;15 and
	/// &amp;0xF0.
	/// </summary>
	private int[] stat_down_flg_list = { 16, 32, 64, 128 };
	/// <summary>
	/// Entry k is the stat icon drawn under the arrow for up/down bit k.
	/// </summary>
	private int[] stat_icon_list = { 478, 479, 480, 481 };
	/// <summary>
	/// Index k matches stat_darw_icon_tbl and stat_taisei_darw_icon_tbl; btl_stat_ptn_draw also
	/// uses entry k to hide the k-th flg3-driven icon when this status bit is set.
	/// </summary>
	private int[] stat_darw_list = { 0x100, 0x200, 0x400, 0x800, 0x1000, 0x2000, 0x8000 };
	private short[] stat_darw_icon_tbl = { 482, 483, 484, 485, 486, 487, 488 };
	/// <summary>
	/// Indexed by the same k as stat_taisei_darw_list in btl_stat_ptn_draw.
	/// </summary>
	private short[] stat_taisei_darw_icon_tbl;
	
	/// <summary>
	/// Returns dam after all modifiers. Mode 0 uses strength and defence, mode 1 uses mind and
	/// magic defence, and any other mode skips straight to the shared steps. Each step truncates
	/// with integer division, so order matters: for val 100, +10% then -10% gives 110 then 99, not
	/// 100.
	/// </summary>
	private long add_para_hosei_dam_get(GameLib app, int use_idx, int target_idx, long dam, int mode)
	{
		int i, j, max;
		long n;
		int combo;
		int work;
		int hp_max_sum, hp_sum;
		long val = dam;
		
		// max is 1, so the body runs exactly once.
		for (max = 1, j = 0; j < max; j++)
		{
			if (mode == 0)
			{
				work = btl_main_chr_get(app, use_idx);
				// A positive total counts add_str twice. With add_str 10 and add_str2 5, the bonus
				// is 25%, so 100 becomes 125. A negative total is used as is: -10 gives 90.
				if (app.btl_chr_add_str[work] + app.btl_chr_add_str2[work] != 0)
				{
				    if((app.btl_chr_add_str[work]) + app.btl_chr_add_str2[work] > 0){
					    val += (val * ((app.btl_chr_add_str[work] << 1) + app.btl_chr_add_str2[work]) / 100);
				    }else{
				        val += (val * (app.btl_chr_add_str[work] + app.btl_chr_add_str2[work]) / 100);
				    }
				}
				
				work = btl_main_chr_get(app, target_idx);
				// Skill column 8 equal to 174 ignores a positive defence total, but a negative
				// total still applies. A total of -20 turns 100 into 120, because subtracting a
				// negative percentage adds damage.
				if ((skill_data_tbl[app.skillIdxSta][8] != 174) || (app.btl_chr_add_def[work] + app.btl_chr_add_def2[work] < 0))	// 甲冑貫通
				{
					if (app.btl_chr_add_def[work] + app.btl_chr_add_def2[work] != 0)
					{
						val -= (val * (app.btl_chr_add_def[work] + app.btl_chr_add_def2[work]) / 100);
					}
				}
				
				if ((app.btl_com_dat == 9) && (use_idx < app.btl_ply_max))	// 攻撃者がプレイヤー
				{
					n = soubi_kouka_chk_sub(app, use_idx, 170, 1);
					if ((n != 0) && (app.main_koudou_data[0, 1] == 1) && (btl_com_dat_get(app, app.main_koudou_data[0, 3]) == 9))
					{
						val += (val * n / 100);
					}
					
					n = soubi_kouka_chk(app, use_idx, 69);
					if (n != 0)
					{
						val += (val * n / 100);
					}
					
					// The threshold uses integer division, so an HP max of 99 gives 19. When
					// effect 179 is present, its amount is ignored and the value is doubled.
					if (btl_chr_hp_get(app, use_idx) <= btl_chr_hpmax_get(app, use_idx)/5)
					{
						n = soubi_kouka_chk(app, use_idx, 179);
						if (n != 0)
						{
							val += val;
						}
					}
				}
				
				n = soubi_kouka_chk_sub(app, target_idx, 113, 1);
				if (n != 0)
				{
					val -= (val * n / 100);
				}
				
				n = soubi_kouka_chk(app, use_idx, 66);
				if (n != 0)
				{
					val += (val * n / 100);
				}
				
				n = soubi_kouka_chk_sub(app, target_idx, 150, 1);
				if (n != 0)
				{
					val -= (val * n / 100);
				}
			}
			else if (mode == 1)
			{
				work = btl_main_chr_get(app, use_idx);
				if (app.btl_chr_add_mnd[work] + app.btl_chr_add_mnd2[work] != 0)
				{
				    if((app.btl_chr_add_mnd[work]) + app.btl_chr_add_mnd2[work] > 0){
					    val += (val * ((app.btl_chr_add_mnd[work]<<1) + app.btl_chr_add_mnd2[work]) / 100);
				    }else{
				        val += (val * (app.btl_chr_add_mnd[work] + app.btl_chr_add_mnd2[work]) / 100);
				    }
				}
				
				work = btl_main_chr_get(app, target_idx);
				if (app.btl_chr_add_mdef[work] + app.btl_chr_add_mdef2[work] != 0)
				{
					// The reverse of the mind rule: a negative magic defence total counts add_mdef
					// twice. With -10 and 0, the result is -20%, so 100 becomes 120. Skill 220
					// skips only positive totals.
					if ((skill_data_tbl[app.skillIdxSta][8] != 220) || (app.btl_chr_add_mdef[work] + app.btl_chr_add_mdef2[work] < 0))	// 符咒破
					{
						if (app.btl_chr_add_mdef[work] + app.btl_chr_add_mdef2[work] < 0)
						{
							val -= (val * ((app.btl_chr_add_mdef[work]<<1) + app.btl_chr_add_mdef2[work]) / 100);
						}
						else
						{
							val -= (val * (app.btl_chr_add_mdef[work] + app.btl_chr_add_mdef2[work]) / 100);
						}
					}
				}
				
				// Command 3 skips every bonus in this block.
				if (app.btl_com_dat != 3)
				{
					if (app.btl_com_dat == 2)
					{
						n = soubi_kouka_chk(app, use_idx, 252);
						if (n != 0)
						{
							val += (val * n / 100);
						}
					}
					
					// Only column-1 values 1, 2, 4 and 8 select effects 117 to 120. Any other
					// value adds nothing here.
					if (skill_data_tbl[app.skillIdxSta][1] == 1)
					{
						n = soubi_kouka_chk(app, use_idx, 117);
						if (n != 0)
						{
							val += (val * n / 100);
						}
					}
					else if (skill_data_tbl[app.skillIdxSta][1] == 2)
					{
						n = soubi_kouka_chk(app, use_idx, 118);
						if (n != 0)
						{
							val += (val * n / 100);
						}
					}
					else if (skill_data_tbl[app.skillIdxSta][1] == 4)
					{
						n = soubi_kouka_chk(app, use_idx, 119);
						if (n != 0)
						{
							val += (val * n / 100);
						}
					}
					else if (skill_data_tbl[app.skillIdxSta][1] == 8)
					{
						n = soubi_kouka_chk(app, use_idx, 120);
						if (n != 0)
						{
							val += (val * n / 100);
						}
					}
					
					n = soubi_kouka_chk(app, use_idx, 23);
					if (n != 0)
					{
						val += (val * n / 100);
					}
					
					// Any one of the three checks is enough to enable effect 235.
					if ((btl_stat_chk(app, use_idx, 0x1E00) != 0) ||
						 (btl_flg_chk(app, use_idx, 0x04000000, 1) != 0) ||
						 (btl_flg_chk(app, use_idx, 0x02000000, 2) != 0))
					{
						n = soubi_kouka_chk(app, use_idx, 235);
						if (n != 0)
						{
							val += (val * n / 100);
						}
					}
				}
				
				n = soubi_kouka_chk(app, use_idx, 149);
				if (n != 0)
				{
					val -= (val * n / 100);
				}
				
				n = soubi_kouka_chk_sub(app, target_idx, 149, 1);
				if (n != 0)
				{
					val -= (val * n / 100);
				}
				
				n = soubi_kouka_chk_sub(app, target_idx, 200, 1);
				if (n != 0)
				{
					val -= (val * n / 100);
				}
				
				// Enemy indices start at btl_ply_max, so btl_mst_zoku is read at use_idx -
				// btl_ply_max. Zoku 1 to 4 select target effects 196 to 199.
				if (use_idx >= app.btl_ply_max)
				{
					if (app.btl_mst_zoku[use_idx - app.btl_ply_max] == 1)
					{
						n = soubi_kouka_chk_sub(app, target_idx, 196, 1);
						if (n != 0)
						{
							val -= (val * n / 100);
						}
					}
					else if (app.btl_mst_zoku[use_idx - app.btl_ply_max] == 2)
					{
						n = soubi_kouka_chk_sub(app, target_idx, 197, 1);
						if (n != 0)
						{
							val -= (val * n / 100);
						}
					}
					else if (app.btl_mst_zoku[use_idx - app.btl_ply_max] == 3)
					{
						n = soubi_kouka_chk_sub(app, target_idx, 198, 1);
						if (n != 0)
						{
							val -= (val * n / 100);
						}
					}
					else if (app.btl_mst_zoku[use_idx - app.btl_ply_max] == 4)
					{
						n = soubi_kouka_chk_sub(app, target_idx, 199, 1);
						if (n != 0)
						{
							val -= (val * n / 100);
						}
					}
				}
			}
			
			// Zoku 1, 2 and 3 each have their own bonus, and effect 178 covers any nonzero zoku.
			// So 178 and the zoku-0 effect 15 never both apply to one target.
			if (target_idx >= app.btl_ply_max)		// ターゲットが敵
			{
				n = soubi_kouka_chk(app, use_idx, 16);
				if ((n != 0) && (app.btl_mst_zoku[target_idx - app.btl_ply_max] == 1))
				{
					val += (val * n / 100);
				}
				
				n = soubi_kouka_chk(app, use_idx, 17);
				if ((n != 0) && (app.btl_mst_zoku[target_idx - app.btl_ply_max] == 2))
				{
					val += (val * n / 100);
				}
				
				n = soubi_kouka_chk(app, use_idx, 177);
				if ((n != 0) && (app.btl_mst_zoku[target_idx - app.btl_ply_max] == 3))
				{
					val += (val * n / 100);
				}
				
				n = soubi_kouka_chk(app, use_idx, 178);
				if ((n != 0) && (app.btl_mst_zoku[target_idx - app.btl_ply_max] != 0))
				{
					val += (val * n / 100);
				}
				
				
				if (app.btl_mst_zoku[target_idx - app.btl_ply_max] == 0)	// ボス
				{
					n = soubi_kouka_chk(app, use_idx, 15);
					if (n != 0)
					{
						val += (val * n / 100);
					}
					
					if (skill_data_tbl[app.skillIdxSta][9] == 270)	// ﾎﾞｽﾀｲﾏｰ
					{
						// Truncates: 10 becomes 12.
						val += val / 4;	// 25%
					}
				}
				
				// Bit 1024 of column 20 of the monster's row.
				if ((app.monster_dat_tbl[target_idx - app.btl_ply_max][20] & 1024) != 0)	// 大型
				{
					n = soubi_kouka_chk(app, use_idx, 140);
					if (n != 0)
					{
						val += (val * n / 100);
					}
					
					if (skill_data_tbl[app.skillIdxSta][8] == 43)
					{
						val += val / 2;	// 50%
					}
				}
				
				if ((app.btl_chr_flg3[use_idx] & 0x08000000) != 0)	// 怠け者
				{
					// 100 becomes 250, and 3 becomes 7 (75/10).
					val = (val * 25) / 10;	// 2.5倍
				}
			}
			else	// ターゲットがﾌﾟﾚｲﾔｰ
			{
				if ((app.btl_com_dat == 9) || (app.btl_com_dat == 2))	// 通常バトル
				{
					btl_emy_skill_zoku_get(app, use_idx, app.skillIdxSta);
				}
				
				n = soubi_kouka_chk(app, target_idx, 195);
				// scr_hensu[1211 + index] gives an offset from 691, and the reduction applies only
				// when that entry is -1. The same lookup is used for the user further down.
				if ((n != 0) && (app.scr_hensu[691 + app.scr_hensu[1211 + target_idx]] == -1))
				{
					val -= (val * n / 100);
				}
				
				// Effect 75 on the target raises the damage. The same effect on a player user
				// raises it again further down.
				n = soubi_kouka_chk_sub(app, target_idx, 75, 1);
				if (n != 0)
				{
					val += (val * n / 100);
				}
				
				if (skill_data_tbl[app.skillIdxSta][1] == 1)
				{
					n = soubi_kouka_chk_sub(app, target_idx, 260, 1);
					if (n != 0)
					{
						val -= (val * n / 100);
					}
				}
				else if (skill_data_tbl[app.skillIdxSta][1] == 2)
				{
					n = soubi_kouka_chk_sub(app, target_idx, 261, 1);
					if (n != 0)
					{
						val -= (val * n / 100);
					}
				}
				else if (skill_data_tbl[app.skillIdxSta][1] == 4)
				{
					n = soubi_kouka_chk_sub(app, target_idx, 262, 1);
					if (n != 0)
					{
						val -= (val * n / 100);
					}
				}
				else if (skill_data_tbl[app.skillIdxSta][1] == 8)
				{
					n = soubi_kouka_chk_sub(app, target_idx, 263, 1);
					if (n != 0)
					{
						val -= (val * n / 100);
					}
				}
				
				// Two percent per item held: 3 items remove 6%.
				n = get_have_item_num(app, 389, 1) * 2;	// 天才闘
				if (n != 0)
				{
					val -= (val * n / 100);
				}
				
				if ((app.btl_chr_flg2[target_idx] & 0x04000000) != 0)	// 黒眼
				{
					// Effect 296 is added to 303 or 318 depending on the command, and the sum is
					// applied once.
					n = soubi_kouka_chk_sub(app, target_idx, 296, 1);
					if (app.btl_com_dat == 2)
					{
						n += soubi_kouka_chk_sub(app, target_idx, 303, 1);
					}
					else if (app.btl_com_dat == 9)
					{
						n += soubi_kouka_chk_sub(app, target_idx, 318, 1);
					}
					
					if (n != 0)
					{
						val -= (val * n / 100);
					}
				}
			}
			
			if (use_idx >= app.btl_ply_max)	// 使用者が敵
			{
				// Needs scr_hensu[269]*3 + scr_hensu[270] to equal 7, for example 2 and 1.
				if ((app.scr_flg[142] != 0) && ((app.scr_hensu[269]*3 + app.scr_hensu[270]) == 7))	// 怨恨
				{
					val += val / 4;	// 25%
				}
				
				if (skill_data_tbl[app.skillIdxSta][9] == 297)	// 一周忌
				{
					// 15% per skl_count: a count of 2 adds 30%.
					val += (val * (app.skl_count[use_idx] * 15) / 100);
				}
				
				if (app.btl_mst_zoku[use_idx - app.btl_ply_max] == 4)
				{
					n = soubi_kouka_chk_sub(app, target_idx, 321, 1);
					if (n != 0)
					{
						val -= (val * n / 100);
					}
				}
			}
			else	// 使用者がプレイヤー
			{
				// Column 8 value 209 favours targets at position 0, and 210 favours any other
				// position.
				if (skill_data_tbl[app.skillIdxSta][8] == 209)			// 前列攻撃
				{
					if (app.btl_chr_pos[target_idx] == 0)
					{
						val += val / 4;	// 25%
					}
				}
				else if (skill_data_tbl[app.skillIdxSta][8] == 210)		// 後列攻撃
				{
					if (app.btl_chr_pos[target_idx] != 0)
					{
						val += val / 4;	// 25%
					}
				}
				
				n = soubi_kouka_chk_sub(app, use_idx, 75, 1);
				if (n != 0)
				{
					val += (val * n / 100);
				}
				
				if ((app.btl_chr_flg2[use_idx] & 0x04000000) != 0)	// 黒眼
				{
					// The flat 25% comes first. All the effects below are summed into n and
					// applied as one percentage, so they do not compound with each other.
					val += val / 4;	// 25%
					
					n = 0;
					if (mode == 0)
					{
						n += soubi_kouka_chk(app, use_idx, 276);
						if (app.btl_com_dat == 9)
						{
							n += soubi_kouka_chk(app, use_idx, 302);
						}
					}
					else
					{
						n += soubi_kouka_chk(app, use_idx, 292);
					}
					
					n += soubi_kouka_chk(app, use_idx, 293);	// 両方
					
					if (app.scr_hensu[691 + app.scr_hensu[1211 + use_idx]] == -1)
					{
						n += soubi_kouka_chk(app, use_idx, 295);
					}
					
					if ((app.skillIdxSta == 20) || (app.skillIdxSta == 23) ||
						 (app.skillIdxSta == 25) || (app.skillIdxSta == 28) ||
						 (app.skillIdxSta == 31))
					{
						n += soubi_kouka_chk(app, use_idx, 312);
					}
					
					if (soubi_kouka_chk(app, use_idx, 284) != 0)
					{
						hp_max_sum = hp_sum = 0;
						// n grows inside the loop using running totals, so each player adds the
						// party's cumulative missing-HP percentage so far, divided by 3. With two
						// players at 50/100 and 100/100, the first pass adds 16 and the second
						// adds 5000/200/3 = 8, for 24.
						for (i = 0; i < app.btl_ply_max; i++)
						{
							hp_max_sum += app.btl_chr_hp_max[i];
							hp_sum += app.btl_chr_hp_write[i];
							n += (hp_max_sum - hp_sum) * 100 / hp_max_sum / 3;
						}
					}
					
					// All four raise bits set selects 301. Otherwise, any drop bit selects 309.
					if ((app.btl_chr_stat[use_idx] & 15) == 15)
					{
						n += soubi_kouka_chk(app, use_idx, 301);
					}
					else if ((app.btl_chr_stat[use_idx] & 0xF0) != 0)
					{
						n += soubi_kouka_chk(app, use_idx, 309);
					}
					
					if ((app.btl_com_dat == 9) || (app.btl_com_dat == 2))	// 通常バトル
					{
						if (skill_data_tbl[app.skillIdxSta][1] == 1)
						{
							n += soubi_kouka_chk(app, use_idx, 289);
						}
					}
					
					if (target_idx >= app.btl_ply_max)	// ターゲットが敵
					{
						// Zoku 4, 1, 2 and 3 select 286, 313, 314 and 315.
						if (app.btl_mst_zoku[target_idx - app.btl_ply_max] == 4)
						{
							n += soubi_kouka_chk(app, use_idx, 286);
						}
						else if (app.btl_mst_zoku[target_idx - app.btl_ply_max] == 1)
						{
							n += soubi_kouka_chk(app, use_idx, 313);
						}
						else if (app.btl_mst_zoku[target_idx - app.btl_ply_max] == 2)
						{
							n += soubi_kouka_chk(app, use_idx, 314);
						}
						else if (app.btl_mst_zoku[target_idx - app.btl_ply_max] == 3)
						{
							n += soubi_kouka_chk(app, use_idx, 315);
						}
					}
					
					if (n != 0)
					{
						val += (val * n / 100);
					}
				}
				
				n = get_have_item_num(app, 388, 1) * 2;	// 朱槿闘
				if (n != 0)
				{
					val += (val * n / 100);
				}
			}
			
			if ((skill_data_tbl[app.skillIdxSta][8] == 73) && ((app.btl_chr_stat[target_idx] & 0xBE00) != 0))	// 毒
			{
				val += val / 2;	// 50%
			}
			
			if (skill_data_tbl[app.skillIdxSta][8] == 68)	// 斬
			{
				// The count of the item named in column 11, multiplied by column KEY_DIR_SC_UP,
				// gives the percentage.
				val += (val * (get_have_item_num(app, skill_data_tbl[app.skillIdxSta][11], 0) * skill_data_tbl[app.skillIdxSta][KEY_DIR_SC_UP]) / 100);
			}
			
			if ((app.btl_chr_flg3[target_idx] & 64) != 0)		// 身替
			{
				// Truncates: 7 becomes 3.
				val /= 2;	// 1/2
			}
			
			if (skill_data_tbl[app.skillIdxSta][8] == 190)
			{
				// Agility plus a percentage raise, read directly at use_idx. Scaling by work/200
				// means agility 100 with +20% gives 120, so 100 becomes 60.
				work = app.btl_chr_agl[use_idx] + app.btl_chr_agl2[use_idx] + 
						app.btl_chr_agl[use_idx] * (app.btl_chr_add_agl[use_idx] + app.btl_chr_add_agl2[use_idx]) / 100;
				
				val = val * work / 200;
			}
			
			if ((app.btl_chr_flg2[use_idx] & 0x800) != 0)	// 装備が耐久が無い
			{
				val += val * 30 / 100;
			}
			
			if ((app.btl_chr_flg2[target_idx] & 0x00400000) != 0)
			{
				n = soubi_kouka_chk(app, use_idx, 37);
				if (n != 0)
				{
					val += (val * n / 100);
				}
			}
			
			n = soubi_kouka_chk_sub(app, target_idx, 21, 1);
			if (n != 0)
			{
				val += (val * n / 100);
			}
			
			n = soubi_kouka_chk(app, use_idx, 239);
			// Effect 239 acts only when it equals exactly 2: +10% on the user, -10% on the target,
			// and another -10% from the target's sub check with 4.
			if (n == 2)
			{
				val += val / 10;
			}
			
			n = soubi_kouka_chk(app, target_idx, 239);
			if (n == 2)
			{
				val -= val / 10;
			}
			
			n = soubi_kouka_chk_sub(app, target_idx, 239, 4);
			if (n == 2)
			{
				val -= val / 10;
			}
			
			n = soubi_kouka_chk(app, use_idx, 222);
			if (n != 0)
			{
				// n percent per count from otachidai_cnt_get: n 5 with a count of 3 adds 15%.
				val += (val * n * otachidai_cnt_get(app) / 100);
			}
			
			// Bit 0x10000 takes priority over 0x100. The shift removes a quarter, so 100 becomes
			// 75.
			if ((app.btl_chr_stat[use_idx] & 0x10000) != 0)
			{
				val += val * 30 / 100;
			}
			else if ((app.btl_chr_stat[use_idx] & 0x100) != 0)
			{
				val -= val >> 2;
			}
			
			if ((app.btl_chr_stat[target_idx] & 0x10000) != 0)
			{
				val += val * 30 / 100;
			}
			
			// Only when the two are on opposite sides and the target's vector is nonzero. The
			// shift doubles the value.
			if ((((target_idx < app.btl_ply_max) && (use_idx >= app.btl_ply_max)) ||
				((target_idx >= app.btl_ply_max) && (use_idx < app.btl_ply_max))) &&
				(app.btl_chr_vector[target_idx] != 0))	// 背面攻撃
			{
				val <<= 1;
			}
			
			if (app.skl_combo_num > 0)
			{
				// Capped at 200 before dividing by 5, so the combo term is at most 40 over
				// KEY_MANUVA. A combo of 37 gives 7.
				combo = app.skl_combo_num;
				if (combo >= 200)
				{
					combo = 200;
				}
				val += val * (combo / 5) / KEY_MANUVA;
			}
			
			if ((app.btl_com_dat == 9) || (app.btl_com_dat == 2))	// 通常バトル
			{
				if (app.btl_esc_flg == false)
				{
					// Column 9 value 160 halves the damage and 161 adds half, but only while
					// btl_esc_flg is false.
					if (skill_data_tbl[app.skillIdxSta][9] == 160)	// 通常攻撃半分
					{
						val >>= 1;
					}
					else if (skill_data_tbl[app.skillIdxSta][9] == 161)		// 通常攻撃1.5倍
					{
						val += val >> 1;
					}
				}
				
				// Column 3 equal to KEY_DIR_SC_DN, or column 2 equal to 1 or 2, selects effect
				// 213. Every other skill takes effect 214, which adds nothing when it is 0.
				if ((skill_data_tbl[app.skillIdxSta][3] == KEY_DIR_SC_DN) ||
					 (skill_data_tbl[app.skillIdxSta][2] == 2) ||
					 (skill_data_tbl[app.skillIdxSta][2] == 1))
				{
					n = soubi_kouka_chk(app, use_idx, 213);	// 薬舎
					if (n != 0)
					{
						val += (val * n / 100);
					}
				}
				else
				{
					n = soubi_kouka_chk(app, use_idx, 214);	// 薬舎（攻撃以外）
					val += (val * n / 100);
				}
			}
			
			if ((skill_data_tbl[app.skillIdxSta][8] == 189) || (skill_data_tbl[app.skillIdxSta][9] == 189))		// 大風車
			{
				if (app.btl_chr_pos[target_idx] != 0)
				{
					val >>= 1;
				}
			}
			
			if ((skill_data_tbl[app.skillIdxSta][9] == 284) && (app.btl_act_que_tbl[0] < app.btl_ply_max))
			{
				// The first queued actor must be a player. Its scr_hensu entry must equal column
				// KEY_DIR_SC_DN, or any entry of 4 or more matches when that column is 6.
				if ((app.scr_hensu[1211+app.btl_act_que_tbl[0]] == skill_data_tbl[app.skillIdxSta][KEY_DIR_SC_DN]) ||
				    ((skill_data_tbl[app.skillIdxSta][KEY_DIR_SC_DN] == 6) && (app.scr_hensu[1211+app.btl_act_que_tbl[0]] >= 4)) )
				{
					val += val >> 1;		// 1.5倍
				}
			}
			
			if ((app.btl_chr_flg[use_idx] & 0x00800000) != 0)		// 2.0倍
			{
				val += val;
			}
			
			if ((app.btl_chr_flg[target_idx] & 0x00200000) != 0)
			{
				if ((app.btl_chr_flg2[target_idx] & 0x04000000) != 0)	// 黒眼
				{
					// Targets with the 0x04000000 flg2 bit take KEY_DIR_ANA_ALL minus effect 275
					// as a percentage, instead of a flat 50%.
					val += val * (KEY_DIR_ANA_ALL - soubi_kouka_chk(app, target_idx, 275)) / 100;
				}
				else
				{
					val += val / 2;
				}
			}
			
			// The same flag on both user and target halves and then doubles, which cancels except
			// for truncation of odd values.
			if (btl_flg_chk(app, use_idx, 0x02000000, 2) != 0)		// プレゼント1/2倍
			{
				val /= 2;
			}
			
			if (btl_flg_chk(app, target_idx, 0x02000000, 2) != 0)	// プレゼント2倍
			{
				val *= 2;
			}
			
			if (app.btl_up_damage[use_idx] != 0)			// UP_DAMAGE量(％)
			{
				val += val * app.btl_up_damage[use_idx]/100;
			}
			
			if (soubi_kouka_chk(app, use_idx, 80) != 0)		// いじけん
			{
				combo = app.skl_combo_num;
				// Capped at 400, so this step can add up to 400%, making the value five times
				// larger.
				if (combo > 400)
				{
					combo = 400;
				}
				val += (val * combo / 100);
			}
			
			n = soubi_kouka_chk_sub(app, target_idx, 115, 1);		// 持っていると攻撃を受けた時に減少
			if (n != 0)
			{
				val -= (val * n / 100);
			}
			
			n = soubi_kouka_chk_sub(app, target_idx, 167, 1);
			// Only 2 or more counts. A value of 1 does nothing.
			if (n >= 2)	// 一閃
			{
				val -= val / 4;	// 25%
			}
			
			if (app.btl_com_dat == 9)
			{
				n = soubi_kouka_chk(app, use_idx, 28);
				if (n != 0)
				{
					val += (val * n / 100);
				}
			}
			
			if (app.ouen_flg == 1)		// 援護
			{
				val += val / 2;	// 50% UP
			}
		}
		
		// Runs after the modifier pass for skills tagged 187 in column 8 or 9, using
		// app.dam_req_num as a running count across calls.
		if ((skill_data_tbl[app.skillIdxSta][8] == 187) || (skill_data_tbl[app.skillIdxSta][9] == 187))
		{
			if ((skill_data_tbl[app.skillIdxSta][3] == KEY_DIR_SC_DN) ||	// 単体
				 (skill_data_tbl[app.skillIdxSta][3] == KEY_DIR_1) ||	// 周囲
				 (skill_data_tbl[app.skillIdxSta][3] == 11) ||
				 (skill_data_tbl[app.skillIdxSta][3] == 6) ||	// 横列
				 (skill_data_tbl[app.skillIdxSta][3] == 8) ||	// 縦列
				 (skill_data_tbl[app.skillIdxSta][2] == 2) ||
				 (skill_data_tbl[app.skillIdxSta][2] == 1))
			{
				if (skill_data_tbl[app.skillIdxSta][9] == 226)	// 狂戦士
				{
					// Adds half per earlier count and does not increment the count: with
					// dam_req_num 3, 100 becomes 100 + 50*2 = 200.
					val += (val >> 1) * (app.dam_req_num - 1);
				}
				else
				{
					// Removes 5% per count before the increment, so successive calls see a larger
					// cut. A count of 3 gives 85 from 100.
					val -= val * (app.dam_req_num * 5) / 100;
					// && binds tighter than ||, so this is skill 197, or an attack type (column 2
					// equal to 1 or 2) with column 3 nonzero. Those count only hits on
					// dam_req_idx, and all other skills count every call.
					if ((skill_data_tbl[app.skillIdxSta][9] == 197) ||	// 復讐
					    ((skill_data_tbl[app.skillIdxSta][2] == 2) || (skill_data_tbl[app.skillIdxSta][2] == 1)) && (skill_data_tbl[app.skillIdxSta][3] != 0) )	// 単体じゃなくて攻撃系
					{
						if (app.dam_req_idx == target_idx)
						{
							app.dam_req_num++;
						}
					}
					else
					{
						app.dam_req_num++;
					}
				}
			}
		}
		
		// damage_counter_stop is the last step, applied after every multiplier.
		val = damage_counter_stop(app, val, 0);		// ｶｳﾝﾀｰ
		
		dam = val;
		
		return dam;
	}
	
	
	/// <summary>
	/// Counts the six slots where scr_hensu[3696 + i] is positive and scr_hensu[3759 + i] equals 2,
	/// giving 0 to 6.
	/// </summary>
	private int otachidai_cnt_get(GameLib app)
	{
		int i;
		int cnt = 0;
		
		for (i = 0; i < 6; i++)
		{
			if ((app.scr_hensu[3696 + i] > 0) && (app.scr_hensu[3759 + i] == 2))
			{
				cnt++;
			}
		}
		
		return cnt;
	}
	
	
	/// <summary>
	/// Draws the status icons for battler idx at (x, y) from the bits in stat, then the stat raise
	/// and drop arrows. It returns the counts from st_icon_draw_num_get, not the number of icons
	/// actually drawn.
	/// </summary>
	private int btl_stat_ptn_draw(GameLib app, int idx, int x, int y, int stat)
	{
		int i, j, k, num, num2, kx, ky, pt, ptm;
		int draw_cnt;
		int chr_max = 3, icon_no;
		bool remaining_time_draw_flg = false;
		
		num = 0;
		
		// i comes from kind 0, and j sums kinds 1 and 2. i and j pick the arrow and icon layouts
		// below.
		i = st_icon_draw_num_get(app, stat, 0, idx);
		j = st_icon_draw_num_get(app, stat, 1, idx);
		j += st_icon_draw_num_get(app, stat, 2, idx);
		// Because this is always true, all three drawing blocks below always run. The sysTim and
		// i/j tests in their conditions never decide anything.
		remaining_time_draw_flg = true;
		
		// ptm holds how many icons are left to centre on the enemy grid. Three or more use an
		// offset of kx*chr_max/2, and fewer use kx*ptm/2. After each full row of chr_max, ptm
		// drops by chr_max. With j of 4, the first row is offset by kx*3/2, and the fourth icon by
		// kx/2.
		ptm = j;
		kx = KEY_DIR_11;	// アイコンのｻｲｽﾞ
		ky = KEY_DIR_11;
		
		if (remaining_time_draw_flg || ((i == 0) && (j != 0)) || ((app.sysTim % KEY_ALL_WORK_IDX) < 60))
		{
			num2 = stat_taisei_darw_list.Length;
			for (k = 0; k < num2; k++)
			{
				// The 0x20000000 entry is hidden while flg2 has 0x02000000 set. Every other entry
				// is hidden while the matching stat_darw_list bit is set in stat.
				if ((app.btl_chr_flg3[idx] & stat_taisei_darw_list[k]) != 0)
				{
					if (((stat_taisei_darw_list[k] == 0x20000000) && ((app.btl_chr_flg2[idx] & 0x02000000) == 0)) ||
						 ((stat_taisei_darw_list[k] != 0x20000000) && ((stat & stat_darw_list[k]) == 0)))
					{
						if (idx >= app.btl_ply_max)	// 敵
						{
							draw_ptn_sub(app,
										(stat_taisei_darw_icon_tbl[k]),
										x + (num % chr_max) * kx - (ptm > chr_max-1 ? kx*chr_max/2 : (kx)*ptm/2),
										y + (num / chr_max) * ky,
										75, 75, 0);
							draw_ptn_sub2(app,
										95,
										x + (num % chr_max) * kx - (ptm > chr_max-1 ? kx*chr_max/2 : (kx)*ptm/2),
										y + (num / chr_max) * ky,
										KEY_DIR_24, KEY_DIR_24, 0, 100, 100, 0, 0, 0, 0, 0, 0);
						}
						
						// Also advances for players, where nothing is drawn in this loop, so later
						// player icons move one slot along.
						num++;
						
						if ((num % chr_max) == 0)
						{
							ptm -= chr_max;
						}
					}
				}
			}
			
			num2 = stat_darw_list.Length;
			for (k = 0; k < num2; k++)
			{
				// Enemies use a grid of chr_max columns, with column num % chr_max and row num /
				// chr_max. Players get a single row starting at x + 4.
				if ((stat & stat_darw_list[k]) != 0)
				{
					if (idx >= app.btl_ply_max)	// 敵
					{
						draw_ptn_sub(app,
									(stat_darw_icon_tbl[k]),
									x + (num % chr_max) * kx - (ptm > chr_max-1 ? kx*chr_max/2 : (kx)*ptm/2),
									y + (num / chr_max) * ky,
									75, 75, 0);
					}
					else	// プレイヤー
					{
						draw_ptn_sub(app,
									(stat_darw_icon_tbl[k]),
									x + 4 + num * kx,
									y + 4,
									75, 75, 0);
					}
					
					num++;
					
					if ((num % chr_max) == 0)
					{
						ptm -= chr_max;
					}
				}
			}
		}
		
		if (remaining_time_draw_flg || ((i == 0) && (j != 0)) || ((app.sysTim % KEY_ALL_WORK_IDX) < 60))
		{
			// Icons 119 and 118 are exclusive, with 119 taking priority. Icon 117 below is tested
			// on its own.
			if (((app.btl_chr_flg[idx] & 0x40404000) != 0) ||
				 ((app.btl_chr_flg2[idx] & 0x108080) != 0) ||
				 ((app.btl_chr_flg3[idx] & unchecked((int)0x85F6C140)) != 0) || ((idx >= app.btl_ply_max) && ((app.monster_dat_tbl[idx - app.btl_ply_max][20] & 0x2000) != 0)))
			{
				if (idx >= app.btl_ply_max)	// 敵
				{
					draw_ptn_sub(app,
								119,
								x + (num % chr_max) * kx - (ptm > chr_max-1 ? kx*chr_max/2 : (kx)*ptm/2),
								y + (num / chr_max) * ky,
								75, 75, 0);
				}
				else	// プレイヤー
				{
					draw_ptn_sub(app,
								119,
								x + 4 + num * kx,
								y + 4,
								75, 75, 0);
				}
				
				num++;
				
				if ((num % chr_max) == 0)
				{
					ptm -= chr_max;
				}
			}
			else if (((app.btl_chr_flg[idx] & 0x20002000) != 0) ||
				 ((app.btl_chr_flg2[idx] & 0x14000) != 0))
			{
				if (idx >= app.btl_ply_max)	// 敵
				{
					draw_ptn_sub(app,
								118,
								x + (num % chr_max) * kx - (ptm > chr_max-1 ? kx*chr_max/2 : (kx)*ptm/2),
								y + (num / chr_max) * ky,
								75, 75, 0);
				}
				else	// プレイヤー
				{
					draw_ptn_sub(app,
								118,
								x + 4 + num * kx,
								y + 4,
								75, 75, 0);
				}
				
				num++;
				
				if ((num % chr_max) == 0)
				{
					ptm -= chr_max;
				}
			}
			
			if (((app.btl_chr_flg[idx] & 0x02000000) != 0) ||
				((app.btl_chr_flg3[idx] & 0x14) != 0))
			{
				if (idx >= app.btl_ply_max)	// 敵
				{
					draw_ptn_sub(app,
								117,
								x + (num % chr_max) * kx - (ptm > chr_max-1 ? kx*chr_max/2 : (kx)*ptm/2),
								y + (num / chr_max) * ky,
								75, 75, 0);
				}
				else	// プレイヤー
				{
					draw_ptn_sub(app,
								117,
								x + 4 + num * kx,
								y + 4,
								75, 75, 0);
				}
				
				num++;
				
				if ((num % chr_max) == 0)
				{
					ptm -= chr_max;
				}
			}
			
			if (((app.btl_chr_flg[idx] & 0x04000000) != 0) && (idx < app.btl_ply_max))
			{
				// Players only. With more than 4 from kinds 1 and 2, the icon and its number go to
				// a fixed slot: the fourth column, second row. The number is btl_stat_chk_max_cnt
				// minus btl_chr_stat_counter for entry 16.
				if (j > 4)
				{
					draw_ptn_sub(app,
								310,
								x + 4 + 3 * kx,
								y + 4 + ky,
								75, 75, 0);
					
					draw_kazu_img_sub(app, (app.btl_stat_chk_max_cnt[idx][16] - app.btl_chr_stat_counter[idx][16]),
									1,
									x + 4 + 3 * kx + KEY_DIR_13, y + 4 + ky,
									167, 167,
									0, 1, 20,
									0, 0);
				}
				else
				{
					draw_ptn_sub(app,
								310,
								x + 4 + num * kx,
								y + 4,
								75, 75, 0);
					
					draw_kazu_img_sub(app, (app.btl_stat_chk_max_cnt[idx][16] - app.btl_chr_stat_counter[idx][16]),
									1,
									x + 4 + num * kx + KEY_DIR_13, y + 4,
									167, 167,
									0, 1, 20,
									0, 0);
				}
			}
		}
		
		draw_cnt = 0;
		
		if (((app.sysTim % KEY_ALL_WORK_IDX) >= 60) || remaining_time_draw_flg || ((i != 0) && (j == 0)))
		{
			int mat;
			
			mat = 0;
			// For enemies, the arrows start below the status rows: ky + 2 for one row, plus ky
			// when j is 3 or more.
			if ((j > 0) && (idx >= app.btl_ply_max))	// 敵
			{
				mat = ky + 2;
				
				if (j >= 3)
				{
					mat += ky;
				}
			}
			
			ptm = i;
			num2 = 2;
			
			for (k = 0; k < 4; k++)
			{
				if ((stat & (stat_up_flg_list[k] | stat_down_flg_list[k])) != 0)
				{
					int fx, fy;
					
					pt = 1;
					// Icon 476 is used for a raise and 477 for a drop. The drop bit is checked
					// second, so it wins when both are set. pt gives the 1-pixel bob direction.
					icon_no = 476;
					if ((stat & stat_down_flg_list[k]) != 0)
					{
						pt = -1;
						icon_no = 477;
					}
					
					if (idx < app.btl_ply_max)	// プレイヤー
					{
						fx = x + 196 - 10 - KEY_DIR_1 - KEY_DIR_1;
						fy = y + 2 + draw_cnt * 20;
					}
					else	// 敵
					{
						// Two per row, 34 apart and 18 down. A row with a single icon left (ptm of
						// 1 or less) moves 17 to the right. With i of 3, the third arrow is
						// shifted.
						fx = x - 32 + (draw_cnt % 2) * 34 + (ptm > 1 ? 0 : 17);
						fy = y + mat + (draw_cnt / 2) * 18;
					}
					
					// (sysTim % 40) / 20 is 0 or 1, so the arrow moves by pt every 20 ticks.
					draw_ptn_sub(app,
								icon_no,
								fx + KEY_DIR_1, fy + (((app.sysTim % 40) / 20) * pt),
								75, 75, 0);
					
					draw_ptn_sub(app,
								stat_icon_list[k],
								fx, fy,
								75, 75, 0);
					
					draw_cnt++;
					if ((draw_cnt % num2) == 0) {ptm -= num2;}
				}
			}
		}
		
		return	i+j;
	}
}
