// AnimatorUpdate: component the game adds to animated models. It has no members the game uses.
using UnityEngine;

public class AnimatorUpdate : MonoBehaviour
{
}
