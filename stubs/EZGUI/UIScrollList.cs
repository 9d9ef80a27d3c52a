// Stand-in for EZ GUI's UIScrollList, UIListItemContainer and UIListItem: the list instantiates, parents and keeps its items; nothing is drawn, so there is no layout and no scroll position.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	public Vector2 viewableArea;
	public GameObject[] sceneItems = new GameObject[0];
	readonly List<UIListItemContainer> items = new List<UIListItemContainer>();

	public bool controlIsEnabled { get; set; } = true;
	public int Count { get { return items.Count; } }
	public float ScrollPosition { set { } }

	public UIListItemContainer CreateItem(GameObject prefab) { return CreateItem(prefab, null); }

	public UIListItemContainer CreateItem(GameObject prefab, string text)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.parent = transform;
		UIListItemContainer item = go.GetComponent<UIListItemContainer>();
		if (item == null)
			item = go.AddComponent<UIListItemContainer>();
		if (text != null)
			item.Text = text;
		items.Add(item);
		return item;
	}

	public UIListItemContainer GetItem(int index) { return items[index]; }

	public void RemoveItem(int index, bool destroy)
	{
		GameObject go = items[index].gameObject;
		items.RemoveAt(index);
		if (destroy)
			Destroy(go);
	}

	public void ClearList(bool destroy)
	{
		while (items.Count > 0)
			RemoveItem(items.Count - 1, destroy);
	}

	public void ScrollToItem(int index, float time) { }
	public void ScrollToItem(UIListItemContainer item, float time) { }

	// Drags reach here (UIManager), and so reach the game's lists that override it.
	public virtual void OnInput(POINTER_INFO ptr) { }
}

// Text set on the container goes to its first SpriteText, if it has one.
public class UIListItemContainer : MonoBehaviour
{
	public string text;

	public string Text
	{
		set
		{
			SpriteText label = GetComponentInChildren<SpriteText>();
			if (label != null)
				label.Text = value;
			else
				text = value;
		}
	}

	internal override string HostDescribe() { return string.IsNullOrEmpty(text) ? null : "\"" + text + "\""; }
}

public class UIListItem : UIListItemContainer
{
}
