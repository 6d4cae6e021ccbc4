// Stand-in for the Better collections plug-in: Better.Dictionary is the base library's Dictionary.
namespace Better
{
	public class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
	{
	}
}
