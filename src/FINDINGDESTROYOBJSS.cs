/// <summary>Animation clip names (None = 0 = not chosen).</summary>
public enum FINDINGDESTROYOBJSS
{
	None,
	run,
	walk
}
