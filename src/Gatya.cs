// Gatya: the gacha (prize draw) animation. Gatya.Object is the animation shown on screen,
// Gatya.Item one prize in it. The animation work is not written yet.
using UnityEngine;

public static class Gatya
{
	public class Item
	{
		public int Rare;
		public int ItemID;
		public string text;

		public Item(int rare, int itemId)
		{
			Rare = rare;
			ItemID = itemId;
		}
	}

	public class Object : MonoBehaviour
	{
		// Creates the animation at screen position (x, y) with the given start effect.
		public static Object Init(int x, int y, int effect)
		{
			throw new System.NotImplementedException();
		}

		public void SetItemList(Item item)
		{
			throw new System.NotImplementedException();
		}

		public void StartAnimation()
		{
			throw new System.NotImplementedException();
		}

		public void EndAnimation()
		{
			throw new System.NotImplementedException();
		}
	}
}
