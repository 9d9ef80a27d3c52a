public class EMS_UITextField : UITextField
{
	public override bool GotFocus()
	{
		bool rv;

		//prevent this control from getting focus when a custom keyboard is used
		if( customKeyboard )
		{
			rv = false;
		}
		else
		{
			// Focus follows the enabled state, so a disabled field never gains focus.
			hasFocus = m_controlIsEnabled;
			rv = m_controlIsEnabled;
		}

		return rv;
	}
}
