/*
 * Turns input from three sources into presses and releases of twelve logical buttons: the
 * chk_real_ana_key direction bits, pad buttons read through Input_GetButton*, and the Return and
 * F1-F6 keys. It also drives option-screen cursor moves and button remapping. icade_key_event_chk
 * scans icade_key_code_tbl for the first row whose edge fires this call and maps it to a button
 * index, fixed for directions and read from sys_save for the rest. It passes 1 << index to
 * icade_setState, which records held state and input type and sets the sys_key and sys_menu cursor
 * fields. When no row fires, icade_key_err_release_chk releases buttons whose sources all read up,
 * and the color helpers cycle short tables by sysTim.
 */
using UnityEngine;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	long chk_real_ana_key;
	/// <summary>
	/// Direction bits of the previous read; compared with chk_real_ana_key, a bit that was set and
	/// is now clear is the up edge of codes 24-27.
	/// </summary>
	long chk_real_ana_key_old;
	/// <summary>
	/// Direction bits newly set this read; key_code_event_down_chk tests these for the down edge of
	/// codes 24-27, while key_code_event_now_chk tests chk_real_ana_key itself.
	/// </summary>
	long chk_real_ana_key_trg;
	/// <summary>
	/// Static, so it is shared by every gameSystem; it stays false until the end of the first
	/// icade_key_event_chk, and icade_setState ignores all input while it is false.
	/// </summary>
	static bool icade_active;
	/// <summary>
	/// Index 0-11 of the last button whose press icade_setState accepted while sys_key_flg was 0.
	/// </summary>
	int icade_btn_num;
	/// <summary>
	/// Input type (column 4 of the table) of the event being dispatched, or -1; icade_setState adds
	/// button type bits only when this is not -1.
	/// </summary>
	short icade_button_type_now;
	// Rows {code, 0 down / 1 up, button (0-3 up/right/down/left) or 4096 + sys_save index of the button, 0 down edge / 1 up edge, input type}, ended by -1.
	// Codes are the cases of key_code_event_*_chk: 24-27 the chk_real_ana_key bits 1/64/8/128 (type 0), 28-33 pad A/X/Y/B/L/R (type 1), 34 Return and 35-40 F1-F6 (type 2).
	// Return is the decide button of sys_save[102] and F1-F6 the buttons of sys_save[103..108]; pad A decides, B is sys_save[103] (back), X/Y/L/R are 104-107.
	static short[][] icade_key_code_tbl = {
		new short[] { 24, 0, 0, 0, 0 }, new short[] { 24, 1, 0, 1, 0 },
		new short[] { 25, 0, 1, 0, 0 }, new short[] { 25, 1, 1, 1, 0 },
		new short[] { 26, 0, 2, 0, 0 }, new short[] { 26, 1, 2, 1, 0 },
		new short[] { 27, 0, 3, 0, 0 }, new short[] { 27, 1, 3, 1, 0 },
		new short[] { 28, 0, 4096 + 102, 0, 1 }, new short[] { 28, 1, 4096 + 102, 1, 1 },
		new short[] { 31, 0, 4096 + 103, 0, 1 }, new short[] { 31, 1, 4096 + 103, 1, 1 },
		new short[] { 29, 0, 4096 + 104, 0, 1 }, new short[] { 29, 1, 4096 + 104, 1, 1 },
		new short[] { 30, 0, 4096 + 105, 0, 1 }, new short[] { 30, 1, 4096 + 105, 1, 1 },
		new short[] { 32, 0, 4096 + 106, 0, 1 }, new short[] { 32, 1, 4096 + 106, 1, 1 },
		new short[] { 33, 0, 4096 + 107, 0, 1 }, new short[] { 33, 1, 4096 + 107, 1, 1 },
		new short[] { 34, 0, 4096 + 102, 0, 2 }, new short[] { 34, 1, 4096 + 102, 1, 2 },
		new short[] { 35, 0, 4096 + 103, 0, 2 }, new short[] { 35, 1, 4096 + 103, 1, 2 },
		new short[] { 36, 0, 4096 + 104, 0, 2 }, new short[] { 36, 1, 4096 + 104, 1, 2 },
		new short[] { 37, 0, 4096 + 105, 0, 2 }, new short[] { 37, 1, 4096 + 105, 1, 2 },
		new short[] { 38, 0, 4096 + 106, 0, 2 }, new short[] { 38, 1, 4096 + 106, 1, 2 },
		new short[] { 39, 0, 4096 + 107, 0, 2 }, new short[] { 39, 1, 4096 + 107, 1, 2 },
		new short[] { 40, 0, 4096 + 108, 0, 2 }, new short[] { 40, 1, 4096 + 108, 1, 2 },
		new short[] { -1, 0, 0, 0, 0 }
	};
	/// <summary>
	/// Runs the option screen in two steps: it consumes icade_btn_num_trg to move
	/// check_dim_key_csr_x within the row at check_dim_key_csr_y, then applies a pending
	/// icade_opt_chg_btn assignment. idx_cnt_tbl gives the column count per row and syssave_idx_tbl
	/// the sys_save slot per row; a null typ_tbl reads as type 0 and skips the assignment step.
	/// </summary>
	private void icade_opt_chk(sbyte[] idx_cnt_tbl, sbyte[] syssave_idx_tbl, sbyte[] typ_tbl)
	{
		if (this.icade_btn_num_trg != -1)
		{
			if (this.icade_btn_num_trg == 1)
			{
				if (this.check_dim_key_csr_x == 0)
				{
					// With x at 0, x becomes the row's last column; a row with 3 entries gives 2.
					this.check_dim_key_csr_x = idx_cnt_tbl[this.check_dim_key_csr_y] - 1;
				}
				else
				{
					this.icade_csr_move_num_set(this.check_dim_key_csr_x, this.check_dim_key_csr_y, 0);
				}
			}
			else if (this.icade_btn_num_trg == 3)
			{
				// The opposite wrap: at the last column (count - 1) x returns to 0; any other
				// column is passed to icade_csr_move_num_set unchanged.
				if (this.check_dim_key_csr_x == idx_cnt_tbl[this.check_dim_key_csr_y] - 1)
				{
					this.check_dim_key_csr_x = 0;
				}
				else
				{
					this.icade_csr_move_num_set(this.check_dim_key_csr_x, this.check_dim_key_csr_y, 0);
				}
			}
			if (this.icade_btn_num_trg == 0 || this.icade_btn_num_trg == 2)
			{
				// Up or down (0 or 2) lands on a new row, so x is reloaded from that row's
				// setting; type 1 rows always start at column 0.
				int typ = (typ_tbl == null) ? 0 : typ_tbl[this.check_dim_key_csr_y];
				int saveIdx = syssave_idx_tbl[this.check_dim_key_csr_y];
				if (typ != 1)
				{
					this.check_dim_key_csr_x = this.gameLibWork.sys_save[saveIdx];
				}
				else
				{
					this.check_dim_key_csr_x = 0;
				}
				this.icade_csr_move_num_set(this.check_dim_key_csr_x, this.check_dim_key_csr_y, 0);
			}
			// Reset to -1 so the same trigger is not applied again on the next call.
			this.icade_btn_num_trg = -1;
		}
		if (this.icade_opt_chg_btn != -1 && typ_tbl != null)
		{
			int row = 0;
			int start = 0;
			// Finds the row holding flat index icade_opt_chg_num by adding up column counts. With
			// counts {3, 2, 4} and index 4: row 0 covers 0-2, and 4 < 3 + 2 stops at row 1.
			for (;;)
			{
				int cnt = idx_cnt_tbl[row];
				if (this.icade_opt_chg_num < start + cnt)
				{
					break;
				}
				start += cnt;
				row++;
			}
			int selRow = row;
			int selIdx = syssave_idx_tbl[selRow];
			int selBtn = this.gameLibWork.sys_save[selIdx];
			// Choosing the button the row already has changes nothing.
			if (selBtn != this.icade_opt_chg_btn)
			{
				row = 0;
				// A 0 in syssave_idx_tbl ends the rows here, unlike the -1 that ends the other
				// tables.
				while (syssave_idx_tbl[row] != 0)
				{
					// Only other type 1 rows are searched, whatever the type of the selected row.
					if (selRow != row && typ_tbl[row] == 1)
					{
						int otherIdx = syssave_idx_tbl[row];
						int otherBtn = this.gameLibWork.sys_save[otherIdx];
						if (otherBtn == this.icade_opt_chg_btn)
						{
							// The two rows swap buttons, so the chosen button is never held by
							// both. If no other type 1 row holds it, no assignment is made.
							this.gameLibWork.sys_save[otherIdx] = (sbyte)selBtn;
							this.gameLibWork.sys_save[selIdx] = (sbyte)this.icade_opt_chg_btn;
							this.snd_req_sub(this.gameLibWork, 24, 1);
							// The swap is played as sound 24, written through data_idx_save, then
							// passed on through icade_joy_data_work_set.
							this.data_idx_save(this.gameLibWork, this.gameLibWork.sys_save, 0, 0, 356);
							this.icade_joy_data_work_set();
						}
					}
					row++;
				}
			}
		}
	}

	/// <summary>
	/// Pulse value that holds each table entry for 2 sysTim ticks, so one cycle of 10 entries spans
	/// 20 ticks.
	/// </summary>
	private int icade_col_par_get()
	{
		return this.icade_col_par_get_sub(2, this.gameLibWork.sysTim);
	}

	private int icade_col_par_get_sub(int wait, int time)
	{
		int[] array = new int[]
		{
			99,
			87,
			75,
			62,
			51,
			51,
			62,
			75,
			87,
			99,
			-1
		};
		int count;
		// Counts the entries before the -1 end mark, 10 here, for the modulo below.
		for (count = 0; array[count] != -1; count++)
		{
		}
		// time / wait picks the step and % count wraps it; time 7 with wait 2 gives step 3, value
		// 62.
		return array[time / wait % count];
	}

	private int icade_fnt_col_get()
	{
		int[] array = new int[]
		{
			16777215,
			14737632,
			12632256,
			10526880,
			8421504,
			8421504,
			10526880,
			12632256,
			14737632,
			16777215,
			-1
		};
		int count;
		for (count = 0; array[count] != -1; count++)
		{
		}
		// Unlike icade_col_par_get, this has no wait divisor and moves one entry every sysTim
		// tick.
		return array[this.gameLibWork.sysTim % count];
	}

	private int b_icade_col_par_get()
	{
		return this.b_icade_col_par_get_sub(2, this.gameLibWork.sysTim);
	}

	/// <summary>
	/// Same stepping as icade_col_par_get_sub, but it reads the b_col_par_tbl field instead of a
	/// local array.
	/// </summary>
	private int b_icade_col_par_get_sub(int wait, int time)
	{
		int count;
		for (count = 0; this.b_col_par_tbl[count] != -1; count++)
		{
		}
		return this.b_col_par_tbl[time / wait % count];
	}

	private int b_up_icade_col_par_get_sub(int wait, int time)
	{
		int count;
		for (count = 0; this.b_up_col_par_tbl[count] != -1; count++)
		{
		}
		return this.b_up_col_par_tbl[time / wait % count];
	}

	/// <summary>
	/// True while any direction button (indices 0-3) is held; buttons 4-11 are not checked.
	/// </summary>
	private bool icade_move_key_on()
	{
		bool result = false;
		for (int i = 0; i <= 3; i++)
		{
			if (this.icade_button_selected[i])
			{
				result = true;
				break;
			}
		}
		return result;
	}

	private void icade_key_csr_init()
	{
		this.shared_data._selNum = -1;
	}

	/// <summary>
	/// _selNum of -1 means unset: the first call stores csr through icade_key_csr_set, and later
	/// calls return the stored value and ignore csr until icade_key_csr_init clears it.
	/// </summary>
	private int icade_key_csr_get(int csr)
	{
		if (this.shared_data._selNum == -1)
		{
			this.icade_key_csr_set(csr);
		}
		return this.shared_data._selNum;
	}

	private void icade_key_csr_set(int csr)
	{
		this.shared_data._selNum = csr;
		// Setting the cursor also positions it through check_dem_key_csr_pos_set with -1 as the
		// second argument.
		this.check_dem_key_csr_pos_set(csr, -1);
	}

	/// <summary>
	/// Clears all 12 button states and type bits and the dim-key and code-menu flags. The static
	/// icade_active is left as it is.
	/// </summary>
	private void icade_init()
	{
		for (int i = 0; i < 12; i++)
		{
			this.icade_button_selected[i] = false;
			this.icade_button_type[i] = 0;
		}
		this.dim_key_reset();
		this.code_escape_on = (this.code_menu_on = false);
		// With -1, presses record no type bits until icade_key_event_chk sets a type.
		this.icade_button_type_now = -1;
		this.icade_btn_on_cnt = 0;
		this.icade_joy_mem = 0L;
	}

	private void icade_setState(bool state, int button)
	{
		int num = -1;
		// Only a single bit 1..2048 maps to index 0-11; any other value leaves num at -1 and the
		// call does nothing.
		switch (button)
		{
		case 1:
			num = 0;
			break;
		case 2:
			num = 1;
			break;
		case 4:
			num = 2;
			break;
		case 8:
			num = 3;
			break;
		case 16:
			num = 4;
			break;
		case 32:
			num = 5;
			break;
		case 64:
			num = 6;
			break;
		case 128:
			num = 7;
			break;
		case 256:
			num = 8;
			break;
		case 512:
			num = 9;
			break;
		case 1024:
			num = 10;
			break;
		case 2048:
			num = 11;
			break;
		}
		if (num >= 0 && icade_active)
		{
			if (this.icade_button_type_now != -1)
			{
				if (state)
				{
					// A press adds the bit of the current input type, so a button held from two
					// sources keeps both bits, e.g. 2 | 4 = 6 for types 1 and 2. A release clears
					// every bit at once.
					this.icade_button_type[num] |= (short)(1 << this.icade_button_type_now);
				}
				else
				{
					this.icade_button_type[num] = 0;
				}
			}
			if (this.icade_button_selected[num] != state)
			{
				this.icade_button_selected[num] = state;
				// A press is taken only when no key is pending (sys_key_flg 0): it arms
				// sys_key_flg 1 with sys_key_wait 8. Buttons 0-3 set a one-step cursor delta (up y
				// -1, right x +1, down y +1, left x -1), and a press of the button in
				// sys_save[102] sets sys_menu_csr_select to 1.
				if (state && this.sys_key_flg == 0)
				{
					this.sys_key_flg = 1;
					this.sys_key_wait = 8;
					this.icade_btn_num = num;
					if (num >= 4)
					{
						if (num == this.gameLibWork.sys_save[102])
						{
							this.sys_menu_csr_select = 1;
						}
					}
					else
					{
						switch (num)
						{
						case 0:
							this.sys_menu_csr_add_x = 0;
							this.sys_menu_csr_add_y = -1;
							break;
						case 1:
							this.sys_menu_csr_add_x = 1;
							this.sys_menu_csr_add_y = 0;
							break;
						case 2:
							this.sys_menu_csr_add_x = 0;
							this.sys_menu_csr_add_y = 1;
							break;
						case 3:
							this.sys_menu_csr_add_x = -1;
							this.sys_menu_csr_add_y = 0;
							break;
						}
					}
				}
				else
				{
					// Also reached by a press while a key is still pending, which then sets
					// sys_key_flg to 3 and, for buttons 4-11, resets sys_menu_csr_select.
					if (this.sys_key_flg != 0)
					{
						this.sys_key_flg = 3;
					}
					if (num >= 4)
					{
						// A select state of 2 becomes -1 on release; any other state becomes 0.
						if (this.sys_menu_csr_select == 2)
						{
							this.sys_menu_csr_select = -1;
						}
						else
						{
							this.sys_menu_csr_select = 0;
						}
					}
				}
			}
		}
	}

	private void icade_buttonDown(int button)
	{
		this.icade_setState(true, button);
	}

	private void icade_buttonUp(int button)
	{
		this.icade_setState(false, button);
	}

	/// <summary>
	/// Returns the first row carrying keyCode, which is the down row because each code's down row
	/// comes before its up row; returns -1 if the code is absent.
	/// </summary>
	private int icade_key_code_tbl_idx_get(int keyCode)
	{
		int result = -1;
		for (int i = 0; gameSystem.icade_key_code_tbl[i][0] != -1; i++)
		{
			if (gameSystem.icade_key_code_tbl[i][0] == keyCode)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// True on the call where code goes down: codes 24-27 test the trigger bits, and 28-33 map to
	/// pad button indices 4, 6, 7, 5, 9 and 8.
	/// </summary>
	private bool key_code_event_down_chk(int code)
	{
		bool result = false;
		switch (code)
		{
		case 24:
			if ((this.chk_real_ana_key_trg & 1L) != 0L)
			{
				result = true;
			}
			break;
		case 25:
			if ((this.chk_real_ana_key_trg & 64L) != 0L)
			{
				result = true;
			}
			break;
		case 26:
			if ((this.chk_real_ana_key_trg & 8L) != 0L)
			{
				result = true;
			}
			break;
		case 27:
			if ((this.chk_real_ana_key_trg & 128L) != 0L)
			{
				result = true;
			}
			break;
		case 28:
			result = this.Input_GetButtonDown(4);
			break;
		case 29:
			result = this.Input_GetButtonDown(6);
			break;
		case 30:
			result = this.Input_GetButtonDown(7);
			break;
		case 31:
			result = this.Input_GetButtonDown(5);
			break;
		case 32:
			result = this.Input_GetButtonDown(9);
			break;
		case 33:
			result = this.Input_GetButtonDown(8);
			break;
		case 34:
			result = Input.GetKeyDown(KeyCode.Return);
			break;
		case 35:
			result = Input.GetKeyDown(KeyCode.F1);
			break;
		case 36:
			result = Input.GetKeyDown(KeyCode.F2);
			break;
		case 37:
			result = Input.GetKeyDown(KeyCode.F3);
			break;
		case 38:
			result = Input.GetKeyDown(KeyCode.F4);
			break;
		case 39:
			result = Input.GetKeyDown(KeyCode.F5);
			break;
		case 40:
			result = Input.GetKeyDown(KeyCode.F6);
			break;
		}
		return result;
	}

	private bool key_code_event_up_chk(int code)
	{
		bool result = false;
		switch (code)
		{
		case 24:
			// Up edge from two snapshots: the bit was set in the old read and is clear in the
			// current one.
			if ((this.chk_real_ana_key_old & 1L) != 0L && (this.chk_real_ana_key & 1L) == 0L)
			{
				result = true;
			}
			break;
		case 25:
			if ((this.chk_real_ana_key_old & 64L) != 0L && (this.chk_real_ana_key & 64L) == 0L)
			{
				result = true;
			}
			break;
		case 26:
			if ((this.chk_real_ana_key_old & 8L) != 0L && (this.chk_real_ana_key & 8L) == 0L)
			{
				result = true;
			}
			break;
		case 27:
			if ((this.chk_real_ana_key_old & 128L) != 0L && (this.chk_real_ana_key & 128L) == 0L)
			{
				result = true;
			}
			break;
		case 28:
			result = this.Input_GetButtonUp(4);
			break;
		case 29:
			result = this.Input_GetButtonUp(6);
			break;
		case 30:
			result = this.Input_GetButtonUp(7);
			break;
		case 31:
			result = this.Input_GetButtonUp(5);
			break;
		case 32:
			result = this.Input_GetButtonUp(9);
			break;
		case 33:
			result = this.Input_GetButtonUp(8);
			break;
		case 34:
			result = Input.GetKeyUp(KeyCode.Return);
			break;
		case 35:
			result = Input.GetKeyUp(KeyCode.F1);
			break;
		case 36:
			result = Input.GetKeyUp(KeyCode.F2);
			break;
		case 37:
			result = Input.GetKeyUp(KeyCode.F3);
			break;
		case 38:
			result = Input.GetKeyUp(KeyCode.F4);
			break;
		case 39:
			result = Input.GetKeyUp(KeyCode.F5);
			break;
		case 40:
			result = Input.GetKeyUp(KeyCode.F6);
			break;
		}
		return result;
	}

	/// <summary>
	/// Level check (held now) with the same code-to-source mapping as the edge checks;
	/// icade_key_err_release_chk uses it to see whether a source is still held.
	/// </summary>
	private bool key_code_event_now_chk(int code)
	{
		bool result = false;
		switch (code)
		{
		case 24:
			if ((this.chk_real_ana_key & 1L) != 0L)
			{
				result = true;
			}
			break;
		case 25:
			if ((this.chk_real_ana_key & 64L) != 0L)
			{
				result = true;
			}
			break;
		case 26:
			if ((this.chk_real_ana_key & 8L) != 0L)
			{
				result = true;
			}
			break;
		case 27:
			if ((this.chk_real_ana_key & 128L) != 0L)
			{
				result = true;
			}
			break;
		case 28:
			result = this.Input_GetButton(4);
			break;
		case 29:
			result = this.Input_GetButton(6);
			break;
		case 30:
			result = this.Input_GetButton(7);
			break;
		case 31:
			result = this.Input_GetButton(5);
			break;
		case 32:
			result = this.Input_GetButton(9);
			break;
		case 33:
			result = this.Input_GetButton(8);
			break;
		case 34:
			result = Input.GetKey(KeyCode.Return);
			break;
		case 35:
			result = Input.GetKey(KeyCode.F1);
			break;
		case 36:
			result = Input.GetKey(KeyCode.F2);
			break;
		case 37:
			result = Input.GetKey(KeyCode.F3);
			break;
		case 38:
			result = Input.GetKey(KeyCode.F4);
			break;
		case 39:
			result = Input.GetKey(KeyCode.F5);
			break;
		case 40:
			result = Input.GetKey(KeyCode.F6);
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns the first row whose edge fires this call, checking the down edge for column 3 = 0
	/// and the up edge otherwise. At most one event is found per call, and rows earlier in the
	/// table win.
	/// </summary>
	private int icade_key_idx_get()
	{
		int result = -1;
		for (int i = 0; gameSystem.icade_key_code_tbl[i][0] != -1; i++)
		{
			if (gameSystem.icade_key_code_tbl[i][3] == 0)
			{
				if (this.key_code_event_down_chk(gameSystem.icade_key_code_tbl[i][0]))
				{
					result = i;
					break;
				}
			}
			else if (this.key_code_event_up_chk(gameSystem.icade_key_code_tbl[i][0]))
			{
				result = i;
				break;
			}
		}
		return result;
	}

	private int icade_key_code_idx_get(int id)
	{
		int num = gameSystem.icade_key_code_tbl[id][2];
		// Bit 4096 marks an indirect entry: the low 12 bits are a sys_save index whose value is
		// the button. Row {28, 0, 4096 + 102, ...} returns sys_save[102].
		if ((num & 4096) != 0)
		{
			num &= 4095;
			num = this.gameLibWork.sys_save[num];
		}
		return num;
	}

	/// <summary>
	/// Sweeps the up rows for buttons still marked held by an input type whose source now reads up,
	/// and releases them. heldMask keeps a button held if any source mapped to it, such as pad A
	/// and Return both on sys_save[102], is still down.
	/// </summary>
	private void icade_key_err_release_chk()
	{
		int heldMask = 0;
		int releaseMask = 0;
		for (int i = 0; gameSystem.icade_key_code_tbl[i][0] != -1; i++)
		{
			if (gameSystem.icade_key_code_tbl[i][1] == 1 && gameSystem.icade_key_code_tbl[i][3] == 1)
			{
				int btn = this.icade_key_code_idx_get(i);
				int type = gameSystem.icade_key_code_tbl[i][4];
				if (this.icade_button_selected[btn] && (this.icade_button_type[btn] & (1 << type)) != 0)
				{
					int bit = 1 << btn;
					if ((heldMask & bit) == 0 && !this.key_code_event_now_chk(gameSystem.icade_key_code_tbl[i][0]))
					{
						this.icade_button_type_now = (short)type;
						releaseMask |= bit;
					}
					else
					{
						heldMask |= bit;
						// A still-held source cancels a release that an earlier row marked, and
						// heldMask stops later rows from marking the button again.
						releaseMask &= ~bit;
					}
				}
			}
		}
		if (releaseMask != 0)
		{
			for (int i = 0; i < 12; i++)
			{
				if ((releaseMask & (1 << i)) != 0)
				{
					// Each release is sent as its bit, so icade_setState maps it back to the same
					// index.
					this.icade_buttonUp(1 << i);
				}
			}
		}
	}

	public void icade_key_event_chk()
	{
		// One table row per call. When no row fires, the fallback sweep releases buttons whose up
		// edge went unseen.
		int num = this.icade_key_idx_get();
		if (num >= 0)
		{
			int num2 = this.icade_key_code_idx_get(num);
			// Set before dispatch so icade_setState records or clears the type bit of this source.
			this.icade_button_type_now = gameSystem.icade_key_code_tbl[num][4];
			if (gameSystem.icade_key_code_tbl[num][1] == 0)
			{
				this.icade_buttonDown(1 << num2);
			}
			else
			{
				this.icade_buttonUp(1 << num2);
			}
		}
		else
		{
			this.icade_key_err_release_chk();
		}
		// Raised only after dispatch, so an event found on the very first call is ignored by
		// icade_setState.
		if (!icade_active)
		{
			icade_active = true;
		}
	}

	/// <summary>
	/// Key-down test of a fixed joystick button per code 100-108, read straight from Input; isCheck
	/// false or any other code gives false. Several codes share a button: 100, 102, 103 and 106 all
	/// read JoystickButton2.
	/// </summary>
	public bool IsButtonDownSoftKey(int sftKeyCheck, bool isCheck = true)
	{
		bool result = false;
		if (isCheck)
		{
			switch (sftKeyCheck)
			{
			case 100:
				result = Input.GetKeyDown(KeyCode.JoystickButton2);
				break;
			case 101:
				result = Input.GetKeyDown(KeyCode.JoystickButton4);
				break;
			case 102:
				result = Input.GetKeyDown(KeyCode.JoystickButton2);
				break;
			case 103:
				result = Input.GetKeyDown(KeyCode.JoystickButton2);
				break;
			case 104:
				result = Input.GetKeyDown(KeyCode.JoystickButton4);
				break;
			case 105:
				result = Input.GetKeyDown(KeyCode.JoystickButton5);
				break;
			case 106:
				result = Input.GetKeyDown(KeyCode.JoystickButton2);
				break;
			case 107:
				result = Input.GetKeyDown(KeyCode.JoystickButton1);
				break;
			case 108:
				result = Input.GetKeyDown(KeyCode.JoystickButton0);
				break;
			}
		}
		return result;
	}

	private int[] b_col_par_tbl = { 99, 87, 75, 62, 51, 51, 62, 75, 87, 99, -1 };	// loading-gauge alpha pulse (percent, -1 ends), the table of icade_col_par_get_sub

	private int[] b_up_col_par_tbl = { 99, 87, 75, 62, 51, 51, 62, 75, 87, 99, -1 };	// same pulse; b_up_icade_col_par_get_sub has no caller

	private bool[] icade_button_selected = new bool[12];	// buttons 0-11 of icade_setState

	private short[] icade_button_type = new short[12];	// per button, bits 1 << input type of the pressing rows


}
