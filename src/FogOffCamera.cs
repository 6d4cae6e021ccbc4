// FogOffCamera: component the game adds to its cameras. It has no members the game uses.
using UnityEngine;

public class FogOffCamera : MonoBehaviour
{
}
