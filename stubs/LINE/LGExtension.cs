// Stand-in for the LINE Game SDK bridge (LGExtension): init, login, friends, messages and web pages answered locally, on a later frame, through the callers' delegates.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityJson;

public class LGExtension : MonoBehaviour
{
	public delegate void InitCompleteDelegate();
	public delegate void InitFailDelegate(int status);
	public delegate void LoginCompleteDelegate(JSONNode resultNode);
	public delegate void LoginFailDelegate(int status);
	public delegate void GetMyFriendsCompleteDelegate(JSONNode resultNode);
	public delegate void GetMyFriendsFailDelegate(int status);
	public delegate void GetMyGameFriendsCompleteDelegate(JSONNode resultNode);
	public delegate void GetMyGameFriendsFailDelegate(int status);
	public delegate void SendMessageCompleteDelegate();
	public delegate void SendMessageFailDelegate(int status);
	public delegate void SendTimeLineCompleteDelegate();
	public delegate void SendTimeLineFailDelegate(int status);
	public delegate void VerifyLineAuthDelegate();

	public static string countryCode = "JP";
	public static string languageCode = "ja";

	// What the stand-in's LINE account answers at login (a test may change them before logging in);
	// LoginType 1 is a LINE app login, 0 a guest login (LINE_APP_LOGIN_OK / LINE_GUEST_LOGIN_OK).
	public static string LoginMid = "Ustub00000000000000000000000000001";
	public static string LoginDisplayName = "LINE User";
	public static string LoginPictureUrl = "";
	public static int LoginType = 1;

	// The account's LINE friends, as mid -> display name (empty unless a test fills them): all of
	// them (getMyFriends) and those who play the game (getMyGameFriends).
	public static readonly List<KeyValuePair<string, string>> LineFriends = new List<KeyValuePair<string, string>>();
	public static readonly List<KeyValuePair<string, string>> GameFriends = new List<KeyValuePair<string, string>>();

	private static LGExtension mInstance;

	public static LGExtension Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("LGExtension");
				mInstance = go.AddComponent<LGExtension>();
				DontDestroyOnLoad(go);
			}
			return mInstance;
		}
	}

	public string verifyToken;
	public bool IsGuest;
	public bool isReal { get { return false; } }
	public string Phase { get { return "stub"; } }
	public bool IsApplicationPause { get; private set; }

	private bool mInitialized;
	private bool mLoggedIn;
	private readonly List<Action> mPending = new List<Action>();

	void OnApplicationPause(bool pause)
	{
		IsApplicationPause = pause;
	}

	void Update()
	{
		if (mPending.Count == 0)
			return;
		Action[] answers = mPending.ToArray();
		mPending.Clear();
		foreach (Action answer in answers)
			answer();
	}

	private void Answer(Action answer)
	{
		mPending.Add(answer);
	}

	public void CreateInstance()
	{
		Debug.Log("LGExtension - CreateInstance()");
	}

	public void AddListener(InitCompleteDelegate onComplete, InitFailDelegate onFail)
	{
		Debug.Log("LGExtension - init");
		mInitialized = true;
		Answer(() => { if (onComplete != null) onComplete(); });
	}

	public void Login(LoginCompleteDelegate onComplete, LoginFailDelegate onFail)
	{
		Debug.Log("LGExtension - login");
		if (!mInitialized)
		{
			Answer(() => { if (onFail != null) onFail(9); });	// LINE_SYSTEM_ERROR: login before init
			return;
		}
		mLoggedIn = true;
		string server = "http://" + WWW.ServerAddress + "/";
		JsonObject result = new JsonObject
		{
			["profile"] = new JsonObject
			{
				["mid"] = LoginMid,
				["userId"] = LoginMid,
				["displayName"] = LoginDisplayName,
				["pictureUrl"] = LoginPictureUrl,
			},
			["loginType"] = LoginType.ToString(),
			["accessToken"] = "access-" + LoginMid,
			["verifyToken"] = "verify-" + LoginMid,
			["serverAddress"] = new JsonObject
			{
				["GAMESERVER_ADDRESS"] = server,
				["CDNSERVER_ADDRESS"] = server,
			},
		};
		JSONNode node = JSONNode.Wrap(result);
		Answer(() => { if (onComplete != null) onComplete(node); });
	}

	public void DeleteAuthInfo()
	{
		Debug.Log("LGExtension - DeleteAuthInfo()");
		mLoggedIn = false;
		verifyToken = null;
	}

	public void VerifyLineAuth(VerifyLineAuthDelegate onComplete)
	{
		Debug.Log("LGExtension - VerifyLineAuth() loggedIn:" + mLoggedIn);
		Answer(() => { if (onComplete != null) onComplete(); });
	}

	public void SetClientInfoToPush()
	{
		Debug.Log("LGExtension - SetClientInfoToPush()");
	}

	public void GetMyLineFriends(GetMyFriendsCompleteDelegate onComplete, GetMyFriendsFailDelegate onFail, int display, int start)
	{
		Debug.Log("LGExtension - getMyFriends start:" + start + " display:" + display);
		JSONNode node = UserList(LineFriends, start, display);
		Answer(() => { if (onComplete != null) onComplete(node); });
	}

	public void GetMyGameFriendsFromLine(GetMyGameFriendsCompleteDelegate onComplete, GetMyGameFriendsFailDelegate onFail, int display, int start)
	{
		Debug.Log("LGExtension - getMyGameFriends start:" + start + " display:" + display);
		JSONNode node = UserList(GameFriends, start, display);
		Answer(() => { if (onComplete != null) onComplete(node); });
	}

	// One page of friends: display of them from number start (1 = the first).
	private static JSONNode UserList(List<KeyValuePair<string, string>> friends, int start, int display)
	{
		JsonArray users = new JsonArray();
		for (int i = Math.Max(start, 1) - 1; i < friends.Count && users.Count < display; i++)
			users.Add(new JsonObject { ["mid"] = friends[i].Key, ["displayName"] = friends[i].Value, ["pictureUrl"] = "" });
		return JSONNode.Wrap(new JsonObject
		{
			["userList"] = users,
			["start"] = start.ToString(),
			["display"] = display.ToString(),
			["total"] = friends.Count.ToString(),
			["count"] = users.Count.ToString(),
		});
	}

	public void SendMessageToLine(SendMessageCompleteDelegate onComplete, SendMessageFailDelegate onFail, string userId, string templateId, string nickname)
	{
		Debug.Log("LGExtension - sendMessage to:" + userId + " template:" + templateId + " from:" + nickname);
		Answer(() => { if (onComplete != null) onComplete(); });
	}

	public void SendTimeLineMessage(SendTimeLineCompleteDelegate onComplete, SendTimeLineFailDelegate onFail, Enum type, int no)
	{
		Debug.Log("LGExtension - SendTimeLineMessage type:" + type + " no:" + no);
		Answer(() => { if (onComplete != null) onComplete(); });
	}

	public void SendNeloLogWithLogLevel(string title, string location, int level, string message, string extra)
	{
		Debug.Log("LGExtension - NELO[" + level + "] " + title + " " + location + " " + message + " " + extra);
	}

	public void GetShowGameNotice()
	{
		Debug.Log("LGExtension - GetShowGameNotice()");
	}

	public void GetShowGameHelp()
	{
		Debug.Log("LGExtension - GetShowGameHelp()");
	}

	public void GetShowBusinessTerms()
	{
		Debug.Log("LGExtension - GetShowBusinessTerms()");
	}

	public void GetShowMoneyTerms()
	{
		Debug.Log("LGExtension - GetShowMoneyTerms()");
	}

}
