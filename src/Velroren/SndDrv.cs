// Velroren.SndDrv: the game's sound driver (BGM, sound effects, jingles, volumes). Channels are
// the AudioTable CH_* numbers. Over the audio stand-in it keeps what was asked for: the BGM now
// playing, the sound effects requested per channel, and the volumes on one AudioSource per
// channel. Nothing is heard, so a sound or jingle is over as soon as it starts.

using System.Collections.Generic;
using UnityEngine;

namespace Velroren
{
	public static class SndDrv
	{
		// Number of the last BGM requested.
		public static int last_snd_no;

		// BGM now playing, -1 for none.
		public static int bgm_no = -1;

		// Sound effects requested per channel (CH_SE .. CH_ZIN) since the last snd_drv_ctrl, oldest
		// first. The CH_BGM entry stays empty.
		public static readonly Queue<int>[] se_que = new Queue<int>[AudioTable.CH_ZIN + 1];

		// Sound started last per channel by snd_drv_ctrl, -1 for none.
		public static readonly int[] se_now = new int[AudioTable.CH_ZIN + 1];

		// One source per channel; its volume is the BGM or the SE volume.
		public static readonly AudioSource[] src = new AudioSource[AudioTable.CH_ZIN + 1];

		// The voice volume, which no channel here plays.
		public static float voice_vol = 1f;

		static float se_vol = 1f, bgm_vol = 1f;

		static SndDrv()
		{
			GameObject gobj = new GameObject("SndDrv");
			for (int ch = 0; ch <= AudioTable.CH_ZIN; ch++)
			{
				se_que[ch] = new Queue<int>();
				se_now[ch] = -1;
				src[ch] = gobj.AddComponent<AudioSource>();
			}
		}

		/// <summary>
		/// Plays BGM no; asking for the one already playing keeps it going.
		/// </summary>
		public static void bgm_req(int no)
		{
			bgm_no = no;
			last_snd_no = no;
		}

		/// <summary>
		/// Requests sound effect no on channel ch (CH_BGM plays it as the BGM).
		/// </summary>
		public static void se_req(int no, int ch)
		{
			if (ch == AudioTable.CH_BGM)
			{
				bgm_req(no);
				return;
			}
			se_que[ch].Enqueue(no);
		}

		/// <summary>
		/// Stops channel ch: the BGM for CH_BGM, else the channel's sound and its pending requests.
		/// </summary>
		public static void se_stop(int ch)
		{
			if (ch == AudioTable.CH_BGM)
			{
				bgm_no = -1;
			}
			se_que[ch].Clear();
			se_now[ch] = -1;
		}

		/// <summary>
		/// BGM, SE and voice volume (0..1), the options' three bars (snd_vol_chg_idx 0 stops the
		/// BGM at 0); a negative value keeps that volume.
		/// </summary>
		public static void vol_set(float bgm, float se, float voice)
		{
			bgm_vol = (bgm < 0f) ? bgm_vol : bgm;
			se_vol = (se < 0f) ? se_vol : se;
			voice_vol = (voice < 0f) ? voice_vol : voice;
			for (int ch = 0; ch <= AudioTable.CH_ZIN; ch++)
			{
				src[ch].volume = (ch == AudioTable.CH_BGM) ? bgm_vol : se_vol;
			}
		}

		/// <summary>
		/// Per frame: a jingle (CH_ZIN) holds the BGM while it plays and lets it go on after. Nothing
		/// is heard, so the jingle started by snd_drv_ctrl is already over.
		/// </summary>
		public static void jingle_play_chk()
		{
			se_now[AudioTable.CH_ZIN] = -1;
		}

		/// <summary>
		/// Per frame: starts the sounds requested on each channel since the last call; the last
		/// request of a channel is the one left sounding.
		/// </summary>
		public static void snd_drv_ctrl()
		{
			for (int ch = AudioTable.CH_SE; ch <= AudioTable.CH_ZIN; ch++)
			{
				while (se_que[ch].Count > 0)
				{
					se_now[ch] = se_que[ch].Dequeue();
				}
			}
		}
	}
}
