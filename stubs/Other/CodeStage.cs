// Stand-in for the Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes namespace: the game imports it but uses none of its types; one plain type keeps the namespace visible to the game's assembly.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		private int mValue;

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt { mValue = value }; }
		public static implicit operator int(ObscuredInt value) { return value.mValue; }
		public override string ToString() { return mValue.ToString(); }
	}
}
