/*
 * Rotates the active player object through a table of timed RotData steps. A step with a zero axis
 * eases the rotation back to kp_qua. Any other step turns the object by angle about its axis,
 * either in place for a pure Y axis or by orbiting the world position of the child named body.
 * kp_qua and kp_pos are snapshotted the first time any axis step runs and are shared by all steps;
 * time is delayed by req_efe_delay and scaled by ply_speed.
 */
using UnityEngine;

[System.Serializable]
 public class RotData{
	public float	x;
	public float	y;
	public float	z;
	public float	angle;
	public float	time;
	public float	wait;
};

[System.Serializable]
public class chr_rot : MonoBehaviour
{
	public RotData[] r_dat;

	GameObject			kp_act_obj = null;
	Quaternion			kp_qua = new Quaternion( 0, 0, 0, 0 );
	Quaternion			now_qua = new Quaternion( 0, 0, 0, 0 );
	Vector3		kp_pos = new Vector3( 0, 0, 0 );
	Vector3		now_pos = new Vector3( 0, 0, 0 );
	Vector3		body_pos = new Vector3( 0, 0, 0 );
	float		act_time = 0;

	int		tbl_len;
	bool[]	fset_flg;
	bool[]	end_flg;
	bool	body_pos_get_flg;
	Transform[] 	trans;
	byte[]	plus_cnt;		// プラスの加算回数測定（時間が－の時も計算に使用する）

	void Awake() {
		kp_act_obj = Glb.Wk.game_system.now_act_ply_obj;
		tbl_len = r_dat.Length;

		for (int i = 0; i < tbl_len; i++) {
			r_dat[i].wait += Glb.Wk.game_system.req_efe_delay;
		}
	}

	// Use this for initialization
	void Start () {
		act_time = 0;
		body_pos_get_flg = false;
		// Transform 情報の取得
		trans = kp_act_obj.GetComponentsInChildren<Transform> ();

		fset_flg = new bool[tbl_len];
		end_flg = new bool[tbl_len];
		plus_cnt = new byte[tbl_len];
	}

	// Update is called once per frame
	void Update() {
		int		i	;
		for ( i = 0 ; i < tbl_len ; i++ ) {
			if( r_dat[i].wait <= act_time  && !end_flg[i]){
				if( r_dat[i].x == 0.0f && r_dat[i].y == 0.0f && r_dat[i].z == 0.0f ){
					if( !fset_flg[i] ){
						if( r_dat[i].wait == 0 ){
							// A zero wait starts from kp_qua itself, otherwise from the live
							// rotation.
							now_qua = kp_qua;
						}else{
							now_qua = kp_act_obj.transform.rotation;
						}
						fset_flg[i] = true;
					}
					float t_par = ( act_time - r_dat[i].wait ) / r_dat[i].time;
					if( t_par >= 1.0f ){
						t_par = 1.0f;
						kp_act_obj.transform.rotation  = kp_qua;
						end_flg[i] = true;
					}else{
						kp_act_obj.transform.rotation  = Quaternion.Lerp( now_qua, kp_qua, t_par );
					}
				}else{
					int		j, l;
					// The pivot is refreshed each frame from the first child named body; if none
					// is found it keeps its previous value.
					trans = kp_act_obj.GetComponentsInChildren<Transform> ();
				    l = trans.Length;
				    for( j=0; j<l; j++ ) {
						if (string.Compare( trans[j].gameObject.name, "body") == 0 ){
				        	body_pos = trans[j].position;
							break;
						}
					}
					if( !body_pos_get_flg ){
						body_pos_get_flg = true;
						kp_qua = kp_act_obj.transform.rotation;
						kp_pos = kp_act_obj.transform.position;
					}
					float angle = r_dat[i].angle;
					// With a positive time the rotation is rebuilt from kp_qua each frame, so
					// angle is absolute: angle 90, time 2 and one second elapsed give 45 degrees
					// from the snapshot.
					if (r_dat [i].time > 0.0f) {
						float t_par = (act_time - r_dat [i].wait) / r_dat [i].time;
						if (t_par >= 1.0f) {
							t_par = 1.0f;
							kp_act_obj.transform.rotation = kp_qua;
							end_flg [i] = true;
						} else {
							angle = r_dat [i].angle * t_par;
						}
						kp_act_obj.transform.rotation = kp_qua;
					}
					if( r_dat[i].x == 0.0f && r_dat[i].y != 0.0f && r_dat[i].z == 0.0f ){
						// A pure Y axis turns in place about the object's local axis.
						kp_act_obj.transform.Rotate( new Vector3( r_dat[i].x,r_dat[i].y,r_dat[i].z ), angle );
					}else{
						// An orbit moves the object too, so a positive time also starts it from kp_pos.
						if( r_dat[i].time > 0.0f ){
							kp_act_obj.transform.position = kp_pos;
						}
						kp_act_obj.transform.RotateAround( body_pos , new Vector3( r_dat[i].x,r_dat[i].y,r_dat[i].z ), angle );
					}
					if( r_dat[i].time > 0.0f ){
						if( r_dat[i].wait + r_dat[i].time < act_time  )
						{
							end_flg[i] = true;
						}
					}else{
						// A zero or negative time applies the full angle each frame without a
						// reset, for -time frames: time -3 turns three times for 3 × angle in all,
						// and time 0 turns once.
						plus_cnt[i]++;
						if( r_dat[i].time*(-1) <= plus_cnt[i] )
						{
							end_flg[i] = true;
						}
					}
				}
			}
		}
		act_time += Time.deltaTime * Glb.Wk.game_system.ply_speed;
	}
}
