/*
 * Radio button that raises a shared static event on taps before base input handling, and exposes a
 * way to pop the other buttons in its group.
 */
using System;

public class EMS_UIRadioBtn : UIRadioBtn
{
	public static event Action InterruptInputDetection;
	public override void OnInput( ref POINTER_INFO ptr )
	{
		if ( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP )
		{
			if( InterruptInputDetection != null )
			{
				InterruptInputDetection();
			}
		}
		base.OnInput (ref ptr);
	}

	public void ResetRadioButtonsInGroup()
	{
		this.PopOtherButtonsInGroup();
	}
}
