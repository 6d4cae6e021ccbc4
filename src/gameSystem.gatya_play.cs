/*
 * Runs the gacha draw, keeps the paid-point balance in step with the server, and animates the
 * objects drawn over the field map. gatya_play rolls each pull through gatya_item_generate, which
 * picks a rarity by weighted table and then a prize, writing it into a shared buffer
 * (app.generate_data) that gatya_play reads back to grant items or weapons, charge tickets or
 * points, and save. Point changes go through kakin_point_add, which clamps, stores and then calls
 * kakin_point_update to push the total to the server. Map objects live in a 400-slot pool:
 * map_top_obj_init clears it and map_top_obj_chk decides whether and which kind is shown, then
 * map_top_obj_draw spawns, moves, culls and draws them every frame. Positions are kept in fixed
 * point, scaled by 65535 per pixel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
  // Fields first used in this file (their declarations were missing).
  int back_draw_cnt;
  /// <summary>
  /// Effect passed to Gatya.Object.Init for the ten-pull: element 1 for ticket pulls (mode 1),
  /// element 0 for paid ones.
  /// </summary>
  int[] gatya_start_effect = new int[2];
  /// <summary>
  /// Pending point amount. Zero means nothing is pending. kakin_point_add stores a new amount over
  /// any earlier one without summing, and kakin_point_add_ctrl applies it and clears it.
  /// </summary>
  int kakin_point_add_req;
  /// <summary>
  /// Package name appended to the store query in review_jump_set.
  /// </summary>
  static string pack_name;
  /// <summary>
  /// Cleared by every pull that saves, and set when a single pull spends the last ticket.
  /// </summary>
  bool ticket_zero;
  /// <summary>
  /// When nonzero, map_top_obj_draw uses its zoomed spawn position formula, just as it does when
  /// layer_zoom[1] is not 1.
  /// </summary>
  int zoom_normal_flg;
  // The clouds drawn over a map of object type 0 (the world map), one row drawn at random of 8
  // every 600 frames: x from the scroll, the first of the three cloud patterns (kumo, 567-569),
  // the speeds x and y (65535 a pixel a frame); plainest: spread over the screen, drifting down.
  private int[,] top_obj_make_tbl = { { 0, 567, 0, 65535 }, { 120, 567, 0, 65535 }, { 240, 567, 0, 65535 }, { 360, 567, 0, 65535 }, { 480, 567, 0, 65535 }, { 600, 567, 0, 65535 }, { 720, 567, 0, 65535 }, { 840, 567, 0, 65535 } };
  // Per map from map 1: the type of the objects drawn over it, then the scroll-stop areas that
  // show them; the first map shows none.
  private short[][] top_obj_make_area_tbl = { new short[] { 0 }, new short[] { 0 }, new short[] { 0 } };
  /// <summary>
  /// Colour of the type 2 map objects, one per map, indexed by scr_hensu[460] - 1.
  /// </summary>
  private int[] kumo2_col_tbl;
  /// <summary>
  /// Indexed by [level, channel, k], where k 0 is the start value, k 1 the peak and k 2 the period
  /// in frames. Channel 2 scales width in percent, channel 1 scales height, and channel 0 is passed
  /// as the sprite call's second-to-last argument.
  /// </summary>
  private int[,,] kumo2_ctrl_tbl;
  // Plainest gacha data. Points of one pull at each level (selOpt 0-2) and of the limited gacha (3).
  private short[] gatya_price_tbl = { 30, 30, 30, 30 };
  // Ten-pulls: tickets of the ticket gacha, points of the paid and of the limited eleven-pull.
  private short[] gatya_10_price_tbl = { 10, 300, 300 };
  // Weights out of 100 of each rarity, by table (0 equipment) and rank (0 the ticket gacha, 1-3
  // the paid one by level); the prizes and their attack by rank, kind (selOdr) and rarity: items
  // 260-263, with no attack.
  private short[][][] gatya_rare_tbl = { System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(new short[] { 70, 25, 5 }, 4)) };
  /// <summary>
  /// Indexed [rank][rarity]. The entry is written to wep_data[1] as the prize's attack.
  /// </summary>
  private short[][] gatya_atk_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(new short[3], 4));
  /// <summary>
  /// gatya_play treats prize IDs of 170 or more as items or armour granted through item_chk. Lower
  /// IDs are weapons added with add_have_wep_item.
  /// </summary>
  private short[][][][] gatya_item_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(new short[][][] { new short[][] { new short[] { 260, 261 }, new short[] { 262 }, new short[] { 263 } } }, 4));
  /// <summary>
  /// Indexed [rank][rarity][entry]. Each entry is a flat list of (item ID, count) pairs. It is used
  /// only when kakin_gatya_mode is nonzero.
  /// </summary>
  private short[][][][] gatya_seed_item_tbl;
  /// <summary>
  /// Read as amr_def_tbl[ItemID - 170], so ID 170 shows 5 and ID 172 shows 11.
  /// </summary>
  private short[] amr_def_tbl = { 5, 8, 11, 14, 17, 20, 23, 26, 29, 32, 35, 38, 41, 44, 47, 50, 53, 56, 59, 62, 65, 68, 71, 74, 77, 80, 83, 86, 89, 92, 95, 98, 101, 104, 107, 110, 113, 116, 119, 122, 125, 128, 131, 134, 137, 140, 143, 146, 149, 152, 155, 158, 161, 164, 167, 170, 173, 176, 179, 182, 185, 188, 191, 194, 197, 200, 203, 206, 209, 212, 215, 218, 221, 224, 227, 230, 233, 236, 239, 242, 245, 248, 251, 254, 257, 260, 263, 266, 269, 272 };	// defence of armour 170-259 (plainest: rising by 3)

  /// <summary>
  /// Sends the player to the store page, marks the review as done, and persists that choice.
  /// </summary>
  private void review_jump_set(gameSystem.GameLib app)
  {
    // Opens the store's details page for pack_name.
    Application.OpenURL("market://details?id=" + pack_name);
    app.review_flg = 0;
    back_draw_cnt = 3;
    // title_jump being 0 means the player returns to the game rather than the title, so the
    // in-game flag below is set only then.
    if(app.title_jump == 0)
    {
      app.scr_flg[185] = 1;
    }
    // The flag is set before data_idx_save so that the written sys_save already contains it.
    app.sys_save[KEY_DIR_18] = 1;
    data_idx_save(app, app.sys_save, 0, 0, 356);
    if(app.title_jump == 0)
    {
      // A message state of 9 in scr_hensu[438] is replaced by 437 = 1 and 438 = 0. Other values
      // are left unchanged.
      if(app.scr_hensu[438] == 9)
      {
        app.scr_hensu[437] = 1;
        app.scr_hensu[438] = 0;
      }
      // The mask is ~0x4000000, so only bit 26 of cptDrw is cleared.
      app.cptDrw &= -67108865;
    }
  }

  /// <summary>
  /// Snapshots the current menu and field state before entering the paid-point shop, so it can be
  /// restored when the player comes back. Mode 0 marks a review jump. Any other mode is kept in
  /// kakin_jump_flg, and mode 3 also flags a point change.
  /// </summary>
  void kakin_menu_save_init(gameSystem.GameLib app, short mode)
  {
    // These copies must come before the resets below, which overwrite selSys and selGrp.
    app.selOpt = app.selSys;
    app.selUse = app.selGrp;
    app.selSubMnu = app.selAsk;
    if (mode == 0)
    {
      app.review_flg = 1;
    }
    else
    {
      app.kakin_jump_flg = mode;
      // --- パーティ(課金ポイント)画面から課金復帰の場合 ---
      if(mode == 3)
      {
        kakin_point_henkou = true;
      }
    }
    // When a shop was not already open, the player's position, direction and message state are
    // saved and the menu is reset. Otherwise only menu_save_init runs, and the shop flag moves to
    // 2.
    if (app.kakin_shop_flg == 0)
    {
      app.selMnu = 1;
      app.selSys = 0;
      app.not_flip_cnt = 2;
      // Player x, y and facing are kept in scr_hensu 455, 456 and 1271 so the field can be rebuilt
      // on return.
      app.scr_hensu[455] = app.gchr_object_x[app.plyIdx];
      app.scr_hensu[456] = app.gchr_object_y[app.plyIdx];
      app.scr_hensu[1271] = app.gchr_muki[app.plyIdx];
      app.keep_msg_game[0] = app.scr_hensu[437];
      app.keep_msg_game[1] = app.scr_hensu[438];
      app.keep_msg_game[2] = app.scr_hensu[258];

      app.mnuFlg = KEY_DIR_SHARP;
      app.player_max = (sbyte)this.player_num_get(app);
      app.map_name_pha = 0;
      app.itemIdxSta = 0;
      app.itemIdx = 0;
      app.show_stat_sel = 0;
      app.show_chr = 0;
      app.selGrp = 0;
      // -1 leaves both cursors with no selection.
      app.selCurPos = -1;
      app.selCurSubPos = -1;
      app.item_use_mode = 0;
      app.use_item_num = -1;
      app.use_item_chr = -1;
      app.sub_cock_draw_cancel_flg = 0;
      this.menu_save_init(app);
      app.sftKeyChg = 0;
    }
    else
    {
      this.menu_save_init(app);
      app.kakin_shop_flg = 2;
    }

  }

  //課金ポイント設定 クライアント課金
  void kakin_point_set(gameSystem.GameLib app, int setPoint, int set_flg = 0)
  {
      // Amounts of zero or less are ignored. With set_flg 0 the amount is added. Otherwise the
      // balance is set to setPoint by adding the difference: a balance of 120 with setPoint 300
      // adds 180, and a balance of 500 adds -200.
      if (setPoint > 0)
      {
          if (set_flg == 0)
          {
              this.kakin_point_add(app, setPoint);
          }
          else
          {
              int aPoint = kakin_dat_get(app);
              int retPoint = setPoint - aPoint;

              kakin_point_add(app, retPoint);
          }
      }
  }

  /// <summary>
  /// Applies the amount that kakin_point_add deferred, then clears it so it is applied only once.
  /// </summary>
  public void kakin_point_add_ctrl(gameSystem.GameLib app)
  {
      if (kakin_point_add_req != 0)
      {
          this.kakin_point_add(app, kakin_point_add_req);
          kakin_point_add_req = 0;
      }
  }
  //課金ポイント加算
  void kakin_point_add(gameSystem.GameLib app, int addPoint,int req = 0)
  {
      int kakinPoint = kakin_dat_get(app);
      // A nonzero req defers the whole amount to kakin_point_add_ctrl, with no change to the
      // balance and no server update now.
      if (req != 0)
      {
          kakin_point_add_req = addPoint;
          return;
      }
      kakinPoint += addPoint;
      // Only the upper bound is enforced. For example, 99950 + 100 is stored as 99999.
      if (kakinPoint > 99999) kakinPoint = 99999;
      kakin_dat_set(app, kakinPoint,1);
      // --- サーバーの課金ポイント値を更新する ---
      kakin_point_update(app);
  }

  /// <summary>
  /// Reads the stored balance back and sends it through Binding, so the server sees the value after
  /// clamping.
  /// </summary>
  void kakin_point_update(gameSystem.GameLib app)
  {
      int kakinPoint = kakin_dat_get(app);

      Binding.user_priritec_point_update(kakinPoint);
  }

  /// <summary>
  /// Rolls one gacha prize into wep_data and returns the rarity index chosen. Mode 0 writes [0]
  /// prize ID, [1] attack, [2] slot count and then slot pairs. Seed mode writes [0] pair count, [1]
  /// a running entry index, and then (item, count) pairs from [2].
  /// </summary>
  int gatya_item_generate(gameSystem.GameLib app, int wep_type, int rank, short[] wep_data)
  {
    int idx;
    int mogul;
    int mgl_num;
    short rand;
    int num;
    short wep_idx;
    short atk;
    short[,] subtbl = new short[4, 2];
    short[,] subtbl2 = new short[3, KEY_DIR_6];
    int[] mgl_def_tbl = new int[3];
    // Weighted walk: each weight is subtracted until the roll is below the next one. With weights
    // 70, 25, 5, a roll of 50 gives rarity 0, and a roll of 80 becomes 10 and gives rarity 1. A
    // roll of 97 becomes 27, then 2, and gives rarity 2.
    rand = (short)srnd_i(app, 1, 100);
    if (app.kakin_gatya_mode == 0)
    {
      for (idx = 0; idx < gatya_rare_tbl[0][rank].Length; idx++)
      {
        if (rand < gatya_rare_tbl[0][rank][idx])
        {
          break;
        }
        rand -= gatya_rare_tbl[0][rank][idx];
      }
      // An event gacha forces the lowest rarity whatever the roll.
      if (app.gatya_event_flg != 0)
      {
        idx = 0;
      }
      // A second roll, with the range set by the candidate count, picks the prize within the
      // chosen rank, kind and rarity.
      num = gatya_item_tbl[rank][wep_type][idx].Length;
      rand = (short)srnd_i(app, 1, (long)num);
      wep_idx = gatya_item_tbl[rank][wep_type][idx][rand];
      atk = gatya_atk_tbl[rank][idx];
      // mgl_num is 0, so the loop below fills every slot pair from index 3 with -1, -1.
      mgl_num = 0;
      wep_data[0] = wep_idx;
      wep_data[1] = atk;
      wep_data[2] = (short)mgl_num;
      mogul = 0;
      int j = 3;
      while(j < wep_data.Length)
      {
        if (mogul < mgl_num)
        {
          wep_data[j] = subtbl[mogul, 0];
          wep_data[j + 1] = subtbl[mogul, 1];
          ++mogul;
        }
        else
        {
          wep_data[j] = -1;
          wep_data[j + 1] = -1;
        }
        j += 2;
      }
    }
    else
    {
      // Seed mode weights its rarities from table 3.
      for (idx = 0; idx < gatya_rare_tbl[3][rank].Length; idx++)
      {
        if (rand < gatya_rare_tbl[3][rank][idx])
        {
          break;
        }
        rand -= gatya_rare_tbl[3][rank][idx];
      }
      if (app.gatya_event_flg != 0)
      {
        idx = 0;
      }
      int cnt = gatya_seed_item_tbl[rank][idx].Length;
      rand = (short)srnd_i(app, 1, (long)cnt);
      // The buffer is zeroed first so no pair from an earlier roll survives past the new pair
      // count.
      for (int j = 0; j < wep_data.Length; j++) wep_data[j] = 0;
      // アイテム数
      wep_data[0] = (short)(gatya_seed_item_tbl[rank][idx][rand].Length / 2);
      // 1文字目の格納位置
      int data_num = 0;
      // Entries in all lower rarity rows are counted, making wep_data[1] an index across rarities.
      // With row lengths 4 and 3, rarity 1 and pick 2, it is 4 + 2 = 6.
      for (int i = 0; i < idx; i++)
      {
        data_num += gatya_seed_item_tbl[rank][i].Length;
      }
      wep_data[1] = (short)(data_num + rand);
      // アイテム
      for (int i = 0; i < gatya_seed_item_tbl[rank][idx][rand].Length; i++)
      {
        wep_data[2 + i] = gatya_seed_item_tbl[rank][idx][rand][i];
      }

    }
    // After an event override this is 0.
    return idx;
  }

  /// <summary>
  /// Performs a single pull or a multi-pull and returns the highest rarity rolled. ret_wep_idx
  /// receives the owned-weapon index or 0 for item prizes. Mode 1 is the ticket gacha. With
  /// test_flg set, it only rolls and returns -1 in ret_wep_idx, with no grant, charge or save.
  /// </summary>
  short gatya_play(gameSystem.GameLib app, byte mode, out int ret_wep_idx, bool test_flg)
  {
    short aa;
    aa = 0;
    if (!test_flg)
    {
      // The ticket count is refreshed before any charge so the display matches the stored value.
      app.gatya_ticket_num = this.GetTicket(app);
      app.gatya_nakama_max_cnt = 0;
      app.gatya_nakama_max_flg = 0;
      long butDatTim;
      int c;
      // A nonzero gatya_renzoku_flg selects the multi-pull path.
      if (app.gatya_renzoku_flg != 0)
      {
        app.gatya_renzoku_idx = 1;
        app.gatya_rare_cnt = 0;
        this.draw_2d_req_init(app);

        int num;
        short hazure_level = 0;
        if (app.kakin_gatya_mode == 0)
        {
          if (mode == 1)
          {
            GatyaObject = Gatya.Object.Init(480 + screen_ofx, 320 + screen_ofy, gatya_start_effect[1]);
          }
          else
          {
            GatyaObject = Gatya.Object.Init(480 + screen_ofx, 320 + screen_ofy, gatya_start_effect[0]);
          }
          // Each iteration rolls one prize, grants it, builds its result card and adds the card to
          // GatyaObject.
          for (c = 0; c < this.gacha_renzoku_max_get(app); c++)
          {
            if (mode == 1)
            {
              app.renzoku_wep_rare_save[c] = (short)this.gatya_item_generate(app, 0, 0, app.generate_data);
            }
            else
            {
              // Paid pulls use rank selOpt + 1, because rank 0 is reserved for the ticket gacha.
              app.renzoku_wep_rare_save[c] = (short)this.gatya_item_generate(app, app.selOdr, app.selOpt + 1, app.generate_data);
            }
            // Keeps the running maximum. For rarities 0, 2, 1 the result is 2.
            hazure_level = hazure_level >= app.renzoku_wep_rare_save[c] ? hazure_level : app.renzoku_wep_rare_save[c];
            app.gatya_icon_show_flg[c] = true;
            // IDs of 170 or more are granted as items, and their name is set for the card text.
            if (app.generate_data[0] >= 170)
            {
              app.renzoku_wep_idx_save[c] = app.generate_data[0];
              item_chk(app, app.renzoku_wep_idx_save[c], 1);
              //アイテム取得
              checkAnalyticsItemGet(app, app.renzoku_wep_idx_save[c]);
              //アイテム名前
              app.code_put_work_str[0] = item_nam_tbl[app.renzoku_wep_idx_save[c]];
            }
            else if (app.generate_data[2] == 1)
            {
              // The slot count in generate_data[2] sizes the array as 1 + 2 per slot: the attack,
              // then the slot pairs from index 3. Two slots give {atk, d3, d4, d5, d6}. Any count
              // other than 1 to 3, including 0, takes the nine-element branch.
              app.renzoku_wep_idx_save[c] = this.add_have_wep_item(app, app.generate_data[0], 0, new short[3]
              {
                app.generate_data[1],
                app.generate_data[3],
                app.generate_data[4]
              });
            }
            else if (app.generate_data[2] == 2)
            {
              app.renzoku_wep_idx_save[c] = this.add_have_wep_item(app, app.generate_data[0], 0, new short[5]
              {
                app.generate_data[1],
                app.generate_data[3],
                app.generate_data[4],
                app.generate_data[5],
                app.generate_data[6]
              });
            }
            else if (app.generate_data[2] == 3)
            {
              app.renzoku_wep_idx_save[c] = this.add_have_wep_item(app, app.generate_data[0], 0, new short[7]
              {
                app.generate_data[1],
                app.generate_data[3],
                app.generate_data[4],
                app.generate_data[5],
                app.generate_data[6],
                app.generate_data[7],
                app.generate_data[8]
              });
            }
            else
            {
              app.renzoku_wep_idx_save[c] = this.add_have_wep_item(app, app.generate_data[0], 0, new short[9]
              {
                app.generate_data[1],
                app.generate_data[3],
                app.generate_data[4],
                app.generate_data[5],
                app.generate_data[6],
                app.generate_data[7],
                app.generate_data[8],
                app.generate_data[9],
                app.generate_data[10]
              });
            }
            // The ticket gacha passes its rarity unchanged, and paid pulls pass it shifted up by
            // one.
            var rare =(mode == 1 ? app.renzoku_wep_rare_save[c]:app.renzoku_wep_rare_save[c]+1);
            var g = new Gatya.Item(rare, app.renzoku_wep_idx_save[c]);

			// IDs of 260 and above use the plain item text. IDs 170 to 259 add the armour defence.
			// Lower IDs build a weapon name and attack.
			if(g.ItemID >= 260)
			{
				g.text = string.Format(GTEXT.TEXT.no991, app.code_put_work_str[0]);
			}
			else if(g.ItemID >= 170)
			{
				g.text = string.Format(GTEXT.TEXT.no992, app.code_put_work_str[0], get_str_large_num(app,
                    amr_def_tbl[g.ItemID - 170], 1));
			}
			else
			{
				// scr_hensu[1865 + ID] packs two bytes. For a value of 0x0305, xxx is 5 + 90 = 95
				// and zzz is 3.
				int xxx = (short)( app.scr_hensu[1865 + g.ItemID] & 0xFF);
				short zzz = (short)((app.scr_hensu[1865 + g.ItemID] & 0xFF00) >> 8);
				xxx = xxx + 90;

				g.text = string.Format(GTEXT.TEXT.no993,
					get_wep_name_code(app, xxx,
						get_wep_param(app, zzz, 1),
						get_wep_slot_num(app, zzz), 0),
                        get_str_large_num(app, get_wep_atk(app, xxx, zzz, 3, 0), 1));
			}
			GatyaObject.SetItemList(g);
			// Rarity 2 and above counts as a rare result.
			if (app.renzoku_wep_rare_save[c] >= 2)
			{
			  app.gatya_rare_cnt++;
			}
          }
          aa = hazure_level;
          ret_wep_idx = app.renzoku_wep_idx_save[0];
          if (mode == 1)
          {
            // Item 367 is passed to item_chk with the ten-pull ticket price as its count.
            app.item_chk_cnt = gatya_10_price_tbl[0];
            this.item_chk(app, 367, 0);
            analytics_send_idx(app, 72, 1L);
            Update_Counter(app, ChipLib.EVENT_COUNTER_KEY.GATYA, ChipLib.EVENT_COUNTER_GATYA.DAY_TIME_10);
          }
          else
          {
            // The paid ten-pull deducts its point price.
            this.kakin_dat_add(app, gatya_10_price_tbl[1] * -1);
            analytics_send_idx(app, 70, 1L);
            Update_Counter(app, ChipLib.EVENT_COUNTER_KEY.GATYA, ChipLib.EVENT_COUNTER_GATYA.USUAL_10);
          }

		  GatyaObject.StartAnimation();
		}
		else
		{
			// Limited gacha: always eleven pulls, all of kind 0.
			GatyaObject = Gatya.Object.Init(480 + screen_ofx, 320 + screen_ofy, 400);


			for (c = 0; c < 11; c++)
          {
            if (mode == 1)
            {
              app.renzoku_wep_rare_save[c] = (short)this.gatya_item_generate(app, 0, 0, app.generate_data);
            }
            else
            {
              app.renzoku_wep_rare_save[c] = (short)this.gatya_item_generate(app, 0, app.selOpt + 1, app.generate_data);
            }
            hazure_level = hazure_level >= app.renzoku_wep_rare_save[c] ? hazure_level : app.renzoku_wep_rare_save[c];
            if (app.renzoku_wep_rare_save[c] >= 2)
            {
              app.gatya_rare_cnt++;
            }
            // In seed mode generate_data[0] is the pair count, so this array holds a count here,
            // not a prize ID.
            app.renzoku_wep_idx_save[c] = (int)app.generate_data[0];
            // Stays 1 when a pull yields no pairs. Otherwise it ends as the last item ID of the
            // pull.
            int denoted_no = 1;
            for(num = 0; num< (int)app.generate_data[0]; num++)
            {
              app.renzoku_item_no_save[c, num] = app.generate_data[2 + num * 2];
              app.renzoku_item_num_save[c, num] = app.generate_data[3 + num * 2];
              // item_chk grants the count given in item_chk_cnt, so this is set before each call.
              app.item_chk_cnt = (int)app.generate_data[3 + num * 2];
              item_chk(app, app.generate_data[2 + num * 2], 1);
              //アイテム取得
              checkAnalyticsItemGet(app, app.generate_data[2 + num * 2]);
              //アイテム名前
              app.code_put_work_str[0] = item_nam_tbl[(int)app.generate_data[2 + num * 2]];
              denoted_no = app.generate_data[2 + num * 2];
            }
            var rare = (mode == 1 ? app.renzoku_wep_rare_save[c] : app.renzoku_wep_rare_save[c] + 1);
            var g = new Gatya.Item(rare, denoted_no);
			// The card shows the last item's name. With no pairs, the previous name stays.
			g.text = app.code_put_work_str[0];
			GatyaObject.SetItemList(g);
		  }
          aa = hazure_level;
          ret_wep_idx = 0;
          this.kakin_dat_add(app, (int)gatya_10_price_tbl[2] * -1);
          analytics_send_idx(app, 70, 1L);
        }
        GatyaObject.StartAnimation();
        // The slot comes from sys_save[4]: values below 3 are used as they are, and 3 or more are
        // shifted up by one. Slot 3 is then written as well, so 2 saves slots 2 and 3, and 3 saves
        // slots 4 and 3.
        butDatTim = this.now_get_game_time(app);
        this.ticket_zero = false;
        app.startGameTime = currentTimeMillis();
        if (app.sys_save[4] < 3)
        {
          this.game_save(app, butDatTim, (int)app.sys_save[4]);
        }
        else
        {
          this.game_save(app, butDatTim, (int)app.sys_save[4] + 1);
        }
        this.game_save(app, butDatTim, 3);
        // The paid-point data is written before the server update, so both hold the new balance.
        data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
        kakin_point_update(app);

        requestNotifySaveNow(app);
      }
      else
      {
        this.draw_2d_req_init(app);
        if (app.kakin_gatya_mode == 0)
        {
          if (mode == 1)
          {
            // Ticket single pull: rank 0, kind 0.
            aa = (short)this.gatya_item_generate(app, 0, 0, app.generate_data);
            this.item_chk(app, 367, 0);
            analytics_send_idx(app, 71, 1L);
            Update_Counter(app, ChipLib.EVENT_COUNTER_KEY.GATYA, ChipLib.EVENT_COUNTER_GATYA.USUAL_ONE_TIME);
          }
          else
          {
            aa = (short)this.gatya_item_generate(app, app.selOdr, app.selOpt + 1, app.generate_data);
            // Event pulls are free and are left out of analytics 69.
            if(app.gatya_event_flg == 0)
            {
              // Points are charged only when no ticket is held. With tickets, one ticket is taken
              // after saving instead.
              if (this.GetTicket(app) <= 0)
              {
                this.kakin_dat_add(app, gatya_price_tbl[app.selOpt] * -1);
              }
              analytics_send_idx(app, 69, 1L);
            }
            Update_Counter(app, ChipLib.EVENT_COUNTER_KEY.GATYA, ChipLib.EVENT_COUNTER_GATYA.USUAL_ONE_TIME);
          }
          // A kakin_gatya_flg of 1 draws the effect for the raw rarity, and any other value draws
          // it shifted by one.
          if(app.kakin_gatya_flg == 1)
          {
            this.draw_2d_req(app, 5100 + aa, 480 + screen_ofx, 320 + screen_ofy, 0, 1);
          }
          else
          {
            this.draw_2d_req(app, 5100 + aa + 1, 480 + screen_ofx, 320 + screen_ofy, 0, 1);
          }

          app.gatya_icon_show_flg[0] = true;
          if (app.generate_data[0] >= 170)
          {
            // Item prizes report 0, because no weapon slot is created.
            ret_wep_idx = 0;
            app.renzoku_wep_idx_save[0] = app.generate_data[0];
            item_chk(app, app.renzoku_wep_idx_save[0], 1);
            //アイテム取得
            checkAnalyticsItemGet(app, app.renzoku_wep_idx_save[0]);
          }
          else
          {
            if (app.generate_data[2] == 1)
            {
              ret_wep_idx = this.add_have_wep_item(app, app.generate_data[0], 0, new short[3]
              {
                app.generate_data[1],
                app.generate_data[3],
                app.generate_data[4]
              });
            }
            else if (app.generate_data[2] == 2)
            {
              ret_wep_idx = this.add_have_wep_item(app, app.generate_data[0], 0, new short[5]
              {
                app.generate_data[1],
                app.generate_data[3],
                app.generate_data[4],
                app.generate_data[5],
                app.generate_data[6]
              });
            }
            else if (app.generate_data[2] == 3)
            {
              ret_wep_idx = this.add_have_wep_item(app, app.generate_data[0], 0, new short[7]
              {
                app.generate_data[1],
                app.generate_data[3],
                app.generate_data[4],
                app.generate_data[5],
                app.generate_data[6],
                app.generate_data[7],
                app.generate_data[8]
              });
            }
            else
            {
              ret_wep_idx = this.add_have_wep_item(app, app.generate_data[0], 0, new short[9]
              {
                app.generate_data[1],
                app.generate_data[3],
                app.generate_data[4],
                app.generate_data[5],
                app.generate_data[6],
                app.generate_data[7],
                app.generate_data[8],
                app.generate_data[9],
                app.generate_data[10]
              });
            }
            // Kept so the result screen can show the same weapon.
            app.renzoku_wep_idx_save[0] = ret_wep_idx;
          }
        }
        else
        {
          // 限定ガチャ
          if (mode != 1)
          {
            // The limited single pull rolls only when mode is not 1. Otherwise aa stays 0 and
            // generate_data keeps its previous contents.
            aa = (short)this.gatya_item_generate(app, 0, 1, app.generate_data);
            if (app.gatya_event_flg == 0)
            {
              if (this.GetTicket(app) <= 0)
              {
                this.kakin_dat_add(app, gatya_price_tbl[3] * -1);
              }
              analytics_send_idx(app, 69, 1L);
            }

          }

          if (app.kakin_gatya_flg == 1)
          {
            this.draw_2d_req(app, 5105 + aa, 480 + screen_ofx, 320 + screen_ofy, 0, 1);
          }
          else
          {
            this.draw_2d_req(app, 5105 + aa + 1, 480 + screen_ofx, 320 + screen_ofy, 0, 1);
          }

          // Each pair grants its count. The saved index ends as the last item's ID.
          for (int n = 0; n < (int)app.generate_data[0]; n++)
          {
            app.item_chk_cnt = (int)app.generate_data[3 + n * 2];
            item_chk(app, app.generate_data[2 + n * 2], 1);
            app.renzoku_wep_idx_save[0] = (int)app.generate_data[2 + n * 2];

            //アイテム取得
            checkAnalyticsItemGet(app, app.generate_data[2 + n * 2]);
          }

          ret_wep_idx = 0;
        }
        // Event pulls skip saving and ticket use entirely.
        if(app.gatya_event_flg == 0)
        {
            butDatTim = this.now_get_game_time(app);
            app.startGameTime = currentTimeMillis();
            if (app.sys_save[4] < 3)
            {
                this.game_save(app, butDatTim, (int)app.sys_save[4]);
            }
            else
            {
                this.game_save(app, butDatTim, (int)app.sys_save[4] + 1);
            }
            this.game_save(app, butDatTim, 3);
            this.ticket_zero = false;
            // A ticket is taken only when one is held and kakin_gatya_flg is not 1.
            if (this.GetTicket(app) > 0 && app.kakin_gatya_flg != 1 && app.gatya_event_flg == 0)
            {
                this.AddTicket(app, -1);
                app.gatya_ticket_num -= 1;
                item_chk(app, 368, 0);
                // Reaching zero sets ticket_zero.
                if (this.GetTicket(app) == 0)
                {
                    this.ticket_zero = true;
                }
                analytics_send_idx(app, 73, 1L);
            }
            else
            {
                // Only the path that takes no ticket writes the paid-point data here.
                data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
            }
            this.kakin_point_update(app);
            this.requestNotifySaveNow(app);
        }
      }
      // Both values were cleared at the top of this call, so only what the calls during this pull
      // set is added. Item 368 is then set to the new ticket total.
      if(app.gatya_nakama_max_flg != 0)
      {
        AddTicket(app, app.gatya_nakama_max_cnt);
        app.gatya_nakama_max_cnt = 0;
        this.item_dat_set2(app, 368, this.GetTicket(app));
      }
    }
    else
    {
      // Test path: the same rolls, with nothing granted, charged or saved.
      if (app.kakin_gatya_mode == 0)
      {
        if (mode == 1)
        {
          aa = (short)this.gatya_item_generate(app, 0, 0, app.generate_data);
        }
        else
        {
          aa = (short)this.gatya_item_generate(app, app.selOdr, app.selOpt + 1, app.generate_data);
        }
      }
      else
      {
        // 限定ガチャ
        if(mode != 1)
        {
          aa = (short)this.gatya_item_generate(app, 0, 1, app.generate_data);
        }
      }
      ret_wep_idx = -1;
    }
    return aa;
  }

  /// <summary>
  /// The wind is 0 unless vec is 0 or 2. Map 0 blows 4, or 8 when scr_flg[KEY_DIR_23] is set, and
  /// other maps blow 5. vec 0 negates the value, so 4 becomes -4. map_top_obj_draw moves type 1
  /// objects by this many pixels per frame.
  /// </summary>
  void map_top_obj_wind_set(gameSystem.GameLib app, int vec)
  {
    app.map_top_obj_wind = 0;
    if (vec != 0 && vec != 2)
    {
      return;
    }
    if (app.scr_hensu[460] <= 0)
    {
      if (app.scr_flg[KEY_DIR_23] == 0)
      {
        app.map_top_obj_wind = 4;
      }
      else
      {
        app.map_top_obj_wind = 8;
      }
    }
    else
    {
      app.map_top_obj_wind = 5;
    }
    if (vec != 0)
    {
      return;
    }
    app.map_top_obj_wind *= -1;
  }

  /// <summary>
  /// Returns the first stop area whose half-open rectangle holds the point: for {0, 0, 100, 50}, x
  /// = 100 is outside. No match also returns 0, so it cannot be told apart from area 0.
  /// </summary>
  int map_stop_area_chk(gameSystem.GameLib app, int x, int y)
  {
    int idx;
    int ret = 0;
    for (idx = 0; idx < app.scr_stop_cnt; idx++)
    {
      if (x >= app.scr_stop[idx][0] && x < app.scr_stop[idx][2] && y >= app.scr_stop[idx][1] && y < app.scr_stop[idx][3])
      {
        ret = idx;
        break;
      }
    }
    return ret;
  }

  /// <summary>
  /// Same search as map_stop_area_chk, but -1 means no area matched.
  /// </summary>
  int map_stop_area_chk2(gameSystem.GameLib app, int x, int y)
  {
    int idx;
    int ret = -1;
    for (idx = 0; idx < app.scr_stop_cnt; idx++)
    {
      if (x >= app.scr_stop[idx][0] && x < app.scr_stop[idx][2] && y >= app.scr_stop[idx][1] && y < app.scr_stop[idx][3])
      {
        ret = idx;
        break;
      }
    }
    return ret;
  }

  /// <summary>
  /// Resets the pool and mode state, then decides whether objects are shown for the current map.
  /// </summary>
  void map_top_obj_init(gameSystem.GameLib app)
  {
    app.map_top_obj_on = 0;
    app.map_top_obj_make_time = 0;
    app.map_top_obj_make_time_max = 0;
    app.map_top_obj_type = 0;
    app.map_top_obj_mode = 0;
    app.map_top_obj_sub_time = 0;
    // 400 is the pool size. map_top_obj_make and map_top_obj_draw use the same bound.
    for (int idx = 0; idx < 400; idx++)
    {
      app.map_top_obj_use[idx] = -1;
      app.map_top_obj_x[idx] = 0;
      app.map_top_obj_y[idx] = 0;
      app.map_top_obj_ptn[idx] = -1;
    }
    this.map_top_obj_chk(app);
  }

  /// <summary>
  /// Takes the first free slot (-1) and returns its index, or -1 when all 400 are used. New objects
  /// start at full alpha 100 with their time at 0.
  /// </summary>
  int map_top_obj_make(gameSystem.GameLib app, int type, int x, int y, int ptn, int spdx, int spdy)
  {
    int idx;
    for (idx = 0; idx < 400; idx++)
    {
      if (app.map_top_obj_use[idx] == -1)
      {
        break;
      }
    }
    if (idx < 400)
    {
      app.map_top_obj_use[idx] = (sbyte)type;
      app.map_top_obj_x[idx] = x;
      app.map_top_obj_y[idx] = y;
      app.map_top_obj_ptn[idx] = ptn;
      app.map_top_obj_spdx[idx] = spdx;
      app.map_top_obj_spdy[idx] = spdy;
      app.map_top_obj_time[idx] = 0;
      app.map_top_obj_alpha[idx] = 100;
      app.map_top_obj_work[idx] = 0;
      return idx;
    }
    return -1;
  }

  /// <summary>
  /// Map 0 always shows type 0. Other maps read row scr_hensu[460] - 1, whose element 0 is the type
  /// and the rest are area indexes. For a row {2, 3, 5}, a player in area 5 turns type 2 on.
  /// </summary>
  void map_top_obj_chk(gameSystem.GameLib app)
  {
    int i;
    int j;
    sbyte flg = 0;
    if (app.scr_hensu[460] <= 0)
    {
      app.map_top_obj_on = 1;
      app.map_top_obj_type = 0;
    }
    else
    {
      j = this.map_stop_area_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
      for (i = 1; i < top_obj_make_area_tbl[app.scr_hensu[460] - 1].Length; i++)
      {
        if (top_obj_make_area_tbl[app.scr_hensu[460] - 1][i] == j)
        {
          flg = 1;
          app.map_top_obj_type = top_obj_make_area_tbl[app.scr_hensu[460] - 1][0];
          break;
        }
      }
      app.map_top_obj_on = flg;
    }
  }

  /// <summary>
  /// Runs only while objects are on and scr_flg[139] is 0. Spawning, jitter and the time counter
  /// pause while rireki_disp_flg is set.
  /// </summary>
  void map_top_obj_draw(gameSystem.GameLib app)
  {
		int i;
		int j;
		int point = 0;
		int point2;
		int point3;
		int temp_point = 0;
		int temp_point2;
		int temp_point3;
		// A random horizontal jitter of about half a pixel either way, or none.
		int[] wind_spdx_tbl = new int[3] { -32767, 0, 32767 };
		int wind_spdx2;
		int col;
		int a;
		int lvl;
		int[] kumo2_wk = new int[3];
		
		if(app.map_top_obj_on != 0 && app.scr_flg[139] == 0)
		{
		  if(app.rireki_disp_flg == 0)
		  {
		    app.map_top_obj_make_time++;
		    if(app.map_top_obj_type == 0 || app.map_top_obj_type == 3)
		    {
		      // A spawn attempt happens every 600 frames, for example at frames 600 and 1200.
		      if(app.map_top_obj_make_time % 600 == 0 && app.scr_flg[182] == 0)
		      {
		        // Type 3 may begin its mode cycle with a KEY_DIR_16 percent chance, only when
		        // scrolling is not locked and no message is waiting.
		        if(app.map_top_obj_type == 3 && app.map_top_obj_mode == 0 && srnd(app) % 100 < KEY_DIR_16 && !this.Scr_lock_chk(app) && app.scr_msg_wait == 0)
		        {
		          app.map_top_obj_mode = 1;
		        }
		        // Type 3 spawns clouds only while its mode is 0.
		        if(app.map_top_obj_type == 0 || app.map_top_obj_mode == 0)
		        {
		          // The low three bits pick one of eight rows, and the row's pattern is offset by
		          // 0 to 2.
		          point3 = this.srnd(app) & 7;
		          temp_point3 = this.top_obj_make_tbl[point3, 1] + this.srnd(app) % 3;
		          // When zoomed, table x is doubled and shifted left by half the screen width, and
		          // the start is raised by a further 320.
		          if(this.layer_zoom[1] != 1f || this.zoom_normal_flg != 0)
		          {
		            point = app.scr_x - this.screen_width / 2 + this.top_obj_make_tbl[point3, 0] * 2 + this.srnd(app) % KEY_ALL_WORK_IDX - 60;
		            point2 = app.scr_y - 320 - this.get_ptn_height(app, temp_point3) * 2;
		          }
		          else
		          {
		            point = app.scr_x + this.top_obj_make_tbl[point3, 0] + this.srnd(app) % KEY_ALL_WORK_IDX - 60;
		            point2 = app.scr_y - this.get_ptn_height(app, temp_point3) * 2;
		          }
		          // Pixel positions are scaled by 65535 into fixed point.
		          this.map_top_obj_make(app, 0, point * 65535, point2 * 65535, temp_point3, this.top_obj_make_tbl[point3, 2], this.top_obj_make_tbl[point3, 3]);
		        }
		      }
		      // Mode cycle: 1 lasts 10 frames, then 2 runs until it ends, then 3 lasts KEY_DIR_6
		      // frames before returning to 0.
		      if(app.map_top_obj_type == 3 && app.map_top_obj_mode >= 1)
		      {
		        if(app.map_top_obj_mode == 3)
		        {
		          app.map_top_obj_sub_time++;
		          if(app.map_top_obj_sub_time >= KEY_DIR_6)
		          {
		            app.map_top_obj_mode = 0;
		            app.map_top_obj_sub_time = 0;
		          }
		        }
		        else if(app.map_top_obj_mode == 1)
		        {
		          app.map_top_obj_sub_time++;
		          if(app.map_top_obj_sub_time >= 10)
		          {
		            app.map_top_obj_mode = 2;
		            app.map_top_obj_sub_time = 0;
		          }
		        }
		        else if(app.map_top_obj_mode == 2)
		        {
		          // Mode 2 ends on a scroll lock or message wait, or every 300 frames with a
		          // KEY_DIR_26 percent chance.
		          if(this.Scr_lock_chk(app) || app.scr_msg_wait != 0)
		          {
		            app.map_top_obj_mode = 3;
		            app.map_top_obj_sub_time = 0;
		          }
		          else if(app.map_top_obj_make_time % 300 == 0 && this.srnd(app) % 100 < KEY_DIR_26)
		          {
		            app.map_top_obj_mode = 3;
		            app.map_top_obj_sub_time = 0;
		          }
		          // Every 5 frames a row of KEY_DIR_10 type 3 objects is spread over 1.5 screen
		          // widths. temp_point3 alternates between 0 and 5 to shift alternate rows.
		          if(app.map_top_obj_make_time % 5 == 0)
		          {
		            temp_point3 = app.map_top_obj_make_time % 10;
		            temp_point = KEY_DIR_10;
		            i = 0;
		            for(; i < temp_point; i++)
		            {
		              point = -this.screen_ofx - this.screen_width / 2 + (this.screen_width + this.screen_width / 2) / temp_point * i + this.srnd(app) % KEY_DIR_6 - 10 - (this.screen_width + this.screen_width / 2) / temp_point / 10 * temp_point3;
		              temp_point2 = -this.screen_ofy - KEY_DIR_ANA_ALL + this.srnd(app) % KEY_DIR_16;
		              point3 = this.map_top_obj_make(app, 3, point * 65535, temp_point2 * 65535, -1, (KEY_DIR_6 - (this.srnd(app) % KEY_DIR_6 - 10)) * 65535, (KEY_DIR_26 - (this.srnd(app) % KEY_DIR_6 - 10)) * 65535);
		              if(point3 >= 0)
		              {
		                app.map_top_obj_work[point3] = 330;
		              }
		            }
		          }
		        }
		      }
		    }
        else if(app.map_top_obj_type == 2 && app.map_top_obj_make_time % 600 == 0)
        {
          // Type 2 uses table rows 8 to 15 and packs a level in bits from KEY_DIR_10 upward. The
          // draw code unpacks it with >> KEY_DIR_10 & 255, and the low 24 bits give the pattern.
          point3 = (this.srnd(app) & 7) + 8;
          temp_point3 = this.top_obj_make_tbl[point3, 1] | (this.srnd(app) & 7) << KEY_DIR_10;
          if(this.layer_zoom[1] != 1f || this.zoom_normal_flg != 0)
          {
            point = app.scr_x - this.screen_width / 2 + this.top_obj_make_tbl[point3, 0] * 2 + this.srnd(app) % KEY_ALL_WORK_IDX - 60;
            point2 = app.scr_y - 320 - this.get_ptn_height(app, temp_point3 & 16777215);
          }
          else
          {
            point = app.scr_x + this.top_obj_make_tbl[point3, 0] + this.srnd(app) % KEY_ALL_WORK_IDX - 60;
            point2 = app.scr_y - this.get_ptn_height(app, temp_point3 & 16777215);
          }
          this.map_top_obj_make(app, 2, point * 65535, point2 * 65535, temp_point3, this.top_obj_make_tbl[point3, 2], this.top_obj_make_tbl[point3, 3]);
        }
      }
      // The wind is converted to fixed point once per frame.
      wind_spdx2 = app.map_top_obj_wind * 65535;
      // Clipping is turned off while the pool is drawn and turned back on after the loop.
      this.clip_enable_flg = false;
      i = 0;
      for(; i < 400; i++)
      {
		if(app.map_top_obj_use[i] >= 0)
        {
          // Type 0 moves in map space and is drawn relative to the scroll. While the mode is 1 or
          // more it fades by 10 per frame, from 100 to 0 in 10 frames, which removes it.
          if(app.map_top_obj_use[i] == 0)
          {
            app.map_top_obj_x[i] += app.map_top_obj_spdx[i];
            app.map_top_obj_y[i] += app.map_top_obj_spdy[i];
            point = app.map_top_obj_x[i] / 65535 - app.scr_x;
            temp_point = app.map_top_obj_y[i] / 65535 - app.scr_y;
            if(app.map_top_obj_mode >= 1)
            {
              app.map_top_obj_alpha[i] -= 10;
              if(app.map_top_obj_alpha[i] <= 0)
              {
                app.map_top_obj_alpha[i] = 0;
              }
            }
          }
          else if(app.map_top_obj_use[i] == 1)
          {
            // Type 1 is in screen space. The wind applies only while it is horizontally on screen,
            // and with wind it wraps across an edge within a 10 pixel band.
            if(app.rireki_disp_flg == 0)
            {
              app.map_top_obj_x[i] += wind_spdx_tbl[this.srnd(app) % 3];
              app.map_top_obj_y[i] += this.srnd(app) % 3 * 65535 + app.map_top_obj_spdy[i];
              if(app.map_top_obj_x[i] / 65535 >= -this.screen_ofx && app.map_top_obj_x[i] / 65535 < 960 + this.screen_ofx)
              {
                app.map_top_obj_x[i] += wind_spdx2;
              }
            }
            point = app.map_top_obj_x[i] / 65535;
            temp_point = app.map_top_obj_y[i] / 65535;
            if(app.map_top_obj_wind != 0)
            {
              if(app.map_top_obj_x[i] / 65535 >= 960 + this.screen_ofx && app.map_top_obj_x[i] / 65535 < 960 + this.screen_ofx + 10)
              {
                app.map_top_obj_x[i] = -this.screen_ofx * 65535;
              }
              else if(app.map_top_obj_x[i] / 65535 < -this.screen_ofx && app.map_top_obj_x[i] / 65535 > -this.screen_ofx - 10)
              {
                app.map_top_obj_x[i] = (960 + this.screen_ofx - 1) * 65535;
              }
            }
          }
          else if(app.map_top_obj_use[i] == 2)
          {
            // Type 2 moves in map space, but only while the history display is off.
            if(app.rireki_disp_flg == 0)
            {
              app.map_top_obj_x[i] += app.map_top_obj_spdx[i];
              app.map_top_obj_y[i] += app.map_top_obj_spdy[i];
            }
            point = app.map_top_obj_x[i] / 65535 - app.scr_x;
            temp_point = app.map_top_obj_y[i] / 65535 - app.scr_y;
          }
          else if(app.map_top_obj_use[i] == 3)
          {
            // Type 3 moves in screen space every frame.
            app.map_top_obj_x[i] += app.map_top_obj_spdx[i];
            app.map_top_obj_y[i] += app.map_top_obj_spdy[i];
            point = app.map_top_obj_x[i] / 65535;
            temp_point = app.map_top_obj_y[i] / 65535;
          }
          if(app.rireki_disp_flg == 0)
          {
            app.map_top_obj_time[i]++;
          }
          // && binds before ||: type 3 is removed past the bottom or right edge, and any type is
          // removed below 1.5 screen heights or at alpha 0.
          if(app.map_top_obj_use[i] == 3 && (temp_point >= 640 + this.screen_ofy || point >= 960 + this.screen_ofx) || (temp_point >= this.screen_height + this.screen_height / 2 || app.map_top_obj_alpha[i] == 0))
          {
            app.map_top_obj_use[i] = -1;
          }
          else if(app.map_top_obj_ptn[i] >= 0)
          {
            if(app.map_top_obj_use[i] == 2)
            {
              // The level picks the kumo2_ctrl_tbl block, and the low 24 bits the pattern.
              lvl = app.map_top_obj_ptn[i] >> KEY_DIR_10 & 255;
              temp_point3 = app.map_top_obj_ptn[i] & 16777215;
              j = 0;
              for(; j < 3; j++)
              {
                // Triangle wave per channel. With start 80, peak 120 and period 40, frame 10 gives
                // 80 + 40 * 10 / 20 = 100. Frame 30 gives 120 - 40 * 10 / 20 = 100.
                int time = app.map_top_obj_time[i] % this.kumo2_ctrl_tbl[lvl, j, 2];
                int time_max = this.kumo2_ctrl_tbl[lvl, j, 2];
                if(time < time_max / 2)
                {
                  kumo2_wk[j] = this.kumo2_ctrl_tbl[lvl, j, 0] + (this.kumo2_ctrl_tbl[lvl, j, 1] - this.kumo2_ctrl_tbl[lvl, j, 0]) * time / (time_max / 2);
                }
                else
                {
                  time -= time_max / 2;
                  kumo2_wk[j] = this.kumo2_ctrl_tbl[lvl, j, 1] + (this.kumo2_ctrl_tbl[lvl, j, 0] - this.kumo2_ctrl_tbl[lvl, j, 1]) * time / (time_max / 2);
                }
              }
              // Each pattern has four entries in all_ptn. Entries 2 and 3 are scaled by the
              // percent values and halved so the sprite stays centred on its point.
              a = app.all_idx[temp_point3];
              temp_point2 = temp_point3 * 4;
              col = this.kumo2_col_tbl[app.scr_hensu[460] - 1];
              SprReqSubRGB(this.shared_data.all_img[a], point - app.all_ptn[temp_point2 + 2] * kumo2_wk[2] / 100 / 2, temp_point - app.all_ptn[temp_point2 + 3] * kumo2_wk[1] / 100 / 2, app.all_ptn[temp_point2], app.all_ptn[temp_point2 + 1], app.all_ptn[temp_point2 + 2], app.all_ptn[temp_point2 + 3], 0, 0, (float) kumo2_wk[2] / 100f, (float) kumo2_wk[1] / 100f, 0, 0, 0, kumo2_wk[0], col);
            }
            else if(app.map_top_obj_use[i] == 0)
            {
              // Type 0 is drawn at 200 by 200 with its own fading alpha.
              this.draw_ptn_sub2(app, app.map_top_obj_ptn[i], point, temp_point, 200, 200, 0, app.map_top_obj_alpha[i], 100, 0, 0, 0, 0, 0, 0);
            }
            else
            {
              this.draw_ptn(app, app.map_top_obj_ptn[i], point, temp_point);
            }
          }
        }
      }
      // Restored so later drawing is clipped again.
      this.clip_enable_flg = true;
    }
  }
}
