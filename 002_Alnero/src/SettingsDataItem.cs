/*
 * Stores the values of one game setting, keyed by fairy level. AddValue keeps only the first value
 * given for each level, and GetValuePair returns that pair, or null when the level has none.
 */
using System.Collections.Generic;

public class SettingsDataItemValuePair
{
    public int fairyLevel;
    public string value;

    public SettingsDataItemValuePair(int _fairyLevel, string _value)
    {
        fairyLevel = _fairyLevel;
        value = _value;
    }
}

public class SettingsDataItem
{
    public string gameSetting;
    public List<SettingsDataItemValuePair> values = new List<SettingsDataItemValuePair>(); 

    public SettingsDataItem()
    {
        gameSetting = string.Empty;
        values.Clear();
    }
    
    public SettingsDataItemValuePair GetValuePair(int _fairyLevel)
    {
        foreach( SettingsDataItemValuePair valuePair in values ) {
            if ( valuePair.fairyLevel == _fairyLevel ) {
                return valuePair;
            }
        }
        return null;
    }

    /// <summary>
    /// A repeated level is silently ignored. For example, adding level 2 with 5 and then with 7
    /// keeps 5.
    /// </summary>
    public void AddValue( int _fairyLevel, string _value ) 
    {
        foreach( SettingsDataItemValuePair valuePair in values ) {
            if ( valuePair.fairyLevel == _fairyLevel ) {
                //  Oops - can't append to existing...
                return;
            }
        }

        values.Add( new SettingsDataItemValuePair(_fairyLevel, _value) );
    }
}
