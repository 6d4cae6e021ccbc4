// TextInput: the game's UI helper for the text field of the name-entry screen. The work is not
// written yet.
using UnityEngine;

public static class TextInput
{
	public static GameObject Object;
	public static bool InitFlag;
	public static bool Active;
	public static int Mode;
	public static string DefaultText;
	public static string InputText;

	public static void Init(string text)
	{
		throw new System.NotImplementedException();
	}

	public static void Delete()
	{
		throw new System.NotImplementedException();
	}

	public static bool CheckString(string str)
	{
		throw new System.NotImplementedException();
	}

	public static void OnInputField()
	{
		throw new System.NotImplementedException();
	}

	public static void OffInputField()
	{
		throw new System.NotImplementedException();
	}

	public static void SetEventSystem()
	{
		throw new System.NotImplementedException();
	}
}
