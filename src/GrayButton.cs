using UnityEngine;

public class GrayButton : MonoBehaviour
{
	public tk2dBaseSprite sprite;

	private bool mGrayed;

	public bool grayed
	{
		get
		{
			return mGrayed;
		}
		// Grayed true shows "btn_unactive", false shows "BtnOrange"; the sprite must contain both
		// names.
		set
		{
			mGrayed = value;
			if (value)
			{
				sprite.SetSprite(sprite.GetSpriteIdByName("btn_unactive"));
			}
			else
			{
				sprite.SetSprite(sprite.GetSpriteIdByName("BtnOrange"));
			}
		}
	}

	private void Start()
	{
	}
}
