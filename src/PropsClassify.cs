/// <summary>Prop types; the value indexes GameData.curSelectedProps and the name prefixes the sprite ("Armor1").</summary>
public enum PropsClassify
{
	Gloves = 0,
	Armor = 1,
	Medical = 2,
	Grenade = 3,
	Decoy = 4
}
