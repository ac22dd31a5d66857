/// <summary>Animation clip names (None = 0 = not chosen).</summary>
public enum FIGHTINGSS
{
	None,
	fireside_zombiemonster_01_13,
	fireside_zombiemonster_01_14,
	fireside_zombiemonster_01_15
}
