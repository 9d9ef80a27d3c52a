/*
 * Coroutine helpers that change the alpha of a GameObject's MeshRenderer material while keeping
 * its RGB. FadeOut and FadeIn step alpha once per frame and yield between steps, so they only take
 * effect when run as coroutines; SetAlpha sets it in one step. Each still calls onComplete when no
 * MeshRenderer is found.
 */
using UnityEngine;
using System.Collections;

public static class GameObjectExtensions
{
	public static IEnumerator FadeOut( this GameObject gameObj, float duration = 1.0f, System.Action onComplete = null )
	{
		Utils.DebugLog("Got Here!" + Time.time);
		
		if( duration <= 0.0f )
		{
			duration = 1.0f;
		}
		
		MeshRenderer renderer = gameObj.GetComponent<MeshRenderer>();
		
		if( null != renderer && null != renderer.material )
		{		
			Color materialColor = renderer.material.color;
			
			float startingAlpha = renderer.material.color.a;
			float alpha = 1.0f;
			

			while( renderer.material.color.a > 0.0f )
			{
				alpha = materialColor.a;
				// The decrease per second is startingAlpha / duration, so the fade lasts about
				// duration seconds whatever the start: from 0.8 over 2 s it drops 0.4 per second.
				alpha -= Time.deltaTime * startingAlpha / duration;
				
				if( alpha < 0.0f )
				{
					alpha = 0.0f;
				}
				
				materialColor = new Color(materialColor.r, materialColor.g, materialColor.b, alpha);
				renderer.material.color = materialColor;
				
				yield return null;
			}
		}
		
		if( null != onComplete )
		{
			onComplete();
		}
	}
	
	public static IEnumerator FadeIn( this GameObject gameObj, float duration = 1.0f, System.Action onComplete = null )
	{
		Utils.DebugLog("Got Here!" + Time.time);
		
		if( duration <= 0.0f )
		{
			duration = 1.0f;
		}
		
		MeshRenderer renderer = gameObj.GetComponent<MeshRenderer>();
		
		if( null != renderer && null != renderer.material )
		{		
			Color materialColor = renderer.material.color;
			
			float endAlpha = 1.0f;
			float alpha = 0.0f;
			
			
			while( renderer.material.color.a < 1.0f )
			{
				alpha = materialColor.a;
				// The increase per second is 1 / duration regardless of the starting alpha, so
				// from 0.5 with duration 1 it reaches 1 in about 0.5 s.
				alpha += Time.deltaTime * endAlpha / duration;
				
				if( alpha > 1.0f )
				{
					alpha = 1.0f;
				}
				
				materialColor = new Color(materialColor.r, materialColor.g, materialColor.b, alpha);
				renderer.material.color = materialColor;
				
				yield return null;
			}
		}
		
		if( null != onComplete )
		{
			onComplete();
		}
	}

	public static IEnumerator SetAlpha( this GameObject gameObj, float alpha = 1.0f, System.Action onComplete = null )
	{
		if( alpha < 0.0f )
		{
			alpha = 0.0f;
		}
		else if( alpha > 1.0f )
		{
			alpha = 1.0f;
		}

		MeshRenderer renderer = gameObj.GetComponent<MeshRenderer>();
		
		if( null != renderer && null != renderer.material )
		{
			Color materialColor = renderer.material.color;

			materialColor.a = alpha;
			renderer.material.color = materialColor;
		}
		
		// With a callback the method finishes without yielding; without one it yields a single
		// frame.
		if( null != onComplete )
		{
			onComplete();
		}
		else
		{
			yield return null;
		}
	}
}
