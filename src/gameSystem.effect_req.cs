/*
 * Queues battle effects into a pool of 200 slots and later spawns them as particles; the rest of
 * the file holds 2D drawing, sound, font and random-number helpers. effect_request and
 * effect_request2 go through effect_request_sub, which either files one effect with efe_req or
 * expands a linked-animation row into several slots with ani_link_req. Each slot keeps its
 * position, timing and a snapshot of the current actor context. draw_req_effect counts positive
 * waits down on each call, and once a wait is zero or less it restores that snapshot and passes
 * the effect to efe_particle_set_sub. efe_control frees the occupied slots once the request
 * counters drop to zero, and most 2D helpers apply the same doubling and screen-offset steps
 * before drawing.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem{
	// Fields first used in this file (their declarations were missing).
	int[][] anime_link_tbl;
	/// <summary>
	/// The efe_buff_* and efe_buff_hatudou/target arrays run in parallel with the
	/// shared_data.efe_buff_data_* arrays, all indexed by slot 0..199. A slot is free while
	/// shared_data.efe_buff_data_efe_no holds -1.
	/// </summary>
	sbyte[] efe_buff_data_act_mode = new sbyte[200];
	/// <summary>
	/// Set to 0 when a slot is filled. draw_req_effect sets it to -1 after spawning the particle,
	/// so the slot stays occupied but is not spawned again until efe_kill frees it.
	/// </summary>
	short[] efe_buff_data_efe_file_no = new short[200];
	/// <summary>
	/// A positive value is a countdown that draw_req_effect lowers by ply_speed on each pass. A
	/// value of zero or less means spawn now, and its magnitude divided by 100 becomes the particle
	/// delay.
	/// </summary>
	short[] efe_buff_data_mk_wait = new short[200];
	sbyte[] efe_buff_data_mo_flg = new sbyte[200];
	sbyte[] efe_buff_data_mode = new sbyte[200];
	float[] efe_buff_data_size = new float[200];
	Vector3[] efe_buff_hatudou_pos = new Vector3[200];
	Vector3[] efe_buff_target_pos = new Vector3[200];
	int efe_cam_idx;
	bool efe_cam_idx_off_flg;
	int efe_cam_time;
	int[] eng_efe_chgtbl = { };	// effects swapped outside Japanese (none)
	int[] jpn_efe_chgtbl = { };
	/// <summary>
	/// The kp_* arrays hold the now_act_ply_* values captured when each slot was filled.
	/// draw_req_effect puts them back at spawn time, so a delayed effect still binds to the actor
	/// that was current when it was requested.
	/// </summary>
	GameObject[] kp_now_act_ply_obj = new GameObject[200];
	byte[] kp_now_act_ply_obj_idx = new byte[200];
	Vector3[] kp_now_act_ply_pos = new Vector3[200];
	Vector3[] kp_now_act_ply_scale = new Vector3[200];
	string[] kp_now_ply_motion_name = new string[200];
	int[] liteParticleTbl = { };	// effects with a lite version (none)
	/// <summary>
	/// Rows of [effect number, kind]. pos_mov_efe_chk uses only the first row whose effect number
	/// matches.
	/// </summary>
	int[][] mov_efe_tbl;
	GameObject now_act_ply_obj2;
	byte now_act_ply_obj_idx2;
	Vector3 now_act_ply_pos2;
	string now_ply_motion_name2;
	GameObject now_tag_obj;
	Vector3 now_tag_pos;
	int old_font_size;
	ParticleScript2 particleReqObj;
	public float req_efe_delay;
	float req_efe_size;
	/// <summary>
	/// Indexed by angle 0..90 in sin_get, so it needs at least 91 entries.
	/// </summary>
	int[] sin90_tbl;

	/// <summary>
	/// Scans from shared_data.efe_req_idx_start for the first free slot and fills every per-slot
	/// array. It returns the slot index, or -1 when slots from the start point to 199 are all
	/// taken; slots below the start point are not checked. Positions are stored as shorts in
	/// hundredths, so 1130 later becomes 11.3 units.
	/// </summary>
	int efe_req(int efe_file_no,int efe_no,int x,int y,int z,int mode,int wait
	,int pal					
	,float size,Vector3 tag,Vector3 tag2, int mo_flg=1){
		int		i,start_idx;
		
		
		
		start_idx = shared_data.efe_req_idx_start;
		// The start index is a one-shot hint. It is cleared here, and ani_link_req sets it again
		// before each of its calls.
		shared_data.efe_req_idx_start = 0;
				
		for(i = start_idx;i < 200;i++){
			if(shared_data.efe_buff_data_efe_no[i] == -1){
				
				efe_init(i);
				
				shared_data.efe_buff_data_efe_no[i] = (short)efe_no;		
				shared_data.efe_buff_data_x[i] = (short)x;		
				shared_data.efe_buff_data_y[i] = (short)y;
				shared_data.efe_buff_data_z[i] = (short)z;
				efe_buff_data_mode[i] = (sbyte)mode;
				efe_buff_data_efe_file_no[i] = (short)efe_file_no;
				efe_buff_data_mk_wait[i] = (short)wait;
				
				
				efe_buff_hatudou_pos[i] = tag;
				efe_buff_target_pos[i] = tag2;
				efe_buff_data_size[i] = size;
				efe_buff_data_act_mode[i] = (sbyte)pal;
				efe_buff_data_mo_flg[i] = (sbyte)mo_flg;
				
				
				
				shared_data.efe_buff_data_flg[i] = 0;
				
				
				shared_data.effect_req_cnt++;
				
				
				
				// Snapshot of the actor context that the effect will use when draw_req_effect
				// spawns it.
				kp_now_act_ply_obj_idx[i] = now_act_ply_obj_idx;			
				kp_now_act_ply_obj[i] = now_act_ply_obj;
				kp_now_ply_motion_name[i] = now_ply_motion_name;
				kp_now_act_ply_pos[i] = now_act_ply_pos;
				kp_now_act_ply_scale[i] = now_act_ply_scale;
				
				

				// Only numbers below 5000 add to req_efe_idx. efe_control reads that counter to
				// decide whether the pool may be cleared.
				if(efe_no < 5000){
					req_efe_idx++;
				}
				
				
				
				return i;
				
			}
		}
		
		
		
		return -1;
	}
	/// <summary>
	/// -1, the failure result of efe_req, is ignored. The request count is clamped so it never goes
	/// below zero.
	/// </summary>
	void efe_kill(int buff_no){
		if(buff_no == -1){
			return;
		}
		efe_init(buff_no);
		
		if(shared_data.effect_req_cnt > 0){
			shared_data.effect_req_cnt--;
		}
	}
	
	/// <summary>
	/// When req_efe_idx is zero or less, every occupied slot is killed, unless req_efe_idx2 is
	/// positive. In that case the loop stops at the first occupied slot and only resets
	/// battle_efe_idx. When requests are still counted, the effect-draw flag stays at 1 for this
	/// frame.
	/// </summary>
	void efe_control(){
		
		shared_data.now_effect_draw_flg = 0;		
		
		shared_data.efe_chr_draw_flg = 0;

		
		if(req_efe_idx <= 0)
		{
			
			for(int i = 0;i < 200;i++){
				if(shared_data.efe_buff_data_efe_no[i] != -1){
					
					
					if(req_efe_idx2 > 0){
	
						
						Glb.Wk.game_system.gameLibWork.battle_efe_idx = -1;	
						break;
						
					}				
					else{
						
						efe_kill(i);				
						req_efe_idx2 = 0;
					}
				}
			}
			
			req_efe_idx = 0;
		}
		
		else{		
			
			shared_data.now_effect_draw_flg = 1;
			
		}
	}	
	

	
	
	/// <summary>
	/// Same as effect_request, but the request is moved from req_efe_idx to req_efe_idx2. While
	/// req_efe_idx2 is positive, efe_control will not kill the pool.
	/// </summary>
	int effect_request2(int efe_no,int x,int y,int z,int mode,int wait,float size,Vector3 tag,Vector3 tag2, int mo_flg=1){
		int ret = effect_request_sub(efe_no,x,y,z,mode,wait,size,0,tag,tag2,0, mo_flg);
		
		req_efe_idx--;
		
		req_efe_idx2++;		
		
		return ret;
	}
	

	int effect_request(int efe_no,int x,int y,int z,int mode,int wait,float size,Vector3 tag,Vector3 tag2,int a_tag=0, int mo_flg=1){
		return effect_request_sub(efe_no,x,y,z,mode,wait,size,0,tag,tag2,a_tag, mo_flg);
	}
	
	/// <summary>
	/// First applies a position correction for the target given by mode-1, then routes the request.
	/// Numbers of 5100 and up expand through the linked-animation table; lower numbers become one
	/// slot with file number 0 and act mode 0. The return value is a slot index or -1.
	/// </summary>
	int effect_request_sub(int efe_no,int x,int y,int z,int mode,int wait,float size,int act_mode,Vector3 tag,Vector3 tag2,int a_tag, int mo_flg){
		
		
		
		// When the check returns nonzero, the caller's x, y and z are replaced by the corrected
		// position in gameLibWork.efe_pos.
		if( 0 != Glb.Wk.game_system.efe_pos_hosei_chk( gameLibWork, mode-1, efe_no ) )
		{
			
			x = gameLibWork.efe_pos[ 0];
			y = gameLibWork.efe_pos[ 1];
			z = gameLibWork.efe_pos[ 2];
		}
		

		
		

		
		
		efe_cam_idx = -1;


		
		
		efe_cam_time = 2;



		
		efe_cam_idx_off_flg = false;
		// effect_data_num is reset here, then incremented once per effect filed, or once per table
		// entry on the animation path.
		shared_data.effect_data_num = 0;
		
		if((5100 <= efe_no)){
			
			return ani_link_req(efe_no,x,y,z,mode,wait,size,tag,tag2,a_tag, mo_flg);
		}
		else{
			shared_data.effect_data_num++;
			
			return efe_req(0,efe_no,x,y,z,mode,wait,0,size,tag,tag2, mo_flg);
		}	
	}	
	

	/// <summary>
	/// Spawns the particle for every slot whose wait has run out and counts down the rest. It sets
	/// efe_req_wait_chk whenever any slot is still waiting.
	/// </summary>
	void draw_req_effect(int mode,int z_mode)
	{
		int i;
		byte actIdx;
		GameObject actObj;
		string actMotion;
		Vector3 actPos;
		
		var isDrawWait = true;
	
		
		// Keeps the live actor context so it can be put back after a slot that uses the secondary
		// context.
		actIdx = now_act_ply_obj_idx;
		actObj = now_act_ply_obj;
		actMotion = now_ply_motion_name;
		actPos = now_act_ply_pos;
	
	
	
		
		
		// Occlusion culling is switched off while either request counter is nonzero, and switched
		// back on once both are zero.
		if((0 != req_efe_idx) || (0 != req_efe_idx2)){
			


			
			gcam.GetComponent<Camera>().useOcclusionCulling = false;
		}
		else{
			

			
			gcam.GetComponent<Camera>().useOcclusionCulling = true;
		}				


		
		gameLibWork.efe_req_wait_chk = false;
		

		for( i=0; i < 200; i++ ){
			
			// A file number of -1 marks a slot whose particle has already been spawned.
			if((shared_data.efe_buff_data_efe_no[i] != -1) && (-1 != efe_buff_data_efe_file_no[i])){
				
				
				if(efe_buff_data_mk_wait[i] <= 0){
					
					now_act_ply_obj_idx = kp_now_act_ply_obj_idx[i];
					now_act_ply_obj = kp_now_act_ply_obj[i];
					now_ply_motion_name = kp_now_ply_motion_name[i];
					now_act_ply_pos = kp_now_act_ply_pos[i];
					now_act_ply_scale = kp_now_act_ply_scale[i];
					



					
					// A nonzero act mode, which efe_req stores from its pal argument, swaps in the
					// secondary now_*2 context instead of the snapshot.
					if(0 != efe_buff_data_act_mode[i]){
						now_act_ply_obj_idx = now_act_ply_obj_idx2;
						now_act_ply_obj = now_act_ply_obj2;
						now_ply_motion_name = now_ply_motion_name2;
						now_act_ply_pos = now_act_ply_pos2;
					}

					
					isDrawWait = true;
					// The wait flag passed to the particle is false when the requesting character
					// has a pending btl_req_wait_time, or when the slot was requested with mo_flg
					// 0.
					if(
						(
							efe_buff_data_mode[i] > 0
							&&
							gameLibWork.btl_req_wait_time[efe_buff_data_mode[i] - 1] != 0
						)
						||
						efe_buff_data_mo_flg[i] == 0
					){
						isDrawWait = false;					
					}
						


					// Modes 1 to btl_ply_max spawn with rotation 0 and x direction -1, unless the
					// effect is listed in efe_non_hanten_chk. Mode 0, higher modes and listed
					// effects spawn with rotation 180 and direction +1.
					if(((efe_buff_data_mode[i] - 1) < gameLibWork.btl_ply_max) 
					&& ( 0 != efe_buff_data_mode[i])
					&& ( 0 == efe_non_hanten_chk( shared_data.efe_buff_data_efe_no[i] ) )
					){
													
						efe_particle_set_sub(
							shared_data.efe_buff_data_efe_no[i]
							,((float)shared_data.efe_buff_data_x[i] / 100.0f)
							,((float)shared_data.efe_buff_data_y[i] / 100.0f)
							,((float)shared_data.efe_buff_data_z[i] / 100.0f)
							,0.0f
							,((float)-1.0f)
							,efe_buff_data_size[i]
							,((float)efe_buff_data_mk_wait[i] / (float)-100.0f)
							,efe_buff_hatudou_pos[i]
							,efe_buff_target_pos[i]
							,string.Empty
							,efe_buff_data_mode[i]							
							,isDrawWait
						);
					}
					else{
					
						efe_particle_set_sub(
							shared_data.efe_buff_data_efe_no[i]
							,((float)shared_data.efe_buff_data_x[i] / 100.0f)
							,((float)shared_data.efe_buff_data_y[i] / 100.0f)
							,((float)shared_data.efe_buff_data_z[i] / 100.0f)
							,(float)180.0f
							,((float)1.0f)
							,efe_buff_data_size[i]
							,((float)efe_buff_data_mk_wait[i] / (float)-100.0f)
							,efe_buff_hatudou_pos[i]
							,efe_buff_target_pos[i]
							,string.Empty
							,efe_buff_data_mode[i]
							,isDrawWait
						);
					}
					
					
					
					if(0 != efe_buff_data_act_mode[i]){
						now_act_ply_obj_idx = actIdx;
						now_act_ply_obj = actObj;
						now_ply_motion_name = actMotion;
						now_act_ply_pos = actPos;
					}
					
					
					
					
					efe_buff_data_efe_file_no[i] = -1;
					
				}
				
				else{
					// Countdown scaled by ply_speed and clamped at zero, so the slot spawns on the
					// next pass.
					efe_buff_data_mk_wait[i] -= (short)(1 * ply_speed);
					
					if(efe_buff_data_mk_wait[i] <= 0){
						efe_buff_data_mk_wait[i]	= 0;

					}
					
					gameLibWork.efe_req_wait_chk = true;
				}
			}
		}
		shared_data.draw_counter = 0;

	}
	
	
	/// <summary>
	/// Returns 1 when efe_no is one of the listed effects, otherwise 0. Listed effects always take
	/// the rotation-180 branch in draw_req_effect.
	/// </summary>
	int	efe_non_hanten_chk( int efe_no )
	{
		int 	i;
		int 	ret;
		int[] efe_table = { 442,85,86,703 };
		
		ret = 0;
		for( i=0; i < efe_table.Length; i++ ){
			if( efe_table[i] == efe_no ){ 
				ret = 1;
				break; 
			}
		}
		return ret;
	}
	
	void effect_work_init () {		
		
		efe_all_reset( 0, 0 );


	}

	/// <summary>
	/// Records a (number, wait) pair in the first free pair of one_draw_efe_idx, which holds
	/// KEY_DIR_3 pairs. If every pair is used, the call does nothing.
	/// </summary>
	void one_draw_efe_no_set( int no, int wait ){
		int		i;
		for( i=0; i < KEY_DIR_3*2; i+=2 ){
			
			if( shared_data.one_draw_efe_idx[ i] == -1 ){
				
				shared_data.one_draw_efe_idx[ i] = (short)no;
				shared_data.one_draw_efe_idx[ i+1] = (short)wait;
				break;
			}
		}
	}

	/// <summary>
	/// Returns 1 only when the exact (number, wait) pair was recorded earlier. ani_link_req uses it
	/// to play marked entries once.
	/// </summary>
	int one_draw_efe_chk( int no, int wait ){
		int		i;
		int		ret;
		
		ret = 0;
		for( i=0; i < KEY_DIR_3*2; i+=2 ){
			
			if(( shared_data.one_draw_efe_idx[ i] == no )
			&&( shared_data.one_draw_efe_idx[ i+1] == wait )
			){
				ret = 1;
				break;	
			}
		}
		return ret;
	}
	
	
	
	/// <summary>
	/// Overwrites epos, given in hundredths, with a fixed or character-based position for effects
	/// listed in mov_efe_tbl. tag is 1-based, and zero or less leaves epos unchanged. Tags of
	/// btl_ply_max and above, after the decrement, are treated as enemies.
	/// </summary>
	void pos_mov_efe_chk(int efe_idx,int tag,int[] epos)
	{
		int i;
		int j;
		int mov_efe_tbl_cnt;

		
		if( 0 >= tag ){ return; }
		tag--;
		mov_efe_tbl_cnt = mov_efe_tbl.Length;
		for( i=0; i < mov_efe_tbl_cnt; i++ ){
			if( mov_efe_tbl[i][0] == efe_idx ){
				if( 0 == mov_efe_tbl[i][1] ){
					if( tag >= gameLibWork.btl_ply_max ){ 
						// The enemy area is reduced to a row start. For example, area 10 gives
						// (10-6)/3*3 = 3, while kind 1 below uses (10-6)%3 = 1.
						j = (gameLibWork.btl_chr_area[tag] - 6 ) /3 *3;
						epos[0] = (int)( emy_pos_get(gameLibWork,tag,j,0) * 100.0f );
						epos[1] = (int)( emy_pos_get(gameLibWork,tag,j,1) * 100.0f );
						epos[2] = (int)( emy_pos_get(gameLibWork,tag,j,2) * 100.0f );
					}
					else{ 
						// For kind 0 on the player side, x is kept and y and z are zeroed.
						epos[1] = 0; 
						epos[2] = 0; 
					}
				}
				else if( 1 == mov_efe_tbl[i][1] ){
					if( tag >= gameLibWork.btl_ply_max ){ 
						j = (gameLibWork.btl_chr_area[tag] - 6 ) %3;
						epos[0] = (int)( emy_pos_get(gameLibWork,tag,j,0) * 100.0f );
						epos[1] = (int)( emy_pos_get(gameLibWork,tag,j,1) * 100.0f );
						epos[2] = (int)( emy_pos_get(gameLibWork,tag,j,2) * 100.0f );
					}
					else{ 
						epos[0] = (int)( gameLibWork.btl_chr_pos_dat[tag,0] * 100.0f );
						epos[1] = (int)( gameLibWork.btl_chr_pos_dat[tag,1] * 100.0f );
						epos[2] = (int)( gameLibWork.btl_chr_pos_dat[tag,2] * 100.0f );
					}
				}
				else if( 2 == mov_efe_tbl[i][1] ){	
					epos[0] = 0; 
					epos[1] = 0; 
					epos[2] = 1130; 
				}
				else if( 3 == mov_efe_tbl[i][1] ){	
					if( tag < gameLibWork.btl_ply_max ){ 
						epos[0] = -360; 
						epos[1] = 0; 
						epos[2] = 1130; 
					}
					else{ 
						epos[0] = 350; 
						epos[1] = 0; 
						epos[2] = 1130; 
					}
				}
				else if( 4 == mov_efe_tbl[i][1] ){	
					if( tag < gameLibWork.btl_ply_max  ){ 
						epos[0] = 350; 
						epos[1] = 0; 
						epos[2] = 1130; 
					}
					else{ 
						epos[0] = -360; 
						epos[1] = 0; 
						epos[2] = 1130; 
					}
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Expands one linked-animation row into several efe_req calls and returns the last slot index
	/// filed, or -1 if none was filed. A negative effect entry means play once per (effect, timing)
	/// pair, tracked through one_draw_efe_chk and one_draw_efe_no_set.
	/// </summary>
	int ani_link_req(int ani_no,int x,int y,int z,int mode,int wait,float size,Vector3 tag,Vector3 tag2,int a_tag, int mo_flg){
		int		i;
		int		ret;
		int		efe_no;
		int		efe_cnt;
		int[]		epos = new int[3];
		int level_mode	= mode;

		ret = -1;
		
		
		ani_no -= 5100;		

		
		
		// Every efe_req call in the loop starts its slot search from the start hint that was in
		// place on entry. The hint is cleared after the loop.
		efe_cnt = shared_data.efe_req_idx_start;
		for( i=0; anime_link_tbl[ani_no][i * 2] != -1; i++ ){
			
			efe_no = anime_link_tbl[ani_no][i*2];
			if( efe_no < 0 ){ efe_no *= -1; }
			
			
			if( 0 == one_draw_efe_chk( efe_no, anime_link_tbl[ani_no][i*2+1] ) ){
				if( anime_link_tbl[ani_no][i*2] < 0 ){
					one_draw_efe_no_set( efe_no, anime_link_tbl[ani_no][i*2+1] );
					// The first time a once-only entry plays, it also clears the requester's
					// btl_req_wait_time.
					gameLibWork.btl_req_wait_time[mode-1] = 0;
				}
				mode = level_mode;

				
				epos[0] = x;
				epos[1] = y;
				epos[2] = z;
				if( 0 == a_tag ){
					pos_mov_efe_chk( efe_no, mode, epos );
				}
				else{
					pos_mov_efe_chk( efe_no, a_tag, epos );
				}
				

				
		
					// Entries of 8192 and up are offset by 8192, and they are skipped when the
					// requester is first in btl_act_que_tbl.
					if(anime_link_tbl[ani_no][i*2] >= 8192){
						efe_no = anime_link_tbl[ani_no][i*2] - 8192;
						if(mode-1 != gameLibWork.btl_act_que_tbl[0]){
							ret = efe_req(0,
								efe_no,
								epos[0],
								epos[1],
								epos[2],
								mode
								,( anime_link_tbl[ani_no][1 + i*2] + wait*100/60 ) * -1		
									
								,0
								,size
								,tag
								,tag2
								, mo_flg
							);
						}
						
					}
					else if(anime_link_tbl[ani_no][1 + i*2] < 0){
							
						
						ret = efe_req(0,
							efe_no,
							epos[0],
							epos[1],
							epos[2],
							mode
							,anime_link_tbl[ani_no][1 + i*2]*-1 + wait
							,0
							,size
							,tag
							,tag2
							, mo_flg
						);
							
						
					}
					else{
						
						ret = efe_req(0
							,efe_no
							,epos[0]
							,epos[1]
							,epos[2]
							,mode
							,( anime_link_tbl[ani_no][1 + i*2] + wait*100/60 ) * -1		
							,0				
							,size
							,tag
							,tag2,  mo_flg
						);
					}
				
				
			}
			shared_data.efe_req_idx_start = (short)efe_cnt;
			
					
				// Counted for every table entry, including once-only entries that were skipped.
				shared_data.effect_data_num++;
		
		}
		shared_data.efe_req_idx_start = 0;
		return ret;
	}

	void efe_particle_set( int no, float x,float y,float z,float rot_y,float x_vec
	,float size
	,float wait
	,Vector3 tag
	,Vector3 tag2
	,string par_name ){
		efe_particle_set_sub( no, x,y,z,rot_y,x_vec,size,wait,tag,tag2,par_name,0,true );
	}

	/// <summary>
	/// Sets the public delay and size that other code reads, resolves the target position and
	/// object when mode is positive, and loads the prefab "efe/ef" plus a number of at least three
	/// digits. For example, 7 gives efe/ef007.
	/// </summary>
	void efe_particle_set_sub( int no, float x,float y,float z,float rot_y,float x_vec
	,float size
	,float wait
	,Vector3 tag
	,Vector3 tag2
	,string par_name
	,int mode
	,bool mo_flg
	){
		Vector3	pos = new Vector3(x,y,z);
		
		
		req_efe_delay = wait;
		
		
		req_efe_size = ( 1.0f * size );
		
		
		
		// Outside Japanese, numbers of 500 and up are looked up in jpn_efe_chgtbl and replaced by
		// the entry at the same index in eng_efe_chgtbl. Setting i to 9999 ends the loop after the
		// first match.
		if( japan == false ){
			if( no >= 500 ){
				for( int i=0; i < jpn_efe_chgtbl.Length; i++ ){
					if( jpn_efe_chgtbl[i] == no ){
						no = eng_efe_chgtbl[i];
						i = 9999;
					}
				}
			}
		}
		
		
		if( mode > 0 ){
			
		
			
			
			
			Glb.Wk.game_system.efe_pos_set( gameLibWork, mode-1, 0 );
			

		
			now_tag_pos = new Vector3(
				(float)( gameLibWork.efe_pos[ 0] ) / 100.0f
				,(float)( gameLibWork.efe_pos[ 1] ) / 100.0f
				,(float)( gameLibWork.efe_pos[ 2] ) / 100.0f
			);

			
			if( mode-1 < gameLibWork.btl_ply_max){
				// A player target's object index is read from scr_hensu at 1211 plus its battle
				// area. An enemy's index is 8 plus its position past btl_ply_max.
				now_tag_obj = GSYS.cobj_data_obj[ (int)gameLibWork.scr_hensu[ 1211 + gameLibWork.btl_chr_area[ mode-1] ] ];
			}
			
			else{
				
				now_tag_obj = GSYS.cobj_data_obj[ 8 + (mode-1) - gameLibWork.btl_ply_max ]; 
			}



		}
		
		





	


		tag.x=tag.x;
		tag.y=tag.y;
		tag.z=tag.z;
		tag2.x=tag2.x;
		tag2.y=tag2.y;
		tag2.z=tag2.z;
		
		// Only effect numbers in liteParticleTbl take the lite path. The full path also receives
		// sys_save[KEY_DIR_12] divided by 100.
		if(LiteParticleReqChk(no)){
			particleReqObj.make_particle2_lite("efe/ef"+string.Format("{0:D3}",no)
			,x,y,z
			,(1.0f * size),(1.0f * size),(1.0f * size)
			,rot_y
			,x_vec
			,tag
			,tag2
			,pos
			,par_name
			,mode
			,mo_flg
			);
		}
		else{
			particleReqObj.make_particle2("efe/ef"+string.Format("{0:D3}",no)
			,x,y,z
			,(1.0f * size),(1.0f * size),(1.0f * size)
			,rot_y
			,x_vec
			,tag
			,tag2
			,pos
			,(float)( gameLibWork.sys_save[KEY_DIR_12]) / 100.0f
			,par_name
			,mode
			,mo_flg
			);
		}
	}

	/// <summary>
	/// Linear search of liteParticleTbl. It returns false for an empty table.
	/// </summary>
	bool LiteParticleReqChk(int no){
		int		i;
		int		tbl_cnt;
		bool	ret;
			
		tbl_cnt = liteParticleTbl.Length;
		ret = false;
		for( i=0; i < tbl_cnt; i++ ){
			if( liteParticleTbl[i] == no ){
				ret = true;
				break;
			}
		}
		return ret;
	}
	
	
	
	void _setColor( int col ){
		setColor(col);
	}

	void _setColor( int col,int a ){

		setColor( col, a );
	}

	/// <summary>
	/// Draws all of image idx at 1:1 scale with white tint, after doubling and offsetting, and
	/// applies the flip flag sprite_hanten_flg. An entry of -1 draws nothing.
	/// </summary>
	void java__drawImageNum( int idx, int x, int y ){
		
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}




		
		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;

		
		if(shared_data.all_img[idx] != -1){
			Color blCol = new Color((float)1,(float)1,(float)1,1);
			
			drawImage(shared_data.all_img[idx]
			,x
			,y
			,0
			,0
			,tex_getWidth(shared_data.all_img[idx])
			,tex_getHeight(shared_data.all_img[idx])
			,1.0f
			,1.0f
			,0
			,0
			,0

			,blCol
			,blCol
			,blCol
			,blCol
			,0
			,shared_data.sprite_hanten_flg

			
			);
		}
	}

	void fillRect( int x1, int y1, int sx, int dankai_sz )
	{
		__fillRect( x1, y1, sx, dankai_sz );
		
	}


	/// <summary>
	/// Uses cos(a) = sin(90 - a). For example, cos_get(0) returns sin_get(90).
	/// </summary>
	int cos_get( int ang ){
		
		ang = 90 - ang;
		if( 0 > ang ){ ang += 360; }
		return sin_get(ang);
	}

	/// <summary>
	/// Folds the angle into 0..180, with a sign for 181..359, and reads the quarter-wave table. For
	/// example, 270 becomes -sin90_tbl[90] and 120 becomes sin90_tbl[60]. Only one 360 wrap is
	/// applied, so the input should lie in -360..719.
	/// </summary>
	int sin_get( int ang ){
		int	hugou;
		
		hugou = 1;
		if( 0 > ang ){ ang += 360; }
		else if( 360 <= ang ){ ang -= 360; }
		
		
		if( 180 < ang ){ 
			ang -= 180;
			hugou = -1;
		}
		if( 90 >= ang ){ hugou *= sin90_tbl[ ang]; }
		else if( 180 >= ang ){ hugou *= sin90_tbl[ 180-ang]; }
		
		return hugou;
	}





	
	/// <summary>
	/// A 960x640 rectangle at the origin is stretched to cover the screen offsets. The result is
	/// then doubled when requested, and the 2D offset is added.
	/// </summary>
	void _fillRect( int x, int y, int sx, int sy ){
		
		if( ( 0 == x )
		&& ( 0 == y )
		&& ( 960 == sx )
		&& ( 640 == sy )){
			if( 0 != screen_ofx ){ 
				x = -screen_ofx; 
				sx = screen_width;
			}
			if( 0 != screen_ofy ){ 
				y = -screen_ofy; 
				sy = screen_height;
			}
		}


		
		
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
			sx *= 2;
			sy *= 2;
		}




		
		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;

		__fillRect(x,y,sx,sy);
	}

	void _drawLine( int sx, int sy, int ex, int ey ){drawLine(sx,sy,ex,ey);}
	
	/// <summary>
	/// Reads the whole file, copies at most data_size bytes into data starting at sta_idx, and
	/// returns the number of bytes copied. It returns -1 when the reported size is 0. BlockCopy
	/// throws if data cannot hold sta_idx plus the copied bytes.
	/// </summary>
	int file_read( string fname, sbyte[] data, int sta_idx, int data_size, int res_mode = 0 ){
		int fsize;
		var buffBtyes = sysFile.fread_buff(fname, out fsize, japan, res_mode);

		if(fsize == 0){
			return -1;
		}
		if(data_size > fsize){
			data_size = fsize;
		}

		
		System.Buffer.BlockCopy(buffBtyes, 0, data, sta_idx, data_size);

		
		buffBtyes = null;
		return data_size;
	}
	
	int _drawStringWidthCenter( string str, int x, int y){
		
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}




		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;

		_drawStringCenter( str, x, y);
		return 0;
	}


	void _drawStringWidth( string str, int x, int y ){
		
		
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}




		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;

		drawString(str,x,y);
	}



	/// <summary>
	/// Position doubling and source-rectangle doubling are controlled by separate flags. The 2D and
	/// off offsets are added only when mode is nonzero.
	/// </summary>
	void drawAtPointMapBuff_Write( int tex_idx,int x,int y,int wx,int wy,int szx,int szy, int mode ){
		
		
		
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}
		if(draw_cut_bai_flg != 0){
			wx *= 2;
			wy *= 2;
			szx *= 2;
			szy *= 2;
		}




		
		if(mode != 0){
			x += shared_data.sys_2d_ofs_x + shared_data.offwidth ;
			y += shared_data.sys_2d_ofs_y + shared_data.offheight;
		}
		
		
		if(tex_idx != -1){
			Color blCol = new Color((float)1,(float)1,(float)1,1);
			
			drawImage(tex_idx
			,x
			,y
			,wx
			,wy
			,szx
			,szy
			,1.0f
			,1.0f
			,0
			,0
			,0

			,blCol
			,blCol
			,blCol
			,blCol
			,0
			,0

			
			
			);	
		}	
	}

	void drawAtPointMapBuff_WriteScale( int tex_idx,int x,int y,int wx,int wy,int szx,int szy,int dsx,int dsy, int mode ){
		
		
		
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}
		if(draw_cut_bai_flg != 0){
			wx *= 2;
			wy *= 2;
			szx *= 2;
			szy *= 2;
		}




		
		if(mode != 0){
			x += shared_data.sys_2d_ofs_x + shared_data.offwidth ;
			y += shared_data.sys_2d_ofs_y + shared_data.offheight;
		}
		
		
		if(tex_idx != -1){

			Color blCol;
			
			
			
			
			float szScaleX;
			float szScaleY;
			
			szScaleX = szScaleY = 1;
			// The scale is the destination size over the source size after any doubling. For
			// example, szx 32 doubled to 64 with dsx 32 gives 0.5.
			if((szx != dsx) || (szy != dsy)){
				szScaleX = (float)dsx / (float)szx;
				szScaleY = (float)dsy / (float)szy;
			}
			
			blCol = new Color((float)1,(float)1,(float)1,1);
			
			drawImage(tex_idx
			,x
			,y
			,wx
			,wy
			,szx
			,szy
			,szScaleX
			,szScaleY
			,0
			,0
			,0

			,blCol
			,blCol
			,blCol
			,blCol
			,0
			,0

			
			
			);	
		}	
	}
	
	
	/// <summary>
	/// flg 1 draws at alpha 0x80 with normal blending. flg 2 draws fully opaque with additive
	/// blending, via alpha_mode 1, which is reset to 0 afterwards. Other values draw nothing.
	/// </summary>
	void fillRectPolyAng( int x, int y, int z, int wh, int ht, int color, int flg, int ang ){
		
		if( 1 == flg ){
			
			
			
			fillRectRGB( x, y, wh, ht
			,(((color >> 0) & ( 0xFF )) &  ( 0xFF )) 
				| ((((color >> 8) & ( 0xFF )) &  ( 0xFF )) << 8)
				| ((((color >> 16) & ( 0xFF )) &  ( 0xFF )) << 16)
				| unchecked((int)0x80000000)
				
			,0
			,1	
			);	
		}
		else if( 2 == flg ){
			
			
			
			
			shared_data.alpha_mode = 1;
			fillRectRGB( x, y, wh, ht

			,(((color >> 0) & ( 0xFF )) &  ( 0xFF )) 
				| ((((color >> 8) & ( 0xFF )) &  ( 0xFF )) << 8)
				| ((((color >> 16) & ( 0xFF )) &  ( 0xFF )) << 16)
				| unchecked((int)0xFF000000)
				
			,0
			,1	
			);	
			shared_data.alpha_mode= 0;		
		}
		
		
		
		
	}

	void	drawPoly_col( int x, int y, int szx, int szy, int deg, int[] col, int col_cnt, int blend_mode ){
		if( 1 == blend_mode ){
			fillRectRGB( x, y, szx, szy
			,(((col[0] >> 0) & ( 0xFF )) &  ( 0xFF )) 
				| ((((col[0] >> 8) & ( 0xFF )) &  ( 0xFF )) << 8)
				| ((((col[0] >> 16) & ( 0xFF )) &  ( 0xFF )) << 16)
				| unchecked((int)0x80000000)
				
			,0
			,1	
			);	
		}
		else if( 2 == blend_mode ){
			
			shared_data.alpha_mode = 1;

			fillRectRGB( x, y, szx, szy
			,(((col[0] >> 0) & ( 0xFF )) &  ( 0xFF )) 
				| ((((col[0] >> 8) & ( 0xFF )) &  ( 0xFF )) << 8)
				| ((((col[0] >> 16) & ( 0xFF )) &  ( 0xFF )) << 16)
				| unchecked((int)0xFF000000)
				
			,0
			,1	
			);	

			shared_data.alpha_mode= 0;
			
		}			
	}
	
	/// <summary>
	/// The doubling writes back into the caller's point array. Only the first six values, three x/y
	/// pairs, are drawn. Blend mode 1 sets the alpha to KEY_DIR_ANA_ALL/100, and mode 2 switches to
	/// additive blending.
	/// </summary>
	void drawTriangle_col( int[] point, int point_cnt, int deg, int[] col, int col_cnt, int blend_mode ){
		int i;
		int alpha_type = 100;
		
		
		int blend_mode2 = Glb.Def.SPR_BLEND_NORMAL;
		if(draw_pos_bai_flg != 0){
			for( i=0; i < point_cnt; i++ ){ point[i] *= 2; }
		}
		if( 1 == blend_mode ){ 
			alpha_type = KEY_DIR_ANA_ALL; 
		}
		else if( 2 == blend_mode ){ 
			blend_mode2 = Glb.Def.SPR_BLEND_ADD; 
		}
		Color _col = new Color( (float)((col[0] >> 16) & 0xFF)/255.0f
			,(float)((col[0] >>  8) & 0xFF)/255.0f
			,(float)((col[0] >>  0) & 0xFF)/255.0f
			,((float)alpha_type/100.0f)
			);
		fillTriangle( (float)point[ 0], (float)point[ 1]
			, (float)point[ 2], (float)point[ 3]
			, (float)point[ 4], (float)point[ 5]
			,blend_mode2
			,_col
			,_col

			,_col


		
		);
	}

	void drawPoly_alpha( int x, int y, int szx, int szy, int col, int alpha ){
		
		fillRectRGB( x, y, szx, szy
		,(((col >> 0) & ( 0xFF )) &  ( 0xFF )) 
			| ((((col >> 8) & ( 0xFF )) &  ( 0xFF )) << 8)
			| ((((col >> 16) & ( 0xFF )) &  ( 0xFF )) << 16)
			| (int)(((( (255*alpha/100) ) & ( 0xFF )) &  ( 0xFF )) << 24)	
		,0
		,1	
		);	
	}

	void setColor( int r, int g, int b, int a ){
		setColor( ( ( r &  ( 0xFF )) << 16 ) | ( ( g &  ( 0xFF )) << 8 ) | ( b &  ( 0xFF ) ) );
	}

	public long currentTimeMillis(){

		
		
		
		
		// Time since the app started, not wall-clock time.
		return (long)(Time.realtimeSinceStartup * 1000);
	}

	/// <summary>
	/// 999 reuses the previous size, and a negative size is taken relative to it. The previous size
	/// is returned. For example, a previous size of 20 and size -4 sets 16 and returns 20.
	/// </summary>
	int setFont( int fno, int size ){
		int	ret;
		if( size == 999 ){
			size = old_font_size;
		}
		else if( size < 0 ){
			size = old_font_size + size;
		}

		ret = old_font_size;
		

		old_font_size = size;
		set_font_type2(size);
		return ret;
	}
	
	/// <summary>
	/// Mode 0 sets soft label 0, and any other mode sets label 1. The matching c_menu_return entry
	/// gets the label's index in sftKeyTbl, and stays unchanged when no string matches.
	/// </summary>
	void _setSoftLabel( GameLib app, int mode, string msg ){
		
		
		int i;
		

		if( 0 == mode ){ 
			app.soft_label[0] = msg; 
			
			
			for( i=0; i < KEY_DIR_28; i++ ){
				if( msg == sftKeyTbl[i] ){
					app.c_menu_return[0] =(sbyte) i;
					break;
				}
			}
			
			
		}
		else{									
			app.soft_label[1] = msg; 
			

			
			for( i=0; i < KEY_DIR_28; i++ ){
				if( msg == sftKeyTbl[i] ){
					app.c_menu_return[1] =(sbyte) i;
					break;
				}
			}
			
			
		}
	}



	void snd_req_sub( GameLib	app,int	no,int ch = 1 ){
		int		snd_ch;
		
		snd_ch = 2;
		// The BGM channel checks sys_save[2], and every other channel checks sys_save[KEY_DIR_12].
		// Nothing plays while sys_save[KEY_DIR_6] is nonzero.
		if( ch != Velroren.AudioTable.CH_BGM ){ snd_ch = KEY_DIR_12; }
		
		if(	(app.sys_save[snd_ch] != 0 )
		&& ( 0 == app.sys_save[KEY_DIR_6] ))	
		{
			Velroren.SndDrv.se_req(no,ch);
		}
		
	}



	/// <summary>
	/// Applies the same full-screen stretch, doubling and offset as _fillRect. col is read as
	/// 0xAARRGGBB, and alpha_mode 1 switches to additive blending.
	/// </summary>
	public void fillRectRGB( int sx, int sy, int szx, int szy, int col, int pri, int buff_mode )
	{

		if( ( 0 == sx )
		&& ( 0 == sy )
		&& ( 960 == szx )
		&& ( 640 == szy )){
			if( 0 != screen_ofx ){ 
				sx = -screen_ofx; 
				szx = screen_width;
			}
			if( 0 != screen_ofy ){ 
				sy = -screen_ofy; 
				szy = screen_height;
			}
		}
		
		
		
		if(draw_pos_bai_flg != 0){
			sx *= 2;
			sy *= 2;
			szx *= 2;
			szy *= 2;
		}




		
		sx += shared_data.sys_2d_ofs_x;
		sy += shared_data.sys_2d_ofs_y;

		
		if(shared_data.alpha_mode == 1){
			fillRect_halfRGB(sx,sy,szx,szy,col & 0xffffff,(col >> 24)&0xff,Glb.Def.SPR_BLEND_ADD);
		}
		
		else{
		
			fillRect_halfRGB(sx,sy,szx,szy,col & 0xffffff,(col >> 24)&0xff,Glb.Def.SPR_BLEND_NORMAL);
		}

	}





	void fillRectGradationRGB( int sx, int sy, int szx, int szy
									, int rgb0, int rgb1, int alpha0, int alpha1
									, int vec )
	{

		
		if(draw_pos_bai_flg != 0){
			sx *= 2;
			sy *= 2;
			szx *= 2;
			szy *= 2;
		}




		
		sx += shared_data.sys_2d_ofs_x;
		sy += shared_data.sys_2d_ofs_y;


		// alpha_mode 1 selects additive blending, 3 selects SPR_BLEND_YOKO, and any other value
		// selects normal blending.
		if(shared_data.alpha_mode == 1){
			fill_gradation(sx,sy,szx,szy,rgb0,rgb1,alpha0,alpha1,Glb.Def.SPR_BLEND_ADD,vec);
		}
		else if(shared_data.alpha_mode == 3){
			fill_gradation(sx,sy,szx,szy,rgb0,rgb1,alpha0,alpha1,Glb.Def.SPR_BLEND_YOKO,vec);
		}
		else{
			fill_gradation(sx,sy,szx,szy,rgb0,rgb1,alpha0,alpha1,Glb.Def.SPR_BLEND_NORMAL,vec);
		}
	}

	void java_string_field_get( string field_name,int static_flg,string data )
	{
	}

	void snd_stop( GameLib app, int ch ){
		Velroren.SndDrv.se_stop(ch);
	}



	void bgm_req( GameLib app, int no )
	{
		if( ( app.sys_save[ 2] != 0 )
		&& ( 0 == app.sys_save[KEY_DIR_6] ))	
		{
			Velroren.SndDrv.bgm_req(no);
		}
		
		// The requested number is recorded even when sound settings block playback.
		shared_data.bgm_no = no;
	}

	void jingle_play_chk()
	{
		if( ( gameLibWork.sys_save[ KEY_DIR_12] != 0 )
		&& ( 0 == gameLibWork.sys_save[KEY_DIR_6] ))	
		{
			Velroren.SndDrv.jingle_play_chk();
		}
	}

	void voi_stop( GameLib app )
	{
	}	
	

	void voice_req_trans( string name, int no ){
	}

	int boss_voi_tbl_idx_get( int boss_idx )
	{
		int ret = -1;

		return ret;
	}
	
	void voice_req( int no )
	{
	}
	

	void btl_voi_all_release()
	{
	}

	void btl_voi_data_set( GameLib app, int btl_no )
	{
	}


	
	void _drawString( string str, int x, int y )
	{

		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}




		
		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;
		
		

		drawString(str,x,y);


		
		
	}





	void drawStringCenter(string str,int x,int y)
	{
		
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}




		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;


		_drawStringCenter(str,x,y);
	}

	void _drawStringRight(string str,int x,int y)
	{
		
		if(draw_pos_bai_flg != 0){
			x *= 2;
			y *= 2;
		}




		
		x += shared_data.sys_2d_ofs_x;
		y += shared_data.sys_2d_ofs_y;
		

		drawStringRight(str,x,y);


		
	
	}



	void drawStringRight_sub(GameLib app,string str,int x,int y,int type)
	{
		// Flag 8 draws a shadow copy, offset by one pixel and moved down by fonty, then the main
		// text in now_col on top.
		if((type & 8) != 0)
		{
			_setColor(app.shadow_col);

			_drawStringRight(str,x + 1,y + 1 + app.fonty);
			__setColor(app,shared_data.now_col);

			_drawStringRight(str,x,y + app.fonty);
		}
		else
		{
			_drawStringRight(str,x,y);
		}
	}
	
	/// <summary>
	/// Xorshift over four 32-bit words kept in longs, where the masks keep each shift within 32
	/// bits. It returns the low 31 bits of the new w.
	/// </summary>
	int	srnd( GameLib app ){
		
		int	ret;
		long t;

		
		t = app.srnd_x[0] ^ ((app.srnd_x[0] << 11) & 0xffffffffL);

		app.srnd_x[0] = app.srnd_y[0];
		app.srnd_y[0] = app.srnd_z[0];
		app.srnd_z[0] = app.srnd_w[0];
		app.srnd_w[0] = app.srnd_w[0] ^ ((app.srnd_w[0] >> 19) & 0x1fffL) ^ (t ^ ((t >> 8) & 0xffffffL));

		
		ret = (int)(app.srnd_w[0] & 0x7fffffffL);
		

		return ret;
	}
	
	int	srnd_i( GameLib app,long max ){
		
		int		ret;
		long t;

		
		t = app.srnd_x[0] ^ ((app.srnd_x[0] << 11) & 0xffffffffL);
		
		app.srnd_x[0] = app.srnd_y[0];
		app.srnd_y[0] = app.srnd_z[0];
		app.srnd_z[0] = app.srnd_w[0];
		app.srnd_w[0] = app.srnd_w[0] ^ ((app.srnd_w[0] >> 19) & 0x1fffL) ^ (t ^ ((t >> 8) & 0xffffffL));
		// Same step as srnd, but it returns w modulo max. A max of 0 throws.
		ret = (int)(app.srnd_w[0] % max);
		

		return ret;
	}

	void get_seed( GameLib app, long[] ret ){
		ret[0] = app.srnd_x[0];
		ret[1] = app.srnd_y[0];
		ret[2] = app.srnd_z[0];
		ret[3] = app.srnd_w[0];
	}


	
}
