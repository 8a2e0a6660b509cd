using UnityEngine;
using ZALLEREX;

/// <summary>
/// What actors and their actions need from the battle scene (BattleMain).
/// </summary>
public interface IBattleMain
{
	ActorListManager actorListManager { get; }
	GameMain gMain { get; }
	BattleTime battleTime { get; }

	ShakeEffect GetShaker();
	bool IsLastWave();
	void SendMerDead(int merNo);
	void SetZoomIn(Transform target, float duration);
	void SetZoomOut(float duration, float delay);
}
