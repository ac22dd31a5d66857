// Stand-in for NGUI (Tasharen Entertainment's UI kit): widgets (UIWidget, UILabel, UISprite, UISlicedSprite).
// Nothing is drawn; the widgets only keep the values the game and the host read.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public Vector2 localSize { get { return new Vector2(width, height); } }
}

public class UILabel : UIWidget
{
	string mText = "";

	// Null is kept as the empty string, as NGUI's label does.
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	public float fillAmount = 1f;
}

public class UISlicedSprite : UISprite
{
}
