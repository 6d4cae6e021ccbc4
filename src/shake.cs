/*
 * After waiting shake_wait, raises the shared camera shake flag, then clears it and resets the
 * shake time once shake_time more has passed. Both are timed with delta time scaled by play speed.
 */
using UnityEngine;

[System.Serializable]
public class shake : MonoBehaviour
{
	public float shake_time;
	public float shake_wait;

	bool shake_dat_set_flg = false;
	bool shake_dat_end_set_flg = false;
	float act_time = 0;

	void Awake()
	{
		Glb.Wk.game_system.cam_shake_set_id = Glb.Wk.game_system.req_efe_idx;
	}

	void Update()
	{

		if (shake_wait <= act_time)
		{
			if(!shake_dat_set_flg)
			{
				Glb.Wk.game_system.cam_shake_flg = true;
				shake_dat_set_flg = true;
			}

			// The elapsed time counts from the end of the wait. With a wait of 0.5 and a time of
			// 1, the shake clears at an act_time of 1.5.
			if (!shake_dat_end_set_flg && act_time - shake_wait >= shake_time)
			{
				Glb.Wk.game_system.cam_shake_flg = false;
				Glb.Wk.game_system.cam_shake_time = 0;
				shake_dat_end_set_flg = true;
			}

		}


		act_time += Time.deltaTime * Glb.Wk.game_system.ply_speed;

	}


}
