// Stand-in for NGUI's UIButtonColor, UIButton, UIToggle, UIEventListener and EventDelegate: the
// click and change notifications that NGUIHost fires when the host taps an object.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// Set in a scene: the method of that name on target, called without arguments.
	public MonoBehaviour target;
	public string methodName;

	[NonSerialized]
	Callback mCallback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute()
	{
		if (mCallback != null)
		{
			mCallback();
		}
		else if (target != null)
		{
			((Callback)Delegate.CreateDelegate(typeof(Callback), target, methodName))();
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		return Add(list, callback);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}

	// An exception of one callback is printed, as Unity does, and the others still run.
	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
		{
			try
			{
				d.Execute();
			}
			catch (Exception e)
			{
				Engine.Report(e);
			}
		}
	}
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Disabled }

	public Color disabledColor = Color.grey;

	bool mInit;
	Color mDefault;

	// The widget's own colour when first asked for.
	public Color defaultColor
	{
		get { Init(); return mDefault; }
	}

	void Init()
	{
		if (!mInit)
		{
			mInit = true;
			UIWidget w = GetComponent<UIWidget>();
			mDefault = w != null ? w.color : Color.white;
		}
	}

	public virtual void SetState(State state, bool instant)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null)
		{
			w.color = state == State.Disabled ? disabledColor : defaultColor;
		}
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	// Stands for the collider: a button turned off this way takes no touches at all.
	internal bool touchable = true;

	public bool isEnabled
	{
		get { return enabled && touchable; }
		set
		{
			if (touchable != value)
			{
				touchable = value;
				SetState(value ? State.Normal : State.Disabled, false);
			}
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		string name = state == State.Disabled ? disabledSprite : normalSprite;
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(name))
		{
			sprite.spriteName = name;
		}
	}

	internal void Click()
	{
		if (isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}

	internal override string HostDescribe()
	{
		return isEnabled ? "button enabled" : "button disabled";
	}
}

public class UIToggle : MonoBehaviour
{
	// The enabled toggles, for groups.
	static readonly List<UIToggle> list = new List<UIToggle>();

	// Toggles sharing a non-zero group are exclusive.
	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;
	bool mStarted;

	// Before Start a new value only changes the starting state.
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (mStarted)
			{
				Set(value);
			}
			else
			{
				startsActive = value;
			}
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	// A toggle that starts on reports it as a change.
	void Start()
	{
		mStarted = true;
		Show();
		if (startsActive)
		{
			Set(true);
		}
	}

	void Set(bool state)
	{
		if (mIsActive == state)
		{
			return;
		}
		if (state && group != 0)
		{
			foreach (UIToggle t in list.ToArray())
			{
				if (t != this && t.group == group)
				{
					t.value = false;
				}
			}
		}
		mIsActive = state;
		Show();
		EventDelegate.Execute(onChange);
	}

	void Show()
	{
		if (activeSprite != null)
		{
			activeSprite.alpha = mIsActive ? 1f : 0f;
		}
	}

	// A toggle that is on in a group stays on.
	internal void Click()
	{
		if (enabled && (group == 0 || !value))
		{
			value = !value;
		}
	}

	internal override string HostDescribe()
	{
		return value ? "toggle on" : "toggle off";
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
}
