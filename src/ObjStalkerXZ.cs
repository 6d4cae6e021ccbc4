// ObjStalkerXZ: component the game adds to a model so that it follows tag_obj on the X/Z plane,
// offset by ofsx/ofsz, keeping its own height.
using UnityEngine;

public class ObjStalkerXZ : MonoBehaviour
{
	public GameObject tag_obj;
	public float ofsx;
	public float ofsz;

	void LateUpdate()
	{
		if (tag_obj == null) return;
		Vector3 tag = tag_obj.transform.position;
		transform.position = new Vector3(tag.x + ofsx, transform.position.y, tag.z + ofsz);
	}
}
