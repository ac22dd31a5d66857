/// <summary>States of the boss AIs; Idle is 0.</summary>
public enum BState
{
	Idle = 0,
	Fighting,
	FightingDestroyObj,
	FightingEggObj,
	Hide,
	ReadyFight,
	FindingPlayer,
	FindingDestroyObj,
	FindingEggObj,
	RandomWalk,
	Die
}
