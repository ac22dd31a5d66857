/// <summary>Real-money items; the name is the id sent to U3dCallAndroid.openPay.</summary>
public enum PAYITEM
{
	mapcity,
	mapstorehouse,
	mapdust,
	mapwharf,
	allmaps,
	akgold,
	m4yin,
	m134gold,
	starheavy,
	mg3gold,
	hk23gold,
	coins1w,
	coins25w,
	coins4w,
	coins68w,
	coins105w,
	radar
}
