// DropDown: the game's UI helper for the drop-down lists of the name-entry screen. List 0 is the
// birthday month (Month, 1..12) and list 1 the day (Day, 1..31); 0 is the list's "not chosen"
// entry, which Init starts on. Init builds the lists' GameObject (Object) under its own Canvas
// root, which name_input_draw1 points at the camera on the first frame and then sets InitFlag;
// Delete destroys that root. Unity's UI is not here, so nothing is drawn: a list is open from
// OnDropDown (while Active) to OffDropDown, and its value moves only by ListValueAddRequest.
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
	// What Unity's EventSystem would have selected: list 0 or 1, 2 the OK button, -1 the name field.
	public static int Selected = -1;
	// The font the lists' labels use (FontReset).
	public static Font LabelFont;
	static bool[] open = new bool[0];

	// japan picks the labels' language in a real UI; with no labels here it changes nothing.
	public static void Init(int count, bool japan)
	{
		GameObject canvas = new GameObject("DropDownCanvas");
		canvas.AddComponent<Canvas>();
		Object = new GameObject("DropDown");
		Object.transform.SetParent(canvas.transform, false);
		open = new bool[count];
		InitFlag = false;
		Active = ArrowEnable = true;
		Month = Day = 0;
	}

	// Month and Day keep the last choice (name_input_draw2 still reads them).
	public static void Delete()
	{
		if (Object != null)
			GameObject.Destroy(Object.transform.root.gameObject);
		Object = null;
		Active = false;
		open = new bool[0];
	}

	public static void FontReset(Font font)
	{
		LabelFont = font;
	}

	// GetOpen (pointer mode) and GetOpenTap (key mode) both say whether list n is open: it stays
	// open across frames, since ctrl1 closes it on a second select and moves its value with the
	// arrow keys on later frames.
	public static bool GetOpen(int n)
	{
		return n >= 0 && n < open.Length && open[n];
	}

	public static bool GetOpenTap(int n)
	{
		return GetOpen(n);
	}

	// Moves open list n's value by delta, stopping at its ends, and returns the change made, so
	// the caller's move sound plays only when the value moved.
	public static int ListValueAddRequest(int n, int delta)
	{
		if (!GetOpen(n))
			return 0;
		int old = (n == 0) ? Month : Day;
		int value = System.Math.Min(System.Math.Max(old + delta, 0), (n == 0) ? 12 : 31);
		if (n == 0)
			Month = value;
		else
			Day = value;
		return value - old;
	}

	public static void OnDropDown(int n)
	{
		if (Object != null && Active && n >= 0 && n < open.Length)
			open[n] = true;
	}

	public static void OffDropDown(int n)
	{
		if (n >= 0 && n < open.Length)
			open[n] = false;
	}

	public static void SetEventSystem(int n)
	{
		Selected = n;
	}
}
