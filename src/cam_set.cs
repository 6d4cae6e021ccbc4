/*
 * Plays a timed camera sequence from a table of CamData steps, each moving the camera toward a
 * target position and look point or back to the default pose. Awake keeps the default position,
 * rotation and field of view from Glb.Wk.game_system and delays every step by req_efe_delay; Start
 * then offsets act and tag coordinates by act_ver or tag_ver. Update writes each active step's
 * interpolated pose to game_system's _cam, _rot and field_of_view and, outside end steps, to
 * now_cam_obj's Camera. The captured start pose lives in fields shared by all steps, so a step
 * that begins replaces the values any running step interpolates from.
 */
using UnityEngine;

[System.Serializable]
 public class CamData{
	public string PosMode;
	public float camPosX;
	public float camPosY;
	public float camPosZ;
	public string LookMode;
	public float LookPosX;
	public float LookPosY;
	public float LookPosZ;
	public float wait;
	public float camFov = 20;
	public float moveTime = 1;
};

[System.Serializable]
public class cam_set : MonoBehaviour
{
	public CamData[] c_dat;
	public GameObject now_cam_obj = null;
	public Vector3 act_ver;
	public Vector3 tag_ver;

	Vector3 kp_pos = new Vector3(0,0,0);
	Vector3 now_pos = new Vector3(0,0,0);
	Vector3 now_look_pos = new Vector3(0,0,0);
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
            c_dat[i].wait += Glb.Wk.game_system.req_efe_delay;
        }
	}

	void Start () {
		for(int i = 0 ; i < tbl_len ; i++){
			// Modes other than act and tag keep the coordinates as absolute world values.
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
			if(c_dat[i].LookMode == "act"){
				c_dat[i].LookPosX += act_ver.x;
				c_dat[i].LookPosY += act_ver.y;
				c_dat[i].LookPosZ += act_ver.z;
			}
			else if(c_dat[i].LookMode == "tag"){
				c_dat[i].LookPosX += tag_ver.x;
				c_dat[i].LookPosY += tag_ver.y;
				c_dat[i].LookPosZ += tag_ver.z;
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
	    Vector3	mid_pos	;
	    // Built once per frame, before any step moves the camera.
	    Ray		_ray	= now_cam_obj.GetComponent<Camera>().ViewportPointToRay( new Vector3( 0.5f, 0.5f, 0.0f ) );
	    for ( i = 0 ; i < tbl_len ; i++ ) {
	    	if ( c_dat[i].wait <= act_time && !end_flg[i]  ) {
				if( !fset_flg[i] ){
					// A wait that is still 0 after the delay starts from the kept default pose
					// instead of the live one.
					if( c_dat[i].wait == 0 ){
						now_pos = kp_pos;
						now_rot = kp_rot;
						now_fov = kp_fov;
					}else{
						now_pos = Glb.Wk.game_system._cam;
						now_rot = Glb.Wk.game_system._rot;
						now_fov = Glb.Wk.game_system.field_of_view;
					}
					// The current look target is the point 10 units ahead through the centre of
					// the view.
					now_look_pos = _ray.GetPoint( 10.0f );
					fset_flg[i] = true;
				}

				// End steps ease back to the kept defaults and write only game_system's fields,
				// not the camera transform, apart from a custom camFov.
				if( c_dat[i].PosMode == "end" || c_dat[i].LookMode == "end" ){
					// Progress is elapsed time over moveTime: wait 0.5, moveTime 2 and act_time
					// 1.5 give 0.5; a moveTime of 0 finishes at once.
					if( c_dat[i].moveTime != 0.0f ) t_par = ( act_time - c_dat[i].wait ) / c_dat[i].moveTime;
					else t_par = 1.0f;
					if( t_par >= 1.0f ){
						t_par = 1.0f;
						if( c_dat[i].LookMode != "off" ) Glb.Wk.game_system._rot = kp_rot;
						if( c_dat[i].PosMode != "off" ) Glb.Wk.game_system._cam = kp_pos;
						// A camFov of 0 or the default 20 counts as no FOV change here.
						if( c_dat[i].camFov != 0.0f && c_dat[i].camFov != 20.0f ){
							Glb.Wk.game_system.field_of_view = c_dat[i].camFov;
							now_cam_obj.GetComponent<Camera>().fieldOfView = Glb.Wk.game_system.field_of_view;
						}
						// Runs after the camFov check, so when both apply, game_system ends at
						// kp_fov while the Camera keeps camFov.
						if( kp_fov != now_fov ){
							Glb.Wk.game_system.field_of_view = kp_fov;
						}
						
						end_flg[i] = true;
					}else{
						if( c_dat[i].LookMode != "off" ) Glb.Wk.game_system._rot  = Quaternion.Lerp( now_rot, kp_rot, t_par );
						if( c_dat[i].PosMode != "off" ) Glb.Wk.game_system._cam  = Vector3.Lerp( now_pos, kp_pos, t_par );
						if( c_dat[i].camFov != 0.0f && c_dat[i].camFov != 20.0f ){
							Glb.Wk.game_system.field_of_view = Mathf.Lerp( now_fov, c_dat[i].camFov, t_par );
							now_cam_obj.GetComponent<Camera>().fieldOfView = Glb.Wk.game_system.field_of_view;
						}else if( kp_fov != now_fov ){
							Glb.Wk.game_system.field_of_view = Mathf.Lerp( now_fov, kp_fov, t_par );
						}
					}
				}else{
					if( c_dat[i].moveTime != 0.0f ) t_par = ( act_time - c_dat[i].wait ) / c_dat[i].moveTime;
					else t_par = 1.0f;
					if( t_par >= 1.0f ){
						// The field of view follows camFov only when PosMode isn't off.
						if( c_dat[i].PosMode != "off" ){
							Glb.Wk.game_system._cam = new Vector3( c_dat[i].camPosX, c_dat[i].camPosY, c_dat[i].camPosZ );
							Glb.Wk.game_system.field_of_view = c_dat[i].camFov;
							now_cam_obj.GetComponent<Camera>().transform.position = Glb.Wk.game_system._cam;
							now_cam_obj.GetComponent<Camera>().fieldOfView = Glb.Wk.game_system.field_of_view;
						}
						if( c_dat[i].LookMode != "off" ){
							now_cam_obj.GetComponent<Camera>().transform.LookAt( new Vector3( c_dat[i].LookPosX, c_dat[i].LookPosY, c_dat[i].LookPosZ ) );
							Glb.Wk.game_system._rot = now_cam_obj.GetComponent<Camera>().transform.rotation;
						}
						t_par = 1.0f;
						end_flg[i] = true;
					}else{
						if( c_dat[i].PosMode != "off" ){
							Glb.Wk.game_system._cam = Vector3.Lerp( now_pos, new Vector3( c_dat[i].camPosX, c_dat[i].camPosY, c_dat[i].camPosZ ), t_par );
							Glb.Wk.game_system.field_of_view = Mathf.Lerp( now_fov, c_dat[i].camFov, t_par );
							now_cam_obj.GetComponent<Camera>().transform.position = Glb.Wk.game_system._cam;
							now_cam_obj.GetComponent<Camera>().fieldOfView = Glb.Wk.game_system.field_of_view;
						}
						if( c_dat[i].LookMode != "off" ){
							// Aims at a look point moved between the old and new targets rather
							// than blending rotations.
							mid_pos  = Vector3.Lerp( now_look_pos, new Vector3( c_dat[i].LookPosX, c_dat[i].LookPosY, c_dat[i].LookPosZ ), t_par );
							now_cam_obj.GetComponent<Camera>().transform.LookAt( mid_pos );
							Glb.Wk.game_system._rot = now_cam_obj.GetComponent<Camera>().transform.rotation;
						}
					}
				}
			}
		}
		// Advanced after the steps, so the first frame evaluates at act_time 0; ply_speed isn't
		// applied.
		act_time += Time.deltaTime;
	}
}
