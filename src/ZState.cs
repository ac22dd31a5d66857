/// <summary>States of the zombie AIs.</summary>
public enum ZState
{
	None,
	Idle,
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
