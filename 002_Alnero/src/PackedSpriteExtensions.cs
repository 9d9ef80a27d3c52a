/*
 * Sets a PackedSprite's alpha, clamped to 0..1 with RGB kept, so 1.4 becomes 1; onComplete, if
 * given, runs right afterward.
 */
using UnityEngine;

public static class PackedSpriteExtensions
{
	public static void SetAlpha( this PackedSprite sprite, float alpha = 1.0f, System.Action onComplete = null )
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

		if( null != onComplete )
		{
			onComplete();
		}
	}
}
