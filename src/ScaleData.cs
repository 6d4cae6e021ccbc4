/*
 * Serializable scale keyframe: target x, y, z plus wait and time.
 */
using UnityEngine;


[System.Serializable]
 public class ScaleData{
	public float x;
	public float y;
	public float z;
	public float wait;
	public float time;
};
