/*
 * Popup for donating gold to the player's guild for experience. Each gold button takes gold from
 * the local user total at once and adds it to a pending amount. orgGold keeps the total from
 * before any donation, so cancel or a shop visit can restore it. OK sends request 50170 with the
 * pending amount; a success reply sets gold, level, exp, member cap and buff point from the server
 * and clears the pending amount. The preview counts 1 experience per 1000 gold.
 */
using UnityEngine;
using LitJson;

public class PopupUpgradeGuild : PopupBase {

    [HideInInspector]
    public ResultHandler needUpdate;

    public ImageLevel guildLevel;
    public ImageLevel guildMaxLevel;
    public UILabel txtAmount;
    public UILabel txtGuildExp;
    public UILabel txtAddExp;
    public UISlider scrExp;
    public UISlider scrAddExp;
    public UIImageButton btnOk;

    public GuildInfo guild;
    /// <summary>
    /// Both values are held as SecInt and read or written as int through the properties below.
    /// </summary>
    SecInt _orgGold = 0;
    SecInt _amount = 0;

    int orgGold 
    {
        set { _orgGold = value; }
        get { return _orgGold; }
    }

    int amount
    {
        set { _amount = value; }
        get { return _amount; }
    }

    public static PopupUpgradeGuild Show()
    {
        GameObject gameCamera = GameObject.Find("Camera");
        GameObject popup = NGUITools.AddChild(gameCamera, Resources.Load("UI/popup_upgrade_guild") as GameObject);
        PopupUpgradeGuild pop = popup.GetComponent<PopupUpgradeGuild>();

        pop.SetData();
        return pop;
    }

    public void SetData()
    {
        SetBase(this);
        guild = GameInfo.Instance.mUserInfo.mGuild;
        orgGold = GameInfo.Instance.mUserInfo.mGold;

        updateInfo();
    }

    #region private method
    void updateInfo()
    {
        guildLevel.SetLevel(guild.Level);
        // The max-level display is fixed at 100.
        guildMaxLevel.SetLevel(100);

        // Both numbers are relative to the previous level's Get value. If Get(Level-1) is 1000,
        // Get(Level) is 3000 and Exp is 1800, the label reads "800/2,000".
        int exp = GameData.Instance.mGuildLevelUpExp.Get(guild.Level) - GameData.Instance.mGuildLevelUpExp.Get(guild.Level - 1);
        int myExp = guild.Exp - GameData.Instance.mGuildLevelUpExp.Get(guild.Level - 1);

        txtGuildExp.text = myExp.ToString("#,#0") + "/" + exp.ToString("#,#0");
        // Integer division drops remainders, so 2500 pending gold previews as +2.
        txtAddExp.text = "(+" + (amount / 1000).ToString("#,0") + ")";
        txtAmount.text = amount.ToString();

        scrExp.sliderValue = (float)myExp / (float)exp;
        // The second bar shows progress including pending exp; with the numbers above and +2, it
        // is 802/2000.
        scrAddExp.sliderValue = (float)(myExp + amount / 1000) / (float)exp;
    }
    #endregion

    void Update()
    {
        // Checked every frame, so OK is enabled only while some gold is pending.
        btnOk.isEnabled = amount > 0;
    }

    /// <summary>
    /// Runs only when gold was taken locally. It restores the original total, clears the pending
    /// amount and redraws.
    /// </summary>
    void RollbackGold()
    {
        //확인 누르지 않고 꺼지면 원복
        if (orgGold == GameInfo.Instance.mUserInfo.mGold)
            return;

        GameInfo.Instance.mUserInfo.mGold = orgGold;
        amount = 0;
        updateInfo();
    }

    #region Button event

    void OnCancel()
    {
        RollbackGold();
        ClosePopup();
    }

    public void OkClick()
    {
        if (isClosed)
            return;

        upgradeGuild();
    }

    /// <summary>
    /// The check is against gold already reduced by earlier clicks; only the local value changes
    /// here. For example, with 15000 gold, one On10000 leaves 5000 gold and 10000 pending, and a
    /// second one fails and offers the shop.
    /// </summary>
    void On1000()
    {
        int needGold = 1000;
        if (GameInfo.Instance.mUserInfo.mGold < needGold)
        {
            Popup.Show(DataString.Get("E_UPGRADE_GUILD_GOLD"), Popup.Type.OKCANCEL).clickOk = showGoldShop;
            return;
        }
        GameInfo.Instance.mUserInfo.mGold -= needGold;
        amount += needGold;
        updateInfo();
    }

    void On10000()
    {
        int needGold = 10000;
        if (GameInfo.Instance.mUserInfo.mGold < needGold)
        {
            Popup.Show(DataString.Get("E_UPGRADE_GUILD_GOLD"), Popup.Type.OKCANCEL).clickOk = showGoldShop;
            return;
        }
        GameInfo.Instance.mUserInfo.mGold -= needGold;
        amount += needGold;
        updateInfo();
    }

    void On100000()
    {
        int needGold = 100000;
        if (GameInfo.Instance.mUserInfo.mGold < needGold)
        {
            Popup.Show(DataString.Get("E_UPGRADE_GUILD_GOLD"), Popup.Type.OKCANCEL).clickOk = showGoldShop;
            return;
        }
        GameInfo.Instance.mUserInfo.mGold -= needGold;
        amount += needGold;
        updateInfo();
    }

    void showGoldShop()
    {
        //상점 띄우려는데 원본 골드로 바꿈 (샵에서 직접 빼니까)
        GameInfo.Instance.mUserInfo.mGold = orgGold;
        PopupCashShop.Show(3).clickOk = updateGold;
    }

    /// <summary>
    /// Takes the shop's new total as the baseline, then removes the pending amount again. For
    /// example, 50000 after a purchase with 10000 pending leaves 40000 shown.
    /// </summary>
    void updateGold()
    {
        orgGold = GameInfo.Instance.mUserInfo.mGold;
        GameInfo.Instance.mUserInfo.mGold -= amount;
    }

    #endregion

    #region Network
    void upgradeGuild()
    {
        UserInfo user = GameInfo.Instance.mUserInfo;
        Debug.Log("upgradeGuild");
        ScreenLock.Instance.Lock();
        JsonWriter w = new JsonWriter();
        w.WriteObjectStart();
        w.WritePropertyName("cmd"); w.Write(50170);
        w.WritePropertyName("kakao_id"); w.Write(user.mKakaoId);
        w.WritePropertyName("user_no"); w.Write(user.mUserNo);
        w.WritePropertyName("session"); w.Write(user.mSession);
        w.WritePropertyName("guild_no"); w.Write(guild.No);
        // The server receives the whole pending amount; the reply's gold value replaces the local
        // one.
        w.WritePropertyName("gold"); w.Write(amount);
        w.WriteObjectEnd();
        Connector.Instance.Query(w.ToString(), gameObject, "resultUpgradeGulid", "ShowMessageRetry", true);
    }

    void resultUpgradeGulid(Result res)
    {
        ScreenLock.Instance.UnLock();
        Debug.Log("resultUpgradeGulid " + res.data);
        int status = (int)res.output["status"];

        // 402, 405 and 407 map to specific messages, other codes go through the common check
        // first. On any error, the pending amount and reduced local gold stay as they are.
        if (status != 200)
        {
            switch (status)
            {
                case 402:
                    Popup.Show(DataString.Get("E_UPGRADE_GUILD_MAXLEVEL"));
                    break;
                case 405:
                    Popup.Show(DataString.Get("E_UPGRADE_GUILD_NOGUILD"));
                    break;
                case 407:
                    Popup.Show(DataString.Get("E_UPGRADE_GUILD_GOLD"));
                    break;
                default:
                    if (NetErrorManager.CheckCommonError(status))
                        break;
                    Popup.Show(DataString.Get("NET_ERROR") + " resultUpgradeGulid  " + status);
                    break;
            }
        }
        else
        {
            try
            {
                Debug.Log(res.output.ToJson());
                JsonData d = res.output["data"];
                GameInfo.Instance.mUserInfo.mGold = (int)d["gold"];
                // The old level is kept so a level-up message shows only when the server's level
                // differs.
                int preLevel = guild.Level;
                guild.Level = (int)d["level"];
                guild.Exp = (int)d["exp"];
				guild.mMaxMemberCount = (int)d["max_member_cnt"];
				guild.mBuff.point = (int)d["buff_point"];

                // Clearing the pending amount and moving orgGold to the server total means a later
                // cancel has nothing to roll back.
                amount = 0;
                orgGold = GameInfo.Instance.mUserInfo.mGold;

                if(preLevel != guild.Level)
                    Popup.Show(DataString.Get("E_GUILD_LEVELUP", "<>NAME<>", guild.mName, "<>LV<>", guild.Level));

                updateInfo();

                if (needUpdate != null)
                    needUpdate();
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
            }
        }
    }
    #endregion
}
