/*
 * Holds one parsed cutscene command: its action name, its line number and named string parameters.
 * Typed getters fall back to false, an empty string, 0 or 0.0f when a key is absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutSceneAction {

	public string m_Action;
	public int m_LineNumber;

	public Dictionary<string, string> m_Parameters = new Dictionary<string, string>();


    //*********************************************************************************
    public bool GetBoolParam(string ParamName)
    {
        if (m_Parameters.ContainsKey(ParamName))
        {
            string ParamValue = m_Parameters[ParamName];
            // Any present value other than these three spellings counts as true, including "0" or
            // an empty string.
            if (ParamValue == "false" || ParamValue == "False" || ParamValue == "FALSE")
                return false;

            return true;
        }

        return false;
    }


    //*********************************************************************************
    public string GetStringParam(string ParamName)
	{
		if (m_Parameters.ContainsKey(ParamName))
		{
			string ParamValue = m_Parameters[ParamName];
			return ParamValue;
		}

		return string.Empty;
	}


    //*********************************************************************************
    public int GetIntParam(string ParamName)
	{
		if (m_Parameters.ContainsKey(ParamName))
		{
			string ParamValue = m_Parameters[ParamName];
			// int.Parse uses the current culture and throws on text that is not a whole number.
			return int.Parse(ParamValue);
		}

		return 0;
	}


    //*********************************************************************************
    public float GetFloatParam(string ParamName)
	{
		if (m_Parameters.ContainsKey(ParamName))
		{
			string ParamValue = m_Parameters[ParamName];
			// Invariant culture makes "1.5" parse the same on every device locale; non-numeric
			// text still throws.
			return float.Parse(ParamValue, System.Globalization.CultureInfo.InvariantCulture);
		}

		return 0.0f;
	}

}
