/*
 * Checks the language byte that CHK_GSYS keeps: a missing file reads 99, plain writes read back,
 * and a write with a second argument of 1 leaves a stored 2 but replaces a stored 1.
 */
using UnityEngine;
using Xunit;

// CHK_GSYS keeps the chosen language in one byte of <persistentDataPath>/language.
[Collection("persistent data")]
public class LanguageTests
{
	/// <summary>
	/// Each test points the static Application.persistentDataPath at a new empty temp folder, so no
	/// earlier language file is seen; the shared Collection keeps such tests from running in
	/// parallel.
	/// </summary>
	static string fresh_folder()
	{
		string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "lang-" + System.Guid.NewGuid().ToString("N"));
		System.IO.Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		return dir;
	}

	[Fact]
	public void stored_language_reads_back_and_missing_file_reads_99()
	{
		fresh_folder();
		Assert.Equal(99, CHK_GSYS.getLanguage());
		CHK_GSYS.setLanguage(1);
		Assert.Equal(1, CHK_GSYS.getLanguage());
		CHK_GSYS.setLanguage(0);
		Assert.Equal(0, CHK_GSYS.getLanguage());
	}

	[Fact]
	public void debug_write_keeps_a_stored_2()
	{
		fresh_folder();
		CHK_GSYS.setLanguage(2);
		CHK_GSYS.setLanguage(1, 1);
		Assert.Equal(2, CHK_GSYS.getLanguage());
		CHK_GSYS.setLanguage(1);
		CHK_GSYS.setLanguage(0, 1);
		Assert.Equal(0, CHK_GSYS.getLanguage());
	}
}
