/// <summary>Weapon lists of the store.</summary>
public enum WPType
{
	ALLWP,
	SNIPERWP,
	RIFLEWP,
	SHOTGUN,
	HeavyMachineGun,
	HandGun,
	MAINGUN,
	SUBGUN
}
