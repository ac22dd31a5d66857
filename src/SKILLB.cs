/// <summary>Attack style of a boss.</summary>
public enum SKILLB
{
	None,
	skill,
	shootnear
}
