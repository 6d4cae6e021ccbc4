// ItweenCamera: the battle camera mover (the gameSystem member iCamera). From SetMove to EndMove its
// transform takes, each frame, the pose and field of view the battle sets on the game (_cam, _rot,
// field_of_view), which pha_btl reads back; HitMove shakes it for a few frames.
using UnityEngine;

public class ItweenCamera : MonoBehaviour
{
	bool moving;
	int shake;
	float fov = 60f;

	public void SetMove()
	{
		moving = true;
		fov = Glb.Wk.game_system.field_of_view;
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
		transform.position = g._cam + new Vector3(0, shake > 0 ? (shake-- % 2) * 0.1f : 0, 0);
		transform.rotation = g._rot;
		fov = g.field_of_view;
	}
}
