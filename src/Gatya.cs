// Gatya: the gacha (prize draw) animation. Gatya.Object is the animation shown on screen,
// Gatya.Item one prize in it. The art is missing, so the animation is its timing: after the start
// effect it turns the prizes over one by one, holds the last, then removes itself (the shop waits
// for that, kakin_chk_ctrl selItm 5).
using System.Collections.Generic;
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
		// Frames of the start effect, of each prize, and of the hold on the last.
		const int START_FRAMES = 30;
		const int ITEM_FRAMES = 10;
		const int HOLD_FRAMES = 30;

		public List<Item> items = new List<Item>();
		public int effect;
		// Prizes turned over so far; -1 before StartAnimation.
		public int shown = -1;
		int frames;

		// Creates the animation at screen position (x, y) with the given start effect.
		public static Object Init(int x, int y, int effect)
		{
			GameObject obj = new GameObject("Gatya");
			obj.transform.localPosition = new Vector3(x, y, 0);
			Object gatya = obj.AddComponent<Object>();
			gatya.effect = effect;
			return gatya;
		}

		public void SetItemList(Item item)
		{
			items.Add(item);
		}

		public void StartAnimation()
		{
			shown = 0;
			frames = -START_FRAMES;
		}

		void Update()
		{
			if (shown < 0)
			{
				return;
			}
			if (++frames >= ITEM_FRAMES && shown < items.Count)
			{
				shown++;
				frames = 0;
			}
			else if (shown == items.Count && frames >= HOLD_FRAMES)
			{
				EndAnimation();
			}
		}

		// Skips to the end: every prize shown, the animation removed.
		public void EndAnimation()
		{
			shown = items.Count;
			Destroy(gameObject);
		}
	}
}
