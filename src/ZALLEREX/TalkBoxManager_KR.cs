/*
 * Offers the same speech getters and chances as TalkBoxManager, but the lines are fixed in code
 * instead of loaded, so no init call is needed before use. It has no instead-sendback or rorian
 * pool. Each getter draws Random.value once for the chance check where there is one, and again to
 * pick the index.
 */
namespace ZALLEREX
{
	public class TalkBoxManager_KR
	{
		/// <summary>
		/// Three lines: once the chance check passes, each is picked about a third of the time.
		/// </summary>
		private static string[] _cri = new string[]{ "크헉!", "이깟 공격!", "아프잖아!!" };
		private static string[] _eva = new string[]{ "크크크크크", "잘 좀 맞춰봐", "너의 칼은 허공을 가르는구나", "이래서 만랩 찍겠어?", "어디를 치는거지~" };
		private static string[] _damage = new string[] { "왜 나만 때려!", "자꾸 나만 때릴래?", "어쭈구리", "가만 두지 않겠어!", "크윽!" };
		private static string[] _npcStart = new string[] { "안녕!", "흐음", "하이~", "어서와~ 이런거 처음이지?" };
		private static string[] _die = new string[] { "난 그저 사라질뿐..", "분하다", "이런 된장!" };
		
		private static string[] _burning = new string[]{"버스트 모드 발동!", "이건 보너스!"};
		private static string[] _typeStrong = new string[] {"SP 회복!!", "넌 나한테 안돼!"};
		private static string[] _counter = new string[] {"반격이닷!", "눈에는 눈!", "맞고만 있진 않아!"};
		private static string[] _doubleAttack = new string[] {"연속 공격!!", "넌 한대 더 맞아라!", "맞으니까 좋아?"};
		/// <summary>
		/// A single-line pool always returns that line, because Length times value floors to 0.
		/// </summary>
		private static string[] _splashHorizen = new string[] {"광역 공격 발동!"};
		private static string[] _splashVertical = new string[] {"꿰뚫어라!!"};
		private static string[] _splashEvery = new string[] {"다 죽어라!!"};
		private static string[] _sendback = new string[] {"지켜줄게!!"};
		private static string[] _guard = new string[] {"절대 방어!"};
		private static string[] _revival = new string[] {"쉬지를 못하겠군", "부활~!!"};
		private static string[] _shareHp = new string[] {"대장은 내가 지켜!", "도와줄게!"};
		private static string[] _out = new string[] {"왜 나야!!!", "꾸에에엑~!!"};
		private static string[] _poisonDefence = new string[] {"이쯤이야!", "독따위!"};
		private static string[] _bleedingDefence = new string[] {"나한텐 안 통해!", "방어!"};
		private static string[] _cantattackDefence = new string[] {"이 정도로는 부족해!", "걸릴까보냐!"};
		private static string[] _cantskillDefence = new string[] {"내 입이 좀 가볍지!", "훗! 내 입을 막겠다고?"};
		private static string[] _cantTurnDefence = new string[] {"걸리지 않아~", "마비 방어!"};
		private static string[] _Immune = new string[] {"훗! 가소롭군!"};

		public static string GetCriMsg(IActor target)
		{
			// Values below 0.6 return empty, so about 40 percent of critical hits get a line.
			if(UnityEngine.Random.value < 0.6f) return string.Empty;
			
			return _cri[(int)(_cri.Length * UnityEngine.Random.value)];
		}
		
		public static string GetEvaMsg()
		{
			if(UnityEngine.Random.value < 0.6f) return string.Empty;
			
			return _eva[(int)(_eva.Length * UnityEngine.Random.value)];
		}
		
		public static string GetDamageMsg(IActor target)
		{
			// Values below 0.9 return empty, so about one hit in ten speaks. With five lines and
			// an index draw of 0.45, 2.25 gives index 2.
			if(UnityEngine.Random.value < 0.9f) return string.Empty;
			
			return _damage[(int)(_damage.Length * UnityEngine.Random.value)];
		}
		
		public static string GetNpcStartMsg(IActor target)
		{
			// About 30 percent of NPC starts get a line.
			if(UnityEngine.Random.value < 0.7f) return string.Empty;
			
			return _npcStart[(int)(_npcStart.Length * UnityEngine.Random.value)];
		}
		
		public static string GetSkillUseMsg(SkillInfo skill)
		{
			// Returns the skill form's name every time, with no chance check.
			return skill. mForm.name;
		}
		
		public static string GetDieMsg(IActor target)
		{
			// About one death in five gets a line; the three lines are equally likely.
			if( UnityEngine.Random.value < 0.8f ) return string.Empty;
			
			return _die[ (int)(_die.Length * UnityEngine.Random.value) ];
		}
		
		public static string GetBurningMsg(IActor target)
		{
			// Enemies always get the first burning line; other actors pick between both lines.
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
			// From here on, every getter always returns a line, with no empty chance.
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
			// The immune pool has one line, so it is always the one returned.
			return _Immune[(int)(_Immune.Length * UnityEngine.Random.value)];					
		}
	}
}
