/*
 * Handles one frame of shop input. It reads the joyTrg, joyCnt and joyOldOffTrg bitmasks and
 * writes every result back into app. A state number in app.shop_sel_flg sets what the input does:
 * 0 is browsing the list, the values 1, 2, 4 and 8 are quantity rolls, adding 11 to one of those
 * gives its confirm prompt, KEY_DIR_7 is the leave prompt, and values of KEY_DIR_8 or more are
 * result messages. The cart is the per-row counts in shop_buy_num_list, the running total in
 * shop_all_price and the pending weapon count in shop_buy_all_wepon, and each step that adds or
 * removes items has to keep all three in step. shop_mode picks the balance that is checked and
 * charged: scr_hensu 469 or hen_gold_add, scr_hensu 416, or the kakin_dat functions in mode 8.
 */
using UnityEngine;
public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	int memoPhaseKakinShop = -1;
	/// <summary>
	/// The mode argument is not read in this body. The method has no return value, so callers see
	/// its effects only through app and the shared fields.
	/// </summary>
	private void select_shop_item(gameSystem.GameLib app, int mode)
	{
		int idx;
		int sum;
		int oldCsr;
		// Rows per page. It is used to snap menu_idx_start to page starts, to count pages for the
		// page window, and to place the cursor when focus returns to the list.
		int pageSize = 8;
		int buyUnit;
		int touchSel = 0;
		int lastPageTop;
		int flickRes;
		// Range of soft keys handed to page_window_touch_ctrl. Selling with a non-zero
		// shop_sell_type swaps in the KEY_DIR_2 to KEY_DIR_12 range.
		int pageKeyStart = KEY_DIR_8;
		int pageKeyEnd = KEY_DIR_22;
		if (app.shop_mode == 1)
		{
			if (app.shop_sell_type != 0)
			{
				pageKeyStart = KEY_DIR_2;
				pageKeyEnd = KEY_DIR_12;
			}
			else
			{
				pageSize = 8;
			}
		}
		else if (app.shop_mode == 0 && app.scr_hensu[464] == 1)
		{
			pageSize = 8;
		}
		// Bit 4096 of cptDrw is set on every frame the shop runs, and it is cleared with the mask
		// -4097 only on the two paths that leave the shop.
		app.cptDrw |= 4096;
		// No input is handled while dialogFlg is non-zero, for example while the cannot-sell
		// dialog opened further down is showing.
		if (app.dialogFlg == 0)
		{
			// Touch-release checks run only when none of the held bits in 1225 are down.
			if ((app.joyCnt & 1225L) == 0L)
			{
				if (app.shop_sel_flg == 0 && app.menu_pos_spd_x == 0)
				{
					if (app.shop_mode == 1 && app.shop_sell_type == 0 && (app.joyTrg & 50331648L) != 0L)
					{
						// get_sc_key_idx turns the released key bit into an index, and subtracting
						// 10 makes it a group number. Tapping the group that is already selected
						// still sets touchSel to 10, and that value later opens the weapon-sale
						// confirm.
						idx = this.get_sc_key_idx(app.joyTrg & 50331648L) - 10;
						if (app.selGrp != idx)
						{
							app.selGrp = idx;
							touchSel = 10;
						}
						else
						{
							touchSel = 10;
						}
					}
				}
				else if (app.shop_sel_flg < 11)
				{
					// During a quantity roll, a released key picks selMnu by its index minus
					// KEY_DIR_6. A new choice re-initialises the selector and plays a sound only
					// in touch_mode 0, and tapping the choice that is already current counts as a
					// confirm.
					if ((app.joyOldOffTrg & 51539607552L) != 0L)
					{
						idx = this.get_sc_key_idx(app.joyOldOffTrg & 51539607552L) - KEY_DIR_6;
						if (app.selMnu != idx)
						{
							app.selMnu = idx;
							this.sel_ctrl_init(app, 1, app.selMnu, 2);
							if (this.touch_mode == 0)
							{
								this.snd_req_sub(app, KEY_DIR_9, 1);
							}
							else
							{
								touchSel = 1;
							}
						}
						else
						{
							touchSel = 1;
						}
					}
				}
				else if (app.shop_sel_flg < KEY_DIR_8 && (app.joyOldOffTrg & 51539607552L) != 0L)
				{
					// Confirm states use the same key range to set the yes/no answer directly, and
					// they confirm on the same frame.
					app.selAsk = this.get_sc_key_idx(app.joyOldOffTrg & 51539607552L) - KEY_DIR_6;
					touchSel = 1;
				}
			}
			// SOFT1 is the back key. Its effect depends on the current state, and it is ignored
			// while the menu is still scrolling sideways.
			if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L && app.menu_pos_spd_x == 0)
			{
				this.snd_req_sub(app, KEY_DIR_10, 1);
				if (app.shop_sel_flg < KEY_DIR_8)
				{
					// Pressing back inside the leave prompt closes the prompt and returns to the
					// list.
					if (app.shop_sel_flg == KEY_DIR_7)
					{
						app.shop_sel_flg = 0;
					}
					else if (!app.tap_key_select && app.shop_all_price != 0 && app.shop_sel_flg < 11)
					{
						// When a cart total is pending in the list or quantity states, and the
						// control is not tap_key_select, back opens the leave prompt instead of
						// leaving at once.
						app.shop_sel_flg = KEY_DIR_7;
					}
					else if (app.shop_sel_flg == 0)
					{
						// Leaving the shop: the exit route depends on shop_mode and on
						// scr_hensu[437]. Every route sets map_rewrite_flg and clears the cptDrw
						// bit set at the top of this method.
						if (app.shop_mode == 8)
						{
							this.returnKakinTopMenu(app);
							app.sftKeyChg = 3;
							if (app.kakin_shop_flg != 0)
							{
								app.selMnu = 9;
							}
						}
						else if (app.scr_hensu[437] == 3)
						{
							app.scr_hensu[462] = 0;
							app.scr_hensu[437] = 1;
							app.not_flip_cnt = 1;
						}
						else if (app.shop_mode == 4 || app.shop_mode == 5 || app.shop_mode == 6 || app.shop_mode == 7 || app.shop_mode == 3 || app.shop_mode == 2)
						{
							app.scr_hensu[254] = KEY_DIR_18;
							app.scr_hensu[251] = 1;
							app.not_flip_cnt = 3;
						}
						else
						{
							app.scr_hensu[254] = KEY_DIR_11;
							app.scr_hensu[251] = 1;
							app.not_flip_cnt = 3;
							app.shop_sel_wait = 3;
							app.scr_flg[KEY_DIR_12] = 0;
						}
						app.map_rewrite_flg = 1;
						app.cptDrw &= -4097;
					}
					else if ((app.shop_mode != 1 || app.shop_sell_type != 0) && app.shop_sel_flg >= 11 && app.shop_sel_flg < KEY_DIR_8 && app.tap_key_select)
					{
						// In tap mode (except when selling weapons), back from a confirm state
						// removes the 11 that was added on entry, which returns to the quantity
						// roll, so 12 becomes 1.
						app.shop_sel_flg -= 11;
					}
					else
					{
						// Any other back goes to browsing. In tap mode the cart holds only the row
						// under the cursor, because selecting a row sets the total to that one
						// price, so clearing this row and the totals empties the cart.
						app.selOdr = 0;
						app.shop_sel_flg = 0;
						if (app.shop_mode != 1 || app.shop_sell_type != 0)
						{
							if (app.tap_key_select)
							{
								app.shop_buy_num_list[app.menu_csr] = 0;
								app.shop_all_price = 0;
								app.shop_buy_all_wepon = 0;
							}
						}
					}
				}
				else
				{
					// In a result state, back only returns to browsing.
					app.shop_sel_flg = 0;
				}
			}
			else
			{
				// Items per purchase step. It is 1 except in mode 8 when the menu is not
				// scrolling, where column 3 of kakin_item_para supplies it; with a unit of 5 the
				// roll offers 5, 10, 15 and so on.
				buyUnit = 1;
				if (app.shop_mode == 8 && app.menu_pos_spd_x == 0)
				{
					buyUnit = (int)this.kakin_item_para[app.menu_csr, 3];
				}
				if (app.shop_sel_flg != 0)
				{
					if (app.shop_sel_flg < KEY_DIR_8)
					{
						if (app.shop_sel_flg == KEY_DIR_7)
						{
							// In the leave prompt, answer 0 stays in the shop and any other answer
							// leaves by the same routes as the back key.
							if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || touchSel != 0)
							{
								this.snd_req_sub(app, KEY_DIR_10, 1);
								if (app.selAsk == 0)
								{
									app.shop_sel_flg = 0;
								}
								else
								{
									if (app.shop_mode == 8)
									{
										this.returnKakinTopMenu(app);
										app.sftKeyChg = 3;
										if (app.kakin_shop_flg != 0)
										{
											app.selMnu = 9;
										}
									}
									else if (app.scr_hensu[437] == 3)
									{
										app.scr_hensu[462] = 0;
										app.scr_hensu[437] = 1;
										app.not_flip_cnt = 1;
									}
									else if (app.shop_mode == 4 || app.shop_mode == 5 || app.shop_mode == 6 || app.shop_mode == 7 || app.shop_mode == 3 || app.shop_mode == 2)
									{
										app.scr_hensu[254] = KEY_DIR_18;
										app.scr_hensu[251] = 1;
										app.not_flip_cnt = 3;
									}
									else
									{
										app.scr_hensu[254] = KEY_DIR_11;
										app.scr_hensu[251] = 1;
										app.not_flip_cnt = 3;
										app.shop_sel_wait = 3;
										app.scr_flg[KEY_DIR_12] = 0;
									}
									app.map_rewrite_flg = 1;
									app.cptDrw &= -4097;
								}
							}
							else if ((app.joyTrg & 192L) != 0L)
							{
								// The bits in 192 flip the answer between 0 and 1: (0+1)&1 gives 1
								// and (1+1)&1 gives 0.
								app.selAsk = (app.selAsk + 1 & 1);
								this.snd_req_sub(app, KEY_DIR_9, 1);
							}
						}
						else if (app.shop_sel_flg < 11)
						{
							// The roll moves only while selMnu is non-zero, because 0 is passed
							// otherwise. The cart row and the total are rebuilt from the roll
							// value on every frame.
							app.itemIdx = this.dram_item_list_ctrl(app, 2, (app.selMnu != 0) ? app.joyCnt : 0L);
							if (app.shop_mode == 8)
							{
								app.shop_buy_num_list[app.menu_csr] = app.have_item_list2[app.itemIdx];
								// In mode 8 the roll values are multiples of buyUnit, so price
								// times steps is charged. For example, price 100, unit 5 and roll
								// value 15 give 100*(15/5)=300, while the row stores the item
								// count 15.
								app.shop_all_price = (int)app.shop_price_list[app.menu_csr] * (app.have_item_list2[app.itemIdx] / buyUnit);
							}
							else
							{
								app.shop_buy_num_list[app.menu_csr] = app.have_item_list2[app.itemIdx];
								app.shop_all_price = (int)app.shop_price_list[app.menu_csr] * app.have_item_list2[app.itemIdx];
							}
							if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || touchSel != 0)
							{
								this.snd_req_sub(app, KEY_DIR_10, 1);
								// Confirming with selMnu 0 drops this row from the cart. With
								// selMnu 1 the state moves to its confirm prompt by adding 11, so
								// state 8 becomes 19.
								if (app.selMnu == 0)
								{
									app.shop_buy_num_list[app.menu_csr] = 0;
									app.shop_all_price = 0;
									app.shop_buy_all_wepon = 0;
									app.shop_sel_flg = 0;
								}
								else
								{
									app.shop_sel_flg += 11;
									app.selAsk = 0;
								}
							}
							else
							{
								// Bits 128 and 64 choose selMnu 0 and 1. The sound plays only when
								// the choice actually changes.
								idx = app.selMnu;
								if ((app.joyTrg & 128L) != 0L)
								{
									app.selMnu = 0;
									this.sel_ctrl_init(app, 1, app.selMnu, 2);
								}
								else if ((app.joyTrg & 64L) != 0L)
								{
									app.selMnu = 1;
									this.sel_ctrl_init(app, 1, app.selMnu, 2);
								}
								if (idx != app.selMnu)
								{
									this.snd_req_sub(app, KEY_DIR_9, 1);
								}
							}
						}
						else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || touchSel != 0)
						{
							// In the confirm prompt, answer 1 commits the cart and answer 0 backs
							// out.
							if (app.selAsk >= 0)
							{
								this.snd_req_sub(app, KEY_DIR_10, 1);
								if (app.selAsk == 1)
								{
									app.shop_cheat_flag = false;
									// In mode 8, when ShopCheatCheck returns true the whole cart
									// is wiped and the state jumps to KEY_DIR_11, so nothing is
									// charged or granted.
									if (app.shop_mode == 8 && this.ShopCheatCheck(app))
									{
										app.shop_cheat_flag = true;
										app.shop_sel_flg = KEY_DIR_11;
										app.shop_all_price = 0;
										app.shop_buy_all_wepon = 0;
										idx = 0;
										while (idx < app.shop_buy_num_list.Length)
										{
											app.shop_buy_num_list[idx] = 0;
											idx++;
										}
									}
									else
									{
										int itemNo = 0;
										int addNum = 0;
										if (app.shop_mode == 0 || app.shop_mode == 4 || app.shop_mode == 6 || app.shop_mode == 8)
										{
											// Buying modes negate the total, so a single add call
											// further down takes the cost off the balance. Selling
											// modes keep it positive, so the same call pays out.
											app.shop_all_price *= -1;
										}
										idx = 0;
										// Commit loop over every listed row: each row with a
										// positive count is applied and then set back to zero.
										while (idx < (int)app.mnuMax)
										{
											if (app.shop_buy_num_list[idx] > 0)
											{
												if (app.shop_mode == 0 || app.shop_mode == 4 || app.shop_mode == 6 || app.shop_mode == 8)
												{
													int unitNum = 1;
													if (app.shop_mode == 8)
													{
														// In tap mode the roll has already stored unit
														// multiples, so each count is used as it stands.
														// Otherwise the count is in steps and is multiplied
														// by column 3, so 3 steps of unit 5 add 15 items.
														if (app.tap_key_select)
														{
															unitNum = 1;
														}
														else
														{
															unitNum = (int)this.kakin_item_para[idx, 3];
														}
													}
													// In mode 0, list values of 150 or more are special
													// weapons. Nine parameters are copied from
													// get_wep_param, and a bought flag is set at
													// scr_hensu[4320 + n/3], bit n%3; n=7 sets bit 2 of
													// word 4322. The selection check further down reads
													// this flag to block buying the same one again.
													if (app.shop_mode == 0 && (int)app.have_item_list[idx] >= 150)
													{
														int wepNo = (int)app.have_item_list[idx] - 150;
														// The weapon id is the high byte of scr_hensu[2015 +
														// n].
														int wepId = (int)(app.scr_hensu[2015 + wepNo] >> 8 & 255);
														this.add_have_wep_item(app, (int)app.shop_item_list[idx], 0, new short[]
														{
															(short)this.get_wep_param(app, wepId, 1),
															(short)this.get_wep_param(app, wepId, 10),
															(short)this.get_wep_param(app, wepId, 2),
															(short)this.get_wep_param(app, wepId, 11),
															(short)this.get_wep_param(app, wepId, 3),
															(short)this.get_wep_param(app, wepId, KEY_DIR_SC_UP),
															(short)this.get_wep_param(app, wepId, 4),
															(short)this.get_wep_param(app, wepId, KEY_DIR_SC_DN),
															(short)this.get_wep_param(app, wepId, 5)
														});
														app.scr_hensu[4320 + wepNo / 3] |= (short)(1 << wepNo % 3);
													}
													else
													{
														itemNo = (int)app.shop_item_list[idx];
														// item_chk_cnt has to be set before item_chk is
														// called, which is given 1 here and 0 in the selling
														// branch. Mode 8 also reports the purchase to
														// analytics_item_req.
														addNum = (app.item_chk_cnt = (int)app.shop_buy_num_list[idx] * unitNum);
														if (app.shop_mode == 8)
														{
															this.analytics_item_req(itemNo, addNum, unitNum);
														}
														this.item_chk(app, (int)app.shop_item_list[idx], 1);
													}
												}
												else if (app.shop_mode == 1 || app.shop_mode == 5 || app.shop_mode == 7)
												{
													// Selling a weapon marks the slot with
													// del_have_wep_item_list(...,0); the (-1,1) call
													// after the loop then runs once for the whole batch.
													// Other sales remove the count through item_chk with
													// 0.
													if (app.shop_mode == 1 && app.shop_sell_type == 0)
													{
														this.del_have_wep_item_list(app, (int)app.have_item_list[idx], 0);
													}
													else
													{
														app.item_chk_cnt = (int)app.shop_buy_num_list[idx];
														this.item_chk(app, (int)app.shop_item_list[idx], 0);
													}
												}
												app.shop_buy_num_list[idx] = 0;
											}
											idx++;
										}
										// Settling the balance: modes 0 to 3 go through
										// hen_gold_add, modes 4 and 6 through scr_hensu 416, and
										// mode 8 through kakin_dat_add. Modes 5 and 7 change no
										// balance.
										if (app.shop_mode != 4 && app.shop_mode != 5 && app.shop_mode != 6 && app.shop_mode != 7 && app.shop_mode != 8)
										{
											this.hen_gold_add(app, app.shop_all_price);
										}
										else if (app.shop_mode == 4 || app.shop_mode == 6)
										{
											this.sint_add(app, app.scr_hensu, 416, app.shop_all_price);
											// For purchases in modes 4 and 6, the amount spent is
											// also added to the scr_hensu 1168 counter, which is
											// capped at 99999999.
											if (app.shop_all_price < 0)
											{
												this.sint_add(app, app.scr_hensu, 1168, app.shop_all_price * -1);
												if (this.sint_get(app, app.scr_hensu, 1168) > 99999999)
												{
													this.sint_set(app, app.scr_hensu, 1168, 99999999);
												}
											}
										}
										else if (app.shop_mode == 8)
										{
											this.kakin_dat_add(app, app.shop_all_price, 0);
										}
										if (app.shop_mode == 8)
										{
											// Mode 8 asks for a save right after every committed
											// purchase.
											this.requestSaveKakinShop(app, false);
										}
										app.selOdr = 0;
										app.shop_all_price = 0;
										app.shop_buy_all_wepon = 0;
										// The next state depends on the mode. Modes 2, 3, 5, 6 and
										// 7 leave shop_sel_flg at its confirm value.
										if (app.shop_mode == 0)
										{
											app.shop_sel_flg = KEY_DIR_8;
										}
										else if (app.shop_mode == 1)
										{
											if (app.shop_mode == 1 && app.shop_sell_type == 0)
											{
												this.del_have_wep_item_list(app, -1, 1);
											}
											// The sell list is rebuilt, because sold entries no
											// longer exist.
											this.have_item_list_reset(app);
											app.mnuMax = 0;
											if (app.shop_sell_type == 0)
											{
												idx = 0;
												// Weapon sale: each owned slot (scr_hensu[1865+i]
												// not -1), up to get_now_wep_have_max, becomes a
												// row. The rows are sorted before prices are worked
												// out.
												while (idx < (int)this.get_now_wep_have_max(app))
												{
													if (app.scr_hensu[1865 + idx] != -1)
													{
														app.have_item_list[(int)app.mnuMax] = (short)idx;
														app.mnuMax += 1;
													}
													idx++;
												}
												this.wep_sort_list(app, app.have_item_list, 0, (int)app.mnuMax);
												idx = 0;
												while (idx < (int)app.mnuMax)
												{
													// The item id is the low byte plus 90. The price is
													// half the table price plus 5% for each slot: a
													// table price of 1000 with 2 slots gives 500 +
													// 500*10/100 = 550. A negative table price stores
													// -1, which the selection path turns into the
													// cannot-sell dialog.
													sum = (int)(app.scr_hensu[1865 + (int)app.have_item_list[idx]] & 255) + 90;
													app.shop_item_list[idx] = (short)sum;
													if (this.item_price_tbl[sum] >= 0)
													{
														app.shop_price_list[idx] = (short)(this.item_price_tbl[sum] / 2);
														app.shop_price_list[idx] += (short)(app.shop_price_list[idx] * (this.get_wep_slot_num(app, (short)(app.scr_hensu[1865 + (int)app.have_item_list[idx]] >> 8 & (short)255)) * 5) / 100);
													}
													else
													{
														app.shop_price_list[idx] = -1;
													}
													app.shop_buy_num_list[idx] = 0;
													idx++;
												}
												app.selOdr = 0;
											}
											else
											{
												idx = 0;
												// Item sale: ids 0 to 329 flagged in scr_flg[720+i]
												// with bit 0 of item_dat_tbl clear, then ids 330 to
												// 391 flagged in scr_flg[600+i]. A row with a
												// negative price does not advance mnuMax, so the
												// next match overwrites it.
												while (idx < 330)
												{
													if (app.scr_flg[720 + idx] != 0 && (this.item_dat_tbl[idx][0] & 1) == 0)
													{
														app.menu_one_page_data[(int)app.mnuMax] = item_nam_tbl[idx];
														app.shop_item_list[(int)app.mnuMax] = (short)idx;
														if (this.item_price_tbl[idx] >= 0)
														{
															app.shop_price_list[(int)app.mnuMax] = (short)(this.item_price_tbl[idx] / 2);
															app.shop_buy_num_list[(int)app.mnuMax] = 0;
															app.mnuMax += 1;
														}
													}
													idx++;
												}
												idx = 0;
												while (idx < 62)
												{
													if (app.scr_flg[600 + idx] != 0)
													{
														app.shop_item_list[(int)app.mnuMax] = (short)(idx + 330);
														app.menu_one_page_data[(int)app.mnuMax] = item_nam_tbl[(int)app.shop_item_list[(int)app.mnuMax]];
														if (this.item_price_tbl[(int)app.shop_item_list[(int)app.mnuMax]] >= 0)
														{
															app.shop_price_list[(int)app.mnuMax] = (short)(this.item_price_tbl[(int)app.shop_item_list[(int)app.mnuMax]] / 2);
															app.shop_buy_num_list[(int)app.mnuMax] = 0;
															app.mnuMax += 1;
														}
													}
													idx++;
												}
											}
											// Keeps the page start valid after the list has
											// shrunk. With mnuMax 16 and a start of 16, 16/8*8
											// equals mnuMax, so the start drops to 8 and the
											// cursor moves back one.
											if ((int)app.mnuMax <= pageSize)
											{
												app.menu_idx_start = 0;
											}
											else if ((int)app.menu_idx_start + pageSize > (int)app.mnuMax)
											{
												app.menu_idx_start = (short)((int)app.mnuMax / pageSize * pageSize);
												if ((int)app.menu_idx_start == (int)app.mnuMax)
												{
													app.menu_idx_start -= (short)pageSize;
													app.menu_csr -= 1;
												}
											}
											// Pulls the cursor inside the shorter list. An empty
											// list leaves the cursor as it is.
											while (app.mnuMax > 0 && app.menu_csr >= app.mnuMax)
											{
												app.menu_csr -= 1;
											}
											app.selAsk = 0;
											app.shop_sel_flg = KEY_DIR_9;
										}
										else if (app.shop_mode == 4)
										{
											app.shop_sel_flg = KEY_DIR_11;
										}
										else if (app.shop_mode == 8)
										{
											app.shop_sel_flg = KEY_DIR_15;
										}
									}
								}
								else if ((app.shop_mode != 1 || app.shop_sell_type != 0) && app.tap_key_select)
								{
									// Answering no in tap mode returns to the quantity roll.
									// Otherwise it drops to browsing while keeping the cart.
									app.shop_sel_flg -= 11;
								}
								else
								{
									app.selOdr = 0;
									app.shop_sel_flg = 0;
								}
							}
						}
						else if ((app.joyTrg & 192L) != 0L)
						{
							app.selAsk = (app.selAsk + 1 & 1);
							this.snd_req_sub(app, KEY_DIR_9, 1);
						}
					}
					else if ((app.joyTrg & _KEY_DIR_SELECT) != 0L || (app.joyOldOffTrg & _KEY_DIR_20) != 0L)
					{
						// In a result state, SELECT or the release of KEY_DIR_20 returns to
						// browsing.
						app.sftKeyChg = 3;
						this.snd_req_sub(app, KEY_DIR_10, 1);
						app.shop_sel_flg = 0;
					}
				}
				else
				{
					if (app.menu_pos_spd_x != 0)
					{
						// Soft-key state 0 is used while the list is still scrolling sideways, and
						// 3 once it has settled.
						app.sftKeyChg = 0;
					}
					else
					{
						app.sftKeyChg = 3;
					}
					// Index of the first row on the last page: 20 rows give 16, and 16 rows give
					// 16, which equals mnuMax and so becomes 8.
					lastPageTop = (int)app.mnuMax / pageSize * pageSize;
					if (lastPageTop == (int)app.mnuMax)
					{
						lastPageTop -= pageSize;
					}
					// menu_flick_chk results as handled here: 0 is no flick, 2 jumps to the first
					// page and 3 jumps to the last page. With no flick, the page window receives
					// the page count rounded up ((20+7)/8 = 3) and returns the touched page plus
					// 1.
					flickRes = this.menu_flick_chk(app, (int)app.menu_idx_start, lastPageTop);
					if (flickRes == 0)
					{
						flickRes = this.page_window_touch_ctrl(app, 480, 428, pageKeyStart, pageKeyEnd, ((int)app.mnuMax + pageSize - 1) / pageSize, (int)app.menu_idx_start / pageSize);
						if (flickRes > 0)
						{
							// Touching the current page starts no scroll and only resets the page
							// window.
							if (flickRes - 1 != (int)app.menu_idx_start / pageSize)
							{
								this.snd_req_sub(app, KEY_DIR_10, 1);
								this.menu_flick_set(app, flickRes - 1, (int)app.menu_idx_start, pageSize, 0);
							}
							else
							{
								this.page_window_touch_init(app);
							}
						}
					}
					else if (flickRes == 2)
					{
						this.menu_flick_set(app, 0, (int)app.menu_idx_start, pageSize, 1);
					}
					else if (flickRes == 3)
					{
						this.menu_flick_set(app, lastPageTop / pageSize, (int)app.menu_idx_start, pageSize, 1);
					}
					// Row and cart input is read only on frames without a flick.
					if (flickRes == 0)
					{
						if ((app.joyCnt & 1225L) == 0L)
						{
							if ((app.joyOldOffTrg & 4177920L) != 0L)
							{
								// A touched row maps to get_sc_key_idx plus the page start. The
								// first tap moves the cursor, and a second tap on the same row
								// acts as a select.
								idx = this.get_sc_key_idx(app.joyOldOffTrg & 4177920L) + (int)app.menu_idx_start;
								if ((int)app.menu_csr != idx)
								{
									this.snd_req_sub(app, KEY_DIR_9, 1);
									app.menu_csr = (short)idx;
								}
								else
								{
									touchSel = 1;
								}
							}
							else if ((app.joyCnt & _KEY_DIR_8) != 0L)
							{
								if (app.shop_buy_num_list[app.menu_csr] > 0)
								{
									this.snd_req_sub(app, KEY_DIR_10, 1);
									app.shop_buy_num_list[app.menu_csr]--;
									app.shop_all_price -= (int)app.shop_price_list[app.menu_csr];
									if ((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) != 0)
									{
										app.shop_buy_all_wepon -= 1;
									}
								}
								else
								{
									int maxNum = 99;
									int cmpRes = 0;
									if (app.shop_mode == 8)
									{
										// Per-row limit: 99 by default, column 4 of
										// kakin_item_para in mode 8, and 1 for special weapons in
										// mode 0.
										maxNum = (int)this.kakin_item_para[app.menu_csr, 4];
									}
									else if (app.shop_mode == 0 && (int)app.have_item_list[app.menu_csr] >= 150)
									{
										maxNum = 1;
									}
									if (app.shop_mode != 1)
									{
										// Adds one step at a time while the balance compare on the
										// new total stays at 0 or above. The loop stops at the
										// first failed check, so the total never passes the
										// balance that was checked.
										for (;;)
										{
											int unit = 1;
											if (app.shop_mode == 4)
											{
												cmpRes = this.sint_cmp(app, app.scr_hensu, 416, app.shop_all_price + (int)app.shop_price_list[app.menu_csr]);
											}
											else if (app.shop_mode == 8)
											{
												cmpRes = this.kakin_dat_cmp(app, app.shop_all_price + (int)app.shop_price_list[app.menu_csr]);
												unit = (int)this.kakin_item_para[app.menu_csr, 3];
											}
											else
											{
												cmpRes = this.sint_cmp(app, app.scr_hensu, 469, app.shop_all_price + (int)app.shop_price_list[app.menu_csr]);
											}
											if (cmpRes < 0)
											{
												break;
											}
											// Non-weapon items (bit 0 clear) need owned +
											// count*unit below the limit. Weapons need owned plus
											// pending weapons below get_now_wep_have_max, and also
											// count*unit below the limit when that limit is not
											// 99.
											if (!(((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) == 0 && (int)this.get_have_item_num(app, (int)app.shop_item_list[app.menu_csr], 0) + (int)app.shop_buy_num_list[app.menu_csr] * unit < maxNum) || ((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) != 0 && maxNum == 99 && (int)this.get_have_wep_num(app) + (int)app.shop_buy_all_wepon < (int)this.get_now_wep_have_max(app)) || ((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) != 0 && maxNum != 99 && (int)this.get_have_wep_num(app) + (int)app.shop_buy_all_wepon < (int)this.get_now_wep_have_max(app) && (int)app.shop_buy_num_list[app.menu_csr] * unit < maxNum)))
											{
												break;
											}
											app.shop_buy_num_list[app.menu_csr]++;
											app.shop_all_price += (int)app.shop_price_list[app.menu_csr];
											if ((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) != 0)
											{
												app.shop_buy_all_wepon += 1;
											}
										}
									}
									else
									{
										// When selling, this key puts the whole owned amount into
										// the cart at once.
										app.shop_buy_num_list[app.menu_csr] = (short)this.get_have_item_num(app, (int)app.shop_item_list[app.menu_csr], 1);
										app.shop_all_price += (int)app.shop_price_list[app.menu_csr] * (int)app.shop_buy_num_list[app.menu_csr];
									}
									if (app.shop_buy_num_list[app.menu_csr] != 0)
									{
										this.snd_req_sub(app, KEY_DIR_10, 1);
									}
								}
							}
							else if ((app.joyCnt & _KEY_DIR_9) != 0L)
							{
								int limitNum = 99;
								int priceCmp = 0;
								int stepNum = 1;
								if (app.shop_mode != 1)
								{
									if (app.shop_mode == 4)
									{
										priceCmp = this.sint_cmp(app, app.scr_hensu, 416, app.shop_all_price + (int)app.shop_price_list[app.menu_csr]);
									}
									else if (app.shop_mode == 8)
									{
										limitNum = (int)this.kakin_item_para[app.menu_csr, 4];
										stepNum = (int)this.kakin_item_para[app.menu_csr, 3];
										priceCmp = this.kakin_dat_cmp(app, app.shop_all_price + (int)app.shop_price_list[app.menu_csr]);
									}
									else if (app.shop_mode == 0 && (int)app.have_item_list[app.menu_csr] >= 150)
									{
										limitNum = 1;
										priceCmp = this.sint_cmp(app, app.scr_hensu, 469, app.shop_all_price + (int)app.shop_price_list[app.menu_csr]);
									}
									else
									{
										priceCmp = this.sint_cmp(app, app.scr_hensu, 469, app.shop_all_price + (int)app.shop_price_list[app.menu_csr]);
									}
								}
								this.snd_req_sub(app, KEY_DIR_10, 1);
								// Pressing KEY_DIR_9 adds one step if the same balance and limit
								// checks pass. Selling adds one while the count is below the owned
								// amount.
								if (app.shop_mode != 1 && priceCmp >= 0 && (((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) == 0 && (int)this.get_have_item_num(app, (int)app.shop_item_list[app.menu_csr], 0) + (int)app.shop_buy_num_list[app.menu_csr] * stepNum < limitNum) || ((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) != 0 && (int)this.get_have_wep_num(app) + (int)app.shop_buy_all_wepon < (int)this.get_now_wep_have_max(app) && (limitNum == 99 || (int)app.shop_buy_num_list[app.menu_csr] * stepNum < limitNum))))
								{
									app.shop_buy_num_list[app.menu_csr]++;
									app.shop_all_price += (int)app.shop_price_list[app.menu_csr];
									if ((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) != 0)
									{
										app.shop_buy_all_wepon += 1;
									}
								}
								else if (app.shop_mode == 1 && (int)app.shop_buy_num_list[app.menu_csr] < (int)this.get_have_item_num(app, (int)app.shop_item_list[app.menu_csr], 1))
								{
									app.shop_buy_num_list[app.menu_csr]++;
									app.shop_all_price += (int)app.shop_price_list[app.menu_csr];
								}
								else
								{
									// When no step can be added the row wraps back to zero, and
									// its price and weapon count are removed: 3 steps at 50 take
									// 150 off the total.
									if ((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) != 0)
									{
										app.shop_buy_all_wepon -= (int)app.shop_buy_num_list[app.menu_csr];
									}
									app.shop_all_price -= (int)app.shop_buy_num_list[app.menu_csr] * (int)app.shop_price_list[app.menu_csr];
									app.shop_buy_num_list[app.menu_csr] = 0;
								}
							}
							else if (app.shop_mode == 8 && (app.joyOldOffTrg & 134217728L) != 0L)
							{
								this.snd_req_sub(app, KEY_DIR_10, 1);
								// Mode 8: this key opens the point screen thread, with selGrp and
								// the memo field both reset to 0.
								this.memoPhaseKakinShop = (app.selGrp = 0);
								this.requestGoKakinPointThread(app, app.selGrp, this.memoPhaseKakinShop);
							}
							else if ((app.joyOldOffTrg & 67108864L) != 0L && app.shop_all_price != 0)
							{
								this.snd_req_sub(app, KEY_DIR_10, 1);
								// With a non-zero total, this key goes straight to the confirm
								// prompt. Selling uses state KEY_DIR_SC_UP, and selOdr 1 moves
								// focus off the list.
								app.shop_sel_flg = 11;
								if (app.shop_mode == 1)
								{
									app.shop_sel_flg = KEY_DIR_SC_UP;
								}
								app.selAsk = 0;
								app.selGrp = 0;
								app.selOdr = 1;
							}
						}
						// Select runs on SELECT in tap mode or on a touch confirm. Without tap
						// mode, rows are filled with the KEY_DIR_8 and KEY_DIR_9 keys instead.
						if ((app.joyTrg & _KEY_DIR_SELECT) != 0L && app.tap_key_select || touchSel != 0)
						{
							// In mode 8, selOdr 2 marks focus on the point button.
							if (app.shop_mode == 8 && app.selOdr == 2)
							{
								this.snd_req_sub(app, KEY_DIR_10, 1);
								this.memoPhaseKakinShop = (app.selGrp = 0);
								this.requestGoKakinPointThread(app, app.selGrp, this.memoPhaseKakinShop);
							}
							if (app.mnuMax > 0)
							{
								// A row tap during weapon sale clears button focus, so the tap
								// toggles the row instead of confirming.
								if (touchSel == 1 && app.shop_mode == 1 && app.shop_sell_type == 0 && app.selOdr != 0)
								{
									app.selOdr = 0;
								}
								if (app.shop_mode == 1 && app.shop_sell_type == 0 && (app.selOdr != 0 || touchSel == 10))
								{
									// The weapon-sale confirm opens only when group 0 is chosen
									// and the total is positive.
									if (app.selGrp == 0 && app.shop_all_price > 0)
									{
										app.shop_sel_flg = KEY_DIR_SC_UP;
										this.snd_req_sub(app, KEY_DIR_10, 1);
										app.selAsk = 0;
										app.selMnu = 1;
										this.sel_ctrl_init(app, 1, app.selMnu, 2);
									}
								}
								else if (app.shop_mode == 8 && app.selOdr != 0 && (app.selGrp == 1 && !app.tap_key_select || app.selGrp == 0 && app.tap_key_select))
								{
									// Mode 8 with button focus adds bit 17592186044416 to joyTrg
									// and does nothing else here.
									app.joyTrg |= 17592186044416L;
								}
								else if ((app.shop_mode == 0 && this.sint_cmp(app, app.scr_hensu, 469, (int)app.shop_price_list[app.menu_csr]) >= 0 && ((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) == 0 && (int)this.get_have_item_num(app, (int)app.shop_item_list[app.menu_csr], 0) < 99 || ((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) != 0 && (int)this.get_have_wep_num(app) < (int)this.get_now_wep_have_max(app) && ((int)app.have_item_list[app.menu_csr] < 150 || ((int)app.have_item_list[app.menu_csr] >= 150 && ((int)app.scr_hensu[4320 + ((int)app.have_item_list[app.menu_csr] - 150) / 3] & 1 << ((int)app.have_item_list[app.menu_csr] - 150) % 3) == 0))))) || (app.shop_mode == 1 && (int)app.shop_price_list[app.menu_csr] >= 0))
								{
									idx = 0;
									if (app.shop_mode == 1 && app.shop_sell_type == 0)
									{
										int wepId;
										// Weapon sale: values of 180 or more take the id from
										// scr_hensu[1855 + n-180], and the others from the high
										// byte of slot 1865+n. A row toggles only when
										// get_wep_param 14 is 0.
										if ((int)app.have_item_list[app.menu_csr] >= 180)
										{
											wepId = (int)app.scr_hensu[1855 + ((int)app.have_item_list[app.menu_csr] - 180)];
										}
										else
										{
											wepId = (int)(app.scr_hensu[1865 + (int)app.have_item_list[app.menu_csr]] >> 8 & 255);
										}
										if (this.get_wep_param(app, wepId, 14) == 0)
										{
											this.snd_req_sub(app, KEY_DIR_10, 1);
											if (app.shop_buy_num_list[app.menu_csr] == 0)
											{
												app.shop_buy_num_list[app.menu_csr] = 1;
												app.shop_all_price += (int)app.shop_price_list[app.menu_csr];
											}
											else
											{
												app.shop_buy_num_list[app.menu_csr] = 0;
												app.shop_all_price -= (int)app.shop_price_list[app.menu_csr];
											}
										}
									}
									else
									{
										this.snd_req_sub(app, KEY_DIR_10, 1);
										// Starts a quantity roll at 1 unit and replaces the total
										// with this single price.
										app.shop_buy_num_list[app.menu_csr] = 1;
										app.shop_all_price = (int)app.shop_price_list[app.menu_csr];
										app.selMnu = 1;
										this.sel_ctrl_init(app, 1, app.selMnu, 2);
										if (app.shop_mode == 0)
										{
											app.shop_sel_flg = 1;
											sum = app.shop_all_price;
											idx = (int)app.shop_buy_num_list[app.menu_csr];
											// Counts the affordable units: with balance 350 and
											// price 100 it reaches 3, and the next 400 fails the
											// check. A special weapon stops at 1 because idx must
											// be 0 to add.
											while (this.sint_cmp(app, app.scr_hensu, 469, sum + (int)app.shop_price_list[app.menu_csr]) >= 0 && ((int)app.have_item_list[app.menu_csr] < 150 || idx == 0) && ((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) == 0 && (int)this.get_have_item_num(app, (int)app.shop_item_list[app.menu_csr], 0) + idx < 99 || ((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) != 0 && (int)this.get_have_wep_num(app) + idx < (int)this.get_now_wep_have_max(app))))
											{
												idx++;
												sum += (int)app.shop_price_list[app.menu_csr];
											}
											app.have_item_list_max2 = (short)idx;
										}
										else if (app.shop_mode == 1)
										{
											app.shop_sel_flg = 2;
											app.have_item_list_max2 = (short)this.get_have_item_num(app, (int)app.shop_item_list[app.menu_csr], 1);
										}
										idx = 0;
										// The roll values run from 1 to the max found, in
										// have_item_list2.
										while (idx < (int)app.have_item_list_max2)
										{
											app.have_item_list2[idx] = (short)(idx + 1);
											idx++;
										}
										app.itemIdxSta = 0;
										app.itemIdx = 0;
										this.dram_roll_init(2, 1, 300, 232, app.have_item_list2, null, null, 300, KEY_DIR_26, (int)app.have_item_list_max2, 5, -2, 2);
									}
								}
								else if (app.shop_mode == 1 && (int)app.shop_price_list[app.menu_csr] < 0)
								{
									this.snd_req_sub(app, KEY_DIR_10, 1);
									app.dialogFlg = 3;
									this.dialog(app, GTEXT.TEXT.no473);
								}
								else if (app.shop_mode == 4 && this.sint_get(app, app.scr_hensu, 416) >= (int)app.shop_price_list[app.menu_csr] && (int)this.get_have_item_num(app, (int)app.shop_item_list[app.menu_csr], 0) < 99)
								{
									// Mode 4 checks scr_hensu 416 with sint_get directly rather
									// than sint_cmp.
									idx = 0;
									app.shop_sel_flg = 4;
									this.snd_req_sub(app, KEY_DIR_10, 1);
									app.selMnu = 1;
									this.sel_ctrl_init(app, 1, app.selMnu, 2);
									app.shop_buy_num_list[app.menu_csr] = 1;
									app.shop_all_price = (int)app.shop_price_list[app.menu_csr];
									sum = app.shop_all_price;
									idx = (int)app.shop_buy_num_list[app.menu_csr];
									while (this.sint_get(app, app.scr_hensu, 416) >= sum + (int)app.shop_price_list[app.menu_csr] && ((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) == 0 && (int)this.get_have_item_num(app, (int)app.shop_item_list[app.menu_csr], 0) + idx < 99 || ((this.item_dat_tbl[(int)app.shop_item_list[app.menu_csr]][0] & 1) != 0 && (int)this.get_have_wep_num(app) + idx < (int)this.get_now_wep_have_max(app))))
									{
										idx++;
										sum += (int)app.shop_price_list[app.menu_csr];
									}
									app.have_item_list_max2 = (short)idx;
									idx = 0;
									while (idx < (int)app.have_item_list_max2)
									{
										app.have_item_list2[idx] = (short)(idx + 1);
										idx++;
									}
									app.itemIdxSta = 0;
									app.itemIdx = 0;
									this.dram_roll_init(2, 1, 300, 232, app.have_item_list2, null, null, 300, KEY_DIR_26, (int)app.have_item_list_max2, 5, -2, 2);
								}
								else if (app.shop_mode == 8 && this.kakin_dat_get(app) >= (int)app.shop_price_list[app.menu_csr] && (int)this.get_have_item_num(app, (int)app.shop_item_list[app.menu_csr], 0) < (int)this.kakin_item_para[app.menu_csr, 4] && (app.scr_hensu[371] != 0 || app.menu_csr < this.kakin_item_para.GetLength(0)))
								{
									app.shop_sel_flg = 8;
									this.snd_req_sub(app, KEY_DIR_10, 1);
									app.selMnu = 1;
									this.sel_ctrl_init(app, 1, app.selMnu, 2);
									app.shop_buy_num_list[app.menu_csr] = (short)buyUnit;
									app.shop_all_price = (int)app.shop_price_list[app.menu_csr];
									sum = app.shop_all_price;
									idx = (int)app.shop_buy_num_list[app.menu_csr];
									// Counts in whole units. With unit 5, price 100, balance 250
									// and an empty stock: 5 items cost 100, 10 items cost 200, and
									// 15 would cost 300 and fail, so the max is 10/5=2 and the
									// roll shows 5 and 10.
									while (this.kakin_dat_cmp(app, sum + (int)app.shop_price_list[app.menu_csr]) >= 0 && (int)this.get_have_item_num(app, (int)app.shop_item_list[app.menu_csr], 0) + idx < (int)this.kakin_item_para[app.menu_csr, 4])
									{
										idx += buyUnit;
										sum += (int)app.shop_price_list[app.menu_csr];
									}
									app.have_item_list_max2 = (short)(idx / buyUnit);
									idx = 0;
									while (idx < (int)app.have_item_list_max2)
									{
										app.have_item_list2[idx] = (short)((idx + 1) * buyUnit);
										idx++;
									}
									app.itemIdxSta = 0;
									app.itemIdx = 0;
									this.dram_roll_init(2, 1, 300, 232, app.have_item_list2, null, null, 300, KEY_DIR_26, (int)app.have_item_list_max2, 5, -2, 2);
								}
							}
						}
						else if (app.shop_mode == 1 && app.shop_sell_type == 0 && app.selOdr != 0)
						{
							// Weapon-sale button focus: bit 128 lowers selGrp toward 0. Bit 1
							// sends focus back to the list near the bottom of the page, and bit 8
							// sends it to the page's first row.
							if ((app.joyCnt & 128L) != 0L)
							{
								if (app.selGrp > 0)
								{
									app.selGrp--;
									this.snd_req_sub(app, KEY_DIR_9, 1);
								}
							}
							else if ((app.joyCnt & 64L) != 0L)
							{
								if (app.selGrp < 0)
								{
									app.selGrp++;
									this.snd_req_sub(app, KEY_DIR_9, 1);
								}
							}
							else if ((app.joyCnt & 1L) != 0L)
							{
								app.selOdr = 0;
								this.snd_req_sub(app, KEY_DIR_9, 1);
								// The cursor goes to page start + pageSize - 2 and steps back by 2
								// until it is inside the list: with start 8 and 13 rows, 14
								// becomes 12.
								app.menu_csr = (short)((int)app.menu_idx_start + pageSize - 2);
								while (app.menu_csr >= app.mnuMax)
								{
									app.menu_csr -= 2;
								}
							}
							else if ((app.joyCnt & 8L) != 0L)
							{
								app.selOdr = 0;
								this.snd_req_sub(app, KEY_DIR_9, 1);
								app.menu_csr = app.menu_idx_start;
							}
						}
						else if (app.shop_mode == 8 && app.selOdr != 0)
						{
							// Mode 8 has two button focus positions, 1 and 2. Bit 1 moves from 1
							// to 2, or from 2 back to the list. Bit 8 returns to the list from 1,
							// or in tap mode, and otherwise moves to 1.
							if ((app.joyCnt & 128L) != 0L)
							{
								if (app.selGrp > 0)
								{
									app.selGrp--;
									this.snd_req_sub(app, KEY_DIR_9, 1);
								}
							}
							else if ((app.joyCnt & 64L) != 0L)
							{
							}
							else if ((app.joyCnt & 1L) != 0L)
							{
								if (app.selOdr == 2)
								{
									app.selOdr = 0;
									this.snd_req_sub(app, KEY_DIR_9, 1);
									app.menu_csr = (short)((int)app.menu_idx_start + pageSize - 2);
									while (app.menu_csr >= app.mnuMax)
									{
										app.menu_csr -= 2;
									}
								}
								else
								{
									this.snd_req_sub(app, KEY_DIR_9, 1);
									app.selOdr = 2;
								}
							}
							else if ((app.joyCnt & 8L) != 0L)
							{
								if (app.selOdr == 1 || app.tap_key_select)
								{
									app.selOdr = 0;
									this.snd_req_sub(app, KEY_DIR_9, 1);
									app.menu_csr = app.menu_idx_start;
								}
								else
								{
									app.selOdr = 1;
									this.snd_req_sub(app, KEY_DIR_9, 1);
								}
							}
						}
						else if (app.selOdr != 0)
						{
							// Button focus in the other modes: bits 1 and 8 return to the list
							// bottom or top as above.
							if ((app.joyCnt & 1L) != 0L)
							{
								app.selOdr = 0;
								this.snd_req_sub(app, KEY_DIR_9, 1);
								app.menu_csr = (short)((int)app.menu_idx_start + pageSize - 2);
								while (app.menu_csr >= app.mnuMax)
								{
									app.menu_csr -= 2;
								}
							}
							else if ((app.joyCnt & 8L) != 0L)
							{
								app.selOdr = 0;
								this.snd_req_sub(app, KEY_DIR_9, 1);
								app.menu_csr = app.menu_idx_start;
							}
						}
						else
						{
							// The cursor is saved so an unmoved cursor can be detected. When bit 1
							// or 8 is pressed and the cursor stayed put at the list edge, focus
							// moves to the button row.
							oldCsr = (int)app.menu_csr;
							if (app.shop_mode == 1 && app.shop_sell_type == 0 || (app.shop_mode == 0 && app.scr_hensu[464] == 1))
							{
								this.item_csr_ctrl3(app, 4, app.mnuMax, 2, ref app.menu_csr, ref app.menu_idx_start);
							}
							else
							{
								this.item_csr_ctrl3(app, 4, app.mnuMax, 2, ref app.menu_csr, ref app.menu_idx_start);
							}
							if (app.shop_mode == 1 && app.shop_sell_type == 0)
							{
								if (app.mnuMax > 0 && (app.joyCnt & 9L) != 0L && (int)app.menu_csr == oldCsr)
								{
									if ((int)app.menu_csr == oldCsr)
									{
										this.snd_req_sub(app, KEY_DIR_9, 1);
									}
									app.selOdr = 1;
									app.selGrp = 0;
									app.menu_csr = (short)oldCsr;
								}
							}
							else if (!app.tap_key_select)
							{
								if (app.shop_mode == 8)
								{
									if (app.mnuMax > 0 && (app.joyCnt & 9L) != 0L && oldCsr == (int)app.menu_csr && !app.tap_key_select)
									{
										if ((int)app.menu_csr == oldCsr)
										{
											this.snd_req_sub(app, KEY_DIR_9, 1);
										}
										app.selOdr = 1;
										// In mode 8 without tap mode, bit 8 at the edge focuses
										// button 2 instead of 1.
										if ((app.joyCnt & 8L) != 0L)
										{
											app.selOdr = 2;
										}
										app.selGrp = 0;
										app.menu_csr = (short)oldCsr;
									}
								}
								else if (app.mnuMax > 0 && (app.joyCnt & 9L) != 0L && (int)app.menu_csr == oldCsr)
								{
									if ((int)app.menu_csr == oldCsr)
									{
										this.snd_req_sub(app, KEY_DIR_9, 1);
									}
									app.selOdr = 1;
									app.selGrp = 0;
									app.menu_csr = (short)oldCsr;
								}
							}
							else if (oldCsr == (int)app.menu_csr && app.mnuMax > 0)
							{
								if (app.shop_mode == 8)
								{
									if ((app.joyCnt & 9L) != 0L)
									{
										this.snd_req_sub(app, KEY_DIR_9, 1);
										app.selOdr = 2;
										app.selGrp = 0;
										app.menu_csr = (short)oldCsr;
									}
								}
								else if ((app.joyCnt & 1L) != 0L)
								{
									this.snd_req_sub(app, KEY_DIR_9, 1);
									app.menu_csr = (short)((int)app.menu_csr + pageSize - 2);
									while (app.menu_csr >= app.mnuMax)
									{
										app.menu_csr -= 2;
									}
								}
								else if ((app.joyCnt & 8L) != 0L)
								{
									this.snd_req_sub(app, KEY_DIR_9, 1);
									// Bit 8 returns to the page start and keeps the cursor's
									// parity: with start 8, cursor 13 becomes 9.
									app.menu_csr = (short)((int)app.menu_idx_start + (int)app.menu_csr % 2);
								}
							}
						}
					}
					idx = (int)app.menu_idx_start;
					// menu_flick_ctrl advances the page scroll. The cursor moves by the same
					// amount as the page start unless a jump target was set, and the jump indexes
					// are reset to -1 once they are used.
					flickRes = this.menu_flick_ctrl(app, ref app.menu_idx_start, pageSize);
					if (flickRes != 0)
					{
						if (app.menu_flick_jump_idx >= 0)
						{
							app.menu_csr = (app.menu_idx_start = app.menu_flick_jump_idx);
							if (app.menu_flick_jump_csr >= 0)
							{
								app.menu_csr = app.menu_flick_jump_csr;
							}
							app.menu_flick_jump_idx = -1;
							app.menu_flick_jump_csr = -1;
						}
						else
						{
							app.menu_csr += (short)((int)app.menu_idx_start - idx);
						}
						// Clamps the cursor after a scroll: start 0 to 8 moves cursor 3 to 11, and
						// with 10 rows that becomes 9.
						if (app.menu_csr >= app.mnuMax)
						{
							app.menu_csr = (short)(app.mnuMax - 1);
						}
					}
				}
			}
		}
	}
}
