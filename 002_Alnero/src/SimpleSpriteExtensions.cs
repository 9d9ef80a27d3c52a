/*
 * Sets a SimpleSprite's alpha, clamped to 0..1 so that -0.3 becomes 0, and leaves its RGB
 * unchanged.
 */
using UnityEngine;

public static class SimpleSpriteExtensions
{
	public static void SetAlpha( this SimpleSprite sprite, float alpha = 1.0f )
	{
		if( alpha < 0.0f )
		{
			alpha = 0.0f;
		}
		else if( alpha > 1.0f )
		{
			alpha = 1.0f;
		}

		Color spriteColor = sprite.Color;
		spriteColor = new Color( spriteColor.r, spriteColor.g, spriteColor.b, alpha );
		
		sprite.SetColor( spriteColor );
	}
}
