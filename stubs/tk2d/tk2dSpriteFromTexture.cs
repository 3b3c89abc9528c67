// Stand-in for the 2D Toolkit plugin's tk2dSpriteFromTexture and tk2dSpriteCollectionSize (the real plugin is not available here).
using UnityEngine;

public class tk2dSpriteCollectionSize
{
	// How many units one texture pixel covers.
	internal float unitsPerPixel = 1f;

	// The tk2dCamera draws one pixel per unit.
	public static tk2dSpriteCollectionSize ForTk2dCamera()
	{
		return new tk2dSpriteCollectionSize();
	}
}

public class tk2dSpriteFromTexture : MonoBehaviour
{
	// Makes (or refreshes) the sprite on this object, sized from the texture and named after it.
	public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor)
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite == null)
		{
			sprite = gameObject.AddComponent<tk2dSprite>();
		}
		if (texture != null)
		{
			sprite.SetSize(new Vector2(texture.width * spriteCollectionSize.unitsPerPixel, texture.height * spriteCollectionSize.unitsPerPixel));
			sprite.SetSprite(texture.name);
		}
	}
}
