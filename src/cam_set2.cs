/*
 * Plays a timed camera sequence like cam_set, but aims the camera with Euler angles from CamData2
 * instead of a look point. Awake and Start prepare the table the same way, except that only
 * positions are offset by act_ver or tag_ver, so LookAng values stay absolute. Each active step
 * captures a start pose once and then interpolates position, rotation and field of view by elapsed
 * time over moveTime. The results go to game_system's _cam, _rot and field_of_view and, outside
 * end steps, to the Camera itself.
 */
using UnityEngine;

[System.Serializable]
 public class CamData2{
	public string PosMode;
	public float camPosX;
	public float camPosY;
	public float camPosZ;
	public string LookMode;
	public float LookAngX;
	public float LookAngY;
	public float LookAngZ;
	public float wait;
	public float camFov = 20;
	public float moveTime = 1;
};

[System.Serializable]
public class cam_set2 : MonoBehaviour
{
	public CamData2[] c_dat;
	public GameObject now_cam_obj = null;
	public Vector3 act_ver;
	public Vector3 tag_ver;

	Vector3 kp_pos = new Vector3(0,0,0);
	Vector3 now_pos = new Vector3(0,0,0);
	Quaternion kp_rot;
	Quaternion now_rot;
	float kp_fov = 0;
	float now_fov = 0;
	float act_time = 0;
	int tbl_len;
	bool[] end_flg;
	bool[] fset_flg;

	// Use this for initialization
	void Awake() {
		kp_pos = Glb.Wk.game_system.def_cam_pos;
		kp_rot = Glb.Wk.game_system.def_cam_rot;
		kp_fov = Glb.Wk.game_system.field_of_view;
        tbl_len = c_dat.Length;

        for (int i=0; i<tbl_len; i++) {
            // Delays every step once, before Start builds the flag arrays.
            c_dat[i].wait += Glb.Wk.game_system.req_efe_delay;
        }
	}

	void Start () {
		for(int i = 0 ; i < tbl_len ; i++){
			if(c_dat[i].PosMode == "act"){
				c_dat[i].camPosX += act_ver.x;
				c_dat[i].camPosY += act_ver.y;
				c_dat[i].camPosZ += act_ver.z;
			}
			else if(c_dat[i].PosMode == "tag"){
				c_dat[i].camPosX += tag_ver.x;
				c_dat[i].camPosY += tag_ver.y;
				c_dat[i].camPosZ += tag_ver.z;
			}
		}
		act_time = 0;
		end_flg = new bool[tbl_len];
		fset_flg = new bool[tbl_len];
	}

	// Update is called once per frame
	void Update() {
	    int		i		;
	    float	t_par	;
	    Ray		_ray	= now_cam_obj.GetComponent<Camera>().ViewportPointToRay( new Vector3( 0.5f, 0.5f, 0.0f ) );
	    for ( i = 0 ; i < tbl_len ; i++ ) {
	    	if ( c_dat[i].wait <= act_time && !end_flg[i]  ) {
				if( !fset_flg[i] ){
					// A zero wait starts from the kept defaults, otherwise from game_system's live
					// pose.
					if( c_dat[i].wait == 0 ){
						now_pos = kp_pos;
						now_rot = kp_rot;
						now_fov = kp_fov;
					}else{
						now_pos = Glb.Wk.game_system._cam;
						now_rot = Glb.Wk.game_system._rot;
						now_fov = Glb.Wk.game_system.field_of_view;
					}
					fset_flg[i] = true;
				}

				// End steps ease back to the kept pose through game_system's fields only, with no
				// camFov handling.
				if( c_dat[i].PosMode == "end" || c_dat[i].LookMode == "end" ){
					if( c_dat[i].moveTime != 0.0f ) t_par = ( act_time - c_dat[i].wait ) / c_dat[i].moveTime;
					else t_par = 1.0f;
					if( t_par >= 1.0f ){
						t_par = 1.0f;
						if( c_dat[i].LookMode != "off" ) Glb.Wk.game_system._rot = kp_rot;
						if( c_dat[i].PosMode != "off" ) Glb.Wk.game_system._cam = kp_pos;
						if( kp_fov != now_fov ){
							Glb.Wk.game_system.field_of_view = kp_fov;
						}
						end_flg[i] = true;
					}else{
						if( c_dat[i].LookMode != "off" ) Glb.Wk.game_system._rot  = Quaternion.Lerp( now_rot, kp_rot, t_par );
						if( c_dat[i].PosMode != "off" ) Glb.Wk.game_system._cam  = Vector3.Lerp( now_pos, kp_pos, t_par );
						if( kp_fov != now_fov ){
							Glb.Wk.game_system.field_of_view = Mathf.Lerp( now_fov, kp_fov, t_par );
						}
					}
				}else{
					if( c_dat[i].moveTime != 0.0f ) t_par = ( act_time - c_dat[i].wait ) / c_dat[i].moveTime;
					else t_par = 1.0f;
					if( t_par >= 1.0f ){
						if( c_dat[i].PosMode != "off" ){
							Glb.Wk.game_system._cam = new Vector3( c_dat[i].camPosX, c_dat[i].camPosY, c_dat[i].camPosZ );
							// Mathf.Lerp clamps t to 0..1, so with t_par at 1 or more this is
							// exactly camFov.
							Glb.Wk.game_system.field_of_view = Mathf.Lerp( now_fov, c_dat[i].camFov, t_par );
							now_cam_obj.GetComponent<Camera>().transform.position = Glb.Wk.game_system._cam;
							now_cam_obj.GetComponent<Camera>().fieldOfView = Glb.Wk.game_system.field_of_view;
						}
						if( c_dat[i].LookMode != "off" ){
							// Angles are absolute degrees, since Start applies no act or tag
							// offset to them.
							Glb.Wk.game_system._rot = Quaternion.Euler( new Vector3( c_dat[i].LookAngX, c_dat[i].LookAngY, c_dat[i].LookAngZ ) );
							now_cam_obj.GetComponent<Camera>().transform.rotation = Glb.Wk.game_system._rot;
						}
						t_par = 1.0f;
						end_flg[i] = true;
					}else{
						if( c_dat[i].PosMode != "off" ){
							Glb.Wk.game_system._cam = Vector3.Lerp( now_pos, new Vector3( c_dat[i].camPosX, c_dat[i].camPosY, c_dat[i].camPosZ ), t_par );
							// FOV eases toward camFov whenever PosMode isn't off, including toward
							// the default 20.
							Glb.Wk.game_system.field_of_view = Mathf.Lerp( now_fov, c_dat[i].camFov, t_par );
							now_cam_obj.GetComponent<Camera>().transform.position = Glb.Wk.game_system._cam;
							now_cam_obj.GetComponent<Camera>().fieldOfView = Glb.Wk.game_system.field_of_view;
						}
						if( c_dat[i].LookMode != "off" ){
							// Blends rotations directly: going from identity toward LookAngY 90, a
							// t_par of 0.5 gives 45 degrees about Y.
							Glb.Wk.game_system._rot = Quaternion.Lerp( now_rot, Quaternion.Euler( new Vector3( c_dat[i].LookAngX, c_dat[i].LookAngY, c_dat[i].LookAngZ ) ), t_par );
							now_cam_obj.GetComponent<Camera>().transform.rotation = Glb.Wk.game_system._rot;
						}
					}
				}
			}
		}
		// Unscaled frame time, advanced after the steps so the first frame uses 0.
		act_time += Time.deltaTime;
	}
}
