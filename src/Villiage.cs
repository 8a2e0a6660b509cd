using UnityEngine;

/// <summary>
/// Root of the village scene, the hub between the feature scenes. Each village button sends the
/// name of its handler here and the handler opens the feature scene or popup. The class also holds
/// the native bridges and the web view that the other scenes call through it.
/// </summary>
public class Villiage : SceneManager
{
	/// <summary>
	/// Native bridges. Devices without the Android plugin get the no-op bridge.
	/// </summary>
	public static NullAndroidObject AndroidObject = new NullAndroidObject();
	public static NullAndroidObject AndroidCPIObject = new NullAndroidObject();

	public GlobalInfoWindow globalInfo;

	public VilliageButton btnMenu;
	public VilliageMsgBtn btnMessage;
	public VilliageInnBtn btnInn;
	public VilliageMerBtn btnMerShop;
	public VilliageQuestBtn btnQuest;
	public VilliageAchieveBtn btnAchieve;
	public VilliageAnQtBtn btnAnQt;
	public VilliageFriendBtn btnFriend;
	public VilliageBossRaidBtn btnBossRaid;

	public FreeGachaNotice freeGachaNotice;
	public BannerManager bannerManager;
	public VillageAvatarManager avatarManager;
	public Villagetimecolor timeColor;

	public static void OpenWebView(string url)
	{
		Application.OpenURL(url);
	}

	public static void ShowPromotion()
	{
		AndroidObject.CallStatic("ShowPromotion");
	}

	void Start()
	{
		sceneName = "village";
		currentScene = this;
		InitScene();
		FadeIn();

		// The buttons and the top bar report back to this root.
		btnMenu.main = btnMessage.main = btnInn.main = btnMerShop.main = btnQuest.main = btnAchieve.main
			= btnAnQt.main = btnFriend.main = btnBossRaid.main = this;
		globalInfo.scene = this;

		ESoundManager.Instance.PlayBgm("bgm_2");
		ChatManager.Instance.Init();

		// While the action tutorial leads the player, the entry messages wait.
		if (ATManager.getInstance().Show("village", this) == false)
		{
			btnMessage.CheckMessage();
		}

		avatarManager.SetData();
	}

	void ShowTutorial()
	{
		TutorialBase.Show("village");
	}

	/// <summary>
	/// The message badge also shows on the menu button.
	/// </summary>
	public void ShowNewMark(bool val)
	{
		btnMenu.ShowNew(val);
	}

	/// <summary>
	/// Called once the event messages are shown. The first visit after the action tutorial shows
	/// the tutorial reward first; closing its starter pack comes back to ShowMessage.
	/// </summary>
	public void CheckStartShowHelper()
	{
		if (GameInfo.mStartShowHelper)
		{
			GameInfo.mStartShowHelper = false;
			btnMessage.LoadTutoRewardMessage();
			return;
		}

		ShowMessage();
	}

	/// <summary>
	/// Last of the entry messages.
	/// </summary>
	public void ShowMessage()
	{
		freeGachaNotice.checkNotice();
	}

	/// <summary>
	/// The action tutorial's village step goes on to the field.
	/// </summary>
	public override void TutoCustomFunc0()
	{
		GoToField();
		base.TutoCustomFunc0();
	}

	void GoToHeroSelect()
	{
		LoadScene("heroSelect");
	}

	void GoToInn()
	{
		LoadScene("inn");
	}

	void GoToMerShop()
	{
		LoadScene("MerShop");
	}

	void GoToEcolShop()
	{
		LoadScene("EcolShop");
	}

	void GoToField()
	{
		LoadScene("Field");
	}

	void GoToFriend()
	{
		LoadScene("Friend");
	}

	void GoToGuild()
	{
		LoadScene("guild");
	}

	void GoToAchieve()
	{
		LoadScene("achieve");
	}

	void GoToQuest()
	{
		LoadScene("quest");
	}

	void GoToMessage()
	{
		LoadScene("message");
	}

	void GoToColosseum()
	{
		LoadScene("colosseum");
	}

	void GoToBossRaid()
	{
		LoadScene("bossRaid");
	}

	void GoToBossChallenge()
	{
		LoadScene(SceneLevel.BOSS_CHALLENGE);
	}

	/// <summary>
	/// After an unregister the game starts over from the intro, as after a log-out.
	/// </summary>
	void OnClickOption()
	{
		Option option = Option.Show();
		option.main = this;
		option.OnUnregister = delegate { Option.DoLogOut(this); };
	}

	void OnClickCashShop()
	{
		PopupCashShop.ShowStar();
	}
}
