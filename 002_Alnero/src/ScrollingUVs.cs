/*
 * In each LateUpdate, unless paused, advances a UV offset by the rate times the frame time. It
 * applies the offset to one named texture of one renderer material only while the renderer is
 * enabled.
 */
using UnityEngine;
 
public class ScrollingUVs : MonoBehaviour {
	public int materialIndex = 0;
    public bool bPaused = false;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";
 
	Vector2 uvOffset = Vector2.zero;
 
	void LateUpdate() 
    {
        // advance the offset over time unless paused
        if (bPaused == false)
        {
            uvOffset += (uvAnimationRate * Time.deltaTime);
        }
        if (renderer.enabled)
        {
            renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        }
	}
} 
