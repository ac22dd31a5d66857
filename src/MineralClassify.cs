/// <summary>Ores and soul stones; the value indexes GameData.mineralCount and the name is the sprite.</summary>
public enum MineralClassify
{
	IronOre = 0,
	AluminumOre = 1,
	Manganeseore = 2,
	GoldOre = 3,
	TitaniumOre = 4,
	BloodDiamond = 5,
	SoulStone = 6
}
