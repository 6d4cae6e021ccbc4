// DropDown: the game's UI helper for the drop-down lists of the name-entry screen (birthday month
// and day). The work is not written yet.
using UnityEngine;

public static class DropDown
{
	public static GameObject Object;
	public static bool InitFlag;
	public static bool Active;
	public static bool ArrowEnable;
	public static int Mode;
	public static int Month;
	public static int Day;

	public static void Init(int count, bool japan)
	{
		throw new System.NotImplementedException();
	}

	public static void Delete()
	{
		throw new System.NotImplementedException();
	}

	public static void FontReset(Font font)
	{
		throw new System.NotImplementedException();
	}

	public static bool GetOpen(int n)
	{
		throw new System.NotImplementedException();
	}

	public static bool GetOpenTap(int n)
	{
		throw new System.NotImplementedException();
	}

	public static int ListValueAddRequest(int n, int delta)
	{
		throw new System.NotImplementedException();
	}

	public static void OnDropDown(int n)
	{
		throw new System.NotImplementedException();
	}

	public static void OffDropDown(int n)
	{
		throw new System.NotImplementedException();
	}

	public static void SetEventSystem(int n)
	{
		throw new System.NotImplementedException();
	}
}
