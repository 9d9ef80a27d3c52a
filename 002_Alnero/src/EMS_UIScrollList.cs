/*
 * Scroll list that raises a shared static event on each drag, then lets the base list process the
 * pointer.
 */
using System;

public class EMS_UIScrollList : UIScrollList
{
	public static event Action InterruptInputDetection;
	public override void OnInput( POINTER_INFO ptr )
	{
		if ( ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG )
		{
			if( InterruptInputDetection != null )
			{
				InterruptInputDetection();
			}
		}
		base.OnInput (ptr);
	}
}
