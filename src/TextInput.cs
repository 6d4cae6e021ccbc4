// TextInput: the game's UI helper for the text field of the name-entry screen. Init builds the
// field's GameObject (Object) under its own Canvas root, which name_input_draw1 points at the
// camera on the first frame and then sets InitFlag; Delete destroys that root. Unity's UI is not
// here, so nothing is typed: InputText keeps the text last set, by Init, by DefaultText (the
// name the field is filled with) or by anyone assigning InputText, such as a console host.
// CheckString accepts a non-empty name with no control characters (gameSystem.CheckString adds
// the game's own word check).
using UnityEngine;

public static class TextInput
{
	public static GameObject Object;
	public static bool InitFlag;
	public static bool Active;
	public static int Mode;
	public static string InputText;
	// True while the field takes typing: from OnInputField (while Active) to OffInputField.
	public static bool Editing;
	static string defaultText;

	// Setting it also fills the field, as name_input_ctrl0 expects when a character is chosen.
	public static string DefaultText
	{
		get { return defaultText; }
		set { defaultText = InputText = value; }
	}

	// The screen starts with the field selected.
	public static void Init(string text)
	{
		GameObject canvas = new GameObject("TextInputCanvas");
		canvas.AddComponent<Canvas>();
		Object = new GameObject("TextInput");
		Object.transform.SetParent(canvas.transform, false);
		DefaultText = text;
		InitFlag = Editing = false;
		Active = true;
		SetEventSystem();
	}

	// InitFlag is left as it is (Init clears it), so a draw after Delete does not reach for the
	// destroyed Object.
	public static void Delete()
	{
		if (Object != null)
			GameObject.Destroy(Object.transform.root.gameObject);
		Object = null;
		Active = Editing = false;
	}

	public static bool CheckString(string str)
	{
		if (string.IsNullOrEmpty(str))
			return false;
		foreach (char c in str)
		{
			if (char.IsControl(c))
				return false;
		}
		return true;
	}

	public static void OnInputField()
	{
		if (Object != null && Active)
			Editing = true;
	}

	public static void OffInputField()
	{
		Editing = false;
	}

	// Selects the field in Unity's EventSystem; the one selection is kept in DropDown.Selected.
	public static void SetEventSystem()
	{
		DropDown.Selected = -1;
	}
}
