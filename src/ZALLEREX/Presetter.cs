/*
 * Sets up a battle scene and the units on both sides. preset must run first: it stores references
 * from BattleMain, picks which side of the layout the player occupies, loads the background
 * texture and parses a JSON layout into two slot lists and three effect positions. SetUsers and
 * SetNpc then instantiate actor prefabs on those slots, convert slot coordinates to local
 * positions, configure and register each actor in the turn list, and start staggered enter tweens.
 * The last tween of a batch calls back into BattleMain. Several methods add Additive effects from
 * items, skills and stage data. Three small UI components follow: an AI toggle button, a paged
 * info popup and a sprite-and-label holder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using LitJson;

namespace ZALLEREX
{
    public class Presetter
    {
        /// <summary>
        /// Per-actor stagger in seconds for enter tweens. For example, the third actor entered
        /// (enterCnt 2) starts after 2 * 0.2 + 0.5 = 0.9 s.
        /// </summary>
        public const float ENTER_DELAY = 0.2f;

        private UITexture _map;
        private GameObject _prefabChar;
        private BattleMain _main;

        /// <summary>
        /// Set in preset. It decides which parsed slot list each side uses and which whole-effect
        /// position each side gets. It is also used to derive the flag passed to MakeAvatar.
        /// </summary>
        private bool isUpPosition;

        /// <summary>
        /// Every item consumed by RunPassiveItem is appended here, and each listed item is
        /// refreshed in user info at the end of that method.
        /// </summary>
        private List<ItemInfo> _usedPassiveItem = new List<ItemInfo>();

        /// <summary>
        /// Filled by SetBg: _downLocation comes from the layout's "user" array and _upLocation from
        /// its "npc" array.
        /// </summary>
        private List<FormMapLocation> _downLocation = new List<FormMapLocation>();
        private List<FormMapLocation> _upLocation = new List<FormMapLocation>();

        // For Skill Effect Position
        private Vector3 _centerPosition = new Vector3(0F, 0F, 0F);
        /// <summary>
        /// Taken from the first and second entries of the layout's "whole_effect" array, in that
        /// order.
        /// </summary>
        private Vector3 _wholeUpPosition = new Vector3(0F, 0F, 0F);
        private Vector3 _wholeDownPosition = new Vector3(0F, 0F, 0F);

        /// <summary>
        /// Remember the friend hero and friend mercenary placed by SetUsers. A second one logs an
        /// error but still replaces the stored value.
        /// </summary>
        private HeroInfo _friend;
        private MercenaryInfo _merfriend;

        public IActor merfriendActor;
        public IActor friendActor;

        /// <summary>
        /// Running counters that stagger enter and exit motions. Each motion increments its
        /// counter, so later calls get larger delays.
        /// </summary>
        public int enterCnt = 0;
        public int exitCnt = 0;


        public Presetter()
        {
        }

        /// <summary>
        /// Must be called before SetUsers or SetNpc, because SetBg fills the slot lists those
        /// methods search.
        /// </summary>
        public void preset(BattleMain main, ABManager.AssetLoader loader, string mapName)
        {
            _map = main.map;
            _prefabChar = main.prefabChar;
            _main = main;

            if(GlobalPlacement.Instance().isBossRaid)
            {
                isUpPosition = false;
            }
            else
            {
                // A saved battle view of 0 means the up layout. PlayerPrefs.GetInt returns 0 for a
                // missing key, so a player with no saved setting also gets true.
                isUpPosition = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleView()) == 0 ? true : false;
            }

            SetBg(loader, mapName);
        }

        /// <summary>
        /// Returns without effect for a null hero, a hero whose isRecommendFriend is 1, or a hero
        /// with no special skill. Otherwise it adds the skill's two effects to the matching
        /// targets, with heroActor as the source.
        /// </summary>
        public void RunSpecialSKill(HeroInfo hero, List<IActor> targets, IActor heroActor)
        {
            if (hero == null)
            {
                return;
            }
            if (hero.isRecommendFriend == 1)
            {
                return;
            }

            SkillInfo specailSkill = HeroUtil.GetSpecialSkill(hero);
            if (specailSkill == null)
            {
                return;
            }
            


            // NONE in the skill form's battleType or tribeType matches any target; any other value
            // must be equal. For example, battleType AGI with tribe NONE keeps every AGI target
            // regardless of tribe.
            List<IActor> realTarget = new List<IActor>();
            foreach (IActor t in targets)
            {
                if (specailSkill.mForm.battleType != BattleType.NONE && t.battleType != specailSkill.mForm.battleType)
                {
                    continue;
                }

                if (specailSkill.mForm.tribeType != TribeType.NONE && t.tribeType != specailSkill.mForm.tribeType)
                {
                    continue;
                }

                realTarget.Add(t);
            }

            // Each effect is added only when its id is positive. The effect id, category and rate
            // come from the form, while turn and value come from the skill instance.
            if (specailSkill.mForm.add1 > 0)
            {
                foreach (IActor t in realTarget)
                {
                        t.additive.Add(Additive.GetAdditive(specailSkill.mForm.add1, specailSkill.add1_turn, specailSkill.add1_value,
                                specailSkill.mForm.add1_category, specailSkill.mForm.add1_rate, t, heroActor, false));
                }
            }
            if (specailSkill.mForm.add2 > 0)
            {
                foreach (IActor t in realTarget)
                {
                        t.additive.Add(Additive.GetAdditive(specailSkill.mForm.add2, specailSkill.add2_turn, specailSkill.add2_value,
                                specailSkill.mForm.add2_category, specailSkill.mForm.add2_rate, t, heroActor, false));
                }
            }
        }

        /// <summary>
        /// Returns the user's battle-passive inventory dictionary, not the private list filled by
        /// RunPassiveItem. In a COLOTEST_V2 field it returns a new empty dictionary instead.
        /// </summary>
        public Dictionary<int, ItemInfo> usedPassiveItem
        {
            get 
            {
                if(_main.fieldData != null)
                {
                    if(_main.fieldData.fieldType == FieldType.COLOTEST_V2)
                    {
                        // 1회 강림에서는 장비 / 영웅 정보 사용이 없음
                        return new Dictionary<int, ItemInfo>();
                    }
                }
                return GameInfo.Instance.mUserInfo.GetInventoryBattlePassive(); 
            }
        }

        /// <summary>
        /// Skipped in colosseum and in COLOTEST_V2 fields. Each battle-passive item applies both of
        /// its effects to the hero actor, with the hero as target and source, then loses one from
        /// its count. Unlike RunSpecialSKill, nothing checks that the effect ids are positive.
        /// </summary>
        public void RunPassiveItem()
        {
            if (GlobalPlacement.Instance().isColosseum == true)
            {
                return;
            }
            if(_main.fieldData != null)
            {
                if(_main.fieldData.fieldType == FieldType.COLOTEST_V2)
                {
                    // 1회 강림에서는 장비 / 영웅 정보 사용이 없음
                    return;
                }
            }
            UserInfo userInfo = GameInfo.Instance.mUserInfo;

            Dictionary<int, ItemInfo> dic = userInfo.GetInventoryBattlePassive();

            IActor hero = _main.actorListManager.GetHero();

            foreach (KeyValuePair<int, ItemInfo> pair in dic)
            {
                // The single item number excluded in boss raids is neither applied nor
                // decremented, so it is not recorded for refresh either.
                if (GlobalPlacement.Instance().isBossRaid && pair.Value.mItemInfoNo == 10114)
                {
                    continue;   //보스레이드에선 패스브DSK 안발동시킨다.
                }
                ItemInfo info = pair.Value;

                hero.additive.Add(Additive.GetAdditive(info.mForm.add1, info.mForm.add1_turn,
                     info.mForm.add1_value, info.mForm.add1_category, info.mForm.add1_rate, hero, hero, false));
                hero.additive.Add(Additive.GetAdditive(info.mForm.add2, info.mForm.add2_turn,
                     info.mForm.add2_value, info.mForm.add2_category, info.mForm.add2_rate, hero, hero, false));

                _usedPassiveItem.Add(info);
                // The decrement is local to the ItemInfo; the refresh loop below passes each
                // changed item back to user info.
                info.mCount--;
            }

            // The refresh runs only after enumeration of the inventory dictionary has finished. It
            // also covers items recorded by earlier calls on this instance.
            foreach(ItemInfo i in _usedPassiveItem)
            {
                userInfo.RefreshBattlePassiveInvenItem(i);
            }
        }

        /// <summary>
        /// For each actor, every non-null passive skill adds its two effects with the actor as both
        /// target and source. The effect id and category come from the form; turn, value and rate
        /// come from the skill instance.
        /// </summary>
        public void RunPassiveSkill(List<IActor> list)
        {
            foreach (IActor t in list)
            {
                foreach (SkillInfo ps in t.skillsPassive)
                {
                    if (ps == null)
                    {
                        continue;
                    }

                    t.additive.Add(Additive.GetAdditive(ps.mForm.add1, ps.add1_turn,
             ps.add1_value, ps.mForm.add1_category, ps.add1_rate, t, t, false));
                    t.additive.Add(Additive.GetAdditive(ps.mForm.add2, ps.add2_turn,
                         ps.add2_value, ps.mForm.add2_category, ps.add2_rate, t, t, false));
                }
            }
        }

        /// <summary>
        /// The texture is looked up as "mimg_" plus the map name, so mapName "forest" loads
        /// "mimg_forest". A render queue of 1000 matches Unity's Background queue.
        /// </summary>
        private void SetBg(ABManager.AssetLoader loader, string mapName)
        {
            //setup bg image
            _map.mainTexture = loader.ExtracT<Texture2D>("mimg_" + mapName);
            _map.material.renderQueue = 1000;
            //setup chracter information

            TextAsset parsedObject = _main.minf_common;
            // The layout always comes from _main.minf_common; mapName selects only the texture.
            // Each number is converted with ToString and then parsed, so int.Parse fails on a
            // fractional value such as 12.5.
            JsonData jData = JsonMapper.ToObject(parsedObject.text);
            int len = jData["npc"].Count;

            //set up npc info
            for (int i = 0; i < len; i++)
            {
                FormMapLocation form = new FormMapLocation();

                // i and j identify the slot. SetUsers matches them against each unit's i and j,
                // and SetNpc matches them via GetPositionIndex. x and y are layout coordinates
                // that are converted to a local position when an actor is placed.
                form.i = int.Parse(jData["npc"][i]["i"].ToString());
                form.j = int.Parse(jData["npc"][i]["j"].ToString());
                form.x = int.Parse(jData["npc"][i]["x"].ToString());
                form.y = int.Parse(jData["npc"][i]["y"].ToString());

                _upLocation.Add(form);
            }

            //set up user info
            len = jData["user"].Count;
            for (int i = 0; i < len; i++)
            {
                FormMapLocation form = new FormMapLocation();

                form.i = int.Parse(jData["user"][i]["i"].ToString());
                form.j = int.Parse(jData["user"][i]["j"].ToString());
                form.x = int.Parse(jData["user"][i]["x"].ToString());
                form.y = int.Parse(jData["user"][i]["y"].ToString());

                _downLocation.Add(form);
            }

            float px, py, pz;

            px = py = pz = 0;
            //set up effect position
            px = float.Parse(jData["center_effect"][0]["x"].ToString());
            py = float.Parse(jData["center_effect"][0]["y"].ToString());
            pz = float.Parse(jData["center_effect"][0]["z"].ToString());

            _centerPosition = new Vector3(px, py, pz);

            px = float.Parse(jData["whole_effect"][0]["x"].ToString());
            py = float.Parse(jData["whole_effect"][0]["y"].ToString());
            pz = float.Parse(jData["whole_effect"][0]["z"].ToString());

            _wholeUpPosition = new Vector3(px, py, pz);

            px = float.Parse(jData["whole_effect"][1]["x"].ToString());
            py = float.Parse(jData["whole_effect"][1]["y"].ToString());
            pz = float.Parse(jData["whole_effect"][1]["z"].ToString());

            _wholeDownPosition = new Vector3(px, py, pz);
        }

        /// <summary>
        /// Maps a slot to a flat index: row j == 1 adds 3 and any other j adds 0. For example, (2,
        /// 1) gives 5 and (2, 0) gives 2.
        /// </summary>
        public static int GetPositionIndex(int i, int j)
        {
            int index = 0;

            if (j == 1)
            {
                index = 3;
            }

            return index + i;
        }

        public void SetUsers(List<BattleLocationInfo> list, bool isEnemy)
        {
            SetUsers(list, isEnemy, null);
        }

        /// <summary>
        /// Clears the info panel first, then places each usable entry. Mercenaries with canUse
        /// false are skipped, both here and in cnt. The guild buff is passed to every stat
        /// calculation and is null through the two-argument overload.
        /// </summary>
        public void SetUsers(List<BattleLocationInfo> list, bool isEnemy, GuildInfo.GuildBuff buff)
        {
            _main.actorInfoManager.Init();
            FormMapLocation loc = null;
            int heroCnt = 1;
            int cnt = list.FindAll(x => !(x.dataMer != null && x.dataMer.canUse == false)).Count;
            List<FormMapLocation> locs;

            // The branches below net out as follows: with isUpPosition, users take _upLocation and
            // enemies _downLocation; without it, users take _downLocation and enemies _upLocation.
            if (isUpPosition)
            {
                // 내가 윗쪽 : 내가 노멀 입장
                if (isEnemy == false)
                {
                    // 유저의 위치는 윗줄 : 노멀 입장
                    locs = _upLocation;
                }
                else
                {
                    // 적군의 위치는 아랫줄 : 하드 입장
                    locs = _downLocation;
                }
            }
            else
            {
                // 내가 아랫쪽
                if (isEnemy == false)
                {
                    // 유저의 위치는 아랫줄 : 하드 입장
                    locs = _upLocation;
                }
                else
                {
                    // 유저의 위치는 윗줄 : 노멀 입장
                    locs = _downLocation;
                }

                // 여기서 한번 더 반전
                if (isEnemy == false)
                {
                    locs = _downLocation;
                }
                else
                {
                    locs = _upLocation;
                }
            }


            for (int i = 0; i < list.Count; i++)
            {
                BattleLocationInfo u = list[i];

                if (u.dataMer != null && u.dataMer.canUse == false)
                {
                    continue;
                }

                foreach (FormMapLocation l in locs)
                {
                    if (l.i == u.i && l.j == u.j)
                    {
                        loc = l;
                        break;
                    }
                }

                GameObject charMc = _main.addInstance(_prefabChar);
                IActor actor = charMc.GetComponent(typeof(IActor)) as IActor;
                Vector3 position;
                position = new Vector3();
                // Layout coordinates become local space by shifting x by 400 and flipping y around
                // 225. For example, slot (640, 111) becomes (240, 114, 0).
                position.x = loc.x - 400;
                position.y = 225 - loc.y;
                position.z = 0;

                actor.SetLocalPosition(position);


                actor.effcenterPosition = _centerPosition;

                // Each actor gets the whole-effect position named after the other side's slot
                // list. For example, with isUpPosition a user on the up list gets
                // _wholeDownPosition.
                if (isUpPosition)
                {
                    if (isEnemy == false)
                    {
                        actor.effWholeAttackPosition = _wholeDownPosition;
                    }
                    else
                    {
                        actor.effWholeAttackPosition = _wholeUpPosition;
                    }
                }
                else
                {
                    if (isEnemy == false)
                    {
                        actor.effWholeAttackPosition = _wholeUpPosition;
                    }
                    else
                    {
                        actor.effWholeAttackPosition = _wholeDownPosition;
                    }
                }

                actor.main = _main;
                actor.location = loc;

                // Data fields are checked in the order mercenary, hero, friend hero, friend
                // mercenary, and the first non-null one wins. The MakeAvatar flag isUpPosition ==
                // isEnemy is true exactly for units placed on _downLocation.
                if (u.dataMer != null)
                {
                    actor.MakeAvatar(u.dataMer.mForm.avaid, isUpPosition == isEnemy);
                    actor.isLeader = false;
                    actor.isFriend = false;
                    actor.avaid = (u.dataMer.mForm.avaid);
                    actor.limitBreakCount = u.dataMer.limitBreakCount;
                    actor.merNo = u.dataMer.mMerNo;
                    actor.heroInfoNo = -1;
                    actor.atlas_index = u.dataMer.mForm.atlas_index;

                    ActorStatCalculator.MakeStat(actor, null, u.dataMer, buff);

                    if (isEnemy == false)
                    {
                        if (u.dataMer.mForm.tribeType == TribeType.SWORD)
                        {
                            // heroCnt starts at 1 and is post-incremented, so the player's first
                            // mercenary takes info slot 1 and the second takes slot 2. The bool
                            // passes whether its tribe is SWORD.
                            _main.actorInfoManager.SetInfo(actor, heroCnt++, true);
                        }
                        else
                        {
                            _main.actorInfoManager.SetInfo(actor, heroCnt++, false);
                        }
                    }

                    actor.LP = u.dataMer.mLp;

                    // avatarSize is a percentage: 120 scales the avatar box to 1.2 in x and y,
                    // while z stays 1.
                    actor.avatarBox.transform.localScale = new Vector3(u.dataMer.mForm.avatarSize * 0.01f,
                                                                       u.dataMer.mForm.avatarSize * 0.01f,
                                                                       1.0f);
                }
                else if (u.dataHero != null)
                {
                    actor.MakeAvatar(u.dataHero.mForm.avaid, isUpPosition == isEnemy);
                    actor.isLeader = true;
                    actor.isFriend = false;
                    actor.avaid = (u.dataHero.mForm.avaid);
                    actor.limitBreakCount = u.dataHero.limitBreakCount;
                    actor.merNo = -1;
                    actor.heroInfoNo = u.dataHero.mHeroInfoNo;

                    actor.LP = Int32.MaxValue;

                    ActorStatCalculator.MakeStat(actor, u.dataHero, null, buff);

                    actor.atlas_index = u.dataHero.mForm.atlas_index;

                    if (isEnemy == false)
                    {
                        _main.actorInfoManager.SetInfo(actor, 0);
                    }
                }
                else if (u.dataFriend != null)
                {
                    // A friend hero is stored in _friend and friendActor, and for the player it
                    // shows in info slot 5.
                    if (_friend != null)
                    {
                        Debug.LogError("error friend data is duplicated");
                    }

                    _friend = u.dataFriend;
                    friendActor = actor;

                    actor.MakeAvatar(u.dataFriend.mForm.avaid, isUpPosition == isEnemy);
                    actor.isLeader = false;
                    actor.isFriend = true;
                    actor.avaid = (u.dataFriend.mForm.avaid);
                    actor.merNo = -1;
                    actor.heroInfoNo = u.dataFriend.mHeroInfoNo;
                    actor.merNo = -1;
                    actor.heroInfoNo = u.dataFriend.mHeroInfoNo;
                    actor.LP = Int32.MaxValue;
                    actor.atlas_index = u.dataFriend.mForm.atlas_index;

                    ActorStatCalculator.MakeStat(actor, u.dataFriend, null, buff);

                    // 친구용병 표시
                    if (isEnemy == false)
                    {
                        _main.actorInfoManager.SetInfo(actor, 5);
                    }
                }
                else if (u.dataMerFriend != null)
                {
                    // A friend mercenary is stored in _merfriend and merfriendActor. Its
                    // mMerInfoNo goes into heroInfoNo, and for the player it also uses info slot
                    // 5.
                    if (_merfriend != null)
                    {
                        Debug.LogError("error friend data is duplicated");
                    }

                    _merfriend = u.dataMerFriend;
                    merfriendActor = actor;

                    actor.MakeAvatar(u.dataMerFriend.mForm.avaid, isUpPosition == isEnemy);
                    actor.isLeader = false;
                    actor.isFriend = true;
                    actor.avaid = (u.dataMerFriend.mForm.avaid);
                    actor.merNo = -1;
                    actor.heroInfoNo = u.dataMerFriend.mMerInfoNo;
                    actor.LP = Int32.MaxValue;
                    actor.atlas_index = u.dataMerFriend.mForm.atlas_index;

                    ActorStatCalculator.MakeStat(actor, null, u.dataMerFriend, buff);

                    // 친구용병 표시
                    if (isEnemy == false)
                    {
                        if (u.dataMerFriend.mForm.tribeType == TribeType.SWORD)
                        {
                            _main.actorInfoManager.SetInfo(actor, 5, true);
                        }
                        else
                        {
                            _main.actorInfoManager.SetInfo(actor, 5, false);
                        }
                    }
                }

                actor.isEnemy = isEnemy;

                // MonoBehaviour actors record the local position just set as their default; any
                // other actor gets Vector3.one.
                if (actor is MonoBehaviour)
                {
                    actor.defPosition = actor.gameObject.transform.localPosition;
                }
                else
                {
                    actor.defPosition = Vector3.one;
                }


                // The actor joins the turn list before its enter motion starts.
                _main.actorListManager.addTurnList(actor);
               // cnt counts only units that are placed, so the count reaches 0 exactly on
               // the last placed actor and marks it for the callback.
               ShowEnterMotion(actor, --cnt == 0);
            }
        }

        /// <summary>
        /// A null stage is a no-op, and dead actors are skipped. Each stage property whose
        /// battleType equals the actor's adds two effects with turn -1, category 2 and rate 100.
        /// </summary>
        public void SetStageAttribute(List<IActor> list, DataFormStage stage)
        {
            if (stage == null)
            {
                return;
            }


            foreach (IActor user in list)
            {
                if (user.isDead)
                {
                    continue;
                }

                if (stage.property1_battleType == user.battleType)
                {
                    // The value is scaled by STAGE_EFF_AMP as a percentage and truncated. For
                    // example, value 15 with amp 150 gives (int)(15 * 150 * 0.01f) = 22.
                    user.additive.Add(Additive.GetAdditive(stage.property1_add1, -1, (int)(stage.property1_add1_value * (int)user.additive.STAGE_EFF_AMP * 0.01f), 2, 100, user, user, false));
                    user.additive.Add(Additive.GetAdditive(stage.property1_add2, -1, (int)(stage.property1_add2_value * (int)user.additive.STAGE_EFF_AMP * 0.01f), 2, 100, user, user, false));

                    user.SetStatUpMark(StatUpDownType.STAGE_STAT_UP);
                }
                // Both properties can match the same actor, in which case it receives four
                // effects.
                if (stage.property2_battleType == user.battleType)
                {
                    user.additive.Add(Additive.GetAdditive(stage.property2_add1, -1, (int)(stage.property2_add1_value * (int)user.additive.STAGE_EFF_AMP * 0.01f), 2, 100, user, user, false));
                    user.additive.Add(Additive.GetAdditive(stage.property2_add2, -1, (int)(stage.property2_add2_value * (int)user.additive.STAGE_EFF_AMP * 0.01f), 2, 100, user, user, false));

                    user.SetStatUpMark(StatUpDownType.STAGE_STAT_DOWN);
                }
            }
        }

        /// <summary>
        /// Runs placement as a coroutine on _main and returns at once, so the caller is not blocked
        /// while a huge boss avatar loads.
        /// </summary>
        internal void SetNpc(ActorListManager actorListManager, List<NpcLocationForm> npcs, bool showEnterMotion)
        {
            _main.StartCoroutine(SetNpcAsync(actorListManager, npcs, showEnterMotion));
        }

        /// <summary>
        /// NPCs take the slot list that enemies use in SetUsers. Every isLocated flag is cleared
        /// first so a new wave can reuse slots occupied by the previous one.
        /// </summary>
        private IEnumerator SetNpcAsync(ActorListManager actorListManager, List<NpcLocationForm> npcs, bool showEnterMotion)
        {
            actorListManager.RemoveNpcData();

            int len = npcs.Count;

            List<FormMapLocation> locs;
            if (!isUpPosition)
            {
                locs = this._upLocation;
            }
            else
            {
                locs = this._downLocation;
            }

            foreach (FormMapLocation loc in locs)
            {
                loc.isLocated = false;
            }

            // Random-slot NPCs (slot -1) sort after the others, so fixed slots are claimed before
            // random picks check isLocated.
            npcs.Sort(new SortNpcForm());

            FormMapLocation map = null;

            int index = 0;
            while (index < len)
            {
                NpcLocationForm npcData = npcs[index];

                // A boss (slot -2) gets a new location that is not in any list. It sits at i=1,
                // j=1 and (640, 111), which becomes local (240, 114).
                if (npcData.slot == -2)    // 보스일 경우
                {
                    map = new FormMapLocation();
                    map.i = 1;
                    map.j = 1;
                    map.x = 640;
                    map.y = 111;
                }
                else if (npcData.slot == -1)   // random
                {
                    // AGI and INT units want the back row (j = 1), and all others want j = 0. The
                    // index is Count times Random.value truncated, so with 6 slots a value of 0.5
                    // picks index 3. Occupied slots are redrawn. After 30 draws that land on a
                    // free slot in the other row, the last such slot is taken.
                    int debug = 0;

                    int isBackLine;
                    if (npcData.mForm.battleType == BattleType.AGI || npcData.mForm.battleType == BattleType.INT)
                        isBackLine = 1;
                    else
                        isBackLine = 0;

                    while (true)
                    {
                        //check existance of position
                        map = locs[(int)(locs.Count * UnityEngine.Random.value)];

                        if (map.isLocated)
                        {
                            continue;
                        }

                        if (isBackLine == map.j)
                        {
                            break;
                        }

                        if (++debug >= 30)
                        {
                            break;
                        }
                    }
                }
                else   // this is slot.
                {
                    // A fixed slot is matched through GetPositionIndex, so slot 4 selects the
                    // location with i=1 and j=1.
                    foreach (FormMapLocation loc in locs)
                    {
                        if (GetPositionIndex(loc.i, loc.j) == npcData.slot)
                        {
                            map = loc;
                            break;
                        }
                    }
                }

                map.isLocated = true;

                GameObject charMc;

                // bossType 0 uses prefabChar2 and sets isHogeBoss; every other type uses the
                // regular character prefab.
                if (npcData.mForm.bossType == 0)
                {
                    charMc = _main.addInstance(_main.prefabChar2);
                }
                else
                {
                    charMc = _main.addInstance(_prefabChar);
                }

                IActor actor = charMc.GetComponent(typeof(IActor)) as IActor;

                actor.isHogeBoss = (npcData.mForm.bossType == 0);

                // An EHugeBoss is not placed from the slot; it is positioned from
                // _main.bossPosition after its avatar finishes building.
                if (!(actor is EHugeBoss))
                {
                    Vector3 position;
                    position = new Vector3();
                    position.x = map.x - 400;
                    position.y = 225 - map.y;
                    position.z = 0;

                    actor.SetLocalPosition(position);
                }

                actor.main = _main;
                actor.location = map;


                actor.effcenterPosition = _centerPosition;

                // NPCs get the same whole-effect pairing as enemies in SetUsers.
                if (!isUpPosition)
                {
                    actor.effWholeAttackPosition = _wholeDownPosition;
                }
                else
                {
                    actor.effWholeAttackPosition = _wholeUpPosition;
                }

                actor.isEnemy = true;

                if (actor is MonoBehaviour)
                {
                    actor.defPosition = actor.gameObject.transform.localPosition;
                }
                else
                {
                    actor.defPosition = Vector3.zero;
                }


                actor.avaid = npcData.mForm.avaid;
                actor.limitBreakCount = 0;
                actor.merNo = -1;
                actor.heroInfoNo = -1;

                MercenaryInfo npc = new MercenaryInfo(-1, npcData.mForm);

                if (actor is EHugeBoss)
                {
                    // The coroutine waits for the asynchronous avatar before positioning. An
                    // out-of-range bossPosition logs an error and falls back to entry 0; for
                    // example, 3 with a count of 2 uses entry 0.
                    yield return _main.StartCoroutine(actor.MakeAvatarAsync(npc.mForm.avaid, isUpPosition));

                    if (npc.mForm.bossPosition < 0 || npc.mForm.bossPosition >= _main.bossPosition.Count)
                    {
                        Debug.LogError("Invalid position!!!!! bossPosition:[" + npc.mForm.bossPosition +
                            "], count[" + _main.bossPosition.Count + "]");
                        actor.SetLocalPosition(_main.bossPosition[0].localPosition);
                    }
                    else
                    {
                        actor.SetLocalPosition(_main.bossPosition[npc.mForm.bossPosition].localPosition);
                    }
                }
                else
                {
                    actor.MakeAvatar(npc.mForm.avaid, isUpPosition);
                }

                npc.mLevel = npcData.level;

                actor.ShowTalk(TalkBoxManager.GetNpcStartMsg(actor));

                actor.LP = Int32.MaxValue;

                // bossType 0 is a leader with no scaling, bossType 2 is a scaled leader, and any
                // other type is a scaled non-leader.
                if (npcData.mForm.bossType == 0)
                {
                    actor.isLeader = true;
                }
                else if (npcData.mForm.bossType == 2)
                {
                    actor.avatarBox.transform.localScale = new Vector3(npcData.mForm.avatarSize * 0.01f,
                                                                       npcData.mForm.avatarSize * 0.01f,
                                                                       1.0f);
                    actor.isLeader = true;
                }
                else
                {
                    actor.avatarBox.transform.localScale = new Vector3(npcData.mForm.avatarSize * 0.01f,
                                                                       npcData.mForm.avatarSize * 0.01f,
                                                                       1.0f);
                    actor.isLeader = false;
                }

                actor.isFriend = false;

                // NPC stats are computed without a guild buff.
                ActorStatCalculator.MakeStat(actor, null, npc);

                actorListManager.addTurnList(actor);

                // Only the NPC at the last sorted index asks for the finish callback. Without
                // enter motion the actor is deactivated and no callback is set.
                if (showEnterMotion)
                {
                    ShowEnterMotion(actor, index == len - 1);
                }
                else
                {
                    actor.gameObject.SetActive(false);
                }

                index++;
            }
        }

        /// <summary>
        /// An EHugeBoss reports NPC entry finished at once and plays its own entrance, with no
        /// tween and no enterCnt increment. Other actors fade from 0 to 1 and ease out from a back
        /// position 128 away toward goalPosition over 0.5 s. The delay grows by ENTER_DELAY per
        /// call, so the last actor's fade ends latest in its batch, and only its fade carries the
        /// user or NPC finish callback.
        /// </summary>
        public void ShowEnterMotion(IActor actor, bool lastActor)
        {
            if (actor is EHugeBoss)
            {
                _main.NpcEnterMotionFinished(null);
                ((EHugeBoss)actor).ShowEnterAct();

                return;
            }

            actor.gameObject.SetActive(true);
            actor.transform.localPosition = ActorMotionManager.getBackPosition(actor.goalPosition, actor.avatar.isBack, 128);

            TweenAlpha ta = TweenAlpha.Begin(actor.gameObject, 0.5F, 1.0f);
            ta.from = 0;
            ta.ignoreTimeScale = false;
            ta.delay = enterCnt * Presetter.ENTER_DELAY + 0.5f;
            ta.Reset();
            TweenPosition tp = TweenPosition.Begin(actor.gameObject, 0.5F, actor.goalPosition);
            tp.method = UITweener.Method.EaseOut;
            tp.delay = enterCnt * Presetter.ENTER_DELAY + 0.5f;
            tp.ignoreTimeScale = false;
            enterCnt++;

            if (lastActor)
            {
                if (actor.isEnemy == false)
                {
                    ta.onFinished = _main.UserEnterMotionFinished;
                }
                else
                {

                    ta.onFinished = _main.NpcEnterMotionFinished;
                }
            }
        }

        /// <summary>
        /// An EHugeBoss plays no exit motion. Others move toward a front position 75 from
        /// goalPosition, and the second argument grows by 0.1 per exit, so the third exit passes
        /// 0.2.
        /// </summary>
        public void ShowExitMotion(IActor actor)
        {
            if (actor is EHugeBoss)
            {
                return;
            }
            actor.EvaStart(0.5f, exitCnt * 0.1f, ActorMotionManager.getFrontPosition(actor.goalPosition, actor.avatar.isBack, 75), null);
            exitCnt++;
        }
    }

    /// <summary>
    /// slot -2 marks a boss, -1 a random slot, and any other value a GetPositionIndex value. heroNo
    /// and heroInfoNo default to -1.
    /// </summary>
    class NpcLocationForm
    {
        public int monstsrNo;
        public int merInfoNo;
        public int level;
        public int slot;

        public DataFormMercenary mForm;

        public int heroNo = -1;
        public int heroInfoNo = -1;
    }

    /// <summary>
    /// Orders random-slot entries (slot -1) after every other entry, and equal slots compare as 0.
    /// </summary>
    class SortNpcForm : IComparer<NpcLocationForm>
    {
        public int Compare(NpcLocationForm loc1, NpcLocationForm loc2)
        {
            if (loc1.slot == loc2.slot)
            {
                return 0;
            }
            else if (loc1.slot == -1)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
    }


    /// <summary>
    /// Each click flips gMain.isAiMode and swaps the icon sprite to match the new state.
    /// </summary>
    public class AIButton : MonoBehaviour
    {
        public UISprite iconImg;
        public BattleMain main;

        void OnClick()
        {
            main.gMain.isAiMode = !main.gMain.isAiMode;

            if (main.gMain.isAiMode)
            {
                iconImg.spriteName = "battle_button_aion";
            }
            else
            {
                iconImg.spriteName = "battle_button_aioff";
            }
        }
    }

    /// <summary>
    /// A paged popup where one content object is visible at a time. Arrow sprites and a label of
    /// the form "n / total" track the current page, and the contents array starts with 6 slots.
    /// </summary>
    public class BattleInfo : MonoBehaviour
    {
        public UISprite btnLeft;
        public UISprite btnRight;
        public UILabel txtIndex;
        public BattleMain main;

        public GameObject[] contents = new GameObject[6];

        private int _currentIndex;
        
        void start()
        {
            txtIndex.text = (_currentIndex + 1) + " / " + contents.Length;
        }

        /// <summary>
        /// Does nothing on the first page; otherwise it hides the current page, shows the previous
        /// one and refreshes the arrows and label.
        /// </summary>
        public void OnLeft()
        {
            if (_currentIndex == 0)
            {
                return;
            }

            contents[_currentIndex].SetActive(false);
            _currentIndex--;
            contents[_currentIndex].SetActive(true);

            SetBtnImg();
        }

        /// <summary>
        /// Does nothing on the last page; otherwise it hides the current page, shows the next one
        /// and refreshes the arrows and label.
        /// </summary>
        public void OnRight()
        {
            if (_currentIndex == contents.Length - 1)
            {
                return;
            }

            contents[_currentIndex].SetActive(false);
            _currentIndex++;
            contents[_currentIndex].SetActive(true);

            SetBtnImg();
        }

        /// <summary>
        /// The label is 1-based, so index 2 of 6 shows "3 / 6". The arrow on each end shows its
        /// disabled sprite.
        /// </summary>
        void SetBtnImg()
        {
            txtIndex.text = (_currentIndex + 1) + " / " + contents.Length;
            if (_currentIndex == 0)
            {
                btnLeft.spriteName = "ui_big_arrow_l_dis_l2";
            }
            else
            {
                btnLeft.spriteName = "ui_big_arrow_l_up_l2";
            }

            if (_currentIndex == contents.Length - 1)
            {
                btnRight.spriteName = "ui_big_arrow_r_dis_l2";
            }
            else
            {
                btnRight.spriteName = "ui_big_arrow_r_up_l2";
            }
        }

        /// <summary>
        /// Registers itself on the popup stack every frame. Escape acts only when this popup is on
        /// top and no escape event is pending: it closes on the last page and otherwise advances
        /// one page.
        /// </summary>
        void Update()
        {
            ScreenLock.PushPopupStack(this);
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
                {
                    if (_currentIndex == contents.Length - 1)
                    {
                        Exit();
                    }
                    else
                    {
                        OnRight();
                    }
                }
            }
        }

        /// <summary>
        /// Marks the escape key as handled, hides the popup and resumes the battle timer.
        /// </summary>
        public void Exit()
        {
            GameInfo.Instance.PressedEscapeKey();
            gameObject.SetActive(false);
            main.battleTime.ResumeTime();

        }
    }

    /// <summary>
    /// Holds references to a sprite and a label, with no behaviour of its own.
    /// </summary>
    public class BoostBox : MonoBehaviour
    {
        public UISprite mark;
        public UILabel txt;
    }
}
