/// <summary>States of the sangshi AIs; Idle is 0.</summary>
public enum SangShiState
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
