// ゲームシステム
public partial class gameSystem
{
	// 共有メモリ(c++ではunion共用体)

	// 定数
	private short[][] btl_mon_thk_tbl = { new short[] { 0 } };      // モンスター動き方テーブル
	private sbyte[][] btl_mon_tag_thk_tbl = { new sbyte[] { 100, 0 } };  // モンスター動き方テーブル
	private int[] emy_lv_late = { 100, 100, 100, 100 };	// per difficulty, percent

	/// <summary>
	/// Sets up a battle in one pass: it builds the party combatants (unless the previous battle's
	/// party is carried over), decides each enemy's area, builds the enemies with their scaled
	/// stats, rolls first strike or ambush, and may resolve the battle at once through the shortcut
	/// count before switching gamPha to 77 and drawing the loading screen.
	/// </summary>
	private void pha_btl_ini2( GameLib app )
	{
		// バトル初期化処理、ゲームシステムバトル用
		int a, b, c, d, e, f, g, h, i, l, m, n, o, p;
		long q;
		bool f_cnt = false;
		int atk, wep_atk, hit, guard, amr_def, asibumi, kouka;
		int hp, sp, stat, zokusei;
		int chk_idx, big_rate, big_div;
		bool tekkyu_flg, force_flg, pinch_guard_flg, area_new_flg;
		int emy_asibumi, uwanose;
		
		// 並びのチェック
		narabi_chk(app);

		// Zero means a fresh battle, so party members are rebuilt from script variables; otherwise
		// the party counts from the previous battle are reused and enemies are appended after
		// them.
		if (app.btl_mayose_next_btl_flg == 0) {
			// 通常バトル
			app.nor_atk_num = 1;
			// The six formation slots live in scr_hensu[1211..1216], where -1 marks an empty slot;
			// e is the character id used to offset every per-character variable block.
			for (a = 0; a < 6; a++) {
				if (app.scr_hensu[1211 + a] == -1) continue;
				e = app.scr_hensu[1211 + a];
				b = btl_tidx_get(app, e);
				// Each stat is the sum of several per-character variable blocks and is capped at
				// 999 just below, e.g. 400+300+250+100 = 1050 becomes 999.
				atk = app.scr_hensu[635 + e] + app.scr_hensu[723 + e] + app.scr_hensu[1097 + e] + app.scr_hensu[1129 + e];		//攻撃力
				hit = d = app.scr_hensu[659 + e] + app.scr_hensu[747 + e] + app.scr_hensu[1121 + e];		//命中率
				guard = c = app.scr_hensu[651 + e] + app.scr_hensu[731 + e] + app.scr_hensu[1105 + e] + app.scr_hensu[1137 + e];			//防御力
				asibumi = app.scr_hensu[667 + e] + app.scr_hensu[739 + e] + app.scr_hensu[1113 + e];		//足ぶみ
				if (guard > 999) guard = 999;
				if (atk > 999) atk = 999;
				if (hit > 999) { hit = 999; d = 999; }
				kouka = 0;
				if (app.mayose_btl_chk == 0) {
					app.btl_chr_area[b] = (short)a;
				}
				// Equipment effect 74 halves defense from the uncapped sum c and adds that half to
				// attack: with c = 300, guard becomes 150 and attack gains 150.
				if (soubi_kouka_chk_sub(app, b, 74, 3) != 0) {
					guard = c = c / 2;
					atk += c;
				}
				// Weapon attack is added only when either equipment variable is at least 90.
				if (app.scr_hensu[675 + e] >= 90 || app.scr_hensu[985 + e] >= 90) {
					wep_atk = get_equ_wep_atk(app, e, 3, -1);
					// Soft cap at twice base attack: with atk 100 and weapon 350, the weapon
					// counts as 200 + 150/10 = 215.
					if (atk * 2 < wep_atk) wep_atk = atk * 2 + (wep_atk - atk * 2) / 10;
					kouka = soubi_kouka_chk_sub(app, b, 242, 3);
					// Effect 242 is a percent bonus on the weapon part, e.g. 20 turns 215 into 215
					// + 43 = 258.
					if (kouka != 0) wep_atk = wep_atk + wep_atk * kouka / 100;
					atk += wep_atk;
				}
				amr_def = 0;
				// Armor values from 170 upward index amr_def_tbl, and their total gets the same
				// soft cap at twice guard on the next check.
				if (app.scr_hensu[683 + e] >= 170) amr_def += amr_def_tbl[app.scr_hensu[683 + e] - 170];
				if (app.scr_hensu[755 + e] >= 170) amr_def += amr_def_tbl[app.scr_hensu[755 + e] - 170];
				if (guard * 2 < amr_def) amr_def = guard * 2 + (amr_def - guard * 2) / 10;
				guard += amr_def;
				hp = chr_para_get(app, e, 8);
				sp = chr_para_get(app, e, 6);
				stat = app.scr_hensu[579 + e] + app.scr_hensu[715 + e] + app.scr_hensu[891 + e];
				zokusei = app.scr_hensu[571 + e];
				// Mode 0 builds a party combatant; the enemy pass below calls the same builder
				// with mode 1.
				btl_chr_make(
					app, 0, 
					hp, sp, stat, zokusei,
					atk, guard, hit, d, asibumi, -(1 + e),
					0, app.scr_hensu[1201 + e], 
					1, app.btl_chr_area[b], app.scr_hensu[899 + e], 0
				);
				// btl_chr_scale_kp keeps a copy of each scale so the value shown can be restored
				// from it later.
				app.btl_chr_scale[b, 0] = app.btl_chr_scale_kp[b, 0] = 0.4f;	//味方の大きさ
				app.btl_chr_scale[b, 1] = app.btl_chr_scale_kp[b, 1] = 0.4f;
				app.btl_chr_scale[b, 2] = app.btl_chr_scale_kp[b, 2] = 1f;

				if (e >= 4) {
					// A negative x scale mirrors the sprite for members 4 and up that
					// hanten_otomo_chk flags.
					if (hanten_otomo_chk(app.scr_hensu[409 + (e - 4)]) != 0) {
						app.btl_chr_scale[b, 0] *= -1f;
						app.btl_chr_scale_kp[b, 0] = app.btl_chr_scale[b, 0];
					}
				}
				else	// 勇者
				{
					app.btl_ply_zoku[b] = 0; 	//属性
				}
			}
			btl_brain_set(app);
			b = 0;
		}
		else {
			// 前回のまよせバトル
			app.btl_chr_max = app.btl_ply_max;
			app.btl_chr_death = app.btl_ply_death;
			// ●引継ぎ終わり
		}

		// 敵一覧結果をセット
		b = app.scr_hensu[478];	// ここだけbattle変数です
		e = 0;			// 横位置
		// A retried mayose battle restores the group saved for this check index, so the same
		// enemies appear again.
		if (app.mayose_btl_retry_flg && app.mayose_btl_chk_keep >= app.mayose_btl_chk){
			for(a=0 ; a<4 ; a++){
				app.now_monster_group_tbl[a] = app.now_monster_group_keep_tbl[a,app.mayose_btl_chk];
			}
		}
		else if (app.btl_retry_flg == 0) {
			now_monster_set(app, b); //あたった敵抽選
		}
		monster_set(app, b);	// ランダムに決定しないのでここに
		btl_mon_name_get(app, b);	//モンスター名の取得
		area_data_del(app,-1);
		b = 0;
		f = 0;
		app.wlong_emy_num = 0;
		// f counts occupied group slots; a value of 1 makes the lone enemy move to area 10 below.
		for (c = 0; c < 4; c++) {
			if (app.now_monster_group_tbl[c] != -1) f++;
		}
		c = g = 0;
		app.leader_kouka = -1; // リーダーの効果
		app.middle_emy_flg = false;
		app.leader_emy_flg = app.emy_taru_iwa_flg = app.emy_heni_flg = app.big_emy_flg = false; // リーダーの効果
		// a walks the four group slots, while h = b indexes only enemies that actually got placed,
		// so a skipped slot does not leave a gap in the monster tables.
		for (a = 0; a < 4; a++) {
			if (app.mayose_btl_flg) {
				app.now_monster_group_keep_tbl[a,app.mayose_btl_chk] = app.now_monster_group_tbl[a];
			}
			if (app.now_monster_group_tbl[a] >= 0) {
				chk_idx = 0;
				if (app.mayose_btl_flg) chk_idx = app.mayose_btl_chk;
				h = b;
				// The kp_ tables hold per enemy and per check index state; they are cleared only
				// for a fresh fight, so retries reproduce the same area and enhancement.
				if (app.btl_retry_flg == 0){
					if (!app.mayose_btl_retry_flg || app.mayose_btl_chk_keep < app.mayose_btl_chk){
						app.kp_mon_set_area_tbl[h,chk_idx] = -1;
						app.kp_leader_emy_flg[h,chk_idx] = false;
						app.kp_big_emy_flg[h,chk_idx] = false;
						app.kp_kachin_emy_flg[h,chk_idx] = false;
						app.kp_bom_emy_flg[h,chk_idx] = false;
					}
				}
				// Encounter ids below 150 get random areas; larger ids use the fixed layout in the
				// else branch.
				if (app.scr_hensu[478] < 150) {
					area_new_flg = false;
					if (app.btl_retry_flg==0){
						if (!app.mayose_btl_retry_flg || app.mayose_btl_chk_keep < app.mayose_btl_chk){
							i=0;
							// When area_free_chk reports no room, the enemy is skipped without
							// incrementing b.
							if(area_free_chk(app,app.monster_dat_tbl[h][1],f,h)==0) continue;
							// Each search below stops after 100 tries; i reaching 100 then skips
							// the enemy.
							if (app.monster_dat_tbl[h][1] == 4) {
								do{
									e = 6+srnd(app)%2;
									i++;
									if (i>=100) break;
								}while(area_chr_chk(app,e,1,-1)!=0
									  || area_chr_chk(app,e+3,1,-1)!=0
									  || (e-6)%3==0 && (area_chr_chk(app,7,1,0)!=0
																    || area_chr_chk(app,10,1,0)!=0));
							}
							else if (app.monster_dat_tbl[h][1] == 3) {
								do{
									e = 10;
									i++;
									if (i>=100) break;
								}while(area_chr_chk(app,e,1,-1)!=0
									  || area_chr_chk(app,e+1,1,-1)!=0);
							}
							else if (b == 0) {		// 八割の位置にいるからキャラを優先
								e = 6+srnd(app)%2;
							}
							else if (app.monster_dat_tbl[h][1] == 1) {
								// Areas 6 to 10 are drawn but (e-6)%3 == 2 rejects area 8, leaving
								// 6, 7, 9 and 10.
								do{
									e = 6+srnd(app)%5;
									i++;
									if (i>=100) break;
								}while((e-6)%3==2
									|| area_chr_chk(app,e,1,-1)!=0
									|| (e-6)%3==0 && area_chr_chk(app,e+1,1,0)!=0);
							}
							else if (app.monster_dat_tbl[h][1] == 0) {
								do{
									e = 6+srnd(app)%5;
									i++;
									if (i>=100) break;
								}while((e-6)%3==2
									|| area_chr_chk(app,e,1,-1)!=0
									|| (e-6)%3==1 && (area_chr_chk(app,e-1, 1, 1)!=0
																  || area_chr_chk(app,e-1, 1, 3)!=0));
							}
							else {
								do{
									e = 6+srnd(app)%5;
									i++;
									if (i>=100) break;
								}while((e-6)%3==2
									|| area_chr_chk(app,e,1,-1)!=0);
							}
							// A lone group in slot 0 is forced to area 10, overriding whatever the
							// search chose.
							if (f <= 1 && a == 0) e = 10;
							if (i >= 100) continue;
							area_new_flg = true;
						}
					}
					// Without a new draw the stored area is reused, and a negative stored area
					// means the enemy was not placed before, so it is skipped.
					if (!area_new_flg) {
						if (app.mayose_btl_flg){
							app.mon_set_area_tbl[h] = app.kp_mon_set_area_tbl[h,chk_idx];
						}
						if (app.mon_set_area_tbl[h] >= 0) e = app.mon_set_area_tbl[h];
						else continue;
					}
				}
				else {
					// Fixed layout: slot a maps to area 6 + pos_tbl[a], e.g. slot 2 gives area 9.
					int[] pos_tbl = {0, 1, 3, 4, 6, 7};
					e = 6 + pos_tbl[a];
				}
				g++;
				app.big_emy_flg2 = false;
				app.big_emy_flg = false;
				app.mon_set_area_tbl[h] = (short)e;
				// Scale is the monster's size field times the default size, divided by 100.
				app.btl_chr_scale[h + app.btl_ply_max, 0] = app.monster_dat_tbl[ h ][2] * btl_mon_def_size_get(app, h, 0) / 100.0f;
				app.btl_chr_scale[h + app.btl_ply_max, 1] = app.monster_dat_tbl[ h ][2] * btl_mon_def_size_get(app, h, 1) / 100.0f;
				app.btl_chr_scale[h + app.btl_ply_max, 2] = 1;
				area_emy_idx_set(app, e, h + app.btl_ply_max, app.monster_dat_tbl[h][1]);
				if (app.btl_retry_flg==0){
					if (!app.mayose_btl_retry_flg || app.mayose_btl_chk_keep < app.mayose_btl_chk){
						app.kp_mon_set_area_tbl[h,chk_idx] = app.mon_set_area_tbl[h];
					}
				}
				// At most one enemy per battle can become enhanced, because f_cnt is set on the
				// first success.
				if (app.btl_esc_flg && app.scr_hensu[1] >= 60 && app.now_monster_group_tbl[a] != 999 && !f_cnt) {
					// 逃げてナーブルモードなら「大パーティキラー」を登場させる (1/2)
					big_rate = 0;
					tekkyu_flg = force_flg = false;
					if (big_rate != -1) {	// 鉄球かどうかの判断
						// Equipment effect 85 gives the percent chance of a forced enhancement,
						// rolled only on a fresh fight.
						if (app.btl_retry_flg==0 && (!app.mayose_btl_retry_flg || app.mayose_btl_chk_keep < app.mayose_btl_chk) && srnd(app) % 100 < soubi_kouka_chk(app, -1, 85)) {
							tekkyu_flg = true;	// 鉄球
						}
						// With big_rate 0 the roll succeeds only when the remainder is 0, a 1 in
						// big_div chance, and scr_flg[140] of 3 or more lowers big_div by 5 to
						// raise it.
						big_div = KEY_DIR_21;
						if (app.scr_flg[140] >= 3) big_div -= 5;
						// Enhancement comes from a fresh roll, from the stored flag on a retry, or
						// unconditionally from the forced case.
						if (   (srnd(app) % big_div <= big_rate && app.btl_retry_flg == 0 && (!app.mayose_btl_retry_flg || app.mayose_btl_chk_keep < app.mayose_btl_chk))
							   || ((app.btl_retry_flg != 0 || (app.mayose_btl_retry_flg && app.mayose_btl_chk_keep >= app.mayose_btl_chk)) && app.kp_big_emy_flg[h,chk_idx])
							   || tekkyu_flg || force_flg) {	// 鉄球なら絶対になる
							f_cnt = true;
							if (!force_flg || app.kp_big_emy_flg[h,chk_idx] || tekkyu_flg) {
								// Lowering the shortcut count makes the instant wipe at the end
								// less likely once an enhanced enemy is present.
								app.btl_short_cut_num -= 5;
								// Bit 0x00400000 marks the enhanced enemy; the stat pass and the
								// steal check below read it.
								app.btl_chr_flg2[h + app.btl_ply_max] |= 0x00400000;
								app.btl_chr_col[h + app.btl_ply_max, 0] = 1;	// 赤
								app.btl_chr_col[h + app.btl_ply_max, 1] = 0.35f;
								app.btl_chr_col[h + app.btl_ply_max, 2] = 0.35f;
								// Size classes 1 to 4 grow by 5 percent and other classes by 10
								// percent.
								if (app.monster_dat_tbl[h][1] == 1) {
									app.btl_chr_scale[h + app.btl_ply_max, 0] *= 1.05f;
									app.btl_chr_scale[h + app.btl_ply_max, 1] *= 1.05f;
								}
								else if (app.monster_dat_tbl[h][1] == 4 || app.monster_dat_tbl[h][1] == 3) {
									app.btl_chr_scale[h + app.btl_ply_max, 0] *= 1.05f;
									app.btl_chr_scale[h + app.btl_ply_max, 1] *= 1.05f;
								}
								else if (app.monster_dat_tbl[h][1] == 2) {
									app.btl_chr_scale[h + app.btl_ply_max, 0] *= 1.05f;
									app.btl_chr_scale[h + app.btl_ply_max, 1] *= 1.05f;
								}
								else {
									app.btl_chr_scale[h + app.btl_ply_max, 0] *= 1.1f;
									app.btl_chr_scale[h + app.btl_ply_max, 1] *= 1.1f;
								}
								app.big_emy_flg = app.emy_heni_flg = true;
								app.kp_big_emy_flg[h,chk_idx] = true;
							}
						}
					}
				}
				// Scales are copied to the kept set after any enlargement so the two stay equal.
				app.btl_chr_scale_kp[h + app.btl_ply_max, 0] = app.btl_chr_scale[h + app.btl_ply_max, 0];
				app.btl_chr_scale_kp[h + app.btl_ply_max, 1] = app.btl_chr_scale[h + app.btl_ply_max, 1];
				app.btl_chr_scale_kp[h + app.btl_ply_max, 2] = app.btl_chr_scale[h + app.btl_ply_max, 2];
				// c ends as the highest level among placed enemies, feeding btl_emy_max_lv.
				if (c < app.btl_emy_lv[b]) c = app.btl_emy_lv[b];
				b++;
			}
		}
		app.takara_num = 0;
		// ショートカットシステム追加
		app.btl_short_cut_num += (short)(app.btl_ply_max - b);
		// 先手必勝
		b = 0;
		// Sums level plus one over filled slots whose character id is below 4; e.g. levels 9 and
		// 19 give 30, and two players give an average of 15.
		for (a = 0; a < 6; a++) {
			if (app.scr_hensu[1211 + a] != -1) {
				if (app.scr_hensu[1211 + a] < 4) {
					b += app.scr_hensu[899 + app.scr_hensu[1211 + a]] + 1;
				}
			}
		}
		app.btl_chr_lv_ave = (short)(b / player_num_get(app));
		// The difficulty table rescales the top enemy level; with 100 it is unchanged.
		app.btl_emy_max_lv = (short)(c * emy_lv_late[app.scr_flg[140]] / 100);
		// The shortcut count gets the level gap only when escaping with save bit 0 set outside
		// mayose battles; otherwise it is zeroed, which blocks the instant wipe.
		if (app.btl_esc_flg != false && (app.sys_save[45] & 0x00000001) != 0 && !app.mayose_btl_flg) {
			app.btl_short_cut_num += (short)(app.btl_chr_lv_ave - app.btl_emy_max_lv);
		}
		else {
			app.btl_short_cut_num = 0;
		}
		app.fast_emy_num = 0;
		for (a = 0; a < 4; a++) {
			// h is the number of enemies built so far, and after each btl_chr_make call the code
			// treats btl_chr_max - 1 as the new enemy, so h advances once per built enemy.
			if (app.now_monster_group_tbl[a] >= 0 && app.mon_set_area_tbl[app.btl_chr_max - app.btl_ply_max] >= 0) {
				h = app.btl_chr_max - app.btl_ply_max;
				q = app.monster_dat_tbl[h][6];
				p = app.monster_dat_tbl[h][7];
				emy_asibumi = app.monster_dat_tbl[h][12];
				e = app.mon_set_area_tbl[h];
				c = app.monster_dat_tbl[h][1];
				if (f <= 1 && a == 0 && c != 8) e = 10;
				// Percent multipliers: m scales HP from field 6, i scales field 7, o scales fields
				// 8 and 10, n scales fields 9 and 11, and l scales stepping.
				n = m = l = i = o = 100;
				uwanose = btl_mon_stat_uwanose_chk(app, app.monster_dat_tbl[h][1], app.now_monster_group_tbl[a]);
				// Difficulty percentages come from btl_nanido_param_get, e.g. 120 turns 100 into
				// 120.
				i = i * btl_nanido_param_get(app, app.monster_dat_tbl[h][3], 0, uwanose) / 100;
				l = l * btl_nanido_param_get(app, app.monster_dat_tbl[h][3], 1, uwanose) / 100;
				m = m * btl_nanido_param_get(app, app.monster_dat_tbl[h][3], 0, uwanose) / 100;
				n = n * btl_nanido_param_get(app, app.monster_dat_tbl[h][3], 1, uwanose) / 100;
				o = o * btl_nanido_param_get(app, app.monster_dat_tbl[h][3], 2, uwanose) / 100;
				o = o * 100 / 100;
				n = n * 100 / 100;
				if ((app.btl_chr_flg2[h + app.btl_ply_max] & 0x01400000) != 0) {	//モノマネ屋
					// An enhanced enemy gets tripled HP, so field 6 = 1000 yields 3000, and a size
					// class of 0 is raised to 1.
					if ((app.btl_chr_flg2[h + app.btl_ply_max] & 0x00400000) != 0) {	//鉄球
						i = i * 200 / 100;
						l = l * 75 / 100;
						m = m * 300 / 100;
						n = n * 200 / 100;
						o = o * 200 / 100;
						if (c == 0) c = 1;
					}
					else {
						// The other flagged bit instead lowers defense to 75 percent and doubles
						// stepping.
						n = n * 75 / 100;
						l = l * 200 / 100;
					}
				}
				// Under scr_flg[142] (outside encounter 216) every multiplier restarts at 100 plus
				// 8 per step of scr_hensu[270], e.g. 2 gives 116.
				if (app.scr_flg[142] != 0 && app.scr_hensu[478] != 216) {				// 蛇の玉子
					l = m = o = n = i = n = m = o = m = 100;
					i += app.scr_hensu[270] * 8;
					l += app.scr_hensu[270] * 8;
					m += app.scr_hensu[270] * 8;
					n += app.scr_hensu[270] * 8;
					o += app.scr_hensu[270] * 8;
				}
				if (app.scr_hensu[478] == 999 || app.scr_hensu[478] == 999 || app.scr_hensu[478] == 999 || app.scr_hensu[478] == 999) {
					n = m = l = i = m = 100;
					if (q == 0) q = 9999999;
				}
				// The test strength flag overrides all multipliers with very large values.
				if (app.scr_flg[KEY_DIR_15] != 0 && app.scr_hensu[478] >= 1 && app.scr_hensu[478] < KEY_DIR_ANA_ALL) {	//テストプレイ強度
					i = l = 1000000;
					m = 2000000;
					n = 10000;
					o = 100000;
				}
				// A defense field of -1 keeps n at 100 so the -1 passes through unchanged.
				if (app.monster_dat_tbl[h][9] == -1) n = 100;	//特殊攻撃敵
				mon_zukan_set(app, app.now_monster_group_tbl[a], 1);
				// Mirroring uses the low byte of field 0, or -1 when field 0 is negative.
				if (hanten_emy_chk(app.monster_dat_tbl[h][0] < 0 ? -1 : app.monster_dat_tbl[h][0] & 0xFF) != 0) {
					app.btl_chr_scale[h + app.btl_ply_max, 0] *= -1;
				}
				app.btl_chr_scale_kp[h + app.btl_ply_max, 0] = app.btl_chr_scale[h + app.btl_ply_max, 0];
				app.btl_chr_scale_kp[h + app.btl_ply_max, 1] = app.btl_chr_scale[h + app.btl_ply_max, 1];
				app.btl_chr_scale_kp[h + app.btl_ply_max, 2] = app.btl_chr_scale[h + app.btl_ply_max, 2];
				btl_chr_make(
					app, 1, (int)(q * m / 100), (int)(q * m / 100), p * i / 100, p * i / 100,
					app.monster_dat_tbl[h][8] * o / 100, app.monster_dat_tbl[h][9] * n / 100,
					app.monster_dat_tbl[h][10] * o / 100, app.monster_dat_tbl[h][11] * n / 100 * 100 / 100, emy_asibumi * l / 100,
					app.monster_dat_tbl[h][0], 0, 0, c, e, app.monster_dat_tbl[h][3], app.monster_dat_tbl[h][20]
				);
				// Enemies without the enhanced bit get steal_end_chk entry 3 set.
				if ((app.btl_chr_flg2[app.btl_chr_max - 1] & 0x00400000) == 0) {
					app.steal_end_chk[app.btl_chr_max - 1 - app.btl_ply_max][3] = true;
				}
				area_emy_idx_set(app, e, app.btl_chr_max - 1, app.monster_dat_tbl[h][1]);
				app.btl_emy_no[h] = app.now_monster_group_tbl[a];
				// Field 19 is a one-based skill number, where 0 means none.
				c = app.monster_dat_tbl[h][19] - 1; //スキル
				if (app.monster_dat_tbl[h][19] != 0) {
					monster_skill_tbl_set(app, h, c, 5);
				}
				// Chest enemies save their agility in takara_spd and act with agility 0;
				// takara_num counts them.
				if ((app.monster_dat_tbl[h][20] & SYS_KEY_BUTTON_ON) != 0) {	//宝箱
					if (app.btl_emy_no[h] < 999 || app.btl_emy_no[h] >= 160) { //クロのみelse
						if (app.btl_emy_no[h] != 999) get_kibako_item_set(app, h);	//あたった敵も戦ったときも出す宝箱
						else app.takara_kara_flg[h] = true;										//戦った時だけ出す宝箱
					}
					btl_emy_animation_req(app.btl_chr_max - 1 - app.btl_ply_max, 6, 0, 0);
					app.takara_spd[h] = app.btl_chr_agl[app.btl_chr_max - 1];
					app.btl_chr_agl[app.btl_chr_max - 1] = 0;
					app.takara_num++;
					app.emy_taru_iwa_flg = true;
				}
				app.btl_mst_thk[h] = (short)app.monster_dat_tbl[h][18];
				// The move table holds threshold and value pairs: each even index is a percent
				// threshold, and the first roll below it selects the value after it; the shown
				// entry {100, 0} stops at once for any roll from 0 to 99 and yields 0.
				for (c = 0; ; c += 2)
				{
					d = btl_mon_tag_thk_tbl[btl_mon_thk_tbl[app.btl_mst_thk[h]][0]][c];
					if((srnd(app) % 100) < d) break;
				}
				app.btl_mst_tag_thk[h] = btl_mon_tag_thk_tbl[btl_mon_thk_tbl[app.btl_mst_thk[h]][0]][c + 1];
				app.btl_mst_zoku[h] = (sbyte)app.monster_dat_tbl[h][4];	//属性
				jskill_chk(app, (int)(h + app.btl_ply_max), 1);
				app.btl_mst_max++;
				app.fast_emy_num++;
			}
		}

		{	// 怪しい雲用の位置補正
			efe_pos_hosei_data_init(app, -1);
		}
		int mbp = 0;
		if (app.scr_flg[142] != 0) {	// 縛りプレイ
			// The rule id is scr_hensu[269] * 3 + scr_hensu[270], e.g. 0 * 3 + 1 = 1.
			if (app.scr_hensu[269] * 3 + app.scr_hensu[270] == 1) {	//防御不可
				for (a = app.btl_ply_max; a < app.btl_chr_max; a++) {
					para_all_up_set(app, a, KEY_DIR_11, mbp);
				}
			}
			else if (app.scr_hensu[269] * 3 + app.scr_hensu[270] == 11) {	//逃亡不可
				for (a = app.btl_ply_max; a < app.btl_chr_max; a++) {
					app.btl_chr_flg2[a] |= 0x00040000;
				}
			}
		}
		btl_chr_pos_set(app);
		obj_size_set(app);
		btl_cam_alpha_tra_reset(app, 0);
		que_tbl_fset(app, 0, 0, app.btl_chr_max);
		//とりあえずの時間
		app.btl_act_stn_time = (short)((app.btl_chr_agl[app.btl_act_que_tbl[0]] +
		                                app.btl_chr_agl[app.btl_act_que_tbl[app.btl_chr_max - 1]]) / 2);
		for (a = 0; a < app.btl_chr_max; a++) {
			app.btl_act_que_time_cnt[a] = app.btl_act_stn_time * KEY_DIR_26;
			// One random draw is consumed per character, so removing this call would shift every
			// later random result.
			srnd(app);
		}
		pinch_guard_flg = false;
		//変数４０とりあえずの値
		a = srnd(app) % 100;
		if (app.btl_esc_flg && app.btl_retry_flg == 0 && app.btl_mayose_next_btl_flg == 0
		    && app.btl_short_cut_num < KEY_DIR_2) {
			b = 10 + get_have_item_num(app, 391, 1) * 2;
			if (srnd(app) % 100 < soubi_kouka_chk(app , -1, 2)) {	// 踊る木ザル
				// Setting b to a + 1 guarantees the first-strike branch.
				b = (int)(a + 1);	//必ず
			}
			if (soubi_kouka_chk(app, -1, 229) != 0) {
				pinch_guard_flg = true;
			}
		} else {
			// A threshold of -200 rules out both first strike and ambush for any roll from 0 to
			// 99.
			b = -200;
		}
		// Retries replay the previous outcome by placing a just below or just above b.
		if (app.btl_retry_flg != 0) {
			if (app.sensei_flg) a = b - 1;
			else if (app.fuiuchi_flg) a = b + 1;
		}
		if (a < b) {	//先制優先全は逃げ・通常の次行動
			btl_que_tbl_set(app, 1); // チャンス
			btl_msg_log_set(app, GTEXT.TEXT.no1478, GTEXT.TEXT.no1479, KEY_DIR_26);
			app.sensei_flg = true;
			app.sensei_msg_wait = KEY_DIR_26;
		} else if (a < (b + 5) && !(app.big_emy_flg) && player_num_get(app) >= 3
		           && app.scr_flg[140] != 0 && !(pinch_guard_flg))	//ピンチ
		{
			btl_que_tbl_set(app, 2);
			btl_msg_log_set(app, GTEXT.TEXT.no1480, GTEXT.TEXT.no1481, KEY_DIR_26);
			app.fuiuchi_flg = true;
			app.sensei_msg_wait = KEY_DIR_26;
		} else {
			btl_que_tbl_set(app, 0);
		}
		// Only the first four formation slots get these start-of-battle setups.
		for (a = 0; a < 4; a++) {
			if (app.scr_hensu[1211 + a] != -1) //バトルで見える事の初期化
			{
				if (app.btl_mayose_next_btl_flg == 0) {
					jskill_chk(app, (int)a, 1);
					b = soubi_kouka_chk_sub(app, a, 82, 1);
					if (b != 0) {
						app.btl_chr_flg[a] |= 0x02000000;	//暗黒で隠れる
					}
					if (get_have_item_num(app, 381, 1) > 0) {
						wep_heat_gauge_add(app, a, 1);
					}
					b = soubi_kouka_chk_sub(app, a, 320, 1);
					if (b != 0) {
						wep_heat_gauge_add(app, a, b);
					}
					if (soubi_kouka_chk_sub(app, a, 83, 1) != 0) { //開始時素早さ0装備
						app.btl_act_que_time_cnt[a] = 0;
					}
				}
				if (app.scr_flg[142] != 0) {	// 縛りプレイ
					if (app.scr_hensu[269] * 3 + app.scr_hensu[270] == 5) {	//命中15%
						kyoutuu_stat_set(app, a, KEY_DIR_1, 0, 100, 0, 0);			//命中15%
					}
					else if (app.scr_hensu[269] * 3 + app.scr_hensu[270] == 4) {	//AP不足
						kyoutuu_stat_set(app, a, 9, 0, 100, 0, 0);					//AP不足
					}
				}
				// A member shows the pinch animation for any status bit in 0xBF00 or when HP is
				// non-zero and below a fifth of max, e.g. under 50 of 250.
				if ((app.btl_chr_stat[a] & 0x0000BF00) != 0 || app.btl_chr_hp[a] != 0 && app.btl_chr_hp[a] < (app.btl_chr_hp_max[a] / 5)) { //バトルで見える時の初期化ピンチ
					btl_animation_req(app.scr_hensu[1211 + a], 4, 0, 0, 0);
					btl_n_animation_req(app, app.scr_hensu[1211 + a], 4, 0, 0);
				}
			}
		}
		app.result_start_flg = false;
		app.btl_menu_move_time = app.btl_menu_move_time2 = 0;	//UIの移動
		app.btl_pha = 0;
		// Reaching the threshold ends the battle at once: every enemy is marked dead, phase 5 is
		// set and reward rates reset to 1.
		if (app.btl_short_cut_num >= KEY_DIR_2) {
			// 全滅
			btl_data_ini(app);
			for (a = app.btl_ply_max; a < app.btl_chr_max; a++) {
				btl_death_set(app, a, 1);
				app.btl_chr_flg[a] &= ~0x00000020;
				app.btl_chr_flg3[a] &= ~0x00000020;
			}
			app.btldeathTime = 0;
			shared_data.btl_scr_ofs_x = 0;
			shared_data.btl_scr_ofs_spd = 0;
			app.btl_pha = 5;
			btl_msg_log_clear(app);
			app.kibako_set_flg = false;
			app.kibako_open_flg = false;
			app.takara_num = 0;
			app.sftKeyChg2 = 0;
			app.get_exp_late = app.get_gold_late = app.get_exp_late2 = app.get_gold_late2 = 1;
		}
		// The screen is filled over 960 by 640 with color 0 before drawing the loading display.
		app.sync_time = 80;
		app.command_ini_wait_time = 8;
		GSYS.res_unload_req_flg = 1;
		app.gamPha = 77;
		__setColor(app, 0);
		_fillRect(0, 0, 960, 640);
		draw_now_loading(app, app.sysTim, b_icade_col_par_get());
	}
}
