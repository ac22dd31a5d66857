/// <summary>Animation clip names (None = 0 = not chosen).</summary>
public enum FIGHTINGB
{
	None,
	shoot1,
	shoot2,
	shoot3
}
