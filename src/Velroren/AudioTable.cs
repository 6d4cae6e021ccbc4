// Sound effect data.


namespace Velroren{
	public class AudioTable
	{

		public string name ;
		public int flg ;

		public AudioTable( string _name , int _flg )
		{
			name = _name ;
			flg = _flg ;
		}



		// CH_BGM : BGM.
		// CH_SE : SE.
		// CH_ZIN : CH.
		// CH_SE + CH_SE_MAX : CH.
		public static readonly int CH_BGM = 0 ;
		/// <summary>
		/// SE channels take numbers 1 to 3, after BGM at 0.
		/// </summary>
		public static readonly int CH_SE = 1 ;
		public static readonly int CH_SE_MAX = 3 ;
		/// <summary>
		/// Comes right after the SE channels, so 1 + 3 gives 4.
		/// </summary>
		public static readonly int CH_ZIN = (CH_SE + CH_SE_MAX);




		// AFLG_NULL : NULL.
		// AFLG_SE : SE.
		// AFLG_BGM : BGM.
		// AFLG_VOI : VOICE.

		public static readonly int AFLG_NULL = 0 ;
		/// <summary>
		/// These are flg values for the constructor.
		/// </summary>
		public static readonly int AFLG_SE = 1 ;
		public static readonly int AFLG_BGM = 2 ;
		public static readonly int AFLG_VOI = 3 ;
	}
}
