/*
 * Holds the battle tables for skills, animation names, chest loot weights and chest flag
 * percentages, plus the routines that settle an action's results, roll and award chest loot, clear
 * statuses, start follow-up attacks and collect targets. All state lives on the GameLib object
 * passed in. btl_act_end drains the req_dam_tbl queue into HP and SP, handles defeats, and passes
 * at most one candidate to btl_tuigeki_chk. get_kibako_item_set must run before get_takara_set,
 * which reads the item slots and flag it fills. btl_target_reset empties btl_tag_set_tbl before
 * btl_target_set_sub appends targets to it.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem : MonoBehaviour
{
	/// <summary>
	/// Indexed by skill number. btl_target_set_sub reads column 2 for skillIdxSta. The sources give
	/// columns 0-2; of the others the code reads (3-13), column 5 (the reaction base, shown less
	/// 100 after ten times it) is 10, the rest 0.
	/// </summary>
	short[][] skill_data_tbl = skill_data_columns(new short[][]{
		// 0 必要MP 1種別  2属性
    	new short[]{ 2, 0, 0,  },
    	new short[]{ 3, 0, 21,  },
    	new short[]{ 10, 1, 0, },
    	new short[]{ 8, 1, 6, },
    	new short[]{ 8, 1, 7, },
    	new short[]{ 5, 1, 13,  },
    	new short[]{ 5, 1, 10,  },
    	new short[]{ 15, 1, 4, },
    	new short[]{ 15, 1, 2,  },
    	new short[]{ 15, 1, 1,  },

    	//10
    	new short[]{ 15, 1, 0,  },
    	new short[]{ 12, 1, 8,  },
    	new short[]{ 1, 2, 25,  },
    	new short[]{ 3, 2, 11,  },
    	new short[]{ 3, 2, 19,  },
    	new short[]{ 5, 2, 5,  },
    	new short[]{ 8, 2, 7,  },
    	new short[]{ 10, 2, 12,  },
    	new short[]{ 10, 2, 14,  },
    	new short[]{ 10, 2, 15,  },
    	//20
    	new short[]{ 15, 2, 16,  },
    	new short[]{ 15, 2, 18,  },
    	new short[]{ 15, 2, 4,  },
    	new short[]{ 20, 2, 0,  },
    	new short[]{ 20, 2, 1,  },
    	new short[]{ 30, 2, 2,  },
    	new short[]{ 30, 2, 3,  },
    	new short[]{ 5, 2, 23,  },
    	new short[]{ 7, 2, 24,  },
    	new short[]{ 15, 3, 5,  },
    	//30
    	new short[]{ 10, 3, 6,  },
    	new short[]{ 15, 3, 8,  },
    	new short[]{ 20, 3, 9,  },
    	new short[]{ 10, 3, 10,  },
    	new short[]{ 10, 3, 11,  },
    	new short[]{ 15, 3, 12,  },
    	new short[]{ 15, 3, 13,  },
    	new short[]{ 15, 3, 15,  },
    	new short[]{ 10, 3, 16,  },
    	new short[]{ 10, 3, 17,  },
    	//40
    	new short[]{ 20, 3, 19,  },
    	new short[]{ 1, 3, 21,  },
    	new short[]{ 1, 3, 25,  },
    	new short[]{ 10, 3, 24,  },
    	new short[]{ 1, 2, 26,  },
    	new short[]{ 30, 3, 20,  },
    	new short[]{ 4, 2, 27,  },
    	new short[]{ 30, 3, 23,  },
    	new short[]{ 44, 2, 28,  },
    	new short[]{ 1, 2, 29,  },
    	//50
    	new short[]{ 20, 3, 27,  },
    	new short[]{ 20, 3, 28,  },
    	new short[]{ 15, 1, 3,  },
    	new short[]{ 30, 3, 32,  },
    	new short[]{ 15, 3, 31,  },
    	new short[]{ 5, 3, 33,  },
    	new short[]{ 10, 3, 34,  },
    	new short[]{ 20, 3, 35,  },
    	new short[]{ 30, 3, 37,  },
    	new short[]{ 12, 2, 31,  },
    	//60
    	new short[]{ 15, 2, 32,  },
    	new short[]{ 15, 2, 33,  },
    	new short[]{ 15, 2, 34,  },
    	new short[]{ 15, 2, 35,  },
    	new short[]{ 10, 2, 36,  },
    	new short[]{ 15, 2, 38,  },
    	new short[]{ 20, 2, 40,  },
    	new short[]{ 28, 2, 41,  },
    	new short[]{ 5, 2, 43,  },
    	new short[]{ 35, 3, 36,  },
    	//70
    	new short[]{ 10, 3, 38,  },
    	new short[]{ 10, 3, 40,  },
    	new short[]{ 15, 3, 41,  },
    	new short[]{ 20, 3, 42,  },
    	new short[]{ 25, 2, 45,  },
    	new short[]{ 25, 2, 44,  },
    	new short[]{ 30, 2, 47,  },
    	new short[]{ 44, 3, 15,  },
    	new short[]{ 44, 3, 37,  },
    	new short[]{ 30, 2, 49,  },
    	//80
    	new short[]{ 20, 2, 50,  },
    	new short[]{ 30, 2, 51,  },
    	new short[]{ 30, 2, 52,  },
    	new short[]{ 25, 2, 53,  },
    	new short[]{ 30, 2, 54,  },
    	new short[]{ 30, 2, 55,  },
    	new short[]{ 30, 2, 56,  },
    	new short[]{ 30, 2, 57,  },
    	new short[]{ 30, 2, 58,  },
    	new short[]{ 30, 2, 59,  },
    	//90
    	new short[]{ 30, 2, 60,  },
    	new short[]{ 30, 2, 61,  },
    	new short[]{ 30, 2, 62,  },
    	new short[]{ 30, 2, 63,  },
    	new short[]{ 30, 2, 64,  },
    	new short[]{ 30, 2, 65,  },
    	new short[]{ 30, 2, 66,  },
    	new short[]{ 30, 2, 67,  },
    	new short[]{ 30, 2, 68,  },
    	new short[]{ 15, 3, 45,  },
    	//100
    	new short[]{ 30, 3, 47,  },
    	new short[]{ 15, 2, 67,  }, // 101:物理バフ   
    	new short[]{ 35, 2, 69,  },
    	new short[]{ 15, 2, 71,  },
    	new short[]{ 15, 2, 70,  },
    	new short[]{ 25, 2, 72,  },
    	new short[]{ 25, 2, 73,  },
    	new short[]{ 30, 2, 75,  },
    	new short[]{ 30, 2, 76,  },
    	new short[]{ 30, 2, 77,  },
    	//110
    	new short[]{ 10, 2, 78,  },
    	new short[]{ 15, 2, 79,  },
    	new short[]{ 16, 2, 81,  },
    	new short[]{ 14, 2, 82,  },
    	new short[]{ 25, 3, 43,  },
    	new short[]{ 10, 1, 5,  },
    	new short[]{ 35, 2, 84,  },
    	new short[]{ 15, 2, 83,  },
    	new short[]{ 15, 2, 86,  },
    	new short[]{ 25, 2, 87,  },
    	//120
    	new short[]{ 20, 2, 89,  },
    	new short[]{ 35, 2, 90,  },
    	new short[]{ 30, 2, 91,  },
    	new short[]{ 30, 2, 92,  },
    	new short[]{ 30, 2, 93,  },
    	new short[]{ 30, 2, 94,  },
    	new short[]{ 30, 2, 95,  },
    	new short[]{ 30, 2, 96,  },
    	new short[]{ 10, 2, 97,  },
    	new short[]{ 10, 2, 98,  },
    	//130
    	new short[]{ 30, 2, 99,  },
    	new short[]{ 30, 2, 100,  },
    	new short[]{ 20, 2, 101,  },
    	new short[]{ 20, 2, 103,  },
    	new short[]{ 20, 2, 104,  },
    	new short[]{ 20, 2, 88,  },
    	new short[]{ 15, 2, 105,  },
    	new short[]{ 20, 2, 106,  },
    	new short[]{ 20, 2, 107,  },
    	new short[]{ 30, 2, 108,  },
    	//140
    	new short[]{ 10, 0, 0,  },
    	new short[]{ 10, 0, 0,  },
    	new short[]{ 10, 0, 0,  },
    	new short[]{ 10, 0, 0,  },
    	new short[]{ 10, 0, 0,  },
    	new short[]{ 10, 0, 0,  },
    	new short[]{ 10, 0, 0,  },
    	new short[]{ 10, 0, 0,  },
    	new short[]{ 10, 0, 0,  },
    	new short[]{ 10, 0, 0,  },
    	//150
    	new short[]{ 20, 3, 47,  },
    	new short[]{ 44, 2, 16,  },
    	new short[]{ 30, 1, 14,  },
		new short[]{ 15, 2, 109,  },
		new short[]{ 15, 2, 110,  },
		new short[]{ 15, 2, 111,  },
		new short[]{ 30, 3, 47,  },
		new short[]{ 44, 3, 47,  },
		new short[]{ 5, 3, 32,  },
		new short[]{ 5, 3, 12,  },
		new short[]{ 15, 3, 46,  },
		new short[]{ 15, 3, 47,  },
		new short[]{ 30, 2, 112,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 2, 113,  },
		new short[]{ 20, 2, 114,  },
		new short[]{ 20, 2, 115,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  }, // バフ:HPアップ
		new short[]{ 20, 0, 0,  }, // バフ:MPアップ
		new short[]{ 20, 0, 0,  }, // バフ:魔力アップ
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  }, // スキルMPガード発動用
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  }, // 命中バフ
		new short[]{ 50, 0, 0,  }, // バフ:シュートアップ
		new short[]{ 5, 0, 0,  }, // バフ:先制アップ
		new short[]{ 5, 0, 0,  }, // バフ:ガードアップ
		new short[]{ 20, 3, 47,  },
		new short[]{ 20, 2, 118,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  }, // 150 HPアップ
		new short[]{ 20, 0, 0,  }, // 151 物理アップ
		new short[]{ 20, 0, 0,  }, // 152 魔力アップ
		new short[]{ 20, 0, 0,  }, // 153 物理ダメージ上限ダウン
		new short[]{ 20, 0, 0,  }, // 154 魔力ダメージ上限ダウン
		new short[]{ 20, 0, 0,  }, // 155 属性ダメージ上限ダウン
		new short[]{ 20, 0, 0,  }, // 156 与ダメージアップ
		new short[]{ 20, 0, 0,  }, // 157 被ダメージダウン
		new short[]{ 20, 0, 0,  }, // 158 先制バフ
		new short[]{ 20, 0, 0,  }, // 159 背水ダメージアップ
		new short[]{ 20, 3, 47,  },
		new short[]{ 20, 2, 122,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  },
		new short[]{ 20, 0, 0,  }, // 165 物理ダメージ上限アップ
		new short[]{ 20, 0, 0,  }, // 166 魔力ダメージ上限アップ
		new short[]{ 20, 0, 0,  }, // 167 属性ダメージ上限アップ
		new short[]{ 20, 0, 0,  }, // 168 与ダメージダウン
		new short[]{ 20, 0, 0,  }, // 169 被ダメージアップ
		new short[]{ 20, 0, 0,  }, // 170 背水ダメージダウン
		new short[]{ 20, 3, 47,  },
		new short[]{ 20, 2, 127,  },
	});

	/// <summary>
	/// Must be static because it is called from a field initializer, which cannot reach instance
	/// members. Array.Resize puts a new 14-element array in the row slot, copying the given values
	/// and zero-filling the rest, so every row ends up the same width. For example, {2,0,0} becomes
	/// {2,0,0,0,0,10,0,...}. A row longer than 14 values would be cut to 14.
	/// </summary>
	static short[][] skill_data_columns(short[][] tbl)
	{
		for (int i = 0; i < tbl.Length; i++)
		{
			// ref is required so the table slot receives the new array rather than the old
			// 3-element one.
			System.Array.Resize(ref tbl[i], 14);
			tbl[i][5] = 10;
		}
		return tbl;
	}
	/// <summary>
	/// btl_act_end passes entry 4 to the animation-end calls. Entry 0 is the literal text "null",
	/// not a null reference, and several entries are empty strings.
	/// </summary>
	public string[] anime_name_tbl = new string[]{ "null", "Battle_Wait",  "Sta_Wait",  "Sta_Walk",  "Sta_Damage", "Sta_Down", "Battle_BlurWait", "", "", "", "Sta_Bed", "Sta_Fish", "", "sta_run" };
	/// <summary>
	/// Rows are read by get_kibako_item_set at btl_emy_no - 150, and each row is a list of (item
	/// id, weight) pairs. A key from 0 to 999 is compared with the running weight sum, so a key at
	/// or above the row's total selects nothing and leaves the item slots at -1. For the first row,
	/// a key of 70 passes 50, then meets 100, picking 344.
	/// </summary>
	short[][] takara_tbl = new short[][]{
		// ゴースト
		new short[]{ 340, 50, 344, 50, 345, 10 },
		// スライム
		new short[]{ 340, 40, 341, 40, 342, 20 },
		// オオコウモリ
		new short[]{ 344, 50, 345, 50 },
		// さまよう鎧
		new short[]{ 346, 45, 340, 45, 341, 10 },
		// メタルスライム
		new short[]{ 371, 301 },
		// バブルスライム
		new short[]{ 343, 70, 344, 30 },
		// マタンゴ
		new short[]{ 352, 50, 353, 50 },
		// メデューサヘッド
		new short[]{ 349, 50, 350, 50 },
		// おばけきのこ
		new short[]{ 352, 70, 353, 30 },
		// おばけニンジン
		new short[]{ 354, 95, 353, 5 },
		// てつのさそり
		new short[]{ 355, 95, 359, 5 },
		// コドク
		new short[]{ 359, 95, 360, 5 },
		// テーブルマウンテン
		new short[]{ 365, 95, 347, 5 },

		// 小さなメダル
		new short[]{ 358, 1 },
	};
	/// <summary>
	/// Same (item id, weight) layout as takara_tbl, read at btl_emy_no - 160 against a key from 0
	/// to 499. For row 0, keys 0 to 79 pick 367 and keys 80 to 81 pick 387. Higher keys pick
	/// nothing.
	/// </summary>
	short[][] iwa_tbl = new short[][]{
		// ロックビートル
		new short[]{ 367, 80, 387, 2 },
		// はぐれメタル
		new short[]{ 371, 2 },
	};
	/// <summary>
	/// Percent chance, indexed by the same row number as the loot tables, that get_kibako_item_set
	/// sets takara_kara_flg. The soubi effect 181 bonus is added on top. For row 0 with no bonus, a
	/// roll of 0 to 10 out of 0 to 99 sets the flag, which is 11%.
	/// </summary>
	short[] kara_percent = new short[]{ 11, 12, 12, 13, 14, 15, 
			15, 16, 17, 18, 19, 19, 20, 20, 21, 21, 
			22, 23, 23, 24, 24, 25, 26, 26, 27, 27, 
			28, 29, 30, 30, 31, 31, 32, 32, 33, 34, 
			34, 35, 36, 36, 37, 38, 39, 39, 40, 40, 
			41, 42, 42, 43, 43, 44, 44, 45, 46, 46, 
			47, 48, 48, 49, 50, 51, 51, 52, 52, 53, 
			53, 54, 55, 56, 56, 57, 57, 58, 58, 59, 
			60, 61, 61, 62, 63, 63, 64, 65, 66, 67, 
		};

	/// <summary>
	/// Settles every queued entry in req_dam_tbl once the combo and the queued commands are done.
	/// In each slot, column 0 is the battle index (indexes below btl_ply_max are players, the rest
	/// enemies), column 2 is the entry kind, and req_dam_tbl_num holds the signed amount, negative
	/// for damage. Each used slot is cleared afterwards. Passing mode 1 skips the flag cleanup at
	/// the end.
	/// </summary>
	void btl_act_end( GameLib app , int mode ) {
		int i , j , ref_hp_old ;
		int kaifuku_df = -1 ;
		sbyte kaifuku_flg = 0 ;
		sbyte add_flg = 0 ;

		// Set before the work so the cleanup at the end runs only if no call in between moved
		// btl_pha to another phase.
		app.btl_pha = 5 ;

		// While a combo or queued commands are still running, entries stay queued for a later call
		// and only the cleanup below can run.
		if( app.bcombo_num_idx >= app.bcombo_num_max || app.bcombo_ply_flg == false ) {
			if( app.bcombo_ply_flg2 == false || app.koudou_use_idx >= app.koudou_nyuuryoku_idx ) {
				for( i = 0 ; i < 3000 ; i ++ ) {
					// A target of -1 marks a free slot, so the full 3000-slot table is scanned
					// every time.
					if( app.req_dam_tbl[ i ][ 0 ] != -1 ) {
						// The HP before the change is kept for the equipment survival test during
						// the defeat check.
						ref_hp_old = app.btl_chr_hp[ app.req_dam_tbl[ i ][ 0 ] ] ;
						// Targets at 0 HP or carrying flag bit 17 are skipped here. KEY_DIR_6
						// entries go to the separate SP branch below even for such targets.
						// KEY_DIR_14 and KEY_DIR_17 entries change nothing, but they are still
						// cleared.
						if( app.btl_chr_hp[ app.req_dam_tbl[ i ][ 0 ] ] > 0 && ( app.btl_chr_flg[ app.req_dam_tbl[ i ][ 0 ] ] & ( 1 << 17 ) ) == 0 &&
							app.req_dam_tbl[ i ][ 2 ] != KEY_DIR_6 && app.req_dam_tbl[ i ][ 2 ] != KEY_DIR_14 && app.req_dam_tbl[ i ][ 2 ] != KEY_DIR_17 ) {
							// Kinds other than 1, KEY_DIR_13, KEY_DIR_15, KEY_DIR_16 and
							// KEY_DIR_18 change HP. Kind 1 and KEY_DIR_15 change SP. KEY_DIR_13,
							// KEY_DIR_16 and KEY_DIR_18 change neither, but still reach the defeat
							// check.
							if( app.req_dam_tbl[ i ][ 2 ] != 1 && app.req_dam_tbl[ i ][ 2 ] != KEY_DIR_13 && app.req_dam_tbl[ i ][ 2 ] != KEY_DIR_16 &&
								app.req_dam_tbl[ i ][ 2 ] != KEY_DIR_15 && app.req_dam_tbl[ i ][ 2 ] != KEY_DIR_18 ) {
								// The amount is added and the result is clamped to the range 0 to
								// max HP.
								app.btl_chr_hp[ app.req_dam_tbl[ i ][ 0 ] ] += (int)app.req_dam_tbl_num[ i ] ;
								if( app.btl_chr_hp[ app.req_dam_tbl[ i ][ 0 ] ] > app.btl_chr_hp_max[ app.req_dam_tbl[ i ][ 0 ] ] ) {
									app.btl_chr_hp[ app.req_dam_tbl[ i ][ 0 ] ] = app.btl_chr_hp_max[ app.req_dam_tbl[ i ][ 0 ] ] ;
								}
								if( app.btl_chr_hp[ app.req_dam_tbl[ i ][ 0 ] ] < 0 ) {
									app.btl_chr_hp[ app.req_dam_tbl[ i ][ 0 ] ] = 0 ;
								}
								// For enemies, the enemy slot is the battle index minus
								// btl_ply_max. When scr_hensu[478] is 215 or the enemy number is
								// 999, HP is refilled to max, so this entry cannot defeat that
								// enemy.
								if( app.req_dam_tbl[ i ][ 0 ] >= app.btl_ply_max ) {
									if( app.scr_hensu[ 478 ] == 215 || app.btl_emy_no[ app.req_dam_tbl[ i ][ 0 ] - app.btl_ply_max ] == 999
										|| app.btl_emy_no[ app.req_dam_tbl[ i ][ 0 ] - app.btl_ply_max ] == 999
										|| app.btl_emy_no[ app.req_dam_tbl[ i ][ 0 ] - app.btl_ply_max ] == 999
										|| app.btl_emy_no[ app.req_dam_tbl[ i ][ 0 ] - app.btl_ply_max ] == 999 ) {
										app.btl_chr_hp[ app.req_dam_tbl[ i ][ 0 ] ] = app.btl_chr_hp_max[ app.req_dam_tbl[ i ][ 0 ] ] ;
									}
								}

								// On damage, a target whose btl_chr_vector is nonzero is reset to
								// 0 and has its stored scale restored. This is blocked by
								// other_flg USER_KEY_BUTTON_MAX, by target flag bit 15, or by a
								// zero HP copy.
								if( app.req_dam_tbl_num[ i ] < 0 ) {
									if( ( app.other_flg & USER_KEY_BUTTON_MAX ) == 0 && ( app.btl_chr_flg[ app.req_dam_tbl[ i ][ 0 ] ] & ( 1 << 15 ) ) == 0
										&& app.btl_chr_hp_write[ app.req_dam_tbl[ i ][ 0 ] ] > 0 && app.btl_chr_vector[ app.req_dam_tbl[ i ][ 0 ] ] != 0 ) {
										app.btl_chr_vector[ app.req_dam_tbl[ i ][ 0 ] ] = 0 ;
										if( app.req_dam_tbl[ i ][ 0 ] < app.btl_ply_max ) {
											// A player's display object number is read from
											// scr_hensu[1211 + index]. An enemy uses object 8 +
											// enemy slot, the same mapping btl_statu_reset uses.
											M_postScale( app.scr_hensu[ 1211 + app.req_dam_tbl[ i ][ 0 ] ] , app.btl_chr_scale[ app.req_dam_tbl[ i ][ 0 ] , 0 ] ,
												app.btl_chr_scale[ app.req_dam_tbl[ i ][ 0 ] , 1 ] , app.btl_chr_scale[ app.req_dam_tbl[ i ][ 0 ] , 2 ] ) ;
											// The loop runs only for j = 0. It rescales the
											// companion object at KEY_DIR_1 + object number when
											// that object exists.
											for( j = 0 ; j < 1 ; j ++ ) {
												if( GSYS.cobj_data_obj[ KEY_DIR_1 + app.scr_hensu[ 1211 + app.req_dam_tbl[ i ][ 0 ] ] + j ] != null ) {
													btl_nakama_scale_reset( app , app.scr_hensu[ 1211 + app.req_dam_tbl[ i ][ 0 ] ] + j ,
														app.req_dam_tbl[ i ][ 0 ] , app.btl_nakama_scale[ app.req_dam_tbl[ i ][ 0 ] , 0 ] , app.btl_nakama_scale[ app.req_dam_tbl[ i ][ 0 ] , 1 ] ,
														app.btl_nakama_scale[ app.req_dam_tbl[ i ][ 0 ] , 2 ] ) ;
												}
											}
										}
										else {
											M_postScale( 8+app.req_dam_tbl[ i ][ 0 ] - app.btl_ply_max , app.btl_chr_scale[ app.req_dam_tbl[ i ][ 0 ] , 0 ] ,
												app.btl_chr_scale[ app.req_dam_tbl[ i ][ 0 ] , 1 ] , app.btl_chr_scale[ app.req_dam_tbl[ i ][ 0 ] , 2 ] ) ;
										}
									}
									// For an enemy whose monster_dat_tbl entry has the
									// SYS_KEY_BUTTON_ON bit and whose chest is not yet open, any
									// damage not of kind 8 is passed to hako_break_chk.
									if( app.req_dam_tbl[ i ][ 2 ] != 8 && app.req_dam_tbl[ i ][ 0 ] >= app.btl_ply_max &&
										( app.monster_dat_tbl[ app.req_dam_tbl[ i ][ 0 ] - app.btl_ply_max ][ KEY_DIR_6 ] & SYS_KEY_BUTTON_ON ) != 0
										&& app.kibako_open_chr_flg[ app.req_dam_tbl[ i ][ 0 ] - app.btl_ply_max ] == false ) {
										hako_break_chk( app , app.req_dam_tbl[ i ][ 0 ] ) ;
									}
								}
								// The copy follows the settled HP. The damage test above and the
								// animation loop after the queue read this copy.
								app.btl_chr_hp_write[ app.req_dam_tbl[ i ][ 0 ] ] = app.btl_chr_hp[ app.req_dam_tbl[ i ][ 0 ] ] ;
							}
							else if( app.req_dam_tbl[ i ][ 2 ] != KEY_DIR_13 && app.req_dam_tbl[ i ][ 2 ] != KEY_DIR_16 && app.req_dam_tbl[ i ][ 2 ] != KEY_DIR_18 ) {
								// SP follows the same rule as HP: add the amount, then clamp
								// between 0 and max, then update the copy.
								app.btl_chr_sp[ app.req_dam_tbl[ i ][ 0 ] ] += (int)app.req_dam_tbl_num[ i ] ;
								if( app.btl_chr_sp[ app.req_dam_tbl[ i ][ 0 ] ] > app.btl_chr_sp_max[ app.req_dam_tbl[ i ][ 0 ] ] ) {
									app.btl_chr_sp[ app.req_dam_tbl[ i ][ 0 ] ] = app.btl_chr_sp_max[ app.req_dam_tbl[ i ][ 0 ] ] ;
								}
								if( app.btl_chr_sp[ app.req_dam_tbl[ i ][ 0 ] ] < 0 ) {
									app.btl_chr_sp[ app.req_dam_tbl[ i ][ 0 ] ] = 0 ;
								}
								app.btl_chr_sp_write[ app.req_dam_tbl[ i ][ 0 ] ] = app.btl_chr_sp[ app.req_dam_tbl[ i ][ 0 ] ] ;
							}

							// A kind 8 entry always leaves the target at 1 HP. Other kinds let
							// non_death_chk, or soubi effect 116, hold the target at 1. Effect 116
							// only applies if the target had more than 1 HP before this entry. For
							// example, a hit from 5 HP to 0 can be held, but a hit from 1 HP can
							// only be held by non_death_chk.
							if( app.btl_chr_hp[ app.req_dam_tbl[ i ][ 0 ] ] <= 0 ) {
								if( app.req_dam_tbl[ i ][ 2 ] == 8 ) {
									app.btl_chr_hp[ app.req_dam_tbl[ i ][ 0 ] ] = 1 ;
									app.btl_chr_hp_write[ app.req_dam_tbl[ i ][ 0 ] ] = 1 ;
								}
								else {
									if( non_death_chk( app , app.req_dam_tbl[ i ][ 0 ] ) != 0 ||
										( ref_hp_old > 1 && soubi_kouka_chk_sub( app , app.req_dam_tbl[ i ][ 0 ] , 116 , 1 ) != 0 ) ) {
										app.btl_chr_hp[ app.req_dam_tbl[ i ][ 0 ] ] = 1 ;
										app.btl_chr_hp_write[ app.req_dam_tbl[ i ][ 0 ] ] = 1 ;
									}
									else {
										btl_death_set( app , app.req_dam_tbl[ i ][ 0 ] , 0 ) ;
										if( app.req_dam_tbl[ i ][ 0 ] >= app.btl_ply_max ) {
											add_flg = 1 ;
										}
									}
								}
							}
							// Player SP is mirrored into scr_hensu at 571 plus the player's object
							// number.
							if( app.req_dam_tbl[ i ][ 0 ] < app.btl_ply_max ) {
								app.scr_hensu[ 571 + app.scr_hensu[ 1211 + app.req_dam_tbl[ i ][ 0 ] ] ] = (short)app.btl_chr_sp[ app.req_dam_tbl[ i ][ 0 ] ] ;
							}
						}
						else if( app.req_dam_tbl[ i ][ 2 ] == KEY_DIR_6 ) {
							app.btl_chr_sp[ app.req_dam_tbl[ i ][ 0 ] ] += (int)app.req_dam_tbl_num[ i ] ;
							if( app.btl_chr_sp[ app.req_dam_tbl[ i ][ 0 ] ] < 0 ) {
								app.btl_chr_sp[ app.req_dam_tbl[ i ][ 0 ] ] = 0 ;
							}
							if( app.req_dam_tbl[ i ][ 0 ] < app.btl_ply_max ) {
								app.scr_hensu[ 571 + app.scr_hensu[ 1211 + app.req_dam_tbl[ i ][ 0 ] ] ] = (short)app.btl_chr_sp[ app.req_dam_tbl[ i ][ 0 ] ] ;
							}
						}
						// This finds the candidate for a follow-up attack. It only applies when
						// btl_com_dat is 1 and the actor (btl_act_que_tbl[0]) and the target are
						// on opposite sides, or when a follow-up is already in progress.
						// kaifuku_flg keeps the first candidate found, and clearing other_flg bit
						// 5 undoes the mark set by btl_tuigeki_chk.
						if( app.req_dam_tbl[ i ][ 2 ] == 2 || app.nor_atk_heel_flg == true || app.req_dam_tbl[ i ][ 2 ] == 6 ) {
							if( app.btl_com_dat == 1 ) {
								if( app.btl_act_que_tbl[ 0 ] < app.btl_ply_max && app.req_dam_tbl[ i ][ 0 ] >= app.btl_ply_max ||
									( app.btl_act_que_tbl[ 0 ] >= app.btl_ply_max && app.req_dam_tbl[ i ][ 0 ] < app.btl_ply_max ) || app.atk_tuigeki_flg == true ) {
									if( atk_hani_chg_soubi_chk( app , app.btl_act_que_tbl[ 0 ] , -1 ) != 0 ) {
										// An in-progress follow-up takes priority and reuses
										// keep_tuigeki_idx. Otherwise a target that is down or
										// carries flag bit 17 becomes the candidate and is added
										// to tuigeki_tag_keep.
										if( kaifuku_flg == 0 && app.atk_tuigeki_flg == true ) {
											kaifuku_df = app.keep_tuigeki_idx ;
											app.other_flg &= ~( 1 << 5 ) ;
											kaifuku_flg = 1 ;
											app.atk_tuigeki_flg = false ;
										}
										else if( app.btl_chr_hp[ app.req_dam_tbl[ i ][ 0 ] ] <= 0 || ( app.btl_chr_flg[ app.req_dam_tbl[ i ][ 0 ] ] & ( 1 << 17 ) ) != 0 ) {
											if( kaifuku_flg == 0 ) {
												kaifuku_df = app.req_dam_tbl[ i ][ 0 ] ;
												app.other_flg &= ~( 1 << 5 ) ;
												kaifuku_flg = 1 ;
											}
											app.keep_tuigeki_idx = (sbyte)app.req_dam_tbl[ i ][ 0 ] ;
											// A linear search where j reaches the count only when
											// the target is absent, so each target is listed once.
											// For example, with {9, 10} kept, target 10 stops at j
											// = 1 and nothing is added, while target 11 is stored
											// at index 2.
											for( j = 0 ; j < app.tuigeki_tag_keep_idx ; j ++ ) {
												if( app.tuigeki_tag_keep[ j ] == app.req_dam_tbl[ i ][ 0 ] ) {
													break ;
												}
											}
											if( j == app.tuigeki_tag_keep_idx ) {
												app.tuigeki_tag_keep[ app.tuigeki_tag_keep_idx ++ ] = app.req_dam_tbl[ i ][ 0 ] ;
											}
											app.atk_tuigeki_flg = true ;
										}
									}
									else if( kaifuku_flg == 0 ) {
										kaifuku_df = app.req_dam_tbl[ i ][ 0 ] ;
										app.other_flg &= ~( 1 << 5 ) ;
										kaifuku_flg = 1 ;
									}
								}
							}
							// The heal flag is consumed by the first entry that reaches this test,
							// so later entries must be of kind 2 or 6 to enter.
							app.nor_atk_heel_flg = false ;
						}
						// Resetting column 0 to -1 returns the slot to the free pool.
						app.req_dam_tbl[ i ][ 0 ] = -1 ;
						app.req_dam_tbl[ i ][ 1 ] = 0 ;
						app.req_dam_tbl_num[ i ] = 0 ;
						app.req_dam_tbl[ i ][ 2 ] = 0 ;
					}
				}
				app.dam_req_idx_max = 0 ;
				app.stan_chk_dam_idx = -1 ;
				app.tuigeki_set_flg = false ;
				// Only the single kept candidate gets a follow-up check, after every entry has
				// been applied.
				if( kaifuku_df != -1 ) {
					btl_tuigeki_chk( app , kaifuku_df ) ;
				}

				// This applies to living players without flag bit 24 and with an area below 4. Any
				// of status bits 8 to 13 or 15, or HP below a fifth of max, requests animation 4.
				// Otherwise animation 4 is ended. Integer division is used: with max 123 the limit
				// is 24, so 23 HP plays it and 24 HP ends it. The two tests are exact opposites,
				// so exactly one runs.
				for( i = 0 ; i < app.btl_chr_max ; i ++ ) {
					if( app.btl_chr_hp_write[ i ] > 0 && i < app.btl_ply_max ) {
						if( (app.btl_chr_flg[ i ] & ( 1 << 24 ) ) == 0 && app.btl_chr_area[ i ] < 4 ) {
							if( ( app.btl_chr_stat[ i ] & ( ( 1 << 15 ) | ( 1 << 13 ) | ( 1 << 12 ) | ( 1 << 11 ) | ( 1 << 10 ) | ( 1 << 9 ) | ( 1 << 8 ) ) ) != 0 || app.btl_chr_hp[ i ] < app.btl_chr_hp_max[ i ] / 5 ) {
								btl_animation_req( app.scr_hensu[ 1211 + i ] , 4 , 0f , 0 , 0 ) ;
							}
							if( ( app.btl_chr_stat[ i ] & ( ( 1 << 15 ) | ( 1 << 13 ) | ( 1 << 12 ) | ( 1 << 11 ) | ( 1 << 10 ) | ( 1 << 9 ) | ( 1 << 8 ) ) ) == 0 && app.btl_chr_hp[ i ] >= app.btl_chr_hp_max[ i ] / 5 ) {
								obj_ani_end_set( app , (int)app.scr_hensu[ 1211 + i ] , anime_name_tbl[ 4 ] ) ;
								obj_nakama_ani_end_set( app , (int)app.scr_hensu[ 1211 + i ] , anime_name_tbl[ 4 ] ) ;
							}
						}
					}
				}
			}
		}

		// This cleanup is skipped when mode is 1 or btl_pha changed during the call. It clears the
		// actor's flag bit 2 unless other_flg has KEY_DIR_2 set, and clears bits 28 and 1 and flg2
		// bit 19 for everyone.
		if( mode != 1 && app.btl_pha == 5 ) {
			if( ( app.other_flg & KEY_DIR_2 ) == 0 ) {
				app.btl_chr_flg[ app.btl_act_que_tbl[ 0 ] ] &= ~( 1 << 2 ) ;
			}
			for( i = 0 ; i < app.btl_chr_max ; i ++ ) {
				app.btl_chr_flg[ i ] &= ~( 1 << 28 | 1 << 1 ) ;
				app.btl_chr_flg2[ i ] &= ~( 1 << 19 ) ;
			}
			app.other_flg &= ~( 1 << 8 ) ;
			nor_atk_flg_reset( app ) ;
			// Uses the same test as the start, so the queue length is only reset once a combo has
			// finished.
			if( app.bcombo_num_idx >= app.bcombo_num_max || app.bcombo_ply_flg == false ) {
				app.dam_req_idx_max = 0 ;
			}
		}
		// Set on every call, even when nothing was applied.
		app.ply_stat_draw_flg = 1 ;
	}


	/// <summary>
	/// Returns 0 on every call.
	/// </summary>
	int skl_stan_chk_sub( GameLib app ) {
		int ret = 0 ;
		return ret ;
	}

	/// <summary>
	/// Returns 1 for a player actor whose main_koudou_data[0, 1] is 1. It also returns 1 for an
	/// enemy actor whose btl_com_dat is 9 or 2, the same values btl_target_set_sub tests. Otherwise
	/// it returns 0.
	/// </summary>
	int skill_use_chk( GameLib app ) {
		int ret = 0 ;

		if( app.btl_act_que_tbl[ 0 ] < app.btl_ply_max ) {
			if( app.main_koudou_data[ 0 , 1 ] == 1 ) {
				ret = 1 ;
			}
		}
		else {
			if( app.btl_com_dat == 9 || app.btl_com_dat == 2 ){
				ret = 1 ;
			}
		}

		return ret ;
	}

	/// <summary>
	/// Returns 1 when both indexes fall on the same side of btl_ply_max. With btl_ply_max 4, (1, 3)
	/// gives 1, (3, 4) gives 0 and (5, 7) gives 1.
	/// </summary>
	int chr_grp_chk( GameLib app , int idx , int idx2 ) {
		int ret = 0 ;
		if( idx < app.btl_ply_max && idx2 < app.btl_ply_max || ( idx >= app.btl_ply_max && idx2 >= app.btl_ply_max ) ) {
			ret = 1 ;
		}
		return ret ;
	}

	/// <summary>
	/// idx is an enemy slot, not a battle index, so flags are read at idx + btl_ply_max. This fills
	/// takara_item_idx[idx, 0] and [idx, 1] with item ids and sets takara_kara_flg. On a retry it
	/// restores the stored results instead.
	/// </summary>
	void get_kibako_item_set( GameLib app , int idx ) {
		int i , key , tbl_num ;
		int key_max = 0 ;
		int ck = 0 ;
		int mh ;

		// Selects which saved copy is used. It is 0 unless the mayose battle flag is set.
		int ref_tag = 0 ;
		if( app.mayose_btl_flg == true ) {
			ref_tag = app.mayose_btl_chk ;
		}
		ck = soubi_kouka_chk( app , -1 , 181 ) ;

		// These defaults remain for enemy numbers below 150 and when no weight range is hit.
		app.takara_item_idx[ idx , 0 ] = -1 ;
		app.takara_item_idx[ idx , 1 ] = -1 ;
		app.takara_kara_flg[ idx ] = false ;
		// Covers enemy numbers 150 to 159, because the < 999 test adds nothing once < 160 holds.
		if( app.btl_emy_no[ idx ] >= 150 && app.btl_emy_no[ idx ] < 999 && app.btl_emy_no[ idx ] < 160 ) {
			mh = app.btl_emy_no[ idx ] - 150 ;

			// The key is 0 to 999, doubled when flg2 bit 22 is set, raised by soubi effect 156,
			// then capped. For example, a roll of 420 doubles to 840, adding 200 gives 1040, and
			// the cap makes it 999.
			key = srnd( app ) % 1000 ;
			if( ( app.btl_chr_flg2[ idx + app.btl_ply_max ] & ( 1 << 22 ) ) != 0 ) {
				key *= 2 ;
			}
			key += soubi_kouka_chk( app , -1 , 156 ) ;
			if( key >= 1000 ) {
				key = 999 ;
			}


			// The first slot gets the pair whose cumulative weight first exceeds the key. The
			// second slot gets the next pair's item, or the same item when the chosen pair is
			// last. For the first row, key 70 gives 344 then 345, and key 105 gives 345 twice.
			tbl_num = takara_tbl[ mh ].Length / 2 ;
			for( i = 0 ; i < tbl_num ; i ++ ) {
				key_max += takara_tbl[ mh ][ i * 2 + 1 ] ;
				if( key < key_max ) {
					app.takara_item_idx[ idx , 0 ] = takara_tbl[ mh ][ i * 2 ] ;
					i ++ ;
					if( i >= tbl_num ) {
						i = tbl_num - 1 ;
					}
					app.takara_item_idx[ idx , 1 ] = takara_tbl[ mh ][ i * 2 ] ;
					break ;
				}
			}

			// A fresh 0 to 99 roll, separate from the key.
			if( srnd( app ) % 100 < kara_percent[ mh ] + ck ) {
				app.takara_kara_flg[ idx ] = true ;
			}
		}
		else if( app.btl_emy_no[ idx ] >= 160 ) {
			// Numbers 160 and up give a 25% chance of 371 in both slots. Otherwise the key range
			// is 0 to 499 and only half the soubi effect 156 bonus is added. Integer division
			// means a bonus of 15 adds 7.
			mh = app.btl_emy_no[ idx ] - 160 ;

			if( srnd( app ) % 100 < 25 ) {
				app.takara_item_idx[ idx , 0 ] = 371 ;
				app.takara_item_idx[ idx , 1 ] = 371 ;
			}
			else {

				key = srnd( app ) % 500 ;
				if( ( app.btl_chr_flg2[ idx + app.btl_ply_max ] & ( 1 << 22 ) ) != 0 ) {
					key *= 2 ;
				}
				key += soubi_kouka_chk( app , -1 , 156 ) / 2;
				if( key >= 500 ) {
					key = 499 ;
				}
				tbl_num = iwa_tbl[ mh ].Length / 2 ;
				for( i = 0 ; i < tbl_num ; i ++ ) {
					key_max += iwa_tbl[ mh ][ i * 2 + 1 ] ;
					if( key < key_max ) {
						app.takara_item_idx[ idx , 0 ] = iwa_tbl[ mh ][ i * 2 ] ;
						i ++ ;
						if( i >= tbl_num ) {
							i = tbl_num - 1 ;
						}
						app.takara_item_idx[ idx , 1 ] = iwa_tbl[ mh ][ i * 2 ] ;
						break ;
					}
				}
			}
			// kara_percent is read with the same row number used for iwa_tbl.
			if( srnd( app ) % 100 < kara_percent[ mh ] + ck ) {
				app.takara_kara_flg[ idx ] = true ;
			}
		}

		// The first run of a battle stores the rolls. A retry copies the stored values back over
		// the fresh rolls, so a repeated battle gives the same loot and flag. The rolls above
		// still draw from srnd either way.
		if( app.btl_retry_flg == 0 && ( app.mayose_btl_retry_flg == false || app.mayose_btl_chk_keep < app.mayose_btl_chk ) ) {
			app.takara_item_idx_kp[ idx , ref_tag ] = app.takara_item_idx[ idx , 0 ] ;
			app.takara_item_idx_kp2[ idx , ref_tag ] = app.takara_item_idx[ idx , 1 ] ;
			app.takara_kara_flg_kp[ idx , ref_tag ] = app.takara_kara_flg[ idx ] ;
		}
		else {
			app.takara_item_idx[ idx , 0 ] = app.takara_item_idx_kp[ idx , ref_tag ] ;
			app.takara_item_idx[ idx , 1 ] = app.takara_item_idx_kp2[ idx , ref_tag ] ;
			app.takara_kara_flg[ idx ] = app.takara_kara_flg_kp[ idx , ref_tag ] ;
		}
	}

	/// <summary>
	/// idx is a battle index, so enemy data is read at idx - btl_ply_max. Mode 0 only marks the
	/// enemy with flag bit 17, which btl_act_end and btl_tuigeki_chk treat like a defeated target.
	/// Any other mode logs the result and grants the item.
	/// </summary>
	void get_takara_set( GameLib app , int idx , int mode ) {
		int n = 0 ;

		// Slot 1, the second rolled item, is used only when the rare flag is set, mode is nonzero,
		// and the roll beats KEY_DIR_26. Otherwise slot 0 is used.
		if( app.takara_rare_lv_up_flg == true && srnd( app ) % 100 < KEY_DIR_26 && mode != 0 ) {
			n = 1 ;
		}

		// Items are granted only when takara_kara_flg or turuhasi_flg is set. Otherwise a message
		// alone is shown.
		if( app.takara_kara_flg[ idx - app.btl_ply_max ] == true || app.turuhasi_flg ) {
			if( mode == 0 ) {
				app.btl_chr_flg[ idx ] |= ( 1 << 17 ) ;
			}
			else {
				// Item 371 adds 1 to btl_shouhi_agp_num, capped so that it plus kakin_dat_get
				// stays at or below 99999. If kakin_dat_get already returns 99999, the count
				// becomes 0.
				if( app.takara_item_idx[ idx - app.btl_ply_max , n ] == 371 ) {
					int rank = 1 ;
					int num = ( srnd( app ) % ( app.btl_emy_no[ idx - app.btl_ply_max ] - 160 + 1 ) ) ;
					btl_msg_log_set( app , item_nam_tbl[ app.takara_item_idx[ idx - app.btl_ply_max , n ] ] , GTEXT.TEXT.no1284 , 80 ) ;
					app.btl_shouhi_agp_num += rank ;
					if( kakin_dat_get( app ) + app.btl_shouhi_agp_num > 99999 ) {
						app.btl_shouhi_agp_num = 99999 - kakin_dat_get( app ) ;
					}
				}
				else if( app.takara_item_idx[ idx - app.btl_ply_max , n ] >= 90 && app.takara_item_idx[ idx - app.btl_ply_max , n ] < 170 ) {
					int np ;
					np = btl_wep_get( app , app.takara_item_idx[ idx - app.btl_ply_max , n ] , app.scr_hensu[ 899 ] , 1 , 0 , 0 ) ;
					if( np == -1 ) {
						btl_msg_log_set( app , item_nam_tbl[ app.takara_item_idx[ idx - app.btl_ply_max , n ] ] , GTEXT.TEXT.no1285 , 80 ) ;
					}
					else {
						btl_msg_log_set( app , get_have_wep_name_code( app , np , 2 ) , GTEXT.TEXT.no1286 , 80 ) ;
					}
				}
				else {
					// The message text depends on whether the enemy number is 160 or higher.
					if( app.btl_emy_no[ idx - app.btl_ply_max ] >= 160 ) {
						btl_msg_log_set( app , item_nam_tbl[ app.takara_item_idx[ idx - app.btl_ply_max , n ] ] , GTEXT.TEXT.no1287 , 80 ) ;
					}
					else {
						btl_msg_log_set( app , item_nam_tbl[ app.takara_item_idx[ idx - app.btl_ply_max , n ] ] , GTEXT.TEXT.no1288 , 80 ) ;
					}

					// Item 387 calls daily_stamp_add instead of entering the inventory. Other
					// items are added only while fewer than 99 are held.
					if( app.takara_item_idx[ idx - app.btl_ply_max , n ] == 387 ) {
						daily_stamp_add( app ) ;
					}
					else {
						if( app.takara_item_idx[ idx - app.btl_ply_max , n ] != -1 && (int)get_have_item_num( app , app.takara_item_idx[ idx - app.btl_ply_max , n ] , 0 ) < 99 ) {
							item_chk( app , app.takara_item_idx[ idx - app.btl_ply_max , n ] , 1 ) ;
						}
					}
				}
				// Matches the 80 passed to the log calls above.
				app.moji_time = 80 ;
				app.kaiwa_flg = true ;
			}
		}
		else {
			if( mode == 0 ) {
				app.btl_chr_flg[ idx ] |= ( 1 << 17 ) ;
			}
			else {
				if( app.btl_emy_no[ idx - app.btl_ply_max ] >= 160 ) {
					btl_msg_log_set2( app , GTEXT.TEXT.no1289 , 80 ) ;
				}
				else {
					btl_msg_log_set2( app , GTEXT.TEXT.no1290 , 80 ) ;
				}
				app.moji_time = KEY_DIR_ANA_ALL ;
				app.kaiwa_flg = true ;
			}
		}
	}

	/// <summary>
	/// Clears the status bits in flg through btl_stat_flg_set, then zeroes the counter tied to each
	/// cleared bit and resets the stat bonuses. In the two combined masks, + binds tighter than
	/// &amp;, so (1 &lt;&lt; 2) + (1 &lt;&lt; 6) tests bits 2 and 6 together.
	/// </summary>
	void btl_statu_reset( GameLib app , int idx , int flg ) {
		btl_stat_flg_set( app , idx , flg , 1 ) ;
		if( ( flg & SYS_KEY_BUTTON_OFF ) != 0 ) {
			stat_counter_set( app , idx , 1 , 0 , 0 ) ;
		}
		if( ( flg & SYS_KEY_BUTTON_MOVE_END ) != 0 ) {
			stat_counter_set( app , idx , 2 , 0 , 0 ) ;
		}
		if( ( flg & ( 1 << 12 ) ) != 0 ) {
			stat_counter_set( app , idx , 6 , 0 , 0 ) ;
		}
		// Clearing bit 13 restores animator speed to ply_speed. For a player this covers its
		// object and the companion object at KEY_DIR_1 + object number, and for an enemy it covers
		// object 8 + enemy slot.
		if( ( flg & ( 1 << 13 ) ) != 0 ) {
			if( idx < app.btl_ply_max ) {
				if( GSYS.cobj_data_obj[ app.scr_hensu[ 1211 + idx ] ] != null ) {
					GSYS.obj_animator[ app.scr_hensu[ 1211 + idx ] ].speed = 1.0f * ply_speed ;
				}
				for( int i = 0 ; i < 1 ; i ++ ) {
					if( GSYS.cobj_data_obj[ KEY_DIR_1 + app.scr_hensu[ 1211 + idx ] + i ] != null ) {
						GSYS.obj_animator[ KEY_DIR_1 + app.scr_hensu[ 1211 + idx ] + i ].speed = 1.0f * ply_speed ;
					}
				}
			}
			else {
				if( GSYS.cobj_data_obj[ 8+idx - app.btl_ply_max ] != null ) {
					GSYS.obj_animator[ 8+idx - app.btl_ply_max ].speed = 1.0f * ply_speed ;
				}
			}
			stat_counter_set( app , idx , KEY_DIR_18 , 0 , 0 ) ;
		}
		if( ( flg & ( 1 << 11 ) ) != 0 ) {
			stat_counter_set( app , idx , 4 , 0 , 0 ) ;
		}
		if( ( flg & ( 1 << 15 ) ) != 0 ) {
			stat_counter_set( app , idx , 5 , 0 , 0 ) ;
		}
		if( ( flg & ( KEY_DIR_3 ) ) != 0 ) {
			app.btl_chr_add_agl[ idx ] = 0 ;
		}
		if( ( flg & ( KEY_DIR_20 ) ) != 0 ) {
			app.btl_chr_add_str[ idx ] = 0 ;
		}
		if( ( flg & ( 1 << 2 )+( 1 << 6 ) ) != 0 ) {
			app.btl_chr_add_def[ idx ] = 0 ;
		}
		if( ( flg & ( 1 << 3 ) + ( 1 << 7 ) ) != 0 ) {
			app.btl_chr_add_mnd[ idx ] = 0 ;
			app.btl_chr_add_mdef[ idx ] = 0 ;
		}
	}

	/// <summary>
	/// Acts only when the target is down or carries flag bit 17, other_flg KEY_DIR_SHARP is clear,
	/// and a 0 to 99 roll is below datk_rand_get for the actor. It starts the follow-up by fading
	/// and scaling out the kept targets and clearing the per-character tallies. If the new target
	/// is still down, it re-runs target selection and attack setup.
	/// </summary>
	void btl_tuigeki_chk( GameLib app , int idx ) {
		int i , j ;
		int r = 0 ;
		if( app.btl_chr_hp[ idx ] <= 0 || ( app.btl_chr_flg[ idx ] & ( 1 << 17 ) ) != 0 ) {
			if( ( app.other_flg & KEY_DIR_SHARP ) == 0 && srnd( app ) % 100 < datk_rand_get( app , app.btl_act_que_tbl[ 0 ] ) ) {
				// The living count from living_chr_get is reduced by enemies whose chest is open.
				// If nothing remains, no follow-up starts.
				r = living_chr_get( app , 1 ) ;
				if( app.kibako_open_flg ) {
					for( i = app.btl_ply_max ; i < app.btl_chr_max ; i ++ ) {
						if( app.kibako_open_chr_flg[ i - app.btl_ply_max ] ) {
							if( app.btl_emy_no[ i - app.btl_ply_max ] >= 999 && app.btl_emy_no[ i - app.btl_ply_max ] < 160 ) {
								if( app.btl_chr_agl[ i ] == 0 ) {
									r -- ;
								}
							}
							else {
								r -- ;
							}
						}
					}
				}
				if( r != 0 ) {
					// When btl_act_end listed several defeated targets, all of them are faded and
					// scaled. Otherwise only idx is, and the list is then emptied.
					if( app.tuigeki_tag_keep_idx != 0 ) {
						for( i = 0 ; i < app.tuigeki_tag_keep_idx ; i ++ ) {
							btl_chr_alpha_req_set( app , app.tuigeki_tag_keep[ i ] , 0 , KEY_DIR_28 , 0 ) ;
							btl_chr_scale_req_set2( app , app.tuigeki_tag_keep[ i ] , 0f , app.btl_chr_scale[ app.tuigeki_tag_keep[ i ] , 1 ] * 2f , app.btl_chr_scale[ app.tuigeki_tag_keep[ i ] , 2 ] , KEY_DIR_28 , 0 ) ;
						}
					}
					else {
						btl_chr_alpha_req_set( app , idx , 0 , KEY_DIR_28 , 0 ) ;
						btl_chr_scale_req_set2( app , idx , 0f , app.btl_chr_scale[ idx , 1 ] * 2f , app.btl_chr_scale[ idx , 2 ] , KEY_DIR_28 , 0 ) ;
					}


					app.tuigeki_tag_keep_idx = 0 ;

					// Bit 5 is marked on the original target before keep_Target can replace idx.
					app.btl_chr_flg3[ idx ] |= ( 1 << 5 ) ;
					for( i = 0 ; i < app.btl_chr_max ; i ++ ) {
						app.dam_keep_tbl[ i ] = 0 ;
						app.over_kill_num[ i ] = 0 ;
						app.renkei_atk_chr_idx[ i ] = 0 ;
						app.btl_chr_flg2[ i ] &= ~( 1 << 19 ) ;
					}
					// other_flg bit 5 stays set until btl_act_end picks a new follow-up candidate
					// and clears it.
					app.other_flg |= ( 1 << 5 ) ;
					app.other_flg &= ~( 1 << 3 ) ;
					app.atk_tuigeki_flg = false ;
					// keep_Target is used once, then reset to -1 below.
					if( app.keep_Target != -1 ) {
						idx = app.keep_Target ;
					}
					app.atk_btl_wait = 0 ;
					app.damage_wait = 0 ;
					app.keep_Target = -1 ;

					j = idx ;
					// A player target is retargeted from selUse. An enemy target is set to selUse
					// + btl_ply_max, and the actor's command is stored with selBtl 0 and then 99
					// before the attack data is rebuilt.
					if( app.btl_chr_hp[ idx ] <= 0 || ( app.btl_chr_flg[ idx ] & ( 1 << 17 ) ) != 0 ) {
						item_kouka_msg_set( app , app.kouka_hatudou_soubi , 0 ) ;
						if( idx < app.btl_ply_max ) {
							fast_tag_set( app , 0 ) ;
							app.Attack_Target = (short)app.selUse ;
							btl_attack_dat_set( app ) ;
							app.Attack_Target = (short)nor_atk_tag_set( app , app.btl_act_que_tbl[ 0 ] , app.Attack_Target ) ;
						}
						else {
							fast_tag_set( app , 1 ) ;
							app.Attack_Target = (short)( app.selUse + app.btl_ply_max ) ;
							app.koudou_nyuuryoku_idx = 0 ;
							app.selBtl = 0 ;
							btl_main_char_cmd_keep( app , app.btl_act_que_tbl[ 0 ] , app.selBtl , 0 , app.selUse + app.btl_ply_max , 0 , 0 ) ;
							app.selBtl = 99 ;
							btl_main_char_cmd_keep( app , app.btl_act_que_tbl[ 0 ] , app.selBtl , 0 , app.selUse + app.btl_ply_max , 0 , 0 ) ;
							btl_attack_dat_set( app ) ;
							app.Attack_Target = (short)nor_atk_tag_set( app , app.btl_act_que_tbl[ 0 ] , app.Attack_Target ) ;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses mode 0, so a reflection plays no effect.
	/// </summary>
	short btl_target_set( GameLib app , int idx ) {
		return btl_target_set_sub( app , idx , 0 ) ;
	}

	/// <summary>
	/// Stores idx in the first free slot of btl_tag_set_tbl and returns the target actually used.
	/// Only one slot is filled per call, and when all 3000 are taken nothing is stored but idx is
	/// still returned.
	/// </summary>
	short btl_target_set_sub( GameLib app , int idx , int mode ) {
		int i , j ;
		bool ef_flg = false ;

		// Set when a player hits an enemy. btl_target_reset clears it outside phase 5.
		if( idx >= app.btl_ply_max && app.btl_act_que_tbl[ 0 ] < app.btl_ply_max ) {
			app.emy_attack_flg = true ;
		}

		for( i = 0 ; i < 3000 ; i ++ ) {
			if( app.btl_tag_set_tbl[ i ] == -1 ) {
				// Reflection is checked only outside phases 6, 7 and KEY_DIR_8.
				if( app.btl_pha != 7 && app.btl_pha != 6 && app.btl_pha != KEY_DIR_8 ) {
					if( idx < app.btl_ply_max && idx != app.btl_act_que_tbl[ 0 ] ) {
						if( app.btl_com_dat == 9 || app.btl_com_dat == 2 || app.btl_com_dat == 1 ) {
							if( app.btl_com_dat == 1 || skill_data_tbl[ app.skillIdxSta ][ 2 ] < 10 ) {
								j = idx ;
							}
						}
					}
					// A reflecting target other than the actor sends the action back to the actor
					// and adds 10 to reflect_cnt. Effect 438 (player target) or 439 (enemy) plays
					// only when mode is nonzero.
					if( idx != app.btl_act_que_tbl[ 0 ] && reflect_chk( app , idx ) != 0 ) {
						if( mode != 0 ) {
							efe_pos_set( app , idx , 0 ) ;
							if( idx < app.btl_ply_max ) {
								effect_request( 438 , app.efe_pos[ 0 ] , app.efe_pos[ 1 ] , app.efe_pos[ 2 ] , idx + 1 , 0 , btl_efe_size_get( app , idx ) , tag_pos_vec_get( app , idx ) , tag_pos_vec_get( app , idx ) , 0 , 1 ) ;
							}
							else{
								effect_request( 439 , app.efe_pos[ 0 ] , app.efe_pos[ 1 ] , app.efe_pos[ 2 ] , idx + 1 , 0 , btl_efe_size_get( app , idx ) , tag_pos_vec_get( app , idx ) , tag_pos_vec_get( app , idx ) , 0 , 1 ) ;
							}
						}
						app.btl_ref_draw_time[ idx ] = 6 ;
						idx = app.btl_act_que_tbl[ 0 ] ;
						app.reflect_cnt += 10 ;
						ef_flg = true ;
					}
				}

				app.btl_tag_set_tbl[ i ] = (short)idx ;

				// Holds the highest used slot plus one. The first call fills slot 0 and sets it to
				// 1.
				if( app.tag_set_idx_max < i + 1 ) {
					app.tag_set_idx_max = (short)( i + 1 ) ;
				}
				// The first target is always taken. After that, a target replaces it only when its
				// (area - 6) % 3 is smaller: area 9 gives 0 and replaces area 7, which gives 1. C#
				// keeps the sign of the dividend, so area 4 gives -2, which ranks before every
				// area of 6 or more.
				if( ( app.top_tag_idx == -1 || ( app.btl_chr_area[ idx ] - 6 ) % 3 < ( app.btl_chr_area[ (int)app.top_tag_idx ] - 6 ) % 3 ) ) {
					app.top_tag_idx = (sbyte)idx ;
				}

				break ;
			}
		}
		return (short)idx ;
	}

	/// <summary>
	/// Must run before a new round of btl_target_set calls. It frees every slot, and emy_attack_flg
	/// survives during phase 5, the phase btl_act_end sets.
	/// </summary>
	void btl_target_reset( GameLib app ) {
		app.reflect_cnt = 0 ;
		app.reflect_cnt_keep = 0 ;
		if( app.btl_pha != 5 ) {
			app.emy_attack_flg = false ;
		}

		for( int i = 0 ; i < 3000 ; i ++ ) {
			app.btl_tag_set_tbl[ i ] = -1 ;
		}
		app.tag_set_idx_max = 0 ;
		app.top_tag_idx = -1 ;
	}

	/// <summary>
	/// Forwards to skl_target_set_sub with mode 0.
	/// </summary>
	void skl_target_set( GameLib app , int idx , int tag ) {
		skl_target_set_sub( app , idx , tag , 0 ) ;
	}
}
