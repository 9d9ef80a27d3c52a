// Stand-in for SpriteManager 2's sprites (SpriteRoot, SimpleSprite, PackedSprite): size, colour, texture and animation are kept; nothing is drawn.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public float width, height;
	public Color color = Color.white;
	public bool hidden;

	public Camera renderCamera;
	public Color Color { get { return color; } set { color = value; } }
	public void SetColor(Color c) { color = c; }
	public void SetSize(float w, float h) { width = w; height = h; }
	public void Hide(bool hide) { hidden = hide; }
}

public class SimpleSprite : SpriteRoot
{
	public Texture2D texture;
	public Material material;

	public void SetTexture(Texture2D tex) { texture = tex; }
	public void SetMaterial(Material mat) { material = mat; }
	public void Setup(float w, float h) { SetSize(w, h); }

	internal override string HostDescribe()
	{
		if (hidden)
			return null;
		// The texture set, else the material's.
		Texture t = texture != null ? texture : material != null ? material.mainTexture : null;
		if (t != null)
			return "texture " + t.name;
		return material != null ? "material " + material.name : null;
	}
}

public class PackedSprite : SpriteRoot
{
	// Index of the animation playing; -1 before any PlayAnim.
	public int curAnim = -1;

	public void PlayAnim(int index) { curAnim = index; }

	internal override string HostDescribe() { return hidden || curAnim < 0 ? null : "anim " + curAnim; }
}
