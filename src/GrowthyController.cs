using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Builds the game's analytics records (money, item, social, play end, user info) and hands them
/// to Growthy as events of their log type. A purchase stores its product under a key with SetArg
/// before the request; the result handler reads it back with GetArg to log the spent amount.
/// </summary>
public class GrowthyController
{
	private static Dictionary<string, ProductData> _args = new Dictionary<string, ProductData>();

	/// <summary>
	/// tag "1" is a star purchase and "2" a gold one; a later SetArg with the same key replaces
	/// the product.
	/// </summary>
	public static void SetArg(string key, string tag, string mrsl, string pCode, int primeCost)
	{
		ProductData data = new ProductData();
		data.tag = tag;
		data.mrsl = mrsl;
		data.pCode = pCode;
		_args[key] = data;
		Debug.Log("GrowthyController SetArg " + key + " : " + pCode + " (" + primeCost + ")");
	}

	/// <summary>
	/// null when nothing is stored under key.
	/// </summary>
	public static ProductData GetArg(string key)
	{
		ProductData data;
		_args.TryGetValue(key, out data);
		return data;
	}

	public static void RemoveArg(string key)
	{
		_args.Remove(key);
	}

	/// <summary>
	/// A change of a currency: tag "1" star, "2" gold, "4" AP; amount is the signed change.
	/// </summary>
	public static void SendGrowthyMoneyLog(string tag, string mrsl, string pCode, string alias, int amount)
	{
		JsonWriter writer = BeginLog("money");
		writer.WritePropertyName("L_TAG");		writer.Write(tag);
		writer.WritePropertyName("L_MRSL");		writer.Write(mrsl);
		writer.WritePropertyName("L_PCODE");	writer.Write(pCode);
		writer.WritePropertyName("L_ALIAS");	writer.Write(alias);
		writer.WritePropertyName("L_AMT");		writer.Write(amount);
		Send("money", writer);
	}

	/// <summary>
	/// A change of an item count; count is the signed change (negative for a sale).
	/// </summary>
	public static void SendGrowthyItemlLog(string tag, string itemInfoNo, string pCode, int count, string alias)
	{
		JsonWriter writer = BeginLog("item");
		writer.WritePropertyName("L_TAG");		writer.Write(tag);
		writer.WritePropertyName("L_ITEM");		writer.Write(itemInfoNo);
		writer.WritePropertyName("L_PCODE");	writer.Write(pCode);
		writer.WritePropertyName("L_CNT");		writer.Write(count);
		writer.WritePropertyName("L_ALIAS");	writer.Write(alias);
		Send("item", writer);
	}

	/// <summary>
	/// A social action (invite, boast, gift...); target is the other user, or empty.
	/// </summary>
	public static void SendGrowthySocialLog(string tag, string target)
	{
		JsonWriter writer = BeginLog("social");
		writer.WritePropertyName("L_TAG");		writer.Write(tag);
		writer.WritePropertyName("L_TARGET");	writer.Write(target);
		Send("social", writer);
	}

	/// <summary>
	/// End of a battle: gmod "1" colosseum, "3" stage, "4" boss raid; pwin "1" won, "2" lost.
	/// </summary>
	public static void SendGrowthyPlayEndLog(string tag, string ulv, string gmod, int scr, int cashG, int goldG, int exprG, int ptm, string stg, string pwin)
	{
		GrowthyPlayEndLog log = new GrowthyPlayEndLog();
		log.L_LOGTYPE = "playend";
		log.L_TAG = tag;
		log.L_MID = GameInfo.Instance.mUserInfo.mKakaoId;
		log.L_ULV = ulv;
		log.L_ULV_S = ulv;
		log.L_GMOD = gmod;
		log.L_SCR = scr;
		log.L_CASH_G = cashG;
		log.L_GOLD_G = goldG;
		log.L_EXPR_G = exprG;
		log.L_PTM = ptm;
		log.L_STG = stg;
		log.L_PWIN = pwin;
		log.L_CDT = GetDate();
		Growthy.Growthy.trackSequentialEvent("playend", JsonMapper.ToJson(log));
	}

	/// <summary>
	/// The user's balances and hero after the balance inquiry that follows a login.
	/// </summary>
	public static void SendGrowthyUserInfoLog()
	{
		UserInfo user = GameInfo.Instance.mUserInfo;
		HeroInfo hero = user.GetCurrentHero();

		GrowthyUserInfoLog log = new GrowthyUserInfoLog();
		log.L_MID = user.mKakaoId;
		log.L_ULV = hero != null ? hero.mLevel.ToString() : "0";
		log.L_PCASH = user.mPaidStar;
		log.L_FCASH = user.mFreeStar;
		log.L_PGOLD = user.mPaidGold;
		log.L_FGOLD = user.mFreeGold;
		log.L_FPNT = user.mHonor;
		log.L_APNT = user.mAp;
		log.L_FRN = user.mHeroCount;
		log.L_TUTORIAL = GameInfo.Instance.GetStep().ToString();
		log.L_CHAR = hero != null ? hero.mHeroInfoNo.ToString() : string.Empty;
		log.L_CID = hero != null ? hero.mHeroNo.ToString() : string.Empty;
		log.L_CLV = log.L_ULV;
		log.L_CDT = GetDate();
		Growthy.Growthy.trackSequentialEvent("userinfo", JsonMapper.ToJson(log));
	}

	private static JsonWriter BeginLog(string logType)
	{
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("L_LOGTYPE");	writer.Write(logType);
		writer.WritePropertyName("L_MID");		writer.Write(GameInfo.Instance.mUserInfo.mKakaoId);
		writer.WritePropertyName("L_CDT");		writer.Write(GetDate());
		return writer;
	}

	private static void Send(string logType, JsonWriter writer)
	{
		writer.WriteObjectEnd();
		Growthy.Growthy.trackSequentialEvent(logType, writer.ToString());
	}

	private static string GetDate()
	{
		return DateTimeOffset.FromUnixTimeSeconds(GameInfo.Instance.GetCurrentUnixTime()).ToString("yyyy-MM-dd HH:mm:ss");
	}
}
