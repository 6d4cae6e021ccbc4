// Velroren.SndDrv: the game's sound driver (BGM, sound effects, jingles, volumes). Channels are
// the AudioTable CH_* numbers. The work is not written yet.

namespace Velroren
{
	public static class SndDrv
	{
		// Number of the last BGM requested.
		public static int last_snd_no;

		public static void bgm_req(int no)
		{
			throw new System.NotImplementedException();
		}

		public static void se_req(int no, int ch)
		{
			throw new System.NotImplementedException();
		}

		public static void se_stop(int ch)
		{
			throw new System.NotImplementedException();
		}

		public static void vol_set(float main, float se, float bgm)
		{
			throw new System.NotImplementedException();
		}

		public static void jingle_play_chk()
		{
			throw new System.NotImplementedException();
		}

		public static void snd_drv_ctrl()
		{
			throw new System.NotImplementedException();
		}
	}
}
