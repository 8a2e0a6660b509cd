using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// In-app billing. Keeps the shop's products, opens the store purchase of the chosen product and
/// hands the store's answer (OnIABDone with the receipt, or IABError with the store's code) to the
/// screen that asked: the starter pack when BuyType is STARPACK, the cash shop otherwise.
/// </summary>
public class IABManager : MonoBehaviour
{
	public enum Type
	{
		STAR,
		STARPACK,
	}

	private static IABManager instance;

	public static IABManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject obj = new GameObject("IABManager");
				instance = obj.AddComponent<IABManager>();
				DontDestroyOnLoad(obj);
			}
			return instance;
		}
	}

	public Dictionary<string, ShopItemData> dicProduct = new Dictionary<string, ShopItemData>();
	public PopupCashShop cashShop;
	public StartPack startPack;
	public Type BuyType = Type.STAR;

	public void Init(string[] productCodes, string productCode)
	{
		StartCoroutine(Purchase(productCodes, productCode));
	}

	IEnumerator Purchase(string[] productCodes, string productCode)
	{
		// The store answers from its own window, after the call that opened it has returned.
		yield return null;

		IABStore.Purchase result = IABStore.Buy(productCodes, productCode);

		// The cash shop never sets BuyType, so it goes back to STAR once a purchase has ended.
		Type type = BuyType;
		BuyType = Type.STAR;

		JsonData json = null;
		if (result.Paid)
		{
			json = new JsonData();
			json["OriginalJson"] = result.OriginalJson;
			json["Signature"] = result.Signature;
		}

		if (type == Type.STARPACK)
		{
			if (startPack == null)
				yield break;
			if (json != null)
				startPack.OnIABDone(json);
			else
				startPack.IABError(result.ErrorCode);
		}
		else
		{
			if (cashShop == null)
				yield break;
			if (json != null)
				cashShop.OnIABDone(json);
			else
				cashShop.IABError(result.ErrorCode);
		}
	}
}
