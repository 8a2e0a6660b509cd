/// <summary>
/// What an actor is doing in the battle turn loop. STAY must stay 0: WaitAllAction treats any
/// non-zero ACTION_STATE as an action still running.
/// </summary>
public enum ActorState
{
	STAY = 0,
	ATTACK = 1,
	SKILL = 2,
	DEMAGED = 3,
	BURNING_STAY = 4,	// 버닝 모드 대기 (아군은 GotBurning 전까지)
	BURNING_GOT = 5,	// 버닝 스킬 획득, 다음 턴에 발동
}
