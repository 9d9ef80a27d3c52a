// Stand-in for NGUI's UILabel, UISprite, UITexture and UIAtlas: widgets that keep the text, sprite
// name, texture and colours they are given, and show them to the host.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
	public Color effectColor = Color.black;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	internal override string HostDescribe()
	{
		return "\"" + text + "\"";
	}
}

public class UISprite : UIWidget
{
	public string spriteName;

	internal override string HostDescribe()
	{
		return string.IsNullOrEmpty(spriteName) ? null : "sprite " + spriteName;
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	internal override string HostDescribe()
	{
		return mainTexture == null ? null : "texture " + mainTexture.name;
	}
}

public class UIAtlas : MonoBehaviour
{
	// A property, as in NGUI, so the host's inspector filling leaves it empty.
	UIAtlas mReplacement;

	public UIAtlas replacement
	{
		get { return mReplacement; }
		set { mReplacement = value; }
	}
}
