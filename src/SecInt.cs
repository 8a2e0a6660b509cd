/*
 * Keeps an int XORed with a static per-class key and removes the key on implicit conversion back
 * to int. MakeDefault must run first, because values stored earlier used key -1.
 */
using UnityEngine;
using System.Security.Cryptography;
using LitJson;
using System;

public class SecInt
{
	int mValue;
	static int mKey = -1;

	public static void MakeDefault()
	{
		if (mKey >= 0) {
			return;
		}
		mKey = (int)((float)UnityEngine.Random.value * 2147483647.0f);
    }
    public SecInt()
    {
	    mValue = 0 ^ mKey;
	}
	public SecInt(int var)
	{
		mValue = var ^ mKey;
	}

	public static implicit operator SecInt(int i)
	{
		return new SecInt(i);
	}

	public static implicit operator int(SecInt si)
	{	// 함수 implicit 형 변환
		return si.mValue ^ mKey;
	}
}
