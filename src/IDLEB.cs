/// <summary>Animation clip names (None = 0 = not chosen).</summary>
public enum IDLEB
{
	None,
	idle1,
	idle2
}
