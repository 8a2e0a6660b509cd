/*
 * Shows the boss-raid button's state from the shared BossRaid.raidInfo: closed, ready with a
 * countdown to start, or playing with a countdown to end. Start always loads fresh info through
 * BossRaidInfoLoader. OnLoadComplete turns the status into visuals, and OnGUI counts down and
 * reloads once a countdown passes zero. OnClick forwards to the Villiage object only after the
 * loading, level and status checks pass.
 */
using UnityEngine;

using static Message;

public class VilliageBossRaidBtn : MonoBehaviour
{
    public Villiage main;
    public string methodName;

    public GameObject goClosed;
    public GameObject goReady;
    public GameObject goPlaying;
    public UISprite imgBg;
    public UILabel txtTimeReady;
    public UILabel txtTimePlaying;

    Color _colorDis = new Color(0.5f, 0.5f, 0.5f);

    BossRaidInfoLoader loader = new BossRaidInfoLoader();
    /// <summary>
    /// True until a reply reaches ResultBossRaidInfo; while set, OnGUI draws nothing and clicks
    /// only show a loading popup.
    /// </summary>
    bool _nowLoading = true;

    void Start()
    {
        LoadRaidInfo(true);
    }

    void LoadRaidInfo(bool cource)
    {
        // All three state objects are hidden first, so only the one OnLoadComplete enables
        // remains.
        goReady.SetActive(false);
        goPlaying.SetActive(false);
        goClosed.SetActive(false);

        if (BossRaid.raidInfo != null)
        {
            if (BossRaid.raidInfo.status == 0 ||
                BossRaid.raidInfo.status == 1)
            {
                // cource = false 라면 이미 받아왔으니, 문제 없이 진행하므로
                // 새로 읽을 필요가 없음. 이 조건 아니면 새로 읽기 
                if (cource == false)
                {
                    OnLoadComplete();
                    _nowLoading = false;
                    return;
                }
            }
        }

        // The background stays dimmed while loading; OnLoadComplete brightens it for statuses -1,
        // 2 and 1.
        imgBg.color = _colorDis;

        _nowLoading = true;

        loader.onCompleteLoad = OnLoadComplete;
        loader.onBossRaidServerClosed = BossRaidServerClosed;
        // Load is given this GameObject; ResultBossRaidInfo here hands a reply to the loader and
        // then clears _nowLoading.
        loader.Load(gameObject, false);
    }

    /// <summary>
    /// Shows the closed overlay; it is registered with the loader as onBossRaidServerClosed.
    /// </summary>
    void BossRaidServerClosed()
    {
        goClosed.SetActive(true);
    }

    void ResultBossRaidInfo(Result res)
    {
        loader.ReadJsonData(res);
        _nowLoading = false;
    }

    void OnLoadComplete()
    {
        // Statuses -1 and 2 only brighten the background, -99 dims it, and any other value changes
        // nothing.
        if (BossRaid.raidInfo.status == -1 ||
            BossRaid.raidInfo.status == 2)
        {
            imgBg.color = Color.white;
        }
        else if (BossRaid.raidInfo.status == 0)
        {
            goReady.SetActive(true);
        }
        else if (BossRaid.raidInfo.status == 1)
        {
            goPlaying.SetActive(true);
            imgBg.color = Color.white;

            // The playing sound is skipped in tutorial mode.
            if (ATManager.getInstance().IsTutorialMode() == false)
            {
                ESoundManager.Instance.Play("event_18");
            }
        }
        else if (BossRaid.raidInfo.status == -99)
        {
            imgBg.color = _colorDis;
        }
    }

    void OnGUI()
    {
        //현재 정보를 얻어오기전에는 표시 할 수 없음
        if (_nowLoading || BossRaid.raidInfo == null)
            return;

        if (BossRaid.raidInfo.status == 0)
        {
            // Seconds until start: startDt 5000 with the current time at 4940 shows 60 seconds; a
            // negative value reloads instead of drawing.
            int time = BossRaid.raidInfo.startDt - GameInfo.Instance.GetCurrentUnixTime();

            if (time < 0)
            {
                time = 0;
                // Passing true forces a server reload, which sets _nowLoading so OnGUI stops until
                // the reply arrives.
                LoadRaidInfo(true);
            }
            else
            {
                txtTimeReady.text = UIUtil.GetTimeStringMiddle(time);
            }
        }
        else if (BossRaid.raidInfo.status == 1)
        {
            int time = BossRaid.raidInfo.endDt - GameInfo.Instance.GetCurrentUnixTime();
            if (time < 0)
            {
                time = 0;
                LoadRaidInfo(true);
            }
            else
            {
                txtTimePlaying.text = UIUtil.GetTimeStringMiddle(time);
            }
        }
    }

    void OnClick()
    {
        if (_nowLoading)
        {
            Popup.Show(DataString.Get("BOSSRAID_NOW_LOADING"));
            return;
        }

        // Checks run in this order: still loading, highest hero level below 10, status -99, status
        // 0; only then does the click go through.
        if (GameInfo.Instance.mUserInfo.GetHighestHeroLevel() < 10)
        {
            Popup.Show(DataString.Get("BOSSRAID_LOW_LV",
                        "<>LV<>",
                        10), Popup.Type.OK);
            return;
        }

        if (BossRaid.raidInfo.status == -99)
        {
            Popup.Show(DataString.Get("BOSSRAID_END_TIME"));
            return;
        }

        if (BossRaid.raidInfo.status == 0)
        {
            Popup.Show(DataString.Get("BOSSRAID_IN_READY"));
            return;
        }
            
        main.gameObject.SendMessage(methodName);
    }
}
