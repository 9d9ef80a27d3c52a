// Stand-in for NGUI's touch and keyboard dispatch (UICamera's part): delivers the host's taps and
// typed text to the NGUI components of the object, as a touch on it would.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

static class NGUIHost
{
	[ModuleInitializer]
	internal static void Register()
	{
		Host.TapHandlers.Add(Tap);
		Host.TypeHandlers.Add(Type);
		Host.BootHandlers.Add(Localization.Reset);
	}

	// Takes objects with an NGUI component or under a UIRoot. A button turned off with isEnabled
	// takes the touch and does nothing; otherwise the button, toggle and listener react, and the
	// object's scripts get OnClick.
	static bool Tap(GameObject go)
	{
		if (go.GetComponent<UIRect>() == null && go.GetComponent<UIButtonColor>() == null && go.GetComponent<UIToggle>() == null
			&& go.GetComponent<UIEventListener>() == null && go.GetComponent<UIInput>() == null && NGUITools.FindInParents<UIRoot>(go) == null)
		{
			return false;
		}
		UIInput.selection = go.GetComponent<UIInput>();
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.touchable)
		{
			return true;
		}
		UICamera.hoveredObject = go;
		if (button != null)
		{
			button.Click();
		}
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null)
		{
			toggle.Click();
		}
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener != null && listener.onClick != null)
		{
			try
			{
				listener.onClick(go);
			}
			catch (Exception e)
			{
				Engine.Report(e);
			}
		}
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		UICamera.hoveredObject = null;
		return true;
	}

	static bool Type(GameObject go, string text)
	{
		UIInput input = go.GetComponent<UIInput>();
		if (input == null)
		{
			return false;
		}
		input.Submit(text);
		return true;
	}
}
