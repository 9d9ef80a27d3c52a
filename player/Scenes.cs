// The start's scene table: for each scene the game loads, its root objects, their game components
// and the inspector values the code needs (the rest is filled by the engine stand-in).
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Host.Scenes["Intro"] = Intro;
		Host.Scenes["LoadingScreen"] = LoadingScreen;
		Host.Scenes["MainMenu"] = MainMenu;
		Host.Scenes["AvatarCreator"] = AvatarCreator;
		RegisterRooms();
		Host.Scenes["ManualTests"] = ManualTests;
		Prefabs.Register();
	}

	// ---- building blocks ----
	// A new object at the origin of its parent (a root when null), on the parent's layer.
	internal static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
			go.layer = parent.layer;
		}
		if (!active)
			go.SetActive(false);
		return go;
	}
	internal static T Add<T>(string name, GameObject parent, bool active = true) where T : Component { return Go(name, parent, active).AddComponent<T>(); }
	internal static GameObject Pos(GameObject go, float x, float y, float z)
	{
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	// NGUI: a button calling a method of the target (or code) or of its own component, a label, an
	// input with its label, a tab, a page, a scroll view.
	internal static UIButton Btn(GameObject parent, string name, MonoBehaviour target, string method)
	{
		UIButton b = Add<UISprite>(name, parent).gameObject.AddComponent<UIButton>();
		if (target != null)
			b.onClick.Add(new EventDelegate(target, method));
		return b;
	}
	internal static UIButton Btn(GameObject parent, string name, EventDelegate.Callback call)
	{
		UIButton b = Btn(parent, name, null, null);
		EventDelegate.Add(b.onClick, call);
		return b;
	}
	// A component of its own on a sprite button that calls the component's method.
	internal static T BtnOf<T>(GameObject parent, string name, string method) where T : MonoBehaviour
	{
		T c = Add<T>(name, parent);
		c.gameObject.AddComponent<UISprite>();
		c.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(c, method));
		return c;
	}
	internal static UILabel Label(GameObject parent, string name) { return Add<UILabel>(name, parent); }
	internal static UIInput Input(GameObject parent, string name, UILabel label, MonoBehaviour target, string onChange, string onSubmit)
	{
		UIInput i = Add<UIInput>(name, parent);
		i.label = label ?? Label(i.gameObject, "Label");
		if (onChange != null)
			i.onChange.Add(new EventDelegate(target, onChange));
		if (onSubmit != null)
			i.onSubmit.Add(new EventDelegate(target, onSubmit));
		return i;
	}
	internal static UIToggle Tab(GameObject parent, string name, int group, EventDelegate onChange)
	{
		UIButton b = Btn(parent, name, null, null);
		UIToggle t = b.gameObject.AddComponent<UIToggle>();
		t.group = group;
		t.activeSprite = Add<UISprite>("Checkmark", b.gameObject);
		if (onChange != null)
			t.onChange.Add(onChange);
		return t;
	}
	internal static T Page<T>(string name, GameObject parent, bool active = true) where T : Component
	{
		GameObject go = Go(name, parent, active);
		go.AddComponent<UIWidget>();
		return go.AddComponent<T>();
	}
	internal static UIScrollView Scroll(GameObject parent, string name)
	{
		return Add<UIPanel>(name, parent).gameObject.AddComponent<UIScrollView>();
	}
	internal static TweenPosition Tween(GameObject go)
	{
		TweenPosition t = go.AddComponent<TweenPosition>();
		t.enabled = false;
		return t;
	}

	// EZ GUI: a button calling a method (with its parameter) of the script, on its parent's layer (else
	// GUI); a radio button of the group doing the same.
	internal static UIEZButton EzBtn(GameObject parent, string name, MonoBehaviour target, string method, int param = 0)
	{
		UIEZButton b = Add<UIEZButton>(name, parent);
		if (b.gameObject.layer == 0)
			b.gameObject.layer = LayerMask.NameToLayer("GUI");
		b.scriptWithMethodToInvoke = target;
		b.methodToInvoke = method;
		b.invokationParameter1 = param;
		return b;
	}
	internal static EMS_UIRadioBtn EzRadio(GameObject parent, string name, int group, MonoBehaviour target, string method, int param = 0)
	{
		EMS_UIRadioBtn b = Add<EMS_UIRadioBtn>(name, parent);
		b.group = group;
		b.scriptWithMethodToInvoke = target;
		b.methodToInvoke = method;
		b.invokationParameter1 = param;
		return b;
	}

	// A list row prefab of the old GUI on the layer, its parts made by fill; a text row is a UIListItem.
	internal static GameObject Row(string name, string layer, System.Action<GameObject> fill, bool text = false)
	{
		Host.Prefabs["Scenes/" + name + layer] = () =>
		{
			GameObject r = text ? Add<UIListItem>(name, null).gameObject : Add<UIListItemContainer>(name, null).gameObject;
			r.layer = LayerMask.NameToLayer(layer);
			fill(r);
			return r;
		};
		return Asset("Scenes/" + name + layer);
	}

	internal static Camera Cam(string name, string tag, GameObject parent = null)
	{
		Camera c = Add<Camera>(name, parent);
		if (tag != null)
			c.gameObject.tag = tag;
		return c;
	}
	internal static GameObject Asset(string path) { return Resources.Load<GameObject>(path); }

	// ---- parts every game scene has ----
	// The fade overlay, the creator of the server manager that then outlives the scenes, the sound player.
	static void Managers()
	{
		Add<TransitionManager>("TransitionManager", null);
		Add<ServerManagerCreator>("ServerManagerCreator", null).pfbServerManager = Asset("Scenes/pfbServerManager");
		Add<SoundFXManager>("SoundFXManager", null);
	}

	// NGUI's root and camera, on the UI layer.
	internal static GameObject UiRoot()
	{
		GameObject root = Go("UI Root");
		root.layer = LayerMask.NameToLayer("UI");
		root.AddComponent<UIRoot>();
		Camera c = Cam("Camera", null, root);
		c.cullingMask = 1 << root.layer;
		c.orthographic = true;
		c.orthographicSize = 1f;
		c.depth = 10f;
		c.gameObject.AddComponent<UICamera>();
		return root;
	}

	// ---- Intro: splash, letter, then LoadingScreen ----
	static void Intro()
	{
		Intro intro = Add<Intro>("Intro", null);
		intro.m_EMScreen = Splash("EMScreen", true);
		intro.m_IntroLetter = Splash("IntroLetter", false);
		Cam("Main Camera", "MainCamera");
		Managers();
		// The music player, kept through scene loads.
		MusicLibrary music = Add<MusicLibrary>("Music", null);
		music.AudioPlayback = music.gameObject.AddComponent<AudioSource>();
		music.Tracks = new AudioClip[(int)MusicLibrary.eTrack.NUM_TRACKS];
		for (int i = 0; i < music.Tracks.Length; i++)
			music.Tracks[i] = Resources.Load<AudioClip>("Music/" + (MusicLibrary.eTrack)i);
	}

	// A full-screen picture of the splash sequence (blank art named after it).
	static GameObject Splash(string name, bool active)
	{
		SimpleSprite s = Add<SimpleSprite>(name, null, active);
		s.texture = Resources.Load<Texture2D>("Intro/" + name);
		return s.gameObject;
	}

	// ---- LoadingScreen: background, indicator, then the scene named in GameInfo_LoadingScene ----
	static void LoadingScreen()
	{
		GameObject root = UiRoot();
		LoadingScreen ls = Add<LoadingScreen>("LoadingScreen", root);
		ls.m_imgBackground = Add<UITexture>("imgBackground", root);
		ls.objFadePanel = Go("objFadePanel", root);
		LoadingIndicatorNew ind = Add<LoadingIndicatorNew>("pfbLoadingIndicator", root);
		ind.LoadingIndicatorSprites = new UITexture[12];
		for (int i = 0; i < 12; i++)
			ind.LoadingIndicatorSprites[i] = Add<UITexture>("imgSegment" + i, ind.gameObject);
		Managers();
	}

	// ---- ManualTests: the web-service test harness (IMGUI), against the game's server ----
	static void ManualTests()
	{
		ManualTests t = Add<ManualTests>("ManualTests", null);
		t.HostLabels = new string[] { "Local" };
		t.HostUrls = new string[] { ServerManager.ServerUrl };
		t.UIFontSize = 16;
		t.SearchButtonTx = Resources.Load<Texture2D>("ManualTests/Search");
		t.AddButtonTx = Resources.Load<Texture2D>("ManualTests/Add");
		t.BadgeTextures = new Texture[8];
		for (int i = 0; i < t.BadgeTextures.Length; i++)
			t.BadgeTextures[i] = Resources.Load<Texture2D>("ManualTests/Badge" + i);
		Cam("Main Camera", "MainCamera");
	}
}
