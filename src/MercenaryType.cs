/*
 * Integer codes one to six classifying a mercenary's role.
 */
using UnityEngine;

public class MercenaryType {

	public const int ATTACK = 1;
	public const int DEFENCE = 2;
	public const int HEAL = 3;
	public const int MAGIC = 4;
	public const int SUPPORT = 5;
	public const int SPECAIL = 6;
}
