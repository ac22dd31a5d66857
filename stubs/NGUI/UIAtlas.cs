// Stand-in for NGUI (Tasharen Entertainment's UI kit): the sprite atlas.
// The art is missing: every sprite name gives a blank placeholder sprite of one fixed size (64x64).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public const int PlaceholderSize = 64;

	// NGUI 2.x UIAtlas.Sprite (name, outer, inner) with the NGUI 3.x width/height.
	public class Sprite
	{
		public string name = "";
		public Rect outer = new Rect(0f, 0f, PlaceholderSize, PlaceholderSize);
		public Rect inner = new Rect(0f, 0f, PlaceholderSize, PlaceholderSize);
		public int width { get { return (int)outer.width; } }
		public int height { get { return (int)outer.height; } }
	}

	readonly Dictionary<string, Sprite> mSprites = new Dictionary<string, Sprite>();

	public Sprite GetSprite(string name)
	{
		string key = name ?? "";
		Sprite s;
		if (!mSprites.TryGetValue(key, out s))
		{
			s = new Sprite { name = key };
			mSprites[key] = s;
		}
		return s;
	}
}
