using UnityEngine;
using System;

public class AvatarIconCreator : MonoBehaviour {
	public static AvatarIconCreator instance = null;
	public GameObject m_pfbAvatar;
	public GameObject m_pfbAvatarLight;

	public AvatarIconCreator() {
	}

	void Awake()
	{
		instance = this;

	}
	
	public void Update() {
		
	}


	public String UpdateIcon(bool bSaveToDisk = false)
	{
		GameObject TempCamRoot = new GameObject();
		TempCamRoot.AddComponent(typeof(Camera));

		TempCamRoot.camera.orthographicSize = 2.0f;
		// Camera and avatar are placed far out at z 5000 to 5010, away from the normal scene.
		TempCamRoot.transform.position = new Vector3(0, 3, 5000);
		TempCamRoot.transform.eulerAngles = new Vector3(17, 0, 0);
		TempCamRoot.camera.orthographic = true;
		TempCamRoot.camera.backgroundColor = new Color(0, 0, 0, 0);	// Transparent background
		// Negative near plane keeps geometry behind the camera's origin from being clipped.
		TempCamRoot.camera.nearClipPlane = -10.0f;
		TempCamRoot.camera.clearFlags = CameraClearFlags.SolidColor;

		int IconTexWidth = 256;
		int IconTexHeight = 256;
		// Full-size readback target; the output is downsampled to 128x128 afterwards.
		Texture2D RenderTex = new Texture2D(IconTexWidth, IconTexHeight, TextureFormat.ARGB32, false);

		// How many grid tiles are actually used in this texture?
		float NumWidthTiles = 1.5f;
		float NumHeightTiles = 1.5f;

		// Compute the ortho height
		float DownScale = 0.68f;
		// 1.5 tiles times 0.68 gives an orthographic half-height of 1.02.
		float OrthoHeight = NumWidthTiles  * DownScale;
		TempCamRoot.camera.orthographicSize = OrthoHeight;

		// Instantiate the Avatar model(s)
		GameObject AvatarModel = (GameObject)GameObject.Instantiate(m_pfbAvatar, new Vector3(0, ((-NumHeightTiles) / 2.0f) - 0.18f, 5010), Quaternion.Euler(new Vector3(0,45,0)));
		GameObject AvatarLight = (GameObject)GameObject.Instantiate(m_pfbAvatarLight, new Vector3(0, ((-NumHeightTiles) / 2.0f) - 0.18f, 5010), Quaternion.Euler(new Vector3(0,45,0)));

		// Create a render buffer
		RenderTexture rt = new RenderTexture(IconTexWidth, IconTexHeight, 24, RenderTextureFormat.ARGB32);
		rt.Create();

		RenderTexture.active = rt;
		TempCamRoot.camera.targetTexture = rt;
		TempCamRoot.camera.Render();

		// Render it to the temp texture
		RenderTex.ReadPixels(new Rect(0, 0, IconTexWidth, IconTexHeight), 0, 0, false);
		RenderTex.Apply();



		// Create texture at half the size
		Texture2D HalfTex = new Texture2D(IconTexWidth/2, IconTexHeight/2, TextureFormat.ARGB32, false);

		// Get half rez pixels
		int PixelWidthIterationClamp = (IconTexWidth/2) - 1;
		int PixelHeightIterationClamp = (IconTexHeight/2) - 1;

		for(int hy=0; hy<(IconTexHeight/2); ++hy)
		{
			for(int hx=0; hx<(IconTexWidth/2); ++hx)
			{
				// Compute sampling position
				float LerpX = hx * 1.0f/PixelWidthIterationClamp;
				float LerpY = hy * 1.0f/PixelHeightIterationClamp;

				// Add a half pixel of texcoord offset to snap half-texel to full-texel
				LerpX += (1.0f/IconTexWidth)/2.0f;
				LerpY += (1.0f/IconTexHeight)/2.0f;

				// Use nice texture filtering instead of half of 4 pixels. Minifying reduces
				// the artifacting at material/color changes.
				HalfTex.SetPixel(hx, hy, RenderTex.GetPixelBilinear(LerpX, LerpY));
			}
		}

		RenderTexture.active = null;
		rt.DiscardContents(true, true);
		rt.Release();
		GameObject.DestroyImmediate(rt);

		// Convert to a byte array
		byte[] tBytes = HalfTex.EncodeToPNG();
		// Returned PNG is base64 text; the bSaveToDisk flag is never read here.
		string tStr = Convert.ToBase64String(tBytes);

		GameObject.DestroyImmediate(HalfTex);
		GameObject.DestroyImmediate(RenderTex);
		HalfTex = null;
		RenderTex = null;

		// Disable/destroy AGE Objects
		AvatarLight.SetActive(false);
		GameObject.Destroy(AvatarLight, 0);
		AvatarModel.SetActive(false);
		GameObject.Destroy(AvatarModel, 0);

		// Delete the camera we used that grabbed the framebuffer
		GameObject.Destroy(TempCamRoot);

		return tStr;
	}
}
