using UnityEngine;

/// <summary>
/// Full-screen black sprite that GameSpecialDevice fades in (showFlag) and out (hideFlag) around a
/// scope switch. A fade lasts showhideSpeed seconds, the time the device waits for it; the flag
/// clears when the fade is done.
/// </summary>
public class BlackScreen : MonoBehaviour
{
	public float showhideSpeed = 1f;
	public bool showFlag = false;
	public bool hideFlag = false;

	public tk2dBaseSprite sprite;

	private float alpha = 0f;

	void Awake()
	{
		if (sprite == null)
		{
			sprite = GetComponent<tk2dBaseSprite>();
		}
		SetAlpha(0f);
	}

	void Update()
	{
		float step = (showhideSpeed > 0f) ? Time.deltaTime / showhideSpeed : 1f;

		// A hide asked while a show is still running wins, so the screen can never stay black.
		if (hideFlag)
		{
			showFlag = false;
			SetAlpha(alpha - step);
			if (alpha <= 0f)
			{
				hideFlag = false;
			}
		}
		else if (showFlag)
		{
			SetAlpha(alpha + step);
			if (alpha >= 1f)
			{
				showFlag = false;
			}
		}
	}

	private void SetAlpha(float value)
	{
		alpha = (value < 0f) ? 0f : ((value > 1f) ? 1f : value);
		if (sprite != null)
		{
			Color c = sprite.color;
			sprite.color = new Color(c.r, c.g, c.b, alpha);
		}
	}
}
