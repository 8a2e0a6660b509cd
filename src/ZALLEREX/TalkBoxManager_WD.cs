/*
 * Static pools of battle speech lines. Each getter picks one entry with index (int)(Length *
 * Random.value). Several getters first roll a silence chance and return string.Empty, so callers
 * must handle an empty line. No IActor parameter is ever read.
 */
using System;
using UnityEngine;

namespace ZALLEREX
{

	public class TalkBoxManager_WD {
		/// <summary>
		/// The pools are fixed at type load and only read here; their lengths drive the index
		/// formula.
		/// </summary>
		static string[] _cri = new string[] { "嗚嗯！", "這種程度的攻擊！", "好痛！！" };
		static string[] _eva = new string[] { "呵呵呵呵呵", "瞄準一點吧", "你根本就揮空了", "這樣能夠達到最高級嗎？", "你是在攻擊哪邊呢~" };
		static string[] _damage = new string[] { "為何只打我呀！", "幹嘛一直只打我呢？", "唉呀", "我不會放過你的！", "嗚嗯！" };
		static string[] _npcStart = new string[] { "你好！", "嗯嗯", "嗨~", "快過來~你是第一次吧？" };
		static string[] _die = new string[] { "我就要消失了...", "令人氣憤", "可惡！" };
		static string[] _burning = new string[] { "發動爆裂模式！","這是獎勵！"};
		static string[] _typeStrong = new string[] { "SP 恢復！！", "你不是我的對手！"};
		static string[] _counter = new string[] { "反擊！", "以牙還牙！", "我不會坐以待斃的！"};
		static string[] _doubleAttack = new string[] { "連續攻擊！！", "再挨一擊吧！", "喜歡被打嗎？" };
		/// <summary>
		/// The three splash pools are read by their matching getters.
		/// </summary>
		static string[] _splashHorizen = new string[] { "發動廣範圍攻擊！" };
		static string[] _splashVertical = new string[] { "穿破吧！！" };
		static string[] _splashEvery = new string[] { "全都去死吧！" };
		static string[] _sendback = new string[] { "我會保護你的！" };
		static string[] _guard = new string[] { "絕對防禦！" };
		static string[] _revival = new string[] { "看來沒辦法休息呢", "復活~！" };
		static string[] _shareHp = new string[] { "隊長由我來保護！", "我來幫忙！" };
		static string[] _out = new string[] { "為何是我呢？！", "嗚喔喔喔喔~！" };

		/// <summary>
		/// These pools feed the Get*Defence getters and GetImmune.
		/// </summary>
		static string[] _poisonDefence = new string[] { "小意思！", "區區的毒！"};
		static string[] _bleedingDefence = new string[] { "我不懂！", "防禦!"};
		static string[] _cantattackDefence = new string[] { "這樣根本就不夠！", "你以為我會上當嗎！"};
		static string[] _cantskillDefence = new string[] { "我的嘴巴有點輕佻！", "呵！ 你要封住我的嘴？"};
		static string[] _cantTurnDefence = new string[] { "我不會中招的~", "麻痺防禦！"};
		static string[] _Immune = new string[] { "呵！ 真是可笑！"};

		public static string GetCriMsg(IActor target) {
			// Silent when Random.value < 0.6, about 60% of calls. Otherwise, with 3 entries and a
			// second value of 0.5, the index is (int)1.5 = 1.
			if (UnityEngine.Random.value < 0.6f) {
				return string.Empty;
			}
			
			return _cri[(int)(_cri.Length * UnityEngine.Random.value)];
		}
		
		public static string GetEvaMsg() {
			if (UnityEngine.Random.value < 0.6f) {
				return string.Empty;
			}
			return _eva[(int)(_eva.Length * UnityEngine.Random.value)];
		}
		
		public static string GetDamageMsg(IActor target) {
			// Silent unless the roll reaches 0.9, so a line appears on about one call in ten.
			if (UnityEngine.Random.value < 0.9f) {
				return string.Empty;
			}
			
			return _damage[(int)(_damage.Length * UnityEngine.Random.value)];
		}
		
		/// <summary>
		/// NPC専用
		/// </summary>
		/// <returns>The npc start message.</returns>
		/// <param name="target">Target.</param>
		public static string GetNpcStartMsg(IActor target) {
			// Silent on about 70% of calls.
			if (UnityEngine.Random.value < 0.7f) {
				return string.Empty;
			}
			
			return _npcStart[(int)(_npcStart.Length * UnityEngine.Random.value)];
		}
		
		/// <summary>
		/// Returns the skill form's name with no roll.
		/// </summary>
		public static string GetSkillUseMsg(SkillInfo skill) {
			return skill.mForm.name;
		}
		
		public static string GetDieMsg(IActor target) {
			// Silent on about 80% of calls.
			if (UnityEngine.Random.value < 0.8f) {
				return string.Empty;
			}
			
			return _die[(int)(_die.Length * UnityEngine.Random.value)];
		}
		
		/// <summary>
		/// From here on no getter has a silence roll; each returns an entry from its pool.
		/// </summary>
		public static string GetBurningMsg(IActor target) {
			return _burning[(int)(_burning.Length * UnityEngine.Random.value)];
		}
		
		//buff
		public static string GetTypeStrong() {
			return _typeStrong[(int)(_typeStrong.Length * UnityEngine.Random.value)];
		}
		
		public static string GetCounter() {
			return _counter[(int)(_counter.Length * UnityEngine.Random.value)];
		}
		
		public static string GetDoubleAttack() {
			return _doubleAttack[(int)(_doubleAttack.Length * UnityEngine.Random.value)];
		}
		
		public static string GetSplashHorizen() {
			return _splashHorizen[(int)(_splashHorizen.Length * UnityEngine.Random.value)];
		}
		
		public static string GetSplashVertical() {
			return _splashVertical[(int)(_splashVertical.Length * UnityEngine.Random.value)];
		}
		
		public static string GetSplashEvery() {
			return _splashEvery[(int)(_splashEvery.Length * UnityEngine.Random.value)];
		}
		
		public static string GetSendback() {
			return _sendback[(int)(_sendback.Length * UnityEngine.Random.value)];
		}
		
		/// <summary>
		/// Reads the _guard pool.
		/// </summary>
		public static string GetSGuard() {
			return _guard[(int)(_guard.Length * UnityEngine.Random.value)];
		}
		
		/// <summary>
		/// Reads the _revival pool.
		/// </summary>
		public static string GetRivival() {
			return _revival[(int)(_revival.Length * UnityEngine.Random.value)];
		}
		
		public static string GetShareHp() {
			return _shareHp[(int)(_shareHp.Length * UnityEngine.Random.value)];
		}
		
		public static string GetOut() {
			return _out[(int)(_out.Length * UnityEngine.Random.value)];
		}
		
		public static string GetPoisonDefence() {
			return _poisonDefence[(int)(_poisonDefence.Length * UnityEngine.Random.value)];
		}
		
		public static string GetBleedingDefence() {
			return _bleedingDefence[(int)(_bleedingDefence.Length * UnityEngine.Random.value)];
		}
		
		public static string GetCantAttackDefence() {
			return _cantattackDefence[(int)(_cantattackDefence.Length * UnityEngine.Random.value)];
		}
		
		public static string GetCantSkillDefence() {
			return _cantskillDefence[(int)(_cantskillDefence.Length * UnityEngine.Random.value)];
		}
		
		public static string GetCantTurnDefence() {
			return _cantTurnDefence[(int)(_cantTurnDefence.Length * UnityEngine.Random.value)];
		}
		
		public static string GetImmune() {
			return _Immune[(int)(_Immune.Length * UnityEngine.Random.value)];
		}
		
	}
}
