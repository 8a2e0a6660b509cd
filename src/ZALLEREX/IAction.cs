using System.Collections.Generic;

namespace ZALLEREX
{
	/// <summary>
	/// One running battle action (attack, skill). The actor calls Update every frame until it
	/// returns false.
	/// </summary>
	public interface IAction
	{
		List<IActor> targetList { get; set; }
		ActorListManager listManager { set; }

		bool RunAttack(IActor actor);
		bool RunSkill(SkillInfo skill);
		bool Update();
		void SetState2Damage();
	}
}
