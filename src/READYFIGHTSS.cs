/// <summary>Animation clip names (None = 0 = not chosen).</summary>
public enum READYFIGHTSS
{
	None,
	cold_zombiemonster_01_prepare_for_attack
}
