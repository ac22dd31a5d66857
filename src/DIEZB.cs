/// <summary>Animation clip names (None = 0 = not chosen).</summary>
public enum DIEZB
{
	None,
	death1,
	death2,
	death3
}
