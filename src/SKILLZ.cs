/// <summary>Attack style of a zombie.</summary>
public enum SKILLZ
{
	None,
	skill,
	shootnear
}
