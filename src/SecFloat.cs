/*
 * Stores a float masked with a static per-class key. Its bits are read as an int, XORed with the
 * key, and XORed back on read. MakeDefault must run before values are stored, because values
 * stored under the starting key of -1 decode wrongly once the key changes.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using System;

public class SecFloat
{
	int mValue;
	static int mKey = -1;

	public static void MakeDefault()
	{
		if (mKey >= 0) {
			return;
		}
		// Sets the key once to a random non-negative value; later calls return early.
		mKey = (int)((float)UnityEngine.Random.value * 2147483647.0f);
    }
    public SecFloat()
    {
	    mValue = f2i(0) ^ mKey;
	}
	public SecFloat(float var)
	{
		mValue = f2i(var) ^ mKey;
	}
	/// <summary>
	/// Copies the bit pattern rather than converting numerically, so i2f gets the exact float back.
	/// </summary>
	static int f2i(float var)
	{
		byte[] floatVals = BitConverter.GetBytes(var);
		return BitConverter.ToInt32(floatVals, 0);
	}
	static float i2f(int var)
	{
		byte[] convVals = BitConverter.GetBytes(var);
		return BitConverter.ToSingle(convVals, 0);
	}
	public static implicit operator SecFloat(float i)
	{
		return new SecFloat(i);
	}

	public static implicit operator float(SecFloat si)
	{	// 함수 implicit 형 변환
		return i2f(si.mValue ^ mKey);
	}
}
