// The scripts of the effect prefabs that ParticleScript2 looks up by class name
// (GetComponent("Move") ...): the fields the game sets or reads, and what their names and callers
// show they do. Their times run, as chr_mov's, in seconds scaled by the game's ply_speed.
using UnityEngine;

// Moves an effect from trigger to target after wait seconds.
public class Move : MonoBehaviour
{
	public Vector3 trigger;
	public Vector3 target;
	public float wait;
	public int bothTagflg;
	public int drainFlg;
	public int worldFlg;

	float act_time = 0;

	void Update()
	{
		transform.position = wait <= act_time ? target : trigger;
		act_time += Time.deltaTime * Glb.Wk.game_system.ply_speed;
	}
}

// Keeps the effect on trigger (parts_pos_mov sets it from a bone).
public class Move2 : MonoBehaviour
{
	public Vector3 trigger;

	void Update()
	{
		transform.position = trigger;
	}
}

// Plays the effect's sound at volume set_vol after pro_wait: its AudioSource stays silent until then.
public class SeWait : MonoBehaviour
{
	public float set_vol;
	public float pro_wait;

	float act_time = 0;
	AudioSource se;

	void Awake()
	{
		se = GetComponent<AudioSource>();
		if (se != null) se.enabled = false;
	}

	void Update()
	{
		if (se != null && !se.enabled && pro_wait <= act_time)
		{
			se.volume = set_vol;
			se.enabled = true;
		}
		act_time += Time.deltaTime * Glb.Wk.game_system.ply_speed;
	}
}

// Turns the effect to face the battle camera (_cam).
public class LookAt : MonoBehaviour
{
	void Update()
	{
		transform.LookAt(Glb.Wk.game_system._cam);
	}
}

// Starts the acting character's motion (now_ply_motion_name) again with the effect.
public class motion : MonoBehaviour
{
	void Start()
	{
		GameObject act = Glb.Wk.game_system.now_act_ply_obj;
		if (act == null) return;
		foreach (Animator anim in act.GetComponentsInChildren<Animator>()) anim.PlayInFixedTime(Glb.Wk.game_system.now_ply_motion_name, 0, 0);
	}
}

// Scales the acting character through its rows (ScaleData: scale x, y, z reached in time after
// wait), as chr_mov moves it.
public class chr_scale : MonoBehaviour
{
	public ScaleData[] s_dat;

	GameObject kp_act_obj;
	Vector3 now_scale;
	float act_time = 0;
	bool[] fset_flg;
	bool[] end_flg;

	void Awake()
	{
		kp_act_obj = Glb.Wk.game_system.now_act_ply_obj;
		for (int i = 0; i < s_dat.Length; i++) s_dat[i].wait += Glb.Wk.game_system.req_efe_delay;
		fset_flg = new bool[s_dat.Length];
		end_flg = new bool[s_dat.Length];
	}

	void Update()
	{
		for (int i = 0; i < s_dat.Length; i++)
		{
			if (s_dat[i].wait > act_time || end_flg[i] || kp_act_obj == null) continue;
			if (!fset_flg[i])
			{
				now_scale = kp_act_obj.transform.localScale;
				fset_flg[i] = true;
			}
			float t_par = s_dat[i].time != 0 ? (act_time - s_dat[i].wait) / s_dat[i].time : 1;
			if (t_par >= 1) end_flg[i] = true;
			kp_act_obj.transform.localScale = Vector3.Lerp(now_scale, new Vector3(s_dat[i].x, s_dat[i].y, s_dat[i].z), t_par);
		}
		act_time += Time.deltaTime * Glb.Wk.game_system.ply_speed;
	}
}

// Keeps the effect on tag_obj.
public class ObjStalker : MonoBehaviour
{
	public GameObject tag_obj;

	void LateUpdate()
	{
		if (tag_obj != null) transform.position = tag_obj.transform.position;
	}
}

// Keeps the effect's lights (Light, Lighting) dark until flashTimer.
public class LightingWait : MonoBehaviour
{
	public float flashTimer;

	float act_time = 0;
	Light[] lights;

	void Start()
	{
		lights = GetComponentsInChildren<Light>();
		foreach (Light l in lights) l.enabled = false;
	}

	void Update()
	{
		if (lights != null && flashTimer <= act_time)
		{
			foreach (Light l in lights)
			{
				Lighting lit = l.GetComponent<Lighting>();
				l.enabled = lit == null || lit.enabled;
			}
			lights = null;
		}
		act_time += Time.deltaTime * Glb.Wk.game_system.ply_speed;
	}
}

// The flash of a Light of the effect: it fades out over a second (ParticleScript2 turns it off in
// low quality).
public class Lighting : MonoBehaviour
{
	float full = -1;

	void Update()
	{
		Light l = GetComponent<Light>();
		if (l == null || !l.enabled) return;
		if (full < 0) full = l.intensity;
		l.intensity = System.Math.Max(0, l.intensity - full * Time.deltaTime * Glb.Wk.game_system.ply_speed);
	}
}

// Asks the action camera to move to actKyori, a place by the actor (make_particle2 adds the
// actor's offset): the battle camera (_cam) goes there with the effect.
public class ActCamRequest : MonoBehaviour
{
	public Vector3 actKyori;

	void Start()
	{
		Glb.Wk.game_system._cam = actKyori;
	}
}
