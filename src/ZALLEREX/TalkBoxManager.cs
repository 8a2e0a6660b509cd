/*
 * Holds static pools of battle speech lines and picks one line at random. InitTalkData fills the
 * pools from GameData under prefixed keys. Several getters first return an empty string by chance:
 * critical and evade 60 percent, damage 90, NPC start 70 and death 80. So a line appears only the
 * rest of the time. InitTalkData must run before any getter, because the arrays start null.
 */
using System;
using UniExtension;

namespace ZALLEREX
{
	public class TalkBoxManager
	{
		private static string[] _cri;
		private static string[] _eva;
		private static string[] _damage;
		private static string[] _npcStart;
		private static string[] _die;
		private static string[] _burning;
		private static string[] _typeStrong;
		private static string[] _counter;
		private static string[] _doubleAttack;
		private static string[] _splashHorizen;
		private static string[] _splashVertical;
		private static string[] _splashEvery;
		private static string[] _sendback;
		private static string[] _guard;
		private static string[] _revival;
		private static string[] _shareHp;
		private static string[] _out;
		private static string[] _poisonDefence;
		private static string[] _bleedingDefence;
		private static string[] _cantattackDefence;
		private static string[] _cantskillDefence;
		private static string[] _cantTurnDefence;
		private static string[] _Immune;
		private static string[] _insteadsendback;
		private static string[] _rorian;

		
		public static void InitTalkData()
		{
			// The format pads its second argument to three digits (7 formats as 007).
			_cri = GameData.AddStringFormat( "talk_cri" , "{0}_{1:000}" );
			_eva = GameData.AddStringFormat( "talk_evai" , "{0}_{1:000}" );
			_damage = GameData.AddStringFormat( "talk_dmg" , "{0}_{1:000}" );
			_npcStart = GameData.AddStringFormat( "talk_start" , "{0}_{1:000}" );
			_die = GameData.AddStringFormat( "talk_die" , "{0}_{1:000}" );
			_burning = GameData.AddStringFormat( "talk_burn" , "{0}_{1:000}" );
			_typeStrong = GameData.AddStringFormat( "talk_str" , "{0}_{1:000}" );
			_counter = GameData.AddStringFormat( "talk_counter" , "{0}_{1:000}" );
			_doubleAttack = GameData.AddStringFormat( "talk_dbatk" , "{0}_{1:000}" );
			_splashHorizen = GameData.AddStringFormat( "talk_splashH" , "{0}_{1:000}" );
			_splashVertical = GameData.AddStringFormat( "talk_splashV" , "{0}_{1:000}" );
			_splashEvery = GameData.AddStringFormat( "talk_splashE" , "{0}_{1:000}" );
			_sendback = GameData.AddStringFormat( "talk_sendback" , "{0}_{1:000}" );
			_guard = GameData.AddStringFormat( "talk_guard" , "{0}_{1:000}" );
			_revival = GameData.AddStringFormat( "talk_revival" , "{0}_{1:000}" );
			_shareHp = GameData.AddStringFormat( "talk_shareHP" , "{0}_{1:000}" );
			_out = GameData.AddStringFormat( "talk_out" , "{0}_{1:000}" );
			_poisonDefence = GameData.AddStringFormat( "talk_posionD" , "{0}_{1:000}" );
			_bleedingDefence = GameData.AddStringFormat( "talk_bleedD" , "{0}_{1:000}" );
			_cantattackDefence = GameData.AddStringFormat( "talk_cantattackD" , "{0}_{1:000}" );
			_cantskillDefence = GameData.AddStringFormat( "talk_cantskillD" , "{0}_{1:000}" );
			_cantTurnDefence = GameData.AddStringFormat( "talk_cantturnD" , "{0}_{1:000}" );
			_Immune = GameData.AddStringFormat( "talk_lmmune" , "{0}_{1:000}" );
			_insteadsendback = GameData.AddStringFormat( "talk_insteadSB" , "{0}_{1:000}" );
			_rorian = GameData.AddStringFormat( "talk_rorian" , "{0}_{1:000}" );
		}
		
		public static string GetCriMsg(IActor target)
		{
			// Random.value lies in 0 to 1, so values below 0.6 give no line and about 40 percent
			// of calls speak.
			if(UnityEngine.Random.value < 0.6f) return string.Empty;
			
			// A second, independent draw picks the line. The index is the floor of Length times
			// value: with 3 lines and a value of 0.7, 2.1 gives index 2.
			return _cri[(int)(_cri.Length * UnityEngine.Random.value)];
		}
		
		public static string GetEvaMsg()
		{
			if(UnityEngine.Random.value < 0.6f) return string.Empty;
			
			return _eva[(int)(_eva.Length * UnityEngine.Random.value)];
		}
		
		/// <summary>
		/// Only about one damage hit in ten gets a line.
		/// </summary>
		public static string GetDamageMsg(IActor target)
		{
			if(UnityEngine.Random.value < 0.9f) return string.Empty;
			
			return _damage[(int)(_damage.Length * UnityEngine.Random.value)];
		}
		
		/// <summary>
		/// About 30 percent of NPC starts get a line.
		/// </summary>
		public static string GetNpcStartMsg(IActor target)
		{
			if(UnityEngine.Random.value < 0.7f) return string.Empty;
			
			return _npcStart[(int)(_npcStart.Length * UnityEngine.Random.value)];
		}
		
		/// <summary>
		/// Returns the skill form's name every time, with no chance check and no pool.
		/// </summary>
		public static string GetSkillUseMsg(SkillInfo skill)
		{
			return skill. mForm.name;
		}
		
		/// <summary>
		/// About one death in five gets a line.
		/// </summary>
		public static string GetDieMsg(IActor target)
		{
			if( UnityEngine.Random.value < 0.8f ) return string.Empty;
			
			return _die[ (int)(_die.Length * UnityEngine.Random.value) ];
		}
		

		
		public static string GetBurningMsg(IActor target)
		{
			// Enemies always get the first burning line; other actors get a random one.
			if(target.isEnemy)
			{
				return _burning[0];
			}
			else
			{
				return _burning[(int)(_burning.Length * UnityEngine.Random.value)];	
			}
		}
		
		public static string GetTypeStrong()
		{
			// This getter and all the ones after it always return a line, with no empty chance.
			return _typeStrong[(int)(_typeStrong.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetCounter()
		{
			return _counter[(int)(_counter.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetDoubleAttack()
		{
			return _doubleAttack[(int)(_doubleAttack.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetSplashHorizen()
		{
			return _splashHorizen[(int)(_splashHorizen.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetSplashVertical()
		{
			return _splashVertical[(int)(_splashVertical.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetSplashEvery()
		{
			return _splashEvery[(int)(_splashEvery.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetSendback()
		{
			return _sendback[(int)(_sendback.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetSGuard()
		{
			return _guard[(int)(_guard.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetRivival()
		{
			return _revival[(int)(_revival.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetShareHp()
		{
			return _shareHp[(int)(_shareHp.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetOut()
		{
			return _out[(int)(_out.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetPoisonDefence()
		{
			return _poisonDefence[(int)(_poisonDefence.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetBleedingDefence()
		{
			return _bleedingDefence[(int)(_bleedingDefence.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetCantAttackDefence()
		{
			return _cantattackDefence[(int)(_cantattackDefence.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetCantSkillDefence()
		{
			return _cantskillDefence[(int)(_cantskillDefence.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetCantTurnDefence()
		{
			return _cantTurnDefence[(int)(_cantTurnDefence.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetImmune()
		{
			return _Immune[(int)(_Immune.Length * UnityEngine.Random.value)];					
		}
		
		public static string GetInsteadSendback()
		{
			return _insteadsendback[(int)(_insteadsendback.Length * UnityEngine.Random.value)];					
		}
		
		public static string Getrorian()
		{
			// Like the other pools, a single-line pool always yields its one line, since the
			// floored index stays 0.
			return _rorian[(int)(_rorian.Length * UnityEngine.Random.value)];					
		}


	}
}
