// ChipLib: event counter keys and values passed to Update_Counter. The values are chosen here
// (the real ones are not known): GATYA matches no counter of Update_Counter, so a count is
// dropped.

public static class ChipLib
{
	public static class EVENT_COUNTER_KEY
	{
		public const int GATYA = 0;
	}

	public static class EVENT_COUNTER_GATYA
	{
		public const int USUAL_ONE_TIME = 0;
		public const int USUAL_10 = 1;
		public const int DAY_TIME_10 = 2;
	}
}
