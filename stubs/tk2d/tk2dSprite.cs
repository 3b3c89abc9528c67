// Stand-in for the 2D Toolkit plugin's tk2dSprite (the real plugin is not available here).
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
	// A new object with a sprite of the region's size (in units of the collection size), named after
	// the texture.
	public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
	{
		GameObject go = new GameObject("SpriteFromTexture");
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.SetSize(new Vector2(region.width * size.unitsPerPixel, region.height * size.unitsPerPixel));
		sprite.SetSprite(texture != null ? texture.name : null);
		return go;
	}
}
