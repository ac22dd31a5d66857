/// <summary>Animation clip names (None = 0 = not chosen).</summary>
public enum READYFIGHTB
{
	None,
	ready1,
	ready2
}
