/// <summary>One member per gun index (0..21 as in GameData.wpSpriteNames), the grenade slot 22 and NULL, the empty-hands weapon.</summary>
public enum GUNS
{
	ak47_gold = 0,
	m4_silver,
	m134_gold,
	m249,
	awp,
	m870,
	ak47,
	m4a1,
	famas,
	aug,
	scar,
	mg42,
	pkm,
	mg3,
	hk23,
	barrett,
	svd,
	m24,
	star_heavy,
	spas12,
	glock,
	desert_eagle,
	grenade = 22,
	NULL = 23
}
