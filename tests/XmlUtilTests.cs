/*
 * Checks that XmlUtil round-trips a Record through an XML file, and that loading a JSON file sets
 * matching TEXT fields while ignoring unknown keys.
 */
using GTEXT;
using Xunit;

/// <summary>
/// xUnit runs tests in one collection one at a time, so changes to static TEXT fields cannot race
/// other tests in it.
/// </summary>
[Collection("persistent data")]
public class XmlUtilTests
{
	public class Record
	{
		public int level;
		public string name;
		public int[] items;
	}

	[Fact]
	public void serialized_object_comes_back()
	{
		string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".xml");
		XmlUtil.Seialize(file, new Record { level = 7, name = "hero", items = new[] { 3, 5 } });
		Record back = XmlUtil.Deserialize<Record>(file);
		Assert.Equal(7, back.level);
		Assert.Equal("hero", back.name);
		Assert.Equal(new[] { 3, 5 }, back.items);
	}

	[Fact]
	public void json_sets_named_texts_and_skips_unknown_keys()
	{
		string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".json");
		System.IO.File.WriteAllText(file, "{\"no98\":\"start\",\"not_a_text\":\"x\"}");
		// Restoring in finally keeps the static change from leaking into later tests, even when
		// the assertion fails.
		string old = TEXT.no98;
		try
		{
			XmlUtil.LoadTextFromJsonObject(file);
			Assert.Equal("start", TEXT.no98);
		}
		finally
		{
			TEXT.no98 = old;
		}
	}
}
