using System;
using System.Collections;


/**
*	An XMLNode is a special Hashtable object that has added functions for pulling values:
*	GetNodeList, GetNode and GetValue.
*	<p>Each of these functions takes a string path of keys separated by '&gt;'. When a key leads to an
*	XMLNodeList, the following path element is read as the index of the node inside that list.</p>
*/
public class XMLNode : Hashtable
{

	public XMLNode() : base()
	{

	}


    public XMLNodeList GetNodeList(string path)
    {
        return GetObject(path) as XMLNodeList;
    }

    public XMLNode GetNode(string path)
    {
        return GetObject(path) as XMLNode;
    }

    public string GetValue(string path)
    {
        return GetObject(path) as string;
    }

	/// <summary>
	/// A key that holds a list takes the next path element as its index, e.g. "a&gt;b&gt;0&gt;c"
	/// reads c from item 0 of list b. A missing key returns null.
	/// </summary>
	private object GetObject(string path) {
		string[] paths = path.Split(new char[] {'>'});
		XMLNode focusNode = this;
		XMLNodeList focusNodeList = null;
		bool enqueue_skip = false;
		for (int i=0;i<paths.Length; i++) {
			if (enqueue_skip) {
				// A non-numeric index or a non-node item throws.
				focusNode = ((XMLNode)focusNodeList[int.Parse(paths[i])]);
				enqueue_skip = false;
			}else {
        		var nlv = focusNode[paths[i]];
				if (nlv is ArrayList) {
					focusNodeList = (XMLNodeList)(nlv as ArrayList);
					enqueue_skip = true;
				}else {
					//the other types should be XMLNode or string, which is the result
					return nlv;
				}
			}
		}
		// A path ending on a list key returns the whole list.
		if (enqueue_skip) {
			return focusNodeList;
		}else {
			return focusNode;
		}
    }
}
