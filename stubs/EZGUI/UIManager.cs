// Stand-in for EZ GUI's UIManager, EZCameraSettings, EZScreenPlacement and UIPanelManager: input to the controls (host taps and typing, raw pointer) with blocking, locking and camera masks.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class EZCameraSettings
{
	public Camera camera;
	public int mask = -1;
}

public class UIManager : MonoBehaviour
{
	static UIManager s_instance;

	public bool blockInput;
	// A camera left null stands for the main camera.
	public EZCameraSettings[] uiCameras = { new EZCameraSettings() };
	EZCameraSettings[] pointers = new EZCameraSettings[0];
	bool locked;
	AutoSpriteControlBase pressed;
	UIScrollList pressedList;
	Vector3 lastPos;
	bool moved;

	public static UIManager instance
	{
		get
		{
			if (s_instance == null)
				s_instance = (UIManager)FindObjectOfType(typeof(UIManager));
			if (s_instance == null)
				s_instance = new GameObject("UIManager").AddComponent<UIManager>();
			return s_instance;
		}
	}

	public static bool Exists() { return s_instance != null; }

	void Awake()
	{
		s_instance = this;
		SetupPointers();
	}

	void OnDestroy()
	{
		if (s_instance == this)
			s_instance = null;
	}

	// The cameras and masks in uiCameras take effect here.
	public void SetupPointers()
	{
		pointers = new EZCameraSettings[uiCameras.Length];
		for (int i = 0; i < pointers.Length; i++)
		{
			pointers[i] = new EZCameraSettings();
			pointers[i].camera = uiCameras[i].camera;
			pointers[i].mask = uiCameras[i].mask;
		}
	}

	public void LockInput() { locked = true; }
	public void UnlockInput() { locked = false; }
	public bool DidAnyPointerHitUI() { return Hit(Input.mousePosition) != null; }

	// Controls take input when nothing blocks it and a camera's mask holds their layer.
	internal bool Accepts(int layer)
	{
		if (blockInput || locked)
			return false;
		foreach (EZCameraSettings p in pointers)
			if ((p.mask & (1 << layer)) != 0)
				return true;
		return false;
	}

	// The first control or list a UI camera's ray meets at this screen position.
	GameObject Hit(Vector3 screenPos)
	{
		foreach (EZCameraSettings p in pointers)
		{
			Camera cam = p.camera != null ? p.camera : Camera.main;
			RaycastHit hit;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit, Mathf.Infinity, p.mask))
			{
				GameObject go = hit.collider.gameObject;
				if (go.GetComponentInParent<AutoSpriteControlBase>() != null || go.GetComponentInParent<UIScrollList>() != null)
					return go;
			}
		}
		return null;
	}

	// The raw pointer: press, drag (to the list the control is in), then tap, release or release-off.
	void Update()
	{
		Vector3 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			GameObject go = Hit(pos);
			pressed = go != null ? go.GetComponentInParent<AutoSpriteControlBase>() : null;
			pressedList = go != null ? go.GetComponentInParent<UIScrollList>() : null;
			lastPos = pos;
			moved = false;
			if (pressed != null)
				pressed.Send(POINTER_INFO.INPUT_EVENT.PRESS);
		}
		else if (Input.GetMouseButton(0) && pos != lastPos && (pressed != null || pressedList != null))
		{
			moved = true;
			if (pressedList != null && pressedList.controlIsEnabled && !blockInput && !locked)
			{
				POINTER_INFO ptr = new POINTER_INFO();
				ptr.evt = POINTER_INFO.INPUT_EVENT.DRAG;
				pressedList.OnInput(ptr);
			}
			else if (pressed != null)
				pressed.Send(POINTER_INFO.INPUT_EVENT.DRAG);
			lastPos = pos;
		}
		if (Input.GetMouseButtonUp(0) && pressed != null)
		{
			GameObject go = Hit(pos);
			bool over = go != null && go.GetComponentInParent<AutoSpriteControlBase>() == pressed;
			pressed.Send(!over ? POINTER_INFO.INPUT_EVENT.RELEASE_OFF : moved ? POINTER_INFO.INPUT_EVENT.RELEASE : POINTER_INFO.INPUT_EVENT.TAP);
			pressed = null;
			pressedList = null;
		}
	}

	// The host's taps and typing reach the controls here.
	[ModuleInitializer]
	internal static void Register()
	{
		Host.TapHandlers.Add(go =>
		{
			AutoSpriteControlBase c = go.GetComponent<AutoSpriteControlBase>();
			if (c == null)
				return false;
			c.Send(POINTER_INFO.INPUT_EVENT.PRESS);
			c.Send(POINTER_INFO.INPUT_EVENT.TAP);
			return true;
		});
		Host.TypeHandlers.Add((go, s) =>
		{
			UITextField f = go.GetComponent<UITextField>();
			if (f == null)
				return false;
			f.Type(s);
			return true;
		});
	}
}

public class EZScreenPlacement : MonoBehaviour
{
	public Camera renderCamera;
}

// Panels are the manager's descendants, found by name; one is brought in at a time.
public class UIPanelManager : MonoBehaviour
{
	GameObject current;

	public void BringIn(string panelName)
	{
		Transform t = Find(transform, panelName);
		if (t == null)
			return;
		if (current != null && current != t.gameObject)
			current.SetActive(false);
		current = t.gameObject;
		current.SetActive(true);
	}

	public void Dismiss()
	{
		if (current != null)
			current.SetActive(false);
		current = null;
	}

	static Transform Find(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			Transform found = child.name == name ? child : Find(child, name);
			if (found != null)
				return found;
		}
		return null;
	}
}
