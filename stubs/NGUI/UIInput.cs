// Stand-in for NGUI's UIInput: an input field whose value the host's `type` command fills and
// submits, showing it on its label and telling onChange and onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	// The field that has the focus: the one last typed into or tapped.
	internal static UIInput selection;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	string mValue = "";

	public bool isSelected
	{
		get { return selection == this; }
	}

	// A new value shows on the label and tells onChange first.
	internal void Submit(string text)
	{
		selection = this;
		if (mValue != text)
		{
			mValue = text;
			if (label != null)
			{
				label.text = text;
			}
			Notify(onChange);
		}
		Notify(onSubmit);
	}

	void Notify(List<EventDelegate> list)
	{
		UIInput prev = current;
		current = this;
		EventDelegate.Execute(list);
		current = prev;
	}

	internal override string HostDescribe()
	{
		return "input \"" + mValue + "\"";
	}
}
