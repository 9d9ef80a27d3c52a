/*
 * Stack-like list of XMLNode. Push appends and returns the new count, and Pop on an empty list
 * throws.
 */
using System.Collections;
public class XMLNodeList : ArrayList
{

	public XMLNodeList() : base()
	{

	}

    public XMLNode Pop()
    {
		XMLNode child = null;
        child = ((XMLNode)this[Count - 1]);
        this.Remove(child);
        return child;
    }

	public int Push(XMLNode item)
	{
		this.Add(item);
		return Count;
	}
}
