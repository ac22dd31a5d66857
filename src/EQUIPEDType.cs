/// <summary>Item tabs of the store's equipment page.</summary>
public enum EQUIPEDType
{
	GLOVES,
	ARMOR,
	MEDICAL,
	GRENADE,
	DECOY,
	RADAR
}
