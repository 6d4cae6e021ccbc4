/*
 * Runs the in-game menu one call at a time. menu_ctrl reads touch and key bits from joyTrg,
 * joyOldOffTrg and joyCnt, then picks one of five exclusive states from app.menu_act_time and
 * app.mnuFlg: a closing countdown, applying an item to party members, casting a field skill,
 * passing input to an open submenu through menu_exec, or moving on the top list. On the top list,
 * a chosen entry runs its init delegate and sets the submenu bit. Items and skills change
 * character values kept in app.scr_hensu through sint_get2, sint_add2, sint_set2 and stat_add_set,
 * then report back through dialog and snd_req_sub. The fields declared here carry state between
 * calls, mainly the share-button focus and the submenu return requests.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	int delegate_idx;
	/// <summary>
	/// Indexed by the item's effect value minus one, so a value of 3 reads 1000. Because only the
	/// first half is ever applied, a character gains at most half the entry, and less when there is
	/// less room below the cap.
	/// </summary>
	int[] item_heal_hp_add_tbl = { 100, 300, 1000, 3000, 9999, 100, 300, 1000 };	// HP of the heal effects 1-8 (half to each target)
	/// <summary>
	/// While nonzero, a back request on an open submenu goes to menu_exec(app, 0) instead of
	/// closing it. Being static, it is shared by every gameSystem instance.
	/// </summary>
	static int menu_ret_cancel_flg;
	/// <summary>
	/// Nonzero acts like a soft-key release on an open submenu: it asks for the return path and is
	/// cleared when that path runs.
	/// </summary>
	int menu_ret_req_flg;
	/// <summary>
	/// When set, the next submenu return skips its KEY_DIR_10 sound, and the flag is cleared
	/// instead.
	/// </summary>
	int menu_ret_snd_cancel_flg;
	/// <summary>
	/// Nonzero while top-list focus is on the share button. It is set from entries 8 or 9 when
	/// sys_save[0x0048] is nonzero, and cleared on leaving that focus or touching a top-list entry.
	/// </summary>
	int twitter_button_flg;
	/// <summary>
	/// Handles one call of menu input. The branches are exclusive and tried in priority order:
	/// close countdown, item use, magic use, open submenu, top list. Whatever branch ran, the last
	/// step ORs mnuFlg into cptDrw.
	/// </summary>
	private void menu_ctrl(GameLib app)
	{
		int i;
		int w;
		int cc;
		int mtn;
		int index;
		int num2;
		int index2;
		int tbx_max;
		int alv = 0;
		// The soft-key layout is set to 3 only when bit 0x00100000 of mnuFlg is clear and
		// kakin_shop_flg is 0 or 2. It drops back to 0 while an effect draws on entry 1 or the
		// menu is still sliding sideways.
		if ((app.mnuFlg & 0x00100000) == 0)
		{
			if ((app.kakin_shop_flg == 0) || (app.kakin_shop_flg == 2))
			{
				app.sftKeyChg = 3;
				if (((app.selMnu == 1) && (app.efe_draw_flg != 0)) || (app.menu_pos_spd_x != 0))
				{
					app.sftKeyChg = 0;
				}
			}
		}
		// Runs on every call, before the branch is chosen, so image loading goes on in every menu
		// state.
		menu_stat_img_load(app);
		// A nonzero menu_act_time locks out all other input. Negative values count up to 0 and do
		// nothing else; positive values count down and close the menu when they reach 0. The
		// top-list cancel sets 6, so the close happens on the sixth call after it.
		if (app.menu_act_time != 0)
		{
			app.sftKeyChg = 0;
			if (app.menu_act_time < 0)
			{
				app.menu_act_time++;
			}
			else if (app.menu_act_time > 0)
			{
				app.menu_act_time--;
				if (app.menu_act_time == 0)
				{
					// Closing resets the menu in one step: the map is rewritten, every mnuFlg bit
					// is cleared, key sprites and cptDrw bit 0x20 are restored, and bit 0x100 is
					// removed from joyTrg.
					app.map_rewrite_flg = 1;
					app.mnuFlg = 0;
					shared_data.key_spr_not_draw = 0;
					app.cptDrw &= ~0x00000020;
					app.scr_hensu[258] = 0;
					app.joyTrg &= ~(long)0x00000100;
					app.sftKeyChg = 2;
					// In phase KEY_DIR_SC_DN the close also releases the return and top objects
					// and sets a wait of 5 on ply_next_pos_wait.
					if (app.gamPha == KEY_DIR_SC_DN)
					{
						kill_menu_ret_all(app);
						app.sftKeyChg2 = 0;
						app.sftKeyChg2 = 5;
						menuTopObjRelease(app);
						app.ply_next_pos_wait = 5;
					}
				}
			}
		}
		else if ((app.mnuFlg & 0x10000080) != 0)
		{
			// Item
			if (app.use_item_wait_cnt != 0)
			{
				// After the last copy of an item is used, use_item_wait_cnt counts down to
				// KEY_DIR_1 and then holds there. Only from that point can select or a release in
				// 0x8100 leave the state.
				if (app.use_item_wait_cnt > KEY_DIR_1)
				{
					app.use_item_wait_cnt--;
				}
				if (app.use_item_wait_cnt <= KEY_DIR_1)
				{
					if (((app.joyTrg & _KEY_DIR_SELECT) != 0) ||
						((app.joyOldOffTrg & 0x00008100L) != 0))
					{
						if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0)
						{
							snd_req_sub(app, KEY_DIR_10, 1);
						}
						else
						{
							snd_req_sub(app, KEY_DIR_10, 1);
						}
						// Leaving clears the pending item and character and the 0x80 menu bit,
						// resets effects, and puts the cursor back on selGrp among 5 rows. An
						// empty list also forces selSys to 0.
						app.use_item_wait_cnt = 0;
						app.use_item_num = -1;
						app.use_item_chr = -1;
						app.item_use_mode = 0;
						app.mnuFlg &= ~0x80;
						efe_all_reset(0, 0);
						if (app.have_item_list_max <= 0)
						{
							app.selSys = 0;
						}
						sel_ctrl_init(app, 1, app.selGrp, 5);
						app.sub_cock_draw_cancel_flg = 0;
						app.sftKeyChg2 = 0;
					}
				}
			}
			else if (((app.mnuFlg & 0x10000000) != 0) && (app.genFlg != 0))
			{
				// A nonzero genFlg runs a stepping animation. selEqu first counts down a delay,
				// then genCnt moves one step per call toward selOpt. On arrival selEqu becomes
				// 9999, the marker that allows confirmation.
				if ((app.selEqu != 9999) && (app.selEqu > 0))
				{
					app.selEqu--;
				}
				if (app.selEqu == 0)
				{
					if (app.genCnt != app.selOpt)
					{
						if (app.selOpt < 0)
						{
							app.genCnt--;
						}
						else if (app.selOpt > 0)
						{
							app.genCnt++;
						}
					}
					else
					{
						app.selEqu = 9999;
					}
				}
				else if ((app.selEqu == 9999) && (app.genCnt == app.selOpt))
				{
					if (((app.joyTrg & _KEY_DIR_SELECT) != 0) ||
						((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0) ||
						((app.joyOldOffTrg & _KEY_DIR_1) != 0)
					)
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						// The settled genCnt is added to the scr_hensu slot chosen by genFlg,
						// counted from KEY_DIR_5, then clamped to 0..100. For example, 95 plus a
						// genCnt of 10 ends at 100, and 5 plus -10 ends at 0.
						app.scr_hensu[KEY_DIR_5 + app.genFlg - 1] += (short)app.genCnt;
						if (app.scr_hensu[KEY_DIR_5 + app.genFlg - 1] < 0)
						{
							app.scr_hensu[KEY_DIR_5 + app.genFlg - 1] = 0;
						}
						else if (app.scr_hensu[KEY_DIR_5 + app.genFlg - 1] > 100)
						{
							app.scr_hensu[KEY_DIR_5 + app.genFlg - 1] = 100;
						}
						app.genFlg = 0;
						// When no copy of the item is left, only this use sub-state closes; the
						// item list stays open.
						if (get_have_item_num(app, app.use_item_num, 0) == 0)
						{
							app.use_item_num = -1;
							app.use_item_chr = -1;
							app.item_use_mode = 0;
							app.mnuFlg &= ~0x10000000;
							efe_all_reset(0, 0);
							app.sub_cock_draw_cancel_flg = 0;
							if (app.have_item_list_max <= 0)
							{
								app.selSys = 0;
							}
						}
					}
				}
			}
			else
			{
				// Touch keys are decoded first. Bits in 0xC00000000 give an alv of 2 or above
				// through get_sc_key_idx offset by KEY_DIR_6, and that alv selects the quantity
				// mode. Bits in 0xFC000 pick a target row. Touching the row already selected, or
				// any new row in mode 2, sets alv to 1 and uses the item at once; in other modes a
				// new row only moves the cursor.
				alv = 0;
				if (((app.joyTrg & _KEY_DIR_SELECT) == 0) &&
					((app.joyOldOffTrg & _KEY_DIR_SOFT1) == 0) &&
					((app.joyOldOffTrg & 0xC000FC000L) != 0))
				{
					if ((app.joyOldOffTrg & 0xC00000000L) != 0)
					{
						alv = 2 + get_sc_key_idx(app.joyOldOffTrg & 0xC00000000L) - KEY_DIR_6;
					}
					else
					{
						i = get_sc_key_idx(app.joyOldOffTrg & 0xFC000L);
						if (app.selUse != i)
						{
							app.selUse = i;
							if (app.item_use_mode == 2)
							{
								alv = 1;
							}
							else
							{
								sel_ctrl_init(app, 1, app.selUse, app.player_max);
							}
						}
						else
						{
							alv = 1;
						}
					}
				}
				if (((app.joyTrg & _KEY_DIR_SELECT) != 0) || ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0) || (alv != 0))
				{
					string szStr;
					int nodiacnt = 0;
					int nodia = 0;
					int num = 1;
					int use_sound = 0;
					// The use path runs on select (unless max_use_flg is 2) or on a touch-use, and
					// only in mode 1, or in mode 2 with a row other than 0. Otherwise the press
					// reaches the quantity or cancel branches further down.
					if (((((app.joyTrg & _KEY_DIR_SELECT) != 0) && (app.max_use_flg != 2)) || (alv == 1)) &&
						((app.item_use_mode == 1) || ((app.selUse != 0) && (app.item_use_mode == 2))))
					{
						// Any nonzero max_use_flg, 2 included, goes back to 1 when the item is
						// used.
						if (app.max_use_flg != 0)
						{
							app.max_use_flg = 1;
						}
						// With max_use_mode set, each effect loop below runs once per copy held,
						// the count read from scr_flg at 720 plus the item id. Otherwise num stays
						// 1.
						if (app.max_use_mode != 0)
						{
							nodia = 1;
							num = app.scr_flg[720 + app.have_item_list[app.itemIdx]];
						}
						// okcnt drops to 0 on any refusal. addcnt counts targets changed in one
						// pass. usedcnt counts passes that changed something, and so the copies
						// consumed. usecnt marks success; without it the cancel sound plays
						// further down.
						int okcnt = 1;
						int addcnt = 0;
						int mem_addval100 = 0;
						int usecnt = 0;
						int usedcnt = 0;
						app.joy_wait = 3;
						// Column 0 of the item row is a set of effect bits. Only items with bit
						// KEY_DIR_2 take effect here; column 2 holds the effect value that selects
						// the branch below.
						sbyte effectAll = (sbyte)item_dat_tbl[app.have_item_list[app.itemIdx]][0];
						if (app.item_use_mode != 4)
						{
							if ((effectAll & KEY_DIR_2) != 0)
							{
								int val = item_dat_tbl[app.have_item_list[app.itemIdx]][2];
								int[] val2 = new int[2];
								int mhp = 100;
								int v2 = 0;
								int i2;
								short h;
								short max = 1;
								// index starts as the character in the selected row; the stat
								// branches below work on it.
								index = app.scr_hensu[1211 + app.selUse];
								// Values 1 to 8 heal. Values 6 to 8 loop over leader_num_get rows,
								// taking row i each time unless that count is 1; lower values heal
								// only the selected row.
								if (val <= 8)
								{
									if (val >= 6)
									{
										max = (short)leader_num_get(app);
									}
									for (num2 = 0; num2 < num; num2++)
									{
										addcnt = 0;
										for (i = 0; i < max; i++)
										{
											if (max > 1)
											{
												w = i;
											}
											else
											{
												w = app.selUse;
											}
											// Example of the split: entry 300 gives 150 to each
											// half. A character with 80 below its cap
											// (chr_para_get field 8 minus the current value) gets
											// val2[0] = 80, and the other 70 moves to val2[1],
											// making it 220.
											val2[0] = val2[1] = item_heal_hp_add_tbl[val - 1] / 2;
											// This loop runs only for i2 = 0, so the split only
											// trims val2[0] down to the room left below the cap.
											for (i2 = 0; i2 < 1; i2++)
											{
												index = app.scr_hensu[1211 + w + (i2 * 4)];
												if (index != -1)
												{
													if (val2[i2] > chr_para_get(app, index, 8) - sint_get2(app, app.scr_hensu, 555 + index, 1276 + index))
													{
														if (i2 == 0)
														{
															val2[1] += val2[0] - (chr_para_get(app, index, 8) - sint_get2(app, app.scr_hensu, 555 + index, 1276 + index));
															val2[0] = chr_para_get(app, index, 8) - sint_get2(app, app.scr_hensu, 555 + index, 1276 + index);
														}
														else
														{
															val2[0] += val2[1] - (chr_para_get(app, index, 8) - sint_get2(app, app.scr_hensu, 555 + index, 1276 + index));
															val2[1] = chr_para_get(app, index, 8) - sint_get2(app, app.scr_hensu, 555 + index, 1276 + index);
														}
													}
												}
												else
												{
													val2[1] = val2[0] = item_heal_hp_add_tbl[val - 1];
												}
											}
											// A target whose current value is 0 or below, or
											// already at the cap, is not healed and clears okcnt.
											// A heal adds the amount and clamps to the cap. The
											// KEY_DIR_4 sound plays once per use, however many
											// targets are healed.
											for (i2 = 0; i2 < 1; i2++)
											{
												index = app.scr_hensu[1211 + w + (i2 * 4)];
												if (index < 0)
												{
													continue;
												}
												mtn = chr_para_get(app, index, 8);
												if (sint_get2(app, app.scr_hensu, 555 + index, 1276 + index) < mtn)
												{
													if (sint_get2(app, app.scr_hensu, 555 + index, 1276 + index) > 0)
													{
														sint_add2(app, app.scr_hensu, 555 + index, 1276 + index, val2[i2]);
														if (sint_get2(app, app.scr_hensu, 555 + index, 1276 + index) > mtn)
														{
															sint_set2(app, app.scr_hensu, 555 + index, 1276 + index, mtn);
														}
														app.cptDrw |= 2;
														if (use_sound == 0)
														{
															snd_req_sub(app, KEY_DIR_4, 1);
															use_sound = 1;
														}
														usecnt = 1;
														addcnt++;
													}
													else
													{
														okcnt = 0;
													}
												}
												else
												{
													okcnt = 0;
												}
											}
										}
										// With several copies, a pass that healed nobody ends the
										// loop, so the remaining copies are kept; usedcnt is later
										// passed on through item_chk_cnt.
										if (addcnt != 0)
										{
											usedcnt++;
										}
										else if (num > 1)
										{
											break;
										}
									}
									// When no pass healed anyone, dialog no276 is shown and the
									// item is not counted as used by any pass.
									if (usedcnt == 0)
									{
										app.dialogFlg = 2;
										dialog(app, GTEXT.TEXT.no276);
									}
								}
								else if (val == KEY_DIR_28)
								{
									// This effect works only while scr_hensu[4308] is 0. Otherwise
									// dialogFlg is set without a dialog, and usecnt stays 0, so
									// the cancel sound plays.
									app.dialogFlg = 2;
									if (app.scr_hensu[4308] == 0)
									{
										drop_item_use_time_save(app);
										snd_req_sub(app, KEY_DIR_18, 1);
										usecnt = 1;
										dialog(app, GTEXT.TEXT.no277);
									}
								}
								else if (val == KEY_DIR_24)
								{
									// Sets scr_hensu[1255] to 400, doubled to 800 when column 1 of
									// the item is 1, and closes the whole menu in this same call
									// through scr_hensu[254] and [251]. Column 1 is also stored in
									// encount_off_mode. okcnt stays 1, so one copy is consumed.
									app.scr_hensu[1256] = 0;
									app.scr_hensu[1255] = 100;
									app.scr_hensu[1255] *= 4;
									if (item_dat_tbl[app.have_item_list[app.itemIdx]][1] == 1)
									{
										app.scr_hensu[1255] *= 2;
									}
									snd_req_sub(app, KEY_DIR_18, 1);
									usecnt = 1;
									app.scr_hensu[254] = KEY_DIR_23;
									app.scr_hensu[251] = 1;
									app.map_rewrite_flg = 1;
									app.mnuFlg = 0;
									app.scr_hensu[258] = 0;
									app.sftKeyChg = 0;
									app.sftKeyChg2 = 0;
									app.not_flip_cnt = 2;
									app.encount_off_mode = (byte)item_dat_tbl[app.have_item_list[app.itemIdx]][1];
									kill_menu_ret_all(app);
									shared_data.key_spr_not_draw = 0;
									menuTopObjRelease(app);
									analytics_send_idx(app, 66, 1);
								}
								else if ((val >= KEY_DIR_17 && val < KEY_DIR_24) ||
									val == 71 || val == 74 || val == 75)
								{
									// This group covers values from KEY_DIR_17 to below
									// KEY_DIR_24, plus 71, 74 and 75. The target's current value
									// from sint_get2 must be above 0.
									if (sint_get2(app, app.scr_hensu, 555 + index, 1276 + index) > 0)
									{
										// mtn is the stat ceiling: 999 by default, 99999 for
										// KEY_DIR_17, and 9999 for KEY_DIR_18. cc counts stats
										// already at the ceiling and chooses the refusal text.
										mtn = 999;
										if (val == KEY_DIR_17)
										{
											mtn = 99999;
										}
										else if (val == KEY_DIR_18)
										{
											mtn = 9999;
										}
										cc = 0;
										// 74 raises up to two of stats 2 to 5, and 75 raises stat
										// 0. Column 1 of the item chooses the step h.
										if (val == 74 || val == 75)
										{
											int[] upval = new int[6];
											bool[] fnd = new bool[4];
											int aLen = 0;
											int nd = 0;
											if (item_dat_tbl[app.have_item_list[app.itemIdx]][1] == 0)
											{
												h = KEY_DIR_SC_UP;
											}
											else
											{
												h = KEY_DIR_11;
											}
											for (num2 = 0; num2 < num; num2++)
											{
												addcnt = 0;
												if (val == 74)
												{
													// Each pass counts stats below the ceiling in am and
													// those at it in cc, and clears fnd.
													nd = 0;
													int am = 0;
													for (i = 0; i < 4; i++)
													{
														if (get_stat(app, index, 2 + i, 2) < mtn)
														{
															nd = 1;
															am++;
														}
														else
														{
															if (get_stat(app, index, 2 + i, 2) >= mtn)
															{
																cc++;
															}
														}
														fnd[i] = false;
													}
													if (nd != 0)
													{
														// At most two stats are picked. A random pick that
														// is at the ceiling or already marked undoes the i
														// step and draws again, until am distinct stats
														// below the ceiling are marked.
														if (am > 2)
														{
															am = 2;
														}
														for (i = 0; i < am; i++)
														{
															int afind = (srnd(app) % 4);
															if ((get_stat(app, index, 2 + afind, 2) < mtn) && fnd[afind] == false)
															{
																fnd[afind] = true;
															}
															else
															{
																i--;
															}
														}
														for (i = 0; i < 4; i++)
														{
															if (fnd[i] == true)
															{
																v2 = get_stat(app, index, 2 + i, 2);
																if (v2 < mtn)
																{
																	stat_add_set(app, index, 2 + i, h, 1);
																	addcnt++;
																	// upval holds the total raise per stat across all
																	// passes, for the result text.
																	upval[2 + i] += h;
																}
															}
														}
													}
												}
												else
												{
													// 75 replaces h with KEY_DIR_ANA_ALL or 100
													// according to column 1. After a raise, the current
													// value is set to the new chr_para_get field 8.
													if (item_dat_tbl[app.have_item_list[app.itemIdx]][1] == 0)
													{
														h = KEY_DIR_ANA_ALL;
													}
													else
													{
														h = 100;
													}
													nd = 0;
													fnd[0] = fnd[1] = false;
													if (get_stat(app, index, 0, 2) < 99999)
													{
														nd = 1;
														fnd[0] = true;
													}
													else if (get_stat(app, index, 0, 2) >= 99999)
													{
														cc++;
													}
													// At the ceiling both checks add to cc, so a single
													// refused pass leaves cc at 2, which the 75 refusal
													// test below reads as fully raised.
													if (!fnd[0])
													{
														cc++;
													}
													if (nd != 0 && get_stat(app, index, 0, 2) < 99999 && fnd[0] == true)
													{
														stat_add_set(app, index, 0, h, 1);
														addcnt++;
														upval[0] += h;
														sint_set2(app, app.scr_hensu, 555 + index, 1276 + index, chr_para_get(app, index, 8));
													}
												}
												if (addcnt != 0)
												{
													usedcnt++;
													aLen += h;
												}
												else if (num > 1)
												{
													break;
												}
											}
											// The refusal texts: no278 while some stat was still
											// below the ceiling (cc under 4 for 74, under 2 for
											// 75); otherwise no279 as sub text with no280 or
											// no281.
											app.dialogFlg = 2;
											if (usedcnt == 0)
											{
												okcnt = 0;
												if ( ( ( val == 74 ) && ( cc < 4 ) ) ||
													( ( val == 75 ) && ( cc < 2 ) ))
												{
													dialog(app, GTEXT.TEXT.no278);
												}
												else
												{
													app.diaSubStr = GTEXT.TEXT.no279;
													if (val == 74)
													{
														dialog(app, GTEXT.TEXT.no280);
													}
													else
													{
														dialog(app, GTEXT.TEXT.no281);
													}
												}
											}
											else
											{
												string s = string.Empty;
												snd_req_sub(app, KEY_DIR_18, 1);
												usecnt = 1;
												app.cptDrw |= 2;
												szStr = string.Empty;
												// For 74 the first two raised stats go into szStr
												// and any later ones into s, joined with no289 or
												// no292. Each pass raises at most two, but upval
												// sums all passes, so several copies can list more.
												// Fewer than three closes szStr with no294;
												// otherwise s ends with no295.
												if (val == 74)
												{
													string[] pszStr = new string[] { GTEXT.TEXT.no284, GTEXT.TEXT.no285, GTEXT.TEXT.no286, GTEXT.TEXT.no287 };
													cc = 0;
													for (i = 0; i < 4; i++)
													{
														if (upval[2 + i] != 0)
														{
															if (cc < 2)
															{
																if (szStr != string.Empty)
																{
																	szStr += GTEXT.TEXT.no289;
																}
																szStr += pszStr[i] + GTEXT.TEXT.no290 + upval[2 + i];
															}
															else
															{
																if (s != string.Empty)
																{
																	s += GTEXT.TEXT.no292;
																}
																s += pszStr[i] + GTEXT.TEXT.no293 + upval[2 + i];
															}
															cc++;

														}
													}
													if (cc < 3)
													{
														szStr += GTEXT.TEXT.no294;
													}
													else
													{
														s += GTEXT.TEXT.no295;
													}
												}
												else
												{
													string[] pszStr = new string[] { GTEXT.TEXT.no296 };
													for (i = 0; i < 1; i++)
													{
														if (upval[i] != 0)
														{
															if (szStr != string.Empty)
															{
																szStr += ", ";
															}
															szStr += pszStr[i] + " " + upval[i];
														}
													}
													szStr += GTEXT.TEXT.no300;
												}
												// s becomes the sub text. If the copies used empty
												// the stock, the emptied-item text goes into
												// dia_sub_str[0] when s is in use, or into diaSubStr
												// when it is not.
												app.diaSubStr = s;
												if (get_have_item_num(app, app.use_item_num, 0) - usedcnt <= 0)
												{
													if (s != string.Empty)
													{
														app.dia_sub_str[0] = string.Format(GTEXT.TEXT.no302, item_nam_tbl[app.use_item_num]);
													}
													else
													{
														app.diaSubStr = string.Format(GTEXT.TEXT.no303, item_nam_tbl[app.use_item_num]);
													}
												}
												dialog(app, szStr);
											}
										}
										else if (val == KEY_DIR_23 || val == 71)
										{
											// KEY_DIR_23 raises each of stats 2 to 5 below the
											// ceiling by 2, or by 5 when column 1 is nonzero. 71
											// resets h to 10 or KEY_DIR_6 and raises stats 0 and
											// 1, each only below its own limit of 99999 or 9999.
											// useCnt adds h for each pass that changed anything,
											// so two copies at 2 show 4.
											int useCnt = 0, useCnt2 = 0;
											if (item_dat_tbl[app.have_item_list[app.itemIdx]][1] == 0)
											{
												h = 2;
											}
											else
											{
												h = 5;
											}
											for (num2 = 0; num2 < num; num2++)
											{
												addcnt = 0;
												if (val == KEY_DIR_23)
												{
													useCnt2 = 0;
													for (i = 0; i < 4; i++)
													{
														if (get_stat(app, index, 2 + i, 2) < mtn)
														{
															useCnt2 = 1;
														}
														else if (get_stat(app, index, 2 + i, 2) >= mtn)
														{
															cc++;
														}
													}
													if (useCnt2 != 0)
													{
														for (i = 0; i < 4; i++)
														{
															v2 = get_stat(app, index, 2 + i, 2);
															if (v2 < mtn)
															{
																stat_add_set(app, index, 2 + i, h, 1);
																addcnt++;
															}
														}
													}
												}
												else
												{
													if (item_dat_tbl[app.have_item_list[app.itemIdx]][1] == 0)
													{
														h = 10;
													}
													else
													{
														h = KEY_DIR_6;
													}
													useCnt2 = 0;
													if (get_stat(app, index, 0, 2) < 99999)
													{
														useCnt2 = 1;
													}
													else if (get_stat(app, index, 0, 2) >= 99999)
													{
														cc++;
													}
													if (get_stat(app, index, 1, 2) < 9999)
													{
														useCnt2 = 1;
													}
													else if (get_stat(app, index, 1, 2) >= 9999)
													{
														cc++;
													}
													if (useCnt2 != 0)
													{
														if (get_stat(app, index, 0, 2) < 99999)
														{
															stat_add_set(app, index, 0, h, 1);
															addcnt++;
														}
														if (get_stat(app, index, 1, 2) < 9999)
														{
															stat_add_set(app, index, 1, h, 1);
															addcnt++;
														}
													}
												}
												if (addcnt != 0)
												{
													usedcnt++;
													useCnt += h;
												}
												else if (num > 1)
												{
													break;
												}
											}
											// Refusal here follows the same rule as 74 and 75:
											// no304 while some stat was still below its limit,
											// otherwise no305 with no306 or no307.
											app.dialogFlg = 2;
											if (usedcnt == 0)
											{
												okcnt = 0;
												if ( ( ( val == KEY_DIR_23 ) && ( cc < 4 ) ) ||
													( ( val == 71 ) && ( cc < 2 ) ) )
												{
													dialog(app, GTEXT.TEXT.no304);
												}
												else
												{
													app.diaSubStr = GTEXT.TEXT.no305;
													if (val == KEY_DIR_23)
													{
														dialog(app, GTEXT.TEXT.no306);
													}
													else
													{
														dialog(app, GTEXT.TEXT.no307);
													}
												}
											}
											else
											{
												snd_req_sub(app, KEY_DIR_18, 1);
												usecnt = 1;
												app.cptDrw |= 2;
												if (val == KEY_DIR_23)
												{
													szStr = string.Format(GTEXT.TEXT.no308, get_str_large_num(app, useCnt, 1));
												}
												else
												{
													szStr = string.Format(GTEXT.TEXT.no309, get_str_large_num(app, useCnt, 1));
												}
												if (get_have_item_num(app, app.use_item_num, 0) - usedcnt <= 0)
												{
													app.diaSubStr = string.Format(GTEXT.TEXT.no310, item_nam_tbl[app.use_item_num]);
												}
												dialog(app, szStr);
											}
										}
										else
										{
											// Single-stat items. The stat index is val minus
											// KEY_DIR_17, and the same index picks the name from
											// pszStr. Column 1 of 0 gives a fixed step: 10 for
											// KEY_DIR_17, 5 for KEY_DIR_18, otherwise 1. Any other
											// column 1 draws a random step from srnd: % 11 plus
											// KEY_DIR_6, % 4 plus 7, or % 2 plus 2.
											string[] pszStr = new string[] { GTEXT.TEXT.no311, GTEXT.TEXT.no312, GTEXT.TEXT.no313, GTEXT.TEXT.no314, GTEXT.TEXT.no315, GTEXT.TEXT.no316 };
											int upval = 0;
											for (num2 = 0; num2 < num; num2++)
											{
												addcnt = 0;
												mhp = get_stat(app, index, val - KEY_DIR_17, 0);
												v2 = get_stat(app, index, val - KEY_DIR_17, 2);
												if (v2 < mtn)
												{
													if (item_dat_tbl[app.have_item_list[app.itemIdx]][1] == 0)
													{
														h = 1;
														if (val == KEY_DIR_17)
														{
															h = 10;
														}
														else if (val == KEY_DIR_18)
														{
															h = 5;
														}
													}
													else
													{
														h = (short)((srnd(app) % 2) + 2);
														if (val == KEY_DIR_17)
														{
															h = (short)((srnd(app) % 11) + KEY_DIR_6);
														}
														else if (val == KEY_DIR_18)
														{
															h = (short)((srnd(app) % 4) + 7);
														}
													}
													stat_add_set(app, index, val - KEY_DIR_17, h, 1);
													// For KEY_DIR_17 and KEY_DIR_18 the current value is
													// also reset to the new chr_para_get field 8 after
													// the raise.
													if (val == KEY_DIR_17 || val == KEY_DIR_18)
													{
														sint_set2(app, app.scr_hensu, 555 + index, 1276 + index, chr_para_get(app, index, 8));
													}
													app.cptDrw |= 2;
													if (use_sound == 0)
													{
														snd_req_sub(app, KEY_DIR_18, 1);
														use_sound = 1;
													}
													usecnt = 1;
													addcnt++;
													upval += h;
												}
												else
												{
													okcnt = 0;
													if (v2 >= mtn)
													{
														cc = 1;
													}
												}
												if (addcnt != 0)
												{
													usedcnt++;
												}
												else if (num > 1)
												{
													break;
												}
											}
											app.dialogFlg = 2;
											if (usedcnt == 0)
											{
												// cc is 1 only if a pass found the stat at the
												// ceiling. In that case no318 and the named no319
												// are shown in place of the general no317.
												if (cc == 0)
												{
													dialog(app, GTEXT.TEXT.no317);
												}
												else
												{
													app.diaSubStr = GTEXT.TEXT.no318;
													dialog(app, string.Format(GTEXT.TEXT.no319, pszStr[val - KEY_DIR_17]));
												}
											}
											else
											{
												szStr = string.Format(GTEXT.TEXT.no320, pszStr[val - KEY_DIR_17], get_str_large_num(app, upval, 1));
												if (get_have_item_num(app, app.use_item_num, 0) - usedcnt <= 0)
												{
													app.diaSubStr = string.Format(GTEXT.TEXT.no321, item_nam_tbl[app.use_item_num]);
												}
												dialog(app, szStr);
											}
										}
									}
									else
									{
										// A target whose current value is 0 or below cannot take
										// any stat item; no322 is shown and nothing is consumed.
										okcnt = 0;
										app.dialogFlg = 2;
										dialog(app, GTEXT.TEXT.no322);
									}
								}
								else if (val == KEY_DIR_26)
								{
									// Closes the menu through scr_hensu[254] set to KEY_DIR_19. If
									// map_escape_tbl's first column for map scr_hensu[421] is
									// negative, scr_hensu[425] becomes 2 when it was 0. Any
									// nonzero scr_hensu[425] refuses the use and leaves
									// ply_atr_now_eve and bk_talk_id unchanged.
									app.scr_hensu[254] = KEY_DIR_19;
									app.scr_hensu[251] = 1;
									app.map_rewrite_flg = 1;
									app.mnuFlg = 0;
									app.scr_hensu[258] = 0;
									app.sftKeyChg = 0;
									app.sftKeyChg2 = 0;
									app.not_flip_cnt = 2;
									if (map_escape_tbl[app.scr_hensu[421]][0] < 0)
									{
										if (app.scr_hensu[425] == 0)
										{
											app.scr_hensu[425] = 2;
										}
										okcnt = 0;
									}
									app.item_use_mode = 0;
									if (app.scr_hensu[425] == 0)
									{
										app.ply_atr_now_eve = -1;
										app.bk_talk_id = -1;
									}
									else
									{
										okcnt = 0;
									}
									kill_menu_ret_all(app);
									shared_data.key_spr_not_draw = 0;
									menuTopObjRelease(app);
								}
								else if (val == KEY_DIR_27)
								{
									// scr_hensu[1254] gets 10 when map_item_max_get is 0.
									// Otherwise the remaining count is tbx_max minus
									// tbx_open_num_get: if it is positive it goes into
									// code_put_work[0] with KEY_DIR_16, and if not, KEY_DIR_6 is
									// stored. For example, 5 with 3 opened stores 2 and shows
									// no326 with 2.
									cc = 0;
									tbx_max = map_item_max_get(app, app.scr_hensu[421]);
									if (tbx_max == 0)
									{
										app.scr_hensu[1254] = 10;
									}
									else
									{
										cc = tbx_open_num_get(app, app.scr_hensu[460]);
										if ((tbx_max - cc) > 0)
										{
											app.code_put_work[0] = tbx_max - cc;
											app.scr_hensu[1254] = KEY_DIR_16;
										}
										else
										{
											app.scr_hensu[1254] = KEY_DIR_6;
										}
									}
									app.dialogFlg = 2;
									i = 0;
									int found = 0;
									if (app.scr_hensu[1254] == KEY_DIR_26)
									{
										okcnt = 0;
										dialog(app, GTEXT.TEXT.no323);
									}
									else
									{
										if (app.scr_hensu[1254] == KEY_DIR_6)
										{
											found = 3;
										}
										else if (app.scr_hensu[1254] == KEY_DIR_16)
										{
											found = 4;
										}
										// found stays 0 when scr_hensu[1254] is 10, so that case
										// shows no324.
										if (found == 0)
										{
											dialog(app, GTEXT.TEXT.no324);
										}
										else if (found == 3)
										{
											dialog(app, GTEXT.TEXT.no325);
										}
										else if (found == 4)
										{
											dialog(app, string.Format(GTEXT.TEXT.no326, app.code_put_work[0]));
										}
										analytics_send_idx(app, 68, 1);
									}
								}
								else if (val == 62)
								{
									// Sets scr_hensu[1257] to 200 times cel_move_cnt and closes
									// the menu the same way as the KEY_DIR_24 effect, but through
									// KEY_DIR_28.
									app.scr_hensu[1256] = 0;
									app.scr_hensu[1257] = 200;
									app.scr_hensu[1257] *= cel_move_cnt;
									snd_req_sub(app, KEY_DIR_18, 1);
									usecnt = 1;
									app.scr_hensu[254] = KEY_DIR_28;
									app.scr_hensu[251] = 1;
									app.map_rewrite_flg = 1;
									app.mnuFlg = 0;
									app.scr_hensu[258] = 0;
									app.sftKeyChg = 0;
									app.sftKeyChg2 = 0;
									app.not_flip_cnt = 2;
									kill_menu_ret_all(app);
									shared_data.key_spr_not_draw = 0;
									menuTopObjRelease(app);
									analytics_send_idx(app, 67, 1);
								}
							}
							else
							{
								// An item without bit KEY_DIR_2 in column 0 is refused with no327.
								okcnt = 0;
								app.dialogFlg = 2;
								dialog(app, GTEXT.TEXT.no327);
							}
						}
						else if (app.selUse != 0)
						{
							okcnt = 0;
						}
						// Every use that did not succeed ends with the KEY_DIR_10 sound.
						if (usecnt == 0)
						{
							snd_req_sub(app, KEY_DIR_10, 1);
						}
						// Success means okcnt is still 1, or something was added or consumed. The
						// branches that close the menu never clear okcnt, so they pass here too.
						// item_chk_cnt is only set when usedcnt is above 0.
						if (okcnt != 0 || addcnt > 0 || usedcnt > 0)
						{
							if (((effectAll & KEY_DIR_18) == 0) || ((effectAll & USER_KEY_BUTTON_MAX) != 0))
							{
								if (usedcnt > 0)
								{
									app.item_chk_cnt = usedcnt;
								}
								item_chk(app, app.have_item_list[app.itemIdx], 0);
								item_reset(app, 4, 2, 1);
								// When the last copy is gone (held count read with mode 1 for
								// KEY_DIR_6 items, mode 0 otherwise), use_item_wait_cnt is set to
								// KEY_DIR_6 to start the wait state above, but only while the menu
								// is open and no dialog is pending.
								if ((item_dat_tbl[app.use_item_num][0] != KEY_DIR_6 && get_have_item_num(app, app.use_item_num, 0) == 0) ||
									( ( item_dat_tbl[app.use_item_num][0] == KEY_DIR_6 ) && ( get_have_item_num(app, app.use_item_num, 1) == 0 ) ) )
								{
									if ((mem_addval100 == 0) && (app.mnuFlg != 0) && (app.dialogFlg == 0))
									{
										app.use_item_wait_cnt = KEY_DIR_6;
									}
									app.sftKeyChg2 = 0;
								}
							}
							else
							{
								app.dialogFlg = 2;
								dialog(app, GTEXT.TEXT.no328);
							}
						}
						if (app.dialogFlg != 0)
						{
							app.not_flip_cnt = 1;
						}
					}
					else if ((alv >= 2) || ((app.max_use_flg == 2) && ((app.joyOldOffTrg & _KEY_DIR_SOFT1) == 0)))
					{
						// Touch alv 2 chooses max_use_mode 0 and alv 3 chooses 1. Reached only
						// because max_use_flg is 2, the press does nothing.
						if (alv == 2)
						{
							snd_req_sub(app, KEY_DIR_10, 1);
							app.max_use_mode = 0;
						}
						else if (alv == 3)
						{
							snd_req_sub(app, KEY_DIR_10, 1);
							app.max_use_mode = 1;
						}
					}
					else
					{
						// Cancel clears the pending use. With 0x10000000 clear, the 0x80 item
						// screen closes; otherwise only the 0x10000000 layer is removed and 0x80
						// stays.
						snd_req_sub(app, KEY_DIR_10, 1);
						app.use_item_num = -1;
						app.use_item_chr = -1;
						app.item_use_mode = 0;
						if ((app.mnuFlg & 0x10000000) == 0)
						{
							app.mnuFlg &= ~0x00000080;
							app.sftKeyChg2 = 0;
						}
						else
						{
							app.mnuFlg &= ~0x10000000;
						}
						efe_all_reset(0, 0);
						sel_ctrl_init(app, 1, app.selGrp, 5);
						app.sub_cock_draw_cancel_flg = 0;
					}
					if (nodiacnt == 0)
					{
						app.cptDrw |= 2;
					}
				}
				else if ( ( app.max_use_flg == 2 ) && ( ( app.joyTrg & 0xC0L ) != 0L ))
				{
					// While max_use_flg is 2, a 0xC0 key toggles max_use_mode between 0 and 1.
					snd_req_sub(app, KEY_DIR_9, 1);
					app.max_use_mode = (sbyte)((app.max_use_mode + 1) & 1);
				}
				else
				{
					// Otherwise the cursor moves, but not while max_use_flg is 2. A 0x9 press that
					// leaves selUse unchanged flips max_use_flg with (~flag & 3): 1 becomes 2 and
					// 2 becomes 1.
					i = app.selUse;
					if (app.max_use_flg != 2)
					{
						app.selUse = sel_ctrl(app);
					}
					if ((i == app.selUse) && (app.max_use_flg >= 1) && ((app.joyTrg & 0x9L) != 0))
					{
						snd_req_sub(app, KEY_DIR_9, 1);
						app.max_use_flg = (sbyte)(~app.max_use_flg & 3);
					}
				}
			}
		}
		else if ((app.mnuFlg & 0x00002000) != 0)
		{
			// Magic
			if (app.use_item_wait_cnt != 0)
			{
				// The same exhausted wait as for items, but on joyTrg bits 0x8500. It returns to
				// the skill list among use_zoku_max rows and, when selMnu is nonzero, to character
				// selection.
				if (app.use_item_wait_cnt > KEY_DIR_1)
				{
					app.use_item_wait_cnt--;
				}
				if ((app.use_item_wait_cnt <= KEY_DIR_1) && (( app.joyTrg & 0x00008500L ) != 0))
				{
					if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
					{
						snd_req_sub(app, KEY_DIR_10, 1);
					}
					else
					{
						snd_req_sub(app, KEY_DIR_10, 1);
					}
					app.use_item_wait_cnt = 0;
					app.use_item_chr = -1;
					app.use_item_num = -1;
					app.item_use_mode = 0;
					app.mnuFlg &= ~0x00002000;
					efe_all_reset(0, 0);
					sel_ctrl_init(app, 1, app.selGrp, app.use_zoku_max);
					if (app.selMnu != 0)
					{
						app.show_chr_sel = 1;
						app.sub_cock_draw_cancel_flg = 0;
					}
				}
			}
			else
			{
				int usecnt = 0;
				alv = 0;
				// Touching a target row in 0xFC000 with no 0x500 press sets alv 1 for an immediate
				// cast. In mode 5 the sub cursor is also reset onto the new row.
				if ( ( ( app.joyTrg & 0x00000500L ) == 0L ) &&
					( ( app.joyTrg & 0xFC000L ) != 0L ) )
				{
					i = get_sc_key_idx(app.joyTrg & 0xFC000L);
					if (app.selUse != i)
					{
						app.selUse = i;
						if (app.item_use_mode == 5)
						{
							sel_ctrl_sub_init(app, 1, app.selUse, app.player_max, 1, 1);
							alv = 1;
						}
						else
						{
							alv = 1;
						}
					}
					else
					{
						alv = 1;
					}
				}
				if ( ( ( app.joyTrg & 0x00000500L ) != 0L ) || (alv != 0))
				{
					if ( ( ( app.joyTrg & _KEY_DIR_SELECT ) != 0L ) || ( alv != 0 ) )
					{
						// Casting happens only in mode 5, or in mode 6 with a row other than 0.
						if ((app.item_use_mode == 5) || ((app.selUse != 0) && (app.item_use_mode == 6)))
						{
							int mpival = 0;
							int maxhp;
							int mpimem;
							int ec;
							int chrvv;
							int mpabval;
							int mpacud;
							app.joy_wait = 3;

							// The caster is the character in row show_chr, and the skill id is the
							// list entry at itemIdx. Columns 2, 8 and 9 of its table row give the
							// kind and two ability codes; the cost comes from ace_shouhi_sp_get.
							chrvv = app.scr_hensu[1211 + app.show_chr];
							mpimem = app.have_item_list[app.itemIdx];
							ec = skill_data_tbl[mpimem][2];
							mpabval = skill_data_tbl[mpimem][8];
							mpacud = skill_data_tbl[mpimem][9];
							mpival = ace_shouhi_sp_get(app, btl_tidx_get(app, chrvv), skill_data_tbl[mpimem][0], mpimem);
							// The heal amount comes from heal_hp_damage_get, given the sum of
							// three scr_hensu values for use_item_chr.
							int cur_heal_hp = heal_hp_damage_get(
												app,
												( app.scr_hensu[659 + app.use_item_chr] +
													app.scr_hensu[747 + app.use_item_chr] + 
													app.scr_hensu[1121 + app.use_item_chr]),
												mpimem,
												btl_tidx_get(app, chrvv),
												0
											);
							short max = 1;
							// Kind 10, or ability 133 in either column, targets the selected row
							// alone when column 3 is 0, or every party row otherwise. Any other
							// skill runs one pass on row 0.
							if ((ec == 10) || (mpabval == 133) || (mpacud == 133))
							{
								if (skill_data_tbl[mpimem][3] == 0)
								{
									w = app.selUse;
									max = (short)(w + 1);
								}
								else
								{
									w = 0;
									max = app.player_max;
								}
							}
							else
							{
								w = 0;
								max = 1;
							}
							int item_use_cnt2 = 0;
							index2 = 0;
							for (alv = w; alv < max; alv++)
							{
								index2 = app.scr_hensu[1211 + alv];
								// Ability KEY_DIR_5 in either column keeps only bit 0x4000 of the
								// character's status word, so the 0x3E00 bits are cleared; it
								// counts as a use when any of them were set. It also blocks the
								// heal below.
								if ((mpabval == KEY_DIR_5) || (mpacud == KEY_DIR_5))
								{
									if ((app.scr_hensu[1201 + index2] & 0x3E00) != 0)
									{
										app.scr_hensu[1201 + index2] &= (short)0x4000;
										item_use_cnt2++;
									}
								}
								if ((ec == 10) && (cur_heal_hp > 0))
								{
									if ((mpabval != KEY_DIR_5) && (mpacud != KEY_DIR_5))
									{
										// The same split as the item heal, with maxhp capped at
										// 99999: only npval[0] is applied, and targets at or below
										// 0 or at the cap are skipped.
										int[] npval = new int[2];
										npval[0] = npval[1] = cur_heal_hp / 2;
										for (i = 0; i < 1; i++)
										{
											int no_add = app.scr_hensu[1211 + alv + (i * 4)];
											if (no_add != -1)
											{
												if (npval[i] > (chr_para_get(app, no_add, 8) - sint_get2(app, app.scr_hensu, 555 + no_add, 1276 + no_add)))
												{
													if (i == 0)
													{
														npval[1] += npval[0] - (chr_para_get(app, no_add, 8) - sint_get2(app, app.scr_hensu, 555 + no_add, 1276 + no_add));
														npval[0] = chr_para_get(app, no_add, 8) - sint_get2(app, app.scr_hensu, 555 + no_add, 1276 + no_add);
													}
													else
													{
														npval[0] += npval[1] - (chr_para_get(app, no_add, 8) - sint_get2(app, app.scr_hensu, 555 + no_add, 1276 + no_add));
														npval[1] = chr_para_get(app, no_add, 8) - sint_get2(app, app.scr_hensu, 555 + no_add, 1276 + no_add);
													}
												}
											}
											else
											{
												npval[0] = npval[1] = cur_heal_hp;
											}
										}
										for (i = 0; i < 1; i++)
										{
											int no_add = app.scr_hensu[1211 + alv + (i * 4)];
											if ((no_add == -1) || (sint_get2(app, app.scr_hensu, 555 + no_add, 1276 + no_add) <= 0))
											{
												continue;
											}
											maxhp = chr_para_get(app, no_add, 8);
											if (maxhp > 99999)
											{
												maxhp = 99999;
											}
											if (sint_get2(app, app.scr_hensu, 555 + no_add, 1276 + no_add) < maxhp)
											{
												sint_add2(app, app.scr_hensu, 555 + no_add, 1276 + no_add, npval[i]);
												if (sint_get2(app, app.scr_hensu, 555 + no_add, 1276 + no_add) > maxhp)
												{
													sint_set2(app, app.scr_hensu, 555 + no_add, 1276 + no_add, maxhp);
												}
												item_use_cnt2++;
											}
										}
									}
								}
							}
							app.cptDrw |= 2;
							// If no target changed, the text is no329 when ability 133 or
							// KEY_DIR_5 met a zero heal, otherwise no330, followed by the cancel
							// sound.
							if (item_use_cnt2 == 0)
							{
								if ( ( ( mpabval == 133 ) || ( mpabval == KEY_DIR_5 ) ) && ( cur_heal_hp == 0 ) )
								{
									app.dialogFlg = 2;
									dialog(app, GTEXT.TEXT.no329);
								}
								else
								{
									app.dialogFlg = 2;
									dialog(app, GTEXT.TEXT.no330);
								}
								snd_req_sub(app, KEY_DIR_10, 1);
							}
							else
							{
								// A cast takes the cost from scr_hensu[571 + caster] and adds
								// skill experience. If what remains is below one more cast, the
								// exhausted wait starts, but only while the menu is open and no
								// dialog is pending.
								snd_req_sub(app, KEY_DIR_4, 1);
								Update_Counter(app, 1262, 1);
								app.use_item_wait_cnt = 0;
								app.scr_hensu[571 + chrvv] = (short)(app.scr_hensu[571 + chrvv] - mpival);
								bskill_exp_add(app, btl_tidx_get(app, chrvv), mpimem);
								if (((app.scr_hensu[571 + chrvv] < mpival) && (usecnt == 0)) && (app.mnuFlg != 0) && (app.dialogFlg == 0))
								{
									app.use_item_wait_cnt = KEY_DIR_6;
								}
							}
							if (app.dialogFlg != 0)
							{
								app.not_flip_cnt = 1;
							}
						}
					}
					// A soft-key release, or landing on row 0 in mode 6, leaves targeting back to
					// the list. This can run in the same call as a cast.
					if (((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0) ||
						((app.selUse == 0) && (app.item_use_mode == 6))
						)
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						app.mnuFlg &= ~0x00002000;
						app.item_use_mode = 0;
						efe_all_reset(0, 0);
						sel_ctrl_init(app, 1, app.selGrp, app.use_zoku_max);
						if (app.selMnu != 0)
						{
							app.show_chr_sel = 1;
							app.sub_cock_draw_cancel_flg = 0;
						}
					}
					app.cptDrw |= 2;
				}
				else
				{
					app.selUse = sel_ctrl(app);
				}
			}
		}
		else if ((app.mnuFlg & KEY_DIR_2) != 0)
		{
			// An open submenu is redrawn on every call. A back request, from the soft key or
			// menu_ret_req_flg, closes only when not blocked and the menu has stopped sliding.
			app.cptDrw |= 2;
			if (((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0) || (menu_ret_req_flg != 0))
			{
				if ((menu_ret_cancel_flg == 0) && (app.menu_pos_spd_x == 0))
				{
					menu_ret_req_flg = 0;
					if ((app.mnuFlg & USER_KEY_BUTTON_MAX) != 0)
					{
						snd_req_sub(app, KEY_DIR_10, 1);
						app.mnuFlg &= ~0x00000040;
						if (app.gamPha == KEY_DIR_20)
						{
							app.battle_flg = true;
						}
					}
					else
					{
						if (app.gamPha == 10)
						{
							app.cptDrw |= 0x00000008;
						}
						// menu_exec(app, 2) handles leaving the submenu; the follow-up depends on
						// flags and runs only while delegate_idx is 0. A shop jump or review
						// copies selEqu, selUse and selSubMnu back to selSys, selGrp and selAsk
						// for the shop cursor. A shortcut save or shop entry closes on the next
						// call through menu_act_time 1. Otherwise the top-list cursor is rebuilt.
						menu_exec(app, 2);
						if (menu_ret_snd_cancel_flg == 0)
						{
							snd_req_sub(app, KEY_DIR_10, 1);
						}
						else
						{
							menu_ret_snd_cancel_flg = 0;
						}
						if (delegate_idx == 0)
						{
							if (((app.kakin_jump_flg != 0) || (app.review_flg != 0)))
							{
								app.sftKeyChg = 3;
								app.sftKeyChg2 = 0;
								app.review_flg = 0;
								app.kakin_jump_flg = 0;
								app.map_rewrite_flg = 1;
								app.mnuFlg = 0;
								app.cptDrw &= ~0x00000020;
								app.scr_hensu[258] = 0;
								app.joyOldOffTrg &= ~(long)0x00000100;
								app.selSys = app.selEqu;
								app.selGrp = app.selUse;
								app.selAsk = app.selSubMnu;
								kakin_sel_ctrl_init(app, app.selGrp);
							}
							else if (app.scut_save_flg != 0)
							{
								app.scut_save_flg = 0;
								app.menu_act_time = 1;
								app.not_flip_cnt = 1;
							}
							else if (app.scut_kakin_shop_flg != 0)
							{
								app.scut_kakin_shop_flg = 0;
								app.menu_act_time = 1;
								app.not_flip_cnt = 1;
							}
							else
							{
								// Back on the top list: its cursor again.
								sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
								app.mnuFlg &= ~0x00000010;
								app.map_rewrite_flg = 1;
								app.sftKeyChg2 = 0;
							}
						}
					}
				}
				else
				{
					// A blocked or sliding back request still passes input on through menu_exec
					// with 0.
					menu_exec(app, 0);
				}
			}
			else
			{
				menu_exec(app, 0);
			}
		}
		else
		{
			// The soft key first leaves character selection back to the top cursor; on the plain
			// list it starts the six-call close.
			if ((app.joyOldOffTrg & _KEY_DIR_SOFT1) != 0)
			{
				snd_req_sub(app, KEY_DIR_10, 1);
				if (app.show_chr_sel != 0)
				{
					app.show_chr_sel = 0;
					sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
					app.sftKeyChg2 = 0;
				}
				else
				{
					app.menu_act_time = 6;
					app.not_flip_cnt = 2;
				}
			}
			else if (( ( app.joyOldOffTrg & _KEY_DIR_SELECT ) != 0 ) || ( ( ( ( app.joyOldOffTrg & 0x3FFFC000L ) != 0 ) || ( ( app.joyOldOffTrg & 0x9800000000L ) != 0 ) ) && ( app.menu_act_time == 0 )))
			{
				// Select, or a touch in 0x3FFFC000 or 0x9800000000 while no close is running, can
				// open something; newgs records what the touch meant.
				int slk;
				int newgs = 0;
				int locked = 0;
				if ((app.show_chr_sel == 0) && ((app.joyOldOffTrg & _KEY_DIR_SELECT) == 0))
				{
					if ((app.joyOldOffTrg & _KEY_DIR_25) != 0)
					{
						newgs = 2;
					}
					else if ((app.joyOldOffTrg & _KEY_DIR_21) != 0)
					{
						newgs = 3;
					}
					else if ((app.joyOldOffTrg & _KEY_DIR_22) != 0)
					{
						newgs = 4;
					}
					else
					{
						// A plain top-list touch moves the cursor to the touched entry and clears
						// the share and leader-change focus. newgs stays 0, so the entry opens in
						// this same call.
						slk = get_sc_key_idx(app.joyOldOffTrg & _KEY_DIR_NUM);
						twitter_button_flg = 0;
						app.top_change_menu_flg = 0;
						app.trophy_menu_flg = 0;
						if (app.selMnu != slk)
						{
							app.selMnu = slk;
							sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
						}
					}
				}
				else if ((app.show_chr_sel != 0) && ((app.joyOldOffTrg & _KEY_DIR_SELECT) == 0))
				{
					// In character selection, a row touch changes show_chr, and a 0x3FF00000 touch
					// maps to top entry index minus 6 and leaves selection. With touch_mode 0 a
					// change only sets newgs 1, while touching the current entry sets newgs 1 in
					// any mode; a change with touch_mode nonzero opens at once.
					if ((app.joyTrg & 0xFC000L) != 0)
					{
						slk = get_sc_key_idx(app.joyTrg & 0xFC000L);
						if (app.show_chr != slk)
						{
							app.show_chr = (sbyte)slk;
							if (touch_mode == 0)
							{
								snd_req_sub(app, KEY_DIR_9, 1);
								newgs = 1;
							}
						}
					}
					else if ((app.joyOldOffTrg & 0x3FF00000L) != 0)
					{
						slk = get_sc_key_idx(app.joyOldOffTrg & 0x3FF00000L) - 6;
						if (app.selMnu != slk)
						{
							app.selMnu = slk;
							sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
							app.show_chr_sel = 0;
							if (touch_mode == 0)
							{
								newgs = 1;
								snd_req_sub(app, KEY_DIR_9, 1);
							}
						}
						else
						{
							newgs = 1;
						}
					}
				}
				// newgs 1 means the cursor only moved, so nothing opens. 2 is the share button, 3
				// is the leader change and 4 the monster book.
				if ((newgs == 0) || (newgs == 2) || (newgs == 3) || (newgs == 4))
				{
					// menuReset is indexed by selMnu, so its order must match the top list: entry
					// 0 runs menu_stat_init and entry 9 runs menu_kakin_save_init. selMnu has to
					// stay within 0..9.
					Delegate[] menuReset = new Delegate[]
					{
						menu_stat_init,
						menu_sys_init,
						menu_tactics_init,
						menu_rireki_init,
						menu_custom_init,
						menu_memo_init,
						menu_soubi_init,
						menu_customize_init,
						menu_item_init,
						menu_kakin_save_init,
					};
					if ((app.show_chr_sel == 0) && (app.menu_act_time == 0))
					{
						// Share is reached by newgs 2, or by a touch while twitter_button_flg is
						// set; it calls twitter_req.
						if (((twitter_button_flg != 0) && (newgs == 0)) || (newgs == 2))
						{
							snd_req_sub(app, KEY_DIR_10, 1);
							twitter_req(app, 0);
						}
						else if (newgs == 4)
						{
							// This entry sets the submenu bit and runs menu_zukan_init directly,
							// outside menuReset.
							snd_req_sub(app, KEY_DIR_10, 1);
							app.mnuFlg |= KEY_DIR_2;
							menu_zukan_init(app);
						}
						else if ((app.top_change_menu_flg != 0) && (newgs == 0) || (newgs == 3))
						{
							// The leader cycles through the party order: the current leader's
							// position from btl_narabi_idx_get plus one, wrapping to 0 at
							// player_max. With 3 members and the leader at position 2, position 0
							// is chosen. The model in slot 4 and its textures are freed before the
							// new status images are set and a reload is flagged.
							if (app.player_max > 1)
							{
								slk = btl_narabi_idx_get(app, app.scr_hensu[1219]);
								slk++;
								if (slk >= app.player_max)
								{
									slk = 0;
								}
								app.scr_hensu[1219] = (short)app.scr_hensu[430 + slk];
								app.image_ptn[1] = get_ply_ptn(app, app.scr_hensu[1219]);
								if (app.sys_save[KEY_DIR_16] == 0)
								{
									fairy_narabi_reset(app);
								}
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
								menu_stat_img_set(app, app.scr_hensu[1219]);
								app.menu_fbx_load_flg = true;
								snd_req_sub(app, KEY_DIR_10, 1);
							}
						}
						else
						{
							// Entry 9 is locked while shared_data.crack_flg is set, and any entry
							// is locked when main_menu_lock_chk returns 0. A locked entry does
							// nothing, not even a sound.
							if (((app.selMnu == 9) && (shared_data.crack_flg != 0)) || (main_menu_lock_chk(app, app.selMnu) == 0))
							{
								locked = 1;
							}
							if (locked == 0)
							{
								// Opening resets every cursor and pending use so the submenu
								// starts clean, then runs its init delegate.
								snd_req_sub(app, KEY_DIR_10, 1);
								app.cptDrw &= ~0x00000008;
								app.mnuFlg |= KEY_DIR_2;
								app.itemIdxSta = 0;
								app.itemIdx = 0;
								app.show_stat_sel = 0;
								app.show_chr = 0;
								app.selGrp = 0;
								app.selSys = 0;
								app.selCurPos = -1;
								app.selCurSubPos = -1;
								app.item_use_mode = 0;
								app.use_item_num = -1;
								app.use_item_chr = -1;
								app.selEqu = 0;
								app.selUse = 0;
								app.selSubMnu = 0;
								app.sftKeyChg2 = 0;
								if (app.gamPha == 10)
								{
									app.cptDrw |= 0x00000002;
								}
								LoadPlayerModelLayerEnable(app, 1);
								menuReset[app.selMnu](app);
							}
						}
					}
					else if (app.show_chr_sel != 0)
					{
						// From character selection the entry opens without the reset above, so
						// show_chr is kept.
						snd_req_sub(app, KEY_DIR_10, 1);
						app.mnuFlg |= KEY_DIR_2;
						menuReset[app.selMnu](app);
					}
				}
			}
			else if (app.show_chr_sel == 0 && app.menu_act_time == 0)
			{
				// With share focus, 0xC0 keys return to entry 8, or to 9 with 0x40, and 0x8 moves
				// focus to the leader-change button.
				if (twitter_button_flg != 0)
				{
					if ((app.joyCnt & 0xC0L) != 0)
					{
						snd_req_sub(app, KEY_DIR_9, 1);
						app.selMnu = 8;
						if ((app.joyCnt & 0x40L) != 0)
							app.selMnu = 9;
						sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
						twitter_button_flg = 0;
					}
					else if ((app.joyCnt & 0x8L) != 0)
					{
						snd_req_sub(app, KEY_DIR_9, 1);
						twitter_button_flg = 0;
						app.top_change_menu_flg = 1;
					}
				}
				else if (app.top_change_menu_flg != 0)
				{
					// With leader-change focus, 0x1 returns to entry 8 and 0x8 returns to entry 0.
					if ((app.joyCnt & 0x1L) != 0)
					{
						snd_req_sub(app, KEY_DIR_9, 1);
						app.selMnu = 8;
						sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
						app.top_change_menu_flg = 0;
					}
					else if ((app.joyCnt & 0x8L) != 0)
					{
						snd_req_sub(app, KEY_DIR_9, 1);
						app.selMnu = 0;
						sel_ctrl_sub_init(app, 2, app.selMnu, 10, 2, 1);
						app.top_change_menu_flg = 0;
					}
				}
				else
				{
					// Normal movement. Leaving entry 0 with 0x1, or entry 8 with 0x8, focuses the
					// leader-change button. 0x40 from 8 or 0x80 from 9 focuses the share button,
					// if sys_save[0x0048] allows it.
					alv = app.selMnu;
					app.selMnu = sel_ctrl(app);
					if ((alv == 0) && ((app.joyCnt & 0x1L) != 0L) ||
						((alv == 8) && ((app.joyCnt & 0x8L) != 0)))
					{
						app.top_change_menu_flg = 1;
					}
					else
					{
						if ((alv == 8) && ((app.joyCnt & 0x40L) != 0)
							|| ((alv == 9) && ((app.joyCnt & 0x80L) != 0)))
						{
							if (app.sys_save[0x0048] != 0)
							{
								twitter_button_flg = 1;
							}
						}
					}
				}
			}
			else if ((app.show_chr_sel != 0) && ((app.joyCnt & 0xC0L) != 0))
			{
				// While choosing a character, a 0xC0 key moves show_chr with the shared cursor.
				app.show_chr = (sbyte)sel_ctrl(app);
			}
		}
		// In phase 10, with mnuFlg exactly KEY_DIR_18, cptDrw bit 1 is also set.
		if (app.gamPha == 10)
		{
			if (app.mnuFlg == KEY_DIR_18)
			{
				app.cptDrw |= 1;
			}
		}
		// Menu bits are ORed into cptDrw on every call, so clearing a menu bit here never clears a
		// cptDrw bit that is already set.
		app.cptDrw |= app.mnuFlg;
	}
}
