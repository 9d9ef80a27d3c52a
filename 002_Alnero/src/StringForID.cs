/// <summary>
/// Immutable pairing of a numeric ID with a string, such as a resource path or a shader, bone or
/// appearance name.
/// </summary>
class StringForID
{
    int m_stringID = -1;
    string m_storedString = string.Empty;

    internal StringForID(int stringID, string storedString)
	{
        m_stringID = stringID;
        m_storedString = storedString;
	}

    internal int StringID
    {
        get
        {
            return m_stringID;
        }
    }

    internal string StoredString
    {
        get
        {
            return m_storedString;
        }
    }
}
