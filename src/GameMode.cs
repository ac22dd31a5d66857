/// <summary>Match modes.</summary>
public enum GameMode
{
	CompetitiveMode,
	MixedMode,
	ZombieMode
}
