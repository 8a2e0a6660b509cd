/*
 * Holds a static build stamp and a version number for the asset set.
 */
using UnityEngine;

public class VersionAssets {
	public static string buildTime = "140806 14-54";
	public static int version1 = 302;
}
