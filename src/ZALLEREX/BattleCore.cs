/*
 * Abstract MonoBehaviour base for one kind of battle: subclasses supply stage data, waves, NPC
 * passives and completion reporting, and signal progress through the three delegate fields. The
 * main setter also caches the user's info, so main must be assigned before the friend setters,
 * which write into main._reward. It must also come before WriteItemInfo, which reads that cached
 * info. The two writers emit fixed "items" and "party" arrays into a JSON request built by
 * subclasses.
 */
using UnityEngine;

using LitJson;



namespace ZALLEREX

{
public abstract class BattleCore : MonoBehaviour

{

	public delegate void CompleteStartBattle();

	public delegate void CompleteGetNextWave();

	public delegate void CompleteBattleComplete(int type);



	public CompleteStartBattle completeStartBattle;

	public CompleteGetNextWave completeGetNextWave;

	public CompleteBattleComplete completeBattleComplete;



	BattleMain _main;



	protected UserInfo _userInfo;

	HeroInfo _friend;

	HeroInfo _clsEnemyHero;

	MercenaryInfo _merfriend;

	protected GuildInfo.GuildBuff _clsEnemyGuildBuff;

	public int battleCompleteType;



	protected DataFormStage _stageData;



	public BattleMain main

	{

		protected get { return this._main; }

		// Assigning main is the only place _userInfo is filled from GameInfo.
		set { this._main = value; _userInfo = GameInfo.Instance.mUserInfo; }

	}



	public HeroInfo friend

	{

		get { return this._friend; }

		protected set { this._friend = value; main._reward.friendHero = value; }

	}



	public HeroInfo clsEnemyHero

	{

		get { return this._clsEnemyHero; }

		protected set { this._clsEnemyHero = value; }

	}



	public MercenaryInfo merfriend

	{

		get { return this._merfriend; }

		protected set { this._merfriend = value; main._reward.friendMer = value; }

	}



	public GuildInfo.GuildBuff clsEnmeyGuildBuff

	{

		get { return this._clsEnemyGuildBuff; }

	}



	public DataFormStage stageData

	{

		get { return this._stageData; }

	}



	public abstract void GetStageData();

	public abstract void StartBattle();

	public abstract bool NextWaveParse();

	public abstract bool GetNextWave();



	public abstract void RunNpcPassive();

	public abstract void SendBattleComplete();



	public abstract int GetStageType();

	public abstract string GetMapName();

	public abstract void OutBattle();



	public virtual void MakeFriend()

	{

		// Clearing friend also clears main._reward.friendHero through the setter.
		friend = null;

	}



	public virtual void GetRaidData()

	{

		// BossRaid

	}



	public virtual void RefreshBossHp()

	{

		// BossRaid

	}



	public virtual void AddHugeBossDamage( int damage )

	{

		// BossRaid

	}



	protected void WriteItemInfo( JsonWriter writer )

	{

		writer.WritePropertyName( "items" );



		writer.WriteArrayStart();

		{

			int i = 0;



			// In the colosseum or a PVP field no items are sent, so the array holds six zeros.
			if( GlobalPlacement.Instance().isColosseum || (main.fieldData != null && main.fieldData.fieldType == (int)FIELD_IMPLEMENT.PVP ) )

			{

				//do  nothing

			}

			else

				foreach( var inven in _userInfo.GetInventoryBattlePassive() )

				{

					// In boss raids item number 10114 is left out and does not use a slot.
					if( GlobalPlacement.Instance().isBossRaid && inven.Value.mItemInfoNo == 10114 )

					{

						continue;

					}



					writer.Write( inven.Value.mItemInfoNo );

					++i;

				}



			// Pads with zeros up to six entries; when more than six items are listed, all are
			// written and no padding follows.
			for( ; i < 6; ++i ) writer.Write( 0 );

		}

		writer.WriteArrayEnd();

	}



	protected void WritePartyInfo( JsonWriter writer )

	{

		writer.WritePropertyName( "party" );



		writer.WriteArrayStart();

		{

			int[] party = new int[6];



			foreach( var loc in GlobalPlacement.Instance().GetLocations() )

			{

				// Unusable mercenaries leave their slot at 0, the same as an empty position.
				if( loc.dataMer != null && loc.dataMer.canUse == false )

					continue;



				// A slot holds the mercenary number, -1 for a hero, or 0 for nobody.
				if( loc.dataMer != null )

					party[Presetter.GetPositionIndex(loc.i, loc.j)] = loc.dataMer.mMerNo;

				else if( loc.dataHero != null )

					party[Presetter.GetPositionIndex(loc.i, loc.j)] = -1;

			}



			for( int i=0; i<6; ++i )

				writer.Write( party[i] );

		}

		writer.WriteArrayEnd();

	}

}

}
