/*
 * Integer codes, one to four, for a mercenary attack's range kind.
 */
using UnityEngine;

public class MercenaryAttackRangeType {

	public const int SINGLE = 1;
	public const int VERTICAL = 2;
	public const int HORIZN = 3;
	public const int EVERY = 4;
}
