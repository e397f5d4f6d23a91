/*
 * Shows Sprite only while the button is held: OnPress records the state, and Update copies it to
 * Sprite.enabled when they differ.
 */
using EZData;
using UnityEngine;


public class ButtonPressSprite : MonoBehaviour 
{
	private bool isPressed;
	public UISprite Sprite;

	private void Update()
	{
		if (Sprite.enabled != isPressed)
		{
			Sprite.enabled = isPressed;
		}
	}

	public void OnPress(bool isPressed)
	{
		this.isPressed = isPressed;
	}
}
