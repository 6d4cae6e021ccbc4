/*
 * Moves the active player object through a table of timed MoveData steps, each easing its world
 * position from where the step found it to x, y, z. Step times are delayed by req_efe_delay and
 * measured on a clock scaled by ply_speed.
 */
using UnityEngine;


[System.Serializable]
 public class MoveData{
	public int		mode;
	public float	x;
	public float	y;
	public float	z;
	public float	wait;
	public float	time;
};

[System.Serializable]
public class chr_mov : MonoBehaviour
{
	public MoveData[] mv_dat;

	GameObject	kp_act_obj = null;
	Vector3		kp_pos = new Vector3( 0, 0, 0 );
	Vector3		now_pos = new Vector3( 0, 0, 0 );
	float	act_time = 0;

	int		tbl_len;
	bool[]	fset_flg;
	bool[]	end_flg;

	void Awake() {
		kp_act_obj = Glb.Wk.game_system.now_act_ply_obj;
		kp_pos = Glb.Wk.game_system.now_act_ply_pos;
		tbl_len = mv_dat.Length;

		for (int i = 0; i < tbl_len; i++) {
			mv_dat[i].wait += Glb.Wk.game_system.req_efe_delay;
		}
	}

	// Use this for initialization
	void Start () {
		act_time = 0;
		fset_flg = new bool[tbl_len];
		end_flg = new bool[tbl_len];
	}
	
	// Update is called once per frame
	void Update() {
		int		i;
		float	t_par;

		for ( i = 0 ; i < tbl_len ; i++ ) {
			if( mv_dat[i].wait <= act_time ){
				if( !fset_flg[i] ){
					// A zero wait starts from the position kept in Awake, otherwise from the
					// object's current position; with no object, now_pos keeps its last value.
					if( mv_dat[i].wait == 0 ){
						now_pos = kp_pos;
					}else if( kp_act_obj != null ){
						now_pos = kp_act_obj.transform.position;
					}
					fset_flg[i] = true;
				}
				if( !end_flg[i] ){
					// A time of 0 snaps to the target in one frame.
					if( mv_dat[i].time != 0.0f ) t_par = ( act_time - mv_dat[i].wait ) / mv_dat[i].time;
					else t_par = 1.0f;
					if( t_par >= 1.0f || mv_dat[i].time == 0.0f ){
						t_par = 1.0f;
						end_flg[i] = true;
					}
					if( kp_act_obj != null ) kp_act_obj.transform.position = Vector3.Lerp( now_pos, new Vector3( mv_dat[i].x, mv_dat[i].y, mv_dat[i].z ), t_par );
				}
			}
		}
		// With ply_speed 2, a step whose time is 1 completes in half a second of real time.
		act_time += Time.deltaTime * Glb.Wk.game_system.ply_speed;
	}
}
