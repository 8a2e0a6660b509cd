namespace DOD
{
	/// <summary>
	/// Tribe of a unit, compared with IActor.tribeType.
	/// </summary>
	public static class eTribeType
	{
		public const int LIFE = 1;		// 생물
	}
}
