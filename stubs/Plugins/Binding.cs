// Stand-in for the native store/analytics/device plug-in binding (static class Binding).
// It answers as a plain desktop install with no store and no network: nothing bought, no points,
// the point dialog closed, untouched install; a point purchase is cancelled. It keeps the point
// balance the game sends. Tests may set the public fields to other answers.
using System;
using System.Reflection;

public static class Binding
{
	// Answers; the defaults are the plain ones.
	public static bool ItemBought = false;		// priritec_buy_item_chk
	public static bool NetworkUp = false;		// netWorkCheck
	public static int CrackCode = 0;			// crack_chk: 0 = untouched install
	public static int XplayCode = 0;			// xplay_chk
	public static int XplayKeyCode = 0;			// xplay_key_chk
	public static int PointsHeld = 0;			// user_priritec_point_get: the balance the game last sent, and purchases
	public static int PointsAdded = 0;			// user_priritec_point_add_get: points bought since its last call
	public static int PointsOnBuy = 0;			// priritec_point_buy: the points a purchase gives; 0 = cancelled
	public static int PointDialogState = -1;	// priritec_point_dialog: -1 = closed
	public static string Version = null;		// ver_str_get; null = from the game assembly or "1.0.0"
	public static string ModelName = "Desktop";	// model_name_get

	// The calls that only send something out (analytics, news, contact, purchase), as
	// "name(arg, ...)", in order, and the last of them (null before any).
	public static readonly System.Collections.Generic.List<string> Sent = new System.Collections.Generic.List<string>();
	public static string LastCall = null;

	static void Keep(string name, params object[] args)
	{
		LastCall = name + "(" + string.Join(", ", args) + ")";
		Sent.Add(LastCall);
	}

	public static bool priritec_buy_item_chk(string code)
	{
		return ItemBought;
	}

	public static int crack_chk()
	{
		return CrackCode;
	}

	public static int xplay_chk()
	{
		return XplayCode;
	}

	public static int xplay_key_chk()
	{
		return XplayKeyCode;
	}

	public static bool netWorkCheck()
	{
		return NetworkUp;
	}

	public static int user_priritec_point_get()
	{
		return PointsHeld;
	}

	public static int user_priritec_point_add_get(int mode)
	{
		int added = PointsAdded;
		PointsAdded = 0;
		return added;
	}

	public static int priritec_point_dialog()
	{
		return PointDialogState;
	}

	public static string ver_str_get()
	{
		if (Version != null)
		{
			return Version;
		}
		foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
		{
			AssemblyName n = a.GetName();
			if (n.Name == "Assembly-CSharp" && n.Version != null)
			{
				return n.Version.ToString(3);
			}
		}
		return "1.0.0";
	}

	public static string model_name_get()
	{
		return ModelName;
	}

	public static void priritec_plugin_init()
	{
	}

	public static void priritec_plugin_reset()
	{
	}

	public static void priritec_plugin_end()
	{
	}

	public static void priritec_point_chk()
	{
	}

	public static void priritec_point_max_set(int max)
	{
		Keep("priritec_point_max_set", max);
	}

	public static void priritec_point_buy(int item, int trial)
	{
		Keep("priritec_point_buy", item, trial);
		PointsHeld += PointsOnBuy;
		PointsAdded += PointsOnBuy;
	}

	public static void user_priritec_point_update(int points)
	{
		Keep("user_priritec_point_update", points);
		PointsHeld = points;
	}

	// Analytics sends go out only between analytics_create and analytics_destroy.
	public static bool AnalyticsOn { get; private set; }

	public static void analytics_create()
	{
		AnalyticsOn = true;
	}

	public static void analytics_destroy()
	{
		AnalyticsOn = false;
	}

	public static void analytics_send(string category, string action, string label, long value)
	{
		if (AnalyticsOn)
		{
			Keep("analytics_send", category, action, label, value);
		}
	}

	public static void news_req(int x, int y)
	{
		Keep("news_req", x, y);
	}

	public static void news_release()
	{
	}

	public static void otoiawase_req(string code)
	{
		Keep("otoiawase_req", code);
	}
}
