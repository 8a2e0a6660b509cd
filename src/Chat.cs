/*
 * Drives an in-game chat panel that exchanges JSON requests with a chat server through
 * ChatConnector and renders the replies into two NGUI grids and one top-line label. OnConnect
 * sends a CONNECT request, and its ResultConnect callback stores the channel, the session and two
 * sequence cursors. After that, Update polls UPDATE every _CHAT_UPDATE_TIME seconds for the joined
 * channel and for the notify channel, and each Result* callback advances its cursor and appends
 * what came back. Every incoming line is kept in a capped history list but drawn only when the
 * active tab shows that kind of message, so switching tabs can redraw the main grid from history.
 * Tab state, channel number and isConnected are shared by all these paths, and sending or polling
 * does nothing until a CONNECT request has succeeded in ResultConnect.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class Chat : MonoBehaviour
{
	/// <summary>
	/// Seconds of frame time accumulated since the last poll in Update; reset to zero each time a
	/// poll fires.
	/// </summary>
	private float mTime = 0;

	/// <summary>
	/// Session string returned by ResultConnect and sent back with every SEND and UPDATE request.
	/// </summary>
	private string mChatSession;

	/// <summary>
	/// Currently joined channel; 0 until the first successful connect, and OnConnect(int) refuses
	/// to connect again to the same value.
	/// </summary>
	private int mChannelNo;
	/// <summary>
	/// Cursor for the joined channel, sent as "score" and replaced by the "score" in each
	/// successful send or update reply.
	/// </summary>
	private int mChatSeq;
	/// <summary>
	/// Same kind of cursor for the notify channel, set on connect and by ResultUpdateNotify.
	/// </summary>
	private int mNotifySeq;

	/// <summary>
	/// Caps the notify grid at this many labels; Update and ResultConnect also reuse it as the send
	/// cooldown added to lastSendDT.
	/// </summary>
	private const int MAX_NOTIFY = 10;
	/// <summary>
	/// Caps the main chat grid and each of the three history lists.
	/// </summary>
	private const int MAX_MESSAGE = 50;

	/// <summary>
	/// Channel -1 is polled for notifications and 10000000 is the advert channel. Channels above
	/// 10000 are treated as guild channels, while only those below it are saved to PlayerPrefs or
	/// shown in the channel input.
	/// </summary>
	private const int mNotifyChannelNo = -1;
	private const int mAdvertChannelNo = 10000000;
	private const int mGuildChannelNo = 10000;

    /// <summary>
    /// Poll interval in seconds, compared against mTime; from outside it can only be written
    /// through CHAT_UPDATE_TIME.
    /// </summary>
    private int _CHAT_UPDATE_TIME = 5;
    public int CHAT_UPDATE_TIME
    {
        set { _CHAT_UPDATE_TIME = value; }
    }

	/// <summary>
	/// Command codes written as the "cmd" field of each request; UPDATE serves both the chat poll
	/// and the notify poll.
	/// </summary>
	private enum ChatCmd
	{
		CONNECT = 10500,
		SEND = 10000,
		UPDATE = 10300
	}

	/// <summary>
	/// One chat history entry; nick stays null for system lines added through AddChatMessage(msg,
	/// clr), and FillChatMessage uses that to pick the replay overload.
	/// </summary>
	private class ChatMessage
	{
		public string nick;
		public string msg;
		public Color clr = Color.white;
	}

	/// <summary>
	/// One notify or alarm history entry, replayed through ChatAppend(type, target, msg).
	/// </summary>
	private class NotiMessage
	{
		public int type;
		public string target;
		public string msg;
	}

	public UIInput mInputChannel;
	public UIInput mInputMessage;
	public UIGrid mOutput;
    public UIGrid mNotiOutput;
	public UIFont mFont;
	public UIDraggablePanel mDrag;
    public GameObject btnGuildChannel;

    /// <summary>
    /// Callback signature for OnTopMessage, raised by SetTopMessage with the same name and text it
    /// shows.
    /// </summary>
    public delegate void displayTopMessage(string name, string msg);	
	
    public Transform lastPos;
    private UILabel _chatOutput;
    public displayTopMessage OnTopMessage;
	
	/// <summary>
	/// Finds the top-line label by object name; when no such object exists, _chatOutput is left
	/// unchanged.
	/// </summary>
	public void FindChatOutput()
	{
        GameObject go = GameObject.Find("chat_Label");
        if (go == null)
        {
            return;
        }

        _chatOutput = go.GetComponent<UILabel>();
	}

	/// <summary>
	/// Orange is used for alarm types other than 200 and 201, defaultColor for other players' lines
	/// and defaultMyColor for the player's own.
	/// </summary>
	Color colorOrange = new Color(240.0f / 255.0f, 148.0f / 255.0f, 41.0f / 255.0f); 
	Color defaultColor = new Color(214.0f / 255.0f,233.0f / 255.0f,238.0f / 255.0f);
	Color defaultMyColor = new Color(53.0f / 255.0f, 255.0f / 255.0f, 199.0f / 255.0f);

	/// <summary>
	/// Shows the newest line in the single top label, colored by whether name matches the player's
	/// nick. An empty name shows msg without the "name:" prefix, which is how connection status
	/// lines appear.
	/// </summary>
	void SetTopMessage(string name, string msg)
	{
		if ( name == GameInfo.Instance.mUserInfo.mNick )
		{
			_chatOutput.color = defaultMyColor;
		}
		else
		{
			_chatOutput.color = defaultColor;
		}
		
		if ( name != string.Empty )
		{
			_chatOutput.text = name+":"+msg;
		}
		else
		{
			_chatOutput.text = msg;
		}

        // Subscribers receive the raw name and msg, not the combined label text.
        if (OnTopMessage != null)
            OnTopMessage(name, msg);
	}
	
	/// <summary>
	/// Type 100 is drawn red with the NOTIFY_TAG prefix and every other type yellow with ALARM_TAG;
	/// the caller passes msg2 when it is present.
	/// </summary>
	void SetTopNotify(int type, string msg)
	{
		if ( type == 100 )
		{
			_chatOutput.color = Color.red;
			_chatOutput.text = DataString.Get("NOTIFY_TAG") + msg;
		}
		else
		{
			_chatOutput.color = Color.yellow;
			_chatOutput.text = DataString.Get("ALARM_TAG") + msg;
		}
	}

	/// <summary>
	/// Removes the oldest (first) grid children until fewer than MAX_MESSAGE remain, so the label
	/// added next brings the count to at most 50. Detaching each child first makes childCount drop
	/// at once, which the while loop depends on to stop.
	/// </summary>
	void UpdateChatOutput()
	{
		while ( mOutput.transform.childCount >= MAX_MESSAGE )
		{
			Transform t = mOutput.transform.GetChild(0);
			if ( t )
			{
				t.parent = null;
				DestroyImmediate(t.gameObject);
				// Moves the draggable panel by minus one cell height to offset the row taken off
				// the top.
				mDrag.MoveRelative(new Vector3(0f, -mOutput.cellHeight, 0f));
			}
		}
	}

	/// <summary>
	/// Same trimming for the notify grid at MAX_NOTIFY (10), without any panel shift.
	/// </summary>
	void UpdateNotifyOutput()
	{
		while ( mNotiOutput.transform.childCount >= MAX_NOTIFY )
		{
			Transform t = mNotiOutput.transform.GetChild(0);
			if ( t )
			{
				t.parent = null;
				DestroyImmediate(t.gameObject);
			}
		}
	}

	/// <summary>
	/// Picks defaultMyColor for the player's own nick and defaultColor otherwise, then delegates to
	/// the colored overload.
	/// </summary>
	void ChatAppend(string name, string msg)
	{
        if (name == GameInfo.Instance.mUserInfo.mNick)
        {
            ChatAppend(name, msg, defaultMyColor);
        }
        else
        {
            ChatAppend(name, msg, defaultColor);
        }
	}

	/// <summary>
	/// Appends one "name : msg" line to the main grid. follow decides whether the grid's UITargetTo
	/// is pointed at the new label: always for the player's own lines or an empty grid, otherwise
	/// only when the current last label sits within 15 units of lastPos.
	/// </summary>
	public void ChatAppend(string name, string msg, Color clr)
	{
		bool follow = false;
		if(name == GameInfo.Instance.mUserInfo.mNick || clr == defaultMyColor)
		{
			follow = true;
		}
		else if ( mOutput.transform.childCount > 0 )
		{
			Transform t = mOutput.transform.GetChild(mOutput.transform.childCount - 1);
	
			// Compares the last label's y with lastPos converted into the grid's local space. For
			// example, a last label at -700 and lastPos at -690 give an absolute diff of 10, which
			// is under 15, so the view follows; a last label at -400 does not.
			float diff = t.localPosition.y - mOutput.transform.InverseTransformPoint(lastPos.position).y;
			if ( Mathf.Abs(diff) < 15f )
			{
				follow = true;
			}
		}
		else
		{
			follow = true;
		}
		
		// Trimming comes before adding so the grid never holds more than MAX_MESSAGE labels.
		UpdateChatOutput();
		
		UILabel newLabel = NGUITools.AddWidget<UILabel>(mOutput.gameObject);
		
		// With supportEncoding off, user text is not read as NGUI color markup; each line is
		// limited to one line at width 820.
		newLabel.supportEncoding = false;
		newLabel.maxLineCount = 1;
		newLabel.lineWidth = 820;
		newLabel.text = GameInfo.GetVaildString(name + " : " + msg);
		newLabel.color = clr;
		newLabel.font = mFont;
		
		// Uses the same 22-unit scale, top-left pivot, drag component and collider as every other
		// line built here, so each label can be dragged to scroll the panel and is laid out alike
		// by Reposition.
		newLabel.transform.localScale = new Vector3(22f, 22f, 0f);
		newLabel.pivot = UIWidget.Pivot.TopLeft;
			
		newLabel.gameObject.AddComponent<UIDragPanelContents>();
		NGUITools.AddWidgetCollider(newLabel.gameObject);
		
		// Re-lays out the grid after the new child is added and before the follow target is set.
		mOutput.Reposition();
		
		if(follow == true)
		{
			UITargetTo followTarget = mOutput.gameObject.GetComponent<UITargetTo>();
			followTarget.targetObject = newLabel.gameObject;
		}
	}

	/// <summary>
	/// Adds a notification line to the small notify grid. Type 100 gets NOTIFY_TAG, red and a
	/// PopupInfo popup; type 200 is yellow, 201 green and any other orange, all with ALARM_TAG.
	/// Unlike the chat overloads, it always retargets UITargetTo to the new label.
	/// </summary>
	void NotifyAppend(int type, string target, string msg)
	{
		UpdateNotifyOutput();
		
		UILabel newLabel = NGUITools.AddWidget<UILabel>(mNotiOutput.gameObject);
		if ( type == 100 )
		{
			newLabel.text = DataString.Get("NOTIFY_TAG") + msg;
			newLabel.color = Color.red;
			PopupInfo.Show(newLabel.text);
		}
		else
		{
			newLabel.text = DataString.Get("ALARM_TAG") + msg;
			if ( type == 200 )
			{
				newLabel.color = Color.yellow;
			}
			else if ( type == 201 )
			{
				newLabel.color = Color.green;
			}
			else
			{
				newLabel.color = colorOrange;
			}
		}
		
		newLabel.font = mFont;
		
		newLabel.transform.localScale = new Vector3(22f, 22f, 0f);
		newLabel.pivot = UIWidget.Pivot.TopLeft;
			
		newLabel.gameObject.AddComponent<UIDragPanelContents>();
		NGUITools.AddWidgetCollider(newLabel.gameObject);
		
		mNotiOutput.Reposition();
			
		UITargetTo t = mNotiOutput.gameObject.GetComponent<UITargetTo>();
		t.targetObject = newLabel.gameObject;
	}
	
	/// <summary>
	/// Plain colored status line for the notify grid, used for notify poll errors and the reconnect
	/// notice.
	/// </summary>
	void NotifyAppend(string msg, Color clr)
	{
		UpdateNotifyOutput();
		
		UILabel newLabel = NGUITools.AddWidget<UILabel>(mNotiOutput.gameObject);
		
		newLabel.supportEncoding = false;
		newLabel.text = msg;
		newLabel.color = clr;
		
		newLabel.font = mFont;
		
		newLabel.transform.localScale = new Vector3(22f, 22f, 0f);
		newLabel.pivot = UIWidget.Pivot.TopLeft;
			
		newLabel.gameObject.AddComponent<UIDragPanelContents>();
		NGUITools.AddWidgetCollider(newLabel.gameObject);
		
		mNotiOutput.Reposition();
			
		UITargetTo t = mNotiOutput.gameObject.GetComponent<UITargetTo>();
		t.targetObject = newLabel.gameObject;
	}
	
	/// <summary>
	/// Applies the same tag and color rules as NotifyAppend(type, ...), but draws into the main
	/// grid without a popup; used by the notify and alarm tabs and their history replay.
	/// </summary>
	void ChatAppend(int type, string target, string msg)
	{
		UpdateChatOutput();
		
		UILabel newLabel = NGUITools.AddWidget<UILabel>(mOutput.gameObject);
		if ( type == 100 )
		{
			newLabel.text = DataString.Get("NOTIFY_TAG") + msg;
			newLabel.color = Color.red;
		}
		else
		{
			newLabel.text = DataString.Get("ALARM_TAG") + msg;
			if ( type == 200 )
			{
				newLabel.color = Color.yellow;
			}
			else if ( type == 201 )
			{
				newLabel.color = Color.green;
			}
			else
			{
				newLabel.color = colorOrange;
			}
		}
		
		newLabel.font = mFont;
		
		newLabel.transform.localScale = new Vector3(22f, 22f, 0f);
		newLabel.pivot = UIWidget.Pivot.TopLeft;
			
		newLabel.gameObject.AddComponent<UIDragPanelContents>();
		NGUITools.AddWidgetCollider(newLabel.gameObject);
		
		mOutput.Reposition();
			
		UITargetTo t = mOutput.gameObject.GetComponent<UITargetTo>();
		t.targetObject = newLabel.gameObject;
	}
	
	/// <summary>
	/// Plain colored line in the main grid with no name prefix, used for status and error messages
	/// and for replaying system lines from history.
	/// </summary>
	void ChatAppend(string msg, Color clr)
	{
		UpdateChatOutput();
		
		UILabel newLabel = NGUITools.AddWidget<UILabel>(mOutput.gameObject);
		
		newLabel.supportEncoding = false;
		newLabel.text = msg;
		newLabel.color = clr;
		
		newLabel.font = mFont;
		
		newLabel.transform.localScale = new Vector3(22f, 22f, 0f);
		newLabel.pivot = UIWidget.Pivot.TopLeft;
			
		newLabel.gameObject.AddComponent<UIDragPanelContents>();
		NGUITools.AddWidgetCollider(newLabel.gameObject);
		
		mOutput.Reposition();
			
		UITargetTo t = mOutput.gameObject.GetComponent<UITargetTo>();
		t.targetObject = newLabel.gameObject;
	}

	/// <summary>
	/// Starts on the last saved channel; GetInt returns 0 for an unset key, which falls back to
	/// channel 1. Both buttons stay disabled until a connect request succeeds.
	/// </summary>
	void Start () 
	{
		mChannelNo = 0;
        int lastCh = PlayerPrefs.GetInt(PlayerPrefsString.GetLastChatCh());
        if (lastCh == 0)
        {
            lastCh = 1;
        }
    	mInputChannel.text = lastCh.ToString();
        
        sendBtn.isEnabled = false;
        channelBtn.isEnabled = false;

        // Passing null selects the saved-channel path in OnConnect(GameObject).
        OnConnect(null);

		// Clearing comes before UpdateChatState, which then redraws from history because
		// _oldTabState is still 0 (TAB_NOTIFY).
		ClearChatOutput();
		ClearNotiOutput();

		// TAB_CONNECT equals TAB_GENERAL, so the general tab is selected.
		_tabState = (int)TapState.TAB_CONNECT;
		UpdateTabState();
		UpdateChatState();
	}

	/// <summary>
	/// Nothing happens until ResultConnect sets isConnected. After that, Update polls on a timer,
	/// manages the send cooldown and handles Escape while the panel is open.
	/// </summary>
	void Update()
	{
		if ( !isConnected )
		{
			return;
		}

		mTime += Time.deltaTime;
		// With the default interval of 5, polls fire once mTime reaches 5 seconds of frame time,
		// and the counter then restarts at 0.
		if ( mTime >= _CHAT_UPDATE_TIME )
		{
			mTime = 0f;
			OnUpdateMessage();
			// The notify channel is not polled while the current scene is "MerShop".
			if ( SceneChanger.currentScene != "MerShop" )
			{
				OnUpdateNotify();
			}
		}

		// Re-enables sending once the current Unix time is more than MAX_NOTIFY (10) past
		// lastSendDT, but only on tabs that accept input.
		if ( !sendBtn.isEnabled && lastSendDT + MAX_NOTIFY < GameInfo.Instance.GetCurrentUnixTime() )
		{
			if (_tabState == (int)TapState.TAB_ADVERT || _tabState == (int)TapState.TAB_GENERAL || _tabState == (int)TapState.TAB_GUILD)
			{
				sendBtn.isEnabled = true;
			}
		}

		// The panel counts as open only at exactly this local position; OnClose moves it away.
		Vector3 openPos = new Vector3(0f, 0f, -40f);
		if ( gameObject.transform.localPosition == openPos )
		{
			ScreenLock.PushPopupStack(this);
			// Escape closes the panel only when the input is empty; with text, it just clears the
			// input, so a second press closes.
			if ( mInputMessage.text.Length <= 0 && Input.GetKeyUp(KeyCode.Escape) )
			{
				mInputMessage.text = string.Empty;
				OnClose();
			}
			else if ( mInputMessage.text.Length > 0 && Input.GetKeyUp(KeyCode.Escape) )
			{
				mInputMessage.text = string.Empty;
			}
		}
	}

	void connectorError(string err)
	{
	}
	
	/// <summary>
	/// Runs after a CONNECT request gets no response. The first three failures wait 5 seconds and
	/// retry retryChannelNo; the fourth gives up, shows CHAT_CANT_CONNECT2 and re-enables the
	/// channel button. ResultConnect resets the count on any reply.
	/// </summary>
	System.Collections.IEnumerator RetryConnect()
	{
		retryConnectCnt++;

		if ( retryConnectCnt > 3 )
		{
			ChatAppend(DataString.Get("CHAT_CANT_CONNECT2"), Color.red);
			channelBtn.isEnabled = true;
			yield break;
		}
		yield return new WaitForSeconds(5f);
		
		OnConnect(retryChannelNo);
	}
	
	/// <summary>
	/// Moves the panel to x = 2147483647, which puts it off screen and stops Update's open-position
	/// check from matching.
	/// </summary>
	void OnClose()
	{
		GameInfo.Instance.PressedEscapeKey();
		this.transform.localPosition = new Vector3(2147483647f, 0f, 0f);
	}
	
	/// <summary>
	/// Sends the input text, filtered by DataBadWord, to the current channel along with the session
	/// and chat cursor. The send button is disabled and lastSendDT stamped before the request goes
	/// out, which starts the cooldown that Update checks.
	/// </summary>
	void OnSendMessage()
	{
		if ( !isConnected )
		{
			return;
		}
		
		if ( mInputMessage.text.Length <= 0 )
		{
			return;
		}
		
		sendBtn.isEnabled = false;
		lastSendDT = GameInfo.Instance.GetCurrentUnixTime();
		
		System.Text.StringBuilder json = new System.Text.StringBuilder();
		JsonWriter js = new JsonWriter(json);
		js.WriteObjectStart();
		{
			js.WritePropertyName("cmd");
			js.Write((int)ChatCmd.SEND);
			
			js.WritePropertyName("user_no");
			js.Write(GameInfo.Instance.mUserInfo.mUserNo);
			
			js.WritePropertyName("session");
			js.Write(mChatSession);
			
			js.WritePropertyName("channel");
			js.Write(mChannelNo);
			
			js.WritePropertyName("score");
			js.Write(mChatSeq);
			
			js.WritePropertyName("name");
			js.Write(GameInfo.Instance.mUserInfo.mNick);
			
			js.WritePropertyName("msg");
			// 20140626 금칙어 필터링 적용
			js.Write(DataBadWord.GetFilteredString(mInputMessage.text));
		}
		js.WriteObjectEnd();
		
		StartCoroutine(ChatConnector.Instance.Query(json.ToString(), this.gameObject, "ResultSendMessage" ));
	}
	
	/// <summary>
	/// obj is non-null when the call comes from the channel button, in which case the typed channel
	/// is used; text that does not parse leaves ch at 0, which OnConnect(int) rejects. Otherwise
	/// the saved channel is used, with 0 falling back to 1.
	/// </summary>
	void OnConnect(GameObject obj)
	{
        int ch = 1;
        if (obj != null)
        {
            int.TryParse(mInputChannel.text, out ch);
        }
        else
        {
            ch = PlayerPrefs.GetInt(PlayerPrefsString.GetLastChatCh());
            if (ch == 0)
            {
                ch = 1;
            }
        }
        // Only channels below mGuildChannelNo are saved, so guild and advert channels never become
        // the startup channel.
        if (OnConnect(ch)==true)
        {
            if ( ch < mGuildChannelNo )
            {
                PlayerPrefs.SetInt(PlayerPrefsString.GetLastChatCh(), ch);
            }
        }
	}

	/// <summary>
	/// Reconnects to channelNo after the send path got status 700. It writes the channel into the
	/// input and saves it the same way OnConnect(GameObject) does.
	/// </summary>
	void OnExpireReConnect(int channelNo)
	{
        Debug.Log("OnExpireReConnect ch:" + channelNo + " mCh:" + mChannelNo);

		mInputChannel.text = channelNo.ToString();
		if(OnConnect(channelNo)==true)
        {
            if ( channelNo < mGuildChannelNo )
            {
                PlayerPrefs.SetInt(PlayerPrefsString.GetLastChatCh(), channelNo);
            }
        }
	}

    /// <summary>
    /// Switches to the guild tab on behalf of a caller outside this class, returning false when
    /// there is no guild. Unlike OnSelectTab, it does not check guild.status.
    /// </summary>
    public bool OnConnectGuildCh()
    {
        GuildInfo info = GameInfo.Instance.mUserInfo.mGuild;
        if (info == null)
        {
            return false;
        }

        _tabState = (int)TapState.TAB_GUILD;
        UpdateTabState();
        UpdateChatState();

        return true;
    }
    	
	/// <summary>
	/// Posts status lines, then rejects a channel that equals the current one or is not positive.
	/// Otherwise it records the channel for RetryConnect, disables both buttons and clears
	/// isConnected, which stops polling and sending until ResultConnect. A return of true only
	/// means the request was started.
	/// </summary>
	bool OnConnect(int channelNo)
	{
        Debug.Log("OnConnect ch:" + channelNo + " mCh:" + mChannelNo);
        ChatAppend(DataString.Get("CHAT_CONNECT_TRY"), Color.white);
		SetTopMessage( string.Empty, DataString.Get("CHAT_CONNECT_TRY") );
		if(mChannelNo == channelNo || channelNo <= 0)
		{
			ChatAppend(DataString.Get("CHAT_CANT_CHANGE_CH"), Color.red);
			return false;
		}
		
		Debug.Log("OnConnect Send Query !! channelNo:" + channelNo);
		retryChannelNo = channelNo;
		
		sendBtn.isEnabled = false;
		channelBtn.isEnabled = false;
		
		isConnected = false;

		System.Text.StringBuilder json = new System.Text.StringBuilder();
		JsonWriter js = new JsonWriter(json);
		js.WriteObjectStart();
		{
			js.WritePropertyName("cmd");
			js.Write((int)ChatCmd.CONNECT);
			
			js.WritePropertyName("user_no");
			js.Write(GameInfo.Instance.mUserInfo.mUserNo);
			
			js.WritePropertyName("channel");
			js.Write(channelNo);
		}
		js.WriteObjectEnd();
		
		StartCoroutine(ChatConnector.Instance.Query(json.ToString(), this.gameObject, "ResultConnect"));

		return true;
	}
	
	/// <summary>
	/// Polls the joined channel from the stored chat cursor, and ResultUpdateMessage handles the
	/// reply; it is public so it can be triggered outside the Update timer.
	/// </summary>
	public void OnUpdateMessage()
	{
		if ( !isConnected )
		{
			return;
		}
		
		System.Text.StringBuilder json = new System.Text.StringBuilder();
		JsonWriter js = new JsonWriter(json);
		js.WriteObjectStart();
		{
			js.WritePropertyName("cmd");
			js.Write((int)ChatCmd.UPDATE);
			
			js.WritePropertyName("user_no");
			js.Write(GameInfo.Instance.mUserInfo.mUserNo);
			
			js.WritePropertyName("session");
			js.Write(mChatSession);
			
			js.WritePropertyName("channel");
			js.Write(mChannelNo);
			
			js.WritePropertyName("score");
			js.Write(mChatSeq);
		}
		js.WriteObjectEnd();
		
		StartCoroutine(ChatConnector.Instance.Query(json.ToString(), this.gameObject, "ResultUpdateMessage"));
	}
	
	/// <summary>
	/// Polls the fixed notify channel (-1) using its own cursor, mNotifySeq.
	/// </summary>
	void OnUpdateNotify()
	{
		if ( !isConnected )
		{
			return;
		}
		
		System.Text.StringBuilder json = new System.Text.StringBuilder();
		JsonWriter js = new JsonWriter(json);
		js.WriteObjectStart();
		{
			js.WritePropertyName("cmd");
			js.Write((int)ChatCmd.UPDATE);
			
			js.WritePropertyName("user_no");
			js.Write(GameInfo.Instance.mUserInfo.mUserNo);
			
			js.WritePropertyName("session");
			js.Write(mChatSession);
			
			js.WritePropertyName("channel");
			js.Write(mNotifyChannelNo);
			
			js.WritePropertyName("score");
			js.Write(mNotifySeq);
		}
		js.WriteObjectEnd();
		
		StartCoroutine(ChatConnector.Instance.Query(json.ToString(), this.gameObject, "ResultUpdateNotify"));
	}
	
#region CallBack procedures
	
	/// <summary>
	/// A negative responseTime is treated as no response. Status 200 clears the input, takes the
	/// new chat cursor, stores each returned message, shows it when a chat tab is active and puts
	/// the last one in the top line. Status 403 shows CHAT_BLOCKED with the time left until due_to.
	/// </summary>
	void ResultSendMessage(Result res)
	{
		if ( res.responseTime < 0 )
		{
			ChatAppend(DataString.Get("CHAT_CANT_SEND"), Color.red);
		}
		else
		{
			int status = (int)res.output["status"];
			switch(status)
			{
			case 200:
				{
					mInputMessage.text = string.Empty;
					mChatSeq = (int)res.output["data"]["score"];
					IList messages = res.output["data"]["msgs"];
					if(messages.Count > 0)
					{
						for(int i = 0; i < messages.Count; i++)
						{
							LitJson.JsonData message = (LitJson.JsonData)messages[i];
							
							AddChatMessage((string)message["name"], (string)message["msg"]);
							if (_tabState == (int)TapState.TAB_ADVERT || _tabState == (int)TapState.TAB_GENERAL || _tabState == (int)TapState.TAB_GUILD)
							{
								ChatAppend((string)message["name"], (string)message["msg"]);
							}
								
							if(i == messages.Count - 1)
							{
								SetTopMessage((string)message["name"], (string)message["msg"]);
							}
						}
					}
				}
				break;
			case 403:
				{
					int dueTo = (int)res.output["data"]["due_to"];
					string stringRestTime = UIUtil.GetTimeStringMiddle(dueTo - GameInfo.Instance.GetCurrentUnixTime());
					ChatAppend(DataString.Get("CHAT_BLOCKED", "<>TIME<>", stringRestTime), Color.red);
				}
				break;
			case 700:
				{
					Debug.Log("Expire Chat Session...!!");
					NotifyAppend(DataString.Get("CHAT_CANT_UPDATE"), Color.red);
					// The post-increment passes the current channel while the field becomes one
					// higher, so OnConnect's same-channel check lets the reconnect through.
					OnExpireReConnect(mChannelNo++);
				}
				break;
			default:
				ChatAppend(DataString.Get("CHAT_CANT_SEND"), Color.red);
				break;
			}
		}
	}
	
	public UIImageButton sendBtn;
	public UIImageButton channelBtn;

	int retryConnectCnt = 0;
	int retryChannelNo = 0;
    int lastSendDT = 0;
	/// <summary>
	/// A failed transport schedules RetryConnect. On status 200, the connection is marked live, the
	/// buttons are restored, and the channel, session and both cursors are stored from the reply.
	/// </summary>
	void ResultConnect(Result res)
	{
		if ( res.responseTime < 0 )
		{
			ChatAppend(DataString.Get("CHAT_CANT_CONNECT"), Color.red);
			StartCoroutine(RetryConnect());
			return;
		}
		retryConnectCnt = 0;
		
		int status = (int)res.output["status"];
		
		Debug.Log("ResultConnect:["+status+"]");
		
		switch(status)
		{
			case 200:
			{
				isConnected = true;

				// The channel button comes back only on the general tab, since TAB_BASIC equals
				// TAB_GENERAL.
				if ( _tabState == (int)TapState.TAB_BASIC )
				{
					channelBtn.isEnabled = true;
				}
				
				if ( !sendBtn.isEnabled && lastSendDT + MAX_NOTIFY < GameInfo.Instance.GetCurrentUnixTime() )
				{
					sendBtn.isEnabled = true;
				}

				mChannelNo = (int)res.output["data"]["channel"];
				// The input shows only regular channels, 1 to 9999.
				if ( mChannelNo > 0 && mChannelNo < mGuildChannelNo )
				{
					mInputChannel.text = mChannelNo.ToString();
				}

				mChatSession = (string)res.output["data"]["session"];
				mChatSeq = (int)res.output["data"]["score"];
				mNotifySeq = (int)res.output["data"]["notify_score"];

				// Picks the join message: the advert channel first, then the guild tab or any
				// channel above mGuildChannelNo, and otherwise the regular message with <>CH<>
				// replaced by the channel number. Each message goes to history, the main grid and
				// the top line.
				if ( mChannelNo == mAdvertChannelNo )
				{
					AddChatMessage(DataString.Get("CHAT_CONNECT_ADVERT_CH"), Color.yellow);
					ChatAppend(DataString.Get("CHAT_CONNECT_ADVERT_CH"), Color.yellow);
					SetTopMessage( string.Empty, DataString.Get("CHAT_CONNECT_ADVERT_CH") );
				}
				else if ( _tabState == (int)TapState.TAB_GUILD || mChannelNo > mGuildChannelNo )
				{
					AddChatMessage(DataString.Get("CHAT_CONNECT_GUILD_CH"), Color.yellow);
					ChatAppend(DataString.Get("CHAT_CONNECT_GUILD_CH"), Color.yellow);
					SetTopMessage( string.Empty, DataString.Get("CHAT_CONNECT_GUILD_CH") );
				}
				else
				{
					AddChatMessage(DataString.Get("CHAT_CONNECT_CH", "<>CH<>", mChannelNo), Color.yellow);
					ChatAppend(DataString.Get("CHAT_CONNECT_CH", "<>CH<>", mChannelNo), Color.yellow);
					SetTopMessage( string.Empty, DataString.Get("CHAT_CONNECT_CH", "<>CH<>", mChannelNo) );
				}
			}
			break;
		default:
			ChatAppend(DataString.Get("CHAT_CANT_CONNECT"), Color.red);
			break;
		}
	}
	
	/// <summary>
	/// market and type default to 0 when missing, and messages for another market are skipped.
	/// Types 300 and 301 go to GameInfo's notification instead of chat; all others are stored,
	/// shown white on chat tabs, and reach the top line only when they are last in the batch.
	/// </summary>
	void ResultUpdateMessage(Result res)
	{
		if ( res.responseTime < 0 )
		{
			ChatAppend(DataString.Get("CHAT_CANT_UPDATE"), Color.red);
		}
		else
		{
			int status = (int)res.output["status"];
			switch(status)
			{
			case 200:
				{
					mChatSeq = (int)res.output["data"]["score"];
					IList messages = res.output["data"]["msgs"];
					if(messages.Count > 0)
					{
						for(int i = 0; i < messages.Count; i++)
						{
							LitJson.JsonData message = (LitJson.JsonData)messages[i];
							
							int market = (((IDictionary)message).Contains("market")==true)? (int)message["market"] : 0;
							int type = (((IDictionary)message).Contains("type")==true)? (int)message["type"] : 0;
							string name = (string)message["name"];
							string msg = (string)message["msg"];
							string msg2 = (((IDictionary)message).Contains("msg2")==true)? (string)message["msg2"] : string.Empty;
							
							if(market == 0 || market == MetaData.MARKET)
							{
								if ( type == 300 || type == 301 )
								{
									GameInfo.Instance.notification.AddMessage(msg, type);
								}
								else
								{
									AddChatMessage(name, msg);
								
									if (_tabState == (int)TapState.TAB_ADVERT || _tabState == (int)TapState.TAB_GENERAL || _tabState == (int)TapState.TAB_GUILD)
									{
										ChatAppend(name, msg, Color.white);
									}
										
									if(i == messages.Count - 1)
									{
										SetTopMessage(name, msg);
									}
								}
							}
						}
					}
				}
				break;
			default:
				ChatAppend(DataString.Get("CHAT_CANT_UPDATE"), Color.red);
				break;
			}
		}
	}
	
	/// <summary>
	/// Parses the notify channel the same way, reading a missing target, msg or msg2 as empty. Type
	/// 100 goes to the notify history, 300 and 301 to GameInfo's notification and all others to the
	/// alarm history; each kept message is also shown if its tab is active.
	/// </summary>
	void ResultUpdateNotify(Result res)
	{
		if ( res.responseTime < 0 )
		{
			NotifyAppend(DataString.Get("CHAT_CANT_UPDATE"), Color.red);
		}
		else
		{
			int status = (int)res.output["status"];
			switch(status)
			{
			case 200:
				{
					mNotifySeq = (int)res.output["data"]["score"];
					IList messages = res.output["data"]["msgs"];
					if(messages.Count > 0)
					{
						for(int i = 0; i < messages.Count; i++)
						{
							LitJson.JsonData message = (LitJson.JsonData)messages[i];
							
							int market = (((IDictionary)message).Contains("market")==true)? (int)message["market"] : 0;
							int type = (((IDictionary)message).Contains("type")==true)? (int)message["type"] : 0;
							string targetNick = (((IDictionary)message).Contains("target")==true)? (string)message["target"] : string.Empty;
							string msgFull = (((IDictionary)message).Contains("msg")==true)? (string)message["msg"] : string.Empty;
							string msgMini = (((IDictionary)message).Contains("msg2")==true)? (string)message["msg2"] : string.Empty;

							if(market == 0 || market == MetaData.MARKET)
							{
								if(type == 100)
								{
									AddNotiMessage(type, targetNick, msgFull);
									
									if (_tabState == (int)TapState.TAB_NOTIFY)
									{
										ChatAppend(type, targetNick, msgFull);
									}
								}
								else if ( type == 300 || type == 301 )
								{
									GameInfo.Instance.notification.AddMessage(msgFull, type);
								}
								else
								{
									AddAlarmMessage(type, targetNick, msgFull);
									
									if (_tabState == (int)TapState.TAB_ALARM)
									{
										ChatAppend(type, targetNick, msgFull);
									}
								}
								
								// Every message that passes the market filter also goes to the
								// small notify grid, whatever its type.
								NotifyAppend(type, targetNick, msgFull);
								
								if(i == messages.Count - 1)
								{
									// The top line prefers the short msg2 text and falls back to
									// msg when msg2 is empty.
									SetTopNotify(type, msgMini.Length>0? msgMini : msgFull);
								}
							}
						}
					}
				}
				break;
			default:
				NotifyAppend(DataString.Get("CHAT_CANT_UPDATE"), Color.red);
				break;
			}
		}
	}

#endregion

	/// <summary>
	/// Tab ids compared with ChannelButton.mTabState: 0 notify, 1 alarm, 2 advert, 3 general, 4
	/// guild; TAB_BASIC and TAB_CONNECT are aliases of 3.
	/// </summary>
	enum TapState
	{
		TAB_NOTIFY = 0,
		TAB_ALARM,
		TAB_ADVERT,
		TAB_GENERAL,
		TAB_GUILD,
		TAB_BASIC = TAB_GENERAL,
		TAB_CONNECT = TAB_BASIC
	};
	
	bool isConnected;
	
	public ChannelButton[] tabs;
	
	/// <summary>
	/// _oldTabState records the previous tab so UpdateChatState can tell when the main grid must be
	/// redrawn from chat history.
	/// </summary>
	int _tabState = (int)TapState.TAB_GENERAL;
	int _oldTabState;
	
	/// <summary>
	/// Ignores a click on the active tab. The guild tab requires a guild with a non-zero status;
	/// otherwise a popup is shown and the current tab stays.
	/// </summary>
	void OnSelectTab(GameObject go)
	{
		ChannelButton btn = go.GetComponent<ChannelButton>();
		if (_tabState == btn.mTabState)
		{
			return;
		}
		// 길드채팅창은 리더/맴버만 볼수 있다.
		if ( btn.mTabState == (int)TapState.TAB_GUILD )
		{
			GuildInfo guild = GameInfo.Instance.mUserInfo.mGuild;
			if ( guild == null || guild.status == 0 )
			{
				Popup.Show(DataString.Get("MSG_GUILD_CHAT_ONLY_MEMBER"));
				return;
			}
		}

		_oldTabState = _tabState;
		_tabState = btn.mTabState;
		UpdateTabState();
		UpdateChatState();
	}
	
	/// <summary>
	/// Marks as selected only the button whose mTabState matches the current tab.
	/// </summary>
	void UpdateTabState()
	{
		int nTab = tabs.Length;
		for ( int i = 0; i < nTab; ++i)
		{
			ChannelButton btn = tabs[i];
			btn.SetSelect(btn.mTabState == _tabState);
		}
	}

	/// <summary>
	/// Sets up the grid, connection and inputs for the current tab. Notify and alarm redraw the
	/// main grid from their own history and disable all input, while the chat tabs redraw chat
	/// history only when coming from notify or alarm.
	/// </summary>
	void UpdateChatState()
	{
		switch ( _tabState )
		{
			case (int)TapState.TAB_NOTIFY:
			{
				FillNotiMessage();
				
				sendBtn.isEnabled = false;
				channelBtn.isEnabled = false;
				mInputChannel.enabled = false;
				mInputMessage.enabled = false;
				break;
			}
			case (int)TapState.TAB_ALARM:
			{
				FillAlarmMessage();
				
				sendBtn.isEnabled = false;
				channelBtn.isEnabled = false;
				mInputChannel.enabled = false;
				mInputMessage.enabled = false;
				break;
			}
			case (int)TapState.TAB_ADVERT:
			{
				if ( _oldTabState ==  (int)TapState.TAB_NOTIFY || _oldTabState ==  (int)TapState.TAB_ALARM )
				{
					FillChatMessage();
				}

				// The advert tab joins mAdvertChannelNo unless it is already there.
				if ( mChannelNo != mAdvertChannelNo )
				{
					OnConnect(mAdvertChannelNo);
				}
				
				sendBtn.isEnabled = true;
				channelBtn.isEnabled = false;
				mInputChannel.enabled = false;
				mInputMessage.enabled = true;
				break;
			}
			case (int)TapState.TAB_GENERAL:
			{
				if ( _oldTabState ==  (int)TapState.TAB_NOTIFY || _oldTabState ==  (int)TapState.TAB_ALARM )
				{
					FillChatMessage();
				}

				// Leaving the advert channel, a guild channel or the guild tab reconnects to the
				// saved regular channel through OnConnect(null).
				if ( mChannelNo == mAdvertChannelNo || mChannelNo > mGuildChannelNo || _oldTabState == (int)TapState.TAB_GUILD )
				{
					OnConnect(null);
				}
				
				sendBtn.isEnabled = true;
				channelBtn.isEnabled = true;
				mInputChannel.enabled = true;
				mInputMessage.enabled = true;
				break;
			}
			case (int)TapState.TAB_GUILD:
			{
				if ( _oldTabState ==  (int)TapState.TAB_NOTIFY || _oldTabState ==  (int)TapState.TAB_ALARM )
				{
					FillChatMessage();
				}
				
				// Joins the guild's channel number when currently on the advert channel or a
				// regular channel.
				if ( mChannelNo == mAdvertChannelNo || mChannelNo < mGuildChannelNo )
				{
					GuildInfo guild = GameInfo.Instance.mUserInfo.mGuild;
					OnConnect(guild.No);
				}
				
				sendBtn.isEnabled = true;
				channelBtn.isEnabled = false;
				mInputChannel.enabled = false;
				mInputMessage.enabled = true;
				break;
			}
		}
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so removed children still count in childCount
	/// for any append made in the same frame.
	/// </summary>
	void ClearChatOutput()
	{
		foreach (Transform t in mOutput.transform)
		{
			Destroy(t.gameObject);
		}
	}
	
	void ClearNotiOutput()
	{
		foreach (Transform t in mNotiOutput.transform)
		{
			Destroy(t.gameObject);
		}
	}
	
	/// <summary>
	/// Each history is capped at MAX_MESSAGE by dropping its oldest entry; the histories let tab
	/// switches redraw the main grid.
	/// </summary>
	List<ChatMessage> _chatMessageList = new List<ChatMessage>();
	List<NotiMessage> _notiMessageList = new List<NotiMessage>();
	List<NotiMessage> _alarmMessageList = new List<NotiMessage>();
	
	/// <summary>
	/// Stores a user message with its nick; clr stays at its default because replay colors such
	/// entries by nick.
	/// </summary>
	void AddChatMessage(string name, string msg)
	{
		if ( _chatMessageList.Count >= MAX_MESSAGE )
		{
			_chatMessageList.RemoveAt(0);
		}
		
		ChatMessage newMessage = new ChatMessage();
		newMessage.nick = name;
		newMessage.msg = msg;
		_chatMessageList.Add(newMessage);
	}
	
	void AddChatMessage(string msg, Color clr)
	{
		if ( _chatMessageList.Count >= MAX_MESSAGE )
		{
			_chatMessageList.RemoveAt(0);
		}
		
		ChatMessage newMessage = new ChatMessage();
		newMessage.msg = msg;
		newMessage.clr = clr;
		_chatMessageList.Add(newMessage);
	}
	
	/// <summary>
	/// Notify and alarm entries use the same type but are kept in separate lists.
	/// </summary>
	void AddNotiMessage(int type, string target, string msg)
	{
		if ( _notiMessageList.Count >= MAX_MESSAGE )
		{
			_notiMessageList.RemoveAt(0);
		}
		
		NotiMessage newMessage = new NotiMessage();
		newMessage.type = type;
		newMessage.target = target;
		newMessage.msg = msg;
		_notiMessageList.Add(newMessage);
	}
	
	void AddAlarmMessage(int type, string target, string msg)
	{
		if ( _alarmMessageList.Count >= MAX_MESSAGE )
		{
			_alarmMessageList.RemoveAt(0);
		}
		
		NotiMessage newMessage = new NotiMessage();
		newMessage.type = type;
		newMessage.target = target;
		newMessage.msg = msg;
		_alarmMessageList.Add(newMessage);
	}

	/// <summary>
	/// Redraws the main grid from chat history. Entries with a nick go through ChatAppend(name,
	/// msg) and get nick-based colors, while system lines keep their stored color.
	/// </summary>
	void FillChatMessage()
	{
		ClearChatOutput();
		foreach ( ChatMessage message in _chatMessageList )
		{
			if ( message.nick != null )
			{
				ChatAppend(message.nick, message.msg);
			}
			else
			{
				ChatAppend(message.msg, message.clr);
			}
		}
	}
	
	/// <summary>
	/// Notify and alarm histories are drawn into the main grid, not the notify grid.
	/// </summary>
	void FillNotiMessage()
	{
		ClearChatOutput();
		foreach ( NotiMessage message in _notiMessageList )
		{
			ChatAppend(message.type, message.target, message.msg);
		}
	}
	
	void FillAlarmMessage()
	{
		ClearChatOutput();
		foreach ( NotiMessage message in _alarmMessageList )
		{
			ChatAppend(message.type, message.target, message.msg);
		}
	}
}
