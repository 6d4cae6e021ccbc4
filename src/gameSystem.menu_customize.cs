/*
 * Runs the party equipment page and the stat upgrade page of the customise menu, plus the
 * item-picking sub-menu that one equipment slot opens. menu_customize_init registers ctrl, draw
 * and ret handlers through add_menu. menu_customize_ctrl then reads touch keys and the confirm key
 * to pick a slot, ask about best gear or auto-upgrade, or push menu_soubi_sub_init, whose own
 * handlers run until kill_menu pops them. Both levels share GameLib state: selEqu is the chosen
 * slot, show_chr the shown member, have_item_list with itemIdx and itemIdxSta the paged list, and
 * customize_jump_flg marks the sub-menu as opened from the customise page. After an item is
 * equipped there, ChrTexReset reloads only the model textures whose numbers changed since
 * ChrTexNoKeep last recorded them.
 */
using System;
using UnityEngine;
using UI = UnityEngine.UI;
using System.Runtime.CompilerServices;

public partial class gameSystem
{
	// Fields first used in this file (their declarations were missing).
	// The item, skill and description texts are not in the sources: each reads as its own name
	// (item_nam0, item_setumei0 …), two description lines an item or skill.
	static string[] item_nam_tbl = names("item_nam", 392);
	/// <summary>
	/// Two lines per item: item n's description is entries 2n and 2n + 1, which is how
	/// menu_soubi_sub_draw reads them.
	/// </summary>
	static string[] item_setumei_tbl = names("item_setumei", 392 * 2);
	/// <summary>
	/// When false, the skill panel in menu_soubi_sub_draw shrinks the font by 2 and moves its text
	/// down 1 pixel, then restores the size.
	/// </summary>
	public static bool japan;
	/// <summary>
	/// The touch-key masks in this file are sums of these bits. 4177920 is bits 14-21 (keys 0-7,
	/// one page of items) and 16760832 is bits 14-23 (keys 0-9). 507904 is bits 14-18 (keys 0-4),
	/// 6291456 is keys 7 and 8, and 50331648 is keys 10 and 11.
	/// </summary>
	static long[] sc_key_tbl = { 1L << 14, 1L << 15, 1L << 16, 1L << 17, 1L << 18, 1L << 19, 1L << 20, 1L << 21, 1L << 22, 1L << 23, 1L << 24, 1L << 25, 1L << 26, 1L << 27, 1L << 28, 1L << 29, 1L << 30, 1L << 31, 1L << 32, 1L << 33, 1L << 34, 1L << 35, 1L << 36, 1L << 37, 1L << 38, 1L << 39, 1L << 40, 1L << 41, 1L << 42, 1L << 43, 1L << 44, 1L << 45 };	// index i is touch key 14 + i (tap_key_get, gameSystem.touch_move.cs): the key bits _KEY_DIR_0 .. _KEY_DIR_31
	/// <summary>
	/// Screen offsets; menu_soubi_sub_draw passes their negatives as the drag area's origin.
	/// </summary>
	int screen_ofx;
	int screen_ofy;
	static string[] skill_name_tbl = names("skill_name", 237);	// one name for each row of skill_data_tbl
	/// <summary>
	/// Two lines per skill, indexed like item_setumei_tbl; the fairy panel reads skill 75 + (item -
	/// 260).
	/// </summary>
	static string[] skill_setumei_tbl = names("skill_setumei", 237 * 2);

	/// <summary>
	/// Builds count placeholder strings of name plus index, e.g. names("item_nam", 392) gives
	/// "item_nam0" to "item_nam391".
	/// </summary>
	static string[] names(string name, int count)
	{
		string[] t = new string[count];
		for (int i = 0; i < count; i++)
		{
			t[i] = name + i;
		}
		return t;
	}
	/// <summary>
	/// Nonzero makes picking a new answer in the best-gear question confirm it at once, instead of
	/// only moving the choice.
	/// </summary>
	private byte touch_mode;
	// Where each equipment slot keeps its piece (+ chr): 0 right weapon, 1 armour, 2-4 the others, 5
	// left weapon, 6-9 the four item slots a member joining (CON) checks; item_type_tbl 1 marks the
	// weapon slots.
	private int[] soubi_idx_tbl = { 675, 683, 691, 627, 755, 985, 4110, 4118, 4126, 4134 };
	private int[] soubi_type_tbl = { 0, 1, 2, 3, 4, 5 };	// the list type of each equipment slot (0 and 5 the weapons)
	// The items each other slot takes: 1 armour, 2 fairies, 3 accessories, 4 the hero's gear.
	private int[][] soubi_item_tbl = { null, new int[] { 170, 212 }, new int[] { 260, 290 }, new int[] { 212, 226 }, new int[] { 226, 240 } };
	/// <summary>
	/// 1 marks the slots whose list entries are owned-weapon records, which menu_soubi_sub_ctrl
	/// converts to an item number before equipping.
	/// </summary>
	private int[] item_type_tbl = { 1, 0, 0, 0, 0, 1 };
	// The cursor layouts of the key-driven screens: rows of touch-key indices (sc_key_tbl). 8, 9
	// and 14 the monster book's buttons on a monster (the next one not looked at 8, the next
	// heading 9, its place on the world map 6; twice, as the jump to the next one not looked at
	// puts the cursor on row 1 of 8 or 9), 10 on a heading; 12 the fairy garden's three plots
	// (4-6) over their fairies (7-9); 13 the upgrade page (stats 0-4, auto-upgrade 5), 19 the
	// field's ring menu as cock_waku_draw lays it out (garden 4 and save 22, world map 3 and
	// escape 25, the menu 26 below), 20 a member's equipment (slots 0-3, best gear for it 5 or for
	// all 6), 22 the hero's (slots 0-5, best gear 10 and 11).
	private short[][][] hard_key_tbl = new System.Func<short[][][]>(() => {
		// Only the layouts set below are built; every other index of the 23 stays null.
		short[][][] t = new short[23][][];
		t[8] = t[9] = t[14] = new short[][] { new short[] { 8, 9, 6 }, new short[] { 8, 9, 6 } };
		t[10] = new short[][] { new short[] { 8, 9 } };
		t[13] = new short[][] { new short[] { 0 }, new short[] { 1 }, new short[] { 2 }, new short[] { 3 }, new short[] { 4 }, new short[] { 5 } };
		t[12] = new short[][] { new short[] { 4, 5, 6 }, new short[] { 7, 8, 9 } };
		t[19] = new short[][] { new short[] { 4, 22 }, new short[] { 3, 25 }, new short[] { 26, 26 } };
		t[20] = new short[][] { new short[] { 0, 1 }, new short[] { 2, 3 }, new short[] { 5, 6 } };
		t[22] = new short[][] { new short[] { 0, 1 }, new short[] { 2, 3 }, new short[] { 4, 5 }, new short[] { 10, 11 } };
		return t;
	})();
	// Each item: [0] kind bits (1 a weapon, 0x80 held in the bag list, 0x10 usable from the menu), [1] grade,
	// [2] effect (1-8 heals HP by item_heal_hp_add_tbl[effect - 1]), [3] the members (bits) who
	// can hold a weapon. Plainest data: item 0 heals, item 1 is held but has no use in the menu,
	// item 2 revives (27: shown greyed in battle while no one is down), item 240 (a garden seed) is held,
	// every weapon suits every member.
	private int[][] item_dat_tbl = new System.Func<int[][]>(() => {
		int[][] t = new int[392][];
		for (int i = 0; i < t.Length; i++)
		{
			t[i] = new int[] { (i >= 90 && i < 170) ? 1 : 0, 0, 0, (i >= 90 && i < 170) ? 0xf : 0 };
		}
		t[0] = new int[] { 0x90, 0, 1, 0 };
		t[1] = new int[] { 0x80, 0, 0, 0 };
		t[2] = new int[] { 0x90, 0, 27, 0 };
		t[240] = new int[] { 0x80, 0, 0, 0 };
		return t;
	})();
	private byte[] wep_tex_chg_tbl = new byte[80];	// texture number of weapons 90-169 (all the first)
	private byte[] amr_tex_chg_tbl = new byte[56];	// and of armours 170-225
	/// <summary>
	/// Brings one member's model textures in line with the equipment in scr_hensu: right weapon at
	/// 675 + chr, left weapon at 985 + chr, armour at 683 + chr. A part is reloaded only when its
	/// table texture number differs from the number cached for dataIdx. The changed texture slots
	/// are collected so set_material runs once for all of them, after which ChrTexNoKeep records
	/// the new numbers. A slot value of -1 means empty and loads variant p0.
	/// </summary>
	private void ChrTexReset(GameLib app, int chr, int objIdx, int dataIdx)
	{
		// num counts the texture slots changed, at most 5: one per weapon and three for a member's
		// body.
		int num = 0;
		int num3;
		int[] tex_info = new int[5];
		num3 = 0;
		// Weapon item numbers start at 90, so item 90 is table entry 0; lower values keep texture
		// number 0.
		if (app.scr_hensu[675 + chr] >= 90)
		{
			num3 = (int)this.wep_tex_chg_tbl[app.scr_hensu[675 + chr] - 90];
		}
		if (app.topChaWepTexNo[dataIdx] != num3)
		{
			// Right-weapon texture slot: 108, or 132 for chr 0, offset by objIdx.
			int idx = 108;
			if (chr == 0)
			{
				idx = 132;
			}
			string text = GTEXT.TEXT.no5326;
			// sys_save[145] == 0 picks the folder with the _low suffix; the same test is made for
			// each part.
			if (app.sys_save[145] == 0)
			{
				text = "weapon_low";
			}
			deleteTexture2(idx);
			if (app.scr_hensu[675 + chr] != -1)
			{
				// The path is folder + "/w0" + chr + "p" + texture number, e.g. chr 2 holding
				// weapon 95 with table value 0 gives ".../w02p0".
				makeTexture_png(idx + objIdx, string.Concat(new object[]
				{
					text,
					"/w0",
					chr,
					"p",
					this.wep_tex_chg_tbl[app.scr_hensu[675 + chr] - 90]
				}), 1);
			}
			else
			{
				makeTexture_png(idx + objIdx, string.Concat(new object[]
				{
					text,
					"/w0",
					chr,
					"p0"
				}), 1);
			}
			tex_info[num++] = idx + objIdx;
		}
		num3 = 0;
		if (app.scr_hensu[985 + chr] >= 90)
		{
			num3 = (int)this.wep_tex_chg_tbl[app.scr_hensu[985 + chr] - 90];
		}
		if (app.topChaWep2TexNo[dataIdx] != num3)
		{
			string text2 = "weapon";
			if (app.sys_save[145] == 0)
			{
				text2 = "weapon_low";
			}
			// The left weapon always uses slot 108 + objIdx, for the hero too.
			deleteTexture2(108);
			if (app.scr_hensu[985 + chr] != -1)
			{
				makeTexture_png(108 + objIdx, string.Concat(new object[]
				{
					text2,
					"/w0",
					chr,
					"p",
					this.wep_tex_chg_tbl[app.scr_hensu[985 + chr] - 90]
				}), 1);
			}
			else
			{
				makeTexture_png(108 + objIdx, string.Concat(new object[]
				{
					text2,
					"/w0",
					chr,
					"p0"
				}), 1);
			}
			tex_info[num++] = 108 + objIdx;
		}
		num3 = 0;
		// Armour numbers start at 170, so item 170 is amr_tex_chg_tbl entry 0.
		if (app.scr_hensu[683 + chr] >= 170)
		{
			num3 = (int)this.amr_tex_chg_tbl[app.scr_hensu[683 + chr] - 170];
		}
		if (app.topChaBodyTexNo[dataIdx] != num3)
		{
			// The hero's armour changes one leg texture at 116. Other members change three
			// textures: cha at 100, a at 116 and b at 124.
			if (chr == 0)
			{
				string text3 = "leg";
				if (app.sys_save[145] == 0)
				{
					text3 = "leg_low";
				}
				if (app.scr_hensu[683 + chr] >= 170)
				{
					makeTexture_png(116 + objIdx, string.Concat(new object[]
					{
						text3,
						"/leg00p",
						this.amr_tex_chg_tbl[app.scr_hensu[683 + chr] - 170]
					}), 1);
				}
				else
				{
					makeTexture_png(116 + objIdx, text3 + GTEXT.TEXT.no5341, 1);
				}
				tex_info[num++] = 116 + objIdx;
			}
			else
			{
				string text4 = "cha";
				if (app.sys_save[145] == 0)
				{
					text4 = "cha_low";
				}
				if (app.scr_hensu[683 + chr] >= 170)
				{
					makeTexture_png(100 + objIdx, string.Concat(new object[]
					{
						text4,
						"/cha0",
						chr,
						"p",
						this.amr_tex_chg_tbl[app.scr_hensu[683 + chr] - 170]
					}), 1);
					makeTexture_png(116 + objIdx, string.Concat(new object[]
					{
						text4,
						"/a0",
						chr,
						"p",
						this.amr_tex_chg_tbl[app.scr_hensu[683 + chr] - 170]
					}), 1);
					makeTexture_png(124 + objIdx, string.Concat(new object[]
					{
						text4,
						"/b0",
						chr,
						"p",
						this.amr_tex_chg_tbl[app.scr_hensu[683 + chr] - 170]
					}), 1);
				}
				else
				{
					makeTexture_png(100 + objIdx, string.Concat(new object[]
					{
						text4,
						"/cha0",
						chr,
						"p0"
					}), 1);
					makeTexture_png(116 + objIdx, string.Concat(new object[]
					{
						text4,
						"/a0",
						chr,
						"p0"
					}), 1);
					makeTexture_png(124 + objIdx, string.Concat(new object[]
					{
						text4,
						"/b0",
						chr,
						"p0"
					}), 1);
				}
				tex_info[num++] = 100 + objIdx;
				tex_info[num++] = 116 + objIdx;
				tex_info[num++] = 124 + objIdx;
			}
		}
		// Nothing is rebuilt or recorded when no part changed.
		if (num != 0)
		{
			this.GSYS.set_material(objIdx, -2, 0, 1, objIdx, tex_info, num);
			this.ChrTexNoKeep(app, chr, dataIdx);
		}
	}
	/// <summary>
	/// Opens the item list for slot selEqu. It resets cursor and page, then fills have_item_list
	/// through soubi_list_set, for member 0 when customize_jump_flg is set and otherwise for party
	/// place show_chr. It then resets flick and page-button state and pushes the sub-menu's
	/// handlers.
	/// </summary>
	private void menu_soubi_sub_init(GameLib app)
	{
		app.joy_wait = 5L;
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		app.genCnt = 0;
		app.show_equ_sel = 1;
		if (app.customize_jump_flg)
		{
			this.soubi_list_set(app, 0, app.selEqu);
		}
		else
		{
			this.soubi_list_set(app, app.scr_hensu[1211 + (int)app.show_chr], app.selEqu);
		}
		this.menu_flick_init(app);
		this.page_window_touch_init(app);
		this.add_menu(new gameSystem.Delegate(this.menu_soubi_sub_ctrl), new gameSystem.Delegate(this.menu_soubi_sub_draw), new gameSystem.Delegate(this.menu_soubi_sub_ret));
	}
	/// <summary>
	/// Each frame handles page flicks and page buttons first. Only when neither acted (num2 == 0)
	/// does it read touches, the confirm key and cursor moves on the list, shown 8 entries a page
	/// in 2 columns. Confirming equips the chosen entry and closes the sub-menu. Last,
	/// menu_flick_ctrl scrolls the page and carries the cursor with it.
	/// </summary>
	private void menu_soubi_sub_ctrl(GameLib app)
	{
		int num;
		int num2;
		int num3 = 0;
		int num4 = 8;
		num4 = 8;
		// num becomes the first index of the last page: 13 entries give 8, while exactly 16 give
		// 16 and then 8 after the step below, so a full last page is not followed by an empty one.
		num = app.have_item_list_max / num4 * num4;
		if (num == app.have_item_list_max)
		{
			num -= num4;
		}
		num2 = this.menu_flick_chk(app, app.itemIdxSta, num);
		if (num2 == 0)
		{
			// There are (max + 7) / 8 pages and the current page is itemIdxSta / 8. A touched
			// button returns page + 1, so num2 - 1 is the page touched; touching the current page
			// only resets the buttons.
			num2 = this.page_window_touch_ctrl(app, 480, 428, 22, 36, (app.have_item_list_max + num4 - 1) / num4, app.itemIdxSta / num4);
			if (num2 > 0)
			{
				if (num2 - 1 != app.itemIdxSta / num4)
				{
					this.snd_req_sub(app, 24, 1);
					this.menu_flick_set(app, num2 - 1, app.itemIdxSta, num4, 0);
				}
				else
				{
					this.page_window_touch_init(app);
				}
			}
		}
		else if (num2 == 2)
		{
			// Results 2 and 3 from menu_flick_chk jump to the first and the last page.
			this.menu_flick_set(app, 0, app.itemIdxSta, num4, 1);
		}
		else if (num2 == 3)
		{
			this.menu_flick_set(app, num / num4, app.itemIdxSta, num4, 1);
		}
		if (num2 == 0)
		{
			// A 9999 entry is read as nowSoubiIdx.
			int num5 = (int)app.have_item_list[app.itemIdx];
			if (num5 == 9999)
			{
				num5 = app.nowSoubiIdx;
			}
			// A touch on page key k (0-7) picks entry itemIdxSta + k. Touching the entry already
			// under the cursor confirms it, as the confirm key does. Touches are ignored while
			// joyCnt has any bit of 1225.
			if ((app.joyCnt & 1225L) == 0L && (app.joyOldOffTrg & 4177920L) != 0L)
			{
				num = this.get_sc_key_idx(app.joyOldOffTrg & 4177920L) + app.itemIdxSta;
				if (app.itemIdx != num)
				{
					this.snd_req_sub(app, 23, 1);
					app.itemIdx = num;
				}
				else
				{
					num3 = 1;
				}
			}
			if ((app.joyTrg & 1024L) != 0L || num3 != 0)
			{
				// The member whose slot changes: party place show_chr, or 0 when selMnu is 7.
				num = (int)app.scr_hensu[1211 + (int)app.show_chr];
				if (app.selMnu == 7)
				{
					num = 0;
				}
				if (app.have_item_list_max > 0)
				{
					// Equipping goes ahead for the worn entry, any of slots 0-5, an item with an
					// effect, an item that chr_soubi_chk returns 0 for, or the item already in
					// that slot; otherwise nothing happens.
					if (app.have_item_list[app.itemIdx] == 9999 || app.selEqu < 6 || this.item_dat_tbl[(int)app.have_item_list[app.itemIdx]][2] != 0 || this.chr_soubi_chk(app, (int)app.show_chr, (int)app.have_item_list[app.itemIdx]) == 0 || (int)app.scr_hensu[this.soubi_idx_tbl[app.selEqu] + num] == (int)app.have_item_list[app.itemIdx])
					{
						this.snd_req_sub(app, 24, 1);
						num2 = (int)app.have_item_list[app.itemIdx];
						// For weapon slots the entry is an owned-weapon record: the low byte of
						// scr_hensu[1865 + entry] plus 90 is the weapon item, and the high byte
						// moves to bits 16 and up. E.g. record 0x0305 gives (3 << 16) | 95 =
						// 196703.
						if (num2 != 9999 && this.item_type_tbl[app.selEqu] == 1)
						{
							num2 = (short)((int)app.scr_hensu[1865 + (int)app.have_item_list[app.itemIdx]] & 255);
							num2 = ((short)((int)app.scr_hensu[1865 + (int)app.have_item_list[app.itemIdx]] >> 8 & 255) & 255) << 16 | (num2 & 255) + 90;
						}
						this.item_soubi(app, app.selEqu, num2, num, -1, 0);
						this.soubi_list_set(app, num, app.selEqu);
						// Changing the hero's slot 4 can change the layout: 22 plus the grade of
						// the item in scr_hensu[755] once it is 226 or above. The cursor keeps its
						// place.
						if (num == 0 && app.selEqu == 4)
						{
							if ((int)app.scr_hensu[755] >= 226)
							{
								this.hard_key_init(app, 22 + this.item_dat_tbl[(int)app.scr_hensu[755]][1], app.hard_key_x, (int)app.hard_key_y, 0, 0);
							}
							else
							{
								this.hard_key_init(app, 22, app.hard_key_x, (int)app.hard_key_y, 0, 0);
							}
						}
						this.sint_set2(app, app.scr_hensu, 555 + num, 1276 + num, this.chr_para_get(app, num, 8));
						app.itemIdx = 0;
						app.itemIdxSta = 0;
						app.show_equ_sel = 0;
						app.joy_wait = 5L;
						this.kill_menu();
						// Back on the customise page, both branches rebuild chr 0's textures: into
						// object 0 when scr_hensu[1219] is nonzero, otherwise into object 4. The
						// flag is then cleared.
						if (app.customize_jump_flg)
						{
							if (app.scr_hensu[1219] != 0)
							{
								this.ChrTexReset(app, 0, 0, 1);
							}
							else
							{
								this.ChrTexReset(app, (int)app.scr_hensu[1219], 4, 1);
							}
							app.customize_jump_flg = false;
						}
					}
				}
			}
			else if (app.have_item_list_max > 0 && num5 >= 260 && num5 < 290 && ((app.joyOldOffTrg & 34359738368L) != 0L || this.IsButtonDownSoftKey(103, true)))
			{
				// Fairies (items 260-289) open yousei_list_init through touch key 21 (bit 35) or
				// soft key 103.
				this.snd_req_sub(app, 24, 1);
				this.yousei_list_init(app);
			}
			else
			{
				num = app.itemIdx;
				this.item_csr_ctrl3(app, 4, app.have_item_list_max, 2, ref app.itemIdx, ref app.itemIdxSta);
				// If the cursor did not move, bit 1 of joyCnt moves it 6 entries (3 rows) on and
				// steps back 2 at a time until it is inside the list; e.g. entry 1 of 5 goes to 7,
				// then 5, then 3. Bit 8 puts it on the page's first row, in the same column.
				if (num == app.itemIdx)
				{
					if ((app.joyCnt & 1L) != 0L)
					{
						app.itemIdx = app.itemIdx + num4 - 2;
						while (app.itemIdx >= app.have_item_list_max)
						{
							app.itemIdx -= 2;
						}
					}
					else if ((app.joyCnt & 8L) != 0L)
					{
						app.itemIdx = app.itemIdxSta + app.itemIdx % 2;
					}
					if (num != app.itemIdx)
					{
						this.snd_req_sub(app, 23, 1);
					}
				}
			}
		}
		// num keeps the page start from before the scroll, so the cursor can move by the same
		// amount.
		num = app.itemIdxSta;
		int num7 = this.menu_flick_ctrl(app, ref app.itemIdxSta, num4);
		if (num7 != 0)
		{
			if (app.menu_flick_jump_idx >= 0)
			{
				// A pending jump sets both page start and cursor, with jump_csr overriding the
				// cursor; both are reset to -1 after.
				app.itemIdx = (app.itemIdxSta = app.menu_flick_jump_idx);
				if (app.menu_flick_jump_csr >= 0)
				{
					app.itemIdx = app.menu_flick_jump_csr;
				}
				app.menu_flick_jump_idx = -1;
				app.menu_flick_jump_csr = -1;
			}
			else
			{
				app.itemIdx += app.itemIdxSta - num;
			}
			// The cursor is clamped to the last entry, since a scroll can run past the list's end.
			if (app.itemIdx >= app.have_item_list_max)
			{
				app.itemIdx = app.have_item_list_max - 1;
			}
		}
	}
	/// <summary>
	/// Draws the frame, the member's status (unless opened from customise), the page buttons and
	/// the 8-entry list in 2 columns. The top shows the two description lines of the entry under
	/// the cursor. Details are drawn only while menu_pos_spd_x is 0.
	/// </summary>
	private void menu_soubi_sub_draw(GameLib app)
	{
		int num;
		int num2;
		int num3;
		int num4;
		int num5;
		int num6;
		num5 = (int)app.scr_hensu[1211 + (int)app.show_chr];
		int num7 = (int)app.have_item_list[app.itemIdx];
		if (num7 == 9999)
		{
			num7 = app.nowSoubiIdx;
		}
		this.window_draw(app, 0, 0, 960, 70, 8, 0, 100, 100);
		if (app.customize_jump_flg && this.soubi_type_tbl[app.selEqu] >= 6)
		{
			this.window_draw(app, 50, 74, 860, 400, 16, 0, 100, 100);
			if (app.have_item_list_max > 0 && app.menu_pos_spd_x == 0)
			{
				this.window_draw(app, 295, 476, 370, 72, 32, 0, 100, 100);
				this.window_draw(app, 317, 484, 58, 58, 256, 0, 100, 100);
				this.window_draw(app, 383, 484, 245, 28, 256, 0, 100, 100);
				this.window_draw(app, 383, 516, 140, 24, 256, 0, 100, 100);
				this.window_draw(app, 528, 516, 100, 24, 256, 0, 100, 100);
				this.window_draw(app, 90, 550, 780, 70, 8, 0, 100, 100);
			}
		}
		else
		{
			this.window_draw(app, 50, 74, 860, 445, 16, 0, 100, 100);
			this.window_draw(app, 100, 458, 760, 48, 256, 0, 100, 100);
		}
		if (!app.customize_jump_flg)
		{
			this.party_stat_draw(app, (int)app.show_chr, (int)app.show_chr, 0, 0, 0, 0, 1);
		}
		this.drag_area_set(0, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
		num3 = 8;
		num3 = 8;
		// While a flick jump is pending, the page buttons show the target page.
		if (app.menu_flick_jump_idx >= 0)
		{
			this.page_window_draw(app, 480, 428, 22, 36, (app.have_item_list_max + num3 - 1) / num3, app.menu_flick_jump_idx / num3, 0, 960, 0);
		}
		else
		{
			this.page_window_draw(app, 480, 428, 22, 36, (app.have_item_list_max + num3 - 1) / num3, app.itemIdxSta / num3, app.menu_pos_add_x, 960, 0);
		}
		this.item_list_draw2(app, 86, 86, 380, 80, 408, 84, app.have_item_list, gameSystem.item_nam_tbl, app.itemIdxSta, num3, app.have_item_list_max, 2, app.itemIdx, 0, 5, 0, 14);
		if (app.have_item_list_max > num3)
		{
			this.menu_allow_draw(app, 10, 893, 228);
		}
		if (app.have_item_list_max > 0 && app.menu_pos_spd_x == 0)
		{
			num = (int)app.have_item_list[app.itemIdx];
			if (num != 9999 && (this.soubi_type_tbl[app.selEqu] == 0 || this.soubi_type_tbl[app.selEqu] == 5))
			{
				// Weapon slots convert the owned-weapon record to its item number as
				// menu_soubi_sub_ctrl does, without the high byte.
				num = (int)(short)((int)app.scr_hensu[1865 + (int)app.have_item_list[app.itemIdx]] & 255) + 90;
			}
			this.__setColor(app, 16777215);
			this.setShadowColor(app, 0);
			if (num != 9999)
			{
				if (num >= 0 && num < 392)
				{
					for (num6 = 0; num6 < 2; num6++)
					{
						this.drawString_sub(app, this.get_quest_setumei_chg(app, gameSystem.item_setumei_tbl[(num << 1) + num6]), 480, 10 + num6 * 28, 1);
					}
				}
			}
			else if (app.nowSoubiIdx == -1)
			{
				// A 9999 entry with nowSoubiIdx -1 is the empty slot; it shows one fixed text.
				this.drawString_sub(app, GTEXT.TEXT.no5354, 480, 10, 1);
			}
			else if (app.nowSoubiIdx >= 0 && app.nowSoubiIdx < 392)
			{
				for (num6 = 0; num6 < 2; num6++)
				{
					this.drawString_sub(app, this.get_quest_setumei_chg(app, gameSystem.item_setumei_tbl[(app.nowSoubiIdx << 1) + num6]), 480, 10 + num6 * 28, 1);
				}
			}
			if (app.customize_jump_flg && this.soubi_type_tbl[app.selEqu] >= 6)
			{
				if (num != 9999 || app.nowSoubiIdx != -1)
				{
					int num8 = 0;
					int num9 = 0;
					if (!gameSystem.japan)
					{
						num8 = this.setFont(0, 999);
						this.setFont(0, num8 - 2);
						num9 = 1;
					}
					int num10;
					if (num == 9999)
					{
						// Here the item number is taken as a skill index: item minus 240.
						num10 = app.nowSoubiIdx - 240;
					}
					else
					{
						num10 = num - 240;
					}
					this.__setColor(app, 16777215);
					this._drawString(gameSystem.skill_name_tbl[num10], 393, 488 + num9);
					// Shows skill_handou_get's result minus 100 between two fixed texts, then the
					// SP cost from ace_shouhi_sp_get for the member's battle index.
					this._drawString(string.Concat(new object[]
					{
						GTEXT.TEXT.no5355,
						this.skill_handou_get(app, (int)app.show_chr, num10, 1) - 100,
						GTEXT.TEXT.no5356
					}), 389, 517 + num9);
					this._drawString(GTEXT.TEXT.no5357 + this.ace_shouhi_sp_get(app, this.btl_tidx_get(app, num5), (int)this.skill_data_tbl[num10][0], num10), 534, 517 + num9);
					this.drawString_sub(app, this.skl_setumei_chk(app, (int)app.show_chr, gameSystem.skill_setumei_tbl[num10 * 2], num10), 480, 560 + num9, 1);
					this.drawString_sub(app, this.skl_setumei_chk(app, (int)app.show_chr, gameSystem.skill_setumei_tbl[num10 * 2 + 1], num10), 480, 588 + num9, 1);
					this.draw_ptn_sub2(app, this.get_skill_icon(app, num10), 320, 487, 80, 80, 0, 100, 100, 0, 0, 0, 0, 0, 0);
					this.draw_ptn(app, 50, 577, 521);
					if (!gameSystem.japan)
					{
						this.setFont(0, num8);
					}
				}
			}
			else
			{
				this.soubi_param_draw(app, 50, 448, num5);
			}
		}
		else if (!app.customize_jump_flg || this.soubi_type_tbl[app.selEqu] < 6)
		{
			this.soubi_param_draw(app, 50, 448, num5);
		}
		// Fairies 260-289 get an extra panel with their skill, 75 + (item - 260), e.g. item 262
		// shows skill 77, with its two lines at y 462 and 490.
		if (app.have_item_list_max > 0 && app.menu_pos_spd_x == 0 && num7 >= 260 && num7 < 290)
		{
			num4 = 100;
			if (app.have_item_list_max == 0 || app.menu_pos_spd_x != 0)
			{
				num4 = 50;
			}
			num2 = this.draw_win_cur_area(app, 18, 525, 70, 90, 262144, num4, 100, (num4 != 100) ? 0 : 35);
			this.draw_ptn_sub2(app, 79, 20 + num2, 536 + num2, 100, 100, 0, 100, num4, 0, 0, 0, 0, 0, 0);
			this.window_draw(app, 13, 420, 282, 56, 8, 0, 100, 100);
			this.window_draw(app, 0, 452, 960, 70, 8, 0, 100, 100);
			this.__setColor(app, 16777215);
			this.drawString_sub(app, gameSystem.skill_name_tbl[75 + (num7 - 260)], 154, 428, 1);
			for (num6 = 0; num6 < 2; num6++)
			{
				this.drawString_sub(app, this.get_quest_setumei_chg(app, gameSystem.skill_setumei_tbl[(75 + (num7 - 260) << 1) + num6]), 480, 10 + num6 * 28 + 452, 1);
			}
		}
	}
	/// <summary>
	/// The sub-menu's return handler: clears show_equ_sel and customize_jump_flg and pops the
	/// handlers.
	/// </summary>
	private void menu_soubi_sub_ret(GameLib app)
	{
		app.show_equ_sel = 0;
		app.customize_jump_flg = false;
		this.kill_menu();
	}
	/// <summary>
	/// For selMnu 6, sets up the equipment page: selOpt 1, hero layout 22 (or 22 plus the accessory
	/// grade), and the hero model loaded when needed. For any other menu, sets up the upgrade page:
	/// selOpt 2 with layout 13. Each page starts its own chart when menu_chart_check allows it;
	/// chart 4 also needs more than one player.
	/// </summary>
	private void menu_customize_init(GameLib app)
	{
		app.sftKeyChg = 3;
		app.selOptSta = 0;
		app.selOpt = 0;
		if (app.selMnu == 6)
		{
			app.selSys = 0;
			app.selEqu = 0;
			app.selOpt = 1;
			if ((int)app.scr_hensu[755] >= 226)
			{
				this.hard_key_init(app, 22 + this.item_dat_tbl[(int)app.scr_hensu[755]][1], 0, 0, 0, 0);
			}
			else
			{
				this.hard_key_init(app, 22, 0, 0, 0, 0);
			}
			// The hero model is loaded when scr_hensu[1219] is nonzero or object 4 has no data
			// yet.
			if (app.scr_hensu[1219] != 0 || GSYS.cobj_data_obj[4] == null)
			{
				this.btl_chr_fbx_road_idx(app, 0, 3);
			}
			app.customizeModelLoadFlg = true;
			if (this.menu_chart_check(app, 1))
			{
				this.menu_chart_init(app, 1);
			}
			else if (this.menu_chart_check(app, 4) && app.player_max > 1)
			{
				this.menu_chart_init(app, 4);
			}
		}
		else
		{
			app.selSys = 1;
			app.selOpt = 1 + app.selSys;
			app.selAsk = (app.selEqu = 0);
			this.hard_key_init(app, 13, 0, 0, 0, 0);
			if (this.menu_chart_check(app, 2))
			{
				this.menu_chart_init(app, 2);
			}
		}
		app.customize_jump_flg = false;
		app.show_chr = (sbyte)this.btl_narabi_idx_get(app, 0);
		this.add_menu(new gameSystem.Delegate(this.menu_customize_ctrl), new gameSystem.Delegate(this.menu_customize_draw), new gameSystem.Delegate(this.menu_customize_ret));
		// Records the hero's current texture numbers in data slot 1, the baseline that ChrTexReset
		// later compares against.
		this.ChrTexNoKeep(app, 0, 1);
	}
	/// <summary>
	/// Runs one frame of the page that selOpt chooses, and a chart takes priority on either page.
	/// Otherwise the confirm key becomes a touch on the cursor's key by OR-ing
	/// sc_key_tbl[hard_key_now] into joyOldOffTrg, so keys and touches share one path. num2 marks a
	/// touch that only moved the cursor, num3 one that confirmed.
	/// </summary>
	private void menu_customize_ctrl(GameLib app)
	{
		int num;
		int num2;
		int num3;
		num3 = (num2 = 0);
		switch (app.selOpt)
		{
		case 1:
			{
				if (this.menu_chart_check(app, 1))
				{
					this.menu_chart_ctrl(app, 1);
					break;
				}
				if (this.menu_chart_check(app, 4) && app.player_max > 1)
				{
					// Chart 4 is started here while its mode is still -1.
					if (app.menu_chart_mode == -1)
					{
						this.menu_chart_init(app, 4);
					}
					this.menu_chart_ctrl(app, 4);
					break;
				}
				// Bit 524288 of mnuFlg is the best-gear question; -524289 is its complement and
				// clears it.
				if ((app.mnuFlg & 524288) == 0)
				{
					if (app.dialogFlg == 0)
					{
						num3 = 0;
						if ((app.joyTrg & 1024L) != 0L)
						{
							app.joyOldOffTrg |= gameSystem.sc_key_tbl[(int)app.hard_key_now];
						}
						// Keys 0-9: a first touch moves to that slot, and a second touch on the
						// same slot confirms.
						if ((app.joyOldOffTrg & 16760832L) != 0L)
						{
							num = this.get_sc_key_idx(app.joyOldOffTrg & 16760832L);
							num2 = 1;
							if (app.selEqu != num)
							{
								app.selEqu = num;
								this.hard_key_move(app, app.selEqu);
								this.snd_req_sub(app, 23, 1);
							}
							else
							{
								num3 = 1;
								num2 = 0;
							}
						}
						else if ((app.joyOldOffTrg & 16777216L) != 0L)
						{
							// Keys 10 and 11 ask at once: best gear for the hero (10) or for all
							// members (11), with the answer starting at selOdr 0.
							this.snd_req_sub(app, 24, 1);
							app.selAsk = 1;
							app.selOdr = 0;
							app.selEqu = 10;
							app.mnuFlg |= 524288;
							this.hard_key_move(app, app.selEqu);
						}
						else if ((app.joyOldOffTrg & 33554432L) != 0L)
						{
							this.snd_req_sub(app, 24, 1);
							app.selAsk = 1;
							app.selOdr = 0;
							app.selEqu = 11;
							app.mnuFlg |= 524288;
							this.hard_key_move(app, app.selEqu);
						}
						// Confirmed slots 10 and 11 ask the question, and lower slots open the
						// item list and set customize_jump_flg. With nothing touched,
						// hard_key_ctrl moves the cursor.
						if (num2 == 0)
						{
							if (num3 == 1)
							{
								if (app.selEqu >= 10)
								{
									this.snd_req_sub(app, 24, 1);
									app.selAsk = 1;
									app.selOdr = 0;
									app.mnuFlg |= 524288;
								}
								else
								{
									this.snd_req_sub(app, 24, 1);
									this.menu_soubi_sub_init(app);
									app.customize_jump_flg = true;
								}
							}
							else
							{
								this.hard_key_ctrl(app);
								app.selEqu = (int)app.hard_key_now;
							}
						}
						break;
					}
					break;
				}
				else
				{
					num3 = 0;
					if ((app.joyCnt & 1225L) == 0L)
					{
						if (app.selAsk == 1)
						{
							if ((app.joyOldOffTrg & 6291456L) != 0L)
							{
								// Keys 7 and 8 give answers 0 and 1; in touch_mode a new answer
								// confirms at once.
								num = this.get_sc_key_idx(app.joyOldOffTrg & 6291456L) - 7;
								if (app.selOdr != num)
								{
									app.selOdr = num;
									if (this.touch_mode == 0)
									{
										this.snd_req_sub(app, 23, 1);
									}
									else
									{
										num3 = 1;
									}
								}
								else
								{
									num3 = 1;
								}
							}
						}
						else if ((app.joyTrg & 67108864L) != 0L)
						{
							num3 = 1;
						}
					}
					if ((app.joyTrg & 1024L) != 0L || (app.joyOldOffTrg & 256L) != 0L || num3 != 0)
					{
						if ((app.joyTrg & 1024L) != 0L || num3 != 0)
						{
							this.snd_req_sub(app, 24, 1);
							if (app.selAsk == 1)
							{
								if (app.selOdr == 0)
								{
									// Answer 0 closes the question with no change.
									app.mnuFlg &= -524289;
								}
								else
								{
									if (app.selEqu == 10)
									{
										this.saikyou_soubi_set(app, 0, 1);
									}
									else
									{
										// For all members, each of party places 0-5 holding an id
										// from 0 to 3 gets saikyou_soubi_set; -1 places are
										// skipped.
										for (num = 0; num < 6; num++)
										{
											int num4 = (int)app.scr_hensu[1211 + num];
											if (num4 != -1)
											{
												if (num4 < 4)
												{
													this.saikyou_soubi_set(app, num4, 0);
												}
											}
										}
									}
									// selAsk 2 shows the result until the next confirm, which
									// clears it. The layout is rebuilt with the cursor on its last
									// row, e.g. row 3 of layout 22.
									app.selAsk = 2;
									if ((int)app.scr_hensu[755] >= 226)
									{
										this.hard_key_init(app, 22 + this.item_dat_tbl[(int)app.scr_hensu[755]][1], app.hard_key_x, this.hard_key_tbl[22 + this.item_dat_tbl[(int)app.scr_hensu[755]][1]].Length - 1, 0, 0);
									}
								}
							}
							else if (app.selAsk == 2)
							{
								app.mnuFlg &= -524289;
								app.selAsk = 0;
								app.selOdr = 0;
							}
						}
						else if ((app.joyOldOffTrg & 256L) != 0L)
						{
							this.snd_req_sub(app, 24, 1);
							app.mnuFlg &= -524289;
						}
					}
					else if ((app.joyCnt & 192L) != 0L && app.selAsk == 1)
					{
						this.snd_req_sub(app, 23, 1);
						// joyCnt bits 192 toggle the answer: (0 + 1) & 1 = 1 and (1 + 1) & 1 = 0.
						app.selOdr = (app.selOdr + 1 & 1);
					}
					break;
				}
			}
		case 2:
			{
				if (this.menu_chart_check(app, 2))
				{
					this.menu_chart_ctrl(app, 2);
					break;
				}
				// Upgrade page: touch keys 0-4 pick a stat and open it in one touch. Key 5 asks
				// about auto-upgrade, but only when AllCustomizeMaxChk is false and FreeWepChk is
				// true.
				if (app.selOptSta == 0)
				{
					num3 = 0;
					if ((app.joyTrg & 1024L) != 0L)
					{
						app.joyOldOffTrg |= gameSystem.sc_key_tbl[(int)app.hard_key_now];
					}
					if ((app.joyOldOffTrg & 507904L) != 0L)
					{
						app.selEqu = this.get_sc_key_idx(app.joyOldOffTrg & 507904L);
						this.hard_key_move(app, app.selEqu);
						app.selEquKeep = app.selEqu;
						num3 = 1;
						num2 = 0;
					}
					else if ((app.joyOldOffTrg & 524288L) != 0L && !this.AllCustomizeMaxChk(app) && this.FreeWepChk(app))
					{
						this.snd_req_sub(app, 24, 1);
						app.selOptSta = 1;
						app.selAsk = 0;
						num2 = 1;
						this.hard_key_move(app, app.selEqu);
					}
					if (num2 == 0)
					{
						if (num3 == 1)
						{
							// menu_custom_init opens only when the stat's level is not
							// next_para_lv_max and get_stat is below max_para_get.
							if (app.scr_hensu[3489 + app.selEqu] != this.next_para_lv_max(app.selEqu))
							{
								if (this.get_stat(app, 0, this.param_idx_get(app.selEqu), 0) < this.max_para_get(app.selEqu))
								{
									this.snd_req_sub(app, 24, 1);
									app.customize_jump_flg = true;
									this.menu_custom_init(app);
								}
							}
						}
						else
						{
							this.hard_key_ctrl(app);
							app.selEqu = (int)app.hard_key_now;
						}
					}
					break;
				}
				if ((app.joyCnt & 1225L) == 0L && (app.joyOldOffTrg & 50331648L) != 0L)
				{
					// In the question, keys 10 and 11 give selAsk 0 and 1 and confirm at once.
					app.selAsk = this.get_sc_key_idx(app.joyOldOffTrg & 50331648L) - 10;
					num3 = 1;
				}
				if ((app.joyTrg & 1024L) != 0L || num3 != 0)
				{
					this.snd_req_sub(app, 24, 1);
					// A nonzero answer runs auto_kyouka_set and shows a dialog; either way the
					// question closes.
					if (app.selAsk != 0)
					{
						this.auto_kyouka_set(app);
						app.dialogFlg = 2;
						app.diaSubStr = GTEXT.TEXT.no5358;
						this.dialog(app, GTEXT.TEXT.no5359);
						app.selOptSta = 0;
					}
					else
					{
						app.selOptSta = 0;
					}
				}
				else if ((app.joyCnt & 192L) != 0L)
				{
					app.selAsk = (app.selAsk + 1 & 1);
					this.snd_req_sub(app, 23, 1);
				}
				break;
			}
		}
	}
	private void menu_customize_draw(GameLib app)
	{
		this.menu_customize_draw_sub(app, 0, 0);
	}
}
