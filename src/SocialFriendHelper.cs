using UnityEngine;
using UnityJson;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
#if !UNITY_EDITOR
#endif
public class SocialFriendHelper : MonoBehaviour {
	private const string OBJECT_NAME = "SocialFriendHelper";
	private static SocialFriendHelper instance;
	public Dictionary<string, SocialFriend> socialFriends = new Dictionary<string, SocialFriend>();
	public Dictionary<string, SocialFriend> socialGameFriends = new Dictionary<string, SocialFriend>();
	public List<string> invitedFriends = new List<string>();

	/**********************************
	 * 초대 관련
	**********************************/
	private List<SocialFriend> inviteListPool = new List<SocialFriend>();
	private int invitePoolIndex = 0;
	private int inviteStart = 1;
	private int inviteDisplayDefault = 10;
	private int inviteDisplay = 0;
	private bool isForward = true;
	private bool isAllDone = false;
	private int totalFriends = 0;
	private int invitePage = 0;
	private string inviteUserId = string.Empty;
	private string inviteUserName = string.Empty;

	public delegate void GetInviteListCompleteDelegate(List<SocialFriend> list, bool hasPrev, bool hasNext, int total);
	private GetInviteListCompleteDelegate onGetInviteList = null;

	public delegate void GetInviteListFailDelegate(int status);
	private GetInviteListFailDelegate onFailGetInviteList = null;

	public delegate void InviteResultDelegate(Result result, string userId, string userName);
	private InviteResultDelegate onGSInviteResult = null;


	/**********************************
	 * 소셜서버 친구 데이터 다운로드 관련
	**********************************/
	private int startIndex = 1;
	private int displaySize = 50;
	private bool isDownloading = false;
	private bool isWorking = false;
	private bool isCompleteDownload = false;
	public bool IsCompleteDownload
	{
		get
		{
			return isCompleteDownload;
		}
	}

	private int g_startIndex = 1;
	private int g_displaySize = 500;
	private bool g_isDownloading = false;
	private bool g_isWorking = false;
	private bool g_isCompleteDownload = false;
	public bool IsCompleteDownloadGameFriend
	{
		get
		{
			return g_isCompleteDownload && !g_isWorking && !g_isDownloading;
		}
	}

	public delegate void OnRankingListDelegate( Dictionary<int, List<string>> list );
	private OnRankingListDelegate onRankingList = null;

	public delegate void OnFailRankingListDelegate(int status);
	private OnFailRankingListDelegate onFailRankingList = null;

	private const int MAX_PLAYER_GET_RANK = 3;
	public Dictionary<int, List<string>> rankingList = new Dictionary<int, List<string>>();

	public static SocialFriendHelper Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(SocialFriendHelper)) as SocialFriendHelper;
				if (instance == null)
				{
					GameObject go = new GameObject(OBJECT_NAME);
					instance = go.AddComponent(typeof(SocialFriendHelper)) as SocialFriendHelper;
					DontDestroyOnLoad(instance);
				}
			}
			return instance;
		}
	}

	private int GetNextInviteCount()
	{
		Debug.Log( "[Invite] GetNextPoolCount - inviteListPool.Count:[" + inviteListPool.Count + "], poolIndex[" + invitePoolIndex + "]" );
		if( invitePoolIndex < 0 || invitePoolIndex >= inviteListPool.Count )
		{
			return 0;
		}
		return inviteListPool.Count - invitePoolIndex;
	}

	private List<SocialFriend> GetNextInviteList()
	{
		Debug.Log( "[Invite] GetNextInviteList - inviteListPool.Count:[" + inviteListPool.Count + "], invitePoolIndex[" + invitePoolIndex + "]" );
		if( invitePoolIndex >= inviteListPool.Count )
		{
			Debug.LogError("[Invite] GetNextPool - inviteListPool.Count:[" + inviteListPool.Count + "], poolIndex[" + invitePoolIndex + "]");
			return new List<SocialFriend>();
		}

		int count = Mathf.Clamp( inviteListPool.Count - invitePoolIndex, 0, inviteDisplayDefault );
		try
		{
			return inviteListPool.GetRange(invitePoolIndex, count);
		}
		catch( Exception e )
		{
			Debug.LogError("[Invite] Error:[" + e.ToString() + "]");
		}

		return new List<SocialFriend>();
	}

	public string GetInvitePageNumber( int display )
	{
		int totalCount = totalFriends - socialGameFriends.Count;
		int totalPages = 0;	 
		if( totalCount < 1 ) totalPages = 1;
		else totalPages = totalCount / display + ( totalCount % display == 0 ? 0 : 1 );
		return string.Format( "{0}/{1}", invitePage, totalPages );
	}

	public void InitInvite()
	{
		Debug.Log( "[Invite] InitInvite" );
		inviteStart = 1;
		inviteDisplay = 0;
		isForward = true;
		inviteListPool.Clear();
		invitePoolIndex = 0;
		isAllDone = false;
		invitePage = 0;
	}

	public void GetInviteList( bool isForward, int display, GetInviteListCompleteDelegate completeFunc, GetInviteListFailDelegate failFunc )
	{
		Debug.Log( "[Invite] GetInviteList: isForward[" + isForward + "], display[" + display + "]" );
		Debug.Log( "[Invite] inviteStartIndex:" + this.inviteStart + ", inviteDisplay:" + this.inviteDisplay );
		if( isWorking )
		{
			Debug.LogError( "[Invite] downloading the friend list now..." );
			return;
		}

		onGetInviteList = completeFunc;
		onFailGetInviteList = failFunc;
		inviteDisplayDefault = display;
		this.isForward = isForward;

		isCompleteDownload = false;
		if( isForward )
		{
			if( GetNextInviteCount() < inviteDisplayDefault )
			{
				inviteStart += inviteDisplay;
			}

			invitePoolIndex += inviteDisplay;
			invitePage++ ;
		}
		else
		{
			invitePoolIndex -= inviteDisplay;
			if( invitePoolIndex < 0 )
			{
				invitePoolIndex = 0;
			}
			invitePage--;
		}
		inviteDisplay = inviteDisplayDefault;
		Debug.Log( "[Invite] inviteStart:[" + inviteStart + "], inviteDisplay:[" + inviteDisplay + "], invitePoolIndex:[" + invitePoolIndex + "], invitePage:[" + invitePage + "]");

		if( isAllDone || GetNextInviteCount() >= inviteDisplayDefault )
		{
			Debug.Log( "[Invite] Already have the list in the pool[" + isAllDone + "]~~~~~~~~~~~~~~!!!!!" );
			List<SocialFriend> result = GetNextInviteList();
			Debug.Log( "[Invite] result.Count:[" + result.Count + "]" );
			foreach( SocialFriend user in result )
			{
				if( invitedFriends.Contains( user.Id ) )
				{
					user.IsInvited = true;
				}
			}

			bool hasPrevPage = invitePoolIndex > 0;
			bool hasNextPage = false;
			if( isAllDone )
			{
				hasNextPage = (invitePoolIndex + inviteDisplay) < inviteListPool.Count;
			}
			else
			{
				hasNextPage = (inviteStart + inviteDisplay) < totalFriends;
			}
			Debug.Log( "[Invite] hasPrevPage:[" + hasPrevPage + "] hasNextPage:[" + hasNextPage + "]" );

			if( onGetInviteList != null )
			{
				onGetInviteList( result, hasPrevPage, hasNextPage, totalFriends );
			}
		}
		else
		{
			StartCoroutine( _GetInviteList() );
		}
	}

	private IEnumerator _GetInviteList()
	{
		Debug.Log( "[Invite] _GetInviteList: isCompleteDownload:[" + isCompleteDownload + "], isWorking[" + isWorking + "], isDownloading[" + isDownloading + "]" );
		isWorking = true;
		while( !isCompleteDownload && isWorking )
		{
			if( isDownloading )
			{
				yield return null;
			}
			else
			{
				isDownloading = true;
				LGExtension.Instance.GetMyLineFriends( OnGetLGFriends4Invite, OnFailGetLGFriends4Invite, inviteDisplay, inviteStart );
			}
		}

		if( isCompleteDownload )
		{
			Debug.Log( "[Invite] Complete~~~~~~~!!!!!" );
			List<SocialFriend> result = GetNextInviteList();
			Debug.Log( "[Invite] result.Count:[" + result.Count + "]" );
			foreach( SocialFriend user in result )
			{
				if( invitedFriends.Contains( user.Id ) )
				{
					user.IsInvited = true;
				}
			}
			bool hasPrevPage = invitePoolIndex > 0;
			bool hasNextPage = (inviteStart + inviteDisplay) < totalFriends
				|| (invitePoolIndex + inviteDisplay) < inviteListPool.Count;
			Debug.Log( "[Invite] poolIndex:[" + invitePoolIndex + "] inviteStart:[" + inviteStart + "] totalFriends:[" + totalFriends + "]" );
			Debug.Log( "[Invite] hasPrevPage:[" + hasPrevPage + "] hasNextPage:[" + hasNextPage + "]" );
			if( onGetInviteList != null )
			{
				onGetInviteList( result, hasPrevPage, hasNextPage, totalFriends );
			}
			else
			{
				Debug.LogError("onGetInviteList is null!!!!!");
			}
		}
		isWorking = false;
	}

	private void OnGetLGFriends4Invite( JSONNode resultNode )
	{
		Debug.Log( "[Invite] OnGetLGFriends4Invite" );
		if( resultNode == null )
		{
			isAllDone = true;
			isCompleteDownload = true;
			isDownloading = false;
			return;
		}

		JSONArray result = (JSONArray)resultNode[ "userList" ];
		Debug.Log( "[Invite] list count:[" + result.Count + "]" );
		int start = int.Parse( resultNode[ "start" ] );
		int display = int.Parse( resultNode[ "display" ] );
		int total = int.Parse( resultNode[ "total" ] );
		int count = int.Parse( resultNode[ "count" ] );
		totalFriends = total;

		Debug.Log( "[Invite] start:[" + start + "], display:[" + display + "], total:[" + total + "], count:[" + count + "]" );

		foreach( JSONNode node in result )
		{
			if( !socialGameFriends.ContainsKey( node[ "mid" ] ) )
			{
				if( inviteListPool.Exists( f => f.Id.CompareTo( (string)node[ "mid" ] ) == 0 ) == false )
				{
					inviteListPool.Add( new SocialFriend( node[ "mid" ], node[ "pictureUrl" ], node[ "displayName" ] ) );
				}
			}
			else
			{
				// 이미 게임하는 사람은 무시
			}
		}

		//다운로드 완료 여부
		if( (isForward && start + display > total) || (!isForward && start <= 1) )
		{
			Debug.Log( "[Invite] end~~~~~~~~~~~~~~!!!" );
			if( isForward && start + display > total )
			{
				isAllDone = true;
			}
			isCompleteDownload = true;
		}
		else
		{
			if( GetNextInviteCount() < inviteDisplayDefault )
			{
				//표시할 개체가 모자람
				inviteStart += inviteDisplay;
				Debug.Log( "[Invite] Additional download!!!!! inviteStart:" + inviteStart + ", inviteDisplay:" + inviteDisplay );
			}
			else
			{
				isCompleteDownload = true;
			}
		}
		inviteDisplay = inviteDisplayDefault;
		isDownloading = false;
	}

	private void OnFailGetLGFriends4Invite( int status )
	{
		Debug.Log( "OnFailGetLGFriends4Invite:[" + status + "]" );
		isDownloading = false;
		isCompleteDownload = false;
		isWorking = false;
		if( onFailGetInviteList != null )
		{
			onFailGetInviteList( status );
		}
	}

	/**********************************
	 * 초대하기
	**********************************/
	public void InviteFriend( string userId, string userName, InviteResultDelegate resultFunc )
	{
		Debug.Log( "InviteFriend[" + userId + "]" );

		inviteUserId = userId;
		inviteUserName = userName;
		onGSInviteResult = resultFunc;

		LGExtension.Instance.SendMessageToLine( OnCompleteInviteFriend, OnFailInviteFriend, userId, "template_invite", GameInfo.Instance.mUserInfo.lineNickname );
		GrowthyController.SendGrowthySocialLog( "1", userId );
	}
	
	private void OnCompleteInviteFriend()
	{
		Debug.Log( "OnCompleteInviteFriend" );
		UserInfo user = GameInfo.Instance.mUserInfo;
		LitJson.JsonWriter jw = new LitJson.JsonWriter();
		
		jw.WriteObjectStart();
		jw.WritePropertyName( "cmd" );	jw.Write( 50320 );
		jw.WritePropertyName( "kakao_id" );     jw.Write( user.mKakaoId );			// 초대한친구의 ID 설정
		jw.WritePropertyName( "user_no" );      jw.Write( user.mUserNo );			// 초대한친구의 NO
		jw.WritePropertyName( "session" );      jw.Write( user.mSession );			// 초대한친구의 SESSION
		jw.WritePropertyName( "target_user_id"); jw.Write( inviteUserId );			// 초대프렌드 ID
		jw.WriteObjectEnd();
		
		Connector.Instance.Query( jw.ToString(), gameObject, "OnGSInvite", "ShowMessageIgnore", true );
	}

	private void OnFailInviteFriend( int status )
	{
		Debug.LogError( "OnFailInviteFriend[" + status + "]" );
		if( onGSInviteResult != null )
		{
			onGSInviteResult( null, string.Empty, string.Empty );
		}
	}

	private void OnGSInvite( Result result )
	{
		Debug.Log( "OnGSInvite" );
		int status = (int)result.output[ "status" ];
		Debug.Log( "status[" + status + "]" );

		//리스트에 추가해 놓는다.
		if( status == 200 || status == 403 )
		{
			if( !invitedFriends.Contains( inviteUserId ) )
			{
				invitedFriends.Add( inviteUserId );
			}
		}

		if( onGSInviteResult != null )
		{
			onGSInviteResult( result, inviteUserId, inviteUserName );
		}
		else
		{
			Debug.LogError( "onGSInviteResult is null!!!!!" );
		}
	}

	/**********************************
	 * 초대한 사람 리스트 가져오기
	**********************************/
	public void GetInvitedList()
	{
		Debug.Log( "GetInvitedList" );
		UserInfo user = GameInfo.Instance.mUserInfo;
		LitJson.JsonWriter jw = new LitJson.JsonWriter( );
		
		jw.WriteObjectStart( );
		jw.WritePropertyName( "cmd" );	jw.Write( 50310 );
		jw.WritePropertyName( "kakao_id" );     jw.Write( user.mKakaoId );
		jw.WritePropertyName( "user_no" );      jw.Write( user.mUserNo );
		jw.WritePropertyName( "session" );      jw.Write( user.mSession );
		jw.WriteObjectEnd( );
		
		Connector.Instance.Query( jw.ToString(), gameObject, "OnGetInvitedList", "ShowMessageIgnore", true );
	}

	private void OnGetInvitedList( Result result )
	{
		Debug.Log( "OnGetInvitedList" );
		int status = (int)result.output["status"];
		Debug.Log( "status[" + status + "]" );
		if ( status == 200 ) // 성공적으로 목록을 가져왔다.
		{
			LitJson.JsonData jsonList = result.output[ "data" ][ "send_list" ];
			invitedFriends.Clear();
			for( int i = 0; i < jsonList.Count; i++ )
			{
				string invitedKakaoId = (string)jsonList[ i ][ "kakao_id" ];
				Debug.Log( "[" + invitedKakaoId +"]" );
				if( !invitedFriends.Contains( invitedKakaoId ) )
				{
					invitedFriends.Add( invitedKakaoId );
				}
			}
		}
	}

	/**********************************
	 * 선물하기
	**********************************/
	public void SendPresentMessage( string userId )
	{
		Debug.Log( "SendPresentMessage[" + userId + "]" );
		LGExtension.Instance.SendMessageToLine( OnSendPresentMessage, OnFailSendPresentMessage
			, userId, "template_common", GameInfo.Instance.mUserInfo.lineNickname );
		GrowthyController.SendGrowthySocialLog( "6", userId );
	}

	private void OnSendPresentMessage()
	{
		Debug.Log( "OnSendPresentMessage" );
	}

	private void OnFailSendPresentMessage( int status )
	{
		Debug.LogError( "OnFailSendPresentMessage[" + status + "]" );
	}

	/**********************************
	 * 소셜 친구 리스트 가져오기
	**********************************/
	public void GetLGFriends( int start, int display, LGExtension.GetMyFriendsCompleteDelegate func1, LGExtension.GetMyFriendsFailDelegate func2 )
	{
		LGExtension.Instance.GetMyLineFriends( func1, func2, display, start );
	}

	public void GetLGFriends()
	{
		if( isWorking )
		{
			Debug.LogError( "Already started getting all friends~!" );
			return;
		}

		isCompleteDownload = false;
		isWorking = true;
		startIndex = 1;
		StartCoroutine( _GetLGFriends() );
	}

	private IEnumerator _GetLGFriends()
	{
		while( !isCompleteDownload && isWorking )
		{
			if( isDownloading )
			{
				yield return null;
			}
			else
			{
				isDownloading = true;
				GetLGFriends( startIndex, displaySize, OnCompleteGetLGFriends, OnErrorGetLGFriends );
				startIndex += displaySize;
			}
		}
		isWorking = false;
	}

	private void OnCompleteGetLGFriends( JSONNode resultNode )
	{
		Debug.Log( "OnCompleteGetLGFriends" );
		if( resultNode == null )
		{
			isWorking = false;
			isCompleteDownload = true;
			isDownloading = false;
			return;
		}

		JSONArray result = (JSONArray)resultNode[ "userList" ];
		if( result != null )
		{
			Debug.Log( "count:[" + result.Count + "]" );
			if( result.Count == 0 )
			{
				isCompleteDownload = true;
			}
			else
			{
				foreach( JSONNode node in result )
				{
					Debug.Log( "[" + node[ "displayName" ] + "][mid:" + node[ "mid" ] + "][pictureUrl:" + node[ "pictureUrl" ] + "]" );
					if( socialFriends.ContainsKey( node[ "mid" ] ) )
					{
						socialFriends[ node[ "mid" ] ].PictureUrl = node[ "pictureUrl" ];
						socialFriends[ node[ "mid" ] ].DisplayName = node[ "displayName" ];
					}
					else
					{
						socialFriends.Add( node[ "mid" ], new SocialFriend( node[ "mid" ], node[ "pictureUrl" ], node[ "displayName" ] ) );
					}
				}
			}
		}
		isDownloading = false;
	}

	private void OnErrorGetLGFriends( int status )
	{
		Debug.Log( "OnErrorGetLGFriends:[" + status + "]" );
		isDownloading = false;
		isWorking = false;
		Popup popup = Popup.Show( DataString.Get("LINE_FRIEND_LOST_CONNECTION") );
		popup.clickOk = () => {
			GameInfo.Instance.RestartGame();
		};
	}

	/**********************************
	 * 게임 친구 리스트 가져오기
	**********************************/
	private void InitLGGameFrinds()
	{
		socialGameFriends.Clear();

		g_isCompleteDownload = false;
		g_isWorking = false;
		g_startIndex = 1;
	}

	public void GetLGGameFriends( int start, int display, LGExtension.GetMyGameFriendsCompleteDelegate func1, LGExtension.GetMyGameFriendsFailDelegate func2 )
	{
		LGExtension.Instance.GetMyGameFriendsFromLine( func1, func2, display, start );
	}

	public void GetLGGameFriends()
	{
		if( g_isWorking )
		{
			Debug.LogError( "Already started getting all game friends~!" );
			return;
		}

		socialGameFriends.Clear();
		g_isCompleteDownload = false;
		g_isWorking = true;
		g_startIndex = 1;
		StartCoroutine( _GetLGGameFriends() );
	}

	private IEnumerator _GetLGGameFriends()
	{
		while( !g_isCompleteDownload && g_isWorking )
		{
			if( g_isDownloading )
			{
				yield return null;
			}
			else
			{
				g_isDownloading = true;
				GetLGGameFriends( g_startIndex, g_displaySize, OnCompleteGetLGGameFriends, OnErrorGetLGGameFriends );
				g_startIndex += g_displaySize;
			}
		}
		g_isWorking = false;
	}

	private void OnCompleteGetLGGameFriends( JSONNode resultNode )
	{
		Debug.Log( "OnCompleteGetLGGameFriends" );
		if( resultNode == null )
		{
			g_isWorking = false;
			g_isCompleteDownload = true;
			g_isDownloading = false;
			Debug.Log( "resultNode is null~~~~~!" );
			return;
		}

		JSONArray result = (JSONArray)resultNode[ "userList" ];
		int start = int.Parse( resultNode[ "start" ] );
		int display = int.Parse( resultNode[ "display" ] );
		int total = int.Parse( resultNode[ "total" ] );
		int count = int.Parse( resultNode[ "count" ] );

		Debug.Log( "start:[" + start + "]" );
		Debug.Log( "display:[" + display + "]" );
		Debug.Log( "total:[" + total + "]" );
		if( result != null )
		{
			Debug.Log( "count:[" + result.Count + "]" );

			if( result.Count > 0 )
			{
				foreach( JSONNode node in result )
				{
					Debug.Log( "[" + node[ "displayName" ] + "][mid:" + node[ "mid" ] + "][pictureUrl:" + node[ "pictureUrl" ] + "]" );
					if( socialGameFriends.ContainsKey( node[ "mid" ] ) )
					{
						socialGameFriends[ node[ "mid" ] ].PictureUrl = node[ "pictureUrl" ];
						socialGameFriends[ node[ "mid" ] ].DisplayName = node[ "displayName" ];
					}
					else
					{
						socialGameFriends.Add( node[ "mid" ], new SocialFriend( node[ "mid" ], node[ "pictureUrl" ], node[ "displayName" ] ) );
					}
				}
			}

			if( result.Count == 0 || ( start + display > total ) )
			{
				g_isCompleteDownload = true;
			}
		}
		else
		{
			g_isCompleteDownload = true;
		}

		g_isDownloading = false;
	}

	private void OnErrorGetLGGameFriends( int status )
	{
		Debug.Log( "OnErrorGetLGGameFriends:[" + status + "]" );
		g_isDownloading = false;
		g_isWorking = false;
		if( SceneChanger.currentScene == "Friend" || SceneChanger.currentScene == "battlePlacement" )
		{
			//스킵.
			g_isCompleteDownload = true;
			SceneManager sceneManager = FindObjectOfType<SceneManager>();
			if( sceneManager )
			{
				sceneManager.FadeIn();
			}
		}

		LGExtension.Instance.VerifyLineAuth( VerifyComplete );

	}

	void VerifyComplete()
	{
		Popup popup = Popup.Show( DataString.Get("LINE_FRIEND_LOST_CONNECTION") );
		popup.clickOk = () => {
			GameInfo.Instance.RestartGame();
		};
	}
	/**********************************
	 * 랭킹 보드
	**********************************/
	private void GetLGRanking( int start, int count )
	{
		Debug.Log( "[Ranking] GetLGRanking - start[" + start + "], count[" + count + "]" );
		UserInfo user = GameInfo.Instance.mUserInfo;
		LitJson.JsonWriter jw = new LitJson.JsonWriter( );
		
		jw.WriteObjectStart( );
		jw.WritePropertyName( "cmd" );	jw.Write( 50380 );
		jw.WritePropertyName( "kakao_id" );		jw.Write( user.mKakaoId );
		jw.WritePropertyName( "user_no" );		jw.Write( user.mUserNo );
		jw.WritePropertyName( "session" );      jw.Write( user.mSession );
		jw.WritePropertyName("token");			jw.Write( LGExtensionConst.AccessToken );
		jw.WritePropertyName("start");			jw.Write( startIndex );				// start_index (랭킹 표시 시작 index 미지정 시 1) Numeric
		jw.WritePropertyName("count");			jw.Write( displaySize );			// count ( 랭킹 표시 개수 미지정 시  ) Numeric
		jw.WritePropertyName("country_code");	jw.Write( LGExtension.countryCode);
		jw.WritePropertyName("language");       jw.Write(LGExtension.languageCode );
		jw.WriteObjectEnd( );
		
		Connector.Instance.Query( jw.ToString(), gameObject, "LGRankingResult" );
	}

	private void LGRankingResult(Result result)
	{
		int status = (int)result.output["status"];
		Debug.Log( "[Ranking] LGRankingResult [" + status + "]" );
		if ( status == 200 ) // 성공적으로 목록을 가져왔다.
		{
			LitJson.JsonData jsonList = result.output[ "data" ][ "score_list" ];
			
			Debug.Log("[Ranking] list.Count [" + jsonList.Count + "]");
			
			for(int i = 0; i < jsonList.Count; i++)
			{
				string friendKakaoId = (string)jsonList[i]["mid"];
				if( GameInfo.Instance.mUserInfo.mKakaoId.CompareTo( friendKakaoId ) == 0 )
				{
					Debug.Log( "[" + friendKakaoId +"] is oneself~!!!!!" );
				}
				else
				{
					if( socialGameFriends.ContainsKey( friendKakaoId ) )
					{
						int score = (int)jsonList[i]["score"];
						Debug.Log( "mid:[" + friendKakaoId +"], score:[" + score + "]" );
						if( !rankingList.ContainsKey( score ) )
						{
							rankingList.Add( score, new List<string>( new string[]{ friendKakaoId } ) );
						}
						else
						{
							if( rankingList[ score ].Count < MAX_PLAYER_GET_RANK && !rankingList[ score ].Contains( friendKakaoId ) )
							{
								rankingList[ score ].Add( friendKakaoId );
							}
						}
					}
					else
					{
						Debug.Log( "[" + friendKakaoId +"] is not a game friend~!!!!!" );
						foreach( KeyValuePair<string, SocialFriend> pair in socialGameFriends )
						{
							Debug.Log( "[" + pair.Key + "]" );
						}
					}
				}
			}

			//다운로드 완료 여부
			if( jsonList.Count == 0 || jsonList.Count < displaySize )
			{
				Debug.Log( "[Ranking] finish~~~~~~~~~~~~~~~~!!!!" );
				isCompleteDownload = true;
			}
		}
		else
		{
			isWorking = false;
			OnFailRankingList( 1 );
		}

		isDownloading = false;
	}

	void InitRankingList()
	{
		startIndex = 1;
		displaySize = 50;
		isCompleteDownload = false;
		isDownloading = false;
		rankingList.Clear();
	}
	public void GetRankingList( OnRankingListDelegate successFunc, OnFailRankingListDelegate failFunc )
	{
		Debug.Log( "[Ranking] GetRankingList" );

		onRankingList = successFunc;
		onFailRankingList = failFunc;

		StartCoroutine( _GetRankingList() );
	}

	IEnumerator _GetRankingList()
	{
		while( isWorking )
		{
			yield return null;
		}
		InitRankingList();
		isWorking = true;
		while( !isCompleteDownload && isWorking )
		{
			if( isDownloading )
			{
				yield return null;
			}
			else
			{
				isDownloading = true;
				GetLGRanking( startIndex, displaySize  );
				startIndex += displaySize;
			}
		}

		Debug.Log( "[Ranking] isCompleteDownload:" + isCompleteDownload + ", isDownloading:" + isDownloading );
		if( isCompleteDownload && !isDownloading )
		{
			if( onRankingList != null )
			{
				onRankingList( rankingList );
			}
			else
			{
				Debug.LogError( "onRankingList is null!!!!!" );
			}
		}
		isWorking = false;
	}

	private void OnGetRankingList( JSONNode resultNode )
	{
		Debug.Log( "[Ranking] OnGetRankingList" );
		if( resultNode != null )
		{
			JSONArray result = (JSONArray)resultNode;
			Debug.Log( "[Ranking] count:[" + result.Count + "]" );

			foreach( JSONNode node in result )
			{
				Debug.Log( "[Ranking] [mid:" + node[ "mid" ] + "][score:" + node["score"] + "]" );
				string kakaoId = node[ "mid" ];
				if( GameInfo.Instance.mUserInfo.mKakaoId.CompareTo( kakaoId ) == 0 )
				{
					//본인은 겟또~
				}
				else
				{
					if( !socialGameFriends.ContainsKey( kakaoId ) )
					{
						continue;
					}

					int score = (int)System.Convert.ToSingle( (string)node["score"] );
					if( !rankingList.ContainsKey( score ) )
					{
						rankingList.Add( score, new List<string>( new string[]{ kakaoId } ) );
					}
					else
					{
						if( rankingList[ score ].Count < MAX_PLAYER_GET_RANK && !rankingList[ score ].Contains( kakaoId ) )
						{
							rankingList[ score ].Add( kakaoId );
						}
					}
				}
			}

			//다운로드 완료 여부
			if( result.Count == 0 || result.Count < displaySize )
			{
				Debug.Log( "[Ranking] finish~~~~~~~~~~~~~~~~!!!!" );
				isCompleteDownload = true;
			}
		}
		else
		{
			isCompleteDownload = true;
		}

		isDownloading = false;
	}

	private void OnFailRankingList( int status )
	{
		Debug.Log( "[Ranking] OnFailRankingList[" + status + "]" );

		if( onFailRankingList != null )
		{
			onFailRankingList( status );
		}
	}

	/**********************************
	 * 최대 스테이지 기록 설정
	**********************************/
	public void SetMyRecord( string stageNumber )
	{
	}

	private void OnSetMyRecord()
	{
		Debug.Log( "[Ranking] OnSetMyRecord" );
	}

	private void OnFailSetMyRecord( int status )
	{
		Debug.LogError( "[Ranking] OnFailSetMyRecord[" + status + "]" );
	}

	public int GetFieldUserCount( string stageNumber )
	{
		try
		{
			int stageNo = int.Parse( stageNumber );
			if( rankingList.ContainsKey( stageNo ) )
			{
				return rankingList[ stageNo ].Count;
			}
		}
		catch( Exception e )
		{
			Debug.LogError( "It seems that field number is not numeric type[" + stageNumber + "] [" + e.ToString() + "]");
		}
		return 0;
	}
	
	public int GetFieldUserCount( List<string> stageNumbers )
	{
		int userCount = 0;
		try
		{
			int stageNo = 0;
			foreach( string stageNumber in stageNumbers )
			{
				stageNo = int.Parse( stageNumber );
				if( rankingList.ContainsKey( stageNo ) )
				{
					userCount += rankingList[ stageNo ].Count;
				}
			}
		}
		catch( Exception e )
		{
			Debug.LogError( "It seems that there is a not numeric type in the fieldNumbers list...[" + e.ToString() + "]");
		}
		return userCount;
	}

	public Dictionary<int, int> GetWorldUserCount( int worldNumber )
	{
		Dictionary<int, int> mapUserCount = new Dictionary<int, int>();

		int userCountPerMap = 0;
		Dictionary<int, List<DataFormStage>> stages = GameData.Instance.GetStagesByEachField( worldNumber );
		foreach( KeyValuePair<int, List<DataFormStage>> pair in stages )
		{
			userCountPerMap = 0;
			foreach( DataFormStage stage in pair.Value )
			{
				if( rankingList.ContainsKey( stage.stageNo ) )
				{
					userCountPerMap += rankingList[ stage.stageNo ].Count;
				}
			}
			if( userCountPerMap > 0 )
			{
				mapUserCount.Add( pair.Key, userCountPerMap );
			}
		}

		return mapUserCount;
	}


	public void InitSocialFriend()
	{
		socialFriends.Clear();
		InitLGGameFrinds();
		InitRankingList();
		InitInvite();
	}
}
