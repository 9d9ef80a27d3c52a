// Stand-in for EZ GUI's controls (AutoSpriteControlBase, UIButton as UIEZButton, UIRadioBtn, UIStateToggleBtn, UITextField) and its pointer types.
using System.Collections.Generic;
using UnityEngine;

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public struct POINTER_INFO
{
	public enum INPUT_EVENT { PRESS, RELEASE, TAP, DRAG, RELEASE_OFF }

	public INPUT_EVENT evt;
}

public class AutoSpriteControlBase : SpriteRoot
{
	public string text = "";
	public string methodToInvoke = "";
	public int invokationParameter1;
	protected bool m_controlIsEnabled = true;
	public MonoBehaviour scriptWithMethodToInvoke;
	EZInputDelegate inputDelegate;

	public string Text { get { return text; } set { text = value; } }
	public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }

	// What the control does on input: its own reaction to a tap, the input delegate, then the
	// method named by methodToInvoke.
	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			Tapped();
		if (inputDelegate != null)
			inputDelegate(ref ptr);
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			Call(scriptWithMethodToInvoke, methodToInvoke, invokationParameter1);
	}

	protected virtual void Tapped() { }

	// For Host.Show: the kind of control, with its text if it has one.
	internal string Shown(string kind) { return string.IsNullOrEmpty(text) ? kind : kind + " \"" + text + "\""; }

	internal bool CanInput()
	{
		if (!m_controlIsEnabled || hidden || !gameObject.activeInHierarchy)
			return false;
		UIScrollList list = gameObject.GetComponentInParent<UIScrollList>();
		if (list != null && !list.controlIsEnabled)
			return false;
		return !UIManager.Exists() || UIManager.instance.Accepts(gameObject.layer);
	}

	internal void Send(POINTER_INFO.INPUT_EVENT evt)
	{
		if (!CanInput())
			return;
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		OnInput(ref ptr);
	}

	// Calls the named method of the script, with the parameter when the method takes one.
	internal static void Call(MonoBehaviour script, string method, int param)
	{
		if (script != null && !string.IsNullOrEmpty(method))
			Engine.CallMethod(script, method, param, false);
	}
}

public class UIEZButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, DISABLED, UP, INACTIVE }

	public CONTROL_STATE state;

	// DISABLED and INACTIVE take no input.
	public void SetControlState(CONTROL_STATE s)
	{
		state = s;
		m_controlIsEnabled = s != CONTROL_STATE.DISABLED && s != CONTROL_STATE.INACTIVE;
	}

	internal override string HostDescribe() { return hidden ? null : Shown("button") + " " + state; }
}

public class UIRadioBtn : AutoSpriteControlBase
{
	static readonly List<UIRadioBtn> all = new List<UIRadioBtn>();

	public int group;
	public bool on;

	// Setting true pops the other buttons of the group.
	public bool Value
	{
		get { return on; }
		set
		{
			on = value;
			if (value)
				PopOtherButtonsInGroup();
		}
	}

	// State 0 is true, 1 false; the group is left as it is.
	public void SetState(int s) { on = s == 0; }

	public void PopOtherButtonsInGroup()
	{
		foreach (UIRadioBtn b in all)
			if (b != this && b != null && b.group == group)
				b.on = false;
	}

	protected virtual void Awake() { all.Add(this); }
	protected virtual void OnDestroy() { all.Remove(this); }
	protected override void Tapped() { Value = true; }

	internal override string HostDescribe() { return hidden ? null : Shown("radio") + (on ? " on" : " off"); }
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public int stateNum;

	public int StateNum { get { return stateNum; } }
	public void SetToggleState(int s) { stateNum = s; }
	// Two states: a tap turns to the other.
	protected override void Tapped() { stateNum = (stateNum + 1) % 2; }

	internal override string HostDescribe() { return hidden ? null : Shown("toggle") + " state " + stateNum; }
}

// Tap gives focus (the focus delegate runs); typed text is committed to scriptWithMethodToInvoke.methodToInvoke.
public class UITextField : AutoSpriteControlBase
{
	public delegate void FocusDelegate(UITextField field);

	public bool customKeyboard;
	protected bool hasFocus;
	FocusDelegate focusDelegate;

	public void SetFocusDelegate(FocusDelegate del) { focusDelegate = del; }

	public virtual bool GotFocus()
	{
		hasFocus = m_controlIsEnabled;
		return hasFocus;
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			Focus();
	}

	bool Focus()
	{
		if (!GotFocus())
			return false;
		if (focusDelegate != null)
			focusDelegate(this);
		return true;
	}

	// As the keyboard does: focus, the text, then the commit.
	internal void Type(string s)
	{
		if (!CanInput() || !Focus())
			return;
		text = s;
		hasFocus = false;
		Call(scriptWithMethodToInvoke, methodToInvoke, invokationParameter1);
	}

	internal override string HostDescribe() { return hidden ? null : "field \"" + text + "\""; }
}
