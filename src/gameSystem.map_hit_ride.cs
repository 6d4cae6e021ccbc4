/*
 * Computes collision values for map cells and decides whether the player may get off a ship, an
 * airship or the 竜化 form at the current spot. map_data_get merges the base layer and the extra
 * layer into one value and leaves map_hit_base and map_hit_umi on app, which later checks such as
 * toti_kaidan_chk read, so it must run first. map_hit_get builds on it and overrides the player's
 * value by floor, surrounding-character and ride state. The dismount checks briefly change
 * ship_chk_cancel or scr_flg[KEY_DIR_23] around land_hit_chk so that the test sees the ground as
 * if on foot. The kakoi list filled by kakoi_init and kakoi_req feeds kakoi_hit_chk and
 * kakoi_wlk_chk.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class gameSystem {

	private int move_ok_hit_get( gameSystem.GameLib app )
	{
		// Yields the value just below atrWlk[1], clamped at 0: atrWlk[1]=5 gives 4, atrWlk[1]=0
		// gives 0.
		int hit = (int)(app.atrWlk[1]) - 1;
		if ( hit < 0 ) hit = 0;
		return hit;
	}

	/// <summary>
	/// True when hit lies in [atrWlkStiStart, atrWlk[KEY_DIR_9]); otherwise it retries with
	/// map_hit_base from the last in-range map_data_get call.
	/// </summary>
	public bool toti_kaidan_chk(gameSystem.GameLib app, int hit )
	{
		bool kka = false;
		if ((hit >= app.atrWlkStiStart) && (hit < app.atrWlk[KEY_DIR_9]))
		{      // 傾斜
			kka = true;
		}
		else if (hit != app.map_hit_base)
		{
			hit = app.map_hit_base;
			if ((hit >= app.atrWlkStiStart) && (hit < app.atrWlk[KEY_DIR_9]))
			{   // 傾斜
				kka = true;
			}
		}
		return kka;
	}

	/// <summary>
	/// Outside the map it returns atrWlk[1] and leaves map_hit_base and map_hit_umi as they were.
	/// </summary>
	public int map_data_get( gameSystem.GameLib app,int mx, int my )
	{
		if ( mx < 0 || my < 0 || mx >= app.map_size_x || my >= app.map_size_y )
		{
			int hit01 = app.atrWlk[1];
    		return hit01;
		}


		// Only the low 12 bits of each layer take part in the hit value.
		int hit1 = app.map_data[mx][my]&0xfff;
		int hit2 = -1;
		// -1 in map_ex_data means the cell has no extra-layer entry, and hit2 stays -1.
		if (app.map_ex_data[mx][my] != -1)
		{
			hit2 = app.map_ex_data_hit[mx][my]&0xfff;
			if (app.atrWlkCnt[KEY_DIR_10] > 0)
			{
				// Extra values in (atrWlk[KEY_DIR_10]-count, atrWlk[KEY_DIR_10]] are ignored; with
				// 100 and a count of 4 that is 97 to 100.
				if ((hit2 > (app.atrWlk[KEY_DIR_10] - app.atrWlkCnt[KEY_DIR_10]))
				&& (hit2 <= app.atrWlk[KEY_DIR_10]))
				{	// ドアON	ドアの時は無効
					hit2 = -1;
				}
			}
		}

		app.map_hit_base = hit1;
		app.map_hit_umi = 0;
		// map_hit_umi becomes 1 when either layer lies in (atrWlk[1], atrWlk[3]] and that range's
		// count is nonzero.
		if ((app.atrWlkCnt[3] > 0)
		&& (hit1 > (int)(app.atrWlk[1]))
		&& (hit1 <= (int)(app.atrWlk[3])))
		{
			app.map_hit_umi = 1;
		}
		else if ((hit2 != -1) && (app.atrWlkCnt[3] > 0)
			&& ((hit2 > (int)(app.atrWlk[1])) && (hit2 <= (int)(app.atrWlk[3]))))
		{
			app.map_hit_umi = 1;
		}
		
		// The extra layer wins when the base is below atrWlk[1] or the cell is flagged: with
		// atrWlk[1]=5, base 2 and extra 9 give 9.
		if ((hit1 < (int)(app.atrWlk[1]) || app.map_hit_umi != 0) && hit2 != -1)
		{
			hit2 = app.map_ex_data_hit[mx][my]&0xfff;
			return hit2;
		}
		// A flagged cell with an extra value already returned above, so this only swaps in an
		// extra value below atrWlk[1]: base 8 and extra 3 give 3.
		if ((hit2 != -1) && (hit2 < (int)(app.atrWlk[1]) || app.map_hit_umi != 0))
		{
			hit1 = hit2;
		}
		return hit1;
	}

	public int map_hit_get( gameSystem.GameLib app,int num, int mx, int my,int mode=0 )
	{
 		// Only the player index gets the overrides below; any other num gets the merged map value
 		// unchanged.
 		int hit1 = map_data_get( app, mx, my );
	 	if (num == app.plyIdx)
	 	{
		    // A nonzero kotei_flo_chk makes the cell passable whatever the map says.
		    if (kotei_flo_chk( app ,mx, my) != 0)
		    {
		        hit1 = move_ok_hit_get( app );
		    }
		    if ( mode != 0 || app.scr_flg[KEY_DIR_23]==0 )
		    {
				// -1 means no registered character covers the cell; 1 is the single passable cell
				// at (bx+1, by+2), and 0 anywhere else inside makes it blocking.
				int hit2 = kakoi_wlk_chk(app,mx, my);
				if (hit2 != -1)
				{
					if ( hit2 != 0 )
					{
		                  hit1 = move_ok_hit_get( app );
					}
					else
					{
		                  hit1 = (int)(app.atrWlk[1]);
					}
				}
		    }
		    else if ( app.ship_chk_cancel == 0 )
		    {
		        int test_hit;
		        if (app.scr_flg[KEY_DIR_23] == 2)
		        {	// 船上げ
		            hit1 = move_ok_hit_get(app);
		        }
		        else if (app.scr_flg[KEY_DIR_23] == 5)
		        {	// 飛行機
		            // Reads the low 16 bits of map_data_put, and treats cells off the map as 0.
		            test_hit = ( mx < 0 || my < 0 || mx >= app.map_size_x || my >= app.map_size_y ) ? 0 : app.map_data_put[mx][my]&0xffff;
		            if ((hit1 >= (int)(app.atrWlk[KEY_DIR_7]) && hit1 <= (int)(app.atrWlk[3])) ||
		                (hit1 >= app.atrWlk[8] && hit1 <= (int)(app.atrWlk[KEY_DIR_5])) ||
		                (test_hit == 0x80))
		            {
		                hit1 = move_ok_hit_get(app );
		            }
		        }
				else if ((hit1 >= (int)(app.atrWlk[KEY_DIR_7])) && (hit1 <= (int)(app.atrWlk[3])))
				{
	                  hit1 = move_ok_hit_get( app );
				}
				else if ( (app.map_hit_umi != 0) && ((hit1 > (int)(app.atrWlk[3])) && (hit1 <= (int)(app.atrWlk[KEY_DIR_5]))))
				{	// 当たり判定変更
					hit1 = map_toti_hanten( app,hit1 );
				}
			    else if ((hit1 < (int)(app.atrWlk[1]))
			       || (hit1 > (int)(app.atrWlk[1]) && app.map_hit_umi == 0))
			    {
					// Any remaining value that is below atrWlk[1], or above it without the flag,
					// blocks the move.
					hit1 = (int)(app.atrWlk[1]);
				}
		    }
		}

		return hit1;
	}

	/// <summary>
	/// Walks the thresholds in the listed order and maps hit to its partner at the first bound it
	/// does not exceed whose count is nonzero, for example 8 to 9 and 9 to 8. A value above every
	/// tested bound comes back unchanged.
	/// </summary>
	private int map_toti_hanten( gameSystem.GameLib app, int hit )
	{
		    if ((hit <= (int)(app.atrWlk[KEY_DIR_8])) && (app.atrWlkCnt[KEY_DIR_8] > 0))
		    {
		        hit = (int)(app.atrWlk[1]);
		    }
		    else if ((hit <= (int)(app.atrWlk[8])) && (app.atrWlkCnt[8] > 0))
		    {
		        hit = (int)(app.atrWlk[9]);
		    }
		    else if ((hit <= (int)(app.atrWlk[9])) && (app.atrWlkCnt[9] > 0))
		    {
		        hit = (int)(app.atrWlk[8]);
		    }
		    else if ((hit <= (int)(app.atrWlk[10])) && (app.atrWlkCnt[10] > 0))
		    {
		        hit = (int)(app.atrWlk[11]);
		    }
		    else if ((hit <= (int)(app.atrWlk[11])) && (app.atrWlkCnt[11] > 0))
		    {
		        hit = (int)(app.atrWlk[10]);
		    }
		    else if ((hit <= (int)(app.atrWlk[KEY_DIR_SC_UP])) && (app.atrWlkCnt[KEY_DIR_SC_UP] > 0))
		    {
		        hit = (int)(app.atrWlk[KEY_DIR_5]);
		    }
		    else if ((hit <= (int)(app.atrWlk[KEY_DIR_SC_DN])) && (app.atrWlkCnt[KEY_DIR_SC_DN] > 0))
		    {
		        hit = (int)(app.atrWlk[KEY_DIR_4]);
		    }
		    else if ((hit <= (int)(app.atrWlk[14])) && (app.atrWlkCnt[14] > 0))
		    {
		        hit = (int)(app.atrWlk[KEY_DIR_3]);
		    }
		    else if ((hit <= (int)(app.atrWlk[KEY_DIR_1])) && (app.atrWlkCnt[KEY_DIR_1] > 0))
		    {
		        hit = (int)(app.atrWlk[KEY_DIR_2]);
		    }
		    else if ((hit <= (int)(app.atrWlk[KEY_DIR_2])) && (app.atrWlkCnt[KEY_DIR_2] > 0))
		    {
		        hit = (int)(app.atrWlk[KEY_DIR_1]);
		    }
		    else if ((hit <= (int)(app.atrWlk[KEY_DIR_3])) && (app.atrWlkCnt[KEY_DIR_3] > 0))
		    {
		        hit = (int)(app.atrWlk[14]);
		    }
		    else if ((hit <= (int)(app.atrWlk[KEY_DIR_4])) && (app.atrWlkCnt[KEY_DIR_4] > 0))
		    {
		        hit = (int)(app.atrWlk[KEY_DIR_SC_DN]);
		    }
		    else if ((hit <= (int)(app.atrWlk[KEY_DIR_5])) && (app.atrWlkCnt[KEY_DIR_5] > 0))
		    {
		        hit = (int)(app.atrWlk[KEY_DIR_SC_UP]);
		    }
	    	return hit;
	}

	// 船から降りる処理
	private int ship_oriru_chk( gameSystem.GameLib app )
	{
		int ship_chk = 0;

		// Set so that map_hit_get skips its ride-mode overrides during land_hit_chk; it is set
		// back to 0 before returning.
		app.ship_chk_cancel = 1;
		int num = app.plyIdx;
		// Target is the position 60 units ahead in the player's facing direction.
		int mx = muki_pos_get(app,0, app.gchr_x[num],app.gchr_muki[num],60);
		int my = muki_pos_get(app,1, app.gchr_y[num],app.gchr_muki[num],60);
		if ( land_hit_chk( app ,num, mx, my ) != 0 ) 
		{
			// Getting off is only considered when no character is there, or the one there has
			// char_type 11 or image 111.
			int cnum = chr_idx_search( app, num, (short)mx, (short)my, 1 );
			if ( cnum < 0 || app.gchr_char_type[cnum] == 11 
				|| app.gchr_image_num[cnum] == 111 )
			{
				// 歩行エリアチェック
				ship_chk = 1;
				// Cell index is the position divided by the 60-unit cell size.
				int hit = app.map_data_put[ (mx/60) ][ (my/60) ]&0xffff;
				// Rows are {layer, low, high}: 0 tests map_data_put, 1 tests map_ex_data and 2
				// tests map_ex2_data, and any match blocks with 0.
				int[ , ] tbl = new int[,]{ { 0,59,59 },{ 2,KEY_DIR_27,KEY_DIR_27 } };
				for( cnum = 0 ; cnum < tbl.GetLength(0) ; cnum++ ) 
				{
					if ( tbl[cnum,0] == 0 )
					{	// map_data
						if ( hit >= tbl[cnum,1] && hit <= tbl[cnum,2] )
						{
							ship_chk = 0; break;
						}
					}
				}
				if ( ship_chk ==  1 )
				{
					// map_ex_data 出現位置との比較判定
					hit = app.map_ex_data[ (mx/60) ][ (my/60) ];
					for( cnum = 0 ; cnum < tbl.GetLength(0) ; cnum++ ) 
					{
						if ( tbl[cnum,0] == 1 )
						{
							if ( hit >= tbl[cnum,1] && hit <= tbl[cnum,2] )
							{
								ship_chk = 0; break;
							}
						}
					}
					if ( ship_chk ==  1 )
					{
						// map_ex2_data の判定
						hit = app.map_ex2_data[(mx/60) ][ (my/60) ];
						for ( cnum = 0; cnum < tbl.GetLength(0) ; cnum++ )
						{
							if ( tbl[cnum,0] == 2 )
							{
								if ( hit >= tbl[cnum,1] && hit <= tbl[cnum,2] )
								{
									ship_chk = 0; break;
								}
							}
						}
					}
				}
			}
		}
		app.ship_chk_cancel = 0;

		return ship_chk;
	}

	// 飛行機から降りる処理
	private int airship_oriru_chk( gameSystem.GameLib app, int mode )
	{
		int air_ship_chk = 0;

		int[ , ] air_ship_tbl = new int[,]{
           { 0,1,KEY_DIR_22 }, { 0,KEY_DIR_24,KEY_DIR_24 }, { 0,KEY_DIR_26,KEY_DIR_27 }, { 0,KEY_DIR_29,KEY_DIR_29 },
           { 0,KEY_DIR_31,KEY_DIR_ANA_ALL }, { 0,KEY_DIR_ANA_ALL2,KEY_DIR_ANA_ALL2 }, { 0,63,66 }, { 0,69,69 },
           { 0,71,71 }, { 0,73,73 }, { 0,75,76 }, { 0,78,78 }, { 0,84,84 }, { 0,84,84 }, { 0,90,90 }, { 0,108,111 },
           { 0,165,167 }, { 0,171,176 }, { 0,186,188 },{ 0,192,197 }, { 0,246,263 }, { 1,4,9 }, { 1,108,111 }
        };

		// Ride mode is cleared for land_hit_chk so it judges the ground on foot, and is restored
		// right after.
		sbyte scr_flg = app.scr_flg[KEY_DIR_23];
		app.scr_flg[KEY_DIR_23] = 0;

		short chk_x = app.gchr_x[app.plyIdx];
		short chk_y = app.gchr_y[app.plyIdx];
		if ( mode == 2 )
		{
			// Mode 2 snaps to the cell holding the player's centre: x=130 with width 60 gives
			// (130+30)/60*60 = 120.
			chk_x = (short)((( app.gchr_x[app.plyIdx] + (app.gchr_atr_size_x[app.plyIdx]/2) ) /60 )*60 );
			chk_y = (short)((( app.gchr_y[app.plyIdx] + (app.gchr_atr_size_y[app.plyIdx]/2) ) /60 )*60 );
		}

		int chk = land_hit_chk(app, app.plyIdx, chk_x, chk_y );
		app.scr_flg[KEY_DIR_23] = scr_flg;

		if ( chk != 0 )
		{
			// Requires no character and no talk target at the spot before any tile test.
			if ((chr_hit_chk2(app, app.plyIdx, chk_x, chk_y) == -1)
				&& (talk_chk(app,  app.plyIdx, chk_x, chk_y, app.gchr_move_muki[app.plyIdx], 0) == -1))
			{
				int mx = chk_x / 60;
				int my = chk_y / 60;
				int hit = app.map_data_put[mx][my]&0xffff;
				int i;
				// Here a match allows landing: i becomes -1 only if the map_data_put value lies in
				// a row-0 range.
				for( i = 0 ; i < air_ship_tbl.GetLength( 0 ); i++ ) 
				{
					if ( air_ship_tbl[i,0] == 0 )
					{	// map_data
						if ( hit >= air_ship_tbl[i,1] && hit <= air_ship_tbl[i,2] )
						{
							i = -1; break;
						}
					}
				}
				if ( i == -1 )
				{	// map_ex_data 出現位置との比較判定
					hit = app.map_ex_data[mx][my];
					for( i = 0 ; i < air_ship_tbl.GetLength( 0 ); i++ ) 
					{
						// An empty extra cell (-1) is allowed; otherwise it must lie in a row-1
						// range, so {1,4,9} accepts 5. If no row matches, i ends at the row count
						// and the result stays 0.
						if ( hit == -1 )
						{
							i = -1; break;
						}
						else if ( air_ship_tbl[i,0] == 1 )
						{
							if ( hit >= air_ship_tbl[i,1] && hit <= air_ship_tbl[i,2] )
							{
								i = -1; break;
							}
						}
					}
					if ( i == -1 )
					{
						air_ship_chk = 1;
					}
				}
			}
		}

		return air_ship_chk;
	}


	// 竜化から降りる処理
	private int rikka_oriru_chk( gameSystem.GameLib app, int mode )
	{
		// Same steps as airship_oriru_chk, run against its own table of allowed ranges.
		int rikka_chk = 0;

		int[ , ] rikka_tbl = new int[,]{
           { 0,KEY_DIR_2,KEY_DIR_21 }, { 0,KEY_DIR_ANA_ALL4,KEY_DIR_ANA_ALL4 }, { 0,75,101 }, { 0,112,112 },
           { 0,114,115 }, { 0,117,117 }, { 0,KEY_ALL_WORK_IDX,KEY_ALL_WORK_IDX }, { 0,122,123 }, { 0,125,125 },
           { 1,KEY_DIR_21,KEY_DIR_22 }
        };

		sbyte scr_flg = app.scr_flg[KEY_DIR_23];
		app.scr_flg[KEY_DIR_23] = 0;

		short chk_x = app.gchr_x[app.plyIdx];
		short chk_y = app.gchr_y[app.plyIdx];
		if ( mode == 2 )
		{
			chk_x = (short)((( app.gchr_x[app.plyIdx] + (app.gchr_atr_size_x[app.plyIdx]/2) ) /60 )*60 );
			chk_y = (short)((( app.gchr_y[app.plyIdx] + (app.gchr_atr_size_y[app.plyIdx]/2) ) /60 )*60 );
		}

		int chk = land_hit_chk(app, app.plyIdx, chk_x, chk_y );
		app.scr_flg[KEY_DIR_23] = scr_flg;

		if ( chk != 0 )
		{
			if ((chr_hit_chk2(app, app.plyIdx, chk_x, chk_y) == -1)
				&& (talk_chk(app,app.plyIdx, chk_x, chk_y, app.gchr_move_muki[app.plyIdx], 0) == -1))
			{
				int mx = chk_x / 60;
				int my = chk_y / 60;
				int hit = app.map_data_put[mx][my]&0xffff;
				int i;
				for( i = 0 ; i < rikka_tbl.GetLength( 0 ); i++ ) 
				{
					if ( rikka_tbl[i,0] == 0 )
					{	// map_data
						if ( hit >= rikka_tbl[i,1] && hit <= rikka_tbl[i,2] )
						{
							i = -1; break;
						}
					}
				}
				if ( i == -1 )
				{	// map_ex_data 出現位置との比較判定
					hit = app.map_ex_data[mx][my];
					for( i = 0 ; i < rikka_tbl.GetLength( 0 ); i++ ) 
					{
						if ( hit == -1 )
						{
							i = -1; break;
						}
						if ( rikka_tbl[i,0] == 1 )
						{
							if ( hit >= rikka_tbl[i,1] && hit <= rikka_tbl[i,2] )
							{
								i = -1; break;
							}
						}
					}
					if ( i == -1 )
					{
						rikka_chk = 1;
					}
				}
			}
		}

		return rikka_chk;
	}


	// 現在の降りられるタイプ獲得
	private int airship_typ_get( gameSystem.GameLib app )
	{
		// Returns 2 whatever the state.
		int  ship_tpy = 2;

		return ship_tpy;
	}

    // 船など乗る時に使用する座標設定
	private void kakoi_init(gameSystem.GameLib app)
	{
		// kakoi_req only appends at kakoi_cnt, so the count must be reset here before a new list
		// is built.
		app.kakoi_cnt= 0;
	}

	// 船など乗る時に使用する座標設定
	private void kakoi_req(gameSystem.GameLib app, int num)
	{
		int cnt= app.kakoi_cnt;
		app.kakoi_num[cnt]= num;
		app.kakoi_cnt++;
	}

	// 降りるのキャラに囲まれているかを調べる
	private int kakoi_hit_chk(gameSystem.GameLib app, int num)
	{
		// Returns the first registered character whose pixel rectangle holds num's top-left point,
		// or -1 if none does.
		int hit= -1;
		int i,cnum;
		int x= app.gchr_x[num];
		int y= app.gchr_y[num];

		for( i = 0; i < app.kakoi_cnt; ++i ) {
			cnum= app.kakoi_num[i];
			if (( x >= app.gchr_x[cnum] )
			&&  ( x <  app.gchr_x[cnum]+app.gchr_atr_size_x[cnum] )
			&&  ( y >= app.gchr_y[cnum] )
			&&  ( y <  app.gchr_y[cnum]+app.gchr_atr_size_y[cnum] ))  {
				hit= cnum;
			} 
			if ( hit >= 0 ) break;
		}
		return( hit );
	}


    // 囲んでいるキャラと位置関係
	private int kakoi_wlk_chk(gameSystem.GameLib app, int mx, int my)
	{
	  int i;
      int access = -1;
      for (i = 0; i < app.kakoi_cnt; i++)
      {
          int cnum = app.kakoi_num[i];
          // Cell bounds come from integer division, so a character at (120,60) of size 180x180
          // covers cells 2 to 4 by 1 to 3, and (3,3) returns 1.
          int bx = (app.gchr_x[cnum]) / (60);
          int  by = (app.gchr_y[cnum]) / (60);
          int hs_x = (app.gchr_atr_size_x[cnum]) / (60);
          int hs_y = app.gchr_atr_size_y[cnum] / 60;
          if ((mx >= bx) && (mx < (int)(bx + hs_x)) && (my >= by) && (my < (int)(by + hs_y)))
          {
              access = 0;
              if ((mx == (bx + 1)) && (my == (by + 2)))
              {
                  access = 1;
              }
              break;
          }
      }
      return access;
    }

    // Action用飛行機下位置補正
	private void airship_ori_pos_hosei(gameSystem.GameLib app)
	{
		// Only a talk target with the button on, or ride mode 5, updates the stored drop point to
		// the cell holding the player's centre; otherwise it keeps its old value.
		int act = talk_chk( app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_move_muki[app.plyIdx], SYS_KEY_BUTTON_ON );
		if ( act > 0 ) {
			app.air_ship_obj_x = (short)(((app.gchr_x[app.plyIdx] + (app.gchr_atr_size_x[app.plyIdx]/2)) /60 )*60 );
			app.air_ship_obj_y = (short)(((app.gchr_y[app.plyIdx] + (app.gchr_atr_size_y[app.plyIdx]/2)) /60 )*60 );
		} else {
			if(app.scr_flg[KEY_DIR_23] == 5) {	// 飛行機のみ
				app.air_ship_obj_x = (short)(((app.gchr_x[app.plyIdx] + (app.gchr_atr_size_x[app.plyIdx]/2)) /60 )*60 );
				app.air_ship_obj_y = (short)(((app.gchr_y[app.plyIdx] + (app.gchr_atr_size_y[app.plyIdx]/2)) /60 )*60 );
			}
		}
	}

    // 飛空艇の上衣が複雑なので、特別な配置処理を行う
	private bool airship_top_chk(gameSystem.GameLib app, int num)
	{
			bool flg = false;
			// True only for the player in ride mode 2 with air_ship_ofy at or above KEY_DIR_SHARP.
			if ( num == app.plyIdx ) {
				if(app.scr_flg[KEY_DIR_23] == 2) {	// 船上げ
					if(app.air_ship_ofy >= KEY_DIR_SHARP) {	// 飛行機上
						flg = true;
					}
				}
			}
		return flg;
	}

    // タッチ移動セーブ時などに確定地移動させない処理
	private int touch_mov_cel_chk(gameSystem.GameLib app, int  num, int movflg)
	{
		int cel_chk = 0;

		// A nonzero sys_save[KEY_DIR_14] returns 0 before any other test.
		if(app.sys_save[KEY_DIR_14] != 0)
		{		// 寝る時は移動処理を行わない
			return 0;
		}

		// Returns 1 only for num below 2 with movflg not 4, no message wait and both next-position
		// coordinates set (not -1).
		if ((num < 2) && (movflg != 4)
		&& (app.scr_msg_wait == 0)
		&& (app.ply_next_pos_x != (-1)) && (app.ply_next_pos_y != (-1)))
		{
			cel_chk= 1;
		}

		return cel_chk;
	}
}
