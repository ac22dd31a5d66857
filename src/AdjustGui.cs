using UnityEngine;

/// <summary>
/// GUI scale factors against the 800x480 layout the screens were drawn for. They are read live, so
/// they follow Screen.width/height when the screen size changes.
/// </summary>
public static class AdjustGui
{
	public static float xScale
	{
		get { return Screen.width / 800f; }
	}

	public static float yScale
	{
		get { return Screen.height / 480f; }
	}
}
