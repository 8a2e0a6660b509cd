/*
 * Two integer codes naming the kinds of mercenary attack.
 */
using UnityEngine;

public class MercenaryAttackType {
	public const int CLOSE = 1;
	public const int BOW = 2;
}
