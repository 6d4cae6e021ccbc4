// The scripts of the effect prefabs that ParticleScript2 looks up by class name
// (GetComponent("Move") ...): fields the game sets or reads, nothing else.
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
}

public class Move2 : MonoBehaviour
{
	public Vector3 trigger;
}

// Plays the effect's sound at volume set_vol after pro_wait.
public class SeWait : MonoBehaviour
{
	public float set_vol;
	public float pro_wait;
}

public class LookAt : MonoBehaviour
{
}

public class motion : MonoBehaviour
{
}

public class chr_scale : MonoBehaviour
{
}

// Keeps the effect on tag_obj.
public class ObjStalker : MonoBehaviour
{
	public GameObject tag_obj;
}

// Flashes a light after flashTimer.
public class LightingWait : MonoBehaviour
{
	public float flashTimer;
}

public class Lighting : MonoBehaviour
{
}

// Asks the action camera to move by actKyori.
public class ActCamRequest : MonoBehaviour
{
	public Vector3 actKyori;
}
