/*
 * Base battle actor that combines HP changes, damage resolution, skill and attack execution, AI
 * skill choice, speech bubbles and on-screen effects on top of EActorStatus. Setting main creates
 * the Skill and AdditiveManager objects, and setting ATTACK_TYPE creates the Attack object, so
 * both must be set before an actor attacks, uses skills or takes damage. DoDamage stores a pending
 * damage value and starts an avatar act; OnDamageActFinished then applies it to HP through
 * ChangeHp and shows the HUD number. Update steps the current IAction every frame until it reports
 * completion and decays the delay that staggers HUD numbers. Subclasses provide the avatar, the
 * movement and alpha tweens and the evade motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZALLEREX;

using UnityEngine.EventSystems;

using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public abstract class IActor : EActorStatus
{
    [HideInInspector]
    public GameObject additiveEff22;
    [HideInInspector]
    public GameObject additiveEff23;
    [HideInInspector]
    public GameObject additiveEff24;
    [HideInInspector]
    public GameObject additiveEff25;
    [HideInInspector]
    public GameObject additiveEff26;
    [HideInInspector]
    public GameObject additiveEff173;

    [HideInInspector] public int merNo = -1;
    [HideInInspector] public int heroInfoNo = -1;

    //AI 시간단축을 위한 코드
    private SortSkill compareSKill = new SortSkill();

    /// <summary>
    /// Comparer for SelectSkillByAI: skills are ordered by aiType with every value above 4 treated
    /// as 4, lower values first. Ties are broken at random, so two sorts of the same list can give
    /// different orders.
    /// </summary>
    private class SortSkill : IComparer<SkillInfo>
    {
        public SortSkill()
        {
        }

        public int Compare(SkillInfo s1, SkillInfo s2)
        {
            int s1Value = s1.mForm.aiType;
            int s2Value = s2.mForm.aiType;

            //일단 타입이 다르면 무조건 순서대로
            if (s1Value > 4) s1Value = 4;
            if (s2Value > 4) s2Value = 4;

            if (s1Value > s2Value) return 1;
            if (s1Value < s2Value) return -1;

            //이제 같은 타입에 대한 확률적 랜덤
            //일단 특수한 경우, 날리면 강제로 순서 고정
            if (s1.mForm.aiType == 4)
            {
                if (Random.value < 0.7f) return 1;
                else return -1;
            }
            else if (s2.mForm.aiType == 4)
            {
                if (Random.value < 0.7f) return -1;
                else return 1;
            }

            //아니면 동일 조건에서 순서 바꾸기
            if (Random.value < 0.5f) return 1;
            else return -1;
        }
    }

    // Additive Effect -----------------------------
    public UISprite hpGageImg;
    public UISprite hpGageBg;
    public ETweenBox attackIcon;
    public UIGrid additiveBox;
    public GameObject additiveIcon;

    public ETweenBox skillIconBox;
    public UISprite skillIcon;

    public GameObject uiBox;
    public GameObject selectEffect;

    public GameObject avatarBox; // 3D오브젝트일경우 추가해주는 box

    public UISprite avatarShadow;

    [HideInInspector] public ActorInfoBox infoBox; //임시로 담아둘 정보박스. 물음표 만들 때 필요하다..ㅠㅠ
    [HideInInspector] public string avaid;
    [HideInInspector] public int limitBreakCount;
    [HideInInspector] public int immuneType;

    /// <summary>
    /// 오토로 켜져 있나 구분.
    /// </summary>
    [HideInInspector]
    public bool autoAi;

    //개체 종류 구분용 아틀라스 인덱스
    [HideInInspector]
    public int atlas_index;

    public abstract void BackAlpha(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion);

    public abstract void FrontEnemyAlpha(float duration, float delay, Vector3 to, Vector3 front,
        UITweener.OnFinished OnEndMotion);

    public abstract void AlphaOff(float duration, float delay, UITweener.OnFinished OnEndMotion);
    public abstract void AlphaOnMy(float duration, float delay, UITweener.OnFinished OnEndMotion);
    public abstract void AlphaOnTarget(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion);
    public abstract void MoveBack(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion);
    public abstract void EvaStart(float duration, float delay, Vector3 to, UITweener.OnFinished OnEndMotion);
    public abstract void EvaEnd(float duration, float delay, UITweener.OnFinished OnEndMotion);

    public virtual void OnBurningMode()
    {
    }

    public virtual void OffBurningMode()
    {
    }

    public virtual void GotBurning()
    {
    }

    public virtual void SetTargettingMode(bool sel, bool isHeal)
    {
    }

    public virtual void ShowHPGage(bool val)
    {
    }

    public virtual void SetStatUpMark(int val)
    {
    }

    // ACTION_STATE로 변경
    public ActorState ACTION_STATE
    {
        // Maps the avatar's current act number to a coarse state. Tired counts as STAY, skill and
        // attack both count as ATTACK, and any other act also falls back to STAY.
        get
        {
            // 원래의 ACTION_STATE값은
            // Unreachable = -1
            // Stay = 1
            // Walk = 2
            // Damage = 3
            // Closing = 4
            // 근데 이제 이딴거 없으니깐. 각각 매핑만 잘시켜주자
            if (avatar.currentActNo == avatar.ACT_STAY ||
                avatar.currentActNo == avatar.ACT_TIRED)
            {
                return ActorState.STAY;
            } 
            else if (avatar.currentActNo == avatar.ACT_DAMAGED)
            {
                return ActorState.DEMAGED;
            }
            else if (avatar.currentActNo == avatar.ACT_SKILL ||
                avatar.currentActNo == avatar.ACT_ATTACK)
            {
                return ActorState.ATTACK;
            }
            else
            {
                return ActorState.STAY;
            }
        }
    }

    //===============================================
    // properties
    //===============================================
    public IBattleMain main
    {
        get { return _main; }
        // An object that is not a BattleMain is logged, and _main becomes null through the
        // as-cast. Each assignment replaces the Skill and AdditiveManager, which drops any buffs
        // the previous AdditiveManager held.
        set
        {
            if (!(value is BattleMain))
            {
                Debug.LogError("BattleMain must implement IBattleMain....");
            }
            _main = value as BattleMain;
            _skill = new Skill(_main, this);
            _skill.listManager = _main.actorListManager;
            additive = new AdditiveManager(this);
        }
    }

    private IAvatar _avatar;

    public IAvatar avatar
    {
        get { return _avatar; }
        protected set { _avatar = value; }
    }

    // 액터의 인덱스
    private FormMapLocation _location;

    public FormMapLocation location
    {
        get { return _location; }
        set { _location = value; }
    }

    private Vector3 _defPosition;
    private Vector3 _goalPosition;

    public Vector3 defPosition
    {
        get { return _defPosition; }
        set { _defPosition = value; }
    }

    /// <summary>
    /// Depth is derived from height: z = 1 + y/2, so y = 100 gives z = 51. goalPosition is where
    /// effects and HUD numbers are placed.
    /// </summary>
    public void SetLocalPosition(Vector3 loc)
    {
        loc.z = 1f + (loc.y / 2f);
        transform.localPosition = loc;
        //Hoge bos경우 보스상의 goalPosition을 가져와서 세팅해줘야한다.
        if (this.isHogeBoss)
        {
            Boss3D b3d = gameObject.GetComponentInChildren<Boss3D>();
            if (b3d)
            {
                goalPosition = this.transform.parent.parent.InverseTransformPoint(b3d.transform.FindChild("goalPosition").position);
            }
            else
            {
                goalPosition = loc;
                Debug.LogError("Cannot find Boss3D Component~!!!!!");
            }
        }
        else
        {
            goalPosition = loc; //보일 위치
        }
    }

    public Vector3 goalPosition
    {
        get { return _goalPosition; }
        set { _goalPosition = value; }
    }

    private int _targetingPoint;

    public int targetingPoint
    {
        get { return _targetingPoint; }
        set { _targetingPoint = value; }
    }

    private Vector3 _effcenterPosition;

    public Vector3 effcenterPosition
    {
        get { return _effcenterPosition; }
        set { _effcenterPosition = value; }
    }

    private Vector3 _effWholeAttackPosition;

    public Vector3 effWholeAttackPosition
    {
        get { return _effWholeAttackPosition; }
        set { _effWholeAttackPosition = value; }
    }

    /// <summary>
    /// Restores a dead actor to the given HP at its default position and fades it back in. It also
    /// clears any wait state, reserved skill, skill icon and all buffs and debuffs.
    /// </summary>
    public void Revival(int hp)
    {
        isDead = false;
        MakeEffectFX("e_10308");
        HP = hp;
        avatar.baseAct = avatar.ACT_STAY;
        SetLocalPosition(defPosition);
        TweenAlpha.Begin(gameObject, 0.5f, 1f);
        ShowTalk(TalkBoxManager.GetRivival(), true);

        //대기 상태 풀기, 턴 초기화, 스킬은 예약도 제거
        isWait = false;
        reservedSkillData = null;
        RemoveSkillIcon();
        additive.RemoveAllBuff();
        additive.RemoveAllDeBuff();

        //투명 상태 관련해서 다시 묻어버리자.
        ShowHPGage(PlayerPrefs.GetInt(PlayerPrefsString.GetBattleGage()) == 0);
        additiveBox.gameObject.SetActive(PlayerPrefs.GetInt(PlayerPrefsString.GetBattleStatus()) == 0);
    }

    /// <summary>
    /// Positive values heal and zero or negative values damage, with hp taken as a signed delta.
    /// subHp ignores zero.
    /// </summary>
    public void ChangeHp(int hp)
    {
        if (hp > 0) addHp(hp);
        else subHp(hp, false);
    }

    public void FriendAttack(int hp)
    {
        if (hp > 0) Debug.LogError("friend attack is heal!!  " + hp);
        else subHp(hp, true);
    }

    /// <summary>
    /// Healing is ignored on a dead actor. Afterwards the avatar's idle act is reset to tired or
    /// stay to match the new HP.
    /// </summary>
    private void addHp(int hp)
    {
        if (isDead) return;

        HP += hp;

        if (isTired)
        {
            avatar.baseAct = avatar.ACT_TIRED;
        }
        else
        {
            avatar.baseAct = avatar.ACT_STAY;
        }
    }

    private void subHp(int hp, bool isFriendAttack)
    {
        if (hp == 0 || isDead) return;

        //거인인 경우, 최대한도까지만 바는 마무리
        if (isHogeBoss == true && !isFriendAttack)
            _main.AddHugeBossDamage(Mathf.Min(HP, -hp));

        //일단 체력은 깎이는거 보여주자
        HP += hp;

        if (isTired)
        {
            avatar.baseAct = avatar.ACT_TIRED;
        }
        else
        {
            avatar.baseAct = avatar.ACT_STAY;
        }

        // isDead is read after HP has changed, so this branch runs on the hit that kills. A player
        // unit that is not outed reports its death by merNo.
        if (isDead)
        {
            if (!isEnemy && isOuted == false)
            {
                main.SendMerDead(merNo);
            }

            // The death clears the reserved skill and refreshes the skill buttons. The actor is
            // also taken out of the action queue so it cannot be dequeued later.
            reservedSkillData = null;
            _main.skillBtnManager.SetSelectedSkill(this);

            //2016.04.22 huge boss dont dying ..
            if(isHogeBoss == true)
                avatar.act(avatar.ACT_DIE);
            else
            {
                MakeEffectFX("e_9998");
                // The fade to 0 starts after 0.5 s and lasts 1 s. When it ends, the GameObject is
                // deactivated.
                UITweener tw_alpha = TweenAlpha.Begin(gameObject, 1f, 0f);
                tw_alpha.delay = 0.5f;
                tw_alpha.onFinished = OnDeadMotionFinished;

                ShowTalk(TalkBoxManager.GetDieMsg(this));
            }
            additive.RunDead();

            _main.actorListManager.RemoveFromNextList(this);
        }
    }

    /// <summary>
    /// Applies the pending damage stored by DoDamage, where a negative value heals. The damage
    /// number is hidden when the hit was evaded. Post-damage effects run only if the actor survived
    /// a positive hit. damage is zeroed afterwards so the hit cannot be applied twice.
    /// </summary>
    protected void OnDamageActFinished()
    {
        ChangeHp(-damage);

        if (damage >= 0 && !_eva)
        {
            MakeHudDamage(damage, iscritical);
        }
        else if (damage < 0)
        {
            MakeHudHeal(-damage);
        }

        if (!isDead && damage > 0)
        {
            additive.RunDamangedAfter();
        }

        damage = 0;
    }

    protected void OnDeadMotionFinished(UITweener tween)
    {
        gameObject.SetActive(false);
    }

    public void UpdateAdditive()
    {
        additive.Update();
    }

    // Attack ------------------------------------------------------ 
    private int _ATTACK_TYPE;

    [HideInInspector]
    public int ATTACK_TYPE
    {
        get { return _ATTACK_TYPE; }
        // Each assignment creates a new Attack bound to the current main's list manager, so main
        // must already be set.
        set
        {
            _ATTACK_TYPE = value;
            _attack = new Attack();
            _attack.listManager = _main.actorListManager;
        }
    }

    public ETweenBox talkBox;
    public UILabel toalBoxLabel;
    public UISprite talkBox_bg;

    private float _hudDelay = 0f;
    protected IAction _attack = null;
    private Skill _skill = null;
    private SkillInfo _reservedSkillData = null;
    private bool iscritical;
    private bool _eva;

    //말풍선 기능 추가
    private void ShowTalk(string msg, float delay, bool ignorePreMsg)
    {
        //거대보스에게는 말풍선을 만들어주지 않는다!
        if (isHogeBoss == true)
            return;
        
        if (ignorePreMsg == true)
        {
            talkBox.SetDefault();
        }
        else if (msg == string.Empty || talkBox.gameObject.activeSelf)
        {
            return;
        }

        toalBoxLabel.text = msg;
        int len = msg.Length;
        if (len == 0 && talkBox_bg != null)
        {
            talkBox_bg.transform.localScale = new Vector3(120f, 25f, 1f);
        }
        else if (talkBox_bg != null)
        {
            // The background widens 5 units per character from a 120 base, so a 10-character
            // message is 170 wide.
            talkBox_bg.transform.localScale = new Vector3(120f + (len * 5f), 25f, 1f);
        }

        talkBox.delay = delay;
        talkBox.Run();
    }

    public void ShowTalk(string msg)
    {
        ShowTalk(msg, 0f, false);
    }

    public void ShowTalk(string msg, float delay)
    {
        ShowTalk(msg, delay, false);
    }

    public void ShowTalk(string msg, bool ignorePreMsg)
    {
        ShowTalk(msg, 0f, ignorePreMsg);
    }

    //광란의 이펙트 보여주기
    public GameObject BerserkEffectFX() {
        GameObject effect = Resources.Load("effect_FX/angry", typeof(GameObject)) as GameObject;

        if (effect == null)
            return null;

        Vector3 loc = new Vector3(this.goalPosition.x, this.goalPosition.y, effect.transform.localPosition.z + this.goalPosition.z);
        return _main.AddBerserkFXEffect(effect, transform);
    }

    // 이펙트 이미지(FX) 만들어 내기
    // 항상 캐릭터 바로 위에다가 만들어서 준다
    public GameObject MakeEffectFX(string effName)
    {
        // The effect name "0" means no effect. Resources that cannot be found are logged and
        // return null.
        if (effName == "0") return null;
        GameObject effect = Resources.Load("effect_FX/" + effName, typeof(GameObject)) as GameObject;
        if (effect == null)
        {
            Debug.Log("effect name is null : " + effName);
            return null;
        }

        // The prefab's own local z is added to the actor's goal depth, so the effect keeps its
        // layer offset relative to the actor.
        Vector3 loc = new Vector3(this.goalPosition.x, this.goalPosition.y, effect.transform.localPosition.z + this.goalPosition.z);
        return _main.addFXEffect(effect, loc);
    }

    //이펙트 이미지(FX) 만들어서 전투 화면 중앙에 띄우는 함수
    public GameObject MakeCenterEffectFX(string effName)
    {
        if (effName == "0") return null;
        GameObject effect = Resources.Load("effect_FX/" + effName, typeof(GameObject)) as GameObject;
        if (effect == null)
        {
            Debug.Log("effect name is null : " + effName);
            return null;
        }

        return _main.addFXEffect(effect, effcenterPosition);
    }

    //이펙트 이미지(FX) 만들어서 전체 공격 효과 범위 중앙에 띄우는 함수
    public GameObject MakeWholeAttackEffectFX(string effName)
    {
        if (effName == "0") return null;
        GameObject effect = Resources.Load("effect_FX/" + effName, typeof(GameObject)) as GameObject;
        if (effect == null)
        {
            Debug.Log("effect name is null : " + effName);
            return null;
        }

        return _main.addFXEffect(effect, effWholeAttackPosition);
    }

    // 고정 이펙트 만들기
    private Dictionary<int, GameObject> _effects = new Dictionary<int, GameObject>();

    /// <summary>
    /// Each effect kind is instantiated once per actor and cached in _effects; later calls reuse
    /// and replay the same instance.
    /// </summary>
    public void MakeEffect(ActorEffect.EFFECTS eff)
    {
        GameObject effObj = null;

        if (_effects.ContainsKey((int)eff))
        {
            effObj = _effects[(int)eff];
        }
        else
        {
            ETweenBox box = null;
            switch (eff)
            {
                case ActorEffect.EFFECTS.CRI:
                    box = _main.effCritical;
                    break;
                case ActorEffect.EFFECTS.EVA:
                    box = _main.effEva;
                    break;
                case ActorEffect.EFFECTS.COUNTER:
                    box = _main.effCount;
                    break;
                case ActorEffect.EFFECTS.TYPE_COUNTER:
                    box = _main.effCountType;
                    break;
                case ActorEffect.EFFECTS.SP_RECOVERY:
                    box = _main.effSpRecovery;
                    break;
            }

            effObj = _main.addInstance(box.gameObject);
            _effects[(int)eff] = effObj;
        }

        // The effect sits 25 units above goalPosition and 405 units in front. For a huge boss the
        // depth comes from the world z of its transform instead of goalPosition.
        if (isHogeBoss == true)
            effObj.transform.localPosition = new Vector3(goalPosition.x, goalPosition.y + 25, transform.position.z + (-405));
        else
            effObj.transform.localPosition = new Vector3(goalPosition.x, goalPosition.y + 25, goalPosition.z + (-405));
        ETweenBox et = effObj.GetComponent<ETweenBox>();
        et.isAutoDeactive = true;
        et.Run();
    }

    // 스킬 아이콘
    public void ShowSkillIcon(string iconName)
    {
        // The icon name "-" means no skill icon.
        if (iconName == "-")
        {
            return;
        }
        // The icon is shown statically at 0.7 alpha as a reservation marker. runSkillIcon
        // additionally plays the box tween when the skill fires.
        skillIconBox.gameObject.SetActive(true);
        skillIconBox.SetDefault();
        thumbnailLoader.setIconAtlas(ref skillIcon);
        skillIcon.spriteName = iconName;
        skillIcon.MakePixelPerfect();
        skillIcon.alpha = 0.7f;
    }

    private void runSkillIcon(string iconName)
    {
        if (iconName == "-")
        {
            return;
        }
        ShowSkillIcon(iconName);
        skillIconBox.Run();
    }

    public void RemoveSkillIcon()
    {
        skillIconBox.gameObject.SetActive(false);
    }

    // Hud(글씨) 만들기
    public void MakeHudHeal(int heal)
    {
        makeHudNumber(_main.hudHeal, heal);
    }

    public void MakeHudDamage(int damage)
    {
        if (damage == 0) return;
        makeHudNumber(_main.hudDamamge, Mathf.Abs(damage));
    }

    public void MakeHudDamage(int damage, bool iscri)
    {
        if (damage == 0) return;

        if (iscri == true)
            makeHudNumber(_main.hudCriDamamge, Mathf.Abs(damage));
        else
            makeHudNumber(_main.hudDamamge, Mathf.Abs(damage));
    }

    private void makeHudNumber(GameObject hud, int damage)
    {
        StartCoroutine(makeHudNumberDelay(hud, damage));
    }

    /// <summary>
    /// Staggers HUD numbers on this actor. A number spawned while _hudDelay is positive waits that
    /// long, and each number adds 0.9 s. For example, two hits in the same frame show at 0 s and
    /// about 0.9 s. Update counts the delay back down to 0.
    /// </summary>
    private IEnumerator makeHudNumberDelay(GameObject hud, int damage)
    {
        if (_hudDelay > 0f)
        {
            yield return new WaitForSeconds(_hudDelay);
        }

        _hudDelay += 0.9f;
        GameObject go = _main.addInstance(hud);
        Vector3 goScale = go.transform.localScale;
        // The instance is shown at double its prefab scale, 50 units above goalPosition and 410
        // units in front.
        go.transform.localScale = new Vector3(go.transform.localScale.x * 2, go.transform.localScale.y * 2, go.transform.localScale.z * 2);
        Vector3 loc;
        if (isHogeBoss == true)
            loc = new Vector3(goalPosition.x, goalPosition.y + 50, transform.position.z + (-410));
        else
            loc = new Vector3(goalPosition.x, goalPosition.y + 50, goalPosition.z + (-410));
        HudForm form = go.GetComponent<HudForm>();
        go.transform.localPosition = loc;
        form.label.text = damage.ToString();
        ETweenBox etween = go.GetComponent<ETweenBox>();
        etween.SetAutoDestroy(true);
        etween.Run();
    }

    // AI
    [HideInInspector]
    public SkillInfo reservedSkillData
    {
        get { return _reservedSkillData; }
        set { _reservedSkillData = value; }
    }

    /// <summary>
    /// Returns false and does nothing for a dead actor. If the additive state forbids a turn or an
    /// attack, the turn is ended, unless this is a burning attack, and false is returned.
    /// </summary>
    public bool DoAttack(bool isBurning)
    {
        if (isDead)
        {
            return false;
        }
        else if (additive.CanTurn != 0 || additive.CanAttack != 0)
        {

            if (!isBurning)
                additive.OnTurnEnded();
            return false;
        }

        isBurringAttack = isBurning;

        //일반 공격일때는 모든 타겟을 보고 공격해주고 버닝상황에서는 단일 타켓팅이므로 이 필드 사용..
        if (!isBurringAttack) _action = _attack;
        else _action = new AttackBurning();

        if (_action.RunAttack(this) == false)
        {
            return false;
        }
        // TURN_STATE stays ATTACK until Update sees the action finish and resets it to STAY.
        TURN_STATE = ActorState.ATTACK;
        return true;
    }


    protected IAction _action;

    public bool DoSkill(SkillInfo skill, bool isBurning)
    {
        // Turn-start effects run before the eligibility checks, so they still apply when the skill
        // is then refused.
        if (!isBurning)
            additive.RunTurnBefore();

        if (isDead || additive.CanTurn != 0 || additive.CanSkill != 0 || skill == null || additive.Chaos != 0)
        {
            return false;
        }

        isBurringAttack = isBurning;

        _action = _skill;
        _action.RunSkill(skill);

        // Only a normal, non-burning use spends SP, plays the icon and clears the reservation. A
        // burning use leaves the reserved skill in place.
        if (!isBurringAttack)
        {
            UseSpBySkill(skill.mForm.sp);
            runSkillIcon(skill.mForm.icon);
            reservedSkillData = null;
            _main.skillBtnManager.SetSelectedSkill(this);
        }

        TURN_STATE = ActorState.SKILL;
        return true;
    }

    /// <summary>
    /// Sorts the skills by AI type and reserves the first AI-enabled skill that the Skill object
    /// allows. If none qualifies and healing is needed, the first AI-enabled FRIENDLY skill is
    /// reserved instead. If neither path finds a skill, the reservation is left unchanged.
    /// </summary>
    public void SelectSkillByAI()
    {
        if (skills.Count == 0)
        {
            return;
        }

        skills.Sort(compareSKill);

        foreach (SkillInfo info in skills)
        {
            if (info.isAiEnabled && _skill.CanSkill4AI(info))
            {
                reservedSkillData = info;
                ShowSkillIcon(reservedSkillData.mForm.icon);
                _main.skillBtnManager.SetSelectedSkill(this);
                return;
            }
        }

        if (_skill.HaveToHealSkill4AI())
        {
            foreach (SkillInfo info in skills)
            {
                if (info.isAiEnabled && info.mForm.aiType == (int)AI_TYPE.FRIENDLY)
                {
                    reservedSkillData = info;
                    ShowSkillIcon(reservedSkillData.mForm.icon);
                    _main.skillBtnManager.SetSelectedSkill(this);
                    return;
                }
            }
        }
    }


    // Damage
    public int DoDamage(int dmg, bool cri, bool eva, int actNo, IActor attacker, string eff)
    {
        if (isDead)
            return 0;
        bool block = false;
        if (dmg > 0)
        {
            lastAttacker = attacker;
            if (additive.ABS_GUARD > 0)
            {
                block = true;
                dmg = 0;
            }
        }

        damage = dmg;

        _eva = eva;
        // An evade discards all damage and skips the damage act, so OnDamageActFinished is reached
        // only through the skip check below.
        if (_eva)
        {
            damage = 0;
            MakeEffect(ActorEffect.EFFECTS.EVA);
            ShowEvaMotion();
            additive.RunEvaAfter();

            //회피는 항상 말풍선이 나온다!
            ShowTalk(TalkBoxManager.GetEvaMsg(), 0.5f);
        }
        else
        {
            if (cri)
            {
                iscritical = true;
                // A critical hit doubles the stored damage, so dmg 40 becomes 80.
                damage = damage * 2;
                MakeEffect(ActorEffect.EFFECTS.CRI);

                //크리티컬은 항상 말풍선이 나온다!
                ShowTalk(TalkBoxManager.GetCriMsg(this), 0.5f);
            }
            else
            {
                iscritical = false;
            }

            // The stored damage is applied only when the damage act finishes, through
            // OnDamageActFinished.
            avatar.onActFinished = OnDamageActFinished;
            act(actNo);

            if (damage > 0 || block)
            {
                //피격시 말풍선 보여주기
                if (block)
                    ShowTalk(TalkBoxManager.GetSGuard(), 0.5f);
                else if (!cri)
                    ShowTalk(TalkBoxManager.GetDamageMsg(this), 0.5f);
                
                //리더의 경우 체력을 공유하는 캐릭터가 있는 경우
                //데미지를 캐릭터에게 전가하자.
                if (isLeader)
                {
                    // A leader passes a share of the hit to each living HP sharer, in list order.
                    // The share is damage × SHAREHP_RATE / 100, capped at the incoming dmg. For
                    // example, a damage of 100 with a rate of 30 moves 30 to the sharer and leaves
                    // 70 on the leader. The loop stops early once the leader's share reaches 0.
                    foreach (EActor sharer in shareHp)
                    {
                        if (sharer.isDead)
                            continue;

                        int reDmg = (int)(damage * (int)(sharer.additive.SHAREHP_RATE) / 100.0f);
                        if (reDmg > dmg) reDmg = dmg;
                        damage -= reDmg;
                        sharer.ChangeHp(-reDmg);

                        sharer.MakeHudDamage(reDmg, iscritical);
                        sharer.act(actNo);
                        sharer.ShowTalk(TalkBoxManager.GetShareHp());
                        if (damage <= 0)
                        {
                            damage = 0;
                            break;
                        }
                    }
                }

                MakeEffectFX(eff);
            }
        }

        // If the avatar is still in its idle act, then no damage animation started and its finish
        // callback will not fire, so the pending damage is applied after 0.1 s instead.
        actNo = avatar.currentActNo;

        if (actNo == avatar.baseAct)
        {
            StartCoroutine(SkipDamageAct());
        }
        return Mathf.Max(0, damage);
    }

    private IEnumerator SkipDamageAct()
    {
        yield return new WaitForSeconds(0.1f);
        OnDamageActFinished();
    }

    private List<IActor> _shareHp = new List<IActor>();

    public List<IActor> shareHp
    {
        get { return _shareHp; }
    }

    //=======================================

    private void Update()
    {
        if (_main.giveUp)
        {
            return;
        }

        // _action.Update returning false marks the action as finished, which returns the actor to
        // STAY.
        if (_action != null && !_action.Update())
        {
            _action = null;
            TURN_STATE = ActorState.STAY;
        }

        if (_hudDelay > 0f)
        {
            _hudDelay -= Time.deltaTime;
            if (_hudDelay < 0f)
            {
                _hudDelay = 0f;
            }
        }
    }

    // ACT 함수는 해당 ACT_ 몇번으로 움직일건지 지정해주시면 됩니다
    public void act(int act)
    {
        // Acts on a dead actor are ignored. This also applies to HP sharers hit through a leader.
        if (isDead)
        {
            return;
        }
        avatar.act(act);
    }

    [HideInInspector]
    public delegate void actFinished();

    /// <summary>
    /// The callback is assigned even when the actor is dead and the act itself is skipped.
    /// </summary>
    private void act(int actNo, actFinished finishFn)
    {
        avatar.onActFinished = finishFn;
        act(actNo);
    }

    // 평타 때리기
    public void ActAttack(actFinished finishFn)
    {
        act(avatar.ACT_ATTACK, finishFn);
        ESoundManager.Instance.Play(sndAttack);
    }

    //스킬 쓰기
    public void ActSkill(int actNo, actFinished finishFn)
    {
        act(actNo, finishFn);
    }

    public abstract void ShowEvaMotion();

    public abstract void MakeAvatar(string id, bool isBack);
    public abstract System.Collections.IEnumerator MakeAvatarAsync(string id, bool isBack);
    public abstract void OnTrigger(string trigger, Transform at);
}

public class SkillQ
{
    public SkillQ()
    {
    }
}
