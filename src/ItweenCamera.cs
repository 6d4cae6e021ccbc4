// ItweenCamera: the battle camera mover (the gameSystem member iCamera). The work is not written
// yet.
using UnityEngine;

public class ItweenCamera : MonoBehaviour
{
	public void SetMove()
	{
		throw new System.NotImplementedException();
	}

	public void EndMove()
	{
		throw new System.NotImplementedException();
	}

	public void HitMove()
	{
		throw new System.NotImplementedException();
	}

	public float GetFieldOfView()
	{
		throw new System.NotImplementedException();
	}
}
