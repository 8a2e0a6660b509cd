/*
 * Holds an actor's battle stats and flags. Base values are kept in SecInt/SecFloat wrappers and
 * combined with bonuses from an AdditiveManager. Most stat getters add the additive bonus to the
 * base, multiply by additive.INCREASE_STAT and truncate to an integer, while the _BASE getters
 * return the raw base. The HP setter clamps the value, sets the tired and dead flags, and updates
 * either the boss HP display or the actor's own slider. TP and SP are 0–100 meters that UpdateTp
 * and UpdateSp fill while the actor is outside the ATTACK and SKILL states. A subclass must set
 * additive before any stat getter is read, because those getters dereference it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EActorStatus : MonoBehaviour {
    #region 게이지 MAX 관련..

    public const float TP_MAX = 100f;
    public const float SP_MAX = 100f;

    #endregion
	
	public UISprite typeBadge;
	public UISlider gageHP;

	[HideInInspector]
	public BattleMain _main;
	
	private ActorState _TURN_STATE; // 현재 턴에 어떤 포지션에 있는지
	private bool _isWait;  // 배틀 초기때 한방 기다림..
	
	// 캐릭터 기본 속성(배틀내에서 변하면 안됨)
	[HideInInspector]
    public bool isHogeBoss;
    
    [HideInInspector]
    public int tribeType = 0;

	private int _attackType;
	
	private int _battleType;
	

    public int HP_MAX { 
		// The additive HP bonus is added but, unlike the other stats, is not scaled by
		// INCREASE_STAT.
		get { return (int)_HP_MAX + (int)additive.HP_MAX; } 
		set { _HP_MAX = (SecInt)value; } 
	}
    private SecInt _HP_MAX = (SecInt)0;

    public virtual int HP {
        get { return (int)_HP; }
        set {
            // Once the actor is dead, later writes are ignored, so this setter cannot bring HP
            // back.
            if (_isDead)
                return;

            _HP = (SecInt)value;
            if (HP < 0)
                _HP = (SecInt)0;

            // The actor is tired below 20% of HP_MAX. With HP_MAX 100, an HP of 19 is tired and 20
            // is not. Tired actors add the TIRED_ bonuses in PHYSICS_DEF and CRI_RATE.
            _isTired = HP < HP_MAX * 0.2f;

            // Reaching zero plays the death sound, marks the actor dead and resets the turn state
            // to STAY. The clamp to HP_MAX applies only to living values.
            if (HP <= 0) {
                ESoundManager.Instance.Play(sndDead);
                _isDead = true;
                _TURN_STATE = ActorState.STAY;
            }
            else if (HP > HP_MAX) {
                _HP = (SecInt)HP_MAX;
            }

            // A boss reports to the main scene's boss HP display instead of its own gauge slider.
            if (isHogeBoss) {
                _main.bossInfoManager.SetHp(HP_MAX, HP, (float)HP / HP_MAX);
            }
            else {
                gageHP.sliderValue = (float)HP / HP_MAX;
            }
        }
    }
    protected SecInt _HP = (SecInt)1;

    public float TP {
        get { return (float)_TP; }
        set {
            // TP is clamped to 0–100, the same upper bound as TP_MAX.
            _TP = (SecFloat)value;
            if (TP <= 0)
                _TP = (SecFloat)0f;
            else if (TP > 100)
                _TP = (SecFloat)100f;
        }
    }
    private SecFloat _TP = (SecFloat)0f;
    
    [HideInInspector]
    public float SP {
        get { return _SP; }
        set {
            // SP is kept as a plain float, unlike TP, and is clamped to 0–100 the same way.
            _SP = value;
            if (_SP <= 0)
                _SP = 0;
            else if (_SP > 100)
                _SP = 100;
        }
    }
    private float _SP;
     
    public int LP {
        get { return _LP; }
        set { _LP = value; }
    }
    private int _LP;
    
    public int PHYSICS_ATTACK { 
		// Example: a base of 100, an additive bonus of 20 and an INCREASE_STAT of 1.1 give
		// (int)(120 × 1.1) = 132.
		get { return (int)(((int)_PHYSICS_ATTACK + additive.PHYSICS_ATTACK) * (float)additive.INCREASE_STAT); } 
		set { _PHYSICS_ATTACK = (SecInt)value; } 
	}
    private SecInt _PHYSICS_ATTACK = (SecInt)0;

    public int SKILL_ATTACK { 
		get { return (int)(((int)_SKILL_ATTACK + additive.SKILL_ATTACK) * (float)additive.INCREASE_STAT); } 
		set { _SKILL_ATTACK = (SecInt)value; } 
	}
    private SecInt _SKILL_ATTACK = (SecInt)0;
	
	public int PHYSICS_DEF_BASE {
		get { return Mathf.Max(0, (int)_PHYSICS_DEF); }
	}

    public int PHYSICS_DEF {
        get {
            // Tired actors also add TIRED_PHYSICS_DEF. Either way the result is floored at 0, so
            // negative bonuses cannot push defence below zero.
            int temp = 0;
            if (isTired) {
                temp = (int)(((int)_PHYSICS_DEF + additive.PHYSICS_DEF + (int)additive.TIRED_PHYSICS_DEF) * (float)additive.INCREASE_STAT);
                return Mathf.Max(temp, 0);
            }

            temp = (int)(((int)_PHYSICS_DEF + additive.PHYSICS_DEF) * (float)additive.INCREASE_STAT);
            return Mathf.Max(temp, 0);
        }
        set { _PHYSICS_DEF = (SecInt)value; }
    }
    private SecInt _PHYSICS_DEF = (SecInt)0;

    public float EVA_RATE { 
		// The property is typed float, but the result is truncated to a whole number.
		get { return (int)(((float)_EVA_RATE + (float)additive.EVA_RATE) * (float)additive.INCREASE_STAT); } 
		set { _EVA_RATE = (SecFloat)value; } 
	}
    private SecFloat _EVA_RATE = (SecFloat)0f;

    public int COUNT_RATE { 
		get { return (int)(((int)_COUNT_RATE + (int)additive.COUNT_RATE) * (float)additive.INCREASE_STAT); } 
		set { _COUNT_RATE = (SecInt)value; } 
	}
    private SecInt _COUNT_RATE = (SecInt)0;

    public float CRI_RATE { 
		get { 
			if (isTired) {
				// The base and bonuses are truncated to int before they are summed, so a base of
				// 5.7 counts as 5.
				return (int)(((int)(float)_CRI_RATE + (int)additive.CRI_RATE + (int)additive.TIRED_CRI_RATE) * (float)additive.INCREASE_STAT); 
			}
			
			return (int)(((int)(float)_CRI_RATE + (int)additive.CRI_RATE) * (float)additive.INCREASE_STAT); 
		} 
		set { _CRI_RATE = (SecFloat)value; } 
	}
    private SecFloat _CRI_RATE = (SecFloat)0f;

	public int HEAL_POWER_BASE {
		get { return (int)_HEAL_POWER; }
	}
	
    public int HEAL_POWER {
        get { return (int)(((int)_HEAL_POWER + (int)additive.HEAL_POWER) * (float)additive.INCREASE_STAT); }
        set { _HEAL_POWER = (SecInt)value; }
    }
    private SecInt _HEAL_POWER = (SecInt)0;

    public float HIT_RATE {
        get { return (int)(((int)(float)_HIT_RATE + (int)additive.HIT_RATE) * (float)additive.INCREASE_STAT); }
        set { _HIT_RATE = (SecFloat)value; }
    }
    private SecFloat _HIT_RATE = (SecFloat)0f;

    public int SP_SPEED_BASE {
        get { return (int)_SP_SPEED; }
    }

    public int SP_SPEED {
        get {
			// Floored at 0. TP_SPEED has no such floor.
			int temp = (int)_SP_SPEED + (int)additive.SP_SPEED;
            return Mathf.Max(0, temp);
        }
        set { _SP_SPEED = (SecInt)value; }
    }
    public int TP_SPEED_BASE {
        get { return (int)_TP_SPEED; }
    }

    public int TP_SPEED {
        get { return (int)_TP_SPEED + additive.TP_SPEED; }
        set { _TP_SPEED = (SecInt)value; }
    }

    private SecInt _SP_SPEED = (SecInt)0;
    private SecInt _TP_SPEED = (SecInt)0;
    
    
    /// <summary>
    /// Backs both the protected damage property and the read-only lastDamage.
    /// </summary>
    private SecInt _damage = (SecInt)0;
    public int DOUBLE_ATTACK_RATE { 
		get { 
			// Comes only from additive; there is no stored base value.
			return (int)additive.DOUBLE_ATTACK_RATE;
		}
	}

    public int RANGE {
        get { return _RANGE; }
        set { _RANGE = value; }
    }
    private int _RANGE;
    
    
    public List<SkillInfo> skills {
        get { return _skills; }
    }
    
    public void SetSkills(List<SkillInfo> skills) {
    	_skills = skills;
	}
    private List<SkillInfo> _skills;
	
	public List<SkillInfo> skillsPassive {
		get { return _skillsPassive; }
		set { _skillsPassive = value; }
	}
	private List<SkillInfo> _skillsPassive;
	
    public bool isEnemy {
		get { return _isEnemy; }
		set { _isEnemy = value; }
	}
    private bool _isEnemy;

    public bool isLeader {
        get { return _isLeader; }
        set { _isLeader = value; }
    }
    private bool _isLeader;

    public bool isFriend {
        get { return _isFriend; }
        set { _isFriend = value; }
    }
    private bool _isFriend;

    public bool isDead {
        get { return _isDead; }
        protected set { _isDead = value; }
    }
    private bool _isDead;

    public bool isOuted {
        get { return _isOuted; }
        set { _isOuted = value; }
    }
    private bool _isOuted;

    public IActor lastAttacker {
        get { return _lastAttacker; }
        protected set { _lastAttacker = value;}
    }
    private IActor _lastAttacker;

    protected int damage {
        get { return (int)_damage; }
        set { _damage = (SecInt)value; }
    }

    public int lastDamage {
        get { return (int)_damage; }
    }

    public bool isTired {
        get { return _isTired; }
    }
    private bool _isTired;

    public bool isBurringAttack {
        get { return _isBurringAttack; }
        protected set { _isBurringAttack = value; }
    }
    private bool _isBurringAttack;

    public AdditiveManager additive {
        get { return _additive; }
        protected set { _additive = value; }
    }
    private AdditiveManager _additive;

    public bool IsMaxHP() {
        return HP >= HP_MAX;
    }

    public bool IsMaxTp() {
        return TP >= TP_MAX;
    }

    public bool UpdateTp(float delta) {
        // Returns true only on the tick that fills TP. A meter that is already full, or an actor
        // in ATTACK or SKILL, returns false and leaves TP unchanged. Example: a TP_SPEED of 50
        // with a delta of 2 adds 1 point.
        if (IsMaxTp()) {
            return false;
        }

        if (TURN_STATE == ActorState.ATTACK || TURN_STATE == ActorState.SKILL) {
            return false;
        }

        TP += TP_SPEED * 0.01f * delta;
        return IsMaxTp();
    }

    public void UseTpByAttack() {
        TP = 0;
    }
    public bool IsMaxSp() {
        return _SP >= SP_MAX;
    }

    public void UseSpBySkill(int sp) {
        // Each spDecrease effect in turn reshapes the cost before it is subtracted. The SP setter
        // then clamps the result at 0.
        foreach(IAdditiveSpDecrease decrease in additive.spDecrease) {
            sp = decrease.DecreaseSp(sp);
        }
        
        SP -= sp;
    }

    /// <summary>
    /// Unlike UpdateTp, this returns nothing. The sound plays only on the tick that brings SP to
    /// SP_MAX.
    /// </summary>
    public void UpdateSp(float delta) {
        if (TURN_STATE == ActorState.ATTACK || TURN_STATE == ActorState.SKILL)
            return;

        if (IsMaxSp())
            return;

        SP += SP_SPEED * 0.01f * delta;

        if (IsMaxSp()) {
            ESoundManager.Instance.Play("event_29");
        }
    }

    public ActorState TURN_STATE {
        get { return _TURN_STATE; }
        set { _TURN_STATE = value;}
    }

    public bool isWait {
        get { return _isWait; }
        set { _isWait = value;}
    }

    public int TEMP_PHYSICS_ATTACK {
        get { return _TEMP_PHYSICS_ATTACK; }
        set { _TEMP_PHYSICS_ATTACK = value; }
    }
    private int _TEMP_PHYSICS_ATTACK;

    public int TEMP_SKILL_ATTACK {
        get { return _TEMP_SKILL_ATTACK; }
        set { _TEMP_SKILL_ATTACK = value; }
    }
    private int _TEMP_SKILL_ATTACK;

    public int TEMP_PHYSICS_DEF {
        get { return _TEMP_PHYSICS_DEF; }
        set { _TEMP_PHYSICS_DEF = value; }
    }
    private int _TEMP_PHYSICS_DEF;
    
    public string sndAttack;
    public string sndDead;
    public int _stargrade;
    
    [HideInInspector]
    public int battleType {
		get { return _battleType; }
		set { 
			_battleType = value; 
			// Bosses skip the badge update. The badge uses attackType as it stands now, so
			// changing attackType later does not refresh the badge.
			if(isHogeBoss) return;
            typeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_battleType, attackType);
		}
	}
	
	[HideInInspector]
	public int attackType {
		get { return _attackType; }
		set { _attackType = value; }
	}

    public int stargrade {
        get { return _stargrade; }
        set { _stargrade = value; }
    }

    public bool isChaos {
        get { return _isChaos; }
        set { _isChaos = value; }
    }
    private bool _isChaos;
}
