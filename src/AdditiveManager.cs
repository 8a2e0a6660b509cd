/*
 * Keeps one actor's list of active Additive effects plus the stat totals they contribute, and
 * passes battle events out to that list. Hooks such as GetDamage, AttackBefore and ModifyCri walk
 * the list in insertion order and usually stop at the first additive that claims the event, while
 * ModifyDamage lets every additive adjust a running total. Removal has two phases: Remove and the
 * RemoveBy methods flag an entry and drop its head-up icon, and the entry leaves _list only when
 * OnTurnEnded sweeps it. Icons live under the actor's additiveBox and are matched back by sprite
 * name.
 */
using UnityEngine;


using System.Collections.Generic;

using ZALLEREX;



public class AdditiveManager

{

	IActor _actor;



	/// <summary>
	/// Entries flagged isRemove stay here until OnTurnEnded; most loops below skip them.
	/// </summary>
	List<Additive> _list = new List<Additive>();



	/// <summary>
	/// Read through PHYSICS_ATTACK, SKILL_ATTACK and PHYSICS_DEF below; the first two never read
	/// back below 1.
	/// </summary>
	SecInt _PHYSICS_ATTACK = 0;

	SecInt _SKILL_ATTACK  = 0;

	SecInt _PHYSICS_DEF  = 0;

	

	public SecFloat EVA_RATE = 0;

	public SecInt HP_MAX = 0;

	public SecInt COUNT_RATE = 0;

	public SecInt CRI_RATE = 0;

	public SecInt HEAL_POWER = 0;

	public SecInt HIT_RATE = 0;

	public SecInt SP_SPEED = 0;

	public SecInt DOUBLE_ATTACK_RATE = 0;

	public SecInt DOUBLE_ATTACK_COUNT = 0;

	public SecInt SPLASH_HORIZEN_RATE = 0;

	public SecInt SPLASH_VERTICAL_RATE = 0;

	public SecInt SPLASH_EVERY_RATE = 0;

	public SecInt AGGRO = 0;

	public SecInt AGGRO_BACKLINE = 0;

	

	public SecInt DEBUFF_GUARD = 0;

	public SecInt ABS_GUARD = 0;

	public SecInt TIRED_CRI_RATE = 0;

	public SecInt TIRED_PHYSICS_DEF = 0;

	public SecInt TIRED_AGGRO = 0;

	public SecInt TIRED_HEALPOWER = 0;

	public SecInt BLEEDING = 0;

	public SecInt BLEEDING_AGGRO = 0;

	public SecInt TARGETTING_HP = 0;

	public SecInt SHAREHP_RATE = 0;

	public SecInt POISON_DEFENCE_RATE = 0;

	public SecInt CHAOS_DEFENCE_RATE = 0;

	public SecInt BLEEDING_DEFENCE_RATE = 0;

	public SecInt CANTATTACK_DEFENCE_RATE = 0;

	public SecInt CANTSKILL_DEFENCE_RATE = 0;

	public SecInt CANTTURN_DEFENCE_RATE = 0;

	/// <summary>
	/// These two start at 100 and 1 instead of 0, unlike the other totals.
	/// </summary>
	public SecInt STAGE_EFF_AMP = 100;

	public SecFloat INCREASE_STAT = 1f;

	

	/// <summary>
	/// Backing counters for the properties at the end of the class; their setters clamp them to
	/// zero or more.
	/// </summary>
	int _CanTurn;

	int _CanSkill;

	int _CanAttack;

	int _Chaos;

	

	public List<IAdditiveAttackEffect> attackEffect = new List<IAdditiveAttackEffect>();

	public List<IAdditiveSpDecrease> spDecrease = new List<IAdditiveSpDecrease>();

	

	public int TP_SPEED;



	public int BIG_MODE_CNT;



	public AdditiveManager( IActor actor )

	{

		_actor = actor;

	}



	public void Update()

	{

		int i=0;

		int cnt = _list.Count;



		// cnt is read once, so additives appended during an Update call are not updated until the
		// next call.
		for( ; i<cnt; ++i )

		{

				_list[i].Update();

		}

	}



	public List<IActor> GetTarget()

	{

		List<IActor> actors = null;

		int i=0;

		int cnt = _list.Count;



		for( ; i<cnt; ++i )

		{

			// The first live additive that returns a non-null list decides the target, and later
			// ones are not asked.
			if( _list[i].isRemove ) continue;

			actors = _list[i].GetTarget();



			if( actors != null ) break;

		}



		return actors;

	}



	public void AttackBefore( IAction action )

	{

		int i=0;

		int cnt = _list.Count;



		for( ; i<cnt; ++i )

		{

			if( _list[i].isRemove ) continue;

			// The first additive returning true consumes the event, and the remaining ones are not
			// called.
			if( _list[i].AttackBefore(action) )

			{

				break;

			}

		}

	}

	

	public bool GetDamage( IActor target, ref int dmg )

	{

		int i=0;

		int cnt = _list.Count;

		for( ; i<cnt; ++i )

		{

			if( _list[i].isRemove ) continue;

			// dmg is passed by reference, so the additive that returns true has already written
			// the final value, and additives before it may have changed it too.
			if( _list[i].GetDamage(target, ref dmg) )

			{

				return true;

			}

		}



		return false;

	}

	

	public bool GetSkillDamage( IActor target, SkillInfo skill, ref int dmg )

	{

		int i=0;

		int cnt = _list.Count;

		for( ; i<cnt; ++i )

		{

			if( _list[i].GetSkillDamage(target, skill, ref dmg) )

			{

				return true;

			}

		}



		return false;

	}



	public bool ModifyCri( IActor target, bool cri )

	{

		int i = 0;

		int cnt = _list.Count;



		for( ; i<cnt; ++i )

		{

			if( _list[i].isRemove ) continue;

			// A single true from any live additive forces a critical; otherwise the incoming value
			// is returned, so this loop can turn a normal hit into a critical but never the
			// reverse.
			if( _list[i].ModifyCri(target, cri) )

				return true;

		}



		return cri;

	}



	public int ModifyDamage( IActor target, IActor attacker, int dmg, bool isAttacker )

	{

		int i=0;

		int cnt = _list.Count;



		for( ; i<cnt; ++i )

		{

			Additive ad = _list[i];

			if( ad.isRemove ) continue;



			// Each delta is computed from the running total, so order matters: with dmg 100, a
			// first additive returning 20 gives 120, and the next one sees 120.
			dmg += ad.ModifyDamage(target, attacker, dmg, isAttacker);



			// An additive that flags itself during the call loses its icon now but stays in _list
			// until OnTurnEnded.
			if( ad.isRemove )

				Remove( ad );

		}



		return dmg;

	}

	

	public int ModifySkillDamage( IActor target, IActor attacker, int dmg, bool isAttacker )

	{

		int i=0;

		int cnt = _list.Count;



		for( ; i<cnt; ++i )

		{

			Additive ad = _list[i];

			if( ad.isRemove ) continue;



			dmg += ad.ModifySkillDamage(target, attacker, dmg, isAttacker);



			if( ad.isRemove )

				Remove( ad );

		}



		return dmg;

	}



	public int ModifyHealDamage( int heal )

	{

		int i=0;

		int cnt = _list.Count;



		for( ; i<cnt; ++i )

		{

			Additive ad = _list[i];

			if( ad.isRemove ) continue;



			// Only the first live Additive158 changes the heal; any later ones are ignored.
			if( ad is Additive158 )

				return ((Additive158)ad).ModifyHeal( heal );

		}



		return heal;

	}



	public bool Add( Additive ad )

	{

		if( ad == null ) return false;



		// While DEBUFF_GUARD is positive, every debuff is refused before its Add runs.
		if( DEBUFF_GUARD > 0 )

		{

			if( ad.isDebuff )

			{

				return false;

			}

		}



		// Add runs even when addList is false, so such an additive applies its effect once and is
		// never tracked, given an icon or removed here; the method still returns true.
		ad.Add();

		if( ad.addList )

		{

			_list.Add( ad );



			AddIcon( ad.headUpIcon );

		}

		return true;

	}



	public T FindAdditive<T>() where T : Additive

	{

		int i=0;

		int cnt = _list.Count;



		for( ; i<cnt; ++i )

		{

			if( _list[i] is T && _list[i].isRemove == false )

				return ( _list[i] as T );

		}



		return null;

	}



	public List<T> FindAdditives<T>() where T : Additive

	{

		List<T> ts = new List<T>();



		int i=0;

		int cnt = _list.Count;



		for( ; i<cnt; ++i )

		{

			if( _list[i] is T && _list[i].isRemove == false )

				ts.Add( _list[i] as T );

		}



		return ts;

	}



	public int GetDebuffCount()

	{

		int cnt = 0;



		foreach( var ad in _list )

		{

			// isActive is also required, so inactive entries count toward neither total.
			if( ad.isDebuff && ad.isActive && ad.isRemove == false )

				cnt += 1;

		}



		return cnt;

	}



	public int GetBuffCount()

	{

		int cnt = 0;



		foreach( var ad in _list )

		{

			if( ad.isBuff && ad.isActive && ad.isRemove == false )

				cnt += 1;

		}



		return cnt;

	}



	void AddIcon( string icon )

	{

		// An empty name means the additive shows no icon; RemoveIcon uses the same check.
		if( icon == string.Empty ) return;



		// Clones the actor's template icon under additiveBox with the template's local scale and z
		// set to 0; repositionNow makes the box lay out its children again.
		GameObject obj = (GameObject)GameObject.Instantiate( _actor.additiveIcon );



		obj.transform.parent = _actor.additiveBox.transform;

		obj.transform.localScale = _actor.additiveIcon.transform.localScale;

		obj.transform.localPosition = new Vector3( obj.transform.localPosition.x, obj.transform.localPosition.y, 0.0f );

		obj.GetComponent<UISprite>().spriteName = icon;



		_actor.additiveBox.repositionNow = true;

	}



	void RemoveIcon( string icon )

	{

		if( icon == string.Empty ) return;



		foreach( Transform t in _actor.additiveBox.transform )

		{

			// Only the first icon with this sprite name is removed, so two additives sharing an
			// icon each take away one.
			if( t.GetComponent<UISprite>().spriteName == icon )

			{

				// Blanking the name and deactivating before Destroy matters because Destroy
				// completes at the end of the frame: without them, a second removal in the same
				// frame could match this dying icon again.
				t.GetComponent<UISprite>().spriteName = string.Empty;

				t.gameObject.SetActive( false );

				GameObject.Destroy( t.gameObject );

				_actor.additiveBox.repositionNow = true;

				break;

			}

		}

	}



	public void OnTurnEnded()

	{

		// Walking backwards keeps RemoveAt from skipping the entry after a removed one.
		for( int i=_list.Count-1; i>=0; --i )

		{

			Additive ad = _list[i];



			if( ad.isRemove )

				_list.RemoveAt( i );

			else

			{

				if( ad.addCategory != ADD_CATEGORT.TURN ) continue;

				// addTurn -1 marks an additive with no turn limit.
				if( ad.addTurn == -1 ) continue;



				// The counter is decremented first and expires only below zero: addTurn 1 becomes
				// 0 and survives, then becomes -1 on the next call and is removed.
				if( ( ad.addTurn -= 1 ) < 0 )

				{

					if( ad.headUpIcon != string.Empty )

						RemoveIcon( ad.headUpIcon );



					// Here the entry leaves the list at once and ad.Remove() is called directly,
					// not through Remove.
					_list.RemoveAt( i );

					ad.Remove();

				}

			}

		}

	}



	/// <summary>
	/// Drops the icon and runs the additive's removal but leaves it in _list; callers set or rely
	/// on isRemove so that the next OnTurnEnded sweeps it.
	/// </summary>
	public void Remove( Additive ad )

	{

		RemoveIcon( ad.headUpIcon );

		ad.Remove();

	}



	public void RemoveByAddNo( int addNo )

	{

		for( int i=_list.Count-1; i>=0; --i )

		{

			if( _list[i].info.add_no == addNo && _list[i].isRemove == false )

			{

				// Flagging before Remove keeps later queries from seeing the entry and lets
				// OnTurnEnded drop it.
				_list[i].isRemove = true;

				Remove( _list[i] );

			}

		}

	}



	public void RemoveAllDeBuff()

	{

		for( int i=_list.Count-1; i>=0; --i )

		{

			if( _list[i].isDebuff && _list[i].isActive && _list[i].isRemove == false )

			{

				_list[i].isRemove = true;

				Remove( _list[i] );

			}

		}

	}



	public void RemoveAllBuff()

	{

		for( int i=_list.Count-1; i>=0; --i )

		{

			if( _list[i].isBuff && _list[i].isActive && _list[i].isRemove == false )

			{

				_list[i].isRemove = true;

				Remove( _list[i] );

			}

		}

	}



	public void RunWaveStart()

	{

		List<Additive> adList = new List<Additive>();



		// Matches are copied first because Run may change _list, and changing a List during
		// foreach would throw.
		foreach( var ad in _list )

		{

			if( ad.trigerWaveStart == true && ad.isRemove == false )

				adList.Add( ad );

		}



		foreach( var ad in adList )

			ad.Run();

	}



	public void RunEvaAfter()

	{

		List<Additive> adList = new List<Additive>();



		foreach( var ad in _list )

		{

			if( ad.trigerEva == true && ad.isRemove == false )

				adList.Add( ad );

		}



		foreach( var ad in adList )

			ad.Run();

	}



	public void RunEnemyEvaAfter()

	{

		List<Additive> adList = new List<Additive>();



		foreach( var ad in _list )

		{

			if( ad.trigerEnemyEva == true && ad.isRemove == false )

				adList.Add( ad );

		}



		foreach( var ad in adList )

			ad.Run();

	}



	public void RunDead()

	{

		int i=0;

		int cnt = _list.Count;



		// Unlike the snapshot loops above, this one indexes up to the cached count, so additives
		// added by Run are not triggered.
		for( ; i<cnt; ++i )

		{

			Additive ad = _list[i];



			if( ad.trigerDead == true && ad.isRemove == false )

			{

				ad.Run();



				if( ad.isRemove ) Remove( ad );

			}

		}

	}



	public void RunCri()

	{

		int i=0;

		int cnt = _list.Count;



		for( ; i<cnt; ++i )

		{

			if( _list[i].trigerCri == true && _list[i].isRemove == false )

				_list[i].Run();

		}

	}



	public void RunTurnBefore()

	{

		int i=0;

		int cnt = _list.Count;



		for( ; i<cnt; ++i )

		{

			if( _list[i].trigerTurnBefore == true && _list[i].isRemove == false )

				_list[i].Run();

		}

	}



	public void RunDamangedAfter()

	{

		int i=0;

		int cnt = _list.Count;



		for( ; i<cnt; ++i )

		{

			if( _list[i].trigerDamagedAfter == true && _list[i].isRemove == false )

				_list[i].Run();

		}

	}



	public int CanTurn

	{

		get { return this._CanTurn; }

		// Any assignment, even of the current value, clears the actor's reserved skill and its
		// icon; values below 0 are stored as 0.
		set { if( _actor != null ) { _actor.reservedSkillData = null; _actor.RemoveSkillIcon(); } this._CanTurn = Mathf.Max( 0, value ); }

	}



	public int CanSkill 

	{

		get { return this._CanSkill; }

		set { if( _actor != null ) { _actor.reservedSkillData = null; _actor.RemoveSkillIcon(); } this._CanSkill = Mathf.Max( 0, value ); }

	}



	public int CanAttack

	{

		get { return this._CanAttack; }

		// Unlike the other three counters, setting this one leaves the reserved skill alone.
		set { this._CanAttack = Mathf.Max( 0, value ); }

	}



	public int Chaos

	{

		get { return this._Chaos; }

		set { if( _actor != null ) { _actor.reservedSkillData = null; _actor.RemoveSkillIcon(); } this._Chaos = Mathf.Max( 0, value ); }

	}



	public int PHYSICS_ATTACK

	{

		// Reads floor at 1 while the setter stores the raw value, so storing 0 or -5 reads back as
		// 1.
		get { return _PHYSICS_ATTACK<1 ? 1 : _PHYSICS_ATTACK; }

		set { _PHYSICS_ATTACK = value; }

	}



	public int SKILL_ATTACK

	{

		get { return _SKILL_ATTACK<1 ? 1 : _SKILL_ATTACK; }

		set { _SKILL_ATTACK = value; }

	}



	public int PHYSICS_DEF

	{

		get { return _PHYSICS_DEF; }

		set { _PHYSICS_DEF = value; }

	}

}
