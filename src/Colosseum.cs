/*
 * Drives the colosseum scene by chaining server queries, where each response handler starts the
 * next load, fills labels, sprites and grids from the reply, and fades the screen in at the end.
 * The order is status (6090), then the last ranking board (6080), then reward text (6070)
 * alongside player info (6000), which leads to ranking (6020) and then history (6030). Only
 * ResultHistory fades in on full success. Every request locks the screen and every handler unlocks
 * it first. Rank slots call back into GoBattleSelected, and both battle entry points write their
 * settings into GlobalPlacement before loading the placement scene.
 */
using UnityEngine;
using System.Text;
using BELLETO;
using LitJson;

public class Colosseum : SceneManager
{
  /// <summary>
  /// Ranks from 1 up to this value are shown with a badge sprite instead of a number; see
  /// ResultRanking.
  /// </summary>
  public const int LIMIT_LEVEL = 10;
  public GameObject prefabRankSlot;
  public GameObject myRankBox;
  public UILabel txtNoInfo;
  public UILabel txtRank;
  public UISprite imgRank;
  public UISprite txtRankBg;
  /// <summary>
  /// Assigned only through setFaceIcon's ref argument in ResultClsInfo, so it stays null until that
  /// handler has run.
  /// </summary>
  private UISprite face;
  public UISprite limitUpIcon;
  public UILabel nick;
  public UISprite battleTypeBadge;
  public UILabel txtBattlePoint;
  public UILabel txtWinLose;
  public UILabel txtWinRate;
  public UILabel txtGroup;
  public UILabel txtRewardInfo;
  public UIGrid rankGrid;
  public UIGrid historyGid;
  /// <summary>
  /// Passed with a form's atlas index to setFaceIcon, which sets face from it.
  /// </summary>
  public UISprite[] faces = new UISprite[2];
  /// <summary>
  /// Minimum number of rows in the history grid; ResultHistory pads with empty slots up to this
  /// count.
  /// </summary>
  private int emptyHistorySlotCount = 4;
  public GameObject  prefabHistorySlot;
  public GameObject  no_rank_yuna;
  public GameObject  black_bg;
  /// <summary>
  /// Group number from the player info reply, also used to pick the CLS_GROUP_ text key.
  /// </summary>
  private int clsGroup;
  /// <summary>
  /// Exposed through type and compared with 1 by both battle entry points to set isSameColosseum.
  /// </summary>
  private int _type;
  public ClsLastRankBoard lastRankBoard;

  public UISprite named_sprite;

  void Start(){
    // The screen starts hidden and stays faded out until the load chain reaches a FadeIn call in a
    // handler.
    InitScene();
    FadeOutImmediate();

    ChatManager.Instance.Init();

    LoadClsStatus();
  }

  void LoadClsStatus()
  {
    // Built by hand instead of through NetUtil.GetDefaultJsonWriter, so it sends only the command
    // and the user number.
    JsonWriter json = new JsonWriter();
    json.WriteObjectStart();
    json.WritePropertyName("cmd");
    json.Write(6090);
    json.WritePropertyName("user_no");  json.Write(GameInfo.Instance.mUserInfo.mUserNo);
    json.WriteObjectEnd();
    ScreenLock.Instance.Lock();
    // The handler is named by string, so renaming ResultClsStatus requires changing this argument
    // too; ShowMessageRetry is the failure callback.
    Connector.Instance.Query(json.ToString(), this.gameObject, "ResultClsStatus", "ShowMessageRetry", true);
  }
  void ResultClsStatus(Result res)
  {
    ScreenLock.Instance.UnLock();
    int result = (int)res.output["status"];
    Debug.Log("ResultClsStatus:[" + result + "]");

    // Statuses 408 and 409 carry a server message: the black background covers the scene, "<>L<>"
    // markers become line breaks, and OK returns to the village, which ends the chain.
    if (408 == result || 409 == result)
    {
      black_bg.SetActive(true);
      string msg = (string)res.output["data"]["msg"];
      msg = msg.Replace("<>L<>", "\n");

      Popup.ShowUpFader(msg).clickOk = GoToVilliage;
      return;
    }
    else if(200 != result){
      // Other failures fade in so the popup can be seen, then stop the chain without loading the
      // rest.
      FadeIn();
      if (NetErrorManager.CheckCommonError(result))
      {
        return;
      }
      else
      {
        Popup.ShowUpFader( DataString.Get("NET_ERROR") + " ResultClsStatus  " + result.ToString());
        return;
      }
    }

    if( 200 == result ){
      int need_ap = (int)res.output["data"]["need_ap"];
      int need_bp = (int)res.output["data"]["bp"];
      Debug.Log("ap:[" + need_ap + "]");
      Debug.Log("bp:[" + need_bp + "]");
      // Needed points are kept in GlobalPlacement for the placement scene; GoBattleSelectedMath
      // later zeroes them for friendly matches.
      GlobalPlacement.Instance().needAp = need_ap;
      GlobalPlacement.Instance().needBp = need_bp;
    }

    // Only reached on status 200, since every other status has returned above.
    LoadLastRanking();
  }
  void GoToVilliage()
  {
    StartCoroutine(SceneChanger.LoadLevel(this, "village"));    
  }

  void LoadRewardInfo()
  {
    // Requests the reward text lines; this runs alongside LoadCososseumInfo because
    // ResultLastRanking issues both back to back.
    JsonWriter json = NetUtil.GetDefaultJsonWriter( 6070 );
    json.WriteObjectEnd();
    
    ScreenLock.Instance.Lock();
    Connector.Instance.Query(json.ToString(), this.gameObject, "ResultClsRewardInfo", "ShowMessageRetry", true);
  }
  void ResultClsRewardInfo(Result res)
  {
    ScreenLock.Instance.UnLock();
    int result = (int)res.output["status"];
    if (200 != result)
    {
      if (NetErrorManager.CheckCommonError(result))
      {
        return;
      }
      else
      {
        Popup.Show(DataString.Get("NET_ERROR") + " ResultClsRewardInfo  " + result.ToString());
        return;
      }
    }


    // Each list entry is a string and they are joined with newlines, e.g. ["a","b"] gives "a\nb"
    // with no trailing break; an empty list gives an empty label.
    JsonData list = res.output["data"]["list"];
    int count = list.Count;
    
    StringBuilder builder = new StringBuilder();
    for(int i = 0; i < count; i++){
      if( i > 0 ) builder.Append("\n");
      builder.Append( (string)list[i] );
    }

    txtRewardInfo.text = builder.ToString();
  }
  
  void LoadCososseumInfo()
  {
    // Also called by Refresh, which re-runs the info, ranking and history chain without repeating
    // the status or last-ranking loads.
    JsonWriter json = NetUtil.GetDefaultJsonWriter( 6000 );
    json.WriteObjectEnd();
    
    ScreenLock.Instance.Lock();
    Connector.Instance.Query(json.ToString(), this.gameObject, "ResultClsInfo", "ShowMessageRetry", true);
  }
  
  void ResultClsInfo(Result res)
  {
    ScreenLock.Instance.UnLock();
    int result = (int)res.output["status"];
    Debug.Log("ResultClsInfo:[" + result + "]");

    // Same 408/409 handling as ResultClsStatus, but the black background is not shown.
    if (408 == result || 409 == result){
      string msg = (string)res.output["data"]["msg"];
      msg = msg.Replace("<>L<>", "\n");

      Popup.ShowUpFader(msg).clickOk = GoToVilliage;
      return;
    }
    else if (200 != result)
    {
      if (NetErrorManager.CheckCommonError(result))
      {
        return;
      }
      else
      {
        Popup.Show(DataString.Get("NET_ERROR") + " ResultClsInfo  " + result.ToString());
        FadeIn();
        return;
      }
    }
    
    // Reply fields are read by direct cast, so data must carry group, pvp_hero_no,
    // pvp_mercenary_no, win, lose and bp.
    clsGroup = (int)res.output["data"]["group"];
    int pvpHeroNo = (int)res.output["data"]["pvp_hero_no"];
    int pvpMercenaryNo = 0;

    pvpMercenaryNo = (int)res.output["data"]["pvp_mercenary_no"];

    int win = (int)res.output["data"]["win"];
    int lose = (int)res.output["data"]["lose"];

    // The group number selects the label key, e.g. group 2 reads CLS_GROUP_2.
    txtGroup.text = DataString.Get("CLS_GROUP_" + clsGroup);

    // The server's battle points overwrite the cached user value before they are displayed.
    GameInfo.Instance.mUserInfo.mBp = (int)res.output["data"]["bp"];

    // The format inserts group separators and keeps at least one digit, e.g. 1234567 becomes
    // 1,234,567 and 0 stays 0.
    txtBattlePoint.text = GameInfo.Instance.mUserInfo.mBp.ToString("###,##0");
    
    txtWinLose.text = DataString.Get("CLS_WIN_LOSE", "<>WIN<>", win, "<>LOSE<>", lose);
    // This guard avoids dividing by zero when no matches are recorded.
    if (0 == win + lose)
    {
      txtWinRate.text = DataString.Get("CLS_WIN_RATE", "<>PER<>", 0);
    }
    else
    {
      // Integer percentage truncated toward zero, e.g. 3 wins and 4 losses give 300 / 7 = 42.
      txtWinRate.text = DataString.Get("CLS_WIN_RATE", "<>PER<>", (win * 100) / (win + lose));
    }

    // A zero mercenary number means the hero represents the player in PvP; otherwise the mercenary
    // is shown. Either one must exist in the local user info, since its form is read directly.
    if (0 == pvpMercenaryNo)
    {
      HeroInfo hero = GameInfo.Instance.mUserInfo.GetHero(pvpHeroNo);
      // setFaceIcon receives face by ref and sets it, so this call must come before face is used
      // below.
      thumbnailLoader.setFaceIcon(faces, ref face, hero.mForm.atlas_index);

      face.gameObject.SetActive(true);
      face.spriteName = hero.mForm.avaid;
      battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(hero.mForm.battleType, hero.mForm.attackType);

      if (GameInfo.Instance.mUserInfo.mGuild != null)
      {
        // NGUI color markup tints the guild part, e.g. a nick followed by " [5E3326](GuildName)".
        nick.text = GameInfo.Instance.mUserInfo.mNick + string.Format(" [5E3326]({0})", GameInfo.Instance.mUserInfo.mGuild.mName);
      }
      else
      {
        nick.text = GameInfo.Instance.mUserInfo.mNick;
      }
      nick.color = MercenaryUtil.GetMerColorByBattleType(hero.mForm.battleType);
    }
    else
    {
      MercenaryInfo mer = GameInfo.Instance.mUserInfo.GetMercenary(pvpMercenaryNo);
      
      thumbnailLoader.setFaceIcon(faces, ref face, mer.mForm.atlas_index);

      face.gameObject.SetActive(true);
      face.spriteName = mer.mForm.avaid;
      battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(mer.mForm.battleType, mer.mForm.attackType);     
      if (GameInfo.Instance.mUserInfo.mGuild != null)
      {
        nick.text = GameInfo.Instance.mUserInfo.mNick + string.Format(" [5E3326]({0})", GameInfo.Instance.mUserInfo.mGuild.mName);
      }
      else
      {
        nick.text = GameInfo.Instance.mUserInfo.mNick;
      }
      nick.color = MercenaryUtil.GetMerColorByBattleType(mer.mForm.battleType);

      // Form tribe type 99 turns on the extra named sprite.
      if(mer.mForm.tribeType == 99)
      {
        named_sprite.gameObject.SetActive(true);
      }
    }

    LoadRanking(); //랭킹
  }
  
  void LoadRanking()
  {
    JsonWriter json = NetUtil.GetDefaultJsonWriter( 6020 );
    json.WriteObjectEnd();

    ScreenLock.Instance.Lock();
    Connector.Instance.Query(json.ToString(), this.gameObject, "ResultRanking", "ShowMessageRetry", true);
    
  }
  void ResultRanking(Result res)
  {
    ScreenLock.Instance.UnLock();
    // Destroy is deferred until the end of the frame, so the children are also detached at once to
    // keep old slots out of this frame's grid layout.
    foreach (Transform t in rankGrid.transform)
    {
      Destroy(t.gameObject);
    }

    rankGrid.transform.DetachChildren();
    
    int result = (int)res.output["status"];
    // Status 403 means the player has no rank: rank visuals are hidden, the placeholder is shown,
    // and the chain still continues to history.
    if (403 == result)
    {
      txtRank.gameObject.SetActive(false);
      txtRankBg.gameObject.SetActive(false);
      imgRank.gameObject.SetActive(false);
      no_rank_yuna.SetActive(true);
      LoadHistory();
      return;
    }
    else if (200 != result)
    {
      if (NetErrorManager.CheckCommonError(result))
      {
        return;
      }
      else
      {
        Popup.Show(DataString.Get("NET_ERROR") + " ResultRanking  " + result.ToString());
        FadeIn();
        return;
      }
    }
    
    int myRank = (int)res.output["data"]["myRank"];
    // Rank 0 means unranked, so the own-rank box is hidden and the no-info label is shown.
    if (0 == myRank)
    {
      myRankBox.gameObject.SetActive(false);
      txtNoInfo.gameObject.SetActive(true);
    }
    else if (LIMIT_LEVEL >= myRank)
    {
      myRankBox.SetActive(true);
      txtNoInfo.gameObject.SetActive(false);
      txtRank.gameObject.SetActive(false);
      txtRankBg.gameObject.SetActive(false);
      imgRank.gameObject.SetActive(true);
      // Ranks 1 to LIMIT_LEVEL use a numbered badge, e.g. rank 3 gives rank_mark_03;
      // MakePixelPerfect resizes the sprite to its native size.
      imgRank.spriteName = "rank_mark_" + myRank.ToString("00");
      imgRank.MakePixelPerfect();
      txtGroup.gameObject.SetActive(true);
    }
    else
    {
      myRankBox.SetActive(true);
      txtNoInfo.gameObject.SetActive(false);
      txtRank.gameObject.SetActive(true);
      txtRankBg.gameObject.SetActive(true);
      imgRank.gameObject.SetActive(false);
      // Ranks above LIMIT_LEVEL show as plain text, e.g. 57.
      txtRank.text = myRank.ToString();
      txtGroup.gameObject.SetActive(true);
    }
    
    JsonData list = res.output["data"]["list"];
    int count = list.Count;


    // The placeholder is shown only when the ranking list is empty.
    if(0 == count){
      no_rank_yuna.SetActive(true);
    }else{
      no_rank_yuna.SetActive(false);
    }


    for( int i = 0 ; i < count ; i++ )
    {
      ClsRankData data = ParseClsRank(list[i]);        
      
      GameObject go = Instantiate(prefabRankSlot) as GameObject;
      // The zero-padded name makes the grid's name sort match rank order, e.g. rank0007 sorts
      // before rank0012; this holds for ranks up to 9999.
      go.name = "rank" + data.rank.ToString("0000");
      
      ClsRankSlot slot = go.GetComponent<ClsRankSlot>();
      // Gives the slot a reference to this scene, whose public GoBattleSelected takes a
      // ClsRankSlot.
      slot.main = this;
      // Parented first so the scale and position reset below apply in the grid's local space.
      go.transform.parent = rankGrid.transform;
      go.transform.localScale = Vector3.one;
      go.transform.localPosition = Vector3.zero;
      slot.SetData(data);
    }

      
    // sorted makes the grid order its children by name, and repositionNow lays them out on its
    // next update.
    rankGrid.sorted = true;
    rankGrid.repositionNow = true;
    
    LoadHistory();
  }

  /// <summary>
  /// Converts one ranking entry for both ResultRanking and ResultLastRanking; all eight keys must
  /// be present with the cast types.
  /// </summary>
  private ClsRankData ParseClsRank(JsonData data)
  {
    ClsRankData result = new ClsRankData()
    {
      rank = (int)data["rank"],
      userNo = (int)data["user_no"],
      heroInfoNo = (int)data["hero_info_no"],
      merInfoNo = (int)data["mercenary_info_no"],
      nick = (string)data["nick"],
      battlePoint = (int)data["bp"],
      guildNo = (int)data["guild_no"],
      guildName = (string)data["guild_name"]
    };
    
    return result;
  }
  
  void LoadHistory()
  {
    JsonWriter json = NetUtil.GetDefaultJsonWriter(6030);
    json.WriteObjectEnd();
    
    ScreenLock.Instance.Lock();
    Connector.Instance.Query(json.ToString(), this.gameObject, "ResultHistory", "ShowMessageRetry", true);
  }

  void ResultHistory( Result res){
    ScreenLock.Instance.UnLock();
    // Cleared the same way as the ranking grid, with a deferred Destroy followed by an immediate
    // detach.
    foreach ( Transform t in historyGid.transform )
    {
      Destroy(t.gameObject);
    }
    historyGid.transform.DetachChildren();

    int result = (int)res.output["status"];
    if (200 != result)
    {
      if (NetErrorManager.CheckCommonError(result))
      {
        return;
      }
      else
      {
        Popup.Show(DataString.Get("NET_ERROR") + " ResultHistory  " + result.ToString());
        FadeIn();
        return;
      }
    }
    
    JsonData list2 = res.output["data"]["list"];
    int count = list2.Count;

    for( int i = 0 ; i < count ; i++ ){
      ClsHistoryData data = new ClsHistoryData();
      data.nick = (string)list2[i]["nick"];
      data.userNo = (int)list2[i]["user_no"];
      // The reply's type field is stored as the result.
      data.result = (int)list2[i]["type"];
      data.date = (int)list2[i]["date"];
           
      GameObject go = Instantiate(prefabHistorySlot) as GameObject;
      ClsHistorySlot slot = go.GetComponent<ClsHistorySlot>();

      go.transform.parent = historyGid.transform;
      go.transform.localScale = Vector3.one;
      go.transform.localPosition = Vector3.zero;

      // Names sort newest first because int.MaxValue minus the date, padded to ten digits, shrinks
      // as the date grows: date 100 gives s2147483547 and date 200 gives s2147483447, which sorts
      // earlier.
      slot.gameObject.name = "s" + ( int.MaxValue - data.date).ToString("0000000000");
      slot.SetData( data );
    }

    // Pads the grid to emptyHistorySlotCount rows, e.g. 1 entry adds 3 empty slots; with 4 or more
    // entries none are added.
    if( count < emptyHistorySlotCount ){
      for( int i = 0 ; i < emptyHistorySlotCount - count ; i++ ){
        GameObject go = Instantiate(prefabHistorySlot) as GameObject;
        ClsHistorySlot slot = go.GetComponent<ClsHistorySlot>();
        
        go.transform.parent = historyGid.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        
        // "z" sorts after every "s" name, which keeps empty slots below the real entries;
        // SetData(null) marks them empty.
        slot.gameObject.name = "z";
        slot.SetData( null );
      }
    }

    historyGid.sorted = true;
    historyGid.repositionNow = true;

    // Last step of the normal load chain; the screen becomes visible here.
    FadeIn();

  }

  void LoadLastRanking()
  {
    JsonWriter json = NetUtil.GetDefaultJsonWriter(6080);
    json.WriteObjectEnd();
    
    ScreenLock.Instance.Lock();
    Connector.Instance.Query(json.ToString(), this.gameObject, "ResultLastRanking", "ShowMessageRetry", true);
  }

  void ResultLastRanking(Result res)
  {
    ScreenLock.Instance.UnLock();
    int result = (int)res.output["status"];
    
    // Statuses 402 and 403 skip the board but still continue to reward and player info.
    if (403 == result || 402 == result)
    {
      LoadRewardInfo();
      LoadCososseumInfo();
      return;
    }
    else if (200 != result)
    {
      // Common errors stop the chain here, while other errors show a popup and still continue to
      // the next loads.
      if (NetErrorManager.CheckCommonError(result))
      {
        return;
      }
      else
      {
        Popup.Show(DataString.Get("NET_ERROR") + " ResultLastRanking  " + result.ToString());
        LoadRewardInfo();
        LoadCososseumInfo();
        return;
      }
    }

    int myRank = (int)res.output["data"]["myRank"];
    int myBp = (int)res.output["data"]["myBp"];
    int myGroup = (int)res.output["data"]["myGroup"];

    JsonData list = res.output["data"]["list"];
    
    int count = list.Count;

    ClsRankData[] ranks = new ClsRankData[count];

    for (int i = 0; i < count; i++)
    {
      ranks[i] = ParseClsRank(list[i]);
    }

    // The player's own row is built locally: rank and points come from the reply, hero and
    // mercenary from the client's current selection, and guild fields keep their defaults.
    ClsRankData my = new ClsRankData();

    my.battlePoint = myBp;
    my.heroInfoNo = GameInfo.Instance.mUserInfo.GetCurrentHero().mHeroInfoNo;

    // Mercenary number 0 means none is selected, which gives merInfoNo 0.
    if (0 != GameInfo.Instance.mUserInfo.mSelectedMercenaryNo)
    {
      MercenaryInfo mer = GameInfo.Instance.mUserInfo.GetMercenary(GameInfo.Instance.mUserInfo.mSelectedMercenaryNo);
      my.merInfoNo = mer.mMerInfoNo;
    }
    else
    {
      my.merInfoNo = 0;
    }
    my.nick = GameInfo.Instance.mUserInfo.mNick;
    my.rank = myRank;

    lastRankBoard.gameObject.SetActive(true);

    // The board gets the parsed list, the player's row and the player's group.
    lastRankBoard.SetData(ranks, my, myGroup);

    // Both loads are sent together; each locks the screen and their handlers run independently.
    LoadRewardInfo();
    LoadCososseumInfo();
  }
  
  void Refresh(GameObject go)
  {
    // Re-runs only the info, ranking and history chain.
    LoadCososseumInfo();
  }

  public int type
  {
    get { return _type; }
  }
  
  void GoBattle(GameObject go)
  {
    // Ranked entry: it records this scene's name as backScene, sets no fixed opponent
    // (lastClsUserNo 0) and marks the match as not friendly, while needAp and needBp keep the
    // values ResultClsStatus stored.
    GlobalPlacement.Instance().backScene = "colosseum";
    GlobalPlacement.Instance().isSameColosseum = (_type == 1);
    GlobalPlacement.Instance().lastClsUserNo = 0;
    GlobalPlacement.Instance().isFriendlyMath = false;
    StartCoroutine(SceneChanger.LoadLevel(this, "battlePlacement"));
  }

  private ClsRankSlot  _selectedSlot;

  /// <summary>
  /// Rejects the player's own row, then stores the slot because the OK callback takes no arguments.
  /// </summary>
  public void  GoBattleSelected( ClsRankSlot  slot){
    if( slot.data.userNo == GameInfo.Instance.mUserInfo.mUserNo ){
      Popup.Show( DataString.Get("CLS_CANT_SELF" ) );
      return;
    }

    _selectedSlot = slot;
    Popup.Show(DataString.Get("CLS_FRIENDLY_MATCH"), Popup.Type.OKCANCEL).clickOk = GoBattleSelectedMath;
  }

  private void GoBattleSelectedMath(){
    // Friendly match: it clears the AP and BP needs set by ResultClsStatus and targets the stored
    // slot's user.
    GlobalPlacement.Instance().isSameColosseum = (_type == 1);
    GlobalPlacement.Instance().backScene = "colosseum";
    GlobalPlacement.Instance().needAp = 0 ;
    GlobalPlacement.Instance().needBp = 0 ;
    GlobalPlacement.Instance().lastClsUserNo = _selectedSlot.data.userNo;
    GlobalPlacement.Instance().isFriendlyMath = true;
    StartCoroutine(SceneChanger.LoadLevel(this, "battlePlacement"));
  }

  int GetNeedAp()
  {
    return 1;
  }
}
