// ObjStalkerXZ: component the game adds to a model so that it follows tag_obj on the X/Z plane,
// offset by ofsx/ofsz. The following is not written yet.
using UnityEngine;

public class ObjStalkerXZ : MonoBehaviour
{
	public GameObject tag_obj;
	public float ofsx;
	public float ofsz;
}
