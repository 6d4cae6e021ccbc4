// The example of an effect prefab's data (cam_set c_dat, chr_mov mv_dat, chr_rot r_dat, shake's
// wait and time: only a prefab holds them): in battle, the blank prefab "efe/ef900" gets the
// components with their data, as Unity loads it; the game's ParticleScript2 makes it for the leader
// against the first enemy as a battle effect request does; its frames run and the battle camera,
// the shake and the view camera it moves ("camera 1"), and the leader are printed.
using System;
using System.Collections.Generic;
using UnityEngine;

static class EffectExample
{
	public static List<Exception> Run()
	{
		gameSystem g = Glb.Wk.game_system;
		gameSystem.GameLib app = GameScene.App;
		GameObject prefab = (GameObject)Resources.Load("efe/ef900");
		// The camera goes behind the leader looking at the enemy, then back to the battle's pose;
		// the leader steps to a place before the enemy, turns a quarter, then both come back.
		prefab.AddComponent<cam_set>().c_dat = new[] {
			new CamData { PosMode = "act", camPosY = 2, camPosZ = -4, LookMode = "tag", camFov = 30, moveTime = 0.5f },
			new CamData { PosMode = "end", LookMode = "end", wait = 1, moveTime = 0.5f } };
		prefab.AddComponent<chr_mov>().mv_dat = new[] {
			new MoveData { mode = 0, x = -1, time = 0.5f },
			new MoveData { mode = 3, wait = 1, time = 0.5f } };
		prefab.AddComponent<chr_rot>().r_dat = new[] {
			new RotData { y = 1, angle = 90, time = 0.5f },
			new RotData { wait = 1, time = 0.5f } };
		// The view shakes from 0.2 s for 0.5 s.
		shake sh = prefab.AddComponent<shake>();
		sh.shake_wait = 0.2f;
		sh.shake_time = 0.5f;
		GameObject actor = GSYS.cobj_data_obj[app.scr_hensu[1211]];
		Transform view = GameObject.Find("camera 1").transform;
		Vector3 tag = actor.transform.position, tag2 = GSYS.cobj_data_obj[8].transform.position;
		g.now_act_ply_obj = actor;
		g.now_act_ply_pos = tag;
		g.req_efe_delay = 0;
		app.particleSclipt2.make_particle2("efe/ef900", 0, 0, 0, 1, 1, 1, 0, 1, tag, tag2, Vector3.zero, 1, "", 1, true);
		// The next example loads a fresh prefab.
		Resources.UnloadAsset(prefab);
		List<Exception> errors = new List<Exception>();
		for (int f = 0; f <= 96; f++)
		{
			errors.AddRange(GameScene.Run(1));
			if (f % 8 != 0) continue;
			Vector3 a = actor.transform.position, v = view.position;
			Console.WriteLine($"frame {f} camera {g._cam.x:0.00} {g._cam.y:0.00} {g._cam.z:0.00} fov {g.field_of_view:0.0} shake {(g.cam_shake_flg ? 1 : 0)} view {v.x:0.00} {v.y:0.00} {v.z:0.00} leader {a.x:0.00} {a.y:0.00} {a.z:0.00} turn {actor.transform.rotation.eulerAngles.y:0}");
		}
		return errors;
	}
}
