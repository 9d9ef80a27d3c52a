/*
 * Alpha helpers for SpriteText. FadeOut lowers alpha once per frame as a coroutine, while SetAlpha
 * clamps a value and applies it at once; both keep RGB.
 */
using UnityEngine;
using System.Collections;

public static class SpriteTextExtensions
{
	public static IEnumerator FadeOut( this SpriteText textObj, float duration = 1.0f, System.Action onComplete = null )
	{
		Dbug.log("alpha: {0}", textObj.Color);
		
		if( duration <= 0.0f )
		{
			duration = 1.0f;
		}
		
		Color textColor = textObj.Color;
		
		float startingAlpha = textObj.Color.a;

		while( textObj.Color.a > 0.0f )
		{
			float alpha = textObj.Color.a;
			// Alpha is read back from the text each frame and drops by startingAlpha / duration
			// per second, so 0.6 over 3 s loses 0.2 per second. A start of 0 calls onComplete at
			// once.
			alpha -= Time.deltaTime * startingAlpha / duration;
			
			if( alpha < 0.0f )
			{
				alpha = 0.0f;
			}
			
			textColor = new Color( textColor.r, textColor.g, textColor.b, alpha );
			textObj.SetColor( textColor );

			yield return null;
		}

		if( null != onComplete )
		{
			onComplete();
		}
	}

	public static void SetAlpha( this SpriteText textObj, float alpha = 1.0f, System.Action onComplete = null )
	{
		if( alpha < 0.0f )
		{
			alpha = 0.0f;
		}
		else if( alpha > 1.0f )
		{
			alpha = 1.0f;
		}
		
		Color textColor = textObj.Color;

		textColor = new Color( textColor.r, textColor.g, textColor.b, alpha );
		textObj.SetColor( textColor );
		
		if( null != onComplete )
		{
			onComplete();
		}
	}
}
