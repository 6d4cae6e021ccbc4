// Stand-in for the iTween tweening plug-in: static MoveTo/ScaleTo/ColorTo with an argument table
// built by Hash. This version applies the target value at once instead of tweening over "time".
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
	// Builds the argument table from name/value pairs: Hash("x", 1f, "time", 0.5f).
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			throw new ArgumentException("iTween.Hash needs name/value pairs.");
		}
		for (int i = 0; i < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	// Moves the object to "x"/"y"/"z" (world position); axes not given are kept.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		if (target == null || args == null)
		{
			return;
		}
		target.transform.position = Apply(target.transform.position, args);
	}

	// Scales the object to "x"/"y"/"z" (local scale); axes not given are kept.
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		if (target == null || args == null)
		{
			return;
		}
		target.transform.localScale = Apply(target.transform.localScale, args);
	}

	// Sets the colour "color" on the object's GUITexture.
	public static void ColorTo(GameObject target, Hashtable args)
	{
		if (target == null || args == null || !(args["color"] is Color))
		{
			return;
		}
		GUITexture gui = target.GetComponent<GUITexture>();
		if (gui != null)
		{
			gui.color = (Color)args["color"];
		}
	}

	static Vector3 Apply(Vector3 v, Hashtable args)
	{
		if (args.ContainsKey("x"))
		{
			v.x = Convert.ToSingle(args["x"]);
		}
		if (args.ContainsKey("y"))
		{
			v.y = Convert.ToSingle(args["y"]);
		}
		if (args.ContainsKey("z"))
		{
			v.z = Convert.ToSingle(args["z"]);
		}
		return v;
	}
}
