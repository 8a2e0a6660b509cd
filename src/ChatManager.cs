using UnityEngine;

/// <summary>
/// Owns the one chat panel of the game. Scenes with a chat call Init, which makes the panel the
/// first time and switches it back on after a scene change; the panel stays closed (off screen)
/// until EnableChat opens it. SceneChanger switches it off before every scene change.
/// </summary>
public class ChatManager : MonoBehaviour
{
	private const string CHAT_PREFAB = "Chat";
	/// <summary>
	/// Chat.Update treats the panel at this position as open.
	/// </summary>
	private static readonly Vector3 OPEN_POSITION = new Vector3(0f, 0f, -40f);
	/// <summary>
	/// The position Chat.OnClose moves the panel to.
	/// </summary>
	private static readonly Vector3 CLOSE_POSITION = new Vector3(2147483647f, 0f, 0f);

	private static ChatManager _instance;
	public static ChatManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("ChatManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<ChatManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// True once a scene has made the chat panel, so scene changes before that create nothing.
	/// </summary>
	public static bool isMakedChat()
	{
		return _instance != null && _instance._chat != null;
	}

	private Chat _chat;

	public Chat chat
	{
		get { return _chat; }
	}

	public void Init()
	{
		if (_chat == null)
		{
			GameObject prefab = ABManager.Instans.Get<GameObject>(ABManager.FOLDER_UI_LV1, CHAT_PREFAB);
			if (prefab == null)
			{
				Debug.LogWarning("ChatManager : no chat prefab " + ABManager.FOLDER_UI_LV1 + "/" + CHAT_PREFAB);
				return;
			}
			GameObject go = Instantiate(prefab) as GameObject;
			go.name = CHAT_PREFAB;
			DontDestroyOnLoad(go);
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = CLOSE_POSITION;
			_chat = go.GetComponent<Chat>();
		}
		else if (!_chat.gameObject.activeSelf)
		{
			_chat.transform.localPosition = CLOSE_POSITION;
			_chat.gameObject.SetActive(true);
		}
		// The one-line chat display belongs to the scene.
		_chat.FindChatOutput();
	}

	/// <summary>
	/// Opens the panel, making it first if this scene did not.
	/// </summary>
	public void EnableChat()
	{
		Init();
		if (_chat != null)
			_chat.transform.localPosition = OPEN_POSITION;
	}

	/// <summary>
	/// Closes the panel and stops its polling until the next Init.
	/// </summary>
	public void DisableChat()
	{
		if (_chat == null)
			return;
		_chat.transform.localPosition = CLOSE_POSITION;
		_chat.gameObject.SetActive(false);
	}
}
