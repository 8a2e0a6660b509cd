/*
 * Holds static build identifiers: a build stamp, three version numbers, a bundle code and a
 * resource tag.
 */
using UnityEngine;

public class Version {
	public static string buildTime = "140804 17-39";
	public static int version1 = 1;
	/// <summary>
	/// With no initializer, this is 0.
	/// </summary>
	public static int version2;
	public static int version3 = 6;
	public static int bundleVerCode = 8;
	public static string resVersion = "v004";
}
