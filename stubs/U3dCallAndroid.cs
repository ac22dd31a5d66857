// Stand-in for U3dCallAndroid (the game's bridge to its Android host: billing, package check, dialogs).
// The Android host is absent: payments are asked and logged but never made, and nothing is called back.
using UnityEngine;

public static class U3dCallAndroid
{
	// The pay item asked for last (never paid).
	public static string lastPayItem;

	public static void openPay(string payItem)
	{
		lastPayItem = payItem;
		Debug.Log("U3dCallAndroid.openPay: payment for '" + payItem + "' asked; no Android host, so it stays unpaid");
	}

	public static void openPay(string payItem, GameObject callbackObject, string callbackMethod)
	{
		lastPayItem = payItem;
		Debug.Log("U3dCallAndroid.openPay: payment for '" + payItem + "' asked (callback " + callbackMethod
			+ " not called); no Android host, so it stays unpaid");
	}

	// The package check stays in force: always false. No key, setting, environment variable or flag passes it.
	public static bool isValidPackage()
	{
		return false;
	}

	public static void FeedBack()
	{
		Debug.Log("U3dCallAndroid.FeedBack: no Android host");
	}

	public static void OpenExitDialog()
	{
		Debug.Log("U3dCallAndroid.OpenExitDialog: no Android host");
	}

	public static void resetCoinsTmp()
	{
	}
}
