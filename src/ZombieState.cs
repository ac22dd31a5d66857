/// <summary>States of the default-mode enemy (Zombie).</summary>
public enum ZombieState
{
	Idle,
	Fighting,
	Hide,
	ReadyFight,
	FindingPlayer,
	RandomWalk,
	Die
}
