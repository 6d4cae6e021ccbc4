// sysFile: the game's resource file reader. The work is not written yet.

public static class sysFile
{
	// Reads resource name whole (language and resource mode choose where from); size gets its
	// length.
	public static byte[] fread_buff(string name, out int size, bool japan, int res_mode)
	{
		throw new System.NotImplementedException();
	}
}
