// ItweenCamera: the battle camera mover (the gameSystem member iCamera; its transform is
// camPosTrans). SetMove takes the battle's pose as the rest pose the effects' cameras return to
// (def_cam_pos, def_cam_rot); until EndMove its transform takes, each frame, the pose and field
// of view the battle and its effects set on the game (_cam, _rot, field_of_view), which pha_btl
// reads back; HitMove shakes it for a few frames about that pose.
using UnityEngine;

public class ItweenCamera : MonoBehaviour
{
	bool moving;
	int shake;
	float fov = 60f;
	Vector3 rest;

	public void SetMove()
	{
		gameSystem g = Glb.Wk.game_system;
		moving = true;
		fov = g.field_of_view;
		rest = g.def_cam_pos = g._cam;
		g.def_cam_rot = g._rot;
	}

	public void EndMove()
	{
		moving = false;
		shake = 0;
	}

	public void HitMove()
	{
		shake = 6;
	}

	public float GetFieldOfView()
	{
		return fov;
	}

	void LateUpdate()
	{
		if (!moving) return;
		gameSystem g = Glb.Wk.game_system;
		// pha_btl reads the shaken place back into _cam: only a pose someone else set is the new rest.
		if (!g._cam.Equals(transform.position)) rest = g._cam;
		transform.position = rest + new Vector3(0, shake > 0 ? (shake-- % 2) * 0.1f : 0, 0);
		transform.rotation = g._rot;
		fov = g.field_of_view;
	}
}
