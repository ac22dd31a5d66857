/// <summary>Animation clip names (None = 0 = not chosen).</summary>
public enum DIESS
{
	None,
	cold_zombiemonster_01_DIE,
	fireside_zombiemonster_01_die_2
}
